/*
 * Builds the Settings Manager panels for a multi-node reader: reader status, the status of the
 * selected node, and that node's editable parameters. It also opens Live Diags for the reader.
 * Node controls start bound to node 0. Their callbacks send the command of the node at
 * Settings_IS1001MC_CurrentNodeIndex, and DoUpdateNodeParams reloads them from that node.
 * IS1001MC_RemoveUpdateParamsHandler keeps a single update subscription across rebuilds, and Live
 * Diags routes status, data and disconnect events to its form until the form closes.
 */
using DeviceMan.Properties;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using static DeviceMan.SettingsManager_Layouts;

namespace DeviceMan
{
    public partial class MainForm : Form
    {
        #region IS1001MC: Load Settings
        /// <summary>
        /// Removes the DoUpdateNodeParams subscribed by the latest build; it is null before the
        /// first build.
        /// </summary>
        private Action IS1001MC_RemoveUpdateParamsHandler;

        /// <summary>
        /// Runs again on each rebuild. The update handler is swapped rather than stacked, so older
        /// controls stop receiving refreshes.
        /// </summary>
        private void DoPrepareIS1001MCNodeSettings(int ADeviceNumber, bool F_ResetList)
        {
            #region Basic Functions
            var SerialNumberParam = new SettingsManager_Layouts.StatusParameter("Serial Number", Settings_IS1001MC.SerialNumber);
            var FirmwareVersionParam = new SettingsManager_Layouts.StatusParameter("Firmware Version", Settings_IS1001MC.DeviceFirmware);
            // Node Select has a null callback, so choosing a node sends nothing from here.
            var DeviceSelectParam = new SettingsManager_Layouts.ComboBoxParameter("Node Select", Settings_IS1001MC.CurrentNodeIndex, null);

            var ApplicationParam = new SettingsManager_Layouts.ApplicationParameter(Settings_IS1001MC.PSKeys.GroupKey1) { paramKey = Settings_IS1001MC.PSKeys.GroupKey1, paramTitle = "Device Status", paramCategory = "Device Family / Device Control / IS1001MC Settings / IS1001MC Status", paramDescription = "IS1001MC Reader Status" };
            if (F_ResetList) Settings_IS1001MC_ApplicationParams.Add(ApplicationParam);

            // Create Panel
            var ParentPanel1 = CreateSettingsManagerPanel("paramPanel" + ApplicationParam.paramKey, ApplicationParam.paramTitle, 1, out var AdvancedToggle1);
            SetSettingsManagerPanelSize(ParentPanel1);

            ParentPanel1.Controls.Add(SerialNumberParam);
            ParentPanel1.Controls.Add(FirmwareVersionParam);
            ParentPanel1.Controls.Add(DeviceSelectParam);
            #endregion

            #region Node Connected
            // Initial values come from node 0; DoUpdateNodeParams switches them to the current
            // node.
            var NodeSerialNumberParam = new SettingsManager_Layouts.StatusParameter("Serial Number", Settings_IS1001MC.NodeSettings[0].NodeSerialNumber);
            var NodeConnectedParam = new SettingsManager_Layouts.StatusParameter("Successfuly Connected", Settings_IS1001MC.NodeSettings[0].NodeConnected);

            ApplicationParam = new SettingsManager_Layouts.ApplicationParameter(Settings_IS1001MC.PSKeys.GroupKey2) { paramKey = Settings_IS1001MC.PSKeys.GroupKey2, paramTitle = "Node Connected", paramCategory = "Device Family / Device Control / IS1001MC Settings / IS1001MC Node Status", paramDescription = "IS1001MC Node Status" };
            if (F_ResetList) Settings_IS1001MC_ApplicationParams.Add(ApplicationParam);

            // Create Panel
            var ParentPanel2 = CreateSettingsManagerPanel("paramPanel" + ApplicationParam.paramKey, ApplicationParam.paramTitle, 1, out var AdvancedToggle2);
            SetSettingsManagerPanelSize(ParentPanel2);

            ParentPanel2.Controls.Add(NodeSerialNumberParam);
            ParentPanel2.Controls.Add(NodeConnectedParam);

            AdvancedToggle2.AssociatedPanel = ParentPanel2;
            #endregion

            #region Node Parameters
            // The callback ignores SettingsParam and reads the node index when it runs, so after a
            // node switch the command comes from the newly selected node. Command returns a string
            // that DoSendString sends with no Base64 step.
            var ExciterLevelParam = new SettingsManager_Layouts.NumericParameter("Exciter RF Level", Settings_IS1001MC.NodeSettings[0].NodeExciterLevel, (SettingsParam, SetValue) => DoSendString(Settings_IS1001MC.NodeSettings[Settings_IS1001MC_CurrentNodeIndex].NodeExciterLevel.Command(SetValue))) { Enabled = true, ParamDefaultValue = 0 };
            var TargetPhaseParam = new SettingsManager_Layouts.NumericParameter("Target Phase", Settings_IS1001MC.NodeSettings[0].NodeTargetPhase, (SettingsParam, SetValue) => DoSendString(Settings_IS1001MC.NodeSettings[Settings_IS1001MC_CurrentNodeIndex].NodeTargetPhase.Command(SetValue))) { Enabled = true, ParamDefaultValue = 0 };
            var DeviationParam = new SettingsManager_Layouts.NumericParameter("Target Deviation", Settings_IS1001MC.NodeSettings[0].NodeDeviation, (SettingsParam, SetValue) => DoSendString(Settings_IS1001MC.NodeSettings[Settings_IS1001MC_CurrentNodeIndex].NodeDeviation.Command(SetValue))) { Enabled = true, ParamDefaultValue = 0 };
            var UniqueModeParam = new SettingsManager_Layouts.ComboBoxParameter("Unique Mode", Settings_IS1001MC.NodeSettings[0].NodeUniqueMode, (SettingsParam, SetValue) => DoSendString(Settings_IS1001MC.NodeSettings[Settings_IS1001MC_CurrentNodeIndex].NodeUniqueMode.Command(SetValue))) { Enabled = true };
            // Unique Delay is created disabled.
            var UniqueDelayParam = new SettingsManager_Layouts.NumericParameter("Unique Delay", Settings_IS1001MC.NodeSettings[0].NodeUniqueDelay, (SettingsParam, SetValue) => DoSendString(Settings_IS1001MC.NodeSettings[Settings_IS1001MC_CurrentNodeIndex].NodeUniqueDelay.Command(SetValue))) { Enabled = false, ParamDefaultValue = 0 };
            var VTTLevelParam = new SettingsManager_Layouts.NumericParameter("VTT", Settings_IS1001MC.NodeSettings[0].NodeVTTLevel, (SettingsParam, SetValue) => DoSendString(Settings_IS1001MC.NodeSettings[Settings_IS1001MC_CurrentNodeIndex].NodeVTTLevel.Command(SetValue))) { Enabled = true, ParamDefaultValue = 0 };
            // Beeper uses the same current-node lookup when it sends.
            var BeeperParam = new SettingsManager_Layouts.ToggleSwitchParameter("Beeper", Settings_IS1001MC.NodeSettings[0].NodeBeeper, (SettingsParam, SetValue) => DoSendString(Settings_IS1001MC.NodeSettings[Settings_IS1001MC_CurrentNodeIndex].NodeBeeper.Command(SetValue)));

            ApplicationParam = new SettingsManager_Layouts.ApplicationParameter(Settings_IS1001MC.PSKeys.GroupKey3) { paramKey = Settings_IS1001MC.PSKeys.GroupKey3, paramTitle = "Node Parameters", paramCategory = "Device Family / Device Control / IS1001MC Settings / IS1001MC Node Parameters", paramDescription = "IS1001MC Node Parameters" };
            if (F_ResetList) Settings_IS1001MC_ApplicationParams.Add(ApplicationParam);

            // Create Panel
            var ParentPanel3 = CreateSettingsManagerPanel("paramPanel" + ApplicationParam.paramKey, ApplicationParam.paramTitle, 1, out var AdvancedToggle3);
            SetSettingsManagerPanelSize(ParentPanel3);

            ParentPanel3.Controls.Add(ExciterLevelParam);
            ParentPanel3.Controls.Add(TargetPhaseParam);
            ParentPanel3.Controls.Add(DeviationParam);
            ParentPanel3.Controls.Add(UniqueModeParam);
            ParentPanel3.Controls.Add(UniqueDelayParam);
            ParentPanel3.Controls.Add(VTTLevelParam);
            ParentPanel3.Controls.Add(BeeperParam);

            AdvancedToggle3.AssociatedPanel = ParentPanel3;
            #endregion

            #region Update Node Params
            // Reloads every node control from the current node and then sets panel visibility; the
            // status controls take no warning flag.
            void DoUpdateNodeParams(bool F_ShowWarnings)
            {
                NodeSerialNumberParam.UpdateValue(Settings_IS1001MC.NodeSettings[Settings_IS1001MC_CurrentNodeIndex].NodeSerialNumber);
                NodeConnectedParam.UpdateValue(Settings_IS1001MC.NodeSettings[Settings_IS1001MC_CurrentNodeIndex].NodeConnected);
                ExciterLevelParam.UpdateValue((SettingsManager_IntParam)Settings_IS1001MC.NodeSettings[Settings_IS1001MC_CurrentNodeIndex].NodeExciterLevel, F_ShowWarnings);
                TargetPhaseParam.UpdateValue((SettingsManager_IntParam)Settings_IS1001MC.NodeSettings[Settings_IS1001MC_CurrentNodeIndex].NodeTargetPhase, F_ShowWarnings);
                DeviationParam.UpdateValue((SettingsManager_IntParam)Settings_IS1001MC.NodeSettings[Settings_IS1001MC_CurrentNodeIndex].NodeDeviation, F_ShowWarnings);
                UniqueModeParam.UpdateValue(Settings_IS1001MC.NodeSettings[Settings_IS1001MC_CurrentNodeIndex].NodeUniqueMode, F_ShowWarnings);
                UniqueDelayParam.UpdateValue((SettingsManager_IntParam)Settings_IS1001MC.NodeSettings[Settings_IS1001MC_CurrentNodeIndex].NodeUniqueDelay, F_ShowWarnings);
                VTTLevelParam.UpdateValue((SettingsManager_IntParam)Settings_IS1001MC.NodeSettings[Settings_IS1001MC_CurrentNodeIndex].NodeVTTLevel, F_ShowWarnings);
                BeeperParam.UpdateValue(Settings_IS1001MC.NodeSettings[Settings_IS1001MC_CurrentNodeIndex].NodeBeeper, F_ShowWarnings);

                // The Node Connected panel shows once the node has reported, and the Node
                // Parameters panel also needs NodeConnected to equal "Yes". Example: a reported
                // node showing "No" displays its status but hides its parameters.
                bool F_NodeReported = Settings_IS1001MC.NodeSettings[Settings_IS1001MC_CurrentNodeIndex].NodeReported;
                bool F_NodeConnected = (F_NodeReported && (Settings_IS1001MC.NodeSettings[Settings_IS1001MC_CurrentNodeIndex].NodeConnected.ParamValue == "Yes"));

                panelDeviceControlIS1001MCNodesConnectedChild.Visible = F_NodeReported;
                panelDeviceControlIS1001MCNodesParamsChild.Visible = F_NodeConnected;
            }

            // The handler from the previous build is removed before the new one is added.
            IS1001MC_RemoveUpdateParamsHandler?.Invoke();
            DeviceManager_IS1001MC_UpdateParamsEvent += DoUpdateNodeParams;
            // The stored closure captures this build's delegate, so the next build removes exactly
            // this subscription.
            IS1001MC_RemoveUpdateParamsHandler = () => { DeviceManager_IS1001MC_UpdateParamsEvent -= DoUpdateNodeParams; };
            #endregion
        }
        #endregion

