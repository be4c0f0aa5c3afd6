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
  // The BioProbe board's device jobs run through MainForm as a user runs them, against the reader
  // stand-in (stubs/ReaderSim, model bioprobe) on a socat pty /dev/ttyUSB<n>: the board has a serial
  // link only.
  public class BioProbeJobsTests : IDisposable
  {
    readonly string AHome = Path.Combine(Path.GetTempPath(), "devman-bpjobs-" + Guid.NewGuid().ToString("N"));
    readonly List<Process> AProcesses = new List<Process>();
    readonly List<string> ALinks = new List<string>();
    readonly List<string> Messages = new List<string>();
    MainForm AForm;

    public BioProbeJobsTests() {
      Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(AHome, "data"));
      Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(AHome, "config"));
    }

    public void Dispose() {
      // The window goes first, as StartupTests.DoClose closes it: the program keeps its port and link
      // state in static fields, and a window left open goes on taking the next test's bytes.
      try { if (AForm != null) StartupTests.DoClose(AForm); } catch { }
      foreach (var p in AProcesses) try { p.Kill(); } catch { }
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
    // with the BioProbe chosen, the port refreshed, picked and opened.
    void DoConnect(int AttyN) {
      var ASim = Process.Start(new ProcessStartInfo("mono", "\"" + SimExe() + "\" --model bioprobe --port 0") { UseShellExecute = false, RedirectStandardOutput = true });
      AProcesses.Add(ASim);
      int APort = int.Parse(ASim.StandardOutput.ReadLine().Split(':').Last());
      ALinks.Add("/dev/ttyUSB" + AttyN);
      File.Delete(ALinks.Last());
      AProcesses.Add(Process.Start(new ProcessStartInfo("socat", "pty,link=/dev/ttyUSB" + AttyN + ",raw,echo=0 tcp:127.0.0.1:" + APort) { UseShellExecute = false }));
      Assert.True(PumpUntil(() => File.Exists("/dev/ttyUSB" + AttyN), 5000));
      AForm = new MainForm();
      AForm.Show();
      Pump(1000);
      Get<ComboBox>(AForm, "comboBoxReader").SelectedIndex = (int)tReader.ReaderType.BioProbe;
      Pump(200);
      Get<Button>(AForm, "buttonComRefresh").PerformClick();
      var AList = Get<ComboBox>(AForm, "comboBoxSerial");
      Assert.True(PumpUntil(() => AList.Items.Cast<object>().Any(x => x.ToString().StartsWith("/dev/ttyUSB" + AttyN + " "))), "the port is not listed");
      AList.SelectedIndex = AList.Items.Cast<object>().ToList().FindIndex(x => x.ToString().StartsWith("/dev/ttyUSB" + AttyN + " "));
      Get<Button>(AForm, "buttonComOpen").PerformClick();
    }

    SettingsManager_BioProbe.tSettings Settings => Get<SettingsManager_BioProbe.tSettings>(AForm, "Settings_BioProbe");

    int GridRows() => Get<DataGridView>(AForm, "dataGridViewDownload").Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow);

    // Answers the modal windows as a user would while the test pumps: Yes (or OK) in a message box,
    // whose text is kept in Messages; in FStartDownload, Modem connection ticked and OK.
    System.Windows.Forms.Timer DoAnswerDialogs() {
      var AClicked = new HashSet<Button>();
      var ATimer = new System.Windows.Forms.Timer { Interval = 200 };
      ATimer.Tick += (s, e) => {
        foreach (Form F in Application.OpenForms.Cast<Form>().ToList()) {
          var AButtons = All(F).OfType<Button>().Where(b => b.Visible && b.Enabled).ToList();
          Button AClick = null;
          if (F is FStartDownload) {
            All(F).OfType<CheckBox>().First(c => c.Name == "checkBoxModemConnection").Checked = true;
            AClick = AButtons.FirstOrDefault(b => b.Name == "buttonOK");
          }
          else if (F.GetType().Name.Contains("MessageBox")) {
            AClick = AButtons.FirstOrDefault(b => b.Text.Replace("&", "") == "Yes") ?? AButtons.FirstOrDefault(b => b.Text.Replace("&", "") == "OK");
            if ((AClick != null) && !AClicked.Contains(AClick)) Messages.Add(F.Text + ": " + F.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(F));
          }
          if ((AClick != null) && AClicked.Add(AClick)) { AClick.PerformClick(); return; }
        }
      };
      ATimer.Start();
      return ATimer;
    }

    [Fact]
    public void BioProbe_settings_read_on_connect_its_clock_set_and_the_reader_ID_changed_and_read_back() {
      using (DoAnswerDialogs()) {
        DoConnect(205);
        // The stand-in's clock is off, so the read ends with the clock offer; Yes sets it.
        Assert.True(PumpUntil(() => Messages.Any(x => x.Contains("BioProbe board date/time set.")), 20000), string.Join("\n", Messages));
        Assert.True(Settings.AllValid);
        Assert.Equal(1, Settings.ReaderID.ParamValue);
        Assert.Equal(25, Settings.TagsMemoryCount.ParamValue);
        // The section opened, Reader ID 12 set in its row, then the refresh button's read.
        var APanel = Get<Panel>(AForm, "panelDeviceControlBioProbeReader");
        Get<List<CheckBox>>(AForm, "DeviceControlAccordionControls_BioProbe").First(c => (string)c.Tag == APanel.Name).Checked = true;
        Pump(300);
        var ARow = All(APanel).OfType<SettingsManager_Layouts.NumericParameter>().First();
        All(ARow).OfType<NumericUpDown>().First().Value = 12;
        All(ARow).OfType<Button>().First().PerformClick();
        Pump(500);
        Call(AForm, "DeviceManager_BioProbe_RefreshSettings");
        Assert.True(PumpUntil(() => Settings.AllValid && (Settings.ReaderID.ParamValue == 12)), string.Join("\n", Messages));
      }
    }

    [Fact]
    public void BioProbe_tags_downloaded_in_batches_into_the_grid_and_its_memory_erased() {
      using (DoAnswerDialogs()) {
        DoConnect(206);
        Assert.True(PumpUntil(() => Messages.Any(x => x.Contains("date/time set.")), 20000), string.Join("\n", Messages));
        // Over a modem link the board's 25 records come in batches of 16.
        Call(AForm, "buttonDownloadDownload_Click", null, EventArgs.Empty);
        Assert.True(PumpUntil(() => Messages.Any(x => x.Contains("Download complete."))) && (GridRows() == 25), string.Join("\n", Messages));
        Call(AForm, "buttonDownloadErase_Click", null, EventArgs.Empty);
        Assert.True(PumpUntil(() => Messages.Any(x => x.Contains("Memory erased."))), string.Join("\n", Messages));
        Call(AForm, "DeviceManager_BioProbe_RefreshSettings");
        Assert.True(PumpUntil(() => Settings.AllValid && (Settings.TagsMemoryCount.ParamValue == 0)), string.Join("\n", Messages));
      }
    }
  }
}
