// Stand-in for the phone: the device and its launcher. It loads the app, starts its MainLauncher activity,
// shows the screen as text and takes typed touches, one command a line.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Host;
using Android.Views;
using Android.Widget;

namespace PelteLin.Phone
{
	public class PhoneHost
	{
		string mLastScreen = "";
		Type mLauncher;

		/// <summary>Reads the manifest, points the host at the app's resources and data folder, and launches the app.</summary>
		public string Start(string dataDir = null)
		{
			var root = FindRoot();
			Device.ResourceDir = Path.Combine(root, "src", "Resources");
			Device.DataDir = dataDir ?? Environment.GetEnvironmentVariable("PHONE_DATA") ?? Path.Combine(root, ".phone-data");
			Device.AppAssembly = typeof(PelteLin.BeanFactory).Assembly;
			var manifest = XDocument.Load(Path.Combine(root, "src", "Properties", "AndroidManifest.xml")).Root;
			XNamespace a = "http://schemas.android.com/apk/res/android";
			Device.PackageName = (string)manifest.Attribute("package");
			Device.VersionCode = (int)manifest.Attribute(a + "versionCode");
			Device.VersionName = (string)manifest.Attribute(a + "versionName");
			Device.Killed = false;
			Device.Start();
			HomeScreen.Restore();
			var launcher = mLauncher = Device.AppAssembly.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
			if (Environment.GetEnvironmentVariable("PHONE_BOOT") != "home") Device.Invoke(() => Device.StartActivity(null, new Intent(null, launcher))); // PHONE_BOOT=home: a restart, the home screen shows and the app is not launched
			return Settle();
		}

		static string FindRoot()
		{
			var env = Environment.GetEnvironmentVariable("PELTELIN_ROOT");
			if (env != null) return env;
			for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
				if (File.Exists(Path.Combine(dir.FullName, "src", "PelteLin.csproj"))) return dir.FullName;
			return Directory.GetCurrentDirectory();
		}

		/// <summary>Waits until the app is idle, then gives what happened and the screen if it changed.</summary>
		string Settle()
		{
			Device.WaitIdle();
			var sb = new StringBuilder();
			foreach (var e in Device.TakeEvents()) sb.AppendLine("* " + e);
			var screen = Device.Screen();
			if (screen != mLastScreen) sb.Append(screen);
			mLastScreen = screen;
			return sb.ToString();
		}

		/// <summary>Runs one typed command and returns what the phone prints.</summary>
		public string Run(string line)
		{
			var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) return "";
			string Arg(int i) => parts.Length > i ? parts[i] : throw new ArgumentException("usage: " + parts[0] + " needs more arguments");
			try
			{
				switch (parts[0])
				{
					case "screen": mLastScreen = ""; return Settle();
					case "tap": OnUi(() => View(Arg(1)).PerformClick()); break;
					case "long": OnUi(() => { if (parts.Length > 2) Item(Arg(1), Arg(2), true); else View(Arg(1)).PerformLongClick(); }); break; // long ID, long LISTID INDEX (a row) or long LISTID INDEX ID (a view in it)
					case "type": OnUi(() => { var v = View(Arg(1)); if (v is TimePicker p) p.Type(Arg(2)); else ((TextView)v).Text = parts.Length > 2 ? parts[2] : ""; }); break;
					case "check": OnUi(() => ((CompoundButton)View(Arg(1))).PerformClick()); break;
					case "select": OnUi(() => ((Spinner)View(Arg(1))).PerformSelect(int.Parse(Arg(2)))); break;
					case "item": OnUi(() => Item(Arg(1), Arg(2))); break;
					case "menu": OnUi(() => Menu(Arg(1))); break;
					case "dialog": OnUi(() => Dialog(line.Trim().Substring(6).Trim())); break;
					case "back": OnUi(() => { var d = Device.TopDialog; if (d != null) d.OnBackPressed(); else Device.Top?.OnBackPressed(); }); break;
					case "wait": Thread.Sleep(int.Parse(Arg(1))); break;
					case "scan": lock (Device.ScanQueue) Device.ScanQueue.Enqueue(line.Trim().Substring(5)); break;
					case "pull": OnUi(() => Call(View(Arg(1)), "PerformRefresh")); break;
					case "home": OnUi(Device.GoHome); break;
					case "widget": OnUi(Device.GoHome); Widget(Arg(1), parts.Length > 2 ? parts[2].Split(' ') : new string[0]); break;
					case "fling": OnUi(() => Call(View(Arg(1)), "Fling", int.Parse(Arg(2)))); break;
					case "push": { var i = new Intent(null, mLauncher); foreach (var kv in line.Trim().Substring(4).Trim().Split('&')) i.PutExtra(kv.Split('=', 2)[0], kv.Split('=', 2)[1]); Device.Log("notification tapped: " + line.Trim().Substring(4).Trim()); OnUi(() => Device.StartActivity(null, i)); break; } // as Android starts an app without its own messaging service from a tapped push: the launcher, the data as extras
					case "drag": { var p = Arg(2).Split(' '); OnUi(() => Call(View(Arg(1)), "Drag", int.Parse(p[0]), int.Parse(p[1]))); break; }
					default: return "unknown command: " + parts[0] + "\n";
				}
			}
			catch (System.Exception ex) { var e = ex is TargetInvocationException t && t.InnerException != null ? t.InnerException : ex; return (e is NotShownException ? "* " : "! ") + e.Message + "\n"; }
			return Settle();
		}

