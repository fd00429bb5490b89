// Stand-in for the host's Android.Graphics, Android.Util and Android.Resource: only what the app calls.
using System;
using System.IO;
using System.Xml.Linq;
using Android.Host;

namespace Android.Graphics
{
	public struct Color
	{
		public byte A, R, G, B;
		public Color(int argb) { A = (byte)(argb >> 24); R = (byte)(argb >> 16); G = (byte)(argb >> 8); B = (byte)argb; }
		public Color(int r, int g, int b) : this(unchecked((int)0xFF000000) | (r << 16) | (g << 8) | b) { }
		public Color(int r, int g, int b, int a) : this((a << 24) | (r << 16) | (g << 8) | b) { }
		public int ToArgb() => (A << 24) | (R << 16) | (G << 8) | B;
		public static implicit operator int(Color c) => c.ToArgb();
		public static Color ParseColor(string s)
		{
			// Only hex is accepted here, with or without '#', and six digits get full alpha. A
			// colour name such as red throws FormatException, while Android's parseColor also
			// accepts names.
			s = s.TrimStart('#');
			if (s.Length == 6) s = "FF" + s;
			return new Color(unchecked((int)Convert.ToUInt32(s, 16)));
		}
		public static Color Argb(int a, int r, int g, int b) => new Color(r, g, b, a);
		public static Color Rgb(int r, int g, int b) => new Color(r, g, b);
		public static Color Transparent => new Color(0);
		public static Color Black => ParseColor("#000000");
		public static Color White => ParseColor("#FFFFFF");
		public static Color LightGray => ParseColor("#D3D3D3");
		public static Color Gray => ParseColor("#808080");
		public static Color DarkGray => ParseColor("#A9A9A9");
		public static Color Red => ParseColor("#FF0000");
		public static Color Blue => ParseColor("#0000FF");
		public static Color Green => ParseColor("#008000");
		public static Color Yellow => ParseColor("#FFFF00");
		public static Color Orange => ParseColor("#FFA500");
		public static Color Brown => ParseColor("#A52A2A");
		public static Color BlueViolet => ParseColor("#8A2BE2");
		public static Color Beige => ParseColor("#F5F5DC");
		public static Color GetHtmlColor(int r, int g, int b) => new Color(r, g, b);
		/// <summary>A colour of src/Resources/values/colors.xml by its resource id.</summary>
		public static Color ResourceColor(int id)
		{
			var name = Device.ResourceName("Color", id);
			var path = Path.Combine(Device.ResourceDir, "values", "colors.xml");
			if (name != null && File.Exists(path))
				foreach (var c in XDocument.Load(path).Root.Elements("color"))
					if ((string)c.Attribute("name") == name) return ParseColor(c.Value.Trim());
			// A missing name, file or entry gives black here, where Android throws
			// Resources.NotFoundException.
			return Black;
		}
		public override string ToString() => "#" + ToArgb().ToString("X8");
	}
	public partial class Point : Java.Lang.Object { public int X, Y; public Point() { } public Point(int x, int y) { X = x; Y = y; } }
	public partial class Rect : Java.Lang.Object { public int Left, Top, Right, Bottom; public Rect() { } public Rect(int l, int t, int r, int b) { Left = l; Top = t; Right = r; Bottom = b; } public void Set(int l, int t, int r, int b) { Left = l; Top = t; Right = r; Bottom = b; } public int Width() => Right - Left; public int Height() => Bottom - Top; }
	public partial class RectF : Java.Lang.Object { public float Left, Top, Right, Bottom; public RectF() { } public RectF(float l, float t, float r, float b) { Left = l; Top = t; Right = r; Bottom = b; } }
	public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }
	public partial class Typeface : Java.Lang.Object
	{
		public TypefaceStyle Style;
		public static Typeface Default => new Typeface();
		public static Typeface DefaultBold => new Typeface { Style = TypefaceStyle.Bold };
		public static Typeface Monospace => new Typeface();
		public static Typeface Create(Typeface family, TypefaceStyle style) => new Typeface { Style = style };
		public static Typeface Create(string family, TypefaceStyle style) => new Typeface { Style = style };
	}
	[Flags] public enum PaintFlags { AntiAlias = 1, UnderlineText = 8, StrikeThruText = 16, FakeBoldText = 32 }
	public partial class Paint : Java.Lang.Object
	{
		public Color Color { get; set; }
		public float StrokeWidth { get; set; }
		public float TextSize { get; set; }
		public bool AntiAlias { get; set; }
		public Style_ StyleValue;
		public void SetStyle(Style s) { }
		public enum Style { Fill, Stroke, FillAndStroke }
		public enum Style_ { }
		public Paint() { }
		public Paint(PaintFlags flags) { }
	}
	public partial class Canvas : Java.Lang.Object
	{
		public Canvas() { } public Canvas(Bitmap b) { }
		public void DrawRect(Rect r, Paint p) { } public void DrawRect(RectF r, Paint p) { } public void DrawRect(float l, float t, float r, float b, Paint p) { }
		public void DrawLine(float x1, float y1, float x2, float y2, Paint p) { }
		public void DrawText(string s, float x, float y, Paint p) { }
		public void DrawColor(Color c) { }
		public void DrawBitmap(Bitmap b, float x, float y, Paint p) { }
		/// <summary>
		/// The canvas draws nothing, and its size is fixed whatever bitmap it was made for.
		/// </summary>
		public int Width => 1080; public int Height => 120;
	}
	public partial class Bitmap : Java.Lang.Object
	{
		public int Width, Height;
		public static Bitmap CreateBitmap(int w, int h, Config c) => new Bitmap { Width = w, Height = h };
		public static Bitmap CreateScaledBitmap(Bitmap b, int w, int h, bool filter) => new Bitmap { Width = w, Height = h };
		/// <summary>
		/// Writes nothing to the stream yet reports success.
		/// </summary>
		public bool Compress(CompressFormat f, int quality, Stream s) => true;
		public void Recycle() { }
		public enum Config { Argb8888, Rgb565 }
		public enum CompressFormat { Jpeg, Png, Webp }
	}
	public static partial class BitmapFactory
	{
		/// <summary>
		/// No image is decoded: any non-empty stream gives a 1×1 bitmap, and DecodeFile below gives
		/// a zero-size one.
		/// </summary>
		public static Bitmap DecodeStream(Stream s) { if (s == null) return null; using var ms = new MemoryStream(); s.CopyTo(ms); return ms.Length == 0 ? null : new Bitmap { Width = 1, Height = 1 }; }
		public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => data == null || length == 0 ? null : new Bitmap { Width = 1, Height = 1 };
		public static Bitmap DecodeResource(Android.Content.Res.Resources r, int id) => new Bitmap();
		public static Bitmap DecodeFile(string path) => File.Exists(path) ? new Bitmap() : null;
	}
	public static partial class PorterDuff { public enum Mode { SrcIn, SrcAtop, Multiply, Src, Clear, Dst } }
	public partial class PorterDuffColorFilter : Java.Lang.Object { public PorterDuffColorFilter(Color c, PorterDuff.Mode m) { } }
	public partial class ColorSpace : Java.Lang.Object { }
}

