/*
 * Steps a board through a firmware update, one state per call of Code1859Prog, and frames and
 * parses the serial packets that carry these commands. The update state machine uses AAutomate as
 * its current state and returns true while the process continues, or false once it has finished or
 * been aborted. A board that reports an all-ones serial first receives a date code and serial
 * number; then the board is erased, written 128 bytes at a time and committed 512 bytes at a time,
 * and then restarted. Replies are matched through ConnectionControl.F_MessageRecived, MessageData
 * and MessageDataLength, which each send step clears before its wait step polls them.
 * Code186xParseReply fills those same fields from incoming bytes, and Send186xCmd and
 * Send186xLoadLine build outgoing frames in ConnectionControl.SendCommand.
 */
using System;
using System.Windows.Forms;
using System.IO;
      
namespace DeviceMan
{
	public partial class FormAppProg : System.Windows.Forms.Form
	{
		/*---------------------------------------------------------------------------------------*/
		bool Code1859Prog() // Handle programming for 1859
		{
			string TempS;
			byte[] SendCommand = new byte[256];

			// Each wait state retries by stepping AAutomate back to its send state until
			// AIterations reaches zero, then jumps to 100 (no board found) or 101 (board lost
			// mid-process).
			switch (AAutomate)
			{
				case 0:
					ResetCommControl();
					richTextBoxProgress.Clear();
					// Only images with application code 6233 are accepted. Any other code ends the
					// process here, before anything is sent to the board.
					if (S19.Application.AppCode != 6233)
					{
						TempS = "Unsupported firmware. Programming cancelled.";
						
						richTextBoxProgress.AppendText(Environment.NewLine+TempS+Environment.NewLine);
						ShowPercent(S19.Application.AppCodeSize, S19.Application.AppCodeSize, false);
						progressBarProgress.Style = ProgressBarStyle.Blocks;
						
						MainForm.F_CommToAppProg = false;
						buttonProg.Enabled = true;
						MessageBox.Show(TempS, "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
						
						return false;
					}
					// The next state is 10, which connects to an already-serialised board; states
					// 1 to 7 run only when state 12 finds a board with an all-ones serial.
					AIterations = 3;
					AAutomate = 10;
					break;
				/*--------------------------------------*/
				case 1:
					{
						FMicroLoggerSerial FMLSerial = new FMicroLoggerSerial();
						FMLSerial.DateCode = ProgDateCode;
						FMLSerial.SerialNumber = 0; 
						// The dialog opens with the current ProgDateCode and serial 0; cancelling
						// ends the whole update.
						if(FMLSerial.ShowDialog() != DialogResult.OK)
						{
							MainForm.F_CommToAppProg = false;
							buttonProg.Enabled = true;
							return false;
						}

						ProgDateCode = FMLSerial.DateCode;
						
						Prog1859_DateCode = FMLSerial.DateCode;
						Prog1859_SerialNumber = FMLSerial.SerialNumber;
						
						TempS = "New date code and serial number is: "+Prog1859_DateCode.ToString("D4")+"."+Prog1859_SerialNumber.ToString("D4")+"\r\nIs this correct?";
						if (MessageBox.Show(TempS, "Application Update - Confirm Serial Number", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
						{
							// Answering No returns to state 0, so the firmware check and the
							// connection search run again before the dialog reappears.
							AAutomate = 0;
						}
						else
						{
							AAutomate++;
						}					
						break;
					}
				/*--------------------------------------*/
				case 2:
					richTextBoxProgress.AppendText("Searching for a new Velnoria Measuring Board...");
					progressBarProgress.Style = ProgressBarStyle.Marquee;
					AIterations = 5;
					AAutomate++;
					break;
				case 3:
					SendCommand[0] = (byte) Prog1859Cmd.DMP_1859P_REQ_SERIAL;
					// The request is broadcast to serial 0xFFFFFFFF, and a reply only counts if it
					// also carries that all-ones serial.
					Send1859Cmd(0xFFFFFFFF, SendCommand, 1 );
					ConnectionControl.F_MessageRecived = false;
					ProgTimeSet();
					AAutomate++;
					break;
				case 4:
					if (ConnectionControl.F_MessageRecived && 
						ConnectionControl.MessageDataLength == 1 && 
						ConnectionControl.MessageData[0] == (byte) Prog1859Cmd.DMP_1859P_REQ_SERIAL &&
						Prog1859_MessageSerial == 0xFFFFFFFF )
					{
						richTextBoxProgress.AppendText(" Found" +Environment.NewLine);
						AAutomate++;
					}
					else
					{
						if (ProgTimePassed(2000))
						{
							if (AIterations != 0)
							{
								AIterations--;
								// The retry steps back to state 3, not 2, so the request is resent
								// without printing the progress text again. With AIterations at 5
								// there are up to six sends.
								AAutomate--; 
							}
							else
								AAutomate = 100; 
						}
					}
					break;
				case 5:
					richTextBoxProgress.AppendText("Programming Serial Number...");
					AIterations = 5;
					AAutomate++;
					break;
				case 6:
					// The payload is the command byte, the date code as two big-endian bytes and
					// the serial as four big-endian bytes, seven bytes in all.
					SendCommand[0] = (byte)Prog1859Cmd.DMP_1859P_SET_SERIAL;
					SendCommand[1] = (byte)(Prog1859_DateCode >> 8);
					SendCommand[2] = (byte)(Prog1859_DateCode >> 0);
					SendCommand[3] = (byte)(Prog1859_SerialNumber >> 24);
					SendCommand[4] = (byte)(Prog1859_SerialNumber >> 16);
					SendCommand[5] = (byte)(Prog1859_SerialNumber >> 8);
					SendCommand[6] = (byte)(Prog1859_SerialNumber >> 0);
					Send1859Cmd(0xFFFFFFFF, SendCommand, 7 );
					ConnectionControl.F_MessageRecived = false;
					ProgTimeSet();
					AAutomate++;
					break;
				case 7:
					if (ConnectionControl.F_MessageRecived && 
						ConnectionControl.MessageDataLength == 2 && 
						ConnectionControl.MessageData[0] == (byte) Prog1859Cmd.DMP_1859P_SET_SERIAL ) 
					{
						// Success needs a zero status byte and a reply serial equal to the new
						// serial, which shows the board already answers under its new identity.
						if (ConnectionControl.MessageData[1] == 0 && Prog1859_MessageSerial == Prog1859_SerialNumber)
						{
							richTextBoxProgress.AppendText(" Success" +Environment.NewLine);
							// State 10 reconnects as for any serialised board, so the newly set
							// serial is read back before erasing.
							AAutomate = 10;
						}
						else
						{
							TempS = "Error Code: 59-"+ConnectionControl.MessageData[1].ToString();
							
							richTextBoxProgress.AppendText(" Error. "+TempS+Environment.NewLine);
							MainForm.F_CommToAppProg = false;
							buttonProg.Enabled = true;
							MessageBox.Show("Failed programming new serial number.\r\n"+TempS, "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
							return false;
						}
					}
					else
					{ 
						if (ProgTimePassed(5000))
						{
							if (AIterations != 0)
							{
								AIterations--;
								AAutomate--; 
							}
							else
								AAutomate = 101; 
						}
					}
					break;
					/*--------------------------------------*/
					case 10:
					richTextBoxProgress.AppendText("Connecting to Velnoria Measuring Board...");
					progressBarProgress.Style = ProgressBarStyle.Marquee;
					AIterations = 5;
					AAutomate++;
					break;
				case 11:
					SendCommand[0] = (byte) Prog1859Cmd.DMP_1859P_REQ_SERIAL;
					// Unlike the broadcast in state 3, this request is addressed to serial 0, and
					// any reply with a nonzero serial is taken.
					Send1859Cmd(0, SendCommand, 1 );
					ConnectionControl.F_MessageRecived = false;
					ProgTimeSet();
					AAutomate++;
					break;
				case 12:
					if (ConnectionControl.F_MessageRecived && 
						ConnectionControl.MessageDataLength == 1 && 
						ConnectionControl.MessageData[0] == (byte) Prog1859Cmd.DMP_1859P_REQ_SERIAL &&
						Prog1859_MessageSerial != 0 )
					{
						if (Prog1859_MessageSerial != 0xFFFFFFFF)
						{
							// The serial reported by the board is used to address every later
							// command of this update.
							Prog1859_SerialNumber = Prog1859_MessageSerial;
							
							richTextBoxProgress.AppendText(" Connected to S/N "+Prog1859_SerialNumber.ToString("D4") +Environment.NewLine);
							AAutomate=15;
						}
						else
						{
							// Found a factory firmware board - start full programming
							AAutomate = 1;
						}
					}
					else
					{
						if (ProgTimePassed(2500))
						{
							if (AIterations != 0)
							{
								AIterations--;
								// Retries go straight back to state 11. When they run out, state
								// 100 shows a message, sets the state to 0 and returns true, so
								// the next step starts the whole process again.
								AAutomate=11; 
							}
							else
								AAutomate = 100; 
						}
					}
					break;
					/*--------------------------------------*/
				case 15:
					richTextBoxProgress.AppendText("Erasing memory...");
					progressBarProgress.Style = ProgressBarStyle.Marquee;
					AIterations = 5;
					AAutomate++;
					break;
				case 16:
					SendCommand[0] = (byte) Prog1859Cmd.DMP_1859P_ERASE;
					// The erase is addressed to the board's own serial, and its reply is only
					// accepted with that same serial.
					Send1859Cmd(Prog1859_SerialNumber, SendCommand, 1 );
					ConnectionControl.F_MessageRecived = false;
					ProgTimeSet();
					AAutomate++;
					break;
				case 17:
					if (ConnectionControl.F_MessageRecived && 
						ConnectionControl.MessageDataLength == 2 && 
						ConnectionControl.MessageData[0] == (byte) Prog1859Cmd.DMP_1859P_ERASE &&
						Prog1859_MessageSerial == Prog1859_SerialNumber )
					{
						if (ConnectionControl.MessageData[1] == 0)
						{
							richTextBoxProgress.AppendText(" Success" +Environment.NewLine);
							AAutomate = 20;
						}
						else
						{
							TempS = "Error Code: 59-"+ConnectionControl.MessageData[1].ToString();
							
							richTextBoxProgress.AppendText(" Error. "+TempS+Environment.NewLine);
							MainForm.F_CommToAppProg = false;
							buttonProg.Enabled = true;
							MessageBox.Show("Failed erasing memory.\r\n"+TempS, "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
							return false;
						}
					}
					else
					{ 
						if (ProgTimePassed(2000))
						{
							if (AIterations != 0)
							{
								AIterations--;
								AAutomate--; 
							}
							else
								AAutomate = 101; 
						}
					}
					break;
					/*--------------------------------------*/
					case 20:
					richTextBoxProgress.AppendText("Programming application...");
					progressBarProgress.Style = ProgressBarStyle.Blocks;
					ShowPercent(0, S19.Application.AppCodeSize,false);
					
					// Programming starts at 0x4000, and blocks of 512 bytes (0x200) are committed
					// from there on.
					ProgAddress = 0x04000; // Must start at even 512 bytes
					
					AIterations = 10;
					ProgBlockRetries = 10;
					AAutomate++;
					break;
				case 21:
					if ((ProgAddress & 0x1FF)!=0 || ProgAddress < S19.Application.AppCodeSize ) // Don't attempt to write any unencessary blocks
					{
						Send1859LoadLine(Prog1859_SerialNumber, ProgAddress);
						ConnectionControl.F_MessageRecived = false;
						ProgTimeSet();
						AAutomate++;
					}
					else
					{
						richTextBoxProgress.AppendText(" Complete"+Environment.NewLine);
						AAutomate=30;
					}
					break;
				case 22:
					if (ConnectionControl.F_MessageRecived && 
						ConnectionControl.MessageDataLength == 2 && 
						ConnectionControl.MessageData[0] == (byte) Prog1859Cmd.DMP_1859P_PROG &&
						Prog1859_MessageSerial == Prog1859_SerialNumber )
					{
						if (ConnectionControl.MessageData[1] == 0)
						{
							// Each accepted line advances the address by one 128-byte line.
							ProgAddress = ProgAddress+0x80;
							
							// The total is AppCodeSize rounded up to a whole 512-byte block, e.g.
							// 0x4250 becomes 0x4400, so the final value matches the last address
							// written.
							ShowPercent(ProgAddress, (S19.Application.AppCodeSize+0x1FF)/0x200*0x200 ,false);
							
							// After four lines the address is 512-aligned again and the block is
							// committed by state 23; otherwise state 21 sends the next line.
							if ((ProgAddress&0x1FF) == 0)
							{
								AIterations = 10;
								AAutomate++;
							}
							else
							{
								AAutomate--;
							}
							AIterations=10;
						}
						else
						{
							TempS = "Error Code: 59-"+ConnectionControl.MessageData[1].ToString();
							
							richTextBoxProgress.AppendText(" Error. "+TempS+Environment.NewLine);
							MainForm.F_CommToAppProg = false;
							buttonProg.Enabled = true;
							MessageBox.Show("Failed programming application.\r\n"+TempS, "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
							return false;
						}
					}
					else
					{ 
						if (ProgTimePassed(5000))
						{
							if (AIterations != 0)
							{
								AIterations--;
								// A timeout steps back to state 21, which resends the same line
								// because ProgAddress only advances on success.
								AAutomate--; 
							}
							else
								AAutomate = 101; 
						}
					}	
					break;
				case 23:
					SendCommand[0] = (byte) Prog1859Cmd.DMP_1859P_ADDR;
					// The address sent is the start of the block just filled, in three big-endian
					// bytes. Example: ProgAddress 0x4200 sends 0x00, 0x40, 0x00 for 0x4000.
					SendCommand[1] = (byte)((ProgAddress-0x200)>>16);
					SendCommand[2] = (byte)((ProgAddress-0x200)>>8);
					SendCommand[3] = (byte)(ProgAddress-0x200);
					
					Send1859Cmd(Prog1859_SerialNumber, SendCommand, 4 );
					ConnectionControl.F_MessageRecived = false;
					ProgTimeSet();
					AAutomate++;
					break;
				case 24:
					if (ConnectionControl.F_MessageRecived && 
						ConnectionControl.MessageDataLength == 2 && 
						ConnectionControl.MessageData[0] == (byte) Prog1859Cmd.DMP_1859P_ADDR &&
						Prog1859_MessageSerial == Prog1859_SerialNumber )
					{
						if (ConnectionControl.MessageData[1] == 0)
						{
							// A committed block restores the per-block retry budget before the
							// next block starts.
							ProgBlockRetries = 10;
							AAutomate=21;
						}
						else
						{
					 		// Try this address again
							if (ProgBlockRetries != 0)
							{
								ProgBlockRetries--;
								// Rewinding by 0x200 makes state 21 resend all four lines of the
								// rejected block, up to ten times per block.
								ProgAddress-= 0x200;
								AAutomate=21;
							}
							else
							{
								TempS = "Error Code: 59-"+ConnectionControl.MessageData[1].ToString();
								
								richTextBoxProgress.AppendText(" Error. "+TempS+Environment.NewLine);
								MainForm.F_CommToAppProg = false;
								buttonProg.Enabled = true;
								MessageBox.Show("Failed programming application.\r\n"+TempS, "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
								return false;
							}
						}
					}
					else
					{ 
						if (ProgTimePassed(5000))
						{
							if (AIterations != 0)
							{
								AIterations--;
								AAutomate--; 
							}
							else
								AAutomate = 101; 
						}
					}	
					break;
				case 30:
					richTextBoxProgress.AppendText("Restarting board...");
					AAutomate++;
					break;
				case 31:
					// Command byte 0xFF is sent and no reply is checked. The wait in state 32 is a
					// fixed 1000 ms before the process is reported as complete.
					SendCommand[0] = 0xFF;
					Send1859Cmd(Prog1859_SerialNumber, SendCommand, 1 );
					ConnectionControl.F_MessageRecived = false;
					ProgTimeSet();
					AAutomate++;
					break;
				case 32:
					if (ProgTimePassed(1000))
					{
						richTextBoxProgress.AppendText(" Done");
						/* End of programming */
						TempS = "Application update complete";
							
						richTextBoxProgress.AppendText(Environment.NewLine);
						ShowPercent(S19.Application.AppCodeSize, S19.Application.AppCodeSize, false);
						
						MainForm.F_CommToAppProg = false;
						buttonProg.Enabled = true;
						MessageBox.Show(TempS, "Application Update - Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
						
						// A reconnect is requested only when the Bluetooth flag F_BT_Opened is
						// set.
						if( MainForm.F_BT_Opened )
							F_ReconnectReq = true;
						return false;
					}
					break;
				case 100:
					progressBarProgress.Style = ProgressBarStyle.Blocks;
					TempS = "Velnoria Measuring Board not responding";
					
					richTextBoxProgress.AppendText(Environment.NewLine+TempS+Environment.NewLine);
					
					MessageBox.Show(TempS, "Application Update - No Connection", MessageBoxButtons.OK, MessageBoxIcon.Error);
					AAutomate = 0;
					break;
				case 101:
					progressBarProgress.Style = ProgressBarStyle.Blocks;
					TempS = "Velnoria Measuring Board stopped responding, process terminated";
					
					richTextBoxProgress.AppendText(Environment.NewLine+TempS+Environment.NewLine);
					
					MainForm.F_CommToAppProg = false;
					buttonProg.Enabled = true;
					MessageBox.Show(TempS, "Application Update - Lost Connection", MessageBoxButtons.OK, MessageBoxIcon.Error);
					// Unlike state 100, this state ends the process and returns false instead of
					// looping back.
					AAutomate = 0;
					return false;
				default:
					
					TempS = "Application update error. Error code: 299."+Environment.NewLine+"Programming terminated.";
					
					richTextBoxProgress.AppendText(Environment.NewLine+TempS+Environment.NewLine);
					progressBarProgress.Style = ProgressBarStyle.Blocks;
					ShowPercent(0, S19.Application.AppCodeSize, false);
					labelPercent.Text = "";
					MainForm.F_CommToAppProg = false;
					buttonProg.Enabled = true;
					MessageBox.Show(TempS, "Application Update - Internal Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
			}
			return true;
			
		}

		/*---------------------------------------------------------------------------------------*/
		// Parse a reply from the Stream
		void Code186xParseReply(int ALen, byte ProtCode)
		{
			// Bytes are fed one at a time through a small state machine held in
			// Prog186x_MessageIndex, so a frame may be split across several calls. Index 0 waits
			// for sync, 1 reads the length, 2 reads the sub code, and from 3 upward come payload,
			// CRC and the final carriage return.
			if (ALen > 0)
			{
				byte TempB;
				for (int i = 0; i < ALen; i++)
				{
					TempB = CommRecBuf[i];
					switch (Prog186x_MessageIndex)
					{
						case 0: // Waiting for sync char
							break;
						case 1: // Length
							// The length counts the sync, length and sub code bytes plus the
							// payload, so any value below 3 cannot be a frame. The CRC is seeded
							// with the sync byte 0xA4 and the length byte.
							if (TempB >= 3)
							{
								Prog186x_MessageCRC = tCRC16.CalcByte(0, 0xA4);
								Prog186x_MessageCRC = tCRC16.CalcByte(Prog186x_MessageCRC, TempB);
								Prog186x_MessageLength = TempB;
								
								Prog186x_MessageIndex++;
							}
							else
								Prog186x_MessageIndex = 0;
							break;
						case 2: // Sub Code
							Prog186x_MessageCRC = tCRC16.CalcByte(Prog186x_MessageCRC, TempB);
							Prog186x_LowLevelMessageCode = TempB;
							Prog186x_MessageIndex++;
							break;
						default:
							if (Prog186x_MessageIndex < Prog186x_MessageLength)
							{ //Read first value, recalc CRC
								Prog186x_MessageCRC = tCRC16.CalcByte(Prog186x_MessageCRC, TempB);
								// Payload byte n is stored at buffer index n, because the index
								// starts at 3 for the first payload byte.
								Prog186x_MessageBuffer[Prog186x_MessageIndex - 3] = TempB;
								Prog186x_MessageIndex++;
							}
							else
								if (Prog186x_MessageIndex < Prog186x_MessageLength + 2) // Read CRC
							{
								// The two CRC bytes arrive high byte first. Two 8-bit shifts
								// within a ushort push out any value left from the last frame, so
								// it needs no reset.
								Prog186x_MessageReceivedCRC = (ushort)((Prog186x_MessageReceivedCRC << 8) + TempB);
								Prog186x_MessageBuffer[Prog186x_MessageIndex - 3] = TempB;
								Prog186x_MessageIndex++;
							}
							else
							{
								if (TempB == 0x0D) // We're expecting a Carriage Return
								{
									if (Prog186x_MessageReceivedCRC == Prog186x_MessageCRC)
									{
										// Example: a length byte of 8 gives 5 payload bytes, which
										// are a 4-byte serial and 1 data byte. That is the shape
										// of a serial request reply.
										Prog186x_MessageLength -= 3; // Only message, no Length/CRC
										// A frame is kept only if its sub code matches ProtCode,
										// it has the serial and at least one data byte, and the
										// previous message has been consumed. A frame arriving
										// while F_MessageRecived is still set is dropped.
										if ((Prog186x_LowLevelMessageCode == ProtCode)&& (Prog186x_MessageLength >= 5) && !ConnectionControl.F_MessageRecived)
										{
											// The first four payload bytes form the sender's
											// serial, big-endian.
											Prog186x_MessageSerial = Prog186x_MessageBuffer[0];
											Prog186x_MessageSerial <<= 8;
											Prog186x_MessageSerial += Prog186x_MessageBuffer[1];
											Prog186x_MessageSerial <<= 8;
											Prog186x_MessageSerial += Prog186x_MessageBuffer[2];
											Prog186x_MessageSerial <<= 8;
											Prog186x_MessageSerial += Prog186x_MessageBuffer[3];
											
											Prog186x_MessageLength-= 4;
											
											for (int x = 0; x < Prog186x_MessageLength;x++)
											{
												ConnectionControl.MessageData[x] = Prog186x_MessageBuffer[x+4];
											}
											ConnectionControl.MessageDataLength = (byte)Prog186x_MessageLength;
											
											ConnectionControl.F_MessageRecived = true;
										}
									}
									// The index is reset after any carriage return, whether the
									// CRC matched or not. Any other byte in that position also
									// drops the frame.
									Prog186x_MessageIndex = 0;
								}
								else
									Prog186x_MessageIndex = 0;
							}
							break;
					}
					
					// This runs after the switch, so a byte that reset a bad frame can itself
					// start a new one if it is 0xA4.
					if (Prog186x_MessageIndex == 0 && TempB == 0xA4) // Sync char
					{
						Prog186x_MessageIndex = 1;
					}
				}

			}	
		}

		/*---------------------------------------------------------------------------------------*/
		//ASerial = 0xFFFFFFFF : All
		void Send186xCmd(uint ASerial, byte[] ACommand, byte ALen, byte ProtCode)
		{
			int TempI = 0;
			ushort TempW = 0;
			ConnectionControl.SendCommand[TempI++] = 165;
			// This byte is the total frame size. Example: ALen 1 gives 12, which is 8 header
			// bytes, 1 command byte, 2 CRC bytes and the carriage return.
			ConnectionControl.SendCommand[TempI++] = (byte) (ALen+4+7);
			ConnectionControl.SendCommand[TempI++] = 164;
			ConnectionControl.SendCommand[TempI++] = ProtCode;
			// The target serial goes out big-endian; 0xFFFFFFFF addresses every board.
			ConnectionControl.SendCommand[TempI++] = (byte)((ASerial >> 24) & 0xFF);
			ConnectionControl.SendCommand[TempI++] = (byte)((ASerial >> 16) & 0xFF);
			ConnectionControl.SendCommand[TempI++] = (byte)((ASerial >> 8)  & 0xFF);
			ConnectionControl.SendCommand[TempI++] = (byte) (ASerial  & 0xFF);
			if (ALen > 0)
			{
				for(int i = 0; i < ALen ; i++)
				{
					ConnectionControl.SendCommand[TempI++] = ACommand[i];
				}
			} // Calc checksum from 0xA4
			// The CRC runs from index 4, that is over the serial and command bytes, and is
			// appended high byte first.
			for(int i = 4; i < TempI ; i++)
			{
				TempW = tCRC16.CalcByte(TempW, ConnectionControl.SendCommand[i]);
			}
			ConnectionControl.SendCommand[TempI++] = (byte) (TempW>>8);
			ConnectionControl.SendCommand[TempI++] = (byte) TempW;
			ConnectionControl.SendCommand[TempI++] = 0x0D;
			
			// Only the buffer and flags are set here. F_SendCommandReady marks the frame as ready
			// to go, and the stream-received flag is cleared for the next reply.
			ConnectionControl.F_SendCommandLen = (byte)TempI;
			ConnectionControl.F_SendCommandReady = true;
			
			ConnectionControl.Connection.F_TargetNotFound = false;
			
			LocalBusPacket.F_StreamReceived = false;
		}
		/*---------------------------------------------------------------------------------------*/
		//ASerial = 0xFFFFFFFF : All
		void Send186xLoadLine(uint ASerial, uint AAddress, byte ProtCode)
		{
			int TempI = 0;
			ushort TempW = 0;
			ConnectionControl.SendCommand[TempI++] = 165;
			// The size is fixed at 0x8D (141): 8 header bytes, command 0xFA, a line index, 128
			// data bytes, 2 CRC bytes and the carriage return.
			ConnectionControl.SendCommand[TempI++] = 0x8D;
			ConnectionControl.SendCommand[TempI++] = 164;
			ConnectionControl.SendCommand[TempI++] = ProtCode;
			ConnectionControl.SendCommand[TempI++] = (byte)((ASerial >> 24) & 0xFF);
			ConnectionControl.SendCommand[TempI++] = (byte)((ASerial >> 16) & 0xFF);
			ConnectionControl.SendCommand[TempI++] = (byte)((ASerial >> 8)  & 0xFF);
			ConnectionControl.SendCommand[TempI++] = (byte) (ASerial  & 0xFF);
			ConnectionControl.SendCommand[TempI++] = 0xFA;
			// The line index is bits 7 to 10 of the address. Example: 0x4180 >> 7 is 0x83, masked
			// to 3.
			ConnectionControl.SendCommand[TempI++] = (byte)((AAddress>>7)&0x0F);
			
			for(int i = 0; i < 128 ; i++)
			{
				byte TempB = 0xFF;
				// Bytes at or past AppCodeSize are sent as 0xFF, so the last line of the image is
				// padded to a full 128 bytes.
				if ((AAddress+i)<S19.Application.AppCodeSize)
				{
					TempB = S19.Data[AAddress+i];
				}
	
				ConnectionControl.SendCommand[TempI++] = TempB;
			} 
			
			// Calc checksum from 0xA4
			for(int i = 4; i < TempI ; i++)
			{
				// As in Send186xCmd, the CRC covers everything from the serial onward, including
				// the line index and data.
				TempW = tCRC16.CalcByte(TempW, ConnectionControl.SendCommand[i]);
			}
			
			ConnectionControl.SendCommand[TempI++] = (byte) (TempW>>8);
			ConnectionControl.SendCommand[TempI++] = (byte) TempW;
			ConnectionControl.SendCommand[TempI++] = 0x0D;
			
			ConnectionControl.F_SendCommandLen = (byte)TempI;
			ConnectionControl.F_SendCommandReady = true;
			
			ConnectionControl.Connection.F_TargetNotFound = false;
			
			LocalBusPacket.F_StreamReceived = false;
		}
	}
}
