namespace DeviceMan
{
    /// <summary>
    /// Control characters of the framed serial protocol: a frame opens with STX and closes with
    /// ETX, and a DLE marks the byte after it as data, not control.
    /// </summary>
    public static class tSerialPortData
    {
        public const byte STX = 0x02;
        public const byte ETX = 0x03;
        public const byte DLE = 0x10;
    }
}
