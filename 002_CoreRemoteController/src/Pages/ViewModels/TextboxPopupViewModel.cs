/*
 * Popup model for text input. The message argument seeds the observable Text property, not a
 * separate message, and the captions default to OK, No and Cancel.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace CoreRemoteController.SRC.Pages.ViewModels;

public partial class TextboxPopupViewModel : BasePopupQuerryViewModel
{
    [ObservableProperty]
    private string m_Text;

    public TextboxPopupViewModel(string p_Title, string p_Message, string p_OK = "OK", string p_No = "No", string p_Cancel = "Cancel", bool p_CloseOutside = false) : base(p_Title, p_OK, p_No, p_Cancel, p_CloseOutside)
    {
        Text = p_Message;
    }
}
