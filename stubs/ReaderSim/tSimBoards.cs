// ReaderSim: stand-in of the fish Measuring board and of the USB Data Logger board (not the maker's
// firmware). Their commands are those of SettingsManager_MeasuringBoard.cs, SettingsManager_USBLogger.cs
// and MainForm.15.cs/16.cs: "RFS" answers with the full status report that the settings classes
// read line by line until its end marker, and each setting has its own command.
using System;
using System.Globalization;
using System.Linq;

namespace ReaderSim
{
    public class tSimMeasuringBoard : tSimReader
    {
        private bool F_ShortOutput = false;
        private DateTime Calibrated = DateTime.MinValue;

        protected override void OnLine(string ALine)
        {
            switch (ALine)
            {
                case "RFS":
                    SendLine("INF: Full Status Report");
                    SendLine("  Model: MB-2 Rev. C");
                    SendLine("  Application Version: 1.4.7");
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
    /// level, temperature).
    /// </summary>
    public class tSimUSBLogger : tSimReader
    {
        private int TimeSyncDelay = 24;
        private bool F_MonthlyFiles = false;
        private bool F_TagsToLocalPort = false;

        public tSimUSBLogger() { DoSeedTags(); }

        protected override void OnLine(string ALine)
        {
            switch (ALine)
            {
                case "RFS":
                    SendLine("LOGGER: Full Status Report");
                    SendLine("  Logger Firmware Version: 1.2.3");
                    SendLine("  Logger Date/Time: " + DateStr(Clock, 2) + " " + TimeStr(Clock));
                    SendLine("  Dual-Reader Time Sync Delay: " + TimeSyncDelay.ToString(CultureInfo.InvariantCulture) + ((TimeSyncDelay == 1) ? " Hr" : " Hrs"));
                    SendLine("  New File Creation Delay: " + (F_MonthlyFiles ? "Monthly" : "Daily"));
                    SendLine("  Tag Comm. To Serial Port: " + (F_TagsToLocalPort ? "Enabled" : "Disabled"));
                    SendLine("  Stored Tags: " + Tags.Count.ToString(CultureInfo.InvariantCulture));
                    SendLine("LOGGER: End Of Full Status Report");
                    return;
                case "RFV":
                    SendLine("LOGGER: Firmware Version: 1.2.3");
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
