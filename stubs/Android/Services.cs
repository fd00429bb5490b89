// Stand-in for the host's system services (Android.Net, Net.Wifi, Telephony, Locations, Provider, Media, Animation): the phone's data, and the Wi-Fi settings screen where the user joins a network in range.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Host;

namespace Android.Net
{
	public partial class Uri : Java.Lang.Object
	{
		readonly string mText;
		Uri(string s) { mText = s; }
		public static Uri Parse(string s) => new Uri(s);
		/// <summary>
		/// The fragment is dropped here, whereas Android appends it after a '#'.
		/// </summary>
		public static Uri FromParts(string scheme, string ssp, string fragment) => new Uri(scheme + ":" + ssp);
		public string Scheme => mText.Contains(':') ? mText.Substring(0, mText.IndexOf(':')) : null;
		public string Path => mText;
		public override string ToString() => mText;
	}
	public enum ConnectivityType { Mobile = 0, Wifi = 1, Dummy = 8, Ethernet = 9 }
	public enum TransportType { Cellular = 0, Wifi = 1, Bluetooth = 2, Ethernet = 3, Vpn = 4 }
	public enum NetworkCapability { Internet = 12, NotRestricted = 13, Validated = 16 }
	public partial class NetworkInfo : Java.Lang.Object
	{
		public ConnectivityType Type = ConnectivityType.Wifi;
		/// <summary>
		/// These always report connected, whatever the network. Android reports the real link
		/// state.
		/// </summary>
		public bool IsConnected => true;
		public bool IsConnectedOrConnecting => true;
		public bool IsAvailable => true;
		public string TypeName => Type == ConnectivityType.Wifi ? "WIFI" : "MOBILE";
		public string ExtraInfo => Device.ConnectedSsid == null ? null : "\"" + Device.ConnectedSsid + "\"";
		public NetworkInfoState GetState() => NetworkInfoState.Connected;
		public override string ToString() => TypeName + " " + ExtraInfo;
	}
	public enum NetworkInfoState { Connected, Connecting, Disconnected, Disconnecting, Suspended, Unknown }
	public partial class Network : Java.Lang.Object { }
	public partial class NetworkCapabilities : Java.Lang.Object { public bool HasTransport(TransportType t) => t == TransportType.Wifi; public bool HasCapability(NetworkCapability c) => true; }
	public partial class NetworkRequest : Java.Lang.Object
	{
		public partial class Builder { public Builder AddTransportType(TransportType t) => this; public Builder AddCapability(NetworkCapability c) => this; public Builder RemoveCapability(NetworkCapability c) => this; public Builder SetNetworkSpecifier(Java.Lang.Object s) => this; public NetworkRequest Build() => new NetworkRequest(); }
	}
	public partial class ConnectivityManager : Java.Lang.Object
	{
		/// <summary>
		/// This is never null and always of type Wi-Fi. Android gives null when no network is
		/// active.
		/// </summary>
		public NetworkInfo ActiveNetworkInfo => new NetworkInfo();
		public Network ActiveNetwork => new Network();
		public NetworkInfo[] GetAllNetworkInfo() => new[] { new NetworkInfo() };
		public NetworkCapabilities GetNetworkCapabilities(Network n) => new NetworkCapabilities();
		/// <summary>
		/// This always answers with OnAvailable on the next post, never OnUnavailable. Callbacks
		/// passed to RegisterNetworkCallback are never called.
		/// </summary>
		public void RequestNetwork(NetworkRequest r, NetworkCallback cb) => Device.Post(() => cb.OnAvailable(new Network()));
		public void RegisterNetworkCallback(NetworkRequest r, NetworkCallback cb) { }
		public void UnregisterNetworkCallback(NetworkCallback cb) { }
		public bool BindProcessToNetwork(Network n) => true;
		public static bool SetProcessDefaultNetwork(Network n) => true;
		public partial class NetworkCallback : Java.Lang.Object { public virtual void OnAvailable(Network network) { } public virtual void OnLost(Network network) { } public virtual void OnUnavailable() { } }
	}
}

