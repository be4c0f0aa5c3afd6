namespace DeviceMan
{
   /// <summary>
   /// Control bytes of the Velnoria serial protocols.
   /// </summary>
   public static class tVelnoriaControl
   {
      /// <summary>
      /// Frame delimiters and escape byte of the STX/DLE/ETX frames (see SettingsManager_ASR650.IsControlChar).
      /// </summary>
      public static class tSerialPortData
      {
         public const byte STX = 0x02;
         public const byte ETX = 0x03;
         public const byte DLE = 0x10;
      }
   }
}
