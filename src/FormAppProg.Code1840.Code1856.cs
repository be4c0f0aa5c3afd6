/*
 * Builds outgoing frames for two bootloader serial protocols into ConnectionControl.SendCommand
 * and decodes replies read from CommRecBuf. Each Send method fills the shared buffer and computes
 * a CRC-16 with tCRC16.CalcByte. It then writes the byte count to F_SendCommandLen and raises
 * F_SendCommandReady; nothing here transmits. The ParseReply methods take received bytes one at a
 * time and keep their position in the Prog1840_ and Prog1856_ fields, so a frame split across
 * reads resumes on the next call. Code1840Prog is a step machine on AAutomate: each step queues a
 * command and starts the ProgTime timer, and later steps poll the flags that Code1840DecodeReply
 * sets on ConnectionControl.Connection.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace DeviceMan
{
    public partial class FormAppProg : Form
    {
        //#########################################################################################################

        private void Send1840Cmd(byte[] ACmd)
        {
            // Frame layout is 0xAA, length, payload, CRC high, CRC low, and the CRC runs over the
            // start byte, the length and every payload byte in that order. ACmd[0] holds the
            // payload length and ACmd[1..len] the payload, so ACmd needs at least len + 1 entries.
            UInt16 crc = 0;
            byte i, len, b;

            len = ACmd[0];

            crc = tCRC16.CalcByte(crc, 0xAA);
            ConnectionControl.SendCommand[0] = 0xAA;

            crc = tCRC16.CalcByte(crc, len);
            ConnectionControl.SendCommand[1] = len;

            if (len > 0)
            {
                for (i = 0; i < len; i++)
                {
                    b = ACmd[i + 1];
                    crc = tCRC16.CalcByte(crc, b);
                    ConnectionControl.SendCommand[i + 2] = b;
                }
            }

            // The CRC is written high byte first, the same order Code1840DecodeReply expects in
            // replies.
            ConnectionControl.SendCommand[len + 2] = (byte)(crc >> 8);
            ConnectionControl.SendCommand[len + 3] = (byte)(crc);

            // Example: ACmd = {1, 0x02} yields 0xAA, 0x01, 0x02 and two CRC bytes, so the length
            // becomes 5.
            ConnectionControl.F_SendCommandLen = (byte)(len + 4);
            // The ready flag is raised after the length, so both buffer and length are in place
            // when the flag is seen.
            ConnectionControl.F_SendCommandReady = true;
        }

        //#################################################

        private void Code1840DecodeReply()
        {
            // Code1840ParseReply calls this once a whole frame is buffered, with
            // Prog1840_MessageBuffer holding len payload bytes followed by the two received CRC
            // bytes. The parser has already stripped the 0xAB start byte, so the CRC is recomputed
            // with 0xAB fed in first, covering start, length and payload like the sender side.
            UInt16 crc = 0;
            byte i, len, b;

            len = Prog1840_MessageLength;

            crc = tCRC16.CalcByte(crc, 0xAB);
            crc = tCRC16.CalcByte(crc, len);

            if (len > 0)
            {
                for (i = 0; i < len; i++)
                {
                    crc = tCRC16.CalcByte(crc, Prog1840_MessageBuffer[i]);
                }
            }

            // A mismatch on either CRC byte drops the frame without setting any flag, so the
            // waiting step in Code1840Prog just times out and retries.
            if ((byte)(crc >> 8) != Prog1840_MessageBuffer[len])
            {
                return;
            }

            if ((byte)(crc) != Prog1840_MessageBuffer[len + 1])
            {
                return;
            }

            // A one-byte reply of 0x02 sets F_ConnAck, and any other one-byte payload is ignored.
            if (len == 1)
            {
                if (Prog1840_MessageBuffer[0] == 0x02)
                {
                    ConnectionControl.Connection.F_ConnAck = true;
                }
            }
            else if (len == 2)
            {
                // Two-byte replies carry a command code and an error code. 0x03 answers
                // Send1840DataLine and 0x04 answers Send1840CheckApp, matching the command bytes
                // those methods send. Zero means success, any other value sets the matching error
                // flag, and other command codes are ignored.
                byte CmdCode = Prog1840_MessageBuffer[0], ErrorCode = Prog1840_MessageBuffer[1];

                if (CmdCode == 0x03)
                {
                    if (ErrorCode == 0)
                    {
                        ConnectionControl.Connection.F_WriteDataAck = true;
                    }
                    else
                    {
                        ConnectionControl.Connection.F_ProgFlashError = true;
                    }
                    // ErrorNum is stored on success too, so after an acknowledged reply it reads
                    // 0.
                    ConnectionControl.Connection.ErrorNum = ErrorCode;
                }
                else if (CmdCode == 0x04)
                {
                    if (ErrorCode == 0)
                    {
                        ConnectionControl.Connection.F_AppCheckAck = true;
                    }
                    else
                    {
                        ConnectionControl.Connection.F_AppCheckError = true;
                    }
                    ConnectionControl.Connection.ErrorNum = ErrorCode;
                }
            }
        }

        //#################################################

        private void Code1840ParseReply(int ALen)
        {
            // Prog1840_MessageIndex is the position in the current frame: 0 while hunting for the
            // 0xAB start byte, 1 while expecting the length, and from 2 up the offset of payload
            // and CRC bytes. Because it is a field, a frame may arrive over several calls.
            int i;
            byte b = 0;

            if (ALen > 0)
            {
                for (i = 0; i < ALen; i++)
                {
                    b = CommRecBuf[i];
                    if (Prog1840_MessageIndex == 0)
                    {
                        if (b == 0xAB)
                        {
                            Prog1840_MessageIndex = 1;
                        }
                    }
                    else if (Prog1840_MessageIndex == 1)
                    {
                        // Only lengths 1 and 2 are accepted, the only sizes Code1840DecodeReply
                        // acts on, so at most four bytes are ever stored in
                        // Prog1840_MessageBuffer.
                        if ((b >= 1) && (b <= 2))
                        {
                            Prog1840_MessageLength = b;
                            Prog1840_MessageIndex++;
                        }
                        else
                        {
                            // On a bad length the same byte is rechecked as a start byte, so a
                            // frame beginning right here is not lost.
                            Prog1840_MessageIndex = 0;
                            if (b == 0xAB)
                            {
                                Prog1840_MessageIndex = 1;
                            }
                        }
                    }
                    else
                    {
                        // The frame body is len payload bytes plus two CRC bytes, so indexes 2
                        // through len + 3 go to buffer offset index - 2. Example: len 2 stores
                        // offsets 0 to 3, and when the index reaches 6 it resets to 0 and the
                        // frame is decoded.
                        if (Prog1840_MessageIndex < (Prog1840_MessageLength + 4))
                        {
                            Prog1840_MessageBuffer[Prog1840_MessageIndex - 2] = b;
                            Prog1840_MessageIndex++;
                            if (Prog1840_MessageIndex >= (Prog1840_MessageLength + 4))
                            {
                                Prog1840_MessageIndex = 0;
                                Code1840DecodeReply();
                            }
                        }
                        else
                        {
                            Prog1840_MessageIndex = 0;
                            if (b == 0xAB)
                            {
                                Prog1840_MessageIndex = 1;
                            }
                        }
                    }
                }
            }
        }

        //#################################################

        private void Send1840DataLine(uint AAddress)
        {
            // Sends one 64-byte block of the image as command 0x03. The length byte 0x45 (69)
            // counts the command byte, four address bytes and 64 data bytes, and with start,
            // length and CRC the frame is 73 bytes.
            UInt16 crc = 0;
            int i;
            uint a;
            byte b;

            ConnectionControl.SendCommand[0] = 0xAA;
            ConnectionControl.SendCommand[1] = 0x45;
            ConnectionControl.SendCommand[2] = 0x03;

            // The device address is the flash start plus AAddress, big-endian, while the data are
            // read from S19.Data at AAddress itself, so AAddress is an offset into the image.
            // S19.Data must hold 64 bytes from AAddress, because no padding is done here.
            a = BOOTLOADER_184x_FLASHSTART + AAddress;
            ConnectionControl.SendCommand[3] = (byte)(a >> 24);
            ConnectionControl.SendCommand[4] = (byte)(a >> 16);
            ConnectionControl.SendCommand[5] = (byte)(a >> 8);
            ConnectionControl.SendCommand[6] = (byte)(a);

            // The CRC covers the seven header bytes already in the buffer and then each data byte
            // as it is copied, the same coverage as Send1840Cmd.
            for (i = 0; i < 7; i++)
            {
                crc = tCRC16.CalcByte(crc, ConnectionControl.SendCommand[i]);
            }
            
            for (a = 0; a < 64; a++)
            {
                b = S19.Data[AAddress + a];
                ConnectionControl.SendCommand[a + 7] = b;
                crc = tCRC16.CalcByte(crc, b);
            }

            ConnectionControl.SendCommand[71] = (byte)(crc >> 8);
            ConnectionControl.SendCommand[72] = (byte)(crc);

            ConnectionControl.F_SendCommandLen = 73;
            ConnectionControl.F_SendCommandReady = true;
        }

        //#################################################

        private void Send1840CheckApp()
        {
            // Command 0x04 asks the device to check the application. Length 0x07 counts the
            // command byte, the four-byte AppCodeSize and the two-byte AppCRC, both big-endian.
            // The two-byte reply is mapped by Code1840DecodeReply to F_AppCheckAck or
            // F_AppCheckError.
            UInt16 crc = 0;
            int i;
            uint a;
            UInt16 w;

            ConnectionControl.SendCommand[0] = 0xAA;
            ConnectionControl.SendCommand[1] = 0x07;
            ConnectionControl.SendCommand[2] = 0x04;

            a = S19.Application.AppCodeSize;
            ConnectionControl.SendCommand[3] = (byte)(a >> 24);
            ConnectionControl.SendCommand[4] = (byte)(a >> 16);
            ConnectionControl.SendCommand[5] = (byte)(a >> 8);
            ConnectionControl.SendCommand[6] = (byte)(a);

            w = S19.Application.AppCRC;
            ConnectionControl.SendCommand[7] = (byte)(w >> 8);
            ConnectionControl.SendCommand[8] = (byte)(w);

            // The CRC covers all nine bytes before it, start and length included.
            for (i = 0; i < 9; i++)
            {
                crc = tCRC16.CalcByte(crc, ConnectionControl.SendCommand[i]);
            }

            ConnectionControl.SendCommand[9] = (byte)(crc >> 8);
            ConnectionControl.SendCommand[10] = (byte)(crc);

            ConnectionControl.F_SendCommandLen = 11;
            ConnectionControl.F_SendCommandReady = true;
        }

        //#################################################

        private void Send1840Reset()
        {
            // Sends command 0x01 with no arguments in five bytes. Code1840DecodeReply has no case
            // for a reply to it, and Code1840Prog does not wait for one.
            UInt16 crc = 0;
            int i;

            ConnectionControl.SendCommand[0] = 0xAA;
            ConnectionControl.SendCommand[1] = 0x01;
            ConnectionControl.SendCommand[2] = 0x01;

            for (i = 0; i < 3; i++)
            {
                crc = tCRC16.CalcByte(crc, ConnectionControl.SendCommand[i]);
            }

            ConnectionControl.SendCommand[3] = (byte)(crc >> 8);
            ConnectionControl.SendCommand[4] = (byte)(crc);

            ConnectionControl.F_SendCommandLen = 5;
            ConnectionControl.F_SendCommandReady = true;
        }

        //#################################################

        private bool Code1840Prog()
        {
            // Runs one step per call and returns true while the update goes on, false once it has
            // ended by success or failure. Each path returning false clears
            // MainForm.F_CommToAppProg and re-enables buttonProg. Each wait step pairs a flag
            // check with a ProgTime timeout and counts retries down in AIterations, and stepping
            // AAutomate back by one resends the request.
            string S;

            switch (AAutomate)
            {
                case 0:
                    ResetCommControl();

                    richTextBoxProgress.Clear();
                    richTextBoxProgress.AppendText("Connecting to reader...");
                    // This allows up to seven connection attempts, each waiting one second in step
                    // 2.
                    AIterations = 7;

                    AAutomate++;
                    break;

                case 1:
                    progressBarProgress.Style = ProgressBarStyle.Marquee;

                    Send1840Cmd(ACmd1840_Connect);

                    ProgTimeSet();
                    AAutomate++;
                    break;

                case 2:
                    // F_ConnAck comes from a one-byte 0x02 reply decoded by Code1840DecodeReply.
                    if (ConnectionControl.Connection.F_ConnAck)
                    {
                        richTextBoxProgress.AppendText(" Connected" + Environment.NewLine + "Programming...");

                        progressBarProgress.Maximum = (int)S19.Application.AppCodeSize;
                        progressBarProgress.Style = ProgressBarStyle.Blocks;

                        // Programming starts at offset BOOTLOADER_184x_BOOTSIZE, so image bytes
                        // below it are not sent, while the progress bar range is the full
                        // AppCodeSize.
                        ProgAddress = BOOTLOADER_184x_BOOTSIZE;
                        AIterations = 3;

                        AAutomate = 10;
                    }
                    else if (ProgTimePassed(1000))
                    {
                        // Example: with AIterations 7, six timeouts step back and resend the
                        // connect command, and the seventh goes to case 100.
                        if (--AIterations != 0)
                        {
                            AAutomate--;
                        }
                        else
                        {
                            AAutomate = 100;
                        }
                    }
                    break;

                case 10:
                    ShowPercent(ProgAddress, S19.Application.AppCodeSize);

                    // The ack flag is cleared before each send, so an ack left over from the
                    // previous line is not taken for this one.
                    ConnectionControl.Connection.F_WriteDataAck = false;
                    Send1840DataLine(ProgAddress);

                    ProgTimeSet();
                    AAutomate++;
                    break;

                case 11:
                    if (ConnectionControl.Connection.F_WriteDataAck)
                    {
                        // The retry count is refilled after each acknowledged line, so the three
                        // attempts apply per line rather than to the whole image.
                        AIterations = 3;
                        // ProgAddress advances by BOOTLOADER_184x_APPHEADERSIZE after each ack,
                        // and once it reaches AppCodeSize the write phase ends.
                        ProgAddress += BOOTLOADER_184x_APPHEADERSIZE;
                        if (ProgAddress >= S19.Application.AppCodeSize)
                        {
                            richTextBoxProgress.AppendText(" Complete" + Environment.NewLine + "Verifying application...");

                            AAutomate = 20;
                        }
                        else
                        {
                            // Progress is redrawn only when the low eight bits of ProgAddress are
                            // zero, such as at 0x100 or 0x200, instead of after every line.
                            if ((ProgAddress & 0xFF) == 0)
                            {
                                ShowPercent(ProgAddress, S19.Application.AppCodeSize);
                            }

                            ConnectionControl.Connection.F_WriteDataAck = false;
                            Send1840DataLine(ProgAddress);

                            ProgTimeSet();
                        }
                    }
                    else if (ConnectionControl.Connection.F_ProgFlashError)
                    {
                        // A nonzero error code in a 0x03 reply aborts at once without retrying,
                        // and ErrorNum is shown as two hex digits.
                        S = "CPU reported error: Programming Error 0x" + ConnectionControl.Connection.ErrorNum.ToString("X2");
                        richTextBoxProgress.AppendText(" Aborted" + Environment.NewLine + S + Environment.NewLine);
                        MainForm.F_CommToAppProg = false;

                        buttonProg.Enabled = true;

                        MessageBox.Show(S, "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                    else if (ProgTimePassed(1500))
                    {
                        // A timeout goes back to step 10, which resends the same ProgAddress.
                        // After three failures in a row, case 101 ends the update.
                        if (--AIterations != 0)
                        {
                            AAutomate--;
                        }
                        else
                        {
                            AAutomate = 101;
                        }
                    }
                    break;

                case 20:
                    // AIterations still holds 3 from the last acknowledged line, and that becomes
                    // the retry count for the check.
                    ShowPercent(S19.Application.AppCodeSize, S19.Application.AppCodeSize);

                    ConnectionControl.Connection.F_AppCheckAck = false;
                    Send1840CheckApp();

                    ProgTimeSet();
                    AAutomate++;
                    break;

                case 21:
                    if (ConnectionControl.Connection.F_AppCheckAck)
                    {
                        richTextBoxProgress.AppendText(" Success");
                        // On a good check the reset command is queued, and step 30 finishes on the
                        // next call without waiting for any reply.
                        Send1840Reset();
                        AAutomate = 30;
                    }
                    else if (ConnectionControl.Connection.F_AppCheckError)
                    {
                        // A failed check aborts without retrying.
                        S = "Application verification failed. Reprogram application";
                        MainForm.F_CommToAppProg = false;

                        buttonProg.Enabled = true;

                        MessageBox.Show(S, "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                    else if (ProgTimePassed(1500))
                    {
                        if (--AIterations != 0)
                        {
                            AAutomate--;
                        }
                        else
                        {
                            AAutomate = 101;
                        }
                    }
                    break;

                case 30:
                    // This step runs one call after the reset was queued, and ShowPercent with
                    // equal values shows the bar full.
                    S = "Application update complete";
                    richTextBoxProgress.AppendText(Environment.NewLine);
                    ShowPercent(S19.Application.AppCodeSize, S19.Application.AppCodeSize);
                    
                    MainForm.F_CommToAppProg = false;

                    buttonProg.Enabled = true;

                    MessageBox.Show(S, "Application Update - Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;

                // This case is reached only from step 2 after every connection attempt timed out.
                // The bar is switched back from marquee and set to zero.
                case 100:
                    S = "Reader not responding, process terminated";
                    richTextBoxProgress.AppendText(Environment.NewLine + S + Environment.NewLine);
                    progressBarProgress.Style = ProgressBarStyle.Blocks;
                    ShowPercent(0, S19.Application.AppCodeSize);
                    MainForm.F_CommToAppProg = false;

                    buttonProg.Enabled = true;

                    MessageBox.Show(S, "Application Update - No Connection", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;

                // This case is reached from steps 11 and 21 after three timeouts in a row.
                case 101:
                    S = "Reader stopped responding, process terminated";
                    richTextBoxProgress.AppendText(Environment.NewLine + S + Environment.NewLine);
                    MainForm.F_CommToAppProg = false;

                    buttonProg.Enabled = true;

                    MessageBox.Show(S, "Application Update - Lost Connection", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;

                default:
                    // This catches any AAutomate value that has no case of its own.
                    S = "Application update error. Error code: 299." + Environment.NewLine + "Programming terminated.";
                    richTextBoxProgress.AppendText(Environment.NewLine + S + Environment.NewLine);
                    progressBarProgress.Style = ProgressBarStyle.Blocks;
                    ShowPercent(0, S19.Application.AppCodeSize);
                    labelPercent.Text = "";
                    MainForm.F_CommToAppProg = false;

                    buttonProg.Enabled = true;

                    MessageBox.Show(S, "Application Update - Internal Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
            }
            return true;
        }

        //#################################################

        private void Code1856ParseReply(int ALen)
        {
            // Counting the 0xA4 start byte as index 0, a frame is: length byte L, message code,
            // payload up to index L - 1, two CRC bytes (high first) at L and L + 1, then a 0x0D
            // terminator at L + 2. The CRC builds up as bytes arrive, over start byte, length,
            // code and payload.
            int i;
            byte b = 0;

            if (ALen > 0)
            {
                for (i = 0; i < ALen; i++)
                {
                    b = CommRecBuf[i];
                    if (Prog1856_MessageIndex == 0)
                    {
                        if (b == 0xA4)
                        {
                            Prog1856_MessageIndex = 1;
                        }
                    }
                    else if (Prog1856_MessageIndex == 1)
                    {
                        // L must be at least 3 to cover start, length and code. Payload and CRC
                        // bytes are stored at index - 3, the last one at L - 2, so requiring L - 2
                        // below the buffer length keeps every write inside Prog1856_MessageBuffer.
                        if ((b >= 3) && ((b - 2) < Prog1856_MessageBuffer.Length))
                        {
                            // Start CRC for message from MessageLen
                            Prog1856_MessageCRC = tCRC16.CalcByte(0, 0xA4);
                            Prog1856_MessageCRC = tCRC16.CalcByte(Prog1856_MessageCRC, b);

                            Prog1856_MessageLength = b;
                            Prog1856_MessageIndex++;
                        }
                        else
                        {
                            Prog1856_MessageIndex = 0;
                            if (b == 0xA4)
                            {
                                Prog1856_MessageIndex = 1;
                            }
                        }
                    }
                    else if (Prog1856_MessageIndex == 2)
                    {
                        // The message code is kept apart from the payload, and only code 0xA7 is
                        // passed on below.
                        Prog1856_MessageCRC = tCRC16.CalcByte(Prog1856_MessageCRC, b);

                        Prog1856_LowLevelMessageCode = b;
                        Prog1856_MessageIndex++;
                    }
                    else if (Prog1856_MessageIndex < Prog1856_MessageLength)
                    {
                        Prog1856_MessageCRC = tCRC16.CalcByte(Prog1856_MessageCRC, b);
                        Prog1856_MessageBuffer[Prog1856_MessageIndex - 3] = b;
                        Prog1856_MessageIndex++;
                    }
                    else if (Prog1856_MessageIndex < (Prog1856_MessageLength + 2))
                    {
                        // Two 8-bit shifts through the ushort push out whatever the previous frame
                        // left, so this value needs no reset at frame start.
                        Prog1856_MessageReceivedCRC = (ushort)(Prog1856_MessageReceivedCRC << 8);
                        Prog1856_MessageReceivedCRC += b;
                        // The CRC bytes are also copied after the payload, but only
                        // Prog1856_MessageReceivedCRC is compared.
                        Prog1856_MessageBuffer[Prog1856_MessageIndex - 3] = b;
                        Prog1856_MessageIndex++;
                    }
                    else
                    {
                        // Only the 0x0D terminator completes a frame. Any other byte here drops
                        // the frame and is rechecked as a new start byte.
                        if (b == 0x0D)
                        {
                            if (Prog1856_MessageReceivedCRC == Prog1856_MessageCRC)
                            {
                                // After the three header bytes are taken off,
                                // Prog1856_MessageLength is the payload count. Example: L = 10
                                // gives 7 payload bytes; the first 4 form the big-endian serial
                                // and 3 go to MessageData.
                                Prog1856_MessageLength -= 3;
                                // The payload is delivered only when the code is 0xA7, there are
                                // at least five bytes (four serial plus one data), MessageData has
                                // room and F_MessageRecived is clear. Otherwise a valid frame is
                                // dropped, so the reader must clear F_MessageRecived before the
                                // next message can arrive.
                                if ((Prog1856_LowLevelMessageCode == 0xA7) && (Prog1856_MessageLength >= 5) && ((Prog1856_MessageLength - 4) <= ConnectionControl.MessageData.Length) && (!ConnectionControl.F_MessageRecived))
                                {
                                    Prog1856_MessageSerial = Prog1856_MessageBuffer[0];
                                    Prog1856_MessageSerial <<= 8;
                                    Prog1856_MessageSerial += Prog1856_MessageBuffer[1];
                                    Prog1856_MessageSerial <<= 8;
                                    Prog1856_MessageSerial += Prog1856_MessageBuffer[2];
                                    Prog1856_MessageSerial <<= 8;
                                    Prog1856_MessageSerial += Prog1856_MessageBuffer[3];

                                    Prog1856_MessageLength -= 4;
                                    for (i = 0; i < Prog1856_MessageLength; i++)
                                    {
                                        ConnectionControl.MessageData[i] = Prog1856_MessageBuffer[i + 4];
                                    }
                                    ConnectionControl.MessageDataLength = (byte)(Prog1856_MessageLength);
                                    ConnectionControl.F_MessageRecived = true;
                                }
                            }
                            // The index returns to 0 whether or not the CRC matched, so a frame
                            // with a bad CRC is discarded.
                            Prog1856_MessageIndex = 0;
                        }
                        else
                        {
                            Prog1856_MessageIndex = 0;
                            if (b == 0xA4)
                            {
                                Prog1856_MessageIndex = 1;
                            }
                        }
                    }
                }
            }
        }

        //#################################################

        private void Send1856Cmd(uint ASerial, byte[] ACommand, byte ALen)
        {
            // Wraps ACommand as 0xA5, a length byte, 0xA4, 0xA7, the four-byte big-endian serial,
            // ALen command bytes, CRC and 0x0D. The length byte ALen + 11 equals the whole frame
            // size; for example, ALen 2 gives 13 bytes and a length byte of 13.
            int i = 0;
            ushort crc = 0;

            ConnectionControl.SendCommand[i++] = 0xA5;
            ConnectionControl.SendCommand[i++] = (byte)(ALen + 4 + 7);
            ConnectionControl.SendCommand[i++] = 0xA4;
            ConnectionControl.SendCommand[i++] = 0xA7;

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

            // The CRC starts at index 4, so it covers the serial and command bytes but not the
            // 0xA5, length, 0xA4 and 0xA7 bytes before them.
            for (int j = 4; j < i; j++)
            {
                crc = tCRC16.CalcByte(crc, ConnectionControl.SendCommand[j]);
            }

            ConnectionControl.SendCommand[i++] = (byte)(crc >> 8);
            ConnectionControl.SendCommand[i++] = (byte)(crc);

            ConnectionControl.SendCommand[i++] = (byte)0x0D;

            ConnectionControl.F_SendCommandLen = (byte)i;
            ConnectionControl.F_SendCommandReady = true;
            // Both flags are cleared on each send, so any later true value was set after this
            // command was queued.
            ConnectionControl.Connection.F_TargetNotFound = false;

            LocalBusPacket.F_StreamReceived = false;
        }

        //#################################################

        private void Send1856LoadLine(uint ASerial, uint AAddress)
        {
            // Sends one 128-byte page as sub-command 0xFA in the same wrapping as Send1856Cmd.
            // Length 0x8D (141) is the whole frame: 8 header bytes, 0xFA and the page number, 128
            // data bytes, 2 CRC bytes and 0x0D.
            int i = 0;
            ushort crc = 0;
            byte loopCount;
            byte data;

            ConnectionControl.SendCommand[i++] = 0xA5;
            ConnectionControl.SendCommand[i++] = 0x8D;
            ConnectionControl.SendCommand[i++] = 0xA4;
            ConnectionControl.SendCommand[i++] = 0xA7;

            ConnectionControl.SendCommand[i++] = (byte)(ASerial >> 24);
            ConnectionControl.SendCommand[i++] = (byte)(ASerial >> 16);
            ConnectionControl.SendCommand[i++] = (byte)(ASerial >> 8);
            ConnectionControl.SendCommand[i++] = (byte)(ASerial);

            ConnectionControl.SendCommand[i++] = 0xFA;
            // Bits 7 and 8 of AAddress give a page number from 0 to 3. Example: AAddress 0x180
            // gives 3, and 0x200 wraps back to 0.
            ConnectionControl.SendCommand[i++] = (byte)(AAddress >> 7 & 0x03);

            for (loopCount = 0; loopCount < 128; loopCount++)
            {
                // Bytes past AppCodeSize are padded with 0xFF, so the last page is full even when
                // the image ends mid-page. Example: with AppCodeSize 300 and AAddress 256, 44
                // bytes come from S19.Data and 84 are 0xFF.
                if ((AAddress + loopCount) >= S19.Application.AppCodeSize)
                {
                    data = 0xFF;
                }
                else
                {
                    data = S19.Data[AAddress + loopCount];
                }

                ConnectionControl.SendCommand[i++] = data;
            }

            // The CRC coverage is the same as in Send1856Cmd, from the serial through the last
            // data byte.
            for (int j = 4; j < i; j++)
            {
                crc = tCRC16.CalcByte(crc, ConnectionControl.SendCommand[j]);
            }

            ConnectionControl.SendCommand[i++] = (byte)(crc >> 8);
            ConnectionControl.SendCommand[i++] = (byte)(crc);

            ConnectionControl.SendCommand[i++] = (byte)0x0D;

            ConnectionControl.F_SendCommandLen = (byte)i;
            ConnectionControl.F_SendCommandReady = true;
            ConnectionControl.Connection.F_TargetNotFound = false;

            LocalBusPacket.F_StreamReceived = false;
        }
    }
    //#################################################
}
