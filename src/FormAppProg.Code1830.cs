/*
 * Runs a firmware-update sequence as a state machine: each call performs one step chosen by
 * AAutomate and returns true while the process is still running, or false once it has succeeded,
 * failed or been cancelled. States 0–6 program the board directly: enter programming mode,
 * connect, erase, send 128-byte lines with per-line acknowledgement, then exit. If no direct
 * connection answers, states 10–11 probe for a CAN bus or 3-wire controller. They then branch to
 * states 12–22 (CAN bus, addressed by a four-digit serial number) or 32–42 (3-wire, addressed by a
 * bridge board serial number). States 100–105 report failures, and some of them loop back to the
 * serial-number dialog. Timing uses ProgTimeSet/ProgTimePassed, and AIterations is the retry
 * counter shared across the states.
 */
using System.Windows.Forms;

namespace DeviceMan
{
	public partial class FormAppProg : Form
	{
		/// <summary>
		/// Connection automaton step for app programming of IS1000/IS1001 devices; returns FALSE when done or cancelled
		/// </summary>
		private bool Code1830Prog()
		{
			// Holds the message for the current step; the same text goes to the progress box and
			// then to the message box.
			string s;
			FormSerial myForm;
			Form3WireSerial myForm3Wire;

			// AAutomate is the current state and is changed only here, so every transition shows
			// up as an assignment to it. AIterations is reloaded by whichever state starts a
			// retryable phase.
			switch (AAutomate)
			{
				// Resets communication and sets two probe rounds; case 11 counts these rounds down
				// each time it sends the flow back to case 1.
				case 0:
					ResetCommControl();
					richTextBoxProgress.Clear();
					richTextBoxProgress.AppendText("Connecting to reader...");
					AIterations = 2;
					AAutomate++;
					break;

				// Sends the enter-programming command that matches the firmware's AppCode; an
				// AppCode other than the four listed ends the process right here.
				case 1:
					progressBarProgress.Style = ProgressBarStyle.Marquee;
					switch (S19.Application.AppCode)
					{
						case 0x1830:
							SendCmd(ACmd1830_ToProg);
							break;

						case 0x1831:
							SendCmd(ACmd1831_ToProg);
							break;

						case 0x1832:
							SendCmd(ACmd1832_ToProg);
							break;

						case 0x1833:
							SendCmd(ACmd1833_ToProg);
							break;

						// Fills the progress bar before stopping, so the unsupported-firmware case
						// shows as finished rather than stalled.
						default:
							s = "Unsupported firmware. Programming cancelled.";
							richTextBoxProgress.AppendText("\r\n" + s + "\r\n");
							ShowPercent(S19.Application.AppCodeSize, S19.Application.AppCodeSize);
							progressBarProgress.Style = ProgressBarStyle.Blocks;
							MainForm.F_CommToAppProg = false;
							buttonProg.Enabled = true;
							MessageBox.Show(s, "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
							return false;
					}
					// Starts the timer that case 2 measures its 3000 ms wait against.
					ProgTimeSet();
					AAutomate++;
					break;

				// Waits 3000 ms after the programming-mode command before sending the connect
				// command. The inner switch needs no default, because case 1 has already rejected
				// any other AppCode.
				case 2:
					if (ProgTimePassed(3000))
					{
						switch (S19.Application.AppCode)
						{
							case 0x1830:
								SendCmd(ACmd1830_Connect);
								break;

							case 0x1831:
								SendCmd(ACmd1831_Connect);
								break;

							case 0x1832:
								SendCmd(ACmd1832_Connect);
								break;

							case 0x1833:
								SendCmd(ACmd1833_Connect);
								break;
						}
						ProgTimeSet();
						AAutomate++;
					}
					break;

				// Waits for a connect acknowledgement. A timeout here does not fail; it moves to
				// case 10 to look for a CAN bus or 3-wire controller instead of a direct
				// connection.
				case 3:
					if (ConnectionControl.Connection.F_ConnAck)
					{
						richTextBoxProgress.AppendText(" Connected" + "\r\n" + "Erasing memory...");
						// The erase command, and later the exit command, use the 0x1830 variant
						// whatever the AppCode is.
						SendCmd(ACmd1830_Erase);
						AIterations = 5;
						ProgTimeSet();
						AAutomate++;
					}
					else
					{
						if (ProgTimePassed(3000))
						{
							AAutomate = 10;
						}
					}
					break;

				// Waits for the erase acknowledgement or an erase error; when the erase succeeds
				// it sends the first data line at address 0.
				case 4:
					if (ConnectionControl.Connection.F_EraseAck)
					{
						richTextBoxProgress.AppendText(" Erased" + "\r\n" + "Updating application...");
						progressBarProgress.Maximum = (int)S19.Application.AppCodeSize + 1;
						// Clears the acknowledged address and the ack flag before sending, so that
						// case 5 only reacts to a reply to this line. 0xFFFFFFFF can never equal
						// ProgAddress, which starts at 0 and grows in steps of 128.
						ConnectionControl.Connection.WriteDataAddress = 0xFFFFFFFF;
						ConnectionControl.Connection.F_WriteDataAck = false;
						progressBarProgress.Style = ProgressBarStyle.Blocks;

						Send1830DataLine(0);

						ProgAddress = 0;
						AIterations = 5;
						ProgTimeSet();
						AAutomate++;
					}
					else
					{
						if (ConnectionControl.Connection.F_EraseFlashError)
						{
							s = "CPU reported error: Erase Error 0x" + ConnectionControl.Connection.ErrorNum.ToString("X2");
							richTextBoxProgress.AppendText(" Aborted" + "\r\n" + s + "\r\n");
							MainForm.F_CommToAppProg = false;
							buttonProg.Enabled = true;
							MessageBox.Show(s, "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
							return false;
						}
						else
						{
							// With AIterations = 5 the erase command is resent when the counter
							// falls to 4, 3, 2 and 1, one resend after each 3500 ms silence. At 0
							// the process ends in case 101, so the erase is sent five times in
							// total.
							if (ProgTimePassed(3500))
							{
								AIterations--;
								if (AIterations > 0)
								{
									SendCmd(ACmd1830_Erase);
									ProgTimeSet();
								}
								else
								{
									AAutomate = 101;
								}
							}
						}
					}
					break;

				// An acknowledgement only counts if the address it reports equals ProgAddress. An
				// ack for any other address is ignored, and the state then waits for the timeout
				// branch.
				case 5:
					if (ConnectionControl.Connection.F_WriteDataAck)
					{
						if (ConnectionControl.Connection.WriteDataAddress == ProgAddress)
						{
							// Advances one 128-byte line, and the step from 0x0F80 to 0x1000 is
							// redirected to 0x3000, so 0x1000–0x2FFF is never sent. For example,
							// with AppCodeSize 0x3100 the line at 0x3080 is the last one, because
							// the next address, 0x3100, is not below the size.
							ProgAddress += 128;
							if (ProgAddress == 0x1000)
							{
								ProgAddress = 0x3000;
							}
							if (ProgAddress < S19.Application.AppCodeSize)
							{
								ShowPercent(ProgAddress, S19.Application.AppCodeSize, ProgAddress < 0x3000);
								ConnectionControl.Connection.WriteDataAddress = 0xFFFFFFFF;
								ConnectionControl.Connection.F_WriteDataAck = false;
								Send1830DataLine(ProgAddress);
								AIterations = 5;
								ProgTimeSet();
							}
							else
							{
								// All lines are acknowledged, so the exit command is sent with its
								// own five-attempt budget, which case 6 counts down.
								richTextBoxProgress.AppendText(" Complete" + "\r\n" + "Exiting programming mode...");
								SendCmd(ACmd1830_Exit);
								AIterations = 5;
								ProgTimeSet();
								AAutomate++;
							}
						}
					}
					else
					{
						// The error flags are checked in a fixed order: not-erased first, then
						// write-protected, then generic programming error. If more than one is
						// set, only the first is reported.
						if (ConnectionControl.Connection.F_ProgFlashNotErased)
						{
							s = "Error: memory not erased prior programming";
							richTextBoxProgress.AppendText(" Aborted" + "\r\n" + s + "\r\n");
							MainForm.F_CommToAppProg = false;
							buttonProg.Enabled = true;
							MessageBox.Show(s, "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
							return false;
						}
						else
						{
							if (ConnectionControl.Connection.F_ProgFlashProtected)
							{
								s = "Error: memory area at 0x" + ProgAddress.ToString("X8") + " is write-protected";
								richTextBoxProgress.AppendText(" Aborted" + "\r\n" + s + "\r\n");
								MainForm.F_CommToAppProg = false;
								buttonProg.Enabled = true;
								MessageBox.Show(s, "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
								return false;
							}
							else if (ConnectionControl.Connection.F_ProgFlashError)
							{
								s = "CPU reported error: Programming Error 0x" + ConnectionControl.Connection.ErrorNum.ToString("X2");
								richTextBoxProgress.AppendText(" Aborted" + "\r\n" + s + "\r\n");
								MainForm.F_CommToAppProg = false;
								buttonProg.Enabled = true;
								MessageBox.Show(s, "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
								return false;
							}
							else
							{
								// Resends the same line after each 3000 ms silence, up to five
								// sends in all. When that budget runs out, AAutomate is set to 0,
								// which restarts the whole sequence from the programming-mode
								// command.
								if (ProgTimePassed(3000))
								{
									AIterations--;
									if (AIterations > 0)
									{
										Send1830DataLine(ProgAddress);
										ProgTimeSet();
									}
									else
									{
										AAutomate = 0;
									}
								}
							}
						}
					}
					break;

				// Waits for confirmation that programming mode has ended. Five exit commands
				// without an answer lead to case 101.
				case 6:
					if (ConnectionControl.Connection.F_ProgExited)
					{
						s = "Application update complete";
						richTextBoxProgress.AppendText(" Success" + "\r\n" + s + "\r\n");
						ShowPercent(S19.Application.AppCodeSize, S19.Application.AppCodeSize);
						
						MainForm.F_CommToAppProg = false;
						buttonProg.Enabled = true;
						MessageBox.Show(s, "Application Update - Success", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						return false;
					}
					else
					{
						if (ProgTimePassed(3000))
						{
							AIterations--;
							if (AIterations > 0)
							{
								SendCmd(ACmd1830_Exit);
								ProgTimeSet();
							}
							else
							{
								AAutomate = 101;
							}
						}
					}
					break;

				// Clears both CAN support flags before sending the probe, so that case 11 sees
				// only replies to this probe. The 128 flag later picks the block mode in case 18.
				case 10:
					LocalBusPacket.F_CANBusSupport128Ack = false;
					LocalBusPacket.F_CANBusSupportAck = false;
					SendCmd(ACmd1830_ToCANBusProg);
					ProgTimeSet();
					AAutomate++;
					break;

				// A CAN bus controller is checked before a 3-wire controller, so if both flags are
				// set the CAN path is offered.
				case 11:
					if (LocalBusPacket.F_CANBusSupportAck)
					{
						richTextBoxProgress.AppendText(" Connected to CAN Bus Host Controller");
						s = "No direct connection to IS1001 board detected.\r\n" +
							"CAN Bus Host Controller was detected instead.\r\n" +
							"CAN Bus Host Controller supports programming IS1001 boards via CAN bus.\r\n\r\n" +
							"Perform IS1001 board programming via CAN bus?\r\n" +
							"(IS1001 serial number will be required to address the board).";
						progressBarProgress.Style = ProgressBarStyle.Blocks;
						ShowPercent(0, S19.Application.AppCodeSize);
						if (MessageBox.Show(s, "Application Update - No Direct Connection", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
						{
							AAutomate = 102;
						}
						else
						{
							// Presets the serial number to 0, so that case 12 opens its dialog
							// with no number filled in.
							LocalBusPacket.StreamCommand.SerialNum = 0;
							AAutomate = 12;
						}
					}
					else
					{
						if (LocalBusPacket.F_3WireSupportAck)
						{
							richTextBoxProgress.AppendText(" Connected to 3-Wire Controller");
							s = "No direct connection to IS1001 board detected.\r\n" +
								"3-Wire Controller was detected instead.\r\n" +
								"3-Wire Controller supports programming IS1001 boards via 3-Wire line.\r\n\r\n" +
								"Perform IS1001 board programming via 3-Wire line?\r\n" +
								"(3-Wire Bridge Board serial number will be required to address the IS1001 unit).";
							progressBarProgress.Style = ProgressBarStyle.Blocks;
							ShowPercent(0, S19.Application.AppCodeSize);
							if (MessageBox.Show(s, "Application Update - No Direct Connection", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
							{
								AAutomate = 102;
							}
							else
							{
								LocalBusPacket.StreamCommand.BridgeBoardSerialNum = 0;
								// Starts the timer that case 32 waits on for 2000 ms before it
								// shows the bridge serial dialog.
								AAutomate = 32;
								ProgTimeSet();
							}
						}
						else if (ProgTimePassed(3000))
						{
							AIterations--;
							if (AIterations != 0)
							{
								AAutomate = 1;  // try again
							}
							else
							{
								AAutomate = 100;
							}
						}
					}
					break;

				// Asks the user for the board serial number. Only values 1 to 9999 are accepted,
				// matching the four-digit "D4" format used in messages, and any other value is
				// treated the same as pressing Cancel.
				case 12:
					myForm = new FormSerial();
					myForm.SerialText1 = "Serial Number provided below";
					myForm.SerialText2 = "will address the IS1001 board to be reprogrammed.";
					myForm.SerialNumber = LocalBusPacket.StreamCommand.SerialNum;
					if (myForm.ShowDialog() != DialogResult.OK)
					{
						AAutomate = 102;
					}
					else
					{
						if (myForm.SerialNumber < 1 || myForm.SerialNumber > 9999)
						{
							AAutomate = 102;
						}
						else
						{
							LocalBusPacket.StreamCommand.SerialNum = myForm.SerialNumber;
							AAutomate++;
						}
					}
					break;

				// This is the restart point for CAN bus errors and timeouts; it sets three connect
				// attempts.
				case 13:
					richTextBoxProgress.AppendText("\r\n" + "Connecting to S/N " + LocalBusPacket.StreamCommand.SerialNum.ToString("D4") + " via CAN Bus...");
					AIterations = 3;
					AAutomate++;
					break;

				// Sends stream command 1, connect. In this protocol a reply is matched to its
				// command when Message equals the command number: 1 for connect, 2 for erase and 0
				// for exit.
				case 14:
					progressBarProgress.Style = ProgressBarStyle.Marquee;
					LocalBusPacket.StreamCommand.DataLength = 0;
					LocalBusPacket.StreamCommand.SubNumber = 0;
					LocalBusPacket.StreamCommand.Command = 1;
					Send1830CANBusCmd();
					ProgTimeSet();
					AAutomate++;
					break;

				// With AIterations = 3 the state returns to case 14 twice, so the connect command
				// is sent three times before the flow goes to case 103.
				case 15:
					if (LocalBusPacket.F_StreamReceived && LocalBusPacket.StreamMessage.Message == 1)
					{
						richTextBoxProgress.AppendText(" Connected to IS1001 S/N " + LocalBusPacket.StreamCommand.SerialNum.ToString("D4"));
						richTextBoxProgress.AppendText("\r\n" + "Erasing memory...");
						AIterations = 3;
						AAutomate++;
					}
					else
					{
						if (ProgTimePassed(3000))
						{
							AIterations--;
							if (AIterations != 0)
							{
								AAutomate--;    // try again 
							}
							else
							{
								AAutomate = 103;
							}
						}
					}
					break;

				case 16:
					LocalBusPacket.StreamCommand.DataLength = 0;
					LocalBusPacket.StreamCommand.SubNumber = 0;
					LocalBusPacket.StreamCommand.Command = 2;
					Send1830CANBusCmd();
					ProgTimeSet();
					AAutomate++;
					break;

				// Replies other than Message 2 with a recognised payload fall through to the
				// timeout check below. The break in the success branch keeps that timeout check
				// from also running in the same step.
				case 17:
					if (LocalBusPacket.F_StreamReceived)
					{
						if (LocalBusPacket.StreamMessage.Message == 2)
						{
							if (LocalBusPacket.StreamMessage.DataLength == 1 && LocalBusPacket.StreamData[0] == 1)
							{
								// erased ok
								richTextBoxProgress.AppendText(" Erased" + "\r\n" + "Updating application...");
								progressBarProgress.Style = ProgressBarStyle.Blocks;
								ShowPercent(0, S19.Application.AppCodeSize, true);
								ProgBlockNumber = 0;
								ProgAddress = 0;
								// Ten attempts are allowed for the data phase; cases 19 and 21
								// share this counter.
								AIterations = 10;
								AAutomate++;
								break;
							}
							else if (LocalBusPacket.StreamMessage.DataLength == 2 && LocalBusPacket.StreamData[0] == 2)
							{
								// error
								richTextBoxProgress.AppendText(" Flash Error");
								s = "Flash error detected. Error code: " + LocalBusPacket.StreamData[1].ToString();
								richTextBoxProgress.AppendText("\r\n" + s);
								MainForm.F_CommToAppProg = false;
								buttonProg.Enabled = true;
								MessageBox.Show(s, "Application Update - Flash Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
								return false;
							}
						}
					}
					// The counter is tested before it is decremented. Starting from the 3 set in
					// case 15, the erase is therefore resent three times, four sends in all,
					// before the flow goes back to case 13 to reconnect.
					if (ProgTimePassed(3500))
					{
						if (AIterations != 0)
						{
							AIterations--;
							AAutomate--;    // try again 
						}
						else
						{
							richTextBoxProgress.AppendText(" Not Responding");
							AAutomate = 13; 
						}
					}
					break;

				// If the controller supports 128-byte transfers, the whole line goes out in one
				// call and block numbering starts at 0. Otherwise the line is sent block by block,
				// starting with the current ProgBlockNumber.
				case 18:
					if (LocalBusPacket.F_CANBusSupport128Ack)
					{
						ProgBlockNumber = 0;
						Send1830CANBusDataLine128(ProgAddress);
					}
					else
					{
						Send1830CANBusDataLine(ProgAddress, ProgBlockNumber);
					}
					ProgTimeSet();
					AAutomate++;
					break;

				// Block acknowledgements are Message 3 replies carrying the block number in
				// SubNumber. In 128 mode a single ack with SubNumber 15 completes the line.
				// Otherwise blocks 0 to 15 are acknowledged one at a time, and each ack triggers
				// the send of the next block.
				case 19:
					if (LocalBusPacket.F_StreamReceived)
					{
						if (LocalBusPacket.F_CANBusSupport128Ack)
						{
							if (ProgBlockNumber == 0 && LocalBusPacket.StreamMessage.SubNumber == 15 && LocalBusPacket.StreamMessage.Message == 3)
							{
								// Sending with block number 16 follows the last block of the line;
								// after that the state waits for the Message 4 line result below.
								ProgBlockNumber = 16;
								Send1830CANBusDataLine(ProgAddress, ProgBlockNumber);
								AIterations = 10;
								ProgTimeSet();
								break;
							}
						}
						else
						{
							if (ProgBlockNumber < 16 && LocalBusPacket.StreamMessage.Message == 3 && LocalBusPacket.StreamMessage.SubNumber == ProgBlockNumber)
							{
								ProgBlockNumber++;
								Send1830CANBusDataLine(ProgAddress, ProgBlockNumber);
								AIterations = 10;
								ProgTimeSet();
								break;
							}
						}
						// The Message 4 result code is in StreamData[0]: 1 ok, 2 not erased, 3
						// access denied, 4 flash error (with its code in StreamData[1]), 5 CRC
						// error, 6 address error. Codes 2, 3 and 6 reconnect through case 13, code
						// 4 ends the process, and code 5 resends the line.
						if (ProgBlockNumber == 16)
						{
							if (LocalBusPacket.StreamMessage.Message == 4)
							{
								if (LocalBusPacket.StreamMessage.DataLength == 1 && LocalBusPacket.StreamData[0] == 1)
								{
									// data ok
									ProgAddress += 128;
									ProgBlockNumber = 0;
									if (ProgAddress == 0x1000)
									{
										ProgAddress = 0x3000;
									}
									ShowPercent(ProgAddress, S19.Application.AppCodeSize, ProgAddress < 0x3000);
									if (ProgAddress < S19.Application.AppCodeSize)
									{
										AIterations = 10;
										AAutomate--;
									}
									else
									{
										richTextBoxProgress.AppendText(" Complete" + "\r\n" + "Exiting proggramming mode...");
										AIterations = 10;
										AAutomate++;
									}
									break;
								}
								else if (LocalBusPacket.StreamMessage.DataLength == 1 && LocalBusPacket.StreamData[0] == 2)
								{
									// error - flash not erased
									richTextBoxProgress.AppendText(" Error: Flash Not Erased");
									AAutomate = 13; 
									break;
								}
								else if (LocalBusPacket.StreamMessage.DataLength == 1 && LocalBusPacket.StreamData[0] == 3)
								{
									// error - acces denied
									richTextBoxProgress.AppendText(" Error: Memory Access Denied");
									AAutomate = 13;
									break;
								}
								else if (LocalBusPacket.StreamMessage.DataLength == 2 && LocalBusPacket.StreamData[0] == 4)
								{
									// error - flash error
									richTextBoxProgress.AppendText(" Flash Error");
									s = "Flash error detected. Error code: " + LocalBusPacket.StreamData[1].ToString();
									richTextBoxProgress.AppendText("\r\n" + s);
									MainForm.F_CommToAppProg = false;
									buttonProg.Enabled = true;
									MessageBox.Show(s, "Application Update - Flash Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
									return false;
								}
								else if (LocalBusPacket.StreamMessage.DataLength == 1 && LocalBusPacket.StreamData[0] == 5)
								{
									// CRC error
									richTextBoxProgress.AppendText(" CRC Error" + "\r\n");
									// A CRC error resends the whole line from block 0 and reloads
									// the ten-attempt budget.
									ProgBlockNumber = 0;
									AIterations = 10;
									AAutomate--;
									break;
								}
								else if (LocalBusPacket.StreamMessage.DataLength == 1 && LocalBusPacket.StreamData[0] == 6)
								{
									// Address Error
									richTextBoxProgress.AppendText(" Address Error" + "\r\n");
									AAutomate = 13;
									break;
								}
							}
						}
					}
					// The check comes before the decrement, so the first six timeouts (AIterations
					// 10 down to 5) resend from the current block. The next four (4 to 1) restart
					// the line from block 0, and at 0 the flow reconnects through case 13.
					if (ProgTimePassed(3000))
					{
						if (AIterations < 5)
						{
							ProgBlockNumber = 0;
						}
						if (AIterations != 0)
						{
							AIterations--;
							AAutomate--;    // try again 
						}
						else
						{
							AAutomate = 13;
						}
					}
					break;

				// Sends stream command 0 to leave programming mode.
				case 20:
					LocalBusPacket.StreamCommand.DataLength = 0;
					LocalBusPacket.StreamCommand.SubNumber = 0;
					LocalBusPacket.StreamCommand.Command = 0;
					Send1830CANBusCmd();
					ProgTimeSet();
					AAutomate++;
					break;

				// AIterations is still 10 from case 19, so the exit command is resent up to nine
				// times before the flow goes to case 13 and reconnects.
				case 21:
					if (LocalBusPacket.F_StreamReceived && LocalBusPacket.StreamMessage.Message == 0)
					{
						richTextBoxProgress.AppendText(" Success");
						AAutomate++;
					}
					else
					{
						if (ProgTimePassed(3000))
						{
							AIterations--;
							if (AIterations != 0)
							{
								AAutomate--;
							}
							else
							{
								richTextBoxProgress.AppendText(" Not Responding");
								AAutomate = 13;
							}
						}
					}
					break;

				// Reports success for the CAN bus path and ends the process.
				case 22:
					s = "Application update complete";
					richTextBoxProgress.AppendText("\r\n");
					ShowPercent(S19.Application.AppCodeSize, S19.Application.AppCodeSize);
					MainForm.F_CommToAppProg = false;
					buttonProg.Enabled = true;
					MessageBox.Show(s, "Application Update - Success", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					return false;

				// The 2000 ms delay counts from the last ProgTimeSet. Only serial numbers below 1
				// are rejected here; the accepted value is shown through
				// SerialNumber4BytesToString.
				case 32:
					if (ProgTimePassed(2000))
					{
						myForm3Wire = new Form3WireSerial();
						myForm3Wire.SerialText1 = "Serial Number provided below";
						myForm3Wire.SerialText2 = "will address the IS1001 board to be reprogrammed.";
						myForm3Wire.SerialNumber = LocalBusPacket.StreamCommand.BridgeBoardSerialNum;
						if (myForm3Wire.ShowDialog() != DialogResult.OK)
						{
							AAutomate = 102;
						}
						else
						{
							if (myForm3Wire.SerialNumber < 1)
							{
								AAutomate = 102;
							}
							else
							{
								LocalBusPacket.StreamCommand.BridgeBoardSerialNum = myForm3Wire.SerialNumber;
								AAutomate++;
							}
						}
					}
					break;

				// This is the restart point for 3-wire errors and timeouts; it sets three connect
				// attempts.
				case 33: 
					richTextBoxProgress.AppendText("\r\n" + "Connecting to " + SerialNumber4BytesToString(LocalBusPacket.StreamCommand.BridgeBoardSerialNum) + " via 3-Wire Line...");
					AIterations = 3;
					AAutomate++;
					break;

				// Over the 3-wire line only AppCode 0x1830 is supported. Every 3-wire stream
				// command uses SubNumber 1, while the CAN bus commands use SubNumber 0.
				case 34:
					progressBarProgress.Style = ProgressBarStyle.Marquee;
					LocalBusPacket.StreamCommand.DataLength = 0;
					LocalBusPacket.StreamCommand.Command = 1;
					if (S19.Application.AppCode == 0x1830)
					{
						LocalBusPacket.StreamCommand.SubNumber = 1;
					}
					else
					{
						s = "Unsupported firmware. Programming cancelled.";
						richTextBoxProgress.AppendText("\r\n" + s + "\r\n");
						ShowPercent(S19.Application.AppCodeSize, S19.Application.AppCodeSize);
						progressBarProgress.Style = ProgressBarStyle.Blocks;
						MainForm.F_CommToAppProg = false;
						buttonProg.Enabled = true;
						MessageBox.Show(s, "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						return false;
					}

					Send18303WireCmd();
					ProgTimeSet();
					AAutomate++;
					break;

				// If the controller reports that the target is not found, the flow goes to case
				// 105. Otherwise three connect sends without a reply lead to case 104, and both
				// states reopen the bridge serial dialog.
				case 35:
					if (LocalBusPacket.F_StreamReceived && S19.Application.AppCode == 0x1830 && LocalBusPacket.StreamMessage.Message == 1)
					{
						richTextBoxProgress.AppendText(" Connected to IS1001 at QBridge " + SerialNumber4BytesToString(LocalBusPacket.StreamCommand.BridgeBoardSerialNum));
						richTextBoxProgress.AppendText("\r\n" + "Erasing memory...");
						AIterations = 3;
						AAutomate++;
					}
					else if (ConnectionControl.Connection.F_TargetNotFound)
					{
						AAutomate = 105;
					}
					else
					{
						if (ProgTimePassed(3000))
						{
							AIterations--;
							if (AIterations != 0)
							{
								AAutomate--;    // try again 
							}
							else
							{
								AAutomate = 104;
							}
						}
					}
					break;

				case 36:
					LocalBusPacket.StreamCommand.DataLength = 0;
					LocalBusPacket.StreamCommand.SubNumber = 1;
					LocalBusPacket.StreamCommand.Command = 2;
					Send18303WireCmd();
					ProgTimeSet();
					AAutomate++;
					break;

				// Here the counter is decremented before it is tested. With the 3 set in case 35,
				// the erase is sent three times before the flow goes back to case 33.
				case 37:
					if (LocalBusPacket.F_StreamReceived)
					{
						if (LocalBusPacket.StreamMessage.Message == 2)
						{
							if (LocalBusPacket.StreamMessage.DataLength == 1 && LocalBusPacket.StreamData[0] == 1)
							{
								// erased ok
								richTextBoxProgress.AppendText(" Erased" + "\r\n" + "Updating application...");
								progressBarProgress.Style = ProgressBarStyle.Blocks;
								ShowPercent(0, S19.Application.AppCodeSize, true);
								ProgBlockNumber = 0;
								ProgAddress = 0;
								AIterations = 3;
								AAutomate++;
								break;
							}
							else if (LocalBusPacket.StreamMessage.DataLength == 2 && LocalBusPacket.StreamData[0] == 2)
							{
								// error
								richTextBoxProgress.AppendText(" Flash Error");
								s = "Flash error detected. Error code: " + LocalBusPacket.StreamData[1].ToString();
								richTextBoxProgress.AppendText("\r\n" + s);
								MainForm.F_CommToAppProg = false;
								buttonProg.Enabled = true;
								MessageBox.Show(s, "Application Update - Flash Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
								return false;
							}
						}
					}
					if (ProgTimePassed(3500))
					{
						AIterations--;
						if (AIterations != 0)
						{
							AAutomate--;    // try again 
						}
						else
						{
							richTextBoxProgress.AppendText(" Not Responding");
							AAutomate = 33;
						}
					}
					break;

				// Sends the current block of the current line over the 3-wire line.
				case 38:
					Send18303WireDataLine(ProgAddress, ProgBlockNumber);
					ProgTimeSet();
					AAutomate++;
					break;

				// A line is made of blocks 0 to 7, each acknowledged by Message 3 with a matching
				// SubNumber. After block 7, a send with block number 8 is followed by the Message
				// 4 result, which uses the same codes as on the CAN bus path.
				case 39:
					if (LocalBusPacket.F_StreamReceived)
					{
						if (ProgBlockNumber < 8 && LocalBusPacket.StreamMessage.Message == 3 && LocalBusPacket.StreamMessage.SubNumber == ProgBlockNumber)
						{
							ProgBlockNumber++;
							Send18303WireDataLine(ProgAddress, ProgBlockNumber);
							AIterations = 3;
							ProgTimeSet();
							break;
						}
						if (ProgBlockNumber == 8)
						{
							if (LocalBusPacket.StreamMessage.Message == 4)
							{
								if (LocalBusPacket.StreamMessage.DataLength == 1 && LocalBusPacket.StreamData[0] == 1)
								{
									// data ok
									ProgAddress += 128;
									ProgBlockNumber = 0;
									if (ProgAddress == 0x1000)
									{
										ProgAddress = 0x3000;
									}
									ShowPercent(ProgAddress, S19.Application.AppCodeSize, ProgAddress < 0x3000);
									if (ProgAddress < S19.Application.AppCodeSize)
									{
										// Unlike the CAN bus path, the next line is sent directly
										// from this state, and AAutomate stays at 39.
										Send18303WireDataLine(ProgAddress, ProgBlockNumber);
										AIterations = 3;
										ProgTimeSet();
									}
									else
									{
										richTextBoxProgress.AppendText(" Complete" + "\r\n" + "Exiting proggramming mode...");
										AIterations = 3;
										AAutomate++;
									}
									break;
								}
								else if (LocalBusPacket.StreamMessage.DataLength == 1 && LocalBusPacket.StreamData[0] == 2)
								{
									// error - flash not erased
									richTextBoxProgress.AppendText(" Flash Not Erased");
									AAutomate = 33;
									break;
								}
								else if (LocalBusPacket.StreamMessage.DataLength == 1 && LocalBusPacket.StreamData[0] == 3)
								{
									// error - acces denied
									richTextBoxProgress.AppendText(" Memory Access Denied");
									AAutomate = 33;
									break;
								}
								else if (LocalBusPacket.StreamMessage.DataLength == 2 && LocalBusPacket.StreamData[0] == 4)
								{
									// error - flash error
									richTextBoxProgress.AppendText(" Flash Error");
									s = "Flash error detected. Error code: " + LocalBusPacket.StreamData[1].ToString();
									richTextBoxProgress.AppendText("\r\n" + s);
									MainForm.F_CommToAppProg = false;
									buttonProg.Enabled = true;
									MessageBox.Show(s, "Application Update - Flash Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
									return false;
								}
								else if (LocalBusPacket.StreamMessage.DataLength == 1 && LocalBusPacket.StreamData[0] == 5)
								{
									// CRC error
									AIterations--;
									if (AIterations != 0)
									{
										ProgBlockNumber = 0;
										AAutomate--;    // try again
									}
									else
									{
										richTextBoxProgress.AppendText(" CRC Error");
										AAutomate = 33;
									}
									break;
								}
								else if (LocalBusPacket.StreamMessage.DataLength == 1 && LocalBusPacket.StreamData[0] == 6)
								{
									// Address Error
									richTextBoxProgress.AppendText(" Address Error");
									AAutomate = 33;
									break;
								}
							}
						}
					}
					// AIterations is at most 3 in this phase, so after the decrement it is always
					// below 5. Every timeout therefore restarts the line from block 0 via case 38,
					// and once the counter reaches 0 the flow goes back to case 33.
					if (ProgTimePassed(3100))
					{
						AIterations--;
						if (AIterations < 5)
						{
							ProgBlockNumber = 0;
						}
						if (AIterations != 0)
						{
							AAutomate--;    // try again 
						}
						else
						{
							richTextBoxProgress.AppendText(" Not Responding");
							AAutomate = 33;
						}
					}
					break;

				// Sends stream command 0 with SubNumber 1 to leave programming mode over the
				// 3-wire line.
				case 40:
					LocalBusPacket.StreamCommand.DataLength = 0;
					LocalBusPacket.StreamCommand.SubNumber = 1;
					LocalBusPacket.StreamCommand.Command = 0;
					Send18303WireCmd();
					ProgTimeSet();
					AAutomate++;
					break;

				// With AIterations = 3 the exit command is sent three times in all before the flow
				// goes back to case 33.
				case 41:
					if (LocalBusPacket.F_StreamReceived && LocalBusPacket.StreamMessage.Message == 0)
					{
						richTextBoxProgress.AppendText(" Success");
						AAutomate++;
					}
					else
					{
						if (ProgTimePassed(3000))
						{
							AIterations--;
							if (AIterations != 0)
							{
								AAutomate--;    // try again 
							}
							else
							{
								richTextBoxProgress.AppendText(" Not Responding");
								AAutomate = 33;
							}
						}
					}
					break;

				// Reports success for the 3-wire path and ends the process.
				case 42:
					s = "Application update complete";
					richTextBoxProgress.AppendText("\r\n");
					ShowPercent(S19.Application.AppCodeSize, S19.Application.AppCodeSize);
					MainForm.F_CommToAppProg = false;
					buttonProg.Enabled = true;
					MessageBox.Show(s, "Application Update - Success", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					return false;

				// Reached from case 11 once both probe rounds have failed with no direct, CAN bus
				// or 3-wire answer.
				case 100:
					s = "Reader not responding, process terminated";
					richTextBoxProgress.AppendText("\r\n" + s + "\r\n");
					progressBarProgress.Style = ProgressBarStyle.Blocks;
					ShowPercent(0, S19.Application.AppCodeSize);
					MainForm.F_CommToAppProg = false;
					buttonProg.Enabled = true;
					MessageBox.Show(s, "Application Update - No Connection", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return false;

				// Reached when the erase or exit command runs out of attempts on the direct path.
				case 101:
					s = "Reader stopped responding, process terminated";
					richTextBoxProgress.AppendText("\r\n" + s + "\r\n");
					MainForm.F_CommToAppProg = false;
					buttonProg.Enabled = true;
					MessageBox.Show(s, "Application Update - Lost Connection", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return false;

				// Shared end state for cancelling either serial dialog, entering an out-of-range
				// serial number, or declining the CAN bus or 3-wire offer.
				case 102:
					s = "Programming cancelled by user";
					richTextBoxProgress.AppendText("\r\n" + s + "\r\n");
					MainForm.F_CommToAppProg = false;
					buttonProg.Enabled = true;
					MessageBox.Show(s, "Application Update - Cancelled", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return false;

				// Does not end the process: it keeps F_CommToAppProg set and returns to the serial
				// dialog in case 12, so the user can enter another number or cancel.
				case 103:
					s = "S/N " + LocalBusPacket.StreamCommand.SerialNum.ToString("D4") + " not responding";
					richTextBoxProgress.AppendText(s);
					s += " via CAN Bus";
					progressBarProgress.Style = ProgressBarStyle.Blocks;
					ShowPercent(0, S19.Application.AppCodeSize);
					labelPercent.Text = "";
					MessageBox.Show(s, "Application Update - No Connection via CAN Bus", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					AAutomate = 12;
					break;

				// Loops back to the bridge serial dialog in case 32 without ending the process.
				case 104:
					s = " not responding";
					richTextBoxProgress.AppendText(s);
					s = "Bridge Board " + SerialNumber4BytesToString(LocalBusPacket.StreamCommand.BridgeBoardSerialNum) + s + " via 3-Wire Line";
					progressBarProgress.Style = ProgressBarStyle.Blocks;
					ShowPercent(0, S19.Application.AppCodeSize);
					labelPercent.Text = "";
					MessageBox.Show(s, "Application Update - No Connection via 3-Wire Line", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					AAutomate = 32;
					break;

				// Reached when the controller reports the bridge board as not found; like case
				// 104, it reopens the bridge serial dialog in case 32.
				case 105:
					s = " not present in configuration";
					richTextBoxProgress.AppendText(s);
					s = "Bridge Board " + SerialNumber4BytesToString(LocalBusPacket.StreamCommand.BridgeBoardSerialNum) + s;
					progressBarProgress.Style = ProgressBarStyle.Blocks;
					ShowPercent(0, S19.Application.AppCodeSize);
					labelPercent.Text = "";
					MessageBox.Show(s, "Application Update - Incorrect Serial Number", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					AAutomate = 32;
					break;

				// Catches any AAutomate value that no case handles and ends the process.
				default:
					s = "Application update error. Error code: 299" + ".\r\n" + "Programming terminated.";
					richTextBoxProgress.AppendText("\r\n" + s + "\r\n");
					progressBarProgress.Style = ProgressBarStyle.Blocks;
					ShowPercent(0, S19.Application.AppCodeSize);
					labelPercent.Text = "";
					MainForm.F_CommToAppProg = false;
					buttonProg.Enabled = true;
					MessageBox.Show(s, "Application Update - Internal Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return false;
			}
			// Every state that does not return false earlier keeps the process running.
			return true;
		}
	}
}
