// ReaderSim: stand-in of the BPR 3001 reader (not the maker's firmware). Its commands are those of
// SettingsManager_BPR3001.cs, tBPR3001ReaderInformation.cs and MainForm.BPR3001.cs,
// MainForm.BPR3001Reader.Generic.GPRPlus.cs, MainForm.Download.cs,
// MainForm.Erase.DownloadColumns.Bluetooth.cs: a setting command per setting, "RFS" (full status
// report), "RFV", "RHV", "RDT", "RNS", "RDD", "SDT<yyyy-MM-dd,HH:mm:ss>", "FDP" (factory
// defaults), and its tag files: "MFL" lists them, "MED" downloads all, "MFD<n>" one, "MFE<n>"
// erases one and "MEE" all after 'y'.
using System;
using System.Globalization;
using System.Linq;

namespace ReaderSim
{
    public class tSimBPR3001 : tSimStatusReader
    {
        private bool F_EraseConfirmPending = false;

        public tSimBPR3001()
        {
            Items.AddRange(new[] {
                Choice("ROM", "Operation Mode:", 0, "Trigger", "Continuous"),
                Hex("RID", "Reader ID:", 0, 255, 1),
                Number("RTZ", "Time Zone:", -12, 14, 0, "Hrs"),
                Choice("RTF", "Time Format:", 0, "12 Hour", "24 Hour"),
                Choice("RTD", "Tag Display Format:", 1, "HEX", "DEC"),
                Coded("RRF", "Tag Record Format:", 0, new[] { "F", "S" }, "Full", "Short"),
                Coded("RTU", "Temperature Unit:", 0, new[] { "C", "F" }, "Celsius", "Fahrenheit"),
                Number("RBV", "Beeper Volume:", 0, 10, 5),
                Number("RDB", "Display Brightness:", 1, 10, 5),
                Number("RAD", "Auto Dim Time:", 0, 600, 30, "Sec"),
                Number("RAS", "Auto Sleep Time:", 0, 60, 5, "Min"),
                Number("RAO", "Auto Shutdown Time:", 0, 240, 30, "Min"),
                Number("ABV", "Battery Voltage Low Alarm:", 3000, 4200, 3400, "mV"),
                Number("AAI", "Antenna Impedance Low Alarm:", 0, 100, 10, "Ohm"),
                Number("ATH", "Tuning Capacitance High Alarm:", 0, 99, 90),
                Number("ATL", "Tuning Capacitance Low Alarm:", 0, 99, 10),
                Number("AFN", "FDX-B Noise High Alarm:", 0, 5000, 500, "mV"),
                Number("AHN", "HDX Noise High Alarm:", 0, 5000, 500, "mV"),
                Number("ABN", "Background Noise High Alarm:", 0, 5000, 500, "mV"),
                Number("AUD", "Alarms Unique Delay:", 0, 3600, 60, "Sec"),
                Number("EOL", "Exciter Output Level:", 0, 100, 100, "%"),
                Choice("EDM", "Detection Mode:", 0, "Single Read", "Multiple Read"),
                Choice("EUM", "Unique Mode:", 0, "Disabled", "Enabled", "Delayed"),
                Number("EUD", "Unique Delay:", 1, 255, 10, "Sec"),
                Toggle("EGT", "Geotagging:", false),
                Toggle("EHD", "HDX Tag Detection:", true),
                Toggle("EFD", "Fastag Detection:", false),
                Toggle("EBT", "BioTherm Tag Temperature Detection:", true),
                Toggle("CTG", "Tags Communication:", true),
                Toggle("CAM", "Alarms Communication:", true),
                Toggle("CMS", "Messages Communication:", true),
                Toggle("CBT", "Bluetooth Communication:", true),
                Number("MPF", "Present File Number:", 1, 255, 1),
                Toggle("MST", "Store Tags To Memory:", true),
                Toggle("MSV", "Store VTT To Memory:", false) });
            DoResetItems();
            DoSeedTags();
        }

        private bool F_24Hour => Item("RTF").Value == 1;

        private string TimeText(DateTime ADateTime) => F_24Hour ? TimeStr(ADateTime) : ADateTime.ToString("h:mm:ss tt", CultureInfo.InvariantCulture);

        private static string FileName(int AFileNumber) => "TAGS" + AFileNumber.ToString("D4") + ".tag";

        public override void OnByte(byte AByte)
        {
            if (F_EraseConfirmPending && ((AByte == (byte)'y') || (AByte == (byte)'n')))
            {
                F_EraseConfirmPending = false;
                LineBuilder.Clear();
                if (AByte == (byte)'y')
                {
                    Tags.Clear();
                    SendLine("INF: Entire Memory erased");
                }
                else SendLine("INF: Erase cancelled");
                return;
            }
            base.OnByte(AByte);
        }

