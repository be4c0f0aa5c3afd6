// ReaderSim: stand-in of the IS1001 and IS1001-MUX readers (not the maker's firmware). Their
// commands are those of SettingsManager_IS1001.cs, SettingsManager_IS1001MUX.cs and
// MainForm.IS1001.cs, MainForm.Init.IS1001MUX.cs, MainForm.Download.cs,
// MainForm.Erase.DownloadColumns.Bluetooth.cs: "RFS" gives the full status report
// ("  <Label>: <value>" lines up to "READER: End Of Full Status Report"), each setting has a
// command ("RID12", "TDF1", "SL05", "RSV18,22", "RPS07,03", and the MUX's "ASQ1236", "S3L05",
// "SAL05" ...), "SDT<yyyy-MM-dd,HH:mm:ss>" sets the clock and "RDT" reports it, "RFV", "RNS" and
// "RDD" report, "FDP" restores the defaults, "MFE" (the tag memory) and "MEE" (the entire
// memory) erase after "Y", "MED"/"MTD"/"MSD" list the memory as "TAG:" lines, "AFT" full-tunes
// the IS1001's antenna and "AFTA"/"AFT<n>" the MUX's, and the low-level command frames 0x71 (the
// tag download, as the BLE Data Logger's) and 0x70 (the 113-byte diagnostics report) are
// answered in low-level frames; the bootloader takes a new application. The IS1001 is also the
// reader behind the USB Data Logger's and the BLE IS1001 logger's direct channel (tSimUSBLogger,
// tSimBLEIS1001).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DeviceMan;

namespace ReaderSim
{
    public class tSimIS1001 : tSimStatusReader
    {
        public enum tModel { IS1001, IS1001MUX }

        private const byte CommandLiveDiags = 0x70, LiveDiagsReport = 0x63;
        private const int MemorySize = 100000;

        private readonly tModel Model;
        private bool F_MUX => Model == tModel.IS1001MUX;
        private int AntennasCount => F_MUX ? 6 : 1;

        // Settings that do not fit one command and one line: the auto standby voltages (RSV) and
        // the standby period (RPS), and the MUX's antennas sequence (ASQ).
        private int VoltageLow = 18, VoltageHigh = 20, StandbyStart = 0, StandbyDuration = 0;
        private string Sequence = "1234";

        /// <summary>
        /// Each antenna's settings, by the letter of its command.
        /// </summary>
        private readonly Dictionary<char, tItem>[] Antennas;

        /// <summary>
        /// Antennas 1 to 4 of the MUX are cabled (the IS1001's one antenna is); each antenna is in
        /// tune at a capacitor setting of its own.
        /// </summary>
        private bool AntennaConnected(int AIndex) => AIndex < (F_MUX ? 4 : 1);
        private static int IdealCaps(int AIndex) => 31 + 7 * AIndex;
        private readonly int[] FullTuneTicks = new int[6];

        /// <summary>
        /// The tags read since the reader was powered on, which the diagnostics count.
        /// </summary>
        private readonly uint FDXBDetections;

        /// <summary>
        /// The application firmware and its bootloader (FormAppProg.Code1820.Code1830.cs,
        /// FormAppProg.Code1830.cs, Code1830Prog): the low-level command 0x90 (the MUX's 0x92)
        /// hands over to the bootloader, which takes 0xA5 frames (connect 2B 92, the MUX's 2B 96;
        /// erase 7C 14; 128 bytes at an address 63 2E with their CRC-16; exit E7 F8) and answers
        /// each with 'Z', the length, the reply and CR. On exit the application written runs when
        /// its header's CRC-16 holds (over 0..0xFBF and 0x3000 to its size, as tSimFirmware
        /// writes it), with the version there.
        /// </summary>
        private string FirmwareVersion;
        private readonly byte[] Flash = new byte[0x20000];
        private bool F_BootMode = false, F_FlashErased = false;
        private readonly List<byte> BootFrame = new List<byte>();

        protected override string MessagePrefix => "READER: ";

