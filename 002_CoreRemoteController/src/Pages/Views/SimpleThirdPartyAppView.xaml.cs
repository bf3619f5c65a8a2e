/*
 * Starts a third-party application on the connected server when its tile is tapped. It asks the
 * user to confirm first, unless the connected setup's StartAppImmediately flag is set. The "WWW"
 * entry takes a separate path: the user first picks one of AllowedWebsites.Websites, and that
 * choice is sent as a web address instead of an application name. Both paths show a progress popup
 * tied to a cancellation token while the gRPC request runs, and show an error message box when the
 * result is false.
 */
using CoreRemoteController.SRC.Models;
using CommonNetCore.AppManager;
using CommunityToolkit.Mvvm.Input;
using System.Diagnostics.CodeAnalysis;

namespace CoreRemoteController.SRC.Pages.Views;
[ExcludeFromCodeCoverage]
public partial class SimpleThirdPartyAppView: ContentView
{
    public SimpleThirdPartyAppView()
	{
		InitializeComponent();
	}


    [RelayCommand]
    private async void StartThirdPartyApp(ApplicationBatch p_Batch)
    {

    }
    /// <summary>
    /// Third party app is clicked
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private async void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        // If the parameter is null, nothing is started and no dialog appears.
        ApplicationBatch selectedApp = (ApplicationBatch)e.Parameter;

        // check the sender
        if (selectedApp != null)
        {
            // When this setting is true, the confirmation dialog is skipped and the start request
            // goes out at once.
            bool l_start = GlobalModel.Instance.ConnectedServersetup.DeviceSettings.CoreUISetup.StartAppImmediately;
            if (!l_start)
            {
                // Ask for confirmation to start the app
                l_start = await GlobalModel.Instance.DialogService.ShowConfirmationAsync("Start Application ?", "Do you want to start " + selectedApp.UIName + "?", "Yes", "No") == QueryViewResult.OK ? true : false;
            }

            // l_start is true only if immediate start is configured or the dialog returned OK. Any
            // other result, such as No, leaves it false.
            if (l_start)
            {
                // Special case for WWW we need to show link selection   
                if (selectedApp.Name == "WWW")
                {

                    // Create the items for selection
                    object l_Result = await GlobalModel.Instance.DialogService.ShowItemSelectorPopup(
                        "Please select a website to open it.",
                        AllowedWebsites.Websites,
                        null,
                        null,
                        "Cancel",
                        "Select", false);

                    // Get the url to launch
                    ViewModels.PopupItemViewModel url = l_Result as ViewModels.PopupItemViewModel;

                    // Sanity check
                    if (url != null)
                    {
                        // This runs only when the selector returned a PopupItemViewModel. A
                        // cancelled selection or any other result type leaves url null, and no
                        // request is sent.
                        await GlobalModel.Instance.GRPC.CallFunction(async () =>
                        {
                            // A new token source is created for each start. Its token is the only
                            // handle this method passes to the progress popup.
                            CancellationTokenSource l_canceltoken = new CancellationTokenSource();

                            // Show progress
                            GlobalModel.Instance.DialogService.ShowProgressIndicatorPopup("Starting Website ... ",
                                "Please wait while the " + url.Name + " website is opening.", l_canceltoken.Token, null, null, "Cancel", false);

                            // The selected item's value is sent with ToString, so the server
                            // receives text. The progress popup call above is not awaited, so this
                            // request starts while the popup is showing.
                            var l_result = await GlobalModel.Instance.GRPC.ThirdParty.StartWebApplication(url.Item.ToString());

                            // The popup's token is cancelled as soon as the server answers, before
                            // any error message is shown.
                            l_canceltoken.Cancel();

                            if (l_result.Value == false)
                            {
                                // Show the error message
                                await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("Start Website Error ", $"{url.Name} is not started successfully ...", "OK", null, null, false, false);
                            }

                        });
                    }
                }
                else
                {
                    await GlobalModel.Instance.GRPC.CallFunction(async () =>
                    {
                        CancellationTokenSource l_canceltoken = new CancellationTokenSource();

                        // Show progress
                        GlobalModel.Instance.DialogService.ShowProgressIndicatorPopup("Starting Application ... ",
                            "Please wait while the " + selectedApp.UIName + " is opening.", l_canceltoken.Token, null, null, "Cancel", false);

                        // Start app
                        var l_result = await GlobalModel.Instance.GRPC.ThirdParty.StartApplication(selectedApp.Name);

                        // As on the website path, the token is cancelled once the start request
                        // returns, before the result is checked.
                        l_canceltoken.Cancel();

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

}