namespace Android.Graphics.Drawables
{
	public partial class Drawable : Java.Lang.Object
	{
		public int ResourceId;
		public int Alpha { get; set; } = 255;
		public void SetColorFilter(Color c, PorterDuff.Mode m) { }
		public void SetTint(int color) { }
		public void SetBounds(int l, int t, int r, int b) { }
		public int IntrinsicWidth => 24; public int IntrinsicHeight => 24;
		public Drawable Mutate() => this;
	}
	public partial class ColorDrawable : Drawable { public Color Color { get; set; } public ColorDrawable() { } public ColorDrawable(Color c) { Color = c; } }
	public partial class GradientDrawable : Drawable
	{
		public void SetColor(int argb) { } public void SetColor(Color c) { }
		public void SetStroke(int width, Color c) { }
		public void SetCornerRadius(float r) { }
		public void SetShape(ShapeType s) { }
		public enum ShapeType { Rectangle, Oval, Line, Ring }
	}
	public partial class BitmapDrawable : Drawable { public Bitmap Bitmap; public BitmapDrawable(Bitmap b) { Bitmap = b; } public BitmapDrawable(Android.Content.Res.Resources r, Bitmap b) { Bitmap = b; } }
	public partial class AnimationDrawable : Drawable { public void Start() { } public void Stop() { } }
}

