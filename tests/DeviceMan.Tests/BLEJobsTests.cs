using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DeviceMan;
using Xunit;
using static DeviceMan.Tests.tJobsRig;

namespace DeviceMan.Tests
{
  // The BLE loggers' device jobs (BLE ASR650, BLE RM310, BLE ALEIS) run through MainForm as a user runs them:
  // the reader chosen, its serial port /dev/ttyUSB<n> (a socat pty bridged to the reader stand-in)
  // opened, then the job's button or the handler it calls. Message boxes are answered by a timer
  // (Yes or OK) and their texts kept.
  public class BLEJobsTests : IDisposable
  {
    /// <summary>
    /// xUnit builds a new instance of the class for every test, so each test gets its own rig, and
    /// Dispose tears it down after that test.
    /// </summary>
    readonly tJobsRig Rig = new tJobsRig();
    public void Dispose() => Rig.Dispose();

    // The stand-in of AModel, its clock off by AClockOffset seconds, the program started with the
    // reader chosen and the pty opened; the connection reads the logger's settings.
    void DoConnect(string AModel, tReader.ReaderType AReader, string AClockOffset = "0") => Rig.DoConnect(AReader, AModel, "--clock-offset " + AClockOffset);

    /// <summary>
    /// Both properties fetch the field again on every use, so a settings object that a read puts in
    /// place is seen; DoRead depends on this.
    /// </summary>
    SettingsManager_BLE.tSettings Logger => Rig.Get<SettingsManager_BLE.tSettings>("Settings_BLELogger");
    SettingsManager_ASR650.tSettings ASR650 => Rig.Get<SettingsManager_ASR650.tSettings>("Settings_BLEASR650_ASR650Reader");

    // Runs a settings read: its window closes before the settings read are put in place, so the
    // wait goes on until they are.
    void DoRead(string AMethod, Func<object> ASettings) {
      // The comparison is by reference because the static type is object, so the wait ends when a
      // new settings object is put in place, even if its values match the old ones.
      object AOld = ASettings();
      Rig.Call(AMethod);
      Assert.True(PumpUntil(() => ASettings() != AOld), AMethod);
    }

    [Fact]
    public void BLE_ASR650_connect_reads_the_logger_settings() {
      DoConnect("bleasr650", tReader.ReaderType.BLEASR650);
      Assert.True(Logger.AllValid, Logger.ErrorMessage);
      Assert.Equal(3, (int)Logger.AttachedReader.ParamValue);
      Assert.Equal(5, (int)Logger.TagsMemoryCount.ParamValue);
      Assert.Empty(Rig.Messages);
    }

    [Fact]
    public void BLE_ASR650_a_wrong_logger_clock_is_set_from_the_computer_clock() {
      // The logger clock starts 197 seconds behind. The timer answers the warning, the job sets
      // the clock, and a fresh read must then put it within 10 seconds of the computer's clock.
      DoConnect("bleasr650", tReader.ReaderType.BLEASR650, "-197");
      Assert.Contains(Rig.Messages, m => m.StartsWith("BLE Data Logger Date/Time Incorrect"));
      DoRead("DeviceManager_BLEASR650_BLELogger_GetSettingsAsync", () => Logger);
      Assert.True(Math.Abs((Logger.LoggerInformation.PresentDateTime - DateTime.Now).TotalSeconds) < 10, Logger.LoggerInformation.PresentDateTime + " " + DateTime.Now + string.Join("\n", Rig.Messages));
    }

    [Fact]
    public void BLE_ASR650_download_fills_the_grid_and_erase_empties_the_logger() {
      DoConnect("bleasr650", tReader.ReaderType.BLEASR650);
      Rig.Memory("buttonDownloadDownload");
      // The failure text lists the message boxes shown, since a failed download is reported there.
      Assert.True(PumpUntil(() => Rig.GridRows >= 4), string.Join("\n", Rig.Messages));

      Rig.Memory("buttonDownloadErase");
      // F_EraseActive stays set while the erase runs. Its confirmation box is answered by the
      // timer and its text is kept, which the next line checks.
      Assert.True(PumpUntil(() => !Rig.Get<bool>("F_EraseActive"), 20000));
      Assert.Contains(Rig.Messages, m => m.StartsWith("Erase Logger Memory"));
      DoRead("DeviceManager_BLEASR650_BLELogger_GetSettingsAsync", () => Logger);
      Assert.Equal(0, (int)Logger.TagsMemoryCount.ParamValue);
    }

