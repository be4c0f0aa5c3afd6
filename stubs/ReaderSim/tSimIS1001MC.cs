// ReaderSim: stand-in of the IS1001-MC Master Controller with its gateway and IS1001 nodes (not the
// maker's firmware). Its commands are those of SettingsManager_IS1001MC.cs and
// MainForm.Init.IS1001MC.cs, MainForm.Download.cs,
// MainForm.Erase.DownloadColumns.Bluetooth.cs: "RFS" gives the full status report (the
// controller's, gateway's and nodes' lines up to "CONTROLLER: End Of Full Status Report"),
// each setting has a command ("CID1F", "NSP123", "NAM1", "EFD12" ...), a node's settings go as
// N<node, 2 hex digits><letter><value> ("N03L05"), "SDT<yyyy-MM-dd,HH:mm:ss>" sets the clock
// and "RDT" reports it, "RFV", "RNA", "RSS", "RNS", "RMS", "RDD", "RCS" and "RDS" report,
// "FDP" restores the defaults, "NFTA"/"NFT<nn>" full-tune the nodes' antennas, "NRS" resets
// the node network, "MED"/"MTD"/"MBD" list the tag and backup tag memories as "TAG:" lines
// (the other memories hold nothing), "MEW" writes the memory to the external file, "MFE"/"MEE"
// (the tag memory, the entire memory) and "MBE" (the backup tag memory) erase after "Y", and
// the low-level command frames 0x71 (the tag download) and 0x70 (the 162-byte diagnostics
// report) are answered.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ReaderSim
{
    public class tSimIS1001MC : tSimStatusReader
    {
        private const int NodesCount = 12, MemorySize = 200000;
        private const string ControllerVersion = "3.1.2", GatewayVersion = "1.2.0", NodeVersion = "1.8.4";

        private string PrimarySequence = "123", SecondarySequence = "4";
        private readonly Dictionary<char, tItem>[] Nodes;
        private readonly int[] FullTuneTicks = new int[NodesCount];
        private int DiscoveryTicks = 0;
        private readonly List<tSimTag> BackupTags;

        /// <summary>
        /// Nodes 1 to 3 are cabled to the controller's network; each node's antenna is in tune at
        /// a capacitor setting of its own, and starts a few steps off it.
        /// </summary>
        private static bool NodeConnected(int AIndex) => AIndex < 3;
        private static int IdealCaps(int AIndex) => 40 + 9 * AIndex;
        private readonly int[] Caps = Enumerable.Range(0, NodesCount).Select(i => IdealCaps(i) + 4).ToArray();

        protected override string MessagePrefix => "CONTROLLER: ";

        private static string NodeStr(int AIndex) => "Node " + (AIndex + 1).ToString("X2");

        public tSimIS1001MC()
        {
            Items.AddRange(new[] {
                Hex("CID", "Controller ID:", 0, 255, 1),
                Toggle("CBP", "Controller Beeper:", true),
                Choice("TDF", "Tag Display Format:", 1, "HEX", "DEC"),
                Choice("OPM", "Operation Mode:", 1, "Standby", "Scan"),
                Choice("DCT", "Detection Counter:", 0, "1", "2", "3", "4", "5"),
                Toggle("HDX", "HDX Detection:", true),
                Toggle("FTD", "Fastag Detection:", false),
                Toggle("BTD", "BioTherm Detection:", true),
                Toggle("TSD", "Tag Signal Detection:", false),
                Number("FST", "FDX-B Scan Time:", 10, 999, 50, "ms"),
                Number("VTD", "VTT Delay:", 0, 999, 0, "Sec"),
                Choice("VTT", "VTT:", 0, "Disabled", "Manual", "Automatic"),
                Toggle("CTL", "Tag Comm. To Local Port:", true),
                Toggle("CAL", "Alarm Comm. To Local Port:", true),
                Toggle("CML", "Message Comm. To Local Port:", false),
                Toggle("MSV", "Store VTT Results To Memory:", false),
                Number("EFD", "External File Duration:", 1, 24, 24, "Hrs"),
                Number("EFN", "External File Number:", 1, 99, 1),
                Number("RND", "Noise Reports Delay:", 0, 1440, 0, "Min"),
                Number("RSD", "Status Reports Delay:", 0, 1440, 0, "Min") });
            Nodes = Enumerable.Range(0, NodesCount).Select(i =>
            {
                string APrefix = "N" + (i + 1).ToString("X2"), ALabel = NodeStr(i) + " ";
                var ANode = new Dictionary<char, tItem> {
                    { 'L', Number(APrefix + "L", ALabel + "Exciter Level:", 1, 10, 5) },
                    { 'P', Number(APrefix + "P", ALabel + "Target Phase:", 0, 255, 200) },
                    { 'D', Number(APrefix + "D", ALabel + "Deviation:", 0, 255, 10) },
                    { 'M', Choice(APrefix + "M", ALabel + "Unique Mode:", 1, "Disabled", "Unique", "Unique With Delay") },
                    { 'U', Number(APrefix + "U", ALabel + "Unique Delay:", 0, 255, 60, "Sec") },
                    { 'T', Number(APrefix + "T", ALabel + "VTT Level:", 0, 255, 128) },
                    { 'B', Toggle(APrefix + "B", ALabel + "Beeper:", true) } };
                Items.AddRange(ANode.Values);
                return ANode;
            }).ToArray();
            DoResetItems();
            DoSeedTags();
            // The tags carry the node that read them, and the backup memory keeps a copy.
            foreach (tSimTag ATag in Tags) ATag.AntennaID = (byte)(1 + (int)(ATag.TagID % 3));
            BackupTags = Tags.ToList();
        }

        /// <summary>
        /// A node takes part when it is in one of the sequences (hex digits 1 to C).
        /// </summary>
        private bool NodeAssigned(int AIndex) => (PrimarySequence + SecondarySequence).Contains((AIndex + 1).ToString("X"));

        private bool NodeReported(int AIndex) => NodeAssigned(AIndex) || NodeConnected(AIndex);

        private int Node(int AIndex, char ALetter) => Nodes[AIndex][ALetter].Value;

        /// <summary>
        /// The phase a node's antenna shows: its target phase in tune, 5 a capacitor step away.
        /// </summary>
        private int Phase(int AIndex) => NodeConnected(AIndex) ? Math.Max(0, Node(AIndex, 'P') + 5 * (Caps[AIndex] - IdealCaps(AIndex))) : 0;

        private byte TuningStatus(int AIndex)
        {
            if (FullTuneTicks[AIndex] > 0) return 0x40;
            if (!NodeConnected(AIndex)) return 0x11;
            int ARelative = Node(AIndex, 'P') - Phase(AIndex);
            return (Math.Abs(ARelative) <= Node(AIndex, 'D')) ? (byte)0x04 : (ARelative < 0) ? (byte)0x01 : (byte)0x02;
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

        private double Wander(double APeriod) => Math.Sin((DateTime.Now - PoweredOn).TotalSeconds / APeriod);
        private int InputVoltage => (int)(240 + 3 * Wander(13));
        private int Temperature(int AIndex) => (int)(290 + 10 * Wander(19) + 7 * AIndex);
        private int NoiseLevel(int AIndex) => (int)(150 + 50 * Wander(6) + 15 * AIndex);

        public override void OnTick()
        {
            DoEraseTick();
            if (DiscoveryTicks > 0 && --DiscoveryTicks == 0) SendLine("CONTROLLER: Network Discovery Complete, " + Enumerable.Range(0, NodesCount).Count(NodeConnected).ToString(CultureInfo.InvariantCulture) + " Nodes Connected");
            for (int i = 0; i < NodesCount; i++)
            {
                // A full tune takes a second and leaves the node in tune; while scanning, a node
                // out of tune moves its capacitors a step a tick toward the target phase.
                if (FullTuneTicks[i] > 0)
                {
                    if (--FullTuneTicks[i] > 0) continue;
                    if (NodeConnected(i)) Caps[i] = IdealCaps(i);
                    SendLine("CONTROLLER: " + NodeStr(i) + (NodeConnected(i) ? " Full Tune Complete" : " Full Tune Failed: Not Connected"));
                    continue;
                }
                int ARelative = Node(i, 'P') - Phase(i);
                if ((Item("OPM").Value == 1) && NodeAssigned(i) && NodeConnected(i) && (Math.Abs(ARelative) > Node(i, 'D'))) Caps[i] += (ARelative > 0) ? 1 : -1;
            }
        }

        public override void OnByte(byte AByte)
        {
            if (DoCollectCommandFrame(AByte, DoCommandFrame)) return;
            base.OnByte(AByte);
        }

        private void DoCommandFrame(byte ACode, byte[] AData)
        {
            if (ACode == 0x70) SendLowLevelFrame(DoLiveDiagsReport());
            else if (ACode == TagsBatchRequestCode) DoSendTagsBatch(AData, (byte)Item("CID").Value);
        }

        protected override string EraseMemoryName(string ACommand) => (ACommand == "MBE") ? "Backup Tag Memory" : (ACommand == "MFE") ? "Tag Memory" : "Entire Memory";

        protected override void DoErase(string ACommand)
        {
            if (ACommand == "MBE") BackupTags.Clear();
            else Tags.Clear();
        }

        private void DoListTags(IEnumerable<tSimTag> ATags)
        {
            foreach (tSimTag ATag in ATags)
                SendLine("TAG: " + ATag.AntennaID.ToString("D3") + " " + Item("CID").Value.ToString("D3") + " " + DateStr(ATag.ScanDateTime, 2) + " " + TimeStr(ATag.ScanDateTime) + " " + ATag.TagIDStr(Item("TDF").Value == 0) +
                    (double.IsNaN(ATag.Temperature) ? "" : " " + F1(ATag.Temperature) + " C"));
            SendLine("CONTROLLER: Download Complete");
        }

        private void DoReportVersions()
        {
            SendLine("  Controller Firmware Version: " + ControllerVersion);
            SendLine("  Gateway Firmware Version: " + GatewayVersion);
            for (int i = 0; i < NodesCount; i++) if (NodeConnected(i)) SendLine("  " + NodeStr(i) + " Firmware Version: " + NodeVersion);
        }

        protected override void OnLine(string ALine)
        {
            ALine = ALine.ToUpperInvariant();
            switch (ALine)
            {
                case "RFS":
                    SendLine("CONTROLLER: Full Status Report");
                    SendLine("  Serial Number: MC1-" + (0x2F000 + Item("CID").Value).ToString("X6"));
                    SendLine("  Input Power Mode: 24V");
                    DoReportVersions();
                    DoReportDateLines();
                    foreach (tItem AItem in Items.Where(x => !x.Prefix.StartsWith("N"))) SendLine("  " + AItem.Label + " " + AItem.ValueStr);
                    SendLine("  Primary Nodes Sequence: " + PrimarySequence);
                    SendLine("  Secondary Nodes Sequence: " + SecondarySequence);
                    for (int i = 0; i < NodesCount; i++)
                    {
                        if (!NodeReported(i)) continue;
                        SendLine("  " + NodeStr(i) + " Serial Number: " + (NodeConnected(i) ? "1001" + (52310 + i).ToString("D6") : "N/A"));
                        SendLine("  " + NodeStr(i) + " Connected: " + (NodeConnected(i) ? "Yes" : "No"));
                        foreach (tItem AItem in Nodes[i].Values) SendLine("  " + AItem.Label + " " + AItem.ValueStr);
                    }
                    SendLine("CONTROLLER: End Of Full Status Report");
                    return;
                case "RCS":
                    SendLine("CONTROLLER: Controller Settings Report");
                    foreach (tItem AItem in Items.Where(x => !x.Prefix.StartsWith("N"))) SendLine("  " + AItem.Label + " " + AItem.ValueStr);
                    return;
                case "RFV":
                    DoReportVersions();
                    return;
                case "RDT":
                    DoReportDateLines();
                    return;
                case "RNA":
                case "RSS":
                    SendLine(ALine == "RNA" ? "CONTROLLER: Nodes Assignment Report" : "CONTROLLER: Nodes Switching Sequence Report");
                    SendLine("  Primary Nodes Sequence: " + PrimarySequence);
                    SendLine("  Secondary Nodes Sequence: " + SecondarySequence);
                    if (ALine == "RNA")
                        for (int i = 0; i < NodesCount; i++)
                            if (NodeReported(i)) SendLine("  " + NodeStr(i) + ": " + (PrimarySequence.Contains((i + 1).ToString("X")) ? "Primary" : SecondarySequence.Contains((i + 1).ToString("X")) ? "Secondary" : "Not Assigned") + ", " + (NodeConnected(i) ? "Connected" : "Not Connected"));
                    return;
                case "RNS":
                    SendLine("CONTROLLER: Noise Status Report");
                    for (int i = 0; i < NodesCount; i++) if (NodeConnected(i)) SendLine("  " + NodeStr(i) + " Noise: " + NoiseLevel(i).ToString(CultureInfo.InvariantCulture) + " mV");
                    return;
                case "RMS":
                    SendLine("CONTROLLER: Memory Status Report");
                    SendLine("  Stored Tags: " + Tags.Count.ToString(CultureInfo.InvariantCulture));
                    SendLine("  Backup Tags: " + BackupTags.Count.ToString(CultureInfo.InvariantCulture));
                    SendLine("  Memory Usage: " + (Tags.Count * 100.0 / MemorySize).ToString("0.00", CultureInfo.InvariantCulture) + " %");
                    return;
                case "RDD":
                    SendLine("CONTROLLER: Diagnostic Data Report");
                    SendLine("  Input Voltage: " + F1(InputVoltage / 10.0) + " V");
                    SendLine("  Temperature: " + F1(Temperature(0) / 10.0) + " C");
                    for (int i = 0; i < NodesCount; i++)
                        if (NodeReported(i)) SendLine("  " + NodeStr(i) + " Phase: " + Phase(i).ToString(CultureInfo.InvariantCulture) + ", Tuning Capacitors: " + Caps[i].ToString(CultureInfo.InvariantCulture) + ", Status: " + TuningStatusStr(i));
                    return;
                case "RDS":
                    SendLine("CONTROLLER: DOP Devices Status Report");
                    SendLine("  DOP Devices Connected: 0");
                    return;
                case "FDP":
                    DoResetItems();
                    PrimarySequence = "123";
                    SecondarySequence = "4";
                    SendLine("CONTROLLER: Factory Default Parameters Restored");
                    return;
                case "NFTA":
                    for (int i = 0; i < NodesCount; i++) if (NodeAssigned(i)) FullTuneTicks[i] = 10;
                    SendLine("CONTROLLER: All Nodes Full Tune Started");
                    return;
                case "NRS":
                    DiscoveryTicks = 20;
                    SendLine("CONTROLLER: Network Reset, Discovering Nodes...");
                    return;
                case "MED":
                case "MTD":
                    DoListTags(Tags);
                    return;
                case "MBD":
                    DoListTags(BackupTags);
                    return;
                case "MAD":
                case "MMD":
                case "MSD":
                case "MND":
                    SendLine("CONTROLLER: Download Complete");
                    return;
                case "MEW":
                    SendLine("CONTROLLER: " + Tags.Count.ToString(CultureInfo.InvariantCulture) + " Tags Written To External File TAGS" + Item("EFN").Value.ToString("D2") + ".TXT");
                    return;
                case "MFE":
                case "MEE":
                case "MBE":
                    DoAskErase(ALine);
                    return;
            }
            if (DoSetClockOrConfirmErase(ALine)) return;
            if (ALine.StartsWith("NSP") || ALine.StartsWith("NSS"))
            {
                // A sequence is node numbers in hex digits, each node once, none in both.
                string ASequence = ALine.Substring(3), AOther = ALine.StartsWith("NSP") ? SecondarySequence : PrimarySequence;
                if (ASequence.All(x => "123456789ABC".Contains(x)) && (ASequence.Distinct().Count() == ASequence.Length) && !ASequence.Any(x => AOther.Contains(x)) && ((ASequence.Length > 0) || ALine.StartsWith("NSS")))
                {
                    if (ALine.StartsWith("NSP")) PrimarySequence = ASequence; else SecondarySequence = ASequence;
                    SendLine("CONTROLLER: " + (ALine.StartsWith("NSP") ? "Primary" : "Secondary") + " Nodes Sequence: " + ASequence);
                }
                else SendLine("CONTROLLER: Invalid Value " + ALine);
                return;
            }
            if ((ALine.StartsWith("NAM") || ALine.StartsWith("NAU")) && (ALine.Length > 3))
            {
                char ALetter = ALine[2];
                if (Nodes.All(x => x[ALetter].TrySet(ALine.Substring(3)))) SendLine("CONTROLLER: All Nodes " + Nodes[0][ALetter].Label.Substring(8) + " " + Nodes[0][ALetter].ValueStr);
                else SendLine("CONTROLLER: Invalid Value " + ALine);
                return;
            }
            if (ALine.StartsWith("NFT") && int.TryParse(ALine.Substring(3), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out int ANode) && (ANode >= 1) && (ANode <= NodesCount))
            {
                FullTuneTicks[ANode - 1] = 10;
                SendLine("CONTROLLER: " + NodeStr(ANode - 1) + " Full Tune Started");
                return;
            }
            if (!DoSetItem(ALine)) SendLine("CONTROLLER: Unknown Command " + ALine);
        }

        private static void Put16(byte[] ABuffer, int AIndex, int AValue) { ABuffer[AIndex] = (byte)(AValue >> 8); ABuffer[AIndex + 1] = (byte)AValue; }
        private static void Put32(byte[] ABuffer, int AIndex, uint AValue) { Put16(ABuffer, AIndex, (int)(AValue >> 16)); Put16(ABuffer, AIndex + 2, (int)AValue); }

        /// <summary>
        /// The 162-byte diagnostics report (ValuesReportManager_IS1001MC): 3, the controller ID,
        /// the mode (1 discovery, 2 scan, 3 standby, 4 tuning), the sync mode and input, the input
        /// voltage, the memory usage, the temperature, the detection counters, then 11 bytes for
        /// each of the 12 nodes: a word of phase (10 bits), target phase (9), exciter level (3) and
        /// capacitors (10); a word of antenna current (7) and input voltage (9); the exciter
        /// voltage; the tuning status; the signal level (10 bits) and the temperature (10 bits,
        /// tenths above -20 degrees); and the assigned and connected bits.
        /// </summary>
        private byte[] DoLiveDiagsReport()
        {
            var R = new byte[162];
            R[0] = 3;
            R[1] = (byte)Item("CID").Value;
            R[2] = (DiscoveryTicks > 0) ? (byte)1 : FullTuneTicks.Any(x => x > 0) ? (byte)4 : (Item("OPM").Value == 1) ? (byte)2 : (byte)3;
            Put16(R, 5, InputVoltage);
            R[7] = (byte)(Tags.Count * 255 / MemorySize);
            Put16(R, 8, Temperature(0));
            Put32(R, 10, (uint)(Tags.Count + BackupTags.Count));
            for (int i = 0; i < NodesCount; i++)
            {
                int P = 22 + 11 * i;
                bool F_Live = NodeConnected(i) && NodeAssigned(i);
                int ALevel = F_Live ? Math.Min(7, Node(i, 'L')) : 0;
                int ARelative = Node(i, 'P') - Phase(i);
                Put32(R, P, (uint)(((Phase(i) & 1023) << 22) | ((Node(i, 'P') & 511) << 13) | (ALevel << 10) | (Caps[i] & 1023)));
                int ACurrent = F_Live ? (int)(ALevel * 3 / (1 + Math.Pow(ARelative / 30.0, 2))) : 0;
                Put16(R, P + 4, ((ACurrent & 127) << 9) | (NodeConnected(i) ? InputVoltage - 4 * i : 0) & 511);
                R[P + 6] = (byte)(ALevel * 24);
                R[P + 7] = TuningStatus(i);
                int ASignal = F_Live ? NoiseLevel(i) : 0;
                int ATemperature = NodeConnected(i) ? (Temperature(i + 1) + 200) & 1023 : 0;
                R[P + 8] = (byte)(ASignal >> 2);
                R[P + 9] = (byte)(((ASignal & 3) << 6) | (ATemperature >> 4));
                R[P + 10] = (byte)(((ATemperature & 15) << 4) | (NodeConnected(i) ? 2 : 0) | (NodeAssigned(i) ? 1 : 0));
            }
            return R;
        }
    }
}
