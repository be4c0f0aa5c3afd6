/*
 * Handles part of the main window's work for two reader families: a guided firmware update for the
 * master controller and its attached boards, and the settings panels of the multiplexing reader.
 * The update method first gathers the versions that are running now, then shows the file dialog
 * again and again. It re-parses the chosen file and warns about a mismatched device type, an older
 * version or an incompatible power mode before the programming dialog runs. The
 * multiplexing-reader methods build collapsible sections and a header once, then react to
 * connection changes and incoming data. They do this by raising events, which the lambdas
 * registered at build time handle by restyling the controls, and by starting asynchronous settings
 * reads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Management;
using System.Windows.Forms;

namespace DeviceMan
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// The argument may be null; when set, its application path is preferred as the dialog's
        /// starting location. The method always returns to the caller: through a declined warning,
        /// a finished or cancelled programming dialog, or an exception shown in a message box.
        /// </summary>
        private void DeviceManager_IS1001MC_StartReaderUpdate(TS19 SuggestedLocalFirmwareUpdate)
        {
            try
            {
                // Holds the firmware now on the connected hardware, shown to the user in the
                // update dialog. It is filled only as far as each level's application code matches
                // the expected board, so it may stay empty or partial.
                List<tPresentFirmwareListItem> PresentFirmwareList = new List<tPresentFirmwareListItem>();
                // Versions are listed only when settings were read and the controller reported a
                // non-zero application code with an available version; otherwise the user is asked
                // whether to go on without them.
                if (Settings_IS1001MC != null
                    && Settings_IS1001MC.ControllerInformation.AppCode != 0
                    && Settings_IS1001MC.ControllerInformation.FirmwareVersionAvailable)
                {
                    if (Settings_IS1001MC.ControllerInformation.AppCode == TS19.TAppCode.ac1001MASTERCONTROLLER_I_6176)
                    {
                        PresentFirmwareList.Add(new tPresentFirmwareListItem() { 
                            Firmware = TS19.TApplication.DecodeVersionStr(Settings_IS1001MC.ControllerInformation.AppCode, Settings_IS1001MC.ControllerInformation.AppSubCode, Settings_IS1001MC.ControllerInformation.FirmwareVersionMajor, Settings_IS1001MC.ControllerInformation.FirmwareVersionMinor, Settings_IS1001MC.ControllerInformation.FirmwareVersionBuild), 
                            UpToDate = Settings_IS1001MC.ControllerInformation.FirmwareUpToDate });
                        // Gateway and node entries are added only when the gateway reports the
                        // expected code; a different gateway leads to the confirmation below, and
                        // nodes are then not listed at all.
                        if (Settings_IS1001MC.GatewayInformation.AppCode == TS19.TAppCode.ac1001GATEWAY_6208)
                        {
                            PresentFirmwareList.Add(new tPresentFirmwareListItem()
                            {
                                Firmware = TS19.TApplication.DecodeVersionStr(Settings_IS1001MC.GatewayInformation.AppCode, Settings_IS1001MC.GatewayInformation.AppSubCode, Settings_IS1001MC.GatewayInformation.FirmwareVersionMajor, Settings_IS1001MC.GatewayInformation.FirmwareVersionMinor, Settings_IS1001MC.GatewayInformation.FirmwareVersionBuild),
                                UpToDate = Settings_IS1001MC.GatewayInformation.FirmwareUpToDate
                            });
                            if (Settings_IS1001MC.NodeReaderInformation.Length > 0)
                            {
                                for (int i = 0; i < Settings_IS1001MC.NodeReaderInformation.Length; i++)
                                {
                                    if (Settings_IS1001MC.NodeReaderInformation[i].AppCode == TS19.TAppCode.ac1001DUAL1002DIRECTBOARD_6192)
                                    {
                                        // A null up-to-date value marks a node whose version was
                                        // not determined, so it is left out of the list.
                                        if (Settings_IS1001MC.NodeReaderInformation[i].FirmwareUpToDate != null)
                                        {
                                            // The node index is one-based and two hex digits:
                                            // index 0 gives "Node 01", index 9 gives "Node 0A",
                                            // index 15 gives "Node 10".
                                            PresentFirmwareList.Add(new tPresentFirmwareListItem()
                                            {
                                                Firmware = "Node " + (i + 1).ToString("X2") + ": " + TS19.TApplication.DecodeVersionStr(Settings_IS1001MC.NodeReaderInformation[i].AppCode, Settings_IS1001MC.NodeReaderInformation[i].AppSubCode, Settings_IS1001MC.NodeReaderInformation[i].FirmwareVersionMajor, Settings_IS1001MC.NodeReaderInformation[i].FirmwareVersionMinor, Settings_IS1001MC.NodeReaderInformation[i].FirmwareVersionBuild),
                                                UpToDate = Settings_IS1001MC.NodeReaderInformation[i].FirmwareUpToDate
                                            });
                                        }
                                    }
                                }
                            }
                        }
                        else if (System.Windows.Forms.MessageBox.Show(
                             "CBG Board installed in the Master Controller is not supported by Device Manager." + Environment.NewLine +
                             "Do you want to continue and try to update firmware?", "Firmware Update",
                             MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2)
                             != System.Windows.Forms.DialogResult.Yes)
                        {
                            // Each of these early returns leaves the method before any dialog is
                            // shown; all three questions default to No.
                            return;
                        }
                    }
                    else if (System.Windows.Forms.MessageBox.Show(
                            "Connected device type is different from the selected one in Device Manager." + Environment.NewLine +
                            "Do you want to continue and try to update firmware?", "Firmware Update",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2)
                            != System.Windows.Forms.DialogResult.Yes)
                    {
                        return;
                    }
                }
                else if (System.Windows.Forms.MessageBox.Show(
                            "Device Managed was unable to read information from currently connected Master Controller." + Environment.NewLine +
                            "Do you want to continue and try to update firmware?", "Firmware Update",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) 
                            != System.Windows.Forms.DialogResult.Yes)
                {
                    return;
                }
                // Paths of local update files that the compatibility check accepts; these are
                // offered to the dialog as choices.
                List<string> CompatibleFiles = DeviceManager_IS1001MC_GetCompatibleUpdates().Select(x => x.Application.ApplicationPath).ToList();
                string InitialDirectory = "";
                // Precedence for the starting location: the suggested update's path, else the
                // first compatible file, else left empty.
                if (SuggestedLocalFirmwareUpdate != null)
                {
                    InitialDirectory = SuggestedLocalFirmwareUpdate.Application.ApplicationPath;
                }
                else if (CompatibleFiles.Count > 0)
                {
                    InitialDirectory = CompatibleFiles[0];
                }
                string FileSelectFilter = ".s19 files (*.s19)|*.s19";
                FFirmwareUpdate FormFirmwareUpdate = new FFirmwareUpdate(PresentFirmwareList, CompatibleFiles, InitialDirectory, FileSelectFilter);
                // The dialog calls this for each file it wants to describe; an empty load result
                // counts as success and yields the version string, and any other result yields
                // null.
                FormFirmwareUpdate.FormatUpdateDescription += new FFirmwareUpdate.FormatUpdateDescriptionDelegate((string AFileName) =>
                {
                    TS19 S19 = new TS19();
                    if (S19.LoadFromFile(AFileName).Length == 0)
                    {
                        return S19.Application.VersionStr;
                    }
                    else
                    {
                        return null;
                    }
                });
                // Returns the raw load result, so the dialog receives whatever the loader reports;
                // each call parses the file into a new object.
                FormFirmwareUpdate.ValidateFirmwareFile += new FFirmwareUpdate.ValidateFirmwareFileDelegate((string AFileName) =>
                {
                    TS19 S19 = new TS19();
                    return S19.LoadFromFile(AFileName);
                });
                // Each pass re-shows the same dialog. A declined warning (continue) or an invalid
                // file brings it back. A declined erase warning, a reconnect request or any
                // programming result ends the loop.
                while (FormFirmwareUpdate.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The file is parsed again here, not reused from the callbacks, so the checks
                    // and the programming both use exactly the file selected now.
                    TS19 S19 = new TS19();
                    if ((FormFirmwareUpdate.SelectedFilePath != null) && (FormFirmwareUpdate.SelectedFilePath.Length > 0) && (S19.LoadFromFile(FormFirmwareUpdate.SelectedFilePath).Length == 0))
                    {
                        // With no settings object, all device checks are skipped and only the
                        // erase warning stands between selection and programming.
                        if (Settings_IS1001MC != null)
                        {
                            if (S19.Application.AppCode == TS19.TAppCode.ac1001MASTERCONTROLLER_I_6176) // IS1001-MC
                            {
                                // When the controller's own version is unknown, controller
                                // firmware passes without the type or age checks.
                                if (Settings_IS1001MC.ControllerInformation.AppCode != 0 && Settings_IS1001MC.ControllerInformation.FirmwareVersionAvailable)
                                {
                                    // The file already carries the controller code, so this fires
                                    // only when the connected controller reported a different
                                    // code.
                                    if (S19.Application.AppCode != Settings_IS1001MC.ControllerInformation.AppCode)
                                    {
                                        if (System.Windows.Forms.MessageBox.Show(
                                             "Selected firmware is not compatible with the connected Master Controller." + Environment.NewLine +
                                             "Are you sure you want to program this firmware?", "Firmware Update",
                                             MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2)
                                             != System.Windows.Forms.DialogResult.Yes)
                                        {
                                            continue;
                                        }
                                    }
                                    // The age check compares the combined version numbers; an
                                    // equal version counts as not older and passes silently.
                                    if (S19.Application.JoinedVersion < Settings_IS1001MC.ControllerInformation.JoinedVersion)
                                    {
                                        if (System.Windows.Forms.MessageBox.Show(
                                             "Selected firmware version is older than present version." + Environment.NewLine +
                                             "Are you sure you want to program an older version?", "Firmware Update",
                                             MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2)
                                             != System.Windows.Forms.DialogResult.Yes)
                                        {
                                            continue;
                                        }
                                    }
                                }
                            }
                            else if (S19.Application.AppCode == TS19.TAppCode.ac1001GATEWAY_6208) // Gateway
                            {
                                // Mirrors the controller checks, using what the gateway board
                                // reported.
                                if (Settings_IS1001MC.GatewayInformation.AppCode != 0 && Settings_IS1001MC.GatewayInformation.FirmwareVersionAvailable)        
                                {
                                    if (S19.Application.AppCode != Settings_IS1001MC.GatewayInformation.AppCode)
                                    {
                                        if (System.Windows.Forms.MessageBox.Show(
                                             "Selected firmware is not compatible with the Gateway board in the connected Master Controller." + Environment.NewLine +
                                             "Are you sure you want to program this firmware?", "Firmware Update",
                                             MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2)
                                             != System.Windows.Forms.DialogResult.Yes)
                                        {
                                            continue;
                                        }
                                    }
                                    if (S19.Application.JoinedVersion < Settings_IS1001MC.GatewayInformation.JoinedVersion)
                                    {
                                        if (System.Windows.Forms.MessageBox.Show(
                                             "Selected firmware version is older than present version." + Environment.NewLine +
                                             "Are you sure you want to program an older version?", "Firmware Update",
                                             MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2)
                                             != System.Windows.Forms.DialogResult.Yes)
                                        {
                                            continue;
                                        }
                                    }
                                }
                            }
                            else if (S19.Application.AppCode == TS19.TAppCode.ac1001DUAL1002DIRECTBOARD_6192) // Node
                            {
                                // The check applies only when the power-mode parameter is valid.
                                // Mode 0 accepts major versions 1 or 3, and mode 1 accepts 2 or 4.
                                // Example: mode 0 with major version 2 triggers the warning, while
                                // mode 1 with major version 2 passes. Any other mode value passes
                                // without a check.
                                if (Settings_IS1001MC.PowerMode.ParamValid && ((Settings_IS1001MC.PowerMode.ParamValue == decimal.Zero && S19.Application.AppMajVersion != 1 && S19.Application.AppMajVersion != 3) || (Settings_IS1001MC.PowerMode.ParamValue == decimal.One && S19.Application.AppMajVersion != 2 && S19.Application.AppMajVersion != 4)))
                                {
                                    if (System.Windows.Forms.MessageBox.Show(
                                         "Selected firmware is not compatible with the configured Master Controller input power mode." + Environment.NewLine +
                                         "Are you sure you want to program this firmware?", "Firmware Update",
                                         MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2)
                                         != System.Windows.Forms.DialogResult.Yes)
                                    {
                                        continue;
                                    }
                                }
                            }
                            else
                            {
                                // Firmware whose code matches none of the three known boards
                                // always needs explicit confirmation.
                                if (System.Windows.Forms.MessageBox.Show(
                                     "Selected firmware is not compatible with the connected Master Controller." + Environment.NewLine +
                                     "Are you sure you want to program this firmware?", "Firmware Update",
                                     MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2)
                                     != System.Windows.Forms.DialogResult.Yes)
                                {
                                    continue;
                                }
                            }
                        }
                        // Unlike the earlier questions, this one defaults to Yes, and answering No
                        // leaves the loop instead of returning to file selection.
                        if (System.Windows.Forms.MessageBox.Show(
                             "Updating firmware may erase Tags and Status Reports memory." + Environment.NewLine +
                             "Do you want to continue now?", "Firmware Update",
                             MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1)
                             != System.Windows.Forms.DialogResult.Yes)
                        {
                            break;
                        }
                        // The programming dialog gets the parsed file and the current port and
                        // speed. It reaches the link only through the two callbacks, which report
                        // the connection state and send bytes.
                        FormAppProg FormAppProgramming = new FormAppProg();
                        FormAppProgramming.S19 = S19;
                        FormAppProgramming.CommPortSettings.ComPort = CurrentCommunicationPortStr;
                        FormAppProgramming.CommPortSettings.ComSpeed = CurrentCommunicationSpeedStr;
                        FormAppProgramming.IsConnectedEvent += new FormAppProg.IsConnectedDelegate(() =>
                        {
                            return IsConnected;
                        });
                        FormAppProgramming.DataSendEvent += new FormAppProg.DataSendDelegate((byte[] AData, int ALen) =>
                        {
                            _doSendArray(AData, ALen);
                        });
                        // Received programming data is routed to the dialog only while it is open;
                        // the removal after ShowDialog matches because delegates compare equal by
                        // target and method.
                        ApplicationProgrammingDataReceivedEvent += new ApplicationProgrammingDataReceivedDelegate(FormAppProgramming.DataReceivedEvent);
                        DialogResult Result = FormAppProgramming.ShowDialog(this);
                        ApplicationProgrammingDataReceivedEvent -= new ApplicationProgrammingDataReceivedDelegate(FormAppProgramming.DataReceivedEvent);
                        // A reconnect request takes priority over the dialog result: communication
                        // is stopped and the update flow ends.
                        if (FormAppProgramming.F_ReconnectReq) // Requested will reconnect
                        {
                            DoStop();
                            break;
                        }
                        else if (Result == System.Windows.Forms.DialogResult.OK)
                        {
                            if (IsConnected)
                            {
                                // Deadlines count from the moment programming ended, not from now:
                                // 15 seconds for the controller, 20 for the gateway board and 10
                                // for a node. Time already spent in the dialog's closing is thus
                                // counted in. Other codes get no wait.
                                DateTime ACorrectDateTime = FormAppProgramming.ProgrammingEndTime;
                                if (S19.Application.AppCode == TS19.TAppCode.ac1001MASTERCONTROLLER_I_6176)
                                {
                                    DoWaitWithProcessForm("Firmware Update", "Waiting for IS1001-MC to finish restarting ...",
                                        ACorrectDateTime.AddSeconds(15));
                                }
                                else if (S19.Application.AppCode == TS19.TAppCode.ac1001GATEWAY_6208)
                                {
                                    DoWaitWithProcessForm("Firmware Update", "Waiting for CBG Board to finish restarting ...",
                                        ACorrectDateTime.AddSeconds(20));
                                }
                                else if (S19.Application.AppCode == TS19.TAppCode.ac1001DUAL1002DIRECTBOARD_6192)
                                {
                                    DoWaitWithProcessForm("Firmware Update", "Waiting for node to finish restarting ...",
                                        ACorrectDateTime.AddSeconds(10));
                                }
                                // A fresh settings object replaces the one read before
                                // programming, and listeners are told before the asynchronous read
                                // starts again.
                                Settings_IS1001MC = new SettingsManager_IS1001MC.tSettings();
                                DeviceManager_IS1001MC_UpdateParamsEvent?.Invoke(false);
                                DeviceManager_IS1001MC_GetSettingsAsync();
                                break;
                            }
                            else
                            {
                                // When the link is down after programming, the connection routine
                                // is run instead of waiting and re-reading here.
                                DeviceManager_IS1001MC_DoUponConnection();
                                break;
                            }
                        }
                        else // Requested to quit
                        {
                            break;
                        }
                    }
                    else // Not a valid firmware file
                    {
                        // Shown when no path was chosen or the file fails to load; the loop then
                        // shows the file dialog again.
                        System.Windows.Forms.MessageBox.Show(DeviceManager_InvalidFirmwareMessage,
                            "Firmware Update", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    }
                }
            }
            catch (Exception E)
            {
                // Any exception ends the whole update flow, including the retry loop, after its
                // message is shown.
                System.Windows.Forms.MessageBox.Show("Error updating firmware:" + Environment.NewLine +
                    E.Message, "Firmware Update", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// Builds the reader's user interface into the given panel. It adds an accordion with one
        /// section per panel found on the design-time tab pages, plus a header with a title and a
        /// refresh button. The two parts are in separate try blocks, so a failure in one still lets
        /// the other run.
        /// </summary>
        private void DeviceManager_IS1001MUX_InitializeGUI(Panel APanel)
        {
            try
            {
                APanel.Controls.Add(DeviceControlAccordion_IS1001MUX);
                // Tab pages serve only as containers at design time; their panels are moved into
                // the accordion, and their captions become section titles.
                foreach (TabPage ATabPage in tabControlDeviceControlIS1001MUX.TabPages)
                {
                    foreach (Control AControl in ATabPage.Controls)
                    {
                        if (AControl is Panel)
                        {
                            Panel APanelControl = AControl as Panel;
                            // Layout is suspended while the settings controls are added and while
                            // the panel is wrapped, then resumed once.
                            APanelControl.SuspendLayout();
                            if (APanelControl.Name.Equals(panelDeviceControlIS1001MUXMUX.Name))
                            {
                                // Each builder's sequence is reversed before AddRange, so the
                                // controls end up in the panel in the opposite order to that
                                // returned; keep this in mind when changing any builder's order.
                                APanelControl.Controls.AddRange(DeviceManager_IS1001MUX_Reader_InitializeSettings().Reverse().ToArray());
                            }
                            else if (APanelControl.Name.Equals(panelDeviceControlIS1001MUXDetectionTuning.Name))
                            {
                                APanelControl.Controls.AddRange(DeviceManager_IS1001MUX_DetectionTuning_InitializeSettings().Reverse().ToArray());
                            }
                            else if (APanelControl.Name.Equals(panelDeviceControlIS1001MUXAntennas.Name))
                            {
                                APanelControl.Controls.AddRange(DeviceManager_IS1001MUX_IndividualAntenna_InitializeSettings().Reverse().ToArray());
                            }
                            else if (APanelControl.Name.Equals(panelDeviceControlIS1001MUXComm.Name))
                            {
                                APanelControl.Controls.AddRange(DeviceManager_IS1001MUX_Communication_InitializeSettings().Reverse().ToArray());
                            }
                            else if (APanelControl.Name.Equals(panelDeviceControlIS1001MUXMemory.Name))
                            {
                                APanelControl.Controls.AddRange(DeviceManager_IS1001MUX_Memory_InitializeSettings().Reverse().ToArray());
                            }
                            else if (APanelControl.Name.Equals(panelDeviceControlIS1001MUXReports.Name))
                            {
                                APanelControl.Controls.AddRange(DeviceManager_IS1001MUX_Reports_InitializeSettings().Reverse().ToArray());
                            }
                            else if (APanelControl.Name.Equals(panelDeviceControlIS1001MUXDiags.Name))
                            {
                                APanelControl.Controls.AddRange(DeviceManager_IS1001MUX_Diags_InitializeSettings().Reverse().ToArray());
                            }
                            // The returned checkbox toggles the section; it is kept in the shared
                            // list so tab changes can uncheck every section.
                            CheckBox ANewCheckBox = DeviceManager_AddDeviceAccordionPanel(DeviceControlAccordion_IS1001MUX, APanelControl, ATabPage.Text);
                            DeviceControlAccordionControls_IS1001MUX.Add(ANewCheckBox);
                            // The panel name in Tag is the key the checked-changed handlers
                            // compare against to know which section was toggled.
                            ANewCheckBox.Tag = APanelControl.Name;
                            ANewCheckBox.CheckedChanged += new EventHandler(DeviceManager_AccordionCheckBoxCheckedChanged);
                            APanelControl.ResumeLayout();
                            // On every connection change, each section is unchecked. It stays
                            // toggleable only while connected, and it is greyed out while
                            // disconnected.
                            DeviceManager_IS1001MUX_ConnectionEvent += new DeviceManager_ConnectionEventHandler((bool IsConnected) =>
                            {
                                ANewCheckBox.Checked = false;
                                ANewCheckBox.AutoCheck = IsConnected;
                                ANewCheckBox.ForeColor = IsConnected ? Color.White : Color.FromArgb(255,166,166,166);
                            });
                            if (APanelControl.Name.Equals(panelDeviceControlIS1001MUXMUX.Name))
                            {
                                // Only the main reader section tracks date and time: it turns red
                                // when the time is reported wrong while connected, and grey when
                                // disconnected.
                                DeviceManager_IS1001MUX_DateTimeCorrectEvent += new DeviceManager_DateTimeCorrectEventHandler((bool IsCorrect) =>
                                {
                                    // Uses the form's own connection state, since this event
                                    // carries only the date/time result.
                                    ANewCheckBox.ForeColor = this.IsConnected ? (IsCorrect ? Color.White : Color.Red) : Color.FromArgb(255, 166, 166, 166);
                                });
                                // Raised once right away so the section starts with the "correct"
                                // colouring before any real date/time report arrives.
                                DeviceManager_IS1001MUX_DateTimeCorrectEvent?.Invoke(true);
                            }
                        }
                    }
                }
            }
            catch { }
            try
            {
                // The header is a 32-pixel strip docked to the top, holding a filled, coloured
                // inner panel that carries the title and the refresh button.
                Panel EncabezadoPanel = new Panel();
                EncabezadoPanel.Dock = DockStyle.Top;
                EncabezadoPanel.Padding = new Padding(5, 2, 5, 0);
                EncabezadoPanel.Size = new System.Drawing.Size(100, 32);
                EncabezadoPanel.TabIndex = 0;
                APanel.Controls.Add(EncabezadoPanel);

                Panel FondoPanel = new Panel();
                FondoPanel.Dock = DockStyle.Fill;
                FondoPanel.BackColor = VelnoriaColorTable.Pantone533C(255);
                FondoPanel.Padding = new Padding(10, 0, 18, 0);
                FondoPanel.TabIndex = 0;
                EncabezadoPanel.Controls.Add(FondoPanel);

                VelnoriaLabel_DeviceType ATitleLabel = new VelnoriaLabel_DeviceType();
                // The title is looked up by casting the reader type to an int index into the
                // type-name array.
                ATitleLabel.Text = tReader.ReaderTypeStr[(int)tReader.ReaderType.IS1001MUX];
                ATitleLabel.BackColor = System.Drawing.Color.Transparent;
                ATitleLabel.Dock = DockStyle.Fill;
                ATitleLabel.TabIndex = 0;
                FondoPanel.Controls.Add(ATitleLabel);
                // Flat, borderless and with transparent colours, so only the image shows; the
                // hover and press colours match the header background, so clicking gives no visual
                // change.
                Button RefreshButton = new Button();
                RefreshButton.BackColor = System.Drawing.Color.Transparent;
                RefreshButton.ForeColor = System.Drawing.Color.Transparent;
                RefreshButton.FlatAppearance.MouseDownBackColor = VelnoriaColorTable.Pantone533C(255);
                RefreshButton.FlatAppearance.MouseOverBackColor = VelnoriaColorTable.Pantone533C(255);
                RefreshButton.Dock = DockStyle.Right;
                RefreshButton.FlatAppearance.BorderSize = 0;
                RefreshButton.FlatStyle = FlatStyle.Flat;
                RefreshButton.Image = DeviceMan.Properties.Resources.Refresh;
                RefreshButton.Location = new System.Drawing.Point(276, 0);
                RefreshButton.Size = new System.Drawing.Size(32, 32);
                RefreshButton.TabIndex = 1;
                RefreshButton.UseVisualStyleBackColor = true;
                RefreshButton.Click += new System.EventHandler((object sender, EventArgs e) =>
                {
                    DeviceManager_IS1001MUX_RefreshSettings();
                });
                FondoPanel.Controls.Add(RefreshButton);
                // While disconnected, the title is disabled and the refresh button is hidden, so a
                // refresh can only be started with a live connection.
                DeviceManager_IS1001MUX_ConnectionEvent += new DeviceManager_ConnectionEventHandler((bool IsConnected) =>
                {
                    ATitleLabel.Enabled = IsConnected;
                    RefreshButton.Visible = IsConnected;
                });
            }
            catch { }


        }

        /// <summary>
        /// Starts a settings read when one of this reader's sections is opened and the settings are
        /// neither fully valid nor already checked. Unchecking and tags naming other panels do
        /// nothing; any exception, for example from a null settings object, is ignored.
        /// </summary>
        private void DeviceManager_IS1001MUX_AccordionCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (sender is CheckBox)
                {
                    CheckBox ACheckBoxControl = sender as CheckBox;
                    if (ACheckBoxControl != null)
                    {
                        if (ACheckBoxControl.Tag is string)
                        {
                            string AValue = ACheckBoxControl.Tag as string;
                            if (AValue != null)
                            {
                                if (AValue.Equals(panelDeviceControlIS1001MUXMUX.Name) || 
                                    AValue.Equals(panelDeviceControlIS1001MUXDetectionTuning.Name) ||
                                    AValue.Equals(panelDeviceControlIS1001MUXAntennas.Name) ||
                                    AValue.Equals(panelDeviceControlIS1001MUXComm.Name) ||
                                    AValue.Equals(panelDeviceControlIS1001MUXMemory.Name) ||
                                    AValue.Equals(panelDeviceControlIS1001MUXReports.Name) ||
                                    AValue.Equals(panelDeviceControlIS1001MUXDiags.Name))
                                {
                                    // The two flags stop a read from being repeated on every
                                    // opening once settings are complete or have already been
                                    // checked.
                                    if (ACheckBoxControl.Checked && !Settings_IS1001MUX.AllValid && !Settings_IS1001MUX.SettingsChecked)
                                    {
                                        DeviceManager_IS1001MUX_GetSettingsAsync();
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
        /// Forwards the timer tick to whatever subscribed; with no subscribers it does nothing.
        /// </summary>
        private void DeviceManager_IS1001MUX_SystemTimerTick()
        {
            DeviceManager_IS1001MUX_SystemTimerEvent?.Invoke();
        }

        /// <summary>
        /// The order matters. The low-level protocol is enabled before listeners react, and the
        /// sections are reset by the connection event. The settings are replaced and listeners
        /// notified, and only then is the asynchronous read started.
        /// </summary>
        private void DeviceManager_IS1001MUX_DoUponConnection()
        {
            F_EnableVelnoriaLowLevelProtocol = true;
            DeviceManager_IS1001MUX_ConnectionEvent?.Invoke(true);
            Settings_IS1001MUX = new SettingsManager_IS1001MUX.tSettings();
            DeviceManager_IS1001MUX_UpdateParamsEvent?.Invoke(false);
            DeviceManager_IS1001MUX_GetSettingsAsync();
        }

        /// <summary>
        /// Mirrors the connection routine without a read: the protocol is disabled, sections are
        /// greyed and unchecked, and settings are cleared.
        /// </summary>
        private void DeviceManager_IS1001MUX_DoUponDisconnection()
        {
            F_EnableVelnoriaLowLevelProtocol = false;
            DeviceManager_IS1001MUX_ConnectionEvent?.Invoke(false);
            Settings_IS1001MUX = new SettingsManager_IS1001MUX.tSettings();
            DeviceManager_IS1001MUX_UpdateParamsEvent?.Invoke(false);
        }

        /// <summary>
        /// Unchecking raises each checkbox's checked-changed handler, but no read starts, because
        /// reads are started only on checking; null entries in the list are skipped.
        /// </summary>
        private void DeviceManager_IS1001MUX_DoUponEnteringDMTab()
        {
            foreach (CheckBox ACheckBox in DeviceControlAccordionControls_IS1001MUX)
            {
                if (ACheckBox != null)
                {
                    ACheckBox.Checked = false;
                }
            }
        }

        private void DeviceManager_IS1001MUX_DoUponLeavingDMTab()
        {
            foreach (CheckBox ACheckBox in DeviceControlAccordionControls_IS1001MUX)
            {
                if (ACheckBox != null)
                {
                    ACheckBox.Checked = false;
                }
            }
        }

        /// <summary>
        /// Both matches are case-sensitive and need the leading space. " All Antennas Tuning
        /// Complete" does not contain " Antenna Tuning Complete", so each phrase is tested
        /// separately. The follow-up runs before the raw text is forwarded, and the text is always
        /// forwarded.
        /// </summary>
        private void DeviceManager_IS1001MUX_ProcessReceived(string AString)
        {
            if (AString.Contains(" All Antennas Tuning Complete") || AString.Contains(" Antenna Tuning Complete"))
            {
                DeviceManager_IS1001MUX_DoAfterFullTune();
            }
            DeviceManager_IS1001MUX_DataReceivedEvent?.Invoke(AString);
        }

        /// <summary>
        /// Plain forwarders of single bytes and low-level frames to subscribers; nothing is
        /// buffered here.
        /// </summary>
        private void DeviceManager_IS1001MUX_ProcessByteReceived(byte AByte)
        {
            DeviceManager_IS1001MUX_ByteReceivedEvent?.Invoke(AByte);
        }

        private void DeviceManager_IS1001MUX_ProcessLowLevelReceived(byte[] ABuffer)
        {
            DeviceManager_IS1001MUX_LowLevelDataReceivedEvent?.Invoke(ABuffer);
        }

        /// <summary>
        /// Same reset and read as on connection, except that the update-parameters event is not
        /// raised first.
        /// </summary>
        private void DeviceManager_IS1001MUX_RefreshSettings()
        {
            Settings_IS1001MUX = new SettingsManager_IS1001MUX.tSettings();
            DeviceManager_IS1001MUX_GetSettingsAsync();
        }

    }
}
