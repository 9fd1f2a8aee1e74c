// Stand-in of Syncfusion.Xamarin.SfChart.Android (namespace Com.Syncfusion.Charts): a chart view that keeps
// its title, axes (with strip lines), series (items and binding paths, read back as Points), annotations,
// legend and behaviors; nothing is drawn. The tooltip behavior builds the tooltip view (GetView) for the data
// point nearest a value (Show) and shows it as the chart's child view, so the screen lists its texts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Com.Syncfusion.Charts
{
	public enum Visibility { Visible, Hidden, Gone }
	public enum ChartLegendIcon { SeriesType, Circle, Rectangle, StraightLine, Triangle, Diamond, Pentagon, Hexagon, InvertedTriangle, None }
	public enum ChartDock { Bottom, Top, Left, Right, Floating }
	public enum LabelPlacement { OnTicks, BetweenTicks }

	public class SfChart : FrameLayout
	{
		public SfChart (Context context) : base (context) { }
		public SfChart (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public SfChart (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		public ChartTitle Title { get; set; } = new ChartTitle ();
		public ChartAxis PrimaryAxis { get; set; }
		public ChartAxis SecondaryAxis { get; set; }
		public ChartSeriesCollection Series => series ??= new ChartSeriesCollection (this);
		public ChartAnnotationCollection Annotations { get; } = new ChartAnnotationCollection ();
		public ChartLegend Legend { get; set; } = new ChartLegend ();
		public ChartBehaviorCollection Behaviors => behaviors ??= new ChartBehaviorCollection (this);
		ChartBehaviorCollection behaviors;
		ChartSeriesCollection series;
		public Color AreaBackgroundColor { get; set; }
	}

	public class ChartLabelStyle : Java.Lang.Object
	{
		public Typeface Typeface { get; set; }
		public float TextSize { get; set; }
		public Color TextColor { get; set; }
		public Color BackgroundColor { get; set; }
		public float MarginTop { get; set; }
		public float MarginBottom { get; set; }
		public string LabelFormat { get; set; }
	}
	public class ChartTitle : ChartLabelStyle { public string Text { get; set; } }
	public class ChartAxisTitle : ChartTitle { }
	public class ChartAxisLabelStyle : ChartLabelStyle { }
	public class ChartLegendLabelStyle : ChartLabelStyle { }

	public abstract class ChartAxis : Java.Lang.Object
	{
		public ChartAxisTitle Title { get; set; } = new ChartAxisTitle ();
		public ChartAxisLabelStyle LabelStyle { get; set; } = new ChartAxisLabelStyle ();
		public Visibility Visibility { get; set; }
		public bool Inversed { get; set; }
		public bool OpposedPosition { get; set; }
		public bool ShowMajorGridLines { get; set; } = true;
		public bool ShowMinorGridLines { get; set; }
		public ChartStripLineCollection StripLines { get; } = new ChartStripLineCollection ();
	}
	public class NumericalAxis : ChartAxis
	{
		public double Minimum { get; set; } = double.NaN;
		public double Maximum { get; set; } = double.NaN;
		public double Interval { get; set; } = double.NaN;
	}
	public class CategoryAxis : ChartAxis
	{
		public double Interval { get; set; } = double.NaN;
		public LabelPlacement LabelPlacement { get; set; }
	}

	public class ChartStripLine : Java.Lang.Object
	{
		public double Start { get; set; }
		public double Width { get; set; }
		public Color FillColor { get; set; }
		public Visibility Visibility { get; set; }
		public string Text { get; set; }
	}
	public class NumericalStripLine : ChartStripLine
	{
		public double SegmentStart { get; set; }
		public double SegmentEnd { get; set; }
		public bool Segmented { get; set; }
	}

	public class ChartLegend : Java.Lang.Object
	{
		public Visibility Visibility { get; set; } = Visibility.Gone;
		public Visibility IconVisibility { get; set; }
		public ChartLegendLabelStyle LabelStyle { get; set; } = new ChartLegendLabelStyle ();
		public ChartTitle Title { get; set; } = new ChartTitle ();
		public float ItemMarginLeft { get; set; }
		public float ItemMarginRight { get; set; }
		public float ItemMarginTop { get; set; }
		public float ItemMarginBottom { get; set; }
		public float IconWidth { get; set; }
		public float IconHeight { get; set; }
		public ChartDock DockPosition { get; set; }
		public bool ToggleSeriesVisibility { get; set; }
	}

	/// <summary>A series: its items and how to read x and y from them (XBindingPath/YBindingPath).</summary>
	public abstract class ChartSeries : Java.Lang.Object
	{
		public IEnumerable ItemsSource { get; set; }
		public string XBindingPath { get; set; }
		public string YBindingPath { get; set; }
		public string Label { get; set; }
		public Color Color { get; set; }
		public Color StrokeColor { get; set; }
		public float StrokeWidth { get; set; }
		public ChartLegendIcon LegendIcon { get; set; }
		public bool TooltipEnabled { get; set; }
		public bool VisibilityOnLegend { get; set; } = true;
		public bool Visible { get; set; } = true;
		public bool EnableAnimation { get; set; }
		public ChartDataMarker DataMarker { get; set; }
		public SfChart Chart { get; internal set; }

		/// <summary>The data points: (x, y, item) read from ItemsSource by the binding paths.</summary>
		public IEnumerable<(object X, double Y, object Item)> Points => (ItemsSource ?? Array.Empty<object> ()).Cast<object> ()
			.Select (o => (Read (o, XBindingPath), Convert.ToDouble (Read (o, YBindingPath) ?? 0.0), o));

		static object Read (object item, string path)
			=> path == null ? item : item?.GetType ().GetProperty (path)?.GetValue (item) ?? item?.GetType ().GetField (path)?.GetValue (item);
	}
	public class LineSeries : ChartSeries { }
	public class FastLineSeries : ChartSeries { }
	public class SplineSeries : ChartSeries { }
	public class AreaSeries : ChartSeries { }
	public class ColumnSeries : ChartSeries { }
	public class BarSeries : ChartSeries { }
	public class StackingBarSeries : ChartSeries { }
	public class StackingColumnSeries : ChartSeries { }
	public class ScatterSeries : ChartSeries
	{
		public float ScatterHeight { get; set; }
		public float ScatterWidth { get; set; }
	}

	public class ChartDataMarker : Java.Lang.Object
	{
		public bool ShowLabel { get; set; }
		public bool ShowMarker { get; set; }
		public float MarkerWidth { get; set; }
		public float MarkerHeight { get; set; }
		public Color MarkerColor { get; set; }
		public ChartLabelStyle LabelStyle { get; set; } = new ChartLabelStyle ();
	}

	public abstract class ChartAnnotation : Java.Lang.Object { public Visibility Visibility { get; set; } }
	public class ShapeAnnotation : ChartAnnotation
	{
		public double X1 { get; set; }
		public double X2 { get; set; }
		public double Y1 { get; set; }
		public double Y2 { get; set; }
		public float StrokeWidth { get; set; }
		public Color StrokeColor { get; set; }
		public Color FillColor { get; set; }
		public string Text { get; set; }
	}
	public class RectangleAnnotation : ShapeAnnotation { }
	public class LineAnnotation : ShapeAnnotation { }

	public class ChartSeriesCollection : ObservableCollection<ChartSeries>
	{
		readonly SfChart chart;
		internal ChartSeriesCollection (SfChart chart) { this.chart = chart; }
		protected override void InsertItem (int index, ChartSeries item) { item.Chart = chart; base.InsertItem (index, item); }
	}
	public class ChartAnnotationCollection : ObservableCollection<ChartAnnotation> { }
	public class ChartStripLineCollection : ObservableCollection<ChartStripLine> { }
	public class ChartBehaviorCollection : ObservableCollection<ChartBehavior>
	{
		readonly SfChart chart;
		internal ChartBehaviorCollection (SfChart chart) { this.chart = chart; }
		protected override void InsertItem (int index, ChartBehavior item) { item.Chart = chart; base.InsertItem (index, item); }
	}

	public abstract class ChartBehavior : Java.Lang.Object { public SfChart Chart { get; internal set; } }
	/// <summary>
	/// Zooming and panning never happen in this stub; these settings are only kept.
	/// </summary>
	public class ChartZoomPanBehavior : ChartBehavior { public bool ZoomMode { get; set; } public bool SelectionZoomingEnabled { get; set; } }

	/// <summary>The tooltip of the chart's series that have TooltipEnabled.</summary>
	public class ChartTooltipBehavior : ChartBehavior
	{
		public Color BackgroundColor { get; set; }
		public Color StrokeColor { get; set; }
		public float StrokeWidth { get; set; }
		public Color TextColor { get; set; }
		public float TextSize { get; set; }
		/// <summary>
		/// Duration is only kept: a shown tooltip stays until Hide or the next Show, whereas
		/// Syncfusion hides it after this time.
		/// </summary>
		public int Duration { get; set; }
		/// <summary>The tooltip on the screen (a child of the chart), or null.</summary>
		public View Shown { get; private set; }

		/// <summary>The view shown for a data point; the app's subclasses fill the tooltip view.</summary>
		protected virtual View GetView (TooltipView tooltipView) => tooltipView;

		/// <summary>Shows the tooltip of the data point whose x (a number, or the category's position) is nearest
		/// pointX and then whose y is nearest pointY (values, as nothing is laid out on a screen).</summary>
		public void Show (float pointX, float pointY, bool isAnimated)
		{
			// isAnimated is ignored, so the tooltip always appears at once.
			Hide ();
			if (Chart == null) return;
			var best = Chart.Series.Where (s => s.TooltipEnabled && s.Visible)
				.SelectMany (s => s.Points.Select ((p, i) => (s, p, x: p.X is IConvertible c && !(p.X is string) ? c.ToDouble (null) : i)))
				.OrderBy (t => Math.Abs (t.x - pointX)).ThenBy (t => Math.Abs (t.p.Y - pointY)).FirstOrDefault ();
			if (best.s == null) return;
			var tooltip = new TooltipView (Chart.Context) { ChartDataPoint = best.p.Item, Series = best.s };
			Shown = GetView (tooltip);
			// The view is added with no position, so it sits at the chart's top-left corner rather
			// than beside the data point, where Syncfusion places it.
			Chart.AddView (Shown);
		}

		public void Hide () { if (Shown != null) Chart?.RemoveView (Shown); Shown = null; }
	}

	public class TooltipView : FrameLayout
	{
		public TooltipView (Context context) : base (context) { }
		public object ChartDataPoint { get; internal set; }
		public ChartSeries Series { get; internal set; }
	}
}

namespace Syncfusion.SfChart.Android
{
	/// <summary>The package's own namespace (the app imports it; the chart types are in Com.Syncfusion.Charts).</summary>
	public static class SfChartPackage { public const string Name = "Syncfusion.Xamarin.SfChart.Android"; }
}
