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
  // The device jobs of the IS1001 family and the USB Data Logger run through MainForm as a user runs
  // them, against the reader stand-in (stubs/ReaderSim) on 127.0.0.1 and on a socat pty /dev/ttyUSB<n>.
  public class IS1001JobsTests : IDisposable
  {
    readonly string AHome = Path.Combine(Path.GetTempPath(), "devman-is1001jobs-" + Guid.NewGuid().ToString("N"));
    readonly List<Process> AProcesses = new List<Process>();
    readonly List<string> ALinks = new List<string>();
    MainForm AForm;
    readonly Uri ADefaultURL = tFirmwareUpdatesDownloader.UpdatesURL;

    public IS1001JobsTests() {
      Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(AHome, "data"));
      Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(AHome, "config"));
    }

    public void Dispose() {
      // The window goes first: the program keeps its port and link state in static fields.
      try { if (AForm != null) StartupTests.DoClose(AForm); } catch { }
      foreach (var p in AProcesses) try { p.Kill(); } catch { }
      tFirmwareUpdatesDownloader.UpdateCatalogURL = tFirmwareUpdatesDownloader.UpdatesURL = ADefaultURL;
      // The port name is taken out of the registry again (the program skips an empty one); the key
      // stays, as Mono's registry cannot make a key again in the same process once its tree is deleted.
      foreach (string ALink in ALinks) try { if (ALink == "registry") DoRegisterLoggerPort(null); else File.Delete(ALink); } catch { }
      try { Directory.Delete(AHome, true); } catch { }
    }

    static T Get<T>(object AObject, string AName) => (T)AObject.GetType().GetField(AName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(AObject);
    static object Call(MainForm AForm, string AName, params object[] AArgs) => typeof(MainForm).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic).First(m => m.Name == AName && m.GetParameters().Length == AArgs.Length).Invoke(AForm, AArgs);

    static void Pump(int AMilliseconds) {
      var AEnd = DateTime.Now.AddMilliseconds(AMilliseconds);
      while (DateTime.Now < AEnd) { Application.DoEvents(); Thread.Sleep(10); }
    }

    static bool PumpUntil(Func<bool> ACondition, int AMilliseconds = 10000) {
      var AEnd = DateTime.Now.AddMilliseconds(AMilliseconds);
      while (DateTime.Now < AEnd) { if (ACondition()) return true; Application.DoEvents(); Thread.Sleep(10); }
      return ACondition();
    }

    // Starts the stand-in model on a free port and, with AttyN, a socat pty /dev/ttyUSB<AttyN> bridged to it.
    int StartSim(string AModel, int AttyN = -1) {
      string ADir = AppDomain.CurrentDomain.BaseDirectory;
      while (!Directory.Exists(Path.Combine(ADir, "stubs", "ReaderSim"))) ADir = Path.GetDirectoryName(ADir);
      string AExe = Directory.GetFiles(Path.Combine(ADir, "stubs", "ReaderSim", "bin"), "ReaderSim.exe", SearchOption.AllDirectories).OrderBy(File.GetLastWriteTime).Last();
      var ASim = Process.Start(new ProcessStartInfo("mono", "\"" + AExe + "\" --model " + AModel + " --port 0") { UseShellExecute = false, RedirectStandardOutput = true });
      AProcesses.Add(ASim);
      int APort = int.Parse(ASim.StandardOutput.ReadLine().Split(':').Last());
      if (AttyN >= 0) {
        ALinks.Add("/dev/ttyUSB" + AttyN);
        File.Delete(ALinks.Last());
        AProcesses.Add(Process.Start(new ProcessStartInfo("socat", "pty,link=/dev/ttyUSB" + AttyN + ",raw,echo=0 tcp:127.0.0.1:" + APort) { UseShellExecute = false }));
        Assert.True(PumpUntil(() => File.Exists("/dev/ttyUSB" + AttyN), 5000));
      }
      return APort;
    }

    MainForm DoStart(tReader.ReaderType AReader) {
      AForm = new MainForm();
      AForm.Show();
      Pump(1000);
      Get<ComboBox>(AForm, "comboBoxReader").SelectedIndex = (int)AReader;
      Pump(200);
      return AForm;
    }

    // The USB Data Logger's port is found as Windows lists a USB serial device, by its vendor and
    // product ID in the registry (MainForm.2.cs ComPortNamesByVIDPID); Mono keeps that registry in
    // files, and the test writes the stand-in's pty there for the time of the test.
    const string LoggerKey = @"SYSTEM\CurrentControlSet\Enum\USB\VID_25E5&PID_0139";
    void DoRegisterLoggerPort(int? AttyN) {
      using (var AKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(LoggerKey + @"\ReaderSim\Device Parameters"))
        AKey.SetValue("PortName", AttyN == null ? "" : "/dev/ttyUSB" + AttyN);
      if (AttyN != null) ALinks.Add("registry");
    }

    void DoOpenSerial(int AttyN) {
      Call(AForm, "DoComRefresh", new List<string>(), new List<string>());
      var AList = Get<ComboBox>(AForm, "comboBoxSerial");
      AList.SelectedIndex = AList.Items.Cast<string>().ToList().FindIndex(x => x.StartsWith("/dev/ttyUSB" + AttyN + " "));
      Assert.True(AList.SelectedIndex >= 0, string.Join(",", AList.Items.Cast<string>()));
      Get<Button>(AForm, "buttonComOpen").PerformClick();
    }

    string Terminal() => string.Join("\n", Get<GroupBox>(AForm, "groupBoxDeviceTerminal").Controls[0].Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(c.Controls.Cast<Control>())).OfType<ListBox>().SelectMany(l => l.Items.Cast<object>()).Select(o => o.ToString()));

    // Answers the modal dialogs as a user would while the test pumps: Yes (or OK) in a message box,
    // OK in FFirmwareUpdate, Start Programming and then Close in FormAppProg. The message box texts
    // are kept in Messages.
    readonly List<string> Messages = new List<string>();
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
          else if ((F is FFirmwareUpdate) || (F is FStartDownload)) AClick = AButtons.FirstOrDefault(b => b.Name == "buttonOK");
          else if (F is FormAppProg) AClick = AButtons.FirstOrDefault(b => b.Name == (!AClicked.Any(x => x.Name == "buttonProg") ? "buttonProg" : Messages.Any(x => x.StartsWith("Application Update")) ? "buttonClose" : ""));
          if ((AClick != null) && AClicked.Add(AClick)) { AClick.PerformClick(); return; }
        }
      };
      ATimer.Start();
      return ATimer;
    }
    static IEnumerable<Control> All(Control AControl) => AControl.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

    // The firmware folder (tSimFirmware) served with Python's HTTP server on a free port, as
    // stubs/ReaderSim/firmware-server.sh does, and named in the settings file as FirmwareUpdatesURL.
    void DoServeFirmware(tReader.ReaderType AReader) {
      string AFolder = Path.Combine(AHome, "firmware");
      string ADir = AppDomain.CurrentDomain.BaseDirectory;
      while (!Directory.Exists(Path.Combine(ADir, "stubs", "ReaderSim"))) ADir = Path.GetDirectoryName(ADir);
      string AExe = Directory.GetFiles(Path.Combine(ADir, "stubs", "ReaderSim", "bin"), "ReaderSim.exe", SearchOption.AllDirectories).OrderBy(File.GetLastWriteTime).Last();
      Process.Start(new ProcessStartInfo("mono", "\"" + AExe + "\" --firmware \"" + AFolder + "\"") { UseShellExecute = false }).WaitForExit();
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

    [Fact]
    public void USB_Data_Logger_newer_firmware_from_the_catalogue_offered_after_the_settings_read_and_programmed() {
      StartSim("usblogger", 91);
      DoRegisterLoggerPort(91);
      DoServeFirmware(tReader.ReaderType.USBLoggerIS1001);
      DoStart(tReader.ReaderType.USBLoggerIS1001);
      Assert.True(PumpUntil(() => Get<Velnoria_FirmwareAutoUpdates>(AForm, "DeviceManager_FirmwareAutoUpdates")?.Logger_USB.Count == 1, 20000), "no catalogue");
      using (DoAnswerDialogs()) {
        DoOpenSerial(91);
        Assert.True(PumpUntil(() => Get<SettingsManager_USBLogger.tSettings>(AForm, "Settings_USBLoggerIS1001_Logger").LoggerInformation.VersionStr == "USB Logger Firmware v.1.3.0", 60000), string.Join("\n", Messages) + "\n" + Terminal());
      }
      Assert.Contains(Messages, x => x.Contains("Newer USB Data Logger firmware version is available:") && x.Contains("v.1.3.0"));
    }

    CheckBox Section(string APanelName) => Get<List<CheckBox>>(AForm, "DeviceControlAccordionControls_USBLoggerIS1001").First(c => (string)c.Tag == APanelName);

    [Fact]
    public void USB_Data_Logger_setting_changed_and_read_back_and_the_attached_IS1001_read_clock_set_and_erased() {
      StartSim("usblogger", 92);
      DoRegisterLoggerPort(92);
      DoStart(tReader.ReaderType.USBLoggerIS1001);
      using (DoAnswerDialogs()) {
        DoOpenSerial(92);
        Assert.True(PumpUntil(() => Get<SettingsManager_USBLogger.tSettings>(AForm, "Settings_USBLoggerIS1001_Logger").AllValid));
        // New File Creation Delay: Monthly, chosen in its row, then the settings read again.
        var ARow = All(Get<Panel>(AForm, "panelDeviceControlUSBLoggerIS1001USBLogger")).OfType<SettingsManager_Layouts.ParameterComboBox>().First(c => c.Items.Contains("Monthly"));
        ARow.SelectedIndex = 1;
        Pump(500);
        Call(AForm, "DeviceManager_USBLoggerIS1001_RefreshSettings");
        Assert.True(PumpUntil(() => Get<SettingsManager_USBLogger.tSettings>(AForm, "Settings_USBLoggerIS1001_Logger").NewFileCreationDelay.ParamValueStr == "Monthly"), Terminal());

        // The IS1001 Reader Settings section opens the logger's direct channel and reads the reader.
        Section("panelDeviceControlUSBLoggerIS1001IS1001Reader").Checked = true;
        Assert.True(PumpUntil(() => Get<SettingsManager_IS1001.tSettings>(AForm, "Settings_USBLoggerIS1001_IS1001").AllValid), string.Join("\n", Messages) + Terminal());
        Call(AForm, "DeviceManager_USBLoggerIS1001_IS1001Reader_SetDateTimeAsync", tMessageType.MTShort);
        Call(AForm, "DeviceManager_USBLoggerIS1001_IS1001Reader_EraseEntireMemory");
        Pump(500);
      }
      Assert.Contains(Messages, x => x.StartsWith("IS1001 Reader Date/Time: IS1001 reader date/time set to " + DateTime.Now.ToString("yyyy-MM-dd")));
      Assert.Contains(Messages, x => x == "Attached IS1001 Reader Memory Erase: IS1001 reader memory erased.");
    }

    void DoConnectTCP(int APort) {
      Get<TextBox>(AForm, "textBoxIPAddress").Text = "127.0.0.1";
      Get<TextBox>(AForm, "textBoxPortNumber").Text = APort.ToString();
      Get<Button>(AForm, "buttonConnect").PerformClick();
    }

    int GridRows() => Get<DataGridView>(AForm, "dataGridViewDownload").Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow);

    [Fact]
    public void IS1001_over_TCP_settings_read_changed_and_read_back_clock_set_tags_downloaded_and_memory_erased() {
      int APort = StartSim("is1001");
      DoStart(tReader.ReaderType.IS1001);
      using (DoAnswerDialogs()) {
        DoConnectTCP(APort);
        Assert.True(PumpUntil(() => Get<SettingsManager_IS1001.tSettings>(AForm, "Settings_IS1001").AllValid), string.Join("\n", Messages) + Terminal());
        var S = Get<SettingsManager_IS1001.tSettings>(AForm, "Settings_IS1001");
        // the Auto Standby row's two boxes get room beside their titles
        var AVoltages = All(Get<Panel>(AForm, "panelDeviceControlIS1001Reader")).OfType<SettingsManager_Layouts.DoubleNumericParameter>().Single();
        Assert.Equal(2, All(AVoltages).OfType<NumericUpDown>().Count(x => x.Width >= 30));
        var ARow = All(Get<Panel>(AForm, "panelDeviceControlIS1001Reader")).OfType<SettingsManager_Layouts.ParameterComboBox>().First(c => c.Items.Cast<string>().SequenceEqual(S.TagDisplayFormat.Values));
        int ANew = 1 - (int)S.TagDisplayFormat.ParamValue;
        ARow.SelectedIndex = ANew;
        Pump(500);
        Call(AForm, "DeviceManager_IS1001_RefreshSettings");
        Assert.True(PumpUntil(() => Get<SettingsManager_IS1001.tSettings>(AForm, "Settings_IS1001").TagDisplayFormat.ParamValue == ANew), Terminal());

        Call(AForm, "DeviceManager_IS1001Reader_SetDateTimeAsync", tMessageType.MTShort);
        // Tag Memory Manager's Download and Erase buttons.
        Call(AForm, "buttonDownloadDownload_Click", null, EventArgs.Empty);
        Assert.True(PumpUntil(() => GridRows() == 5), string.Join("\n", Messages));
        Call(AForm, "buttonDownloadErase_Click", null, EventArgs.Empty);
        Pump(500);
      }
      Assert.Contains(Messages, x => x.StartsWith("IS1001 Reader Date/Time: IS1001 reader date/time set to " + DateTime.Now.ToString("yyyy-MM-dd")));
      Assert.Contains(Messages, x => x.EndsWith("IS1001 reader memory erased."));
    }
  }
}
