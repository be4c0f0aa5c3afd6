// ReaderSim: stand-in of the BioProbe board (not the maker's firmware). Its commands are those of
// SettingsManager_BioProbe.cs and MainForm.RS601Reader.BioProbe.cs,
// MainForm.BioProbeReader.MeasuringBoard.cs, MainForm.Download.cs,
// MainForm.Erase.DownloadColumns.Bluetooth.cs: "RFS" gives the full status report
// ("  <Label>: <value>" lines ending with "INF: End Of Full Status Report", as the Measuring
// board ends its), each setting row has a command ("RID12", "RTD1", "SRD60"),
// "SDT<yyyy-MM-dd,HH:mm:ss>" sets the clock and "RDT" reports it, "RFV" and "RMS" report,
// "CAL" calibrates the board (as the Measuring board's "CAL"; the program has no button for it,
// it is typed in the terminal), a status report goes out every Status Reports Delay seconds,
// "MFE" (the tag memory) and "MEE" (the entire memory) erase after "Y", and the tag download is
// the framed request A5 0B A4 71 <first 4> <count 2> 0D, answered as the BLE Data Logger
// answers it (tSimReader.DoSendTagsBatch); a batch asked for again is sent again from the same
// position. Its bootloader is the Measuring board's (tSimBoardBootloader) with the frame code
// 0xA9 of FormAppProg.Code1857.Code1858.cs, FormAppProg.Code1858.Code1859.cs (Code1858Prog):
// after programming the board runs the new application and reports its version.
using System;
using System.Globalization;

namespace ReaderSim
{
    public class tSimBioProbe : tSimStatusReader
    {
        private const int MemorySize = 50000;

        private DateTime Calibrated = DateTime.MinValue;
        private DateTime LastStatusReport = DateTime.Now;
        private readonly tSimBoardBootloader Boot = new tSimBoardBootloader(0xA9, 0x1858, 2311, "1.3.5");

        public tSimBioProbe()
        {
            Items.AddRange(new[] {
                Number("RID", "Reader ID:", 0, 255, 1),
                Choice("RTD", "Tag Display Format:", 1, "HEX", "DEC"),
                Number("SRD", "Status Reports Delay:", 0, 3600, 0, "Sec") });
            DoResetItems();
            DoSeedTags();
            // And an hour of probe readings of 20 animals' temperature tags, so that a download in
            // batches of 16 (a modem link) takes more than one batch.
            for (int i = 0; i < 20; i++)
                Tags.Add(new tSimTag { TagID = tSimTag.MakeTagID(982, 700000001UL + (ulong)i), ScanDateTime = Clock.AddMinutes(3 * i - 60), Temperature = 38.0 + 0.1 * (i % 7), AntennaID = (byte)(1 + i % 2) });
        }

        private byte ReaderID => (byte)Item("RID").Value;

        private string CalibratedStr => (Calibrated == DateTime.MinValue) ? "N/A" : DateStr(Calibrated, 2) + " " + TimeStr(Calibrated);

        /// <summary>
        /// The board sends a short status report every Status Reports Delay seconds (0 sends
        /// none), and runs its erases, while its application runs.
        /// </summary>
        public override void OnTick()
        {
            if (Boot.F_BootMode) return;
            int ADelay = Item("SRD").Value;
            if ((ADelay > 0) && (LastStatusReport.AddSeconds(ADelay) <= DateTime.Now))
            {
                LastStatusReport = DateTime.Now;
                SendLine("INF: Status Report " + DateStr(Clock, 2) + " " + TimeStr(Clock) + ", Tags In Memory " + Tags.Count.ToString(CultureInfo.InvariantCulture));
            }
            DoEraseTick();
        }

        protected override string EraseMemoryName(string ACommand) => (ACommand == "MFE") ? "Tag Memory" : "Entire Memory";

        public override void OnByte(byte AByte)
        {
            if (DoCollectCommandFrame(AByte, DoCommandFrame, tSimBoardBootloader.MaxFrameLength)) return;
            if (!Boot.F_BootMode) base.OnByte(AByte);
        }

        protected override void OnLine(string ALine)
        {
            switch (ALine)
            {
                case "RFS":
                    SendLine("INF: Full Status Report");
                    SendLine("  Application Version: " + Boot.FirmwareVersion);
                    DoReportDateLines();
                    DoReportItems();
                    SendLine("  Tags In Memory: " + Tags.Count.ToString(CultureInfo.InvariantCulture));
                    SendLine("  Last Calibration: " + CalibratedStr);
                    SendLine("INF: End Of Full Status Report");
                    return;
                case "RFV":
                    SendLine("INF: Application Version: " + Boot.FirmwareVersion);
                    return;
                case "RDT":
                    SendLine("INF: Date/Time");
                    DoReportDateLines();
                    return;
                case "RMS":
                    SendLine("INF: Memory Status Report");
                    SendLine("  Memory Size: " + MemorySize.ToString(CultureInfo.InvariantCulture) + " Tags");
                    SendLine("  Tags In Memory: " + Tags.Count.ToString(CultureInfo.InvariantCulture));
                    SendLine("  Memory Used: " + F1(100.0 * Tags.Count / MemorySize) + " %");
                    return;
                case "CAL":
                    Calibrated = Clock;
                    SendLine("INF: Calibration Complete " + CalibratedStr);
                    return;
                case "MFE":
                case "MEE":
                    DoAskErase(ALine);
                    return;
            }
            if (DoSetClockOrConfirmErase(ALine)) return;
            if (!DoSetItem(ALine)) SendLine("INF: Unknown Command " + ALine);
        }

        /// <summary>
        /// The bootloader's frames, and the tag download while the application runs; other codes
        /// are not the board's and go unanswered.
        /// </summary>
        private void DoCommandFrame(byte ACode, byte[] AData)
        {
            if (Boot.DoFrame(ACode, AData, Send)) LineBuilder.Clear();
            else if ((ACode == TagsBatchRequestCode) && !Boot.F_BootMode) DoSendTagsBatch(AData, ReaderID);
        }
    }
}
