/*
 * Acquires a Wi-Fi multicast lock, because without one Android filters out incoming multicast
 * packets.
 */
using Android.App;
using Android.Content;
using Android.Net.Wifi;
using Application = Android.App.Application;
using CoreRemoteController.SRC.Utils;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;

namespace CoreRemoteController.Platforms.Android.Native;

public class MulticastEnabler : iMulticastEnabler
{
    public void EnableMulticast()
    {
        WifiManager wifiManager =
            (WifiManager)Application.Context.GetSystemService(Context.WifiService);

        if (wifiManager != null)
        {
            // The lock is kept only in a local variable and is never released here, so it stays
            // held once acquired.
            WifiManager.MulticastLock multicastLock = wifiManager.CreateMulticastLock("Log_Tag");

            multicastLock.Acquire();
        }
    }
}
