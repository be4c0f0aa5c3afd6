/*
 * Builds the settings panels for a BLE data logger and the RM310 reader behind it, and runs their
 * device operations from the main form: reading settings, setting the logger clock, downloading
 * stored tags, opening and closing a direct connection to the reader, and updating firmware. Each
 * device operation follows one pattern. It creates a cancellation token and a modal FProcess
 * dialog, starts a SettingsManager routine that returns data-received handlers, subscribes those
 * handlers to the BLERM310 receive events, blocks in ShowDialog, then unsubscribes. Completion
 * callbacks close the dialog through Invoke and store the results in Settings_BLELogger or
 * Settings_BLERM310_RM310Reader. They then raise the UpdateParams events, which push the new
 * values into the controls built by the InitializeSettings methods, so those methods must run
 * first for a read to show up on screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using System.Xml.Serialization;


namespace DeviceMan
{
	public partial class MainForm {
		#region BLERM310 - BLE Data Logger - Settings

		/// <summary>
		/// Creates the logger's settings controls. Each control's change callback sends the string
		/// returned by the parameter's Command(value) through DoSendString. It also attaches
		/// handlers to the UpdateParams and DateTimeCorrect events so the controls refresh when new
		/// settings or clock results arrive.
		/// </summary>
		private Control[] DeviceManager_BLERM310_BLELogger_InitializeSettings() {
			// Post-increment numbers the controls 0 to 8 in the order they are created here.
			int AIndex = 0;

			// The button starts with empty text; the DateTimeCorrect handler below gives it its
			// caption and colour. Clicking it runs the clock sync with the short message type.
			SettingsManager_Layouts.SingleButtonCommand SetDateTimeCommand = new SettingsManager_Layouts.SingleButtonCommand(AIndex++, "",
				() => { DeviceManager_BLERM310_BLELogger_SetDateTimeAsync(tMessageType.MTShort); }
			);

			// The callback receives the parameter and the chosen index and sends the command built
			// from them; the other combo boxes below work the same way.
			SettingsManager_Layouts.ComboBoxParameter TagDisplayFormatParam = new SettingsManager_Layouts.ComboBoxParameter(AIndex++, Settings_BLELogger.TagDisplayFormat,
				(SettingsManager_ChoiceParam SettingsParam, int SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
			);

			SettingsManager_Layouts.ComboBoxParameter TagOutputFormatParam = new SettingsManager_Layouts.ComboBoxParameter(AIndex++, Settings_BLELogger.TagOutputFormat,
				(SettingsManager_ChoiceParam SettingsParam, int SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
			);

			SettingsManager_Layouts.ToggleSwitchParameter TagsToLocalPortParam = new SettingsManager_Layouts.ToggleSwitchParameter(AIndex++, Settings_BLELogger.TagsToLocalPort,
				(SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
			);

			SettingsManager_Layouts.ComboBoxParameter UniqueModeParam = new SettingsManager_Layouts.ComboBoxParameter(AIndex++, Settings_BLELogger.UniqueMode,
				(SettingsManager_ChoiceParam SettingsParam, int SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
			);

			SettingsManager_Layouts.NumericParameter UniqueDelayParam = new SettingsManager_Layouts.NumericParameter(AIndex++, Settings_BLELogger.UniqueDelay,
				(SettingsManager_BaseParam SettingsParam, decimal SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
			);

			SettingsManager_Layouts.NumericParameter ReaderIdlingTimeParam = new SettingsManager_Layouts.NumericParameter(AIndex++, Settings_BLELogger.ReaderIdlingTime,
				(SettingsManager_BaseParam SettingsParam, decimal SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
			);

			SettingsManager_Layouts.ComboBoxParameter AttachedReaderParam = new SettingsManager_Layouts.ComboBoxParameter(AIndex++, Settings_BLELogger.AttachedReader,
				(SettingsManager_ChoiceParam SettingsParam, int SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
			);

			// Passing null means there is no suggested file, so StartReaderUpdate preselects the
			// first compatible local file if there is one.
			SettingsManager_Layouts.SingleButtonParameter UpdateFirmwareParam = new SettingsManager_Layouts.SingleButtonParameter(AIndex++, "Firmware Update:", "Update",
				(string AButtonText) => { DeviceManager_BLERM310_StartReaderUpdate(null); }
			);

			// The handler reads Settings_BLELogger when the event is raised, not when it was
			// attached, so it picks up a settings object that has been replaced since. The flag is
			// true after a settings read and false after the reset that follows a firmware update.
			DeviceManager_BLERM310_BLE_UpdateParamsEvent += delegate(bool F_ShowWarnings) {
				TagDisplayFormatParam.UpdateValue(Settings_BLELogger.TagDisplayFormat, F_ShowWarnings);
				TagOutputFormatParam.UpdateValue(Settings_BLELogger.TagOutputFormat, F_ShowWarnings);
				TagsToLocalPortParam.UpdateValue(Settings_BLELogger.TagsToLocalPort, F_ShowWarnings);
				UniqueModeParam.UpdateValue(Settings_BLELogger.UniqueMode, F_ShowWarnings);
				UniqueDelayParam.UpdateValue(Settings_BLELogger.UniqueDelay, F_ShowWarnings);
				ReaderIdlingTimeParam.UpdateValue(Settings_BLELogger.ReaderIdlingTime, F_ShowWarnings);
				AttachedReaderParam.UpdateValue(Settings_BLELogger.AttachedReader, F_ShowWarnings);
			};

			// True is raised when the logger clock is within one minute of the computer clock or
			// after a successful sync; false turns the button red with a mismatch caption.
			DeviceManager_BLERM310_BLE_DateTimeCorrectEvent += delegate(bool IsCorrect) {
				if (IsCorrect) {
					SetDateTimeCommand.SetButtonText("Set BLE Data Logger Date/Time from Computer Clock", VelnoriaColorTable.Pantone315C());
				} else {
					SetDateTimeCommand.SetButtonText("BLE Data Logger Date/Time Does Not Match Computer Clock", Color.Red);
				}
			};

			// The array order matches the AIndex values given above.
			return new Control[] {
				SetDateTimeCommand,
				TagDisplayFormatParam,
				TagOutputFormatParam,
				TagsToLocalPortParam,
				UniqueModeParam,
				UniqueDelayParam,
				ReaderIdlingTimeParam,
				AttachedReaderParam,
				UpdateFirmwareParam
			};
		}

		/// <summary>
		/// Blocks in ShowDialog until the dialog closes. The completion callback closes it after
		/// the settings arrive, and Cancel only signals the token and changes the message.
		/// </summary>
		private void DeviceManager_BLERM310_BLELogger_GetSettingsAsync() {
			CancellationTokenSource cts = new CancellationTokenSource();

			AProcessForm = new FProcess("BLE Data Logger Settings")
			{
				Message = "Reading present BLE Data Logger settings...",
				OnCancel = delegate() {
					AProcessForm.SetMessage("Cancelling...");
					cts.Cancel();
					return false;
				}
			};

			// The routine is told the reader type and is given thread-side byte and string
			// senders. Its callbacks touch the UI only through Invoke, and each checks
			// AProcessForm for null first.
			var CombinedDataReceivedEvent = SettingsManager_BLE.StartReadingSettingsAsync(cts.Token, tReader.ReaderType.BLERM310,
				delegate( byte AByte ) { DoThreadSendByte(AByte); },
				delegate( string AString ) { DoThreadSendString(AString); },
				delegate( bool IsActive ) {
					Invoke(new MethodInvoker(delegate() { if (AProcessForm != null) { AProcessForm.AnimationVisible(IsActive); } }));
				},
				delegate(SettingsManager_BLE.tSettings ASettings) {
					// The dialog is closed in its own Invoke before the results are handled, so
					// any message boxes that follow appear after it has gone.
					Invoke(new MethodInvoker(delegate() { if (AProcessForm != null) { AProcessForm.Close(); } }));
					Invoke(new MethodInvoker(delegate() {
						// The settings are stored before the update event is raised because the
						// control handlers read this field.
						Settings_BLELogger = ASettings;

						if (DeviceManager_BLERM310_BLE_UpdateParamsEvent != null) { DeviceManager_BLERM310_BLE_UpdateParamsEvent(true); }

						// When the logger reports an attached-reader value other than 1, a
						// conflict message names the selected device and the reported one, and the
						// AllValid error message is not shown.
						if (ASettings.AttachedReader.ParamDetected && (ASettings.AttachedReader.ParamValue != 1)) {
							MessageBox.Show("Reader type conflict detected:\r\n\r\n  Selected device: " + tReader.ReaderTypeStr[(int)tReader.ReaderType.BLERM310] + "\r\n  Connected BLE Data Logger: " + ASettings.AttachedReader.ParamValueStr, "BLE Data Logger Settings", MessageBoxButtons.OK, MessageBoxIcon.Error);
						} else if (!ASettings.AllValid) {
							MessageBox.Show(ASettings.ErrorMessage + "\r\n\r\nDisplayed settings may be inaccurate.", "BLE Data Logger Settings", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}

						// The clock check runs only outside live diagnostics, only when the logger
						// returned a time, and only when CheckNewerFirmware returns false. That
						// call can itself prompt the user and start an update, in which case it
						// returns true.
						if (!F_LiveDiagsActive && !DeviceManager_BLERM310_BLELogger_CheckNewerFirmware() && (ASettings.LoggerInformation.PresentDateTime > DateTime.MinValue)) {
							// The tolerance is one minute either way. With the computer at
							// 12:00:00, a logger time of 12:00:50 passes, while 12:01:30 fails
							// because 12:01:00 is earlier than it.
							if ((DateTime.Now.AddMinutes(1) < ASettings.LoggerInformation.PresentDateTime) || (DateTime.Now > ASettings.LoggerInformation.PresentDateTime.AddMinutes(1))) {
								if (DeviceManager_BLERM310_BLE_DateTimeCorrectEvent != null) { DeviceManager_BLERM310_BLE_DateTimeCorrectEvent(false); }
								// The automatic sync uses the long message type and still goes
								// through the user prompt in SetDateTimeAsync.
								if (AppSettings.SyncReaderDateTimeUponConnection) { DeviceManager_BLERM310_BLELogger_SetDateTimeAsync(tMessageType.MTLong); }
							} else {
								if (DeviceManager_BLERM310_BLE_DateTimeCorrectEvent != null) { DeviceManager_BLERM310_BLE_DateTimeCorrectEvent(true); }
							}
						}
					}));
				}
			);

			// Both handlers stay subscribed only while the dialog is open and are removed after
			// ShowDialog returns.
			DeviceManager_BLERM310_DataReceivedEvent += CombinedDataReceivedEvent.DataReceivedEvent;
			DeviceManager_BLERM310_LowLevelDataReceivedEvent += CombinedDataReceivedEvent.LowLevelDataReceivedEvent;

			AProcessForm.ShowDialog();

			DeviceManager_BLERM310_DataReceivedEvent -= CombinedDataReceivedEvent.DataReceivedEvent;
			DeviceManager_BLERM310_LowLevelDataReceivedEvent -= CombinedDataReceivedEvent.LowLevelDataReceivedEvent;
		}

		/// <summary>
		/// Runs only if the user agrees in DeviceManager_AskUserSetDateTime. The time sent is
		/// DateTime.Now, taken when the routine starts.
		/// </summary>
		private void DeviceManager_BLERM310_BLELogger_SetDateTimeAsync( tMessageType AMessageType ) {
			if (DeviceManager_AskUserSetDateTime("BLE Data Logger", AMessageType)) {
				string ATitle = "BLE Data Logger Date/Time";

				CancellationTokenSource cts = new CancellationTokenSource();

				AProcessForm = new FProcess(ATitle)
				{
					Message = "Syncronizing BLE Data Logger date/time...",
					OnCancel = delegate() {
						AProcessForm.SetMessage("Cancelling...");
						cts.Cancel();
						return false;
					}
				};

				// This routine returns a single handler and needs no low-level receive path,
				// unlike the settings read.
				DeviceManager_DataReceivedEventHandler DataReceivedEvent = SettingsManager_BLE.StartSettingDateTimeAsync(cts.Token, DateTime.Now,
					delegate( string AString ) { DoThreadSendString(AString); },
					delegate( bool IsActive ) {
						Invoke(new MethodInvoker(delegate() { if (AProcessForm != null) { AProcessForm.AnimationVisible(IsActive); } }));
					},
					delegate (bool IsSuccess, string MessageStr) {
						Invoke(new MethodInvoker(delegate() { if (AProcessForm != null) { AProcessForm.Close(); } }));
						Invoke(new MethodInvoker(delegate() {
							if (IsSuccess) {
								// On success the date button goes back to its normal caption and
								// colour before the success message appears.
								if (DeviceManager_BLERM310_BLE_DateTimeCorrectEvent != null) { DeviceManager_BLERM310_BLE_DateTimeCorrectEvent(true); }
								MessageBox.Show(MessageStr, ATitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
							} else {
								MessageBox.Show(MessageStr, ATitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
							}
						}));
					}
				);

				DeviceManager_BLERM310_DataReceivedEvent += DataReceivedEvent;

				AProcessForm.ShowDialog();

				DeviceManager_BLERM310_DataReceivedEvent -= DataReceivedEvent;
			}
		}

		/// <summary>
		/// Downloads the stored tags and passes them to the caller through OnTagsReceived.
		/// OnComplete receives whether cancellation was requested, whether the download succeeded,
		/// and the error text. Both caller callbacks are called directly without Invoke, so they
		/// run on whatever thread raises them.
		/// </summary>
		private void DeviceManager_BLERM310_BLELogger_DownloadTagsASync( string ATitle, string AProcessName, ushort BlockSize, Action<List<tDecodedTag>> OnTagsReceived, Action<bool, bool, string> OnComplete ) {
			CancellationTokenSource cts = new CancellationTokenSource();

			AProcessForm = new FProcess(ATitle)
			{
				Message = AProcessName,
				OnCancel = delegate() {
					AProcessForm.SetMessage("Cancelling...");
					cts.Cancel();
					return false;
				}
			};

			// The memory count is passed only when it was detected and valid; otherwise 0 is
			// passed.
			int TagsMemorySize = 0;
			if (Settings_BLELogger.TagsMemoryCount.ParamDetected && Settings_BLELogger.TagsMemoryCount.ParamValid) {
				TagsMemorySize = (int)Settings_BLELogger.TagsMemoryCount.ParamValue;
			}

			// Each status callback shows or hides the animation and replaces the dialog message
			// with the status text.
			tCombinedDataReceivedEvent DataReceivedEvent = SettingsManager_BLE.StartDownloadingTagsAsync(cts.Token, BlockSize, TagsMemorySize,
				delegate( byte AByte ) { DoThreadSendByte(AByte); },
				delegate( bool IsActive, string AStatus ) {
					Invoke(new MethodInvoker(delegate() {
						if (AProcessForm != null) {
							AProcessForm.AnimationVisible(IsActive);
							AProcessForm.SetMessage(AStatus);
						}
					}));
				},
				delegate( List<tDecodedTag> TagsList ) {
					if (OnTagsReceived != null) { OnTagsReceived(TagsList); }
				},
				delegate( bool IsSuccess, string AErrorMessage ) {
					Invoke(new MethodInvoker(delegate() { if (AProcessForm != null) { AProcessForm.Close(); } }));
					// The cancelled flag is read from the token when the download completes, so it
					// is true if Cancel was pressed at any point before then.
					if (OnComplete != null) { OnComplete(cts.IsCancellationRequested, IsSuccess, AErrorMessage); }
				}
			);

			DeviceManager_BLERM310_DataReceivedEvent += DataReceivedEvent.DataReceivedEvent;
			DeviceManager_BLERM310_LowLevelDataReceivedEvent += DataReceivedEvent.LowLevelDataReceivedEvent;

			AProcessForm.ShowDialog();

			DeviceManager_BLERM310_DataReceivedEvent -= DataReceivedEvent.DataReceivedEvent;
			DeviceManager_BLERM310_LowLevelDataReceivedEvent -= DataReceivedEvent.LowLevelDataReceivedEvent;
		}

		/// <summary>
		/// Does nothing unless connected. It shows a red warning bar, sends the command that
		/// switches off the low-level protocol, and marks the direct connection as open.
		/// </summary>
		private void DeviceManager_BLERM310_BLELogger_OpenDirectConnection( bool F_WaitForGUI ) {
			if (IsConnected) {
				labelRedBarMessage.Text = "Warning! Tag detections will not be stored into BLE Data Logger memory while RM310 settings are displayed";
				labelRedBarMessage.BackColor = Color.Red;
				panelRedBarMessage.Visible = true;

				// While the direct connection is open the Velnoria low-level protocol is turned
				// off so raw reader text is not parsed as protocol frames.
				DoSendString("\rcdc\r");

				// When asked, it waits five rounds of 50 ms, about 250 ms, and pumps UI messages
				// between them so the form stays responsive while the reader reacts.
				if (F_WaitForGUI) {
					for (int i = 0; i < 5; ++i) {
						System.Threading.Thread.Sleep(50);
						Application.DoEvents();
					}
				}

				// These flags change only after the command has been sent and the optional wait is
				// over.
				F_EnableVelnoriaLowLevelProtocol = false;
				Settings_BLERM310_DirectConnectionOpened = true;
			}
		}

		/// <summary>
		/// Reverses OpenDirectConnection. If the device is not connected, nothing happens and the
		/// red bar stays as it was.
		/// </summary>
		private void DeviceManager_BLERM310_BLELogger_CloseDirectConnection( bool F_WaitForGUI ) {
			if (IsConnected) {
				Settings_BLERM310_DirectConnectionOpened = false;
				// The flags are restored before anything is sent, unlike the open path, which
				// changes them last.
				F_EnableVelnoriaLowLevelProtocol = true;

				// The QUIT is sent with a carriage return before it and another after it.
				DoSendByte(13);
				DoSendQUIT();
				DoSendByte(13);

				if (F_WaitForGUI) {
					for (int i = 0; i < 5; ++i) {
						System.Threading.Thread.Sleep(50);
						Application.DoEvents();
					}
				}

				// The red bar is hidden only after the optional wait.
				panelRedBarMessage.Visible = false;
			}
		}
		#endregion

		#region BLERM310 - RM310 Reader - Settings

		/// <summary>
		/// Creates the four RM310 controls. The three parameter controls are refreshed from
		/// Settings_BLERM310_RM310Reader through the RM310 UpdateParams event.
		/// </summary>
		private Control[] DeviceManager_BLERM310_RM310Reader_InitializeSettings() {
			int AIndex = 0;

			SettingsManager_Layouts.NumericParameter ReaderIDParam = new SettingsManager_Layouts.NumericParameter(AIndex++, Settings_BLERM310_RM310Reader.ReaderID,
				(SettingsManager_BaseParam SettingsParam, decimal SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
			);

			SettingsManager_Layouts.ComboBoxParameter UniqueModeParam = new SettingsManager_Layouts.ComboBoxParameter(AIndex++, Settings_BLERM310_RM310Reader.UniqueMode,
				(SettingsManager_ChoiceParam SettingsParam, int SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
			);

			SettingsManager_Layouts.NumericParameter UniqueDelayParam = new SettingsManager_Layouts.NumericParameter(AIndex++, Settings_BLERM310_RM310Reader.UniqueDelay,
				(SettingsManager_BaseParam SettingsParam, decimal SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
			);

			// The Erase button sends a fixed command string and nothing more; no confirmation or
			// refresh follows here.
			SettingsManager_Layouts.SingleButtonParameter ReaderEraseParam = new SettingsManager_Layouts.SingleButtonParameter(AIndex++, "Erase Memory Buffer:", "Erase",
				(string AButtonText) => { DoSendString("C\r"); }
			);

			// Reads the settings field when the event is raised, so a replaced settings object is
			// picked up.
			DeviceManager_BLERM310_RM310_UpdateParamsEvent += delegate(bool F_ShowWarnings) {
				ReaderIDParam.UpdateValue(Settings_BLERM310_RM310Reader.ReaderID, F_ShowWarnings);
				UniqueModeParam.UpdateValue(Settings_BLERM310_RM310Reader.UniqueMode, F_ShowWarnings);
				UniqueDelayParam.UpdateValue(Settings_BLERM310_RM310Reader.UniqueDelay, F_ShowWarnings);
			};

			return new Control[] {
				ReaderIDParam,
				UniqueModeParam,
				UniqueDelayParam,
				ReaderEraseParam
			};
		}

		/// <summary>
		/// Same pattern as the logger read, but there is no reader-type check, no clock check and
		/// no low-level receive handler.
		/// </summary>
		private void DeviceManager_BLERM310_RM310Reader_GetSettingsAsync() {
			CancellationTokenSource cts = new CancellationTokenSource();

			AProcessForm = new FProcess("RM310 Settings")
			{
				Message = "Reading present RM310 settings...",
				OnCancel = delegate() {
					AProcessForm.SetMessage("Cancelling...");
					cts.Cancel();
					return false;
				}
			};

			// Only a single handler comes back, and it is subscribed only to DataReceivedEvent.
			DeviceManager_DataReceivedEventHandler DataReceivedEvent = SettingsManager_RM310.StartReadingSettingsAsync(cts.Token,
				delegate( byte AByte ) { DoThreadSendByte(AByte); },
				delegate( string AString ) { DoThreadSendString(AString); },
				delegate( bool IsActive ) {
					Invoke(new MethodInvoker(delegate() { if (AProcessForm != null) { AProcessForm.AnimationVisible(IsActive); } }));
				},
				delegate( SettingsManager_RM310.tSettings ASettings ) {
					Invoke(new MethodInvoker(delegate() { if (AProcessForm != null) { AProcessForm.Close(); } }));
					Invoke(new MethodInvoker(delegate() {
						Settings_BLERM310_RM310Reader = ASettings;
						
						if (DeviceManager_BLERM310_RM310_UpdateParamsEvent != null) { DeviceManager_BLERM310_RM310_UpdateParamsEvent(true); }

						if (!ASettings.AllValid) {
							MessageBox.Show(ASettings.ErrorMessage + "\r\n\r\nDisplayed settings may be inaccurate.", "RM310 Reader Settings", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}));
				}
			);

			DeviceManager_BLERM310_DataReceivedEvent += DataReceivedEvent;

			AProcessForm.ShowDialog();

			DeviceManager_BLERM310_DataReceivedEvent -= DataReceivedEvent;
		}
		#endregion

		#region BLERM310 - Firmware Updates

		/// <summary>
		/// Returns the auto-update files that load without error and whose AppCode and major
		/// version match the connected logger. The logger must have a nonzero AppCode and report
		/// its firmware version. The list is empty when the settings or the update list is null,
		/// and any exception also yields an empty list, dropping matches already found.
		/// </summary>
		private List<TS19> DeviceManager_BLERM310_GetCompatibleUpdates() {
			try {
				List<TS19> AResult = new List<TS19>();

				if ((Settings_BLELogger != null) && (DeviceManager_FirmwareAutoUpdates != null)) {
					// A new TS19 is created for each file, so every match in the result is its own
					// loaded image.
					foreach (Velnoria_FirmwareAutoUpdateFile UpdateFile in DeviceManager_FirmwareAutoUpdates.Logger_IS1001_BLE) {
						TS19 TestS19 = new TS19();

						// LoadFromFile returns a message string, and an empty one counts as a
						// successful load throughout this file.
						if ((TestS19.LoadFromFile(UpdateFile.LocalFilePath).Length == 0)
						 && (Settings_BLELogger.LoggerInformation.AppCode != 0)
						 && (TestS19.Application.AppCode == Settings_BLELogger.LoggerInformation.AppCode)
						 && (Settings_BLELogger.LoggerInformation.FirmwareVersionAvailable)
						 && (TestS19.Application.AppMajVersion == Settings_BLELogger.LoggerInformation.FirmwareVersionMajor)) {
							AResult.Add(TestS19);
						}
					}
				}

				return AResult;
			} catch {}

			return new List<TS19>();
		}

		/// <summary>
		/// Returns true only when a newer compatible file exists, the user agrees to update, and
		/// the update has run. It sets FirmwareUpToDate only when at least one compatible file
		/// exists; otherwise that flag is left unchanged.
		/// </summary>
		private bool DeviceManager_BLERM310_BLELogger_CheckNewerFirmware() {
			try {
				if ((Settings_BLELogger != null)
				 && (Settings_BLELogger.LoggerInformation.AppCode != 0)
				 && (Settings_BLELogger.LoggerInformation.FirmwareVersionAvailable)) {
					List<TS19> SuitableUpdates = DeviceManager_BLERM310_GetCompatibleUpdates();

					if (SuitableUpdates.Count > 0) {
						// Only files whose JoinedVersion is strictly greater than the logger's are
						// kept, so a file with the same version counts as up to date.
						List<TS19> NewerSuitableUpdates = SuitableUpdates
														.Where(x => x.Application.AppCode == Settings_BLELogger.LoggerInformation.AppCode)
														.Where(x => x.Application.JoinedVersion > Settings_BLELogger.LoggerInformation.JoinedVersion)
														.ToList();

						if (NewerSuitableUpdates.Count > 0) {
							Settings_BLELogger.LoggerInformation.FirmwareUpToDate = false;

							// When several files share the highest version, FirstOrDefault picks
							// the first of them in list order.
							ulong HighestUpdateVersion = NewerSuitableUpdates.Max(x => x.Application.JoinedVersion);
							TS19 HighestSuitableUpdate = NewerSuitableUpdates.FirstOrDefault(x => x.Application.JoinedVersion == HighestUpdateVersion);

							// The default button is Yes, so pressing Enter starts the update.
							if (MessageBox.Show("Newer BLE Data Logger firmware version is available:\r\n   " + HighestSuitableUpdate.Application.VersionStr + "\r\n\r\nDo you want to update firmware now?", "Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1) == DialogResult.Yes) {
								DeviceManager_BLERM310_StartReaderUpdate(HighestSuitableUpdate);
								return true;
							}
						} else {
							Settings_BLELogger.LoggerInformation.FirmwareUpToDate = true;
						}
					}
				}
			} catch {}

			return false;
		}

		/// <summary>
		/// Lets the user pick and program a firmware file, with warnings before each risky step;
		/// any exception is shown in a message box. A suggested file, if given, is preselected in
		/// the dialog.
		/// </summary>
		private void DeviceManager_BLERM310_StartReaderUpdate( TS19 SuggestedLocalFirmwareUpdate ) {
			try {
				List<tPresentFirmwareListItem> AAvailablePresentFirmwareList = new List<tPresentFirmwareListItem>();
				if ((Settings_BLELogger != null)
				 && (Settings_BLELogger.LoggerInformation.AppCode != 0)
				 && (Settings_BLELogger.LoggerInformation.FirmwareVersionAvailable)) {
					// The present firmware appears in the dialog only when the AppCode equals
					// 6230; any other known code instead asks the user to confirm before
					// continuing.
					if (Settings_BLELogger.LoggerInformation.AppCode == 6230) {
						AAvailablePresentFirmwareList.Add(new tPresentFirmwareListItem(){
							Firmware = TS19.TApplication.DecodeVersionStr(
								Settings_BLELogger.LoggerInformation.AppCode,
								Settings_BLELogger.LoggerInformation.AppSubCode,
								Settings_BLELogger.LoggerInformation.FirmwareVersionMajor,
								Settings_BLELogger.LoggerInformation.FirmwareVersionMinor,
								Settings_BLELogger.LoggerInformation.FirmwareVersionBuild
							),
							UpToDate = Settings_BLELogger.LoggerInformation.FirmwareUpToDate
						});
					} else {
						// The default button is No, so pressing Enter cancels the update.
						DialogResult AResult = MessageBox.Show("Connected device type is different from the selected one in Device Manager.\r\nDo you want to continue and try to update logger firmware?",
							"Firmware Update", 
							MessageBoxButtons.YesNo, 
							MessageBoxIcon.Information, 
							MessageBoxDefaultButton.Button2);
						if ( AResult != DialogResult.Yes ) {
							return;
						}
					}
				} else {
					// This path is taken when the logger settings are missing or give no usable
					// AppCode or version. The update can still go ahead, but without a
					// present-firmware entry.
					DialogResult AResult = MessageBox.Show("Device Managed was unable to read information from currently connected BLE Data Logger.\r\nDo you want to continue and try to update logger firmware?",
						"Firmware Update", 
						MessageBoxButtons.YesNo, 
						MessageBoxIcon.Information, 
						MessageBoxDefaultButton.Button2);
					if ( AResult != DialogResult.Yes ) {
						return;
					}
				}

				// The local list holds the paths of the files that GetCompatibleUpdates accepts.
				List<string> AAvailableLocalFirmwareList = DeviceManager_BLERM310_GetCompatibleUpdates()
														.Select(x => x.Application.ApplicationPath)
														.ToList();

				// The preselected path stays empty when there is no suggestion and no compatible
				// file.
				string ASelectedFilePath = "";
				if (SuggestedLocalFirmwareUpdate != null) {
					ASelectedFilePath = SuggestedLocalFirmwareUpdate.Application.ApplicationPath;
				} else if (AAvailableLocalFirmwareList.Count > 0) {
					ASelectedFilePath = AAvailableLocalFirmwareList[0];
				}

				string AFileTypesFilter = ".s19 files (*.s19)|*.s19";

				FFirmwareUpdate AFirmwareUpdate = new FFirmwareUpdate(AAvailablePresentFirmwareList, AAvailableLocalFirmwareList, ASelectedFilePath, AFileTypesFilter);
				// Describes a file by its version string, or returns null when the file does not
				// load.
				AFirmwareUpdate.FormatUpdateDescription += delegate( string AFileName ) {
					TS19 TestS19 = new TS19();
					if (TestS19.LoadFromFile(AFileName).Length == 0) {
						return TestS19.Application.VersionStr;
					} else {
						return null;
					}
				};
				// The validation result is the LoadFromFile message, where an empty string means
				// the file is valid.
				AFirmwareUpdate.ValidateFirmwareFile += delegate( string AFileName ) {
					TS19 TestS19 = new TS19();
					return TestS19.LoadFromFile(AFileName);
				};

				// Each continue below shows the file dialog again after the user declines a
				// warning. Each break ends the update; that happens on cancel, on declining the
				// erase warning, or when programming finishes.
				while (true) {
					DialogResult ADialogResult = AFirmwareUpdate.ShowDialog();
					if (ADialogResult == DialogResult.OK) {
						TS19 NewFirmware = new TS19();

						// The selected file is loaded again here, so a file that changed after
						// validation is still checked.
						if ((AFirmwareUpdate.SelectedFilePath != null) && (AFirmwareUpdate.SelectedFilePath.Length > 0) && (NewFirmware.LoadFromFile(AFirmwareUpdate.SelectedFilePath).Length == 0)) {
							// The compatibility warnings appear only when the logger's AppCode and
							// version are known; otherwise the flow goes straight to the erase
							// warning.
							if ((Settings_BLELogger != null)
							 && (Settings_BLELogger.LoggerInformation.AppCode != 0)
							 && (Settings_BLELogger.LoggerInformation.FirmwareVersionAvailable)) {
								if (NewFirmware.Application.AppCode != Settings_BLELogger.LoggerInformation.AppCode) {
									if (MessageBox.Show("Selected firmware is not compatible with the connected logger type.\r\nAre you sure you want to program this firmware?",
										"Firmware Update",
										MessageBoxButtons.YesNo,
										MessageBoxIcon.Information,
										MessageBoxDefaultButton.Button2) != DialogResult.Yes) {
										continue;
									}
								}

								// A file with a different AppCode and a different major version
								// raises the same warning twice, and both must be confirmed.
								if (NewFirmware.Application.AppMajVersion != Settings_BLELogger.LoggerInformation.FirmwareVersionMajor) {
									if (MessageBox.Show("Selected firmware is not compatible with the connected logger type.\r\nAre you sure you want to program this firmware?",
										"Firmware Update",
										MessageBoxButtons.YesNo,
										MessageBoxIcon.Information,
										MessageBoxDefaultButton.Button2) != DialogResult.Yes) {
										continue;
									}
								} else if (NewFirmware.Application.JoinedVersion < Settings_BLELogger.LoggerInformation.JoinedVersion) {
									if (MessageBox.Show("Selected firmware version is older than present version.\r\nAre you sure you want to program an older version?",
										"Firmware Update",
										MessageBoxButtons.YesNo,
										MessageBoxIcon.Information,
										MessageBoxDefaultButton.Button2) != DialogResult.Yes) {
										continue;
									}
								}
							}

							// Declining this warning ends the whole update rather than reopening
							// the file dialog; here the default button is Yes.
							if (MessageBox.Show("Updating firmware may erase Tags and Status Reports memory.\r\nDo you want to continue now?",
								"Firmware Update",
								MessageBoxButtons.YesNo,
								MessageBoxIcon.Information,
								MessageBoxDefaultButton.Button1) != DialogResult.Yes) {
								break;
							}
							
							// The programming form gets the firmware and the current port and
							// speed. It checks the connection, sends data and receives data
							// through this form's hooks.
							FormAppProg AppProgForm = new FormAppProg();

							AppProgForm.S19 = NewFirmware;

							AppProgForm.CommPortSettings.ComPort = CurrentCommunicationPortStr;
							AppProgForm.CommPortSettings.ComSpeed = CurrentCommunicationSpeedStr;

							// The connection state is queried each time the programming form asks,
							// not captured once.
							AppProgForm.IsConnectedEvent += () => IsConnected;
							AppProgForm.DataSendEvent += (byte[] AData, int ALen) => _doSendArray(AData, ALen);
							// This subscription exists only while the programming form is open and
							// is removed after it closes.
							ApplicationProgrammingDataReceivedEvent += AppProgForm.DataReceivedEvent;

							DialogResult AResult = AppProgForm.ShowDialog(this);

							ApplicationProgrammingDataReceivedEvent -= AppProgForm.DataReceivedEvent;

							// When the programming form asks for a reconnect, communication is
							// stopped and the update ends.
							if (AppProgForm.F_ReconnectReq) {
								DoStop();
								break;
							} else if (AResult == DialogResult.OK) {
								if (IsConnected) {
									// The programming end time comes from the programming form.
									DateTime ADelayUntil = AppProgForm.ProgrammingEndTime;

									// The wait runs until two seconds after programming ended; for
									// example, an end time of 10:15:00 waits until 10:15:02.
									DoWaitWithProcessForm("Firmware Update", "Waiting for BLE Data Logger to finish restarting ...", ADelayUntil.AddSeconds(2.0));

									// The settings are replaced with a fresh object and the
									// controls refreshed without warnings before the new read. The
									// read raises the update event again with warnings and repeats
									// the firmware and clock checks.
									Settings_BLELogger = new SettingsManager_BLE.tSettings(tReader.ReaderType.BLERM310);
									if (DeviceManager_BLERM310_BLE_UpdateParamsEvent != null) { DeviceManager_BLERM310_BLE_UpdateParamsEvent(false); }
									DeviceManager_BLERM310_BLELogger_GetSettingsAsync();
								} else {
									DeviceManager_BLERM310_DoUponDisconnection();
								}

								break;
							} else {
								break;
							}
						} else {
							// When the selected file is missing or fails to load, this message is
							// shown and the loop opens the file dialog again.
							MessageBox.Show(DeviceManager_InvalidFirmwareMessage, "Firmware Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					} else {
						break;
					}
				}
			} catch ( Exception AException ) {
				// Any exception from the dialogs, file loading or programming ends the update with
				// this message.
				MessageBox.Show("Error updating firmware:\r\n" + AException.Message, "Firmware Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		#endregion
	}
}