namespace Android.Net.Wifi
{
	public enum WifiState { Disabling = 0, Disabled = 1, Enabling = 2, Enabled = 3, Unknown = 4 }
	public partial class ScanResult : Java.Lang.Object
	{
		public string Bssid, Ssid, Capabilities; public int Frequency, Level; public long Timestamp;
		public string BSSID => Bssid; public string SSID => Ssid;
	}
	public partial class WifiInfo : Java.Lang.Object
	{
		public string SSID => Device.ConnectedSsid == null ? "<unknown ssid>" : "\"" + Device.ConnectedSsid + "\"";
		public string BSSID => WifiManager.Networks().FirstOrDefault(n => n.Ssid == Device.ConnectedSsid)?.Bssid ?? "02:00:00:00:00:00";
		public int Frequency => WifiManager.Networks().FirstOrDefault(n => n.Ssid == Device.ConnectedSsid)?.Frequency ?? 2437;
		public int NetworkId => Device.ConnectedSsid == null ? -1 : 1;
		/// <summary>
		/// Signal strength is fixed at -50 dBm, not the Level parsed for the joined network.
		/// </summary>
		public int Rssi => -50;
		public int IpAddress => 0x0100007f;
		public string MacAddress => "02:00:00:00:00:00";
		public int LinkSpeed => 72;
	}
	public partial class WifiConfiguration : Java.Lang.Object { public string Ssid, PreSharedKey, Bssid; public int NetworkId; public string SSID { get => Ssid; set => Ssid = value; } }
	/// <summary>Wi-Fi: the networks in range are the phone setting PHONE_WIFI (SSID|BSSID|MHz|dBm;...); joining one changes the connection info.</summary>
	public partial class WifiManager : Java.Lang.Object
	{
		public const string ScanResultsAvailableAction = "android.net.wifi.SCAN_RESULTS", NetworkStateChangedAction = "android.net.wifi.STATE_CHANGE", RssiChangedAction = "android.net.wifi.RSSI_CHANGED", WifiStateChangedAction = "android.net.wifi.WIFI_STATE_CHANGED";
		internal static readonly List<(BroadcastReceiver, IntentFilter)> Receivers = new List<(BroadcastReceiver, IntentFilter)>();
		/// <summary>
		/// Every network gets the same capabilities string, so each one reads as WPA2-PSK. A real
		/// scan reports each network's own security.
		/// </summary>
		public static List<ScanResult> Networks() => Device.Setting("WIFI", "PelteLin-Shop|11:22:33:44:55:66|2437|-45;PelteLin-Shop-5G|11:22:33:44:55:67|5180|-50;RMPW-0A1B2C_7|66:55:44:33:22:11|2412|-40")
			.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(s => s.Split('|')).Select(p => new ScanResult { Ssid = p[0], Bssid = p[1], Frequency = int.Parse(p[2]), Level = int.Parse(p[3]), Capabilities = "[WPA2-PSK-CCMP][ESS]" }).ToList();
		public WifiState WifiState => WifiState.Enabled;
		public bool IsWifiEnabled => true;
		/// <summary>
		/// This changes nothing and Wi-Fi stays Enabled. On Android 10 and later, the call has no
		/// effect for ordinary apps and returns false.
		/// </summary>
		public bool SetWifiEnabled(bool enabled) => true;
		public IList<ScanResult> ScanResults => Networks();
		public WifiInfo ConnectionInfo => new WifiInfo();
		public IList<WifiConfiguration> ConfiguredNetworks => new List<WifiConfiguration>();
		public bool StartScan()
		{
			// Only receivers in Receivers hear the scan-results broadcast, and it is posted at
			// once. Android scans in the background and broadcasts system-wide.
			foreach (var (r, f) in Receivers.ToList()) if (f.Actions.Contains(ScanResultsAvailableAction)) Device.Post(() => r.OnReceive(Android.App.Application.Context, new Intent(ScanResultsAvailableAction)));
			return true;
		}
		/// <summary>
		/// This always returns id 1 and remembers only the SSID, without its quotes. EnableNetwork
		/// then joins that SSID whatever id it is given, even one not in range, and the key is
		/// never checked.
		/// </summary>
		public int AddNetwork(WifiConfiguration c) { mPending = c.Ssid?.Trim('"'); return 1; }
		string mPending;
		public bool EnableNetwork(int id, bool disableOthers) { if (mPending != null) { Device.ConnectedSsid = mPending; Device.Log("wifi: joined " + mPending); } return true; }
		public bool Disconnect() => true;
		public bool Reconnect() => true;
		public bool RemoveNetwork(int id) => true;
		public bool SaveConfiguration() => true;
		public DhcpInfo DhcpInfo => new DhcpInfo();
		/// <summary>Shows the system's Wi-Fi list for the Wi-Fi settings or internet panel intent (false for others): the networks in range, the joined one checked; picking one joins it.</summary>
		public static bool ShowSettings(Context from, Intent intent)
		{
			if (intent.Action != Android.Provider.Settings.ActionWifiSettings && intent.Action != Android.Provider.Settings.Panel.ActionInternetConnectivity) return false;
			var ssids = Networks().Select(n => n.Ssid).ToArray();
			Android.App.AlertDialog dlg = null;
			dlg = new Android.App.AlertDialog.Builder(from ?? Device.Top).SetTitle("Wi-Fi").SetNegativeButton("닫기", (s, e) => { })
				.SetSingleChoiceItems(ssids, Array.IndexOf(ssids, Device.ConnectedSsid), (s, e) => { Device.ConnectedSsid = ssids[e.Which]; Device.Log("wifi: joined " + ssids[e.Which]); dlg.Dismiss(); }).Show();
			return true;
		}
		public static int CalculateSignalLevel(int rssi, int numLevels) { if (rssi <= -100) return 0; if (rssi >= -55) return numLevels - 1; return (int)((rssi + 100) * (numLevels - 1) / 45.0); }
	}
	public partial class DhcpInfo : Java.Lang.Object { public int Gateway = 0x0100007f, IpAddress = 0x0100007f, Netmask = 0x00ffffff, Dns1 = 0x0100007f; }
	public partial class WifiNetworkSpecifier : Java.Lang.Object
	{
		public partial class Builder { string mSsid; public Builder SetSsid(string s) { mSsid = s; return this; } public Builder SetWpa2Passphrase(string p) => this; public Builder SetBssid(Android.Net.MacAddress m) => this; public WifiNetworkSpecifier Build() { Device.ConnectedSsid = mSsid; return new WifiNetworkSpecifier(); } }
	}
}
namespace Android.Net.Wifi.P2p { public class WifiP2pManager : Java.Lang.Object { } }
namespace Android.Net { public class MacAddress : Java.Lang.Object { public static MacAddress FromString(string s) => new MacAddress(); } }

