// Stand-in for the host (Android): the device's UI thread, activity stack, dialogs and screen.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Views;

namespace Android.Host
{
	/// <summary>Thrown by Process.KillProcess to end the app's flow, as the OS ends the process.</summary>
	public class ProcessKilledException : System.Exception { public ProcessKilledException() : base("process killed") { } }

	/// <summary>The UI thread's context: Post and Send run on the device's UI loop.</summary>
	public class UiContext : SynchronizationContext
	{
		public override void Post(SendOrPostCallback d, object state) => Device.Post(() => d(state));
		public override void Send(SendOrPostCallback d, object state) => Device.Invoke(() => d(state));
		public override SynchronizationContext CreateCopy() => this;
	}

	/// <summary>The phone: one UI thread with a message queue, the app's activities, dialogs, toasts and data.</summary>
	public static class Device
	{
		class Message { public Action Action; public DateTime Due; public long Seq; }
		static readonly object mLock = new object();
		static readonly List<Message> mQueue = new List<Message>();
		static long mSeq;
		static Thread mThread;
		static int mBusy;
		public static readonly UiContext Context = new UiContext();
		public static int PendingNetwork;

		public static string ResourceDir = "src/Resources";
		public static string DataDir = Path.Combine(Path.GetTempPath(), "peltelin-phone");
		public static Assembly AppAssembly;
		public static string PackageName = "com.peltelin.remoteshop2";
		public static int VersionCode = 1;
		public static string VersionName = "1.0";
		public static bool Killed;
		public static readonly List<Activity> Activities = new List<Activity>();
		public static readonly List<Dialog> Dialogs = new List<Dialog>();
		public static readonly List<string> Events = new List<string>();
		public static readonly Queue<string> ScanQueue = new Queue<string>();

		// The phone's own data: settings with plain defaults.
		public static string Setting(string name, string def) => Environment.GetEnvironmentVariable("PHONE_" + name) ?? def;
		public static string PhoneNumber => Setting("NUMBER", "01012345678");
		public static string Imei => Setting("IMEI", "356938035643809");
		public static string AndroidId => Setting("ANDROID_ID", "a1b2c3d4e5f60718");
		public static string Model => Setting("MODEL", "SM-G991N");
		public static double Latitude => double.Parse(Setting("LATITUDE", "37.5665"), System.Globalization.CultureInfo.InvariantCulture);
		public static double Longitude => double.Parse(Setting("LONGITUDE", "126.9780"), System.Globalization.CultureInfo.InvariantCulture);
		public static string ConnectedSsid = Android.Net.Wifi.WifiManager.Networks().FirstOrDefault()?.Ssid; // the phone starts on the first network in range

		public static bool IsUiThread => Thread.CurrentThread == mThread;
		/// <summary>The activities below this index are behind the home screen (Home key, a HOME intent); Top is null while it shows.</summary>
		public static int HomeBase;
		public static Activity Top { get { lock (Activities) return Activities.Count > HomeBase ? Activities.LastOrDefault() : null; } }
		public static void GoHome()
		{
			var top = Top;
			lock (Activities) HomeBase = Activities.Count;
			if (top != null) Post(() => { if (!top.IsFinishing) { top.PerformPause(); top.PerformStop(); } });
		}

		public static void Start()
		{
			if (mThread != null) return;
			Directory.CreateDirectory(DataDir);
			mThread = new Thread(Loop) { IsBackground = true, Name = "main" };
			mThread.Start();
			Android.App.Application.SynchronizationContext = Context;
			// The app's pending network calls: the HTTP client's active-request counter.
			var listener = new System.Diagnostics.Metrics.MeterListener();
			listener.InstrumentPublished = (i, l) => { if (i.Meter.Name == "System.Net.Http" && i.Name == "http.client.active_requests") l.EnableMeasurementEvents(i); };
			listener.SetMeasurementEventCallback<long>((i, v, t, s) => Interlocked.Add(ref PendingNetwork, (int)v));
			listener.Start();
		}

		static void Loop()
		{
			SynchronizationContext.SetSynchronizationContext(Context);
			while (true)
			{
				Message next = null;
				lock (mLock)
				{
					var now = DateTime.UtcNow;
					next = mQueue.Where(m => m.Due <= now).OrderBy(m => m.Due).ThenBy(m => m.Seq).FirstOrDefault();
					if (next != null) { mQueue.Remove(next); mBusy++; }
					else Monitor.Wait(mLock, 20);
				}
				if (next == null) continue;
				try { next.Action(); }
				catch (ProcessKilledException) { }
				catch (System.Exception ex) { Log("exception on the UI thread: " + ex.GetType().Name + ": " + ex.Message); }
				finally { lock (mLock) mBusy--; }
			}
		}

		public static void Post(Action a) => PostDelayed(a, 0);
		public static void PostDelayed(Action a, long ms)
		{
			Start();
			lock (mLock) { mQueue.Add(new Message { Action = a, Due = DateTime.UtcNow.AddMilliseconds(ms), Seq = mSeq++ }); Monitor.PulseAll(mLock); }
		}

		/// <summary>Runs the action on the UI thread and waits for it.</summary>
		public static void Invoke(Action a)
		{
			Start();
			if (IsUiThread) { a(); return; }
			System.Exception error = null;
			using (var done = new ManualResetEventSlim())
			{
				Post(() => { try { a(); } catch (System.Exception ex) { error = ex; } finally { done.Set(); } });
				done.Wait();
			}
			if (error != null && !(error is ProcessKilledException)) throw new TargetInvocationException(error);
		}

