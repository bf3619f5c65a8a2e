/*
 * Holds a query dialog's title and button captions as bindable properties. It forwards each button
 * command to the iBaseQuerryViewModel callback set by SetBaseQuerryViewModelInterface. Until that
 * callback is set, clicks do nothing.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace CoreRemoteController.SRC.Pages.ViewModels
{
    public partial class BaseQuerryViewModel : ObservableObject
    {
        #region COSTs


        #endregion

        #region FIELDs

        [ObservableProperty] private string m_Title;
        [ObservableProperty] private string m_OK;
        [ObservableProperty] private string m_No;
        [ObservableProperty] private string m_Cancel;
        private iBaseQuerryViewModel m_BaseQuerryViewModelInterface;
        #endregion


        #region PROPERTYs



        #endregion

        #region EVENTs


        #endregion

        #region COMMANDs


        #endregion

        // Constructor chaining
        public BaseQuerryViewModel(string p_Title) : this(p_Title, "OK", "No", "Cancel") 
        {
            Title = p_Title;
        }

        /// <summary>
        /// Only OK has a default caption here, so No and Cancel stay null unless given. The
        /// one-argument constructor instead passes all three captions.
        /// </summary>
        public BaseQuerryViewModel(string p_Title, string p_OK = "OK", string p_No = null, string p_Cancel = null)
        {
            OK = p_OK;
            No = p_No;
            Cancel = p_Cancel;
            Title = p_Title;
        }
        public BaseQuerryViewModel()
        {
        }

        /// <summary>
        /// The toolkit generates a bindable command for each of these methods, such as
        /// OKClickedCommand. No and Cancel are virtual, so a subclass can replace the forwarding.
        /// </summary>
        [RelayCommand]
        public void OKClicked()
        {
            m_BaseQuerryViewModelInterface?.OKCommand();
        }

        [RelayCommand]
        public virtual void NoClicked()
        {
            m_BaseQuerryViewModelInterface?.NoCommand();
        }

        [RelayCommand]
        public virtual void CancelClicked()
        {
            m_BaseQuerryViewModelInterface?.CancelCommand();
        }


        public void SetBaseQuerryViewModelInterface(iBaseQuerryViewModel p_BaseQuerryViewModel)
        {
            m_BaseQuerryViewModelInterface = p_BaseQuerryViewModel;
        }
    }
}
