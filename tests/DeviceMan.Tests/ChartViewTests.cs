/*
 * Tests tChartView through its public members. A shown chart is screen-captured to tell whether a
 * series line was drawn, RemovePoints is checked against the points and time-axis limits it
 * leaves, and the legend count is followed as series are added and the chart is cleared.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using DeviceMan;
using Xunit;

namespace DeviceMan.Tests
{
  // The live diagnostics chart (tChartView.cs, fed by FLiveDiags): time-stamped values plotted as lines, old points
  // pruned, the legend shown once two series exist.
  public class ChartViewTests
  {
    /// <summary>
    /// A fixed base time, with points placed whole seconds after it so that cut-offs and axis
    /// limits compare exactly.
    /// </summary>
    static readonly DateTime T0 = new DateTime(2024, 5, 1, 10, 0, 0);

    // Whether the chart shows any coloured pixel: its axes, grid and labels are grey, the series lines are not.
    static bool ShowsColouredLine(Chart AChart) {
      // Refresh and DoEvents let the chart paint before the screen copy. CopyFromScreen reads the
      // real screen, so the caller has to show its form first.
      AChart.Refresh();
      Application.DoEvents();
      using (var AImage = new Bitmap(AChart.Width, AChart.Height)) {
        using (var g = Graphics.FromImage(AImage)) g.CopyFromScreen(AChart.PointToScreen(Point.Empty), Point.Empty, AChart.Size);
        for (int x = 0; x < AImage.Width; x++)
          for (int y = 0; y < AImage.Height; y++) {
            var c = AImage.GetPixel(x, y);
            // This is the spread between the strongest and the weakest channel. Greys have a
            // spread of 0, while a pure blue pixel (0,0,255) has 255, well above 60.
            if (Math.Max(c.R, Math.Max(c.G, c.B)) - Math.Min(c.R, Math.Min(c.G, c.B)) > 60) return true;
          }
      }
      return false;
    }

    [Fact]
    public void Draws_the_points_it_is_given_as_a_line() {
      using (var AForm = new Form { Size = new Size(500, 300) }) {
        var AView = new tChartView("Power_Voltage", "Voltage");
        AForm.Controls.Add(AView);
        AForm.Show();
        Assert.False(ShowsColouredLine(AView.chart));

        for (int i = 0; i < 30; i++) {
          AView.AddPoint("Voltage", T0.AddSeconds(i), 12 + Math.Sin(i / 3.0), AxisType.Primary, "V");
        }
        Assert.True(ShowsColouredLine(AView.chart));
      }
    }

    [Fact]
    public void RemovePoints_drops_the_older_points_and_pins_the_time_axis_to_the_rest() {
      var AView = new tChartView("Power_Voltage", "Voltage");
      for (int i = 0; i < 4; i++) {
        AView.AddPoint("Voltage", T0.AddSeconds(i), i, AxisType.Primary, "V");
      }

      // The points sit at 0, 1, 2 and 3 s. Cutting at 2 s keeps the points at 2 and 3 s, so the
      // count is 2 and the axis runs from 2 to 3 s.
      AView.RemovePoints(T0.AddSeconds(2));

      var APoints = AView.chart.Series["Voltage"].Points;
      Assert.Equal(2, APoints.Count);
      // Each point's Tag holds its time in ticks. The axis limits are OLE dates, compared to 9
      // decimal places.
      Assert.Equal(T0.AddSeconds(2).Ticks, (long)APoints[0].Tag);
      Assert.Equal(T0.AddSeconds(2).ToOADate(), AView.chart.ChartAreas[0].AxisX.Minimum, 9);
      Assert.Equal(T0.AddSeconds(3).ToOADate(), AView.chart.ChartAreas[0].AxisX.Maximum, 9);
    }

    [Fact]
    public void Shows_the_legend_only_while_two_or_more_series_exist() {
      var AView = new tChartView("Power", "Power");
      AView.AddPoint("Voltage", T0, 12, AxisType.Primary, "V");
      Assert.Equal(0, AView.chart.Legends.Count);
      AView.AddPoint("Current", T0, 2, AxisType.Primary, "A");
      Assert.Equal(1, AView.chart.Legends.Count);

      AView.DoClearChart();
      AView.AddPoint("Voltage", T0, 12, AxisType.Primary, "V");
      Assert.Equal(0, AView.chart.Legends.Count);
    }
  }
}
