// Stand-in for the host's Android.Content, Android.OS and Android.Preferences: only what the app calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Host;
using Android.OS;
using Newtonsoft.Json.Linq;

namespace Android.Content
{
	public partial class Context : Java.Lang.Object
	{
		public const string InputMethodService = "input_method", ConnectivityService = "connectivity", VibratorService = "vibrator",
			WifiService = "wifi", PowerService = "power", ClipboardService = "clipboard", TelephonyService = "phone",
			LocationService = "location", NotificationService = "notification", LayoutInflaterService = "layout_inflater",
			ActivityService = "activity", AlarmService = "alarm", AudioService = "audio";
		public virtual string PackageName => Device.PackageName;
		public virtual PM.PackageManager PackageManager => new PM.PackageManager();
		public virtual Res.Resources Resources => new Res.Resources(this);
		public virtual Context ApplicationContext => Android.App.Application.Context;
		public virtual ContentResolver ContentResolver => new ContentResolver();
		public virtual Java.Lang.Object GetSystemService(string name)
		{
			switch (name)
			{
				case InputMethodService: return new Android.Views.InputMethods.InputMethodManager();
				case ConnectivityService: return new Android.Net.ConnectivityManager();
				case VibratorService: return new Android.OS.Vibrator();
				case WifiService: return new Android.Net.Wifi.WifiManager();
				case TelephonyService: return new Android.Telephony.TelephonyManager();
				case LocationService: return new Android.Locations.LocationManager();
				case NotificationService: return new Android.App.NotificationManager();
				case LayoutInflaterService: return new Android.Views.LayoutInflater(this);
				case ActivityService: return new Android.App.ActivityManager();
				case PowerService: return new Android.OS.PowerManager();
				case ClipboardService: return new ClipboardManager();
				// AlarmService and AudioService are declared above, but here they fall to this
				// branch and give null in this stub. Android returns its alarm and audio managers
				// for them.
				default: return null;
			}
		}
		public virtual void StartActivity(Intent intent) => Device.StartActivity(this, intent);
		/// <summary>Delivers the broadcast, as Android does, to each receiver the app declares whose intent filter names its action.</summary>
		public virtual void SendBroadcast(Intent intent)
		{
			Device.Log("broadcast: " + intent.Action);
			// Only receivers declared by attribute are found here. A receiver added through
			// RegisterReceiver gets no broadcast from this stub, while Android delivers to
			// registered receivers as well.
			foreach (var t in Device.AppAssembly.GetTypes().Where(t => typeof(BroadcastReceiver).IsAssignableFrom(t) && t.GetCustomAttributes(typeof(IntentFilterAttribute), false).Cast<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action))))
				HomeScreen.Deliver(new Intent(intent) { ComponentType = t });
		}
		/// <summary>
		/// This stub only records the pair and always returns null. Android returns the current
		/// sticky broadcast that matches the filter, if there is one.
		/// </summary>
		public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) { Android.Net.Wifi.WifiManager.Receivers.Add((receiver, filter)); return null; }
		public virtual void UnregisterReceiver(BroadcastReceiver receiver) => Android.Net.Wifi.WifiManager.Receivers.RemoveAll(r => r.Item1 == receiver);
		public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Get(name);
		/// <summary>
		/// An unknown id gives an empty string here, while Android throws
		/// Resources.NotFoundException.
		/// </summary>
		public virtual string GetString(int resId) => Device.ResourceName("String", resId) ?? "";
		public virtual Java.IO.File FilesDir => new Java.IO.File(Device.DataDir);
		/// <summary>
		/// The type argument is ignored, and this and the cache folder below all map to the same
		/// data folder in this stub. Android gives separate folders for files, cache and each
		/// external type.
		/// </summary>
		public virtual Java.IO.File GetExternalFilesDir(string type) => new Java.IO.File(Device.DataDir);
		public virtual Java.IO.File CacheDir => new Java.IO.File(Device.DataDir);
		/// <summary>
		/// Does nothing here, while Android would start the service the intent names.
		/// </summary>
		public virtual void StartService(Intent intent) { }
	}

	public partial class ContextWrapper : Context { }
	public enum FileCreationMode { Private = 0, Append = 32768, WorldReadable = 1, WorldWriteable = 2 }
	public partial class ContentResolver : Java.Lang.Object { }
	public partial class ClipData : Java.Lang.Object { public string Text; public static ClipData NewPlainText(string label, string text) => new ClipData { Text = text }; }
	public partial class ClipboardManager : Java.Lang.Object { public static ClipData Clip; public ClipData PrimaryClip { get => Clip; set { Clip = value; Device.Log("copied: " + value?.Text); } } public string Text { get => Clip?.Text; set => Clip = ClipData.NewPlainText("", value); } }
	public interface IDialogInterface { void Dismiss(); void Cancel(); }
	public partial class DialogClickEventArgs : EventArgs { public int Which { get; set; } public DialogClickEventArgs(int which) { Which = which; } }
	public interface IDialogInterfaceOnClickListener { void OnClick(IDialogInterface dialog, int which); }
	public interface IDialogInterfaceOnCancelListener { void OnCancel(IDialogInterface dialog); }
	public interface IDialogInterfaceOnDismissListener { void OnDismiss(IDialogInterface dialog); }

	public partial class ComponentName : Java.Lang.Object
	{
		public Type Type; public string ClassName;
		public ComponentName(Context context, Type type) { Type = type; ClassName = type.FullName; }
		public ComponentName(Context context, Java.Lang.Class cls) : this(context, cls.Type) { }
		public ComponentName(string pkg, string cls) { ClassName = cls; }
	}

	public partial class Intent : Java.Lang.Object
	{
		public const string ActionView = "android.intent.action.VIEW", ActionMain = "android.intent.action.MAIN", CategoryHome = "android.intent.category.HOME",
			ActionSend = "android.intent.action.SEND", ActionDial = "android.intent.action.DIAL", ActionCall = "android.intent.action.CALL", CategoryLauncher = "android.intent.category.LAUNCHER",
			ExtraText = "android.intent.extra.TEXT", ExtraSubject = "android.intent.extra.SUBJECT", ExtraEmail = "android.intent.extra.EMAIL";
		public Type ComponentType;
		public string Action { get; set; }
		public Android.Net.Uri Data { get; set; }
		public string Type;
		public ActivityFlags Flags;
		public Bundle Extras { get; private set; }
		public ComponentName Component => ComponentType == null ? null : new ComponentName(null, ComponentType);
		public Intent() { }
		public Intent(string action) { Action = action; }
		public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
		public Intent(Context context, Type type) { ComponentType = type; }
		public Intent(Context context, Java.Lang.Class cls) { ComponentType = cls.Type; }
		/// <summary>
		/// Unlike Android's copy constructor, this one does not copy Data or Type, so a copied
		/// intent loses its URI and MIME type.
		/// </summary>
		public Intent(Intent other) { ComponentType = other.ComponentType; Action = other.Action; Flags = other.Flags; if (other.Extras != null) Extras = new Bundle(other.Extras); }
		Bundle E => Extras ??= new Bundle();
		public Intent PutExtra(string key, string value) { E.PutString(key, value); return this; }
		public Intent PutExtra(string key, int value) { E.PutInt(key, value); return this; }
		public Intent PutExtra(string key, long value) { E.PutLong(key, value); return this; }
		public Intent PutExtra(string key, bool value) { E.PutBoolean(key, value); return this; }
		public Intent PutExtra(string key, double value) { E.PutDouble(key, value); return this; }
		public Intent PutExtra(string key, string[] value) { E.Put(key, value); return this; }
		public Intent PutExtra(string key, Bundle value) { E.Put(key, value); return this; }
		public Intent PutExtras(Bundle b) { foreach (var k in b.KeySet()) E.Put(k, b.Get(k)); return this; }
		public string GetStringExtra(string key) => Extras?.GetString(key);
		public int GetIntExtra(string key, int def) => Extras != null && Extras.ContainsKey(key) ? Extras.GetInt(key, def) : def;
		public long GetLongExtra(string key, long def) => Extras != null && Extras.ContainsKey(key) ? Extras.GetLong(key, def) : def;
		public bool GetBooleanExtra(string key, bool def) => Extras != null && Extras.ContainsKey(key) ? Extras.GetBoolean(key, def) : def;
		public string[] GetStringArrayExtra(string key) => Extras?.Get(key) as string[];
		public bool HasExtra(string key) => Extras?.ContainsKey(key) == true;
		public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
		public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
		public Intent SetAction(string action) { Action = action; return this; }
		public Intent SetType(string type) { Type = type; return this; }
		public Intent SetData(Android.Net.Uri uri) { Data = uri; return this; }
		public Intent SetClass(Context context, Type type) { ComponentType = type; return this; }
		public Intent SetComponent(ComponentName c) { ComponentType = c?.Type; return this; }
		public Intent AddCategory(string category) => this;
		public Intent SetPackage(string pkg) => this;
		/// <summary>
		/// Returns the target itself, while Android wraps it in a new chooser intent carrying the
		/// title. Categories and the package set above are dropped in the same way.
		/// </summary>
		public static Intent CreateChooser(Intent target, string title) => target;
		public override string ToString() => (ComponentType?.Name ?? Action) + (Data != null ? " " + Data : "");
	}

	[Flags]
	public enum ActivityFlags { NewTask = 0x10000000, ClearTop = 0x04000000, ClearTask = 0x8000, SingleTop = 0x20000000, NoHistory = 0x40000000, NoAnimation = 0x10000, ReorderToFront = 0x20000, ExcludeFromRecents = 0x800000, MultipleTask = 0x8000000, ResetTaskIfNeeded = 0x200000, BroughtToFront = 0x400000, PreviousIsTop = 0x1000000 }

	public partial class IntentFilter : Java.Lang.Object
	{
		public List<string> Actions = new List<string>();
		public IntentFilter() { }
		public IntentFilter(string action) { Actions.Add(action); }
		public void AddAction(string action) => Actions.Add(action);
	}

	public abstract partial class BroadcastReceiver : Java.Lang.Object
	{
		public abstract void OnReceive(Context context, Intent intent);
		public PendingResult GoAsync() => new PendingResult();
		public partial class PendingResult { public void Finish() { } }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public partial class IntentFilterAttribute : Attribute { public readonly string[] Actions; public IntentFilterAttribute(string[] actions) { Actions = actions; } public string[] Categories { get; set; } public string DataScheme { get; set; } public int Priority { get; set; } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public partial class MetaDataAttribute : Attribute { public MetaDataAttribute(string name) { } public string Resource { get; set; } public string Value { get; set; } }
	[AttributeUsage(AttributeTargets.Class)]
	public partial class BroadcastReceiverAttribute : Attribute { public string Label { get; set; } public bool Exported { get; set; } public bool Enabled { get; set; } public string Name { get; set; } }

	public interface ISharedPreferences
	{
		string GetString(string key, string defValue);
		int GetInt(string key, int defValue);
		bool GetBoolean(string key, bool defValue);
		long GetLong(string key, long defValue);
		float GetFloat(string key, float defValue);
		bool Contains(string key);
		IDictionary<string, object> All { get; }
		ISharedPreferencesEditor Edit();
	}
	public interface ISharedPreferencesEditor
	{
		ISharedPreferencesEditor PutString(string key, string value);
		ISharedPreferencesEditor PutInt(string key, int value);
		ISharedPreferencesEditor PutBoolean(string key, bool value);
		ISharedPreferencesEditor PutLong(string key, long value);
		ISharedPreferencesEditor PutFloat(string key, float value);
		ISharedPreferencesEditor Remove(string key);
		ISharedPreferencesEditor Clear();
		bool Commit();
		void Apply();
	}

	/// <summary>Preferences kept as a JSON file in the phone's data folder.</summary>
	public partial class SharedPreferences : Java.Lang.Object, ISharedPreferences, ISharedPreferencesEditor
	{
		static readonly Dictionary<string, SharedPreferences> mAll = new Dictionary<string, SharedPreferences>();
		readonly string mPath;
		JObject mData;
		public static SharedPreferences Get(string name)
		{
			lock (mAll)
			{
				var path = Path.Combine(Device.DataDir, "prefs_" + name + ".json");
				if (!mAll.TryGetValue(path, out var p)) mAll[path] = p = new SharedPreferences(path);
				return p;
			}
		}
		SharedPreferences(string path) { mPath = path; mData = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject(); }
		T Read<T>(string key, T def) { lock (this) return mData.TryGetValue(key, out var v) && v.Type != JTokenType.Null ? v.ToObject<T>() : def; }
		public string GetString(string key, string defValue) => Read(key, defValue);
		public int GetInt(string key, int defValue) => Read(key, defValue);
		public bool GetBoolean(string key, bool defValue) => Read(key, defValue);
		public long GetLong(string key, long defValue) => Read(key, defValue);
		public float GetFloat(string key, float defValue) => Read(key, defValue);
		public bool Contains(string key) { lock (this) return mData.ContainsKey(key); }
		public IDictionary<string, object> All { get { lock (this) return mData.Properties().ToDictionary(p => p.Name, p => (object)p.Value.ToString()); } }
		/// <summary>
		/// Edit returns the preferences themselves, so each Put, Remove or Clear changes what
		/// readers see at once, before Commit. Android keeps editor changes apart until commit or
		/// apply.
		/// </summary>
		public ISharedPreferencesEditor Edit() => this;
		ISharedPreferencesEditor Put(string key, JToken value) { lock (this) mData[key] = value; return this; }
		public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
		public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
		public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
		public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
		public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, value);
		public ISharedPreferencesEditor Remove(string key) { lock (this) mData.Remove(key); return this; }
		/// <summary>
		/// Empties the data at the moment it is called, so puts made earlier in the same edit are
		/// lost. Android applies a clear first at commit, whatever the call order.
		/// </summary>
		public ISharedPreferencesEditor Clear() { lock (this) mData = new JObject(); return this; }
		public bool Commit() { lock (this) { Directory.CreateDirectory(Device.DataDir); File.WriteAllText(mPath, mData.ToString()); } return true; }
		/// <summary>
		/// Writes the file at once on the calling thread, while Android's apply writes in the
		/// background.
		/// </summary>
		public void Apply() => Commit();
	}
}

