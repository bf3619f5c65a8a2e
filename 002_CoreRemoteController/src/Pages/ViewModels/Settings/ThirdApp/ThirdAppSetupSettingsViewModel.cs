/*
 * Edits CPU affinity and process priority for each installed third-party application. Loading
 * builds one row per installed batch from that batch's first application, skipping batches that
 * are linked or empty. On OK, the row values are copied back into the matching application
 * objects, the page navigates back, and only then are the settings saved.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CoreRemoteController.SRC.Models;
using CoreRemoteController.SRC.Pages.Views.Settings;
using CoreRemoteController.SRC.Utils;
using System.Collections.ObjectModel;
using System.Diagnostics;

namespace CoreRemoteController.SRC.Pages.ViewModels.Settings.ThirdApp
{
    public partial class ThirdAppSetupSettingsViewModel : SettingsViewModel, iBaseQuerryViewModel, ISettingsUILoader
    {
        [ObservableProperty]
        private ObservableCollection<ThirPartyAppSettingsControlViewModel> m_Applications;

        [ObservableProperty]
        private List<ProcessPriorityClass> m_Priorities;

        [ObservableProperty]
        private BaseQuerryViewModel m_QuerryViewModel;

        private MenuNavigationService m_navigationService;

        public ThirdAppSetupSettingsViewModel(MenuNavigationService navigationService)
        {
            m_navigationService = navigationService;
            m_QuerryViewModel = new BaseQuerryViewModel("SETTINGS APPLICATION", "OK", null, "Cancel");
            m_QuerryViewModel.SetBaseQuerryViewModelInterface(this);
            // Offers every ProcessPriorityClass enum value as a choice.
            Priorities = Enum.GetValues(typeof(ProcessPriorityClass)).Cast<ProcessPriorityClass>().ToList();
            LoadfromUISetup();
        }
        public void CancelCommand()
        {
            m_navigationService.NavigateBack();
        }

        public void NoCommand()
        {
        }

        /// <summary>
        /// The order matters: values are copied into the models first, navigation happens next, and
        /// SaveSettings is awaited last, after the page has closed.
        /// </summary>
        public async void OKCommand()
        {
            UpdateUISetup();


            m_navigationService.NavigateBack();


            await SaveSettings();
        }

        public void UpdateUISetup()
        {
            foreach (var iApp in Applications)
            {
                // Finds the row's application in its parent batch's list by equality.
                var l_Target = iApp.ParentBatch.Batch.Where(b => b == iApp.MyApplication).FirstOrDefault();
                l_Target.CPUAffinity = iApp.CPUAffinity;
                l_Target.Priority = iApp.Priority;

            }
        }
        public void LoadfromUISetup()
        {
            Applications = new();
            foreach (var batch in GlobalModel.Instance.ConnectedServersetup!.ThirdpartySettings.InstalledBatches)
            {
                // Only the first application of each batch gets a row; any others in the batch are
                // not shown.
                var app = batch.Batch.FirstOrDefault();
                if (app != null && !batch.LinkedBatch)
                {
                    // Links the application to its batch before the row is built from it.
                    app.Parent = batch;
                    Applications.Add(new(app));
                }
            }
        }
    }
}
