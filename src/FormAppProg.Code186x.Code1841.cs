/*
 * Drives firmware updates for two device families as step-by-step state machines, and holds the
 * framing, checksum and reply parsing for one of those families. Each programming method reads the
 * shared step number AAutomate, does one step such as sending a command or polling for a reply,
 * then moves AAutomate on. It returns false when the update ends. Outgoing frames are written into
 * ConnectionControl.SendCommand together with a length and a ready flag. Incoming bytes from
 * CommRecBuf are reassembled by Code1841ParseReply, checked by Code1841DecodeReply and reported as
 * flags on ConnectionControl.Connection, which Code1841Prog polls. Waits use ProgTimeSet before a
 * send and ProgTimePassed after it, and AIterations counts the retries that remain.
 */
using System;
using System.Windows.Forms;

namespace DeviceMan
{
  public partial class FormAppProg : Form
  {
    private static string ApdateFirmwareTitle = "Update Device Firmware";

    private static byte[] ACmd1820_ToProg = new byte[] { 0x0d, 0xa5, 0x05, 0xa4, 0x80, 0x0d };
    private static byte[] ACmd1820_Connect = new byte[] { 0xa5, 0x05, 0x2b, 0x91, 0x0d };
    private static byte[] ACmd1821_ToProg = new byte[] { 0x0d, 0xa5, 0x05, 0xa4, 0x81, 0x0d };
    private static byte[] ACmd1821_Connect = new byte[] { 0xa5, 0x05, 0x2b, 0x94, 0x0d };

    private static byte[] ACmd1820_Access = new byte[] { 0xa5, 0x05, 0x17, 0x54, 0x0d };
    private static byte[] ACmd1820_Prog = new byte[] { 0xa5, 0x05, 0xdf, 0xb4, 0x0d };

    private static byte[] ACmd1830_ToProg = new byte[] { 0x0d, 0xa5, 0x05, 0xa4, 0x90, 0x0d };
    private static byte[] ACmd1830_Connect = new byte[] { 0xa5, 0x05, 0x2b, 0x92, 0x0d };
    private static byte[] ACmd1831_ToProg = new byte[] { 0x0d, 0xa5, 0x05, 0xa4, 0xa0, 0x0d };
    private static byte[] ACmd1831_Connect = new byte[] { 0xa5, 0x05, 0x2b, 0x93, 0x0d };
    private static byte[] ACmd1832_ToProg = new byte[] { 0x0d, 0xa5, 0x05, 0xa4, 0x91, 0x0d };
    private static byte[] ACmd1832_Connect = new byte[] { 0xa5, 0x05, 0x2b, 0x95, 0x0d };
    private static byte[] ACmd1833_ToProg = new byte[] { 0x0d, 0xa5, 0x05, 0xa4, 0x92, 0x0d };
    private static byte[] ACmd1833_Connect = new byte[] { 0xa5, 0x05, 0x2b, 0x96, 0x0d };
    private static byte[] ACmd1830_Erase = new byte[] { 0xa5, 0x05, 0x7c, 0x14, 0x0d };
    private static byte[] ACmd1830_Exit = new byte[] { 0xa5, 0x05, 0xe7, 0xf8, 0x0d };
    private static byte[] ACmd1830_ToCANBusProg = new byte[] { 0xa5, 0x05, 0xa4, 0xa0, 0x0d };

    private static int Prog1830_MessageIndex = 0;
    private static int Prog1830_MessageLength = 0;
    private static byte[] Prog1830_MessageBuffer = new byte[20];

    private static byte[] ACmd1840_Connect = new byte[] { 0x01, 0x02 };

    private static byte Prog1840_MessageIndex = 0;
    private static byte Prog1840_MessageLength = 0;
    private static byte[] Prog1840_MessageBuffer = new byte[4];

    /// <summary>
    /// The 1856, 1857, 1858, 1859 and 186x groups each hold the same parser state: a running CRC
    /// and a received CRC, the frame position and length, the serial carried by a reply, a
    /// low-level message code and a 250-byte buffer, then the date code and serial for that model.
    /// </summary>
    private static ushort Prog1856_MessageCRC = 0;
    private static ushort Prog1856_MessageReceivedCRC = 0;
    private static int Prog1856_MessageIndex = 0;
    private static int Prog1856_MessageLength = 0;
    private static uint Prog1856_MessageSerial = 0;
    private static byte Prog1856_LowLevelMessageCode = 0;
    private static byte[] Prog1856_MessageBuffer = new byte[250];

    private static ushort Prog1856_DateCode = 0;
    private static uint Prog1856_SerialNumber = 0;

    private static ushort Prog1857_MessageCRC = 0;
    private static ushort Prog1857_MessageReceivedCRC = 0;
    private static int Prog1857_MessageIndex = 0;
    private static int Prog1857_MessageLength = 0;
    private static uint Prog1857_MessageSerial = 0;
    private static byte Prog1857_LowLevelMessageCode = 0;
    private static byte[] Prog1857_MessageBuffer = new byte[250];

    private static ushort Prog1857_DateCode = 0;
    private static uint Prog1857_SerialNumber = 0;

    private static ushort Prog1858_MessageCRC = 0;
    private static ushort Prog1858_MessageReceivedCRC = 0;
    private static int Prog1858_MessageIndex = 0;
    private static int Prog1858_MessageLength = 0;
    private static uint Prog1858_MessageSerial = 0;
    private static byte Prog1858_LowLevelMessageCode = 0;
    private static byte[] Prog1858_MessageBuffer = new byte[250];

    private static ushort Prog1858_DateCode = 0;
    private static uint Prog1858_SerialNumber = 0;

