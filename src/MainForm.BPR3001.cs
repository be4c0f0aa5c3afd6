/*
 * Builds and runs the BPR3001 device page of the main form. The page is an accordion of
 * collapsible sections filled with setting rows, under a header that shows the device title and a
 * refresh button. While building, the code subscribes its controls to form-level events. The
 * connection event greys out or enables the section headers and hides refresh. The update-params
 * event copies the current Settings_BPR3001 values into the rows. The date/time event recolours
 * the reader section. Connecting, refreshing and opening a section all reset or check
 * Settings_BPR3001 and then call DeviceManager_BPR3001Reader_GetSettingsAsync to fill it from the
 * device.
 */
namespace DeviceMan
{
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Drawing.Text;
  using System.Linq;
  using System.Windows.Forms;

  public partial class MainForm : Form
  {
    #region BPR3001

    /// <summary>
    /// Each call adds controls and event subscriptions and never removes earlier ones, so the page
    /// must be built only once per form.
    /// </summary>
    private void DeviceManager_BPR3001_InitializeGUI(Panel APanel)
    {
      // The sections are built in their own try, so a failure here still lets the header below be
      // built; a failure also stops the remaining pages and panels from being processed.
      try
      {
        APanel.Controls.Add(DeviceControlAccordion_BPR3001);
        // Each Panel found on a page of the designer tab control becomes one accordion section,
        // and the page text becomes the section title.
        foreach (TabPage ATabPage in tabControlDeviceControlBPR3001.TabPages)
        {
          foreach (Control AControl in ATabPage.Controls)
          {
            // Only Panel children count; any other control on a page is ignored.
            if (AControl is Panel)
            {
              Panel APanel_SubTab = AControl as Panel;
              // Layout is suspended while rows and the accordion section are added, so the panel
              // lays itself out once at ResumeLayout instead of after every added row.
              APanel_SubTab.SuspendLayout();
              // Panels are matched by Name against the designer panels. The returned rows are
              // added in reverse because the order of a control collection sets WinForms docking
              // and z-order, and so sets the on-screen order of the rows. A panel that matches no
              // name gets no rows but still becomes a section.
              if (APanel_SubTab.Name.Equals(panelDeviceControlBPR3001Reader.Name)) APanel_SubTab.Controls.AddRange(DeviceManager_BPR3001Reader_InitializeSettings().Reverse().ToArray());
              else if (APanel_SubTab.Name.Equals(panelDeviceControlBPR3001Alarms.Name)) APanel_SubTab.Controls.AddRange(DeviceManager_BPR3001Alarms_InitializeSettings().Reverse().ToArray());
              else if (APanel_SubTab.Name.Equals(panelDeviceControlBPR3001Antenna.Name)) APanel_SubTab.Controls.AddRange(DeviceManager_BPR3001Antenna_InitializeSettings().Reverse().ToArray());
              else if (APanel_SubTab.Name.Equals(panelDeviceControlBPR3001Comm.Name)) APanel_SubTab.Controls.AddRange(DeviceManager_BPR3001Comm_InitializeSettings().Reverse().ToArray());
              else if (APanel_SubTab.Name.Equals(panelDeviceControlBPR3001Memory.Name)) APanel_SubTab.Controls.AddRange(DeviceManager_BPR3001Memory_InitializeSettings().Reverse().ToArray());
              else if (APanel_SubTab.Name.Equals(panelDeviceControlBPR3001Reports.Name)) APanel_SubTab.Controls.AddRange(DeviceManager_BPR3001Reports_InitializeSettings().Reverse().ToArray());
              // The returned checkbox is the section header; it is stored in
              // DeviceControlAccordionControls_BPR3001 so the tab enter and leave handlers can
              // collapse all sections.
              CheckBox ANewCheckBox = DeviceManager_AddDeviceAccordionPanel(DeviceControlAccordion_BPR3001, APanel_SubTab, ATabPage.Text);
              DeviceControlAccordionControls_BPR3001.Add(ANewCheckBox);
              // The Tag holds the sub-panel name, which
              // DeviceManager_BPR3001_AccordionCheckBoxCheckedChanged compares with the designer
              // panel names.
              ANewCheckBox.Tag = APanel_SubTab.Name;
              ANewCheckBox.CheckedChanged += DeviceManager_AccordionCheckBoxCheckedChanged;
              APanel_SubTab.ResumeLayout();
              // The delegate captures this section's own checkbox. On connect or disconnect the
              // section collapses. With AutoCheck false the user cannot open it, so it opens only
              // while connected. Its text is grey (166,166,166) while disconnected.
              DeviceManager_BPR3001_ConnectionEvent += delegate (bool IsConnected)
              {
                ANewCheckBox.Checked = false;
                ANewCheckBox.AutoCheck = IsConnected;
                ANewCheckBox.ForeColor = IsConnected ? Color.White : Color.FromArgb(255, 166, 166, 166);
              };
              // Only the reader section also reacts to whether the reader clock matches the
              // computer clock.
              if (APanel_SubTab.Name.Equals(panelDeviceControlBPR3001Reader.Name))
              {
                // IsConnected is not a parameter of this delegate; it is a form member read when
                // the event fires. Disconnected gives grey, connected with a matching clock gives
                // white, and connected with a mismatch gives red.
                DeviceManager_BPR3001_DateTimeCorrectEvent += delegate (bool IsCorrect)
                {
                  ANewCheckBox.ForeColor = !IsConnected ? Color.FromArgb(255, 166, 166, 166) : IsCorrect ? Color.White : Color.Red;
                };
                // Raises the event with true right after subscribing. This puts the reader header
                // and the date/time button (subscribed inside the reader initializer called above)
                // in the clock-matches state from the start.
                DeviceManager_BPR3001_DateTimeCorrectEvent?.Invoke(true);
              }
            }
          }
        }
      }
      catch { }
      // The header is built in a separate try, so it does not depend on the sections succeeding.
      try
      {
        // The header strip is 32 pixels tall and docked to the top; its coloured back panel holds
        // the title and the refresh button.
        Panel AHeaderPanel = new Panel()
        {
          Dock = DockStyle.Top,
          Padding = new Padding(5, 2, 5, 0),
          Size = new Size(100, 32),
          TabIndex = 0
        };
        APanel.Controls.Add(AHeaderPanel);
        Panel AHeaderBackPanel = new Panel()
        {
          Dock = DockStyle.Fill,
          BackColor = VelnoriaColorTable.Pantone533C(255),
          Padding = new Padding(10, 0, 18, 0),
          TabIndex = 0,
        };
        AHeaderPanel.Controls.Add(AHeaderBackPanel);
        // The title is taken from tReader.ReaderTypeStr, indexed by the BPR3001 enum value.
        VelnoriaLabel_DeviceType ATitleLabel = new VelnoriaLabel_DeviceType()
        {
          Text = tReader.ReaderTypeStr[(int)tReader.ReaderType.BPR3001],
          BackColor = Color.Transparent,
          Dock = DockStyle.Fill,
          TabIndex = 0,
        };
        AHeaderBackPanel.Controls.Add(ATitleLabel);
        // The hover and pressed colours equal the back-panel colour, so the flat button shows no
        // highlight. Docking it to the right sets its position, which overrides the Location given
        // here.
        Button RefreshButton = new Button()
        {
          BackColor = Color.Transparent,
          ForeColor = Color.Transparent,
          Image = Properties.Resources.Refresh,
          FlatAppearance = {
            BorderSize = 0,
            MouseDownBackColor = VelnoriaColorTable.Pantone533C(255),
            MouseOverBackColor = VelnoriaColorTable.Pantone533C(255)
          },
          Dock = DockStyle.Right,
          FlatStyle = FlatStyle.Flat,
          Location = new Point(276, 0),
          Size = new Size(32, 32),
          TabIndex = 1,
          UseVisualStyleBackColor = true,
        };
        // Refresh discards the cached settings and reads them again from the device.
        RefreshButton.Click += delegate (Object sender, EventArgs e)
        {
          DeviceManager_BPR3001_RefreshSettings();
        };
        AHeaderBackPanel.Controls.Add(RefreshButton);
        // While disconnected the title is disabled and the refresh button is hidden.
        DeviceManager_BPR3001_ConnectionEvent += delegate (bool IsConnected)
        {
          ATitleLabel.Enabled = IsConnected;
          RefreshButton.Visible = IsConnected;
        };
      }
      catch { }
    }

