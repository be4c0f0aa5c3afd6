using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DeviceMan;
using Xunit;
using static DeviceMan.Tests.tJobsRig;

namespace DeviceMan.Tests
{
  // The Bluetooth link run through MainForm and FormBluetooth as a user runs it: the reader stand-in on a free port, put
  // in range of the radio stand-in by the setting DEVICEMAN_BLUETOOTH, the reader chosen, the Bluetooth button pressed,
  // the device's kind ticked in the dialog's filter and the device double-clicked (a classic device's PIN prompt
  // answered with OK); the dialog closes connected and the settings read runs over the link.
  public class BluetoothJobsTests : IDisposable
  {
    readonly tJobsRig Rig = new tJobsRig();
    public void Dispose() => Rig.Dispose();

    void DoConnect(tReader.ReaderType AReader, string AModel, string AKind) {
      Environment.SetEnvironmentVariable("DEVICEMAN_BLUETOOTH", AKind + "," + AModel + ",127.0.0.1:" + Rig.StartSim(AModel));
      Rig.DoStart(AReader);
      Rig.OnForm["FormBluetooth"] = f => {
        All(f).OfType<CheckBox>().First(c => c.Text == (AKind == "ble" ? "BLE" : "Classic")).Checked = true;
        var AGrid = All(f).OfType<DataGridView>().Single();
        if (!AGrid.Rows.Cast<DataGridViewRow>().Any(r => !r.IsNewRow)) return false;
        // The double-click's first press selects the row.
        f.BeginInvoke(new MethodInvoker(() => {
          AGrid.Rows[0].Selected = true;
          typeof(Control).GetMethod("OnMouseDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(AGrid, new object[] { new MouseEventArgs(MouseButtons.Left, 2, 60, 16, 0) });
        }));
        // A link that does not come up leaves the dialog searching: closed after 20 s, the test fails instead of waiting for good.
        var AGiveUp = new Timer { Interval = 20000, Enabled = true };
        AGiveUp.Tick += (s, e) => { AGiveUp.Dispose(); if (!f.IsDisposed) f.Close(); };
        return true;
      };
      // The PIN prompt comes with the default PIN, 1234.
      Rig.OnForm["Form"] = f => (f.Text == "Bluetooth Pin Code") && Ok(f);
      Rig.Click(Rig.Get<Button>("buttonBluetooth"));
      Assert.True(PumpUntil(() => Rig.IsConnected), Rig.Seen);
    }

    static bool Ok(Form AForm) {
      Assert.Equal("1234", All(AForm).OfType<TextBox>().Single().Text);
      All(AForm).OfType<Button>().First(b => b.Text == "Ok").PerformClick();
      return true;
    }

    [Fact]
    public void HPR_Plus_over_Bluetooth_classic_is_paired_read_downloaded_and_closed() {
      DoConnect(tReader.ReaderType.HPR, "hprplus", "classic");
      Assert.True(PumpUntil(() => Rig.Get<SettingsManager_HPRPlus.tSettings>("Settings_HPRPlus").ReaderInformation.PartNumber == "31001-0A1"), Rig.Seen);
      Rig.Run(() => { });
      Rig.Memory("buttonDownloadDownload");
      Assert.Equal(5, Rig.GridRows);
      Rig.Get<Button>("buttonComOpen").PerformClick();
      Assert.False(Rig.IsConnected);
      Assert.Null(MainForm.BT_Client);
    }

    [Fact]
    public void BLE_ASR650_over_BLE_is_connected_read_with_its_clock_offer_and_downloaded() {
      DoConnect(tReader.ReaderType.BLEASR650, "bleasr650", "ble");
      Assert.True(PumpUntil(() => Rig.Messages.Any(m => m.StartsWith("BLE Data Logger Date/Time Incorrect"))), Rig.Seen);
      Rig.Run(() => { });
      Assert.True(PumpUntil(() => Rig.Get<SettingsManager_BLE.tSettings>("Settings_BLELogger").AllValid), Rig.Seen);
      Rig.Memory("buttonDownloadDownload");
      Assert.True(PumpUntil(() => Rig.GridRows == 5), Rig.Seen);
    }
  }
}
