/*
 * Runs a BLE data logger firmware update as a step-by-step state machine, and builds and parses
 * the framed messages used to talk to the board. Code1856Prog runs one step per call, chosen by
 * AAutomate. It returns true while steps remain and false once the process ends, so it has to be
 * called repeatedly. Each send step fills a command, clears ConnectionControl.F_MessageRecived and
 * starts the timer. The wait step after it then polls that flag, the reply fields and
 * ProgTimePassed. Code1857ParseReply fills ConnectionControl's reply fields from received bytes,
 * and Send1857Cmd and Send1857LoadLine build command frames into ConnectionControl.SendCommand.
 */
using System;
using System.Windows.Forms;


namespace DeviceMan
{
  public partial class FormAppProg : System.Windows.Forms.Form
  {
    #region Code 1856

    // Code 1856 App Prog Connection Stuff
    // ===================================

    private bool Code1856Prog()
    {
      string S;
      // Scratch command buffer, made fresh on every call. Only the first few bytes are filled for
      // each command, and each is passed on with an explicit length.
      byte[] TmpDataBuf = new byte[256];

      // AAutomate persists between calls and most steps advance it by one. Every path that returns
      // false first clears MainForm.F_CommToAppProg and re-enables buttonProg, so the UI is
      // released whichever way the process ends.
      switch (AAutomate)
      {
        case 0:
          ResetCommControl();

          richTextBoxProgress.Clear();

          // Only an image whose AppCode is 0x1856 is accepted. Anything else ends the process
          // before any message is sent to a board.
          if (S19.Application.AppCode != 0x1856)
          {
            S = "Unsupported firmware. Programming cancelled.";
            richTextBoxProgress.AppendText(Environment.NewLine + S + Environment.NewLine);

            // Fills the progress display to its full value for the cancelled run.
            ShowPercent(S19.Application.AppCodeSize, S19.Application.AppCodeSize, false);
            progressBarProgress.Style = ProgressBarStyle.Blocks;

            MainForm.F_CommToAppProg = false;
            buttonProg.Enabled = true;

            MessageBox.Show(S, "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Information);

            return false;
          }

          // A supported image goes straight to the connect steps at 10. Steps 1 to 7 are reached
          // only when a board reports the unprogrammed serial 0xFFFFFFFF in step 12.
          AIterations = 3;
          AAutomate = 10;
          break;

        case 1:
          // Asks for the date code and serial to assign. The dialog starts from the last date code
          // used and a serial of 0.
          FMicroLoggerSerial FRM = new FMicroLoggerSerial();

          FRM.DateCode = ProgDateCode;
          FRM.SerialNumber = 0;

          if (FRM.ShowDialog() != DialogResult.OK)
          {
            MainForm.F_CommToAppProg = false;
            buttonProg.Enabled = true;
            return false;
          }

          // ProgDateCode keeps the entered date code, so the next board's dialog starts from it.
          ProgDateCode = FRM.DateCode;
          Prog1856_DateCode = FRM.DateCode;
          Prog1856_SerialNumber = FRM.SerialNumber;

          S = "New board date code and serial will be: " +
              Prog1856_DateCode.ToString("D4") + "." + Prog1856_SerialNumber.ToString("D4") +
              "\r\nIs this correct?";
          if (MessageBox.Show(S, "Application Update - Confirm Serial Number",
                              MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
          {
            // Declining returns to step 0, which checks the firmware and reconnects. The dialog
            // then comes back if the board still has no serial.
            AAutomate = 0;
            break;
          }

          AAutomate += 1;
          break;


        // Find BLE device and set Serial Number, Date Code
        // ------------------------------------------------

        // Wait for new device
        case 2: 
          richTextBoxProgress.AppendText("Searching for a new BLE Data Logger...");

          progressBarProgress.Style = ProgressBarStyle.Marquee;

          AIterations = 3;
          AAutomate += 1;
          break;

        // Send 'New' command
        case 3:
          // 0xF8 sent to serial 0xFFFFFFFF addresses a board that has no serial yet. The reply
          // must carry that same serial to be accepted in step 4.
          TmpDataBuf[0] = 0xF8;
          Send1856Cmd(0xFFFFFFFF, TmpDataBuf, 1);
          // Cleared after the send, so only a reply that arrives from now on satisfies the wait
          // step.
          ConnectionControl.F_MessageRecived = false;

          ProgTimeSet();
          AAutomate += 1;
          break;

        // Wait for 'New' board and Serial Number
        case 4:
          // Board found
          if (ConnectionControl.F_MessageRecived &&
              ConnectionControl.MessageDataLength == 1 && ConnectionControl.MessageData[0] == 0xF8 &&
              Prog1856_MessageSerial == 0xFFFFFFFF)
          {
            richTextBoxProgress.AppendText(" Found" + Environment.NewLine);
            AAutomate += 1;
            break;
          }

          // Each timeout steps back one state to resend the command. With AIterations at 3 this
          // gives four attempts in all before step 100.
          if (ProgTimePassed(2000))
          {
            if (AIterations != 0)
            {
              AIterations -= 1;
              AAutomate -= 1;
            }
            else
            {
              AAutomate = 100;
            }
          }
          break;


        // Programming Serial Number, Date Code
        // ------------------------------------

        case 5:
          richTextBoxProgress.AppendText("Programming Serial Number...");

          AIterations = 3;
          AAutomate += 1;
          break;

        // Send command to set Serial Number
        case 6:
          // Command 0xFC carries the date code as 2 bytes, then the serial as 4 bytes, both most
          // significant first. Date code 1234 (0x04D2) and serial 7 give FC 04 D2 00 00 00 07.
          TmpDataBuf[0] = 0xFC;
          TmpDataBuf[1] = (byte)(Prog1856_DateCode >> 8);
          TmpDataBuf[2] = (byte)(Prog1856_DateCode);
          TmpDataBuf[3] = (byte)(Prog1856_SerialNumber >> 24);
          TmpDataBuf[4] = (byte)(Prog1856_SerialNumber >> 16);
          TmpDataBuf[5] = (byte)(Prog1856_SerialNumber >> 8);
          TmpDataBuf[6] = (byte)(Prog1856_SerialNumber);
          // Still addressed to 0xFFFFFFFF, because the board has no serial until this command
          // succeeds.
          Send1856Cmd(0xFFFFFFFF, TmpDataBuf, 7);
          ConnectionControl.F_MessageRecived = false;

          ProgTimeSet();
          AAutomate += 1;
          break;

        // Wait for reply
        case 7:
          if (ConnectionControl.F_MessageRecived && ConnectionControl.MessageDataLength == 2 &&
              ConnectionControl.MessageData[0] == 0xFC)
          {
            // Success needs status 0 and a reply that already carries the new serial. Any other
            // status with a 0xFC reply ends the process and is shown as error 56-<status>.
            if (ConnectionControl.MessageData[1] == 0 && Prog1856_MessageSerial == Prog1856_SerialNumber)
            {
              richTextBoxProgress.AppendText(" Success" + Environment.NewLine);
              // Goes back to step 10 so the board is reconnected under its new serial before
              // erasing.
              AAutomate = 10;
              break;
            }

            S = "Error Code: 56-" + ConnectionControl.MessageData[1].ToString();
            richTextBoxProgress.AppendText(" Error. " + S + Environment.NewLine);

            MainForm.F_CommToAppProg = false;
            buttonProg.Enabled = true;

            MessageBox.Show("Failed programming new serial number.\r\n" + S,
                            "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);

            return false;
          }

          // Assigning the serial gets a longer limit (5000) than the search (2000).
          if (ProgTimePassed(5000))
          {
            if (AIterations != 0)
            {
              AIterations -= 1;
              AAutomate -= 1;
            }
            else
            {
              // When the retries run out this counts as a lost connection (101), which ends the
              // process, unlike step 100.
              AAutomate = 101;
            }
          }
          break;


        // Erasing Board's Memory
        // ----------------------

        // Wait for logger
        case 10: 
          richTextBoxProgress.AppendText("Connecting to BLE Data Logger...");

          progressBarProgress.Style = ProgressBarStyle.Marquee;

          AIterations = 3;
          AAutomate += 1;
          break;

        // Send 'New' command
        case 11: 
          TmpDataBuf[0] = 0xF8;
          // Here 0xF8 is addressed to serial 0. The wait step accepts any reply with a non-zero
          // serial, so whichever board answers first is used.
          Send1856Cmd(0, TmpDataBuf, 1);
          ConnectionControl.F_MessageRecived = false;

          ProgTimeSet();
          AAutomate += 1;
          break;

        // Wait for Serial Number
        case 12:
          if (ConnectionControl.F_MessageRecived && ConnectionControl.MessageDataLength == 1 &&
              ConnectionControl.MessageData[0] == 0xF8 && Prog1856_MessageSerial != 0)
          {
            // 0xFFFFFFFF marks a board with no serial yet, which is sent to step 1 to have one
            // assigned. Any other serial is adopted for all later commands.
            if (Prog1856_MessageSerial != 0xFFFFFFFF)
            {
              Prog1856_SerialNumber = Prog1856_MessageSerial;
              richTextBoxProgress.AppendText(" Connected to S/N " +
                                             Prog1856_SerialNumber.ToString("D4") + Environment.NewLine);
              AAutomate = 15;
              break;
            }

            AAutomate = 1;
            break;
          }

          if (ProgTimePassed(2500))
          {
            if (AIterations != 0)
            {
              AIterations -= 1;
              AAutomate -= 1;
            }
            else
            {
              AAutomate = 100;
            }
          }
          break;

        // Send 'Erase' command
        case 15:
          richTextBoxProgress.AppendText("Erasing memory...");

          progressBarProgress.Style = ProgressBarStyle.Marquee;

          AIterations = 3;
          AAutomate += 1;
          break;
        case 16:
          TmpDataBuf[0] = 0xF9;
          // Erase command 0xF9, addressed to the serial adopted in step 12.
          Send1856Cmd(Prog1856_SerialNumber, TmpDataBuf, 1);
          ConnectionControl.F_MessageRecived = false;

          ProgTimeSet();
          AAutomate += 1;
          break;

        //  Wait for reply
        case 17:
          // Replies carrying any other serial are ignored, so a second board answering can only
          // lead to a timeout, not a false success.
          if (ConnectionControl.F_MessageRecived && ConnectionControl.MessageDataLength == 2 &&
              ConnectionControl.MessageData[0] == 0xF9 && Prog1856_MessageSerial == Prog1856_SerialNumber)
          {
            if (ConnectionControl.MessageData[1] == 0)
            {
              richTextBoxProgress.AppendText(" Success" + Environment.NewLine);
              AAutomate = 20;
              break;
            }

            S = "Error Code: 56-" + ConnectionControl.MessageData[1].ToString();
            richTextBoxProgress.AppendText(" Error. " + S + Environment.NewLine);

            MainForm.F_CommToAppProg = false;
            buttonProg.Enabled = true;

            MessageBox.Show("Failed erasing memory.\r\n" + S, "Application Update - Error",
                            MessageBoxButtons.OK, MessageBoxIcon.Stop);

            return false;
          }

          if (ProgTimePassed(2000))
          {
            if (AIterations != 0)
            {
              AIterations -= 1;
              AAutomate -= 1;
            }
            else
            {
              AAutomate = 101;
            }
          }
          break;



        // Programming Application
        // -----------------------

        case 20:
          // Send 'PrgApp' command
          richTextBoxProgress.AppendText("Programming application...");

          progressBarProgress.Style = ProgressBarStyle.Blocks;
          ShowPercent(0, S19.Application.AppCodeSize, false);

          // Programming starts at address 16384 (0x4000), so image bytes below it are never sent.
          ProgAddress = 16384;
          // AIterations counts timeouts for the current message. ProgBlockRetries counts failed
          // validations of the current 512-byte block. Both start at 3.
          AIterations = 3;
          ProgBlockRetries = 3;
          AAutomate += 1;
          break;
        case 21:
          // Loop for data loading
          if (((ProgAddress & 511) != 0) || ProgAddress < S19.Application.AppCodeSize)
          {
            Send1856LoadLine(Prog1856_SerialNumber, ProgAddress);
            ConnectionControl.F_MessageRecived = false;

            ProgTimeSet();
            AAutomate += 1;
            break;
          }

          // Application Programming Complete
          richTextBoxProgress.AppendText(" Complete" + Environment.NewLine);
          AAutomate = 30;
          break;
        // Wait for Code 250 Reply
        case 22:
          if (ConnectionControl.F_MessageRecived && ConnectionControl.MessageDataLength == 2 &&
              ConnectionControl.MessageData[0] == 0xFA && Prog1856_MessageSerial == Prog1856_SerialNumber)
          {
            // No error
            if (ConnectionControl.MessageData[1] == 0)
            {
              // Each acknowledged line advances 128 bytes. The percentage uses the size rounded up
              // to whole 512-byte blocks, so 16900 becomes 17408.
              ProgAddress += 128;
              ShowPercent(ProgAddress, ((S19.Application.AppCodeSize + 511) & 0xFFFFFE00), false);

              // After the fourth line of a block the address lands on a 512 boundary and the block
              // is validated in step 23. Otherwise the next line is sent.
              if ((ProgAddress & 511) == 0)
              {
                AAutomate += 1;
              }
              else
              {
                AAutomate -= 1;
              }

              // Resets the timeout count so every line gets its own three retries.
              AIterations = 3;
              break;
            }

            // Error detected
            S = "Error Code: 56-" + ConnectionControl.MessageData[1].ToString();
            richTextBoxProgress.AppendText(" Error. " + S + Environment.NewLine);

            MainForm.F_CommToAppProg = false;
            buttonProg.Enabled = true;

            MessageBox.Show("Failed programming application.\r\n" + S,
                            "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);

            return false;
          }

          // A timeout steps back to 21. That resends the same line, because ProgAddress moves only
          // on an acknowledged reply.
          if (ProgTimePassed(5000))
          {
            if (AIterations != 0)
            {
              AIterations -= 1;
              AAutomate -= 1;
            }
            else
            {
              AAutomate = 101;
            }
          }
          break;
        //  Send Code 251 for Validation
        case 23:
          TmpDataBuf[0] = 0xFB;
          // 0xFB carries the start of the block just written, as 3 bytes, most significant first.
          // After the block at 16384 the address is 16896, so the bytes are 00 40 00.
          TmpDataBuf[1] = (byte)((ProgAddress - 0x200) >> 16);
          TmpDataBuf[2] = (byte)((ProgAddress - 0x200) >> 8);
          TmpDataBuf[3] = (byte)(ProgAddress - 0x200);

          Send1856Cmd(Prog1856_SerialNumber, TmpDataBuf, 4);
          ConnectionControl.F_MessageRecived = false;

          ProgTimeSet();
          AAutomate += 1;
          break;
        // Wait Reply
        case 24:
          if (ConnectionControl.F_MessageRecived && ConnectionControl.MessageDataLength == 2 &&
              ConnectionControl.MessageData[0] == 0xFB && Prog1856_MessageSerial == Prog1856_SerialNumber)
          {
            // No error, continue loading
            if (ConnectionControl.MessageData[1] == 0)
            {
              // The next block starts with fresh validation retries.
              ProgBlockRetries = 3;
              AAutomate = 21;
              break;
            }

            // Reload the block while iterations remain
            if (ProgBlockRetries != 0)
            {
              // A non-zero status rewinds to the block start and resends its four lines. This
              // happens up to 3 more times per block before the process ends with an error.
              ProgBlockRetries -= 1;
              ProgAddress -= 0x200;
              AAutomate = 21;
              break;
            }

            // Error detected
            S = "Error Code: 56-" + ConnectionControl.MessageData[1].ToString();
            richTextBoxProgress.AppendText(" Error. " + S + Environment.NewLine);

            MainForm.F_CommToAppProg = false;
            buttonProg.Enabled = true;

            MessageBox.Show("Failed programming application.\r\n" + S,
                            "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);

            return false;
          }

          // A timeout steps back to 23, which resends only the validation request, not the block
          // data.
          if (ProgTimePassed(5000))
          {
            if (AIterations != 0)
            {
              AIterations -= 1;
              AAutomate -= 1;
            }
            else
            {
              AAutomate = 101;
            }
          }
          break;


        // App Programming Complete
        // ------------------------

        // Send restart Code
        case 30:
          richTextBoxProgress.AppendText("Restarting board...");
          AAutomate += 1;
          break;
        case 31:
          // Restart command 0xFF. No reply is checked, because step 32 only waits for the timer.
          TmpDataBuf[0] = 0xFF;
          Send1856Cmd(Prog1856_SerialNumber, TmpDataBuf, 1);
          ConnectionControl.F_MessageRecived = false;

          ProgTimeSet();
          AAutomate += 1;
          break;
        // Wait before finishing
        case 32:
          if (ProgTimePassed(1000))
          {
            richTextBoxProgress.AppendText(" Done");
            S = "Application update complete";
            richTextBoxProgress.AppendText(Environment.NewLine);

            ShowPercent(S19.Application.AppCodeSize, S19.Application.AppCodeSize, false);

            MainForm.F_CommToAppProg = false;
            buttonProg.Enabled = true;
            MessageBox.Show(S, "Application Update - Success",
                MessageBoxButtons.OK, MessageBoxIcon.Information);

            // When MainForm.F_BT_Opened is set, F_ReconnectReq is raised after a successful
            // update.
            if (MainForm.F_BT_Opened) F_ReconnectReq = true;
            // Success also returns false, because the process has ended.
            return false;
          }
          break;


        // Errors Return
        // -------------
        // No device connection
        case 100: 
          progressBarProgress.Style = ProgressBarStyle.Blocks;

          S = "BLE Data Logger not responding";
          richTextBoxProgress.AppendText(Environment.NewLine + S + Environment.NewLine);

          MessageBox.Show(S, "Application Update - No Connection", MessageBoxButtons.OK, MessageBoxIcon.Stop);
          // A board not found goes back to step 0 instead of ending. The firmware check is done
          // again and the search starts over.
          AAutomate = 0;
          // The method then returns true, so the next call begins again at step 0.
          break;

        // Lost connection
        case 101: 
          progressBarProgress.Style = ProgressBarStyle.Blocks;

          S = "BLE Data Logger stopped responding, process terminated";
          richTextBoxProgress.AppendText(Environment.NewLine + S + Environment.NewLine);

          MainForm.F_CommToAppProg = false;
          buttonProg.Enabled = true;
          MessageBox.Show(S, "Application Update - Lost Connection",
                                  MessageBoxButtons.OK, MessageBoxIcon.Stop);
          // Resets the step so the next run starts at step 0.
          AAutomate = 0;
          return false;


        // Unexpected Error
        default:
          // Reached for any AAutomate value without a case, for example 8, 13 or 25.
          S = "Application update error. Error code: 299." +
              Environment.NewLine + "Programming terminated.";
          richTextBoxProgress.AppendText(Environment.NewLine + S + Environment.NewLine);

          progressBarProgress.Style = ProgressBarStyle.Blocks;
          ShowPercent(0, S19.Application.AppCodeSize, false);
          labelPercent.Text = "";

          MainForm.F_CommToAppProg = false;
          buttonProg.Enabled = true;

          MessageBox.Show(S, "Application Update - Internal Error",
                          MessageBoxButtons.OK, MessageBoxIcon.Stop);

          return false;
      }


      // True tells the caller to run the next step.
      return true;
    }

    #endregion


    #region Local Communications

    /// <summary>
    /// Decodes bytes from CommRecBuf[0..ALen) one at a time. Prog1857_MessageIndex and the CRC
    /// fields persist between calls, so a frame split across reads is still assembled. The frame is
    /// 0xA4, a length L, a code byte, payload up to index L, 2 CRC bytes most significant first,
    /// then 0x0D.
    /// </summary>
    private void Code1857ParseReply(int ALen)
    {
      if (ALen <= 0)
      {
        return;
      }


      for (int Cnt = 0; Cnt < ALen; Cnt++)
      {
        byte B = CommRecBuf[Cnt];

        if (Prog1857_MessageIndex == 0)
        {
          if (B == 0xA4)
          {
            Prog1857_MessageIndex = 1;
          }
          continue;
        }

        if (Prog1857_MessageIndex == 1)
        {
          // A length below 3 cannot cover the start, length and code bytes, so the frame is
          // dropped. The CRC starts from 0 and includes the start and length bytes.
          if (B >= 3)
          {
            Prog1857_MessageCRC = tCRC16.CalcByte(0, 0xA4);
            Prog1857_MessageCRC = tCRC16.CalcByte(Prog1857_MessageCRC, B);

            Prog1857_MessageLength = (Int32)B;
            Prog1857_MessageIndex += 1;
            continue;
          }

          Prog1857_MessageIndex = 0;
          continue;
        }

        if (Prog1857_MessageIndex == 2)
        {
          Prog1857_MessageCRC = tCRC16.CalcByte(Prog1857_MessageCRC, B);
          Prog1857_LowLevelMessageCode = B;

          Prog1857_MessageIndex += 1;
          continue;
        }

        // Payload bytes sit at indexes 3 to L-1 and are stored from MessageBuffer[0]. For L = 8
        // that is 5 bytes.
        if (Prog1857_MessageIndex < Prog1857_MessageLength)
        {
          Prog1857_MessageCRC = tCRC16.CalcByte(Prog1857_MessageCRC, B);
          Prog1857_MessageBuffer[Prog1857_MessageIndex - 3] = B;

          Prog1857_MessageIndex += 1;
          continue;
        }

        if (Prog1857_MessageIndex < Prog1857_MessageLength + 2)
        {
          // Shifting two bytes through a 16-bit value leaves exactly the received CRC. The CRC
          // bytes also land in the buffer after the payload but are never copied out.
          Prog1857_MessageReceivedCRC = (UInt16)((Prog1857_MessageReceivedCRC << 8) + B);
          Prog1857_MessageBuffer[Prog1857_MessageIndex - 3] = B;

          Prog1857_MessageIndex += 1;
          continue;
        }

        // Only 0x0D after the CRC completes a frame. A frame whose CRC does not match is dropped
        // without notice.
        if (B == 0x0D)
        {
          if (Prog1857_MessageReceivedCRC == Prog1857_MessageCRC)
          {
            // Removes the start, length and code bytes, leaving the payload length.
            Prog1857_MessageLength -= 3;

            // A frame is delivered only if it has code 0xA8, at least 4 serial bytes plus one data
            // byte, and a cleared flag from the previous message. Otherwise it is discarded rather
            // than queued.
            if (Prog1857_LowLevelMessageCode == 0xA8 && Prog1857_MessageLength >= 5 &&
                ConnectionControl.F_MessageRecived == false)
            {
              // The serial comes from the first 4 payload bytes, most significant first, so 00 00
              // 00 07 gives 7.
              Prog1857_MessageSerial = Prog1857_MessageBuffer[0];
              Prog1857_MessageSerial <<= 8;
              Prog1857_MessageSerial += (uint)Prog1857_MessageBuffer[1];
              Prog1857_MessageSerial <<= 8;
              Prog1857_MessageSerial += (uint)Prog1857_MessageBuffer[2];
              Prog1857_MessageSerial <<= 8;
              Prog1857_MessageSerial += (uint)Prog1857_MessageBuffer[3];

              Prog1857_MessageLength -= 4;
              // The rest of the payload becomes the message data. For L = 9 that is 2 bytes, for
              // example FA 00 for an accepted line.
              for (int mIndex = 0; mIndex < Prog1857_MessageLength; mIndex++)
              {
                ConnectionControl.MessageData[mIndex] = Prog1857_MessageBuffer[mIndex + 4];
              }

              ConnectionControl.MessageDataLength = (byte)Prog1857_MessageLength;
              ConnectionControl.F_MessageRecived = true;
            }
          }

          Prog1857_MessageIndex = 0;
          continue;
        }

        // Ignore this message, a start byte begins a new one
        Prog1857_MessageIndex = 0;
        if (B == 0xA4)
        {
          Prog1857_MessageIndex = 1;
        }
      }
    }

    /// <summary>
    /// Builds a command frame in ConnectionControl.SendCommand: 0xA5, total length, 0xA4, 0xA8, the
    /// serial as 4 bytes most significant first, ALen command bytes, 2 CRC bytes, then 0x0D.
    /// </summary>
    private void Send1857Cmd(uint ASerial, byte[] ACommand, byte ALen)
    {
      int Index = 0;
      UInt16 Calculated_CRC = 0;

      ConnectionControl.SendCommand[Index++] = 0xA5;
      // ALen + 11 is the whole frame length: 4 header bytes, 4 serial bytes, ALen command bytes, 2
      // CRC bytes and the terminator. A 1-byte command gives 12.
      ConnectionControl.SendCommand[Index++] = (byte)(ALen + 4 + 7);
      ConnectionControl.SendCommand[Index++] = 0xA4;
      ConnectionControl.SendCommand[Index++] = 0xA8;

      ConnectionControl.SendCommand[Index++] = (byte)(ASerial >> 24);
      ConnectionControl.SendCommand[Index++] = (byte)(ASerial >> 16);
      ConnectionControl.SendCommand[Index++] = (byte)(ASerial >> 8);
      ConnectionControl.SendCommand[Index++] = (byte)(ASerial);

      if (ALen > 0)
      {
        for (int Cnt = 0; Cnt < ALen; Cnt++)
        {
          ConnectionControl.SendCommand[Index++] = ACommand[Cnt];
        }
      }

      // The CRC starts from 0 at index 4. It covers the serial and command bytes but none of the
      // four header bytes.
      for (int Cnt = 4; Cnt < Index; Cnt++)
      {
        Calculated_CRC = tCRC16.CalcByte(Calculated_CRC, ConnectionControl.SendCommand[Cnt]);
      }
      ConnectionControl.SendCommand[Index++] = (byte)(Calculated_CRC >> 8);
      ConnectionControl.SendCommand[Index++] = (byte)Calculated_CRC;

      ConnectionControl.SendCommand[Index++] = 0x0D;
      // The final Index equals the length written into the second byte.
      ConnectionControl.F_SendCommandLen = (byte)Index;

      // Marks the buffer ready to send. The target-not-found and stream-received flags are cleared
      // at the same moment, so they start fresh for this command.
      ConnectionControl.F_SendCommandReady = true;
      ConnectionControl.Connection.F_TargetNotFound = false;
      LocalBusPacket.F_StreamReceived = false;
    }

    /// <summary>
    /// Sends 128 image bytes starting at AAddress as a 0xFA command, in the same frame layout as
    /// Send1857Cmd.
    /// </summary>
    private void Send1857LoadLine(uint ASerial, uint AAddress)
    {
      int Index = 0;
      UInt16 Calculated_CRC = 0;

      ConnectionControl.SendCommand[Index++] = 0xA5;
      // 141 = 4 header bytes + 4 serial bytes + 0xFA + line number + 128 data bytes + 2 CRC bytes
      // + terminator.
      ConnectionControl.SendCommand[Index++] = 141;
      ConnectionControl.SendCommand[Index++] = 0xA4;
      ConnectionControl.SendCommand[Index++] = 0xA8;

      ConnectionControl.SendCommand[Index++] = (byte)(ASerial >> 24);
      ConnectionControl.SendCommand[Index++] = (byte)(ASerial >> 16);
      ConnectionControl.SendCommand[Index++] = (byte)(ASerial >> 8);
      ConnectionControl.SendCommand[Index++] = (byte)(ASerial);


      ConnectionControl.SendCommand[Index++] = 0xFA;
      // The line's place within its 512-byte block, 0 to 3. Address 16512 gives 16512 >> 7 = 129,
      // and 129 & 3 = 1.
      ConnectionControl.SendCommand[Index++] = (byte)((AAddress >> 7) & 3);
      for (int Cnt = 0; Cnt < 128; Cnt++)
      {
        byte B = 0xFF;

        // Bytes at or past AppCodeSize are sent as 0xFF, so the final line is still a full 128
        // bytes.
        if (((ulong)AAddress + (ulong)Cnt) < S19.Application.AppCodeSize)
        {
          B = S19.Data[(ulong)AAddress + (ulong)Cnt];
        }
        ConnectionControl.SendCommand[Index++] = B;
      }


      // Same CRC range as Send1857Cmd: from the serial through the last data byte.
      for (int Cnt = 4; Cnt < Index; Cnt++)
      {
        Calculated_CRC = tCRC16.CalcByte(Calculated_CRC, ConnectionControl.SendCommand[Cnt]);
      }
      ConnectionControl.SendCommand[Index++] = (byte)(Calculated_CRC >> 8);
      ConnectionControl.SendCommand[Index++] = (byte)Calculated_CRC;

      ConnectionControl.SendCommand[Index++] = 0x0D;
      ConnectionControl.F_SendCommandLen = (byte)Index;

      ConnectionControl.F_SendCommandReady = true;
      ConnectionControl.Connection.F_TargetNotFound = false;
      LocalBusPacket.F_StreamReceived = false;
    }

    #endregion
  }
}
