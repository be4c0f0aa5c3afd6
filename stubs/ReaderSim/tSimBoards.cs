// ReaderSim: stand-in of the fish Measuring board and of the USB Data Logger board (not the maker's
// firmware). Their commands are those of SettingsManager_MeasuringBoard.cs, SettingsManager_USBLogger.cs
// and MainForm.BioProbeReader.MeasuringBoard.cs, MainForm.USBLoggerIS1001.IS1001Reader.cs: "RFS"
// answers with the full status report that the settings classes read line by line until its end
// marker, and each setting has its own command. Both also answer their bootloader's frames
// (FormAppProg.Code1858.Code1859.cs, FormAppProg.Code1859.Code186x.cs,
// FormAppProg.Code186x.Code1841.cs), so their firmware can be updated; the Measuring board's
// bootloader is also the BioProbe board's. The USB Data Logger passes everything on to the
// IS1001 cabled to it while its direct channel is open.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DeviceMan;

namespace ReaderSim
{
    /// <summary>
    /// The bootloader of the Measuring board (FormAppProg.Code1858.Code1859.cs,
    /// FormAppProg.Code1859.Code186x.cs Code1859Prog: frame code 170, application code 0x1859)
    /// and of the BioProbe board (FormAppProg.Code1857.Code1858.cs,
    /// FormAppProg.Code1858.Code1859.cs Code1858Prog: frame code 0xA9, application code 0x1858).
    /// It takes the frames 0xA5, the frame's length, 0xA4, the code, the serial number (4 bytes),
    /// the command, its data, the CRC-16 over serial and command, CR; it answers 0xA4, length,
    /// the code, its serial, the command and status, the CRC-16 over all of that, CR. The
    /// application header sits at 0x4FC0.
    /// </summary>
    public class tSimBoardBootloader
    {
        /// <summary>
        /// The longest frame: a line of 128 bytes (FormAppProg's Send1858LoadLine/Send1859LoadLine).
        /// </summary>
        public const int MaxFrameLength = 141;

        private const uint AppHeader = 0x4FC0;
        private readonly byte Code;
        private readonly ushort AppCode;
        private readonly uint Serial;
        private readonly string FactoryVersion;
        private readonly byte[] Flash = new byte[0x80000];
        private readonly byte[] Page = new byte[0x200];
        private bool F_Programmed = false;

        /// <summary>
        /// Set while the bootloader runs instead of the application.
        /// </summary>
        public bool F_BootMode { get; private set; } = false;

        public tSimBoardBootloader(byte ACode, ushort AAppCode, uint ASerial, string AFactoryVersion)
        {
            Code = ACode;
            AppCode = AAppCode;
            Serial = ASerial;
            FactoryVersion = AFactoryVersion;
        }

        /// <summary>
        /// The version of the application the board runs: the one it left the factory with, or
        /// the one in the header of the application programmed into it.
        /// </summary>
        public string FirmwareVersion => F_Programmed ?
            (Flash[AppHeader + 0x34] | (Flash[AppHeader + 0x35] << 8)) + "." + (Flash[AppHeader + 0x36] | (Flash[AppHeader + 0x37] << 8)) + "." + (Flash[AppHeader + 0x38] | (Flash[AppHeader + 0x39] << 8)) : FactoryVersion;

        /// <summary>
        /// A low-level frame's code and what follows it up to the CR (tSimReader.DoCollectCommandFrame):
        /// true when it is this bootloader's frame, whose CRC holds.
        /// </summary>
        public bool DoFrame(byte ACode, byte[] AData, Action<byte[]> ASend)
        {
            if ((ACode != Code) || (AData.Length < 7) ||
                (tCRC16.CalcArray(AData, 0, AData.Length - 2) != ((AData[AData.Length - 2] << 8) | AData[AData.Length - 1]))) return false;
            DoBootCommand((uint)((AData[0] << 24) | (AData[1] << 16) | (AData[2] << 8) | AData[3]), AData.Skip(4).Take(AData.Length - 6).ToArray(), ASend);
            return true;
        }

