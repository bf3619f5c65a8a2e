/*
 * Controls the third-party application running on the connected server. Restart and stop go over
 * gRPC through GlobalModel's CallFunction wrapper, and a helper opens the local app for the
 * running batch. Every handler reads the connected server setup from the shared GlobalModel
 * instance, so that instance must be filled in before this page is built. The local app is opened
 * at construction, after a successful restart and on demand, and each of these depends on a
 * running batch existing.
 */
using CoreRemoteController.SRC.Models;
using CoreRemoteController.SRC.Utils;
using System;
using System.Runtime;

namespace CoreRemoteController.SRC.Pages
{
    public partial class ThirdPartyApplicationPage : ContentPage
    {
        public ThirdPartyApplicationPage()
        {
            InitializeComponent();
            this.Appearing += ThirdPartyApplicationPage_Appearing;
            // The local app opens automatically only when CoreServerPage has not already started
            // the batch and the HideIconWindowIfAppStarted setting is on.
            StartThirdPartyRemoteControl(!CoreServerPage.AppbatchAlreadyStarted && GlobalModel.Instance.ConnectedServersetup.DeviceSettings.CoreUISetup.HideIconWindowIfAppStarted);
        }

        private async void ThirdPartyApplicationPage_Appearing(object sender, EventArgs e)
        {
        }

        private async void btnRestartApp_Clicked(object sender, EventArgs e)
        {
            await GlobalModel.Instance.GRPC.CallFunction(async () => {
                var l_result = await GlobalModel.Instance.GRPC.ThirdParty.ReStartApplication();
                // The local app reopens only if the restart reported success and the same setting
                // is on.
                this.StartThirdPartyRemoteControl(l_result.Value && GlobalModel.Instance.ConnectedServersetup.DeviceSettings.CoreUISetup.HideIconWindowIfAppStarted);
            });
            
        }

        private async void btnStopApp_Clicked(object sender, EventArgs e)
        {
            // With no running batch there is nothing to stop, so the page goes back to the core
            // server page without any RPC.
            if (GlobalModel.Instance.ConnectedServersetup.ThirdpartySettings.RunningApplicatonBatch == null)
            {
                await Shell.Current.GoToAsync($"///{ViewLocator.CoreServerPageRef}");
                return;
            }

            await GlobalModel.Instance.GRPC.CallFunction(async () => {
                var l_AppName = GlobalModel.Instance.ConnectedServersetup.ThirdpartySettings.RunningApplicatonBatch.Name;
                var l_Result = await GlobalModel.Instance.GRPC.ThirdParty.StopApplication();
                // If the stop fails, the user stays on this page.
                if (l_Result.Value)
                    await Shell.Current.GoToAsync($"///{ViewLocator.CoreServerPageRef}");

            });
        }

        private void btnRemoteApp_Clicked(object sender, EventArgs e)
        {
            StartThirdPartyRemoteControl();
        }

        /// <summary>
        /// The default of true lets the remote-control button open the app whenever a running batch
        /// exists.
        /// </summary>
        private async void StartThirdPartyRemoteControl(bool p_ConditionalStart = true)
        {
            if (GlobalModel.Instance.ConnectedServersetup.ThirdpartySettings.RunningApplicatonBatch != null && p_ConditionalStart)
            {
                var l_AppName = GlobalModel.Instance.ConnectedServersetup.ThirdpartySettings.RunningApplicatonBatch.Name;

                if (GlobalModel.Instance.ConnectedServersetup.ThirdpartySettings.RunningApplicatonBatch.LinkedBatch)
                {
                    // For a linked batch, the first member's name is opened instead of the batch
                    // name, so Batch must hold at least one entry here or the index throws.
                    l_AppName = GlobalModel.Instance.ConnectedServersetup.ThirdpartySettings.RunningApplicatonBatch.Batch[0].Name;
                }

                await ExternalAppHandler.OpenThirdPartyApp(l_AppName);
            }
        }

        private async void btnRdpApp_Click(object sender, EventArgs e)
        {
            await RustdeskExtensions.RunOpenRemoteRustdesk();
        }
    }
}