    [Fact]
    public void BLE_ASR650_reader_panel_opens_the_direct_channel_reads_and_sets_the_ASR650_and_closing_it_gives_the_logger_back() {
      DoConnect("bleasr650", tReader.ReaderType.BLEASR650);
      // Opening the reader section opens the direct channel to the ASR650, and the flag records
      // that. Closing the section with false further down closes the channel again.
      Rig.Section(Rig.Get<Panel>("panelDeviceControlBLEASR650ASR650Reader"));
      Assert.True(Rig.Get<bool>("Settings_BLEASR650_DirectConnectionOpened"));
      Assert.True(PumpUntil(() => ASR650.AllValid), ASR650.ErrorMessage + string.Join("\n", Rig.Messages));
      Assert.Equal(1, (int)ASR650.ReaderID.ParamValue);

      // Reader ID 7 typed into its row and set, then the settings read again.
      var ARow = Rig.Get<Panel>("panelDeviceControlBLEASR650ASR650Reader").Controls.OfType<SettingsManager_Layouts.NumericParameter>().First(r => r.TabIndex == 2);
      var ANumber = All(ARow).OfType<NumericUpDown>().First();
      ANumber.Value = 7;
      DoClick(All(ARow).OfType<Button>().First());
      // This pause gives the set command time to run before the settings are read again.
      Pump(300);
      DoRead("DeviceManager_BLEASR650_ASR650Reader_GetSettingsAsync", () => ASR650);
      Assert.Equal(7, (int)ASR650.ReaderID.ParamValue);
      // The row's control must still show 7 after the settings read replaces its values.
      Assert.Equal(7m, ANumber.Value);

      Rig.Section(Rig.Get<Panel>("panelDeviceControlBLEASR650ASR650Reader"), false);
      Assert.False(Rig.Get<bool>("Settings_BLEASR650_DirectConnectionOpened"));
      DoRead("DeviceManager_BLEASR650_BLELogger_GetSettingsAsync", () => Logger);
      Assert.True(Logger.AllValid, Logger.ErrorMessage);
    }

    // A row's Set button clicked, the panel scrolled or not.
    static void DoClick(Button AButton) => typeof(Button).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(AButton, new object[] { EventArgs.Empty });

    [Fact]
    public void BLE_ASR650_antenna_diagnostics_window_shows_a_row_per_active_antenna() {
      DoConnect("bleasr650", tReader.ReaderType.BLEASR650);
      Rig.Section(Rig.Get<Panel>("panelDeviceControlBLEASR650ASR650Diags"));
      int ARows = 0;
      // Returning false while the grid has no rows leaves the window open. Once rows appear, the
      // count is kept and the window is closed.
      Rig.OnForm["FDiagsASR650"] = f => {
        var AGrid = All(f).OfType<DataGridView>().First();
        if (AGrid.Rows.Count == 0) return false;
        ARows = AGrid.Rows.Count; f.Close(); return true;
      };
      Rig.Call("DeviceManager_BLEASR650_ASR650Reader_GetDiagsAsync");
      Assert.Equal(4, ARows);
      Assert.Empty(Rig.Messages);
    }

    [Fact]
    public void BLE_ASR650_signal_window_shows_a_capture() {
      DoConnect("bleasr650", tReader.ReaderType.BLEASR650);
      Rig.Section(Rig.Get<Panel>("panelDeviceControlBLEASR650ASR650Diags"));
      string ASignal = null;
      Rig.OnForm["FSignalASR650"] = f => {
        // The window counts as ready only once its status label begins with "Zoom"; before that,
        // the serial number label is not read.
        if (!f.Controls.Find("labelStatus", true)[0].Text.StartsWith("Zoom")) return false;
        ASignal = f.Controls.Find("labelSerialNumber", true)[0].Text; f.Close(); return true;
      };
      Rig.Call("DeviceManager_BLEASR650_ASR650Reader_GetSignalAsync");
      Assert.Equal("S/N: 65000123", ASignal);
      Assert.Empty(Rig.Messages);
    }

