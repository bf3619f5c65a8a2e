/*
 * Popup model that only forwards the title, button captions and close-outside setting to the base
 * popup view model; Cancel is the default caption.
 */
namespace CoreRemoteController.SRC.Pages.ViewModels;

public partial class UserPopupViewModel : BasePopupQuerryViewModel
{
    public UserPopupViewModel(string p_Title, List<PopupItemViewModel> p_Items, string p_OK = null, string p_No = null, string p_Cancel = "Cancel", bool p_CloseOutside = false) : base(p_Title, p_OK, p_No, p_Cancel, p_CloseOutside)
    {
       
    }
}
