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

    /// <summary>
    /// The popups open now, the topmost last: each is a platform window over the page, so no page
    /// or navigation stack holds them (the text screen shows them).
    /// </summary>
    internal static readonly List<Popup> Shown = new();

    internal readonly TaskCompletionSource<object?> Result =
        new(TaskCreationOptions.RunContinuationsAsynchronously);

    /// <summary>Closes the popup's window; the caller of ShowPopupAsync gets result.</summary>
    public Task CloseAsync(object? result = null)
    {
        lock (Shown)
        {
            Shown.Remove(this);
            Result.TrySetResult(result);
        }
        return Task.CompletedTask;
    }

    public void Close(object? result = null) => _ = CloseAsync(result);
}
