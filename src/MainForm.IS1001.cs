/*
 * Builds the IS1001 reader's settings panels and runs the reader's longer operations from the main
 * form. The panel builders create parameter and button controls whose callbacks send command text
 * through DoSendString. Most of them also attach a handler to
 * DeviceManager_IS1001_UpdateParamsEvent that copies values from Settings_IS1001 back into their
 * controls. Reading settings, setting the clock, factory reset, erase and tag download share one
 * pattern: a SettingsManager_IS1001 worker, an FProcess dialog whose Cancel trips a
 * CancellationTokenSource, UI work marshalled with Invoke, and received-data subscriptions that
 * last only while the modal dialog is open. The firmware part matches local S19 files against the
 * reader's AppCode and version and drives FormAppProg.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using static DeviceMan.SettingsManager_Layouts;

namespace DeviceMan
{
    public partial class MainForm : Form
    {
        #region // Settings_IS1001 sections

        #region // Settings_IS1001Antenna

        /// <summary>
        /// Returns the antenna panel's controls. The running index i gives each control a distinct,
        /// increasing first argument that matches its place in the returned array. Each call adds
        /// one more handler to DeviceManager_IS1001_UpdateParamsEvent, and nothing here removes it.
        /// </summary>
        private Control[] DeviceManager_IS1001Antenna_InitializeSettings()
        {
            // Starts at 0, so the full-tune button takes index 0 and VTT, the seventeenth control,
            // takes index 16.
            int i = 0;
            // The reader answers a full tune with its " Antenna Tuned: TPh = " line, which
            // ProcessReceived turns into the settings refresh of DoAfterFullTune.
            var AFullTuneCommand = new SingleButtonCommand(i++, "Perform Antenna Full Tune", () =>
            {
                // Sent as a fixed string ending in a carriage return rather than built by a
                // parameter's Command, because this button has no value.
                DoSendString("AFT\r");
            });
            // The parameter is seeded from whatever Settings_IS1001 holds when the panel is built.
            // Later values arrive only through the update handler below.
            var AExciterLevelParam = new NumericParameter(i++, Settings_IS1001.ExciterLevel, (AParam, AValue) =>
            {
                // AParam.Command(AValue) builds the reader command for the new value. The callback
                // only sends it and leaves Settings_IS1001 unchanged, so the stored value catches
                // up on the next settings read.
                DoSendString(AParam.Command(AValue));
            });
            // Toggle switches, numeric boxes and combo boxes all use the same send-only callback.
            // They differ only in the control type built around the setting.
            var ADynamicTuningParam = new ToggleSwitchParameter(i++, Settings_IS1001.DynamicTuning, (AParam, AValue) =>
            {
                DoSendString(AParam.Command(AValue));
            });
            var ATuningCapacitorsParam = new NumericParameter(i++, Settings_IS1001.TuningCapacitors, (AParam, AValue) =>
            {
                DoSendString(AParam.Command(AValue));
            });
            var ATargetPhaseParam = new NumericParameter(i++, Settings_IS1001.TargetPhase, (AParam, AValue) =>
            {
                DoSendString(AParam.Command(AValue));
            });
            var ADeviationParam = new NumericParameter(i++, Settings_IS1001.Deviation, (AParam, AValue) =>
            {
                DoSendString(AParam.Command(AValue));
            });
            var AUniqueModeParam = new ComboBoxParameter(i++, Settings_IS1001.UniqueMode, (AParam, AValue) =>
            {
                DoSendString(AParam.Command(AValue));
            });
            var AUniqueDelayParam = new NumericParameter(i++, Settings_IS1001.UniqueDelay, (AParam, AValue) =>
            {
                DoSendString(AParam.Command(AValue));
            });
            var ADetectionCounterParam = new ComboBoxParameter(i++, Settings_IS1001.DetectionCounter, (AParam, AValue) =>
            {
                DoSendString(AParam.Command(AValue));
            });
            var AHDXDetectionParam = new ToggleSwitchParameter(i++, Settings_IS1001.HDXDetection, (AParam, AValue) =>
            {
                DoSendString(AParam.Command(AValue));
            });
            var AFastagDetectionParam = new ToggleSwitchParameter(i++, Settings_IS1001.FastagDetection, (AParam, AValue) =>
            {
                DoSendString(AParam.Command(AValue));
            });
            var ABioThermDetectionParam = new ToggleSwitchParameter(i++, Settings_IS1001.BioThermDetection, (AParam, AValue) =>
            {
                DoSendString(AParam.Command(AValue));
            });
            var ATagSignalDetectionParam = new ToggleSwitchParameter(i++, Settings_IS1001.TagSignalDetection, (AParam, AValue) =>
            {
                DoSendString(AParam.Command(AValue));
            });
            var AFDXBScanTimeParam = new NumericParameter(i++, Settings_IS1001.FDXBScanTime, (AParam, AValue) =>
            {
                DoSendString(AParam.Command(AValue));
            });
            var AFDXBMinScanTimeParam = new NumericParameter(i++, Settings_IS1001.FDXBMinScanTime, (AParam, AValue) =>
            {
                DoSendString(AParam.Command(AValue));
            });
            var AVTTDelayParam = new NumericParameter(i++, Settings_IS1001.VTTDelay, (AParam, AValue) =>
            {
                DoSendString(AParam.Command(AValue));
            });
            var AVTTParam = new ComboBoxParameter(i++, Settings_IS1001.VTT, (AParam, AValue) =>
            {
                DoSendString(AParam.Command(AValue));
            });
            // The handler reads the Settings_IS1001 field when the event fires, not when it was
            // attached. Replacing that object and raising the event therefore shows the new
            // object's values. F_ShowWarnings is passed straight through: the settings read raises
            // it with true and the firmware update with false.
            DeviceManager_IS1001_UpdateParamsEvent += (F_ShowWarnings) =>
            {
                // The full-tune button has no stored value, so this list covers every control of
                // the panel except it.
                AExciterLevelParam.UpdateValue(Settings_IS1001.ExciterLevel, F_ShowWarnings);
                ADynamicTuningParam.UpdateValue(Settings_IS1001.DynamicTuning, F_ShowWarnings);
                ATuningCapacitorsParam.UpdateValue(Settings_IS1001.TuningCapacitors, F_ShowWarnings);
                ATargetPhaseParam.UpdateValue(Settings_IS1001.TargetPhase, F_ShowWarnings);
                ADeviationParam.UpdateValue(Settings_IS1001.Deviation, F_ShowWarnings);
                AUniqueModeParam.UpdateValue(Settings_IS1001.UniqueMode, F_ShowWarnings);
                AUniqueDelayParam.UpdateValue(Settings_IS1001.UniqueDelay, F_ShowWarnings);
                ADetectionCounterParam.UpdateValue(Settings_IS1001.DetectionCounter, F_ShowWarnings);
                AHDXDetectionParam.UpdateValue(Settings_IS1001.HDXDetection, F_ShowWarnings);
                AFastagDetectionParam.UpdateValue(Settings_IS1001.FastagDetection, F_ShowWarnings);
                ABioThermDetectionParam.UpdateValue(Settings_IS1001.BioThermDetection, F_ShowWarnings);
                ATagSignalDetectionParam.UpdateValue(Settings_IS1001.TagSignalDetection, F_ShowWarnings);
                AFDXBScanTimeParam.UpdateValue(Settings_IS1001.FDXBScanTime, F_ShowWarnings);
                AFDXBMinScanTimeParam.UpdateValue(Settings_IS1001.FDXBMinScanTime, F_ShowWarnings);
                AVTTDelayParam.UpdateValue(Settings_IS1001.VTTDelay, F_ShowWarnings);
                AVTTParam.UpdateValue(Settings_IS1001.VTT, F_ShowWarnings);
            };
            // Array order is the same as the index order given by i above. Reordering one without
            // the other breaks that match.
            return new Control[]
            {
                AFullTuneCommand,
                AExciterLevelParam,
                ADynamicTuningParam,
                ATuningCapacitorsParam,
                ATargetPhaseParam,
                ADeviationParam,
                AUniqueModeParam,
                AUniqueDelayParam,
                ADetectionCounterParam,
                AHDXDetectionParam,
                AFastagDetectionParam,
                ABioThermDetectionParam,
                ATagSignalDetectionParam,
                AFDXBScanTimeParam,
                AFDXBMinScanTimeParam,
                AVTTDelayParam,
                AVTTParam
            };
        }

        #endregion

        #region // Settings_IS1001Comm

        /// <summary>
        /// Returns the communication panel's controls: three local-port output toggles and the
        /// transfer-rate choice, indexed 0 to 3.
        /// </summary>
        private Control[] DeviceManager_IS1001Comm_InitializeSettings()
        {
            int i = 0;
            // Each toggle sends its own command at once. No batching or confirmation happens here.
            var ATagsToLocalPortParam = new ToggleSwitchParameter(i++, Settings_IS1001.TagsToLocalPort, (AParam, AValue) =>
            {
                DoSendString(AParam.Command(AValue));
            });
            var AAlarmsToLocalPortParam = new ToggleSwitchParameter(i++, Settings_IS1001.AlarmsToLocalPort, (AParam, AValue) =>
            {
                DoSendString(AParam.Command(AValue));
            });
            var AMessagesToLocalPortParam = new ToggleSwitchParameter(i++, Settings_IS1001.MessagesToLocalPort, (AParam, AValue) =>
            {
                DoSendString(AParam.Command(AValue));
            });
            // A combo box, so the value sent is one of the choices the parameter defines, not free
            // numeric input.
            var ATransferRateParam = new ComboBoxParameter(i++, Settings_IS1001.TransferRate, (AParam, AValue) =>
            {
                DoSendString(AParam.Command(AValue));
            });
            // Attaches another handler to the shared update event so this panel follows every
            // later settings read.
            DeviceManager_IS1001_UpdateParamsEvent += (F_ShowWarnings) =>
            {
                ATagsToLocalPortParam.UpdateValue(Settings_IS1001.TagsToLocalPort, F_ShowWarnings);
                AAlarmsToLocalPortParam.UpdateValue(Settings_IS1001.AlarmsToLocalPort, F_ShowWarnings);
                AMessagesToLocalPortParam.UpdateValue(Settings_IS1001.MessagesToLocalPort, F_ShowWarnings);
                ATransferRateParam.UpdateValue(Settings_IS1001.TransferRate, F_ShowWarnings);
            };
            // The order here is the same as the indexes 0 to 3 assigned above.
            return new Control[]
            {
                ATagsToLocalPortParam,
                AAlarmsToLocalPortParam,
                AMessagesToLocalPortParam,
                ATransferRateParam
            };
        }

        #endregion

        #region // Settings_IS1001Memory

        /// <summary>
        /// Returns the memory panel: three download buttons, the erase button and three
        /// store-to-memory toggles, indexed 0 to 6.
        /// </summary>
        private Control[] DeviceManager_IS1001Memory_InitializeSettings()
        {
            int i = 0;
            // The downloads only ask the reader to print its memory to the terminal; the Tag
            // Memory Manager download goes through DeviceManager_IS1001Reader_DownloadTagsASync.
            var ADownloadEntireMemoryParam = new SingleButtonParameter(i++, "Download Entire Memory", "Start", (AButtonText) =>
            {
                // The three download buttons each send a fixed command and return without waiting
                // for any reply.
                DoSendString("MED\r");
            });
            var ADownloadTagsMemoryParam = new SingleButtonParameter(i++, "Download Tags Memory", "Start", (AButtonText) =>
            {
                DoSendString("MTD\r");
            });
            var ADownloadStatusReportsMemoryParam = new SingleButtonParameter(i++, "Download Status Reports Memory", "Start", (AButtonText) =>
            {
                DoSendString("MSD\r");
            });
            var AEraseEntireMemoryParam = new SingleButtonParameter(i++, "Erase Entire Memory", "Start", (AButtonText) =>
            {
                // Unlike the download buttons, erase asks for confirmation and runs under its own
                // progress dialog before anything is sent.
                DeviceManager_IS1001Reader_EraseEntireMemory();
            });
            // Only the three toggles hold stored values, so only they are refreshed by the update
            // handler below.
            var AStoreTagsToMemoryParam = new ToggleSwitchParameter(i++, Settings_IS1001.StoreTagsToMemory, (AParam, AValue) =>
            {
                DoSendString(AParam.Command(AValue));
            });
            var AStoreVTTToMemoryParam = new ToggleSwitchParameter(i++, Settings_IS1001.StoreVTTToMemory, (AParam, AValue) =>
            {
                DoSendString(AParam.Command(AValue));
            });
            var AStoreStatRepsToMemoryParam = new ToggleSwitchParameter(i++, Settings_IS1001.StoreStatRepMemory, (AParam, AValue) =>
            {
                DoSendString(AParam.Command(AValue));
            });
            // The four buttons are left out of this handler because they carry no setting.
            DeviceManager_IS1001_UpdateParamsEvent += (F_ShowWarnings) =>
            {
                AStoreTagsToMemoryParam.UpdateValue(Settings_IS1001.StoreTagsToMemory, F_ShowWarnings);
                AStoreVTTToMemoryParam.UpdateValue(Settings_IS1001.StoreVTTToMemory, F_ShowWarnings);
                AStoreStatRepsToMemoryParam.UpdateValue(Settings_IS1001.StoreStatRepMemory, F_ShowWarnings);
            };
            return new Control[]
            {
                ADownloadEntireMemoryParam,
                ADownloadTagsMemoryParam,
                ADownloadStatusReportsMemoryParam,
                AEraseEntireMemoryParam,
                AStoreTagsToMemoryParam,
                AStoreVTTToMemoryParam,
                AStoreStatRepsToMemoryParam
            };
        }

        #endregion

        #region // Settings_IS1001Reports

        /// <summary>
        /// Returns the reports panel: five request buttons and two report-delay values, indexed 0
        /// to 6.
        /// </summary>
        private Control[] DeviceManager_IS1001Reports_InitializeSettings()
        {
            int i = 0;
            var AReportFullStatusParam = new SingleButtonParameter(i++, "Report Full Status", "Send", (AButtonText) =>
            {
                // Each request button sends a three-letter command ended by a carriage return and
                // returns at once. Any answer is handled by the general received-data path, not
                // here.
                DoSendString("RFS\r");
            });
            var AReportFirmwareVersionParam = new SingleButtonParameter(i++, "Report Firmware Version", "Send", (AButtonText) =>
            {
                DoSendString("RFV\r");
            });
            var AReportDateTimeParam = new SingleButtonParameter(i++, "Report Reader Date And Time", "Send", (AButtonText) =>
            {
                DoSendString("RDT\r");
            });
            var AReportNoiseStatusParam = new SingleButtonParameter(i++, "Report Noise Status", "Send", (AButtonText) =>
            {
                DoSendString("RNS\r");
            });
            var AReportDiagnosticDataParam = new SingleButtonParameter(i++, "Report Diagnostic Data", "Send", (AButtonText) =>
            {
                DoSendString("RDD\r");
            });
            // The two delays are numeric parameters and are sent the moment their value changes.
            var ANoiseReportsDelayParam = new NumericParameter(i++, Settings_IS1001.NoiseReportsDelay, (AParam, AValue) =>
            {
                DoSendString(AParam.Command(AValue));
            });
            var AStatusReportsDelayParam = new NumericParameter(i++, Settings_IS1001.StatusReportsDelay, (AParam, AValue) =>
            {
                DoSendString(AParam.Command(AValue));
            });
            // Only the two delays are refreshed, since the buttons carry no setting.
            DeviceManager_IS1001_UpdateParamsEvent += (F_ShowWarnings) =>
            {
                ANoiseReportsDelayParam.UpdateValue(Settings_IS1001.NoiseReportsDelay, F_ShowWarnings);
                AStatusReportsDelayParam.UpdateValue(Settings_IS1001.StatusReportsDelay, F_ShowWarnings);
            };
            return new Control[]
            {
                AReportFullStatusParam,
                AReportFirmwareVersionParam,
                AReportDateTimeParam,
                AReportNoiseStatusParam,
                AReportDiagnosticDataParam,
                ANoiseReportsDelayParam,
                AStatusReportsDelayParam
            };
        }

        #endregion

        #region // Settings_IS1001Diags

        /// <summary>
        /// Returns a panel with a single control, the live-diagnostics button, at index 0.
        /// </summary>
        private Control[] DeviceManager_IS1001Diags_InitializeSettings()
        {
            var ALiveDiagnosticsCommand = new SingleButtonCommand(0, "Live Diagnostics", () =>
            {
                // The called method opens its form with ShowDialog, so this click handler does not
                // return until the diagnostics form closes.
                DeviceManager_IS1001Reader_DoLiveDiagsAsync();
            });
            return new Control[] { ALiveDiagnosticsCommand };
        }

        #endregion

        #endregion

        #region // Settings_IS1001 operations

        /// <summary>
        /// Reads every setting from the reader under a modal progress dialog. Received data reaches
        /// the worker only between the subscriptions and unsubscriptions around ShowDialog, so this
        /// method returns only after the read has finished or been cancelled. Raising the update
        /// event and the checks that follow happen in the completion callback.
        /// </summary>
        void DeviceManager_IS1001Reader_GetSettingsAsync()
        {
            // Owned by this one read. Cancel only requests a stop; the worker ends the read and
            // reports through the completion callback.
            var cts = new CancellationTokenSource();
            // AProcessForm is a form-wide field that the other operations also overwrite. The
            // callbacks read the field when they run, which is why they use the null-conditional
            // call.
            AProcessForm = new FProcess("IS1001 Settings")
            {
                Message = "Reading present IS1001 reader settings...",
                OnCancel = () =>
                {
                    AProcessForm.SetMessage("Cancelling...");
                    cts.Cancel();
                    return false;
                },
            };
            // The returned object exposes separate handlers for decoded data and low-level data.
            // Both are wired to the reader's receive events below.
            var AInSettingsManager = SettingsManager_IS1001.StartReadingSettingsAsync(cts.Token,
                (AByte) =>
                {
                    // The worker sends both single bytes and strings, through the thread-side
                    // senders because these callbacks run off the UI thread.
                    DoThreadSendByte(AByte);
                },
                (AString) =>
                {
                    DoThreadSendString(AString);
                },
                (IsActive) =>
                {
                    // Invoke blocks the worker until the UI thread has run the delegate, so the
                    // animation state changes in the same order the worker reported it.
                    this.Invoke(new MethodInvoker(() =>
                    {
                        AProcessForm?.AnimationVisible(IsActive);
                    }));
                },
                (IsSuccess, ASettings) =>
                {
                    // Closing the dialog is its own Invoke ahead of the result handling. Message
                    // boxes and any follow-up read therefore come after the dialog has been told
                    // to close.
                    this.Invoke(new MethodInvoker(() =>
                    {
                        AProcessForm?.Close();
                    }));
                    this.Invoke(new MethodInvoker(() =>
                    {
                        // The read result replaces the stored settings on failure too, so the
                        // panels always show what the last read found.
                        Settings_IS1001 = ASettings;
                        if (IsSuccess)
                        {
                            // A reader left as an MTS network node is offered the switch to
                            // Standalone; the read then starts again from the reader in its new
                            // mode, and this stale result goes no further.
                            if (ASettings.NetworkMode.ParamValid && (ASettings.NetworkMode.ParamValue == 0) && (MessageBox.Show("Detected present IS1001 reader Network Mode: MTS Node\r\nIn order to all parameters to work properly, IS1001 reader must be set to Standalone.\r\nDo you want to switch to IS1001 Standalone mode?", "Incompatible IS1001 Reader Mode", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes))
                            {
                                DoSendString("\rrnms\r");
                                // This runs inside the UI-thread Invoke, so the new read's modal
                                // dialog keeps the old worker blocked in its Invoke call until the
                                // new read ends.
                                DeviceManager_IS1001Reader_GetSettingsAsync();
                                return;
                            }
                            // True makes the parameters show warnings for values the read marked
                            // as problems.
                            DeviceManager_IS1001_UpdateParamsEvent?.Invoke(true);
                            // AllValid false means at least one setting did not read correctly.
                            // The panels were still refreshed above, so the user sees the values
                            // with this warning.
                            if (!ASettings.AllValid)
                            {
                                MessageBox.Show(ASettings.ErrorMessage + "\r\n\r\nDisplayed settings may be inaccurate.", "IS1001 Reader Settings", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            // The clock is not checked during live diagnostics, nor when the user
                            // took the offered firmware update.
                            if (!F_LiveDiagsActive && !DeviceManager_IS1001_CheckNewerFirmware())
                            {
                                // DateTime.MinValue means the reader reported no date/time.
                                if (ASettings.ReaderInformation.PresentDateTime != DateTime.MinValue)
                                {
                                    // More than one minute either way counts as a wrong clock.
                                    if ((DateTime.Now.AddMinutes(1) < ASettings.ReaderInformation.PresentDateTime) || (DateTime.Now > ASettings.ReaderInformation.PresentDateTime.AddMinutes(1)))
                                    {
                                        // Example: with the PC at 10:00:00, a reader at 10:00:30
                                        // passes both tests and counts as correct. A reader at
                                        // 10:01:30 fails the first test because 10:01:00 is
                                        // earlier than 10:01:30. False marks the clock as wrong,
                                        // and a sync follows only if the app setting asks for it.
                                        DeviceManager_IS1001_DateTimeCorrectEvent?.Invoke(false);
                                        if (AppSettings.SyncReaderDateTimeUponConnection)
                                        {
                                            // MTLong is passed to the shared ask-user helper,
                                            // which decides whether the sync goes ahead.
                                            DeviceManager_IS1001Reader_SetDateTimeAsync(tMessageType.MTLong);
                                        }
                                    }
                                    else
                                    {
                                        DeviceManager_IS1001_DateTimeCorrectEvent?.Invoke(true);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The panels are refreshed from the failed result too, so they no
                            // longer show values from an earlier reader.
                            DeviceManager_IS1001_UpdateParamsEvent?.Invoke(true);
                            MessageBox.Show("Unable to communicate with IS1001 Reader or connected device is of an incorrect type.\r\n\r\nVerify selected reader type and connection settings.", "IS1001 Reader Settings", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }));
                }
            );
            // Received data reaches the read only while its dialog is open.
            DeviceManager_IS1001_DataReceivedEvent += AInSettingsManager.DataReceivedEvent;
            // Low-level data is needed as well as decoded data; both subscriptions are removed
            // after the dialog returns.
            DeviceManager_IS1001_LowLevelDataReceivedEvent += AInSettingsManager.LowLevelDataReceivedEvent;
            AProcessForm.ShowDialog();
            DeviceManager_IS1001_DataReceivedEvent -= AInSettingsManager.DataReceivedEvent;
            DeviceManager_IS1001_LowLevelDataReceivedEvent -= AInSettingsManager.LowLevelDataReceivedEvent;
        }

        /// <summary>
        /// Sets the reader clock to the PC's time. Nothing happens unless
        /// DeviceManager_AskUserSetDateTime returns true.
        /// </summary>
        void DeviceManager_IS1001Reader_SetDateTimeAsync(tMessageType AMessageType)
        {
            if (DeviceManager_AskUserSetDateTime("IS1001 Reader", AMessageType))
            {
                const string TitleStr = "IS1001 Reader Date/Time";
                var cts = new CancellationTokenSource();
                AProcessForm = new FProcess(TitleStr)
                {
                    Message = "Syncronizing IS1001 reader date/time...",
                    OnCancel = () =>
                    {
                        AProcessForm.SetMessage("Cancelling...");
                        cts.Cancel();
                        return false;
                    },
                };
                // DateTime.Now is taken once when the worker starts. The worker is given that
                // fixed instant, not a clock that keeps running.
                var AInSettingsManager = SettingsManager_IS1001.StartSettingDateTimeAsync(cts.Token, DateTime.Now,
                    (AString) =>
                    {
                        // Only string sends are needed here, so no byte sender is passed.
                        DoThreadSendString(AString);
                    },
                    (IsActive) =>
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            AProcessForm?.AnimationVisible(IsActive);
                        }));
                    },
                    (IsSuccess, MessageStr) =>
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            AProcessForm?.Close();
                        }));
                        this.Invoke(new MethodInvoker(() =>
                        {
                            // A failure leaves the clock indicator as it was.
                            if (IsSuccess)
                            {
                                // True clears the wrong-clock indication that the settings read
                                // may have raised.
                                DeviceManager_IS1001_DateTimeCorrectEvent?.Invoke(true);
                            }
                            MessageBox.Show(MessageStr, TitleStr, MessageBoxButtons.OK, IsSuccess ? MessageBoxIcon.Information : MessageBoxIcon.Error);
                        }));
                    }
                );
                // Here the returned object is itself the handler, unlike the read, and only
                // decoded data is subscribed.
                DeviceManager_IS1001_DataReceivedEvent += AInSettingsManager;
                AProcessForm.ShowDialog();
                DeviceManager_IS1001_DataReceivedEvent -= AInSettingsManager;
            }
        }

        /// <summary>
        /// Resets the reader to factory defaults after a Yes/No confirmation, then on success reads
        /// the new values back.
        /// </summary>
        void DeviceManager_IS1001Reader_ResetFactoryDefaults()
        {
            if (MessageBox.Show("Reset To Factory Default Parameters?", "Factory Default Parameters", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                var cts = new CancellationTokenSource();
                AProcessForm = new FProcess("Reset To Factory Default Parameters")
                {
                    Message = "Resetting IS1001 reader to factory default parameters...",
                    OnCancel = () =>
                    {
                        AProcessForm.SetMessage("Cancelling...");
                        cts.Cancel();
                        return false;
                    },
                };
                // Besides animation and completion, this worker reports status text that replaces
                // the dialog's message while it runs.
                var AInSettingsManager = SettingsManager_IS1001.StartResettingParametersToDefaultAsync(cts.Token,
                    (AString) =>
                    {
                        DoThreadSendString(AString);
                    },
                    (IsActive) =>
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            AProcessForm?.AnimationVisible(IsActive);
                        }));
                    },
                    (StatusMessage) =>
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            AProcessForm?.SetMessage(StatusMessage);
                        }));
                    },
                    (IsSuccess, MessageStr) =>
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            AProcessForm?.Close();
                        }));
                        this.Invoke(new MethodInvoker(() =>
                        {
                            MessageBox.Show(MessageStr, "Reset To Factory Default Parameters", MessageBoxButtons.OK, IsSuccess ? MessageBoxIcon.Information : MessageBoxIcon.Error);
                            // Only a successful reset clears the settings and reads the reader's
                            // new defaults.
                            if (IsSuccess)
                            {
                                // No update event is raised here, so the panels keep their old
                                // values until the read below replaces Settings_IS1001 and
                                // refreshes them.
                                Settings_IS1001 = new SettingsManager_IS1001.tSettings();
                                // The re-read starts from inside the UI-thread Invoke, so the
                                // reset worker stays blocked in that Invoke until the new read
                                // finishes.
                                DeviceManager_IS1001Reader_GetSettingsAsync();
                            }
                        }));
                    }
                );
                DeviceManager_IS1001_DataReceivedEvent += AInSettingsManager;
                AProcessForm.ShowDialog();
                DeviceManager_IS1001_DataReceivedEvent -= AInSettingsManager;
            }
        }

        /// <summary>
        /// Erases through its own dialog and leaves F_EraseActive unset, so the Tag Memory
        /// Manager's erase sends nothing more after it.
        /// </summary>
        void DeviceManager_IS1001Reader_EraseEntireMemory()
        {
            // One title string serves the confirmation, the progress dialog and the result
            // message.
            const string TitleStr = "IS1001 Reader Memory Erase";
            if (MessageBox.Show("Erase entire IS1001 reader memory?", TitleStr, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                var cts = new CancellationTokenSource();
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
                // The worker sends the erase commands and reports one message, shown with an
                // Information or Error icon depending on success.
                var AInSettingsManager = SettingsManager_IS1001.StartErasingEntireMemoryAsync(cts.Token,
                    (AString) =>
                    {
                        DoThreadSendString(AString);
                    },
                    (IsActive) =>
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            AProcessForm?.AnimationVisible(IsActive);
                        }));
                    },
                    (IsSuccess, MessageStr) =>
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
                // Only decoded data is subscribed, for as long as the dialog is modal.
                DeviceManager_IS1001_DataReceivedEvent += AInSettingsManager;
                AProcessForm.ShowDialog();
                DeviceManager_IS1001_DataReceivedEvent -= AInSettingsManager;
            }
        }

        /// <summary>
        /// Gives the reader about 2 s (20 x 100 ms) to finish its tune, then reads the settings
        /// again unless the user cancelled.
        /// </summary>
        void DeviceManager_IS1001Reader_DoAfterFullTune()
        {
            // A cancel here stops the wait and skips the settings refresh; the reader itself is
            // not told anything.
            const string TitleStr = "Antenna Full Tuning";
            var cts = new CancellationTokenSource();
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
            // The dialog is posted from a task after a short delay, so the received-data handler
            // that called this returns at once.
            Task.Factory.StartNew(() =>
            {
                // The 100 ms delay lets the caller return before the modal dialog starts. Running
                // ShowDialog inside Invoke keeps this task's thread blocked until the dialog
                // closes.
                Thread.Sleep(100);
                this.Invoke(new MethodInvoker(() =>
                {
                    AProcessForm?.ShowDialog();
                }));
            });
            // Runs apart from the task that shows the dialog; both reach the dialog only through
            // the AProcessForm field.
            Task.Factory.StartNew(() =>
            {
                // Example: with no cancel, the loop does 20 sleeps of 100 ms, about 2 s. A cancel
                // is seen after the sleep that is running ends, so within about 100 ms.
                for (int i = 0; i < 20; i++)
                {
                    Thread.Sleep(100);
                    if (cts.IsCancellationRequested)
                    {
                        break;
                    }
                }
                this.Invoke(new MethodInvoker(() =>
                {
                    // The dialog is closed whether the wait ran out or was cancelled.
                    AProcessForm?.Close();
                }));
                if (!cts.IsCancellationRequested)
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        // Called only when the full wait passed without a cancel.
                        DeviceManager_IS1001_RefreshSettings();
                    }));
                }
            });
        }

        /// <summary>
        /// Opens the live diagnostics form and wires it to a SettingsManager_IS1001 worker.
        /// Everything is set up before ShowDialog and mostly torn down after it, so this method
        /// blocks until the form closes.
        /// </summary>
        void DeviceManager_IS1001Reader_DoLiveDiagsAsync()
        {
            var cts = new CancellationTokenSource();
            // The form gets the app settings object, which also supplies the live-diagnostics
            // settings given to the worker.
            var ALiveDiagsForm = new FLiveDiags("IS1001 Reader Live Diagnostics", "", Color.Transparent, AppSettings);
            // The callbacks, in order: a reconnect request that runs the half-duplex GUI connect,
            // status updates, diagnostic data, and a finish signal that closes the form. Each is
            // marshalled to the UI thread.
            var AInSettingsManager = SettingsManager_IS1001.StartLiveDiagsAsync(cts.Token, AppSettings.LiveDiagsSettings,
                () =>
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        DoHalfDuplexConnectAsyncGUI();
                    }));
                },
                (ALiveDiagsStatus) =>
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        ALiveDiagsForm.DoProcessStatus(ALiveDiagsStatus);
                    }));
                },
                (ALiveDiagsData) =>
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        ALiveDiagsForm.DoProcessDiags(ALiveDiagsData);
                    }));
                },
                () =>
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        ALiveDiagsForm.Close();
                    }));
                }
            );
            // Pushes the current settings to the worker once at start, before the form can raise
            // any change of its own.
            AInSettingsManager.SettingsChangedEvent?.Invoke(AppSettings.LiveDiagsSettings);
            // Closing the form is what cancels the live diagnostics.
            ALiveDiagsForm.OnClosingEvent += () =>
            {
                cts.Cancel();
                ALiveDiagsForm.F_CanClose = true;
            };
            // Bytes the form wants to send go out through the main form's byte sender.
            ALiveDiagsForm.OnSendByteEvent += DoSendByte;
            // A settings change goes to the worker first and is then stored in AppSettings by the
            // next handler.
            ALiveDiagsForm.OnSettingsChangedEvent += AInSettingsManager.SettingsChangedEvent;
            ALiveDiagsForm.OnSettingsChangedEvent += (ALiveDiagsSettings) =>
            {
                AppSettings.LiveDiagsSettings = ALiveDiagsSettings;
            };
            // The form receives the main form's system timer ticks while it is open.
            DeviceManager_IS1001_SystemTimerEvent += ALiveDiagsForm.SystemTimerEvent;
            // Received bytes go both to the form and to the worker, while low-level data goes only
            // to the worker.
            DeviceManager_IS1001_ByteReceivedEvent += ALiveDiagsForm.ByteReceivedEvent;
            DeviceManager_IS1001_ByteReceivedEvent += AInSettingsManager.ByteReceivedEvent;
            DeviceManager_IS1001_LowLevelDataReceivedEvent += AInSettingsManager.LowLevelDataReceivedEvent;
            // The traffic box is muted while the diagnostics stream and restored afterwards.
            var LFTRB = F_TrafBoxHideTransmitted;
            F_TrafBoxHideTransmitted = true;
            var LFRRB = F_TrafBoxHideReceived;
            F_TrafBoxHideReceived = true;
            // While this is true, a settings read skips its firmware and clock checks.
            F_LiveDiagsActive = true;
            ALiveDiagsForm.ShowDialog();
            // The flag and both traffic-box settings are restored in the reverse order they were
            // set, after the modal form returns.
            F_LiveDiagsActive = false;
            F_TrafBoxHideReceived = LFRRB;
            F_TrafBoxHideTransmitted = LFTRB;
            ALiveDiagsForm.OnSendByteEvent -= DoSendByte;
            ALiveDiagsForm.OnSettingsChangedEvent -= AInSettingsManager.SettingsChangedEvent;
            DeviceManager_IS1001_SystemTimerEvent -= ALiveDiagsForm.SystemTimerEvent;
            DeviceManager_IS1001_ByteReceivedEvent -= ALiveDiagsForm.ByteReceivedEvent;
            DeviceManager_IS1001_ByteReceivedEvent -= AInSettingsManager.ByteReceivedEvent;
            DeviceManager_IS1001_LowLevelDataReceivedEvent -= AInSettingsManager.LowLevelDataReceivedEvent;
        }

        /// <summary>
        /// Completion reports (cancelled, success, error text); batches and completion reach the
        /// caller on the download's own thread.
        /// </summary>
        void DeviceManager_IS1001Reader_DownloadTagsASync(string ATitle, string AProcessName, ushort BlockSize, Action<List<tDecodedTag>> OnTagsReceived, Action<bool, bool, string> OnComplete)
        {
            // Downloads stored tags in blocks of BlockSize under a modal progress dialog. The
            // caller receives each batch and a final completion.
            var cts = new CancellationTokenSource();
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
            // The download always starts from bank position code 0.
            int AStartBankPositionCode = 0;
            // Byte sends only: the worker talks to the reader through single bytes here.
            var AInSettingsManager = SettingsManager_IS1001.StartDownloadingTagsAsync(cts.Token, BlockSize, AStartBankPositionCode,
                (AByte) =>
                {
                    DoThreadSendByte(AByte);
                },
                (IsActive, AStatus) =>
                {
                    // One callback updates both the animation and the dialog message, so status
                    // text changes as each block progresses.
                    this.Invoke(new MethodInvoker(() =>
                    {
                        AProcessForm?.AnimationVisible(IsActive);
                        AProcessForm?.SetMessage(AStatus);
                    }));
                },
                (ATagsList) =>
                {
                    // Passed on without Invoke, so a caller that touches controls must marshal to
                    // the UI thread itself.
                    OnTagsReceived?.Invoke(ATagsList);
                },
                (IsSuccess, AErrorMessage) =>
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        AProcessForm?.Close();
                    }));
                    // The cancelled flag is read at completion time. It is true if Cancel was
                    // pressed at any point, even when IsSuccess is also true.
                    OnComplete?.Invoke(cts.IsCancellationRequested, IsSuccess, AErrorMessage);
                }
            );
            DeviceManager_IS1001_DataReceivedEvent += AInSettingsManager.DataReceivedEvent;
            DeviceManager_IS1001_LowLevelDataReceivedEvent += AInSettingsManager.LowLevelDataReceivedEvent;
            AProcessForm.ShowDialog();
            DeviceManager_IS1001_DataReceivedEvent -= AInSettingsManager.DataReceivedEvent;
            DeviceManager_IS1001_LowLevelDataReceivedEvent -= AInSettingsManager.LowLevelDataReceivedEvent;
        }

        #endregion

        #region // Settings_IS1001 firmware

        /// <summary>
        /// The IS1001 reader files of the auto-update list that load cleanly and match the
        /// reader's AppCode and major version; empty when the reader is not known yet or on any
        /// error.
        /// </summary>
        List<TS19> DeviceManager_IS1001_GetCompatibleUpdates()
        {
            // Any exception while loading or comparing files is swallowed, and the method returns
            // an empty list.
            try
            {
                var AList = new List<TS19>();
                // Returns an empty list when there are no settings yet or no auto-update list.
                if ((Settings_IS1001 != null) && (DeviceManager_FirmwareAutoUpdates != null))
                {
                    foreach (var AFile in DeviceManager_FirmwareAutoUpdates.Reader_IS1001)
                    {
                        var AS19 = new TS19();
                        // LoadFromFile returns error text, and zero length means the file loaded.
                        // Example: a reader with AppCode 5 and major version 2 accepts only files
                        // that load and carry AppCode 5 and major version 2. An AppCode of 0 or
                        // unavailable version information rejects every file.
                        if ((AS19.LoadFromFile(AFile.LocalFilePath).Length == 0) &&
                            (Settings_IS1001.ReaderInformation.AppCode != 0) &&
                            (AS19.Application.AppCode == Settings_IS1001.ReaderInformation.AppCode) &&
                            Settings_IS1001.ReaderInformation.FirmwareVersionAvailable &&
                            (AS19.Application.AppMajVersion == Settings_IS1001.ReaderInformation.FirmwareVersionMajor))
                        {
                            AList.Add(AS19);
                        }
                    }
                }
                return AList;
            }
            catch { }
            // Reached only after an exception inside the try block.
            return new List<TS19>();
        }

        /// <summary>
        /// True only when a newer firmware was found, the user agreed and the update was started.
        /// </summary>
        bool DeviceManager_IS1001_CheckNewerFirmware()
        {
            // Every exception is swallowed and counts as no update started.
            try
            {
                // Needs a known AppCode and version; without them FirmwareUpToDate is left
                // unchanged.
                if ((Settings_IS1001 != null) && (Settings_IS1001.ReaderInformation.AppCode != 0) && Settings_IS1001.ReaderInformation.FirmwareVersionAvailable)
                {
                    var AList = DeviceManager_IS1001_GetCompatibleUpdates();
                    if (AList.Count > 0)
                    {
                        // Example: with the reader at JoinedVersion 118 and compatible files at
                        // 115, 120 and 125, the files at 120 and 125 are kept.
                        var ANewer = AList.Where(x => x.Application.AppCode == Settings_IS1001.ReaderInformation.AppCode).Where(x => x.Application.JoinedVersion > Settings_IS1001.ReaderInformation.JoinedVersion).ToList();
                        if (ANewer.Count > 0)
                        {
                            // Marked out of date as soon as a newer file exists, whether or not
                            // the user then accepts the update.
                            Settings_IS1001.ReaderInformation.FirmwareUpToDate = false;
                            var AMax = ANewer.Max(x => x.Application.JoinedVersion);
                            // With several files at the same highest version, the first one in
                            // list order is offered.
                            var AUpdate = ANewer.FirstOrDefault(x => x.Application.JoinedVersion == AMax);
                            if (MessageBox.Show("Newer IS1001 reader firmware version is available:\r\n   " + AUpdate.Application.VersionStr + "\r\n\r\nDo you want to update firmware now?", "Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                            {
                                // The update runs to the end here, so a true result also tells the
                                // caller to skip the clock check.
                                DeviceManager_IS1001_StartReaderUpdate(AUpdate);
                                return true;
                            }
                        }
                        else
                        {
                            // Set true only when compatible files exist and none is newer. With no
                            // compatible files the flag stays as it was.
                            Settings_IS1001.ReaderInformation.FirmwareUpToDate = true;
                        }
                    }
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// The reader's firmware update; ASuggestedUpdate may be null, and then the first
        /// compatible file is preselected. Every exception is shown, so the method never throws.
        /// </summary>
        void DeviceManager_IS1001_StartReaderUpdate(TS19 ASuggestedUpdate)
        {
            try
            {
                // Stays empty when the reader's information is unknown or belongs to another
                // device type, so the picker then shows no present firmware.
                var APresentFirmwareList = new List<tPresentFirmwareListItem>();
                if ((Settings_IS1001 != null) && (Settings_IS1001.ReaderInformation.AppCode != 0) && Settings_IS1001.ReaderInformation.FirmwareVersionAvailable)
                {
                    // Only a reader reporting the IS1001 application code gets its present version
                    // listed.
                    if (Settings_IS1001.ReaderInformation.AppCode == (ushort)TS19.TApplication.TAppCode.IS1001_Reader)
                    {
                        APresentFirmwareList.Add(new tPresentFirmwareListItem()
                        {
                            Firmware = TS19.TApplication.DecodeVersionStr(Settings_IS1001.ReaderInformation.AppCode,
                                Settings_IS1001.ReaderInformation.AppSubCode,
                                Settings_IS1001.ReaderInformation.FirmwareVersionMajor,
                                Settings_IS1001.ReaderInformation.FirmwareVersionMinor,
                                Settings_IS1001.ReaderInformation.FirmwareVersionBuild),
                            UpToDate = Settings_IS1001.ReaderInformation.FirmwareUpToDate
                        });
                    }
                    else if (MessageBox.Show("Connected device type is different from the selected one in Device Manager.\r\nDo you want to continue and try to update reader firmware?", "Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                    {
                        // Declining here ends the method before the picker opens.
                        return;
                    }
                }
                else if (MessageBox.Show("Device Manager was unable to read information from currently connected IS1001 reader.\r\nDo you want to continue and try to update reader firmware?", "Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                {
                    return;
                }
                // Lists the paths of files that load and match the reader, as found by
                // DeviceManager_IS1001_GetCompatibleUpdates.
                var ACompatiblePaths = DeviceManager_IS1001_GetCompatibleUpdates().Select(x => x.Application.ApplicationPath).ToList();
                var APreselectedPath = "";
                // The suggested update wins over the list. With neither, the preselected path
                // stays an empty string.
                if (ASuggestedUpdate != null)
                {
                    APreselectedPath = ASuggestedUpdate.Application.ApplicationPath;
                }
                else if (ACompatiblePaths.Count > 0)
                {
                    APreselectedPath = ACompatiblePaths[0];
                }
                var AForm = new FFirmwareUpdate(APresentFirmwareList, ACompatiblePaths, APreselectedPath, ".s19 files (*.s19)|*.s19");
                // Returns the file's version text for display, or null when the file does not
                // load.
                AForm.FormatUpdateDescription += (AFileName) =>
                {
                    var AS19 = new TS19();
                    return (AS19.LoadFromFile(AFileName).Length == 0) ? AS19.Application.VersionStr : null;
                };
                // Returns LoadFromFile's error text, where empty means the file is valid.
                AForm.ValidateFirmwareFile += (AFileName) =>
                {
                    var AS19 = new TS19();
                    return AS19.LoadFromFile(AFileName);
                };
                // The picker comes back after a declined warning or an invalid file; Cancel, a
                // declined memory warning or one programming run ends the loop.
                while (AForm.ShowDialog() == DialogResult.OK)
                {
                    var AS19 = new TS19();
                    // The chosen file is loaded again here, because the picker's checks do not
                    // carry over into this loop.
                    if ((AForm.SelectedFilePath != null) && (AForm.SelectedFilePath.Length > 0) && (AS19.LoadFromFile(AForm.SelectedFilePath).Length == 0))
                    {
                        // The compatibility warnings are given only when the reader's information
                        // is known. Otherwise the loop goes straight to the memory warning.
                        if ((Settings_IS1001 != null) && (Settings_IS1001.ReaderInformation.AppCode != 0) && Settings_IS1001.ReaderInformation.FirmwareVersionAvailable)
                        {
                            // Declining any of these warnings goes back to the picker rather than
                            // ending the update.
                            if (AS19.Application.AppCode != Settings_IS1001.ReaderInformation.AppCode)
                            {
                                if (MessageBox.Show("Selected firmware is not compatible with the connected reader type.\r\nAre you sure you want to program this firmware?", "Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                                {
                                    continue;
                                }
                            }
                            if (AS19.Application.AppMajVersion != Settings_IS1001.ReaderInformation.FirmwareVersionMajor)
                            {
                                if (MessageBox.Show("Selected firmware is not compatible with the connected reader type.\r\nAre you sure you want to program this firmware?", "Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                                {
                                    continue;
                                }
                            }
                            else if (AS19.Application.JoinedVersion < Settings_IS1001.ReaderInformation.JoinedVersion)
                            {
                                if (MessageBox.Show("Selected firmware version is older than present version.\r\nAre you sure you want to program an older version?", "Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                                {
                                    continue;
                                }
                            }
                        }
                        // Declining this warning ends the whole update, unlike the compatibility
                        // warnings above.
                        if (MessageBox.Show("Updating firmware may erase Tags and Status Reports memory.\r\nDo you want to continue now?", "Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
                        {
                            break;
                        }
                        var AAppProg = new FormAppProg();
                        AAppProg.S19 = AS19;
                        // The programming form gets the current port name and speed and sends its
                        // data through _doSendArray.
                        AAppProg.CommPortSettings.ComPort = CurrentCommunicationPortStr;
                        AAppProg.CommPortSettings.ComSpeed = CurrentCommunicationSpeedStr;
                        AAppProg.IsConnectedEvent += () =>
                        {
                            // Lets the programming form ask for the live connection state at any
                            // time.
                            return IsConnected;
                        };
                        AAppProg.DataSendEvent += (AData, ALen) =>
                        {
                            _doSendArray(AData, ALen);
                        };
                        // The programming dialog gets received bytes only while it is open.
                        ApplicationProgrammingDataReceivedEvent += AAppProg.DataReceivedEvent;
                        // Modal and owned by the main form, so the received-data subscription
                        // around it lasts exactly as long as programming.
                        var AResult = AAppProg.ShowDialog(this);
                        ApplicationProgrammingDataReceivedEvent -= AAppProg.DataReceivedEvent;
                        if (AAppProg.F_ReconnectReq)
                        {
                            // When the programming form asks for a reconnect, the connection is
                            // stopped and no settings are read.
                            DoStop();
                        }
                        else if (AResult == DialogResult.OK)
                        {
                            if (IsConnected)
                            {
                                // Waits until two seconds after programming ended, then reads the
                                // settings of the new firmware from empty ones.
                                DoWaitWithProcessForm("Firmware Update", "Waiting for IS1001 reader to finish restarting ...", AAppProg.ProgrammingEndTime.AddSeconds(2));
                                // Settings are emptied and shown without warnings before the new
                                // firmware's read, so the panels never mix values from two
                                // firmware versions.
                                Settings_IS1001 = new SettingsManager_IS1001.tSettings();
                                DeviceManager_IS1001_UpdateParamsEvent?.Invoke(false);
                                DeviceManager_IS1001Reader_GetSettingsAsync();
                            }
                            else
                            {
                                // If the connection dropped during programming, the disconnection
                                // handling runs instead of a read.
                                DeviceManager_IS1001_DoUponDisconnection();
                            }
                        }
                        // One programming run ends the loop, whatever its result.
                        break;
                    }
                    else
                    {
                        // A missing or unloadable file shows the shared invalid-firmware message,
                        // and the picker opens again.
                        MessageBox.Show(DeviceManager_InvalidFirmwareMessage, "Firmware Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            catch (Exception AException)
            {
                // Every exception in the update path ends here as a message box, so the caller
                // never sees one thrown.
                MessageBox.Show("Error updating firmware:\r\n" + AException.Message, "Firmware Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion
    }
}