        public tSimIS1001(tModel AModel)
        {
            Model = AModel;
            FirmwareVersion = F_MUX ? "1.4.2" : "1.8.4";
            Items.AddRange(new[] {
                Number("RID", "Reader ID:", 0, 255, 1),
                Toggle("RBP", "Reader Beeper:", true),
                Choice("TDF", "Tag Display Format:", 1, "HEX", "DEC"),
                Choice("OPM", "Operation Mode:", 1, "Standby", "Scan"),
                Number("RIT", "Idling Time:", 0, 60, 0, "Min"),
                Number("RND", "Noise Reports Delay:", 0, 1440, 0, "Min"),
                Number("RSD", "Status Reports Delay:", 0, 1440, 0, "Min"),
                Toggle("MST", "Store Tags To Memory:", true),
                Toggle("MSV", "Store VTT Results To Memory:", false),
                Toggle("MSS", "Store Status Reports To Memory:", false),
                Choice("DCT", "Detection Counter:", 0, "1", "2", "3", "4", "5"),
                Toggle("HDX", "HDX Detection:", true),
                Toggle("FTD", "Fastag Detection:", false),
                Toggle("BTD", "BioTherm Detection:", true),
                Toggle("TSD", "Tag Signal Detection:", false),
                Number("FST", "FDX-B Scan Time:", 10, 999, 50, "ms"),
                Number("FMT", "FDX-B Min. Scan Time:", 10, 999, 10, "ms"),
                Number("VTD", "VTT Delay:", 0, 999, 0, "Sec"),
                Choice("VTT", "VTT:", 0, "Disabled", "Manual", "Automatic"),
                Toggle("CTL", "Tag Comm. To Local Port:", true),
                Toggle("CAL", "Alarm Comm. To Local Port:", false),
                Toggle("CML", "Message Comm. To Local Port:", false),
                Choice("CTR", "Transfer Rate:", 4, "9600", "19200", "38400", "57600", "115200") });
            if (!F_MUX)
                Items.AddRange(new[] {
                    Choice("SYM", "Sync Mode:", 0, "Standalone", "Master", "Sec. Master", "Slave"),
                    Coded("RNM", "Network Mode:", 1, new[] { "N", "S" }, "MTS Node", "Standalone") });
            else Items.Add(Toggle("RDL", "Reader Initiation Delay:", false));
            // The MUX's antennas have "S<n><letter>" commands and "Antenna <n> ..." lines, the
            // IS1001's one antenna "S<letter>" and lines without its number, and no VTT level.
            Antennas = Enumerable.Range(0, AntennasCount).Select(i =>
            {
                string APrefix = "S" + (F_MUX ? (i + 1).ToString(CultureInfo.InvariantCulture) : ""), ALabel = F_MUX ? AntennaStr(i) + " " : "";
                var AAntenna = new Dictionary<char, tItem> {
                    { 'L', Number(APrefix + "L", ALabel + "Exciter Level:", 1, 10, 5) },
                    { 'A', Toggle(APrefix + "A", ALabel + "Dynamic Tuning:", true) },
                    { 'B', Number(APrefix + "B", ALabel + "Tuning Capacitors:", 0, 99, IdealCaps(i) + 3) },
                    { 'P', Number(APrefix + "P", ALabel + "Target Phase:", 0, 999, 390) },
                    { 'D', Number(APrefix + "D", ALabel + "Deviation:", 0, 999, 10) },
                    { 'M', Choice(APrefix + "M", ALabel + "Unique Mode:", 1, "Disabled", "Unique", "Unique With Delay") },
                    { 'U', Number(APrefix + "U", ALabel + "Unique Delay:", 0, 999, 60, "Sec") } };
                if (F_MUX) AAntenna.Add('T', Number(APrefix + "T", ALabel + "VTT Level:", 0, 255, 128));
                Items.AddRange(AAntenna.Values);
                return AAntenna;
            }).ToArray();
            DoResetItems();
            DoSeedTags();
            FDXBDetections = (uint)Tags.Count;
        }

        /// <summary>
        /// The reader ID it stores with its tags, which a logger it is cabled to stores too.
        /// </summary>
        public byte ReaderID => (byte)Item("RID").Value;

        private bool InSequence(int AIndex) => !F_MUX || Sequence.Contains((char)('1' + AIndex));

        private string AntennaStr(int AIndex) => F_MUX ? "Antenna " + (AIndex + 1).ToString(CultureInfo.InvariantCulture) : "Antenna";

        private int Antenna(int AIndex, char ALetter) => Antennas[AIndex][ALetter].Value;

