/*
 * Lists the connected server's installed, unlinked application batches together with the version
 * the server offers for each, and runs an update of one of them over gRPC. Loading asks the server
 * for each batch's newest version and stores it in UpdateVersion. Update compares that with
 * Version, asks the user to confirm when they match, streams progress into a popup, and reloads
 * the list when the stream ends. Updates run only when the server reports SSD mode; otherwise the
 * user is offered a jump to the system settings page. OK and Cancel both just navigate back, and
 * nothing here is saved.
 */
using CommonNetCore.AppManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CoreRemoteController.SRC.Models;
using CoreRemoteController.SRC.Pages.ViewModels;
using CoreRemoteController.SRC.Pages.ViewModels.Settings.Server;
using CoreRemoteController.SRC.Pages.Views;
using CoreRemoteController.SRC.Pages.Views.Settings;
using CoreRemoteController.SRC.Utils;
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace CoreRemoteController.SRC.Pages.ViewModels.Settings.ThirdApp
{
    public partial class UpdateSettingsViewModel : SettingsViewModel, iBaseQuerryViewModel, ISettingsUILoader
    {
        [ObservableProperty]
        private ObservableCollection<ApplicationBatch> m_InstalledApplications;
        [ObservableProperty]
        private BaseQuerryViewModel m_QuerryViewModel;
        private MenuNavigationService m_navigationService;
        public UpdateSettingsViewModel(MenuNavigationService  navigationService) : base()
        {
            this.m_navigationService = navigationService;
            // LoadfromUISetup is async void, so the constructor returns before the version queries
            // finish and the list fills in as each reply arrives.
            LoadfromUISetup();
            m_QuerryViewModel = new BaseQuerryViewModel("UPDATE APPLICATION", "BACK", null, null);

            m_QuerryViewModel.SetBaseQuerryViewModelInterface(this);
        }



        [RelayCommand]
        public async void Update(ApplicationBatch p_Batch)
        {
            // Reads the server's running mode first; if the call yields no info, the method
            // returns without showing any message.
            CommonNetCore.Devices.SystemInfo l_Info = null;
            await GlobalModel.Instance.GRPC.CallFunction(async () => l_Info = await GlobalModel.Instance.GRPC.ServerDeviceControl.GetSytemInfo(new CommonNetCore.CommunicationInterfaces.GRPCServices.GRPCSimpleGeneric<bool>(true)));
            if (l_Info == null) return;
            if (l_Info.RunningSystemMode == CommonNetCore.UTILS.OpMode.SSD)
            {



                // A differing update version means an update is offered, e.g. Version 1.0 with
                // UpdateVersion 1.1 runs without asking; equal values, including the fallback set
                // in LoadfromUISetup, lead to a confirmation prompt instead.
                bool l_UpdateRequested = p_Batch.UpdateVersion != p_Batch.Version;
                if (!l_UpdateRequested)
                {
                    l_UpdateRequested = await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("Update application ... ", $"You do not need to update the {p_Batch.UIName} application because it is up to date. Do you want to update it ?", "OK", null, "Cancel") == QueryViewResult.OK;
                }

                if (l_UpdateRequested == true)
                {
                    await GlobalModel.Instance.GRPC.CallFunction(async () =>
                    {

                        // One token source is handed both to the progress popup and to the gRPC
                        // call options, so the popup and the update stream share the same
                        // cancellation token.
                        var cancellationTokenSource = new CancellationTokenSource();

                        var callOptions = new Grpc.Core.CallOptions(cancellationToken: cancellationTokenSource.Token);
                        try
                        {


                            ProgressIndicatorPopupViewModel dialog = new ProgressIndicatorPopupViewModel("UPDATE APPLICATION ...", $"Update {p_Batch.UIName} application ...", null, null, "Cancel", false);
                            GlobalModel.Instance.DialogService.ShowProgressIndicatorPopup(dialog, cancellationTokenSource, cancellationTokenSource.Token);


                            // Each streamed message replaces the popup text with its progress
                            // message and percentage.
                            await foreach (var message in GlobalModel.Instance.GRPC.ThirdParty.UpdateApplication(p_Batch, callOptions))
                            {
                                dialog.Message = $"{message.ProgressMessage} {Environment.NewLine} [{message.ProgressValue} %]";
                            }
                            // After the stream completes, waits three seconds and then reloads the
                            // list so the versions are queried again.
                            await Task.Delay(3000);
                            LoadfromUISetup();
                            dialog = null;

                        }
                        catch (Grpc.Core.RpcException ex) when (ex.StatusCode == Grpc.Core.StatusCode.Cancelled)
                        {
                            // done
                        }
                        catch (Exception ex)
                        {
                            // Any other failure, including one raised while streaming, is reported
                            // in a message box and does not leave this lambda.
                            await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("Update ERROR",
                           $"Failed to update {p_Batch.UIName} application!{Environment.NewLine}{Environment.NewLine}Error: {ex.Message}", "OK");
                        }
                        finally
                        {
                            // Cancels the shared token on every exit path, including success, so
                            // the popup given this token sees the end of the update.
                            cancellationTokenSource.Cancel();
                        }

                    });
                }

            }
            else
            {
              
                // Outside SSD mode nothing is sent to the server; choosing OK opens the system
                // settings page through the same navigation service.
                if (await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("SSD mode is required ...",
                    "The application update can only be performed in SSD mode." +
                    "To install, go to CoreSettings → System Settings → System Mode, " +
                    "select SSD mode, and then restart the server.", "OK", "Cancel", null) == QueryViewResult.OK)
                {
                    // Navigate to system settings
                    try
                    {

                        SystemSettingsViewModel vm = new SystemSettingsViewModel(this.m_navigationService);
                        this.m_navigationService.Naviagte(vm);
                    }
                    catch (Exception ex)
                    {
                        await GlobalModel.Instance.DialogService.ShowMessageBoxAsync(
                          "NAVIGATION ERROR",
                          $"Unable to open System Settings: {ex.Message}",
                          "OK");
                    }
                }
            }
        }

        public void CancelCommand()
        {
            this.m_navigationService.NavigateBack();
        }

        public void NoCommand()
        {
        }

        /// <summary>
        /// No settings are written; OK only returns to the previous page.
        /// </summary>
        public async void OKCommand()
        {
            this.m_navigationService.NavigateBack();
        }

        public void UpdateUISetup()
        {
            
        }

        public async void LoadfromUISetup()
        {
            InstalledApplications = new ObservableCollection<ApplicationBatch>();
            // Linked batches are skipped, so only the others can be updated from this page.
            foreach (var iBatch in GlobalModel.Instance.ConnectedServersetup.ThirdpartySettings.InstalledBatches)
            {
                if (!iBatch.LinkedBatch)
                {
                    var updateVersion = await GlobalModel.Instance.GRPC.ThirdParty.IsUpTodate(iBatch);
                    // An empty or null reply falls back to the installed version, which makes the
                    // batch look up to date to Update.
                    if (string.IsNullOrEmpty(updateVersion))
                    {
                        updateVersion = iBatch.Version;
                    }
                    iBatch.UpdateVersion = updateVersion;
                    // Items are added one at a time after each await, so the bound list grows
                    // while the queries are still running.
                    InstalledApplications.Add(iBatch);
                }
            }
        }
    }
}
