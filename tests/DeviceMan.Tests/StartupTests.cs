using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using DeviceMan;
using Xunit;

namespace DeviceMan.Tests
{
  // The program's start (MainForm ctor, MainForm_Load, DoStartupBeforeLicense) and its exit (File > Exit,
  // DoFormClosing), with the settings file and the tag database in a home of the test's own: Mono puts
  // local application data (Settings.records) under XDG_DATA_HOME and application data (tags.records)
  // under XDG_CONFIG_HOME.
  public class StartupTests : IDisposable
  {
    readonly string AHome = Path.Combine(Path.GetTempPath(), "devman-startup-" + Guid.NewGuid().ToString("N"));
    readonly string AOldData = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
    readonly string AOldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

    public StartupTests() {
      Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(AHome, "data"));
      Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(AHome, "config"));
    }

    public void Dispose() {
      Environment.SetEnvironmentVariable("XDG_DATA_HOME", AOldData);
      Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", AOldConfig);
      try { Directory.Delete(AHome, true); } catch { }
    }

    static string SettingsFile => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Velnoria", "DeviceMan", "Settings", "xml_datasetsettings_001", "Settings.records");
    static string TagsFile => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Velnoria", "DeviceMan", "Data", "xml_01", "tags.records");

    static T Get<T>(MainForm AForm, string AName) => (T)typeof(MainForm).GetField(AName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(AForm);
    static object Call(MainForm AForm, string AName, params object[] AArgs) => typeof(MainForm).GetMethod(AName, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(AForm, AArgs);

    static void Pump(int AMilliseconds) {
      var AEnd = DateTime.Now.AddMilliseconds(AMilliseconds);
      while (DateTime.Now < AEnd) { Application.DoEvents(); Thread.Sleep(10); }
    }

    // A saved reader (BPR 3001) and two downloaded tags, written as the program writes them.
    void DoWriteHome() {
      Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
      using (var sw = new StreamWriter(SettingsFile))
        new XmlSerializer(typeof(tAppSettings)).Serialize(sw, new tAppSettings { Reader_Index = (int)tReader.ReaderType.BPR3001 });
      var ATags = new DataSetTags();
      foreach (ulong ATagID in new ulong[] { 0x8000F5B1D2E3A401UL, 0x8000F5B1D2E3A402UL }) {
        var ARow = ATags.DataTableDownload.NewDataTableDownloadRow();
        ARow.TagID = ATagID;
        ARow.ScanDateTime = new DateTime(2024, 5, 6, 7, 8, 9);
        ARow.DownloadDateTime = new DateTime(2024, 5, 7);
        ATags.DataTableDownload.AddDataTableDownloadRow(ARow);
      }
      Directory.CreateDirectory(Path.GetDirectoryName(TagsFile));
      ATags.WriteXml(TagsFile);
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

    static MainForm DoStart() {
      var AForm = new MainForm();
      AForm.Show();
      Pump(1500);
      return AForm;
    }

    [Fact]
    public void Start_lists_the_readers_selects_the_saved_one_and_shows_the_saved_tags() {
      DoWriteHome();
      var AForm = DoStart();
      try {
        var AReaders = Get<ComboBox>(AForm, "comboBoxReader");
        Assert.Equal(tReader.ReaderTypeStr.Take(17), AReaders.Items.Cast<string>());
        Assert.Equal((int)tReader.ReaderType.BPR3001, AReaders.SelectedIndex);
        var AGrid = Get<DataGridView>(AForm, "dataGridViewDownload");
        Assert.Equal(2, AGrid.Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow));
        Assert.NotEmpty(Get<GroupBox>(AForm, "groupBoxDeviceTerminal").Controls);
      }
      finally { DoClose(AForm); }
    }

    [Fact]
    public void Exit_saves_the_settings_and_the_tag_database_and_closes() {
      DoWriteHome();
      var AForm = DoStart();
      Get<ComboBox>(AForm, "comboBoxReader").SelectedIndex = (int)tReader.ReaderType.HPRLite;
      Call(AForm, "DoAddNewDownloadTag", new tDecodedTag { TagID = 0x8000F5B1D2E3A403UL, ScanDateTime = DateTime.Now });

      Get<ToolStripMenuItem>(AForm, "toolStripMenuItemExit").PerformClick();
      Pump(1500);

      Assert.True(AForm.IsDisposed);
      using (var sr = new StreamReader(SettingsFile))
        Assert.Equal((int)tReader.ReaderType.HPRLite, ((tAppSettings)new XmlSerializer(typeof(tAppSettings)).Deserialize(sr)).Reader_Index);
      var ATags = new DataSetTags();
      ATags.ReadXml(TagsFile);
      Assert.Contains(ATags.DataTableDownload, r => r.TagID == 0x8000F5B1D2E3A403UL);
      Assert.Equal(3, ATags.DataTableDownload.Count);
    }

    [Fact]
    public void Each_reader_shows_its_panel_when_chosen_and_its_settings_rows_build_without_an_exception() {
      var AForm = DoStart();
      try {
        var AReaders = Get<ComboBox>(AForm, "comboBoxReader");
        for (int i = 0; i < 17; i++) {
          AReaders.SelectedIndex = i;
          var AShown = Get<GroupBox>(AForm, "groupBoxDeviceControl").Controls.OfType<Panel>().Where(p => p.Visible).ToList();
          Assert.Equal(new[] { tReader.ReaderTypeStr[i] }, AShown.Select(p => (string)p.Tag));
          Assert.NotEmpty(AShown[0].Controls);
        }
        // The start builds every panel (DeviceManager_Initialize) through these, and swallows what they throw.
        var AFailed = new List<string>();
        foreach (var AMethod in typeof(MainForm).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic).Where(m => m.Name.EndsWith("_InitializeSettings") && m.GetParameters().Length == 0)) {
          try { AMethod.Invoke(AForm, null); }
          catch (Exception e) { AFailed.Add(AMethod.Name + ": " + (e.InnerException ?? e).Message); }
        }
        Assert.True(AFailed.Count == 0, string.Join("\n", AFailed));
      }
      finally { DoClose(AForm); }
    }
  }
}
