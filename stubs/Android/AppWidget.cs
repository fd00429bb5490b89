// Stand-in for the host's home-screen widgets (Mono.Android's Android.Appwidget and Android.Widget.RemoteViews) and the launcher that hosts them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Host;
using Android.Views;
using Android.Widget;

namespace Android.Appwidget
{
	public partial class AppWidgetManager : Java.Lang.Object
	{
		public const string ExtraAppwidgetId = "appWidgetId", ExtraAppwidgetIds = "appWidgetIds",
			ActionAppwidgetUpdate = "android.appwidget.action.APPWIDGET_UPDATE", ActionAppwidgetConfigure = "android.appwidget.action.APPWIDGET_CONFIGURE";
		public const int InvalidAppwidgetId = 0;
		static readonly AppWidgetManager mInstance = new AppWidgetManager();
		public static AppWidgetManager GetInstance(Context context) => mInstance;
		public int[] GetAppWidgetIds(ComponentName provider) => HomeScreen.Find(provider).Select(w => w.Id).ToArray();
		/// <summary>Replaces the widget's views (as Android does: the whole RemoteViews, click bindings included).</summary>
		public void UpdateAppWidget(int appWidgetId, RemoteViews views)
		{
			var w = HomeScreen.Get(appWidgetId);
			if (w == null) return;
			w.Views = views;
			Device.Log("widget " + appWidgetId + " updated");
		}
		public void UpdateAppWidget(ComponentName provider, RemoteViews views) { foreach (var id in GetAppWidgetIds(provider)) UpdateAppWidget(id, views); }
	}

	/// <summary>A broadcast receiver that turns the update broadcast ("appWidgetIds" extra) into OnUpdate, as Android's does.</summary>
	public partial class AppWidgetProvider : BroadcastReceiver
	{
		public override void OnReceive(Context context, Intent intent)
		{
			if (intent?.Action == AppWidgetManager.ActionAppwidgetUpdate && intent.GetIntArrayExtra(AppWidgetManager.ExtraAppwidgetIds) is int[] ids && ids.Length > 0)
				OnUpdate(context, AppWidgetManager.GetInstance(context), ids);
		}
		public virtual void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds) { }
	}
}

namespace Android.Widget
{
	/// <summary>A widget's views as the launcher keeps them: per view id its text, colour, size, image, visibility and click intent.</summary>
	public partial class RemoteViews : Java.Lang.Object
	{
		public partial class Item { public string Text; public int? TextColor, ImageResource; public float? TextSize; public ViewStates? Visibility; public PendingIntent Click; public readonly Dictionary<string, int> Ints = new Dictionary<string, int>(); }
		public string PackageName { get; }
		public int LayoutId { get; }
		public readonly Dictionary<int, Item> Items = new Dictionary<int, Item>();
		public RemoteViews(string packageName, int layoutId) { PackageName = packageName; LayoutId = layoutId; }
		Item At(int viewId) => Items.TryGetValue(viewId, out var i) ? i : Items[viewId] = new Item();
		public void SetTextViewText(int viewId, string text) => At(viewId).Text = text;
		public void SetTextViewTextSize(int viewId, int units, float size) => At(viewId).TextSize = size;
		public void SetTextColor(int viewId, Android.Graphics.Color color) => At(viewId).TextColor = color;
		public void SetViewVisibility(int viewId, ViewStates visibility) => At(viewId).Visibility = visibility;
		public void SetImageViewResource(int viewId, int srcId) => At(viewId).ImageResource = srcId;
		public void SetOnClickPendingIntent(int viewId, PendingIntent pendingIntent) => At(viewId).Click = pendingIntent;
		public void SetInt(int viewId, string methodName, int value) => At(viewId).Ints[methodName] = value;

