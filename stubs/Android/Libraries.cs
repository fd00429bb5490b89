// Stand-in for the host's other libraries: Karan.Churi PermissionManager, Firebase.Iid, Android.Gms.Common, ZXing.Net.Mobile, LibVLCSharp.Platforms.Android.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Karan.Churi
{
	/// <summary>Checks the manifest's permissions; on the phone every one is granted.</summary>
	public partial class PermissionManager : Java.Lang.Object
	{
		public List<StatusArray> Status { get; } = new List<StatusArray>();
		public partial class StatusArray : Java.Lang.Object { public List<string> Granted = new List<string>(); public List<string> Denied = new List<string>(); }

		/// <summary>
		/// Every permission declared in the manifest is put in Granted and true is returned without
		/// asking the user. On Android, dangerous permissions are granted only after the user
		/// accepts them at run time.
		/// </summary>
		public bool CheckAndRequestPermissions(Activity activity)
		{
			Status.Clear();
			Status.Add(new StatusArray { Granted = ManifestPermissions() });
			return true;
		}
		static List<string> ManifestPermissions()
		{
			var path = Path.Combine(Device.ResourceDir, "..", "Properties", "AndroidManifest.xml");
			if (!File.Exists(path)) return new List<string>();
			XNamespace a = "http://schemas.android.com/apk/res/android";
			return XDocument.Load(path).Descendants("uses-permission").Select(e => (string)e.Attribute(a + "name")).Where(n => n != null).ToList();
		}
	}
}

namespace Firebase.Iid
{
	public partial class FirebaseInstanceId : Java.Lang.Object
	{
		public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();
		/// <summary>A stand-in registration token made from the phone's IMEI.</summary>
		public string Token => "phone-token-" + Device.Imei;
	}
}

namespace Android.Gms.Common
{
	public partial class ConnectionResult : Java.Lang.Object
	{
		public const int Success = 0, ServiceMissing = 1, ServiceInvalid = 9;
	}
	public partial class GoogleApiAvailability : Java.Lang.Object
	{
		public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();
		/// <summary>
		/// This always returns Success. On a real device, Google Play services can report a
		/// missing, outdated or invalid install.
		/// </summary>
		public int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;
		public bool IsUserResolvableError(int errorCode) => errorCode != ConnectionResult.Success && errorCode != ConnectionResult.ServiceInvalid;
	}
}

namespace ZXing.Mobile
{
	public partial class MobileBarcodeScanningOptions
	{
		public bool? AutoRotate { get; set; }
		public bool? TryHarder { get; set; }
		public List<ZXing.BarcodeFormat> PossibleFormats { get; set; } = new List<ZXing.BarcodeFormat>();
	}

	/// <summary>
	/// The camera scanner: Scan opens the scanner screen (the custom overlay when one is set) and returns the
	/// text the phone's `scan TEXT` command put in Device.ScanQueue; null when cancelled, backed out of, or after 60 s.
	/// </summary>
	public partial class MobileBarcodeScanner
	{
		internal static MobileBarcodeScanner Current;
		internal Activity mScreen;
		volatile bool mCancelled;
		public bool UseCustomOverlay { get; set; }
		public View CustomOverlay { get; set; }
		public string TopText { get; set; }
		public string BottomText { get; set; }
		public static int ScanTimeoutMs = 60000;

		public static void Initialize(Application application) { }
		public MobileBarcodeScanner() { }

		public Task<ZXing.Result> Scan() => Scan(new MobileBarcodeScanningOptions());
		/// <summary>
		/// The options are ignored and no camera is opened. The result text comes from
		/// Device.ScanQueue and is always reported as QR_CODE, whatever formats were asked for.
		/// </summary>
		public async Task<ZXing.Result> Scan(MobileBarcodeScanningOptions options)
		{
			mCancelled = false;
			Current = this;
			mScreen = null;
			Device.StartActivity(Android.App.Application.Context, new Intent(Android.App.Application.Context, typeof(ZxingActivity)));
			mScreen = Device.Top as ZxingActivity;
			var screen = mScreen;
			var text = await Task.Run(() => WaitForCode(screen));
			if (screen != null && !screen.IsFinishing) { if (Device.IsUiThread) screen.Finish(); else Device.Invoke(screen.Finish); }
			if (text == null) { Device.Log("scan cancelled"); return null; }
			Device.Log("scanned: " + text);
			return new ZXing.Result(text, System.Text.Encoding.UTF8.GetBytes(text), new ZXing.ResultPoint[0], ZXing.BarcodeFormat.QR_CODE);
		}

		string WaitForCode(Activity screen)
		{
			var end = DateTime.UtcNow.AddMilliseconds(ScanTimeoutMs);
			while (DateTime.UtcNow < end && !mCancelled && !Device.Killed && (screen == null || !screen.IsFinishing))
			{
				lock (Device.ScanQueue) if (Device.ScanQueue.Count > 0) return Device.ScanQueue.Dequeue();
				Thread.Sleep(20);
			}
			return null;
		}

		public void Cancel()
		{
			mCancelled = true;
			var s = mScreen;
			if (s != null && !s.IsFinishing) { if (Device.IsUiThread) s.Finish(); else Device.Post(s.Finish); }
		}
	}

	/// <summary>The scanner's screen: the app's overlay, or a line asking for a code.</summary>
	[Activity(Label = "Scanner")]
	public partial class ZxingActivity : Activity
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			var s = MobileBarcodeScanner.Current;
			View v = s != null && s.UseCustomOverlay && s.CustomOverlay != null ? s.CustomOverlay
				: new TextView(this) { Text = string.Join(" ", new[] { s?.TopText, s?.BottomText, "(camera scanning: type `scan TEXT`)" }.Where(t => !string.IsNullOrEmpty(t))) };
			v.ParentView?.RemoveView(v);
			SetContentView(v);
		}
	}
}

namespace LibVLCSharp.Platforms.Android
{
	/// <summary>The video surface: holds its LibVLCSharp MediaPlayer and shows what it plays.</summary>
	public partial class VideoView : global::Android.Widget.FrameLayout
	{
		public VideoView(Context context) : base(context) { }
		public VideoView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public LibVLCSharp.Shared.MediaPlayer MediaPlayer { get; set; }
		public override string State()
		{
			var mp = MediaPlayer;
			if (mp == null) return "(no player)";
			try { return (mp.IsPlaying ? "playing " : "stopped ") + (mp.Media?.Mrl ?? ""); }
			catch (Exception) { return "(player)"; }
		}
	}
}
