/*
 * Builds the settings, antenna, sync, diagnostics and report panels for the ASR650 reader and runs
 * the modal exchanges that read the reader's data. It also turns reader tag frames into
 * traffic-log lines and checks for newer BLE Data Logger firmware. Each setting control's setter
 * turns its value into a Base64 command through the setting's Command method, decodes it and sends
 * it with DoSendArray. Every panel subscribes a handler to
 * DeviceManager_BLEASR650_ASR650_UpdateParamsEvent, and that handler refreshes its controls from
 * Settings_BLEASR650_ASR650Reader. Each reading operation follows the same order: start the
 * reader, which returns a data handler; attach that handler to
 * DeviceManager_BLEASR650_DataReceivedEvent; show a modal form; then detach the handler once the
 * form closes. The reader's callbacks reach the forms and fields only through Invoke.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;
using System.Management;
using System.Drawing.Imaging;
using System.Deployment.Internal;

namespace DeviceMan
{
    public partial class MainForm : Form
    {
        #region DeviceManager_BLEASR650

        // ASR650 Reader ===
        Control[] DeviceManager_BLEASR650_ASR650Reader_InitializeSettings(Panel ParentPanel)
        {
            // Running index handed to each control in construction order, so SerialNumber gets 0
            // and RSSI gets 13; the value is read before each increment.
            int i = 0;

            // Status parameters only display a value: they get no setter callback, so they can't
            // send commands, and their UpdateValue calls below take no warning flag.
            SettingsManager_Layouts.StatusParameter SerialNumberParam = new SettingsManager_Layouts.StatusParameter(i++, Settings_BLEASR650_ASR650Reader.SerialNumber);

            SettingsManager_Layouts.StatusParameter FirmwareVersionParam = new SettingsManager_Layouts.StatusParameter(i++, Settings_BLEASR650_ASR650Reader.FirmwareVersion);
         
            // The setter gets the parameter and the entered number; Command turns the number into
            // Base64 text, and FromBase64String turns that into the bytes DoSendArray sends. Text
            // that isn't valid Base64 makes FromBase64String throw a FormatException inside this
            // callback.
            SettingsManager_Layouts.NumericParameter ReaderIDParam = new SettingsManager_Layouts.NumericParameter(i++, Settings_BLEASR650_ASR650Reader.ReaderID,
                (SettingsManager_BaseParam SettingsParam, decimal SetValue) =>
                {
                    DoSendArray(Convert.FromBase64String(SettingsParam.Command(SetValue)));
                });

            // For combo boxes the setter receives the chosen value as an int, and it goes to
            // Command in the same way as the numeric values do.
            SettingsManager_Layouts.ComboBoxParameter OperationModeParam = new SettingsManager_Layouts.ComboBoxParameter(i++, Settings_BLEASR650_ASR650Reader.OperationMode,
                (SettingsManager_ChoiceParam SettingsParam, int SetValue) =>
                {
                    DoSendArray(Convert.FromBase64String(SettingsParam.Command(SetValue)));
                });

            SettingsManager_Layouts.ComboBoxParameter TagDetectionParam = new SettingsManager_Layouts.ComboBoxParameter(i++, Settings_BLEASR650_ASR650Reader.TagDetection,
                    (SettingsManager_ChoiceParam SettingsParam, int SetValue) =>
                    {
                        DoSendArray(Convert.FromBase64String(SettingsParam.Command(SetValue)));
                    });

            // Both times go out in a single frame that is built from SettingsParam1's Command;
            // SettingsParam2 supplies no command of its own. For example, FDX-B 300 and HDX 200
            // give (300 << 16) + 200 = 19660800 + 200 = 19661000. Each value has to fit in 16 bits
            // for the halves to stay apart, because a larger HDX value would carry into the FDX-B
            // half.
            SettingsManager_Layouts.DoubleNumericParameter CustomScanTimeParam = new SettingsManager_Layouts.DoubleNumericParameter(i++, "", Settings_BLEASR650_ASR650Reader.CustomFDXBTime, Settings_BLEASR650_ASR650Reader.CustomHDXTime,
                   (SettingsManager_BaseParam SettingsParam1, decimal SetValue1, SettingsManager_BaseParam SettingsParam2, decimal SetValue2) => 
                   {
                       // One frame holds both times: FDX-B in the high 16 bits, HDX in the low 16.
                       DoSendArray(Convert.FromBase64String(SettingsParam1.Command(((uint)SetValue1 << 16) + (uint)SetValue2)));
                   }
                   )
            {
                // The width settings in these initializers only size the control on screen; they
                // don't change what is sent.
                ParamWidth = 110
            };

            // The preset scan time is a separate combo box from the custom FDX-B/HDX times above,
            // and each one sends its own command.
            SettingsManager_Layouts.ComboBoxParameter ScanTimeParam = new SettingsManager_Layouts.ComboBoxParameter(i++, Settings_BLEASR650_ASR650Reader.ScanTime,
                (SettingsManager_ChoiceParam SettingsParam, int SetValue) =>
                {
                    DoSendArray(Convert.FromBase64String(SettingsParam.Command(SetValue)));
                })
            {
                ParamWidth = 200
            };

            // The status-line delegate shows the slider value as plain decimal text, so 7 is shown
            // as "7"; the setter sends the value through Command just as the numeric fields do.
            SettingsManager_Layouts.SliderParameter ScanSpeedParam = new SettingsManager_Layouts.SliderParameter(i++, true, Settings_BLEASR650_ASR650Reader.ScanSpeed,
                    new SettingsManager_Layouts.SliderParameter.FormatStatusLineDelegate((decimal AValue) => { return AValue.ToString(); }),
                    (SettingsManager_BaseParam SettingsParam, decimal SetValue) =>
                    {
                        DoSendArray(Convert.FromBase64String(SettingsParam.Command(SetValue)));
                    }  )
            {
                ParamWidth = 134,
                StatusWidth = 26
            };

            // Same slider layout as ScanSpeed, but for FDX sensitivity; the value passes
            // unformatted to Command.
            SettingsManager_Layouts.SliderParameter FDXSensitivityParam = new SettingsManager_Layouts.SliderParameter(i++, true, Settings_BLEASR650_ASR650Reader.FDXSensitivity,
                    new SettingsManager_Layouts.SliderParameter.FormatStatusLineDelegate((decimal AValue) => { return AValue.ToString(); }),
                    (SettingsManager_BaseParam SettingsParam, decimal SetValue) => { DoSendArray(Convert.FromBase64String(SettingsParam.Command(SetValue))); })
            {
                ParamWidth = 134,
                StatusWidth = 26
            };

            // HDX counterpart of the FDX slider above, with the same widths and formatting.
            SettingsManager_Layouts.SliderParameter HDXSensitivityParam = new SettingsManager_Layouts.SliderParameter(i++, true, Settings_BLEASR650_ASR650Reader.HDXSensitivity,
                    new SettingsManager_Layouts.SliderParameter.FormatStatusLineDelegate((decimal AValue) => { return AValue.ToString(); }),
                    (SettingsManager_BaseParam SettingsParam, decimal SetValue) =>
                    {
                        DoSendArray(Convert.FromBase64String(SettingsParam.Command(SetValue)));
                    }
                )
            {
                ParamWidth = 134,
                StatusWidth = 26
            };

            // RF power is chosen from a list, so the setter gets the chosen int rather than a
            // decimal.
            SettingsManager_Layouts.ComboBoxParameter RFPowerParam = new SettingsManager_Layouts.ComboBoxParameter(i++, Settings_BLEASR650_ASR650Reader.RFPower,
                (SettingsManager_ChoiceParam SettingsParam, int SetValue) =>
                {
                    DoSendArray(Convert.FromBase64String(SettingsParam.Command(SetValue)));
                })
            {
                ParamWidth = 150
            };

            SettingsManager_Layouts.NumericParameter StartupDelayParam = new SettingsManager_Layouts.NumericParameter(i++, Settings_BLEASR650_ASR650Reader.StartupDelay,
                 (SettingsManager_BaseParam SettingsParam, decimal SetValue) =>
                 {
                     DoSendArray(Convert.FromBase64String(SettingsParam.Command(SetValue)));
                 });

            // Toggle switches pass their on/off state as a bool to Command, which builds the
            // Base64 frame for that state.
            SettingsManager_Layouts.ToggleSwitchParameter BackgroundTuningParam = new SettingsManager_Layouts.ToggleSwitchParameter(i++, Settings_BLEASR650_ASR650Reader.BackgroundTuning,
                (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) =>
                {
                    DoSendArray(Convert.FromBase64String(SettingsParam.Command(SetValue)));
                });

            SettingsManager_Layouts.ToggleSwitchParameter RSSIParam = new SettingsManager_Layouts.ToggleSwitchParameter(i++, Settings_BLEASR650_ASR650Reader.RSSI,
                (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) =>
                {
                    DoSendArray(Convert.FromBase64String(SettingsParam.Command(SetValue)));
                });

            // The handler reads the Settings_BLEASR650_ASR650Reader field each time it runs
            // instead of capturing one object. When GetSettingsAsync swaps in a newly read
            // settings object, the next raise of the event therefore shows the new values.
            // F_ShowWarnings is passed through to every editable control.
            DeviceManager_BLEASR650_ASR650_UpdateParamsEvent += new DeviceManager_UpdateParamsEventHandler((F_ShowWarnings) =>
            {
                SerialNumberParam.UpdateValue(Settings_BLEASR650_ASR650Reader.SerialNumber);
                FirmwareVersionParam.UpdateValue(Settings_BLEASR650_ASR650Reader.FirmwareVersion);
                ReaderIDParam.UpdateValue(Settings_BLEASR650_ASR650Reader.ReaderID, F_ShowWarnings);
                OperationModeParam.UpdateValue(Settings_BLEASR650_ASR650Reader.OperationMode, F_ShowWarnings);
                TagDetectionParam.UpdateValue(Settings_BLEASR650_ASR650Reader.TagDetection, F_ShowWarnings);
                ScanTimeParam.UpdateValue(Settings_BLEASR650_ASR650Reader.ScanTime, F_ShowWarnings);
                // The paired control is refreshed with both custom times in one call, matching the
                // single combined frame its setter sends.
                CustomScanTimeParam.UpdateValues(Settings_BLEASR650_ASR650Reader.CustomFDXBTime, Settings_BLEASR650_ASR650Reader.CustomHDXTime, F_ShowWarnings);
                ScanSpeedParam.UpdateValue(Settings_BLEASR650_ASR650Reader.ScanSpeed, F_ShowWarnings);
                FDXSensitivityParam.UpdateValue(Settings_BLEASR650_ASR650Reader.FDXSensitivity, F_ShowWarnings);
                HDXSensitivityParam.UpdateValue(Settings_BLEASR650_ASR650Reader.HDXSensitivity, F_ShowWarnings);
                RFPowerParam.UpdateValue(Settings_BLEASR650_ASR650Reader.RFPower, F_ShowWarnings);
                StartupDelayParam.UpdateValue(Settings_BLEASR650_ASR650Reader.StartupDelay, F_ShowWarnings);
                BackgroundTuningParam.UpdateValue(Settings_BLEASR650_ASR650Reader.BackgroundTuning, F_ShowWarnings);
                RSSIParam.UpdateValue(Settings_BLEASR650_ASR650Reader.RSSI, F_ShowWarnings);
            });

            // The returned order sets display order and differs from the index order: ScanTime
            // (index 6) comes before CustomScanTime (index 5).
            return new System.Windows.Forms.Control[]
            {
                 SerialNumberParam,
                 FirmwareVersionParam,
                 ReaderIDParam,
                 OperationModeParam,
                 TagDetectionParam,
                 ScanTimeParam,
                 CustomScanTimeParam,
                 ScanSpeedParam,
                 FDXSensitivityParam, 
                 HDXSensitivityParam,
                 RFPowerParam,
                 StartupDelayParam,
                 BackgroundTuningParam,
                 RSSIParam
            };
        }

        Control[] DeviceManager_BLEASR650_ASR650Antennas_InitializeSettings(Panel ParentPanel, int AColumnsNumber)
        {
            // Builds the antenna panel: a MUX type status line and an active-antenna grid.
            // GetSettingsAsync rebuilds this panel with AColumnsNumber 2 for the 16-way MUX type
            // and 1 otherwise.
            int i = 0;

            // The MUX type is display-only here; a change of its value is what makes
            // GetSettingsAsync rebuild this panel.
            SettingsManager_Layouts.StatusParameter MUXTypeParam = new SettingsManager_Layouts.StatusParameter(i++, Settings_BLEASR650_ASR650Reader.MUXType);

            // Grid of 8 antenna entries laid out in AColumnsNumber columns. The label delegate
            // turns the zero-based index into a one-based label, so index 0 shows "1" and index 7
            // shows "8". The setter sends the grid's combined value as one decimal through
            // Command.
            SettingsManager_Layouts.ASR650ActiveAntennasParameter ASR650ActiveAntennasParam = new SettingsManager_Layouts.ASR650ActiveAntennasParameter(i++, 8, AColumnsNumber, Settings_BLEASR650_ASR650Reader.ActiveAntennas,
                (int AIndex) => { return (AIndex + 1).ToString(); },
                (SettingsManager_BaseParam SettingsParam, decimal SetValue) =>
                {
                    DoSendArray(Convert.FromBase64String(SettingsParam.Command(SetValue)));
                }
                )
            {
                // Cell sizes for the grid; with two columns the eight entries take less height.
                RowHeight = 28,
                ColumnWidth = 50
            };

            // This handler is added each time the panel is built, so each rebuild adds one more
            // subscriber to the shared update event.
            DeviceManager_BLEASR650_ASR650_UpdateParamsEvent += new DeviceManager_UpdateParamsEventHandler((F_ShowWarnings) =>
                {
                    MUXTypeParam.UpdateValue(Settings_BLEASR650_ASR650Reader.MUXType);
                    ASR650ActiveAntennasParam.UpdateValue(Settings_BLEASR650_ASR650Reader.ActiveAntennas, F_ShowWarnings);
                });

            return new Control[] { MUXTypeParam, ASR650ActiveAntennasParam };
        }

        /// <summary>
        /// Sync panel: the mode selector decides which of the wireless and wired sync controls are
        /// enabled.
        /// </summary>
        Control[] DeviceManager_BLEASR650_ASR650Sync_InitializeSettings()
        {
            int i = 0;

            // Changing the sync mode does more than the other setters: it sends the command,
            // updates local state, refreshes the panel and then rereads every setting from the
            // reader.
            SettingsManager_Layouts.ComboBoxParameter SyncModeParam = new SettingsManager_Layouts.ComboBoxParameter(i++, Settings_BLEASR650_ASR650Reader.SyncMode,
                (SettingsManager_ChoiceParam SettingsParam, int SetValue) =>
                {
                    DoSendArray(Convert.FromBase64String(SettingsParam.Command(SetValue)));
                    // The new mode is stored locally at once, so the enabling rules in the update
                    // handler below use it before the device's own readback arrives.
                    Settings_BLEASR650_ASR650Reader.SyncMode.ParamValue = SetValue;

                    // The sync status is blanked so the status from the old mode isn't shown while
                    // the new settings are read.
                    Settings_BLEASR650_ASR650Reader.SyncStatus.ParamValue = "";
                    // Raising the shared event refreshes every subscribed panel, and with it the
                    // enabled state of the wireless and wired sync controls.
                    DeviceManager_BLEASR650_ASR650_UpdateParamsEvent?.Invoke(true);

                    // Short pause after the mode command before the full read starts;
                    // GetSettingsAsync opens its modal progress form from inside this setter
                    // callback.
                    System.Threading.Thread.Sleep(100);
                    DeviceManager_BLEASR650_ASR650Reader_GetSettingsAsync();
                });

            // Sync status is display-only and is filled in by the settings read.
            SettingsManager_Layouts.StatusParameter SyncStatusParam = new SettingsManager_Layouts.StatusParameter(i++, Settings_BLEASR650_ASR650Reader.SyncStatus);

            // The status line shows the slider value through
            // SettingsManager_ASR650.tWirelessSync.FormatValue rather than as a raw number.
            SettingsManager_Layouts.SliderParameter WirelessSyncParam = new SettingsManager_Layouts.SliderParameter(i++, true, Settings_BLEASR650_ASR650Reader.WirelessSync, 
                (decimal AValue) => { return SettingsManager_ASR650.tWirelessSync.FormatValue(AValue); }, 
                (SettingsManager_BaseParam SettingsParam, decimal SetValue) =>
                {
                    DoSendArray(Convert.FromBase64String(SettingsParam.Command(SetValue)));
                }
                )
            {
                ParamWidth = 124,
                StatusWidth = 46
            };

            SettingsManager_Layouts.ComboBoxParameter WiredSyncParam = new SettingsManager_Layouts.ComboBoxParameter(i++, Settings_BLEASR650_ASR650Reader.WiredSync,
                    (SettingsManager_ChoiceParam SettingsParam, int SetValue) =>
                    {
                        DoSendArray(Convert.FromBase64String(SettingsParam.Command(SetValue)));
                    });

            // Enabling is decided each time the event fires, from the firmware version and the
            // sync mode held in the current settings object.
            DeviceManager_BLEASR650_ASR650_UpdateParamsEvent += new DeviceManager_UpdateParamsEventHandler((F_ShowWarnings) =>
                {
                    SyncModeParam.UpdateValue(Settings_BLEASR650_ASR650Reader.SyncMode, F_ShowWarnings);
                    SyncStatusParam.UpdateValue(Settings_BLEASR650_ASR650Reader.SyncStatus);

                    // Sync controls are enabled only when the firmware's VersionJoint is at least
                    // 2021. Below that, the status, wireless and wired controls are all disabled
                    // whatever the mode.
                    SyncStatusParam.SetEnabled(Settings_BLEASR650_ASR650Reader.FirmwareVersion.VersionJoint >= 2021);
                    // Wireless sync is enabled only when the mode was detected, is valid and
                    // equals 1. Wired sync needs a mode of 2 or 3. So mode 2 enables the wired
                    // control and disables the wireless one, and mode 0 disables both.
                    WirelessSyncParam.SetEnabled((Settings_BLEASR650_ASR650Reader.FirmwareVersion.VersionJoint >= 2021) && 
                                                     (Settings_BLEASR650_ASR650Reader.SyncMode.ParamDetected && Settings_BLEASR650_ASR650Reader.SyncMode.ParamValid) && 
                                                     (Settings_BLEASR650_ASR650Reader.SyncMode.ParamValue == 1));
                    WiredSyncParam.SetEnabled((Settings_BLEASR650_ASR650Reader.FirmwareVersion.VersionJoint >= 2021) && 
                                                     (Settings_BLEASR650_ASR650Reader.SyncMode.ParamDetected && Settings_BLEASR650_ASR650Reader.SyncMode.ParamValid) && 
                                                     (Settings_BLEASR650_ASR650Reader.SyncMode.ParamValue >= 2) && (Settings_BLEASR650_ASR650Reader.SyncMode.ParamValue <= 3));
                    
                    // Values are applied after SetEnabled, so each control receives its value
                    // already in its final enabled state.
                    WirelessSyncParam.UpdateValue(Settings_BLEASR650_ASR650Reader.WirelessSync, F_ShowWarnings);
                    WiredSyncParam.UpdateValue(Settings_BLEASR650_ASR650Reader.WiredSync, F_ShowWarnings);
                });

            return new Control[] { SyncModeParam, SyncStatusParam, WirelessSyncParam, WiredSyncParam };
        }

        /// <summary>
        /// Diagnostics panel: three buttons that each start a modal operation or the exit flow.
        /// </summary>
        Control[] DeviceManager_BLEASR650_ASR650Diags_InitializeSettings()
        {
            int i = 0;

            // Pressing the button starts the antenna diagnostics exchange; the method returns only
            // after the diagnostics form closes.
            SettingsManager_Layouts.SingleButtonCommand GetDiagsParam = new SettingsManager_Layouts.SingleButtonCommand(i++, "Start Reading Antenna Diagsnostics",
            
            () =>
            {
                DeviceManager_BLEASR650_ASR650Reader_GetDiagsAsync();
            });

            // Starts the FDX-B signal-level exchange, which shows its own modal form.
            SettingsManager_Layouts.SingleButtonCommand GetSignalParam = new SettingsManager_Layouts.SingleButtonCommand(i++, "Start Reading FDXB Signal Level",

           () =>
           {
                DeviceManager_BLEASR650_ASR650Reader_GetSignalAsync();
           });

            // Offers to close the main form while leaving the reader connection open.
            SettingsManager_Layouts.SingleButtonCommand ExitAndKeepDirectConnectionOpenParam = new SettingsManager_Layouts.SingleButtonCommand(i++, "Exit and Keep Direct Connection to ASR650 Open",

           () =>
           {
               DeviceManager_BLEASR650_ASR650Reader_CloseDMWithCDCOpen();
           });

            return new Control[] { GetDiagsParam, GetSignalParam, ExitAndKeepDirectConnectionOpenParam };
        }

        Control[] DeviceManager_BLEASR650_ASR650Reports_InitializeSettings()
        {
            int i = 0;

            // Starts the status-report exchange, which ends in either a report form or an error
            // box.
            SettingsManager_Layouts.SingleButtonCommand GetReportParam = new SettingsManager_Layouts.SingleButtonCommand(i++, "Get ASR650 Status Report",

           () =>
           {
               DeviceManager_BLEASR650_ASR650Reader_GetReportAsync();
           });

            return new Control[] { GetReportParam };
        }

        void DeviceManager_BLEASR650_ASR650Reader_GetSettingsAsync()
        {
            // Token source shared by the cancel handler and the reader, so cancelling the dialog
            // stops the reading in progress.
            CancellationTokenSource cts = new CancellationTokenSource();

            // AProcessForm is a field rather than a local, so the callbacks below reach it through
            // the field and use ?. in case it is null by then.
            AProcessForm = new FProcess("ASR650 Settings")
            {
                Message = "Reading present ASR650 settings...",
                OnCancel = delegate ()
                {
                    // Cancelling only shows a message and signals the token; the form is closed by
                    // the completion callback.
                    AProcessForm.SetMessage("Cancelling...");

                    cts.Cancel();
                    return false;
                }
            };

            // StartReadingSettingsAsync takes the token and callbacks for sending a byte, sending
            // an array, showing activity and delivering the finished settings. It returns the
            // handler that must receive the reader's incoming data.
            DeviceManager_DataReceivedEventHandler AEvent = SettingsManager_ASR650.StartReadingSettingsAsync(cts.Token,
                                                                                                        (byte AByte) =>
                                                                                                         {
                                                                                                             // The reading code's own traffic goes through
                                                                                                             // DoThreadSendByte and DoThreadSendArray, not
                                                                                                             // through the DoSendArray used by the setters.
                                                                                                             DoThreadSendByte(AByte);
                                                                                                         },
                                                                                                        (byte[] AArray) =>
                                                                                                        {
                                                                                                            DoThreadSendArray(AArray);
                                                                                                        },
                                                                                                        (bool IsActive) =>
                                                                                                        {
                                                                                                            // The activity flag only toggles the busy animation;
                                                                                                            // it runs on the UI thread through Invoke.
                                                                                                            Invoke(new MethodInvoker(delegate ()
                                                                                                            {
                                                                                                                AProcessForm?.AnimationVisible(IsActive);
                                                                                                            }));
                                                                                                        },
                                                                                                        (SettingsManager_ASR650.tSettings ASettings) =>
                                                                                                        {
                                                                                                            // The progress form is closed first, which ends
                                                                                                            // ShowDialog below; the settings are applied in the
                                                                                                            // second Invoke.
                                                                                                            Invoke(new MethodInvoker(delegate ()
                                                                                                            {
                                                                                                                AProcessForm?.Close();
                                                                                                            }));

                                                                                                             Invoke(new MethodInvoker(delegate ()
                                                                                                             {
                                                                                                                 // The whole settings object is replaced. The update
                                                                                                                 // handlers read this field when they run, so they
                                                                                                                 // pick up the new values.
                                                                                                                 Settings_BLEASR650_ASR650Reader = ASettings;

                                                                                                                 // The antenna panel is rebuilt only when a detected,
                                                                                                                 // valid MUX type differs from the one installed
                                                                                                                 // last. Repeated reads with the same MUX type
                                                                                                                 // therefore keep the existing controls.
                                                                                                                 if (ASettings.MUXType.ParamDetected && ASettings.MUXType.ParamValid && !Settings_BLEASR650_ASR650Reader_InstalledMUXType.Equals(ASettings.MUXType.ParamValue))
                                                                                                                 {
                                                                                                                     Settings_BLEASR650_ASR650Reader_InstalledMUXType = ASettings.MUXType.ParamValue;

                                                                                                                     // The 16-way MUX type gets a two-column antenna
                                                                                                                     // grid, and any other type gets one column.
                                                                                                                     int AColumnsNumber = Settings_BLEASR650_ASR650Reader_InstalledMUXType.Equals(SettingsManager_ASR650.tMUX16Type) ? 2 : 1;

                                                                                                                     // The controls are copied to an array first, because
                                                                                                                     // Clear empties the collection being read. Clear
                                                                                                                     // removes them without disposing them, so they are
                                                                                                                     // disposed one by one.
                                                                                                                     Control[] AOldControls = panelDeviceControlBLEASR650ASR650Antennas.Controls.Cast<Control>().ToArray();
                                                                                                                     panelDeviceControlBLEASR650ASR650Antennas.Controls.Clear();
                                                                                                                     foreach (Control AOldControl in AOldControls) AOldControl.Dispose();
                                                                                                                     // The new controls are added in reverse order of the
                                                                                                                     // array returned by the initializer.
                                                                                                                     panelDeviceControlBLEASR650ASR650Antennas.Controls.AddRange(DeviceManager_BLEASR650_ASR650Antennas_InitializeSettings(panelDeviceControlBLEASR650ASR650Antennas, AColumnsNumber).Reverse().ToArray());
                                                                                                                 }

                                                                                                                 // Refresh with warnings enabled, so every panel
                                                                                                                 // shows the freshly read values.
                                                                                                                 DeviceManager_BLEASR650_ASR650_UpdateParamsEvent?.Invoke(true);

                                                                                                                 // When some values failed to read, the error text is
                                                                                                                 // shown with a note, but the partly valid settings
                                                                                                                 // stay in place.
                                                                                                                 if (!ASettings.AllValid)
                                                                                                                 {
                                                                                                                     MessageBox.Show(ASettings.ErrorMessage + "\r\n\r\nDisplayed settings may be inaccurate.", @"ASR650 Reader Settings", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                                                                                 }
                                                                                                             }));
                                                                                                         });

            // The returned handler receives data from DeviceManager_BLEASR650_DataReceivedEvent
            // only while the dialog is open. It is detached once ShowDialog returns and before the
            // form is disposed.
            DeviceManager_BLEASR650_DataReceivedEvent += AEvent;
            AProcessForm.ShowDialog();
            DeviceManager_BLEASR650_DataReceivedEvent -= AEvent;
            AProcessForm.Dispose();
        }

        void DeviceManager_BLEASR650_ASR650Reader_GetDiagsAsync()
        {
            // Token source that the diagnostics form's cancel handler shares with the reader.
            CancellationTokenSource cts = new CancellationTokenSource();

            FDiagsASR650 ADiagsForm = new FDiagsASR650()
            {
                OnCancel = delegate ()
                {
                    cts.Cancel();
                }
            };

            // The direct-connection flag is raised for the whole diagnostics run and cleared only
            // in the final result callback.
            Settings_BLEASR650_KeepDirectConnectionOpen = true;

            // StartReadingDiagsAsync takes the token, the two send callbacks, a callback for each
            // diagnostics update and a final callback with a result message.
            DeviceManager_DataReceivedEventHandler AEvent = SettingsManager_ASR650.StartReadingDiagsAsync(cts.Token,
                                                                                                      (byte AByte) =>
                                                                                                      {
                                                                                                          DoThreadSendByte(AByte);
                                                                                                      },
                                                                                                      (byte[] AArray) =>
                                                                                                      {
                                                                                                          DoThreadSendArray(AArray);
                                                                                                      },
                                                                                                      (SettingsManager_ASR650.tReaderDiags ADiags) =>
                                                                                                      {
                                                                                                          // Every update goes through Invoke, and any
                                                                                                          // exception, such as one from a form that is already
                                                                                                          // closed, is swallowed so it doesn't reach the
                                                                                                          // reading code.
                                                                                                          try
                                                                                                          {
                                                                                                              Invoke(new MethodInvoker(delegate ()
                                                                                                              {
                                                                                                                  ADiagsForm.UpdateDiags(ADiags);
                                                                                                              }));
                                                                                                          }
                                                                                                          catch { }
                                                                                                      },
                                                                                                      (string AResultMessage) =>
                                                                                                      {
                                                                                                          try
                                                                                                          {
                                                                                                              Invoke(new MethodInvoker(delegate ()
                                                                                                              {
                                                                                                                  // The flag is cleared on the UI thread before any
                                                                                                                  // message is shown, so a failed run also leaves it
                                                                                                                  // cleared.
                                                                                                                  Settings_BLEASR650_KeepDirectConnectionOpen = false;

                                                                                                                  // An empty result message means success, and no box
                                                                                                                  // is shown; any other text is shown as an error.
                                                                                                                  if (AResultMessage.Length > 0)
                                                                                                                  {
                                                                                                                      MessageBox.Show(AResultMessage, @"ASR650 Antenna Diagnostics", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                                                                                  }

                                                                                                                  // CanClose is set before Close, and only this final
                                                                                                                  // callback does both, after the reading has
                                                                                                                  // finished.
                                                                                                                  ADiagsForm.CanClose = true;
                                                                                                                  ADiagsForm.Close();
                                                                                                              }));
                                                                                                          }
                                                                                                          catch { }
                                                                                                      });

            // Data reaches the diagnostics reader only while its form is shown modally.
            DeviceManager_BLEASR650_DataReceivedEvent += AEvent;
            ADiagsForm.ShowDialog();
            DeviceManager_BLEASR650_DataReceivedEvent -= AEvent;
        }

        void DeviceManager_BLEASR650_ASR650Reader_GetSignalAsync()
        {
            CancellationTokenSource cts = new CancellationTokenSource();

            FSignalASR650 ASignalForm = new FSignalASR650()
            {
                OnCancel = delegate ()
                {
                    cts.Cancel();
                }
            };

            // Like diagnostics, the signal reading keeps the direct connection flagged open until
            // its final callback.
            Settings_BLEASR650_KeepDirectConnectionOpen = true;

            // Along with the send callbacks, StartReadingSignalAsync asks for signal parameters
            // for a given active-antenna mask, then delivers signal updates and a final result
            // message.
            DeviceManager_DataReceivedEventHandler AEvent = SettingsManager_ASR650.StartReadingSignalAsync(cts.Token,
                                                                                                          (byte AByte) =>
                                                                                                          {
                                                                                                              DoThreadSendByte(AByte);
                                                                                                          },
                                                                                                          (byte[] AArray) =>
                                                                                                          {
                                                                                                              DoThreadSendArray(AArray);
                                                                                                          },
                                                                                                          (ushort AActiveAntennas) =>
                                                                                                          {
                                                                                                              // Invoke runs the delegate on the UI thread and
                                                                                                              // waits for it to finish, so AParams has been set by
                                                                                                              // the time it is returned. If the form can't be
                                                                                                              // reached, null is returned instead.
                                                                                                              SettingsManager_ASR650.tReaderSignalParams AParams = null;

                                                                                                              try
                                                                                                              {
                                                                                                                  Invoke(new MethodInvoker(delegate ()
                                                                                                                  {
                                                                                                                      AParams = ASignalForm.GetSignalParams(AActiveAntennas);
                                                                                                                  }));
                                                                                                              }
                                                                                                              catch
                                                                                                              {
                                                                                                                  AParams = null;
                                                                                                              }

                                                                                                              return AParams;
                                                                                                          },
                                                                                                          (SettingsManager_ASR650.tReaderSignal ASignal) =>
                                                                                                          {
                                                                                                              try
                                                                                                              {
                                                                                                                  Invoke(new MethodInvoker(delegate ()
                                                                                                                  {
                                                                                                                      // Each signal sample is drawn on the form through
                                                                                                                      // Invoke, and failures are ignored in the same way
                                                                                                                      // as for diagnostics.
                                                                                                                      ASignalForm.UpdateSignal(ASignal);
                                                                                                                  }));
                                                                                                              }
                                                                                                              catch { }
                                                                                                          },
                                                                                                          (string AResultMessage) =>
                                                                                                          {
                                                                                                              try
                                                                                                              {
                                                                                                                  Invoke(new MethodInvoker(delegate ()
                                                                                                                  {
                                                                                                                      // Same ending as diagnostics: clear the flag, show a
                                                                                                                      // non-empty message as an error, then allow and
                                                                                                                      // perform the close.
                                                                                                                      Settings_BLEASR650_KeepDirectConnectionOpen = false;

                                                                                                                      if (AResultMessage.Length > 0)
                                                                                                                      {
                                                                                                                          MessageBox.Show(AResultMessage, @"ASR650 FDXB Signal Level", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                                                                                      }

                                                                                                                      ASignalForm.CanClose = true;
                                                                                                                      ASignalForm.Close();
                                                                                                                  }));
                                                                                                              }
                                                                                                              catch { }
                                                                                                          });

            // The signal reader gets device data only while its form is shown.
            DeviceManager_BLEASR650_DataReceivedEvent += AEvent;
            ASignalForm.ShowDialog();
            DeviceManager_BLEASR650_DataReceivedEvent -= AEvent;
        }

        void DeviceManager_BLEASR650_ASR650Reader_GetReportAsync()
        {
            // Token source shared between the progress form's cancel handler and the report
            // reader.
            CancellationTokenSource cts = new CancellationTokenSource();

            AProcessForm = new FProcess("ASR650 Status Report")
            {
                Message = "Creating ASR650 Status Report...",
                OnCancel = delegate ()
                {
                    AProcessForm.SetMessage("Cancelling...");

                    cts.Cancel();
                    return false;
                }
            };

            // The report is requested with antenna numbers in decimal display format.
            DeviceManager_DataReceivedEventHandler AEvent = SettingsManager_ASR650.StartReadingStatusReportAsync(cts.Token, tTagClass.tAntennaDisplayFormat.DEC,
                                                                                                        (byte AByte) =>
                                                                                                        {
                                                                                                            DoThreadSendByte(AByte);
                                                                                                        },
                                                                                                        (byte[] AArray) =>
                                                                                                        {
                                                                                                            DoThreadSendArray(AArray);
                                                                                                        },
                                                                                                        (SettingsManager_ASR650.tReaderStatusReport AReport) =>
                                                                                                        {
                                                                                                            // The progress form is closed first, so ShowDialog
                                                                                                            // below returns before the report window is opened.
                                                                                                            Invoke(new MethodInvoker(delegate ()
                                                                                                            {
                                                                                                                AProcessForm?.Close();
                                                                                                            }));

                                                                                                            Invoke(new MethodInvoker(delegate ()
                                                                                                            {
                                                                                                                // A cancelled run shows neither the report nor an
                                                                                                                // error, even if a report object arrives.
                                                                                                                if (!cts.IsCancellationRequested)
                                                                                                                {
                                                                                                                    if (AReport.IsSuccess)
                                                                                                                    {
                                                                                                                        FReportASR650 ReportForm = new FReportASR650();
                                                                                                                        // The save name is built from the serial number, so
                                                                                                                        // serial 12345 gives "ASR650_12345".
                                                                                                                        ReportForm.DefaultFileName = @"ASR650_" + AReport.SerialNumber;
                                                                                                                        ReportForm.HTMLPage = AReport.HTMLPage;

                                                                                                                        ReportForm.ShowDialog();
                                                                                                                    }
                                                                                                                    else
                                                                                                                    {
                                                                                                                        // A failed report shows only its error message.
                                                                                                                        MessageBox.Show(string.Format("{0}", AReport.ErrorMessage), @"ASR650 Status Report Error",
                                                                                                                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                                                                                    }
                                                                                                                }
                                                                                                            }));
                                                                                                        });

            // The report reader receives data only while the progress form is open.
            DeviceManager_BLEASR650_DataReceivedEvent += AEvent;
            AProcessForm.ShowDialog();
            DeviceManager_BLEASR650_DataReceivedEvent -= AEvent;
        }

        void DeviceManager_BLEASR650_ASR650Reader_ProcessForTag(string AString)
        {
            // Turns one Base64 reader message into a tag line for the traffic log. Anything that
            // is not a matching tag frame is dropped without output.
            byte[] FrameArray;

            try
            {
                // Text that is not valid Base64 ends processing at once, without logging anything.
                FrameArray = Convert.FromBase64String(AString);
            }
            catch { return; }

            // Two frame shapes are accepted: 19 bytes with byte 18 equal to 0, or 23 bytes with
            // byte 18 equal to 1 and byte 19 equal to 3. Both need the same fixed values in bytes
            // 1, 2 and 16. Only the 23-byte shape carries the level value read below.
            if (
                ((FrameArray.Length == 19) && (FrameArray[1] == 35) && (FrameArray[2] == 14) && (FrameArray[16] == 2) && (FrameArray[18] == 0)) || 
                ((FrameArray.Length == 23) && (FrameArray[1] == 35) && (FrameArray[2] == 14) && (FrameArray[16] == 2) && (FrameArray[18] == 1) && (FrameArray[19] == 3))
               )
            {
                DateTime a_tmpDateTime = DateTime.Now;
                string s_tmpBaseDateTime = String.Empty;

                // Invariant culture keeps the separators as '/' and ':' under any locale.
                // DateFormat 1 is day-first, 0 is month-first and 2 is year-first. Any other value
                // leaves the date empty, which leaves two spaces in the line.
                switch (AppSettings.DateFormat)
                {
                    case 1:
                        s_tmpBaseDateTime = a_tmpDateTime.ToString(@"dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case 0:
                        s_tmpBaseDateTime = a_tmpDateTime.ToString(@"MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case 2:
                        s_tmpBaseDateTime = a_tmpDateTime.ToString(@"yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                        break;
                }

                // Byte 0 is remapped before printing: 241 becomes 2, 242 becomes 3 and 243 becomes
                // 16, and any other value is printed unchanged.
                byte CurrBaseByte0 = FrameArray[0];

                if (CurrBaseByte0 == 241)
                {
                    CurrBaseByte0 = 2;
                }
                else if (CurrBaseByte0 == 242)
                {
                    CurrBaseByte0 = 3;
                }
                else if (CurrBaseByte0 == 243)
                {
                    CurrBaseByte0 = 16;
                }

                // Padded to three digits, so 2 prints as "002" and 16 as "016".
                String BaseByte0 = CurrBaseByte0.ToString("D3");

                // The reader ID is the high four bits of byte 17, and zero is shown as 16. For
                // example, 0x30 gives 3 ("003"), while 0x05 gives 0 and so "016".
                byte a_tmpReaderID = (byte)(FrameArray[17] >> 4);
                if (a_tmpReaderID == 0)
                {
                    a_tmpReaderID = 16;
                }
                String ReaderID = a_tmpReaderID.ToString("D3");

                // Display format 1 is used unless the logger's TagDisplayFormat setting is valid.
                int a_tmpTagFormat = 1;
                if (Settings_BLELogger.TagDisplayFormat.ParamValid)
                {
                    a_tmpTagFormat = (int)Settings_BLELogger.TagDisplayFormat.ParamValue;
                }
                // The tag ID is taken from the frame by SubArray with start 3 and count 6, then
                // formatted in the chosen display format.
                String s_tmpTagIDString = tTagClass.DoIsoTagIDToStr(tUtils.SubArray<byte>(FrameArray, 3, 6), tTagClass.TagDisplayFormat(a_tmpTagFormat));

                // Temperature comes from bytes 13 and 14; a result of 0 means no temperature is
                // added to the line.
                ushort a_tmpTemperature = tTagClass.DoTemperatureFromISOTag(FrameArray[13], FrameArray[14]);

                // Line layout: "TAG: ", then byte 0, reader ID, date and time, and tag ID,
                // separated by single spaces.
                String s_tmpLogString = "TAG: " + BaseByte0 + " " + ReaderID + " " + s_tmpBaseDateTime + " " + s_tmpTagIDString;

                if ((FrameArray.Length == 23) && (FrameArray[18] == 1) && (FrameArray[19] == 3))
                {
                    // The level is bytes 20 and 21 read high byte first, so 0x01 and 0x2C give 256
                    // + 44 = 300, which is logged as "300 mV".
                    ushort a_tmpADCLevel = FrameArray[20];
                    a_tmpADCLevel <<= 8;
                    a_tmpADCLevel += FrameArray[21];

                    s_tmpLogString = s_tmpLogString + " " + a_tmpADCLevel.ToString() + " mV";
                }

                if (a_tmpTemperature != 0)
                {
                    // The temperature is held in tenths of a degree, so 253 is printed as "25.3
                    // C".
                    s_tmpLogString = s_tmpLogString + " " + (a_tmpTemperature / 10.0).ToString("f1") + " C";
                }

                s_tmpLogString = s_tmpLogString + "\r\n";

                // The finished line, including its CRLF, is UTF-8 encoded and put into the traffic
                // queue one byte at a time.
                byte[] a_tmpTraficLogArray = Encoding.UTF8.GetBytes(s_tmpLogString);
                if (a_tmpTraficLogArray.Length > 0)
                {
                    for (int i = 0; i < a_tmpTraficLogArray.Length; i++)
                    {
                        TrafBox.TrafQueue.Enqueue(a_tmpTraficLogArray[i]);
                    }
                }
            }
        }

        void DeviceManager_BLEASR650_ASR650Reader_CloseDMWithCDCOpen()
        {
            // Only a Yes answer sets the flag and closes the form; No leaves everything unchanged.
            if (MessageBox.Show(@"Exit Device Manager but keep direct connection to ASR650 through BLE Data Logger open?

Keeping the connection open allows other applications to communicate with ASR650 thru connection to BLE Data Logger. However, in this mode BLE Data Logger cannot store tag IDs or status reports it receives from the ASR650. The connection will stay open for 60 minutes or until the system is reset(whichever comes first)", @"Exit Device Manager",
                                                                                            MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                // The flag is set before Close, so whatever runs while the form closes can see the
                // request to keep the connection open.
                Settings_BLEASR650_ExitAndKeepDirectConnectionOpen = true;
                Close();
            }
        }

        private List<TS19> DeviceManager_BLEASR650_GetCompatibleUpdates()
        {
            // Any exception during loading or matching discards the partial list and returns an
            // empty one.
            try
            {
                List<TS19> TS19Array = new List<TS19>();
                // If either the logger settings or the update list is null, the result is an empty
                // list.
                if ((Settings_BLELogger != null) && (DeviceManager_FirmwareAutoUpdates != null))
                {
                    foreach (Velnoria_FirmwareAutoUpdateFile AFile in DeviceManager_FirmwareAutoUpdates.Logger_IS1001_BLE)
                    {
                        TS19 S = new TS19();
                        // A file is kept only if LoadFromFile returns an empty result and its
                        // application code matches the logger's code.
                        if (S.LoadFromFile(AFile.LocalFilePath).Length == 0)
                        {
                            // A logger AppCode of 0 matches nothing, so no file is offered to a
                            // logger that reported no application code.
                            if ((Settings_BLELogger.LoggerInformation.AppCode != 0) && (S.Application.AppCode == Settings_BLELogger.LoggerInformation.AppCode))
                            {
                                TS19Array.Add(S);
                            }
                        }
                    }
                }
                return TS19Array;
            }
            catch
            { }

            return new List<TS19>();
        }

        private bool DeviceManager_BLEASR650_BLELogger_CheckNewerFirmware()
        {
            try
            {
                // The check runs only for a logger with a nonzero AppCode whose firmware version
                // is available. Otherwise it returns false without changing FirmwareUpToDate.
                if ((Settings_BLELogger != null) && (Settings_BLELogger.LoggerInformation.AppCode != 0) && Settings_BLELogger.LoggerInformation.FirmwareVersionAvailable)
                {
                    List<TS19> x = DeviceManager_BLEASR650_GetCompatibleUpdates();
                    // With no compatible files at all, FirmwareUpToDate is left unchanged rather
                    // than being set either way.
                    if (x.Count > 0)
                    {
                        // Keeps only files newer than the logger's JoinedVersion. For example,
                        // with the logger at 11 and files at 10, 12 and 15, the files at 12 and 15
                        // remain.
                        List<TS19> Availablex = (from y in (from z in x
                                                            where z.Application.AppCode == Settings_BLELogger.LoggerInformation.AppCode
                                                            select z)
                                                 where y.Application.JoinedVersion > Settings_BLELogger.LoggerInformation.JoinedVersion
                                                 select y).ToList();

                        if (Availablex.Count > 0)
                        {
                            // Marked out of date as soon as any newer file exists, whether or not
                            // the user goes on to update.
                            Settings_BLELogger.LoggerInformation.FirmwareUpToDate = false;

                            // The highest version is offered; in the example above that is 15. If
                            // several files share that version, FirstOrDefault picks the first in
                            // list order.
                            ulong MaxJoinedVersion = Availablex.Max(c => c.Application.JoinedVersion);

                            TS19 MaxAvailable = Availablex.FirstOrDefault(s => s.Application.JoinedVersion == MaxJoinedVersion);

                            if (MessageBox.Show(@"Newer BLE Data Logger firmware version is available:" + "\r\n   " + MaxAvailable.Application.VersionStr + @"

Do you want to update firmware now?", @"Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                            {
                                // Returns true only when the user accepts and the update has been
                                // started.
                                DeviceManager_BLEASR650_StartReaderUpdate(MaxAvailable);
                                return true;
                            }
                        }
                        else
                        {
                            Settings_BLELogger.LoggerInformation.FirmwareUpToDate = true;
                        }
                    }
                }
            }
            catch { }

            // Declining, finding nothing newer, not meeting the preconditions or hitting any
            // exception all return false.
            return false;
        }

        #endregion
    }
}
