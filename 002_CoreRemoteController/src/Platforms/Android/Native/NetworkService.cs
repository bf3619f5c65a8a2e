/*
 * Reports the device's Wi-Fi IPv4 address as a one-entry list. It returns null when the Wi-Fi
 * manager or its connection info is unavailable.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Net;
using Android.Net.Wifi;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.ApplicationModel;
using CoreRemoteController.SRC.Utils;


namespace CoreRemoteController.Platforms.Android.Native
{
	public class NetworkService : INetworkService
	{
		public List<String> GeAdaptersIpAddress()
		{

			WifiManager wifiManager = (WifiManager)global::Android.App.Application.Context.GetSystemService(Context.WifiService);

			var ipAddress = wifiManager?.ConnectionInfo?.IpAddress;
			if (ipAddress == null) return null;

			int ip = wifiManager.ConnectionInfo.IpAddress;
			var ipString = $"{ip & 0xff}.{ip >> 8 & 0xff}.{ip >> 16 & 0xff}.{ip >> 24 & 0xff}";

			return new List<string> { ipString };

		}
	}
}
