/*
 * The master controller's part of the per-reader dispatch in MainForm.DeviceManager.cs: it builds
 * the controller's panel once (one collapsible section per design-time tab page and a header with
 * the title and a refresh button), then reacts to connection changes, tab changes and incoming
 * data. The sections' controls come from the builders in MainForm.Init.IS1001MC.cs, the settings
 * reads from MainForm_IS1001MC.cs.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DeviceMan
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Builds the controller's user interface into the given panel: an accordion with one
        /// section per panel found on the design-time tab pages, plus a header with a title and a
        /// refresh button. The two parts are in separate try blocks, so a failure in one still lets
        /// the other run.
        /// </summary>
        private void DeviceManager_IS1001MC_InitializeGUI(Panel APanel)
        {
            try
            {
                // The accordion goes into the host panel before the loop runs. If a later section
                // throws and the catch below swallows the exception, the accordion is still in
                // place.
                APanel.Controls.Add(DeviceControlAccordion_IS1001MC);
                // Tab pages serve only as design-time containers. Each panel found on them is
                // moved into the accordion as one section, and the page caption becomes the
                // section title.
                foreach (TabPage ATabPage in tabControlDeviceControlIS1001MC.TabPages)
                {
                    foreach (Control AControl in ATabPage.Controls)
                    {
                        // Controls on a tab page that are not panels are skipped, so they get no
                        // section.
                        if (AControl is Panel)
                        {
                            Panel APanelControl = AControl as Panel;
                            // Layout stays suspended while the builder's controls are added and
                            // the panel is wrapped into the accordion. It is resumed once, after
                            // the handler is attached.
                            APanelControl.SuspendLayout();
                            // Panels are matched by name against the design-time fields. A panel
                            // matching none of the seven names still becomes a section, just
                            // without builder controls.
                            if (APanelControl.Name.Equals(panelDeviceControlIS1001MCMC.Name))
                            {
                                // Each builder's sequence is reversed before AddRange, so the
                                // controls land in the panel in the opposite order to the one
                                // returned. Keep this in mind when reordering a builder's output.
                                APanelControl.Controls.AddRange(DeviceManager_IS1001MC_Controller_InitializeSettings().Reverse().ToArray());
                            }
                            else if (APanelControl.Name.Equals(panelDeviceControlIS1001MCAllNodes.Name))
                            {
                                APanelControl.Controls.AddRange(DeviceManager_IS1001MC_AllNodes_InitializeSettings().Reverse().ToArray());
                            }
                            else if (APanelControl.Name.Equals(panelDeviceControlIS1001MCNodes.Name))
                            {
                                // The node builder fills the navigator, status and parameter
                                // sub-panels itself and returns nothing to add here.
                                APanelControl.Controls.AddRange(DeviceManager_IS1001MC_IndividualNode_InitializeSettings().Reverse().ToArray());
                            }
                            else if (APanelControl.Name.Equals(panelDeviceControlIS1001MCComm.Name))
                            {
                                APanelControl.Controls.AddRange(DeviceManager_IS1001MC_Communication_InitializeSettings().Reverse().ToArray());
                            }
                            else if (APanelControl.Name.Equals(panelDeviceControlIS1001MCMemory.Name))
                            {
                                APanelControl.Controls.AddRange(DeviceManager_IS1001MC_Memory_InitializeSettings().Reverse().ToArray());
                            }
                            else if (APanelControl.Name.Equals(panelDeviceControlIS1001MCReports.Name))
                            {
                                APanelControl.Controls.AddRange(DeviceManager_IS1001MC_Reports_InitializeSettings().Reverse().ToArray());
                            }
                            else if (APanelControl.Name.Equals(panelDeviceControlIS1001MCDiags.Name))
                            {
                                APanelControl.Controls.AddRange(DeviceManager_IS1001MC_Diags_InitializeSettings().Reverse().ToArray());
                            }
                            // The panel name in Tag tells the checked-changed handler which
                            // section was toggled.
                            CheckBox ANewCheckBox = DeviceManager_AddDeviceAccordionPanel(DeviceControlAccordion_IS1001MC, APanelControl, ATabPage.Text);
                            // The list keeps every section checkbox so the tab-entry and tab-leave
                            // routines can collapse all of them.
                            DeviceControlAccordionControls_IS1001MC.Add(ANewCheckBox);
                            ANewCheckBox.Tag = APanelControl.Name;
                            ANewCheckBox.CheckedChanged += new EventHandler(DeviceManager_AccordionCheckBoxCheckedChanged);
                            APanelControl.ResumeLayout();
                            // Any connection change collapses the section; while disconnected it
                            // cannot be opened and is drawn grey.
                            DeviceManager_IS1001MC_ConnectionEvent += new DeviceManager_ConnectionEventHandler((bool IsConnected) =>
                            {
                                // Unchecking here runs the checked-changed handler, but no read
                                // starts, since reads are started only on checking.
                                ANewCheckBox.Checked = false;
                                // With AutoCheck off, clicks no longer toggle the box, while code
                                // can still set Checked.
                                ANewCheckBox.AutoCheck = IsConnected;
                                // The same grey is used by the clock handler below, so a
                                // disconnected controller section looks like the others.
                                ANewCheckBox.ForeColor = IsConnected ? Color.White : Color.FromArgb(255, 166, 166, 166);
                            });
                            if (APanelControl.Name.Equals(panelDeviceControlIS1001MCMC.Name))
                            {
                                // Only the controller section tracks the controller clock: red
                                // when it is reported wrong while connected.
                                DeviceManager_IS1001MC_DateTimeCorrectEvent += new DeviceManager_DateTimeCorrectEventHandler((bool IsCorrect) =>
                                {
                                    // The form's own connection state is read because the event
                                    // carries only the clock result. While disconnected, grey wins
                                    // over red.
                                    ANewCheckBox.ForeColor = this.IsConnected ? (IsCorrect ? Color.White : Color.Red) : Color.FromArgb(255, 166, 166, 166);
                                });
                                // Raised once right away so the section starts with the
                                // correct-clock colouring before any real report arrives. Every
                                // handler already subscribed to the event runs too.
                                DeviceManager_IS1001MC_DateTimeCorrectEvent?.Invoke(true);
                            }
                        }
                    }
                }
            }
            catch { }
            // The header is built in its own try block, so it still appears when building the
            // sections failed.
            try
            {
                // The header is a 32-pixel strip docked to the top. It holds a filled, coloured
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
                ATitleLabel.Text = tReader.ReaderTypeStr[(int)tReader.ReaderType.IS1001MC];
                ATitleLabel.BackColor = System.Drawing.Color.Transparent;
                ATitleLabel.Dock = DockStyle.Fill;
                ATitleLabel.TabIndex = 0;
                FondoPanel.Controls.Add(ATitleLabel);

                Button RefreshButton = new Button();
                // Transparent colours on a flat, borderless button leave only the image visible.
                // The hover and press colours equal the header background, so pointing at or
                // pressing the button shows no change.
                RefreshButton.BackColor = System.Drawing.Color.Transparent;
                RefreshButton.ForeColor = System.Drawing.Color.Transparent;
                RefreshButton.FlatAppearance.MouseDownBackColor = VelnoriaColorTable.Pantone533C(255);
                RefreshButton.FlatAppearance.MouseOverBackColor = VelnoriaColorTable.Pantone533C(255);
                RefreshButton.Dock = DockStyle.Right;
                RefreshButton.FlatAppearance.BorderSize = 0;
                RefreshButton.FlatStyle = FlatStyle.Flat;
                RefreshButton.Image = DeviceMan.Properties.Resources.Refresh;
                // Because the button is docked to the right, layout places it at the strip's right
                // edge, whatever this location says.
                RefreshButton.Location = new System.Drawing.Point(276, 0);
                RefreshButton.Size = new System.Drawing.Size(32, 32);
                RefreshButton.TabIndex = 1;
                RefreshButton.UseVisualStyleBackColor = true;
                // A click discards the current settings and starts a fresh read; see the refresh
                // routine at the end.
                RefreshButton.Click += new System.EventHandler((object sender, EventArgs e) =>
                {
                    DeviceManager_IS1001MC_RefreshSettings();
                });
                FondoPanel.Controls.Add(RefreshButton);
                // While disconnected, the title is disabled and the refresh button hidden, so a
                // refresh can only be started with a live connection.
                DeviceManager_IS1001MC_ConnectionEvent += new DeviceManager_ConnectionEventHandler((bool IsConnected) =>
                {
                    ATitleLabel.Enabled = IsConnected;
                    RefreshButton.Visible = IsConnected;
                });
            }
            catch { }
        }

        /// <summary>
        /// Starts a settings read when one of the controller's sections is opened and the settings
        /// are neither fully valid nor already checked.
        /// </summary>
        private void DeviceManager_IS1001MC_AccordionCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            // Any exception, for example from a null settings object, is swallowed, and the toggle
            // simply starts no read.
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
                                // Only tags naming one of the seven controller sections count.
                                // Tags naming other panels fall through and do nothing.
                                if (AValue.Equals(panelDeviceControlIS1001MCMC.Name) ||
                                    AValue.Equals(panelDeviceControlIS1001MCAllNodes.Name) ||
                                    AValue.Equals(panelDeviceControlIS1001MCNodes.Name) ||
                                    AValue.Equals(panelDeviceControlIS1001MCComm.Name) ||
                                    AValue.Equals(panelDeviceControlIS1001MCMemory.Name) ||
                                    AValue.Equals(panelDeviceControlIS1001MCReports.Name) ||
                                    AValue.Equals(panelDeviceControlIS1001MCDiags.Name))
                                {
                                    // The read starts only on checking. The two flags stop a
                                    // repeat read on each opening once the settings are complete
                                    // or have already been checked.
                                    if (ACheckBoxControl.Checked && !Settings_IS1001MC.AllValid && !Settings_IS1001MC.SettingsChecked)
                                    {
                                        DeviceManager_IS1001MC_GetSettingsAsync();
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
        /// Forwards the timer tick to whatever subscribed; with no subscribers nothing happens.
        /// </summary>
        private void DeviceManager_IS1001MC_SystemTimerTick()
        {
            DeviceManager_IS1001MC_SystemTimerEvent?.Invoke();
        }

        /// <summary>
        /// The low-level protocol is enabled and the sections reset before the settings are
        /// replaced, the controls cleared and the read started.
        /// </summary>
        private void DeviceManager_IS1001MC_DoUponConnection()
        {
            F_EnableVelnoriaLowLevelProtocol = true;
            // The connection event runs before the settings are replaced. Its handlers uncheck
            // every section and make it toggleable again.
            DeviceManager_IS1001MC_ConnectionEvent?.Invoke(true);
            // A new, empty settings object discards every value read during any earlier
            // connection, so the flags checked on opening start cleared.
            Settings_IS1001MC = new SettingsManager_IS1001MC.tSettings();
            // Listeners are notified with false before the read begins, so they update from the
            // empty settings.
            DeviceManager_IS1001MC_UpdateParamsEvent?.Invoke(false);
            // The read is started last, only after the protocol flag, the sections and the
            // settings are all reset.
            DeviceManager_IS1001MC_GetSettingsAsync();
        }

        /// <summary>
        /// Mirrors the connection routine without a read: the protocol is disabled, sections are
        /// unchecked, locked and greyed, and the settings are cleared.
        /// </summary>
        private void DeviceManager_IS1001MC_DoUponDisconnection()
        {
            F_EnableVelnoriaLowLevelProtocol = false;
            DeviceManager_IS1001MC_ConnectionEvent?.Invoke(false);
            Settings_IS1001MC = new SettingsManager_IS1001MC.tSettings();
            DeviceManager_IS1001MC_UpdateParamsEvent?.Invoke(false);
        }

        /// <summary>
        /// Entering and leaving the tab do the same thing: every listed section is collapsed and
        /// null entries are skipped. None of these unchecks starts a read.
        /// </summary>
        private void DeviceManager_IS1001MC_DoUponEnteringDMTab()
        {
            foreach (CheckBox ACheckBox in DeviceControlAccordionControls_IS1001MC)
            {
                if (ACheckBox != null)
                {
                    ACheckBox.Checked = false;
                }
            }
        }

        private void DeviceManager_IS1001MC_DoUponLeavingDMTab()
        {
            foreach (CheckBox ACheckBox in DeviceControlAccordionControls_IS1001MC)
            {
                if (ACheckBox != null)
                {
                    ACheckBox.Checked = false;
                }
            }
        }

        /// <summary>
        /// The text, byte and frame receivers hand their data to subscribers unchanged. Nothing is
        /// parsed or buffered here, and with no subscribers the data is dropped.
        /// </summary>
        private void DeviceManager_IS1001MC_ProcessReceived(string AString)
        {
            DeviceManager_IS1001MC_DataReceivedEvent?.Invoke(AString);
        }

        private void DeviceManager_IS1001MC_ProcessByteReceived(byte AByte)
        {
            DeviceManager_IS1001MC_ByteReceivedEvent?.Invoke(AByte);
        }

        private void DeviceManager_IS1001MC_ProcessLowLevelReceived(byte[] ABuffer)
        {
            DeviceManager_IS1001MC_LowLevelDataReceivedEvent?.Invoke(ABuffer);
        }

        /// <summary>
        /// This is the same reset and read as on connection, but neither the connection event nor
        /// the update-parameters event is raised, so the sections keep their state.
        /// </summary>
        private void DeviceManager_IS1001MC_RefreshSettings()
        {
            Settings_IS1001MC = new SettingsManager_IS1001MC.tSettings();
            DeviceManager_IS1001MC_GetSettingsAsync();
        }
    }
}
