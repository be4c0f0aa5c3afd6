/*
 * Builds the settings panels for an IS1001 reader attached to a BLE Data Logger and runs the
 * reader and logger operations behind them. Each panel method creates controls whose callbacks
 * send text commands, and subscribes to DeviceManager_BLEIS1001_IS1001_UpdateParamsEvent so the
 * controls refresh from the shared Settings_BLEIS1001_IS1001 cache after a read. Each long
 * operation creates a CancellationTokenSource and an FProcess dialog in AProcessForm, hooks the
 * returned receive handlers into the logger's data events, blocks in ShowDialog, then unhooks
 * them, with callbacks marshalled to the UI thread through Invoke. Other methods open and close
 * the logger's direct channel, set the logger clock, download tags and check logger firmware.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace DeviceMan
{
    public partial class MainForm : Form
    {
        #region BLEIS1001 - IS1001 Reader - Settings

        /// <summary>
        /// The attached reader's own settings; every command goes through the logger's direct
        /// channel, which the section opens before it can be used.
        /// </summary>
        private Control[] DeviceManager_BLEIS1001_IS1001Reader_InitializeSettings()
        {
            // Each control takes LocationIndex++ as its slot, so the controls get slots 0 to 11 in
            // the order they are created, which is also the order of the returned array; inserting
            // a control shifts every later slot by one.
            int LocationIndex = 0;

            // Created with an empty caption: the DateTimeCorrect handler further down gives it
            // both its text and its colour once a settings read has checked the reader clock.
            // Pressing it passes MTShort, while the automatic sync after a read passes MTLong.
            SettingsManager_Layouts.SingleButtonCommand SetDateTimeCommand = new SettingsManager_Layouts.SingleButtonCommand(LocationIndex++, "",
                () =>
                {
                    // The message type is handed on to DeviceManager_AskUserSetDateTime, which
                    // decides whether the clock is actually set.
                    DeviceManager_BLEIS1001_IS1001Reader_SetDateTimeAsync(tMessageType.MTShort);
                }
            );
            // Every plain parameter control in these sections follows one pattern: it is bound to
            // one entry of Settings_BLEIS1001_IS1001, and when the user changes it the callback
            // sends the string that entry's Command builds from the new value. The control's shown
            // value is refreshed only through the update event subscribed below.
            SettingsManager_Layouts.ComboBoxParameter OperationModeParam = new SettingsManager_Layouts.ComboBoxParameter(LocationIndex++,
                Settings_BLEIS1001_IS1001.OperationMode,
                (SettingsManager_ChoiceParam SettingsParam, int SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );
            SettingsManager_Layouts.NumericParameter ReaderIDParam = new SettingsManager_Layouts.NumericParameter(LocationIndex++,
                Settings_BLEIS1001_IS1001.ReaderID,
                (SettingsManager_BaseParam SettingsParam, decimal SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );
            SettingsManager_Layouts.ToggleSwitchParameter ReaderBeeperParam = new SettingsManager_Layouts.ToggleSwitchParameter(LocationIndex++,
                Settings_BLEIS1001_IS1001.ReaderBeeper,
                (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );
            SettingsManager_Layouts.ComboBoxParameter TagDisplayFormatParam = new SettingsManager_Layouts.ComboBoxParameter(LocationIndex++,
                Settings_BLEIS1001_IS1001.TagDisplayFormat,
                (SettingsManager_ChoiceParam SettingsParam, int SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );
            SettingsManager_Layouts.ComboBoxParameter SyncModeParam = new SettingsManager_Layouts.ComboBoxParameter(LocationIndex++,
                Settings_BLEIS1001_IS1001.SyncMode,
                (SettingsManager_ChoiceParam SettingsParam, int SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );
            // Low and high standby voltages are edited as one pair, and the callback builds the
            // RSV command itself from both values instead of going through a parameter's Command.
            SettingsManager_Layouts.DoubleNumericParameter AutoStandbyVoltagesParam = new SettingsManager_Layouts.DoubleNumericParameter(LocationIndex++, "Auto Standby Voltages:",
                Settings_BLEIS1001_IS1001.AutoStandbyVoltageLow, Settings_BLEIS1001_IS1001.AutoStandbyVoltageHigh,
                (SettingsManager_BaseParam SettingsParam1, decimal SetValue1, SettingsManager_BaseParam SettingsParam2, decimal SetValue2) =>
                {
                    // The same limits as on a directly connected IS1001: low 16-24, high 17-25,
                    // high above low by at most 5.
                    if ((SetValue1 >= 16) && (SetValue1 <= 24) && (SetValue2 >= 17) && (SetValue2 <= 25))
                    {
                        // Example: low 22 and high 20 pass the range test but fail here, so the
                        // deactivation message is shown and nothing is sent.
                        if (SetValue1 < SetValue2)
                        {
                            // Example: low 20 and high 23 give 20 + 5 = 25, which is at least 23,
                            // so the pair is sent; low 18 and high 24 give 23, below 24, so the
                            // activation message is shown instead.
                            if ((SetValue1 + 5) >= SetValue2)
                            {
                                // Both values go out in one command; for whole values 20 and 23
                                // the text is RSV20,23 followed by a carriage return.
                                DoSendString("RSV" + SetValue1.ToString() + "," + SetValue2.ToString() + "\r");
                            }
                            else
                            {
                                // Reached when the high value is more than 5 above the low value;
                                // nothing is sent.
                                MessageBox.Show("Auto Standby Activation Setting Is Too Low", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                        else
                        {
                            // Reached when the high value is not above the low value, including
                            // equal values; nothing is sent.
                            MessageBox.Show("Auto Standby Deactivation Setting Is Too Low", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    else
                    {
                        // Any value outside the stated ranges ends here before the ordering tests
                        // run; nothing is sent.
                        MessageBox.Show("Incorrect Parameter, Use 16 - 24, 17 - 25", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            )
            {
                // Widens the pair of numeric fields beyond the layout's default.
                ParamWidth = 80,
            };
            // The picker shows only the hour; the chosen time is turned into a whole count of
            // hours past the picker's minimum and stored back into the cached parameter before
            // sending.
            SettingsManager_Layouts.DateTimeParameter StandbyStartTimeParam = new SettingsManager_Layouts.DateTimeParameter(LocationIndex++, "HH:00:00",
                Settings_BLEIS1001_IS1001.StandbyStartTime,
                (SettingsManager_BaseParam SettingsParam, DateTime SetValue) =>
                {
                    // Hours past DateTimePicker.MinimumDateTime; start and duration travel
                    // together in one RPS command.
                    Settings_BLEIS1001_IS1001.StandbyStartTime.ParamValue = (decimal)(SetValue - DateTimePicker.MinimumDateTime).TotalHours;
                    // Example: start 6 and duration 10 are cast to int, which drops any fraction,
                    // and padded by D2 to give RPS06,10 followed by a carriage return.
                    DoSendString("RPS" + ((int)Settings_BLEIS1001_IS1001.StandbyStartTime.ParamValue).ToString("D2") + "," + ((int)Settings_BLEIS1001_IS1001.StandbyDuration.ParamValue).ToString("D2") + "\r");
                }
            )
            {
                ParamWidth = 100,
            };
            // Editing the duration resends the start time too, taken from the cache, so the start
            // last read or set is repeated unchanged in the same RPS command.
            SettingsManager_Layouts.DateTimeParameter StandbyDurationParam = new SettingsManager_Layouts.DateTimeParameter(LocationIndex++, "HH:00:00",
                Settings_BLEIS1001_IS1001.StandbyDuration,
                (SettingsManager_BaseParam SettingsParam, DateTime SetValue) =>
                {
                    // Same hour conversion as the start time: a picker value of 8 hours past the
                    // minimum stores 8.
                    Settings_BLEIS1001_IS1001.StandbyDuration.ParamValue = (decimal)(SetValue - DateTimePicker.MinimumDateTime).TotalHours;
                    DoSendString("RPS" + ((int)Settings_BLEIS1001_IS1001.StandbyStartTime.ParamValue).ToString("D2") + "," + ((int)Settings_BLEIS1001_IS1001.StandbyDuration.ParamValue).ToString("D2") + "\r");
                }
            )
            {
                ParamWidth = 100,
            };
            SettingsManager_Layouts.NumericParameter IdlingTimeParam = new SettingsManager_Layouts.NumericParameter(LocationIndex++,
                Settings_BLEIS1001_IS1001.IdlingTime,
                (SettingsManager_BaseParam SettingsParam, decimal SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );
            SettingsManager_Layouts.SingleButtonParameter FirmwareUpdateParameter = new SettingsManager_Layouts.SingleButtonParameter(LocationIndex++, "Firmware Update:", "Update",
                (string AButtonText) =>
                {
                    DeviceManager_BLEIS1001_IS1001Reader_StartReaderUpdate(null);
                }
            );
            // The reset asks for confirmation before anything is sent.
            SettingsManager_Layouts.SingleButtonParameter ResetDefaultsParameter = new SettingsManager_Layouts.SingleButtonParameter(LocationIndex++, "Reset To Factory Default Parameters:", "Reset",
                (string AButtonText) =>
                {
                    DeviceManager_BLEIS1001_IS1001Reader_ResetFactoryDefaults();
                }
            );

            // Raised with true after each settings read; every control of this section copies its
            // value from the cache, and F_ShowWarnings is passed on to each control unchanged.
            DeviceManager_BLEIS1001_IS1001_UpdateParamsEvent += (bool F_ShowWarnings) =>
            {
                OperationModeParam.UpdateValue(Settings_BLEIS1001_IS1001.OperationMode, F_ShowWarnings);
                ReaderIDParam.UpdateValue(Settings_BLEIS1001_IS1001.ReaderID, F_ShowWarnings);
                ReaderBeeperParam.UpdateValue(Settings_BLEIS1001_IS1001.ReaderBeeper, F_ShowWarnings);
                TagDisplayFormatParam.UpdateValue(Settings_BLEIS1001_IS1001.TagDisplayFormat, F_ShowWarnings);
                SyncModeParam.UpdateValue(Settings_BLEIS1001_IS1001.SyncMode, F_ShowWarnings);
                // A "12V" model has its voltage ranges pinned before the values are loaded, and
                // the control stays disabled for it and while the model is not known; any other
                // model gets the parameters' own ranges back.
                if (Settings_BLEIS1001_IS1001.ReaderModel.ParamValid && Settings_BLEIS1001_IS1001.ReaderModel.ParamValue.Contains("12V"))
                {
                    // With both limits given as 10 and 11 the pair can only hold 10 and 11, which
                    // is what the disabled control then shows for a 12V reader.
                    AutoStandbyVoltagesParam.OverrideMinMax1(10, 10);
                    AutoStandbyVoltagesParam.OverrideMinMax2(11, 11);
                }
                else
                {
                    // Restores the limits defined by the two cached parameters, so a panel that
                    // earlier showed a 12V reader accepts the normal range again.
                    AutoStandbyVoltagesParam.OverrideMinMax1(Settings_BLEIS1001_IS1001.AutoStandbyVoltageLow.MinimumValue, Settings_BLEIS1001_IS1001.AutoStandbyVoltageLow.MaximumValue);
                    AutoStandbyVoltagesParam.OverrideMinMax2(Settings_BLEIS1001_IS1001.AutoStandbyVoltageHigh.MinimumValue, Settings_BLEIS1001_IS1001.AutoStandbyVoltageHigh.MaximumValue);
                }
                AutoStandbyVoltagesParam.UpdateValues(Settings_BLEIS1001_IS1001.AutoStandbyVoltageLow, Settings_BLEIS1001_IS1001.AutoStandbyVoltageHigh, F_ShowWarnings);
                // Example: model not yet read gives false, a model text containing 12V gives
                // false, any other valid model gives true.
                AutoStandbyVoltagesParam.Enabled = (Settings_BLEIS1001_IS1001.ReaderModel.ParamValid && !Settings_BLEIS1001_IS1001.ReaderModel.ParamValue.Contains("12V"));
                // The converter undoes the callback's conversion: a stored 6 becomes the picker
                // minimum plus 6 hours, so the picker shows hour 06.
                StandbyStartTimeParam.UpdateValue(Settings_BLEIS1001_IS1001.StandbyStartTime, F_ShowWarnings, (decimal x) =>
                {
                    return DateTimePicker.MinimumDateTime.AddHours((double)x);
                });
                StandbyDurationParam.UpdateValue(Settings_BLEIS1001_IS1001.StandbyDuration, F_ShowWarnings, (decimal x) =>
                {
                    return DateTimePicker.MinimumDateTime.AddHours((double)x);
                });
                IdlingTimeParam.UpdateValue(Settings_BLEIS1001_IS1001.IdlingTime, F_ShowWarnings);
            };
            // Raised by the clock check after a settings read and by a successful clock set; the
            // button doubles as the status display, red when the clocks differ.
            DeviceManager_BLEIS1001_IS1001_DateTimeCorrectEvent += (bool IsCorrect) =>
            {
                if (IsCorrect)
                {
                    SetDateTimeCommand.SetButtonText("Set IS1001 Reader Date/Time from Computer Clock", VelnoriaColorTable.Pantone315C(255));
                }
                else
                {
                    SetDateTimeCommand.SetButtonText("IS1001 Reader Date/Time Does Not Match Computer Clock", System.Drawing.Color.Red);
                }
            };

            // The caller lays these controls out; the order matches the LocationIndex slots given
            // above.
            return new Control[]
            {
                SetDateTimeCommand,
                OperationModeParam, ReaderIDParam, ReaderBeeperParam, TagDisplayFormatParam, SyncModeParam,
                AutoStandbyVoltagesParam, StandbyStartTimeParam, StandbyDurationParam, IdlingTimeParam,
                FirmwareUpdateParameter, ResetDefaultsParameter,
            };
        }

        /// <summary>
        /// Builds the antenna and tag detection controls with the same slot numbering and
        /// send-on-change pattern as the reader section, refreshed from the same cache through the
        /// same update event.
        /// </summary>
        private Control[] DeviceManager_BLEIS1001_IS1001Antenna_InitializeSettings()
        {
            int LocationIndex = 0;

            SettingsManager_Layouts.SingleButtonCommand FullTuneCommand = new SettingsManager_Layouts.SingleButtonCommand(LocationIndex++, "Perform Antenna Full Tune",
                () =>
                {
                    // Marks the cached reader settings stale: they are read again when the tune
                    // reports back, or when a reader section reopens the channel.
                    Settings_BLEIS1001_AntennaTuningInitiated = true;
                    // The tune command is sent bare; its outcome arrives later through the
                    // received data, not through this callback.
                    DoSendString("AFT\r");
                }
            );
            SettingsManager_Layouts.NumericParameter ExciterLevelParam = new SettingsManager_Layouts.NumericParameter(LocationIndex++,
                Settings_BLEIS1001_IS1001.ExciterLevel,
                (SettingsManager_BaseParam SettingsParam, decimal SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );
            SettingsManager_Layouts.ToggleSwitchParameter DynamicTuningParam = new SettingsManager_Layouts.ToggleSwitchParameter(LocationIndex++,
                Settings_BLEIS1001_IS1001.DynamicTuning,
                (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );
            SettingsManager_Layouts.NumericParameter TuningCapacitorsParam = new SettingsManager_Layouts.NumericParameter(LocationIndex++,
                Settings_BLEIS1001_IS1001.TuningCapacitors,
                (SettingsManager_BaseParam SettingsParam, decimal SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );
            SettingsManager_Layouts.NumericParameter TargetPhaseParam = new SettingsManager_Layouts.NumericParameter(LocationIndex++,
                Settings_BLEIS1001_IS1001.TargetPhase,
                (SettingsManager_BaseParam SettingsParam, decimal SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );
            SettingsManager_Layouts.NumericParameter DeviationParam = new SettingsManager_Layouts.NumericParameter(LocationIndex++,
                Settings_BLEIS1001_IS1001.Deviation,
                (SettingsManager_BaseParam SettingsParam, decimal SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );
            SettingsManager_Layouts.ComboBoxParameter UniqueModeParam = new SettingsManager_Layouts.ComboBoxParameter(LocationIndex++,
                Settings_BLEIS1001_IS1001.UniqueMode,
                (SettingsManager_ChoiceParam SettingsParam, int SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );
            SettingsManager_Layouts.NumericParameter UniqueDelayParam = new SettingsManager_Layouts.NumericParameter(LocationIndex++,
                Settings_BLEIS1001_IS1001.UniqueDelay,
                (SettingsManager_BaseParam SettingsParam, decimal SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );
            SettingsManager_Layouts.ComboBoxParameter DetectionCounterParam = new SettingsManager_Layouts.ComboBoxParameter(LocationIndex++,
                Settings_BLEIS1001_IS1001.DetectionCounter,
                (SettingsManager_ChoiceParam SettingsParam, int SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );
            SettingsManager_Layouts.ToggleSwitchParameter HDXDetectionParam = new SettingsManager_Layouts.ToggleSwitchParameter(LocationIndex++,
                Settings_BLEIS1001_IS1001.HDXDetection,
                (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );
            SettingsManager_Layouts.ToggleSwitchParameter FastagDetectionParam = new SettingsManager_Layouts.ToggleSwitchParameter(LocationIndex++,
                Settings_BLEIS1001_IS1001.FastagDetection,
                (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );
            SettingsManager_Layouts.ToggleSwitchParameter BioThermDetectionParam = new SettingsManager_Layouts.ToggleSwitchParameter(LocationIndex++,
                Settings_BLEIS1001_IS1001.BioThermDetection,
                (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );
            SettingsManager_Layouts.ToggleSwitchParameter TagSignalDetectionParam = new SettingsManager_Layouts.ToggleSwitchParameter(LocationIndex++,
                Settings_BLEIS1001_IS1001.TagSignalDetection,
                (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );
            SettingsManager_Layouts.NumericParameter FDXBScanTimeParam = new SettingsManager_Layouts.NumericParameter(LocationIndex++,
                Settings_BLEIS1001_IS1001.FDXBScanTime,
                (SettingsManager_BaseParam SettingsParam, decimal SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );
            SettingsManager_Layouts.NumericParameter FDXBMinScanTimeParam = new SettingsManager_Layouts.NumericParameter(LocationIndex++,
                Settings_BLEIS1001_IS1001.FDXBMinScanTime,
                (SettingsManager_BaseParam SettingsParam, decimal SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );
            SettingsManager_Layouts.NumericParameter VTTDelayParam = new SettingsManager_Layouts.NumericParameter(LocationIndex++,
                Settings_BLEIS1001_IS1001.VTTDelay,
                (SettingsManager_BaseParam SettingsParam, decimal SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );
            SettingsManager_Layouts.ComboBoxParameter VTTParam = new SettingsManager_Layouts.ComboBoxParameter(LocationIndex++,
                Settings_BLEIS1001_IS1001.VTT,
                (SettingsManager_ChoiceParam SettingsParam, int SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );

            // Copies each antenna and detection value from the cache whenever a settings read
            // raises the event.
            DeviceManager_BLEIS1001_IS1001_UpdateParamsEvent += (bool F_ShowWarnings) =>
            {
                ExciterLevelParam.UpdateValue(Settings_BLEIS1001_IS1001.ExciterLevel, F_ShowWarnings);
                DynamicTuningParam.UpdateValue(Settings_BLEIS1001_IS1001.DynamicTuning, F_ShowWarnings);
                TuningCapacitorsParam.UpdateValue(Settings_BLEIS1001_IS1001.TuningCapacitors, F_ShowWarnings);
                TargetPhaseParam.UpdateValue(Settings_BLEIS1001_IS1001.TargetPhase, F_ShowWarnings);
                DeviationParam.UpdateValue(Settings_BLEIS1001_IS1001.Deviation, F_ShowWarnings);
                UniqueModeParam.UpdateValue(Settings_BLEIS1001_IS1001.UniqueMode, F_ShowWarnings);
                UniqueDelayParam.UpdateValue(Settings_BLEIS1001_IS1001.UniqueDelay, F_ShowWarnings);
                DetectionCounterParam.UpdateValue(Settings_BLEIS1001_IS1001.DetectionCounter, F_ShowWarnings);
                HDXDetectionParam.UpdateValue(Settings_BLEIS1001_IS1001.HDXDetection, F_ShowWarnings);
                FastagDetectionParam.UpdateValue(Settings_BLEIS1001_IS1001.FastagDetection, F_ShowWarnings);
                BioThermDetectionParam.UpdateValue(Settings_BLEIS1001_IS1001.BioThermDetection, F_ShowWarnings);
                TagSignalDetectionParam.UpdateValue(Settings_BLEIS1001_IS1001.TagSignalDetection, F_ShowWarnings);
                FDXBScanTimeParam.UpdateValue(Settings_BLEIS1001_IS1001.FDXBScanTime, F_ShowWarnings);
                FDXBMinScanTimeParam.UpdateValue(Settings_BLEIS1001_IS1001.FDXBMinScanTime, F_ShowWarnings);
                VTTDelayParam.UpdateValue(Settings_BLEIS1001_IS1001.VTTDelay, F_ShowWarnings);
                VTTParam.UpdateValue(Settings_BLEIS1001_IS1001.VTT, F_ShowWarnings);
            };

            return new Control[]
            {
                FullTuneCommand,
                ExciterLevelParam, DynamicTuningParam, TuningCapacitorsParam, TargetPhaseParam, DeviationParam,
                UniqueModeParam, UniqueDelayParam, DetectionCounterParam,
                HDXDetectionParam, FastagDetectionParam, BioThermDetectionParam, TagSignalDetectionParam,
                FDXBScanTimeParam, FDXBMinScanTimeParam, VTTDelayParam, VTTParam,
            };
        }

        /// <summary>
        /// Builds the local port output and transfer rate controls; each change is sent at once
        /// through the parameter's Command.
        /// </summary>
        private Control[] DeviceManager_BLEIS1001_IS1001Comm_InitializeSettings()
        {
            int LocationIndex = 0;

            SettingsManager_Layouts.ToggleSwitchParameter TagsToLocalPortParam = new SettingsManager_Layouts.ToggleSwitchParameter(LocationIndex++,
                Settings_BLEIS1001_IS1001.TagsToLocalPort,
                (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );
            SettingsManager_Layouts.ToggleSwitchParameter AlarmsToLocalPortParam = new SettingsManager_Layouts.ToggleSwitchParameter(LocationIndex++,
                Settings_BLEIS1001_IS1001.AlarmsToLocalPort,
                (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );
            SettingsManager_Layouts.ToggleSwitchParameter MessagesToLocalPortParam = new SettingsManager_Layouts.ToggleSwitchParameter(LocationIndex++,
                Settings_BLEIS1001_IS1001.MessagesToLocalPort,
                (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );
            SettingsManager_Layouts.ComboBoxParameter TransferRateParam = new SettingsManager_Layouts.ComboBoxParameter(LocationIndex++,
                Settings_BLEIS1001_IS1001.TransferRate,
                (SettingsManager_ChoiceParam SettingsParam, int SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );

            // Refreshes these four controls from the cache on every raise of the update event.
            DeviceManager_BLEIS1001_IS1001_UpdateParamsEvent += (bool F_ShowWarnings) =>
            {
                TagsToLocalPortParam.UpdateValue(Settings_BLEIS1001_IS1001.TagsToLocalPort, F_ShowWarnings);
                AlarmsToLocalPortParam.UpdateValue(Settings_BLEIS1001_IS1001.AlarmsToLocalPort, F_ShowWarnings);
                MessagesToLocalPortParam.UpdateValue(Settings_BLEIS1001_IS1001.MessagesToLocalPort, F_ShowWarnings);
                TransferRateParam.UpdateValue(Settings_BLEIS1001_IS1001.TransferRate, F_ShowWarnings);
            };

            return new Control[]
            {
                TagsToLocalPortParam, AlarmsToLocalPortParam, MessagesToLocalPortParam, TransferRateParam,
            };
        }

        /// <summary>
        /// Builds the memory controls: three download buttons that send their command at once, an
        /// erase that asks first, and three storage switches bound to cached parameters.
        /// </summary>
        private Control[] DeviceManager_BLEIS1001_IS1001Memory_InitializeSettings()
        {
            int LocationIndex = 0;

            SettingsManager_Layouts.SingleButtonParameter DownloadEntireMemoryParam = new SettingsManager_Layouts.SingleButtonParameter(LocationIndex++, "Download Entire Memory", "Start",
                (string AButtonText) =>
                {
                    // The download buttons send without confirmation or progress dialog; only the
                    // erase below goes through a confirmation and an FProcess dialog.
                    DoSendString("MED\r");
                }
            );
            SettingsManager_Layouts.SingleButtonParameter DownloadTagsMemoryParam = new SettingsManager_Layouts.SingleButtonParameter(LocationIndex++, "Download Tags Memory", "Start",
                (string AButtonText) =>
                {
                    DoSendString("MTD\r");
                }
            );
            SettingsManager_Layouts.SingleButtonParameter DownloadStatusReportsMemoryParam = new SettingsManager_Layouts.SingleButtonParameter(LocationIndex++, "Download Status Reports Memory", "Start",
                (string AButtonText) =>
                {
                    DoSendString("MSD\r");
                }
            );
            // Erases the attached reader's memory; the logger's own memory is erased from the Tag
            // Memory Manager.
            SettingsManager_Layouts.SingleButtonParameter EraseEntireMemoryParam = new SettingsManager_Layouts.SingleButtonParameter(LocationIndex++, "Erase Entire Memory", "Start",
                (string AButtonText) =>
                {
                    // Runs the confirmed, cancellable erase with its own progress dialog.
                    DeviceManager_BLEIS1001_IS1001Reader_EraseEntireMemory();
                }
            );
            SettingsManager_Layouts.ToggleSwitchParameter StoreTagsToMemoryParam = new SettingsManager_Layouts.ToggleSwitchParameter(LocationIndex++,
                Settings_BLEIS1001_IS1001.StoreTagsToMemory,
                (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );
            SettingsManager_Layouts.ToggleSwitchParameter StoreVTTToMemoryParam = new SettingsManager_Layouts.ToggleSwitchParameter(LocationIndex++,
                Settings_BLEIS1001_IS1001.StoreVTTToMemory,
                (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );
            SettingsManager_Layouts.ToggleSwitchParameter StoreStatRepsToMemoryParam = new SettingsManager_Layouts.ToggleSwitchParameter(LocationIndex++,
                Settings_BLEIS1001_IS1001.StoreStatRepMemory,
                (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );

            // Only the three storage switches carry values; the buttons have nothing to refresh.
            DeviceManager_BLEIS1001_IS1001_UpdateParamsEvent += (bool F_ShowWarnings) =>
            {
                StoreTagsToMemoryParam.UpdateValue(Settings_BLEIS1001_IS1001.StoreTagsToMemory, F_ShowWarnings);
                StoreVTTToMemoryParam.UpdateValue(Settings_BLEIS1001_IS1001.StoreVTTToMemory, F_ShowWarnings);
                StoreStatRepsToMemoryParam.UpdateValue(Settings_BLEIS1001_IS1001.StoreStatRepMemory, F_ShowWarnings);
            };

            return new Control[]
            {
                DownloadEntireMemoryParam, DownloadTagsMemoryParam, DownloadStatusReportsMemoryParam, EraseEntireMemoryParam,
                StoreTagsToMemoryParam, StoreVTTToMemoryParam, StoreStatRepsToMemoryParam,
            };
        }

        /// <summary>
        /// Builds the report buttons, each sending a fixed request terminated by a carriage return,
        /// plus two delay parameters bound to the cache.
        /// </summary>
        private Control[] DeviceManager_BLEIS1001_IS1001Reports_InitializeSettings()
        {
            int LocationIndex = 0;

            SettingsManager_Layouts.SingleButtonParameter ReportFullStatusParam = new SettingsManager_Layouts.SingleButtonParameter(LocationIndex++, "Report Full Status", "Send",
                (string AButtonText) =>
                {
                    DoSendString("RFS\r");
                }
            );
            SettingsManager_Layouts.SingleButtonParameter ReportFirmwareVersionParam = new SettingsManager_Layouts.SingleButtonParameter(LocationIndex++, "Report Firmware Version", "Send",
                (string AButtonText) =>
                {
                    DoSendString("RFV\r");
                }
            );
            SettingsManager_Layouts.SingleButtonParameter ReportReaderDateTimeParam = new SettingsManager_Layouts.SingleButtonParameter(LocationIndex++, "Report Reader Date And Time", "Send",
                (string AButtonText) =>
                {
                    DoSendString("RDT\r");
                }
            );
            SettingsManager_Layouts.SingleButtonParameter ReportNoiseStatusParam = new SettingsManager_Layouts.SingleButtonParameter(LocationIndex++, "Report Noise Status", "Send",
                (string AButtonText) =>
                {
                    DoSendString("RNS\r");
                }
            );
            SettingsManager_Layouts.SingleButtonParameter ReportDiagDataParam = new SettingsManager_Layouts.SingleButtonParameter(LocationIndex++, "Report Diagnostic Data", "Send",
                (string AButtonText) =>
                {
                    DoSendString("RDD\r");
                }
            );
            SettingsManager_Layouts.NumericParameter NoiseReportsDelayParam = new SettingsManager_Layouts.NumericParameter(LocationIndex++,
                Settings_BLEIS1001_IS1001.NoiseReportsDelay,
                (SettingsManager_BaseParam SettingsParam, decimal SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );
            SettingsManager_Layouts.NumericParameter StatusReportsDelayParam = new SettingsManager_Layouts.NumericParameter(LocationIndex++,
                Settings_BLEIS1001_IS1001.StatusReportsDelay,
                (SettingsManager_BaseParam SettingsParam, decimal SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );

            // Only the two delay values are refreshed; the report buttons hold no state.
            DeviceManager_BLEIS1001_IS1001_UpdateParamsEvent += (bool F_ShowWarnings) =>
            {
                NoiseReportsDelayParam.UpdateValue(Settings_BLEIS1001_IS1001.NoiseReportsDelay, F_ShowWarnings);
                StatusReportsDelayParam.UpdateValue(Settings_BLEIS1001_IS1001.StatusReportsDelay, F_ShowWarnings);
            };

            return new Control[]
            {
                ReportFullStatusParam, ReportFirmwareVersionParam, ReportReaderDateTimeParam, ReportNoiseStatusParam, ReportDiagDataParam,
                NoiseReportsDelayParam, StatusReportsDelayParam,
            };
        }

        /// <summary>
        /// A single control, so its slot is given directly as 0 instead of through a counter.
        /// </summary>
        private Control[] DeviceManager_BLEIS1001_IS1001Diags_InitializeSettings()
        {
            SettingsManager_Layouts.SingleButtonCommand LiveDiagnosticsCommand = new SettingsManager_Layouts.SingleButtonCommand(0, "Live Diagnostics",
                () =>
                {
                    // Opens the live diagnostics window, which blocks until the user closes it.
                    DeviceManager_BLEIS1001_IS1001Reader_DoLiveDiagsAsync();
                }
            );

            return new Control[] { LiveDiagnosticsCommand };
        }

        #endregion

        #region BLEIS1001 - IS1001 Reader - Operations

        /// <summary>
        /// Reads the attached reader's settings over the open direct channel; the dialog blocks
        /// until the read completes or is cancelled.
        /// </summary>
        private void DeviceManager_BLEIS1001_IS1001Reader_GetSettingsAsync()
        {
            // A new token source per read, so cancelling one read never affects a later one.
            CancellationTokenSource cts = new CancellationTokenSource();
            AProcessForm = new FProcess("IS1001 Settings");
            AProcessForm.Message = "Reading present IS1001 reader settings...";
            // Cancelling only requests the stop and returns false; the dialog is closed by the
            // completion callback once the read actually ends.
            AProcessForm.OnCancel = () =>
            {
                AProcessForm.SetMessage("Cancelling...");
                cts.Cancel();
                return false;
            };

            // The reader returns one handler for parsed data and one for low-level data; its byte
            // and string callbacks send through the thread send methods, while activity and
            // completion switch to the UI thread with Invoke before touching the form.
            var MyCombinedDataReceivedEvents =
                SettingsManager_IS1001.StartReadingSettingsAsync(cts.Token,
                (Byte AByte) =>
                {
                    DoThreadSendByte(AByte);
                },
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
                (bool IsSuccess, SettingsManager_IS1001.tSettings ASettings) =>
                {
                    // Invoke waits for the UI thread, so the progress dialog is already closed
                    // before the second block shows any message box.
                    this.Invoke(new MethodInvoker(() =>
                    {
                        AProcessForm?.Close();
                    }));

                    this.Invoke(new MethodInvoker(() =>
                    {
                        // Stored on failure too, so the panels show what the last read found.
                        Settings_BLEIS1001_IS1001 = ASettings;

                        if (IsSuccess)
                        {
                            // A reader left as an MTS network node is offered the switch to
                            // Standalone, and is then read again in its new mode.
                            if (ASettings.NetworkMode.ParamValid && (ASettings.NetworkMode.ParamValue == 0) &&
                                (MessageBox.Show(
                                    "Detected present IS1001 reader Network Mode: MTS Node\r\nIn order to all parameters to work properly, IS1001 reader must be set to Standalone.\r\nDo you want to switch to IS1001 Standalone mode?",
                                    "Incompatible IS1001 Reader Mode",
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Warning,
                                    MessageBoxDefaultButton.Button1) == DialogResult.Yes))
                            {
                                // The mode switch command is sent first, and the recursive call
                                // then reads the settings again in a nested dialog; the return
                                // skips the panel refresh and clock check for the settings read
                                // before the switch.
                                DoSendString("\rrnms\r");
                                DeviceManager_BLEIS1001_IS1001Reader_GetSettingsAsync();
                                return;
                            }

                            // True lets each control report values it cannot show.
                            DeviceManager_BLEIS1001_IS1001_UpdateParamsEvent?.Invoke(true);

                            // A read can succeed overall while some values failed; the panels are
                            // refreshed anyway and the error text from the settings follows.
                            if (!ASettings.AllValid)
                            {
                                MessageBox.Show(
                                    ASettings.ErrorMessage + "\r\n\r\nDisplayed settings may be inaccurate.",
                                    "IS1001 Reader Settings",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                            }

                            // The reader clock is checked as the logger's is: not during live
                            // diagnostics, not after an accepted firmware update, and only when
                            // the reader reported a time; over one minute either way is wrong.
                            if (!F_LiveDiagsActive && !DeviceManager_BLEIS1001_IS1001Reader_CheckNewerFirmware() &&
                                (ASettings.ReaderInformation.PresentDateTime != DateTime.MinValue))
                            {
                                // Example: computer 10:00:00 and reader 10:01:30 fails the first
                                // test, reader 09:58:50 fails the second, and reader 10:00:45
                                // passes both, so only differences of more than one minute count
                                // as wrong.
                                if (DateTime.Now.AddMinutes(1) < ASettings.ReaderInformation.PresentDateTime ||
                                    DateTime.Now > ASettings.ReaderInformation.PresentDateTime.AddMinutes(1))
                                {
                                    DeviceManager_BLEIS1001_IS1001_DateTimeCorrectEvent?.Invoke(false);

                                    // With automatic sync enabled the clock is set with MTLong
                                    // right after the mismatch is shown; otherwise only the red
                                    // button remains.
                                    if (AppSettings.SyncReaderDateTimeUponConnection)
                                    {
                                        DeviceManager_BLEIS1001_IS1001Reader_SetDateTimeAsync(tMessageType.MTLong);
                                    }
                                }
                                else
                                {
                                    DeviceManager_BLEIS1001_IS1001_DateTimeCorrectEvent?.Invoke(true);
                                }
                            }
                        }
                        else
                        {
                            // The panels are refreshed before the error so they show whatever the
                            // failed read left in the cache.
                            DeviceManager_BLEIS1001_IS1001_UpdateParamsEvent?.Invoke(true);
                            MessageBox.Show(
                                "Unable to communicate with attached IS1001 reader or attached device is of an incorrect type.\r\nVerify proper reader type is selected.",
                                "IS1001 Reader Settings",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                        }
                    }));
                }
            );

            // The handlers are hooked only while the modal dialog runs; ShowDialog blocks this
            // method until the completion callback closes the form, after which both are removed.
            DeviceManager_BLEIS1001_DataReceivedEvent += MyCombinedDataReceivedEvents.DataReceivedEvent;
            DeviceManager_BLEIS1001_LowLevelDataReceivedEvent += MyCombinedDataReceivedEvents.LowLevelDataReceivedEvent;
            AProcessForm.ShowDialog();
            DeviceManager_BLEIS1001_DataReceivedEvent -= MyCombinedDataReceivedEvents.DataReceivedEvent;
            DeviceManager_BLEIS1001_LowLevelDataReceivedEvent -= MyCombinedDataReceivedEvents.LowLevelDataReceivedEvent;
        }

        private void DeviceManager_BLEIS1001_IS1001Reader_SetDateTimeAsync(tMessageType AMessageType)
        {
            // The success action turns the reader's date/time button back to its normal caption
            // and colour.
            DeviceManager_BLEIS1001_SetDateTimeAsync("IS1001 Reader", "IS1001 reader", AMessageType, SettingsManager_IS1001.StartSettingDateTimeAsync,
                () => DeviceManager_BLEIS1001_IS1001_DateTimeCorrectEvent?.Invoke(true));
        }

        private void DeviceManager_BLEIS1001_IS1001Reader_ResetFactoryDefaults()
        {
            // Nothing is sent unless the user answers Yes, which is also the default button.
            if (MessageBox.Show("Reset To Factory Default Parameters?", "Factory Default Parameters", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                CancellationTokenSource cts = new CancellationTokenSource();
                AProcessForm = new FProcess("Reset To Factory Default Parameters");
                AProcessForm.Message = "Resetting attached IS1001 reader to factory default parameters...";
                AProcessForm.OnCancel = () =>
                {
                    AProcessForm.SetMessage("Cancelling...");
                    cts.Cancel();
                    return false;
                };

                // Unlike the erase, this operation also reports progress text, shown in the dialog
                // as the reset goes on.
                DeviceManager_DataReceivedEventHandler MyDataReceivedEvent = SettingsManager_IS1001.StartResettingParametersToDefaultAsync(cts.Token,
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
                            // The outcome text comes from the reset operation; the icon alone
                            // marks success or failure.
                            MessageBox.Show(MessageStr, "Reset To Factory Default Parameters", MessageBoxButtons.OK, IsSuccess ? MessageBoxIcon.Information : MessageBoxIcon.Error);
                            // After a successful reset the reader's new defaults are read.
                            if (IsSuccess)
                            {
                                // The cached values are discarded before the new defaults are
                                // read, so the panels are rebuilt from the reader's own answers.
                                Settings_BLEIS1001_IS1001 = new SettingsManager_IS1001.tSettings();
                                DeviceManager_BLEIS1001_IS1001Reader_GetSettingsAsync();
                            }
                        }));
                    }
                );

                // Hooked only for the dialog's lifetime; the reset needs parsed data only, so no
                // low-level handler is added.
                DeviceManager_BLEIS1001_DataReceivedEvent += MyDataReceivedEvent;
                AProcessForm.ShowDialog();
                DeviceManager_BLEIS1001_DataReceivedEvent -= MyDataReceivedEvent;
            }
        }

        private void DeviceManager_BLEIS1001_IS1001Reader_EraseEntireMemory()
        {
            string ATitle = "Attached IS1001 Reader Memory Erase";
            // The erase starts only on Yes; on No the method returns with nothing sent.
            if (MessageBox.Show("Erase entire IS1001 reader memory?", ATitle, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                CancellationTokenSource cts = new CancellationTokenSource();
                AProcessForm = new FProcess(ATitle);
                AProcessForm.Message = "Erasing memory...";
                AProcessForm.OnCancel = () =>
                {
                    AProcessForm.SetMessage("Cancelling...");
                    cts.Cancel();
                    return false;
                };

                // The same dialog, cancel and Invoke pattern as the reset, without progress text,
                // and nothing is read again afterwards.
                DeviceManager_DataReceivedEventHandler MyDataReceivedEvent = SettingsManager_IS1001.StartErasingEntireMemoryAsync(cts.Token,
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
                            MessageBox.Show(MessageStr, ATitle, MessageBoxButtons.OK, IsSuccess ? MessageBoxIcon.Information : MessageBoxIcon.Error);
                        }));
                    }
                );

                DeviceManager_BLEIS1001_DataReceivedEvent += MyDataReceivedEvent;
                AProcessForm.ShowDialog();
                DeviceManager_BLEIS1001_DataReceivedEvent -= MyDataReceivedEvent;
            }
        }

        /// <summary>
        /// The direct channel is kept open while the diagnostics run: if the logger closes it,
        /// ProcessReceived opens it again. The flag is cleared once the window closes.
        /// </summary>
        private void DeviceManager_BLEIS1001_IS1001Reader_DoLiveDiagsAsync()
        {
            CancellationTokenSource cts = new CancellationTokenSource();
            FLiveDiags ALiveDiagsForm = new FLiveDiags("IS1001 Reader Live Diagnostics", "Warning! Tag detections will not be stored into BLE Data Logger memory while Live Diagnostics are active", Color.Red, AppSettings);
            Settings_BLEIS1001_KeepDirectConnectionOpen = true;

            // Four callbacks: reconnect the half-duplex link on the UI thread, pass status and
            // diagnostic data to the window, and close the window when the session ends.
            var MyLiveDiagsEvents = SettingsManager_IS1001.StartLiveDiagsAsync(cts.Token, AppSettings.LiveDiagsSettings,
                () =>
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        DoHalfDuplexConnectAsyncGUI();
                    }));
                },
                (tLiveDiagsStatus ALiveDiagsStatus) =>
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        ALiveDiagsForm.DoProcessStatus(ALiveDiagsStatus);
                    }));
                },
                (tLiveDiagsData ALiveDiagsData) =>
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

            // Pushes the saved diagnostics settings into the session before the window opens, so
            // it starts with the user's last choices.
            MyLiveDiagsEvents.SettingsChangedEvent?.Invoke(AppSettings.LiveDiagsSettings);
            // Closing the window cancels the session and only then allows the form to close.
            ALiveDiagsForm.OnClosingEvent += () =>
            {
                cts.Cancel();
                ALiveDiagsForm.F_CanClose = true;
            };
            // Bytes the window sends go straight out through DoSendByte.
            ALiveDiagsForm.OnSendByteEvent += DoSendByte;
            ALiveDiagsForm.OnSettingsChangedEvent += MyLiveDiagsEvents.SettingsChangedEvent;
            // Settings changed in the window are kept in AppSettings, so the next session starts
            // with them.
            ALiveDiagsForm.OnSettingsChangedEvent += (tLiveDiagsSettings ASettings) =>
            {
                AppSettings.LiveDiagsSettings = ASettings;
            };
            // Timer ticks and raw bytes reach both the window and the session while it is open.
            DeviceManager_BLEIS1001_SystemTimerEvent += ALiveDiagsForm.SystemTimerEvent;
            DeviceManager_BLEIS1001_ByteReceivedEvent += ALiveDiagsForm.ByteReceivedEvent;
            DeviceManager_BLEIS1001_ByteReceivedEvent += MyLiveDiagsEvents.ByteReceivedEvent;
            DeviceManager_BLEIS1001_LowLevelDataReceivedEvent += MyLiveDiagsEvents.LowLevelDataReceivedEvent;

            // The traffic box is muted while the diagnostics stream and restored afterwards.
            bool StorageTrafBoxTransmitted = F_TrafBoxHideTransmitted;
            // Both traffic box flags are saved first and restored after the window closes, so the
            // user's own choice survives the session.
            F_TrafBoxHideTransmitted = true;
            bool StorageTrafBoxReceived = F_TrafBoxHideReceived;
            F_TrafBoxHideReceived = true;
            // While set, a settings read skips its reader clock check.
            F_LiveDiagsActive = true;
            ALiveDiagsForm.ShowDialog();
            F_LiveDiagsActive = false;
            F_TrafBoxHideReceived = StorageTrafBoxReceived;
            F_TrafBoxHideTransmitted = StorageTrafBoxTransmitted;
            // Cleared only after the window has closed; from here a closed direct channel is no
            // longer reopened.
            Settings_BLEIS1001_KeepDirectConnectionOpen = false;

            // Every subscription made above is removed except the AppSettings lambda, which is
            // attached to this window only.
            ALiveDiagsForm.OnSendByteEvent -= DoSendByte;
            ALiveDiagsForm.OnSettingsChangedEvent -= MyLiveDiagsEvents.SettingsChangedEvent;
            DeviceManager_BLEIS1001_SystemTimerEvent -= ALiveDiagsForm.SystemTimerEvent;
            DeviceManager_BLEIS1001_ByteReceivedEvent -= ALiveDiagsForm.ByteReceivedEvent;
            DeviceManager_BLEIS1001_ByteReceivedEvent -= MyLiveDiagsEvents.ByteReceivedEvent;
            DeviceManager_BLEIS1001_LowLevelDataReceivedEvent -= MyLiveDiagsEvents.LowLevelDataReceivedEvent;
        }

        #endregion

        #region BLEIS1001 - BLE Data Logger - Operations

        private void DeviceManager_BLEIS1001_BLELogger_SetDateTimeAsync(tMessageType AMessageType)
        {
            // The success action turns the logger's date/time indicator back to correct.
            DeviceManager_BLEIS1001_SetDateTimeAsync("BLE Data Logger", "BLE Data Logger", AMessageType, SettingsManager_BLE.StartSettingDateTimeAsync,
                () => DeviceManager_BLEIS1001_BLE_DateTimeCorrectEvent?.Invoke(true));
        }

        /// <summary>
        /// Sets the clock of the BLE Data Logger or of its IS1001 reader, the one AStart talks to.
        /// ADevice names it in the titles, ADeviceStr in the progress message; OnSuccess runs once
        /// the clock is confirmed.
        /// </summary>
        private void DeviceManager_BLEIS1001_SetDateTimeAsync(string ADevice, string ADeviceStr, tMessageType AMessageType,
            Func<CancellationToken, DateTime, Action<string>, Action<bool>, Action<bool, string>, DeviceManager_DataReceivedEventHandler> AStart, Action OnSuccess)
        {
            // Proceeds only when DeviceManager_AskUserSetDateTime returns true for this device and
            // message type; otherwise nothing is sent and no dialog opens.
            if (DeviceManager_AskUserSetDateTime(ADevice, AMessageType))
            {
                string ATitle = ADevice + " Date/Time";
                CancellationTokenSource cts = new CancellationTokenSource();
                AProcessForm = new FProcess(ATitle);
                AProcessForm.Message = "Syncronizing " + ADeviceStr + " date/time...";
                AProcessForm.OnCancel = () =>
                {
                    AProcessForm.SetMessage("Cancelling...");
                    cts.Cancel();
                    return false;
                };

                // The computer time is taken once, when AStart is called after the user has
                // answered, and that value is what the operation sets.
                DeviceManager_DataReceivedEventHandler MyDataReceivedEvent = AStart(cts.Token, DateTime.Now,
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
                            // OnSuccess runs before the message box, so the date/time status is
                            // already updated while the user reads the result.
                            if (IsSuccess)
                            {
                                OnSuccess();
                            }
                            MessageBox.Show(MessageStr, ATitle, MessageBoxButtons.OK, IsSuccess ? MessageBoxIcon.Information : MessageBoxIcon.Error);
                        }));
                    }
                );

                // Hooked only for the dialog's lifetime, as in the other operations.
                DeviceManager_BLEIS1001_DataReceivedEvent += MyDataReceivedEvent;
                AProcessForm.ShowDialog();
                DeviceManager_BLEIS1001_DataReceivedEvent -= MyDataReceivedEvent;
            }
        }

        /// <summary>
        /// Tag batches and completion reach the caller on the download's own thread; the logger's
        /// stored tag count is passed only when it was read and valid.
        /// </summary>
        private void DeviceManager_BLEIS1001_BLELogger_DownloadTagsASync(string ATitle, string AProcessName, ushort BlockSize, Action<List<tDecodedTag>> OnTagsReceived, Action<bool, bool, string> OnComplete)
        {
            CancellationTokenSource cts = new CancellationTokenSource();
            AProcessForm = new FProcess(ATitle);
            AProcessForm.Message = AProcessName;
            AProcessForm.OnCancel = () =>
            {
                AProcessForm.SetMessage("Cancelling...");
                cts.Cancel();
                return false;
            };

            int TagsMemorySize = 0;
            // Example: a detected and valid count of 1200 passes 1200 on; an unread or invalid
            // count passes 0.
            if (Settings_BLELogger.TagsMemoryCount.ParamDetected && Settings_BLELogger.TagsMemoryCount.ParamValid)
            {
                TagsMemorySize = (int)Settings_BLELogger.TagsMemoryCount.ParamValue;
            }

            // Progress updates both the animation and the status line in one Invoke; tag batches
            // and completion are handed to the caller as they arrive.
            MainForm.tCombinedDataReceivedEvent MyCombinedDataReceivedEvents = SettingsManager_BLE.StartDownloadingTagsAsync(cts.Token, BlockSize, TagsMemorySize,
                (Byte AByte) =>
                {
                    DoThreadSendByte(AByte);
                },
                (bool IsActive, string AStatus) =>
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        AProcessForm?.AnimationVisible(IsActive);
                        AProcessForm?.SetMessage(AStatus);
                    }));
                },
                (List<tDecodedTag> TagsList) =>
                {
                    OnTagsReceived?.Invoke(TagsList);
                },
                (bool IsSuccess, string AErrorMessage) =>
                {
                    // Invoke waits until the dialog is closed, so OnComplete always runs after the
                    // close.
                    this.Invoke(new MethodInvoker(() =>
                    {
                        AProcessForm?.Close();
                    }));
                    // The caller receives whether the user cancelled, then success and the error
                    // text, so a cancelled download can be told apart from a failed one.
                    OnComplete?.Invoke(cts.IsCancellationRequested, IsSuccess, AErrorMessage);
                }
            );

            // Both handlers are removed when ShowDialog returns, after the completion callback has
            // closed the dialog.
            DeviceManager_BLEIS1001_DataReceivedEvent += MyCombinedDataReceivedEvents.DataReceivedEvent;
            DeviceManager_BLEIS1001_LowLevelDataReceivedEvent += MyCombinedDataReceivedEvents.LowLevelDataReceivedEvent;
            AProcessForm.ShowDialog();
            DeviceManager_BLEIS1001_DataReceivedEvent -= MyCombinedDataReceivedEvents.DataReceivedEvent;
            DeviceManager_BLEIS1001_LowLevelDataReceivedEvent -= MyCombinedDataReceivedEvents.LowLevelDataReceivedEvent;
        }

        /// <summary>
        /// Sends "cdc", after which the logger passes everything through to its IS1001. The
        /// IS1001 answers in the same low-level protocol as the logger, so that protocol stays on.
        /// </summary>
        private void DeviceManager_BLEIS1001_BLELogger_OpenDirectConnection(bool F_WaitForGUI)
        {
            // Without a connection nothing is sent, no warning bar appears and the flag keeps its
            // value.
            if (IsConnected)
            {
                // The red bar stays visible until the channel is closed.
                labelRedBarMessage.Text = "Warning! Tag detections will not be stored into BLE Data Logger memory while IS1001 settings are displayed";
                labelRedBarMessage.BackColor = Color.Red;
                panelRedBarMessage.Visible = true;

                // The carriage return before cdc ends any partial line the logger may hold.
                DoSendString("\rcdc\r");

                if (F_WaitForGUI)
                {
                    // About 250 ms (5 x 50 ms) for the logger to switch channels, while the form
                    // keeps repainting and handling received data.
                    for (int i = 0; i < 5; i++)
                    {
                        Thread.Sleep(50);
                        Application.DoEvents();
                    }
                }

                // Set only after the wait, so the flag turns true once the logger has had time to
                // switch.
                Settings_BLEIS1001_DirectConnectionOpened = true;
            }
        }

        /// <summary>
        /// The flag is cleared before QUIT goes out; the carriage returns around QUIT end any
        /// partial line left from direct mode.
        /// </summary>
        private void DeviceManager_BLEIS1001_BLELogger_CloseDirectConnection(bool F_WaitForGUI)
        {
            if (IsConnected)
            {
                Settings_BLEIS1001_DirectConnectionOpened = false;

                // A carriage return before and after QUIT, sent as raw bytes.
                DoSendByte(13);
                DoSendQUIT();
                DoSendByte(13);

                if (F_WaitForGUI)
                {
                    // The same 5 x 50 ms pause as when opening, keeping the form responsive.
                    for (int i = 0; i < 5; i++)
                    {
                        Thread.Sleep(50);
                        Application.DoEvents();
                    }
                }

                // Hides the warning bar shown when the channel was opened.
                panelRedBarMessage.Visible = false;
            }
        }

        #endregion

        #region BLEIS1001 - BLE Data Logger - Firmware Updates

        /// <summary>
        /// The BLE logger files of the auto-update list that load cleanly and match the logger's
        /// AppCode and major version; empty when the logger is not known yet or on any error.
        /// </summary>
        private List<TS19> DeviceManager_BLEIS1001_GetCompatibleUpdates()
        {
            try
            {
                List<TS19> RetRes = new List<TS19>();

                // With no logger settings or no update list the result is an empty list.
                if ((Settings_BLELogger != null) && (DeviceManager_FirmwareAutoUpdates != null))
                {
                    foreach (Velnoria_FirmwareAutoUpdateFile FirmwareUpdateFile in DeviceManager_FirmwareAutoUpdates.Logger_IS1001_BLE)
                    {
                        TS19 U = new TS19();
                        // A file is kept only if it loads with no error text, the logger has a
                        // nonzero AppCode, the codes match, the logger reported its version and
                        // the major versions match; a file with another major version is left out
                        // even if newer.
                        if (U.LoadFromFile(FirmwareUpdateFile.LocalFilePath).Length == 0 &&
                            Settings_BLELogger.LoggerInformation.AppCode != 0 &&
                            U.Application.AppCode == Settings_BLELogger.LoggerInformation.AppCode &&
                            Settings_BLELogger.LoggerInformation.FirmwareVersionAvailable &&
                            U.Application.AppMajVersion == Settings_BLELogger.LoggerInformation.FirmwareVersionMajor) RetRes.Add(U);
                    }
                }

                return RetRes;
            }
            catch { }
            // Reached only after an exception; the caller then sees no compatible files.
            return new List<TS19>();
        }

        /// <summary>
        /// Returns true only when a newer logger firmware was found and the user started the
        /// update, which tells the settings read to skip its clock check.
        /// </summary>
        private bool DeviceManager_BLEIS1001_BLELogger_CheckNewerFirmware()
        {
            try
            {
                // No check is made before the logger's AppCode and firmware version are known.
                if (Settings_BLELogger != null &&
                    Settings_BLELogger.LoggerInformation.AppCode != 0 &&
                    Settings_BLELogger.LoggerInformation.FirmwareVersionAvailable)
                {
                    List<TS19> FirmwareUpdates = DeviceManager_BLEIS1001_GetCompatibleUpdates();

                    if (FirmwareUpdates.Count > 0)
                    {
                        // Keeps only files whose joined version is above the logger's.
                        List<TS19> NewerFirmwareList = FirmwareUpdates
                            .Where(x => x.Application.AppCode == Settings_BLELogger.LoggerInformation.AppCode)
                            .Where(x => x.Application.JoinedVersion > Settings_BLELogger.LoggerInformation.JoinedVersion)
                            .ToList();

                        if (NewerFirmwareList.Count > 0)
                        {
                            // Set false once a newer file exists, whether or not the user then
                            // accepts the update.
                            Settings_BLELogger.LoggerInformation.FirmwareUpToDate = false;

                            // Example: newer files at joined versions 5, 7 and 7 give 7, and
                            // FirstOrDefault picks the first of the two files with 7.
                            ulong NewerFirmwareVersion = NewerFirmwareList.Max(x => x.Application.JoinedVersion);
                            TS19 NewerFirmwareFirst = NewerFirmwareList.FirstOrDefault(x => x.Application.JoinedVersion == NewerFirmwareVersion);

                            if (MessageBox.Show(
                                "Newer BLE Data Logger firmware version is available:\r\n   " + NewerFirmwareFirst.Application.VersionStr + "\r\n\r\nDo you want to update firmware now?",
                                "Firmware Update",
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Asterisk,
                                MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                            {
                                // Starts the update with the chosen file; returning true tells the
                                // caller an update began.
                                DeviceManager_BLEIS1001_StartReaderUpdate(NewerFirmwareFirst);
                                return true;
                            }
                        }
                        else
                        {
                            // Set true only when compatible files exist and none is newer; with no
                            // compatible file the flag keeps its earlier value.
                            Settings_BLELogger.LoggerInformation.FirmwareUpToDate = true;
                        }
                    }
                }
            }
            catch { }
            // Also returned after an exception and when the user declines the update.
            return false;
        }

        #endregion
    }
}
