using System;
using System.Collections.Generic;
using System.Linq;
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

        public class tSettings
        {
            // params
            public tReaderID ReaderID = new tReaderID();
            public tTagDisplayFormat TagDisplayFormat = new tTagDisplayFormat();
            public tStatusReportsDelay StatusReportsDelay = new tStatusReportsDelay();
            public tTagsMemoryCount TagsMemoryCount = new tTagsMemoryCount();

            private List<SettingsManager_BaseParam> ParamsList;
            public tSettings()
            {
                ParamsList = new List<SettingsManager_BaseParam>() {
                    // params
                    ReaderID,
                    TagDisplayFormat,
                    StatusReportsDelay,
                    TagsMemoryCount };
            }

            /// <summary>
            /// Set as soon as a read starts, whatever its outcome.
            /// </summary>
            public bool SettingsChecked = false;
            public bool AllDetected => ParamsList.All(x => x.ParamDetected);
            public bool AnyDetected => ParamsList.Any(x => x.ParamDetected);
            public bool AllValid => ParamsList.All(x => x.ParamValid);
            public void ParseValue(string AString) { foreach (SettingsManager_BaseParam x in ParamsList) x.ParseValue(AString); }
            public tVelnoriaReaderInformation ReaderInformation = new tVelnoriaReaderInformation();
            private string errorMessage = string.Empty;
            public string ErrorMessage
            {
                get
                {
                    // An explicit error message wins; otherwise the checks run from no parameter
                    // detected, to some missing, to some reported not available.
                    if (errorMessage.Length > 0) return errorMessage;
                    if (!AnyDetected) return "Attached BioProbe board not responding.";
                    if (!AllDetected) return "Connected BioProbe board firmware version is outdated or not supported by Velnoria Device Manager.";
                    if (!AllValid) return "Some BioProbe board settings were reported not available.";
                    return "Unknown error.";
                }
                set { errorMessage = value; }
            }
        }

        /// <summary>
        /// Reads the full status report up to "INF: End Of Full Status Report", as the Measuring
        /// board ends it. The returned handlers must be attached to the port's receive events.
        /// OnComplete always runs once, even on a cancel or an exception.
        /// </summary>
        public static tCombinedDataReceivedEvent StartReadingSettingsAsync(CancellationToken ct, Action<byte> OnSendByte, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<tSettings> OnComplete)
        {
            tSettings ASettings = new tSettings();
            ASettings.SettingsChecked = true;
            SettingsManager_IS1001.tDateTimeLines ADateTimeLines = new SettingsManager_IS1001.tDateTimeLines();
            return SettingsManager_IS1001.DoStartReadingFullStatusReport(ct, "BioProbe board", "INF: End Of Full Status Report", 10000, false, OnSendString, OnActiveChanged, (RecString) =>
            {
                if (RecString.Contains("  Application Version:"))
                    ASettings.ReaderInformation.ParseFirmwareVersionLine(RecString);
                else
                {
                    ADateTimeLines.ParseLine(RecString);
                    ASettings.ParseValue(RecString);
                }
            }, (IsSuccess, AErrorMessage) =>
            {
                // A report that does not end within 10 s leaves AppCode (0x1858) unset.
                if (IsSuccess)
                {
                    ASettings.ReaderInformation.AppCode = 0x1858;
                    ASettings.ReaderInformation.PresentDateTime = ADateTimeLines.PresentDateTime;
                }
                else if (AErrorMessage != null) ASettings.ErrorMessage = AErrorMessage;
                OnComplete?.Invoke(ASettings);
            });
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
