// Stand-in for the host's Android.Widget: views that keep their state and show it as text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Content;
using Android.Host;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public enum ToastLength { Short = 0, Long = 1 }
	public partial class Toast : Java.Lang.Object
	{
		string mText;
		public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { mText = text };
		public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast { mText = Device.ResourceName("String", resId) };
		public void Show() => Device.Log("toast: " + mText);
		/// <summary>
		/// Gravity and offsets are ignored in this stub, unlike Android, which places the toast by
		/// them.
		/// </summary>
		public void SetGravity(GravityFlags g, int x, int y) { }
		public View View { get; set; }
		public void SetText(string text) => mText = text;
		public void Cancel() { }
	}

	public partial class FrameLayout : ViewGroup { public FrameLayout(Context context) : base(context) { } public FrameLayout(Context context, IAttributeSet attrs) : base(context) { } public new class LayoutParams : ViewGroup.MarginLayoutParams { public GravityFlags Gravity; public LayoutParams(int w, int h) : base(w, h) { } public LayoutParams(int w, int h, GravityFlags g) : base(w, h) { Gravity = g; } } }
	public enum Orientation { Horizontal = 0, Vertical = 1 }
	public partial class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context) { }
		public LinearLayout(Context context, IAttributeSet attrs) : base(context) { }
		public Orientation Orientation { get; set; } = Orientation.Vertical;
		public GravityFlags Gravity { get; set; }
		public void SetGravity(GravityFlags g) => Gravity = g;
		public float WeightSum { get; set; }
		public new class LayoutParams : ViewGroup.MarginLayoutParams
		{
			public float Weight; public GravityFlags Gravity;
			public LayoutParams(int w, int h) : base(w, h) { }
			public LayoutParams(int w, int h, float weight) : base(w, h) { Weight = weight; }
			public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
		}
	}
	public partial class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context) : base(context) { }
		public RelativeLayout(Context context, IAttributeSet attrs) : base(context) { }
		/// <summary>
		/// The rule methods do nothing in this stub, unlike Android, which records rules that
		/// position the child.
		/// </summary>
		public new class LayoutParams : ViewGroup.MarginLayoutParams { public LayoutParams(int w, int h) : base(w, h) { } public LayoutParams(ViewGroup.LayoutParams source) : base(source) { } public void AddRule(LayoutRules rule) { } public void AddRule(LayoutRules rule, int anchor) { } public void RemoveRule(LayoutRules rule) { } }
	}
	public enum LayoutRules { AlignParentLeft = 9, AlignParentRight = 11, AlignParentTop = 10, AlignParentBottom = 12, CenterInParent = 13, CenterHorizontal = 14, CenterVertical = 15, Below = 3, Above = 2, RightOf = 1, LeftOf = 0, AlignParentEnd = 21, AlignParentStart = 20 }
	public partial class ScrollView : FrameLayout { public ScrollView(Context context) : base(context) { } public ScrollView(Context context, IAttributeSet attrs) : base(context) { } public void FullScroll(FocusSearchDirection d) { } }
	public partial class HorizontalScrollView : FrameLayout { public HorizontalScrollView(Context context) : base(context) { } public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context) { } public void FullScroll(FocusSearchDirection d) { } }
	public enum FocusSearchDirection { Up = 33, Down = 130, Left = 17, Right = 66 }
	public partial class TableLayout : LinearLayout { public TableLayout(Context context) : base(context) { } public TableLayout(Context context, IAttributeSet attrs) : base(context) { } }
	public partial class TableRow : LinearLayout { public TableRow(Context context) : base(context) { } public TableRow(Context context, IAttributeSet attrs) : base(context) { } }
	public partial class GridLayout : ViewGroup { public GridLayout(Context context) : base(context) { } public GridLayout(Context context, IAttributeSet attrs) : base(context) { } public int ColumnCount { get; set; } public int RowCount { get; set; } }
	public partial class RadioGroup : LinearLayout
	{
		public RadioGroup(Context context) : base(context) { }
		public RadioGroup(Context context, IAttributeSet attrs) : base(context) { }
		public event EventHandler<CheckedChangeEventArgs> CheckedChange;
		public int CheckedRadioButtonId => Walk().OfType<RadioButton>().FirstOrDefault(r => r.Checked)?.Id ?? -1;
		/// <summary>
		/// CheckedChange is raised even when id is already checked, unlike Android, which returns
		/// early for the same id.
		/// </summary>
		public void Check(int id) { foreach (var r in Walk().OfType<RadioButton>()) r.Checked = r.Id == id; CheckedChange?.Invoke(this, new CheckedChangeEventArgs(this, id)); }
		/// <summary>
		/// No CheckedChange is raised here, unlike Android, where ClearCheck reports the id -1 to
		/// the listener.
		/// </summary>
		public void ClearCheck() { foreach (var r in Walk().OfType<RadioButton>()) r.Checked = false; }
		bool mChecking;
		/// <summary>A button of the group was checked: the others are unchecked and the change is reported, as Android does.</summary>
		internal void ChildChecked(RadioButton pButton)
		{
			if (mChecking) return;
			mChecking = true;
			foreach (var r in Walk().OfType<RadioButton>()) if (r != pButton) r.Checked = false;
			mChecking = false;
			CheckedChange?.Invoke(this, new CheckedChangeEventArgs(this, pButton.Id));
		}
		public partial class CheckedChangeEventArgs : EventArgs { public int CheckedId { get; } public RadioGroup Group { get; } public CheckedChangeEventArgs(RadioGroup g, int id) { Group = g; CheckedId = id; } }
	}

	public partial class TextView : View
	{
		string mText = "";
		public TextView(Context context) : base(context) { }
		public TextView(Context context, IAttributeSet attrs) : base(context) { }
		public TextView(Context context, IAttributeSet attrs, int defStyle) : base(context) { }
		public event EventHandler<TextChangedEventArgs> TextChanged, BeforeTextChanged;
		public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
		public event EventHandler<EditorActionEventArgs> EditorAction;
		public virtual string Text
		{
			get => mText;
			set
			{
				var old = mText; mText = value ?? "";
				// Setting the same text raises no events in this stub, unlike Android, whose
				// SetText notifies watchers even when the text is unchanged.
				if (old == mText) return;
				BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(new Java.Lang.String(old), 0, old.Length, mText.Length));
				TextChanged?.Invoke(this, new TextChangedEventArgs(new Java.Lang.String(mText), 0, old.Length, mText.Length));
				AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(new Editable(mText)));
			}
		}
		public Java.Lang.ICharSequence TextFormatted { get => new Java.Lang.String(mText); set => Text = value?.ToString(); }
		public void SetText(string text, BufferType type) => Text = text;
		public void SetText(Java.Lang.ICharSequence text, BufferType type) => Text = text?.ToString();
		public void SetText(int resId) => Text = Device.ResourceName("String", resId) ?? "";
		public void Append(string text) => Text = mText + text;
		public string Hint { get; set; }
		public Java.Lang.ICharSequence HintFormatted { get => Hint == null ? null : new Java.Lang.String(Hint); set => Hint = value?.ToString(); }
		public int CurrentTextColor { get; private set; }
		public Android.Graphics.Color TextColor;
		public void SetTextColor(Android.Graphics.Color color) { TextColor = color; CurrentTextColor = color.ToArgb(); }
		/// <summary>
		/// The color list is ignored in this stub, unlike Android, which applies it.
		/// </summary>
		public void SetTextColor(Android.Content.Res.ColorStateList colors) { }
		/// <summary>
		/// The hint color is ignored in this stub.
		/// </summary>
		public void SetHintTextColor(Android.Graphics.Color color) { }
		public float TextSize { get; set; } = 14;
		/// <summary>
		/// The unit is ignored and the size is stored as given, unlike Android, which converts it
		/// by the unit.
		/// </summary>
		public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;
		public GravityFlags Gravity { get; set; }
		public InputTypes InputType { get; set; }
		public Android.Views.InputMethods.ImeAction ImeOptions { get; set; }
		public Android.Graphics.Typeface Typeface { get; set; }
		/// <summary>
		/// The style argument is ignored in this stub.
		/// </summary>
		public void SetTypeface(Android.Graphics.Typeface tf, Android.Graphics.TypefaceStyle style) => Typeface = tf;
		public Android.Graphics.PaintFlags PaintFlags { get; set; }
		public int MaxLines_; public void SetMaxLines(int n) => MaxLines_ = n;
		public void SetLines(int n) { } public void SetSingleLine(bool b) { } public void SetSingleLine() { }
		public void SetMaxEms(int n) { } public void SetEms(int n) { }
		public TextUtils.TruncateAt Ellipsize { get; set; }
		/// <summary>
		/// Counts pieces split at '\n' with no wrapping: "a\nb" gives 2. Android counts laid-out
		/// lines and gives 0 before layout.
		/// </summary>
		public int LineCount => mText.Split('\n').Length;
		/// <summary>
		/// Filters are dropped in this stub, so GetFilters gives an empty array, unlike Android,
		/// which returns the filters that were set.
		/// </summary>
		public void SetFilters(IInputFilter[] filters) { }
		public IInputFilter[] GetFilters() => new IInputFilter[0];
		public Android.Text.Method.IMovementMethod MovementMethod { get; set; }
		public Android.Text.Method.ITransformationMethod TransformationMethod { get; set; }
		public void AddTextChangedListener(ITextWatcher w) => TextChanged += (s, e) => w.OnTextChanged(e.Text, e.Start, e.BeforeCount, e.AfterCount);
		public void SetCompoundDrawablesWithIntrinsicBounds(int l, int t, int r, int b) { }
		public void SetCompoundDrawables(Android.Graphics.Drawables.Drawable l, Android.Graphics.Drawables.Drawable t, Android.Graphics.Drawables.Drawable r, Android.Graphics.Drawables.Drawable b) { }
		public void SetHorizontallyScrolling(bool b) { }
		public bool Selected_;
		public void SetTextIsSelectable(bool b) { }
		public void SetTextAppearance(int id) { }
		public void SetLineSpacing(float add, float mult) { }
		public override bool HasClickHandler => base.HasClickHandler || EditorAction != null;
		public bool OnEditorAction(Android.Views.InputMethods.ImeAction action) { var e = new EditorActionEventArgs(false, action, null); EditorAction?.Invoke(this, e); return e.Handled; }
		public override string State() => "\"" + mText + "\"" + (string.IsNullOrEmpty(mText) && !string.IsNullOrEmpty(Hint) ? " (hint: " + Hint + ")" : "");
		public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }
		public partial class EditorActionEventArgs : EventArgs { public bool Handled { get; set; } public Android.Views.InputMethods.ImeAction ActionId { get; } public KeyEvent Event { get; } public EditorActionEventArgs(bool handled, Android.Views.InputMethods.ImeAction a, KeyEvent e) { Handled = handled; ActionId = a; Event = e; } }
	}

	public partial class EditText : TextView
	{
		public EditText(Context context) : base(context) { }
		public EditText(Context context, IAttributeSet attrs) : base(context) { }
		/// <summary>
		/// Selection is not tracked in this stub: both SelectionStart and SelectionEnd report the
		/// text length, unlike Android.
		/// </summary>
		public void SetSelection(int index) { }
		public void SetSelection(int start, int stop) { }
		public void SelectAll() { }
		public int SelectionStart => Text.Length; public int SelectionEnd => Text.Length;
		public override string State() => base.State() + (InputType.HasFlag(InputTypes.TextVariationPassword) ? " (password)" : "");
	}
	public partial class AutoCompleteTextView : EditText { public AutoCompleteTextView(Context context) : base(context) { } public AutoCompleteTextView(Context context, IAttributeSet attrs) : base(context) { } public IListAdapter Adapter { get; set; } public int Threshold { get; set; } public void SetAdapter(IListAdapter a) => Adapter = a; }
	public partial class Button : TextView { public Button(Context context) : base(context) { } public Button(Context context, IAttributeSet attrs) : base(context) { } }

	public partial class CompoundButton : Button
	{
		bool mChecked;
		public CompoundButton(Context context) : base(context) { }
		public CompoundButton(Context context, IAttributeSet attrs) : base(context) { }
		public event EventHandler<CheckedChangeEventArgs> CheckedChange;
		public virtual bool Checked { get => mChecked; set { if (mChecked == value) return; mChecked = value; CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value)); } }
		public void Toggle() => Checked = !Checked;
		/// <summary>
		/// Each call adds a handler and null removes nothing, unlike Android, where the new
		/// listener replaces the old one.
		/// </summary>
		public void SetOnCheckedChangeListener(IOnCheckedChangeListener l) => CheckedChange += (s, e) => l?.OnCheckedChanged(this, e.IsChecked);
		public override bool PerformClick() { if (!Enabled) return false; Checked = !Checked; return base.PerformClick(); }
		public override bool HasClickHandler => true;
		public override string State() => (Checked ? "[x]" : "[ ]") + (string.IsNullOrEmpty(Text) ? "" : " " + base.State());
		public partial class CheckedChangeEventArgs : EventArgs { public bool IsChecked { get; } public CheckedChangeEventArgs(bool c) { IsChecked = c; } }
		public interface IOnCheckedChangeListener { void OnCheckedChanged(CompoundButton buttonView, bool isChecked); }
	}
	public partial class CheckBox : CompoundButton { public CheckBox(Context context) : base(context) { } public CheckBox(Context context, IAttributeSet attrs) : base(context) { } }
	public partial class RadioButton : CompoundButton
	{
		public RadioButton(Context context) : base(context) { } public RadioButton(Context context, IAttributeSet attrs) : base(context) { }
		/// <summary>Checking a button tells its RadioGroup, which keeps one button checked.</summary>
		public override bool Checked
		{
			get => base.Checked;
			set
			{
				// A click on a checked RadioButton comes here with false and unchecks it, unlike
				// Android, where RadioButton.Toggle leaves a checked button checked.
				if (base.Checked == value) return;
				base.Checked = value;
				if (!value) return;
				for (var p = ParentView; p != null; p = p.ParentView)
					if (p is RadioGroup g) { g.ChildChecked(this); break; }
			}
		}
	}
	public partial class Switch : CompoundButton { public Switch(Context context) : base(context) { } public Switch(Context context, IAttributeSet attrs) : base(context) { } public string TextOn { get; set; } public string TextOff { get; set; } }
	public partial class ToggleButton : CompoundButton { public ToggleButton(Context context) : base(context) { } public ToggleButton(Context context, IAttributeSet attrs) : base(context) { } public string TextOn { get; set; } public string TextOff { get; set; } }
	public partial class CheckedTextView : TextView { public CheckedTextView(Context context) : base(context) { } public CheckedTextView(Context context, IAttributeSet attrs) : base(context) { } public bool Checked { get; set; } }

	public partial class ImageView : View
	{
		public ImageView(Context context) : base(context) { }
		public ImageView(Context context, IAttributeSet attrs) : base(context) { }
		public int ImageResource;
		public Android.Graphics.Bitmap Bitmap;
		public Android.Graphics.Drawables.Drawable Drawable { get; set; }
		public void SetImageResource(int id) => ImageResource = id;
		public void SetImageBitmap(Android.Graphics.Bitmap bm) => Bitmap = bm;
		public void SetImageDrawable(Android.Graphics.Drawables.Drawable d) => Drawable = d;
		/// <summary>
		/// The image is not loaded in this stub; the color filter methods that follow also do
		/// nothing.
		/// </summary>
		public void SetImageURI(Android.Net.Uri uri) { }
		public void SetColorFilter(Android.Graphics.Color color) { }
		public void SetColorFilter(Android.Graphics.Color color, Android.Graphics.PorterDuff.Mode mode) { }
		public void ClearColorFilter() { }
		public ScaleType ScaleType_; public void SetScaleType(ScaleType t) => ScaleType_ = t;
		public Android.Content.Res.ColorStateList ImageTintList { get; set; }
		public override string State() { var n = ImageResource != 0 ? Device.ResourceName("Drawable", ImageResource) ?? Device.ResourceName("Mipmap", ImageResource) : BackgroundResource != 0 ? Device.ResourceName("Drawable", BackgroundResource) : null; return n == null ? "" : "<" + n + ">"; }
		public enum ScaleType { Center, CenterCrop, CenterInside, FitCenter, FitEnd, FitStart, FitXy, Matrix }
	}
	public partial class ImageButton : ImageView { public ImageButton(Context context) : base(context) { } public ImageButton(Context context, IAttributeSet attrs) : base(context) { } }

	public partial class ProgressBar : View
	{
		public ProgressBar(Context context) : base(context) { }
		public ProgressBar(Context context, IAttributeSet attrs) : base(context) { }
		public ProgressBar(Context context, IAttributeSet attrs, int style) : base(context) { }
		public int Progress { get; set; }
		public int Max { get; set; } = 100;
		public int Min { get; set; }
		public bool Indeterminate { get; set; }
		/// <summary>
		/// The animate flag is ignored and no clamp to Min or Max is applied, unlike Android, which
		/// clamps progress to that range.
		/// </summary>
		public void SetProgress(int p, bool animate) => Progress = p;
		public Android.Graphics.Drawables.Drawable ProgressDrawable { get; set; }
		public Android.Content.Res.ColorStateList ProgressTintList { get; set; }
		public override string State() => "(progress)";
	}
	public partial class SeekBar : ProgressBar
	{
		public SeekBar(Context context) : base(context) { }
		public SeekBar(Context context, IAttributeSet attrs) : base(context) { }
		/// <summary>
		/// Setting Progress never raises ProgressChanged in this stub, unlike Android, which
		/// reports each change.
		/// </summary>
		public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
		public event EventHandler<StopTrackingTouchEventArgs> StopTrackingTouch;
		public event EventHandler<StartTrackingTouchEventArgs> StartTrackingTouch;
		public partial class ProgressChangedEventArgs : EventArgs { public int Progress { get; set; } public bool FromUser { get; set; } public SeekBar SeekBar { get; set; } }
		public partial class StopTrackingTouchEventArgs : EventArgs { public SeekBar SeekBar { get; set; } }
		public partial class StartTrackingTouchEventArgs : EventArgs { public SeekBar SeekBar { get; set; } }
		public override string State() => Progress + "/" + Max;
	}
	public partial class DatePicker : FrameLayout { public DatePicker(Context context) : base(context) { } public DatePicker(Context context, IAttributeSet attrs) : base(context) { } public long MinDate { get; set; } public long MaxDate { get; set; } public DateTime DateTime { get; set; } = DateTime.Now; public int Year => DateTime.Year; public int Month => DateTime.Month - 1; public int DayOfMonth => DateTime.Day; public void UpdateDate(int y, int m, int d) => DateTime = new DateTime(y, m + 1, d); }
	public partial class TimePicker : FrameLayout { public TimePicker(Context context) : base(context) { } public TimePicker(Context context, IAttributeSet attrs) : base(context) { } public int Hour { get; set; } public int Minute { get; set; } public Java.Lang.Integer CurrentHour { get => new Java.Lang.Integer(Hour); set => Hour = value.Value; } public Java.Lang.Integer CurrentMinute { get => new Java.Lang.Integer(Minute); set => Minute = value.Value; } public void SetIs24HourView(Java.Lang.Boolean b) { }
		/// <summary>The time it is turned to; the phone types one as "HH:mm" ("type timePicker 18:30").</summary>
		public override string State() => $"{Hour:00}:{Minute:00}";
		public event EventHandler<TimeChangedEventArgs> TimeChanged;
		public partial class TimeChangedEventArgs : EventArgs { public int HourOfDay { get; } public int Minute { get; } public TimeChangedEventArgs(int h, int m) { HourOfDay = h; Minute = m; } }
		/// <summary>The phone turns the dials: Hour/Minute change and TimeChanged is raised, as a user's turn raises it.</summary>
		public void Type(string text) { var t = text.Split(':'); Hour = int.Parse(t[0]); Minute = int.Parse(t[1]); TimeChanged?.Invoke(this, new TimeChangedEventArgs(Hour, Minute)); }
	}
	public partial class NumberPicker : LinearLayout { public NumberPicker(Context context) : base(context) { } public NumberPicker(Context context, IAttributeSet attrs) : base(context) { } public int MinValue { get; set; } public int MaxValue { get; set; } public int Value { get; set; } public bool WrapSelectorWheel { get; set; } public void SetDisplayedValues(string[] v) { } public event EventHandler<ValueChangeEventArgs> ValueChanged; public class ValueChangeEventArgs : EventArgs { public int NewVal { get; set; } public int OldVal { get; set; } } public override string State() => Value.ToString(); }
	public partial class VideoView : View { public VideoView(Context context) : base(context) { } public VideoView(Context context, IAttributeSet attrs) : base(context) { } }

	public interface IInputFilter { }
	public interface ITextWatcher { void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count); }
	public partial class Editable : Java.Lang.Object, IEditable { readonly string mText; public Editable(string t) { mText = t; } public override string ToString() => mText; public int Length() => mText.Length; }
}