        /// <summary>
        /// The phase the antenna shows: its target phase when its capacitors are in tune, 6 a
        /// capacitor step away from it; an antenna not cabled shows none.
        /// </summary>
        private int Phase(int AIndex) => AntennaConnected(AIndex) ? Antenna(AIndex, 'P') + 6 * (Antenna(AIndex, 'B') - IdealCaps(AIndex)) : 0;

        private int TicksToReport = 10;

        /// <summary>
        /// The IS1001 sends its diagnostics report by itself every second (its live diagnostics
        /// send no request, SettingsManager_IS1001.StartLiveDiagsAsync); the MUX's is asked for.
        /// </summary>
        public override void OnTick()
        {
            if (F_BootMode) return;
            if (!F_MUX && (--TicksToReport <= 0))
            {
                TicksToReport = 10;
                SendLowLevelFrame(DoLiveDiagsReport());
            }
            DoEraseTick();
            for (int i = 0; i < AntennasCount; i++)
            {
                // A full tune takes a second and leaves the capacitors in tune.
                if (FullTuneTicks[i] > 0)
                {
                    if (--FullTuneTicks[i] > 0) continue;
                    if (AntennaConnected(i)) Antennas[i]['B'].Value = IdealCaps(i);
                    SendLine("READER: " + AntennaStr(i) + (AntennaConnected(i) ? " Full Tune Complete" : " Full Tune Failed: No Antenna"));
                    continue;
                }
                // While scanning, dynamic tuning moves the capacitors a step a tick toward the
                // target phase until it is within the deviation.
                int ARelative = Antenna(i, 'P') - Phase(i);
                if ((Item("OPM").Value == 1) && InSequence(i) && AntennaConnected(i) && (Antenna(i, 'A') == 1) && (Math.Abs(ARelative) > Antenna(i, 'D')))
                    Antennas[i]['B'].Value += (ARelative > 0) ? 1 : -1;
            }
        }

        public override void OnByte(byte AByte)
        {
            if (F_BootMode)
            {
                if ((BootFrame.Count == 0) && (AByte != 0xA5)) return;
                BootFrame.Add(AByte);
                if ((BootFrame.Count == 2) && (AByte < 5)) BootFrame.Clear();
                else if ((BootFrame.Count > 2) && (BootFrame.Count == BootFrame[1]))
                {
                    byte[] AFrame = BootFrame.ToArray();
                    BootFrame.Clear();
                    if (AFrame[AFrame.Length - 1] == 0x0D) DoBootCommand(AFrame);
                }
                return;
            }
            if (DoCollectCommandFrame(AByte, DoCommandFrame)) return;
            base.OnByte(AByte);
        }

        private void SendBootReply(params byte[] AReply)
        {
            var AFrame = new List<byte> { (byte)'Z', (byte)(AReply.Length + 3) };
            AFrame.AddRange(AReply);
            AFrame.Add(0x0D);
            Send(AFrame.ToArray());
        }

        private int FlashWord(int AAddress) => (Flash[AAddress] << 8) | Flash[AAddress + 1];

        private void DoBootCommand(byte[] AFrame)
        {
            int ACommand = (AFrame[2] << 8) | AFrame[3];
            if (ACommand == (F_MUX ? 0x2B96 : 0x2B92)) SendBootReply(21, 244);
            else if (ACommand == 0x7C14)
            {
                for (int i = 0; i < Flash.Length; i++) Flash[i] = 0xFF;
                F_FlashErased = true;
                SendBootReply((byte)'N', 250);
            }
            else if ((ACommand == 0x632E) && (AFrame.Length == 139))
            {
                int AAddress = (AFrame[4] << 24) | (AFrame[5] << 16) | (AFrame[6] << 8) | AFrame[7];
                if (tCRC16.CalcArray(AFrame, 4, 132) != ((AFrame[136] << 8) | AFrame[137])) SendBootReply((byte)'%', 0x01);
                else if (!F_FlashErased) SendBootReply((byte)'$', 34);
                else if ((AAddress < 0) || (AAddress + 128 > Flash.Length)) SendBootReply((byte)'$', 50);
                else
                {
                    Array.Copy(AFrame, 8, Flash, AAddress, 128);
                    SendBootReply((byte)'$', 18, AFrame[4], AFrame[5], AFrame[6], AFrame[7]);
                }
            }
            else if (ACommand == 0xE7F8)
            {
                SendBootReply(231, 249);
                F_BootMode = false;
                F_FlashErased = false;
                int ASize = (FlashWord(0xFFC) << 16) | FlashWord(0xFFE);
                if ((FlashWord(0xFF0) != (F_MUX ? 0x1833 : 0x1830)) || (ASize <= 0x3000) || (ASize > Flash.Length)) return;
                byte[] ACovered = Flash.Take(0xFC0).Concat(Flash.Skip(0x3000).Take(ASize - 0x3000)).ToArray();
                if (tCRC16.CalcArray(ACovered, 0, ACovered.Length) == FlashWord(0xFFA))
                    FirmwareVersion = FlashWord(0xFF4) + "." + FlashWord(0xFF6) + "." + FlashWord(0xFF8);
            }
        }