		/// <summary>Waits until the UI queue has nothing due within the next moments and no network call is pending.</summary>
		public static bool WaitIdle(int timeoutMs = 20000)
		{
			var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
			int quiet = 0;
			while (DateTime.UtcNow < end)
			{
				bool idle;
				lock (mLock) idle = mBusy == 0 && !mQueue.Any(m => m.Due <= DateTime.UtcNow.AddMilliseconds(600)) && Volatile.Read(ref PendingNetwork) == 0;
				quiet = idle ? quiet + 1 : 0;
				if (quiet >= 8) return true;
				Thread.Sleep(25);
			}
			return false;
		}

		public static void Log(string text) { lock (Events) Events.Add(text); }

		public static List<string> TakeEvents() { lock (Events) { var l = Events.ToList(); Events.Clear(); return l; } }

		// Resources: ids from the app's generated Resource class, layouts and menus read from XML at run time.
		static Dictionary<string, Dictionary<int, string>> mNames;
		public static string ResourceName(string kind, int id)
		{
			if (mNames == null)
			{
				mNames = new Dictionary<string, Dictionary<int, string>>();
				var res = AppAssembly?.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.DeclaringType == null);
				if (res != null)
					foreach (var nested in res.GetNestedTypes())
						mNames[nested.Name] = nested.GetFields().Where(f => f.IsLiteral).GroupBy(f => (int)f.GetRawConstantValue()).ToDictionary(g => g.Key, g => g.First().Name);
			}
			return mNames.TryGetValue(kind, out var d) && d.TryGetValue(id, out var n) ? n : null;
		}
		public static int ResourceId(string kind, string name)
		{
			ResourceName(kind, 0);
			if (mNames.TryGetValue(kind, out var d)) foreach (var kv in d) if (kv.Value == name) return kv.Key;
			return 0;
		}

		// Activities
		public static void StartActivity(Context from, Intent intent, int requestCode = -1)
		{
			if (Killed) return;
			var type = intent.ComponentType;
			if (type == null && intent.Action == Intent.ActionMain) { GoHome(); return; }
			if (type == null) { Log("start: " + intent); Android.Net.Wifi.WifiManager.ShowSettings(from, intent); return; }
			var act = (Activity)Activator.CreateInstance(type);
			act.SetIntent(intent);
			act.mRequestCode = requestCode;
			act.mCaller = Top;
			var below = Top;
			lock (Activities) Activities.Add(act);
			Post(() =>
			{
				if (below != null && !below.IsFinishing) { below.PerformPause(); below.PerformStop(); }
				try { act.PerformCreate(); act.PerformStart(); act.PerformResume(); }
				catch (ProcessKilledException) { }
			});
		}

		public static void Finished(Activity act)
		{
			bool wasTop = Top == act;
			var resultCode = act.mResultCode; var resultData = act.mResultData; // taken at finish(), as Android hands them to the system there
			lock (Activities) { if (Activities.IndexOf(act) is int i && i >= 0 && i < HomeBase) HomeBase--; Activities.Remove(act); }
			Post(() =>
			{
				act.PerformPause(); act.PerformStop(); act.PerformDestroy();
				lock (Dialogs) Dialogs.RemoveAll(d => d.Context == act); // the activity's windows go with it (a leaked dialog stays 'showing')
				var below = Top;
				if (wasTop && below != null && !Killed)
				{
					if (act.mRequestCode >= 0 && act.mCaller == below) below.PerformActivityResult(act.mRequestCode, resultCode, resultData);
					below.PerformRestart(); below.PerformStart(); below.PerformResume();
				}
			});
		}

		public static void Kill()
		{
			Killed = true;
			lock (Activities) { Activities.Clear(); HomeBase = 0; }
			lock (Dialogs) Dialogs.Clear();
			Log("app ended");
			throw new ProcessKilledException();
		}

		public static Dialog TopDialog { get { lock (Dialogs) return Dialogs.LastOrDefault(); } }

		/// <summary>The screen as text: the top activity's views and the open dialog.</summary>
		public static string Screen()
		{
			var sb = new StringBuilder();
			Invoke(() =>
			{
				var top = Top;
				if (top == null) sb.AppendLine(Killed ? "(app not running)" : "(home screen)").Append(HomeScreen.Describe());
				else
				{
					sb.AppendLine("[" + top.GetType().FullName + "]");
					top.Window?.DecorView?.Describe(sb, 1);
				}
				var dlg = TopDialog;
				if (dlg != null) { sb.AppendLine("[dialog]"); dlg.Describe(sb, 1); }
			});
			return sb.ToString();
		}

		/// <summary>Finds a view by its id name in the open dialog, else in the top activity.</summary>
		public static View FindView(string idName)
		{
			int id = ResourceId("Id", idName);
			var dlg = TopDialog;
			View v = null;
			if (dlg?.ContentView != null) v = id != 0 ? dlg.ContentView.FindShown(id) : null;
			if (v == null && Top?.Window?.DecorView != null) v = id != 0 ? Top.Window.DecorView.FindShown(id) : null;
			return v;
		}
	}
}
