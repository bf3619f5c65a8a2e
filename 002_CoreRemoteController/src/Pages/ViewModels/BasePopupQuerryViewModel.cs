/*
 * Adds a CloseOutside flag, which popup views can bind to, on top of the base query view model.
 * The first constructor always passes OK, No and Cancel captions; the second forwards whichever
 * captions the caller gives.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace CoreRemoteController.SRC.Pages.ViewModels;

public partial class BasePopupQuerryViewModel : BaseQuerryViewModel
{
    [ObservableProperty]
    private bool m_CloseOutside;

    public BasePopupQuerryViewModel(string p_Title, bool p_CloseOutside = false) : base(p_Title, "OK", "No", "Cancel")
    {
        CloseOutside = p_CloseOutside;
    }
    public BasePopupQuerryViewModel(string p_Title, string p_OK = "OK", string p_No = null, string p_Cancel = null, bool p_CloseOutside = false) : base(p_Title, p_OK, p_No, p_Cancel)
    {
        CloseOutside = p_CloseOutside;
    }

}
