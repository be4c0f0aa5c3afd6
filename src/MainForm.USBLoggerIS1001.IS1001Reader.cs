/*
 * Builds the IS1001 reader's Memory, Status/Noise Reports and Diagnostics settings panels and runs
 * its modal reader operations: reading settings, setting date/time, factory reset, memory erase
 * and live diagnostics. Each operation creates a CancellationTokenSource and a dialog, starts an
 * asynchronous SettingsManager_IS1001 routine with callbacks, and attaches the handlers that
 * routine returns to the USB logger's data events. It then blocks in ShowDialog and detaches the
 * handlers afterwards. The callbacks are marshalled onto the UI thread with Invoke before they
 * touch any form. The panel builders subscribe to
 * DeviceManager_USBLoggerIS1001_IS1001_UpdateParamsEvent so a finished settings read refreshes
 * their controls. The last two methods match local firmware files against the logger's AppCode and
 * offer an update when a newer version exists.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Threading;

// IPA *****************************************************************************************
namespace DeviceMan
{
   public partial class MainForm : Form
   {
      // USBLoggerIS1001 **************************************************

      // Must be static since it can be changed outside
      private static Velnoria_FirmwareAutoUpdates DeviceManager_FirmwareAutoUpdates;

      // Settings -> Reader Configuration Tab -> Memory --------------------------------------------------------------------------
      private Control[] DeviceManager_USBLoggerIS1001_IS1001Memory_InitializeSettings()
      {
         // LineNo is post-incremented for each control, so the controls get 0 through 6 as their
         // first constructor argument in the order they are created here.
         int LineNo = 0;
         // The button handlers ignore their string argument and send a fixed command string,
         // terminated by a carriage return, through DoSendString.
         var DownloadEntireMemoryParam = new SettingsManager_Layouts.SingleButtonParameter(LineNo++, "Download Entire Memory", "Start", (string Str) => { DoSendString("MED\r"); });
         var DownloadTagsMemoryParam = new SettingsManager_Layouts.SingleButtonParameter(LineNo++, "Download Tags Memory", "Start", (string Str) => { DoSendString("MTD\r"); });
         var DownloadStatusReportsMemoryParam = new SettingsManager_Layouts.SingleButtonParameter(LineNo++, "Download Status Reports Memory", "Start", (string Str) => { DoSendString("MSD\r"); });
         // Erase sends nothing directly; it goes through the confirmed, cancellable erase routine
         // further down.
         var EraseEntireMemoryParam = new SettingsManager_Layouts.SingleButtonParameter(LineNo++, "Erase Entire Memory", "Start", (string Str) => { DeviceManager_USBLoggerIS1001_IS1001Reader_EraseEntireMemory(); });
         // The toggle handlers let the settings parameter build the command for the chosen value,
         // so the command text stays with the parameter definition stored in
         // Settings_USBLoggerIS1001_IS1001.
         var StoreTagsToMemoryParam = new SettingsManager_Layouts.ToggleSwitchParameter(LineNo++, Settings_USBLoggerIS1001_IS1001.StoreTagsToMemory, (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });
         var StoreVTTToMemoryParam = new SettingsManager_Layouts.ToggleSwitchParameter(LineNo++, Settings_USBLoggerIS1001_IS1001.StoreVTTToMemory, (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });
         var StoreStatRepsToMemoryParam = new SettingsManager_Layouts.ToggleSwitchParameter(LineNo++, Settings_USBLoggerIS1001_IS1001.StoreStatRepMemory, (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });
         // Update Handler
         DeviceManager_USBLoggerIS1001_IS1001_UpdateParamsEvent += (bool F_ShowWarnings) =>
         {
            // The handler reads the shared settings field when the event fires, not when the panel
            // is built, so it shows whatever the latest read stored there; GetSettingsAsync raises
            // it with true.
            StoreTagsToMemoryParam.UpdateValue(Settings_USBLoggerIS1001_IS1001.StoreTagsToMemory, F_ShowWarnings);
            StoreVTTToMemoryParam.UpdateValue(Settings_USBLoggerIS1001_IS1001.StoreVTTToMemory, F_ShowWarnings);
            StoreStatRepsToMemoryParam.UpdateValue(Settings_USBLoggerIS1001_IS1001.StoreStatRepMemory, F_ShowWarnings);
         };
         // Return Parameters
         var Params = new Control[] { DownloadEntireMemoryParam, DownloadTagsMemoryParam, DownloadStatusReportsMemoryParam, EraseEntireMemoryParam,
                                  StoreTagsToMemoryParam, StoreVTTToMemoryParam, StoreStatRepsToMemoryParam};
         // The array order follows the LineNo values assigned above.
         return Params;
      }

      // Settings -> Reader Configuration Tab -> Status/Noise Reports --------------------------------------------------------------------------
      private Control[] DeviceManager_USBLoggerIS1001_IS1001Reports_InitializeSettings()
      {
         // The numbering restarts at 0 for this panel, giving the report buttons 0 to 4 and the
         // two delay fields 5 and 6.
         int LineNo = 0;
         var ReportFullStatusParam = new SettingsManager_Layouts.SingleButtonParameter(LineNo++, "Report Full Status", "Send", (string Str) => { DoSendString("RFS\r"); });
         var ReportFirmwareVersionParam = new SettingsManager_Layouts.SingleButtonParameter(LineNo++, "Report Firmware Version", "Send", (string Str) => { DoSendString("RFV\r"); });
         var ReportReaderDateTimeParam = new SettingsManager_Layouts.SingleButtonParameter(LineNo++, "Report Reader Date And Time", "Send", (string Str) => { DoSendString("RDT\r"); });
         var ReportNoiseStatusParam = new SettingsManager_Layouts.SingleButtonParameter(LineNo++, "Report Noise Status", "Send", (string Str) => { DoSendString("RNS\r"); });
         var ReportDiagDataParam = new SettingsManager_Layouts.SingleButtonParameter(LineNo++, "Report Diagnostic Data", "Send", (string Str) => { DoSendString("RDD\r"); });
         // The numeric handlers pass the entered decimal to the parameter's Command to form the
         // string that is sent.
         var NoiseReportDelayParam = new SettingsManager_Layouts.NumericParameter(LineNo++, Settings_USBLoggerIS1001_IS1001.NoiseReportsDelay, (SettingsManager_BaseParam SettingsParam, decimal SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });
         var StatusReportDelayParam = new SettingsManager_Layouts.NumericParameter(LineNo++, Settings_USBLoggerIS1001_IS1001.StatusReportsDelay, (SettingsManager_BaseParam SettingsParam, decimal SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });
         // Update Handler
         DeviceManager_USBLoggerIS1001_IS1001_UpdateParamsEvent += (bool F_ShowWarnings) =>
         {
            // Both delay fields are refreshed from the shared settings whenever a settings read
            // completes.
            NoiseReportDelayParam.UpdateValue(Settings_USBLoggerIS1001_IS1001.NoiseReportsDelay, F_ShowWarnings);
            StatusReportDelayParam.UpdateValue(Settings_USBLoggerIS1001_IS1001.StatusReportsDelay, F_ShowWarnings);
         };
         // Return Parameters
         var Params = new Control[] { ReportFullStatusParam, ReportFirmwareVersionParam, ReportReaderDateTimeParam, ReportNoiseStatusParam, ReportDiagDataParam,
                                  NoiseReportDelayParam, StatusReportDelayParam };
         return Params;
      }

      // Settings -> Reader Configuration Tab -> Diagnostics ----------------------------------------------------------------------------------
      private Control[] DeviceManager_USBLoggerIS1001_IS1001Diags_InitializeSettings()
      {
         // This is the panel's only control, so its position is fixed at 0. The click opens the
         // blocking live diagnostics window.
         var LiveDiagnosticsParam = new SettingsManager_Layouts.SingleButtonCommand(0, "Live Diagnostics", () => { DeviceManager_USBLoggerIS1001_IS1001Reader_DoLiveDiagsAsync(); });
         // Return Parameters
         var Params = new Control[] { LiveDiagnosticsParam };
         return Params;
      }

      // Request IS1001 Reader Settings -----
      private void DeviceManager_USBLoggerIS1001_IS1001Reader_GetSettingsAsync()
      {
         // The token source is shared by the dialog's cancel action and the reader routine.
         // OnCancel only signals the token and updates the message, and the completion callback
         // closes the dialog.
         var AppThread = new CancellationTokenSource();
         AProcessForm = new FProcess("IS1001 Settings")
         {
            Message = "Reading present IS1001 reader settings...",
            OnCancel = delegate { AProcessForm.SetMessage("Cancelling..."); AppThread.Cancel(); return false; },
         };

         // Initialize Events
         var VelnoriaReader_CombinedEvent = SettingsManager_IS1001.StartReadingSettingsAsync(AppThread.Token,
                           delegate (byte AByte) { DoThreadSendByte(AByte); },
                           delegate (string AString) { DoThreadSendString(AString); },
                           delegate (bool IsActive) { this.Invoke(new MethodInvoker(delegate () { AProcessForm?.AnimationVisible(IsActive); })); },
                           delegate (bool IsSuccess, SettingsManager_IS1001.tSettings ASettings) { this.Invoke(new MethodInvoker(delegate () { AProcessForm?.Close(); })); this.Invoke(new MethodInvoker(delegate () {
                              // The returned settings replace the stored ones even when the read
                              // failed, so the refresh in either branch shows exactly what the
                              // reader returned.
                              Settings_USBLoggerIS1001_IS1001 = ASettings;
                              // A valid NetworkMode value of 0 is treated as MTS Node mode; the
                              // prompt only appears in that case and only after a successful read.
                              if (IsSuccess)
                              {
                                 // Check For Incorrect Mode 
                                 if (ASettings.NetworkMode.ParamValid && (ASettings.NetworkMode.ParamValue == 0) && MessageBox.Show("Detected present IS1001 reader Network Mode: MTS Node\r\nIn order to all parameters to work properly, IS1001 reader must be set to Standalone.\r\nDo you want to switch to IS1001 Standalone mode?", "Incompatible IS1001 Reader Mode", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                                 {
                                    // If the user agrees, the mode-switch command is sent and the
                                    // whole read is restarted so the panels reflect the reader
                                    // after the switch. The return skips the refresh and the
                                    // checks below for this pass.
                                    DoSendString("\rrnms\r");
                                    // The restart opens a new FProcess dialog from inside this
                                    // Invoke, after the close of the current dialog was queued
                                    // first.
                                    DeviceManager_USBLoggerIS1001_IS1001Reader_GetSettingsAsync();
                                    return;
                                 }

                                 // The refresh runs before the partial-validity error, so the
                                 // panels already show the values that the message warns may be
                                 // inaccurate.
                                 DeviceManager_USBLoggerIS1001_IS1001_UpdateParamsEvent?.Invoke(true);
                                 if (!ASettings.AllValid) { MessageBox.Show(ASettings.ErrorMessage + "\r\n\r\nDisplayed settings may be inaccurate.", "IS1001 Reader Settings", MessageBoxButtons.OK, MessageBoxIcon.Error); }

                                 // The date/time check is skipped whenever this firmware check
                                 // returns true.
                                 if (!DeviceManager_USBLoggerIS1001_IS1001Reader_CheckNewerFirmware())
                                 {
                                    // Check For Incorrect Date/Time
                                    if (ASettings.ReaderInformation.PresentDateTime != DateTime.MinValue)
                                    {
                                       // A tolerance of one minute either side of the PC clock is
                                       // allowed. With a PC time of 10:00:00, a reader at 10:00:50
                                       // passes; a reader at 10:01:30 fails the first test, and a
                                       // reader at 09:58:59 fails the second.
                                       if ((DateTime.Now.AddMinutes(1) < ASettings.ReaderInformation.PresentDateTime) || (DateTime.Now > ASettings.ReaderInformation.PresentDateTime.AddMinutes(1)))
                                       {
                                          // Raising the event with false marks the reader clock as
                                          // wrong; a sync is then started only if the application
                                          // setting asks for it on connection.
                                          DeviceManager_USBLoggerIS1001_IS1001_DateTimeCorrectEvent?.Invoke(false);
                                          if (AppSettings.SyncReaderDateTimeUponConnection) { DeviceManager_USBLoggerIS1001_IS1001Reader_SetDateTimeAsync(tMessageType.MTLong); }   // Always use MT Long to prevent wrong protocol type problems (e.g. IS1001 running 8-bit to TVD MTS that sent 7-bit DLE caqlibrated reader)
                                       }
                                       else
                                       {
                                          DeviceManager_USBLoggerIS1001_IS1001_DateTimeCorrectEvent?.Invoke(true);
                                       }
                                    }
                                 }
                              }
                              else
                              {
                                 // On failure the panels are still refreshed from the returned
                                 // settings before the error is shown.
                                 DeviceManager_USBLoggerIS1001_IS1001_UpdateParamsEvent?.Invoke(true);
                                 MessageBox.Show("Unable to communicate with attached IS1001 reader or attached device is of an incorrect type.\r\nVerify proper reader type is selected.", "IS1001 Reader Settings", MessageBoxButtons.OK, MessageBoxIcon.Error);
                              }
                           })); });
         // The handlers are attached before ShowDialog blocks and removed after it returns, so
         // reader replies only reach this routine while its dialog is open.
         DeviceManager_USBLoggerIS1001_DataReceivedEvent += VelnoriaReader_CombinedEvent.DataReceivedEvent;
         DeviceManager_USBLoggerIS1001_LowLevelDataReceivedEvent += VelnoriaReader_CombinedEvent.LowLevelDataReceivedEvent;
         AProcessForm.ShowDialog();
         DeviceManager_USBLoggerIS1001_DataReceivedEvent -= VelnoriaReader_CombinedEvent.DataReceivedEvent;
         DeviceManager_USBLoggerIS1001_LowLevelDataReceivedEvent -= VelnoriaReader_CombinedEvent.LowLevelDataReceivedEvent;
      }

      // Set IS1001 Reader Date/Time -----
      private void DeviceManager_USBLoggerIS1001_IS1001Reader_SetDateTimeAsync(tMessageType AMessageType)
      {
         // DeviceManager_AskUserSetDateTime decides whether to go ahead; if it declines, nothing
         // is sent. The time passed to the routine is DateTime.Now captured when it starts.
         if (DeviceManager_AskUserSetDateTime("IS1001 Reader", AMessageType))
         {
            var ATitle = "IS1001 Reader Date/Time";
            var AppThread = new CancellationTokenSource();
            AProcessForm = new FProcess(ATitle)
            {
               Message = "Syncronizing IS1001 reader date/time...",
               OnCancel = delegate { AProcessForm.SetMessage("Cancelling..."); AppThread.Cancel(); return false; },
            };

            // Initialize Events
            var SettingsManager_DataReceivedEvent = SettingsManager_IS1001.StartSettingDateTimeAsync(AppThread.Token, DateTime.Now,
                              delegate (string AString) { DoThreadSendString(AString); },
                              delegate (bool IsActive) { this.Invoke(new MethodInvoker(delegate () { AProcessForm?.AnimationVisible(IsActive); })); },
                              delegate (bool IsSuccess, string MessageStr) { this.Invoke(new MethodInvoker(delegate () { AProcessForm?.Close(); })); this.Invoke(new MethodInvoker(delegate () {
                                 // Only a success marks the reader clock as correct. The result
                                 // message is shown either way, with its icon chosen by the
                                 // outcome.
                                 if (IsSuccess)
                                 {
                                    DeviceManager_USBLoggerIS1001_IS1001_DateTimeCorrectEvent?.Invoke(true);
                                 }
                                 MessageBox.Show(MessageStr, ATitle, MessageBoxButtons.OK, IsSuccess ? MessageBoxIcon.Information : MessageBoxIcon.Error);
                              })); });
            // Only the high-level data event is hooked here, unlike the settings read, which also
            // needs the low-level one.
            DeviceManager_USBLoggerIS1001_DataReceivedEvent += SettingsManager_DataReceivedEvent;
            AProcessForm.ShowDialog();
            DeviceManager_USBLoggerIS1001_DataReceivedEvent -= SettingsManager_DataReceivedEvent;
         }
      }

      // Reset IS1001 Reader To Factory Defaults -----
      private void DeviceManager_USBLoggerIS1001_IS1001Reader_ResetFactoryDefaults()
      {
         // Nothing is sent unless the user confirms with Yes.
         if (MessageBox.Show("Reset To Factory Default Parameters?", "Factory Default Parameters", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
         {
            var AppThread = new CancellationTokenSource();
            AProcessForm = new FProcess("Reset To Factory Default Parameters")
            {
               Message = "Resetting attached IS1001 reader to factory default parameters...",
               OnCancel = delegate { AProcessForm.SetMessage("Cancelling..."); AppThread.Cancel(); return false; },
            };

            // Initialize Events
            var VelnoriaReader_DataReceivedEvent = SettingsManager_IS1001.StartResettingParametersToDefaultAsync(AppThread.Token,
                              delegate (string AString) { DoThreadSendString(AString); },
                              delegate (bool IsActive) { this.Invoke(new MethodInvoker(delegate () { AProcessForm?.AnimationVisible(IsActive); })); },
                              delegate (string StatusMessage) { this.Invoke(new MethodInvoker(delegate () { AProcessForm?.SetMessage(StatusMessage); })); },
                              delegate (bool IsSuccess, string MessageStr) { this.Invoke(new MethodInvoker(delegate () { AProcessForm?.Close(); })); this.Invoke(new MethodInvoker(delegate () {
                                 // final message
                                 MessageBox.Show(MessageStr, "Reset To Factory Default Parameters", MessageBoxButtons.OK, IsSuccess ? MessageBoxIcon.Information : MessageBoxIcon.Error);
                                 // On success the stored settings are cleared to a new tSettings,
                                 // so nothing from before the reset remains while a full read runs
                                 // to reload them.
                                 if (IsSuccess)
                                 {
                                    // Trugger full information retreaval procedure
                                    Settings_USBLoggerIS1001_IS1001 = new SettingsManager_IS1001.tSettings();
                                    // The re-read opens its own dialog from inside this Invoke,
                                    // after the close of the reset dialog was queued first.
                                    DeviceManager_USBLoggerIS1001_IS1001Reader_GetSettingsAsync();
                                 }
                              })); });
            // The handler is attached only for the lifetime of the dialog, matching the pattern
            // used by the other operations.
            DeviceManager_USBLoggerIS1001_DataReceivedEvent += VelnoriaReader_DataReceivedEvent;
            AProcessForm.ShowDialog();
            DeviceManager_USBLoggerIS1001_DataReceivedEvent -= VelnoriaReader_DataReceivedEvent;
         }
      }

      // Erase IS1001 Reader Memory -----
      private void DeviceManager_USBLoggerIS1001_IS1001Reader_EraseEntireMemory()
      {
         // The same title is used for the confirmation, the progress dialog and the final result
         // message.
         var ATitle = "Attached IS1001 Reader Memory Erase";
         if (MessageBox.Show("Erase entire IS1001 reader memory?", ATitle, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
         {
            // Cancelling signals the token; the erase routine reports its outcome through the
            // completion callback below.
            var AppThread = new CancellationTokenSource();
            AProcessForm = new FProcess(ATitle)
            {
               Message = "Erasing memory...",
               OnCancel = delegate { AProcessForm.SetMessage("Cancelling..."); AppThread.Cancel(); return false; },
            };

            // Initialize Events
            var SettingsManager_DataReceivedEvent = SettingsManager_IS1001.StartErasingEntireMemoryAsync(AppThread.Token,
                              delegate (string AString) { DoThreadSendString(AString); },
                              delegate (bool IsActive) { this.Invoke(new MethodInvoker(delegate () { AProcessForm?.AnimationVisible(IsActive); })); },
                              delegate (bool IsSuccess, string MessageStr) { this.Invoke(new MethodInvoker(delegate () { AProcessForm?.Close(); })); this.Invoke(new MethodInvoker(delegate () {
                                 // Success or failure is reported only through this message box;
                                 // no stored settings change after an erase.
                                 MessageBox.Show(MessageStr, ATitle, MessageBoxButtons.OK, IsSuccess ? MessageBoxIcon.Information : MessageBoxIcon.Error);
                              })); });
            DeviceManager_USBLoggerIS1001_DataReceivedEvent += SettingsManager_DataReceivedEvent;
            AProcessForm.ShowDialog();
            DeviceManager_USBLoggerIS1001_DataReceivedEvent -= SettingsManager_DataReceivedEvent;
         }
      }

      // Start Live Diagnostics -----
      private void DeviceManager_USBLoggerIS1001_IS1001Reader_DoLiveDiagsAsync()
      {
         // Cancellation for this routine is triggered only when the diagnostics form closes.
         var AppThread = new CancellationTokenSource();
         var ALiveDiagsForm = new FLiveDiags("IS1001 Reader Live Diagnostics", "Warning! Tag detections will not be stored into USB Data Logger memory while Live Diagnostics are active", Color.Red, AppSettings);
         // The direct connection is requested to stay open while diagnostics run.
         Settings_USBLoggerIS1001_KeepDirectConnectionOpen = true;
         // The first callback reconnects through DoHalfDuplexConnectAsyncGUI on the UI thread. The
         // status and data callbacks feed the form, and the last one closes it.
         var DoLiveDiagsEvent = SettingsManager_IS1001.StartLiveDiagsAsync(AppThread.Token, AppSettings.LiveDiagsSettings,
            () => { this.Invoke(new MethodInvoker(delegate () { DoHalfDuplexConnectAsyncGUI(); })); },
            (tLiveDiagsStatus ALiveDiagsStatus) => { this.Invoke(new MethodInvoker(delegate () {
               ALiveDiagsForm.DoProcessStatus(ALiveDiagsStatus);
            })); },
            (tLiveDiagsData ALiveDiagsData) => { this.Invoke(new MethodInvoker(delegate () {
               ALiveDiagsForm.DoProcessDiags(ALiveDiagsData);
            })); },
            () => { this.Invoke(new MethodInvoker(delegate () { ALiveDiagsForm.Close(); })); }
            );
         // Show Dialog Window
         DoLiveDiagsEvent.SettingsChangedEvent?.Invoke(AppSettings.LiveDiagsSettings);
         // Closing the form cancels the routine and then sets the form's F_CanClose flag.
         ALiveDiagsForm.OnClosingEvent += () => { AppThread.Cancel(); ALiveDiagsForm.F_CanClose = true; };
         // Bytes typed in the form go straight to the device through DoSendByte.
         ALiveDiagsForm.OnSendByteEvent += DoSendByte;
         // A settings change goes both to the running routine and into AppSettings, so the same
         // settings are used at the next start, where they are pushed to the routine before the
         // window is shown.
         ALiveDiagsForm.OnSettingsChangedEvent += DoLiveDiagsEvent.SettingsChangedEvent;
         ALiveDiagsForm.OnSettingsChangedEvent += (tLiveDiagsSettings ASettings) => { AppSettings.LiveDiagsSettings = ASettings; };
         // Timer ticks and raw received bytes are routed to the form, and bytes are also routed to
         // the diagnostics routine, only while the window is open.
         DeviceManager_USBLoggerIS1001_SystemTimerEvent += ALiveDiagsForm.SystemTimerEvent;
         DeviceManager_USBLoggerIS1001_ByteReceivedEvent += ALiveDiagsForm.ByteReceivedEvent;
         DeviceManager_USBLoggerIS1001_ByteReceivedEvent += DoLiveDiagsEvent.ByteReceivedEvent;
         DeviceManager_USBLoggerIS1001_LowLevelDataReceivedEvent += DoLiveDiagsEvent.LowLevelDataReceivedEvent;
         // The two traffic-box hide flags are saved and both forced on while diagnostics run; they
         // are restored once ShowDialog returns.
         bool StorageTrafBoxTransmitted = F_TrafBoxHideTransmitted;
         F_TrafBoxHideTransmitted = true;
         bool StorageTrafBoxReceived = F_TrafBoxHideReceived;
         F_TrafBoxHideReceived = true;
         // Live Diagnostics Is Active
         F_LiveDiagsActive = true;
         // This call blocks until the form closes, so everything below runs only after diagnostics
         // have ended.
         ALiveDiagsForm.ShowDialog();
         // Live Diagnostics Is Not Active
         F_LiveDiagsActive = false;
         F_TrafBoxHideReceived = StorageTrafBoxReceived;
         F_TrafBoxHideTransmitted = StorageTrafBoxTransmitted;
         // Detaches the handlers added on the shared events and the form's DoSendByte and routine
         // handlers. The two lambdas attached to the local form itself stay with that form.
         ALiveDiagsForm.OnSendByteEvent -= DoSendByte;
         ALiveDiagsForm.OnSettingsChangedEvent -= DoLiveDiagsEvent.SettingsChangedEvent;
         DeviceManager_USBLoggerIS1001_SystemTimerEvent -= ALiveDiagsForm.SystemTimerEvent;
         DeviceManager_USBLoggerIS1001_ByteReceivedEvent -= ALiveDiagsForm.ByteReceivedEvent;
         DeviceManager_USBLoggerIS1001_ByteReceivedEvent -= DoLiveDiagsEvent.ByteReceivedEvent;
         DeviceManager_USBLoggerIS1001_LowLevelDataReceivedEvent -= DoLiveDiagsEvent.LowLevelDataReceivedEvent;
      }


      /// <summary>
      /// Returns the firmware files whose AppCode equals the logger's nonzero AppCode. A null
      /// logger or update source gives an empty list, and any exception throws away partial results
      /// and also returns an empty list.
      /// </summary>
      private List<TS19> DeviceManager_USBLoggerIS1001_GetCompatibleUpdates()
      {
         try
         {
            var Results = new List<TS19>();
            if ((Settings_USBLoggerIS1001_Logger != null) && (DeviceManager_FirmwareAutoUpdates != null))
            {
               // Enumerate The List Of Available Firmware Files
               foreach (var AFile in DeviceManager_FirmwareAutoUpdates.Logger_USB)
               {
                  // A file is kept only when LoadFromFile returns a zero-length result, the
                  // logger's AppCode is nonzero and the file's AppCode equals it; any other file
                  // is skipped.
                  var AUpdate = new TS19();
                  // Load Update From File
                  if ((AUpdate.LoadFromFile(AFile.LocalFilePath).Length == 0) &&                 // Load Was Successful
                       (Settings_USBLoggerIS1001_Logger.LoggerInformation.AppCode != 0) &&       // Current App With Valid AppCode
                       (AUpdate.Application.AppCode == Settings_USBLoggerIS1001_Logger.LoggerInformation.AppCode))   // AppCode Of Update Matches Present App
                  {
                     // Every kept entry holds its own loaded TS19 instance.
                     Results.Add(AUpdate);
                  }
               }
            }

            // Return Results
            return Results;
         }
         catch { }

         // Return Empty List
         return new List<TS19>();
      }

      /// <summary>
      /// Returns true only when the user accepts and an update is started. Every other path returns
      /// false, including an exception, an empty match list and a declined prompt.
      /// </summary>
      private bool DeviceManager_USBLoggerIS1001_USBLogger_CheckNewerFirmware()
      {
         try
         {
            // The check needs settings that are present, a nonzero AppCode and a reported firmware
            // version; otherwise FirmwareUpToDate is left as it was.
            if ((Settings_USBLoggerIS1001_Logger != null) && (Settings_USBLoggerIS1001_Logger.LoggerInformation.AppCode != 0) && (Settings_USBLoggerIS1001_Logger.LoggerInformation.FirmwareVersionAvailable))
            {
               var MatchingList = DeviceManager_USBLoggerIS1001_GetCompatibleUpdates();
               // With no matching files, FirmwareUpToDate is not changed.
               if (MatchingList.Count > 0)
               {
                  // Filter For Present AppCode At A Newer Version
                  var NewerApps = MatchingList.Where(x => x.Application.AppCode == Settings_USBLoggerIS1001_Logger.LoggerInformation.AppCode).Where(x => x.Application.JoinedVersion > Settings_USBLoggerIS1001_Logger.LoggerInformation.JoinedVersion).ToList();
                  // Any newer file marks the firmware as out of date, and it stays marked even if
                  // the user declines the update.
                  if (NewerApps.Count > 0)
                  {
                     // Latest Version Is Not Running
                     Settings_USBLoggerIS1001_Logger.LoggerInformation.FirmwareUpToDate = false;
                     // The highest JoinedVersion is picked. For example, with the logger at 5 and
                     // files at 6 and 8, both files are newer, AMax is 8 and the file at 8 is
                     // offered. If two files share the maximum, FirstOrDefault takes the earlier
                     // one in list order.
                     var AMax = NewerApps.Max(x => x.Application.JoinedVersion);
                     var ANew = NewerApps.FirstOrDefault(x => x.Application.JoinedVersion == AMax);
                     if (MessageBox.Show("Newer USB Data Logger firmware version is available:\r\n   " + ANew.Application.VersionStr + "\r\n\r\nDo you want to update firmware now?", "Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                     {
                        // The chosen update starts before true is returned, so the caller knows an
                        // update has taken over.
                        DeviceManager_USBLoggerIS1001_StartReaderUpdate(ANew);
                        // Update Available & Will Start
                        return true;
                     }
                  }
                  else
                  {
                     // Latest Firmware Version Is Running, Report No Updates
                     Settings_USBLoggerIS1001_Logger.LoggerInformation.FirmwareUpToDate = true;
                  }
               }
            }
         }
         catch { }

         // Return No Update Flag
         return false;
      }
   }
}
