/*
 * Builds a popup from its XAML layout and binds that view to the message box view model it is
 * given.
 */
using CoreRemoteController.SRC.Pages.ViewModels;

namespace CoreRemoteController.SRC.Pages.PopUp;

public partial class MultilineMessageboxPopup : BasePopup
{
    public MultilineMessageboxPopup(MessageboxPopupViewModel p_MessageboxModel):base(p_MessageboxModel)
    {
        InitializeComponent();

        // The view model passed to the base popup also serves as this view's binding source.
        BindingContext = p_MessageboxModel;
    }
}