        protected override string EraseMemoryName(string ACommand) => (ACommand == "MFE") ? "Tag Memory" : "Entire Memory";

        protected override void OnLine(string ALine)
        {
            // The reader takes its commands in either case ("rnms").
            ALine = ALine.ToUpperInvariant();
            switch (ALine)
            {
                case "RFS":
                    SendLine("READER: Full Status Report");
                    DoReportVersions();
                    DoReportDateLines();
                    DoReportItems();
                    SendLine("  Auto Standby Activation Voltage: " + VoltageLow.ToString(CultureInfo.InvariantCulture) + " V");
                    SendLine("  Auto Standby Deactivation Voltage: " + VoltageHigh.ToString(CultureInfo.InvariantCulture) + " V");
                    SendLine("  Standby Start Time: " + StandbyStart.ToString("D2") + ":00");
                    SendLine("  Standby Duration: " + StandbyDuration.ToString("D2") + ":00");
                    if (F_MUX)
                    {
                        SendLine("  Antennas Sequence: " + Sequence);
                        for (int i = 0; i < AntennasCount; i++) SendLine("  " + AntennaStr(i) + " In Sequence: " + (InSequence(i) ? "Yes" : "No"));
                    }
                    SendLine("  Stored Tags: " + Tags.Count.ToString(CultureInfo.InvariantCulture));
                    SendLine("READER: End Of Full Status Report");
                    return;
                case "RFV":
                    DoReportVersions();
                    return;
                case "RDT":
                    DoReportDateLines();
                    return;
                case "RNS":
                    {
                        // The noise the antennas hear wanders slowly around its floor.
                        SendLine("READER: Noise Status Report");
                        for (int i = 0; i < AntennasCount; i++)
                            SendLine("  " + AntennaStr(i) + " Noise: " + (AntennaConnected(i) ? NoiseLevel(i) : 0).ToString(CultureInfo.InvariantCulture) + " mV");
                        return;
                    }
                case "RDD":
                    SendLine("READER: Diagnostic Data Report");
                    SendLine("  Input Voltage: " + F1(InputVoltage / 10.0) + " V");
                    SendLine("  Temperature: " + F1(Temperature / 10.0) + " C");
                    for (int i = 0; i < AntennasCount; i++)
                        SendLine("  " + AntennaStr(i) + " Phase: " + Phase(i).ToString(CultureInfo.InvariantCulture) + ", Tuning Capacitors: " + Antenna(i, 'B').ToString(CultureInfo.InvariantCulture) + ", Status: " + TuningStatusStr(i));
                    return;
                case "FDP":
                    DoResetItems();
                    VoltageLow = 18; VoltageHigh = 20; StandbyStart = 0; StandbyDuration = 0; Sequence = "1234";
                    SendLine("READER: Factory Default Parameters Restored");
                    return;
                case "MFE":
                case "MEE":
                    DoAskErase(ALine);
                    return;
                case "MED":
                case "MTD":
                    foreach (tSimTag ATag in Tags)
                        SendLine("TAG: " + ATag.AntennaID.ToString("D3") + " " + Item("RID").Value.ToString("D3") + " " + DateStr(ATag.ScanDateTime, 2) + " " + TimeStr(ATag.ScanDateTime) + " " + ATag.TagIDStr(Item("TDF").Value == 0) +
                            (double.IsNaN(ATag.Temperature) ? "" : " " + F1(ATag.Temperature) + " C"));
                    SendLine("READER: Download Complete");
                    return;
                case "MSD":
                    SendLine("READER: Download Complete");
                    return;
                case "AFT":
                    // The IS1001's one antenna.
                    if (F_MUX) break;
                    FullTuneTicks[0] = 10;
                    SendLine("READER: Antenna Full Tune Started");
                    return;
                case "AFTA":
                    if (!F_MUX) break;
                    for (int i = 0; i < AntennasCount; i++) if (InSequence(i)) FullTuneTicks[i] = 10;
                    SendLine("READER: Full Tune Started");
                    return;
            }
            if (DoSetClockOrConfirmErase(ALine)) return;
            if (ALine.StartsWith("RSV") || ALine.StartsWith("RPS"))
            {
                // Two numbers: the voltages (the activation below the deactivation, at most 5 V
                // apart) or the standby start hour and duration.
                string[] AValues = ALine.Substring(3).Split(',');
                bool F_RSV = ALine.StartsWith("RSV");
                if ((AValues.Length == 2) && int.TryParse(AValues[0], NumberStyles.None, CultureInfo.InvariantCulture, out int A) && int.TryParse(AValues[1], NumberStyles.None, CultureInfo.InvariantCulture, out int B) &&
                    (F_RSV ? ((A >= 10) && (A < B) && (B <= A + 5) && (B <= 25)) : ((A <= 23) && (B <= 23))))
                {
                    if (F_RSV) { VoltageLow = A; VoltageHigh = B; SendLine("READER: Auto Standby Voltages: " + A.ToString(CultureInfo.InvariantCulture) + " V, " + B.ToString(CultureInfo.InvariantCulture) + " V"); }
                    else { StandbyStart = A; StandbyDuration = B; SendLine("READER: Standby Period: " + A.ToString("D2") + ":00, " + B.ToString("D2") + ":00"); }
                }
                else SendLine("READER: Invalid Value " + ALine);
                return;
            }
            if (F_MUX && DoMUXCommand(ALine)) return;
            if (!DoSetItem(ALine)) SendLine("READER: Unknown Command " + ALine);
        }