        protected override void OnLine(string ALine)
        {
            switch (ALine)
            {
                case "RFS":
                    SendLine("INF: Full Status Report");
                    DoReportVersions();
                    DoReportDateTime(false);
                    DoReportItems();
                    SendLine("  Stored Tags: " + Tags.Count.ToString(CultureInfo.InvariantCulture));
                    SendLine("INF: End Of Full Status Report");
                    return;
                case "RFV":
                case "RHV":
                    DoReportVersions();
                    return;
                case "RDT":
                    DoReportDateTime(true);
                    return;
                case "RNS":
                    {
                        // The noise the antenna hears wanders slowly around its floor.
                        double AWander = Math.Sin((DateTime.Now - PoweredOn).TotalSeconds / 7);
                        SendLine("INF: Noise Status Report");
                        SendLine("  FDX-B Noise: " + ((int)(220 + 40 * AWander)).ToString(CultureInfo.InvariantCulture) + " mV");
                        SendLine("  HDX Noise: " + ((int)(160 + 30 * AWander)).ToString(CultureInfo.InvariantCulture) + " mV");
                        SendLine("  Background Noise: " + ((int)(90 + 20 * AWander)).ToString(CultureInfo.InvariantCulture) + " mV");
                        return;
                    }
                case "RDD":
                    {
                        // The battery reading is worked out from the minutes since power-on, not
                        // measured as a real reader would measure it. The charge falls one percent
                        // every 6 minutes and stops at 5: after 60 minutes it is 90, giving 3300 +
                        // 9 × 90 = 4110 mV, and it never goes below 3345 mV.
                        int ACharge = Math.Max(5, 100 - (int)((DateTime.Now - PoweredOn).TotalMinutes / 6));
                        SendLine("INF: Diagnostic Data Report");
                        SendLine("  Battery Voltage: " + (3300 + 9 * ACharge).ToString(CultureInfo.InvariantCulture) + " mV");
                        SendLine("  Antenna Impedance: " + (12 + Item("EOL").Value / 25).ToString(CultureInfo.InvariantCulture) + " Ohm");
                        // The tuning capacitance is always 47 here, whatever the settings or the
                        // time, where a real reader reports what it measures.
                        SendLine("  Tuning Capacitance: 47");
                        return;
                    }
                case "FDP":
                    DoResetItems();
                    SendLine("INF: Factory Default Parameters Restored");
                    return;
                case "MFL":
                    foreach (int AFile in Tags.Select(x => x.FileNumber).Distinct().OrderBy(x => x))
                        SendLine(AFile.ToString(CultureInfo.InvariantCulture) + ": " + FileName(AFile) + " (" + Tags.Count(x => x.FileNumber == AFile).ToString(CultureInfo.InvariantCulture) + " tags)");
                    SendLine("Total Files: " + Tags.Select(x => x.FileNumber).Distinct().Count().ToString(CultureInfo.InvariantCulture));
                    return;
                case "MED":
                    DoDownload(0);
                    return;
                case "MEE":
                    SendLine("INF: Erase these files? y/n");
                    F_EraseConfirmPending = true;
                    return;
            }
            if (ALine.StartsWith("SDT"))
            {
                if (DateTime.TryParseExact(ALine.Substring(3), "yyyy-MM-dd,HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime ADateTime))
                {
                    ClockOffset = ADateTime - DateTime.Now;
                    SendLine("INF: Date/Time Set");
                }
                else SendLine("INF: Invalid Value " + ALine);
                return;
            }
            if ((ALine.StartsWith("MFD") || ALine.StartsWith("MFE")) && int.TryParse(ALine.Substring(3), NumberStyles.None, CultureInfo.InvariantCulture, out int AFileNumber))
            {
                if (ALine.StartsWith("MFD")) DoDownload(AFileNumber);
                else SendLine("INF: " + Tags.RemoveAll(x => x.FileNumber == AFileNumber).ToString(CultureInfo.InvariantCulture) + " tags erased from " + FileName(AFileNumber));
                return;
            }
            if (!DoSetItem(ALine)) SendLine("INF: Unknown Command " + ALine);
        }

        private void DoReportVersions()
        {
            // These version lines are fixed text, so they never change, unlike a real reader,
            // which reports the firmware and hardware it actually has.
            SendLine("  Application Firmware Version: 3.2.7");
            SendLine("  Hardware Revision: 4");
            SendLine("  Exciter Module Firmware Version: 1.0.9");
            SendLine("  Exciter Module Hardware Revision: 2");
            SendLine("  BT Module Firmware Version: 7.1.2.0");
        }

        /// <summary>
        /// The date year first, the time in the reader's time format (which the full status
        /// report lists with the other settings).
        /// </summary>
        private void DoReportDateTime(bool F_WithTimeFormat)
        {
            if (F_WithTimeFormat) SendLine("  Time Format: " + Item("RTF").ValueStr);
            SendLine("  Date: " + DateStr(Clock, 2));
            SendLine("  Time: " + TimeText(Clock));
        }

        /// <summary>
        /// Each file after its name, one record a tag: record number, date (year first), time,
        /// tag ID in the display format, then temperature and position when the tag has them; a
        /// short record is the tag ID alone. AFileNumber 0 downloads every file.
        /// </summary>
        private void DoDownload(int AFileNumber)
        {
            bool F_Hex = Item("RTD").Value == 0;
            foreach (var AFile in Tags.Where(x => (AFileNumber == 0) || (x.FileNumber == AFileNumber)).GroupBy(x => x.FileNumber).OrderBy(x => x.Key))
            {
                SendLine("File: " + FileName(AFile.Key));
                int ARecordNumber = 0;
                foreach (tSimTag ATag in AFile)
                {
                    ARecordNumber++;
                    if (Item("RRF").Value == 1) { SendLine(ATag.TagIDStr(F_Hex)); continue; }
                    string ARecord = ARecordNumber.ToString("D4") + " " + DateStr(ATag.ScanDateTime, 2) + " " + TimeText(ATag.ScanDateTime) + " " + ATag.TagIDStr(F_Hex);
                    if (!double.IsNaN(ATag.Temperature))
                        ARecord += (Item("RTU").Value == 1) ? " " + F1(ATag.Temperature * 9 / 5 + 32) + " F" : " " + F1(ATag.Temperature) + " C";
                    if (ATag.F_GPSPresent)
                        ARecord += " " + ATag.Latitude.ToString("+0.000000;-0.000000", CultureInfo.InvariantCulture) + " " + ATag.Longitude.ToString("+0.000000;-0.000000", CultureInfo.InvariantCulture);
                    SendLine(ARecord);
                }
            }
            SendLine("INF: Download Complete");
        }
    }
}
