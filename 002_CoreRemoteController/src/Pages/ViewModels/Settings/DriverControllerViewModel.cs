/*
 * Lists driver descriptors fetched over gRPC for one of three installer types, and installs or
 * uninstalls the one the user picks. Each Get command stores its installer type in m_InstallType
 * and then reloads Items, so InstallDriver acts on whichever list was loaded last and sends that
 * type with its request. InstallDriver checks the server's running mode, asks for confirmation,
 * shows streamed progress in a popup, optionally opens a remote desktop session, and reloads the
 * list. The instance registers itself with its BACK query view model, whose interface it
 * implements through OKCommand, NoCommand and CancelCommand.
 */
using CommonNetCore.AppManager;
using CommonNetCore.CommunicationInterfaces.GRPCServices;
using CommonNetCore.CommunicationInterfaces.GRPCServices.ServerDevice;
using CommonNetCore.Devices;
using CommonNetCore.UTILS;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CoreRemoteController.SRC.Models;
using CoreRemoteController.SRC.Pages.Views;
using CoreRemoteController.SRC.Utils;
using Grpc.Core;
using ProtoBuf.Grpc;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace CoreRemoteController.SRC.Pages.ViewModels.Settings {

    public partial class DriverControllerViewModel : SettingsViewModel, iBaseQuerryViewModel {

        /// <summary>
        /// Written only by the three Get commands; it picks the verb shown in InstallDriver's
        /// dialogs and the type sent in the install request.
        /// </summary>
        CoreSystemInstallerType m_InstallType;

        [ObservableProperty]
        ObservableCollection<PopupItemViewModel> m_Items = new ObservableCollection<PopupItemViewModel>();

        [ObservableProperty]
        PopupItemViewModel m_SelectedItem;

        MenuNavigationService m_NavigateService;

        [ObservableProperty]
        BaseQuerryViewModel m_QuerryViewModel;

        /// <summary>
        /// The query view is built with only a BACK label and then given this instance as its
        /// iBaseQuerryViewModel.
        /// </summary>
        public DriverControllerViewModel(MenuNavigationService p_NavigateService) {
            m_NavigateService = p_NavigateService;
            QuerryViewModel = new BaseQuerryViewModel("Add or remove audio drivers.", null, null, "BACK");
            QuerryViewModel.SetBaseQuerryViewModelInterface(this);
        }

        /// <summary>
        /// OK and Cancel both navigate back, while No does nothing.
        /// </summary>
        public async void OKCommand() {
            m_NavigateService.NavigateBack();
        }

        public async void NoCommand() { }

        public void CancelCommand() {
            m_NavigateService.NavigateBack();
        }

        #region Commands

        [RelayCommand]
        public async void GetOnlineDrivers() {
            // The field is set before LoadDrivers runs, because LoadDrivers reads it to build its
            // request.
            m_InstallType = CoreSystemInstallerType.CBPA_CORE_INSTALL;
            await GlobalModel.Instance.GRPC.CallFunction(LoadDrivers);
        }

        [RelayCommand]
        public async void GetLocalDrivers() {
            m_InstallType = CoreSystemInstallerType.CBPA_CORE_LOCAL_INSTALL;
            await GlobalModel.Instance.GRPC.CallFunction(LoadDrivers);
        }

        [RelayCommand]
        public async void GetUninstallDrivers() {
            m_InstallType = CoreSystemInstallerType.CBPA_CORE_ATTEMPTED_UNINSTALL;
            await GlobalModel.Instance.GRPC.CallFunction(LoadDrivers);
        }

        async Task LoadDrivers() {
            // The current installer type is wrapped in a generic request, and the server returns
            // the matching descriptors.
            List<ApplicationDescriptor> list = await GlobalModel.Instance.GRPC.ServerDeviceControl.GetDriverDescriptor(new GRPCSimpleGeneric<CoreSystemInstallerType>(m_InstallType));
            // Clearing first makes each load replace the list instead of adding to it.
            Items.Clear();
            // Each descriptor becomes the item's payload under its UIName label, so InstallDriver
            // can cast it back from the selected item.
            foreach (var itm in list) { Items.Add(new PopupItemViewModel(itm.UIName, itm)); }
        }

        [RelayCommand]
        public async void InstallDriver(PopupItemViewModel p_SelectedDriver) {

            SystemInfo l_Info = null;
            await GlobalModel.Instance.GRPC.CallFunction(async () => l_Info = await GlobalModel.Instance.GRPC.ServerDeviceControl.GetSytemInfo(new GRPCSimpleGeneric<bool>(true)));
            if (l_Info == null) return;
            // The mode check runs before the selection check, so outside SSD mode the dialog
            // appears even when no driver is selected.
            if (l_Info.RunningSystemMode != OpMode.SSD) {
                string l_Mess = "The application update can only be performed in SSD mode.To install, go to CoreSettings → System Settings → System Mode, select SSD mode, and then restart the server.";
                QueryViewResult l_Resp = await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("SSD mode is required ...", l_Mess, "OK", "Cancel");
                // Only OK opens System Settings, and both answers return without installing.
                if (l_Resp == QueryViewResult.OK) {
                    try {                        
                        SystemSettingsViewModel l_TempView = new SystemSettingsViewModel(m_NavigateService);
                        m_NavigateService.Naviagte(l_TempView);
                    } catch (Exception ex) {
                        await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("NAVIGATION ERROR", "Unable to open System Settings: " + ex.Message, "OK");
                    }

                }
                return;
            }

            string l_Install = "Install";
            // For example, after GetUninstallDrivers the dialogs read "UNINSTALL DRIVER ....",
            // while both install types keep "Install".
            switch (m_InstallType) {
                case CoreSystemInstallerType.CBPA_CORE_INSTALL:
                case CoreSystemInstallerType.CBPA_CORE_LOCAL_INSTALL:
                    break;
                case CoreSystemInstallerType.CBPA_CORE_ATTEMPTED_UNINSTALL:
                    l_Install = "Uninstall";
                    break;
                default:
                    break;
            }
            if (p_SelectedDriver == null) {
                return;
            }
            ApplicationDescriptor l_Driver = p_SelectedDriver.Item as ApplicationDescriptor;
            string l_String = $"Do you want to {l_Install} this driver : {Environment.NewLine}{l_Driver.UIName}";
            QueryViewResult l_Result = await GlobalModel.Instance.DialogService.ShowConfirmationAsync(l_Install.ToUpper() + " DRIVER ....", l_String, "Yes", "No");
            if (l_Result != QueryViewResult.OK) {
                return;
            }
            await GlobalModel.Instance.GRPC.CallFunction(async () => {
                // One source is given to the popup and, through CallOptions, to the streaming
                // call, so the popup and the stream share the same cancellation.
                CancellationTokenSource l_CancellationToken = new CancellationTokenSource();
                CancellationToken l_Token = l_CancellationToken.Token;
                CallOptions l_CallOptions = new CallOptions(cancellationToken: l_Token);
                ProgressIndicatorPopupViewModel l_PopModel = new ProgressIndicatorPopupViewModel($"{l_Install.ToUpper()} DRIVER ...", $"{l_Install} driver : {l_Driver.UIName} ...", null, null, "Cancel");
                bool l_RDPRequiered = false;
                GlobalModel.Instance.DialogService.ShowProgressIndicatorPopup(l_PopModel, l_CancellationToken, l_CancellationToken.Token);
                try {
                    var l_GRPCresult = GlobalModel.Instance.GRPC.ServerDeviceControl.InstallDriver(new InstallDriverRequest(l_Driver, m_InstallType), new CallContext(l_CallOptions));
                    // Each message replaces the popup text; a message "Copying" with value 40
                    // shows "Copying" and "[40 %]" on the next line.
                    await foreach (ServerProgressMessage l_Message in l_GRPCresult) {
                        l_PopModel.Message = $"{l_Message.ProgressMessage} {Environment.NewLine} [{l_Message.ProgressValue} %]";
                        // The flag is set only when the server asks for RDP and the local
                        // connection check fails, and once set it stays true.
                        if (l_Message.RDPRequiered) {
                            if (!ExternalAppHandler.VerifyLocalServerConnection()) {
                                l_RDPRequiered = true;
                            }
                        }
                    }
                    // After the stream ends there is a three-second wait before the finally block
                    // cancels the token.
                    await Task.Delay(3000);
                } catch (RpcException ex) when (ex.StatusCode == StatusCode.Cancelled) {
                }
                catch (Exception ex) {
                    // Cancellation is caught silently above, and any other failure is reported
                    // here together with the driver's Version.
                    await GlobalModel.Instance.DialogService.ShowMessageBoxAsync($"{l_Install.ToUpper()} ERROR", $"Failed to {l_Install.ToUpper()} {l_Driver.Version} driver!{Environment.NewLine}{Environment.NewLine}Error: {ex.Message}", "OK");
                }
                finally {
                    // Cancelling on every path ends the token that the progress popup was given.
                    l_CancellationToken.Cancel();
                }
                // The remote desktop session is opened only after the stream and its token are
                // finished.
                if (l_RDPRequiered) {
                    await RustdeskExtensions.RunOpenRemoteRustdesk();
                }
                // The list is reloaded with the same installer type so that it reflects the
                // change.
                await LoadDrivers();
            });
            return;

        }

        #endregion

    }

}
