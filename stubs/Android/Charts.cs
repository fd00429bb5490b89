// Stand-in for the host library MPAndroidChart (Xamarin binding MikePhil.Charting): charts keep their data and show their points as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Android.Content;
using Android.Util;
using MikePhil.Charting.Components;
using MikePhil.Charting.Data;
using MikePhil.Charting.Interfaces.Datasets;

namespace MikePhil.Charting.Formatter
{
	public abstract partial class ValueFormatter : Java.Lang.Object
	{
		/// <summary>
		/// Invariant .NET formatting prints 1f as "1", while the real formatter's Java
		/// String.valueOf prints "1.0".
		/// </summary>
		public virtual string GetFormattedValue(float value) => value.ToString(CultureInfo.InvariantCulture);
		public virtual string GetAxisLabel(float value, AxisBase axis) => GetFormattedValue(value);
	}
}

namespace MikePhil.Charting.Components
{
	public abstract partial class ComponentBase : Java.Lang.Object
	{
		public bool Enabled { get; set; } = true;
		public int TextColor { get; set; }
		public float TextSize { get; set; } = 10;
	}
	public abstract partial class AxisBase : ComponentBase
	{
		public int GridColor { get; set; }
		public bool DrawGridLines = true, DrawAxisLine = true, DrawLabels = true;
		public int LabelCount = 6;
		public MikePhil.Charting.Formatter.ValueFormatter ValueFormatter { get; set; }
		public void SetDrawGridLines(bool enabled) => DrawGridLines = enabled;
		public void SetDrawAxisLine(bool enabled) => DrawAxisLine = enabled;
		public void SetDrawLabels(bool enabled) => DrawLabels = enabled;
		/// <summary>
		/// This stub stores the count as given and ignores force. The real setLabelCount clamps the
		/// count to between 2 and 25 and keeps the force flag.
		/// </summary>
		public void SetLabelCount(int count, bool force) => LabelCount = count;
		/// <summary>The axis label of x: the formatter's text, else the number.</summary>
		public string Label(float x)
		{
			try { if (ValueFormatter != null) return ValueFormatter.GetAxisLabel(x, this); } catch (Exception) { }
			return x.ToString(CultureInfo.InvariantCulture);
		}
	}
	public partial class XAxis : AxisBase
	{
		public XAxisPosition Position { get; set; } = XAxisPosition.Top;
		public enum XAxisPosition { Top, Bottom, BothSided, TopInside, BottomInside }
	}
	public partial class YAxis : AxisBase { }
	public partial class Legend : ComponentBase { }
	public partial class Description : ComponentBase { public string Text { get; set; } = "Description Label"; }
}

namespace MikePhil.Charting.Interfaces.Datasets
{
	public interface IDataSet { string Label { get; } int EntryCount { get; } IEnumerable<Entry> Points { get; } }
	public interface ILineDataSet : IDataSet { }
	public interface ICandleDataSet : IDataSet { }
}

namespace MikePhil.Charting.Data
{
	public partial class Entry : Java.Lang.Object
	{
		public float X { get; set; }
		public float Y { get; set; }
		public Entry(float x, float y) { X = x; Y = y; }
		public virtual string ValueText => Y.ToString(CultureInfo.InvariantCulture);
	}
	public partial class CandleEntry : Entry
	{
		public float High { get; set; }
		public float Low { get; set; }
		public float Open { get; set; }
		public float Close { get; set; }
		public CandleEntry(float x, float shadowH, float shadowL, float open, float close) : base(x, (shadowH + shadowL) / 2) { High = shadowH; Low = shadowL; Open = open; Close = close; }
		public override string ValueText => string.Format(CultureInfo.InvariantCulture, "H{0} L{1} O{2} C{3}", High, Low, Open, Close);
	}

