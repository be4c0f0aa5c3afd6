/*
 * Handles firmware updates and USB plug events for the main window. The two update methods, one
 * for the logger and one for the IS1001 reader, follow the same path: check what is known about
 * the connected device, build the list of compatible local firmware files, and show the picker
 * dialog in a loop until the user programs a file or cancels. Programming runs in a separate
 * dialog that sends through the form's link and gets its replies through
 * ApplicationProgrammingDataReceivedEvent. After a successful programming run, the device's
 * settings object is replaced and re-read. WndProc and USBDevice_AvailableDevices react to devices
 * being attached or removed by stopping the link or refreshing the port list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using System.Management;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Reflection;

namespace DeviceMan
{
	public partial class MainForm : Form
	{
		#region USB - Logger - firmware

		/// <summary>
		/// Runs the whole logger firmware update. SuggestedLocalFirmwareUpdate may be null; if it
		/// is, the first compatible file is preselected instead. Every exception is caught and
		/// shown to the user, so the method never throws.
		/// </summary>
		private void DeviceManager_USBLoggerIS1001_StartReaderUpdate(TS19 SuggestedLocalFirmwareUpdate)
		{
			try
			{
				// This list stays empty when the logger's details are unknown or the device type
				// does not match, so the dialog then shows no current firmware.
				List<tPresentFirmwareListItem> FirmwareList = new List<tPresentFirmwareListItem>();

				// All three conditions must hold before any version field is used. An AppCode of 0
				// is treated as "no information read".
				if ((Settings_USBLoggerIS1001_Logger != null) && (Settings_USBLoggerIS1001_Logger.LoggerInformation.AppCode != 0) &&
					(Settings_USBLoggerIS1001_Logger.LoggerInformation.FirmwareVersionAvailable))
				{
					if ((Settings_USBLoggerIS1001_Logger.LoggerInformation.AppCode == (ushort)TS19.TApplication.TAppCode.USB_Logger))
					{
						FirmwareList.Add(new tPresentFirmwareListItem()
						{
							Firmware = TS19.TApplication.DecodeVersionStr(Settings_USBLoggerIS1001_Logger.LoggerInformation.AppCode,
								Settings_USBLoggerIS1001_Logger.LoggerInformation.AppSubCode,
								Settings_USBLoggerIS1001_Logger.LoggerInformation.FirmwareVersionMajor,
								Settings_USBLoggerIS1001_Logger.LoggerInformation.FirmwareVersionMinor,
								Settings_USBLoggerIS1001_Logger.LoggerInformation.FirmwareVersionBuild),

							UpToDate = Settings_USBLoggerIS1001_Logger.LoggerInformation.FirmwareUpToDate
						});
					}
					else
					{
						// Button2 (No) is the default, so pressing Enter aborts the update.
						if (MessageBox.Show("Connected device type is different from the selected one in Device Manager." + "\r\n" +
							"Do you want to continue and try to update logger firmware?",
							"Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
							return;
					}
				}
				else
				{
					if (MessageBox.Show("Device Manager was unable to read information from currently connected USB Data Logger." + "\r\n" +
						"Do you want to continue and try to update logger firmware?",
						"Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
						return;
				}

				// Paths come from the compatible updates found for the logger. They fill the
				// dialog's list and provide the default preselection.
				List<string> CompatibleFirmwarePaths = DeviceManager_USBLoggerIS1001_GetCompatibleUpdates().Select(x => x.Application.ApplicationPath).ToList();

				// A caller's suggestion takes priority over the list. For example, if a suggestion
				// is passed and three compatible files exist, the suggestion's path is used and
				// index 0 is ignored.
				string PreselectedFirmwarePath = "";
				if (SuggestedLocalFirmwareUpdate != null)
				{
					PreselectedFirmwarePath = SuggestedLocalFirmwareUpdate.Application.ApplicationPath;
				}
				else if (CompatibleFirmwarePaths.Count > 0)
				{
					PreselectedFirmwarePath = CompatibleFirmwarePaths[0];
				}
				string FirmwareFileFilter = ".s19 files (*.s19)|*.s19";

				// The same dialog instance is reused on every pass of the loop below, so a
				// rejected choice returns the user to it.
				FFirmwareUpdate Form = new FFirmwareUpdate(FirmwareList, CompatibleFirmwarePaths, PreselectedFirmwarePath, FirmwareFileFilter);
				// Gives the dialog a version text for a file. An empty result from LoadFromFile
				// counts as a successful parse; any other result makes the callback return null.
				Form.FormatUpdateDescription += delegate (string AFileName)
				{
					TS19 S19 = new TS19();
					if (S19.LoadFromFile(AFileName).Length == 0)
						return (S19.Application.VersionStr);
					else
						return null;
				};

				// Returns the LoadFromFile result unchanged, so the dialog gets the same result
				// that the OK check below treats as success when it is empty.
				Form.ValidateFirmwareFile += delegate (string AFileName)
				{
					TS19 S19 = new TS19();
					return (S19.LoadFromFile(AFileName));
				};

				// Exits only through break or return. A continue after a declined warning, or an
				// invalid file, shows the picker again.
				while (true)
				{
					if (Form.ShowDialog() == DialogResult.OK)
					{
						TS19 S19 = new TS19();
						// The chosen file is parsed again here, and this S19 instance is the one
						// that gets programmed, not the one parsed inside the dialog's callbacks.
						if ((Form.SelectedFilePath != null) && (Form.SelectedFilePath.Length > 0) && (S19.LoadFromFile(Form.SelectedFilePath).Length == 0))
						{
							// The warnings below appear only when the logger's identity and
							// version were read. Otherwise any parsable file goes straight to
							// programming.
							if ((Settings_USBLoggerIS1001_Logger != null) && (Settings_USBLoggerIS1001_Logger.LoggerInformation.AppCode != 0) &&
								(Settings_USBLoggerIS1001_Logger.LoggerInformation.FirmwareVersionAvailable))
							{
								if (S19.Application.AppCode != Settings_USBLoggerIS1001_Logger.LoggerInformation.AppCode)
								{
									if (MessageBox.Show("Selected firmware is not compatible with the connected logger type." + "\r\n" +
										"Are you sure you want to program this firmware?",
										"Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
										continue;
								}

								// JoinedVersion is compared as one number. A file equal to the
								// present version passes with no warning, and only a strictly
								// lower value asks for confirmation.
								if (S19.Application.JoinedVersion < Settings_USBLoggerIS1001_Logger.LoggerInformation.JoinedVersion)
								{
									if (MessageBox.Show("Selected firmware version is older than present version." + "\r\n" +
										"Are you sure you want to program an older version?",
										"Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
										continue;
								}
							}

							// The programming dialog gets the current port name and speed, but
							// sends its data through this form's _doSendArray via DataSendEvent.
							FormAppProg AppProg = new FormAppProg();
							AppProg.S19 = S19;
							AppProg.CommPortSettings.ComPort = CurrentCommunicationPortStr;
							AppProg.CommPortSettings.ComSpeed = CurrentCommunicationSpeedStr;
							// Lets the programming dialog ask for the live connection state during
							// the transfer.
							AppProg.IsConnectedEvent += delegate ()
							{
								return (IsConnected);
							};
							AppProg.DataSendEvent += delegate (byte[] AData, int ALen)
							{
								_doSendArray(AData, ALen);
							};

							// Bytes received while programming go to the dialog only while it is
							// open. A new delegate built from the same target and method compares
							// equal, so the removal after ShowDialog works.
							ApplicationProgrammingDataReceivedEvent += new ApplicationProgrammingDataReceivedDelegate(AppProg.DataReceivedEvent);
							DialogResult Result = AppProg.ShowDialog(this);
							ApplicationProgrammingDataReceivedEvent -= new ApplicationProgrammingDataReceivedDelegate(AppProg.DataReceivedEvent);

							// A reconnect request takes priority over the dialog result. The link
							// is stopped and the loop ends without reading settings again.
							if (AppProg.F_ReconnectReq)
							{
								DoStop();
								break;
							}
							else if (Result == DialogResult.OK)
							{
								if (IsConnected)
								{
									// Waits until two seconds after programming ended. For
									// example, if programming ended at 12.0 s, the wait lasts
									// until 14.0 s, whatever time it is when this runs.
									DateTime PostProgrammingReadyTime = AppProg.ProgrammingEndTime.AddSeconds(2);

									DoWaitWithProcessForm("Firmware Update", "Waiting for USB Data Logger to finish restarting ...", PostProgrammingReadyTime);

									// A fresh settings object clears the details read before the
									// update, so they are not taken as the new firmware's, and
									// listeners are told through the params event before the
									// settings are read again.
									Settings_USBLoggerIS1001_Logger = new SettingsManager_USBLogger.tSettings(tReader.ReaderType.USBLoggerIS1001);
									DeviceManager_USBLoggerIS1001_USBLogger_UpdateParamsEvent?.Invoke(false);

									DeviceManager_USBLoggerIS1001_USBLogger_GetSettingsAsync();
								}
								else
								{
									// If the link dropped during programming, the disconnect
									// handling runs instead of reading settings.
									DeviceManager_USBLoggerIS1001_DoUponDisconnection();
								}
								break;
							}
							else
								break;
						}
						else
						{
							// Shown when no path was returned or the file failed to parse. The
							// loop then reopens the picker.
							MessageBox.Show(DeviceManager_InvalidFirmwareMessage, "Firmware Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
					else
						break;
				}
			}
			catch (Exception ex)
			{
				// Any failure ends the update with only this message. The loop does not resume.
				MessageBox.Show("Error updating firmware:" + "\r\n" + ex.Message, "Firmware Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		#endregion USB - Logger - firmware

		#region USB - IS1001 reader - firmware

		/// <summary>
		/// Collects the reader firmware files from the auto-update list that parse cleanly, match
		/// the reader's AppCode and have the same major version. It returns an empty list when the
		/// reader's details are missing or on any exception.
		/// </summary>
		private List<TS19> DeviceManager_USBLoggerIS1001_IS1001Reader_GetCompatibleUpdates()
		{
			try
			{
				List<TS19> Updates = new List<TS19>();

				if ((Settings_USBLoggerIS1001_IS1001 != null) && (DeviceManager_FirmwareAutoUpdates != null))
				{
					foreach (Velnoria_FirmwareAutoUpdateFile File in DeviceManager_FirmwareAutoUpdates.Reader_IS1001)
					{
						TS19 S19 = new TS19();
						// A file that fails to parse is skipped quietly rather than reported.
						if (S19.LoadFromFile(File.LocalFilePath).Length == 0)
						{
							// A file whose major version differs is never offered. For example, a
							// reader on major 2 gets no major-3 files, even newer ones.
							if ((Settings_USBLoggerIS1001_IS1001.ReaderInformation.AppCode != 0) &&
								(S19.Application.AppCode == Settings_USBLoggerIS1001_IS1001.ReaderInformation.AppCode) &&
								(Settings_USBLoggerIS1001_IS1001.ReaderInformation.FirmwareVersionAvailable) &&
								(S19.Application.AppMajVersion == Settings_USBLoggerIS1001_IS1001.ReaderInformation.FirmwareVersionMajor))
							{
								Updates.Add(S19);
							}
						}
					}
				}

				return (Updates);
			}
			catch
			{
			}

			// Reached only after an exception. Callers always get a list, never null.
			return (new List<TS19>());
		}

		/// <summary>
		/// Offers the newest compatible reader firmware and records whether the reader is up to
		/// date. It returns true only when the user accepted and the update dialog was started,
		/// whether or not programming then succeeded.
		/// </summary>
		private bool DeviceManager_USBLoggerIS1001_IS1001Reader_CheckNewerFirmware()
		{
			try
			{
				// If the reader's details are unknown, nothing is checked and FirmwareUpToDate
				// keeps its previous value.
				if ((Settings_USBLoggerIS1001_IS1001 != null) && (Settings_USBLoggerIS1001_IS1001.ReaderInformation.AppCode != 0) &&
					(Settings_USBLoggerIS1001_IS1001.ReaderInformation.FirmwareVersionAvailable))
				{
					List<TS19> List = DeviceManager_USBLoggerIS1001_IS1001Reader_GetCompatibleUpdates();

					if (List.Count > 0)
					{
						// Keeps only strictly newer files. For example, with candidates at 5 and 7
						// and the reader at 6, only 7 remains, and a file equal to 6 is dropped.
						List<TS19> UpdateList = List.Where(x => (x.Application.AppCode == Settings_USBLoggerIS1001_IS1001.ReaderInformation.AppCode)).Where(x => (x.Application.JoinedVersion > Settings_USBLoggerIS1001_IS1001.ReaderInformation.JoinedVersion)).ToList();
						if (UpdateList.Count > 0)
						{
							Settings_USBLoggerIS1001_IS1001.ReaderInformation.FirmwareUpToDate = false;

							// The largest JoinedVersion picks the single file to offer, so with
							// versions 7 and 9 the prompt names 9.
							ulong MaxVersion = UpdateList.Max(x => x.Application.JoinedVersion);
							// Cannot be null, because MaxVersion was taken from this same list.
							TS19 S19 = UpdateList.FirstOrDefault(x => (x.Application.JoinedVersion == MaxVersion));

							if (MessageBox.Show("Newer IS1001 reader firmware version is available:" + "\r\n   " +
								S19.Application.VersionStr + "\r\n\r\n" +
								"Do you want to update firmware now?",
								"Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
							{
								DeviceManager_USBLoggerIS1001_IS1001Reader_StartReaderUpdate(S19);

								return (true);
							}
						}
						else
						{
							// Set only when compatible files exist but none is newer. With no
							// compatible files at all, the flag is left unchanged.
							Settings_USBLoggerIS1001_IS1001.ReaderInformation.FirmwareUpToDate = true;
						}
					}
				}
			}
			catch
			{
			}

			return (false);
		}

		/// <summary>
		/// Same flow as the logger update, with the reader's settings. Here a major-version
		/// mismatch also prompts for confirmation, and the reader's memory may be erased.
		/// </summary>
		private void DeviceManager_USBLoggerIS1001_IS1001Reader_StartReaderUpdate(TS19 SuggestedLocalFirmwareUpdate)
		{
			try
			{
				List<tPresentFirmwareListItem> FirmwareList = new List<tPresentFirmwareListItem>();

				if ((Settings_USBLoggerIS1001_IS1001 != null) && (Settings_USBLoggerIS1001_IS1001.ReaderInformation.AppCode != 0) &&
					(Settings_USBLoggerIS1001_IS1001.ReaderInformation.FirmwareVersionAvailable))
				{
					if ((Settings_USBLoggerIS1001_IS1001.ReaderInformation.AppCode == (ushort)TS19.TApplication.TAppCode.IS1001_Reader))
					{
						FirmwareList.Add(new tPresentFirmwareListItem()
						{
							Firmware = TS19.TApplication.DecodeVersionStr(Settings_USBLoggerIS1001_IS1001.ReaderInformation.AppCode,
								Settings_USBLoggerIS1001_IS1001.ReaderInformation.AppSubCode,
								Settings_USBLoggerIS1001_IS1001.ReaderInformation.FirmwareVersionMajor,
								Settings_USBLoggerIS1001_IS1001.ReaderInformation.FirmwareVersionMinor,
								Settings_USBLoggerIS1001_IS1001.ReaderInformation.FirmwareVersionBuild),

							UpToDate = Settings_USBLoggerIS1001_IS1001.ReaderInformation.FirmwareUpToDate
						});
					}
					else
					{
						if (MessageBox.Show("Connected device type is different from the selected one in Device Manager." + "\r\n" +
							"Do you want to continue and try to update reader firmware?",
							"Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
							return;
					}
				}
				else
				{
					if (MessageBox.Show("Device Managed was unable to read information from currently connected IS1001 reader." + "\r\n" +
						"Do you want to continue and try to update reader firmware?",
						"Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
						return;
				}

				// Uses the reader's list of compatible files, so files with a different major
				// version are not offered, though they can still be browsed and chosen.
				List<string> CompatibleFirmwarePaths = DeviceManager_USBLoggerIS1001_IS1001Reader_GetCompatibleUpdates().Select(x => x.Application.ApplicationPath).ToList();

				string PreselectedFirmwarePath = "";
				if (SuggestedLocalFirmwareUpdate != null)
				{
					PreselectedFirmwarePath = SuggestedLocalFirmwareUpdate.Application.ApplicationPath;
				}
				else if (CompatibleFirmwarePaths.Count > 0)
				{
					PreselectedFirmwarePath = CompatibleFirmwarePaths[0];
				}
				string FirmwareFileFilter = ".s19 files (*.s19)|*.s19";

				FFirmwareUpdate Form = new FFirmwareUpdate(FirmwareList, CompatibleFirmwarePaths, PreselectedFirmwarePath, FirmwareFileFilter);
				Form.FormatUpdateDescription += delegate (string AFileName)
				{
					TS19 S19 = new TS19();
					if (S19.LoadFromFile(AFileName).Length == 0)
						return (S19.Application.VersionStr);
					else
						return null;
				};

				Form.ValidateFirmwareFile += delegate (string AFileName)
				{
					TS19 S19 = new TS19();
					return (S19.LoadFromFile(AFileName));
				};

				while (true)
				{
					if (Form.ShowDialog() == DialogResult.OK)
					{
						TS19 S19 = new TS19();
						if ((Form.SelectedFilePath != null) && (Form.SelectedFilePath.Length > 0) && (S19.LoadFromFile(Form.SelectedFilePath).Length == 0))
						{
							if ((Settings_USBLoggerIS1001_IS1001 != null) && (Settings_USBLoggerIS1001_IS1001.ReaderInformation.AppCode != 0) &&
								(Settings_USBLoggerIS1001_IS1001.ReaderInformation.FirmwareVersionAvailable))
							{
								if (S19.Application.AppCode != Settings_USBLoggerIS1001_IS1001.ReaderInformation.AppCode)
								{
									if (MessageBox.Show("Selected firmware is not compatible with the connected reader type." + "\r\n" +
										"Are you sure you want to program this firmware?",
										"Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
										continue;
								}

								// When the major versions differ, only this prompt appears. The
								// older-version prompt is checked only when the majors match.
								if (S19.Application.AppMajVersion != Settings_USBLoggerIS1001_IS1001.ReaderInformation.FirmwareVersionMajor)
								{
									if (MessageBox.Show("Selected firmware is not compatible with the connected reader type." + "\r\n" +
										"Are you sure you want to program this firmware?",
										"Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
										continue;
								}
								else  if (S19.Application.JoinedVersion < Settings_USBLoggerIS1001_IS1001.ReaderInformation.JoinedVersion)
								{
									if (MessageBox.Show("Selected firmware version is older than present version." + "\r\n" +
										"Are you sure you want to program an older version?",
										"Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
										continue;
								}
							}

							// Declining here uses break, not continue, so the whole update ends
							// instead of returning to the picker.
							if (MessageBox.Show("Updating firmware may erase Tags and Status Reports memory." + "\r\n" +
								"Do you want to continue now?",
								"Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
								break;

							FormAppProg AppProg = new FormAppProg();
							AppProg.S19 = S19;
							AppProg.CommPortSettings.ComPort = CurrentCommunicationPortStr;
							AppProg.CommPortSettings.ComSpeed = CurrentCommunicationSpeedStr;
							AppProg.IsConnectedEvent += delegate ()
							{
								return (IsConnected);
							};
							AppProg.DataSendEvent += delegate (byte[] AData, int ALen)
							{
								_doSendArray(AData, ALen);
							};

							ApplicationProgrammingDataReceivedEvent += new ApplicationProgrammingDataReceivedDelegate(AppProg.DataReceivedEvent);
							DialogResult Result = AppProg.ShowDialog(this);
							ApplicationProgrammingDataReceivedEvent -= new ApplicationProgrammingDataReceivedDelegate(AppProg.DataReceivedEvent);

							if (AppProg.F_ReconnectReq)
							{
								DoStop();
								break;
							}
							else if (Result == DialogResult.OK)
							{
								if (IsConnected)
								{
									DateTime PostProgrammingReadyTime = AppProg.ProgrammingEndTime.AddSeconds(2);

									DoWaitWithProcessForm("Firmware Update", "Waiting for IS1001 reader to finish restarting ...", PostProgrammingReadyTime);

									// The reader's settings are replaced and read again, in the
									// same order as for the logger: params event first, then the
									// async read.
									Settings_USBLoggerIS1001_IS1001 = new SettingsManager_IS1001.tSettings();
									DeviceManager_USBLoggerIS1001_IS1001_UpdateParamsEvent?.Invoke(false);

									DeviceManager_USBLoggerIS1001_IS1001Reader_GetSettingsAsync();
								}
								else
								{
									DeviceManager_USBLoggerIS1001_DoUponDisconnection();
								}
								break;
							}
							else
								break;
						}
						else
						{
							MessageBox.Show(DeviceManager_InvalidFirmwareMessage, "Firmware Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
					else
						break;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error updating firmware:" + "\r\n" + ex.Message, "Firmware Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		#endregion USB - IS1001 firmware

		#region USB - check other connections

		/// <summary>
		/// Sends incoming bytes to the programming dialog that is open. It has subscribers only
		/// while that dialog is shown.
		/// </summary>
		private event ApplicationProgrammingDataReceivedDelegate ApplicationProgrammingDataReceivedEvent = null;

		#endregion USB - check other connections

		#region USB - location of connection events

		/// <summary>
		/// Handles Windows device-change notifications: an arrival refreshes the port list when
		/// nothing is connected, and a removal may stop the open serial link.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			// 0x0219 is WM_DEVICECHANGE. Every such message also goes to USBDevice.DeviceChange
			// before the serial handling below.
			if (m.Msg == 0x0219)
			{
				IntPtr data = m.LParam;
				IntPtr ptr = m.WParam;
				USBDevice.DeviceChange(data, ptr);
				// 0x8000 and 0x8004 are DBT_DEVICEARRIVAL and DBT_DEVICEREMOVECOMPLETE. Other
				// event codes are passed on with no action here.
				switch (m.WParam.ToInt32())
				{
					case 0x8000:
						// new device
						this.Invoke(new MethodInvoker(delegate ()
						{
							// An arrival is ignored while a serial or HID link is open, so a
							// working connection is not disturbed.
							if (!F_SerialOpened && !F_HIDConnected)
								DoComRefresh();
						}));
						break;

					case 0x8004:
						// close current COM if removed
						this.Invoke(new MethodInvoker(delegate ()
						{
							if (F_SerialOpened)
							{
								// Set when the removed device is recognised by name, which skips
								// the DoCheckComm probe below.
								bool F_Handled = false;

								try
								{
									// Reads a null-terminated string starting 12 bytes into the
									// LParam structure. A bad read throws, and that is handled as
									// "not recognised".
									string DevName = Marshal.PtrToStringAuto((IntPtr)((long)data + 12));

									// Strings of 10 characters or fewer are not tested against the
									// IDs.
									if ((DevName != null) && (DevName.Length > 10))
									{
										//VID_25E5&PID_0139 - USB Data Logger
										//VID_25E5&PID_0110 - IS1001 Reader

										if ((DevName.Contains("VID_25E5&PID_0139")) || (DevName.Contains("VID_25E5&PID_0110")))
										{
											DoStop();
											F_Handled = true;
										}
									}
								}
								catch
								{
                                }

								// For an unrecognised removal, the open port is tested and the
								// link is stopped only if DoCheckComm fails.
								if (!F_Handled)
								{
									if (!DoCheckComm())
									{
										DoStop();
										return;
									}
								}
							}
							else if (!F_HIDConnected)
								DoComRefresh();
						}));
						break;
				}
			}

			// The base handler always runs, after any handling here.
			base.WndProc(ref m);
		}

		#endregion USB - location of connection events

		#region USB - attach and de-attach device events

		/// <summary>
		/// Gets the list of HID devices, possibly on another thread. It replaces the stored list,
		/// drops any HID connection and refreshes the ports when nothing is open.
		/// </summary>
		private void USBDevice_AvailableDevices(HIDDeviceInfo[] devices)
		{
			// BeginInvoke re-posts the call to the UI thread without waiting, so the code below
			// only runs on the UI thread.
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new HIDAvailableDevices(USBDevice_AvailableDevices), new object[] { devices });
				return;
			}

			// The stored list is replaced, not merged. An empty array leaves usbs empty.
			usbs.Clear();
			usbs.AddRange(devices);

			// Any change in the HID device list stops an open HID link, even if that device is
			// still present.
			if (F_HIDConnected)
			{
				DoStop();
			}

			// Checked after DoStop, so the refresh runs only when neither link is still marked
			// open.
			if (!F_SerialOpened && !F_HIDConnected)
			{
				DoComRefresh();
			}
		}

		#endregion USB - attach and de-attach device events
	}
}
