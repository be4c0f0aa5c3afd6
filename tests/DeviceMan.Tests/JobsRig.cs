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
  // What every job test does as a user: the program's settings file and tag database in a home of the
  // test's own (Mono puts local application data, Settings.records, under XDG_DATA_HOME and application
  // data, tags.records, under XDG_CONFIG_HOME), the reader stand-in (stubs/ReaderSim) started on a free
  // port with, for a serial link, a socat pty /dev/ttyUSB<n> bridged to it, MainForm started and the
  // reader chosen, the port opened. The modal windows are answered while the test pumps: Yes (or OK) in
  // a message box, whose text is kept in Messages, OK in FStartDownload and FFirmwareUpdate; OnForm says
  // what to do with other windows.
  public sealed class tJobsRig : IDisposable
  {
    public MainForm Form;
    public readonly List<string> Messages = new List<string>();
    // What to do with an open window of the type named: true when it was dealt with.
    public readonly Dictionary<string, Func<Form, bool>> OnForm = new Dictionary<string, Func<Form, bool>> {
      { "FStartDownload", f => ClickButton(f, "buttonOK") }, { "FFirmwareUpdate", f => ClickButton(f, "buttonOK") } };
    public string Tty;
    public readonly string AHome = Path.Combine(Path.GetTempPath(), "devman-tests-" + Guid.NewGuid().ToString("N"));
    readonly string AOldData = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
    readonly string AOldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
    readonly string AOldPath = Environment.GetEnvironmentVariable("PATH"), AOldDir = Directory.GetCurrentDirectory();
    readonly Uri ADefaultURL = tFirmwareUpdatesDownloader.UpdatesURL;
    readonly List<Process> AProcesses = new List<Process>();
    readonly System.Windows.Forms.Timer Answerer = new System.Windows.Forms.Timer { Interval = 200 };

    public tJobsRig() {
      Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(AHome, "data"));
      Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(AHome, "config"));
      var ADone = new HashSet<object>();
      Answerer.Tick += (s, e) => {
        foreach (Form F in Application.OpenForms.Cast<Form>().ToList()) {
          if (ADone.Contains(F)) continue;
          if (F.GetType().Name.Contains("MessageBox")) {
            var AButtons = All(F).OfType<Button>().Where(b => b.Visible && b.Enabled).ToList();
            var AButton = AButtons.FirstOrDefault(b => b.Text.Replace("&", "") == "Yes") ?? AButtons.FirstOrDefault(b => b.Text.Replace("&", "") == "OK") ?? AButtons.FirstOrDefault();
            if (AButton == null) continue;
            ADone.Add(F);
            Messages.Add(F.Text + ": " + F.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(F));
            AButton.PerformClick();
            return;
          }
          if (OnForm.TryGetValue(F.GetType().Name, out var AHandle) && AHandle(F)) { ADone.Add(F); return; }
        }
      };
      Answerer.Start();
    }

    public void Dispose() {
      Answerer.Dispose();
      // The window goes first: the program keeps its port, link and protocol state in static fields,
      // and a window left open goes on taking the next test's bytes.
      try { if ((Form != null) && !Form.IsDisposed) DoClose(Form); } catch { }
      // The test's fonts are let go here, while no window draws: libgdiplus's font release on Mono's
      // finalizer thread, run beside the next test's drawing, has crashed the runner natively.
      GC.Collect();
      GC.WaitForPendingFinalizers();
      MainForm.F_EnableAgridentBytesProtocol = false;
      MainForm.F_EnableVelnoriaLowLevelProtocol = false;
      foreach (var P in AProcesses) try { P.Kill(); P.WaitForExit(3000); } catch { }
      try { if (Tty != null) File.Delete(Tty); } catch { }
      tFirmwareUpdatesDownloader.UpdateCatalogURL = tFirmwareUpdatesDownloader.UpdatesURL = ADefaultURL;
      Environment.SetEnvironmentVariable("XDG_DATA_HOME", AOldData);
      Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", AOldConfig);
      Environment.SetEnvironmentVariable("PATH", AOldPath);
      Environment.SetEnvironmentVariable("OUTSIDE_TRACE", null);
      Directory.SetCurrentDirectory(AOldDir);
      Environment.SetEnvironmentVariable("DEVICEMAN_HID_DEVICE", null);
      Environment.SetEnvironmentVariable("DEVICEMAN_BLUETOOTH", null);
      try { Directory.Delete(AHome, true); } catch { }
    }

    // A test's window goes as the program's closing leaves it, without the closing's port-list
    // refresh: the link stopped (its refresh let end while the window can still take its Invoke;
    // Mono's Invoke on a window already gone waits for good) and the window's receiver ended, or it
    // would go on taking the next test's bytes from the program's static port.
    public static void DoClose(MainForm AForm) {
      typeof(MainForm).GetMethod("DoStop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(AForm, null);
      Pump(1000);
      ((CancellationTokenSource)typeof(MainForm).GetField("cts_rec_q", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(AForm)).Cancel();
      AForm.Dispose();
    }

    public static T FindControl<T>(Control AParent, string AName) where T : Control => (T)AParent.Controls.Find(AName, true).Single();

    public static bool ClickButton(Control AParent, string AButton) {
      var AFound = All(AParent).OfType<Button>().FirstOrDefault(b => b.Name == AButton && b.Visible && b.Enabled);
      AFound?.PerformClick();
      return AFound != null;
    }

    public static IEnumerable<Control> All(Control AControl) => AControl.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

    public T Get<T>(string AName) => (T)typeof(MainForm).GetField(AName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(Form);
    public object Call(string AName, params object[] AArgs) => typeof(MainForm).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic).First(m => m.Name == AName && m.GetParameters().Length == AArgs.Length).Invoke(Form, AArgs);
    public bool IsConnected => (bool)typeof(MainForm).GetProperty("IsConnected", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(Form);

    public static void Pump(int AMilliseconds) {
      var AEnd = DateTime.Now.AddMilliseconds(AMilliseconds);
      while (DateTime.Now < AEnd) { Application.DoEvents(); Thread.Sleep(10); }
    }

    public static bool PumpUntil(Func<bool> ACondition, int AMilliseconds = 10000) {
      var AEnd = DateTime.Now.AddMilliseconds(AMilliseconds);
      while (DateTime.Now < AEnd) { if (ACondition()) return true; Application.DoEvents(); Thread.Sleep(10); }
      return ACondition();
    }

    // The project's stubs/ folder, found upwards from the tests' build folder.
    static string StubsDir() {
      string ADir = AppDomain.CurrentDomain.BaseDirectory;
      while (!Directory.Exists(Path.Combine(ADir, "stubs", "ReaderSim"))) ADir = Path.GetDirectoryName(ADir);
      return Path.Combine(ADir, "stubs");
    }

    public static string SimExe() =>
      Directory.GetFiles(Path.Combine(StubsDir(), "ReaderSim", "bin"), "ReaderSim.exe", SearchOption.AllDirectories).OrderBy(File.GetLastWriteTime).Last();

    // Starts the stand-in model (with its further arguments) on a free port, which it gives; with
    // F_Serial, a socat pty Tty (/dev/ttyUSB<n>, n not in use and not used by an earlier test, as the
    // program's static port may still hold that name) bridged to it.
    static int NextTty = 230;
    public int StartSim(string AModel, bool F_Serial = false, string AArgs = "") {
      var ASim = Process.Start(new ProcessStartInfo("mono", "\"" + SimExe() + "\" --model " + AModel + " --port 0 " + AArgs) { UseShellExecute = false, RedirectStandardOutput = true });
      AProcesses.Add(ASim);
      int APort = int.Parse(ASim.StandardOutput.ReadLine().Split(':').Last());
      if (F_Serial) {
        while (File.Exists("/dev/ttyUSB" + NextTty)) NextTty++;
        Tty = "/dev/ttyUSB" + NextTty++;
        DoBridge(Tty, "", APort);
      }
      return APort;
    }

    // A socat pty at APath (with its further options) bridged to the stand-in's port.
    void DoBridge(string APath, string AOptions, int APort) {
      AProcesses.Add(Process.Start(new ProcessStartInfo("socat", "pty,link=" + APath + ",raw,echo=0" + AOptions + " tcp:127.0.0.1:" + APort) { UseShellExecute = false }));
      Assert.True(PumpUntil(() => File.Exists(APath), 5000), "no pty");
    }

    // The outside programs' stand-ins (stubs/outside) on PATH, as the README starts the program, each adding its
    // line to Trace (their OUTSIDE_TRACE); the program's working directory, where it leaves them files, AHome.
    public string Trace => Path.Combine(AHome, "outside.trace");
    public void DoPutOutsideOnPath() {
      Environment.SetEnvironmentVariable("PATH", Path.Combine(StubsDir(), "outside") + ":" + AOldPath);
      Environment.SetEnvironmentVariable("OUTSIDE_TRACE", Trace);
      Directory.CreateDirectory(AHome);
      Directory.SetCurrentDirectory(AHome);
    }

    // The stand-in in its USB HID mode behind a socat pty whose reads end after 0.2 s without data, named with the
    // reader's vendor and product ID (e.g. "0525:A4AC") to the HID stand-in (stubs/Hid.cs) by DEVICEMAN_HID_DEVICE.
    public void StartHID(string AModel, string AVendorProduct) {
      string APath = Path.Combine(Directory.CreateDirectory(AHome).FullName, "hidraw");
      DoBridge(APath, ",min=0,time=2", StartSim(AModel, false, "--link hid"));
      Environment.SetEnvironmentVariable("DEVICEMAN_HID_DEVICE", APath + ":" + AVendorProduct);
    }

    // The program started, the reader chosen.
    public MainForm DoStart(tReader.ReaderType AReader) {
      // The terminal's mute flags are static: a window closed by the test before its read ended
      // leaves them set for the next one.
      foreach (string AFlag in new[] { "F_TrafBoxHideReceived", "F_TrafBoxHideTransmitted" }) typeof(MainForm).GetField(AFlag, BindingFlags.Static | BindingFlags.NonPublic)?.SetValue(null, false);
      Form = new MainForm();
      Form.Show();
      Pump(1000);
      Get<ComboBox>("comboBoxReader").SelectedIndex = (int)AReader;
      Pump(200);
      return Form;
    }

    // The serial port list refreshed, the entry AEntry starts with (by default the stand-in's pty) picked and opened.
    public void DoOpenSerial(string AEntry = null) {
      AEntry = AEntry ?? Tty + " ";
      Get<Button>("buttonComRefresh").PerformClick();
      var AList = Get<ComboBox>("comboBoxSerial");
      Assert.True(PumpUntil(() => AList.Items.Cast<object>().Any(x => x.ToString().StartsWith(AEntry))), "the port is not listed");
      AList.SelectedIndex = AList.Items.Cast<object>().ToList().FindIndex(x => x.ToString().StartsWith(AEntry));
      Get<Button>("buttonComOpen").PerformClick();
      Assert.True(PumpUntil(() => IsConnected), "not connected");
    }

    // From the start: the stand-in over a serial pty, the program, the reader chosen, the port opened
    // and the job the opening starts (the settings read) done.
    public void DoConnect(tReader.ReaderType AReader, string AModel, string AArgs = "") {
      StartSim(AModel, true, AArgs);
      DoStart(AReader);
      DoOpenSerial();
      Run(() => { });
    }

    public void DoConnectTCP(int APort) {
      Get<TextBox>("textBoxIPAddress").Text = "127.0.0.1";
      Get<TextBox>("textBoxPortNumber").Text = APort.ToString();
      Get<Button>("buttonConnect").PerformClick();
    }

    // Disconnect pressed, and the link's end let through the message loop, as it is before a user's next click.
    public void DoDisconnectTCP() {
      Get<Button>("buttonConnect").PerformClick();
      Assert.True(PumpUntil(() => !IsConnected), Seen);
      Pump(500);
    }

    // The firmware folder (tSimFirmware) served with Python's HTTP server on a free port, as
    // stubs/ReaderSim/firmware-server.sh does, and named in the settings file as FirmwareUpdatesURL.
    public void DoServeFirmware(tReader.ReaderType AReader) {
      string AFolder = Path.Combine(AHome, "firmware");
      Process.Start(new ProcessStartInfo("mono", "\"" + SimExe() + "\" --firmware \"" + AFolder + "\"") { UseShellExecute = false }).WaitForExit();
      var AServer = Process.Start(new ProcessStartInfo("python3", "-u -m http.server 0 --bind 127.0.0.1 --directory \"" + AFolder + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
      AProcesses.Add(AServer);
      string AURL = "http://127.0.0.1:" + AServer.StandardOutput.ReadLine().Split(new[] { "port " }, StringSplitOptions.None)[1].Split(' ')[0] + "/";
      string ASettingsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Velnoria", "DeviceMan", "Settings", "xml_datasetsettings_001", "Settings.records");
      Directory.CreateDirectory(Path.GetDirectoryName(ASettingsFile));
      using (var sw = new StreamWriter(ASettingsFile))
        new System.Xml.Serialization.XmlSerializer(typeof(tAppSettings)).Serialize(sw, new tAppSettings { Reader_Index = (int)AReader, FirmwareUpdatesURL = AURL });
      // The catalogue is fetched at most once an hour per process; this start fetches it again.
      typeof(MainForm).GetField("DeviceManager_LastTimeUpdatesCheck", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, DateTime.MinValue);
      typeof(MainForm).GetField("DeviceManager_FirmwareAutoUpdates", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
    }

    // Presses the button from the message loop (its job may open a modal window) and waits until
    // the job is done: no other window open.
    public void Click(Control AButton) {
      Assert.True(PumpUntil(() => AButton.CanSelect), AButton.Text + " not shown");
      Run(() => ((Button)AButton).PerformClick());
    }

    public void Run(Action AJob) {
      Form.BeginInvoke(new MethodInvoker(AJob));
      Pump(300);
      Assert.True(PumpUntil(() => Application.OpenForms.Count == 1, 20000), "the job did not end");
    }

    // Clicks into AControl and presses AKeys (xdotool key names, e.g. "r f v Return") as a user does, through the X
    // server (xdotool), so the control must be on screen and take the keys; waits until the job started is done.
    public void Keys(Control AControl, string AKeys = "") {
      var AX = Process.Start("xdotool", "mousemove --sync --window " + AControl.Handle + " 5 5 click 1" + (AKeys == "" ? "" : " key " + AKeys));
      Assert.True(PumpUntil(() => AX.HasExited) && AX.ExitCode == 0, "xdotool");
      Pump(300);
      Assert.True(PumpUntil(() => Application.OpenForms.Count == 1, 20000), "the job did not end");
    }

    // The chosen reader's panel, its tab shown.
    public Panel ReaderPanel {
      get {
        Get<TabControl>("tabControl").SelectedTab = Get<TabPage>("tabPageDevice");
        return Get<GroupBox>("groupBoxDeviceControl").Controls.OfType<Panel>().First(p => p.Visible);
      }
    }

    // Opens the section of the reader's panel (its accordion header), as the user clicks it.
    public void Section(string AHeader) {
      var ACheckBox = All(ReaderPanel).OfType<CheckBox>().First(c => c.Text == AHeader);
      Run(() => ACheckBox.Checked = true);
      // The panel opens and lays out its rows before the user clicks in it.
      Pump(1000);
    }

    // Opens or closes the accordion section of the panel, as a click on its header does.
    public void Section(Panel APanel, bool F_Open = true) {
      foreach (var AHeader in All(Form).OfType<CheckBox>().Where(c => (c.Tag as string) == APanel.Name)) AHeader.Checked = F_Open;
      Pump(300);
    }

    // Opens the accordion sections holding ARow, as the user does before using a row.
    public void Show(Control ARow) {
      for (Control APanel = ARow.Parent; APanel != Form; APanel = APanel.Parent) if (APanel is Panel) Section((Panel)APanel);
    }

    // Presses the button of the row titled ATitle, its sections opened first.
    public void Press(string ATitle) {
      var ARow = Row<SettingsManager_Layouts.SingleButtonParameter>(ATitle);
      Show(ARow);
      All(ARow).OfType<Button>().First().PerformClick();
    }

    // The Tag Memory Manager's button named (Download, Erase), its tab shown first; waits until its job is done.
    public void Memory(string AButton) {
      Get<TabControl>("tabControl").SelectedTab = Get<TabPage>("tabPageDownload");
      Pump(200);
      Click(Get<Button>(AButton));
    }

    // The row of the reader's panel titled ATitle (of type T: the first of its type without a title), and its button or number.
    public Control Row(string ATitle) => All(ReaderPanel).First(c => c.Controls.OfType<Label>().Any(l => l.Text == ATitle));
    public T Row<T>(string ATitle) where T : Control => All(ReaderPanel).OfType<T>().First(c => (ATitle == null) || All(c).OfType<Label>().Any(l => l.Text == ATitle));
    public Button RowButton(string ATitle, string AButtonText) => All(Row(ATitle)).OfType<Button>().First(b => b.Text == AButtonText);
    public NumericUpDown RowNumber(string ATitle) => All(Row(ATitle)).OfType<NumericUpDown>().First();

    public int GridRows => Get<DataGridView>("dataGridViewDownload").Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow);

    // The lines in the device terminal.
    public ListBox TerminalBox => (ListBox)typeof(TrafficBoxClass).GetField("listBoxTraffic", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Get<TrafficBoxClass>("TrafBox"));
    public List<string> Terminal => TerminalBox.Items.Cast<object>().Select(x => x.ToString()).ToList();
    public bool TerminalShows(string AText, int AMilliseconds = 20000) => PumpUntil(() => Terminal.Any(x => x.Contains(AText)), AMilliseconds);

    // What a failed wait shows: the terminal's last lines, the messages and the windows open.
    public string Seen => string.Join("\n", Terminal.Skip(Math.Max(0, Terminal.Count - 12)).Concat(new[] { "-- messages:" }).Concat(Messages).Concat(new[] { "-- open: " + string.Join(", ", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + " " + f.Text)) }));
  }
}
