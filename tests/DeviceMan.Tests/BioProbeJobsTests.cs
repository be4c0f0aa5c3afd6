using System;
using System.Linq;
using System.Windows.Forms;
using DeviceMan;
using Xunit;
using static DeviceMan.Tests.tJobsRig;

namespace DeviceMan.Tests
{
  // The BioProbe board's device jobs run through MainForm as a user runs them, against the reader
  // stand-in (stubs/ReaderSim, model bioprobe) on a socat pty /dev/ttyUSB<n>: the board has a serial
  // link only.
  public class BioProbeJobsTests : IDisposable
  {
    readonly tJobsRig Rig = new tJobsRig();

    // In FStartDownload, Modem connection ticked and OK.
    public BioProbeJobsTests() => Rig.OnForm["FStartDownload"] = f => {
      All(f).OfType<CheckBox>().First(c => c.Name == "checkBoxModemConnection").Checked = true;
      return ClickButton(f, "buttonOK");
    };

    public void Dispose() => Rig.Dispose();

    SettingsManager_BioProbe.tSettings Settings => Rig.Get<SettingsManager_BioProbe.tSettings>("Settings_BioProbe");

    [Fact]
    public void BioProbe_settings_read_on_connect_its_clock_set_and_the_reader_ID_changed_and_read_back() {
      Rig.DoConnect(tReader.ReaderType.BioProbe, "bioprobe");
      // The stand-in's clock is off, so the read ends with the clock offer; Yes sets it.
      Assert.True(PumpUntil(() => Rig.Messages.Any(x => x.Contains("BioProbe board date/time set.")), 20000), Rig.Seen);
      Assert.True(Settings.AllValid);
      Assert.Equal(1, Settings.ReaderID.ParamValue);
      Assert.Equal(25, Settings.TagsMemoryCount.ParamValue);
      // The section opened, Reader ID 12 set in its row, then the refresh button's read.
      var APanel = Rig.Get<Panel>("panelDeviceControlBioProbeReader");
      Rig.Section(APanel);
      var ARow = All(APanel).OfType<SettingsManager_Layouts.NumericParameter>().First();
      All(ARow).OfType<NumericUpDown>().First().Value = 12;
      All(ARow).OfType<Button>().First().PerformClick();
      Pump(500);
      Rig.Call("DeviceManager_BioProbe_RefreshSettings");
      Assert.True(PumpUntil(() => Settings.AllValid && (Settings.ReaderID.ParamValue == 12)), Rig.Seen);
    }

    [Fact]
    public void BioProbe_tags_downloaded_in_batches_into_the_grid_and_its_memory_erased() {
      Rig.DoConnect(tReader.ReaderType.BioProbe, "bioprobe");
      Assert.True(PumpUntil(() => Rig.Messages.Any(x => x.Contains("date/time set.")), 20000), Rig.Seen);
      // Over a modem link the board's 25 records come in batches of 16.
      Rig.Call("buttonDownloadDownload_Click", null, EventArgs.Empty);
      Assert.True(PumpUntil(() => Rig.Messages.Any(x => x.Contains("Download complete."))) && (Rig.GridRows == 25), Rig.Seen);
      Rig.Call("buttonDownloadErase_Click", null, EventArgs.Empty);
      Assert.True(PumpUntil(() => Rig.Messages.Any(x => x.Contains("Memory erased."))), Rig.Seen);
      Rig.Call("DeviceManager_BioProbe_RefreshSettings");
      Assert.True(PumpUntil(() => Settings.AllValid && (Settings.TagsMemoryCount.ParamValue == 0)), Rig.Seen);
    }

    [Fact]
    public void BioProbe_newer_firmware_from_the_catalogue_offered_after_the_settings_read_and_programmed() {
      Rig.DoServeFirmware(tReader.ReaderType.BioProbe);
      // The offer, the chooser and the memory warning answered, then Start Programming in FormAppProg
      // (it closes itself when done); the board is read again after its restart. Should the board not
      // answer, FormAppProg retries for good: the user closes it (its Cancel? answered Yes).
      bool F_Started = false;
      Rig.OnForm["FormAppProg"] = f => {
        if (!F_Started) F_Started = ClickButton(f, "buttonProg");
        else if (Rig.Messages.Any(x => x.Contains("responding"))) { f.BeginInvoke(new MethodInvoker(f.Close)); return true; }
        return false;
      };
      Rig.DoConnect(tReader.ReaderType.BioProbe, "bioprobe");
      Assert.True(PumpUntil(() => Settings.ReaderInformation.VersionStr == "BioProbe Board CS451/MUX v.1.4.0", 60000), Rig.Seen);
      Assert.Contains(Rig.Messages, x => x.Contains("Newer BioProbe board firmware version is available:") && x.Contains("v.1.4.0"));
      Assert.Contains(Rig.Messages, x => x.StartsWith("Application Update - Success"));
    }
  }
}
