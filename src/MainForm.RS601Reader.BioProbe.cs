/*
 * Builds the device-manager panels for the RS601 reader and the BioProbe, and runs their settings
 * reads and date/time syncs. Each InitializeSettings method builds parameter controls whose
 * callbacks send a command string to the device. It also subscribes a handler to an UpdateParams
 * event that refreshes those controls from the current settings object, and returns the controls
 * in display order. A settings read or date/time sync starts a SettingsManager task and subscribes
 * the data-received handler it returns for as long as a modal FProcess dialog is open. The task's
 * callbacks run off the UI thread and reach the form through Invoke. The BioProbe connect and
 * disconnect steps reset Settings_BioProbe and raise the connection and update events that the
 * panel controls listen to.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DeviceMan.Properties;
using static DeviceMan.SettingsManager_Layouts;

namespace DeviceMan
{
    partial class MainForm
    {
        //
        // RS601 Communications
        //

        private Control[] DeviceManager_RS601Comm_InitializeSettings()
        {
            // AIdx counts up once per control, so each control's index matches its place in the
            // returned array (0 for BitRateParam through 14 for TagTypeIdentifierParam).
            int AIdx = 0;
            // Bit rate is the only setting sent with the "S" command, as two uppercase hex digits;
            // if GetSParamValue returned 10, the device would get "S0A\r".
            ComboBoxParameter BitRateParam = new ComboBoxParameter(AIdx++, Settings_RS601.BitRate,
                (SettingsParam, SetValue) =>
                {
                    // The value is stored before the send so that GetSParamValue is read after
                    // Settings_RS601 already holds the new choice.
                    Settings_RS601.BitRate.ParamValue = SetValue;
                    DoSendString(string.Format("S{0:X2}\r", Settings_RS601.GetSParamValue()));
                }
            );
            // Every setting from here down re-sends "B" with six hex digits from GetBParamValue,
            // so a change to any one of them sends one full B value; a value of 0x1A2B goes out as
            // "B001A2B\r".
            ComboBoxParameter TransmitFormatParam = new ComboBoxParameter(AIdx++, Settings_RS601.TransmitFormat,
                (SettingsParam, SetValue) =>
                {
                    // As in the bit rate callback, the assignment has to come first or the B value
                    // would still carry the previous setting.
                    Settings_RS601.TransmitFormat.ParamValue = SetValue;
                    DoSendString(string.Format("B{0:X6}\r", Settings_RS601.GetBParamValue()));
                }
            );
            ToggleSwitchParameter SendDuplicatesParam = new ToggleSwitchParameter(AIdx++, Settings_RS601.SendDuplicates,
                (SettingsParam, SetValue) =>
                {
                    Settings_RS601.SendDuplicates.ParamValue = SetValue;
                    DoSendString(string.Format("B{0:X6}\r", Settings_RS601.GetBParamValue()));
                }
            );
            ToggleSwitchParameter SendTimestampParam = new ToggleSwitchParameter(AIdx++, Settings_RS601.SendTimestamp,
                (SettingsParam, SetValue) =>
                {
                    Settings_RS601.SendTimestamp.ParamValue = SetValue;
                    DoSendString(string.Format("B{0:X6}\r", Settings_RS601.GetBParamValue()));
                }
            );
            ToggleSwitchParameter DataBlockFlagParam = new ToggleSwitchParameter(AIdx++, Settings_RS601.DataBlockFlag,
                (SettingsParam, SetValue) =>
                {
                    Settings_RS601.DataBlockFlag.ParamValue = SetValue;
                    DoSendString(string.Format("B{0:X6}\r", Settings_RS601.GetBParamValue()));
                }
            );
            ToggleSwitchParameter ExtendedCodeParam = new ToggleSwitchParameter(AIdx++, Settings_RS601.ExtendedCode,
                (SettingsParam, SetValue) =>
                {
                    Settings_RS601.ExtendedCode.ParamValue = SetValue;
                    DoSendString(string.Format("B{0:X6}\r", Settings_RS601.GetBParamValue()));
                }
            );
            ComboBoxParameter SendCountryCodeParam = new ComboBoxParameter(AIdx++, Settings_RS601.SendCountryCode,
                (SettingsParam, SetValue) =>
                {
                    Settings_RS601.SendCountryCode.ParamValue = SetValue;
                    DoSendString(string.Format("B{0:X6}\r", Settings_RS601.GetBParamValue()));
                }
            );
            ToggleSwitchParameter SendLeadingZerosParam = new ToggleSwitchParameter(AIdx++, Settings_RS601.SendLeadingZeros,
                (SettingsParam, SetValue) =>
                {
                    Settings_RS601.SendLeadingZeros.ParamValue = SetValue;
                    DoSendString(string.Format("B{0:X6}\r", Settings_RS601.GetBParamValue()));
                }
            );
            ToggleSwitchParameter RawFormatParam = new ToggleSwitchParameter(AIdx++, Settings_RS601.RawFormat,
                (SettingsParam, SetValue) =>
                {
                    Settings_RS601.RawFormat.ParamValue = SetValue;
                    DoSendString(string.Format("B{0:X6}\r", Settings_RS601.GetBParamValue()));
                }
            );
            ToggleSwitchParameter SendCommandPromptParam = new ToggleSwitchParameter(AIdx++, Settings_RS601.SendCommandPrompt,
                (SettingsParam, SetValue) =>
                {
                    Settings_RS601.SendCommandPrompt.ParamValue = SetValue;
                    DoSendString(string.Format("B{0:X6}\r", Settings_RS601.GetBParamValue()));
                }
            );
            ToggleSwitchParameter RetaggingCounterParam = new ToggleSwitchParameter(AIdx++, Settings_RS601.RetaggingCounter,
                (SettingsParam, SetValue) =>
                {
                    Settings_RS601.RetaggingCounter.ParamValue = SetValue;
                    DoSendString(string.Format("B{0:X6}\r", Settings_RS601.GetBParamValue()));
                }
            );
            ToggleSwitchParameter UserCodeParam = new ToggleSwitchParameter(AIdx++, Settings_RS601.UserCode,
                (SettingsParam, SetValue) =>
                {
                    Settings_RS601.UserCode.ParamValue = SetValue;
                    DoSendString(string.Format("B{0:X6}\r", Settings_RS601.GetBParamValue()));
                }
            );
            ComboBoxParameter InitialCharacterParam = new ComboBoxParameter(AIdx++, Settings_RS601.InitialCharacter,
                (SettingsParam, SetValue) =>
                {
                    Settings_RS601.InitialCharacter.ParamValue = SetValue;
                    DoSendString(string.Format("B{0:X6}\r", Settings_RS601.GetBParamValue()));
                }
            );
            ComboBoxParameter RecordDelimiterParam = new ComboBoxParameter(AIdx++, Settings_RS601.RecordDelimiter,
                (SettingsParam, SetValue) =>
                {
                    Settings_RS601.RecordDelimiter.ParamValue = SetValue;
                    DoSendString(string.Format("B{0:X6}\r", Settings_RS601.GetBParamValue()));
                }
            );
            ComboBoxParameter TagTypeIdentifierParam = new ComboBoxParameter(AIdx++, Settings_RS601.TagTypeIdentifier,
                (SettingsParam, SetValue) =>
                {
                    Settings_RS601.TagTypeIdentifier.ParamValue = SetValue;
                    DoSendString(string.Format("B{0:X6}\r", Settings_RS601.GetBParamValue()));
                }
            );

            // The handler captures these local controls and pushes the current Settings_RS601
            // values into them; because Settings_RS601 can be replaced as a whole, the controls
            // are refreshed from whichever object is current when the event fires.
            DeviceManager_RS601_UpdateParamsEvent += delegate (bool F_ShowWarnings)
            {
                BitRateParam.UpdateValue(Settings_RS601.BitRate, F_ShowWarnings);
                TransmitFormatParam.UpdateValue(Settings_RS601.TransmitFormat, F_ShowWarnings);
                SendDuplicatesParam.UpdateValue(Settings_RS601.SendDuplicates, F_ShowWarnings);
                SendTimestampParam.UpdateValue(Settings_RS601.SendTimestamp, F_ShowWarnings);
                DataBlockFlagParam.UpdateValue(Settings_RS601.DataBlockFlag, F_ShowWarnings);
                ExtendedCodeParam.UpdateValue(Settings_RS601.ExtendedCode, F_ShowWarnings);
                SendCountryCodeParam.UpdateValue(Settings_RS601.SendCountryCode, F_ShowWarnings);
                SendLeadingZerosParam.UpdateValue(Settings_RS601.SendLeadingZeros, F_ShowWarnings);
                RawFormatParam.UpdateValue(Settings_RS601.RawFormat, F_ShowWarnings);
                SendCommandPromptParam.UpdateValue(Settings_RS601.SendCommandPrompt, F_ShowWarnings);
                RetaggingCounterParam.UpdateValue(Settings_RS601.RetaggingCounter, F_ShowWarnings);
                UserCodeParam.UpdateValue(Settings_RS601.UserCode, F_ShowWarnings);
                InitialCharacterParam.UpdateValue(Settings_RS601.InitialCharacter, F_ShowWarnings);
                RecordDelimiterParam.UpdateValue(Settings_RS601.RecordDelimiter, F_ShowWarnings);
                TagTypeIdentifierParam.UpdateValue(Settings_RS601.TagTypeIdentifier, F_ShowWarnings);
            };
            // The order here is the order the controls are handed to the caller, matching their
            // AIdx values.
            return new Control[]
            {
                BitRateParam, TransmitFormatParam, SendDuplicatesParam, SendTimestampParam, DataBlockFlagParam,
                ExtendedCodeParam, SendCountryCodeParam, SendLeadingZerosParam, RawFormatParam, SendCommandPromptParam,
                RetaggingCounterParam, UserCodeParam, InitialCharacterParam, RecordDelimiterParam, TagTypeIdentifierParam,
            };
        }

        /// <summary>
        /// Builds the memory command buttons; they send fixed commands and keep no settings state.
        /// </summary>
        private Control[] DeviceManager_RS601Memory_InitializeSettings()
        {

            int AIdx = 0;
            SingleButtonParameter DownloadEntireMemory = new SingleButtonParameter(AIdx++, "Download Entire Memory", "Start",
                (string Str) =>
                {
                    // Sent as a single letter with no carriage return, unlike the erase command.
                    DoSendString("G");
                }
            );
            SingleButtonParameter EraseEntireMemory = new SingleButtonParameter(AIdx++, "Erase Entire Memory", "Start",
                (string Str) =>
                {
                    // Button2 (No) is the default, so pressing Enter on the prompt does not erase
                    // the memory.
                    if (MessageBox.Show("Do you want to erase entire reader memory?", "Erase Reader Memory", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {
                        // Only a Yes answer sends the erase command; any other answer sends
                        // nothing.
                        DoSendString("C\r");
                    }
                }
            );
            SingleButtonParameter CheckMemoryFillLevel = new SingleButtonParameter(AIdx++, "Check Memory Fill Level", "Start",
                (string Str) =>
                {
                    // Fill and free level requests are single lowercase letters with no
                    // terminator.
                    DoSendString("l");
                }
            );
            SingleButtonParameter CheckMemoryFreeLevel = new SingleButtonParameter(AIdx++, "Check Memory Free Level", "Start",
                (string Str) =>
                {
                    DoSendString("f");
                }
            );

            // Subscribed for symmetry with the other panels; these buttons have no values to
            // refresh.
            DeviceManager_RS601_UpdateParamsEvent += delegate (bool F_ShowWarnings)
            {
                //Empty
            };
            return new Control[]
            {
                DownloadEntireMemory, EraseEntireMemory, CheckMemoryFillLevel, CheckMemoryFreeLevel,
            };
        }

        //
        // RFID Reader
        //

        private void DeviceManager_RS601Reader_GetSettingsAsync()
        {
            //
            // Prepare Process Form
            //

            CancellationTokenSource cts = new CancellationTokenSource();

            // The cancel delegate only updates the text and signals the token; the reading task
            // sees the cancellation through cts.Token.
            AProcessForm = new FProcess("Reader Settings")
            {
                Message = "Reading present settings...",
                OnCancel = delegate ()
                {
                    // The message change runs on the UI thread because OnCancel is raised by the
                    // dialog.
                    AProcessForm.SetMessage("Cancelling...");
                    cts.Cancel();
                    return false;
                }
            };

            //
            // Start Reader Settings Task
            //

            DeviceManager_DataReceivedEventHandler DeviceManager_RS601Reader_DataReceivedEventHandler = SettingsManager_RS601.StartReadingSettingsAsync(cts.Token,
                AByte =>
                {
                    // The task's callbacks run on a worker thread, so bytes and strings go out
                    // through the thread-side senders rather than DoSendByte/DoSendString.
                    DoThreadSendByte(AByte);
                },
                AString =>
                {
                    DoThreadSendString(AString);
                },
                IsActive =>
                {
                    // Invoke blocks the worker until the UI thread has applied the change; the
                    // null-conditional covers the case where AProcessForm is not set.
                    this.Invoke((MethodInvoker)delegate ()
                    {
                        AProcessForm?.AnimationVisible(IsActive);
                    });
                },
                ASettings =>
                {
                    // The dialog is closed before the settings are applied, which ends ShowDialog
                    // in the calling method.
                    this.Invoke((MethodInvoker)delegate ()
                    {
                        AProcessForm?.Close();
                    });

                    this.Invoke((MethodInvoker)delegate ()
                    {
                        // The whole settings object is replaced; raising UpdateParamsEvent with
                        // true then makes every subscribed control reload from it with warnings
                        // enabled.
                        Settings_RS601 = ASettings;
                        DeviceManager_RS601_UpdateParamsEvent?.Invoke(true);

                        // Incomplete settings are still applied and shown, with the error text
                        // from the settings manager plus a note that the displayed values may be
                        // inaccurate.
                        if (!ASettings.AllValid)
                        {
                            MessageBox.Show(ASettings.ErrorMessage + "\r\n\r\nDisplayed settings may be inaccurate.", "Reader Settings", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    });
                }
            );

            // The handler is subscribed only for the dialog's lifetime; ShowDialog blocks this
            // method until the dialog closes, then it is removed so later device data no longer
            // reaches the finished task.
            DeviceManager_RS601_DataReceivedEvent += DeviceManager_RS601Reader_DataReceivedEventHandler;

            //
            // ProcessForm Event Loop
            //

            AProcessForm.ShowDialog();

            //
            // Clean-Up
            //

            DeviceManager_RS601_DataReceivedEvent -= DeviceManager_RS601Reader_DataReceivedEventHandler;
        }

        /// <summary>
        /// Nothing is sent unless the user agrees in DeviceManager_AskUserSetDateTime; AMessageType
        /// is passed through to that prompt.
        /// </summary>
        private void DeviceManager_RS601Reader_SetDateTimeAsync(tMessageType AMessageType)
        {
            if (DeviceManager_AskUserSetDateTime("RS601 Reader", AMessageType))
            {
                //
                // Prepare Process Form
                //

                string ATitle = "RS601 Reader Date/Time";
                // A new token source is made for each run, so cancelling one sync cannot affect a
                // later one.
                CancellationTokenSource cts = new CancellationTokenSource();

                AProcessForm = new FProcess(ATitle)
                {
                    Message = "Syncronizing reader date/time...",
                    OnCancel = delegate ()
                    {
                        AProcessForm.SetMessage("Cancelling...");
                        cts.Cancel();
                        return false;
                    }
                };

                //
                // Start Reader Date Time Task
                //

                DeviceManager_DataReceivedEventHandler DeviceManager_RS601Reader_DataReceivedEventHandler = SettingsManager_RS601.StartSettingDateTimeAsync(cts.Token, DateTime.Now,
                    AString =>
                    {
                        // Only strings are sent during the date/time sync; this task takes no byte
                        // sender.
                        DoThreadSendString(AString);
                    },
                    IsActive =>
                    {
                        this.Invoke((MethodInvoker)delegate ()
                        {
                            AProcessForm?.AnimationVisible(IsActive);
                        });
                    },
                    AMessage =>
                    {
                        this.Invoke((MethodInvoker)delegate ()
                        {
                            // Progress messages from the task replace the dialog text on the UI
                            // thread.
                            AProcessForm?.SetMessage(AMessage);
                        });
                    },
                    (IsSuccess, MessageStr) =>
                    {
                        // The completion callback runs on the worker thread, so the UI changes are
                        // marshalled while the sends and sleeps below stay off the UI thread.
                        this.Invoke((MethodInvoker)delegate ()
                        {
                            AProcessForm?.AnimationVisible(true);
                            AProcessForm?.SetMessage("Returning configured reader parameters...");
                        });
                        DoThreadSendString(string.Format("Z{0:X2}\r", Settings_RS601.GetDateTimeParamValue()));
                        // Each resend is followed by a 200 ms pause; Thread.Sleep blocks only the
                        // worker thread here.
                        Thread.Sleep(200);
                        DoThreadSendString(string.Format("I{0:X4}\r", Settings_RS601.GetIParamValue()));
                        Thread.Sleep(200);

                        this.Invoke((MethodInvoker)delegate ()
                        {
                            AProcessForm?.Close();
                        });

                        this.Invoke((MethodInvoker)delegate ()
                        {
                            if (IsSuccess)
                            {
                                // Only success raises DateTimeCorrectEvent(true); a failure leaves
                                // the previous state and shows the message with an error icon.
                                DeviceManager_RS601_DateTimeCorrectEvent?.Invoke(true);
                            }

                            MessageBox.Show(MessageStr, ATitle, MessageBoxButtons.OK, IsSuccess ? MessageBoxIcon.Information : MessageBoxIcon.Error);
                        });
                    }
                );

                // As in the settings read, data reaches the task only while the dialog is open.
                DeviceManager_RS601_DataReceivedEvent += DeviceManager_RS601Reader_DataReceivedEventHandler;

                //
                // ProcessForm Event Loop
                //

                AProcessForm.ShowDialog();

                //
                // Clean-Up
                //

                DeviceManager_RS601_DataReceivedEvent -= DeviceManager_RS601Reader_DataReceivedEventHandler;
            }
        }

        //
        // BioProbe
        //

        private void DeviceManager_BioProbe_InitializeGUI(Panel APanel)
        {
            //
            // Init Accordion Panel
            //

            try
            {
                // The accordion container is added first; each Panel found on the designer tabs
                // below becomes one collapsible section in it.
                APanel.Controls.Add(DeviceControlAccordion_BioProbe);

                // Only Panel children of each tab are used; other controls on a tab are skipped.
                foreach (TabPage ATabPage in tabControlDeviceControlBioProbe.TabPages)
                {
                    foreach (Control AControlInTabPage in ATabPage.Controls)
                    {
                        if (AControlInTabPage is Panel)
                        {
                            Panel AAccordionPanel = AControlInTabPage as Panel;
                            // Layout is suspended while the section's controls and header are
                            // added, then resumed once the header is wired.
                            AAccordionPanel.SuspendLayout();

                            if (AAccordionPanel.Name.Equals(panelDeviceControlBioProbeReader.Name))
                            {
                                // The built controls are reversed before AddRange, so the last one
                                // built is added first.
                                AAccordionPanel.Controls.AddRange(DeviceManager_BioProbeReader_InitializeSettings().Reverse().ToArray());
                            }
                            else if (AAccordionPanel.Name.Equals(panelDeviceControlBioProbeReports.Name))
                            {
                                AAccordionPanel.Controls.AddRange(DeviceManager_BioProbeReports_InitializeSettings().Reverse().ToArray());
                            }

                            // The header checkbox takes the tab's text as its caption and is kept
                            // in DeviceControlAccordionControls_BioProbe so the tab enter and
                            // leave methods can collapse it.
                            CheckBox ANewCheckBox = DeviceManager_AddDeviceAccordionPanel(DeviceControlAccordion_BioProbe, AAccordionPanel, ATabPage.Text);
                            DeviceControlAccordionControls_BioProbe.Add(ANewCheckBox);

                            // The Tag holds the panel name so a shared CheckedChanged handler can
                            // tell which section was toggled.
                            ANewCheckBox.Tag = AAccordionPanel.Name;
                            // Headers are wired to the general
                            // DeviceManager_AccordionCheckBoxCheckedChanged, not to the
                            // BioProbe-specific handler defined below.
                            ANewCheckBox.CheckedChanged += DeviceManager_AccordionCheckBoxCheckedChanged;

                            AAccordionPanel.ResumeLayout();


                            // On any connection change the header collapses; it can only be
                            // toggled while connected and is drawn grey (166,166,166) while
                            // disconnected.
                            DeviceManager_BioProbe_ConnectionEvent += delegate (bool IsConnected)
                            {
                                ANewCheckBox.Checked = false;
                                ANewCheckBox.AutoCheck = IsConnected;
                                ANewCheckBox.ForeColor = IsConnected ? Color.White : Color.FromArgb(166, 166, 166);
                            };

                            if (AAccordionPanel.Name.Equals(panelDeviceControlBioProbeReader.Name))
                            {
                                // Only the Reader section's header reflects the date/time state:
                                // red when connected with a mismatched clock, white when correct,
                                // grey when disconnected.
                                DeviceManager_BioProbe_DateTimeCorrectEvent += delegate (bool IsCorrect)
                                {
                                    ANewCheckBox.ForeColor = this.IsConnected ? (IsCorrect ? Color.White : Color.Red) : Color.FromArgb(166, 166, 166);
                                };
                                // Raising the event with true sets the header's starting colour
                                // and also runs the SetDateTimeCommand handler subscribed when the
                                // Reader settings were built, giving its button the normal text.
                                DeviceManager_BioProbe_DateTimeCorrectEvent?.Invoke(true);
                            }
                        }
                    }
                }
            }
            catch { }

            //
            // Menu Bar
            //

            try
            {
                // If section setup throws, the empty catch ends it quietly and the menu bar is
                // still built; a 32-pixel bar is docked to the top of APanel.
                Panel panelBar = new Panel();
                panelBar.Dock = DockStyle.Top;
                panelBar.Padding = new Padding(5, 2, 5, 0);
                panelBar.Size = new Size(100, 32);
                panelBar.TabIndex = 0;
                APanel.Controls.Add(panelBar);

                Panel ATitlePanel = new Panel();
                ATitlePanel.Dock = DockStyle.Fill;
                ATitlePanel.BackColor = VelnoriaColorTable.Pantone533C(255);
                ATitlePanel.Padding = new Padding(10, 0, 18, 0);
                ATitlePanel.TabIndex = 0;
                panelBar.Controls.Add(ATitlePanel);

                var ATitleLabel = new VelnoriaLabel_DeviceType();
                // The title text comes from ReaderTypeStr, indexed by the BioProbe value of the
                // ReaderType enum.
                ATitleLabel.Text = tReader.ReaderTypeStr[(int)tReader.ReaderType.BioProbe];
                ATitleLabel.BackColor = Color.Transparent;
                ATitleLabel.Dock = System.Windows.Forms.DockStyle.Fill;
                ATitleLabel.TabIndex = 0;
                ATitlePanel.Controls.Add(ATitleLabel);

                Button RefreshButton = new Button();
                RefreshButton.BackColor = Color.Transparent;
                RefreshButton.ForeColor = Color.Transparent;
                RefreshButton.FlatAppearance.MouseDownBackColor = VelnoriaColorTable.Pantone533C(255);
                RefreshButton.FlatAppearance.MouseOverBackColor = VelnoriaColorTable.Pantone533C(255);
                RefreshButton.Dock = System.Windows.Forms.DockStyle.Right;
                RefreshButton.FlatAppearance.BorderSize = 0;
                RefreshButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                RefreshButton.Image = Resources.Refresh;
                RefreshButton.Location = new System.Drawing.Point(276, 0);
                RefreshButton.Size = new System.Drawing.Size(32, 32);
                RefreshButton.TabIndex = 1;
                RefreshButton.UseVisualStyleBackColor = true;
                // The refresh button discards the current settings and reads them again from the
                // device.
                RefreshButton.Click += delegate (object sender, EventArgs e)
                {
                    DeviceManager_BioProbe_RefreshSettings();
                };
                ATitlePanel.Controls.Add(RefreshButton);


                // While disconnected the title is disabled and the refresh button hidden, so a
                // refresh can only start with a live connection.
                DeviceManager_BioProbe_ConnectionEvent += delegate (bool IsConnected)
                {
                    ATitleLabel.Enabled = IsConnected;
                    RefreshButton.Visible = IsConnected;
                };
            }
            catch { }
        }

        /// <summary>
        /// Handles a BioProbe section being opened and starts a settings read for the Reader and
        /// Reports sections.
        /// </summary>
        private void DeviceManager_BioProbe_AccordionCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (sender is CheckBox)
                {
                    CheckBox ASender = sender as CheckBox;
                    if ((ASender != null) && (ASender.Tag is string))
                    {
                        string ATag = ASender.Tag as string;
                        if (ATag != null)
                        {
                            if (ATag.Equals(panelDeviceControlBioProbeReader.Name) ||
                                ATag.Equals(panelDeviceControlBioProbeReports.Name))
                            {
                                // A read starts only when the section is being opened, the
                                // settings are not all valid and SettingsChecked is still false.
                                if (ASender.Checked && !Settings_BioProbe.AllValid && !Settings_BioProbe.SettingsChecked)
                                {
                                    DeviceManager_BioProbeReader_GetSettingsAsync();
                                }
                            }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Forwards the form's timer tick to any BioProbe subscribers; nothing happens if none are
        /// attached.
        /// </summary>
        private void DeviceManager_BioProbe_SystemTimerTick()
        {
            DeviceManager_BioProbe_SystemTimerEvent?.Invoke();
        }

        /// <summary>
        /// The order matters: headers are collapsed and enabled, then a blank settings object
        /// replaces any previous device's values and the controls are refreshed from it without
        /// warnings, and only then is the modal settings read started.
        /// </summary>
        private void DeviceManager_BioProbe_DoUponConnection()
        {
            F_EnableVelnoriaLowLevelProtocol = true;
            DeviceManager_BioProbe_ConnectionEvent?.Invoke(true);
            Settings_BioProbe = new SettingsManager_BioProbe.tSettings();
            DeviceManager_BioProbe_UpdateParamsEvent?.Invoke(false);
            DeviceManager_BioProbeReader_GetSettingsAsync();
        }

        /// <summary>
        /// Same reset as on connection, without the settings read, so controls show blank values
        /// while disconnected.
        /// </summary>
        private void DeviceManager_BioProbe_DoUponDisconnection()
        {
            F_EnableVelnoriaLowLevelProtocol = false;
            DeviceManager_BioProbe_ConnectionEvent?.Invoke(false);
            Settings_BioProbe = new SettingsManager_BioProbe.tSettings();
            DeviceManager_BioProbe_UpdateParamsEvent?.Invoke(false);
        }

        /// <summary>
        /// Entering and leaving the device-manager tab both collapse every BioProbe section; null
        /// entries in the list are skipped.
        /// </summary>
        private void DeviceManager_BioProbe_DoUponEnteringDMTab()
        {
            foreach (CheckBox ACheckBox in DeviceControlAccordionControls_BioProbe)
            {
                if (ACheckBox != null)
                {
                    ACheckBox.Checked = false;
                }
            }
        }

        private void DeviceManager_BioProbe_DoUponLeavingDMTab()
        {
            foreach (CheckBox ACheckBox in DeviceControlAccordionControls_BioProbe)
            {
                if (ACheckBox != null)
                {
                    ACheckBox.Checked = false;
                }
            }
        }

        /// <summary>
        /// Incoming text is passed to DataReceivedEvent subscribers; nothing happens if none are
        /// attached.
        /// </summary>
        private void DeviceManager_BioProbe_ProcessReceived(string AString)
        {
            DeviceManager_BioProbe_DataReceivedEvent?.Invoke(AString);
        }

        /// <summary>
        /// Single received bytes go to ByteReceivedEvent subscribers in the same way.
        /// </summary>
        private void DeviceManager_BioProbe_ProcessByteReceived(byte AByte)
        {
            DeviceManager_BioProbe_ByteReceivedEvent?.Invoke(AByte);
        }

        /// <summary>
        /// Low-level protocol buffers are forwarded unchanged to their own event.
        /// </summary>
        private void DeviceManager_BioProbe_ProcessLowLevelReceived(byte[] ABuffer)
        {
            DeviceManager_BioProbe_LowLevelDataReceivedEvent?.Invoke(ABuffer);
        }

        /// <summary>
        /// A fresh settings object is set before the read, so values from the earlier read are not
        /// kept.
        /// </summary>
        private void DeviceManager_BioProbe_RefreshSettings()
        {
            Settings_BioProbe = new SettingsManager_BioProbe.tSettings();
            DeviceManager_BioProbeReader_GetSettingsAsync();
        }

        //
        // BioProbe Reader
        //

        private Control[] DeviceManager_BioProbeReader_InitializeSettings()
        {
            int AIdx = 0;
            // The date/time button is built with empty text; its text and colour are set by the
            // DateTimeCorrectEvent handler below.
            SingleButtonCommand SetDateTimeCommand = new SingleButtonCommand(AIdx++, "", () =>
            {
                DeviceManager_BioProbeReader_SetDateTimeAsync(tMessageType.MTShort);
            });
            NumericParameter ReaderIDParam = new NumericParameter(AIdx++, Settings_BioProbe.ReaderID,
                (SettingsParam, SetValue) =>
                {
                    // Unlike the RS601 callbacks, this one does not store the value locally; it
                    // only sends the string built by the parameter's Command method.
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );
            ComboBoxParameter TagDisplayFormatParam = new ComboBoxParameter(AIdx++, Settings_BioProbe.TagDisplayFormat,
                (SettingsParam, SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );
            SingleButtonParameter BioProbeReaderUpdate = new SingleButtonParameter(AIdx++, "Firmware Update:", "Update",
                (string AButtonText) =>
                {
                    // The firmware update is started with a null argument.
                    DeviceManager_BioProbe_StartReaderUpdate(null);
                }
            );

            // Only the reader ID and tag display format hold values; the date/time and update
            // buttons have nothing to refresh.
            DeviceManager_BioProbe_UpdateParamsEvent += delegate (bool F_ShowWarnings)
            {
                ReaderIDParam.UpdateValue(Settings_BioProbe.ReaderID, F_ShowWarnings);
                TagDisplayFormatParam.UpdateValue(Settings_BioProbe.TagDisplayFormat, F_ShowWarnings);
            };
            // A correct clock shows the set-clock wording in the standard colour; a mismatch shows
            // a warning in red on the same button.
            DeviceManager_BioProbe_DateTimeCorrectEvent += delegate (bool IsCorrect)
            {
                if (IsCorrect)
                {
                    SetDateTimeCommand.SetButtonText("Set BioProbe Board Date/Time from Computer Clock", VelnoriaColorTable.Pantone315C(255));
                }
                else
                {
                    SetDateTimeCommand.SetButtonText("BioProbe Board Date/Time Does Not Match Computer Clock", Color.Red);
                }
            };

            return new Control[]
            {
                SetDateTimeCommand, ReaderIDParam, TagDisplayFormatParam, BioProbeReaderUpdate,
            };
        }

        //
        // BioProbe Reports
        //

        private Control[] DeviceManager_BioProbeReports_InitializeSettings()
        {

            int AIdx = 0;
            // Each report button sends a fixed three-letter command ending in a carriage return
            // and keeps no state.
            SingleButtonParameter FullStatusReport = new SingleButtonParameter(AIdx++, "Report Full Status", "Send",
                (string Str) =>
                {
                    DoSendString("RFS\r");
                }
            );
            SingleButtonParameter FirmwareVersionReport = new SingleButtonParameter(AIdx++, "Report Firmware Version", "Send",
                (string Str) =>
                {
                    DoSendString("RFV\r");
                }
            );
            SingleButtonParameter DateTimeReport = new SingleButtonParameter(AIdx++, "Report Reader Date And Time", "Send",
                (string Str) =>
                {
                    DoSendString("RDT\r");
                }
            );
            SingleButtonParameter MemoryStatusReport = new SingleButtonParameter(AIdx++, "Report Reader Memory Status", "Send",
                (string Str) =>
                {
                    DoSendString("RMS\r");
                }
            );
            // The status report delay is sent through its parameter's Command string, like the
            // reader settings.
            NumericParameter StatusReportDelayParam = new NumericParameter(AIdx++, Settings_BioProbe.StatusReportsDelay,
                (SettingsParam, SetValue) =>
                {
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );

            // Only the delay control has a value to reload when Settings_BioProbe changes.
            DeviceManager_BioProbe_UpdateParamsEvent += delegate (bool F_ShowWarnings)
            {
                StatusReportDelayParam.UpdateValue(Settings_BioProbe.StatusReportsDelay, F_ShowWarnings);
            };

            return new Control[]
            {
                FullStatusReport, FirmwareVersionReport, DateTimeReport, MemoryStatusReport, StatusReportDelayParam
            };
        }
    }
}
