/*
 * Finds local Measuring board S19 images that match the connected board, offers the newest one to
 * the user, and drives the selection and programming dialogs. CheckNewerFirmware and
 * StartReaderUpdate both call GetCompatibleUpdates, which reads the shared firmware file list and
 * the board information held in Settings_MeasuringBoard. An accepted offer passes the chosen image
 * to StartReaderUpdate. That method validates a selection, asks about mismatches and downgrades,
 * then hands the image to the programming dialog while serial data is routed to it. After a
 * successful update the board settings are cleared and read again, or the connection routine runs
 * if the link is down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DeviceMan
{
    public partial class MainForm : Form
    {
        #region Measuring Board Firmware Update

        /// <summary>
        /// This returns the locally stored Measuring board images that load without error and
        /// carry the board's application code. Any exception yields an empty list, so callers
        /// always get a list.
        /// </summary>
        private List<TS19> DeviceManager_MeasuringBoard_GetCompatibleUpdates()
        {
            // The try covers the whole loop. If loading one file throws, every match found so far
            // is discarded and the empty list at the end is returned.
            try
            {
                List<TS19> ANewFirmwareList = new List<TS19>();

                // With no board settings or no update list there is nothing to compare against, so
                // the result is an empty list rather than null.
                if (Settings_MeasuringBoard != null && DeviceManager_FirmwareAutoUpdates != null)
                {
                    foreach (Velnoria_FirmwareAutoUpdateFile Item in DeviceManager_FirmwareAutoUpdates.Board_Measuring)
                    {
                        // A fresh TS19 is created for each file, so each list entry holds its own
                        // parsed image.
                        TS19 ANewFirmware = new TS19();
                        // An empty string from LoadFromFile means the file parsed. An AppCode of
                        // 0 means the board did not report one, so no file matches it.
                        if ((ANewFirmware.LoadFromFile(Item.LocalFilePath).Length == 0) &&
                            (Settings_MeasuringBoard.ReaderInformation.AppCode != 0) &&
                            (ANewFirmware.Application.AppCode == Settings_MeasuringBoard.ReaderInformation.AppCode))
                        {
                            // Example: a board reporting code 5 and files coded 5, 5 and 7 give a
                            // list of the two files coded 5. Versions are not compared here.
                            ANewFirmwareList.Add(ANewFirmware);
                        }
                    }
                }

                return ANewFirmwareList;
            }
            catch { }

            return new List<TS19>();
        }

        /// <summary>
        /// This returns true only when the user accepted an update and programming was started.
        /// Declining, having no newer image, or any exception returns false.
        /// </summary>
        private bool DeviceManager_MeasuringBoard_CheckNewerFirmware()
        {
            try
            {
                // An unread board (code 0 or no version available) skips the check entirely and
                // leaves FirmwareUpToDate unchanged.
                if (Settings_MeasuringBoard != null && (Settings_MeasuringBoard.ReaderInformation.AppCode != 0) && Settings_MeasuringBoard.ReaderInformation.FirmwareVersionAvailable)
                {
                    List<TS19> AvailableUpdatesList = DeviceManager_MeasuringBoard_GetCompatibleUpdates();

                    // When no compatible file exists locally, FirmwareUpToDate is also left as it
                    // was, because the else below belongs to the newer-version test.
                    if (AvailableUpdatesList.Count > 0)
                    {
                        // Only strictly greater versions count. Example: a board at joined version
                        // 100 with files at 90, 100 and 120 gives a list holding only the 120
                        // file, so an equal version counts as up to date.
                        List<TS19> NewFirmwareList = AvailableUpdatesList
                            .Where(x => x.Application.AppCode == Settings_MeasuringBoard.ReaderInformation.AppCode)
                            .Where(x => x.Application.JoinedVersion > Settings_MeasuringBoard.ReaderInformation.JoinedVersion)
                            .ToList();

                        if (NewFirmwareList.Count > 0)
                        {
                            // The flag is cleared before asking, so it stays false even when the
                            // user declines the update.
                            Settings_MeasuringBoard.ReaderInformation.FirmwareUpToDate = false;
                            // Only the highest newer version is offered.
                            ulong AMaxVersion = NewFirmwareList.Max(x => x.Application.JoinedVersion);
                            // FirstOrDefault cannot return null here because the maximum was taken
                            // from this same list. With two files at the same top version, the
                            // earlier one in the list is offered.
                            TS19 NewFirmwareFile = NewFirmwareList.FirstOrDefault(x => x.Application.JoinedVersion == AMaxVersion);

                            if (MessageBox.Show(
                                "Newer Measuring board firmware version is available:\r\n   " + NewFirmwareFile.Application.VersionStr + "\r\n\r\nDo you want to update firmware now?",
                                "Firmware Update",
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Information,
                                MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                            {
                                // The image is passed as the suggestion, so the selection dialog
                                // opens with its path preselected.
                                DeviceManager_MeasuringBoard_StartReaderUpdate(NewFirmwareFile);
                                return true;
                            }
                        }
                        else
                        {
                            Settings_MeasuringBoard.ReaderInformation.FirmwareUpToDate = true;
                        }
                    }
                }
            }
            catch { }

            // Reached when the user answers No, when nothing newer exists, or after an exception
            // caught above.
            return false;
        }

        /// <summary>
        /// This opens the firmware selection dialog and programs the chosen S19 image. A null
        /// suggestion falls back to the first compatible local file, or to no preselection. Board
        /// mismatches and downgrades need explicit confirmation, and those prompts default to No.
        /// </summary>
        private void DeviceManager_MeasuringBoard_StartReaderUpdate(TS19 SuggestedLocalFirmwareUpdate)
        {
            try
            {
                // Stays empty in both prompt branches below, and the selection dialog is then
                // given an empty list.
                List<tPresentFirmwareListItem> Firmware = new List<tPresentFirmwareListItem>();

                if (Settings_MeasuringBoard != null && (Settings_MeasuringBoard.ReaderInformation.AppCode != 0) && Settings_MeasuringBoard.ReaderInformation.FirmwareVersionAvailable)
                {
                    // The present firmware row is shown only when the board reports the Measuring
                    // board application code (6233). Any other code asks before continuing.
                    if (Settings_MeasuringBoard.ReaderInformation.AppCode == 6233)
                    {
                        Firmware.Add(
                            new tPresentFirmwareListItem()
                            {
                                Firmware = TS19.TApplication.DecodeVersionStr(
                                            Settings_MeasuringBoard.ReaderInformation.AppCode,
                                            Settings_MeasuringBoard.ReaderInformation.AppSubCode,
                                            Settings_MeasuringBoard.ReaderInformation.FirmwareVersionMajor,
                                            Settings_MeasuringBoard.ReaderInformation.FirmwareVersionMinor,
                                            Settings_MeasuringBoard.ReaderInformation.FirmwareVersionBuild),

                                UpToDate = Settings_MeasuringBoard.ReaderInformation.FirmwareUpToDate
                            });
                    }
                    else
                    {
                        if (MessageBox.Show(
                            "Connected device type is different from the selected one in Device Manager.\r\nDo you want to continue and try to update Measuring board firmware?",
                            "Firmware Update",
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Information,
                            MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                        {
                            return;
                        }
                    }
                }
                else
                {
                    if (MessageBox.Show(
                        "Device Manager was unable to read information from currently connected Measuring board.\r\nDo you want to continue and try to update Measuring board firmware?",
                        "Firmware Update",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Information,
                        MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                    {
                        return;
                    }
                }

                // The compatible files are loaded again here. With the board unread or settings
                // missing, GetCompatibleUpdates returns an empty list, so the dialog gets no
                // candidate paths.
                List<string> ValidPaths = DeviceManager_MeasuringBoard_GetCompatibleUpdates().Select(x => x.Application.ApplicationPath).ToList();

                // Example: no suggestion and candidates [a, b] preselect a. No suggestion and no
                // candidates leave the path empty.
                string APath = "";
                if (SuggestedLocalFirmwareUpdate != null)
                {
                    APath = SuggestedLocalFirmwareUpdate.Application.ApplicationPath;
                }
                else if (ValidPaths.Count > 0)
                {
                    APath = ValidPaths[0];
                }

                // Standard file-dialog filter syntax: display text, a bar, then the wildcard
                // pattern, which limits browsing to .s19 files.
                string AFilter = ".s19 files (*.s19)|*.s19";

                FFirmwareUpdate AForm = new FFirmwareUpdate(
                    Firmware,
                    ValidPaths,
                    APath,
                    AFilter);

                // The dialog calls this to describe a file. A file that fails to load yields null
                // instead of a version string.
                AForm.FormatUpdateDescription += new FFirmwareUpdate.FormatUpdateDescriptionDelegate((string AFileName) =>
                {
                    TS19 S19File = new TS19();
                    if (S19File.LoadFromFile(AFileName).Length == 0)
                    {
                        return S19File.Application.VersionStr;
                    }
                    else
                    {
                        return null;
                    }
                });

                // Returns LoadFromFile's message unchanged, so an empty string marks the file as
                // valid and any other text describes the problem.
                AForm.ValidateFirmwareFile += new FFirmwareUpdate.ValidateFirmwareFileDelegate((string AFileName) =>
                {
                    TS19 S19File = new TS19();
                    return S19File.LoadFromFile(AFileName);
                });

                // The loop reopens the selection dialog after an invalid file or a declined
                // compatibility prompt. Cancelling the dialog or finishing programming leaves it.
                while (true)
                {
                    // The same dialog instance is shown on every pass, so the handlers attached
                    // above are attached only once.
                    if (AForm.ShowDialog() == DialogResult.OK)
                    {
                        TS19 S19 = new TS19();
                        // A null or empty selection is handled the same as a file that fails to
                        // parse and leads to the invalid-file message below.
                        if (AForm.SelectedFilePath != null && AForm.SelectedFilePath.Length > 0 && S19.LoadFromFile(AForm.SelectedFilePath).Length == 0)
                        {
                            // Compatibility checks run only when board information was read.
                            if (Settings_MeasuringBoard != null && (Settings_MeasuringBoard.ReaderInformation.AppCode != 0) && Settings_MeasuringBoard.ReaderInformation.FirmwareVersionAvailable)
                            {
                                // A Yes here does not end the checks. It falls through to the
                                // downgrade test, so a file that is both mismatched and older asks
                                // twice.
                                if (S19.Application.AppCode != Settings_MeasuringBoard.ReaderInformation.AppCode)
                                {
                                    if (MessageBox.Show(
                                        "Selected firmware is not compatible with the connected Measuring board type.\r\n" +
                                        "Are you sure you want to program this firmware?",
                                        "Firmware Update",
                                        MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Information,
                                        MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                                    {
                                        continue;
                                    }
                                }

                                // Only a strictly lower version prompts. Programming the same
                                // version again proceeds without a question.
                                if (S19.Application.JoinedVersion < Settings_MeasuringBoard.ReaderInformation.JoinedVersion)
                                {
                                    if (MessageBox.Show(
                                        "Selected firmware version is older than present version.\r\n" +
                                        "Are you sure you want to program an older version?",
                                        "Firmware Update",
                                        MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Information,
                                        MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                                    {
                                        continue;
                                    }
                                }
                            }

                            FormAppProg AppProg = new FormAppProg();
                            AppProg.S19 = S19;
                            // The programmer gets the current port and speed strings and sends
                            // through _doSendArray. IsConnected is queried live through the
                            // callback rather than copied.
                            AppProg.CommPortSettings.ComPort = CurrentCommunicationPortStr;
                            AppProg.CommPortSettings.ComSpeed = CurrentCommunicationSpeedStr;
                            AppProg.IsConnectedEvent += new FormAppProg.IsConnectedDelegate(() =>
                            {
                                return IsConnected;
                            });

                            AppProg.DataSendEvent += new FormAppProg.DataSendDelegate((byte[] AData, int ALen) =>
                            {
                                _doSendArray(AData, ALen);
                            });

                            // The programmer receives board data only while its dialog is open.
                            ApplicationProgrammingDataReceivedEvent += new ApplicationProgrammingDataReceivedDelegate(AppProg.DataReceivedEvent);

                            var ARes = AppProg.ShowDialog(this);

                            // Removing a newly created delegate works because delegate equality
                            // compares target and method, so this detaches the handler added
                            // above.
                            ApplicationProgrammingDataReceivedEvent -= new ApplicationProgrammingDataReceivedDelegate(AppProg.DataReceivedEvent);

                            // A reconnect request stops the current connection and skips the
                            // settings reload, whatever the dialog result.
                            if (AppProg.F_ReconnectReq)
                            {
                                DoStop();
                                break;
                            }

                            // Any result other than OK leaves the loop at the break below without
                            // touching the settings.
                            if (ARes == DialogResult.OK)
                            {
                                if (IsConnected)
                                {
                                    // The wait runs until two seconds after programming ended, so
                                    // the board has restarted before the settings are read again.
                                    DoWaitWithProcessForm("Firmware Update", "Waiting for Measuring board to finish restarting ...", AppProg.ProgrammingEndTime.AddSeconds(2));

                                    // The settings are reset and the panels refreshed without
                                    // warnings before the new read, so values from the old
                                    // firmware are not shown while reading.
                                    Settings_MeasuringBoard = new SettingsManager_MeasuringBoard.tSettings();
                                    DeviceManager_MeasuringBoard_UpdateParamsEvent?.Invoke(false);
                                    DeviceManager_MeasuringBoard_GetSettingsAsync();
                                }
                                else
                                {
                                    // If the link is no longer connected, the connection routine
                                    // runs instead of a direct settings read.
                                    DeviceManager_MeasuringBoard_DoUponConnection();
                                }
                            }

                            break;
                        }
                        else
                        {
                            MessageBox.Show(
                                DeviceManager_InvalidFirmwareMessage,
                                "Firmware Update",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                            continue;
                        }
                    }

                    // Reached when the selection dialog returns anything but OK, which ends the
                    // update without programming.
                    break;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the dialogs or the programmer, ends the update
                // with this error box instead of propagating.
                MessageBox.Show(
                    "Error updating firmware:\r\n" + ex.Message,
                    "Firmware Update",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        #endregion
    }
}
