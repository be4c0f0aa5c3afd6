using System;
using System.Windows.Forms;
using DeviceMan;
using Xunit;
using static DeviceMan.Tests.tJobsRig;

namespace DeviceMan.Tests
{
  // The HPR and the IS1001 over USB HID through MainForm as a user connects them: the stand-in in its HID mode named
  // by DEVICEMAN_HID_DEVICE, the reader chosen, Refresh, "<reader> USB #1" picked and opened, then the job's button.
  public class USBHIDJobsTests : IDisposable
  {
    readonly tJobsRig Rig = new tJobsRig();
    public void Dispose() => Rig.Dispose();

    void DoOpenHID(string AModel, string AVendorProduct, tReader.ReaderType AReader, string AEntry) {
      Rig.StartHID(AModel, AVendorProduct);
      Rig.DoStart(AReader);
      Rig.DoOpenSerial(AEntry);
      Rig.Run(() => { });
    }

    [Fact]
    public void HPR_over_USB_HID_listed_opened_settings_read_tags_downloaded_and_closed() {
      DoOpenHID("hprplus", "0525:A4AC", tReader.ReaderType.HPR, "HPR USB #1");
      Assert.Equal("2.05.03", Rig.Get<SettingsManager_HPRPlus.tSettings>("Settings_HPRPlus").ReaderInformation.VersionStr);
      Rig.Memory("buttonDownloadDownload");
      Assert.Equal(5, Rig.GridRows);
      Rig.Click(Rig.Get<Button>("buttonComOpen"));
      Assert.False(Rig.IsConnected);
    }

    // The IS1001's download comes in low-level frames, which the HID receive loop must decode.
    [Fact]
    public void IS1001_over_USB_HID_tags_downloaded_in_low_level_frames() {
      DoOpenHID("is1001", "25E5:0164", tReader.ReaderType.IS1001, "IS1001 USB #1");
      Assert.Contains(Rig.Messages, x => x.Contains("date/time appears to be incorrect"));
      Rig.Memory("buttonDownloadDownload");
      Assert.Equal(5, Rig.GridRows);
    }
  }
}
