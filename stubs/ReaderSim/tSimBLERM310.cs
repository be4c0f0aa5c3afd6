// ReaderSim: stand-in of a BLE Data Logger with an RM310 reader attached (not the maker's
// firmware). The logger is tSimBLELogger; behind its direct channel the RM310 takes the one-letter
// commands of SettingsManager_RM310.cs and MainForm.BLERM310.cs, as the RS601 does: a letter and
// its value ended by CR sets a setting ("N12\r", "U2\r", "W30\r"), the letter in lower case sent
// alone asks for it ("n"), and both are answered with "*", the letter and the value held ("*N12");
// "C\r" erases its memory buffer ("*C") and "l" gives the number of tags in it ("*L0002").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ReaderSim
{
    public class tSimBLERM310 : tSimBLELogger
    {
        // The RM310's settings by letter: N reader ID, U unique mode (0 disabled, 1 enabled,
        // 2 delayed), W unique delay in seconds; each with its range.
        private readonly Dictionary<char, int> Words = new Dictionary<char, int> { { 'N', 1 }, { 'U', 0 }, { 'W', 10 } };
        private static readonly Dictionary<char, int[]> Ranges = new Dictionary<char, int[]> { { 'N', new[] { 0, 255 } }, { 'U', new[] { 0, 2 } }, { 'W', new[] { 1, 255 } } };

        /// <summary>
        /// The RM310's own memory buffer: the last tags it read, the last two the logger stored.
        /// </summary>
        private readonly List<tSimTag> Buffer;

        public tSimBLERM310() : base(1) { Buffer = Tags.Skip(Tags.Count - 2).ToList(); }

        protected override byte AttachedReaderID => (byte)Words['N'];

        private string WordStr(char ALetter) => "*" + ALetter + Words[ALetter].ToString(CultureInfo.InvariantCulture);

        protected override void OnDirectByte(byte AByte)
        {
            char AChar = (char)AByte;
            // The queries come without CR, when no command is being typed.
            if (LineBuilder.Length == 0)
            {
                if (AChar == 'l') { SendLine("*L" + Buffer.Count.ToString("D4")); return; }
                if (char.IsLower(AChar) && Words.ContainsKey(char.ToUpperInvariant(AChar))) { SendLine(WordStr(char.ToUpperInvariant(AChar))); return; }
            }
            if ((AByte == 13) || (AByte == 10))
            {
                string ALine = LineBuilder.ToString().Trim();
                LineBuilder.Clear();
                if (ALine.Length > 0) DoReaderLine(ALine);
            }
            else if ((AByte >= 32) && (AByte < 127)) LineBuilder.Append(AChar);
        }

        private void DoReaderLine(string ALine)
        {
            char ALetter = ALine[0];
            string AValue = ALine.Substring(1).Trim();
            if ((ALetter == 'C') && (AValue.Length == 0))
            {
                Buffer.Clear();
                SendLine("*C");
                return;
            }
            if (Ranges.TryGetValue(ALetter, out int[] ARange) &&
                int.TryParse(AValue, NumberStyles.None, CultureInfo.InvariantCulture, out int AWord) && (AWord >= ARange[0]) && (AWord <= ARange[1]))
            {
                Words[ALetter] = AWord;
                SendLine(WordStr(ALetter));
                return;
            }
            SendLine("*?" + ALine);
        }
    }
}
