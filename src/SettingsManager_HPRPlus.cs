/*
 * Keeps a reader's numbered settings and reads or erases them over a line-based text link. Each
 * nested parameter class pairs a label, a range or a list of choices, the command that writes the
 * value ("s N value\r") and the prefix of the reply line that reports it. tSettings holds one
 * instance of each parameter, hands every received line to them, and turns what was detected into
 * an error message. The two static starters each run a loop on a background task and return a
 * handler that only queues incoming strings. The caller must attach that handler to the receive
 * event, or the loop never sees a reply.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static DeviceMan.MainForm;

namespace DeviceMan
{
    /// <summary>
    /// Reads and sets an HPR Plus reader's settings. Every setting has a number: "s 7 1\r" sets
    /// setting 7 to 1, and the reader answers "sla\r" (settings list all) with one line per
    /// setting in that same form, "s 7 1". The firmware and hardware version reports ("rfv\r",
    /// "rhv\r") give the reader information.
    /// </summary>
    public class SettingsManager_HPRPlus
    {
        #region UI and code separator

        /// <summary>
        /// Reader ID
        /// </summary>
        public class tReaderID : SettingsManager_IntParam
        {
            public override string Title => "Reader ID:";
            /// <summary>
            /// Command does no range check of its own, and the cast truncates toward zero, so 12.7
            /// is sent as "s 1 12\r".
            /// </summary>
            public override decimal MinimumValue => 1;
            public override decimal MaximumValue => 255;
            public override decimal DefaultValue => 1;
            public override string Command(decimal AValue) => "s 1 " + ((int)AValue).ToString() + "\r";
            /// <summary>
            /// Ending in a space, "s 1 " is not a prefix of the lines for settings 10 to 19, such
            /// as "s 12 30", while "s 1" would be.
            /// </summary>
            public override string[] ParsingStrings => new string[] { "s 1 " };
        }

        /// <summary>
        /// Time Zone, the hours from UTC
        /// </summary>
        public class tTimeZone : SettingsManager_IntParam
        {
            public override string Title => "Time Zone (UTC +/- Hours):";
            /// <summary>
            /// Unlike most settings here, the range goes below zero. A value of -5 is sent as "s 2
            /// -5\r".
            /// </summary>
            public override decimal MinimumValue => -12;
            public override decimal MaximumValue => 14;
            public override decimal DefaultValue => 0;
            public override string Command(decimal AValue) => "s 2 " + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "s 2 " };
        }

        /// <summary>
        /// Backlight Brightness
        /// </summary>
        public class tBacklightBrightness : SettingsManager_IntParam
        {
            public override string Title => "Backlight Brightness (%):";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 100;
            /// <summary>
            /// The default of 80 lies inside the 0 to 100 percent range declared above.
            /// </summary>
            public override decimal DefaultValue => 80;
            public override string Command(decimal AValue) => "s 3 " + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "s 3 " };
        }

        /// <summary>
        /// Beeper Volume
        /// </summary>
        public class tBeeperVolume : SettingsManager_IntParam
        {
            public override string Title => "Beeper Volume (%):";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 100;
            /// <summary>
            /// Same 0 to 100 percent scale as the backlight, with a lower default of 50.
            /// </summary>
            public override decimal DefaultValue => 50;
            public override string Command(decimal AValue) => "s 4 " + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "s 4 " };
        }

        /// <summary>
        /// Tag Display Format
        /// </summary>
        public class tTagDisplayFormat : SettingsManager_ChoiceParam
        {
            public override string Title => "Tag Display Format:";
            public override string[] Values => new string[] { "Decimal", "Hexadecimal" };
            /// <summary>
            /// For a choice, the value is the position of the entry in Values, so picking
            /// "Hexadecimal" (index 1) sends "s 5 1\r".
            /// </summary>
            public override string Command(decimal AValue) => "s 5 " + ((int)AValue).ToString() + "\r";
            /// <summary>
            /// These reply numbers line up with Values by position: "0" with "Decimal" and "1" with
            /// "Hexadecimal".
            /// </summary>
            public override string[] ParsingValues => new string[] { "0", "1" };
            public override string[] ParsingStrings => new string[] { "s 5 " };
        }

        /// <summary>
        /// Geotag, the GPS position stored with each tag
        /// </summary>
        public class tGeotag : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Geotag:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            /// <summary>
            /// A toggle takes a bool rather than a number, so true becomes "s 6 1\r" and false
            /// becomes "s 6 0\r".
            /// </summary>
            public override string Command(bool AValue) => "s 6 " + (AValue ? "1" : "0") + "\r";
            /// <summary>
            /// The whole reply is matched, so the digits of the setting number are not taken for
            /// the value.
            /// </summary>
            public override string[] ParsingValues => new string[] { "s 6 0", "s 6 1" };
            public override string[] ParsingStrings => new string[] { "s 6 " };
        }

        /// <summary>
        /// Date Format. The download sets it with "s 7 0" (MM/DD/YYYY), "s 7 1" (DD/MM/YYYY) or
        /// "s 7 2" (ISO), the order of tAppSettings.tDateFormat.
        /// </summary>
        public class tDateFormat : SettingsManager_ChoiceParam
        {
            public override string Title => "Date Format:";
            /// <summary>
            /// The labels come from tAppSettings.DateFormatStr rather than a local list, while the
            /// reply numbers below are fixed at three. The label at index i is sent as "s 7 i\r".
            /// </summary>
            public override string[] Values => tAppSettings.DateFormatStr;
            public override string Command(decimal AValue) => "s 7 " + ((int)AValue).ToString() + "\r";
            public override string[] ParsingValues => new string[] { "0", "1", "2" };
            public override string[] ParsingStrings => new string[] { "s 7 " };
        }

        /// <summary>
        /// Read Indicator
        /// </summary>
        public class tReadIndicator : SettingsManager_ChoiceParam
        {
            public override string Title => "Read Indicator:";
            /// <summary>
            /// The default of 3 is the last entry of Values, "Beep and Vibrate".
            /// </summary>
            public override decimal DefaultValue => 3;
            public override string[] Values => new string[] { "None", "Beep", "Vibrate", "Beep and Vibrate" };
            public override string Command(decimal AValue) => "s 8 " + ((int)AValue).ToString() + "\r";
            public override string[] ParsingValues => new string[] { "0", "1", "2", "3" };
            public override string[] ParsingStrings => new string[] { "s 8 " };
        }

        /// <summary>
        /// Alarm Indicator
        /// </summary>
        public class tAlarmIndicator : SettingsManager_ChoiceParam
        {
            public override string Title => "Alarm Indicator:";
            /// <summary>
            /// As with the read indicator, the default of 3 selects "Beep and Vibrate".
            /// </summary>
            public override decimal DefaultValue => 3;
            public override string[] Values => new string[] { "None", "Beep", "Vibrate", "Beep and Vibrate" };
            public override string Command(decimal AValue) => "s 9 " + ((int)AValue).ToString() + "\r";
            public override string[] ParsingValues => new string[] { "0", "1", "2", "3" };
            public override string[] ParsingStrings => new string[] { "s 9 " };
        }

        /// <summary>
        /// Auto Dim Time; 0 never dims.
        /// </summary>
        public class tAutoDimTime : SettingsManager_IntParam
        {
            public override string Title => "Auto Dim Time (sec):";
            public override decimal MinimumValue => 0;
            /// <summary>
            /// The upper limit of 600 seconds is ten minutes.
            /// </summary>
            public override decimal MaximumValue => 600;
            public override decimal DefaultValue => 30;
            public override string Command(decimal AValue) => "s 10 " + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "s 10 " };
        }

        /// <summary>
        /// Auto Sleep Time; 0 never sleeps.
        /// </summary>
        public class tAutoSleepTime : SettingsManager_IntParam
        {
            public override string Title => "Auto Sleep Time (min):";
            public override decimal MinimumValue => 0;
            /// <summary>
            /// This setting counts in minutes, not seconds like the dim time, so 60 here is one
            /// hour.
            /// </summary>
            public override decimal MaximumValue => 60;
            public override decimal DefaultValue => 5;
            public override string Command(decimal AValue) => "s 11 " + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "s 11 " };
        }

        /// <summary>
        /// Auto Shutdown Time; 0 never shuts down.
        /// </summary>
        public class tAutoShutdownTime : SettingsManager_IntParam
        {
            public override string Title => "Auto Shutdown Time (min):";
            public override decimal MinimumValue => 0;
            /// <summary>
            /// Counted in minutes, with a range of up to two hours and a default of 30.
            /// </summary>
            public override decimal MaximumValue => 120;
            public override decimal DefaultValue => 30;
            public override string Command(decimal AValue) => "s 12 " + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "s 12 " };
        }

        /// <summary>
        /// Power Save in Standby
        /// </summary>
        public class tPowerSaveInStandby : SettingsManager_ChoiceParam
        {
            public override string Title => "Power Save in Standby:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            /// <summary>
            /// Although it has two states like the toggle classes, this is a choice parameter, so
            /// its reply values are bare digits rather than whole reply lines.
            /// </summary>
            public override string Command(decimal AValue) => "s 13 " + ((int)AValue).ToString() + "\r";
            public override string[] ParsingValues => new string[] { "0", "1" };
            public override string[] ParsingStrings => new string[] { "s 13 " };
        }

        /// <summary>
        /// Read Mode
        /// </summary>
        public class tReadMode : SettingsManager_ChoiceParam
        {
            public override string Title => "Read Mode:";
            public override string[] Values => new string[] { "Single", "Continuous" };
            /// <summary>
            /// The setting numbers jump from 13 to 23 here. Only the number inside the command and
            /// the prefix below tie a class to its setting.
            /// </summary>
            public override string Command(decimal AValue) => "s 23 " + ((int)AValue).ToString() + "\r";
            public override string[] ParsingValues => new string[] { "0", "1" };
            public override string[] ParsingStrings => new string[] { "s 23 " };
        }

        /// <summary>
        /// Antenna Tuning; "s 24 auto" lets the reader tune itself.
        /// </summary>
        public class tTuning : SettingsManager_IntParam
        {
            public override string Title => "Tuning:";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 63;
            public override decimal DefaultValue => 32;
            /// <summary>
            /// Command only ever builds a number, for example 32 gives "s 24 32\r", so this class
            /// never sends the "auto" form.
            /// </summary>
            public override string Command(decimal AValue) => "s 24 " + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "s 24 " };
        }

        /// <summary>
        /// Tag Detection
        /// </summary>
        public class tTagDetection : SettingsManager_ChoiceParam
        {
            public override string Title => "Tag Detection:";
            /// <summary>
            /// The default of 2 selects "FDX + HDX", both tag types.
            /// </summary>
            public override decimal DefaultValue => 2;
            public override string[] Values => new string[] { "FDX", "HDX", "FDX + HDX" };
            public override string Command(decimal AValue) => "s 25 " + ((int)AValue).ToString() + "\r";
            public override string[] ParsingValues => new string[] { "0", "1", "2" };
            public override string[] ParsingStrings => new string[] { "s 25 " };
        }

        /// <summary>
        /// Fastag Detection
        /// </summary>
        public class tFastagDetection : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Fastag Detection:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string Command(bool AValue) => "s 26 " + (AValue ? "1" : "0") + "\r";
            /// <summary>
            /// As with Geotag, whole reply lines are listed, one for each state, in the order of
            /// Values.
            /// </summary>
            public override string[] ParsingValues => new string[] { "s 26 0", "s 26 1" };
            public override string[] ParsingStrings => new string[] { "s 26 " };
        }

        /// <summary>
        /// BioTherm Detection
        /// </summary>
        public class tBioThermDetection : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "BioTherm Detection:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string Command(bool AValue) => "s 27 " + (AValue ? "1" : "0") + "\r";
            /// <summary>
            /// Same pattern as Fastag Detection with setting 27: "s 27 1" matches "Enabled".
            /// </summary>
            public override string[] ParsingValues => new string[] { "s 27 0", "s 27 1" };
            public override string[] ParsingStrings => new string[] { "s 27 " };
        }

        /// <summary>
        /// Unique Timeout, how long a tag read once is not reported again
        /// </summary>
        public class tUniqueTimeout : SettingsManager_ChoiceParam
        {
            public override string Title => "Unique Timeout:";
            /// <summary>
            /// The position is sent, not the number of seconds, so "30 sec" (index 2) becomes "s 28
            /// 2\r".
            /// </summary>
            public override string[] Values => new string[] { "Off", "10 sec", "30 sec", "60 sec" };
            public override string Command(decimal AValue) => "s 28 " + ((int)AValue).ToString() + "\r";
            public override string[] ParsingValues => new string[] { "0", "1", "2", "3" };
            public override string[] ParsingStrings => new string[] { "s 28 " };
        }

        /// <summary>
        /// Single Tag Read, reading stops at the first tag
        /// </summary>
        public class tSingleTagRead : SettingsManager_ChoiceParam
        {
            public override string Title => "Single Tag Read:";
            public override string[] Values => new string[] { "Off", "On" };
            /// <summary>
            /// A two-state setting kept as a choice, so "On" sends "s 29 1\r".
            /// </summary>
            public override string Command(decimal AValue) => "s 29 " + ((int)AValue).ToString() + "\r";
            public override string[] ParsingValues => new string[] { "0", "1" };
            public override string[] ParsingStrings => new string[] { "s 29 " };
        }

        /// <summary>
        /// Antenna Power
        /// </summary>
        public class tPower : SettingsManager_IntParam
        {
            public override string Title => "Power (%):";
            /// <summary>
            /// The minimum of 10 means this parameter's range has no zero or off value.
            /// </summary>
            public override decimal MinimumValue => 10;
            public override decimal MaximumValue => 100;
            public override decimal DefaultValue => 100;
            public override string Command(decimal AValue) => "s 30 " + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "s 30 " };
        }

        /// <summary>
        /// Read Error Rejection
        /// </summary>
        public class tReadErrorRejection : SettingsManager_ChoiceParam
        {
            public override string Title => "Read Error Rejection:";
            /// <summary>
            /// The default of 1 selects "Low".
            /// </summary>
            public override decimal DefaultValue => 1;
            public override string[] Values => new string[] { "Off", "Low", "High" };
            public override string Command(decimal AValue) => "s 31 " + ((int)AValue).ToString() + "\r";
            public override string[] ParsingValues => new string[] { "0", "1", "2" };
            public override string[] ParsingStrings => new string[] { "s 31 " };
        }

        /// <summary>
        /// Bluetooth Enabled
        /// </summary>
        public class tBluetoothEnabled : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Bluetooth:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            /// <summary>
            /// A toggle on setting 39. Enabling it sends "s 39 1\r".
            /// </summary>
            public override string Command(bool AValue) => "s 39 " + (AValue ? "1" : "0") + "\r";
            public override string[] ParsingValues => new string[] { "s 39 0", "s 39 1" };
            public override string[] ParsingStrings => new string[] { "s 39 " };
        }

        /// <summary>
        /// Bluetooth PIN Code
        /// </summary>
        public class tBluetoothPinCode : SettingsManager_TextParam
        {
            public override string Title => "Bluetooth PIN Code:";
            /// <summary>
            /// The text is appended unchanged, so "1234" becomes "s 40 1234\r". There are no
            /// numeric bounds, unlike the int parameters.
            /// </summary>
            public override string Command(string AValue) => "s 40 " + AValue + "\r";
            public override string[] ParsingStrings => new string[] { "s 40 " };
        }

        /// <summary>
        /// Send Tags To
        /// </summary>
        public class tSendTagsTo : SettingsManager_ChoiceParam
        {
            public override string Title => "Send Tags To:";
            /// <summary>
            /// The default of 3 selects "USB and Bluetooth".
            /// </summary>
            public override decimal DefaultValue => 3;
            public override string[] Values => new string[] { "None", "USB", "Bluetooth", "USB and Bluetooth" };
            public override string Command(decimal AValue) => "s 41 " + ((int)AValue).ToString() + "\r";
            public override string[] ParsingValues => new string[] { "0", "1", "2", "3" };
            public override string[] ParsingStrings => new string[] { "s 41 " };
        }

        /// <summary>
        /// Send Comms To, where the replies to commands go
        /// </summary>
        public class tSendCommsTo : SettingsManager_ChoiceParam
        {
            public override string Title => "Send Comms To:";
            /// <summary>
            /// The same four destinations as Send Tags To, on setting 42, also defaulting to both.
            /// </summary>
            public override decimal DefaultValue => 3;
            public override string[] Values => new string[] { "None", "USB", "Bluetooth", "USB and Bluetooth" };
            public override string Command(decimal AValue) => "s 42 " + ((int)AValue).ToString() + "\r";
            public override string[] ParsingValues => new string[] { "0", "1", "2", "3" };
            public override string[] ParsingStrings => new string[] { "s 42 " };
        }

        /// <summary>
        /// Tag Record Format. The download sets it to 0 ("s 43 0"), the full record it parses.
        /// </summary>
        public class tTagRecordFormat : SettingsManager_ChoiceParam
        {
            public override string Title => "Tag Record Format:";
            public override string[] Values => new string[] { "Full Record", "Tag ID Only" };
            /// <summary>
            /// "Tag ID Only" (index 1) sends "s 43 1\r".
            /// </summary>
            public override string Command(decimal AValue) => "s 43 " + ((int)AValue).ToString() + "\r";
            public override string[] ParsingValues => new string[] { "0", "1" };
            public override string[] ParsingStrings => new string[] { "s 43 " };
        }

        /// <summary>
        /// Store Tags in memory
        /// </summary>
        public class tStoreTags : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Store Tags:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            /// <summary>
            /// Toggle on setting 50. Disabling it sends "s 50 0\r".
            /// </summary>
            public override string Command(bool AValue) => "s 50 " + (AValue ? "1" : "0") + "\r";
            public override string[] ParsingValues => new string[] { "s 50 0", "s 50 1" };
            public override string[] ParsingStrings => new string[] { "s 50 " };
        }

        /// <summary>
        /// File Number the tags are stored in
        /// </summary>
        public class tFileNumber : SettingsManager_IntParam
        {
            public override string Title => "File Number:";
            public override decimal MinimumValue => 1;
            /// <summary>
            /// Files are numbered from 1 to 99, so 0 lies outside the declared range.
            /// </summary>
            public override decimal MaximumValue => 99;
            public override decimal DefaultValue => 1;
            public override string Command(decimal AValue) => "s 51 " + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "s 51 " };
        }

        /// <summary>
        /// Search Mode, the tags read are looked up in a stored file
        /// </summary>
        public class tSearchMode : SettingsManager_ChoiceParam
        {
            public override string Title => "Search Mode:";
            public override string[] Values => new string[] { "Off", "Alert On Match", "Alert On No Match" };
            /// <summary>
            /// "Alert On No Match" (index 2) sends "s 52 2\r".
            /// </summary>
            public override string Command(decimal AValue) => "s 52 " + ((int)AValue).ToString() + "\r";
            public override string[] ParsingValues => new string[] { "0", "1", "2" };
            public override string[] ParsingStrings => new string[] { "s 52 " };
        }

        /// <summary>
        /// Search File Number
        /// </summary>
        public class tSearchFileNumber : SettingsManager_IntParam
        {
            public override string Title => "Search File Number:";
            public override decimal MinimumValue => 1;
            public override decimal MaximumValue => 99;
            public override decimal DefaultValue => 1;
            /// <summary>
            /// Same 1 to 99 range as File Number, but it selects the file that Search Mode looks
            /// tags up in.
            /// </summary>
            public override string Command(decimal AValue) => "s 53 " + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "s 53 " };
        }

        /// <summary>
        /// Search Indicator
        /// </summary>
        public class tSearchIndicator : SettingsManager_ChoiceParam
        {
            public override string Title => "Search Indicator:";
            /// <summary>
            /// The default of 3 selects "Beep and Vibrate", matching the read and alarm indicators.
            /// </summary>
            public override decimal DefaultValue => 3;
            public override string[] Values => new string[] { "None", "Beep", "Vibrate", "Beep and Vibrate" };
            public override string Command(decimal AValue) => "s 54 " + ((int)AValue).ToString() + "\r";
            public override string[] ParsingValues => new string[] { "0", "1", "2", "3" };
            public override string[] ParsingStrings => new string[] { "s 54 " };
        }

        /// <summary>
        /// Send Search To, where the search results go
        /// </summary>
        public class tSendSearchTo : SettingsManager_ChoiceParam
        {
            public override string Title => "Send Search To:";
            /// <summary>
            /// Unlike Send Tags To and Send Comms To, this class declares no DefaultValue, so it
            /// uses whatever the base class gives.
            /// </summary>
            public override string[] Values => new string[] { "None", "USB", "Bluetooth", "USB and Bluetooth" };
            public override string Command(decimal AValue) => "s 55 " + ((int)AValue).ToString() + "\r";
            public override string[] ParsingValues => new string[] { "0", "1", "2", "3" };
            public override string[] ParsingStrings => new string[] { "s 55 " };
        }

        /// <summary>
        /// Status Report Interval; 0 sends no status reports.
        /// </summary>
        public class tStatusReportInterval : SettingsManager_IntParam
        {
            public override string Title => "Status Report Interval (sec):";
            public override decimal MinimumValue => 0;
            /// <summary>
            /// The upper limit of 3600 seconds is one hour between reports.
            /// </summary>
            public override decimal MaximumValue => 3600;
            public override decimal DefaultValue => 0;
            public override string Command(decimal AValue) => "s 60 " + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "s 60 " };
        }

        /// <summary>
        /// Noise Report Interval; 0 sends no noise reports.
        /// </summary>
        public class tNoiseReportInterval : SettingsManager_IntParam
        {
            public override string Title => "Noise Report Interval (sec):";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 3600;
            public override decimal DefaultValue => 0;
            /// <summary>
            /// Same range and off-at-zero default as the status report interval, on setting 61.
            /// </summary>
            public override string Command(decimal AValue) => "s 61 " + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "s 61 " };
        }

        /// <summary>
        /// Holds one instance of every parameter class as a public field, so callers reach each
        /// parameter by name. The same objects are collected in ParamsList so that parsing and the
        /// detection checks can loop over them. A field left out of that list would still exist,
        /// but it would never be parsed or counted.
        /// </summary>
        public class tSettings
        {
            // params
            public tReaderID ReaderID = new tReaderID();
            public tTimeZone TimeZone = new tTimeZone();
            public tBacklightBrightness BacklightBrightness = new tBacklightBrightness();
            public tBeeperVolume BeeperVolume = new tBeeperVolume();
            public tTagDisplayFormat TagDisplayFormat = new tTagDisplayFormat();
            public tGeotag Geotag = new tGeotag();
            public tDateFormat DateFormat = new tDateFormat();
            public tReadIndicator ReadIndicator = new tReadIndicator();
            public tAlarmIndicator AlarmIndicator = new tAlarmIndicator();
            public tAutoDimTime AutoDimTime = new tAutoDimTime();
            public tAutoSleepTime AutoSleepTime = new tAutoSleepTime();
            public tAutoShutdownTime AutoShutdownTime = new tAutoShutdownTime();
            public tPowerSaveInStandby PowerSaveInStandby = new tPowerSaveInStandby();
            public tReadMode ReadMode = new tReadMode();
            public tTuning Tuning = new tTuning();
            public tTagDetection TagDetection = new tTagDetection();
            public tFastagDetection FastagDetection = new tFastagDetection();
            public tBioThermDetection BioThermDetection = new tBioThermDetection();
            public tUniqueTimeout UniqueTimeout = new tUniqueTimeout();
            public tSingleTagRead SingleTagRead = new tSingleTagRead();
            public tPower Power = new tPower();
            public tReadErrorRejection ReadErrorRejection = new tReadErrorRejection();
            public tBluetoothEnabled BluetoothEnabled = new tBluetoothEnabled();
            public tBluetoothPinCode BluetoothPinCode = new tBluetoothPinCode();
            public tSendTagsTo SendTagsTo = new tSendTagsTo();
            public tSendCommsTo SendCommsTo = new tSendCommsTo();
            public tTagRecordFormat TagRecordFormat = new tTagRecordFormat();
            public tStoreTags StoreTags = new tStoreTags();
            public tFileNumber FileNumber = new tFileNumber();
            public tSearchMode SearchMode = new tSearchMode();
            public tSearchFileNumber SearchFileNumber = new tSearchFileNumber();
            public tSearchIndicator SearchIndicator = new tSearchIndicator();
            public tSendSearchTo SendSearchTo = new tSendSearchTo();
            public tStatusReportInterval StatusReportInterval = new tStatusReportInterval();
            public tNoiseReportInterval NoiseReportInterval = new tNoiseReportInterval();

            /// <summary>
            /// Field initializers run before the constructor body, so the list holds the very
            /// instances in the fields. Assigning a new object to a field later would leave the
            /// list pointing at the old one.
            /// </summary>
            private List<SettingsManager_BaseParam> ParamsList;
            public tSettings()
            {
                ParamsList = new List<SettingsManager_BaseParam>() {
                    // params
                    ReaderID, TimeZone, BacklightBrightness, BeeperVolume, TagDisplayFormat, Geotag, DateFormat,
                    ReadIndicator, AlarmIndicator, AutoDimTime, AutoSleepTime, AutoShutdownTime, PowerSaveInStandby,
                    ReadMode, Tuning, TagDetection, FastagDetection, BioThermDetection, UniqueTimeout, SingleTagRead,
                    Power, ReadErrorRejection,
                    BluetoothEnabled, BluetoothPinCode, SendTagsTo, SendCommsTo, TagRecordFormat,
                    StoreTags, FileNumber, SearchMode, SearchFileNumber, SearchIndicator, SendSearchTo,
                    StatusReportInterval, NoiseReportInterval };
            }

            /// <summary>
            /// This is set as soon as a read starts, whatever its outcome.
            /// </summary>
            public bool SettingsChecked = false;
            /// <summary>
            /// True only when every listed parameter has been detected. The read loop uses it to
            /// stop early, and ErrorMessage uses it to tell a partial answer from none at all.
            /// </summary>
            public bool AllDetected => ParamsList.All(x => x.ParamDetected);
            /// <summary>
            /// At least one detection is enough. This is the success flag the read passes to
            /// OnComplete.
            /// </summary>
            public bool AnyDetected => ParamsList.Any(x => x.ParamDetected);
            /// <summary>
            /// Checked only after AllDetected in ErrorMessage, so it decides the message only when
            /// every parameter answered.
            /// </summary>
            public bool AllValid => ParamsList.All(x => x.ParamValid);
            /// <summary>
            /// True once a reader has answered with its settings.
            /// </summary>
            public bool IsConnected => AnyDetected;
            /// <summary>
            /// Filled by ParseValue from the version replies. The read loop waits for both its
            /// firmware version and its part number before stopping early.
            /// </summary>
            public tAllflexReaderInformation ReaderInformation = new tAllflexReaderInformation();

            /// <summary>
            /// Only the setting lines ("s 7 1") go to the parameters, so the text of other replies
            /// is never taken for a setting. The firmware version report gives "Firmware Version:
            /// 1.02.03" and the hardware version report "Part Number: 30012-0A2".
            /// </summary>
            public void ParseValue(string AString)
            {
                // The line is offered to every parameter in the list. Each parameter's own
                // ParseValue decides whether the line is its own, so the order of the list does
                // not decide which parameter takes it.
                if (AString.StartsWith("s "))
                    foreach (SettingsManager_BaseParam x in ParamsList) x.ParseValue(AString);
                else if (AString.StartsWith("Firmware Version:"))
                {
                    // Only the leading digits of each part count, as in "2.05.3b".
                    string[] AParts = AString.Substring(AString.IndexOf(':') + 1).Trim().Split('.');
                    // Text after the first colon is trimmed and split on dots, and each part keeps
                    // its leading run of characters accepted by tUtils.IsDecChar. For "1.02.03"
                    // the parts are "1", "02" and "03", giving 1, 2 and 3. A part with no such
                    // leading characters parses as empty and becomes -1.
                    int[] AVersion = AParts.Select(x => int.TryParse(new string(x.TakeWhile(c => tUtils.IsDecChar(c)).ToArray()), out int v) ? v : -1).ToArray();
                    if ((AVersion.Length == 3) && AVersion.All(x => x >= 0))
                    {
                        ReaderInformation.FirmwareVersionMajor = AVersion[0];
                        ReaderInformation.FirmwareVersionMinor = AVersion[1];
                        ReaderInformation.FirmwareVersionBuild = AVersion[2];
                    }
                }
                else if (AString.StartsWith("Part Number:"))
                    ReaderInformation.PartNumber = AString.Substring(AString.IndexOf(':') + 1).Trim();
            }

            /// <summary>
            /// It starts empty, so the getter falls through to the detection checks until an error
            /// message is set.
            /// </summary>
            private string errorMessage = string.Empty;
            public string ErrorMessage
            {
                get
                {
                    // An explicit error message wins; otherwise the checks run from no parameter
                    // detected, to some missing, to some reported not available.
                    if (errorMessage.Length > 0) return errorMessage;
                    // Nothing detected at all: for example, no "s " line arrived before the 2 s
                    // silence or the 10 s limit.
                    if (!AnyDetected) return "Attached HPR Plus reader not responding.";
                    // Some parameters answered and others did not, so the reader's settings list
                    // lacks some of the numbers this class expects.
                    if (!AllDetected) return "Connected HPR Plus reader firmware version is outdated or not supported by Velnoria Device Manager.";
                    if (!AllValid) return "Some HPR Plus reader settings were reported not available.";
                    // Reached when every parameter was detected and valid and no explicit message
                    // was set.
                    return "Unknown error.";
                }
                // The read sets this on an exception and again on cancellation. Since finally runs
                // after catch, "Operation canceled." replaces any exception text.
                set { errorMessage = value; }
            }
        }

        /// <summary>
        /// Sends a carriage return and discards what the reader had still to say, until the line
        /// has been quiet for 10 consecutive 10 ms polls, so that no stale line is taken as a
        /// reply. False when cancelled.
        /// </summary>
        private static bool DoFlush(CancellationToken ct, ConcurrentQueue<string> RecQueue, Action<byte> OnSendByte)
        {
            // Byte 13 is a carriage return. It ends any partial command the reader may be holding
            // before the queue is drained.
            OnSendByte?.Invoke(13);
            // The counter resets to 0 whenever a line is drained, so the flush ends only after
            // about 100 ms with nothing received. A reader that keeps sending lines closer
            // together than that keeps the loop running until cancellation.
            int i = 0;
            while (i < 10)
            {
                i++;
                Thread.Sleep(10);
                if (ct.IsCancellationRequested) return false;
                while (RecQueue.TryDequeue(out _)) i = 0;
            }
            // Reached only after ten quiet polls in a row. The queue is then empty at the moment
            // the commands are sent.
            return true;
        }

        /// <summary>
        /// The returned handler must be attached to the reader's receive event. The reader is
        /// asked for its settings list and its firmware and hardware versions; the read ends when
        /// all have come, when the reader has been quiet for 2 s after its last line, or after
        /// 10 s. It succeeds when any setting was read. OnComplete always runs once, even on a
        /// cancel or an exception.
        /// </summary>
        public static DeviceManager_DataReceivedEventHandler StartReadingSettingsAsync(CancellationToken ct, Action<byte> OnSendByte, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<bool, tSettings> OnComplete)
        {
            // A new tSettings is made on every call. SettingsChecked is set before the task runs,
            // so it is already true when this method returns.
            tSettings ASettings = new tSettings();
            ASettings.SettingsChecked = true;
            // The returned handler adds to this queue and the task takes from it, possibly on
            // different threads, hence a concurrent queue.
            ConcurrentQueue<string> RecQueue = new ConcurrentQueue<string>();
            // StartNew returns at once, so the handler is handed back while the task may still be
            // starting. Lines that arrive early wait in the queue until DoFlush discards them.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    OnActiveChanged?.Invoke(true);
                    // On cancellation during the flush, return still passes through finally, which
                    // reports failure with "Operation canceled.".
                    if (!DoFlush(ct, RecQueue, OnSendByte)) return;

                    // One command at a time, 100 ms apart, as the download sends them.
                    foreach (string ACommand in new string[] { "sla\r", "rfv\r", "rhv\r" })
                    {
                        OnSendString?.Invoke(ACommand);
                        // Three commands with 100 ms between them take about 300 ms before the
                        // wait for replies begins.
                        Thread.Sleep(100);
                    }

                    // Both clocks start after the commands have been sent. A reader that never
                    // answers therefore ends the loop after 2 s, not 10 s.
                    DateTime Started = DateTime.Now;
                    DateTime LastReceived = DateTime.Now;
                    // For example, with replies at 0.4 s and 3.1 s and nothing after, the loop
                    // ends near 5.1 s, when 2 s have passed since the last line. The 10 s limit
                    // cuts off a reader that keeps talking.
                    while ((!ct.IsCancellationRequested) &&
                            (Started.AddMilliseconds(10000) > DateTime.Now) &&
                            (LastReceived.AddMilliseconds(2000) > DateTime.Now))
                    {
                        if (RecQueue.TryDequeue(out string RecString))
                        {
                            LastReceived = DateTime.Now;
                            // Every received line resets the 2 s silence window before it is
                            // parsed, whatever it contains.
                            ASettings.ParseValue(RecString);
                        }
                        else if (ASettings.AllDetected && ASettings.ReaderInformation.FirmwareVersionAvailable && (ASettings.ReaderInformation.PartNumber.Length > 0)) break;
                        else Thread.Sleep(50);
                    }
                }
                catch (Exception E) { ASettings.ErrorMessage = "Exception while reading HPR Plus reader settings:\r\n" + E.Message; }
                finally
                {
                    if (ct.IsCancellationRequested) ASettings.ErrorMessage = "Operation canceled.";
                    OnActiveChanged?.Invoke(false);
                    // A cancellation makes the result false even when settings were read.
                    OnComplete?.Invoke(ASettings.AnyDetected && !ct.IsCancellationRequested, ASettings);
                }
            });
            // The handler only queues strings. It must be attached to the receive event before the
            // reader answers, or replies are lost to the loop.
            return new DeviceManager_DataReceivedEventHandler((AString) => RecQueue.Enqueue(AString));
        }

        /// <summary>
        /// Erases the primary and secondary files ("FEA"), answers the reader's "Erase these
        /// files?" with "y" and ends on its "Erased" line, or fails after 20 s. OnComplete always
        /// runs once with the message to show.
        /// </summary>
        public static DeviceManager_DataReceivedEventHandler StartErasingEntireMemoryAsync(CancellationToken ct, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<bool, string> OnComplete)
        {
            // Used in the same way as in the settings read, but this method does no flush first,
            // so a line already waiting could be checked against the prompt and "Erased".
            ConcurrentQueue<string> RecQueue = new ConcurrentQueue<string>();
            Task.Factory.StartNew(() =>
            {
                bool IsSuccess = false;
                // This default message is what OnComplete receives when 20 s pass without an
                // "Erased" line.
                string MessageStr = "HPR Plus reader did not confirm the memory erase.";
                try
                {
                    OnActiveChanged?.Invoke(true);
                    // This command ends in CR LF, while the setting commands end in "\r" alone.
                    // The "y" answer below has no line ending at all.
                    OnSendString?.Invoke("FEA\r\n");
                    DateTime Started = DateTime.Now;
                    // The 20 s limit counts from the send and is not extended by incoming lines,
                    // unlike the 2 s silence window of the settings read.
                    while ((!ct.IsCancellationRequested) && (Started.AddMilliseconds(20000) > DateTime.Now))
                    {
                        if (RecQueue.TryDequeue(out string RecString))
                        {
                            // The prompt is checked first, as MainForm's own erase does.
                            if (RecString.Contains("Erase these files")) OnSendString?.Invoke("y");
                            else if (RecString.Contains("Erased"))
                            {
                                IsSuccess = true;
                                MessageStr = "HPR Plus reader memory erased.";
                                // Leaves the loop at once. Any lines still queued after "Erased"
                                // are not read.
                                break;
                            }
                        }
                        else Thread.Sleep(50);
                    }
                }
                catch (Exception E) { MessageStr = "Exception while erasing HPR Plus reader memory:\r\n" + E.Message; }
                finally
                {
                    // Cancellation replaces whatever message was set, including a success message.
                    if (ct.IsCancellationRequested) MessageStr = "Operation canceled.";
                    OnActiveChanged?.Invoke(false);
                    // Success requires both the "Erased" line and no cancellation.
                    OnComplete?.Invoke(IsSuccess && !ct.IsCancellationRequested, MessageStr);
                }
            });
            // As with the settings read, the caller must attach this handler to the receive event,
            // or the loop never sees the prompt or the "Erased" line.
            return new DeviceManager_DataReceivedEventHandler((AString) => RecQueue.Enqueue(AString));
        }
        #endregion
    }
}
