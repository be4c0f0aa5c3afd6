/*
 * Builds the reader's settings panels and runs its serial exchanges: reading all settings, setting
 * the clock, restoring factory defaults, writing a brand string and choosing firmware files. Each
 * panel builder creates parameter controls whose change callbacks send the parameter's command
 * string. Each builder also subscribes to the shared update event, so its controls refresh from
 * the Settings_GPRPlus field whenever that field is replaced. The long operations follow one
 * pattern: create a cancellation source and a modal progress dialog, start an operation that
 * returns a data handler, attach that handler to the data-received event, block in ShowDialog
 * until the completion callback closes the dialog, then detach the handler. Firmware files are
 * accepted by parsing their file names, and the newest compatible one is offered after a settings
 * read.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;



namespace DeviceMan
{
    /// <summary>
    /// Partial part of MainForm that is responsible for handling GPR+ Plus reader.
    /// </summary>
    public partial class MainForm : Form
    {
        #region GPR+ Plus Reader Helper Methods

        /// <summary>
        /// Builds the general reader panel. ACnt++ gives each control the next index, from 0 for
        /// the date/time button up to 10 for the factory reset button, matching the order of the
        /// returned array.
        /// </summary>
        Control[] DeviceManager_GPRPlusReader_InitializeSettings()
        {
            int ACnt = 0;

            // The button starts a date/time sync with the short message type. Its label and colour
            // are set later by the date/time-correct event.
            var SetDateTimeCommand = new SettingsManager_Layouts.SingleButtonCommand(ACnt++, "",
                () => DeviceManager_GPRPlusReader_SetDateTimeAsync(tMessageType.MTShort));

            // Like most parameter controls here, the callback turns the chosen value into the
            // parameter's own command string and sends it, without changing the local settings
            // object.
            var ReaderIDParam = new SettingsManager_Layouts.NumericParameter(ACnt++, Settings_GPRPlus.ReaderID,
                (SettingsParam, SetValue) => DoSendString(SettingsParam.Command(SetValue)));

            var UnitNameParam = new SettingsManager_Layouts.TextParameter(ACnt++, "", Settings_GPRPlus.UnitName,
                (SettingsParam, SetValue) => DoSendString(SettingsParam.Command(SetValue)));

            var TagDisplayFormatParam = new SettingsManager_Layouts.ComboBoxParameter(ACnt++, Settings_GPRPlus.TagDisplayFormat,
                (SettingsParam, SetValue) => DoSendString(SettingsParam.Command(SetValue)));

            var TemperatureFormatParam = new SettingsManager_Layouts.ComboBoxParameter(ACnt++, Settings_GPRPlus.TemperatureFormat,
                (SettingsParam, SetValue) =>DoSendString(SettingsParam.Command(SetValue)));

            // Unlike the other parameters, this callback also stores the new value in the current
            // settings object before sending. Code that reads DateFormat.ParamValue then sees the
            // choice without a fresh read.
            var DateFormatParam = new SettingsManager_Layouts.ComboBoxParameter(ACnt++, Settings_GPRPlus.DateFormat,
                (SettingsParam, SetValue) =>
                {
                    Settings_GPRPlus.DateFormat.ParamValue = SetValue;
                    DoSendString(SettingsParam.Command(SetValue));
                });

            var ReaderBeeperParam = new SettingsManager_Layouts.ToggleSwitchParameter(ACnt++, Settings_GPRPlus.ReaderBeeper,
                (SettingsParam, SetValue) => DoSendString(SettingsParam.Command(SetValue)));

            var AutoShutdownTimeParam = new SettingsManager_Layouts.NumericParameter(ACnt++, Settings_GPRPlus.AutoShutdownTime,
                (SettingsParam, SetValue) => DoSendString(SettingsParam.Command(SetValue)));

            var BacklightTimeParam = new SettingsManager_Layouts.NumericParameter(ACnt++, Settings_GPRPlus.BacklightTime,
                (SettingsParam, SetValue) => DoSendString(SettingsParam.Command(SetValue)));

            // Starts a firmware update with true and no preselected file. The offer made after a
            // settings read passes false and the chosen newest file instead.
            var FirmwareUpdateParam = new SettingsManager_Layouts.SingleButtonParameter(ACnt++, "Firmware Update:", "Update",
                (_) => DeviceManager_GPRPlus_StartReaderUpdate(true, null));

            var FactoryDefaultParams = new SettingsManager_Layouts.SingleButtonParameter(ACnt++, "Reset To Factory Default Parameters:", "Reset",
                (_) => DeviceManager_GPRPlusReader_ResetFactoryDefaults());

            // Runs each time the settings are replaced. It reads the Settings_GPRPlus field when
            // it is called, so it refreshes from whichever object is current, and it passes the
            // show-warnings flag through to each control.
            DeviceManager_GPRPlus_UpdateParamsEvent += (F_ShowWarnings) =>
                {
                    ReaderIDParam.UpdateValue(Settings_GPRPlus.ReaderID, F_ShowWarnings);
                    UnitNameParam.UpdateValue(Settings_GPRPlus.UnitName, F_ShowWarnings);
                    TagDisplayFormatParam.UpdateValue(Settings_GPRPlus.TagDisplayFormat, F_ShowWarnings);
                    TemperatureFormatParam.UpdateValue(Settings_GPRPlus.TemperatureFormat, F_ShowWarnings);
                    DateFormatParam.UpdateValue(Settings_GPRPlus.DateFormat, F_ShowWarnings);
                    ReaderBeeperParam.UpdateValue(Settings_GPRPlus.ReaderBeeper, F_ShowWarnings);
                    AutoShutdownTimeParam.UpdateValue(Settings_GPRPlus.AutoShutdownTime, F_ShowWarnings);
                    BacklightTimeParam.UpdateValue(Settings_GPRPlus.BacklightTime, F_ShowWarnings);
                };

            // True restores the normal sync label and colour, and false turns the button red to
            // flag a clock mismatch. The event is raised by the settings read and by a successful
            // sync.
            DeviceManager_GPRPlus_DateTimeCorrectEvent += (IsCorrect) =>
            {
                if (IsCorrect)
                {
                    SetDateTimeCommand.SetButtonText("Set GPR Plus Reader Date/Time from Computer Clock", VelnoriaColorTable.Pantone315C(255));
                }
                else
                {
                    SetDateTimeCommand.SetButtonText("GPR Plus Reader Date/Time Does Not Match Computer Clock", Color.Red);
                }
            };

            return new Control[]
            {
                SetDateTimeCommand,

                ReaderIDParam,
                UnitNameParam,

                TagDisplayFormatParam,
                TemperatureFormatParam,
                DateFormatParam,

                ReaderBeeperParam,
                AutoShutdownTimeParam,
                BacklightTimeParam,

                FirmwareUpdateParam,
                FactoryDefaultParams
            };
        }

        /// <summary>
        /// Builds the Bluetooth panel with the same pattern. Its four controls are indexed 0 to 3,
        /// each sends its own command on change, and each is refreshed by the update event.
        /// </summary>
        Control[] DeviceManager_GPRPlusComm_InitializeSettings()
        {
            int ACnt = 0;

            var BluetoothEnabledParam = new SettingsManager_Layouts.ToggleSwitchParameter(ACnt++, Settings_GPRPlus.BluetoothEnabled,
                (SettingsParam, SetValue) => DoSendString(SettingsParam.Command(SetValue)));

            var BluetoothAuthenticationParam = new SettingsManager_Layouts.ToggleSwitchParameter(ACnt++, Settings_GPRPlus.BluetoothAuthentication,
                (SettingsParam, SetValue) => DoSendString(SettingsParam.Command(SetValue)));

            var BluetoothModeParam = new SettingsManager_Layouts.ComboBoxParameter(ACnt++, Settings_GPRPlus.BluetoothMode,
                (SettingsParam, SetValue) => DoSendString(SettingsParam.Command(SetValue)));

            var BluetoothPinCodeParam = new SettingsManager_Layouts.TextParameter(ACnt++, "", Settings_GPRPlus.BluetoothPinCode,
                (SettingsParam, SetValue) => DoSendString(SettingsParam.Command(SetValue)));

            DeviceManager_GPRPlus_UpdateParamsEvent += (F_ShowWarnings) =>
                {
                    BluetoothEnabledParam.UpdateValue(Settings_GPRPlus.BluetoothEnabled, F_ShowWarnings);
                    BluetoothAuthenticationParam.UpdateValue(Settings_GPRPlus.BluetoothAuthentication, F_ShowWarnings);
                    BluetoothModeParam.UpdateValue(Settings_GPRPlus.BluetoothMode, F_ShowWarnings);
                    BluetoothPinCodeParam.UpdateValue(Settings_GPRPlus.BluetoothPinCode, F_ShowWarnings);
                };

            return new Control[]
            {

                BluetoothEnabledParam,
                BluetoothAuthenticationParam,
                BluetoothModeParam,
                BluetoothPinCodeParam
            };
        }

        /// <summary>
        /// Builds the memory panel. Only the enable switch mirrors a setting; the two buttons send
        /// fixed command strings and have nothing to refresh.
        /// </summary>
        Control[] DeviceManager_GPRPlusMemory_InitializeSettings()
        {
            int ACnt = 0;

            var MemoryEnabledParam = new SettingsManager_Layouts.ToggleSwitchParameter(ACnt++, Settings_GPRPlus.MemoryEnabled,
                (SettingsParam, SetValue) => DoSendString(SettingsParam.Command(SetValue)));

            var DownloadEntireMemoryParam = new SettingsManager_Layouts.SingleButtonParameter(ACnt++, "Download Entire Memory", "Start",
                (_) => DoSendString("fda\r"));

            var EraseEntireMemoryParam = new SettingsManager_Layouts.SingleButtonParameter(ACnt++, "Erase Entire Memory", "Start",
                (_) =>
                {
                    // The erase command is sent only after Yes. Button2 is No in a YesNo box, so
                    // pressing Enter cancels.
                    if (MessageBox.Show("Do you want to erase entire reader memory?", "Erase Reader Memory", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                        DoSendString("fea\ry");
                });


            DeviceManager_GPRPlus_UpdateParamsEvent += (F_ShowWarnings) =>
            {
                MemoryEnabledParam.UpdateValue(Settings_GPRPlus.MemoryEnabled, F_ShowWarnings);
            };

            return new Control[]
            {
                MemoryEnabledParam,
                DownloadEntireMemoryParam,
                EraseEntireMemoryParam
            };
        }

        /// <summary>
        /// Builds the reports panel: five buttons, each sending a fixed request string with no
        /// confirmation and no setting to refresh.
        /// </summary>
        Control[] DeviceManager_GPRPlusReports_InitializeSettings()
        {
            int ACnt = 0;

            var ReaderSettingsReportParam = new SettingsManager_Layouts.SingleButtonParameter(ACnt++, "Settings Report", "Send",
                (_) => DoSendString("sla\r"));

            var FirmwareVersionReportParam = new SettingsManager_Layouts.SingleButtonParameter(ACnt++, "Firmware Version Report", "Send",
                (_) => DoSendString("rfv\r"));

            var HardwareVersionReportParam = new SettingsManager_Layouts.SingleButtonParameter(ACnt++, "Hardware Version Report", "Send",
                (_) => DoSendString("rhv\r"));

            var ReaderTimeReportParam = new SettingsManager_Layouts.SingleButtonParameter(ACnt++, "Reader Date/Time Report", "Send",
                (_) => DoSendString("rdt\r"));

            var PowerInfoReportParam = new SettingsManager_Layouts.SingleButtonParameter(ACnt++, "Power Information Report", "Send",
                (_) => DoSendString("pow\r"));

            DeviceManager_GPRPlus_UpdateParamsEvent += (F_ShowWarnings) =>
            {

            };

            return new Control[]
            {
                ReaderSettingsReportParam,

                FirmwareVersionReportParam,
                HardwareVersionReportParam,
                ReaderTimeReportParam,
                PowerInfoReportParam
            };
        }

        /// <summary>
        /// Reads all settings from the reader behind a modal progress dialog. It then refreshes
        /// every panel and warns about invalid values, an unsupported or outdated Bluetooth module
        /// and a clock mismatch. The method returns only after the dialog closes.
        /// </summary>
        void DeviceManager_GPRPlusReader_GetSettingsAsync()
        {
            // Cancel in the dialog shows "Cancelling..." and signals this token, which is passed
            // to the read operation.
            var cts = new CancellationTokenSource();

            AProcessForm = new FProcess("GPR Plus Settings")
            {
                Message = "Reading present GPR Plus reader settings...",
                OnCancel = () =>
                {
                    AProcessForm.SetMessage("Cancelling...");
                    cts.Cancel();
                    return false;
                }
            };

            // Both traffic-box hide flags are set while the read runs and are cleared again by the
            // fourth callback below.
            F_TrafBoxHideTransmitted = true;
            F_TrafBoxHideReceived = true;

            // The callbacks, in order, send a byte, send a string, show or hide the dialog
            // animation, clear the traffic-hiding flags and report the result. The call returns a
            // handler for incoming data, which is attached below so replies reach it.
            var OldDeviceManager_GPRPlus_DataReceivedEvent = SettingsManager_GPRPlus.StartReadingSettingsAsync(cts.Token,

                (AByte) => DoThreadSendByte(AByte),

                (AString) => DoThreadSendString(AString),

                (IsActive) => this.Invoke((MethodInvoker)delegate
                {
                    AProcessForm?.AnimationVisible(IsActive);
                }),

                () => this.Invoke((MethodInvoker)delegate
                {
                    F_TrafBoxHideTransmitted = false;
                    F_TrafBoxHideReceived = false;
                }),

                (IsSuccess, F_BTCorrect, F_BTUpToDate, ASettings) =>
                {
                    // Closing the dialog first ends the ShowDialog call below; the second Invoke
                    // then applies the result on the UI thread.
                    this.Invoke((MethodInvoker)delegate
                    {
                        AProcessForm?.Close();
                    });

                    this.Invoke((MethodInvoker)delegate
                    {
                        // The settings are replaced and the panels refreshed on failure as well as
                        // on success, so the panels show whatever the read produced.
                        Settings_GPRPlus = ASettings;

                        DeviceManager_GPRPlus_UpdateParamsEvent?.Invoke(true);

                        if (IsSuccess)
                        {
                            // Invalid values still reach the panels, and the user is told they may
                            // be wrong. The Bluetooth checks run only when every value was valid,
                            // and an unsupported module is reported instead of an outdated one,
                            // not as well as it.
                            if (!ASettings.AllValid)
                            {
                                MessageBox.Show(ASettings.ErrorMessage + "\r\n\r\nDisplayed settings may be inaccurate.",
                                    "GPR Plus Reader Settings", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }

                            if (ASettings.AllValid)
                            {
                                if (!F_BTCorrect)
                                {
                                    MessageBox.Show("GPR Plus reader Bluetooth module is not supported.",
                                        "GPR Plus Reader", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                else
                                {
                                    if (!F_BTUpToDate)
                                    {
                                        MessageBox.Show("GPR Plus reader Bluetooth module firmware is obsolete and must be updated.",
                                            "GPR Plus Reader", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }
                                }
                            }

                            // check date/time
                            if (!F_LiveDiagsActive && !DeviceManager_GPRPlus_CheckNewerFirmware() && ASettings.ReaderInformation.PresentDateTime != DateTime.MinValue)
                            {
                                // The clock counts as correct within one minute either side of the
                                // computer clock. For example, a reader 90 seconds ahead fails the
                                // first test, because now plus one minute is earlier than its
                                // time. The check is skipped during live diagnostics, when the
                                // read gave no date (DateTime.MinValue), or when the firmware
                                // check returned true. That check runs only outside live
                                // diagnostics, and it may itself show the update offer and start
                                // an update.
                                if (DateTime.Now.AddMinutes(1) < ASettings.ReaderInformation.PresentDateTime || 
                                    DateTime.Now.Subtract(new TimeSpan(0, 1, 0)) > ASettings.ReaderInformation.PresentDateTime)
                                {
                                    DeviceManager_GPRPlus_DateTimeCorrectEvent?.Invoke(false);

                                    // A mismatch triggers an automatic sync only when the app
                                    // setting asks for it, and that sync uses the long message
                                    // type.
                                    if (AppSettings.SyncReaderDateTimeUponConnection)
                                        DeviceManager_GPRPlusReader_SetDateTimeAsync(tMessageType.MTLong);
                                }
                                else
                                {
                                    DeviceManager_GPRPlus_DateTimeCorrectEvent?.Invoke(true);
                                }
                            }
                        }
                        else
                        {
                            // Reached when the read failed; the settings were still replaced
                            // above.
                            MessageBox.Show("Unable to communicate with GPR Plus reader or connected device is of an incorrect type.\r\n\r\nVerify selected reader type and connection settings.",
                                "GPR Plus Reader Settings", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    });
                });

            // The handler is attached before the modal dialog blocks and detached after it closes,
            // so it receives data only while this read is in progress.
            DeviceManager_GPRPlus_DataReceivedEvent += OldDeviceManager_GPRPlus_DataReceivedEvent;

            AProcessForm.ShowDialog();

            DeviceManager_GPRPlus_DataReceivedEvent -= OldDeviceManager_GPRPlus_DataReceivedEvent;
        }

        /// <summary>
        /// Sets the reader clock from the computer clock once the user agrees, and does nothing if
        /// the user declines. The short message type comes from the panel button and the long one
        /// from the automatic sync after a read.
        /// </summary>
        void DeviceManager_GPRPlusReader_SetDateTimeAsync(tMessageType AMessageType)
        {
            if (DeviceManager_AskUserSetDateTime("GPR Plus Reader", AMessageType))
            {
                var ATitle = "GPR Plus Reader Date/Time";

                var cts = new CancellationTokenSource();

                AProcessForm = new FProcess(ATitle)
                {
                    Message = "Syncronizing GPR Plus reader date/time...",
                    OnCancel = () =>
                    {
                        AProcessForm.SetMessage("Cancelling...");
                        cts.Cancel();
                        return false;
                    }
                };

                // The computer time is taken once here, when the operation starts.
                var OldDeviceManager_GPRPlus_DataReceivedEvent = SettingsManager_GPRPlus.StartSettingDateTimeAsync(cts.Token, DateTime.Now,

                    (AString) => DoThreadSendString(AString),

                    (IsActive) => this.Invoke((MethodInvoker)delegate
                    {
                        AProcessForm?.AnimationVisible(IsActive);
                    }),

                    (IsSuccess, MessageStr) => 
                    {
                        this.Invoke((MethodInvoker)delegate
                        {
                            AProcessForm?.Close();
                        });

                        this.Invoke((MethodInvoker)delegate
                        {
                            // Only success restores the normal button label; on failure the label
                            // stays as it was. The returned message is shown in both cases, with
                            // an icon that matches the result.
                            if (IsSuccess)
                            {
                                DeviceManager_GPRPlus_DateTimeCorrectEvent?.Invoke(true);
                            }
                            
                            MessageBox.Show(MessageStr, ATitle, MessageBoxButtons.OK, IsSuccess ? MessageBoxIcon.Information : MessageBoxIcon.Error);
                        });
                    });

                DeviceManager_GPRPlus_DataReceivedEvent += OldDeviceManager_GPRPlus_DataReceivedEvent;

                AProcessForm.ShowDialog();

                DeviceManager_GPRPlus_DataReceivedEvent -= OldDeviceManager_GPRPlus_DataReceivedEvent;
            }
        }

        /// <summary>
        /// Resets the reader to factory defaults after confirmation, where the default button is
        /// Yes. On success it replaces the local settings and reads them all again.
        /// </summary>
        void DeviceManager_GPRPlusReader_ResetFactoryDefaults()
        {
            var ATitle = "Reset To Factory Default Parameters";

            if (MessageBox.Show("Reset To Factory Default Parameters?", "Factory Default Parameters", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                var cts = new CancellationTokenSource();

                AProcessForm = new FProcess(ATitle)
                {
                    Message = "Resetting attached GPR Plus reader to factory default parameters...",
                    OnCancel = () =>
                    {
                        AProcessForm.SetMessage("Cancelling...");
                        cts.Cancel();
                        return false;
                    }
                };

                var OldDeviceManager_GPRPlus_DataReceivedEvent = SettingsManager_GPRPlus.StartResettingParametersToDefaultAsync(cts.Token,
                    (AString) => DoThreadSendString(AString),

                    (IsActive) => this.Invoke((MethodInvoker)delegate
                    {
                        AProcessForm?.AnimationVisible(IsActive);
                    }),

                    (StatusMessage) => this.Invoke((MethodInvoker)delegate
                    {
                        AProcessForm?.SetMessage(StatusMessage);
                    }),

                    (IsSuccess, MessageStr) => 
                    {
                        this.Invoke((MethodInvoker)delegate
                        {
                            AProcessForm?.Close();
                        });

                        this.Invoke((MethodInvoker)delegate
                        {
                            MessageBox.Show(MessageStr, ATitle, MessageBoxButtons.OK, IsSuccess ? MessageBoxIcon.Information : MessageBoxIcon.Error);
                        });

                        // By this point the dialog is already closed, so the re-read opens its own
                        // modal dialog. It runs inside Invoke on the UI thread, after the local
                        // settings are replaced with a fresh default object.
                        if (IsSuccess)
                        {
                            this.Invoke((MethodInvoker)delegate
                            {
                                Settings_GPRPlus = new SettingsManager_GPRPlus.tSettings();

                                DeviceManager_GPRPlusReader_GetSettingsAsync();
                            });
                        }
                    });

                DeviceManager_GPRPlus_DataReceivedEvent += OldDeviceManager_GPRPlus_DataReceivedEvent;

                AProcessForm.ShowDialog();

                DeviceManager_GPRPlus_DataReceivedEvent -= OldDeviceManager_GPRPlus_DataReceivedEvent;
            }
        }

        /// <summary>
        /// Uses the read_pgm and write_pgm commands with argument 50 to make the reader report the
        /// brand string. OnComplete gets true only when the reader's read-back matches. The work
        /// runs in a started task, and the returned Task lets the caller wait for it.
        /// </summary>
        Task DeviceManager_GPRPlus_SetVelnoriaBrandName(Action<bool> OnComplete)
        {
            var RecQueueGPRPlus = new ConcurrentQueue<string>();

            void OnDataReceived(string AString) => RecQueueGPRPlus.Enqueue(AString);

            // The handler is subscribed before the task starts so no reply is missed, and the
            // finally block removes it however the task ends.
            DeviceManager_GPRPlus_DataReceivedEvent += OnDataReceived;

            return Task.Factory.StartNew(() =>
            {
                var F_IsValid = false;

                try
                {
                    // After a carriage return is sent, queued lines are discarded until the queue
                    // is empty on two checks 100 ms apart. Old replies therefore cannot be taken
                    // for answers to the commands below.
                    DoThreadSendByte(13);

                    while (true)
                    {
                        if (!RecQueueGPRPlus.TryDequeue(out _))
                        {
                            Thread.Sleep(100);

                            if (!RecQueueGPRPlus.TryDequeue(out _))
                                break;
                        }
                    }
 
                    DoThreadSendString("++\r\n");

                    Thread.Sleep(100);

                    // The 2000 ms limit counts from before the first read and is not reset by the
                    // write. The read, the write and the re-read must all fit in it, and on
                    // timeout the result stays false.
                    var ALimitTime = DateTime.Now;

                    DoThreadSendString(">read_pgm 50\r\n");

                    while (ALimitTime.AddMilliseconds(2000) > DateTime.Now)
                    {
                        if (!RecQueueGPRPlus.TryDequeue(out var AString))
                        {
                            Thread.Sleep(50);
                        }
                        else
                        {
                            // An OK() reply with nothing inside leads to a write of the brand
                            // string followed by a fresh read, and the loop keeps waiting for that
                            // reply.
                            if (AString.Equals("OK()"))
                            {
                                DoThreadSendString(">write_pgm 50 \"VELNORIA\"\r\n");

                                Thread.Sleep(100);

                                DoThreadSendString(">read_pgm 50\r\n");
 
                                continue;
                            }

                            // A read-back that matches the brand completes the exchange: the
                            // closing command is sent and the result becomes true. Replies other
                            // than these three are ignored.
                            if (AString.Equals("OK(VELNORIA)"))
                            {
                                DoThreadSendString("--\r\n");

                                Thread.Sleep(100);

                                F_IsValid = true;

                                break;
                            }

                            // The reader rejected the command, so the loop ends with the result
                            // still false.
                            if (AString.Equals("ERR(NOT_SUPPORTED)"))
                            {
                                break;
                            }
                        }
                    }

                }
                catch { }
                finally
                {
                    DeviceManager_GPRPlus_DataReceivedEvent -= OnDataReceived;
                }

                // OnComplete is called once from inside the task, after the handler is removed.
                // Any exception is swallowed by the empty catch, and the result stays false.
                OnComplete?.Invoke(F_IsValid);
            });
        }

        /// <summary>
        /// Checks a firmware file name against the expected pattern and the reader's part number. A
        /// fitting file returns an empty string and a filled AFirmwareUpdate. Otherwise it returns
        /// one of the two shared messages, or an exception's message, and AFirmwareUpdate stays
        /// null.
        /// </summary>
        static string DeviceManager_GPRPlus_ValidateFirmwareFile(string FirmwareFileName, string AReaderPartNumber, out tHIDFirmwareUpdate AFirmwareUpdate)
        {
            AFirmwareUpdate = null;

            try
            {
                var FNam = Path.GetFileName(FirmwareFileName);

                // A name shorter than 39 characters cannot hold every field checked below, so it
                // is rejected first; "GPRplus_V1-2-3_PN30005_0A1_20200101.hex" is the shortest.
                if (FNam.Length < 39) 
                    return DeviceManager_InvalidFirmwareMessage;

                // Splitting on both underscores and dots must give exactly six parts, so an extra
                // dot or underscore anywhere in the name fails here.
                var AStr = FNam.Split('_', '.');

                if (AStr.Length != 6) 
                    return DeviceManager_InvalidFirmwareMessage;

                // Check product
                if (!AStr[0].Equals("GPRplus"))
                    return DeviceManager_InvalidFirmwareMessage;

                // Check extension
                if (!AStr[5].ToLower().Equals("hex")) 
                    return DeviceManager_InvalidFirmwareMessage;

                // Check Version
                if (AStr[1].Length < 6) 
                    return DeviceManager_InvalidFirmwareMessage;
                // The version part needs a leading V or v and then three dash-separated integers.
                // "V1-2-3", exactly the six-character minimum, gives 1, 2 and 3.
                if (AStr[1][0] != 'V' && AStr[1][0] != 'v') 
                    return DeviceManager_InvalidFirmwareMessage;
                var AStr1 = AStr[1].Substring(1, AStr[1].Length - 1).Split('-');
                if (AStr1.Length != 3) 
                    return DeviceManager_InvalidFirmwareMessage;
                if (!int.TryParse(AStr1[0], out int AMajorVersion)) 
                    return DeviceManager_InvalidFirmwareMessage;
                if (!int.TryParse(AStr1[1], out int AMinorVersion)) 
                    return DeviceManager_InvalidFirmwareMessage;
                if (!int.TryParse(AStr1[2], out int BuildVersion)) 
                    return DeviceManager_InvalidFirmwareMessage;

                // The part-number field is PN plus five digits, so "PN30005" becomes "30005". The
                // next three-character field is appended after a dash, so "0A1" gives "30005-0A1";
                // that suffix is only length-checked.
                if (AStr[2].Length != 7) 
                    return DeviceManager_InvalidFirmwareMessage;
 
                if (!AStr[2].Substring(0, 2).Equals("PN")) 
                    return DeviceManager_InvalidFirmwareMessage;
                for (int I = 2; I < AStr[2].Length; I++)
                    if (!tUtils.IsDecChar(AStr[2][I])) 
                        return DeviceManager_InvalidFirmwareMessage;

                var APartNumber = AStr[2].Replace("PN", "");

                if (AStr[3].Length != 3)
                    return DeviceManager_InvalidFirmwareMessage;

                APartNumber += "-" + AStr[3];

                // A reader numbered 30005-0A1 accepts files for 30005-0A1 or 30005-xA1, and
                // 30005-0A2 works the same way. Any other reader part number makes every file
                // incompatible.
                switch (AReaderPartNumber)
                {
                    case "30005-0A1":
                        if (!APartNumber.Equals("30005-0A1") && !APartNumber.Equals("30005-xA1"))
                            return DeviceManager_IncompatibleFileMessage;
                        break;
                    case "30005-0A2":
                        if (!APartNumber.Equals("30005-0A2") && !APartNumber.Equals("30005-xA2"))
                            return DeviceManager_IncompatibleFileMessage;
                        break;
                    default:
                        return DeviceManager_IncompatibleFileMessage;
                }

                // The release date must be eight digits in yyyyMMdd form. It is parsed with the
                // invariant culture, so the result does not depend on regional settings.
                if (!DateTime.TryParseExact(AStr[4], "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime AReleaseDate))
                    return DeviceManager_InvalidFirmwareMessage;

                AFirmwareUpdate = new tHIDFirmwareUpdate(AMajorVersion, AMinorVersion, BuildVersion, APartNumber, AReleaseDate);

                return "";
            }
            catch(Exception e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// Collects every auto-update file whose name passes validation for the connected reader's
        /// part number, and points each entry at its local copy. It returns an empty list when the
        /// settings or the update list are missing, the part number is empty, or anything throws.
        /// </summary>
        List<tHIDFirmwareUpdate> DeviceManager_GPRPlus_GetCompatibleUpdates()
        {
            try
            {
                var AList = new List<tHIDFirmwareUpdate>();

                if (Settings_GPRPlus != null && DeviceManager_FirmwareAutoUpdates != null)
                {
                    var ReaderPartNumber = Settings_GPRPlus.ReaderInformation.PartNumber;

                    if (ReaderPartNumber.Length > 0)
                    {
                        foreach (var item in DeviceManager_FirmwareAutoUpdates.Reader_GPRPlus)
                        {
                            if (DeviceManager_GPRPlus_ValidateFirmwareFile(
                                    item.FirmwareFileName, ReaderPartNumber, out var AFirmwareUpdate).Length == 0)
                            {
                                AFirmwareUpdate.UpdateFilePath = item.LocalFilePath;
                                AList.Add(AFirmwareUpdate);
                            }
                        }
                    }

                    return AList;
                }
            }
            catch { }

            return new List<tHIDFirmwareUpdate>();
        }

        /// <summary>
        /// Offers the newest compatible firmware when its version is higher than the reader's. It
        /// returns true only when the user accepts and the update is started; every other path,
        /// including an exception, returns false.
        /// </summary>
        bool DeviceManager_GPRPlus_CheckNewerFirmware()
        {
            try
            {
                if (IsSerialConnected() && Settings_GPRPlus != null)
                {
                    var ACompatibleUpdates = DeviceManager_GPRPlus_GetCompatibleUpdates();

                    if (ACompatibleUpdates.Count > 0)
                    {
                        var ANewerUpdates = ACompatibleUpdates.Where(x => x.JoinedVersion > Settings_GPRPlus.ReaderInformation.JoinedVersion).ToList();

                        if (ANewerUpdates.Count > 0)
                        {
                            // FirmwareUpToDate becomes false when a newer file exists and true
                            // when compatible files exist but none is newer. With no compatible
                            // files it is left unchanged.
                            Settings_GPRPlus.ReaderInformation.FirmwareUpToDate = false;

                            // Versions are compared through JoinedVersion. Among files that share
                            // the highest value, the first in list order is offered.
                            var AMax = ANewerUpdates.Max(x => x.JoinedVersion);

                            var AItem = ANewerUpdates.FirstOrDefault(x => x.JoinedVersion == AMax);

                            var AMsg =  "Newer GPR Plus reader firmware version is available:\r\n" +
                                        "   Version: " + AItem.VersionMajor.ToString() + "." + AItem.VersionMinor.ToString() + "." + AItem.VersionBuild.ToString() + "\r\n" +
                                        "   Release Date: " + AItem.ReleaseDate.ToShortDateString() + "\r\n\r\nDo you want to update firmware now?";

                            if (MessageBox.Show(AMsg, "Firmware Update", MessageBoxButtons.YesNo, 
                                MessageBoxIcon.Information, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                            {
                                DeviceManager_GPRPlus_StartReaderUpdate(false, AItem);

                                return true;
                            }
                        }
                        else
                            Settings_GPRPlus.ReaderInformation.FirmwareUpToDate = true;
                    }
                }
            }
            catch { }

            return false;
        }


        #endregion
    }
}
