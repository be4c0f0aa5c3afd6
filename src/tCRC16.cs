namespace DeviceMan
{
   /// <summary>
   /// CRC-16 of the firmware images and of the bootloader and Velnoria frames. The table is taken low
   /// byte first: CRC = CRC16_Table[(CRC ^ Byte) &amp; 0xFF] ^ (CRC &gt;&gt; 8), starting from 0 with no
   /// final XOR. TS19 indexes the table itself in the same way.
   /// </summary>
   public static class tCRC16
   {
      /// <summary>
      /// The polynomial x^16+x^15+x^2+1 (0x8005), taken low bit first (0xA001).
      /// </summary>
      private const ushort CRC16_Polynomial = 0xA001;

      public static readonly ushort[] CRC16_Table = CreateTable();

      private static ushort[] CreateTable()
      {
         ushort[] ATable = new ushort[256];
         for (int i = 0; i < 256; i++)
         {
            ushort ACRC = (ushort)i;
            for (int j = 0; j < 8; j++)
            {
               if ((ACRC & 0x0001) != 0)
                  ACRC = (ushort)((ACRC >> 1) ^ CRC16_Polynomial);
               else
                  ACRC >>= 1;
            }
            ATable[i] = ACRC;
         }
         return ATable;
      }

      public static ushort CalcByte(ushort ACRC, byte AByte)
      {
         return (ushort)(CRC16_Table[(ACRC ^ AByte) & 0xff] ^ (ACRC >> 8));
      }

      /// <summary>
      /// Runs the CRC from 0 over ALength bytes of AArray starting at AIndex.
      /// </summary>
      public static ushort CalcArray(byte[] AArray, int AIndex, int ALength)
      {
         ushort ACRC = 0;
         for (int i = AIndex; i < AIndex + ALength; i++)
            ACRC = CalcByte(ACRC, AArray[i]);
         return ACRC;
      }
   }
}
