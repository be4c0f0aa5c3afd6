using System;
using System.Linq;
using System.Windows.Forms;
using DeviceMan;
using Xunit;
using static DeviceMan.Tests.tJobsRig;

namespace DeviceMan.Tests
{
  // The Measuring board's device jobs run through MainForm as a user runs them, against the reader
  // stand-in (stubs/ReaderSim, model measuringboard) on a socat pty /dev/ttyUSB<n>: the board has a
  // serial link only, no clock and no live display.
  public class MeasuringBoardJobsTests : IDisposable
  {
    readonly tJobsRig Rig = new tJobsRig();

    // In FormAppProg, Start Programming (it closes itself when done).
    public MeasuringBoardJobsTests() => Rig.OnForm["FormAppProg"] = f => ClickButton(f, "buttonProg");

    public void Dispose() => Rig.Dispose();

    SettingsManager_MeasuringBoard.tSettings Settings => Rig.Get<SettingsManager_MeasuringBoard.tSettings>("Settings_MeasuringBoard");

    [Fact]
    public void Measuring_Board_settings_read_on_connect_and_the_output_format_changed_and_read_back() {
      Rig.DoConnect(tReader.ReaderType.MeasuringBoard, "measuringboard");
      Assert.True(PumpUntil(() => Settings.AllValid), Rig.Seen);
      Assert.Equal("MB-2 Rev. C", Settings.ReaderModel.ParamValue);
      Assert.Equal("1.4.7", Settings.ReaderInformation.FirmwareVersionMajor + "." + Settings.ReaderInformation.FirmwareVersionMinor + "." + Settings.ReaderInformation.FirmwareVersionBuild);
      // Output Format: Short, chosen in its row, then the refresh button's read.
      var ARow = All(Rig.Get<Panel>("panelDeviceControlMeasuringBoardReader")).OfType<SettingsManager_Layouts.ParameterComboBox>().First(c => c.Items.Contains("Short"));
      ARow.SelectedIndex = 1;
      Pump(500);
      Rig.Call("DeviceManager_MeasuringBoard_RefreshSettings");
      Assert.True(PumpUntil(() => Settings.AllValid && (Settings.OutputFormat.ParamValue == 1)), Rig.Seen);
      Assert.Empty(Rig.Messages);
    }

    [Fact]
    public void Measuring_Board_calibration_started_and_shown_in_the_full_status_report() {
      Rig.DoConnect(tReader.ReaderType.MeasuringBoard, "measuringboard");
      Assert.True(PumpUntil(() => Settings.AllValid), Rig.Seen);
      // The section opened, then its Start Board Calibration and Report Full Status buttons.
      var APanel = Rig.Get<Panel>("panelDeviceControlMeasuringBoardReader");
      Rig.Section(APanel);
      All(APanel).OfType<Button>().First(b => b.Text == "Start Board Calibration").PerformClick();
      Assert.True(PumpUntil(() => Rig.Terminal.Any(x => x.Contains("INF: Calibration Complete"))), Rig.Seen);
      Rig.Press("Report Full Status");
      Assert.True(PumpUntil(() => Rig.Terminal.Any(x => x.Contains("Last Calibration: " + DateTime.Now.ToString("yyyy-MM-dd")))), Rig.Seen);
    }

    [Fact]
    public void Measuring_Board_newer_firmware_from_the_catalogue_offered_after_the_settings_read_and_programmed() {
      Rig.DoServeFirmware(tReader.ReaderType.MeasuringBoard);
      Rig.DoConnect(tReader.ReaderType.MeasuringBoard, "measuringboard");
      Assert.True(PumpUntil(() => Rig.Get<Velnoria_FirmwareAutoUpdates>("DeviceManager_FirmwareAutoUpdates")?.Board_Measuring.Count == 1, 20000), "no catalogue");
      Assert.True(PumpUntil(() => Settings.ReaderInformation.VersionStr == "Velnoria Fish Board 500 mm v.1.5.0", 60000), Rig.Seen);
      Assert.Contains(Rig.Messages, x => x.Contains("Newer Measuring board firmware version is available:") && x.Contains("v.1.5.0"));
      Assert.Contains(Rig.Messages, x => x.StartsWith("Application Update - Success"));
    }
  }
}
