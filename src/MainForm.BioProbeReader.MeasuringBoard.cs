/*
 * Drives two serial-connected boards from the main form: for the BioProbe board it reads settings,
 * syncs the clock, downloads tags and runs firmware updates, and for the Measuring board it builds
 * the settings panel and reacts to connection, tab and data events. Each long operation creates a
 * cancellation source and an FProcess dialog, starts a SettingsManager routine that returns
 * receive handlers, subscribes those handlers to the board's data events, and blocks on the modal
 * dialog. The routine's completion callback closes the dialog through Invoke, which ends
 * ShowDialog so the handlers are unsubscribed. Results land in the shared Settings_BioProbe and
 * Settings_MeasuringBoard fields, and the UpdateParams events tell the controls to redraw from
 * them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace DeviceMan
{
    public partial class MainForm : Form
    {
        #region BioProbe Board Device Manager Implementation

        #region BioProbe Board Reader Get Settings

        /// <summary>
        /// Reads the BioProbe board settings while a modal progress dialog is shown, and returns
        /// only after that dialog has closed. The completion callback stores the settings and
        /// refreshes the controls. It may then offer a firmware update or check the board clock, so
        /// this call can lead straight into other modal dialogs.
        /// </summary>
        private void DeviceManager_BioProbeReader_GetSettingsAsync()
        {
            // A new cancellation source per call; the dialog's cancel action is the only thing
            // that triggers it.
            var ASettingsReadingCancellationToken = new CancellationTokenSource();

            // Assigned to the shared AProcessForm field, which the callbacks below reach through
            // the field, not a local, so they act on whichever dialog is current when they run.
            AProcessForm = new FProcess("BioProbe Board Settings")
            {
                Message = "Reading present BioProbe board settings...",
                OnCancel = () => {
                    AProcessForm.SetMessage("Cancelling...");
                    ASettingsReadingCancellationToken.Cancel();
                    return false;
                }
            };


            // The returned pair holds the string and low-level receive handlers that feed the
            // reading routine; they are wired to the board events just before the dialog is shown.
            MainForm.tCombinedDataReceivedEvent APar = SettingsManager_BioProbe.StartReadingSettingsAsync
                (
                    ASettingsReadingCancellationToken.Token,
                    (AByte) =>
                    {
                        DoThreadSendByte(AByte);
                    },
                    (AString) =>
                    {
                        DoThreadSendString(AString);
                    },
                    (IsActive) =>
                    {
                        // Invoke runs the delegate on the UI thread and waits for it to finish, so
                        // these callbacks may safely touch form controls when raised from another
                        // thread.
                        this.Invoke(new MethodInvoker(() =>
                        {
                            AProcessForm?.AnimationVisible(IsActive);
                        }));
                    },
                    (ASettings) =>
                    {
                        // Closing the dialog first lets ShowDialog below return, which detaches
                        // the receive handlers before any follow-up dialog opens.
                        this.Invoke(new MethodInvoker(() =>
                        {
                            AProcessForm?.Close();
                        }));

                        this.Invoke(new MethodInvoker(() =>
                        {
                            // The settings object is replaced before UpdateParams fires, so every
                            // subscribed control reads the new values; true lets the controls show
                            // warnings.
                            Settings_BioProbe = ASettings;

                            DeviceManager_BioProbe_UpdateParamsEvent?.Invoke(true);

                            if (!ASettings.AllValid)
                            {
                                MessageBox.Show(
                                    ASettings.ErrorMessage + "\r\n\r\nDisplayed settings may be inaccurate.",
                                    "BioProbe Board Settings",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                            }

                            if (!F_LiveDiagsActive)       //Cause conflicts with Live Diags
                            {
                                if (!DeviceManager_BioProbe_CheckNewerFirmware())
                                {
                                    // DateTime.MinValue is treated as "the board reported no
                                    // time", and in that case the clock check and sync are
                                    // skipped.
                                    if(ASettings.ReaderInformation.PresentDateTime != DateTime.MinValue)
                                    {
                                        // The board clock is correct when it is within one minute
                                        // of the PC clock on either side. For example, a board 30
                                        // seconds behind passes; a board 90 seconds ahead fails
                                        // the first test, and one 90 seconds behind fails the
                                        // second.
                                        if (DateTime.Now.AddMinutes(1) < ASettings.ReaderInformation.PresentDateTime || DateTime.Now > ASettings.ReaderInformation.PresentDateTime.AddMinutes(1))
                                        {
                                            DeviceManager_BioProbe_DateTimeCorrectEvent?.Invoke(false);

                                            // Sync happens automatically only when the app setting
                                            // allows it; otherwise only the event reports that the
                                            // time is wrong.
                                            if (AppSettings.SyncReaderDateTimeUponConnection)
                                            {
                                                DeviceManager_BioProbeReader_SetDateTimeAsync(tMessageType.MTLong);
                                            }
                                        }
                                        else
                                        {
                                            DeviceManager_BioProbe_DateTimeCorrectEvent?.Invoke(true);
                                        }
                                    }
                                }
                            }
                        }));
                    });



            DeviceManager_BioProbe_DataReceivedEvent += APar.DataReceivedEvent;
            DeviceManager_BioProbe_LowLevelDataReceivedEvent += APar.LowLevelDataReceivedEvent;

            AProcessForm.ShowDialog();

            DeviceManager_BioProbe_DataReceivedEvent -= APar.DataReceivedEvent;
            DeviceManager_BioProbe_LowLevelDataReceivedEvent -= APar.LowLevelDataReceivedEvent;
        }

        #endregion

        #region BioProbe Board Reader Set DateTime

        /// <summary>
        /// Sets the BioProbe board clock to the PC's current time, once the user agrees. It uses
        /// the same modal dialog and handler wiring as the settings read, and it shows a message
        /// box with the routine's result when it finishes.
        /// </summary>
        private void DeviceManager_BioProbeReader_SetDateTimeAsync(tMessageType AMessageType)
        {
            // The AMessageType value is passed through only to decide how the confirmation prompt
            // is worded; if the user declines, nothing is sent.
            if (DeviceManager_AskUserSetDateTime("BioProbe Board", AMessageType))
            {
                string ATitle = "BioProbe Board Date/Time";


                var ASettingsReadingCancellationToken = new CancellationTokenSource();

                AProcessForm = new FProcess(ATitle)
                {
                    Message = "Syncronizing BioProbe board date/time...",
                    OnCancel = () => {
                        AProcessForm.SetMessage("Cancelling...");
                        ASettingsReadingCancellationToken.Cancel();
                        return false;
                    }
                };

                // Unlike the settings read, this routine returns a single string handler and no
                // low-level one, so only the data event is wired.
                DeviceManager_DataReceivedEventHandler APar = SettingsManager_BioProbe.StartSettingDateTimeAsync
                    (
                        ASettingsReadingCancellationToken.Token,
                        DateTime.Now,
                        (AString) =>
                        {
                            DoThreadSendString(AString);
                        },
                        (IsActive) =>
                        {
                            this.Invoke(new MethodInvoker(() =>
                            {
                                AProcessForm?.AnimationVisible(IsActive);
                            }));
                        },
                        (IsSuccess, MessageStr) =>
                        {
                            this.Invoke(new MethodInvoker(() =>
                            {
                                AProcessForm?.Close();
                            }));

                            this.Invoke(new MethodInvoker(() =>
                            {
                                // Only success raises the "time correct" event; a failure leaves
                                // the earlier state in place, and the message box still shows the
                                // routine's text.
                                if (IsSuccess)
                                {
                                    DeviceManager_BioProbe_DateTimeCorrectEvent?.Invoke(true);
                                }

                                MessageBox.Show(
                                    MessageStr,
                                    ATitle,
                                    MessageBoxButtons.OK,
                                    IsSuccess ? MessageBoxIcon.Information : MessageBoxIcon.Error);
                            }));
                        });


                DeviceManager_BioProbe_DataReceivedEvent += APar;

                AProcessForm.ShowDialog();

                DeviceManager_BioProbe_DataReceivedEvent -= APar;
            }
        }

        #endregion


        #region BioProbe Board Reader Tag Download

        /// <summary>
        /// Downloads tags from the BioProbe board in blocks of BlockSize behind a modal progress
        /// dialog. The dialog text follows the status strings reported by the routine. Tag batches
        /// and the final outcome go to the caller's delegates.
        /// </summary>
        private void DeviceManager_BioProbeReader_DownloadTagsASync(string ATitle, string AProcessName, ushort BlockSize, Action<List<tDecodedTag>> OnTagsReceived, Action<bool, bool, string> OnComplete)
        {
            var ASettingsReadingCancellationToken = new CancellationTokenSource();

            AProcessForm = new FProcess(ATitle)
            {
                Message = AProcessName,
                OnCancel = () => {
                    AProcessForm.SetMessage("Cancelling...");
                    ASettingsReadingCancellationToken.Cancel();
                    return false;
                }
            };

            // Zero is passed when the board's tag memory count was not detected or not valid; a
            // reported value is passed through as the limit.
            int MemoryUnitTagLimit = 0;
            if (Settings_BioProbe.TagsMemoryCount.ParamDetected && Settings_BioProbe.TagsMemoryCount.ParamValid)
            {
                MemoryUnitTagLimit = (int)Settings_BioProbe.TagsMemoryCount.ParamValue;
            }

            MainForm.tCombinedDataReceivedEvent APar = SettingsManager_BioProbe.StartDownloadingTagsAsync
                (
                    ASettingsReadingCancellationToken.Token,
                    BlockSize,
                    MemoryUnitTagLimit, 
                (AByte) =>
                    {
                        DoThreadSendByte(AByte);
                    },
                    (IsActive, AStatus) =>
                    {
                        // Each progress report updates the animation and replaces the dialog text
                        // with the routine's status string.
                        this.Invoke(new MethodInvoker(() =>
                        {
                            AProcessForm?.AnimationVisible(IsActive);
                            AProcessForm?.SetMessage(AStatus);
                        }));
                    },
                    (TagsList) =>
                    {
                        // Passed on without Invoke, so OnTagsReceived runs on whichever thread the
                        // routine calls it from, and the caller must marshal any UI work itself.
                        OnTagsReceived?.Invoke(TagsList);
                    },
                    (IsSuccess, AErrorMessage) =>
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            AProcessForm?.Close();
                        }));

                        // OnComplete gets (cancel was requested, success, error message) and also
                        // runs without Invoke. The dialog is closed first, so the caller's code
                        // runs with no progress dialog open.
                        OnComplete?.Invoke(ASettingsReadingCancellationToken.IsCancellationRequested, IsSuccess, AErrorMessage);
                    });

            DeviceManager_BioProbe_DataReceivedEvent += APar.DataReceivedEvent;
            DeviceManager_BioProbe_LowLevelDataReceivedEvent += APar.LowLevelDataReceivedEvent;

            AProcessForm.ShowDialog();

            DeviceManager_BioProbe_DataReceivedEvent -= APar.DataReceivedEvent;
            DeviceManager_BioProbe_LowLevelDataReceivedEvent -= APar.LowLevelDataReceivedEvent;
        }

        #endregion

        #region BioProbe Board Reader Firmware Updates

        /// <summary>
        /// Gathers auto-update firmware files for the BioProbe board whose declared app code and
        /// sub-code match the arguments. A file is kept only when TS19.LoadFromFile returns an
        /// empty result, which the code here treats as a successful load. The result is empty when
        /// the settings or the update catalogue is null, when nothing matches, or when any
        /// exception is thrown.
        /// </summary>
        private List<TS19> DeviceManager_BioProbe_GetCompatibleUpdates(ushort AAppCode, ushort AAppSubCode)
        {
            try
            {
                List<TS19> ANewFirmwareList = new List<TS19>();

                if (Settings_BioProbe != null && DeviceManager_FirmwareAutoUpdates != null)
                {
                    foreach (Velnoria_FirmwareAutoUpdateFile Item in DeviceManager_FirmwareAutoUpdates.Board_BioProbe)
                    {
                        if (Item.FirmwareAppCode == AAppCode && Item.FirmwareAppSubCode == AAppSubCode)
                        {
                            TS19 ANewFirmware = new TS19();
                            // The file is loaded here, so each call re-reads every matching file
                            // from disk.
                            if (ANewFirmware.LoadFromFile(Item.LocalFilePath).Length == 0)
                            {
                                ANewFirmwareList.Add(ANewFirmware);
                            }
                        }
                    }
                }

                return ANewFirmwareList;
            }
            catch { }

            return new List<TS19>();
        }

        /// <summary>
        /// Offers the newest matching firmware file when it is newer than the board's firmware, and
        /// sets ReaderInformation.FirmwareUpToDate on the way. It returns true only when the user
        /// accepts and the update flow has been started; a false result lets the caller go on with
        /// its own post-connection steps. Exceptions are swallowed and give false.
        /// </summary>
        private bool DeviceManager_BioProbe_CheckNewerFirmware()
        {
            try
            {
                // An AppCode of 0 or a missing firmware version means the board did not identify
                // itself, so no comparison is tried.
                if (Settings_BioProbe != null && (Settings_BioProbe.ReaderInformation.AppCode != 0) && Settings_BioProbe.ReaderInformation.FirmwareVersionAvailable)
                {
                    List<TS19> AvailableUpdatesList = DeviceManager_BioProbe_GetCompatibleUpdates(Settings_BioProbe.ReaderInformation.AppCode, Settings_BioProbe.ReaderInformation.AppSubCode);

                    if (AvailableUpdatesList.Count > 0)
                    {
                        // The code and sub-code filters repeat those applied to the catalogue
                        // entries, this time against the versions parsed from the S19 files
                        // themselves. Only files strictly newer than the present JoinedVersion
                        // remain.
                        List<TS19> NewFirmwareList = AvailableUpdatesList
                            .Where(x => x.Application.AppCode == Settings_BioProbe.ReaderInformation.AppCode)
                            .Where(x => x.Application.AppSubCode == Settings_BioProbe.ReaderInformation.AppSubCode)
                            .Where(x => x.Application.JoinedVersion > Settings_BioProbe.ReaderInformation.JoinedVersion)
                            .ToList();

                        // FirmwareUpToDate changes only when at least one compatible file exists.
                        // With no compatible files at all, the flag keeps its earlier value.
                        if (NewFirmwareList.Count > 0)
                        {
                            Settings_BioProbe.ReaderInformation.FirmwareUpToDate = false;
                            // Picks the highest version. For example, if the board is at
                            // JoinedVersion 100 and the files are at 90, 105 and 110, the list
                            // holds 105 and 110, and 110 is offered. With duplicates, the first
                            // file at the maximum wins.
                            ulong AMaxVersion = NewFirmwareList.Max(x => x.Application.JoinedVersion);
                            TS19 NewFirmwareFile = NewFirmwareList.FirstOrDefault(x => x.Application.JoinedVersion == AMaxVersion);

                            if (MessageBox.Show(
                                "Newer BioProbe board firmware version is available:\r\n   " + NewFirmwareFile.Application.VersionStr + "\r\n\r\nDo you want to update firmware now?",
                                "Firmware Update",
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Information,
                                MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                            {
                                DeviceManager_BioProbe_StartReaderUpdate(NewFirmwareFile);
                                return true;
                            }
                        }
                        else
                        {
                            Settings_BioProbe.ReaderInformation.FirmwareUpToDate = true;
                        }
                    }
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Runs the interactive BioProbe firmware update: it warns when the board is unknown or of
        /// another type, opens the file picker dialog, checks the chosen S19 file against the
        /// board, and hands it to the programming form. SuggestedLocalFirmwareUpdate may be null.
        /// Any exception ends the flow with an error box.
        /// </summary>
        private void DeviceManager_BioProbe_StartReaderUpdate(TS19 SuggestedLocalFirmwareUpdate)
        {
            try
            {
                // Lists the present firmware for the picker dialog; it stays empty unless the
                // board's AppCode is 6232.
                List<tPresentFirmwareListItem> Firmware = new List<tPresentFirmwareListItem>();

                if (Settings_BioProbe != null && (Settings_BioProbe.ReaderInformation.AppCode != 0) && Settings_BioProbe.ReaderInformation.FirmwareVersionAvailable)
                {
                    if (Settings_BioProbe.ReaderInformation.AppCode == 6232)
                    {
                        Firmware.Add(
                            new tPresentFirmwareListItem()
                            {
                                Firmware = TS19.TApplication.DecodeVersionStr(
                                            Settings_BioProbe.ReaderInformation.AppCode,
                                            Settings_BioProbe.ReaderInformation.AppSubCode,
                                            Settings_BioProbe.ReaderInformation.FirmwareVersionMajor,
                                            Settings_BioProbe.ReaderInformation.FirmwareVersionMinor,
                                            Settings_BioProbe.ReaderInformation.FirmwareVersionBuild),

                                UpToDate = Settings_BioProbe.ReaderInformation.FirmwareUpToDate
                            });
                    }
                    else
                    {
                        // Button2 (No) is the default here, so pressing Enter cancels rather than
                        // continues.
                        if (MessageBox.Show(
                            "Connected device type is different from the selected one in Device Manager.\r\nDo you want to continue and try to update BioProbe board firmware?",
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
                        "Device Managed was unable to read information from currently connected BioProbe board.\r\nDo you want to continue and try to update BioProbe board firmware?",
                        "Firmware Update",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Information,
                        MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                    {
                        return;
                    }
                }

                // Every compatible file path is offered to the picker. This reads
                // Settings_BioProbe even on the branch where the board information was not
                // available.
                List<string> ValidPaths = DeviceManager_BioProbe_GetCompatibleUpdates(Settings_BioProbe.ReaderInformation.AppCode, Settings_BioProbe.ReaderInformation.AppSubCode).Select(x => x.Application.ApplicationPath).ToList();

                // The initial path is the suggested file first, then the first compatible file,
                // and otherwise an empty string.
                string APath = "";
                if (SuggestedLocalFirmwareUpdate != null)
                {
                    APath = SuggestedLocalFirmwareUpdate.Application.ApplicationPath;
                }
                else if (ValidPaths.Count > 0)
                {
                    APath = ValidPaths[0];
                }

                string AFilter = ".s19 files (*.s19)|*.s19";

                FFirmwareUpdate AForm = new FFirmwareUpdate(
                    Firmware,
                    ValidPaths,
                    APath,
                    AFilter);


                // Lets the picker show a file's version string, or null when the file does not
                // load.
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


                // Lets the picker validate a file by returning the load result unchanged; an empty
                // result means the file is valid.
                AForm.ValidateFirmwareFile += new FFirmwareUpdate.ValidateFirmwareFileDelegate((string AFileName) =>
                {
                    TS19 S19File = new TS19();
                    return S19File.LoadFromFile(AFileName);
                });


                // The loop re-shows the same picker after a declined warning or an invalid file
                // (continue). It leaves on Cancel, when the user declines the erase prompt, or
                // once programming has been attempted (break).
                while (true)
                {
                    if (AForm.ShowDialog() == DialogResult.OK)
                    {
                        TS19 S19 = new TS19();
                        // The selection is reloaded here instead of trusting the picker's own
                        // validation, so S19 holds the parsed file used below.
                        if (AForm.SelectedFilePath != null && AForm.SelectedFilePath.Length > 0 && S19.LoadFromFile(AForm.SelectedFilePath).Length == 0)
                        {

                            // The three compatibility checks run only when the board identified
                            // itself. Declining any of them goes back to the picker instead of
                            // aborting.
                            if (Settings_BioProbe != null && (Settings_BioProbe.ReaderInformation.AppCode != 0) && Settings_BioProbe.ReaderInformation.FirmwareVersionAvailable)
                            {
                                if (S19.Application.AppCode != Settings_BioProbe.ReaderInformation.AppCode)
                                {
                                    if (MessageBox.Show(
                                        "Selected firmware is not compatible with the connected BioProbe board type.\r\n" +
                                        "Are you sure you want to program this firmware?",
                                        "Firmware Update",
                                        MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Information,
                                        MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                                    {
                                        continue;
                                    }
                                }

                                if (S19.Application.AppSubCode != Settings_BioProbe.ReaderInformation.AppSubCode)
                                {
                                    if (MessageBox.Show(
                                        "Selected firmware is designed for a different sensors type.\r\n" +
                                        "Are you sure you want to program this firmware?",
                                        "Firmware Update",
                                        MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Information,
                                        MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                                    {
                                        continue;
                                    }
                                }

                                // Only a strictly older version triggers the warning;
                                // reprogramming the same version passes without a prompt.
                                if (S19.Application.JoinedVersion < Settings_BioProbe.ReaderInformation.JoinedVersion)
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

                            if (MessageBox.Show(
                                "Updating firmware may erase BioProbe board memory.\r\n" +
                                "Do you want to continue now?",
                                "Firmware Update",
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Information,
                                MessageBoxDefaultButton.Button1) != DialogResult.Yes)
                            {
                                // Declining the erase warning leaves the whole flow rather than
                                // returning to the picker.
                                break;
                            }

                            // The programming form reuses the current port settings, asks this
                            // form whether it is connected, and sends through _doSendArray, so it
                            // shares the main form's open connection.
                            FormAppProg AppProg = new FormAppProg();
                            AppProg.S19 = S19;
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


                            // Incoming programming data is routed to the form only while its
                            // dialog is open. Removing a new delegate instance still detaches the
                            // one added, because delegates with the same target and method compare
                            // equal.
                            ApplicationProgrammingDataReceivedEvent += new ApplicationProgrammingDataReceivedDelegate(AppProg.DataReceivedEvent);


                            var ARes = AppProg.ShowDialog(this);

                            
                            ApplicationProgrammingDataReceivedEvent -= new ApplicationProgrammingDataReceivedDelegate(AppProg.DataReceivedEvent);

                            
                            // When the programming form asks for a reconnect, the connection is
                            // stopped and nothing else is attempted, including the settings
                            // re-read.
                            if (AppProg.F_ReconnectReq)
                            {
                                DoStop();
                                break;
                            }

                            if (ARes == DialogResult.OK)
                            {
                                if (IsConnected)
                                {
                                    DateTime AProgrammingEndTime = AppProg.ProgrammingEndTime;

                                    // Waits until two seconds after programming ended to give the
                                    // board time to restart. Settings are then reset and shown
                                    // without warnings before a fresh read.
                                    DoWaitWithProcessForm("Firmware Update", "Waiting for BioProbe board to finish restarting ...", AProgrammingEndTime.AddSeconds(2));

                                    Settings_BioProbe = new SettingsManager_BioProbe.tSettings();
                                    DeviceManager_BioProbe_UpdateParamsEvent?.Invoke(false);
                                    DeviceManager_BioProbeReader_GetSettingsAsync();
                                }
                                else
                                {
                                    // Once the link has dropped, the BioProbe connection routine
                                    // is run in its place.
                                    DeviceManager_BioProbe_DoUponConnection();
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

                    break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    "Error updating firmware:\r\n" + ex.Message,
                    "Firmware Update",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }
        #endregion

        #region BioProbe Board Reader User Interface

        #endregion

        #endregion


        #region Measuring Board Device Manager Implementation

        /// <summary>
        /// Builds the Measuring board side panel. Each Panel on the designer tab pages becomes an
        /// accordion section with its own checkbox, and the reader panel is filled with generated
        /// settings controls. A header with the board title and a refresh button goes on top. Both
        /// parts subscribe to the connection event so they enable or disable themselves, and each
        /// part swallows its own exceptions, so a failure in one can leave the panel half built.
        /// </summary>
        private void DeviceManager_MeasuringBoard_InitializeGUI(Panel APanel)
        {
            #region Accordion

            try
            {
                // The accordion is added before the header panel below; both are docked.
                APanel.Controls.Add(DeviceControlAccordion_MeasuringBoard);

                foreach (TabPage Item in tabControlDeviceControlMeasuringBoard.TabPages)
                {
                    foreach (Control ControlItem in Item.Controls)
                    {
                        if (ControlItem is Panel)
                        {
                            Panel APanelItem = ControlItem as Panel;

                            APanelItem.SuspendLayout();

                            // Settings controls go only into the panel whose name matches the
                            // reader panel. They are added in reverse array order.
                            if (APanelItem.Name.Equals(panelDeviceControlMeasuringBoardReader.Name))
                            {
                                var AAAA = DeviceManager_MeasuringBoard_InitializeSettings();
                                APanelItem.Controls.AddRange(AAAA.Reverse().ToArray());
                            }

                            CheckBox ANewCheckBox = DeviceManager_AddDeviceAccordionPanel(DeviceControlAccordion_MeasuringBoard, APanelItem, Item.Text);
                            DeviceControlAccordionControls_MeasuringBoard.Add(ANewCheckBox);

                            // The panel name in Tag is how the checked-changed handler tells which
                            // section was opened.
                            ANewCheckBox.Tag = APanelItem.Name;
                            ANewCheckBox.CheckedChanged += new EventHandler(DeviceManager_AccordionCheckBoxCheckedChanged);

                            APanelItem.ResumeLayout();

                            // Each section adds its own handler. On any connect or disconnect the
                            // section collapses; it can be opened only while connected and is
                            // drawn grey (166,166,166) when disconnected.
                            DeviceManager_MeasuringBoard_ConnectionEvent += new DeviceManager_ConnectionEventHandler((bool IsConnected) =>
                            {
                                ANewCheckBox.Checked = false;
                                ANewCheckBox.AutoCheck = IsConnected;
                                ANewCheckBox.ForeColor = IsConnected ? Color.White : Color.FromArgb(255, 166, 166, 166);
                            });
                        }
                    }
                }
            }
            catch { }

            #endregion

            #region Connection flow

            
            try
            {
                Panel AConnectionPanel = new Panel();
                AConnectionPanel.Dock = DockStyle.Top;
                AConnectionPanel.Padding = new Padding(5, 2, 5, 0);
                AConnectionPanel.Size = new System.Drawing.Size(100, 32);
                AConnectionPanel.TabIndex = 0;

                APanel.Controls.Add(AConnectionPanel);

                Panel AConnectionPanel_TitlePanel = new Panel();
                AConnectionPanel_TitlePanel.Dock = DockStyle.Fill;
                AConnectionPanel_TitlePanel.BackColor = VelnoriaColorTable.Pantone533C();
                AConnectionPanel_TitlePanel.Padding = new Padding(10, 0, 18, 0);
                AConnectionPanel_TitlePanel.TabIndex = 0;

                AConnectionPanel.Controls.Add(AConnectionPanel_TitlePanel);

                VelnoriaLabel_DeviceType ATitleLabel = new VelnoriaLabel_DeviceType();
                // The title comes from a fixed entry in the reader type string table.
                ATitleLabel.Text = tReader.ReaderTypeStr[14];
                ATitleLabel.BackColor = Color.Transparent;
                ATitleLabel.Dock = DockStyle.Fill;
                ATitleLabel.TabIndex = 0;

                AConnectionPanel_TitlePanel.Controls.Add(ATitleLabel);


                Button RefreshButton = new Button();
                RefreshButton.BackColor = Color.Transparent;
                RefreshButton.ForeColor = Color.Transparent;
                RefreshButton.FlatAppearance.MouseDownBackColor = VelnoriaColorTable.Pantone533C();
                RefreshButton.FlatAppearance.MouseOverBackColor = VelnoriaColorTable.Pantone533C();
                RefreshButton.Dock = DockStyle.Right;
                RefreshButton.FlatAppearance.BorderSize = 0;
                RefreshButton.FlatStyle = FlatStyle.Flat;
                RefreshButton.Image = global::DeviceMan.Properties.Resources.Refresh;
                RefreshButton.Location = new Point(276, 0);
                RefreshButton.Size = new Size(32, 32);
                RefreshButton.TabIndex = 1;
                RefreshButton.UseVisualStyleBackColor = true;
                RefreshButton.Click += new EventHandler((object sender, EventArgs e) =>
                {
                    DeviceManager_MeasuringBoard_RefreshSettings();
                });



                AConnectionPanel_TitlePanel.Controls.Add(RefreshButton);


                // While disconnected, the title is disabled and the refresh button is hidden, so a
                // refresh can only be requested on a live connection.
                DeviceManager_MeasuringBoard_ConnectionEvent += new DeviceManager_ConnectionEventHandler((bool IsConnected) =>
                {
                    ATitleLabel.Enabled = IsConnected;
                    RefreshButton.Visible = IsConnected;
                });
            }
            catch { }

            #endregion
        }






        /// <summary>
        /// Reads the Measuring board settings the first time the reader section is opened. It reads
        /// only when the current settings are not all valid and have not yet been checked; opening
        /// other sections or closing one does nothing.
        /// </summary>
        private void DeviceManager_MeasuringBoard_AccordionCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (sender is CheckBox)
                {
                    CheckBox ACheckBox = sender as CheckBox;

                    if (ACheckBox != null)
                    {
                        if (ACheckBox.Tag is string)
                        {
                            string PanelControlName = ACheckBox.Tag as string;

                            if (PanelControlName != null)
                            {
                                if (PanelControlName.Equals(panelDeviceControlMeasuringBoardReader.Name) &&
                                    ACheckBox.Checked &&
                                   !Settings_MeasuringBoard.AllValid &&
                                   !Settings_MeasuringBoard.SettingsChecked)
                                {
                                    DeviceManager_MeasuringBoard_GetSettingsAsync();
                                }
                            }
                        }
                    }
                }
            }
            catch { }
        }



        private void DeviceManager_MeasuringBoard_SystemTimerTick()
        {
            // Only forwards the system timer tick to whatever has subscribed to the Measuring
            // board timer event.
            DeviceManager_MeasuringBoard_SystemTimerEvent?.Invoke();
        }

        /// <summary>
        /// Sets up a newly connected Measuring board. The low-level protocol is enabled before
        /// anything listens, and the connection event unlocks the UI. Settings are cleared and
        /// shown without warnings before the blocking settings read starts, so the controls never
        /// show the previous board's values.
        /// </summary>
        private void DeviceManager_MeasuringBoard_DoUponConnection()
        {
            F_EnableVelnoriaLowLevelProtocol = true;

            DeviceManager_MeasuringBoard_ConnectionEvent?.Invoke(true);

            Settings_MeasuringBoard = new SettingsManager_MeasuringBoard.tSettings();
            DeviceManager_MeasuringBoard_UpdateParamsEvent?.Invoke(false);

            DeviceManager_MeasuringBoard_GetSettingsAsync();
        }

        /// <summary>
        /// Reverses the connection steps. Controls are reset to empty settings without warnings,
        /// and nothing is read.
        /// </summary>
        private void DeviceManager_MeasuringBoard_DoUponDisconnection()
        {
            F_EnableVelnoriaLowLevelProtocol = false;

            DeviceManager_MeasuringBoard_ConnectionEvent?.Invoke(false);

            Settings_MeasuringBoard = new SettingsManager_MeasuringBoard.tSettings();
            DeviceManager_MeasuringBoard_UpdateParamsEvent?.Invoke(false);
        }

        /// <summary>
        /// Collapses every accordion section; entering and leaving the tab do the same thing, and
        /// null entries are skipped.
        /// </summary>
        private void DeviceManager_MeasuringBoard_DoUponEnteringDMTab()
        {
            foreach (var Item in DeviceControlAccordionControls_MeasuringBoard)
            {
                if (Item != null)
                {
                    Item.Checked = false;
                }
            }
        }

        private void DeviceManager_MeasuringBoard_DoUponLeavingDMTab()
        {
            foreach (var Item in DeviceControlAccordionControls_MeasuringBoard)
            {
                if (Item != null)
                {
                    Item.Checked = false;
                }
            }
        }


        /// <summary>
        /// These three methods forward received data to the current subscribers. During a settings
        /// read those subscribers include the reading routine's handlers.
        /// </summary>
        private void DeviceManager_MeasuringBoard_ProcessReceived(string AString)
        {
            DeviceManager_MeasuringBoard_DataReceivedEvent?.Invoke(AString);
        }

        private void DeviceManager_MeasuringBoard_ProcessByteReceived(byte AByte)
        {
            DeviceManager_MeasuringBoard_ByteReceivedEvent?.Invoke(AByte);
        }

        private void DeviceManager_MeasuringBoard_ProcessLowLevelReceived(byte[] ABuffer)
        {
            DeviceManager_MeasuringBoard_LowLevelDataReceivedEvent?.Invoke(ABuffer);
        }

        /// <summary>
        /// Unlike the connection path, this does not raise UpdateParams before reading, so the
        /// controls keep the old values until the read finishes.
        /// </summary>
        private void DeviceManager_MeasuringBoard_RefreshSettings()
        {
            Settings_MeasuringBoard = new SettingsManager_MeasuringBoard.tSettings();
            DeviceManager_MeasuringBoard_GetSettingsAsync();
        }

        /// <summary>
        /// Creates the reader panel controls in display order; AIndex++ gives them the indices 0,
        /// 1, 2 and 3. Only the output format combo box is refreshed afterwards through
        /// UpdateParams.
        /// </summary>
        private Control[] DeviceManager_MeasuringBoard_InitializeSettings()
        {
            int AIndex = 0;

            SettingsManager_Layouts.ComboBoxParameter OutputFormatParam = new SettingsManager_Layouts.ComboBoxParameter
            (
                AIndex++,
                Settings_MeasuringBoard.OutputFormat,
                (SettingsParam, SetValue) =>
                {
                    // The parameter builds its own command text from the chosen value, and that
                    // text is sent as is.
                    DoSendString(SettingsParam.Command(SetValue));
                }
            );

            
            SettingsManager_Layouts.SingleButtonCommand BoardCalibCommand = new SettingsManager_Layouts.SingleButtonCommand
            (
                AIndex++,
                "Start Board Calibration",
                () =>
                {
                    // Fixed commands are sent with a trailing carriage return.
                    DoSendString("CAL\r");
                }
            );


            SettingsManager_Layouts.SingleButtonParameter ReportFullStatusParameter = new SettingsManager_Layouts.SingleButtonParameter
            (
                AIndex++,
                "Report Full Status",
                "Send",
                _ =>
                {
                    DoSendString("RFS\r");
                }
            );

            SettingsManager_Layouts.SingleButtonParameter DeviceManager_MeasuringBoard_FirmwareUpdateParameter = new SettingsManager_Layouts.SingleButtonParameter
            (
                AIndex++,
                "Firmware Update:",
                "Update",
                (AButtonText) =>
                {
                    // Passing null supplies no suggested firmware file.
                    DeviceManager_MeasuringBoard_StartReaderUpdate(null);
                }
            );


            // Each call to this method adds another handler to UpdateParams, so it is meant to run
            // once, when the panel is built.
            DeviceManager_MeasuringBoard_UpdateParamsEvent += new DeviceManager_UpdateParamsEventHandler((bool F_ShowWarnings) =>
            {
                OutputFormatParam.UpdateValue(Settings_MeasuringBoard.OutputFormat, F_ShowWarnings);
            });


            return new Control[]
            {
                OutputFormatParam,
                BoardCalibCommand,
                ReportFullStatusParameter,
                DeviceManager_MeasuringBoard_FirmwareUpdateParameter
            };
        }

        /// <summary>
        /// Same flow as the BioProbe settings read, with the Measuring board events and settings.
        /// Afterwards it only offers a firmware update; there is no clock check. The firmware
        /// check's result is ignored.
        /// </summary>
        private void DeviceManager_MeasuringBoard_GetSettingsAsync()
        {
            var ASettingsReadingCancellationToken = new CancellationTokenSource();


            AProcessForm = new FProcess("Measuring Board Settings")
            {
                Message = "Reading present Measuring board settings...",
                OnCancel = () => {
                    AProcessForm.SetMessage("Cancelling...");
                    ASettingsReadingCancellationToken.Cancel();
                    return false;
                }
            };



            MainForm.tCombinedDataReceivedEvent APar = SettingsManager_MeasuringBoard.StartReadingSettingsAsync
                (
                    ASettingsReadingCancellationToken.Token,
                    (AByte) =>
                    {
                        DoThreadSendByte(AByte);
                    },
                    (AString) =>
                    {
                        DoThreadSendString(AString);
                    },
                    (IsActive) =>
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            AProcessForm?.AnimationVisible(IsActive);
                        }));
                    },
                    (ASettings) =>
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            AProcessForm?.Close();
                        }));

                        this.Invoke(new MethodInvoker(() =>
                        {
                            Settings_MeasuringBoard = ASettings;

                            DeviceManager_MeasuringBoard_UpdateParamsEvent?.Invoke(true);

                            if (!ASettings.AllValid)
                            {
                                MessageBox.Show(
                                    ASettings.ErrorMessage + "\r\n\r\nDisplayed settings may be inaccurate.",
                                    "Measuring Board Settings",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                            }

                            // The firmware check is skipped while live diagnostics are running, as
                            // in the BioProbe path.
                            if (!F_LiveDiagsActive)       //Cause conflicts with Live Diags
                            {
                                DeviceManager_MeasuringBoard_CheckNewerFirmware();
                            }
                        }));
                    });


            DeviceManager_MeasuringBoard_DataReceivedEvent += APar.DataReceivedEvent;
            DeviceManager_MeasuringBoard_LowLevelDataReceivedEvent += APar.LowLevelDataReceivedEvent;

            // Blocks until the completion callback closes the dialog; the handlers are attached
            // only for that span.
            AProcessForm.ShowDialog();

            DeviceManager_MeasuringBoard_DataReceivedEvent -= APar.DataReceivedEvent;
            DeviceManager_MeasuringBoard_LowLevelDataReceivedEvent -= APar.LowLevelDataReceivedEvent;
        }

        #endregion
    }
}
