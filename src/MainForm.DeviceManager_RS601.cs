/*
 * Builds and drives the settings panel for one reader type on the main form. An accordion gets one
 * section for each panel found on the device-control tab pages; each section is filled with
 * parameter controls, and a title bar with a refresh button sits above. Events tie the parts
 * together: lambdas subscribed during building react to connection changes, refresh requests and
 * the date/time check. Each control reloads from the shared settings object when asked. Connecting
 * or refreshing swaps in a blank settings object and requests the reader's settings again, and
 * each edit sends one command string to the reader.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using static DeviceMan.SettingsManager_RS601;

namespace DeviceMan
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Actions to perform when the system timer fires
        /// </summary>
        private void DeviceManager_RS601_SystemTimerTick()
        {

        }

        /// <summary>
        /// Actions to perform while connecting to the serial	port
        /// </summary>
        private void DeviceManager_RS601_DoUponConnection()
        {
            // Listeners added in the GUI initializer uncheck the sections, enable or lock their
            // checkboxes, and set the title and refresh button state.
            if (DeviceManager_RS601_ConnectionEvent != null)
                DeviceManager_RS601_ConnectionEvent(true);

            // Clear settings
            Settings_RS601 = new SettingsManager_RS601.tSettings();

            // Passing false to every control's UpdateValue makes the controls show the blank
            // settings until the new request answers.
            if (DeviceManager_RS601_UpdateParamsEvent != null)
                DeviceManager_RS601_UpdateParamsEvent(false);

            // Request Reader Settings
            DeviceManager_RS601Reader_GetSettingsAsync();
        }

        /// <summary>
        /// Actions to perform while disconnecting	from the serial port
        /// </summary>
        private void DeviceManager_RS601_DoUponDisconnection()
        {
            // Unlike connection, no settings request follows; the controls are refreshed only from
            // the blank object.
            if (DeviceManager_RS601_ConnectionEvent != null)
                DeviceManager_RS601_ConnectionEvent(false);

            // Clear settings
            Settings_RS601 = new SettingsManager_RS601.tSettings();

            if (DeviceManager_RS601_UpdateParamsEvent != null)
                DeviceManager_RS601_UpdateParamsEvent(false);
        }

        /// <summary>
        /// Actions to perform when the Device Menu tab is clicked
        /// </summary>
        private void DeviceManager_RS601_DoUponEnteringDMTab()
        {
            // Setting Checked to false raises the CheckedChanged handlers attached in the
            // initializer, so no section stays selected; null entries are skipped.
            foreach (CheckBox AControl in
                DeviceControlAccordionControls_RS601)
            {
                if (AControl != null)
                    AControl.Checked = false;
            }
        }

        /// <summary>
        /// Actions to perform when any other tab is clicked
        /// </summary>
        private void DeviceManager_RS601_DoUponLeavingDMTab()
        {
            // Does the same reset as entering the tab, so the sections are left unchecked
            // whichever way the tab changes.
            foreach (CheckBox AControl in
                 DeviceControlAccordionControls_RS601)
            {
                if (AControl != null)
                    AControl.Checked = false;
            }
        }


        /// <summary>
        /// Processes the string just received from the	port
        /// </summary>
        /// <param name="AString">Line received from the Port</param>
        private void DeviceManager_RS601_ProcessReceived(string AString)
        {
            // send string to spawned form
            if (DeviceManager_RS601_DataReceivedEvent != null)
                DeviceManager_RS601_DataReceivedEvent(AString);
        }

        /// <summary>
        /// Processes the string just received from the	port
        /// </summary>
        /// <param name="AByte">Byte received from the Port</param>
        private void DeviceManager_RS601_ProcessByteReceived(byte AByte)
        {
        }


        /// <summary>
        /// Processes the buffer just received from the	port
        /// </summary>
        /// <param name="ABuffer">Bytes received from the Port</param>
        private void DeviceManager_RS601_ProcessLowLevelReceived(byte[] ABuffer)
        {
        }

        /// <summary>
        /// Refreshes the settings and display of all RS601 reader 
        /// parameters.
        /// </summary>
        private void DeviceManager_RS601_RefreshSettings()
        {
            // Clear settings
            Settings_RS601 = new SettingsManager_RS601.tSettings();

            // Rquest Reader Settings
            DeviceManager_RS601Reader_GetSettingsAsync();
        }


        /// <summary>
        /// Initializes the GUI
        /// </summary>
        /// <param name="APanel">Panel to initialize</param>
        private void DeviceManager_RS601_InitializeGUI(Panel APanel)
        {
            // Any exception here only triggers Debug.Assert(false), which does nothing in release
            // builds, so a partly built accordion remains.
            try
            {
                // A list of panels to add accordions to
                APanel.Controls.Add(DeviceControlAccordion_RS601);

                // Get all panels within Device Control tabs and add accordion panels
                foreach (TabPage ATabPage in tabControlDeviceControlRS601.TabPages)
                {
                    // Only direct children of each tab page are examined; panels nested deeper are
                    // not found.
                    foreach (Control AControl in ATabPage.Controls)
                    {
                        if (AControl is Panel)
                        {
                            #region Initialize Panel & Create Device Control

                            // Initialize panel
                            Panel AControlPanel = (AControl as Panel);
                            // Paired with ResumeLayout below, so adding many controls causes a
                            // single layout pass.
                            AControlPanel.SuspendLayout();

                            // Create controls for new accordion panel -- add accordion panel
                            if (AControlPanel.Name.Equals(panelDeviceControlRS601Reader.Name))
                            {
                                // The array is reversed before AddRange because WinForms places
                                // later-added top-docked controls above earlier ones; if the
                                // parameter controls dock to the top, they show in array order.
                                AControlPanel.Controls.AddRange(DeviceManager_RS601Reader_InitializeSettings().Reverse().ToArray());
                            }
                            else if (AControlPanel.Name.Equals(panelDeviceControlRS601Display.Name))
                            {
                                AControlPanel.Controls.AddRange(DeviceManager_RS601Display_InitializeSettings().Reverse().ToArray());
                            }
                            else if (AControlPanel.Name.Equals(panelDeviceControlRS601Comm.Name))
                            {
                                AControlPanel.Controls.AddRange(DeviceManager_RS601Comm_InitializeSettings().Reverse().ToArray());
                            }
                            else if (AControlPanel.Name.Equals(panelDeviceControlRS601Memory.Name))
                            {
                                AControlPanel.Controls.AddRange(DeviceManager_RS601Memory_InitializeSettings().Reverse().ToArray());
                            }

                            // Initialize & Link Accordion Checkbox to Accordion Panel
                            var ANewCheckBox = DeviceManager_AddDeviceAccordionPanel(DeviceControlAccordion_RS601,   // Device Control Accordion as Main Accordion
                                                                                     AControlPanel,                 // Panel as Accordion Panel
                                                                                     ATabPage.Text);                // Page Name as Checkbox Name
                            // Every panel found gets a checkbox, even one whose name matched none
                            // of the branches above; this list is what the tab enter and leave
                            // methods reset.
                            DeviceControlAccordionControls_RS601.Add(                           // Add to List
                                ANewCheckBox);
                            // The panel name in Tag lets a handler map a checkbox back to its
                            // section, as DeviceManager_RS601_AccordionCheckBoxCheckedChanged does
                            // by comparing it with the four panel names.
                            ANewCheckBox.Tag = AControlPanel.Name;                              // Set Panel Name as Tag in Checkbox
                            ANewCheckBox.CheckedChanged
                                += DeviceManager_AccordionCheckBoxCheckedChanged;         // Attach General Handler

                            AControlPanel.ResumeLayout();

                            // Configure text color based on connection
                            DeviceManager_RS601_ConnectionEvent += (IsConnected) =>
                            {
                                // Each lambda captures its own checkbox; setting AutoCheck to
                                // false while disconnected stops clicks from checking it, and the
                                // text turns opaque grey (166, 166, 166).
                                ANewCheckBox.Checked = false;
                                ANewCheckBox.AutoCheck = IsConnected;
                                ANewCheckBox.ForeColor = IsConnected ? Color.White : Color.FromArgb(0xFF, 0xA6, 0xA6, 0xA6);
                            };

                            // Configure text color for reader settings based on status
                            if (AControlPanel.Name.Equals(panelDeviceControlRS601Reader.Name))
                            {
                                // Only the reader section reacts to the date/time check: red text
                                // when connected with a mismatched clock, white when it matches,
                                // grey whenever disconnected.
                                DeviceManager_RS601_DateTimeCorrectEvent += (IsCorrect) =>
                                {
                                    ANewCheckBox.ForeColor = this.IsConnected
                                                                ? (IsCorrect
                                                                    ? Color.White : Color.Red)
                                                                : Color.FromArgb(0xFF, 0xA6, 0xA6, 0xA6);
                                };
                                // Raised once right after subscribing so the section starts in the
                                // matching state. The reader initializer called earlier also
                                // subscribed, so this sets its button to the normal text and
                                // colour as well.
                                if (DeviceManager_RS601_DateTimeCorrectEvent != null)
                                    DeviceManager_RS601_DateTimeCorrectEvent(true);
                            }
                            #endregion
                        }
                    }
                }

            }
            catch
            {
                Debug.Assert(false);
            }

            // A separate try block means a failure while building the accordion does not stop the
            // title bar from being built.
            try
            {
                // Creates the top sub panel with COM port data to complete the top panel
                // initialization.  Add any more controls to this topmost panel.

                // Main panel for control panel
                Panel ATopPanel = new Panel();
                // This strip is 32 pixels high and docked to the top; its padding insets the
                // coloured inner panel.
                ATopPanel.Dock = DockStyle.Top;
                ATopPanel.Padding = new Padding(5, 2, 5, 0);
                ATopPanel.Size = new Size(100, 32);
                ATopPanel.TabIndex = 0;
                APanel.Controls.Add(ATopPanel);

                Panel AInnerTopPanel = new Panel();
                // The inner panel fills the padded area, giving a coloured bar with a 10-pixel
                // left and an 18-pixel right inset.
                AInnerTopPanel.Dock = DockStyle.Fill;
                AInnerTopPanel.BackColor = VelnoriaColorTable.Pantone533C(255);
                AInnerTopPanel.Padding = new Padding(10, 0, 18, 0);
                AInnerTopPanel.TabIndex = 0;
                ATopPanel.Controls.Add(AInnerTopPanel);

                // Add Title Label - follows StyleGuide standards
                var ATitleLabel = new VelnoriaLabel_DeviceType();
                // The title text comes from the shared reader-type name table, at a fixed index.
                ATitleLabel.Text = tReader.ReaderTypeStr[4];
                ATitleLabel.BackColor = Color.Transparent;
                ATitleLabel.Dock = DockStyle.Fill;
                ATitleLabel.TabIndex = 0;
                AInnerTopPanel.Controls.Add(ATitleLabel);

                // Refresh Button
                Button RefreshButton = new Button();
                // A transparent, borderless flat button whose hover and press colours equal the
                // bar colour shows only its image, with no highlight.
                RefreshButton.BackColor = Color.Transparent;
                RefreshButton.ForeColor = Color.Transparent;
                RefreshButton.FlatAppearance.MouseDownBackColor = VelnoriaColorTable.Pantone533C(255);
                RefreshButton.FlatAppearance.MouseOverBackColor = VelnoriaColorTable.Pantone533C(255);
                RefreshButton.Dock = DockStyle.Right;
                RefreshButton.FlatAppearance.BorderSize = 0;
                RefreshButton.FlatStyle = FlatStyle.Flat;
                RefreshButton.Image = Properties.Resources.Refresh;
                // With DockStyle.Right, docking sets the bounds, so this Location has no effect.
                RefreshButton.Location = new Point(276, 0);
                RefreshButton.Size = new Size(32, 32);
                RefreshButton.TabIndex = 1;
                RefreshButton.UseVisualStyleBackColor = true;
                RefreshButton.Click += delegate
                                    {
                                        // Refreshing clears the settings and requests them again,
                                        // the same as on connection but without raising the update
                                        // event first.
                                        DeviceManager_RS601_RefreshSettings();
                                    };
                AInnerTopPanel.Controls.Add(RefreshButton);

                // Connection and disconnection both raise this event, so the title is disabled and
                // refresh is hidden while disconnected.
                DeviceManager_RS601_ConnectionEvent += (IsConnected) =>
                {
                    ATitleLabel.Enabled = IsConnected;
                    RefreshButton.Visible = IsConnected;
                };
            }
            catch
            {
                Debug.Assert(false);
            }
        }

        /// <summary>
        /// Requests settings again when one of the four sections is checked and the current
        /// settings are neither all valid nor already checked. Unchecking does nothing, and so does
        /// a checkbox with another Tag. Exceptions only assert.
        /// </summary>
        private void DeviceManager_RS601_AccordionCheckBoxCheckedChanged
        (
            object sender,
            EventArgs e
        )
        {
            try
            {
                if (sender is CheckBox)
                {
                    CheckBox ACheckBox = sender as CheckBox;
                    if (ACheckBox != null &&
                        ACheckBox.Tag is string)
                    {
                        var AName = ACheckBox.Tag as string;
                        if (AName != null)
                            if (AName.Equals(panelDeviceControlRS601Reader.Name) ||
                                    AName.Equals(panelDeviceControlRS601Display.Name) ||
                                    AName.Equals(panelDeviceControlRS601Comm.Name) ||
                                    AName.Equals(panelDeviceControlRS601Memory.Name))
                            {
                                // After a connection the settings object is new; if both flags are
                                // still false, checking a section sends a request. Once either
                                // flag is true, checking does nothing.
                                if (ACheckBox.Checked &&
                                    !Settings_RS601.AllValid &&
                                    !Settings_RS601.SettingsChecked)
                                    DeviceManager_RS601Reader_GetSettingsAsync();
                            }
                    }
                }

            }
            catch
            {
                Debug.Assert(false);
            }
        }

        /// <summary>
        /// Initializes settings for the reader panel
        /// </summary>
        /// <returns></returns>
        private Control[] DeviceManager_RS601Reader_InitializeSettings()
        {
            // Post-increment gives the controls positions 0 to 10 in construction order, from
            // SetDateTimeCommand to PowerSerialMessageParam, matching the returned array.
            int AActionPosition = 0;

            // The button starts with empty text; the date/time event handler below sets it, first
            // when the GUI initializer raises the event with true.
            var SetDateTimeCommand = new SettingsManager_Layouts.SingleButtonCommand
            (
                AActionPosition++,
                "",
                () =>
                {
                    DeviceManager_RS601Reader_SetDateTimeAsync(tMessageType.MTShort);
                }
            );

            // ReadTime is not written to the settings first, and its value is sent as default
            // ToString text rather than hex; a value of 5 sends "A5\r".
            var ReadTimeParam = new SettingsManager_Layouts.NumericParameter
            (
                AActionPosition++,
                Settings_RS601.ReadTime,
                (SettingsParam, SetValue) =>
                {
                    // Send the command to the reader and verify its response
                    DoSendString("A" + SetValue.ToString() + "\r");
                }
            );

            // Date format and separator share one packed value. The new choice is stored before
            // GetDateTimeParamValue combines the fields, so a result of 26 sends "Z1A\r".
            var DateFormatParam = new SettingsManager_Layouts.ComboBoxParameter
            (
                AActionPosition++,
                Settings_RS601.DateFormat,
                (SettingsParam, SetValue) =>
                {
                    Settings_RS601.DateFormat.ParamValue = (decimal)SetValue;

                    // Send the settings command to the reader and verify its response
                    DoSendString("Z" + Settings_RS601.GetDateTimeParamValue().ToString("X2") + "\r");
                }
            );

            var DateSeparatorParam = new SettingsManager_Layouts.ComboBoxParameter
            (
                AActionPosition++,
                Settings_RS601.DateSeparator,
                (SettingsParam, SetValue) =>
                {
                    Settings_RS601.DateSeparator.ParamValue = (decimal)SetValue;

                    // Send the settings command to the reader and verify its response
                    DoSendString("Z" + Settings_RS601.GetDateTimeParamValue().ToString("X2") + "\r");
                }
            );

            // The value is cast to int, dropping any fraction, then formatted as at least two hex
            // digits; 30 sends "O1E\r", and values above 255 give more digits.
            var PowerOffTimeParam = new SettingsManager_Layouts.NumericParameter
            (
                AActionPosition++,
                Settings_RS601.PowerOffTime,
                (SettingsParam, SetValue) =>
                {
                    // Send the command to the reader and verify its response
                    DoSendString("O" + ((int)SetValue).ToString("X2") + "\r");
                }
            );

            // Six settings here fold into one value from GetIParamValue, sent as four hex digits.
            // Changing one resends the whole word with the others' current values; a result of 300
            // sends "I012C\r".
            var BeeperModeParam = new SettingsManager_Layouts.ComboBoxParameter
            (
                AActionPosition++,
                Settings_RS601.BeeperMode,
                (SettingsParam, SetValue) =>
                {
                    Settings_RS601.BeeperMode.ParamValue = (decimal)SetValue;

                    // Send the settings command to the reader and verify its response
                    DoSendString("I" + Settings_RS601.GetIParamValue().ToString("X4") + "\r");
                }
            );

            var ReadModeParam = new SettingsManager_Layouts.ComboBoxParameter
            (
                AActionPosition++,
                Settings_RS601.ReadMode,
                (SettingsParam, SetValue) =>
                {
                    Settings_RS601.ReadMode.ParamValue = (decimal)SetValue;

                    // Send the settings command to the reader and verify its response
                    DoSendString("I" + Settings_RS601.GetIParamValue().ToString("X4") + "\r");
                }
            );

            var DateTimeFormatParam = new SettingsManager_Layouts.ComboBoxParameter
            (
                AActionPosition++,
                Settings_RS601.DateTimeFormat,
                (SettingsParam, SetValue) =>
                {
                    Settings_RS601.DateTimeFormat.ParamValue = (decimal)SetValue;

                    // Send the settings command to the reader and verify its response
                    DoSendString("I" + Settings_RS601.GetIParamValue().ToString("X4") + "\r");
                }
            );

            var WirelessSyncParam = new SettingsManager_Layouts.ToggleSwitchParameter
            (
                AActionPosition++,
                Settings_RS601.WirelessSync,
                (SettingsParam, SetValue) =>
                {
                    // Toggle values are assigned directly, without the decimal cast the combo
                    // boxes use.
                    Settings_RS601.WirelessSync.ParamValue = SetValue;

                    // Send the settings command to the reader and verify its response
                    DoSendString("I" + Settings_RS601.GetIParamValue().ToString("X4") + "\r");
                }
            );

            var PowerOnReadStateParam = new SettingsManager_Layouts.ComboBoxParameter
            (
                AActionPosition++,
                Settings_RS601.PowerOnReadState,
                (SettingsParam, SetValue) =>
                {
                    Settings_RS601.PowerOnReadState.ParamValue = (decimal)SetValue;

                    // Send the settings command to the reader and verify its response
                    DoSendString("I" + Settings_RS601.GetIParamValue().ToString("X4") + "\r");
                }
            );

            var PowerSerialMessageParam = new SettingsManager_Layouts.ToggleSwitchParameter
            (
                AActionPosition++,
                Settings_RS601.PowerSerialMessage,
                (SettingsParam, SetValue) =>
                {
                    Settings_RS601.PowerSerialMessage.ParamValue = SetValue;

                    // Send the settings command to the reader and verify its response
                    DoSendString("I" + Settings_RS601.GetIParamValue().ToString("X4") + "\r");
                }
            );

            // The lambda reads the Settings_RS601 field each time it runs, so after that field is
            // replaced, UpdateValue receives the new object rather than the one passed to the
            // constructors.
            DeviceManager_RS601_UpdateParamsEvent += (F_ShowWarnings) =>
                                         {
                                             ReadTimeParam.UpdateValue(Settings_RS601.ReadTime, F_ShowWarnings);
                                             DateFormatParam.UpdateValue(Settings_RS601.DateFormat, F_ShowWarnings);
                                             DateSeparatorParam.UpdateValue(Settings_RS601.DateSeparator, F_ShowWarnings);
                                             PowerOffTimeParam.UpdateValue(Settings_RS601.PowerOffTime, F_ShowWarnings);
                                             BeeperModeParam.UpdateValue(Settings_RS601.BeeperMode, F_ShowWarnings);
                                             ReadModeParam.UpdateValue(Settings_RS601.ReadMode, F_ShowWarnings);
                                             DateTimeFormatParam.UpdateValue(Settings_RS601.DateTimeFormat, F_ShowWarnings);
                                             WirelessSyncParam.UpdateValue(Settings_RS601.WirelessSync, F_ShowWarnings);
                                             PowerOnReadStateParam.UpdateValue(Settings_RS601.PowerOnReadState, F_ShowWarnings);
                                             PowerSerialMessageParam.UpdateValue(Settings_RS601.PowerSerialMessage, F_ShowWarnings);
                                         };
            DeviceManager_RS601_DateTimeCorrectEvent += (IsCorrect) =>
            {
                // The button text and colour follow the date/time check: a blue-toned normal label
                // when the clock matches, red mismatch text otherwise.
                if (IsCorrect)
                    SetDateTimeCommand.SetButtonText("Set RS601 Reader Date/Time from Computer Clock", VelnoriaColorTable.Pantone315C(255));
                else
                    SetDateTimeCommand.SetButtonText("RS601 Reader Date/Time Does Not Match Computer Clock", Color.Red);
            };

            // Array order equals position order; the caller reverses it before adding.
            Control[] AControls = new Control[] { 
                                                    SetDateTimeCommand, 
                                                    ReadTimeParam, DateFormatParam, DateSeparatorParam, 
                                                    PowerOffTimeParam, BeeperModeParam, ReadModeParam, 
                                                    DateTimeFormatParam, 
                                                    WirelessSyncParam, 
                                                    PowerOnReadStateParam, PowerSerialMessageParam 
                                                };
            return AControls;
        }

        /// <summary>
        /// Initializes settings for the display panel
        /// </summary>
        /// <returns></returns>
        private Control[] DeviceManager_RS601Display_InitializeSettings()
        {
            int AActionPosition = 0;

            // All five display settings combine in GetYParamValue into one value sent after "Y" as
            // two hex digits. The new choice is stored first, so changing any one resends all
            // five.
            var LCDFormatParam = new SettingsManager_Layouts.ComboBoxParameter
            (
                AActionPosition++,
                Settings_RS601.LCDFormat,
                (SettingsParam, SetValue) =>
                {
                    Settings_RS601.LCDFormat.ParamValue = (decimal)SetValue;

                    // Send the settings command to the reader and verify its response
                    DoSendString("Y" + Settings_RS601.GetYParamValue().ToString("X2") + "\r");
                }
            );

            var LastTagParam = new SettingsManager_Layouts.ToggleSwitchParameter
            (
                AActionPosition++,
                Settings_RS601.LastTag,
                (SettingsParam, SetValue) =>
                {
                    Settings_RS601.LastTag.ParamValue = SetValue;

                    // Send the settings command to the reader and verify its response
                    DoSendString("Y" + Settings_RS601.GetYParamValue().ToString("X2") + "\r");
                }
            );

            var CountryCodeParam = new SettingsManager_Layouts.ComboBoxParameter
            (
                AActionPosition++,
                Settings_RS601.LCDCountryCode,
                (SettingsParam, SetValue) =>
                {
                    Settings_RS601.LCDCountryCode.ParamValue = (decimal)SetValue;

                    // Send the settings command to the reader and verify its response
                    DoSendString("Y" + Settings_RS601.GetYParamValue().ToString("X2") + "\r");
                }
            );

            var LeadingZerosParam = new SettingsManager_Layouts.ToggleSwitchParameter
            (
                AActionPosition++,
                Settings_RS601.LCDLeadingZeros,
                (SettingsParam, SetValue) =>
                {
                    Settings_RS601.LCDLeadingZeros.ParamValue = SetValue;

                    // Send the settings command to the reader and verify its response
                    DoSendString("Y" + Settings_RS601.GetYParamValue().ToString("X2") + "\r");
                }
            );

            var FHADisplayParam = new SettingsManager_Layouts.ToggleSwitchParameter
            (
                AActionPosition++,
                Settings_RS601.FHADisplay,
                (SettingsParam, SetValue) =>
                {
                    Settings_RS601.FHADisplay.ParamValue = SetValue;

                    // Send the settings command to the reader and verify its response
                    DoSendString("Y" + Settings_RS601.GetYParamValue().ToString("X2") + "\r");
                }
            );

            // This follows the same refresh pattern as the reader section, reading the current
            // settings object each time the event fires.
            DeviceManager_RS601_UpdateParamsEvent += (F_ShowWarnings) =>
                                         {
                                             LCDFormatParam.UpdateValue(Settings_RS601.LCDFormat, F_ShowWarnings);
                                             LastTagParam.UpdateValue(Settings_RS601.LastTag, F_ShowWarnings);
                                             CountryCodeParam.UpdateValue(Settings_RS601.LCDCountryCode, F_ShowWarnings);
                                             LeadingZerosParam.UpdateValue(Settings_RS601.LCDLeadingZeros, F_ShowWarnings);
                                             FHADisplayParam.UpdateValue(Settings_RS601.FHADisplay, F_ShowWarnings);
                                         };

            // The order matches the positions 0 to 4 assigned above.
            Control[] AControls = new Control[] { 
                                                    LCDFormatParam, LastTagParam, CountryCodeParam,
                                                    LeadingZerosParam, FHADisplayParam };
            return AControls;
        }
    }
}