    /// <summary>
    /// Decides whether opening a BPR3001 section should start a settings read; any exception is
    /// swallowed.
    /// </summary>
    private void DeviceManager_BPR3001_AccordionCheckBoxCheckedChanged(object sender, EventArgs e)
    {
      try
      {
        if (sender is CheckBox)
        {
          CheckBox AControl = sender as CheckBox;
          // Only a checkbox whose Tag is a string is considered, which is how the sections built
          // above are tagged.
          if ((AControl != null) && (AControl.Tag is string))
          {
            string psAControlName = AControl.Tag as string;
            if (psAControlName != null)
            {
              // The tag must name one of the six BPR3001 designer panels, so checkboxes from other
              // device pages are ignored.
              if (psAControlName.Equals(panelDeviceControlBPR3001Reader.Name)
                || psAControlName.Equals(panelDeviceControlBPR3001Alarms.Name)
                || psAControlName.Equals(panelDeviceControlBPR3001Antenna.Name)
                || psAControlName.Equals(panelDeviceControlBPR3001Comm.Name)
                || psAControlName.Equals(panelDeviceControlBPR3001Memory.Name)
                || psAControlName.Equals(panelDeviceControlBPR3001Reports.Name))
              {
                // A read starts only when a section is being opened, the cached settings are not
                // all valid, and SettingsChecked is false. For example, with AllValid and
                // SettingsChecked both false, opening any section starts a read. If either flag is
                // true, opening a section does nothing more.
                if (AControl.Checked && !Settings_BPR3001.AllValid && !Settings_BPR3001.SettingsChecked)
                {
                  DeviceManager_BPR3001Reader_GetSettingsAsync();
                }
              }
            }
          }
        }
      }
      catch { }
    }

