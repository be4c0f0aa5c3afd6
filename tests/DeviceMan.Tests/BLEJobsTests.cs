using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DeviceMan;
using Xunit;

namespace DeviceMan.Tests
{
  // The BLE loggers' device jobs (BLE ASR650, BLE RM310, BLE ALEIS) run through MainForm as a user runs them:
  // the reader chosen, its serial port /dev/ttyUSB<n> (a socat pty bridged to the reader stand-in)
  // opened, then the job's button or the handler it calls. Message boxes are answered by a timer
  // (Yes or OK) and their texts kept.
  public class BLEJobsTests : IDisposable
  {
    readonly string AHome = Path.Combine(Path.GetTempPath(), "devman-ble-" + Guid.NewGuid().ToString("N"));
    readonly string AOldData = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
    readonly string AOldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
    readonly List<Process> Processes = new List<Process>();
    readonly List<string> Messages = new List<string>();
    readonly System.Windows.Forms.Timer Answerer = new System.Windows.Forms.Timer { Interval = 100 };
    readonly string Tty = "/dev/ttyUSB" + (60 + new Random().Next(30));
    // What to do with a window of the type named when it is open: true when it was dealt with.
    readonly Dictionary<string, Func<Form, bool>> OnForm = new Dictionary<string, Func<Form, bool>> {
      { "FStartDownload", f => { ((Button)f.Controls.Find("buttonOK", true)[0]).PerformClick(); return true; } } };
    MainForm Form;

