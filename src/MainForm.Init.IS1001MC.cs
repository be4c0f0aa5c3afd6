/*
 * Builds the IS1001MC device's settings pages inside MainForm. Each InitializeSettings method
 * creates layout controls bound to entries of Settings_IS1001MC and gives each one a callback that
 * turns a user edit into a command string sent through DoSendString. Each method also subscribes a
 * handler to DeviceManager_IS1001MC_UpdateParamsEvent that copies the stored settings back into
 * its controls, so raising that event refreshes every page built so far. Most methods return their
 * controls as an array for the caller to place. The individual-node method instead places its
 * controls in designer panels itself and switches them between nodes through the shared
 * Settings_IS1001MC_CurrentNodeIndex.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace DeviceMan
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Builds the controller page: general settings, the date/time button and the maintenance
		/// buttons. It also subscribes the handlers that keep those controls in step with
		/// Settings_IS1001MC.
		/// </summary>
		private Control[] DeviceManager_IS1001MC_Controller_InitializeSettings()
		{
			// Running index passed as each control's first argument; the post-increment gives
			// SetDateTimeCommand 0, ControllerIDParam 1 and so on in declaration order, so
			// inserting or moving a line shifts every index after it.
			var i = 0;
			// Created with empty text; the DateTimeCorrectEvent handler below supplies its caption
			// and colour.
			var SetDateTimeCommand = new SettingsManager_Layouts.SingleButtonCommand(i++, "", delegate { DeviceManager_IS1001MC_SetDateTimeAsync(tMessageType.MTShort); });
			// Command turns the entered value into the device command string for this parameter,
			// and DoSendString transmits it; most numeric and toggle parameters in this file
			// follow this pattern.
			var ControllerIDParam = new SettingsManager_Layouts.NumericParameter(i++, Settings_IS1001MC.ControllerID, delegate (SettingsManager_BaseParam SettingsParam, decimal SetValue) { DoSendString(SettingsParam.Command(SetValue)); });
			var ControllerBeeperParam = new SettingsManager_Layouts.ToggleSwitchParameter(i++, Settings_IS1001MC.ControllerBeeper, delegate (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) { DoSendString(SettingsParam.Command(SetValue)); });
			// Combo box callbacks receive the selected choice as an int, which is cast to decimal
			// to use the same Command overload as numeric parameters.
			var TagDisplayFormatParam = new SettingsManager_Layouts.ComboBoxParameter(i++, Settings_IS1001MC.TagDisplayFormat, delegate (SettingsManager_ChoiceParam SettingsParam, int SetValue) { DoSendString(SettingsParam.Command((decimal)SetValue)); });
			var OperationModeParam = new SettingsManager_Layouts.ComboBoxParameter(i++, Settings_IS1001MC.OperationMode, delegate (SettingsManager_ChoiceParam SettingsParam, int SetValue) { DoSendString(SettingsParam.Command((decimal)SetValue)); });
			var DetectionCounterParam = new SettingsManager_Layouts.ComboBoxParameter(i++, Settings_IS1001MC.DetectionCounter, delegate (SettingsManager_ChoiceParam SettingsParam, int SetValue) { DoSendString(SettingsParam.Command((decimal)SetValue)); });
			var HDXDetectionParam = new SettingsManager_Layouts.ToggleSwitchParameter(i++, Settings_IS1001MC.HDXDetection, delegate (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) { DoSendString(SettingsParam.Command(SetValue)); });
			var FastagDetectionParam = new SettingsManager_Layouts.ToggleSwitchParameter(i++, Settings_IS1001MC.FastagDetection, delegate (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) { DoSendString(SettingsParam.Command(SetValue)); });
			var BioThermDetectionParam = new SettingsManager_Layouts.ToggleSwitchParameter(i++, Settings_IS1001MC.BioThermDetection, delegate (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) { DoSendString(SettingsParam.Command(SetValue)); });
			var TagSignalDetectionParam = new SettingsManager_Layouts.ToggleSwitchParameter(i++, Settings_IS1001MC.TagSignalDetection, delegate (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) { DoSendString(SettingsParam.Command(SetValue)); });
			var FDXBScanTimeParam = new SettingsManager_Layouts.NumericParameter(i++, Settings_IS1001MC.FDXBScanTime, delegate (SettingsManager_BaseParam SettingsParam, decimal SetValue) { DoSendString(SettingsParam.Command(SetValue)); });
			var VTTDelayParam = new SettingsManager_Layouts.NumericParameter(i++, Settings_IS1001MC.VTTDelay, delegate (SettingsManager_BaseParam SettingsParam, decimal SetValue) { DoSendString(SettingsParam.Command(SetValue)); });
			// After writing the sequence, the callback blocks the calling thread for 100 ms and
			// then calls DeviceManager_IS1001MC_GetSettingsAsync, so the send and the follow-up
			// request are not issued back to back. The secondary sequence below does the same.
			var PrimarySequenceParam = new SettingsManager_Layouts.TextParameter(i++, "", Settings_IS1001MC.PrimarySequence, delegate (SettingsManager_BaseParam SettingsParam, string SetValue) { DoSendString(SettingsParam.Command(SetValue)); Thread.Sleep(100); DeviceManager_IS1001MC_GetSettingsAsync(); }) { ParamWidth = 210 };
			var SecondarySequenceParam = new SettingsManager_Layouts.TextParameter(i++, "", Settings_IS1001MC.SecondarySequence, delegate (SettingsManager_BaseParam SettingsParam, string SetValue) { DoSendString(SettingsParam.Command(SetValue)); Thread.Sleep(100); DeviceManager_IS1001MC_GetSettingsAsync(); }) { ParamWidth = 210 };
			// Plain buttons send a fixed command with no parameter object; every fixed command in
			// this file ends with a carriage return.
			var ResetNetworkParam = new SettingsManager_Layouts.SingleButtonParameter(i++, "Reset Network:", "Reset", delegate { DoSendString("NRS\r"); });
			// Starts the reader update with a null argument.
			var FirmwareUpdateParam = new SettingsManager_Layouts.SingleButtonParameter(i++, "Firmware Update:", "Update", delegate { DeviceManager_IS1001MC_StartReaderUpdate(null); });
			var ResetToFactoryDefaultsParam = new SettingsManager_Layouts.SingleButtonParameter(i++, "Reset To Factory Default Parameters:", "Reset", delegate { DeviceManager_IS1001MC_ResetFactoryDefaults(); });

			// Refreshes each value-bearing control from Settings_IS1001MC, passing the caller's
			// warning flag through. Buttons hold no value and are left out. The casts to
			// SettingsManager_HexParam and SettingsManager_IntParam select the UpdateValue
			// overload that matches how those values are shown.
			DeviceManager_IS1001MC_UpdateParamsEvent += delegate (bool F_ShowWarnings)
			{
				ControllerIDParam.UpdateValue((SettingsManager_HexParam)Settings_IS1001MC.ControllerID, F_ShowWarnings);
				ControllerBeeperParam.UpdateValue(Settings_IS1001MC.ControllerBeeper, F_ShowWarnings);
				TagDisplayFormatParam.UpdateValue(Settings_IS1001MC.TagDisplayFormat, F_ShowWarnings);
				OperationModeParam.UpdateValue(Settings_IS1001MC.OperationMode, F_ShowWarnings);
				DetectionCounterParam.UpdateValue(Settings_IS1001MC.DetectionCounter, F_ShowWarnings);
				HDXDetectionParam.UpdateValue(Settings_IS1001MC.HDXDetection, F_ShowWarnings);
				FastagDetectionParam.UpdateValue(Settings_IS1001MC.FastagDetection, F_ShowWarnings);
				BioThermDetectionParam.UpdateValue(Settings_IS1001MC.BioThermDetection, F_ShowWarnings);
				TagSignalDetectionParam.UpdateValue(Settings_IS1001MC.TagSignalDetection, F_ShowWarnings);
				FDXBScanTimeParam.UpdateValue((SettingsManager_IntParam)Settings_IS1001MC.FDXBScanTime, F_ShowWarnings);
				VTTDelayParam.UpdateValue((SettingsManager_IntParam)Settings_IS1001MC.VTTDelay, F_ShowWarnings);
				PrimarySequenceParam.UpdateValue(Settings_IS1001MC.PrimarySequence, F_ShowWarnings);
				SecondarySequenceParam.UpdateValue(Settings_IS1001MC.SecondarySequence, F_ShowWarnings);
			};

			// Switches the date/time button between a normal caption in the theme colour and a red
			// warning caption, depending on whether the event reports the controller clock as
			// correct.
			DeviceManager_IS1001MC_DateTimeCorrectEvent += delegate (bool IsCorrect)
			{
				if (IsCorrect) {
					SetDateTimeCommand.SetButtonText("Set Controller Date/Time from Computer Clock", VelnoriaColorTable.Pantone315C(255));
				} else {
					SetDateTimeCommand.SetButtonText("Controller Date/Time Does Not Match Computer Clock", Color.Red);
				}
			};

			// Returned in the same order as the indices assigned above.
			return new Control[]
			{
				SetDateTimeCommand,
				ControllerIDParam,
				ControllerBeeperParam,
				TagDisplayFormatParam,
				OperationModeParam,
				DetectionCounterParam,
				HDXDetectionParam,
				FastagDetectionParam,
				BioThermDetectionParam,
				TagSignalDetectionParam,
				FDXBScanTimeParam,
				VTTDelayParam,
				PrimarySequenceParam,
				SecondarySequenceParam,
				ResetNetworkParam,
				FirmwareUpdateParam,
				ResetToFactoryDefaultsParam,
			};
		}

		/// <summary>
		/// Builds the page of settings that apply to all nodes at once, plus a button that
		/// full-tunes every antenna.
		/// </summary>
		private Control[] DeviceManager_IS1001MC_AllNodes_InitializeSettings()
		{
			var i = 0;
			// Sends NFTA with no node number, unlike the per-node tune command, which appends the
			// node number.
			var PerformAllAntennaFullTuneParam = new SettingsManager_Layouts.SingleButtonCommand(i++, "Perform All Nodes Antenna Full Tune", delegate { DoSendString("NFTA\r"); });
			var UniqueModeParam = new SettingsManager_Layouts.ComboBoxParameter(i++, Settings_IS1001MC.UniqueMode, delegate (SettingsManager_ChoiceParam SettingsParam, int SetValue) { DoSendString(SettingsParam.Command((decimal)SetValue)); });
			var UniqueDelayParam = new SettingsManager_Layouts.NumericParameter(i++, Settings_IS1001MC.UniqueDelay, delegate (SettingsManager_BaseParam SettingsParam, decimal SetValue) { DoSendString(SettingsParam.Command(SetValue)); });
			var VTTParam = new SettingsManager_Layouts.ComboBoxParameter(i++, Settings_IS1001MC.VTT, delegate (SettingsManager_ChoiceParam SettingsParam, int SetValue) { DoSendString(SettingsParam.Command((decimal)SetValue)); });

			// Only the three value-bearing controls are refreshed; the tune button has nothing to
			// update.
			DeviceManager_IS1001MC_UpdateParamsEvent += delegate (bool F_ShowWarnings)
			{
				UniqueModeParam.UpdateValue(Settings_IS1001MC.UniqueMode, F_ShowWarnings);
				UniqueDelayParam.UpdateValue((SettingsManager_IntParam)Settings_IS1001MC.UniqueDelay, F_ShowWarnings);
				VTTParam.UpdateValue(Settings_IS1001MC.VTT, F_ShowWarnings);
			};

			return new Control [] { PerformAllAntennaFullTuneParam, UniqueModeParam, UniqueDelayParam, VTTParam };
		}

		/// <summary>
		/// Builds the per-node page. Every control is first bound to
		/// NodeSettings[Settings_IS1001MC_CurrentNodeIndex], and the navigator later rebinds them
		/// when another node is picked. The controls are added straight into the designer panels,
		/// so the method returns an empty array.
		/// </summary>
		private Control[] DeviceManager_IS1001MC_IndividualNode_InitializeSettings()
		{
			var i = 0;
			// Serial number and connection state are status displays with no callback, so they are
			// refreshed but never sent to the device.
			var SerialNumberParam = new SettingsManager_Layouts.StatusParameter(i++, Settings_IS1001MC.NodeSettings[Settings_IS1001MC_CurrentNodeIndex].NodeSerialNumber);
			var NodeConnectedParam = new SettingsManager_Layouts.StatusParameter(i++, Settings_IS1001MC.NodeSettings[Settings_IS1001MC_CurrentNodeIndex].NodeConnected);
			var PerformAntennaFullTuneParam = new SettingsManager_Layouts.SingleButtonCommand(i++, "Perforn Antenna Full Tune", delegate
			{
				// The node number is the zero-based index plus one, written as two uppercase hex
				// digits: index 0 sends "NFT01\r", index 11 sends "NFT0C\r".
				DoSendString("NFT" + (Settings_IS1001MC_CurrentNodeIndex + 1).ToString("X2") + "\r");
			});
			var ExciterLevelParam = new SettingsManager_Layouts.NumericParameter(i++, Settings_IS1001MC.NodeSettings[Settings_IS1001MC_CurrentNodeIndex].NodeExciterLevel, delegate (SettingsManager_BaseParam SettingsParam, decimal SetValue)
			{
				// Packs the node number into the bits above the low byte and the value into the
				// low byte; << binds tighter than |, so the shift happens first. For index 2 (Node
				// 03) and value 40 this gives (3 << 8) | 40 = 808. Values from 0 to 255 leave the
				// node bits untouched. The later numeric node parameters use the same packing.
				DoSendString(SettingsParam.Command((Settings_IS1001MC_CurrentNodeIndex + 1) << 8 | (int)SetValue));
			});
			var TargetPhaseParam = new SettingsManager_Layouts.NumericParameter(i++, Settings_IS1001MC.NodeSettings[Settings_IS1001MC_CurrentNodeIndex].NodeTargetPhase, delegate (SettingsManager_BaseParam SettingsParam, decimal SetValue)
			{
				DoSendString(SettingsParam.Command((Settings_IS1001MC_CurrentNodeIndex + 1) << 8 | (int)SetValue));
			});
			var DeviationParam = new SettingsManager_Layouts.NumericParameter(i++, Settings_IS1001MC.NodeSettings[Settings_IS1001MC_CurrentNodeIndex].NodeDeviation, delegate (SettingsManager_BaseParam SettingsParam, decimal SetValue)
			{
				DoSendString(SettingsParam.Command((Settings_IS1001MC_CurrentNodeIndex + 1) << 8 | (int)SetValue));
			});
			var UniqueModeParam = new SettingsManager_Layouts.ComboBoxParameter(i++, Settings_IS1001MC.NodeSettings[Settings_IS1001MC_CurrentNodeIndex].NodeUniqueMode, delegate (SettingsManager_ChoiceParam SettingsParam, int SetValue)
			{
				// Uses + rather than |. This gives the same packed number as the other node
				// parameters while the choice index stays within 0 to 255.
				DoSendString(SettingsParam.Command(((Settings_IS1001MC_CurrentNodeIndex + 1) << 8) + SetValue));
			});
			var UniqueDelayParam = new SettingsManager_Layouts.NumericParameter(i++, Settings_IS1001MC.NodeSettings[Settings_IS1001MC_CurrentNodeIndex].NodeUniqueDelay, delegate (SettingsManager_BaseParam SettingsParam, decimal SetValue) { DoSendString(SettingsParam.Command((Settings_IS1001MC_CurrentNodeIndex + 1) << 8 | (int)SetValue)); });
			var VTTLevelParam = new SettingsManager_Layouts.NumericParameter(i++, Settings_IS1001MC.NodeSettings[Settings_IS1001MC_CurrentNodeIndex].NodeVTTLevel, delegate (SettingsManager_BaseParam SettingsParam, decimal SetValue)
			{
				DoSendString(SettingsParam.Command((Settings_IS1001MC_CurrentNodeIndex + 1) << 8 | (int)SetValue));
			});
			// The switch state becomes 1 or 0 in the low byte: turning the beeper on for Node 01
			// packs (1 << 8) | 1 = 257.
			var BeeperParam = new SettingsManager_Layouts.ToggleSwitchParameter(i++, Settings_IS1001MC.NodeSettings[Settings_IS1001MC_CurrentNodeIndex].NodeBeeper, delegate (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) { DoSendString(SettingsParam.Command((Settings_IS1001MC_CurrentNodeIndex + 1) << 8 | (int)(SetValue ? 1 : 0))); });
			// Twelve entries labelled in hex, matching the node numbers used in the commands. The
			// callback stores the chosen index first, so later edits and the update handler
			// address the new node. It then reloads every control from that node's settings with
			// warnings off.
			var NavigatorParam = new SettingsManager_Layouts.NavigatorPanel(i++, components, new string[] { "Node 01", "Node 02", "Node 03", "Node 04", "Node 05", "Node 06", "Node 07", "Node 08", "Node 09", "Node 0A", "Node 0B", "Node 0C", }, delegate (int ANodeIndex)
			{
				Settings_IS1001MC_CurrentNodeIndex = ANodeIndex;
				SerialNumberParam.UpdateValue(Settings_IS1001MC.NodeSettings[ANodeIndex].NodeSerialNumber);
				NodeConnectedParam.UpdateValue(Settings_IS1001MC.NodeSettings[ANodeIndex].NodeConnected);
				ExciterLevelParam.UpdateValue(Settings_IS1001MC.NodeSettings[ANodeIndex].NodeExciterLevel, false);
				TargetPhaseParam.UpdateValue(Settings_IS1001MC.NodeSettings[ANodeIndex].NodeTargetPhase, false);
				DeviationParam.UpdateValue(Settings_IS1001MC.NodeSettings[ANodeIndex].NodeDeviation, false);
				UniqueModeParam.UpdateValue(Settings_IS1001MC.NodeSettings[ANodeIndex].NodeUniqueMode, false);
				UniqueDelayParam.UpdateValue(Settings_IS1001MC.NodeSettings[ANodeIndex].NodeUniqueDelay, false);
				VTTLevelParam.UpdateValue(Settings_IS1001MC.NodeSettings[ANodeIndex].NodeVTTLevel, false);
				BeeperParam.UpdateValue(Settings_IS1001MC.NodeSettings[ANodeIndex].NodeBeeper, false);
			});

			// Refreshes from whichever node the navigator last selected, not from any fixed node.
			DeviceManager_IS1001MC_UpdateParamsEvent += delegate (bool F_ShowWarnings)
			{
				SerialNumberParam.UpdateValue(Settings_IS1001MC.NodeSettings[Settings_IS1001MC_CurrentNodeIndex].NodeSerialNumber);
				NodeConnectedParam.UpdateValue(Settings_IS1001MC.NodeSettings[Settings_IS1001MC_CurrentNodeIndex].NodeConnected);
				ExciterLevelParam.UpdateValue(Settings_IS1001MC.NodeSettings[Settings_IS1001MC_CurrentNodeIndex].NodeExciterLevel, F_ShowWarnings);
				TargetPhaseParam.UpdateValue(Settings_IS1001MC.NodeSettings[Settings_IS1001MC_CurrentNodeIndex].NodeTargetPhase, F_ShowWarnings);
				DeviationParam.UpdateValue(Settings_IS1001MC.NodeSettings[Settings_IS1001MC_CurrentNodeIndex].NodeDeviation, F_ShowWarnings);
				UniqueModeParam.UpdateValue(Settings_IS1001MC.NodeSettings[Settings_IS1001MC_CurrentNodeIndex].NodeUniqueMode, F_ShowWarnings);
				UniqueDelayParam.UpdateValue(Settings_IS1001MC.NodeSettings[Settings_IS1001MC_CurrentNodeIndex].NodeUniqueDelay, F_ShowWarnings);
				VTTLevelParam.UpdateValue(Settings_IS1001MC.NodeSettings[Settings_IS1001MC_CurrentNodeIndex].NodeVTTLevel, F_ShowWarnings);
				BeeperParam.UpdateValue(Settings_IS1001MC.NodeSettings[Settings_IS1001MC_CurrentNodeIndex].NodeBeeper, F_ShowWarnings);
			};

			// The navigator's parent panel gets a fixed height of 32.
			panelDeviceControlIS1001MCNodesNavigatorChild.Controls.Add(NavigatorParam);
			panelDeviceControlIS1001MCNodesNavigatorParent.Height = 32;
			panelDeviceControlIS1001MCNodesConnectedChild.Controls.AddRange(new Control[] { NodeConnectedParam, SerialNumberParam });
			// Sized to the combined height of the two status controls.
			panelDeviceControlIS1001MCNodesConnectedParent.Height = NodeConnectedParam.Height + 1 * SerialNumberParam.Height;
			panelDeviceControlIS1001MCNodesParamsChild.Controls.AddRange(new Control[] { BeeperParam, VTTLevelParam, UniqueDelayParam, UniqueModeParam, DeviationParam, TargetPhaseParam, ExciterLevelParam, PerformAntennaFullTuneParam });
			// Allows 32 pixels per child control: the eight controls added above give a height of
			// 256.
			panelDeviceControlIS1001MCNodesParamsParent.Height = 32 * panelDeviceControlIS1001MCNodesParamsChild.Controls.Count;

			// Empty because every control has already been placed in the panels above; the caller
			// has nothing to add.
			return new Control[] { };
		}

		/// <summary>
		/// Builds the communication page: three switches that choose which kinds of output go to
		/// the local port.
		/// </summary>
		private Control[] DeviceManager_IS1001MC_Communication_InitializeSettings()
		{
			var i = 0;
			var TagsToLocalPortParam = new SettingsManager_Layouts.ToggleSwitchParameter(i++, Settings_IS1001MC.TagsToLocalPort, delegate (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) { DoSendString(SettingsParam.Command(SetValue)); });
			var AlarmsToLocalPortParam = new SettingsManager_Layouts.ToggleSwitchParameter(i++, Settings_IS1001MC.AlarmsToLocalPort, delegate (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) { DoSendString(SettingsParam.Command(SetValue)); });
			var MessagesToLocalPortParam = new SettingsManager_Layouts.ToggleSwitchParameter(i++, Settings_IS1001MC.MessagesToLocalPort, delegate (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) { DoSendString(SettingsParam.Command(SetValue)); });

			// All three switches are refreshed with the caller's warning flag.
			DeviceManager_IS1001MC_UpdateParamsEvent += delegate (bool F_ShowWarnings)
			{
				TagsToLocalPortParam.UpdateValue(Settings_IS1001MC.TagsToLocalPort, F_ShowWarnings);
				AlarmsToLocalPortParam.UpdateValue(Settings_IS1001MC.AlarmsToLocalPort, F_ShowWarnings);
				MessagesToLocalPortParam.UpdateValue(Settings_IS1001MC.MessagesToLocalPort, F_ShowWarnings);
			};

			return new Control[]
			{
				TagsToLocalPortParam,
				AlarmsToLocalPortParam,
				MessagesToLocalPortParam,
			};
		}

		/// <summary>
		/// Builds the memory page. Buttons send fixed download or write commands, and switches and
		/// numbers are bound to the memory-related settings.
		/// </summary>
		private Control[] DeviceManager_IS1001MC_Memory_InitializeSettings()
		{
			var i = 0;
			var DownloadEntireMemoryParam = new SettingsManager_Layouts.SingleButtonParameter(i++, "Download Entire Memory", "Start", delegate { DoSendString("MED\r"); });
			var DownloadTagsMemoryParam = new SettingsManager_Layouts.SingleButtonParameter(i++, "Download Tags Memory", "Start", delegate { DoSendString("MTD\r"); });
			var DownloadAlarmsMemoryParam = new SettingsManager_Layouts.SingleButtonParameter(i++, "Download Alarms Memory", "Start", delegate { DoSendString("MAD\r"); });
			var DownloadMessagesMemoryParam = new SettingsManager_Layouts.SingleButtonParameter(i++, "Download Messages Memory", "Start", delegate { DoSendString("MMD\r"); });
			var DownloadStatusReportsMemoryParam = new SettingsManager_Layouts.SingleButtonParameter(i++, "Download Status Reports Memory", "Start", delegate { DoSendString("MSD\r"); });
			var DownloadNoiseReportssMemoryParam = new SettingsManager_Layouts.SingleButtonParameter(i++, "Download Noise Reports Memory", "Start", delegate { DoSendString("MND\r"); });
			var WriteEntireMemoryToExternalStorageParam = new SettingsManager_Layouts.SingleButtonParameter(i++, "Write Entire Memory To External Storage", "Start", delegate { DoSendString("MEW\r"); });
			// Erasing goes through DeviceManager_IS1001MC_EraseEntireMemory instead of sending a
			// command string directly, as does the backup erase below.
			var EraseEntireMemoryParam = new SettingsManager_Layouts.SingleButtonParameter(i++, "Erase Entire Memory", "Start", delegate { DeviceManager_IS1001MC_EraseEntireMemory(); });
			var DownloadBackupTagsMemoryParam = new SettingsManager_Layouts.SingleButtonParameter(i++, "Download Backup Tag Memory", "Start", delegate { DoSendString("MBD\r"); });
			var EraseBackupTagParam = new SettingsManager_Layouts.SingleButtonParameter(i++, "Erase Backup Tag Memory", "Start", delegate { DeviceManager_IS1001MC_EraseBackupMemory(); });
			var StoreVTTToMemoryParam = new SettingsManager_Layouts.ToggleSwitchParameter(i++, Settings_IS1001MC.StoreVTTToMemory, delegate (SettingsManager_ToggleSwitchParam SettingsParam, bool SetValue) { DoSendString(SettingsParam.Command(SetValue)); });
			var ExternalFileDurationParam = new SettingsManager_Layouts.NumericParameter(i++, Settings_IS1001MC.ExternalFileDuration, delegate (SettingsManager_BaseParam SettingsParam, decimal SetValue) { DoSendString(SettingsParam.Command(SetValue)); });
			var ExternalFileNumberParam = new SettingsManager_Layouts.NumericParameter(i++, Settings_IS1001MC.ExternalFileNumber, delegate (SettingsManager_BaseParam SettingsParam, decimal SetValue) { DoSendString(SettingsParam.Command(SetValue)); });
			
			// Only the switch and the two numeric file settings are refreshed; the buttons hold no
			// state.
			DeviceManager_IS1001MC_UpdateParamsEvent += delegate (bool F_ShowWarnings)
			{
				StoreVTTToMemoryParam.UpdateValue(Settings_IS1001MC.StoreVTTToMemory, F_ShowWarnings);
				// Both file values are cast to SettingsManager_IntParam to pick the integer
				// UpdateValue overload, as the other numeric settings do.
				ExternalFileDurationParam.UpdateValue((SettingsManager_IntParam)Settings_IS1001MC.ExternalFileDuration, F_ShowWarnings);
				ExternalFileNumberParam.UpdateValue((SettingsManager_IntParam)Settings_IS1001MC.ExternalFileNumber, F_ShowWarnings);
			};

			return new Control[]
			{
				DownloadEntireMemoryParam,
				DownloadTagsMemoryParam,
				DownloadAlarmsMemoryParam,
				DownloadMessagesMemoryParam,
				DownloadStatusReportsMemoryParam,
				DownloadNoiseReportssMemoryParam,
				WriteEntireMemoryToExternalStorageParam,
				EraseEntireMemoryParam,
				DownloadBackupTagsMemoryParam,
				EraseBackupTagParam,
				StoreVTTToMemoryParam,
				ExternalFileDurationParam,
				ExternalFileNumberParam,
			};
		}

		/// <summary>
		/// Builds the reports page: buttons that ask the device for a report, and two numeric
		/// report delays.
		/// </summary>
		private Control[] DeviceManager_IS1001MC_Reports_InitializeSettings()
		{
			var i = 0;
			// Each report button sends a fixed three-letter command ending in a carriage return
			// and waits for nothing; any reply is handled elsewhere.
			var ReportFirmwareVersionsParam = new SettingsManager_Layouts.SingleButtonParameter(i++, "Report Firmware Versions", "Send", delegate { DoSendString("RFV\r"); });
			var ReportControllerDateAndTimeParam = new SettingsManager_Layouts.SingleButtonParameter(i++, "Report Controller Date And Time", "Send", delegate { DoSendString("RDT\r"); });
			var ReportNodesAssignmentParam = new SettingsManager_Layouts.SingleButtonParameter(i++, "Report Nodes Assignment", "Send", delegate { DoSendString("RNA\r"); });
			var ReportNodesSwitchingSequenceParam = new SettingsManager_Layouts.SingleButtonParameter(i++, "Report Nodes Switching Sequence", "Send", delegate { DoSendString("RSS\r"); });
			var ReportFullStatusParam = new SettingsManager_Layouts.SingleButtonParameter(i++, "Report Full Status", "Send", delegate { DoSendString("RFS\r"); });
			var ReportNoiseStatusParam = new SettingsManager_Layouts.SingleButtonParameter(i++, "Report Noise Status", "Send", delegate { DoSendString("RNS\r"); });
			var ReportMemoryStatusParam = new SettingsManager_Layouts.SingleButtonParameter(i++, "Report Memory Status", "Send", delegate { DoSendString("RMS\r"); });
			var ReportDiagnosticDataParam = new SettingsManager_Layouts.SingleButtonParameter(i++, "Report Diagnostic Data", "Send", delegate { DoSendString("RDD\r"); });
			var ReportControllerSettingsParam = new SettingsManager_Layouts.SingleButtonParameter(i++, "Report Controller Settings", "Send", delegate { DoSendString("RCS\r"); });
			var ReportDOPDevicesStatusParam = new SettingsManager_Layouts.SingleButtonParameter(i++, "Report DOP Devices Status", "Send", delegate { DoSendString("RDS\r"); });
			var NoiseReportsDelayParam = new SettingsManager_Layouts.NumericParameter(i++, Settings_IS1001MC.NoiseReportsDelay, delegate (SettingsManager_BaseParam SettingsParam, decimal SetValue) { DoSendString(SettingsParam.Command(SetValue)); });
			var StatusReportsDelayParam = new SettingsManager_Layouts.NumericParameter(i++, Settings_IS1001MC.StatusReportsDelay, delegate (SettingsManager_BaseParam SettingsParam, decimal SetValue) { DoSendString(SettingsParam.Command(SetValue)); });

			// The two delay settings are the only controls on this page with stored values to
			// refresh.
			DeviceManager_IS1001MC_UpdateParamsEvent += delegate (bool F_ShowWarnings)
			{
				NoiseReportsDelayParam.UpdateValue((SettingsManager_IntParam)Settings_IS1001MC.NoiseReportsDelay, F_ShowWarnings);
				StatusReportsDelayParam.UpdateValue((SettingsManager_IntParam)Settings_IS1001MC.StatusReportsDelay, F_ShowWarnings);
			};

			return new Control[]
			{
				ReportFirmwareVersionsParam,
				ReportControllerDateAndTimeParam,
				ReportNodesAssignmentParam,
				ReportNodesSwitchingSequenceParam,
				ReportFullStatusParam,
				ReportNoiseStatusParam,
				ReportMemoryStatusParam,
				ReportDiagnosticDataParam,
				ReportControllerSettingsParam,
				ReportDOPDevicesStatusParam,
				NoiseReportsDelayParam,
				StatusReportsDelayParam,
			};
		}

		/// <summary>
		/// Builds the diagnostics page with a single button that starts live diagnostics. It passes
		/// the literal index 0 and subscribes no update handler, since the button holds no setting.
		/// </summary>
		private Control[] DeviceManager_IS1001MC_Diags_InitializeSettings()
		{
			var LiveDiagnosticsParam = new SettingsManager_Layouts.SingleButtonCommand(0, "Live Diagnostics", delegate { DeviceManager_IS1001MC_DoLiveDiagsAsync(); });

			return new Control[]
			{
				LiveDiagnosticsParam,
			};
		}
	}
}
