using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static DeviceMan.MainForm;

namespace DeviceMan
{
    /// <summary>
    /// Reads and sets an RS601 reader's settings. The reader keeps its settings in a few packed
    /// words, each set with a one-letter command followed by its value ("A5", "Z10", "O1E",
    /// "I0123", "Y12", "S03", "B8D02CC", each ended with CR). It answers a command, or the same
    /// letter in lower case sent alone as a query, with "*" and the letter and value it now holds,
    /// for example "*Z10". The parameters build no command of their own (their Command gives the
    /// empty string): the panels store the changed field and send the whole word from the
    /// tSettings Get...ParamValue functions.
    /// </summary>
    public class SettingsManager_RS601
    {
        #region UI and code separator

        //
        // "A": read time, decimal
        //

        /// <summary>
        /// Read Time in seconds, sent in decimal: 5 gives "A5\r".
        /// </summary>
        public class tReadTime : SettingsManager_IntParam
        {
            public override string Title => "Read Time (s):";
            public override decimal MinimumValue => 1;
            public override decimal MaximumValue => 255;
            public override decimal DefaultValue => 5;
        }

        //
        // "Z": date format (bits 4-7) and date separator (bits 0-3), two hex digits
        //

        /// <summary>
        /// Date Format
        /// </summary>
        public class tDateFormat : SettingsManager_ChoiceParam
        {
            public override string Title => "Date Format:";
            public override string[] Values => new string[] { "MM/DD/YY", "DD/MM/YY", "YY/MM/DD" };
            public override string Command(decimal AValue) => string.Empty;
        }

        /// <summary>
        /// Date Separator
        /// </summary>
        public class tDateSeparator : SettingsManager_ChoiceParam
        {
            public override string Title => "Date Separator:";
            public override string[] Values => new string[] { "/", "-", "." };
            public override string Command(decimal AValue) => string.Empty;
        }

        //
        // "O": power off time, two hex digits
        //

        /// <summary>
        /// Power Off Time in minutes, 0 never powers off; sent in hex: 30 gives "O1E\r".
        /// </summary>
        public class tPowerOffTime : SettingsManager_IntParam
        {
            public override string Title => "Power Off Time (min):";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 255;
            public override decimal DefaultValue => 30;
        }

        //
        // "I": beeper mode (bits 0-1), read mode (bits 2-3), date-time format (bit 4), wireless
        // sync (bit 5), power-on read state (bits 6-7), power serial message (bit 8), four hex
        // digits
        //

        /// <summary>
        /// Beeper Mode
        /// </summary>
        public class tBeeperMode : SettingsManager_ChoiceParam
        {
            public override string Title => "Beeper:";
            public override string[] Values => new string[] { "Off", "Low", "High" };
            public override string Command(decimal AValue) => string.Empty;
        }

        /// <summary>
        /// Read Mode
        /// </summary>
        public class tReadMode : SettingsManager_ChoiceParam
        {
            public override string Title => "Read Mode:";
            public override string[] Values => new string[] { "Single", "Continuous", "Trigger" };
            public override string Command(decimal AValue) => string.Empty;
        }

        /// <summary>
        /// Date-Time Format
        /// </summary>
        public class tDateTimeFormat : SettingsManager_ChoiceParam
        {
            public override string Title => "Time Format:";
            public override string[] Values => new string[] { "24 Hour", "12 Hour" };
            public override string Command(decimal AValue) => string.Empty;
        }

        /// <summary>
        /// Wireless Sync
        /// </summary>
        public class tWirelessSync : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Wireless Sync:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string Command(bool AValue) => string.Empty;
        }

        /// <summary>
        /// Power-On Read State
        /// </summary>
        public class tPowerOnReadState : SettingsManager_ChoiceParam
        {
            public override string Title => "Power-On Read State:";
            public override string[] Values => new string[] { "Off", "On", "Last State" };
            public override string Command(decimal AValue) => string.Empty;
        }

