/*
 * Turns clock-status events into three bindable strings for a status screen. The command sends a
 * clock-status query through the helper's connection, but only when the current member is a
 * server. Events arrive on a static event, and a handler built once in the constructor fills
 * status, source and offset. OnAppearing attaches that handler and OnDisappearing detaches it, so
 * calls must be paired or the static event keeps this instance alive.
 */
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CoreApp;
using CoreApp.Models.NetCore;
using CoreApp.Models.NetCore.CoreConfigListener;

namespace CoreRemoteController.ViewModels.Settings.Server;

public partial class RefOCXOClockStatusViewModel : ObservableObject
{
    #region Observable

    [ObservableProperty] private string _refStatus = string.Empty;
    [ObservableProperty] private string _refSource = string.Empty;
    [ObservableProperty] private string _refOffset = string.Empty;

    #endregion

    #region Commands

    [RelayCommand]
    private async Task SystemElectronicsClockStatus()
    {
        var core = Helpers.GetAppPartnetRoom();

        // Non-server members send nothing, and the command completes silently.
        if (core.GetCurrentMember().Value == CoreConnectionRequest.MemberType.Server)
            NetCoreClockStatus.SendQueryClockStatus(core, true);
    }

    #endregion

    #region Subscribes

    private readonly NetCoreClockStatus.QueryClockStatusEvenHandler _queryClockStatusEvenHandler;

    #endregion

    #region Constructor

    public RefOCXOClockStatusViewModel()
    {
        // One delegate is kept in a field so the same reference can later be removed from the
        // static event.
        _queryClockStatusEvenHandler = delegate(object sender,
            (
                NetCoreClock.Source clockSource,
                NetCoreClock.Reference clockReference,
                int clockOffset, bool acquiring2Mhz,
                bool acquiring10Mhz,
                bool isClockLocked) data)
        {
            // RefStatus changes only for RefIn; with Oscilator as source it keeps its previous
            // text.
            if (data.clockSource == NetCoreClock.Source.RefIn)
            {
                switch (data.clockReference)
                {
                    case NetCoreClock.Reference.Error:
                        RefStatus = "Error";
                        break;
                    case NetCoreClock.Reference.Locked:
                        RefStatus = "Locked";
                        break;
                    case NetCoreClock.Reference.Acquiring:
                        RefStatus = "Acquiring";
                        break;
                    // Any other Reference value throws inside the handler, so RefSource and
                    // RefOffset stay unchanged for that event.
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            switch (data.clockSource)
            {
                case NetCoreClock.Source.RefIn:
                    RefSource = NetCoreClock.Source.RefIn.ToString();
                    break;
                case NetCoreClock.Source.Oscilator:
                    RefSource = NetCoreClock.Source.Oscilator.ToString();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // The integer is formatted with the current culture, so an offset of -12 becomes
            // "-12".
            RefOffset = data.clockOffset.ToString();
        };
    }

    #endregion

    #region Control Lifecycle

    public void OnAppearing()
    {
        // Calling this twice without OnDisappearing subscribes the handler twice, and each event
        // then updates the properties twice.
        NetCoreClockStatus.OnQueryClockStatusEvent += _queryClockStatusEvenHandler;
    }

    public void OnDisappearing()
    {
        NetCoreClockStatus.OnQueryClockStatusEvent -= _queryClockStatusEvenHandler;
    }

    #endregion
}
