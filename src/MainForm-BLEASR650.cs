/*
 * Builds and drives the device page for the BLE data logger with its attached ASR650 reader. It
 * also switches the link between talking to the logger and a direct channel to the reader.
 * Initialization fills each accordion panel with parameter controls and subscribes closures to
 * shared form events: connection, date/time correctness and parameter updates. Later state changes
 * reach those controls without the form holding them. Checking a header picks the side to talk to
 * and may start a settings read. Each read or write runs behind a modal progress form, with
 * temporary receive handlers registered only while that dialog is open.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DeviceMan.Properties;

namespace DeviceMan
{
  public partial class MainForm : Form
  {

#region Main Functionality

/// <summary>
/// Adds the accordion to the host, then walks every panel on every tab page, fills it with the
/// controls from the matching initializer, and gives it a header checkbox. Each array is reversed
/// before AddRange, so the first element an initializer returns is the last control added to its
/// panel.
/// </summary>
private void DeviceManager_BLEASR650_InitializeGUI(Panel APanel)
{
  // A failure anywhere in the loop leaves it at once, so panels after the failing one are not
  // built, but the header strip below is still built.
  try
  {
    // Initialize Accordian Controls
    APanel.Controls.Add(DeviceControlAccordion_BLEASR650);
    // Only Panel children are handled; a panel whose name matches none of the designer panels gets
    // no settings controls but still gets a header checkbox and connection handler.
    foreach (TabPage tabItem in tabControlDeviceControlBLEASR650.TabPages)
      foreach (Control ctrl in tabItem.Controls)
        if (ctrl is Panel)
        {
          Panel AAccordianPanel = ctrl as Panel;
          // Layout stays suspended until the settings controls and the header checkbox are both in
          // place.
          AAccordianPanel.SuspendLayout();
          // Logger Panel
          if (AAccordianPanel.Name.Equals(panelDeviceControlBLEASR650BLELogger.Name))
          {
            AAccordianPanel.Controls.AddRange(DeviceManager_BLEASR650_BLELogger_InitializeSettings().Reverse().ToArray());
          }
          // ASR650Reader Panel
          else
          if (AAccordianPanel.Name.Equals(panelDeviceControlBLEASR650ASR650Reader.Name))
          {
            AAccordianPanel.Controls.AddRange(DeviceManager_BLEASR650_ASR650Reader_InitializeSettings(AAccordianPanel).Reverse().ToArray());
          }
          // ASR650Antennas Panel
          else
          if (AAccordianPanel.Name.Equals(panelDeviceControlBLEASR650ASR650Antennas.Name))
          {
            // The antenna builder gets 2 ports per enable line when the installed MUX setting
            // equals the MUX16 type, and 1 for any other value; the setting is read once, at build
            // time.
            int AMUXPortsPerEnableLine = (Settings_BLEASR650_ASR650Reader_InstalledMUXType.Equals(SettingsManager_ASR650.tMUX16Type)) ? 2 : 1;
            AAccordianPanel.Controls.AddRange(
              DeviceManager_BLEASR650_ASR650Antennas_InitializeSettings(AAccordianPanel, AMUXPortsPerEnableLine).Reverse().ToArray());
          }
          // ASR650Sync Panel
          else
          if (AAccordianPanel.Name.Equals(panelDeviceControlBLEASR650ASR650Sync.Name))
          {
            AAccordianPanel.Controls.AddRange(DeviceManager_BLEASR650_ASR650Sync_InitializeSettings().Reverse().ToArray());
          }
          // ASR650Diags Panel
          else
          if (AAccordianPanel.Name.Equals(panelDeviceControlBLEASR650ASR650Diags.Name))
          {
            AAccordianPanel.Controls.AddRange(DeviceManager_BLEASR650_ASR650Diags_InitializeSettings().Reverse().ToArray());
          }
          // ASR650Reports Panel
          else
          if (AAccordianPanel.Name.Equals(panelDeviceControlBLEASR650ASR650Reports.Name))
          {
            AAccordianPanel.Controls.AddRange(DeviceManager_BLEASR650_ASR650Reports_InitializeSettings().Reverse().ToArray());
          }
          // Add Control Label
          CheckBox ANewCheckBox = DeviceManager_AddDeviceAccordionPanel(DeviceControlAccordion_BLEASR650, AAccordianPanel, tabItem.Text);
          DeviceControlAccordionControls_BLEASR650.Add(ANewCheckBox);
          ANewCheckBox.Tag = AAccordianPanel.Name;
          ANewCheckBox.CheckedChanged += new EventHandler(DeviceManager_AccordionCheckBoxCheckedChanged);
          // Done
          AAccordianPanel.ResumeLayout();
          // Each panel subscribes its own closure over its checkbox: on any connection change the
          // header collapses, is clickable only while connected, and is greyed out while
          // disconnected.
          DeviceManager_BLEASR650_ConnectionEvent += (bool IsConnected) =>
          {
            ANewCheckBox.Checked = false;
            ANewCheckBox.AutoCheck = IsConnected;
            ANewCheckBox.ForeColor = IsConnected ? Color.White : Color.FromArgb(255, 166, 166, 166);
          };
          // Bonus to DateTimeCorrectEvent
          if (AAccordianPanel.Name.Equals(panelDeviceControlBLEASR650BLELogger.Name))
          {
            // Only the logger header reacts to clock correctness; IsConnected here is the form
            // member read when the event fires, so a wrong clock shows red only while connected.
            DeviceManager_BLEASR650_BLE_DateTimeCorrectEvent += (bool IsCorrect) =>
            {
              ANewCheckBox.ForeColor = IsConnected ? ( IsCorrect ? Color.White : Color.Red ) : Color.FromArgb(255, 166, 166, 166);
            };
            // Raised once with true so the header starts uncoloured; this also reaches the handler
            // the logger builder subscribed above, which sets the date/time button's normal text.
            DeviceManager_BLEASR650_BLE_DateTimeCorrectEvent?.Invoke(true);
          }
        }
  }
  catch {} // Just eat the exception

  // Setup Selected Reader Type Title and Logger Refresh Buttons
  try
  {
    // Header strip: an outer padded panel docked top, a filled coloured panel inside it, the
    // reader type name filling that, and a refresh button docked right.
    Panel ALoggerHeaderPanel = new Panel();
    ALoggerHeaderPanel.Dock = DockStyle.Top;
    ALoggerHeaderPanel.Padding = new Padding(5, 2, 5, 0);
    ALoggerHeaderPanel.Size = new Size(100, 32);
    ALoggerHeaderPanel.TabIndex = 0;
    APanel.Controls.Add(ALoggerHeaderPanel);
    //
    Panel ALoggerHeader = new Panel();
    ALoggerHeader.Dock = DockStyle.Fill;
    ALoggerHeader.BackColor = VelnoriaColorTable.Pantone533C(255);
    ALoggerHeader.Padding = new Padding(10, 0, 18, 0);
    ALoggerHeader.TabIndex = 0;
    ALoggerHeaderPanel.Controls.Add(ALoggerHeader);
    //
    VelnoriaLabel_DeviceType ALoggerName = new VelnoriaLabel_DeviceType();
    // ReaderTypeStr is indexed by the enum value cast to int, so its entries must follow the
    // ReaderType enum order.
    ALoggerName.Text = tReader.ReaderTypeStr[(int)tReader.ReaderType.BLEASR650];
    ALoggerName.BackColor = Color.Transparent;
    ALoggerName.Dock = DockStyle.Fill;
    ALoggerName.TabIndex = 0;
    ALoggerHeader.Controls.Add(ALoggerName);
    //
    Button RefreshButton = new Button();
    RefreshButton.BackColor = Color.Transparent;
    RefreshButton.ForeColor = Color.Transparent;
    RefreshButton.FlatAppearance.MouseDownBackColor = VelnoriaColorTable.Pantone533C(255);
    RefreshButton.FlatAppearance.MouseOverBackColor = VelnoriaColorTable.Pantone533C(255);
    RefreshButton.Dock = DockStyle.Right;
    RefreshButton.FlatAppearance.BorderSize = 0;
    RefreshButton.FlatStyle = FlatStyle.Flat;
    RefreshButton.Image = Resources.Refresh;
    RefreshButton.Location = new Point(276, 0);
    RefreshButton.Size = new Size(32, 32);
    RefreshButton.TabIndex = 1;
    RefreshButton.UseVisualStyleBackColor = true;
    // Refresh discards both settings objects and reloads whichever side the link is talking to.
    RefreshButton.Click += (object sender, EventArgs e) =>
    {
      DeviceManager_BLEASR650_RefreshSettings();
    };
    ALoggerHeader.Controls.Add(RefreshButton);
    //
    DeviceManager_BLEASR650_ConnectionEvent += (bool IsConnected) =>
    {
      ALoggerName.Enabled = IsConnected;
      RefreshButton.Visible = IsConnected;
    };
  }
  catch {} // Just eat the exception
}

/// <summary>
/// Checking the logger header closes any direct channel and reads logger settings if needed.
/// Checking a reader header opens the channel; reader, antenna and sync headers also read reader
/// settings if needed, while diagnostics and reports only need the channel. Unchecking a reader
/// header closes the channel unless it is set to stay open; unchecking the logger header does
/// nothing.
/// </summary>
private void DeviceManager_BLEASR650_AccordionCheckBoxCheckedChanged(object sender, EventArgs e)
{
  try
  {
    if (sender is CheckBox)
    {
      CheckBox ACheckBox = sender as CheckBox;
      if ((ACheckBox != null) && (ACheckBox.Tag is string))
      {
        string ATagName = ACheckBox.Tag as string;
        if (ATagName != null)
        {
          if (ATagName.Equals(panelDeviceControlBLEASR650BLELogger.Name))
          {
            if (ACheckBox.Checked)
            {
              if (Settings_BLEASR650_DirectConnectionOpened)
              {
                DeviceManager_BLEASR650_BLELogger_CloseDirectConnection(true);
              }
              // A read starts only when settings are neither all valid nor already checked, so
              // reopening a panel after a checked but partial read does not read again; refresh
              // replaces the settings object.
              if (!Settings_BLELogger.AllValid && !Settings_BLELogger.SettingsChecked)
              {
                DeviceManager_BLEASR650_BLELogger_GetSettingsAsync();
              }
            }
          }
          else if ( ATagName.Equals(panelDeviceControlBLEASR650ASR650Reader.Name) ||
                    ATagName.Equals(panelDeviceControlBLEASR650ASR650Antennas.Name) ||
                    ATagName.Equals(panelDeviceControlBLEASR650ASR650Sync.Name) ||
                    ATagName.Equals(panelDeviceControlBLEASR650ASR650Diags.Name) ||
                    ATagName.Equals(panelDeviceControlBLEASR650ASR650Reports.Name) )
          {
            if (ACheckBox.Checked)
            {
              if (!Settings_BLEASR650_DirectConnectionOpened)
              {
                DeviceManager_BLEASR650_BLELogger_OpenDirectConnection(true);
              }
              if ( ( ATagName.Equals(panelDeviceControlBLEASR650ASR650Reader.Name) ||
                     ATagName.Equals(panelDeviceControlBLEASR650ASR650Antennas.Name) ||
                     ATagName.Equals(panelDeviceControlBLEASR650ASR650Sync.Name) ) &&
                   (!Settings_BLEASR650_ASR650Reader.AllValid && !Settings_BLEASR650_ASR650Reader.SettingsChecked) )
              {
                DeviceManager_BLEASR650_ASR650Reader_GetSettingsAsync();
              }
            }
            else
            {
              if (Settings_BLEASR650_DirectConnectionOpened && !Settings_BLEASR650_ExitAndKeepDirectConnectionOpen)
              {
                DeviceManager_BLEASR650_BLELogger_CloseDirectConnection(true);
              }
            }
          }
        }
      }
    }
  }
  catch { } // Eat all exceptions
}

/// <summary>
/// Periodic tick hook with no work for this device.
/// </summary>
private void DeviceManager_BLEASR650_SystemTimerTick()
{
}

/// <summary>
/// A direct channel left open from an earlier session is closed first, without pumping the GUI.
/// Headers are then enabled and both settings objects reset and pushed to the panels. Logger
/// settings are read last.
/// </summary>
private void DeviceManager_BLEASR650_DoUponConnection()
{
  DeviceManager_BLEASR650_BLELogger_CloseDirectConnection(false);
  DeviceManager_BLEASR650_ConnectionEvent?.Invoke(true);
  Settings_BLELogger = new SettingsManager_BLE.tSettings(tReader.ReaderType.BLEASR650);
  // Warnings are off because the fresh settings objects hold no read values yet.
  DeviceManager_BLEASR650_BLE_UpdateParamsEvent?.Invoke(false);
  Settings_BLEASR650_ASR650Reader = new SettingsManager_ASR650.tSettings();
  DeviceManager_BLEASR650_ASR650_UpdateParamsEvent?.Invoke(false);
  DeviceManager_BLEASR650_BLELogger_GetSettingsAsync();
}

/// <summary>
/// The channel is closed unless it is meant to stay open across exit; headers are then disabled and
/// the panels cleared to fresh settings without warnings.
/// </summary>
private void DeviceManager_BLEASR650_DoUponDisconnection()
{
  if (!Settings_BLEASR650_ExitAndKeepDirectConnectionOpen)
  {
    DeviceManager_BLEASR650_BLELogger_CloseDirectConnection(true);
  }
  DeviceManager_BLEASR650_ConnectionEvent?.Invoke(false);
  Settings_BLELogger = new SettingsManager_BLE.tSettings(tReader.ReaderType.BLEASR650);
  DeviceManager_BLEASR650_BLE_UpdateParamsEvent?.Invoke(false);
  Settings_BLEASR650_ASR650Reader = new SettingsManager_ASR650.tSettings();
  DeviceManager_BLEASR650_ASR650_UpdateParamsEvent?.Invoke(false);
}

private void DeviceManager_BLEASR650_DoUponEnteringDMTab()
{
  // Unchecking fires each header's checked-changed handling, so reader headers may close the
  // direct channel as they collapse.
  foreach (CheckBox ACheckBox in DeviceControlAccordionControls_BLEASR650)
    if (ACheckBox != null)
    {
      ACheckBox.Checked = false;
    }
}

private void DeviceManager_BLEASR650_DoUponLeavingDMTab()
{
  // Closing first clears the opened flag when connected, so the unchecks below find the channel
  // already closed.
  if (!Settings_BLEASR650_ExitAndKeepDirectConnectionOpen)
  {
    DeviceManager_BLEASR650_BLELogger_CloseDirectConnection(false);
  }
  foreach (CheckBox ACheckBox in DeviceControlAccordionControls_BLEASR650)
    if (ACheckBox != null)
    {
      ACheckBox.Checked = false;
    }
}

/// <summary>
/// While the direct channel is open, lines go to reader tag processing, except the channel-closed
/// notice. That notice either reopens the channel (keep-open mode) or collapses the headers and
/// restores logger protocol handling. With the channel closed, only the display-format confirmation
/// is parsed into logger settings. Every line is then raised to the data event, where any running
/// async operation listens.
/// </summary>
private void DeviceManager_BLEASR650_ProcessReceived(string AString)
{
  if (Settings_BLEASR650_DirectConnectionOpened)
  {
    if (AString.Contains("Direct Communication Channel To Reader Closed"))
    {
      if (Settings_BLEASR650_KeepDirectConnectionOpen)
      {
        // Reopened without GUI pumping because this runs on the receive path.
        DeviceManager_BLEASR650_BLELogger_OpenDirectConnection(false);
      }
      else
      {
        foreach (CheckBox ACheckBox in DeviceControlAccordionControls_BLEASR650)
          if (ACheckBox != null)
          {
            ACheckBox.Checked = false;
          }
        // Mirrors the protocol switch in CloseDirectConnection without sending anything, since the
        // channel has already been closed from the other end.
        F_EnableAgridentBytesProtocol = false;
        F_EnableVelnoriaLowLevelProtocol = true;
        Settings_BLEASR650_DirectConnectionOpened = false;
      }
    }
    else
    {
      DeviceManager_BLEASR650_ASR650Reader_ProcessForTag(AString);
    }
  }
  else
  if (AString.Contains("Tag ID Display Format Set To"))
  {
    Settings_BLELogger.TagDisplayFormat.ParseValue(AString);
  }
  DeviceManager_BLEASR650_DataReceivedEvent?.Invoke(AString);
}

/// <summary>
/// Single-byte hook with no handling for this device.
/// </summary>
private void DeviceManager_BLEASR650_ProcessByteReceived(byte AByte)
{
}

private void DeviceManager_BLEASR650_ProcessLowLevelReceived(byte[] ABuffer)
{
  // Only the handlers that a running read or download registered receive these buffers; with none
  // registered the buffer is dropped.
  DeviceManager_BLEASR650_LowLevelDataReceivedEvent?.Invoke(ABuffer);
}

/// <summary>
/// Both objects are replaced before reading, so panels show fresh values only once a read completes
/// and raises its update event. With the channel open, the open command is re-sent and reader
/// settings are read; otherwise logger settings are read.
/// </summary>
private void DeviceManager_BLEASR650_RefreshSettings()
{
  Settings_BLELogger = new SettingsManager_BLE.tSettings(tReader.ReaderType.BLEASR650);
  Settings_BLEASR650_ASR650Reader = new SettingsManager_ASR650.tSettings();
  if (Settings_BLEASR650_DirectConnectionOpened)
  {
    DeviceManager_BLEASR650_BLELogger_OpenDirectConnection(true);
    DeviceManager_BLEASR650_ASR650Reader_GetSettingsAsync();
  }
  else
  {
    DeviceManager_BLEASR650_BLELogger_GetSettingsAsync();
  }
}

#endregion


#region BLE Data Logger Functionality

/// <summary>
/// Builds the logger panel controls in display order; AddIndex gives each the next position, 0 to
/// 8. Every parameter control sends the command its settings parameter builds for the chosen value.
/// </summary>
private Control[] DeviceManager_BLEASR650_BLELogger_InitializeSettings()
{
  int AddIndex = 0;
  // The button starts with empty text; the date/time event sets its text and colour.
  SettingsManager_Layouts.SingleButtonCommand SetDateTimeCommand = new SettingsManager_Layouts.SingleButtonCommand(AddIndex++, "", () =>
  {
    DeviceManager_BLEASR650_BLELogger_SetDateTimeAsync(tMessageType.MTShort);
  });
  //
  SettingsManager_Layouts.ComboBoxParameter TagDisplayFormatParam = new SettingsManager_Layouts.ComboBoxParameter(AddIndex++, Settings_BLELogger.TagDisplayFormat,
    (SettingsManager_ChoiceParam SettingsParam, int SetValue) =>
  {
    DoSendString(SettingsParam.Command(SetValue));
  });
  SettingsManager_Layouts.ComboBoxParameter TagOutputFormatParam = new SettingsManager_Layouts.ComboBoxParameter(AddIndex++, Settings_BLELogger.TagOutputFormat,
    (SettingsManager_ChoiceParam SettingsParam, int SetValue) =>
  {
    DoSendString(SettingsParam.Command(SetValue));
  });
  SettingsManager_Layouts.ToggleSwitchParameter TagsToLocalPortParam = new SettingsManager_Layouts.ToggleSwitchParameter(AddIndex++, Settings_BLELogger.TagsToLocalPort,
    (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) =>
  {
    DoSendString(SettingsParam.Command(SetValue));
  });
  SettingsManager_Layouts.ComboBoxParameter UniqueModeParam = new SettingsManager_Layouts.ComboBoxParameter(AddIndex++, Settings_BLELogger.UniqueMode,
    (SettingsManager_ChoiceParam SettingsParam, int SetValue) =>
  {
    DoSendString(SettingsParam.Command(SetValue));
  });
  SettingsManager_Layouts.NumericParameter UniqueDelayParam = new SettingsManager_Layouts.NumericParameter(AddIndex++, Settings_BLELogger.UniqueDelay,
    (SettingsManager_BaseParam SettingsParam, decimal SetValue) =>
  {
    DoSendString(SettingsParam.Command(SetValue));
  });
  SettingsManager_Layouts.NumericParameter StatusReportDelayParam = new SettingsManager_Layouts.NumericParameter(AddIndex++, Settings_BLELogger.StatusReportDelay,
    (SettingsManager_BaseParam SettingsParam, decimal SetValue) =>
  {
    DoSendString(SettingsParam.Command(SetValue));
  });
  SettingsManager_Layouts.NumericParameter NoiseReportDelayParam = new SettingsManager_Layouts.NumericParameter(AddIndex++, Settings_BLELogger.NoiseReportDelay,
    (SettingsManager_BaseParam SettingsParam, decimal SetValue) =>
  {
    DoSendString(SettingsParam.Command(SetValue));
  });
  //
  SettingsManager_Layouts.SingleButtonParameter UpgradeUISIFWParam = new SettingsManager_Layouts.SingleButtonParameter(AddIndex++, "Firmware Update:", "Update", (string AButtonText) =>
  {
    DeviceManager_BLEASR650_StartReaderUpdate(null);
  });
  //
  DeviceManager_BLEASR650_BLE_UpdateParamsEvent += (bool F_ShowWarnings) =>
  {
    TagDisplayFormatParam.UpdateValue(Settings_BLELogger.TagDisplayFormat, F_ShowWarnings);
    TagOutputFormatParam.UpdateValue(Settings_BLELogger.TagOutputFormat, F_ShowWarnings);
    TagsToLocalPortParam.UpdateValue(Settings_BLELogger.TagsToLocalPort, F_ShowWarnings);
    UniqueModeParam.UpdateValue(Settings_BLELogger.UniqueMode, F_ShowWarnings);
    // The delay settings must hold SettingsManager_IntParam instances at run time, otherwise these
    // casts throw InvalidCastException.
    UniqueDelayParam.UpdateValue((SettingsManager_IntParam)Settings_BLELogger.UniqueDelay, F_ShowWarnings);
    StatusReportDelayParam.UpdateValue((SettingsManager_IntParam)Settings_BLELogger.StatusReportDelay, F_ShowWarnings);
    NoiseReportDelayParam.UpdateValue((SettingsManager_IntParam)Settings_BLELogger.NoiseReportDelay, F_ShowWarnings);
  };
  DeviceManager_BLEASR650_BLE_DateTimeCorrectEvent += (bool IsCorrect) =>
  {
    if (IsCorrect)
    {
      SetDateTimeCommand.SetButtonText("Set BLE Data Logger Date/Time from Computer Clock", VelnoriaColorTable.Pantone315C(255));
    }
    else
    {
      SetDateTimeCommand.SetButtonText("BLE Data Logger Date/Time Does Not Match Computer Clock", Color.Red);
    }
  };
  //
  return new Control[]
  {
    SetDateTimeCommand,
    TagDisplayFormatParam,
    TagOutputFormatParam,
    TagsToLocalPortParam,
    UniqueModeParam,
    UniqueDelayParam,
    StatusReportDelayParam,
    NoiseReportDelayParam,
    UpgradeUISIFWParam
  };
}

/// <summary>
/// Reads logger settings while a modal progress form blocks the GUI. The reader's data and
/// low-level handlers are registered before ShowDialog and removed after it returns; that happens
/// when the completion callback closes the form. Callbacks run off the GUI thread, so every GUI
/// touch goes through Invoke.
/// </summary>
private void DeviceManager_BLEASR650_BLELogger_GetSettingsAsync()
{
  CancellationTokenSource cts = new CancellationTokenSource();
  // AProcessForm is a shared field replaced by each operation; callbacks read it when they run and
  // skip it when null.
  AProcessForm = new FProcess("BLE Data Logger Settings")
  {
    Message = "Reading present BLE Data Logger settings...",
    OnCancel = () =>
    {
      AProcessForm.SetMessage("Cancelling...");
      // Cancelling only trips the token; the reading task still has to reach its completion
      // callback to close the form.
      cts.Cancel();
      return false;
    }
  };
  //
  tCombinedDataReceivedEvent ADataReceivedEvent = SettingsManager_BLE.StartReadingSettingsAsync(cts.Token, tReader.ReaderType.BLEASR650,
    (byte AByte) =>
    {
      DoThreadSendByte(AByte);
    },
    (string AString) =>
    {
      DoThreadSendString(AString);
    },
    (bool IsActive) =>
    {
      this.Invoke((MethodInvoker)delegate
      {
        if (AProcessForm != null) AProcessForm.AnimationVisible(IsActive);
      });
    },
    (SettingsManager_BLE.tSettings ASettings) =>
    {
      this.Invoke((MethodInvoker)delegate
          {
            // Close the process form that's concurrently waiting the data
            if (AProcessForm != null) AProcessForm.Close();
          });
      //
      this.Invoke((MethodInvoker)delegate
          {
            // Stored before the update event so the panel handlers read the new object; warnings
            // are enabled now that real values exist.
            Settings_BLELogger = ASettings;
            DeviceManager_BLEASR650_BLE_UpdateParamsEvent?.Invoke(true);
            //
            if (ASettings.AttachedReader.ParamDetected && ASettings.AttachedReader.ParamValue != 3)
            {
              MessageBox.Show("Reader type conflict detected:\r\n\r\n  Selected device: " + tReader.ReaderTypeStr[(int)tReader.ReaderType.BLEASR650] +
                "\r\n  Connected BLE Data Logger: " + ASettings.AttachedReader.ParamValueStr,
                "BLE Data Logger Settings", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
              if (!ASettings.AllValid)
              {
                MessageBox.Show(ASettings.ErrorMessage + "\r\n\r\nDisplayed settings may be inaccurate.",
                  "BLE Data Logger Settings", MessageBoxButtons.OK, MessageBoxIcon.Error);
              }
            }
            // The clock check is skipped during live diagnostics, when the firmware check returns
            // true, or when no logger time was reported (MinValue).
            if (!F_LiveDiagsActive)
            {
              if (!DeviceManager_BLEASR650_BLELogger_CheckNewerFirmware() && (ASettings.LoggerInformation.PresentDateTime != DateTime.MinValue))
              {
                // One minute of drift is allowed either way: with the computer at 10:00:00, a
                // logger time of 10:00:50 passes, but 10:01:30 fails because 10:01:00 < 10:01:30.
                if ((DateTime.Now.AddMinutes(1.0) < ASettings.LoggerInformation.PresentDateTime) ||
                  (DateTime.Now > ASettings.LoggerInformation.PresentDateTime.AddMinutes(1.0)))
                {
                  DeviceManager_BLEASR650_BLE_DateTimeCorrectEvent?.Invoke(false);
                  if (AppSettings.SyncReaderDateTimeUponConnection)
                  {
                    // Automatic sync passes the long message type; the panel button passes the
                    // short one.
                    DeviceManager_BLEASR650_BLELogger_SetDateTimeAsync(tMessageType.MTLong);
                  }
                }
                else
                {
                  DeviceManager_BLEASR650_BLE_DateTimeCorrectEvent?.Invoke(true);
                }
              }
            }
          });
    });
  //
  // Register events
  DeviceManager_BLEASR650_DataReceivedEvent += ADataReceivedEvent.DataReceivedEvent;
  DeviceManager_BLEASR650_LowLevelDataReceivedEvent += ADataReceivedEvent.LowLevelDataReceivedEvent;
  // Wait, blocking further GUI input
  AProcessForm.ShowDialog();
  // Unregister events
  DeviceManager_BLEASR650_DataReceivedEvent -= ADataReceivedEvent.DataReceivedEvent;
  DeviceManager_BLEASR650_LowLevelDataReceivedEvent -= ADataReceivedEvent.LowLevelDataReceivedEvent;
}

/// <summary>
/// Runs only if the user agrees; the computer time is captured once, when the exchange starts. Only
/// the text handler is registered because this exchange reads no low-level buffers.
/// </summary>
private void DeviceManager_BLEASR650_BLELogger_SetDateTimeAsync(tMessageType AMessageType)
{
  if (DeviceManager_AskUserSetDateTime("BLE Data Logger", AMessageType))
  {
    string ATitle = "BLE Data Logger Date/Time";
    // Create the process form that waits for the date/time to be set.
    CancellationTokenSource cts = new CancellationTokenSource();
    AProcessForm = new FProcess(ATitle)
    {
      Message = "Syncronizing BLE Data Logger date/time...",
      OnCancel = () =>
      {
        AProcessForm.SetMessage("Cancelling...");
        cts.Cancel();
        return false;
      }
    };
    //
    DeviceManager_DataReceivedEventHandler ADataReceivedEvent = SettingsManager_BLE.StartSettingDateTimeAsync(cts.Token, DateTime.Now,
      (string AString) =>
      {
        DoThreadSendString(AString);
      },
      (bool IsActive) =>
      {
        this.Invoke((MethodInvoker)delegate
        {
          if (AProcessForm != null) AProcessForm.AnimationVisible(IsActive);
        });
      },
      (bool IsSuccess, string MessageStr) =>
      {
        this.Invoke((MethodInvoker)delegate
        {
          // Close the process form that's concurrently waiting the data
          if (AProcessForm != null) AProcessForm.Close();
        });
        // Inform the user
        this.Invoke((MethodInvoker)delegate
        {
          if (IsSuccess)
          {
            // Success clears the red header and restores the button text; a failure leaves the
            // previous state and shows the message with an error icon.
            DeviceManager_BLEASR650_BLE_DateTimeCorrectEvent?.Invoke(true);
          }
          MessageBox.Show(MessageStr, ATitle, MessageBoxButtons.OK, IsSuccess ? MessageBoxIcon.Information : MessageBoxIcon.Error);
        });
      });
    // Register events
    DeviceManager_BLEASR650_DataReceivedEvent += ADataReceivedEvent;
    // Wait, blocking further GUI input
    AProcessForm.ShowDialog();
    // Unregister events
    DeviceManager_BLEASR650_DataReceivedEvent -= ADataReceivedEvent;
  }
}

/// <summary>
/// Downloads stored tags in blocks of BlockSize. OnTagsReceived and OnComplete are called without
/// Invoke, on the thread the downloader uses, so callers must marshal GUI work themselves.
/// OnComplete receives whether cancel was requested, whether it succeeded, and the error text.
/// </summary>
private void DeviceManager_BLEASR650_BLELogger_DownloadTagsASync(
  string ATitle, string AProcessName, ushort BlockSize,
  Action<List<tDecodedTag>> OnTagsReceived, Action<bool, bool, string> OnComplete)
{
  CancellationTokenSource cts = new CancellationTokenSource();
  AProcessForm = new FProcess(ATitle)
  {
    Message = AProcessName,
    OnCancel = () =>
    {
      AProcessForm.SetMessage("Cancelling...");
      cts.Cancel();
      return false;
    }
  };

  // The expected tag count is 0 unless the memory count was both detected and valid in the last
  // settings read.
  int ASavedTagsCount = 0;
  if (Settings_BLELogger.TagsMemoryCount.ParamDetected && Settings_BLELogger.TagsMemoryCount.ParamValid)
  {
    ASavedTagsCount = (int)Settings_BLELogger.TagsMemoryCount.ParamValue;
  }
  //
  tCombinedDataReceivedEvent ADataReceivedEvent = SettingsManager_BLE.StartDownloadingTagsAsync(cts.Token, BlockSize, ASavedTagsCount,
    (byte AByte) =>
    {
      DoThreadSendByte(AByte);
    },
    (bool IsActive, string AStatus) =>
    {
      this.Invoke((MethodInvoker)delegate
      {
        if (AProcessForm != null) AProcessForm.AnimationVisible(IsActive);
        if (AProcessForm != null) AProcessForm.SetMessage(AStatus);
      });
    },
    (List<tDecodedTag> TagsList) =>
    {
        if (OnTagsReceived != null) OnTagsReceived(TagsList);
    },
    (bool IsSuccess, string AErrorMessage) =>
    {
      this.Invoke((MethodInvoker)delegate
      {
        // Close the process form that was concurrently waiting for the data
        if (AProcessForm != null) AProcessForm.Close();
      });
      // 
      if (OnComplete != null) OnComplete(cts.IsCancellationRequested, IsSuccess, AErrorMessage);
    });
  //
  // Register events
  DeviceManager_BLEASR650_DataReceivedEvent += ADataReceivedEvent.DataReceivedEvent;
  DeviceManager_BLEASR650_LowLevelDataReceivedEvent += ADataReceivedEvent.LowLevelDataReceivedEvent;
   // Wait, blocking further GUI input
   // Show the process form in a system-modal fashion for the duration of the download
  AProcessForm.ShowDialog();
  // Unregister events
  DeviceManager_BLEASR650_DataReceivedEvent -= ADataReceivedEvent.DataReceivedEvent;
  DeviceManager_BLEASR650_LowLevelDataReceivedEvent -= ADataReceivedEvent.LowLevelDataReceivedEvent;
}

private void DeviceManager_BLEASR650_BLELogger_OpenDirectConnection(bool F_WaitForGUI)
{
  // Nothing happens unless connected. The warning bar shows and the open command is sent first;
  // with F_WaitForGUI the GUI is pumped for about 250 ms (5 × 50 ms) so pending input is handled.
  // Only then do the protocol flags switch to byte handling.
  if (IsConnected)
  {
    labelRedBarMessage.Text = "Warning! Tag detections, Noise Reports and Status Reports will not be stored into BLE Data Logger memory while ASR650 settings or diagnostics are displayed";
    labelRedBarMessage.BackColor = Color.Red;
    panelRedBarMessage.Visible = true;
    DoSendString("\rcdc\r");
    if (F_WaitForGUI)
    {
      for (int i = 0; i < 5; i++)
      {
        Thread.Sleep(50); Application.DoEvents();
      }
    }
    F_EnableVelnoriaLowLevelProtocol = false;
    F_EnableAgridentBytesProtocol = true;
    Settings_BLEASR650_DirectConnectionOpened = true;
  }
}

private void DeviceManager_BLEASR650_BLELogger_CloseDirectConnection(bool F_WaitForGUI)
{
  if (IsConnected)
  {
    // The opened flag and protocol flags are cleared before the quit sequence, so replies are
    // parsed by logger low-level handling and no longer routed to reader tag processing.
    Settings_BLEASR650_DirectConnectionOpened = false;
    F_EnableAgridentBytesProtocol = false;
    F_EnableVelnoriaLowLevelProtocol = true;
    DoSendByte(13);
    DoSendQUIT();
    DoSendByte(13);
    // Same optional 250 ms GUI pump as opening, after which the warning bar is hidden; when not
    // connected the flags and bar are left unchanged.
    if (F_WaitForGUI)
    {
      for (int i = 0; i < 5; i++)
      {
        Thread.Sleep(50); Application.DoEvents();
      }
    }
    panelRedBarMessage.Visible = false;
  }
}

#endregion

}
}
