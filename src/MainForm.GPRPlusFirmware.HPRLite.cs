/*
 * Handles two readers from the main form. For the GPR Plus it runs a firmware update: it checks a
 * chosen .hex file, sends the reader command strings over the link, copies the image and runs an
 * external bootloader program. For the HPR Lite it builds the device-manager panel. InitializeGUI
 * builds accordion sections from per-panel settings initializers; each control's setter sends a
 * command string, and each initializer subscribes to UpdateParamsEvent so its controls refresh
 * from Settings_HPRLite. Connection, disconnection and the refresh button replace Settings_HPRLite
 * with a new object and raise the events; connection and refresh also start an asynchronous
 * settings download.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.IO.Ports;
using System.Management;
using System.Linq;
using System.Media;
using System.Threading.Tasks;
using System.Windows.Forms;
using static DeviceMan.SettingsManager_Layouts;
using static DeviceMan.SettingsManager_GPRPlus;
using static DeviceMan.SettingsManager_HPRLite;

#pragma warning disable CA1416

namespace DeviceMan
    {
    public partial class MainForm : Form
        {
        //----------------------------------------------------------------------------------------------
        // GPR Plus Reader
        //----------------------------------------------------------------------------------------------

        void DeviceManager_GPRPlus_StartReaderUpdate(bool F_ManualUpdate, tHIDFirmwareUpdate SuggestedLocalFirmwareUpdate)
            {
            // The steps run in order: guard checks, dialog setup, then a loop that reopens the
            // file dialog until the user cancels or a valid file starts the background update.
            // Each guard reports through a message box and returns before the dialog opens.
            try
                {
                // Firmware update is refused unless IsSerialConnected reports a link; the message
                // asks for the USB cable.
                if (!IsSerialConnected())
                    {
                    MessageBox.Show(
                        "USB cable connection required to update firmware in GPR Plus reader.",
                        "Firmware Update",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                    return;
                    }

                // Settings_GPRPlus holds the connected reader's information. Without it there is
                // no part number to pass to validation and no present version for the downgrade
                // check below.
                if (Settings_GPRPlus == null)
                    {
                    MessageBox.Show(
                        "Connected reader information not available.\r\nReconnect reader before updating firmware.",
                        "Firmware Update",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                    return;
                    }

                // An empty part number blocks programming, because every validation call below is
                // given this part number.
                if (Settings_GPRPlus.ReaderInformation.PartNumber.Length == 0)
                    {
                    MessageBox.Show(
                        DeviceManager_MissingPartNumberMessage + "\r\nFirmware programming is disabled to prevent reader mulfunction.",
                        "Firmware Update",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                    return;
                    }

                // When the reader's version is unknown the user may still go on. The default
                // button is No, so pressing Enter cancels.
                if (!Settings_GPRPlus.ReaderInformation.FirmwareVersionAvailable &&
                    (MessageBox.Show(
                         DeviceManager_MissingFirmvareVersionMessage + "\r\nDo you want to update firmware?",
                         "Firmware Update",
                         MessageBoxButtons.YesNo,
                         MessageBoxIcon.Asterisk,
                         MessageBoxDefaultButton.Button2) != DialogResult.Yes))
                    return;

                // The dialog's present-firmware list has one entry describing the connected
                // reader, for example "GPR Plus, <part>, v.<version>", along with its up-to-date
                // flag.
                List<tPresentFirmwareListItem> PresentFirmwareList = new List<tPresentFirmwareListItem>();
                PresentFirmwareList.Add(new tPresentFirmwareListItem()
                    {
                    Firmware = "GPR Plus, " + Settings_GPRPlus.ReaderInformation.PartNumber + ", v." +
                               Settings_GPRPlus.ReaderInformation.VersionStr,
                    UpToDate = Settings_GPRPlus.ReaderInformation.FirmwareUpToDate
                    }
                );

                // Only the file paths are passed to the dialog;
                // DeviceManager_GPRPlus_GetCompatibleUpdates decides which local updates qualify.
                List<string> LocalUpdateFiles = DeviceManager_GPRPlus_GetCompatibleUpdates().Select(x => x.UpdateFilePath).ToList();

                string InitialFilePath = "";
                // The file is chosen in this order: the caller's suggested update, then the first
                // compatible local file, otherwise an empty path.
                if (SuggestedLocalFirmwareUpdate != null)
                    InitialFilePath = SuggestedLocalFirmwareUpdate.UpdateFilePath;
                else if (LocalUpdateFiles.Count > 0)
                    InitialFilePath = LocalUpdateFiles[0];

                string Filter = ".hex files (*.hex)|*.hex";

                using FFirmwareUpdate FormFirmwareUpdate = new FFirmwareUpdate(
                    PresentFirmwareList,
                    LocalUpdateFiles,
                    InitialFilePath,
                    Filter);

                // The dialog calls this to label a file. It returns a description only when
                // validation gives an empty error string and a non-null update object; otherwise
                // it returns null.
                FormFirmwareUpdate.FormatUpdateDescription += (AFileName) =>
                    {
                    tHIDFirmwareUpdate AFirmwareUpdate;
                    string PartNumber = Settings_GPRPlus.ReaderInformation.PartNumber;
                    if (DeviceManager_GPRPlus_ValidateFirmwareFile(AFileName, PartNumber, out AFirmwareUpdate).Length == 0 &&
                        AFirmwareUpdate != null)
                        return "GPR Plus, " +
                            AFirmwareUpdate.PCBAPartNumber + ", v." +
                            AFirmwareUpdate.VersionStr + ", Released " +
                            AFirmwareUpdate.ReleaseDate.ToShortDateString();

                    return null;
                    };

                // Returns the validator's error text. An empty string means the file is
                // acceptable, which is the same test the selection check below applies.
                FormFirmwareUpdate.ValidateFirmwareFile += (AFileName) =>
                    {
                    tHIDFirmwareUpdate AFirmwareUpdate;
                    string PartNumber = Settings_GPRPlus.ReaderInformation.PartNumber;
                    return DeviceManager_GPRPlus_ValidateFirmwareFile(AFileName, PartNumber, out AFirmwareUpdate);
                    };

                // The loop reopens the dialog after a declined downgrade (through continue) or
                // after an invalid selection (the message, then the loop repeats). It ends on
                // cancel or right after the update task starts.
                while (true)
                    {
                    if (FormFirmwareUpdate.ShowDialog() != DialogResult.OK)
                        break;

                    if (FormFirmwareUpdate.SelectedFilePath != null && FormFirmwareUpdate.SelectedFilePath.Length > 0)
                        {
                        tHIDFirmwareUpdate AFirmwareUpdate;
                        string PartNumber = Settings_GPRPlus.ReaderInformation.PartNumber;
                        if (DeviceManager_GPRPlus_ValidateFirmwareFile(FormFirmwareUpdate.SelectedFilePath,
                                PartNumber, out AFirmwareUpdate).Length == 0 &&
                            AFirmwareUpdate != null)
                            {
                            // JoinedVersion compares the versions as single numbers, so an older
                            // file needs explicit confirmation. Answering No goes back to the
                            // dialog.
                            if (AFirmwareUpdate.JoinedVersion < Settings_GPRPlus.ReaderInformation.JoinedVersion)
                                {
                                if (MessageBox.Show(
                                        "Selected firmware version is older than present version.\r\nAre you sure you want to program an older version?",
                                        "Firmware Update",
                                        MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Asterisk,
                                        MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                                    continue;
                                }

                            // The chosen path is stored on the update object because the
                            // background task reads it from there, both for the copy and to spare
                            // the file from deletion.
                            AFirmwareUpdate.UpdateFilePath = FormFirmwareUpdate.SelectedFilePath;

                            // Strings the reader sends during the update are queued here by the
                            // handler below, so the background task can drain them. The handler is
                            // removed in the task's finally block.
                            ConcurrentQueue<string> RecQueueGPRPlus = new ConcurrentQueue<string>();

                            var OnDataReceived = new DeviceManager_DataReceivedEventHandler(
                                delegate(string AString) { RecQueueGPRPlus.Enqueue(AString); });

                            DeviceManager_GPRPlus_DataReceivedEvent += OnDataReceived;

                            // Runs the reader-side sequence off the UI thread, and all UI work
                            // inside goes through Invoke. The dialog loop breaks right after
                            // starting the task, so this method returns while the update is still
                            // running.
                            Task.Factory.StartNew(async () =>
                                {
                                try
                                    {
                                    string s;
                                    //Flush out initial events
                                    try
                                        {
                                        //Could be "HardwareError.\r>"... so flush will include \r
                                        DoThreadSendByte((byte) '\r');

                                        // Drains queued replies until the queue stays empty across
                                        // a 100 ms wait. For example, if replies arrive at 0, 80
                                        // and 150 ms, the loop keeps going and exits about 100 ms
                                        // after the last one is dequeued.
                                        while (true)
                                            {
                                            if (!RecQueueGPRPlus.TryDequeue(out s))
                                                {
                                                await Task.Delay(100);
                                                if (!RecQueueGPRPlus.TryDequeue(out s))
                                                    break;
                                                }
                                            }

                                        // Two command strings are sent, each followed by a 500 ms
                                        // delay before the next step.
                                        DoThreadSendString("++\r\n");
                                        await Task.Delay(500);
                                        DoThreadSendString("boot\r\n");
                                        await Task.Delay(500);

                                        // DoStop runs on the UI thread through Invoke, which
                                        // blocks this task until DoStop returns.
                                        Invoke(new MethodInvoker(() => { DoStop(); }));

                                        // The bootloader is started from the current directory and
                                        // the firmware is copied there as gprfw.hex, so every .hex
                                        // file in that folder but the selected one is deleted first
                                        // to leave only the selected image. Files that cannot be
                                        // deleted are skipped.
                                        DirectoryInfo TheFolder = new DirectoryInfo(Directory.GetCurrentDirectory());
                                        // The full path of the selected file, compared without
                                        // regard to case so that this file is never deleted in the
                                        // passes below, even if it lies in the working folder.
                                        string ASelectedFile = Path.GetFullPath(AFirmwareUpdate.UpdateFilePath);

                                        foreach (FileInfo file in TheFolder.GetFiles("*.hex").ToArray())
                                            {
                                            if (string.Equals(file.FullName, ASelectedFile, StringComparison.OrdinalIgnoreCase))
                                                continue;
                                            try
                                                {
                                                File.Delete(file.FullName);
                                                }
                                            catch
                                                {
                                                }
                                            }

                                        // Both streams are disposed when the copy completes, so
                                        // gprfw.hex is closed before the delay and the bootloader
                                        // start.
                                        using (var sourceFile = File.OpenRead(AFirmwareUpdate.UpdateFilePath))
                                        using (var destinationFile = File.OpenWrite("gprfw.hex"))
                                            await sourceFile.CopyToAsync(destinationFile);

                                        await Task.Delay(500);

                                        // HIDBootLoader.exe is started by file name only. The
                                        // process object is disposed when the task's try block
                                        // ends.
                                        using var p = Process.Start("HIDBootLoader.exe");
                                        // The wait runs on the UI thread and pumps messages with
                                        // DoEvents until the bootloader exits. The form stays
                                        // responsive while this task stays blocked inside Invoke.
                                        Invoke(new MethodInvoker(() =>
                                            {
                                            while (!p.HasExited)
                                                Application.DoEvents();
                                            }));

                                        // After the bootloader exits, the same pass removes every
                                        // .hex file except the selected one. This includes the
                                        // gprfw.hex copy unless that is the selected file itself.
                                        foreach (FileInfo file in TheFolder.GetFiles("*.hex").ToArray())
                                            {
                                            if (string.Equals(file.FullName, ASelectedFile, StringComparison.OrdinalIgnoreCase))
                                                continue;
                                            try
                                                {
                                                File.Delete(file.FullName);
                                                }
                                            catch
                                                {
                                                }
                                            }

                                        // Reached once the bootloader process has exited, whatever
                                        // its outcome.
                                        Invoke(new MethodInvoker(() =>
                                            {
                                            MessageBox.Show(
                                                "Firmware update complete.",
                                                "Firmware Update",
                                                MessageBoxButtons.OK,
                                                MessageBoxIcon.Asterisk);

                                            }));
                                        }
                                    catch (Exception Ex)
                                        {
                                        // Any exception in the sequence (sending, copying,
                                        // deleting or starting the bootloader) is shown on the UI
                                        // thread.
                                        Invoke(new MethodInvoker(() =>
                                            {
                                            MessageBox.Show(
                                                "Error updating firmware:\r\n" + Ex.Message,
                                                "Firmware Update",
                                                MessageBoxButtons.OK,
                                                MessageBoxIcon.Hand);
                                            }));
                                        }
                                    }
                                finally
                                    {
                                    // Unsubscribing in finally detaches the queue handler whether
                                    // the sequence succeeded or threw.
                                    DeviceManager_GPRPlus_DataReceivedEvent -= OnDataReceived;
                                    }
                                });
                            // Leaves the dialog loop once the task has been started.
                            break;
                            }
                        }

                    // Reached for an empty selection or a file that fails validation; the loop
                    // then shows the dialog again.
                    MessageBox.Show(
                        DeviceManager_InvalidFirmwareMessage,
                        "Firmware Update",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);

                    }
                }
            catch (Exception Ex)
                {
                // Catches exceptions raised on the UI thread during the checks and the dialog.
                // Exceptions inside the background task are reported by the task itself.
                MessageBox.Show(
                    "Error updating firmware:\r\n" + Ex.Message,
                    "Firmware Update",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                }
            }

        //----------------------------------------------------------------------------------------------
        // HPR Lite Reader
        //----------------------------------------------------------------------------------------------

        void DeviceManager_HPRLite_InitializeGUI(Panel APanel /*panelTabMenu*/)
            {
            // Builds the HPR Lite menu in two separately guarded blocks: the accordion sections,
            // then the title strip. Exceptions in either block are swallowed, so a failure in the
            // first does not stop the second.
            try
                {
                APanel.Controls.Add(DeviceControlAccordion_HPRLite);

                // Each Panel on each tab page becomes one accordion section, captioned with the
                // tab page's text.
                foreach (TabPage tabpage in tabControlDeviceControlHPRLite.TabPages)
                    {
                    foreach (Control control in tabpage.Controls)
                        {
                        if (control is Panel)
                            {
                            Panel panel = control as Panel;

                            // Layout stays suspended while the settings controls are added and the
                            // section is wired, and resumes afterwards.
                            panel.SuspendLayout(); //saves time filling sections

                            if (panel.Name.Equals(panelDeviceControlHPRLiteReader.Name))
                                {
                                // Each initializer returns its controls in display order, and they
                                // are added reversed. The initializer also subscribes those
                                // controls to the update and date/time events.
                                panel.Controls.AddRange(DeviceManager_HPRLiteReader_InitializeSettings().Reverse().ToArray());
                                }
                            else if (panel.Name.Equals(panelDeviceControlHPRLiteComm.Name))
                                {
                                panel.Controls.AddRange(DeviceManager_HPRLiteComm_InitializeSettings().Reverse().ToArray());
                                }
                            else if (panel.Name.Equals(panelDeviceControlHPRLiteMemory.Name))
                                {
                                panel.Controls.AddRange(DeviceManager_HPRLiteMemory_InitializeSettings().Reverse().ToArray());
                                }
                            else if (panel.Name.Equals(panelDeviceControlHPRLiteReports.Name))
                                {
                                panel.Controls.AddRange(DeviceManager_HPRLiteReports_InitializeSettings().Reverse().ToArray());
                                }

                            // The accordion helper creates the checkbox that expands this panel
                            // inside DeviceControlAccordion_HPRLite.
                            CheckBox ANewCheckBox = DeviceManager_AddDeviceAccordionPanel(
                                DeviceControlAccordion_HPRLite, panel, tabpage.Text);

                            // Kept in this list so that entering or leaving the tab can collapse
                            // every section.
                            DeviceControlAccordionControls_HPRLite.Add(ANewCheckBox);

                            // The panel name goes into Tag so checked-changed handlers can tell
                            // which section was toggled.
                            ANewCheckBox.Tag = panel.Name;

                            ANewCheckBox.CheckedChanged += DeviceManager_AccordionCheckBoxCheckedChanged;

                            panel.ResumeLayout();

                            // On every connection change the section collapses. It can be expanded
                            // only while connected, and its caption turns grey while disconnected.
                            DeviceManager_HPRLite_ConnectionEvent += (bool IsConnected) =>
                                {
                                ANewCheckBox.Checked = false;
                                ANewCheckBox.AutoCheck = IsConnected;
                                ANewCheckBox.ForeColor = IsConnected ? Color.White : Color.FromArgb(255, 166, 166, 166);
                                };

                            if(panel.Name.Equals(panelDeviceControlHPRLiteReader.Name))
                                {
                                // Only the reader section's caption shows the date/time state:
                                // white when correct, red when not, and grey while disconnected
                                // regardless of the time.
                                DeviceManager_HPRLite_DateTimeCorrectEvent += (bool IsCorrect) =>
                                    {
                                    ANewCheckBox.ForeColor =
                                        this.IsConnected ? (IsCorrect ? Color.White : Color.Red) : Color.FromArgb(255, 166, 166, 166);
                                    };

                                // Raised once with true, so the caption starts white and the
                                // set-date button starts with its normal prompt. The button's
                                // subscription was made by the initializer call above for this
                                // same panel.
                                DeviceManager_HPRLite_DateTimeCorrectEvent?.Invoke(true);
                                }
                            }
                        }
                    }
                }
            catch
                {
                }

            //-------------------------------------------------------------------------------

            try
                {
                // The title strip is a 32-pixel band docked at the top, and it holds a tinted
                // panel that fills it.
                Panel PanelMenuTitleStrip = new Panel();
                PanelMenuTitleStrip.Dock = DockStyle.Top;
                PanelMenuTitleStrip.Padding = new Padding(5, 2, 5, 0);
                PanelMenuTitleStrip.Size = new Size(100, 32);
                PanelMenuTitleStrip.TabIndex = 0;
                APanel.Controls.Add(PanelMenuTitleStrip);

                Panel PanelMenuTitleTint = new Panel();
                PanelMenuTitleTint.Dock = DockStyle.Fill;
                PanelMenuTitleTint.BackColor =
                    VelnoriaColorTable.Pantone533C(255);
                PanelMenuTitleTint.Padding = new Padding(10, 0, 18, 0);
                PanelMenuTitleTint.TabIndex = 0;
                PanelMenuTitleStrip.Controls.Add(PanelMenuTitleTint);

                VelnoriaLabel_DeviceType TitleLabelDeviceManager = new VelnoriaLabel_DeviceType();
                // The caption is the reader-type name, indexed by the HPRLite enum value.
                TitleLabelDeviceManager.Text = tReader.ReaderTypeStr[(int)tReader.ReaderType.HPRLite];
                TitleLabelDeviceManager.BackColor = Color.Transparent;
                TitleLabelDeviceManager.Dock = DockStyle.Fill;
                TitleLabelDeviceManager.TabIndex = 0;
                PanelMenuTitleTint.Controls.Add(TitleLabelDeviceManager);

                // The flat, borderless refresh button keeps the tint colour on hover and press, so
                // only its image shows.
                Button RefreshButton = new Button();
                RefreshButton.BackColor = Color.Transparent;
                RefreshButton.ForeColor = Color.Transparent;
                RefreshButton.FlatAppearance.MouseDownBackColor = VelnoriaColorTable.Pantone533C(255);
                RefreshButton.FlatAppearance.MouseOverBackColor = VelnoriaColorTable.Pantone533C(255);
                RefreshButton.Dock = DockStyle.Right;
                RefreshButton.FlatAppearance.BorderSize = 0;
                RefreshButton.FlatStyle = FlatStyle.Flat;
                RefreshButton.Image = Properties.Resources.Refresh;
                RefreshButton.Location = new Point(276, 0);
                RefreshButton.Size = new Size(32, 32);
                RefreshButton.TabIndex = 1;
                RefreshButton.UseVisualStyleBackColor = true;
                RefreshButton.Click += (object sender, EventArgs e) =>
                {
                // Discards the current settings and downloads them again.
                DeviceManager_HPRLite_RefreshSettings();
                };

                PanelMenuTitleTint.Controls.Add(RefreshButton);

                // The title dims and the refresh button hides while no reader is connected.
                DeviceManager_HPRLite_ConnectionEvent += (bool IsConnected) =>
                    {
                    TitleLabelDeviceManager.Enabled = IsConnected;
                    RefreshButton.Visible = IsConnected;
                    };
                }
            catch
                {
                }
            }
        /// <summary>
        /// Loads settings lazily: when one of the four HPR Lite sections is expanded and
        /// Settings_HPRLite is neither fully valid nor already checked, a download starts.
        /// Collapsing a section, other tags and other senders do nothing, and exceptions are
        /// swallowed.
        /// </summary>
        private void DeviceManager_HPRLite_AccordionCheckBoxCheckedChanged(object sender, EventArgs e)
            {
            try
                {
                CheckBox TheCheckBox;
                if (sender is CheckBox)
                    {
                    TheCheckBox = sender as CheckBox;
                    if (TheCheckBox != null && TheCheckBox.Tag is string TheString)
                        {
                        if (TheString != null)
                            {
                            if (TheString.Equals(panelDeviceControlHPRLiteReader.Name) ||
                                TheString.Equals(panelDeviceControlHPRLiteComm.Name) ||
                                TheString.Equals(panelDeviceControlHPRLiteMemory.Name) ||
                                TheString.Equals(panelDeviceControlHPRLiteReports.Name))
                                {
                                // Both flags must be false. Once the settings are all valid or
                                // already checked, expanding another section does not fetch again.
                                if (TheCheckBox.Checked && !Settings_HPRLite.AllValid &&
                                    !Settings_HPRLite.SettingsChecked)
                                    {
                                    DeviceManager_HPRLiteReader_GetSettingsAsync();
                                    }
                                }
                            }
                        }
                    }
                }
            catch
                {
                }
            }

        /// <summary>
        /// The tick does nothing for the HPR Lite reader.
        /// </summary>
        void DeviceManager_HPRLite_SystemTimerTick()
            {
            }

        /// <summary>
        /// The order matters. The connection event first enables the section checkboxes; then the
        /// settings are replaced and the controls repainted from the new object; only then does the
        /// download begin.
        /// </summary>
        void DeviceManager_HPRLite_DoUponConnection()
            {
            DeviceManager_HPRLite_ConnectionEvent?.Invoke(true);

            //Initiate downloading settings from new connected HPR Lite reader.

            Settings_HPRLite = new SettingsManager_HPRLite.tSettings();

            DeviceManager_HPRLite_UpdateParamsEvent?.Invoke(false);

            // The copy-to-drive command is enabled only while F_BT_Opened is set. This reads the
            // field that the Memory initializer assigns.
            CopyEntireMemoryCommand.Enabled = F_BT_Opened;

            DeviceManager_HPRLiteReader_GetSettingsAsync();
            }

        /// <summary>
        /// Mirrors connection handling but starts no download, so the controls show the reset
        /// settings.
        /// </summary>
        void DeviceManager_HPRLite_DoUponDisconnection()
            {
            DeviceManager_HPRLite_ConnectionEvent?.Invoke(false);

            Settings_HPRLite = new SettingsManager_HPRLite.tSettings();

            DeviceManager_HPRLite_UpdateParamsEvent?.Invoke(false);
            }

        void DeviceManager_HPRLite_DoUponEnteringDMTab()
            {
            // Collapses every HPR Lite section; null entries are skipped.
            foreach (CheckBox checkbox in DeviceControlAccordionControls_HPRLite)
                {
                if (checkbox != null)
                    checkbox.Checked = false;
                }
            }

        /// <summary>
        /// The same collapse as on entering, so no section stays open when the tab is left.
        /// </summary>
        void DeviceManager_HPRLite_DoUponLeavingDMTab()
            {
            foreach (CheckBox checkbox in DeviceControlAccordionControls_HPRLite)
                {
                if(checkbox != null)
                    checkbox.Checked = false;
                }
            }

        /// <summary>
        /// Received strings are only forwarded to whatever handlers are attached to the event.
        /// </summary>
        void DeviceManager_HPRLite_ProcessReceived(string AString)
            {
            DeviceManager_HPRLite_DataReceivedEvent?.Invoke(AString);
            }

        /// <summary>
        /// Single bytes are ignored for HPR Lite; only strings are forwarded, through
        /// ProcessReceived.
        /// </summary>
        void DeviceManager_HPRLite_ProcessByteReceived(byte AByte)
            {
            }

        /// <summary>
        /// Raw buffers are ignored as well.
        /// </summary>
        void DeviceManager_HPRLite_ProcessLowLevelReceived(byte[] ABuffer)
            {
            }

        //Called by RefreshButton and in various places where needed
        void DeviceManager_HPRLite_RefreshSettings()
            {
            // Starts from a new tSettings object instead of the old values, then requests the
            // reader's settings.
            Settings_HPRLite = new SettingsManager_HPRLite.tSettings();
            DeviceManager_HPRLiteReader_GetSettingsAsync();
            }

        //------------------------------------------------------------------------------------------

        private Control[] DeviceManager_HPRLiteReader_InitializeSettings()
            {
            // IndexInPanel++ gives each control its position in creation order, from 0 for the
            // date/time button up to 12 for reset.
            int IndexInPanel = 0;

            // The button starts with empty text; the DateTimeCorrect subscription below sets its
            // text and colour.
            var SetDateTimeCommand = new SingleButtonCommand(IndexInPanel++,
                "",
                () => { DeviceManager_HPRLiteReader_SetDateTimeAsync(tMessageType.MTShort); });

            // Each parameter takes its descriptor from Settings_HPRLite. Its setter sends the
            // command string that the descriptor builds for the new value.
            var ReaderIDParam = new NumericParameter(IndexInPanel++,
                Settings_HPRLite.ReaderID,
                (SettingsParam, SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

            var UnitNameParam = new TextParameter(IndexInPanel++,
                "",
                Settings_HPRLite.UnitName,
                (SettingsParam, SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
            ){ParamWidth = 120};

            var TagDisplayFormatParam = new ComboBoxParameter(IndexInPanel++,
                Settings_HPRLite.TagDisplayFormat,
                (SettingsParam, SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

            var TemperatureFormatParam = new ComboBoxParameter(IndexInPanel++,
                Settings_HPRLite.TemperatureFormat,
                (SettingsParam, SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

            // Unlike the other setters, the date-format setter first stores the new value in the
            // current Settings_HPRLite object and then sends the command.
            var DateFormatParam = new ComboBoxParameter(IndexInPanel++,
                Settings_HPRLite.DateFormat,
                (SettingsParam, SetValue) =>
                    {
                    Settings_HPRLite.DateFormat.ParamValue = SetValue;
                    DoSendString(SettingsParam.Command(SetValue));
                    });

            var BeeperParam = new ToggleSwitchParameter(IndexInPanel++,
                Settings_HPRLite.Beeper,
                (SettingsParam, SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

            var VibrationParam = new ToggleSwitchParameter(IndexInPanel++,
                Settings_HPRLite.Vibration,
                (SettingsParam, SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

            var PowerSavingParam = new ToggleSwitchParameter(IndexInPanel++,
                Settings_HPRLite.PowerSaving,
                (SettingsParam, SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

            var AutoShutdownTimeParam = new NumericParameter(IndexInPanel++,
                Settings_HPRLite.AutoShutdownTime,
                (SettingsParam, SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

            var BacklightTimeParam = new NumericParameter(IndexInPanel++,
                Settings_HPRLite.BacklightTime,
                (SettingsParam, SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

            var FirmwareUpdateCommand = new SingleButtonParameter(IndexInPanel++, "Firmware Update:", "Update",
                (string AButtonText) =>
                    {
                    // Starts the HPR Lite update as a manual request with no suggested file.
                    DeviceManager_HPRLite_StartReaderUpdate(true, null);
                    });

            var ResetToDefaultsCommand = new SingleButtonParameter(IndexInPanel++, "Reset To Factory Default Parameters:",
                "Reset",
                (string AButtonText) => { DeviceManager_HPRLiteReader_ResetFactoryDefaults(); });

            // The handlers read the Settings_HPRLite field when the event fires. They therefore
            // use the object replaced on connect, disconnect or refresh, not the one whose members
            // the controls were built with.
            DeviceManager_HPRLite_UpdateParamsEvent += (bool F_ShowWarnings) =>
                {
                ReaderIDParam.UpdateValue(Settings_HPRLite.ReaderID, F_ShowWarnings);
                UnitNameParam.UpdateValue(Settings_HPRLite.UnitName, F_ShowWarnings);
                TagDisplayFormatParam.UpdateValue(Settings_HPRLite.TagDisplayFormat, F_ShowWarnings);
                TemperatureFormatParam.UpdateValue(Settings_HPRLite.TemperatureFormat, F_ShowWarnings);
                DateFormatParam.UpdateValue(Settings_HPRLite.DateFormat, F_ShowWarnings);
                BeeperParam.UpdateValue(Settings_HPRLite.Beeper, F_ShowWarnings);
                VibrationParam.UpdateValue(Settings_HPRLite.Vibration, F_ShowWarnings);
                PowerSavingParam.UpdateValue(Settings_HPRLite.PowerSaving, F_ShowWarnings);
                AutoShutdownTimeParam.UpdateValue(Settings_HPRLite.AutoShutdownTime, F_ShowWarnings);
                BacklightTimeParam.UpdateValue(Settings_HPRLite.BacklightTime, F_ShowWarnings);
                };

            // The button text and colour switch between the normal prompt and a red mismatch
            // warning.
            DeviceManager_HPRLite_DateTimeCorrectEvent += (bool IsCorrect) =>
                {
                if(IsCorrect)
                    SetDateTimeCommand.SetButtonText("Set HPR Lite Reader Date/Time from Computer Clock", VelnoriaColorTable.Pantone315C(255));
                else
                    SetDateTimeCommand.SetButtonText("HPR Lite Reader Date/Time Does Not Match Computer Clock", Color.Red);
                };

            // This order is the display order; InitializeGUI reverses it when adding the controls
            // to the panel.
            return new Control[]
                {
                SetDateTimeCommand,
                ReaderIDParam,
                UnitNameParam,
                TagDisplayFormatParam,
                TemperatureFormatParam,
                DateFormatParam,
                BeeperParam,
                VibrationParam,
                PowerSavingParam,
                AutoShutdownTimeParam,
                BacklightTimeParam,
                FirmwareUpdateCommand,
                ResetToDefaultsCommand
                };
            }
        //------------------------------------------------------------------------------------------

        private Control[] DeviceManager_HPRLiteComm_InitializeSettings()
            {
            // Bluetooth settings are built the same way as the reader section: indices start at 0,
            // and each setter sends its descriptor's command.
            int IndexInPanel = 0;

            var BluetoothEnabledParam = new ToggleSwitchParameter(IndexInPanel++,
                Settings_HPRLite.BluetoothEnabled,
                (SettingsParam, SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

            var BluetoothAuthenticationParam = new ToggleSwitchParameter(IndexInPanel++,
                Settings_HPRLite.BluetoothAuthentication,
                (SettingsParam, SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

            var BluetoothModeParam = new ComboBoxParameter(IndexInPanel++,
                Settings_HPRLite.BluetoothMode,
                (SettingsParam, SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

            // The PIN text parameter keeps the default width, unlike the unit name, which is
            // widened to 120.
            var BluetoothPinCodeParam = new TextParameter(IndexInPanel++,
                "",
                Settings_HPRLite.BluetoothPinCode,
                (SettingsParam, SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
            );

            // Refreshes all four Bluetooth controls from the current settings object.
            DeviceManager_HPRLite_UpdateParamsEvent += (bool F_ShowWarnings) =>
                {
                BluetoothEnabledParam.UpdateValue(Settings_HPRLite.BluetoothEnabled, F_ShowWarnings);
                BluetoothAuthenticationParam.UpdateValue(Settings_HPRLite.BluetoothAuthentication, F_ShowWarnings);
                BluetoothModeParam.UpdateValue(Settings_HPRLite.BluetoothMode, F_ShowWarnings);
                BluetoothPinCodeParam.UpdateValue(Settings_HPRLite.BluetoothPinCode, F_ShowWarnings);
                };

            return new Control[]
                {
                BluetoothEnabledParam,
                BluetoothAuthenticationParam,
                BluetoothModeParam,
                BluetoothPinCodeParam
                };
            }

        //------------------------------------------------------------------------------------------

        private Control[] DeviceManager_HPRLiteMemory_InitializeSettings()
            {
            int IndexInPanel = 0;

            // Only the memory mode is a stored setting. The three buttons below send fixed command
            // strings and hold no value.
            var MemoryEnabledParam = new ComboBoxParameter(IndexInPanel++,
                Settings_HPRLite.MemoryEnabled,
                (SettingsParam, SetValue) => { DoSendString(SettingsParam.Command(SetValue)); });

            var DownloadMemoryCommand = new SingleButtonParameter(IndexInPanel++, "Download Entire Memory", "Start",
                Str => { DoSendString("fda\r"); });

            // Erase asks for confirmation with No as the default, and sends its command string
            // only on Yes.
            var ErasetMemoryCommand = new SingleButtonParameter(IndexInPanel++, "Erase Entire Memory", "Start",
                (Str) =>
                    {
                    if (MessageBox.Show(
                        "Do you want to erase entire reader memory?",
                        "Erase Reader Memory",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Exclamation,
                        MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                        DoSendString("fea\ry");
                    });

            // Assigned to a form field, unlike the other controls, so that connection handling can
            // set its Enabled state from F_BT_Opened.
            CopyEntireMemoryCommand = new SingleButtonParameter(IndexInPanel++, "Copy Entire Memory File to USB Drive",
                "Start", Str => { DoSendString("fcd\r"); });

            // Only MemoryEnabled is refreshed, since the buttons carry no state.
            DeviceManager_HPRLite_UpdateParamsEvent += (bool F_ShowWarnings) =>
                {
                MemoryEnabledParam.UpdateValue(Settings_HPRLite.MemoryEnabled, F_ShowWarnings);
                };

            return new Control[]
                {
                MemoryEnabledParam,
                DownloadMemoryCommand,
                ErasetMemoryCommand,
                CopyEntireMemoryCommand
                };
            }
        }
    }
