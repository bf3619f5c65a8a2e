/*
 * Drives a settings page that reads and switches the server's RAM/SSD system mode and runs
 * maintenance jobs over gRPC. Every server call is wrapped in
 * GlobalModel.Instance.GRPC.CallFunction, and results reach the user through the shared dialog
 * service. The backup and restore jobs stream progress messages into a popup. Each of them shares
 * one cancellation token between that popup and the streaming call, so the popup's Cancel button
 * ends the stream. The RAMmode/SSDmode flags decide the next mode to request, while RunningSysInfo
 * decides whether a backup may start.
 */
using CommonNetCore.CommunicationInterfaces.GRPCServices;
using CommonNetCore.CommunicationInterfaces.GRPCServices.ServerDevice;
using CommonNetCore.Devices;
using CommonNetCore.UTILS;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CoreRemoteController.SRC.Models;
using CoreRemoteController.SRC.Pages.Views;
using CoreRemoteController.SRC.Pages.Views.Settings;
using CoreRemoteController.SRC.Utils;
using System.Text.Json;

namespace CoreRemoteController.SRC.Pages.ViewModels.Settings
{
    public partial class SystemSettingsViewModel : SettingsViewModel, iBaseQuerryViewModel, ISettingsUILoader
    {
        /// <summary>
        /// Property names are lower camel case so they line up with the JSON keys parsed in
        /// RequestInternetSpeed, because JsonSerializer with default options matches names
        /// case-sensitively.
        /// </summary>
        public class SpeedTestResult
        {
            public string server { get; set; }
            public string host { get; set; }
            public double latencyMs { get; set; }
            public double downloadMbps { get; set; }
            public double uploadMbps { get; set; }
        }

        /// <summary>
        /// The toolkit generates a notifying RAMmode property from this field. Every method that
        /// sets RAMmode and SSDmode sets them to opposite values.
        /// </summary>
        [ObservableProperty]
        private bool m_RAMmode;

        [ObservableProperty]
        private bool m_SSDmode;

        [ObservableProperty]
        private BaseQuerryViewModel m_QuerryViewModel;

        /// <summary>
        /// Holds the reply to the info request made with true. CreateBackup checks its mode and
        /// refuses the backup while it is still null.
        /// </summary>
        [ObservableProperty]
        private SystemInfo m_RunningSysInfo;

        private MenuNavigationService m_NavigateService;

        public SystemSettingsViewModel(MenuNavigationService p_NavigateService)
        {
            m_NavigateService = p_NavigateService;
            // LoadfromUISetup is async void and is not awaited, so the constructor returns before
            // the flags and RunningSysInfo are filled. They arrive later through the generated
            // properties' change notifications.
            LoadfromUISetup();
            // Assigning the field rather than the generated QuerryViewModel property raises no
            // change notification.
            m_QuerryViewModel = new BaseQuerryViewModel("Set the system of Core Audio music server.", null, null, "BACK");
            // Passes this object as the iBaseQuerryViewModel, whose OKCommand, NoCommand and
            // CancelCommand are implemented at the end of the class.
            m_QuerryViewModel.SetBaseQuerryViewModelInterface(this);
        }

        [RelayCommand]
        public async void SystemModeChanged()
        {
            await GlobalModel.Instance.GRPC.CallFunction(async () =>
            {
                var info = await GlobalModel.Instance.GRPC.ServerDeviceControl.GetSytemInfo(new GRPCSimpleGeneric<bool>(false));

                // The fallback target is the opposite of the mode the server reports, so a
                // reported SSD gives RAM. This fallback is used only when neither local flag is
                // set.
                OpMode mode = info.RunningSystemMode == OpMode.SSD ? OpMode.RAM : OpMode.SSD;

                // The local flags override the server value. RAMmode set means switch to SSD, and
                // SSDmode set means switch to RAM.
                if (RAMmode)
                {
                    mode = OpMode.SSD;
                }
                else if (SSDmode)
                {
                    mode = OpMode.RAM;
                }

                var res = await GlobalModel.Instance.GRPC.ServerDeviceControl.SetSytemMode(new GRPCSimpleGeneric<OpMode>(mode));

                // The flags change only when the server confirms with true; a false reply leaves
                // them as they were.
                if (res.Value == true)
                {
                    switch (mode)
                    {
                        case OpMode.RAM:
                            RAMmode = true;
                            SSDmode = false;
                            break;
                        case OpMode.SSD:
                            SSDmode = true;
                            RAMmode = false;
                            break;
                    }
                }
            });
        }

