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
    /// Reads and sets the BLE Data Logger's settings from its full status report, as the USB
    /// Logger of the same family gives it, sets its clock, and downloads its tags in framed
    /// batches over the Velnoria low level protocol. The same logger serves the BLE RM310, BLE
    /// IS1001, BLE ASR650 and BLE ALEIS readers; the reader type picks the settings it shows.
    /// The direct channel to the attached reader ("\rcdc\r", closed by CR, QUIT and CR) is
    /// opened and closed by MainForm itself; while it is open the logger only passes the
    /// traffic on, so these operations run only while it is closed.
    /// </summary>
    public class SettingsManager_BLE
    {
        #region UI and code separator

        /// <summary>
        /// Tag Display Format; 0 is HEX and 1 DEC, as tTagClass.TagDisplayFormat reads them. The
        /// logger answers a change with "Tag ID Display Format Set To DEC".
        /// </summary>
        public class tTagDisplayFormat : SettingsManager_ChoiceParam
        {
            public override string Title => "Tag ID Display Format:";
            public override string[] Values => new string[] { "HEX", "DEC" };
            public override string Command(decimal AValue) => "RTD" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "  Tag ID Display Format:", "Tag ID Display Format Set To" };
        }

        /// <summary>
        /// Tag Output Format
        /// </summary>
        public class tTagOutputFormat : SettingsManager_ChoiceParam
        {
            public override string Title => "Tag Output Format:";
            public override string[] Values => new string[] { "Full", "Short" };
            /// <summary>
            /// Only 0 selects Full; any other value sends the Short command.
            /// </summary>
            public override string Command(decimal AValue) { return (AValue == 0) ? "ROFF\r" : "ROFS\r"; }
            public override string[] ParsingStrings => new string[] { "  Tag Output Format:" };
        }

        /// <summary>
        /// Tags To Local Port, the same setting as the USB Logger's.
        /// </summary>
        public class tTagsToLocalPort : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Set Tag Communication To Serial Port:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string Command(bool AValue) => "CTL" + (AValue ? "1" : "0") + "\r";
            public override string[] ParsingStrings => new string[] { "  Tag Comm. To Serial Port:" };
        }

        /// <summary>
        /// Unique Mode
        /// </summary>
        public class tUniqueMode : SettingsManager_ChoiceParam
        {
            public override string Title => "Unique Mode:";
            public override string[] Values => new string[] { "Disabled", "Enabled", "Delayed" };
            public override string Command(decimal AValue) => "EUM" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "  Unique Mode:" };
        }

        /// <summary>
        /// Unique Delay in seconds.
        /// </summary>
        public class tUniqueDelay : SettingsManager_IntParam
        {
            public override string Title => "Unique Delay (s):";
            public override decimal MinimumValue => 1;
            public override decimal MaximumValue => 255;
            public override decimal DefaultValue => 10;
            public override string Command(decimal AValue) => "EUD" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingUnits => new string[] { "Sec" };
            public override string[] ParsingStrings => new string[] { "  Unique Delay:" };
        }

        /// <summary>
        /// Reader Idling Time in minutes, 0 keeps the attached reader always on.
        /// </summary>
        public class tReaderIdlingTime : SettingsManager_IntParam
        {
            public override string Title => "Reader Idling Time (min):";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 255;
            public override decimal DefaultValue => 0;
            public override string Command(decimal AValue) => "RIT" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingUnits => new string[] { "Min" };
            public override string[] ParsingStrings => new string[] { "  Reader Idling Time:" };
        }

        /// <summary>
        /// Status Reports Delay in seconds, 0 stores no status reports.
        /// </summary>
        public class tStatusReportDelay : SettingsManager_IntParam
        {
            public override string Title => "Status Reports Delay (s):";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 3600;
            public override decimal DefaultValue => 0;
            public override string Command(decimal AValue) => "SRD" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingUnits => new string[] { "Sec" };
            public override string[] ParsingStrings => new string[] { "  Status Reports Delay:" };
        }

        /// <summary>
        /// Noise Reports Delay in seconds, 0 stores no noise reports.
        /// </summary>
        public class tNoiseReportDelay : SettingsManager_IntParam
        {
            public override string Title => "Noise Reports Delay (s):";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 3600;
            public override decimal DefaultValue => 0;
            public override string Command(decimal AValue) => "NRD" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingUnits => new string[] { "Sec" };
            public override string[] ParsingStrings => new string[] { "  Noise Reports Delay:" };
        }

        /// <summary>
        /// Store VTT To Memory
        /// </summary>
        public class tStoreVTTToMemory : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Store VTT To Memory:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string Command(bool AValue) => "MSV" + (AValue ? "1" : "0") + "\r";
            public override string[] ParsingStrings => new string[] { "  Store VTT To Memory:" };
        }

        /// <summary>
        /// Attached Reader. The index is what the panels check against their own reader: 0 IS1001,
        /// 1 RM310, 3 ASR650 and 6 ALEIS; the code names no reader for 2, 4 and 5.
        /// </summary>
        public class tAttachedReader : SettingsManager_ChoiceParam
        {
            public override string Title => "Attached Reader:";
            public override string[] Values => new string[] { "IS1001", "RM310", "Reader Type 2", "ASR650", "Reader Type 4", "Reader Type 5", "ALEIS" };
            public override string Command(decimal AValue) => "LAR" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "  Attached Reader:" };
        }

        /// <summary>
        /// Tags In Memory, only read; it bounds the tag download.
        /// </summary>
        public class tTagsMemoryCount : SettingsManager_IntParam
        {
            public override string Title => "Tags In Memory:";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => int.MaxValue;
            public override decimal DefaultValue => 0;
            public override string[] ParsingStrings => new string[] { "  Tags In Memory:" };
        }

        public class tSettings
        {
            // params
            public tTagDisplayFormat TagDisplayFormat = new tTagDisplayFormat();
            public tTagOutputFormat TagOutputFormat = new tTagOutputFormat();
            public tTagsToLocalPort TagsToLocalPort = new tTagsToLocalPort();
            public tUniqueMode UniqueMode = new tUniqueMode();
            public tUniqueDelay UniqueDelay = new tUniqueDelay();
            public tReaderIdlingTime ReaderIdlingTime = new tReaderIdlingTime();
            public tStatusReportDelay StatusReportDelay = new tStatusReportDelay();
            public tNoiseReportDelay NoiseReportDelay = new tNoiseReportDelay();
            public tStoreVTTToMemory StoreVTTToMemory = new tStoreVTTToMemory();
            public tAttachedReader AttachedReader = new tAttachedReader();
            public tTagsMemoryCount TagsMemoryCount = new tTagsMemoryCount();

            /// <summary>
            /// The parameters the reader type's panel shows, plus the attached reader its
            /// settings read checks and the tags in memory the download needs. Only these are
            /// matched against the report and decide the Detected and Valid results.
            /// </summary>
            private List<SettingsManager_BaseParam> ParamsList;

            public tSettings(tReader.ReaderType AReaderType)
            {
                switch (AReaderType)
                {
                    case tReader.ReaderType.BLERM310:
                        ParamsList = new List<SettingsManager_BaseParam>() { TagDisplayFormat, TagOutputFormat, TagsToLocalPort, UniqueMode, UniqueDelay, ReaderIdlingTime, AttachedReader, TagsMemoryCount };
                        break;
                    case tReader.ReaderType.BLEIS1001:
                        ParamsList = new List<SettingsManager_BaseParam>() { TagDisplayFormat, TagOutputFormat, TagsToLocalPort, StoreVTTToMemory, AttachedReader, TagsMemoryCount };
                        break;
                    case tReader.ReaderType.BLEASR650:
                        ParamsList = new List<SettingsManager_BaseParam>() { TagDisplayFormat, TagOutputFormat, TagsToLocalPort, UniqueMode, UniqueDelay, StatusReportDelay, NoiseReportDelay, AttachedReader, TagsMemoryCount };
                        break;
                    case tReader.ReaderType.BLEALEIS:
                        ParamsList = new List<SettingsManager_BaseParam>() { TagDisplayFormat, TagOutputFormat, TagsToLocalPort, UniqueMode, UniqueDelay, StatusReportDelay, AttachedReader, TagsMemoryCount };
                        break;
                    default:
                        // No BLE logger panel: the list stays empty, so AnyDetected is false and
                        // ErrorMessage reports the logger as not responding.
                        ParamsList = new List<SettingsManager_BaseParam>();
                        break;
                }
            }

            /// <summary>
            /// This is set as soon as a read starts, whatever its outcome.
            /// </summary>
            public bool SettingsChecked = false;
            public bool AllDetected => ParamsList.All(x => x.ParamDetected);
            public bool AnyDetected => ParamsList.Any(x => x.ParamDetected);
            public bool AllValid => ParamsList.All(x => x.ParamValid);
            public void ParseValue(string AString) { foreach (SettingsManager_BaseParam x in ParamsList) x.ParseValue(AString); }
            public tVelnoriaReaderInformation LoggerInformation = new tVelnoriaReaderInformation();
            private string errorMessage = string.Empty;
            public string ErrorMessage
            {
                get
                {
                    // An explicit error message wins; otherwise the checks run from no parameter
                    // detected, to some missing, to some reported not available.
                    if (errorMessage.Length > 0) return errorMessage;
                    if (!AnyDetected) return "Attached BLE Data Logger not responding.";
                    if (!AllDetected) return "Connected BLE Data Logger firmware version is outdated or not supported by Velnoria Device Manager.";
                    if (!AllValid) return "Some BLE Data Logger settings were reported not available.";
                    return "Unknown error.";
                }
                set { errorMessage = value; }
            }
        }

        /// <summary>
        /// Waits until the line has been quiet for 10 consecutive 10 ms polls, about 100 ms, and
        /// throws away what arrived meanwhile, such as the logger's notice that the direct channel
        /// closed or the last lines of the attached reader. False when cancelled.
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
        /// Reads the logger's "  Date: 2024-03-05" and "  Time: 14:05:09" lines; gives MinValue
        /// until both have come and parse.
        /// </summary>
        private class tDateTimeLines
        {
            private string ADateStr = null;
            private string ATimeStr = null;

            public void ParseLine(string AString)
            {
                if (AString.StartsWith("  Date:")) ADateStr = AString.Substring(7).Trim();
                if (AString.StartsWith("  Time:")) ATimeStr = AString.Substring(7).Trim();
            }

            public DateTime PresentDateTime
            {
                get
                {
                    DateTime ADateTime;
                    if ((ADateStr != null) && (ATimeStr != null) &&
                        DateTime.TryParseExact(ADateStr + " " + ATimeStr, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out ADateTime))
                        return ADateTime;
                    return DateTime.MinValue;
                }
            }
        }

        /// <summary>
        /// The caller must attach the returned handlers to the port's receive events; until then
        /// the worker sees no input. OnComplete is always invoked exactly once, including after a
        /// cancel or an exception.
        /// </summary>
        public static tCombinedDataReceivedEvent StartReadingSettingsAsync(CancellationToken ct, tReader.ReaderType AReaderType, Action<byte> OnSendByte, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<tSettings> OnComplete)
        {
            tSettings ASettings = new tSettings(AReaderType);
            ASettings.SettingsChecked = true;
            ConcurrentQueue<string> RecQueue = new ConcurrentQueue<string>();
            ConcurrentQueue<byte[]> LowLevelRecQueue = new ConcurrentQueue<byte[]>();

            tCombinedDataReceivedEvent tCombinedDataReceivedEvent = new tCombinedDataReceivedEvent();
            tCombinedDataReceivedEvent.DataReceivedEvent = new DeviceManager_DataReceivedEventHandler((AString) => RecQueue.Enqueue(AString));
            tCombinedDataReceivedEvent.LowLevelDataReceivedEvent = new DeviceManager_LowLevelDataReceivedEventHandler((ABuffer) => LowLevelRecQueue.Enqueue(ABuffer));
            Task.Factory.StartNew(() =>
            {
                try
                {
                    OnActiveChanged?.Invoke(true);
                    if (!DoDiscardPendingLines(RecQueue, ct)) return;

                    DateTime Started = DateTime.Now;
                    tDateTimeLines ADateTimeLines = new tDateTimeLines();

                    OnSendString?.Invoke("\rRFS\r");

                    // The report comes over the slower BLE link, so it is given 30 s. If it does
                    // not end by then, AppCode stays unset.
                    while ((!ct.IsCancellationRequested) &&
                            (Started.AddMilliseconds(30000) > DateTime.Now))
                    {
                        if (RecQueue.TryDequeue(out string RecString))
                        {
                            // The logger ends its report as the USB Logger does. AppCode (6230,
                            // the BLE Data Logger firmware) is set only when that marker arrives.
                            if (RecString.Equals("LOGGER: End Of Full Status Report"))
                            {
                                ASettings.LoggerInformation.AppCode = 6230;
                                ASettings.LoggerInformation.PresentDateTime = ADateTimeLines.PresentDateTime;
                                break;
                            }

                            if (RecString.Contains("  Logger Firmware Version:"))
                                ASettings.LoggerInformation.ParseFirmwareVersionLine(RecString);
                            else
                            {
                                ADateTimeLines.ParseLine(RecString);
                                ASettings.ParseValue(RecString);
                            }
                        }
                        else Thread.Sleep(50);
                    }
                }
                catch (Exception E) { ASettings.ErrorMessage = "Exception while reading BLE Data Logger settings:\r\n" + E.Message; }
                finally
                {
                    // A cancellation replaces any exception text.
                    if (ct.IsCancellationRequested) ASettings.ErrorMessage = "Operation canceled.";
                    OnActiveChanged?.Invoke(false);
                    OnComplete?.Invoke(ASettings);
                }
            });
            return tCombinedDataReceivedEvent;
        }

        /// <summary>
        /// Sends "SDT" with the date and time ("\rSDT2024-03-05,14:05:09\r"), then asks "RDT" and
        /// succeeds when the logger's reported clock is within a minute of the time sent, the same
        /// tolerance the settings read uses to call the clock correct.
        /// </summary>
        public static DeviceManager_DataReceivedEventHandler StartSettingDateTimeAsync(CancellationToken ct, DateTime ADateTime, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<bool, string> OnComplete)
        {
            ConcurrentQueue<string> RecQueue = new ConcurrentQueue<string>();
            DeviceManager_DataReceivedEventHandler ARecLine = (AString) => RecQueue.Enqueue(AString);
            Task.Factory.StartNew(() =>
            {
                bool IsSuccess = false;
                string AMessage = "BLE Data Logger not responding.";
                try
                {
                    OnActiveChanged?.Invoke(true);
                    if (!DoDiscardPendingLines(RecQueue, ct)) return;

                    DateTime Started = DateTime.Now;
                    OnSendString?.Invoke("\rSDT" + ADateTime.ToString("yyyy-MM-dd,HH:mm:ss", CultureInfo.InvariantCulture) + "\r");
                    Thread.Sleep(200);
                    OnSendString?.Invoke("\rRDT\r");

                    tDateTimeLines ADateTimeLines = new tDateTimeLines();
                    while ((!ct.IsCancellationRequested) && (Started.AddMilliseconds(5000) > DateTime.Now))
                    {
                        if (RecQueue.TryDequeue(out string RecString))
                        {
                            ADateTimeLines.ParseLine(RecString);
                            if (ADateTimeLines.PresentDateTime != DateTime.MinValue)
                            {
                                // The logger clock has moved on by the time taken since the set.
                                DateTime AExpected = ADateTime + (DateTime.Now - Started);
                                IsSuccess = (ADateTimeLines.PresentDateTime >= AExpected.AddMinutes(-1.0)) && (ADateTimeLines.PresentDateTime <= AExpected.AddMinutes(1.0));
                                AMessage = IsSuccess ? "BLE Data Logger date/time set." : "BLE Data Logger date/time was not set; the logger reports " + ADateTimeLines.PresentDateTime.ToString("yyyy-MM-dd HH:mm:ss") + ".";
                                break;
                            }
                        }
                        else Thread.Sleep(50);
                    }
                }
                catch (Exception E) { IsSuccess = false; AMessage = "Exception while setting BLE Data Logger date/time:\r\n" + E.Message; }
                finally
                {
                    if (ct.IsCancellationRequested) { IsSuccess = false; AMessage = "Operation canceled."; }
                    OnActiveChanged?.Invoke(false);
                    OnComplete?.Invoke(IsSuccess, AMessage);
                }
            });
            return ARecLine;
        }

        /// <summary>
        /// The download request, the record frames and the batch end frame share these codes with
        /// the BioProbe board's download.
        /// </summary>
        private const byte TagsBatchRequestCode = 0x71;
        private const byte TagRecordCode = 0x71;
        private const byte TagsBatchEndCode = 0x72;

        /// <summary>
        /// A command frame in the form of the live diagnostics start frame (A5 05 A4 70 0D): 0xA5,
        /// the length of the whole frame, 0xA4, the command code, its data and CR.
        /// </summary>
        private static byte[] CreateCommandFrame(byte ACode, byte[] AData)
        {
            List<byte> AFrame = new List<byte>() { 0xA5, (byte)(AData.Length + 5), 0xA4, ACode };
            AFrame.AddRange(AData);
            AFrame.Add(0x0D);
            return AFrame.ToArray();
        }

        /// <summary>
        /// One record frame's payload: the code, the record number (4 bytes, high first), the tag
        /// ID (6 bytes, least significant first, as tTagClass.DoIsoTagIDToStr takes them), the
        /// scan date and time (year - 2000, month, day, hour, minute, second), the temperature in
        /// tenths of a degree Celsius (signed, high byte first, 0 for a tag without one), the
        /// reader ID and the antenna ID. Null when the payload is not such a record.
        /// </summary>
        private static tDecodedTag DoDecodeTagRecord(byte[] APayload)
        {
            if ((APayload == null) || (APayload.Length != 21) || (APayload[0] != TagRecordCode)) return null;
            try
            {
                tDecodedTag ATag = new tDecodedTag();
                ATag.SerialNum = ((uint)APayload[1] << 24) | ((uint)APayload[2] << 16) | ((uint)APayload[3] << 8) | APayload[4];
                for (int i = 10; i >= 5; i--) ATag.TagID = (ATag.TagID << 8) | APayload[i];
                ATag.ScanDateTime = new DateTime(2000 + APayload[11], APayload[12], APayload[13], APayload[14], APayload[15], APayload[16]);
                ATag.Temperature = ((short)((APayload[17] << 8) | APayload[18])) / 10.0;
                ATag.ReaderID = APayload[19];
                ATag.AntennaID = APayload[20];
                return ATag;
            }
            catch (ArgumentOutOfRangeException) { return null; }
        }

        /// <summary>
        /// Asks for the tags in batches of BlockSize records (16 on a modem link): the request is
        /// a command frame holding the first record's index (4 bytes) and the number of records
        /// (2 bytes), both high byte first. The logger answers with one record frame per tag and
        /// then a batch end frame (0x72 and the number of records sent, 2 bytes). A batch whose
        /// records did not all arrive is asked for again, up to three times. A batch shorter than
        /// asked ends the download, as does reaching TagsMemorySize when the logger reported it
        /// (0 means it is not known).
        /// </summary>
        public static tCombinedDataReceivedEvent StartDownloadingTagsAsync(CancellationToken ct, ushort BlockSize, int TagsMemorySize, Action<byte> OnSendByte, Action<bool, string> OnStatusChanged, Action<List<tDecodedTag>> OnTagsReceived, Action<bool, string> OnComplete)
        {
            ConcurrentQueue<string> RecQueue = new ConcurrentQueue<string>();
            ConcurrentQueue<byte[]> LowLevelRecQueue = new ConcurrentQueue<byte[]>();

            tCombinedDataReceivedEvent tCombinedDataReceivedEvent = new tCombinedDataReceivedEvent();
            tCombinedDataReceivedEvent.DataReceivedEvent = new DeviceManager_DataReceivedEventHandler((AString) => RecQueue.Enqueue(AString));
            tCombinedDataReceivedEvent.LowLevelDataReceivedEvent = new DeviceManager_LowLevelDataReceivedEventHandler((ABuffer) => LowLevelRecQueue.Enqueue(ABuffer));
            Task.Factory.StartNew(() =>
            {
                bool IsSuccess = false;
                string AErrorMessage = "BLE Data Logger not responding.";
                uint ADownloaded = 0;
                try
                {
                    OnStatusChanged?.Invoke(true, "Downloading tags...");
                    int Attempts = 3;
                    while (!ct.IsCancellationRequested)
                    {
                        ushort ACount = (BlockSize > 0) ? BlockSize : (ushort)1;
                        if (TagsMemorySize > 0)
                        {
                            if (ADownloaded >= TagsMemorySize)
                            {
                                IsSuccess = true;
                                break;
                            }
                            ACount = (ushort)Math.Min(ACount, TagsMemorySize - ADownloaded);
                        }

                        while (LowLevelRecQueue.TryDequeue(out _)) ;
                        foreach (byte AByte in CreateCommandFrame(TagsBatchRequestCode, new byte[] {
                            (byte)(ADownloaded >> 24), (byte)(ADownloaded >> 16), (byte)(ADownloaded >> 8), (byte)ADownloaded,
                            (byte)(ACount >> 8), (byte)ACount }))
                            OnSendByte?.Invoke(AByte);

                        // The wait restarts with every frame received.
                        List<tDecodedTag> ATagsList = new List<tDecodedTag>();
                        int ASentCount = -1;
                        DateTime LastReceived = DateTime.Now;
                        while ((!ct.IsCancellationRequested) && (LastReceived.AddMilliseconds(3000) > DateTime.Now))
                        {
                            if (LowLevelRecQueue.TryDequeue(out byte[] APayload))
                            {
                                LastReceived = DateTime.Now;
                                tDecodedTag ATag = DoDecodeTagRecord(APayload);
                                if (ATag != null) ATagsList.Add(ATag);
                                else if ((APayload.Length == 3) && (APayload[0] == TagsBatchEndCode))
                                {
                                    ASentCount = (APayload[1] << 8) | APayload[2];
                                    break;
                                }
                            }
                            else Thread.Sleep(10);
                        }
                        if (ct.IsCancellationRequested) break;

                        if ((ASentCount < 0) || (ASentCount != ATagsList.Count) || (ASentCount > ACount))
                        {
                            if (--Attempts <= 0)
                            {
                                if (ASentCount >= 0) AErrorMessage = "BLE Data Logger sent a damaged tag batch.";
                                break;
                            }
                            continue;
                        }
                        Attempts = 3;

                        if (ATagsList.Count > 0) OnTagsReceived?.Invoke(ATagsList);
                        ADownloaded += (uint)ATagsList.Count;
                        OnStatusChanged?.Invoke(true, "Downloaded " + ADownloaded.ToString() + ((TagsMemorySize > 0) ? " of " + TagsMemorySize.ToString() : "") + " tags...");

                        if (ASentCount < ACount)
                        {
                            IsSuccess = true;
                            break;
                        }
                    }
                }
                catch (Exception E) { IsSuccess = false; AErrorMessage = "Exception while downloading BLE Data Logger tags:\r\n" + E.Message; }
                finally
                {
                    if (ct.IsCancellationRequested) { IsSuccess = false; AErrorMessage = "Operation canceled."; }
                    if (IsSuccess) AErrorMessage = string.Empty;
                    OnStatusChanged?.Invoke(false, IsSuccess ? "Downloaded " + ADownloaded.ToString() + " tags." : AErrorMessage);
                    OnComplete?.Invoke(IsSuccess, AErrorMessage);
                }
            });
            return tCombinedDataReceivedEvent;
        }
        #endregion
    }
}
