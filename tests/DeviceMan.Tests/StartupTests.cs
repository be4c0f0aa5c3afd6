/*
 * Tests the program's start and exit against a settings file and a tag database that each test can
 * first write into its own home. DoWriteHome saves a tAppSettings holding a reader index and two
 * download rows at the same paths the program loads from. DoStart creates and shows MainForm
 * through the rig and pumps messages so its start-up work has run. The tests then find controls by
 * name through the rig, check what the start loaded, drive File > Exit, and read the files back to
 * see what was saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using DeviceMan;
using Xunit;
using static DeviceMan.Tests.tJobsRig;

namespace DeviceMan.Tests
{
  // The program's start (MainForm ctor, MainForm_Load, DoStartupBeforeLicense) and its exit (File > Exit,
  // DoFormClosing), with the settings file and the tag database in a home of the test's own: Mono puts
  // local application data (Settings.records) under XDG_DATA_HOME and application data (tags.records)
  // under XDG_CONFIG_HOME.
  public class StartupTests : IDisposable
  {
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own rig, and Dispose hands
    /// the cleanup to it.
    /// </summary>
    readonly tJobsRig Rig = new tJobsRig();
    public void Dispose() => Rig.Dispose();

    /// <summary>
    /// These are computed on each access rather than stored, so they follow the folder environment
    /// in force when they are read.
    /// </summary>
    static string SettingsFile => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Velnoria", "DeviceMan", "Settings", "xml_datasetsettings_001", "Settings.records");
    static string TagsFile => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Velnoria", "DeviceMan", "Data", "xml_01", "tags.records");

    // A saved reader (BPR 3001) and two downloaded tags, written as the program writes them.
    void DoWriteHome() {
      // CreateDirectory builds the whole folder chain and does nothing if it already exists, so
      // the writer does not fail in a fresh home.
      Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
      using (var sw = new StreamWriter(SettingsFile))
        new XmlSerializer(typeof(tAppSettings)).Serialize(sw, new tAppSettings { Reader_Index = (int)tReader.ReaderType.BPR3001 });
      // Two rows with distinct IDs: the start test expects exactly these 2 in the grid, and the
      // exit test expects 3 after adding one.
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

    MainForm DoStart() {
      Rig.Form = new MainForm();
      Rig.Form.Show();
      // Pumping after Show lets the form's load work finish before any test reads its controls.
      Pump(1500);
      return Rig.Form;
    }

    [Fact]
    public void Start_lists_the_readers_selects_the_saved_one_and_shows_the_saved_tags() {
      DoWriteHome();
      var AForm = DoStart();
      var AReaders = Rig.Get<ComboBox>("comboBoxReader");
      // Only the first 17 names are expected in the list, the same 17 indices the panel test steps
      // through.
      Assert.Equal(tReader.ReaderTypeStr.Take(17), AReaders.Items.Cast<string>());
      // The combo index equals the enum value, so the saved Reader_Index selects the reader back
      // by position.
      Assert.Equal((int)tReader.ReaderType.BPR3001, AReaders.SelectedIndex);
      var AGrid = Rig.Get<DataGridView>("dataGridViewDownload");
      // The grid's extra new-row placeholder is left out, so only the two tags from the file are
      // counted.
      Assert.Equal(2, AGrid.Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow));
      Assert.NotEmpty(Rig.Get<GroupBox>("groupBoxDeviceTerminal").Controls);
    }

    [Fact]
    public void Exit_saves_the_settings_and_the_tag_database_and_closes() {
      DoWriteHome();
      var AForm = DoStart();
      // The reader is changed before exit, so the file can show that the current selection is
      // saved and not the one that was loaded.
      Rig.Get<ComboBox>("comboBoxReader").SelectedIndex = (int)tReader.ReaderType.HPRLite;
      // The added tag has an ID that is not in the file, so it can be found after the save.
      Rig.Call("DoAddNewDownloadTag", new tDecodedTag { TagID = 0x8000F5B1D2E3A403UL, ScanDateTime = DateTime.Now });

      Rig.Get<ToolStripMenuItem>("toolStripMenuItemExit").PerformClick();
      // Pumping after the click lets the close and its save finish before the form and files are
      // checked.
      Pump(1500);

      Assert.True(AForm.IsDisposed);
      using (var sr = new StreamReader(SettingsFile))
        Assert.Equal((int)tReader.ReaderType.HPRLite, ((tAppSettings)new XmlSerializer(typeof(tAppSettings)).Deserialize(sr)).Reader_Index);
      var ATags = new DataSetTags();
      ATags.ReadXml(TagsFile);
      Assert.Contains(ATags.DataTableDownload, r => r.TagID == 0x8000F5B1D2E3A403UL);
      // The count is 2 written plus 1 added, so the save neither dropped nor doubled rows.
      Assert.Equal(3, ATags.DataTableDownload.Count);
    }

    [Fact]
    public void Each_reader_shows_its_panel_when_chosen_and_its_settings_rows_build_without_an_exception() {
      var AForm = DoStart();
      var AReaders = Rig.Get<ComboBox>("comboBoxReader");
      // Each pick must leave exactly one visible panel, and that panel's Tag must be the name of
      // the reader picked.
      for (int i = 0; i < 17; i++) {
        AReaders.SelectedIndex = i;
        var AShown = Rig.Get<GroupBox>("groupBoxDeviceControl").Controls.OfType<Panel>().Where(p => p.Visible).ToList();
        Assert.Equal(new[] { tReader.ReaderTypeStr[i] }, AShown.Select(p => (string)p.Tag));
        Assert.NotEmpty(AShown[0].Controls);
      }
      // The start builds every panel (DeviceManager_Initialize) through these, and swallows what they throw.
      var AFailed = new List<string>();
      // Reflection collects every non-public instance method whose name ends in
      // _InitializeSettings and takes no arguments, so a new reader's method is covered without
      // editing the test.
      foreach (var AMethod in typeof(MainForm).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic).Where(m => m.Name.EndsWith("_InitializeSettings") && m.GetParameters().Length == 0)) {
        // Invoke wraps what the method throws in a TargetInvocationException, so the inner message
        // is kept to name the real cause.
        try { AMethod.Invoke(AForm, null); }
        catch (Exception e) { AFailed.Add(AMethod.Name + ": " + (e.InnerException ?? e).Message); }
      }
      // Failures are gathered before the assert, so one run lists every method that threw.
      Assert.True(AFailed.Count == 0, string.Join("\n", AFailed));
    }
  }
}
