// Stand-in for the host's Android.App: activities, dialogs, notifications; only what the app calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class)]
	public partial class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public string Name { get; set; }
		public string Theme { get; set; }
		public bool MainLauncher { get; set; }
		public bool Exported { get; set; }
		public bool NoHistory { get; set; }
		public bool Enabled { get; set; }
		public bool ExcludeFromRecents { get; set; }
		public bool AlwaysRetainTaskState { get; set; }
		public string TaskAffinity { get; set; }
		public int Icon { get; set; }
		public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
		public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
		public SoftInput WindowSoftInputMode { get; set; }
		public Android.Content.PM.LaunchMode LaunchMode { get; set; }
	}
	[AttributeUsage(AttributeTargets.Class)]
	public partial class ServiceAttribute : Attribute { public bool Exported { get; set; } public string Name { get; set; } }
	[AttributeUsage(AttributeTargets.Class)]
	public partial class ApplicationAttribute : Attribute { }

	public partial class Application : ContextWrapper
	{
		public static SynchronizationContext SynchronizationContext { get; set; }
		static readonly Application mContext = new Application();
		public static new Context Context => mContext;
	}

	public partial class Window : Java.Lang.Object
	{
		public View DecorView;
		public WindowManagerLayoutParams Attributes = new WindowManagerLayoutParams();
		public void SetSoftInputMode(SoftInput mode) { }
		public void AddFlags(WindowManagerFlags flags) { }
		public void ClearFlags(WindowManagerFlags flags) { }
		public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) { }
		public void SetStatusBarColor(Android.Graphics.Color color) { }
		public void SetLayout(int w, int h) { }
		public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable d) { }
		public void SetBackgroundDrawableResource(int id) { }
		public void SetGravity(GravityFlags g) { }
		public void RequestFeature(WindowFeatures f) { }
		/// <summary>
		/// The window's focused view is always null in this stub, while Android returns the view
		/// that has focus.
		/// </summary>
		public View CurrentFocus => null;
	}

	public partial class Activity : ContextWrapper
	{
		internal int mRequestCode = -1;
		internal Activity mCaller;
		internal Result mResultCode = Result.Canceled;
		internal Intent mResultData;
		Intent mIntent;
		public Window Window { get; } = new Window();
		public bool IsFinishing { get; private set; }
		public bool IsDestroyed { get; private set; }
		public Android.Content.PM.ScreenOrientation RequestedOrientation { get; set; }
		public virtual Intent Intent { get => mIntent; set => mIntent = value; }
		internal void SetIntent(Intent intent) => mIntent = intent;
		public virtual string Title { get; set; }
		public IWindowManager WindowManager => new WindowManagerImpl();
		public virtual LayoutInflater LayoutInflater => new LayoutInflater(this);
		public virtual MenuInflater MenuInflater => new MenuInflater(this);
		public virtual View CurrentFocus => null;
		public virtual Activity Parent => null;
		public ActionBar ActionBar => null;

		// As Android does: each base On* sets mCalled, and a lifecycle call whose override returned without it
		// (e.g. an async void override that called base only after an await) throws SuperNotCalledException.
		internal bool mCalled;
		void Perform(string name, Action on) { mCalled = false; on(); if (!mCalled) throw new Android.Util.SuperNotCalledException("Activity " + GetType().FullName + " did not call through to super." + name + "()"); }
		/// <summary>
		/// OnCreate always gets a null savedInstanceState here, and OnSaveInstanceState is never
		/// called, so no saved state ever comes back as it can on Android.
		/// </summary>
		internal void PerformCreate() { Device.Log("open " + GetType().Name); Perform("onCreate", () => OnCreate(null)); }
		internal void PerformStart() => Perform("onStart", OnStart);
		internal void PerformRestart() => Perform("onRestart", OnRestart);
		internal void PerformResume() => Perform("onResume", OnResume);
		internal void PerformPause() => Perform("onPause", OnPause);
		internal void PerformStop() => Perform("onStop", OnStop);
		internal void PerformDestroy() { IsDestroyed = true; Perform("onDestroy", OnDestroy); }
		internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

		protected virtual void OnCreate(Bundle savedInstanceState) { mCalled = true; }
		protected virtual void OnStart() { mCalled = true; }
		protected virtual void OnRestart() { mCalled = true; }
		protected virtual void OnResume() { mCalled = true; }
		protected virtual void OnPause() { mCalled = true; }
		protected virtual void OnStop() { mCalled = true; }
		protected virtual void OnDestroy() { mCalled = true; }
		protected virtual void OnNewIntent(Intent intent) { }
		protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
		protected virtual void OnSaveInstanceState(Bundle outState) { }
		public virtual void OnBackPressed() => Finish();
		public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
		public virtual bool OnCreateOptionsMenu(IMenu menu) => false;
		public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
		public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }
		public virtual void OnWindowFocusChanged(bool hasFocus) { }
		public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e) => false;
		public virtual bool DispatchTouchEvent(MotionEvent ev) => false;

		public virtual void SetContentView(int layoutResID) => Window.DecorView = LayoutInflater.Inflate(layoutResID, null);
		public virtual void SetContentView(View view) => Window.DecorView = view;
		public virtual View FindViewById(int id) => Window.DecorView?.FindViewById(id);
		public virtual T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
		public virtual void Finish() { if (IsFinishing) return; IsFinishing = true; Device.Finished(this); }
		/// <summary>
		/// Finishes every activity tracked by Device, whatever its affinity, while Android finishes
		/// only this activity and those below it in the task with the same affinity.
		/// </summary>
		public void FinishAffinity() { foreach (var a in Device.Activities.ToList()) a.Finish(); }
		public void FinishAndRemoveTask() => Finish();
		/// <summary>
		/// Only logs. Android moves the task to the back and returns whether it did, but this stub
		/// returns nothing.
		/// </summary>
		public void MoveTaskToBack(bool nonRoot) => Device.Log("app moved to back");
		public void SetResult(Result resultCode) { mResultCode = resultCode; }
		public void SetResult(Result resultCode, Intent data) { mResultCode = resultCode; mResultData = data; }
		public virtual void StartActivityForResult(Intent intent, int requestCode) => Device.StartActivity(this, intent, requestCode);
		public virtual void StartActivityForResult(Type type, int requestCode) => StartActivityForResult(new Intent(this, type), requestCode);
		public void StartActivity(Type type) => StartActivity(new Intent(this, type));
		public void RunOnUiThread(Action action) { if (Device.IsUiThread) action(); else Device.Post(action); }
		public void RunOnUiThread(Java.Lang.IRunnable r) => RunOnUiThread(r.Run);
		public void SetTitle(int id) { }
		/// <summary>
		/// The result is posted with every permission granted and no prompt shown. On Android the
		/// user can deny some or all of them.
		/// </summary>
		public void RequestPermissions(string[] permissions, int requestCode) => Device.Post(() => OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => Android.Content.PM.Permission.Granted).ToArray()));
		public bool RequestWindowFeature(WindowFeatures f) => true;
		public void OverridePendingTransition(int enter, int exit) { }
		/// <summary>
		/// Always Granted, even for permissions never requested. Android reports Denied until the
		/// user grants them.
		/// </summary>
		public Android.Content.PM.Permission CheckSelfPermission(string permission) => Android.Content.PM.Permission.Granted;
		public bool ShouldShowRequestPermissionRationale(string permission) => false;
		public void InvalidateOptionsMenu() { }
		/// <summary>
		/// Does nothing. Android destroys and re-creates the activity, running its lifecycle
		/// callbacks again.
		/// </summary>
		public void Recreate() { }
		public void OpenOptionsMenu() { }
		public FragmentManager FragmentManager => new FragmentManager();
	}

	public partial class ActionBar : Java.Lang.Object { public void Hide() { } public void Show() { } public string Title { get; set; } public void SetDisplayHomeAsUpEnabled(bool b) { } public class LayoutParams : ViewGroup.LayoutParams { public LayoutParams(int w, int h) : base(w, h) { } } }
	public partial class Fragment : Java.Lang.Object { }
	public partial class FragmentManager : Java.Lang.Object { }

	public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

	/// <summary>A dialog on the phone's screen; buttons are pressed by the phone's `dialog` command.</summary>
	public partial class Dialog : Java.Lang.Object, IDialogInterface
	{
		public Context Context { get; }
		public View ContentView;
		public string TitleText, MessageText;
		public bool IsShowing { get; private set; }
		public bool Cancelable = true;
		public Window Window { get; } = new Window();
		public event EventHandler DismissEvent, CancelEvent, ShowEvent;
		public Dialog(Context context) { Context = context; }
		public Dialog(Context context, int theme) { Context = context; }
		public virtual void Show()
		{
			if (IsShowing) return;
			IsShowing = true;
			lock (Device.Dialogs) Device.Dialogs.Add(this);
			ShowEvent?.Invoke(this, EventArgs.Empty);
		}
		public virtual void Dismiss()
		{
			if (!IsShowing) return;
			IsShowing = false;
			lock (Device.Dialogs) Device.Dialogs.Remove(this);
			DismissEvent?.Invoke(this, EventArgs.Empty);
		}
		public virtual void Cancel() { if (!IsShowing) return; Dismiss(); CancelEvent?.Invoke(this, EventArgs.Empty); }
		public void Hide() => Dismiss();
		public virtual void OnBackPressed() { if (Cancelable) Cancel(); }
		public void SetCancelable(bool flag) => Cancelable = flag;
		public void SetCanceledOnTouchOutside(bool flag) { }
		public virtual void SetTitle(string title) => TitleText = title;
		public virtual void SetContentView(int layout) => ContentView = new LayoutInflater(Context).Inflate(layout, null);
		public virtual void SetContentView(View view) => ContentView = view;
		public T FindViewById<T>(int id) where T : View => (T)ContentView?.FindViewById(id);
		public View FindViewById(int id) => ContentView?.FindViewById(id);
		public void SetOnDismissListener(IDialogInterfaceOnDismissListener l) => DismissEvent += (s, e) => l.OnDismiss(this);
		public void SetOnCancelListener(IDialogInterfaceOnCancelListener l) => CancelEvent += (s, e) => l.OnCancel(this);
		public bool RequestWindowFeature(int f) => true;
		/// <summary>Presses a button: positive, negative or neutral; false when the dialog has no such button.</summary>
		public virtual bool Press(string which) => false;
		/// <summary>Picks an item of the dialog's list.</summary>
		public virtual bool Pick(int index) => false;
		/// <summary>Presses the button, or picks the item, whose text is given.</summary>
		public virtual bool PressText(string text) => false;
		public virtual void Describe(StringBuilder sb, int depth)
		{
			var pad = new string(' ', depth * 2);
			if (!string.IsNullOrEmpty(TitleText)) sb.AppendLine(pad + "title: " + TitleText);
			if (!string.IsNullOrEmpty(MessageText)) sb.AppendLine(pad + "message: " + MessageText);
			ContentView?.Describe(sb, depth);
		}
	}

	public partial class AlertDialog : Dialog
	{
		internal readonly Dictionary<string, (string text, EventHandler<DialogClickEventArgs> handler)> mButtons = new Dictionary<string, (string, EventHandler<DialogClickEventArgs>)>();
		internal string[] mItems;
		internal int mChecked = -1;
		internal EventHandler<DialogClickEventArgs> mItemHandler;
		internal bool mSingleChoice;
		public AlertDialog(Context context) : base(context) { }
		public void SetMessage(string message) => MessageText = message;
		public void SetView(View view) => ContentView = view;
		public void SetIcon(int id) { }
		public void SetButton(int which, string text, EventHandler<DialogClickEventArgs> handler) => mButtons[which == -1 ? "ok" : which == -2 ? "cancel" : "neutral"] = (text, handler);
		public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => mButtons["ok"] = (text, handler);
		public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler) => mButtons["cancel"] = (text, handler);
		/// <summary>
		/// Returns a new, unattached Button on each call rather than the dialog's own button.
		/// </summary>
		public Button GetButton(int which) => new Button(Context);
		/// <summary>
		/// Always null, even when the dialog has list items from SetItems or SetSingleChoiceItems.
		/// </summary>
		public ListView ListView => null;
		public override bool Press(string which)
		{
			if (!mButtons.TryGetValue(which, out var b)) return false;
			int code = which == "ok" ? -1 : which == "cancel" ? -2 : -3;
			Dismiss();
			b.handler?.Invoke(this, new DialogClickEventArgs(mSingleChoice && code == -1 ? code : code));
			return true;
		}
		public override bool Pick(int index)
		{
			if (mItems == null || index < 0 || index >= mItems.Length) return false;
			mChecked = index;
			if (!mSingleChoice) Dismiss();
			mItemHandler?.Invoke(this, new DialogClickEventArgs(index));
			return true;
		}
		public int CheckedItemPosition => mChecked;
		public override bool PressText(string text)
		{
			foreach (var kv in mButtons) if (kv.Value.text == text) return Press(kv.Key);
			return mItems != null && Pick(Array.IndexOf(mItems, text));
		}
		public override void Describe(StringBuilder sb, int depth)
		{
			base.Describe(sb, depth);
			var pad = new string(' ', depth * 2);
			if (mItems != null) for (int i = 0; i < mItems.Length; i++) sb.AppendLine(pad + (mSingleChoice ? (i == mChecked ? "(*) " : "( ) ") : "") + i + ": " + mItems[i]);
			foreach (var kv in mButtons) sb.AppendLine(pad + "button " + kv.Key + ": " + kv.Value.text);
		}

		public partial class Builder
		{
			readonly AlertDialog mDialog;
			public Builder(Context context) { mDialog = new AlertDialog(context); }
			public Builder(Context context, int theme) : this(context) { }
			public Context Context => mDialog.Context;
			public Builder SetTitle(string title) { mDialog.TitleText = title; return this; }
			public Builder SetTitle(int id) => this;
			public Builder SetMessage(string message) { mDialog.MessageText = message; return this; }
			public Builder SetView(View view) { mDialog.ContentView = view; return this; }
			public Builder SetView(int layout) { mDialog.SetContentView(layout); return this; }
			public Builder SetIcon(int id) => this;
			public Builder SetIcon(Android.Graphics.Drawables.Drawable d) => this;
			public Builder SetCancelable(bool flag) { mDialog.Cancelable = flag; return this; }
			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { mDialog.mButtons["ok"] = (text, handler); return this; }
			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { mDialog.mButtons["cancel"] = (text, handler); return this; }
			public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { mDialog.mButtons["neutral"] = (text, handler); return this; }
			public Builder SetPositiveButton(string text, IDialogInterfaceOnClickListener l) => SetPositiveButton(text, (s, e) => l?.OnClick(mDialog, -1));
			public Builder SetNegativeButton(string text, IDialogInterfaceOnClickListener l) => SetNegativeButton(text, (s, e) => l?.OnClick(mDialog, -2));
			public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { mDialog.mItems = items; mDialog.mItemHandler = handler; return this; }
			public Builder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler) { mDialog.mItems = items; mDialog.mChecked = checkedItem; mDialog.mItemHandler = handler; mDialog.mSingleChoice = true; return this; }
			public Builder SetOnDismissListener(IDialogInterfaceOnDismissListener l) { mDialog.SetOnDismissListener(l); return this; }
			public Builder SetOnCancelListener(IDialogInterfaceOnCancelListener l) { mDialog.SetOnCancelListener(l); return this; }
			public AlertDialog Create() => mDialog;
			public AlertDialog Show() { mDialog.Show(); return mDialog; }
		}
	}

	public partial class ProgressDialog : AlertDialog
	{
		public ProgressDialog(Context context) : base(context) { }
		public ProgressDialog(Context context, int theme) : base(context) { }
		public ProgressDialogStyle ProgressStyle;
		public bool Indeterminate;
		public int Progress, Max;
		public void SetProgressStyle(ProgressDialogStyle style) => ProgressStyle = style;
		public void SetIndeterminate(bool b) => Indeterminate = b;
		public void SetProgress(int value) => Progress = value;
		public static ProgressDialog Show(Context context, string title, string message, bool indeterminate = true, bool cancelable = false)
		{ var d = new ProgressDialog(context) { TitleText = title, MessageText = message, Cancelable = cancelable }; d.Show(); return d; }
	}
	public enum ProgressDialogStyle { Spinner = 0, Horizontal = 1 }

	public partial class DatePickerDialog : AlertDialog
	{
		public DateTime Date;
		readonly EventHandler<DateSetEventArgs> mHandler;
		public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> handler, int year, int month, int day) : base(context)
		{ mHandler = handler; Date = new DateTime(year, month + 1, day); mButtons["ok"] = ("확인", (s, e) => mHandler?.Invoke(this, new DateSetEventArgs(Date))); mButtons["cancel"] = ("취소", null); }
		public DatePicker DatePicker => new DatePicker(Context);
		public void UpdateDate(int year, int month, int day) => Date = new DateTime(year, month + 1, day);
		public override void Describe(StringBuilder sb, int depth) { sb.AppendLine(new string(' ', depth * 2) + "date: " + Date.ToString("yyyy-MM-dd")); base.Describe(sb, depth); }
		/// <summary>The phone's `dialog yyyy-MM-dd`: turns the picker to that date and presses its ok button.</summary>
		public override bool PressText(string text)
		{
			if (!DateTime.TryParseExact(text, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var d)) return base.PressText(text);
			Date = d;
			return Press("ok");
		}
		public partial class DateSetEventArgs : EventArgs { public DateTime Date { get; } public int Year => Date.Year; public int Month => Date.Month - 1; public int DayOfMonth => Date.Day; public DateSetEventArgs(DateTime d) { Date = d; } }
	}
	public partial class TimePickerDialog : AlertDialog
	{
		public int Hour, Minute;
		readonly EventHandler<TimeSetEventArgs> mHandler;
		public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> handler, int hour, int minute, bool is24) : base(context)
		{ mHandler = handler; Hour = hour; Minute = minute; mButtons["ok"] = ("확인", (s, e) => mHandler?.Invoke(this, new TimeSetEventArgs(Hour, Minute))); mButtons["cancel"] = ("취소", null); }
		public TimePickerDialog(Context context, int theme, EventHandler<TimeSetEventArgs> handler, int hour, int minute, bool is24) : this(context, handler, hour, minute, is24) { }
		public void UpdateTime(int hour, int minute) { Hour = hour; Minute = minute; }
		public override void Describe(StringBuilder sb, int depth) { sb.AppendLine(new string(' ', depth * 2) + $"time: {Hour:00}:{Minute:00}"); base.Describe(sb, depth); }
		public partial class TimeSetEventArgs : EventArgs { public int HourOfDay { get; } public int Minute { get; } public TimeSetEventArgs(int h, int m) { HourOfDay = h; Minute = m; } }
	}

	public partial class ActivityManager : Java.Lang.Object
	{
		/// <summary>
		/// Always one process, named Device.PackageName and marked Foreground, whatever the app's
		/// real state.
		/// </summary>
		public IList<RunningAppProcessInfo> RunningAppProcesses => new List<RunningAppProcessInfo> { new RunningAppProcessInfo() };
		/// <summary>
		/// The max argument is ignored, so the list holds one entry per activity in
		/// Device.Activities, however many there are. Each entry's TopActivity is that activity
		/// itself.
		/// </summary>
		public IList<RunningTaskInfo> GetRunningTasks(int max) => Device.Activities.Select(a => new RunningTaskInfo { TopActivity = new ComponentName(a, a.GetType()) }).ToList();
		public partial class RunningAppProcessInfo : Java.Lang.Object { public string ProcessName = Device.PackageName; public Importance Importance = Importance.Foreground; }
		public partial class RunningTaskInfo : Java.Lang.Object { public ComponentName TopActivity; public ComponentName BaseActivity => TopActivity; }
	}
	public enum Importance { Foreground = 100, Background = 400 }

	public partial class PendingIntent : Java.Lang.Object
	{
		public Intent Intent; public int RequestCode; public bool Broadcast;
		public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent { Intent = new Intent(intent), RequestCode = requestCode };
		public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent { Intent = new Intent(intent), RequestCode = requestCode, Broadcast = true };
		/// <summary>
		/// Gives a PendingIntent with Broadcast set to true, the same as GetBroadcast. On Android
		/// the result would start a service.
		/// </summary>
		public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => GetBroadcast(context, requestCode, intent, flags);
		/// <summary>
		/// Only logs the intent. Android would start the activity or deliver the broadcast.
		/// </summary>
		public void Send() => Device.Log("pending intent: " + Intent);
	}
	[Flags] public enum PendingIntentFlags { OneShot = 0x40000000, NoCreate = 0x20000000, CancelCurrent = 0x10000000, UpdateCurrent = 0x8000000, Immutable = 0x4000000, Mutable = 0x2000000 }

	public partial class Notification : Java.Lang.Object { public string Title, Text; public NotificationFlags Flags; }
	[Flags] public enum NotificationFlags { AutoCancel = 16, OngoingEvent = 2, NoClear = 32 }
	public partial class NotificationChannel : Java.Lang.Object
	{
		public string Id, Name; public string Description { get; set; }
		/// <summary>
		/// The importance argument is dropped. Light, vibration, sound and badge settings on the
		/// channel also have no effect in this stub.
		/// </summary>
		public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; }
		public void EnableLights(bool b) { } public void EnableVibration(bool b) { } public void SetVibrationPattern(long[] p) { }
		public void SetSound(Android.Net.Uri uri, Android.Media.AudioAttributes a) { }
		public int LightColor { get; set; } public NotificationVisibility LockscreenVisibility { get; set; }
		public void SetShowBadge(bool b) { }
	}
	public enum NotificationImportance { None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }
	public enum NotificationVisibility { Private = 0, Public = 1, Secret = -1 }
	public enum NotificationPriority { Default = 0, High = 1, Low = -1, Max = 2, Min = -2 }
	public partial class NotificationManager : Java.Lang.Object
	{
		public const string ActionNotificationPolicyAccessGrantedChanged = "android.app.action.NOTIFICATION_POLICY_ACCESS_GRANTED_CHANGED";
		public void CreateNotificationChannel(NotificationChannel channel) { }
		/// <summary>
		/// Only logs the title and text, and shows nothing. Cancel and CancelAll do nothing, so
		/// nothing gets cleared.
		/// </summary>
		public void Notify(int id, Notification n) => Device.Log("notification: " + n.Title + " " + n.Text);
		public void Cancel(int id) { }
		public void CancelAll() { }
	}
	public partial class AlarmManager : Java.Lang.Object { }
}

namespace Android.Content.PM
{
	public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }
}

namespace Android.Util
{
	public partial class AndroidRuntimeException : Java.Lang.RuntimeException { public AndroidRuntimeException(string message) : base(message) { } }
	public partial class SuperNotCalledException : AndroidRuntimeException { public SuperNotCalledException(string message) : base(message) { } }
}
