// Stands in for the platform popup window of CommunityToolkit.Maui (package not served here):
// the modal page that hosts one Popup over the current page.
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Views;

public class PopupPage : ContentPage
{
    private readonly INavigation m_Navigation;

    /// <summary>The popup this page shows.</summary>
    public Popup Popup { get; }

    internal PopupPage(Popup popup, INavigation navigation)
    {
        Popup = popup;
        m_Navigation = navigation;
        popup.Host = this;
        BackgroundColor = popup.Color;
        Content = popup;
    }

    /// <summary>
    /// Pops closed popups from the top of the modal stack: a popup closed while another one lies
    /// over it leaves when that one is closed.
    /// </summary>
    internal async Task PopClosedAsync()
    {
        while (m_Navigation.ModalStack.Count > 0
               && m_Navigation.ModalStack[m_Navigation.ModalStack.Count - 1] is PopupPage top
               && top.Popup.IsClosed)
        {
            await m_Navigation.PopModalAsync(false);
            top.Popup.Result.TrySetResult(top.Popup.CloseResult);
        }
    }

    // The hardware back key does not close a popup; its buttons do.
    protected override bool OnBackButtonPressed() => true;
}
