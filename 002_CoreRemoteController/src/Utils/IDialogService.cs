/*
 * Declares the UI's dialog operations. Most are asynchronous and yield a QueryViewResult, text or
 * an untyped object when finished, while ShowAlert and ShowConfirmation return void, the latter
 * reporting its answer through a callback.
 */
using CoreRemoteController.SRC.Pages.Views;
using Microsoft.Maui.Controls;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CoreRemoteController.SRC.Utils
{
    public interface IDialogService
    {
        /// <summary>
        /// Button labels default to Yes and No, and no Cancel label is taken.
        /// </summary>
        Task<QueryViewResult> ShowConfirmationAsync(string title, string message, string accept = "Yes", string no = "No");
        /// <summary>
        /// Only the OK label has a default, since No and Cancel default to null, and closing by
        /// tapping outside is off unless requested.
        /// </summary>
        Task<QueryViewResult> ShowMessageBoxAsync(string p_Title, string p_Message, string p_OK = "OK", string p_No = null, string p_Cancel = null, bool p_CloseOutside = false, bool p_IsMultiLine = false);
        Task<string> ShowTextBoxAsync(string p_Title, string p_Text, string p_OK = "OK", string p_No = null, string p_Cancel = null, bool p_CloseOutside = false);
        /// <summary>
        /// Shows a caller-supplied ContentView, with Back as the only default button label.
        /// </summary>
        Task<object> ShowUserBoxAsync(string p_Title, ContentView p_View, string p_OK = null, string p_No = null, string p_Cancel = "Back", bool p_CloseOutside = false);
        /// <summary>
        /// Items are keyed by display string, and Select is the default label passed as
        /// p_ItemFunction.
        /// </summary>
        Task<object> ShowItemSelectorPopup(string p_Title, Dictionary<string,object> items, string p_OK = null, string p_No = null, string p_Cancel = "Cancel", string p_ItemFunction = "Select", bool p_CloseOutside = false);
        Task ShowProgressIndicatorPopup(string p_Title, string p_Message, CancellationToken p_cancellationToken, string p_OK = null, string p_No = null, string p_Cancel = "Cancel", bool p_CloseOutside = false);
        /// <summary>
        /// This overload takes a prepared view model and the token source itself along with its
        /// token.
        /// </summary>
        Task ShowProgressIndicatorPopup(Pages.ViewModels.ProgressIndicatorPopupViewModel p_ViewModel, CancellationTokenSource cancellationTokenSource, CancellationToken p_cancellationToken);
        void ShowAlert(string title, string message, string cancel = "OK");
        /// <summary>
        /// Returns void, so the answer is reported only through the callback.
        /// </summary>
        void ShowConfirmation(string title, string message, Action<QueryViewResult> callback, string accept = "Yes", string cancel = "No");
    }
}