        /// <summary>
        /// 0xF8 asks for the serial number (to 0, to all or to this board; the application hands
        /// over to the bootloader), 0xF9 erases the application, 0xFA loads one 128-byte line of
        /// the 512-byte page, 0xFB writes the page at its address, 0xFF restarts: the application
        /// runs when its header is in place.
        /// </summary>
        private void DoBootCommand(uint ASerial, byte[] ACommand, Action<byte[]> ASend)
        {
            if ((ACommand.Length == 0) || ((ASerial != Serial) && !((ACommand[0] == 0xF8) && ((ASerial == 0) || (ASerial == 0xFFFFFFFF))))) return;
            switch (ACommand[0])
            {
                case 0xF8:
                    F_BootMode = true;
                    SendBootReply(ASend, 0xF8);
                    return;
                case 0xF9:
                    if (!F_BootMode) return;
                    for (int i = 0x4000; i < Flash.Length; i++) Flash[i] = 0xFF;
                    SendBootReply(ASend, 0xF9, 0);
                    return;
                case 0xFA:
                    if (!F_BootMode || (ACommand.Length != 130)) return;
                    Array.Copy(ACommand, 2, Page, (ACommand[1] & 0x03) * 128, 128);
                    SendBootReply(ASend, 0xFA, 0);
                    return;
                case 0xFB:
                    if (!F_BootMode || (ACommand.Length != 4)) return;
                    int AAddress = (ACommand[1] << 16) | (ACommand[2] << 8) | ACommand[3];
                    bool F_Inside = (AAddress >= 0x4000) && ((AAddress & 0x1FF) == 0) && (AAddress + Page.Length <= Flash.Length);
                    if (F_Inside) Array.Copy(Page, 0, Flash, AAddress, Page.Length);
                    SendBootReply(ASend, 0xFB, (byte)(F_Inside ? 0 : 1));
                    return;
                case 0xFF:
                    if (!F_BootMode) return;
                    F_BootMode = false;
                    F_Programmed = (Flash[AppHeader + 0x30] == (byte)AppCode) && (Flash[AppHeader + 0x31] == (byte)(AppCode >> 8));
                    return;
            }
        }

        private void SendBootReply(Action<byte[]> ASend, params byte[] AData)
        {
            var AFrame = new List<byte> { 0xA4, (byte)(AData.Length + 7), Code, (byte)(Serial >> 24), (byte)(Serial >> 16), (byte)(Serial >> 8), (byte)Serial };
            AFrame.AddRange(AData);
            ushort ACRC = tCRC16.CalcArray(AFrame.ToArray(), 0, AFrame.Count);
            AFrame.AddRange(new byte[] { (byte)(ACRC >> 8), (byte)ACRC, 0x0D });
            ASend(AFrame.ToArray());
        }
    }

    /// <summary>
    /// The Measuring board, with its bootloader (tSimBoardBootloader, code 170).
    /// </summary>
    public class tSimMeasuringBoard : tSimReader
    {
        private bool F_ShortOutput = false;
        private DateTime Calibrated = DateTime.MinValue;

        private readonly tSimBoardBootloader Boot = new tSimBoardBootloader(170, 0x1859, 1207, "1.4.7");

        /// <summary>
        /// Bootloader frames are binary and start with 0xA5; the commands are text, which the
        /// bootloader does not take.
        /// </summary>
        public override void OnByte(byte AByte)
        {
            if (DoCollectCommandFrame(AByte, (ACode, AData) => { if (Boot.DoFrame(ACode, AData, Send)) LineBuilder.Clear(); }, tSimBoardBootloader.MaxFrameLength)) return;
            if (!Boot.F_BootMode) base.OnByte(AByte);
        }