namespace Android.Telephony
{
	public enum NetworkType { Unknown = 0, Gprs = 1, Edge = 2, Umts = 3, Cdma = 4, Evdo0 = 5, EvdoA = 6, OneXrtt = 7, Hsdpa = 8, Hsupa = 9, Hspa = 10, Iden = 11, EvdoB = 12, Lte = 13, Ehrpd = 14, Hspap = 15, Nr = 20 }
	public partial class TelephonyManager : Java.Lang.Object
	{
		/// <summary>
		/// A number with a leading 0 is rewritten into international form with +82. Android returns
		/// the number as the SIM stores it, which may be null or empty.
		/// </summary>
		public string Line1Number => Device.PhoneNumber.Length > 0 && Device.PhoneNumber.StartsWith("0") ? "+82" + Device.PhoneNumber.Substring(1) : Device.PhoneNumber;
		public string Imei => Device.Imei;
		public string DeviceId => Device.Imei;
		public string GetImei(int slot) => Device.Imei;
		public NetworkType NetworkType => NetworkType.Lte;
		public NetworkType DataNetworkType => NetworkType.Lte;
		public string NetworkOperatorName => "SKTelecom";
		public string SimOperatorName => "SKTelecom";
		public string SimCountryIso => "kr";
		public string NetworkCountryIso => "kr";
		public string SimSerialNumber => "8982000000000000000";
	}
	public partial class SmsManager : Java.Lang.Object
	{
		public static SmsManager Default => new SmsManager();
		/// <summary>
		/// This only logs. Nothing is sent and neither PendingIntent is ever fired.
		/// </summary>
		public void SendTextMessage(string to, string sc, string text, Android.App.PendingIntent sent, Android.App.PendingIntent delivered) => Device.Log("sms to " + to + ": " + text);
		/// <summary>
		/// The text is never split, however long it is. Android divides it into parts that each fit
		/// one SMS.
		/// </summary>
		public IList<string> DivideMessage(string text) => new List<string> { text };
		public void SendMultipartTextMessage(string to, string sc, IList<string> parts, IList<Android.App.PendingIntent> s, IList<Android.App.PendingIntent> d) => Device.Log("sms to " + to + ": " + string.Concat(parts));
	}
}

