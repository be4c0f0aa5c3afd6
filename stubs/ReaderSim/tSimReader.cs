// ReaderSim: a plain stand-in of a reader at the other end of DeviceMan's link; not the maker's
// firmware. This file holds what every simulated reader keeps: its clock, its tag memory and the
// link it answers on. The commands and replies of each family are in the tSim<family>.cs files,
// taken from the program's own SettingsManager_*.cs classes and MainForm's download and erase
// parsers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using DeviceMan;

namespace ReaderSim
{
    /// <summary>
    /// One tag in a reader's memory: the ISO 11784 ID (national ID in bits 0-37, country code in
    /// bits 38-47, as tTagClass keeps it) and what the reader stored with it.
    /// </summary>
    public class tSimTag
    {
        public ulong TagID;
        public DateTime ScanDateTime;
        public double Temperature = double.NaN;
        public bool F_GPSPresent = false;
        public decimal Latitude;
        public decimal Longitude;
        public int FileNumber = 1;
        public byte AntennaID = 1;
        public ushort SignalLevel = 0;

        public ulong CountryCode => (TagID >> 38) & 0x3FF;
        public ulong NationalID => TagID & 0x3FFFFFFFFFUL;

        public static ulong MakeTagID(ulong ACountryCode, ulong ANationalID) => (ACountryCode << 38) | ANationalID;

        /// <summary>
        /// "982 000123456789" in decimal, "3D6 00075BCD15" in hex, as the readers show tag IDs.
        /// </summary>
        public string TagIDStr(bool F_Hex) => F_Hex ? CountryCode.ToString("X3") + " " + NationalID.ToString("X10") : CountryCode.ToString("D3") + " " + NationalID.ToString("D12");
    }

    public abstract class tSimReader
    {
        /// <summary>
        /// Where the replies go: the link the last command came in on.
        /// </summary>
        public Action<byte[]> Output;

        /// <summary>
        /// The reader's clock runs beside the computer's, off by ClockOffset until it is set.
        /// </summary>
        public TimeSpan ClockOffset = TimeSpan.FromSeconds(-197);
        public DateTime Clock => DateTime.Now + ClockOffset;
        public readonly DateTime PoweredOn = DateTime.Now;

        public List<tSimTag> Tags = new List<tSimTag>();

        protected StringBuilder LineBuilder = new StringBuilder();

        public static readonly string[] Models = { "hprplus", "hprlite", "gprplus", "bpr3001", "rs601", "pocket", "measuringboard", "usblogger", "bleasr650", "blerm310", "is1001", "is1001mux", "is1001mc", "bleis1001", "blealeis", "bioprobe" };

        public static tSimReader Create(string AModel)
        {
            switch (AModel.ToLowerInvariant())
            {
                case "hprplus": return new tSimHPR(tSimHPR.tModel.HPRPlus);
                case "hprlite": return new tSimHPR(tSimHPR.tModel.HPRLite);
                case "gprplus": return new tSimHPR(tSimHPR.tModel.GPRPlus);
                case "bpr3001": return new tSimBPR3001();
                case "rs601": return new tSimRS601();
                case "pocket": return new tSimPocket();
                case "measuringboard": return new tSimMeasuringBoard();
                case "usblogger": return new tSimUSBLogger();
                case "bleasr650": return new tSimBLEASR650();
                case "blerm310": return new tSimBLERM310();
                case "is1001": return new tSimIS1001(tSimIS1001.tModel.IS1001);
                case "is1001mux": return new tSimIS1001(tSimIS1001.tModel.IS1001MUX);
                case "is1001mc": return new tSimIS1001MC();
                case "bleis1001": return new tSimBLEIS1001();
                case "blealeis": return new tSimBLEALEIS();
                case "bioprobe": return new tSimBioProbe();
                default: return null;
            }
        }

        /// <summary>
        /// A few tags scanned over the last days: one with a temperature, one with a position and
        /// one test tag (country code 999), spread over two files and two antennas.
        /// </summary>
        protected void DoSeedTags()
        {
            DateTime ANow = Clock;
            Tags.Add(new tSimTag { TagID = tSimTag.MakeTagID(982, 123456789), ScanDateTime = ANow.AddDays(-2).AddMinutes(-17), SignalLevel = 3200 });
            Tags.Add(new tSimTag { TagID = tSimTag.MakeTagID(982, 123456790), ScanDateTime = ANow.AddDays(-2).AddMinutes(-15), Temperature = 38.5, SignalLevel = 2900 });
            Tags.Add(new tSimTag { TagID = tSimTag.MakeTagID(276, 98765), ScanDateTime = ANow.AddDays(-1).AddHours(-3), F_GPSPresent = true, Latitude = 45.123456M, Longitude = -75.654321M, AntennaID = 2, SignalLevel = 1800 });
            Tags.Add(new tSimTag { TagID = tSimTag.MakeTagID(999, 12345), ScanDateTime = ANow.AddHours(-5), FileNumber = 2, AntennaID = 2, SignalLevel = 4100 });
            Tags.Add(new tSimTag { TagID = tSimTag.MakeTagID(982, 555000111), ScanDateTime = ANow.AddMinutes(-42), FileNumber = 2, SignalLevel = 2500 });
        }