namespace Android.Text
{
	public interface IEditable { int Length(); }
	public partial class TextChangedEventArgs : EventArgs
	{
		public Java.Lang.ICharSequence Text { get; } public int Start { get; } public int BeforeCount { get; } public int AfterCount { get; }
		public TextChangedEventArgs(Java.Lang.ICharSequence text, int start, int before, int after) { Text = text; Start = start; BeforeCount = before; AfterCount = after; }
	}
	public partial class AfterTextChangedEventArgs : EventArgs { public IEditable Editable { get; } public AfterTextChangedEventArgs(IEditable e) { Editable = e; } }
	[Flags] public enum InputTypes { Null = 0, ClassText = 1, ClassNumber = 2, ClassPhone = 3, ClassDatetime = 4, NumberFlagDecimal = 8192, NumberFlagSigned = 4096, TextVariationPassword = 128, TextVariationVisiblePassword = 144, NumberVariationPassword = 16, TextVariationEmailAddress = 32, TextFlagCapCharacters = 4096, TextFlagMultiLine = 131072, TextVariationWebPassword = 224, TextFlagNoSuggestions = 524288, DatetimeVariationDate = 16, DatetimeVariationTime = 32 }
	public static partial class TextUtils
	{
		public static bool IsEmpty(string s) => string.IsNullOrEmpty(s);
		public static bool IsEmpty(Java.Lang.ICharSequence s) => s == null || s.Length() == 0;
		public enum TruncateAt { End, Marquee, Middle, Start }
	}
	public partial class InputFilterAllCaps : Java.Lang.Object, Android.Widget.IInputFilter { }
	public partial class InputFilterLengthFilter : Java.Lang.Object, Android.Widget.IInputFilter { public InputFilterLengthFilter(int max) { } }
}

namespace Android.Text.Method
{
	public interface IMovementMethod { }
	public interface ITransformationMethod { }
	public partial class ScrollingMovementMethod : Java.Lang.Object, IMovementMethod { }
	public partial class LinkMovementMethod : Java.Lang.Object, IMovementMethod { public static IMovementMethod Instance => new LinkMovementMethod(); }
	public partial class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod { public static PasswordTransformationMethod Instance => new PasswordTransformationMethod(); }
	public partial class HideReturnsTransformationMethod : Java.Lang.Object, ITransformationMethod { public static HideReturnsTransformationMethod Instance => new HideReturnsTransformationMethod(); }
	public partial class DigitsKeyListener : Java.Lang.Object { public static DigitsKeyListener GetInstance(string accepted) => new DigitsKeyListener(); }
}