namespace Android.Content.PM
{
	public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, User = 2, Behind = 3, Sensor = 4, Nosensor = 5, SensorLandscape = 6, SensorPortrait = 7, FullSensor = 10, Locked = 14 }
	public enum Permission { Denied = -1, Granted = 0 }
	[Flags] public enum ConfigChanges { Orientation = 128, ScreenSize = 1024, KeyboardHidden = 32, Keyboard = 16, Locale = 4, UiMode = 512, ScreenLayout = 256, SmallestScreenSize = 2048, Density = 4096 }
	[Flags] public enum PackageInfoFlags { Activities = 1, MetaData = 128, Signatures = 64 }
	public partial class PackageInfo : Java.Lang.Object { public int VersionCode => Device.VersionCode; public long LongVersionCode => Device.VersionCode; public string VersionName => Device.VersionName; public string PackageName => Device.PackageName; }
	public partial class PackageManager : Java.Lang.Object
	{
		/// <summary>
		/// The package name and flags are ignored, so any name gives this app's info. Android
		/// throws NameNotFoundException for a package that is not installed.
		/// </summary>
		public PackageInfo GetPackageInfo(string packageName, int flags) => new PackageInfo();
		public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) => new PackageInfo();
		public Intent GetLaunchIntentForPackage(string packageName)
		{
			var launcher = Device.AppAssembly?.GetTypes().FirstOrDefault(t => t.GetCustomAttributes(typeof(Android.App.ActivityAttribute), false).Cast<Android.App.ActivityAttribute>().Any(a => a.MainLauncher));
			return launcher == null ? null : new Intent(null, launcher);
		}
		/// <summary>
		/// Every feature is reported present.
		/// </summary>
		public bool HasSystemFeature(string name) => true;
	}
}