        protected override void OnLine(string ALine)
        {
            switch (ALine)
            {
                case "RFS":
                    SendLine("INF: Full Status Report");
                    SendLine("  Model: MB-2 Rev. C");
                    SendLine("  Application Version: " + Boot.FirmwareVersion);
                    SendLine("  Output Format: " + (F_ShortOutput ? "Short" : "Full"));
                    SendLine("  Last Calibration: " + ((Calibrated == DateTime.MinValue) ? "N/A" : Calibrated.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)));
                    SendLine("INF: End Of Full Status Report");
                    return;
                case "ROFF":
                case "ROFS":
                    F_ShortOutput = ALine.Equals("ROFS");
                    SendLine("INF: Output Format: " + (F_ShortOutput ? "Short" : "Full"));
                    return;
                case "CAL":
                    Calibrated = Clock;
                    SendLine("INF: Calibration Complete");
                    return;
            }
            SendLine("ERR: Unknown Command " + ALine);
        }
    }

    /// <summary>
    /// The USB Data Logger's own part: its settings, clock and tag memory. Tags go out as the
    /// "TAG:" lines tTagClass.DoParseDownloadRecord reads (antenna, reader ID, date, time, tag ID,
    /// level, temperature). Its bootloader takes the frames of FormAppProg.Code186x.Code1841.cs
    /// (Code1841Prog): 0xAC, length, command, data, CRC-16; it answers 0xAD frames the same way.
    /// </summary>
    public class tSimUSBLogger : tSimReader
    {
        private int TimeSyncDelay = 24;
        private bool F_MonthlyFiles = false;
        private bool F_TagsToLocalPort = false;

        // The application flash from 0x80000000: the bootloader's 0x2000 bytes, then the
        // application header (code, subcode, version, CRC, size from 0x2030) and code. The logger
        // leaves the factory with version 1.2.3; a checked new application replaces it.
        private const uint FlashStart = 0x80000000, AppHeader = 0x2000;
        private readonly byte[] Flash = new byte[0x40000];
        private bool F_BootMode = false, F_AppChecked = false, F_Programmed = false;
        private readonly List<byte> BootFrame = new List<byte>();

        /// <summary>
        /// The IS1001 cabled to the logger, reached through its direct channel ("cdc", closed by
        /// QUIT); it goes on by itself while the channel is closed, but is heard only while it is
        /// open.
        /// </summary>
        private readonly tSimIS1001 AttachedReader = new tSimIS1001(tSimIS1001.tModel.IS1001);

        public tSimUSBLogger() { DoSeedTags(); }

        public override void OnTick()
        {
            AttachedReader.Output = F_DirectChannelOpen ? Output : null;
            AttachedReader.OnTick();
        }

        protected override void OnDirectByte(byte AByte)
        {
            AttachedReader.Output = Output;
            AttachedReader.OnByte(AByte);
        }

        private int FlashWord(int AAddress) => (Flash[AAddress] << 8) | Flash[AAddress + 1];

        private string FirmwareVersion => F_Programmed ?
            FlashWord((int)AppHeader + 0x34) + "." + FlashWord((int)AppHeader + 0x36) + "." + FlashWord((int)AppHeader + 0x38) : "1.2.3";

        public override void OnByte(byte AByte)
        {
            if (DoDirectChannelByte(AByte)) return;
            // Bootloader frames are binary and start with 0xAC; the commands are text.
            if ((BootFrame.Count == 0) && (AByte != 0xAC))
            {
                if (!F_BootMode) base.OnByte(AByte);
                return;
            }
            BootFrame.Add(AByte);
            if ((BootFrame.Count == 2) && ((AByte == 0) || (AByte > 80))) BootFrame.Clear();
            else if ((BootFrame.Count > 2) && (BootFrame.Count == BootFrame[1] + 4))
            {
                byte[] AFrame = BootFrame.ToArray();
                BootFrame.Clear();
                if (tCRC16.CalcArray(AFrame, 0, AFrame.Length - 2) == ((AFrame[AFrame.Length - 2] << 8) | AFrame[AFrame.Length - 1])) DoBootCommand(AFrame);
            }
        }

        /// <summary>
        /// 0x02 connect (the application hands over to the bootloader), 0x03 write 64 bytes at an
        /// address, 0x04 check the application's size and CRC-16 (from after its header), 0x01
        /// reset: the checked application then runs.
        /// </summary>
        private void DoBootCommand(byte[] AFrame)
        {
            byte ACommand = AFrame[2];
            uint AValue = (AFrame.Length >= 9) ? (uint)((AFrame[3] << 24) | (AFrame[4] << 16) | (AFrame[5] << 8) | AFrame[6]) : 0;
            switch (ACommand)
            {
                case 0x02:
                    F_BootMode = true;
                    F_AppChecked = false;
                    SendBootReply(0x02);
                    return;
                case 0x03:
                    if (!F_BootMode || (AFrame.Length != 73)) return;
                    bool F_Inside = (AValue >= FlashStart) && (AValue - FlashStart + 64 <= Flash.Length);
                    if (F_Inside) Array.Copy(AFrame, 7, Flash, AValue - FlashStart, 64);
                    SendBootReply(0x03, (byte)(F_Inside ? 0x00 : 0x01));
                    return;
                case 0x04:
                    if (!F_BootMode || (AFrame.Length != 11)) return;
                    ushort ACRC = ((AValue > AppHeader + 0x40) && (AValue <= Flash.Length)) ? tCRC16.CalcArray(Flash, (int)AppHeader + 0x40, (int)AValue - (int)AppHeader - 0x40) : (ushort)0;
                    F_AppChecked = (AValue > AppHeader + 0x40) && (ACRC == ((AFrame[7] << 8) | AFrame[8]));
                    SendBootReply(0x04, (byte)(F_AppChecked ? 0x00 : 0x01));
                    return;
                case 0x01:
                    if (!F_BootMode) return;
                    F_BootMode = false;
                    if (F_AppChecked) F_Programmed = true;
                    SendLine("LOGGER: USB Data Logger Firmware Version " + FirmwareVersion);
                    return;
            }
        }

        private void SendBootReply(params byte[] APayload)
        {
            var AFrame = new List<byte> { 0xAD, (byte)APayload.Length };
            AFrame.AddRange(APayload);
            ushort ACRC = tCRC16.CalcArray(AFrame.ToArray(), 0, AFrame.Count);
            AFrame.Add((byte)(ACRC >> 8));
            AFrame.Add((byte)ACRC);
            Send(AFrame.ToArray());
        }

        protected override void OnLine(string ALine)
        {
            switch (ALine)
            {
                case "RFS":
                    SendLine("LOGGER: Full Status Report");
                    SendLine("  Logger Firmware Version: " + FirmwareVersion);
                    SendLine("  Logger Date/Time: " + DateStr(Clock, 2) + " " + TimeStr(Clock));
                    SendLine("  Dual-Reader Time Sync Delay: " + TimeSyncDelay.ToString(CultureInfo.InvariantCulture) + ((TimeSyncDelay == 1) ? " Hr" : " Hrs"));
                    SendLine("  New File Creation Delay: " + (F_MonthlyFiles ? "Monthly" : "Daily"));
                    SendLine("  Tag Comm. To Serial Port: " + (F_TagsToLocalPort ? "Enabled" : "Disabled"));
                    SendLine("  Stored Tags: " + Tags.Count.ToString(CultureInfo.InvariantCulture));
                    SendLine("LOGGER: End Of Full Status Report");
                    return;
                case "RFV":
                    SendLine("LOGGER: Firmware Version: " + FirmwareVersion);
                    return;
                case "RDT":
                    SendLine("LOGGER: Date/Time: " + DateStr(Clock, 2) + " " + TimeStr(Clock));
                    return;
                case "FCDD":
                case "FCDM":
                    F_MonthlyFiles = ALine.Equals("FCDM");
                    SendLine("LOGGER: New File Creation Delay: " + (F_MonthlyFiles ? "Monthly" : "Daily"));
                    return;
                case "CTL0":
                case "CTL1":
                    F_TagsToLocalPort = ALine.Equals("CTL1");
                    SendLine("LOGGER: Tag Comm. To Serial Port: " + (F_TagsToLocalPort ? "Enabled" : "Disabled"));
                    return;
                case "MED":
                case "MTD":
                    foreach (tSimTag ATag in Tags.OrderBy(x => x.ScanDateTime))
                        SendLine("TAG: " + ATag.AntennaID.ToString("D3") + " 001 " + DateStr(ATag.ScanDateTime, 2) + " " + TimeStr(ATag.ScanDateTime) + " " + ATag.TagIDStr(false) + " " +
                            ATag.SignalLevel.ToString(CultureInfo.InvariantCulture) + " mV" + (double.IsNaN(ATag.Temperature) ? "" : " " + F1(ATag.Temperature) + " C"));
                    SendLine("LOGGER: Download Complete");
                    return;
                case "MSD":
                    SendLine("LOGGER: Download Complete");
                    return;
                case "cdc":
                    DoOpenDirectChannel();
                    return;
            }
            if (ALine.StartsWith("DTS") && int.TryParse(ALine.Substring(3), NumberStyles.None, CultureInfo.InvariantCulture, out int ADelay) && (ADelay >= 1) && (ADelay <= 24))
            {
                TimeSyncDelay = ADelay;
                SendLine("LOGGER: Dual-Reader Time Sync Delay: " + ADelay.ToString(CultureInfo.InvariantCulture) + ((ADelay == 1) ? " Hr" : " Hrs"));
                return;
            }
            SendLine("LOGGER: Unknown Command " + ALine);
        }
    }
}