        public async void LoadfromUISetup()
        {
            await GlobalModel.Instance.GRPC.CallFunction(async () =>
            {
                // Two separate requests are made. The reply to true becomes RunningSysInfo, while
                // the reply to false decides which mode flag is set.
                RunningSysInfo = await GlobalModel.Instance.GRPC.ServerDeviceControl.GetSytemInfo(new GRPCSimpleGeneric<bool>(true));

                var res = await GlobalModel.Instance.GRPC.ServerDeviceControl.GetSytemInfo(new GRPCSimpleGeneric<bool>(false));
                // A mode other than RAM or SSD leaves both flags untouched.
                switch (res.RunningSystemMode)
                {
                    case OpMode.RAM:
                        RAMmode = true;
                        SSDmode = false;
                        break;
                    case OpMode.SSD:
                        RAMmode = false;
                        SSDmode = true;
                        break;
                }
            });
        }

        public void UpdateUISetup()
        {

        }
        [RelayCommand]
        public async void CreateBackup()
        {
            await GlobalModel.Instance.GRPC.CallFunction(async () =>
            {
                // A null RunningSysInfo also takes the message box branch, for example when
                // LoadfromUISetup has not completed yet.
                if (RunningSysInfo?.RunningSystemMode == OpMode.RAM)
                {
                    /*-- Backup operation --*/
                    CancellationTokenSource cancel_token = new CancellationTokenSource();
                    // The same token goes to the popup and to the gRPC call context, so pressing
                    // Cancel in the popup aborts the streaming call, which then throws into the
                    // catch below.
                    Grpc.Core.CallOptions call_options = new Grpc.Core.CallOptions(cancellationToken: cancel_token.Token);

                    ProgressIndicatorPopupViewModel? progress;

                    progress = new ProgressIndicatorPopupViewModel("CREATE BACKUP ...", "Create user backup from running system ...", null, null, "Cancel", false);
                    // The popup stays open on its own while the stream is read; its Message is
                    // updated in place from the loop.
                    GlobalModel.Instance.DialogService.ShowProgressIndicatorPopup(progress, cancel_token, cancel_token.Token);

                    /*-- Star recieving progress info from the server --*/
                    try
                    {
                        var recieve_stream = GlobalModel.Instance.GRPC.ServerDeviceControl.CreateUserBackup(new ProtoBuf.Grpc.CallContext(call_options));

                        // Each streamed update replaces the whole message. For example, "Copying"
                        // at 40 gives "Copying", a line break and "[40 %]".
                        await foreach (var operation in recieve_stream)
                        {
                            progress.Message = $"{operation.ProgressMessage} {Environment.NewLine} [{operation.ProgressValue} %]";
                        }
                    }
                    catch (Exception ex)
                    {
                        //-- Operation was cancelled by the user, or failed
                        progress.Message = cancel_token.IsCancellationRequested ? $"Cancelled ..." : ex.Message;
                    }

                    // Keeps the final or error message visible for three seconds, then cancels the
                    // token the popup was given. By this point the stream has already ended.
                    await Task.Delay(3000);
                    cancel_token.Cancel();

                    progress = null;
                }
                else
                {
                    await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("CREATE USER BACKUP", "User backup is only possible in RAM mode. " +
                        "Set to RAM mode, then restart the server and try to create the backup again.", "OK", null, null, false, false);
                }
            });
        }

        [RelayCommand]
        public async void RestoreUserBackup()
        {
            await GlobalModel.Instance.GRPC.CallFunction(async () =>
            {
                /*-- Restore backup operation --*/
                CancellationTokenSource cancel_token = new CancellationTokenSource();
                Grpc.Core.CallOptions call_options = new Grpc.Core.CallOptions(cancellationToken: cancel_token.Token);

                ProgressIndicatorPopupViewModel? progress;

                progress = new ProgressIndicatorPopupViewModel("RESTORE USER BACKUP ...", "Restoring user backup to the running system ...", null, null, "Cancel", false);
                GlobalModel.Instance.DialogService.ShowProgressIndicatorPopup(progress, cancel_token, cancel_token.Token);

                /*-- Star recieving progress info from the server --*/
                try
                {
                    // This differs from RestoreDefault only in the descriptor: false with a named
                    // image file here, true there. Unlike CreateBackup, there is no RAM-mode check
                    // before restoring.
                    var recieve_stream = GlobalModel.Instance.GRPC.ServerDeviceControl.RestoreBackup(new BackupDescriptor(false, "UserBackupCoreAudioW11.vhd"), new ProtoBuf.Grpc.CallContext(call_options));

                    await foreach (var operation in recieve_stream)
                    {
                        progress.Message = $"{operation.ProgressMessage} {Environment.NewLine} [{operation.ProgressValue} %]";
                    }
                }
                catch (Exception ex)
                {
                    //-- Operation was cancelled by the user, or failed
                    progress.Message = cancel_token.IsCancellationRequested ? $"Cancelled ..." : ex.Message;
                }

                // Pauses for five seconds before cancelling the shared token, against three
                // seconds in CreateBackup.
                await Task.Delay(5000);
                cancel_token.Cancel();
            });
        }