		/// <summary>The views as screen text: one line per view id that is not hidden: its text, image and [tap] when it has a click.</summary>
		public void Describe(StringBuilder sb, int depth)
		{
			foreach (var kv in Items)
			{
				var i = kv.Value;
				if (i.Visibility.HasValue && i.Visibility != ViewStates.Visible) continue;
				sb.Append(' ', depth * 2).Append(Device.ResourceName("Id", kv.Key) ?? kv.Key.ToString());
				if (i.Text != null) sb.Append(": ").Append(i.Text.Replace("\n", " / "));
				if (i.ImageResource is int img) sb.Append(" [image ").Append(Device.ResourceName("Drawable", img) ?? Device.ResourceName("Mipmap", img) ?? img.ToString()).Append(']');
				sb.AppendLine(i.Click != null ? " [tap]" : "");
			}
		}
	}
}

namespace Android.Content
{
	public partial class ComponentName { public ComponentName(Context context, string cls) { ClassName = cls; } }
	public partial class Intent { public Intent PutExtra(string key, int[] value) { E.Put(key, value); return this; } public int[] GetIntArrayExtra(string key) => Extras?.Get(key) as int[]; }
}

namespace Android.Host
{
	/// <summary>
	/// The launcher's home screen with the app's widgets. The phone uses: Add() (`widget add`: runs the configure activity named
	/// by the provider info XML and keeps the widget when it returns Ok; without one, sends the provider's update), Tap(viewIdName) (`widget tap ID`: sends that
	/// view's pending intent), Describe() (the widgets as text), Widgets (id, provider, latest RemoteViews) and Send(pendingIntent).
	/// </summary>
	public static partial class HomeScreen
	{
		public partial class Widget { public int Id; public Type Provider; public RemoteViews Views; }
		public static readonly List<Widget> Widgets = new List<Widget>();
		static int mNextId;
		static Context Ctx => Android.App.Application.Context;

		public static Widget Get(int id) { lock (Widgets) return Widgets.FirstOrDefault(w => w.Id == id); }
		public static List<Widget> Find(ComponentName c)
		{
			lock (Widgets) return Widgets.Where(w => w.Provider == c.Type || c.ClassName == w.Provider.FullName
				|| w.Provider.GetCustomAttributes(typeof(BroadcastReceiverAttribute), false).Cast<BroadcastReceiverAttribute>().Any(a => a.Name == c.ClassName)).ToList();
		}

		/// <summary>The app's widget provider: its first AppWidgetProvider.</summary>
		public static Type FindProvider() => Device.AppAssembly?.GetTypes().FirstOrDefault(t => typeof(AppWidgetProvider).IsAssignableFrom(t) && !t.IsAbstract);

		/// <summary>The activity named by android:configure in the provider info XML (meta-data android.appwidget.provider = @xml/NAME).</summary>
		public static Type FindConfigure(Type provider)
		{
			var res = provider.GetCustomAttributes(typeof(MetaDataAttribute), false).Cast<MetaDataAttribute>().Select(m => m.Resource).FirstOrDefault(r => r != null && r.StartsWith("@xml/"));
			var path = res == null ? null : Path.Combine(Device.ResourceDir, "xml", res.Substring(5) + ".xml");
			if (path == null || !File.Exists(path)) return null;
			var name = (string)XDocument.Load(path).Root.Attribute((XNamespace)"http://schemas.android.com/apk/res/android" + "configure");
			if (string.IsNullOrEmpty(name)) return null;
			var acts = Device.AppAssembly.GetTypes().Where(t => typeof(Activity).IsAssignableFrom(t)).ToList();
			return acts.FirstOrDefault(t => t.GetCustomAttributes(typeof(ActivityAttribute), false).Cast<ActivityAttribute>().Any(a => a.Name == name))
				?? acts.FirstOrDefault(t => t.FullName == name || name.EndsWith("." + t.Name));
		}

