/*
 * Lists the batches installed on the connected server and uninstalls one of them over a streaming
 * gRPC call. A progress popup shows while the call runs, and afterwards the list is reloaded from
 * the shared GlobalModel setup. If a step needs a remote desktop session and the local server
 * connection check fails, the list is not reloaded; the remote desktop tool is started instead.
 * The query view model's Back and OK actions both navigate back.
 */
using CommonNetCore.AppManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CoreRemoteController.SRC.Models;
using CoreRemoteController.SRC.Pages.Views;
using CoreRemoteController.SRC.Pages.Views.Settings;
using CoreRemoteController.SRC.Utils;
using Grpc.Core;
using ProtoBuf.Grpc;
using System.Collections.ObjectModel;

namespace CoreRemoteController.SRC.Pages.ViewModels.Settings.ThirdApp;

public partial class UnInstallSettingsViewModel : SettingsViewModel, iBaseQuerryViewModel, ISettingsUILoader
{
    [ObservableProperty] ObservableCollection<ApplicationBatch> m_Installedpplications;
    [ObservableProperty] BaseQuerryViewModel m_QuerryViewModel;

    MenuNavigationService m_navigationService;

    public UnInstallSettingsViewModel(MenuNavigationService navigationService)
    {
        m_navigationService = navigationService;
        LoadfromUISetup();
        // The query view model gets this instance through its iBaseQuerryViewModel interface.
        m_QuerryViewModel = new BaseQuerryViewModel("UNINSTALL APPLICATION", "BACK");
        m_QuerryViewModel.SetBaseQuerryViewModelInterface(this);
    }

    [RelayCommand]
    public async void UnInstall(ApplicationBatch p_Batch)
    {
        await GlobalModel.Instance.GRPC.CallFunction(async () =>
        {
            // The same token source goes to the progress popup and to the gRPC call options, which
            // ties the two together.
            CancellationTokenSource cancellationTokenSource = new();
            CancellationToken cancellationToken = cancellationTokenSource.Token;

            var callOptions = new CallOptions(cancellationToken: cancellationToken);

            if (await GlobalModel.Instance.DialogService.ShowConfirmationAsync("UNINSTALL APPLICATION...", "Do you want to uninstall " + p_Batch.UIName + "?", "Yes", "No") == QueryViewResult.OK)
            {
                var l_ProgressIndicatorModel = new ProgressIndicatorPopupViewModel("UNINSTALL APPLICATION ...", "Uninstalling " + p_Batch.UIName + " application ...");

                // The popup is not awaited, so the stream is read while it is showing.
                _ = GlobalModel.Instance.DialogService.ShowProgressIndicatorPopup(l_ProgressIndicatorModel, cancellationTokenSource, cancellationTokenSource.Token);
                var l_RestartOpenRemote = false;
                try
                {
                    try
                    {
                        await foreach (var l_Ret in GlobalModel.Instance.GRPC.ThirdParty.UnInstallApplication(p_Batch, new CallContext(callOptions)))
                        {
                            // Each streamed update replaces the popup text, e.g. a message plus a
                            // second line reading "[40 %]".
                            l_ProgressIndicatorModel.Message = $"{l_Ret.ProgressMessage} {Environment.NewLine} [{l_Ret.ProgressValue} %]";
                            if (l_Ret.RDPRequiered)
                            {
                                // When a step needs RDP and the local connection check fails, the
                                // flag makes the code start the remote tool after the stream ends
                                // instead of reloading the list.
                                if (!ExternalAppHandler.VerifyLocalServerConnection())
                                {
                                    l_RestartOpenRemote = true;
                                }
                            }
                        }

                        // After the stream finishes, the code waits three seconds before the list
                        // is reloaded.
                        await Task.Delay(3000);
                        if (!l_RestartOpenRemote)
                        {
                            LoadfromUISetup();
                        }
                    }
                    catch (RpcException ex) when (ex.StatusCode == StatusCode.Cancelled)
                    {
                    }
                    catch (Exception ex)
                    {
                        // A Cancelled RpcException ends the operation silently; any other
                        // exception is shown to the user with its message.
                        await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("UNINSTALLATION ERROR",
                            $"Failed to uninstall {p_Batch.UIName} application!{Environment.NewLine}{Environment.NewLine}Error: {ex.Message}",
                            "OK");
                    }
                }
                finally
                {
                    // Cancelling in finally signals the token on every outcome: success,
                    // cancellation or error.
                    cancellationTokenSource.Cancel();
                }

                if (l_RestartOpenRemote)
                {
                    // This runs after the token has been cancelled and only when the connection
                    // check failed during a step that needed RDP.
                    await RustdeskExtensions.RunOpenRemoteRustdesk();
                }
            }
        });
    }

    public void CancelCommand()
    {
        // Cancel and OK both just navigate back.
        m_navigationService.NavigateBack();
    }

    public void NoCommand()
    {
    }

    public async void OKCommand()
    {
        m_navigationService.NavigateBack();
    }

    public void UpdateUISetup()
    {
    }

    public void LoadfromUISetup()
    {
        // The collection is rebuilt from the server setup and assigned to the property, which
        // raises the change notification for the bound list.
        Installedpplications = new ObservableCollection<ApplicationBatch>(GlobalModel.Instance.ConnectedServersetup.ThirdpartySettings.InstalledBatches);
    }
}
