/*
 * Builds and decodes the byte frames used to talk to an ASR650 reader: one nested class per
 * setting turns a chosen value into a Base64 command frame and turns a Base64 reply back into a
 * value. Outgoing frames come from CreateASR650Frame, and callers put a 0x10 before any payload
 * byte equal to 0x02, 0x03 or 0x10. Each Start...Async method returns a handler that only queues
 * incoming lines. A background task drains that queue, sends one request at a time through
 * OnSendArray and hands replies to the parameter it is waiting for. Results reach the caller only
 * through the update and completion callbacks.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using static DeviceMan.MainForm;


namespace DeviceMan
{
    /// <summary>
    /// Holds the per-setting parameter classes, the tSettings and diagnostics containers that
    /// gather them, the four reading tasks and the two frame helpers. It has no instance state; its
    /// only static fields are the three MUX type strings that tMUXType writes and the tasks compare
    /// against.
    /// </summary>
    public class SettingsManager_ASR650
    {
        /// <summary>
        /// Read-only text parameter: Command returns an empty string, so nothing is ever sent to
        /// set it, and its value comes only from ParseValue.
        /// </summary>
        public class tSerialNumber : SettingsManager_TextParam
        {
            public override string Title { get { return "S/N:"; } }

            public override string Command(string AValue) { return ""; }

            /// <summary>
            /// Accepts only an 11-byte reply whose bytes 1 and 2 are 6 and 8, matching the 0x08
            /// request the tasks send. It packs bytes 3 to 10 into a 64-bit number and shows it in
            /// decimal. Any other reply leaves ParamValue unchanged. A null string or text that is
            /// not valid Base64 throws inside the try and is swallowed, so a caller can pass every
            /// received line here without filtering.
            /// </summary>
            public override void ParseValue(string AString)
            {
                try
                {
                    if (AString.Length > 0)
                    {
                        var ABytes = Convert.FromBase64String(AString);
                        if ((ABytes.Length == 11) && (ABytes[1] == 6) && (ABytes[2] == 8))
                        {
                            // Each shift moves the bytes gathered so far up by 8 bits before the
                            // next one is added, so byte 3 ends up most significant. For example,
                            // bytes 3 to 10 of 00 00 00 00 00 00 01 02 give 258. Eight bytes fill
                            // the ulong exactly, so no value can overflow.
                            ulong ASerialNumber;
                            ASerialNumber = ABytes[3];
                            ASerialNumber <<= 8;
                            ASerialNumber += ABytes[4];
                            ASerialNumber <<= 8;
                            ASerialNumber += ABytes[5];
                            ASerialNumber <<= 8;
                            ASerialNumber += ABytes[6];
                            ASerialNumber <<= 8;
                            ASerialNumber += ABytes[7];
                            ASerialNumber <<= 8;
                            ASerialNumber += ABytes[8];
                            ASerialNumber <<= 8;
                            ASerialNumber += ABytes[9];
                            ASerialNumber <<= 8;
                            ASerialNumber += ABytes[10];
                            ParamValue = ASerialNumber.ToString();
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Read-only text parameter holding the reader's version string. The VersionMaj, VersionMin
        /// and VersionJoint properties turn that string into numbers, and the reading tasks use
        /// VersionJoint to decide which requests the firmware can answer.
        /// </summary>
        public class tFirmwareVersion : SettingsManager_TextParam
        {
            public override string Title { get { return "Version:"; } }

            public override string Command(string AValue) { return ""; }

            /// <summary>
            /// Accepts a reply longer than 3 bytes whose bytes 1 and 2 are 6 and 9, matching the
            /// 0x09 request. Everything from byte 3 to the end becomes the version text. Any other
            /// reply leaves the value unchanged, and decoding errors are swallowed.
            /// </summary>
            public override void ParseValue(string AString)
            {
                try
                {
                    if (AString.Length > 0)
                    {
                        var ABytes = Convert.FromBase64String(AString);
                        if ((ABytes.Length > 3) && (ABytes[1] == 6) && (ABytes[2] == 9))
                        {
                            var AStringBuilder = new StringBuilder();
                            // Each byte is cast straight to a char with no text decoding, so byte
                            // 0x41 becomes 'A' and bytes above 0x7F become the characters U+0080
                            // to U+00FF.
                            for (int i = 3; i < ABytes.Length; i++)
                                AStringBuilder.Append((char)ABytes[i]);

                            ParamValue = AStringBuilder.ToString();
                        }
                    }
                }
                catch
                {
                }
            }

            /// <summary>
            /// Removes every "ASR650" and every capital "V" from the stored text, then trims it.
            /// For example, "ASR650 V2.15" becomes "2.15". It returns an empty string while the
            /// parameter is not valid, and the numeric properties below then fall back to 0.
            /// </summary>
            public string VersionStr
            {
                get
                {
                    if (ParamValid)
                        return ParamValue.Replace("ASR650", "").Replace("V", "").Trim();
                    return "";
                }
            }

            /// <summary>
            /// Returns the part before the dot, but only when VersionStr splits into exactly two
            /// parts that both parse as integers. For example, "2.15" gives 2, while "2.15.1", "2"
            /// or "beta" give 0. The minor part is parsed only so that a malformed minor also
            /// forces 0.
            /// </summary>
            public int VersionMaj
            {
                get
                {
                    int AFWrVal;
                    if (ParamValid)
                    {
                        int AVersionMaj = 0;
                        int AVersionMin = 0;
                        var AComList = VersionStr.Split('.');
                        if ((AComList.Length == 2) && int.TryParse(AComList[0], out AVersionMaj) && int.TryParse(AComList[1], out AVersionMin))
                        {
                            AFWrVal = AVersionMaj;
                            return AFWrVal;
                        }
                    }

                    AFWrVal = 0;
                    return AFWrVal;
                }
            }

            /// <summary>
            /// Same two-part check as VersionMaj, returning the part after the dot: "2.15" gives
            /// 15. Any version string that fails the check gives 0.
            /// </summary>
            public int VersionMin
            {
                get
                {
                    int AFWrVal;
                    if (ParamValid)
                    {
                        int AVersionMaj = 0;
                        int AVersionMin = 0;
                        var AComList = VersionStr.Split('.');
                        if ((AComList.Length == 2) && int.TryParse(AComList[0], out AVersionMaj) && int.TryParse(AComList[1], out AVersionMin))
                        {
                            AFWrVal = AVersionMin;
                            return AFWrVal;
                        }
                    }
                    AFWrVal = 0;
                    return AFWrVal;
                }
            }

            /// <summary>
            /// Combines major and minor as major × 1000 + minor, so firmware versions compare as
            /// one integer. For example, "2.15" gives 2015 and "2.21" gives 2021, the two
            /// thresholds the reading tasks test. The minor is taken as a whole integer, so "2.5"
            /// gives 2005, not 2050. An unparsable version gives 0, which fails every threshold, so
            /// those reads are skipped.
            /// </summary>
            public int VersionJoint
            {
                get
                {
                    int AFWrVal;
                    if (ParamValid)
                    {
                        int AVersionMaj = 0;
                        int AVersionMin = 0;
                        var AComList = VersionStr.Split('.');
                        if ((AComList.Length == 2) && int.TryParse(AComList[0], out AVersionMaj) && int.TryParse(AComList[1], out AVersionMin))
                        {
                            AFWrVal = AVersionMaj * 1000 + AVersionMin;
                            return AFWrVal;
                        }
                    }

                    AFWrVal = 0;
                    return AFWrVal;
                }
            }
        }

        /// <summary>
        /// Reader ID limited to 1 to 239. IDs 2, 3 and 16 travel under substitute codes, because
        /// those bytes are the framing bytes that IsControlChar flags.
        /// </summary>
        public class tReaderID : SettingsManager_IntParam
        {
            public override string Title { get { return "Reader ID:"; } }
            public override decimal MinimumValue { get { return 1; } }
            public override decimal MaximumValue { get { return 239; } }
            public override decimal DefaultValue { get { return 1; } }

            /// <summary>
            /// Sends 0x28 0x36 and one ID byte. IDs 2, 3 and 16 are replaced by 0xF1, 0xF2 and
            /// 0xF3, which ParseValue maps back, so the ID byte never needs a 0x10 escape. For
            /// example, ID 16 is sent as 28 36 F3. Zero and anything from 0xF0 up are sent as ID 1,
            /// which keeps the substitute codes unambiguous. Converting a decimal to byte drops any
            /// fraction and throws for values outside 0 to 255.
            /// </summary>
            public override string Command(decimal AValue)
            {
                byte ACmdVal = (byte)AValue;   // use decimal parameter to assign an integer modem argument
                switch (ACmdVal)
                {
                    case 0: return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x36, 0x01 }));
                    case 2: return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x36, 0xF1 }));
                    case 3: return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x36, 0xF2 }));
                    case 16: return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x36, 0xF3 }));
                    // Covers every other ID. IDs from 0xF0 upward fall back to 1, and the rest,
                    // for example 5, are sent as the plain byte: 28 36 05.
                    default: if (ACmdVal >= 0xF0) return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x36, 0x01 })); return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x36, (byte)ACmdVal }));
                }
            }
            /// <summary>
            /// Accepts a 4-byte reply whose byte 1 is 6 and byte 2 is 0x29. Many other settings
            /// accept this same shape, so this parser must only receive the reply to the 0x29 0x36
            /// request. Byte 3 is turned back from the substitute codes: 0xF1, 0xF2 and 0xF3 become
            /// 2, 3 and 16, and any other byte is taken as the ID itself.
            /// </summary>
            public override void ParseValue(string AString)
            {
                try
                {
                    if (AString.Length > 0)
                    {
                        var ABytes = Convert.FromBase64String(AString);
                        if ((ABytes.Length == 4) && (ABytes[1] == 6) && (ABytes[2] == 0x29))
                        {
                            if (ABytes[3] == 0xF1) ParamValue = 2;
                            else if (ABytes[3] == 0xF2) ParamValue = 3;
                            else if (ABytes[3] == 0xF3) ParamValue = 16;
                            else ParamValue = ABytes[3];
                        }
                    }
                }
                catch
                {
                }
            }

            /// <summary>
            /// Formats the ID for display. The DEC choice gives three zero-padded decimal digits,
            /// for example 5 becomes "005". Any other format gives two hex digits, for example 16
            /// becomes "10" and 239 becomes "EF".
            /// </summary>
            public string ParamValueStr(tTagClass.tAntennaDisplayFormat ReaderIDFormat)
            {
                if (ReaderIDFormat == tTagClass.tAntennaDisplayFormat.DEC) return ((int)ParamValue).ToString("D3");
                return ((int)ParamValue).ToString("X2");
            }
        }

        /// <summary>
        /// Two-way choice between Scan (index 0) and Standby (index 1), read with the single-byte
        /// 0x97 request.
        /// </summary>
        public class tOperationMode : SettingsManager_ChoiceParam
        {
            public override string Title { get { return "Reader Operation Mode:"; } }
            public override decimal DefaultValue { get { return 0; } }
            public override string[] Values { get { return new string[] { "Scan", "Standby" }; } }

            /// <summary>
            /// The byte sense is inverted relative to the index: Scan (0) sends 0x96 0x01, and
            /// every other value sends 0x96 0x00. ParseValue applies the reverse mapping.
            /// </summary>
            public override string Command(decimal AValue)
            {
                if (AValue == 0) return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x96, 0x01 }));
                return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x96, 0x00 }));
            }
            /// <summary>
            /// Accepts a 4-byte reply with code 0x97. Byte 0x01 becomes 0 (Scan) and 0x00 becomes 1
            /// (Standby). Any other byte leaves the value unchanged, so the parameter stays
            /// undetected if it was never set.
            /// </summary>
            public override void ParseValue(string AString)
            {
                try
                {
                    if (AString.Length > 0)
                    {
                        var ABytes = Convert.FromBase64String(AString);
                        if ((ABytes.Length == 4) && (ABytes[1] == 6) && (ABytes[2] == 0x97))
                        {
                            if (ABytes[3] == 0x01) ParamValue = 0;
                            else if (ABytes[3] == 0x00) ParamValue = 1;
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Three-way choice of tag types, defaulting to index 2 (FDX + HDX). It is written with
        /// 0x28 0x33 and read with 0x29 0x33.
        /// </summary>
        public class tTagDetection : SettingsManager_ChoiceParam
        {
            public override string Title { get { return "Tag Detection:"; } }
            public override decimal DefaultValue { get { return 2; } }
            public override string[] Values { get { return new string[] { "FDX", "HDX", "FDX + HDX" }; } }

            /// <summary>
            /// Index 0 sends the byte 0x02. That byte is a framing byte, so it is sent as 10 02.
            /// Indices 1 and 2 send 0x04 and 0x06 unescaped.
            /// </summary>
            public override string Command(decimal AValue)
            {
                switch ((int)AValue)
                {
                    case 0: return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x33, 0x10, 0x02 }));
                    case 1: return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x33, 0x04 }));
                    // Any index outside 0 to 2 falls through to the FDX + HDX frame, the same one
                    // index 2 produces.
                    default:
                    case 2: return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x33, 0x06 }));
                }
            }
            /// <summary>
            /// The reply carries the unescaped byte, so 0x02, 0x04 and 0x06 map back to 0, 1 and 2.
            /// Other bytes leave the value unchanged. The 0x29 reply shape is shared with other
            /// settings, so the caller must only pass the reply to this parameter's request.
            /// </summary>
            public override void ParseValue(string AString)
            {
                try
                {
                    if (AString.Length > 0)
                    {
                        var ABytes = Convert.FromBase64String(AString);
                        if ((ABytes.Length == 4) && (ABytes[1] == 6) && (ABytes[2] == 0x29))
                        {
                            if (ABytes[3] == 0x02) ParamValue = 0;
                            else if (ABytes[3] == 0x04) ParamValue = 1;
                            else if (ABytes[3] == 0x06) ParamValue = 2;
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Five-way scan timing choice, defaulting to Standard (index 4). The constants below name
        /// the indexes so callers can test, for example, for the Custom entry without a bare 3.
        /// </summary>
        public class tScanTime : SettingsManager_ChoiceParam
        {
            public override string Title { get { return "Scan Time:"; } }
            public override decimal DefaultValue { get { return 4; } }
            public override string[] Values { get { return new string[] { "Fixed 100ms FDX / 20ms HDX", "Fixed 70ms  FDX / 20ms HDX", "Fixed 50ms  FDX / 20ms HDX", "Custom Timing", "Variable" }; } }

            // The indexes of Values by scan mode: the three fixed timings from slow to turbo, the
            // custom timing and the standard (variable) one.
            public const int SlowAdvanced = 0;
            public const int FastAdvanced = 1;
            public const int TurboAdvanced = 2;
            public const int Custom = 3;
            public const int Standard = 4;

            /// <summary>
            /// Each index sends one mode byte after 0x28 0x39. The bytes do not follow the index
            /// order: slow sends 0x00, fast sends 0x02 (escaped as 10 02), turbo sends 0x01, custom
            /// sends 0x06, and standard sends 0x03 (escaped as 10 03). Any index outside 0 to 4
            /// falls through to standard.
            /// </summary>
            public override string Command(decimal AValue)
            {
                switch ((int)AValue)
                {
                    case 0: return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x39, 0x00 }));  // MAN_CMD
                    case 1: return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x39, 0x10, 0x02 }));  // MAN_CMD
                    case 2: return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x39, 0x01 }));  // MAN_CMD
                    case 3: return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x39, 0x06 }));  // MAN_CMD
                    default:
                    case 4: return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x39, 0x10, 0x03 }));  // MAN_CMD
                }
            }
            /// <summary>
            /// Reverses the Command mapping from the unescaped reply byte. For example, a reply
            /// byte of 0x06 gives 3 (Custom), and 0x03 gives 4 (Standard). A byte that is not one
            /// of the five known codes leaves the value unchanged.
            /// </summary>
            public override void ParseValue(string AString)
            {
                try
                {
                    if (AString.Length > 0)
                    {
                        var ABytes = Convert.FromBase64String(AString);
                        if ((ABytes.Length == 4) && (ABytes[1] == 6) && (ABytes[2] == 0x29))
                        {
                            if (ABytes[3] == 0x00) ParamValue = 0;
                            else if (ABytes[3] == 0x02) ParamValue = 1;
                            else if (ABytes[3] == 0x01) ParamValue = 2;
                            else if (ABytes[3] == 0x03) ParamValue = 4;
                            else if (ABytes[3] == 0x06) ParamValue = 3;
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Minimum FDX-B cycle time for custom scan timing, 50 to 1000 in steps of 1. Only firmware
        /// with VersionJoint 2015 or above is asked for it; older firmware gets the default of 50.
        /// </summary>
        public class tCustomFDXBTime : SettingsManager_IntParam
        {
            public override string Title { get { return "FDXB:"; } }
            public override decimal MinimumValue { get { return 50; } }
            public override decimal MaximumValue { get { return 1000; } }
            public override decimal DefaultValue { get { return 50; } }
            public override decimal IncrementValue { get { return 1; } }

            /// <summary>
            /// Splits the value into four big-endian bytes. The first two go after the 0x06 0x48
            /// field marker, each preceded by 0x00 0x00, and the last two go after 0x06 0x49 in the
            /// same way. For example, 300 gives the bytes 00 00 01 2C, so the 0x48 field is sent as
            /// 00 00 00 00 and the 0x49 field as 00 00 01 2C. Any data byte equal to 0x02, 0x03 or
            /// 0x10 gets a 0x10 escape in front of it.
            /// </summary>
            public override string Command(decimal AValue)
            {
                uint AScanTime = (uint)AValue;
                // Shifting by 24, 16, 8 and 0 and casting to byte keeps one byte each, most
                // significant first. This works because a uint of at most 1000 fits in the lower
                // two bytes, so the upper two are zero.
                byte[] ABytes = new byte[] { (byte)(AScanTime >> 24), (byte)(AScanTime >> 16), (byte)(AScanTime >> 8), (byte)AScanTime };

                List<byte> ACommand = new List<byte> { 0x2B, 0x06, 0x48 };   // Frame Type Code: Custom Timing FDX, Minimum Cycle Period
                ACommand.AddRange(new byte[] { 0x00, 0x00 });
                // Escapes apply only to the four value bytes. The fixed 0x00 padding and the field
                // markers are never framing bytes, so they go out as written.
                if (IsControlChar(ABytes[0])) ACommand.Add(0x10);
                ACommand.Add(ABytes[0]);
                if (IsControlChar(ABytes[1])) ACommand.Add(0x10);
                ACommand.Add(ABytes[1]);
                ACommand.AddRange(new byte[] { 0x06, 0x49, 0x00, 0x00 });   // Maximum Cycle Period
                if (IsControlChar(ABytes[2])) ACommand.Add(0x10);
                ACommand.Add(ABytes[2]);
                if (IsControlChar(ABytes[3])) ACommand.Add(0x10);
                ACommand.Add(ABytes[3]);
                ACommand.Add(0x00);   // memory

                return Convert.ToBase64String(CreateASR650Frame(ACommand.ToArray()));
            }
            /// <summary>
            /// Accepts a 16-byte reply with code 0x2C that carries 0x06 0x48 at bytes 3 and 4 and
            /// 0x06 0x49 at bytes 9 and 10. Bytes 5 to 8 and 11 to 14 are two big-endian 32-bit
            /// times. The custom-HDX class runs exactly the same checks on the same reply, so one
            /// reply either fills both parameters or neither. The tasks rely on this when they feed
            /// each line to both and wait for both.
            /// </summary>
            public override void ParseValue(string AString)
            {
                try
                {
                    if (AString.Length > 0)
                    {
                        var ABytes = Convert.FromBase64String(AString);
                        if ((ABytes.Length == 16) && (ABytes[1] == 6) && (ABytes[2] == 0x2C) && (ABytes[3] == 0x06) && (ABytes[4] == 0x48) && (ABytes[9] == 0x06) && (ABytes[10] == 0x49))
                        {
                            uint ATime0;
                            uint ATime1;

                            ATime0 = ABytes[5];
                            ATime0 <<= 8;
                            ATime0 += ABytes[6];
                            ATime0 <<= 8;
                            ATime0 += ABytes[7];
                            ATime0 <<= 8;
                            ATime0 += ABytes[8];

                            ATime1 = ABytes[11];
                            ATime1 <<= 8;
                            ATime1 += ABytes[12];
                            ATime1 <<= 8;
                            ATime1 += ABytes[13];
                            ATime1 <<= 8;
                            ATime1 += ABytes[14];
                            // Both times must be in range even though only ATime0 is kept here. A
                            // reply with the first value at 50 to 1000 but the second outside 4 to
                            // 1000 leaves this parameter untouched too. The value goes through
                            // ParamValueOverride instead of ParamValue.
                            if ((ATime0 >= 50) && (ATime0 <= 1000) && (ATime1 >= 4) && (ATime1 <= 1000))
                                ParamValueOverride = ATime0;
                        }
                    }
                }
                catch
                {
                }
            }

            /// <summary>
            /// Plain decimal text of the current value, used when the status report shows a custom
            /// timing.
            /// </summary>
            public string ParamValueStr { get { return ParamValue.ToString(); } }
        }

        /// <summary>
        /// Custom HDX time, 4 to 1000 in steps of 1, defaulting to 20. It is read from the same
        /// 0x2C reply as the custom FDX-B time.
        /// </summary>
        public class tCustomHDXTime : SettingsManager_IntParam
        {
            public override string Title { get { return "HDX:"; } }
            public override decimal MinimumValue { get { return 4; } }
            public override decimal MaximumValue { get { return 1000; } }
            public override decimal DefaultValue { get { return 20; } }
            public override decimal IncrementValue { get { return 1; } }

            /// <summary>
            /// Same frame and range checks as the FDX-B parser, but it keeps the second field
            /// (bytes 11 to 14). For example, a reply with 00 00 00 50 and 00 00 00 14 in those
            /// fields gives FDX-B 80 and HDX 20.
            /// </summary>
            public override void ParseValue(string AString)
            {
                try
                {
                    if (AString.Length > 0)
                    {
                        var ABytes = Convert.FromBase64String(AString);
                        if ((ABytes.Length == 16) && (ABytes[1] == 6) && (ABytes[2] == 0x2C) && (ABytes[3] == 0x06) && (ABytes[4] == 0x48) && (ABytes[9] == 0x06) && (ABytes[10] == 0x49))
                        {
                            uint ATime0;
                            uint ATime1;

                            ATime0 = ABytes[5];
                            ATime0 <<= 8;
                            ATime0 += ABytes[6];
                            ATime0 <<= 8;
                            ATime0 += ABytes[7];
                            ATime0 <<= 8;
                            ATime0 += ABytes[8];

                            ATime1 = ABytes[11];
                            ATime1 <<= 8;
                            ATime1 += ABytes[12];
                            ATime1 <<= 8;
                            ATime1 += ABytes[13];
                            ATime1 <<= 8;
                            ATime1 += ABytes[14];
                            // Checking ATime0 as well means a reply with an out-of-range FDX-B
                            // time is rejected here too, so the two custom parameters always
                            // accept or reject together.
                            if ((ATime0 >= 50) && (ATime0 <= 1000) && (ATime1 >= 4) && (ATime1 <= 1000))
                                ParamValueOverride = ATime1;
                        }
                    }
                }
                catch
                {
                }
            }

            public string ParamValueStr { get { return ParamValue.ToString(); } }
        }

        /// <summary>
        /// Number of scans per antenna, 1 to 10. Unlike most settings, it has its own single-byte
        /// codes, 0xC3 to write and 0xC4 to read, with no 0x28/0x29 prefix.
        /// </summary>
        public class tScanSpeed : SettingsManager_IntParam
        {
            public override string Title { get { return "Scans Per Antenna:"; } }
            public override decimal MinimumValue { get { return 1; } }
            public override decimal MaximumValue { get { return 10; } }
            public override decimal DefaultValue { get { return 1; } }
            public override decimal IncrementValue { get { return 1; } }

            /// <summary>
            /// Sends 0xC3 followed by the count. Within the 1 to 10 range, counts 2 and 3 are
            /// framing bytes, so 3 goes out as C3 10 03, while 5 goes out as C3 05.
            /// </summary>
            public override string Command(decimal AValue)
            {
                byte ACmdVal = (byte)AValue;   // use decimal parameter to assign an integer modem argument
                if (IsControlChar(ACmdVal))
                    return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0xC3, 0x10, ACmdVal }));
                return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0xC3, ACmdVal }));
            }
            /// <summary>
            /// Accepts a 4-byte reply with code 0xC4 and takes byte 3 as the count, with no range
            /// check against 1 to 10.
            /// </summary>
            public override void ParseValue(string AString)
            {
                try
                {
                    if (AString.Length > 0)
                    {
                        var ABytes = Convert.FromBase64String(AString);
                        if ((ABytes.Length == 4) && (ABytes[1] == 6) && (ABytes[2] == 0xC4))
                            ParamValue = ABytes[3];
                    }
                }
                catch
                {
                }
            }

            public string ParamValueStr { get { return ParamValue.ToString(); } }
        }

        /// <summary>
        /// FDX sensitivity, 1 to 100, default 100. It is written with 0x28 0x51 and read with 0x29
        /// 0x51.
        /// </summary>
        public class tFDXSensitivity : SettingsManager_IntParam
        {
            public override string Title { get { return "FDX Sensitivity:"; } }
            public override decimal MinimumValue { get { return 1; } }
            public override decimal MaximumValue { get { return 100; } }
            public override decimal DefaultValue { get { return 100; } }
            public override decimal IncrementValue { get { return 1; } }

            /// <summary>
            /// Appends the value byte after 0x28 0x51, escaped when it is 2, 3 or 16. For example,
            /// 16 becomes 28 51 10 10, and 80 becomes 28 51 50.
            /// </summary>
            public override string Command(decimal AValue)
            {
                byte ACmdVal = (byte)AValue;   // use decimal parameter to assign an integer modem argument
                if (IsControlChar(ACmdVal))
                    return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x51, 0x10, ACmdVal }));
                return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x51, ACmdVal }));
            }
            /// <summary>
            /// Takes byte 3 of any 4-byte reply with code 0x29. The same shape answers many other
            /// requests, so this must only receive the reply that follows the 0x29 0x51 request, as
            /// the tasks arrange.
            /// </summary>
            public override void ParseValue(string AString)
            {
                try
                {
                    if (AString.Length > 0)
                    {
                        var ABytes = Convert.FromBase64String(AString);
                        if ((ABytes.Length == 4) && (ABytes[1] == 6) && (ABytes[2] == 0x29))
                            ParamValue = ABytes[3];
                    }
                }
                catch
                {
                }
            }

            public string ParamValueStr { get { return ParamValue.ToString(); } }
        }

        /// <summary>
        /// HDX sensitivity, 1 to 100, default 100. It mirrors the FDX one but uses sub-code 0x52.
        /// </summary>
        public class tHDXSensitivity : SettingsManager_IntParam
        {
            public override string Title { get { return "HDX Sensitivity:"; } }
            public override decimal MinimumValue { get { return 1; } }
            public override decimal MaximumValue { get { return 100; } }
            public override decimal DefaultValue { get { return 100; } }
            public override decimal IncrementValue { get { return 1; } }

            /// <summary>
            /// Same layout as the FDX sensitivity command with 0x52 in place of 0x51. For example,
            /// 3 becomes 28 52 10 03.
            /// </summary>
            public override string Command(decimal AValue)
            {
                byte ACmdVal = (byte)AValue;   // use decimal parameter to assign an integer modem argument
                if (IsControlChar(ACmdVal))
                    return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x52, 0x10, ACmdVal }));
                return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x52, ACmdVal }));
            }
            /// <summary>
            /// Takes byte 3 of any 4-byte 0x29 reply unchecked. The tasks call it only after the
            /// 0x29 0x52 request, which keeps it from catching another setting's answer.
            /// </summary>
            public override void ParseValue(string AString)
            {
                try
                {
                    if (AString.Length > 0)
                    {
                        var ABytes = Convert.FromBase64String(AString);
                        if ((ABytes.Length == 4) && (ABytes[1] == 6) && (ABytes[2] == 0x29))
                            ParamValue = ABytes[3];
                    }
                }
                catch
                {
                }
            }

            public string ParamValueStr { get { return ParamValue.ToString(); } }
        }

        /// <summary>
        /// Five fixed power levels, defaulting to index 3. Each level is one byte after 0x28 0x45
        /// 0x10.
        /// </summary>
        public class tRFPower : SettingsManager_ChoiceParam
        {
            public override string Title { get { return "RF Power:"; } }
            public override decimal DefaultValue { get { return 3; } }
            public override string[] Values { get { return new string[] { "Level 1, Vex = 3.75V", "Level 2, Vex = 7.5V", "Level 3, Vex = 9.0V", "Level 4, Vex = 10.5V", "Level 5, Vex = 12.0V" }; } }

            /// <summary>
            /// Index 0 to 4 picks the byte 0x14, 0x1E, 0x32, 0x46 or 0x64 (20, 30, 50, 70, 100).
            /// Any other index falls through to the highest level.
            /// </summary>
            public override string Command(decimal AValue)
            {
                switch ((int)AValue)
                {
                    case 0: return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x45, 0x10, 0x14 }));
                    case 1: return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x45, 0x10, 0x1E }));
                    case 2: return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x45, 0x10, 0x32 }));
                    case 3: return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x45, 0x10, 0x46 }));
                    default:
                    case 4: return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x45, 0x10, 0x64 }));
                }
            }
            /// <summary>
            /// Maps the reply byte by ranges rather than exact matches, so values between the sent
            /// levels round down to the lower one. For example, 0x28 (40) is below 0x32 and gives
            /// index 1. Each byte Command sends lands in its own range, so written levels read back
            /// unchanged.
            /// </summary>
            public override void ParseValue(string AString)
            {
                try
                {
                    if (AString.Length > 0)
                    {
                        var ABytes = Convert.FromBase64String(AString);
                        if ((ABytes.Length == 4) && (ABytes[1] == 6) && (ABytes[2] == 0x29))
                        {
                            // The thresholds are the level bytes 1 to 4 themselves. Anything below
                            // 0x1E, including 0, counts as level 1, and anything from 0x64 up
                            // counts as level 5.
                            if (ABytes[3] < 0x1E) ParamValue = 0;
                            else if (ABytes[3] < 0x32) ParamValue = 1;
                            else if (ABytes[3] < 0x46) ParamValue = 2;
                            else if (ABytes[3] < 0x64) ParamValue = 3;
                            else ParamValue = 4;
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Startup delay in seconds, using the full byte range 0 to 255. It is written with 0x28
        /// 0x54 and read with 0x29 0x54.
        /// </summary>
        public class tStartupDelay : SettingsManager_IntParam
        {
            public override string Title { get { return "Reader Startup Delay in Seconds:"; } }
            public override decimal MinimumValue { get { return 0; } }
            public override decimal MaximumValue { get { return 255; } }
            public override decimal DefaultValue { get { return 0; } }
            public override decimal IncrementValue { get { return 1; } }

            /// <summary>
            /// The value byte follows 0x28 0x54 and is escaped when it is 2, 3 or 16. For example,
            /// 2 seconds goes out as 28 54 10 02, and 0 as 28 54 00.
            /// </summary>
            public override string Command(decimal AValue)
            {
                byte ACmdVal = (byte)AValue;   // use decimal parameter to assign an integer modem argument
                if (IsControlChar(ACmdVal))
                    return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x54, 0x10, ACmdVal }));
                return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x54, ACmdVal }));
            }
            /// <summary>
            /// Takes byte 3 of a 4-byte 0x29 reply as the seconds. All 256 byte values are in
            /// range, so any such reply is accepted.
            /// </summary>
            public override void ParseValue(string AString)
            {
                try
                {
                    if (AString.Length > 0)
                    {
                        var ABytes = Convert.FromBase64String(AString);
                        if ((ABytes.Length == 4) && (ABytes[1] == 6) && (ABytes[2] == 0x29))
                            ParamValue = ABytes[3];
                    }
                }
                catch
                {
                }
            }

            public string ParamValueStr { get { return ParamValue.ToString(); } }
        }

        /// <summary>
        /// On/off switch written with 0x28 0x3F and read with 0x29 0x3F.
        /// </summary>
        public class tBackgroundTuning : SettingsManager_ToggleSwitchParam
        {
            public override string Title { get { return "Background Tuning:"; } }
            public override string[] Values { get { return new string[] { "Disabled", "Enabled" }; } }

            /// <summary>
            /// True sends 0x01 and false sends 0x00. Neither is a framing byte, so no escape is
            /// needed.
            /// </summary>
            public override string Command(bool AValue)
            {
                if (AValue) return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x3F, 0x01 }));
                return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x3F, 0x00 }));
            }
            /// <summary>
            /// Only reply bytes 0x01 and 0x00 change the value. Any other byte in an otherwise
            /// matching reply is ignored, leaving the switch undetected if it was never set.
            /// </summary>
            public override void ParseValue(string AString)
            {
                try
                {
                    if (AString.Length > 0)
                    {
                        var ABytes = Convert.FromBase64String(AString);
                        if ((ABytes.Length == 4) && (ABytes[1] == 6) && (ABytes[2] == 0x29))
                        {
                            if (ABytes[3] == 0x01) ParamValue = true;
                            else if (ABytes[3] == 0x00) ParamValue = false;
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// On/off switch for RSSI, written with 0x28 0x47. Only firmware with VersionJoint 2015 or
        /// above is asked for it.
        /// </summary>
        public class tRSSI : SettingsManager_ToggleSwitchParam
        {
            public override string Title { get { return "RSSI:"; } }
            public override string[] Values { get { return new string[] { "Disabled", "Enabled" }; } }

            /// <summary>
            /// Same two-byte-value scheme as background tuning: 28 47 01 for on, 28 47 00 for off.
            /// </summary>
            public override string Command(bool AValue)
            {
                if (AValue) return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x47, 0x01 }));
                return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x47, 0x00 }));
            }
            /// <summary>
            /// Accepts a 4-byte 0x29 reply with byte 3 equal to 0 or 1. The shape is shared, so the
            /// tasks call this only right after the 0x29 0x47 request.
            /// </summary>
            public override void ParseValue(string AString)
            {
                try
                {
                    if (AString.Length > 0)
                    {
                        var ABytes = Convert.FromBase64String(AString);
                        if ((ABytes.Length == 4) && (ABytes[1] == 6) && (ABytes[2] == 0x29))
                        {
                            if (ABytes[3] == 0x01) ParamValue = true;
                            else if (ABytes[3] == 0x00) ParamValue = false;
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Read-only text naming the installed multiplexer. The tasks compare its value with
        /// tMUX16Type to decide whether antennas 9 to 16 exist.
        /// </summary>
        public class tMUXType : SettingsManager_TextParam
        {
            public override string Title { get { return "MUX Type:"; } }
            public override string Command(string AValue) { return ""; }

            /// <summary>
            /// Accepts a 4-byte reply with code 0xC5. The known byte values map to "N/A" or to the
            /// shared static MUX strings. Any other byte shows as "Unknown (" plus two hex digits,
            /// for example 0x04 gives "Unknown (04)".
            /// </summary>
            public override void ParseValue(string AString)
            {
                try
                {
                    if (AString.Length > 0)
                    {
                        var ABytes = Convert.FromBase64String(AString);
                        if ((ABytes.Length == 4) && (ABytes[1] == 6) && (ABytes[2] == 0xC5))
                        {
                            switch (ABytes[3])
                            {
                                // The default case comes first but still matches only bytes not
                                // listed in the other cases. Case order in a C# switch does not
                                // affect which label matches.
                                default:
                                    ParamValue = "Unknown (" + ABytes[3].ToString("X2") + ")";
                                    break;
                                case 0x00:  // no MUX detected
                                    ParamValue = "N/A";
                                    break;
                                case 0x02:  // MUX-2 detected
                                    ParamValue = tMUX2Type;
                                    break;
                                case 0x08:  // MUX-8 detected
                                    ParamValue = tMUX8Type;
                                    break;
                                case 0x10:  // MUX-16 detected
                                    ParamValue = tMUX16Type;
                                    break;
                            }
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Read-only text showing the module code from the 0x70 request as two hex digits.
        /// </summary>
        public class tModuleType : SettingsManager_TextParam
        {
            public override string Title { get { return "Module Type:"; } }
            public override string Command(string AValue) { return ""; }

            /// <summary>
            /// Accepts a 4-byte reply with code 0x70 and formats byte 3 in upper-case hex, for
            /// example 0x0A gives "0A".
            /// </summary>
            public override void ParseValue(string AString)
            {
                try
                {
                    if (AString.Length > 0)
                    {
                        var ABytes = Convert.FromBase64String(AString);
                        if ((ABytes.Length == 4) && (ABytes[1] == 6) && (ABytes[2] == 0x70))
                            ParamValue = ABytes[3].ToString("X2");
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Bit mask of enabled antennas, where bit i means antenna i + 1. The full 0 to 65535 range
        /// covers 16 antennas, and the default of 65535 enables all of them.
        /// </summary>
        public class tActiveAntennas : SettingsManager_IntParam
        {
            public override string Title { get { return "Active Antennas:"; } }
            public override decimal MinimumValue { get { return 0; } }
            public override decimal MaximumValue { get { return 65535; } }
            public override decimal DefaultValue { get { return 65535; } }
            public override decimal IncrementValue { get { return 1; } }

            /// <summary>
            /// Sends 0xC1 and the mask in little-endian order, low byte first, unlike the
            /// big-endian fields elsewhere. Each byte is escaped on its own, so 0x0210 goes out as
            /// C1 10 10 10 02.
            /// </summary>
            public override string Command(decimal AValue)
            {
                int ACmdVal = (int)AValue;   // use decimal parameter to assign an integer modem argument
                // Casting the int to byte keeps the low 8 bits, and shifting by 8 first gives the
                // high byte. Values above 65535 cannot reach here because of MaximumValue.
                byte[] ABytes = new byte[] { (byte)ACmdVal, (byte)(ACmdVal >> 8) };

                List<byte> ACommand = new List<byte> { 0xC1 };
                if (IsControlChar(ABytes[0])) ACommand.Add(0x10);
                ACommand.Add(ABytes[0]);
                if (IsControlChar(ABytes[1])) ACommand.Add(0x10);
                ACommand.Add(ABytes[1]);

                return Convert.ToBase64String(CreateASR650Frame(ACommand.ToArray()));
            }
            /// <summary>
            /// Accepts a 5-byte reply with code 0xC2. Byte 3 is the low half and byte 4 the high
            /// half of the mask, matching the order Command uses.
            /// </summary>
            public override void ParseValue(string AString)
            {
                try
                {
                    if (AString.Length > 0)
                    {
                        var ABytes = Convert.FromBase64String(AString);
                        if ((ABytes.Length == 5) && (ABytes[1] == 6) && (ABytes[2] == 0xC2))
                        {
                            UInt16 AAntennas;
                            // High byte first, shifted up, then the low byte added. For example,
                            // bytes 3 and 4 of 05 01 give 0x0105, which means antennas 1, 3 and 9.
                            AAntennas = ABytes[4];
                            AAntennas <<= 8;
                            AAntennas += ABytes[3];
                            ParamValue = AAntennas;
                        }
                    }
                }
                catch
                {
                }
            }

            /// <summary>
            /// Lists the one-based numbers of the set bits, joined with dashes. For example, 0x0005
            /// gives "1-3" and 0x0105 gives "1-3-9". A zero mask gives an empty string. Only the
            /// low 16 bits are inspected.
            /// </summary>
            public string ParamValueStr
            {
                get
                {
                    var AList = new List<int>();  // convert value into a list of active antenna indexes starting from 1
                    for (int i = 0; i < 16; i++)
                        if (((int)ParamValue & (1 << i)) > 0) AList.Add(i + 1);
                    string AResult = "";
                    foreach (int AVal in AList)
                    {
                        if (AResult.Length > 0) AResult += "-";
                        AResult += AVal.ToString();
                    }
                    return AResult;
                }
            }
        }

        /// <summary>
        /// Four sync modes, defaulting to No Sync. They are written with 0x28 0x42 and read with
        /// 0x29 0x42.
        /// </summary>
        public class tSyncMode : SettingsManager_ChoiceParam
        {
            public override string Title { get { return "Sync. Mode:"; } }
            public override decimal DefaultValue { get { return 0; } }
            public override string[] Values { get { return new string[] { "No Sync.", "Wireless Sync.", "Wired Sync.", "Wired Sync. Slave Only" }; } }

            /// <summary>
            /// Modes 2 and 3 are framing bytes and go out escaped, as 10 02 and 10 03. Mode 1 is
            /// sent plainly, and 0 or any unknown index sends 0x00.
            /// </summary>
            public override string Command(decimal AValue)
            {
                switch ((int)AValue)
                {
                    case 1: return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x42, 0x01 }));
                    case 2: return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x42, 0x10, 0x02 }));
                    case 3: return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x42, 0x10, 0x03 }));
                    default: return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x42, 0x00 }));
                }
            }
            /// <summary>
            /// Accepts a 4-byte 0x29 reply only when byte 3 is at most 4, so larger bytes leave the
            /// value unchanged.
            /// </summary>
            public override void ParseValue(string AString)
            {
                try
                {
                    if (AString.Length > 0)
                    {
                        var ABytes = Convert.FromBase64String(AString);
                        if ((ABytes.Length == 4) && (ABytes[1] == 6) && (ABytes[2] == 0x29) && (ABytes[3] <= 4))
                        {
                            // Byte 4 has no entry in Values and is shown as index 0, so readers
                            // reporting 0 or 4 both appear as No Sync.
                            if (ABytes[3] == 4) ParamValue = 0;
                            else ParamValue = ABytes[3];
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Read-only text of the current sync role. Only firmware with VersionJoint 2021 or above
        /// is asked, with the A8 73 request. Older firmware gets "N/A".
        /// </summary>
        public class tSyncStatus : SettingsManager_TextParam
        {
            public override string Title { get { return "Sync. Status:"; } }

            public override string Command(string AValue) { return ""; }

            /// <summary>
            /// Accepts a reply of at least 9 bytes with code 0xA8, followed by 0x06 and 0x73 at
            /// bytes 3 and 4. Bytes after byte 8 are ignored.
            /// </summary>
            public override void ParseValue(string AString)
            {
                try
                {
                    if (AString.Length > 0)
                    {
                        var ABytes = Convert.FromBase64String(AString);
                        if ((ABytes.Length >= 9) && (ABytes[1] == 6) && (ABytes[2] == 0xA8) && (ABytes[3] == 6) && (ABytes[4] == 0x73))
                        {
                            // Bytes 5 to 8 form a big-endian 32-bit status. Only 0, 1 and 2 have
                            // names, and every other value, including large ones, shows as "N/A".
                            uint AStatus = ABytes[5];
                            AStatus <<= 8;
                            AStatus += ABytes[6];
                            AStatus <<= 8;
                            AStatus += ABytes[7];
                            AStatus <<= 8;
                            AStatus += ABytes[8];
                            switch (AStatus)
                            {
                                case 0: ParamValue = "Off"; break;
                                case 1: ParamValue = "Slave"; break;
                                case 2: ParamValue = "Master"; break;
                                default: ParamValue = "N/A"; break;
                            }
                        }
                    }
                }
                catch
                {
                }
            }

            public string ParamValueStr { get { return ParamValue.ToString(); } }
        }

        /// <summary>
        /// Wireless sync level 0 to 255, defaulting to 255. It is read only from firmware with
        /// VersionJoint 2021 or above.
        /// </summary>
        public class tWirelessSync : SettingsManager_IntParam
        {
            public override string Title { get { return "Wireless Sync.:"; } }
            public override decimal MinimumValue { get { return 0; } }
            public override decimal MaximumValue { get { return 255; } }
            public override decimal DefaultValue { get { return 255; } }
            public override decimal IncrementValue { get { return 1; } }

            /// <summary>
            /// The level byte follows 0x28 0x3A and is escaped when it is 2, 3 or 16. For example,
            /// 255 goes out as 28 3A FF.
            /// </summary>
            public override string Command(decimal AValue)
            {
                byte ACmdVal = (byte)AValue;   // use decimal parameter to assign an integer modem argument
                if (IsControlChar(ACmdVal))
                    return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x3A, 0x10, ACmdVal }));
                return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x3A, ACmdVal }));
            }
            /// <summary>
            /// Takes byte 3 of a 4-byte 0x29 reply, accepting all 256 values. The shape is shared
            /// with other settings, so only the reply to 0x29 0x3A should reach it.
            /// </summary>
            public override void ParseValue(string AString)
            {
                try
                {
                    if (AString.Length > 0)
                    {
                        var ABytes = Convert.FromBase64String(AString);
                        if ((ABytes.Length == 4) && (ABytes[1] == 6) && (ABytes[2] == 0x29))
                            ParamValue = ABytes[3];
                    }
                }
                catch
                {
                }
            }

            /// <summary>
            /// Shows 0 as "OFF" and 255 as "AUTO". Other values are scaled by 3.287 / 254 and shown
            /// with three decimals plus "V". For example, 254 gives "3.287V" and 1 gives "0.013V".
            /// Decimal arithmetic keeps the division exact enough that 254 shows as exactly 3.287.
            /// </summary>
            public static string FormatValue(decimal AValue)
            {
                if (AValue == 0) return "OFF";
                if (AValue == 255) return "AUTO";
                // The cast makes 3.287 a decimal, so the whole expression stays in decimal. The
                // "f3" format then rounds to three places.
                return (AValue * (decimal)3.287 / 254).ToString("f3") + "V";
            }

            public string ParamValueStr { get { return FormatValue(ParamValue); } }
        }

        /// <summary>
        /// Two-way phase choice for wired sync: index 0 for 0° and index 1 for 180°.
        /// </summary>
        public class tWiredSync : SettingsManager_ChoiceParam
        {
            public override string Title { get { return "Wired Sync.:"; } }
            public override decimal DefaultValue { get { return 0; } }
            public override string[] Values { get { return new string[] { "0°", "180°" }; } }

            /// <summary>
            /// Index 0 sends 28 43 00, and every other value sends 28 43 01.
            /// </summary>
            public override string Command(decimal AValue)
            {
                if (AValue == 0) return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x43, 0x00 }));
                return Convert.ToBase64String(CreateASR650Frame(new byte[] { 0x28, 0x43, 0x01 }));
            }
            /// <summary>
            /// Accepts a 4-byte 0x29 reply only when byte 3 is 0 or 1, so unexpected bytes cannot
            /// select an index with no entry in Values.
            /// </summary>
            public override void ParseValue(string AString)
            {
                try
                {
                    if (AString.Length > 0)
                    {
                        var ABytes = Convert.FromBase64String(AString);
                        if ((ABytes.Length == 4) && (ABytes[1] == 6) && (ABytes[2] == 0x29) && (ABytes[3] <= 1))
                            ParamValue = ABytes[3];
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Read-only text of the supply voltage. Only the status report task reads it, using the
        /// single-byte 0x51 request.
        /// </summary>
        public class tInputVoltage : SettingsManager_TextParam
        {
            public override string Title { get { return "Input Voltage:"; } }
            public override string Command(string AValue) { return ""; }

            /// <summary>
            /// Accepts a 10-byte reply with code 0x51. Bytes 3 and 4 form a big-endian 16-bit
            /// number, which is divided by 1000 and shown with one decimal. For example, 2E E0 is
            /// 12000 and gives "12.0". Bytes 5 to 9 are not read.
            /// </summary>
            public override void ParseValue(string AString)
            {
                try
                {
                    if (AString.Length > 0)
                    {
                        var ABytes = Convert.FromBase64String(AString);
                        if ((ABytes.Length == 10) && (ABytes[1] == 6) && (ABytes[2] == 0x51))
                        {
                            // Shifting a byte produces an int. The inner cast to UInt16 keeps the
                            // high part to 16 bits before the low byte is added, and the outer
                            // cast keeps the sum to 16 bits too.
                            decimal AValue = (UInt16)((UInt16)(ABytes[3] << 8) + ABytes[4]);
                            ParamValue = (AValue / 1000).ToString("f1");
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Shared by tMUXType.ParseValue and the task comparisons. Both read the same fields, so
        /// the != test against tMUX16Type stays consistent even if the text is changed, provided it
        /// changes before parsing.
        /// </summary>
        public static string tMUX2Type = "MUX-2";
        public static string tMUX8Type = "MUX-8";
        public static string tMUX16Type = "MUX-16";

        /// <summary>
        /// One instance of every setting parameter, filled by StartReadingSettingsAsync and by the
        /// status report task. The ParamsList built in the constructor drives the aggregate checks.
        /// </summary>
        public class tSettings
        {
            public tSerialNumber SerialNumber = new tSerialNumber();
            public tFirmwareVersion FirmwareVersion = new tFirmwareVersion();
            public tReaderID ReaderID = new tReaderID();
            public tOperationMode OperationMode = new tOperationMode();
            public tTagDetection TagDetection = new tTagDetection();
            public tScanTime ScanTime = new tScanTime();
            public tCustomFDXBTime CustomFDXBTime = new tCustomFDXBTime();
            public tCustomHDXTime CustomHDXTime = new tCustomHDXTime();
            public tScanSpeed ScanSpeed = new tScanSpeed();
            public tFDXSensitivity FDXSensitivity = new tFDXSensitivity();
            public tHDXSensitivity HDXSensitivity = new tHDXSensitivity();
            public tRFPower RFPower = new tRFPower();
            public tStartupDelay StartupDelay = new tStartupDelay();
            public tBackgroundTuning BackgroundTuning = new tBackgroundTuning();
            public tRSSI RSSI = new tRSSI();
            public tMUXType MUXType = new tMUXType();
            public tModuleType ModuleType = new tModuleType();
            public tActiveAntennas ActiveAntennas = new tActiveAntennas();
            public tSyncMode SyncMode = new tSyncMode();
            public tSyncStatus SyncStatus = new tSyncStatus();
            public tWirelessSync WirelessSync = new tWirelessSync();
            public tWiredSync WiredSync = new tWiredSync();
            public tInputVoltage InputVoltage = new tInputVoltage();

            /// <summary>
            /// Holds 20 of the 23 parameter fields. FDXSensitivity, HDXSensitivity and InputVoltage
            /// are not in it, so AllDetected, AnyDetected, AllValid and ParseValue take no account
            /// of them.
            /// </summary>
            private List<SettingsManager_BaseParam> ParamsList;

            public tSettings()
            {
                // The list refers to the same objects as the public fields, so parsing through the
                // fields also changes what the aggregate properties see.
                ParamsList = new List<SettingsManager_BaseParam>() { SerialNumber, FirmwareVersion, ReaderID, OperationMode, TagDetection, ScanTime, CustomFDXBTime, CustomHDXTime, ScanSpeed, RFPower, StartupDelay, BackgroundTuning, RSSI, MUXType, ModuleType, ActiveAntennas, SyncMode, SyncStatus, WirelessSync, WiredSync };
            }

            /// <summary>
            /// True only when every listed parameter reports ParamDetected. An empty list would
            /// also give true, but the list is never empty.
            /// </summary>
            public bool AllDetected
            {
                get { return ParamsList.All(x => x.ParamDetected); }
            }

            public bool AnyDetected
            {
                get { return ParamsList.Any(x => x.ParamDetected); }
            }

            /// <summary>
            /// True only when every listed parameter is valid. Because of how ParamsList is built,
            /// the sensitivities and input voltage do not count.
            /// </summary>
            public bool AllValid
            {
                get { return ParamsList.All(x => x.ParamValid); }
            }

            /// <summary>
            /// Set to true by StartReadingSettingsAsync before its task starts. Nothing else in
            /// this file reads it.
            /// </summary>
            public bool SettingsChecked = false;

            /// <summary>
            /// Passes the same line to every listed parameter. Several parsers accept any 4-byte
            /// 0x29 reply, so one such line would set all of them at once. The tasks avoid this by
            /// giving each reply only to the parameter they have just requested.
            /// </summary>
            public void ParseValue(string AString)
            {
                foreach (SettingsManager_BaseParam AParam in ParamsList)
                    AParam.ParseValue(AString);
            }

            private string errorMessage = string.Empty;
            /// <summary>
            /// An explicit message set by a task takes precedence. Otherwise the text is derived
            /// from the detection state: nothing detected means the reader is not responding, some
            /// missing means a partial detection, and all detected means some setting was reported
            /// unavailable. Setting an empty string returns to the derived text.
            /// </summary>
            public string ErrorMessage
            {
                get
                {
                    if (errorMessage.Length > 0) return errorMessage;
                    if (!AnyDetected) return "Attached ASR650 reader not responding.";
                    if (!AllDetected) return "Some ASR650 reader settings were not properly detected.";
                    return "Some ASR650 reader settings were reported not available.";
                }
                set
                {
                    errorMessage = value;
                }
            }
        }

        /// <summary>
        /// Measurements for one antenna. The three Reported flags record which of the three replies
        /// has been parsed since the caller last cleared them, and the tasks poll those flags to
        /// know when to move on.
        /// </summary>
        public class tAntennaDiags
        {
            public int AntennaIndex = 0;
            public decimal Amplitude = 0;
            public decimal Phase = 0;
            public decimal CP = 0;
            public decimal Impedance = 0;

            /// <summary>
            /// Set only by the tuning reply. The diagnostics task clears it before each request,
            /// and the status report task starts each antenna with a new object so it begins false.
            /// </summary>
            public bool ParamReported = false;

            public decimal HDXSignalLevel = 0;
            public bool HDXSignalParamReported = false;
            public decimal FDXSignalLevel = 0;
            public bool FDXSignalParamReported = false;

            /// <summary>
            /// Recognises three reply shapes and fills only the fields of the one that matches: a
            /// 12-byte 0x8F tuning reply, a 10-byte 0xA8 reply with sub-code 0x61 for the HDX
            /// level, and the same shape with 0x52 for the FDX level. Unrelated lines, bad Base64
            /// and null are ignored. The signal replies carry no antenna check, so each is credited
            /// to whichever instance parses it.
            /// </summary>
            public void ParseValue(int AAntennaIndex, string AString)
            {
                try
                {
                    if (AString.Length > 0)
                    {
                        var ABytes = Convert.FromBase64String(AString);
                        // The tuning reply is taken only when byte 9 equals AAntennaIndex. Both
                        // callers pass their zero-based loop index i here.
                        if ((ABytes.Length == 12) && (ABytes[1] == 6) && (ABytes[2] == 0x8F) && (ABytes[9] == AAntennaIndex))
                        {
                            UInt16 AAmplitude;
                            AAmplitude = ABytes[3];
                            AAmplitude <<= 8;
                            AAmplitude += ABytes[4];
                            Amplitude = AAmplitude;

                            // Byte 5 is read as a signed 8-bit value. When the top bit is clear it
                            // is used as is, so 0x7F gives 127. Otherwise the byte is negated and
                            // the sign restored, so 0xFE becomes 2 and then -2, and 0x80 gives
                            // -128.
                            byte APhase = ABytes[5];
                            if ((APhase & 0x80) == 0) Phase = APhase;
                            else
                            {
                                APhase = (byte)(0 - APhase);
                                Phase = 0 - APhase;
                            }

                            // Byte 6 fills CP and byte 8 the status code used by StatusStr. Byte 7
                            // is not read.
                            CP = ABytes[6];
                            Status = ABytes[8];

                            UInt16 AImpedance;
                            AImpedance = ABytes[10];
                            AImpedance <<= 8;
                            AImpedance += ABytes[11];
                            Impedance = AImpedance;

                            ParamReported = true;
                        }
                        else if ((ABytes.Length == 10) && (ABytes[1] == 6) && (ABytes[2] == 0xA8) && (ABytes[3] == 6) && (ABytes[4] == 0x61))
                        {
                            uint AResult;
                            AResult = ABytes[5];
                            AResult <<= 8;
                            AResult += ABytes[6];
                            AResult <<= 8;
                            AResult += ABytes[7];
                            AResult <<= 8;
                            AResult += ABytes[8];
                            // Signal levels of 65535 or more are replaced by 0, so a saturated or
                            // missing measurement shows as 0 mV in the report rather than a huge
                            // number.
                            if (AResult >= 65535) AResult = 0;
                            HDXSignalLevel = AResult;

                            HDXSignalParamReported = true;
                        }
                        else if ((ABytes.Length == 10) && (ABytes[1] == 6) && (ABytes[2] == 0xA8) && (ABytes[3] == 6) && (ABytes[4] == 0x52))
                        {
                            uint AResult;
                            AResult = ABytes[5];
                            AResult <<= 8;
                            AResult += ABytes[6];
                            AResult <<= 8;
                            AResult += ABytes[7];
                            AResult <<= 8;
                            AResult += ABytes[8];
                            // Same clamp as the HDX branch. It applies to the 32-bit level before
                            // conversion, so values from 65535 up to 4294967295 all become 0.
                            if (AResult >= 65535) AResult = 0;
                            FDXSignalLevel = AResult;

                            FDXSignalParamReported = true;
                        }
                    }
                }
                catch
                {
                }
            }

            /// <summary>
            /// Turns the status code into display text. 0x00 means tuned, 0x01 to 0x05 all show as
            /// out of tune, 0xD0 to 0xD2 as disabled, and 0xE0 to 0xE9 have their own texts. Any
            /// other code shows as "N/A (" plus hex. Before any tuning reply, Status is -1, and hex
            /// formatting of a negative int gives "N/A (FFFFFFFF)".
            /// </summary>
            public string StatusStr
            {
                get
                {
                    switch (Status)
                    {
                        case 0x00: return "Tuned";  // tuned
                        case 0x01: return "Out Of Tune";  // Amplitude Low
                        case 0x02: return "Out Of Tune";  // Amplitude High
                        case 0x03: return "Out Of Tune";  // Phase Low
                        case 0x04: return "Out Of Tune";  // Phase High
                        case 0x05: return "Out Of Tune";  // Caps low              
                        case 0xD0: return "Disabled";
                        case 0xD1: return "Disabled";
                        case 0xD2: return "Disabled";
                        case 0xE0: return "No Antenna";  // No Antenna
                        case 0xE1: return "Amplitude High";  //Amplitude High
                        case 0xE2: return "Amplitude Low";  // Amplitude Low
                        case 0xE3: return "Phase High";  // Phase High
                        case 0xE4: return "Phase Low";  // Phase Low
                        case 0xE5: return "Caps High";  // Caps High
                        case 0xE6: return "Caps Low";  // Caps low
                        case 0xE7: return "Low Q";  // Low Q
                        case 0xE8: return "High Q";  // High Q
                        case 0xE9: return "Short Circuit";  // Short Circuit       
                        default: return "N/A (" + Status.ToString("X2") + ")";
                    }
                }
            }

            /// <summary>
            /// Starts at -1, outside every byte value, so a status never reported cannot be
            /// confused with code 0x00 (tuned).
            /// </summary>
            public int Status = -1;
        }

        /// <summary>
        /// State for the continuous diagnostics task: the four identity parameters plus one
        /// tAntennaDiags per antenna slot. OnDiagsUpdate receives the same object after every
        /// sweep.
        /// </summary>
        public class tReaderDiags
        {
            public tMUXType MUXType = new tMUXType();
            public tModuleType ModuleType = new tModuleType();
            public tSerialNumber SerialNumber = new tSerialNumber();
            public tActiveAntennas ActiveAntennas = new tActiveAntennas();

            /// <summary>
            /// Indexed by the zero-based antenna number, so slot i holds antenna i + 1, matching
            /// bit i of the active antenna mask.
            /// </summary>
            public tAntennaDiags[] AntennaDiags = new tAntennaDiags[16];

            public tReaderDiags()
            {
                for (int i = 0; i < 16; i++) AntennaDiags[i] = new tAntennaDiags();
            }
        }

        /// <summary>
        /// One signal capture passed to OnSignalUpdate. Zoom and Offset repeat the values from the
        /// request, and Values holds the 512 bytes returned.
        /// </summary>
        public class tReaderSignal
        {
            public string SerialNumber { get; set; }

            public byte Zoom { get; set; }
            public UInt16 Offset { get; set; }

            public byte[] Values { get; set; }
        }

        /// <summary>
        /// Capture settings returned by the caller's GetSignalParams. AntennaID is zero-based and
        /// is sent as AntennaID + 1.
        /// </summary>
        public class tReaderSignalParams
        {
            public byte AntennaID { get; set; }
            public byte Zoom { get; set; }
            public UInt16 Offset { get; set; }
        }

        /// <summary>
        /// Result passed to OnComplete by the status report task. IsSuccess becomes true only after
        /// every step. On failure, HTMLPage still holds whatever placeholders were filled before
        /// the failure.
        /// </summary>
        public class tReaderStatusReport
        {
            public bool IsSuccess = false;
            public string ErrorMessage = "";

            public String SerialNumber = "";

            public String HTMLPage = "";
        }

        /// <summary>
        /// Reads the reader's settings in a fixed order on a background task and passes the filled
        /// tSettings to OnComplete on every exit: success, failure, cancellation or exception.
        /// Requests go out through OnSendArray, and replies come in only through the returned
        /// handler. The firmware version is read second because VersionJoint decides whether the
        /// custom timing, RSSI and sync requests are sent at all. OnActiveChanged brackets the run
        /// with true and false.
        /// </summary>
        public static DeviceManager_DataReceivedEventHandler StartReadingSettingsAsync(System.Threading.CancellationToken ct, Action<byte> OnSendByte, Action<byte[]> OnSendArray, Action<bool> OnActiveChanged, Action<tSettings> OnComplete)
        {
            var ASettings = new tSettings();

            // Set before the task starts, so a caller that checks the object right after this
            // returns already sees it marked.
            ASettings.SettingsChecked = true;
            var RecQueue = new ConcurrentQueue<string>();
            // The handler only enqueues. ConcurrentQueue allows the receive thread to add lines
            // while the task removes them, without any locking here.
            DeviceManager_DataReceivedEventHandler ARecLine = (AString) => { RecQueue.Enqueue(AString); };
            Task.Factory.StartNew(() =>
            {
                try
                {
                    int SilenceCounter;
                    string ARecStr;
                    DateTime TimeOut;
                    // One counter covers the whole run, not each step. Three failed steps of any
                    // kind end the task, and each failure restarts from the silence wait and the
                    // serial-number request. For example, if the serial number fails, then the
                    // firmware version, then the reader ID, the third decrement reaches 0 and the
                    // task stops.
                    int Attempts = 3;

                    // Paired with the false call in finally, so the active state is cleared
                    // however the task ends.
                    OnActiveChanged?.Invoke(true);

                    while (true)
                    {
                        // Each pass sleeps 10 ms and empties the queue, and any line resets the
                        // counter. The loop therefore ends only after ten quiet passes in a row,
                        // about 100 ms with no data. Lines drained here are thrown away, so late
                        // answers to earlier traffic cannot be taken as replies to the requests
                        // that follow.
                        SilenceCounter = 0;
                        while (SilenceCounter < 10)
                        {
                            SilenceCounter++;
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            while (RecQueue.TryDequeue(out ARecStr))
                                SilenceCounter = 0;
                        }

                        TimeOut = DateTime.Now;
                        // The serial-number request has a 3000 ms limit. Later steps mostly allow
                        // 5000 ms, except the MUX, module and antenna steps, which use 3000 ms.
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x08 }));  // get serial number
                        // The wait ends when the parameter reports ParamDetected or the time limit
                        // passes. Only one queued line is handled per 10 ms tick, and lines the
                        // parser does not recognise are discarded with no effect.
                        while ((!ASettings.SerialNumber.ParamDetected) && (TimeOut.AddMilliseconds(3000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ASettings.SerialNumber.ParseValue(ARecStr);
                        }

                        // ParamValid, not ParamDetected, decides whether the step succeeded. A
                        // step that timed out and one that got an unusable reply are handled the
                        // same way.
                        if (!ASettings.SerialNumber.ParamValid)
                        {
                            // The pre-decrement means the third failure overall, not the third for
                            // this step, sets the message and returns. The finally block then
                            // reports the result.
                            if (--Attempts <= 0)
                            {
                                ASettings.ErrorMessage = "Unable to detect ASR650 serial number.";
                                return;
                            }
                            // A restart reuses the same tSettings. Parameters already detected
                            // keep their values, so on the next pass their waits end at once,
                            // although the request is still sent.
                            continue;
                        }

                        TimeOut = DateTime.Now;
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x09 }));  // get firmware version
                        // Like every step, this one polls for cancellation every 10 ms. A cancel
                        // returns straight away and lets finally set the cancellation message.
                        while ((!ASettings.FirmwareVersion.ParamDetected) && (TimeOut.AddMilliseconds(5000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ASettings.FirmwareVersion.ParseValue(ARecStr);
                        }

                        if (!ASettings.FirmwareVersion.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                ASettings.ErrorMessage = "Unable to detect ASR650 firmware version.";
                                return;
                            }
                            continue;
                        }

                        TimeOut = DateTime.Now;
                        // The reader ID is requested with 0x29 0x36. Its 4-byte 0x29 reply shape
                        // is shared with many later settings, which is why each is asked for and
                        // parsed strictly one at a time.
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x29, 0x36 }));  // get reader ID
                        while ((!ASettings.ReaderID.ParamDetected) && (TimeOut.AddMilliseconds(5000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ASettings.ReaderID.ParseValue(ARecStr);
                        }

                        if (!ASettings.ReaderID.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                ASettings.ErrorMessage = "Unable to detect ASR650 reader ID.";
                                return;
                            }
                            continue;
                        }

                        TimeOut = DateTime.Now;
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x97 }));  // get operation mode
                        while ((!ASettings.OperationMode.ParamDetected) && (TimeOut.AddMilliseconds(5000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ASettings.OperationMode.ParseValue(ARecStr);
                        }

                        if (!ASettings.OperationMode.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                ASettings.ErrorMessage = "Unable to detect ASR650 operation mode.";
                                return;
                            }
                            continue;
                        }

                        TimeOut = DateTime.Now;
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x29, 0x33 }));  // get tag detection mode
                        while ((!ASettings.TagDetection.ParamDetected) && (TimeOut.AddMilliseconds(5000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ASettings.TagDetection.ParseValue(ARecStr);
                        }

                        if (!ASettings.TagDetection.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                ASettings.ErrorMessage = "Unable to detect ASR650 tag detection mode.";
                                return;
                            }
                            continue;
                        }
                        TimeOut = DateTime.Now;
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x29, 0x39 }));  // get scan time
                        while ((!ASettings.ScanTime.ParamDetected) && (TimeOut.AddMilliseconds(5000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ASettings.ScanTime.ParseValue(ARecStr);
                        }

                        if (!ASettings.ScanTime.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                ASettings.ErrorMessage = "Unable to detect ASR650 scan time.";
                                return;
                            }
                            continue;
                        }

                        // Firmware with VersionJoint 2015 or above (version 2.15) is asked for the
                        // custom timing. An unparsed version gives 0 and takes the default branch.
                        if (ASettings.FirmwareVersion.VersionJoint >= 2015)
                        {
                            TimeOut = DateTime.Now;
                            OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x2C, 0x48, 0x49 }));  // get custom time param            
                            // One reply fills both custom parameters, so each dequeued line goes
                            // to both parsers. The wait continues until both report detected.
                            while ((!ASettings.CustomFDXBTime.ParamDetected || !ASettings.CustomHDXTime.ParamDetected) && (TimeOut.AddMilliseconds(5000) > DateTime.Now))
                            {
                                Thread.Sleep(10);  // wait 10ms for another RX Fragment
                                if (ct.IsCancellationRequested) return;
                                if (RecQueue.TryDequeue(out ARecStr))
                                {
                                    ASettings.CustomFDXBTime.ParseValue(ARecStr);
                                    ASettings.CustomHDXTime.ParseValue(ARecStr);
                                }
                            }

                            if (!ASettings.CustomFDXBTime.ParamValid || !ASettings.CustomHDXTime.ParamValid)
                            {
                                if (--Attempts <= 0)
                                {
                                    ASettings.ErrorMessage = "Unable to detect ASR650 custom scan time.";
                                    return;
                                }
                                continue;
                            }
                        }
                        else
                        {
                            // Older firmware is never asked for these. Both are set to their
                            // defaults so they still count as valid in AllValid.
                            ASettings.CustomFDXBTime.ParamValue = ASettings.CustomFDXBTime.DefaultValue;
                            ASettings.CustomHDXTime.ParamValue = ASettings.CustomHDXTime.DefaultValue;
                        }

                        TimeOut = DateTime.Now;
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0xC4 }));  // get scan speed
                        while ((!ASettings.ScanSpeed.ParamDetected) && (TimeOut.AddMilliseconds(5000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ASettings.ScanSpeed.ParseValue(ARecStr);
                        }

                        if (!ASettings.ScanSpeed.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                ASettings.ErrorMessage = "Unable to detect ASR650 scan speed.";
                                return;
                            }
                            continue;
                        }

                        TimeOut = DateTime.Now;
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x29, 0x45 }));  // get RF power
                        while ((!ASettings.RFPower.ParamDetected) && (TimeOut.AddMilliseconds(5000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ASettings.RFPower.ParseValue(ARecStr);
                        }

                        if (!ASettings.RFPower.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                ASettings.ErrorMessage = "Unable to detect ASR650 RF power.";
                                return;
                            }
                            continue;
                        }

                        TimeOut = DateTime.Now;
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x29, 0x54 }));  // get startup delay
                        while ((!ASettings.StartupDelay.ParamDetected) && (TimeOut.AddMilliseconds(5000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ASettings.StartupDelay.ParseValue(ARecStr);
                        }

                        if (!ASettings.StartupDelay.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                ASettings.ErrorMessage = "Unable to detect ASR650 startup delay.";
                                return;
                            }
                            continue;
                        }

                        TimeOut = DateTime.Now;
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x29, 0x3F }));  // get background tuning
                        while ((!ASettings.BackgroundTuning.ParamDetected) && (TimeOut.AddMilliseconds(5000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ASettings.BackgroundTuning.ParseValue(ARecStr);
                        }

                        if (!ASettings.BackgroundTuning.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                ASettings.ErrorMessage = "Unable to detect ASR650 background tuning.";
                                return;
                            }
                            continue;
                        }

                        // RSSI is gated by the same 2015 threshold as the custom timing.
                        if (ASettings.FirmwareVersion.VersionJoint >= 2015)
                        {
                            TimeOut = DateTime.Now;
                            OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x29, 0x47 }));  // get RSSI
                            while ((!ASettings.RSSI.ParamDetected) && (TimeOut.AddMilliseconds(5000) > DateTime.Now))
                            {
                                Thread.Sleep(10);  // wait 10ms for another RX Fragment
                                if (ct.IsCancellationRequested) return;
                                if (RecQueue.TryDequeue(out ARecStr))
                                    ASettings.RSSI.ParseValue(ARecStr);
                            }

                            if (!ASettings.RSSI.ParamValid)
                            {
                                if (--Attempts <= 0)
                                {
                                    ASettings.ErrorMessage = "Unable to detect ASR650 RSSI.";
                                    return;
                                }
                                continue;
                            }
                        }
                        else
                        {
                            // For older firmware, RSSI is set on only when its DefaultValue is
                            // nonzero, so it still counts in the aggregate checks.
                            ASettings.RSSI.ParamValue = ASettings.RSSI.DefaultValue != 0;
                        }

                        TimeOut = DateTime.Now;
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x29, 0x51 }));  // get FDX sensitivity
                        while ((!ASettings.FDXSensitivity.ParamDetected) && (TimeOut.AddMilliseconds(5000) > DateTime.Now))
                        {
                            // wait 10ms for another RX Fragment
                            Thread.Sleep(10);
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ASettings.FDXSensitivity.ParseValue(ARecStr);
                        }

                        if (!ASettings.FDXSensitivity.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                ASettings.ErrorMessage = "Unable to detect ASR650 FDX Sensitivity.";
                                return;
                            }
                            continue;
                        }

                        TimeOut = DateTime.Now;
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x29, 0x52 }));  // get HDX sensitivity
                        while ((!ASettings.HDXSensitivity.ParamDetected) && (TimeOut.AddMilliseconds(5000) > DateTime.Now))
                        {
                            // wait 10ms for another RX Fragment
                            Thread.Sleep(10);
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ASettings.HDXSensitivity.ParseValue(ARecStr);
                        }

                        if (!ASettings.HDXSensitivity.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                ASettings.ErrorMessage = "Unable to detect ASR650 HDX Sensitivity.";
                                return;
                            }
                            continue;
                        }

                        TimeOut = DateTime.Now;
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0xC5 }));  // get MUX type
                        // MUX type, module type and active antennas each get 3000 ms, not the 5000
                        // ms used for most settings.
                        while ((!ASettings.MUXType.ParamDetected) && (TimeOut.AddMilliseconds(3000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ASettings.MUXType.ParseValue(ARecStr);
                        }

                        if (!ASettings.MUXType.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                ASettings.ErrorMessage = "Unable to detect ASR650 installed MUX type.";
                                return;
                            }
                            continue;
                        }

                        TimeOut = DateTime.Now;
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x70 }));  // get module type
                        while ((!ASettings.ModuleType.ParamDetected) && (TimeOut.AddMilliseconds(3000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ASettings.ModuleType.ParseValue(ARecStr);
                        }

                        if (!ASettings.ModuleType.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                ASettings.ErrorMessage = "Unable to detect ASR650 installed Module type.";
                                return;
                            }
                            continue;
                        }

                        TimeOut = DateTime.Now;
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0xC2 }));  // get active antennas
                        while ((!ASettings.ActiveAntennas.ParamDetected) && (TimeOut.AddMilliseconds(3000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ASettings.ActiveAntennas.ParseValue(ARecStr);
                        }

                        if (!ASettings.ActiveAntennas.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                ASettings.ErrorMessage = "Unable to detect ASR650 active antennas.";
                                return;
                            }
                            continue;
                        }

                        TimeOut = DateTime.Now;
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x29, 0x42 }));  // get sync. mode
                        while ((!ASettings.SyncMode.ParamDetected) && (TimeOut.AddMilliseconds(5000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ASettings.SyncMode.ParseValue(ARecStr);
                        }

                        if (!ASettings.SyncMode.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                ASettings.ErrorMessage = "Unable to detect ASR650 Sync Mode.";
                                return;
                            }
                            continue;
                        }

                        // Sync status, wireless sync and wired sync need VersionJoint 2021 or
                        // above. Each is tested separately, but the three tests always agree
                        // because the version does not change during a pass.
                        if (ASettings.FirmwareVersion.VersionJoint >= 2021)
                        {
                            TimeOut = DateTime.Now;
                            OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0xA8, 0x73 }));  // get sync. status
                            while ((!ASettings.SyncStatus.ParamDetected) && (TimeOut.AddMilliseconds(5000) > DateTime.Now))
                            {
                                Thread.Sleep(10);  // wait 10ms for another RX Fragment
                                if (ct.IsCancellationRequested) return;
                                if (RecQueue.TryDequeue(out ARecStr))
                                    ASettings.SyncStatus.ParseValue(ARecStr);
                            }

                            if (!ASettings.SyncStatus.ParamValid)
                            {
                                if (--Attempts <= 0)
                                {
                                    ASettings.ErrorMessage = "Unable to detect ASR650 Sync Status.";
                                    return;
                                }
                                continue;
                            }
                        }
                        else
                        {
                            // Older firmware is given the literal text "N/A" instead of being
                            // asked, so SyncStatus still counts as valid.
                            ASettings.SyncStatus.ParamValue = "N/A";
                        }

                        if (ASettings.FirmwareVersion.VersionJoint >= 2021)
                        {
                            TimeOut = DateTime.Now;
                            OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x29, 0x3A }));  // get wireless sync.
                            while ((!ASettings.WirelessSync.ParamDetected) && (TimeOut.AddMilliseconds(5000) > DateTime.Now))
                            {
                                Thread.Sleep(10);  // wait 10ms for another RX Fragment
                                if (ct.IsCancellationRequested) return;
                                if (RecQueue.TryDequeue(out ARecStr))
                                    ASettings.WirelessSync.ParseValue(ARecStr);
                            }

                            if (!ASettings.WirelessSync.ParamValid)
                            {
                                if (--Attempts <= 0)
                                {
                                    ASettings.ErrorMessage = "Unable to detect ASR650 Wireless Sync.";
                                    return;
                                }
                                continue;
                            }
                        }
                        else
                        {
                            ASettings.WirelessSync.ParamValue = ASettings.WirelessSync.DefaultValue;
                        }

                        if (ASettings.FirmwareVersion.VersionJoint >= 2021)
                        {
                            TimeOut = DateTime.Now;
                            OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x29, 0x43 }));  // get wired sync.
                            while ((!ASettings.WiredSync.ParamDetected) && (TimeOut.AddMilliseconds(5000) > DateTime.Now))
                            {
                                Thread.Sleep(10);  // wait 10ms for another RX Fragment
                                if (ct.IsCancellationRequested) return;
                                if (RecQueue.TryDequeue(out ARecStr))
                                    ASettings.WiredSync.ParseValue(ARecStr);
                            }

                            if (!ASettings.WiredSync.ParamValid)
                            {
                                if (--Attempts <= 0)
                                {
                                    ASettings.ErrorMessage = "Unable to detect ASR650 Wired Sync.";
                                    return;
                                }
                                continue;
                            }

                        }
                        else
                        {
                            ASettings.WiredSync.ParamValue = ASettings.WiredSync.DefaultValue;
                        }

                        // All steps succeeded. Leaving the retry loop sends control to finally,
                        // which reports the filled settings.
                        break;
                    }
                }
                catch (Exception AException)
                {
                    // Any exception ends the run, and its message is stored with a prefix. The
                    // finally block still runs, so OnComplete is always called.
                    ASettings.ErrorMessage = "Exception while reading ASR650 reader settings:\r\n" + AException.Message;
                }
                finally
                {
                    // A cancellation overrides any earlier message, including one set by a failed
                    // step, because finally runs after every return.
                    if (ct.IsCancellationRequested) ASettings.ErrorMessage = "Operation canceled.";
                    OnActiveChanged?.Invoke(false);
                    // OnComplete receives the same tSettings object the task filled. On failure it
                    // still holds every value read before the failure.
                    OnComplete?.Invoke(ASettings);
                }
            });
            // Returns before the task has read anything. The caller must connect this handler to
            // the receive path, because replies that arrive before it is connected never reach the
            // queue.
            return ARecLine;
        }

        /// <summary>
        /// Reads the identity values, then sweeps every active antenna until cancelled. Each sweep
        /// requests tuning data and the HDX and FDX signal levels per antenna and passes the shared
        /// tReaderDiags to OnDiagsUpdate. Setup failures use the same three-attempt counter as the
        /// settings task. OnComplete receives an empty string on success or cancellation, or the
        /// failure or exception text.
        /// </summary>
        public static DeviceManager_DataReceivedEventHandler StartReadingDiagsAsync(System.Threading.CancellationToken ct, Action<byte> OnSendByte, Action<byte[]> OnSendArray, Action<tReaderDiags> OnDiagsUpdate, Action<string> OnComplete)
        {
            // Captured by the task's closure. It stays empty unless a setup step fails, the
            // antenna mask is zero, or an exception occurs.
            string AResultMessage = "";
            var RecQueue = new ConcurrentQueue<string>();
            DeviceManager_DataReceivedEventHandler ARecLine = (AString) => { RecQueue.Enqueue(AString); };
            Task.Factory.StartNew(() =>
            {
                try
                {
                    int SilenceCounter;
                    string ARecStr;
                    DateTime TimeOut;

                    // Created once, so the same antenna slots are reused and overwritten in every
                    // sweep.
                    var ADiags = new tReaderDiags();

                    // A total of three failed setup steps ends the task. Missing replies during
                    // the antenna sweep never count against this.
                    int Attempts = 3;
                    while (true)
                    {
                        SilenceCounter = 0;
                        while (SilenceCounter < 10)
                        {
                            SilenceCounter++;
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            while (RecQueue.TryDequeue(out ARecStr))
                                SilenceCounter = 0;
                        }

                        TimeOut = DateTime.Now;
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x08 }));  // get serial number
                        while ((!ADiags.SerialNumber.ParamDetected) && (TimeOut.AddMilliseconds(3000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ADiags.SerialNumber.ParseValue(ARecStr);
                        }

                        if (!ADiags.SerialNumber.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                AResultMessage = "Unable to detect ASR650 serial number.";
                                return;
                            }
                            continue;
                        }

                        TimeOut = DateTime.Now;
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0xC5 }));  // get MUX type
                        while ((!ADiags.MUXType.ParamDetected) && (TimeOut.AddMilliseconds(3000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ADiags.MUXType.ParseValue(ARecStr);
                        }

                        if (!ADiags.MUXType.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                AResultMessage = "Unable to detect ASR650 installed MUX type.";
                                return;
                            }
                            continue;
                        }

                        TimeOut = DateTime.Now;
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x70 }));  // get module type
                        while ((!ADiags.ModuleType.ParamDetected) && (TimeOut.AddMilliseconds(3000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ADiags.ModuleType.ParseValue(ARecStr);
                        }

                        if (!ADiags.ModuleType.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                AResultMessage = "Unable to detect ASR650 installed Module type.";
                                return;
                            }
                            continue;
                        }

                        TimeOut = DateTime.Now;
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0xC2 }));  // get active antennas
                        while ((!ADiags.ActiveAntennas.ParamDetected) && (TimeOut.AddMilliseconds(3000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ADiags.ActiveAntennas.ParseValue(ARecStr);
                        }

                        if (!ADiags.ActiveAntennas.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                AResultMessage = "Unable to detect ASR650 active antennas.";
                                return;
                            }
                            continue;
                        }

                        // Unless the MUX text equals tMUX16Type exactly, only the low 8 bits of
                        // the mask are kept. For example, 0x0301 with a MUX-8 becomes 0x0001, so
                        // only antenna 1 is polled.
                        if (ADiags.MUXType.ParamValue != tMUX16Type)
                            ADiags.ActiveAntennas.ParamValue = (decimal)((UInt16)ADiags.ActiveAntennas.ParamValue & 0x00FF);

                        // With no active antennas there is nothing to sweep. The task ends with a
                        // message instead of looping without doing anything.
                        if (ADiags.ActiveAntennas.ParamValue == 0)
                        {
                            AResultMessage = "There is no active antennas configured in the attached ASR650 reader.";
                            return;
                        }

                        // Each pass sweeps all 16 bits. Cancellation is checked here, inside every
                        // wait loop, and before the update callback.
                        while (!ct.IsCancellationRequested)  // will repeat continuously until canceled
                        {
                            for (int i = 0; i < 16; i++)
                            {
                                if (((int)ADiags.ActiveAntennas.ParamValue & (1 << i)) != 0)
                                {
                                    ADiags.AntennaDiags[i].AntennaIndex = i;
                                    // Clearing the three flags makes each wait below stop only for
                                    // a reply from this sweep. The values from the previous sweep
                                    // stay in place until a new reply overwrites them.
                                    ADiags.AntennaDiags[i].ParamReported = false;
                                    ADiags.AntennaDiags[i].HDXSignalParamReported = false;
                                    ADiags.AntennaDiags[i].FDXSignalParamReported = false;

                                    TimeOut = DateTime.Now;
                                    // The antenna number i + 1 needs a 0x10 escape when it is 2, 3
                                    // or 16, which is the case for slots 1, 2 and 15.
                                    if (IsControlChar((byte)(i + 1))) OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x8F, 0x10, (byte)(i + 1) }));
                                    else OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x8F, (byte)(i + 1) }));
                                    // There is no validity check after these waits. A reply that
                                    // never comes leaves the old values in place, and the sweep
                                    // simply moves on after 3000 ms.
                                    while ((!ADiags.AntennaDiags[i].ParamReported) && (TimeOut.AddMilliseconds(3000) > DateTime.Now))
                                    {
                                        Thread.Sleep(10);  // wait 10ms for another RX Fragment
                                        if (ct.IsCancellationRequested) return;
                                        if (RecQueue.TryDequeue(out ARecStr))
                                            ADiags.AntennaDiags[i].ParseValue(i, ARecStr);
                                    }

                                    TimeOut = DateTime.Now;
                                    // The per-antenna code 0xC0 + i runs from 0xC0 to 0xCF, which
                                    // never equals a framing byte, so no escape is needed.
                                    OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0xA8, (byte)(0xC0 + i), 0x61 }));  // HDX signal level
                                    while ((!ADiags.AntennaDiags[i].HDXSignalParamReported) && (TimeOut.AddMilliseconds(3000) > DateTime.Now))
                                    {
                                        Thread.Sleep(10);  // wait 10ms for another RX Fragment
                                        if (ct.IsCancellationRequested) return;
                                        if (RecQueue.TryDequeue(out ARecStr))
                                            ADiags.AntennaDiags[i].ParseValue(i, ARecStr);
                                    }

                                    TimeOut = DateTime.Now;
                                    OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0xA8, (byte)(0xC0 + i), 0x52 }));  // FDXB signal level
                                    while ((!ADiags.AntennaDiags[i].FDXSignalParamReported) && (TimeOut.AddMilliseconds(3000) > DateTime.Now))
                                    {
                                        Thread.Sleep(10);  // wait 10ms for another RX Fragment
                                        if (ct.IsCancellationRequested) return;
                                        if (RecQueue.TryDequeue(out ARecStr))
                                            ADiags.AntennaDiags[i].ParseValue(i, ARecStr);
                                    }

                                    // The 200 ms pause after each active antenna means a sweep of
                                    // all 16 takes at least 3.2 s, even when every reply arrives
                                    // at once.
                                    Thread.Sleep(200);  // allow some time for the reader to complete measurements
                                }
                            }

                            // Every update passes the same ADiags object. A receiver that wants to
                            // keep a sweep's values must copy them, because the next sweep
                            // overwrites them in place.
                            if (!ct.IsCancellationRequested) OnDiagsUpdate?.Invoke(ADiags);
                        }

                        // Reached only after cancellation ends the sweep loop. The result message
                        // stays empty, so cancellation looks like success to OnComplete.
                        break;
                    }
                }
                catch (Exception AException)
                {
                    // The exception text becomes the result message without a prefix, unlike in
                    // the settings task.
                    AResultMessage = AException.Message;
                }
                finally
                {
                    // Runs on every exit, so the caller always gets exactly one completion call
                    // for each started task.
                    OnComplete?.Invoke(AResultMessage);
                }
            });
            return ARecLine;
        }

        /// <summary>
        /// Reads the serial number, MUX type, module type and active antenna mask, then repeatedly
        /// asks the caller through GetSignalParams which antenna and view to capture. It sends a
        /// 0xA0 request and passes each 512-byte capture to OnSignalUpdate until cancelled. Setup
        /// failures follow the same three-attempt rule as the other tasks.
        /// </summary>
        public static DeviceManager_DataReceivedEventHandler StartReadingSignalAsync(System.Threading.CancellationToken ct, Action<byte> OnSendByte, Action<byte[]> OnSendArray, Func<ushort, tReaderSignalParams> GetSignalParams, Action<tReaderSignal> OnSignalUpdate, Action<string> OnComplete)
        {
            string AResultMessage = "";
            var RecQueue = new ConcurrentQueue<string>();
            DeviceManager_DataReceivedEventHandler ARecLine = (AString) => { RecQueue.Enqueue(AString); };
            Task.Factory.StartNew(() =>
            {
                try
                {
                    int SilenceCounter;
                    string ARecStr;
                    DateTime TimeOut;

                    int Attempts = 3;
                    while (true)
                    {
                        SilenceCounter = 0;
                        while (SilenceCounter < 10)
                        {
                            SilenceCounter++;
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            while (RecQueue.TryDequeue(out ARecStr))
                                SilenceCounter = 0;
                        }

                        TimeOut = DateTime.Now;
                        // A new parameter object is created on each pass of the retry loop, so
                        // after a restart every value is requested and waited for again from the
                        // start.
                        var ASerialNumber = new tSerialNumber();
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x08 }));  // get serial number
                        while ((!ASerialNumber.ParamDetected) && (TimeOut.AddMilliseconds(3000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ASerialNumber.ParseValue(ARecStr);
                        }

                        if (!ASerialNumber.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                AResultMessage = "Unable to detect ASR650 serial number.";
                                return;
                            }
                            continue;
                        }

                        TimeOut = DateTime.Now;
                        // Held in a local, not a shared container, because only the serial number
                        // and the mask are needed after setup.
                        var AMUXType = new tMUXType();
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0xC5 }));  // get MUX type
                        while ((!AMUXType.ParamDetected) && (TimeOut.AddMilliseconds(3000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                AMUXType.ParseValue(ARecStr);
                        }

                        if (!AMUXType.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                AResultMessage = "Unable to detect ASR650 installed MUX type.";
                                return;
                            }
                            continue;
                        }

                        TimeOut = DateTime.Now;
                        var AModuleType = new tModuleType();
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x70 }));  // get module type
                        while ((!AModuleType.ParamDetected) && (TimeOut.AddMilliseconds(3000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                AModuleType.ParseValue(ARecStr);
                        }

                        if (!AModuleType.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                AResultMessage = "Unable to detect ASR650 installed Module type.";
                                return;
                            }
                            continue;
                        }

                        TimeOut = DateTime.Now;
                        var AActiveAntennas = new tActiveAntennas();
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0xC2 }));  // get active antennas
                        while ((!AActiveAntennas.ParamDetected) && (TimeOut.AddMilliseconds(3000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                AActiveAntennas.ParseValue(ARecStr);
                        }

                        if (!AActiveAntennas.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                AResultMessage = "Unable to detect ASR650 active antennas.";
                                return;
                            }
                            continue;
                        }

                        // The same 8-bit masking as in the diagnostics task. The mask passed to
                        // GetSignalParams already has antennas 9 to 16 removed unless a MUX-16 is
                        // fitted.
                        if (AMUXType.ParamValue != tMUX16Type)
                            AActiveAntennas.ParamValue = (decimal)((UInt16)AActiveAntennas.ParamValue & 0x00FF);

                        if (AActiveAntennas.ParamValue == 0)
                        {
                            AResultMessage = "There is no active antennas configured in the attached ASR650 reader.";
                            return;
                        }

                        while (!ct.IsCancellationRequested)  // will repeat continuously until canceled
                        {
                            // Called on every cycle with the current mask, so the caller can
                            // switch antenna, zoom or offset between captures. A null result skips
                            // the request but still waits 100 ms.
                            var ASignalParams = GetSignalParams((ushort)AActiveAntennas.ParamValue);
                            if (ASignalParams != null)
                            {
                                // The request is 0xA0 followed by the offset high byte, the offset
                                // low byte, the zoom and AntennaID + 1, each escaped when it is 2,
                                // 3 or 16. For example, offset 0x0203, zoom 4 and antenna 0 give
                                // A0 10 02 10 03 04 01.
                                var ACommand = new List<byte> { 0xA0 };
                                var AData0 = (byte)(ASignalParams.Offset >> 8);
                                if (IsControlChar(AData0)) ACommand.Add(0x10);
                                ACommand.Add(AData0);
                                var AData1 = (byte)(ASignalParams.Offset);
                                if (IsControlChar(AData1)) ACommand.Add(0x10);
                                ACommand.Add(AData1);
                                var AData2 = ASignalParams.Zoom;
                                if (IsControlChar(AData2)) ACommand.Add(0x10);
                                ACommand.Add(AData2);
                                // Adding 1 to a byte AntennaID of 255 wraps to 0 in the byte cast.
                                var AData3 = (byte)(ASignalParams.AntennaID + 1);
                                if (IsControlChar(AData3)) ACommand.Add(0x10);
                                ACommand.Add(AData3);
                                OnSendArray?.Invoke(CreateASR650Frame(ACommand.ToArray()));  // get signal parameters

                                TimeOut = DateTime.Now;
                                // This wait does not check the cancellation token. A pending
                                // capture runs until its reply arrives or 3000 ms pass, and only
                                // then does the outer loop see the cancellation.
                                while (TimeOut.AddMilliseconds(3000) > DateTime.Now)
                                {
                                    Thread.Sleep(10);  // wait 10ms for another RX Fragment
                                    if (RecQueue.TryDequeue(out ARecStr))
                                    {
                                        // A 515-byte reply is 688 Base64 characters, so shorter
                                        // lines are dropped here without being decoded. This wait
                                        // has no try around each line, so a long line that is not
                                        // valid Base64 throws to the outer catch and ends the
                                        // task.
                                        if (ARecStr.Length > 100)
                                        {
                                            var ARespBytes = Convert.FromBase64String(ARecStr);
                                            // Only a reply of exactly 515 bytes counts as a
                                            // capture. The SubArray call with 3 and 512 matches
                                            // that length, leaving out the three leading bytes.
                                            if (ARespBytes.Length == (512 + 3))
                                            {
                                                var ASignal = new tReaderSignal();
                                                // Every capture carries the serial number read
                                                // during setup, so a receiver can tell which reader
                                                // produced it.
                                                ASignal.SerialNumber = ASerialNumber.ParamValue;
                                                ASignal.Zoom = ASignalParams.Zoom;
                                                ASignal.Offset = ASignalParams.Offset;
                                                ASignal.Values = tUtils.SubArray(ARespBytes, 3, 512);
                                                OnSignalUpdate?.Invoke(ASignal);
                                                // The first matching capture ends the wait, so each
                                                // request produces at most one update.
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            // The 100 ms pause paces the requests, and it also runs after a
                            // timeout or a null GetSignalParams result.
                            Thread.Sleep(100);
                        }

                        // Reached only after cancellation. As in the diagnostics task, the result
                        // message stays empty.
                        break;
                    }
                }
                catch (Exception AException)
                {
                    // Covers failures anywhere in the task, including invalid Base64 in a long
                    // capture line. The message is passed on without a prefix.
                    AResultMessage = AException.Message;
                }
                finally
                {
                    OnComplete?.Invoke(AResultMessage);
                }
            });
            return ARecLine;
        }

        /// <summary>
        /// Reads the settings, the input voltage and the per-antenna tuning and signal data into an
        /// HTML page built from the ReportASR650 resource. Each DISP_ placeholder is replaced as
        /// its value arrives. Setup failures use the three-attempt rule, but any missing antenna
        /// reply ends the report at once. OnComplete always receives the report object, with
        /// IsSuccess true only when every step finished.
        /// </summary>
        public static DeviceManager_DataReceivedEventHandler StartReadingStatusReportAsync(System.Threading.CancellationToken ct, tTagClass.tAntennaDisplayFormat ReaderIDFormat, Action<byte> OnSendByte, Action<byte[]> OnSendArray, Action<SettingsManager_ASR650.tReaderStatusReport> OnComplete)
        {
            var ASettings = new tSettings();
            // Shared by the task and its finally block, so the same report object collects the
            // page, serial number and error text across all retries.
            var AReaderStatusReport = new tReaderStatusReport();

            var RecQueue = new ConcurrentQueue<string>();
            DeviceManager_DataReceivedEventHandler ARecLine = (AString) => { RecQueue.Enqueue(AString); };
            Task.Factory.StartNew(() =>
            {
                try
                {
                    int SilenceCounter;
                    string ARecStr;
                    DateTime TimeOut;
                    int Attempts = 3;
                    while (true)
                    {
                        // The template is loaded again at the top of every pass, so a retry after
                        // a failed step starts from unfilled placeholders. In the date format, "/"
                        // is the culture's date separator, so the printed date depends on the
                        // current culture.
                        AReaderStatusReport.HTMLPage = Properties.Resources.ReportASR650.Replace("DISP_DATETIME", DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss"));

                        SilenceCounter = 0;
                        while (SilenceCounter < 10)
                        {
                            SilenceCounter++;
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            while (RecQueue.TryDequeue(out ARecStr))
                                SilenceCounter = 0;
                        }
                        TimeOut = DateTime.Now;
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x08 }));  // get serial number
                        while ((!ASettings.SerialNumber.ParamDetected) && (TimeOut.AddMilliseconds(3000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ASettings.SerialNumber.ParseValue(ARecStr);
                        }
                        if (!ASettings.SerialNumber.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                AReaderStatusReport.ErrorMessage = "Unable to detect ASR650 serial number.";
                                return;
                            }
                            continue;
                        }
                        // Stored separately from the page so the caller can use the serial number,
                        // for example to name the report, without parsing the HTML.
                        AReaderStatusReport.SerialNumber = ASettings.SerialNumber.ParamValue;
                        AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace("DISP_SERIAL", ASettings.SerialNumber.ParamValue);

                        TimeOut = DateTime.Now;
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x09 }));  // get firmware version
                        while ((!ASettings.FirmwareVersion.ParamDetected) && (TimeOut.AddMilliseconds(5000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ASettings.FirmwareVersion.ParseValue(ARecStr);
                        }
                        if (!ASettings.FirmwareVersion.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                AReaderStatusReport.ErrorMessage = "Unable to detect ASR650 firmware version.";
                                return;
                            }
                            continue;
                        }
                        AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace("DISP_FIRMWARE", ASettings.FirmwareVersion.ParamValue);

                        TimeOut = DateTime.Now;
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x29, 0x36 }));  // get reader ID
                        while ((!ASettings.ReaderID.ParamDetected) && (TimeOut.AddMilliseconds(5000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ASettings.ReaderID.ParseValue(ARecStr);
                        }
                        if (!ASettings.ReaderID.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                AReaderStatusReport.ErrorMessage = "Unable to detect ASR650 reader ID.";
                                return;
                            }
                            continue;
                        }
                        // The reader ID is formatted according to the caller's ReaderIDFormat:
                        // three decimal digits or two hex digits.
                        AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace("DISP_READERID", ASettings.ReaderID.ParamValueStr(ReaderIDFormat));

                        TimeOut = DateTime.Now;
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x97 }));  // get operation mode
                        while ((!ASettings.OperationMode.ParamDetected) && (TimeOut.AddMilliseconds(5000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ASettings.OperationMode.ParseValue(ARecStr);
                        }
                        if (!ASettings.OperationMode.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                AReaderStatusReport.ErrorMessage = "Unable to detect ASR650 operation mode.";
                                return;
                            }
                            continue;
                        }
                        AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace("DISP_OPERATIONMODE", ASettings.OperationMode.ParamValueStr);

                        TimeOut = DateTime.Now;
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x29, 0x33 }));  // get tag detection mode
                        while ((!ASettings.TagDetection.ParamDetected) && (TimeOut.AddMilliseconds(5000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ASettings.TagDetection.ParseValue(ARecStr);
                        }
                        if (!ASettings.TagDetection.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                AReaderStatusReport.ErrorMessage = "Unable to detect ASR650 tag detection mode.";
                                return;
                            }
                            continue;
                        }
                        AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace("DISP_TAGDETECTION", ASettings.TagDetection.ParamValueStr);

                        // Unlike the settings task, the custom timing is read before the scan time
                        // here, because the scan-time text for the Custom choice is built from the
                        // two custom values.
                        if (ASettings.FirmwareVersion.VersionJoint >= 2015)
                        {
                            TimeOut = DateTime.Now;
                            OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x2C, 0x48, 0x49 }));  // get custom time param            
                            while ((!ASettings.CustomFDXBTime.ParamDetected || !ASettings.CustomHDXTime.ParamDetected) && (TimeOut.AddMilliseconds(5000) > DateTime.Now))
                            {
                                Thread.Sleep(10);  // wait 10ms for another RX Fragment
                                if (ct.IsCancellationRequested) return;
                                if (RecQueue.TryDequeue(out ARecStr))
                                {
                                    ASettings.CustomFDXBTime.ParseValue(ARecStr);
                                    ASettings.CustomHDXTime.ParseValue(ARecStr);
                                }
                            }
                            if (!ASettings.CustomFDXBTime.ParamValid || !ASettings.CustomHDXTime.ParamValid)
                            {
                                if (--Attempts <= 0)
                                {
                                    AReaderStatusReport.ErrorMessage = "Unable to detect ASR650 custom scan time.";
                                    return;
                                }
                                continue;
                            }
                        }
                        else
                        {
                            ASettings.CustomFDXBTime.ParamValue = ASettings.CustomFDXBTime.DefaultValue;
                        }

                        TimeOut = DateTime.Now;
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x29, 0x39 }));  // get scan time
                        while ((!ASettings.ScanTime.ParamDetected) && (TimeOut.AddMilliseconds(5000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ASettings.ScanTime.ParseValue(ARecStr);
                        }
                        if (!ASettings.ScanTime.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                AReaderStatusReport.ErrorMessage = "Unable to detect ASR650 scan time.";
                                return;
                            }
                            continue;
                        }
                        // Index 3 is the Custom choice. Its text is built from the two custom
                        // times, for example 80 and 20 give "Fixed 80ms FDX / 20ms HDX". Every
                        // other choice uses its fixed entry from Values.
                        if (ASettings.ScanTime.ParamValue != 3)
                            ARecStr = ASettings.ScanTime.ParamValueStr;
                        else
                            ARecStr = "Fixed " + ASettings.CustomFDXBTime.ParamValue.ToString() + "ms FDX / " + ASettings.CustomHDXTime.ParamValue.ToString() + "ms HDX";
                        AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace("DISP_SCANTIME", ARecStr);

                        TimeOut = DateTime.Now;
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0xC4 }));  // get scan speed
                        while ((!ASettings.ScanSpeed.ParamDetected) && (TimeOut.AddMilliseconds(5000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ASettings.ScanSpeed.ParseValue(ARecStr);
                        }
                        if (!ASettings.ScanSpeed.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                AReaderStatusReport.ErrorMessage = "Unable to detect ASR650 scan speed.";
                                return;
                            }
                            continue;
                        }
                        AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace("DISP_SCANSPEED", ASettings.ScanSpeed.ParamValueStr);

                        TimeOut = DateTime.Now;
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x29, 0x45 }));  // get RF power
                        while ((!ASettings.RFPower.ParamDetected) && (TimeOut.AddMilliseconds(5000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ASettings.RFPower.ParseValue(ARecStr);
                        }
                        if (!ASettings.RFPower.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                AReaderStatusReport.ErrorMessage = "Unable to detect ASR650 RF power.";
                                return;
                            }
                            continue;
                        }
                        AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace("DISP_RFPOWER", ASettings.RFPower.ParamValueStr);

                        TimeOut = DateTime.Now;
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x29, 0x54 }));  // get startup delay
                        while ((!ASettings.StartupDelay.ParamDetected) && (TimeOut.AddMilliseconds(5000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ASettings.StartupDelay.ParseValue(ARecStr);
                        }
                        if (!ASettings.StartupDelay.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                AReaderStatusReport.ErrorMessage = "Unable to detect ASR650 startup delay.";
                                return;
                            }
                            continue;
                        }
                        AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace("DISP_STARTUPDELAY", ASettings.StartupDelay.ParamValueStr);

                        TimeOut = DateTime.Now;
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x29, 0x3F }));  // get background tuning
                        while ((!ASettings.BackgroundTuning.ParamDetected) && (TimeOut.AddMilliseconds(5000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ASettings.BackgroundTuning.ParseValue(ARecStr);
                        }
                        if (!ASettings.BackgroundTuning.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                AReaderStatusReport.ErrorMessage = "Unable to detect ASR650 background tuning.";
                                return;
                            }
                            continue;
                        }
                        AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace("DISP_BACKGROUNDTUNING", ASettings.BackgroundTuning.ParamValueStr);

                        // For firmware below VersionJoint 2015, RSSI is not requested, and its
                        // placeholder is set to "N/A" in the else branch.
                        if (ASettings.FirmwareVersion.VersionJoint >= 2015)
                        {
                            TimeOut = DateTime.Now;
                            OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x29, 0x47 }));  // get RSSI
                            while ((!ASettings.RSSI.ParamDetected) && (TimeOut.AddMilliseconds(5000) > DateTime.Now))
                            {
                                Thread.Sleep(10);  // wait 10ms for another RX Fragment
                                if (ct.IsCancellationRequested) return;
                                if (RecQueue.TryDequeue(out ARecStr))
                                    ASettings.RSSI.ParseValue(ARecStr);
                            }
                            if (!ASettings.RSSI.ParamValid)
                            {
                                if (--Attempts <= 0)
                                {
                                    AReaderStatusReport.ErrorMessage = "Unable to detect ASR650 RSSI.";
                                    return;
                                }
                                continue;
                            }
                            AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace("DISP_RSSI", ASettings.RSSI.ParamValueStr);
                        }
                        else
                        {
                            AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace("DISP_RSSI", "N/A");
                        }

                        TimeOut = DateTime.Now;
                        // Only this task reads the input voltage. The single-byte request 0x51 is
                        // different from the 0x29 0x51 FDX sensitivity request that follows it.
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x51 }));  // get Input Voltage
                        while ((!ASettings.InputVoltage.ParamDetected) && (TimeOut.AddMilliseconds(5000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ASettings.InputVoltage.ParseValue(ARecStr);
                        }
                        if (!ASettings.InputVoltage.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                AReaderStatusReport.ErrorMessage = "Unable to detect ASR650 Input Voltage.";
                                return;
                            }
                            continue;
                        }
                        // ParamValue already holds the one-decimal text, so only the unit is
                        // appended, for example "12.0 V".
                        AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace("DISP_INPUTVOLTAGE", ASettings.InputVoltage.ParamValue + " V");

                        TimeOut = DateTime.Now;
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x29, 0x51 }));  // get FDX sensitivity
                        while ((!ASettings.FDXSensitivity.ParamDetected) && (TimeOut.AddMilliseconds(5000) > DateTime.Now))
                        {
                            // wait 10ms for another RX Fragment
                            Thread.Sleep(10);
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ASettings.FDXSensitivity.ParseValue(ARecStr);
                        }
                        if (!ASettings.FDXSensitivity.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                AReaderStatusReport.ErrorMessage = "Unable to detect ASR650 FDX Sensitivity.";
                                return;
                            }
                            continue;
                        }
                        AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace("DISP_FDXSENSITIVITY", ASettings.FDXSensitivity.ParamValueStr);

                        TimeOut = DateTime.Now;
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x29, 0x52 }));  // get HDX sensitivity
                        while ((!ASettings.HDXSensitivity.ParamDetected) && (TimeOut.AddMilliseconds(5000) > DateTime.Now))
                        {
                            // wait 10ms for another RX Fragment
                            Thread.Sleep(10);
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ASettings.HDXSensitivity.ParseValue(ARecStr);
                        }
                        if (!ASettings.HDXSensitivity.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                AReaderStatusReport.ErrorMessage = "Unable to detect ASR650 HDX Sensitivity.";
                                return;
                            }
                            continue;
                        }
                        AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace("DISP_HDXSENSITIVITY", ASettings.HDXSensitivity.ParamValueStr);

                        TimeOut = DateTime.Now;
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x29, 0x42 }));  // get sync. mode
                        while ((!ASettings.SyncMode.ParamDetected) && (TimeOut.AddMilliseconds(5000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ASettings.SyncMode.ParseValue(ARecStr);
                        }
                        if (!ASettings.SyncMode.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                AReaderStatusReport.ErrorMessage = "Unable to detect ASR650 Sync Mode.";
                                return;
                            }
                            continue;
                        }
                        AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace("DISP_SYNCMODE", ASettings.SyncMode.ParamValueStr);

                        // The three sync values need VersionJoint 2021 or above. On older firmware
                        // each placeholder is filled with "N/A".
                        if (ASettings.FirmwareVersion.VersionJoint >= 2021)
                        {
                            TimeOut = DateTime.Now;
                            OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0xA8, 0x73 }));  // get sync. status
                            while ((!ASettings.SyncStatus.ParamDetected) && (TimeOut.AddMilliseconds(5000) > DateTime.Now))
                            {
                                Thread.Sleep(10);  // wait 10ms for another RX Fragment
                                if (ct.IsCancellationRequested) return;
                                if (RecQueue.TryDequeue(out ARecStr))
                                    ASettings.SyncStatus.ParseValue(ARecStr);
                            }
                            if (!ASettings.SyncStatus.ParamValid)
                            {
                                if (--Attempts <= 0)
                                {
                                    AReaderStatusReport.ErrorMessage = "Unable to detect ASR650 Sync Status.";
                                    return;
                                }
                                continue;
                            }
                            AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace("DISP_SYNCSTATUS", ASettings.SyncStatus.ParamValueStr);
                        }
                        else
                        {
                            AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace("DISP_SYNCSTATUS", "N/A");
                        }

                        if (ASettings.FirmwareVersion.VersionJoint >= 2021)
                        {
                            TimeOut = DateTime.Now;
                            OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x29, 0x3A }));  // get wireless sync.
                            while ((!ASettings.WirelessSync.ParamDetected) && (TimeOut.AddMilliseconds(5000) > DateTime.Now))
                            {
                                Thread.Sleep(10);  // wait 10ms for another RX Fragment
                                if (ct.IsCancellationRequested) return;
                                if (RecQueue.TryDequeue(out ARecStr))
                                    ASettings.WirelessSync.ParseValue(ARecStr);
                            }
                            if (!ASettings.WirelessSync.ParamValid)
                            {
                                if (--Attempts <= 0)
                                {
                                    AReaderStatusReport.ErrorMessage = "Unable to detect ASR650 Wireless Sync.";
                                    return;
                                }
                                continue;
                            }
                            AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace("DISP_WIRELESSSYNC", ASettings.WirelessSync.ParamValueStr);
                        }
                        else
                        {
                            AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace("DISP_WIRELESSSYNC", "N/A");
                        }

                        if (ASettings.FirmwareVersion.VersionJoint >= 2021)
                        {
                            TimeOut = DateTime.Now;
                            OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x29, 0x43 }));  // get wired sync.
                            while ((!ASettings.WiredSync.ParamDetected) && (TimeOut.AddMilliseconds(5000) > DateTime.Now))
                            {
                                Thread.Sleep(10);  // wait 10ms for another RX Fragment
                                if (ct.IsCancellationRequested) return;
                                if (RecQueue.TryDequeue(out ARecStr))
                                    ASettings.WiredSync.ParseValue(ARecStr);
                            }
                            if (!ASettings.WiredSync.ParamValid)
                            {
                                if (--Attempts <= 0)
                                {
                                    AReaderStatusReport.ErrorMessage = "Unable to detect ASR650 Wired Sync.";
                                    return;
                                }
                                continue;
                            }
                            AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace("DISP_WIREDSYNC", ASettings.WiredSync.ParamValueStr);
                        }
                        else
                        {
                            AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace("DISP_WIREDSYNC", "N/A");
                        }

                        TimeOut = DateTime.Now;
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0xC5 }));  // get MUX type
                        while ((!ASettings.MUXType.ParamDetected) && (TimeOut.AddMilliseconds(3000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ASettings.MUXType.ParseValue(ARecStr);
                        }
                        if (!ASettings.MUXType.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                AReaderStatusReport.ErrorMessage = "Unable to detect ASR650 installed MUX type.";
                                return;
                            }
                            continue;
                        }
                        // The MUX text goes in as stored, for example "MUX-8", "N/A" or "Unknown
                        // (04)".
                        AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace("DISP_MUXTYPE", ASettings.MUXType.ParamValue);

                        TimeOut = DateTime.Now;
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x70 }));  // get module type
                        while ((!ASettings.ModuleType.ParamDetected) && (TimeOut.AddMilliseconds(3000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ASettings.ModuleType.ParseValue(ARecStr);
                        }
                        if (!ASettings.ModuleType.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                AReaderStatusReport.ErrorMessage = "Unable to detect ASR650 installed Module type.";
                                return;
                            }
                            continue;
                        }

                        TimeOut = DateTime.Now;
                        OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0xC2 }));  // get active antennas
                        while ((!ASettings.ActiveAntennas.ParamDetected) && (TimeOut.AddMilliseconds(3000) > DateTime.Now))
                        {
                            Thread.Sleep(10);  // wait 10ms for another RX Fragment
                            if (ct.IsCancellationRequested) return;
                            if (RecQueue.TryDequeue(out ARecStr))
                                ASettings.ActiveAntennas.ParseValue(ARecStr);
                        }
                        if (!ASettings.ActiveAntennas.ParamValid)
                        {
                            if (--Attempts <= 0)
                            {
                                AReaderStatusReport.ErrorMessage = "Unable to detect ASR650 active antennas.";
                                return;
                            }
                            continue;
                        }

                        // Masked before being displayed, so the page lists only antennas 1 to 8
                        // unless a MUX-16 was detected.
                        if (ASettings.MUXType.ParamValue != tMUX16Type)
                            ASettings.ActiveAntennas.ParamValue = (decimal)((UInt16)ASettings.ActiveAntennas.ParamValue & 0x00FF);

                        // The antenna list is placed in the page before the zero check, so a
                        // report that stops there still shows an empty list.
                        AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace("DISP_ACTIVEANTENNAS", ASettings.ActiveAntennas.ParamValueStr);

                        // A zero mask is a hard stop with no retry. IsSuccess stays false, and
                        // OnComplete gets the partly filled page.
                        if (ASettings.ActiveAntennas.ParamValue == 0)
                        {
                            AReaderStatusReport.ErrorMessage = "There is no active antennas configured in the attached ASR650 reader.";
                            return;
                        }

                        // The next free table row. Rows are filled in order of the active
                        // antennas, whatever their numbers, so the table has no gaps.
                        int ActiveCounter = 1;
                        for (int i = 0; i < 16; i++)
                        {
                            // A new object for each index means all three Reported flags start
                            // false, so no reply from an earlier antenna can satisfy these waits.
                            var ADiags = new tAntennaDiags();

                            if (((int)ASettings.ActiveAntennas.ParamValue & (1 << i)) != 0)
                            {
                                TimeOut = DateTime.Now;
                                if (IsControlChar((byte)(i + 1))) OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x8F, 0x10, (byte)(i + 1) }));
                                else OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0x8F, (byte)(i + 1) }));
                                // This loop dequeues with no pause while lines are waiting and
                                // sleeps only when the queue is empty, so a backlog of replies is
                                // drained faster than in the other tasks.
                                while ((!ADiags.ParamReported) && (TimeOut.AddMilliseconds(3000) > DateTime.Now))
                                {
                                    if (ct.IsCancellationRequested) return;
                                    if (RecQueue.TryDequeue(out ARecStr))
                                        ADiags.ParseValue(i, ARecStr);
                                    else
                                        Thread.Sleep(10);  // wait 10ms for another RX Fragment
                                }
                                // Unlike the diagnostics task, a missing reply here ends the
                                // report at once. It is not counted in Attempts and is not
                                // retried.
                                if (!ADiags.ParamReported)
                                {
                                    AReaderStatusReport.ErrorMessage = "Unable to get antenna " + (i + 1).ToString() + " diagnostics.";
                                    return;
                                }
                                // Each of the three measurement requests is followed by a 100 ms
                                // pause before the next request goes out.
                                Thread.Sleep(100);  // allow some time for the reader to complete measurements

                                TimeOut = DateTime.Now;
                                OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0xA8, (byte)(0xC0 + i), 0x61 }));  // HDX signal level
                                while ((!ADiags.HDXSignalParamReported) && (TimeOut.AddMilliseconds(3000) > DateTime.Now))
                                {
                                    if (ct.IsCancellationRequested) return;
                                    if (RecQueue.TryDequeue(out ARecStr))
                                        ADiags.ParseValue(i, ARecStr);
                                    else
                                        Thread.Sleep(10);  // wait 10ms for another RX Fragment
                                }
                                if (!ADiags.HDXSignalParamReported)
                                {
                                    AReaderStatusReport.ErrorMessage = "Unable to get antenna " + (i + 1).ToString() + " HDX signal level.";
                                    return;
                                }
                                // Same pause between the HDX and FDX-B level requests as after the
                                // tuning request.
                                Thread.Sleep(100);  // allow some time for the reader to complete measurements

                                TimeOut = DateTime.Now;
                                OnSendArray?.Invoke(CreateASR650Frame(new byte[] { 0xA8, (byte)(0xC0 + i), 0x52 }));  // FDXB signal level
                                while ((!ADiags.FDXSignalParamReported) && (TimeOut.AddMilliseconds(3000) > DateTime.Now))
                                {
                                    if (ct.IsCancellationRequested) return;
                                    if (RecQueue.TryDequeue(out ARecStr))
                                        ADiags.ParseValue(i, ARecStr);
                                    else
                                        Thread.Sleep(10);  // wait 10ms for another RX Fragment
                                }
                                // A missing FDX-B level also ends the report at once, with the
                                // one-based antenna number in the message.
                                if (!ADiags.FDXSignalParamReported)
                                {
                                    AReaderStatusReport.ErrorMessage = "Unable to get antenna " + (i + 1).ToString() + " FDXB signal level.";
                                    return;
                                }

                                // Each placeholder includes the surrounding > and <, so
                                // ">DISP_A1<" cannot match inside ">DISP_A10<". For example, mask
                                // 0x0005 fills row 1 with antenna 1 and row 2 with antenna 3.
                                AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace(">DISP_A" + ActiveCounter.ToString() + "<", ">" + (i + 1).ToString() + "<");
                                AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace(">DISP_V" + ActiveCounter.ToString() + "<", ">" + ADiags.Amplitude.ToString() + " V<");
                                AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace(">DISP_P" + ActiveCounter.ToString() + "<", ">" + ADiags.Phase.ToString() + "<");
                                AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace(">DISP_C" + ActiveCounter.ToString() + "<", ">" + ADiags.CP.ToString() + "<");
                                AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace(">DISP_H" + ActiveCounter.ToString() + "<", ">" + ADiags.HDXSignalLevel.ToString() + " mV<");
                                AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace(">DISP_F" + ActiveCounter.ToString() + "<", ">" + ADiags.FDXSignalLevel.ToString() + " mV<");
                                AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace(">DISP_I" + ActiveCounter.ToString() + "<", ">" + ADiags.Impedance.ToString() + "<");
                                AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace(">DISP_S" + ActiveCounter.ToString() + "<", ">" + ADiags.StatusStr + "<");
                                // Advances only after an active antenna fills a row, so inactive
                                // antennas use up no rows.
                                ActiveCounter++;
                            }

                            // This pause runs for every index, active or not, so a report spends
                            // at least 1.6 s in this loop even with one antenna. Cancellation is
                            // checked after each index.
                            Thread.Sleep(100);
                            if (ct.IsCancellationRequested) return;
                        }

                        // Blanks the rows that were not used, up to the sixteenth, leaving the
                        // cells empty so no DISP_ text shows in the page.
                        for (; ActiveCounter <= 16; ActiveCounter++)
                        {
                            AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace(">DISP_A" + ActiveCounter.ToString() + "<", "><");
                            AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace(">DISP_V" + ActiveCounter.ToString() + "<", "><");
                            AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace(">DISP_P" + ActiveCounter.ToString() + "<", "><");
                            AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace(">DISP_C" + ActiveCounter.ToString() + "<", "><");
                            AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace(">DISP_H" + ActiveCounter.ToString() + "<", "><");
                            AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace(">DISP_F" + ActiveCounter.ToString() + "<", "><");
                            AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace(">DISP_I" + ActiveCounter.ToString() + "<", "><");
                            AReaderStatusReport.HTMLPage = AReaderStatusReport.HTMLPage.Replace(">DISP_S" + ActiveCounter.ToString() + "<", "><");
                        }

                        // Set only after every step and every antenna succeeded, just before the
                        // loop is left.
                        AReaderStatusReport.IsSuccess = true;
                        break;
                    }
                }
                catch (Exception AException)
                {
                    // An exception leaves IsSuccess false, and its message replaces any earlier
                    // error text.
                    AReaderStatusReport.ErrorMessage = AException.Message;
                }
                finally
                {
                    // OnComplete runs for every outcome, including cancellation, when ErrorMessage
                    // may still be empty and IsSuccess false.
                    OnComplete?.Invoke(AReaderStatusReport);
                }
            });
            return ARecLine;
        }

        /// <summary>
        /// These three values are the bytes CreateASR650Frame writes as STX, ETX and DLE. Callers
        /// place a 0x10 before any payload byte equal to one of them so it is not read as framing.
        /// </summary>
        public static bool IsControlChar(byte AByte)
        {
            return (AByte == 0x02) || (AByte == 0x03) || (AByte == 0x10);
        }

        /// <summary>
        /// Wraps an already escaped payload as STX, two address bytes, the payload, a checksum and
        /// ETX. The payload is copied as given and not escaped here. For example, the payload
        /// {0x08} gives 02 FF F0 08 c 03, where c is the checksum, or seven bytes when the checksum
        /// needs its own escape. A null or empty payload gives 02 FF F0 c 03.
        /// </summary>
        public static byte[] CreateASR650Frame(byte[] AData)
        {
            List<byte> AFrame = new List<byte>();
            AFrame.Add(0x02);  // STX

            AFrame.Add(0xFF);  // Destination Address
            AFrame.Add(0xF0);  // Source Address

            // Skipping the copy for null makes a null payload behave like an empty one instead of
            // throwing.
            if ((AData != null) && (AData.Length > 0))  // data payload
                for (int i = 0; i < AData.Length; i++) AFrame.Add(AData[i]);

            // The checksum starts at 0 and folds in every byte so far through tCRC8.DoCRC8_CCITT:
            // STX, both addresses and the payload, including any escape bytes the caller added.
            // ETX is added after and is not covered.
            byte ACheck = 0x00;
            for (int i = 0; i < AFrame.Count; i++)
                ACheck = tCRC8.DoCRC8_CCITT(ACheck, AFrame[i]);

            // When the checksum equals a framing byte, a DLE is added and also folded into the
            // checksum. The byte written after it is this updated value, not the original
            // checksum.
            if (IsControlChar(ACheck))
            {
                AFrame.Add(0x10);  // DLE
                ACheck = tCRC8.DoCRC8_CCITT(ACheck, 0x10);
            }
            AFrame.Add(ACheck);  // CRC

            // ETX closes the frame. Any 0x03 inside the payload or checksum is preceded by a 0x10.
            AFrame.Add(0x03);  // ETX

            // The list is copied into a new array each call, so callers can keep or change the
            // result without affecting other frames.
            return AFrame.ToArray();
        }
    }
}
