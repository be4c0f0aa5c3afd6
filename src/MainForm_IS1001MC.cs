/*
 * Drives IS1001-MC operations from the main form: reading settings, syncing the controller clock,
 * factory reset, memory erases, live diagnostics, tag download and firmware update offers. Most
 * operations follow one pattern: a CancellationTokenSource and a modal FProcess window are
 * created, a SettingsManager_IS1001MC Start method receives callbacks for sending data and
 * reporting progress, and the returned handlers are subscribed to the form's receive events while
 * ShowDialog blocks. Worker callbacks reach the UI through Invoke, and the completion callback
 * closes the window, which lets ShowDialog return so the handlers can be unsubscribed. The methods
 * share the AProcessForm field, Settings_IS1001MC and the F_LiveDiagsActive flag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;

namespace DeviceMan
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Reads every setting from the controller into Settings_IS1001MC, then refreshes the
        /// display and may check the clock and offer firmware updates. Returns only after the
        /// progress dialog has closed.
        /// </summary>
        private void DeviceManager_IS1001MC_GetSettingsAsync()
        {
            // Cancel only sets this token; the operation stops on its own side and then calls the
            // completion callback, which is what closes the dialog.
            System.Threading.CancellationTokenSource cts = new System.Threading.CancellationTokenSource();
            AProcessForm = new FProcess("IS1001-MC Settings")
            {
                Message = "Reading present IS1001-MC settings...",
                OnCancel = () =>
                {
                    // The window is not closed here, because the completion callback closes it
                    // once the operation has wound down.
                    AProcessForm.SetMessage("Cancelling...");
                    cts.Cancel();
                    return false;
                },
            };
            // The four callbacks send single bytes, send strings, show or hide the busy animation
            // through Invoke, and report the final result. The returned object carries two
            // handlers, one for parsed data and one for low-level data.
            tCombinedDataReceivedEvent SettingsEvent =
                SettingsManager_IS1001MC.StartReadingSettingsAsync(cts.Token, (byte AByte) => { DoThreadSendByte(AByte); }, (string AString) => { DoThreadSendString(AString); }, (bool IsActive) => { this.Invoke(new System.Windows.Forms.MethodInvoker(() => { AProcessForm?.AnimationVisible(IsActive); })); }, (bool IsSuccess, SettingsManager_IS1001MC.tSettings ASettings) =>
                {
                    // The dialog is closed in its own Invoke before the settings are applied, so
                    // any message box below appears after the progress window is gone.
                    this.Invoke(new System.Windows.Forms.MethodInvoker(() => { AProcessForm?.Close(); }));
                    this.Invoke(new System.Windows.Forms.MethodInvoker(() =>
                    {
                        // The result is stored on failure too, so the display always reflects the
                        // latest read attempt.
                        Settings_IS1001MC = ASettings;
                        if (IsSuccess)
                        {
                            {
                                // Only nodes that reported are considered when deriving the shared
                                // unique mode and delay.
                                var nod = Settings_IS1001MC.NodeSettings.Where(x => x.NodeReported);
                                // The controller-level value is copied only when every reporting
                                // node detected the parameter and all agree. For example, node
                                // values 3, 3, 3 set UniqueMode to 3, while 3 and 5 leave it
                                // unchanged. With no reporting nodes, All is true but
                                // FirstOrDefault gives null, so nothing changes.
                                if (nod.All(x => x.NodeUniqueMode.ParamDetected)) { var nnd = nod.FirstOrDefault(); if (nnd != null && nod.All(x => x.NodeUniqueMode.ParamValue == nnd.NodeUniqueMode.ParamValue)) { Settings_IS1001MC.UniqueMode.ParamValue = nnd.NodeUniqueMode.ParamValue; } }
                                // Same agreement rule as the unique mode, applied to the unique
                                // delay.
                                if (nod.All(x => x.NodeUniqueDelay.ParamDetected)) { var nnd = nod.FirstOrDefault(); if (nnd != null && nod.All(x => x.NodeUniqueDelay.ParamValue == nnd.NodeUniqueDelay.ParamValue)) { Settings_IS1001MC.UniqueDelay.ParamValue = nnd.NodeUniqueDelay.ParamValue; } }
                            }
                            // The display is refreshed before any error box, so the user can see
                            // the values the warning refers to.
                            DeviceManager_IS1001MC_UpdateParamsEvent?.Invoke(true);
                            if (!Settings_IS1001MC.AllValid) { System.Windows.Forms.MessageBox.Show(Settings_IS1001MC.ErrorMessage + "\r\n\r\nDisplayed settings may be inaccurate.", "IS1001-MC Settings", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error); }

                            // The clock and firmware checks are skipped while live diagnostics has
                            // the device. DoLiveDiagsAsync sets this flag for as long as its
                            // window is open.
                            if (F_LiveDiagsActive == false)
                            {
                                // The clock is checked only when no firmware update was started
                                // and a date/time was actually read. MinValue marks a clock that
                                // was not read.
                                if ((DeviceManager_IS1001MC_CheckNewerFirmware() == false) && (ASettings.ControllerInformation.PresentDateTime != System.DateTime.MinValue))
                                {
                                    // Allows one minute of drift either way. With the PC at
                                    // 10:00:00, a controller at 10:00:50 counts as correct, while
                                    // one at 10:01:30 or 09:58:50 does not.
                                    if ((System.DateTime.Now.AddMinutes(+1.0) < ASettings.ControllerInformation.PresentDateTime) || (System.DateTime.Now > ASettings.ControllerInformation.PresentDateTime.AddMinutes(+1.0)))
                                    {
                                        DeviceManager_IS1001MC_DateTimeCorrectEvent?.Invoke(false);
                                        // Automatic sync depends on the user preference.
                                        // SetDateTimeAsync still asks through
                                        // DeviceManager_AskUserSetDateTime, using the MTLong
                                        // message type.
                                        if (AppSettings.SyncReaderDateTimeUponConnection) { DeviceManager_IS1001MC_SetDateTimeAsync(tMessageType.MTLong); }
                                    }
                                    else { DeviceManager_IS1001MC_DateTimeCorrectEvent?.Invoke(true); }
                                }
                            }
                        }
                        else
                        {
                            // The parameter view is refreshed on failure as well, so it shows the
                            // result stored above.
                            DeviceManager_IS1001MC_UpdateParamsEvent?.Invoke(true);
                            System.Windows.Forms.MessageBox.Show("Unable to communicate with IS1001-MC Master Controller or connected device is of an incorrect type.\r\n\r\nVerify selected reader type and connection settings.", "IS1001-MC Settings", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        }
                    }));
                });
            // Handlers must be attached before ShowDialog, because ShowDialog blocks until the
            // operation finishes.
            DeviceManager_IS1001MC_DataReceivedEvent += SettingsEvent.DataReceivedEvent;
            DeviceManager_IS1001MC_LowLevelDataReceivedEvent += SettingsEvent.LowLevelDataReceivedEvent;
            AProcessForm.ShowDialog();
            // Detaching after the dialog closes keeps later device traffic from reaching the
            // finished read.
            DeviceManager_IS1001MC_DataReceivedEvent -= SettingsEvent.DataReceivedEvent;
            DeviceManager_IS1001MC_LowLevelDataReceivedEvent -= SettingsEvent.LowLevelDataReceivedEvent;
        }



        /// <summary>
        /// Sets the controller clock to the PC's time, but only after
        /// DeviceManager_AskUserSetDateTime returns true for the given message type.
        /// </summary>
        private void DeviceManager_IS1001MC_SetDateTimeAsync(tMessageType AMessageType)
        {
            if (DeviceManager_AskUserSetDateTime("Controller", AMessageType))
            {
                string ATitle = "Controller Date/Time";
                System.Threading.CancellationTokenSource cts = new System.Threading.CancellationTokenSource();
                AProcessForm = new FProcess(ATitle)
                {
                    Message = "Syncronizing controller date/time...",
                    OnCancel = () =>
                    {
                        AProcessForm.SetMessage("Cancelling...");
                        cts.Cancel();
                        return false;
                    },
                };
                // DateTime.Now is captured once, when the operation starts. Only the parsed data
                // event is used here; no byte or low-level handler is involved.
                DeviceManager_DataReceivedEventHandler DataReceivedEvent =
                    SettingsManager_IS1001MC.StartSettingDateTimeAsync(cts.Token, System.DateTime.Now, (string AString) => { DoThreadSendString(AString); }, (bool IsActive) => { this.Invoke(new System.Windows.Forms.MethodInvoker(() => { AProcessForm?.AnimationVisible(IsActive); })); }, (bool IsSuccess, string MessageStr) =>
                    {
                        this.Invoke(new System.Windows.Forms.MethodInvoker(() => { AProcessForm?.Close(); }));
                        this.Invoke(new System.Windows.Forms.MethodInvoker(() =>
                        {
                            // Only a successful sync marks the clock as correct. On failure the
                            // earlier incorrect state stays in place.
                            if (IsSuccess) { DeviceManager_IS1001MC_DateTimeCorrectEvent?.Invoke(true); }
                            // The icon follows the outcome, and the text comes from the settings
                            // manager in both cases.
                            System.Windows.Forms.MessageBox.Show(MessageStr, ATitle, System.Windows.Forms.MessageBoxButtons.OK, IsSuccess ? System.Windows.Forms.MessageBoxIcon.Information : System.Windows.Forms.MessageBoxIcon.Error);
                        }));
                    });
                DeviceManager_IS1001MC_DataReceivedEvent += DataReceivedEvent;
                AProcessForm.ShowDialog();
                DeviceManager_IS1001MC_DataReceivedEvent -= DataReceivedEvent;
            }
        }



        /// <summary>
        /// Resets the controller to factory parameters after a Yes/No confirmation, then reloads
        /// the settings if the reset succeeded.
        /// </summary>
        private void DeviceManager_IS1001MC_ResetFactoryDefaults()
        {
            if (System.Windows.Forms.MessageBox.Show("Reset To Factory Default Parameters?", "Factory Default Parameters", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning, System.Windows.Forms.MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.Yes)
            {
                System.Threading.CancellationTokenSource cts = new System.Threading.CancellationTokenSource();
                AProcessForm = new FProcess("Reset To Factory Default Parameters")
                {
                    Message = "Resetting to factory default parameters...",
                    OnCancel = () =>
                    {
                        AProcessForm.SetMessage("Cancelling...");
                        cts.Cancel();
                        return false;
                    },
                };
                // Besides the usual send, animation and completion callbacks, this operation has a
                // status callback that rewrites the dialog text as the reset moves through its
                // stages.
                DeviceManager_DataReceivedEventHandler DataReceivedEvent =
                    SettingsManager_IS1001MC.StartResettingParametersToDefaultAsync(cts.Token, (string AString) => { DoThreadSendString(AString); }, (bool IsActive) => { this.Invoke(new System.Windows.Forms.MethodInvoker(() => { AProcessForm?.AnimationVisible(IsActive); })); }, (string StatusMessage) => { this.Invoke(new System.Windows.Forms.MethodInvoker(() => { AProcessForm?.SetMessage(StatusMessage); })); }, (bool IsSuccess, string MessageStr) =>
                    {
                        this.Invoke(new System.Windows.Forms.MethodInvoker(() => { AProcessForm?.Close(); }));
                        this.Invoke(new System.Windows.Forms.MethodInvoker(() => { System.Windows.Forms.MessageBox.Show(MessageStr, "Reset To Factory Default Parameters", System.Windows.Forms.MessageBoxButtons.OK, IsSuccess ? System.Windows.Forms.MessageBoxIcon.Information : System.Windows.Forms.MessageBoxIcon.Error); }));
                        // Settings are cleared to a fresh tSettings before re-reading, so nothing
                        // from before the reset is shown. Because Invoke is synchronous, the
                        // thread running this callback waits until the nested read dialog closes.
                        // That read also replaces AProcessForm.
                        if (IsSuccess == true) { this.Invoke(new System.Windows.Forms.MethodInvoker(() => { Settings_IS1001MC = new SettingsManager_IS1001MC.tSettings(); DeviceManager_IS1001MC_GetSettingsAsync(); })); }
                    });
                DeviceManager_IS1001MC_DataReceivedEvent += DataReceivedEvent;
                AProcessForm.ShowDialog();
                DeviceManager_IS1001MC_DataReceivedEvent -= DataReceivedEvent;
            }
        }



        /// <summary>
        /// Erases the whole Master Controller memory after confirmation and reports the result in a
        /// message box. No settings are re-read afterwards.
        /// </summary>
        private void DeviceManager_IS1001MC_EraseEntireMemory()
        {
            string ATitle = "Master Controller Memory Erase";
            if (System.Windows.Forms.MessageBox.Show("Erase entire Master Controller memory?", ATitle, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning, System.Windows.Forms.MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.Yes)
            {
                System.Threading.CancellationTokenSource cts = new System.Threading.CancellationTokenSource();
                AProcessForm = new FProcess(ATitle)
                {
                    Message = "Erasing memory...",
                    OnCancel = () =>
                    {
                        AProcessForm.SetMessage("Cancelling...");
                        cts.Cancel();
                        return false;
                    },
                };
                // The same flow as the factory reset, but without a status callback, so the dialog
                // text stays at its initial message.
                DeviceManager_DataReceivedEventHandler DataReceivedEvent =
                    SettingsManager_IS1001MC.StartErasingEntireMemoryAsync(cts.Token, (string AString) => { DoThreadSendString(AString); }, (bool IsActive) => { this.Invoke(new System.Windows.Forms.MethodInvoker(() => { AProcessForm?.AnimationVisible(IsActive); })); }, (bool IsSuccess, string MessageStr) =>
                    {
                        this.Invoke(new System.Windows.Forms.MethodInvoker(() => { AProcessForm?.Close(); }));
                        // Success and failure both end in a message box, with the icon chosen by
                        // IsSuccess.
                        this.Invoke(new System.Windows.Forms.MethodInvoker(() => { System.Windows.Forms.MessageBox.Show(MessageStr, ATitle, System.Windows.Forms.MessageBoxButtons.OK, IsSuccess ? System.Windows.Forms.MessageBoxIcon.Information : System.Windows.Forms.MessageBoxIcon.Error); }));
                    });
                DeviceManager_IS1001MC_DataReceivedEvent += DataReceivedEvent;
                AProcessForm.ShowDialog();
                DeviceManager_IS1001MC_DataReceivedEvent -= DataReceivedEvent;
            }
        }



        /// <summary>
        /// Erases only the backup tag memory, with the same confirm, progress and result flow as
        /// the full erase.
        /// </summary>
        private void DeviceManager_IS1001MC_EraseBackupMemory()
        {
            string ATitle = "Master Controller Backup Tag Memory Erase";
            if (System.Windows.Forms.MessageBox.Show("Erase Master Controller backup tag memory?", ATitle, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning, System.Windows.Forms.MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.Yes)
            {
                System.Threading.CancellationTokenSource cts = new System.Threading.CancellationTokenSource();
                AProcessForm = new FProcess(ATitle)
                {
                    Message = "Erasing memory...",
                    OnCancel = () =>
                    {
                        AProcessForm.SetMessage("Cancelling...");
                        cts.Cancel();
                        return false;
                    },
                };
                // Only the erase command differs from the full erase. The callbacks and event
                // wiring are the same.
                DeviceManager_DataReceivedEventHandler DataReceivedEvent =
                    SettingsManager_IS1001MC.StartErasingBackupTagMemoryAsync(cts.Token, (string AString) => { DoThreadSendString(AString); }, (bool IsActive) => { this.Invoke(new System.Windows.Forms.MethodInvoker(() => { AProcessForm?.AnimationVisible(IsActive); })); }, (bool IsSuccess, string MessageStr) =>
                    {
                        this.Invoke(new System.Windows.Forms.MethodInvoker(() => { AProcessForm?.Close(); }));
                        this.Invoke(new System.Windows.Forms.MethodInvoker(() => { System.Windows.Forms.MessageBox.Show(MessageStr, ATitle, System.Windows.Forms.MessageBoxButtons.OK, IsSuccess ? System.Windows.Forms.MessageBoxIcon.Information : System.Windows.Forms.MessageBoxIcon.Error); }));
                    });
                DeviceManager_IS1001MC_DataReceivedEvent += DataReceivedEvent;
                AProcessForm.ShowDialog();
                DeviceManager_IS1001MC_DataReceivedEvent -= DataReceivedEvent;
            }
        }



        /// <summary>
        /// Runs live diagnostics in an FLiveDiags window instead of an FProcess dialog. The
        /// operation keeps running until that window is closed.
        /// </summary>
        private void DeviceManager_IS1001MC_DoLiveDiagsAsync()
        {
            System.Threading.CancellationTokenSource cts = new System.Threading.CancellationTokenSource();
            // Two options are left empty here: an empty string and a transparent colour.
            FLiveDiags ALiveDiagsForm = new FLiveDiags("IS1001-MC Controller Live Diagnostics", "", System.Drawing.Color.Transparent, AppSettings);
            // The operation starts from the saved command bytes in AppSettings.LiveDiagsSettings.
            // Diagnostic data and clear requests go straight to the diagnostics window, without
            // Invoke.
            tLiveDiagsCombinedEvent LiveDiagsEvent =
                SettingsManager_IS1001MC.StartLiveDiagsAsync(cts.Token, AppSettings.LiveDiagsSettings, (byte AByte) => { DoThreadSendByte(AByte); }, (tLiveDiagsStatus Status) =>
                {
                    // Success, Idle and User all count as a finished scan, and Error reports a
                    // communications fault. Any other status shows no message. The box is owned by
                    // the active form when there is one, so it appears above the diagnostics
                    // window.
                    if ((Status == tLiveDiagsStatus.LDSSuccess) || (Status == tLiveDiagsStatus.LDSIdle) || (Status == tLiveDiagsStatus.LDSUser)) { System.Windows.Forms.MessageBox.Show((Form.ActiveForm != null) ? Form.ActiveForm : this, "All tag locations have been scanned.", "Live Diagnostics", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information); }
                    else if (Status == tLiveDiagsStatus.LDSError) { System.Windows.Forms.MessageBox.Show((Form.ActiveForm != null) ? Form.ActiveForm : this, "Communications error during scan...", "Live Diagnostics", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error); }
                }, (tLiveDiagsData LDData) => { ALiveDiagsForm.DoProcessDiags(LDData); }, () => { ALiveDiagsForm.DoClearAll(); });
            // Closing the window cancels the operation and sets F_CanClose, which allows the
            // window to close.
            ALiveDiagsForm.OnClosingEvent += () => { cts.Cancel(); ALiveDiagsForm.F_CanClose = true; };
            // Lets the diagnostics window send bytes directly through DoSendByte.
            ALiveDiagsForm.OnSendByteEvent += DoSendByte;
            // The running operation receives setting changes first, so it uses the new settings
            // right away.
            ALiveDiagsForm.OnSettingsChangedEvent += LiveDiagsEvent.SettingsChangedEvent;
            // Changed settings are saved as command bytes, so the next session starts with them. A
            // null settings object is not saved.
            ALiveDiagsForm.OnSettingsChangedEvent += (tLiveDiagsSettings Settings) => { if (Settings != null) { AppSettings.LiveDiagsSettings = Settings.CommandBytes(); AppSettings_Store(); } };
            // The timer event and received bytes are fed to both the window and the operation.
            // Low-level data goes only to the operation.
            DeviceManager_IS1001MC_SystemTimerEvent += ALiveDiagsForm.SystemTimerEvent;
            DeviceManager_IS1001MC_ByteReceivedEvent += ALiveDiagsForm.ByteReceivedEvent;
            DeviceManager_IS1001MC_ByteReceivedEvent += LiveDiagsEvent.ByteReceivedEvent;
            DeviceManager_IS1001MC_LowLevelDataReceivedEvent += LiveDiagsEvent.LowLevelDataReceivedEvent;
            {   // Forces hiding of data traffic while live diagnostics are shown.
                // The current traffic-hiding choices are saved so they can be restored once the
                // diagnostics window closes.
                bool F_h = F_TrafBoxHideTransmitted; bool F_s = F_TrafBoxHideReceived;
                // F_LiveDiagsActive stays true only while the modal window is open.
                // GetSettingsAsync checks it to skip the clock and firmware checks.
                F_TrafBoxHideTransmitted = true; F_TrafBoxHideReceived = true; F_LiveDiagsActive = true; ALiveDiagsForm.ShowDialog(); F_LiveDiagsActive = false;
                // Restores the user's traffic-hiding choices in reverse order of saving.
                F_TrafBoxHideReceived = F_s; F_TrafBoxHideTransmitted = F_h;
            }
            // Every handler added to the device events is removed here. The closing handler and
            // the settings-saving handler remain attached to the window.
            ALiveDiagsForm.OnSendByteEvent -= DoSendByte;
            ALiveDiagsForm.OnSettingsChangedEvent -= LiveDiagsEvent.SettingsChangedEvent;
            DeviceManager_IS1001MC_SystemTimerEvent -= ALiveDiagsForm.SystemTimerEvent;
            DeviceManager_IS1001MC_ByteReceivedEvent -= ALiveDiagsForm.ByteReceivedEvent;
            DeviceManager_IS1001MC_ByteReceivedEvent -= LiveDiagsEvent.ByteReceivedEvent;
            DeviceManager_IS1001MC_LowLevelDataReceivedEvent -= LiveDiagsEvent.LowLevelDataReceivedEvent;
        }



        /// <summary>
        /// Downloads stored tags in blocks of BlockSize, starting at address 0. OnTagsReceived gets
        /// each decoded batch, and OnComplete gets (cancelled, success, error message).
        /// </summary>
        private void DeviceManager_IS1001MC_DownloadTagsASync(string ATitle, string AProcessName, ushort BlockSize, Action<List<tDecodedTag>> OnTagsReceived, Action<bool, bool, string> OnComplete)
        {
            System.Threading.CancellationTokenSource cts = new System.Threading.CancellationTokenSource();
            AProcessForm = new FProcess(ATitle)
            {
                Message = AProcessName,
                OnCancel = () =>
                {
                    AProcessForm.SetMessage("Cancelling...");
                    cts.Cancel();
                    return false;
                },
            };
            // The download always starts at the first address.
            int Address = 0x0000;
            // The status callback updates both the animation and the dialog text in a single
            // Invoke. Tag batches are forwarded without Invoke, so OnTagsReceived runs on whatever
            // thread the settings manager calls it from.
            tCombinedDataReceivedEvent DownloadingTagsEvent =
                SettingsManager_IS1001MC.StartDownloadingTagsAsync(cts.Token, BlockSize, Address, (byte AByte) => { DoThreadSendByte(AByte); }, (bool IsActive, string AStatus) => { this.Invoke(new System.Windows.Forms.MethodInvoker(() => { AProcessForm?.AnimationVisible(IsActive); AProcessForm?.SetMessage(AStatus); })); }, (List<tDecodedTag> TagsList) => { OnTagsReceived?.Invoke(TagsList); }, (bool IsSuccess, string AErrorMessage) =>
                {
                    this.Invoke(new System.Windows.Forms.MethodInvoker(() => { AProcessForm?.Close(); }));
                    // OnComplete runs outside Invoke, after the dialog close has been requested.
                    // Its first argument reports whether the user pressed cancel, which is
                    // separate from IsSuccess.
                    OnComplete?.Invoke(cts.IsCancellationRequested, IsSuccess, AErrorMessage);
                });
            DeviceManager_IS1001MC_DataReceivedEvent += DownloadingTagsEvent.DataReceivedEvent;
            DeviceManager_IS1001MC_LowLevelDataReceivedEvent += DownloadingTagsEvent.LowLevelDataReceivedEvent;
            AProcessForm.ShowDialog();
            DeviceManager_IS1001MC_DataReceivedEvent -= DownloadingTagsEvent.DataReceivedEvent;
            DeviceManager_IS1001MC_LowLevelDataReceivedEvent -= DownloadingTagsEvent.LowLevelDataReceivedEvent;
        }



        /// <summary>
        /// Collects the auto-update firmware files that match the connected controller, the
        /// gateway, or any node reader. It returns an empty list when settings or the update lists
        /// are missing, or when an exception is thrown.
        /// </summary>
        private List<TS19> DeviceManager_IS1001MC_GetCompatibleUpdates()
        {
            try
            {
                List<TS19> Updates = new List<TS19>();
                if ((Settings_IS1001MC != null) && (DeviceManager_FirmwareAutoUpdates != null))
                {
                    // A file counts only if LoadFromFile returns an empty result and its AppCode
                    // matches the controller's. An AppCode of 0 never matches.
                    foreach (Velnoria_FirmwareAutoUpdateFile CFile in DeviceManager_FirmwareAutoUpdates.Controller_IS1001_MC)
                    {
                        TS19 FirmwareUpdate = new TS19();
                        if (FirmwareUpdate.LoadFromFile(CFile.LocalFilePath).Length == 0)
                        {
                            if ((Settings_IS1001MC.ControllerInformation.AppCode != 0) && (FirmwareUpdate.Application.AppCode == Settings_IS1001MC.ControllerInformation.AppCode))
                            {
                                Updates.Add(FirmwareUpdate);
                            }
                        }
                    }
                    // Gateway files use the same rule, matched against the gateway's AppCode.
                    foreach (Velnoria_FirmwareAutoUpdateFile CFile in DeviceManager_FirmwareAutoUpdates.Gateway_IS1001_CBG)
                    {
                        TS19 FirmwareUpdate = new TS19();
                        if (FirmwareUpdate.LoadFromFile(CFile.LocalFilePath).Length == 0)
                        {
                            if ((Settings_IS1001MC.GatewayInformation.AppCode != 0) && (FirmwareUpdate.Application.AppCode == Settings_IS1001MC.GatewayInformation.AppCode))
                            {
                                Updates.Add(FirmwareUpdate);
                            }
                        }
                    }
                    // Reader files match when any reporting node has a non-zero AppCode equal to
                    // the file's.
                    foreach (Velnoria_FirmwareAutoUpdateFile CFile in DeviceManager_FirmwareAutoUpdates.Reader_IS1001)
                    {
                        TS19 FirmwareUpdate = new TS19();
                        if (FirmwareUpdate.LoadFromFile(CFile.LocalFilePath).Length == 0)
                        {
                            if (Settings_IS1001MC.NodeReaderInformation.Any(x => (x.AppCode != 0) && (x.AppCode == FirmwareUpdate.Application.AppCode)) && (Settings_IS1001MC != null))
                            {
                                // Matching reader files are further filtered by power mode. Mode 0
                                // accepts major version 1, and mode 1 accepts major version 2. Any
                                // other mode accepts none. Because the two tests exclude each
                                // other, a file is added at most once.
                                if ((Settings_IS1001MC.PowerMode.ParamValue == 0) && (FirmwareUpdate.Application.AppMajVersion == 1)) { Updates.Add(FirmwareUpdate); }
                                if ((Settings_IS1001MC.PowerMode.ParamValue == 1) && (FirmwareUpdate.Application.AppMajVersion == 2)) { Updates.Add(FirmwareUpdate); }
                            }
                        }
                    }
                    // Controller, gateway and node matches come back in a single list. The caller
                    // separates them again by AppCode.
                    return Updates;
                }
            }
            catch { }
            return new List<TS19>();
        }

        /// <summary>
        /// Offers the newest compatible firmware for the controller, then the gateway, then each
        /// node in index order. Returns true only when the user accepts an offer and the update has
        /// been started.
        /// </summary>
        private bool DeviceManager_IS1001MC_CheckNewerFirmware()
        {
            try
            {
                if (Settings_IS1001MC != null)
                {
                    List<TS19> Updates = DeviceManager_IS1001MC_GetCompatibleUpdates();
                    // With no compatible files, none of the FirmwareUpToDate flags are touched.
                    if (Updates.Count > 0)
                    {
                        if ((Settings_IS1001MC.ControllerInformation.AppCode != 0) && (Settings_IS1001MC.ControllerInformation.FirmwareVersionAvailable))
                        {
                            // Keeps only files for this device whose JoinedVersion is higher than
                            // the installed one.
                            List<TS19> CompatibleUpdates = Updates.Where(x => x.Application.AppCode == Settings_IS1001MC.ControllerInformation.AppCode).Where(x => x.Application.JoinedVersion > Settings_IS1001MC.ControllerInformation.JoinedVersion).ToList();
                            if (CompatibleUpdates.Count > 0)
                            {
                                Settings_IS1001MC.ControllerInformation.FirmwareUpToDate = false;
                                // The highest version is offered. For example, with installed
                                // version 4 and files 5 and 7, version 7 is offered.
                                ulong Newest = CompatibleUpdates.Max(x => x.Application.JoinedVersion);
                                TS19 FirmwareUpdate = CompatibleUpdates.FirstOrDefault(x => x.Application.JoinedVersion == Newest);
                                // If the user declines, FirmwareUpToDate stays false and the
                                // checks move on to the gateway.
                                if (System.Windows.Forms.MessageBox.Show("Newer IS1001 Master Controller firmware version is available:\r\n   " + FirmwareUpdate.Application.VersionStr + "\r\n\r\nDo you want to update firmware now?", "Firmware Update", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Information, System.Windows.Forms.MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.Yes)
                                {
                                    DeviceManager_IS1001MC_StartReaderUpdate(FirmwareUpdate);
                                    return true;
                                }
                            }
                            else { Settings_IS1001MC.ControllerInformation.FirmwareUpToDate = true; }
                        }
                        // The gateway check has the same structure as the controller check, with
                        // its own AppCode and version.
                        if ((Settings_IS1001MC.GatewayInformation.AppCode != 0) && Settings_IS1001MC.GatewayInformation.FirmwareVersionAvailable)
                        {
                            List<TS19> CompatibleUpdates = Updates.Where(x => x.Application.AppCode == Settings_IS1001MC.GatewayInformation.AppCode).Where(x => x.Application.JoinedVersion > Settings_IS1001MC.GatewayInformation.JoinedVersion).ToList();
                            if (CompatibleUpdates.Count > 0)
                            {
                                Settings_IS1001MC.GatewayInformation.FirmwareUpToDate = false;
                                ulong Newest = CompatibleUpdates.Max(x => x.Application.JoinedVersion);
                                TS19 FirmwareUpdate = CompatibleUpdates.FirstOrDefault(x => x.Application.JoinedVersion == Newest);
                                if (System.Windows.Forms.MessageBox.Show("Newer IS1001 CBG Board firmware version is available:\r\n   " + FirmwareUpdate.Application.VersionStr + "\r\n\r\nDo you want to update firmware now?", "Firmware Update", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Information, System.Windows.Forms.MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.Yes)
                                {
                                    DeviceManager_IS1001MC_StartReaderUpdate(FirmwareUpdate);
                                    return true;
                                }
                            }
                            else { Settings_IS1001MC.GatewayInformation.FirmwareUpToDate = true; }
                        }
                        // Each node is checked in turn, and the first accepted update ends the
                        // method. The filter lambdas capture i, but ToList runs them before i
                        // changes.
                        for (int i = 0; i < Settings_IS1001MC.NodeReaderInformation.Length; i++)
                        {
                            if ((Settings_IS1001MC.NodeReaderInformation[i].AppCode != 0) && Settings_IS1001MC.NodeReaderInformation[i].FirmwareVersionAvailable)
                            {
                                List<TS19> CompatibleUpdates = Updates.Where(x => x.Application.AppCode == Settings_IS1001MC.NodeReaderInformation[i].AppCode).Where(x => x.Application.JoinedVersion > Settings_IS1001MC.NodeReaderInformation[i].JoinedVersion).ToList();
                                if (CompatibleUpdates.Count > 0)
                                {
                                    Settings_IS1001MC.NodeReaderInformation[i].FirmwareUpToDate = false;
                                    ulong Newest = CompatibleUpdates.Max(x => x.Application.JoinedVersion);
                                    TS19 FirmwareUpdate = CompatibleUpdates.FirstOrDefault(x => x.Application.JoinedVersion == Newest);
                                    // Declining one node's update moves on to the next node.
                                    if (System.Windows.Forms.MessageBox.Show("Newer IS1001 Node firmware version is available:\r\n   " + FirmwareUpdate.Application.VersionStr + "\r\n\r\nDo you want to update firmware now?", "Firmware Update", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Information, System.Windows.Forms.MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.Yes)
                                    {
                                        DeviceManager_IS1001MC_StartReaderUpdate(FirmwareUpdate);
                                        return true;
                                    }
                                }
                                else { Settings_IS1001MC.NodeReaderInformation[i].FirmwareUpToDate = true; }
                            }
                        }
                    }
                }
            }
            catch { }
            // False means no update was started: nothing newer was found, every offer was
            // declined, or an exception was thrown.
            return false;
        }
    }
}
