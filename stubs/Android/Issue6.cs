// Stand-in for the host (Android): the Wi-Fi settings screen and the internet panel, where the user joins a network in range (issue 6).
using System;
using System.Linq;
using Android.Content;
using Android.Host;
using Android.Provider;

namespace Android.Net.Wifi
{
	public partial class WifiManager
	{
		/// <summary>Shows the system's Wi-Fi list for the Wi-Fi settings or internet panel intent (false for others): the networks in range, the joined one checked; picking one joins it.</summary>
		public static bool ShowSettings(Context from, Intent intent)
		{
			if (intent.Action != Settings.ActionWifiSettings && intent.Action != Settings.Panel.ActionInternetConnectivity) return false;
			var ssids = Networks().Select(n => n.Ssid).ToArray();
			Android.App.AlertDialog dlg = null;
			dlg = new Android.App.AlertDialog.Builder(from ?? Device.Top).SetTitle("Wi-Fi").SetNegativeButton("닫기", (s, e) => { })
				.SetSingleChoiceItems(ssids, Array.IndexOf(ssids, Device.ConnectedSsid), (s, e) => { Device.ConnectedSsid = ssids[e.Which]; Device.Log("wifi: joined " + ssids[e.Which]); dlg.Dismiss(); }).Show();
			return true;
		}
	}
}
