/*
 * Provides a shared popup shell that derived popups fill through DerivedContent. Its Cancel, No
 * and OK buttons close it with the matching QueryViewResult, and derived classes can override
 * those handlers.
 */
using CoreRemoteController.SRC.Pages.ViewModels;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls;
using System;
using CoreRemoteController.SRC.Pages.Views;

namespace CoreRemoteController.SRC.Pages.PopUp
{
    public partial class BasePopup : Popup
    {
        public View DerivedContent
        {
            // Each assignment adds the view to row 2, column 0 of gridMain, so the grid must
            // already be built. A second assignment adds another child rather than replacing the
            // first.
            set { this.gridMain.Add(value, column: 0, row: 2); }
        }

        public BasePopup()
        {
            InitializeComponent();
        }

        public BasePopup(BaseQuerryViewModel p_VievModel)
        {
            InitializeComponent();
            this.BindingContext = p_VievModel;
        }

        protected virtual async void ButtonCancel_Clicked(object sender, EventArgs e)
        {
            await CloseAsync(QueryViewResult.Cancel);
        }

        protected virtual async void ButtonNo_Clicked(object sender, EventArgs e)
        {
            await CloseAsync(QueryViewResult.No);
        }

        protected virtual async void ButtonOK_Clicked(object sender, EventArgs e)
        {
            await CloseAsync(QueryViewResult.OK);
        }

        public async Task CloseAsyncPopup()
        {
            // Closing with Unknown separates a close made from code from any of the button
            // choices.
            await CloseAsync(QueryViewResult.Unknown);
        }
    }
}
