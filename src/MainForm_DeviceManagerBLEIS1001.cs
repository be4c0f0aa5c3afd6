/*
 * Builds and drives the Device Manager UI for the BLE IS1001 device, which is a BLE data logger
 * with an attached IS1001 reader. Each tab page's panel becomes an accordion section filled from
 * settings-layout controls. A title bar with a refresh button sits above them. The sections stay
 * in step with the device through events such as connection state, parameter updates and date/time
 * correctness, which the lambdas in this file subscribe to. State is shared through
 * Settings_BLELogger, Settings_BLEIS1001_IS1001 and the direct-connection flags. Expanding a
 * reader section opens a direct channel to the reader through the logger. Collapsing it, or
 * expanding the logger section, closes that channel. Settings are read while a modal progress form
 * is shown, and received text is forwarded to the reader started by SettingsManager_BLE.
 */
using System.Drawing;
using System.Linq;
using System;
using System.Windows.Forms;
using System.Threading;
using System.Threading.Tasks;

namespace DeviceMan
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Every call adds new subscriptions to the connection and date/time events, and none are
        /// removed here. Exceptions in either half are swallowed, so a failure in the accordion
        /// setup still lets the title bar be built.
        /// </summary>
        private void DeviceManager_BLEIS1001_InitializeGUI(Panel APanel)
        {
            try
            {
                APanel.Controls.Add(DeviceControlAccordion_BLEIS1001);

                // Only Panels placed directly on a tab page are handled. Each one is matched by
                // name to the builder that supplies its settings controls.
                foreach (TabPage ATabPage in tabControlDeviceControlBLEIS1001.TabPages)
                {
                    foreach (Control AControl in ATabPage.Controls)
                    {
                        if (AControl is Panel)
                        {
                            Panel AParentPanel = AControl as Panel;

                            AParentPanel.SuspendLayout();

                            if (AParentPanel.Name.Equals(panelDeviceControlBLEIS1001BLELogger.Name))
                            {
                                AParentPanel.Controls.AddRange(DeviceManager_BLEIS1001_BLELogger_InitializeSettings().Reverse().ToArray());
                            }
                            else if (AParentPanel.Name.Equals(panelDeviceControlBLEIS1001IS1001Reader.Name))
                            {
                                AParentPanel.Controls.AddRange(DeviceManager_BLEIS1001_IS1001Reader_InitializeSettings().Reverse().ToArray());
                            }
                            else if (AParentPanel.Name.Equals(panelDeviceControlBLEIS1001IS1001Antenna.Name))
                            {
                                AParentPanel.Controls.AddRange(DeviceManager_BLEIS1001_IS1001Antenna_InitializeSettings().Reverse().ToArray());
                            }
                            else if (AParentPanel.Name.Equals(panelDeviceControlBLEIS1001IS1001Comm.Name))
                            {
                                AParentPanel.Controls.AddRange(DeviceManager_BLEIS1001_IS1001Comm_InitializeSettings().Reverse().ToArray());
                            }
                            else if (AParentPanel.Name.Equals(panelDeviceControlBLEIS1001IS1001Memory.Name))
                            {
                                AParentPanel.Controls.AddRange(DeviceManager_BLEIS1001_IS1001Memory_InitializeSettings().Reverse().ToArray());
                            }
                            else if (AParentPanel.Name.Equals(panelDeviceControlBLEIS1001IS1001Reports.Name))
                            {
                                AParentPanel.Controls.AddRange(DeviceManager_BLEIS1001_IS1001Reports_InitializeSettings().Reverse().ToArray());
                            }
                            else if (AParentPanel.Name.Equals(panelDeviceControlBLEIS1001IS1001Diags.Name))
                            {
                                AParentPanel.Controls.AddRange(DeviceManager_BLEIS1001_IS1001Diags_InitializeSettings().Reverse().ToArray());
                            }
                            // The panel becomes an accordion section titled with its tab's text.
                            // The header checkbox is stored so that tab changes and a closed
                            // reader channel can collapse every section.
                            CheckBox ANewCheckBox = DeviceManager_AddDeviceAccordionPanel(DeviceControlAccordion_BLEIS1001, AParentPanel, ATabPage.Text);
                            DeviceControlAccordionControls_BLEIS1001.Add(ANewCheckBox);

                            // The panel name in Tag is how the checked-changed logic tells which
                            // section was toggled.
                            ANewCheckBox.Tag = AParentPanel.Name;
                            ANewCheckBox.CheckedChanged += DeviceManager_AccordionCheckBoxCheckedChanged;

                            AParentPanel.ResumeLayout();

                            // On every connection change the section is collapsed. Users can
                            // toggle it only while connected, and its header is greyed while
                            // disconnected.
                            DeviceManager_BLEIS1001_ConnectionEvent += (bool IsConnected) =>
                            {
                                ANewCheckBox.Checked = false;
                                ANewCheckBox.AutoCheck = IsConnected;
                                ANewCheckBox.ForeColor = IsConnected ?
                                    System.Drawing.Color.White : System.Drawing.Color.FromArgb(255, 166, 166, 166);
                            };

                            if (AParentPanel.Name.Equals(panelDeviceControlBLEIS1001BLELogger.Name))
                            {
                                // The logger header turns red when its date/time is reported
                                // wrong. Here IsConnected is the form's own member, not an event
                                // parameter.
                                DeviceManager_BLEIS1001_BLE_DateTimeCorrectEvent += (bool IsCorrect) =>
                                {
                                    ANewCheckBox.ForeColor = IsConnected ?
                                        (IsCorrect ?
                                        System.Drawing.Color.White : System.Drawing.Color.Red) :
                                        System.Drawing.Color.FromArgb(255, 166, 166, 166);
                                };
                                // Fired once to set the initial colour. It also runs every handler
                                // already on this event, including the date/time button handler
                                // that the logger builder subscribed earlier in this loop.
                                DeviceManager_BLEIS1001_BLE_DateTimeCorrectEvent?.Invoke(true);
                            }

                            if (AParentPanel.Name.Equals(panelDeviceControlBLEIS1001IS1001Reader.Name))
                            {
                                // Same colouring for the IS1001 reader header, driven by the
                                // reader's own date/time event.
                                DeviceManager_BLEIS1001_IS1001_DateTimeCorrectEvent += (bool IsCorrect) =>
                                {
                                    ANewCheckBox.ForeColor = IsConnected ?
                                        (IsCorrect ?
                                        System.Drawing.Color.White : System.Drawing.Color.Red) :
                                        System.Drawing.Color.FromArgb(255, 166, 166, 166);
                                };
                                DeviceManager_BLEIS1001_IS1001_DateTimeCorrectEvent?.Invoke(true);
                            }
                        }
                    }

                }

            }
            catch { }

            // Builds the title bar; its failures are swallowed separately from the accordion
            // setup.
            try
            {
                Panel ATopPanel = new Panel();
                ATopPanel.Dock = DockStyle.Top;
                ATopPanel.Padding = new Padding(5, 2, 5, 0);
                ATopPanel.Size = new Size(100, 32);
                ATopPanel.TabIndex = 0;
                APanel.Controls.Add(ATopPanel);

                Panel ABackingTopPanel = new Panel();
                ABackingTopPanel.Dock = DockStyle.Fill;
                ABackingTopPanel.BackColor = VelnoriaColorTable.Pantone533C();
                ABackingTopPanel.Padding = new Padding(10, 0, 18, 0);
                ABackingTopPanel.TabIndex = 0;
                ATopPanel.Controls.Add(ABackingTopPanel);

                VelnoriaLabel_DeviceType ATitleLabel = new VelnoriaLabel_DeviceType();
                // The display name is looked up by casting the reader type enum to an index into
                // ReaderTypeStr.
                ATitleLabel.Text = tReader.ReaderTypeStr[(int)tReader.ReaderType.BLEIS1001];
                ATitleLabel.BackColor = Color.Transparent;
                ATitleLabel.Dock = DockStyle.Fill;
                ATitleLabel.TabIndex = 0;
                ABackingTopPanel.Controls.Add(ATitleLabel);

                Button RefreshButton = new Button();
                RefreshButton.BackColor = Color.Transparent;
                RefreshButton.ForeColor = Color.Transparent;
                // The hover and pressed colours match the backing panel, so the flat button shows
                // no highlight.
                RefreshButton.FlatAppearance.MouseDownBackColor = VelnoriaColorTable.Pantone533C();
                RefreshButton.FlatAppearance.MouseOverBackColor = VelnoriaColorTable.Pantone533C();
                RefreshButton.Dock = DockStyle.Right;
                RefreshButton.FlatAppearance.BorderSize = 0;
                RefreshButton.FlatStyle = FlatStyle.Flat;
                RefreshButton.Image = DeviceMan.Properties.Resources.Refresh;
                RefreshButton.Location = new Point(276, 0);
                RefreshButton.Size = new Size(32, 32);
                RefreshButton.TabIndex = 1;
                RefreshButton.UseVisualStyleBackColor = true;
                // Refresh discards cached settings and rereads from whichever side is currently
                // reachable.
                RefreshButton.Click += (object sender, EventArgs e) =>
                {
                    DeviceManager_BLEIS1001_RefreshSettings();
                };
                ABackingTopPanel.Controls.Add(RefreshButton);

                // While disconnected, the title is shown disabled and the refresh button is
                // hidden.
                DeviceManager_BLEIS1001_ConnectionEvent += (bool IsConnected) =>
                {
                    ATitleLabel.Enabled = IsConnected;
                    RefreshButton.Visible = IsConnected;
                };
            }
            catch { }
        }

        /// <summary>
        /// Works out which section was toggled from the panel name in the sender's Tag. Senders
        /// that are not checkboxes, or that have no string Tag, are ignored. All exceptions are
        /// swallowed.
        /// </summary>
        private void DeviceManager_BLEIS1001_AccordionCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (sender is CheckBox)
                {
                    CheckBox SenderCheckBox = sender as CheckBox;
                    if ((SenderCheckBox != null) && (SenderCheckBox.Tag is string))
                    {
                        string SenderPanelName = SenderCheckBox.Tag as string;
                        if (SenderPanelName != null)
                        {
                            if (SenderPanelName.Equals(panelDeviceControlBLEIS1001BLELogger.Name))
                            {
                                if (SenderCheckBox.Checked)
                                {
                                    // Expanding the logger section first closes any open reader
                                    // channel.
                                    if (Settings_BLEIS1001_DirectConnectionOpened)
                                    {
                                        DeviceManager_BLEIS1001_BLELogger_CloseDirectConnection(true);
                                    }
                                    // A read starts only if the cached settings are neither all
                                    // valid nor already checked, so re-expanding after a finished
                                    // read does not read again.
                                    if (!Settings_BLELogger.AllValid && !Settings_BLELogger.SettingsChecked)
                                    {
                                        DeviceManager_BLEIS1001_BLELogger_GetSettingsAsync();
                                    }
                                }
                            }
                            else if (SenderPanelName.Equals(panelDeviceControlBLEIS1001IS1001Reader.Name) ||
                                SenderPanelName.Equals(panelDeviceControlBLEIS1001IS1001Antenna.Name) ||
                                SenderPanelName.Equals(panelDeviceControlBLEIS1001IS1001Comm.Name) ||
                                SenderPanelName.Equals(panelDeviceControlBLEIS1001IS1001Memory.Name) ||
                                SenderPanelName.Equals(panelDeviceControlBLEIS1001IS1001Reports.Name) ||
                                SenderPanelName.Equals(panelDeviceControlBLEIS1001IS1001Diags.Name))
                            {
                                if (SenderCheckBox.Checked)
                                {
                                    // Any of the six reader sections opens the channel when it is
                                    // closed, so expanding several sections opens it only once.
                                    if (!Settings_BLEIS1001_DirectConnectionOpened)
                                    {
                                        DeviceManager_BLEIS1001_BLELogger_OpenDirectConnection(false);

                                        // After antenna tuning the reader settings are replaced
                                        // with an empty object, so the check below forces a fresh
                                        // read.
                                        if (Settings_BLEIS1001_AntennaTuningInitiated)
                                        {
                                            Settings_BLEIS1001_AntennaTuningInitiated = false;
                                            Settings_BLEIS1001_IS1001 = new SettingsManager_IS1001.tSettings();
                                        }
                                    }
                                    if (!Settings_BLEIS1001_IS1001.AllValid && !Settings_BLEIS1001_IS1001.SettingsChecked)
                                    {
                                        DeviceManager_BLEIS1001_IS1001Reader_GetSettingsAsync();
                                    }
                                }
                                else
                                {
                                    // Collapsing any reader section closes the channel, even if
                                    // other reader sections are still expanded.
                                    if (Settings_BLEIS1001_DirectConnectionOpened)
                                    {
                                        DeviceManager_BLEIS1001_BLELogger_CloseDirectConnection(true);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch { }
        }

        private void DeviceManager_BLEIS1001_SystemTimerTick()
        {
            // Forwards the system timer tick to this device's subscribers.
            DeviceManager_BLEIS1001_SystemTimerEvent?.Invoke();
        }

        /// <summary>
        /// Order matters here. The channel is closed and low-level protocol handling is enabled
        /// before the connected event collapses the sections. Both settings objects are then reset
        /// and shown without warnings, and only then are the logger settings read. That read shows
        /// a modal form, so this call returns only after it closes.
        /// </summary>
        private void DeviceManager_BLEIS1001_DoUponConnection()
        {
            DeviceManager_BLEIS1001_BLELogger_CloseDirectConnection(false);

            F_EnableVelnoriaLowLevelProtocol = true;

            DeviceManager_BLEIS1001_ConnectionEvent?.Invoke(true);

            Settings_BLELogger = new SettingsManager_BLE.tSettings(tReader.ReaderType.BLEIS1001);
            DeviceManager_BLEIS1001_BLE_UpdateParamsEvent?.Invoke(false);

            Settings_BLEIS1001_IS1001 = new SettingsManager_IS1001.tSettings();
            DeviceManager_BLEIS1001_IS1001_UpdateParamsEvent?.Invoke(false);

            DeviceManager_BLEIS1001_BLELogger_GetSettingsAsync();
        }

        /// <summary>
        /// Mirrors the connection path but reads nothing; the UI is left showing empty settings.
        /// </summary>
        private void DeviceManager_BLEIS1001_DoUponDisconnection()
        {
            DeviceManager_BLEIS1001_BLELogger_CloseDirectConnection(true);
            
            F_EnableVelnoriaLowLevelProtocol = false;

            DeviceManager_BLEIS1001_ConnectionEvent?.Invoke(false);

            Settings_BLELogger = new SettingsManager_BLE.tSettings(tReader.ReaderType.BLEIS1001);
            DeviceManager_BLEIS1001_BLE_UpdateParamsEvent?.Invoke(false);

            Settings_BLEIS1001_IS1001 = new SettingsManager_IS1001.tSettings();
            DeviceManager_BLEIS1001_IS1001_UpdateParamsEvent?.Invoke(false);
        }

        /// <summary>
        /// Entering the tab collapses every section.
        /// </summary>
        private void DeviceManager_BLEIS1001_DoUponEnteringDMTab()
        {
            foreach (CheckBox ACheckBox in DeviceControlAccordionControls_BLEIS1001)
            {
                if (ACheckBox != null)
                {
                    ACheckBox.Checked = false;
                }
            }
        }

        private void DeviceManager_BLEIS1001_DoUponLeavingDMTab()
        {
            // Leaving the tab also closes the reader channel before collapsing the sections.
            DeviceManager_BLEIS1001_BLELogger_CloseDirectConnection(false);

            foreach (CheckBox ACheckBox in DeviceControlAccordionControls_BLEIS1001)
            {
                if (ACheckBox != null)
                {
                    ACheckBox.Checked = false;
                }
            }
        }

        /// <summary>
        /// Watches received text only while the reader channel is open; every string is still
        /// forwarded to subscribers at the end.
        /// </summary>
        private void DeviceManager_BLEIS1001_ProcessReceived(string AString)
        {
            if (Settings_BLEIS1001_DirectConnectionOpened)
            {
                // A tuning result marks tuning as finished and rereads the reader settings.
                if (AString.Contains(" Antenna Tuned: TPh = "))
                {
                    Settings_BLEIS1001_AntennaTuningInitiated = false;

                    // The 100 ms pause runs on a worker thread so the UI thread is not blocked.
                    // Invoke then moves the read back to the UI thread because it shows a form.
                    Task.Factory.StartNew(() =>
                    {
                        Thread.Sleep(100);
                        this.Invoke(new MethodInvoker(() =>
                        {
                            DeviceManager_BLEIS1001_IS1001Reader_GetSettingsAsync();
                        }));

                    });
                }
                if (AString.Contains("Direct Communication Channel To Reader Closed"))
                {
                    // With keep-open set, a channel closed by the device is reopened instead of
                    // collapsing the sections.
                    if (Settings_BLEIS1001_KeepDirectConnectionOpen)
                    { 
                        DeviceManager_BLEIS1001_BLELogger_OpenDirectConnection(false);
                    }
                    else
                    {
                        foreach (var ACheckBox in DeviceControlAccordionControls_BLEIS1001)
                        {
                            if (ACheckBox != null)
                            {
                                ACheckBox.Checked = false;
                            }
                        }
                        // Cleared after the headers are unchecked.
                        Settings_BLEIS1001_DirectConnectionOpened = false;
                    }
                }
            }

            DeviceManager_BLEIS1001_DataReceivedEvent?.Invoke(AString);
        }

        private void DeviceManager_BLEIS1001_ProcessByteReceived(Byte AByte)
        {
            DeviceManager_BLEIS1001_ByteReceivedEvent?.Invoke(AByte);
        }

        private void DeviceManager_BLEIS1001_ProcessLowLevelReceived(Byte[] ABuffer)
        {
            DeviceManager_BLEIS1001_LowLevelDataReceivedEvent?.Invoke(ABuffer);
        }

        /// <summary>
        /// Replaces both settings objects with empty ones. It then reads the reader settings if the
        /// channel is open and the logger settings otherwise.
        /// </summary>
        private void DeviceManager_BLEIS1001_RefreshSettings()
        {
            Settings_BLELogger = new SettingsManager_BLE.tSettings(tReader.ReaderType.BLEIS1001);
            Settings_BLEIS1001_IS1001 = new SettingsManager_IS1001.tSettings();

            if (Settings_BLEIS1001_DirectConnectionOpened)
            {
                DeviceManager_BLEIS1001_IS1001Reader_GetSettingsAsync();
            }
            else
            {
                DeviceManager_BLEIS1001_BLELogger_GetSettingsAsync();
            }
        }

        /// <summary>
        /// Builds the logger section's controls. LocationIndex++ gives them consecutive positions
        /// from 0 to 6 in the order created. Each parameter's callback sends the command string
        /// that its setting builds for the chosen value.
        /// </summary>
        private Control[] DeviceManager_BLEIS1001_BLELogger_InitializeSettings()
        {
            int LocationIndex = 0;

            // Starts with empty text; the date/time event handler below sets the button's wording
            // and colour.
            SettingsManager_Layouts.SingleButtonCommand SetDateTimeCommand = new SettingsManager_Layouts.SingleButtonCommand(LocationIndex++, "",
                () =>
                {
                    DeviceManager_BLEIS1001_BLELogger_SetDateTimeAsync(tMessageType.MTShort);
                }
            );
            SettingsManager_Layouts.ComboBoxParameter TagDisplayFormatParam = new SettingsManager_Layouts.ComboBoxParameter(LocationIndex++,
                Settings_BLELogger.TagDisplayFormat,
                (SettingsManager_ChoiceParam SettingsParam, int SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );

            SettingsManager_Layouts.ComboBoxParameter TagOutputFormatParam = new SettingsManager_Layouts.ComboBoxParameter(LocationIndex++,
                Settings_BLELogger.TagOutputFormat,
                (SettingsManager_ChoiceParam SettingsParam, int SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );
            SettingsManager_Layouts.ToggleSwitchParameter TagsToLocalPortParam = new SettingsManager_Layouts.ToggleSwitchParameter(LocationIndex++,
                Settings_BLELogger.TagsToLocalPort,
                (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );
            SettingsManager_Layouts.ToggleSwitchParameter StoreVTTToMemoryParam = new SettingsManager_Layouts.ToggleSwitchParameter(LocationIndex++,
                Settings_BLELogger.StoreVTTToMemory,
                (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );
            SettingsManager_Layouts.ComboBoxParameter AttachedReaderParam = new SettingsManager_Layouts.ComboBoxParameter(LocationIndex++,
                Settings_BLELogger.AttachedReader,
                (SettingsManager_ChoiceParam SettingsParam, int SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );

            // Passes null, so the update dialog has no suggested file and falls back to the first
            // compatible one.
            SettingsManager_Layouts.SingleButtonParameter DirectFirmwareUpdateParameter = new SettingsManager_Layouts.SingleButtonParameter(LocationIndex++, "Firmware Update:", "Update",
                (string AButtonText) =>
                {
                    DeviceManager_BLEIS1001_StartReaderUpdate(null);
                }
            );

            // Reads Settings_BLELogger when the event fires, so replacing that object and then
            // firing the event refreshes every control. The date/time command is not refreshed
            // here.
            DeviceManager_BLEIS1001_BLE_UpdateParamsEvent += (bool F_ShowWarnings) =>
            {
                TagDisplayFormatParam.UpdateValue(Settings_BLELogger.TagDisplayFormat, F_ShowWarnings);
                TagOutputFormatParam.UpdateValue(Settings_BLELogger.TagOutputFormat, F_ShowWarnings);
                TagsToLocalPortParam.UpdateValue(Settings_BLELogger.TagsToLocalPort, F_ShowWarnings);
                StoreVTTToMemoryParam.UpdateValue(Settings_BLELogger.StoreVTTToMemory, F_ShowWarnings);
                AttachedReaderParam.UpdateValue(Settings_BLELogger.AttachedReader, F_ShowWarnings);
            };
            // Black-free wording: a match shows the normal set-time prompt, and a mismatch shows a
            // red warning text.
            DeviceManager_BLEIS1001_BLE_DateTimeCorrectEvent += (bool IsCorrect) =>
            {
                if (IsCorrect)
                {
                    SetDateTimeCommand.SetButtonText("Set BLE Data Logger Date/Time from Computer Clock", VelnoriaColorTable.Pantone315C());
                }
                else
                {
                    SetDateTimeCommand.SetButtonText("BLE Data Logger Date/Time Does Not Match Computer Clock", System.Drawing.Color.Red);
                }
            };

            // The array order is the display order of the controls before the caller reverses it.
            return new Control[]
            {
                SetDateTimeCommand,
                TagDisplayFormatParam, TagOutputFormatParam, TagsToLocalPortParam, StoreVTTToMemoryParam,
                AttachedReaderParam, DirectFirmwareUpdateParameter,
            }.ToArray();
        }

        /// <summary>
        /// Starts a settings read with send, activity and success callbacks, then blocks on a modal
        /// progress form. Received text and low-level data reach the reader only while that form is
        /// open. Cancelling triggers the token.
        /// </summary>
        private void DeviceManager_BLEIS1001_BLELogger_GetSettingsAsync()
        {
            System.Threading.CancellationTokenSource cts = new System.Threading.CancellationTokenSource();
            // AProcessForm is a shared field, so a local copy keeps track of this call's own form
            // for cleanup.
            var AReadProcessForm = AProcessForm = new FProcess("BLE Data Logger Settings");
            AProcessForm.Message = "Reading present BLE Data Logger settings...";
            AProcessForm.OnCancel = () =>
            {
                AProcessForm.SetMessage("Cancelling...");
                cts.Cancel();
                return false;
            };

            MainForm.tCombinedDataReceivedEvent MyCombinedDataReceivedEvents =
                SettingsManager_BLE.StartReadingSettingsAsync(cts.Token, tReader.ReaderType.BLEIS1001,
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
                    // The callbacks are marshalled to the UI thread with Invoke before touching
                    // the form or the settings.
                    this.Invoke(new System.Windows.Forms.MethodInvoker(() =>
                    {
                        AProcessForm?.AnimationVisible(IsActive);
                    }));
                },
                (SettingsManager_BLE.tSettings ASettings) =>   //Success
                {
                    this.Invoke(new System.Windows.Forms.MethodInvoker(() =>
                    {
                        AProcessForm?.Close();
                    }));

                    this.Invoke(new System.Windows.Forms.MethodInvoker(() =>
                    {
                        Settings_BLELogger = ASettings;
                        DeviceManager_BLEIS1001_BLE_UpdateParamsEvent?.Invoke(true);

                        // A nonzero attached-reader value means the logger reports a different
                        // reader. That conflict is shown instead of the validity error, so only
                        // one message appears.
                        if (ASettings.AttachedReader.ParamDetected && (ASettings.AttachedReader.ParamValue != 0))
                        {
                            MessageBox.Show(
                                "Reader type conflict detected:\r\n\r\n" +
                                "  Selected device: " + tReader.ReaderTypeStr[(int)tReader.ReaderType.BLEIS1001] + "\r\n" +
                                "  Connected BLE Data Logger: " + ASettings.AttachedReader.ParamValueStr,
                                "BLE Data Logger Settings",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                        }
                        else if (!ASettings.AllValid)
                        {
                            MessageBox.Show(
                                ASettings.ErrorMessage + "\r\n\r\nDisplayed settings may be inaccurate.",
                                "BLE Data Logger Settings",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                        }

                        // The date check is skipped during live diagnostics, when the
                        // newer-firmware check returns true, and when no date was reported
                        // (MinValue).
                        if (!F_LiveDiagsActive && !DeviceManager_BLEIS1001_BLELogger_CheckNewerFirmware() &&
                            (ASettings.LoggerInformation.PresentDateTime != DateTime.MinValue))
                        {
                            // One minute of drift is tolerated either way. For example, with the
                            // PC at 10:00:00, a logger time of 10:00:50 counts as correct and
                            // 10:01:30 as wrong.
                            if (DateTime.Now.AddMinutes(1) < ASettings.LoggerInformation.PresentDateTime ||
                                DateTime.Now > ASettings.LoggerInformation.PresentDateTime.AddMinutes(1))
                            {
                                DeviceManager_BLEIS1001_BLE_DateTimeCorrectEvent?.Invoke(false);

                                // An automatic correction happens only when the app setting asks
                                // for sync on connection.
                                if (AppSettings.SyncReaderDateTimeUponConnection)
                                {
                                    DeviceManager_BLEIS1001_BLELogger_SetDateTimeAsync(tMessageType.MTLong);
                                }
                            }
                            else
                            {
                                DeviceManager_BLEIS1001_BLE_DateTimeCorrectEvent?.Invoke(true);
                            }
                        }
                    }));
                }
            );

            // The reader's handlers are attached only while the progress form is open and are
            // removed as soon as it closes.
            DeviceManager_BLEIS1001_DataReceivedEvent += MyCombinedDataReceivedEvents.DataReceivedEvent;
            DeviceManager_BLEIS1001_LowLevelDataReceivedEvent += MyCombinedDataReceivedEvents.LowLevelDataReceivedEvent;
            AProcessForm.ShowDialog();
            DeviceManager_BLEIS1001_DataReceivedEvent -= MyCombinedDataReceivedEvents.DataReceivedEvent;
            DeviceManager_BLEIS1001_LowLevelDataReceivedEvent -= MyCombinedDataReceivedEvents.LowLevelDataReceivedEvent;
            // The field is cleared only if it still holds this call's form, since another
            // operation may have replaced it. The local form is disposed in either case.
            if (AProcessForm == AReadProcessForm)
            {
                AProcessForm = null;
            }
            AReadProcessForm.Dispose();
        }
    }
}
