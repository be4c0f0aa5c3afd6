// ReaderSim: stand-in of the RS601 reader (not the maker's firmware). Its commands are those of
// SettingsManager_RS601.cs and MainForm.RS601Reader.BioProbe.cs, MainForm.Download.cs,
// MainForm.Erase.DownloadColumns.Bluetooth.cs: the settings are packed words set with a letter and
// a value ended by CR ("A5", "Z10", "O1E", "I0123", "Y12", "S07", "B8D02CC"; "D<ddMMyy>" and
// "T<HHmmss>" set the clock, "C" erases the memory) and answered with "*" and the letter and value
// now held; the lower case letter alone queries a word. "G" downloads the memory ("GV" with the
// date and time of each tag) and ends with "*PR"; "l" and "f" give the fill and free levels.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ReaderSim
{
    public class tSimRS601 : tSimReader
    {
        private const int MemorySize = 2000;

        // The words: A read time (decimal), Z date format and separator, O power off time, I, Y,
        // S bit rate index and B, in hex of the widths the program sends.
        private readonly Dictionary<char, int> Words = new Dictionary<char, int>();
        private static readonly Dictionary<char, int> Widths = new Dictionary<char, int> { { 'Z', 2 }, { 'O', 2 }, { 'I', 4 }, { 'Y', 2 }, { 'S', 2 }, { 'B', 6 } };
        private static readonly Dictionary<char, int> Defaults = new Dictionary<char, int> { { 'A', 5 }, { 'Z', 0x00 }, { 'O', 0x1E }, { 'I', 0x0005 }, { 'Y', 0x2C }, { 'S', 0x07 }, { 'B', 0x8D02CC } };

        /// <summary>
        /// Set when "G" came and the reader waits a moment for the "V" that may follow it.
        /// </summary>
        private DateTime DownloadAsked = DateTime.MinValue;

        public tSimRS601()
        {
            foreach (var AEntry in Defaults) Words[AEntry.Key] = AEntry.Value;
            DoSeedTags();
        }

        private string WordStr(char ALetter) => "*" + ALetter + (Widths.TryGetValue(ALetter, out int AWidth) ? Words[ALetter].ToString("X" + AWidth) : Words[ALetter].ToString(CultureInfo.InvariantCulture));

        public override void OnTick()
        {
            if ((DownloadAsked != DateTime.MinValue) && (DownloadAsked.AddMilliseconds(300) < DateTime.Now))
            {
                DownloadAsked = DateTime.MinValue;
                DoDownload(false);
            }
        }

        public override void OnByte(byte AByte)
        {
            char AChar = (char)AByte;
            if (DownloadAsked != DateTime.MinValue)
            {
                DownloadAsked = DateTime.MinValue;
                if (AChar == 'V') { DoDownload(true); return; }
                DoDownload(false);
            }
            // The one-character commands come without CR, when no command is being typed.
            if (LineBuilder.Length == 0)
            {
                if (AChar == 'G') { DownloadAsked = DateTime.Now; return; }
                if (AChar == 'l') { SendLine("*L" + Tags.Count.ToString("D4")); return; }
                if (AChar == 'f') { SendLine("*F" + (MemorySize - Tags.Count).ToString("D4")); return; }
                if (Words.ContainsKey(char.ToUpperInvariant(AChar)) && char.IsLower(AChar)) { SendLine(WordStr(char.ToUpperInvariant(AChar))); return; }
            }
            base.OnByte(AByte);
        }

        protected override void OnLine(string ALine)
        {
            char ALetter = ALine[0];
            string AValue = ALine.Substring(1).Trim();
            if ((ALetter == 'C') && (AValue.Length == 0))
            {
                Tags.Clear();
                SendLine("*C");
                return;
            }
            if (((ALetter == 'D') || (ALetter == 'T')) &&
                DateTime.TryParseExact(AValue, (ALetter == 'D') ? "ddMMyy" : "HHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime AParsed))
            {
                DateTime AClock = Clock;
                DateTime ANew = (ALetter == 'D') ? AParsed.Date + AClock.TimeOfDay : AClock.Date + AParsed.TimeOfDay;
                ClockOffset = ANew - DateTime.Now;
                SendLine("*" + ALetter + AValue);
                return;
            }
            if (Words.ContainsKey(ALetter) &&
                int.TryParse(AValue, (ALetter == 'A') ? NumberStyles.None : NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out int AWord) &&
                (AValue.Length <= (Widths.TryGetValue(ALetter, out int AWidth) ? AWidth : 3)) && ((ALetter != 'A') || ((AWord >= 1) && (AWord <= 255))))
            {
                Words[ALetter] = AWord;
                SendLine(WordStr(ALetter));
                return;
            }
            SendLine("*?" + ALine);
        }

        /// <summary>
        /// One line a tag: record number, then with "GV" the date (in the order and with the
        /// separator of the Z word) and the time (24 or 12 hour, bit 4 of the I word), then the tag
        /// ID (decimal or hex, bits 0-1 of the B word); "*PR" and the count end it.
        /// </summary>
        private void DoDownload(bool F_WithDateTime)
        {
            string[] AOrders = { "MM{0}dd{0}yy", "dd{0}MM{0}yy", "yy{0}MM{0}dd" };
            string ADateFormat = string.Format(AOrders[Math.Min(2, (Words['Z'] >> 4) & 0x0F)], "/-.".Substring(Math.Min(2, Words['Z'] & 0x0F), 1));
            string ATimeFormat = (((Words['I'] >> 4) & 0x01) == 0) ? "HH:mm:ss" : "h:mm:ss tt";
            bool F_Hex = (Words['B'] & 0x03) == 1;
            int ARecordNumber = 0;
            foreach (tSimTag ATag in Tags)
            {
                ARecordNumber++;
                SendLine(ARecordNumber.ToString("D4") + " " +
                    (F_WithDateTime ? ATag.ScanDateTime.ToString(ADateFormat + " " + ATimeFormat, CultureInfo.InvariantCulture) + " " : "") + ATag.TagIDStr(F_Hex));
            }
            SendLine("*PR" + ARecordNumber.ToString("D4"));
        }
    }
}
