using System;
using System.Linq;
using System.Windows.Forms;
using DeviceMan;
using Xunit;
using static DeviceMan.Tests.tJobsRig;

namespace DeviceMan.Tests
{
  // The device jobs of the IS1001 family and the USB Data Logger run through MainForm as a user runs
  // them, against the reader stand-in (stubs/ReaderSim) on 127.0.0.1 and on a socat pty /dev/ttyUSB<n>.
  public class IS1001JobsTests : IDisposable
  {
    readonly tJobsRig Rig = new tJobsRig();
    bool F_Registered;

    public IS1001JobsTests() {
      // In FormAppProg, Start Programming and then Close once the update's message is answered.
      bool F_Programming = false;
      Rig.OnForm["FormAppProg"] = f => {
        if (!F_Programming) F_Programming = ClickButton(f, "buttonProg");
        else if (Rig.Messages.Any(x => x.StartsWith("Application Update"))) return ClickButton(f, "buttonClose");
        return false;
      };
    }

    public void Dispose() {
      Rig.Dispose();
      // The port name is taken out of the registry again (the program skips an empty one); the key
      // stays, as Mono's registry cannot make a key again in the same process once its tree is deleted.
      if (F_Registered) DoRegisterLoggerPort(null);
    }

    // The USB Data Logger's port is found as Windows lists a USB serial device, by its vendor and
    // product ID in the registry (MainForm.PortLookup.AppSettings.Database.cs
    // ComPortNamesByVIDPID); Mono keeps that registry in files, and the test writes the stand-in's
    // pty there for the time of the test.
    const string LoggerKey = @"SYSTEM\CurrentControlSet\Enum\USB\VID_25E5&PID_0139";
    void DoRegisterLoggerPort(string ATty) {
      using (var AKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(LoggerKey + @"\ReaderSim\Device Parameters"))
        AKey.SetValue("PortName", ATty ?? "");
      F_Registered = ATty != null;
    }

    [Fact]
    public void USB_Data_Logger_newer_firmware_from_the_catalogue_offered_after_the_settings_read_and_programmed() {
      Rig.StartSim("usblogger", true);
      DoRegisterLoggerPort(Rig.Tty);
      Rig.DoServeFirmware(tReader.ReaderType.USBLoggerIS1001);
      Rig.DoStart(tReader.ReaderType.USBLoggerIS1001);
      Assert.True(PumpUntil(() => Rig.Get<Velnoria_FirmwareAutoUpdates>("DeviceManager_FirmwareAutoUpdates")?.Logger_USB.Count == 1, 20000), "no catalogue");
      Rig.DoOpenSerial();
      Assert.True(PumpUntil(() => Rig.Get<SettingsManager_USBLogger.tSettings>("Settings_USBLoggerIS1001_Logger").LoggerInformation.VersionStr == "USB Logger Firmware v.1.3.0", 60000), Rig.Seen);
      Assert.Contains(Rig.Messages, x => x.Contains("Newer USB Data Logger firmware version is available:") && x.Contains("v.1.3.0"));
    }