        [RelayCommand]
        public async void RestoreDefault()
        {
            await GlobalModel.Instance.GRPC.CallFunction(async () =>
            {
                /*-- Restore backup operation --*/
                CancellationTokenSource cancel_token = new CancellationTokenSource();
                Grpc.Core.CallOptions call_options = new Grpc.Core.CallOptions(cancellationToken: cancel_token.Token);

                ProgressIndicatorPopupViewModel? progress;

                progress = new ProgressIndicatorPopupViewModel("RESTORE SYSTEM DEFAULT BACKUP ...", "Restoring system default backup to the running system ...", null, null, "Cancel", false);
                GlobalModel.Instance.DialogService.ShowProgressIndicatorPopup(progress, cancel_token, cancel_token.Token);

                /*-- Star recieving progress info from the server --*/
                try
                {
                    // Uses the same popup, token and stream handling as RestoreUserBackup; only
                    // the descriptor and the texts differ.
                    var recieve_stream = GlobalModel.Instance.GRPC.ServerDeviceControl.RestoreBackup(new BackupDescriptor(true, ""), new ProtoBuf.Grpc.CallContext(call_options));

                    await foreach (var operation in recieve_stream)
                    {
                        progress.Message = $"{operation.ProgressMessage} {Environment.NewLine} [{operation.ProgressValue} %]";
                    }
                }
                catch (Exception ex)
                {
                    //-- Operation was cancelled by the user, or failed
                    progress.Message = cancel_token.IsCancellationRequested ? $"Cancelled ..." : ex.Message;
                }

                await Task.Delay(5000);
                cancel_token.Cancel();
            });
        }

        [RelayCommand]
        public async void SendSystemInfo()
        {
            var canceltoken = new CancellationTokenSource();
            // The 30-second limit applies to the token given to the popup. The gRPC request itself
            // gets no token and is awaited until CallFunction returns.
            canceltoken.CancelAfter(30000);
            GlobalModel.Instance.DialogService.ShowProgressIndicatorPopup("Request Systeminfo ... ", "Please wait while the sytem info is generating.", canceltoken.Token);

            GRPCSimpleString res = null;
            // The lambda captures res, so res is set only when the reply is received inside
            // CallFunction.
            await GlobalModel.Instance.GRPC.CallFunction(async () => res = await GlobalModel.Instance.GRPC.ServerDeviceControl.SendSystemInfo());
            // Cancels the token once the call is over, so the popup does not wait for the full 30
            // seconds.
            canceltoken.Cancel();
            // A reply that never arrived leaves res null. A missing reply and an empty value both
            // show the timeout text.
            if (res != null && !string.IsNullOrEmpty(res.Value))
            {
                await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("System Info", res.Value, "OK", null, null, false, true);
            }
            else
            {
                await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("System Info", "System info request timeout", "OK", null, null, false, false);
            }
        }


        [RelayCommand]
        public async void RequestInternetSpeed()
        {
            var canceltoken = new CancellationTokenSource();
            canceltoken.CancelAfter(30000);
            GlobalModel.Instance.DialogService.ShowProgressIndicatorPopup("Request internet speed ... ", "Please wait while the internet speed is testing.", canceltoken.Token);

            SpeedTestResult? speedtest_res = null;
            await GlobalModel.Instance.GRPC.CallFunction(async () =>
            {
                var res = await GlobalModel.Instance.GRPC.ServerDeviceControl.RequestInternetSpeed();
                // Only a non-empty reply is parsed; otherwise speedtest_res stays null and the
                // timeout dialog follows.
                if (res != null && !string.IsNullOrEmpty(res.Value))
                    speedtest_res = JsonSerializer.Deserialize<SpeedTestResult>(res.Value);
            });
            canceltoken.Cancel();
            if (speedtest_res != null)
            {

                // Numbers print as the doubles were parsed, so a latencyMs of 12.5 shows as
                // "Latency : 12.5 ms". Each field starts on its own line.
                string msg = $"Test Server : {speedtest_res.server}\nHost : {speedtest_res.host}\nLatency : {speedtest_res.latencyMs} ms" +
                    $"\nDownload Speed : {speedtest_res.downloadMbps} Mbps" +
                    $"\nUpload Speed : {speedtest_res.uploadMbps} Mbps";

                await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("Internet Speed", msg, "OK", null, null, false, true);
            }
            else
            {
                await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("Speedtest Info", "Speedtest info request timeout", "OK", null, null, false, false);
            }
        }

        public async void OKCommand()
        {
            // OK and Cancel both go back through the navigation service given to the constructor.
            // NoCommand is empty, so that choice does nothing.
            m_NavigateService.NavigateBack();
        }

        public void NoCommand()
        {
        }

        public void CancelCommand()
        {
            m_NavigateService.NavigateBack();
        }
    }
}
