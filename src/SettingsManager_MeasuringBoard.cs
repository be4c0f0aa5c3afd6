/*
 * Reads the measuring board's settings by asking it for a full status report and parsing the reply
 * line by line. StartReadingSettingsAsync returns a pair of handlers that push incoming data into
 * queues. A background task drains the text queue: it waits for the line to go quiet, sends the
 * report request, then feeds each line either to the firmware-version parser or to every parameter
 * held by tSettings. The filled tSettings, with any error text, goes to OnComplete when the task
 * ends, whether by end marker, timeout, cancellation or exception.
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
    public class SettingsManager_MeasuringBoard
    {
        #region UI and code separator

        /// <summary>
        /// Reader Model
        /// </summary>
        public class tReaderModel : SettingsManager_TextParam
        {
            public override string Title => "Model:";
            /// <summary>
            /// An empty command is returned, so this parameter has no write command and is only
            /// filled from its report line.
            /// </summary>
            public override string Command(string AValue) => "";
            public override string[] ParsingStrings => new string[] { "  Model:" };
        }

        /// <summary>
        /// Output Format
        /// </summary>
        public class tOutputFormat : SettingsManager_ChoiceParam
        {
            public override string Title => "Output Format:";
            public override decimal DefaultValue => 0;
            public override string[] Values => new string[] { "Full", "Short" };
            /// <summary>
            /// Maps the choice index to a command: 0 (Full) gives ROFF, and any other value,
            /// including 1 (Short), gives ROFS, each ending in a carriage return.
            /// </summary>
            public override string Command(decimal AValue) { return (AValue == 0) ? "ROFF\r" : "ROFS\r"; }
            public override string[] ParsingStrings => new string[] { "  Output Format:", "  Output Format:" };
        }

        public class tSettings
        {
            // params
            public tReaderModel ReaderModel = new tReaderModel();
            public tOutputFormat OutputFormat = new tOutputFormat();

            /// <summary>
            /// Holds every parameter that ParseValue and the detection checks look at; a field not
            /// added here is never parsed and never counted.
            /// </summary>
            private List<SettingsManager_BaseParam> ParamsList;
            public tSettings()
            {
                ParamsList = new List<SettingsManager_BaseParam>() {
                    // params
                    ReaderModel,
                    OutputFormat };
            }

            public bool SettingsChecked = false;
            public bool AllDetected => ParamsList.All(x => x.ParamDetected);
            public bool AnyDetected => ParamsList.Any(x => x.ParamDetected);
            public bool AllValid => ParamsList.All(x => x.ParamValid);
            /// <summary>
            /// Offers each received line to every parameter in turn, leaving it to each one to
            /// recognise its own line.
            /// </summary>
            public void ParseValue(string AString) { foreach (SettingsManager_BaseParam x in ParamsList) x.ParseValue(AString); }
            public tVelnoriaReaderInformation ReaderInformation = new tVelnoriaReaderInformation();
            private string errorMessage = string.Empty;
            /// <summary>
            /// Precedence: an explicitly set message wins, then no parameter detected, then only
            /// some detected, then some invalid, and "Unknown error." if all checks pass. For
            /// example, a board that sent only the Model line gives the outdated-firmware text,
            /// since AnyDetected is true but AllDetected is false.
            /// </summary>
            public string ErrorMessage
            {
                get
                {
                    if (errorMessage.Length > 0) return errorMessage;
                    if (!AnyDetected) return "Attached Measuring board not responding.";
                    if (!AllDetected) return "Connected Measuring board firmware version is outdated or not supported by Velnoria Device Manager.";
                    if (!AllValid) return "Some Measuring board settings were reported not available.";
                    return "Unknown error.";
                }
                set { errorMessage = value; }
            }
        }

        /// <summary>
        /// Returns at once. The caller must attach the returned handlers to its data-received
        /// events, because the queues are local and those handlers are the only way received lines
        /// reach the worker task.
        /// </summary>
        public static tCombinedDataReceivedEvent StartReadingSettingsAsync(CancellationToken ct, Action<byte> OnSendByte, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<tSettings> OnComplete)
        {
            tSettings ASettings = new tSettings();
            // Marked as checked up front, so the result counts as a finished check even when it
            // ends by error or cancellation.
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
                    // Waits for a quiet line before asking. Each pass sleeps 10 ms, and any line
                    // that arrives is thrown away and restarts the count, so about ten passes in a
                    // row (roughly 100 ms) with no input are needed to go on.
                    int i = 0;
                    while (i < 10)
                    {
                        i++;
                        Thread.Sleep(10);
                        // Returning here still runs the finally block, so OnComplete still
                        // receives the settings, with the cancel message.
                        if (ct.IsCancellationRequested) return;
                        while (RecQueue.TryDequeue(out _)) i = 0;
                    }

                    DateTime Started = DateTime.Now;

                    // Sent only after the quiet period, so lines left over from earlier traffic
                    // have already been discarded and the lines read next belong to this request.
                    OnSendString?.Invoke("\rRFS\r");

                    // Reads until the end marker, cancellation, or 500 000 ms (500 s) after the
                    // request. A timeout leaves AppCode unset and sets no explicit error, so
                    // ErrorMessage then falls back to the detection checks.
                    while ((!ct.IsCancellationRequested) &&
                            (Started.AddMilliseconds(500000) > DateTime.Now))
                    {
                        if (ct.IsCancellationRequested) return;

                        if (RecQueue.TryDequeue(out string RecString))
                        {
                            if (RecString.Equals("INF: End Of Full Status Report"))
                            {
                                // AppCode is assigned only here, when the end marker arrives.
                                ASettings.ReaderInformation.AppCode = 0x1859;
                                break;
                            }

                            // The version line goes to the reader information rather than to the
                            // parameters, so it never reaches ParseValue.
                            if (RecString.Contains("  Application Version:"))
                                ASettings.ReaderInformation.ParseFirmwareVersionLine(RecString);
                            else ASettings.ParseValue(RecString);
                        }
                        else Thread.Sleep(50);
                    }
                }
                catch (Exception E) { ASettings.ErrorMessage = "Exception while reading Measuring board settings:\r\n" + E.Message; }
                finally
                {
                    // Checked last, so a cancellation replaces any exception text set above.
                    if (ct.IsCancellationRequested) ASettings.ErrorMessage = "Operation canceled.";
                    OnActiveChanged?.Invoke(false);
                    // Runs once on the worker task's thread, after OnActiveChanged(false), however
                    // the read ended.
                    OnComplete?.Invoke(ASettings);
                }
            });
            return tCombinedDataReceivedEvent;
        }
        #endregion
    }
}
