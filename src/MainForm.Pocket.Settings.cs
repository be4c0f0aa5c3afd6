/*
 * Builds the Pocket reader's settings and memory panels and runs each reader operation as a
 * blocking, cancellable exchange over the serial link. Each operation creates a cancellation
 * source and a progress dialog stored in the shared AProcessForm field. It then starts an
 * asynchronous job from SettingsManager_Pocket that returns a data-received handler, subscribes
 * that handler, shows the dialog modally, and finally unsubscribes and disposes it. The job's
 * completion callback closes the dialog through Invoke, which ends the wait. Panel rows read
 * Settings_Pocket and refresh whenever DeviceManager_Pocket_UpdateParamsEvent is raised.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace DeviceMan
{
    partial class MainForm
    {
        /// <summary>
        /// Builds the reader panel's controls. Their order here becomes the grid row order through
        /// gridY++, starting at 0.
        /// </summary>
        private Control[] DeviceManager_PocketReader_InitializeSettings()
        {
            // Post-increment hands each constructor the current row and then advances, so the
            // first control gets row 0.
            int gridY = 0;

            // The toggle's callback ignores the parameter object and passes only the new state on.
            // That starts a blocking write with its own dialog.
            SettingsManager_Layouts.ToggleSwitchParameter BioThermDetectionParam = new SettingsManager_Layouts.ToggleSwitchParameter(
                gridY++, Settings_Pocket.BioThermDetection, (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) => { DeviceManager_PocketReader_SetBioThermParam(SetValue); });

            // This subscription is never removed. Calling the method again would add a second
            // handler that keeps updating the old control.
            DeviceManager_Pocket_UpdateParamsEvent += (bool F_ShowWarnings) => {
                BioThermDetectionParam.UpdateValue(Settings_Pocket.BioThermDetection, F_ShowWarnings);
            };

            return new Control[] {
                BioThermDetectionParam
            };
        }

        /// <summary>
        /// Memory panel rows: the memory toggle is row 0, store temperature row 1, download row 2
        /// and erase row 3.
        /// </summary>
        private Control[] DeviceManager_PocketMemory_InitializeSettings()
        {
            int gridY = 0;

            // Toggling memory goes through SetMemoryParam, which also rereads all settings
            // afterwards. The store-temperature toggle only reports its result.
            SettingsManager_Layouts.ToggleSwitchParameter MemoryEnabledParam = new SettingsManager_Layouts.ToggleSwitchParameter(
                gridY++, Settings_Pocket.MemoryEnabled, (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) => { DeviceManager_PocketReader_SetMemoryParam(SetValue); });

            SettingsManager_Layouts.ToggleSwitchParameter StoreTempToMemoryEnabledParam = new SettingsManager_Layouts.ToggleSwitchParameter(
                gridY++, Settings_Pocket.StoreTempToMemoryEnabled, (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) => { DeviceManager_PocketReader_SetStoreTempToMemoryEnabledParam(SetValue); });

            // Both buttons ignore the string their callback receives. Pressing Start runs the full
            // download or erase flow.
            SettingsManager_Layouts.SingleButtonParameter DownloadAllMemoryParam = new SettingsManager_Layouts.SingleButtonParameter(
                gridY++, "Download Entire Memory", "Start", (string Str) => { DeviceManager_PocketReader_DownloadEntireMemory(); });

            SettingsManager_Layouts.SingleButtonParameter EraseAllMemoryParam = new SettingsManager_Layouts.SingleButtonParameter(
                gridY++, "Erase Entire Memory", "Start", (string Str) => { DeviceManager_PocketReader_EraseEntireMemory(); });

            // Only the two toggles follow device state. The download and erase buttons have no
            // value to refresh.
            DeviceManager_Pocket_UpdateParamsEvent += (bool F_ShowWarnings) => {
                MemoryEnabledParam.UpdateValue(Settings_Pocket.MemoryEnabled, F_ShowWarnings);
                StoreTempToMemoryEnabledParam.UpdateValue(Settings_Pocket.StoreTempToMemoryEnabled, F_ShowWarnings);
            };

            // The array order matches the row numbers assigned above.
            return new Control[] {
                MemoryEnabledParam, StoreTempToMemoryEnabledParam, DownloadAllMemoryParam, EraseAllMemoryParam
            };
        }

        /// <summary>
        /// Blocks on a modal progress dialog until the read finishes or is cancelled. Replies reach
        /// the read through the data-received event only while the dialog is open.
        /// </summary>
        private void DeviceManager_PocketReader_GetSettingsAsync()
        {
            // Each call makes its own source, so cancelling one operation cannot affect a later
            // one.
            CancellationTokenSource ACancellationTokenSource = new CancellationTokenSource();

            // Stored in the field so that the cancel delegate and the worker callbacks, which read
            // the field, reach this dialog. A nested operation can replace the field while this
            // one is still open.
            AProcessForm = new FProcess("Pocket Reader Settings")
            {
                Message = "Reading present Pocket reader settings...",
                OnCancel = new FProcess.OnCancelDelegate(delegate ()
                {
                    AProcessForm.SetMessage("Cancelling...");
                    ACancellationTokenSource.Cancel();
                    // Returning false keeps the dialog open after Cancel. The completion callback
                    // is what closes it, so the serial exchange has ended before control returns.
                    return false; //do not do auto-close
                })
            };

            // Starts the read and returns the handler through which reader replies must be fed.
            // Outgoing bytes and strings go through DoThreadSendByte and DoThreadSendString.
            DeviceManager_DataReceivedEventHandler EvHandler = SettingsManager_Pocket.StartReadingSettingsAsync(
                ACancellationTokenSource.Token,
                (byte AByte) => { DoThreadSendByte(AByte); },
                (string AString) => { DoThreadSendString(AString); },
                (bool IsActive) => {
                    // The callbacks run on a worker thread, so every UI change is marshalled
                    // through Invoke.
                    Invoke(new MethodInvoker(delegate ()
                    {
                        // The null-conditional call skips the update when the field holds no
                        // dialog.
                        AProcessForm?.AnimationVisible(IsActive);
                    }));
                },
                (SettingsManager_Pocket.tSettings ASettings) => {
                    // Closing the dialog is what lets ShowDialog below return. The settings update
                    // follows as a separate Invoke after it.
                    Invoke(new MethodInvoker(delegate ()
                    {
                        AProcessForm?.Close();
                    }));
                    Invoke(new MethodInvoker(delegate ()
                    {
                        // Settings are stored and shown even when not all of them are valid. The
                        // error box then tells the user which values may be wrong.
                        Settings_Pocket = ASettings;
                        // Raises the refresh with true, which each subscribed row passes to
                        // UpdateValue as its show-warnings flag.
                        DeviceManager_Pocket_UpdateParamsEvent?.Invoke(true);
                        if(!ASettings.AllValid)
                        {
                            MessageBox.Show(ASettings.ErrorMessage + "\r\n\r\nDisplayed settings may be inaccurate.", "Pocket Reader Settings", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }));
                }
            );

            // The handler is subscribed before ShowDialog and removed right after it returns. That
            // way no later serial data reaches a finished operation.
            DeviceManager_Pocket_DataReceivedEvent += EvHandler;
            // The shown dialog is kept in a local because the field may be replaced before
            // ShowDialog returns. The settings read that SetMemoryParam starts from its completion
            // callback is one example. Disposing the local frees the right dialog.
            FProcess ShownForm = AProcessForm;
            ShownForm.ShowDialog();
            DeviceManager_Pocket_DataReceivedEvent -= EvHandler;
            ShownForm.Dispose();
        }

        /// <summary>
        /// Downloads the reader's whole memory behind a cancellable progress dialog and reports the
        /// outcome in a message box whose icon follows the success flag.
        /// </summary>
        private void DeviceManager_PocketReader_DownloadEntireMemory()
        {
            // One caption serves as the progress dialog title and the result box title.
            string CaptionStr = "Pocket Reader Memory Download";
            CancellationTokenSource ACancellationTokenSource = new CancellationTokenSource();

            AProcessForm = new FProcess(CaptionStr)
            {
                Message = "Downloading memory...",
                OnCancel = new FProcess.OnCancelDelegate(delegate ()
                {
                    AProcessForm.SetMessage("Cancelling...");
                    ACancellationTokenSource.Cancel();
                    return false; //do not do auto-close
                })
            };

            DeviceManager_DataReceivedEventHandler EvHandler = SettingsManager_Pocket.StartDownloadingMemoryAsync(
                ACancellationTokenSource.Token,
                (byte AByte) => { DoThreadSendByte(AByte); },
                (string AString) => { DoThreadSendString(AString); },
                (bool IsActive) => {
                    Invoke(new MethodInvoker(delegate ()
                    {
                        AProcessForm?.AnimationVisible(IsActive);
                    }));
                },
                (bool IsSuccess, string MessageStr) => {
                    // Close runs first, so the result box appears after the progress dialog is
                    // gone.
                    Invoke(new MethodInvoker(delegate ()
                    {
                        AProcessForm?.Close();
                    }));
                    Invoke(new MethodInvoker(delegate ()
                    {
                        // Example: a completion of (false, text) shows text with the error icon,
                        // while (true, text) uses the information icon.
                        MessageBox.Show(MessageStr, CaptionStr, MessageBoxButtons.OK, IsSuccess ? MessageBoxIcon.Information : MessageBoxIcon.Error);
                    }));
                }
            );

            DeviceManager_Pocket_DataReceivedEvent += EvHandler;
            FProcess ShownForm = AProcessForm;
            ShownForm.ShowDialog();
            DeviceManager_Pocket_DataReceivedEvent -= EvHandler;
            ShownForm.Dispose();
        }

        /// <summary>
        /// Erases the reader's whole memory with the same dialog pattern as the download, after a
        /// confirmation.
        /// </summary>
        private void DeviceManager_PocketReader_EraseEntireMemory()
        {
            string CaptionStr = "Pocket Reader Memory Erase";

            // Erasing is asked for confirmation first. Answering No sends nothing to the reader.
            if(MessageBox.Show("Erase entire Pocket reader memory?", CaptionStr, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                // The confirmation defaults to Yes, so Enter alone starts the erase. The
                // cancellation source is created only once the erase is confirmed.
                CancellationTokenSource ACancellationTokenSource = new CancellationTokenSource();

                AProcessForm = new FProcess(CaptionStr)
                {
                    Message = "Erasing memory...",
                    OnCancel = new FProcess.OnCancelDelegate(delegate ()
                    {
                        AProcessForm.SetMessage("Cancelling...");
                        ACancellationTokenSource.Cancel();
                        return false; //do not do auto-close
                    })
                };

                // Same exchange as the download. Only the job that is started differs.
                DeviceManager_DataReceivedEventHandler EvHandler = SettingsManager_Pocket.StartErasingEntireMemoryAsync(
                    ACancellationTokenSource.Token,
                    (byte AByte) => { DoThreadSendByte(AByte); },
                    (string AString) => { DoThreadSendString(AString); },
                    (bool IsActive) => {
                        Invoke(new MethodInvoker(delegate ()
                        {
                            AProcessForm?.AnimationVisible(IsActive);
                        }));
                    },
                    (bool IsSuccess, string MessageStr) => {
                        Invoke(new MethodInvoker(delegate ()
                        {
                            AProcessForm?.Close();
                        }));
                        Invoke(new MethodInvoker(delegate ()
                        {
                            MessageBox.Show(MessageStr, CaptionStr, MessageBoxButtons.OK, IsSuccess ? MessageBoxIcon.Information : MessageBoxIcon.Error);
                        }));
                    }
                );

                DeviceManager_Pocket_DataReceivedEvent += EvHandler;
                FProcess ShownForm = AProcessForm;
                ShownForm.ShowDialog();
                DeviceManager_Pocket_DataReceivedEvent -= EvHandler;
                ShownForm.Dispose();
            }
        }

        /// <summary>
        /// Success or failure is only reported here. Unlike the memory toggle, the settings are not
        /// read back afterwards.
        /// </summary>
        private void DeviceManager_PocketReader_SetBioThermParam(bool F_Enabled)
        {
            string CaptionStr = "Pocket Reader Settings";
            CancellationTokenSource ACancellationTokenSource = new CancellationTokenSource();

            AProcessForm = new FProcess(CaptionStr)
            {
                Message = "Setting parameter...",
                OnCancel = new FProcess.OnCancelDelegate(delegate ()
                {
                    AProcessForm.SetMessage("Cancelling...");
                    ACancellationTokenSource.Cancel();
                    return false; //do not do auto-close
                })
            };

            // The requested state is passed ahead of the send callbacks. The job decides what to
            // send, and this method only routes the bytes and replies.
            DeviceManager_DataReceivedEventHandler EvHandler = SettingsManager_Pocket.StartSetingBioThermParamAsync(
                ACancellationTokenSource.Token,
                F_Enabled, 
                (byte AByte) => { DoThreadSendByte(AByte); },
                (string AString) => { DoThreadSendString(AString); },
                (bool IsActive) => {
                    Invoke(new MethodInvoker(delegate ()
                    {
                        AProcessForm?.AnimationVisible(IsActive);
                    }));
                },
                (bool IsSuccess, string MessageStr) => {
                    Invoke(new MethodInvoker(delegate ()
                    {
                        AProcessForm?.Close();
                    }));
                    Invoke(new MethodInvoker(delegate ()
                    {
                        MessageBox.Show(MessageStr, CaptionStr, MessageBoxButtons.OK, IsSuccess ? MessageBoxIcon.Information : MessageBoxIcon.Error);
                    }));
                }
            );

            DeviceManager_Pocket_DataReceivedEvent += EvHandler;
            FProcess ShownForm = AProcessForm;
            ShownForm.ShowDialog();
            DeviceManager_Pocket_DataReceivedEvent -= EvHandler;
            ShownForm.Dispose();
        }

        /// <summary>
        /// Writes the memory-enabled setting, reports the result, then reads all reader settings
        /// again.
        /// </summary>
        private void DeviceManager_PocketReader_SetMemoryParam(bool F_Enabled)
        {
            string CaptionStr = "Pocket Reader Settings";
            CancellationTokenSource ACancellationTokenSource = new CancellationTokenSource();

            AProcessForm = new FProcess(CaptionStr)
            {
                Message = "Setting parameter...",
                OnCancel = new FProcess.OnCancelDelegate(delegate ()
                {
                    AProcessForm.SetMessage("Cancelling...");
                    ACancellationTokenSource.Cancel();
                    return false; //do not do auto-close
                })
            };

            // Same exchange as the bio-therm write, apart from the job started and its completion.
            DeviceManager_DataReceivedEventHandler EvHandler = SettingsManager_Pocket.StartSetingMemoryParamAsync(
                ACancellationTokenSource.Token,
                F_Enabled,
                (byte AByte) => { DoThreadSendByte(AByte); },
                (string AString) => { DoThreadSendString(AString); },
                (bool IsActive) => {
                    Invoke(new MethodInvoker(delegate ()
                    {
                        AProcessForm?.AnimationVisible(IsActive);
                    }));
                },
                (bool IsSuccess, string MessageStr) => {
                    Invoke(new MethodInvoker(delegate ()
                    {
                        AProcessForm?.Close();
                    }));
                    // The result box is shown before the reread starts. Invoke waits for its
                    // delegate, so the reread begins only after the user closes the box.
                    Invoke(new MethodInvoker(delegate ()
                    {
                        MessageBox.Show(MessageStr, CaptionStr, MessageBoxButtons.OK, IsSuccess ? MessageBoxIcon.Information : MessageBoxIcon.Error);
                    }));
                    // After the memory setting changes, the settings are cleared and read again,
                    // so the panel shows what the reader now holds. This nested read opens its own
                    // modal dialog.
                    Invoke(new MethodInvoker(delegate ()
                    {
                        // Because Invoke waits for its delegate, this completion callback blocks
                        // until the nested read's own dialog has closed.
                        Settings_Pocket = new SettingsManager_Pocket.tSettings();
                        DeviceManager_PocketReader_GetSettingsAsync();
                    }));
                }
            );

            DeviceManager_Pocket_DataReceivedEvent += EvHandler;
            FProcess ShownForm = AProcessForm;
            // By the time the nested read starts, the first Invoke has already closed this dialog.
            // ShownForm still points at it even though the field now holds the nested dialog.
            ShownForm.ShowDialog();
            DeviceManager_Pocket_DataReceivedEvent -= EvHandler;
            // Disposes this operation's own dialog. The nested read disposes its own.
            ShownForm.Dispose();
        }
    }
}
