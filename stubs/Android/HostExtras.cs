// Stand-in for the host (Mono.Android): Android.Text spans, Android.Runtime attributes and members the core lacks; only what the app calls.
using System;
using System.Collections.Generic;
using System.Text;
using Android.Host;

namespace Android.Text
{
	[Flags] public enum SpanTypes { ExclusiveExclusive = 33, ExclusiveInclusive = 34, InclusiveExclusive = 17, InclusiveInclusive = 18 }

	/// <summary>Text with style spans; the phone shows the text.</summary>
	public partial class SpannableStringBuilder : Java.Lang.Object, Java.Lang.ICharSequence, IEditable
	{
		readonly StringBuilder mText = new StringBuilder();
		public readonly List<(Java.Lang.Object what, int start, int end, SpanTypes flags)> Spans = new List<(Java.Lang.Object, int, int, SpanTypes)>();
		public SpannableStringBuilder() { }
		public SpannableStringBuilder(string text) { mText.Append(text); }
		public SpannableStringBuilder Append(string text) { mText.Append(text); return this; }
		public SpannableStringBuilder Append(Java.Lang.ICharSequence text) { mText.Append(text?.ToString()); return this; }
		public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
		{
			if (start < 0 || end > mText.Length || start > end) throw new Java.Lang.IndexOutOfBoundsException("setSpan (" + start + " ... " + end + ") ends beyond length " + mText.Length);
			Spans.Add((what, start, end, flags));
		}
		public int Length() => mText.Length;
		public char CharAt(int index) => mText[index];
		public IEnumerator<char> GetEnumerator() => mText.ToString().GetEnumerator();
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
		public override string ToString() => mText.ToString();
	}
}

namespace Android.Text.Style
{
	public abstract partial class CharacterStyle : Java.Lang.Object { }
	public partial class ForegroundColorSpan : CharacterStyle
	{
		public int ForegroundColor { get; }
		public ForegroundColorSpan(Android.Graphics.Color color) { ForegroundColor = color; }
	}
	public partial class StyleSpan : CharacterStyle
	{
		public Android.Graphics.TypefaceStyle Style { get; }
		public StyleSpan(Android.Graphics.TypefaceStyle style) { Style = style; }
	}
}

namespace Java.Lang
{
	public partial class IndexOutOfBoundsException : RuntimeException { public IndexOutOfBoundsException(string message) : base(message) { } }
}

namespace Android.Runtime
{
	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property | AttributeTargets.Field)]
	public partial class GeneratedEnumAttribute : Attribute { }
}

namespace Android.App
{
	public partial class Activity { public Application Application => (Application)Android.App.Application.Context; }
}

namespace Android.Widget
{
	public partial class ArrayAdapter { public virtual void Remove(Java.Lang.Object o) { if (mSource != null) mSource.Remove(o); else mItems.Remove(o); NotifyDataSetChanged(); } }
}

namespace Android.Net.Wifi
{
	public partial class WifiNetworkSuggestion : Java.Lang.Object { }
}

namespace Android.Widget
{
	public partial class ImageView { public void SetAlpha(int alpha) => Alpha = alpha / 255f; }
	public partial class TextView
	{
		public bool SelectAllOnFocus;
		public void SetSelectAllOnFocus(bool selectAll) => SelectAllOnFocus = selectAll;
		/// <summary>
		/// Unlike Android, where setWidth fixes the text view's own minimum and maximum width and
		/// leaves its layout params alone, this stub replaces the layout params with plain
		/// ViewGroup.LayoutParams, dropping margins or weight; with no params the height becomes -2
		/// (wrap content).
		/// </summary>
		public void SetWidth(int pixels) => LayoutParameters = new Android.Views.ViewGroup.LayoutParams(pixels, LayoutParameters?.Height ?? -2);
		/// <summary>
		/// As with SetWidth, this replaces the layout params instead of fixing the text height, and
		/// with no params the width becomes -1 (match parent).
		/// </summary>
		public void SetHeight(int pixels) => LayoutParameters = new Android.Views.ViewGroup.LayoutParams(LayoutParameters?.Width ?? -1, pixels);
	}
}

namespace Android.Views
{
	public partial class View { public GravityFlags ForegroundGravity { get; set; } public void SetForegroundGravity(GravityFlags gravity) => ForegroundGravity = gravity; }
}

