/*
 * Builds the BPR 3001 memory and report parameter controls and runs the BPR 3001 reader's longer
 * operations: reading settings, setting the clock, factory reset, listing, downloading and erasing
 * memory files, and the wait after tuning. It also wires the GPR Plus device panel to connection
 * and tab events. Most long operations follow one pattern. A cancellation source is created, a
 * modal FProcess dialog sets its token on cancel, and a settings-manager routine is started with
 * send, animation and completion callbacks. The returned handler is subscribed to the data event
 * while the dialog is shown and unsubscribed after it closes. Completion callbacks use Invoke to
 * close the dialog first, then report results. Parameter controls are refreshed through the
 * UpdateParams events.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DeviceMan.Properties;
using static DeviceMan.SettingsManager_Layouts;

namespace DeviceMan
{
	public partial class MainForm : Form
	{
        #region DeviceManager_BPR3001 Private Methods

        /// <summary>
        /// Builds the memory section's controls in display order, passing each a sequential Index
        /// from 0 to 7. Button callbacks send fixed command strings or start the interactive file
        /// flows. The numeric and toggle parameters send whatever command their setting produces
        /// for the new value.
        /// </summary>
        private Control[] DeviceManager_BPR3001Memory_InitializeSettings()
        {
            
            int Index = 0;

            // Every command string sent directly from this file ends with a carriage return.
            var _SingleButtonParameter0__List        = new SingleButtonParameter        (Index++, "Print List of Memory Files", "Start", (Str)=> { DoSendString("MFL\r"   ); });
            var _SingleButtonParameter2__Download    = new SingleButtonParameter        (Index++, "Download Entire Memory",     "Start", (Str)=> { DoSendString("MED\r"   ); });
            // The download-file and erase-file buttons first fetch the reader's file list and let
            // the user choose a file before any command is sent.
            var _SingleButtonParameter3__DownloadNum = new SingleButtonParameter        (Index++, "Download Memory File",       "Start", (Str) => { DeviceManager_BPR3001Reader_DownloadMemoryFileNumber(); });
            var _SingleButtonParameter4__EraseAll    = new SingleButtonParameter        (Index++, "Erase Entire Memory",        "Start", (Str)=> { DeviceManager_BPR3001Reader_EraseEntireMemory(); });
            var _SingleButtonParameter5__EraseNum    = new SingleButtonParameter        (Index++, "Erase Memory File",          "Start", (Str)=> { DeviceManager_BPR3001Reader_EraseMemoryFileNumber(); });
            var _NumericParameter0__PresentFileNumber= new NumericParameter             (Index++, Settings_BPR3001.PresentFileNumber                     , (SettingsParam, SetValue)=> { DoSendString(SettingsParam.Command(SetValue)); });
            var _ToggleSwitchParam1__StoreTagsToMemory = new ToggleSwitchParameter      (Index++, Settings_BPR3001.StoreTagsToMemory                     , (SettingsParam, SetValue)=> { DoSendString(SettingsParam.Command(SetValue)); });
            var _ToggleSwitchParam1__StoreVTTToMemory  = new ToggleSwitchParameter      (Index++, Settings_BPR3001.StoreVTTToMemory                      , (SettingsParam, SetValue)=> { DoSendString(SettingsParam.Command(SetValue)); });
      
            // Handlers are added, not replaced, so every call of this method leaves its own three
            // controls subscribed. Later settings reads update them through this closure.
            DeviceManager_BPR3001_UpdateParamsEvent += (F_ShowWarnings) =>
            {
                // F_ShowWarnings is passed through unchanged; GetSettingsAsync raises this event
                // with true in both its success and failure branches.
                _NumericParameter0__PresentFileNumber.UpdateValue(Settings_BPR3001.PresentFileNumber     , F_ShowWarnings);
                _ToggleSwitchParam1__StoreTagsToMemory.UpdateValue(Settings_BPR3001.StoreTagsToMemory   , F_ShowWarnings);
                _ToggleSwitchParam1__StoreVTTToMemory.UpdateValue(Settings_BPR3001.StoreVTTToMemory     , F_ShowWarnings);
            };

            return new Control[] {
                _SingleButtonParameter0__List,
                _SingleButtonParameter2__Download,
                _SingleButtonParameter3__DownloadNum,
                _SingleButtonParameter4__EraseAll,
                _SingleButtonParameter5__EraseNum,
                _NumericParameter0__PresentFileNumber,
                _ToggleSwitchParam1__StoreTagsToMemory,
                _ToggleSwitchParam1__StoreVTTToMemory
            };
        }
        
        /// <summary>
        /// Builds the report buttons, each of which sends one fixed request string ending in a
        /// carriage return. Only the controls listed in the returned array are handed back to the
        /// caller.
        /// </summary>
        private Control[] DeviceManager_BPR3001Reports_InitializeSettings()
        {
            int Index = 0;
      
            var _SingleButtonParam0__ReportFullStatus	    = new SingleButtonParameter(Index++, "Report Full Status",		    "Send", (Str) => { DoSendString("RFS\r"); });
            var _SingleButtonParam1__ReportFirmwareVersion  = new SingleButtonParameter(Index++, "Report Firmware Version",	"Send", (Str) => { DoSendString("RFV\r"); });
            var _SingleButtonParam2__ReportHardwareVersion  = new SingleButtonParameter(Index++, "Report Hardware Version",	"Send", (Str) => { DoSendString("RHV\r"); });
            var _SingleButtonParam3__ReportReaderDateTime   = new SingleButtonParameter(Index++, "Report Reader Date And Time","Send", (Str) => { DoSendString("RDT\r"); });
            var _SingleButtonParam4__ReportNoiseStatus	    = new SingleButtonParameter(Index++, "Report Noise Status",		    "Send", (Str) => { DoSendString("RNS\r"); });
            var _SingleButtonParam5__ReportDiagnosticData   = new SingleButtonParameter(Index++, "Report Diagnostic Data",	    "Send", (Str) => { DoSendString("RDD\r"); });
      
            DeviceManager_BPR3001_UpdateParamsEvent += (F_ShowWarnings) =>
            {
            };

            return new Control[] {
                _SingleButtonParam0__ReportFullStatus,
                _SingleButtonParam1__ReportFirmwareVersion,
                _SingleButtonParam3__ReportReaderDateTime,
                _SingleButtonParam4__ReportNoiseStatus,
                _SingleButtonParam5__ReportDiagnosticData
            };
        }

        #endregion

        #region DeviceManager_BPR3001 Private Methods

        /// <summary>
        /// Reads all BPR 3001 reader settings behind a modal progress dialog. The settings manager
        /// returns a pair of handlers, one for text and one for low-level data. Both are subscribed
        /// before ShowDialog, which blocks until the completion callback closes the dialog. They
        /// are removed afterwards so later traffic no longer reaches the finished read.
        /// </summary>
        private void DeviceManager_BPR3001Reader_GetSettingsAsync()
        {
            // The token is cancelled only from the dialog's cancel handler and is handed to the
            // settings manager so its routine can stop.
            var cts = new CancellationTokenSource();

            // AProcessForm is a shared field that each operation replaces. The callbacks read the
            // field rather than a local, so they act on whichever dialog is current, and the
            // null-conditional calls skip a null field.
            AProcessForm = new FProcess("BPR 3001 Settings")
            {
                Message = "Reading present BPR3001 reader settings...",
                OnCancel = new FProcess.OnCancelDelegate(() => {
                    // The cancel handler only updates the message and signals the token; the
                    // dialog is closed by the completion callback's Close call.
                    AProcessForm.SetMessage("Cancelling...");
                    cts.Cancel();
                    return false;
                })
            };

            tCombinedDataReceivedEvent _DataReceivedEventFuncs = SettingsManager_BPR3001.StartReadingSettingsAsync(cts.Token,
                (AString) => {
                    DoThreadSendString(AString);
                },
                (IsActive) => {
                    // Marshalled through Invoke because the routine may call back from another
                    // thread.
                    this.Invoke(new MethodInvoker(delegate () { AProcessForm?.AnimationVisible(IsActive); }));
                },
                (IsSuccess, ASettings) => {
                    // The dialog is closed in its own Invoke before the settings are applied. Any
                    // error box or date prompt that follows therefore appears after the progress
                    // dialog has been dismissed.
                    this.Invoke(new MethodInvoker(delegate () { AProcessForm?.Close(); }));
                    this.Invoke(new MethodInvoker(delegate () {
                        // Settings are stored even when the read fails, and both branches raise
                        // the update event, so the controls always reflect what was returned.
                        Settings_BPR3001 = ASettings;
                        if (IsSuccess)
                        {
                            DeviceManager_BPR3001_UpdateParamsEvent?.Invoke(true);
                            // A successful read can still carry invalid values; the partial
                            // settings stay applied and the error message is shown alongside them.
                            if (!ASettings.AllValid)
                            {
                                MessageBox.Show(ASettings.ErrorMessage + "\r\n\r\nDisplayed settings may be inaccurate.", "BPR 3001 Reader Settings", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }

                            //  Check the date and time    
                            //  Offer reader date and time update if off by more than 1 minute
                            //
                            if (ASettings.ReaderInformation.PresentDateTime != DateTime.MinValue)
                            {
                                // For example, with local time 10:00:00 and reader time 10:00:45,
                                // both tests fail and the clock counts as correct. With reader
                                // time 10:01:30, Now plus one minute (10:01:00) is earlier than
                                // it, so the clock is flagged. A reader time left at MinValue
                                // skips this check entirely.
                                if (DateTime.Now.AddMinutes(1.0) < ASettings.ReaderInformation.PresentDateTime || DateTime.Now > ASettings.ReaderInformation.PresentDateTime.AddMinutes(1.0))
                                {
                                    // The false notification lets subscribers mark the clock as
                                    // wrong even when no automatic sync follows.
                                    DeviceManager_BPR3001_DateTimeCorrectEvent?.Invoke(false);
                                    if (AppSettings.SyncReaderDateTimeUponConnection)
                                    {
                                        // Runs only when the app setting enables syncing on
                                        // connection, and the user is still asked to confirm
                                        // before anything is sent.
                                        DeviceManager_BPR3001Reader_SetDateTimeAsync(tMessageType.MTLong);
                                    }
                                }
                                else
                                {
                                    DeviceManager_BPR3001_DateTimeCorrectEvent?.Invoke(true);
                                }

                            }

                        }
                        else
                        {
                            DeviceManager_BPR3001_UpdateParamsEvent?.Invoke(true);
                            MessageBox.Show(ASettings.ErrorMessage, "BPR 3001 Reader Settings", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }));
                });

            // Subscribed only for as long as the modal dialog is open; ShowDialog blocks here
            // until the completion callback closes it.
            DeviceManager_BPR3001_DataReceivedEvent += _DataReceivedEventFuncs.DataReceivedEvent;
            DeviceManager_BPR3001_LowLevelDataReceivedEvent += _DataReceivedEventFuncs.LowLevelDataReceivedEvent;

            AProcessForm.ShowDialog();

            DeviceManager_BPR3001_DataReceivedEvent -= _DataReceivedEventFuncs.DataReceivedEvent;
            DeviceManager_BPR3001_LowLevelDataReceivedEvent -= _DataReceivedEventFuncs.LowLevelDataReceivedEvent;
        }

        /// <summary>
        /// Sets the reader clock to the PC's time after the user confirms; nothing happens if the
        /// prompt returns false. AMessageType is passed only to that prompt. This operation returns
        /// a single text-data handler, and only that one is subscribed.
        /// </summary>
        private void DeviceManager_BPR3001Reader_SetDateTimeAsync(tMessageType AMessageType)
        {
            if (DeviceManager_AskUserSetDateTime("BPR 3001 Reader", AMessageType))
            {
                string Title = "BPR 3001 Reader Date/Time";
                var cts = new CancellationTokenSource();

                AProcessForm = new FProcess(Title)
                {
                    Message = "Syncronizing BPR 3001 reader date/time...",
                    OnCancel = new FProcess.OnCancelDelegate(() => {
                        AProcessForm.SetMessage("Cancelling...");
                        cts.Cancel();
                        return false;
                    })
                };

                // DateTime.Now is captured once here, when the operation starts.
                var _SetDataReceivedEvent = SettingsManager_BPR3001.StartSettingDateTimeAsync(cts.Token, DateTime.Now,
                    (AString) => {
                         DoThreadSendString(AString);
                    },
                    (IsActive) => {
                        this.Invoke(new MethodInvoker(delegate () { AProcessForm?.AnimationVisible(IsActive); }));
                    },
                    (IsSuccess, MessageStr) =>
                    {
                        this.Invoke(new MethodInvoker(delegate () { AProcessForm?.Close(); }));
                        this.Invoke(new MethodInvoker(delegate () {
                            // On failure the date-correct event is not raised, so any earlier
                            // false indication remains. The outcome message is shown either way,
                            // with an icon that matches it.
                            if (IsSuccess)
                            {
                                DeviceManager_BPR3001_DateTimeCorrectEvent?.Invoke(true);
                            }
                            MessageBox.Show(MessageStr, Title, MessageBoxButtons.OK, IsSuccess ? MessageBoxIcon.Information : MessageBoxIcon.Error);
                        }));

                    });

                DeviceManager_BPR3001_DataReceivedEvent += _SetDataReceivedEvent;
                AProcessForm.ShowDialog();


                DeviceManager_BPR3001_DataReceivedEvent -= _SetDataReceivedEvent;
            }
        }
   
        /// <summary>
        /// After a Yes confirmation, resets the reader's parameters to factory defaults. On
        /// success, the cached settings are cleared and a full settings read starts, so the
        /// controls show the reader's new values.
        /// </summary>
        private void DeviceManager_BPR3001Reader_ResetFactoryDefaults()
        {
            if (MessageBox.Show("Reset To Factory Default Parameters?", "Factory Default Parameters", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                var cts = new CancellationTokenSource();

                AProcessForm = new FProcess("Reset To Factory Default Parameters")
                {
                    Message = "Resetting BPR 3001 reader to factory default parameters...",
                    OnCancel = new FProcess.OnCancelDelegate(() => {
                        AProcessForm.SetMessage("Cancelling...");
                        cts.Cancel();
                        return false;
                    })
                };

                var _SetDataReceivedEvent = SettingsManager_BPR3001.StartResettingParametersToDefaultAsync(
                    cts.Token, 
                    (AString) => { DoThreadSendString(AString); },
                    (IsActive) => { this.Invoke(new MethodInvoker(delegate () { AProcessForm?.AnimationVisible(IsActive); })); },
                    (StatusMessage) => { this.Invoke(new MethodInvoker(delegate () { AProcessForm?.SetMessage(StatusMessage); })); },
                    (IsSuccess, MessageStr) => { 
                        this.Invoke(new MethodInvoker(delegate () { AProcessForm?.Close(); }));
                        this.Invoke(new MethodInvoker(delegate () { 
                            MessageBox.Show(MessageStr, "Reset To Factory Default Parameters", MessageBoxButtons.OK, IsSuccess ? MessageBoxIcon.Information : MessageBoxIcon.Error); 
                        }));
                        // Each Invoke is synchronous and runs in order, so the re-read starts only
                        // after the user has dismissed the result message box.
                        if (IsSuccess)
                        {
                            this.Invoke(new MethodInvoker(delegate () { 
                                // The cache is replaced with a fresh tSettings before the read, so
                                // no value from before the reset is kept.
                                Settings_BPR3001 = new SettingsManager_BPR3001.tSettings();
                                DeviceManager_BPR3001Reader_GetSettingsAsync();
                            }));
                        }
                });

                DeviceManager_BPR3001_DataReceivedEvent += _SetDataReceivedEvent;
                AProcessForm.ShowDialog();

                DeviceManager_BPR3001_DataReceivedEvent -= _SetDataReceivedEvent;
            }
        }

        /// <summary>
        /// Fetches the reader's memory file names as a blocking call. The completion callback
        /// writes into locals captured by the lambdas, and ShowDialog waits until that callback
        /// closes the dialog. Only then are the results copied out. Result stays false and the list
        /// stays empty unless the callback reports success.
        /// </summary>
        private bool DeviceManager_BPR3001Reader_GetReaderFilesList(out List<string> FilesList)
        {
            FilesList = null;

            bool Result = false;
            string AMessage = "";
            var files_list = new List<string>();
            string Title = "BPR 3001 Reader Files List";
            var cts = new CancellationTokenSource();

            AProcessForm = new FProcess(Title)
            {
                Message = "Getting files list...",
                OnCancel = new FProcess.OnCancelDelegate(() => {
                    AProcessForm.SetMessage("Cancelling...");
                    cts.Cancel();
                    return false;
                })
            };

            var _SetDataReceivedEvent = SettingsManager_BPR3001.StartReadingFilesListAsync(cts.Token, 
                (AString) => { DoThreadSendString(AString); },
                (IsActive) => { this.Invoke(new MethodInvoker(delegate () { AProcessForm?.AnimationVisible(IsActive); })); },
                (IsSuccess, MessageStr, StringsList) => {

                    // The results are written on the UI thread before the dialog is closed, so
                    // they are in place when ShowDialog returns.
                    this.Invoke(new MethodInvoker(delegate () { 
                        Result = IsSuccess;
                        AMessage = MessageStr;
                        if(IsSuccess) files_list.AddRange(StringsList);
                    }));

                    this.Invoke(new MethodInvoker(delegate () { AProcessForm?.Close(); }));
                    this.Invoke(new MethodInvoker(delegate () { 
                        if (!IsSuccess) MessageBox.Show(MessageStr, Title, MessageBoxButtons.OK, MessageBoxIcon.Error); 
                    }));
                });

            DeviceManager_BPR3001_DataReceivedEvent += _SetDataReceivedEvent;
            AProcessForm.ShowDialog();
            AProcessForm.Dispose();

            DeviceManager_BPR3001_DataReceivedEvent -= _SetDataReceivedEvent;

            // FilesList was set to null at the start to satisfy the out rule, but it is reassigned
            // here on every path, so callers receive a non-null list.
            FilesList = files_list;
            return Result;
        }

        /// <summary>
        /// Gets the file list and lets the user pick a file, with the present file number as the
        /// default. It then sends MFD followed by the chosen number; for example, file 3 sends
        /// "MFD3\r". Nothing is sent if the list fetch or the selection returns false.
        /// </summary>
        private void DeviceManager_BPR3001Reader_DownloadMemoryFileNumber()
        {
            if(DeviceManager_BPR3001Reader_GetReaderFilesList(out List<string> files_list))
            {
                string ResultDesc;
                int ResultValue;

                if(SettingsManager_BPR3001.SelectFileNumber("Download BPR 3001 Memory File", "Download File", files_list, Resources.download, Settings_BPR3001.PresentFileNumber, out ResultDesc, out ResultValue))
                {
                    DoSendString("MFD" + ResultValue.ToString() + "\r");
                }
            }
        }

        /// <summary>
        /// Follows the same flow as the download, plus a second Yes/No confirmation that shows the
        /// file name and number. For example, file 3 sends "MFE3\r". ResultDesc is used only in
        /// that confirmation text.
        /// </summary>
        private void DeviceManager_BPR3001Reader_EraseMemoryFileNumber()
        {
            if(DeviceManager_BPR3001Reader_GetReaderFilesList(out List<string> files_list))
            {
                string Title = "Erase BPR 3001 Memory File";
                string ResultDesc;
                int ResultValue;

                if(SettingsManager_BPR3001.SelectFileNumber(Title, "Erase File", files_list, Resources.erase, Settings_BPR3001.PresentFileNumber, out ResultDesc, out ResultValue))
                {
                    if(MessageBox.Show("Erase selected memory file?\r\n\r\n    File Name:   " + ResultDesc + "\r\n    File Number:   " + ResultValue.ToString(), Title, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                    {
                        DoSendString("MFE" + ResultValue.ToString() + "\r");
                    }
                }
            }
        }

        /// <summary>
        /// After a Yes confirmation, erases all reader memory using the modal-dialog pattern with a
        /// single text-data handler. The outcome is shown with an information or error icon.
        /// </summary>
        private void DeviceManager_BPR3001Reader_EraseEntireMemory()
        {
            string Title = "BPR 3001 Reader Memory Erase";
            if(MessageBox.Show("Erase entire BPR 3001 reader memory?", Title, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
			    var cts = new CancellationTokenSource();

                AProcessForm = new FProcess(Title)
                {
                    Message = "Erasing memory...",
                    OnCancel = new FProcess.OnCancelDelegate(() => {
                        AProcessForm.SetMessage("Cancelling...");
                        cts.Cancel();
                        return false;
                    })
                };

                var _SetDataReceivedEvent = SettingsManager_BPR3001.StartErasingEntireMemoryAsync(cts.Token,
                    (AString) => {
                        DoThreadSendString(AString);
                    },
                    (IsActive) => {
                        this.Invoke(new MethodInvoker(delegate () { AProcessForm?.AnimationVisible(IsActive); }));
                    },
                    (IsSuccess, MessageStr) => {
                        this.Invoke(new MethodInvoker(delegate () { AProcessForm?.Close(); }));
                        this.Invoke(new MethodInvoker(delegate () { 
                            MessageBox.Show(MessageStr, Title, MessageBoxButtons.OK, IsSuccess ? MessageBoxIcon.Information : MessageBoxIcon.Error); 
                        }));
                    });

                DeviceManager_BPR3001_DataReceivedEvent += _SetDataReceivedEvent;
                AProcessForm.ShowDialog();

                DeviceManager_BPR3001_DataReceivedEvent -= _SetDataReceivedEvent;
            }
        }

        /// <summary>
        /// Shows a progress dialog for about two seconds after tuning, then refreshes settings
        /// unless the user cancelled. Two tasks run side by side: one opens the dialog and the
        /// other counts down and closes it. The method itself returns at once.
        /// </summary>
        private void DeviceManager_BPR3001Reader_DoAfterFullTune()
        {
             string Title = "Antenna Full Tuning";

            var cts = new CancellationTokenSource();

			AProcessForm = new FProcess(Title) {
				Message = "Finishing tuning...",
				OnCancel = new FProcess.OnCancelDelegate(() => { AProcessForm.SetMessage("Cancelling...");
					cts.Cancel();
					return false;
				})
			};
			
            //  Open form after delay
            //
            _ = Task.Factory.StartNew(() => {
                // ShowDialog runs on the UI thread through Invoke, and this task thread waits
                // inside Invoke until the dialog is closed.
                Thread.Sleep((int) 100);
                {
                	this.Invoke(new MethodInvoker(delegate () { AProcessForm?.ShowDialog(); }));
                }
            });

			_ = Task.Factory.StartNew(()=>{
				// Twenty 100 ms sleeps give about two seconds. Checking the token at each step
				// lets a cancel end the wait within about 100 ms.
				for(int Index = 0; Index < 20; Index ++)
				{
					Thread.Sleep((int) 100);
					if(cts.IsCancellationRequested) break;
				}
				
				// The dialog is closed whether the wait finished or was cancelled.
				this.Invoke(new MethodInvoker(delegate () {AProcessForm?.Close();}));
                // A cancelled wait skips the refresh, leaving the displayed settings unchanged.
                if(!cts.IsCancellationRequested)
                {
                	this.Invoke(new MethodInvoker(delegate () { 
                            DeviceManager_BPR3001_RefreshSettings();
                        }));
                }
			});
        }

        #endregion


        #region DeviceManager_Generic Private Methods


        /// <summary>
        /// Any exception while adding the panel is swallowed, so a failure just leaves the generic
        /// panel out of the container.
        /// </summary>
        private void DeviceManager_Generic_InitializeGUI(Panel APanel)
        {
            try
            {
                APanel.Controls.Add(this.panelDeviceControlGeneric);
            }
            catch
            {
            }
        }

        private void DeviceManager_Generic_AccordionCheckBoxCheckedChanged(object sender, EventArgs e)
        {
        }

        private void DeviceManager_Generic_SystemTimerTick()
        {
        }

        private void DeviceManager_Generic_DoUponConnection()
        {
        }

        private void DeviceManager_Generic_DoUponDisconnection()
        {
        }

        private void DeviceManager_Generic_DoUponEnteringDMTab()
        {
        }

        private void DeviceManager_Generic_DoUponLeavingDMTab()
        {
        }

        private void DeviceManager_Generic_ProcessReceived(string AString)
        {
        }

        private void DeviceManager_Generic_ProcessByteReceived(byte AByte)
        {
        }

        private void DeviceManager_Generic_ProcessLowLevelReceived(byte[] ABuffer)
        {
        }

        private void DeviceManager_Generic_RefreshSettings()
        {
        }


        #endregion

        #region DeviceManager_GPRPlus Private Methods

        /// <summary>
        /// Builds the GPR Plus panel. Each Panel on each tab page is filled with its parameter
        /// controls and wrapped in an accordion section headed by the tab's text. Its checkbox is
        /// tracked and tied to connection events. A title bar with a refresh button is then docked
        /// at the top. The two blocks have separate try/catch sections, so a failure in the first
        /// still lets the title bar be built.
        /// </summary>
        private void DeviceManager_GPRPlus_InitializeGUI(Panel APanel)
        {
            try
            {
                APanel.Controls.Add(DeviceControlAccordion_GPRPlus);

                //  Settings Controls
                //

                foreach (TabPage ATabPage in tabControlDeviceControlGPRPlus.TabPages)
                {
                    foreach (Control AControl in ATabPage.Controls)
                    {
                        if (AControl is Panel)
                        {
                            Panel APanel2 = AControl as Panel;
                            APanel2.SuspendLayout();

                            if (APanel2.Name.Equals(panelDeviceControlGPRPlusReader.Name))
                            {
                                // Each builder's array is reversed before it is added to the
                                // panel.
                                APanel2.Controls.AddRange(DeviceManager_GPRPlusReader_InitializeSettings().Reverse().ToArray());
                            }
                            else if (APanel2.Name.Equals(panelDeviceControlGPRPlusComm.Name))
                            {
                                APanel2.Controls.AddRange(DeviceManager_GPRPlusComm_InitializeSettings().Reverse().ToArray());
                            }
                            else if (APanel2.Name.Equals(panelDeviceControlGPRPlusMemory.Name))
                            {
                                APanel2.Controls.AddRange(DeviceManager_GPRPlusMemory_InitializeSettings().Reverse().ToArray());
                            }
                            else if (APanel2.Name.Equals(panelDeviceControlGPRPlusReports.Name))
                            {
                                APanel2.Controls.AddRange(DeviceManager_GPRPlusReports_InitializeSettings().Reverse().ToArray());
                            }

                            // The checkbox's Tag holds the panel name, which the accordion
                            // checked-changed handlers compare against panel names to identify the
                            // section.
                            CheckBox ANewCheckBox = DeviceManager_AddDeviceAccordionPanel(DeviceControlAccordion_GPRPlus, APanel2, ATabPage.Text);

                            DeviceControlAccordionControls_GPRPlus.Add(ANewCheckBox);
                            ANewCheckBox.Tag = APanel2.Name;
                            ANewCheckBox.CheckedChanged += new EventHandler(DeviceManager_AccordionCheckBoxCheckedChanged);

                            APanel2.ResumeLayout();

                            // On every connection change, every section is collapsed and can be
                            // toggled by the user only while connected, with gray text marking the
                            // disconnected state. Each panel adds its own handler to the event.
                            DeviceManager_GPRPlus_ConnectionEvent += new DeviceManager_ConnectionEventHandler(
                                (IsConnected) => {
                                    ANewCheckBox.Checked = false;
                                    ANewCheckBox.AutoCheck = IsConnected;
                                    ANewCheckBox.ForeColor = IsConnected ? Color.White : Color.FromArgb(255, 166, 166, 166);
                                });
                                
                                // Only the reader section tracks clock correctness, turning its
                                // header red when the date/time is reported wrong. The immediate
                                // Invoke(true) starts it in the non-warning color.
                                if(APanel2.Name.Equals(panelDeviceControlGPRPlusReader.Name))
                                {
                                DeviceManager_GPRPlus_DateTimeCorrectEvent += new DeviceManager_DateTimeCorrectEventHandler(
                                    (IsCorrect) => {
                                        ANewCheckBox.ForeColor = IsConnected ? (IsCorrect? Color.White: Color.Red) : Color.FromArgb(255, 166, 166, 166);
                                    });
                                DeviceManager_GPRPlus_DateTimeCorrectEvent?.Invoke(true);
                                }
                                
                        }
                    }
                }
            }
            catch
            {
            }


            #region Top Buttons

            try
            {
                // V1 is a fixed 32-pixel strip docked at the top of APanel. V2 fills it with the
                // colored background and holds the title and the refresh button.
                Panel V1 = new Panel();
                V1.Dock = DockStyle.Top;
                V1.Padding = new Padding(5, 2, 5, 0);
                V1.Size = new System.Drawing.Size(100, 32);
                V1.TabIndex = 0;

                APanel.Controls.Add(V1);

                Panel V2 = new Panel();
                V2.Dock = DockStyle.Fill;

                V2.BackColor = VelnoriaColorTable.Pantone533C(255);

                V2.Padding = new Padding(10, 0, 10 + 8, 0);
                V2.TabIndex = 0;

                V1.Controls.Add(V2);

                VelnoriaLabel_DeviceType ATitleLabel = new VelnoriaLabel_DeviceType();
                ATitleLabel.Text = tReader.ReaderTypeStr[2];
                ATitleLabel.BackColor = System.Drawing.Color.Transparent;
                ATitleLabel.Dock = System.Windows.Forms.DockStyle.Fill;
                ATitleLabel.TabIndex = 0;
                V2.Controls.Add(ATitleLabel);

                Button RefreshButton = new Button();

                // Transparent colors, plus mouse-over and mouse-down colors that match the strip,
                // make the button show only its image on the title background.
                RefreshButton.BackColor = Color.Transparent;
                RefreshButton.ForeColor = Color.Transparent;
                RefreshButton.FlatAppearance.MouseDownBackColor = VelnoriaColorTable.Pantone533C(255);
                RefreshButton.FlatAppearance.MouseOverBackColor = VelnoriaColorTable.Pantone533C(255);

                RefreshButton.Dock = System.Windows.Forms.DockStyle.Right;
                RefreshButton.FlatAppearance.BorderSize = 0;
                RefreshButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                RefreshButton.Image = global::DeviceMan.Properties.Resources.Refresh;
                // The right dock overrides this Location, so the button stays against V2's right
                // edge.
                RefreshButton.Location = new System.Drawing.Point(276, 0);
                RefreshButton.Size = new System.Drawing.Size(32, 32);
                RefreshButton.TabIndex = 1;
                RefreshButton.UseVisualStyleBackColor = true;
                RefreshButton.Click += delegate (object sender, System.EventArgs e)
                {
                    DeviceManager_GPRPlus_RefreshSettings();
                };
                V2.Controls.Add(RefreshButton);

                // While disconnected, the title is disabled and the refresh button is hidden.
                DeviceManager_GPRPlus_ConnectionEvent += new DeviceManager_ConnectionEventHandler(
                    (IsConnected) => {
                        ATitleLabel.Enabled = IsConnected;
                        RefreshButton.Visible = IsConnected;
                    });

            }
            catch
            {
            }

            #endregion
        }

        /// <summary>
        /// Expanding the reader, comm or memory section starts a settings read when the cached GPR
        /// Plus settings are neither all valid nor already checked. Collapsing a section, the
        /// reports section and unknown tags do nothing. Senders that are not checkboxes, and
        /// missing or non-string tags, are ignored, and exceptions are swallowed.
        /// </summary>
        private void DeviceManager_GPRPlus_AccordionCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (sender is CheckBox)
                {
                    CheckBox ACheckBox = sender as CheckBox;
                    if(ACheckBox == null) return;
                    if(!(ACheckBox.Tag is string)) return;
                    string Tag = ACheckBox.Tag as string;
                    if(Tag == null) return;

                    if(Tag.Equals(panelDeviceControlGPRPlusReader.Name) || Tag.Equals(panelDeviceControlGPRPlusComm.Name) || Tag.Equals(panelDeviceControlGPRPlusMemory.Name))
                    {
                        // Both flags must be false for a read to start; once either flag is true,
                        // opening a section no longer triggers one.
                        if(ACheckBox.Checked && !Settings_GPRPlus.AllValid && !Settings_GPRPlus.SettingsChecked)
                        {
                            DeviceManager_GPRPlusReader_GetSettingsAsync();
                        }
                    }
                }
            }
            catch
            {
            }
        }

        private void DeviceManager_GPRPlus_SystemTimerTick()
        {
        }

        /// <summary>
        /// Enables the UI first, then resets the cached settings and pushes those empty values to
        /// the controls without warnings. Only then does it start reading the real settings, so the
        /// controls never show a previous device's values while the read runs.
        /// </summary>
        private void DeviceManager_GPRPlus_DoUponConnection()
        {
            DeviceManager_GPRPlus_ConnectionEvent?.Invoke(true);

            Settings_GPRPlus = new SettingsManager_GPRPlus.tSettings();
            DeviceManager_GPRPlus_UpdateParamsEvent?.Invoke(false);

            DeviceManager_GPRPlusReader_GetSettingsAsync();
        }

        /// <summary>
        /// Grays out the UI, clears the cached settings and pushes the cleared values to the
        /// controls without warnings; no read is started.
        /// </summary>
        private void DeviceManager_GPRPlus_DoUponDisconnection()
        {
            DeviceManager_GPRPlus_ConnectionEvent?.Invoke(false);

            Settings_GPRPlus = new SettingsManager_GPRPlus.tSettings();
            DeviceManager_GPRPlus_UpdateParamsEvent?.Invoke(false);
        }

        /// <summary>
        /// Collapses every tracked section, skipping null entries; leaving the tab does the same.
        /// </summary>
        private void DeviceManager_GPRPlus_DoUponEnteringDMTab()
        {
            foreach(var Control in DeviceControlAccordionControls_GPRPlus)
            {
                if(Control != null) Control.Checked = false;
            }
        }

        private void DeviceManager_GPRPlus_DoUponLeavingDMTab()
        {
            foreach(var Control in DeviceControlAccordionControls_GPRPlus)
            {
                if(Control != null) Control.Checked = false;
            }
        }

        /// <summary>
        /// Received text is passed on unchanged to whatever handlers are subscribed to the GPR Plus
        /// data event at that moment.
        /// </summary>
        private void DeviceManager_GPRPlus_ProcessReceived(string AString)
        {
            DeviceManager_GPRPlus_DataReceivedEvent?.Invoke(AString);
        }

        private void DeviceManager_GPRPlus_ProcessByteReceived(byte AByte)
        {
        }

        private void DeviceManager_GPRPlus_ProcessLowLevelReceived(byte[] ABuffer)
        {
        }

        /// <summary>
        /// Discards the cached settings and reads them again. Unlike connection, it does not raise
        /// UpdateParams first, so the controls keep their old values until the read updates them.
        /// </summary>
        private void DeviceManager_GPRPlus_RefreshSettings()
        {
			Settings_GPRPlus = new SettingsManager_GPRPlus.tSettings();
            DeviceManager_GPRPlusReader_GetSettingsAsync();
        }

        #endregion

    }
}
