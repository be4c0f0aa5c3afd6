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
    /// Reads and sets an HPR Lite reader's settings. Every setting has a number: "s 4 2\r" sets
    /// setting 4 to 2, and the reader answers "sla\r" (settings list all) with one line per
    /// setting in that same form, "s 4 2". The firmware, hardware and date/time reports ("rfv\r",
    /// "rhv\r", "rdt\r") give the reader information. The GPR Plus speaks the same protocol, and
    /// SettingsManager_GPRPlus uses the parameters and jobs here.
    /// </summary>
    public class SettingsManager_HPRLite
    {
        #region UI and code separator

        /// <summary>
        /// Reader ID
        /// </summary>
        public class tReaderID : SettingsManager_IntParam
        {
            public override string Title => "Reader ID:";
            public override decimal MinimumValue => 1;
            public override decimal MaximumValue => 255;
            public override decimal DefaultValue => 1;
            public override string Command(decimal AValue) => "s 1 " + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "s 1 " };
        }

        /// <summary>
        /// Unit Name, shown on the reader's display
        /// </summary>
        public class tUnitName : SettingsManager_TextParam
        {
            public override string Title => "Unit Name:";
            public override string Command(string AValue) => "s 2 " + AValue + "\r";
            public override string[] ParsingStrings => new string[] { "s 2 " };
        }

        /// <summary>
        /// Tag Display Format
        /// </summary>
        public class tTagDisplayFormat : SettingsManager_ChoiceParam
        {
            public override string Title => "Tag Display Format:";
            public override string[] Values => new string[] { "Decimal", "Hexadecimal" };
            public override string Command(decimal AValue) => "s 3 " + ((int)AValue).ToString() + "\r";
            public override string[] ParsingValues => new string[] { "0", "1" };
            public override string[] ParsingStrings => new string[] { "s 3 " };
        }

        /// <summary>
        /// Date Format. The reader counts from 1, as the download sets it: "s 4 1" (MM/DD/YYYY),
        /// "s 4 2" (DD/MM/YYYY) or "s 4 3" (ISO); the index is that of tAppSettings.tDateFormat.
        /// </summary>
        public class tDateFormat : SettingsManager_ChoiceParam
        {
            public override string Title => "Date Format:";
            public override string[] Values => tAppSettings.DateFormatStr;
            public override string Command(decimal AValue) => "s 4 " + ((int)AValue + 1).ToString() + "\r";
            public override string[] ParsingValues => new string[] { "1", "2", "3" };
            public override string[] ParsingStrings => new string[] { "s 4 " };
        }

        /// <summary>
        /// Temperature Format
        /// </summary>
        public class tTemperatureFormat : SettingsManager_ChoiceParam
        {
            public override string Title => "Temperature Format:";
            public override string[] Values => new string[] { "Celsius", "Fahrenheit" };
            public override string Command(decimal AValue) => "s 5 " + ((int)AValue).ToString() + "\r";
            public override string[] ParsingValues => new string[] { "0", "1" };
            public override string[] ParsingStrings => new string[] { "s 5 " };
        }

        /// <summary>
        /// Beeper
        /// </summary>
        public class tBeeper : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Beeper:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string Command(bool AValue) => "s 6 " + (AValue ? "1" : "0") + "\r";
            /// <summary>
            /// The whole reply is matched, so the digits of the setting number are not taken for
            /// the value.
            /// </summary>
            public override string[] ParsingValues => new string[] { "s 6 0", "s 6 1" };
            public override string[] ParsingStrings => new string[] { "s 6 " };
        }

        /// <summary>
        /// Vibration
        /// </summary>
        public class tVibration : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Vibration:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string Command(bool AValue) => "s 7 " + (AValue ? "1" : "0") + "\r";
            public override string[] ParsingValues => new string[] { "s 7 0", "s 7 1" };
            public override string[] ParsingStrings => new string[] { "s 7 " };
        }

        /// <summary>
        /// Power Saving
        /// </summary>
        public class tPowerSaving : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Power Saving:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string Command(bool AValue) => "s 8 " + (AValue ? "1" : "0") + "\r";
            public override string[] ParsingValues => new string[] { "s 8 0", "s 8 1" };
            public override string[] ParsingStrings => new string[] { "s 8 " };
        }

        /// <summary>
        /// Auto Shutdown Time; 0 never shuts down.
        /// </summary>
        public class tAutoShutdownTime : SettingsManager_IntParam
        {
            public override string Title => "Auto Shutdown Time (min):";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 120;
            public override decimal DefaultValue => 30;
            public override string Command(decimal AValue) => "s 9 " + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "s 9 " };
        }

        /// <summary>
        /// Backlight Time; 0 keeps the backlight off.
        /// </summary>
        public class tBacklightTime : SettingsManager_IntParam
        {
            public override string Title => "Backlight Time (sec):";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 60;
            public override decimal DefaultValue => 10;
            public override string Command(decimal AValue) => "s 10 " + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "s 10 " };
        }

        /// <summary>
        /// Bluetooth Enabled
        /// </summary>
        public class tBluetoothEnabled : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Bluetooth:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string Command(bool AValue) => "s 20 " + (AValue ? "1" : "0") + "\r";
            public override string[] ParsingValues => new string[] { "s 20 0", "s 20 1" };
            public override string[] ParsingStrings => new string[] { "s 20 " };
        }

        /// <summary>
        /// Bluetooth Authentication, pairing asks for the PIN code
        /// </summary>
        public class tBluetoothAuthentication : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Bluetooth Authentication:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string Command(bool AValue) => "s 21 " + (AValue ? "1" : "0") + "\r";
            public override string[] ParsingValues => new string[] { "s 21 0", "s 21 1" };
            public override string[] ParsingStrings => new string[] { "s 21 " };
        }

        /// <summary>
        /// Bluetooth Mode
        /// </summary>
        public class tBluetoothMode : SettingsManager_ChoiceParam
        {
            public override string Title => "Bluetooth Mode:";
            public override string[] Values => new string[] { "Slave", "Master" };
            public override string Command(decimal AValue) => "s 22 " + ((int)AValue).ToString() + "\r";
            public override string[] ParsingValues => new string[] { "0", "1" };
            public override string[] ParsingStrings => new string[] { "s 22 " };
        }

        /// <summary>
        /// Bluetooth PIN Code
        /// </summary>
        public class tBluetoothPinCode : SettingsManager_TextParam
        {
            public override string Title => "Bluetooth PIN Code:";
            public override string Command(string AValue) => "s 23 " + AValue + "\r";
            public override string[] ParsingStrings => new string[] { "s 23 " };
        }

        /// <summary>
        /// Memory, which tags are stored
        /// </summary>
        public class tMemoryEnabled : SettingsManager_ChoiceParam
        {
            public override string Title => "Memory:";
            public override decimal DefaultValue => 1;
            public override string[] Values => new string[] { "Disabled", "All Tags", "Unique Tags" };
            public override string Command(decimal AValue) => "s 30 " + ((int)AValue).ToString() + "\r";
            public override string[] ParsingValues => new string[] { "0", "1", "2" };
            public override string[] ParsingStrings => new string[] { "s 30 " };
        }

        /// <summary>
        /// The settings the HPR Lite shares with the GPR Plus, and how both read them; AReaderName
        /// names the reader in the messages. Each reader's tSettings adds its own parameters to
        /// ParamsList.
        /// </summary>
        public class tCommonSettings
        {
            // params
            public tReaderID ReaderID = new tReaderID();
            public tUnitName UnitName = new tUnitName();
            public tTagDisplayFormat TagDisplayFormat = new tTagDisplayFormat();
            public tDateFormat DateFormat = new tDateFormat();
            public tTemperatureFormat TemperatureFormat = new tTemperatureFormat();
            public tAutoShutdownTime AutoShutdownTime = new tAutoShutdownTime();
            public tBacklightTime BacklightTime = new tBacklightTime();
            public tBluetoothEnabled BluetoothEnabled = new tBluetoothEnabled();
            public tBluetoothAuthentication BluetoothAuthentication = new tBluetoothAuthentication();
            public tBluetoothMode BluetoothMode = new tBluetoothMode();
            public tBluetoothPinCode BluetoothPinCode = new tBluetoothPinCode();

            protected List<SettingsManager_BaseParam> ParamsList;
            public readonly string ReaderName;
            public tCommonSettings(string AReaderName)
            {
                ReaderName = AReaderName;
                ParamsList = new List<SettingsManager_BaseParam>() {
                    // params
                    ReaderID, UnitName, TagDisplayFormat, DateFormat, TemperatureFormat,
                    AutoShutdownTime, BacklightTime,
                    BluetoothEnabled, BluetoothAuthentication, BluetoothMode, BluetoothPinCode };
            }

            /// <summary>
            /// This is set as soon as a read starts, whatever its outcome.
            /// </summary>
            public bool SettingsChecked = false;
            public bool AllDetected => ParamsList.All(x => x.ParamDetected);
            public bool AnyDetected => ParamsList.Any(x => x.ParamDetected);
            public bool AllValid => ParamsList.All(x => x.ParamValid);
            public tAllflexReaderInformation ReaderInformation = new tAllflexReaderInformation();

            /// <summary>
            /// Only the setting lines ("s 4 2") go to the parameters, so the text of other replies
            /// is never taken for a setting. The reports give "Firmware Version: 1.02.03",
            /// "Bluetooth Firmware Version: 2.1.0", "Part Number: 30012-0A2" and "Date/Time:
            /// 05/31/2024 14:05:09", the date in the reader's date format, so the date format line
            /// must come first.
            /// </summary>
            public void ParseValue(string AString)
            {
                if (AString.StartsWith("s "))
                    foreach (SettingsManager_BaseParam x in ParamsList) x.ParseValue(AString);
                else if (AString.StartsWith("Firmware Version:"))
                {
                    int[] AVersion = DoParseVersion(AString.Substring(AString.IndexOf(':') + 1));
                    if (AVersion != null)
                    {
                        ReaderInformation.FirmwareVersionMajor = AVersion[0];
                        ReaderInformation.FirmwareVersionMinor = AVersion[1];
                        ReaderInformation.FirmwareVersionBuild = AVersion[2];
                    }
                }
                else if (AString.StartsWith("Bluetooth Firmware Version:"))
                    ReaderInformation.BTFirmware = AString.Substring(AString.IndexOf(':') + 1).Trim();
                else if (AString.StartsWith("Part Number:"))
                    ReaderInformation.PartNumber = AString.Substring(AString.IndexOf(':') + 1).Trim();
                else if (AString.StartsWith("Date/Time:") && DateFormat.ParamValid)
                {
                    if (DoParseDateTime(AString.Substring(AString.IndexOf(':') + 1), (int)DateFormat.ParamValue, out DateTime ADateTime))
                        ReaderInformation.PresentDateTime = ADateTime;
                }
            }

            private string errorMessage = string.Empty;
            public string ErrorMessage
            {
                get
                {
                    // An explicit error message wins; otherwise the checks run from no parameter
                    // detected, to some missing, to some reported not available.
                    if (errorMessage.Length > 0) return errorMessage;
                    if (!AnyDetected) return "Attached " + ReaderName + " reader not responding.";
                    if (!AllDetected) return "Connected " + ReaderName + " reader firmware version is outdated or not supported by Velnoria Device Manager.";
                    if (!AllValid) return "Some " + ReaderName + " reader settings were reported not available.";
                    return "Unknown error.";
                }
                set { errorMessage = value; }
            }
        }

        public class tSettings : tCommonSettings
        {
            // params
            public tBeeper Beeper = new tBeeper();
            public tVibration Vibration = new tVibration();
            public tPowerSaving PowerSaving = new tPowerSaving();
            public tMemoryEnabled MemoryEnabled = new tMemoryEnabled();

            public tSettings() : base("HPR Lite")
            {
                ParamsList.AddRange(new SettingsManager_BaseParam[] { Beeper, Vibration, PowerSaving, MemoryEnabled });
            }
        }

        /// <summary>
        /// "major.minor.build", only the leading digits of each part counting, as in "2.05.3b";
        /// null when it is not three numbers.
        /// </summary>
        private static int[] DoParseVersion(string AString)
        {
            int[] AVersion = AString.Trim().Split('.').Select(x => int.TryParse(new string(x.TakeWhile(c => tUtils.IsDecChar(c)).ToArray()), out int v) ? v : -1).ToArray();
            return ((AVersion.Length == 3) && AVersion.All(x => x >= 0)) ? AVersion : null;
        }

        /// <summary>
        /// A date and a 24-hour time, the date in the order of ADateFormat (tAppSettings.tDateFormat).
        /// </summary>
        private static bool DoParseDateTime(string AString, int ADateFormat, out DateTime ADateTime)
        {
            string[][] AFormats = new string[][] {
                new string[] { "MM/dd/yyyy HH:mm:ss", "M/d/yyyy H:mm:ss" },
                new string[] { "dd/MM/yyyy HH:mm:ss", "d/M/yyyy H:mm:ss" },
                new string[] { "yyyy-MM-dd HH:mm:ss", "yyyy/MM/dd HH:mm:ss" } };
            ADateTime = DateTime.MinValue;
            return (ADateFormat >= 0) && (ADateFormat < AFormats.Length) &&
                DateTime.TryParseExact(AString.Trim(), AFormats[ADateFormat], CultureInfo.InvariantCulture, DateTimeStyles.None, out ADateTime);
        }

        /// <summary>
        /// Sends a carriage return and discards what the reader had still to say, until the line
        /// has been quiet for 10 consecutive 10 ms polls, so that no stale line is taken as a
        /// reply. False when cancelled.
        /// </summary>
        private static bool DoFlush(CancellationToken ct, ConcurrentQueue<string> RecQueue, Action<byte> OnSendByte)
        {
            OnSendByte?.Invoke(13);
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
        /// Sends the commands one at a time, 100 ms apart as the download does, and hands each
        /// reply line to OnLine until IsComplete, until the reader has been quiet for 2 s after its
        /// last line, or for 10 s.
        /// </summary>
        private static void DoExchange(CancellationToken ct, ConcurrentQueue<string> RecQueue, Action<string> OnSendString, string[] ACommands, Action<string> OnLine, Func<bool> IsComplete)
        {
            foreach (string ACommand in ACommands)
            {
                OnSendString?.Invoke(ACommand);
                Thread.Sleep(100);
            }
            DateTime Started = DateTime.Now;
            DateTime LastReceived = DateTime.Now;
            while ((!ct.IsCancellationRequested) &&
                    (Started.AddMilliseconds(10000) > DateTime.Now) &&
                    (LastReceived.AddMilliseconds(2000) > DateTime.Now))
            {
                if (RecQueue.TryDequeue(out string RecString))
                {
                    LastReceived = DateTime.Now;
                    OnLine(RecString);
                }
                else if (IsComplete()) break;
                else Thread.Sleep(50);
            }
        }

        /// <summary>
        /// The returned handler must be attached to the reader's receive event. The reader is
        /// asked for its settings list, its firmware and hardware versions and its date/time. It
        /// succeeds when any setting was read. OnReadDone runs when the exchange with the reader is
        /// over, then OnComplete with the Bluetooth module checks: supported when the reader names
        /// its module's firmware version, compatible when that is a version above 0.0.0. Both
        /// always run once, even on a cancel or an exception.
        /// </summary>
        public static DeviceManager_DataReceivedEventHandler StartReadingSettingsAsync(CancellationToken ct, Action<byte> OnSendByte, Action<string> OnSendString, Action<bool> OnActiveChanged, Action OnReadDone, Action<bool, bool, bool, tSettings> OnComplete)
        {
            return DoStartReadingSettingsAsync(new tSettings(), ct, OnSendByte, OnSendString, OnActiveChanged, OnReadDone, OnComplete);
        }

        /// <summary>
        /// StartReadingSettingsAsync for any reader of this protocol, read into ASettings.
        /// </summary>
        internal static DeviceManager_DataReceivedEventHandler DoStartReadingSettingsAsync<T>(T ASettings, CancellationToken ct, Action<byte> OnSendByte, Action<string> OnSendString, Action<bool> OnActiveChanged, Action OnReadDone, Action<bool, bool, bool, T> OnComplete) where T : tCommonSettings
        {
            ASettings.SettingsChecked = true;
            ConcurrentQueue<string> RecQueue = new ConcurrentQueue<string>();
            Task.Factory.StartNew(() =>
            {
                try
                {
                    OnActiveChanged?.Invoke(true);
                    if (DoFlush(ct, RecQueue, OnSendByte))
                        DoExchange(ct, RecQueue, OnSendString, new string[] { "sla\r", "rfv\r", "rhv\r", "rdt\r" }, ASettings.ParseValue,
                            () => ASettings.AllDetected && ASettings.ReaderInformation.FirmwareVersionAvailable && (ASettings.ReaderInformation.PartNumber.Length > 0) &&
                                (ASettings.ReaderInformation.BTFirmware.Length > 0) && (ASettings.ReaderInformation.PresentDateTime != DateTime.MinValue));
                }
                catch (Exception E) { ASettings.ErrorMessage = "Exception while reading " + ASettings.ReaderName + " reader settings:\r\n" + E.Message; }
                finally
                {
                    if (ct.IsCancellationRequested) ASettings.ErrorMessage = "Operation canceled.";
                    OnReadDone?.Invoke();
                    OnActiveChanged?.Invoke(false);
                    int[] ABTVersion = DoParseVersion(ASettings.ReaderInformation.BTFirmware);
                    bool F_Supported = (ASettings.ReaderInformation.BTFirmware.Length > 0) && !ASettings.ReaderInformation.BTFirmware.Equals("N/A");
                    bool F_Compatible = (ABTVersion != null) && ABTVersion.Any(x => x > 0);
                    OnComplete?.Invoke(ASettings.AnyDetected && !ct.IsCancellationRequested, F_Supported, F_Compatible, ASettings);
                }
            });
            return new DeviceManager_DataReceivedEventHandler((AString) => RecQueue.Enqueue(AString));
        }

        /// <summary>
        /// Sets the reader's clock with "sdt yyyy-MM-dd HH:mm:ss" and reads it back with "rdt". It
        /// succeeds when the reader's "Date/Time:" reply, in any of its date formats, is within a
        /// minute of the time set. OnComplete always runs once with the message to show.
        /// </summary>
        public static DeviceManager_DataReceivedEventHandler StartSettingDateTimeAsync(CancellationToken ct, DateTime ADateTime, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<bool, string> OnComplete)
        {
            return DoStartSettingDateTimeAsync("HPR Lite", ct, ADateTime, OnSendString, OnActiveChanged, OnComplete);
        }

        /// <summary>
        /// StartSettingDateTimeAsync for any reader of this protocol, AReaderName naming it in the
        /// messages.
        /// </summary>
        internal static DeviceManager_DataReceivedEventHandler DoStartSettingDateTimeAsync(string AReaderName, CancellationToken ct, DateTime ADateTime, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<bool, string> OnComplete)
        {
            ConcurrentQueue<string> RecQueue = new ConcurrentQueue<string>();
            Task.Factory.StartNew(() =>
            {
                bool IsSuccess = false;
                string MessageStr = AReaderName + " reader did not confirm the new date/time.";
                try
                {
                    OnActiveChanged?.Invoke(true);
                    DateTime Started = DateTime.Now;
                    DoExchange(ct, RecQueue, OnSendString, new string[] { "sdt " + ADateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "\r", "rdt\r" },
                        (RecString) =>
                        {
                            // The reader's time runs on from the time set, so the time taken so
                            // far is added before comparing.
                            DateTime AExpected = ADateTime + (DateTime.Now - Started);
                            if (RecString.StartsWith("Date/Time:"))
                                for (int i = 0; i < tAppSettings.DateFormatStr.Length; i++)
                                    if (DoParseDateTime(RecString.Substring(RecString.IndexOf(':') + 1), i, out DateTime AReaderDateTime) &&
                                        (Math.Abs((AReaderDateTime - AExpected).TotalMinutes) <= 1.0))
                                        IsSuccess = true;
                        },
                        () => IsSuccess);
                    if (IsSuccess) MessageStr = AReaderName + " reader date/time set to " + ADateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + ".";
                }
                catch (Exception E) { MessageStr = "Exception while setting " + AReaderName + " reader date/time:\r\n" + E.Message; }
                finally
                {
                    if (ct.IsCancellationRequested) MessageStr = "Operation canceled.";
                    OnActiveChanged?.Invoke(false);
                    OnComplete?.Invoke(IsSuccess && !ct.IsCancellationRequested, MessageStr);
                }
            });
            return new DeviceManager_DataReceivedEventHandler((AString) => RecQueue.Enqueue(AString));
        }

        /// <summary>
        /// Sends "sda" (settings default all) and lets the reader settle until it has been quiet
        /// for 2 s, then lists the settings again with "sla"; it succeeds when the reader answers
        /// with its settings after the reset. OnComplete always
        /// runs once with the message to show.
        /// </summary>
        public static DeviceManager_DataReceivedEventHandler StartResettingParametersToDefaultAsync(CancellationToken ct, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<string> OnStatus, Action<bool, string> OnComplete)
        {
            return DoStartResettingParametersToDefaultAsync(new tSettings(), ct, OnSendString, OnActiveChanged, OnStatus, OnComplete);
        }

        /// <summary>
        /// StartResettingParametersToDefaultAsync for any reader of this protocol, its settings
        /// read back into ASettings.
        /// </summary>
        internal static DeviceManager_DataReceivedEventHandler DoStartResettingParametersToDefaultAsync(tCommonSettings ASettings, CancellationToken ct, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<string> OnStatus, Action<bool, string> OnComplete)
        {
            ConcurrentQueue<string> RecQueue = new ConcurrentQueue<string>();
            Task.Factory.StartNew(() =>
            {
                string MessageStr = ASettings.ReaderName + " reader did not answer after the reset.";
                try
                {
                    OnActiveChanged?.Invoke(true);
                    DoExchange(ct, RecQueue, OnSendString, new string[] { "sda\r" }, (RecString) => { }, () => false);
                    if (!ct.IsCancellationRequested)
                    {
                        OnStatus?.Invoke("Reading back " + ASettings.ReaderName + " reader settings...");
                        DoExchange(ct, RecQueue, OnSendString, new string[] { "sla\r" }, ASettings.ParseValue, () => ASettings.AllDetected);
                    }
                    if (ASettings.AnyDetected) MessageStr = ASettings.ReaderName + " reader reset to factory default parameters.";
                }
                catch (Exception E) { MessageStr = "Exception while resetting " + ASettings.ReaderName + " reader parameters:\r\n" + E.Message; }
                finally
                {
                    if (ct.IsCancellationRequested) MessageStr = "Operation canceled.";
                    OnActiveChanged?.Invoke(false);
                    OnComplete?.Invoke(ASettings.AnyDetected && !ct.IsCancellationRequested, MessageStr);
                }
            });
            return new DeviceManager_DataReceivedEventHandler((AString) => RecQueue.Enqueue(AString));
        }
        #endregion
    }
}
