#nullable disable
using CoreRemoteController.SRC.Models;
using CoreRemoteController.SRC.Pages.ViewModels;
using System.Diagnostics.CodeAnalysis;


namespace CoreRemoteController.SRC.Pages.PopUp
{
    [ExcludeFromCodeCoverage]
    public partial class TextboxPopup : BasePopup
    {

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="p_TextboxModel"></param>
        public TextboxPopup(TextboxPopupViewModel p_TextboxModel) : base(p_TextboxModel)
        {
            InitializeComponent();
            this.BindingContext = p_TextboxModel;
        }

        /// <summary>
        /// Cancel button is pressed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override async void ButtonCancel_Clicked(object sender, EventArgs e)
        {
            await CloseAsync(null);
        }


        /// <summary>
        /// Ok button is pressed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override async void ButtonOK_Clicked(object sender, EventArgs e)
        {
            await CloseAsync(tbxText.Text);
        }
    }
}