    public BLEJobsTests() {
      Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(AHome, "data"));
      Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(AHome, "config"));
      Answerer.Tick += (s, e) => {
        foreach (Form AOpen in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList()) {
          var AText = AOpen.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(AOpen) as string;
          Messages.Add(AOpen.Text + ": " + AText);
          var AButtons = AOpen.Controls.OfType<Button>().ToList();
          (AButtons.FirstOrDefault(b => b.Text.Contains("Yes")) ?? AButtons.FirstOrDefault(b => b.Text.Contains("OK")) ?? AButtons.First()).PerformClick();
        }
        foreach (Form AOpen in Application.OpenForms.Cast<Form>().ToList())
          if (OnForm.TryGetValue(AOpen.GetType().Name, out var AHandle) && AHandle(AOpen)) OnForm.Remove(AOpen.GetType().Name);
      };
      Answerer.Start();
    }

    public void Dispose() {
      Answerer.Dispose();
      // The protocol flags are static: they go back to their start values for the next form.
      try { if (Form != null) StartupTests.DoClose(Form); } catch { }
      MainForm.F_EnableAgridentBytesProtocol = false;
      MainForm.F_EnableVelnoriaLowLevelProtocol = false;
      foreach (var P in Processes) try { P.Kill(); } catch { }
      try { File.Delete(Tty); } catch { }
      Environment.SetEnvironmentVariable("XDG_DATA_HOME", AOldData);
      Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", AOldConfig);
      try { Directory.Delete(AHome, true); } catch { }
    }

    T Get<T>(string AName) => (T)typeof(MainForm).GetField(AName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Form);
    void Set(string AName, object AValue) => typeof(MainForm).GetField(AName, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Form, AValue);
    bool Connected => (bool)typeof(MainForm).GetProperty("IsConnected", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Form);
    object Call(string AName, params object[] AArgs) => typeof(MainForm).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic).First(m => m.Name == AName && m.GetParameters().Length == AArgs.Length).Invoke(Form, AArgs);

    static bool Pump(Func<bool> ACondition, int AMilliseconds = 10000) {
      var AEnd = DateTime.Now.AddMilliseconds(AMilliseconds);
      while (DateTime.Now < AEnd) {
        Application.DoEvents();
        if (ACondition()) return true;
        Thread.Sleep(10);
      }
      return ACondition();
    }

    void DoStart(tReader.ReaderType AReader) {
      Form = new MainForm();
      Form.Show();
      Pump(() => false, 1000);
      Get<ComboBox>("comboBoxReader").SelectedIndex = (int)AReader;
    }

    // The stand-in of AModel on a port of its choosing, the pty bridged to it, the program started
    // with the reader chosen and the pty opened; the connection reads the logger's settings.
    void DoConnect(string AModel, tReader.ReaderType AReader, string AClockOffset = "0") {
      string ADir = AppDomain.CurrentDomain.BaseDirectory;
      while (!Directory.Exists(Path.Combine(ADir, "stubs", "ReaderSim"))) ADir = Path.GetDirectoryName(ADir);
      string AExe = Directory.GetFiles(Path.Combine(ADir, "stubs", "ReaderSim", "bin"), "ReaderSim.exe", SearchOption.AllDirectories).OrderBy(File.GetLastWriteTime).Last();
      var ASim = Process.Start(new ProcessStartInfo("mono", "\"" + AExe + "\" --model " + AModel + " --port 0 --clock-offset " + AClockOffset) { UseShellExecute = false, RedirectStandardOutput = true });
      Processes.Add(ASim);
      string APort = ASim.StandardOutput.ReadLine().Split(':').Last();
      Processes.Add(Process.Start(new ProcessStartInfo("socat", "pty,link=" + Tty + ",raw,echo=0 tcp:127.0.0.1:" + APort) { UseShellExecute = false }));
      Assert.True(Pump(() => File.Exists(Tty), 5000), "no pty");

      DoStart(AReader);
      Call("DoComRefresh");
      var APorts = Get<ComboBox>("comboBoxSerial");
      APorts.SelectedIndex = APorts.Items.Cast<string>().ToList().FindIndex(x => x.StartsWith(Tty + " "));
      Get<Button>("buttonComOpen").PerformClick();
      Assert.True(Pump(() => Connected), "not connected");
    }

    SettingsManager_BLE.tSettings Logger => Get<SettingsManager_BLE.tSettings>("Settings_BLELogger");
    SettingsManager_ASR650.tSettings ASR650 => Get<SettingsManager_ASR650.tSettings>("Settings_BLEASR650_ASR650Reader");

    // The accordion header of the BLE ASR650 panel named, checked or unchecked as a click does.
    void DoOpenPanel(string APanel, bool F_Open, string AReader = "BLEASR650") =>
      Get<List<CheckBox>>("DeviceControlAccordionControls_" + AReader).First(c => (string)c.Tag == Get<Panel>(APanel).Name).Checked = F_Open;

    // Runs a settings read: its window closes before the settings read are put in place, so the
    // wait goes on until they are.
    void DoRead(string AMethod, Func<object> ASettings) {
      object AOld = ASettings();
      Call(AMethod);
      Assert.True(Pump(() => ASettings() != AOld), AMethod);
    }

    [Fact]
    public void BLE_ASR650_connect_reads_the_logger_settings() {
      DoConnect("bleasr650", tReader.ReaderType.BLEASR650);
      Assert.True(Logger.AllValid, Logger.ErrorMessage);
      Assert.Equal(3, (int)Logger.AttachedReader.ParamValue);
      Assert.Equal(5, (int)Logger.TagsMemoryCount.ParamValue);
      Assert.Empty(Messages);
    }

    [Fact]
    public void BLE_ASR650_a_wrong_logger_clock_is_set_from_the_computer_clock() {
      DoConnect("bleasr650", tReader.ReaderType.BLEASR650, "-197");
      Assert.Contains(Messages, m => m.StartsWith("BLE Data Logger Date/Time Incorrect"));
      DoRead("DeviceManager_BLEASR650_BLELogger_GetSettingsAsync", () => Logger);
      Assert.True(Math.Abs((Logger.LoggerInformation.PresentDateTime - DateTime.Now).TotalSeconds) < 10, Logger.LoggerInformation.PresentDateTime + " " + DateTime.Now + string.Join("\n", Messages));
    }

    [Fact]
    public void BLE_ASR650_download_fills_the_grid_and_erase_empties_the_logger() {
      DoConnect("bleasr650", tReader.ReaderType.BLEASR650);
      Get<TabControl>("tabControl").SelectedTab = Get<TabPage>("tabPageDownload");
      Get<Button>("buttonDownloadDownload").PerformClick();
      var AGrid = Get<DataGridView>("dataGridViewDownload");
      Assert.True(Pump(() => AGrid.Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow) >= 4), string.Join("\n", Messages));

      Get<Button>("buttonDownloadErase").PerformClick();
      Assert.True(Pump(() => !Get<bool>("F_EraseActive"), 20000));
      Assert.Contains(Messages, m => m.StartsWith("Erase Logger Memory"));
      DoRead("DeviceManager_BLEASR650_BLELogger_GetSettingsAsync", () => Logger);
      Assert.Equal(0, (int)Logger.TagsMemoryCount.ParamValue);
    }

    [Fact]
    public void BLE_ASR650_reader_panel_opens_the_direct_channel_reads_and_sets_the_ASR650_and_closing_it_gives_the_logger_back() {
      DoConnect("bleasr650", tReader.ReaderType.BLEASR650);
      DoOpenPanel("panelDeviceControlBLEASR650ASR650Reader", true);
      Assert.True(Get<bool>("Settings_BLEASR650_DirectConnectionOpened"));
      Assert.True(Pump(() => ASR650.AllValid), ASR650.ErrorMessage + string.Join("\n", Messages));
      Assert.Equal(1, (int)ASR650.ReaderID.ParamValue);

      // Reader ID 7 typed into its row and set, then the settings read again.
      var ARow = Get<Panel>("panelDeviceControlBLEASR650ASR650Reader").Controls.OfType<SettingsManager_Layouts.NumericParameter>().First(r => r.TabIndex == 2);
      var ANumber = FindAll<NumericUpDown>(ARow).First();
      ANumber.Value = 7;
      DoClick(FindAll<Button>(ARow).First());
      Pump(() => false, 300);
      DoRead("DeviceManager_BLEASR650_ASR650Reader_GetSettingsAsync", () => ASR650);
      Assert.Equal(7, (int)ASR650.ReaderID.ParamValue);
      Assert.Equal(7m, ANumber.Value);

      DoOpenPanel("panelDeviceControlBLEASR650ASR650Reader", false);
      Assert.False(Get<bool>("Settings_BLEASR650_DirectConnectionOpened"));
      DoRead("DeviceManager_BLEASR650_BLELogger_GetSettingsAsync", () => Logger);
      Assert.True(Logger.AllValid, Logger.ErrorMessage);
    }

    // A row's Set button clicked, the panel scrolled or not.
    static void DoClick(Button AButton) => typeof(Button).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(AButton, new object[] { EventArgs.Empty });

    static IEnumerable<T> FindAll<T>(Control AParent) where T : Control =>
      AParent.Controls.Cast<Control>().SelectMany(c => (c is T ? new[] { (T)c } : new T[0]).Concat(FindAll<T>(c)));

    [Fact]
    public void BLE_ASR650_antenna_diagnostics_window_shows_a_row_per_active_antenna() {
      DoConnect("bleasr650", tReader.ReaderType.BLEASR650);
      DoOpenPanel("panelDeviceControlBLEASR650ASR650Diags", true);
      int ARows = 0;
      OnForm["FDiagsASR650"] = f => {
        var AGrid = FindAll<DataGridView>(f).First();
        if (AGrid.Rows.Count == 0) return false;
        ARows = AGrid.Rows.Count; f.Close(); return true;
      };
      Call("DeviceManager_BLEASR650_ASR650Reader_GetDiagsAsync");
      Assert.Equal(4, ARows);
      Assert.Empty(Messages);
    }

    [Fact]
    public void BLE_ASR650_signal_window_shows_a_capture() {
      DoConnect("bleasr650", tReader.ReaderType.BLEASR650);
      DoOpenPanel("panelDeviceControlBLEASR650ASR650Diags", true);
      string ASignal = null;
      OnForm["FSignalASR650"] = f => {
        if (!f.Controls.Find("labelStatus", true)[0].Text.StartsWith("Zoom")) return false;
        ASignal = f.Controls.Find("labelSerialNumber", true)[0].Text; f.Close(); return true;
      };
      Call("DeviceManager_BLEASR650_ASR650Reader_GetSignalAsync");
      Assert.Equal("S/N: 65000123", ASignal);
      Assert.Empty(Messages);
    }

    [Fact]
    public void BLE_ASR650_status_report_window_shows_the_report() {
      DoConnect("bleasr650", tReader.ReaderType.BLEASR650);
      DoOpenPanel("panelDeviceControlBLEASR650ASR650Reports", true);
      string AReport = null;
      OnForm["FReportASR650"] = f => { AReport = ((FReportASR650)f).HTMLPage; f.Close(); return true; };
      Call("DeviceManager_BLEASR650_ASR650Reader_GetReportAsync");
      Pump(() => AReport != null);
      Assert.True(AReport?.Contains("65000123") == true, string.Join("\n", Messages));
      Assert.Empty(Messages);
    }

    [Fact]
    public void BLE_RM310_connect_reads_the_logger_settings() {
      DoConnect("blerm310", tReader.ReaderType.BLERM310);
      Assert.True(Logger.AllValid, Logger.ErrorMessage);
      Assert.Equal(1, (int)Logger.AttachedReader.ParamValue);
      Assert.Empty(Messages);
    }

    [Fact]
    public void BLE_RM310_reader_panel_reads_the_RM310_and_sets_its_reader_ID() {
      DoConnect("blerm310", tReader.ReaderType.BLERM310);
      Func<SettingsManager_RM310.tSettings> RM310 = () => Get<SettingsManager_RM310.tSettings>("Settings_BLERM310_RM310Reader");
      DoOpenPanel("panelDeviceControlBLERM310RM310Reader", true, "BLERM310");
      Assert.True(Pump(() => RM310().AllValid), RM310().ErrorMessage + string.Join("\n", Messages));
      Assert.Equal(1, (int)RM310().ReaderID.ParamValue);

      var ARow = Get<Panel>("panelDeviceControlBLERM310RM310Reader").Controls.OfType<SettingsManager_Layouts.NumericParameter>().First(r => r.TabIndex == 0);
      FindAll<NumericUpDown>(ARow).First().Value = 12;
      DoClick(FindAll<Button>(ARow).First());
      Pump(() => false, 300);
      DoRead("DeviceManager_BLERM310_RM310Reader_GetSettingsAsync", () => RM310());
      Assert.Equal(12, (int)RM310().ReaderID.ParamValue);
      Assert.Empty(Messages);
    }

    [Fact]
    public void BLE_ALEIS_download_fills_the_grid() {
      DoConnect("blealeis", tReader.ReaderType.BLEALEIS);
      Get<TabControl>("tabControl").SelectedTab = Get<TabPage>("tabPageDownload");
      Get<Button>("buttonDownloadDownload").PerformClick();
      Assert.True(Pump(() => Messages.Count > 0, 20000));
      Assert.StartsWith("BLE Data Logger Memory Download: Download complete.", Messages.Single());
      Assert.Equal(5, Get<DataGridView>("dataGridViewDownload").Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow));
    }

    [Fact]
    public void Bluetooth_button_without_a_radio_says_so_and_opens_no_window() {
      DoStart(tReader.ReaderType.BLEASR650);
      bool F_Opened = false;
      OnForm["FormBluetooth"] = f => { F_Opened = true; f.Close(); return true; };
      Get<Button>("buttonBluetooth").PerformClick();
      Pump(() => false, 300);
      Assert.Equal(new[] { "Bluetooth: Bluetooth radio is turned off or not available" }, Messages);
      Assert.False(F_Opened);
    }
  }
}
