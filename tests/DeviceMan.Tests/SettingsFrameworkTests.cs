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

    // A reply as the ASR650 sends it: STX, to F0 from FF, the escaped payload, the CRC-8 from 0 over
    // all of that (escaped when it is a control byte), ETX.
    static byte[] ASR650Reply(params byte[] APayload) {
      var AFrame = new List<byte> { 0x02, 0xF0, 0xFF };
      AFrame.AddRange(APayload);
      byte ACheck = 0;
      foreach (byte b in AFrame) ACheck = tCRC8.DoCRC8_CCITT(ACheck, b);
      if (SettingsManager_ASR650.IsControlChar(ACheck)) { AFrame.Add(0x10); ACheck = tCRC8.DoCRC8_CCITT(ACheck, 0x10); }
      AFrame.Add(ACheck);
      AFrame.Add(0x03);
      return AFrame.ToArray();
    }

    // A frame through the receive decoder, handed on as MainForm does: its data in Base64.
    static string DoDecode(byte[] AFrame) {
      var AFrames = new List<byte[]>();
      var AProtocol = new tCommProtocolClass();
      foreach (byte b in AFrame) AProtocol.AgridentProtocol(b, (AData, ARaw) => AFrames.Add(AData));
      Assert.Single(AFrames);
      return Convert.ToBase64String(AFrames[0]);
    }

    [Fact]
    public void ASR650_setting_goes_out_as_an_escaped_CRC8_frame_and_its_reply_is_read_back() {
      // Antennas 5 and 10: the mask 0x0210 goes out low byte first, and both bytes are control bytes.
      var AAntennas = new SettingsManager_ASR650.tActiveAntennas();
      var AFrame = Convert.FromBase64String(AAntennas.Command(0x0210));
      Assert.Equal(new byte[] { 0x02, 0xFF, 0xF0, 0xC1, 0x10, 0x10, 0x10, 0x02 }, AFrame.Take(8).ToArray());
      Assert.Equal(0x03, AFrame.Last());
      // The decoder takes the frame, so its CRC is right, and the escapes come off.
      Assert.Equal(new byte[] { 0xF0, 0xC1, 0x10, 0x02 }, Convert.FromBase64String(DoDecode(AFrame)));
      // Frames whose CRC is a control byte carry it escaped, and are taken too.
      var AEscaped = Enumerable.Range(1, 239).Select(i => Convert.FromBase64String(new SettingsManager_ASR650.tReaderID().Command(i))).Where(f => f.Length == 9).ToList();
      Assert.NotEmpty(AEscaped);
      foreach (var f in AEscaped) Assert.Equal(0x10, f[6]);
      foreach (var f in AEscaped) DoDecode(f);

      // The reader answers 0xC2 with the mask, escaped the same way.
      AAntennas.ParseValue(DoDecode(ASR650Reply(0x06, 0xC2, 0x10, 0x10, 0x10, 0x02)));
      Assert.True(AAntennas.ParamValid);
      Assert.Equal(0x0210, AAntennas.ParamValue);
      Assert.Equal("5-10", AAntennas.ParamValueStr);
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
