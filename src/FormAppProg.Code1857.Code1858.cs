/*
 * Drives a device update over a request and reply link. It checks the firmware image, reads or
 * assigns the board's serial number, erases memory, writes the image in 512-byte blocks and
 * restarts the board. Code1857Prog is a state machine keyed on AAutomate that runs one step per
 * call. It returns true while the update should go on and false once it has ended in success,
 * error or cancellation. Code1858ParseReply assembles reply frames byte by byte into
 * ConnectionControl.MessageData and sets F_MessageRecived, which the state machine polls.
 * Send1858Cmd and Send1858LoadLine build outgoing frames in ConnectionControl.SendCommand and mark
 * them ready with F_SendCommandReady.
 */
using System;
using System.Windows.Forms;

namespace DeviceMan
{
    //================================================
    //===                 FormAppProg              ===
    //================================================
    public partial class FormAppProg : Form
    {
        //===             Automate                === 
        bool Code1857Prog()
        {
            // Scratch text for progress lines and message boxes.
            string st;
            // Command payload bytes; only the first one to seven are filled in any state, and the
            // buffer is rebuilt on each call.
            byte[] b = new byte[256];

            // Each state either sends a command and moves on, or polls for the matching reply.
            // Timeouts send the machine one state back so the command is resent. AIterations
            // counts the resends left, so a value of 5 allows 6 attempts in total. When it runs
            // out, the machine goes to 100 (no board found) or 101 (board lost mid-update).
            switch (AAutomate)
            {
                case 0:
                    // Clears the communication state before a new run starts.
                    ResetCommControl();

                    richTextBoxProgress.Clear();
                    // Only an image whose AppCode matches this value is accepted; any other image
                    // ends the run at once with the bar shown full.
                    if (S19.Application.AppCode != 6231)
                    {
                        st = "Unsupported firmware. Programming cancelled.";
                        richTextBoxProgress.AppendText(Environment.NewLine + st + Environment.NewLine);

                        ShowPercent(S19.Application.AppCodeSize, S19.Application.AppCodeSize);
                        progressBarProgress.Style = ProgressBarStyle.Blocks;

                        MainForm.F_CommToAppProg = false;
                        buttonProg.Enabled = true;

                        MessageBox.Show(st, "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                    }
       
                    AIterations = 3;
                    // A normal start skips states 1 to 7 and first tries to read the serial
                    // number. State 1 is reached only from state 12, when the board reports the
                    // blank serial 0xFFFFFFFF.
                    AAutomate = 10;
                    break;

                case 1:
                    FMicroLoggerSerial fMicroLoggerSerial = new FMicroLoggerSerial();
                    fMicroLoggerSerial.DateCode = ProgDateCode;
                    fMicroLoggerSerial.SerialNumber = 0;
                    // Cancelling the serial-number dialog ends the whole update.
                    if (fMicroLoggerSerial.ShowDialog() != DialogResult.OK)
                    {
                        MainForm.F_CommToAppProg = false;
                        buttonProg.Enabled = true;
                        return false;
                    }

                    // The date code is kept in ProgDateCode as well, so the dialog is prefilled
                    // with it next time.
                    ProgDateCode = fMicroLoggerSerial.DateCode;
                    Prog1857_DateCode = fMicroLoggerSerial.DateCode;
                    Prog1857_SerialNumber = fMicroLoggerSerial.SerialNumber;

                    // Both values are padded to four digits, so date code 7 and serial 42 read as
                    // 0007.0042.
                    st = "New date code and serial number is: " + Prog1857_DateCode.ToString("D4") + "." + Prog1857_SerialNumber.ToString("D4") + "\r\nIs this correct?";
                    if (MessageBox.Show(st, "Application Update - Confirm Serial Number", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) !=
                        DialogResult.Yes)
                    {
                        // On No, the machine restarts at state 0, which reruns the firmware check
                        // and then reconnects.
                        AAutomate = 0;
                    }
                    else
                    {
                        AAutomate++;
                    }
                    break;

                case 2:
                    richTextBoxProgress.AppendText("Searching for a new BioProbe Reader board v2.0 ...");
                    progressBarProgress.Style = ProgressBarStyle.Marquee;
                    AIterations = 5;
                    AAutomate++;
                    break;

                case 3:
                    // Command 0xF8 is sent to address 0xFFFFFFFF, which reaches a board still
                    // holding the blank serial.
                    b[0] = 0xF8;
                    Send1857Cmd(0xFFFFFFFF, b, 1);
                    // The flag is cleared after each send. The reply parser stores a reply only
                    // while the flag is false, so the next check sees a fresh reply.
                    ConnectionControl.F_MessageRecived = false;
                    ProgTimeSet();
                    AAutomate++;
                    break;

                case 4:
                    // Only a one-byte 0xF8 reply that comes from the blank serial counts as found.
                    if (ConnectionControl.F_MessageRecived && ConnectionControl.MessageDataLength == 1 &&
                        ConnectionControl.MessageData[0] == 0xF8 && Prog1857_MessageSerial == 0xFFFFFFFF)
                    {
                        richTextBoxProgress.AppendText(" Found" + Environment.NewLine);
                        AAutomate++;
                        break;
                    }
                    // After 2000 ms with no matching reply, the machine steps back to state 3 to
                    // resend. Once AIterations reaches 0, it goes to the no-response state.
                    if (ProgTimePassed(2000))
                    {
                        if (AIterations != 0)
                        {
                            AIterations--;
                            AAutomate--;
                            break;
                        }
                        else
                        {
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
                    // Command 0xFC carries the date code as 2 bytes and the serial as 4 bytes,
                    // both most significant byte first. For example, serial 1234 (0x000004D2) is
                    // sent as 00 00 04 D2.
                    b[0] = 0xFC;
                    b[1] = (byte)(Prog1857_DateCode >> 8);
                    b[2] = (byte)(Prog1857_DateCode);
                    b[3] = (byte)(Prog1857_SerialNumber >> 24);
                    b[4] = (byte)(Prog1857_SerialNumber >> 16);
                    b[5] = (byte)(Prog1857_SerialNumber >> 8);
                    b[6] = (byte)(Prog1857_SerialNumber);
                    // The command is still sent to the blank-serial address, because the board
                    // keeps 0xFFFFFFFF until it accepts this command.
                    Send1857Cmd(0xFFFFFFFF, b, 7);
                    ConnectionControl.F_MessageRecived = false;
                    ProgTimeSet();
                    AAutomate++;
                    break;

                case 7:
                    // The reply is [0xFC, status]. Any nonzero status ends the run with error text
                    // such as 57-3.
                    if (ConnectionControl.F_MessageRecived && ConnectionControl.MessageDataLength == 2 &&
                        ConnectionControl.MessageData[0] == 0xFC)
                    {
                        // Success also needs the reply to come from the new serial. The machine
                        // then returns to state 10 to reconnect under that serial.
                        if (ConnectionControl.MessageData[1] == 0 &&
                            Prog1857_MessageSerial == Prog1857_SerialNumber)
                        {
                            richTextBoxProgress.AppendText(" Success" + Environment.NewLine);
                            AAutomate = 10;
                            break;
                        }
                        st = "Error Code: 57-" + ConnectionControl.MessageData[1].ToString();
                        richTextBoxProgress.AppendText(" Error. " + st + Environment.NewLine);

                        MainForm.F_CommToAppProg = false;
                        buttonProg.Enabled = true;
                        MessageBox.Show("Failed programming new serial number.\r\n" + st,
                            "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                    // A timeout here steps back to state 6 to resend. Once AIterations runs out,
                    // state 101 reports a lost connection, since the board was already found.
                    if (ProgTimePassed(5000))
                    {
                        if (AIterations != 0)
                        {
                            AIterations--;
                            AAutomate--;
                            break;
                        }
                        else
                        {
                            AAutomate = 101;
                        }
                    }
                    break;

                case 10:
                    richTextBoxProgress.AppendText("Connecting to BioProbe Reader board v2.0 ...");
                    progressBarProgress.Style = ProgressBarStyle.Marquee;
                    AIterations = 5;
                    AAutomate++;
                    break;

                case 11:
                    // Read serial number 
                    b[0] = 0xF8;
                    // Address 0 is used for the read; any board that answers reports its own
                    // serial in the reply.
                    Send1857Cmd(0, b, 1);
                    ConnectionControl.F_MessageRecived = false;
                    ProgTimeSet();
                    AAutomate++;
                    break;

                case 12:
                    // A reply from serial 0 is ignored, and the machine keeps waiting until it
                    // times out.
                    if (ConnectionControl.F_MessageRecived && ConnectionControl.MessageDataLength == 1 &&
                        ConnectionControl.MessageData[0] == 0xF8 && Prog1857_MessageSerial != 0)
                    {
                        // A programmed board goes straight to erase. A blank board (0xFFFFFFFF)
                        // goes to state 1 to have a date code and serial assigned first.
                        if (Prog1857_MessageSerial != 0xFFFFFFFF)
                        {
                            Prog1857_SerialNumber = Prog1857_MessageSerial;
                            richTextBoxProgress.AppendText(" Connected to S/N " + Prog1857_SerialNumber.ToString("D4") + Environment.NewLine);
                            AAutomate = 15;
                        }
                        else
                        {
                            AAutomate = 1;
                        }
                        break;
                    }
                    if (ProgTimePassed(2500))
                    {
                        if (AIterations != 0)
                        {
                            AIterations--;
                            AAutomate--;
                            break;
                        }
                        else
                        {
                            AAutomate = 100;
                        }
                    }
                    break;

                case 15:
                    richTextBoxProgress.AppendText("Erasing memory...");
                    progressBarProgress.Style = ProgressBarStyle.Marquee;
                    AIterations = 5;
                    AAutomate++;
                    break;

                case 16:
                    // Erase memory 
                    b[0] = 0xF9;
                    // Command 0xF9 is sent to the serial found in state 12. Replies are accepted
                    // only when they echo that same serial.
                    Send1857Cmd(Prog1857_SerialNumber, b, 1);
                    ConnectionControl.F_MessageRecived = false;
                    ProgTimeSet();
                    AAutomate++;
                    break;

                case 17:
                    if (ConnectionControl.F_MessageRecived && ConnectionControl.MessageDataLength == 2 &&
                        ConnectionControl.MessageData[0] == 0xF9 && 
                        Prog1857_MessageSerial == Prog1857_SerialNumber)
                    {
                        // Status 0 means the erase succeeded. Any other status stops the update
                        // with error 57-status.
                        if (ConnectionControl.MessageData[1] == 0)
                        {
                            richTextBoxProgress.AppendText(" Success" + Environment.NewLine);
                            AAutomate = 20;
                            break;
                        }
                        st = "Error Code: 57-" + ConnectionControl.MessageData[1].ToString();
                        richTextBoxProgress.AppendText(" Error. " + st + Environment.NewLine);

                        MainForm.F_CommToAppProg = false;
                        buttonProg.Enabled = true;
                        MessageBox.Show("Failed erasing memory.\r\n" + st,
                            "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                    // The 2000 ms timeout resends the erase through state 16. When AIterations
                    // runs out, the machine goes to state 101.
                    if (ProgTimePassed(2000))
                    {
                        if (AIterations != 0)
                        {
                            AIterations--;
                            AAutomate--;
                            break;
                        }
                        else
                        {
                            AAutomate = 101;
                        }
                    }
                    break;



                case 20:
                    //  First block 
                    richTextBoxProgress.AppendText("Programming application...");
                    progressBarProgress.Style = ProgressBarStyle.Blocks;
                    ShowPercent(0, S19.Application.AppCodeSize);
                    // Writing starts at 0x4000, and bytes below that address are never sent.
                    // AIterations counts timeouts, while ProgBlockRetries counts rejected block
                    // commits.
                    ProgAddress = 0x4000;
                    AIterations = 10;
                    ProgBlockRetries = 10;
                    AAutomate++;
                    break;


                case 21:
                    // Lines keep being sent until the address is both 512-aligned and at or past
                    // AppCodeSize. For an image of size 0x4A10, the last block starts at 0x4A00
                    // and the loop ends at 0x4C00.
                    if ((ProgAddress & 0x1ff) != 0 || ProgAddress < S19.Application.AppCodeSize)
                    {
                        Send1857LoadLine(Prog1857_SerialNumber, ProgAddress);
                        ConnectionControl.F_MessageRecived = false;
                        ProgTimeSet();
                        AAutomate++;
                        break;
                    }
                    richTextBoxProgress.AppendText(" Complete" + Environment.NewLine);
                    AAutomate = 30;
                    break;

                case 22:
                    if (ConnectionControl.F_MessageRecived && ConnectionControl.MessageDataLength == 2 &&
                        ConnectionControl.MessageData[0] == 0xFA && Prog1857_MessageSerial == Prog1857_SerialNumber)
                    {
                        if (ConnectionControl.MessageData[1] == 0)
                        {
                            // Each accepted line advances the address by 128 bytes. Four lines
                            // fill one 512-byte block.
                            ProgAddress += 128;
                            // The bar's total is AppCodeSize rounded up to a multiple of 512. For
                            // example, 0x4A10 becomes 0x4C00, the address at which writing stops.
                            ShowPercent(ProgAddress, (S19.Application.AppCodeSize + 0x01ff) & 0xfffffe00);
                            // On a block boundary the machine goes to state 23 to commit the
                            // block. Otherwise it goes back to state 21 for the next line.
                            if ((ProgAddress & 0x1ff) == 0)
                            {
                                AIterations = 10;
                                AAutomate++;
                            }
                            else
                            {
                                AAutomate--;
                            }

                            AIterations = 10;
                            break;
                        }
                        st = "Error Code: 57-" + ConnectionControl.MessageData[1].ToString();
                        richTextBoxProgress.AppendText(" Error. " + st + Environment.NewLine);

                        MainForm.F_CommToAppProg = false;
                        buttonProg.Enabled = true;
                        MessageBox.Show("Failed programming application.\r\n" + st,
                            "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                    if (ProgTimePassed(5000))
                    {
                        if (AIterations != 0)
                        {
                            AIterations--;
                            AAutomate--;
                            break;
                        }
                        else
                        {
                            AAutomate = 101;
                        }
                    }
                    break;


                case 23:
                    // Command 0xFB commits the block just written. Its start address is
                    // ProgAddress minus 512, sent as 3 bytes with the most significant byte first.
                    // For example, 0x4200 commits block 0x4000 as 00 40 00.
                    b[0] = 0xFB;
                    b[1] = (byte)((ProgAddress - 512) >> 16);
                    b[2] = (byte)((ProgAddress - 512) >> 8);
                    b[3] = (byte)((ProgAddress - 512));
                    Send1857Cmd(Prog1857_SerialNumber, b, 4);
                    ConnectionControl.F_MessageRecived = false;
                    ProgTimeSet();
                    AAutomate++;
                    break;


                case 24:
                    if (ConnectionControl.F_MessageRecived && ConnectionControl.MessageDataLength == 2 &&
                        ConnectionControl.MessageData[0] == 0xFB && Prog1857_MessageSerial == Prog1857_SerialNumber)
                    {
                        if (ConnectionControl.MessageData[1] == 0)
                        {
                            // A successful commit resets the block retry budget for the next
                            // block.
                            ProgBlockRetries = 10;
                            AAutomate = 21;
                            break;
                        }
                        // A rejected commit rewinds ProgAddress by 512, so all four lines of that
                        // block are sent again. This can happen up to 10 times in a row before the
                        // update fails.
                        if (ProgBlockRetries != 0)
                        {
                            ProgBlockRetries--;
                            ProgAddress -= 512;
                            AAutomate = 21;
                            break;
                        }
                        st = "Error Code: 57-" + ConnectionControl.MessageData[1].ToString();
                        richTextBoxProgress.AppendText(" Error. " + st + Environment.NewLine);

                        MainForm.F_CommToAppProg = false;
                        buttonProg.Enabled = true;
                        MessageBox.Show("Failed programming application.\r\n" + st,
                                "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                    // A timeout here resends the commit through state 23 rather than the block's
                    // lines.
                    if (ProgTimePassed(5000))
                    {
                        if (AIterations != 0)
                        {
                            AIterations--;
                            AAutomate--;
                            break;
                        }
                        else
                        {
                            AAutomate = 101;
                        }
                    }
                    break;


                //  Reset the board 
                case 30:
                    richTextBoxProgress.AppendText("Restarting board...");
                    AAutomate++;
                    break;

                case 31:
                    // Command 0xFF restarts the board. No reply is awaited; state 32 only waits a
                    // fixed second.
                    b[0] = 0xFF;
                    Send1857Cmd(Prog1857_SerialNumber, b, 1);
                    ConnectionControl.F_MessageRecived = false;
                    ProgTimeSet();
                    AAutomate++;
                    break;


                case 32:
                    if (ProgTimePassed(1000))
                    {
                        richTextBoxProgress.AppendText(" Done");
                        st = "Application update complete";
                        richTextBoxProgress.AppendText(Environment.NewLine);
                        ShowPercent(S19.Application.AppCodeSize, S19.Application.AppCodeSize);
                        MainForm.F_CommToAppProg = false;
                        buttonProg.Enabled = true;
                        MessageBox.Show(st, "Application Update - Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        // Over a Bluetooth link the form asks for a reconnect, since the board
                        // restarts.
                        if (MainForm.F_BT_Opened)
                        {
                            F_ReconnectReq = true;
                        }
                        return false;
                    }
                    break;

                //  Communication error 
                case 100:
                    progressBarProgress.Style = ProgressBarStyle.Blocks;
                    st = "BioProbe Reader board not responding";
                    richTextBoxProgress.AppendText(Environment.NewLine + st + Environment.NewLine);
                    MessageBox.Show(st, "Application Update - No Connection", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // After the message, the machine restarts at state 0 and keeps running (it
                    // returns true), so the search begins again.
                    AAutomate = 0;
                    break;

                //  Communication error while programming 
                case 101:
                    progressBarProgress.Style = ProgressBarStyle.Blocks;
                    st = "BioProbe Reader board stopped responding, process terminated";
                    richTextBoxProgress.AppendText(Environment.NewLine + st + Environment.NewLine);
                    MainForm.F_CommToAppProg = false;
                    buttonProg.Enabled = true;
                    MessageBox.Show(st, "Application Update - Lost Connection", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Unlike state 100, this ends the update.
                    AAutomate = 0;
                    return false;

                //  Internal error 
                default:
                    // Any AAutomate value with no case lands here and ends the update.
                    st = "Application update error. Error code: 299." +
                        Environment.NewLine + "Programming terminated.";
                    richTextBoxProgress.AppendText(Environment.NewLine + st + Environment.NewLine);

                    progressBarProgress.Style = ProgressBarStyle.Blocks;
                    ShowPercent(0, S19.Application.AppCodeSize);
                    labelPercent.Text = "";
                    MainForm.F_CommToAppProg = false;
                    buttonProg.Enabled = true;
                    MessageBox.Show(st, "Application Update - Internal Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
            }
            return true;
        }



        /// <summary>
        /// Parses reply frames laid out as 0xA4, a length, a code, the payload, a 2-byte CRC and
        /// then 13. The state is kept in Prog1858_MessageIndex between calls, so a frame split
        /// across reads still assembles. For example, a reply to command 0xF9 reads A4 09 A9 s s s
        /// s F9 00 crcH crcL 0D. Its length byte 9 counts the header (3) plus the payload (6).
        /// </summary>
        void Code1858ParseReply(int ALen)
        {
            byte dat;
            // A zero or negative count leaves the parser state untouched.
            if (ALen <= 0)
            {
                return;
            }
            for (int i = 0; i < ALen; i++)
            {
                dat = CommRecBuf[i];
                switch (Prog1858_MessageIndex)
                {
                    //  Receive SOH 
                    case 0:
                        // Bytes are skipped until the start byte 0xA4 appears.
                        if (dat == 0xA4)
                        {
                            Prog1858_MessageIndex = 1;
                        }
                        break;

                    //  Receive length 
                    case 1:
                        // The length counts the start byte, the length byte, the code byte and the
                        // payload. It must be at least 3, and must leave room in
                        // Prog1858_MessageBuffer for the payload plus the two CRC bytes. Otherwise
                        // the parser goes back to hunting for 0xA4.
                        if (dat >= 3 && dat - 1 <= Prog1858_MessageBuffer.Length)
                        {
                            // The running CRC starts from 0 and covers the start byte and the
                            // length byte as well as the code and payload.
                            Prog1858_MessageCRC = tCRC16.CalcByte(0, 0xA4);
                            Prog1858_MessageCRC = tCRC16.CalcByte(Prog1858_MessageCRC, dat);
                            Prog1858_MessageLength = dat;
                            Prog1858_MessageIndex = 2;
                        }
                        else
                        {
                            Prog1858_MessageIndex = 0;
                        }
                        break;

                    //  Receive command code 
                    case 2:
                        Prog1858_MessageCRC = tCRC16.CalcByte(Prog1858_MessageCRC, dat);
                        Prog1858_LowLevelMessageCode = dat;
                        Prog1858_MessageIndex = 3;
                        break;

                    //  Receive Message 
                    default:
                        //  Receive message 
                        if (Prog1858_MessageIndex < Prog1858_MessageLength)
                        {
                            // Payload bytes fill the buffer from index 0, since the index starts
                            // at 3 after the header.
                            Prog1858_MessageCRC = tCRC16.CalcByte(Prog1858_MessageCRC, dat);
                            Prog1858_MessageBuffer[Prog1858_MessageIndex - 3] = dat;
                            Prog1858_MessageIndex++;
                            break;
                        }

                        //  Receive CRC 
                        if (Prog1858_MessageIndex < Prog1858_MessageLength + 2)
                        {
                            // The two CRC bytes arrive with the most significant byte first.
                            // Shifting a ushort keeps only the last two bytes, so earlier contents
                            // drop out.
                            Prog1858_MessageReceivedCRC = (ushort)((Prog1858_MessageReceivedCRC << 8) + dat);
                            Prog1858_MessageBuffer[Prog1858_MessageIndex - 3] = dat;
                            Prog1858_MessageIndex++;
                            break;
                        }

                        //  End of message 
                        if (dat == 13)
                        {
                            // A frame whose CRC does not match is dropped without notice.
                            if (Prog1858_MessageReceivedCRC == Prog1858_MessageCRC)
                            {
                                // This leaves only the payload length, with the 3 header bytes
                                // removed.
                                Prog1858_MessageLength -= 3;
                                // A frame is delivered only if its code is 0xA9 and it holds a
                                // 4-byte serial plus at least one data byte. The data must also
                                // fit MessageData. The previous reply must have been consumed;
                                // otherwise the new one is discarded.
                                if (Prog1858_LowLevelMessageCode == 0xA9 &&
                                    Prog1858_MessageLength >= 5 && 
                                    Prog1858_MessageLength - 4 <= ConnectionControl.MessageData.Length &&
                                    !ConnectionControl.F_MessageRecived)
                                {
                                    // The serial is read from the first four payload bytes, most
                                    // significant byte first.
                                    Prog1858_MessageSerial = Prog1858_MessageBuffer[0];
                                    Prog1858_MessageSerial = (Prog1858_MessageSerial << 8) + Prog1858_MessageBuffer[1];
                                    Prog1858_MessageSerial = (Prog1858_MessageSerial << 8) + Prog1858_MessageBuffer[2];
                                    Prog1858_MessageSerial = (Prog1858_MessageSerial << 8) + Prog1858_MessageBuffer[3];
                                    Prog1858_MessageLength -= 4;
                                    for (int j = 0; j < Prog1858_MessageLength; j++)
                                    {
                                        ConnectionControl.MessageData[j] = Prog1858_MessageBuffer[j + 4];
                                    }
                                    ConnectionControl.MessageDataLength = (byte)Prog1858_MessageLength;

                                    ConnectionControl.F_MessageRecived = true;
                                }
                            }
                            // The index resets after the terminator, whether or not the frame was
                            // accepted.
                            Prog1858_MessageIndex = 0;
                            break;
                        }

                        //  Unknown message format, return to the 0 state 
                        Prog1858_MessageIndex = 0;
                        // A wrong byte where the terminator should be abandons the frame. If that
                        // byte is 0xA4, it is taken as the start of the next frame so it is not
                        // lost.
                        if (dat == 0xA4)
                        {
                            Prog1858_MessageIndex = 1;
                        }
                        break;
                }
            }
        }


        /// <summary>
        /// Builds a command frame for the board at ASerial and queues it by setting
        /// F_SendCommandReady. The frame holds 0xA5, the total length, 0xA4, 0xA9, the serial with
        /// the most significant byte first, ALen command bytes, a 2-byte CRC and 13.
        /// </summary>
        void Send1858Cmd(uint ASerial, byte[] ACommand, byte ALen)
        {
            int i = 0;
            ushort crc = 0;

            ConnectionControl.SendCommand[i++] = 0xA5;
            // Byte 1 is the whole frame length. For example, a 1-byte command gives 1 + 4 + 7 = 12
            // bytes: four header bytes, four serial bytes, the command, two CRC bytes and the
            // terminator.
            ConnectionControl.SendCommand[i++] = (byte)(ALen + 4 + 7);
            ConnectionControl.SendCommand[i++] = 0xA4;
            ConnectionControl.SendCommand[i++] = 0xA9;
            ConnectionControl.SendCommand[i++] = (byte)(ASerial >> 24);
            ConnectionControl.SendCommand[i++] = (byte)(ASerial >> 16);
            ConnectionControl.SendCommand[i++] = (byte)(ASerial >> 8);
            ConnectionControl.SendCommand[i++] = (byte)(ASerial);

            if (ALen > 0)
            {
                for (int j = 0; j < ALen; j++)
                {
                    ConnectionControl.SendCommand[i++] = ACommand[j];
                }
            }

            // The CRC starts at index 4, so it covers the serial and the command but not the four
            // header bytes.
            for (int j = 4; j < i; j++)
            {
                crc = tCRC16.CalcByte(crc, ConnectionControl.SendCommand[j]);
            }

            // The CRC is appended with its most significant byte first.
            ConnectionControl.SendCommand[i++] = (byte)(crc >> 8);
            ConnectionControl.SendCommand[i++] = (byte)crc;
            ConnectionControl.SendCommand[i++] = 13;

            // The length is set before the ready flag, since the flag is what hands the frame
            // over.
            ConnectionControl.F_SendCommandLen = (byte)i;
            ConnectionControl.F_SendCommandReady = true;
            ConnectionControl.Connection.F_TargetNotFound = false;
            LocalBusPacket.F_StreamReceived = false;
        }

        /// <summary>
        /// Builds one fixed-size 0xFA line frame carrying the 128 image bytes that start at
        /// AAddress.
        /// </summary>
        void Send1858LoadLine(uint ASerial, uint AAddress)
        {
            int i = 0;
            ushort crc = 0;

            ConnectionControl.SendCommand[i++] = 0xA5;
            // 0x8D is 141, the full frame length: 8 header and serial bytes, 0xFA, the line index,
            // 128 data bytes, 2 CRC bytes and 13.
            ConnectionControl.SendCommand[i++] = 0x8D;
            ConnectionControl.SendCommand[i++] = 0xA4;
            ConnectionControl.SendCommand[i++] = 0xA9;
            ConnectionControl.SendCommand[i++] = (byte)(ASerial >> 24);
            ConnectionControl.SendCommand[i++] = (byte)(ASerial >> 16);
            ConnectionControl.SendCommand[i++] = (byte)(ASerial >> 8);
            ConnectionControl.SendCommand[i++] = (byte)(ASerial);

            ConnectionControl.SendCommand[i++] = 0xFA;
            // This is the line's position within its 512-byte block, from 0 to 3. For example,
            // address 0x4180 gives (0x4180 >> 7) & 3 = 3.
            ConnectionControl.SendCommand[i++] = ((byte)((AAddress >> 7) & 3));

            for (int k = 0; k < 128; k++)
            {
                // Bytes past AppCodeSize are sent as 0xFF, so the last block is padded out to full
                // lines.
                byte dat = 0xff;
                if (AAddress + k < S19.Application.AppCodeSize)
                {
                    dat = S19.Data[AAddress + k];
                }
                ConnectionControl.SendCommand[i++] = dat;
            }

            // As in Send1858Cmd, the CRC covers everything from the serial onward.
            for (int j = 4; j < i; j++)
            {
                crc = tCRC16.CalcByte(crc, ConnectionControl.SendCommand[j]);
            }

            ConnectionControl.SendCommand[i++] = (byte)(crc >> 8);
            ConnectionControl.SendCommand[i++] = (byte)crc;
            ConnectionControl.SendCommand[i++] = 13;

            ConnectionControl.F_SendCommandLen = (byte)i;
            ConnectionControl.F_SendCommandReady = true;
            ConnectionControl.Connection.F_TargetNotFound = false;
            LocalBusPacket.F_StreamReceived = false;
        }



    }
}
