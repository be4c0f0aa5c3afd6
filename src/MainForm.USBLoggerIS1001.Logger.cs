using System;
using System.Windows.Forms;
using System.Threading;

// IPA *****************************************************************************************
namespace DeviceMan
{
   public partial class MainForm : Form
   {
      // USBLoggerIS1001 **************************************************

      // Request USB Data Logger Settings -----
      private void DeviceManager_USBLoggerIS1001_USBLogger_GetSettingsAsync()
      {
         var AppThread = new CancellationTokenSource();
         // The dialog stays open after Cancel until the read has seen the token and completed.
         AProcessForm = new FProcess("USB Data Logger Settings")
         {
            Message = "Reading present USB Data Logger settings...",
            OnCancel = delegate { AProcessForm.SetMessage("Cancelling..."); AppThread.Cancel(); return false; },
         };

         // Initialize Events
         var USBLogger_CombinedEvent = SettingsManager_USBLogger.StartReadingSettingsAsync(AppThread.Token, tReader.ReaderType.USBLoggerIS1001,
                           delegate (byte AByte) { DoThreadSendByte(AByte); },
                           delegate (string AString) { DoThreadSendString(AString); },
                           delegate (bool IsActive) { this.Invoke(new MethodInvoker(delegate () { AProcessForm?.AnimationVisible(IsActive); })); },
                           delegate (SettingsManager_USBLogger.tSettings ASettings) { this.Invoke(new MethodInvoker(delegate () { AProcessForm?.Close(); })); this.Invoke(new MethodInvoker(delegate () {
                              Settings_USBLoggerIS1001_Logger = ASettings;
                              // Refreshes every logger parameter control, with warnings shown.
                              DeviceManager_USBLoggerIS1001_USBLogger_UpdateParamsEvent?.Invoke(true);
                              if (!ASettings.AllValid) { MessageBox.Show(ASettings.ErrorMessage + "\r\n\r\nDisplayed settings may be inaccurate.", "USB Data Logger Settings", MessageBoxButtons.OK, MessageBoxIcon.Error); }
                              // The newer firmware offer is not made while live diagnostics run.
                              if (!F_LiveDiagsActive) { DeviceManager_USBLoggerIS1001_USBLogger_CheckNewerFirmware(); }
                           })); });
         // Attached only while the modal dialog is open, so incoming data does not reach a
         // finished read.
         DeviceManager_USBLoggerIS1001_DataReceivedEvent += USBLogger_CombinedEvent.DataReceivedEvent;
         DeviceManager_USBLoggerIS1001_LowLevelDataReceivedEvent += USBLogger_CombinedEvent.LowLevelDataReceivedEvent;
         AProcessForm.ShowDialog();
         DeviceManager_USBLoggerIS1001_DataReceivedEvent -= USBLogger_CombinedEvent.DataReceivedEvent;
         DeviceManager_USBLoggerIS1001_LowLevelDataReceivedEvent -= USBLogger_CombinedEvent.LowLevelDataReceivedEvent;
      }

      // Open Direct Channel To Attached IS1001 Reader -----
      /// <summary>
      /// Opens the data logger's direct (half-duplex, pass-through) channel to the IS1001 reader
      /// attached to it, pumping the GUI while the logger switches over. A directly connected
      /// IS1001 has no channel to open, so nothing is sent then.
      /// </summary>
      private void DoHalfDuplexConnectAsyncGUI()
      {
         switch (CurrentReader)
         {
            case tReader.ReaderType.USBLoggerIS1001:
               DeviceManager_USBLoggerIS1001_USBLogger_OpenDirectConnection(true);
               break;
            case tReader.ReaderType.BLEIS1001:
               DeviceManager_BLEIS1001_BLELogger_OpenDirectConnection(true);
               break;
         }
      }
   }
}
