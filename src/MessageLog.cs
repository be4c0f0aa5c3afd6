namespace DeviceMan
{
}
