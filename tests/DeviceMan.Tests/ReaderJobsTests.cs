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
  // The device jobs of the BPR 3001, RS601 and Pocket readers run from the program's start as a user
  // runs them: the reader's stand-in started fresh (stubs/ReaderSim, with a socat pty /dev/ttyUSB<n>
  // to it), MainForm created and loaded in a home of the test's own, the reader chosen, the serial
  // port refreshed, picked and opened, then the job's button or the handler it calls. The message
  // boxes the jobs show are answered (Yes/OK) and kept in Messages.
  public class ReaderJobsTests : IDisposable
  {
    readonly string AHome = Path.Combine(Path.GetTempPath(), "devman-jobs-" + Guid.NewGuid().ToString("N"));
    readonly string AOldData = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
    readonly string AOldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
    readonly List<string> Messages = new List<string>();
    readonly Thread Answerer;
    volatile bool F_Stop;
    string ChooseFile = "TAGS0002";
    Process Sim, Bridge;
    string TTY;
    MainForm Form;

    public ReaderJobsTests() {
      Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(AHome, "data"));
      Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(AHome, "config"));
      Answerer = new Thread(() => { while (!F_Stop) { Thread.Sleep(150); try { if (Form?.IsHandleCreated == true) Form.Invoke((MethodInvoker)DoAnswer); } catch { } } }) { IsBackground = true };
      Answerer.Start();
    }

    void DoAnswer() {
        foreach (Form AOpen in Application.OpenForms.Cast<Form>().ToList()) {
          if (AOpen is FStartDownload) { Controls(AOpen).OfType<Button>().First(b => b.Name == "buttonOK").PerformClick(); continue; }
          // the BPR 3001 file picker: the file chosen in ChooseFile
          var AFiles = Controls(AOpen).OfType<ListBox>().FirstOrDefault();
          if ((AFiles != null) && (AOpen.Text.Contains("Memory File"))) {
            Messages.Add(AOpen.Text + ": " + string.Join(", ", AFiles.Items.Cast<object>()));
            AFiles.SelectedIndex = AFiles.Items.Cast<object>().ToList().FindIndex(x => x.ToString().Contains(ChooseFile));
            AOpen.AcceptButton.PerformClick();
            continue;
          }
          if (!AOpen.GetType().Name.Contains("MessageBox")) continue;
          var AText = AOpen.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(AOpen);
          var AButton = Controls(AOpen).OfType<Button>().FirstOrDefault(b => b.Text == "Yes" || b.Text == "OK" || b.Text == "&Yes");
          if (AButton == null) continue;
          Messages.Add(AOpen.Text + ": " + AText);
          AButton.PerformClick();
        }
    }

    public void Dispose() {
      F_Stop = true;
      if (Form != null) StartupTests.DoClose(Form);
      try { Bridge?.Kill(); } catch { }
      try { Sim?.Kill(); } catch { }
      if (TTY != null) File.Delete(TTY);
      Environment.SetEnvironmentVariable("XDG_DATA_HOME", AOldData);
      Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", AOldConfig);
      try { Directory.Delete(AHome, true); } catch { }
    }

    static IEnumerable<Control> Controls(Control AParent) => AParent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Controls(c)));

    T Get<T>(string AName) => (T)typeof(MainForm).GetField(AName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Form);
    object Call(string AName, params object[] AArgs) => typeof(MainForm).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic).First(m => m.Name == AName && m.GetParameters().Length == AArgs.Length).Invoke(Form, AArgs);

    static void Pump(int AMilliseconds) {
      var AEnd = DateTime.Now.AddMilliseconds(AMilliseconds);
      while (DateTime.Now < AEnd) { Application.DoEvents(); Thread.Sleep(10); }
    }

    static bool PumpUntil(Func<bool> ACondition, int AMilliseconds = 10000) {
      var AEnd = DateTime.Now.AddMilliseconds(AMilliseconds);
      while ((DateTime.Now < AEnd) && !ACondition()) { Application.DoEvents(); Thread.Sleep(10); }
      return ACondition();
    }

    // From the start: the program, the reader, the serial port (a socat pty to the stand-in), Open.
    void DoConnect(tReader.ReaderType AReader, string AModel) {
      string ADir = AppDomain.CurrentDomain.BaseDirectory;
      while (!Directory.Exists(Path.Combine(ADir, "stubs", "ReaderSim"))) ADir = Path.GetDirectoryName(ADir);
      string AExe = Directory.GetFiles(Path.Combine(ADir, "stubs", "ReaderSim", "bin"), "ReaderSim.exe", SearchOption.AllDirectories).OrderBy(File.GetLastWriteTime).Last();
      Sim = Process.Start(new ProcessStartInfo("mono", "\"" + AExe + "\" --model " + AModel + " --port 0") { UseShellExecute = false, RedirectStandardOutput = true });
      string APort = Sim.StandardOutput.ReadLine().Split(':').Last();
      int n = 230;
      while (File.Exists("/dev/ttyUSB" + n)) n++;
      TTY = "/dev/ttyUSB" + n;
      Bridge = Process.Start(new ProcessStartInfo("socat", "pty,link=" + TTY + ",raw,echo=0 tcp:127.0.0.1:" + APort) { UseShellExecute = false });
      Assert.True(PumpUntil(() => File.Exists(TTY)), "no pty");
      Form = new MainForm();
      Form.Show();
      Pump(1000);
      Get<ComboBox>("comboBoxReader").SelectedIndex = (int)AReader;
      Get<Button>("buttonComRefresh").PerformClick();
      var ASerial = Get<ComboBox>("comboBoxSerial");
      Assert.True(PumpUntil(() => ASerial.Items.Cast<object>().Any(x => x.ToString().Contains(TTY))), "the port is not listed");
      ASerial.SelectedIndex = ASerial.Items.Cast<object>().ToList().FindIndex(x => x.ToString().Contains(TTY));
      Get<Button>("buttonComOpen").PerformClick();
      Assert.True(PumpUntil(() => (bool)typeof(MainForm).GetProperty("IsConnected", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(Form)), "not connected");
    }

    List<string> Terminal => ((ListBox)typeof(TrafficBoxClass).GetField("listBoxTraffic", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Get<TrafficBoxClass>("TrafBox"))).Items.Cast<object>().Select(x => x.ToString()).ToList();

    // Presses the button of the settings row titled ATitle (SettingsManager_Layouts.SingleButtonParameter).
    void Press(string ATitle) {
      var ARow = VisibleRow<SettingsManager_Layouts.SingleButtonParameter>(ATitle);
      // its section of the accordion opened first
      DoShow(ARow);
      Controls(ARow).OfType<Button>().First().PerformClick();
    }

    // Opens the accordion sections holding ARow, as the user does before using a row.
    void DoShow(Control ARow) {
      for (Control APanel = ARow.Parent; APanel != null; APanel = APanel.Parent)
        foreach (var AHeader in Controls(Form).OfType<CheckBox>().Where(c => (c.Tag as string) == APanel.Name)) AHeader.Checked = true;
      Pump(300);
    }

    // The row of type T titled ATitle in the chosen reader's panel, its tab shown first.
    Control VisibleRow<T>(string ATitle) {
      for (Control APage = Get<GroupBox>("groupBoxDeviceControl").Parent; APage != null; APage = APage.Parent)
        if (APage is TabPage) ((TabControl)APage.Parent).SelectedTab = (TabPage)APage;
      Pump(200);
      return Controls(Get<GroupBox>("groupBoxDeviceControl").Controls.OfType<Panel>().First(p => p.Visible))
        .First(c => c is T && ((ATitle == null) || Controls(c).Any(l => l is Label && l.Text == ATitle)));
    }

    // Flips the switch of the toggle row titled ATitle (SettingsManager_Layouts.ToggleSwitchParameter).
    void Toggle(string ATitle) {
      var ARow = VisibleRow<SettingsManager_Layouts.ToggleSwitchParameter>(ATitle);
      DoShow(ARow);
      var ASwitch = Controls(ARow).First(c => c.GetType().GetProperty("IsOn") != null);
      var AIsOn = ASwitch.GetType().GetProperty("IsOn");
      AIsOn.SetValue(ASwitch, !(bool)AIsOn.GetValue(ASwitch));
    }

    // Clicks the main window's button AName, its tab (Tag Memory Manager) shown first.
    void Click(string AName) {
      var AButton = Get<Button>(AName);
      for (Control APage = AButton.Parent; APage != null; APage = APage.Parent)
        if (APage is TabPage) ((TabControl)APage.Parent).SelectedTab = (TabPage)APage;
      Pump(200);
      AButton.PerformClick();
    }

    bool TerminalShows(string AText, int AMilliseconds = 20000) => PumpUntil(() => Terminal.Any(x => x.Contains(AText)), AMilliseconds);

    int GridRows => Get<DataGridView>("dataGridViewDownload").Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow);

    string Seen => string.Join("\n", Terminal.Skip(Math.Max(0, Terminal.Count - 12)).Concat(new[] { "-- messages:" }).Concat(Messages).Concat(new[] { "-- open: " + string.Join(", ", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + " " + f.Text)) }));

    // ---- BPR 3001 ----

    [Fact]
    public void BPR3001_connect_reads_the_settings_and_sets_the_wrong_clock() {
      DoConnect(tReader.ReaderType.BPR3001, "bpr3001");
      Assert.True(PumpUntil(() => Messages.Count == 2), Seen);
      Assert.True(Get<SettingsManager_BPR3001.tSettings>("Settings_BPR3001").AllValid, Seen);
      Assert.StartsWith("BPR 3001 Reader Date/Time Incorrect", Messages[0]);
      Assert.EndsWith("BPR 3001 reader date/time set.", Messages[1]);
    }

    // Connects and waits for the reading of the settings (and the clock offer) to end.
    void DoConnectAndRead(tReader.ReaderType AReader, string AModel, Func<bool> AReadDone) {
      DoConnect(AReader, AModel);
      Assert.True(PumpUntil(AReadDone), Seen);
      Pump(300);
      Messages.Clear();
    }

    SettingsManager_BPR3001.tSettings BPR3001 => Get<SettingsManager_BPR3001.tSettings>("Settings_BPR3001");

    void DoConnectBPR3001() => DoConnectAndRead(tReader.ReaderType.BPR3001, "bpr3001", () => BPR3001.AllValid && (Messages.Count == 2));

    [Fact]
    public void BPR3001_a_changed_setting_is_read_back() {
      DoConnectBPR3001();
      int AVolume = (BPR3001.BeeperVolume.ParamValue == 7) ? 3 : 7;
      Call("DoSendString", BPR3001.BeeperVolume.Command(AVolume));
      Call("DeviceManager_BPR3001_RefreshSettings");
      Assert.True(PumpUntil(() => BPR3001.AllValid), Seen);
      Assert.Equal(AVolume, BPR3001.BeeperVolume.ParamValue);
    }

    [Fact]
    public void BPR3001_download_brings_the_tags_into_the_grid_whatever_the_date_format_setting() {
      DoConnectBPR3001();
      Get<tAppSettings>("AppSettings").DateFormat = (int)tAppSettings.tDateFormat.DMY;
      Click("buttonDownloadDownload");
      Assert.True(PumpUntil(() => (GridRows >= 4) && !Get<bool>("F_DownloadActive")), Seen);
      Assert.Empty(Messages.Where(x => x.Contains("format")));
    }

    [Fact]
    public void BPR3001_memory_file_list_download_and_erase_of_one_file_and_erase_of_all() {
      DoConnectBPR3001();
      Press("Download Memory File");
      Assert.True(TerminalShows("INF: Download Complete"), Seen);
      Assert.Contains(Messages, x => x.Contains("TAGS0001") && x.Contains("TAGS0002"));
      Assert.Contains(Terminal, x => x.Contains("File: TAGS0002.tag"));
      Assert.DoesNotContain(Terminal, x => x.Contains("File: TAGS0001.tag"));
      Press("Erase Memory File");
      Assert.True(TerminalShows("2 tags erased from TAGS0002.tag"), Seen);
      Messages.Clear();
      Press("Erase Entire Memory");
      Assert.True(PumpUntil(() => Messages.Count == 2), Seen);
      Assert.EndsWith("BPR 3001 reader memory erased.", Messages[1]);
      Press("Report Full Status");
      Assert.True(TerminalShows("Stored Tags: 0"), Seen);
    }

    // ---- RS601 ----

    SettingsManager_RS601.tSettings RS601 => Get<SettingsManager_RS601.tSettings>("Settings_RS601");

    void DoConnectRS601() => DoConnectAndRead(tReader.ReaderType.RS601, "rs601", () => RS601.AllValid);

    [Fact]
    public void RS601_connect_reads_the_settings_and_a_changed_one_is_read_back() {
      DoConnectRS601();
      int APowerOff = (RS601.PowerOffTime.ParamValue == 20) ? 30 : 20;
      Call("DoSendString", "O" + APowerOff.ToString("X2") + "\r");
      Call("DeviceManager_RS601_RefreshSettings");
      Assert.True(PumpUntil(() => RS601.AllValid), Seen);
      Assert.Equal(APowerOff, RS601.PowerOffTime.ParamValue);
    }

    [Fact]
    public void RS601_download_brings_the_tags_into_the_grid_whatever_the_date_format_setting() {
      DoConnectRS601();
      Get<tAppSettings>("AppSettings").DateFormat = (int)tAppSettings.tDateFormat.ISO;
      Click("buttonDownloadDownload");
      Assert.True(PumpUntil(() => (GridRows >= 4) && !Get<bool>("F_DownloadActive")), Seen);
      // the stand-in's tags were scanned over the last three days
      Assert.All(Get<DataSetTags>("dataSetTags").DataTableDownload, r => Assert.InRange(r.ScanDateTime, DateTime.Now.AddDays(-3), DateTime.Now));
      Assert.Empty(Messages.Where(x => x.Contains("format")));
    }

    [Fact]
    public void RS601_set_date_time_restores_the_date_format_and_erase_empties_the_memory() {
      DoConnectRS601();
      int AZ = RS601.GetDateTimeParamValue();
      DoShow(VisibleRow<SettingsManager_Layouts.SingleButtonCommand>(null));
      Controls(VisibleRow<SettingsManager_Layouts.SingleButtonCommand>(null)).OfType<Button>().First().PerformClick();
      Assert.True(PumpUntil(() => Messages.Any(x => x.Contains("date/time set"))), Seen);
      Call("DeviceManager_RS601_RefreshSettings");
      Assert.True(PumpUntil(() => RS601.AllValid), Seen);
      Assert.Equal(AZ, RS601.GetDateTimeParamValue());
      Press("Erase Entire Memory");
      Assert.True(TerminalShows("*C"), Seen);
      Press("Check Memory Fill Level");
      Assert.True(TerminalShows("*L0000"), Seen);
    }

    // ---- Pocket ----

    SettingsManager_Pocket.tSettings Pocket => Get<SettingsManager_Pocket.tSettings>("Settings_Pocket");

    [Fact]
    public void Pocket_download_brings_the_tags_into_the_grid_and_erase_empties_the_memory() {
      DoConnectAndRead(tReader.ReaderType.PocketReader, "pocket", () => Pocket.MemoryEnabled.ParamValid);
      Click("buttonDownloadDownload");
      Assert.True(PumpUntil(() => (GridRows >= 4) && Messages.Any(x => x.Contains("Download complete."))), Seen);
      // the settings refreshed right after it (its message answered) read at the first try
      Pump(1000);
      Call("DeviceManager_Pocket_RefreshSettings");
      Assert.True(PumpUntil(() => Pocket.AllValid), Seen);
      Click("buttonDownloadErase");
      Assert.True(PumpUntil(() => !Get<bool>("F_EraseActive") && Messages.Count > 0), Seen);
    }

    [Fact]
    public void Pocket_toggled_settings_are_read_back_and_the_memory_row_erases_with_the_memory_off() {
      DoConnectAndRead(tReader.ReaderType.PocketReader, "pocket", () => Pocket.MemoryEnabled.ParamValid);
      bool AStore = Pocket.StoreTempToMemoryEnabled.ParamValue;
      Toggle("Store Temperature To Memory:");
      Assert.True(PumpUntil(() => Pocket.AllValid && (Pocket.StoreTempToMemoryEnabled.ParamValue != AStore)), Seen);
      Assert.Contains(Messages, x => x.Contains("Storing temperature to memory " + (AStore ? "disabled" : "enabled")));
      // with the memory off, the memory row's erase turns it on first
      Toggle("Memory:");
      Assert.True(PumpUntil(() => Pocket.AllValid && !Pocket.MemoryEnabled.ParamValue), Seen);
      Messages.Clear();
      Press("Erase Entire Memory");
      Assert.True(PumpUntil(() => Messages.Count == 2), Seen);
      Assert.EndsWith("Pocket reader memory erased.", Messages[1]);
    }
  }
}