		static void OnUi(Action a) => Device.Invoke(a);

		static void Call(object target, string method, params object[] args)
		{
			var m = target.GetType().GetMethod(method) ?? throw new ArgumentException(target.GetType().Name + " has no " + method);
			m.Invoke(target, args);
		}

		/// <summary>A view that is there but not shown (hidden, or in a hidden parent): a touch on it does nothing.</summary>
		class NotShownException : System.Exception { public NotShownException(string what) : base(what + " is not shown") { } }

		/// <summary>A shown view by id; in an open dialog also a view without an id by its class name ("- EditText" on the screen), "EditText#2" the second such.</summary>
		static View View(string id) => Device.FindView(id) ?? Device.TopDialog?.ContentView?.Walk().Where(v => v.IdName == null && v.GetType().Name == id.Split('#')[0] && v.IsShown)
			.Skip(id.Contains('#') ? int.Parse(id.Split('#')[1]) - 1 : 0).FirstOrDefault()
			?? throw (Device.ResourceId("Id", id) is int rid && rid != 0 && (Device.TopDialog?.ContentView?.FindViewById(rid) ?? Device.Top?.Window?.DecorView?.FindViewById(rid)) != null
				? new NotShownException(id) : new ArgumentException("no view " + id + " on the screen"));

		/// <summary>Row INDEX of a list, when shown.</summary>
		static View Row(ViewGroup list, string listId, int index)
		{
			var row = list.GetChildAt(index) ?? throw new ArgumentException("no row " + index);
			return row.IsShown ? row : throw new NotShownException(listId + " row " + index);
		}

		/// <summary>Taps (or long-presses) row INDEX of a list, or the view ID inside that row.</summary>
		static void Item(string listId, string rest, bool longPress = false)
		{
			var p = rest.Split(' ');
			int index = int.Parse(p[0]);
			var list = (ViewGroup)View(listId);
			var row = Row(list, listId, index);
			if (p.Length > 1)
			{
				var id = Device.ResourceId("Id", p[1]);
				var v = row.FindViewById(id) ?? throw new ArgumentException("no view " + p[1] + " in row " + index);
				if (!v.IsShown) throw new NotShownException(p[1]);
				if (longPress) v.PerformLongClick(); else v.PerformClick();
			}
			else if (longPress) row.PerformLongClick();
			else if (list is AdapterView av) av.PerformItemClick(row, index, index);
			else row.PerformClick();
		}

		/// <summary>On the home screen: `widget add` places the app's widget; `widget tap ID [N]` taps view ID of widget N (else the newest).</summary>
		static void Widget(string what, string[] p)
		{
			if (what == "add") HomeScreen.Add();
			else if (what != "tap" || p.Length == 0) throw new ArgumentException("usage: widget add | widget tap ID [N]");
			else if (!HomeScreen.Tap(p[0], p.Length > 1 ? int.Parse(p[1]) : 0)) throw new ArgumentException("nothing to tap at " + p[0]);
		}

		/// <summary>Picks a menu item: of the open popup menu, else of the activity's options menu.</summary>
		static void Menu(string id)
		{
			int itemId = Device.ResourceId("Id", id);
			if (Device.TopDialog is PopupHost popup) { popup.PickId(itemId); return; }
			var act = Device.Top;
			var menu = new Android.Views.Menu();
			act.OnCreateOptionsMenu(menu);
			var item = menu.FindItem(itemId) ?? throw new ArgumentException("no menu item " + id);
			act.OnOptionsItemSelected(item);
		}

		static void Dialog(string what)
		{
			var d = Device.TopDialog ?? throw new ArgumentException("no dialog is open");
			if (what == "ok" || what == "cancel" || what == "neutral") { if (!d.Press(what)) throw new ArgumentException("the dialog has no " + what + " button"); return; }
			if (int.TryParse(what, out int index)) { if (!d.Pick(index)) throw new ArgumentException("no item " + index); return; }
			if (!d.PressText(what)) throw new ArgumentException("no button or item \"" + what + "\"");
		}

		public static void Main(string[] args)
		{
			var phone = new PhoneHost();
			Console.OutputEncoding = Encoding.UTF8;
			// The screen goes to standard output; what the app itself writes to the console is its log.
			var screen = Console.Out;
			Console.SetOut(Console.Error);
			screen.Write(phone.Start());
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (line.Trim() == "quit") break;
				screen.WriteLine("> " + line);
				screen.Write(phone.Run(line));
				screen.Flush();
			}
			Environment.Exit(0); // the app's process ends with the phone, whatever threads it still runs (a board socket's receive thread)
		}
	}
}
