/*
 * These tests drive the program's terminal capture, settings and diagnostics types directly, with
 * no reader attached. Received bytes go from the traffic box's queues into the disk writer. A
 * settings object is encrypted and round-tripped through XmlSerializer. The settings dialog and
 * the diagnostics tables are driven through their own controls on shown forms. Each test works in
 * its own temp folder and shares no state with the others. FindControl comes from the rig imported
 * statically above.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using DeviceMan;
using Xunit;
using static DeviceMan.Tests.tJobsRig;

namespace DeviceMan.Tests
{
  // Terminal capture, the TCP password in the settings file, the Settings window and the live
  // diagnostics table.
  public class InfrastructureTests
  {
    static string NewTempDir() {
      // A new GUID-named folder each call, so tests never share files; nothing here deletes it.
      string ADir = Path.Combine(Path.GetTempPath(), "devman-infra-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(ADir);
      return ADir;
    }

    // What MainForm.DeviceManager_SystemTimerTick does with the terminal on each tick.
    static void Tick(TrafficBoxClass ATrafBox, tDiskWriter AWriter, string AFileName, Action<string> OnError = null) {
      // Processing runs first so this tick's received bytes can be drained from CaptureQueue in
      // the same tick; the writer buffers them all, then appends them in one call.
      ATrafBox.DoProcessTraf();
      byte b;
      while (ATrafBox.CaptureQueue.TryDequeue(out b)) AWriter.DoBufferByte(b);
      // OnError is passed through unchanged and is null unless a caller gives one.
      AWriter.DoAppendBuffered(AFileName, OnError);
    }

    [Fact]
    public void Terminal_capture_appends_received_bytes_to_the_file_only_while_on() {
      // The file is not created up front: the first tick must not create it either.
      string AFile = Path.Combine(NewTempDir(), "DeviceManager.txt");
      var ATrafBox = new TrafficBoxClass();
      var AWriter = new tDiskWriter();

      foreach (byte b in Encoding.ASCII.GetBytes("not captured\r\n")) ATrafBox.TrafQueue.Enqueue(b);
      // F_CaptureToFile is still false on a new traffic box, so these bytes are processed but no
      // file appears.
      Tick(ATrafBox, AWriter, AFile);
      Assert.False(File.Exists(AFile));

      ATrafBox.F_CaptureToFile = true;
      // The trailing BEL checks that control bytes reach the file as received.
      foreach (byte b in Encoding.ASCII.GetBytes("INF: 1\r\n\x07")) ATrafBox.TrafQueue.Enqueue(b);
      Tick(ATrafBox, AWriter, AFile);
      foreach (byte b in Encoding.ASCII.GetBytes("INF: 2\r\n")) ATrafBox.TrafQueue.Enqueue(b);
      Tick(ATrafBox, AWriter, AFile);

      // Two ticks give one file holding both chunks in order: each tick appends rather than
      // overwrites.
      Assert.Equal("INF: 1\r\n\x07INF: 2\r\n", Encoding.ASCII.GetString(File.ReadAllBytes(AFile)));
    }

    [Fact]
    public void Capture_folder_check_and_write_errors() {
      string ADir = NewTempDir();
      string AMissing = Path.Combine(ADir, "missing");
      // An existing folder passes and a missing one fails, and the check leaves no file behind in
      // ADir.
      Assert.True(tDiskWriter.HasWritePermission(ADir));
      Assert.False(tDiskWriter.HasWritePermission(AMissing));
      Assert.Empty(Directory.GetFiles(ADir));

      // A failed write is reported once and its bytes are dropped, not retried on every tick.
      var AWriter = new tDiskWriter();
      var AErrors = new System.Collections.Generic.List<string>();
      AWriter.DoBufferByte(0x41);
      // The first append into a missing folder fails and reports through OnError. The repeat finds
      // an empty buffer and reports nothing, so exactly one error is recorded.
      AWriter.DoAppendBuffered(Path.Combine(AMissing, "c.txt"), AErrors.Add);
      AWriter.DoAppendBuffered(Path.Combine(AMissing, "c.txt"), AErrors.Add);
      Assert.Single(AErrors);
      AWriter.DoBufferByte(0x42);
      // Only 0x42 reaches the file: the 0x41 from the failed write was dropped, so the file reads
      // "B", not "AB".
      AWriter.DoAppendBuffered(Path.Combine(ADir, "c.txt"), AErrors.Add);
      Assert.Equal("B", File.ReadAllText(Path.Combine(ADir, "c.txt")));
    }

    // MainForm.AppSettings_Store/_Load: the password is encrypted only in the file.
    [Fact]
    public void Tcp_password_is_stored_encrypted_and_read_back() {
      const string AKey = "SETTINGS_AES_KEY_PLACEHOLDER";
      var ASettings = new tAppSettings { TCPPasswordEnabled = true, TCPPassword = "s3cret-Pässword" };
      // Encrypting before serializing leaves only ciphertext in the XML. The same key must be used
      // on load.
      ASettings.TCPPassword = tEncryptionServices.DoAESEncryptString(ASettings.TCPPassword, AKey);
      var ASerializer = new XmlSerializer(typeof(tAppSettings));
      var AWriter = new StringWriter();
      ASerializer.Serialize(AWriter, ASettings);
      Assert.DoesNotContain("s3cret", AWriter.ToString());

      var ALoaded = (tAppSettings)ASerializer.Deserialize(new StringReader(AWriter.ToString()));
      // The non-ASCII letter checks that decryption gives back the exact string.
      Assert.Equal("s3cret-Pässword", tEncryptionServices.DoAESDecryptString(ALoaded.TCPPassword, AKey));
      // A fresh IV each time: the same password never gives the same text twice.
      Assert.NotEqual(tEncryptionServices.DoAESEncryptString("x", AKey), tEncryptionServices.DoAESEncryptString("x", AKey));
      // A password left in plain text throws, and AppSettings_Load then resets it to empty.
      Assert.ThrowsAny<Exception>(() => tEncryptionServices.DoAESDecryptString("plain password", AKey));
    }

    [Fact]
    public void Settings_window_opens_on_the_page_asked_and_saves_changes_into_its_copy() {
      var AAppSettings = new tAppSettings();
      // The page to open is passed to the constructor.
      using (var AForm = new FormSettings(AAppSettings, FormSettings.tSettingsPages.CommTCPIP)) {
        bool APageShown = false;
        // ShowDialog blocks until the dialog ends, so the controls are set from Shown, inside the
        // dialog's loop. Clicking buttonOk then ends it.
        AForm.Shown += (s, e) => {
          APageShown = FindControl<Panel>(AForm, "panelCommTCPIP").Visible;
          FindControl<CheckBox>(AForm, "checkBoxTCPPortPassword").Checked = true;
          FindControl<TextBox>(AForm, "textBoxTCPPortPassword").Text = "pw";
          // The combo index is taken from the enum value, so the list order must match
          // tDateFormat.
          FindControl<ComboBox>(AForm, "comboBoxDateTimeFormat").SelectedIndex = (int)tAppSettings.tDateFormat.ISO;
          FindControl<RadioButton>(AForm, "radioButtonComHandshakeXO").Checked = true;
          FindControl<Button>(AForm, "buttonOk").PerformClick();
        };
        Assert.Equal(DialogResult.OK, AForm.ShowDialog());
        Assert.True(APageShown);
        Assert.True(AForm.Settings.TCPPasswordEnabled);
        Assert.Equal("pw", AForm.Settings.TCPPassword);
        Assert.Equal((int)tAppSettings.tDateFormat.ISO, AForm.Settings.DateFormat);
        Assert.Equal(System.IO.Ports.Handshake.XOnXOff, AForm.Settings.ComPortHandshake);
      }
      // The object passed in keeps its defaults, an empty password and MDY. The dialog edits a
      // copy, and the caller must read AForm.Settings to keep the changes.
      Assert.Equal("", AAppSettings.TCPPassword);
      Assert.Equal((int)tAppSettings.tDateFormat.MDY, AAppSettings.DateFormat);
    }

    [Fact]
    public void Live_diags_table_shows_name_and_values_in_their_columns() {
      var ATable = new tTableView("Power", true, null, new DataGridViewCellStyle { Font = new System.Drawing.Font("Arial", 9f) });
      var AStyle = new DataGridViewCellStyle { Font = new System.Drawing.Font("Arial", 9f) };
      // As in FLiveDiags: the grid binds its columns once it sits on a shown form.
      var AForm = new Form();
      AForm.Controls.Add(ATable);
      // The form is shown before any row is added, because the grid's columns exist only once it
      // is on screen.
      AForm.Show();
      ATable.DoAddRow(AStyle);
      ATable.DoAddRow(AStyle);
      // The name goes in cell 1, and a value with index i goes in cell i + 2. Index 0 lands in
      // cell 2, and index 11 lands in cell 13, whose header becomes "Min".
      ATable.DoSetParam(1, "Voltage", AStyle);
      ATable.DoSetValue(1, 0, "12.5 V", "Now", AStyle);
      ATable.DoSetValue(1, 11, "11.9 V", "Min", AStyle);

      Assert.Equal(1, ATable.GetRowIndex("Voltage"));
      // A name not in the table gives -1.
      Assert.Equal(-1, ATable.GetRowIndex("Current"));
      var AGrid = ATable.Controls.OfType<DataGridView>().Single();
      Assert.Equal("Voltage", AGrid.Rows[1].Cells[1].Value);
      Assert.Equal("12.5 V", AGrid.Rows[1].Cells[2].Value);
      Assert.Equal("11.9 V", AGrid.Rows[1].Cells[13].Value);
      Assert.Equal("Min", AGrid.Columns[13].HeaderText);
      AForm.Close();
    }

    static tLiveDiagsData DiagsSnapshot(params string[] AGroupNames) {
      // Each snapshot holds one group per name given, each with a single Voltage parameter
      // carrying one "Now" value.
      var AData = new tLiveDiagsData(0x1001, "IS1001", true, DateTime.Now);
      foreach (string AGroupName in AGroupNames) {
        var AGroup = new tLiveDiagsParamsGroup(AGroupName, true, true);
        var AParam = new tLiveDiagsDataParam("Voltage", true, "V");
        AParam.ParamValues.Add(new tLiveDiagsDataParamValue("Now") { ParamValue = 12.5, ParamValueStr = "12.5 V" });
        AGroup.Params.Add(AParam);
        AData.Groups.Add(AGroup);
      }
      return AData;
    }

    [Fact]
    public void Live_diags_window_shows_each_group_as_a_table_and_one_bar_after_them() {
      var AForm = new FLiveDiags("IS1001-MUX Reader Live Diagnostics", "", System.Drawing.Color.Transparent, new tAppSettings());
      AForm.Show();
      var APanelTables = FindControl<Panel>(AForm, "panelTables");
      // Counts the separator bars: the panels in panelTables that are not tables.
      Func<int> ABars = () => APanelTables.Controls.OfType<Panel>().Count(x => !(x is tTableView));

      AForm.DoProcessDiags(DiagsSnapshot("Antenna 1"));
      // The snapshot only shows after the timer event, so each DoProcessDiags is followed by
      // SystemTimerEvent.
      AForm.SystemTimerEvent();
      AForm.AddSeparator(System.Drawing.Color.FromArgb(28, 28, 28));
      // A second AddSeparator adds nothing while a bar stands; the count stays at one.
      AForm.AddSeparator(System.Drawing.Color.FromArgb(28, 28, 28));
      var ATable = APanelTables.Controls.OfType<tTableView>().Single();
      Assert.Equal("Antenna 1", ATable.TableViewName);
      Assert.Equal(0, ATable.GetRowIndex("Voltage"));
      Assert.Equal(1, ABars());

      // A snapshot with other groups rebuilds the view, bar included.
      Thread.Sleep(250);  // snapshots are taken at most every 200 ms
      AForm.DoProcessDiags(DiagsSnapshot("Antenna 1", "Antenna 2"));
      AForm.SystemTimerEvent();
      Assert.Equal(2, APanelTables.Controls.OfType<tTableView>().Count());
      // The rebuild for the new group set drops the old bar, and the next AddSeparator adds it
      // back.
      Assert.Equal(0, ABars());
      AForm.AddSeparator(System.Drawing.Color.FromArgb(28, 28, 28));
      Assert.Equal(1, ABars());

      AForm.DoClearAll();
      // DoClearAll removes every table and bar from panelTables.
      Assert.Empty(APanelTables.Controls);
      AForm.F_CanClose = true;
      AForm.Close();
    }
  }
}
