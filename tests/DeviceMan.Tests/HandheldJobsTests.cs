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
  // The device jobs of the HPR Plus, HPR Lite and GPR Plus handhelds run through MainForm as a user
  // runs them: choose the reader, pick the serial port (a socat pty /dev/ttyUSB<n> bridged to the
  // stand-in stubs/ReaderSim), Open, then the job's button. The message boxes are answered Yes/OK
  // and their texts kept; the progress windows close by themselves.
  public class tHandheldRig : IDisposable
  {
    public readonly MainForm Form;
    readonly Process Sim, Socat;
    readonly System.Windows.Forms.Timer Answerer = new System.Windows.Forms.Timer { Interval = 200 };
    public readonly List<string> Messages = new List<string>();
    readonly string AHome = Path.Combine(Path.GetTempPath(), "devman-jobs-" + Guid.NewGuid().ToString("N"));
    readonly string AOldData = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
    readonly string AOldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

    public tHandheldRig(string AModel, tReader.ReaderType AReader, int ATty) {
      // The program's settings and tag database in a home of the test's own (see StartupTests).
      Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(AHome, "data"));
      Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(AHome, "config"));
      string ADir = AppDomain.CurrentDomain.BaseDirectory;
      while (!Directory.Exists(Path.Combine(ADir, "stubs", "ReaderSim"))) ADir = Path.GetDirectoryName(ADir);
      string AExe = Directory.GetFiles(Path.Combine(ADir, "stubs", "ReaderSim", "bin"), "ReaderSim.exe", SearchOption.AllDirectories).OrderBy(File.GetLastWriteTime).Last();
      Sim = Process.Start(new ProcessStartInfo("mono", "\"" + AExe + "\" --model " + AModel + " --port 0") { UseShellExecute = false, RedirectStandardOutput = true });
      int APort = int.Parse(Sim.StandardOutput.ReadLine().Split(':').Last());
      string ATtyName = "/dev/ttyUSB" + ATty;
      // The link a previous test's socat left must not pass for this one's.
      File.Delete(ATtyName);
      Socat = Process.Start(new ProcessStartInfo("socat", "pty,link=" + ATtyName + ",raw,echo=0 tcp:127.0.0.1:" + APort) { UseShellExecute = false });
      Assert.True(Wait(() => File.Exists(ATtyName)), "no pty");
      // The terminal's mute flags are static: a window closed by the test before its read ended
      // leaves them set for the next one.
      foreach (string AFlag in new[] { "F_TrafBoxHideReceived", "F_TrafBoxHideTransmitted" }) typeof(MainForm).GetField(AFlag, BindingFlags.Static | BindingFlags.NonPublic)?.SetValue(null, false);
      Form = new MainForm();
      Answerer.Tick += (s, e) => {
        foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) {
          if (f is FStartDownload) { ((Button)f.Controls.Find("buttonOK", true)[0]).PerformClick(); continue; }
          if (!f.GetType().Name.Contains("MessageBox")) continue;
          var AButtons = All(f).OfType<Button>().ToList();
          Messages.Add(f.Text + ": " + string.Join(" ", f.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(x => x.FieldType == typeof(string)).Select(x => x.GetValue(f))));
          var AButton = AButtons.FirstOrDefault(x => x.Text.Replace("&", "") == "Yes") ?? AButtons.FirstOrDefault(x => x.Text.Replace("&", "") == "OK");
          if (AButton != null) AButton.PerformClick(); else f.Close();
        }
      };
      Answerer.Start();
      Form.Show();
      Pump(1000);
      Get<ComboBox>("comboBoxReader").SelectedIndex = (int)AReader;
      Get<Button>("buttonComRefresh").PerformClick();
      var ASerial = Get<ComboBox>("comboBoxSerial");
      ASerial.SelectedIndex = ASerial.Items.Cast<object>().ToList().FindIndex(x => x.ToString().StartsWith(ATtyName));
      Click(Get<Button>("buttonComOpen"));
      Assert.True((bool)Call("IsSerialConnected"), "the port did not open");
    }

    public void Dispose() {
      Answerer.Dispose();
      StartupTests.DoClose(Form);
      try { Socat.Kill(); Socat.WaitForExit(3000); } catch { }
      try { Sim.Kill(); } catch { }
      Environment.SetEnvironmentVariable("XDG_DATA_HOME", AOldData);
      Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", AOldConfig);
      try { Directory.Delete(AHome, true); } catch { }
    }

    static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => All(x).Prepend(x));

    public T Get<T>(string AName) => (T)typeof(MainForm).GetField(AName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Form);
    public object Call(string AName, params object[] AArgs) => typeof(MainForm).GetMethod(AName, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Form, AArgs);

    // Presses the button from the message loop (its job may open a modal window) and waits until
    // the job is done: no other window open.
    public void Click(Control AButton) {
      Assert.True(Wait(() => AButton.CanSelect), AButton.Text + " not shown");
      Run(() => ((Button)AButton).PerformClick());
    }

    public void Run(Action AJob) {
      Form.BeginInvoke(new MethodInvoker(AJob));
      Pump(300);
      Assert.True(Wait(() => Application.OpenForms.Count == 1, 20000), "the job did not end");
    }

    public static void Pump(int AMilliseconds) {
      var AEnd = DateTime.Now.AddMilliseconds(AMilliseconds);
      while (DateTime.Now < AEnd) { Application.DoEvents(); Thread.Sleep(10); }
    }

    public static bool Wait(Func<bool> ACondition, int AMilliseconds = 10000) {
      var AEnd = DateTime.Now.AddMilliseconds(AMilliseconds);
      while (DateTime.Now < AEnd) { if (ACondition()) return true; Application.DoEvents(); Thread.Sleep(20); }
      return false;
    }

    // The lines in the device terminal.
    public List<string> Terminal => TerminalBox.Items.Cast<object>().Select(x => x.ToString()).ToList();
    public ListBox TerminalBox => All(Get<GroupBox>("groupBoxDeviceTerminal")).OfType<ListBox>().First();

    // Clicks into AControl and presses AKeys (xdotool key names, e.g. "r f v Return") as a user does, through the X
    // server (xdotool), so the control must be on screen and take the keys; waits until the job started is done.
    public void Keys(Control AControl, string AKeys = "") {
      var AX = Process.Start("xdotool", "mousemove --sync --window " + AControl.Handle + " 5 5 click 1" + (AKeys == "" ? "" : " key " + AKeys));
      Assert.True(Wait(() => AX.HasExited) && AX.ExitCode == 0, "xdotool");
      Pump(300);
      Assert.True(Wait(() => Application.OpenForms.Count == 1, 20000), "the job did not end");
    }

    // The button in the panel row whose label reads ATitle (the row's "Set", "Send", "Auto"...).
    Panel ReaderPanel => Get<GroupBox>("groupBoxDeviceControl").Controls.OfType<Panel>().First(p => p.Visible);

    // Opens the section of the reader's panel (its accordion header), as the user clicks it.
    public void Section(string AHeader) {
      Run(() => Get<TabControl>("tabControl").SelectedTab = Get<TabPage>("tabPageDevice"));
      var ACheckBox = All(ReaderPanel).OfType<CheckBox>().First(c => c.Text == AHeader);
      Run(() => ACheckBox.Checked = true);
      // The panel opens and lays out its rows before the user clicks in it.
      Pump(1000);
    }

    // The Tag Memory Manager's Download or Erase button.
    public void Memory(string AButton) {
      Run(() => Get<TabControl>("tabControl").SelectedTab = Get<TabPage>("tabPageDownload"));
      Click(Get<Button>(AButton));
    }

    Control Row(string ATitle) => All(ReaderPanel).First(c => c.Controls.OfType<Label>().Any(l => l.Text == ATitle));
    public Button RowButton(string ATitle, string AButtonText) => All(Row(ATitle)).OfType<Button>().First(b => b.Text == AButtonText);
    public NumericUpDown RowNumber(string ATitle) => All(Row(ATitle)).OfType<NumericUpDown>().First();

    public int DownloadedRows => Get<DataGridView>("dataGridViewDownload").Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow);
  }

  public class HPRPlusJobsTests : IDisposable
  {
    readonly tHandheldRig Rig = new tHandheldRig("hprplus", tReader.ReaderType.HPR, 41);
    public void Dispose() => Rig.Dispose();
    SettingsManager_HPRPlus.tSettings Settings => Rig.Get<SettingsManager_HPRPlus.tSettings>("Settings_HPRPlus");

    [Fact]
    public void Open_reads_the_settings_and_the_reader_information() {
      Assert.Empty(Rig.Messages);
      Assert.Equal(80, Settings.BacklightBrightness.ParamValue);
      Assert.Equal("31001-0A1", Settings.ReaderInformation.PartNumber);
      Assert.Equal("2.05.03", Settings.ReaderInformation.VersionStr);
    }

    [Fact]
    public void A_setting_set_is_read_back_and_auto_tune_sets_the_tuning() {
      Rig.Section("Reader Settings");
      Rig.Keys(Rig.RowNumber("Reader ID:"), "End BackSpace 7");
      Rig.Keys(Rig.RowButton("Reader ID:", "Set"));
      Rig.Section("Antenna/Detection Settings");
      Rig.Click(Rig.RowButton("Tuning:", "Auto"));
      Rig.Run(() => Rig.Call("DeviceManager_HPRPlus_RefreshSettings"));
      Assert.Equal(7, Settings.ReaderID.ParamValue);
      Assert.Equal(37, Settings.Tuning.ParamValue);
    }

    [Fact]
    public void Reports_show_their_reply_in_the_terminal() {
      Rig.Section("Reports");
      Rig.Click(Rig.RowButton("Power Information Report", "Send"));
      Assert.True(tHandheldRig.Wait(() => Rig.Terminal.Any(x => x.StartsWith("Battery: "))), string.Join("\n", Rig.Terminal));
    }

    [Fact]
    public void Keys_typed_into_the_terminal_go_to_the_reader() {
      Rig.Keys(Rig.TerminalBox, "p o w Return");
      Assert.True(tHandheldRig.Wait(() => Rig.Terminal.Any(x => x.StartsWith("Battery: "))), string.Join("\n", Rig.Terminal));
    }

    [Fact]
    public void Download_fills_the_grid_and_erase_empties_the_reader() {
      Rig.Memory("buttonDownloadDownload");
      Assert.Equal(5, Rig.DownloadedRows);
      Rig.Memory("buttonDownloadErase");
      Assert.Equal("HPR Plus Reader Memory Erase: HPR Plus reader memory erased.", Rig.Messages.Last().Trim());
    }
  }

  // The HPR Lite and the GPR Plus: the same jobs in the same panels, with their own clock.
  public abstract class tHPRLiteFamilyJobs : IDisposable
  {
    readonly tHandheldRig Rig;
    readonly string Name;
    protected tHPRLiteFamilyJobs(string AModel, tReader.ReaderType AReader, int ATty, string AName) {
      Name = AName;
      Rig = new tHandheldRig(AModel, AReader, ATty);
    }
    public void Dispose() => Rig.Dispose();
    object Value(string ASetting) {
      object ASettings = Rig.Get<object>("Settings_" + Name), AParam = ASettings.GetType().GetField(ASetting).GetValue(ASettings);
      return AParam.GetType().GetProperty("ParamValue").GetValue(AParam);
    }

    [Fact]
    public void Open_reads_the_settings_and_offers_to_set_the_wrong_clock() {
      Assert.Equal(Name == "HPRLite" ? "HPR Lite" : "GPR Plus", (string)Value("UnitName"));
      Assert.Contains(Rig.Messages, x => x.Contains("date/time appears to be incorrect"));
    }

    [Fact]
    public void A_setting_set_is_read_back_and_reset_to_defaults_restores_it() {
      Rig.Section("Reader Settings");
      Rig.RowNumber("Reader ID:").Value = 7;
      Rig.Click(Rig.RowButton("Reader ID:", "Set"));
      Rig.Run(() => Rig.Call("DeviceManager_" + Name + "_RefreshSettings"));
      Assert.Equal(7m, Value("ReaderID"));
      Rig.Click(Rig.RowButton("Reset To Factory Default Parameters:", "Reset"));
      Rig.Run(() => Rig.Call("DeviceManager_" + Name + "_RefreshSettings"));
      Assert.Equal(1m, Value("ReaderID"));
    }

    [Fact]
    public void Set_date_time_sets_the_reader_clock_that_a_new_read_shows() {
      Rig.Run(() => Rig.Call("DeviceManager_" + Name + "Reader_SetDateTimeAsync", tMessageType.MTShort));
      Rig.Run(() => Rig.Call("DeviceManager_" + Name + "_RefreshSettings"));
      object ASettings = Rig.Get<object>("Settings_" + Name), AInformation = ASettings.GetType().GetField("ReaderInformation").GetValue(ASettings);
      Assert.InRange((DateTime.Now - (DateTime)AInformation.GetType().GetProperty("PresentDateTime").GetValue(AInformation)).TotalSeconds, -5, 30);
    }

    [Fact]
    public void Reports_show_their_reply_in_the_terminal() {
      Rig.Section("Reports");
      Rig.Click(Rig.RowButton("Hardware Version Report", "Send"));
      Assert.True(tHandheldRig.Wait(() => Rig.Terminal.Any(x => x.StartsWith("Part Number: "))), string.Join("\n", Rig.Terminal));
    }

    [Fact]
    public void Download_fills_the_grid_and_erase_empties_the_reader() {
      Rig.Memory("buttonDownloadDownload");
      Assert.Equal(5, Rig.DownloadedRows);
      Rig.Memory("buttonDownloadErase");
      Assert.Equal("Erase Memory: Memory erased.", Rig.Messages.Last().Trim());
    }
  }

  public class HPRLiteJobsTests : tHPRLiteFamilyJobs { public HPRLiteJobsTests() : base("hprlite", tReader.ReaderType.HPRLite, 42, "HPRLite") { } }
  public class GPRPlusJobsTests : tHPRLiteFamilyJobs { public GPRPlusJobsTests() : base("gprplus", tReader.ReaderType.GPRPlus, 43, "GPRPlus") { } }
}
