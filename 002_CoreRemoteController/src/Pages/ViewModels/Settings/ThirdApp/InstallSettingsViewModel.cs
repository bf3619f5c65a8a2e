/*
 * Lists the third-party application batches the connected server supports but has not yet
 * installed, and installs a chosen one through a streaming gRPC call. The constructor sets up the
 * query bar and starts loading the list at once. Install first asks the server for its running
 * mode and goes ahead only in SSD mode; in any other mode it offers to open the system settings
 * page. While installing, a progress popup shows each streamed message, and afterwards the list is
 * reloaded, unless a remote desktop session turned out to be needed, in which case that session is
 * opened instead.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommonNetCore.AppManager;
using CoreRemoteController.SRC.Models;
using CoreRemoteController.SRC.Pages.Views;
using CoreRemoteController.SRC.Pages.Views.Settings;
using CoreRemoteController.SRC.Utils;
using System.Collections.ObjectModel;

namespace CoreRemoteController.SRC.Pages.ViewModels.Settings.ThirdApp
{
    public partial class InstallSettingsViewModel : SettingsViewModel, iBaseQuerryViewModel,
    ISettingsUILoader
    {
        [ObservableProperty]
        private ObservableCollection<ApplicationBatch> m_SupportedApplications;

        [ObservableProperty]
        private string m_OperationType;

        [ObservableProperty]
        private BaseQuerryViewModel m_QuerryViewModel;

        private MenuNavigationService m_navigationService;
        public InstallSettingsViewModel(MenuNavigationService navigationService)
        {
            OperationType = "Install APP";
            m_navigationService = navigationService;
            // Assigned through the backing field, so no property-changed notification is raised
            // here.
            m_QuerryViewModel = new BaseQuerryViewModel("INSTALL APPLICATION", "BACK", null, null);
            // Hands this instance to the query bar through the iBaseQuerryViewModel interface,
            // whose CancelCommand, NoCommand and OKCommand are defined below.
            m_QuerryViewModel.SetBaseQuerryViewModelInterface(this);
            // LoadfromUISetup is async void, so the constructor returns before the list is filled;
            // SupportedApplications is set later.
            LoadfromUISetup();
        }
        [RelayCommand]
        async public void Install(ApplicationBatch p_Batch)
        {
            await GlobalModel.Instance.GRPC.CallFunction(async () =>
                     {
                         // Only OpMode.SSD allows installation; every other mode goes to the
                         // prompt in the else branch.
                         if ((await GlobalModel.Instance.GRPC.ServerDeviceControl.GetSytemInfo(new(true))).RunningSystemMode == CommonNetCore.UTILS.OpMode.SSD)
                         {


                             // One token source is handed both to the progress popup and, through
                             // CallOptions, to the install call, so cancelling it aborts the
                             // stream.
                             var l_CancelationTokenSource = new CancellationTokenSource();

                             var ct = l_CancelationTokenSource.Token;
                             var options = new Grpc.Core.CallOptions(cancellationToken: ct);
                             var progess_vm = new ProgressIndicatorPopupViewModel("INSTALL APPLICATION ...", $"Installing {p_Batch.UIName} application ...");

                             // Once set, the flag stays true for the rest of the install, even if
                             // later messages no longer ask for a remote session.
                             bool l_RDPRequiered = false;
                             GlobalModel.Instance.DialogService.ShowProgressIndicatorPopup(progess_vm, l_CancelationTokenSource, l_CancelationTokenSource.Token);
                             try
                             {

                                 var progressStream = GlobalModel.Instance.GRPC.ThirdParty.InstallApplication(p_Batch, new ProtoBuf.Grpc.CallContext(options));
                                 await foreach (var progressMessage in progressStream)
                                 {
                                     // Each streamed message replaces the popup text; for example,
                                     // progress value 40 with message "Copying" shows "Copying"
                                     // and "[40 %]" on the next line.
                                     progess_vm.Message = $"{progressMessage.ProgressMessage} {Environment.NewLine} [{progressMessage.ProgressValue} %]";
                                     // A remote session is needed only when the server asks for it
                                     // and the local server connection cannot be verified.
                                     if (progressMessage.RDPRequiered && !ExternalAppHandler.VerifyLocalServerConnection())
                                     {
                                         l_RDPRequiered = true;
                                     }
                                 }

                                 // Waits three seconds after the stream ends before refreshing the
                                 // list.
                                 await Task.Delay(3000);
                                 if (!l_RDPRequiered)
                                     LoadfromUISetup();

                             }
                             catch (Grpc.Core.RpcException error) when (error.StatusCode == Grpc.Core.StatusCode.Cancelled)
                             {

                             }
                             catch (Exception error)
                             {
                                 // Handle any other exceptions

                                 await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("INSTALLATION ERROR", $"Failed to install {p_Batch.UIName} application!{Environment.NewLine}{Environment.NewLine}Error: {error.Message}", "OK");
                             }
                             finally
                             {

                                 // Runs in every outcome, so the token given to the popup is
                                 // always cancelled, including after an error dialog has been
                                 // closed.
                                 l_CancelationTokenSource.Cancel();
                             }

                             if (l_RDPRequiered)
                             {
                                 // The remote session opens only after the token has been
                                 // cancelled in the finally block.
                                 await RustdeskExtensions.RunOpenRemoteRustdesk();
                             }
                         }
                         else
                         {
                             // Only the OK result leads to navigation; Cancel leaves the user on
                             // this page.
                             if (await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("SSD mode is required ...", $"The installation can only be performed in SSD mode.To install, go to CoreSettings → System Settings → System Mode, select SSD mode, and then restart the server.", "OK", "Cancel") == QueryViewResult.OK)
                             {
                                 try
                                 {
                                     // The settings page reuses the same navigation service, so
                                     // going back from it returns here.
                                     var l_SettinsMenu = new SystemSettingsViewModel(m_navigationService);
                                     m_navigationService.Naviagte(l_SettinsMenu);
                                 }
                                 catch (Exception error)
                                 {
                                     // Handle any navigation errors
                                     await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("NAVIGATION ERROR", $"Unable to open System Settings: {error.Message}", "OK");
                                 }
                             }


                         }
                     });
        }
        public void CancelCommand()
        {
            m_navigationService.NavigateBack();
        }

        public void NoCommand()
        {
        }

        /// <summary>
        /// Marked async but awaits nothing; it only navigates back.
        /// </summary>
        public async void OKCommand()
        {
            m_navigationService.NavigateBack();
        }

        public void UpdateUISetup()
        {

        }

        public async void LoadfromUISetup()
        {
            await GlobalModel.Instance.GRPC.CallFunction(async () =>
            {
                var lv_PCApplications = await GlobalModel.Instance.GRPC.ThirdParty.GetCoreSupportedApplications();

                // Drops every supported entry whose Name matches an installed batch; for example,
                // supported A, B, C with B installed leaves A and C. ConnectedServersetup is
                // assumed non-null.
                foreach (var app in GlobalModel.Instance.ConnectedServersetup!.ThirdpartySettings.InstalledBatches)
                {
                    lv_PCApplications.RemoveAll(a => a.Name == app.Name);
                }
                // A new collection is assigned rather than changing the old one, so the bound view
                // gets a property-changed notification.
                SupportedApplications = new ObservableCollection<ApplicationBatch>(lv_PCApplications);
            });
        }
    }
}
