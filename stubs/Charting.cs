// Stand-in for System.Windows.Forms.DataVisualization.Charting (the .NET Framework chart control), used by
// tChartView.cs and FLiveDiags.cs. No package serves it and Mono's assembly of that name is a skeleton that throws, so
// it is not referenced. Chart is a plain Control that keeps the chart areas, series, points and legends it is given
// and draws, with GDI+, each area's axes, grid and labels and each series as lines (a DateTime X axis labels its
// values as dates). Minimum/Maximum pin an axis; otherwise it spans its series' values. ScaleView zooms an axis and
// PixelPositionToValue maps a pixel of the last drawing back to an axis value.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
  public enum AxisType { Primary, Secondary }
  /// <summary>
  /// Only the enum members the program sets are declared here, while the library's enums have many
  /// more (SeriesChartType alone has Line, Column, Pie and others). Every series is drawn as a
  /// plain line whatever its ChartType or MarkerStyle.
  /// </summary>
  public enum SeriesChartType { FastLine }
  public enum MarkerStyle { None }
  public enum ChartValueType { Auto, Double, DateTime }
  public enum IntervalAutoMode { FixedCount, VariableCount }
  public enum ChartDashStyle { Solid, Dot }
  public enum DateTimeIntervalType { Auto, Number, Seconds }
  /// <summary>
  /// DrawLegend always places the legend at the top of the chart, so Docking has no effect here,
  /// while the library docks a legend on whichever side Docking names.
  /// </summary>
  public enum Docking { Top }
  public enum LegendStyle { Column, Row }

  public class ElementPosition
  {
    // With Auto set the element takes the whole chart; otherwise Width and Height, in percent of the chart, from
    // its top left corner.
    public bool Auto { get; set; } = true;
    public float Height { get; set; } = 100f;
    public float Width { get; set; } = 100f;
  }

  public class LabelStyle
  {
    public Font Font { get; set; } = new Font(FontFamily.GenericSansSerif, 8f);
    public string Format { get; set; } = "";
    public bool IsEndLabelVisible { get; set; } = true;
    // An Interval of 0 leaves the label spacing to the axis.
    public double Interval { get; set; }
    /// <summary>
    /// IntervalOffset and the two interval types are ignored in this stub. Only Interval is read,
    /// and a DateTime axis picks its step from a fixed list of seconds, unlike the library, which
    /// applies the offset and the chosen date unit.
    /// </summary>
    public double IntervalOffset { get; set; }
    public DateTimeIntervalType IntervalOffsetType { get; set; }
    public DateTimeIntervalType IntervalType { get; set; }
  }

  /// <summary>
  /// Only Enabled, LineColor and LineDashStyle take effect here. Grid lines and ticks always fall
  /// on the label values, so Interval, IntervalOffset and the interval types of a grid or tick mark
  /// are ignored, unlike in the library.
  /// </summary>
  public class Grid
  {
    public bool Enabled { get; set; } = true;
    // An Interval of 0 puts the lines at the labels.
    public double Interval { get; set; }
    public double IntervalOffset { get; set; }
    public DateTimeIntervalType IntervalOffsetType { get; set; }
    public DateTimeIntervalType IntervalType { get; set; }
    public Color LineColor { get; set; } = Color.Black;
    public ChartDashStyle LineDashStyle { get; set; } = ChartDashStyle.Solid;
  }

  public class TickMark : Grid
  {
    // Length of a tick, in percent of the chart's height.
    public float Size { get; set; } = 1f;
  }

  /// <summary>
  /// These settings are only kept. This stub draws no cursor and offers no mouse selection, while
  /// the library lets the user move a cursor and select a range when IsUserEnabled or
  /// IsUserSelectionEnabled is set.
  /// </summary>
  public class Cursor
  {
    public DateTimeIntervalType IntervalOffsetType { get; set; }
    public DateTimeIntervalType IntervalType { get; set; }
    public bool IsUserEnabled { get; set; }
    public bool IsUserSelectionEnabled { get; set; }
    public ChartDashStyle LineDashStyle { get; set; } = ChartDashStyle.Solid;
  }

  public class AxisScaleView
  {
    private readonly Axis Owner;
    private double ZoomMinimum = double.NaN;
    private double ZoomMaximum = double.NaN;

    internal AxisScaleView(Axis AOwner) {
      Owner = AOwner;
    }

    internal bool IsZoomed => !double.IsNaN(ZoomMinimum);

    public double ViewMinimum => IsZoomed ? ZoomMinimum : Owner.GetRange().Item1;
    public double ViewMaximum => IsZoomed ? ZoomMaximum : Owner.GetRange().Item2;

    public void Zoom(double AViewStart, double AViewEnd) {
      ZoomMinimum = Math.Min(AViewStart, AViewEnd);
      ZoomMaximum = Math.Max(AViewStart, AViewEnd);
      Owner.Invalidate();
    }

    /// <summary>
    /// This drops the zoom completely and returns to the full span. The library's parameterless
    /// ZoomReset undoes only the last zoom and keeps earlier ones in its view history.
    /// </summary>
    public void ZoomReset() {
      ZoomMinimum = double.NaN;
      ZoomMaximum = double.NaN;
      Owner.Invalidate();
    }
  }

  public class Axis
  {
    internal readonly bool IsX;
    internal readonly bool IsSecondary;
    internal ChartArea Area;
    // Where ViewMinimum and ViewMaximum were drawn last (X: left and right, Y: bottom and top of the plot).
    internal float PixelStart;
    internal float PixelEnd;
    private double FMinimum = double.NaN;
    private double FMaximum = double.NaN;
    private string FTitle = "";

    internal Axis(bool AIsX, bool AIsSecondary) {
      IsX = AIsX;
      IsSecondary = AIsSecondary;
      ScaleView = new AxisScaleView(this);
    }

    public IntervalAutoMode IntervalAutoMode { get; set; } = IntervalAutoMode.FixedCount;
    public int LabelAutoFitMaxFontSize { get; set; } = 10;
    public LabelStyle LabelStyle { get; } = new LabelStyle();
    public Grid MajorGrid { get; } = new Grid();
    /// <summary>
    /// The minor grid is never drawn here, even when it is enabled, unlike in the library.
    /// </summary>
    public Grid MinorGrid { get; } = new Grid { Enabled = false };
    public TickMark MajorTickMark { get; } = new TickMark();
    public AxisScaleView ScaleView { get; }

    // NaN (the default) lets the axis span its series' values.
    public double Minimum { get => FMinimum; set { FMinimum = value; Invalidate(); } }
    public double Maximum { get => FMaximum; set { FMaximum = value; Invalidate(); } }
    /// <summary>
    /// Only the primary Y axis draws its title, rotated along the left edge. Titles set on AxisX,
    /// AxisX2 or AxisY2 are kept but never shown, while the library draws every axis title.
    /// </summary>
    public string Title { get => FTitle; set { FTitle = value ?? ""; Invalidate(); } }

    /// <summary>
    /// The axis value at APosition, a pixel of the chart along this axis, as the chart was last drawn; NaN before the
    /// first drawing.
    /// </summary>
    public double PixelPositionToValue(double APosition) {
      if (PixelEnd == PixelStart) {
        return double.NaN;
      }
      double AMin = ScaleView.ViewMinimum;
      double AMax = ScaleView.ViewMaximum;
      return AMin + (APosition - PixelStart) * (AMax - AMin) / (PixelEnd - PixelStart);
    }

    internal void Invalidate() {
      Area?.Chart?.Invalidate();
    }

    // The series drawn against this axis: every series on the primary X axis, and on a Y axis those of its type.
    internal IEnumerable<Series> AxisSeries() {
      if (Area?.Chart == null || (IsX && IsSecondary)) {
        return Enumerable.Empty<Series>();
      }
      var AType = IsSecondary ? AxisType.Secondary : AxisType.Primary;
      return Area.Chart.Series.Where(x => IsX || x.YAxisType == AType);
    }

    /// <summary>
    /// Only an X axis can label its values as dates. A series whose YValueType is DateTime still
    /// gets numeric Y labels, unlike in the library.
    /// </summary>
    internal bool IsDateTime => IsX && AxisSeries().Any(x => x.XValueType == ChartValueType.DateTime);

    /// <summary>
    /// The axis span: Minimum and Maximum where set, else the series' values (a Y axis rounded out to its label
    /// step), 0 to 100 with no values.
    /// </summary>
    internal Tuple<double, double> GetRange() {
      double AMin = double.MaxValue;
      double AMax = double.MinValue;
      foreach (var ASeries in AxisSeries()) {
        foreach (var APoint in ASeries.Points) {
          double AValue = IsX ? APoint.XValue : APoint.YValues[0];
          if (!double.IsNaN(AValue)) {
            AMin = Math.Min(AMin, AValue);
            AMax = Math.Max(AMax, AValue);
          }
        }
      }
      if (AMin > AMax) {
        AMin = 0;
        AMax = 100;
      }
      else if (AMin == AMax) {
        double AHalf = IsDateTime ? 1.0 / 86400 : 1;
        AMin -= AHalf;
        AMax += AHalf;
      }
      else if (!IsX) {
        double AStep = NiceStep(AMax - AMin, 5);
        AMin = Math.Floor(AMin / AStep) * AStep;
        AMax = Math.Ceiling(AMax / AStep) * AStep;
      }
      if (!double.IsNaN(Minimum)) {
        AMin = Minimum;
      }
      if (!double.IsNaN(Maximum)) {
        AMax = Maximum;
      }
      return Tuple.Create(AMin, AMax);
    }

    internal Font LabelFont() {
      var AFont = LabelStyle.Font;
      return (AFont.SizeInPoints > LabelAutoFitMaxFontSize) ? new Font(AFont.FontFamily, LabelAutoFitMaxFontSize, AFont.Style) : AFont;
    }

    internal string FormatLabel(double AValue) {
      if (IsDateTime) {
        return DateTime.FromOADate(AValue).ToString(string.IsNullOrEmpty(LabelStyle.Format) ? "g" : LabelStyle.Format, CultureInfo.CurrentCulture);
      }
      return AValue.ToString(string.IsNullOrEmpty(LabelStyle.Format) ? "G12" : LabelStyle.Format, CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// Label values from AMin to AMax at most ACount apart steps, at round multiples of the step (round seconds,
    /// minutes, hours or days on a DateTime axis).
    /// </summary>
    internal List<double> Ticks(double AMin, double AMax, int ACount, double AInterval) {
      var AList = new List<double>();
      if (!(AMax > AMin)) {
        return AList;
      }
      double AStep = (AInterval > 0) ? AInterval : (IsDateTime ? DateTimeStep(AMax - AMin, ACount) : NiceStep(AMax - AMin, ACount));
      for (double k = Math.Ceiling(AMin / AStep); k * AStep <= AMax + AStep * 1e-9 && AList.Count < 1000; k++) {
        AList.Add(k * AStep);
      }
      return AList;
    }

    internal static double NiceStep(double ASpan, int ACount) {
      double ARaw = ASpan / Math.Max(1, ACount);
      double AMagnitude = Math.Pow(10, Math.Floor(Math.Log10(ARaw)));
      double ANorm = ARaw / AMagnitude;
      return AMagnitude * ((ANorm <= 1) ? 1 : (ANorm <= 2) ? 2 : (ANorm <= 5) ? 5 : 10);
    }

    private static readonly double[] Seconds = { 1, 2, 5, 10, 15, 30, 60, 120, 300, 600, 900, 1800, 3600, 7200, 10800, 21600, 43200, 86400 };

    // A step in days (OADate units) of whole seconds, minutes, hours or days.
    internal static double DateTimeStep(double ASpan, int ACount) {
      double ARaw = ASpan * 86400 / Math.Max(1, ACount);
      foreach (var ASecond in Seconds) {
        if (ASecond >= ARaw) {
          return ASecond / 86400;
        }
      }
      return Math.Ceiling(NiceStep(ASpan, ACount));
    }
  }

  public class ChartArea
  {
    internal Chart Chart;

    public ChartArea() {
      AxisX = new Axis(true, false) { Area = this };
      AxisX2 = new Axis(true, true) { Area = this };
      AxisY = new Axis(false, false) { Area = this };
      AxisY2 = new Axis(false, true) { Area = this };
    }

    public string Name { get; set; } = "";
    public ElementPosition Position { get; } = new ElementPosition();
    public Axis AxisX { get; }
    /// <summary>
    /// AxisX2 gets pixel positions from DrawArea but is never drawn and has no series, because
    /// Series has no XAxisType in this stub.
    /// </summary>
    public Axis AxisX2 { get; }
    public Axis AxisY { get; }
    public Axis AxisY2 { get; }
    public Cursor CursorX { get; } = new Cursor();
    public Cursor CursorY { get; } = new Cursor();
  }

  public class Legend
  {
    public StringAlignment Alignment { get; set; } = StringAlignment.Near;
    public Docking Docking { get; set; } = Docking.Top;
    public LegendStyle LegendStyle { get; set; } = LegendStyle.Column;
    public string Name { get; set; } = "";
    /// <summary>
    /// TextWrapThreshold is ignored, so legend entries never wrap, unlike in the library.
    /// </summary>
    public int TextWrapThreshold { get; set; }
  }

  public class SmartLabelStyle
  {
    public bool Enabled { get; set; } = true;
  }

  public class DataPoint
  {
    internal DataPoint(double AXValue, double[] AYValues) {
      XValue = AXValue;
      YValues = AYValues;
    }

    public object Tag { get; set; }
    public double XValue { get; set; }
    internal double[] YValues;
  }

  public class DataPointCollection : IEnumerable<DataPoint>
  {
    private readonly Series Owner;
    private readonly List<DataPoint> Items = new List<DataPoint>();

    internal DataPointCollection(Series AOwner) {
      Owner = AOwner;
    }

    public int Count => Items.Count;

    public DataPoint this[int AIndex] => Items[AIndex];

    // A DateTime value is kept as its OLE Automation date, as the axes show it.
    private static double ToValue(object AValue) {
      return (AValue is DateTime ADateTime) ? ADateTime.ToOADate() : Convert.ToDouble(AValue, CultureInfo.InvariantCulture);
    }

    public int AddXY(object AXValue, params object[] AYValue) {
      Items.Add(new DataPoint(ToValue(AXValue), AYValue.Select(ToValue).ToArray()));
      Owner.Invalidate();
      return Items.Count - 1;
    }

    public void RemoveAt(int AIndex) {
      Items.RemoveAt(AIndex);
      Owner.Invalidate();
    }

    public IEnumerator<DataPoint> GetEnumerator() {
      return Items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() {
      return Items.GetEnumerator();
    }
  }

  public class Series
  {
    internal Chart Chart;

    public Series(string AName) {
      Name = AName;
      LegendText = AName;
      Points = new DataPointCollection(this);
    }

    public string Name { get; set; }
    public string LegendText { get; set; }
    public SmartLabelStyle SmartLabelStyle { get; } = new SmartLabelStyle();
    public SeriesChartType ChartType { get; set; } = SeriesChartType.FastLine;
    public MarkerStyle MarkerStyle { get; set; } = MarkerStyle.None;
    public ChartValueType XValueType { get; set; } = ChartValueType.Auto;
    public ChartValueType YValueType { get; set; } = ChartValueType.Auto;
    public AxisType YAxisType { get; set; } = AxisType.Primary;
    public DataPointCollection Points { get; }

    internal void Invalidate() {
      Chart?.Invalidate();
    }
  }

  public class ChartAreaCollection : IEnumerable<ChartArea>
  {
    private readonly Chart Owner;
    private readonly List<ChartArea> Items = new List<ChartArea>();

    internal ChartAreaCollection(Chart AOwner) {
      Owner = AOwner;
    }

    public ChartArea this[int AIndex] => Items[AIndex];

    public void Add(ChartArea AArea) {
      AArea.Chart = Owner;
      Items.Add(AArea);
      Owner.Invalidate();
    }

    public IEnumerator<ChartArea> GetEnumerator() {
      return Items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() {
      return Items.GetEnumerator();
    }
  }

  public class SeriesCollection : IEnumerable<Series>
  {
    private readonly Chart Owner;
    private readonly List<Series> Items = new List<Series>();

    internal SeriesCollection(Chart AOwner) {
      Owner = AOwner;
    }

    public int Count => Items.Count;

    public Series this[string AName] {
      get {
        var ASeries = Items.FirstOrDefault(x => x.Name == AName);
        if (ASeries == null) {
          throw new ArgumentException("A chart element with the name '" + AName + "' could not be found in the 'SeriesCollection'.");
        }
        return ASeries;
      }
    }

    internal int IndexOf(Series ASeries) {
      return Items.IndexOf(ASeries);
    }

    public Series Add(string AName) {
      if (Items.Any(x => x.Name == AName)) {
        throw new ArgumentException("A chart element with the name '" + AName + "' already exists in the 'SeriesCollection'.");
      }
      var ASeries = new Series(AName) { Chart = Owner };
      Items.Add(ASeries);
      Owner.Invalidate();
      return ASeries;
    }

    public void Clear() {
      foreach (var ASeries in Items) {
        ASeries.Chart = null;
      }
      Items.Clear();
      Owner.Invalidate();
    }

    public IEnumerator<Series> GetEnumerator() {
      return Items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() {
      return Items.GetEnumerator();
    }
  }

  public class LegendCollection
  {
    private readonly Chart Owner;
    private readonly List<Legend> Items = new List<Legend>();

    internal LegendCollection(Chart AOwner) {
      Owner = AOwner;
    }

    public int Count => Items.Count;

    internal Legend First => Items[0];

    public void Add(Legend ALegend) {
      Items.Add(ALegend);
      Owner.Invalidate();
    }

    public void Clear() {
      Items.Clear();
      Owner.Invalidate();
    }
  }

  public class Chart : Control, ISupportInitialize
  {
    // Line colours of the series, in the order they were added.
    private static readonly Color[] Palette = {
      Color.RoyalBlue, Color.OrangeRed, Color.ForestGreen, Color.DarkOrchid, Color.Goldenrod, Color.Teal, Color.Crimson, Color.SlateGray
    };

    private bool Initializing;

    public Chart() {
      ChartAreas = new ChartAreaCollection(this);
      Series = new SeriesCollection(this);
      Legends = new LegendCollection(this);
      BackColor = Color.White;
      SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
    }

    public ChartAreaCollection ChartAreas { get; }
    public SeriesCollection Series { get; }
    public LegendCollection Legends { get; }

    void ISupportInitialize.BeginInit() {
      Initializing = true;
    }

    void ISupportInitialize.EndInit() {
      Initializing = false;
      Invalidate();
    }

    internal Color SeriesColor(Series ASeries) {
      return Palette[Math.Max(0, Series.IndexOf(ASeries)) % Palette.Length];
    }

    protected override void OnPaint(PaintEventArgs e) {
      base.OnPaint(e);
      if (Initializing) {
        return;
      }
      var ABounds = ClientRectangle;
      if (Legends.Count > 0 && Series.Count > 0) {
        // Only the first legend is drawn, and it lists every series. The library draws each legend
        // in the collection.
        ABounds = DrawLegend(e.Graphics, Legends.First, ABounds);
      }
      foreach (var AArea in ChartAreas) {
        var ARect = AArea.Position.Auto ? ABounds
          : new Rectangle(ABounds.Left, ABounds.Top, (int)(ABounds.Width * AArea.Position.Width / 100), (int)(ABounds.Height * AArea.Position.Height / 100));
        DrawArea(e.Graphics, AArea, ARect);
      }
    }

    // Draws the legend docked at the top and gives back the room left below it.
    private Rectangle DrawLegend(Graphics g, Legend ALegend, Rectangle ABounds) {
      var AFont = Font;
      int ALine = AFont.Height + 2;
      var ATexts = Series.Select(x => x.LegendText ?? x.Name).ToList();
      var AWidths = ATexts.Select(x => (int)g.MeasureString(x, AFont).Width + ALine + 6).ToList();
      bool AColumn = ALegend.LegendStyle == LegendStyle.Column;
      int AWidth = AColumn ? AWidths.Max() : AWidths.Sum();
      int AHeight = (AColumn ? ATexts.Count : 1) * ALine + 4;
      int ALeft = (ALegend.Alignment == StringAlignment.Near) ? ABounds.Left + 4
        : (ALegend.Alignment == StringAlignment.Center) ? ABounds.Left + (ABounds.Width - AWidth) / 2 : ABounds.Right - AWidth - 4;
      int x = ALeft;
      int y = ABounds.Top + 2;
      int i = 0;
      foreach (var ASeries in Series) {
        using (var ABrush = new SolidBrush(SeriesColor(ASeries))) {
          g.FillRectangle(ABrush, x, y + ALine / 2 - 2, ALine - 4, 4);
        }
        TextRenderer.DrawText(g, ATexts[i], AFont, new Point(x + ALine, y), ForeColor);
        if (AColumn) {
          y += ALine;
        }
        else {
          x += AWidths[i];
        }
        i++;
      }
      return new Rectangle(ABounds.Left, ABounds.Top + AHeight, ABounds.Width, Math.Max(0, ABounds.Height - AHeight));
    }

    private static Pen GridPen(Grid AGrid) {
      return new Pen(AGrid.LineColor) { DashStyle = (AGrid.LineDashStyle == ChartDashStyle.Dot) ? DashStyle.Dot : DashStyle.Solid };
    }

    // Whether a label value falls on either end of the axis (within rounding).
    private static bool IsAtEnd(double AValue, double AMin, double AMax) {
      double AEpsilon = (AMax - AMin) * 1e-6;
      return (AValue <= AMin + AEpsilon) || (AValue >= AMax - AEpsilon);
    }

    // Maps AValue from AMin..AMax onto the pixels AStart..AEnd, kept within reach of GDI+.
    private static float ToPixel(double AValue, double AMin, double AMax, float AStart, float AEnd) {
      double APixel = AStart + (AValue - AMin) * (AEnd - AStart) / (AMax - AMin);
      return (float)Math.Max(-100000, Math.Min(100000, APixel));
    }

    private void DrawArea(Graphics g, ChartArea AArea, Rectangle ARect) {
      Axis X = AArea.AxisX;
      Axis Y = AArea.AxisY;
      Axis Y2 = AArea.AxisY2;
      bool AHasY2 = Y2.AxisSeries().Any();
      Font AXFont = X.LabelFont();
      Font AYFont = Y.LabelFont();
      Font AY2Font = Y2.LabelFont();

      double AXMin = X.ScaleView.ViewMinimum, AXMax = X.ScaleView.ViewMaximum;
      double AYMin = Y.ScaleView.ViewMinimum, AYMax = Y.ScaleView.ViewMaximum;
      double AY2Min = Y2.ScaleView.ViewMinimum, AY2Max = Y2.ScaleView.ViewMaximum;

      // The plot's height decides how many Y labels fit, and the Y labels' width decides the plot's left edge.
      int ATop = ARect.Top + AYFont.Height / 2 + 4;
      int ABottom = ARect.Bottom - AXFont.Height - 8;
      int ARows = (Y.IntervalAutoMode == IntervalAutoMode.VariableCount) ? Math.Max(2, (ABottom - ATop) / (AYFont.Height * 2)) : 5;
      var AYTicks = Y.Ticks(AYMin, AYMax, ARows, Y.LabelStyle.Interval);
      var AY2Ticks = AHasY2 ? Y2.Ticks(AY2Min, AY2Max, ARows, Y2.LabelStyle.Interval) : new List<double>();
      int ALeft = ARect.Left + 6 + AYTicks.Select(v => (int)g.MeasureString(Y.FormatLabel(v), AYFont).Width).DefaultIfEmpty(0).Max();
      if (Y.Title.Length > 0) {
        ALeft += Font.Height + 4;
      }
      int ARight = ARect.Right - 10 - (AHasY2 ? AY2Ticks.Select(v => (int)g.MeasureString(Y2.FormatLabel(v), AY2Font).Width).DefaultIfEmpty(0).Max() : 0);
      var APlot = Rectangle.FromLTRB(ALeft, ATop, Math.Max(ALeft + 1, ARight), Math.Max(ATop + 1, ABottom));

      int ALabelWidth = (int)g.MeasureString(X.FormatLabel(AXMax), AXFont).Width + 20;
      int AColumns = (X.IntervalAutoMode == IntervalAutoMode.VariableCount) ? Math.Max(2, APlot.Width / ALabelWidth) : 5;
      var AXTicks = X.Ticks(AXMin, AXMax, AColumns, X.LabelStyle.Interval);

      X.PixelStart = AArea.AxisX2.PixelStart = APlot.Left;
      X.PixelEnd = AArea.AxisX2.PixelEnd = APlot.Right;
      Y.PixelStart = Y2.PixelStart = APlot.Bottom;
      Y.PixelEnd = Y2.PixelEnd = APlot.Top;

      int ATick = Math.Max(2, (int)(Height * X.MajorTickMark.Size / 100));
      var AAxisPen = Pens.Gray;
      using (var AXGrid = GridPen(X.MajorGrid))
      using (var AXTickPen = GridPen(X.MajorTickMark))
      using (var ABrush = new SolidBrush(ForeColor)) {
        foreach (var v in AXTicks) {
          float px = ToPixel(v, AXMin, AXMax, APlot.Left, APlot.Right);
          if (X.MajorGrid.Enabled) {
            g.DrawLine(AXGrid, px, APlot.Top, px, APlot.Bottom);
          }
          if (X.MajorTickMark.Enabled) {
            g.DrawLine(AXTickPen, px, APlot.Bottom, px, APlot.Bottom + ATick);
          }
          bool AEnd = IsAtEnd(v, AXMin, AXMax);
          if (!AEnd || X.LabelStyle.IsEndLabelVisible) {
            string AText = X.FormatLabel(v);
            var ASize = g.MeasureString(AText, AXFont);
            g.DrawString(AText, AXFont, ABrush, px - ASize.Width / 2, APlot.Bottom + ATick + 1);
          }
        }
      }
      DrawYAxis(g, Y, AYTicks, AYMin, AYMax, APlot, AYFont, APlot.Left, -1);
      if (AHasY2) {
        DrawYAxis(g, Y2, AY2Ticks, AY2Min, AY2Max, APlot, AY2Font, APlot.Right, 1);
      }
      if (Y.Title.Length > 0) {
        var AState = g.Save();
        g.TranslateTransform(ARect.Left + 2, APlot.Top + APlot.Height / 2);
        g.RotateTransform(-90);
        using (var ABrush = new SolidBrush(ForeColor)) {
          var ASize = g.MeasureString(Y.Title, Font);
          g.DrawString(Y.Title, Font, ABrush, -ASize.Width / 2, 0);
        }
        g.Restore(AState);
      }
      g.DrawRectangle(AAxisPen, APlot);

      var AClip = g.Clip;
      g.SetClip(APlot);
      foreach (var ASeries in Series) {
        bool ASecondary = ASeries.YAxisType == AxisType.Secondary;
        double AMin = ASecondary ? AY2Min : AYMin;
        double AMax = ASecondary ? AY2Max : AYMax;
        var APoints = ASeries.Points
          .Select(p => new PointF(ToPixel(p.XValue, AXMin, AXMax, APlot.Left, APlot.Right), ToPixel(p.YValues[0], AMin, AMax, APlot.Bottom, APlot.Top)))
          .ToArray();
        using (var APen = new Pen(SeriesColor(ASeries), 1.5f)) {
          if (APoints.Length > 1) {
            g.DrawLines(APen, APoints);
          }
          else if (APoints.Length == 1) {
            g.DrawRectangle(APen, APoints[0].X - 1, APoints[0].Y - 1, 2, 2);
          }
        }
      }
      g.Clip = AClip;
    }

    // Grid lines, ticks and labels of a Y axis on the left (ASide -1) or right (ASide 1) edge of the plot.
    private void DrawYAxis(Graphics g, Axis AAxis, List<double> ATicks, double AMin, double AMax, Rectangle APlot, Font AFont, int AEdge, int ASide) {
      int ATick = Math.Max(2, (int)(Height * AAxis.MajorTickMark.Size / 100));
      using (var AGrid = GridPen(AAxis.MajorGrid))
      using (var ATickPen = GridPen(AAxis.MajorTickMark))
      using (var ABrush = new SolidBrush(ForeColor)) {
        foreach (var v in ATicks) {
          float py = ToPixel(v, AMin, AMax, APlot.Bottom, APlot.Top);
          if (AAxis.MajorGrid.Enabled) {
            g.DrawLine(AGrid, APlot.Left, py, APlot.Right, py);
          }
          if (AAxis.MajorTickMark.Enabled) {
            g.DrawLine(ATickPen, AEdge, py, AEdge + ASide * ATick, py);
          }
          bool AEnd = IsAtEnd(v, AMin, AMax);
          if (!AEnd || AAxis.LabelStyle.IsEndLabelVisible) {
            string AText = AAxis.FormatLabel(v);
            var ASize = g.MeasureString(AText, AFont);
            float x = (ASide < 0) ? AEdge - ATick - 1 - ASize.Width : AEdge + ATick + 1;
            g.DrawString(AText, AFont, ABrush, x, py - ASize.Height / 2);
          }
        }
      }
    }
  }
}