    [Fact]
    public void BLE_ASR650_status_report_window_shows_the_report() {
      DoConnect("bleasr650", tReader.ReaderType.BLEASR650);
      Rig.Section(Rig.Get<Panel>("panelDeviceControlBLEASR650ASR650Reports"));
      string AReport = null;
      Rig.OnForm["FReportASR650"] = f => { AReport = ((FReportASR650)f).HTMLPage; f.Close(); return true; };
      Rig.Call("DeviceManager_BLEASR650_ASR650Reader_GetReportAsync");
      // The result of this wait is not asserted here; the next line fails with the messages if no
      // report arrived. The null-conditional call covers that case.
      PumpUntil(() => AReport != null);
      Assert.True(AReport?.Contains("65000123") == true, string.Join("\n", Rig.Messages));
      Assert.Empty(Rig.Messages);
    }

    [Fact]
    public void BLE_RM310_connect_reads_the_logger_settings() {
      DoConnect("blerm310", tReader.ReaderType.BLERM310);
      Assert.True(Logger.AllValid, Logger.ErrorMessage);
      Assert.Equal(1, (int)Logger.AttachedReader.ParamValue);
      Assert.Empty(Rig.Messages);
    }

    [Fact]
    public void BLE_RM310_reader_panel_reads_the_RM310_and_sets_its_reader_ID() {
      DoConnect("blerm310", tReader.ReaderType.BLERM310);
      Func<SettingsManager_RM310.tSettings> RM310 = () => Rig.Get<SettingsManager_RM310.tSettings>("Settings_BLERM310_RM310Reader");
      Rig.Section(Rig.Get<Panel>("panelDeviceControlBLERM310RM310Reader"));
      Assert.True(PumpUntil(() => RM310().AllValid), RM310().ErrorMessage + string.Join("\n", Rig.Messages));
      Assert.Equal(1, (int)RM310().ReaderID.ParamValue);

      var ARow = Rig.Get<Panel>("panelDeviceControlBLERM310RM310Reader").Controls.OfType<SettingsManager_Layouts.NumericParameter>().First(r => r.TabIndex == 0);
      All(ARow).OfType<NumericUpDown>().First().Value = 12;
      DoClick(All(ARow).OfType<Button>().First());
      Pump(300);
      DoRead("DeviceManager_BLERM310_RM310Reader_GetSettingsAsync", () => RM310());
      Assert.Equal(12, (int)RM310().ReaderID.ParamValue);
      Assert.Empty(Rig.Messages);
    }

    [Fact]
    public void BLE_ALEIS_download_fills_the_grid() {
      DoConnect("blealeis", tReader.ReaderType.BLEALEIS);
      Rig.Memory("buttonDownloadDownload");
      // The end of the download is reported through a message box, so the wait is for the first
      // kept message. Single then requires that it is the only one.
      Assert.True(PumpUntil(() => Rig.Messages.Count > 0, 20000));
      Assert.StartsWith("BLE Data Logger Memory Download: Download complete.", Rig.Messages.Single());
      Assert.Equal(5, Rig.GridRows);
    }

    [Fact]
    public void Bluetooth_button_without_a_radio_says_so_and_opens_no_window() {
      // The program is only started with the reader chosen; no port is opened.
      Rig.DoStart(tReader.ReaderType.BLEASR650);
      bool F_Opened = false;
      Rig.OnForm["FormBluetooth"] = f => { F_Opened = true; f.Close(); return true; };
      Rig.Get<Button>("buttonBluetooth").PerformClick();
      Pump(300);
      // Exactly this notice must be shown, so the test expects a machine whose Bluetooth radio is
      // off or absent.
      Assert.Equal(new[] { "Bluetooth: Bluetooth radio is turned off or not available" }, Rig.Messages);
      Assert.False(F_Opened);
    }
  }
}
