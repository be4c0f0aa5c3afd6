/*
 * Connects the device-manager tab to a BLE data logger: it reacts to connect, disconnect and tab
 * changes, builds the settings controls, and runs the modal jobs that read settings, set the
 * clock, download tags and update firmware. Received strings and low-level buffers arrive through
 * the ProcessReceived methods and are re-raised as events. Each modal job subscribes its handler
 * to those events, blocks in ShowDialog and unsubscribes once its completion callback closes the
 * dialog. Settings_BLELogger is the shared state: it is reset to defaults for the reader type,
 * replaced by a settings read, and pushed into the controls through
 * DeviceManager_BLEALEIS_BLE_UpdateParamsEvent.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Management;
using System.Threading;
using System.Windows.Forms;
using static DeviceMan.MainForm;

namespace DeviceMan
{
  public partial class MainForm : Form
  {
    private void DeviceManager_BLEALEIS_SystemTimerTick()
    {
    }

    /// <summary>
    /// Closes any open direct channel without waiting, reports the connection, resets the settings
    /// to defaults so the controls show no stale values, and then reads the real settings from the
    /// logger in a modal dialog.
    /// </summary>
    private void DeviceManager_BLEALEIS_DoUponConnection()
    {
      DeviceManager_BLEALEIS_BLELogger_CloseDirectConnection(false);
      DeviceManager_BLEALEIS_ConnectionEvent?.Invoke(true);
      Settings_BLELogger = new SettingsManager_BLE.tSettings(tReader.ReaderType.BLEALEIS);
      DeviceManager_BLEALEIS_BLE_UpdateParamsEvent?.Invoke(false);
      DeviceManager_BLEALEIS_BLELogger_GetSettingsAsync();
    }

    private void DeviceManager_BLEALEIS_DoUponDisconnection()
    {
      // Waits for the GUI here, about 250 ms, before the connection event and the settings reset.
      DeviceManager_BLEALEIS_BLELogger_CloseDirectConnection(true);
      DeviceManager_BLEALEIS_ConnectionEvent?.Invoke(false);
      Settings_BLELogger = new SettingsManager_BLE.tSettings(tReader.ReaderType.BLEALEIS);
      DeviceManager_BLEALEIS_BLE_UpdateParamsEvent?.Invoke(false);
    }

    private void DeviceManager_BLEALEIS_DoUponEnteringDMTab()
    {
      // Unchecks every accordion checkbox on entry; null slots in the array are skipped.
      foreach (CheckBox AControlChk in DeviceControlAccordionControls_BLEALEIS) if (AControlChk != null) AControlChk.Checked = false;
    }

    private void DeviceManager_BLEALEIS_DoUponLeavingDMTab()
    {
      // The direct channel must be closed before leaving the tab, so the logger goes back to
      // normal framing.
      DeviceManager_BLEALEIS_BLELogger_CloseDirectConnection(false);
      foreach (CheckBox AControlChk in DeviceControlAccordionControls_BLEALEIS) if (AControlChk != null) AControlChk.Checked = false;
    }

    private void DeviceManager_BLEALEIS_ProcessReceived(string AString)
    {
      // The device-sent close message only counts while a direct channel is marked open. It then
      // unchecks the accordion boxes and turns the low-level protocol flag back on, matching what
      // CloseDirectConnection does.
      if (Settings_BLEALEIS_DirectConnectionOpened && AString.Contains("Direct Communication Channel To Reader Closed"))
      {
        foreach (CheckBox AControlChk in DeviceControlAccordionControls_BLEALEIS) if (AControlChk != null) AControlChk.Checked = false;
        F_EnableVelnoriaLowLevelProtocol = true;
        Settings_BLEALEIS_DirectConnectionOpened = false;
      }

      // Every received string is forwarded, whether or not a close message was seen, so any
      // running modal job still gets it.
      DeviceManager_BLEALEIS_DataReceivedEvent?.Invoke(AString);
    }

    private void DeviceManager_BLEALEIS_ProcessByteReceived(byte AByte)
    {
    }

    private void DeviceManager_BLEALEIS_ProcessLowLevelReceived(byte[] ABuffer)
    {
      // Forwards raw buffers to the low-level handler of whichever modal job is subscribed at that
      // moment.
      DeviceManager_BLEALEIS_LowLevelDataReceivedEvent?.Invoke(ABuffer);
    }

    private void DeviceManager_BLEALEIS_RefreshSettings()
    {
      // Resets to defaults first. A fresh read is started only when no direct channel is open,
      // because the channel turns off the low-level protocol that the settings read uses.
      Settings_BLELogger = new SettingsManager_BLE.tSettings(tReader.ReaderType.BLEALEIS);
      if (!Settings_BLEALEIS_DirectConnectionOpened) DeviceManager_BLEALEIS_BLELogger_GetSettingsAsync();
    }

    private System.Windows.Forms.Control[] DeviceManager_BLEALEIS_BLELogger_InitializeSettings()
    {
      // Each control gets the next ordinal from index, 0 through 8 in the order built here, which
      // is also the order of the returned array.
      int index = 0;

      // The button label starts empty and is set later by the date/time check handler below.
      SettingsManager_Layouts.SingleButtonCommand SetDateTimeCommand = new SettingsManager_Layouts.SingleButtonCommand(index++, "", () =>
      {
        DeviceManager_BLEALEIS_BLELogger_SetDateTimeAsync(tMessageType.MTShort);
      });

      // Each edit sends the parameter's own command string for the chosen value straight to the
      // device. The stored settings are not changed here.
      SettingsManager_Layouts.ComboBoxParameter TagDisplayFormatParam = new SettingsManager_Layouts.ComboBoxParameter(index++, Settings_BLELogger.TagDisplayFormat, (SettingsManager_ChoiceParam SettingsParam, int SetValue) =>
          { DoSendString(SettingsParam.Command(SetValue)); }
      );

      SettingsManager_Layouts.ComboBoxParameter TagOutputFormatParam = new SettingsManager_Layouts.ComboBoxParameter(index++, Settings_BLELogger.TagOutputFormat, (SettingsManager_ChoiceParam SettingsParam, int SetValue) =>
      { DoSendString(SettingsParam.Command(SetValue)); }
      );

      SettingsManager_Layouts.ToggleSwitchParameter TagsToLocalPortParam = new SettingsManager_Layouts.ToggleSwitchParameter(index++, Settings_BLELogger.TagsToLocalPort, (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) =>
      { DoSendString(SettingsParam.Command(SetValue)); }
      );

      SettingsManager_Layouts.ComboBoxParameter UniqueModeParam = new SettingsManager_Layouts.ComboBoxParameter(index++, Settings_BLELogger.UniqueMode, (SettingsManager_ChoiceParam SettingsParam, int SetValue) =>
      { DoSendString(SettingsParam.Command(SetValue)); }
      );

      SettingsManager_Layouts.NumericParameter UniqueDelayParam = new SettingsManager_Layouts.NumericParameter(index++, Settings_BLELogger.UniqueDelay, (SettingsManager_BaseParam SettingsParam, decimal SetValue) =>
      { DoSendString(SettingsParam.Command(SetValue)); }
      );

      SettingsManager_Layouts.NumericParameter StatusReportDelayParam = new SettingsManager_Layouts.NumericParameter(index++, Settings_BLELogger.StatusReportDelay, (SettingsManager_BaseParam SettingsParam, decimal SetValue) =>
      { DoSendString(SettingsParam.Command(SetValue)); }
      );

      SettingsManager_Layouts.ComboBoxParameter AttachedReaderParam = new SettingsManager_Layouts.ComboBoxParameter(index++, Settings_BLELogger.AttachedReader, (SettingsManager_ChoiceParam SettingsParam, int SetValue) =>
      { DoSendString(SettingsParam.Command(SetValue)); }
      );

      SettingsManager_Layouts.SingleButtonParameter UpdateFirmwareParam = new SettingsManager_Layouts.SingleButtonParameter(index++, "Firmware Update:", "Update", (string AButtonText) =>
      { DeviceManager_BLEALEIS_StartReaderUpdate(null); });

      // This handler captures the controls, so every later settings reset or read updates them in
      // place. The delay values are cast to SettingsManager_IntParam before being passed on.
      DeviceManager_BLEALEIS_BLE_UpdateParamsEvent += (bool F_ShowWarnings) =>
      {
        TagDisplayFormatParam.UpdateValue(Settings_BLELogger.TagDisplayFormat, F_ShowWarnings);
        TagOutputFormatParam.UpdateValue(Settings_BLELogger.TagOutputFormat, F_ShowWarnings);
        TagsToLocalPortParam.UpdateValue(Settings_BLELogger.TagsToLocalPort, F_ShowWarnings);
        UniqueModeParam.UpdateValue(Settings_BLELogger.UniqueMode, F_ShowWarnings);
        UniqueDelayParam.UpdateValue((SettingsManager_IntParam)Settings_BLELogger.UniqueDelay, F_ShowWarnings);
        StatusReportDelayParam.UpdateValue((SettingsManager_IntParam)Settings_BLELogger.StatusReportDelay, F_ShowWarnings);
        AttachedReaderParam.UpdateValue(Settings_BLELogger.AttachedReader, F_ShowWarnings);
       };

      // Raised after a settings read or a successful clock set. It turns the set-time button into
      // a warning, in red, when the clocks differ.
      DeviceManager_BLEALEIS_BLE_DateTimeCorrectEvent += (bool IsCorrect) =>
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

      return new System.Windows.Forms.Control[]
      {
        SetDateTimeCommand, TagDisplayFormatParam, TagOutputFormatParam, TagsToLocalPortParam,
        UniqueModeParam, UniqueDelayParam, StatusReportDelayParam, AttachedReaderParam,
        UpdateFirmwareParam
      };
    }

    private void DeviceManager_BLEALEIS_BLELogger_GetSettingsAsync()
    {
      // The token is cancelled only from the dialog's cancel handler. The dialog is closed from
      // the completion callback, not from the cancel handler.
      CancellationTokenSource cts = new CancellationTokenSource();
      AProcessForm = new FProcess("BLE Data Logger Settings");
      AProcessForm.Message = "Reading present BLE Data Logger settings...";
      AProcessForm.OnCancel = () =>
      {
        AProcessForm.SetMessage("Cancelling...");
        cts.Cancel();
        return false;
      };

      // The reader gets delegates to send bytes and strings, to show activity, and to hand back
      // the parsed settings. The UI work in these callbacks is marshalled with Invoke because they
      // may run off the UI thread.
      tCombinedDataReceivedEvent DataRcd = SettingsManager_BLE.StartReadingSettingsAsync(cts.Token, tReader.ReaderType.BLEALEIS, (byte AByte) =>
      {
        DoThreadSendByte(AByte);
      }, (string AString) =>
      {
        DoThreadSendString(AString);
      }, (bool IsActive) =>
      {
        this.Invoke(new MethodInvoker(() =>
        {
          AProcessForm?.AnimationVisible(IsActive);
        }));
      }, (SettingsManager_BLE.tSettings ASettings) =>
      {
        // Closing the dialog ends the blocking ShowDialog below, which then unsubscribes the
        // handlers.
        this.Invoke(new MethodInvoker(() => { AProcessForm?.Close(); }));
        this.Invoke(new MethodInvoker(() =>
        {
          Settings_BLELogger = ASettings;
          DeviceManager_BLEALEIS_BLE_UpdateParamsEvent?.Invoke(true);
          // A detected attached-reader value other than 6 counts as a type conflict and is
          // reported instead of the validity error. Only one of the two boxes is shown.
          if (ASettings.AttachedReader.ParamDetected && ASettings.AttachedReader.ParamValue != 6) MessageBox.Show("Reader type conflict detected:\r\n\r\n  Selected device: " + tReader.ReaderTypeStr[12] + "\r\n  Connected BLE Data Logger: " + ASettings.AttachedReader.ParamValueStr, "BLE Data Logger Settings", MessageBoxButtons.OK, MessageBoxIcon.Error);
          else if (!ASettings.AllValid) MessageBox.Show(ASettings.ErrorMessage + "\r\n\r\nDisplayed settings may be inaccurate.", "BLE Data Logger Settings", MessageBoxButtons.OK, MessageBoxIcon.Error);

          // The clock is checked only when live diagnostics are off, no firmware update was
          // started by the newer-firmware prompt, and the logger returned a real time.
          if (!F_LiveDiagsActive && !DeviceManager_BLEALEIS_BLELogger_CheckNewerFirmware() && ASettings.LoggerInformation.PresentDateTime != DateTime.MinValue)
          {
            // This is a plus or minus one minute window. With the PC at 10:00:00, a logger time of
            // 10:01:30 fails the first test because 10:01:00 < 10:01:30, so it counts as a
            // mismatch, while 10:00:40 passes both tests.
            if (DateTime.Now.AddMinutes(1) < ASettings.LoggerInformation.PresentDateTime || DateTime.Now > ASettings.LoggerInformation.PresentDateTime.AddMinutes(1))
            {
              DeviceManager_BLEALEIS_BLE_DateTimeCorrectEvent?.Invoke(false);
              if (AppSettings.SyncReaderDateTimeUponConnection) DeviceManager_BLEALEIS_BLELogger_SetDateTimeAsync(tMessageType.MTLong);
            }
            else DeviceManager_BLEALEIS_BLE_DateTimeCorrectEvent?.Invoke(true);
          }
        }));
      });

      // The handlers are subscribed before the dialog opens so that no reply is missed, and
      // removed afterwards so that later traffic does not reach a finished reader.
      DeviceManager_BLEALEIS_DataReceivedEvent += DataRcd.DataReceivedEvent;
      DeviceManager_BLEALEIS_LowLevelDataReceivedEvent += DataRcd.LowLevelDataReceivedEvent;
      AProcessForm.ShowDialog();
      DeviceManager_BLEALEIS_DataReceivedEvent -= DataRcd.DataReceivedEvent;
      DeviceManager_BLEALEIS_LowLevelDataReceivedEvent -= DataRcd.LowLevelDataReceivedEvent;
    }

    private void DeviceManager_BLEALEIS_BLELogger_SetDateTimeAsync(tMessageType AMessageType)
    {
      // Nothing is sent unless the user confirms through the shared prompt, whose wording depends
      // on the message type.
      if (DeviceManager_AskUserSetDateTime("BLE Data Logger", AMessageType))
      {
        string ATitle = "BLE Data Logger Date/Time";
        CancellationTokenSource cts = new CancellationTokenSource();
        AProcessForm = new FProcess(ATitle);
        AProcessForm.Message = "Syncronizing BLE Data Logger date/time...";
        AProcessForm.OnCancel = () =>
        {
          AProcessForm.SetMessage("Cancelling...");
          cts.Cancel();
          return false;
        };

        // The computer clock is sampled once, here, when the job starts. Only the string-based
        // event is needed for this exchange.
        DeviceManager_DataReceivedEventHandler DataRcd = SettingsManager_BLE.StartSettingDateTimeAsync(cts.Token, DateTime.Now, (string AString) =>
        {
          DoThreadSendString(AString);
        }, (bool IsActive) =>
        {
          this.Invoke(new MethodInvoker(() =>
          {
            AProcessForm?.AnimationVisible(IsActive);
          }));
        }, (bool IsSuccess, string MessageStr) =>
        {
          this.Invoke(new MethodInvoker(() => { AProcessForm?.Close(); }));
          this.Invoke(new MethodInvoker(() =>
          {
            // The set-time button is marked correct only on success. The result message is shown
            // in both cases.
            if (IsSuccess) DeviceManager_BLEALEIS_BLE_DateTimeCorrectEvent?.Invoke(true);
            MessageBox.Show(MessageStr, ATitle, MessageBoxButtons.OK, IsSuccess ? MessageBoxIcon.Information : MessageBoxIcon.Error);
          }));
        });

        DeviceManager_BLEALEIS_DataReceivedEvent += DataRcd;
        AProcessForm.ShowDialog();
        DeviceManager_BLEALEIS_DataReceivedEvent -= DataRcd;
      }
    }

    /// <summary>
    /// A generic download job for callers. OnTagsReceived is called from the reader's callback
    /// thread without marshalling, and OnComplete receives the cancellation flag, the success flag
    /// and the error text.
    /// </summary>
    private void DeviceManager_BLEALEIS_BLELogger_DownloadTagsASync(string ATitle, string AProcessName, ushort BlockSize, Action<List<tDecodedTag>> OnTagsReceived, Action<bool, bool, string> OnComplete)
    {
      CancellationTokenSource cts = new CancellationTokenSource();
      AProcessForm = new FProcess(ATitle);
      AProcessForm.Message = AProcessName;
      AProcessForm.OnCancel = () =>
      {
        AProcessForm.SetMessage("Cancelling...");
        cts.Cancel();
        return false;
      };

      int ATagCount = 0;
      // The expected tag count comes from the last settings read only when that value was both
      // detected and valid. Otherwise 0 is passed.
      if (Settings_BLELogger.TagsMemoryCount.ParamDetected && Settings_BLELogger.TagsMemoryCount.ParamValid) ATagCount = (int)Settings_BLELogger.TagsMemoryCount.ParamValue;

      tCombinedDataReceivedEvent DataRcd = SettingsManager_BLE.StartDownloadingTagsAsync(cts.Token, BlockSize, ATagCount, (byte AByte) =>
      {
        DoThreadSendByte(AByte);
      }, (bool IsActive, string AStatus) =>
      {
        // Status text and animation are updated together on the UI thread for each progress
        // report.
        this.Invoke(new MethodInvoker(() =>
        {
          AProcessForm?.AnimationVisible(IsActive);
          AProcessForm?.SetMessage(AStatus);
        }));
      }, (List<tDecodedTag> TagsList) =>
      {
        OnTagsReceived?.Invoke(TagsList);
      }, (bool IsSuccess, string AErrorMessage) =>
      {
        this.Invoke(new MethodInvoker(() => { AProcessForm?.Close(); }));
        // The cancel flag is read from the token, so the caller can tell a user cancel from a
        // failure.
        OnComplete?.Invoke(cts.IsCancellationRequested, IsSuccess, AErrorMessage);
      });

      DeviceManager_BLEALEIS_DataReceivedEvent += DataRcd.DataReceivedEvent;
      DeviceManager_BLEALEIS_LowLevelDataReceivedEvent += DataRcd.LowLevelDataReceivedEvent;
      AProcessForm.ShowDialog();
      DeviceManager_BLEALEIS_DataReceivedEvent -= DataRcd.DataReceivedEvent;
      DeviceManager_BLEALEIS_LowLevelDataReceivedEvent -= DataRcd.LowLevelDataReceivedEvent;
    }


    private void DeviceManager_BLEALEIS_BLELogger_OpenDirectConnection(bool F_WaitForGUI)
    {
      // Does nothing when not connected. No flags change, so the state stays closed.
      if (IsConnected)
      {
        // Shows the red warning bar while the channel is open. CloseDirectConnection hides it.
        labelRedBarMessage.Text = "Warning! Tag detections will not be stored into BLE Data Logger memory while ALEIS settings are displayed";
        labelRedBarMessage.BackColor = Color.Red;
        panelRedBarMessage.Visible = true;

        DoSendString("\rcdc\r");

        // When requested, pumps the UI five times with a 50 ms pause between them, about 250 ms,
        // so the bar appears and the device can react before the flags flip.
        if (F_WaitForGUI) for (int xx = 0; xx < 5; xx++)
        {
          Thread.Sleep(50);
          Application.DoEvents();
        }

        // The low-level protocol is turned off after the command is sent, and the open flag is
        // what ProcessReceived and RefreshSettings check.
        F_EnableVelnoriaLowLevelProtocol = false;
        Settings_BLEALEIS_DirectConnectionOpened = true;
      }
    }

    private void DeviceManager_BLEALEIS_BLELogger_CloseDirectConnection(bool F_WaitForGUI)
    {
      if (IsConnected)
      {
        // The flags are restored before the exit sequence is sent, so replies are handled with
        // normal framing.
        Settings_BLEALEIS_DirectConnectionOpened = false;
        F_EnableVelnoriaLowLevelProtocol = true;
        // The quit command is sent between two carriage returns.
        DoSendByte(13);
        DoSendQUIT();
        DoSendByte(13);

        if (F_WaitForGUI) for (int xx = 0; xx < 5; xx++)
        {
          Thread.Sleep(50);
          Application.DoEvents();
        }

        // The red bar stays visible if the method is called while disconnected.
        panelRedBarMessage.Visible = false;
      }

    }

    /// <summary>
    /// Lists local auto-update files that load without errors and match the logger's nonzero
    /// application code and major version. An empty result from LoadFromFile means the file loaded.
    /// Any exception gives an empty list.
    /// </summary>
    private List<TS19> DeviceManager_BLEALEIS_GetCompatibleUpdates()
    {
      try
      {
        List<TS19> FFoundFiles = new List<TS19>();

        if (Settings_BLELogger != null && DeviceManager_FirmwareAutoUpdates != null)
        {
          foreach (Velnoria_FirmwareAutoUpdateFile ALocalFile in DeviceManager_FirmwareAutoUpdates.Logger_IS1001_BLE)
          {
            TS19 AS19File = new TS19();
            if (AS19File.LoadFromFile(ALocalFile.LocalFilePath).Length == 0 && Settings_BLELogger.LoggerInformation.AppCode != 0 && AS19File.Application.AppCode == Settings_BLELogger.LoggerInformation.AppCode && Settings_BLELogger.LoggerInformation.FirmwareVersionAvailable && AS19File.Application.AppMajVersion == Settings_BLELogger.LoggerInformation.FirmwareVersionMajor)
            {
              FFoundFiles.Add(AS19File);
            }
          }
        }

        return FFoundFiles;
      }
      catch { }
      return new List<TS19>();
    }

    private bool DeviceManager_BLEALEIS_BLELogger_CheckNewerFirmware()
    {
      try
      {
        // The logger's application code and firmware version are needed here, or no comparison is
        // possible and the method returns false.
        if (Settings_BLELogger != null && Settings_BLELogger.LoggerInformation.AppCode != 0 && Settings_BLELogger.LoggerInformation.FirmwareVersionAvailable)
        {
          var FFiles = DeviceManager_BLEALEIS_GetCompatibleUpdates();
          if (FFiles.Count > 0)
          {
            // Keeps only the files newer than the running firmware. For example, with joined
            // versions 5 and 9 on disk and 7 running, only 9 remains, and that one is offered.
            List<TS19> AFiles = FFiles.Where(x => x.Application.AppCode == Settings_BLELogger.LoggerInformation.AppCode).Where(x => x.Application.JoinedVersion > Settings_BLELogger.LoggerInformation.JoinedVersion).ToList();
            if (AFiles.Count > 0)
            {
              // The up-to-date flag is set only when at least one compatible file exists;
              // otherwise it is left unchanged.
              Settings_BLELogger.LoggerInformation.FirmwareUpToDate = false;
              ulong AMax = AFiles.Max(x => x.Application.JoinedVersion);
              TS19 S19Match = AFiles.FirstOrDefault(x => x.Application.JoinedVersion == AMax);

              if (MessageBox.Show("Newer BLE Data Logger firmware version is available:\r\n   " + S19Match.Application.VersionStr + "\r\n\r\nDo you want to update firmware now?", "Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
              {
                DeviceManager_BLEALEIS_StartReaderUpdate(S19Match);
                // Returns true only when the user accepted and the update was started, which makes
                // the settings read skip its clock check.
                return true;
              }
            }
            else Settings_BLELogger.LoggerInformation.FirmwareUpToDate = true;
          }
        }
      }
      catch { }
      return false;
    }

    private void DeviceManager_BLEALEIS_StartReaderUpdate(TS19 SuggestedLocalFirmwareUpdate)
    {
      try
      {
        List<tPresentFirmwareListItem> PresentFirmwareList = new List<tPresentFirmwareListItem>();
        if (Settings_BLELogger != null && Settings_BLELogger.LoggerInformation.AppCode != 0 && Settings_BLELogger.LoggerInformation.FirmwareVersionAvailable)
        {
          // The present-firmware row is filled only for application code 6230. Other codes ask
          // before going on, and a failed read asks too, with No as the default.
          if (Settings_BLELogger.LoggerInformation.AppCode == 6230)
          {
            tPresentFirmwareListItem ANew = new tPresentFirmwareListItem()
            {
              Firmware = TS19.TApplication.DecodeVersionStr(Settings_BLELogger.LoggerInformation.AppCode, Settings_BLELogger.LoggerInformation.AppSubCode, Settings_BLELogger.LoggerInformation.FirmwareVersionMajor, Settings_BLELogger.LoggerInformation.FirmwareVersionMinor, Settings_BLELogger.LoggerInformation.FirmwareVersionBuild),
              UpToDate = Settings_BLELogger.LoggerInformation.FirmwareUpToDate
            };
            PresentFirmwareList.Add(ANew);
          }
          else if (MessageBox.Show("Connected device type is different from the selected one in Device Manager.\r\nDo you want to continue and try to update logger firmware?", "Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
        }
        else if (MessageBox.Show("Device Managed was unable to read information from currently connected BLE Data Logger.\r\nDo you want to continue and try to update logger firmware?", "Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;

        // Paths of the compatible files are offered for automatic update. A suggested file is
        // preselected first, then the first compatible one.
        List<string> AutomaticUpdateFiles = DeviceManager_BLEALEIS_GetCompatibleUpdates().Select(x => x.Application.ApplicationPath).ToList();
        string FFilePath = "";
        if (SuggestedLocalFirmwareUpdate != null) FFilePath = SuggestedLocalFirmwareUpdate.Application.ApplicationPath;
        else if (AutomaticUpdateFiles.Count > 0) FFilePath = AutomaticUpdateFiles[0];
        string SFileTypeFilter = ".s19 files (*.s19)|*.s19";

        var FPFirmwareUpdate = new FFirmwareUpdate(PresentFirmwareList, AutomaticUpdateFiles, FFilePath, SFileTypeFilter);
        // Shows a version string in the dialog for files that load, and null for files that fail.
        FPFirmwareUpdate.FormatUpdateDescription += (string AFileName) =>
        {
          TS19 AS19 = new TS19();
          if (AS19.LoadFromFile(AFileName).Length == 0) return AS19.Application.VersionStr;
          else return null;
        };

        // Returns the LoadFromFile result; an empty result means the file is valid.
        FPFirmwareUpdate.ValidateFirmwareFile += (string AFileName) =>
        {
          TS19 AS19 = new TS19();
          return AS19.LoadFromFile(AFileName);
        };

        // The dialog is shown again after an invalid file or a declined warning, because continue
        // goes back to the always-true loop test. It ends on dialog cancel, declining the
        // memory-erase prompt, or after programming.
        do
        {
          if (FPFirmwareUpdate.ShowDialog() == DialogResult.OK)
          {
            TS19 AS19 = new TS19();
            if (FPFirmwareUpdate.SelectedFilePath != null && FPFirmwareUpdate.SelectedFilePath.Length > 0 && AS19.LoadFromFile(FPFirmwareUpdate.SelectedFilePath).Length == 0)
            {
              if (Settings_BLELogger != null && Settings_BLELogger.LoggerInformation.AppCode != 0 && Settings_BLELogger.LoggerInformation.FirmwareVersionAvailable)
              {
                if (AS19.Application.AppCode != Settings_BLELogger.LoggerInformation.AppCode)
                {
                  if (MessageBox.Show("Selected firmware is not compatible with the connected logger type.\r\nAre you sure you want to program this firmware?", "Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) != DialogResult.Yes) continue;
                }
                // A major-version mismatch gets a warning. Within the same major version, a
                // downgrade is checked instead.
                if (AS19.Application.AppMajVersion != Settings_BLELogger.LoggerInformation.FirmwareVersionMajor)
                {
                  if (MessageBox.Show("Selected firmware is not compatible with the connected logger type.\r\nAre you sure you want to program this firmware?", "Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) != DialogResult.Yes) continue;
                }
                else if (AS19.Application.JoinedVersion < Settings_BLELogger.LoggerInformation.JoinedVersion)
                {
                  if (MessageBox.Show("Selected firmware version is older than present version.\r\nAre you sure you want to program an older version?", "Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) != DialogResult.Yes) continue;
                }
              }

              if (MessageBox.Show("Updating firmware may erase Tags and Status Reports memory.\r\nDo you want to continue now?", "Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
              {
                FormAppProg AProgrammingForm = new FormAppProg();
                AProgrammingForm.S19 = AS19;
                AProgrammingForm.CommPortSettings.ComPort = CurrentCommunicationPortStr;
                AProgrammingForm.CommPortSettings.ComSpeed = CurrentCommunicationSpeedStr;
                AProgrammingForm.IsConnectedEvent += () => { return IsConnected; };
                // The programming form sends raw bytes through the main port and receives data
                // through the application-programming event only while it is open.
                AProgrammingForm.DataSendEvent += (byte[] AData, int ALen) => { _doSendArray(AData, ALen); };
                ApplicationProgrammingDataReceivedEvent += AProgrammingForm.DataReceivedEvent;
                DialogResult AResult = AProgrammingForm.ShowDialog(this);
                ApplicationProgrammingDataReceivedEvent -= AProgrammingForm.DataReceivedEvent;

                // A reconnect request stops communication here instead of reloading settings.
                if (AProgrammingForm.F_ReconnectReq)
                {
                  DoStop();
                  break;
                }
                else if (AResult == DialogResult.OK)
                {
                  if (IsConnected)
                  {
                    DateTime ATimeOut = AProgrammingForm.ProgrammingEndTime;
                    // Waits until two seconds after programming ended so the logger can restart
                    // before its settings are reset and read again.
                    DoWaitWithProcessForm("Firmware Update", "Waiting for BLE Data Logger to finish restarting ...", ATimeOut.AddSeconds(2.0));
                    Settings_BLELogger = new SettingsManager_BLE.tSettings(tReader.ReaderType.BLEALEIS);
                    DeviceManager_BLEALEIS_BLE_UpdateParamsEvent?.Invoke(false);
                    DeviceManager_BLEALEIS_BLELogger_GetSettingsAsync();
                  }
                  else DeviceManager_BLEALEIS_DoUponDisconnection();
                }
                break;
              }
              else break;
            }
            else MessageBox.Show(DeviceManager_InvalidFirmwareMessage, "Firmware Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
          }
          else break;
        } while (true);
      }
      catch (Exception AError)
      {
        // Exceptions anywhere in the update flow end in this message box. Earlier failures inside
        // the helpers return empty results instead.
        MessageBox.Show("Error updating firmware:\r\n" + AError.Message, "Firmware Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }


  }
}
