/*
 * Builds the IS1001MUX settings screens for the main form. Each builder creates parameter controls
 * bound to entries of Settings_IS1001MUX and gives them callbacks that turn a user edit into a
 * carriage-return-terminated command string passed to DoSendString. Each builder also subscribes a
 * handler to DeviceManager_IS1001MUX_UpdateParamsEvent that pushes the current settings values
 * back into its controls, so raising that event refreshes every screen built so far. Every call
 * adds another subscriber, so calling a builder twice leaves two sets of controls being refreshed.
 * The individual-antenna builder differs: it places its controls into existing panels, rebinds
 * them when another antenna is chosen, and returns an empty array.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

// For using Regex class:
using System.Text.RegularExpressions;

using System.IO.Ports;

using static DeviceMan.SettingsManager_Layouts;

namespace DeviceMan
{
	public partial class MainForm: Form
	{
		/// <summary>
		/// Builds the general reader screen: date/time button, identity and mode settings, auto
		/// standby voltages, standby schedule, idling time, firmware update and factory reset. It
		/// returns the controls in the order they were created.
		/// </summary>
		Control[] DeviceManager_IS1001MUX_Reader_InitializeSettings()
		{
			// Running position counter, starting at 0; each constructor takes the current value
			// and post-increments it, so positions follow creation order.
			Int32 i = 0;

			// The button starts with empty text. The DateTimeCorrectEvent handler further down
			// sets its text and colour once the reader's clock has been compared with the computer
			// clock.
			SingleButtonCommand SetDateTimeCommand = new SingleButtonCommand(i++, "", () => { DeviceManager_IS1001MUX_SetDateTimeAsync(tMessageType.MTShort); }
			);

 			// For the plain parameters, the settings entry's Command method builds the command
 			// text from the new value, and the callback only passes that text on to be sent.
 			NumericParameter ReaderIDParam = new NumericParameter(i++, Settings_IS1001MUX.ReaderID, (SettingsManager_BaseParam SettingsParam, Decimal SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
 			);
 			ToggleSwitchParameter ReaderBeeperParam = new ToggleSwitchParameter(i++, Settings_IS1001MUX.ReaderBeeper, (SettingsManager_ToggleSwitchParam SettingsParam, Boolean SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
 			);
 			ComboBoxParameter TagDisplayFormatParam = new ComboBoxParameter(i++, Settings_IS1001MUX.TagDisplayFormat, (SettingsManager_ChoiceParam SettingsParam, Int32 SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
 			);
 			ComboBoxParameter OperationModeParam = new ComboBoxParameter(i++, Settings_IS1001MUX.OperationMode, (SettingsManager_ChoiceParam SettingsParam, Int32 SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
 			);
 			ToggleSwitchParameter ReaderInitiationDelayParam = new ToggleSwitchParameter(i++, Settings_IS1001MUX.ReaderInitiationDelay, (SettingsManager_ToggleSwitchParam SettingsParam, Boolean SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
 			);
			// Two linked values go out in one "RSV" command, so this parameter gets both settings
			// entries and a two-value callback instead of using Command. Nothing is written back
			// to the settings here; the controls change again only on the next update event.
			DoubleNumericParameter AutoStandbyVoltagesParam = new DoubleNumericParameter(i++, "Auto Standby Voltages:", Settings_IS1001MUX.AutoStandbyVoltageLow, Settings_IS1001MUX.AutoStandbyVoltageHigh, (SettingsManager_BaseParam SettingsParam1, Decimal SetValue1, SettingsManager_BaseParam SettingsParam2, Decimal SetValue2) =>
			{
				// Range check comes first: low must be 16–24 and high 17–25, otherwise only an
				// error box is shown and nothing is sent.
				if ((SetValue1 >= 16) && (SetValue1 <= 24) && (SetValue2 >= 17) && (SetValue2 <= 25))
				{
					// Then low must be strictly below high, and high at most 5 above low. Example:
					// 18 and 22 sends "RSV18,22\r"; 18 and 24 fails because 18+5=23 is below 24
					// (activation message); 20 and 20 fails the first test (deactivation message).
					if (SetValue1 < SetValue2)
						if (SetValue1 + 5 >= SetValue2)
							DoSendString("RSV" + SetValue1.ToString() + "," + SetValue2.ToString() + "\r");
						else
							System.Windows.Forms.MessageBox.Show("Auto Standby Activation Setting Is Too Low", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					else
						System.Windows.Forms.MessageBox.Show("Auto Standby Deactivation Setting Is Too Low", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else
					System.Windows.Forms.MessageBox.Show("Incorrect Parameter, Use 16 - 24, 17 - 25", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			)
			{
			// Wider input area, since this control holds two numeric fields.
			ParamWidth = 80
			};

			// Start time is edited as an hour-only time ("HH:00:00"). The settings entry stores it
			// as a number of hours.
			DateTimeParameter StandbyStartTimeParam =
				new DateTimeParameter(i++, "HH:00:00", Settings_IS1001MUX.StandbyStartTime, (SettingsManager_BaseParam SettingsParam, DateTime SetValue) =>
					{
						// Converts the picked value to hours by subtracting
						// DateTimePicker.MinimumDateTime, the base that the update handler adds
						// back. It stores the result in the settings first, because the command
						// below reads both values from the settings.
						Settings_IS1001MUX.StandbyStartTime.ParamValue = (Decimal)(SetValue - DateTimePicker.MinimumDateTime).TotalHours;
						// One "RPS" command carries both start and duration as two-digit whole
						// hours, so changing either one resends the other's stored value. Example:
						// start 7, duration 3 gives "RPS07,03\r". The int cast drops any fraction
						// of an hour.
						DoSendString("RPS" + ((int)Settings_IS1001MUX.StandbyStartTime.ParamValue).ToString("D2") + "," + ((int)Settings_IS1001MUX.StandbyDuration.ParamValue).ToString("D2") + "\r");
					}
				)
				{
					ParamWidth = 100
				}
			;
			// Same scheme as the start time, for the standby duration.
			DateTimeParameter StandbyDurationParam =
				new DateTimeParameter(i++, "HH:00:00", Settings_IS1001MUX.StandbyDuration, (SettingsManager_BaseParam SettingsParam, DateTime SetValue) =>
					{
						// Stores the duration in hours before the shared command is built, so that
						// the command sends the new duration and not the old one.
						Settings_IS1001MUX.StandbyDuration.ParamValue = (Decimal)(SetValue - DateTimePicker.MinimumDateTime).TotalHours;
						DoSendString("RPS" + ((int)Settings_IS1001MUX.StandbyStartTime.ParamValue).ToString("D2") + "," + ((int)Settings_IS1001MUX.StandbyDuration.ParamValue).ToString("D2") + "\r");
					}
				)
				{
					ParamWidth = 100
			};
			NumericParameter IdlingTimeParam = new NumericParameter(i++, Settings_IS1001MUX.IdlingTime, (SettingsManager_BaseParam SettingsParam, Decimal SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
			);


			// Firmware update starts through a separate method with a null argument; the button
			// text passed to the lambda is ignored.
			SingleButtonParameter UpdateParam = new SingleButtonParameter(i++, "Firmware Update:", "Update",
				AButtonText => { DeviceManager_IS1001MUX_StartReaderUpdate(null); }
			);
			SingleButtonParameter ResetParam = new SingleButtonParameter(i++, "Reset To Factory Default Parameters:", "Reset",
				AButtonText => { DeviceManager_IS1001MUX_ResetFactoryDefaults(); }
			);

			// Refresh handler for this screen. F_ShowWarnings is passed through unchanged to every
			// control's update call.
			DeviceManager_IS1001MUX_UpdateParamsEvent += F_ShowWarnings =>
			{
 				ReaderIDParam.UpdateValue(Settings_IS1001MUX.ReaderID, F_ShowWarnings);
 				ReaderBeeperParam.UpdateValue(Settings_IS1001MUX.ReaderBeeper, F_ShowWarnings);
 				TagDisplayFormatParam.UpdateValue(Settings_IS1001MUX.TagDisplayFormat, F_ShowWarnings);
 				OperationModeParam.UpdateValue(Settings_IS1001MUX.OperationMode, F_ShowWarnings);
 				ReaderInitiationDelayParam.UpdateValue(Settings_IS1001MUX.ReaderInitiationDelay, F_ShowWarnings);
				// The voltage pair is refreshed together through UpdateValues, matching its
				// two-entry constructor.
				AutoStandbyVoltagesParam.UpdateValues(Settings_IS1001MUX.AutoStandbyVoltageLow, Settings_IS1001MUX.AutoStandbyVoltageHigh, F_ShowWarnings);
 				// The converter lambda reverses the conversion done in the callbacks, turning
 				// stored hours into a DateTime. Example: 7 becomes MinimumDateTime plus 7 hours.
 				StandbyStartTimeParam.UpdateValue(Settings_IS1001MUX.StandbyStartTime, F_ShowWarnings, x => { return DateTimePicker.MinimumDateTime.AddHours((Double)x); });
 				StandbyDurationParam.UpdateValue(Settings_IS1001MUX.StandbyDuration, F_ShowWarnings, x => { return DateTimePicker.MinimumDateTime.AddHours((Double)x); });
 				IdlingTimeParam.UpdateValue(Settings_IS1001MUX.IdlingTime, F_ShowWarnings);

			};
			// Colours the date/time button: the normal colour with the "Set…" text when the clocks
			// match, red with a mismatch warning when they don't.
			DeviceManager_IS1001MUX_DateTimeCorrectEvent += IsCorrect =>
			{
				if (IsCorrect)
					SetDateTimeCommand.SetButtonText("Set IS1001MUX Reader Date/Time from Computer Clock", VelnoriaColorTable.Pantone315C(255));
				else
					SetDateTimeCommand.SetButtonText("IS1001MUX Reader Date/Time Does Not Match Computer Clock", Color.Red);
			};
			// Listed in the same order as the position counter, SetDateTimeCommand at 0 through
			// ResetParam at 11.
			return new Control[] {
 				SetDateTimeCommand,
 				ReaderIDParam,
 				ReaderBeeperParam,
 				TagDisplayFormatParam,
 				OperationModeParam,
 				ReaderInitiationDelayParam,
				AutoStandbyVoltagesParam,
 				StandbyStartTimeParam,
 				StandbyDurationParam,
 				IdlingTimeParam,
				UpdateParam,
				ResetParam
			}
			;
		}

		/// <summary>
		/// Builds the detection and tuning screen: the all-antenna tune button, sequence, exciter
		/// and uniqueness settings, per-tag-type detection switches, FDX-B scan times and VTT
		/// settings.
		/// </summary>
		Control[] DeviceManager_IS1001MUX_DetectionTuning_InitializeSettings()
		{
			Int32 i = 0;

			// Sends the fixed all-antenna full tune command; no settings entry is involved.
			SingleButtonCommand AllAntennasFullTuneParam = new SingleButtonCommand(i++, "Perform All Antennas Full Tune",
				() => { DoSendString("AFTA\r"); }
			);
 			// After sending the new sequence, it blocks the calling thread for 100 ms and then
 			// asks for all settings again, so the other controls get the values the reader reports
 			// afterwards.
 			TextParameter SequenceParam = new TextParameter(i++, "", Settings_IS1001MUX.Sequence, (SettingsManager_BaseParam SettingsParam, String SetValue) => { DoSendString(SettingsParam.Command(SetValue)); Thread.Sleep(100); DeviceManager_IS1001MUX_GetSettingsAsync(); }
 			)
 			{
 				// Wider field for the sequence text.
 				ParamWidth = 205
 			};
 			NumericParameter ExciterLevelParam = new NumericParameter(i++, Settings_IS1001MUX.ExciterLevel, (SettingsManager_BaseParam SettingsParam, Decimal SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
 			);
 			ComboBoxParameter UniqueModeParam = new ComboBoxParameter(i++, Settings_IS1001MUX.UniqueMode, (SettingsManager_ChoiceParam SettingsParam, Int32 SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
 			);
 			NumericParameter UniqueDelayParam = new NumericParameter(i++, Settings_IS1001MUX.UniqueDelay, (SettingsManager_BaseParam SettingsParam, Decimal SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
 			);
 			ComboBoxParameter DetectionCounterParam = new ComboBoxParameter(i++, Settings_IS1001MUX.DetectionCounter, (SettingsManager_ChoiceParam SettingsParam, Int32 SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
 			);
 			ToggleSwitchParameter HDXDetectionParam = new ToggleSwitchParameter(i++, Settings_IS1001MUX.HDXDetection, (SettingsManager_ToggleSwitchParam SettingsParam, Boolean SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
 			);
 			ToggleSwitchParameter FastagDetectionParam = new ToggleSwitchParameter(i++, Settings_IS1001MUX.FastagDetection, (SettingsManager_ToggleSwitchParam SettingsParam, Boolean SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
 			);
 			ToggleSwitchParameter BioThermDetectionParam = new ToggleSwitchParameter(i++, Settings_IS1001MUX.BioThermDetection, (SettingsManager_ToggleSwitchParam SettingsParam, Boolean SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
 			);
 			ToggleSwitchParameter TagSignalDetectionParam = new ToggleSwitchParameter(i++, Settings_IS1001MUX.TagSignalDetection, (SettingsManager_ToggleSwitchParam SettingsParam, Boolean SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
 			);
 			NumericParameter FDXBScanTimeParam = new NumericParameter(i++, Settings_IS1001MUX.FDXBScanTime, (SettingsManager_BaseParam SettingsParam, Decimal SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
 			);
 			NumericParameter FDXBMinScanTimeParam = new NumericParameter(i++, Settings_IS1001MUX.FDXBMinScanTime, (SettingsManager_BaseParam SettingsParam, Decimal SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
 			);
 			NumericParameter VTTDelayParam = new NumericParameter(i++, Settings_IS1001MUX.VTTDelay, (SettingsManager_BaseParam SettingsParam, Decimal SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
 			);
 			ComboBoxParameter VTTParam = new ComboBoxParameter(i++, Settings_IS1001MUX.VTT, (SettingsManager_ChoiceParam SettingsParam, Int32 SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
 			);

			// Refresh handler for the detection screen; it covers every bound control, but not the
			// command button.
			DeviceManager_IS1001MUX_UpdateParamsEvent += F_ShowWarnings =>
			{
 				SequenceParam.UpdateValue(Settings_IS1001MUX.Sequence, F_ShowWarnings);
 				ExciterLevelParam.UpdateValue(Settings_IS1001MUX.ExciterLevel, F_ShowWarnings);
 				UniqueModeParam.UpdateValue(Settings_IS1001MUX.UniqueMode, F_ShowWarnings);
 				UniqueDelayParam.UpdateValue(Settings_IS1001MUX.UniqueDelay, F_ShowWarnings);
 				DetectionCounterParam.UpdateValue(Settings_IS1001MUX.DetectionCounter, F_ShowWarnings);
 				HDXDetectionParam.UpdateValue(Settings_IS1001MUX.HDXDetection, F_ShowWarnings);
 				FastagDetectionParam.UpdateValue(Settings_IS1001MUX.FastagDetection, F_ShowWarnings);
 				BioThermDetectionParam.UpdateValue(Settings_IS1001MUX.BioThermDetection, F_ShowWarnings);
 				TagSignalDetectionParam.UpdateValue(Settings_IS1001MUX.TagSignalDetection, F_ShowWarnings);
 				FDXBScanTimeParam.UpdateValue(Settings_IS1001MUX.FDXBScanTime, F_ShowWarnings);
 				FDXBMinScanTimeParam.UpdateValue(Settings_IS1001MUX.FDXBMinScanTime, F_ShowWarnings);
 				VTTDelayParam.UpdateValue(Settings_IS1001MUX.VTTDelay, F_ShowWarnings);
 				VTTParam.UpdateValue(Settings_IS1001MUX.VTT, F_ShowWarnings);
			};
			// Same order as creation, tune button at 0 through VTT at 13.
			return new Control[] {
				AllAntennasFullTuneParam,
				SequenceParam,
				ExciterLevelParam,
				UniqueModeParam,
				UniqueDelayParam,
				DetectionCounterParam,
				HDXDetectionParam,
				FastagDetectionParam,
				BioThermDetectionParam,
				TagSignalDetectionParam,
				FDXBScanTimeParam,
				FDXBMinScanTimeParam,
				VTTDelayParam,
				VTTParam
			};
		}

		/// <summary>
		/// Builds the per-antenna screen. Each control starts bound to the antenna at
		/// Settings_IS1001MUX_CurrentAntennaIndex. Most commands are built here as "S", the 1-based
		/// antenna number, a letter and a zero-padded value; for example, index 2 with exciter
		/// level 5 sends "S3L05\r".
		/// </summary>
		private Control[] DeviceManager_IS1001MUX_IndividualAntenna_InitializeSettings()
		{
			Int32 i = 0;

			// Status display only, with no callback; it is refreshed through the update event and
			// rebound by the navigator.
			StatusParameter AntennaInSequenceParam = new StatusParameter(i++, Settings_IS1001MUX.AntennaSettings[Settings_IS1001MUX_CurrentAntennaIndex].AntennaInSequence);

			// Tune command for the current antenna, read when the button is clicked. Index 0 sends
			// "AFT1\r".
			SingleButtonCommand PerformAntennaFullTuneParam = new SingleButtonCommand(i++, "Perforn Antenna Full Tune",
				() => { DoSendString("AFT" + (Settings_IS1001MUX_CurrentAntennaIndex + 1).ToString() + "\r"); }
			);
			// The command is built here rather than through Command, so that it uses the antenna
			// index current at send time. Two digits are used here; phase, deviation, delay and
			// VTT level below use three, for example 45 becomes "045".
			NumericParameter ExciterLevelParam = new NumericParameter(i++, Settings_IS1001MUX.AntennaSettings[Settings_IS1001MUX_CurrentAntennaIndex].AntennaExciterLevel, (SettingsManager_BaseParam SettingsParam, Decimal SetValue) => { DoSendString("S" + (Settings_IS1001MUX_CurrentAntennaIndex + 1).ToString() + "L" + ((int)SetValue).ToString("D2") + "\r"); }
			);
			ToggleSwitchParameter DynamicTuningParam = new ToggleSwitchParameter(i++, Settings_IS1001MUX.AntennaSettings[Settings_IS1001MUX_CurrentAntennaIndex].AntennaDynamicTuning, (SettingsManager_ToggleSwitchParam SettingsParam, Boolean SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
			);
			NumericParameter TuningCapacitorsParam = new NumericParameter(i++, Settings_IS1001MUX.AntennaSettings[Settings_IS1001MUX_CurrentAntennaIndex].AntennaTuningCapacitors, (SettingsManager_BaseParam SettingsParam, Decimal SetValue) => { DoSendString("S" + (Settings_IS1001MUX_CurrentAntennaIndex + 1).ToString() + "B" + ((int)SetValue).ToString("D2") + "\r"); }
			);
			NumericParameter TargetPhaseParam = new NumericParameter(i++, Settings_IS1001MUX.AntennaSettings[Settings_IS1001MUX_CurrentAntennaIndex].AntennaTargetPhase, (SettingsManager_BaseParam SettingsParam, Decimal SetValue) => { DoSendString("S" + (Settings_IS1001MUX_CurrentAntennaIndex + 1).ToString() + "P" + ((int)SetValue).ToString("D3") + "\r"); }
			);
			NumericParameter DeviationParam = new NumericParameter(i++, Settings_IS1001MUX.AntennaSettings[Settings_IS1001MUX_CurrentAntennaIndex].AntennaDeviation, (SettingsManager_BaseParam SettingsParam, Decimal SetValue) => { DoSendString("S" + (Settings_IS1001MUX_CurrentAntennaIndex + 1).ToString() + "D" + ((int)SetValue).ToString("D3") + "\r"); }
			);
			// Mode value goes out unpadded, for example "S1M2\r".
			ComboBoxParameter UniqueModeParam = new ComboBoxParameter(i++, Settings_IS1001MUX.AntennaSettings[Settings_IS1001MUX_CurrentAntennaIndex].AntennaUniqueMode, (SettingsManager_ChoiceParam SettingsParam, Int32 SetValue) => { DoSendString("S" + (Settings_IS1001MUX_CurrentAntennaIndex + 1).ToString() + "M" + SetValue.ToString() + "\r"); }
			);
			NumericParameter UniqueDelayParam = new NumericParameter(i++, Settings_IS1001MUX.AntennaSettings[Settings_IS1001MUX_CurrentAntennaIndex].AntennaUniqueDelay, (SettingsManager_BaseParam SettingsParam, Decimal SetValue) => { DoSendString("S" + (Settings_IS1001MUX_CurrentAntennaIndex + 1).ToString() + "U" + ((int)SetValue).ToString("D3") + "\r"); }
			);
			NumericParameter VTTLevelParam = new NumericParameter(i++, Settings_IS1001MUX.AntennaSettings[Settings_IS1001MUX_CurrentAntennaIndex].AntennaVTTLevel, (SettingsManager_BaseParam SettingsParam, Decimal SetValue) => { DoSendString("S" + (Settings_IS1001MUX_CurrentAntennaIndex + 1).ToString() + "T" + ((int)SetValue).ToString("D3") + "\r"); }
			);

			// Six-entry antenna selector, kept in the form's components container. The callback
			// gets the chosen position x (0–5) and rebinds all controls to that antenna's
			// settings.
			NavigatorPanel AntennaNavigator =  new NavigatorPanel(i++, this.components, new string[] {"Antenna 1", "Antenna 2", "Antenna 3", "Antenna 4", "Antenna 5", "Antenna 6"}, x => 
				{
					// Updated first, because the send callbacks and the refresh handler read this
					// index instead of capturing an antenna.
					Settings_IS1001MUX_CurrentAntennaIndex = x;
					// Rebinds by position. Control j in the params panel gets element j of the
					// selected antenna's Settings list, so the AddRange order below must match
					// that list's order.
					for (int j = 0; j < panelDeviceControlIS1001MUXAntennasParamsChild.Controls.Count; j++)
						((BaseParam)panelDeviceControlIS1001MUXAntennasParamsChild.Controls[j]).Settings = Settings_IS1001MUX.AntennaSettings[x].Settings[j];
					// The status display sits in a separate panel, so it is rebound on its own, to
					// element 0 of the selected antenna's list.
					AntennaInSequenceParam.Settings = Settings_IS1001MUX.AntennaSettings[x].Settings[0];
				}
			);

			// Refresh handler reading the currently selected antenna. Numeric entries are cast to
			// SettingsManager_IntParam for the update call, and the status display takes no
			// warning flag.
			DeviceManager_IS1001MUX_UpdateParamsEvent += F_ShowWarnings =>
			{
				ExciterLevelParam.UpdateValue((SettingsManager_IntParam)Settings_IS1001MUX.AntennaSettings[Settings_IS1001MUX_CurrentAntennaIndex].AntennaExciterLevel, F_ShowWarnings);
				AntennaInSequenceParam.UpdateValue(Settings_IS1001MUX.AntennaSettings[Settings_IS1001MUX_CurrentAntennaIndex].AntennaInSequence);
				DynamicTuningParam.UpdateValue(Settings_IS1001MUX.AntennaSettings[Settings_IS1001MUX_CurrentAntennaIndex].AntennaDynamicTuning, F_ShowWarnings);
				TuningCapacitorsParam.UpdateValue((SettingsManager_IntParam)Settings_IS1001MUX.AntennaSettings[Settings_IS1001MUX_CurrentAntennaIndex].AntennaTuningCapacitors, F_ShowWarnings);
				TargetPhaseParam.UpdateValue((SettingsManager_IntParam)Settings_IS1001MUX.AntennaSettings[Settings_IS1001MUX_CurrentAntennaIndex].AntennaTargetPhase, F_ShowWarnings);
				DeviationParam.UpdateValue((SettingsManager_IntParam)Settings_IS1001MUX.AntennaSettings[Settings_IS1001MUX_CurrentAntennaIndex].AntennaDeviation, F_ShowWarnings);
				UniqueModeParam.UpdateValue(Settings_IS1001MUX.AntennaSettings[Settings_IS1001MUX_CurrentAntennaIndex].AntennaUniqueMode, F_ShowWarnings);
				UniqueDelayParam.UpdateValue((SettingsManager_IntParam)Settings_IS1001MUX.AntennaSettings[Settings_IS1001MUX_CurrentAntennaIndex].AntennaUniqueDelay, F_ShowWarnings);
				VTTLevelParam.UpdateValue((SettingsManager_IntParam)Settings_IS1001MUX.AntennaSettings[Settings_IS1001MUX_CurrentAntennaIndex].AntennaVTTLevel, F_ShowWarnings);
			};

			// Places the controls straight into the form's antenna panels instead of returning
			// them. Each parent panel's height is set to fit its content.
			panelDeviceControlIS1001MUXAntennasNavigatorChild.Controls.Add(AntennaNavigator);
			panelDeviceControlIS1001MUXAntennasNavigatorParent.Height = 32;
			panelDeviceControlIS1001MUXAntennasInSequenceChild.Controls.AddRange(new Control[] {AntennaInSequenceParam});
			panelDeviceControlIS1001MUXAntennasInSequenceParent.Height = AntennaInSequenceParam.Height;
 			// Order here fixes the position j used by the navigator callback. It is the reverse of
 			// creation order.
 			panelDeviceControlIS1001MUXAntennasParamsChild.Controls.AddRange(new Control[] {VTTLevelParam, UniqueDelayParam, UniqueModeParam, DeviationParam, TargetPhaseParam, TuningCapacitorsParam, DynamicTuningParam, ExciterLevelParam, PerformAntennaFullTuneParam});
			// 32 pixels per control; with the nine controls added above this gives 288.
			panelDeviceControlIS1001MUXAntennasParamsParent.Height = 32 * panelDeviceControlIS1001MUXAntennasParamsChild.Controls.Count;

			// Empty, because all controls were already added to panels above.
			return new Control[0];
		}

		/// <summary>
		/// Builds the communication screen: three switches for what is sent to the local port, and
		/// the transfer rate choice.
		/// </summary>
		Control[] DeviceManager_IS1001MUX_Communication_InitializeSettings()
		{
			Int32 i = 0;

			ToggleSwitchParameter TagsToLocalPortParam = new ToggleSwitchParameter(i++, Settings_IS1001MUX.TagsToLocalPort, (SettingsManager_ToggleSwitchParam SettingsParam, Boolean SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
			);
			ToggleSwitchParameter AlarmsToLocalPortParam = new ToggleSwitchParameter(i++, Settings_IS1001MUX.AlarmsToLocalPort, (SettingsManager_ToggleSwitchParam SettingsParam, Boolean SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
			);
			ToggleSwitchParameter MessagesToLocalPortParam = new ToggleSwitchParameter(i++, Settings_IS1001MUX.MessagesToLocalPort, (SettingsManager_ToggleSwitchParam SettingsParam, Boolean SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
			);
			ComboBoxParameter TransferRateParam = new ComboBoxParameter(i++, Settings_IS1001MUX.TransferRate, (SettingsManager_ChoiceParam SettingsParam, Int32 SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
			);

			// Refresh handler for the four communication controls.
			DeviceManager_IS1001MUX_UpdateParamsEvent += F_ShowWarnings =>
			{
				TagsToLocalPortParam.UpdateValue(Settings_IS1001MUX.TagsToLocalPort, F_ShowWarnings);
				AlarmsToLocalPortParam.UpdateValue(Settings_IS1001MUX.AlarmsToLocalPort, F_ShowWarnings);
				MessagesToLocalPortParam.UpdateValue(Settings_IS1001MUX.MessagesToLocalPort, F_ShowWarnings);
				TransferRateParam.UpdateValue(Settings_IS1001MUX.TransferRate, F_ShowWarnings);
			};
			return new Control[] {
				TagsToLocalPortParam,
				AlarmsToLocalPortParam,
				MessagesToLocalPortParam,
				TransferRateParam
			};
		}

		/// <summary>
		/// Builds the memory screen: three download buttons that send fixed commands, an erase
		/// button handled by a separate method, and three switches for what is stored to memory.
		/// </summary>
		Control[] DeviceManager_IS1001MUX_Memory_InitializeSettings()
		{
			Int32 i = 0;

			// The button-text argument Str is unused; each download button sends its own constant
			// command.
			SingleButtonParameter DownloadEntireMemoryParam = new SingleButtonParameter(i++, "Download Entire Memory", "Start",
				Str => { DoSendString("MED\r"); }
			);
			SingleButtonParameter DownloadTagsMemoryParam = new SingleButtonParameter(i++, "Download Tags Memory", "Start",
				Str => { DoSendString("MTD\r"); }
			);
			SingleButtonParameter DownloadStatusReportsMemoryParam = new SingleButtonParameter(i++, "Download Status Reports Memory", "Start",
				Str => { DoSendString("MSD\r"); }
			);
			// Erase goes through a method instead of a direct command string.
			SingleButtonParameter EraseEntireMemoryParam = new SingleButtonParameter(i++, "Erase Entire Memory", "Start",
				Str => { DeviceManager_IS1001MUX_EraseEntireMemory(); }
			);

			ToggleSwitchParameter StoreTagsToMemoryParam = new ToggleSwitchParameter(i++, Settings_IS1001MUX.StoreTagsToMemory, (SettingsManager_ToggleSwitchParam SettingsParam, Boolean SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
			);
			ToggleSwitchParameter StoreVTTToMemoryParam = new ToggleSwitchParameter(i++, Settings_IS1001MUX.StoreVTTToMemory, (SettingsManager_ToggleSwitchParam SettingsParam, Boolean SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
			);
			ToggleSwitchParameter StoreStatRepsToMemoryParam = new ToggleSwitchParameter(i++, Settings_IS1001MUX.StoreStatRepMemory, (SettingsManager_ToggleSwitchParam SettingsParam, Boolean SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
			);

			// Only the three switches are refreshed; the buttons have no settings entry.
			DeviceManager_IS1001MUX_UpdateParamsEvent += F_ShowWarnings =>
			{
				StoreTagsToMemoryParam.UpdateValue(Settings_IS1001MUX.StoreTagsToMemory, F_ShowWarnings);
				StoreVTTToMemoryParam.UpdateValue(Settings_IS1001MUX.StoreVTTToMemory, F_ShowWarnings);
				StoreStatRepsToMemoryParam.UpdateValue(Settings_IS1001MUX.StoreStatRepMemory, F_ShowWarnings);
			};

			return new Control[] {
				DownloadEntireMemoryParam,
				DownloadTagsMemoryParam,
				DownloadStatusReportsMemoryParam,
				EraseEntireMemoryParam,
				StoreTagsToMemoryParam,
				StoreVTTToMemoryParam,
				StoreStatRepsToMemoryParam
			};
		}

		/// <summary>
		/// Builds the reports screen: five buttons that request a report with a fixed command, plus
		/// two report delay values.
		/// </summary>
		Control[] DeviceManager_IS1001MUX_Reports_InitializeSettings()
		{
			Int32 i = 0;

			SingleButtonParameter ReportFullStatusParam = new SingleButtonParameter(i++, "Report Full Status", "Send",
				Str => { DoSendString("RFS\r"); }
			);
			SingleButtonParameter ReportFirmwareVersionsParam = new SingleButtonParameter(i++, "Report Firmware Versions", "Send",
				Str => { DoSendString("RFV\r"); }
			);
			SingleButtonParameter ReportDateAndTimeParam = new SingleButtonParameter(i++, "Report Reader Date And Time", "Send",
				Str => { DoSendString("RDT\r"); }
			);
			SingleButtonParameter ReportNoiseStatusParam = new SingleButtonParameter(i++, "Report Noise Status", "Send",
				Str => { DoSendString("RNS\r"); }
			);
			SingleButtonParameter ReportDiagnosticDataParam = new SingleButtonParameter(i++, "Report Diagnostic Data", "Send",
				Str => { DoSendString("RDD\r"); }
			);

			NumericParameter NoiseReportsDelayParam = new NumericParameter(i++, Settings_IS1001MUX.NoiseReportsDelay, (SettingsManager_BaseParam SettingsParam, Decimal SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
			);
			NumericParameter StatusReportsDelayParam = new NumericParameter(i++, Settings_IS1001MUX.StatusReportsDelay, (SettingsManager_BaseParam SettingsParam, Decimal SetValue) => { DoSendString(SettingsParam.Command(SetValue)); }
			);

			// Refresh handler for the two delay values.
			DeviceManager_IS1001MUX_UpdateParamsEvent += F_ShowWarnings =>
			{
				NoiseReportsDelayParam.UpdateValue(Settings_IS1001MUX.NoiseReportsDelay, F_ShowWarnings);
				StatusReportsDelayParam.UpdateValue(Settings_IS1001MUX.StatusReportsDelay, F_ShowWarnings);
			};
			// Unlike the other screens, this order differs from creation order: firmware versions
			// (position 1) and date/time (2) come before full status (0).
			return new Control[] {
				ReportFirmwareVersionsParam,
				ReportDateAndTimeParam,
				ReportFullStatusParam,
				ReportNoiseStatusParam,
				ReportDiagnosticDataParam,
				NoiseReportsDelayParam,
				StatusReportsDelayParam
			};
		}

		/// <summary>
		/// Diagnostics screen with one button that starts live diagnostics through a separate async
		/// method. Its position is the literal 0, since it is the only control.
		/// </summary>
		Control[] DeviceManager_IS1001MUX_Diags_InitializeSettings()
		{
			SingleButtonCommand LiveDiagnosticsParam = new SingleButtonCommand(0, "Live Diagnostics",
				() => { DeviceManager_IS1001MUX_DoLiveDiagsAsync(); }
			);
			return new Control[] {LiveDiagnosticsParam};
		}
	}
}