        #region IS1001MC: Live Diags
        /// <summary>
        /// Follows the ASR650 Live Diags flow with the IS1001MC events but has no logging-mode
        /// check, and its disconnect handler only closes the form.
        /// </summary>
        private void MenuToolsLiveDiags_IS1001MC_Click(object sender, EventArgs e)
        {
            // Close previous Live Diags Settings form
            tLiveDiagsSettings ALiveDiagsSettings = AppSettings.LiveDiagsSettings;
            if (AForm_LiveDiags != null)
            {
                // The clone carries the previous form's settings into the new one without sharing
                // the object.
                ALiveDiagsSettings = (tLiveDiagsSettings)AForm_LiveDiags.LiveDiagsSettings.Clone();
                AForm_LiveDiags.F_CanClose = true;
                AForm_LiveDiags.Close();
            }

            // Create new Live Diags Settings form and show it
            AForm_LiveDiags = new FLiveDiags(Settings_IS1001MC.DeviceFirmware, Settings_IS1001MC.SerialNumber){ LiveDiagsSettings = ALiveDiagsSettings };
            // Handlers capture this local rather than AForm_LiveDiags, so they stay tied to this
            // form after the field changes.
            var ALiveDiagsForm = AForm_LiveDiags;
            ALiveDiagsForm.SetOffline();
            ALiveDiagsForm.Show();
            ALiveDiagsForm.ButtonStart.Focus();

            #region Background Worker to Monitor DiagsIsRuning
            var cts = new CancellationTokenSource();
            void SendLiveDiags() => DoSendArray(new byte[] { 0xA5, 0x05, 0xA4, 0x70, 0x0D });
            #endregion

            // Removing the local-function delegates detaches only the handlers created for this
            // form.
            ALiveDiagsForm.FormClosed += (s, evt) =>
            {
                AForm_LiveDiags = null;
                // The handlers below capture this form, so they are removed with it.
                DeviceManager_IS1001MC_LiveDiagsStatusEvent -= DoLiveDiagsStatus;
                DeviceManager_IS1001MC_LiveDiagsDataEvent -= DoLiveDiagsData;
                DeviceManager_IS1001MC_DisconnectEvent -= DoLiveDiagsDisconnect;
            };

            // Invoke runs the five-byte request on the form's UI thread.
            ALiveDiagsForm.OnSendStart += () => ALiveDiagsForm.Invoke(new MethodInvoker(SendLiveDiags));
            // InvokeRequired is false on the UI thread and before the handle exists, so this waits
            // in 10 ms steps for the handle or for disposal. A disposed form drops the status.
            async void DoLiveDiagsStatus(tLiveDiagsStatus ANewStatus)
            {
                // Process Status
                if (!ALiveDiagsForm.InvokeRequired) while (!ALiveDiagsForm.IsHandleCreated && !ALiveDiagsForm.IsDisposed) await Task.Delay(10);
                if (ALiveDiagsForm.IsDisposed) return;
                ALiveDiagsForm.Invoke(new MethodInvoker(delegate { ALiveDiagsForm.DoProcessStatus(ANewStatus); }));
            }
            DeviceManager_IS1001MC_LiveDiagsStatusEvent += DoLiveDiagsStatus;
            async void DoLiveDiagsData(tLiveDiagsData ANewDiagsData)
            {
                // Process Diags
                if (!ALiveDiagsForm.InvokeRequired) while (!ALiveDiagsForm.IsHandleCreated && !ALiveDiagsForm.IsDisposed) await Task.Delay(10);
                if (ALiveDiagsForm.IsDisposed) return;
                ALiveDiagsForm.Invoke(new MethodInvoker(delegate { ALiveDiagsForm.DoProcessDiags(ANewDiagsData); }));
            }
            DeviceManager_IS1001MC_LiveDiagsDataEvent += DoLiveDiagsData;
            async void DoLiveDiagsDisconnect()
            {
                // Process Diconnect
                if (!ALiveDiagsForm.InvokeRequired) while (!ALiveDiagsForm.IsHandleCreated && !ALiveDiagsForm.IsDisposed) await Task.Delay(10);
                if (ALiveDiagsForm.IsDisposed) return;
                ALiveDiagsForm.Invoke(new MethodInvoker(delegate 
                {
                    // F_CanClose is set before Close, as it is when a newer form replaces this
                    // one.
                    ALiveDiagsForm.F_CanClose = true;
                    ALiveDiagsForm.Close();
                }));
            }
            DeviceManager_IS1001MC_DisconnectEvent += DoLiveDiagsDisconnect;
            ALiveDiagsForm.OnCancelLiveDiagsThread += () => cts.Cancel();
            // Persists the settings so a later opening with no previous form starts from them.
            ALiveDiagsForm.OnStoreLiveDiagsSettings += (ALiveDiagsSettings) =>
            {
                AppSettings.LiveDiagsSettings = ALiveDiagsSettings;
                AppSettings_Store();
            };
        }
        #endregion
    }
}
