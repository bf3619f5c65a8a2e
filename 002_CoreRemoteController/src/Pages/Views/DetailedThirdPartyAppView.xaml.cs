/*
 * Lists third-party applications. When one is tapped, it asks the user to confirm and then asks
 * the server over gRPC to start it, showing a message box if the server reports a failure.
 */
using CoreRemoteController.SRC.Models;
using CommonNetCore.AppManager;
using System.Diagnostics.CodeAnalysis;

namespace CoreRemoteController.SRC.Pages.Views;
[ExcludeFromCodeCoverage]
public partial class DetailedThirdPartyAppView : ContentView
{
    public DetailedThirdPartyAppView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Third party app is clicked
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private async void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        // The tapped application arrives as the gesture's parameter. If the parameter is null,
        // nothing below runs.
        ApplicationBatch selectedApp = (ApplicationBatch)e.Parameter;

        // check the sender
        if (selectedApp != null)
        {
            // Ask for confirmation to start the app
            if (await GlobalModel.Instance.DialogService.ShowConfirmationAsync("Start Application ?", "Do you want to start " + selectedApp.UIName + "?", "Yes", "No") == QueryViewResult.OK)
            {
                // The start request is wrapped in CallFunction. The server identifies the
                // application by its Name, while the dialogs show the user UIName.
                await GlobalModel.Instance.GRPC.CallFunction(async () =>
                {
                    // Start app
                    var l_result = await GlobalModel.Instance.GRPC.ThirdParty.StartApplication(selectedApp.Name);

                    if (l_result.Value == false)
                    {
                        // Show the error message
                        await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("Start Application Error ", selectedApp.UIName + " is not started successfully ...", "OK", null, null, false, false);
                    }

                });
            }

        }
    }

}