    private static ushort Prog1859_MessageCRC = 0;
    private static ushort Prog1859_MessageReceivedCRC = 0;
    private static int Prog1859_MessageIndex = 0;
    private static int Prog1859_MessageLength = 0;
    private static uint Prog1859_MessageSerial = 0;
    private static byte Prog1859_LowLevelMessageCode = 0;
    private static byte[] Prog1859_MessageBuffer = new byte[250];

    private static ushort Prog1859_DateCode = 0;
    private static uint Prog1859_SerialNumber = 0;

    /// <summary>
    /// Code186xProg reads Prog186x_MessageSerial as the serial of the board that answered and
    /// compares it with the address it sent to. Prog186x_SerialNumber is the target board's serial.
    /// It comes from the dialog in state 1 or from the connect reply in state 12, and it addresses
    /// every command after the connect.
    /// </summary>
    private static ushort Prog186x_MessageCRC = 0;
    private static ushort Prog186x_MessageReceivedCRC = 0;
    private static int Prog186x_MessageIndex = 0;
    private static int Prog186x_MessageLength = 0;
    private static uint Prog186x_MessageSerial = 0;
    private static byte Prog186x_LowLevelMessageCode = 0;
    private static byte[] Prog186x_MessageBuffer = new byte[250];

    private static ushort Prog186x_DateCode = 0;
    private static uint Prog186x_SerialNumber = 0;

    /// <summary>
    /// Send1841Cmd reads the first byte as the payload length, so this frame carries the one-byte
    /// payload 0x02.
    /// </summary>
    private static byte[] ACmd1841_Connect = new byte[] { 0x01, 0x02 };

    /// <summary>
    /// Reassembly state for Code1841ParseReply, kept between calls so that a frame split across
    /// reads is still completed. Index 0 means hunting for the header, 1 means the next byte is the
    /// length, and 2 and up means payload and CRC are being stored. The 4-byte buffer fits the
    /// largest accepted payload of 2 bytes plus 2 CRC bytes.
    /// </summary>
    private static byte Prog1841_MessageIndex = 0;
    private static byte Prog1841_MessageLength = 0;
    private static byte[] Prog1841_MessageBuffer = new byte[4];

    public delegate void DataSendDelegate(byte[] ABuffer, int ALength);
    public delegate bool IsConnectedDelegate();