namespace Android.Content.Res
{
	public partial class Resources : Java.Lang.Object
	{
		readonly Context mContext;
		public Resources(Context context) { mContext = context; }
		public Android.Util.DisplayMetrics DisplayMetrics => new Android.Util.DisplayMetrics();
		// an activity declared landscape runs in landscape
		public Configuration Configuration => new Configuration { Orientation = mContext != null && mContext.GetType().GetCustomAttributes(typeof(Android.App.ActivityAttribute), true).Any(x => ((Android.App.ActivityAttribute)x).ScreenOrientation == Android.Content.PM.ScreenOrientation.Landscape) ? Orientation.Landscape : Orientation.Portrait };
		public int GetIdentifier(string name, string defType, string defPackage) => Device.ResourceId(char.ToUpper(defType[0]) + defType.Substring(1), name);
		public string GetString(int id) => Device.ResourceName("String", id) ?? "";
		public int GetColor(int id) => Android.Graphics.Color.ResourceColor(id).ToArgb();
		public int GetColor(int id, Theme theme) => GetColor(id);
		public Android.Graphics.Drawables.Drawable GetDrawable(int id) => new Android.Graphics.Drawables.Drawable { ResourceId = id };
		public Android.Graphics.Drawables.Drawable GetDrawable(int id, Theme theme) => GetDrawable(id);
		/// <summary>
		/// String arrays are always empty and dimensions always zero in this stub.
		/// </summary>
		public string[] GetStringArray(int id) => new string[0];
		public float GetDimension(int id) => 0;
		public partial class Theme : Java.Lang.Object { }
		public static Resources System => new Resources(null);
	}
	public partial class Configuration : Java.Lang.Object { public Android.Content.Res.Orientation Orientation = Android.Content.Res.Orientation.Portrait; public float FontScale = 1; public Java.Util.Locale Locale = Java.Util.Locale.Default; }
	public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2 }
	public partial class ColorStateList : Java.Lang.Object { public Android.Graphics.Color Color; public static ColorStateList ValueOf(Android.Graphics.Color c) => new ColorStateList { Color = c }; }
}

