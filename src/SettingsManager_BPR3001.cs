/*
 * Each nested parameter class ties one reader setting to the label of its status-report line, its
 * range or choice list, and the command text that sets it. tSettings keeps one instance of each in
 * a field and in ParamsList, and StartReadingSettingsAsync fills a fresh tSettings from the
 * report. The date/time, reset, file-list and erase methods share one pattern: the returned
 * handler only queues received lines, and a separate task waits via DoWaitForQuietLine, sends
 * through OnSendString and polls the queue every 50 ms until a known reply or a timeout. Those
 * tasks always end with OnActiveChanged(false) and then OnComplete, and a cancel overrides any
 * result. The file list and SelectFileNumber work as a pair: list lines are kept whole and parsed
 * again by DoParseFileLine when the user picks one, giving the file number and name.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using static DeviceMan.MainForm;

namespace DeviceMan
{
    /// <summary>
    /// Reads and sets a BPR 3001 reader's settings. The reader answers "RFS" with its full status
    /// report, one "  Label: value" line per setting, and each setting is changed with its own
    /// short command ("RTF1", "RRFF" and the like, as the tag download sends them).
    /// </summary>
    public class SettingsManager_BPR3001
    {
        #region UI and code separator

        //
        // Reader
        //

        /// <summary>
        /// Operation Mode
        /// </summary>
        public class tOperationMode : SettingsManager_ChoiceParam
        {
            /// <summary>
            /// Title is the text shown to the user; the report line is matched through
            /// ParsingStrings instead, which keeps the two leading spaces of the reader's indented
            /// lines.
            /// </summary>
            public override string Title => "Operation Mode:";
            public override string[] Values => new string[] { "Trigger", "Continuous" };
            /// <summary>
            /// The value is the index into Values, truncated to an int and sent as decimal digits:
            /// "Continuous" is index 1, giving "ROM1\r".
            /// </summary>
            public override string Command(decimal AValue) => "ROM" + ((int)AValue).ToString() + "\r";
            /// <summary>
            /// The label must match the report text including its leading spaces and trailing
            /// colon.
            /// </summary>
            public override string[] ParsingStrings => new string[] { "  Operation Mode:" };
        }

        /// <summary>
        /// Reader ID, shown and sent as two hex digits: 31 gives "RID1F\r".
        /// </summary>
        public class tReaderID : SettingsManager_HexParam
        {
            public override string Title => "Reader ID:";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 255;
            public override decimal DefaultValue => 0;
            /// <summary>
            /// "X2" writes at least two upper-case hex digits, so 5 gives "RID05\r" and 255 gives
            /// "RIDFF\r"; within 0 to 255 the field is always exactly two digits.
            /// </summary>
            public override string Command(decimal AValue) => "RID" + ((int)AValue).ToString("X2") + "\r";
            public override string[] ParsingStrings => new string[] { "  Reader ID:" };
        }

        /// <summary>
        /// Time Zone, whole hours from UTC; -5 gives "RTZ-5\r".
        /// </summary>
        public class tTimeZone : SettingsManager_IntParam
        {
            public override string Title => "Time Zone:";
            public override decimal MinimumValue => -12;
            public override decimal MaximumValue => 14;
            public override decimal DefaultValue => 0;
            /// <summary>
            /// The int conversion keeps the sign, so the most westerly zone sends "RTZ-12\r"; a
            /// fractional value is truncated toward zero, 5.5 becoming "RTZ5\r".
            /// </summary>
            public override string Command(decimal AValue) => "RTZ" + ((int)AValue).ToString() + "\r";
            /// <summary>
            /// Passed as the unit words of this report line, in both the "Hrs" and "Hr" spellings.
            /// </summary>
            public override string[] ParsingUnits => new string[] { "Hrs", "Hr" };
            public override string[] ParsingStrings => new string[] { "  Time Zone:" };
        }

        /// <summary>
        /// Time Format. The tag download sends "RTF1" so that the records carry 24 hour times.
        /// </summary>
        public class tTimeFormat : SettingsManager_ChoiceParam
        {
            public override string Title => "Time Format:";
            public override string[] Values => new string[] { "12 Hour", "24 Hour" };
            /// <summary>
            /// Index 1 is "24 Hour", giving "RTF1\r"; index 0 sends "RTF0\r".
            /// </summary>
            public override string Command(decimal AValue) => "RTF" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "  Time Format:" };
        }

        /// <summary>
        /// Tag Display Format; 0 is HEX and 1 DEC, as tTagClass.TagDisplayFormat reads them.
        /// </summary>
        public class tTagDisplayFormat : SettingsManager_ChoiceParam
        {
            public override string Title => "Tag Display Format:";
            public override string[] Values => new string[] { "HEX", "DEC" };
            /// <summary>
            /// 0 sends "RTD0\r" for HEX and 1 sends "RTD1\r" for DEC.
            /// </summary>
            public override string Command(decimal AValue) => "RTD" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "  Tag Display Format:" };
        }

        /// <summary>
        /// Tag Record Format. The tag download sends "RRFF" for full records.
        /// </summary>
        public class tTagRecordFormat : SettingsManager_ChoiceParam
        {
            public override string Title => "Tag Record Format:";
            public override string[] Values => new string[] { "Full", "Short" };
            /// <summary>
            /// Only 0 selects Full; any other value sends the Short command.
            /// </summary>
            public override string Command(decimal AValue) { return (AValue == 0) ? "RRFF\r" : "RRFS\r"; }
            public override string[] ParsingStrings => new string[] { "  Tag Record Format:" };
        }

        /// <summary>
        /// Temperature Unit
        /// </summary>
        public class tTemperatureUnit : SettingsManager_ChoiceParam
        {
            public override string Title => "Temperature Unit:";
            public override string[] Values => new string[] { "Celsius", "Fahrenheit" };
            /// <summary>
            /// Like the record format, only 0 selects Celsius and sends "RTUC\r"; every other
            /// value, not just 1, sends "RTUF\r".
            /// </summary>
            public override string Command(decimal AValue) { return (AValue == 0) ? "RTUC\r" : "RTUF\r"; }
            public override string[] ParsingStrings => new string[] { "  Temperature Unit:" };
        }

        /// <summary>
        /// Beeper Volume, 0 is silent.
        /// </summary>
        public class tBeeperVolume : SettingsManager_IntParam
        {
            public override string Title => "Beeper Volume:";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 10;
            public override decimal DefaultValue => 5;
            /// <summary>
            /// The level goes out as plain decimal digits, so the command length varies: 5 gives
            /// "RBV5\r" and 10 gives "RBV10\r".
            /// </summary>
            public override string Command(decimal AValue) => "RBV" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "  Beeper Volume:" };
        }

        /// <summary>
        /// Display Brightness
        /// </summary>
        public class tDisplayBrightness : SettingsManager_IntParam
        {
            public override string Title => "Display Brightness:";
            /// <summary>
            /// The lowest brightness is 1, where the volume and the time settings start at 0.
            /// </summary>
            public override decimal MinimumValue => 1;
            public override decimal MaximumValue => 10;
            public override decimal DefaultValue => 5;
            public override string Command(decimal AValue) => "RDB" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "  Display Brightness:" };
        }

        /// <summary>
        /// Auto Dim Time in seconds, 0 never dims.
        /// </summary>
        public class tAutoDimTime : SettingsManager_IntParam
        {
            public override string Title => "Auto Dim Time (s):";
            public override decimal MinimumValue => 0;
            /// <summary>
            /// 600 s is ten minutes; the default 30 sends "RAD30\r".
            /// </summary>
            public override decimal MaximumValue => 600;
            public override decimal DefaultValue => 30;
            public override string Command(decimal AValue) => "RAD" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingUnits => new string[] { "Sec" };
            public override string[] ParsingStrings => new string[] { "  Auto Dim Time:" };
        }

        /// <summary>
        /// Auto Sleep Time in minutes, 0 never sleeps.
        /// </summary>
        public class tAutoSleepTime : SettingsManager_IntParam
        {
            public override string Title => "Auto Sleep Time (min):";
            public override decimal MinimumValue => 0;
            /// <summary>
            /// Up to one hour; the default 5 sends "RAS5\r".
            /// </summary>
            public override decimal MaximumValue => 60;
            public override decimal DefaultValue => 5;
            public override string Command(decimal AValue) => "RAS" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingUnits => new string[] { "Min" };
            public override string[] ParsingStrings => new string[] { "  Auto Sleep Time:" };
        }

        /// <summary>
        /// Auto Shutdown Time in minutes, 0 never shuts down.
        /// </summary>
        public class tAutoShutdownTime : SettingsManager_IntParam
        {
            public override string Title => "Auto Shutdown Time (min):";
            public override decimal MinimumValue => 0;
            /// <summary>
            /// 240 minutes is four hours; the default 30 sends "RAO30\r".
            /// </summary>
            public override decimal MaximumValue => 240;
            public override decimal DefaultValue => 30;
            public override string Command(decimal AValue) => "RAO" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingUnits => new string[] { "Min" };
            public override string[] ParsingStrings => new string[] { "  Auto Shutdown Time:" };
        }

        //
        // Alarms
        //

        /// <summary>
        /// Battery Voltage Low Alarm
        /// </summary>
        public class tBatteryVoltageLowAlarm : SettingsManager_IntParam
        {
            public override string Title => "Battery Voltage Low Alarm (mV):";
            /// <summary>
            /// Millivolts from 3000 to 4200, that is 3.0 V to 4.2 V; the default sends "ABV3400\r"
            /// with no decimal point or unit.
            /// </summary>
            public override decimal MinimumValue => 3000;
            public override decimal MaximumValue => 4200;
            public override decimal DefaultValue => 3400;
            public override string Command(decimal AValue) => "ABV" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingUnits => new string[] { "mV" };
            public override string[] ParsingStrings => new string[] { "  Battery Voltage Low Alarm:" };
        }

        /// <summary>
        /// Antenna Impedance Low Alarm
        /// </summary>
        public class tAntennaImpedanceLowAlarm : SettingsManager_IntParam
        {
            public override string Title => "Antenna Impedance Low Alarm (Ohm):";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 100;
            public override decimal DefaultValue => 10;
            /// <summary>
            /// Whole ohms only: 10 sends "AAI10\r".
            /// </summary>
            public override string Command(decimal AValue) => "AAI" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingUnits => new string[] { "Ohm" };
            public override string[] ParsingStrings => new string[] { "  Antenna Impedance Low Alarm:" };
        }

        /// <summary>
        /// Tuning Capacitance High Alarm, in tuning capacitor steps.
        /// </summary>
        public class tTuningCapacitanceHighAlarm : SettingsManager_IntParam
        {
            public override string Title => "Tuning Capacitance High Alarm:";
            public override decimal MinimumValue => 0;
            /// <summary>
            /// Shares the 0 to 99 range with the low alarm; the default 90 sends "ATH90\r" and the
            /// low alarm's default 10 sends "ATL10\r".
            /// </summary>
            public override decimal MaximumValue => 99;
            public override decimal DefaultValue => 90;
            public override string Command(decimal AValue) => "ATH" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "  Tuning Capacitance High Alarm:" };
        }

        /// <summary>
        /// Tuning Capacitance Low Alarm, in tuning capacitor steps.
        /// </summary>
        public class tTuningCapacitanceLowAlarm : SettingsManager_IntParam
        {
            public override string Title => "Tuning Capacitance Low Alarm:";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 99;
            public override decimal DefaultValue => 10;
            public override string Command(decimal AValue) => "ATL" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "  Tuning Capacitance Low Alarm:" };
        }

        /// <summary>
        /// FDX-B Noise High Alarm
        /// </summary>
        public class tFDXBNoiseHighAlarm : SettingsManager_IntParam
        {
            public override string Title => "FDX-B Noise High Alarm (mV):";
            public override decimal MinimumValue => 0;
            /// <summary>
            /// The three noise alarms share 0 to 5000 mV and a default of 500, sent as "AFN500\r"
            /// here.
            /// </summary>
            public override decimal MaximumValue => 5000;
            public override decimal DefaultValue => 500;
            public override string Command(decimal AValue) => "AFN" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingUnits => new string[] { "mV" };
            public override string[] ParsingStrings => new string[] { "  FDX-B Noise High Alarm:" };
        }

        /// <summary>
        /// HDX Noise High Alarm
        /// </summary>
        public class tHDXNoiseHighAlarm : SettingsManager_IntParam
        {
            public override string Title => "HDX Noise High Alarm (mV):";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 5000;
            public override decimal DefaultValue => 500;
            /// <summary>
            /// Same range and default as the FDX-B alarm; only the prefix differs, "AHN".
            /// </summary>
            public override string Command(decimal AValue) => "AHN" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingUnits => new string[] { "mV" };
            public override string[] ParsingStrings => new string[] { "  HDX Noise High Alarm:" };
        }

        /// <summary>
        /// Background Noise High Alarm
        /// </summary>
        public class tBackgroundNoiseHighAlarm : SettingsManager_IntParam
        {
            public override string Title => "Background Noise High Alarm (mV):";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 5000;
            public override decimal DefaultValue => 500;
            /// <summary>
            /// Same range and default as the other noise alarms, sent with the "ABN" prefix.
            /// </summary>
            public override string Command(decimal AValue) => "ABN" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingUnits => new string[] { "mV" };
            public override string[] ParsingStrings => new string[] { "  Background Noise High Alarm:" };
        }

        /// <summary>
        /// Alarms Unique Delay, the seconds before the same alarm is reported again.
        /// </summary>
        public class tAlarmsUniqueDelay : SettingsManager_IntParam
        {
            public override string Title => "Alarms Unique Delay (s):";
            public override decimal MinimumValue => 0;
            /// <summary>
            /// Up to 3600 s, one hour; 0 is allowed here while the tag Unique Delay starts at 1.
            /// </summary>
            public override decimal MaximumValue => 3600;
            public override decimal DefaultValue => 60;
            public override string Command(decimal AValue) => "AUD" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingUnits => new string[] { "Sec" };
            public override string[] ParsingStrings => new string[] { "  Alarms Unique Delay:" };
        }

        //
        // Antenna / Detection
        //

        /// <summary>
        /// Exciter Output Level in percent.
        /// </summary>
        public class tExciterOutputLevel : SettingsManager_IntParam
        {
            public override string Title => "Exciter Output Level (%):";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 100;
            /// <summary>
            /// The default is full output, sending "EOL100\r"; the "%" unit is listed for the
            /// report line, never sent.
            /// </summary>
            public override decimal DefaultValue => 100;
            public override string Command(decimal AValue) => "EOL" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingUnits => new string[] { "%" };
            public override string[] ParsingStrings => new string[] { "  Exciter Output Level:" };
        }

        /// <summary>
        /// Detection Mode
        /// </summary>
        public class tDetectionMode : SettingsManager_ChoiceParam
        {
            public override string Title => "Detection Mode:";
            public override string[] Values => new string[] { "Single Read", "Multiple Read" };
            /// <summary>
            /// "Multiple Read" is index 1 and sends "EDM1\r".
            /// </summary>
            public override string Command(decimal AValue) => "EDM" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "  Detection Mode:" };
        }

        /// <summary>
        /// Unique Mode
        /// </summary>
        public class tUniqueMode : SettingsManager_ChoiceParam
        {
            public override string Title => "Unique Mode:";
            /// <summary>
            /// Three choices, so the index runs 0 to 2: "Delayed" sends "EUM2\r".
            /// </summary>
            public override string[] Values => new string[] { "Disabled", "Enabled", "Delayed" };
            public override string Command(decimal AValue) => "EUM" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "  Unique Mode:" };
        }

        /// <summary>
        /// Unique Delay, the seconds before the same tag is reported again.
        /// </summary>
        public class tUniqueDelay : SettingsManager_IntParam
        {
            public override string Title => "Unique Delay (s):";
            /// <summary>
            /// Starts at 1 s; 255 sends "EUD255\r".
            /// </summary>
            public override decimal MinimumValue => 1;
            public override decimal MaximumValue => 255;
            public override decimal DefaultValue => 10;
            public override string Command(decimal AValue) => "EUD" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingUnits => new string[] { "Sec" };
            public override string[] ParsingStrings => new string[] { "  Unique Delay:" };
        }

        /// <summary>
        /// Geotagging
        /// </summary>
        public class tGeotagging : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Geotagging:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            /// <summary>
            /// Toggle settings take a bool rather than a decimal: true sends "EGT1\r" and false
            /// "EGT0\r".
            /// </summary>
            public override string Command(bool AValue) => "EGT" + (AValue ? "1" : "0") + "\r";
            public override string[] ParsingStrings => new string[] { "  Geotagging:" };
        }

        /// <summary>
        /// HDX Tag Detection
        /// </summary>
        public class tHDXTagDetection : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "HDX Tag Detection:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            /// <summary>
            /// true sends "EHD1\r", false "EHD0\r".
            /// </summary>
            public override string Command(bool AValue) => "EHD" + (AValue ? "1" : "0") + "\r";
            public override string[] ParsingStrings => new string[] { "  HDX Tag Detection:" };
        }

        /// <summary>
        /// Fastag Detection
        /// </summary>
        public class tFastagDetection : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Fastag Detection:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            /// <summary>
            /// true sends "EFD1\r", false "EFD0\r".
            /// </summary>
            public override string Command(bool AValue) => "EFD" + (AValue ? "1" : "0") + "\r";
            public override string[] ParsingStrings => new string[] { "  Fastag Detection:" };
        }

        /// <summary>
        /// BioTherm Tag Temperature Detection
        /// </summary>
        public class tBioThermTagTemperatureDetection : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "BioTherm Tag Temperature Detection:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            /// <summary>
            /// true sends "EBT1\r", false "EBT0\r".
            /// </summary>
            public override string Command(bool AValue) => "EBT" + (AValue ? "1" : "0") + "\r";
            public override string[] ParsingStrings => new string[] { "  BioTherm Tag Temperature Detection:" };
        }

        //
        // Communication
        //

        /// <summary>
        /// Tags Communication
        /// </summary>
        public class tTagsCommunication : SettingsManager_ToggleSwitchParam
        {
            /// <summary>
            /// The shown title "Send Tags:" differs from the report label "  Tags Communication:",
            /// so the report line cannot be found by the title text.
            /// </summary>
            public override string Title => "Send Tags:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string Command(bool AValue) => "CTG" + (AValue ? "1" : "0") + "\r";
            public override string[] ParsingStrings => new string[] { "  Tags Communication:" };
        }

        /// <summary>
        /// Alarms Communication
        /// </summary>
        public class tAlarmsCommunication : SettingsManager_ToggleSwitchParam
        {
            /// <summary>
            /// As with the tags setting, the shown title and the report label differ.
            /// </summary>
            public override string Title => "Send Alarms:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string Command(bool AValue) => "CAM" + (AValue ? "1" : "0") + "\r";
            public override string[] ParsingStrings => new string[] { "  Alarms Communication:" };
        }

        /// <summary>
        /// Messages Communication
        /// </summary>
        public class tMessagesCommunication : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Send Messages:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string Command(bool AValue) => "CMS" + (AValue ? "1" : "0") + "\r";
            public override string[] ParsingStrings => new string[] { "  Messages Communication:" };
        }

        /// <summary>
        /// Bluetooth Communication
        /// </summary>
        public class tBluetoothCommunication : SettingsManager_ToggleSwitchParam
        {
            /// <summary>
            /// The shown title is shorter than the report label "  Bluetooth Communication:", which
            /// is what matching uses.
            /// </summary>
            public override string Title => "Bluetooth:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string Command(bool AValue) => "CBT" + (AValue ? "1" : "0") + "\r";
            public override string[] ParsingStrings => new string[] { "  Bluetooth Communication:" };
        }

        //
        // Memory
        //

        /// <summary>
        /// Present File Number, the memory file new tags are stored in.
        /// </summary>
        public class tPresentFileNumber : SettingsManager_IntParam
        {
            public override string Title => "Present File Number:";
            /// <summary>
            /// File numbers run 1 to 255; SelectFileNumber preselects the listed file whose number
            /// equals this parsed value.
            /// </summary>
            public override decimal MinimumValue => 1;
            public override decimal MaximumValue => 255;
            public override decimal DefaultValue => 1;
            public override string Command(decimal AValue) => "MPF" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "  Present File Number:" };
        }

        /// <summary>
        /// Store Tags To Memory
        /// </summary>
        public class tStoreTagsToMemory : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Store Tags To Memory:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            /// <summary>
            /// true sends "MST1\r", false "MST0\r".
            /// </summary>
            public override string Command(bool AValue) => "MST" + (AValue ? "1" : "0") + "\r";
            public override string[] ParsingStrings => new string[] { "  Store Tags To Memory:" };
        }

        /// <summary>
        /// Store VTT To Memory
        /// </summary>
        public class tStoreVTTToMemory : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Store VTT To Memory:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            /// <summary>
            /// true sends "MSV1\r", false "MSV0\r".
            /// </summary>
            public override string Command(bool AValue) => "MSV" + (AValue ? "1" : "0") + "\r";
            public override string[] ParsingStrings => new string[] { "  Store VTT To Memory:" };
        }

        /// <summary>
        /// Holds every setting both as a typed public field, so callers read for example
        /// Settings.ReaderID directly, and in ParamsList, which the base class receives as one
        /// list.
        /// </summary>
        public class tSettings : SettingsManager_BaseSettings
        {
            // params
            public tOperationMode OperationMode = new tOperationMode();
            public tReaderID ReaderID = new tReaderID();
            public tTimeZone TimeZone = new tTimeZone();
            public tTimeFormat TimeFormat = new tTimeFormat();
            public tTagDisplayFormat TagDisplayFormat = new tTagDisplayFormat();
            public tTagRecordFormat TagRecordFormat = new tTagRecordFormat();
            public tTemperatureUnit TemperatureUnit = new tTemperatureUnit();
            public tBeeperVolume BeeperVolume = new tBeeperVolume();
            public tDisplayBrightness DisplayBrightness = new tDisplayBrightness();
            public tAutoDimTime AutoDimTime = new tAutoDimTime();
            public tAutoSleepTime AutoSleepTime = new tAutoSleepTime();
            public tAutoShutdownTime AutoShutdownTime = new tAutoShutdownTime();
            public tBatteryVoltageLowAlarm BatteryVoltageLowAlarm = new tBatteryVoltageLowAlarm();
            public tAntennaImpedanceLowAlarm AntennaImpedanceLowAlarm = new tAntennaImpedanceLowAlarm();
            public tTuningCapacitanceHighAlarm TuningCapacitanceHighAlarm = new tTuningCapacitanceHighAlarm();
            public tTuningCapacitanceLowAlarm TuningCapacitanceLowAlarm = new tTuningCapacitanceLowAlarm();
            public tFDXBNoiseHighAlarm FDXBNoiseHighAlarm = new tFDXBNoiseHighAlarm();
            public tHDXNoiseHighAlarm HDXNoiseHighAlarm = new tHDXNoiseHighAlarm();
            public tBackgroundNoiseHighAlarm BackgroundNoiseHighAlarm = new tBackgroundNoiseHighAlarm();
            public tAlarmsUniqueDelay AlarmsUniqueDelay = new tAlarmsUniqueDelay();
            public tExciterOutputLevel ExciterOutputLevel = new tExciterOutputLevel();
            public tDetectionMode DetectionMode = new tDetectionMode();
            public tUniqueMode UniqueMode = new tUniqueMode();
            public tUniqueDelay UniqueDelay = new tUniqueDelay();
            public tGeotagging Geotagging = new tGeotagging();
            public tHDXTagDetection HDXTagDetection = new tHDXTagDetection();
            public tFastagDetection FastagDetection = new tFastagDetection();
            public tBioThermTagTemperatureDetection BioThermTagTemperatureDetection = new tBioThermTagTemperatureDetection();
            public tTagsCommunication TagsCommunication = new tTagsCommunication();
            public tAlarmsCommunication AlarmsCommunication = new tAlarmsCommunication();
            public tMessagesCommunication MessagesCommunication = new tMessagesCommunication();
            public tBluetoothCommunication BluetoothCommunication = new tBluetoothCommunication();
            public tPresentFileNumber PresentFileNumber = new tPresentFileNumber();
            public tStoreTagsToMemory StoreTagsToMemory = new tStoreTagsToMemory();
            public tStoreVTTToMemory StoreVTTToMemory = new tStoreVTTToMemory();

            /// <summary>
            /// The device name passed here is the same text the read and command methods put in
            /// their messages.
            /// </summary>
            public tSettings() : base("BPR 3001 reader", true)
            {
                // The list holds the field instances themselves, not copies, so a value parsed
                // through the list is read back through the field; a new setting needs both a
                // field and an entry here, and the list keeps the section order of the classes
                // above.
                ParamsList = new List<SettingsManager_BaseParam>() {
                    // params
                    OperationMode, ReaderID, TimeZone, TimeFormat, TagDisplayFormat, TagRecordFormat, TemperatureUnit,
                    BeeperVolume, DisplayBrightness, AutoDimTime, AutoSleepTime, AutoShutdownTime,
                    BatteryVoltageLowAlarm, AntennaImpedanceLowAlarm, TuningCapacitanceHighAlarm, TuningCapacitanceLowAlarm,
                    FDXBNoiseHighAlarm, HDXNoiseHighAlarm, BackgroundNoiseHighAlarm, AlarmsUniqueDelay,
                    ExciterOutputLevel, DetectionMode, UniqueMode, UniqueDelay, Geotagging, HDXTagDetection, FastagDetection, BioThermTagTemperatureDetection,
                    TagsCommunication, AlarmsCommunication, MessagesCommunication, BluetoothCommunication,
                    PresentFileNumber, StoreTagsToMemory, StoreVTTToMemory };
            }

            /// <summary>
            /// Field initializers run before the constructor body, so this exists even though it is
            /// declared after the constructor; it is filled from the same report lines as the
            /// settings.
            /// </summary>
            public tBPR3001ReaderInformation ReaderInformation = new tBPR3001ReaderInformation();
        }

        /// <summary>
        /// Reads the full status report up to "INF: End Of Full Status Report". The returned
        /// handlers must be attached to the port's receive events. OnComplete always runs once,
        /// even on a cancel or an exception; it reports success only when the reader ended its
        /// full status report.
        /// </summary>
        public static tCombinedDataReceivedEvent StartReadingSettingsAsync(CancellationToken ct, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<bool, tSettings> OnComplete)
        {
            // A fresh object per read, so no value from an earlier read carries over; both lambdas
            // below capture it and it is the object handed to OnComplete.
            tSettings ASettings = new tSettings();
            // Set before any line arrives, whatever the outcome of the read.
            ASettings.SettingsChecked = true;
            // A report that does not end within 10 s leaves the read unsuccessful, with whatever
            // lines arrived parsed.
            return SettingsManager_IS1001.DoStartReadingFullStatusReport(ct, "BPR 3001 reader", "INF: End Of Full Status Report", 10000, false, OnSendString, OnActiveChanged, (RecString) =>
            {
                // The version and date/time lines go to the reader information; the "Time
                // Format" line is read by both.
                ASettings.ReaderInformation.ParseLine(RecString);
                ASettings.ParseValue(RecString);
            }, (IsSuccess, AErrorMessage) =>
            {
                // A message from the shared reading helper takes precedence; the reader-specific
                // message below is set only when the helper gave none.
                if (AErrorMessage != null) ASettings.ErrorMessage = AErrorMessage;
                // A reader that answered but stopped before the end is told apart from one that
                // never answered, which the derived message reports.
                else if (!IsSuccess && ASettings.AnyDetected) ASettings.ErrorMessage = "BPR 3001 reader did not complete its full status report.";
                // The settings are passed even on failure and hold whatever values were parsed
                // from the lines that did arrive.
                OnComplete?.Invoke(IsSuccess, ASettings);
            });
        }

        /// <summary>
        /// Sends "SDT" with the date and time ("SDT2024-03-05,14:05:09\r"), then asks "RDT" and
        /// succeeds when the reader's reported clock is within a minute of the time sent, the same
        /// tolerance the settings read uses to call the clock correct.
        /// </summary>
        public static DeviceManager_DataReceivedEventHandler StartSettingDateTimeAsync(CancellationToken ct, DateTime ADateTime, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<bool, string> OnComplete)
        {
            // Lines are added on the port's receive side and taken off on the task, so a
            // concurrent queue lets both run without a lock.
            ConcurrentQueue<string> RecQueue = new ConcurrentQueue<string>();
            // Returned to the caller to attach to the port's receive events; until it is attached
            // no reply reaches the task and the waits below run out.
            DeviceManager_DataReceivedEventHandler ARecLine = (AString) => RecQueue.Enqueue(AString);
            // The method returns at once; the exchange runs on its own task and reports only
            // through the callbacks.
            Task.Factory.StartNew(() =>
            {
                bool IsSuccess = false;
                // Stays the result unless a readable clock reply arrives, so a timeout reports the
                // reader as not responding.
                string AMessage = "BPR 3001 reader not responding.";
                try
                {
                    OnActiveChanged?.Invoke(true);
                    // A false result returns from inside try, which still runs finally, so
                    // OnComplete reports "not responding" or a cancel.
                    if (!SettingsManager_IS1001.DoWaitForQuietLine(ct, RecQueue)) return;

                    // Taken before the set is sent, so the 3 s reply window and the expected clock
                    // below both include the 200 ms pause.
                    DateTime Started = DateTime.Now;
                    // Invariant culture keeps the digits and separators as written, a time of
                    // 14:05:09 being sent as ",14:05:09\r" after the date, whatever the PC's
                    // regional settings.
                    OnSendString?.Invoke("SDT" + ADateTime.ToString("yyyy-MM-dd,HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "\r");
                    // Pauses 200 ms between the set and the read-back, so "RDT" goes out only
                    // after "SDT" has had that long to be handled.
                    Thread.Sleep(200);
                    OnSendString?.Invoke("RDT\r");

                    tBPR3001ReaderInformation AInformation = new tBPR3001ReaderInformation();
                    // The window is 3 s from Started, not from the last line, so unrelated lines
                    // arriving first do not extend it.
                    while ((!ct.IsCancellationRequested) && (Started.AddMilliseconds(3000) > DateTime.Now))
                    {
                        if (RecQueue.TryDequeue(out string RecString))
                        {
                            AInformation.ParseLine(RecString);
                            // A PresentDateTime other than DateTime.MinValue is taken as the clock
                            // reply having been parsed; lines that do not set it are simply
                            // skipped.
                            if (AInformation.PresentDateTime != DateTime.MinValue)
                            {
                                // The reader clock has moved on by the time taken since the set.
                                DateTime AExpected = ADateTime + (DateTime.Now - Started);
                                // Example: set 14:05:09 and the reply parsed 0.8 s after Started,
                                // so AExpected is 14:05:09.8 and any reported time from 14:04:09.8
                                // to 14:06:09.8 passes, both bounds inclusive.
                                IsSuccess = (AInformation.PresentDateTime >= AExpected.AddMinutes(-1.0)) && (AInformation.PresentDateTime <= AExpected.AddMinutes(1.0));
                                // The failure message carries the reported time, so the user sees
                                // how far the clock is off.
                                AMessage = IsSuccess ? "BPR 3001 reader date/time set." : "BPR 3001 reader date/time was not set; the reader reports " + AInformation.PresentDateTime.ToString("yyyy-MM-dd HH:mm:ss") + ".";
                                break;
                            }
                        }
                        else Thread.Sleep(50);
                    }
                }
                catch (Exception E) { IsSuccess = false; AMessage = "Exception while setting BPR 3001 reader date/time:\r\n" + E.Message; }
                finally
                {
                    // Checked last, so a cancel overrides success, failure and exception alike and
                    // the caller gets "Operation canceled.".
                    if (ct.IsCancellationRequested) { IsSuccess = false; AMessage = "Operation canceled."; }
                    // OnActiveChanged(false) comes before OnComplete, so the caller sees the
                    // exchange inactive before it handles the result.
                    OnActiveChanged?.Invoke(false);
                    OnComplete?.Invoke(IsSuccess, AMessage);
                }
            });
            // The caller attaches this handler; the task above already runs and first waits for a
            // quiet line.
            return ARecLine;
        }

        /// <summary>
        /// Sends "FDP" and succeeds on the reader's "Factory Default Parameters Restored" line.
        /// </summary>
        public static DeviceManager_DataReceivedEventHandler StartResettingParametersToDefaultAsync(CancellationToken ct, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<string> OnStatusChanged, Action<bool, string> OnComplete)
        {
            ConcurrentQueue<string> RecQueue = new ConcurrentQueue<string>();
            DeviceManager_DataReceivedEventHandler ARecLine = (AString) => RecQueue.Enqueue(AString);
            Task.Factory.StartNew(() =>
            {
                bool IsSuccess = false;
                string AMessage = "BPR 3001 reader not responding.";
                try
                {
                    OnActiveChanged?.Invoke(true);
                    if (!SettingsManager_IS1001.DoWaitForQuietLine(ct, RecQueue)) return;

                    // The 5 s window runs from the send and is not restarted by other lines.
                    DateTime Started = DateTime.Now;
                    OnSendString?.Invoke("FDP\r");
                    // Reported once after the send; no further status is given until OnComplete.
                    OnStatusChanged?.Invoke("Waiting for BPR 3001 reader to restore its default parameters...");

                    while ((!ct.IsCancellationRequested) && (Started.AddMilliseconds(5000) > DateTime.Now))
                    {
                        if (RecQueue.TryDequeue(out string RecString))
                        {
                            // Lower-cased before matching, so the reply matches in any letter
                            // case, and only this part of its text is required.
                            if (RecString.ToLower().Contains("default parameters restored"))
                            {
                                IsSuccess = true;
                                AMessage = "BPR 3001 reader parameters reset to factory defaults.";
                                break;
                            }
                        }
                        else Thread.Sleep(50);
                    }
                }
                catch (Exception E) { IsSuccess = false; AMessage = "Exception while resetting BPR 3001 reader parameters:\r\n" + E.Message; }
                finally
                {
                    // As in the other methods, a cancel overrides the result even after the reply
                    // was seen.
                    if (ct.IsCancellationRequested) { IsSuccess = false; AMessage = "Operation canceled."; }
                    OnActiveChanged?.Invoke(false);
                    OnComplete?.Invoke(IsSuccess, AMessage);
                }
            });
            return ARecLine;
        }

        /// <summary>
        /// Reads one line of the "MFL" files list, for example "  3: 20240305.tag", into its file
        /// number and name.
        /// </summary>
        private static bool DoParseFileLine(string AString, out int AFileNumber, out string AFileName)
        {
            // Trimming first drops the leading spaces of a list line so the number is at the
            // start: "  3: A.tag" becomes "3: A.tag".
            string ALine = AString.Trim();
            // Takes the leading digits only; a line without them gives an empty string, which
            // makes TryParse fail below.
            string ANumberStr = new string(ALine.TakeWhile(x => char.IsDigit(x)).ToArray());
            // The rest after the digits, with colons, spaces and tabs before the name removed: ":
            // A.tag" gives "A.tag". The digits came from this same string, so the Substring start
            // is always in range.
            AFileName = ALine.Substring(ANumberStr.Length).TrimStart(':', ' ', '\t');
            // Both parts are required; a number too large for an int also fails TryParse, which
            // leaves AFileNumber at 0.
            return int.TryParse(ANumberStr, out AFileNumber) && (AFileName.Length > 0);
        }

        /// <summary>
        /// Sends "MFL" and gathers the file lines (those naming a ".tag" file) until the reader's
        /// "Total Files:" line. An empty memory is reported as a failure, since there is nothing
        /// to select.
        /// </summary>
        public static DeviceManager_DataReceivedEventHandler StartReadingFilesListAsync(CancellationToken ct, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<bool, string, List<string>> OnComplete)
        {
            ConcurrentQueue<string> RecQueue = new ConcurrentQueue<string>();
            DeviceManager_DataReceivedEventHandler ARecLine = (AString) => RecQueue.Enqueue(AString);
            Task.Factory.StartNew(() =>
            {
                bool IsSuccess = false;
                string AMessage = "BPR 3001 reader not responding.";
                // Created outside try so OnComplete always receives a list, empty or partly
                // filled, even after a timeout or exception.
                List<string> AFilesList = new List<string>();
                try
                {
                    OnActiveChanged?.Invoke(true);
                    if (!SettingsManager_IS1001.DoWaitForQuietLine(ct, RecQueue)) return;

                    // Reset on every line below, so 3 s is the longest silence allowed, not the
                    // total time.
                    DateTime LastReceived = DateTime.Now;
                    OnSendString?.Invoke("MFL\r");

                    // The list may be long, so the wait restarts with every line received.
                    while ((!ct.IsCancellationRequested) && (LastReceived.AddMilliseconds(3000) > DateTime.Now))
                    {
                        if (RecQueue.TryDequeue(out string RecString))
                        {
                            LastReceived = DateTime.Now;
                            // Tested before the file test, so the count line ends the list and is
                            // never added to it.
                            if (RecString.Trim().StartsWith("Total Files:"))
                            {
                                // On success the message is emptied, since the list itself is the
                                // result.
                                IsSuccess = (AFilesList.Count > 0);
                                AMessage = IsSuccess ? string.Empty : "BPR 3001 reader memory holds no files.";
                                break;
                            }
                            // The ".tag" test ignores letter case and the line must also parse as
                            // a number and a name; the whole trimmed line is kept so the dialog
                            // can show it and parse it again.
                            if (RecString.ToLower().Contains(".tag") && DoParseFileLine(RecString, out _, out _))
                                AFilesList.Add(RecString.Trim());
                        }
                        else Thread.Sleep(50);
                    }
                }
                catch (Exception E) { IsSuccess = false; AMessage = "Exception while reading BPR 3001 reader files list:\r\n" + E.Message; }
                finally
                {
                    if (ct.IsCancellationRequested) { IsSuccess = false; AMessage = "Operation canceled."; }
                    OnActiveChanged?.Invoke(false);
                    // If the count line never comes, the lines gathered so far are still passed,
                    // with IsSuccess false.
                    OnComplete?.Invoke(IsSuccess, AMessage, AFilesList);
                }
            });
            return ARecLine;
        }

        /// <summary>
        /// Sends "MEE", answers the reader's "Erase these files?" with "y" and succeeds on
        /// "Entire Memory erased". Erasing takes a while, so the wait restarts with every line.
        /// </summary>
        public static DeviceManager_DataReceivedEventHandler StartErasingEntireMemoryAsync(CancellationToken ct, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<bool, string> OnComplete)
        {
            ConcurrentQueue<string> RecQueue = new ConcurrentQueue<string>();
            DeviceManager_DataReceivedEventHandler ARecLine = (AString) => RecQueue.Enqueue(AString);
            Task.Factory.StartNew(() =>
            {
                bool IsSuccess = false;
                string AMessage = "BPR 3001 reader not responding.";
                try
                {
                    OnActiveChanged?.Invoke(true);
                    if (!SettingsManager_IS1001.DoWaitForQuietLine(ct, RecQueue)) return;

                    // Restarted by every line, including the prompt, so the limit is 20 s of
                    // silence after the last one.
                    DateTime LastReceived = DateTime.Now;
                    OnSendString?.Invoke("MEE\r");

                    // 20 s, as the erase timer of the Tag Memory Manager allows.
                    while ((!ct.IsCancellationRequested) && (LastReceived.AddMilliseconds(20000) > DateTime.Now))
                    {
                        if (RecQueue.TryDequeue(out string RecString))
                        {
                            LastReceived = DateTime.Now;
                            // Tested before the success text, so a line holding both is only
                            // answered as a prompt.
                            if (RecString.Contains("Erase these files?"))
                            {
                                // Sent as a single "y" with no carriage return, unlike the command
                                // strings.
                                OnSendString?.Invoke("y");
                            }
                            else if (RecString.Contains("Entire Memory erased"))
                            {
                                // Success needs the reader's own report; a timeout after the
                                // prompt leaves the "not responding" message.
                                IsSuccess = true;
                                AMessage = "BPR 3001 reader memory erased.";
                                break;
                            }
                        }
                        else Thread.Sleep(50);
                    }
                }
                catch (Exception E) { IsSuccess = false; AMessage = "Exception while erasing BPR 3001 reader memory:\r\n" + E.Message; }
                finally
                {
                    // A cancel during the erase reports "Operation canceled." even if the reader
                    // goes on erasing.
                    if (ct.IsCancellationRequested) { IsSuccess = false; AMessage = "Operation canceled."; }
                    OnActiveChanged?.Invoke(false);
                    OnComplete?.Invoke(IsSuccess, AMessage);
                }
            });
            return ARecLine;
        }

        /// <summary>
        /// Lets the user pick one file of the list read by StartReadingFilesListAsync. The present
        /// file is selected first when the reader reported it. False when cancelled.
        /// </summary>
        public static bool SelectFileNumber(string ATitle, string AButtonText, List<string> AFilesList, Image AButtonImage, tPresentFileNumber APresentFileNumber, out string ResultDesc, out int ResultValue)
        {
            // Set first because out parameters must be assigned on every path, including a cancel.
            ResultDesc = string.Empty;
            ResultValue = 0;

            // The using block disposes the form and the controls added to it once the dialog has
            // closed.
            using (Form AForm = new Form()
            {
                Text = ATitle,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                StartPosition = FormStartPosition.CenterParent,
                MinimizeBox = false,
                MaximizeBox = false,
                ShowInTaskbar = false,
                ClientSize = new Size(320, 260),
            })
            {
                // IntegralHeight false lets the list fill its docked space exactly instead of
                // shrinking to whole rows.
                ListBox AListBox = new ListBox() { Dock = DockStyle.Fill, IntegralHeight = false, TabIndex = 0 };
                Panel AButtonsPanel = new Panel() { Dock = DockStyle.Bottom, Height = 40, Padding = new Padding(6) };
                Button AOkButton = new Button()
                {
                    Text = AButtonText,
                    Image = AButtonImage,
                    TextImageRelation = TextImageRelation.ImageBeforeText,
                    DialogResult = DialogResult.OK,
                    Dock = DockStyle.Right,
                    Width = 120,
                    TabIndex = 1,
                };
                Button ACancelButton = new Button() { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right, Width = 90, TabIndex = 2 };
                // Both buttons dock right and the one added later is laid out first, so Cancel
                // sits at the far right with the OK button to its left.
                AButtonsPanel.Controls.Add(AOkButton);
                AButtonsPanel.Controls.Add(ACancelButton);
                // The Fill list box is added before the bottom panel: docking lays out from the
                // last added control back, so the panel takes its 40 px strip first and the list
                // gets the rest.
                AForm.Controls.Add(AListBox);
                AForm.Controls.Add(AButtonsPanel);
                // Enter confirms and Esc cancels through these two buttons.
                AForm.AcceptButton = AOkButton;
                AForm.CancelButton = ACancelButton;

                foreach (string AFile in AFilesList)
                {
                    AListBox.Items.Add(AFile);
                    // The present file number is used only when it was parsed; a file with that
                    // number is selected, and if several match the last one stays selected.
                    if ((APresentFileNumber != null) && APresentFileNumber.ParamValid && DoParseFileLine(AFile, out int AFileNumber, out _) && (AFileNumber == (int)APresentFileNumber.ParamValue))
                        AListBox.SelectedIndex = AListBox.Items.Count - 1;
                }
                // With no match the first file is selected, so OK has a choice whenever the list
                // is not empty.
                if ((AListBox.SelectedIndex < 0) && (AListBox.Items.Count > 0)) AListBox.SelectedIndex = 0;
                // Setting DialogResult on a modal form closes it, so a double-click on an item
                // acts as OK.
                AListBox.DoubleClick += (sender, e) => { if (AListBox.SelectedIndex >= 0) AForm.DialogResult = DialogResult.OK; };

                // With an empty list nothing is selected and false is returned even on OK;
                // otherwise the chosen line is parsed again, "3: A.tag" giving ResultValue 3 and
                // ResultDesc "A.tag".
                if ((AForm.ShowDialog() == DialogResult.OK) && (AListBox.SelectedItem is string ASelected))
                    return DoParseFileLine(ASelected, out ResultValue, out ResultDesc);
            }
            // Reached on cancel, on closing the window, or on OK with nothing selected.
            return false;
        }
        #endregion
    }
}
