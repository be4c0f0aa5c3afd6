/*
 * Runs a firmware update for an IS1001-MUX reader or its ASB board. The reader and ASB details
 * held in Settings_IS1001MUX decide the opening warnings and the present-firmware list. That list,
 * the compatible update files and two file callbacks go into the FFirmwareUpdate dialog. Each
 * chosen S19 file is checked against the connected hardware before FormAppProg programs it over
 * the main form's send and receive path. After a successful update the settings are cleared and
 * read again, or the connection routine runs if the link dropped.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace DeviceMan
{
    //Device may consist of multiple subdevices that are accessed using Device Manager tabs
    //Each subdevices is represented by a different panel (and Accordion menu button)
    partial class MainForm
    {
        /// <summary>
        /// Warns the user before the update dialog opens if the reader or ASB board information is
        /// missing or does not match. Saying No to any of these warnings cancels the update.
        /// </summary>
        private void DeviceManager_IS1001MUX_StartReaderUpdate(TS19 SuggestedLocalFirmwareUpdate)
        {
            // Any exception in any later step, including file loads and the programming dialog,
            // ends the whole update with a single error box. The file dialog does not reopen.
            try
            {
                // The list holds at most two entries, reader first and then the ASB board. It
                // stays empty when the reader information was not read or the device type differs.
                List<tPresentFirmwareListItem> PresentFirmware = new List<tPresentFirmwareListItem>();
                // An AppCode of 0, or no firmware version, is treated as "information was not
                // read".
                if((Settings_IS1001MUX != null) && (Settings_IS1001MUX.ReaderInformation.AppCode != 0) && (Settings_IS1001MUX.ReaderInformation.FirmwareVersionAvailable == true))
                {
                    // The ASB board is only looked at when the reader itself reports the
                    // IS1001-MUX application code.
                    if(Settings_IS1001MUX.ReaderInformation.AppCode == (int)TS19.TApplication.TApplicationCode.AC_IS1001_MUX)
                    {
                        PresentFirmware.Add(new tPresentFirmwareListItem()
                        {
                            Firmware = TS19.TApplication.DecodeVersionStr(Settings_IS1001MUX.ReaderInformation.AppCode, Settings_IS1001MUX.ReaderInformation.AppSubCode, Settings_IS1001MUX.ReaderInformation.FirmwareVersionMajor, Settings_IS1001MUX.ReaderInformation.FirmwareVersionMinor, Settings_IS1001MUX.ReaderInformation.FirmwareVersionBuild),
                            UpToDate = Settings_IS1001MUX.ReaderInformation.FirmwareUpToDate
                        });

                        if(Settings_IS1001MUX.ASBBoardInformation.AppCode == (int)TS19.TApplication.TApplicationCode.AC_IS1001_MUX_ASB)
                        {
                            PresentFirmware.Add(new tPresentFirmwareListItem()
                            {
                                Firmware = TS19.TApplication.DecodeVersionStr(Settings_IS1001MUX.ASBBoardInformation.AppCode, Settings_IS1001MUX.ASBBoardInformation.AppSubCode, Settings_IS1001MUX.ASBBoardInformation.FirmwareVersionMajor, Settings_IS1001MUX.ASBBoardInformation.FirmwareVersionMinor, Settings_IS1001MUX.ASBBoardInformation.FirmwareVersionBuild),
                                UpToDate = Settings_IS1001MUX.ASBBoardInformation.FirmwareUpToDate
                            });
                        }
                        else
                        {
                            // Button2 makes No the default, so pressing Enter cancels the update.
                            // The same holds for the other warnings here.
                            if(MessageBox.Show("ASB Board installed in IS1001-MUX reader is not supported by Device Manager.\r\nDo you want to continue and try to update firmware?", "Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                            {
                                return;
                            }
                        }
                    }
                    else
                    {
                        if(MessageBox.Show("Connected device type is different from the selected one in Device Manager.\r\nDo you want to continue and try to update firmware?", "Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                        {
                            return;
                        }
                    }
                }
                else
                {
                    if(MessageBox.Show("Device Managed was unable to read information from currently connected Reader.\r\nDo you want to continue and try to update firmware?", "Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                    {
                        return;
                    }
                }

                // The first compatible file is selected only when no suggested update is passed
                // in.
                List<string> FileNameList = DeviceManager_IS1001MUX_GetCompatibleUpdates().Select(x => x.Application.ApplicationPath).ToList();

                // A suggested update's path is used as given, whether or not it appears in
                // FileNameList. With no suggestion and no compatible files, the selection stays
                // empty.
                string SelectedFileName = "";
                if(SuggestedLocalFirmwareUpdate != null)
                {
                    SelectedFileName = SuggestedLocalFirmwareUpdate.Application.ApplicationPath;
                }
                else if(FileNameList.Count > 0)
                {
                    SelectedFileName = FileNameList[0];
                }

                // This is the WinForms filter form "description|pattern", which limits browsing to
                // .s19 files.
                string FileFilter = ".s19 files (*.s19)|*.s19";

                FFirmwareUpdate AFirmwareUpdate = new FFirmwareUpdate(PresentFirmware, FileNameList, SelectedFileName, FileFilter);

                // The handler returns the file's version string for display, or null when TS19
                // reports a load error.
                AFirmwareUpdate.FormatUpdateDescription += (string AFileName) =>
                {
                    TS19 TempTS19 = new TS19();
                    // A load that returns an empty string counts as success. Files that fail to
                    // load show no description.
                    return TempTS19.LoadFromFile(AFileName).Length == 0 ? TempTS19.Application.VersionStr : null;
                };
                // The load result is returned unchanged, so an empty string means the file is
                // valid. This matches the success test used on the chosen file below.
                AFirmwareUpdate.ValidateFirmwareFile += (string AFileName) =>
                {
                    TS19 TempTS19 = new TS19();
                    return TempTS19.LoadFromFile(AFileName);
                };

                // The loop reopens the file dialog after each refused warning, through continue. A
                // finished attempt, or a No on the memory-erase warning, ends it through break.
                while(AFirmwareUpdate.ShowDialog() == DialogResult.OK)
                {
                    // A fresh TS19 is made on each pass so data from a previously chosen file
                    // cannot carry over.
                    TS19 BinTS19 = new TS19();
                    // The null and length checks run before LoadFromFile, so an empty path never
                    // reaches the loader.
                    if(AFirmwareUpdate.SelectedFilePath != null && AFirmwareUpdate.SelectedFilePath.Length > 0 && BinTS19.LoadFromFile(AFirmwareUpdate.SelectedFilePath).Length == 0)
                    {
                        // When Settings_IS1001MUX is null, every compatibility and version check
                        // is skipped and the flow goes straight to the erase warning and
                        // programming.
                        if(Settings_IS1001MUX != null)
                        {
                            // The file's own application code picks which stored board information
                            // it is compared with.
                            if(BinTS19.Application.AppCode == (int)TS19.TApplication.TApplicationCode.AC_IS1001_MUX)
                            {
                                // If the reader information was never read, a main-reader file is
                                // accepted with no type or version warning.
                                if((Settings_IS1001MUX.ReaderInformation.AppCode != 0) && (Settings_IS1001MUX.ReaderInformation.FirmwareVersionAvailable == true))
                                {
                                    // This fires when the file is reader firmware but the
                                    // connected reader reported another application code.
                                    if(BinTS19.Application.AppCode != Settings_IS1001MUX.ReaderInformation.AppCode)
                                    {
                                        if(MessageBox.Show("Selected firmware is not compatible with the connected Reader.\r\nAre you sure you want to program this firmware?", "Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                                        {
                                            continue;
                                        }
                                    }
                                    // Only when the versions are known, a downgrade needs extra
                                    // confirmation. A joined version compares major, minor and
                                    // build as one number.
                                    if(BinTS19.Application.JoinedVersion < Settings_IS1001MUX.ReaderInformation.JoinedVersion)
                                    {
                                        if(MessageBox.Show("Selected firmware version is older than present version.\r\nAre you sure you want to program an older version?", "Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                                        {
                                            continue;
                                        }
                                    }
                                }
                            }
                            else if(BinTS19.Application.AppCode == (int)TS19.TApplication.TApplicationCode.AC_IS1001_MUX_ASB)
                            {
                                // This mirrors the reader branch but compares against the ASB
                                // board information.
                                if((Settings_IS1001MUX.ASBBoardInformation.AppCode != 0) && (Settings_IS1001MUX.ASBBoardInformation.FirmwareVersionAvailable == true))
                                {
                                    if(BinTS19.Application.AppCode != Settings_IS1001MUX.ASBBoardInformation.AppCode)
                                    {
                                        if(MessageBox.Show("Selected firmware is not compatible with the ASB Board in the connected Master Controller.\r\nAre you sure you want to program this firmware?", "Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                                        {
                                            continue;
                                        }
                                    }
                                    // This downgrade check uses the ASB board's joined version
                                    // instead of the reader's.
                                    if(BinTS19.Application.JoinedVersion < Settings_IS1001MUX.ASBBoardInformation.JoinedVersion)
                                    {
                                        if(MessageBox.Show("Selected firmware version is older than present version.\r\nAre you sure you want to program an older version?", "Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                                        {
                                            continue;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A file whose application code is neither the reader's nor the
                                // ASB board's always gets this warning while settings exist.
                                if(MessageBox.Show("Selected firmware is not compatible with the connected Reader.\r\nAre you sure you want to program this firmware?", "Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                                {
                                    continue;
                                }
                            }
                        }
                        // Only main reader firmware gets the memory-erase warning. ASB updates
                        // skip it.
                        if(BinTS19.Application.AppCode == (int)TS19.TApplication.TApplicationCode.AC_IS1001_MUX)
                        {
                            // Unlike the other prompts, this one uses Button1, so Yes is the
                            // default. A No here leaves the loop without reopening the file
                            // dialog.
                            if(MessageBox.Show("Updating firmware may erase Tags and Status Reports memory.\r\nDo you want to continue now?", "Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
                            {
                                break;
                            }
                        }
                        // The programming dialog gets the loaded S19 image and the port name and
                        // speed currently used by the main form.
                        FormAppProg AppProgDialog = new FormAppProg();
                        AppProgDialog.S19 = BinTS19;
                        AppProgDialog.CommPortSettings.ComPort = CurrentCommunicationPortStr;
                        AppProgDialog.CommPortSettings.ComSpeed = CurrentCommunicationSpeedStr;
                        // The dialog asks for the connection state through this callback each
                        // time, so it sees the live value.
                        AppProgDialog.IsConnectedEvent += () => {
                            return IsConnected;
                        };
                        // Outgoing programming data goes through the main form's own send routine.
                        AppProgDialog.DataSendEvent += (byte[] AData, int ALen) => {
                            _doSendArray(AData, ALen);
                        };

                        // The dialog is subscribed to received data only while it is open.
                        // Removing it afterwards stops later data from reaching a closed dialog.
                        ApplicationProgrammingDataReceivedEvent += AppProgDialog.DataReceivedEvent;
                        // ShowDialog(this) is modal and owned by the main form, so the lines after
                        // it run only once programming has finished.
                        DialogResult TheResult = AppProgDialog.ShowDialog(this);
                        ApplicationProgrammingDataReceivedEvent -= AppProgDialog.DataReceivedEvent;

                        // If the programmer asks for a reconnect, the link is stopped and settings
                        // are not read back here.
                        if(AppProgDialog.F_ReconnectReq)
                        {
                            // The dialog is disposed before the link is stopped. The reconnect
                            // path skips the result handling below.
                            AppProgDialog.Dispose();
                            DoStop();
                            break;
                        }

                        // A result other than OK skips the restart wait and the settings reload,
                        // then falls through to dispose and exit.
                        if(TheResult == DialogResult.OK)
                        {
                            if(IsConnected)
                            {
                                //wait for application to go through RESET
                                DateTime RestartTime = AppProgDialog.ProgrammingEndTime;
                                // Only the main reader is given 15 s past the end of programming
                                // to restart, before the settings are read again.
                                if(BinTS19.Application.AppCode == (int)TS19.TApplication.TApplicationCode.AC_IS1001_MUX)
                                {
                                    // If programming ended at time T, the wait runs until T + 15
                                    // s. ASB updates go straight to the settings reload.
                                    DoWaitWithProcessForm("Firmware Update", "Waiting for IS1001-MUX to finish restarting ...", RestartTime.AddSeconds(15));
                                }

                                // The stored settings are replaced with an empty set, and the
                                // update event is raised with false, before the fresh settings are
                                // requested. The event's handlers receive false as their
                                // show-warnings flag.
                                Settings_IS1001MUX = new SettingsManager_IS1001MUX.tSettings();
                                DeviceManager_IS1001MUX_UpdateParamsEvent?.Invoke(false);

                                // The asynchronous request refills the settings that were just
                                // cleared.
                                DeviceManager_IS1001MUX_GetSettingsAsync();
                            }
                            else
                            {
                                // When the link is down after programming, the connection routine
                                // runs instead of a settings request.
                                DeviceManager_IS1001MUX_DoUponConnection();
                            }
                        }
                        // Every programming attempt ends here, so each call programs at most one
                        // file.
                        AppProgDialog.Dispose();
                        break;
                    }
                    // Reached only when the file path is empty or the file fails to load; the file
                    // dialog then opens again.
                    MessageBox.Show(DeviceManager_InvalidFirmwareMessage, "Firmware Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch(Exception ex)
            {
                // Only the exception's message is shown. The update is abandoned with no retry.
                MessageBox.Show("Error updating firmware:\r\n" + ex.Message, "Firmware Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
