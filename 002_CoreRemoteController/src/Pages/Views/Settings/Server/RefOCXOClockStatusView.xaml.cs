using CommunityToolkit.Maui.Alerts;
using CoreRemoteController.ViewModels.Settings.Server;

namespace CoreRemoteController.SRC.Pages.Views.Settings.Server;

/// <summary>
/// View for displaying the reference OCXO clock status.
/// </summary>
public partial class RefOCXOClockStatusView
{
    private readonly RefOCXOClockStatusViewModel _viewModel = new();

    /// <summary>
    /// Called when the view is added to the visual tree.
    /// </summary>
    private async void RefOCXOClockStatusView_OnLoaded(object? sender, EventArgs e)
    {
        SizeChanged += OnSizeChanged_Orientation;
        OnSizeChanged_Orientation(null, EventArgs.Empty);

        BindingContext = _viewModel;

        try
        {
            await Task.Run(async () => _viewModel.OnAppearing());
        }
        catch (Exception exception)
        {
            QueryError = exception.Message;
            await Toast.Make(exception.Message).Show();
        }
    }

    /// <summary>
    /// Called when the view is about to disappear from the visual tree.
    /// </summary>
    private void RefOCXOClockStatusView_OnUnloaded(object? sender, EventArgs e)
    {
        SizeChanged -= OnSizeChanged_Orientation;
        _viewModel.OnDisappearing();
    }
}