        /// <summary>
        /// The date in the order of tAppSettings.tDateFormat: 0 MM/DD/YYYY, 1 DD/MM/YYYY, 2 ISO.
        /// </summary>
        protected static string DateStr(DateTime ADateTime, int ADateFormat)
        {
            switch (ADateFormat)
            {
                case 1: return ADateTime.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                case 2: return ADateTime.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                default: return ADateTime.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
            }
        }

        protected static string TimeStr(DateTime ADateTime) => ADateTime.ToString("HH:mm:ss", CultureInfo.InvariantCulture);

        /// <summary>
        /// The clock as the BLE Data Logger and the IS1001 family report it: "  Date: 2024-03-05"
        /// and "  Time: 14:05:09".
        /// </summary>
        protected void DoReportDateLines()
        {
            SendLine("  Date: " + DateStr(Clock, 2));
            SendLine("  Time: " + TimeStr(Clock));
        }

        protected static string F1(double AValue) => AValue.ToString("0.0", CultureInfo.InvariantCulture);

        protected void Send(byte[] ABytes) => Output?.Invoke(ABytes);

        protected void SendText(string AText) => Send(Encoding.ASCII.GetBytes(AText));

        protected void SendLine(string ALine) => SendText(ALine + "\r\n");

        private readonly List<byte> CommandFrame = new List<byte>();

        /// <summary>
        /// The Velnoria low-level command frames (SettingsManager_IS1001.CreateCommandFrame): 0xA5,
        /// the length of the whole frame, 0xA4, the code, its data, CR. True when the byte belongs
        /// to one; a whole frame (of at most AMaxLength bytes) goes to OnCommand with its code and data.
        /// </summary>
        protected bool DoCollectCommandFrame(byte AByte, Action<byte, byte[]> OnCommand, int AMaxLength = 64)
        {
            if ((CommandFrame.Count == 0) && (AByte != 0xA5)) return false;
            CommandFrame.Add(AByte);
            if ((CommandFrame.Count == 2) && ((AByte < 5) || (AByte > AMaxLength))) CommandFrame.Clear();
            else if ((CommandFrame.Count > 2) && (CommandFrame.Count == CommandFrame[1]))
            {
                byte[] AFrame = CommandFrame.ToArray();
                CommandFrame.Clear();
                if ((AFrame[2] == 0xA4) && (AFrame[AFrame.Length - 1] == 0x0D)) OnCommand(AFrame[3], AFrame.Skip(4).Take(AFrame.Length - 5).ToArray());
            }
            return true;
        }

        /// <summary>
        /// A reply in the low-level frames tCommProtocolClass decodes: 0xA4, the payload's length
        /// + 2, the payload, the CRC-16 from 0 over all of that (high byte first), CR; a payload
        /// too long for that goes in the long form 7F F2 A4 E1, its 16-bit length, the payload and
        /// the CRC-16.
        /// </summary>
        protected void SendLowLevelFrame(byte[] APayload)
        {
            bool F_Long = APayload.Length > 253;
            var AFrame = F_Long ? new List<byte> { 0x7F, 0xF2, 0xA4, 0xE1, (byte)(APayload.Length >> 8), (byte)APayload.Length } : new List<byte> { 0xA4, (byte)(APayload.Length + 2) };
            AFrame.AddRange(APayload);
            ushort ACRC = tCRC16.CalcArray(AFrame.ToArray(), 0, AFrame.Count);
            AFrame.Add((byte)(ACRC >> 8));
            AFrame.Add((byte)ACRC);
            if (!F_Long) AFrame.Add(0x0D);
            Send(AFrame.ToArray());
        }

        protected const byte TagsBatchRequestCode = 0x71, TagRecordCode = 0x71, TagsBatchEndCode = 0x72;