        /// <summary>
        /// Power Serial Message
        /// </summary>
        public class tPowerSerialMessage : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Power Serial Message:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string Command(bool AValue) => string.Empty;
        }

        //
        // "Y": display format (bits 0-1), last tag (bit 2), country code (bits 3-4), leading
        // zeros (bit 5), FHA display (bit 6), two hex digits
        //

        /// <summary>
        /// LCD Format
        /// </summary>
        public class tLCDFormat : SettingsManager_ChoiceParam
        {
            public override string Title => "Display Format:";
            public override string[] Values => new string[] { "Decimal", "Hexadecimal" };
            public override string Command(decimal AValue) => string.Empty;
        }

        /// <summary>
        /// Last Tag
        /// </summary>
        public class tLastTag : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Display Last Tag:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string Command(bool AValue) => string.Empty;
        }

        /// <summary>
        /// LCD Country Code
        /// </summary>
        public class tLCDCountryCode : SettingsManager_ChoiceParam
        {
            public override string Title => "Display Country Code:";
            public override string[] Values => new string[] { "Disabled", "Alpha", "Numeric" };
            public override string Command(decimal AValue) => string.Empty;
        }

        /// <summary>
        /// LCD Leading Zeros
        /// </summary>
        public class tLCDLeadingZeros : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Display Leading Zeros:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string Command(bool AValue) => string.Empty;
        }

        /// <summary>
        /// FHA Display
        /// </summary>
        public class tFHADisplay : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "FHA Display:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string Command(bool AValue) => string.Empty;
        }

        //
        // "S": bit rate, two hex digits
        //

        /// <summary>
        /// Bit Rate
        /// </summary>
        public class tBitRate : SettingsManager_ChoiceParam
        {
            public override string Title => "Bit Rate:";
            public override string[] Values => new string[] { "1200", "2400", "4800", "9600", "19200", "38400", "57600", "115200" };
            public override string Command(decimal AValue) => string.Empty;
        }

        //
        // "B": transmit format (bits 0-1), send duplicates (bit 2), timestamp (bit 3), data block
        // flag (bit 4), extended code (bit 5), leading zeros (bit 6), command prompt (bit 7),
        // country code (bits 8-9), raw format (bit 10), retagging counter (bit 11), user code
        // (bit 12), initial character (bits 16-17), record delimiter (bits 18-19), tag type
        // identifier (bits 22-23), six hex digits
        //

        /// <summary>
        /// Transmit Format
        /// </summary>
        public class tTransmitFormat : SettingsManager_ChoiceParam
        {
            public override string Title => "Transmit Format:";
            public override string[] Values => new string[] { "Decimal", "Hexadecimal" };
            public override string Command(decimal AValue) => string.Empty;
        }

        /// <summary>
        /// Send Duplicates
        /// </summary>
        public class tSendDuplicates : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Send Duplicates:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string Command(bool AValue) => string.Empty;
        }

        /// <summary>
        /// Send Timestamp
        /// </summary>
        public class tSendTimestamp : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Send Timestamp:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string Command(bool AValue) => string.Empty;
        }

        /// <summary>
        /// Data Block Flag
        /// </summary>
        public class tDataBlockFlag : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Data Block Flag:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string Command(bool AValue) => string.Empty;
        }

        /// <summary>
        /// Extended Code
        /// </summary>
        public class tExtendedCode : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Extended Code:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string Command(bool AValue) => string.Empty;
        }

        /// <summary>
        /// Send Country Code
        /// </summary>
        public class tSendCountryCode : SettingsManager_ChoiceParam
        {
            public override string Title => "Send Country Code:";
            public override string[] Values => new string[] { "Disabled", "Alpha", "Numeric" };
            public override string Command(decimal AValue) => string.Empty;
        }

        /// <summary>
        /// Send Leading Zeros
        /// </summary>
        public class tSendLeadingZeros : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Send Leading Zeros:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string Command(bool AValue) => string.Empty;
        }

        /// <summary>
        /// Raw Format
        /// </summary>
        public class tRawFormat : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Raw Format:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string Command(bool AValue) => string.Empty;
        }

        /// <summary>
        /// Send Command Prompt
        /// </summary>
        public class tSendCommandPrompt : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Send Command Prompt:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string Command(bool AValue) => string.Empty;
        }

        /// <summary>
        /// Retagging Counter
        /// </summary>
        public class tRetaggingCounter : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Retagging Counter:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string Command(bool AValue) => string.Empty;
        }

        /// <summary>
        /// User Code
        /// </summary>
        public class tUserCode : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "User Code:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string Command(bool AValue) => string.Empty;
        }

        /// <summary>
        /// Initial Character, sent before each record.
        /// </summary>
        public class tInitialCharacter : SettingsManager_ChoiceParam
        {
            public override string Title => "Initial Character:";
            public override string[] Values => new string[] { "None", "LF", "STX", "Space" };
            public override string Command(decimal AValue) => string.Empty;
        }

        /// <summary>
        /// Record Delimiter, sent after each record.
        /// </summary>
        public class tRecordDelimiter : SettingsManager_ChoiceParam
        {
            public override string Title => "Record Delimiter:";
            public override string[] Values => new string[] { "None", "CR", "LF", "CR LF" };
            public override string Command(decimal AValue) => string.Empty;
        }

        /// <summary>
        /// Tag Type Identifier
        /// </summary>
        public class tTagTypeIdentifier : SettingsManager_ChoiceParam
        {
            public override string Title => "Tag Type Identifier:";
            public override string[] Values => new string[] { "None", "Letter", "Number" };
            public override string Command(decimal AValue) => string.Empty;
        }

        public class tSettings
        {
            // params
            public tReadTime ReadTime = new tReadTime();
            public tDateFormat DateFormat = new tDateFormat();
            public tDateSeparator DateSeparator = new tDateSeparator();
            public tPowerOffTime PowerOffTime = new tPowerOffTime();
            public tBeeperMode BeeperMode = new tBeeperMode();
            public tReadMode ReadMode = new tReadMode();
            public tDateTimeFormat DateTimeFormat = new tDateTimeFormat();
            public tWirelessSync WirelessSync = new tWirelessSync();
            public tPowerOnReadState PowerOnReadState = new tPowerOnReadState();
            public tPowerSerialMessage PowerSerialMessage = new tPowerSerialMessage();
            public tLCDFormat LCDFormat = new tLCDFormat();
            public tLastTag LastTag = new tLastTag();
            public tLCDCountryCode LCDCountryCode = new tLCDCountryCode();
            public tLCDLeadingZeros LCDLeadingZeros = new tLCDLeadingZeros();
            public tFHADisplay FHADisplay = new tFHADisplay();
            public tBitRate BitRate = new tBitRate();
            public tTransmitFormat TransmitFormat = new tTransmitFormat();
            public tSendDuplicates SendDuplicates = new tSendDuplicates();
            public tSendTimestamp SendTimestamp = new tSendTimestamp();
            public tDataBlockFlag DataBlockFlag = new tDataBlockFlag();
            public tExtendedCode ExtendedCode = new tExtendedCode();
            public tSendCountryCode SendCountryCode = new tSendCountryCode();
            public tSendLeadingZeros SendLeadingZeros = new tSendLeadingZeros();
            public tRawFormat RawFormat = new tRawFormat();
            public tSendCommandPrompt SendCommandPrompt = new tSendCommandPrompt();
            public tRetaggingCounter RetaggingCounter = new tRetaggingCounter();
            public tUserCode UserCode = new tUserCode();
            public tInitialCharacter InitialCharacter = new tInitialCharacter();
            public tRecordDelimiter RecordDelimiter = new tRecordDelimiter();
            public tTagTypeIdentifier TagTypeIdentifier = new tTagTypeIdentifier();

            private List<SettingsManager_BaseParam> ParamsList;
            public tSettings()
            {
                ParamsList = new List<SettingsManager_BaseParam>() {
                    // params
                    ReadTime, DateFormat, DateSeparator, PowerOffTime,
                    BeeperMode, ReadMode, DateTimeFormat, WirelessSync, PowerOnReadState, PowerSerialMessage,
                    LCDFormat, LastTag, LCDCountryCode, LCDLeadingZeros, FHADisplay,
                    BitRate,
                    TransmitFormat, SendDuplicates, SendTimestamp, DataBlockFlag, ExtendedCode, SendCountryCode, SendLeadingZeros,
                    RawFormat, SendCommandPrompt, RetaggingCounter, UserCode, InitialCharacter, RecordDelimiter, TagTypeIdentifier };
            }

            /// <summary>
            /// Set as soon as a read starts, whatever its outcome.
            /// </summary>
            public bool SettingsChecked = false;
            public bool AllDetected => ParamsList.All(x => x.ParamDetected);
            public bool AnyDetected => ParamsList.Any(x => x.ParamDetected);
            public bool AllValid => ParamsList.All(x => x.ParamValid);
            private string errorMessage = string.Empty;
            public string ErrorMessage
            {
                get
                {
                    // An explicit error message wins; otherwise the checks run from no parameter
                    // detected, to some missing, to some reported not available.
                    if (errorMessage.Length > 0) return errorMessage;
                    if (!AnyDetected) return "Attached RS601 reader not responding.";
                    if (!AllDetected) return "Connected RS601 reader firmware version is outdated or not supported by Velnoria Device Manager.";
                    if (!AllValid) return "Some RS601 reader settings were reported not available.";
                    return "Unknown error.";
                }
                set { errorMessage = value; }
            }

            private static int Bit(bool AValue, int AShift) => (AValue ? 1 : 0) << AShift;
            private static int Field(decimal AValue, int AMask, int AShift) => (((int)AValue) & AMask) << AShift;

            /// <summary>
            /// The "Z" byte: date format in the high nibble, date separator in the low one.
            /// </summary>
            public int GetDateTimeParamValue() => Field(DateFormat.ParamValue, 0x0F, 4) | Field(DateSeparator.ParamValue, 0x0F, 0);

            /// <summary>
            /// The "I" word.
            /// </summary>
            public int GetIParamValue() => Field(BeeperMode.ParamValue, 0x03, 0) | Field(ReadMode.ParamValue, 0x03, 2) | Field(DateTimeFormat.ParamValue, 0x01, 4) |
                Bit(WirelessSync.ParamValue, 5) | Field(PowerOnReadState.ParamValue, 0x03, 6) | Bit(PowerSerialMessage.ParamValue, 8);

            /// <summary>
            /// The "Y" byte.
            /// </summary>
            public int GetYParamValue() => Field(LCDFormat.ParamValue, 0x03, 0) | Bit(LastTag.ParamValue, 2) | Field(LCDCountryCode.ParamValue, 0x03, 3) |
                Bit(LCDLeadingZeros.ParamValue, 5) | Bit(FHADisplay.ParamValue, 6);

            /// <summary>
            /// The "S" byte, the index of the bit rate.
            /// </summary>
            public int GetSParamValue() => Field(BitRate.ParamValue, 0xFF, 0);

            /// <summary>
            /// The "B" word.
            /// </summary>
            public int GetBParamValue() => Field(TransmitFormat.ParamValue, 0x03, 0) | Bit(SendDuplicates.ParamValue, 2) | Bit(SendTimestamp.ParamValue, 3) |
                Bit(DataBlockFlag.ParamValue, 4) | Bit(ExtendedCode.ParamValue, 5) | Bit(SendLeadingZeros.ParamValue, 6) | Bit(SendCommandPrompt.ParamValue, 7) |
                Field(SendCountryCode.ParamValue, 0x03, 8) | Bit(RawFormat.ParamValue, 10) | Bit(RetaggingCounter.ParamValue, 11) | Bit(UserCode.ParamValue, 12) |
                Field(InitialCharacter.ParamValue, 0x03, 16) | Field(RecordDelimiter.ParamValue, 0x03, 18) | Field(TagTypeIdentifier.ParamValue, 0x03, 22);

            /// <summary>
            /// Reads one "*&lt;letter&gt;&lt;value&gt;" reply into the settings that letter holds. A
            /// value that does not parse leaves them as they were; a field whose number names no
            /// choice is marked detected but not valid.
            /// </summary>
            public void ParseValue(string AString)
            {
                if ((AString == null) || (AString.Length < 3) || (AString[0] != '*')) return;
                string AValueStr = AString.Substring(2).Trim();
                int AValue;
                if (AString[1] == 'A')
                {
                    if (int.TryParse(AValueStr, NumberStyles.None, CultureInfo.InvariantCulture, out AValue)) ReadTime.ParamValue = AValue;
                    return;
                }
                // All other words are hex, of at most six digits.
                if ((AValueStr.Length > 6) || !int.TryParse(AValueStr, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out AValue)) return;
                switch (AString[1])
                {
                    case 'Z':
                        DateFormat.ParamValue = (AValue >> 4) & 0x0F;
                        DateSeparator.ParamValue = AValue & 0x0F;
                        break;
                    case 'O':
                        PowerOffTime.ParamValue = AValue;
                        break;
                    case 'I':
                        BeeperMode.ParamValue = AValue & 0x03;
                        ReadMode.ParamValue = (AValue >> 2) & 0x03;
                        DateTimeFormat.ParamValue = (AValue >> 4) & 0x01;
                        WirelessSync.ParamValue = ((AValue >> 5) & 0x01) != 0;
                        PowerOnReadState.ParamValue = (AValue >> 6) & 0x03;
                        PowerSerialMessage.ParamValue = ((AValue >> 8) & 0x01) != 0;
                        break;
                    case 'Y':
                        LCDFormat.ParamValue = AValue & 0x03;
                        LastTag.ParamValue = ((AValue >> 2) & 0x01) != 0;
                        LCDCountryCode.ParamValue = (AValue >> 3) & 0x03;
                        LCDLeadingZeros.ParamValue = ((AValue >> 5) & 0x01) != 0;
                        FHADisplay.ParamValue = ((AValue >> 6) & 0x01) != 0;
                        break;
                    case 'S':
                        BitRate.ParamValue = AValue;
                        break;
                    case 'B':
                        TransmitFormat.ParamValue = AValue & 0x03;
                        SendDuplicates.ParamValue = ((AValue >> 2) & 0x01) != 0;
                        SendTimestamp.ParamValue = ((AValue >> 3) & 0x01) != 0;
                        DataBlockFlag.ParamValue = ((AValue >> 4) & 0x01) != 0;
                        ExtendedCode.ParamValue = ((AValue >> 5) & 0x01) != 0;
                        SendLeadingZeros.ParamValue = ((AValue >> 6) & 0x01) != 0;
                        SendCommandPrompt.ParamValue = ((AValue >> 7) & 0x01) != 0;
                        SendCountryCode.ParamValue = (AValue >> 8) & 0x03;
                        RawFormat.ParamValue = ((AValue >> 10) & 0x01) != 0;
                        RetaggingCounter.ParamValue = ((AValue >> 11) & 0x01) != 0;
                        UserCode.ParamValue = ((AValue >> 12) & 0x01) != 0;
                        InitialCharacter.ParamValue = (AValue >> 16) & 0x03;
                        RecordDelimiter.ParamValue = (AValue >> 18) & 0x03;
                        TagTypeIdentifier.ParamValue = (AValue >> 22) & 0x03;
                        break;
                }
            }
        }

        /// <summary>
        /// Waits until the line has been quiet for 10 consecutive 10 ms polls, about 100 ms, and
        /// throws away what arrived meanwhile. False when cancelled.
        /// </summary>
        private static bool DoDiscardPendingLines(ConcurrentQueue<string> RecQueue, CancellationToken ct)
        {
            int i = 0;
            while (i < 10)
            {
                i++;
                Thread.Sleep(10);
                if (ct.IsCancellationRequested) return false;
                while (RecQueue.TryDequeue(out _)) i = 0;
            }
            return true;
        }

        /// <summary>
        /// Waits for the "*" reply of the given command letter and gives it, or null after
        /// ATimeout ms or a cancel. Other lines are passed over.
        /// </summary>
        private static string DoWaitForReply(ConcurrentQueue<string> RecQueue, CancellationToken ct, char ALetter, int ATimeout)
        {
            DateTime Started = DateTime.Now;
            while ((!ct.IsCancellationRequested) && (Started.AddMilliseconds(ATimeout) > DateTime.Now))
            {
                if (RecQueue.TryDequeue(out string RecString))
                {
                    if ((RecString.Length >= 2) && (RecString[0] == '*') && (RecString[1] == ALetter)) return RecString;
                }
                else Thread.Sleep(10);
            }
            return null;
        }

        /// <summary>
        /// Queries each settings word in turn and reads its reply. A word the reader does not
        /// answer within a second leaves its settings not detected; when the first one goes
        /// unanswered the reader is taken as not responding and the rest are not asked.
        /// </summary>
        public static DeviceManager_DataReceivedEventHandler StartReadingSettingsAsync(CancellationToken ct, Action<byte> OnSendByte, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<tSettings> OnComplete)
        {
            tSettings ASettings = new tSettings();
            ASettings.SettingsChecked = true;
            ConcurrentQueue<string> RecQueue = new ConcurrentQueue<string>();
            DeviceManager_DataReceivedEventHandler ARecLine = (AString) => RecQueue.Enqueue(AString);
            Task.Factory.StartNew(() =>
            {
                try
                {
                    OnActiveChanged?.Invoke(true);
                    if (!DoDiscardPendingLines(RecQueue, ct)) return;

                    foreach (char ALetter in "AZOIYSB")
                    {
                        // Queries are the lower case letters, sent without CR like "l" and "f".
                        OnSendString?.Invoke(char.ToLower(ALetter).ToString());
                        string AReply = DoWaitForReply(RecQueue, ct, ALetter, 1000);
                        if (ct.IsCancellationRequested) return;
                        if (AReply != null) ASettings.ParseValue(AReply);
                        else if (!ASettings.AnyDetected) break;
                    }
                }
                catch (Exception E) { ASettings.ErrorMessage = "Exception while reading RS601 reader settings:\r\n" + E.Message; }
                finally
                {
                    // A cancellation replaces any exception text.
                    if (ct.IsCancellationRequested) ASettings.ErrorMessage = "Operation canceled.";
                    OnActiveChanged?.Invoke(false);
                    OnComplete?.Invoke(ASettings);
                }
            });
            return ARecLine;
        }

        /// <summary>
        /// Sets the date format to "DD/MM/YY" ("Z10", as the tag download does), then the date
        /// ("D" and ddMMyy) and the time ("T" and HHmmss), each confirmed by the reader's echo.
        /// The date format is left changed; the caller sends the configured "Z" and "I" words
        /// back afterwards.
        /// </summary>
        public static DeviceManager_DataReceivedEventHandler StartSettingDateTimeAsync(CancellationToken ct, DateTime ADateTime, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<string> OnStatusChanged, Action<bool, string> OnComplete)
        {
            ConcurrentQueue<string> RecQueue = new ConcurrentQueue<string>();
            DeviceManager_DataReceivedEventHandler ARecLine = (AString) => RecQueue.Enqueue(AString);
            Task.Factory.StartNew(() =>
            {
                bool IsSuccess = false;
                string AMessage = "RS601 reader not responding.";
                try
                {
                    OnActiveChanged?.Invoke(true);
                    if (!DoDiscardPendingLines(RecQueue, ct)) return;

                    // Each step waits for the reader's echo of its command; no echo, or another
                    // value echoed, ends the sync.
                    bool DoStep(string AStatus, string ACommand)
                    {
                        OnStatusChanged?.Invoke(AStatus);
                        OnSendString?.Invoke(ACommand + "\r");
                        string AReply = DoWaitForReply(RecQueue, ct, ACommand[0], 1000);
                        if ((AReply != null) && !AReply.Substring(1).Trim().Equals(ACommand))
                            AMessage = "RS601 reader did not accept the command \"" + ACommand + "\".";
                        return (AReply != null) && AReply.Substring(1).Trim().Equals(ACommand);
                    }

                    DateTime AStarted = DateTime.Now;
                    if (!DoStep("Setting reader date format...", "Z10")) return;
                    if (!DoStep("Setting reader date...", "D" + ADateTime.ToString("ddMMyy", CultureInfo.InvariantCulture))) return;
                    // The time is taken when it is sent, so the earlier steps do not leave the
                    // reader behind.
                    if (!DoStep("Setting reader time...", "T" + (ADateTime + (DateTime.Now - AStarted)).ToString("HHmmss", CultureInfo.InvariantCulture))) return;
                    IsSuccess = true;
                    AMessage = "RS601 reader date/time set.";
                }
                catch (Exception E) { IsSuccess = false; AMessage = "Exception while setting RS601 reader date/time:\r\n" + E.Message; }
                finally
                {
                    if (ct.IsCancellationRequested) { IsSuccess = false; AMessage = "Operation canceled."; }
                    OnActiveChanged?.Invoke(false);
                    OnComplete?.Invoke(IsSuccess, AMessage);
                }
            });
            return ARecLine;
        }
        #endregion
    }
}
