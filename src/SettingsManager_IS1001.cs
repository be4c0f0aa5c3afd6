using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static DeviceMan.MainForm;

namespace DeviceMan
{
    /// <summary>
    /// Reads an IS1001 reader's settings from its full status report and runs its jobs. The
    /// exchanges the whole IS1001 family shares (the full status report, date/time, reset to
    /// defaults, memory erase, the framed tag download and the live diagnostics loop) are kept
    /// here too, and the IS1001-MUX and IS1001-MC managers run them with their own names.
    /// </summary>
    public class SettingsManager_IS1001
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
            /// <summary>
            /// A value of 12 gives the command "RID12\r".
            /// </summary>
            public override string Command(decimal AValue) => "RID" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "  Reader ID:" };
        }

        /// <summary>
        /// Reader Beeper
        /// </summary>
        public class tReaderBeeper : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Reader Beeper:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string Command(bool AValue) => "RBP" + (AValue ? "1" : "0") + "\r";
            public override string[] ParsingStrings => new string[] { "  Reader Beeper:" };
        }

        /// <summary>
        /// Tag Display Format. The indexes are those of tTagClass.TagDisplayFormat: 0 is HEX.
        /// </summary>
        public class tTagDisplayFormat : SettingsManager_ChoiceParam
        {
            public override string Title => "Tag Display Format:";
            public override string[] Values => new string[] { "HEX", "DEC" };
            /// <summary>
            /// The choice goes out as its index, so DEC gives "TDF1\r".
            /// </summary>
            public override string Command(decimal AValue) => "TDF" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "  Tag Display Format:" };
        }

        /// <summary>
        /// Operation Mode
        /// </summary>
        public class tOperationMode : SettingsManager_ChoiceParam
        {
            public override string Title => "Operation Mode:";
            public override string[] Values => new string[] { "Standby", "Scan" };
            public override string Command(decimal AValue) => "OPM" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "  Operation Mode:" };
        }

        /// <summary>
        /// Sync Mode, in the order the diagnostics report numbers the modes.
        /// </summary>
        public class tSyncMode : SettingsManager_ChoiceParam
        {
            public override string Title => "Sync Mode:";
            public override string[] Values => new string[] { "Standalone", "Master", "Sec. Master", "Slave" };
            public override string Command(decimal AValue) => "SYM" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "  Sync Mode:" };
        }

        /// <summary>
        /// Auto Standby Activation (low) Voltage. Both voltages go out together in the "RSV"
        /// command MainForm builds, so neither has a command of its own. A 12V reader reports 10
        /// and 11 volts, so the range starts there; MainForm keeps 16 - 24 and 17 - 25 for the
        /// others. Both titles are the short labels beside the boxes of the "Auto Standby
        /// Voltages:" row.
        /// </summary>
        public class tAutoStandbyVoltageLow : SettingsManager_IntParam
        {
            public override string Title => "On:";
            public override decimal MinimumValue => 10;
            public override decimal MaximumValue => 24;
            public override decimal DefaultValue => 18;
            public override string[] ParsingUnits => new string[] { "V" };
            public override string[] ParsingStrings => new string[] { "  Auto Standby Activation Voltage:" };
        }

        /// <summary>
        /// Auto Standby Deactivation (high) Voltage
        /// </summary>
        public class tAutoStandbyVoltageHigh : SettingsManager_IntParam
        {
            public override string Title => "Off:";
            public override decimal MinimumValue => 11;
            public override decimal MaximumValue => 25;
            public override decimal DefaultValue => 20;
            public override string[] ParsingUnits => new string[] { "V" };
            public override string[] ParsingStrings => new string[] { "  Auto Standby Deactivation Voltage:" };
        }

        /// <summary>
        /// Standby Start Time, in whole hours of the day. The report gives it as "07:00"; the
        /// minutes are cut off as a unit. It goes out with the duration in MainForm's "RPS"
        /// command.
        /// </summary>
        public class tStandbyStartTime : SettingsManager_IntParam
        {
            public override string Title => "Standby Start Time:";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 23;
            public override decimal DefaultValue => 0;
            public override string[] ParsingUnits => new string[] { ":00" };
            public override string[] ParsingStrings => new string[] { "  Standby Start Time:" };
        }

        /// <summary>
        /// Standby Duration, in whole hours, given as "03:00".
        /// </summary>
        public class tStandbyDuration : SettingsManager_IntParam
        {
            public override string Title => "Standby Duration:";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 23;
            public override decimal DefaultValue => 0;
            public override string[] ParsingUnits => new string[] { ":00" };
            public override string[] ParsingStrings => new string[] { "  Standby Duration:" };
        }

        /// <summary>
        /// Idling Time
        /// </summary>
        public class tIdlingTime : SettingsManager_IntParam
        {
            public override string Title => "Idling Time:";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 60;
            public override decimal DefaultValue => 0;
            public override string Command(decimal AValue) => "RIT" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingUnits => new string[] { "Min" };
            public override string[] ParsingStrings => new string[] { "  Idling Time:" };
        }

        /// <summary>
        /// Reader Model, such as "IS1001" or "IS1001-12V". It is only read.
        /// </summary>
        public class tReaderModel : SettingsManager_TextParam
        {
            public override string Title => "Reader Model:";
            public override string Command(string AValue) => "";
            public override string[] ParsingStrings => new string[] { "  Reader Model:" };
        }

        /// <summary>
        /// Network Mode. 0 is an MTS network node, which MainForm offers to switch to standalone
        /// with "rnms".
        /// </summary>
        public class tNetworkMode : SettingsManager_ChoiceParam
        {
            public override string Title => "Network Mode:";
            public override string[] Values => new string[] { "MTS Node", "Standalone" };
            public override string Command(decimal AValue) { return (AValue == 0) ? "RNMN\r" : "RNMS\r"; }
            public override string[] ParsingStrings => new string[] { "  Network Mode:" };
        }

        /// <summary>
        /// Exciter Level of the reader's antenna. The antenna settings go out as the IS1001-MUX's
        /// "S&lt;n&gt;&lt;letter&gt;" commands without an antenna number: 5 gives "SL05\r".
        /// </summary>
        public class tExciterLevel : SettingsManager_IntParam
        {
            public override string Title => "Exciter Level:";
            public override decimal MinimumValue => 1;
            public override decimal MaximumValue => 10;
            public override decimal DefaultValue => 1;
            public override string Command(decimal AValue) => "SL" + ((int)AValue).ToString("D2") + "\r";
            public override string[] ParsingStrings => new string[] { "  Exciter Level:" };
        }

        /// <summary>
        /// Dynamic Tuning
        /// </summary>
        public class tDynamicTuning : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Dynamic Tuning:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string Command(bool AValue) => "SA" + (AValue ? "1" : "0") + "\r";
            public override string[] ParsingStrings => new string[] { "  Dynamic Tuning:" };
        }

        /// <summary>
        /// Tuning Capacitors
        /// </summary>
        public class tTuningCapacitors : SettingsManager_IntParam
        {
            public override string Title => "Tuning Capacitors:";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 99;
            public override decimal DefaultValue => 0;
            public override string Command(decimal AValue) => "SB" + ((int)AValue).ToString("D2") + "\r";
            public override string[] ParsingStrings => new string[] { "  Tuning Capacitors:" };
        }

        /// <summary>
        /// Target Phase
        /// </summary>
        public class tTargetPhase : SettingsManager_IntParam
        {
            public override string Title => "Target Phase:";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 999;
            public override decimal DefaultValue => 390;
            public override string Command(decimal AValue) => "SP" + ((int)AValue).ToString("D3") + "\r";
            public override string[] ParsingStrings => new string[] { "  Target Phase:" };
        }

        /// <summary>
        /// Deviation
        /// </summary>
        public class tDeviation : SettingsManager_IntParam
        {
            public override string Title => "Deviation:";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 999;
            public override decimal DefaultValue => 10;
            public override string Command(decimal AValue) => "SD" + ((int)AValue).ToString("D3") + "\r";
            public override string[] ParsingStrings => new string[] { "  Deviation:" };
        }

        /// <summary>
        /// Unique Mode
        /// </summary>
        public class tUniqueMode : SettingsManager_ChoiceParam
        {
            public override string Title => "Unique Mode:";
            public override string[] Values => new string[] { "Disabled", "Unique", "Unique With Delay" };
            public override string Command(decimal AValue) => "SM" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "  Unique Mode:" };
        }

        /// <summary>
        /// Unique Delay
        /// </summary>
        public class tUniqueDelay : SettingsManager_IntParam
        {
            public override string Title => "Unique Delay:";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 999;
            public override decimal DefaultValue => 60;
            public override string Command(decimal AValue) => "SU" + ((int)AValue).ToString("D3") + "\r";
            public override string[] ParsingUnits => new string[] { "Sec" };
            public override string[] ParsingStrings => new string[] { "  Unique Delay:" };
        }

        /// <summary>
        /// Noise Reports Delay
        /// </summary>
        public class tNoiseReportsDelay : SettingsManager_IntParam
        {
            public override string Title => "Noise Reports Delay:";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 1440;
            public override decimal DefaultValue => 0;
            public override string Command(decimal AValue) => "RND" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingUnits => new string[] { "Min" };
            public override string[] ParsingStrings => new string[] { "  Noise Reports Delay:" };
        }

        /// <summary>
        /// Status Reports Delay
        /// </summary>
        public class tStatusReportsDelay : SettingsManager_IntParam
        {
            public override string Title => "Status Reports Delay:";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 1440;
            public override decimal DefaultValue => 0;
            public override string Command(decimal AValue) => "RSD" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingUnits => new string[] { "Min" };
            public override string[] ParsingStrings => new string[] { "  Status Reports Delay:" };
        }

        /// <summary>
        /// Store Tags To Memory
        /// </summary>
        public class tStoreTagsToMemory : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Store Tags To Memory:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string Command(bool AValue) => "MST" + (AValue ? "1" : "0") + "\r";
            public override string[] ParsingStrings => new string[] { "  Store Tags To Memory:" };
        }

        /// <summary>
        /// Store VTT Results To Memory
        /// </summary>
        public class tStoreVTTToMemory : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Store VTT Results To Memory:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string Command(bool AValue) => "MSV" + (AValue ? "1" : "0") + "\r";
            public override string[] ParsingStrings => new string[] { "  Store VTT Results To Memory:" };
        }

        /// <summary>
        /// Store Status Reports To Memory
        /// </summary>
        public class tStoreStatRepMemory : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Store Status Reports To Memory:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string Command(bool AValue) => "MSS" + (AValue ? "1" : "0") + "\r";
            public override string[] ParsingStrings => new string[] { "  Store Status Reports To Memory:" };
        }

        public class tSettings : SettingsManager_BaseSettings
        {
            // params
            public tReaderID ReaderID = new tReaderID();
            public tReaderBeeper ReaderBeeper = new tReaderBeeper();
            public tTagDisplayFormat TagDisplayFormat = new tTagDisplayFormat();
            public tOperationMode OperationMode = new tOperationMode();
            public tSyncMode SyncMode = new tSyncMode();
            public tAutoStandbyVoltageLow AutoStandbyVoltageLow = new tAutoStandbyVoltageLow();
            public tAutoStandbyVoltageHigh AutoStandbyVoltageHigh = new tAutoStandbyVoltageHigh();
            public tStandbyStartTime StandbyStartTime = new tStandbyStartTime();
            public tStandbyDuration StandbyDuration = new tStandbyDuration();
            public tIdlingTime IdlingTime = new tIdlingTime();
            public tReaderModel ReaderModel = new tReaderModel();
            public tNetworkMode NetworkMode = new tNetworkMode();
            public tExciterLevel ExciterLevel = new tExciterLevel();
            public tDynamicTuning DynamicTuning = new tDynamicTuning();
            public tTuningCapacitors TuningCapacitors = new tTuningCapacitors();
            public tTargetPhase TargetPhase = new tTargetPhase();
            public tDeviation Deviation = new tDeviation();
            public tUniqueMode UniqueMode = new tUniqueMode();
            public tUniqueDelay UniqueDelay = new tUniqueDelay();
            public SettingsManager_IS1001MUX.tDetectionCounter DetectionCounter = new SettingsManager_IS1001MUX.tDetectionCounter();
            public SettingsManager_IS1001MUX.tHDXDetection HDXDetection = new SettingsManager_IS1001MUX.tHDXDetection();
            public SettingsManager_IS1001MUX.tFastagDetection FastagDetection = new SettingsManager_IS1001MUX.tFastagDetection();
            public SettingsManager_IS1001MUX.tBioThermDetection BioThermDetection = new SettingsManager_IS1001MUX.tBioThermDetection();
            public SettingsManager_IS1001MUX.tTagSignalDetection TagSignalDetection = new SettingsManager_IS1001MUX.tTagSignalDetection();
            public SettingsManager_IS1001MUX.tFDXBScanTime FDXBScanTime = new SettingsManager_IS1001MUX.tFDXBScanTime();
            public SettingsManager_IS1001MUX.tFDXBMinScanTime FDXBMinScanTime = new SettingsManager_IS1001MUX.tFDXBMinScanTime();
            public SettingsManager_IS1001MUX.tVTTDelay VTTDelay = new SettingsManager_IS1001MUX.tVTTDelay();
            public SettingsManager_IS1001MUX.tVTT VTT = new SettingsManager_IS1001MUX.tVTT();
            public SettingsManager_IS1001MUX.tTagsToLocalPort TagsToLocalPort = new SettingsManager_IS1001MUX.tTagsToLocalPort();
            public SettingsManager_IS1001MUX.tAlarmsToLocalPort AlarmsToLocalPort = new SettingsManager_IS1001MUX.tAlarmsToLocalPort();
            public SettingsManager_IS1001MUX.tMessagesToLocalPort MessagesToLocalPort = new SettingsManager_IS1001MUX.tMessagesToLocalPort();
            public SettingsManager_IS1001MUX.tTransferRate TransferRate = new SettingsManager_IS1001MUX.tTransferRate();
            public tNoiseReportsDelay NoiseReportsDelay = new tNoiseReportsDelay();
            public tStatusReportsDelay StatusReportsDelay = new tStatusReportsDelay();
            public tStoreTagsToMemory StoreTagsToMemory = new tStoreTagsToMemory();
            public tStoreVTTToMemory StoreVTTToMemory = new tStoreVTTToMemory();
            public tStoreStatRepMemory StoreStatRepMemory = new tStoreStatRepMemory();

            public tSettings() : base("IS1001 reader", false)
            {
                ParamsList = new List<SettingsManager_BaseParam>() {
                    // params
                    ReaderID,
                    ReaderBeeper,
                    TagDisplayFormat,
                    OperationMode,
                    SyncMode,
                    AutoStandbyVoltageLow,
                    AutoStandbyVoltageHigh,
                    StandbyStartTime,
                    StandbyDuration,
                    IdlingTime,
                    ReaderModel,
                    NetworkMode,
                    ExciterLevel,
                    DynamicTuning,
                    TuningCapacitors,
                    TargetPhase,
                    Deviation,
                    UniqueMode,
                    UniqueDelay,
                    DetectionCounter,
                    HDXDetection,
                    FastagDetection,
                    BioThermDetection,
                    TagSignalDetection,
                    FDXBScanTime,
                    FDXBMinScanTime,
                    VTTDelay,
                    VTT,
                    TagsToLocalPort,
                    AlarmsToLocalPort,
                    MessagesToLocalPort,
                    TransferRate,
                    NoiseReportsDelay,
                    StatusReportsDelay,
                    StoreTagsToMemory,
                    StoreVTTToMemory,
                    StoreStatRepMemory };
            }

            public tVelnoriaReaderInformation ReaderInformation = new tVelnoriaReaderInformation();
        }

        /// <summary>
        /// Asks for the full status report ("\rRFS\r") and reads it up to "READER: End Of Full
        /// Status Report". IsSuccess is true only when that line arrived. The caller must attach
        /// the returned handlers to the port's receive events; OnComplete is always invoked
        /// exactly once.
        /// </summary>
        public static tCombinedDataReceivedEvent StartReadingSettingsAsync(CancellationToken ct, Action<byte> OnSendByte, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<bool, tSettings> OnComplete)
        {
            tSettings ASettings = new tSettings();
            ASettings.SettingsChecked = true;
            tDateTimeLines ADateTimeLines = new tDateTimeLines();
            return DoStartReadingFullStatusReport(ct, "IS1001 reader", "READER: End Of Full Status Report", ReplyTimeout, true, OnSendString, OnActiveChanged, (RecString) =>
            {
                // The firmware and date/time lines go to the reader information rather than to
                // the parameters.
                if (RecString.Contains("  Reader Firmware Version:"))
                    ASettings.ReaderInformation.ParseFirmwareVersionLine(RecString);
                else if (ADateTimeLines.ParseLine(RecString))
                    ASettings.ReaderInformation.PresentDateTime = ADateTimeLines.PresentDateTime;
                else ASettings.ParseValue(RecString);
            }, (IsSuccess, AErrorMessage) =>
            {
                if (IsSuccess) ASettings.ReaderInformation.AppCode = (ushort)TS19.TApplication.TAppCode.IS1001_Reader;
                else if (AErrorMessage != null) ASettings.ErrorMessage = AErrorMessage;
                OnComplete?.Invoke(IsSuccess, ASettings);
            });
        }

        public static DeviceManager_DataReceivedEventHandler StartSettingDateTimeAsync(CancellationToken ct, DateTime ADateTime, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<bool, string> OnComplete)
        {
            return DoStartSettingDateTime(ct, "IS1001 reader", ADateTime, OnSendString, OnActiveChanged, OnComplete);
        }

        public static DeviceManager_DataReceivedEventHandler StartResettingParametersToDefaultAsync(CancellationToken ct, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<string> OnStatus, Action<bool, string> OnComplete)
        {
            return DoStartResettingParametersToDefault(ct, "IS1001 reader", OnSendString, OnActiveChanged, OnStatus, OnComplete);
        }

        public static DeviceManager_DataReceivedEventHandler StartErasingEntireMemoryAsync(CancellationToken ct, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<bool, string> OnComplete)
        {
            return DoStartErasing(ct, "IS1001 reader", "MEE\r", "memory", OnSendString, OnActiveChanged, OnComplete);
        }

        /// <summary>
        /// Downloads the tags in batches of BlockSize records from the bank position
        /// AStartPosition on; see DoStartDownloadingTags.
        /// </summary>
        public static tCombinedDataReceivedEvent StartDownloadingTagsAsync(CancellationToken ct, ushort BlockSize, int AStartPosition, Action<byte> OnSendByte, Action<bool, string> OnStatus, Action<List<tDecodedTag>> OnTagsReceived, Action<bool, string> OnComplete)
        {
            return DoStartDownloadingTags(ct, "IS1001 reader", BlockSize, AStartPosition, OnSendByte, OnStatus, OnTagsReceived, OnComplete);
        }

        /// <summary>
        /// The IS1001 is reached through the USB Data Logger, which has no command of its own for
        /// the diagnostics: OnConnect opens the logger's direct channel to the reader, and the
        /// reader then sends its diagnostics report frames by itself. They come as the IS1001-MUX
        /// report with only antenna 1. The channel is opened again on resume and after a
        /// communication error. OnClose closes the window when the diagnostics end on their own.
        /// </summary>
        public static tLiveDiagsCombinedEvent StartLiveDiagsAsync(CancellationToken ct, tLiveDiagsSettings ALiveDiagsSettings, Action OnConnect, Action<tLiveDiagsStatus> OnStatus, Action<tLiveDiagsData> OnDiagsData, Action OnClose)
        {
            return DoStartLiveDiags(ct, ALiveDiagsSettings, null, null,
                (ABuffer) => SettingsManager_IS1001MUX.DoCreateLiveDiagsData(ABuffer, (ushort)TS19.TApplication.TAppCode.IS1001_Reader, "IS1001", 1),
                OnConnect, null, OnStatus, OnDiagsData, OnClose);
        }
        #endregion

        #region IS1001 family exchanges

        /// <summary>
        /// A text reply is waited for this long; the wait starts again with every line.
        /// </summary>
        internal const int ReplyTimeout = 3000;
        /// <summary>
        /// An erase reports its progress, so the wait starts again with every line; 20 s, as the
        /// erase timer of the Tag Memory Manager allows.
        /// </summary>
        internal const int EraseTimeout = 20000;

        /// <summary>
        /// Waits until the line has been quiet for 10 consecutive 10 ms polls, about 100 ms. Any
        /// line received resets the count and is discarded, so leftover output is not taken for
        /// the reply. False when cancelled.
        /// </summary>
        internal static bool DoWaitForQuietLine(CancellationToken ct, ConcurrentQueue<string> RecQueue)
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
        /// Sends "\rRFS\r" once the line is quiet and hands each line of the report to OnLine
        /// until the exact end line AEndOfReport. The report is waited for ATimeout ms, counted
        /// again from each line when ARestartOnLine. OnComplete is always invoked exactly once,
        /// with true when the end line arrived and the message of an exception or a cancel (null
        /// without one). The caller must attach the returned handlers to the port's receive
        /// events.
        /// </summary>
        internal static tCombinedDataReceivedEvent DoStartReadingFullStatusReport(CancellationToken ct, string ADeviceName, string AEndOfReport, int ATimeout, bool ARestartOnLine, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<string> OnLine, Action<bool, string> OnComplete)
        {
            ConcurrentQueue<string> RecQueue = new ConcurrentQueue<string>();
            ConcurrentQueue<byte[]> LowLevelRecQueue = new ConcurrentQueue<byte[]>();

            tCombinedDataReceivedEvent tCombinedDataReceivedEvent = new tCombinedDataReceivedEvent();
            tCombinedDataReceivedEvent.DataReceivedEvent = new DeviceManager_DataReceivedEventHandler((AString) => RecQueue.Enqueue(AString));
            tCombinedDataReceivedEvent.LowLevelDataReceivedEvent = new DeviceManager_LowLevelDataReceivedEventHandler((ABuffer) => LowLevelRecQueue.Enqueue(ABuffer));
            Task.Factory.StartNew(() =>
            {
                bool IsSuccess = false;
                string AErrorMessage = null;
                try
                {
                    OnActiveChanged?.Invoke(true);
                    if (!DoWaitForQuietLine(ct, RecQueue)) return;
                    DateTime LastReceived = DateTime.Now;
                    OnSendString?.Invoke("\rRFS\r");
                    while ((!ct.IsCancellationRequested) && (LastReceived.AddMilliseconds(ATimeout) > DateTime.Now))
                    {
                        if (RecQueue.TryDequeue(out string RecString))
                        {
                            if (ARestartOnLine) LastReceived = DateTime.Now;
                            if (RecString.Equals(AEndOfReport))
                            {
                                IsSuccess = true;
                                break;
                            }
                            OnLine(RecString);
                        }
                        else Thread.Sleep(50);
                    }
                }
                catch (Exception E) { IsSuccess = false; AErrorMessage = "Exception while reading " + ADeviceName + " settings:\r\n" + E.Message; }
                finally
                {
                    if (ct.IsCancellationRequested) { IsSuccess = false; AErrorMessage = "Operation canceled."; }
                    OnActiveChanged?.Invoke(false);
                    OnComplete?.Invoke(IsSuccess, AErrorMessage);
                }
            });
            return tCombinedDataReceivedEvent;
        }

        /// <summary>
        /// Reads the settings from the full status report as the BLE Data Logger and the BioProbe
        /// board give it: the firmware line AFirmwareLine goes to AInformation and every other
        /// line, the clock lines too, to the parameters. Only when the end line arrived does
        /// AInformation get AAppCode and the clock the report gave. OnComplete is always invoked
        /// exactly once.
        /// </summary>
        internal static tCombinedDataReceivedEvent DoStartReadingSettings(CancellationToken ct, string ADeviceName, string AEndOfReport, int ATimeout, SettingsManager_BaseSettings ASettings, tVelnoriaReaderInformation AInformation, string AFirmwareLine, ushort AAppCode, Action<string> OnSendString, Action<bool> OnActiveChanged, Action OnComplete)
        {
            ASettings.SettingsChecked = true;
            tDateTimeLines ADateTimeLines = new tDateTimeLines();
            return DoStartReadingFullStatusReport(ct, ADeviceName, AEndOfReport, ATimeout, false, OnSendString, OnActiveChanged, (RecString) =>
            {
                if (RecString.Contains(AFirmwareLine))
                    AInformation.ParseFirmwareVersionLine(RecString);
                else
                {
                    ADateTimeLines.ParseLine(RecString);
                    ASettings.ParseValue(RecString);
                }
            }, (IsSuccess, AErrorMessage) =>
            {
                if (IsSuccess)
                {
                    AInformation.AppCode = AAppCode;
                    AInformation.PresentDateTime = ADateTimeLines.PresentDateTime;
                }
                else if (AErrorMessage != null) ASettings.ErrorMessage = AErrorMessage;
                OnComplete?.Invoke();
            });
        }

        /// <summary>
        /// Reads the clock lines of the full status report and of "RDT", "  Date: 2024-03-05" and
        /// "  Time: 14:05:09", as tBPR3001ReaderInformation reads them; gives MinValue until both
        /// have come and parse.
        /// </summary>
        internal class tDateTimeLines
        {
            private string ADateStr = null;
            private string ATimeStr = null;

            /// <summary>
            /// True when the line was one of the two clock lines.
            /// </summary>
            public bool ParseLine(string AString)
            {
                if (AString.StartsWith("  Date:")) ADateStr = AString.Substring(7).Trim();
                else if (AString.StartsWith("  Time:")) ATimeStr = AString.Substring(7).Trim();
                else return false;
                return true;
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
        /// The IS1001 family sets its clock with "SDT" and "RDT" sent one after the other, waits
        /// for the reply from each line again and names the time set in its message.
        /// </summary>
        internal static DeviceManager_DataReceivedEventHandler DoStartSettingDateTime(CancellationToken ct, string ADeviceName, DateTime ADateTime, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<bool, string> OnComplete)
        {
            return DoStartSettingDateTime(ct, ADeviceName, "it", true, "", 0, ReplyTimeout, true, ADateTime, OnSendString, OnActiveChanged, OnComplete);
        }

        /// <summary>
        /// Sends "SDT" with the date and time ("SDT2024-03-05,14:05:09\r"), APause ms later asks
        /// "RDT", both after ALineStart, and succeeds when the clock the device reports is within
        /// a minute of the time sent, the tolerance the settings read uses to call the clock
        /// correct. The reply is waited for ATimeout ms, counted again from each line when
        /// ARestartOnLine. AReporter names the device in the message of a clock not set ("it",
        /// "the logger"); the message of a clock set gives the time when ANamesTime.
        /// </summary>
        internal static DeviceManager_DataReceivedEventHandler DoStartSettingDateTime(CancellationToken ct, string ADeviceName, string AReporter, bool ANamesTime, string ALineStart, int APause, int ATimeout, bool ARestartOnLine, DateTime ADateTime, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<bool, string> OnComplete)
        {
            ConcurrentQueue<string> RecQueue = new ConcurrentQueue<string>();
            Task.Factory.StartNew(() =>
            {
                bool IsSuccess = false;
                string AMessage = DoUpper(ADeviceName) + " not responding.";
                try
                {
                    OnActiveChanged?.Invoke(true);
                    if (!DoWaitForQuietLine(ct, RecQueue)) return;

                    DateTime Started = DateTime.Now;
                    OnSendString?.Invoke(ALineStart + "SDT" + ADateTime.ToString("yyyy-MM-dd,HH:mm:ss", CultureInfo.InvariantCulture) + "\r");
                    if (APause > 0) Thread.Sleep(APause);
                    OnSendString?.Invoke(ALineStart + "RDT\r");
                    tDateTimeLines ADateTimeLines = new tDateTimeLines();
                    DateTime LastReceived = ARestartOnLine ? DateTime.Now : Started;
                    while ((!ct.IsCancellationRequested) && (LastReceived.AddMilliseconds(ATimeout) > DateTime.Now))
                    {
                        if (RecQueue.TryDequeue(out string RecString))
                        {
                            if (ARestartOnLine) LastReceived = DateTime.Now;
                            if (ADateTimeLines.ParseLine(RecString) && (ADateTimeLines.PresentDateTime != DateTime.MinValue))
                            {
                                DateTime AReaderDateTime = ADateTimeLines.PresentDateTime;
                                // The device clock has moved on by the time taken since the set.
                                DateTime AExpected = ADateTime + (DateTime.Now - Started);
                                IsSuccess = Math.Abs((AReaderDateTime - AExpected).TotalMinutes) <= 1.0;
                                AMessage = IsSuccess ? DoUpper(ADeviceName) + " date/time set" + (ANamesTime ? " to " + ADateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : "") + "." :
                                                       DoUpper(ADeviceName) + " date/time was not set; " + AReporter + " reports " + AReaderDateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + ".";
                                break;
                            }
                        }
                        else Thread.Sleep(50);
                    }
                }
                catch (Exception E) { IsSuccess = false; AMessage = "Exception while setting " + ADeviceName + " date/time:\r\n" + E.Message; }
                finally
                {
                    if (ct.IsCancellationRequested) { IsSuccess = false; AMessage = "Operation canceled."; }
                    OnActiveChanged?.Invoke(false);
                    OnComplete?.Invoke(IsSuccess, AMessage);
                }
            });
            return new DeviceManager_DataReceivedEventHandler((AString) => RecQueue.Enqueue(AString));
        }

        /// <summary>
        /// Sends "FDP" and succeeds on the device's "Factory Default Parameters Restored" line.
        /// </summary>
        internal static DeviceManager_DataReceivedEventHandler DoStartResettingParametersToDefault(CancellationToken ct, string ADeviceName, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<string> OnStatus, Action<bool, string> OnComplete)
        {
            ConcurrentQueue<string> RecQueue = new ConcurrentQueue<string>();
            Task.Factory.StartNew(() =>
            {
                bool IsSuccess = false;
                string AMessage = DoUpper(ADeviceName) + " not responding.";
                try
                {
                    OnActiveChanged?.Invoke(true);
                    if (!DoWaitForQuietLine(ct, RecQueue)) return;

                    OnSendString?.Invoke("FDP\r");
                    OnStatus?.Invoke("Waiting for " + ADeviceName + " to restore its default parameters...");
                    DateTime Started = DateTime.Now;
                    while ((!ct.IsCancellationRequested) && (Started.AddMilliseconds(ReplyTimeout) > DateTime.Now))
                    {
                        if (RecQueue.TryDequeue(out string RecString))
                        {
                            if (RecString.ToLower().Contains("factory default parameters restored"))
                            {
                                IsSuccess = true;
                                AMessage = DoUpper(ADeviceName) + " parameters reset to factory defaults.";
                                break;
                            }
                        }
                        else Thread.Sleep(50);
                    }
                }
                catch (Exception E) { IsSuccess = false; AMessage = "Exception while resetting " + ADeviceName + " parameters:\r\n" + E.Message; }
                finally
                {
                    if (ct.IsCancellationRequested) { IsSuccess = false; AMessage = "Operation canceled."; }
                    OnActiveChanged?.Invoke(false);
                    OnComplete?.Invoke(IsSuccess, AMessage);
                }
            });
            return new DeviceManager_DataReceivedEventHandler((AString) => RecQueue.Enqueue(AString));
        }

        /// <summary>
        /// Sends the erase command and its "Y" confirmation, as the Tag Memory Manager sends
        /// "MEE\r\nY\r\n", and reads the replies as it does: a line with "eras" and "complete"
        /// ends it, a "%" line is progress and a "cancel" line means the device gave up.
        /// </summary>
        internal static DeviceManager_DataReceivedEventHandler DoStartErasing(CancellationToken ct, string ADeviceName, string ACommand, string AMemoryName, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<bool, string> OnComplete)
        {
            ConcurrentQueue<string> RecQueue = new ConcurrentQueue<string>();
            Task.Factory.StartNew(() =>
            {
                bool IsSuccess = false;
                string AMessage = DoUpper(ADeviceName) + " not responding.";
                try
                {
                    OnActiveChanged?.Invoke(true);
                    if (!DoWaitForQuietLine(ct, RecQueue)) return;

                    OnSendString?.Invoke(ACommand);
                    OnSendString?.Invoke("Y\r");
                    DateTime LastReceived = DateTime.Now;
                    while ((!ct.IsCancellationRequested) && (LastReceived.AddMilliseconds(EraseTimeout) > DateTime.Now))
                    {
                        if (RecQueue.TryDequeue(out string RecString))
                        {
                            LastReceived = DateTime.Now;
                            string ALower = RecString.ToLower();
                            if (ALower.Contains("eras") && ALower.Contains("complete"))
                            {
                                IsSuccess = true;
                                AMessage = DoUpper(ADeviceName) + " " + AMemoryName + " erased.";
                                break;
                            }
                            if (ALower.Contains("cancel"))
                            {
                                AMessage = DoUpper(ADeviceName) + " " + AMemoryName + " erase was cancelled.";
                                break;
                            }
                        }
                        else Thread.Sleep(50);
                    }
                }
                catch (Exception E) { IsSuccess = false; AMessage = "Exception while erasing " + ADeviceName + " " + AMemoryName + ":\r\n" + E.Message; }
                finally
                {
                    if (ct.IsCancellationRequested) { IsSuccess = false; AMessage = "Operation canceled."; }
                    OnActiveChanged?.Invoke(false);
                    OnComplete?.Invoke(IsSuccess, AMessage);
                }
            });
            return new DeviceManager_DataReceivedEventHandler((AString) => RecQueue.Enqueue(AString));
        }

        private static string DoUpper(string AName) => (AName.Length > 0) ? char.ToUpper(AName[0]) + AName.Substring(1) : AName;

        /// <summary>
        /// The low-level command the family answers with its live diagnostics report.
        /// </summary>
        internal const byte CommandLiveDiags = 0x70;
        /// <summary>
        /// The download request and the record frames share this code, as on the BioProbe board
        /// and the BLE Data Logger; a batch ends with the 0x72 frame.
        /// </summary>
        internal const byte CommandReadTags = 0x71;
        internal const byte TagRecordCode = 0x71;
        internal const byte TagsBatchEndCode = 0x72;

        /// <summary>
        /// A low-level command frame: 0xA5, the frame length, 0xA4, the command, its data and CR.
        /// The live diagnostics command has no data and gives A5 05 A4 70 0D, the frame the code
        /// sends for the IS1001-MC and ASR650 diagnostics. The replies come back in the frames
        /// tCommProtocolClass decodes.
        /// </summary>
        public static byte[] CreateCommandFrame(byte ACommand, params byte[] AData)
        {
            List<byte> AFrame = new List<byte>() { 0xA5, (byte)(5 + AData.Length), 0xA4, ACommand };
            AFrame.AddRange(AData);
            AFrame.Add(0x0D);
            return AFrame.ToArray();
        }

        /// <summary>
        /// One record frame's payload: the code, the record number (4 bytes, high first), the tag
        /// ID (6 bytes, least significant first, as tTagClass.DoIsoTagIDToStr takes them), the scan
        /// date and time (year - 2000, month, day, hour, minute, second), the temperature in tenths
        /// of a degree Celsius (signed, high byte first, 0 for a tag without one), the reader ID
        /// and the antenna. Null when the payload is not such a record.
        /// </summary>
        internal static tDecodedTag DoDecodeTagRecord(byte[] APayload)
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
        /// The IS1001 family's download from the bank position AStartPosition on, once the line
        /// is quiet, with the device's memory named in its messages.
        /// </summary>
        internal static tCombinedDataReceivedEvent DoStartDownloadingTags(CancellationToken ct, string ADeviceName, ushort BlockSize, int AStartPosition, Action<byte> OnSendByte, Action<bool, string> OnStatus, Action<List<tDecodedTag>> OnTagsReceived, Action<bool, string> OnComplete)
        {
            return DoStartDownloadingTags(ct, ADeviceName, "Downloading tags from " + ADeviceName + " memory...", "downloading tags from " + ADeviceName, true, BlockSize, AStartPosition, 0, OnSendByte, OnStatus, OnTagsReceived, OnComplete);
        }

        /// <summary>
        /// Asks for BlockSize records (16 on a modem link) from the bank position APosition on:
        /// the request is a command frame holding the position (4 bytes) and the number of
        /// records (2 bytes), both high byte first. The device answers with one record frame per
        /// tag and then a batch end frame (0x72 and the number of records sent, 2 bytes). Each
        /// batch goes to OnTagsReceived and the next one is asked from the position after it; a
        /// batch shorter than asked is the last. A batch whose records did not all arrive is asked
        /// for again, up to three times. ATagLimit, when above 0, is the number of tags the device
        /// reported in its memory: no more are asked for, and the download ends when they have
        /// come. AStatus is the first status shown and ADownloading names the download in the
        /// message of an exception; the line is first let go quiet when AWaitForQuietLine.
        /// </summary>
        internal static tCombinedDataReceivedEvent DoStartDownloadingTags(CancellationToken ct, string ADeviceName, string AStatus, string ADownloading, bool AWaitForQuietLine, ushort BlockSize, int AStartPosition, int ATagLimit, Action<byte> OnSendByte, Action<bool, string> OnStatus, Action<List<tDecodedTag>> OnTagsReceived, Action<bool, string> OnComplete)
        {
            ConcurrentQueue<string> RecQueue = new ConcurrentQueue<string>();
            ConcurrentQueue<byte[]> LowLevelRecQueue = new ConcurrentQueue<byte[]>();
            tCombinedDataReceivedEvent tCombinedDataReceivedEvent = new tCombinedDataReceivedEvent();
            tCombinedDataReceivedEvent.DataReceivedEvent = new DeviceManager_DataReceivedEventHandler((AString) => RecQueue.Enqueue(AString));
            tCombinedDataReceivedEvent.LowLevelDataReceivedEvent = new DeviceManager_LowLevelDataReceivedEventHandler((ABuffer) => LowLevelRecQueue.Enqueue(ABuffer));
            Task.Factory.StartNew(() =>
            {
                bool IsSuccess = false;
                string AMessage = DoUpper(ADeviceName) + " not responding.";
                int ADownloaded = 0;
                try
                {
                    OnStatus?.Invoke(true, AStatus);
                    if (AWaitForQuietLine && !DoWaitForQuietLine(ct, RecQueue)) return;

                    int Attempts = 3;
                    while (!ct.IsCancellationRequested)
                    {
                        ushort ACount = (BlockSize > 0) ? BlockSize : (ushort)1;
                        if (ATagLimit > 0)
                        {
                            if (ADownloaded >= ATagLimit)
                            {
                                IsSuccess = true;
                                AMessage = string.Empty;
                                break;
                            }
                            ACount = (ushort)Math.Min(ACount, ATagLimit - ADownloaded);
                        }
                        int APosition = AStartPosition + ADownloaded;
                        while (LowLevelRecQueue.TryDequeue(out _)) ;
                        foreach (byte AByte in CreateCommandFrame(CommandReadTags, (byte)(APosition >> 24), (byte)(APosition >> 16), (byte)(APosition >> 8), (byte)APosition, (byte)(ACount >> 8), (byte)ACount))
                            OnSendByte?.Invoke(AByte);

                        // The wait restarts with every frame received.
                        List<tDecodedTag> ATagsList = new List<tDecodedTag>();
                        int ASentCount = -1;
                        DateTime LastReceived = DateTime.Now;
                        while ((!ct.IsCancellationRequested) && (LastReceived.AddMilliseconds(ReplyTimeout) > DateTime.Now))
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
                                if (ASentCount >= 0) AMessage = DoUpper(ADeviceName) + " sent a damaged tag batch.";
                                break;
                            }
                            continue;
                        }
                        Attempts = 3;

                        if (ATagsList.Count > 0) OnTagsReceived?.Invoke(ATagsList);
                        ADownloaded += ATagsList.Count;
                        OnStatus?.Invoke(true, "Downloaded " + ADownloaded.ToString() + ((ATagLimit > 0) ? " of " + ATagLimit.ToString() : "") + " tags...");
                        if (ASentCount < ACount)
                        {
                            IsSuccess = true;
                            AMessage = string.Empty;
                            break;
                        }
                    }
                }
                catch (Exception E) { IsSuccess = false; AMessage = "Exception while " + ADownloading + ":\r\n" + E.Message; }
                finally
                {
                    if (ct.IsCancellationRequested) { IsSuccess = false; AMessage = "Operation canceled."; }
                    OnStatus?.Invoke(false, IsSuccess ? "Downloaded " + ADownloaded.ToString() + " tags." : AMessage);
                    OnComplete?.Invoke(IsSuccess, AMessage);
                }
            });
            return tCombinedDataReceivedEvent;
        }

        /// <summary>
        /// Shown while diagnostics reports keep coming.
        /// </summary>
        internal static readonly tLiveDiagsStatus LDSReceiving = new tLiveDiagsStatus("Receiving", Color.LightGreen);

        /// <summary>
        /// Runs live diagnostics until ct is cancelled. The frames come either decoded (the
        /// low-level handler) or as raw bytes while MainForm's decoder is off (through a direct
        /// channel); the raw bytes are decoded in the byte handler, on the receiving thread, as
        /// MainForm decodes them. DoDecode turns a frame into the data to show, or null for a
        /// frame of another kind. While the settings say running, APollFrame (if any) goes out
        /// every UpdatePeriod ms; a pause is shown as stopped by the user and drops the reports. No
        /// report for three periods (at least 3 s) is a communication error, after which OnConnect
        /// runs again. OnConnect also runs at the start and on every resume, and OnResume on every
        /// resume. OnStopped runs when the diagnostics end on their own, on an exception.
        /// </summary>
        internal static tLiveDiagsCombinedEvent DoStartLiveDiags(CancellationToken ct, tLiveDiagsSettings ALiveDiagsSettings, byte[] APollFrame, Action<byte> OnSendByte, Func<byte[], tLiveDiagsData> DoDecode,
            Action OnConnect, Action OnResume, Action<tLiveDiagsStatus> OnStatus, Action<tLiveDiagsData> OnDiagsData, Action OnStopped)
        {
            tLiveDiagsSettings ASettings = (ALiveDiagsSettings ?? new tLiveDiagsSettings()).CommandBytes();
            ConcurrentQueue<byte[]> FramesQueue = new ConcurrentQueue<byte[]>();
            tCommProtocolClass ADecoder = new tCommProtocolClass();

            tLiveDiagsCombinedEvent ALiveDiagsCombinedEvent = new tLiveDiagsCombinedEvent();
            // The window goes on changing its own settings object, so a copy is kept.
            ALiveDiagsCombinedEvent.SettingsChangedEvent = (ANewSettings) => { if (ANewSettings != null) ASettings = ANewSettings.CommandBytes(); };
            ALiveDiagsCombinedEvent.ByteReceivedEvent = new DeviceManager_ByteReceivedEventHandler((AByte) => ADecoder.VelnoriaLowLevelProtocol(AByte, (AFrame) => FramesQueue.Enqueue(AFrame)));
            ALiveDiagsCombinedEvent.LowLevelDataReceivedEvent = new DeviceManager_LowLevelDataReceivedEventHandler((AFrame) => FramesQueue.Enqueue(AFrame));
            Task.Factory.StartNew(() =>
            {
                tLiveDiagsStatus ALastStatus = null;
                Action<tLiveDiagsStatus> DoStatus = (AStatus) =>
                {
                    if (AStatus != ALastStatus) { ALastStatus = AStatus; OnStatus?.Invoke(AStatus); }
                };
                try
                {
                    bool F_Running = false;
                    bool F_Started = false;
                    DateTime LastPoll = DateTime.MinValue;
                    DateTime LastReport = DateTime.Now;
                    while (!ct.IsCancellationRequested)
                    {
                        tLiveDiagsSettings ANowSettings = ASettings;
                        if (ANowSettings.F_Running != F_Running)
                        {
                            F_Running = ANowSettings.F_Running;
                            if (F_Running)
                            {
                                if (F_Started) OnResume?.Invoke();
                                F_Started = true;
                                OnConnect?.Invoke();
                                LastPoll = DateTime.MinValue;
                                LastReport = DateTime.Now;
                            }
                            else DoStatus(tLiveDiagsStatus.LDSUser);
                        }
                        while (FramesQueue.TryDequeue(out byte[] AFrame))
                        {
                            if (!F_Running) continue;
                            tLiveDiagsData AData = DoDecode(AFrame);
                            if (AData == null) continue;
                            LastReport = DateTime.Now;
                            DoStatus(LDSReceiving);
                            OnDiagsData?.Invoke(AData);
                        }
                        if (F_Running)
                        {
                            if ((APollFrame != null) && (LastPoll.AddMilliseconds(ANowSettings.UpdatePeriod) <= DateTime.Now))
                            {
                                LastPoll = DateTime.Now;
                                foreach (byte AByte in APollFrame) OnSendByte?.Invoke(AByte);
                            }
                            if (LastReport.AddMilliseconds(Math.Max(3000, 3 * ANowSettings.UpdatePeriod)) < DateTime.Now)
                            {
                                DoStatus(tLiveDiagsStatus.LDSError);
                                LastReport = DateTime.Now;
                                OnConnect?.Invoke();
                            }
                        }
                        Thread.Sleep(10);
                    }
                }
                catch { DoStatus(tLiveDiagsStatus.LDSError); }
                finally
                {
                    if (!ct.IsCancellationRequested) OnStopped?.Invoke();
                }
            });
            return ALiveDiagsCombinedEvent;
        }

        #endregion
    }
}
