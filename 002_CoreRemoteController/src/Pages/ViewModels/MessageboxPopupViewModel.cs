/*
 * Holds the title, message text and button captions for a message box popup. Unlike the selector,
 * it defaults to OK, No and Cancel captions.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace CoreRemoteController.SRC.Pages.ViewModels;

public partial class MessageboxPopupViewModel : BasePopupQuerryViewModel
{
    [ObservableProperty]
    private string _Message;

    public MessageboxPopupViewModel(string p_Title, string p_Message, string p_OK = "OK", string p_No = "No", string p_Cancel = "Cancel", bool p_CloseOutside = false) : base(p_Title, p_OK, p_No, p_Cancel, p_CloseOutside)
    {
        Message = p_Message;
    }
}
