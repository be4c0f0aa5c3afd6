/*
 * Builds and runs the device-manager settings panels for two reader types. For the HPR Plus reader
 * it builds report-request buttons and interval controls, reads the reader's settings or erases
 * its memory behind a modal progress dialog, and offers to save a bundled newer firmware file. For
 * the IS1001 it fills accordion sections with settings controls and adds a title bar with a
 * refresh button. It also reacts to connection, disconnection, tab changes and received data by
 * raising events that those controls subscribe to. Settings_HPRPlus and Settings_IS1001 hold the
 * last-read settings, and the UpdateParamsEvent handlers copy them into the controls, so the
 * settings object must be assigned before that event is raised.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Forms;
using static DeviceMan.MainForm;
using static DeviceMan.SettingsManager_Layouts;

namespace DeviceMan
{
    public partial class MainForm : Form
    {
        #region // Settings_HPRPlus

        /// <summary>
        /// Returns the HPR Plus report controls in display order and subscribes a refresh handler
        /// to DeviceManager_HPRPlus_UpdateParamsEvent; each call adds another handler, so the panel
        /// should be built once.
        /// </summary>
        Control[] DeviceManager_HPRPlusReports_InitializeSettings()
        {
            // The running counter gives each control its position index, matching the order of the
            // returned array.
            int i = 0;
            // The button text argument is ignored; each report button sends one fixed command
            // string ending in a carriage return.
            var AReport_SettingsParam = new SingleButtonParameter(i++, "Settings Report", "Send",
                (str) =>
                {
                    DoSendString("sla\r");
                }
            );
            var AReport_FirmwareVersionParam = new SingleButtonParameter(i++, "Firmware Version Report", "Send",
                (str) =>
                {
                    DoSendString("rfv\r");
                }
            );
            var AReport_HardwareVersionParam = new SingleButtonParameter(i++, "Hardware Version Report", "Send",
                (str) =>
                {
                    DoSendString("rhv\r");
                }
            );
            var AReport_PowerStatusParam = new SingleButtonParameter(i++, "Power Information Report", "Send",
                (str) =>
                {
                    DoSendString("pow\r");
                }
            );
            // The numeric controls are seeded from the current settings entry, and on change the
            // parameter itself formats the command for the new value.
            NumericParameter StatusReportIntervalParam = new NumericParameter(i++, Settings_HPRPlus.StatusReportInterval,
                (AParam, AValue) =>
                {
                    DoSendString(AParam.Command(AValue));
                }
            );
            NumericParameter NoiseReportIntervalParam = new NumericParameter(i++, Settings_HPRPlus.NoiseReportInterval,
                (AParam, AValue) =>
                {
                    DoSendString(AParam.Command(AValue));
                }
            );
            // The handler reads Settings_HPRPlus when it is raised, not when it is built, so
            // replacing the settings object and then raising the event refreshes both interval
            // controls; the flag is passed through to decide whether warnings are shown.
            DeviceManager_HPRPlus_UpdateParamsEvent += (F_ShowWarnings) =>
            {
                StatusReportIntervalParam.UpdateValue(Settings_HPRPlus.StatusReportInterval, F_ShowWarnings);
                NoiseReportIntervalParam.UpdateValue(Settings_HPRPlus.NoiseReportInterval, F_ShowWarnings);
            };
            return new Control[]
            {
                AReport_SettingsParam,
                AReport_FirmwareVersionParam,
                AReport_HardwareVersionParam,
                AReport_PowerStatusParam,
                StatusReportIntervalParam,
                NoiseReportIntervalParam,
            };
        }

        /// <summary>
        /// The settings manager returns a data handler (AMethod) that is attached to
        /// DeviceManager_HPRPlus_DataReceivedEvent only while the modal progress dialog is open.
        /// Its callbacks send bytes and strings to the reader, toggle the dialog's animation and
        /// finally deliver the result. Cancelling only signals the token and changes the dialog
        /// message; the dialog is closed by the completion callback.
        /// </summary>
        void DeviceManager_HPRPlus_GetSettingsAsync()
        {
            var cts = new CancellationTokenSource();
            AProcessForm = new FProcess("HPRPlus Settings")
            {
                Message = "Reading present HPR Plus reader settings...",
                OnCancel = () =>
                {
                    AProcessForm.SetMessage("Cancelling...");
                    cts.Cancel();
                    return false;
                }
            };
            var AMethod = SettingsManager_HPRPlus.StartReadingSettingsAsync(cts.Token, AByte =>
            {
                DoThreadSendByte(AByte);
            }, AString =>
            {
                DoThreadSendString(AString);
            }, (IsActive) =>
            {
                // Invoke runs the animation change on the form's UI thread, which is required if
                // the callback arrives from a worker thread.
                this.Invoke(new MethodInvoker(() =>
                {
                    AProcessForm?.AnimationVisible(IsActive);
                }));
            }, (IsSuccess, ASettings) =>
            {
                // The dialog is closed in its own Invoke first, so ShowDialog returns and the
                // handler is detached; the settings update and message boxes run in a second
                // queued call after that.
                this.Invoke(new MethodInvoker(() =>
                {
                    AProcessForm?.Close();
                }));
                this.Invoke(new MethodInvoker(() =>
                {
                    // The returned settings are stored and pushed to the controls with warnings on
                    // even when the read failed, so the panel always reflects whatever was read.
                    Settings_HPRPlus = ASettings;
                    DeviceManager_HPRPlus_UpdateParamsEvent?.Invoke(true);
                    if (IsSuccess)
                    {
                        if (!ASettings.AllValid)
                        {
                            MessageBox.Show(ASettings.ErrorMessage + "\r\n\r\nDisplayed settings may be inaccurate.", "HPR Plus Reader Settings", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        // The firmware check is skipped while live diagnostics run; if the user
                        // saved a newer firmware file, the check returns true and the session is
                        // stopped.
                        if (!F_LiveDiagsActive)
                        {
                            if (DeviceManager_HPRPlus_CheckNewerFirmware())
                            {
                                DoStop();
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show("Unable to communicate with HPR Plus reader or connected device is of an incorrect type.\r\n\r\nVerify selected reader type and connection settings.", "HPR Plus Reader Settings", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }));
            });
            // Attaching before ShowDialog and detaching after it limits the reader to data
            // received while the dialog is open, because ShowDialog blocks until the completion
            // callback closes it.
            DeviceManager_HPRPlus_DataReceivedEvent += AMethod;
            AProcessForm.ShowDialog();
            DeviceManager_HPRPlus_DataReceivedEvent -= AMethod;
        }

        /// <summary>
        /// Asks for a Yes/No confirmation, then runs the erase through the same pattern as the
        /// settings read: cancel token, modal progress dialog, and a data handler attached only
        /// while the dialog is shown. The completion callback shows the returned message with an
        /// information icon on success or an error icon on failure.
        /// </summary>
        void DeviceManager_HPRPlus_EraseEntireMemory()
        {
            var title = "HPR Plus Reader Memory Erase";
            if (MessageBox.Show("Erase entire reader memory?", title, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                var cts = new CancellationTokenSource();
                AProcessForm = new FProcess(title)
                {
                    Message = "Erasing memory...",
                    OnCancel = () =>
                    {
                        AProcessForm.SetMessage("Cancelling...");
                        cts.Cancel();
                        return false;
                    }
                };
                var AMethod = SettingsManager_HPRPlus.StartErasingEntireMemoryAsync(cts.Token, AString =>
                {
                    DoThreadSendString(AString);
                }, (IsActive) =>
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        AProcessForm?.AnimationVisible(IsActive);
                    }));
                }, (IsSuccess, MessageStr) =>
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        AProcessForm?.Close();
                    }));
                    this.Invoke(new MethodInvoker(() =>
                    {
                        MessageBox.Show(MessageStr, title, MessageBoxButtons.OK, IsSuccess ? MessageBoxIcon.Information : MessageBoxIcon.Error);
                    }));
                });
                DeviceManager_HPRPlus_DataReceivedEvent += AMethod;
                AProcessForm.ShowDialog();
                DeviceManager_HPRPlus_DataReceivedEvent -= AMethod;
            }
        }

        /// <summary>
        /// Turns every HPR Plus entry of the auto-update catalog into an update record carrying its
        /// version numbers and local file path, with an empty description and DateTime.MinValue as
        /// date. The result is empty when no reader settings have been read, when the catalog is
        /// null, or when any step throws. No version filtering is done here.
        /// </summary>
        List<tHIDFirmwareUpdate> DeviceManager_HPRPlus_GetCompatibleUpdates()
        {
            try
            {
                var AList = new List<tHIDFirmwareUpdate>();
                if (Settings_HPRPlus != null)
                {
                    if (DeviceManager_FirmwareAutoUpdates != null)
                    {
                        var AComplete_List = DeviceManager_FirmwareAutoUpdates.Reader_HPRPlus;
                        foreach (var AVersion in AComplete_List)
                        {
                            AList.Add(new tHIDFirmwareUpdate(AVersion.FirmwareVersionMajor, AVersion.FirmwareVersionMinor, AVersion.FirmwareVersionBuild, "", DateTime.MinValue)
                            {
                                UpdateFilePath = AVersion.LocalFilePath,
                            });
                        }
                    }
                }
                return AList;
            }
            catch { }
            return new List<tHIDFirmwareUpdate>();
        }

        /// <summary>
        /// Returns true only when a newer firmware file was copied to a location the user chose. It
        /// sets FirmwareUpToDate to false if any catalog version is newer and to true if none is;
        /// the flag is left unchanged when the reader's version is unavailable or the catalog is
        /// empty. Example: reader JoinedVersion 10 and catalog versions 9, 12 and 15 give BList
        /// {12, 15}, AMax 15, and the file of version 15 is offered.
        /// </summary>
        bool DeviceManager_HPRPlus_CheckNewerFirmware()
        {
            try
            {
                if (Settings_HPRPlus != null)
                {
                    if (Settings_HPRPlus.ReaderInformation.FirmwareVersionAvailable)
                    {
                        var AList = DeviceManager_HPRPlus_GetCompatibleUpdates();
                        if (AList.Count > 0)
                        {
                            var BList = AList.Where(x => x.JoinedVersion > Settings_HPRPlus.ReaderInformation.JoinedVersion).ToList();
                            if (BList.Count > 0)
                            {
                                Settings_HPRPlus.ReaderInformation.FirmwareUpToDate = false;
                                var AMax = BList.Max(x => x.JoinedVersion);
                                var AVersion = BList.FirstOrDefault(x => x.JoinedVersion == AMax);
                                // Because of the short-circuit, the prompt appears only when the
                                // bundled file exists on disk; answering No or Cancel, or a
                                // missing file, falls through and returns false with
                                // FirmwareUpToDate still false.
                                if (File.Exists(AVersion.UpdateFilePath) && (MessageBox.Show("Newer HPR Plus reader firmware version is available.\r\nIt is recommended to update the reader to ensure proper operation.\r\n\r\nDownload the new firmware now?", "Firmware Update", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Information) == DialogResult.Yes))
                                {
                                    var xls = new SaveFileDialog();
                                    xls.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
                                    xls.Filter = "Firmware Files (*.bin)|*.bin|All files (*.*)|*.*";
                                    xls.FilterIndex = 1;
                                    xls.RestoreDirectory = true;
                                    xls.CheckFileExists = false;
                                    xls.AddExtension = true;
                                    xls.DefaultExt = "bin";
                                    xls.OverwritePrompt = true;
                                    xls.Title = "HPR Plus Firmware Download";
                                    // The save dialog proposes the bundled file's own name;
                                    // OverwritePrompt together with Copy's overwrite flag lets an
                                    // existing file be replaced after confirmation.
                                    xls.FileName = Path.GetFileName(AVersion.UpdateFilePath);
                                    if (xls.ShowDialog() == DialogResult.OK)
                                    {
                                        // firmware file available in local folder. Save a local copy to a desired location
                                        File.Copy(AVersion.UpdateFilePath, xls.FileName, true);
                                        // A true result makes the settings-read completion
                                        // callback call DoStop.
                                        return true;
                                    }
                                }
                            }
                            else
                            {
                                Settings_HPRPlus.ReaderInformation.FirmwareUpToDate = true;
                            }
                        }
                    }
                }
            }
            catch (Exception AException)
            {
                // Any exception in the check or the copy is shown to the user, and the method then
                // returns false.
                MessageBox.Show("Unable to download firmware file:\r\n" + AException.Message, "Firmware Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return false;
        }

        #endregion

        #region // Settings_IS1001

        /// <summary>
        /// Adds the IS1001 accordion to APanel and turns each Panel found on the IS1001 tab pages
        /// into an accordion section: panels whose name matches one of the six known sections are
        /// filled with the controls of that section, and every panel gets a header checkbox titled
        /// with its tab's text. A second step then builds the title bar with the reader type name
        /// and a refresh button.
        /// </summary>
        void DeviceManager_IS1001_InitializeGUI(Panel APanel)
        {
            // add dynamic tab controls for all Dynamic_Panels found on accordion
            try
            {
                APanel.Controls.Add(DeviceControlAccordion_IS1001);
                // create and add controls to settings tabs
                foreach (TabPage ATab in tabControlDeviceControlIS1001.TabPages)
                {
                    foreach (Control AGroup in ATab.Controls)
                    {
                        if (AGroup is Panel)
                        {
                            var APanelGroup = AGroup as Panel;
                            // Layout is suspended while the controls are added and resumed once at
                            // the end, so the panel is laid out only once.
                            APanelGroup.SuspendLayout();
                            if (APanelGroup.Name.Equals(panelDeviceControlIS1001Reader.Name))
                            {
                                // The initializer's array is reversed before it is added, so the
                                // control built last is added first.
                                APanelGroup.Controls.AddRange(DeviceManager_IS1001Reader_InitializeSettings().Reverse().ToArray());
                            }
                            else if (APanelGroup.Name.Equals(panelDeviceControlIS1001Antenna.Name))
                            {
                                APanelGroup.Controls.AddRange(DeviceManager_IS1001Antenna_InitializeSettings().Reverse().ToArray());
                            }
                            else if (APanelGroup.Name.Equals(panelDeviceControlIS1001Comm.Name))
                            {
                                APanelGroup.Controls.AddRange(DeviceManager_IS1001Comm_InitializeSettings().Reverse().ToArray());
                            }
                            else if (APanelGroup.Name.Equals(panelDeviceControlIS1001Memory.Name))
                            {
                                APanelGroup.Controls.AddRange(DeviceManager_IS1001Memory_InitializeSettings().Reverse().ToArray());
                            }
                            else if (APanelGroup.Name.Equals(panelDeviceControlIS1001Reports.Name))
                            {
                                APanelGroup.Controls.AddRange(DeviceManager_IS1001Reports_InitializeSettings().Reverse().ToArray());
                            }
                            else if (APanelGroup.Name.Equals(panelDeviceControlIS1001Diags.Name))
                            {
                                APanelGroup.Controls.AddRange(DeviceManager_IS1001Diags_InitializeSettings().Reverse().ToArray());
                            }
                            // Any Panel gets a header checkbox, even one that matches none of the
                            // six names. The Tag stores the panel name so that checkbox handlers
                            // can tell which section was toggled.
                            var ANewCheckBox = DeviceManager_AddDeviceAccordionPanel(DeviceControlAccordion_IS1001, APanelGroup, ATab.Text);
                            DeviceControlAccordionControls_IS1001.Add(ANewCheckBox);
                            ANewCheckBox.Tag = APanelGroup.Name;
                            ANewCheckBox.CheckedChanged += DeviceManager_AccordionCheckBoxCheckedChanged;
                            APanelGroup.ResumeLayout();
                            // On connect or disconnect, each section is collapsed; user toggling
                            // is allowed only while connected, and the text is white when
                            // connected and grey when not.
                            DeviceManager_IS1001_ConnectionEvent += (IsConnected) =>
                            {
                                ANewCheckBox.Checked = false;
                                ANewCheckBox.AutoCheck = IsConnected;
                                ANewCheckBox.ForeColor = IsConnected ? Color.White : Color.FromArgb(0xFF, 0xA6, 0xA6, 0xA6);
                            };
                            // The Reader section header is also tied to the date/time state: red
                            // while connected with a wrong reader clock, white when it matches,
                            // grey when disconnected.
                            if (APanelGroup.Name.Equals(panelDeviceControlIS1001Reader.Name))
                            {
                                DeviceManager_IS1001_DateTimeCorrectEvent += (IsCorrect) =>
                                {
                                    ANewCheckBox.ForeColor = this.IsConnected ? (IsCorrect ? Color.White : Color.Red) : Color.FromArgb(0xFF, 0xA6, 0xA6, 0xA6);
                                };
                                // At this point the Reader settings initializer has already
                                // subscribed its own date/time handler, so this call also sets the
                                // initial date/time button text and colour.
                                DeviceManager_IS1001_DateTimeCorrectEvent?.Invoke(true);
                            }
                        }
                    }
                }
            }
            catch { }

            // deduce accordion title label
            try
            {
                // The title bar is built in a separate try block, so it is still attempted if
                // building the sections threw; an exception there ends that loop without any
                // message.
                var APanelTitleContainer = new Panel()
                {
                    Dock = DockStyle.Top,
                    Padding = new Padding(0x05, 0x02, 0x05, 0x00),
                    Size = new Size(0x64, 0x20),
                    TabIndex = 0,
                };
                APanel.Controls.Add(APanelTitleContainer);
                var APanelTitle = new Panel()
                {
                    Dock = DockStyle.Fill,
                    BackColor = VelnoriaColorTable.Pantone533C(0xFF),
                    Padding = new Padding(0x0A, 0x00, 0x12, 0x00),
                    TabIndex = 0,
                };
                APanelTitleContainer.Controls.Add(APanelTitle);
                var ATitleLabel = new VelnoriaLabel_DeviceType()
                {
                    Text = tReader.ReaderTypeStr[(int)tReader.ReaderType.IS1001],
                    BackColor = Color.Transparent,
                    Dock = DockStyle.Fill,
                    TabIndex = 0,
                };
                APanelTitle.Controls.Add(ATitleLabel);
                var RefreshButton = new Button()
                {
                    BackColor = Color.Transparent,
                    ForeColor = Color.Transparent,
                    FlatAppearance =
                    {
                        MouseDownBackColor = VelnoriaColorTable.Pantone533C(0xFF),
                        MouseOverBackColor = VelnoriaColorTable.Pantone533C(0xFF),
                        BorderSize = 0,
                    },
                    Dock = DockStyle.Right,
                    FlatStyle = FlatStyle.Flat,
                    Image = Properties.Resources.Refresh,
                    Location = new Point(0x114, 0x00),
                    Size = new Size(0x20, 0x20),
                    TabIndex = 1,
                    UseVisualStyleBackColor = true,
                };
                // The refresh button discards the stored settings and starts a new read; it is
                // visible only while connected.
                RefreshButton.Click += new EventHandler((object sender, EventArgs e) =>
                {
                    DeviceManager_IS1001_RefreshSettings();
                });
                APanelTitle.Controls.Add(RefreshButton);
                DeviceManager_IS1001_ConnectionEvent += (IsConnected) =>
                {
                    ATitleLabel.Enabled = IsConnected;
                    RefreshButton.Visible = IsConnected;
                };
            }
            catch { }
        }

        /// <summary>
        /// When one of the six IS1001 section headers is checked, a settings read starts, but only
        /// if the stored settings are neither all valid nor already checked. Unchecking a header,
        /// an unknown tag or a non-checkbox sender does nothing, and exceptions are swallowed.
        /// </summary>
        void DeviceManager_IS1001_AccordionCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (sender is CheckBox)
                {
                    var ACheckBox = sender as CheckBox;
                    if (ACheckBox != null)
                    {
                        if (ACheckBox.Tag is string)
                        {
                            var AString = ACheckBox.Tag as string;
                            if (AString != null)
                            {
                                if (AString.Equals(panelDeviceControlIS1001Reader.Name)
                                    || AString.Equals(panelDeviceControlIS1001Antenna.Name)
                                    || AString.Equals(panelDeviceControlIS1001Comm.Name)
                                    || AString.Equals(panelDeviceControlIS1001Memory.Name)
                                    || AString.Equals(panelDeviceControlIS1001Reports.Name)
                                    || AString.Equals(panelDeviceControlIS1001Diags.Name)
                                    )
                                {
                                    if (ACheckBox.Checked)
                                    {
                                        if (!Settings_IS1001.AllValid && !Settings_IS1001.SettingsChecked)
                                        {
                                            DeviceManager_IS1001Reader_GetSettingsAsync();
                                        }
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
        /// Forwards the form's system timer tick to any IS1001 subscribers.
        /// </summary>
        void DeviceManager_IS1001_SystemTimerTick()
        {
            DeviceManager_IS1001_SystemTimerEvent?.Invoke();
        }

        /// <summary>
        /// The order matters: the low-level protocol is enabled, the connection event unlocks the
        /// section headers, and the settings are reset to a fresh object. The controls are then
        /// refreshed from that object without warnings before the real read begins, so stale values
        /// from a previous reader are not shown.
        /// </summary>
        void DeviceManager_IS1001_DoUponConnection()
        {
            F_EnableVelnoriaLowLevelProtocol = true;
            DeviceManager_IS1001_ConnectionEvent?.Invoke(true);
            Settings_IS1001 = new SettingsManager_IS1001.tSettings();
            DeviceManager_IS1001_UpdateParamsEvent?.Invoke(false);
            DeviceManager_IS1001Reader_GetSettingsAsync();
        }

        /// <summary>
        /// Mirrors the connection setup without starting a read: the protocol is disabled, the
        /// headers are locked and collapsed, and the controls are reset to empty settings.
        /// </summary>
        void DeviceManager_IS1001_DoUponDisconnection()
        {
            F_EnableVelnoriaLowLevelProtocol = false;
            DeviceManager_IS1001_ConnectionEvent?.Invoke(false);
            Settings_IS1001 = new SettingsManager_IS1001.tSettings();
            DeviceManager_IS1001_UpdateParamsEvent?.Invoke(false);
        }

        /// <summary>
        /// Entering or leaving the tab collapses every IS1001 section; null entries in the list are
        /// skipped.
        /// </summary>
        void DeviceManager_IS1001_DoUponEnteringDMTab()
        {
            foreach (var AControl in DeviceControlAccordionControls_IS1001)
            {
                if (AControl != null) { AControl.Checked = false; }
            }
        }

        void DeviceManager_IS1001_DoUponLeavingDMTab()
        {
            foreach (var AControl in DeviceControlAccordionControls_IS1001)
            {
                if (AControl != null) { AControl.Checked = false; }
            }
        }

        /// <summary>
        /// A line reporting a finished antenna tune triggers the after-tune step before the text is
        /// passed on to the data-received subscribers.
        /// </summary>
        void DeviceManager_IS1001_ProcessReceived(string AString)
        {
            if (AString.Contains(" Antenna Tuned: TPh = "))
            {
                DeviceManager_IS1001Reader_DoAfterFullTune();
            }
            DeviceManager_IS1001_DataReceivedEvent?.Invoke(AString);
        }

        void DeviceManager_IS1001_ProcessByteReceived(byte AByte)
        {
            DeviceManager_IS1001_ByteReceivedEvent?.Invoke(AByte);
        }

        void DeviceManager_IS1001_ProcessLowLevelReceived(byte[] ABuffer)
        {
            DeviceManager_IS1001_LowLevelDataReceivedEvent?.Invoke(ABuffer);
        }

        /// <summary>
        /// The settings object is replaced before the read, so the read starts from settings that
        /// are not yet valid.
        /// </summary>
        void DeviceManager_IS1001_RefreshSettings()
        {
            Settings_IS1001 = new SettingsManager_IS1001.tSettings();
            DeviceManager_IS1001Reader_GetSettingsAsync();
        }

        #region // Settings_IS1001Reader

        /// <summary>
        /// Builds the IS1001 Reader section controls in display order and subscribes handlers to
        /// DeviceManager_IS1001_UpdateParamsEvent and DeviceManager_IS1001_DateTimeCorrectEvent.
        /// Most controls send the parameter's own command when they change; the voltage and standby
        /// controls build their commands here.
        /// </summary>
        private Control[] DeviceManager_IS1001Reader_InitializeSettings()
        {
            int i = 0;
            // The date/time button starts with empty text; its caption and colour come from the
            // DeviceManager_IS1001_DateTimeCorrectEvent handler further down.
            var ASetDateTimeCommand = new SingleButtonCommand(i++, "", () =>
            {
                DeviceManager_IS1001Reader_SetDateTimeAsync(tMessageType.MTShort);
            });
            var AOperationModeSetting = new ComboBoxParameter(i++, Settings_IS1001.OperationMode, (AParam, AValue) =>
            {
                DoSendString(AParam.Command(AValue));
            });
            var AReaderIDParam = new NumericParameter(i++, Settings_IS1001.ReaderID, (AParam, AValue) =>
            {
                DoSendString(AParam.Command(AValue));
            });
            var AReaderBeeperParam = new ToggleSwitchParameter(i++, Settings_IS1001.ReaderBeeper, (AParam, AValue) =>
            {
                DoSendString(AParam.Command(AValue));
            });
            var ATagDisplayFormatParam = new ComboBoxParameter(i++, Settings_IS1001.TagDisplayFormat, (AParam, AValue) =>
            {
                DoSendString(AParam.Command(AValue));
            });
            var ASyncModeParam = new ComboBoxParameter(i++, Settings_IS1001.SyncMode, (AParam, AValue) =>
            {
                DoSendString(AParam.Command(AValue));
            });
            // Both voltages are checked before sending: low must be 16–24, high 17–25, low below
            // high, and high no more than 5 above low. Example: 18 and 22 sends "RSV18,22\r"; 18
            // and 24 fails the check because 18+5 = 23 is below 24 and shows the activation error;
            // 20 and 20 fails the less-than check and shows the deactivation error.
            var AAutoStandbyVoltagesParam = new DoubleNumericParameter(i++, "Auto Standby Voltages:", Settings_IS1001.AutoStandbyVoltageLow, Settings_IS1001.AutoStandbyVoltageHigh, (SettingsParam1, SetValue1, SettingsParam2, SetValue2) =>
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
            // The picker value is stored as whole hours after DateTimePicker.MinimumDateTime, and
            // the start time and duration are always sent together. Example: a start 7 hours after
            // the minimum with a duration of 3 sends "RPS07,03\r"; the int cast drops any
            // fractional hour.
            var AStandbyStartTimeParam = new DateTimeParameter(i++, "HH:00:00", Settings_IS1001.StandbyStartTime, (SettingsParam, SetValue) =>
            {
                Settings_IS1001.StandbyStartTime.ParamValue = (decimal)(SetValue - DateTimePicker.MinimumDateTime).TotalHours;
                DoSendString("RPS" + ((int)Settings_IS1001.StandbyStartTime.ParamValue).ToString("D2") + "," + ((int)Settings_IS1001.StandbyDuration.ParamValue).ToString("D2") + "\r");
            })
            {
                ParamWidth = 100,
            };
            // Same as the start time, but this handler stores the duration and resends it together
            // with the start time currently stored.
            var AStandbyDurationParam = new DateTimeParameter(i++, "HH:00:00", Settings_IS1001.StandbyDuration, (SettingsParam, SetValue) =>
            {
                Settings_IS1001.StandbyDuration.ParamValue = (decimal)(SetValue - DateTimePicker.MinimumDateTime).TotalHours;
                DoSendString("RPS" + ((int)Settings_IS1001.StandbyStartTime.ParamValue).ToString("D2") + "," + ((int)Settings_IS1001.StandbyDuration.ParamValue).ToString("D2") + "\r");
            })
            {
                ParamWidth = 100,
            };
            var AIdlingTimeParam = new NumericParameter(i++, Settings_IS1001.IdlingTime, (AParam, AValue) =>
            {
                DoSendString(AParam.Command(AValue));
            });
            var AUpdateCommand = new SingleButtonParameter(i++, "Firmware Update:", "Update", (AButtonText) =>
            {
                // The reader firmware update is started with a null argument.
                DeviceManager_IS1001_StartReaderUpdate(null);
            });
            var AResetDefaultsCommand = new SingleButtonParameter(i++, "Reset To Factory Default Parameters:", "Reset", (AButtonText) =>
            {
                DeviceManager_IS1001Reader_ResetFactoryDefaults();
            });
            // Rebuilds every Reader control from Settings_IS1001 whenever the event is raised. The
            // voltage limits are overridden before the values are loaded, as the existing note
            // explains.
            DeviceManager_IS1001_UpdateParamsEvent += (F_ShowWarnings) =>
            {
                AOperationModeSetting.UpdateValue(Settings_IS1001.OperationMode, F_ShowWarnings);
                AReaderIDParam.UpdateValue(Settings_IS1001.ReaderID, F_ShowWarnings);
                AReaderBeeperParam.UpdateValue(Settings_IS1001.ReaderBeeper, F_ShowWarnings);
                ATagDisplayFormatParam.UpdateValue(Settings_IS1001.TagDisplayFormat, F_ShowWarnings);
                ASyncModeParam.UpdateValue(Settings_IS1001.SyncMode, F_ShowWarnings);
                // On a model whose name contains "12V" the voltage ranges are pinned to single
                // values (10 and 11) before the values are loaded, so that loading does not fall
                // outside the allowed limits; any other model gets the parameters' own ranges back.
                if (Settings_IS1001.ReaderModel.ParamValid && Settings_IS1001.ReaderModel.ParamValue.Contains("12V"))
                {
                    AAutoStandbyVoltagesParam.OverrideMinMax1(10, 10);
                    AAutoStandbyVoltagesParam.OverrideMinMax2(11, 11);
                }
                else
                {
                    AAutoStandbyVoltagesParam.OverrideMinMax1(Settings_IS1001.AutoStandbyVoltageLow.MinimumValue, Settings_IS1001.AutoStandbyVoltageLow.MaximumValue);
                    AAutoStandbyVoltagesParam.OverrideMinMax2(Settings_IS1001.AutoStandbyVoltageHigh.MinimumValue, Settings_IS1001.AutoStandbyVoltageHigh.MaximumValue);
                }
                AAutoStandbyVoltagesParam.UpdateValues(Settings_IS1001.AutoStandbyVoltageLow, Settings_IS1001.AutoStandbyVoltageHigh, F_ShowWarnings);
                // The voltage pair can be edited only when the model is known and its name lacks
                // "12V"; an unread model also disables it.
                AAutoStandbyVoltagesParam.Enabled = (Settings_IS1001.ReaderModel.ParamValid && !Settings_IS1001.ReaderModel.ParamValue.Contains("12V"));
                // The converter is the inverse of the set handler: a stored value of 7 becomes
                // DateTimePicker.MinimumDateTime plus 7 hours, which the picker shows in its
                // HH:00:00 format.
                AStandbyStartTimeParam.UpdateValue(Settings_IS1001.StandbyStartTime, F_ShowWarnings, (x) =>
                {
                    return DateTimePicker.MinimumDateTime.AddHours((double)x);
                });
                AStandbyDurationParam.UpdateValue(Settings_IS1001.StandbyDuration, F_ShowWarnings, (x) =>
                {
                    return DateTimePicker.MinimumDateTime.AddHours((double)x);
                });
                AIdlingTimeParam.UpdateValue(Settings_IS1001.IdlingTime, F_ShowWarnings);
            };
            // The date/time button shows a normal caption when the reader clock matches the
            // computer and a red mismatch warning when it does not.
            DeviceManager_IS1001_DateTimeCorrectEvent += (IsCorrect) =>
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
            // The array follows the index order given by the counter; the GUI initializer reverses
            // it before adding the controls to the panel.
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

        #endregion

        #endregion
    }
}
