// ReaderSim: stand-in of the BLE Data Logger (not the maker's firmware), the logger of the BLE
// RM310, BLE IS1001, BLE ASR650 and BLE ALEIS readers. Its own commands are those of SettingsManager_BLE.cs and
// MainForm.BLERM310.cs, MainForm.Download.cs, MainForm.Erase.DownloadColumns.Bluetooth.cs: "RFS"
// gives the full status report ("  <Label>: <value>" lines ending with
// "LOGGER: End Of Full Status Report"), each setting has a command ("RTD1", "ROFS", "EUD15",
// "LAR1" ...), "SDT<yyyy-MM-dd,HH:mm:ss>" sets the clock and "RDT" reports it, "MFE" and "MEE"
// each erase a memory after "Y", and the tag download is the framed request A5 0B A4 71 <first 4>
// <count 2> 0D, answered with low-level frames (tCommProtocolClass: A4, length, payload, CRC-16,
// CR) of one 0x71 record per tag and a 0x72 <count 2> batch end. "cdc" opens the direct channel to
// the attached reader and the QUIT bytes 11 15 09 14 close it (MainForm.BLERM310.cs
// OpenDirectConnection/CloseDirectConnection); in between the logger passes every byte to the
// reader, which the subclass stands in for.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ReaderSim
{
    public abstract class tSimBLELogger : tSimStatusReader
    {
        private const string FirmwareVersion = "2.4.17";

        /// <summary>
        /// The logger stores a status report every Status Reports Delay seconds and a noise report
        /// every Noise Reports Delay seconds (0 stores none) beside the tags; "MFE" erases the tag
        /// memory, "MEE" the stored reports.
        /// </summary>
        private int StoredReports = 0;
        private DateTime LastStatusReport = DateTime.Now, LastNoiseReport = DateTime.Now;

        protected override string MessagePrefix => "LOGGER: ";

        /// <param name="AAttachedReader">The reader cabled to the logger, as the Attached Reader
        /// setting numbers it (0 IS1001, 1 RM310, 3 ASR650, 6 ALEIS); the setting starts there.</param>
        protected tSimBLELogger(int AAttachedReader)
        {
            Items.AddRange(new[] {
                Choice("RTD", "Tag ID Display Format:", 1, "HEX", "DEC"),
                Coded("ROF", "Tag Output Format:", 0, new[] { "F", "S" }, "Full", "Short"),
                Toggle("CTL", "Tag Comm. To Serial Port:", false),
                Choice("EUM", "Unique Mode:", 0, "Disabled", "Enabled", "Delayed"),
                Number("EUD", "Unique Delay:", 1, 255, 10, "Sec"),
                Number("RIT", "Reader Idling Time:", 0, 255, 0, "Min"),
                Number("SRD", "Status Reports Delay:", 0, 3600, 0, "Sec"),
                Number("NRD", "Noise Reports Delay:", 0, 3600, 0, "Sec"),
                Toggle("MSV", "Store VTT To Memory:", false),
                Choice("LAR", "Attached Reader:", AAttachedReader, "IS1001", "RM310", "Reader Type 2", "ASR650", "Reader Type 4", "Reader Type 5", "ALEIS") });
            DoResetItems();
            DoSeedTags();
        }

        /// <summary>
        /// The reader ID the attached reader gives its tags, stored with each record.
        /// </summary>
        protected abstract byte AttachedReaderID { get; }

        /// <summary>
        /// "Tag ID Display Format Set To DEC", as the BLE ASR650 panel reads it.
        /// </summary>
        protected override string SetReply(tItem AItem) => AItem.Label.TrimEnd(':') + " Set To " + AItem.ValueStr;

        public override void OnTick()
        {
            DoStoreReport("SRD", ref LastStatusReport);
            DoStoreReport("NRD", ref LastNoiseReport);
            DoEraseTick();
        }

        protected override string EraseMemoryName(string ACommand) => (ACommand == "MFE") ? "Tag Memory" : "Reports Memory";

        protected override void DoErase(string ACommand)
        {
            if (ACommand == "MFE") Tags.Clear();
            else StoredReports = 0;
        }

        /// <summary>
        /// Stores one more report when its delay has run out since the last; a delay of 0 stores
        /// none.
        /// </summary>
        private void DoStoreReport(string ADelayPrefix, ref DateTime ALast)
        {
            int ADelay = Item(ADelayPrefix).Value;
            if ((ADelay > 0) && (ALast.AddSeconds(ADelay) > DateTime.Now)) return;
            if (ADelay > 0) StoredReports++;
            ALast = DateTime.Now;
        }

        public override void OnByte(byte AByte)
        {
            if (DoDirectChannelByte(AByte)) return;
            if (DoCollectCommandFrame(AByte, DoCommandFrame)) return;
            base.OnByte(AByte);
        }

        protected override void OnLine(string ALine)
        {
            switch (ALine)
            {
                case "cdc":
                    DoOpenDirectChannel();
                    return;
                case "RFS":
                    SendLine("LOGGER: Full Status Report");
                    SendLine("  Logger Firmware Version: " + FirmwareVersion);
                    DoReportDateLines();
                    DoReportItems();
                    SendLine("  Tags In Memory: " + Tags.Count.ToString(CultureInfo.InvariantCulture));
                    SendLine("  Stored Reports: " + StoredReports.ToString(CultureInfo.InvariantCulture));
                    SendLine("LOGGER: End Of Full Status Report");
                    return;
                case "RDT":
                    SendLine("LOGGER: Date/Time");
                    DoReportDateLines();
                    return;
                case "MFE":
                case "MEE":
                    DoAskErase(ALine);
                    return;
            }
            if (DoSetClockOrConfirmErase(ALine)) return;
            if (!DoSetItem(ALine)) SendLine("LOGGER: Unknown Command " + ALine);
        }

        /// <summary>
        /// The tag download; other codes are not the logger's and go unanswered.
        /// </summary>
        private void DoCommandFrame(byte ACode, byte[] AData)
        {
            if (ACode == TagsBatchRequestCode) DoSendTagsBatch(AData, AttachedReaderID);
        }
    }
}
