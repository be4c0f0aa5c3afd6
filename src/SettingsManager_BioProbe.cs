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
        /// Waits until the line has been quiet for 10 consecutive 10 ms polls, about 100 ms, and
        /// throws away what arrived meanwhile. False when cancelled.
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
        /// Reads the board's "  Date: 2024-03-05" and "  Time: 14:05:09" lines; gives MinValue
        /// until both have come and parse.
        /// </summary>
        private class tDateTimeLines
        {
            private string ADateStr = null;
            private string ATimeStr = null;

            public void ParseLine(string AString)
            {
                if (AString.StartsWith("  Date:")) ADateStr = AString.Substring(7).Trim();
                if (AString.StartsWith("  Time:")) ATimeStr = AString.Substring(7).Trim();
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
        /// The returned handlers must be attached to the port's receive events. OnComplete always
        /// runs once, even on a cancel or an exception.
        /// </summary>
        public static tCombinedDataReceivedEvent StartReadingSettingsAsync(CancellationToken ct, Action<byte> OnSendByte, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<tSettings> OnComplete)
        {
            tSettings ASettings = new tSettings();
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
                    if (!DoDiscardPendingLines(RecQueue, ct)) return;

                    DateTime Started = DateTime.Now;
                    tDateTimeLines ADateTimeLines = new tDateTimeLines();

                    OnSendString?.Invoke("\rRFS\r");

                    // A report that does not end within 10 s leaves AppCode unset.
                    while ((!ct.IsCancellationRequested) &&
                            (Started.AddMilliseconds(10000) > DateTime.Now))
                    {
                        if (RecQueue.TryDequeue(out string RecString))
                        {
                            // The BioProbe board ends its report as the Measuring board does.
                            // AppCode (0x1858) is set only when that marker arrives.
                            if (RecString.Equals("INF: End Of Full Status Report"))
                            {
                                ASettings.ReaderInformation.AppCode = 0x1858;
                                ASettings.ReaderInformation.PresentDateTime = ADateTimeLines.PresentDateTime;
                                break;
                            }

                            if (RecString.Contains("  Application Version:"))
                                ASettings.ReaderInformation.ParseFirmwareVersionLine(RecString);
                            else
                            {
                                ADateTimeLines.ParseLine(RecString);
                                ASettings.ParseValue(RecString);
                            }
                        }
                        else Thread.Sleep(50);
                    }
                }
                catch (Exception E) { ASettings.ErrorMessage = "Exception while reading BioProbe board settings:\r\n" + E.Message; }
                finally
                {
                    // A cancellation replaces any exception text.
                    if (ct.IsCancellationRequested) ASettings.ErrorMessage = "Operation canceled.";
                    OnActiveChanged?.Invoke(false);
                    OnComplete?.Invoke(ASettings);
                }
            });
            return tCombinedDataReceivedEvent;
        }

        /// <summary>
        /// Sends "SDT" with the date and time ("SDT2024-03-05,14:05:09\r"), then asks "RDT" and
        /// succeeds when the board's reported clock is within a minute of the time sent, the same
        /// tolerance the settings read uses to call the clock correct.
        /// </summary>
        public static DeviceManager_DataReceivedEventHandler StartSettingDateTimeAsync(CancellationToken ct, DateTime ADateTime, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<bool, string> OnComplete)
        {
            ConcurrentQueue<string> RecQueue = new ConcurrentQueue<string>();
            DeviceManager_DataReceivedEventHandler ARecLine = (AString) => RecQueue.Enqueue(AString);
            Task.Factory.StartNew(() =>
            {
                bool IsSuccess = false;
                string AMessage = "BioProbe board not responding.";
                try
                {
                    OnActiveChanged?.Invoke(true);
                    if (!DoDiscardPendingLines(RecQueue, ct)) return;

                    DateTime Started = DateTime.Now;
                    OnSendString?.Invoke("SDT" + ADateTime.ToString("yyyy-MM-dd,HH:mm:ss", CultureInfo.InvariantCulture) + "\r");
                    Thread.Sleep(200);
                    OnSendString?.Invoke("RDT\r");

                    tDateTimeLines ADateTimeLines = new tDateTimeLines();
                    while ((!ct.IsCancellationRequested) && (Started.AddMilliseconds(3000) > DateTime.Now))
                    {
                        if (RecQueue.TryDequeue(out string RecString))
                        {
                            ADateTimeLines.ParseLine(RecString);
                            if (ADateTimeLines.PresentDateTime != DateTime.MinValue)
                            {
                                // The board clock has moved on by the time taken since the set.
                                DateTime AExpected = ADateTime + (DateTime.Now - Started);
                                IsSuccess = (ADateTimeLines.PresentDateTime >= AExpected.AddMinutes(-1.0)) && (ADateTimeLines.PresentDateTime <= AExpected.AddMinutes(1.0));
                                AMessage = IsSuccess ? "BioProbe board date/time set." : "BioProbe board date/time was not set; the board reports " + ADateTimeLines.PresentDateTime.ToString("yyyy-MM-dd HH:mm:ss") + ".";
                                break;
                            }
                        }
                        else Thread.Sleep(50);
                    }
                }
                catch (Exception E) { IsSuccess = false; AMessage = "Exception while setting BioProbe board date/time:\r\n" + E.Message; }
                finally
                {
                    if (ct.IsCancellationRequested) { IsSuccess = false; AMessage = "Operation canceled."; }
                    OnActiveChanged?.Invoke(false);
                    OnComplete?.Invoke(IsSuccess, AMessage);
                }
            });
            return ARecLine;
        }

        /// <summary>
        /// The download request, the record frames and the batch end frame share these codes.
        /// </summary>
        private const byte TagsBatchRequestCode = 0x71;
        private const byte TagRecordCode = 0x71;
        private const byte TagsBatchEndCode = 0x72;

        /// <summary>
        /// A command frame in the form of the live diagnostics start frame (A5 05 A4 70 0D): 0xA5,
        /// the length of the whole frame, 0xA4, the command code, its data and CR.
        /// </summary>
        private static byte[] CreateCommandFrame(byte ACode, byte[] AData)
        {
            List<byte> AFrame = new List<byte>() { 0xA5, (byte)(AData.Length + 5), 0xA4, ACode };
            AFrame.AddRange(AData);
            AFrame.Add(0x0D);
            return AFrame.ToArray();
        }

        /// <summary>
        /// One record frame's payload: the code, the record number (4 bytes, high first), the tag
        /// ID (6 bytes, least significant first, as tTagClass.DoIsoTagIDToStr takes them), the
        /// scan date and time (year - 2000, month, day, hour, minute, second), the temperature in
        /// tenths of a degree Celsius (signed, high byte first), the reader ID and the probe
        /// (antenna) ID. Null when the payload is not such a record.
        /// </summary>
        private static tDecodedTag DoDecodeTagRecord(byte[] APayload)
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
        /// Asks for the tags in batches of BlockSize records: the request is a command frame
        /// holding the first record's index (4 bytes) and the number of records (2 bytes), both
        /// high byte first. The board answers with one record frame per tag and then a batch end
        /// frame (0x72 and the number of records sent, 2 bytes). A batch whose records did not all
        /// arrive is asked for again, up to three times. A batch shorter than asked ends the
        /// download, as does reaching MemoryUnitTagLimit when the board reported one (0 means no
        /// limit is known).
        /// </summary>
        public static tCombinedDataReceivedEvent StartDownloadingTagsAsync(CancellationToken ct, ushort BlockSize, int MemoryUnitTagLimit, Action<byte> OnSendByte, Action<bool, string> OnStatusChanged, Action<List<tDecodedTag>> OnTagsReceived, Action<bool, string> OnComplete)
        {
            ConcurrentQueue<string> RecQueue = new ConcurrentQueue<string>();
            ConcurrentQueue<byte[]> LowLevelRecQueue = new ConcurrentQueue<byte[]>();

            tCombinedDataReceivedEvent tCombinedDataReceivedEvent = new tCombinedDataReceivedEvent();
            tCombinedDataReceivedEvent.DataReceivedEvent = new DeviceManager_DataReceivedEventHandler((AString) => RecQueue.Enqueue(AString));
            tCombinedDataReceivedEvent.LowLevelDataReceivedEvent = new DeviceManager_LowLevelDataReceivedEventHandler((ABuffer) => LowLevelRecQueue.Enqueue(ABuffer));
            Task.Factory.StartNew(() =>
            {
                bool IsSuccess = false;
                string AErrorMessage = "BioProbe board not responding.";
                uint ADownloaded = 0;
                try
                {
                    OnStatusChanged?.Invoke(true, "Downloading tags...");
                    int Attempts = 3;
                    while (!ct.IsCancellationRequested)
                    {
                        ushort ACount = (BlockSize > 0) ? BlockSize : (ushort)1;
                        if (MemoryUnitTagLimit > 0)
                        {
                            if (ADownloaded >= MemoryUnitTagLimit)
                            {
                                IsSuccess = true;
                                break;
                            }
                            ACount = (ushort)Math.Min(ACount, MemoryUnitTagLimit - ADownloaded);
                        }

                        while (LowLevelRecQueue.TryDequeue(out _)) ;
                        foreach (byte AByte in CreateCommandFrame(TagsBatchRequestCode, new byte[] {
                            (byte)(ADownloaded >> 24), (byte)(ADownloaded >> 16), (byte)(ADownloaded >> 8), (byte)ADownloaded,
                            (byte)(ACount >> 8), (byte)ACount }))
                            OnSendByte?.Invoke(AByte);

                        // The wait restarts with every frame received.
                        List<tDecodedTag> ATagsList = new List<tDecodedTag>();
                        int ASentCount = -1;
                        DateTime LastReceived = DateTime.Now;
                        while ((!ct.IsCancellationRequested) && (LastReceived.AddMilliseconds(3000) > DateTime.Now))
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
                                if (ASentCount >= 0) AErrorMessage = "BioProbe board sent a damaged tag batch.";
                                break;
                            }
                            continue;
                        }
                        Attempts = 3;

                        if (ATagsList.Count > 0) OnTagsReceived?.Invoke(ATagsList);
                        ADownloaded += (uint)ATagsList.Count;
                        OnStatusChanged?.Invoke(true, "Downloaded " + ADownloaded.ToString() + ((MemoryUnitTagLimit > 0) ? " of " + MemoryUnitTagLimit.ToString() : "") + " tags...");

                        if (ASentCount < ACount)
                        {
                            IsSuccess = true;
                            break;
                        }
                    }
                }
                catch (Exception E) { IsSuccess = false; AErrorMessage = "Exception while downloading BioProbe board tags:\r\n" + E.Message; }
                finally
                {
                    if (ct.IsCancellationRequested) { IsSuccess = false; AErrorMessage = "Operation canceled."; }
                    if (IsSuccess) AErrorMessage = string.Empty;
                    OnStatusChanged?.Invoke(false, IsSuccess ? "Downloaded " + ADownloaded.ToString() + " tags." : AErrorMessage);
                    OnComplete?.Invoke(IsSuccess, AErrorMessage);
                }
            });
            return tCombinedDataReceivedEvent;
        }
        #endregion
    }
}
