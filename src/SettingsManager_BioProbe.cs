using System;
using System.Collections.Generic;
using System.Threading;
using static DeviceMan.MainForm;

namespace DeviceMan
{
    /// <summary>
    /// Reads and sets a BioProbe board's settings from its full status report ("RFS", which also
    /// holds the date/time and memory status the "RDT" and "RMS" reports give), and downloads its
    /// tags in framed batches over the Velnoria low level protocol.
    /// </summary>
    public class SettingsManager_BioProbe
    {
        #region UI and code separator

        /// <summary>
        /// Reader ID
        /// </summary>
        public class tReaderID : SettingsManager_IntParam
        {
            public override string Title => "Reader ID:";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 255;
            public override decimal DefaultValue => 0;
            public override string Command(decimal AValue) => "RID" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "  Reader ID:" };
        }

        /// <summary>
        /// Tag Display Format; 0 is HEX and 1 DEC, as tTagClass.TagDisplayFormat reads them.
        /// </summary>
        public class tTagDisplayFormat : SettingsManager_ChoiceParam
        {
            public override string Title => "Tag Display Format:";
            public override string[] Values => new string[] { "HEX", "DEC" };
            public override string Command(decimal AValue) => "RTD" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "  Tag Display Format:" };
        }

        /// <summary>
        /// Status Reports Delay in seconds, 0 sends no status reports.
        /// </summary>
        public class tStatusReportsDelay : SettingsManager_IntParam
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
            public tReaderID ReaderID = new tReaderID();
            public tTagDisplayFormat TagDisplayFormat = new tTagDisplayFormat();
            public tStatusReportsDelay StatusReportsDelay = new tStatusReportsDelay();
            public tTagsMemoryCount TagsMemoryCount = new tTagsMemoryCount();

            public tSettings() : base("BioProbe board", true)
            {
                ParamsList = new List<SettingsManager_BaseParam>() {
                    // params
                    ReaderID,
                    TagDisplayFormat,
                    StatusReportsDelay,
                    TagsMemoryCount };
            }

            public tVelnoriaReaderInformation ReaderInformation = new tVelnoriaReaderInformation();
        }

        /// <summary>
        /// Reads the full status report up to "INF: End Of Full Status Report", as the Measuring
        /// board ends it. The returned handlers must be attached to the port's receive events.
        /// OnComplete always runs once, even on a cancel or an exception.
        /// </summary>
        public static tCombinedDataReceivedEvent StartReadingSettingsAsync(CancellationToken ct, Action<byte> OnSendByte, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<tSettings> OnComplete)
        {
            tSettings ASettings = new tSettings();
            // A report that does not end within 10 s leaves AppCode (0x1858) unset.
            return SettingsManager_IS1001.DoStartReadingSettings(ct, "BioProbe board", "INF: End Of Full Status Report", 10000, ASettings, ASettings.ReaderInformation, "  Application Version:", 0x1858, OnSendString, OnActiveChanged, () => OnComplete?.Invoke(ASettings));
        }

        /// <summary>
        /// Sends "SDT2024-03-05,14:05:09\r", 200 ms later "RDT\r", and succeeds when the board's
        /// reported clock is within a minute of the time sent; the reply is given 3 s.
        /// </summary>
        public static DeviceManager_DataReceivedEventHandler StartSettingDateTimeAsync(CancellationToken ct, DateTime ADateTime, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<bool, string> OnComplete)
        {
            return SettingsManager_IS1001.DoStartSettingDateTime(ct, "BioProbe board", "the board", false, "", 200, 3000, false, ADateTime, OnSendString, OnActiveChanged, OnComplete);
        }

        /// <summary>
        /// Downloads the tags in framed batches of BlockSize records from the first on, up to
        /// MemoryUnitTagLimit when the board reported one (0 means no limit is known). The record
        /// frames give the probe as the antenna.
        /// </summary>
        public static tCombinedDataReceivedEvent StartDownloadingTagsAsync(CancellationToken ct, ushort BlockSize, int MemoryUnitTagLimit, Action<byte> OnSendByte, Action<bool, string> OnStatusChanged, Action<List<tDecodedTag>> OnTagsReceived, Action<bool, string> OnComplete)
        {
            return SettingsManager_IS1001.DoStartDownloadingTags(ct, "BioProbe board", "Downloading tags...", "downloading BioProbe board tags", false, BlockSize, 0, MemoryUnitTagLimit, OnSendByte, OnStatusChanged, OnTagsReceived, OnComplete);
        }
        #endregion
    }
}