    /// <summary>
    /// Passes the system timer tick to whatever subscribed to the BPR3001 timer event.
    /// </summary>
    private void DeviceManager_BPR3001_SystemTimerTick()
    {
      DeviceManager_BPR3001_SystemTimerEvent?.Invoke();
    }

    /// <summary>
    /// The order matters. The protocol flag is set first, so handlers that run during the events
    /// below already see it on. The connection event then collapses and enables the sections. Next,
    /// a fresh settings object replaces any from an earlier session. Pushing it with warnings off
    /// clears the values shown before. Only then does the read from the device begin.
    /// </summary>
    private void DeviceManager_BPR3001_DoUponConnection()
    {
      F_EnableVelnoriaLowLevelProtocol = true;
      DeviceManager_BPR3001_ConnectionEvent?.Invoke(true);
      Settings_BPR3001 = new SettingsManager_BPR3001.tSettings();
      DeviceManager_BPR3001_UpdateParamsEvent?.Invoke(false);
      DeviceManager_BPR3001Reader_GetSettingsAsync();
    }

    /// <summary>
    /// Mirrors connection handling without a read. It collapses and disables the sections, resets
    /// the settings, and clears the rows without warnings.
    /// </summary>
    private void DeviceManager_BPR3001_DoUponDisconnection()
    {
      F_EnableVelnoriaLowLevelProtocol = false;
      DeviceManager_BPR3001_ConnectionEvent?.Invoke(false);
      Settings_BPR3001 = new SettingsManager_BPR3001.tSettings();
      DeviceManager_BPR3001_UpdateParamsEvent?.Invoke(false);
    }

