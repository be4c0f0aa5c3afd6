/*
 * Reads the USB logger board's settings. The returned handlers queue incoming lines, and a
 * background task waits for quiet, sends the full status report request, and parses each line
 * until the logger's end marker, a timeout or cancellation. It then passes tSettings to
 * OnComplete. The reader type given to the tSettings constructor decides which parameters are
 * parsed and checked, and only USBLoggerIS1001 gets the three logger parameters. Each parameter
 * class pairs the report prefix it is parsed from with the command text built for a new value.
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
    public class SettingsManager_USBLogger
    {
        #region UI and code separator

        /// <summary>
        /// Dual-Reader Time Sync Delay
        /// </summary>
        public class tDualReaderTimeSyncDelay : SettingsManager_IntParam
        {
            public override string Title => "Dual-Reader Time Sync. Delay:";
            /// <summary>
            /// The accepted range is 1 to 24, and the default is the upper bound, 24.
            /// </summary>
            public override decimal MinimumValue => 1;
            public override decimal MaximumValue => 24;
            public override decimal DefaultValue => 24;
            /// <summary>
            /// Appends the decimal's text form to DTS and ends with a carriage return, so a value
            /// of 12 gives DTS12 followed by a carriage return.
            /// </summary>
            public override string Command(decimal AValue) => "DTS" + AValue.ToString() + "\r";
            public override string[] ParsingUnits => new string[] { "Hrs", "Hr" };
            public override string[] ParsingStrings => new string[] { "  Dual-Reader Time Sync Delay:" };
        }

        /// <summary>
        /// New File Creation Delay
        /// </summary>
        public class tNewFileCreationDelay : SettingsManager_ChoiceParam
        {
            public override string Title => "New File Creation Delay:";
            public override decimal DefaultValue => 0;
            public override string[] Values => new string[] { "Daily", "Monthly" };
            /// <summary>
            /// Index 0 (Daily) sends FCDD, and any other index, including 1 (Monthly), sends FCDM.
            /// </summary>
            public override string Command(decimal AValue) { return (AValue == 0) ? "FCDD\r" : "FCDM\r"; }
            public override string[] ParsingStrings => new string[] { "  New File Creation Delay:" };
        }

        /// <summary>
        /// Tags To Local Port
        /// </summary>
        public class tTagsToLocalPort : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Set Tag Communication To Serial Port:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            /// <summary>
            /// true gives CTL1 and false gives CTL0, each followed by a carriage return.
            /// </summary>
            public override string Command(bool AValue) => "CTL" + (AValue ? "1" : "0") + "\r";
            public override string[] ParsingStrings => new string[] { "  Tag Comm. To Serial Port:" };
        }

        public class tSettings
        {
            // params
            public tDualReaderTimeSyncDelay DualReaderTimeSyncDelay = new tDualReaderTimeSyncDelay();
            public tNewFileCreationDelay NewFileCreationDelay = new tNewFileCreationDelay();
            public tTagsToLocalPort TagsToLocalPort = new tTagsToLocalPort();

            /// <summary>
            /// Only parameters in this list are parsed by ParseValue and counted by the detection
            /// checks below.
            /// </summary>
            private List<SettingsManager_BaseParam> ParamsList;

            /// <summary>
            /// For any reader type other than USBLoggerIS1001 the list stays empty. ParseValue then
            /// does nothing, AllDetected and AllValid are true (All over an empty list), and
            /// AnyDetected is false. ErrorMessage therefore reports the board as not responding
            /// unless a message was set explicitly.
            /// </summary>
            public tSettings(tReader.ReaderType AReaderType)
            {
                if (AReaderType == tReader.ReaderType.USBLoggerIS1001)
                    ParamsList = new List<SettingsManager_BaseParam>() {
                        // params
                        DualReaderTimeSyncDelay,
                        NewFileCreationDelay,
                        TagsToLocalPort };
                else ParamsList = new List<SettingsManager_BaseParam>();
            }

            public bool SettingsChecked = false;
            public bool AllDetected => ParamsList.All(x => x.ParamDetected);
            public bool AnyDetected => ParamsList.Any(x => x.ParamDetected);
            public bool AllValid => ParamsList.All(x => x.ParamValid);
            public void ParseValue(string AString) { foreach (SettingsManager_BaseParam x in ParamsList) x.ParseValue(AString); }
            public tVelnoriaReaderInformation LoggerInformation = new tVelnoriaReaderInformation();
            private string errorMessage = string.Empty;
            /// <summary>
            /// A set message comes first, then none detected, then some missing, then some invalid.
            /// With all three parameters listed and only the serial-port line parsed, the result is
            /// the outdated-firmware text.
            /// </summary>
            public string ErrorMessage
            {
                get
                {
                    if (errorMessage.Length > 0) return errorMessage;
                    if (!AnyDetected) return "Attached USB Logger board not responding.";
                    if (!AllDetected) return "Connected USB Logger board firmware version is outdated or not supported by Velnoria Device Manager.";
                    if (!AllValid) return "Some USB Logger board settings were reported not available.";
                    return "Unknown error.";
                }
                set { errorMessage = value; }
            }
        }

        /// <summary>
        /// AReaderType only selects which parameters tSettings holds; the request, the timing and
        /// the end marker are the same for every type.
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
                    int i = 0;
                    // A line received during any 10 ms pass is discarded and resets the count, so
                    // about ten empty passes in a row are needed before the request is sent.
                    while (i < 10)
                    {
                        i++;
                        Thread.Sleep(10);
                        // The finally block still runs after this return, so OnComplete gets the
                        // settings with the cancel message.
                        if (ct.IsCancellationRequested) return;
                        while (RecQueue.TryDequeue(out _)) i = 0;
                    }

                    DateTime Started = DateTime.Now;

                    OnSendString?.Invoke("\rRFS\r");

                    // Bounded by cancellation and by 500 000 ms (500 s) from the request. A
                    // timeout leaves LoggerInformation.AppCode unset and sets no error text.
                    while ((!ct.IsCancellationRequested) &&
                            (Started.AddMilliseconds(500000) > DateTime.Now))
                    {
                        if (ct.IsCancellationRequested) return;

                        if (RecQueue.TryDequeue(out string RecString))
                        {
                            // The logger report ends with its own marker, and only at that marker
                            // is LoggerInformation.AppCode set before leaving the loop.
                            if (RecString.Equals("LOGGER: End Of Full Status Report"))
                            {
                                ASettings.LoggerInformation.AppCode = 0x1841;
                                break;
                            }

                            // Lines with the logger firmware version go to LoggerInformation.
                            // Every other line, including ones no parameter claims, goes to
                            // ParseValue.
                            if (RecString.Contains("  Logger Firmware Version:"))
                                ASettings.LoggerInformation.ParseFirmwareVersionLine(RecString);
                            else ASettings.ParseValue(RecString);
                        }
                        else Thread.Sleep(50);
                    }
                }
                catch (Exception E) { ASettings.ErrorMessage = "Exception while reading USB Logger board settings:\r\n" + E.Message; }
                finally
                {
                    // Checked last, so a cancellation replaces any exception text stored by the
                    // catch block.
                    if (ct.IsCancellationRequested) ASettings.ErrorMessage = "Operation canceled.";
                    OnActiveChanged?.Invoke(false);
                    // Reached on every exit path, including an early return for cancellation, so
                    // the caller always gets exactly one completion.
                    OnComplete?.Invoke(ASettings);
                }
            });
            return tCombinedDataReceivedEvent;
        }
        #endregion
    }
}
