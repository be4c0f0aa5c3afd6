/*
 * Drives BPR 3001, RS601 and Pocket jobs end to end through tJobsRig. Each test checks the job's
 * effect in the settings objects, the download grid, the terminal text or the answered messages.
 * Most tests connect and wait for the settings read, then either send a changed value and compare
 * the refreshed one, or run a memory job and wait on a rig flag or a terminal line.
 * DoConnectAndRead clears Messages after the read, so each test's message counts start from zero.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DeviceMan;
using Xunit;
using static DeviceMan.Tests.tJobsRig;

namespace DeviceMan.Tests
{
  // The device jobs of the BPR 3001, RS601 and Pocket readers run from the program's start as a user
  // runs them: the reader's stand-in started fresh (stubs/ReaderSim, with a socat pty /dev/ttyUSB<n>
  // to it), MainForm created and loaded in a home of the test's own, the reader chosen, the serial
  // port refreshed, picked and opened, then the job's button or the handler it calls. The message
  // boxes the jobs show are answered (Yes/OK) and kept in Messages.
  public class ReaderJobsTests : IDisposable
  {
    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets its own rig, which Dispose
    /// releases.
    /// </summary>
    readonly tJobsRig Rig = new tJobsRig();

    // The BPR 3001 file picker: TAGS0002 chosen, the files listed kept in Messages.
    public ReaderJobsTests() => Rig.OnForm["Form"] = AOpen => {
      // A form with no list box, or whose title lacks "Memory File", is left alone by returning
      // false.
      var AFiles = All(AOpen).OfType<ListBox>().FirstOrDefault();
      if ((AFiles == null) || !AOpen.Text.Contains("Memory File")) return false;
      Rig.Messages.Add(AOpen.Text + ": " + string.Join(", ", AFiles.Items.Cast<object>()));
      // FindIndex gives -1 when TAGS0002 is absent, which leaves the list with no selection.
      AFiles.SelectedIndex = AFiles.Items.Cast<object>().ToList().FindIndex(x => x.ToString().Contains("TAGS0002"));
      AOpen.AcceptButton.PerformClick();
      return true;
    };

    public void Dispose() => Rig.Dispose();

    // Flips the switch of the toggle row titled ATitle (SettingsManager_Layouts.ToggleSwitchParameter).
    void Toggle(string ATitle) {
      // Rig.Show brings the row into view before its switch is changed.
      var ARow = Rig.Row<SettingsManager_Layouts.ToggleSwitchParameter>(ATitle);
      Rig.Show(ARow);
      // The switch is found by reflection as the first control under the row with an IsOn
      // property, and IsOn is then set to its opposite.
      var ASwitch = All(ARow).First(c => c.GetType().GetProperty("IsOn") != null);
      var AIsOn = ASwitch.GetType().GetProperty("IsOn");
      AIsOn.SetValue(ASwitch, !(bool)AIsOn.GetValue(ASwitch));
    }

    // ---- BPR 3001 ----

    [Fact]
    public void BPR3001_connect_reads_the_settings_and_sets_the_wrong_clock() {
      Rig.DoConnect(tReader.ReaderType.BPR3001, "bpr3001");
      // The reader's clock is wrong, so connecting shows two messages: the incorrect date/time
      // notice, answered Yes, then the confirmation that it was set.
      Assert.True(PumpUntil(() => Rig.Messages.Count == 2), Rig.Seen);
      Assert.True(Rig.Get<SettingsManager_BPR3001.tSettings>("Settings_BPR3001").AllValid, Rig.Seen);
      Assert.StartsWith("BPR 3001 Reader Date/Time Incorrect", Rig.Messages[0]);
      Assert.EndsWith("BPR 3001 reader date/time set.", Rig.Messages[1]);
    }

    // Connects and waits for the reading of the settings (and the clock offer) to end.
    void DoConnectAndRead(tReader.ReaderType AReader, string AModel, Func<bool> AReadDone) {
      Rig.DoConnect(AReader, AModel);
      Assert.True(PumpUntil(AReadDone), Rig.Seen);
      // The short pump lets late replies and messages from the read arrive before Messages is
      // cleared, so they don't count toward the next job.
      Pump(300);
      Rig.Messages.Clear();
    }

    SettingsManager_BPR3001.tSettings BPR3001 => Rig.Get<SettingsManager_BPR3001.tSettings>("Settings_BPR3001");

    /// <summary>
    /// For the BPR 3001 the read is over only when all settings are valid and both clock messages
    /// have appeared.
    /// </summary>
    void DoConnectBPR3001() => DoConnectAndRead(tReader.ReaderType.BPR3001, "bpr3001", () => BPR3001.AllValid && (Rig.Messages.Count == 2));

    [Fact]
    public void BPR3001_a_changed_setting_is_read_back() {
      DoConnectBPR3001();
      // Picks a value other than the current one: 3 if the reader holds 7, otherwise 7, so the
      // read-back proves the write.
      int AVolume = (BPR3001.BeeperVolume.ParamValue == 7) ? 3 : 7;
      // The setting's own command string is sent through MainForm's DoSendString, not the row's
      // control; the refresh then re-reads every setting.
      Rig.Call("DoSendString", BPR3001.BeeperVolume.Command(AVolume));
      Rig.Call("DeviceManager_BPR3001_RefreshSettings");
      Assert.True(PumpUntil(() => BPR3001.AllValid), Rig.Seen);
      Assert.Equal(AVolume, BPR3001.BeeperVolume.ParamValue);
    }

    [Fact]
    public void BPR3001_download_brings_the_tags_into_the_grid_whatever_the_date_format_setting() {
      DoConnectBPR3001();
      // Even with DMY chosen, the download must fill the grid and show no message about a format.
      Rig.Get<tAppSettings>("AppSettings").DateFormat = (int)tAppSettings.tDateFormat.DMY;
      Rig.Memory("buttonDownloadDownload");
      // At least four rows and a cleared F_DownloadActive flag mark the end of the download.
      Assert.True(PumpUntil(() => (Rig.GridRows >= 4) && !Rig.Get<bool>("F_DownloadActive")), Rig.Seen);
      Assert.Empty(Rig.Messages.Where(x => x.Contains("format")));
    }

    [Fact]
    public void BPR3001_memory_file_list_download_and_erase_of_one_file_and_erase_of_all() {
      DoConnectBPR3001();
      // The button opens the memory file picker answered in the constructor, so only TAGS0002 is
      // downloaded, and the listed names land in Messages.
      Rig.Press("Download Memory File");
      Assert.True(Rig.TerminalShows("INF: Download Complete"), Rig.Seen);
      Assert.Contains(Rig.Messages, x => x.Contains("TAGS0001") && x.Contains("TAGS0002"));
      Assert.Contains(Rig.Terminal, x => x.Contains("File: TAGS0002.tag"));
      Assert.DoesNotContain(Rig.Terminal, x => x.Contains("File: TAGS0001.tag"));
      Rig.Press("Erase Memory File");
      // Erasing the chosen file is expected to report two tags removed from TAGS0002.tag.
      Assert.True(Rig.TerminalShows("2 tags erased from TAGS0002.tag"), Rig.Seen);
      Rig.Messages.Clear();
      Rig.Press("Erase Entire Memory");
      Assert.True(PumpUntil(() => Rig.Messages.Count == 2), Rig.Seen);
      // Messages was cleared, so the second of the two messages is the erase result.
      Assert.EndsWith("BPR 3001 reader memory erased.", Rig.Messages[1]);
      Rig.Press("Report Full Status");
      // The full status report afterwards confirms that the memory holds no tags.
      Assert.True(Rig.TerminalShows("Stored Tags: 0"), Rig.Seen);
    }

    // ---- RS601 ----

    SettingsManager_RS601.tSettings RS601 => Rig.Get<SettingsManager_RS601.tSettings>("Settings_RS601");

    void DoConnectRS601() => DoConnectAndRead(tReader.ReaderType.RS601, "rs601", () => RS601.AllValid);

    [Fact]
    public void RS601_connect_reads_the_settings_and_a_changed_one_is_read_back() {
      DoConnectRS601();
      // 20 or 30, whichever differs from the current power-off time.
      int APowerOff = (RS601.PowerOffTime.ParamValue == 20) ? 30 : 20;
      // The value goes out as two hex digits after "O", then a carriage return: 20 becomes "O14\r"
      // and 30 becomes "O1E\r".
      Rig.Call("DoSendString", "O" + APowerOff.ToString("X2") + "\r");
      Rig.Call("DeviceManager_RS601_RefreshSettings");
      Assert.True(PumpUntil(() => RS601.AllValid), Rig.Seen);
      Assert.Equal(APowerOff, RS601.PowerOffTime.ParamValue);
    }

    [Fact]
    public void RS601_download_brings_the_tags_into_the_grid_whatever_the_date_format_setting() {
      DoConnectRS601();
      Rig.Get<tAppSettings>("AppSettings").DateFormat = (int)tAppSettings.tDateFormat.ISO;
      Rig.Memory("buttonDownloadDownload");
      Assert.True(PumpUntil(() => (Rig.GridRows >= 4) && !Rig.Get<bool>("F_DownloadActive")), Rig.Seen);
      // the stand-in's tags were scanned over the last three days
      Assert.All(Rig.Get<DataSetTags>("dataSetTags").DataTableDownload, r => Assert.InRange(r.ScanDateTime, DateTime.Now.AddDays(-3), DateTime.Now));
      Assert.Empty(Rig.Messages.Where(x => x.Contains("format")));
    }

    [Fact]
    public void RS601_set_date_time_restores_the_date_format_and_erase_empties_the_memory() {
      DoConnectRS601();
      // The date format value read before the date/time is set; after the set and a refresh, the
      // same value is expected back.
      int AZ = RS601.GetDateTimeParamValue();
      var ARow = Rig.Row<SettingsManager_Layouts.SingleButtonCommand>(null);
      Rig.Show(ARow);
      // The row's first button is clicked, and the awaited "date/time set" message shows which job
      // it ran.
      All(ARow).OfType<Button>().First().PerformClick();
      Assert.True(PumpUntil(() => Rig.Messages.Any(x => x.Contains("date/time set"))), Rig.Seen);
      Rig.Call("DeviceManager_RS601_RefreshSettings");
      Assert.True(PumpUntil(() => RS601.AllValid), Rig.Seen);
      Assert.Equal(AZ, RS601.GetDateTimeParamValue());
      Rig.Press("Erase Entire Memory");
      // The erase and fill-level jobs are checked by the reader's replies shown in the terminal.
      Assert.True(Rig.TerminalShows("*C"), Rig.Seen);
      Rig.Press("Check Memory Fill Level");
      Assert.True(Rig.TerminalShows("*L0000"), Rig.Seen);
    }

    // ---- Pocket ----

    SettingsManager_Pocket.tSettings Pocket => Rig.Get<SettingsManager_Pocket.tSettings>("Settings_Pocket");

    [Fact]
    public void Pocket_download_brings_the_tags_into_the_grid_and_erase_empties_the_memory() {
      // For the Pocket the read counts as done once MemoryEnabled is valid, not once every setting
      // is.
      DoConnectAndRead(tReader.ReaderType.PocketReader, "pocket", () => Pocket.MemoryEnabled.ParamValid);
      Rig.Memory("buttonDownloadDownload");
      Assert.True(PumpUntil(() => (Rig.GridRows >= 4) && Rig.Messages.Any(x => x.Contains("Download complete."))), Rig.Seen);
      // the settings refreshed right after it (its message answered) read at the first try
      Pump(1000);
      Rig.Call("DeviceManager_Pocket_RefreshSettings");
      Assert.True(PumpUntil(() => Pocket.AllValid), Rig.Seen);
      Rig.Memory("buttonDownloadErase");
      // The erase ends when F_EraseActive clears and at least one message has been answered.
      Assert.True(PumpUntil(() => !Rig.Get<bool>("F_EraseActive") && Rig.Messages.Count > 0), Rig.Seen);
    }

    [Fact]
    public void Pocket_toggled_settings_are_read_back_and_the_memory_row_erases_with_the_memory_off() {
      DoConnectAndRead(tReader.ReaderType.PocketReader, "pocket", () => Pocket.MemoryEnabled.ParamValid);
      // The old value is kept so that the toggled read-back can be compared against it.
      bool AStore = Pocket.StoreTempToMemoryEnabled.ParamValue;
      Toggle("Store Temperature To Memory:");
      // The program's message names the new state, e.g. "enabled" when the value was off before.
      Assert.True(PumpUntil(() => Pocket.AllValid && (Pocket.StoreTempToMemoryEnabled.ParamValue != AStore)), Rig.Seen);
      Assert.Contains(Rig.Messages, x => x.Contains("Storing temperature to memory " + (AStore ? "disabled" : "enabled")));
      // with the memory off, the memory row's erase turns it on first
      Toggle("Memory:");
      // The wait needs a full valid read with the memory reported off before the erase is pressed.
      Assert.True(PumpUntil(() => Pocket.AllValid && !Pocket.MemoryEnabled.ParamValue), Rig.Seen);
      Rig.Messages.Clear();
      Rig.Press("Erase Entire Memory");
      // Messages was cleared, so exactly two messages are expected, and the second reports the
      // erase.
      Assert.True(PumpUntil(() => Rig.Messages.Count == 2), Rig.Seen);
      Assert.EndsWith("Pocket reader memory erased.", Rig.Messages[1]);
    }
  }
}
