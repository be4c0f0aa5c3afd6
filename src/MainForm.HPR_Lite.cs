/*
 * Handles the reader's serial workflows for the main form: report buttons, reading settings,
 * setting the clock, factory reset, writing a brand name, and validating and installing firmware.
 * Each device exchange follows the same order. It subscribes a receive handler to
 * DeviceManager_HPRLite_DataReceivedEvent, shows a modal FProcess dialog (or runs a background
 * task), and removes the handler once the exchange ends. Background callbacks reach the UI through
 * this.Invoke. Settings_HPRLite is the shared state: the settings read fills it, a factory reset
 * clears it, and the firmware checks read the part number and JoinedVersion from it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DeviceMan
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Returns one button parameter per report; each button sends a fixed command string ending
        /// in a carriage return through DoSendString, and ignores the string argument its callback
        /// receives.
        /// </summary>
        private Control[] DeviceManager_HPRLiteReports_InitializeSettings()
        {
            // Post-incremented for each parameter, so the five buttons get indices 0 to 4 in the
            // same order as the returned array.
            int ControlIdx = 0;
            SettingsManager_Layouts.SingleButtonParameter Param_ReaderSettingsReport = new SettingsManager_Layouts.SingleButtonParameter(ControlIdx++, "Settings Report", "Send", (string Str) => { DoSendString("sla\r"); });
            SettingsManager_Layouts.SingleButtonParameter Param_ReaderFirmwareVersionReport = new SettingsManager_Layouts.SingleButtonParameter(ControlIdx++, "Firmware Version Report", "Send", (string Str) => { DoSendString("rfv\r"); });
            SettingsManager_Layouts.SingleButtonParameter Param_ReaderHardwareVersionReport = new SettingsManager_Layouts.SingleButtonParameter(ControlIdx++, "Hardware Version Report", "Send", (string Str) => { DoSendString("rhv\r"); });
            SettingsManager_Layouts.SingleButtonParameter Param_ReaderDateTimeReport = new SettingsManager_Layouts.SingleButtonParameter(ControlIdx++, "Reader Date/Time Report", "Send", (string Str) => { DoSendString("rdt\r"); });
            SettingsManager_Layouts.SingleButtonParameter Param_PowerInformationReport = new SettingsManager_Layouts.SingleButtonParameter(ControlIdx++, "Power Information Report", "Send", (string Str) => { DoSendString("pow\r"); });
            DeviceManager_HPRLite_UpdateParamsEvent += (bool F_ShowWarnings) => 
            {
            };
            return new Control[]
            {
                Param_ReaderSettingsReport,
                Param_ReaderFirmwareVersionReport,
                Param_ReaderHardwareVersionReport,
                Param_ReaderDateTimeReport,
                Param_PowerInformationReport,
            };
        }
        /// <summary>
        /// Reads the reader's settings through SettingsManager_HPRLite and blocks in a modal
        /// progress dialog until the completion callback closes it. It then stores the result and
        /// runs the follow-up checks: validity, module support, newer firmware and clock drift.
        /// </summary>
        private void DeviceManager_HPRLiteReader_GetSettingsAsync()
        {
            // Cancelled only by the dialog's cancel handler; the settings reader is expected to
            // observe the token and still report completion.
            CancellationTokenSource cts = new CancellationTokenSource();
            AProcessForm = new FProcess("HPR Lite Settings")
            {
                Message = "Reading present HPR Lite reader settings...",
                OnCancel = () =>
                {
                    AProcessForm.SetMessage("Cancelling...");
                    cts.Cancel();
                    // The handler only signals the token and changes the message; the dialog is
                    // closed later by the completion callback.
                    return false;
                }
            };
            // Transmitted and received traffic stay hidden from the traffic box during the
            // exchange; the fourth callback passed below clears both flags again.
            F_TrafBoxHideTransmitted = true;
            F_TrafBoxHideReceived = true;
            // The returned handler is how replies reach the settings reader: it only receives data
            // while it is subscribed to DeviceManager_HPRLite_DataReceivedEvent during the dialog.
            DeviceManager_DataReceivedEventHandler ADeviceManager_DataReceivedEventHandler = SettingsManager_HPRLite.StartReadingSettingsAsync(cts.Token,
                (byte AByte) => { DoThreadSendByte(AByte); },
                (string AString) => { DoThreadSendString(AString); },
                (bool IsActive) => 
                {
                    // Invoke runs the update on the form's UI thread, so these callbacks work no
                    // matter which thread raises them.
                    this.Invoke(new MethodInvoker(delegate
                    {
                        AProcessForm?.AnimationVisible(IsActive);
                    }));
                },
                 () => 
                {
                    this.Invoke(new MethodInvoker(delegate
                    {                        
                        F_TrafBoxHideTransmitted = false;
                        F_TrafBoxHideReceived = false;
                    }));
                },
                (bool IsSuccess, bool F_Supported, bool F_Compatible, SettingsManager_HPRLite.tSettings ASettings) =>
                {
                    // The dialog is closed in its own Invoke, before any message box below is
                    // shown.
                    this.Invoke(new MethodInvoker(delegate
                    {
                        AProcessForm?.Close();
                    }));
                    this.Invoke(new MethodInvoker(delegate
                    {
                        // The settings are stored and the update event is raised (with warnings
                        // enabled) even when the read failed, so the displayed parameters always
                        // reflect the latest result.
                        Settings_HPRLite = ASettings;
                        DeviceManager_HPRLite_UpdateParamsEvent?.Invoke(true);
                        if (IsSuccess)
                        {
                            // A partly invalid read is reported but not treated as a failure; the
                            // support and compatibility checks below run only when every setting
                            // is valid.
                            if (ASettings.AllValid == false)
                            {
                                MessageBox.Show(ASettings.ErrorMessage + "\r\n\r\nDisplayed settings may be inaccurate.", "HPR Lite Reader Settings", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            }
                            if (ASettings.AllValid)
                            {
                                if (F_Supported == false)
                                {
                                    MessageBox.Show("HPR Lite reader Bluetooth module is not supported.", "HPR Lite Reader", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                }
                                else if (F_Compatible == false)
                                {
                                    MessageBox.Show("HPR Lite reader Bluetooth module firmware is outdated or incompatible and must be updated.", "HPR Lite Reader", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                }
                            }
                            // While live diagnostics are active, neither the firmware offer nor
                            // the clock check runs.
                            if (!F_LiveDiagsActive)
                            {
                                // Returns true only when the user accepted a newer firmware and
                                // the update was started; the clock check is then skipped.
                                if (!DeviceManager_HPRLite_CheckNewerFirmware())
                                {
                                    // DateTime.MinValue marks a reader time that was not obtained,
                                    // so no correctness event is raised in that case.
                                    if (ASettings.ReaderInformation.PresentDateTime != DateTime.MinValue)
                                    {
                                        // A drift of up to one minute either way counts as
                                        // correct. Example: with the PC at 10:00:00, a reader at
                                        // 10:00:50 passes; a reader at 10:01:30 fails, because
                                        // 10:01:00 is earlier than it.
                                        if (DateTime.Now.AddMinutes(1.0) < ASettings.ReaderInformation.PresentDateTime || DateTime.Now > ASettings.ReaderInformation.PresentDateTime.AddMinutes(1.0))
                                        {
                                            DeviceManager_HPRLite_DateTimeCorrectEvent?.Invoke(false);
                                            if (AppSettings.SyncReaderDateTimeUponConnection)
                                            {
                                                // The automatic sync still goes through the user
                                                // prompt in DeviceManager_AskUserSetDateTime, with
                                                // the long message type.
                                                DeviceManager_HPRLiteReader_SetDateTimeAsync(tMessageType.MTLong);
                                            }
                                        }
                                        else
                                        {
                                            DeviceManager_HPRLite_DateTimeCorrectEvent?.Invoke(true);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // IsSuccess false means the exchange itself failed, which is reported
                            // as a communication or reader-type problem rather than as invalid
                            // settings.
                            MessageBox.Show("Unable to communicate with HPR Lite reader or connected device is of an incorrect type.\r\n" +
                                "\r\n" +
                                "Verify selected reader type and connection settings.", "HPR Lite Reader Settings", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                    }));
                });
            // Subscribed before ShowDialog so no reply is missed; ShowDialog blocks here until the
            // completion callback closes the dialog.
            DeviceManager_HPRLite_DataReceivedEvent += ADeviceManager_DataReceivedEventHandler;
            AProcessForm.ShowDialog();
            // Removed right after the dialog closes, so a later exchange never feeds this settings
            // reader.
            DeviceManager_HPRLite_DataReceivedEvent -= ADeviceManager_DataReceivedEventHandler;
        }
        /// <summary>
        /// Sets the reader clock to the PC time after the user confirms. It uses the same pattern
        /// of modal dialog and temporary receive handler as the settings read.
        /// </summary>
        private void DeviceManager_HPRLiteReader_SetDateTimeAsync(tMessageType AMessageType)
        {
            if (DeviceManager_AskUserSetDateTime("HPR Lite Reader", AMessageType))
            {
                string ATitle = "HPR Lite Reader Date/Time";
                CancellationTokenSource cts = new CancellationTokenSource();
                AProcessForm = new FProcess(ATitle)
                {
                    Message = "Syncronizing HPR Lite reader date/time...",
                    OnCancel = () =>
                    {
                        AProcessForm.SetMessage("Cancelling...");
                        cts.Cancel();
                        return false;
                    }
                };
                // DateTime.Now is taken once, when the exchange starts, not when the command is
                // sent.
                DeviceManager_DataReceivedEventHandler ADeviceManager_DataReceivedEventHandler = SettingsManager_HPRLite.StartSettingDateTimeAsync(cts.Token, System.DateTime.Now,
                    (string AString) => { DoThreadSendString(AString); },
                    (bool IsActive) => 
                    {
                        this.Invoke(new MethodInvoker(delegate 
                        {
                            AProcessForm?.AnimationVisible(IsActive);
                        }));
                    },
                    (bool IsSuccess, string MessageStr) =>
                    {
                        this.Invoke(new MethodInvoker(delegate
                        {
                            AProcessForm?.Close();
                        }));
                        this.Invoke(new MethodInvoker(delegate
                        {
                            // Only a successful set raises the date-correct event; a failure
                            // leaves the earlier state shown and reports MessageStr with an error
                            // icon.
                            if (IsSuccess)
                            {
                                DeviceManager_HPRLite_DateTimeCorrectEvent?.Invoke(true);
                            }
                            MessageBox.Show(MessageStr, ATitle, MessageBoxButtons.OK, IsSuccess ? MessageBoxIcon.Information : MessageBoxIcon.Hand);
                        }));
                    });
                DeviceManager_HPRLite_DataReceivedEvent += ADeviceManager_DataReceivedEventHandler;
                AProcessForm.ShowDialog();
                DeviceManager_HPRLite_DataReceivedEvent -= ADeviceManager_DataReceivedEventHandler;
            }
        }
        /// <summary>
        /// After a Yes answer, resets the reader's parameters to factory defaults. On success it
        /// clears the local settings and reads them again from the device.
        /// </summary>
        private void DeviceManager_HPRLiteReader_ResetFactoryDefaults()
        {
            if (MessageBox.Show("Reset To Factory Default Parameters?", "Factory Default Parameters", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                CancellationTokenSource cts = new CancellationTokenSource();
                AProcessForm = new FProcess("Reset To Factory Default Parameters")
                {
                    Message = "Resetting attached HPR Lite reader to factory default parameters...",
                    OnCancel = () =>
                    {
                        AProcessForm.SetMessage("Cancelling...");
                        cts.Cancel();
                        return false;
                    }
                };
                DeviceManager_DataReceivedEventHandler ADeviceManager_DataReceivedEventHandler = SettingsManager_HPRLite.StartResettingParametersToDefaultAsync(cts.Token, 
                    (string AString) => { DoThreadSendString(AString); },
                    (bool IsActive) =>
                    {
                        this.Invoke(new MethodInvoker(delegate
                        {
                            AProcessForm?.AnimationVisible(IsActive);
                        }));
                    },
                    (string StatusMessage) =>
                    {
                        // Progress text from the reset sequence replaces the dialog message as
                        // each step is reported.
                        this.Invoke(new MethodInvoker(delegate
                        {
                            AProcessForm?.SetMessage(StatusMessage);
                        }));
                    },
                    (bool IsSuccess, string MessageStr) =>
                    {
                        this.Invoke(new MethodInvoker(delegate
                        {
                            AProcessForm?.Close();
                        }));
                        this.Invoke(new MethodInvoker(delegate
                        {
                            MessageBox.Show(MessageStr, "Reset To Factory Default Parameters", MessageBoxButtons.OK, IsSuccess ? MessageBoxIcon.Information : MessageBoxIcon.Hand);
                        }));
                        // Only on success are the local settings replaced with an empty tSettings
                        // and read again; on failure the old values stay displayed.
                        if (IsSuccess)
                        {
                            this.Invoke(new MethodInvoker(delegate
                            {
                                Settings_HPRLite = new SettingsManager_HPRLite.tSettings();
                                // Runs on the UI thread and opens a new modal settings dialog,
                                // after the reset dialog was closed by the first Invoke.
                                DeviceManager_HPRLiteReader_GetSettingsAsync();
                            }));
                        }
                    });
                DeviceManager_HPRLite_DataReceivedEvent += ADeviceManager_DataReceivedEventHandler;
                AProcessForm.ShowDialog();
                DeviceManager_HPRLite_DataReceivedEvent -= ADeviceManager_DataReceivedEventHandler;
            }
        }
        /// <summary>
        /// Writes a fixed brand name into program slot 50 on a background task when the slot is
        /// empty. It reports the outcome through OnComplete with true only when the read-back
        /// matches.
        /// </summary>
        private Task DeviceManager_HPRLite_SetVelnoriaBrandName(Action<bool> OnComplete)
        {
            // Replies are queued by the receive handler and consumed by the polling loop on the
            // task thread.
            ConcurrentQueue<string> RecQueueHPRLite = new ConcurrentQueue<string>();
            DeviceManager_DataReceivedEventHandler OnDataReceived = (string AString) => 
            {
                RecQueueHPRLite.Enqueue(AString);
            };
            // Subscribed before the task starts, so replies to the first command are queued; the
            // finally block removes it.
            DeviceManager_HPRLite_DataReceivedEvent += OnDataReceived;
            return Task.Factory.StartNew(() =>
            {
                bool F_Success = false;
                try
                {
                    string ARecItem;
                    // A bare carriage return is sent first, and the replies it triggers are
                    // drained before the real commands.
                    DoThreadSendByte(13);
                    // The drain ends only after two dequeue attempts 100 ms apart both find the
                    // queue empty; any queued lines are thrown away.
                    while (true)
                    {
                        if (RecQueueHPRLite.TryDequeue(out ARecItem) == false)
                        {
                            System.Threading.Thread.Sleep(100);
                            if(RecQueueHPRLite.TryDequeue(out ARecItem) == false)
                            {
                                break;
                            }
                        }
                    }
                    // The "++" line is sent before the slot read, and "--" after a successful
                    // write, with a 100 ms pause after each.
                    DoThreadSendString("++\r\n");
                    System.Threading.Thread.Sleep(100);
                    DateTime AStart = System.DateTime.Now;
                    DoThreadSendString(">read_pgm 50\r\n");
                    // One 2000 ms deadline, counted from the first read, covers the read, the
                    // write and the read-back; it is not extended after the write.
                    while (AStart.AddMilliseconds(2000) > System.DateTime.Now)
                    {
                        if (RecQueueHPRLite.TryDequeue(out ARecItem) == false)
                        {
                            System.Threading.Thread.Sleep(50);
                        }
                        else
                        {
                            // "OK()" means slot 50 is empty; the name is written and the slot read
                            // again, and the next match on the exact name ends the loop.
                            if (ARecItem.Equals("OK()"))
                            {
                                DoThreadSendString(">write_pgm 50 \"VELNORIA\"\r\n");
                                System.Threading.Thread.Sleep(100);
                                DoThreadSendString(">read_pgm 50\r\n");
                            }
                            else if (ARecItem.Equals("OK(VELNORIA)"))
                            {
                                // The read-back matched, so the sequence closes with "--" and
                                // reports success.
                                DoThreadSendString("--\r\n");
                                System.Threading.Thread.Sleep(100);
                                F_Success = true;
                                break;
                            }
                            else if (ARecItem.Equals("ERR(NOT_SUPPORTED)"))
                            {
                                // The reader does not support the command; the loop stops and
                                // F_Success stays false.
                                break;
                            }
                        }
                    }
                }
                catch { }
                finally 
                {
                    // Runs on success, timeout and exception alike, so the handler never stays
                    // subscribed after the task.
                    DeviceManager_HPRLite_DataReceivedEvent -= OnDataReceived;
                }
                // OnComplete is called on the task thread, so a caller that touches the UI must
                // marshal the call itself.
                if (OnComplete != null)
                    OnComplete(F_Success);
            });
        }
        /// <summary>
        /// Checks a firmware file name against the expected pattern and the reader's part number.
        /// It returns "" and sets AFirmwareUpdate on success, and returns an error message
        /// otherwise. Only the name is examined; the file contents are never read.
        /// </summary>
        private static string DeviceManager_HPRLite_ValidateFirmwareFile(string FirmwareFileName, string AReaderPartNumber, out tHIDFirmwareUpdate AFirmwareUpdate)
        {
            AFirmwareUpdate = null;
            try
            {
                // Only the file name is used, so a directory part in FirmwareFileName does not
                // affect the checks.
                string AFileName = Path.GetFileName(FirmwareFileName);
                // A name shorter than 40 characters cannot hold every field checked below, so it
                // is rejected before splitting.
                if (AFileName.Length < 40)
                    return DeviceManager_InvalidFirmwareMessage;
                // Example: "HPR-Lite_V1-2-3_PN30012_xA2_yyyyMMdd.hex" (exactly 40 characters with
                // an eight-digit date) splits into the name, "V1-2-3", "PN30012", "xA2", the date
                // and "hex".
                string[] fnstrs = AFileName.Split(new char[] { '_', '.' });
                // Six or more pieces pass; fields 0 to 4 are checked by position and the last
                // piece must be the extension, so extra pieces before it are not checked.
                if (fnstrs.Length < 6)
                    return DeviceManager_InvalidFirmwareMessage;
                if (fnstrs[0].Equals("HPR-Lite") == false)
                    return DeviceManager_InvalidFirmwareMessage;
                if(fnstrs[fnstrs.Length - 1].ToLower().Equals("hex") == false)
                    return DeviceManager_InvalidFirmwareMessage;
                // The version field needs at least six characters, a leading 'V' or 'v', and
                // exactly three dash-separated integers; in the example, "1-2-3" gives VMaj 1,
                // VMin 2 and VBld 3.
                if (fnstrs[1].Length < 6)
                    return DeviceManager_InvalidFirmwareMessage;
                if (fnstrs[1][0] != 'V' && fnstrs[1][0] != 'v')
                    return DeviceManager_InvalidFirmwareMessage;
                string[] fmvstrs = fnstrs[1].Substring(1, fnstrs[1].Length - 1).Split(new char[] { '-' });
                if (fmvstrs.Length != 3)
                    return DeviceManager_InvalidFirmwareMessage;
                int VMaj;
                if (int.TryParse(fmvstrs[0], out VMaj) == false)
                    return DeviceManager_InvalidFirmwareMessage;
                int VMin;
                if (int.TryParse(fmvstrs[1], out VMin) == false)
                    return DeviceManager_InvalidFirmwareMessage;
                int VBld;
                if (int.TryParse(fmvstrs[2], out VBld) == false)
                    return DeviceManager_InvalidFirmwareMessage;
                // The part field must be "PN" followed by five decimal digits, seven characters in
                // all.
                if (fnstrs[2].Length != 7)
                    return DeviceManager_InvalidFirmwareMessage;
                if(fnstrs[2].Substring(0, 2).Equals("PN") == false)
                    return DeviceManager_InvalidFirmwareMessage;
                for (int i = 2; i < fnstrs[2].Length; i++)
                {
                    if (tUtils.IsDecChar(fnstrs[2][i]) == false)
                        return DeviceManager_InvalidFirmwareMessage;
                }
                // "PN30012" becomes "30012", and with the three-character suffix "xA2" the part
                // number becomes "30012-xA2".
                string PartNo = fnstrs[2].Replace("PN", "");
                if (fnstrs[3].Length != 3)
                    return DeviceManager_InvalidFirmwareMessage;
                PartNo += "-" + fnstrs[3];
                // Each known reader part number accepts its own number and an 'x' form of it; the
                // 30012 readers also accept "30012-xA3". Any other reader part number rejects
                // every file as incompatible.
                switch (AReaderPartNumber)
                {
                    case "30012-0A2":
                    case "30012-0A3":
                        {
                            if (PartNo.Equals("30012-xA2") == false && PartNo.Equals("30012-0A2") == false && PartNo.Equals("30012-xA3") == false)
                                return DeviceManager_IncompatibleFileMessage;
                            break;
                        }
                    case "30019-0A6":
                        {
                            if (PartNo.Equals("30019-xA6") == false && PartNo.Equals("30019-0A6") == false)
                                return DeviceManager_IncompatibleFileMessage;
                            break;
                        }
                    case "30019-0A7":
                        {
                            if (PartNo.Equals("30019-xA7") == false && PartNo.Equals("30019-0A7") == false)
                                return DeviceManager_IncompatibleFileMessage;
                            break;
                        }
                    default:
                        {
                            return DeviceManager_IncompatibleFileMessage;
                        }
                }
                IFormatProvider formatProvider = System.Globalization.CultureInfo.InvariantCulture;
                DateTime ARelease;
                // The date field must be exactly yyyyMMdd in the invariant culture; otherwise the
                // file is treated as invalid rather than incompatible.
                if (DateTime.TryParseExact(fnstrs[4], "yyyyMMdd", formatProvider, System.Globalization.DateTimeStyles.None, out ARelease) == false)
                    return DeviceManager_InvalidFirmwareMessage;

                AFirmwareUpdate = new tHIDFirmwareUpdate(VMaj, VMin, VBld, PartNo, ARelease);

                return "";
            }
            catch (Exception err)
            {
                // Any exception is turned into its message, so callers see a non-empty string and
                // treat the file as rejected.
                return err.Message;
            }
        }
        /// <summary>
        /// Returns the automatic-update files that pass validation for the connected reader's part
        /// number, each with UpdateFilePath set to its local copy. The list is empty when settings,
        /// update files or the part number are missing, or on any exception.
        /// </summary>
        private List<tHIDFirmwareUpdate> DeviceManager_HPRLite_GetCompatibleUpdates()
        {
            try
            {
                List<tHIDFirmwareUpdate> ADocuments = new List<tHIDFirmwareUpdate>();
                if(Settings_HPRLite != null && DeviceManager_FirmwareAutoUpdates != null)
                {
                    string AReader = Settings_HPRLite.ReaderInformation.PartNumber;
                    if(AReader.Length > 0)
                    {
                        foreach (Velnoria_FirmwareAutoUpdateFile AFirmwareUpdateFile in DeviceManager_FirmwareAutoUpdates.Reader_HPRLite)
                        {
                            tHIDFirmwareUpdate AFirmwareUpdate;
                            // An empty return string is the only success signal; a rejected file
                            // is skipped without any message.
                            if (DeviceManager_HPRLite_ValidateFirmwareFile(AFirmwareUpdateFile.FirmwareFileName, AReader, out AFirmwareUpdate).Length == 0)
                            {
                                AFirmwareUpdate.UpdateFilePath = AFirmwareUpdateFile.LocalFilePath;
                                ADocuments.Add(AFirmwareUpdate);
                            }
                        }
                    }
                    return ADocuments;
                }
                return ADocuments;
            }
            catch { }
            return new List<tHIDFirmwareUpdate>();
        }
        /// <summary>
        /// Offers the newest compatible firmware that is above the reader's version, and records in
        /// the settings whether the firmware is up to date. It returns true only when the user
        /// accepted and the update was started.
        /// </summary>
        private bool DeviceManager_HPRLite_CheckNewerFirmware()
        {
            try
            {
                // Requires the serial connection; without it nothing is checked and
                // FirmwareUpToDate is left unchanged.
                if (IsSerialConnected())
                {
                    if (Settings_HPRLite != null)
                    {
                        List<tHIDFirmwareUpdate> ACompatibleUpdates = DeviceManager_HPRLite_GetCompatibleUpdates();
                        if (ACompatibleUpdates.Count > 0)
                        {
                            tHIDFirmwareUpdate AFirmwareUpdate;
                            // Versions are compared by JoinedVersion, the single number held for
                            // each firmware entry and for the reader.
                            List<tHIDFirmwareUpdate> NewerUpdates = ACompatibleUpdates.Where(x => x.JoinedVersion > Settings_HPRLite.ReaderInformation.JoinedVersion).ToList();
                            if (NewerUpdates.Count > 0)
                            {
                                Settings_HPRLite.ReaderInformation.FirmwareUpToDate = false;
                                ulong MaxVersion = NewerUpdates.Max(x => x.JoinedVersion);
                                // Among the newer files the highest JoinedVersion wins; when
                                // several share it, the first in list order is offered.
                                AFirmwareUpdate = NewerUpdates.FirstOrDefault(x => x.JoinedVersion == MaxVersion);
                                if (MessageBox.Show("Newer HPR Lite reader firmware version is available:\r\n" +
                                    "   Version: " + AFirmwareUpdate.VersionMajor.ToString() + "." + AFirmwareUpdate.VersionMinor.ToString() + "." + AFirmwareUpdate.VersionBuild.ToString() + "\r\n" +
                                    "   Release Date: " + AFirmwareUpdate.ReleaseDate.ToShortDateString() + "\r\n" +
                                    "\r\n" +
                                    "Do you want to update firmware now?", "Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                                {
                                    DeviceManager_HPRLite_StartReaderUpdate(false, AFirmwareUpdate);
                                    return true;
                                }
                            }
                            else
                            {
                                // FirmwareUpToDate is set to true only when compatible files exist
                                // and none is newer; with no compatible files the flag keeps its
                                // previous value.
                                Settings_HPRLite.ReaderInformation.FirmwareUpToDate = true;
                            }
                        }
                    }
                }
            }
            catch { }
            // Also reached when the user declines the offer or an exception is swallowed, so
            // callers go on with their own checks.
            return false;
        }
        /// <summary>
        /// Lets the user pick a firmware file, checks it, then starts the reader's bootloader and
        /// an external programmer on a background task. The method returns as soon as that task is
        /// started. F_ManualUpdate is not read here.
        /// </summary>
        private void DeviceManager_HPRLite_StartReaderUpdate(bool F_ManualUpdate, tHIDFirmwareUpdate SuggestedLocalFirmwareUpdate)
        {
            try
            {
                if (IsSerialConnected())
                {
                    if (Settings_HPRLite != null)
                    {
                        // Without a part number no file can be checked for compatibility, so
                        // programming is refused.
                        if (Settings_HPRLite.ReaderInformation.PartNumber.Length > 0)
                        {
                            // When the reader did not report a firmware version, the user must
                            // confirm explicitly; No is the default button.
                            if (Settings_HPRLite.ReaderInformation.FirmwareVersionAvailable || MessageBox.Show(DeviceManager_MissingFirmvareVersionMessage + "\r\n" +
                                "Do you want to update firmware?", "Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                            {
                                List<tPresentFirmwareListItem> APresentFirmwareList = new List<tPresentFirmwareListItem>();
                                APresentFirmwareList.Add(new tPresentFirmwareListItem()
                                {
                                    Firmware = "HPR Lite, " + Settings_HPRLite.ReaderInformation.PartNumber + ", v." + Settings_HPRLite.ReaderInformation.VersionStr,
                                    UpToDate = Settings_HPRLite.ReaderInformation.FirmwareUpToDate
                                });
                                // Only the file paths of the compatible updates are passed to the
                                // form; the suggested update, if given, is preselected, and
                                // otherwise the first compatible file is.
                                List<string> ACompatibleUpdates = DeviceManager_HPRLite_GetCompatibleUpdates().Select(x => x.UpdateFilePath).ToList();
                                string ADefaultFilePath = "";
                                if (SuggestedLocalFirmwareUpdate != null)
                                {
                                    ADefaultFilePath = SuggestedLocalFirmwareUpdate.UpdateFilePath;
                                }
                                else if (ACompatibleUpdates.Count > 0)
                                {
                                    ADefaultFilePath = ACompatibleUpdates[0];
                                }
                                string AFilter = ".hex files (*.hex)|*.hex";
                                FFirmwareUpdate AFirmwareUpdateForm = new FFirmwareUpdate(APresentFirmwareList, ACompatibleUpdates, ADefaultFilePath, AFilter);
                                // The form asks for a one-line description of each file; null is
                                // returned for files that fail validation.
                                AFirmwareUpdateForm.FormatUpdateDescription += new FFirmwareUpdate.FormatUpdateDescriptionDelegate((string AFileName) =>
                                {
                                    tHIDFirmwareUpdate AFirmwareUpdate;
                                    string AReader = Settings_HPRLite.ReaderInformation.PartNumber;
                                    if (DeviceManager_HPRLite_ValidateFirmwareFile(AFileName, AReader, out AFirmwareUpdate).Length == 0)
                                    {
                                        if (AFirmwareUpdate != null)
                                        {
                                            return "HPR Lite, " + AFirmwareUpdate.PCBAPartNumber + ", v." + AFirmwareUpdate.VersionStr + ", Released " + AFirmwareUpdate.ReleaseDate.ToShortDateString();
                                        }
                                    }
                                    return null;
                                });
                                AFirmwareUpdateForm.ValidateFirmwareFile += new FFirmwareUpdate.ValidateFirmwareFileDelegate((string AFileName) =>
                                {
                                    tHIDFirmwareUpdate AFirmwareUpdate;
                                    string AReader = Settings_HPRLite.ReaderInformation.PartNumber;
                                    return DeviceManager_HPRLite_ValidateFirmwareFile(AFileName, AReader, out AFirmwareUpdate);
                                });
                                // The loop repeats the dialog until a valid file is accepted or
                                // the dialog is cancelled; a rejected selection falls through to
                                // the invalid-firmware message and the dialog opens again.
                                while (true)
                                {
                                    if (AFirmwareUpdateForm.ShowDialog() == DialogResult.OK)
                                    {
                                        if (AFirmwareUpdateForm.SelectedFilePath != null)
                                        {
                                            if (AFirmwareUpdateForm.SelectedFilePath.Length > 0)
                                            {
                                                tHIDFirmwareUpdate AFirmwareUpdate;
                                                string AReader = Settings_HPRLite.ReaderInformation.PartNumber;
                                                if (DeviceManager_HPRLite_ValidateFirmwareFile(AFirmwareUpdateForm.SelectedFilePath, AReader, out AFirmwareUpdate).Length == 0)
                                                {
                                                    if (AFirmwareUpdate != null)
                                                    {
                                                        // A downgrade needs explicit confirmation; declining
                                                        // reopens the file dialog without showing the
                                                        // invalid-firmware message.
                                                        if (AFirmwareUpdate.JoinedVersion < Settings_HPRLite.ReaderInformation.JoinedVersion)
                                                        {
                                                            if (MessageBox.Show("Selected firmware version is older than present version.\r\n" +
                                                                "Are you sure you want to program an older version?", "Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                                                            {
                                                                continue;
                                                            }
                                                        }
                                                        AFirmwareUpdate.UpdateFilePath = AFirmwareUpdateForm.SelectedFilePath;
                                                        // Receives replies only for the initial drain below,
                                                        // and is removed in the finally block.
                                                        ConcurrentQueue<string> RecQueueGPRPlus = new ConcurrentQueue<string>();
                                                        DeviceManager_DataReceivedEventHandler OnDataReceived = (string AString) =>
                                                        {
                                                            RecQueueGPRPlus.Enqueue(AString);
                                                        };
                                                        DeviceManager_HPRLite_DataReceivedEvent += OnDataReceived;
                                                        // The async lambda is started but not awaited, so
                                                        // the break below runs while the update continues in
                                                        // the background.
                                                        Task.Factory.StartNew(async () =>
                                                        {
                                                            try
                                                            {
                                                                string ARecItem;
                                                                // The same carriage-return-then-drain step as in the
                                                                // brand-name sequence: it waits for two empty
                                                                // dequeues 100 ms apart.
                                                                DoThreadSendByte(13);
                                                                while (true)
                                                                {
                                                                    if (RecQueueGPRPlus.TryDequeue(out ARecItem) == false)
                                                                    {
                                                                        System.Threading.Thread.Sleep(100);
                                                                        if (RecQueueGPRPlus.TryDequeue(out ARecItem) == false)
                                                                        {
                                                                            break;
                                                                        }
                                                                    }
                                                                }
                                                                // "++" and then "boot" are sent with 500 ms pauses
                                                                // before DoStop is called on the UI thread.
                                                                DoThreadSendString("++\r\n");
                                                                System.Threading.Thread.Sleep(500);
                                                                DoThreadSendString("boot\r\n");
                                                                System.Threading.Thread.Sleep(500);
                                                                this.Invoke(new MethodInvoker(delegate
                                                                {
                                                                    DoStop();
                                                                }));
                                                                // Every .hex file in the working directory is removed
                                                                // before and after the run, so no stale image is left
                                                                // for the bootloader; the selected file itself is kept.
                                                                DirectoryInfo di = new DirectoryInfo(Directory.GetCurrentDirectory());
                                                                // The full path is compared without regard to case,
                                                                // so the selected file is kept even when it lies in
                                                                // the working directory.
                                                                string ASelectedFile = Path.GetFullPath(AFirmwareUpdate.UpdateFilePath);
                                                                foreach (System.IO.FileInfo file in di.GetFiles("*.hex").ToArray())
                                                                {
                                                                    if (string.Equals(file.FullName, ASelectedFile, StringComparison.OrdinalIgnoreCase))
                                                                        continue;
                                                                    try
                                                                    {
                                                                        File.Delete(file.FullName);
                                                                    }
                                                                    catch { }
                                                                }
                                                                using (FileStream sourceStream = File.OpenRead(AFirmwareUpdate.UpdateFilePath))
                                                                {
                                                                    // The chosen image is copied to "hprfw.hex" in the
                                                                    // working directory, which the external bootloader
                                                                    // started next runs from.
                                                                    using (FileStream destinationStream = File.OpenWrite("hprfw.hex"))
                                                                    {
                                                                        await sourceStream.CopyToAsync(destinationStream);
                                                                    }
                                                                }
                                                                await Task.Delay(500);
                                                                using Process AProcess = Process.Start("HIDBootLoader.exe");
                                                                // The wait runs inside Invoke, so the UI thread
                                                                // spins on DoEvents until the bootloader process
                                                                // exits, while the task thread stays blocked in
                                                                // Invoke.
                                                                this.Invoke(new MethodInvoker(delegate
                                                                {
                                                                    while (AProcess.HasExited == false)
                                                                    {
                                                                        Application.DoEvents();
                                                                    }
                                                                }));
                                                                // The second cleanup also deletes the "hprfw.hex"
                                                                // copy, unless it is the selected file itself.
                                                                foreach (System.IO.FileInfo file in di.GetFiles("*.hex").ToArray())
                                                                {
                                                                    if (string.Equals(file.FullName, ASelectedFile, StringComparison.OrdinalIgnoreCase))
                                                                        continue;
                                                                    try
                                                                    {
                                                                        File.Delete(file.FullName);
                                                                    }
                                                                    catch { }
                                                                }
                                                                // Reported as complete once the bootloader has
                                                                // exited; its exit code is not read.
                                                                this.Invoke(new MethodInvoker(delegate
                                                                {
                                                                    MessageBox.Show("Firmware update complete.", "Firmware Update", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                                                }));
                                                            }
                                                            catch (Exception err)
                                                            {
                                                                this.Invoke(new MethodInvoker(delegate
                                                                {
                                                                    MessageBox.Show("Error updating firmware:\r\n" + err.Message, "Firmware Update", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                                                }));
                                                            }
                                                            finally 
                                                            {
                                                                // Runs after success or failure, so the temporary
                                                                // handler never outlives the update task.
                                                                DeviceManager_HPRLite_DataReceivedEvent -= OnDataReceived;
                                                            }
                                                        });
                                                        // Leaves the selection loop right after the
                                                        // background update starts.
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Cancelling the file dialog ends the method without any
                                        // message.
                                        break;
                                    }
                                    // Reached for an empty or missing selection and for a file
                                    // that fails validation.
                                    MessageBox.Show(DeviceManager_InvalidFirmwareMessage, "Firmware Update", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                }
                            }
                        }
                        else
                        {
                            // Shown when the reader reported no part number, since firmware cannot
                            // then be matched to the reader.
                            MessageBox.Show(DeviceManager_MissingPartNumberMessage + "\r\n" +
                                "Firmware programming is disabled to prevent reader mulfunction.", "Firmware Update", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Connected reader information not available.\r\n" +
                            "Reconnect reader before updating firmware.", "Firmware Update", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
                else
                {
                    // Shown when IsSerialConnected returns false; the message calls for a USB
                    // cable connection.
                    MessageBox.Show("USB cable connection required to update firmware in HPR Lite reader.", "Firmware Update", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            catch (Exception err)
            {
                // Catches failures in the synchronous part only; errors inside the background
                // update are reported by that task's own handler.
                MessageBox.Show("Error updating firmware:\r\n" + err.Message, "Firmware Update", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
    }
}
