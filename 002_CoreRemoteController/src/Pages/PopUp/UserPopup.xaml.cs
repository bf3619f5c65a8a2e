using CoreRemoteController.SRC.Pages.ViewModels;
using CoreRemoteController.SRC.Models;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;

namespace CoreRemoteController.SRC.Pages.PopUp
{
    [ExcludeFromCodeCoverage]
    public partial class UserPopup : BasePopup
    {
        // The viewmodel
        UserPopupViewModel m_ViewModel;

        // Confirm only required if button is pressed
        bool m_ConfirmationRequired;

        /// <summary>
        /// Constructor
        /// </summary>
        public UserPopup()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="p_UserControl">The Usercontrol</param>
        /// <param name="p_ViewModel">The viewmodel</param>
        /// <param name="p_ConfirmationRequired">true, if confirmation is required</param>
        public UserPopup(ContentView p_UserControl, UserPopupViewModel p_ViewModel, bool p_ConfirmationRequired = true)
            : base(p_ViewModel)
        {
            InitializeComponent();

            // Put user skin into grid (USERCONTROL)
            BindingContext = p_ViewModel;

            grdUserControl.Children.Add(p_UserControl);

            // Store locally
            m_ViewModel = p_ViewModel;
            m_ConfirmationRequired = p_ConfirmationRequired;
        }

    }
}
