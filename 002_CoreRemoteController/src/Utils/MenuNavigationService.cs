/*
 * Keeps a stack-like history of settings view models and exposes the top one as the observable
 * CurrentSettingsViewModel, which Naviagte pushes and NavigateBack pops.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CoreRemoteController.SRC.Pages.ViewModels;

namespace CoreRemoteController.SRC.Utils
{
    public partial class MenuNavigationService : ObservableObject
    {
        [ObservableProperty]
        BaseViewModel m_CurrentSettingsViewModel;
        /// <summary>
        /// The list is static, so all instances share one history, and each new instance replaces
        /// it with an empty list.
        /// </summary>
        private static List<BaseViewModel> MenuHistory { get; set; }
        public MenuNavigationService()
        {
            MenuHistory = new List<BaseViewModel>();
        }
        public void Naviagte(BaseViewModel p_ViewModel)
        {
            if (null != p_ViewModel)
            {
                MenuHistory.Add(p_ViewModel);
            }
            // A null argument is not recorded but still clears the current view model.
            CurrentSettingsViewModel = p_ViewModel;
        }

        public void NavigateBack()
        {
            var currentView = MenuHistory.LastOrDefault();
            if (null != currentView)
            {
                MenuHistory.Remove(currentView);
                // The current view model becomes null once the history is empty.
                CurrentSettingsViewModel = MenuHistory.LastOrDefault();
            }
        }

        public void ClearHistory()
        {
            if (MenuHistory != null)
            {
                // Only the history is cleared; CurrentSettingsViewModel keeps its value.
                MenuHistory.Clear();
            }
        }
    }
}