    /// <summary>
    /// Runs the 186x bootloader sequence from the step in AAutomate. The steps are: firmware check,
    /// optional date and serial assignment for a board that answers as 0xffffffff, connect, erase,
    /// write in 2048-byte blocks with a CRC check after each block, then start the application.
    /// ProtCode is passed to every send, HardwareName appears only in messages, and AppStartAddress
    /// is where writing begins. Returns false when the update finishes or is given up, and true
    /// otherwise, including after a no-response error.
    /// </summary>
    private bool Code186xProg(byte ProtCode, string HardwareName, uint AppStartAddress)
    {
      string AMessage;
      bool F_ContinueProg = true;
      // Scratch command buffer reused by every send step; each step fills only its first few bytes
      // and passes that count with it.
      byte[] ACmd = new byte[0x100];

      while (F_ContinueProg)
      {//Really a 'while' loop done each time through the Automation
        // Cleared on each pass so the loop ends after one step, unless that step sets it again to
        // run the next step in this same call.
        F_ContinueProg = false;

        switch (AAutomate)
        {
          case 0:
            ResetCommControl();
            richTextBoxProgress.Clear();
            //Verify correct firmware here
            if ((S19.Application.AppCode & 0xfff0) != 0x1860)//Micrologger 4 (1864 or 1865)
            {
              AMessage = "Unsupported firmware. Programming cancelled.";
              richTextBoxProgress.AppendText(Environment.NewLine + AMessage + Environment.NewLine);
              ShowPercent(S19.Application.AppCodeSize, S19.Application.AppCodeSize, false);
              progressBarProgress.Style = ProgressBarStyle.Blocks;

              // Clearing F_CommToAppProg and re-enabling buttonProg is the exit sequence shared by
              // every branch that ends this method.
              MainForm.F_CommToAppProg = false;
              buttonProg.Enabled = true;
              MessageBox.Show(AMessage, "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
              return false;
            }
            // Goes straight to the addressed connect at state 10; states 1 to 7 run only after
            // that connect finds a board answering as 0xffffffff.
            AIterations = 3; //Initial connect timeouts
            AAutomate = 10; //Skip the initial connection sequence
            break;

          case 1:
            // Asks for the date code and serial to give the board that answered as 0xffffffff;
            // cancelling the dialog ends the update.
            FMicroLoggerSerial SerialForm = new FMicroLoggerSerial();
            SerialForm.DateCode = ProgDateCode;
            SerialForm.SerialNumber = 0;
            if (SerialForm.ShowDialog() != DialogResult.OK)
            {
              MainForm.F_CommToAppProg = false;
              buttonProg.Enabled = true;
              return false;
            }

            ProgDateCode = SerialForm.DateCode;
            // The entered date code is kept in ProgDateCode to prefill the next dialog, and in
            // Prog186x_DateCode for the command built in state 6.
            Prog186x_DateCode = SerialForm.DateCode;
            Prog186x_SerialNumber = SerialForm.SerialNumber;


            // D4 pads each number to four digits, so date 123 and serial 45 read as 0123.0045.
            // Answering No returns to state 0, which repeats the firmware check and reconnects
            // before asking again.
            AMessage = "New date code and serial number is: " + Prog186x_DateCode.ToString("D4") + "." + Prog186x_SerialNumber.ToString("D4") + "\r\nIs this correct?";
            if (MessageBox.Show(AMessage, "Application Update - Confirm Serial Number", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
            {
              AAutomate = 0;
            }
            else
            {
              AAutomate++;
            }
            break;

          case 2:
            richTextBoxProgress.AppendText("Searching for a new " + HardwareName + "...");
            progressBarProgress.Style = ProgressBarStyle.Marquee;
            AAutomate++;
            break;

          case 3:
            // Sent to the all-ones address, which state 4 also requires in the reply, so only a
            // board answering as 0xffffffff is accepted here.
            ACmd[0] = 0xf8;//DEBUG_Bootload_Connect
            Send186xCmd(0xffffffff, ACmd, 1, ProtCode);
            // Cleared so that the following step waits for a fresh reply rather than one left over
            // from an earlier command.
            ConnectionControl.F_MessageRecived = false;
            // Marks the start of the wait that ProgTimePassed measures in the following step.
            ProgTimeSet();
            AAutomate++;
            break;
          case 4:
            if (ConnectionControl.F_MessageRecived &&
                ConnectionControl.MessageDataLength == 1 &&
                ConnectionControl.MessageData[0] == 0xf8 &&
                Prog186x_MessageSerial == 0xffffffff)
            {
              richTextBoxProgress.AppendText(" Found" + Environment.NewLine);
              F_ContinueProg = true;
              AAutomate++;
            }
            else
            {
              // Only one attempt is made here; after 2000 ms without a reply the update goes to
              // the no-response state 100.
              if (ProgTimePassed(2000))
              {
                AAutomate = 100; //ERROR - Failed waiting for board at startup AAutomate=100
              }
            }
            break;

          case 5:
            richTextBoxProgress.AppendText("Programming Serial Number...");
            AAutomate++;
            break;
          case 6:
            ACmd[0] = 0xfc;//DEBUG_Bootload_SetMLSerial   
            // The date code is sent high byte first, then the 32-bit serial high byte first. Date
            // 0x0801 with serial 1234 (0x000004D2) gives 08 01 00 00 04 D2 after the command byte,
            // 7 bytes in all.
            ACmd[1] = (byte)(Prog186x_DateCode >> 8);
            ACmd[2] = (byte)Prog186x_DateCode;
            ACmd[3] = (byte)(Prog186x_SerialNumber >> 24);
            ACmd[4] = (byte)(Prog186x_SerialNumber >> 16);
            ACmd[5] = (byte)(Prog186x_SerialNumber >> 8);
            ACmd[6] = (byte)(Prog186x_SerialNumber);
            // Still addressed to 0xffffffff, because that is the serial the board reported in
            // state 4.
            Send186xCmd(0xffffffff, ACmd, 7, ProtCode);
            ConnectionControl.F_MessageRecived = false;
            ProgTimeSet();
            AAutomate++;
            break;
          case 7:
            if (ConnectionControl.F_MessageRecived &&
                ConnectionControl.MessageDataLength == 2 &&
                ConnectionControl.MessageData[0] == 0xfc)//DEBUG_Bootload_SetMLSerial
            {
              // Success needs status byte 0 and a reply already carrying the new serial. Any other
              // status ends the update and shows that number.
              if (ConnectionControl.MessageData[1] == 0 && Prog186x_MessageSerial == Prog186x_SerialNumber)
              {
                richTextBoxProgress.AppendText(" Success" + Environment.NewLine);
                F_ContinueProg = true;
                // Returns to the addressed connect, where the board now reports its new serial and
                // state 12 moves on to the erase.
                AAutomate = 10; //Skip the second connection sequence (not needed since we know the serial number)
              }
              else
              {
                AMessage = "Error Code: 186x-" + ConnectionControl.MessageData[1].ToString();
                richTextBoxProgress.AppendText(" Error. " + AMessage + Environment.NewLine);
                MainForm.F_CommToAppProg = false;
                buttonProg.Enabled = true;
                MessageBox.Show("Failed programming new serial number.\r\n" + AMessage, "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
              }
            }
            else
            {
              // A 5000 ms silence here counts as no response and is not retried.
              if (ProgTimePassed(5000))
              {
                AAutomate = 100; //ERROR - Failed waiting for board Connect. AAutomate=100
              }
            }
            break;

          case 10:
            richTextBoxProgress.AppendText("Connecting to " + HardwareName + "...");
            progressBarProgress.Style = ProgressBarStyle.Marquee;
            // Fifteen retries of 2500 ms each, plus the first attempt, give the addressed connect
            // up to about 40 seconds.
            AIterations = 15;
            AAutomate++;
            break;
          case 11:
            ACmd[0] = 0xf8;//DEBUG_Bootload_Connect
            // Sent to address 0, unlike the all-ones address in state 3; state 12 then accepts any
            // reply with a nonzero serial.
            Send186xCmd(0x00000000, ACmd, 1, ProtCode);
            ConnectionControl.F_MessageRecived = false;
            ProgTimeSet();
            AAutomate++;
            break;
          case 12:
            if (ConnectionControl.F_MessageRecived &&
                ConnectionControl.MessageDataLength == 1 &&
                ConnectionControl.MessageData[0] == 0xf8 &&//DEBUG_Bootload_Connect
                Prog186x_MessageSerial != 0)
            {
              // A board with a real serial becomes the target and the flow skips to erasing. A
              // board reporting 0xffffffff is sent to the date and serial dialog in state 1
              // instead.
              if (Prog186x_MessageSerial != 0xffffffff)
              {
                Prog186x_SerialNumber = Prog186x_MessageSerial;
                richTextBoxProgress.AppendText(" Connected to S/N " + Prog186x_SerialNumber.ToString("D4") + Environment.NewLine);
                F_ContinueProg = true;
                AAutomate = 15; //Skip the second connection sequence, since we are ready to progam
              }
              else
              {
                AAutomate = 1; //Goto date/serial entry (Initial Connect timeout)
              }
            }
            else
            {
              if (ProgTimePassed(2500))
              {
                if (AIterations > 0)
                {
                  AIterations--;
                  // Stepping back one state resends the connect and restarts the timer.
                  AAutomate--;
                }
                else
                {
                  AAutomate = 100; //ERROR - Failed waiting for board Connect at startup AAutomate=100
                }
              }
            }
            break;

          case 15:
            richTextBoxProgress.AppendText("Erasing memory...");
            progressBarProgress.Style = ProgressBarStyle.Marquee;
            // Five retries of 2000 ms for the erase reply. When they run out, the flow returns to
            // state 10 to reconnect instead of failing.
            AIterations = 5;
            AAutomate++;
            break;
          case 16:
            ACmd[0] = 0xf9;//DEBUG_Bootload_EraseFirmware
            Send186xCmd(Prog186x_SerialNumber, ACmd, 1, ProtCode);
            ConnectionControl.F_MessageRecived = false;
            ProgTimeSet();
            AAutomate++;
            break;
          case 17:
            if (ConnectionControl.F_MessageRecived &&
                ConnectionControl.MessageDataLength == 2 &&
                ConnectionControl.MessageData[0] == 0xf9 &&//DEBUG_Bootload_EraseFirmware
                Prog186x_MessageSerial == Prog186x_SerialNumber)
            {
              if (ConnectionControl.MessageData[1] == 0)
              {
                richTextBoxProgress.AppendText(" Success" + Environment.NewLine);
                F_ContinueProg = true;
                AAutomate = 20;
              }
              else
              {
                AMessage = "Error Code: 186x-" + ConnectionControl.MessageData[1].ToString();
                richTextBoxProgress.AppendText(" Error. " + AMessage + Environment.NewLine);
                MainForm.F_CommToAppProg = false;
                buttonProg.Enabled = true;
                MessageBox.Show("Failed erasing memory.\r\n" + AMessage, "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
              }
            }
            else
            {
              if (ProgTimePassed(2000))
              {
                if (AIterations > 0)
                {
                  AIterations--;
                  AAutomate--;
                }
                else
                {
                  richTextBoxProgress.AppendText(" Lost connection" + Environment.NewLine);
                  // Going back to state 10 reconnects, erases again and restarts writing from
                  // AppStartAddress, because states 15 and 20 reset their counters and the
                  // address.
                  AAutomate = 10;
                }
              }
            }
            break;

          case 20:
            richTextBoxProgress.AppendText("Programming application...");
            progressBarProgress.Style = ProgressBarStyle.Blocks;
            ShowPercent(0, S19.Application.AppCodeSize, false);

            ProgAddress = AppStartAddress;
            // Ten retries shared by the whole write pass; within the pass nothing refills this
            // count, so lines that succeed do not restore it.
            AIterations = 10;
            AAutomate++;
            break;
          case 21:
            // Writing stops only at a 2048-byte boundary at or past AppCodeSize, so the last block
            // is completed and CRC-checked even if the image ends partway through it. With
            // AppCodeSize 0x1234, writing ends at 0x1800.
            if ((ProgAddress & 0x7ff) == 0 && ProgAddress >= S19.Application.AppCodeSize)
            {
              richTextBoxProgress.AppendText(" Complete" + Environment.NewLine);
              AAutomate = 30;
            }
            else
            {
              // State 22 advances the address by 128 for each accepted line, so 16 lines make up
              // one 2048-byte block.
              Send186xLoadLine(Prog186x_SerialNumber, ProgAddress, ProtCode);
              ConnectionControl.F_MessageRecived = false;
              ProgTimeSet();
              AAutomate++;
            }
            break;
          case 22:
            if (ConnectionControl.F_MessageRecived &&
                ConnectionControl.MessageDataLength == 2 &&
                ConnectionControl.MessageData[0] == 0xfa &&
                Prog186x_MessageSerial == Prog186x_SerialNumber)
            {
              if (ConnectionControl.MessageData[1] == 0)
              {
                // From 0x1F80 the next address is 0x2000, whose low 11 bits are zero, so the block
                // 0x1800 to 0x1FFF goes to the CRC check. From 0x1F00 the result 0x1F80 loops back
                // to state 21 for the next line.
                ProgAddress += 128;
                // The denominator is AppCodeSize rounded up to a whole block, so 0x1234 becomes
                // 0x1800. This matches where writing stops, so the bar can reach 100%.
                ShowPercent(ProgAddress, (S19.Application.AppCodeSize + 0x7ff) & 0xfffff800, false);

                if ((ProgAddress & 0x7ff) == 0)
                {
                  AAutomate++; //One block done, goto verify
                }
                else
                {
                  AAutomate--;
                }
                // Set in both branches so the next line or the CRC check is sent in this same call
                // instead of waiting for another call.
                F_ContinueProg = true; //Immediate send the data/verification sequence
              }
              else
              {
                AMessage = "Error Code: 186x-" + ConnectionControl.MessageData[1].ToString();
                richTextBoxProgress.AppendText(" Error. " + AMessage + Environment.NewLine);
                MainForm.F_CommToAppProg = false;
                buttonProg.Enabled = true;
                MessageBox.Show("Failed programming application.\r\n" + AMessage, "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
              }
            }
            else
            {
              if (ProgTimePassed(5000))
              {
                if (AIterations > 0)
                {
                  AIterations--;
                  // A line that times out restarts its whole block: 0x1A80 masks to 0x1800, and
                  // all 16 lines of that block are written again.
                  ProgAddress &= 0xfffff800;//Re-start at the beginning of the block
                  AAutomate--;
                }
                else
                {
                  richTextBoxProgress.AppendText(" Lost connection" + Environment.NewLine);
                  AAutomate = 10;
                }
              }
            }
            break;

          case 23:
            ACmd[0] = 0xfb;//DEBUG_Bootload_CheckBlockCRC
            // The check names the block just finished, ProgAddress minus 0x800, high byte first;
            // at ProgAddress 0x2000 that is 0x00001800.
            ACmd[1] = (byte)((ProgAddress - 0x800) >> 24);
            ACmd[2] = (byte)((ProgAddress - 0x800) >> 16);
            ACmd[3] = (byte)((ProgAddress - 0x800) >> 8);
            ACmd[4] = (byte)(ProgAddress - 0x800);
            Send186xCmd(Prog186x_SerialNumber, ACmd, 5, ProtCode);
            ConnectionControl.F_MessageRecived = false;
            ProgTimeSet();
            AAutomate++;
            break;
          case 24:
            if (ConnectionControl.F_MessageRecived &&
                ConnectionControl.MessageDataLength == 2 &&
                ConnectionControl.MessageData[0] == 0xfb &&//DEBUG_Bootload_CheckBlockCRC    
                Prog186x_MessageSerial == Prog186x_SerialNumber)
            {
              // A nonzero status backs up one block so that state 21 rewrites it; status 0 carries
              // on from the current address.
              if (ConnectionControl.MessageData[1] != 0)
              {
                ProgAddress -= 0x800; //Bad block, back up and re-do that section
              }
              F_ContinueProg = true;
              AAutomate = 21;
            }
            else
            {
              if (ProgTimePassed(5000))
              {
                // A missing CRC answer after 5000 ms is handled the same way as a failed check,
                // and the block is written again.
                ProgAddress -= 0x800; //Bad block, back up and re-do that section
                AAutomate = 21;
              }
            }
            break;

          case 30:
            richTextBoxProgress.AppendText("Restarting board...");
            AAutomate++;
            break;
          case 31:
            ACmd[0] = 0xff;//DEBUG_Bootload_RunApp
            Send186xCmd(Prog186x_SerialNumber, ACmd, 1, ProtCode);
            ConnectionControl.F_MessageRecived = false;
            ProgTimeSet();
            AAutomate++;
            break;
          case 32:
            // No reply is awaited for the run command; the method waits 1000 ms and then reports
            // success.
            if (ProgTimePassed(1000))
            {
              richTextBoxProgress.AppendText(" Done");
              AMessage = "Application update complete";
              richTextBoxProgress.AppendText(Environment.NewLine);
              ShowPercent(S19.Application.AppCodeSize, S19.Application.AppCodeSize, false);
              MainForm.F_CommToAppProg = false;
              buttonProg.Enabled = true;
              MessageBox.Show(AMessage, "Application Update - Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
              // When MainForm.F_BT_Opened is set, F_ReconnectReq is raised for code outside this
              // method to act on.
              if (MainForm.F_BT_Opened)
              {
                F_ReconnectReq = true;
              }
              return false;
            }
            break;

          case 100:
            progressBarProgress.Style = ProgressBarStyle.Blocks;
            AMessage = HardwareName + " not responding";
            richTextBoxProgress.AppendText(Environment.NewLine + AMessage + Environment.NewLine);
            MessageBox.Show(AMessage, "Application Update - No Connection", MessageBoxButtons.OK, MessageBoxIcon.Error);
            // Unlike the other failures, this step neither clears F_CommToAppProg nor re-enables
            // the button, and the method returns true. The next call therefore starts over at
            // state 0 with the firmware check.
            AAutomate = 0;  //Clear the flag for a sub-state machine
            break;

          default:
            // Reached for any AAutomate value without a case, such as 8, 13 or 25, and it ends the
            // update.
            AMessage = "Application update error. Error code: 299." + Environment.NewLine + "Programming terminated.";
            richTextBoxProgress.AppendText(Environment.NewLine + AMessage + Environment.NewLine);
            progressBarProgress.Style = ProgressBarStyle.Blocks;
            ShowPercent(0, S19.Application.AppCodeSize, false);
            labelPercent.Text = "";
            MainForm.F_CommToAppProg = false;
            buttonProg.Enabled = true;
            MessageBox.Show(AMessage, "Application Update - Internal Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }//switch (AAutomate)
      }//while (F_ContinueProg)

      return true;
    }

    /// <summary>
    /// Wraps a length-prefixed command as header, length, payload, then a CRC16 over header, length
    /// and payload, high byte first. ACmd[0] is the payload length and the payload follows it, so
    /// ACmd1841_Connect {0x01, 0x02} becomes a 5-byte frame: header, 0x01, 0x02, CRC high, CRC low.
    /// The ready flag is raised only after the buffer and its length are complete.
    /// </summary>
    private void Send1841Cmd(byte[] ACmd)
    {
      ushort ACheckSum = 0;
      byte ALen = ACmd[0];

      ACheckSum = tCRC16.CalcByte(ACheckSum, ACmd1841_Header); //1841 header
      ConnectionControl.SendCommand[0] = ACmd1841_Header;
      ACheckSum = tCRC16.CalcByte(ACheckSum, ALen);
      ConnectionControl.SendCommand[1] = ALen;

      // With length 0 the loop is skipped, and the frame is just header, zero length and CRC, 4
      // bytes.
      if (ALen > 0)
      {
        for (byte AIndex = 0; AIndex < ALen; AIndex++)
        {
          byte AData = ACmd[AIndex + 1];
          ACheckSum = tCRC16.CalcByte(ACheckSum, AData);
          ConnectionControl.SendCommand[AIndex + 2] = AData;
        }
      }
      ConnectionControl.SendCommand[ALen + 2] = (byte)(ACheckSum >> 8);
      ConnectionControl.SendCommand[ALen + 3] = (byte)(ACheckSum);
      ConnectionControl.F_SendCommandLen = (byte)(ALen + 4);
      ConnectionControl.F_SendCommandReady = true;
    }
    /// <summary>
    /// Checks the frame that Code1841ParseReply has just collected and turns it into flags on
    /// ConnectionControl.Connection. The CRC is recomputed from the receive header constant, the
    /// length and the payload. It must equal the two bytes stored after the payload, high byte
    /// first. On a mismatch the frame is dropped silently and no flag changes, so the waiting step
    /// in Code1841Prog times out and resends.
    /// </summary>
    private void Code1841DecodeReply()
    {
      ushort ACheckSum = 0;
      byte AMsgLength = Prog1841_MessageLength;

      ACheckSum = tCRC16.CalcByte(ACheckSum, AMes1841_Header); //1841 header
      ACheckSum = tCRC16.CalcByte(ACheckSum, AMsgLength); 

      if (AMsgLength > 0)
      {
        for (byte AIndex = 0; AIndex < AMsgLength; AIndex++)
        {
          ACheckSum = tCRC16.CalcByte(ACheckSum, Prog1841_MessageBuffer[AIndex]); 
        }
      }
      if ((byte)(ACheckSum >> 8) != Prog1841_MessageBuffer[AMsgLength])
      {
        return;
      }
      if ((byte)ACheckSum != Prog1841_MessageBuffer[AMsgLength + 1])
      {
        return;
      }

      // Other one-byte payloads are ignored.
      if (AMsgLength == 0x1)
      {
        if (Prog1841_MessageBuffer[0] == 0x02)
        {
          ConnectionControl.Connection.F_ConnAck = true;//Connect Ack
        }
      }
      else if (AMsgLength == 0x2)
      {
        // Two-byte payloads carry the command being answered and its status, where 0 means
        // success; unknown command codes are ignored.
        byte ARspCode = Prog1841_MessageBuffer[0];
        byte AErrorCode = Prog1841_MessageBuffer[1];

        if (ARspCode == 0x03)//WRITE_DATA
        {
          if (AErrorCode == 0)
          {
            ConnectionControl.Connection.F_WriteDataAck = true;//Write Data Ack
          }
          else 
          {
            ConnectionControl.Connection.F_ProgFlashError = true;//Program Flash Error
          }
          // ErrorNum is stored on success as well, so it holds the last status whatever its value.
          ConnectionControl.Connection.ErrorNum = AErrorCode;
        }
        else if (ARspCode == 0x04)//CHECK_APP
        {
          if (AErrorCode == 0)
          {
            ConnectionControl.Connection.F_AppCheckAck = true;//Program Check Ack
          }
          else
          {
            ConnectionControl.Connection.F_AppCheckError = true;//Program Check Error
          }
          ConnectionControl.Connection.ErrorNum = AErrorCode;
        }
      }
    }
    /// <summary>
    /// Feeds the ALen newly received bytes of CommRecBuf through a byte-at-a-time frame assembler
    /// whose position lives in Prog1841_MessageIndex, so a frame may span several calls. Once the
    /// header, the length and length + 2 further bytes (payload and CRC) have arrived, the index
    /// resets and Code1841DecodeReply runs.
    /// </summary>
    private void Code1841ParseReply(int ALen)
    {
      if (ALen > 0)
      {
        for (int m = 0; m < ALen; m++)
        {
          byte data = CommRecBuf[m];
          if (Prog1841_MessageIndex == 1) //Waiting for MESSAGE LENGTH
          {
            // Only lengths 1 and 2 are accepted, which keeps payload plus CRC within the 4-byte
            // buffer; any other value drops the frame.
            if (data >= 1 && data <= 2) //MESSAGE LENGTH must be in 1-2
            {
              Prog1841_MessageLength = data;
              Prog1841_MessageIndex++;
              continue;
            }
            // After this reset the byte still falls through to the header test below, so a
            // rejected byte equal to the header starts a new frame.
            Prog1841_MessageIndex = 0; //Back to zero
          }
          else if (Prog1841_MessageIndex > 1)
          {
            // Stored bytes run from index 2 to length + 3. For length 2, indexes 2 to 5 fill
            // buffer slots 0 to 3 (two payload bytes, CRC high, CRC low), and reaching index 6
            // triggers decoding.
            if (Prog1841_MessageIndex < (Prog1841_MessageLength + 4))
            {
              Prog1841_MessageBuffer[Prog1841_MessageIndex - 2] = data;
              if (++Prog1841_MessageIndex >= (Prog1841_MessageLength + 4))
              {
                Prog1841_MessageIndex = 0;
                Code1841DecodeReply();
              }
              continue;
            }
            Prog1841_MessageIndex = 0; //Back to zero
          }
          if (data == AMes1841_Header) //Found the message type
          {
            Prog1841_MessageIndex = 1;
          }
        }//for (int m = 0; m < ALen; m++)
      }
    }

    /// <summary>
    /// Builds a 73-byte write frame: header, length 69 (command, 4 address bytes, 64 data bytes),
    /// command 0x03, the device address, 64 image bytes, and a CRC16 over everything before it. The
    /// address sent is BOOTLOADER_184x_FLASHSTART plus AAddress, but the data comes from S19.Data
    /// at AAddress itself, so S19.Data must hold at least AAddress + 64 bytes.
    /// </summary>
    private void Send1841DataLine(uint AAddress)
    {
      ushort ACheckSum = 0;
      ConnectionControl.SendCommand[0] = ACmd1841_Header; //1841 header

      ConnectionControl.SendCommand[1] = 1 + 4 + 64;

      ConnectionControl.SendCommand[2] = 0x03;

      uint AAddressBoot = BOOTLOADER_184x_FLASHSTART + AAddress;
      ConnectionControl.SendCommand[3] = (byte)(AAddressBoot >> 24);
      ConnectionControl.SendCommand[4] = (byte)(AAddressBoot >> 16);
      ConnectionControl.SendCommand[5] = (byte)(AAddressBoot >> 8);
      ConnectionControl.SendCommand[6] = (byte)AAddressBoot;
      // The first seven bytes (header, length, command, address) go into the CRC first, and the
      // data loop below continues the same CRC.
      for (int i = 0; i < 3 + 4; i++)
      {
        ACheckSum = tCRC16.CalcByte(ACheckSum, ConnectionControl.SendCommand[i]);
      }
      for (int AIndex = 0; AIndex < 64; AIndex++)
      {
        byte AData = S19.Data[AAddress + AIndex];
        ConnectionControl.SendCommand[AIndex + 7] = AData;
        ACheckSum = tCRC16.CalcByte(ACheckSum, AData);
      }

      ConnectionControl.SendCommand[71] = (byte)(ACheckSum >> 8);
      ConnectionControl.SendCommand[72] = (byte)ACheckSum;

      ConnectionControl.F_SendCommandLen = 3 + 4 + 64 + 2;
      ConnectionControl.F_SendCommandReady = true;
    }
    /// <summary>
    /// Asks the device to check the written application. The frame is command 0x04, the application
    /// size as 4 bytes and S19.Application.AppCRC as 2 bytes, all high byte first, then the frame
    /// CRC, 11 bytes in total.
    /// </summary>
    private void Send1841CheckApp()
    {
      ushort ACheckSum = 0;
      ConnectionControl.SendCommand[0] = ACmd1841_Header; //1841 header

      ConnectionControl.SendCommand[1] = 1 + 4 + 2;

      ConnectionControl.SendCommand[2] = 0x04;

      uint AAppSize = S19.Application.AppCodeSize;
      ConnectionControl.SendCommand[3] = (byte)(AAppSize >> 24);
      ConnectionControl.SendCommand[4] = (byte)(AAppSize >> 16);
      ConnectionControl.SendCommand[5] = (byte)(AAppSize >> 8);
      ConnectionControl.SendCommand[6] = (byte)AAppSize;
      ushort AAppCRC = S19.Application.AppCRC;
      ConnectionControl.SendCommand[7] = (byte)(AAppCRC >> 8);
      ConnectionControl.SendCommand[8] = (byte)AAppCRC;
      for (int i = 0; i < 3 + 4 + 2; i++)
      {
        ACheckSum = tCRC16.CalcByte(ACheckSum, ConnectionControl.SendCommand[i]);
      }

      ConnectionControl.SendCommand[9] = (byte)(ACheckSum >> 8);
      ConnectionControl.SendCommand[10] = (byte)ACheckSum;

      ConnectionControl.F_SendCommandLen = 3 + 4 + 2 + 2;
      ConnectionControl.F_SendCommandReady = true;
    }
    /// <summary>
    /// The smallest frame: header, length 1, command 0x01 and CRC, 5 bytes. Code1841Prog sends it
    /// after a successful check and does not wait for an answer.
    /// </summary>
    private void Send1841Reset()
    {
      ushort ACheckSum = 0;
      ConnectionControl.SendCommand[0] = ACmd1841_Header; //1841 header

      ConnectionControl.SendCommand[1] = 1;

      ConnectionControl.SendCommand[2] = 0x01;

      for (int i = 0; i < 3; i++)
      {
        ACheckSum = tCRC16.CalcByte(ACheckSum, ConnectionControl.SendCommand[i]);
      }

      ConnectionControl.SendCommand[3] = (byte)(ACheckSum >> 8);
      ConnectionControl.SendCommand[4] = (byte)ACheckSum;

      ConnectionControl.F_SendCommandLen = 3 + 2;
      ConnectionControl.F_SendCommandReady = true;
    }

    /// <summary>
    /// Runs one step per call of the 1841 update, with no inner loop. It connects, writes the image
    /// in 64-byte data frames starting at BOOTLOADER_184x_BOOTSIZE, asks the device to check the
    /// whole application, then resets it. Each wait step polls a flag set by Code1841DecodeReply,
    /// stops on a reported error and resends on timeout. Returns false once the update has ended,
    /// and true while it should be called again.
    /// </summary>
    private bool Code1841Prog()//1841 Micrologger
    {
      string AMessage;
      switch (AAutomate)
      {
        case 0:
          ResetCommControl();
          richTextBoxProgress.Clear();
          richTextBoxProgress.AppendText("Connecting to reader...");
          // Seven connect attempts of 1000 ms each. State 2 decrements before testing, so the
          // seventh timeout brings the count to 0 and goes to state 100.
          AIterations = 7;
          AAutomate++;
          break;
        case 1:
          progressBarProgress.Style = ProgressBarStyle.Marquee;
          Send1841Cmd(ACmd1841_Connect);
          ProgTimeSet();
          AAutomate++;
          break;
        case 2:
          if (ConnectionControl.Connection.F_ConnAck)
          {
            richTextBoxProgress.AppendText(" Connected" + Environment.NewLine + "Programming...");
            progressBarProgress.Maximum = (int)S19.Application.AppCodeSize;
            progressBarProgress.Style = ProgressBarStyle.Blocks;
            ProgAddress = BOOTLOADER_184x_BOOTSIZE; //Skip the bootloader
            // Three sends per data frame; state 11 refills this count after every acknowledged
            // frame, so the limit applies to each line on its own.
            AIterations = 3;
            AAutomate = 10;
          }
          else
          {
            if (ProgTimePassed(1000))
            {
              if (--AIterations > 0)
              {
                AAutomate--;
              }
              else
              {
                AAutomate = 100; //ERROR - Failed waiting for board at startup AAutomate=100
              }
            }
          }
          break;

        case 10:
          ShowPercent(ProgAddress, S19.Application.AppCodeSize, false);
          // Cleared before each send so that state 11 reacts only to the answer to this frame.
          ConnectionControl.Connection.F_WriteDataAck = false;
          Send1841DataLine(ProgAddress);
          ProgTimeSet();
          AAutomate++;
          break;
        case 11:
          if (ConnectionControl.Connection.F_WriteDataAck)
          {
            AIterations = 3;
            ProgAddress += BOOTLOADER_184x_APPHEADERSIZE;
            // Writing ends as soon as the next address reaches AppCodeSize, with no rounding to a
            // block as in the 186x path.
            if (ProgAddress >= S19.Application.AppCodeSize)
            {
              richTextBoxProgress.AppendText(" Complete" + Environment.NewLine + "Verifying application...");
              AAutomate = 20;
            }
            else
            {
              // The 0xff mask limits progress updates to 256-byte boundaries; for example, 0x1100
              // updates the bar and 0x1140 does not.
              if ((ProgAddress & 0xff) == 0)  //Update progress bar every 256 bytes
              {
                ShowPercent(ProgAddress, S19.Application.AppCodeSize, false);
              }
              // The next frame is sent without leaving state 11, so the wait for its
              // acknowledgement reuses this same step.
              ConnectionControl.Connection.F_WriteDataAck = false;
              Send1841DataLine(ProgAddress);
              ProgTimeSet();
            }
          }
          else
          {
            if (ConnectionControl.Connection.F_ProgFlashError)
            {
              AMessage = "CPU reported error: Programming Error 0x" + ConnectionControl.Connection.ErrorNum.ToString("X2");
              richTextBoxProgress.AppendText(" Aborted" + Environment.NewLine + AMessage + Environment.NewLine);
              MainForm.F_CommToAppProg = false;
              buttonProg.Enabled = true;
              MessageBox.Show(AMessage, "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
              return false;
            }
            else
            {
              if (ProgTimePassed(1500))
              {
                if (--AIterations > 0)
                {
                  // Stepping back to state 10 resends the same address, because ProgAddress
                  // advances only on an acknowledgement.
                  AAutomate--;
                }
                else
                {
                  AAutomate = 101; //ERROR - No Answer writing data. AAutomate=101
                }
              }
            }
          }
          break;
        case 20:
          ShowPercent(S19.Application.AppCodeSize, S19.Application.AppCodeSize, false);
          // The check reuses the AIterations left from the last acknowledged data frame, which
          // state 11 set to 3.
          ConnectionControl.Connection.F_AppCheckAck = false;
          Send1841CheckApp();
          ProgTimeSet();
          AAutomate++;
          break;
        case 21:
          if (ConnectionControl.Connection.F_AppCheckAck)
          {
            richTextBoxProgress.AppendText(" Success");
            // The reset frame is queued, and state 30 reports success on the next call without
            // waiting for any reply.
            Send1841Reset();
            AAutomate = 30;
          }
          else
          {
            if (ConnectionControl.Connection.F_AppCheckError)
            {
              AMessage = "Application verification failed. Reprogram application";
              MainForm.F_CommToAppProg = false;
              buttonProg.Enabled = true;
              MessageBox.Show(AMessage, "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
              return false;
            }
            else
            {
              if (ProgTimePassed(1500))
              {
                if (--AIterations > 0)
                {
                  AAutomate--;
                }
                else
                {
                  AAutomate = 101; //ERROR - No Answer verifying application firmware. AAutomate=101
                }
              }
            }
          }
          break;

        case 30:
          AMessage = "Application update complete";
          richTextBoxProgress.AppendText(Environment.NewLine);
          ShowPercent(S19.Application.AppCodeSize, S19.Application.AppCodeSize, false);

          MainForm.F_CommToAppProg = false;
          buttonProg.Enabled = true;
          MessageBox.Show(AMessage, "Application Update - Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
          return false;

        case 100:
          // State 100 means the connect never succeeded, and state 101 means the device stopped
          // answering during writing or checking; both end the update.
          AMessage = "Reader not responding, process terminated";
          richTextBoxProgress.AppendText(Environment.NewLine + AMessage + Environment.NewLine);
          progressBarProgress.Style = ProgressBarStyle.Blocks;
          ShowPercent(0, S19.Application.AppCodeSize, false);
          MainForm.F_CommToAppProg = false;
          buttonProg.Enabled = true;
          MessageBox.Show(AMessage, "Application Update - No Connection", MessageBoxButtons.OK, MessageBoxIcon.Stop);
          return false;
        case 101:
          AMessage = "Reader stopped responding, process terminated";
          richTextBoxProgress.AppendText(Environment.NewLine + AMessage + Environment.NewLine);
          MainForm.F_CommToAppProg = false;
          buttonProg.Enabled = true;
          MessageBox.Show(AMessage, "Application Update - Lost Connection", MessageBoxButtons.OK, MessageBoxIcon.Stop);
          return false;

        default:
          AMessage = "Application update error. Error code: 299." + Environment.NewLine + "Programming terminated.";
          richTextBoxProgress.AppendText(Environment.NewLine + AMessage + Environment.NewLine);
          progressBarProgress.Style = ProgressBarStyle.Blocks;
          ShowPercent(0, S19.Application.AppCodeSize, false);
          labelPercent.Text = "";
          MainForm.F_CommToAppProg = false;
          buttonProg.Enabled = true;
          MessageBox.Show(AMessage, "Application Update - Internal Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
          return false;
      }

      return true;
    }
  }

  /// <summary>
  /// Holds a port name and a speed as plain strings, with no parsing or checking of either.
  /// </summary>
  public class TCommPortSettings
  {
    public string ComPort;
    public string ComSpeed;
  }
}
