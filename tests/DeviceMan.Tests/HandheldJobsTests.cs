/*
 * Drives the jobs of the HPR Plus, HPR Lite and GPR Plus through tJobsRig, connecting the chosen
 * model in the constructor so every test starts from a fresh connection and settings read. The HPR
 * Plus tests read their typed settings directly. The HPR Lite and GPR Plus share one abstract set
 * of tests, and each derived class passes a model, a reader type and a name. From that name, field
 * and method names are built and looked up by reflection.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Windows.Forms;
using DeviceMan;
using Xunit;
using static DeviceMan.Tests.tJobsRig;

namespace DeviceMan.Tests
{
  // The device jobs of the HPR Plus, HPR Lite and GPR Plus handhelds run through MainForm as a user
  // runs them: choose the reader, pick the serial port (a socat pty /dev/ttyUSB<n> bridged to the
  // stand-in stubs/ReaderSim), Open and wait for the settings read, then the job's button.
  public class HPRPlusJobsTests : IDisposable
  {
    readonly tJobsRig Rig = new tJobsRig();
    public HPRPlusJobsTests() => Rig.DoConnect(tReader.ReaderType.HPR, "hprplus");
    public void Dispose() => Rig.Dispose();
    /// <summary>
    /// Looked up on each use, so the assertions see the settings object as it stands after the
    /// latest read.
    /// </summary>
    SettingsManager_HPRPlus.tSettings Settings => Rig.Get<SettingsManager_HPRPlus.tSettings>("Settings_HPRPlus");

    [Fact]
    public void Open_reads_the_settings_and_the_reader_information() {
      // No messages means the read finished with no prompt or error. The values that follow are
      // what the connected model reports.
      Assert.Empty(Rig.Messages);
      Assert.Equal(80, Settings.BacklightBrightness.ParamValue);
      Assert.Equal("31001-0A1", Settings.ReaderInformation.PartNumber);
      Assert.Equal("2.05.03", Settings.ReaderInformation.VersionStr);
    }

    [Fact]
    public void A_setting_set_is_read_back_and_auto_tune_sets_the_tuning() {
      Rig.Section("Reader Settings");
      // End moves the caret to the end and BackSpace removes the last digit before 7 is typed, so
      // a one-digit ID becomes 7. Set is then pressed by key as well.
      Rig.Keys(Rig.RowNumber("Reader ID:"), "End BackSpace 7");
      Rig.Keys(Rig.RowButton("Reader ID:", "Set"));
      Rig.Section("Antenna/Detection Settings");
      Rig.Click(Rig.RowButton("Tuning:", "Auto"));
      // The refresh reads both settings back from the reader rather than from the controls. 37 is
      // the tuning that auto tune left on the reader.
      Rig.Run(() => Rig.Call("DeviceManager_HPRPlus_RefreshSettings"));
      Assert.Equal(7, Settings.ReaderID.ParamValue);
      Assert.Equal(37, Settings.Tuning.ParamValue);
    }

    [Fact]
    public void Reports_show_their_reply_in_the_terminal() {
      Rig.Section("Reports");
      Rig.Click(Rig.RowButton("Power Information Report", "Send"));
      Assert.True(PumpUntil(() => Rig.Terminal.Any(x => x.StartsWith("Battery: "))), string.Join("\n", Rig.Terminal));
    }

    [Fact]
    public void Keys_typed_into_the_terminal_go_to_the_reader() {
      Rig.Keys(Rig.TerminalBox, "p o w Return");
      Assert.True(PumpUntil(() => Rig.Terminal.Any(x => x.StartsWith("Battery: "))), string.Join("\n", Rig.Terminal));
    }

    [Fact]
    public void Download_fills_the_grid_and_erase_empties_the_reader() {
      Rig.Memory("buttonDownloadDownload");
      Assert.Equal(5, Rig.GridRows);
      Rig.Memory("buttonDownloadErase");
      // Last() is the newest message, and Trim drops the whitespace around it before the
      // comparison.
      Assert.Equal("HPR Plus Reader Memory Erase: HPR Plus reader memory erased.", Rig.Messages.Last().Trim());
    }
  }

  // The HPR Lite and the GPR Plus: the same jobs in the same panels, with their own clock.
  public abstract class tHPRLiteFamilyJobs : IDisposable
  {
    readonly tJobsRig Rig = new tJobsRig();
    readonly string Name;
    protected tHPRLiteFamilyJobs(string AModel, tReader.ReaderType AReader, string AName) {
      Name = AName;
      Rig.DoConnect(AReader, AModel);
    }
    public void Dispose() => Rig.Dispose();
    /// <summary>
    /// The settings types differ by model, so the field named ASetting is read by reflection from
    /// Settings_&lt;Name&gt;, and its ParamValue property is returned boxed.
    /// </summary>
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
      // ParamValue is boxed as a decimal, so the expected value is 7m. A boxed int 7 would not
      // equal it.
      Assert.Equal(7m, Value("ReaderID"));
      Rig.Click(Rig.RowButton("Reset To Factory Default Parameters:", "Reset"));
      Rig.Run(() => Rig.Call("DeviceManager_" + Name + "_RefreshSettings"));
      // 1 is the factory default that the reset restores.
      Assert.Equal(1m, Value("ReaderID"));
    }

    [Fact]
    public void Set_date_time_sets_the_reader_clock_that_a_new_read_shows() {
      Rig.Run(() => Rig.Call("DeviceManager_" + Name + "Reader_SetDateTimeAsync", tMessageType.MTShort));
      Rig.Run(() => Rig.Call("DeviceManager_" + Name + "_RefreshSettings"));
      object ASettings = Rig.Get<object>("Settings_" + Name), AInformation = ASettings.GetType().GetField("ReaderInformation").GetValue(ASettings);
      // The clock is read back after the refresh. The range of -5 to 30 s allows for the time the
      // set and the read take.
      Assert.InRange((DateTime.Now - (DateTime)AInformation.GetType().GetProperty("PresentDateTime").GetValue(AInformation)).TotalSeconds, -5, 30);
    }

    [Fact]
    public void Reports_show_their_reply_in_the_terminal() {
      Rig.Section("Reports");
      Rig.Click(Rig.RowButton("Hardware Version Report", "Send"));
      Assert.True(PumpUntil(() => Rig.Terminal.Any(x => x.StartsWith("Part Number: "))), string.Join("\n", Rig.Terminal));
    }

    [Fact]
    public void Download_fills_the_grid_and_erase_empties_the_reader() {
      Rig.Memory("buttonDownloadDownload");
      Assert.Equal(5, Rig.GridRows);
      Rig.Memory("buttonDownloadErase");
      Assert.Equal("Erase Memory: Memory erased.", Rig.Messages.Last().Trim());
    }

    // The update from a file: the reader sent to its bootloader, the file copied into the program's working
    // directory for the bootloader tool (stubs/outside/HIDBootLoader.exe, on PATH), which the program waits for.
    // The file has the shortest name that its layout allows.
    [Fact]
    public void Firmware_update_from_a_file_hands_its_bytes_to_the_bootloader_tool() {
      Rig.DoPutOutsideOnPath();
      string AFile = Path.Combine(Directory.CreateDirectory(Path.Combine(Rig.AHome, "update")).FullName,
        Name == "HPRLite" ? "HPR-Lite_V1-4-0_PN30012_xA2_20260101.hex" : "GPRplus_V1-5-0_PN30005_0A1_20260101.hex");
      File.WriteAllText(AFile, ":020000040000FA\r\n:0400000001020304F2\r\n:00000001FF\r\n");
      Rig.OnForm["FFirmwareUpdate"] = f => {
        // DoSelectFile is private, so it is called by reflection in place of the file chooser
        // before OK is pressed.
        f.GetType().GetMethod("DoSelectFile", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(f, new object[] { AFile });
        return ClickButton(f, "buttonOK");
      };
      Rig.Section("Reader Settings");
      Rig.Click(Rig.RowButton("Firmware Update:", "Update"));
      Assert.True(PumpUntil(() => Rig.Messages.Contains("Firmware Update: Firmware update complete."), 20000), Rig.Seen);
      // SHA-256 as lowercase hex without dashes, the form the tool's trace line uses.
      string ASha = BitConverter.ToString(SHA256.Create().ComputeHash(File.ReadAllBytes(AFile))).Replace("-", "").ToLowerInvariant();
      // The tool reports the copy it was given, hprfw.hex or gprfw.hex in the working directory,
      // with the source file's length, first record and hash. A match shows the bytes passed
      // through unchanged.
      Assert.Equal("HIDBootLoader: would program " + Path.Combine(Rig.AHome, Name == "HPRLite" ? "hprfw.hex" : "gprfw.hex") + ": " +
        new FileInfo(AFile).Length + " bytes, first record :020000040000FA, sha256 " + ASha, File.ReadAllText(Rig.Trace).Trim());
      // No .hex file remains in the working directory, so the copy is removed once the tool
      // returns.
      Assert.Empty(Directory.GetFiles(Rig.AHome, "*.hex"));
    }
  }

  /// <summary>
  /// Each derived class runs every fact of the base with its own model, reader type and name.
  /// </summary>
  public class HPRLiteJobsTests : tHPRLiteFamilyJobs { public HPRLiteJobsTests() : base("hprlite", tReader.ReaderType.HPRLite, "HPRLite") { } }
  public class GPRPlusJobsTests : tHPRLiteFamilyJobs { public GPRPlusJobsTests() : base("gprplus", tReader.ReaderType.GPRPlus, "GPRPlus") { } }
}
