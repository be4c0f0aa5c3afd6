namespace DeviceMan
{
    /// <summary>
    /// Bootloader command codes of the 1859 board (Velnoria Measuring/Fish Board), the first byte of
    /// each command and of its reply. They are the codes the 1856, 1857, 1858 and 186x bootloaders
    /// use for the same steps.
    /// </summary>
    public enum Prog1859Cmd : byte
    {
        DMP_1859P_REQ_SERIAL = 0xF8,    // connect; the reply carries the board serial number
        DMP_1859P_ERASE = 0xF9,         // erase the application memory
        DMP_1859P_PROG = 0xFA,          // one 128-byte line (sent by Send1859LoadLine)
        DMP_1859P_ADDR = 0xFB,          // write the 512-byte page just loaded at the given address
        DMP_1859P_SET_SERIAL = 0xFC     // date code and serial number of a factory board
    }
}
