// Stand-in for the host's Android.Views: the view tree, built from the app's layout XML at run time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Android.Content;
using Android.Host;
using Android.Util;

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
	[Flags] public enum GravityFlags { NoGravity = 0, Left = 3, Right = 5, Top = 48, Bottom = 80, Center = 17, CenterHorizontal = 1, CenterVertical = 16, Start = 8388611, End = 8388613, FillHorizontal = 7, FillVertical = 112, Fill = 119 }
	[Flags] public enum SoftInput { AdjustPan = 32, AdjustResize = 16, StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4, StateAlwaysVisible = 5, AdjustNothing = 48, AdjustUnspecified = 0 }
	[Flags] public enum WindowManagerFlags { Fullscreen = 1024, KeepScreenOn = 128, NotTouchable = 16, DrawsSystemBarBackgrounds = unchecked((int)0x80000000), TranslucentStatus = 0x4000000, ShowWhenLocked = 0x80000, TurnScreenOn = 0x200000, DismissKeyguard = 0x400000, Secure = 8192, DimBehind = 2 }
	public enum WindowFeatures { NoTitle = 1 }
	public enum Keycode { Back = 4, Enter = 66, Home = 3, Menu = 82 }
	public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, Outside = 4, PointerDown = 5, PointerUp = 6, Mask = 255 }
	public enum DragAction { Started = 1, Location = 2, Drop = 3, Ended = 4, Entered = 5, Exited = 6 }
	public enum LayoutDirection { Ltr = 0, Rtl = 1 }
	public partial class KeyEvent : Java.Lang.Object { public KeyEventActions Action; public Keycode KeyCode; }
	public enum KeyEventActions { Down = 0, Up = 1 }
	public partial class MotionEvent : Java.Lang.Object
	{
		public MotionEventActions Action { get; set; }
		public MotionEventActions ActionMasked => Action;
		public float RawX, RawY; public float GetX() => RawX; public float GetY() => RawY; public float X => RawX; public float Y => RawY;
		public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) => new MotionEvent { Action = action, RawX = x, RawY = y };
	}
	public interface IWindowManager { Display DefaultDisplay { get; } }
	internal class WindowManagerImpl : Java.Lang.Object, IWindowManager { public Display DefaultDisplay => new Display(); }
	public partial class Display : Java.Lang.Object
	{
		/// <summary>
		/// The metrics are fixed at 1080 by 2340 pixels with density 3, whatever the host screen.
		/// </summary>
		public void GetMetrics(DisplayMetrics m) { m.WidthPixels = 1080; m.HeightPixels = 2340; m.Density = 3; m.DensityDpi = DisplayMetricsDensity.Xxhigh; }
		public void GetRealMetrics(DisplayMetrics m) => GetMetrics(m);
		public void GetSize(Android.Graphics.Point p) { p.X = 1080; p.Y = 2340; }
		public int Width => 1080; public int Height => 2340;
	}
	public partial class WindowManagerLayoutParams : ViewGroup.LayoutParams { public WindowManagerLayoutParams() : base(-1, -1) { } public float ScreenBrightness; public float DimAmount; public GravityFlags Gravity; public WindowManagerFlags Flags; public int X, Y; }

	public partial class View : Java.Lang.Object
	{
		public const int NoId = -1;
		public Context Context { get; }
		public int Id { get; set; } = NoId;
		public string XmlTag;
		public ViewGroup ParentView;
		public IViewParent Parent => ParentView;
		public virtual ViewStates Visibility { get; set; }
		public bool Enabled { get; set; } = true;
		public bool Clickable { get; set; } = true;
		public bool LongClickable { get; set; } = true;
		public bool Focusable { get; set; } = true;
		public bool FocusableInTouchMode { get; set; } = true;
		public bool Selected { get; set; }
		public bool Activated { get; set; }
		public bool Pressed { get; set; }
		/// <summary>
		/// Focus is never held, and RequestFocus and ClearFocus below change nothing.
		/// </summary>
		public bool IsFocused => false;
		public bool HasFocus => false;
		public Java.Lang.Object Tag { get; set; }
		readonly Dictionary<int, Java.Lang.Object> mTags = new Dictionary<int, Java.Lang.Object>();
		public float Alpha { get; set; } = 1;
		public float Rotation { get; set; }
		public float ScaleX { get; set; } = 1;
		public float ScaleY { get; set; } = 1;
		public float TranslationX { get; set; }
		public float TranslationY { get; set; }
		public float Elevation { get; set; }
		public float GetX() => 0; public float GetY() => 0;
		/// <summary>
		/// Size and position are fixed, not measured: every view reports 1080 by 120 at 0,0, and
		/// Measure and Layout do nothing.
		/// </summary>
		public int Width => 1080; public int Height => 120; public int MeasuredWidth => Width; public int MeasuredHeight => Height;
		public int Left => 0; public int Top => 0; public int Right => Width; public int Bottom => Height;
		public int ScrollX { get; set; } public int ScrollY { get; set; }
		public int PaddingLeft, PaddingTop, PaddingRight, PaddingBottom;
		public int BackgroundColor;
		public int BackgroundResource;
		public Android.Graphics.Drawables.Drawable Background { get; set; }
		public ViewGroup.LayoutParams LayoutParameters { get; set; } = new ViewGroup.LayoutParams(-1, -2);
		public View RootView { get { View v = this; while (v.ParentView != null) v = v.ParentView; return v; } }
		public Android.Animation.ValueAnimator Animate_;
		public View(Context context) { Context = context; }
		public View(Context context, IAttributeSet attrs) : this(context) { }
		public View(Context context, IAttributeSet attrs, int defStyle) : this(context) { }
		/// <summary>
		/// This constructor leaves Context null.
		/// </summary>
		public View(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }

		public event EventHandler Click;
		public event EventHandler<LongClickEventArgs> LongClick;
		public event EventHandler<TouchEventArgs> Touch;
		public event EventHandler<FocusChangeEventArgs> FocusChange;
		public event EventHandler<KeyEventArgs> KeyPress;
		public event EventHandler<ScrollChangeEventArgs> ScrollChange;
		public event EventHandler<LayoutChangeEventArgs> LayoutChange;
		IOnClickListener mClickListener; IOnLongClickListener mLongClickListener; IOnTouchListener mTouchListener;
		public void SetOnClickListener(IOnClickListener l) => mClickListener = l;
		public void SetOnLongClickListener(IOnLongClickListener l) => mLongClickListener = l;
		public void SetOnTouchListener(IOnTouchListener l) => mTouchListener = l;
		public virtual bool HasClickHandler => Click != null || mClickListener != null || mLongClickListener != null || LongClick != null;

		/// <summary>
		/// Android's PerformClick only calls the click listener. This one returns false for a
		/// disabled view, and first sends a Down and then an Up event to the touch listener and the
		/// Touch handlers.
		/// </summary>
		public virtual bool PerformClick()
		{
			if (!Enabled) { Device.Log("(disabled)"); return false; }
			if (mTouchListener != null) { mTouchListener.OnTouch(this, new MotionEvent { Action = MotionEventActions.Down }); mTouchListener.OnTouch(this, new MotionEvent { Action = MotionEventActions.Up }); }
			if (Touch != null) { Touch(this, new TouchEventArgs(true, new MotionEvent { Action = MotionEventActions.Down })); Touch(this, new TouchEventArgs(true, new MotionEvent { Action = MotionEventActions.Up })); }
			mClickListener?.OnClick(this);
			Click?.Invoke(this, EventArgs.Empty);
			return true;
		}
		/// <summary>
		/// This returns true for an enabled view even when no handler is set. Android returns
		/// whether a listener handled the long click.
		/// </summary>
		public virtual bool PerformLongClick()
		{
			if (!Enabled) return false;
			mLongClickListener?.OnLongClick(this);
			LongClick?.Invoke(this, new LongClickEventArgs(true));
			return true;
		}
		public bool CallOnClick() => PerformClick();

		public View FindViewById(int id) => Find(id);
		public T FindViewById<T>(int id) where T : View => (T)Find(id);
		public View FindViewWithTag(Java.Lang.Object tag) => Walk().FirstOrDefault(v => Equals(v.Tag, tag));
		/// <summary>
		/// Views without an id carry NoId, so a lookup of NoId returns the first such view. Android
		/// returns null for NoId.
		/// </summary>
		internal virtual View Find(int id) => Id == id ? this : null;
		public virtual IEnumerable<View> Walk() { yield return this; }
		/// <summary>The children that are on the screen (a pager shows only its current page).</summary>
		public virtual IEnumerable<View> Shown() { yield break; }
		/// <summary>The shown view with this id, searched through the shown views only.</summary>
		public View FindShown(int id)
		{
			if (Visibility != ViewStates.Visible) return null;
			if (Id == id) return this;
			foreach (var c in Shown()) { var v = c.FindShown(id); if (v != null) return v; }
			return null;
		}
		/// <summary>Whether the view is on the screen: it and every view above it visible, and reached through the shown children (a pager's current page).</summary>
		public bool IsShown => RootView.ShownTree().Contains(this);
		IEnumerable<View> ShownTree() { if (Visibility != ViewStates.Visible) yield break; yield return this; foreach (var c in Shown()) foreach (var v in c.ShownTree()) yield return v; }
		public Java.Lang.Object GetTag(int key) => mTags.TryGetValue(key, out var v) ? v : null;
		public void SetTag(int key, Java.Lang.Object value) => mTags[key] = value;

		public void SetBackgroundColor(Android.Graphics.Color color) => BackgroundColor = color.ToArgb();
		public void SetBackgroundResource(int id) => BackgroundResource = id;
		public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable d) => Background = d;
		public Android.Content.Res.ColorStateList BackgroundTintList { get; set; }
		public void SetPadding(int l, int t, int r, int b) { PaddingLeft = l; PaddingTop = t; PaddingRight = r; PaddingBottom = b; }
		public void SetMinimumHeight(int h) { } public void SetMinimumWidth(int w) { }
		public bool RequestFocus() => true;
		public void ClearFocus() { }
		public void Invalidate() { } public void RequestLayout() { } public void RefreshDrawableState() { }
		public bool Post(Action action) { Device.Post(action); return true; }
		public bool PostDelayed(Action action, long ms) { Device.PostDelayed(action, ms); return true; }
		public void StartAnimation(Android.Views.Animations.Animation a) { }
		public void ClearAnimation() { }
		public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);
		public void Measure(int w, int h) { }
		public void Layout(int l, int t, int r, int b) { }
		/// <summary>
		/// The array is left as given; no position is written into it.
		/// </summary>
		public void GetLocationOnScreen(int[] loc) { }
		public void GetLocationInWindow(int[] loc) { }
		public void SetLayerType(LayerType t, Android.Graphics.Paint p) { }
		public void SetOnDragListener(IOnDragListener l) { }
		public bool StartDrag(Android.Content.ClipData d, DragShadowBuilder b, Java.Lang.Object state, int flags) => false;
		public void PerformHapticFeedback(FeedbackConstants c) { }
		public void BringToFront() { }
		public void ScrollTo(int x, int y) { ScrollX = x; ScrollY = y; }
		public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
		public void SetClipToOutline(bool b) { }
		public Android.Graphics.Bitmap DrawingCache => null;
		public bool DrawingCacheEnabled { get; set; }
		public virtual bool OnTouchEvent(MotionEvent e) => false;
		/// <summary>
		/// This goes straight to OnTouchEvent, skipping the touch listener and Touch handlers that
		/// Android offers the event to first.
		/// </summary>
		public virtual bool DispatchTouchEvent(MotionEvent e) => OnTouchEvent(e);

		/// <summary>This view as screen text: its id, its type and its state.</summary>
		public virtual string State() => "";
		public string IdName => Id == NoId ? null : Device.ResourceName("Id", Id);
		public virtual void Describe(StringBuilder sb, int depth)
		{
			if (Visibility != ViewStates.Visible) return;
			var state = State();
			var id = IdName;
			if (id == null && string.IsNullOrEmpty(state)) return;
			sb.Append(new string(' ', depth * 2)).Append(id ?? "-").Append(' ').Append(GetType().Name);
			if (!Enabled) sb.Append(" (disabled)");
			if (!string.IsNullOrEmpty(state)) sb.Append(": ").Append(state);
			sb.AppendLine();
		}

		public interface IOnClickListener { void OnClick(View v); }
		public interface IOnLongClickListener { bool OnLongClick(View v); }
		public interface IOnTouchListener { bool OnTouch(View v, MotionEvent e); }
		public interface IOnDragListener { bool OnDrag(View v, DragEvent e); }
		public interface IOnFocusChangeListener { void OnFocusChange(View v, bool hasFocus); }
		public interface IOnKeyListener { bool OnKey(View v, Keycode keyCode, KeyEvent e); }
		public partial class DragShadowBuilder : Java.Lang.Object { public DragShadowBuilder(View v) { } }
		public partial class LongClickEventArgs : EventArgs { public bool Handled { get; set; } public LongClickEventArgs(bool handled) { Handled = handled; } }
		public partial class TouchEventArgs : EventArgs { public bool Handled { get; set; } public MotionEvent Event { get; } public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; } }
		public partial class FocusChangeEventArgs : EventArgs { public bool HasFocus { get; } public FocusChangeEventArgs(bool has) { HasFocus = has; } }
		public partial class KeyEventArgs : EventArgs { public bool Handled { get; set; } public Keycode KeyCode { get; } public KeyEvent Event { get; } public KeyEventArgs(bool handled, Keycode k, KeyEvent e) { Handled = handled; KeyCode = k; Event = e; } }
		public partial class ScrollChangeEventArgs : EventArgs { public int ScrollX, ScrollY, OldScrollX, OldScrollY; }
		public partial class LayoutChangeEventArgs : EventArgs { }
		public static partial class MeasureSpec { public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => size; }
	}
	public enum MeasureSpecMode { Unspecified = 0, Exactly = 0x40000000, AtMost = int.MinValue }
	public enum LayerType { None = 0, Software = 1, Hardware = 2 }
	public enum FeedbackConstants { LongPress = 0, VirtualKey = 1, KeyboardTap = 3 }
	public partial class DragEvent : Java.Lang.Object { public DragAction Action; public Java.Lang.Object LocalState; }
	public interface IViewParent { void RequestDisallowInterceptTouchEvent(bool disallow); }
	public partial class ViewPropertyAnimator : Java.Lang.Object
	{
		readonly View mView; public ViewPropertyAnimator(View v) { mView = v; }
		public ViewPropertyAnimator Alpha(float a) { mView.Alpha = a; return this; }
		public ViewPropertyAnimator Rotation(float r) { mView.Rotation = r; return this; }
		public ViewPropertyAnimator TranslationX(float x) { mView.TranslationX = x; return this; }
		public ViewPropertyAnimator TranslationY(float y) { mView.TranslationY = y; return this; }
		/// <summary>
		/// Alpha, Rotation and the translations take their end value at once, but scale values are
		/// dropped. Nothing is animated over time.
		/// </summary>
		public ViewPropertyAnimator ScaleX(float x) => this; public ViewPropertyAnimator ScaleY(float y) => this;
		public ViewPropertyAnimator SetDuration(long ms) => this;
		public ViewPropertyAnimator SetStartDelay(long ms) => this;
		/// <summary>
		/// The end action is posted right away, before Start is called and regardless of duration.
		/// </summary>
		public ViewPropertyAnimator WithEndAction(Java.Lang.IRunnable r) { Device.Post(r.Run); return this; }
		public void Start() { }
	}

	public partial class ViewGroup : View, IViewParent
	{
		protected readonly List<View> mChildren = new List<View>();
		public ViewGroup(Context context) : base(context) { }
		public ViewGroup(Context context, IAttributeSet attrs) : base(context) { }
		public int ChildCount => mChildren.Count;
		public View GetChildAt(int index) => index >= 0 && index < mChildren.Count ? mChildren[index] : null;
		public int IndexOfChild(View v) => mChildren.IndexOf(v);
		public virtual void AddView(View child) => AddView(child, -1);
		public virtual void AddView(View child, int index)
		{
			// A null child is ignored, and a child that already has a parent is moved here.
			// Android throws in both cases.
			if (child == null) return;
			child.ParentView?.RemoveView(child);
			child.ParentView = this;
			if (index < 0 || index > mChildren.Count) mChildren.Add(child); else mChildren.Insert(index, child);
		}
		public void AddView(View child, LayoutParams p) { child.LayoutParameters = p; AddView(child); }
		public void AddView(View child, int index, LayoutParams p) { child.LayoutParameters = p; AddView(child, index); }
		/// <summary>
		/// The width and height are ignored, so the child keeps its current layout parameters.
		/// </summary>
		public void AddView(View child, int w, int h) => AddView(child);
		public virtual void RemoveView(View child) { if (mChildren.Remove(child)) child.ParentView = null; }
		public void RemoveViewAt(int index) => RemoveView(GetChildAt(index));
		public virtual void RemoveAllViews() { foreach (var c in mChildren.ToList()) RemoveView(c); }
		public void RemoveAllViewsInLayout() => RemoveAllViews();
		public void RequestDisallowInterceptTouchEvent(bool disallow) { }
		public virtual bool OnInterceptTouchEvent(MotionEvent e) => false;
		public bool ClipChildren { get; set; }
		public DescendantFocusability DescendantFocusability { get; set; }
		internal override View Find(int id)
		{
			if (Id == id) return this;
			foreach (var c in mChildren) { var v = c.Find(id); if (v != null) return v; }
			return null;
		}
		public override IEnumerable<View> Walk() { yield return this; foreach (var c in mChildren) foreach (var v in c.Walk()) yield return v; }
		public override IEnumerable<View> Shown() => mChildren.ToList();
		public override void Describe(StringBuilder sb, int depth)
		{
			if (Visibility != ViewStates.Visible) return;
			var id = IdName; var state = State();
			bool shown = id != null && (XmlTag == null || HasClickHandler || !string.IsNullOrEmpty(state) || ParentView == null);
			if (shown) { sb.Append(new string(' ', depth * 2)).Append(id).Append(' ').Append(GetType().Name); if (!string.IsNullOrEmpty(state)) sb.Append(": ").Append(state); sb.AppendLine(); }
			foreach (var c in mChildren) c.Describe(sb, shown ? depth + 1 : depth);
		}

		public partial class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1, FillParent = -1, WrapContent = -2;
			public int Width, Height;
			public LayoutParams(int width, int height) { Width = width; Height = height; }
			public LayoutParams(LayoutParams source) { Width = source.Width; Height = source.Height; }
		}
		public partial class MarginLayoutParams : LayoutParams
		{
			public int LeftMargin, TopMargin, RightMargin, BottomMargin, MarginStart, MarginEnd;
			public MarginLayoutParams(int w, int h) : base(w, h) { }
			public MarginLayoutParams(LayoutParams source) : base(source) { }
			public void SetMargins(int l, int t, int r, int b) { LeftMargin = l; TopMargin = t; RightMargin = r; BottomMargin = b; }
		}
	}
	public enum DescendantFocusability { BeforeDescendants = 0x20000, AfterDescendants = 0x40000, BlockDescendants = 0x60000 }

	/// <summary>Builds views from src/Resources/layout/NAME.xml; element names are the Android class names.</summary>
	public partial class LayoutInflater : Java.Lang.Object
	{
		static readonly XNamespace A = "http://schemas.android.com/apk/res/android";
		readonly Context mContext;
		public LayoutInflater(Context context) { mContext = context; }
		public static LayoutInflater From(Context context) => new LayoutInflater(context);
		public static LayoutInflater FromContext(Context context) => new LayoutInflater(context);
		public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);
		/// <summary>
		/// The layout is read from its XML file on disk at run time, not from compiled resources.
		/// </summary>
		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			var name = Device.ResourceName("Layout", resource) ?? throw new InvalidOperationException("no layout with id " + resource);
			var path = Path.Combine(Device.ResourceDir, "layout", name + ".xml");
			if (!File.Exists(path)) throw new FileNotFoundException("layout not found: " + path);
			var view = Build(XDocument.Load(path).Root);
			if (root != null && attachToRoot) { root.AddView(view); return root; }
			return view;
		}
		View Build(XElement e)
		{
			// A merge root is wrapped in a new FrameLayout instead of having its children added to
			// root. An include becomes a FrameLayout of its own child elements, and the layout it
			// names is not loaded.
			if (e.Name.LocalName == "merge" || e.Name.LocalName == "include") { var g = new Android.Widget.FrameLayout(mContext); AddChildren(g, e); return g; }
			// An element with no matching view class becomes a FrameLayout, whereas Android throws
			// an InflateException.
			var type = ViewType(e.Name.LocalName) ?? typeof(Android.Widget.FrameLayout);
			View v;
			try { v = (View)Activator.CreateInstance(type, mContext, null); }
			catch (MissingMethodException) { v = (View)Activator.CreateInstance(type, mContext); }
			v.XmlTag = e.Name.LocalName;
			var id = (string)e.Attribute(A + "id");
			if (id != null) v.Id = Device.ResourceId("Id", id.Substring(id.IndexOf('/') + 1));
			var text = (string)e.Attribute(A + "text");
			// Only id, text, hint, checked and visibility are read, and other attributes are
			// ignored. Text is taken literally, so a @string reference shows as written.
			if (text != null && v is Android.Widget.TextView tv) tv.Text = text;
			var hint = (string)e.Attribute(A + "hint");
			if (hint != null && v is Android.Widget.TextView th) th.Hint = hint;
			var vis = (string)e.Attribute(A + "visibility");
			if ((string)e.Attribute(A + "checked") == "true" && v is Android.Widget.CompoundButton cb) cb.Checked = true;
			if (vis != null) v.Visibility = vis == "gone" ? ViewStates.Gone : vis == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
			if (v is ViewGroup group) AddChildren(group, e);
			return v;
		}
		void AddChildren(ViewGroup group, XElement e) { foreach (var c in e.Elements()) group.AddView(Build(c)); }

		static readonly Dictionary<string, Type> mTypes = new Dictionary<string, Type>();
		static Type ViewType(string name)
		{
			lock (mTypes)
			{
				if (mTypes.TryGetValue(name, out var t)) return t;
				var all = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } }).Where(x => typeof(View).IsAssignableFrom(x)).ToList();
				t = name.Contains('.')
					? all.FirstOrDefault(x => string.Equals(x.FullName, name, StringComparison.OrdinalIgnoreCase))
					: all.FirstOrDefault(x => x.FullName == "Android.Widget." + name) ?? all.FirstOrDefault(x => x.FullName == "Android.Views." + name) ?? all.FirstOrDefault(x => x.FullName == "Android.Webkit." + name) ?? all.FirstOrDefault(x => x.Name == name);
				return mTypes[name] = t;
			}
		}
	}

	public interface IMenu { IMenuItem Add(string title); IMenuItem Add(int groupId, int itemId, int order, string title); IMenuItem FindItem(int id); int Size(); IMenuItem GetItem(int index); void Clear(); }
	public interface IMenuItem { int ItemId { get; } string TitleFormatted { get; } string Title { get; } bool IsVisible { get; } IMenuItem SetVisible(bool visible); IMenuItem SetTitle(string title); IMenuItem SetIcon(int id); IMenuItem SetEnabled(bool enabled); }
	public partial class Menu : Java.Lang.Object, IMenu
	{
		public readonly List<IMenuItem> Items = new List<IMenuItem>();
		public IMenuItem Add(string title) => Add(0, 0, 0, title);
		public IMenuItem Add(int groupId, int itemId, int order, string title) { var i = new MenuItem { ItemId = itemId, Title = title }; Items.Add(i); return i; }
		public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);
		public int Size() => Items.Count;
		public IMenuItem GetItem(int index) => Items[index];
		public void Clear() => Items.Clear();
	}
	public partial class MenuItem : Java.Lang.Object, IMenuItem
	{
		public int ItemId { get; set; }
		public string Title { get; set; }
		public string TitleFormatted => Title;
		public bool IsVisible { get; set; } = true;
		public bool IsEnabled = true;
		public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
		public IMenuItem SetTitle(string title) { Title = title; return this; }
		public IMenuItem SetIcon(int id) => this;
		public IMenuItem SetEnabled(bool enabled) { IsEnabled = enabled; return this; }
		public override string ToString() => Title;
	}
	public partial class MenuInflater : Java.Lang.Object
	{
		static readonly XNamespace A = "http://schemas.android.com/apk/res/android";
		public MenuInflater(Context context) { }
		public void Inflate(int menuRes, IMenu menu)
		{
			var name = Device.ResourceName("Menu", menuRes);
			var dir = name != null ? "menu" : "xml"; // a menu may also be kept under res/xml
			var doc = XDocument.Load(Path.Combine(Device.ResourceDir, dir, (name ?? Device.ResourceName("Xml", menuRes)) + ".xml"));
			// Every item element anywhere in the file is added flat, with group and order 0, and
			// only id and title are read. Titles are taken literally and submenus are not built.
			foreach (var item in doc.Descendants("item"))
			{
				var id = (string)item.Attribute(A + "id");
				menu.Add(0, id == null ? 0 : Device.ResourceId("Id", id.Substring(id.IndexOf('/') + 1)), 0, (string)item.Attribute(A + "title"));
			}
		}
	}
}

namespace Android.Views.InputMethods
{
	public partial class InputMethodManager : Java.Lang.Object
	{
		/// <summary>
		/// No soft keyboard exists here: these calls show or hide nothing, and IsActive is always
		/// false.
		/// </summary>
		public bool HideSoftInputFromWindow(Android.OS.IBinder token, HideSoftInputFlags flags) => true;
		public bool ShowSoftInput(View view, ShowFlags flags) => true;
		public void ToggleSoftInput(ShowFlags show, HideSoftInputFlags hide) { }
		public bool IsActive => false;
	}
	[Flags] public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }
	[Flags] public enum ShowFlags { Implicit = 1, Forced = 2, ImplicitOnly = 1 }
	public enum ImeAction { Done = 6, Go = 2, Next = 5, None = 1, Search = 3, Send = 4, ImeNull = 0 }
}

namespace Android.OS { public interface IBinder { } }
namespace Android.Views { public partial class View { public Android.OS.IBinder WindowToken => null; public Android.OS.IBinder ApplicationWindowToken => null; } }
