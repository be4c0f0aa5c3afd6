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
  // The device jobs of the IS1001 over serial, the IS1001-MUX and the IS1001-MC run through MainForm
  // as a user runs them, against the reader stand-in (stubs/ReaderSim) on 127.0.0.1 and on a socat
  // pty /dev/ttyUSB<n>; the live diagnostics window is read while it shows the reader's values.
  public class IS1001FamilyJobsTests : IDisposable
  {
    readonly string AHome = Path.Combine(Path.GetTempPath(), "devman-is1001family-" + Guid.NewGuid().ToString("N"));
    readonly List<Process> AProcesses = new List<Process>();
    readonly List<string> ALinks = new List<string>();
    MainForm AForm;

    public IS1001FamilyJobsTests() {
      Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(AHome, "data"));
      Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(AHome, "config"));
    }

    public void Dispose() {
      // The window goes first: the program keeps its port and link state in static fields.
      try { if (AForm != null) StartupTests.DoClose(AForm); } catch { }
      foreach (var p in AProcesses) try { p.Kill(); } catch { }
      foreach (string ALink in ALinks) try { File.Delete(ALink); } catch { }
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

    void DoOpenSerial(int AttyN) {
      Call(AForm, "DoComRefresh", new List<string>(), new List<string>());
      var AList = Get<ComboBox>(AForm, "comboBoxSerial");
      AList.SelectedIndex = AList.Items.Cast<string>().ToList().FindIndex(x => x.StartsWith("/dev/ttyUSB" + AttyN + " "));
      Assert.True(AList.SelectedIndex >= 0, string.Join(",", AList.Items.Cast<string>()));
      Get<Button>(AForm, "buttonComOpen").PerformClick();
    }

    string Terminal() => string.Join("\n", Get<GroupBox>(AForm, "groupBoxDeviceTerminal").Controls[0].Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(c.Controls.Cast<Control>())).OfType<ListBox>().SelectMany(l => l.Items.Cast<object>()).Select(o => o.ToString()));

    // Answers the modal dialogs as a user would while the test pumps: Yes (or OK) in a message box
    // (its text kept in Messages), OK in FStartDownload; the live diagnostics window is closed once
    // its tables show values, which are kept in Diags, or after 15 s without any.
    readonly List<string> Messages = new List<string>();
    readonly List<string> Diags = new List<string>();
    System.Windows.Forms.Timer DoAnswerDialogs() {
      var AClicked = new HashSet<Button>();
      DateTime? ADiagsSince = null;
      var ATimer = new System.Windows.Forms.Timer { Interval = 200 };
      ATimer.Tick += (s, e) => {
        foreach (Form F in Application.OpenForms.Cast<Form>().ToList()) {
          if (F is FLiveDiags) {
            var ACells = All(F).OfType<DataGridView>().SelectMany(g => g.Rows.Cast<DataGridViewRow>()).Select(r => string.Join(" ", r.Cells.Cast<DataGridViewCell>().Select(c => c.FormattedValue).OfType<string>().Where(x => x.Trim() != "")).Trim()).ToList();
            ADiagsSince = ADiagsSince ?? DateTime.Now;
            if ((ACells.Count > 0) || (DateTime.Now > ADiagsSince.Value.AddSeconds(15))) { Diags.AddRange(ACells); F.Close(); return; }
            continue;
          }
          var AButtons = All(F).OfType<Button>().Where(b => b.Visible && b.Enabled).ToList();
          Button AClick = null;
          if (F is FStartDownload) AClick = AButtons.FirstOrDefault(b => b.Name == "buttonOK");
          else if (F.GetType().Name.Contains("MessageBox")) AClick = AButtons.FirstOrDefault(b => b.Text.Replace("&", "") == "Yes") ?? AButtons.FirstOrDefault(b => b.Text.Replace("&", "") == "OK");
          if ((AClick != null) && AClicked.Add(AClick)) {
            if (!(F is FStartDownload)) Messages.Add(F.Text + ": " + F.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(F));
            AClick.PerformClick();
            return;
          }
        }
      };
      ATimer.Start();
      return ATimer;
    }
    static IEnumerable<Control> All(Control AControl) => AControl.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

    void DoConnectTCP(int APort) {
      Get<TextBox>(AForm, "textBoxIPAddress").Text = "127.0.0.1";
      Get<TextBox>(AForm, "textBoxPortNumber").Text = APort.ToString();
      Get<Button>(AForm, "buttonConnect").PerformClick();
    }

    // A download ends with its message answered; only then the next job starts, as a user's would
    // (the download's end closes the program's process window, which the next job's may be by then).
    int GridRows() => Get<DataGridView>(AForm, "dataGridViewDownload").Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow);

    [Fact]
    public void IS1001_over_serial_settings_read_tags_downloaded_and_live_diagnostics_shown() {
      StartSim("is1001", 101);
      DoStart(tReader.ReaderType.IS1001);
      using (DoAnswerDialogs()) {
        DoOpenSerial(101);
        Assert.True(PumpUntil(() => Get<SettingsManager_IS1001.tSettings>(AForm, "Settings_IS1001").AllValid), string.Join("\n", Messages) + Terminal());
        Call(AForm, "buttonDownloadDownload_Click", null, EventArgs.Empty);
        Assert.True(PumpUntil(() => Messages.Any(x => x.Contains("Download complete."))) && (GridRows() == 5), string.Join("\n", Messages));
        Call(AForm, "DeviceManager_IS1001Reader_DoLiveDiagsAsync");
      }
      Assert.Contains("FDX-B Detections 5", Diags);
    }

    // The settings row of a choice with the given values, in a section of the reader's panels.
    SettingsManager_Layouts.ParameterComboBox ChoiceRow(string APanelPrefix, IEnumerable<string> AValues) => All(AForm).OfType<SettingsManager_Layouts.ParameterComboBox>().First(c => c.Items.Cast<string>().SequenceEqual(AValues) && Parents(c).Any(p => p.Name.StartsWith(APanelPrefix)));
    static IEnumerable<Control> Parents(Control AControl) { for (var c = AControl.Parent; c != null; c = c.Parent) yield return c; }

    [Fact]
    public void IS1001_MUX_over_TCP_settings_changed_and_read_back_clock_set_tags_downloaded_erased_and_live_diagnostics_shown() {
      int APort = StartSim("is1001mux");
      DoStart(tReader.ReaderType.IS1001MUX);
      using (DoAnswerDialogs()) {
        DoConnectTCP(APort);
        Assert.True(PumpUntil(() => Get<SettingsManager_IS1001MUX.tSettings>(AForm, "Settings_IS1001MUX").AllValid), string.Join("\n", Messages) + Terminal());
        var S = Get<SettingsManager_IS1001MUX.tSettings>(AForm, "Settings_IS1001MUX");
        int ANew = 1 - (int)S.TagDisplayFormat.ParamValue;
        ChoiceRow("panelDeviceControlIS1001MUX", S.TagDisplayFormat.Values).SelectedIndex = ANew;
        Pump(500);
        Call(AForm, "DeviceManager_IS1001MUX_RefreshSettings");
        Assert.True(PumpUntil(() => Get<SettingsManager_IS1001MUX.tSettings>(AForm, "Settings_IS1001MUX").TagDisplayFormat.ParamValue == ANew), Terminal());

        Call(AForm, "DeviceManager_IS1001MUX_SetDateTimeAsync", tMessageType.MTShort);
        Call(AForm, "buttonDownloadDownload_Click", null, EventArgs.Empty);
        Assert.True(PumpUntil(() => Messages.Any(x => x.Contains("Download complete."))) && (GridRows() == 5), string.Join("\n", Messages));
        Call(AForm, "buttonDownloadErase_Click", null, EventArgs.Empty);
        PumpUntil(() => Messages.Any(x => x.EndsWith("memory erased.")));
        Call(AForm, "DeviceManager_IS1001MUX_DoLiveDiagsAsync");
      }
      Assert.Contains(Messages, x => x.StartsWith("IS1001MUX Reader Date/Time: IS1001-MUX reader date/time set to " + DateTime.Now.ToString("yyyy-MM-dd")));
      Assert.True(Messages.Contains("Reader Memory Erase: IS1001-MUX reader memory erased."), string.Join("\n", Messages));
      Assert.Contains("FDX-B Detections 5", Diags);
      Assert.Contains("Tuning Capacitors 32 39 46 53 0 0", Diags);
    }

    [Fact]
    public void IS1001_MC_over_TCP_settings_changed_and_read_back_clock_set_tags_downloaded_erased_and_live_diagnostics_shown() {
      int APort = StartSim("is1001mc");
      DoStart(tReader.ReaderType.IS1001MC);
      using (DoAnswerDialogs()) {
        DoConnectTCP(APort);
        Assert.True(PumpUntil(() => Get<SettingsManager_IS1001MC.tSettings>(AForm, "Settings_IS1001MC").AllValid), string.Join("\n", Messages) + Terminal());
        var S = Get<SettingsManager_IS1001MC.tSettings>(AForm, "Settings_IS1001MC");
        int ANew = 1 - (int)S.TagDisplayFormat.ParamValue;
        ChoiceRow("panelDeviceControlIS1001MC", S.TagDisplayFormat.Values).SelectedIndex = ANew;
        Pump(500);
        Call(AForm, "DeviceManager_IS1001MC_RefreshSettings");
        Assert.True(PumpUntil(() => Get<SettingsManager_IS1001MC.tSettings>(AForm, "Settings_IS1001MC").TagDisplayFormat.ParamValue == ANew), Terminal());

        Call(AForm, "DeviceManager_IS1001MC_SetDateTimeAsync", tMessageType.MTShort);
        Call(AForm, "buttonDownloadDownload_Click", null, EventArgs.Empty);
        Assert.True(PumpUntil(() => Messages.Any(x => x.Contains("Download complete."))) && (GridRows() == 5), string.Join("\n", Messages));
        Call(AForm, "buttonDownloadErase_Click", null, EventArgs.Empty);
        PumpUntil(() => Messages.Any(x => x.EndsWith("memory erased.")));
        Call(AForm, "DeviceManager_IS1001MC_DoLiveDiagsAsync");
      }
      Assert.Contains(Messages, x => x.StartsWith("Controller Date/Time: IS1001-MC Master Controller date/time set to " + DateTime.Now.ToString("yyyy-MM-dd")));
      Assert.True(Messages.Contains("Master Controller Memory Erase: IS1001-MC Master Controller memory erased."), string.Join("\n", Messages));
      Assert.Contains("Controller ID 01", Diags);
      Assert.Contains("Connected Yes Yes Yes No No No No No No No No No", Diags);
    }
  }
}