		/// <summary>Places a widget and returns its id; a configure activity that ends without Ok leaves no widget.</summary>
		public static int Add(Type provider = null)
		{
			provider ??= FindProvider();
			if (provider == null) { Device.Log("no widget in the app"); return 0; }
			var w = new Widget { Id = Interlocked.Increment(ref mNextId), Provider = provider };
			lock (Widgets) Widgets.Add(w);
			Device.Log("widget " + w.Id + " added (" + provider.Name + ")");
			var configure = FindConfigure(provider);
			if (configure == null) { Update(w); return w.Id; }
			Device.Invoke(() =>
			{
				Device.StartActivity(Ctx, new Intent(Ctx, configure).SetAction(AppWidgetManager.ActionAppwidgetConfigure).PutExtra(AppWidgetManager.ExtraAppwidgetId, w.Id));
				var act = Device.Top;
				if (act?.GetType() != configure) return;
				new Thread(() =>
				{
					while (!act.IsFinishing && !Device.Killed) Thread.Sleep(10);
					if (act.mResultCode == Result.Ok) Save(); // placed; its first draw is the configure activity's own update broadcast, as on Android
					else { lock (Widgets) Widgets.Remove(w); Device.Log("widget " + w.Id + " not placed"); Save(); }
				}) { IsBackground = true }.Start();
			});
			return w.Id;
		}

		/// <summary>Sends the update broadcast for one widget to a new instance of its provider.</summary>
		public static void Update(Widget w) { Save(); Deliver(new Intent(Ctx, w.Provider).SetAction(AppWidgetManager.ActionAppwidgetUpdate).PutExtra(AppWidgetManager.ExtraAppwidgetIds, new[] { w.Id })); }

		/// <summary>The launcher keeps the placed widgets (id, provider) in the phone's data folder.</summary>
		static string SavePath => Path.Combine(Device.DataDir, "widgets.txt");
		static void Save() { lock (Widgets) File.WriteAllLines(SavePath, Widgets.Select(w => w.Id + " " + w.Provider.FullName).Prepend(mNextId.ToString())); }

		/// <summary>At the phone's start: the widgets placed before, each sent the update broadcast, as Android does after a restart.</summary>
		public static void Restore()
		{
			if (!File.Exists(SavePath)) return;
			var lines = File.ReadAllLines(SavePath);
			mNextId = int.Parse(lines[0]);
			foreach (var p in lines.Skip(1).Select(l => l.Split(' ')))
				if (Device.AppAssembly.GetType(p[1]) is Type t) lock (Widgets) Widgets.Add(new Widget { Id = int.Parse(p[0]), Provider = t });
			foreach (var w in Widgets.ToList()) Update(w);
		}

		internal static void Deliver(Intent intent) => Device.Post(() => ((BroadcastReceiver)Activator.CreateInstance(intent.ComponentType)).OnReceive(Ctx, intent));

		/// <summary>Sends a pending intent: a broadcast goes to a new instance of its receiver (on the UI thread), an activity intent starts it.</summary>
		public static void Send(PendingIntent pi)
		{
			var intent = new Intent(pi.Intent);
			Device.Log("send: " + intent + (intent.Action != null ? " " + intent.Action : ""));
			if (intent.ComponentType == null) return;
			if (typeof(BroadcastReceiver).IsAssignableFrom(intent.ComponentType)) Deliver(intent);
			else Device.Post(() => Device.StartActivity(Ctx, intent));
		}

		/// <summary>Taps a view of a widget (the given one, else the newest with a click on that view id name); false when nothing is bound there.</summary>
		public static bool Tap(string viewIdName, int widgetId = 0)
		{
			int viewId = Device.ResourceId("Id", viewIdName);
			List<Widget> list; lock (Widgets) list = Widgets.Where(w => widgetId == 0 || w.Id == widgetId).Reverse().ToList();
			foreach (var w in list)
				if (w.Views != null && w.Views.Items.TryGetValue(viewId, out var item) && item.Click != null && (item.Visibility ?? ViewStates.Visible) == ViewStates.Visible) { Send(item.Click); return true; }
			return false;
		}

		public static string Describe()
		{
			var sb = new StringBuilder();
			List<Widget> list; lock (Widgets) list = Widgets.ToList();
			foreach (var w in list)
			{
				sb.AppendLine("[widget " + w.Id + " " + w.Provider.Name + "]");
				if (w.Views == null) sb.AppendLine("  (empty)"); else w.Views.Describe(sb, 1);
			}
			return sb.ToString();
		}
	}
}
