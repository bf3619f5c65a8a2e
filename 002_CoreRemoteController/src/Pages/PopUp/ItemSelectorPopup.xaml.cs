/*
 * Lets the user pick one item from a list shown inside the base popup. When no confirmation is
 * required, the popup closes at once with the picked item. Otherwise the item's name is shown in
 * the OK text until OK or Cancel is pressed. The view model's SelectedItem is set to the outcome
 * before every close.
 */
using CoreRemoteController.SRC.Pages.ViewModels;
using CoreRemoteController.SRC.Pages.Views;
using Microsoft.Maui.Controls;
using System;
using System.Linq;

namespace CoreRemoteController.SRC.Pages.PopUp
{
    public partial class ItemSelectorPopup : BasePopup
    {
        private ItemSelectorPopupViewModel m_ViewModel;
        private bool m_ConfirmationRequired;

        private PopupItemViewModel? m_SelectedItem = null;

        public ItemSelectorPopup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The base constructor runs first and builds gridMain, so this class's XAML can then place
        /// its list through DerivedContent.
        /// </summary>
        public ItemSelectorPopup(ItemSelectorPopupViewModel p_ViewModel, bool p_ConfirmationRequired = true) : base(p_ViewModel)
        {
            InitializeComponent();
            this.BindingContext = p_ViewModel;
            this.m_ViewModel = p_ViewModel;
            this.m_ConfirmationRequired = p_ConfirmationRequired;
        }

        private async void OnItemSelected(object sender, SelectionChangedEventArgs e)
        {
            if (e.CurrentSelection.FirstOrDefault() != null)
            {
                this.m_SelectedItem = e.CurrentSelection.FirstOrDefault() as PopupItemViewModel;

                if (this.m_ConfirmationRequired == false)
                {
                    m_ViewModel.SelectedItem = m_SelectedItem;
                    await CloseAsync(m_SelectedItem);
                    return;
                }

                if (this.m_SelectedItem != null)
                {
                    // The OK text becomes ItemFunction on one line and the chosen item's name on
                    // the next.
                    m_ViewModel.OK = $"{m_ViewModel.ItemFunction}{Environment.NewLine}" +
                                     $"{m_SelectedItem.Name}";

                }
            }
        }

        protected override async void ButtonCancel_Clicked(object sender, EventArgs e)
        {
            m_ViewModel.SelectedItem = null;
            // Closes with no result, unlike the base Cancel, which returns QueryViewResult.Cancel.
            await CloseAsync();
        }

        protected override async void ButtonOK_Clicked(object sender, EventArgs e)
        {
            // If nothing was selected, this closes with null.
            m_ViewModel.SelectedItem = m_SelectedItem;
            await CloseAsync(m_ViewModel.SelectedItem);
        }
    }
}
