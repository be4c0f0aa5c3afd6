namespace DeviceMan
{
   /// <summary>
   /// CRC-8 of the STX/DLE/ETX frames (CreateASR650Frame builds them, tCommProtocolClass.AgridentProtocol
   /// checks them). The CRC is fed one byte at a time, with no final XOR, so running it over a frame
   /// and then over its own CRC byte leaves 0.
   /// </summary>
   public static class tCRC8
   {
      /// <summary>
      /// The polynomial x^8+x^4+x^3+x^2+1, taken low bit first (0xB8). From 0 it turns STX (0x02) into
      /// 200, the value the frame decoder starts from when it skips the STX.
      /// </summary>
      private const byte CRC8_Polynomial = 0xB8;

      public static byte DoCRC8_CCITT(byte ACRC, byte AByte)
      {
         ACRC ^= AByte;
         for (int i = 0; i < 8; i++)
         {
            if ((ACRC & 0x01) != 0)
               ACRC = (byte)((ACRC >> 1) ^ CRC8_Polynomial);
            else
               ACRC >>= 1;
         }
         return ACRC;
      }
   }
}
