/*
 * The USB Data Logger's part of the per-reader dispatch in MainForm.DeviceManager.cs. The logger
 * has its own settings section and passes the other sections through to the attached IS1001
 * reader over a direct channel, as the BLE Data Loggers do: opening an IS1001 section opens the
 * channel, opening the logger section or collapsing a reader section closes it again. While the
 * channel is open the logger stores no tags, which the red bar says. The IS1001 memory, reports and
 * diagnostics sections and the reader's settings read are in
 * MainForm.USBLoggerIS1001.IS1001Reader.cs, the firmware updates in
 * MainForm.USBLoggerIS1001.Firmware.USBEvents.cs.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DeviceMan
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Builds the USB Data Logger view: one accordion section per tab panel, then a title bar
        /// with a refresh button. The IS1001 antenna and communication sections have no builder
        /// for the attached reader, so they are added empty.
        /// </summary>
        private void DeviceManager_USBLoggerIS1001_InitializeGUI(Panel APanel)
        {
            // Building is split into two try blocks, so an exception while building the sections
            // is swallowed and does not stop the title bar below from being built.
            try
            {
                // The accordion goes into the host panel first; the section panels are then
                // attached to it one by one, in tab-page order.
                APanel.Controls.Add(DeviceControlAccordion_USBLoggerIS1001);

                // Every panel on every tab page becomes one accordion section, whether or not a
                // settings builder matches its name.
                foreach (TabPage ATabPage in tabControlDeviceControlUSBLoggerIS1001.TabPages)
                {
                    foreach (Control AControl in ATabPage.Controls)
                    {
                        if (AControl is Panel)
                        {
                            Panel AParentPanel = AControl as Panel;

                            AParentPanel.SuspendLayout();

                            // Sections are matched by comparing panel names, not control
                            // references, and the same names are stored in each header's Tag for
                            // the checked-changed handlers.
                            if (AParentPanel.Name.Equals(panelDeviceControlUSBLoggerIS1001USBLogger.Name))
                            {
                                // The built array is reversed, so the last row created is added to
                                // the panel first.
                                AParentPanel.Controls.AddRange(DeviceManager_USBLoggerIS1001_USBLogger_InitializeSettings().Reverse().ToArray());
                            }
                            else if (AParentPanel.Name.Equals(panelDeviceControlUSBLoggerIS1001IS1001Reader.Name))
                            {
                                AParentPanel.Controls.AddRange(DeviceManager_USBLoggerIS1001_IS1001Reader_InitializeSettings().Reverse().ToArray());
                            }
                            else if (AParentPanel.Name.Equals(panelDeviceControlUSBLoggerIS1001IS1001Memory.Name))
                            {
                                AParentPanel.Controls.AddRange(DeviceManager_USBLoggerIS1001_IS1001Memory_InitializeSettings().Reverse().ToArray());
                            }
                            else if (AParentPanel.Name.Equals(panelDeviceControlUSBLoggerIS1001IS1001Reports.Name))
                            {
                                AParentPanel.Controls.AddRange(DeviceManager_USBLoggerIS1001_IS1001Reports_InitializeSettings().Reverse().ToArray());
                            }
                            else if (AParentPanel.Name.Equals(panelDeviceControlUSBLoggerIS1001IS1001Diags.Name))
                            {
                                AParentPanel.Controls.AddRange(DeviceManager_USBLoggerIS1001_IS1001Diags_InitializeSettings().Reverse().ToArray());
                            }
                            // The returned check box is the section header; expanding or
                            // collapsing the section is done by checking or unchecking it.
                            CheckBox ANewCheckBox = DeviceManager_AddDeviceAccordionPanel(DeviceControlAccordion_USBLoggerIS1001, AParentPanel, ATabPage.Text);
                            // This list is what the tab handlers and the "channel closed" handling
                            // walk to collapse every section.
                            DeviceControlAccordionControls_USBLoggerIS1001.Add(ANewCheckBox);

                            // The panel name kept in Tag is what
                            // DeviceManager_USBLoggerIS1001_AccordionCheckBoxCheckedChanged reads
                            // to decide which section was toggled.
                            ANewCheckBox.Tag = AParentPanel.Name;
                            ANewCheckBox.CheckedChanged += DeviceManager_AccordionCheckBoxCheckedChanged;

                            AParentPanel.ResumeLayout();

                            // Each section subscribes its own handler, so a connect or disconnect
                            // collapses every section and greys the headers out together.
                            DeviceManager_USBLoggerIS1001_ConnectionEvent += (bool IsConnected) =>
                            {
                                // Collapsing comes first, so no section stays open across a
                                // connection change.
                                ANewCheckBox.Checked = false;
                                // With AutoCheck off a click does not toggle the header, so
                                // sections cannot be expanded while the device is disconnected.
                                ANewCheckBox.AutoCheck = IsConnected;
                                ANewCheckBox.ForeColor = IsConnected ?
                                    System.Drawing.Color.White : System.Drawing.Color.FromArgb(255, 166, 166, 166);
                            };

                            // Only the attached reader reports a clock, so only its section turns
                            // red when that clock is wrong.
                            if (AParentPanel.Name.Equals(panelDeviceControlUSBLoggerIS1001IS1001Reader.Name))
                            {
                                // Besides this colour handler, the event also reaches the
                                // date/time button handler added by the reader builder; a wrong
                                // clock turns both red, but the header only while the form is
                                // connected.
                                DeviceManager_USBLoggerIS1001_IS1001_DateTimeCorrectEvent += (bool IsCorrect) =>
                                {
                                    ANewCheckBox.ForeColor = IsConnected ?
                                        (IsCorrect ?
                                        System.Drawing.Color.White : System.Drawing.Color.Red) :
                                        System.Drawing.Color.FromArgb(255, 166, 166, 166);
                                };
                                // Raised once with true so the header and the date/time button
                                // start in their normal colours and text before any clock check
                                // has run.
                                DeviceManager_USBLoggerIS1001_IS1001_DateTimeCorrectEvent?.Invoke(true);
                            }
                        }
                    }
                }
            }
            catch { }

            try
            {
                // A 32-pixel top-docked strip that holds the coloured backing panel, the
                // device-type title and the refresh button.
                Panel ATopPanel = new Panel();
                ATopPanel.Dock = DockStyle.Top;
                ATopPanel.Padding = new Padding(5, 2, 5, 0);
                ATopPanel.Size = new Size(100, 32);
                ATopPanel.TabIndex = 0;
                APanel.Controls.Add(ATopPanel);

                Panel ABackingTopPanel = new Panel();
                ABackingTopPanel.Dock = DockStyle.Fill;
                ABackingTopPanel.BackColor = VelnoriaColorTable.Pantone533C(255);
                ABackingTopPanel.Padding = new Padding(10, 0, 18, 0);
                ABackingTopPanel.TabIndex = 0;
                ATopPanel.Controls.Add(ABackingTopPanel);

                VelnoriaLabel_DeviceType ATitleLabel = new VelnoriaLabel_DeviceType();
                // The title is the display name of the USB Data Logger reader type, looked up by
                // the enum value as an index.
                ATitleLabel.Text = tReader.ReaderTypeStr[(int)tReader.ReaderType.USBLoggerIS1001];
                ATitleLabel.BackColor = Color.Transparent;
                ATitleLabel.Dock = DockStyle.Fill;
                ATitleLabel.TabIndex = 0;
                ABackingTopPanel.Controls.Add(ATitleLabel);

                // A flat, borderless button whose hover and pressed colours equal the backing
                // colour, so only the refresh image shows and it never highlights.
                Button RefreshButton = new Button();
                RefreshButton.BackColor = Color.Transparent;
                RefreshButton.ForeColor = Color.Transparent;
                RefreshButton.FlatAppearance.MouseDownBackColor = VelnoriaColorTable.Pantone533C(255);
                RefreshButton.FlatAppearance.MouseOverBackColor = VelnoriaColorTable.Pantone533C(255);
                RefreshButton.Dock = DockStyle.Right;
                RefreshButton.FlatAppearance.BorderSize = 0;
                RefreshButton.FlatStyle = FlatStyle.Flat;
                RefreshButton.Image = DeviceMan.Properties.Resources.Refresh;
                RefreshButton.Location = new Point(276, 0);
                RefreshButton.Size = new Size(32, 32);
                RefreshButton.TabIndex = 1;
                RefreshButton.UseVisualStyleBackColor = true;
                // Refresh discards both cached settings and reads again, from the reader or the
                // logger depending on whether the direct channel is open.
                RefreshButton.Click += (object sender, EventArgs e) =>
                {
                    DeviceManager_USBLoggerIS1001_RefreshSettings();
                };
                ABackingTopPanel.Controls.Add(RefreshButton);

                // While disconnected the title is disabled and the refresh button hidden, so no
                // read can be started without a device.
                DeviceManager_USBLoggerIS1001_ConnectionEvent += (bool IsConnected) =>
                {
                    ATitleLabel.Enabled = IsConnected;
                    RefreshButton.Visible = IsConnected;
                };
            }
            catch { }
        }

        /// <summary>
        /// Opening the logger section closes any direct channel to the reader. Opening a reader
        /// section opens that channel, and collapsing one closes it again. Settings are fetched
        /// only when not yet valid and not already checked.
        /// </summary>
        private void DeviceManager_USBLoggerIS1001_AccordionCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            // Exceptions raised while opening or closing the channel or starting a read are
            // swallowed here.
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
                            // Collapsing the logger section does nothing; only expanding it closes
                            // the channel and may start a read.
                            if (SenderPanelName.Equals(panelDeviceControlUSBLoggerIS1001USBLogger.Name))
                            {
                                if (SenderCheckBox.Checked)
                                {
                                    if (Settings_USBLoggerIS1001_DirectConnectionOpened)
                                    {
                                        // Closing waits about 250 ms so the logger is back in its
                                        // own mode before its settings read is sent.
                                        DeviceManager_USBLoggerIS1001_USBLogger_CloseDirectConnection(true);
                                    }
                                    // A read starts only if the cache is incomplete and has not
                                    // yet been checked, so re-expanding a section does not read
                                    // again.
                                    if (!Settings_USBLoggerIS1001_Logger.AllValid && !Settings_USBLoggerIS1001_Logger.SettingsChecked)
                                    {
                                        DeviceManager_USBLoggerIS1001_USBLogger_GetSettingsAsync();
                                    }
                                }
                            }
                            else if (SenderPanelName.Equals(panelDeviceControlUSBLoggerIS1001IS1001Reader.Name) ||
                                SenderPanelName.Equals(panelDeviceControlUSBLoggerIS1001IS1001Antenna.Name) ||
                                SenderPanelName.Equals(panelDeviceControlUSBLoggerIS1001IS1001Comm.Name) ||
                                SenderPanelName.Equals(panelDeviceControlUSBLoggerIS1001IS1001Memory.Name) ||
                                SenderPanelName.Equals(panelDeviceControlUSBLoggerIS1001IS1001Reports.Name) ||
                                SenderPanelName.Equals(panelDeviceControlUSBLoggerIS1001IS1001Diags.Name))
                            {
                                // All six reader sections share this handling, including the
                                // antenna and communication sections that have no rows.
                                if (SenderCheckBox.Checked)
                                {
                                    if (!Settings_USBLoggerIS1001_DirectConnectionOpened)
                                    {
                                        // The channel is opened without the 250 ms wait; the
                                        // reader read below follows the cdc command at once.
                                        DeviceManager_USBLoggerIS1001_USBLogger_OpenDirectConnection(false);

                                        // After antenna tuning the cached reader settings are
                                        // stale, so they are replaced with empty ones and read
                                        // again below.
                                        if (Settings_USBLoggerIS1001_AntennaTuningInitiated)
                                        {
                                            Settings_USBLoggerIS1001_AntennaTuningInitiated = false;
                                            Settings_USBLoggerIS1001_IS1001 = new SettingsManager_IS1001.tSettings();
                                        }
                                    }
                                    // This test runs whether or not the channel was just opened,
                                    // so switching between reader sections does not re-read
                                    // settings that are already held.
                                    if (!Settings_USBLoggerIS1001_IS1001.AllValid && !Settings_USBLoggerIS1001_IS1001.SettingsChecked)
                                    {
                                        DeviceManager_USBLoggerIS1001_IS1001Reader_GetSettingsAsync();
                                    }
                                }
                                else
                                {
                                    // Collapsing any reader section closes the channel, even if
                                    // another reader section is still expanded.
                                    if (Settings_USBLoggerIS1001_DirectConnectionOpened)
                                    {
                                        DeviceManager_USBLoggerIS1001_USBLogger_CloseDirectConnection(true);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Passes the shared system timer tick on to whatever subscribed for this device.
        /// </summary>
        private void DeviceManager_USBLoggerIS1001_SystemTimerTick()
        {
            // Nothing happens when no handler is subscribed.
            DeviceManager_USBLoggerIS1001_SystemTimerEvent?.Invoke();
        }

        /// <summary>
        /// The direct channel is closed first, then the low-level protocol is enabled and the
        /// sections reset. Both settings caches are cleared and pushed to the controls before the
        /// logger read starts.
        /// </summary>
        private void DeviceManager_USBLoggerIS1001_DoUponConnection()
        {
            // Closing is sent before anything else, so the session starts with the logger in its
            // own mode rather than passing data to the reader.
            DeviceManager_USBLoggerIS1001_USBLogger_CloseDirectConnection(false);

            // The flag is set here and cleared again on disconnection.
            F_EnableVelnoriaLowLevelProtocol = true;

            // Subscribers collapse all sections, let headers be expanded again and show the title
            // and refresh button.
            DeviceManager_USBLoggerIS1001_ConnectionEvent?.Invoke(true);

            Settings_USBLoggerIS1001_Logger = new SettingsManager_USBLogger.tSettings(tReader.ReaderType.USBLoggerIS1001);
            // The controls are refreshed from the new empty settings with warnings off, so values
            // from an earlier connection do not stay on screen.
            DeviceManager_USBLoggerIS1001_USBLogger_UpdateParamsEvent?.Invoke(false);

            Settings_USBLoggerIS1001_IS1001 = new SettingsManager_IS1001.tSettings();
            DeviceManager_USBLoggerIS1001_IS1001_UpdateParamsEvent?.Invoke(false);

            // Only the logger is read on connection; the reader is read later, when a reader
            // section is expanded.
            DeviceManager_USBLoggerIS1001_USBLogger_GetSettingsAsync();
        }

        private void DeviceManager_USBLoggerIS1001_DoUponDisconnection()
        {
            // CloseDirectConnection acts only while IsConnected holds, so nothing is sent if the
            // link is already gone.
            DeviceManager_USBLoggerIS1001_USBLogger_CloseDirectConnection(true);

            F_EnableVelnoriaLowLevelProtocol = false;

            // Subscribers collapse all sections, lock the headers and grey them out, and hide the
            // refresh button.
            DeviceManager_USBLoggerIS1001_ConnectionEvent?.Invoke(false);

            // Both caches are replaced and pushed to the controls, so nothing from the
            // disconnected device is left on screen.
            Settings_USBLoggerIS1001_Logger = new SettingsManager_USBLogger.tSettings(tReader.ReaderType.USBLoggerIS1001);
            DeviceManager_USBLoggerIS1001_USBLogger_UpdateParamsEvent?.Invoke(false);

            Settings_USBLoggerIS1001_IS1001 = new SettingsManager_IS1001.tSettings();
            DeviceManager_USBLoggerIS1001_IS1001_UpdateParamsEvent?.Invoke(false);
        }

        private void DeviceManager_USBLoggerIS1001_DoUponEnteringDMTab()
        {
            // Every section starts collapsed when the tab is shown, so no direct channel is opened
            // just by entering it.
            foreach (CheckBox ACheckBox in DeviceControlAccordionControls_USBLoggerIS1001)
            {
                if (ACheckBox != null)
                {
                    ACheckBox.Checked = false;
                }
            }
        }

        /// <summary>
        /// The direct channel is closed on leaving the tab, so it never stays open while the
        /// sections are hidden.
        /// </summary>
        private void DeviceManager_USBLoggerIS1001_DoUponLeavingDMTab()
        {
            // The close is sent without the 250 ms wait.
            DeviceManager_USBLoggerIS1001_USBLogger_CloseDirectConnection(false);

            foreach (CheckBox ACheckBox in DeviceControlAccordionControls_USBLoggerIS1001)
            {
                if (ACheckBox != null)
                {
                    ACheckBox.Checked = false;
                }
            }
        }

        private void DeviceManager_USBLoggerIS1001_ProcessReceived(string AString)
        {
            // The texts below are only looked for while the direct channel is open, because they
            // come from the reader side.
            if (Settings_USBLoggerIS1001_DirectConnectionOpened)
            {
                // When tuning completes the reader settings are re-read, after a 100 ms pause on
                // a worker thread.
                if (AString.Contains(" Antenna Tuned: TPh = "))
                {
                    // Clearing the flag here means the next opening of the channel keeps the
                    // settings read after tuning instead of discarding them.
                    Settings_USBLoggerIS1001_AntennaTuningInitiated = false;

                    // The pause runs on a worker thread so the UI thread is not blocked; Invoke
                    // then starts the read back on the UI thread, where controls may be touched.
                    Task.Factory.StartNew(() =>
                    {
                        Thread.Sleep(100);
                        this.Invoke(new MethodInvoker(() =>
                        {
                            DeviceManager_USBLoggerIS1001_IS1001Reader_GetSettingsAsync();
                        }));
                    });
                }
                // If the logger ends the direct channel while it should stay open (live
                // diagnostics), it is reopened at once. Otherwise every section is collapsed and
                // the flag cleared, so the view matches the closed channel.
                if (AString.Contains("Direct Communication Channel To Reader Closed"))
                {
                    // Reopening without waiting keeps the live diagnostics running.
                    if (Settings_USBLoggerIS1001_KeepDirectConnectionOpen)
                    {
                        DeviceManager_USBLoggerIS1001_USBLogger_OpenDirectConnection(false);
                    }
                    else
                    {
                        foreach (var ACheckBox in DeviceControlAccordionControls_USBLoggerIS1001)
                        {
                            if (ACheckBox != null)
                            {
                                ACheckBox.Checked = false;
                            }
                        }
                        // The flag is cleared only after the loop, so it is still set while the
                        // sections are being collapsed.
                        Settings_USBLoggerIS1001_DirectConnectionOpened = false;
                    }
                }
            }

            // Every received line is passed on to subscribers, whether or not the direct channel
            // is open.
            DeviceManager_USBLoggerIS1001_DataReceivedEvent?.Invoke(AString);
        }

        private void DeviceManager_USBLoggerIS1001_ProcessByteReceived(byte AByte)
        {
            // Single received bytes are passed on unchanged.
            DeviceManager_USBLoggerIS1001_ByteReceivedEvent?.Invoke(AByte);
        }

        private void DeviceManager_USBLoggerIS1001_ProcessLowLevelReceived(byte[] ABuffer)
        {
            // Low-level protocol frames are passed on unchanged to subscribers such as the
            // settings read and live diagnostics.
            DeviceManager_USBLoggerIS1001_LowLevelDataReceivedEvent?.Invoke(ABuffer);
        }

        /// <summary>
        /// Both caches are cleared; the reader is read again while the direct channel is open,
        /// the logger otherwise.
        /// </summary>
        private void DeviceManager_USBLoggerIS1001_RefreshSettings()
        {
            // Both caches are discarded even though only one device is read, so the other is
            // re-read when its section next needs it.
            Settings_USBLoggerIS1001_Logger = new SettingsManager_USBLogger.tSettings(tReader.ReaderType.USBLoggerIS1001);
            Settings_USBLoggerIS1001_IS1001 = new SettingsManager_IS1001.tSettings();

            if (Settings_USBLoggerIS1001_DirectConnectionOpened)
            {
                DeviceManager_USBLoggerIS1001_IS1001Reader_GetSettingsAsync();
            }
            else
            {
                DeviceManager_USBLoggerIS1001_USBLogger_GetSettingsAsync();
            }
        }

        /// <summary>
        /// Sends "cdc" to the logger, which then passes everything through to the attached reader.
        /// The Velnoria low-level protocol stays on: the IS1001 speaks it as the logger does, and
        /// its settings read and live diagnostics take its low-level frames.
        /// </summary>
        private void DeviceManager_USBLoggerIS1001_USBLogger_OpenDirectConnection(bool F_WaitForGUI)
        {
            // Nothing is done while disconnected: no red bar, no command, and the flag stays as it
            // was.
            if (IsConnected)
            {
                // The red bar stays up until CloseDirectConnection hides it.
                labelRedBarMessage.Text = "Warning! Tag detections will not be stored into USB Data Logger memory while IS1001 settings are displayed";
                labelRedBarMessage.BackColor = Color.Red;
                panelRedBarMessage.Visible = true;

                // The leading carriage return ends any partial line the logger may hold before cdc
                // is read.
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

                // The flag is set once the command is sent; no reply from the logger is awaited.
                Settings_USBLoggerIS1001_DirectConnectionOpened = true;
            }
        }

        /// <summary>
        /// The flag is reset before QUIT is sent, so replies to it are already taken as the
        /// logger's; the carriage returns around QUIT end any partial line left from direct mode.
        /// </summary>
        private void DeviceManager_USBLoggerIS1001_USBLogger_CloseDirectConnection(bool F_WaitForGUI)
        {
            if (IsConnected)
            {
                Settings_USBLoggerIS1001_DirectConnectionOpened = false;

                // Sends a carriage return, QUIT and a carriage return, in that order.
                DoSendByte(13);
                DoSendQUIT();
                DoSendByte(13);

                // The same wait of about 250 ms as when opening, for the logger to return to its
                // own mode.
                if (F_WaitForGUI)
                {
                    for (int i = 0; i < 5; i++)
                    {
                        Thread.Sleep(50);
                        Application.DoEvents();
                    }
                }

                // The red bar is hidden only when connected; when disconnected, nothing here
                // changes.
                panelRedBarMessage.Visible = false;
            }
        }

        /// <summary>
        /// The logger's own settings. Row numbers follow creation order; the caller reverses the
        /// array before adding it.
        /// </summary>
        private Control[] DeviceManager_USBLoggerIS1001_USBLogger_InitializeSettings()
        {
            // Row numbers run from 0 to 3 in the order the rows are created.
            int LocationIndex = 0;

            // Each row sends the command that its own parameter builds for the value the user
            // chose; the cache is not changed here.
            SettingsManager_Layouts.NumericParameter DualReaderTimeSyncDelayParam = new SettingsManager_Layouts.NumericParameter(LocationIndex++,
                Settings_USBLoggerIS1001_Logger.DualReaderTimeSyncDelay,
                (SettingsManager_BaseParam SettingsParam, decimal SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );
            SettingsManager_Layouts.ComboBoxParameter NewFileCreationDelayParam = new SettingsManager_Layouts.ComboBoxParameter(LocationIndex++,
                Settings_USBLoggerIS1001_Logger.NewFileCreationDelay,
                (SettingsManager_ChoiceParam SettingsParam, int SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );
            SettingsManager_Layouts.ToggleSwitchParameter TagsToLocalPortParam = new SettingsManager_Layouts.ToggleSwitchParameter(LocationIndex++,
                Settings_USBLoggerIS1001_Logger.TagsToLocalPort,
                (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );
            // The update button shows no value, so it is left out of the update handler below.
            SettingsManager_Layouts.SingleButtonParameter FirmwareUpdateParameter = new SettingsManager_Layouts.SingleButtonParameter(LocationIndex++, "Firmware Update:", "Update",
                (string AButtonText) =>
                {
                    // null is passed as the argument to StartReaderUpdate.
                    DeviceManager_USBLoggerIS1001_StartReaderUpdate(null);
                }
            );

            // Reads Settings_USBLoggerIS1001_Logger at call time, so replacing the object and
            // raising the event is enough.
            DeviceManager_USBLoggerIS1001_USBLogger_UpdateParamsEvent += (bool F_ShowWarnings) =>
            {
                DualReaderTimeSyncDelayParam.UpdateValue(Settings_USBLoggerIS1001_Logger.DualReaderTimeSyncDelay, F_ShowWarnings);
                NewFileCreationDelayParam.UpdateValue(Settings_USBLoggerIS1001_Logger.NewFileCreationDelay, F_ShowWarnings);
                TagsToLocalPortParam.UpdateValue(Settings_USBLoggerIS1001_Logger.TagsToLocalPort, F_ShowWarnings);
            };

            // The row order in this array matches the row numbers given above.
            return new Control[]
            {
                DualReaderTimeSyncDelayParam, NewFileCreationDelayParam, TagsToLocalPortParam, FirmwareUpdateParameter,
            };
        }

        /// <summary>
        /// The attached IS1001 reader's own settings: the same rows as on a directly connected
        /// IS1001 (MainForm.HPRPlusReader.IS1001.cs), bound to the attached reader's settings
        /// and sent through the direct channel.
        /// </summary>
        private Control[] DeviceManager_USBLoggerIS1001_IS1001Reader_InitializeSettings()
        {
            // Row numbers run from 0 to 11, in the same order as the returned array.
            int i = 0;
            // The button label starts empty; the date/time event handler at the end of this method
            // sets its text and colour.
            var ASetDateTimeCommand = new SettingsManager_Layouts.SingleButtonCommand(i++, "", () =>
            {
                DeviceManager_USBLoggerIS1001_IS1001Reader_SetDateTimeAsync(tMessageType.MTShort);
            });
            var AOperationModeSetting = new SettingsManager_Layouts.ComboBoxParameter(i++, Settings_USBLoggerIS1001_IS1001.OperationMode, (AParam, AValue) =>
            {
                DoSendString(AParam.Command(AValue));
            });
            var AReaderIDParam = new SettingsManager_Layouts.NumericParameter(i++, Settings_USBLoggerIS1001_IS1001.ReaderID, (AParam, AValue) =>
            {
                DoSendString(AParam.Command(AValue));
            });
            var AReaderBeeperParam = new SettingsManager_Layouts.ToggleSwitchParameter(i++, Settings_USBLoggerIS1001_IS1001.ReaderBeeper, (AParam, AValue) =>
            {
                DoSendString(AParam.Command(AValue));
            });
            var ATagDisplayFormatParam = new SettingsManager_Layouts.ComboBoxParameter(i++, Settings_USBLoggerIS1001_IS1001.TagDisplayFormat, (AParam, AValue) =>
            {
                DoSendString(AParam.Command(AValue));
            });
            var ASyncModeParam = new SettingsManager_Layouts.ComboBoxParameter(i++, Settings_USBLoggerIS1001_IS1001.SyncMode, (AParam, AValue) =>
            {
                DoSendString(AParam.Command(AValue));
            });
            // The values are sent only if low is 16 to 24, high is 17 to 25, low is below high and
            // high is at most low plus 5. Example: 20 and 23 are sent as RSV20,23; 18 and 24 fail
            // because 18 + 5 = 23 is below 24; 22 and 21 fail because low is not below high.
            var AAutoStandbyVoltagesParam = new SettingsManager_Layouts.DoubleNumericParameter(i++, "Auto Standby Voltages:", Settings_USBLoggerIS1001_IS1001.AutoStandbyVoltageLow, Settings_USBLoggerIS1001_IS1001.AutoStandbyVoltageHigh, (SettingsParam1, SetValue1, SettingsParam2, SetValue2) =>
            {
                if (SetValue1 >= 16 && SetValue1 <= 24 && SetValue2 >= 17 && SetValue2 <= 25)
                {
                    if (SetValue1 < SetValue2)
                    {
                        if ((SetValue1 + 5) >= SetValue2)
                        {
                            DoSendString("RSV" + SetValue1.ToString() + "," + SetValue2.ToString() + "\r");
                        }
                        else
                        {
                            MessageBox.Show("Auto Standby Activation Setting Is Too Low", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Auto Standby Deactivation Setting Is Too Low", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    MessageBox.Show("Incorrect Parameter, Use 16 - 24, 17 - 25", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            })
            {
                ParamWidth = 80,
            };
            // The format shows hours only, since the value is kept as a whole number of hours.
            var AStandbyStartTimeParam = new SettingsManager_Layouts.DateTimeParameter(i++, "HH:00:00", Settings_USBLoggerIS1001_IS1001.StandbyStartTime, (SettingsParam, SetValue) =>
            {
                // The value is stored in the cache first, as the hours between the picked time and
                // DateTimePicker.MinimumDateTime; a time 7 hours after it gives 7.
                Settings_USBLoggerIS1001_IS1001.StandbyStartTime.ParamValue = (decimal)(SetValue - DateTimePicker.MinimumDateTime).TotalHours;
                // Start and duration always go out together, each as two digits: start 7 and
                // duration 3 send RPS07,03. Storing the new value first makes the command carry
                // it.
                DoSendString("RPS" + ((int)Settings_USBLoggerIS1001_IS1001.StandbyStartTime.ParamValue).ToString("D2") + "," + ((int)Settings_USBLoggerIS1001_IS1001.StandbyDuration.ParamValue).ToString("D2") + "\r");
            })
            {
                ParamWidth = 100,
            };
            var AStandbyDurationParam = new SettingsManager_Layouts.DateTimeParameter(i++, "HH:00:00", Settings_USBLoggerIS1001_IS1001.StandbyDuration, (SettingsParam, SetValue) =>
            {
                // Same hour conversion as the start time; a change to either value resends both.
                Settings_USBLoggerIS1001_IS1001.StandbyDuration.ParamValue = (decimal)(SetValue - DateTimePicker.MinimumDateTime).TotalHours;
                DoSendString("RPS" + ((int)Settings_USBLoggerIS1001_IS1001.StandbyStartTime.ParamValue).ToString("D2") + "," + ((int)Settings_USBLoggerIS1001_IS1001.StandbyDuration.ParamValue).ToString("D2") + "\r");
            })
            {
                ParamWidth = 100,
            };
            var AIdlingTimeParam = new SettingsManager_Layouts.NumericParameter(i++, Settings_USBLoggerIS1001_IS1001.IdlingTime, (AParam, AValue) =>
            {
                DoSendString(AParam.Command(AValue));
            });
            var AUpdateCommand = new SettingsManager_Layouts.SingleButtonParameter(i++, "Firmware Update:", "Update", (AButtonText) =>
            {
                // null is passed as the argument to IS1001Reader_StartReaderUpdate.
                DeviceManager_USBLoggerIS1001_IS1001Reader_StartReaderUpdate(null);
            });
            var AResetDefaultsCommand = new SettingsManager_Layouts.SingleButtonParameter(i++, "Reset To Factory Default Parameters:", "Reset", (AButtonText) =>
            {
                DeviceManager_USBLoggerIS1001_IS1001Reader_ResetFactoryDefaults();
            });
            // Like the logger rows, this handler reads Settings_USBLoggerIS1001_IS1001 when it
            // runs, so replacing the cache and raising the event is enough to refresh the rows.
            DeviceManager_USBLoggerIS1001_IS1001_UpdateParamsEvent += (F_ShowWarnings) =>
            {
                AOperationModeSetting.UpdateValue(Settings_USBLoggerIS1001_IS1001.OperationMode, F_ShowWarnings);
                AReaderIDParam.UpdateValue(Settings_USBLoggerIS1001_IS1001.ReaderID, F_ShowWarnings);
                AReaderBeeperParam.UpdateValue(Settings_USBLoggerIS1001_IS1001.ReaderBeeper, F_ShowWarnings);
                ATagDisplayFormatParam.UpdateValue(Settings_USBLoggerIS1001_IS1001.TagDisplayFormat, F_ShowWarnings);
                ASyncModeParam.UpdateValue(Settings_USBLoggerIS1001_IS1001.SyncMode, F_ShowWarnings);
                // On a model whose name contains "12V" the voltage ranges are pinned to single
                // values (10 and 11) before the values are loaded, so that loading does not fall
                // outside the allowed limits; any other model gets the parameters' own ranges back.
                if (Settings_USBLoggerIS1001_IS1001.ReaderModel.ParamValid && Settings_USBLoggerIS1001_IS1001.ReaderModel.ParamValue.Contains("12V"))
                {
                    AAutoStandbyVoltagesParam.OverrideMinMax1(10, 10);
                    AAutoStandbyVoltagesParam.OverrideMinMax2(11, 11);
                }
                else
                {
                    AAutoStandbyVoltagesParam.OverrideMinMax1(Settings_USBLoggerIS1001_IS1001.AutoStandbyVoltageLow.MinimumValue, Settings_USBLoggerIS1001_IS1001.AutoStandbyVoltageLow.MaximumValue);
                    AAutoStandbyVoltagesParam.OverrideMinMax2(Settings_USBLoggerIS1001_IS1001.AutoStandbyVoltageHigh.MinimumValue, Settings_USBLoggerIS1001_IS1001.AutoStandbyVoltageHigh.MaximumValue);
                }
                // The values are loaded after the ranges are set, so they are checked against the
                // ranges chosen just above.
                AAutoStandbyVoltagesParam.UpdateValues(Settings_USBLoggerIS1001_IS1001.AutoStandbyVoltageLow, Settings_USBLoggerIS1001_IS1001.AutoStandbyVoltageHigh, F_ShowWarnings);
                // The voltage row is enabled only when the model is known and does not contain
                // 12V, so an unread model also leaves it disabled.
                AAutoStandbyVoltagesParam.Enabled = (Settings_USBLoggerIS1001_IS1001.ReaderModel.ParamValid && !Settings_USBLoggerIS1001_IS1001.ReaderModel.ParamValue.Contains("12V"));
                // The reverse of the setter's conversion: a stored 7 becomes
                // DateTimePicker.MinimumDateTime plus 7 hours.
                AStandbyStartTimeParam.UpdateValue(Settings_USBLoggerIS1001_IS1001.StandbyStartTime, F_ShowWarnings, (x) =>
                {
                    return DateTimePicker.MinimumDateTime.AddHours((double)x);
                });
                AStandbyDurationParam.UpdateValue(Settings_USBLoggerIS1001_IS1001.StandbyDuration, F_ShowWarnings, (x) =>
                {
                    return DateTimePicker.MinimumDateTime.AddHours((double)x);
                });
                AIdlingTimeParam.UpdateValue(Settings_USBLoggerIS1001_IS1001.IdlingTime, F_ShowWarnings);
            };
            DeviceManager_USBLoggerIS1001_IS1001_DateTimeCorrectEvent += (IsCorrect) =>
            {
                if (IsCorrect)
                {
                    ASetDateTimeCommand.SetButtonText("Set IS1001 Reader Date/Time from Computer Clock", VelnoriaColorTable.Pantone315C(0xFF));
                }
                else
                {
                    ASetDateTimeCommand.SetButtonText("IS1001 Reader Date/Time Does Not Match Computer Clock", Color.Red);
                }
            };
            // This array runs in row-number order; the caller reverses it before adding it to the
            // panel.
            return new Control[]
            {
                ASetDateTimeCommand,
                AOperationModeSetting,
                AReaderIDParam,
                AReaderBeeperParam,
                ATagDisplayFormatParam,
                ASyncModeParam,
                AAutoStandbyVoltagesParam,
                AStandbyStartTimeParam,
                AStandbyDurationParam,
                AIdlingTimeParam,
                AUpdateCommand,
                AResetDefaultsCommand
            };
        }
    }
}