namespace Android.Locations
{
	public interface ILocationListener : Android.Runtime.IJavaObject { void OnLocationChanged(Location location); void OnProviderDisabled(string provider); void OnProviderEnabled(string provider); void OnStatusChanged(string provider, Availability status, Android.OS.Bundle extras); }
	public enum Availability { OutOfService = 0, TemporarilyUnavailable = 1, Available = 2 }
	public partial class Location : Java.Lang.Object
	{
		public double Latitude { get; set; } = Device.Latitude;
		public double Longitude { get; set; } = Device.Longitude;
		public double Altitude { get; set; }
		public float Accuracy { get; set; } = 5;
		public long Time { get; set; } = Java.Lang.JavaSystem.CurrentTimeMillis();
		public string Provider { get; set; } = LocationManager.GpsProvider;
		public Location() { }
		public Location(string provider) { Provider = provider; }
	}
	/// <summary>GPS: the phone's position is the setting PHONE_LATITUDE / PHONE_LONGITUDE.</summary>
	public partial class LocationManager : Java.Lang.Object
	{
		public const string GpsProvider = "gps", NetworkProvider = "network", PassiveProvider = "passive";
		public bool IsProviderEnabled(string provider) => true;
		public IList<string> AllProviders => new List<string> { GpsProvider, NetworkProvider };
		public IList<string> GetProviders(bool enabledOnly) => AllProviders;
		/// <summary>
		/// This is never null: it is a fresh fix at the phone's latitude and longitude with an
		/// accuracy of 5 m. Android may return null when no fix is known.
		/// </summary>
		public Location GetLastKnownLocation(string provider) => new Location(provider);
		/// <summary>
		/// No updates are ever delivered here; only RequestSingleUpdate reports a location.
		/// </summary>
		public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener) { }
		public void RequestSingleUpdate(string provider, ILocationListener listener, Android.OS.Looper looper) => Device.Post(() => listener.OnLocationChanged(new Location(provider)));
		public void RemoveUpdates(ILocationListener listener) { }
	}
	public partial class Address : Java.Lang.Object
	{
		public double Latitude, Longitude;
		public string CountryName => "대한민국"; public string CountryCode => "KR"; public string AdminArea => "서울특별시"; public string Locality => "중구"; public string Thoroughfare => "세종대로"; public string SubLocality => null; public string SubThoroughfare => "110"; public string FeatureName => "110"; public string PostalCode => "04524";
		public int MaxAddressLineIndex => 0;
		public string GetAddressLine(int index) => "대한민국 서울특별시 중구 세종대로 110";
		public override string ToString() => GetAddressLine(0);
	}
	public partial class Geocoder : Java.Lang.Object
	{
		public Geocoder(Context context) { }
		public Geocoder(Context context, Java.Util.Locale locale) { }
		public static bool IsPresent => true;
		/// <summary>
		/// Any coordinates give one fixed address, with only its Latitude and Longitude taken from
		/// the call. The max argument is ignored.
		/// </summary>
		public IList<Address> GetFromLocation(double lat, double lon, int max) => new List<Address> { new Address { Latitude = lat, Longitude = lon } };
		public System.Threading.Tasks.Task<IList<Address>> GetFromLocationAsync(double lat, double lon, int max) => System.Threading.Tasks.Task.FromResult(GetFromLocation(lat, lon, max));
	}
}

