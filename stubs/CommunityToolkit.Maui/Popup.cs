// Stands in for CommunityToolkit.Maui.Views.Popup (CommunityToolkit.Maui package, not served here):
// a view shown over the current page by ShowPopupAsync and closed with a result its caller awaits.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace CommunityToolkit.Maui.Views;

public class Popup : ContentView
{
    public static readonly BindableProperty ColorProperty =
        BindableProperty.Create(nameof(Color), typeof(Color), typeof(Popup), Colors.Black);

    /// <summary>Background colour of the popup.</summary>
    public Color Color
    {
        get => (Color)GetValue(ColorProperty);
        set => SetValue(ColorProperty, value);
    }

    internal PopupPage? Host { get; set; }

    internal readonly TaskCompletionSource<object?> Result =
        new(TaskCreationOptions.RunContinuationsAsynchronously);

    internal object? CloseResult { get; private set; }

    internal bool IsClosed { get; private set; }

    /// <summary>Closes the popup; the caller of ShowPopupAsync gets result once its page is popped.</summary>
    public Task CloseAsync(object? result = null)
    {
        if (IsClosed)
            return Result.Task;
        IsClosed = true;
        CloseResult = result;
        if (Host == null)
        {
            Result.TrySetResult(result);
            return Result.Task;
        }
        var host = Host;
        if (host.Dispatcher != null && host.Dispatcher.IsDispatchRequired)
            host.Dispatcher.Dispatch(() => _ = host.PopClosedAsync());
        else
            _ = host.PopClosedAsync();
        return Result.Task;
    }

    public void Close(object? result = null) => _ = CloseAsync(result);
}