namespace Android.OS
{
	public partial class Bundle : Java.Lang.Object
	{
		readonly Dictionary<string, object> mMap = new Dictionary<string, object>();
		public Bundle() { }
		public Bundle(Bundle other) { foreach (var kv in other.mMap) mMap[kv.Key] = kv.Value; }
		internal void Put(string key, object value) => mMap[key] = value;
		public object Get(string key) => mMap.TryGetValue(key, out var v) ? v : null;
		public ICollection<string> KeySet() => mMap.Keys.ToList();
		public bool ContainsKey(string key) => mMap.ContainsKey(key);
		public bool IsEmpty => mMap.Count == 0;
		public int Size() => mMap.Count;
		public void PutString(string key, string value) => mMap[key] = value;
		public void PutInt(string key, int value) => mMap[key] = value;
		public void PutLong(string key, long value) => mMap[key] = value;
		public void PutBoolean(string key, bool value) => mMap[key] = value;
		public void PutDouble(string key, double value) => mMap[key] = value;
		public void PutAll(Bundle b) { foreach (var kv in b.mMap) mMap[kv.Key] = kv.Value; }
		/// <summary>
		/// Any stored value is turned into its text here, and the number getters below convert with
		/// Convert. Android returns null or the default when the stored type differs, so an int 5
		/// gives "5" here but null from Android.
		/// </summary>
		public string GetString(string key) => Get(key)?.ToString();
		public string GetString(string key, string def) => ContainsKey(key) ? GetString(key) : def;
		public int GetInt(string key) => GetInt(key, 0);
		public int GetInt(string key, int def) => Get(key) is object v ? Convert.ToInt32(v) : def;
		public long GetLong(string key, long def = 0) => Get(key) is object v ? Convert.ToInt64(v) : def;
		public bool GetBoolean(string key, bool def = false) => Get(key) is object v ? Convert.ToBoolean(v) : def;
		public double GetDouble(string key, double def = 0) => Get(key) is object v ? Convert.ToDouble(v) : def;
		public string[] GetStringArray(string key) => Get(key) as string[];
		public void Remove(string key) => mMap.Remove(key);
		public void Clear() => mMap.Clear();
	}