namespace Android.Provider
{
	public static partial class Settings
	{
		public const string ActionWifiSettings = "android.settings.WIFI_SETTINGS", ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS",
			ActionIgnoreBatteryOptimizationSettings = "android.settings.IGNORE_BATTERY_OPTIMIZATION_SETTINGS", ActionRequestIgnoreBatteryOptimizations = "android.settings.REQUEST_IGNORE_BATTERY_OPTIMIZATIONS",
			ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS", ActionSettings = "android.settings.SETTINGS", ActionWirelessSettings = "android.settings.WIRELESS_SETTINGS";
		public static partial class Panel { public const string ActionInternetConnectivity = "android.settings.panel.action.INTERNET_CONNECTIVITY", ActionWifi = "android.settings.panel.action.WIFI"; }
		public static partial class Secure
		{
			public const string AndroidId = "android_id";
			public static string GetString(ContentResolver resolver, string name) => name == AndroidId ? Device.AndroidId : null;
		}
		public static partial class System { public static bool CanWrite(Context c) => true; }
	}
}

namespace Android.Media
{
	public partial class AudioAttributes : Java.Lang.Object
	{
		public partial class Builder { public Builder SetUsage(AudioUsageKind u) => this; public Builder SetContentType(AudioContentType c) => this; public AudioAttributes Build() => new AudioAttributes(); }
	}
	public enum AudioUsageKind { Media = 1, Alarm = 4, Notification = 5, NotificationEvent = 10 }
	public enum AudioContentType { Sonification = 4, Music = 2, Speech = 1 }
	public partial class RingtoneManager : Java.Lang.Object { public static Android.Net.Uri GetDefaultUri(RingtoneType t) => Android.Net.Uri.Parse("content://settings/system/notification_sound"); public static Ringtone GetRingtone(Context c, Android.Net.Uri u) => new Ringtone(); }
	public enum RingtoneType { Notification = 2, Alarm = 4, Ringtone = 1 }
	public partial class Ringtone : Java.Lang.Object { public void Play() => Device.Log("ringtone"); public void Stop() { } }
	public partial class MediaPlayer : Java.Lang.Object { public static MediaPlayer Create(Context c, int res) => new MediaPlayer(); public void Start() => Device.Log("sound"); public void Stop() { } public void Release() { } public bool Looping { get; set; } }
}

namespace Android.Animation
{
	public partial class ValueAnimator : Java.Lang.Object { }
}

namespace Android.Views.Animations
{
	public partial class Animation : Java.Lang.Object
	{
		public long Duration { get; set; }
		public int RepeatCount { get; set; }
		public RepeatMode RepeatMode { get; set; }
		public bool FillAfter { get; set; }
		public IInterpolator Interpolator { get; set; }
		public event EventHandler<AnimationEndEventArgs> AnimationEnd;
		public event EventHandler<AnimationStartEventArgs> AnimationStart;
		/// <summary>
		/// The listener is dropped, and AnimationEnd and AnimationStart are never raised, since
		/// nothing animates.
		/// </summary>
		public void SetAnimationListener(IAnimationListener l) { }
		public void Cancel() { }
		public void Reset() { }
		public partial class AnimationEndEventArgs : EventArgs { }
		public partial class AnimationStartEventArgs : EventArgs { }
		public interface IAnimationListener { }
	}
	public enum RepeatMode { Restart = 1, Reverse = 2 }
	public interface IInterpolator { }
	public partial class LinearInterpolator : Java.Lang.Object, IInterpolator { }
	public partial class AccelerateDecelerateInterpolator : Java.Lang.Object, IInterpolator { }
	public partial class AlphaAnimation : Animation { public AlphaAnimation(float from, float to) { } }
	public partial class RotateAnimation : Animation { public RotateAnimation(float from, float to, Dimension px, float x, Dimension py, float y) { } public RotateAnimation(float from, float to) { } }
	public partial class TranslateAnimation : Animation { public TranslateAnimation(float a, float b, float c, float d) { } }
	public partial class ScaleAnimation : Animation { public ScaleAnimation(float a, float b, float c, float d) { } }
	public enum Dimension { Absolute = 0, RelativeToSelf = 1, RelativeToParent = 2 }
	public static partial class AnimationUtils { public static Animation LoadAnimation(Context c, int id) => new Animation(); }
}
