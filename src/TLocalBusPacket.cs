/*
 * Holds local bus capability acknowledgement flags and one received stream packet, made of a
 * command header, a message header and a 256-byte data buffer. The constructor clears the flags
 * and zeroes every header field, and the field initializer allocates StreamData.
 */
namespace DeviceMan
{
   public class TLocalBusPacket
   {

      public bool F_CANBusSupportAck;
      public bool F_CANBusSupport128Ack;
      public bool F_3WireSupportAck;

      public bool F_StreamReceived;
      /// <summary>
      /// Both headers are struct fields, so the constructor sets their members in place without
      /// allocating anything.
      /// </summary>
      public TStreamCommand StreamCommand;
      public TStreamMessage StreamMessage;
      public byte[] StreamData = new byte[256];

      public TLocalBusPacket()
      {
         F_CANBusSupportAck = false;
         F_CANBusSupport128Ack = false;
         F_3WireSupportAck = false;
         F_StreamReceived = false;
         StreamCommand.Command = 0;
         StreamCommand.SubNumber = 0;
         StreamCommand.DataLength = 0;
         StreamCommand.SerialNum = 0;
         StreamCommand.BridgeBoardSerialNum = 0;
         StreamMessage.Message = 0;
         StreamMessage.SubNumber = 0;
         StreamMessage.DataLength = 0;
         StreamMessage.SerialNum = 0;
      }
      public struct TStreamCommand
      {
         public byte Command;
         public byte SubNumber;
         public byte DataLength;
         public ushort SerialNum;
         public uint BridgeBoardSerialNum;
      };

      public struct TStreamMessage
      {
         public byte Message;
         public byte SubNumber;
         public byte DataLength;
         public ushort SerialNum;
      };
   }
}
