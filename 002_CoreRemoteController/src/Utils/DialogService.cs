/*
 * Wraps CommunityToolkit popups behind IDialogService. Each method builds a view model from its
 * captions and flags, wraps it in a popup view and shows it on Shell.Current. The awaitable
 * methods return what the popup closes with, either converted to QueryViewResult or string or left
 * as object. ShowAlert and ShowConfirmation queue the same dialogs on the shell dispatcher and
 * return at once.
 */
using CommunityToolkit.Maui.Views;
using CoreRemoteController.SRC.Pages.ViewModels;
using CoreRemoteController.SRC.Pages.Views;
using PopUp = CoreRemoteController.SRC.Pages.PopUp;

namespace CoreRemoteController.SRC.Utils
{
    public class DialogService : IDialogService
    {
        /// <summary>
        /// Null captions for No or Cancel go to the view model unchanged. p_IsMultiLine only picks
        /// which popup view displays the same view model.
        /// </summary>
        public async Task<QueryViewResult> ShowMessageBoxAsync(string p_Title, string p_Message, string p_OK = "OK", string p_No = null, string p_Cancel = null, bool p_CloseOutside = false, bool p_IsMultiLine = false)
        {
            var viewModel = new MessageboxPopupViewModel(p_Title, p_Message, p_OK, p_No, p_Cancel, p_CloseOutside);
            PopUp.BasePopup messageboxPopup = null;
            if (p_IsMultiLine)
                messageboxPopup = new PopUp.MultilineMessageboxPopup(viewModel);
            else
                messageboxPopup = new PopUp.MessageboxPopup(viewModel);
            object result = await Shell.Current.ShowPopupAsync(messageboxPopup);
            // A null popup result becomes Unknown. Any other result is cast, so it must be a boxed
            // QueryViewResult or the cast throws InvalidCastException.
            return result == null ? QueryViewResult.Unknown : (QueryViewResult)result;
        }

        public Task<QueryViewResult> ShowConfirmationAsync(string title, string message, string accept = "Yes", string no = "No")
        {
            // Shows only the accept and no buttons, with no cancel caption, no closing by tapping
            // outside and a single-line layout.
            return ShowMessageBoxAsync(title, message, accept, no, null, false, false);
        }

        public async Task ShowProgressIndicatorPopup(string p_Title, string p_Message, CancellationToken p_cancellationToken, string p_OK = null, string p_No = null, string p_Cancel = "Cancel", bool p_CloseOutside = false)
        {
            // Only the caller's token is passed here, with no CancellationTokenSource; the
            // overload below also hands over a source.
            var progressIndicatorPopup = new PopUp.ProgressIndicatorPopup(new ProgressIndicatorPopupViewModel(p_Title, p_Message, p_OK, p_No, p_Cancel, p_CloseOutside), null, p_cancellationToken);
            await Shell.Current.ShowPopupAsync(progressIndicatorPopup);
        }

        public async Task ShowProgressIndicatorPopup(ProgressIndicatorPopupViewModel p_ViewModel, CancellationTokenSource cancellationTokenSource, CancellationToken p_cancellationToken)
        {
            var progressIndicatorPopup = new PopUp.ProgressIndicatorPopup(p_ViewModel, cancellationTokenSource, p_cancellationToken);
            await Shell.Current.ShowPopupAsync(progressIndicatorPopup);
        }

        public Task<object> ShowItemSelectorPopup(string p_Title, Dictionary<string, object> items, string p_OK = null, string p_No = null, string p_Cancel = "Cancel", string p_ItemFunction = "Select", bool p_CloseOutside = false)
        {
            List<PopupItemViewModel> popupItems = new List<PopupItemViewModel>();
            foreach (var item in items)
            {
                // Each key becomes the shown name and its value the item, in the dictionary's
                // enumeration order. The caller receives the popup's raw result.
                popupItems.Add(new PopupItemViewModel() { Name = item.Key, Item = item.Value });
            }

            var itemSelectorPopup = new PopUp.ItemSelectorPopup(new ItemSelectorPopupViewModel(p_Title, popupItems, p_OK, p_No, p_Cancel, p_ItemFunction, p_CloseOutside), true);
            return Shell.Current.ShowPopupAsync(itemSelectorPopup);
        }

        public void ShowAlert(string title, string message, string cancel = "OK")
        {
            Shell.Current.Dispatcher.Dispatch(async () =>
            {  // flow will continue without waiting the all stuf
                // The result is discarded, so which button closed the alert is never reported.
                await ShowMessageBoxAsync(title, message, cancel, null, null);
            });
        }

        public void ShowConfirmation(string title, string message, Action<QueryViewResult> callback, string accept = "Yes", string cancel = "No")
        {
            Shell.Current.Dispatcher.Dispatch(async () =>
            {
                // The callback runs on the dispatcher after the dialog closes, long after
                // ShowConfirmation itself has returned.
                var result = await ShowConfirmationAsync(title, message, accept, cancel);
                callback(result);
            });
        }

        public Task<object> ShowUserBoxAsync(string p_Title, ContentView p_View, string p_OK = null, string p_No = null, string p_Cancel = "Back", bool p_CloseOutside = false)
        {
            // Left empty because the user popup shows the caller's ContentView rather than a list
            // of items.
            List<PopupItemViewModel> popupItems = new List<PopupItemViewModel>();

            var userPopup = new PopUp.UserPopup(p_View, new UserPopupViewModel(p_Title, popupItems, p_OK, p_No, p_Cancel, p_CloseOutside), true);
            return Shell.Current.ShowPopupAsync(userPopup);
        }

        public async Task<string> ShowTextBoxAsync(string p_Title, string p_Text, string p_OK = "OK", string p_No = null, string p_Cancel = null, bool p_CloseOutside = false)
        {
            var textBoxPopup = new PopUp.TextboxPopup(new TextboxPopupViewModel(p_Title, p_Text, p_OK, p_No, p_Cancel, p_CloseOutside));
            var result = await Shell.Current.ShowPopupAsync(textBoxPopup);
            // Any non-string result, including null, comes back as null.
            return result as string;
        }
    }
}
