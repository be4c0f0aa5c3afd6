namespace DeviceMan
{
    public static partial class Languages
    {
    }
}
