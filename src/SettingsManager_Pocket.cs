using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using static DeviceMan.MainForm;

namespace DeviceMan
{
    /// <summary>
    /// Reads and sets a Pocket reader's settings through its menu. ESC then CR opens the menu,
    /// which lists the settings with their values ("  Memory:            enabled"); a key toggles
    /// a setting and the reader answers with its line ('m' memory "  Memory: enabled", 'b'
    /// BioTherm, 't' store temperature), 'd' downloads the memory (ended by "Done"), 'e' erases it
    /// after 'y' confirms ("DELETING... Done"), both answered "  Memory: disabled" with the memory
    /// off, and 'x' leaves a menu. The memory keys and replies are those of the Tag Memory
    /// Manager's Pocket download and erase.
    /// </summary>
    public class SettingsManager_Pocket
    {
        #region UI and code separator

        /// <summary>
        /// BioTherm Detection
        /// </summary>
        public class tBioThermDetection : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "BioTherm Detection:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string[] ParsingValues => new string[] { "disabled", "enabled" };
            /// <summary>
            /// The menu key toggles the setting, whichever way it goes.
            /// </summary>
            public override string Command(bool AValue) => "b";
            public override string[] ParsingStrings => new string[] { "  BioTherm:" };
        }

        /// <summary>
        /// Memory Enabled
        /// </summary>
        public class tMemoryEnabled : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Memory:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string[] ParsingValues => new string[] { "disabled", "enabled" };
            public override string Command(bool AValue) => "m";
            public override string[] ParsingStrings => new string[] { "  Memory:" };
        }

        /// <summary>
        /// Store Temperature To Memory
        /// </summary>
        public class tStoreTempToMemoryEnabled : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Store Temperature To Memory:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string[] ParsingValues => new string[] { "disabled", "enabled" };
            public override string Command(bool AValue) => "t";
            public override string[] ParsingStrings => new string[] { "  Store Temperature:" };
        }

        public class tSettings : SettingsManager_BaseSettings
        {
            // params
            public tBioThermDetection BioThermDetection = new tBioThermDetection();
            public tMemoryEnabled MemoryEnabled = new tMemoryEnabled();
            public tStoreTempToMemoryEnabled StoreTempToMemoryEnabled = new tStoreTempToMemoryEnabled();

            public tSettings() : base("Pocket reader", true)
            {
                ParamsList = new List<SettingsManager_BaseParam>() {
                    // params
                    BioThermDetection,
                    MemoryEnabled,
                    StoreTempToMemoryEnabled };
            }

        }

        /// <summary>
        /// ESC then CR, 200 ms apart, as the Tag Memory Manager opens the menu.
        /// </summary>
        private static void DoOpenMenu(Action<byte> OnSendByte)
        {
            OnSendByte?.Invoke(27);
            Thread.Sleep(200);
            OnSendByte?.Invoke(13);
        }

        /// <summary>
        /// Opens the menu and reads the settings it lists, then leaves it with 'x'.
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
                    if (!SettingsManager_IS1001.DoWaitForQuietLine(ct, RecQueue)) return;

                    DateTime Started = DateTime.Now;
                    DoOpenMenu(OnSendByte);

                    while ((!ct.IsCancellationRequested) && (!ASettings.AllDetected) &&
                            (Started.AddMilliseconds(3000) > DateTime.Now))
                    {
                        if (RecQueue.TryDequeue(out string RecString)) ASettings.ParseValue(RecString);
                        else Thread.Sleep(50);
                    }

                    // The menu is left whether or not it answered, so the reader is not left in it.
                    OnSendString?.Invoke("x");
                }
                catch (Exception E) { ASettings.ErrorMessage = "Exception while reading Pocket reader settings:\r\n" + E.Message; }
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

        /// <summary>
        /// Opens the menu, and when the setting the menu lists differs from AValue presses its
        /// key and waits for the menu to list AValue; then leaves the menu.
        /// </summary>
        private static DeviceManager_DataReceivedEventHandler DoStartSettingParamAsync<T>(CancellationToken ct, bool AValue, string AName, Action<byte> OnSendByte, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<bool, string> OnComplete) where T : SettingsManager_ToggleSwitchParam, new()
        {
            ConcurrentQueue<string> RecQueue = new ConcurrentQueue<string>();
            DeviceManager_DataReceivedEventHandler ARecLine = (AString) => RecQueue.Enqueue(AString);
            Task.Factory.StartNew(() =>
            {
                bool IsSuccess = false;
                string AMessage = "Pocket reader not responding.";
                try
                {
                    OnActiveChanged?.Invoke(true);
                    if (!SettingsManager_IS1001.DoWaitForQuietLine(ct, RecQueue)) return;

                    DateTime Started = DateTime.Now;
                    DoOpenMenu(OnSendByte);

                    bool F_KeySent = false;
                    while ((!ct.IsCancellationRequested) && (Started.AddMilliseconds(3000) > DateTime.Now))
                    {
                        if (RecQueue.TryDequeue(out string RecString))
                        {
                            // A fresh parameter for each line, so only a line listing the setting
                            // counts.
                            T AParam = new T();
                            AParam.ParseValue(RecString);
                            if (!AParam.ParamDetected) continue;
                            if (AParam.ParamValid && (AParam.ParamValue == AValue))
                            {
                                IsSuccess = true;
                                AMessage = AName + (AValue ? " enabled." : " disabled.");
                                break;
                            }
                            // The key is pressed once; the line answering it must show the change.
                            if (F_KeySent)
                            {
                                AMessage = "Pocket reader did not change " + AName.ToLower() + " setting.";
                                break;
                            }
                            OnSendString?.Invoke(AParam.Command(AValue));
                            F_KeySent = true;
                            Started = DateTime.Now;
                        }
                        else Thread.Sleep(50);
                    }

                    OnSendString?.Invoke("x");
                }
                catch (Exception E) { IsSuccess = false; AMessage = "Exception while setting Pocket reader parameter:\r\n" + E.Message; }
                finally
                {
                    if (ct.IsCancellationRequested) { IsSuccess = false; AMessage = "Operation canceled."; }
                    OnActiveChanged?.Invoke(false);
                    OnComplete?.Invoke(IsSuccess, AMessage);
                }
            });
            return ARecLine;
        }

        public static DeviceManager_DataReceivedEventHandler StartSetingBioThermParamAsync(CancellationToken ct, bool F_Enabled, Action<byte> OnSendByte, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<bool, string> OnComplete)
        {
            return DoStartSettingParamAsync<tBioThermDetection>(ct, F_Enabled, "BioTherm detection", OnSendByte, OnSendString, OnActiveChanged, OnComplete);
        }

        public static DeviceManager_DataReceivedEventHandler StartSetingMemoryParamAsync(CancellationToken ct, bool F_Enabled, Action<byte> OnSendByte, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<bool, string> OnComplete)
        {
            return DoStartSettingParamAsync<tMemoryEnabled>(ct, F_Enabled, "Memory", OnSendByte, OnSendString, OnActiveChanged, OnComplete);
        }

        public static DeviceManager_DataReceivedEventHandler StartSetingStoreTemperatureInMemoryParamAsync(CancellationToken ct, bool F_Enabled, Action<byte> OnSendByte, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<bool, string> OnComplete)
        {
            return DoStartSettingParamAsync<tStoreTempToMemoryEnabled>(ct, F_Enabled, "Storing temperature to memory", OnSendByte, OnSendString, OnActiveChanged, OnComplete);
        }

        /// <summary>
        /// Opens the menu and presses 'd' 200 ms after CR, and answers the reader as the Tag Memory
        /// Manager download does: "  Memory: disabled" with 'm', "  Memory: enabled" with 'd', and
        /// "Done" with 'x', which ends the download. The records go to the terminal. The wait
        /// restarts with every line.
        /// </summary>
        public static DeviceManager_DataReceivedEventHandler StartDownloadingMemoryAsync(CancellationToken ct, Action<byte> OnSendByte, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<bool, string> OnComplete)
        {
            ConcurrentQueue<string> RecQueue = new ConcurrentQueue<string>();
            DeviceManager_DataReceivedEventHandler ARecLine = (AString) => RecQueue.Enqueue(AString);
            Task.Factory.StartNew(() =>
            {
                bool IsSuccess = false;
                string AMessage = "Pocket reader not responding.";
                try
                {
                    OnActiveChanged?.Invoke(true);
                    if (!SettingsManager_IS1001.DoWaitForQuietLine(ct, RecQueue)) return;

                    DateTime LastReceived = DateTime.Now;
                    DoOpenMenu(OnSendByte);
                    Thread.Sleep(200);
                    OnSendString?.Invoke("d");

                    while ((!ct.IsCancellationRequested) && (LastReceived.AddMilliseconds(5000) > DateTime.Now))
                    {
                        if (RecQueue.TryDequeue(out string RecString))
                        {
                            LastReceived = DateTime.Now;
                            if (RecString.Equals("Done"))
                            {
                                OnSendString?.Invoke("x");
                                IsSuccess = true;
                                AMessage = "Pocket reader memory downloaded.";
                                break;
                            }
                            else if (RecString.Equals("  Memory: disabled"))
                            {
                                OnSendString?.Invoke("m");
                            }
                            else if (RecString.Equals("  Memory: enabled"))
                            {
                                OnSendString?.Invoke("d");
                            }
                        }
                        else Thread.Sleep(50);
                    }
                }
                catch (Exception E) { IsSuccess = false; AMessage = "Exception while downloading Pocket reader memory:\r\n" + E.Message; }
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
        /// Opens the menu and presses 'e' and 'y' 200 ms apart after CR, and answers the reader as
        /// the Tag Memory Manager erase does: "Memory: disabled" with 'm', "Memory: enabled" with
        /// 'e' and 'y' 100 ms apart, and "DELETING... Done" with two 'x', which ends the erase.
        /// </summary>
        public static DeviceManager_DataReceivedEventHandler StartErasingEntireMemoryAsync(CancellationToken ct, Action<byte> OnSendByte, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<bool, string> OnComplete)
        {
            ConcurrentQueue<string> RecQueue = new ConcurrentQueue<string>();
            DeviceManager_DataReceivedEventHandler ARecLine = (AString) => RecQueue.Enqueue(AString);
            Task.Factory.StartNew(() =>
            {
                bool IsSuccess = false;
                string AMessage = "Pocket reader not responding.";
                try
                {
                    OnActiveChanged?.Invoke(true);
                    if (!SettingsManager_IS1001.DoWaitForQuietLine(ct, RecQueue)) return;

                    DateTime LastReceived = DateTime.Now;
                    DoOpenMenu(OnSendByte);
                    Thread.Sleep(200);
                    OnSendString?.Invoke("e");
                    Thread.Sleep(200);
                    OnSendString?.Invoke("y");

                    while ((!ct.IsCancellationRequested) && (LastReceived.AddMilliseconds(7000) > DateTime.Now))
                    {
                        if (RecQueue.TryDequeue(out string RecString))
                        {
                            LastReceived = DateTime.Now;
                            if (RecString.Contains("DELETING...") && RecString.Contains("Done"))
                            {
                                Thread.Sleep(100);
                                OnSendString?.Invoke("x");
                                Thread.Sleep(100);
                                OnSendString?.Invoke("x");
                                IsSuccess = true;
                                AMessage = "Pocket reader memory erased.";
                                break;
                            }
                            else if (RecString.Contains("Memory: disabled"))
                            {
                                OnSendString?.Invoke("m");
                            }
                            else if (RecString.Contains("Memory: enabled"))
                            {
                                OnSendString?.Invoke("e");
                                Thread.Sleep(100);
                                OnSendString?.Invoke("y");
                            }
                        }
                        else Thread.Sleep(50);
                    }
                }
                catch (Exception E) { IsSuccess = false; AMessage = "Exception while erasing Pocket reader memory:\r\n" + E.Message; }
                finally
                {
                    if (ct.IsCancellationRequested) { IsSuccess = false; AMessage = "Operation canceled."; }
                    OnActiveChanged?.Invoke(false);
                    OnComplete?.Invoke(IsSuccess, AMessage);
                }
            });
            return ARecLine;
        }
        #endregion
    }
}