	public partial class Looper : Java.Lang.Object
	{
		public static readonly Looper MainLooper = new Looper();
		/// <summary>
		/// Prepare does nothing, so any thread but the UI thread gets null here even after calling
		/// it, unlike Android.
		/// </summary>
		public static Looper MyLooper() => Device.IsUiThread ? MainLooper : null;
		public static void Prepare() { }
	}

	public partial class Message : Java.Lang.Object { public int What; public Java.Lang.Object Obj; public int Arg1, Arg2; }

	public partial class Handler : Java.Lang.Object
	{
		public Handler() { }
		/// <summary>
		/// The looper and the message callback are ignored: all work goes to the device's UI-thread
		/// queue, and a callback given here is never called.
		/// </summary>
		public Handler(Looper looper) { }
		public Handler(Action<Message> handler) { }
		public bool Post(Action action) { Device.Post(action); return true; }
		public bool Post(Java.Lang.IRunnable r) { Device.Post(r.Run); return true; }
		public bool PostDelayed(Action action, long ms) { Device.PostDelayed(action, ms); return true; }
		public bool PostDelayed(Java.Lang.IRunnable r, long ms) { Device.PostDelayed(r.Run, ms); return true; }
		/// <summary>
		/// Removing callbacks does nothing in this stub, so anything already posted still runs,
		/// unlike Android.
		/// </summary>
		public void RemoveCallbacks(Action action) { }
		public void RemoveCallbacks(Java.Lang.IRunnable r) { }
		public void RemoveCallbacksAndMessages(Java.Lang.Object token) { }
		public bool SendEmptyMessage(int what) { var m = new Message { What = what }; Device.Post(() => HandleMessage(m)); return true; }
		public bool SendMessage(Message m) { Device.Post(() => HandleMessage(m)); return true; }
		public virtual void HandleMessage(Message msg) { }
	}

