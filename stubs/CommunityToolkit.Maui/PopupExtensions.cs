// Stands in for CommunityToolkit.Maui.Views.PopupExtensions (CommunityToolkit.Maui package, not
// served here): shows a Popup in a window of its own over the current page, pushing no page.
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Views;

public static class PopupExtensions
{
    /// <summary>Shows the popup and completes with its close result (at once when it was closed before).</summary>
    public static Task<object?> ShowPopupAsync(this Page page, Popup popup)
    {
        if (page.Dispatcher is { IsDispatchRequired: true } dispatcher)
        {
            dispatcher.Dispatch(() => page.ShowPopupAsync(popup));
            return popup.Result.Task;
        }
        lock (Popup.Shown)
        {
            if (!popup.Result.Task.IsCompleted)
            {
                popup.Parent = page;
                Popup.Shown.Add(popup);
            }
        }
        return popup.Result.Task;
    }
}