    [Fact]
    public void USB_Data_Logger_setting_changed_and_read_back_and_the_attached_IS1001_read_clock_set_and_erased() {
      Rig.StartSim("usblogger", true);
      DoRegisterLoggerPort(Rig.Tty);
      // An instance with no Device Parameters key, listed before the stand-in's, does not end the search.
      using (var AKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(LoggerKey))
        for (int i = 0; AKey.GetSubKeyNames()[0].Equals("ReaderSim", StringComparison.OrdinalIgnoreCase); i++) AKey.CreateSubKey("Removed" + i).Dispose();
      Rig.DoStart(tReader.ReaderType.USBLoggerIS1001);
      Rig.DoOpenSerial();
      Assert.True(PumpUntil(() => Rig.Get<SettingsManager_USBLogger.tSettings>("Settings_USBLoggerIS1001_Logger").AllValid));
      // New File Creation Delay: Monthly, chosen in its row, then the settings read again.
      var ARow = All(Rig.Get<Panel>("panelDeviceControlUSBLoggerIS1001USBLogger")).OfType<SettingsManager_Layouts.ParameterComboBox>().First(c => c.Items.Contains("Monthly"));
      ARow.SelectedIndex = 1;
      Pump(500);
      Rig.Call("DeviceManager_USBLoggerIS1001_RefreshSettings");
      Assert.True(PumpUntil(() => Rig.Get<SettingsManager_USBLogger.tSettings>("Settings_USBLoggerIS1001_Logger").NewFileCreationDelay.ParamValueStr == "Monthly"), Rig.Seen);

      // The IS1001 Reader Settings section opens the logger's direct channel and reads the reader.
      Rig.Section(Rig.Get<Panel>("panelDeviceControlUSBLoggerIS1001IS1001Reader"));
      Assert.True(PumpUntil(() => Rig.Get<SettingsManager_IS1001.tSettings>("Settings_USBLoggerIS1001_IS1001").AllValid), Rig.Seen);
      Rig.Call("DeviceManager_USBLoggerIS1001_IS1001Reader_SetDateTimeAsync", tMessageType.MTShort);
      Rig.Call("DeviceManager_USBLoggerIS1001_IS1001Reader_EraseEntireMemory");
      Assert.True(PumpUntil(() => Rig.Messages.Contains("Attached IS1001 Reader Memory Erase: IS1001 reader memory erased.")), Rig.Seen);
      Assert.Contains(Rig.Messages, x => x.StartsWith("IS1001 Reader Date/Time: IS1001 reader date/time set to " + DateTime.Now.ToString("yyyy-MM-dd")));
    }

    [Fact]
    public void IS1001_over_TCP_settings_read_changed_and_read_back_clock_set_tags_downloaded_and_memory_erased() {
      int APort = Rig.StartSim("is1001");
      Rig.DoStart(tReader.ReaderType.IS1001);
      Rig.DoConnectTCP(APort);
      Assert.True(PumpUntil(() => Rig.Get<SettingsManager_IS1001.tSettings>("Settings_IS1001").AllValid), Rig.Seen);
      var S = Rig.Get<SettingsManager_IS1001.tSettings>("Settings_IS1001");
      // the Auto Standby row's two boxes get room beside their titles
      var AVoltages = All(Rig.Get<Panel>("panelDeviceControlIS1001Reader")).OfType<SettingsManager_Layouts.DoubleNumericParameter>().Single();
      Assert.Equal(2, All(AVoltages).OfType<NumericUpDown>().Count(x => x.Width >= 30));
      var ARow = All(Rig.Get<Panel>("panelDeviceControlIS1001Reader")).OfType<SettingsManager_Layouts.ParameterComboBox>().First(c => c.Items.Cast<string>().SequenceEqual(S.TagDisplayFormat.Values));
      int ANew = 1 - (int)S.TagDisplayFormat.ParamValue;
      ARow.SelectedIndex = ANew;
      Pump(500);
      Rig.Call("DeviceManager_IS1001_RefreshSettings");
      Assert.True(PumpUntil(() => Rig.Get<SettingsManager_IS1001.tSettings>("Settings_IS1001").TagDisplayFormat.ParamValue == ANew), Rig.Seen);

      Rig.Call("DeviceManager_IS1001Reader_SetDateTimeAsync", tMessageType.MTShort);
      // Tag Memory Manager's Download and Erase buttons.
      Rig.Call("buttonDownloadDownload_Click", null, EventArgs.Empty);
      Assert.True(PumpUntil(() => Rig.GridRows == 5), Rig.Seen);
      Rig.Call("buttonDownloadErase_Click", null, EventArgs.Empty);
      Assert.True(PumpUntil(() => Rig.Messages.Any(x => x.EndsWith("IS1001 reader memory erased."))), Rig.Seen);
      Assert.Contains(Rig.Messages, x => x.StartsWith("IS1001 Reader Date/Time: IS1001 reader date/time set to " + DateTime.Now.ToString("yyyy-MM-dd")));
    }
  }
}
