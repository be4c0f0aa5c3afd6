/*
 * Changes one reader setting while a modal progress dialog is shown. A settings routine returns a
 * receive handler and reports back through callbacks. That handler is attached to the device's
 * data-received event only while the dialog is open. On completion the dialog closes, the result
 * is shown and the settings are read again.
 */
using static DeviceMan.SettingsManager_Pocket;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;

namespace DeviceMan
{
    public partial class MainForm : Form
    {
        private void DeviceManager_PocketReader_SetStoreTempToMemoryEnabledParam
        (
            bool F_Enabled
        )
        {
            // Initialize Form
            string ATitle = "Pocket Reader Settings";
            // The dialog's cancel callback cancels this token, which the settings routine
            // receives; the source is disposed only after the dialog returns.
            var cts = new CancellationTokenSource();
            AProcessForm = new FProcess(ATitle)
            {
                Message = "Setting parameter...",
                OnCancel = () =>
                {
                    AProcessForm.SetMessage("Cancelling...");
                    cts.Cancel();
                    return false;
                }
            };

            // Add event for getting device data
            DeviceManager_DataReceivedEventHandler AHandler = SettingsManager_Pocket.StartSetingStoreTemperatureInMemoryParamAsync
            (
                cts.Token,
                F_Enabled,
                (AByte) => DoThreadSendByte(AByte),
                (AString) => DoThreadSendString(AString),
                (IsActive) =>
                {
                    // Callbacks reach the form through Invoke, and the null check covers the
                    // dialog field being unset.
                    this.Invoke(
                         (MethodInvoker)delegate ()
                         {
                             AProcessForm?.AnimationVisible(IsActive); // show or hide receive animation
                         });
                },
                (IsSuccess, MessageStr) =>
                {
                    this.Invoke(             // close progress form
                        (MethodInvoker)delegate ()
                        {
                            AProcessForm?.Close();
                        });

                    this.Invoke(                   // show result
                        (MethodInvoker)delegate ()
                        {
                            MessageBox.Show(MessageStr, ATitle, MessageBoxButtons.OK, IsSuccess ? MessageBoxIcon.Information : MessageBoxIcon.Error);
                        });

                    this.Invoke(             // refresh form
                        (MethodInvoker)delegate ()
                        {
                            // Settings are replaced with a blank object before the new read, so
                            // values from before the change are not shown.
                            Settings_Pocket = new tSettings();
                            DeviceManager_PocketReader_GetSettingsAsync();
                        });
                }
            );


            // Subscribing before the blocking ShowDialog means no reply is missed; the handler is
            // removed once the completion callback or the user closes the dialog.
            DeviceManager_Pocket_DataReceivedEvent += AHandler;
            AProcessForm.ShowDialog();
            DeviceManager_Pocket_DataReceivedEvent -= AHandler;
            AProcessForm.Dispose();
            cts.Dispose();
        }

    }
}