    /// <summary>
    /// Entering and leaving the tab both collapse all sections; null entries in the list are
    /// skipped.
    /// </summary>
    private void DeviceManager_BPR3001_DoUponEnteringDMTab()
    {
      foreach (CheckBox ACheckBox in DeviceControlAccordionControls_BPR3001)
      {
        if (ACheckBox != null) ACheckBox.Checked = false;
      }
    }

    private void DeviceManager_BPR3001_DoUponLeavingDMTab()
    {
      foreach (CheckBox ACheckBox in DeviceControlAccordionControls_BPR3001)
      {
        if (ACheckBox != null) ACheckBox.Checked = false;
      }
    }

    /// <summary>
    /// The tune marker is checked before forwarding, so DeviceManager_BPR3001Reader_DoAfterFullTune
    /// finishes before DataReceivedEvent subscribers see the same string. Contains is an ordinal,
    /// case-sensitive match.
    /// </summary>
    private void DeviceManager_BPR3001_ProcessReceived(string AString)
    {
      if (AString.Contains(" Antenna Tuned: TPh = "))
      {
        DeviceManager_BPR3001Reader_DoAfterFullTune();
      }
      DeviceManager_BPR3001_DataReceivedEvent?.Invoke(AString);
    }

    /// <summary>
    /// Forwards each received byte unchanged to the byte subscribers.
    /// </summary>
    private void DeviceManager_BPR3001_ProcessByteReceived(byte AByte)
    {
      DeviceManager_BPR3001_ByteReceivedEvent?.Invoke(AByte);
    }

    /// <summary>
    /// Forwards a low-level buffer unchanged to its subscribers.
    /// </summary>
    private void DeviceManager_BPR3001_ProcessLowLevelReceived(byte[] ABuffer)
    {
      DeviceManager_BPR3001_LowLevelDataReceivedEvent?.Invoke(ABuffer);
    }

    /// <summary>
    /// Replaces the settings with a fresh object before reading, so values from the previous read
    /// cannot remain in it.
    /// </summary>
    private void DeviceManager_BPR3001_RefreshSettings()
    {
      Settings_BPR3001 = new SettingsManager_BPR3001.tSettings();
      DeviceManager_BPR3001Reader_GetSettingsAsync();
    }

