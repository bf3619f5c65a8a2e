/*
 * Works out whether the view is portrait or landscape from the device display while loaded and
 * from its own size, and sends both to UpdateOrientation, which keeps the last value and, on
 * phones only, stacks slyMenu vertically in portrait and horizontally otherwise.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Graphics.Text;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.WindowsSpecific;
using Microsoft.Maui.Devices;

namespace CoreRemoteController.SRC.Pages.Views.Settings.ThirdApp;

public partial class ThirPartyAppSettingsControlView : ContentView
{
    public event EventHandler<DisplayOrientation>? OrientationChanged;
    /// <summary>
    /// Null until the first update, so the first orientation reported is always applied.
    /// </summary>
    DisplayOrientation? _currentOrientation;

    public ThirPartyAppSettingsControlView()
	{
		InitializeComponent();


        this.SizeChanged += OnSizeChanged;
    }
    private void OnLoaded(object sender, EventArgs e)
    {
        // Listen for the platform orientation change event
        DeviceDisplay.MainDisplayInfoChanged += OnMainDisplayInfoChanged;

        UpdateOrientation(DeviceDisplay.MainDisplayInfo.Orientation);

    }
    private void OnUnloaded(object sender, EventArgs e)
    {
        // Removes the static-event handler added in OnLoaded so the display no longer references
        // this view after unload.
        DeviceDisplay.MainDisplayInfoChanged -= OnMainDisplayInfoChanged;
    }

    private void OnMainDisplayInfoChanged(object? sender, DisplayInfoChangedEventArgs e)
    {
        UpdateOrientation(e.DisplayInfo.Orientation);
    }
    private void OnSizeChanged(object? sender, EventArgs e)
    {
        // Ties go to portrait: 600 by 600 gives Portrait, 800 by 600 gives Landscape.
        var orientation = Width > Height ? DisplayOrientation.Landscape : DisplayOrientation.Portrait;
        UpdateOrientation(orientation);
    }
    private void UpdateOrientation(DisplayOrientation orientation)
    {
        // Skips repeats, since size and display events can both report the same orientation.
        if (_currentOrientation == orientation) return;
        _currentOrientation = orientation;

        if (DeviceIdiom.Phone.Equals(DeviceInfo.Current.Idiom))
        {
            // Any value but Portrait, including Unknown, gives a horizontal menu.
            slyMenu.Orientation = orientation == DisplayOrientation.Portrait ? StackOrientation.Vertical : StackOrientation.Horizontal;

        }
    }
}
