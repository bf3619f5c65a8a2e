/*
 * Lets the user fetch installable server versions from one of three sources, list them as popup
 * items, and install the chosen one on the connected server. Each Get command first stores the
 * source in m_InstallType and then fills Items through GetVersions. InstallVersion sends that same
 * stored source along with the picked version. Installation passes through confirmation dialogs, a
 * progress popup and the gRPC install call, and can end with a server restart followed by a
 * disconnect.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using CommonNetCore.CommunicationInterfaces.GRPCServices;
using CommonNetCore.CommunicationInterfaces.GRPCServices.ServerDevice;
using CommonNetCore.Logwriter;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CoreRemoteController.SRC.Models;
using CoreRemoteController.SRC.Pages.ViewModels.Settings;
using CoreRemoteController.SRC.Pages.Views;

namespace CoreRemoteController.SRC.Pages.ViewModels;

public partial class VersionUpdaterViewModel : SettingsViewModel
{


    #region FIELDS

    /// <summary>
    /// Written by whichever Get command ran last and read again by InstallVersion. If the user
    /// fetches from another source, items already listed are installed with that newer source.
    /// </summary>
    private CoreSystemInstallerType m_InstallType;

    [ObservableProperty] private ObservableCollection<PopupItemViewModel> m_Items=new ObservableCollection<PopupItemViewModel>();

    [ObservableProperty] private PopupItemViewModel m_SelectedItem;
    #endregion

    #region PROPERTIES

    #endregion

    #region EVENTS


    #endregion

    #region COMMANDS

    /// <summary>
    /// These are async void, so the generated command does not await them and callers cannot
    /// observe when the list is filled.
    /// </summary>
    [RelayCommand]
    public async void GetOnlineServerVersion()
    {
        m_InstallType = CoreSystemInstallerType.OnlineVersion;
        await GetVersions();
    }

    [RelayCommand]
    public async void GetLocalServerVersion()
    {
        m_InstallType = CoreSystemInstallerType.LocalCoreSystem;
        await GetVersions();
    }

    [RelayCommand]
    public async void GetRestoreServerVersion()
    {
        m_InstallType = CoreSystemInstallerType.Restore;
        await GetVersions();
    }

    private async Task GetVersions()
    {
        // The list is replaced only after this call completes, so the old entries stay visible
        // while waiting.
        List<VersionDescriptor> _versions = await GlobalModel.Instance.GRPC.ServerDeviceControl.GetSystemVersions(new GRPCSimpleGeneric<CoreSystemInstallerType>(m_InstallType));

        Items.Clear();

        foreach (VersionDescriptor _version in _versions)
        {
            // Each entry shows Descriptor as its text and keeps the whole VersionDescriptor as its
            // payload. InstallVersion casts that payload back.
            Items.Add(new PopupItemViewModel(_version.Descriptor, _version, false));
        }
    }

    [RelayCommand]
    public async void InstallVersion(PopupItemViewModel p_SelectedVersion)
    {
        // A null selection returns without any message.
        if (p_SelectedVersion != null)
        {
            VersionDescriptor _newVersion = p_SelectedVersion.Item as VersionDescriptor;
            // The currently installed version is taken from the selected server's info and is used
            // only for the build-date comparison.
            VersionDescriptor _actualVersion = GlobalModel.Instance.ServerConnectionPageModel.SelectedServerViewModel.Info.ServerDeviceInfo.Version;
            if (await GlobalModel.Instance.DialogService.ShowConfirmationAsync("INSTALL SERVER ....", $"Do you want to install this version : {Environment.NewLine}{_newVersion.Version} - {_newVersion.BuildDateString}", "Yes", "No") == QueryViewResult.OK)
            {
                bool _installRequired = false;

                // Only a strictly older build date triggers the extra warning. For example, new
                // build day 10 against actual day 12 shows it, while day 12 against day 12
                // installs after the first confirmation alone.
                if (_newVersion.BuildDate < _actualVersion.BuildDate)
                {
                    if (await GlobalModel.Instance.DialogService.ShowConfirmationAsync("INSTALL SERVER ...", $"This version is older then the actual !!!! {Environment.NewLine} " +
                                                                                                              $"Actual : {_actualVersion.Version} - {_actualVersion.BuildDateString}  {Environment.NewLine}" + 
                                                                                                              $"Update : {_newVersion.Version} - {_newVersion.BuildDateString}  {Environment.NewLine}" +
                                                                                                              $"Do you want to continue ?", "Yes", "No") == QueryViewResult.OK)
                    {
                        _installRequired= true;
                    }
                }
                else
                {
                    _installRequired= true;
                }

                if (_installRequired)
                {
                    // The token goes to the progress popup and is cancelled right after the
                    // install call returns, which signals the popup through the token it holds.
                    CancellationTokenSource _tokenSource = new CancellationTokenSource();
                    GlobalModel.Instance.DialogService.ShowProgressIndicatorPopup("INSTALL SERVER ...", "Installing new version ...", _tokenSource.Token);
                    GRPCSimpleBool _installed = await GlobalModel.Instance.GRPC.ServerDeviceControl.InstallCoreSystem(new VersionInstallerDescriptor(_newVersion, m_InstallType));
                    _tokenSource.Cancel();

                    if (_installed.Value)
                    {
                        if (await GlobalModel.Instance.DialogService.ShowConfirmationAsync("INSTALL SERVER ...", $"{_newVersion.Descriptor} - Installation successful, {Environment.NewLine} restart is required to use it !{Environment.NewLine} " +
                                                                                                                  $"Do you want to restart now the CORE Server ?", "Yes", "No") == QueryViewResult.OK)
                        {
                            Logger.WriteLog(LogLevel.INFO, "Restarting the CORE Server ...");
                            // The connection is dropped only when the restart call reports true.
                            // On false, the connection stays and no message is shown.
                            GRPCSimpleBool _result = await GlobalModel.Instance.GRPC.ServerDeviceControl.RestartSurface();
                            if (_result.Value)
                            {
                                GlobalModel.Instance.GRPC.DisconnectFromServer(false);
                            }
                        }
                    }
                    else
                    {
                        // The fetched list stays as it was, so another entry can be picked and
                        // installed.
                        await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("INSTALL SERVER ...", $"Installation unsuccessful! " + Environment.NewLine + " Please select another version ...");
                    }
                }
            }
        }
    }
    #endregion

    #region PRIVATE_METHODS


    #endregion

    #region Event_Handling


    #endregion

}
