// Stand-in for the host (AndroidX): SwipeRefreshLayout, CardView, AppCompat (activity, AlertDialog, PopupMenu) and Core (compat helpers, notifications).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Host;
using Android.Util;
using Android.Views;

namespace AndroidX.SwipeRefreshLayout.Widget
{
	/// <summary>The phone's `pull ID` calls PerformRefresh: the spinner shows (Refreshing) and Refresh is raised.</summary>
	public partial class SwipeRefreshLayout : ViewGroup
	{
		public SwipeRefreshLayout(Context context) : base(context) { }
		public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context) { }
		public event EventHandler Refresh;
		public bool Refreshing { get; set; }
		/// <summary>Pull to refresh: refused while disabled or already refreshing, as the gesture is.</summary>
		public bool PerformRefresh()
		{
			if (!Enabled || Refreshing) { Device.Log(Enabled ? "(already refreshing)" : "(refresh is off)"); return false; }
			Refreshing = true;
			Refresh?.Invoke(this, EventArgs.Empty);
			return true;
		}
		public override bool HasClickHandler => Refresh != null || base.HasClickHandler;
		public override string State() => Refreshing ? "refreshing" : "";
	}
}

namespace AndroidX.CardView.Widget
{
	public partial class CardView : Android.Widget.FrameLayout { public CardView(Context context) : base(context) { } public CardView(Context context, IAttributeSet attrs) : base(context) { } }
}

namespace AndroidX.Core.Util
{
	public partial class Pair : Java.Lang.Object { public Java.Lang.Object First, Second; public Pair(Java.Lang.Object first, Java.Lang.Object second) { First = first; Second = second; } }
}

namespace AndroidX.Core.Content
{
	public partial class ContextCompat : Java.Lang.Object
	{
		public static int GetColor(Context context, int id) => Android.Graphics.Color.ResourceColor(id).ToArgb();
		public static Android.Graphics.Drawables.Drawable GetDrawable(Context context, int id) => new Android.Graphics.Drawables.Drawable { ResourceId = id };
		/// <summary>
		/// This stub always reports Granted, while the real ContextCompat.CheckSelfPermission
		/// returns Granted or Denied depending on what the user has allowed.
		/// </summary>
		public static Android.Content.PM.Permission CheckSelfPermission(Context context, string permission) => Android.Content.PM.Permission.Granted;
	}
}

namespace AndroidX.Core.App
{
	public partial class ActivityCompat : global::AndroidX.Core.Content.ContextCompat
	{
		public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);
	}

	/// <summary>Builds an Android.App.Notification, which the phone shows.</summary>
	public partial class NotificationCompat : Java.Lang.Object
	{
		public const int VisibilityPublic = 1, VisibilityPrivate = 0, VisibilitySecret = -1;
		public partial class Builder : Java.Lang.Object
		{
			internal string mTitle, mText, mBigText;
			bool mAutoCancel;
			public Builder(Context context, string channelId) { }
			public Builder SetContentTitle(string title) { mTitle = title; return this; }
			public Builder SetContentText(string text) { mText = text; return this; }
			public Builder SetTicker(string text) => this;
			public Builder SetSmallIcon(int icon) => this;
			public Builder SetAutoCancel(bool autoCancel) { mAutoCancel = autoCancel; return this; }
			/// <summary>
			/// This stub drops the content intent, so tapping a notification built here opens
			/// nothing; the real builder stores the intent on the notification.
			/// </summary>
			public Builder SetContentIntent(Android.App.PendingIntent intent) => this;
			public Builder SetStyle(Style style) { style?.SetBuilder(this); return this; }
			public Builder SetVisibility(int visibility) => this;
			public Builder SetGroup(string group) => this;
			public Builder SetGroupSummary(bool summary) => this;
			public Builder SetSound(Android.Net.Uri sound) => this;
			public Builder SetVibrate(long[] pattern) => this;
			/// <summary>
			/// When the content text is empty, this stub puts the big text into the notification's
			/// single Text. The real notification keeps the big text apart and shows it only in the
			/// expanded view.
			/// </summary>
			public Android.App.Notification Build() => new Android.App.Notification { Title = mTitle, Text = string.IsNullOrEmpty(mText) ? mBigText : mText, Flags = mAutoCancel ? Android.App.NotificationFlags.AutoCancel : 0 };
		}
		public abstract partial class Style : Java.Lang.Object
		{
			protected Builder mBuilder;
			public void SetBuilder(Builder builder) { if (mBuilder != builder) { mBuilder = builder; builder?.SetStyle(this); } }
		}
		public partial class BigTextStyle : Style
		{
			public BigTextStyle(Builder builder) { SetBuilder(builder); }
			public BigTextStyle BigText(string text) { if (mBuilder != null) mBuilder.mBigText = text; return this; }
			public BigTextStyle SetBigContentTitle(string title) => this;
			public BigTextStyle SetSummaryText(string text) => this;
		}
		public partial class BigPictureStyle : Style
		{
			public BigPictureStyle(Builder builder) { SetBuilder(builder); }
			public BigPictureStyle BigPicture(Android.Graphics.Bitmap picture) => this;
			public BigPictureStyle SetBigContentTitle(string title) => this;
			public BigPictureStyle SetSummaryText(string text) => this;
		}
	}

	public partial class NotificationManagerCompat : Java.Lang.Object
	{
		readonly Context mContext;
		NotificationManagerCompat(Context context) { mContext = context; }
		public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat(context);
		public void Notify(int id, Android.App.Notification notification) => ((mContext?.GetSystemService(Context.NotificationService) as Android.App.NotificationManager) ?? new Android.App.NotificationManager()).Notify(id, notification);
	}
}

namespace AndroidX.AppCompat.Content.Res
{
	public partial class AppCompatResources : Java.Lang.Object { public static Android.Graphics.Drawables.Drawable GetDrawable(Context context, int resId) => global::AndroidX.Core.Content.ContextCompat.GetDrawable(context, resId); }
}

namespace AndroidX.AppCompat.App
{
	public partial class AppCompatActivity : global::AndroidX.Fragment.App.FragmentActivity { }

	/// <summary>AppCompat's AlertDialog is the host's dialog, so the phone presses its buttons the same way.</summary>
	public partial class AlertDialog : Android.App.AlertDialog
	{
		public AlertDialog(Context context) : base(context) { }
		public new partial class Builder : Android.App.AlertDialog.Builder, IDisposable { public Builder(Context context) : base(context) { } public void Dispose() { } }
	}
}

namespace AndroidX.AppCompat.Widget
{
	/// <summary>AppCompat's PopupMenu is the host's, shown and picked the same way.</summary>
	public partial class PopupMenu : Android.Widget.PopupMenu
	{
		IOnMenuItemClickListener mListener;
		public PopupMenu(Context context, View anchor) : base(context, anchor) { MenuItemClick += (s, e) => { if (mListener != null) e.Handled = mListener.OnMenuItemClick(e.Item); }; }
		/// <summary>
		/// This stub ignores the gravity argument; the real PopupMenu uses it to align the popup
		/// against its anchor.
		/// </summary>
		public PopupMenu(Context context, View anchor, GravityFlags gravity) : this(context, anchor) { }
		public void SetOnMenuItemClickListener(IOnMenuItemClickListener listener) => mListener = listener;
		public interface IOnMenuItemClickListener { bool OnMenuItemClick(IMenuItem item); }
	}
}
