/*
 * Builds and drives the HPR Plus part of the device manager screen. It creates one accordion
 * section for each settings panel on the device control tab pages, fills each section with
 * parameter controls, and adds a top bar that holds the reader type label and a refresh button.
 * Three multicast delegates connect the pieces: the connection event enables or greys the check
 * boxes and the bar, the update-params event copies values from Settings_HPRPlus into every
 * parameter control, and the data-received event forwards incoming strings. Each builder reads
 * Settings_HPRPlus, so it must exist before the GUI is initialised; on connect and on refresh it
 * is replaced with a fresh tSettings and reloaded asynchronously.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using static DeviceMan.SettingsManager_HPRPlus;
using static DeviceMan.SettingsManager_Layouts;

namespace DeviceMan
{
    public partial class MainForm
    {
        #region DeviceManager GUI Functions

        /// <summary>
        /// Meant to run once. Every call adds the accordion, a new floating bar and another round
        /// of handlers to the connection and update-params events, so a second call would duplicate
        /// both controls and handlers.
        /// </summary>
        private void DeviceManager_HPRPlus_InitializeGUI(Panel APanel)
        {
            // Any exception while building the sections is discarded, and the panels not yet
            // processed get neither settings controls nor accordion entries. The floating bar is
            // still attempted afterwards in its own try.
            try
            {
                #region Insert Accordion
                APanel.Controls.Add(DeviceControlAccordion_HPRPlus);
                #endregion

                #region Add controls to Device Control
                // Walks every tab page and treats each direct Panel child as one section. Other
                // control types on a page are skipped.
                foreach (TabPage _Page in tabControlDeviceControlHPRPlus.TabPages)
				{
					foreach (Control AControl in _Page.Controls)
					{
						if (AControl is Panel)
						{
							Panel _Panel = AControl as Panel;
							// Layout is suspended while the controls are added and resumed only
							// after the check box is set up, so the panel lays out once rather
							// than after every insertion.
							_Panel.SuspendLayout();
							#region Add Settings Elements
							// Panels are matched by Name against the designer panels. A Panel with
							// no match still gets an accordion check box, but no settings
							// controls.
							if (_Panel.Name.Equals(panelDeviceControlHPRPlusReader.Name))
							{
								// The builder returns controls in record order 0, 1, 2 and so on,
								// and the array is reversed before it is added. With the thirteen
								// reader controls, the one with order 12 is added first and order
								// 0 last.
								_Panel.Controls.AddRange(DeviceManager_HPRPlusReader_InitializeSettings().Reverse().ToArray());
							}
							else if (_Panel.Name.Equals(panelDeviceControlHPRPlusAntenna.Name))
							{
								_Panel.Controls.AddRange(DeviceManager_HPRPlusAntenna_InitializeSettings().Reverse().ToArray());
							}
							else if (_Panel.Name.Equals(panelDeviceControlHPRPlusComm.Name))
							{
								_Panel.Controls.AddRange(DeviceManager_HPRPlusComm_InitializeSettings().Reverse().ToArray());
							}
							else if (_Panel.Name.Equals(panelDeviceControlHPRPlusMemory.Name))
							{
								_Panel.Controls.AddRange(DeviceManager_HPRPlusMemory_InitializeSettings().Reverse().ToArray());
							}
							else if (_Panel.Name.Equals(panelDeviceControlHPRPlusReports.Name))
							{
								_Panel.Controls.AddRange(DeviceManager_HPRPlusReports_InitializeSettings().Reverse().ToArray());
							}
							#endregion
							// The page text becomes the section title. The returned check box
							// opens and closes the section and is kept in the list, so the tab
							// entry and exit handlers can collapse every section.
							CheckBox ANewCheckBox = DeviceManager_AddDeviceAccordionPanel(DeviceControlAccordion_HPRPlus, _Panel, _Page.Text);
							DeviceControlAccordionControls_HPRPlus.Add(ANewCheckBox);
							#region Configure CheckBox Tag to be the attached panel name
							// The Tag carries the panel name, which is how the section check-box
							// handler recognises which of the five panels was toggled.
							ANewCheckBox.Tag = _Panel.Name;
							ANewCheckBox.CheckedChanged += new EventHandler(DeviceManager_AccordionCheckBoxCheckedChanged);
							#endregion
							_Panel.ResumeLayout();
							#region Add the event
							// ANewCheckBox is declared inside the loop, so each handler captures
							// its own check box. On every connection change the section is
							// collapsed. While disconnected, AutoCheck is off so clicks cannot
							// open the section, and the text is greyed.
							DeviceManager_HPRPlus_ConnectionEvent += (bool IsConnected) => {
								ANewCheckBox.Checked = false;
								ANewCheckBox.AutoCheck = IsConnected;
								ANewCheckBox.ForeColor = IsConnected ?
									Color.White :
									Color.FromArgb(0xFF, 0xA6, 0xA6, 0xA6);
							};
							#endregion
						}
					}
				}
                #endregion
            }
            catch { }

            // Create an independent floating bar for the Reader Type, which also has the refresh button
            try
            {
                #region Create the Floating Bar Panels
                // The bar is docked to the top of APanel at a fixed height of 32 pixels, which
                // matches the 32 by 32 refresh button it holds.
                Panel FloatingPanel = new Panel()
                {
                    Dock = DockStyle.Top, Padding = new Padding(5, 2, 5, 0),
                    Size = new Size(100,32),
                    TabIndex = 0
                };
                APanel.Controls.Add(FloatingPanel);

                Panel ParamFloatingPanel = new Panel()
                {
                    Dock= DockStyle.Fill, BackColor = VelnoriaColorTable.Pantone533C(255),
                    Padding = new Padding(10, 0, 18, 0),
                    TabIndex = 0
                };
                FloatingPanel.Controls.Add(ParamFloatingPanel);
                #endregion

                // Shows the first entry of tReader.ReaderTypeStr and fills the space that the
                // right-docked refresh button leaves free.
                VelnoriaLabel_DeviceType ATitleLabel = new VelnoriaLabel_DeviceType()
                {
                    Text = tReader.ReaderTypeStr[0],
                    BackColor = Color.Transparent,
                    Dock = DockStyle.Fill,
                    TabIndex = 0
                };
                ParamFloatingPanel.Controls.Add(ATitleLabel);

                Button RefreshButton = new Button()
                {
                    BackColor = Color.Transparent, ForeColor = Color.Transparent,
                    FlatAppearance = { MouseDownBackColor = VelnoriaColorTable.Pantone533C(0xFF), MouseOverBackColor = VelnoriaColorTable.Pantone533C(0xFF), BorderSize = 0 },
                    Dock = DockStyle.Right, FlatStyle = FlatStyle.Flat,
                    Image = Properties.Resources.Refresh,
                    Location = new Point(276, 0), Size = new Size(32, 32),
                    TabIndex = 1, UseVisualStyleBackColor = true
                };
                // Refreshing discards the cached settings and requests them from the reader again.
                RefreshButton.Click += (object sender, EventArgs e) => { DeviceManager_HPRPlus_RefreshSettings(); };
                ParamFloatingPanel.Controls.Add(RefreshButton);

                // While disconnected the label is disabled and the refresh button hidden, so a
                // refresh can only be requested while connected.
                DeviceManager_HPRPlus_ConnectionEvent += (bool IsConnected) => {
                    ATitleLabel.Enabled = IsConnected;
                    RefreshButton.Visible = IsConnected;
                };
            }
            catch { }
        }
        #endregion
		#region DeviceManager Accordion Button Check/UnCheck Show/Hide Events
		/// <summary>
		/// Acts only when a check box opens one of the five HPR Plus sections. Unchecking, a
		/// non-CheckBox sender or a tag naming any other panel does nothing.
		/// </summary>
		private void DeviceManager_HPRPlus_AccordionCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			try
			{
				if (sender is CheckBox)
				{
					CheckBox CheckBoxSender = sender as CheckBox;
					if ((CheckBoxSender != null) && (CheckBoxSender.Tag is string))
					{
						var TagAsStr = CheckBoxSender.Tag as string;
						if (TagAsStr != null)
						{
							if (TagAsStr.Equals(panelDeviceControlHPRPlusReader.Name) ||
								TagAsStr.Equals(panelDeviceControlHPRPlusAntenna.Name) ||
								TagAsStr.Equals(panelDeviceControlHPRPlusComm.Name) ||
								TagAsStr.Equals(panelDeviceControlHPRPlusMemory.Name) ||
								TagAsStr.Equals(panelDeviceControlHPRPlusReports.Name))
							{
								// A fetch starts only if the settings are not all valid and have
								// not already been checked, so reopening a section after a
								// complete load sends no request. If Settings_HPRPlus is null, the
								// exception is swallowed by the catch and nothing is fetched.
								if (CheckBoxSender.Checked &&
									!Settings_HPRPlus.AllValid &&
									!Settings_HPRPlus.SettingsChecked)
								{
									DeviceManager_HPRPlus_GetSettingsAsync();
								}
							}
						}
					}
				}
			}
			catch { }
		}

		#endregion
		#region DeviceManager Event Handlers

		/// <summary>
		/// Empty, so this section does no periodic work on the system timer.
		/// </summary>
		private void DeviceManager_HPRPlus_SystemTimerTick()
        {
        }

        /// <summary>
        /// The connection event is raised first, which re-enables and collapses every section. The
        /// settings are then replaced with a fresh tSettings and pushed to the controls with
        /// warnings off, so values from an earlier device are cleared before the asynchronous fetch
        /// fills them in.
        /// </summary>
        private void DeviceManager_HPRPlus_DoUponConnection()
        {
            DeviceManager_HPRPlus_ConnectionEvent?.Invoke(true);

            Settings_HPRPlus = new tSettings();
            DeviceManager_HPRPlus_UpdateParamsEvent?.Invoke(false);
            DeviceManager_HPRPlus_GetSettingsAsync();
        }

        /// <summary>
        /// Does the same reset as on connection but without a fetch. Sections end up collapsed and
        /// unclickable, and the controls show a fresh tSettings.
        /// </summary>
        private void DeviceManager_HPRPlus_DoUponDisconnection()
        {
            DeviceManager_HPRPlus_ConnectionEvent?.Invoke(false);

            Settings_HPRPlus = new tSettings();
            DeviceManager_HPRPlus_UpdateParamsEvent?.Invoke(false);
        }

        /// <summary>
        /// Entering and leaving the tab both collapse every section. Setting Checked to false
        /// raises CheckedChanged, but the section handler fetches only when a box is checked, so
        /// this sends nothing to the reader.
        /// </summary>
        private void DeviceManager_HPRPlus_DoUponEnteringDMTab()
        {
            foreach (var AControl in DeviceControlAccordionControls_HPRPlus)
            {
                if (AControl != null) { AControl.Checked = false; }
            }
        }

        private void DeviceManager_HPRPlus_DoUponLeavingDMTab()
        {
            foreach (var AControl in DeviceControlAccordionControls_HPRPlus)
            {
                if (AControl != null) { AControl.Checked = false; }
            }
        }

        /// <summary>
        /// Incoming text is not parsed here. It is handed to whatever subscribes to the
        /// data-received event.
        /// </summary>
        private void DeviceManager_HPRPlus_ProcessReceived(String AString)
        {
            DeviceManager_HPRPlus_DataReceivedEvent?.Invoke(AString);
        }

        /// <summary>
        /// Single bytes and raw buffers are ignored by this device section.
        /// </summary>
        private void DeviceManager_HPRPlus_ProcessByteReceived(byte AByte)
        { }

        private void DeviceManager_HPRPlus_ProcessLowLevelReceived(byte[] ABuffer)
        { }

        #endregion

        #region DeviceManager Service Functions
        /// <summary>
        /// Replacing the settings object makes the fetch start from nothing. The update-params
        /// handlers read the Settings_HPRPlus field when they run, so they see the new object and
        /// not the one captured at build time.
        /// </summary>
        private void DeviceManager_HPRPlus_RefreshSettings()
        {
            Settings_HPRPlus = new tSettings();
            DeviceManager_HPRPlus_GetSettingsAsync();
        }
        #endregion

        #region Individual GUI Elements
		/// <summary>
		/// Builds the reader section. _ControlCount++ gives each control its position in
		/// post-increment order, from ReaderID at 0 up to PowerSaveInStandby at 12, and the
		/// returned array lists them in that same order. Each control is built from the current
		/// Settings_HPRPlus entry, so the field must be non-null here.
		/// </summary>
		private Control[] DeviceManager_HPRPlusReader_InitializeSettings()
		{
			// Reader Record Order
			int _ControlCount = 0;

			// Reader ID
			var ReaderIDParam = new NumericParameter(_ControlCount++, Settings_HPRPlus.ReaderID, (SettingsParam, SetValue) =>
			{
				// When the user sets a value, the parameter's own Command turns it into the string
				// that DoSendString sends. The other parameters in these builders follow the same
				// pattern unless noted.
				DoSendString(SettingsParam.Command(SetValue));
			});

			// Time Zone
			var TimeZoneParam = new NumericParameter(_ControlCount++, Settings_HPRPlus.TimeZone, (SettingsParam, SetValue) =>
			{
				DoSendString(SettingsParam.Command(SetValue));
			});

			// Backlight Brightness
			var BacklightBrightnessParam = new NumericParameter(_ControlCount++, Settings_HPRPlus.BacklightBrightness, (SettingsParam, SetValue) =>
			{
				DoSendString(SettingsParam.Command(SetValue));
			});

			// BeeperVolume
			var BeeperVolumeParam = new NumericParameter(_ControlCount++, Settings_HPRPlus.BeeperVolume, (SettingsParam, SetValue) =>
			{
				DoSendString(SettingsParam.Command(SetValue));
			});

			// Tag Display Format
			var TagDisplayFormatParam = new ComboBoxParameter(_ControlCount++, Settings_HPRPlus.TagDisplayFormat, (SettingsParam, SetValue) =>
			{
				DoSendString(SettingsParam.Command(SetValue));
			});

			// Geotag
			var GeotagParam = new ToggleSwitchParameter(_ControlCount++, Settings_HPRPlus.Geotag, (SettingsParam, SetValue) =>
			{
				DoSendString(SettingsParam.Command(SetValue));
			});

			// Date Format
			var DateFormatParam = new ComboBoxParameter(_ControlCount++, Settings_HPRPlus.DateFormat, (SettingsParam, SetValue) =>
			{
				DoSendString(SettingsParam.Command(SetValue));
			});

			// Read Indicator
			var ReadIndicatorParam = new ComboBoxParameter(_ControlCount++, Settings_HPRPlus.ReadIndicator, (SettingsParam, SetValue) =>
			{
				DoSendString(SettingsParam.Command(SetValue));
			});

			// Alarm Indicator
			var AlarmIndicatorParam = new ComboBoxParameter(_ControlCount++, Settings_HPRPlus.AlarmIndicator, (SettingsParam, SetValue) =>
			{
				DoSendString(SettingsParam.Command(SetValue));
			});

			// Auto Dim Time
			var AutoDimTimeParam = new NumericParameter(_ControlCount++, Settings_HPRPlus.AutoDimTime, (SettingsParam, SetValue) =>
			{
				DoSendString(SettingsParam.Command(SetValue));
			});

			// Auto Sleep Time
			var AutoSleepTimeParam = new NumericParameter(_ControlCount++, Settings_HPRPlus.AutoSleepTime, (SettingsParam, SetValue) =>
			{
				DoSendString(SettingsParam.Command(SetValue));
			});

			// Auto Shutdown Time
			var AutoShutdownTimeParam = new NumericParameter(_ControlCount++, Settings_HPRPlus.AutoShutdownTime, (SettingsParam, SetValue) =>
			{
				DoSendString(SettingsParam.Command(SetValue));
			});

			// Power Save in Standby
			var PowerSaveInStandbyParam = new ComboBoxParameter(_ControlCount++, Settings_HPRPlus.PowerSaveInStandby, (SettingsParam, SetValue) =>
			{
				DoSendString(SettingsParam.Command(SetValue));
			});

			#region Add the event
			// Subscribes once per build. Each raise copies the current Settings_HPRPlus values
			// into the thirteen controls, and F_ShowWarnings is passed through so a reset can
			// update them silently.
			DeviceManager_HPRPlus_UpdateParamsEvent += (bool F_ShowWarnings) =>
			{
				ReaderIDParam.UpdateValue(Settings_HPRPlus.ReaderID, F_ShowWarnings);

				TimeZoneParam.UpdateValue(Settings_HPRPlus.TimeZone, F_ShowWarnings);

				BacklightBrightnessParam.UpdateValue(Settings_HPRPlus.BacklightBrightness, F_ShowWarnings);

				BeeperVolumeParam.UpdateValue(Settings_HPRPlus.BeeperVolume, F_ShowWarnings);

				TagDisplayFormatParam.UpdateValue(Settings_HPRPlus.TagDisplayFormat, F_ShowWarnings);

				GeotagParam.UpdateValue(Settings_HPRPlus.Geotag, F_ShowWarnings);

				DateFormatParam.UpdateValue(Settings_HPRPlus.DateFormat, F_ShowWarnings);

				ReadIndicatorParam.UpdateValue(Settings_HPRPlus.ReadIndicator, F_ShowWarnings);

				AlarmIndicatorParam.UpdateValue(Settings_HPRPlus.AlarmIndicator, F_ShowWarnings);

				AutoDimTimeParam.UpdateValue(Settings_HPRPlus.AutoDimTime, F_ShowWarnings);

				AutoSleepTimeParam.UpdateValue(Settings_HPRPlus.AutoSleepTime, F_ShowWarnings);

				AutoShutdownTimeParam.UpdateValue(Settings_HPRPlus.AutoShutdownTime, F_ShowWarnings);

				PowerSaveInStandbyParam.UpdateValue(Settings_HPRPlus.PowerSaveInStandby, F_ShowWarnings);
			};
			#endregion

			// Return the list of Parameters
			return new Control[] {
				ReaderIDParam,
				TimeZoneParam,
				BacklightBrightnessParam,
				BeeperVolumeParam,
				TagDisplayFormatParam,
				GeotagParam,
				DateFormatParam,
				ReadIndicatorParam,
				AlarmIndicatorParam,
				AutoDimTimeParam,
				AutoSleepTimeParam,
				AutoShutdownTimeParam,
				PowerSaveInStandbyParam
			};
		}
		/// <summary>
		/// Builds the antenna section: nine controls numbered 0 to 8, in the same order as they are
		/// returned.
		/// </summary>
		private Control[] DeviceManager_HPRPlusAntenna_InitializeSettings()
		{
			// Reader Record Order
			int _ControlCount = 0;

			// Read Mode
			var ReadModeParam = new ComboBoxParameter(_ControlCount++, Settings_HPRPlus.ReadMode, (SettingsParam, SetValue) =>
			{
				DoSendString(SettingsParam.Command(SetValue));
			});

			// Tuning
			var TuningParam = new NumericParameter(_ControlCount++, Settings_HPRPlus.Tuning, (SettingsParam, SetValue) =>
			{
				DoSendString(SettingsParam.Command(SetValue));
			});
			// Add an Auto
			TuningParam.AddCommand("Auto", 56, Settings_HPRPlus.Tuning, (SettingsParam, SetValue) =>
			{
				// The Auto command ignores SetValue and sends a fixed string instead of building
				// it through Command.
				DoSendString("s 24 auto\r");
			});

			// Tag Detection
			var TagDetectionParam = new ComboBoxParameter(_ControlCount++, Settings_HPRPlus.TagDetection, (SettingsParam, SetValue) =>
			{
				DoSendString(SettingsParam.Command(SetValue));
			});

			// FastDetection
			var FastagDetectionParam = new ToggleSwitchParameter(_ControlCount++, Settings_HPRPlus.FastagDetection, (SettingsParam, SetValue) =>
			{
				DoSendString(SettingsParam.Command(SetValue));
			});

			// BioThermDetection
			var BioThermDetectionParam = new ToggleSwitchParameter(_ControlCount++, Settings_HPRPlus.BioThermDetection, (SettingsParam, SetValue) =>
			{
				DoSendString(SettingsParam.Command(SetValue));
			});

			// UniqueTimeout
			var UniqueTimeoutParam = new ComboBoxParameter(_ControlCount++, Settings_HPRPlus.UniqueTimeout, (SettingsParam, SetValue) =>
			{
				DoSendString(SettingsParam.Command(SetValue));
			});

			// SingleTagRead
			var SingleTagReadParam = new ComboBoxParameter(_ControlCount++, Settings_HPRPlus.SingleTagRead, (SettingsParam, SetValue) =>
			{
				DoSendString(SettingsParam.Command(SetValue));
			});

			// Power
			var PowerParam = new NumericParameter(_ControlCount++, Settings_HPRPlus.Power, (SettingsParam, SetValue) =>
			{
				DoSendString(SettingsParam.Command(SetValue));
			});

			// ReadErrorRejection
			var ReadErrorRejectionParam = new ComboBoxParameter(_ControlCount++, Settings_HPRPlus.ReadErrorRejection, (SettingsParam, SetValue) =>
			{
				DoSendString(SettingsParam.Command(SetValue));
			});


			#region Add the event
			// Uses the same update pattern as the reader section, for all nine antenna controls.
			DeviceManager_HPRPlus_UpdateParamsEvent += (bool F_ShowWarnings) =>
			{
				ReadModeParam.UpdateValue(Settings_HPRPlus.ReadMode, F_ShowWarnings);

				TuningParam.UpdateValue(Settings_HPRPlus.Tuning, F_ShowWarnings);

				TagDetectionParam.UpdateValue(Settings_HPRPlus.TagDetection, F_ShowWarnings);

				FastagDetectionParam.UpdateValue(Settings_HPRPlus.FastagDetection, F_ShowWarnings);

				BioThermDetectionParam.UpdateValue(Settings_HPRPlus.BioThermDetection, F_ShowWarnings);

				UniqueTimeoutParam.UpdateValue(Settings_HPRPlus.UniqueTimeout, F_ShowWarnings);

				SingleTagReadParam.UpdateValue(Settings_HPRPlus.SingleTagRead, F_ShowWarnings);

				PowerParam.UpdateValue(Settings_HPRPlus.Power, F_ShowWarnings);

				ReadErrorRejectionParam.UpdateValue(Settings_HPRPlus.ReadErrorRejection, F_ShowWarnings);
			};
			#endregion

			// Return the list of Parameters
			return new Control[] {
				ReadModeParam,
				TuningParam,
				TagDetectionParam,
				FastagDetectionParam,
				BioThermDetectionParam,
				UniqueTimeoutParam,
				SingleTagReadParam,
				PowerParam,
				ReadErrorRejectionParam
			};
		}
        /// <summary>
        /// Builds the communication section: five controls numbered 0 to 4. The two destination
        /// combo boxes are widened to 200 through ParamWidth.
        /// </summary>
        private Control[] DeviceManager_HPRPlusComm_InitializeSettings()
        {
            // Reader Record Order
            int _ControlCount = 0;

            // BluetoothEnabled
            var BluetoothEnabledParam = new ToggleSwitchParameter(_ControlCount++, Settings_HPRPlus.BluetoothEnabled, (SettingsParam, SetValue) =>
            {
                DoSendString(SettingsParam.Command(SetValue));
            });
            // BluetoothPinCode
            var BluetoothPinCodeParam = new TextParameter(_ControlCount++, "", Settings_HPRPlus.BluetoothPinCode, (SettingsParam, SetValue) =>
            {
                DoSendString(SettingsParam.Command(SetValue));
            });

            // SendTagsTo
            var SendTagsToParam = new ComboBoxParameter(_ControlCount++, Settings_HPRPlus.SendTagsTo, (SettingsParam, SetValue) =>
            {
                DoSendString(SettingsParam.Command(SetValue));
            })
            { ParamWidth = 200 };

            // SendCommsTo
            var SendCommsToParam = new ComboBoxParameter(_ControlCount++, Settings_HPRPlus.SendCommsTo, (SettingsParam, SetValue) =>
            {
                DoSendString(SettingsParam.Command(SetValue));
            })
            { ParamWidth = 200 };


            // TagEvent Output Format
            var TagRecordFormatParam = new ComboBoxParameter(_ControlCount++, Settings_HPRPlus.TagRecordFormat, (SettingsParam, SetValue) =>
            {
                DoSendString(SettingsParam.Command(SetValue));
            });

            #region Add the event
            // All five communication controls are refreshed on each raise of the update-params
            // event.
            DeviceManager_HPRPlus_UpdateParamsEvent += (bool F_ShowWarnings) =>
            {
                BluetoothEnabledParam.UpdateValue(Settings_HPRPlus.BluetoothEnabled, F_ShowWarnings);
                BluetoothPinCodeParam.UpdateValue(Settings_HPRPlus.BluetoothPinCode, F_ShowWarnings);

                SendTagsToParam.UpdateValue(Settings_HPRPlus.SendTagsTo, F_ShowWarnings);
                SendCommsToParam.UpdateValue(Settings_HPRPlus.SendCommsTo, F_ShowWarnings);

                TagRecordFormatParam.UpdateValue(Settings_HPRPlus.TagRecordFormat, F_ShowWarnings);
            };
            #endregion

            // Return the list of Parameters
            return new Control[] {
                BluetoothEnabledParam,
                BluetoothPinCodeParam,

                SendTagsToParam,
                SendCommsToParam,

                TagRecordFormatParam
            };
        }
        /// <summary>
        /// Builds the memory section: eight controls numbered 0 to 7. The first two are action
        /// buttons rather than settings, so they take a label and button text instead of a
        /// Settings_HPRPlus entry.
        /// </summary>
        private Control[] DeviceManager_HPRPlusMemory_InitializeSettings()
        {
            // Reader Record Order
            int _ControlCount = 0;

            // Download Entire Memory
            var DownloadEntireMemoryParam = new SingleButtonParameter(_ControlCount++, "Download Entire Memory", "Start", (string Str) =>
            {
                // Download sends a fixed command string and ignores the string it receives.
                DoSendString("fda\r");
            });

            // Erase Entire Memory
            var EraseEntireMemoryParam = new SingleButtonParameter(_ControlCount++, "Erase Entire Memory", "Start", (string Str) =>
            {
                // Erasing is delegated to DeviceManager_HPRPlus_EraseEntireMemory rather than sent
                // directly.
                DeviceManager_HPRPlus_EraseEntireMemory();
            });

            // Store Tags
            var StoreTagsParam = new ToggleSwitchParameter(_ControlCount++, Settings_HPRPlus.StoreTags, (SettingsParam, SetValue) =>
            {
                DoSendString(SettingsParam.Command(SetValue));
            });

            // File Number
            var FileNumberParam = new NumericParameter(_ControlCount++, Settings_HPRPlus.FileNumber, (SettingsParam, SetValue) =>
            {
                DoSendString(SettingsParam.Command(SetValue));
            });

            // SearchMode
            var SearchModeParam = new ComboBoxParameter(_ControlCount++, Settings_HPRPlus.SearchMode, (SettingsParam, SetValue) =>
            {
                DoSendString(SettingsParam.Command(SetValue));
            });

            // SearchFileNumber
            var SearchFileNumberParam = new NumericParameter(_ControlCount++, Settings_HPRPlus.SearchFileNumber, (SettingsParam, SetValue) =>
            {
                DoSendString(SettingsParam.Command(SetValue));
            });

            // SearchIndicator
            var SearchIndicatorParam = new ComboBoxParameter(_ControlCount++, Settings_HPRPlus.SearchIndicator, (SettingsParam, SetValue) =>
            {
                DoSendString(SettingsParam.Command(SetValue));
            });

            // SendSearchTo
            var SendSearchToParam = new ComboBoxParameter(_ControlCount++, Settings_HPRPlus.SendSearchTo, (SettingsParam, SetValue) =>
            {
                DoSendString(SettingsParam.Command(SetValue));
            })
            { ParamWidth = 200 };

            #region Add the event
            // Only the six controls backed by settings are refreshed. The two buttons hold no
            // value, so they are left out.
            DeviceManager_HPRPlus_UpdateParamsEvent += (bool F_ShowWarnings) =>
            {
                StoreTagsParam.UpdateValue(Settings_HPRPlus.StoreTags, F_ShowWarnings);
                FileNumberParam.UpdateValue(Settings_HPRPlus.FileNumber, F_ShowWarnings);

                SearchModeParam.UpdateValue(Settings_HPRPlus.SearchMode, F_ShowWarnings);
                SearchFileNumberParam.UpdateValue(Settings_HPRPlus.SearchFileNumber, F_ShowWarnings);
                SearchIndicatorParam.UpdateValue(Settings_HPRPlus.SearchIndicator, F_ShowWarnings);
                SendSearchToParam.UpdateValue(Settings_HPRPlus.SendSearchTo, F_ShowWarnings);
            };
            #endregion

            // Return the list of Parameters
            return new Control[] {
                DownloadEntireMemoryParam,
                EraseEntireMemoryParam,
                StoreTagsParam,
                FileNumberParam,
                SearchModeParam,
                SearchFileNumberParam,
                SearchIndicatorParam,
                SendSearchToParam
            };
        }
		#endregion
	}
}
