/*
 * Drives IS1001-MUX reader sessions from the main form: reading settings, syncing the clock,
 * factory reset, memory erase, the wait after full tuning, live diagnostics and tag download. Most
 * methods follow one sequence. They build a cancellable FProcess dialog, start a job in
 * SettingsManager_IS1001MUX with callbacks that send data and update the dialog through Invoke,
 * attach the job's receive handlers to this form's IS1001MUX event fields, block in ShowDialog,
 * and detach afterwards. A settings read can lead to a firmware-update prompt and a clock sync,
 * and a successful factory reset leads to a fresh settings read. F_LiveDiagsActive is set during
 * live diagnostics and suppresses those settings-read follow-ups.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System.Windows.Forms;

namespace DeviceMan
{
    public partial class MainForm
    {
        //--------------------------------------------------------------------------
        void DeviceManager_IS1001MUX_GetSettingsAsync()
        {
            // Each session gets its own token; the cancel handler and the job share it.
            CancellationTokenSource cts = new CancellationTokenSource();
            AProcessForm = new FProcess("IS1001-MUX Settings")
            {
                Message = "Reading present IS1001-MUX settings...",
                OnCancel = () =>
                {
                    AProcessForm.SetMessage("Cancelling...");
                    cts.Cancel();
                    return false;
                },
            };

            tCombinedDataReceivedEvent InSettingsManager = SettingsManager_IS1001MUX.StartReadingSettingsAsync(
                cts.Token,
                (byte AByte) =>
                {
                    DoThreadSendByte(AByte);
                },
                (string AString) =>
                {
                    DoThreadSendString(AString);
                },
                (bool IsActive) =>
                {
                    // The job may call back from a worker thread, so dialog changes go through
                    // Invoke.
                    this.Invoke(new MethodInvoker(() =>
                    {
                        AProcessForm?.AnimationVisible(IsActive);
                    }));
                },
                (bool IsSuccess, SettingsManager_IS1001MUX.tSettings ASettings) =>
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        // The dialog is closed first, so ShowDialog can return and the message
                        // boxes below do not sit over it.
                        AProcessForm?.Close();
                    }));
                    this.Invoke(new MethodInvoker(() =>
                    {
                        // Stored even when IsSuccess is false, so Settings_IS1001MUX always holds
                        // whatever the job returned.
                        Settings_IS1001MUX = ASettings;

                        if (IsSuccess)
                        {
                            {
                                // Only antennas whose AntennaInSequence is "Yes" count. Where is
                                // deferred, so each All and FirstOrDefault below enumerates the
                                // antenna settings again.
                                var AList = Settings_IS1001MUX.AntennaSettings.Where(x => x.AntennaInSequence.ParamValue == "Yes");
                                // Detect if all antenna have same values. We dont want to detect Antenna # because
                                // it doesnt make much sense if we get a few different values.
                                if (AList.All(x => x.AntennaExciterLevel.ParamDetected))
                                {
                                    // If no antenna is in sequence, All above is true but AValue
                                    // is null, so the reader-wide value stays as read.
                                    var AValue = AList.FirstOrDefault();
                                    if (AValue != null && AList.All(x => x.AntennaExciterLevel.ParamValue == AValue.AntennaExciterLevel.ParamValue))
                                    {
                                        // Example: antennas 1 and 3 are in sequence and both
                                        // report exciter level X, so the reader-wide ExciterLevel
                                        // becomes X. If antenna 3 reported Y instead, the value is
                                        // left unchanged.
                                        Settings_IS1001MUX.ExciterLevel.ParamValue = AValue.AntennaExciterLevel.ParamValue;
                                    }
                                }
                                // Unique mode follows the same rule: it is copied only when
                                // detected on every in-sequence antenna and equal on all of them.
                                if (AList.All(x => x.AntennaUniqueMode.ParamDetected))
                                {
                                    var AValue = AList.FirstOrDefault();
                                    if (AValue != null && AList.All(x => x.AntennaUniqueMode.ParamValue == AValue.AntennaUniqueMode.ParamValue))
                                    {
                                        Settings_IS1001MUX.UniqueMode.ParamValue = AValue.AntennaUniqueMode.ParamValue;
                                    }
                                }
                                // Unique delay uses the same detected-and-equal rule as the two
                                // values above.
                                if (AList.All(x => x.AntennaUniqueDelay.ParamDetected))
                                {
                                    var AValue = AList.FirstOrDefault();
                                    if (AValue != null && AList.All(x => x.AntennaUniqueDelay.ParamValue == AValue.AntennaUniqueDelay.ParamValue))
                                    {
                                        Settings_IS1001MUX.UniqueDelay.ParamValue = AValue.AntennaUniqueDelay.ParamValue;
                                    }
                                }
                            }

                            // Raised only after the per-antenna values have been folded into the
                            // reader-wide ones, so the refreshed display includes them.
                            DeviceManager_IS1001MUX_UpdateParamsEvent?.Invoke(true);
                            if (!Settings_IS1001MUX.AllValid)
                            {
                                MessageBox.Show(Settings_IS1001MUX.ErrorMessage + "\r\n\r\nDisplayed settings may be inaccurate.", "IS1001-MUX Settings", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            // Short-circuit: during live diagnostics, neither the firmware check
                            // nor the clock check runs. Otherwise the clock is checked only when
                            // CheckNewerFirmware did not start an update.
                            if (!F_LiveDiagsActive && !DeviceManager_IS1001MUX_CheckNewerFirmware())
                            {
                                // A reader time of DateTime.MinValue is skipped, so neither
                                // DateTimeCorrect result is raised.
                                if (ASettings.ReaderInformation.PresentDateTime != DateTime.MinValue)
                                {
                                    // The clock counts as correct within one minute either way.
                                    // Example: PC 10:00:00 and reader 10:01:30 give 10:01:00 <
                                    // 10:01:30, so it is flagged. A reader time of 10:00:45 passes
                                    // both tests.
                                    if ((DateTime.Now.AddMinutes(1) < ASettings.ReaderInformation.PresentDateTime) || (DateTime.Now > ASettings.ReaderInformation.PresentDateTime.AddMinutes(1)))
                                    {
                                        DeviceManager_IS1001MUX_DateTimeCorrectEvent?.Invoke(false);
                                        if (AppSettings.SyncReaderDateTimeUponConnection)
                                        {
                                            // A sync starts only when the app setting allows it;
                                            // DeviceManager_IS1001MUX_SetDateTimeAsync still asks
                                            // the user first.
                                            DeviceManager_IS1001MUX_SetDateTimeAsync(tMessageType.MTLong);
                                        }
                                    }
                                    else
                                    {
                                        DeviceManager_IS1001MUX_DateTimeCorrectEvent?.Invoke(true);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Listeners are refreshed on failure too, from the settings object
                            // already stored above.
                            DeviceManager_IS1001MUX_UpdateParamsEvent?.Invoke(true);
                            MessageBox.Show("Unable to communicate with IS1001-MUX Reader or connected device is of an incorrect type.\r\n\r\nVerify selected reader type and connection settings.", "IS1001-MUX Settings", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }));

                }
            );
            DeviceManager_IS1001MUX_DataReceivedEvent += InSettingsManager.DataReceivedEvent;
            DeviceManager_IS1001MUX_LowLevelDataReceivedEvent += InSettingsManager.LowLevelDataReceivedEvent;

            AProcessForm.ShowDialog();

            DeviceManager_IS1001MUX_DataReceivedEvent -= InSettingsManager.DataReceivedEvent;
            DeviceManager_IS1001MUX_LowLevelDataReceivedEvent -= InSettingsManager.LowLevelDataReceivedEvent;
        }

        /// <summary>
        /// Sets the reader clock to DateTime.Now, captured when the job starts, once
        /// DeviceManager_AskUserSetDateTime has confirmed with the given message type. Only a
        /// DataReceived handler is returned and attached for this job.
        /// </summary>
        void DeviceManager_IS1001MUX_SetDateTimeAsync(tMessageType AMessageType)
        {
            if (DeviceManager_AskUserSetDateTime("IS1001MUX Reader", AMessageType))
            {
                const string TitleStr = "IS1001MUX Reader Date/Time";
                CancellationTokenSource cts = new CancellationTokenSource();
                AProcessForm = new FProcess(TitleStr)
                {
                    Message = "Syncronizing Reader date/time...",
                    OnCancel = () =>
                    {
                        AProcessForm.SetMessage("Cancelling...");
                        cts.Cancel();
                        return false;
                    },
                };

                // The job is started before its handler is attached below, and the handler stays
                // attached until the dialog closes.
                DeviceManager_DataReceivedEventHandler InSettingsManager = SettingsManager_IS1001MUX.StartSettingDateTimeAsync(
                    cts.Token,
                    DateTime.Now,
                    (string AString) =>
                    {
                        DoThreadSendString(AString);
                    },
                    (bool IsActive) =>
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            AProcessForm?.AnimationVisible(IsActive);
                        }));
                    },
                    (bool IsSuccess, string MessageStr) =>
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            AProcessForm?.Close();
                        }));
                        this.Invoke(new MethodInvoker(() =>
                        {
                            if (IsSuccess)
                            {
                                // A failed sync leaves the date/time state untouched. The message
                                // box shows the job's own text for both outcomes, with the icon
                                // chosen by IsSuccess.
                                DeviceManager_IS1001MUX_DateTimeCorrectEvent?.Invoke(true);
                            }
                            MessageBox.Show(MessageStr, TitleStr, MessageBoxButtons.OK, IsSuccess ? MessageBoxIcon.Information : MessageBoxIcon.Error);
                        }));
                    }
                );
                DeviceManager_IS1001MUX_DataReceivedEvent += InSettingsManager;
                AProcessForm.ShowDialog();
                DeviceManager_IS1001MUX_DataReceivedEvent -= InSettingsManager;
            }
        }

        /// <summary>
        /// Asks for confirmation, then runs the reset job with its status text shown in the dialog.
        /// On success, it clears the settings and reads them all again.
        /// </summary>
        void DeviceManager_IS1001MUX_ResetFactoryDefaults()
        {
            if (MessageBox.Show("Reset To Factory Default Parameters?", "Factory Default Parameters", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.Yes)
            {
                CancellationTokenSource cts = new CancellationTokenSource();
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

                DeviceManager_DataReceivedEventHandler InSettingsManager = SettingsManager_IS1001MUX.StartResettingParametersToDefaultAsync(
                    cts.Token,
                    (string AString) =>
                    {
                        DoThreadSendString(AString);
                    },
                    (bool IsActive) =>
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            AProcessForm?.AnimationVisible(IsActive);
                        }));
                    },
                    (string StatusMessage) =>
                    {
                        // Status updates from the job replace the dialog message while the reset
                        // runs.
                        this.Invoke(new MethodInvoker(() =>
                        {
                            AProcessForm?.SetMessage(StatusMessage);
                        }));
                    },
                    (bool IsSuccess, string MessageStr) =>
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            AProcessForm?.Close();
                        }));
                        this.Invoke(new MethodInvoker(() =>
                        {
                            // Invoke waits for its delegate, so the re-read below starts only
                            // after the user dismisses this box.
                            MessageBox.Show(MessageStr, "Reset To Factory Default Parameters", MessageBoxButtons.OK, IsSuccess ? MessageBoxIcon.Information : MessageBoxIcon.Error);
                        }));
                        if (IsSuccess)
                        {
                            this.Invoke(new MethodInvoker(() =>
                            {
                                // Settings are cleared first, so nothing from before the reset is
                                // shown during the re-read. GetSettingsAsync opens its own modal
                                // dialog and replaces AProcessForm.
                                Settings_IS1001MUX= new SettingsManager_IS1001MUX.tSettings();
                                DeviceManager_IS1001MUX_GetSettingsAsync();
                            }));
                        }
                    }
                );
                DeviceManager_IS1001MUX_DataReceivedEvent += InSettingsManager;
                AProcessForm.ShowDialog();
                DeviceManager_IS1001MUX_DataReceivedEvent -= InSettingsManager;
            }
        }

        /// <summary>
        /// Confirms, then runs the erase job. The only follow-up is the result message; settings
        /// are not refreshed.
        /// </summary>
        void DeviceManager_IS1001MUX_EraseEntireMemory()
        {
            string TitleStr = "Reader Memory Erase";
            if (MessageBox.Show("Erase entire Reader memory?", TitleStr, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.Yes)
            {
                CancellationTokenSource cts = new CancellationTokenSource();
                AProcessForm = new FProcess(TitleStr)
                {
                    Message = "Erasing memory...",
                    OnCancel = () =>
                    {
                        AProcessForm.SetMessage("Cancelling...");
                        cts.Cancel();
                        return false;
                    },
                };

                DeviceManager_DataReceivedEventHandler InSettingsManager = SettingsManager_IS1001MUX.StartErasingEntireMemoryAsync(
                    cts.Token,
                    (string AString) =>
                    {
                        DoThreadSendString(AString);
                    },
                    (bool IsActive) =>
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            AProcessForm?.AnimationVisible(IsActive);
                        }));
                    },
                    (bool IsSuccess, string MessageStr) =>
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            AProcessForm?.Close();
                        }));
                        this.Invoke(new MethodInvoker(() =>
                        {
                            MessageBox.Show(MessageStr, TitleStr, MessageBoxButtons.OK, IsSuccess ? MessageBoxIcon.Information : MessageBoxIcon.Error);
                        }));
                    }
                );
                DeviceManager_IS1001MUX_DataReceivedEvent += InSettingsManager;
                AProcessForm.ShowDialog();
                DeviceManager_IS1001MUX_DataReceivedEvent -= InSettingsManager;
            }
        }

        /// <summary>
        /// Sends nothing itself. After full tuning it shows a wait dialog for up to two seconds,
        /// then calls DeviceManager_IS1001MUX_RefreshSettings unless the user cancelled.
        /// </summary>
        void DeviceManager_IS1001MUX_DoAfterFullTune()
        {
            string TitleStr = "Antenna Full Tuning";
            CancellationTokenSource cts = new CancellationTokenSource();
            AProcessForm = new FProcess(TitleStr)
            {
                Message = "Finishing tuning...",
                OnCancel = () =>
                {
                    AProcessForm.SetMessage("Cancelling...");
                    cts.Cancel();
                    return false;
                },
            };
            // The dialog is opened from a task, so this method returns at once; Invoke puts
            // ShowDialog on the UI thread, and this task stays blocked until the dialog closes.
            Task.Factory.StartNew(() =>
            {
                // Short delay before opening 'Please wait' form
                Thread.Sleep(100);
                this.Invoke(new MethodInvoker(() =>
                {
                    AProcessForm?.ShowDialog();
                }));
            });

            Task.Factory.StartNew(() =>
            {
                // This delay is required to give the Reader time to finish the command.
                for (int i = 0; i < 20; i++)
                {
                    // Twenty steps of 100 ms give a 2-second wait. Cancellation is checked after
                    // each step, so Cancel ends the wait within about 100 ms.
                    Thread.Sleep(100);
                    if (cts.IsCancellationRequested)
                    {
                        break;
                    }
                }

                // Closed whether or not the wait was cancelled.
                this.Invoke(new MethodInvoker(() =>
                {
                    AProcessForm?.Close();
                }));

                // A cancelled wait skips the refresh.
                if (!cts.IsCancellationRequested)
                {
                    // Refresh all settings
                    this.Invoke(new MethodInvoker(() =>
                    {
                        DeviceManager_IS1001MUX_RefreshSettings();
                    }));
                }
            });
        }

        /// <summary>
        /// Opens the live diagnostics window for as long as the user keeps it open. It streams
        /// status and diagnostic data from a job started with the saved LiveDiagsSettings, and
        /// saves any settings the user changes.
        /// </summary>
        void DeviceManager_IS1001MUX_DoLiveDiagsAsync()
        {
            CancellationTokenSource cts = new CancellationTokenSource();
            FLiveDiags ALiveDiagsForm = new FLiveDiags("IS1001-MUX Reader Live Diagnostics", "", Color.Transparent, AppSettings);

            tLiveDiagsCombinedEvent InSettingsManager = SettingsManager_IS1001MUX.StartLiveDiagsAsync(
                cts.Token,
                AppSettings.LiveDiagsSettings,
                (byte AByte) =>
                {
                    DoThreadSendByte(AByte);
                },
                (tLiveDiagsStatus ALiveDiagsStatus) =>
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        ALiveDiagsForm?.DoProcessStatus(ALiveDiagsStatus);
                    }));
                },
                (tLiveDiagsData ALiveDiagsData) =>
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        ALiveDiagsForm?.DoProcessDiags(ALiveDiagsData);
                    }));
                },
                () =>
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        // Separator entries are drawn in a fixed dark grey, RGB 28, 28, 28.
                        ALiveDiagsForm?.AddSeparator(Color.FromArgb(28, 28, 28));
                    }));
                }
            );
            // Closing the window cancels the job and then sets F_CanClose on the form.
            ALiveDiagsForm.OnClosingEvent += () =>
            {
                cts.Cancel();
                ALiveDiagsForm.F_CanClose = true;
            };
            // Bytes sent from the diagnostics window go through DoSendByte, while the job's own
            // bytes use DoThreadSendByte.
            ALiveDiagsForm.OnSendByteEvent += DoSendByte;
            ALiveDiagsForm.OnSettingsChangedEvent += InSettingsManager.SettingsChangedEvent;
            // A second subscriber stores changed settings in AppSettings and persists them, so the
            // next session starts with them.
            ALiveDiagsForm.OnSettingsChangedEvent += (tLiveDiagsSettings ALiveDiagsSettings) =>
            {
                AppSettings.LiveDiagsSettings = ALiveDiagsSettings;
                AppSettings_Store();
            };
            // The system timer ticks and the received bytes feed the window directly; the received
            // bytes also feed the job's parser.
            DeviceManager_IS1001MUX_SystemTimerEvent += ALiveDiagsForm.SystemTimerEvent;
            DeviceManager_IS1001MUX_ByteReceivedEvent += ALiveDiagsForm.ByteReceivedEvent;
            DeviceManager_IS1001MUX_ByteReceivedEvent += InSettingsManager.ByteReceivedEvent;
            DeviceManager_IS1001MUX_LowLevelDataReceivedEvent += InSettingsManager.LowLevelDataReceivedEvent;
            // Hiding in the traffic box is forced on for both directions during the session, and
            // both flags are restored afterwards from these saved values.
            bool LFTRB = F_TrafBoxHideTransmitted;
            F_TrafBoxHideTransmitted = true;
            bool LFRRB = F_TrafBoxHideReceived;
            F_TrafBoxHideReceived = true;
            // Stays true while the window is open, so a settings read completed meanwhile skips
            // its firmware and clock checks.
            F_LiveDiagsActive = true;
            ALiveDiagsForm.ShowDialog();
            F_LiveDiagsActive = false;
            F_TrafBoxHideReceived = LFRRB;
            F_TrafBoxHideTransmitted = LFTRB;
            // Detach the window and job handlers so that later traffic does not reach a closed
            // session.
            ALiveDiagsForm.OnSendByteEvent -= DoSendByte;
            ALiveDiagsForm.OnSettingsChangedEvent -= InSettingsManager.SettingsChangedEvent;
            DeviceManager_IS1001MUX_SystemTimerEvent -= ALiveDiagsForm.SystemTimerEvent;
            DeviceManager_IS1001MUX_ByteReceivedEvent -= ALiveDiagsForm.ByteReceivedEvent;
            DeviceManager_IS1001MUX_ByteReceivedEvent -= InSettingsManager.ByteReceivedEvent;
            DeviceManager_IS1001MUX_LowLevelDataReceivedEvent -= InSettingsManager.LowLevelDataReceivedEvent;
        }

        /// <summary>
        /// Tag download with the same flow as the Agrident one, except that it starts at bank
        /// position code 0 and always writes the status text to the dialog.
        /// </summary>
        void DeviceManager_IS1001MUX_DownloadTagsASync(string ATitle, string AProcessName, ushort BlockSize, Action<List<tDecodedTag>> OnTagsReceived, Action<bool, bool, string> OnComplete)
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

            int AStartBankPositionCode = 0;

            tCombinedDataReceivedEvent InSettingsManager = SettingsManager_IS1001MUX.StartDownloadingTagsAsync(
                cts.Token,
                BlockSize,
                AStartBankPositionCode,
                (byte AByte) =>
                {
                    DoThreadSendByte(AByte);
                },
                (bool IsActive, string AStatus) =>
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        AProcessForm?.AnimationVisible(IsActive);
                        // Unlike the Agrident variant, AStatus is passed to SetMessage without a
                        // null check.
                        AProcessForm?.SetMessage(AStatus);
                    }));
                },
                (List<tDecodedTag> TagsList) =>
                {
                    // Runs on the job's thread; a null OnTagsReceived is allowed here.
                    OnTagsReceived?.Invoke(TagsList);
                },
                (bool IsSuccess, string AErrorMessage) =>
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        AProcessForm?.Close();
                    }));
                    // Arguments are (cancelled, success, error message), with cancelled read when
                    // the job completes.
                    OnComplete?.Invoke(cts.IsCancellationRequested, IsSuccess, AErrorMessage);
                }
            );
            DeviceManager_IS1001MUX_DataReceivedEvent += InSettingsManager.DataReceivedEvent;
            DeviceManager_IS1001MUX_LowLevelDataReceivedEvent += InSettingsManager.LowLevelDataReceivedEvent;

            AProcessForm.ShowDialog();

            DeviceManager_IS1001MUX_DataReceivedEvent -= InSettingsManager.DataReceivedEvent;
            DeviceManager_IS1001MUX_LowLevelDataReceivedEvent -= InSettingsManager.LowLevelDataReceivedEvent;
        }
    }
}
