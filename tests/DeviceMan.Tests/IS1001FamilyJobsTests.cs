/*
 * Runs whole jobs through MainForm for the IS1001 over serial, the IS1001-MUX and the IS1001-MC.
 * Each test starts a simulated reader with Rig.StartSim, chooses the reader type and connects. It
 * then polls MainForm's private settings fields by name with PumpUntil until each step has taken
 * effect. Changes are made by setting controls in the reader's panels, and jobs with no control in
 * reach are invoked by method name through Rig.Call. The constructor registers a handler for the
 * live diagnostics window that copies the window's grid rows into Diags and closes it, so a test
 * that starts live diagnostics can then assert on those rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DeviceMan;
using Xunit;
using static DeviceMan.Tests.tJobsRig;

namespace DeviceMan.Tests
{
  // The device jobs of the IS1001 over serial, the IS1001-MUX and the IS1001-MC run through MainForm
  // as a user runs them, against the reader stand-in (stubs/ReaderSim) on 127.0.0.1 and on a socat
  // pty /dev/ttyUSB<n>; the live diagnostics window is read while it shows the reader's values.
  public class IS1001FamilyJobsTests : IDisposable
  {
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own rig, released in
    /// Dispose.
    /// </summary>
    readonly tJobsRig Rig = new tJobsRig();
    // The live diagnostics window is closed once its tables show values, which are kept in Diags,
    // or after 15 s without any.
    readonly List<string> Diags = new List<string>();

    public IS1001FamilyJobsTests() {
      // The time the window was first handled; null until then.
      DateTime? ADiagsSince = null;
      // Called with the open window; it returns false and leaves the window open while its grids
      // have no rows and less than 15 seconds have passed since the first call.
      Rig.OnForm["FLiveDiags"] = F => {
        // Each grid row becomes one string of its non-blank formatted cells joined by spaces, for
        // example "FDX-B Detections 5"; a row whose cells are all blank still counts, as an empty
        // string.
        var ACells = All(F).OfType<DataGridView>().SelectMany(g => g.Rows.Cast<DataGridViewRow>()).Select(r => string.Join(" ", r.Cells.Cast<DataGridViewCell>().Select(c => c.FormattedValue).OfType<string>().Where(x => x.Trim() != "")).Trim()).ToList();
        ADiagsSince = ADiagsSince ?? DateTime.Now;
        if ((ACells.Count == 0) && (DateTime.Now < ADiagsSince.Value.AddSeconds(15))) return false;
        Diags.AddRange(ACells);
        // After 15 seconds the window is closed even with no rows, so the test fails on its
        // assertions instead of hanging.
        F.Close();
        return true;
      };
    }

    public void Dispose() => Rig.Dispose();

    [Fact]
    public void IS1001_over_serial_settings_read_tags_downloaded_and_live_diagnostics_shown() {
      Rig.StartSim("is1001", true);
      Rig.DoStart(tReader.ReaderType.IS1001);
      Rig.DoOpenSerial();
      // Rig.Get reads MainForm's settings field by name, and Rig.Seen serves as the failure
      // message.
      Assert.True(PumpUntil(() => Rig.Get<SettingsManager_IS1001.tSettings>("Settings_IS1001").AllValid), Rig.Seen);
      Rig.Call("buttonDownloadDownload_Click", null, EventArgs.Empty);
      // The download must both report completion and leave five tag rows in the grid.
      Assert.True(PumpUntil(() => Rig.Messages.Any(x => x.Contains("Download complete."))) && (Rig.GridRows == 5), Rig.Seen);
      // Opening live diagnostics brings up the window that the constructor's handler reads and
      // closes.
      Rig.Call("DeviceManager_IS1001Reader_DoLiveDiagsAsync");
      Assert.Contains("FDX-B Detections 5", Diags);
    }

    // The settings row of a choice with the given values, in a section of the reader's panels.
    SettingsManager_Layouts.ParameterComboBox ChoiceRow(string APanelPrefix, IEnumerable<string> AValues) => All(Rig.Form).OfType<SettingsManager_Layouts.ParameterComboBox>().First(c => c.Items.Cast<string>().SequenceEqual(AValues) && Parents(c).Any(p => p.Name.StartsWith(APanelPrefix)));
    /// <summary>
    /// Yields the control's ancestors from its parent up to the top, without the control itself,
    /// for the panel-name match in ChoiceRow.
    /// </summary>
    static IEnumerable<Control> Parents(Control AControl) { for (var c = AControl.Parent; c != null; c = c.Parent) yield return c; }

    [Fact]
    public void IS1001_MUX_over_TCP_settings_changed_and_read_back_clock_set_tags_downloaded_erased_and_live_diagnostics_shown() {
      int APort = Rig.StartSim("is1001mux");
      Rig.DoStart(tReader.ReaderType.IS1001MUX);
      Rig.DoConnectTCP(APort);
      Assert.True(PumpUntil(() => Rig.Get<SettingsManager_IS1001MUX.tSettings>("Settings_IS1001MUX").AllValid), Rig.Seen);
      var S = Rig.Get<SettingsManager_IS1001MUX.tSettings>("Settings_IS1001MUX");
      // 1 - value switches between the first two choices: 0 becomes 1 and 1 becomes 0.
      int ANew = 1 - (int)S.TagDisplayFormat.ParamValue;
      // Setting SelectedIndex on the row sends the change, as a user's pick would.
      ChoiceRow("panelDeviceControlIS1001MUX", S.TagDisplayFormat.Values).SelectedIndex = ANew;
      // The pause lets the change go out before the settings are read again.
      Pump(500);
      Rig.Call("DeviceManager_IS1001MUX_RefreshSettings");
      // The read-back must show the new index for the change to count as taken.
      Assert.True(PumpUntil(() => Rig.Get<SettingsManager_IS1001MUX.tSettings>("Settings_IS1001MUX").TagDisplayFormat.ParamValue == ANew), Rig.Seen);
      // The antennas section opened and its navigator moved on to antenna 2: its exciter level goes to antenna 2, and antenna 1's stays.
      // The read above has ended and shown its values, so they do not overwrite the level typed below.
      Assert.True(PumpUntil(() => Application.OpenForms.Count == 1, 20000), Rig.Seen);
      Pump(300);
      // Ticking the box brings up the per-antenna rows.
      All(Rig.ReaderPanel).OfType<CheckBox>().First(c => c.Text == "Individual Antenna Settings").Checked = true;
      // Moves the navigator from antenna 1 to antenna 2, so the row below edits antenna 2.
      All(Rig.ReaderPanel).OfType<SettingsManager_Layouts.NavigatorPanel>().Single().Controls.OfType<BindingNavigator>().Single().MoveNextItem.PerformClick();
      // The antenna row is found by its "Exciter Level:" label.
      var AAntennaRow = All(Rig.Get<Panel>("panelDeviceControlIS1001MUXAntennasParamsChild")).First(c => c.Controls.OfType<Label>().Any(l => l.Text == "Exciter Level:"));
      All(AAntennaRow).OfType<NumericUpDown>().First().Value = 7;
      Rig.Click(All(AAntennaRow).OfType<Button>().First(b => b.Text == "Set"));
      Rig.Call("DeviceManager_IS1001MUX_RefreshSettings");
      // AntennaSettings index 1 is antenna 2.
      Assert.True(PumpUntil(() => Rig.Get<SettingsManager_IS1001MUX.tSettings>("Settings_IS1001MUX").AntennaSettings[1].AntennaExciterLevel.ParamValue == 7), Rig.Seen);
      // Antenna 1 keeps its level of 5.
      Assert.Equal(5, Rig.Get<SettingsManager_IS1001MUX.tSettings>("Settings_IS1001MUX").AntennaSettings[0].AntennaExciterLevel.ParamValue);

      Rig.Call("DeviceManager_IS1001MUX_SetDateTimeAsync", tMessageType.MTShort);
      Rig.Call("buttonDownloadDownload_Click", null, EventArgs.Empty);
      Assert.True(PumpUntil(() => Rig.Messages.Any(x => x.Contains("Download complete."))) && (Rig.GridRows == 5), Rig.Seen);
      Rig.Call("buttonDownloadErase_Click", null, EventArgs.Empty);
      // This wait's result is not asserted; the exact erase message is checked after live
      // diagnostics.
      PumpUntil(() => Rig.Messages.Any(x => x.EndsWith("memory erased.")));
      Rig.Call("DeviceManager_IS1001MUX_DoLiveDiagsAsync");
      // The set message carries today's date taken from DateTime.Now.
      Assert.Contains(Rig.Messages, x => x.StartsWith("IS1001MUX Reader Date/Time: IS1001-MUX reader date/time set to " + DateTime.Now.ToString("yyyy-MM-dd")));
      Assert.True(Rig.Messages.Contains("Reader Memory Erase: IS1001-MUX reader memory erased."), Rig.Seen);
      Assert.Contains("FDX-B Detections 5", Diags);
      // Antennas 5 and 6 show tuning capacitors of 0.
      Assert.Contains("Tuning Capacitors 32 39 46 53 0 0", Diags);
    }

    [Fact]
    public void IS1001_MC_over_TCP_settings_changed_and_read_back_clock_set_tags_downloaded_erased_and_live_diagnostics_shown() {
      int APort = Rig.StartSim("is1001mc");
      Rig.DoStart(tReader.ReaderType.IS1001MC);
      Rig.DoConnectTCP(APort);
      Assert.True(PumpUntil(() => Rig.Get<SettingsManager_IS1001MC.tSettings>("Settings_IS1001MC").AllValid), Rig.Seen);
      var S = Rig.Get<SettingsManager_IS1001MC.tSettings>("Settings_IS1001MC");
      // Switches between the first two choices, as in the MUX test.
      int ANew = 1 - (int)S.TagDisplayFormat.ParamValue;
      ChoiceRow("panelDeviceControlIS1001MC", S.TagDisplayFormat.Values).SelectedIndex = ANew;
      Pump(500);
      Rig.Call("DeviceManager_IS1001MC_RefreshSettings");
      Assert.True(PumpUntil(() => Rig.Get<SettingsManager_IS1001MC.tSettings>("Settings_IS1001MC").TagDisplayFormat.ParamValue == ANew), Rig.Seen);

      Rig.Call("DeviceManager_IS1001MC_SetDateTimeAsync", tMessageType.MTShort);
      Rig.Call("buttonDownloadDownload_Click", null, EventArgs.Empty);
      Assert.True(PumpUntil(() => Rig.Messages.Any(x => x.Contains("Download complete."))) && (Rig.GridRows == 5), Rig.Seen);
      Rig.Call("buttonDownloadErase_Click", null, EventArgs.Empty);
      PumpUntil(() => Rig.Messages.Any(x => x.EndsWith("memory erased.")));
      Rig.Call("DeviceManager_IS1001MC_DoLiveDiagsAsync");
      // The MC reports its clock under the Master Controller's name.
      Assert.Contains(Rig.Messages, x => x.StartsWith("Controller Date/Time: IS1001-MC Master Controller date/time set to " + DateTime.Now.ToString("yyyy-MM-dd")));
      Assert.True(Rig.Messages.Contains("Master Controller Memory Erase: IS1001-MC Master Controller memory erased."), Rig.Seen);
      // The controller ID is shown as two digits.
      Assert.Contains("Controller ID 01", Diags);
      // One column per node: twelve nodes, of which only the first three are connected.
      Assert.Contains("Connected Yes Yes Yes No No No No No No No No No", Diags);
    }
  }
}