	public enum BuildVersionCodes { Base = 1, Kitkat = 19, KitkatWatch = 20, Lollipop = 21, M = 23, N = 24, O = 26, OMr1 = 27, P = 28, Q = 29, R = 30, S = 31, SV2 = 32, Tiramisu = 33, UpsideDownCake = 34 }
	public static partial class Build
	{
		public static string Manufacturer => "samsung";
		public static string Model => Device.Model;
		public static string Brand => "samsung";
		public static string Product => Device.Model;
		public static string Device_ => Device.Model;
		public static string Serial => Device.AndroidId;
		public static partial class VERSION
		{
			public static string Release => "13";
			public static string Sdk => "33";
			public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
		}
		public static partial class VERSION_CODES { public const int O = 26, Q = 29, M = 23, N = 24, P = 28, R = 30, S = 31; }
	}

	public static partial class Process
	{
		public static int MyPid() => System.Environment.ProcessId;
		public static void KillProcess(int pid) => Device.Kill();
	}

	public partial class Vibrator : Java.Lang.Object
	{
		public bool HasVibrator => true;
		public void Vibrate(long ms) => Device.Log("vibrate " + ms + "ms");
		public void Vibrate(long[] pattern, int repeat) => Device.Log("vibrate");
		public void Vibrate(VibrationEffect effect) => Device.Log("vibrate");
		public void Cancel() { }
	}
	public partial class VibrationEffect : Java.Lang.Object
	{
		public const int DefaultAmplitude = -1;
		public static VibrationEffect CreateOneShot(long ms, int amplitude) => new VibrationEffect();
		public static VibrationEffect CreateWaveform(long[] timings, int repeat) => new VibrationEffect();
	}
	public partial class PowerManager : Java.Lang.Object
	{
		public bool IsInteractive => true;
		public bool IsScreenOn => true;
		/// <summary>
		/// The wake lock does nothing, and IsHeld stays false even after Acquire, unlike Android.
		/// </summary>
		public WakeLock NewWakeLock(WakeLockFlags flags, string tag) => new WakeLock();
		public partial class WakeLock : Java.Lang.Object { public void Acquire() { } public void Acquire(long ms) { } public void Release() { } public bool IsHeld => false; }
	}
	[Flags] public enum WakeLockFlags { Partial = 1, Full = 26, ScreenBright = 10, ScreenDim = 6, AcquireCausesWakeup = 0x10000000, OnAfterRelease = 0x20000000 }
	public static partial class Environment
	{
		public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Device.DataDir);
		public static string DirectoryDownloads = "Download", DirectoryPictures = "Pictures", DirectoryDocuments = "Documents";
		public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(Path.Combine(Device.DataDir, type));
		public static string ExternalStorageState => "mounted";
	}
	public partial class StrictMode : Java.Lang.Object
	{
		public static void SetThreadPolicy(ThreadPolicy p) { }
		public partial class ThreadPolicy : Java.Lang.Object { public class Builder { public Builder PermitAll() => this; public ThreadPolicy Build() => new ThreadPolicy(); } }
	}
	public partial class SystemClock { public static long ElapsedRealtime() => Environment_.TickCount64; static class Environment_ { public static long TickCount64 => System.Environment.TickCount64; } }
}

namespace Android.Preferences
{
	public static partial class PreferenceManager
	{
		public static Android.Content.ISharedPreferences GetDefaultSharedPreferences(Android.Content.Context context) => Android.Content.SharedPreferences.Get("default");
	}
}
