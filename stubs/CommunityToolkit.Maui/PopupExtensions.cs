// Stands in for CommunityToolkit.Maui.Views.PopupExtensions (CommunityToolkit.Maui package, not
// served here): shows a Popup as a modal page over the current one.
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Views;

public static class PopupExtensions
{
    /// <summary>Shows the popup and completes with its close result after it is popped.</summary>
    public static async Task<object?> ShowPopupAsync(this Page page, Popup popup)
    {
        var host = new PopupPage(popup, page.Navigation);
        if (page.Dispatcher != null && page.Dispatcher.IsDispatchRequired)
            await page.Dispatcher.DispatchAsync(() => page.Navigation.PushModalAsync(host, false));
        else
            await page.Navigation.PushModalAsync(host, false);
        // Closed before it was shown.
        if (popup.IsClosed)
            await host.PopClosedAsync();
        return await popup.Result.Task;
    }
}
