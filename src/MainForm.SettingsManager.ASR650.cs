/*
 * Builds the ASR650 reader's Settings Manager panels, sends the reader a command whenever one of
 * their controls is changed, and runs Live Diags and memory erase for that reader.
 * DoPrepareASR650Settings creates parameter controls bound to values held in
 * Settings_BLEASR650_ASR650Reader and places them on panels from CreateSettingsManagerPanel. It
 * records each group in Settings_BLEASR650_ApplicationParams only when F_ResetList is true. Most
 * controls turn the chosen value into Base64 text with Command, decode it and pass the bytes to
 * DoSendArray. Controls that send several frames do so on a worker task while their panel is
 * disabled. Handlers added to DeviceManager_BLEASR650_ASR650_UpdateParamsEvent reload the controls
 * when that event is raised, and the Live Diags and erase code subscribe to the reader's
 * diagnostic events.
 */
using DeviceMan.Properties;
using System;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Drawing;
using System.IO.Ports;
using System.Management;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DeviceMan
{
    public partial class MainForm : Form
    {
        #region ASR650
        #region ASR650: Load Settings
        /// <summary>
        /// The panels built depend on Capabilities. Communications and Data Logging are always
        /// built. Reader Configuration is full with F_ScanSpeed and otherwise holds only the two
        /// status controls and RF Power. Input / Output needs F_ResetPosition, and MUX needs
        /// F_MUXConfiguration. Locals declared here are captured by the callbacks and refresh
        /// handlers, so they outlive this call.
        /// </summary>
        private void DoPrepareASR650Settings(int ADeviceNumber, bool F_ResetList)
        {
            // Populate Appliction Parameters
            SettingsManager_Layouts.ApplicationParameter ApplicationParam;

            #region Device Status
            // Both status controls are placed on the Reader Configuration panel in either branch
            // below; the Device Status group only adds an entry to the parameter list and has no
            // panel of its own.
            var SerialNumberParam = new SettingsManager_Layouts.StatusParameter("Serial Number", Settings_BLEASR650_ASR650Reader.SerialNumber);
            var FirmwareVersionParam = new SettingsManager_Layouts.StatusParameter("Firmware Version", Settings_BLEASR650_ASR650Reader.FirmwareVersion);

            // The entry is appended only when F_ResetList is true, so a rebuild with false redraws
            // the panels without adding the group again.
            ApplicationParam = new SettingsManager_Layouts.ApplicationParameter(Settings_BLEASR650.PSKeys.GroupKey1) { paramKey = Settings_BLEASR650.PSKeys.GroupKey1, paramTitle = "Device Status", paramCategory = "Device Family / Device Control / ASR650 Settings / ASR650 Status", paramDescription = "ASR650 Reader Status" };
            if (F_ResetList) Settings_BLEASR650_ApplicationParams.Add(ApplicationParam);
            #endregion

            #region Reader Configuration
            // Command turns the chosen value into Base64 text, which is decoded and sent unchanged
            // as bytes; most callbacks in this method follow the same single-frame pattern.
            var ReaderIDParam = new SettingsManager_Layouts.NumericParameter("Reader ID", Settings_BLEASR650_ASR650Reader.ReaderID, (SettingsParam, SetValue) => DoSendArray(Convert.FromBase64String(SettingsParam.Command(SetValue)))) { Enabled = true, ParamDefaultValue = 0 };
            // Operation Mode can be edited only while the firmware VersionJoint is below 2022.
            var OperationModeParam = new SettingsManager_Layouts.ComboBoxParameter("Operation Mode", Settings_BLEASR650_ASR650Reader.OperationMode, (SettingsParam, SetValue) => DoSendArray(Convert.FromBase64String(SettingsParam.Command(SetValue)))) { Enabled = !(Settings_BLEASR650_ASR650Reader.FirmwareVersion.VersionJoint >= 2022), paramToolTip = "Operation Mode Tooltip" };
            var TagDetectionParam = new SettingsManager_Layouts.ComboBoxParameter("Tag Detection", Settings_BLEASR650_ASR650Reader.TagDetection, (SettingsParam, SetValue) => DoSendArray(Convert.FromBase64String(SettingsParam.Command(SetValue))));
            // Starts disabled when ScanTime already holds its maximum value or VersionJoint is
            // below 2015. The refresh handler and DoSendScanTime later use a different test:
            // enabled only when ScanTime equals tScanTime.Custom and VersionJoint is at least
            // 2015.
            var CustomScanTimeParam = new SettingsManager_Layouts.DoubleNumericParameter("Custom Scan Time", Settings_BLEASR650_ASR650Reader.CustomFDXBTime, Settings_BLEASR650_ASR650Reader.CustomHDXTime, DoSendCustomTime) { Enabled = Settings_BLEASR650_ASR650Reader.ScanTime.paramValue == Settings_BLEASR650_ASR650Reader.ScanTime.paramValueMax || Settings_BLEASR650_ASR650Reader.FirmwareVersion.VersionJoint < 2015 ? false : true };
            // Goes through DoSendScanTime so that a new scan time also updates the Custom Scan
            // Time control.
            var ScanTimeParam = new SettingsManager_Layouts.ComboBoxParameter("Scan Time", Settings_BLEASR650_ASR650Reader.ScanTime, DoSendScanTime);

            // F_ScanSpeed selects the full Reader Configuration panel with its refresh handler;
            // otherwise a reduced panel without one is built.
            if (Settings_BLEASR650_ASR650Reader.Capabilities.F_ScanSpeed)
            {
                ApplicationParam = new SettingsManager_Layouts.ApplicationParameter(Settings_BLEASR650.PSKeys.GroupKey2) { paramKey = Settings_BLEASR650.PSKeys.GroupKey2, paramTitle = "Reader Configuration", paramCategory = "Device Family / Device Control / ASR650 Settings / Reader Configuration", paramDescription = "Reader Configuration" };
                if (F_ResetList) Settings_BLEASR650_ApplicationParams.Add(ApplicationParam);

                // Create Panel
                var ParentPanel = CreateSettingsManagerPanel("paramPanel" + ApplicationParam.paramKey, ApplicationParam.paramTitle, 1, out var AdvancedToggle);
                SetSettingsManagerPanelSize(ParentPanel);

                // Range is 0 to 5. Enabled only when Model does not match the string given to
                // MatchesAny and VersionJoint is at least 2010.
                var ScanSpeedParam = new SettingsManager_Layouts.SliderParameter("Scan Speed", 0, 5, Settings_BLEASR650_ASR650Reader.ScanSpeed)
                {
                    Enabled = !Settings_BLEASR650_ASR650Reader.Model.MatchesAny("AR88D-SLD/E") && (Settings_BLEASR650_ASR650Reader.FirmwareVersion.VersionJoint >= 2010),
                    OnMouseUpUser = (SettingsParam, SetValue) =>
                    {
                        // The panel stays disabled while the worker sends, so no other setting on
                        // it can be changed between the two frames.
                        ParentPanel.Enabled = false;
                        Task.Factory.StartNew(() =>
                        {
                            // DoThreadSendArray is used because this runs on a pool thread; after
                            // a 500 ms pause a second frame, built by CreateASR650Frame from the
                            // single byte 0xC0, follows the setting.
                            DoThreadSendArray(Convert.FromBase64String(SettingsParam.Command(SetValue)));
                            Thread.Sleep(500);
                            DoThreadSendArray(SettingsManager_ASR650.CreateASR650Frame(new byte[] { 0xC0 }));
                            // Controls belong to the UI thread, so re-enabling is marshalled with
                            // Invoke, which blocks the worker until the UI thread has run it.
                            Invoke(new MethodInvoker(() => ParentPanel.Enabled = true));
                        });
                    }
                };
                // Both sensitivity sliders span 0 to 7 and send from OnMouseUpUser with the
                // single-frame pattern.
                var FDXSensitivityParam = new SettingsManager_Layouts.SliderParameter("FDX Sensitivity", 0, 7, Settings_BLEASR650_ASR650Reader.FDXSensitivity) { OnMouseUpUser = (SettingsParam, SetValue) => DoSendArray(Convert.FromBase64String(SettingsParam.Command(SetValue))) };
                var HDXSensitivityParam = new SettingsManager_Layouts.SliderParameter("HDX Sensitivity", 0, 7, Settings_BLEASR650_ASR650Reader.HDXSensitivity) { OnMouseUpUser = (SettingsParam, SetValue) => DoSendArray(Convert.FromBase64String(SettingsParam.Command(SetValue))) };
                // Sends the new RF Power, then keeps a modal progress form open for up to 6 s
                // while the panel is disabled.
                var RFPowerParam = new SettingsManager_Layouts.ComboBoxParameter("RF Power", Settings_BLEASR650_ASR650Reader.RFPower, (SettingsParam, SetValue) =>
                {
                    // Shared by the form's OnCancel and the worker's wait loop. The command is
                    // sent whether or not cancel is pressed; cancelling only ends the wait early.
                    var cts = new CancellationTokenSource();
                    // AProcessForm is a form field, so the worker's close step acts on whatever
                    // form the field holds when it runs.
                    AProcessForm = new FProcess("ASR650 Settings")
                    {
                        Message = "Checking antennas, please wait...",
                        OnCancel = () =>
                        {
                            AProcessForm.SetMessage("Cancelling...");
                            cts.Cancel();
                            // The form is not closed here; the worker closes it after it sees the
                            // cancellation, within about 100 ms.
                            return false;
                        }
                    };
                    ParentPanel.Enabled = false;
                    Task.Factory.StartNew(() =>
                    {
                        DoThreadSendArray(Convert.FromBase64String(SettingsParam.Command(SetValue)));
                        // Example: with no cancel, 60 passes of 100 ms give about 6 s; a cancel at
                        // 1.25 s is seen on the next check, near 1.3 s.
                        for (int i = 0; i < 60; i++)
                        {
                            Thread.Sleep(100);
                            if (cts.IsCancellationRequested) break;
                        }
                        Invoke(new MethodInvoker(() =>
                        {
                            AProcessForm?.Close();
                            ParentPanel.Enabled = true;
                        }));
                    });
                    // ShowDialog blocks this callback and pumps messages. The worker's Invoke runs
                    // inside that modal loop, closing the form and re-enabling the panel.
                    AProcessForm.ShowDialog();
                });
                // Startup Delay is sent like Reader ID and shows 0 as its default.
                var StartupDelayParam = new SettingsManager_Layouts.NumericParameter("Startup Delay", Settings_BLEASR650_ASR650Reader.StartupDelay, (SettingsParam, SetValue) => DoSendArray(Convert.FromBase64String(SettingsParam.Command(SetValue)))) { Enabled = true, ParamDefaultValue = 0 };
                var BackgroundTuningParam = new SettingsManager_Layouts.ToggleSwitchParameter("Background Tuning", Settings_BLEASR650_ASR650Reader.BackgroundTuning, (SettingsParam, SetValue) => DoSendArray(Convert.FromBase64String(SettingsParam.Command(SetValue))));
                var RSSIParam = new SettingsManager_Layouts.ToggleSwitchParameter("Include RSSI", Settings_BLEASR650_ASR650Reader.RSSI, (SettingsParam, SetValue) =>
                {
                    // Switching off sends at once; switching on sends only after OK on a warning
                    // whose default button is Cancel.
                    if ((!SetValue) || (MessageBox.Show("Please, ensure BLE Data Logger firmware version is 1.9.0 (2.9.0) or later before enabling this feature. Older BLE Data Logger firmware versions will not store tags with RSSI enabled.", "Check BLE Data Logger Firmware Version", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.OK))
                    {
                        DoSendArray(Convert.FromBase64String(SettingsParam.Command(SetValue)));
                    }
                    else
                    {
                        // On Cancel nothing is sent. Raising the update event with true makes
                        // every subscribed control reload from the reader object, so this toggle
                        // is set back to the reader's stored value.
                        DeviceManager_BLEASR650_ASR650_UpdateParamsEvent?.Invoke(true);
                    }
                }) { Enabled = Settings_BLEASR650_ASR650Reader.FirmwareVersion.VersionJoint >= 2015 };

                ParentPanel.Controls.Add(SerialNumberParam);
                ParentPanel.Controls.Add(FirmwareVersionParam);

                ParentPanel.Controls.Add(ReaderIDParam);
                ParentPanel.Controls.Add(OperationModeParam);
                ParentPanel.Controls.Add(TagDetectionParam);
                ParentPanel.Controls.Add(ScanTimeParam);
                ParentPanel.Controls.Add(CustomScanTimeParam);
                ParentPanel.Controls.Add(ScanSpeedParam);
                ParentPanel.Controls.Add(FDXSensitivityParam);
                ParentPanel.Controls.Add(HDXSensitivityParam);
                ParentPanel.Controls.Add(RFPowerParam);
                ParentPanel.Controls.Add(StartupDelayParam);
                ParentPanel.Controls.Add(BackgroundTuningParam);
                ParentPanel.Controls.Add(RSSIParam);

                AdvancedToggle.AssociatedPanel = ParentPanel;

                // Refresh values when the reader reports its parameters
                DeviceManager_BLEASR650_ASR650_UpdateParamsEvent += (F_ShowWarnings) =>
                {
                    // A refresh handler is added on each call that takes this branch. Status
                    // controls take no warning flag, while the editable ones pass F_ShowWarnings
                    // on.
                    SerialNumberParam.UpdateValue(Settings_BLEASR650_ASR650Reader.SerialNumber);
                    FirmwareVersionParam.UpdateValue(Settings_BLEASR650_ASR650Reader.FirmwareVersion);
                    // Numeric controls receive ReaderID and StartupDelay cast to
                    // SettingsManager_IntParam.
                    ReaderIDParam.UpdateValue((SettingsManager_IntParam)Settings_BLEASR650_ASR650Reader.ReaderID, F_ShowWarnings);
                    OperationModeParam.UpdateValue(Settings_BLEASR650_ASR650Reader.OperationMode, F_ShowWarnings);
                    TagDetectionParam.UpdateValue(Settings_BLEASR650_ASR650Reader.TagDetection, F_ShowWarnings);
                    ScanTimeParam.UpdateValue(Settings_BLEASR650_ASR650Reader.ScanTime, F_ShowWarnings);

                    decimal FDXBTime;
                    decimal HDXTime;
                    // Requires a valid ScanTime as well, so an invalid value keeps the custom
                    // control disabled and shows a preset pair.
                    bool F_CustomScanTimeEnable = Settings_BLEASR650_ASR650Reader.ScanTime.ParamValid && (Settings_BLEASR650_ASR650Reader.ScanTime.ParamValue == (int)SettingsManager_ASR650.tScanTime.Custom);
                    // Chooses the preset times shown while ScanTime is not Custom: SlowAdvanced
                    // gives FDXB 100 and HDX 20, FastAdvanced gives 70 and 20, and every other
                    // value gives 50 and 20.
                    switch ((int)Settings_BLEASR650_ASR650Reader.ScanTime.ParamValue)
                    {
                        case (int)SettingsManager_ASR650.tScanTime.SlowAdvanced: // Slow
                            FDXBTime = 100;
                            HDXTime = 20;
                            break;
                        case (int)SettingsManager_ASR650.tScanTime.FastAdvanced: // Fast
                            FDXBTime = 70;
                            HDXTime = 20;
                            break;
                        case (int)SettingsManager_ASR650.tScanTime.TurboAdvanced: // Turbo
                            FDXBTime = 50;
                            HDXTime = 20;
                            break;
                        case (int)SettingsManager_ASR650.tScanTime.Custom: // Custom
                            FDXBTime = 50;
                            HDXTime = 20;
                            break;
                        case (int)SettingsManager_ASR650.tScanTime.Standard: // Standard
                        default:
                            FDXBTime = 50;
                            HDXTime = 20;
                            break;
                    }

                    // Custom shows the reader's stored CustomFDXBTime and CustomHDXTime. Any other
                    // scan time shows new objects whose ParamValueOverride holds the preset, so
                    // the reader's custom values are not passed in. Example: FastAdvanced displays
                    // 70 and 20.
                    CustomScanTimeParam.UpdateValues(F_CustomScanTimeEnable ? Settings_BLEASR650_ASR650Reader.CustomFDXBTime : new SettingsManager_ASR650.tCustomFDXBTime { ParamValueOverride = FDXBTime }, F_CustomScanTimeEnable ? Settings_BLEASR650_ASR650Reader.CustomHDXTime : new SettingsManager_ASR650.tCustomHDXTime { ParamValueOverride = HDXTime }, F_ShowWarnings);
                    // Uses the same firmware limit as the initial state: VersionJoint must be at
                    // least 2015.
                    CustomScanTimeParam.Enabled = F_CustomScanTimeEnable && !(Settings_BLEASR650_ASR650Reader.FirmwareVersion.VersionJoint < 2015);
                    ScanSpeedParam.UpdateValue(Settings_BLEASR650_ASR650Reader.ScanSpeed, F_ShowWarnings);
                    FDXSensitivityParam.UpdateValue(Settings_BLEASR650_ASR650Reader.FDXSensitivity, F_ShowWarnings);
                    HDXSensitivityParam.UpdateValue(Settings_BLEASR650_ASR650Reader.HDXSensitivity, F_ShowWarnings);
                    RFPowerParam.UpdateValue(Settings_BLEASR650_ASR650Reader.RFPower, F_ShowWarnings);
                    StartupDelayParam.UpdateValue((SettingsManager_IntParam)Settings_BLEASR650_ASR650Reader.StartupDelay, F_ShowWarnings);
                    BackgroundTuningParam.UpdateValue(Settings_BLEASR650_ASR650Reader.BackgroundTuning, F_ShowWarnings);
                    RSSIParam.UpdateValue(Settings_BLEASR650_ASR650Reader.RSSI, F_ShowWarnings);
                    // RSSI availability is recomputed from the firmware version on each refresh.
                    RSSIParam.Enabled = Settings_BLEASR650_ASR650Reader.FirmwareVersion.VersionJoint >= 2015;
                };
            }
            else
            {
                // In the reduced panel, RF Power sends a single frame with no progress form, and
                // no refresh handler is registered in this branch.
                var RFPowerParam = new SettingsManager_Layouts.ComboBoxParameter("RF Power", Settings_BLEASR650_ASR650Reader.RFPower, (SettingsParam, SetValue) => DoSendArray(Convert.FromBase64String(SettingsParam.Command(SetValue))));

                ApplicationParam = new SettingsManager_Layouts.ApplicationParameter(Settings_BLEASR650.PSKeys.GroupKey2) { paramKey = Settings_BLEASR650.PSKeys.GroupKey2, paramTitle = "Reader Configuration", paramCategory = "Device Family / Device Control / ASR650 Settings / Reader Configuration", paramDescription = "Reader Configuration" };
                if (F_ResetList) Settings_BLEASR650_ApplicationParams.Add(ApplicationParam);

                // Create Panel
                var ParentPanel = CreateSettingsManagerPanel("paramPanel" + ApplicationParam.paramKey, ApplicationParam.paramTitle, 1, out var AdvancedToggle);
                SetSettingsManagerPanelSize(ParentPanel);

                ParentPanel.Controls.Add(SerialNumberParam);
                ParentPanel.Controls.Add(FirmwareVersionParam);

                ParentPanel.Controls.Add(RFPowerParam);

                AdvancedToggle.AssociatedPanel = ParentPanel;
            }

            // Sends the scan time, then sets Custom Scan Time from the value just chosen rather
            // than waiting for the reader to report it; warnings are off for this update. It uses
            // CustomScanTimeParam, which is assigned before any callback can run.
            void DoSendScanTime(SettingsManager_ChoiceParam SettingsParam, int SetValue)
            {
                // Send ScanTime
                DoSendArray(Convert.FromBase64String(SettingsParam.Command(SetValue)));

                // Re-enable Custom Scan Time
                decimal FDXBTime;
                decimal HDXTime;
                // Example: choosing FastAdvanced gives false, so the control shows 70 and 20 and
                // is disabled; choosing Custom shows the stored custom times and enables it on new
                // enough firmware.
                bool F_CustomScanTimeEnable = (SetValue == (int)SettingsManager_ASR650.tScanTime.Custom);
                switch (SetValue)
                {
                    case (int)SettingsManager_ASR650.tScanTime.SlowAdvanced: // Slow
                        FDXBTime = 100;
                        HDXTime = 20;
                        break;
                    case (int)SettingsManager_ASR650.tScanTime.FastAdvanced: // Fast
                        FDXBTime = 70;
                        HDXTime = 20;
                        break;
                    case (int)SettingsManager_ASR650.tScanTime.TurboAdvanced: // Turbo
                        FDXBTime = 50;
                        HDXTime = 20;
                        break;
                    case (int)SettingsManager_ASR650.tScanTime.Custom: // Custom
                        FDXBTime = 50;
                        HDXTime = 20;
                        break;
                    case (int)SettingsManager_ASR650.tScanTime.Standard: // Standard
                    default:
                        FDXBTime = 50;
                        HDXTime = 20;
                        break;
                }

                CustomScanTimeParam.UpdateValues(F_CustomScanTimeEnable ? Settings_BLEASR650_ASR650Reader.CustomFDXBTime : new SettingsManager_ASR650.tCustomFDXBTime { ParamValueOverride = FDXBTime }, F_CustomScanTimeEnable ? Settings_BLEASR650_ASR650Reader.CustomHDXTime : new SettingsManager_ASR650.tCustomHDXTime { ParamValueOverride = HDXTime }, false);
                CustomScanTimeParam.Enabled = F_CustomScanTimeEnable && !(Settings_BLEASR650_ASR650Reader.FirmwareVersion.VersionJoint < 2015);
            }
            // Packs both times into one 32-bit value and sends it through the first parameter's
            // Command. Example: FDXB 100 and HDX 20 give (100 << 16) + 20 = 6553620, which is
            // 0x00640014.
            void DoSendCustomTime(SettingsManager_BaseParam SettingsParam1, decimal SetValue1, SettingsManager_BaseParam SettingsParam2, decimal SetValue2)
            {
                // The casts drop any fraction. SetValue2 must stay below 65536, since larger
                // values carry into the FDXB half.
                UInt32 CustomTime = ((UInt32)SetValue1) << 16;
                CustomTime += ((UInt32)SetValue2);
                DoSendArray(Convert.FromBase64String(SettingsParam1.Command(CustomTime)));
            }
            #endregion

            #region Input / Output Configuration
            // Built only with F_ResetPosition; Reset Position sends a single frame and has no
            // refresh handler here.
            if (Settings_BLEASR650_ASR650Reader.Capabilities.F_ResetPosition)
            {
                var ResetPositionParam = new SettingsManager_Layouts.ComboBoxParameter("Reset Position", Settings_BLEASR650_ASR650Reader.ResetPosition, (SettingsParam, SetValue) => DoSendArray(Convert.FromBase64String(SettingsParam.Command(SetValue))));

                ApplicationParam = new SettingsManager_Layouts.ApplicationParameter(Settings_BLEASR650.PSKeys.GroupKey5) { paramKey = Settings_BLEASR650.PSKeys.GroupKey5, paramTitle = "Input / Output Configuration", paramCategory = "Device Family / Device Control / ASR650 Settings / Input / Output Configuration", paramDescription = "Input / Output Configuration" };
                if (F_ResetList) Settings_BLEASR650_ApplicationParams.Add(ApplicationParam);

                // Create Panel
                var ParentPanel = CreateSettingsManagerPanel("paramPanel" + ApplicationParam.paramKey, ApplicationParam.paramTitle, 1, out var AdvancedToggle);
                SetSettingsManagerPanelSize(ParentPanel);

                ParentPanel.Controls.Add(ResetPositionParam);

                AdvancedToggle.AssociatedPanel = ParentPanel;
            }
            #endregion

            #region Communications
            // Always built. Only the first three controls send changes; Comm. Port and Device
            // Address are status displays.
            var OperatingModeParam = new SettingsManager_Layouts.ComboBoxParameter("Operating Mode", Settings_BLEASR650_ASR650Reader.OperatingMode, (SettingsParam, SetValue) => DoSendArray(Convert.FromBase64String(SettingsParam.Command(SetValue))));
            var ConnectionModeParam = new SettingsManager_Layouts.ComboBoxParameter("Connection Mode", Settings_BLEASR650_ASR650Reader.ConnectionMode, (SettingsParam, SetValue) => DoSendArray(Convert.FromBase64String(SettingsParam.Command(SetValue))));
            var BluetoothEnableParam = new SettingsManager_Layouts.ToggleSwitchParameter("Bluetooth Enable", Settings_BLEASR650_ASR650Reader.BluetoothEnable, (SettingsParam, SetValue) => DoSendArray(Convert.FromBase64String(SettingsParam.Command(SetValue))));
            // Join-Code has no send callback, so this method does not send edits to it.
            var JoinCodeParam = new SettingsManager_Layouts.NumericParameter("Join-Code", Settings_BLEASR650_ASR650Reader.JoinCode) { Enabled = true, ParamDefaultValue = 0 };
            var CommPortParam = new SettingsManager_Layouts.StatusParameter("Comm. Port", Settings_BLEASR650_ASR650Reader.CommPort);
            var DeviceAddressParam = new SettingsManager_Layouts.StatusParameter("Device Address", Settings_BLEASR650_ASR650Reader.DeviceAddress);

            ApplicationParam = new SettingsManager_Layouts.ApplicationParameter(Settings_BLEASR650.PSKeys.GroupKey3) { paramKey = Settings_BLEASR650.PSKeys.GroupKey3, paramTitle = "Communications", paramCategory = "Device Family / Device Control / ASR650 Settings / Communications", paramDescription = "Communications" };
            if (F_ResetList) Settings_BLEASR650_ApplicationParams.Add(ApplicationParam);

            // Create Panel
            var ParentPanel1 = CreateSettingsManagerPanel("paramPanel" + ApplicationParam.paramKey, ApplicationParam.paramTitle, 1, out var AdvancedToggle1);
            SetSettingsManagerPanelSize(ParentPanel1);

            ParentPanel1.Controls.Add(OperatingModeParam);
            ParentPanel1.Controls.Add(ConnectionModeParam);
            ParentPanel1.Controls.Add(BluetoothEnableParam);
            ParentPanel1.Controls.Add(JoinCodeParam);
            ParentPanel1.Controls.Add(CommPortParam);
            ParentPanel1.Controls.Add(DeviceAddressParam);

            AdvancedToggle1.AssociatedPanel = ParentPanel1;
            #endregion

            #region Data Logging Setting
            // Logging changes go through DoSendDataLoggingStatus instead of the inline
            // single-frame send.
            var LoggingParam = new SettingsManager_Layouts.ComboBoxParameter("Logging", Settings_BLEASR650_ASR650Reader.Logging, DoSendDataLoggingStatus);
            // Log Interval and Max Log Size are editable only from VersionJoint 2017 and have no
            // send callback.
            var LogIntervalParam = new SettingsManager_Layouts.NumericParameter("Log Interval", Settings_BLEASR650_ASR650Reader.LogInterval) { Enabled = Settings_BLEASR650_ASR650Reader.FirmwareVersion.VersionJoint >= 2017, ParamDefaultValue = 0 };
            var MaxLogCountParam = new SettingsManager_Layouts.NumericParameter("Max Log Size", Settings_BLEASR650_ASR650Reader.MaxLogCount) { Enabled = Settings_BLEASR650_ASR650Reader.FirmwareVersion.VersionJoint >= 2017, ParamDefaultValue = 0 };
            // Full Stop needs VersionJoint 2020 or later.
            var FullStopParam = new SettingsManager_Layouts.ToggleSwitchParameter("Full Stop", Settings_BLEASR650_ASR650Reader.FullStop, (SettingsParam, SetValue) => DoSendArray(Convert.FromBase64String(SettingsParam.Command(SetValue)))) { Enabled = Settings_BLEASR650_ASR650Reader.FirmwareVersion.VersionJoint >= 2020 };
            // Always created disabled.
            var EnableRemoteEraseParam = new SettingsManager_Layouts.ToggleSwitchParameter("Enable Remote Erase", Settings_BLEASR650_ASR650Reader.EnableRemoteErase, (SettingsParam, SetValue) => DoSendArray(Convert.FromBase64String(SettingsParam.Command(SetValue)))) { Enabled = false };

            ApplicationParam = new SettingsManager_Layouts.ApplicationParameter(Settings_BLEASR650.PSKeys.GroupKey4) { paramKey = Settings_BLEASR650.PSKeys.GroupKey4, paramTitle = "Data Logging Settings", paramCategory = "Device Family / Device Control / ASR650 Settings / Data Logging Settings", paramDescription = "Data Logging Settings" };
            if (F_ResetList) Settings_BLEASR650_ApplicationParams.Add(ApplicationParam);

            // Create Panel
            var ParentPanel2 = CreateSettingsManagerPanel("paramPanel" + ApplicationParam.paramKey, ApplicationParam.paramTitle, 1, out var AdvancedToggle2);
            SetSettingsManagerPanelSize(ParentPanel2);

            ParentPanel2.Controls.Add(LoggingParam);
            ParentPanel2.Controls.Add(LogIntervalParam);
            ParentPanel2.Controls.Add(MaxLogCountParam);
            ParentPanel2.Controls.Add(FullStopParam);
            ParentPanel2.Controls.Add(EnableRemoteEraseParam);

            AdvancedToggle2.AssociatedPanel = ParentPanel2;
            #endregion

            #region MUX Configuration
            // Built only with F_MUXConfiguration, and it gets its own refresh handler.
            if (Settings_BLEASR650_ASR650Reader.Capabilities.F_MUXConfiguration)
            {
                ApplicationParam = new SettingsManager_Layouts.ApplicationParameter(Settings_BLEASR650.PSKeys.GroupKey6) { paramKey = Settings_BLEASR650.PSKeys.GroupKey6, paramTitle = "MUX Configuration", paramCategory = "Device Family / Device Control / ASR650 Settings / MUX Configuration", paramDescription = "MUX Configuration" };
                if (F_ResetList) Settings_BLEASR650_ApplicationParams.Add(ApplicationParam);

                // Create Panel
                var ParentPanel = CreateSettingsManagerPanel("paramPanel" + ApplicationParam.paramKey, ApplicationParam.paramTitle, 1, out var AdvancedToggle);
                SetSettingsManagerPanelSize(ParentPanel);

                var MUXTypeParam = new SettingsManager_Layouts.StatusParameter("MUX Type", Settings_BLEASR650_ASR650Reader.MUXType);
                // An antenna change sends the setting, then frames built by CreateASR650Frame from
                // 0xC0 and 0xC2, pausing 500, 500 and 100 ms, so the panel stays disabled for at
                // least 1.1 s. CheckEnabled is 0xFFFF (16 bits) for tMUX16Type and 0xFF (8 bits)
                // otherwise.
                var ASR650ActiveAntennasParam = new SettingsManager_Layouts.ASR650ActiveAntennasParameter("Multiplexer Antennas", Settings_BLEASR650_ASR650Reader.ActiveAntennas, (SettingsParam, SetValue) =>
                {
                    ParentPanel.Enabled = false;
                    Task.Factory.StartNew(() =>
                    {
                        DoThreadSendArray(Convert.FromBase64String(SettingsParam.Command(SetValue)));
                        Thread.Sleep(500);
                        DoThreadSendArray(SettingsManager_ASR650.CreateASR650Frame(new byte[] { 0xC0 }));
                        Thread.Sleep(500);
                        DoThreadSendArray(SettingsManager_ASR650.CreateASR650Frame(new byte[] { 0xC2 }));
                        Thread.Sleep(100);
                        Invoke(new MethodInvoker(() => ParentPanel.Enabled = true));
                    });
                }) { CheckEnabled = Settings_BLEASR650_ASR650Reader.MUXType.paramValue == SettingsManager_ASR650.tMUX16Type ? (ulong)0xFFFF : (ulong)0xFF };

                ParentPanel.Controls.Add(MUXTypeParam);
                ParentPanel.Controls.Add(ASR650ActiveAntennasParam);

                AdvancedToggle.AssociatedPanel = ParentPanel;

                // Refresh values when the reader reports its parameters
                DeviceManager_BLEASR650_ASR650_UpdateParamsEvent += (F_ShowWarnings) =>
                {
                    MUXTypeParam.UpdateValue(Settings_BLEASR650_ASR650Reader.MUXType);
                    ASR650ActiveAntennasParam.UpdateValue(Settings_BLEASR650_ASR650Reader.ActiveAntennas, F_ShowWarnings);
                    // Repeats the 16-bit or 8-bit choice on each refresh, so a change in the
                    // reported MUX type changes the mask passed to SetChecksEnabled.
                    if (Settings_BLEASR650_ASR650Reader.MUXType.paramValue.Equals(SettingsManager_ASR650.tMUX16Type)) ASR650ActiveAntennasParam.SetChecksEnabled(0xFFFF);
                    else ASR650ActiveAntennasParam.SetChecksEnabled(0xFF);
                };
            }
            #endregion
        }
        #endregion

        #region ASR650: Live Diags
        /// <summary>
        /// Refuses to open while a valid Logging value is BleLoggingAutomatic. Otherwise it
        /// replaces any open Live Diags form, keeping that form's settings, and wires this reader's
        /// status, data and disconnect events to the new form.
        /// </summary>
        private void MenuToolsLiveDiags_ASR650_Click(object sender, EventArgs e)
        {
            // Toggle Automatic Idle
            if (Settings_BLEASR650_ASR650Reader.Logging.ParamValid && Settings_BLEASR650_ASR650Reader.Logging.ParamValue == (int)SettingsManager_ASR650.tLoggingMode.BleLoggingAutomatic)
            {
                MessageBox.Show("Please, set Data Logging option to Disabled or Manual on the Settings Manager tab and then restart the reader before accessing Live Diags.", "Live Diags", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Close previous Live Diags Settings form
            tLiveDiagsSettings ALiveDiagsSettings = AppSettings.LiveDiagsSettings;
            if (AForm_LiveDiags != null)
            {
                // The clone gives the new form its own copy of the settings. F_CanClose is set
                // before Close, as the disconnect handler also does.
                ALiveDiagsSettings = (tLiveDiagsSettings)AForm_LiveDiags.LiveDiagsSettings.Clone();
                AForm_LiveDiags.F_CanClose = true;
                AForm_LiveDiags.Close();
            }

            // Create new Live Diags Settings form and show it
            AForm_LiveDiags = new FLiveDiags(Settings_BLEASR650_ASR650Reader.FirmwareVersion, Settings_BLEASR650_ASR650Reader.SerialNumber) { LiveDiagsSettings = ALiveDiagsSettings };
            // Handlers capture this local instead of AForm_LiveDiags, so they keep pointing at
            // this form after the field is replaced or cleared.
            var ALiveDiagsForm = AForm_LiveDiags;
            ALiveDiagsForm.SetOffline();
            ALiveDiagsForm.Show();
            ALiveDiagsForm.ButtonStart.Focus();

            #region Background Worker to Monitor DiagsIsRuning
            var cts = new CancellationTokenSource();
            // Sends a fixed five-byte request directly, without Command or CreateASR650Frame.
            void SendLiveDiags() => DoSendArray(new byte[] { 0xA5, 0x05, 0xA4, 0x70, 0x0D });
            #endregion

            // The local functions capture this call's variables, so -= removes exactly the
            // delegates added by this call and leaves those of any newer form.
            ALiveDiagsForm.FormClosed += (s, evt) =>
            {
                AForm_LiveDiags = null;
                // The handlers below capture this form, so they are removed with it.
                DeviceManager_BLEASR650_ASR650_LiveDiagsStatusEvent -= DoLiveDiagsStatus;
                DeviceManager_BLEASR650_ASR650_LiveDiagsDataEvent -= DoLiveDiagsData;
                DeviceManager_BLEASR650_ASR650_DisconnectEvent -= DoLiveDiagsDisconnect;
            };

            // OnSendStart may be raised off the UI thread; Invoke runs the send on the form's
            // thread.
            ALiveDiagsForm.OnSendStart += () => ALiveDiagsForm.Invoke(new MethodInvoker(SendLiveDiags));
            // Events may arrive on any thread. InvokeRequired is false both on the UI thread and
            // before a handle exists, so the loop waits in 10 ms steps until the handle is created
            // or the form is disposed. A disposed form drops the status.
            async void DoLiveDiagsStatus(tLiveDiagsStatus ANewStatus)
            {
                // Process Status
                if (!ALiveDiagsForm.InvokeRequired) while (!ALiveDiagsForm.IsHandleCreated && !ALiveDiagsForm.IsDisposed) await Task.Delay(10);
                if (ALiveDiagsForm.IsDisposed) return;
                ALiveDiagsForm.Invoke(new MethodInvoker(delegate { ALiveDiagsForm.DoProcessStatus(ANewStatus); }));
            }
            DeviceManager_BLEASR650_ASR650_LiveDiagsStatusEvent += DoLiveDiagsStatus;
            async void DoLiveDiagsData(tLiveDiagsData ANewDiagsData)
            {
                // Process Diags
                if (!ALiveDiagsForm.InvokeRequired) while (!ALiveDiagsForm.IsHandleCreated && !ALiveDiagsForm.IsDisposed) await Task.Delay(10);
                if (ALiveDiagsForm.IsDisposed) return;
                ALiveDiagsForm.Invoke(new MethodInvoker(delegate { ALiveDiagsForm.DoProcessDiags(ANewDiagsData); }));
            }
            DeviceManager_BLEASR650_ASR650_LiveDiagsDataEvent += DoLiveDiagsData;
            async void DoLiveDiagsDisconnect()
            {
                // Process Diconnect
                if (!ALiveDiagsForm.InvokeRequired) while (!ALiveDiagsForm.IsHandleCreated && !ALiveDiagsForm.IsDisposed) await Task.Delay(10);
                if (ALiveDiagsForm.IsDisposed) return;
                ALiveDiagsForm.Invoke(new MethodInvoker(delegate 
                {
                    // Before closing, this handler also clears
                    // Settings_BLEIS1001_KeepDirectConnectionOpen.
                    Settings_BLEIS1001_KeepDirectConnectionOpen = false;
                    ALiveDiagsForm.F_CanClose = true;
                    ALiveDiagsForm.Close();
                }));
            }
            DeviceManager_BLEASR650_ASR650_DisconnectEvent += DoLiveDiagsDisconnect;
            ALiveDiagsForm.OnCancelLiveDiagsThread += () => cts.Cancel();
            // Stores the settings in AppSettings and persists them, so a later opening with no
            // previous form starts from them.
            ALiveDiagsForm.OnStoreLiveDiagsSettings += (ALiveDiagsSettings) =>
            {
                AppSettings.LiveDiagsSettings = ALiveDiagsSettings;
                AppSettings_Store();
            };
        }
        #endregion

        #region ASR650: Erase Memory
        /// <summary>
        /// Watches Live Diags data for the erase flag to rise and then fall. After sending the
        /// request, the calling thread sleeps 1.1 s. A pool task then polls every 100 ms while the
        /// erase is active, neither F_EraseCanceled nor cts signals a cancel, the erase is not
        /// finished, and EraseTimer is nonzero. Example: if no packet reports an active erase
        /// within 1.1 s, the loop exits at once and "Device not responding" is shown.
        /// </summary>
        private void EraseMemory_ASR650()
        {
            // Activate Live Diags
            var cts = new CancellationTokenSource();
            DeviceManager_BLEASR650_ASR650_LiveDiagsDataEvent += async (ANewDiagsData) =>
            {
                if (ANewDiagsData.F_EraseActive == true) F_EraseActive = true;
                // Example: packets reporting true, true, false set F_EraseActive on the first and
                // F_EraseFinished on the third.
                if ((F_EraseActive == true) && (ANewDiagsData.F_EraseActive == false)) F_EraseFinished = true;
            };
            DoThreadSendArray(new byte[] { 0xA5, 0x05, 0xA4, 0x70, 0x0D });
            // Gives the reader time to report an active erase before the loop first checks
            // F_EraseActive.
            Thread.Sleep(1100);

            // Loop waiting until erase is complete
            Task.Run(async () =>
            {
                // The empty catch lets the finally block close the progress form and report a
                // result even if the loop throws.
                try
                {
                    while ((F_EraseActive == true) && (F_EraseCanceled == false) && (cts.IsCancellationRequested == false) && (F_EraseFinished == false) && (EraseTimer != 0)) await Task.Delay(100);
                }
                catch
                {
                }
                finally
                {
                    // Close Process Form
                    Invoke(new MethodInvoker(delegate { AProcessForm?.Close(); }));
                    Invoke(new MethodInvoker(delegate { DoStopEraseDownload(); }));
                    Invoke(new MethodInvoker(delegate
                    {
                        // Cancellation is checked first, so a cancelled erase is reported as
                        // cancelled even when the finish flag is also set.
                        if ((F_EraseCanceled == true) || (cts.IsCancellationRequested == true)) MessageBox.Show("Memory erase cancelled.", "Erase Memory", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        else if (F_EraseFinished == true) MessageBox.Show("Memory erased.", "Erase Memory", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        else MessageBox.Show("Device not responding.\r\nPlease restart your device and repeat the process.", "Erase Memory", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }));
                }
            });
        }
        #endregion
        #endregion
    }
}
