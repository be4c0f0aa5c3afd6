/*
 * Builds a panel that shows a chart under a white strip holding a bold title and three icon
 * buttons, and plots time-stamped values as fast line series on a primary or secondary Y axis.
 * Callers feed data through AddPoint, which creates a series the first time its name appears, tags
 * each point with its time in ticks and shows the legend only while two or more series exist.
 * RemovePoints uses those tags to drop old points and pins the shared X axis to what remains.
 * Wheel-up zooms all three axes around the cursor and wheel-down undoes the zoom. The buttons only
 * invoke the public Action fields, and CaptureChartImage hides them while it renders the panel to
 * a bitmap.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace DeviceMan
{
	/// <summary>
	/// Fills its parent and holds exactly two children: the header strip and the chart that fills
	/// the rest.
	/// </summary>
	public class tChartView : Panel
	{
		/// <summary>
		/// Public, so owners can read or restyle series directly. All methods here assume its
		/// single chart area is chartArea1, reached as ChartAreas[0].
		/// </summary>
		public Chart chart;

		/// <summary>
		/// Invoked by the save button. While it is null, a click does nothing.
		/// </summary>
		public Action OnSaveClick;

		public Action OnResetClick;

		public Action OnSettingsClick;

		private Label labelChartTitle;

		private Panel panelChartsTop;

		private Button buttonChartSave;

		private Button buttonChartRestart;

		private Button buttonChartSettings;

		private ChartArea chartArea1;

		private Legend legend1;

		/// <summary>
		/// Set once from the constructor argument and read-only afterwards.
		/// </summary>
		public string ChartName { get; }

		/// <summary>
		/// Holds the same text the constructor puts into the title label.
		/// </summary>
		public string ChartTitle { get; }

		public tChartView(string AName, string ATitle)
		{
			this.ChartName = AName;
			this.ChartTitle = ATitle;
			chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
			legend1 = new System.Windows.Forms.DataVisualization.Charting.Legend();
			chart = new System.Windows.Forms.DataVisualization.Charting.Chart();
			panelChartsTop = new System.Windows.Forms.Panel();
			buttonChartSave = new System.Windows.Forms.Button();
			buttonChartRestart = new System.Windows.Forms.Button();
			buttonChartSettings = new System.Windows.Forms.Button();
			labelChartTitle = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)chart).BeginInit();
			panelChartsTop.SuspendLayout();
			base.SuspendLayout();
			// Docked controls are laid out from the last added, so the header strip claims its 25
			// pixels at the top before the chart fills the remaining space. Reversing these adds
			// would let the chart cover the strip.
			base.Controls.Add(chart);
			base.Controls.Add(panelChartsTop);
			base.Dock = DockStyle.Fill;
			base.Location = new System.Drawing.Point(0, 0);
			base.Name = "panelCharts";
			base.Size = new System.Drawing.Size(100, 100);
			base.TabIndex = 3;
			chartArea1.AxisX.IntervalAutoMode = System.Windows.Forms.DataVisualization.Charting.IntervalAutoMode.VariableCount;
			chartArea1.AxisX.LabelAutoFitMaxFontSize = 7;
			chartArea1.AxisX.LabelStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 7f);
			// "g" is the general date and time pattern, so X labels show a date with a short time,
			// matching the DateTime X values set in AddSeries.
			chartArea1.AxisX.LabelStyle.Format = "g";
			chartArea1.AxisX.LabelStyle.IsEndLabelVisible = false;
			chartArea1.AxisX.MajorGrid.LineColor = System.Drawing.Color.Gainsboro;
			chartArea1.AxisX.MajorGrid.LineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Dot;
			chartArea1.AxisX.MajorTickMark.LineColor = System.Drawing.Color.Gainsboro;
			chartArea1.AxisX2.MajorGrid.Enabled = false;
			chartArea1.AxisX2.MajorTickMark.Enabled = false;
			chartArea1.AxisY.IntervalAutoMode = System.Windows.Forms.DataVisualization.Charting.IntervalAutoMode.VariableCount;
			chartArea1.AxisY.LabelAutoFitMaxFontSize = 8;
			// Interval values of 0.0 on the label, grid and tick settings below leave spacing to
			// the chart's automatic calculation.
			chartArea1.AxisY.LabelStyle.Interval = 0.0;
			chartArea1.AxisY.LabelStyle.IntervalOffset = 0.0;
			chartArea1.AxisY.LabelStyle.IntervalOffsetType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Auto;
			chartArea1.AxisY.LabelStyle.IntervalType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Auto;
			chartArea1.AxisY.MajorGrid.Interval = 0.0;
			chartArea1.AxisY.MajorGrid.LineColor = System.Drawing.Color.DarkGray;
			chartArea1.AxisY.MajorGrid.LineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Dot;
			chartArea1.AxisY.MajorTickMark.Interval = 0.0;
			chartArea1.AxisY.MajorTickMark.IntervalOffset = 0.0;
			chartArea1.AxisY.MajorTickMark.IntervalOffsetType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Auto;
			chartArea1.AxisY.MajorTickMark.IntervalType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Auto;
			chartArea1.AxisY.MajorTickMark.LineColor = System.Drawing.Color.DarkGray;
			chartArea1.AxisY.MajorTickMark.Size = 0.25f;
			chartArea1.AxisY.MinorGrid.Enabled = false;
			chartArea1.AxisY2.LabelAutoFitMaxFontSize = 8;
			chartArea1.AxisY2.LabelStyle.Interval = 0.0;
			chartArea1.AxisY2.LabelStyle.IntervalOffset = 0.0;
			chartArea1.AxisY2.LabelStyle.IntervalOffsetType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Auto;
			chartArea1.AxisY2.LabelStyle.IntervalType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Auto;
			chartArea1.AxisY2.MajorGrid.Interval = 0.0;
			chartArea1.AxisY2.MajorGrid.IntervalOffset = 0.0;
			chartArea1.AxisY2.MajorGrid.IntervalOffsetType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Auto;
			chartArea1.AxisY2.MajorGrid.IntervalType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Auto;
			chartArea1.AxisY2.MajorGrid.LineColor = System.Drawing.Color.DarkGray;
			chartArea1.AxisY2.MajorGrid.LineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Dot;
			chartArea1.AxisY2.MajorTickMark.Interval = 0.0;
			chartArea1.AxisY2.MajorTickMark.IntervalOffset = 0.0;
			chartArea1.AxisY2.MajorTickMark.IntervalOffsetType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Auto;
			chartArea1.AxisY2.MajorTickMark.IntervalType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Auto;
			chartArea1.AxisY2.MajorTickMark.LineColor = System.Drawing.Color.DarkGray;
			chartArea1.AxisY2.MajorTickMark.Size = 0.25f;
			chartArea1.AxisY2.MinorGrid.Enabled = false;
			chartArea1.CursorX.IntervalOffsetType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Seconds;
			chartArea1.CursorX.IntervalType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Seconds;
			chartArea1.CursorX.IsUserSelectionEnabled = true;
			chartArea1.CursorY.IntervalOffsetType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Number;
			chartArea1.CursorY.IntervalType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Number;
			chartArea1.CursorY.IsUserEnabled = true;
			chartArea1.CursorY.IsUserSelectionEnabled = true;
			chartArea1.CursorY.LineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Dot;
			chartArea1.Name = "ChartArea1";
			// With automatic positioning off, the area's 100 by 100 position means it spans the
			// whole chart surface, measured in percent.
			chartArea1.Position.Auto = false;
			chartArea1.Position.Height = 100f;
			chartArea1.Position.Width = 100f;
			// These lines set several cursor properties a second time. The last assignment is the
			// one in effect, so CursorY ends with user interaction enabled.
			chartArea1.CursorX.IntervalType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Seconds;
			chartArea1.CursorY.IsUserEnabled = false;
			chartArea1.CursorX.IsUserSelectionEnabled = true;
			chartArea1.CursorY.IntervalType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Number;
			chartArea1.CursorY.IsUserEnabled = true;
			chartArea1.CursorY.IsUserSelectionEnabled = true;
			chart.ChartAreas.Add(chartArea1);
			chart.Dock = DockStyle.Fill;
			legend1.Alignment = System.Drawing.StringAlignment.Far;
			legend1.Docking = System.Windows.Forms.DataVisualization.Charting.Docking.Top;
			legend1.LegendStyle = LegendStyle.Column;
			legend1.Name = "Legend1";
			// A threshold of 0 turns off wrapping of legend text.
			legend1.TextWrapThreshold = 0;
			chart.Location = new System.Drawing.Point(0, 25);
			chart.Name = "chart";
			chart.Size = new System.Drawing.Size(100, 100);
			chart.TabIndex = 3;
			chart.TabStop = false;
			chart.MouseWheel += Chart_MouseWheel;
			// The buttons all dock right and are laid out from the last added, so settings sits at
			// the far right, then restart, then save. The left-docked title takes the left edge.
			panelChartsTop.Controls.Add(buttonChartSave);
			panelChartsTop.Controls.Add(buttonChartRestart);
			panelChartsTop.Controls.Add(buttonChartSettings);
			panelChartsTop.Controls.Add(labelChartTitle);
			panelChartsTop.BackColor = System.Drawing.Color.White;
			panelChartsTop.Dock = DockStyle.Top;
			panelChartsTop.Location = new System.Drawing.Point(0, 0);
			panelChartsTop.Name = "panelChartsTop";
			panelChartsTop.Padding = new Padding(4, 0, 0, 0);
			panelChartsTop.Size = new System.Drawing.Size(100, 25);
			panelChartsTop.TabIndex = 0;
			buttonChartSave.BackColor = System.Drawing.Color.White;
			buttonChartSave.Dock = DockStyle.Right;
			buttonChartSave.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
			buttonChartSave.FlatAppearance.BorderSize = 0;
			buttonChartSave.FlatStyle = FlatStyle.Flat;
			buttonChartSave.Image = DeviceMan.Properties.Resources.save_16;
			buttonChartSave.Location = new System.Drawing.Point(0, 0);
			buttonChartSave.Name = "buttonChartSave";
			buttonChartSave.Size = new System.Drawing.Size(50, 25);
			buttonChartSave.TabIndex = 3;
			buttonChartSave.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			buttonChartSave.UseVisualStyleBackColor = false;
			buttonChartSave.Click += delegate
			{
				this.OnSaveClick?.Invoke();
			};
			buttonChartRestart.BackColor = System.Drawing.Color.White;
			buttonChartRestart.Dock = DockStyle.Right;
			buttonChartRestart.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
			buttonChartRestart.FlatAppearance.BorderSize = 0;
			buttonChartRestart.FlatStyle = FlatStyle.Flat;
			buttonChartRestart.Image = DeviceMan.Properties.Resources.restart_16;
			buttonChartRestart.Location = new System.Drawing.Point(0, 0);
			buttonChartRestart.Name = "buttonChartRestart";
			buttonChartRestart.Size = new System.Drawing.Size(50, 25);
			buttonChartRestart.TabIndex = 4;
			buttonChartRestart.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			buttonChartRestart.UseVisualStyleBackColor = false;
			buttonChartRestart.Click += delegate
			{
				this.OnResetClick?.Invoke();
			};
			buttonChartSettings.BackColor = System.Drawing.Color.White;
			buttonChartSettings.Dock = DockStyle.Right;
			buttonChartSettings.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
			buttonChartSettings.FlatAppearance.BorderSize = 0;
			buttonChartSettings.FlatStyle = FlatStyle.Flat;
			buttonChartSettings.Image = DeviceMan.Properties.Resources.settings_16;
			buttonChartSettings.Location = new System.Drawing.Point(0, 0);
			buttonChartSettings.Name = "buttonChartSettings";
			buttonChartSettings.Size = new System.Drawing.Size(50, 25);
			buttonChartSettings.TabIndex = 5;
			buttonChartSettings.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			buttonChartSettings.UseVisualStyleBackColor = false;
			buttonChartSettings.Click += delegate
			{
				this.OnSettingsClick?.Invoke();
			};
			labelChartTitle.Dock = DockStyle.Left;
			labelChartTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			labelChartTitle.Location = new System.Drawing.Point(0, 0);
			labelChartTitle.Name = "labelChartTitle";
			labelChartTitle.Size = new System.Drawing.Size(500, 25);
			labelChartTitle.TabIndex = 0;
			labelChartTitle.Text = ATitle;
			labelChartTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			base.ResumeLayout(performLayout: false);
			base.PerformLayout();
			panelChartsTop.ResumeLayout(performLayout: false);
			((System.ComponentModel.ISupportInitialize)chart).EndInit();
		}

		/// <summary>
		/// Creates the series only if no series has exactly this name (a case-sensitive match). A
		/// repeat call leaves the series' existing axis and the axis title unchanged.
		/// </summary>
		private void AddSeries(string ASeriesName, AxisType AAxisType, string AAxisTitle)
		{
			try
			{
				bool seriesExists = false;
				foreach (Series item in chart.Series)
				{
					if (item.Name.Equals(ASeriesName))
					{
						seriesExists = true;
						break;
					}
				}
				if (!seriesExists)
				{
					chart.Series.Add(ASeriesName);
					chart.Series[ASeriesName].LegendText = ASeriesName;
					chart.Series[ASeriesName].SmartLabelStyle.Enabled = false;
					// Both branches set the same line type and no markers. The axis choice itself
					// takes effect through YAxisType below.
					if (AAxisType == AxisType.Primary)
					{
						chart.Series[ASeriesName].ChartType = SeriesChartType.FastLine;
						chart.Series[ASeriesName].MarkerStyle = MarkerStyle.None;
					}
					else if (AAxisType == AxisType.Secondary)
					{
						chart.Series[ASeriesName].ChartType = SeriesChartType.FastLine;
						chart.Series[ASeriesName].MarkerStyle = MarkerStyle.None;
					}
					chart.Series[ASeriesName].XValueType = ChartValueType.DateTime;
					chart.Series[ASeriesName].YValueType = ChartValueType.Double;
					chart.Series[ASeriesName].YAxisType = AAxisType;
					// The title goes to the Y axis the new series uses.
					if (AAxisType == AxisType.Secondary)
					{
						chartArea1.AxisY2.Title = AAxisTitle;
					}
					else
					{
						chartArea1.AxisY.Title = AAxisTitle;
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// A positive Delta (wheel rolled away from the user) zooms in by that amount, a negative
		/// one undoes the zoom, and zero does nothing.
		/// </summary>
		private void Chart_MouseWheel(object sender, MouseEventArgs e)
		{
			if (e.Delta > 0)
			{
				ZoomChart(e.Location, e.Delta);
			}
			else if (e.Delta < 0)
			{
				ResetChartZoom();
			}
		}

		/// <summary>
		/// Moves each view bound toward the value under the cursor by ADelta/1000 of its distance,
		/// so the point under the mouse keeps its place on screen. Example: X view 0..100, cursor
		/// at 40, ADelta 120 gives min 0+120*40/1000=4.8 and max 100-120*60/1000=92.8. The view is
		/// 12% narrower, and 40 is still 40% of the way across.
		/// </summary>
		private void ZoomChart(Point APoint, int ADelta)
		{
			try
			{
				double viewMinimum = chart.ChartAreas[0].AxisX.ScaleView.ViewMinimum;
				double viewMaximum = chart.ChartAreas[0].AxisX.ScaleView.ViewMaximum;
				double x = chart.ChartAreas[0].AxisX.PixelPositionToValue(APoint.X);
				double viewMinimumY = chart.ChartAreas[0].AxisY.ScaleView.ViewMinimum;
				double viewMaximumY = chart.ChartAreas[0].AxisY.ScaleView.ViewMaximum;
				double y = chart.ChartAreas[0].AxisY.PixelPositionToValue(APoint.Y);
				double viewMinimumY2 = chart.ChartAreas[0].AxisY2.ScaleView.ViewMinimum;
				double viewMaximumY2 = chart.ChartAreas[0].AxisY2.ScaleView.ViewMaximum;
				double y2 = chart.ChartAreas[0].AxisY2.PixelPositionToValue(APoint.Y);
				double newMinX = viewMinimum + (double)ADelta * (x - viewMinimum) / 1000.0;
				double newMaxX = viewMaximum - (double)ADelta * (viewMaximum - x) / 1000.0;
				double newMinY = viewMinimumY + (double)ADelta * (y - viewMinimumY) / 1000.0;
				double newMaxY = viewMaximumY - (double)ADelta * (viewMaximumY - y) / 1000.0;
				double newMinY2 = viewMinimumY2 + (double)ADelta * (y2 - viewMinimumY2) / 1000.0;
				double newMaxY2 = viewMaximumY2 - (double)ADelta * (viewMaximumY2 - y2) / 1000.0;
				// Zooms only if all three ranges stay positive. An ADelta above 1000 would move
				// each bound past the cursor, making the width negative, so that event is ignored.
				if (newMaxX - newMinX > 0.0 && newMaxY - newMinY > 0.0 && newMaxY2 - newMinY2 > 0.0)
				{
					chart.ChartAreas[0].AxisX.ScaleView.Zoom(newMinX, newMaxX);
					chart.ChartAreas[0].AxisY.ScaleView.Zoom(newMinY, newMaxY);
					chart.ChartAreas[0].AxisY2.ScaleView.Zoom(newMinY2, newMaxY2);
					// Zoomed ranges can be narrow, so the Y labels get a fixed two decimals.
					// ResetChartZoom clears this format again.
					chart.ChartAreas[0].AxisY.LabelStyle.Format = "f2";
					chart.ChartAreas[0].AxisY2.LabelStyle.Format = "f2";
				}
			}
			catch
			{
			}
		}

		private void ResetChartZoom()
		{
			try
			{
				chart.ChartAreas[0].AxisX.ScaleView.ZoomReset();
				chart.ChartAreas[0].AxisY.ScaleView.ZoomReset();
				chart.ChartAreas[0].AxisY2.ScaleView.ZoomReset();
				// An empty format returns the Y labels to the chart's default formatting.
				chart.ChartAreas[0].AxisY.LabelStyle.Format = "";
				chart.ChartAreas[0].AxisY2.LabelStyle.Format = "";
			}
			catch
			{
			}
		}

		/// <summary>
		/// Every point added here carries its time in ticks as a boxed long in Tag. RemovePoints
		/// casts Tag back to long, so points added to the series by other means must carry the same
		/// kind of tag.
		/// </summary>
		public void AddPoint(string ASeriesName, DateTime ADateTime, double AValue, AxisType AAxisType, string AAxisTitle)
		{
			try
			{
				AddSeries(ASeriesName, AAxisType, AAxisTitle);
				int index = chart.Series[ASeriesName].Points.AddXY(ADateTime, AValue);
				chart.Series[ASeriesName].Points[index].Tag = ADateTime.Ticks;
				// Shows the legend once a second series exists and removes it when at most one
				// remains. The count check keeps legend1 from being added twice.
				if (chart.Series.Count > 1 && chart.Legends.Count == 0)
				{
					chart.Legends.Add(legend1);
				}
				else if (chart.Series.Count <= 1 && chart.Legends.Count > 0)
				{
					chart.Legends.Clear();
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// The X axis is shared, so each series overwrites the Maximum and Minimum set by the one
		/// before. The last series with points decides the final range. Both pins assume each
		/// series' points were added in time order.
		/// </summary>
		public void RemovePoints(DateTime ATime)
		{
			foreach (Series series in chart.Series)
			{
				try
				{
					if (series.Points.Count > 0)
					{
						// The Maximum is taken from the last point before pruning. It stays set
						// even if every point of this series is then removed.
						chart.ChartAreas[0].AxisX.Maximum = series.Points[series.Points.Count - 1].XValue;
					}
					if (series.Points.Count > 0)
					{
						for (int k = 0; k < series.Points.Count; k++)
						{
							if ((long)series.Points[k].Tag < ATime.Ticks)
							{
								series.Points.RemoveAt(k);
								// Steps back after a removal so the point that moved into slot k
								// is tested too. Without this, one of two adjacent old points
								// would be skipped.
								k--;
							}
						}
					}
					if (series.Points.Count > 0)
					{
						// Fixing Minimum and Maximum turns off automatic X scaling for later
						// points until the owner changes them again.
						chart.ChartAreas[0].AxisX.Minimum = series.Points[0].XValue;
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Renders the whole panel, including the title strip, at its current size. The caller owns
		/// the returned bitmap and must dispose of it.
		/// </summary>
		public Bitmap CaptureChartImage()
		{
			buttonChartSave.Visible = false;
			buttonChartRestart.Visible = false;
			buttonChartSettings.Visible = false;
			try
			{
				int width = Size.Width;
				int height = Size.Height;
				Bitmap bitmap = new Bitmap(width, height);
				DrawToBitmap(bitmap, new Rectangle(0, 0, width, height));
				return bitmap;
			}
			finally
			{
				buttonChartSave.Visible = true;
				buttonChartRestart.Visible = true;
				buttonChartSettings.Visible = true;
			}
		}

		/// <summary>
		/// Removes every series but keeps any axis range pinned by RemovePoints. The legend stays
		/// until the next AddPoint finds at most one series and clears it.
		/// </summary>
		public void DoClearChart()
		{
			try
			{
				chart.Series.Clear();
			}
			catch
			{
			}
		}
	}
}
