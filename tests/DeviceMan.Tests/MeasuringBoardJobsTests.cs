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
  // The Measuring board's device jobs run through MainForm as a user runs them, against the reader
  // stand-in (stubs/ReaderSim, model measuringboard) on a socat pty /dev/ttyUSB<n>: the board has a
  // serial link only, no clock and no live display.
  public class MeasuringBoardJobsTests : IDisposable
  {
    readonly string AHome = Path.Combine(Path.GetTempPath(), "devman-mbjobs-" + Guid.NewGuid().ToString("N"));
    readonly List<Process> AProcesses = new List<Process>();
    readonly List<string> ALinks = new List<string>();
    readonly List<string> Messages = new List<string>();
    readonly Uri ADefaultURL = tFirmwareUpdatesDownloader.UpdatesURL;
    MainForm AForm;

    public MeasuringBoardJobsTests() {
      Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(AHome, "data"));
      Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(AHome, "config"));
    }

    public void Dispose() {
      // The window goes first, as StartupTests.DoClose closes it: the program keeps its port and link
      // state in static fields, and a window left open goes on taking the next test's bytes.
      try { if (AForm != null) StartupTests.DoClose(AForm); } catch { }
      foreach (var p in AProcesses) try { p.Kill(); } catch { }
      tFirmwareUpdatesDownloader.UpdateCatalogURL = tFirmwareUpdatesDownloader.UpdatesURL = ADefaultURL;
      foreach (string ALink in ALinks) try { File.Delete(ALink); } catch { }
      try { Directory.Delete(AHome, true); } catch { }
    }

    static T Get<T>(object AObject, string AName) => (T)AObject.GetType().GetField(AName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(AObject);
    static object Call(MainForm AForm, string AName, params object[] AArgs) => typeof(MainForm).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic).First(m => m.Name == AName && m.GetParameters().Length == AArgs.Length).Invoke(AForm, AArgs);
    static IEnumerable<Control> All(Control AControl) => AControl.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

    static void Pump(int AMilliseconds) {
      var AEnd = DateTime.Now.AddMilliseconds(AMilliseconds);
      while (DateTime.Now < AEnd) { Application.DoEvents(); Thread.Sleep(10); }
    }

    static bool PumpUntil(Func<bool> ACondition, int AMilliseconds = 10000) {
      var AEnd = DateTime.Now.AddMilliseconds(AMilliseconds);
      while (DateTime.Now < AEnd) { if (ACondition()) return true; Application.DoEvents(); Thread.Sleep(10); }
      return ACondition();
    }

    static string SimExe() {
      string ADir = AppDomain.CurrentDomain.BaseDirectory;
      while (!Directory.Exists(Path.Combine(ADir, "stubs", "ReaderSim"))) ADir = Path.GetDirectoryName(ADir);
      return Directory.GetFiles(Path.Combine(ADir, "stubs", "ReaderSim", "bin"), "ReaderSim.exe", SearchOption.AllDirectories).OrderBy(File.GetLastWriteTime).Last();
    }

    // The stand-in on a free port, a socat pty /dev/ttyUSB<AttyN> bridged to it, the program started
    // with the Measuring board chosen, the port refreshed, picked and opened.
    void DoConnect(int AttyN) {
      var ASim = Process.Start(new ProcessStartInfo("mono", "\"" + SimExe() + "\" --model measuringboard --port 0") { UseShellExecute = false, RedirectStandardOutput = true });
      AProcesses.Add(ASim);
      int APort = int.Parse(ASim.StandardOutput.ReadLine().Split(':').Last());
      ALinks.Add("/dev/ttyUSB" + AttyN);
      File.Delete(ALinks.Last());
      AProcesses.Add(Process.Start(new ProcessStartInfo("socat", "pty,link=/dev/ttyUSB" + AttyN + ",raw,echo=0 tcp:127.0.0.1:" + APort) { UseShellExecute = false }));
      Assert.True(PumpUntil(() => File.Exists("/dev/ttyUSB" + AttyN), 5000));
      AForm = new MainForm();
      AForm.Show();
      Pump(1000);
      Get<ComboBox>(AForm, "comboBoxReader").SelectedIndex = (int)tReader.ReaderType.MeasuringBoard;
      Pump(200);
      Get<Button>(AForm, "buttonComRefresh").PerformClick();
      var AList = Get<ComboBox>(AForm, "comboBoxSerial");
      Assert.True(PumpUntil(() => AList.Items.Cast<object>().Any(x => x.ToString().StartsWith("/dev/ttyUSB" + AttyN + " "))), "the port is not listed");
      AList.SelectedIndex = AList.Items.Cast<object>().ToList().FindIndex(x => x.ToString().StartsWith("/dev/ttyUSB" + AttyN + " "));
      Get<Button>(AForm, "buttonComOpen").PerformClick();
    }

    SettingsManager_MeasuringBoard.tSettings Settings => Get<SettingsManager_MeasuringBoard.tSettings>(AForm, "Settings_MeasuringBoard");

    List<string> Terminal => ((ListBox)typeof(TrafficBoxClass).GetField("listBoxTraffic", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Get<TrafficBoxClass>(AForm, "TrafBox"))).Items.Cast<object>().Select(x => x.ToString()).ToList();

    string Seen => string.Join("\n", Terminal.Skip(Math.Max(0, Terminal.Count - 12)).Concat(new[] { "-- messages:" }).Concat(Messages).Concat(new[] { "-- open: " + string.Join(", ", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + " " + f.Text)) }));

    // Answers the modal windows as a user would while the test pumps: Yes (or OK) in a message box,
    // OK in FFirmwareUpdate, Start Programming in FormAppProg (it closes itself when done). The
    // message box texts are kept in Messages.
    System.Windows.Forms.Timer DoAnswerDialogs() {
      var AClicked = new HashSet<Button>();
      var ATimer = new System.Windows.Forms.Timer { Interval = 200 };
      ATimer.Tick += (s, e) => {
        foreach (Form F in Application.OpenForms.Cast<Form>().ToList()) {
          var AButtons = All(F).OfType<Button>().Where(b => b.Visible && b.Enabled).ToList();
          Button AClick = null;
          if (F.GetType().Name.Contains("MessageBox")) {
            AClick = AButtons.FirstOrDefault(b => b.Text.Replace("&", "") == "Yes") ?? AButtons.FirstOrDefault(b => b.Text.Replace("&", "") == "OK");
            if ((AClick != null) && !AClicked.Contains(AClick)) Messages.Add(F.Text + ": " + F.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(F));
          }
          else if (F is FFirmwareUpdate) AClick = AButtons.FirstOrDefault(b => b.Name == "buttonOK");
          else if (F is FormAppProg) AClick = AButtons.FirstOrDefault(b => b.Name == "buttonProg");
          if ((AClick != null) && AClicked.Add(AClick)) { AClick.PerformClick(); return; }
        }
      };
      ATimer.Start();
      return ATimer;
    }

    [Fact]
    public void Measuring_Board_settings_read_on_connect_and_the_output_format_changed_and_read_back() {
      DoConnect(111);
      using (DoAnswerDialogs()) {
        Assert.True(PumpUntil(() => Settings.AllValid), Seen);
        Assert.Equal("MB-2 Rev. C", Settings.ReaderModel.ParamValue);
        Assert.Equal("1.4.7", Settings.ReaderInformation.FirmwareVersionMajor + "." + Settings.ReaderInformation.FirmwareVersionMinor + "." + Settings.ReaderInformation.FirmwareVersionBuild);
        // Output Format: Short, chosen in its row, then the refresh button's read.
        var ARow = All(Get<Panel>(AForm, "panelDeviceControlMeasuringBoardReader")).OfType<SettingsManager_Layouts.ParameterComboBox>().First(c => c.Items.Contains("Short"));
        ARow.SelectedIndex = 1;
        Pump(500);
        Call(AForm, "DeviceManager_MeasuringBoard_RefreshSettings");
        Assert.True(PumpUntil(() => Settings.AllValid && (Settings.OutputFormat.ParamValue == 1)), Seen);
      }
      Assert.Empty(Messages);
    }

    [Fact]
    public void Measuring_Board_calibration_started_and_shown_in_the_full_status_report() {
      DoConnect(112);
      using (DoAnswerDialogs()) {
        Assert.True(PumpUntil(() => Settings.AllValid), Seen);
        // The section opened, then its Start Board Calibration and Report Full Status buttons.
        var APanel = Get<Panel>(AForm, "panelDeviceControlMeasuringBoardReader");
        Get<List<CheckBox>>(AForm, "DeviceControlAccordionControls_MeasuringBoard").First(c => (string)c.Tag == APanel.Name).Checked = true;
        Pump(300);
        All(APanel).OfType<Button>().First(b => b.Text == "Start Board Calibration").PerformClick();
        Assert.True(PumpUntil(() => Terminal.Any(x => x.Contains("INF: Calibration Complete"))), Seen);
        var ARow = All(APanel).First(c => c is SettingsManager_Layouts.SingleButtonParameter && All(c).Any(l => l is Label && l.Text == "Report Full Status"));
        All(ARow).OfType<Button>().First().PerformClick();
        Assert.True(PumpUntil(() => Terminal.Any(x => x.Contains("Last Calibration: " + DateTime.Now.ToString("yyyy-MM-dd")))), Seen);
      }
    }

    // The firmware folder (tSimFirmware) served with Python's HTTP server on a free port, as
    // stubs/ReaderSim/firmware-server.sh does, and named in the settings file as FirmwareUpdatesURL.
    void DoServeFirmware() {
      string AFolder = Path.Combine(AHome, "firmware");
      Process.Start(new ProcessStartInfo("mono", "\"" + SimExe() + "\" --firmware \"" + AFolder + "\"") { UseShellExecute = false }).WaitForExit();
      var AServer = Process.Start(new ProcessStartInfo("python3", "-u -m http.server 0 --bind 127.0.0.1 --directory \"" + AFolder + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
      AProcesses.Add(AServer);
      string AURL = "http://127.0.0.1:" + AServer.StandardOutput.ReadLine().Split(new[] { "port " }, StringSplitOptions.None)[1].Split(' ')[0] + "/";
      string ASettingsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Velnoria", "DeviceMan", "Settings", "xml_datasetsettings_001", "Settings.records");
      Directory.CreateDirectory(Path.GetDirectoryName(ASettingsFile));
      using (var sw = new StreamWriter(ASettingsFile))
        new System.Xml.Serialization.XmlSerializer(typeof(tAppSettings)).Serialize(sw, new tAppSettings { Reader_Index = (int)tReader.ReaderType.MeasuringBoard, FirmwareUpdatesURL = AURL });
      // The catalogue is fetched at most once an hour per process; this start fetches it again.
      typeof(MainForm).GetField("DeviceManager_LastTimeUpdatesCheck", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, DateTime.MinValue);
      typeof(MainForm).GetField("DeviceManager_FirmwareAutoUpdates", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
    }

    [Fact]
    public void Measuring_Board_newer_firmware_from_the_catalogue_offered_after_the_settings_read_and_programmed() {
      DoServeFirmware();
      using (DoAnswerDialogs()) {
        DoConnect(113);
        Assert.True(PumpUntil(() => Get<Velnoria_FirmwareAutoUpdates>(AForm, "DeviceManager_FirmwareAutoUpdates")?.Board_Measuring.Count == 1, 20000), "no catalogue");
        Assert.True(PumpUntil(() => Settings.ReaderInformation.VersionStr == "Velnoria Fish Board 500 mm v.1.5.0", 60000), Seen);
      }
      Assert.Contains(Messages, x => x.Contains("Newer Measuring board firmware version is available:") && x.Contains("v.1.5.0"));
      Assert.Contains(Messages, x => x.StartsWith("Application Update - Success"));
    }
  }
}
