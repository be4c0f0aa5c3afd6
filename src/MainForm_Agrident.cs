/*
 * Runs Agrident-MUX reader sessions, a settings read and a tag download, each behind a modal
 * FProcess progress dialog. Each method starts an asynchronous job in SettingsManager_Agrident and
 * gives it callbacks that transmit bytes or strings and update the dialog. It then hooks the job's
 * returned receive handlers onto this form's Agrident event fields, so incoming reader data
 * reaches the job. ShowDialog blocks until the job's completion callback closes the dialog, and
 * then the handlers are unhooked. Cancelling the dialog only signals a CancellationToken; closing
 * is left to the completion callback.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace DeviceMan
{
    public partial class MainForm
    {
        //--------------------------------------------------------------------------
        // Agrident Events
        DeviceManager_SystemTimerEventHandler DeviceManager_Agrident_SystemTimerEvent = null;
        DeviceManager_ByteReceivedEventHandler DeviceManager_Agrident_ByteReceivedEvent = null;
        DeviceManager_DataReceivedEventHandler DeviceManager_Agrident_DataReceivedEvent = null;
        DeviceManager_LowLevelDataReceivedEventHandler DeviceManager_Agrident_LowLevelDataReceivedEvent = null;
        DeviceManager_UpdateParamsEventHandler DeviceManager_Agrident_UpdateParamsEvent = null;
        DeviceManager_DateTimeCorrectEventHandler DeviceManager_Agrident_DateTimeCorrectEvent = null;

        //--------------------------------------------------------------------------
        void DeviceManager_Agrident_GetSettingsAsync()
        {
            // One token per session. The cancel handler and, through cts.Token, the running job
            // both capture it.
            CancellationTokenSource cts = new CancellationTokenSource();
            AProcessForm = new FProcess("Agrident-MUX Settings")
            {
                Message = "Reading present Agrident-MUX settings...",
                OnCancel = () =>
                {
                    // Cancel only requests a stop and shows this text. The dialog is closed by the
                    // completion callback further down, not here.
                    AProcessForm.SetMessage("Cancelling...");
                    cts.Cancel();
                    return false;
                },
            };

            // The returned object carries the DataReceived and LowLevelDataReceived handlers the
            // job needs in order to hear the reader. They are attached below, after this call has
            // started the job.
            SettingsManager_Agrident.tCombinedDataReceivedEvent InSettingsManager = SettingsManager_Agrident.StartReadingSettingsAsync(
                cts.Token,
                (byte AByte) =>
                {
                    DoThreadSendByte(AByte);
                },
                (string AString) =>
                {
                    DoThreadSendString(AString);
                },
                (uint ATimeout) =>
                {
                    if (AProcessForm != null)
                    {
                        AProcessForm.SetProgress(0, ATimeout);
                    }
                },
                (bool IsActive) =>
                {
                    // Job callbacks can run off the UI thread, so dialog changes are marshalled
                    // with Invoke.
                    this.Invoke(new MethodInvoker(() =>
                    {
                        AProcessForm?.AnimationVisible(IsActive);
                    }));
                },
                (bool IsSuccess, string MessageStr) =>
                {
                    // The dialog is closed in its own Invoke before the result is handled, so any
                    // message box appears after the progress dialog has gone.
                    this.Invoke(new MethodInvoker(() =>
                    {
                        AProcessForm?.Close();
                    }));
                    this.Invoke(new MethodInvoker(() =>
                    {
                        if (IsSuccess)
                        {
                            // UpdateParams is raised with true on both success and failure, so
                            // listeners refresh from Settings_Agrident either way. A read with
                            // invalid entries is still displayed, but with a warning.
                            DeviceManager_Agrident_UpdateParamsEvent?.Invoke(true);
                            if (!Settings_Agrident.AllValid)
                            {
                                MessageBox.Show(Settings_Agrident.ErrorMessage + "\r\n\r\nDisplayed settings may be inaccurate.", "Agrident-MUX Settings", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                        else
                        {
                            DeviceManager_Agrident_UpdateParamsEvent?.Invoke(true);
                            MessageBox.Show("Unable to communicate with Agrident-MUX Reader or connected device is of an incorrect type.\r\n\r\nVerify selected reader type and connection settings.", "Agrident-MUX Settings", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }));

                }
            );
            // Attached only for the lifetime of the dialog; ShowDialog blocks here until the
            // completion callback closes it.
            DeviceManager_Agrident_DataReceivedEvent += InSettingsManager.DataReceivedEvent;
            DeviceManager_Agrident_LowLevelDataReceivedEvent += InSettingsManager.LowLevelDataReceivedEvent;

            AProcessForm.ShowDialog();

            // Detach so that later reader traffic is not fed to a finished job.
            DeviceManager_Agrident_DataReceivedEvent -= InSettingsManager.DataReceivedEvent;
            DeviceManager_Agrident_LowLevelDataReceivedEvent -= InSettingsManager.LowLevelDataReceivedEvent;
        }

        /// <summary>
        /// Runs a tag download with the same dialog pattern. BlockSize is passed to the job, each
        /// decoded tag list is forwarded to OnTagsReceived, and OnComplete receives (cancelled,
        /// success, error message).
        /// </summary>
        void DeviceManager_Agrident_DownloadTagsASync(string ATitle, string AProcessName, ushort BlockSize, Action<List<tDecodedTag>> OnTagsReceived, Action<bool, bool, string> OnComplete)
        {
            CancellationTokenSource cts = new CancellationTokenSource();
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

            SettingsManager_Agrident.tCombinedDataReceivedEvent InSettingsManager = SettingsManager_Agrident.StartDownloadingTagsAsync(
                cts.Token,
                BlockSize,
                (byte AByte) =>
                {
                    DoThreadSendByte(AByte);
                },
                (uint ATimeout) =>
                {
                    if (AProcessForm != null)
                    {
                        AProcessForm.SetProgress(0, ATimeout);
                    }
                },
                (bool IsActive, string AStatus) =>
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        AProcessForm?.AnimationVisible(IsActive);
                        // A null status only toggles the animation and keeps the current dialog
                        // message.
                        if (AStatus != null)
                        {
                            AProcessForm?.SetMessage(AStatus);
                        }
                    }));
                },
                (List<tDecodedTag> TagsList) =>
                {
                    // Called on the job's thread, not through Invoke, so OnTagsReceived must
                    // marshal any UI work itself.
                    OnTagsReceived(TagsList);
                },
                (bool IsSuccess, string AErrorMessage) =>
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        AProcessForm?.Close();
                    }));
                    // Cancelled is read when the job finishes, so it is true if the user pressed
                    // Cancel at any point, even when the job still reports success. Like
                    // OnTagsReceived, this runs on the job's thread.
                    OnComplete?.Invoke(cts.IsCancellationRequested, IsSuccess, AErrorMessage);
                }
            );
            DeviceManager_Agrident_DataReceivedEvent += InSettingsManager.DataReceivedEvent;
            DeviceManager_Agrident_LowLevelDataReceivedEvent += InSettingsManager.LowLevelDataReceivedEvent;

            AProcessForm.ShowDialog();

            DeviceManager_Agrident_DataReceivedEvent -= InSettingsManager.DataReceivedEvent;
            DeviceManager_Agrident_LowLevelDataReceivedEvent -= InSettingsManager.LowLevelDataReceivedEvent;
        }
    }
}
