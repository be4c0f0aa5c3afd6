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
    /// Reads and sets the settings of the RM310 reader attached to the BLE Data Logger, reached
    /// through the logger's direct channel, which MainForm opens first. The RM310 takes the RS601's
    /// one-letter commands ("C\r" erases its memory buffer, as the RS601's does): a letter and its
    /// value ended with CR sets a setting ("N12\r"), the letter in lower case sent alone asks for
    /// it ("n"), and the reader answers both with "*", the letter and the value it holds
    /// ("*N12").
    /// </summary>
    public class SettingsManager_RM310
    {
        #region UI and code separator

        /// <summary>
        /// Reader ID, in decimal: 12 gives "N12\r".
        /// </summary>
        public class tReaderID : SettingsManager_IntParam
        {
            public override string Title => "Reader ID:";
            public override decimal MinimumValue => 0;
            public override decimal MaximumValue => 255;
            public override decimal DefaultValue => 0;
            public override string Command(decimal AValue) => "N" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "*N" };
        }

        /// <summary>
        /// Unique Mode, sent as its index: "Delayed" gives "U2\r".
        /// </summary>
        public class tUniqueMode : SettingsManager_ChoiceParam
        {
            public override string Title => "Unique Mode:";
            public override string[] Values => new string[] { "Disabled", "Enabled", "Delayed" };
            public override string Command(decimal AValue) => "U" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingValues => new string[] { "0", "1", "2" };
            public override string[] ParsingStrings => new string[] { "*U" };
        }

        /// <summary>
        /// Unique Delay in seconds, in decimal: 10 gives "W10\r".
        /// </summary>
        public class tUniqueDelay : SettingsManager_IntParam
        {
            public override string Title => "Unique Delay (s):";
            public override decimal MinimumValue => 1;
            public override decimal MaximumValue => 255;
            public override decimal DefaultValue => 10;
            public override string Command(decimal AValue) => "W" + ((int)AValue).ToString() + "\r";
            public override string[] ParsingStrings => new string[] { "*W" };
        }

        public class tSettings
        {
            // params
            public tReaderID ReaderID = new tReaderID();
            public tUniqueMode UniqueMode = new tUniqueMode();
            public tUniqueDelay UniqueDelay = new tUniqueDelay();

            private List<SettingsManager_BaseParam> ParamsList;
            public tSettings()
            {
                ParamsList = new List<SettingsManager_BaseParam>() {
                    // params
                    ReaderID,
                    UniqueMode,
                    UniqueDelay };
            }

            /// <summary>
            /// Set as soon as a read starts, whatever its outcome.
            /// </summary>
            public bool SettingsChecked = false;
            public bool AllDetected => ParamsList.All(x => x.ParamDetected);
            public bool AnyDetected => ParamsList.Any(x => x.ParamDetected);
            public bool AllValid => ParamsList.All(x => x.ParamValid);
            public void ParseValue(string AString) { foreach (SettingsManager_BaseParam x in ParamsList) x.ParseValue(AString); }
            private string errorMessage = string.Empty;
            public string ErrorMessage
            {
                get
                {
                    // An explicit error message wins; otherwise the checks run from no parameter
                    // detected, to some missing, to some reported not available.
                    if (errorMessage.Length > 0) return errorMessage;
                    if (!AnyDetected) return "Attached RM310 reader not responding.";
                    if (!AllDetected) return "Connected RM310 reader firmware version is outdated or not supported by Velnoria Device Manager.";
                    if (!AllValid) return "Some RM310 reader settings were reported not available.";
                    return "Unknown error.";
                }
                set { errorMessage = value; }
            }
        }

        /// <summary>
        /// Waits until the line has been quiet for 10 consecutive 10 ms polls, about 100 ms, and
        /// throws away what arrived meanwhile, such as the logger's own lines from before the
        /// direct channel opened. False when cancelled.
        /// </summary>
        private static bool DoDiscardPendingLines(ConcurrentQueue<string> RecQueue, CancellationToken ct)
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
        /// The first reply starting with "*" and the given letter within ATimeout ms, or null.
        /// Other lines are passed over.
        /// </summary>
        private static string DoWaitForReply(ConcurrentQueue<string> RecQueue, CancellationToken ct, char ALetter, int ATimeout)
        {
            DateTime Started = DateTime.Now;
            while ((!ct.IsCancellationRequested) && (Started.AddMilliseconds(ATimeout) > DateTime.Now))
            {
                if (RecQueue.TryDequeue(out string RecString))
                {
                    if ((RecString.Length >= 2) && (RecString[0] == '*') && (RecString[1] == ALetter)) return RecString;
                }
                else Thread.Sleep(10);
            }
            return null;
        }

        /// <summary>
        /// Asks for each setting in turn and reads its reply. A setting the reader does not answer
        /// within a second stays not detected; when the first one goes unanswered the reader is
        /// taken as not responding and the rest are not asked. The returned handler must be
        /// attached to the port's line event; OnComplete always runs once, even on a cancel or an
        /// exception.
        /// </summary>
        public static DeviceManager_DataReceivedEventHandler StartReadingSettingsAsync(CancellationToken ct, Action<byte> OnSendByte, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<tSettings> OnComplete)
        {
            tSettings ASettings = new tSettings();
            ASettings.SettingsChecked = true;
            ConcurrentQueue<string> RecQueue = new ConcurrentQueue<string>();
            DeviceManager_DataReceivedEventHandler ARecLine = (AString) => RecQueue.Enqueue(AString);
            Task.Factory.StartNew(() =>
            {
                try
                {
                    OnActiveChanged?.Invoke(true);
                    if (!DoDiscardPendingLines(RecQueue, ct)) return;

                    foreach (char ALetter in "NUW")
                    {
                        OnSendString?.Invoke(char.ToLower(ALetter).ToString());
                        string AReply = DoWaitForReply(RecQueue, ct, ALetter, 1000);
                        if (ct.IsCancellationRequested) return;
                        if (AReply != null) ASettings.ParseValue(AReply);
                        else if (!ASettings.AnyDetected) break;
                    }
                }
                catch (Exception E) { ASettings.ErrorMessage = "Exception while reading RM310 reader settings:\r\n" + E.Message; }
                finally
                {
                    // A cancellation replaces any exception text.
                    if (ct.IsCancellationRequested) ASettings.ErrorMessage = "Operation canceled.";
                    OnActiveChanged?.Invoke(false);
                    OnComplete?.Invoke(ASettings);
                }
            });
            return ARecLine;
        }
        #endregion
    }
}
