/*
 * Holds the shared state of one device link. An outgoing command sits in a 256-byte buffer with
 * its length and a ready flag, and an incoming message sits in a 256-byte buffer with its length
 * and a received flag. TConnection gathers the acknowledgement and error flags, and the
 * constructor allocates both buffers and clears every flag and length.
 */
namespace DeviceMan
{
   public class TConnectionControl
   {
      public TConnection Connection;  //Communication with the device
      public byte[] SendCommand;
      /// <summary>
      /// As a byte, this length tops out at 255, one short of the 256-byte buffer.
      /// </summary>
      public byte F_SendCommandLen;
      public bool F_SendCommandReady;
      public bool F_MessageRecived;
      public byte MessageDataLength;
      public byte[] MessageData;

      public TConnectionControl()
      {
         Connection = new TConnection();
         SendCommand = new byte[256];
         F_SendCommandLen = 0;
         F_SendCommandReady = false;
         F_MessageRecived = false;
         MessageDataLength = 0;
         MessageData = new byte[256];
      }

      /// <summary>
      /// TConnection is a struct, so copying Connection into a local and setting flags there leaves
      /// this object's flags unchanged; write them through Connection itself.
      /// </summary>
      public struct TConnection
      {
         public bool F_ConnAck;
         public bool F_AccessAck;
         public bool F_TargetNotFound;
         public bool F_WriteDataAck;
         public uint WriteDataAddress;
         public bool F_StartProgAck;
         public bool F_ProgComplete;
         public bool F_ProgCancelledHeaderFail;
         public bool F_ProgCancelledNameFail;
         public bool F_ProgCancelledCodeFail;
         public bool F_ProgCancelledEepromFail;
         public bool F_EraseAck;
         public bool F_EraseFlashError;
         public bool F_ProgFlashNotErased;
         public bool F_ProgFlashProtected;
         public bool F_ProgFlashError;
         public bool F_ProgExited;
         public byte ErrorNum;
         public bool F_AppCheckAck;
         public bool F_AppCheckError;

      }
   }
}
