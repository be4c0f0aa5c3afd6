/*
 * Builds the pocket device's section of the device-manager screen and keeps it in step with the
 * connection. Initialization moves the panels from the pocket tab pages into an accordion, fills
 * the reader and memory panels with settings controls, and adds a title bar with a refresh button.
 * The accordion headers and the title bar subscribe to DeviceManager_Pocket_ConnectionEvent, so
 * connecting or disconnecting changes their look and availability. Connecting, disconnecting and
 * refreshing replace Settings_Pocket with a new settings object; connecting and refreshing then
 * start an asynchronous settings read. Entering or leaving the tab collapses every section, and
 * received strings go to DeviceManager_Pocket_DataReceivedEvent.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DeviceMan
{
    partial class MainForm
    {
        /// <summary>
        /// The two try blocks are independent and both discard any exception, so a failure while
        /// building the accordion still lets the title bar be added, and a failure in either leaves
        /// that part only partly built without any error being reported.
        /// </summary>
        private void DeviceManager_Pocket_InitializeGUI(Panel APanel)
        {
            try
            {
                APanel.Controls.Add(DeviceControlAccordion_Pocket);

                // Only Panel children of each tab page become accordion sections; every other
                // control on the page is skipped.
                foreach(TabPage ATabPage in tabControlDeviceControlPocket.TabPages)
                {
                    foreach(Control AControl in ATabPage.Controls)
                    {
                        if(AControl is Panel)
                        {
                            Panel TempPanel = AControl as Panel;
                            TempPanel.SuspendLayout();

                            if(TempPanel.Name.Equals(panelDeviceControlPocketReader.Name))
                            {
                                // The settings controls are reversed before AddRange, so they
                                // enter the panel's Controls collection in the opposite order to
                                // the one the settings method returns.
                                TempPanel.Controls.AddRange(DeviceManager_PocketReader_InitializeSettings().Reverse().ToArray());
                            }
                            else if(TempPanel.Name.Equals(panelDeviceControlPocketMemory.Name))
                            {
                                TempPanel.Controls.AddRange(DeviceManager_PocketMemory_InitializeSettings().Reverse().ToArray());
                            }

                            // The returned check box is the header of the new section, and the tab
                            // page text becomes its caption.
                            CheckBox TempAccordionCheckBox = DeviceManager_AddDeviceAccordionPanel(DeviceControlAccordion_Pocket, TempPanel, ATabPage.Text);
                            DeviceControlAccordionControls_Pocket.Add(TempAccordionCheckBox);
                            TempAccordionCheckBox.Tag = TempPanel.Name; //save related panel name (original in the tab) in the check box
                            TempAccordionCheckBox.CheckedChanged += DeviceManager_AccordionCheckBoxCheckedChanged;
                            TempPanel.ResumeLayout(); //panel needs to be fully initialized before we add it to a different layout

                            // TempAccordionCheckBox is declared inside the loop, so each handler
                            // captures its own header; on every connection change the section
                            // collapses, AutoCheck stops clicks from expanding it while
                            // disconnected, and the text turns grey.
                            DeviceManager_Pocket_ConnectionEvent += (bool IsConnected) => {
                                TempAccordionCheckBox.Checked = false;
                                TempAccordionCheckBox.AutoCheck = IsConnected;     
                                TempAccordionCheckBox.ForeColor = IsConnected ? Color.White : Color.FromArgb(255, 166, 166, 166);
                            };
                        }
                    }
                }
            }
            catch
            {
            }

            //device title
            try
            {
                // A 32-pixel strip docked to the top holds the device title and the refresh
                // button.
                Panel DevicePanel = new Panel();
                DevicePanel.Dock = DockStyle.Top;
                DevicePanel.Padding = new Padding(5, 2, 5, 0);
                DevicePanel.Size = new Size(100, 32);
                DevicePanel.TabIndex = 0;
                APanel.Controls.Add(DevicePanel);

                Panel DeviceTopPanel = new Panel();
                DeviceTopPanel.Dock = DockStyle.Fill;
                DeviceTopPanel.BackColor = VelnoriaColorTable.Pantone533C(255);
                DeviceTopPanel.Padding = new Padding(10, 0, 18, 0);
                DeviceTopPanel.TabIndex = 0;
                DevicePanel.Controls.Add(DeviceTopPanel);

                VelnoriaLabel_DeviceType ATitleLabel = new VelnoriaLabel_DeviceType();
                ATitleLabel.Text = tReader.ReaderTypeStr[8];
                ATitleLabel.BackColor = Color.Transparent;
                ATitleLabel.Dock = DockStyle.Fill;
                ATitleLabel.TabIndex = 0;
                DeviceTopPanel.Controls.Add(ATitleLabel);

                Button RefreshButton = new Button();
                RefreshButton.BackColor = Color.Transparent;
                RefreshButton.ForeColor = Color.Transparent;
                // The pressed and hover colours match the strip's background, so the flat button
                // shows no highlight.
                RefreshButton.FlatAppearance.MouseDownBackColor = VelnoriaColorTable.Pantone533C(255);
                RefreshButton.FlatAppearance.MouseOverBackColor = VelnoriaColorTable.Pantone533C(255);
                RefreshButton.Dock = DockStyle.Right;
                RefreshButton.FlatAppearance.BorderSize = 0;
                RefreshButton.FlatStyle = FlatStyle.Flat;
                RefreshButton.Image = global::DeviceMan.Properties.Resources.Refresh;
                RefreshButton.Location = new Point(276, 0);
                RefreshButton.Size = new Size(32, 32);
                RefreshButton.TabIndex = 1;
                RefreshButton.UseVisualStyleBackColor = true;
                // Refreshing drops the settings held so far and reads them again from the device.
                RefreshButton.Click += (object sender, EventArgs e) =>
                {
                    DeviceManager_Pocket_RefreshSettings();
                };
                DeviceTopPanel.Controls.Add(RefreshButton);

                // When disconnected, the title is disabled and the refresh button is hidden.
                DeviceManager_Pocket_ConnectionEvent += (bool IsConnected) => {
                    ATitleLabel.Enabled = IsConnected;
                    RefreshButton.Visible = IsConnected;                    
                };
            }
            catch
            {
            }
        }

        /// <summary>
        /// A settings read starts only when the reader or memory section is expanded and the
        /// current settings are neither all valid nor already checked; collapsing a section or
        /// opening another one does nothing, and any exception is discarded.
        /// </summary>
        private void DeviceManager_Pocket_AccordionCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if(sender is CheckBox)
                {
                    CheckBox TempCheckBox = sender as CheckBox;

                    if(TempCheckBox != null)
                    {
                        if(TempCheckBox.Tag is string)
                        {
                            string TempPanelName = TempCheckBox.Tag as string;

                            if(TempPanelName != null)
                            {
                                if(TempPanelName.Equals(panelDeviceControlPocketReader.Name) || TempPanelName.Equals(panelDeviceControlPocketMemory.Name))
                                {
                                    if(TempCheckBox.Checked && !Settings_Pocket.AllValid && !Settings_Pocket.SettingsChecked)
                                    {
                                        DeviceManager_PocketReader_GetSettingsAsync();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        private void DeviceManager_Pocket_SystemTimerTick()
        {
        }

        /// <summary>
        /// The connection event goes first so the sections and title are unlocked before the
        /// settings are reset, the parameter views are told with false, and the asynchronous read
        /// begins.
        /// </summary>
        private void DeviceManager_Pocket_DoUponConnection()
        {
            DeviceManager_Pocket_ConnectionEvent?.Invoke(true);

            Settings_Pocket = new SettingsManager_Pocket.tSettings();
            DeviceManager_Pocket_UpdateParamsEvent?.Invoke(false);

            DeviceManager_PocketReader_GetSettingsAsync();
        }

        /// <summary>
        /// Same reset as on connection, but no settings read follows, and the connection event
        /// locks and collapses the sections first.
        /// </summary>
        private void DeviceManager_Pocket_DoUponDisconnection()
        {
            DeviceManager_Pocket_ConnectionEvent?.Invoke(false);

            Settings_Pocket = new SettingsManager_Pocket.tSettings();
            DeviceManager_Pocket_UpdateParamsEvent?.Invoke(false);
        }

        /// <summary>
        /// Each section starts collapsed when the tab is shown; null entries in the list are
        /// skipped.
        /// </summary>
        private void DeviceManager_Pocket_DoUponEnteringDMTab()
        {
            foreach(CheckBox ACheckBox in DeviceControlAccordionControls_Pocket)
            {
                if(ACheckBox != null)
                {
                    ACheckBox.Checked = false;
                }
            }
        }

        /// <summary>
        /// Collapses every section when the tab is left, so no section stays open while the tab is
        /// hidden.
        /// </summary>
        private void DeviceManager_Pocket_DoUponLeavingDMTab()
        {
            foreach(CheckBox ACheckBox in DeviceControlAccordionControls_Pocket)
            {
                if(ACheckBox != null)
                {
                    ACheckBox.Checked = false;
                }
            }
        }

        /// <summary>
        /// If no handler is subscribed, the received string is dropped.
        /// </summary>
        private void DeviceManager_Pocket_ProcessReceived(string AString)
        {
            DeviceManager_Pocket_DataReceivedEvent?.Invoke(AString);
        }

        private void DeviceManager_Pocket_ProcessByteReceived(Byte AByte)
        {
        }

        private void DeviceManager_Pocket_ProcessLowLevelReceived(Byte[] ABuffer)
        {
        }

        /// <summary>
        /// The settings object is replaced before the read, so values from before the refresh are
        /// not kept.
        /// </summary>
        private void DeviceManager_Pocket_RefreshSettings()
        {
            Settings_Pocket = new SettingsManager_Pocket.tSettings();
            DeviceManager_PocketReader_GetSettingsAsync();
        }
    }
}