        /// <summary>
        /// The MUX's own commands beside its per-antenna settings: the antennas sequence, a
        /// setting for all antennas at once ("SAL", "SAM", "SAU") and one antenna's full tune.
        /// </summary>
        private bool DoMUXCommand(string ALine)
        {
            if (ALine.StartsWith("ASQ"))
            {
                string ANew = ALine.Substring(3);
                if ((ANew.Length > 0) && ANew.All(x => (x >= '1') && (x <= '6')) && (ANew.Distinct().Count() == ANew.Length))
                {
                    Sequence = ANew;
                    SendLine("READER: Antennas Sequence: " + Sequence);
                }
                else SendLine("READER: Invalid Value " + ALine);
                return true;
            }
            if ((ALine.Length > 3) && ALine.StartsWith("SA") && "LMU".Contains(ALine[2]))
            {
                if (Antennas.All(x => x[ALine[2]].TrySet(ALine.Substring(3)))) SendLine("READER: All Antennas " + Antennas[0][ALine[2]].Label.Substring(10) + " " + Antennas[0][ALine[2]].ValueStr);
                else SendLine("READER: Invalid Value " + ALine);
                return true;
            }
            if (ALine.StartsWith("AFT") && int.TryParse(ALine.Substring(3), NumberStyles.None, CultureInfo.InvariantCulture, out int AAntenna) && (AAntenna >= 1) && (AAntenna <= AntennasCount))
            {
                FullTuneTicks[AAntenna - 1] = 10;
                SendLine("READER: Antenna " + AAntenna.ToString(CultureInfo.InvariantCulture) + " Full Tune Started");
                return true;
            }
            return false;
        }

        private void DoReportVersions()
        {
            SendLine("  Reader Model: " + (F_MUX ? "IS1001-MUX" : "IS1001"));
            SendLine("  Reader Firmware Version: " + FirmwareVersion);
            if (F_MUX) SendLine("  ASB Board Firmware Version: 2.0.7");
        }