        /// <summary>
        /// The framed tag download of the BLE Data Logger and the IS1001 family (the 0x71 command
        /// with the first record's position, 4 bytes, and the count, 2 bytes, high byte first):
        /// from that position, at most that many record frames, then the batch end frame with the
        /// number sent. A record is the code, the record number (from 1, high byte first), the tag
        /// ID (6 bytes, least significant first), the scan date and time (year - 2000, month, day,
        /// hour, minute, second), the temperature in tenths of a degree (signed, high byte first,
        /// 0 without one), the reader ID and the antenna ID.
        /// </summary>
        protected void DoSendTagsBatch(byte[] AData, byte AReaderID)
        {
            if (AData.Length != 6) return;
            long AFirst = ((long)AData[0] << 24) | ((long)AData[1] << 16) | ((long)AData[2] << 8) | AData[3];
            int ACount = (AData[4] << 8) | AData[5];
            int ASent = 0;
            for (long i = AFirst; (i < Tags.Count) && (ASent < ACount); i++, ASent++)
            {
                tSimTag ATag = Tags[(int)i];
                uint ANumber = (uint)i + 1;
                var ARecord = new List<byte> { TagRecordCode, (byte)(ANumber >> 24), (byte)(ANumber >> 16), (byte)(ANumber >> 8), (byte)ANumber };
                for (int k = 0; k < 6; k++) ARecord.Add((byte)(ATag.TagID >> (8 * k)));
                DateTime T = ATag.ScanDateTime;
                ARecord.AddRange(new[] { (byte)(T.Year - 2000), (byte)T.Month, (byte)T.Day, (byte)T.Hour, (byte)T.Minute, (byte)T.Second });
                short ATemperature = double.IsNaN(ATag.Temperature) ? (short)0 : (short)Math.Round(ATag.Temperature * 10);
                ARecord.AddRange(new[] { (byte)(ATemperature >> 8), (byte)ATemperature, AReaderID, ATag.AntennaID });
                SendLowLevelFrame(ARecord.ToArray());
            }
            SendLowLevelFrame(new byte[] { TagsBatchEndCode, (byte)(ASent >> 8), (byte)ASent });
        }

        private static readonly byte[] QUIT = { 0x11, 0x15, 0x09, 0x14 };
        private int QuitMatched = 0;

        /// <summary>
        /// Set while a data logger's direct channel to the reader cabled to it is open ("cdc"):
        /// the logger then passes every byte on to the reader until the QUIT bytes 11 15 09 14
        /// (MainForm.SendReceive.Export.cs DoSendQUIT) close it.
        /// </summary>
        protected bool F_DirectChannelOpen = false;

        protected void DoOpenDirectChannel()
        {
            F_DirectChannelOpen = true;
            QuitMatched = 0;
            LineBuilder.Clear();
            SendLine("Direct Communication Channel To Reader Opened");
            OnDirectChannelOpened();
        }

        /// <summary>
        /// While the direct channel is open: the byte goes on to the reader (OnDirectByte), or it
        /// ends the QUIT sequence and closes the channel, wherever the sequence comes. False when
        /// the channel is closed.
        /// </summary>
        protected bool DoDirectChannelByte(byte AByte)
        {
            if (!F_DirectChannelOpen) return false;
            QuitMatched = (AByte == QUIT[QuitMatched]) ? QuitMatched + 1 : ((AByte == QUIT[0]) ? 1 : 0);
            if (QuitMatched < QUIT.Length)
            {
                OnDirectByte(AByte);
                return true;
            }
            QuitMatched = 0;
            F_DirectChannelOpen = false;
            LineBuilder.Clear();
            SendLine("Direct Communication Channel To Reader Closed");
            return true;
        }

        /// <summary>
        /// A byte for the reader behind the logger's direct channel.
        /// </summary>
        protected virtual void OnDirectByte(byte AByte) { }

        protected virtual void OnDirectChannelOpened() { }

        /// <summary>
        /// Called once for each link that opens; a logger's direct channel starts closed.
        /// </summary>
        public virtual void OnConnected() { LineBuilder.Clear(); CommandFrame.Clear(); F_DirectChannelOpen = false; }

        /// <summary>
        /// Called every 100 ms, for what the reader does on its own (progress, live data).
        /// </summary>
        public virtual void OnTick() { }

        /// <summary>
        /// The text readers take commands a line at a time, ended by CR or LF; empty lines are
        /// ignored.
        /// </summary>
        public virtual void OnByte(byte AByte)
        {
            if ((AByte == 13) || (AByte == 10))
            {
                string ALine = LineBuilder.ToString().Trim();
                LineBuilder.Clear();
                if (ALine.Length > 0) OnLine(ALine);
            }
            else if ((AByte >= 32) && (AByte < 127)) LineBuilder.Append((char)AByte);
        }

        protected virtual void OnLine(string ALine) { }
    }
}