	public abstract partial class DataSet : Java.Lang.Object, IDataSet
	{
		protected readonly List<Entry> mEntries;
		protected DataSet(IEnumerable<Entry> entries, string label) { mEntries = entries?.ToList() ?? new List<Entry>(); Label = label; }
		public string Label { get; set; }
		public int EntryCount => mEntries.Count;
		public IEnumerable<Entry> Points => mEntries;
		public int Color { get; set; }
		public int[] Colors = new int[0];
		public int HighLightColor { get; set; }
		public bool DrawValues = true;
		public float ValueTextSize; public int ValueTextColor;
		public void SetColors(int[] colors) { Colors = colors; if (colors.Length > 0) Color = colors[0]; }
		public void SetDrawValues(bool enabled) => DrawValues = enabled;
	}
	public partial class LineDataSet : DataSet, ILineDataSet
	{
		public LineDataSet(IList<Entry> entries, string label) : base(entries, label) { }
		public int[] CircleColors = new int[0];
		public void SetCircleColors(int[] colors) => CircleColors = colors;
	}
	public partial class CandleDataSet : DataSet, ICandleDataSet
	{
		public CandleDataSet(IList<CandleEntry> entries, string label) : base(entries, label) { }
		public int ShadowColor { get; set; }
		public float ShadowWidth { get; set; }
		public int DecreasingColor { get; set; }
		public int IncreasingColor { get; set; }
		public int NeutralColor { get; set; }
		public Android.Graphics.Paint.Style DecreasingPaintStyle { get; set; }
		public Android.Graphics.Paint.Style IncreasingPaintStyle { get; set; }
	}

	public partial class ChartData : Java.Lang.Object
	{
		public readonly List<IDataSet> DataSets;
		public ChartData(IEnumerable<IDataSet> sets) { DataSets = sets?.ToList() ?? new List<IDataSet>(); }
		public int EntryCount => DataSets.Sum(d => d.EntryCount);
		public void SetValueTextColor(int color) { foreach (var d in DataSets.OfType<DataSet>()) d.ValueTextColor = color; }
		public void SetValueTextSize(float size) { foreach (var d in DataSets.OfType<DataSet>()) d.ValueTextSize = size; }
	}
	public partial class LineData : ChartData
	{
		public LineData() : base(null) { }
		public LineData(IList<ILineDataSet> sets) : base(sets) { }
	}
	public partial class CandleData : ChartData
	{
		public CandleData(params ICandleDataSet[] sets) : base(sets) { }
	}
}

namespace MikePhil.Charting.Charts
{
	/// <summary>A chart view; on the phone's screen it lists each data set's points with their x-axis labels.</summary>
	public abstract partial class Chart : Android.Views.ViewGroup
	{
		protected Chart(Context context) : base(context) { }
		protected Chart(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public ChartData Data { get; set; }
		public XAxis XAxis { get; } = new XAxis();
		public Legend Legend { get; } = new Legend();
		public Description Description { get; set; } = new Description();
		public override string State()
		{
			if (Data == null || Data.DataSets.Count == 0) return "No chart data available.";
			var sb = new StringBuilder();
			foreach (var set in Data.DataSets)
				sb.Append(sb.Length > 0 ? "; " : "").Append(set.Label).Append(": ").Append(string.Join(", ", set.Points.Select(p => XAxis.Label(p.X) + "=" + p.ValueText)));
			return sb.ToString();
		}
	}
	public abstract partial class BarLineChartBase : Chart
	{
		protected BarLineChartBase(Context context) : base(context) { }
		protected BarLineChartBase(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public YAxis AxisLeft { get; } = new YAxis();
		public YAxis AxisRight { get; } = new YAxis();
		public float VisibleXRangeMinimum, VisibleXRangeMaximum, LowestVisibleX;
		public bool DrawBorders; public int BorderColor;
		public void SetVisibleXRangeMinimum(float range) => VisibleXRangeMinimum = range;
		public void SetVisibleXRangeMaximum(float range) => VisibleXRangeMaximum = range;
		/// <summary>
		/// This stub only records the value, as do the visible-range setters above it; the real
		/// chart rescales and scrolls its viewport.
		/// </summary>
		public void MoveViewToX(float x) => LowestVisibleX = x;
		public void SetDrawBorders(bool enabled) => DrawBorders = enabled;
		public void SetBorderColor(int color) => BorderColor = color;
	}
	public partial class LineChart : BarLineChartBase
	{
		public LineChart(Context context) : base(context) { }
		public LineChart(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}
	public partial class CandleStickChart : BarLineChartBase
	{
		public CandleStickChart(Context context) : base(context) { }
		public CandleStickChart(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}
}

namespace Com.Github.Mikephil.Charting.Charts
{
	// The Java class names the layouts use (com.github.mikephil.charting.charts.*), so the inflater finds the bound charts.
	public partial class LineChart : MikePhil.Charting.Charts.LineChart { public LineChart(Context context) : base(context) { } public LineChart(Context context, IAttributeSet attrs) : base(context, attrs) { } }
	public partial class CandleStickChart : MikePhil.Charting.Charts.CandleStickChart { public CandleStickChart(Context context) : base(context) { } public CandleStickChart(Context context, IAttributeSet attrs) : base(context, attrs) { } }
}