namespace Android.Util
{
	public interface IAttributeSet { }
	public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }
	public enum DisplayMetricsDensity { Low = 120, Medium = 160, High = 240, Xhigh = 320, Xxhigh = 480, Xxxhigh = 640 }
	public partial class DisplayMetrics : Java.Lang.Object { public int WidthPixels = 1080, HeightPixels = 2340; public float Density = 3, ScaledDensity = 3, Xdpi = 420, Ydpi = 420; public DisplayMetricsDensity DensityDpi = DisplayMetricsDensity.Xxhigh; }
	public static partial class TypedValue
	{
		/// <summary>
		/// Every unit but px is scaled by Density here. Android uses ScaledDensity for sp and Xdpi
		/// for pt, in and mm, so with these metrics 10 mm gives 30 here but about 165 on Android.
		/// </summary>
		public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) => unit == ComplexUnitType.Px ? value : value * metrics.Density;
	}
	public static partial class Log
	{
		public static int Debug(string tag, string msg) { Console.Error.WriteLine("D/" + tag + ": " + msg); return 0; }
		public static int Info(string tag, string msg) { Console.Error.WriteLine("I/" + tag + ": " + msg); return 0; }
		public static int Error(string tag, string msg) { Console.Error.WriteLine("E/" + tag + ": " + msg); return 0; }
		public static int Warn(string tag, string msg) { Console.Error.WriteLine("W/" + tag + ": " + msg); return 0; }
		public static int Verbose(string tag, string msg) => Debug(tag, msg);
		public static int Wtf(string tag, string msg) => Error(tag, msg);
	}
	public partial class Base64 { public static byte[] Decode(string s, Base64Flags f) => Convert.FromBase64String(s); public static string EncodeToString(byte[] b, Base64Flags f) => Convert.ToBase64String(b); }
	/// <summary>
	/// Decode and EncodeToString above ignore these flags, so UrlSafe still yields standard Base64
	/// here, unlike Android.
	/// </summary>
	[Flags] public enum Base64Flags { Default = 0, NoWrap = 2, UrlSafe = 8 }
}

namespace Android
{
	/// <summary>The host's own resources (android.R): ids only.</summary>
	public static partial class Resource
	{
		public static partial class Layout { public const int SimpleListItem1 = 0x01090003, SimpleListItem2 = 0x01090004, SimpleSpinnerItem = 0x01090008, SimpleSpinnerDropDownItem = 0x01090009, SimpleListItemSingleChoice = 0x01090010, SimpleListItemMultipleChoice = 0x01090011, SimpleListItemChecked = 0x01090012, SimpleDropDownItem1Line = 0x0109000a, SelectDialogItem = 0x01090011, SelectDialogSingleChoice = 0x01090012; }
		public static partial class Drawable { public const int IcDelete = 0x01080038, ButtonStarBigOff = 0x01080005, IcDialogAlert = 0x01080027, IcMenuCamera = 0x01080040, IcDialogInfo = 0x01080029, IcMenuEdit = 0x01080045; }
		public static partial class Color { public const int Transparent = 0x0106000d, White = 0x01060000, Black = 0x0106000c, HoloBlueLight = 0x01060012; }
		public static partial class Style { public const int ThemeDeviceDefaultLightDialog = 0x0103012e, ThemeHoloLightDialog = 0x0103006f, ThemeMaterialLightDialog = 0x01030217, ThemeDeviceDefaultDialog = 0x01030128, ThemeHoloLightDialogNoActionBarMinWidth = 0x01030075, ThemeDeviceDefaultLightDialogAlert = 0x01030226, ThemeMaterialLightDialogAlert = 0x01030226; }
		public static partial class Id { public const int Text1 = 0x01020014, Text2 = 0x01020015, Content = 0x01020002; }
		public static partial class Attribute { public const int SelectableItemBackground = 0x0101030e; }
	}
	public static partial class Manifest
	{
		public static partial class Permission
		{
			public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION", AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION",
				ReadPhoneState = "android.permission.READ_PHONE_STATE", ReadPhoneNumbers = "android.permission.READ_PHONE_NUMBERS", Camera = "android.permission.CAMERA",
				AccessWifiState = "android.permission.ACCESS_WIFI_STATE", ChangeWifiState = "android.permission.CHANGE_WIFI_STATE", Internet = "android.permission.INTERNET",
				AccessNetworkState = "android.permission.ACCESS_NETWORK_STATE", ChangeNetworkState = "android.permission.CHANGE_NETWORK_STATE", Vibrate = "android.permission.VIBRATE",
				WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE", ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE", CallPhone = "android.permission.CALL_PHONE",
				SendSms = "android.permission.SEND_SMS", PostNotifications = "android.permission.POST_NOTIFICATIONS", ReadSms = "android.permission.READ_SMS", WakeLock = "android.permission.WAKE_LOCK";
		}
	}
}
