/*
 * Runs a firmware update for the BLE data logger of the ASR650 type. It first gathers what it can
 * about the present firmware from the cached Settings_BLELogger and collects the paths of
 * compatible local S19 files. It then loops over a file-selection dialog until a usable file is
 * chosen or the user gives up. The chosen file is checked against the connected logger's
 * application code and version, and the user must confirm that memory may be erased. After that a
 * modal programming form sends data through this form's connection. Once it closes, the method
 * either stops the connection or waits for the logger to restart and rereads its settings. Any
 * exception ends the update and is reported in a message box.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DeviceMan
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// SuggestedLocalFirmwareUpdate may be null; in that case the first compatible local file,
        /// if there is one, is preselected instead.
        /// </summary>
        private void DeviceManager_BLEASR650_StartReaderUpdate(TS19 SuggestedLocalFirmwareUpdate)
        {
            try
            {
                // The list stays empty when logger information is unusable or belongs to another
                // device type, so the dialog then shows no present-firmware entry.
                List<tPresentFirmwareListItem> PresentFirmwareList = new List<tPresentFirmwareListItem>();

                // Logger information counts as usable only if settings exist, the application code
                // is nonzero and a firmware version was read. The same test is repeated after file
                // selection before comparing versions.
                if ((Settings_BLELogger != null) &&
                    (Settings_BLELogger.LoggerInformation.AppCode != 0) && Settings_BLELogger.LoggerInformation.FirmwareVersionAvailable)
                {
                    // Only this application code is listed as present firmware; any other code
                    // leads to a confirmation prompt whose default button is No.
                    if (Settings_BLELogger.LoggerInformation.AppCode == 6230)
                    {
                        PresentFirmwareList.Add(
                            new tPresentFirmwareListItem()
                            {
                                Firmware = TS19.TApplication.DecodeVersionStr(
                                    Settings_BLELogger.LoggerInformation.AppCode,
                                    Settings_BLELogger.LoggerInformation.AppSubCode,
                                    Settings_BLELogger.LoggerInformation.FirmwareVersionMajor,
                                    Settings_BLELogger.LoggerInformation.FirmwareVersionMinor,
                                    Settings_BLELogger.LoggerInformation.FirmwareVersionBuild
                                    ),
                                UpToDate = Settings_BLELogger.LoggerInformation.FirmwareUpToDate
                            }
                            );
                    }
                    else
                    {
                        // Declining returns before any dialog is created, so nothing is
                        // programmed.
                        if (MessageBox.Show(
                            "Connected device type is different from the selected one in Device Manager.\r\n" +
                            "Do you want to continue and try to update logger firmware?",
                            "Firmware Update",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                            return;
                    }
                }
                else
                {
                    if (MessageBox.Show(
                        "Device Managed was unable to read information from currently connected BLE Data Logger.\r\n" +
                        "Do you want to continue and try to update logger firmware?",
                        "Firmware Update",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                        return;
                }

                // Only the application paths are kept; their order decides which file is
                // preselected when no suggestion is given.
                List<string> LocalFirmwareList = DeviceManager_BLEASR650_GetCompatibleUpdates().Select(x => x.Application.ApplicationPath).ToList();

                string LocalFirmwarePath = "";
                // A suggested update takes priority over the first compatible file; with neither,
                // the path stays an empty string.
                if (SuggestedLocalFirmwareUpdate != null)
                    LocalFirmwarePath = SuggestedLocalFirmwareUpdate.Application.ApplicationPath;
                else if (LocalFirmwareList.Count > 0)
                    LocalFirmwarePath = LocalFirmwareList[0];

                // The text has the "description|pattern" layout used by WinForms file dialog
                // filters.
                string FileName = ".s19 files (*.s19)|*.s19";

                FFirmwareUpdate FormFirmwareUpdate = new FFirmwareUpdate(PresentFirmwareList, LocalFirmwareList, LocalFirmwarePath, FileName);
                // Gives the dialog a description for a file, which is the version string when the
                // S19 loads with an empty result and null otherwise.
                FormFirmwareUpdate.FormatUpdateDescription += (AFileName) =>
                {
                    TS19 s19 = new TS19();
                    if (s19.LoadFromFile(AFileName).Length == 0)
                        return s19.Application.VersionStr;
                    else
                        return null;
                };

                // Passes LoadFromFile's result straight back; everywhere else in this method an
                // empty result is what counts as a successful load.
                FormFirmwareUpdate.ValidateFirmwareFile += (AFileName) =>
                {
                    TS19 s19 = new TS19();
                    return s19.LoadFromFile(AFileName);
                };

                // continue reopens the selection dialog after an invalid file or a declined
                // compatibility or downgrade warning. break ends the update after a cancel, a
                // declined erase warning or one programming run.
                while (true)
                {
                    // Any result other than OK skips to the break at the bottom of the loop.
                    if (FormFirmwareUpdate.ShowDialog() == DialogResult.OK)
                    {
                        TS19 s19 = new TS19();
                        // The file is parsed again into a fresh TS19, and that object is the one
                        // handed to the programming form; a null or empty path counts as invalid.
                        if ((FormFirmwareUpdate.SelectedFilePath != null) &&
                            (FormFirmwareUpdate.SelectedFilePath.Length > 0) &&
                            (s19.LoadFromFile(FormFirmwareUpdate.SelectedFilePath).Length == 0))
                        {
                            if ((Settings_BLELogger != null) &&
                                (Settings_BLELogger.LoggerInformation.AppCode != 0) &&
                                Settings_BLELogger.LoggerInformation.FirmwareVersionAvailable)
                            {
                                // Compares the application code read from the file with the one
                                // the logger reported.
                                if (s19.Application.AppCode != Settings_BLELogger.LoggerInformation.AppCode)
                                {
                                    if (MessageBox.Show(
                                        "Selected firmware is not compatible with the connected logger type.\r\n" +
                                        "Are you sure you want to program this firmware?",
                                        "Firmware Update",
                                        MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                                    {
                                        continue;
                                    }
                                }
                                // Equal versions pass without a warning; only a strictly lower
                                // joined version asks for confirmation.
                                if (s19.Application.JoinedVersion < Settings_BLELogger.LoggerInformation.JoinedVersion)
                                {
                                    if (MessageBox.Show(
                                        "Selected firmware version is older than present version.\r\n" +
                                        "Are you sure you want to program an older version?",
                                        "Firmware Update",
                                        MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                                    {
                                        continue;
                                    }
                                }
                            }
                            // Unlike the other prompts, this one defaults to Yes, and declining
                            // ends the whole update rather than returning to file selection.
                            if (MessageBox.Show(
                                "Updating firmware may erase Tags and Status Reports memory.\r\n" +
                                "Do you want to continue now?",
                                "Firmware Update",
                                MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
                            {
                                break;
                            }
                            // The programming form gets the parsed S19, the current port and speed
                            // strings, a callback for connection state and a send callback routed
                            // through _doSendArray.
                            FormAppProg FormApplicationProgramming = new FormAppProg();
                            FormApplicationProgramming.S19 = s19;
                            FormApplicationProgramming.CommPortSettings.ComPort = CurrentCommunicationPortStr;
                            FormApplicationProgramming.CommPortSettings.ComSpeed = CurrentCommunicationSpeedStr;
                            FormApplicationProgramming.IsConnectedEvent += () => { return IsConnected; };
                            FormApplicationProgramming.DataSendEvent += (byte[] AData, int ALen) => { _doSendArray(AData, ALen); };
                            // Received data reaches the programming form only while its modal
                            // dialog is open; the handler is removed as soon as ShowDialog
                            // returns.
                            ApplicationProgrammingDataReceivedEvent += FormApplicationProgramming.DataReceivedEvent;
                            DialogResult ADialogResult = FormApplicationProgramming.ShowDialog(this);
                            ApplicationProgrammingDataReceivedEvent -= FormApplicationProgramming.DataReceivedEvent;
                            // A reconnect request wins over the dialog result and stops the
                            // connection.
                            if (FormApplicationProgramming.F_ReconnectReq)
                            {
                                DoStop();
                            }
                            else if (ADialogResult == DialogResult.OK)
                            {
                                // If still connected, a progress form waits until two seconds
                                // after the reported programming end time before the settings are
                                // read again.
                                if (IsConnected)
                                {
                                    DateTime AWaitEndTime = FormApplicationProgramming.ProgrammingEndTime;
                                    DoWaitWithProcessForm("Firmware Update", "Waiting for BLE Data Logger to finish restarting ...",
                                        AWaitEndTime.AddSeconds(2));

                                    //Re-read these so that non-volatile parameters get reread
                                    Settings_BLELogger = new SettingsManager_BLE.tSettings(tReader.ReaderType.BLEASR650);
                                    // The fresh settings object is pushed to the UI with false
                                    // before an asynchronous reread fills in the real values.
                                    DeviceManager_BLEASR650_BLE_UpdateParamsEvent?.Invoke(false);
                                    DeviceManager_BLEASR650_BLELogger_GetSettingsAsync();
                                }
                                else
                                    DeviceManager_BLEASR650_DoUponDisconnection();
                            }
                            // Disposed only after the data handler has been detached.
                            FormApplicationProgramming.Dispose();
                        }
                        else
                        {
                            // An unloadable or empty selection shows the shared invalid-firmware
                            // message and returns to the selection dialog.
                            MessageBox.Show(
                                DeviceManager_InvalidFirmwareMessage,
                                "Firmware Update",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                            continue;
                        }
                    }
                    break;
                }

            }
            catch (Exception E)
            {
                // Covers every step above, including the dialogs and the programming run.
                MessageBox.Show(
                    "Error updating firmware:\r\n" + E.Message,
                    "Firmware Update",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
