/*
 * Runs a firmware update of a reader as a step machine, and handles the framed serial replies and
 * outgoing packets that go with it. Code1820Prog does one step per call and keeps its position in
 * AAutomate. It sends commands, then polls acknowledge flags on ConnectionControl.Connection under
 * timeouts from ProgTimeSet and ProgTimePassed, and returns true while it should be called again.
 * Code1830ParseReply assembles reply frames from CommRecBuf and hands each complete one to
 * Code1830DecodeReply, which sets connection flags, the acknowledged write address or the
 * LocalBusPacket stream fields. The Send methods fill ConnectionControl.SendCommand with a frame
 * that starts with 0xA5 and a length byte and ends with 13, then set F_SendCommandReady.
 */
using System;
using System.Windows.Forms;
using System.Media;

namespace DeviceMan
{
public partial class FormAppProg : Form
{
//*** Start FormAppProg_FileUnit block ***//
private bool Code1820Prog()
{
// Each call runs only the step selected by AAutomate: 0 to 4 connect and gain memory access, 10
// and 11 send the image in 128-byte lines, 12 to 14 start and await the update, and 100 and 101
// handle missing replies. Every path that returns false ends the process, clears
// MainForm.F_CommToAppProg and re-enables buttonProg.
string LResult;
switch(AAutomate)
 {
 case 0:
 ResetCommControl(); 

 //Clear progress text and reset status
 richTextBoxProgress.Clear();
 richTextBoxProgress.AppendText("Connecting to reader...");

 //Prepare for progress display
 progressBarProgress.Style = ProgressBarStyle.Marquee;
 
 // This allows three connection attempts in total, counted down in step 100.
 AIterations = 3;
 AAutomate++;
 break;

 //Send program code update command
 case 1:
 // Only application codes 0x1820 and 0x1821 are accepted, and the code picks which update command
 // is sent. Any other code stops here with the bar shown full.
 if (S19.Application.AppCode == 0x1820)
  {
  SendCmd(ACmd1820_ToProg);
  }
 else if (S19.Application.AppCode == 0x1821)
  {
  SendCmd(ACmd1821_ToProg);
  }
 else
  {
  //Invalid code
  LResult = "Unsupported firmware. Programming cancelled.";
  richTextBoxProgress.AppendText( Environment.NewLine + LResult + Environment.NewLine );
  ShowPercent(S19.Application.AppCodeSize, S19.Application.AppCodeSize, false);
  progressBarProgress.Style = ProgressBarStyle.Blocks;
  MainForm.F_CommToAppProg = false;
  buttonProg.Enabled = true;
  MessageBox.Show( LResult, "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
  return false;
  }

 // Starts the timer that step 2 uses to give the reader 1000 units, as counted by ProgTimePassed,
 // to reset before the connect command.
 ProgTimeSet();
 AAutomate++;
 break;

 //Send program code connect command
 case 2:
 //Wait for reset
 if (ProgTimePassed(1000))
  {
  if (S19.Application.AppCode == 0x1820)
   {
   SendCmd(ACmd1820_Connect);
   }
  else if (S19.Application.AppCode == 0x1821)
   {
   SendCmd(ACmd1821_Connect);
   }

  ProgTimeSet();
  AAutomate++;
  }
 break;

 //Check if connected
 case 3:
 // Code1830DecodeReply sets F_ConnAck when it sees the two-byte connect reply. Without that reply
 // within 1000 units, the attempt counts as a connection timeout for step 100.
 if (ConnectionControl.Connection.F_ConnAck)
  {
  //Reply received
  richTextBoxProgress.AppendText( " Connected" + Environment.NewLine + "Getting access to memory..." );
  SendCmd(ACmd1820_Access);

  ProgTimeSet();
  AAutomate++;
  }
 else if (ProgTimePassed(1000))
  {
  AAutomate = 100;
  }
 break;

 //Check for access granted
 case 4:
 if (ConnectionControl.Connection.F_AccessAck)
  {
  //Access granted
  richTextBoxProgress.AppendText( " Access granted" );

  richTextBoxProgress.AppendText( Environment.NewLine + "Sending data to reader..." );
  progressBarProgress.Style = ProgressBarStyle.Blocks;

  // Writing always starts at image offset 0, and only after access has been granted.
  ProgAddress = 0;
  AAutomate = 10;
  }
 else if (ProgTimePassed(1000))
  {
  AAutomate = 100;
  }
 break;

 //Write the data
 case 10:
 // The sentinel address and the cleared flag mean only an acknowledgement arriving after this send
 // can satisfy step 11. No 128-aligned line address equals 0xFFFFFFFF.
 ConnectionControl.Connection.WriteDataAddress = 0xFFFFFFFF;
 ConnectionControl.Connection.F_WriteDataAck = false;
 Send1820DataLine(ProgAddress);
 ProgTimeSet();
 AAutomate++;
 break;

 //Check for ack
 case 11:
 // The reply must echo the address just sent, which Code1830DecodeReply takes from the 6-byte
 // write acknowledgement. An ack for another line is ignored and ends in the 1000-unit timeout.
 if (ConnectionControl.Connection.F_WriteDataAck && ConnectionControl.Connection.WriteDataAddress == ProgAddress)
  {
  ProgAddress += 128;
  
  if (ProgAddress < S19.Application.AppCodeSize)
   {
   // Data transfer fills the first 80% of the bar. With AppCodeSize 65536, after the first line
   // ProgAddress is 128, and 128 * 8 / 10 = 102 of 65536 is shown.
   ShowPercent(ProgAddress * 8 / 10, S19.Application.AppCodeSize, false);

   ConnectionControl.Connection.WriteDataAddress = 0xFFFFFFFF;
   ConnectionControl.Connection.F_WriteDataAck = false;
   Send1820DataLine(ProgAddress);
   }
  else
   {
   //Write complete, send program start command
   richTextBoxProgress.AppendText( " Complete" );
   SendCmd(ACmd1820_Prog);
   AAutomate++;
   }

  // The timer restarts on every accepted ack, so the 1000-unit limit applies per line, and after
  // the last line to the start command.
  ProgTimeSet();
  } //if (ConnectionControl.Connection.F_WriteDataAck && ConnectionControl.Connection.WriteDataAddress == ProgAddress)
 else if (ProgTimePassed(1000))
  {
  // Timeouts after access is granted go to step 101, which ends without a retry, unlike step 100.
  AAutomate = 101;
  }
 break;

 //Check for program start ack
 case 12:
 if (ConnectionControl.Connection.F_StartProgAck)
  {
  //Received
  richTextBoxProgress.AppendText( Environment.NewLine + "Updating application..." );

  ProgTimeSet();
  AAutomate++;
  }
 else if (ProgTimePassed(1000))
  {
  AAutomate = 101;
  }
 break;

 //Check for complete
 case 13:
 // Cancellation flags are tested before F_ProgComplete, so a reported failure wins if both are
 // set.
 if (ConnectionControl.Connection.F_ProgCancelledHeaderFail)
  {
  //Header fail
  LResult = "Error: application header not found";
  richTextBoxProgress.AppendText( " Aborted" + Environment.NewLine + LResult + Environment.NewLine );
  progressBarProgress.Style = ProgressBarStyle.Blocks;
  ShowPercent(0, S19.Application.AppCodeSize, false);
  labelPercent.Text = "";
  MainForm.F_CommToAppProg = false;
  buttonProg.Enabled = true;
  MessageBox.Show( LResult, "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
  return false;
  }
 else if (ConnectionControl.Connection.F_ProgCancelledNameFail)
  {
  //Name fail
  LResult = "Error: application name mismatch";
  richTextBoxProgress.AppendText( " Aborted" + Environment.NewLine + LResult + Environment.NewLine );
  progressBarProgress.Style = ProgressBarStyle.Blocks;
  ShowPercent(0, S19.Application.AppCodeSize, false);
  labelPercent.Text = "";
  MainForm.F_CommToAppProg = false;
  buttonProg.Enabled = true;
  MessageBox.Show( LResult, "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
  return false;
  }
 else if (ConnectionControl.Connection.F_ProgCancelledCodeFail)
  {
  //Code fail
  LResult = "Error: application code mismatch";
  richTextBoxProgress.AppendText( " Aborted" + Environment.NewLine + LResult + Environment.NewLine );
  progressBarProgress.Style = ProgressBarStyle.Blocks;
  ShowPercent(0, S19.Application.AppCodeSize, false);
  labelPercent.Text = "";
  MainForm.F_CommToAppProg = false;
  buttonProg.Enabled = true;
  MessageBox.Show( LResult, "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
  return false;
  }
 else if (ConnectionControl.Connection.F_ProgCancelledEepromFail)
  {
  //Eeprom fail
  LResult = "Memory error";
  richTextBoxProgress.AppendText( " Aborted" + Environment.NewLine + LResult + Environment.NewLine );
  progressBarProgress.Style = ProgressBarStyle.Blocks;
  ShowPercent(0, S19.Application.AppCodeSize, false);
  labelPercent.Text = "";
  MainForm.F_CommToAppProg = false;
  buttonProg.Enabled = true;
  MessageBox.Show( LResult, "Application Update - Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
  return false;
  }
 else if (ConnectionControl.Connection.F_ProgComplete)
  {
  //Complete
  ShowPercent(S19.Application.AppCodeSize, S19.Application.AppCodeSize, false);
  progressBarProgress.Style = ProgressBarStyle.Blocks;
  // Step 14 waits 200 units so the full bar is visible before the success message box appears.
  ProgTimeSet();
  AAutomate++;
  }
 else
  {
  uint LTimeOut;
  uint LPercent;
  //Wait
  LTimeOut = (S19.Application.AppCodeSize / 10) + 10000;
  if (ProgTimePassed(LTimeOut))
   {
   //Timeout    
   AAutomate = 101;
   }
  else
   {
   // The bar continues from 80% at two counts per elapsed unit and is capped at AppCodeSize. For
   // 65536 bytes it starts at 52428 and reaches the cap after 6554 units.
   LPercent = S19.Application.AppCodeSize * 8 / 10 + GetProgTimePassed() * 2;
   if (LPercent > S19.Application.AppCodeSize)
    {
    LPercent = S19.Application.AppCodeSize;
    }
   ShowPercent(LPercent, S19.Application.AppCodeSize, true);
   }
  }
 break;

 //Complete
 case 14:
 if (ProgTimePassed(200))
  {
  //OK
  LResult = "Application update complete";
  richTextBoxProgress.AppendText( " Success" + Environment.NewLine + LResult + Environment.NewLine );
  MainForm.F_CommToAppProg = false;
  buttonProg.Enabled = true;
  MessageBox.Show( LResult, "Application Update - Success", MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
  return false;
  }
 break;

 //Connection timeout, retry or exit
 case 100:
 // Reached from steps 3 and 4. Since step 0 sets AIterations to 3, the first two timeouts restart
 // at step 1, which resends the update command, and the third ends the process.
 AIterations--;
 if (AIterations == 0)
  {
  progressBarProgress.Style = ProgressBarStyle.Blocks;
  LResult = "Reader not responding, process terminated";
  richTextBoxProgress.AppendText( Environment.NewLine + LResult + Environment.NewLine );
  MainForm.F_CommToAppProg = false;
  buttonProg.Enabled = true;
  MessageBox.Show( LResult, "Application Update - No Connection", MessageBoxButtons.OK, MessageBoxIcon.Error );
  return false;
  }
 else
  {
  AAutomate = 1;
  }
 break;

 //Connection timeout during update, exit
 case 101:
 progressBarProgress.Style = ProgressBarStyle.Blocks;
 LResult = "Reader stopped responding, process terminated";
 richTextBoxProgress.AppendText( Environment.NewLine + LResult + Environment.NewLine );
 MainForm.F_CommToAppProg = false;
 buttonProg.Enabled = true;
 MessageBox.Show( LResult, "Application Update - Lost Connection", MessageBoxButtons.OK, MessageBoxIcon.Error );
 return false;

 //Default
 default:
 // Any AAutomate value without its own case, such as 5 to 9 or 15 to 99, ends here.
 LResult = "Application update error. Error code: 299." + Environment.NewLine + "Programming terminated.";
 richTextBoxProgress.AppendText( Environment.NewLine + LResult + Environment.NewLine );
 progressBarProgress.Style = ProgressBarStyle.Blocks;
 ShowPercent(0, S19.Application.AppCodeSize, false);
 labelPercent.Text = "";
 MainForm.F_CommToAppProg = false;
 buttonProg.Enabled = true;
 MessageBox.Show( LResult, "Application Update - Internal Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
 return false;
 }

// True tells the caller the update is still running and this method must be called again.
return true;
}

//Decode message
private void Code1830DecodeReply(int ALength)
{
//Connection acknowledge
//NAK, ô
if (ALength == 2 && Prog1830_MessageBuffer[0] == 21 && Prog1830_MessageBuffer[1] == 244)
 {
 //Yes
 ConnectionControl.Connection.F_ConnAck = true;
 // Every matched reply sets its result and returns, so the first matching test wins. ALength
 // counts only the payload between the length byte and the closing 13, which Code1830ParseReply
 // limits to 2 through 13.
 return;
 }

//Erase flash acknowledge
//N, ú
if (ALength == 2 && Prog1830_MessageBuffer[0] == 78 && Prog1830_MessageBuffer[1] == 250)
 {
 //Yes
 ConnectionControl.Connection.F_EraseAck = true;
 return;
 }

//Flash erase error
//O
if (ALength == 2 && Prog1830_MessageBuffer[0] == 79)
 {
 //Yes
 ConnectionControl.Connection.F_EraseFlashError = true;
 // Only the first byte identifies this error reply, and the second byte is kept as the error
 // number.
 ConnectionControl.Connection.ErrorNum = Prog1830_MessageBuffer[1];
 return;
 }

//Program flash ack, not erased
//$, "
if (ALength == 2 && Prog1830_MessageBuffer[0] == 36 && Prog1830_MessageBuffer[1] == 34)
 {
 //Yes
 ConnectionControl.Connection.F_ProgFlashNotErased = true;
 return;
 }

//Program flash ack, protected
//$, 2
if (ALength == 2 && Prog1830_MessageBuffer[0] == 36 && Prog1830_MessageBuffer[1] == 50)
 {
 //Yes
 ConnectionControl.Connection.F_ProgFlashProtected = true;
 return;
 }

//Program flash error
//%
if (ALength == 2 && Prog1830_MessageBuffer[0] == 37)
 {
 //Yes
 ConnectionControl.Connection.F_ProgFlashError = true;
 ConnectionControl.Connection.ErrorNum = Prog1830_MessageBuffer[1];
 return;
 }

//Exit ack
//ç,ù
if (ALength == 2 && Prog1830_MessageBuffer[0] == 231 && Prog1830_MessageBuffer[1] == 249)
 {
 //Yes
 ConnectionControl.Connection.F_ProgExited = true;
 return;
 }

//Write data acknowledge
//$, 0x12
if (ALength == 6 && Prog1830_MessageBuffer[0] == 36 && Prog1830_MessageBuffer[1] == 18)
 {
 uint LAddr = 0;
 //Address
 ConnectionControl.Connection.F_WriteDataAck = true;
 // The four bytes after the 36, 18 header form a big-endian address: 00 00 01 00 gives 256. Step
 // 11 of Code1820Prog compares this address against ProgAddress.
 LAddr = (uint)Prog1830_MessageBuffer[2];
 LAddr <<= 8;
 LAddr += (uint)Prog1830_MessageBuffer[3];
 LAddr <<= 8;
 LAddr += (uint)Prog1830_MessageBuffer[4];
 LAddr <<= 8;
 LAddr += (uint)Prog1830_MessageBuffer[5];
 ConnectionControl.Connection.WriteDataAddress = LAddr;
 return;
 }

//******
//MDLB V2
//******
//CAN bus or 2- and 3-wire bus support ack
//ê,9
if (ALength == 2 && Prog1830_MessageBuffer[0] == 234 && Prog1830_MessageBuffer[1] == 57)
 {
 //Yes
 LocalBusPacket.F_CANBusSupportAck = true;
 return;
 }

//Transparent 2- and 3-wire bus supported ack
//ê,:
if (ALength == 2 && Prog1830_MessageBuffer[0] == 234 && Prog1830_MessageBuffer[1] == 58)
 {
 //Yes
 LocalBusPacket.F_3WireSupportAck = true;
 return;
 }

//128 byte CAN bus support ack
//ê,;
if (ALength == 2 && Prog1830_MessageBuffer[0] == 234 && Prog1830_MessageBuffer[1] == 59)
 {
 //Yes
 LocalBusPacket.F_CANBusSupport128Ack = true;
 return;
 }

// Both stream reply decoders below share LDataLength. Each copies the payload bytes after its
// header into LocalBusPacket.StreamData from index 0.
int LDataLength;

//Response
//A,12
if (ALength >= 5 && ALength <= 13 && Prog1830_MessageBuffer[0] == 65 && Prog1830_MessageBuffer[1] == 12)
 {
 //Yes
 LDataLength = ALength - 5;
 // The three header bytes after 65, 12 pack a 6-bit message, a 4-bit sub number and a 14-bit
 // serial, the reverse of the packing in Send1830CANBusCmd. Bytes 0x0D, 0x81, 0x23 give message 3,
 // sub number 6 and serial 0x0123. Since ALength is at most 13, up to 8 data bytes follow.
 LocalBusPacket.StreamMessage.DataLength = (byte)LDataLength;
 LocalBusPacket.StreamMessage.Message = (byte)(Prog1830_MessageBuffer[2] >> 2);
 LocalBusPacket.StreamMessage.SubNumber = (byte)(Prog1830_MessageBuffer[2] & 3);
 LocalBusPacket.StreamMessage.SubNumber <<= 2;
 LocalBusPacket.StreamMessage.SubNumber += (byte)(Prog1830_MessageBuffer[3] >> 6);
 LocalBusPacket.StreamMessage.SerialNum = (ushort)(Prog1830_MessageBuffer[3] & 63);
 LocalBusPacket.StreamMessage.SerialNum <<= 8;
 LocalBusPacket.StreamMessage.SerialNum += Prog1830_MessageBuffer[4];
 if (LDataLength != 0)
  {
  for (int i = 0; i < LDataLength; i ++)
   {
   LocalBusPacket.StreamData[i] = Prog1830_MessageBuffer[i + 5];
   }
  }

 //Got it
 LocalBusPacket.F_StreamReceived = true;
 return;
 }

//Transparent bus response
//A,14
if (ALength >= 3 && Prog1830_MessageBuffer[0] == 65 && Prog1830_MessageBuffer[1] == 14)
 {
 //Yes
 LDataLength = ALength - 3;
 // This reply has one header byte, with the message in the top 3 bits and the sub number in the
 // low 5 bits, matching byte 8 of Send18303WireCmd. With ALength at most 13, up to 10 data bytes
 // follow.
 LocalBusPacket.StreamMessage.DataLength = (byte)LDataLength;
 LocalBusPacket.StreamMessage.Message = (byte)(Prog1830_MessageBuffer[2] >> 5);
 LocalBusPacket.StreamMessage.SubNumber = (byte)(Prog1830_MessageBuffer[2] & 0x1F);
 if (LDataLength != 0)
  {
  for (int i = 0; i < LDataLength; i ++)
   {
   LocalBusPacket.StreamData[i] = Prog1830_MessageBuffer[i + 3];
   }
  }

 //Got it
 LocalBusPacket.F_StreamReceived = true;
 return;
 }

//Target not found reply
//A,15
if (ALength == 2 && Prog1830_MessageBuffer[0] == 65 && Prog1830_MessageBuffer[1] == 15)
 {
 //Yes
 ConnectionControl.Connection.F_TargetNotFound = true;
 return;
 }
}

//Parse data
private void Code1830ParseReply(int ALen)
{
// A frame is 'Z', a length byte counting the whole frame, the payload and a closing 13.
// Prog1830_MessageIndex keeps the position across calls, so a frame may span several receive
// buffers.
if (ALen > 0) 
 {
 //Receive 
 for (int i = 0; i < ALen; i ++)
  {
  byte LDat = CommRecBuf[i];

  //Reply data
  if (Prog1830_MessageIndex == 1)
   {
   //Length
   if (LDat >= 5 && LDat <= 16)
    {
    // A length byte of 6 gives Prog1830_MessageLength 5. Payload bytes arrive at indexes 2 to 4
    // and are stored at buffer positions 0 to 2, the byte at index 5 must be 13, and the decoder
    // gets 5 - 2 = 3 bytes. Lengths 5 to 16 allow payloads of 2 to 13 bytes.
    Prog1830_MessageLength = LDat - 1;
    Prog1830_MessageIndex ++;
    continue;
    }
   // An out-of-range length drops the frame. This byte then falls through to the start check
   // below, so it may itself begin a new frame.
   Prog1830_MessageIndex = 0;
   }
  else if (Prog1830_MessageIndex > 1)
   {
   // Payload bytes skip the start check through continue, so a 'Z' inside a payload is kept as
   // data.
   if (Prog1830_MessageIndex < Prog1830_MessageLength)
    {
    //Collect
    Prog1830_MessageBuffer[Prog1830_MessageIndex - 2] = LDat;
    Prog1830_MessageIndex ++;
    continue;
    }

   //Final byte
   if (LDat == 0x0D)
    {
    // A frame whose final byte is not 13 is discarded without decoding.
    Code1830DecodeReply(Prog1830_MessageLength - 2);
    }
   Prog1830_MessageIndex = 0;
   }

  //Start
  if (LDat == Char.ConvertToUtf32("Z", 0))
   {
   // Bytes before a start byte are ignored. A 'Z' that arrives in place of a length or end byte
   // restarts the frame.
   Prog1830_MessageIndex = 1;
   }
  }
 }
}

//Prepare 1830 CAN bus command
private void Send1830CANBusCmd()
{
// Packs LocalBusPacket.StreamCommand into a CAN bus frame: 0xA5, length, 0xA8, 31, three header
// bytes, data, 13, so the length byte is data length + 8. The header keeps only a 6-bit command, a
// 4-bit sub number and a 14-bit serial, because the masks and byte casts drop higher bits. Command
// 3, sub 6 and serial 0x0123 give 0x0D, 0x81, 0x23.
byte LCmd, LSub;
ushort LSerial;
byte LLen;

LCmd = LocalBusPacket.StreamCommand.Command;
LSub = LocalBusPacket.StreamCommand.SubNumber;
LSerial = LocalBusPacket.StreamCommand.SerialNum;
LLen = LocalBusPacket.StreamCommand.DataLength;
// Data is capped at 200 bytes so the frame length of 208 still fits in its byte.
if (LLen > 200)
 {
 LLen = 200;
 }

ConnectionControl.SendCommand[0] = 0xA5;
ConnectionControl.SendCommand[1] = (byte)(LLen + 8);
ConnectionControl.SendCommand[2] = 0xA8; 
ConnectionControl.SendCommand[3] = 31; 
ConnectionControl.SendCommand[4] = (byte)(LCmd << 2 | LSub >> 2 & 3);
ConnectionControl.SendCommand[5] = (byte)(LSub << 6 | LSerial >> 8 & 0x3F);
ConnectionControl.SendCommand[6] = (byte)LSerial;
if (LLen != 0)
 {
 for (int i = 0; i < LLen; i ++)
  {
  ConnectionControl.SendCommand[i + 7] = LocalBusPacket.StreamData[i];
  }
 }
ConnectionControl.SendCommand[(LLen + 7)] = 13;
ConnectionControl.F_SendCommandLen = (byte)(LLen + 8);
ConnectionControl.F_SendCommandReady = true;
// Clearing these reply flags after the frame is ready stops flags left by an earlier reply from
// being read as an answer to this command.
ConnectionControl.Connection.F_TargetNotFound = false;
LocalBusPacket.F_StreamReceived = false;
}

//Prepare 1830 3-wire command
private void Send18303WireCmd()
{
// Builds the 3-wire frame: 0xA5, length, 0xA8, 32, the 32-bit bridge board serial big-endian, one
// byte with a 3-bit command above a 5-bit sub number, data, 13. The length byte is data length +
// 10, and data is capped at 16 bytes.
byte LCmd, LSub;
uint LBridge;
byte LLen;

LCmd = LocalBusPacket.StreamCommand.Command;
LSub = LocalBusPacket.StreamCommand.SubNumber;
LBridge = LocalBusPacket.StreamCommand.BridgeBoardSerialNum;
LLen = LocalBusPacket.StreamCommand.DataLength;
if (LLen > 16)
 {
 LLen = 16;
 }

ConnectionControl.SendCommand[0] = 0xA5;
ConnectionControl.SendCommand[1] = (byte)(LLen + 10);
ConnectionControl.SendCommand[2] = 0xA8; 
ConnectionControl.SendCommand[3] = 32; 
ConnectionControl.SendCommand[4] = (byte)(LBridge >> 24 & 0xFF);
ConnectionControl.SendCommand[5] = (byte)(LBridge >> 16 & 0xFF);
ConnectionControl.SendCommand[6] = (byte)(LBridge >> 8 & 0xFF);
ConnectionControl.SendCommand[7] = (byte)LBridge;
ConnectionControl.SendCommand[8] = (byte)(LCmd << 5 | LSub & 0x1F);
if (LLen != 0)
 {
 for (int i = 0; i < LLen; i ++)
  {
  ConnectionControl.SendCommand[i + 9] = LocalBusPacket.StreamData[i];
  }
 }
ConnectionControl.SendCommand[(LLen + 9)] = 13;
ConnectionControl.F_SendCommandLen = (byte)(LLen + 10);
ConnectionControl.F_SendCommandReady = true;
ConnectionControl.Connection.F_TargetNotFound = false;
LocalBusPacket.F_StreamReceived = false;
}

//Prepare 1830 data line command
private void Send1830DataLine(uint AAddress)
{
// Builds a 139-byte direct frame for the 128-byte line of S19.Data starting at AAddress, so
// S19.Data must hold 128 bytes from there.
ushort LCrc = 0;

//Program data for 1820
ConnectionControl.SendCommand[0] = 0xA5; //Startbyte Header 
ConnectionControl.SendCommand[1] = 139;  //Data Len
ConnectionControl.SendCommand[2] = 0x63; //Command c 
ConnectionControl.SendCommand[3] = 0x2E; //Command . 
ConnectionControl.SendCommand[4] = (byte)(AAddress >> 24); //Address
ConnectionControl.SendCommand[5] = (byte)(AAddress >> 16); //Address
ConnectionControl.SendCommand[6] = (byte)(AAddress >> 8); //Address
ConnectionControl.SendCommand[7] = (byte)(AAddress); //Address
for (int i = 0; i < 128; i ++)
 {
 byte LData = S19.Data[AAddress + i];
 ConnectionControl.SendCommand[i + 8] = LData;
 }
// The CRC16 covers bytes 4 to 135, the four address bytes and the 128 data bytes. It is stored
// high byte first, just before the closing 13.
for (int i = 4; i < 136; i ++)
 {
 LCrc = tCRC16.CalcByte(LCrc, ConnectionControl.SendCommand[i]);
 }
ConnectionControl.SendCommand[136] = (byte)(LCrc >> 8); 
ConnectionControl.SendCommand[137] = (byte)LCrc; 
ConnectionControl.SendCommand[138] = 0x0D;

ConnectionControl.F_SendCommandLen = 139;
ConnectionControl.F_SendCommandReady = true;
ConnectionControl.Connection.F_TargetNotFound = false;
LocalBusPacket.F_StreamReceived = false;
}

//Prepare 1830 CANBus data line command
private void Send1830CANBusDataLine(uint AAddress, byte ABlockNum)
{
//Random 8 chunk
if (ABlockNum < 16)
 {
 // A 128-byte line is sent as 16 blocks of 8 bytes, and block numbers 0 to 15 fit the 4-bit sub
 // number. Block 5, for example, carries AAddress + 40 to + 47.
 LocalBusPacket.StreamCommand.DataLength = 8;
 LocalBusPacket.StreamCommand.SubNumber = ABlockNum;
 LocalBusPacket.StreamCommand.Command = 3;
 for (int i = 0; i < 8; i ++)
  {
  LocalBusPacket.StreamData[i] = S19.Data[AAddress + ABlockNum * 8 + i];
  }
 }
//CRC chunk
else
 {
 // Any block number of 16 or more sends command 4 instead, carrying the line address big-endian
 // and two CRC16 values. The first CRC runs over the data and then the address bytes forward; the
 // second runs over both in reverse byte order.
 LocalBusPacket.StreamCommand.DataLength = 8;
 LocalBusPacket.StreamCommand.SubNumber = 0;
 LocalBusPacket.StreamCommand.Command = 4;
 ushort LCrc1 = 0;
 ushort LCrc2 = 0;
 for (int i = 0; i < 128; i ++)
  {
  LCrc1 = tCRC16.CalcByte(LCrc1, S19.Data[AAddress + i]);
  }
 for (int i = 0; i < 128; i ++)
  {
  LCrc2 = tCRC16.CalcByte(LCrc2, S19.Data[AAddress + (127 - i)]);
  }
 LocalBusPacket.StreamData[0] = (byte)(AAddress >> 24);
 LocalBusPacket.StreamData[1] = (byte)(AAddress >> 16);
 LocalBusPacket.StreamData[2] = (byte)(AAddress >> 8);
 LocalBusPacket.StreamData[3] = (byte)AAddress;
 for (int i = 0; i < 4; i ++)
  {
  LCrc1 = tCRC16.CalcByte(LCrc1, LocalBusPacket.StreamData[i]);
  }
 for (int i = 0; i < 4; i ++)
  {
  LCrc2 = tCRC16.CalcByte(LCrc2, LocalBusPacket.StreamData[3 - i]);
  }
 LocalBusPacket.StreamData[4] = (byte)(LCrc1 >> 8);
 LocalBusPacket.StreamData[5] = (byte)LCrc1;
 LocalBusPacket.StreamData[6] = (byte)(LCrc2 >> 8);
 LocalBusPacket.StreamData[7] = (byte)LCrc2;
 }
Send1830CANBusCmd();
}

//Prepare 1830 CANBus data line 128 byte command
private void Send1830CANBusDataLine128(uint AAddress)
{
//128 block
LocalBusPacket.StreamCommand.DataLength = 128;
// Sends the whole line as one command 3 packet with sub number 0, within the 200-byte data cap of
// Send1830CANBusCmd.
LocalBusPacket.StreamCommand.SubNumber = 0;
LocalBusPacket.StreamCommand.Command = 3;
for (int i = 0; i < 128; i ++)
 {
 LocalBusPacket.StreamData[i] = S19.Data[AAddress + i];
 }
Send1830CANBusCmd();
}

//Prepare 1830 3-wire data line command
private void Send18303WireDataLine(uint AAddress, byte ABlockNum)
{
//Random 16 chunk
if (ABlockNum < 8)
 {
 // The 3-wire path splits a line into 8 blocks of 16 bytes, the data cap of Send18303WireCmd.
 // Block 3, for example, carries AAddress + 48 to + 63.
 LocalBusPacket.StreamCommand.DataLength = 16;
 LocalBusPacket.StreamCommand.SubNumber = ABlockNum;
 LocalBusPacket.StreamCommand.Command = 3;
 for (int i = 0; i < 16; i ++)
  {
  LocalBusPacket.StreamData[i] = S19.Data[AAddress + ABlockNum * 16 + i];
  }
 }
//CRC chunk
else
 {
 // Block numbers of 8 or more send a 4-byte CRC packet as command 4 with sub number 1.
 LocalBusPacket.StreamCommand.DataLength = 4;
 LocalBusPacket.StreamCommand.SubNumber = 1;
 LocalBusPacket.StreamCommand.Command = 4;
 ushort LCrc = 0;
 for (int i = 0; i < 128; i ++)
  {
  LCrc = tCRC16.CalcByte(LCrc, S19.Data[AAddress + i]);
  }
 // The line is identified by its index, AAddress divided by 128, in two big-endian bytes, which
 // are also fed into the CRC after the data. Address 0x1A80 gives index 53, bytes 0x00 and 0x35.
 AAddress >>= 7;
 LocalBusPacket.StreamData[0] = (byte)(AAddress >> 8);
 LocalBusPacket.StreamData[1] = (byte)AAddress;
 LCrc = tCRC16.CalcByte(LCrc, LocalBusPacket.StreamData[0]);
 LCrc = tCRC16.CalcByte(LCrc, LocalBusPacket.StreamData[1]);
 LocalBusPacket.StreamData[2] = (byte)(LCrc >> 8);
 LocalBusPacket.StreamData[3] = (byte)LCrc;
 }
Send18303WireCmd();
}

//*** Finish FormAppProg_FileUnit block ***//

}
}