        // The input voltage and temperature in tenths, and the noise an antenna hears in mV (the
        // diagnostics report's signal level, 9 to the percent), wandering slowly.
        private double Wander(double APeriod) => Math.Sin((DateTime.Now - PoweredOn).TotalSeconds / APeriod);
        private int InputVoltage => (int)(240 + 3 * Wander(11));
        private int Temperature => (int)(315 + 8 * Wander(17));
        private int NoiseLevel(int AIndex) => (int)(180 + 60 * Wander(5) + 20 * AIndex);

        /// <summary>
        /// The tuning status code of the diagnostics report: full tuning, tuned within the
        /// deviation, or off below or above the target phase; out of range without an antenna.
        /// </summary>
        private byte TuningStatus(int AIndex)
        {
            if (FullTuneTicks[AIndex] > 0) return 0x40;
            if (!AntennaConnected(AIndex)) return 0x11;
            int ARelative = Antenna(AIndex, 'P') - Phase(AIndex);
            return (Math.Abs(ARelative) <= Antenna(AIndex, 'D')) ? (byte)0x04 : (ARelative < 0) ? (byte)0x01 : (byte)0x02;
        }

        private string TuningStatusStr(int AIndex)
        {
            switch (TuningStatus(AIndex))
            {
                case 0x40: return "Full Tuning";
                case 0x04: return "Tuned";
                case 0x01: return "OFF-";
                case 0x02: return "OFF+";
                default: return "Out Of Range";
            }
        }

        private void DoCommandFrame(byte ACode, byte[] AData)
        {
            if (ACode == (F_MUX ? 0x92 : 0x90)) { F_BootMode = true; BootFrame.Clear(); }
            else if (ACode == CommandLiveDiags) SendLowLevelFrame(DoLiveDiagsReport());
            else if (ACode == TagsBatchRequestCode) DoSendTagsBatch(AData, ReaderID);
        }

        private static void Put16(byte[] ABuffer, int AIndex, int AValue) { ABuffer[AIndex] = (byte)(AValue >> 8); ABuffer[AIndex + 1] = (byte)AValue; }
        private static void Put32(byte[] ABuffer, int AIndex, uint AValue) { Put16(ABuffer, AIndex, (int)(AValue >> 16)); Put16(ABuffer, AIndex + 2, (int)AValue); }

        /// <summary>
        /// The 113-byte diagnostics report (ValuesReportManager_IS1001MUX): 0x63, the reader ID,
        /// the mode (0x01 standby, 0x02 tuning, 0x10 scan), the input voltage, the memory usage,
        /// the temperatures (the IS1001 has no ASB board: 0xFFFF), the detection counters, then 14
        /// bytes for each of six antennas: the exciter level (0 out of the sequence), the tuning
        /// status, the phase, the target phase, the capacitors, the exciter voltage and the
        /// antenna current in tenths, and the signal level.
        /// </summary>
        private byte[] DoLiveDiagsReport()
        {
            var R = new byte[113];
            R[0] = LiveDiagsReport;
            R[1] = ReaderID;
            R[2] = FullTuneTicks.Any(x => x > 0) ? (byte)0x02 : (Item("OPM").Value == 1) ? (byte)0x10 : (byte)0x01;
            Put16(R, 3, InputVoltage);
            R[8] = (byte)(Tags.Count * 255 / MemorySize);
            Put16(R, 13, Temperature);
            Put16(R, 15, F_MUX ? Temperature - 25 : 0xFFFF);
            Put32(R, 17, FDXBDetections);
            for (int i = 0; i < AntennasCount; i++)
            {
                if (!InSequence(i)) continue;
                int P = 29 + 14 * i;
                int ALevel = Antenna(i, 'L');
                int ARelative = Antenna(i, 'P') - Phase(i);
                R[P] = (byte)ALevel;
                R[P + 1] = TuningStatus(i);
                Put16(R, P + 2, Phase(i));
                Put16(R, P + 4, Antenna(i, 'P'));
                Put16(R, P + 6, Antenna(i, 'B'));
                Put16(R, P + 8, ALevel * 24);
                // The current falls off as the antenna goes out of tune.
                Put16(R, P + 10, AntennaConnected(i) ? (int)(ALevel * 3 / (1 + Math.Pow(ARelative / 30.0, 2))) : 0);
                Put16(R, P + 12, AntennaConnected(i) ? NoiseLevel(i) : 0);
            }
            return R;
        }
    }
}
