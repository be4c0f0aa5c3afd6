using System;
using System.Collections.Generic;
using System.Threading;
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

        public class tSettings : SettingsManager_BaseSettings
        {
            // params
            public tTagDisplayFormat TagDisplayFormat = new tTagDisplayFormat();
            public tTagOutputFormat TagOutputFormat = new tTagOutputFormat();
            public tTagsToLocalPort TagsToLocalPort = new tTagsToLocalPort();
            public SettingsManager_BPR3001.tUniqueMode UniqueMode = new SettingsManager_BPR3001.tUniqueMode();
            public SettingsManager_BPR3001.tUniqueDelay UniqueDelay = new SettingsManager_BPR3001.tUniqueDelay();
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
            public tSettings(tReader.ReaderType AReaderType) : base("BLE Data Logger", true)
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

            public tVelnoriaReaderInformation LoggerInformation = new tVelnoriaReaderInformation();
        }

        /// <summary>
        /// Reads the full status report up to "LOGGER: End Of Full Status Report", as the USB
        /// Logger ends it. The caller must attach the returned handlers to the port's receive
        /// events; until then the worker sees no input. OnComplete is always invoked exactly once,
        /// including after a cancel or an exception.
        /// </summary>
        public static tCombinedDataReceivedEvent StartReadingSettingsAsync(CancellationToken ct, tReader.ReaderType AReaderType, Action<byte> OnSendByte, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<tSettings> OnComplete)
        {
            tSettings ASettings = new tSettings(AReaderType);
            // The report comes over the slower BLE link, so it is given 30 s. The pending lines
            // thrown away first are such as the logger's notice that the direct channel closed or
            // the last lines of the attached reader. AppCode 6230 is the BLE Data Logger firmware.
            return SettingsManager_IS1001.DoStartReadingSettings(ct, "BLE Data Logger", "LOGGER: End Of Full Status Report", 30000, ASettings, ASettings.LoggerInformation, "  Logger Firmware Version:", 6230, OnSendString, OnActiveChanged, () => OnComplete?.Invoke(ASettings));
        }

        /// <summary>
        /// Sends "\rSDT2024-03-05,14:05:09\r", 200 ms later "\rRDT\r", and succeeds when the
        /// logger's reported clock is within a minute of the time sent; the reply is given 5 s.
        /// </summary>
        public static DeviceManager_DataReceivedEventHandler StartSettingDateTimeAsync(CancellationToken ct, DateTime ADateTime, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<bool, string> OnComplete)
        {
            return SettingsManager_IS1001.DoStartSettingDateTime(ct, "BLE Data Logger", "the logger", false, "\r", 200, 5000, false, ADateTime, OnSendString, OnActiveChanged, OnComplete);
        }

        /// <summary>
        /// Downloads the tags in framed batches of BlockSize records (16 on a modem link) from the
        /// first on, up to TagsMemorySize when the logger reported it (0 means it is not known).
        /// </summary>
        public static tCombinedDataReceivedEvent StartDownloadingTagsAsync(CancellationToken ct, ushort BlockSize, int TagsMemorySize, Action<byte> OnSendByte, Action<bool, string> OnStatusChanged, Action<List<tDecodedTag>> OnTagsReceived, Action<bool, string> OnComplete)
        {
            return SettingsManager_IS1001.DoStartDownloadingTags(ct, "BLE Data Logger", "Downloading tags...", "downloading BLE Data Logger tags", false, BlockSize, 0, TagsMemorySize, OnSendByte, OnStatusChanged, OnTagsReceived, OnComplete);
        }
        #endregion
    }
}
