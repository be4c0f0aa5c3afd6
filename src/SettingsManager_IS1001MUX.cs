/*
 * Describes every setting of an IS1001-MUX reader and runs the reader's jobs, mostly by handing
 * them to the shared IS1001 routines with the model name "IS1001-MUX reader". Each parameter class
 * gives a title, a value range or list of choices, the command text it sends and the indented
 * report label used to find its line. tSettings gathers these parameters, together with nine
 * per-antenna parameters for each of six antennas, into ParamsList. StartReadingSettingsAsync
 * fills a fresh tSettings from the full status report: it sends firmware and date/time lines to
 * their own parsers and every other line to ParseValue. DoCreateLiveDiagsData turns a 113-byte
 * diagnostics frame into a reader table and an antennas table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using static DeviceMan.MainForm;

namespace DeviceMan
{
    /// <summary>
    /// Reads an IS1001-MUX reader's settings, its six antennas' included, from its full status
    /// report, and runs its jobs through the IS1001 family exchanges of SettingsManager_IS1001.
    /// </summary>
    public class SettingsManager_IS1001MUX
    {
        #region UI and code separator

        /// <summary>
        /// Reader Initiation Delay
        /// </summary>
        public class tReaderInitiationDelay : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Reader Initiation Delay:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            /// <summary>
            /// Each command ends in a carriage return, as all commands here do: enabled gives
            /// "RDL1\r" and disabled gives "RDL0\r".
            /// </summary>
            public override string Command(bool AValue) => "RDL" + (AValue ? "1" : "0") + "\r";
            /// <summary>
            /// The label keeps the two leading spaces that the report lines carry, as every other
            /// label in this code does.
            /// </summary>
            public override string[] ParsingStrings => new string[] { "  Reader Initiation Delay:" };
        }

        /// <summary>
        /// Antennas Sequence: the antenna numbers in the order they are switched, such as "1236".
        /// </summary>
        public class tSequence : SettingsManager_TextParam
        {
            public override string Title => "Antennas Sequence:";
            /// <summary>
            /// The text is appended exactly as given, with no check of its digits, so "1236" sends
            /// "ASQ1236\r".
            /// </summary>
            public override string Command(string AValue) => "ASQ" + AValue + "\r";
            public override string[] ParsingStrings => new string[] { "  Antennas Sequence:" };
        }

        /// <summary>
        /// Exciter Level of all antennas at once. The reader reports it per antenna only, so
        /// MainForm sets it from the antennas when they all agree.
        /// </summary>
        public class tExciterLevel : SettingsManager_IntParam
        {
            public override string Title => "Exciter Level:";
            public override decimal MinimumValue => 1;
            public override decimal MaximumValue => 10;
            public override decimal DefaultValue => 1;
            /// <summary>
            /// "SAL" is the per-antenna "S&lt;n&gt;L" for all antennas: 5 gives "SAL05\r".
            /// </summary>
            public override string Command(decimal AValue) => "SAL" + ((int)AValue).ToString("D2") + "\r";
        }

        /// <summary>
        /// Unique Mode, in the order of the per-antenna "S&lt;n&gt;M&lt;index&gt;" command.
        /// </summary>
        public class tUniqueMode : SettingsManager_ChoiceParam
        {
            public override string Title => "Unique Mode:";
            public override string[] Values => new string[] { "Disabled", "Unique", "Unique With Delay" };
            /// <summary>
            /// The value is written without padding, so an index of 2 sends "SAM2\r". The class
            /// gives no report label, unlike most of the general parameters.
            /// </summary>
            public override string Command(decimal AValue) => "SAM" + ((int)AValue).ToString() + "\r";
        }

        /// <summary>
        /// Unique Delay of all antennas at once, set from the antennas as the exciter level is.
        /// </summary>
        public class tUniqueDelay : SettingsManager_IntParam
        {
            public override string Title => "Unique Delay:";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 999;
            public override decimal DefaultValue => 60;
            /// <summary>
            /// "D3" pads to three digits, so the default of 60 sends "SAU060\r". The maximum of 999
            /// is the largest value that still fits in those three digits.
            /// </summary>
            public override string Command(decimal AValue) => "SAU" + ((int)AValue).ToString("D3") + "\r";
        }

        /// <summary>
        /// Detection Counter: how many detections a tag needs.
        /// </summary>
        public class tDetectionCounter : SettingsManager_ChoiceParam
        {
            public override string Title => "Detection Counter:";
            public override string[] Values => new string[] { "1", "2", "3", "4", "5" };
            /// <summary>
            /// The number is written in plain decimal with no padding, as in the other choice
            /// commands here.
            /// </summary>
            public override string Command(decimal AValue) => "DCT" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "  Detection Counter:" };
        }

        /// <summary>
        /// HDX Detection
        /// </summary>
        public class tHDXDetection : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "HDX Detection:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            /// <summary>
            /// Same toggle pattern as the reader initiation delay: "HDX1\r" turns it on and
            /// "HDX0\r" turns it off.
            /// </summary>
            public override string Command(bool AValue) => "HDX" + (AValue ? "1" : "0") + "\r";
            public override string[] ParsingStrings => new string[] { "  HDX Detection:" };
        }

        /// <summary>
        /// Fastag Detection
        /// </summary>
        public class tFastagDetection : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Fastag Detection:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            /// <summary>
            /// Enabled sends "FTD1\r" and disabled sends "FTD0\r".
            /// </summary>
            public override string Command(bool AValue) => "FTD" + (AValue ? "1" : "0") + "\r";
            public override string[] ParsingStrings => new string[] { "  Fastag Detection:" };
        }

        /// <summary>
        /// BioTherm Detection
        /// </summary>
        public class tBioThermDetection : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "BioTherm Detection:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            /// <summary>
            /// Enabled sends "BTD1\r" and disabled sends "BTD0\r".
            /// </summary>
            public override string Command(bool AValue) => "BTD" + (AValue ? "1" : "0") + "\r";
            public override string[] ParsingStrings => new string[] { "  BioTherm Detection:" };
        }

        /// <summary>
        /// Tag Signal Detection
        /// </summary>
        public class tTagSignalDetection : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Tag Signal Detection:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            /// <summary>
            /// Enabled sends "TSD1\r" and disabled sends "TSD0\r".
            /// </summary>
            public override string Command(bool AValue) => "TSD" + (AValue ? "1" : "0") + "\r";
            public override string[] ParsingStrings => new string[] { "  Tag Signal Detection:" };
        }

        /// <summary>
        /// FDX-B Scan Time
        /// </summary>
        public class tFDXBScanTime : SettingsManager_IntParam
        {
            public override string Title => "FDX-B Scan Time:";
            public override decimal MinimumValue => 10;
            public override decimal MaximumValue => 999;
            public override decimal DefaultValue => 50;
            /// <summary>
            /// Unlike "SAU", this value is not padded, so the command's width varies: 50 sends
            /// "FST50\r" and 100 sends "FST100\r".
            /// </summary>
            public override string Command(decimal AValue) => "FST" + ((int)AValue).ToString() + "\r";
            /// <summary>
            /// Gives the unit that goes with this value in the report, in milliseconds.
            /// </summary>
            public override string[] ParsingUnits => new string[] { "ms" };
            public override string[] ParsingStrings => new string[] { "  FDX-B Scan Time:" };
        }

        /// <summary>
        /// FDX-B Minimum Scan Time
        /// </summary>
        public class tFDXBMinScanTime : SettingsManager_IntParam
        {
            /// <summary>
            /// The title uses the same "Min." abbreviation as the report label below.
            /// </summary>
            public override string Title => "FDX-B Min. Scan Time:";
            public override decimal MinimumValue => 10;
            public override decimal MaximumValue => 999;
            /// <summary>
            /// The default equals the minimum of 10, so a fresh value is already at the lowest
            /// allowed scan time.
            /// </summary>
            public override decimal DefaultValue => 10;
            public override string Command(decimal AValue) => "FMT" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingUnits => new string[] { "ms" };
            public override string[] ParsingStrings => new string[] { "  FDX-B Min. Scan Time:" };
        }

        /// <summary>
        /// VTT Delay
        /// </summary>
        public class tVTTDelay : SettingsManager_IntParam
        {
            public override string Title => "VTT Delay:";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 999;
            public override decimal DefaultValue => 0;
            /// <summary>
            /// Written unpadded like "FST": 0 sends "VTD0\r" and 120 sends "VTD120\r". The report
            /// gives this value in seconds.
            /// </summary>
            public override string Command(decimal AValue) => "VTD" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingUnits => new string[] { "Sec" };
            public override string[] ParsingStrings => new string[] { "  VTT Delay:" };
        }

        /// <summary>
        /// VTT (the test of each antenna with its virtual test tag)
        /// </summary>
        public class tVTT : SettingsManager_ChoiceParam
        {
            public override string Title => "VTT:";
            public override string[] Values => new string[] { "Disabled", "Manual", "Automatic" };
            /// <summary>
            /// Sends the number unpadded after "VTT".
            /// </summary>
            public override string Command(decimal AValue) => "VTT" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "  VTT:" };
        }

        /// <summary>
        /// Tags To Local Port, with the USB Logger's "CTL" command.
        /// </summary>
        public class tTagsToLocalPort : SettingsManager_ToggleSwitchParam
        {
            /// <summary>
            /// The title spells out "Communication", but the report label below shortens it to
            /// "Comm.". Lines are matched on ParsingStrings, not on Title, so a change to the title
            /// alone does not affect parsing.
            /// </summary>
            public override string Title => "Tag Communication To Local Port:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string Command(bool AValue) => "CTL" + (AValue ? "1" : "0") + "\r";
            public override string[] ParsingStrings => new string[] { "  Tag Comm. To Local Port:" };
        }

        /// <summary>
        /// Alarms To Local Port
        /// </summary>
        public class tAlarmsToLocalPort : SettingsManager_ToggleSwitchParam
        {
            /// <summary>
            /// Title and report label differ here in the same way as for the tags.
            /// </summary>
            public override string Title => "Alarm Communication To Local Port:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string Command(bool AValue) => "CAL" + (AValue ? "1" : "0") + "\r";
            public override string[] ParsingStrings => new string[] { "  Alarm Comm. To Local Port:" };
        }

        /// <summary>
        /// Messages To Local Port
        /// </summary>
        public class tMessagesToLocalPort : SettingsManager_ToggleSwitchParam
        {
            /// <summary>
            /// Same wording split as the other two local-port toggles, with "CML" as the command
            /// prefix.
            /// </summary>
            public override string Title => "Message Communication To Local Port:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string Command(bool AValue) => "CML" + (AValue ? "1" : "0") + "\r";
            public override string[] ParsingStrings => new string[] { "  Message Comm. To Local Port:" };
        }

        /// <summary>
        /// Transfer Rate of the local port
        /// </summary>
        public class tTransferRate : SettingsManager_ChoiceParam
        {
            public override string Title => "Transfer Rate:";
            public override string[] Values => new string[] { "9600", "19200", "38400", "57600", "115200" };
            /// <summary>
            /// Sends the number it is given, unpadded, after "CTR".
            /// </summary>
            public override string Command(decimal AValue) => "CTR" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "  Transfer Rate:" };
        }

        /// <summary>
        /// In Sequence ("Yes" or "No") of one antenna, as the antennas sequence decides it. It is
        /// only shown.
        /// </summary>
        public class tAntennaInSequence : SettingsManager_TextParam
        {
            /// <summary>
            /// The index is zero-based and is shown one-based in the label.
            /// </summary>
            private readonly int AntennaIndex;
            public tAntennaInSequence(int AAntennaIndex) : base() { AntennaIndex = AAntennaIndex; }
            public override string Title => "In Sequence:";
            /// <summary>
            /// Returns an empty command, in line with this value being display-only.
            /// </summary>
            public override string Command(string AValue) => "";
            /// <summary>
            /// Antenna index 0 gives the label "  Antenna 1 In Sequence:", so each antenna's
            /// instances pick out only that antenna's report lines.
            /// </summary>
            public override string[] ParsingStrings => new string[] { "  Antenna " + (AntennaIndex + 1).ToString() + " In Sequence:" };
        }

        /// <summary>
        /// Exciter Level of one antenna. MainForm sends "S&lt;n&gt;L&lt;dd&gt;" itself, as for the
        /// other antenna values below.
        /// </summary>
        public class tAntennaExciterLevel : SettingsManager_IntParam
        {
            private readonly int AntennaIndex;
            /// <summary>
            /// Defines no Command override in this class; it only states its range and its report
            /// label.
            /// </summary>
            public tAntennaExciterLevel(int AAntennaIndex) : base() { AntennaIndex = AAntennaIndex; }
            public override string Title => "Exciter Level:";
            public override decimal MinimumValue => 1;
            public override decimal MaximumValue => 10;
            public override decimal DefaultValue => 1;
            /// <summary>
            /// Index 4 gives "  Antenna 5 Exciter Level:". The range of 1 to 10 matches the
            /// all-antenna tExciterLevel.
            /// </summary>
            public override string[] ParsingStrings => new string[] { "  Antenna " + (AntennaIndex + 1).ToString() + " Exciter Level:" };
        }

        /// <summary>
        /// Dynamic Tuning of one antenna. This is the one antenna value MainForm sends through the
        /// parameter: antenna 3 on gives "S3A1\r".
        /// </summary>
        public class tAntennaDynamicTuning : SettingsManager_ToggleSwitchParam
        {
            private readonly int AntennaIndex;
            public tAntennaDynamicTuning(int AAntennaIndex) : base() { AntennaIndex = AAntennaIndex; }
            public override string Title => "Dynamic Tuning:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            /// <summary>
            /// The digit after "S" is AntennaIndex + 1. With indices 0 to 5 it is always a single
            /// character.
            /// </summary>
            public override string Command(bool AValue) => "S" + (AntennaIndex + 1).ToString() + "A" + (AValue ? "1" : "0") + "\r";
            public override string[] ParsingStrings => new string[] { "  Antenna " + (AntennaIndex + 1).ToString() + " Dynamic Tuning:" };
        }

        /// <summary>
        /// Tuning Capacitors of one antenna
        /// </summary>
        public class tAntennaTuningCapacitors : SettingsManager_IntParam
        {
            private readonly int AntennaIndex;
            public tAntennaTuningCapacitors(int AAntennaIndex) : base() { AntennaIndex = AAntennaIndex; }
            public override string Title => "Tuning Capacitors:";
            public override decimal MinimumValue => 0;
            /// <summary>
            /// The range runs from 0 to 99, so it fits in two digits.
            /// </summary>
            public override decimal MaximumValue => 99;
            public override decimal DefaultValue => 0;
            public override string[] ParsingStrings => new string[] { "  Antenna " + (AntennaIndex + 1).ToString() + " Tuning Capacitors:" };
        }

        /// <summary>
        /// Target Phase of one antenna
        /// </summary>
        public class tAntennaTargetPhase : SettingsManager_IntParam
        {
            private readonly int AntennaIndex;
            public tAntennaTargetPhase(int AAntennaIndex) : base() { AntennaIndex = AAntennaIndex; }
            public override string Title => "Target Phase:";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 999;
            /// <summary>
            /// The default of 390 lies within the 0 to 999 range.
            /// </summary>
            public override decimal DefaultValue => 390;
            public override string[] ParsingStrings => new string[] { "  Antenna " + (AntennaIndex + 1).ToString() + " Target Phase:" };
        }

        /// <summary>
        /// Deviation of one antenna
        /// </summary>
        public class tAntennaDeviation : SettingsManager_IntParam
        {
            private readonly int AntennaIndex;
            public tAntennaDeviation(int AAntennaIndex) : base() { AntennaIndex = AAntennaIndex; }
            public override string Title => "Deviation:";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 999;
            /// <summary>
            /// Range 0 to 999 with a default of 10.
            /// </summary>
            public override decimal DefaultValue => 10;
            public override string[] ParsingStrings => new string[] { "  Antenna " + (AntennaIndex + 1).ToString() + " Deviation:" };
        }

        /// <summary>
        /// Unique Mode of one antenna
        /// </summary>
        public class tAntennaUniqueMode : SettingsManager_ChoiceParam
        {
            private readonly int AntennaIndex;
            public tAntennaUniqueMode(int AAntennaIndex) : base() { AntennaIndex = AAntennaIndex; }
            public override string Title => "Unique Mode:";
            public override string[] Values => new string[] { "Disabled", "Unique", "Unique With Delay" };
            /// <summary>
            /// Returns an empty command, like the in-sequence status above.
            /// </summary>
            public override string Command(decimal AValue) => "";
            public override string[] ParsingStrings => new string[] { "  Antenna " + (AntennaIndex + 1).ToString() + " Unique Mode:" };
        }

        /// <summary>
        /// Unique Delay of one antenna
        /// </summary>
        public class tAntennaUniqueDelay : SettingsManager_IntParam
        {
            private readonly int AntennaIndex;
            public tAntennaUniqueDelay(int AAntennaIndex) : base() { AntennaIndex = AAntennaIndex; }
            public override string Title => "Unique Delay:";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 999;
            public override decimal DefaultValue => 60;
            /// <summary>
            /// Reported in seconds, like the VTT delay. The default of 60 matches the all-antenna
            /// tUniqueDelay.
            /// </summary>
            public override string[] ParsingUnits => new string[] { "Sec" };
            public override string[] ParsingStrings => new string[] { "  Antenna " + (AntennaIndex + 1).ToString() + " Unique Delay:" };
        }

        /// <summary>
        /// VTT Level of one antenna
        /// </summary>
        public class tAntennaVTTLevel : SettingsManager_IntParam
        {
            private readonly int AntennaIndex;
            public tAntennaVTTLevel(int AAntennaIndex) : base() { AntennaIndex = AAntennaIndex; }
            public override string Title => "VTT Level:";
            public override decimal MinimumValue => 0;
            /// <summary>
            /// The range of 0 to 255 covers one byte's values, and the default of 128 sits in the
            /// middle of it.
            /// </summary>
            public override decimal MaximumValue => 255;
            public override decimal DefaultValue => 128;
            public override string[] ParsingStrings => new string[] { "  Antenna " + (AntennaIndex + 1).ToString() + " VTT Level:" };
        }

        /// <summary>
        /// The settings of one antenna.
        /// </summary>
        public class tAntennaSettings
        {
            /// <summary>
            /// Each field is also placed in Settings, so all nine per-antenna values reach
            /// tSettings.ParamsList through that list.
            /// </summary>
            public tAntennaInSequence AntennaInSequence;
            public tAntennaExciterLevel AntennaExciterLevel;
            public tAntennaDynamicTuning AntennaDynamicTuning;
            public tAntennaTuningCapacitors AntennaTuningCapacitors;
            public tAntennaTargetPhase AntennaTargetPhase;
            public tAntennaDeviation AntennaDeviation;
            public tAntennaUniqueMode AntennaUniqueMode;
            public tAntennaUniqueDelay AntennaUniqueDelay;
            public tAntennaVTTLevel AntennaVTTLevel;

            /// <summary>
            /// The antenna's parameters in the order of the rows of MainForm's antenna panel
            /// (VTT level first, the full tune button last), which the antenna navigator rebinds
            /// by position. The in-sequence status fills the full tune button's place.
            /// </summary>
            public List<SettingsManager_BaseParam> Settings;

            /// <summary>
            /// Every parameter gets the same index, so all nine labels name the same antenna.
            /// </summary>
            public tAntennaSettings(int AAntennaIndex)
            {
                AntennaInSequence = new tAntennaInSequence(AAntennaIndex);
                AntennaExciterLevel = new tAntennaExciterLevel(AAntennaIndex);
                AntennaDynamicTuning = new tAntennaDynamicTuning(AAntennaIndex);
                AntennaTuningCapacitors = new tAntennaTuningCapacitors(AAntennaIndex);
                AntennaTargetPhase = new tAntennaTargetPhase(AAntennaIndex);
                AntennaDeviation = new tAntennaDeviation(AAntennaIndex);
                AntennaUniqueMode = new tAntennaUniqueMode(AAntennaIndex);
                AntennaUniqueDelay = new tAntennaUniqueDelay(AAntennaIndex);
                AntennaVTTLevel = new tAntennaVTTLevel(AAntennaIndex);
                // Lists each of the nine fields exactly once.
                Settings = new List<SettingsManager_BaseParam>() {
                    AntennaVTTLevel,
                    AntennaUniqueDelay,
                    AntennaUniqueMode,
                    AntennaDeviation,
                    AntennaTargetPhase,
                    AntennaTuningCapacitors,
                    AntennaDynamicTuning,
                    AntennaExciterLevel,
                    AntennaInSequence };
            }
        }

        /// <summary>
        /// Holds one reader's settings as read from its report. Where a parameter's command and
        /// label are shared with the IS1001, the SettingsManager_IS1001 class is reused; the
        /// MUX-specific ones come from the classes above.
        /// </summary>
        public class tSettings : SettingsManager_BaseSettings
        {
            // params
            public SettingsManager_IS1001.tReaderID ReaderID = new SettingsManager_IS1001.tReaderID();
            /// <summary>
            /// These shared IS1001 parameter types sit beside the MUX types, and both kinds go into
            /// ParamsList the same way.
            /// </summary>
            public SettingsManager_IS1001.tReaderBeeper ReaderBeeper = new SettingsManager_IS1001.tReaderBeeper();
            public SettingsManager_IS1001.tTagDisplayFormat TagDisplayFormat = new SettingsManager_IS1001.tTagDisplayFormat();
            public SettingsManager_IS1001.tOperationMode OperationMode = new SettingsManager_IS1001.tOperationMode();
            public tReaderInitiationDelay ReaderInitiationDelay = new tReaderInitiationDelay();
            public SettingsManager_IS1001.tAutoStandbyVoltageLow AutoStandbyVoltageLow = new SettingsManager_IS1001.tAutoStandbyVoltageLow();
            public SettingsManager_IS1001.tAutoStandbyVoltageHigh AutoStandbyVoltageHigh = new SettingsManager_IS1001.tAutoStandbyVoltageHigh();
            public SettingsManager_IS1001.tStandbyStartTime StandbyStartTime = new SettingsManager_IS1001.tStandbyStartTime();
            public SettingsManager_IS1001.tStandbyDuration StandbyDuration = new SettingsManager_IS1001.tStandbyDuration();
            public SettingsManager_IS1001.tIdlingTime IdlingTime = new SettingsManager_IS1001.tIdlingTime();
            public tSequence Sequence = new tSequence();
            public tExciterLevel ExciterLevel = new tExciterLevel();
            public tUniqueMode UniqueMode = new tUniqueMode();
            public tUniqueDelay UniqueDelay = new tUniqueDelay();
            public tDetectionCounter DetectionCounter = new tDetectionCounter();
            public tHDXDetection HDXDetection = new tHDXDetection();
            public tFastagDetection FastagDetection = new tFastagDetection();
            public tBioThermDetection BioThermDetection = new tBioThermDetection();
            public tTagSignalDetection TagSignalDetection = new tTagSignalDetection();
            public tFDXBScanTime FDXBScanTime = new tFDXBScanTime();
            public tFDXBMinScanTime FDXBMinScanTime = new tFDXBMinScanTime();
            public tVTTDelay VTTDelay = new tVTTDelay();
            public tVTT VTT = new tVTT();
            public tTagsToLocalPort TagsToLocalPort = new tTagsToLocalPort();
            public tAlarmsToLocalPort AlarmsToLocalPort = new tAlarmsToLocalPort();
            public tMessagesToLocalPort MessagesToLocalPort = new tMessagesToLocalPort();
            public tTransferRate TransferRate = new tTransferRate();
            public SettingsManager_IS1001.tStoreTagsToMemory StoreTagsToMemory = new SettingsManager_IS1001.tStoreTagsToMemory();
            public SettingsManager_IS1001.tStoreVTTToMemory StoreVTTToMemory = new SettingsManager_IS1001.tStoreVTTToMemory();
            public SettingsManager_IS1001.tStoreStatRepMemory StoreStatRepMemory = new SettingsManager_IS1001.tStoreStatRepMemory();
            public SettingsManager_IS1001.tNoiseReportsDelay NoiseReportsDelay = new SettingsManager_IS1001.tNoiseReportsDelay();
            public SettingsManager_IS1001.tStatusReportsDelay StatusReportsDelay = new SettingsManager_IS1001.tStatusReportsDelay();
            /// <summary>
            /// Builds six antennas with indices 0 to 5, whose labels run from "Antenna 1" to
            /// "Antenna 6".
            /// </summary>
            public tAntennaSettings[] AntennaSettings = Enumerable.Range(0, 6).Select(i => new tAntennaSettings(i)).ToArray();

            /// <summary>
            /// The parameters the report lines are matched against, and that decide the Detected
            /// and Valid results. ExciterLevel, UniqueMode and UniqueDelay are left out: the
            /// reader reports them per antenna only.
            /// </summary>
            public tSettings() : base("IS1001-MUX reader", false)
            {
                // Holds 29 general parameters, listed in the order of the fields above apart from
                // the three per-antenna-only values.
                ParamsList = new List<SettingsManager_BaseParam>() {
                    // params
                    ReaderID,
                    ReaderBeeper,
                    TagDisplayFormat,
                    OperationMode,
                    ReaderInitiationDelay,
                    AutoStandbyVoltageLow,
                    AutoStandbyVoltageHigh,
                    StandbyStartTime,
                    StandbyDuration,
                    IdlingTime,
                    Sequence,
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
                    StoreTagsToMemory,
                    StoreVTTToMemory,
                    StoreStatRepMemory,
                    NoiseReportsDelay,
                    StatusReportsDelay };
                // Field initializers run before the constructor body, so AntennaSettings already
                // holds its six antennas here. Antenna 1 is appended first, which gives 29 + 6 × 9
                // = 83 entries in all.
                foreach (tAntennaSettings AAntenna in AntennaSettings) ParamsList.AddRange(AAntenna.Settings);
            }

            /// <summary>
            /// Filled from the reader's firmware version line and its date/time lines. Its AppCode
            /// is set only when the report completes.
            /// </summary>
            public tVelnoriaReaderInformation ReaderInformation = new tVelnoriaReaderInformation();
            /// <summary>
            /// The ASB board inside the reader, updated with its own firmware.
            /// </summary>
            public tVelnoriaReaderInformation ASBBoardInformation = new tVelnoriaReaderInformation();
        }

        /// <summary>
        /// Asks for the full status report ("\rRFS\r") and reads it up to "READER: End Of Full
        /// Status Report"; IsSuccess is true only when that line arrived. The ASB board's AppCode
        /// is set only when it reported its firmware version. OnComplete is always invoked
        /// exactly once.
        /// </summary>
        public static tCombinedDataReceivedEvent StartReadingSettingsAsync(CancellationToken ct, Action<byte> OnSendByte, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<bool, tSettings> OnComplete)
        {
            // Each read builds a new settings object, so values from an earlier read never carry
            // over into this one.
            tSettings ASettings = new tSettings();
            ASettings.SettingsChecked = true;
            // One instance handles every line of this read. Its PresentDateTime is copied each
            // time ParseLine accepts a line.
            SettingsManager_IS1001.tDateTimeLines ADateTimeLines = new SettingsManager_IS1001.tDateTimeLines();
            // The end-of-report text passed here is what ends a successful read. The first lambda
            // receives each report line and the second receives the final outcome.
            return SettingsManager_IS1001.DoStartReadingFullStatusReport(ct, "IS1001-MUX reader", "READER: End Of Full Status Report", SettingsManager_IS1001.ReplyTimeout, true, OnSendString, OnActiveChanged, (RecString) =>
            {
                // The checks run in order and each line goes to only one handler. Firmware and
                // date/time lines never reach ParseValue, so they cannot be mistaken for parameter
                // values.
                if (RecString.Contains("  Reader Firmware Version:"))
                    ASettings.ReaderInformation.ParseFirmwareVersionLine(RecString);
                else if (RecString.Contains("  ASB Board Firmware Version:"))
                {
                    // The ASB board's version line is parsed into its own information object,
                    // apart from the reader's.
                    ASettings.ASBBoardInformation.ParseFirmwareVersionLine(RecString);
                    // If the version cannot be read, AppCode stays as it was and the board is not
                    // tagged as an ASB board.
                    if (ASettings.ASBBoardInformation.FirmwareVersionAvailable)
                        ASettings.ASBBoardInformation.AppCode = (ushort)TS19.TApplication.TApplicationCode.AC_IS1001_MUX_ASB;
                }
                else if (ADateTimeLines.ParseLine(RecString))
                    ASettings.ReaderInformation.PresentDateTime = ADateTimeLines.PresentDateTime;
                else ASettings.ParseValue(RecString);
            }, (IsSuccess, AErrorMessage) =>
            {
                // The reader is tagged as an IS1001-MUX only on success. On failure a null message
                // leaves ErrorMessage unchanged.
                if (IsSuccess) ASettings.ReaderInformation.AppCode = (ushort)TS19.TApplication.TApplicationCode.AC_IS1001_MUX;
                else if (AErrorMessage != null) ASettings.ErrorMessage = AErrorMessage;
                // The settings are passed on failure too, holding whatever lines were parsed
                // before the read stopped.
                OnComplete?.Invoke(IsSuccess, ASettings);
            });
        }

        public static DeviceManager_DataReceivedEventHandler StartSettingDateTimeAsync(CancellationToken ct, DateTime ADateTime, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<bool, string> OnComplete)
        {
            // Only the model name is added here; the whole exchange is the shared IS1001 one.
            return SettingsManager_IS1001.DoStartSettingDateTime(ct, "IS1001-MUX reader", ADateTime, OnSendString, OnActiveChanged, OnComplete);
        }

        public static DeviceManager_DataReceivedEventHandler StartResettingParametersToDefaultAsync(CancellationToken ct, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<string> OnStatus, Action<bool, string> OnComplete)
        {
            // OnStatus is passed through, so progress messages come from the shared routine.
            return SettingsManager_IS1001.DoStartResettingParametersToDefault(ct, "IS1001-MUX reader", OnSendString, OnActiveChanged, OnStatus, OnComplete);
        }

        public static DeviceManager_DataReceivedEventHandler StartErasingEntireMemoryAsync(CancellationToken ct, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<bool, string> OnComplete)
        {
            // "MEE\r" is the erase command, and "memory" is the word the shared routine uses to
            // describe what it erases.
            return SettingsManager_IS1001.DoStartErasing(ct, "IS1001-MUX reader", "MEE\r", "memory", OnSendString, OnActiveChanged, OnComplete);
        }

        /// <summary>
        /// Downloads the tags in framed batches of BlockSize records from the bank position
        /// AStartBankPositionCode on.
        /// </summary>
        public static tCombinedDataReceivedEvent StartDownloadingTagsAsync(CancellationToken ct, ushort BlockSize, int AStartBankPositionCode, Action<byte> OnSendByte, Action<bool, string> OnStatus, Action<List<tDecodedTag>> OnTagsReceived, Action<bool, string> OnComplete)
        {
            // BlockSize and the start position are passed through unchanged.
            return SettingsManager_IS1001.DoStartDownloadingTags(ct, "IS1001-MUX reader", BlockSize, AStartBankPositionCode, OnSendByte, OnStatus, OnTagsReceived, OnComplete);
        }

        /// <summary>
        /// Asks for the diagnostics report (A5 05 A4 70 0D) every update period and shows each
        /// report. A separator marks where the reports go on after a pause.
        /// </summary>
        public static tLiveDiagsCombinedEvent StartLiveDiagsAsync(CancellationToken ct, tLiveDiagsSettings ALiveDiagsSettings, Action<byte> OnSendByte, Action<tLiveDiagsStatus> OnStatus, Action<tLiveDiagsData> OnDiagsData, Action OnSeparator)
        {
            // The request frame is built from the shared IS1001 command. The parser is fixed at
            // six antennas, and null fills two callback slots this reader does not use.
            return SettingsManager_IS1001.DoStartLiveDiags(ct, ALiveDiagsSettings, SettingsManager_IS1001.CreateCommandFrame(SettingsManager_IS1001.CommandLiveDiags), OnSendByte,
                (ABuffer) => DoCreateLiveDiagsData(ABuffer, (ushort)TS19.TApplication.TApplicationCode.AC_IS1001_MUX, "IS1001-MUX", 6),
                null, OnSeparator, OnStatus, OnDiagsData, null);
        }

        /// <summary>
        /// Calls DoReadValue once for each value name, with indices 0, 1, 2 and so on. A single
        /// "Value" name gives one call with index 0, which the reader-group lambdas ignore.
        /// </summary>
        internal static tLiveDiagsDataParam DoCreateDiagsParam(string AParamName, bool ADrawChart, string AChartTitle, IEnumerable<string> AValueNames, Func<int, tValuesReportParam> DoReadValue)
        {
            tLiveDiagsDataParam AParam = new tLiveDiagsDataParam(AParamName, ADrawChart, AChartTitle);
            int i = 0;
            foreach (string AValueName in AValueNames)
            {
                tValuesReportParam AValue = DoReadValue(i++);
                // Both the numeric value and its text are copied into a new entry named after the
                // value.
                AParam.ParamValues.Add(new tLiveDiagsDataParamValue(AValueName) { ParamValue = AValue.ParamValue, ParamValueStr = AValue.ParamValueStr });
            }
            return AParam;
        }

        /// <summary>
        /// Turns a diagnostics report (113 bytes from 0x63, read by ValuesReportManager_IS1001MUX)
        /// into a "Reader" table and an "Antennas" table with a column for each of the first
        /// AAntennasCount antennas; the measured values are charted, one line per antenna. Null
        /// for any other frame. The IS1001 sends the same report for its one antenna.
        /// </summary>
        internal static tLiveDiagsData DoCreateLiveDiagsData(byte[] ABuffer, ushort AAppCode, string AReaderModel, int AAntennasCount)
        {
            // Any buffer that is null, not exactly 113 bytes long, or not starting with 0x63 gives
            // null, so a short frame is never read.
            if ((ABuffer == null) || (ABuffer.Length != 113) || (ABuffer[0] != 0x63)) return null;
            // The timestamp is taken when the frame is parsed, not from the frame itself.
            tLiveDiagsData AData = new tLiveDiagsData(AAppCode, AReaderModel, true, DateTime.Now);

            // The reader table has a single column, so each reader value takes one call to its
            // reader.
            string[] AValue = new string[] { "Value" };
            tLiveDiagsParamsGroup AReaderGroup = new tLiveDiagsParamsGroup("Reader", true, false);
            AReaderGroup.Params.Add(DoCreateDiagsParam("Reader ID", false, "", AValue, i => ValuesReportManager_IS1001MUX.ReaderID(ABuffer)));
            AReaderGroup.Params.Add(DoCreateDiagsParam("Operation Mode", false, "", AValue, i => ValuesReportManager_IS1001MUX.OperationMode(ABuffer)));
            AReaderGroup.Params.Add(DoCreateDiagsParam("Input Voltage", true, "V", AValue, i => ValuesReportManager_IS1001MUX.InputVoltage(ABuffer)));
            AReaderGroup.Params.Add(DoCreateDiagsParam("Memory Usage", false, "", AValue, i => ValuesReportManager_IS1001MUX.MemoryUsage(ABuffer)));
            AReaderGroup.Params.Add(DoCreateDiagsParam("Temperature", true, "\u00B0C", AValue, i => ValuesReportManager_IS1001MUX.Temperature(ABuffer)));
            // With one antenna, as the IS1001 calls it, there is no ASB temperature row.
            if (AAntennasCount > 1)
                AReaderGroup.Params.Add(DoCreateDiagsParam("ASB Temperature", true, "\u00B0C", AValue, i => ValuesReportManager_IS1001MUX.ASBTemperature(ABuffer)));
            AReaderGroup.Params.Add(DoCreateDiagsParam("FDX-B Detections", false, "", AValue, i => ValuesReportManager_IS1001MUX.FDXBDetections(ABuffer)));
            AReaderGroup.Params.Add(DoCreateDiagsParam("HDX Detections", false, "", AValue, i => ValuesReportManager_IS1001MUX.HDXDetections(ABuffer)));
            AReaderGroup.Params.Add(DoCreateDiagsParam("Detections Time Over", false, "", AValue, i => ValuesReportManager_IS1001MUX.DetectionsTimeOver(ABuffer)));
            AData.Groups.Add(AReaderGroup);

            // AAntennasCount sets both the column names and the indices: 6 gives "Antenna 1" to
            // "Antenna 6" with indices 0 to 5.
            string[] AAntennas = Enumerable.Range(1, AAntennasCount).Select(i => "Antenna " + i.ToString()).ToArray();
            tLiveDiagsParamsGroup AAntennasGroup = new tLiveDiagsParamsGroup("Antennas", true, true);
            // The in-sequence row, like the ASB temperature, is added only when there is more than
            // one antenna.
            if (AAntennasCount > 1)
                AAntennasGroup.Params.Add(DoCreateDiagsParam("In Sequence", false, "", AAntennas, i => ValuesReportManager_IS1001MUX.AntennaInSequence(ABuffer, i)));
            AAntennasGroup.Params.Add(DoCreateDiagsParam("Exciter Level", false, "", AAntennas, i => ValuesReportManager_IS1001MUX.AntennaVELevel(ABuffer, i)));
            AAntennasGroup.Params.Add(DoCreateDiagsParam("Tuning Status", false, "", AAntennas, i => ValuesReportManager_IS1001MUX.AntennaTuningStatus(ABuffer, i)));
            // Phase and relative phase share the chart title "Phase". Exciter voltage, antenna
            // current and signal level are the other charted rows, each with its own unit.
            AAntennasGroup.Params.Add(DoCreateDiagsParam("Phase", true, "Phase", AAntennas, i => ValuesReportManager_IS1001MUX.AntennaPhase(ABuffer, i)));
            AAntennasGroup.Params.Add(DoCreateDiagsParam("Target Phase", false, "", AAntennas, i => ValuesReportManager_IS1001MUX.AntennaTargetPhase(ABuffer, i)));
            AAntennasGroup.Params.Add(DoCreateDiagsParam("Relative Phase", true, "Phase", AAntennas, i => ValuesReportManager_IS1001MUX.AntennaRelativePhase(ABuffer, i)));
            AAntennasGroup.Params.Add(DoCreateDiagsParam("Tuning Capacitors", false, "", AAntennas, i => ValuesReportManager_IS1001MUX.AntennaCaps(ABuffer, i)));
            AAntennasGroup.Params.Add(DoCreateDiagsParam("Exciter Voltage", true, "V", AAntennas, i => ValuesReportManager_IS1001MUX.AntennaExciterVoltage(ABuffer, i)));
            AAntennasGroup.Params.Add(DoCreateDiagsParam("Antenna Current", true, "A", AAntennas, i => ValuesReportManager_IS1001MUX.AntennaAntennaCurrent(ABuffer, i)));
            AAntennasGroup.Params.Add(DoCreateDiagsParam("Signal Level", true, "%", AAntennas, i => ValuesReportManager_IS1001MUX.AntennaSignalLevelPercent(ABuffer, i)));
            AData.Groups.Add(AAntennasGroup);
            // The reader group is always first and the antennas group second.
            return AData;
        }
        #endregion
    }
}
