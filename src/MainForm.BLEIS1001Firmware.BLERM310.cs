/*
 * Runs the interactive firmware update for the logger and for the IS1001 reader, looks for newer
 * reader firmware among the auto-update files, and builds and drives the device-control panels for
 * the BLE RM310 combination. Each update method collects the device's present version and offers
 * local .s19 files in an update dialog. It loops until the user picks a file that loads and passes
 * the compatibility prompts, then hands the parsed file to a programming dialog that sends and
 * receives bytes through this form's link. After programming, the cached settings are replaced
 * with fresh instances and read again from the device. On the RM310 side, accordion check boxes
 * open or close a direct channel to the reader, and connection, disconnection, tab changes and
 * received text reset settings and check boxes through shared fields and events.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DeviceMan
{
    public partial class MainForm : Form
    {
        #region Firmware Programming

        // Programming Functions

        private void DeviceManager_BLEIS1001_StartReaderUpdate(TS19 SuggestedLocalFirmwareUpdate)
        {
            try
            {
                // Holds at most one entry for the firmware now on the logger. It stays empty when
                // the logger's information is missing or its application code is not 6230, and the
                // update dialog then opens with no present version.
                List<tPresentFirmwareListItem> PresentFirmwareList = new List<tPresentFirmwareListItem>();

                // Information counts as usable only when settings exist, AppCode is non-zero and a
                // version has been read. Otherwise the user is warned and must agree explicitly,
                // since the default button is No, before going on.
                if (Settings_BLELogger != null && Settings_BLELogger.LoggerInformation.AppCode != 0 && Settings_BLELogger.LoggerInformation.FirmwareVersionAvailable)
                {
                    // 6230 is the only application code for which the present firmware is listed.
                    // Any other non-zero code is reported as a device type that differs from the
                    // selected one.
                    if (Settings_BLELogger.LoggerInformation.AppCode == 6230)
                    {
                        PresentFirmwareList.Add(new tPresentFirmwareListItem()
                        {
                            Firmware = TS19.TApplication.DecodeVersionStr(
                                Settings_BLELogger.LoggerInformation.AppCode,
                                Settings_BLELogger.LoggerInformation.AppSubCode,
                                Settings_BLELogger.LoggerInformation.FirmwareVersionMajor,
                                Settings_BLELogger.LoggerInformation.FirmwareVersionMinor,
                                Settings_BLELogger.LoggerInformation.FirmwareVersionBuild),
                            UpToDate = Settings_BLELogger.LoggerInformation.FirmwareUpToDate
                        });
                    }
                    else
                    {
                        // Returning here abandons the update before any file list or dialog is
                        // built.
                        if (MessageBox.Show("Connected device type is different from the selected one in Device Manager.\r\nDo you want to continue and try to update logger firmware?",
                            "Firmware Update",
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Asterisk,
                            MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
                    }
                }
                else
                {
                    if (MessageBox.Show("Device Manager was unable to read information from currently connected BLE Data Logger.\r\nDo you want to continue and try to update logger firmware?",
                        "Firmware Update",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Asterisk,
                        MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
                }

                // The dialog's list holds paths only. The parsed TS19 objects are dropped here,
                // and a file is parsed again when it is chosen.
                List<string> LocalFirmwareFileList = DeviceManager_BLEIS1001_GetCompatibleUpdates()
                    .Select(x => x.Application.ApplicationPath).ToList();

                // Preselection order is the update suggested by the caller, else the first
                // compatible file, else nothing.
                string LocalSelectedPath = "";

                if (SuggestedLocalFirmwareUpdate != null)
                {
                    LocalSelectedPath = SuggestedLocalFirmwareUpdate.Application.ApplicationPath;
                }
                else if (LocalFirmwareFileList.Count > 0)
                {
                    LocalSelectedPath = LocalFirmwareFileList[0];
                }

                string FileFilter = ".s19 files (*.s19)|*.s19";

                FFirmwareUpdate FFirmwareUpdateD = new FFirmwareUpdate(PresentFirmwareList, LocalFirmwareFileList,
                    LocalSelectedPath, FileFilter);
                // The update dialog calls this to describe a file. A load whose result has length
                // zero counts as success and yields the file's version string; any other result
                // gives null.
                FFirmwareUpdateD.FormatUpdateDescription += (string AFileName) =>
                {
                    TS19 UpdateFile = new TS19();
                    if (UpdateFile.LoadFromFile(AFileName).Length == 0) return UpdateFile.Application.VersionStr;
                    return null;
                };
                // Returns the raw load result, so an empty result means the file is valid and
                // anything else is passed back to the dialog as the failure.
                FFirmwareUpdateD.ValidateFirmwareFile += (string AFileName) =>
                {
                    TS19 UpdateFile = new TS19();
                    return UpdateFile.LoadFromFile(AFileName);
                };

                // The same dialog instance is shown again after every continue, so the user can
                // pick another file. Cancel or any result other than OK ends the loop and the
                // method without programming.
                while (FFirmwareUpdateD.ShowDialog() == DialogResult.OK)
                {
                    #region Update
                    // The selected file is parsed again here rather than reusing the dialog's
                    // validation, and only a zero-length load result lets programming go ahead.
                    TS19 UpdateFile = new TS19();
                    if (
                        FFirmwareUpdateD.SelectedFilePath != null &&
                        FFirmwareUpdateD.SelectedFilePath.Length > 0 &&
                        UpdateFile.LoadFromFile(FFirmwareUpdateD.SelectedFilePath).Length == 0)
                    {
                        #region Check File Compatibility

                        // The compatibility prompts run only when the logger's information is
                        // usable. Without it, any loadable file goes straight to the final
                        // confirmation.
                        if (Settings_BLELogger != null && Settings_BLELogger.LoggerInformation.AppCode != 0 & Settings_BLELogger.LoggerInformation.FirmwareVersionAvailable)
                        {
                            // Each prompt defaults to No. Declining continues the loop and reopens
                            // the file dialog instead of ending the update.
                            if (UpdateFile.Application.AppCode != Settings_BLELogger.LoggerInformation.AppCode)
                            {
                                if (MessageBox.Show("Selected firmware is not compatible with the connected logger type.\r\nAre you sure you want to program this firmware?",
                                    "Firmware Update",
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Asterisk,
                                    MessageBoxDefaultButton.Button2) != DialogResult.Yes) continue;
                            }
                            // The downgrade check sits in the else branch, so it is reached only
                            // when the major versions match. A file with a different major version
                            // gets the compatibility prompt but never the downgrade prompt.
                            if (UpdateFile.Application.AppMajVersion != Settings_BLELogger.LoggerInformation.FirmwareVersionMajor)
                            {
                                if (MessageBox.Show("Selected firmware is not compatible with the connected logger type.\r\nAre you sure you want to program this firmware?",
                                    "Firmware Update",
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Asterisk,
                                    MessageBoxDefaultButton.Button2) != DialogResult.Yes) continue;
                            }
                            else if (UpdateFile.Application.JoinedVersion < Settings_BLELogger.LoggerInformation.JoinedVersion)
                            {
                                if (MessageBox.Show("Selected firmware version is older than present version.\r\nAre you sure you want to program an older version?",
                                    "Firmware Update",
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Asterisk,
                                    MessageBoxDefaultButton.Button2) != DialogResult.Yes) continue;
                            }
                        }

                        #endregion

                        #region Ask For Confirmation

                        // Unlike the prompts above, this one defaults to Yes. Declining it ends
                        // the update entirely rather than returning to the file dialog.
                        if (MessageBox.Show("Updating firmware may erase Tags and Status Reports memory.\r\nDo you want to continue now?",
                            "Firmware Update",
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Asterisk,
                            MessageBoxDefaultButton.Button1) != DialogResult.Yes) break;

                        #endregion

                        #region Do Programming

                        // The programming dialog gets the parsed file and the current port
                        // settings. It asks this form whether the link is up and sends its bytes
                        // through _doSendArray.
                        FormAppProg AppProgD = new FormAppProg();
                        AppProgD.S19 = UpdateFile;
                        AppProgD.CommPortSettings.ComPort = CurrentCommunicationPortStr;
                        AppProgD.CommPortSettings.ComSpeed = CurrentCommunicationSpeedStr;
                        AppProgD.IsConnectedEvent += () => { return IsConnected; };
                        AppProgD.DataSendEvent += (byte[] AData, int ALen) => _doSendArray(AData, ALen);
                        // Received programming data is routed to the dialog only while it is open.
                        // Unsubscribing as soon as ShowDialog returns keeps later data from
                        // reaching the closed dialog.
                        ApplicationProgrammingDataReceivedEvent += AppProgD.DataReceivedEvent;
                        DialogResult DR = AppProgD.ShowDialog(this);
                        ApplicationProgrammingDataReceivedEvent -= AppProgD.DataReceivedEvent;

                        // A reconnect request stops communication through DoStop and ends the
                        // update without waiting for a restart or reading settings again.
                        if (AppProgD.F_ReconnectReq)
                        {
                            DoStop();
                            break;
                        }

                        if (DR != DialogResult.OK) break;

                        // After a successful programming run, the wait lasts until two seconds
                        // past the dialog's programming end time. This gives the logger time to
                        // restart before it is queried.
                        if (IsConnected)
                        {
                            DateTime ProgEndTime = AppProgD.ProgrammingEndTime;
                            DoWaitWithProcessForm("Firmware Update", "Waiting for BLE Data Logger to finish restarting ...", ProgEndTime.AddSeconds(2.0));

                            // The settings are replaced with a fresh BLEIS1001 instance and the
                            // update event is raised with false, so stale values are cleared from
                            // the view before new ones are read asynchronously.
                            Settings_BLELogger = new SettingsManager_BLE.tSettings(tReader.ReaderType.BLEIS1001);
                            DeviceManager_BLEIS1001_BLE_UpdateParamsEvent?.Invoke(false);
                            DeviceManager_BLEIS1001_BLELogger_GetSettingsAsync();
                        }
                        else
                        {
                            // The link dropped during programming, so the disconnection handling
                            // runs instead of a settings read.
                            DeviceManager_BLEIS1001_DoUponDisconnection();
                        }

                        // Any programming attempt, successful or not, leaves the loop. Only
                        // declined compatibility prompts and invalid files return to the file
                        // dialog.
                        break;

                        #endregion
                    }
                    else
                    {
                        // An empty or unloadable selection shows the invalid-firmware message, and
                        // the loop then shows the file dialog again.
                        MessageBox.Show(
                            DeviceManager_InvalidFirmwareMessage,
                            "Firmware Update",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Hand);
                    }
                    #endregion
                }
            }
            catch (Exception Ex)
            {
                // Any exception in the flow, including those thrown by the dialogs or by file
                // loading, is reported here and ends the update.
                MessageBox.Show(
                    "Error updating firmware:\r\n" + Ex.Message,
                    "Firmware Update",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Builds the list of auto-update files that can be offered for the connected IS1001
        /// reader. A file is kept only if it loads with an empty result, the reader's AppCode is
        /// non-zero and equal to the file's, a version has been read, and the major versions match.
        /// With no reader settings or no auto-update set the list is empty, and an exception also
        /// yields an empty list.
        /// </summary>
        private List<TS19> DeviceManager_BLEIS1001_IS1001Reader_GetCompatibleUpdates()
        {
            try
            {
                List<TS19> RetRes = new List<TS19>();

                if (Settings_BLEIS1001_IS1001 != null)
                {
                    if (DeviceManager_FirmwareAutoUpdates != null)
                    {
                        foreach (var FirmwareUpdateFile in DeviceManager_FirmwareAutoUpdates.Reader_IS1001)
                        {
                            TS19 U = new TS19();
                            // The load call comes first in the condition, so every listed file is
                            // parsed even when the code or version tests later reject it.
                            if (U.LoadFromFile(FirmwareUpdateFile.LocalFilePath).Length == 0 &&
                                Settings_BLEIS1001_IS1001.ReaderInformation.AppCode != 0 &&
                                U.Application.AppCode == Settings_BLEIS1001_IS1001.ReaderInformation.AppCode &&
                                Settings_BLEIS1001_IS1001.ReaderInformation.FirmwareVersionAvailable &&
                                U.Application.AppMajVersion == Settings_BLEIS1001_IS1001.ReaderInformation.FirmwareVersionMajor) RetRes.Add(U);
                        }
                    }
                }

                return RetRes;
            }
            catch { }
            return new List<TS19>();
        }
        /// <summary>
        /// Looks for newer firmware for the IS1001 reader among the compatible auto-update files
        /// and offers to install it. It returns true only when the user accepts and the update flow
        /// has been started; every other path, including an exception, returns false.
        /// FirmwareUpToDate is set to false when a newer file exists and to true when compatible
        /// files exist but none is newer. With no compatible files it is left unchanged.
        /// </summary>
        private bool DeviceManager_BLEIS1001_IS1001Reader_CheckNewerFirmware()
        {
            try
            {
                if (Settings_BLEIS1001_IS1001 != null &&
                    Settings_BLEIS1001_IS1001.ReaderInformation.AppCode != 0 &&
                    Settings_BLEIS1001_IS1001.ReaderInformation.FirmwareVersionAvailable)
                {
                    // AppCode is already known to be non-zero here, so an empty list means no
                    // auto-update file matched the reader's code and major version.
                    List<TS19> FirmwareUpdates = DeviceManager_BLEIS1001_IS1001Reader_GetCompatibleUpdates();

                    if (FirmwareUpdates.Count > 0)
                    {
                        // Only files with a strictly greater JoinedVersion count as newer, so a
                        // file equal to the present version leaves the reader marked up to date.
                        List<TS19> NewerFirmwareList = FirmwareUpdates
                            .Where(x => x.Application.AppCode == Settings_BLEIS1001_IS1001.ReaderInformation.AppCode)
                            .Where(x => x.Application.JoinedVersion > Settings_BLEIS1001_IS1001.ReaderInformation.JoinedVersion)
                            .ToList();

                        if (NewerFirmwareList.Count > 0)
                        {
                            Settings_BLEIS1001_IS1001.ReaderInformation.FirmwareUpToDate = false;

                            // When several files share the highest version, the first one in list
                            // order is offered. For example, a present version of 10 with
                            // candidates 9, 12 and 12 leaves 12 and 12, and the first 12 is
                            // chosen.
                            ulong NewerFirmwareVersion = NewerFirmwareList.Max(x => x.Application.JoinedVersion);
                            TS19 NewerFirmwareFirst = NewerFirmwareList.FirstOrDefault(x => x.Application.JoinedVersion == NewerFirmwareVersion);

                            if (MessageBox.Show(
                                "Newer IS1001 reader firmware version is available:\r\n   " + NewerFirmwareFirst.Application.VersionStr + "\r\n\r\nDo you want to update firmware now?",
                                "Firmware Update",
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Asterisk,
                                MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                            {
                                // The chosen file is passed as the suggestion, so it is
                                // preselected in the update dialog.
                                DeviceManager_BLEIS1001_IS1001Reader_StartReaderUpdate(NewerFirmwareFirst);
                                return true;
                            }
                        }
                        else
                        {
                            Settings_BLEIS1001_IS1001.ReaderInformation.FirmwareUpToDate = true;
                        }
                    }
                }
            }
            catch { }
            return false;
        }
        /// <summary>
        /// Runs the same interactive update flow as the logger update, but against the IS1001
        /// reader's settings. The present version is listed only for application code 6192,
        /// compatible files come from the reader's auto-update set, and after programming the
        /// reader settings are replaced and read again. Here the downgrade check is not tied to the
        /// major-version check, so a file with a different major version and a lower joined version
        /// can raise both prompts in turn.
        /// </summary>
        private void DeviceManager_BLEIS1001_IS1001Reader_StartReaderUpdate(TS19 SuggestedLocalFirmwareUpdate)
        {
            try
            {
                List<tPresentFirmwareListItem> PresentFirmwareList = new List<tPresentFirmwareListItem>();

                if (Settings_BLEIS1001_IS1001 != null && Settings_BLEIS1001_IS1001.ReaderInformation.AppCode != 0 && Settings_BLEIS1001_IS1001.ReaderInformation.FirmwareVersionAvailable)
                {
                    if (Settings_BLEIS1001_IS1001.ReaderInformation.AppCode == 6192)
                    {
                        PresentFirmwareList.Add(new tPresentFirmwareListItem()
                            {
                                Firmware = TS19.TApplication.DecodeVersionStr(
                                    Settings_BLEIS1001_IS1001.ReaderInformation.AppCode,
                                    Settings_BLEIS1001_IS1001.ReaderInformation.AppSubCode,
                                    Settings_BLEIS1001_IS1001.ReaderInformation.FirmwareVersionMajor,
                                    Settings_BLEIS1001_IS1001.ReaderInformation.FirmwareVersionMinor,
                                    Settings_BLEIS1001_IS1001.ReaderInformation.FirmwareVersionBuild),
                                UpToDate = Settings_BLEIS1001_IS1001.ReaderInformation.FirmwareUpToDate
                            });
                    }
                    else
                    {
                        if (MessageBox.Show("Connected device type is different from the selected one in Device Manager.\r\nDo you want to continue and try to update reader firmware?",
                            "Firmware Update",
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Asterisk,
                            MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
                    }
                }
                else
                {
                    // Declining, which is the default, returns before any dialog is built.
                    if (MessageBox.Show("Device Managed was unable to read information from currently connected IS1001 reader.\r\nDo you want to continue and try to update reader firmware?",
                        "Firmware Update",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Asterisk,
                        MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
                }

                // As in the logger flow, only the paths of compatible files are offered, and the
                // first one is preselected when no suggestion is given.
                List<string> LocalFirmwareFileList = DeviceManager_BLEIS1001_IS1001Reader_GetCompatibleUpdates()
                    .Select(x => x.Application.ApplicationPath).ToList();

                string LocalSelectedPath = "";

                if (SuggestedLocalFirmwareUpdate != null)
                {
                    LocalSelectedPath = SuggestedLocalFirmwareUpdate.Application.ApplicationPath;
                }
                else if (LocalFirmwareFileList.Count > 0)
                {
                    LocalSelectedPath = LocalFirmwareFileList[0];
                }

                string FileFilter = ".s19 files (*.s19)|*.s19";

                FFirmwareUpdate FFirmwareUpdateD = new FFirmwareUpdate(PresentFirmwareList, LocalFirmwareFileList,
                    LocalSelectedPath, FileFilter);
                FFirmwareUpdateD.FormatUpdateDescription += (string AFileName) =>
                {
                    TS19 UpdateFile = new TS19();
                    if (UpdateFile.LoadFromFile(AFileName).Length == 0) return UpdateFile.Application.VersionStr;
                    return null;
                };
                FFirmwareUpdateD.ValidateFirmwareFile += (string AFileName) =>
                {
                    TS19 UpdateFile = new TS19();
                    return UpdateFile.LoadFromFile(AFileName);
                };

                // Each continue below reopens this dialog. Only a programming attempt, a declined
                // final confirmation or cancelling the dialog leaves the loop.
                while (FFirmwareUpdateD.ShowDialog() == DialogResult.OK)
                {
                    #region Update
                    TS19 UpdateFile = new TS19();
                    if (
                        FFirmwareUpdateD.SelectedFilePath != null &&
                        FFirmwareUpdateD.SelectedFilePath.Length > 0 &&
                        UpdateFile.LoadFromFile(FFirmwareUpdateD.SelectedFilePath).Length == 0)
                    {
                        #region Check File Compatibility

                        // The prompts are skipped when the reader's information is missing, so any
                        // loadable file goes straight to confirmation.
                        if (Settings_BLEIS1001_IS1001 != null && Settings_BLEIS1001_IS1001.ReaderInformation.AppCode != 0 & Settings_BLEIS1001_IS1001.ReaderInformation.FirmwareVersionAvailable)
                        {
                            if (UpdateFile.Application.AppCode != Settings_BLEIS1001_IS1001.ReaderInformation.AppCode)
                            {
                                if (MessageBox.Show("Selected firmware is not compatible with the connected reader type.\r\nAre you sure you want to program this firmware?",
                                    "Firmware Update",
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Asterisk,
                                    MessageBoxDefaultButton.Button2) != DialogResult.Yes) continue;
                            }
                            if (UpdateFile.Application.AppMajVersion != Settings_BLEIS1001_IS1001.ReaderInformation.FirmwareVersionMajor)
                            {
                                if (MessageBox.Show("Selected firmware is not compatible with the connected reader type.\r\nAre you sure you want to program this firmware?",
                                    "Firmware Update",
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Asterisk,
                                    MessageBoxDefaultButton.Button2) != DialogResult.Yes) continue;
                            }
                            // This check runs even after the major-version prompt was accepted, so
                            // the same file may also be questioned as a downgrade.
                            if (UpdateFile.Application.JoinedVersion < Settings_BLEIS1001_IS1001.ReaderInformation.JoinedVersion)
                            {
                                if (MessageBox.Show("Selected firmware version is older than present version.\r\nAre you sure you want to program an older version?",
                                    "Firmware Update",
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Asterisk,
                                    MessageBoxDefaultButton.Button2) != DialogResult.Yes) continue;
                            }
                        }

                        #endregion

                        #region Ask For Confirmation

                        if (MessageBox.Show("Updating firmware may erase Tags and Status Reports memory.\r\nDo you want to continue now?",
                            "Firmware Update",
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Asterisk,
                            MessageBoxDefaultButton.Button1) != DialogResult.Yes) break;

                        #endregion

                        #region Do Programming

                        FormAppProg AppProgD = new FormAppProg();
                        AppProgD.S19 = UpdateFile;
                        AppProgD.CommPortSettings.ComPort = CurrentCommunicationPortStr;
                        AppProgD.CommPortSettings.ComSpeed = CurrentCommunicationSpeedStr;
                        AppProgD.IsConnectedEvent += () => { return IsConnected; };
                        AppProgD.DataSendEvent += (byte[] AData, int ALen) => _doSendArray(AData, ALen);
                        // Programming responses go to the dialog only while it is shown, and the
                        // handler is removed as soon as the dialog closes.
                        ApplicationProgrammingDataReceivedEvent += AppProgD.DataReceivedEvent;
                        DialogResult DR = AppProgD.ShowDialog(this);
                        ApplicationProgrammingDataReceivedEvent -= AppProgD.DataReceivedEvent;

                        if (AppProgD.F_ReconnectReq)
                        {
                            DoStop();
                            break;
                        }

                        if (DR != DialogResult.OK) break;

                        if (IsConnected)
                        {
                            DateTime ProgEndTime = AppProgD.ProgrammingEndTime;
                            // Waits until two seconds after programming ended so the reader has
                            // restarted before its settings are requested.
                            DoWaitWithProcessForm("Firmware Update", "Waiting for IS1001 reader to finish restarting ...", ProgEndTime.AddSeconds(2.0));

                            // A fresh settings object and the update event with false clear the
                            // displayed reader values before the asynchronous read fills them
                            // again.
                            Settings_BLEIS1001_IS1001 = new SettingsManager_IS1001.tSettings();
                            DeviceManager_BLEIS1001_IS1001_UpdateParamsEvent?.Invoke(false);
                            DeviceManager_BLEIS1001_IS1001Reader_GetSettingsAsync();
                        }
                        else
                        {
                            // With the link lost, the shared disconnection handling resets the
                            // state instead.
                            DeviceManager_BLEIS1001_DoUponDisconnection();
                        }

                        break;

                        #endregion
                    }
                    else
                    {
                        MessageBox.Show(
                            DeviceManager_InvalidFirmwareMessage,
                            "Firmware Update",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Hand);
                    }
                    #endregion
                }
            }
            catch (Exception Ex)
            {
                MessageBox.Show(
                    "Error updating firmware:\r\n" + Ex.Message,
                    "Firmware Update",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
            }
        }
        #endregion

        /// <summary>
        /// Builds the device-control view for the BLE RM310 combination inside the given panel: an
        /// accordion with one check box per panel on the RM310 tab pages, then a title bar with a
        /// refresh button. Each check box follows the connection state through
        /// DeviceManager_BLERM310_ConnectionEvent, and the logger's box also shows whether the
        /// device date and time are correct. The two parts are built in separate try blocks, so a
        /// failure in the first still lets the title bar be built, keeping whatever sections were
        /// already added.
        /// </summary>
        private void DeviceManager_BLERM310_InitializeGUI(Panel APanel)
        {
            // Create Controls

            try
            {
                APanel.Controls.Add(DeviceControlAccordion_BLERM310);

                foreach (TabPage TempTabPage in tabControlDeviceControlBLERM310.TabPages)
                {
                    foreach (System.Windows.Forms.Control TempControl1 in TempTabPage.Controls)
                    {
                        // Only direct Panel children of each tab page become accordion sections;
                        // other controls on the page are ignored.
                        if (TempControl1 is Panel)
                        {
                            Panel TempPanel = TempControl1 as Panel;
                            // Layout is suspended while the generated controls are added and the
                            // section is created, then resumed once, so the panel is not laid out
                            // again for each added control.
                            TempPanel.SuspendLayout();

                            if (TempPanel.Name.Equals(panelDeviceControlBLERM310BLELogger.Name))
                            {
                                // The generated controls are added in the reverse of the order
                                // they were returned, so the last generated control comes first in
                                // the panel's Controls collection.
                                TempPanel.Controls.AddRange(DeviceManager_BLERM310_BLELogger_InitializeSettings().Reverse().ToArray());
                            }
                            else if(TempPanel.Name.Equals(panelDeviceControlBLERM310RM310Reader.Name))
                            {
                                TempPanel.Controls.AddRange(DeviceManager_BLERM310_RM310Reader_InitializeSettings().Reverse().ToArray());
                            }

                            // Panels other than the logger and reader panels still get an
                            // accordion section, just without any generated settings controls.
                            CheckBox TempCheckBox = DeviceManager_AddDeviceAccordionPanel(DeviceControlAccordion_BLERM310, TempPanel, TempTabPage.Text);
                            DeviceControlAccordionControls_BLERM310.Add(TempCheckBox);
                            // The check-box handler compares this stored panel name to tell the
                            // logger section from the reader section.
                            TempCheckBox.Tag = TempPanel.Name;
                            TempCheckBox.CheckedChanged += DeviceManager_AccordionCheckBoxCheckedChanged;

                            TempPanel.ResumeLayout();

                            // Each section subscribes its own check box. Every connection change
                            // collapses it, allows expanding only while connected, and greys its
                            // text while disconnected.
                            DeviceManager_BLERM310_ConnectionEvent += (bool IsConnected) =>
                            {
                                TempCheckBox.Checked = false;
                                TempCheckBox.AutoCheck = IsConnected;
                                TempCheckBox.ForeColor = IsConnected ? Color.White : Color.FromArgb(0xFF, 0xA6, 0xA6, 0xA6);
                            };
                            if (TempPanel.Name.Equals(panelDeviceControlBLERM310BLELogger.Name))
                            {
                                // In the logger section the text turns red when the device is
                                // connected with an incorrect date and time, white when they are
                                // correct, and grey when disconnected.
                                DeviceManager_BLERM310_BLE_DateTimeCorrectEvent += (bool IsCorrect) =>
                                {
                                    TempCheckBox.ForeColor = this.IsConnected ? (IsCorrect ? Color.White : Color.Red) : Color.FromArgb(0xFF, 0xA6, 0xA6, 0xA6);
                                };
                                // Raising the event with true right away sets the initial colour.
                                // It reaches every subscriber of the event, not just this box.
                                DeviceManager_BLERM310_BLE_DateTimeCorrectEvent?.Invoke(true);
                            }
                        }
                    }
                }
            }
            catch { }

            try
            {
                Panel TopPanel = new Panel();
                TopPanel.Dock = DockStyle.Top;
                // The bar is 32 pixels high to match the 32 by 32 refresh button docked on its
                // right.
                TopPanel.Padding = new Padding(5, 2, 5, 0);
                TopPanel.Size = new System.Drawing.Size(100, 32);
                TopPanel.TabIndex = 0;

                APanel.Controls.Add(TopPanel);

                Panel TitlePanel = new Panel();
                TitlePanel.Dock = DockStyle.Fill;
                TitlePanel.BackColor = VelnoriaColorTable.Pantone533C();
                TitlePanel.Padding = new Padding(10, 0, 18, 0);
                TitlePanel.TabIndex = 0;
                TopPanel.Controls.Add(TitlePanel);

                VelnoriaLabel_DeviceType TitleLabel = new VelnoriaLabel_DeviceType();
                // The title comes from the reader-type name table, indexed by the numeric value of
                // the BLERM310 enum member.
                TitleLabel.Text = tReader.ReaderTypeStr[(int)tReader.ReaderType.BLERM310];
                TitleLabel.BackColor = Color.Transparent;
                TitleLabel.Dock = DockStyle.Fill;
                TitleLabel.TabIndex = 0;
                TitlePanel.Controls.Add(TitleLabel);

                Button RefreshButton = new Button();
                RefreshButton.BackColor = Color.Transparent;
                RefreshButton.ForeColor = Color.Transparent;
                RefreshButton.FlatAppearance.MouseDownBackColor = VelnoriaColorTable.Pantone533C();
                RefreshButton.FlatAppearance.MouseOverBackColor = VelnoriaColorTable.Pantone533C();
                RefreshButton.Dock = DockStyle.Right;
                RefreshButton.FlatAppearance.BorderSize = 0;
                RefreshButton.FlatStyle = FlatStyle.Flat;
                RefreshButton.Image = Properties.Resources.Refresh;
                RefreshButton.Location = new System.Drawing.Point(276, 0);
                RefreshButton.Size = new System.Drawing.Size(32, 32);
                RefreshButton.TabIndex = 1;
                RefreshButton.UseVisualStyleBackColor = true;
                // The refresh button reads settings again from whichever channel is active; see
                // DeviceManager_BLERM310_RefreshSettings.
                RefreshButton.Click += (object sender, EventArgs e) =>
                {
                    DeviceManager_BLERM310_RefreshSettings();
                };
                TitlePanel.Controls.Add(RefreshButton);

                // While disconnected, the title is disabled and the refresh button is hidden, so a
                // refresh cannot be clicked without a connection.
                DeviceManager_BLERM310_ConnectionEvent += (bool IsConnected) =>
                {
                    TitleLabel.Enabled = IsConnected;
                    RefreshButton.Visible = IsConnected;
                };
            }
            catch { }
        }
        /// <summary>
        /// Switches the communication channel to match the section that was expanded or collapsed.
        /// Expanding the logger section closes the direct reader channel if it is open, and
        /// expanding the reader section opens it. Collapsing the reader section closes the channel
        /// again, while collapsing the logger section changes nothing. After switching, settings
        /// for the expanded device are requested only when they are not all valid and have not
        /// already been checked, so expanding a section again does not repeat a read already done.
        /// </summary>
        private void DeviceManager_BLERM310_AccordionCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (sender is CheckBox)
                {
                    CheckBox TempCheckBox = sender as CheckBox;
                    if (TempCheckBox != null && TempCheckBox.Tag is string)
                    {
                        string Tag = TempCheckBox.Tag as string;

                        if (Tag != null)
                        {
                            if (Tag.Equals(panelDeviceControlBLERM310BLELogger.Name))
                            {
                                // BLE

                                if (TempCheckBox.Checked)
                                {
                                    if (Settings_BLERM310_DirectConnectionOpened)
                                    {
                                        // Closing first means the logger settings request below is
                                        // sent with the direct reader channel shut.
                                        DeviceManager_BLERM310_BLELogger_CloseDirectConnection(true);
                                    }

                                    if (!Settings_BLELogger.AllValid && !Settings_BLELogger.SettingsChecked)
                                        DeviceManager_BLERM310_BLELogger_GetSettingsAsync();
                                }
                            }
                            else if (Tag.Equals(panelDeviceControlBLERM310RM310Reader.Name))
                            {
                                // RM310

                                if (TempCheckBox.Checked)
                                {
                                    if (!Settings_BLERM310_DirectConnectionOpened)
                                    {
                                        // The channel is opened before the reader settings
                                        // request, which matches
                                        // DeviceManager_BLERM310_RefreshSettings reading reader
                                        // settings only while the channel is open.
                                        DeviceManager_BLERM310_BLELogger_OpenDirectConnection(true);
                                    }

                                    if (!Settings_BLERM310_RM310Reader.AllValid && !Settings_BLERM310_RM310Reader.SettingsChecked)
                                        DeviceManager_BLERM310_RM310Reader_GetSettingsAsync();
                                }
                                else
                                {
                                    if (Settings_BLERM310_DirectConnectionOpened)
                                    {
                                        DeviceManager_BLERM310_BLELogger_CloseDirectConnection(true);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch { }
        }

        // System Timer Events

        private void DeviceManager_BLERM310_SystemTimerTick()
        {

        }

        // Communication Events

        private void DeviceManager_BLERM310_DoUponConnection()
        {
            // Closes any direct channel, with false, before announcing the connection, so the
            // connection event collapses and enables the sections while the channel is shut. Both
            // settings objects are then replaced with fresh ones, the views are told to update
            // with false, and only the logger settings are requested. Reader settings are read
            // later from the accordion handler or by a refresh.
            DeviceManager_BLERM310_BLELogger_CloseDirectConnection(false);
            
            DeviceManager_BLERM310_ConnectionEvent?.Invoke(true);

            Settings_BLELogger = new SettingsManager_BLE.tSettings(tReader.ReaderType.BLERM310);
            DeviceManager_BLERM310_BLE_UpdateParamsEvent?.Invoke(false);
            Settings_BLERM310_RM310Reader = new SettingsManager_RM310.tSettings();
            DeviceManager_BLERM310_RM310_UpdateParamsEvent?.Invoke(false);

            DeviceManager_BLERM310_BLELogger_GetSettingsAsync();
        }
        /// <summary>
        /// Matches the connection handling but requests no settings. The direct channel is closed
        /// with true, the sections are collapsed and disabled, and both settings objects are reset
        /// so the views show no stale values.
        /// </summary>
        private void DeviceManager_BLERM310_DoUponDisconnection()
        {
            DeviceManager_BLERM310_BLELogger_CloseDirectConnection(true);
            
            DeviceManager_BLERM310_ConnectionEvent?.Invoke(false);

            Settings_BLELogger = new SettingsManager_BLE.tSettings(tReader.ReaderType.BLERM310);
            DeviceManager_BLERM310_BLE_UpdateParamsEvent?.Invoke(false);
            Settings_BLERM310_RM310Reader = new SettingsManager_RM310.tSettings();
            DeviceManager_BLERM310_RM310_UpdateParamsEvent?.Invoke(false);
        }
        /// <summary>
        /// Setting Checked to false raises CheckedChanged for each box that was expanded, so its
        /// handler runs as if the user had collapsed it.
        /// </summary>
        private void DeviceManager_BLERM310_DoUponEnteringDMTab()
        {
            foreach (CheckBox TempCheckBox in DeviceControlAccordionControls_BLERM310)
            {
                if (TempCheckBox != null)
                {
                    TempCheckBox.Checked = false;
                }
            }
        }
        /// <summary>
        /// The direct channel is closed before the boxes are collapsed, so shutting it on leaving
        /// the tab does not rely on the check-box handlers.
        /// </summary>
        private void DeviceManager_BLERM310_DoUponLeavingDMTab()
        {
            DeviceManager_BLERM310_BLELogger_CloseDirectConnection(false);

            foreach (CheckBox TempCheckBox in DeviceControlAccordionControls_BLERM310)
            {
                if (TempCheckBox != null)
                {
                    TempCheckBox.Checked = false;
                }
            }
        }

        /// <summary>
        /// Detects from the received text that the reader closed the direct channel, then returns
        /// the form to the low-level protocol. All received text, including that notice, is still
        /// passed on to DeviceManager_BLERM310_DataReceivedEvent.
        /// </summary>
        private void DeviceManager_BLERM310_ProcessReceived(string AString)
        {
            // The notice is acted on only while this side holds the channel open; otherwise the
            // same text is just passed on.
            if (
                Settings_BLERM310_DirectConnectionOpened &&
                AString.Contains("Direct Communication Channel To Reader Closed"))
            {
                foreach (CheckBox TempCheckBox in DeviceControlAccordionControls_BLERM310)
                {
                    if (TempCheckBox != null)
                    {
                        TempCheckBox.Checked = false;
                    }
                }
                F_EnableVelnoriaLowLevelProtocol = true;
                // The flag is cleared after the boxes are unchecked, so any handler run by the
                // unchecking still sees the channel as open.
                Settings_BLERM310_DirectConnectionOpened = false;
            }
            
            DeviceManager_BLERM310_DataReceivedEvent?.Invoke(AString);
        }
        private void DeviceManager_BLERM310_ProcessByteReceived(byte AByte)
        {
            // nothing
        }
        /// <summary>
        /// Passes raw low-level buffers straight to subscribers without inspecting them.
        /// </summary>
        private void DeviceManager_BLERM310_ProcessLowLevelReceived(byte[] ABuffer)
        {
            DeviceManager_BLERM310_LowLevelDataReceivedEvent?.Invoke(ABuffer);
        }

        /// <summary>
        /// Discards both cached settings and reads them again from the active channel: reader
        /// settings when the direct channel is open, otherwise logger settings. Unlike the
        /// connection handlers, it does not raise the update-params events after resetting the
        /// settings.
        /// </summary>
        private void DeviceManager_BLERM310_RefreshSettings()
        {
            Settings_BLELogger = new SettingsManager_BLE.tSettings(tReader.ReaderType.BLERM310);
            Settings_BLERM310_RM310Reader = new SettingsManager_RM310.tSettings();

            if (Settings_BLERM310_DirectConnectionOpened)
            {
                DeviceManager_BLERM310_RM310Reader_GetSettingsAsync();
            }
            else
            {
                DeviceManager_BLERM310_BLELogger_GetSettingsAsync();
            }
        }
    }
}