    /// <summary>
    /// Builds the reader rows. Each row is created with a parameter from the settings object that
    /// exists at build time, plus a callback that sends the command text built by that parameter
    /// through DoSendString.
    /// </summary>
    private Control[] DeviceManager_BPR3001Reader_InitializeSettings()
    {
      // Initialize the settings controls using the settings manager layout
      int AReaderCount = 0;
      // The label text is empty; the button text and colour are set only by the date/time event
      // below. A click sets the reader date/time using the short message type.
      var ALabel_BPR3001ReaderSettings = new SettingsManager_Layouts.SingleButtonCommand(AReaderCount++, "",
        () => { DeviceManager_BPR3001Reader_SetDateTimeAsync(tMessageType.MTShort); });

      // Combo-box rows pass the chosen index to the parameter's Command; numeric rows pass a
      // decimal instead.
      var AReaderOperationModeParam = new SettingsManager_Layouts.ComboBoxParameter(AReaderCount++, Settings_BPR3001.OperationMode,
          (SettingsManager_ChoiceParam SettingsParam, int SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

      var AReaderIDParam = new SettingsManager_Layouts.NumericParameter(AReaderCount++, Settings_BPR3001.ReaderID,
          (SettingsManager_BaseParam SettingsParam, decimal SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

      var AReaderTimeZoneParam = new SettingsManager_Layouts.NumericParameter(AReaderCount++, Settings_BPR3001.TimeZone,
          (SettingsManager_BaseParam SettingsParam, decimal SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

      var AReaderTimeFormatParam = new SettingsManager_Layouts.ComboBoxParameter(AReaderCount++, Settings_BPR3001.TimeFormat,
          (SettingsManager_ChoiceParam SettingsParam, int SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

      var AReaderTagDisplayFormatParam = new SettingsManager_Layouts.ComboBoxParameter(AReaderCount++, Settings_BPR3001.TagDisplayFormat,
          (SettingsManager_ChoiceParam SettingsParam, int SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

      var AReaderTagRecordFormatParam = new SettingsManager_Layouts.ComboBoxParameter(AReaderCount++, Settings_BPR3001.TagRecordFormat,
          (SettingsManager_ChoiceParam SettingsParam, int SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

      var AReaderTemperatureUnitParam = new SettingsManager_Layouts.ComboBoxParameter(AReaderCount++, Settings_BPR3001.TemperatureUnit,
          (SettingsManager_ChoiceParam SettingsParam, int SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

      var AReaderBeeperVolumeParam = new SettingsManager_Layouts.NumericParameter(AReaderCount++, Settings_BPR3001.BeeperVolume,
          (SettingsManager_BaseParam SettingsParam, decimal SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

      var AReaderDisplayBrightnessParam = new SettingsManager_Layouts.NumericParameter(AReaderCount++, Settings_BPR3001.DisplayBrightness,
          (SettingsManager_BaseParam SettingsParam, decimal SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

      var AReaderAutoDimTimeParam = new SettingsManager_Layouts.NumericParameter(AReaderCount++, Settings_BPR3001.AutoDimTime,
          (SettingsManager_BaseParam SettingsParam, decimal SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

      var AReaderAutoSleepTimeParam = new SettingsManager_Layouts.NumericParameter(AReaderCount++, Settings_BPR3001.AutoSleepTime,
          (SettingsManager_BaseParam SettingsParam, decimal SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

      var AReaderAutoShutdownTimeParam = new SettingsManager_Layouts.NumericParameter(AReaderCount++, Settings_BPR3001.AutoShutdownTime,
          (SettingsManager_BaseParam SettingsParam, decimal SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

      // The reset row ignores the button text it receives and always calls the factory-default
      // reset.
      var AReaderDefaultParameters = new SettingsManager_Layouts.SingleButtonParameter(AReaderCount++, "Reset To Factory Default Parameters:", "Reset",
        (string AButtonText) => { DeviceManager_BPR3001Reader_ResetFactoryDefaults(); });

      // Update the GUI elements
      DeviceManager_BPR3001_UpdateParamsEvent += delegate (bool F_ShowWarnings)
      {
        // Settings_BPR3001 is read each time the event fires, so after connection or refresh
        // replaces the object, these rows show the new values. ReaderID is passed as a hex
        // parameter, and the other numeric rows as int parameters.
        AReaderOperationModeParam.UpdateValue(Settings_BPR3001.OperationMode, F_ShowWarnings);
        AReaderIDParam.UpdateValue((SettingsManager_HexParam)Settings_BPR3001.ReaderID, F_ShowWarnings);
        AReaderTimeZoneParam.UpdateValue((SettingsManager_IntParam)Settings_BPR3001.TimeZone, F_ShowWarnings);
        AReaderTimeFormatParam.UpdateValue(Settings_BPR3001.TimeFormat, F_ShowWarnings);
        AReaderTagDisplayFormatParam.UpdateValue(Settings_BPR3001.TagDisplayFormat, F_ShowWarnings);
        AReaderTagRecordFormatParam.UpdateValue(Settings_BPR3001.TagRecordFormat, F_ShowWarnings);
        AReaderTemperatureUnitParam.UpdateValue(Settings_BPR3001.TemperatureUnit, F_ShowWarnings);
        AReaderBeeperVolumeParam.UpdateValue((SettingsManager_IntParam)Settings_BPR3001.BeeperVolume, F_ShowWarnings);
        AReaderDisplayBrightnessParam.UpdateValue((SettingsManager_IntParam)Settings_BPR3001.DisplayBrightness, F_ShowWarnings);
        AReaderAutoDimTimeParam.UpdateValue((SettingsManager_IntParam)Settings_BPR3001.AutoDimTime, F_ShowWarnings);
        AReaderAutoSleepTimeParam.UpdateValue((SettingsManager_IntParam)Settings_BPR3001.AutoSleepTime, F_ShowWarnings);
        AReaderAutoShutdownTimeParam.UpdateValue((SettingsManager_IntParam)Settings_BPR3001.AutoShutdownTime, F_ShowWarnings);
      };

      // Updates when datetime correct
      DeviceManager_BPR3001_DateTimeCorrectEvent += delegate (bool IsCorrect)
      {
        // A matching clock shows the set-from-computer text in the normal colour; a mismatch shows
        // the warning text in red.
        if (IsCorrect)
          ALabel_BPR3001ReaderSettings.SetButtonText("Set BPR 3001 Reader Date/Time from Computer Clock", VelnoriaColorTable.Pantone315C(255));
        else
          ALabel_BPR3001ReaderSettings.SetButtonText("BPR 3001 Reader Date/Time Does Not Match Computer Clock", Color.Red);
      };

      // Return the array of controls
      return new Control[]
      {
        ALabel_BPR3001ReaderSettings,
        AReaderOperationModeParam,
        AReaderIDParam,
        AReaderTimeZoneParam,
        AReaderTimeFormatParam,
        AReaderTagDisplayFormatParam,
        AReaderTagRecordFormatParam,
        AReaderTemperatureUnitParam,
        AReaderBeeperVolumeParam,
        AReaderDisplayBrightnessParam,
        AReaderAutoDimTimeParam,
        AReaderAutoSleepTimeParam,
        AReaderAutoShutdownTimeParam,
        AReaderDefaultParameters
      };
    }

    /// <summary>
    /// Builds eight numeric alarm rows with indexes 0 to 7, each sending the command built by its
    /// parameter when its value changes.
    /// </summary>
    private Control[] DeviceManager_BPR3001Alarms_InitializeSettings()
    {
      // Initialize the settings controls using the settings manager layout
      int AAlarmCount = 0;

      var AAlarmBatteryVoltageLowParam = new SettingsManager_Layouts.NumericParameter(AAlarmCount++, Settings_BPR3001.BatteryVoltageLowAlarm,
          (SettingsManager_BaseParam SettingsParam, decimal SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

      var AAlarmAntennaImpedanceLowParam = new SettingsManager_Layouts.NumericParameter(AAlarmCount++, Settings_BPR3001.AntennaImpedanceLowAlarm,
          (SettingsManager_BaseParam SettingsParam, decimal SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

      var AAlarmTuningCapacitanceHighParam = new SettingsManager_Layouts.NumericParameter(AAlarmCount++, Settings_BPR3001.TuningCapacitanceHighAlarm,
          (SettingsManager_BaseParam SettingsParam, decimal SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

      var AAlarmTuningCapacitanceLowParam = new SettingsManager_Layouts.NumericParameter(AAlarmCount++, Settings_BPR3001.TuningCapacitanceLowAlarm,
          (SettingsManager_BaseParam SettingsParam, decimal SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

      var AAlarmFDXBNoiseHighParam = new SettingsManager_Layouts.NumericParameter(AAlarmCount++, Settings_BPR3001.FDXBNoiseHighAlarm,
          (SettingsManager_BaseParam SettingsParam, decimal SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

      var AAlarmHDXNoiseHighParam = new SettingsManager_Layouts.NumericParameter(AAlarmCount++, Settings_BPR3001.HDXNoiseHighAlarm,
          (SettingsManager_BaseParam SettingsParam, decimal SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

      var AAlarmBackgroundNoiseHighParam = new SettingsManager_Layouts.NumericParameter(AAlarmCount++, Settings_BPR3001.BackgroundNoiseHighAlarm,
          (SettingsManager_BaseParam SettingsParam, decimal SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

      var AAlarmAlarmsUniqueDelayParam = new SettingsManager_Layouts.NumericParameter(AAlarmCount++, Settings_BPR3001.AlarmsUniqueDelay,
          (SettingsManager_BaseParam SettingsParam, decimal SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

      // Update the GUI elements
      DeviceManager_BPR3001_UpdateParamsEvent += delegate (bool F_ShowWarnings)
      {
        // The values are read from the current settings object when the event fires, so replacing
        // the object during connection or refresh is picked up here.
        AAlarmBatteryVoltageLowParam.UpdateValue((SettingsManager_IntParam)Settings_BPR3001.BatteryVoltageLowAlarm, F_ShowWarnings);
        AAlarmAntennaImpedanceLowParam.UpdateValue((SettingsManager_IntParam)Settings_BPR3001.AntennaImpedanceLowAlarm, F_ShowWarnings);
        AAlarmTuningCapacitanceHighParam.UpdateValue((SettingsManager_IntParam)Settings_BPR3001.TuningCapacitanceHighAlarm, F_ShowWarnings);
        AAlarmTuningCapacitanceLowParam.UpdateValue((SettingsManager_IntParam)Settings_BPR3001.TuningCapacitanceLowAlarm, F_ShowWarnings);
        AAlarmFDXBNoiseHighParam.UpdateValue((SettingsManager_IntParam)Settings_BPR3001.FDXBNoiseHighAlarm, F_ShowWarnings);
        AAlarmHDXNoiseHighParam.UpdateValue((SettingsManager_IntParam)Settings_BPR3001.HDXNoiseHighAlarm, F_ShowWarnings);
        AAlarmBackgroundNoiseHighParam.UpdateValue((SettingsManager_IntParam)Settings_BPR3001.BackgroundNoiseHighAlarm, F_ShowWarnings);
        AAlarmAlarmsUniqueDelayParam.UpdateValue((SettingsManager_IntParam)Settings_BPR3001.AlarmsUniqueDelay, F_ShowWarnings);
      };

      // Return the array of controls
      return new Control[]
      {
        AAlarmBatteryVoltageLowParam,
        AAlarmAntennaImpedanceLowParam,
        AAlarmTuningCapacitanceHighParam,
        AAlarmTuningCapacitanceLowParam,
        AAlarmFDXBNoiseHighParam,
        AAlarmHDXNoiseHighParam,
        AAlarmBackgroundNoiseHighParam,
        AAlarmAlarmsUniqueDelayParam
      };
    }

    /// <summary>
    /// Builds the antenna rows with indexes 0 to 7: numeric and combo rows first, then four toggle
    /// rows.
    /// </summary>
    private Control[] DeviceManager_BPR3001Antenna_InitializeSettings()
    {
      // Initialize the settings controls using the settings manager layout
      int AAntennaCount = 0;

      var AAntennaExciterOutputLevelParam = new SettingsManager_Layouts.NumericParameter(AAntennaCount++, Settings_BPR3001.ExciterOutputLevel,
          (SettingsManager_BaseParam SettingsParam, decimal SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

      var AAntennaDetectionModeParam = new SettingsManager_Layouts.ComboBoxParameter(AAntennaCount++, Settings_BPR3001.DetectionMode,
          (SettingsManager_ChoiceParam SettingsParam, int SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

      var AAntennaUniqueModeParam = new SettingsManager_Layouts.ComboBoxParameter(AAntennaCount++, Settings_BPR3001.UniqueMode,
          (SettingsManager_ChoiceParam SettingsParam, int SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

      var AAntennaUniqueDelayParam = new SettingsManager_Layouts.NumericParameter(AAntennaCount++, Settings_BPR3001.UniqueDelay,
          (SettingsManager_BaseParam SettingsParam, decimal SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

      // Toggle rows pass the new on/off state as a bool to the parameter's Command.
      var AAntennaGeotaggingOnParam = new SettingsManager_Layouts.ToggleSwitchParameter(AAntennaCount++, Settings_BPR3001.Geotagging,
          (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

      var AAntennaHDXTagDetectionOnParam = new SettingsManager_Layouts.ToggleSwitchParameter(AAntennaCount++, Settings_BPR3001.HDXTagDetection,
          (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

      var AAntennaFastagDetectionOnParam = new SettingsManager_Layouts.ToggleSwitchParameter(AAntennaCount++, Settings_BPR3001.FastagDetection,
          (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

      var AAntennaBioThermTagTemperatureDetectionOnParam = new SettingsManager_Layouts.ToggleSwitchParameter(AAntennaCount++, Settings_BPR3001.BioThermTagTemperatureDetection,
          (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

      // Update the GUI elements
      DeviceManager_BPR3001_UpdateParamsEvent += delegate (bool F_ShowWarnings)
      {
        // Numeric rows get int parameters; combo and toggle rows get their parameters directly
        // from the current settings.
        AAntennaExciterOutputLevelParam.UpdateValue((SettingsManager_IntParam)Settings_BPR3001.ExciterOutputLevel, F_ShowWarnings);
        AAntennaDetectionModeParam.UpdateValue(Settings_BPR3001.DetectionMode, F_ShowWarnings);
        AAntennaUniqueModeParam.UpdateValue(Settings_BPR3001.UniqueMode, F_ShowWarnings);
        AAntennaUniqueDelayParam.UpdateValue((SettingsManager_IntParam)Settings_BPR3001.UniqueDelay, F_ShowWarnings);
        AAntennaGeotaggingOnParam.UpdateValue(Settings_BPR3001.Geotagging, F_ShowWarnings);
        AAntennaHDXTagDetectionOnParam.UpdateValue(Settings_BPR3001.HDXTagDetection, F_ShowWarnings);
        AAntennaFastagDetectionOnParam.UpdateValue(Settings_BPR3001.FastagDetection, F_ShowWarnings);
        AAntennaBioThermTagTemperatureDetectionOnParam.UpdateValue(Settings_BPR3001.BioThermTagTemperatureDetection, F_ShowWarnings);
      };

      // Return the array of controls
      return new Control[]
      {
        AAntennaExciterOutputLevelParam,
        AAntennaDetectionModeParam,
        AAntennaUniqueModeParam,
        AAntennaUniqueDelayParam,
        AAntennaGeotaggingOnParam,
        AAntennaHDXTagDetectionOnParam,
        AAntennaFastagDetectionOnParam,
        AAntennaBioThermTagTemperatureDetectionOnParam
      };
    }

    /// <summary>
    /// Builds four toggle rows with indexes 0 to 3, one for each communication channel setting.
    /// </summary>
    private Control[] DeviceManager_BPR3001Comm_InitializeSettings()
    {
      // Initialize the settings controls using the settings manager layout
      int ACommCount = 0;

      var ACommTagsOnParam = new SettingsManager_Layouts.ToggleSwitchParameter(ACommCount++, Settings_BPR3001.TagsCommunication,
          (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

      var ACommAlarmsOnParam = new SettingsManager_Layouts.ToggleSwitchParameter(ACommCount++, Settings_BPR3001.AlarmsCommunication,
          (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

      var ACommMessagesOnParam = new SettingsManager_Layouts.ToggleSwitchParameter(ACommCount++, Settings_BPR3001.MessagesCommunication,
          (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

      var ACommBluetoothOnParam = new SettingsManager_Layouts.ToggleSwitchParameter(ACommCount++, Settings_BPR3001.BluetoothCommunication,
          (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

      // Update the GUI elements
      DeviceManager_BPR3001_UpdateParamsEvent += delegate (bool F_ShowWarnings)
      {
        // Each toggle is refreshed from the settings object that is current when the event fires.
        ACommTagsOnParam.UpdateValue(Settings_BPR3001.TagsCommunication, F_ShowWarnings);
        ACommAlarmsOnParam.UpdateValue(Settings_BPR3001.AlarmsCommunication, F_ShowWarnings);
        ACommMessagesOnParam.UpdateValue(Settings_BPR3001.MessagesCommunication, F_ShowWarnings);
        ACommBluetoothOnParam.UpdateValue(Settings_BPR3001.BluetoothCommunication, F_ShowWarnings);
      };

      // Return the array of controls
      return new Control[]
      {
        ACommTagsOnParam,
        ACommAlarmsOnParam,
        ACommMessagesOnParam,
        ACommBluetoothOnParam
      };
    }
    #endregion BPR3001
  }
}
