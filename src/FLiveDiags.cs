/*
 * Shows live diagnostic data: snapshots passed to DoProcessDiags wait in a queue until
 * DoSystemTimerEvent drains it, at most once every 200 ms, and feeds each snapshot to
 * ProcessDiags. ProcessDiags builds one table per group, one row per parameter and one chart per
 * charted parameter, and rebuilds everything when the app code or the header layout changes.
 * Selecting a table row swaps the matching chart into the chart panel. On each timer tick,
 * terminal bytes waiting to be sent go to OnSendByteEvent and captured bytes are appended to a
 * text file. Play and Pause toggle a running flag; while paused, snapshots are still dequeued but
 * dropped.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DeviceMan
{
  public partial class FLiveDiags : Form
  {
    /// <summary>
    /// Only sets up state and the terminal; tables and charts are created later by ProcessDiags,
    /// and Load restores the window size and the Play and Pause buttons.
    /// </summary>
    public FLiveDiags(string ATitle, string ATopMessage, Color ATopMessageColor, tAppSettings AAppSettings)
    {
      InitializeComponent();
      AppSettings = AAppSettings;
      // The capture file name is the product name without spaces plus a fixed suffix; both it and
      // CapturePath are static, so each new instance replaces them for every open instance.
      CaptureFileName = tAssemblyAttributes.AssemblyProduct.Replace(" ", "") + "_LiveDiags.txt";
      CapturePath = AppSettings.CaptureFilePath;
      Text = ATitle;
      // The top banner is shown only when a message is given, in the caller's colour.
      if (!String.IsNullOrEmpty(ATopMessage))
      {
        labelTopMessage.Text = ATopMessage;
        labelTopMessage.BackColor = ATopMessageColor;
        panelTop.Visible = true;
      }
      else
      {
        panelTop.Visible = false;
      }
      // While F_CanClose is false, FormClosing cancels every close attempt; the owner must set it
      // before the form can really close.
      F_CanClose = false;
      tablesList = new List<tTableView>();
      chartsList = new List<tChartView>();
      // ProcessDiags compares this with each snapshot's AppCode; a different code clears all
      // tables and charts.
      CurAppCode = 0;
      DiskWriterCaptureLiveDiags = new tDiskWriter();
      // F_Running is set before LiveDiagsSettings is read, so the form starts in the running
      // state.
      AppSettings.LiveDiagsSettings.F_Running = true;
      LiveDiagsSettings = AppSettings.LiveDiagsSettings;
      TrafBox = new TrafficBoxClass();
      TrafBox.F_SendLE = AppSettings.F_SendLE;
      TrafBox.F_LocalEcho = AppSettings.F_EchoLocal;
      TrafBox.SetFont(AppSettings.TerminalFontName,
                      AppSettings.TerminalFontSize,
                      AppSettings.TerminalFontStyle,
                      AppSettings.TerminalFongGraphUnit,
                      AppSettings.TerminalFontGdiSet,
                      AppSettings.TerminalFontGdiVertical);
      groupBoxTerminal.Controls.Add(TrafBox.panelMain);
      // The form hooks its own handlers to its public delegate fields, so whoever invokes
      // SystemTimerEvent or ByteReceivedEvent drives the periodic work and the terminal input.
      SystemTimerEvent += () => DoSystemTimerEvent();
      ByteReceivedEvent += (byte AByte) => { DoRecByte(AByte); };
    }

    /// <summary>
    /// Margin added to a table's content height when a row is added, so the last row is not
    /// clipped.
    /// </summary>
    const int TableExtraHeight = 20;
    const int ValueColumnExtraWidth = 10;
    const int ParameterColumnExtraWidth = 20;

    UInt16 CurAppCode;
    tDiskWriter DiskWriterCaptureLiveDiags;
    List<tTableView> tablesList;
    List<tChartView> chartsList;
    TrafficBoxClass TrafBox;
    tLiveDiagsSettings LiveDiagsSettings;
    /// <summary>
    /// Set when the first charted parameter is seen after a clear, so that parameter is
    /// auto-selected only once; DoClearAll resets it.
    /// </summary>
    bool F_FirstTimeSelected;
    tAppSettings AppSettings;
    /// <summary>
    /// Starting at MinValue makes the first timer tick process queued snapshots at once.
    /// </summary>
    DateTime LastChartUpdateTime = DateTime.MinValue;
    /// <summary>
    /// Serialized header layout of the last snapshot; when it changes, ProcessDiags clears and
    /// rebuilds all views.
    /// </summary>
    string LastHeadersConfig = "";

    public bool F_CanClose;
    public Action OnClosingEvent;
    public Action<byte> OnSendByteEvent;
    public Action<tLiveDiagsSettings> OnSettingsChangedEvent;
    public MainForm.DeviceManager_SystemTimerEventHandler SystemTimerEvent;
    public MainForm.DeviceManager_ByteReceivedEventHandler ByteReceivedEvent;

    /// <summary>
    /// DoProcessDiags may fill this from another thread; ConcurrentQueue lets the timer handler
    /// drain it without a lock.
    /// </summary>
    ConcurrentQueue<tLiveDiagsData> RecQueueDiags = new ConcurrentQueue<tLiveDiagsData>();

    /// <summary>
    /// The selection background matches the normal background, so the icon cell does not highlight
    /// when its row is selected.
    /// </summary>
    readonly DataGridViewCellStyle ImageCellStyle = new DataGridViewCellStyle()
    {
      BackColor = Color.White,
      SelectionBackColor = Color.White,
      Alignment = DataGridViewContentAlignment.MiddleLeft,
      Padding = new Padding(3, 0, 3, 0)
    };

    readonly DataGridViewCellStyle HeaderCellStyle = new DataGridViewCellStyle()
    {
      WrapMode = DataGridViewTriState.False,
      Font = new Font("Arial", 9.5f, FontStyle.Bold),
      ForeColor = SystemColors.WindowText,
      BackColor = Color.White,
      SelectionForeColor = SystemColors.HighlightText,
      SelectionBackColor = Color.DodgerBlue,
      Alignment = DataGridViewContentAlignment.MiddleLeft,
      Padding = new Padding(1, 0, 0, 0)
    };

    /// <summary>
    /// Parameter names are bold; ValueCellStyle below differs only in using a regular font.
    /// </summary>
    readonly DataGridViewCellStyle ParamCellStyle = new DataGridViewCellStyle()
    {
      WrapMode = DataGridViewTriState.False,
      Font = new Font("Arial", 9.5f, FontStyle.Bold),
      ForeColor = SystemColors.WindowText,
      BackColor = Color.White,
      SelectionForeColor = SystemColors.HighlightText,
      SelectionBackColor = Color.DodgerBlue,
      Alignment = DataGridViewContentAlignment.MiddleLeft,
      Padding = new Padding(1, 0, 0, 0)
    };

    readonly DataGridViewCellStyle ValueCellStyle = new DataGridViewCellStyle()
    {
      WrapMode = DataGridViewTriState.False,
      Font = new Font("Arial", 9.5f, FontStyle.Regular),
      ForeColor = SystemColors.WindowText,
      BackColor = Color.White,
      SelectionForeColor = SystemColors.HighlightText,
      SelectionBackColor = Color.DodgerBlue,
      Alignment = DataGridViewContentAlignment.MiddleLeft,
      Padding = new Padding(1, 0, 0, 0)
    };

    /// <summary>
    /// Both labels are single reused instances that the row-selection handler places in panelCharts
    /// in place of a chart.
    /// </summary>
    Label labelSelectedNotCompliant = new Label()
    {
      Text = "No charts available for selected parameter",
      AutoSize = false,
      Dock = DockStyle.Fill,
      TextAlign = ContentAlignment.MiddleCenter
    };

    Label labelSelectChart = new Label()
    {
      Text = "Select a parameter to draw chart",
      AutoSize = false,
      Dock = DockStyle.Fill,
      TextAlign = ContentAlignment.MiddleCenter
    };

    static string CaptureFileName, CapturePath;

    /// <summary>
    /// DoSetPlayPauseState applies the stored running flag to the buttons and raises
    /// OnSettingsChangedEvent. The saved size is applied only when the window was not maximized.
    /// </summary>
    private void FLiveDiags_Load(object sender, EventArgs e)
    {
      DoClearAll();
      DoSetPlayPauseState(LiveDiagsSettings.F_Running);
      if (AppSettings.DiagsMaximized)
      {
        WindowState = FormWindowState.Maximized;
      }
      else
      {
        Size = AppSettings.DiagsFormSize;
      }
    }

    /// <summary>
    /// OnClosingEvent and the size save run on every close attempt, including the ones cancelled
    /// because F_CanClose is false.
    /// </summary>
    private void FLiveDiags_FormClosing(object sender, FormClosingEventArgs e)
    {
      OnClosingEvent?.Invoke();
      e.Cancel = !F_CanClose;
      AppSettings.DiagsFormSize = Size;
      AppSettings.DiagsMaximized = WindowState == FormWindowState.Maximized;
    }

    /// <summary>
    /// Each table and chart clears its own data before being removed from its panel and its list.
    /// F_FirstTimeSelected is reset so that the next charted parameter is auto-selected again.
    /// </summary>
    public void DoClearAll()
    {
      foreach (tTableView item in tablesList)
      {
        item.DoClearList();
      }
      Control[] OldTableControls = panelTables.Controls.Cast<Control>().ToArray();
      panelTables.Controls.Clear();
      foreach (Control item in OldTableControls)
      {
        item.Dispose();
      }
      tablesList.Clear();
      foreach (tChartView item in chartsList)
      {
        item.DoClearChart();
        item.Dispose();
      }
      panelCharts.Controls.Clear();
      chartsList.Clear();
      F_FirstTimeSelected = false;
    }

    /// <summary>
    /// Marks a boundary between data groups with a thin bar of AColor below the tables shown so
    /// far. A bar is not put right after another bar, so repeated calls with no new table between
    /// them add nothing; DoClearAll removes the bars with the tables.
    /// </summary>
    public void AddSeparator(Color AColor)
    {
      if (panelTables.Controls.Count > 0 && panelTables.Controls[0].Tag as string == SeparatorTag)
      {
        return;
      }
      Panel ASeparator = new Panel()
      {
        Dock = DockStyle.Top,
        Height = 2,
        BackColor = AColor,
        Tag = SeparatorTag
      };
      panelTables.Controls.Add(ASeparator);
      ASeparator.BringToFront();
    }

    const string SeparatorTag = "Separator";

    /// <summary>
    /// Bytes only go into the terminal queue here; TrafBox.DoProcessTraf handles them on the next
    /// timer tick.
    /// </summary>
    private void DoRecByte(byte AByte)
    {
      TrafBox.TrafQueue.Enqueue(AByte);
    }

    /// <summary>
    /// Snapshots are handled at most once per 200 ms, and the check is strict: with ticks at 0, 100
    /// and 250 ms, the ticks at 0 and 250 process the queue, and the tick at 100 leaves snapshots
    /// waiting. The send and capture queues are drained on every tick.
    /// </summary>
    private void DoSystemTimerEvent()
    {
      byte B;
      tLiveDiagsData DiagsData;
      if (LastChartUpdateTime.AddMilliseconds(200) < DateTime.Now)
      {
        while (RecQueueDiags.TryDequeue(out DiagsData))
        {
          ProcessDiags(DiagsData);
        }
        LastChartUpdateTime = DateTime.Now;
      }
      while (TrafBox.SendQueue.TryDequeue(out B))
      {
        OnSendByteEvent?.Invoke(B);
      }
      while (TrafBox.CaptureQueue.TryDequeue(out B))
      {
        DiskWriterCaptureLiveDiags.DoBufferByte(B);
      }
      // The file path is rebuilt on every tick from the static folder and name, so a newer
      // instance's values apply here too.
      DiskWriterCaptureLiveDiags.DoAppendBuffered($"{CapturePath}{System.IO.Path.DirectorySeparatorChar}{CaptureFileName}");
      TrafBox.DoProcessTraf();
    }

    /// <summary>
    /// Labels and tables are docked Top and brought to front, so each new control stacks below the
    /// ones before it. Label and table take TabIndex 2n and 2n+1, where n is the table count before
    /// adding; the third table gets 4 and 5.
    /// </summary>
    private void DoCreateTable(string ATableName, bool ATableNameVisible, bool ColumnHeadersVisible, Action<string, List<tTableView.tSelectedRow>> OnParamSelect)
    {
      if (ATableNameVisible)
      {
        Label LabelTableName = new Label()
        {
          Text = ATableName,
          Dock = DockStyle.Top,
          Height = 30,
          AutoSize = false,
          TextAlign = ContentAlignment.MiddleCenter,
          TabIndex = tablesList.Count * 2
        };
        panelTables.Controls.Add(LabelTableName);
        LabelTableName.BringToFront();
      }
      tTableView NewTable = new tTableView(ATableName, ColumnHeadersVisible, OnParamSelect, HeaderCellStyle)
      {
        Dock = DockStyle.Top,
        Height = 10,
        AutoScroll = false,
        TabIndex = tablesList.Count * 2 + 1
      };
      panelTables.Controls.Add(NewTable);
      tablesList.Add(NewTable);
      NewTable.BringToFront();
      NewTable.DoClearList();
    }

    /// <summary>
    /// Names are matched with string.Equals, which is exact and case-sensitive.
    /// </summary>
    private bool IsTableExists(string ATableName)
    {
      return (tablesList.FirstOrDefault(x => x.TableViewName.Equals(ATableName)) != null);
    }

    /// <summary>
    /// Appends a row and sets its name. Charted parameters get a chart icon; others get a blank
    /// 16x16 bitmap so the image column stays uniform. The table only grows: content 90 gives
    /// height 110, and it never shrinks. An unknown table name is ignored.
    /// </summary>
    private void DoAddTableParam(string ATableName, string AParamName, bool F_DrawChart)
    {
      tTableView SelectedTable = tablesList.FirstOrDefault(x => x.TableViewName.Equals(ATableName));
      if (SelectedTable != null)
      {
        SelectedTable.DoAddRow(ValueCellStyle);
        SelectedTable.DoSetParam(SelectedTable.RowsCount - 1, AParamName, ParamCellStyle);
        if (F_DrawChart)
        {
          SelectedTable.DoSetImage(SelectedTable.RowsCount - 1, Properties.Resources.chart_up, ImageCellStyle);
        }
        else
        {
          SelectedTable.DoSetImage(SelectedTable.RowsCount - 1, new Bitmap(16, 16), ImageCellStyle);
        }
        if (SelectedTable.Height < (SelectedTable.TableHeight + TableExtraHeight))
        {
          SelectedTable.Height = SelectedTable.TableHeight + TableExtraHeight;
        }
      }
    }

    /// <summary>
    /// True only when the table exists and has a row with that parameter name.
    /// </summary>
    private bool IsTableParamExists(string ATableName, string AParamName)
    {
      tTableView SelectedTable = tablesList.FirstOrDefault(x => x.TableViewName.Equals(ATableName));
      return (SelectedTable != null && SelectedTable.GetRowIndex(AParamName) >= 0);
    }

    /// <summary>
    /// AValueIndex picks the value column. A missing table or row is ignored.
    /// </summary>
    private void DoSetTableValue(string ATableName, string AParamName, int AValueIndex, string AParamValue, string AHeaderText)
    {
      tTableView SelectedTable = tablesList.FirstOrDefault(x => x.TableViewName.Equals(ATableName));
      if (SelectedTable != null)
      {
        int ParamIndex = SelectedTable.GetRowIndex(AParamName);
        if (ParamIndex >= 0)
        {
          SelectedTable.DoSetValue(ParamIndex, AValueIndex, AParamValue, AHeaderText, ValueCellStyle);
        }
      }
    }

    /// <summary>
    /// ProcessDiags uses this to auto-select the first charted parameter; a missing table or row is
    /// ignored.
    /// </summary>
    private void DoSelectParam(string ATableName, string AParamName)
    {
      tTableView SelectedTable = tablesList.FirstOrDefault(x => x.TableViewName.Equals(ATableName));
      if (SelectedTable != null)
      {
        int ParamIndex = SelectedTable.GetRowIndex(AParamName);
        if (ParamIndex >= 0)
        {
          SelectedTable.DoSelectRow(ParamIndex);
        }
      }
    }

    /// <summary>
    /// Each button handler captures ANewChart, so it acts on its own chart. The chart goes into
    /// chartsList but not into any panel; the row-selection handler places it.
    /// </summary>
    private tChartView DoCreateChart(string AName, string ATitle)
    {
      tChartView ANewChart = new tChartView(AName, ATitle);
      ANewChart.OnSaveClick += () =>
      {
        // The image is captured before the dialog opens, so the saved file shows the chart as it
        // was when Save was clicked.
        using (Bitmap ChartImage = ANewChart.CaptureChartImage())
        using (SaveFileDialog SaveDialog = new SaveFileDialog())
        {
          SaveDialog.CreatePrompt = false;
          SaveDialog.OverwritePrompt = true;
          SaveDialog.Filter = "Png Image (.png)|*.png";
          // The default name is the chart title with underscores for spaces, plus an
          // invariant-culture timestamp that sorts by time.
          SaveDialog.FileName = $"{ANewChart.ChartTitle.Replace(" ", "_")}_{DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss", System.Globalization.CultureInfo.InvariantCulture)}";
          SaveDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
          SaveDialog.DefaultExt = "png";
          if (SaveDialog.ShowDialog() == DialogResult.OK)
          {
            string FileName = SaveDialog.FileName;
            tDiskWriter.DoWriteImageFile(ChartImage, FileName, System.Drawing.Imaging.ImageFormat.Png);
          }
        }
      };
      ANewChart.OnResetClick += () =>
      {
        // Yes resets only this chart; any other non-Cancel result resets every chart currently in
        // chartsList.
        DialogResult DialogRes = FDialog.ShowDialog("Reset Chart", $"Do you want to reset only {ANewChart.ChartTitle} chart or do you want to reset all charts?", null, "This Chart", "All Charts", "Cancel", Properties.Resources.circle_question_64);
        if (DialogRes != DialogResult.Cancel)
        {
          if (DialogRes == DialogResult.Yes)
          {
            ANewChart.DoClearChart();
          }
          else
          {
            foreach (tChartView item in chartsList)
            {
              item.DoClearChart();
            }
          }
        }
      };
      // The dialog opens with the current values; only OK writes them back and raises
      // OnSettingsChangedEvent. BufferLength is in minutes, as ProcessDiags uses it.
      ANewChart.OnSettingsClick += () =>
      {
        using (FLiveDiagsSettings DiagsSettingsForm = new FLiveDiagsSettings(Text)
        {
          UpdatePeriod = LiveDiagsSettings.UpdatePeriod,
          BufferLength = LiveDiagsSettings.BufferLength
        })
        {
          if (DiagsSettingsForm.ShowDialog() == DialogResult.OK)
          {
            LiveDiagsSettings.UpdatePeriod = DiagsSettingsForm.UpdatePeriod;
            LiveDiagsSettings.BufferLength = DiagsSettingsForm.BufferLength;
            OnSettingsChangedEvent?.Invoke(LiveDiagsSettings);
          }
        }
      };
      chartsList.Add(ANewChart);
      return (ANewChart);
    }

    private void ProcessDiags(tLiveDiagsData ADiagsData)
    {
      string F_DrawGroup = "";
      string F_DrawParam = "";
      // While paused, the snapshot is discarded, not held back for later.
      if (LiveDiagsSettings.F_Running && ADiagsData != null)
      {
        // The fingerprint joins each group's ColumnHeadersVisible with the value names of every
        // parameter. A new group, parameter or value name, or a new AppCode, clears all views so
        // they are rebuilt from this snapshot.
        string CurHeadersConfig = tObjectSerializer.SerializeToString((ADiagsData.Groups ?? Enumerable.Empty<tLiveDiagsParamsGroup>()).Select(x => x.ColumnHeadersVisible).ToList()) +
                                  tObjectSerializer.SerializeToString((ADiagsData.Groups ?? Enumerable.Empty<tLiveDiagsParamsGroup>()).Select(x => (x.Params ?? Enumerable.Empty<tLiveDiagsDataParam>()).Select(y => y.ParamValues.Select(z => z.ValueName).ToList()).ToList()).ToList());
        if ((CurAppCode != ADiagsData.AppCode) || (LastHeadersConfig != CurHeadersConfig))
        {
          DoClearAll();
          CurAppCode = ADiagsData.AppCode;
          LastHeadersConfig = CurHeadersConfig;
        }
        if (ADiagsData.Groups != null && ADiagsData.Groups.Count > 0)
        {
          for (int g = 0; g < ADiagsData.Groups.Count; g++)
          {
            tLiveDiagsParamsGroup CurGroup = ADiagsData.Groups[g];
            if (!IsTableExists(CurGroup.GroupName))
            {
              // The selection handler clears selection in the other tables, so only one row is
              // selected across all tables. It then empties the chart panel. A chart found for the
              // first selected row replaces it; if that row has no chart,
              // labelSelectedNotCompliant is shown, and labelSelectChart is shown when nothing is
              // selected.
              DoCreateTable(CurGroup.GroupName, CurGroup.GroupNameVisible, CurGroup.ColumnHeadersVisible, (string ATableViewName, List<tTableView.tSelectedRow> ASelectedRows) =>
              {
                //Deselect all cells except for current table
                foreach (tTableView item in tablesList.Where(x => x.TableViewName.Equals(ATableViewName) == false))
                {
                  item.ClearSelection();
                }
                panelCharts.Controls.Clear();
                if (ASelectedRows.Count > 0 && ASelectedRows[0].RowCells.Count > 1)
                {
                  // The key is the table name plus the second cell of the row, matching AParamID
                  // only when that cell holds the parameter name.
                  string AChartID = $"{ATableViewName}_{ASelectedRows[0].RowCells[1]}";
                  tChartView chart = chartsList.FirstOrDefault(x => x.ChartName.Equals(AChartID));
                  if (chart != null)
                  {
                    panelCharts.Controls.Add(chart);
                    chart.chart.Visible = true;
                  }
                  else
                  {
                    panelCharts.Controls.Add(labelSelectedNotCompliant);
                  }
                }
                else
                {
                  panelCharts.Controls.Add(labelSelectChart);
                }
              });
            }
            if (CurGroup.Params != null && CurGroup.Params.Count > 0)
            {
              for (int p = 0; p < CurGroup.Params.Count; p++)
              {
                tLiveDiagsDataParam CurParam = CurGroup.Params[p];
                // Group "Power" and parameter "Voltage" give the chart key "Power_Voltage".
                string AParamID = CurGroup.GroupName + "_" + CurParam.ParamName;
                //Updating table
                if (!IsTableParamExists(CurGroup.GroupName, CurParam.ParamName))
                {
                  DoAddTableParam(CurGroup.GroupName, CurParam.ParamName, CurParam.F_DrawChart);
                }
                // Value v goes into column v; header text is passed only when the group shows
                // column headers.
                for (int v = 0; v < CurParam.ParamValues.Count; v++)
                {
                  string CurParamValueStr = CurParam.ParamValues[v].ParamValueStr;
                  Color CurParamValueColor = CurParam.ParamValues[v].ParamValueColor;
                  DoSetTableValue(CurGroup.GroupName,
                                  CurParam.ParamName,
                                  v,
                                  CurParamValueStr,
                                  CurGroup.ColumnHeadersVisible ? CurParam.ParamValues[v].ValueName : "");
                }
                //Updating chart if needed
                if (CurParam.F_DrawChart)
                {
                  // A chart is created the first time its parameter arrives with F_DrawChart set;
                  // its title is the reader model plus the parameter name.
                  tChartView chart = chartsList.FirstOrDefault(x => x.ChartName.Equals(AParamID));
                  if (chart == null)
                  {
                    chart = DoCreateChart(AParamID, $"{ADiagsData.ReaderModel} {CurParam.ParamName}");
                  }
                  if (CurParam.ParamValues.Count > 0)
                  {
                    for (int z = 0; z < CurParam.ParamValues.Count; z++)
                    {
                      // Each value name gets its own series, with points stamped at the snapshot's
                      // ReceivedTime.
                      chart.AddPoint(CurParam.ParamValues[z].ValueName, ADiagsData.ReceivedTime, CurParam.ParamValues[z].ParamValue, System.Windows.Forms.DataVisualization.Charting.AxisType.Primary, CurParam.ParamNameForChart);
                    }
                  }
                  // Old points are cut relative to the current time, not ReceivedTime:
                  // BufferLength 5 at 12:00 removes points before 11:55. This runs even when no
                  // points were added.
                  chart.RemovePoints(DateTime.Now - TimeSpan.FromMinutes(LiveDiagsSettings.BufferLength));
                  // Only the first charted parameter after a clear is remembered for
                  // auto-selection.
                  if (!F_FirstTimeSelected)
                  {
                    F_FirstTimeSelected = true;
                    F_DrawGroup = CurGroup.GroupName;
                    F_DrawParam = CurParam.ParamName;
                  }
                }
              }
            }
          }
        }
      }
      // Selection waits until all tables and rows of this snapshot exist, so the row is there to
      // select.
      if (!string.IsNullOrEmpty(F_DrawGroup) && !string.IsNullOrEmpty(F_DrawParam))
      {
        DoSelectParam(F_DrawGroup, F_DrawParam);
      }
    }

    private void buttonPlay_Click(object sender, EventArgs e)
    {
      DoSetPlayPauseState(true);
    }

    private void buttonPause_Click(object sender, EventArgs e)
    {
      DoSetPlayPauseState(false);
    }

    /// <summary>
    /// Exactly one of Play and Pause is enabled at a time. The flag is stored and the owner is
    /// notified, so the running state is kept outside the form too.
    /// </summary>
    private void DoSetPlayPauseState(bool F_Running)
    {
      buttonPlay.Enabled = !F_Running;
      buttonPause.Enabled = F_Running;
      LiveDiagsSettings.F_Running = F_Running;
      OnSettingsChangedEvent?.Invoke(LiveDiagsSettings);
    }

    /// <summary>
    /// Unlike diagnostics, the status is applied immediately instead of being queued.
    /// </summary>
    public void DoProcessStatus(tLiveDiagsStatus AStatus)
    {
      labelStatus.Text = AStatus.StatusStr;
      labelStatus.BackColor = AStatus.StatusColor;
    }

    /// <summary>
    /// Only enqueues; the snapshot is processed on a later timer tick, at least 200 ms after the
    /// previous processing.
    /// </summary>
    public void DoProcessDiags(tLiveDiagsData ADiagsData)
    {
      RecQueueDiags.Enqueue(ADiagsData);
    }

  }
}
