using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DeviceMan;
using Xunit;

namespace DeviceMan.Tests
{
  // The settings parameters: read from a reader's replies, turned into its commands, and shown in
  // the SettingsManager_Layouts rows of the Device Control panel.
  public class SettingsFrameworkTests
  {
    // Runs a settings read as MainForm does: the reader answers the RFS query with AReport, line by
    // line, through the receive handler the read returned. Gives the sent strings and the settings.
    static List<string> DoReadSettings<T>(Func<Action<string>, Action<T>, MainForm.tCombinedDataReceivedEvent> AStart, string[] AReport, out T ASettings) {
      var ASent = new List<string>();
      var ADone = new ManualResetEventSlim();
      MainForm.tCombinedDataReceivedEvent AEvents = null;
      T AResult = default(T);
      AEvents = AStart(AString => {
        ASent.Add(AString);
        if (AString == "\rRFS\r") foreach (var ALine in AReport) AEvents.DataReceivedEvent(ALine);
      }, S => { AResult = S; ADone.Set(); });
      Assert.True(ADone.Wait(10000), "the settings read did not complete");
      ASettings = AResult;
      return ASent;
    }

    static SettingsManager_USBLogger.tSettings DoReadUSBLogger(params string[] ALines) {
      var AReport = new[] { "LOGGER: Full Status Report", "  Logger Firmware Version: 2.3.11" }.Concat(ALines).Concat(new[] { "LOGGER: End Of Full Status Report" }).ToArray();
      var ASent = DoReadSettings<SettingsManager_USBLogger.tSettings>((Send, Done) => SettingsManager_USBLogger.StartReadingSettingsAsync(CancellationToken.None, tReader.ReaderType.USBLoggerIS1001, null, Send, null, Done), AReport, out var ASettings);
      Assert.Equal(new[] { "\rRFS\r" }, ASent);
      Assert.Equal(0x1841, ASettings.LoggerInformation.AppCode);
      return ASettings;
    }

    static T Find<T>(Control AParent) where T : Control {
      foreach (Control c in AParent.Controls) {
        if (c is T) return (T)c;
        var AFound = Find<T>(c);
        if (AFound != null) return AFound;
      }
      return null;
    }

    [Fact]
    public void Measuring_board_settings_are_read_from_its_full_status_report() {
      var ASent = DoReadSettings<SettingsManager_MeasuringBoard.tSettings>((Send, Done) => SettingsManager_MeasuringBoard.StartReadingSettingsAsync(CancellationToken.None, null, Send, null, Done),
        new[] { "INF: Full Status Report", "  Model: MB-2 Rev. C", "  Application Version: 1.4.7", "  Output Format: Short", "INF: End Of Full Status Report" }, out var ASettings);
      Assert.Equal(new[] { "\rRFS\r" }, ASent);
      Assert.True(ASettings.AllDetected && ASettings.AllValid);
      Assert.Equal("MB-2 Rev. C", ASettings.ReaderModel.ParamValue);
      Assert.Equal(1, ASettings.OutputFormat.ParamValue);
      Assert.Equal("Short", ASettings.OutputFormat.ParamValueStr);
      Assert.Equal(0x1859, ASettings.ReaderInformation.AppCode);
      Assert.Equal(4, ASettings.ReaderInformation.FirmwareVersionMinor);
    }

    [Fact]
    public void USB_logger_settings_are_read_from_its_full_status_report() {
      var ASettings = DoReadUSBLogger("  Dual-Reader Time Sync Delay: 12 Hrs", "  New File Creation Delay: Monthly", "  Tag Comm. To Serial Port: Enabled");
      Assert.True(ASettings.AllDetected && ASettings.AllValid);
      Assert.Equal(12, ASettings.DualReaderTimeSyncDelay.ParamValue);
      Assert.Equal("Monthly", ASettings.NewFileCreationDelay.ParamValueStr);
      Assert.True(ASettings.TagsToLocalPort.ParamValue);
    }

    [Fact]
    public void Replies_a_setting_does_not_know_or_reports_not_available_leave_it_not_valid() {
      // A choice the logger names but the parameter does not know is not taken at all, so the
      // logger counts as not supported.
      var ASettings = DoReadUSBLogger("  Dual-Reader Time Sync Delay: 12 Hrs", "  New File Creation Delay: Weekly", "  Tag Comm. To Serial Port: Enabled");
      Assert.False(ASettings.NewFileCreationDelay.ParamValid);
      Assert.False(ASettings.NewFileCreationDelay.ParamDetected);
      Assert.Equal(0, ASettings.NewFileCreationDelay.ParamValue);
      Assert.Contains("outdated or not supported", ASettings.ErrorMessage);

      // "N/A" is an answer, but not a value: detected, not valid, back to the default.
      ASettings = DoReadUSBLogger("  Dual-Reader Time Sync Delay: N/A", "  New File Creation Delay: Daily", "  Tag Comm. To Serial Port: Disabled");
      Assert.True(ASettings.AllDetected);
      Assert.False(ASettings.DualReaderTimeSyncDelay.ParamValid);
      Assert.Equal(24, ASettings.DualReaderTimeSyncDelay.ParamValue);
      Assert.Equal("Some USB Logger board settings were reported not available.", ASettings.ErrorMessage);
    }

    [Fact]
    public void Layout_rows_show_the_parsed_values_warn_when_not_valid_and_send_the_picked_value() {
      var AForm = new Form();
      try {
        // A choice row: shows the parsed choice without sending it back, sends the one picked.
        var AChoice = new SettingsManager_USBLogger.tNewFileCreationDelay();
        AChoice.ParseValue("  New File Creation Delay: Monthly");
        string ASent = null;
        var AChoiceRow = new SettingsManager_Layouts.ComboBoxParameter(0, AChoice, (P, V) => ASent = P.Command(V));
        // A numeric row given a value above its range: the box clamps it and the warning shows.
        var AInt = new SettingsManager_USBLogger.tDualReaderTimeSyncDelay();
        AInt.ParseValue("  Dual-Reader Time Sync Delay: 30 Hrs");
        var AIntRow = new SettingsManager_Layouts.NumericParameter(1, AInt, null);
        AForm.Controls.Add(AChoiceRow);
        AForm.Controls.Add(AIntRow);
        AForm.Show();

        AChoiceRow.UpdateValue(AChoice, true);
        AIntRow.UpdateValue(AInt, true);
        Application.DoEvents();
        var ACombo = Find<ComboBox>(AChoiceRow);
        Assert.Equal("Monthly", ACombo.Text);
        Assert.False(Find<SettingsManager_Layouts.ParameterWarningImage>(AChoiceRow).Visible);
        Assert.Null(ASent);
        Assert.Equal(30, AInt.ParamValue);
        Assert.Equal(24, Find<NumericUpDown>(AIntRow).Value);
        Assert.True(Find<SettingsManager_Layouts.ParameterWarningImage>(AIntRow).Visible);

        ACombo.SelectedIndex = 0;
        Assert.Equal("FCDD\r", ASent);
      }
      finally { AForm.Close(); }
    }
  }
}
