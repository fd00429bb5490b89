// Stand-in for the host library Xamarin.Essentials (its Android build): only what the app calls.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Host;

namespace Xamarin.Essentials
{
	public static partial class Platform
	{
		public static Android.App.Activity CurrentActivity => Device.Top;
		/// <summary>
		/// Init and the permission callback below do nothing in this stub.
		/// </summary>
		public static void Init(Android.App.Activity activity, Android.OS.Bundle bundle) { }
		public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
	}

	public enum NetworkAccess { Unknown = 0, None = 1, Local = 2, ConstrainedInternet = 3, Internet = 4 }
	public enum ConnectionProfile { Unknown = 0, Bluetooth = 1, Cellular = 2, Ethernet = 3, WiFi = 4 }

	/// <summary>The phone's connection: Internet over Wi-Fi unless the phone setting PHONE_NETWORK says none/local.</summary>
	public static partial class Connectivity
	{
		public static NetworkAccess NetworkAccess
		{
			get
			{
				switch (Device.Setting("NETWORK", "internet").ToLowerInvariant())
				{
					case "none": return NetworkAccess.None;
					case "local": return NetworkAccess.Local;
					default: return NetworkAccess.Internet;
				}
			}
		}
		public static IEnumerable<ConnectionProfile> ConnectionProfiles => NetworkAccess == NetworkAccess.None ? new ConnectionProfile[0] : new[] { ConnectionProfile.WiFi };
	}

	/// <summary>Preferences kept with the host's SharedPreferences ("essentials" file in the phone's data folder).</summary>
	public static partial class Preferences
	{
		static ISharedPreferences P(string sharedName) => SharedPreferences.Get(sharedName ?? "essentials");
		public static bool ContainsKey(string key, string sharedName = null) => P(sharedName).Contains(key);
		public static void Remove(string key, string sharedName = null) => P(sharedName).Edit().Remove(key).Commit();
		public static string Get(string key, string defaultValue, string sharedName = null) => P(sharedName).GetString(key, defaultValue);
		public static int Get(string key, int defaultValue, string sharedName = null) => P(sharedName).GetInt(key, defaultValue);
		public static bool Get(string key, bool defaultValue, string sharedName = null) => P(sharedName).GetBoolean(key, defaultValue);
		public static long Get(string key, long defaultValue, string sharedName = null) => P(sharedName).GetLong(key, defaultValue);
		public static double Get(string key, double defaultValue, string sharedName = null) => double.TryParse(P(sharedName).GetString(key, null), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var d) ? d : defaultValue;
		public static void Set(string key, string value, string sharedName = null) { if (value == null) Remove(key, sharedName); else P(sharedName).Edit().PutString(key, value).Commit(); }
		public static void Set(string key, int value, string sharedName = null) => P(sharedName).Edit().PutInt(key, value).Commit();
		public static void Set(string key, bool value, string sharedName = null) => P(sharedName).Edit().PutBoolean(key, value).Commit();
		public static void Set(string key, long value, string sharedName = null) => P(sharedName).Edit().PutLong(key, value).Commit();
		public static void Set(string key, double value, string sharedName = null) => P(sharedName).Edit().PutString(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)).Commit();
	}

	public enum PermissionStatus { Unknown = 0, Denied = 1, Disabled = 2, Granted = 3, Restricted = 4 }

	/// <summary>Every permission the app declares is granted on the phone.</summary>
	public static partial class Permissions
	{
		public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new() => new TPermission().CheckStatusAsync();
		public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new() => new TPermission().RequestAsync();

		public abstract partial class BasePermission
		{
			public virtual Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(PermissionStatus.Granted);
			public virtual Task<PermissionStatus> RequestAsync() { Device.Log("permission granted: " + GetType().Name); return Task.FromResult(PermissionStatus.Granted); }
		}
		public partial class BasePlatformPermission : BasePermission { }
		public partial class LocationWhenInUse : BasePlatformPermission { }
		public partial class StorageWrite : BasePlatformPermission { }
	}


	public static partial class MainThread
	{
		public static bool IsMainThread => Device.IsUiThread;
		public static void BeginInvokeOnMainThread(Action action) { if (Device.IsUiThread) action(); else Device.Post(action); }
	}

	public static partial class AppInfo
	{
		public static string PackageName => Device.PackageName;
		/// <summary>
		/// The app name is a fixed string, not read from the package label.
		/// </summary>
		public static string Name => "리모트샵2";
		public static string VersionString => Device.VersionName;
		public static string BuildString => Device.VersionCode.ToString();
	}

}
