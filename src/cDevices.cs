namespace DeviceMan
{
    /// <summary>
    /// Names of the protocols a device port can speak, indexed by the DeviceProtocol value its
    /// driver keeps in the registry (see MainForm.DoGetCommNames); index 0 is the default.
    /// </summary>
    public static class cDevices
    {
        public static readonly string[] DeviceManProtocolStrings = new string[] { "ASCII", "Velnoria Low Level", "Agrident" };
    }
}
