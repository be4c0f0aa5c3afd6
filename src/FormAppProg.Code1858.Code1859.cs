/*
 * Runs a board firmware update as a step machine: Code1858Prog does one step per call, chosen by
 * AAutomate, and sends a command, then polls on later calls until a matching reply shows up in
 * ConnectionControl or a timeout passes. The sequence checks the firmware code and finds the
 * board. If the board reports the all-ones serial, it first gives the board a date code and serial
 * number. It then erases flash, writes the image in 128-byte lines grouped into 512-byte pages,
 * and restarts the board. The Send1859 helpers build frames in ConnectionControl.SendCommand and
 * raise F_SendCommandReady, while Code1859ParseReply rebuilds replies byte by byte from CommRecBuf
 * into MessageData, MessageDataLength and F_MessageRecived. Each send step clears F_MessageRecived
 * afterwards, because Code1859ParseReply only stores a reply while that flag is false.
 */
using System;
using System.Windows.Forms;

namespace DeviceMan
{
	public partial class FormAppProg : Form
	{
		#region 1858 Programming

		/// <summary>
		/// Returns true while the update should go on, and false once it finished, failed or was
		/// cancelled, after re-enabling buttonProg and clearing MainForm.F_CommToAppProg. On
		/// timeout, a wait step steps AAutomate back one to resend while AIterations lasts, then
		/// jumps to 100 (no board found) or 101 (board lost).
		/// </summary>
		private bool Code1858Prog()
		{
			string S;
			// Rebuilt on every call, so only the bytes set in the same step are sent.
			byte[] B = new byte[256];

			switch (AAutomate)
			{
			case 0:
				// start, reset communications control
				ResetCommControl();
				richTextBoxProgress.Clear();

				// Any other application code stops the update before anything is sent to the
				// board.
				if (S19.Application.AppCode != 6232)
				{
					S = "Unsupported firmware. Programming cancelled.";
					richTextBoxProgress.AppendText(Environment.NewLine + S + Environment.NewLine);
					ShowPercent(S19.Application.AppCodeSize, S19.Application.AppCodeSize, false);
					progressBarProgress.Style = ProgressBarStyle.Blocks;
					MainForm.F_CommToAppProg = false;
					buttonProg.Enabled = true;
					MessageBox.Show(S, "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
					return false;
				}

				AIterations = 3;
				// The normal path skips serial programming and connects at state 10; states 1 to 7
				// run only when state 12 gets a reply carrying the all-ones serial.
				AAutomate = 10;

				break;

			case 1:
				// read new Date Code and Serial Code value
				FMicroLoggerSerial F = new FMicroLoggerSerial();
				F.DateCode = ProgDateCode;
				F.SerialNumber = 0;
				// Cancelling the dialog ends the update without sending anything.
				if (F.ShowDialog() != DialogResult.OK)
				{
					MainForm.F_CommToAppProg = false;
					buttonProg.Enabled = true;
					return false;
				}
				
				ProgDateCode = F.DateCode;
				Prog1858_DateCode = F.DateCode;
				Prog1858_SerialNumber = F.SerialNumber;

				S = "New date code and serial number is: " + Prog1858_DateCode.ToString("D4") + "." + Prog1858_SerialNumber.ToString("D4") + "\r\nIs this correct?";
				// Answering No returns to state 0, which checks the firmware again and reconnects;
				// a board still reporting no serial brings this dialog back.
				if (MessageBox.Show(S, "Application Update - Confirm Serial Number", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != System.Windows.Forms.DialogResult.Yes)
					AAutomate = 0;
				else
					AAutomate++;

				break;

			case 2:
				// Search for BioProbe Reader board 3.0
				richTextBoxProgress.AppendText("Searching for a new BioProbe Reader board v3.0 ...");
				progressBarProgress.Style = ProgressBarStyle.Marquee;
				// Five retries after the first send, so up to six hello frames go out before state
				// 100.
				AIterations = 5;

				AAutomate++;
				break;

			case 3:
				// Send a 1858 "Hello Command (248)" to address 0xFFFFFFFF
				B[0] = 248;
				// Addressed to the all-ones serial; state 4 accepts the reply only if it also
				// carries that serial.
				Send1858Cmd(UInt32.MaxValue, B, 1);
				
				// Cleared after queuing so an older reply cannot satisfy the next wait step.
				ConnectionControl.F_MessageRecived = false;

				ProgTimeSet();
				AAutomate++;

				break;

			case 4:
				if (ConnectionControl.F_MessageRecived &&
					(ConnectionControl.MessageDataLength == 1) && (ConnectionControl.MessageData[0] == 248) &&
					(Prog1858_MessageSerial == UInt32.MaxValue))
				{
					richTextBoxProgress.AppendText(" Found" + Environment.NewLine);
					AAutomate++;
				}
				else if (ProgTimePassed(2000))
				{
					// Retries used up means no board answered; otherwise step back to state 3 and
					// send the hello again.
					if (AIterations == 0)
					{								
						AAutomate = 100;
					}
					else
					{
						AIterations--;
						AAutomate--;
					}
				}
				break;

			case 5:
				// Program Serial Number
				richTextBoxProgress.AppendText("Programming Serial Number...");
				AIterations = 5;

				AAutomate++;
				break;

			case 6:
				// Sending command 252, set Serial Number
				B[0] = 252;
				// The date code goes as two bytes and the serial as four, both high byte first;
				// date code 0x1234 gives B[1] = 0x12 and B[2] = 0x34.
				B[1] = (byte)(Prog1858_DateCode >> 8);
				B[2] = (byte)Prog1858_DateCode;
				B[3] = (byte)(Prog1858_SerialNumber >> 24);
				B[4] = (byte)(Prog1858_SerialNumber >> 16);
				B[5] = (byte)(Prog1858_SerialNumber >> 8);
				B[6] = (byte)Prog1858_SerialNumber;
				// Still sent to the all-ones address, since the board has no serial until this
				// succeeds; 7 is the command byte plus six value bytes.
				Send1858Cmd(UInt32.MaxValue, B, 7);

				ConnectionControl.F_MessageRecived = false;

				ProgTimeSet();
				AAutomate++;

				break;

			case 7:
				// Waiting for reply, command 252
				if (ConnectionControl.F_MessageRecived &&
					(ConnectionControl.MessageDataLength == 2) && 
					(ConnectionControl.MessageData[0] == 252))
				{
					// Success needs status 0 and a reply from the new serial; a status 0 reply
					// from any other serial takes the error path.
					if ((ConnectionControl.MessageData[1] == 0) && (Prog1858_MessageSerial == Prog1858_SerialNumber))
					{
						richTextBoxProgress.AppendText(" Success" + Environment.NewLine);
						// Back to state 10 to connect again, now finding the board under its new
						// serial.
						AAutomate = 10;
					}
					else
					{
						S = "Error Code: 58-" + ConnectionControl.MessageData[1].ToString();
						richTextBoxProgress.AppendText(" Error. " + S + Environment.NewLine);
						MainForm.F_CommToAppProg = false;
						buttonProg.Enabled = true;
						MessageBox.Show("Failed programming new serial number.\r\n" + S, "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return false;
					}
				}
				else if (ProgTimePassed(5000))
				{
					if (AIterations == 0)
					{
						AAutomate = 101;
					}
					else
					{
						AIterations--;
						AAutomate--;
					}
				}
				break;

			case 10:
				// Connect to BioProbe Reader board 3.0
				richTextBoxProgress.AppendText("Connecting to BioProbe Reader board v3.0 ...");
				progressBarProgress.Style = ProgressBarStyle.Marquee;
				AIterations = 5;

				AAutomate++;
				break;

			case 11:
				// Send a 1858 "Hello Command (248)" to address 0
				B[0] = 248;
				// State 12 takes the board's serial from the reply, not from the address sent
				// here.
				Send1858Cmd(0, B, 1);

				ConnectionControl.F_MessageRecived = false;

				ProgTimeSet();
				AAutomate++;

				break;

			case 12:
				if (ConnectionControl.F_MessageRecived &&
					(ConnectionControl.MessageDataLength == 1) && (ConnectionControl.MessageData[0] == 248) &&
					(Prog1858_MessageSerial != 0))
				{
					// The all-ones serial means the board has no serial number yet, so the dialog
					// in state 1 runs first.
					if (Prog1858_MessageSerial == UInt32.MaxValue)
					{
						AAutomate = 1;
					}
					else
					{
						// Every later command is addressed to this serial, and its reply must come
						// from it.
						Prog1858_SerialNumber = Prog1858_MessageSerial;
						richTextBoxProgress.AppendText(" Connected to S/N " + Prog1858_SerialNumber.ToString("D4") + Environment.NewLine);
						AAutomate = 15;
					}
				}
				else if (ProgTimePassed(2500))
				{
					if (AIterations == 0)
					{
						AAutomate = 100;
					}
					else
					{
						AIterations--;
						AAutomate--;
					}
				}
				break;
			
			case 15:
				// Erase memory
				richTextBoxProgress.AppendText("Erasing memory...");
				progressBarProgress.Style = ProgressBarStyle.Marquee;
				AIterations = 5;

				AAutomate++;
				break;

			case 16:
				// Sending command 249, erase flash memory
				B[0] = 249;
				Send1858Cmd(Prog1858_SerialNumber, B, 1);

				ConnectionControl.F_MessageRecived = false;

				ProgTimeSet();
				AAutomate++;

				break;

			case 17:
				// Waiting for reply, command 249
				if (ConnectionControl.F_MessageRecived &&
					(ConnectionControl.MessageDataLength == 2) && 
					(ConnectionControl.MessageData[0] == 249) && 
					(Prog1858_MessageSerial == Prog1858_SerialNumber))
				{
					if (ConnectionControl.MessageData[1] == 0)
					{
						richTextBoxProgress.AppendText(" Success" + Environment.NewLine);
						AAutomate = 20;
					}
					else
					{
						S = "Error Code: 58-" + ConnectionControl.MessageData[1].ToString();
						richTextBoxProgress.AppendText(" Error. " + S + Environment.NewLine);
						MainForm.F_CommToAppProg = false;
						buttonProg.Enabled = true;
						MessageBox.Show("Failed erasing memory.\r\n" + S, "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return false;
					}
				}
				else if (ProgTimePassed(2000))
				{
					if (AIterations == 0)
					{
						AAutomate = 101;
					}
					else
					{
						AIterations--;
						AAutomate--;
					}
				}
				break;

			case 20:
				// Load Application
				richTextBoxProgress.AppendText("Programming application...");
				progressBarProgress.Style = ProgressBarStyle.Blocks;
				
				ShowPercent(0, S19.Application.AppCodeSize, false);

				// S19.Application.AppCodeSize is compared with ProgAddress directly and S19.Data
				// is indexed by it, so the size acts as an end address; a size at or below 0x4000
				// writes nothing.
				ProgAddress = 0x00004000;

				AIterations = 10;
				// AIterations limits timeouts per line; ProgBlockRetries limits how often a page
				// is resent after command 251 reports an error.
				ProgBlockRetries = 10;
				AAutomate++;
				break;

			case 21:
				// Send command 250, load application
				if (((ProgAddress & 0x1FF) != 0) || (ProgAddress < S19.Application.AppCodeSize))
				{
					// A timeout in state 22 returns here with ProgAddress unchanged, so the same
					// line is sent again.
					Send1858LoadLine(Prog1858_SerialNumber, ProgAddress);
					ConnectionControl.F_MessageRecived = false;
					
					ProgTimeSet();
					AAutomate++;
				}
				else
				{
					richTextBoxProgress.AppendText(" Complete" + Environment.NewLine);
					AAutomate = 30;
				}

				break;

			case 22:
				// Waiting for reply, command 250
				if (ConnectionControl.F_MessageRecived &&
					(ConnectionControl.MessageDataLength == 2) && 
					(ConnectionControl.MessageData[0] == 250) && 
					(Prog1858_MessageSerial == Prog1858_SerialNumber))
				{
					if (ConnectionControl.MessageData[1] == 0)
					{
						// Each acknowledged line moves on 128 bytes; four lines fill one page.
						ProgAddress += 128;
						// The progress total is the end rounded up to a whole page: 0x4100 gives
						// (0x4100 + 511) & ~511 = 0x4200.
						ShowPercent(ProgAddress, ((S19.Application.AppCodeSize + 511) & (~511)), false);
						// On a page boundary the finished page is confirmed with command 251 in
						// state 23; otherwise back to 21 for the next line.
						if ((ProgAddress & 0x1FF) == 0)
						{
							AIterations = 10;
							AAutomate++;
						}
						else
						{
							AAutomate--;
						}
						AIterations = 10;
					}
					else
					{
						S = "Error Code: 58-" + ConnectionControl.MessageData[1].ToString();
						richTextBoxProgress.AppendText(" Error. " + S + Environment.NewLine);
						MainForm.F_CommToAppProg = false;
						buttonProg.Enabled = true;
						MessageBox.Show("Failed programming application.\r\n" + S, "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return false;
					}
				}
				else if (ProgTimePassed(5000))
				{
					if (AIterations == 0)
					{
						AAutomate = 101;
					}
					else
					{
						AIterations--;
						AAutomate--;
					}
				}
				break;

			case 23:
				// Sending command 251, Rewrite previous page
				B[0] = 251;
				// Address of the page just filled, three bytes high first; ProgAddress 0x4200
				// sends 0x00, 0x40, 0x00 for page 0x4000.
				B[1] = (byte)((ProgAddress - 512) >> 16);
				B[2] = (byte)((ProgAddress - 512) >> 8);
				B[3] = (byte)(ProgAddress - 512);
				Send1858Cmd(Prog1858_SerialNumber, B, 4);

				ConnectionControl.F_MessageRecived = false;

				ProgTimeSet();
				AAutomate++;
				break;

			case 24:
				// Waiting for reply, command 251
				if (ConnectionControl.F_MessageRecived &&
					(ConnectionControl.MessageDataLength == 2) && 
					(ConnectionControl.MessageData[0] == 251) && 
					(Prog1858_MessageSerial == Prog1858_SerialNumber))
				{
					if (ConnectionControl.MessageData[1] == 0)
					{
						// Page accepted: reset the page retry budget and go on with the next line.
						ProgBlockRetries = 10;
						AAutomate = 21;
					}
					else
					{
						if (ProgBlockRetries != 0)
						{
							ProgBlockRetries--;
							// Error status rewinds to the start of the page so all four lines are
							// sent again, up to ten times per page.
							ProgAddress -= 512;
							AAutomate = 21;
						}
						else
						{
							S = "Error Code: 58-" + ConnectionControl.MessageData[1].ToString();
							richTextBoxProgress.AppendText(" Error. " + S + Environment.NewLine);
							MainForm.F_CommToAppProg = false;
							buttonProg.Enabled = true;
							MessageBox.Show("Failed programming application.\r\n" + S, "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
							return false;
						}
					}
				}
				else if (ProgTimePassed(5000))
				{
					// A timeout resends only command 251 for the same page (state 23), not its
					// lines.
					if (AIterations == 0)
					{
						AAutomate = 101;
					}
					else
					{
						AIterations--;
						AAutomate--;
					}
				}
				break;

			case 30:
				// Send Restart comand
				richTextBoxProgress.AppendText("Restarting board...");
				AAutomate++;
				break;

			case 31:
				B[0] = 255;
				// No reply is awaited for the restart; state 32 only waits for the timer.
				Send1858Cmd(Prog1858_SerialNumber, B, 1);
				ConnectionControl.F_MessageRecived = false;

				ProgTimeSet();
				AAutomate++;

				break;

			case 32:
				if (ProgTimePassed(1000))
				{
					richTextBoxProgress.AppendText(" Done");

					S = "Application update complete";
					richTextBoxProgress.AppendText(Environment.NewLine);
					ShowPercent(S19.Application.AppCodeSize, S19.Application.AppCodeSize, false);
					MainForm.F_CommToAppProg = false;
					buttonProg.Enabled = true;
					MessageBox.Show(S, "Application Update - Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
					if (MainForm.F_BT_Opened)
						F_ReconnectReq = true;
					return false;
				}
				break;

			case 100:
				// Error, not response
				progressBarProgress.Style = ProgressBarStyle.Blocks;
				S = "BioProbe Reader board not responding";
				richTextBoxProgress.AppendText(Environment.NewLine + S + Environment.NewLine);
				MessageBox.Show(S, "Application Update - No Connection", MessageBoxButtons.OK, MessageBoxIcon.Error);
				// A board not found sets AAutomate to 0 and returns true, so the process starts
				// again from the firmware check.
				AAutomate = 0;
				break;

			case 101:
				// Programming process
				progressBarProgress.Style = ProgressBarStyle.Blocks;
				S = "BioProbe Reader board stopped responding, process terminated";
				richTextBoxProgress.AppendText(Environment.NewLine + S + Environment.NewLine);
				MainForm.F_CommToAppProg = false;
				buttonProg.Enabled = true;
				MessageBox.Show(S, "Application Update - Lost Connection", MessageBoxButtons.OK, MessageBoxIcon.Error);
				// Reset so a later run starts again from the firmware check.
				AAutomate = 0;
				return false;

			default:
				// Error, wrong automatization state
				S = "Application update error. Error code: 299." + Environment.NewLine + "Programming terminated.";
				richTextBoxProgress.AppendText(Environment.NewLine + S + Environment.NewLine);
				progressBarProgress.Style = ProgressBarStyle.Blocks;
				ShowPercent(0, S19.Application.AppCodeSize, false);
				labelPercent.Text = "";
				MainForm.F_CommToAppProg = false;
				buttonProg.Enabled = true;
				MessageBox.Show(S, "Application Update - Internal Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			return true;
		}

		#endregion

		#region 1859 Protocol Support

		/// <summary>
		/// Feeds ALen bytes of CommRecBuf through a state machine whose position is kept in
		/// Prog1859_MessageIndex, so one frame may span several calls. The frame is 0xA4, length L,
		/// a low-level code, L − 3 data bytes, two CRC bytes high first, then 0x0D; the CRC covers
		/// 0xA4, L, the code and the data. Frames failing any check are dropped without notice.
		/// </summary>
		private void Code1859ParseReply(int ALen)
		{
			int Index;
			byte B;

			if (ALen > 0)
			{
				for (Index = 0; Index < ALen; Index++)
				{
					B = CommRecBuf[Index];
					// Position 0 skips bytes until the start byte 0xA4.
					if (Prog1859_MessageIndex == 0)
					{
						if (B == 0xA4)
							Prog1859_MessageIndex = 1;
						continue;
					}
					else
					{
						if (Prog1859_MessageIndex == 1)
						{
							// L is the position where the CRC starts, counted from 0xA4 at 0, so L
							// = 3 means no data bytes; smaller values restart the search.
							if (B >= 3)
							{
								// The CRC starts from 0 with the start byte and the length, since
								// position 0 did not add the start byte.
								Prog1859_MessageCRC = tCRC16.CalcByte(0, 0xA4);
								Prog1859_MessageCRC = tCRC16.CalcByte(Prog1859_MessageCRC, B);
								Prog1859_MessageLength = B;
								Prog1859_MessageIndex++;
								continue;
							}
							else
							{
								Prog1859_MessageIndex = 0;
								continue;
							}
						}
						else
						{
							if (Prog1859_MessageIndex == 2)
							{
								Prog1859_MessageCRC = tCRC16.CalcByte(Prog1859_MessageCRC, B);
								Prog1859_LowLevelMessageCode = B;
								Prog1859_MessageIndex++;
								continue;
							}
							else
							{
								if (Prog1859_MessageIndex < Prog1859_MessageLength)
								{
									Prog1859_MessageCRC = tCRC16.CalcByte(Prog1859_MessageCRC, B);
									Prog1859_MessageBuffer[Prog1859_MessageIndex - 3] = B;
									Prog1859_MessageIndex++;
									continue;
								}
								else
								{
									if (Prog1859_MessageIndex < Prog1859_MessageLength + 2)
									{
										// Shifting by 8 and keeping 16 bits leaves the two CRC
										// bytes high first, whatever an earlier frame left here.
										Prog1859_MessageReceivedCRC = (ushort)((Prog1859_MessageReceivedCRC << 8) + B);
										Prog1859_MessageBuffer[Prog1859_MessageIndex - 3] = B;
										Prog1859_MessageIndex++;
										continue;
									}
									else
									{
										// The byte after the CRC must be 0x0D; a frame whose CRC
										// fails is still consumed here and dropped.
										if (B == 0x0D)
										{
											if (Prog1859_MessageReceivedCRC == Prog1859_MessageCRC)
											{
												// Now the data byte count: L = 9 gives 6, which is
												// four serial bytes plus a two-byte reply of command
												// code and status.
												Prog1859_MessageLength -= 3;

												// Only code 170 with at least a serial and one reply
												// byte is passed on, and a reply still waiting is
												// kept; a frame arriving before the flag is cleared
												// is lost.
												if ((Prog1859_LowLevelMessageCode == 170) && (Prog1859_MessageLength >= 5) &&
													!ConnectionControl.F_MessageRecived)
												{
													// The first four data bytes are the sender serial,
													// high byte first.
													Prog1859_MessageSerial = Prog1859_MessageBuffer[0];
													Prog1859_MessageSerial <<= 8;
													Prog1859_MessageSerial += Prog1859_MessageBuffer[1];
													Prog1859_MessageSerial <<= 8;
													Prog1859_MessageSerial += Prog1859_MessageBuffer[2];
													Prog1859_MessageSerial <<= 8;
													Prog1859_MessageSerial += Prog1859_MessageBuffer[3];

													// The bytes after the serial become the reply; L = 8
													// leaves one byte, as in the one-byte hello reply.
													Prog1859_MessageLength -= 4;
													for (Index = 0; Index < Prog1859_MessageLength; Index++)
														ConnectionControl.MessageData[Index] = Prog1859_MessageBuffer[Index + 4];
													ConnectionControl.MessageDataLength = (byte)Prog1859_MessageLength;
													ConnectionControl.F_MessageRecived = true;
												}
											}
											Prog1859_MessageIndex = 0;
											continue;
										}
										else
										{
											Prog1859_MessageIndex = 0;
											// Wrong terminator: resync, treating this byte as a
											// new start if it is 0xA4.
											if (B == 0xA4)
												Prog1859_MessageIndex = 1;
											continue;
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds one frame: 0xA5, total frame length, 0xA4, code 170, four serial bytes high
		/// first, the ALen command bytes, CRC high and low, and 0x0D, then raises
		/// F_SendCommandReady. For example, ALen 1 gives 12 bytes, so the length byte is 1 + 4 + 7
		/// = 12.
		/// </summary>
		private void Send1859Cmd(uint ASerial, byte[] ACommand, byte ALen)
		{
			int Index;
			ushort sCRC;

			Index = 0;
			sCRC = 0;

			ConnectionControl.SendCommand[Index++] = 0xA5;
			ConnectionControl.SendCommand[Index++] = (byte)(ALen + 4 + 7);
			ConnectionControl.SendCommand[Index++] = 0xA4;

			ConnectionControl.SendCommand[Index++] = 170;
			ConnectionControl.SendCommand[Index++] = (byte)(ASerial >> 24);
			ConnectionControl.SendCommand[Index++] = (byte)(ASerial >> 16);
			ConnectionControl.SendCommand[Index++] = (byte)(ASerial >> 8);
			ConnectionControl.SendCommand[Index++] = (byte)ASerial;

			if (ALen > 0)
			{
				for (int Count = 0; Count < ALen; Count++)
				{
					ConnectionControl.SendCommand[Index++] = ACommand[Count];
				}
			}

			// Starting at 4 leaves 0xA5, the length, 0xA4 and 170 out of the CRC, which starts at
			// 0 and runs from the first serial byte to the last command byte.
			for (int Count = 4; Count < Index; Count++)
			{
				sCRC = tCRC16.CalcByte(sCRC, ConnectionControl.SendCommand[Count]);
			}

			ConnectionControl.SendCommand[Index++] = (byte)(sCRC >> 8);
			ConnectionControl.SendCommand[Index++] = (byte)sCRC;
			ConnectionControl.SendCommand[Index++] = 0x0D;

			ConnectionControl.F_SendCommandLen = (byte)Index;
			ConnectionControl.F_SendCommandReady = true;

			ConnectionControl.Connection.F_TargetNotFound = false;
			LocalBusPacket.F_StreamReceived = false;
		}

		/// <summary>
		/// Builds a command 250 frame carrying 128 image bytes from AAddress, with the same layout
		/// and CRC range as Send1859Cmd. The fixed length 141 is 3 header bytes, code 170, 4 serial
		/// bytes, command 250, a slice byte, 128 data bytes and 3 trailer bytes.
		/// </summary>
		private void Send1859LoadLine(uint ASerial, UInt32 AAddress)
		{
			int Index;
			ushort sCRC;

			Index = 0;
			sCRC = 0;

			ConnectionControl.SendCommand[Index++] = 0xA5;
			ConnectionControl.SendCommand[Index++] = 141;
			ConnectionControl.SendCommand[Index++] = 0xA4;
			
			ConnectionControl.SendCommand[Index++] = 170;
			ConnectionControl.SendCommand[Index++] = (byte)(ASerial >> 24);
			ConnectionControl.SendCommand[Index++] = (byte)(ASerial >> 16);
			ConnectionControl.SendCommand[Index++] = (byte)(ASerial >> 8);
			ConnectionControl.SendCommand[Index++] = (byte)ASerial;

			ConnectionControl.SendCommand[Index++] = 250;
			// Only the 128-byte slice within its 512-byte page is sent, 0 to 3: 0x4080 gives 0x81
			// & 3 = 1. The page address itself is not sent in this frame.
			ConnectionControl.SendCommand[Index++] = (byte)((AAddress >> 7) & 0x03);

			for (int Count = 0; Count < 128; Count++)
			{
				byte B;
				B = 0xFF;
				// Bytes at or past S19.Application.AppCodeSize are padded with 0xFF, so the last
				// page still carries a full 512 bytes.
				if (Count + AAddress < S19.Application.AppCodeSize)
					B = S19.Data[AAddress + Count];
				ConnectionControl.SendCommand[Index++] = B;
			}

			for (int Count = 4; Count < Index; Count++)
			{
				sCRC = tCRC16.CalcByte(sCRC, ConnectionControl.SendCommand[Count]);
			}

			ConnectionControl.SendCommand[Index++] = (byte)(sCRC >> 8);
			ConnectionControl.SendCommand[Index++] = (byte)sCRC;
			ConnectionControl.SendCommand[Index++] = 0x0D;

			ConnectionControl.F_SendCommandLen = (byte)Index;
			ConnectionControl.F_SendCommandReady = true;

			ConnectionControl.Connection.F_TargetNotFound = false;
			LocalBusPacket.F_StreamReceived = false;
		}

		#endregion
	}
}
