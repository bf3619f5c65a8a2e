/*
 * Code-behind for the app's shell. It binds the shell to the shared GlobalModel singleton and
 * registers routes to two detail pages. Menu handlers drive the connected Core Server through
 * GlobalModel.Instance.GRPC: disconnecting, shutting down, restarting and opening a website. Two
 * handlers start or stop a local Rustdesk remote session. Shutdown and restart ask for
 * confirmation first. Server calls run inside GRPC.CallFunction.
 */
using CommonNetCore;
using CommonNetCore.CommunicationInterfaces.GRPCServices;
using CoreRemoteController.SRC.Models;
using CoreRemoteController.SRC.Pages;
using CoreRemoteController.SRC.Pages.ViewModels;
using CoreRemoteController.SRC.Pages.Views;
using CoreRemoteController.SRC.Utils;
using System.Threading;

namespace CoreRemoteController
{
    public partial class AppShell : Shell
    {
        static AppShell()
        {
        }

        public AppShell()
        {
            InitializeComponent();

            // XAML bindings in the shell resolve against the app-wide model, so they share state
            // with every other page using GlobalModel.Instance.
            this.BindingContext = GlobalModel.Instance;

            // Register custom detail pages
            Routing.RegisterRoute(nameof(ThirdPartyApplicationPage), typeof(ThirdPartyApplicationPage));
            // Routes are registered by class name so navigation can reach these pages with
            // nameof(...) strings.
            Routing.RegisterRoute(nameof(SettingsPage), typeof(SettingsPage));
        }

        private void ButtonDisconnect_Clicked(object sender, EventArgs e)
        {
            GlobalModel.Instance.GRPC.DisconnectFromServer(false);
        }

        private async void RdpConnect_Clicked(object sender, EventArgs e)
        {
            await RustdeskExtensions.RunOpenRemoteRustdesk();
        }

        private async void StopRdpConnect_Clicked(object sender, EventArgs e)
        {
            await RustdeskExtensions.StopRustdesk();
        }

        private async void Shutdown_Clicked(object sender, EventArgs e)
        {
            if (await GlobalModel.Instance.DialogService.ShowConfirmationAsync("SHUTDOWN SERVER?", "Do you want to shutdown the Core Server ?", "Yes", "No") == QueryViewResult.OK)
            {
                await GlobalModel.Instance.GRPC.CallFunction(async () =>
                {
                    var result = await GlobalModel.Instance.GRPC.ServerDeviceControl.ShutdownOS();
                    // The reply may be null. The client disconnects only when the server reports
                    // success, and keeps the connection on null or false.
                    if (result != null && result.Value)
                    {
                        GlobalModel.Instance.GRPC.DisconnectFromServer(false);
                    }
                });
            }
        }

        private async void Restart_Clicked(object sender, EventArgs e)
        {
            if (await GlobalModel.Instance.DialogService.ShowConfirmationAsync("RESTART SERVER?", "Do you want to restart the Core Server ?", "Yes", "No") == QueryViewResult.OK)
            {
                await GlobalModel.Instance.GRPC.CallFunction(async () =>
                {
                    var result = await GlobalModel.Instance.GRPC.ServerDeviceControl.RestartOS();
                    if (result != null && result.Value)
                    {
                        // Same flow as shutdown, but DisconnectFromServer gets true here instead
                        // of false.
                        GlobalModel.Instance.GRPC.DisconnectFromServer(true);
                    }
                });
            }
        }

        private async void WWW_Clicked(object sender, EventArgs e)
        {
            var result = await GlobalModel.Instance.DialogService.ShowItemSelectorPopup("Please select a website to open it.", CommonNetCore.AppManager.AllowedWebsites.Websites, null, null, "Cancel", "Open", false);
            // Only a PopupItemViewModel result proceeds. Cancel or any other result leaves the
            // handler without a server call.
            if (result is PopupItemViewModel url)
            {
                await GlobalModel.Instance.GRPC.CallFunction(async () =>
                {
                    using CancellationTokenSource canceltoken = new CancellationTokenSource();
                    // The popup is not awaited. It is tied to canceltoken so the code below can
                    // end it once the server call returns.
                    GlobalModel.Instance.DialogService.ShowProgressIndicatorPopup("Website opening ... ", "Please wait while the " + url.Name + " website is opening.", canceltoken.Token, null, null, "Cancel", false);

                    GRPCSimpleBool result;
                    try { result = await GlobalModel.Instance.GRPC.ThirdParty.StartWebApplication(url.Item.ToString()); }
                    finally { canceltoken.Cancel(); }
                    // A false reply shows an error box. On success nothing more is shown.
                    if (!result.Value)
                    {
                        await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("Start Website Error ", $"{url.Name} is not started successfully ...", "OK", null, null, false, false);
                    }

                });

            }
        }
    }
}