namespace Android.App
{
	public partial class Dialog { public void Create() { } }
	public partial class AlertDialog
	{
		public partial class Builder : Java.Lang.Object
		{
			/// <summary>
			/// The adapter's items are copied as strings here, so later changes to the adapter
			/// never reach the dialog, unlike Android, which keeps the adapter itself.
			/// </summary>
			public Builder SetSingleChoiceItems(Android.Widget.IListAdapter adapter, int checkedItem, EventHandler<Android.Content.DialogClickEventArgs> handler)
			{
				var items = new string[adapter.Count];
				for (int i = 0; i < items.Length; i++) items[i] = adapter.GetItem(i)?.ToString();
				return SetSingleChoiceItems(items, checkedItem, handler);
			}
			public Builder SetSingleChoiceItems(Android.Widget.IListAdapter adapter, int checkedItem, Android.Content.IDialogInterfaceOnClickListener listener) => SetSingleChoiceItems(adapter, checkedItem, (s, e) => listener?.OnClick(mDialog, e.Which));
		}
	}
	public abstract partial class Service : Android.Content.ContextWrapper { public abstract Android.OS.IBinder OnBind(Android.Content.Intent intent); }
	public partial class PendingIntent { public bool Cancelled; public void Cancel() => Cancelled = true; }
	public partial class AlarmManager { public void Cancel(PendingIntent operation) { if (operation != null) operation.Cancelled = true; } }
	public partial class NotificationManager { public void DeleteNotificationChannel(string channelId) { } }
	public partial class ActivityManager { public partial class RunningAppProcessInfo { public string[] PkgList => new[] { Device.PackageName }; } }
}

namespace Android.Content
{
	public partial class Context { public virtual void StartActivity(Intent intent, Android.OS.Bundle options) => StartActivity(intent); }
	public partial class ComponentName { public string PackageName => Device.PackageName; }
}

namespace Android.OS
{
	/// <summary>Battery optimisation: the phone setting PHONE_IGNORE_BATTERY_OPT (default true: the app is exempt).</summary>
	public partial class PowerManager { public bool IsIgnoringBatteryOptimizations(string packageName) => Device.Setting("IGNORE_BATTERY_OPT", "true") == "true"; }
}

namespace Android.Media
{
	public enum Stream { VoiceCall = 0, System = 1, Ring = 2, Music = 3, Alarm = 4, Notification = 5 }
	public partial class AudioAttributes { public partial class Builder { public Builder SetLegacyStreamType(Stream streamType) => this; } }
}

namespace Android.Net.Wifi
{
	public enum AuthAlgorithmType { Open = 0, Shared = 1, Leap = 2 }
	public enum ProtocolType { Wpa = 0, Rsn = 1 }
	public enum KeyManagementType { None = 0, WpaPsk = 1, WpaEap = 2, Ieee8021x = 3 }
	public enum PairwiseCipherType { None = 0, Tkip = 1, Ccmp = 2 }
	public enum GroupCipherType { Wep40 = 0, Wep104 = 1, Tkip = 2, Ccmp = 3 }
	public enum WifiStatus { Current = 0, Disabled = 1, Enabled = 2 }
	public partial class WifiConfiguration
	{
		public Java.Util.BitSet AllowedAuthAlgorithms = new Java.Util.BitSet(), AllowedProtocols = new Java.Util.BitSet(), AllowedKeyManagement = new Java.Util.BitSet(),
			AllowedPairwiseCiphers = new Java.Util.BitSet(), AllowedGroupCiphers = new Java.Util.BitSet();
		public WifiStatus StatusField;
		public int Priority;
	}
}

namespace Java.Util
{
	public partial class BitSet : Java.Lang.Object
	{
		readonly HashSet<int> mBits = new HashSet<int>();
		public void Set(int index) => mBits.Add(index);
		public bool Get(int index) => mBits.Contains(index);
	}
}

namespace Java.Lang
{
	public partial class Object
	{
		public static implicit operator Object(int[] value) => value == null ? null : new Android.Runtime.JavaArray<int>(value);
		public static explicit operator int[](Object value) => (value as Android.Runtime.JavaArray<int>)?.Items;
	}
}

namespace Android.Runtime
{
	public partial class JavaArray<T> : Java.Lang.Object { public readonly T[] Items; public JavaArray(T[] items) { Items = items; } public override string ToString() => string.Join(",", Items); }
}
