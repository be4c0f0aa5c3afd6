// Stand-in for the USB HID layer: the HIDApiAdapterNugetCSharp library (HIDDeviceInfo, USBHIDDevice,
// HIDAvailableDevices) and the Windows hid.dll / setupapi.dll / kernel32.dll wrappers Hid, FileIO and
// DeviceManagement that USBDevice.cs calls as DeviceMan.*. No package serves them and the Windows calls do not exist
// here. No HID device is listed on this machine: finding devices by the HID class GUID finds none, and a device path
// cannot be opened. src/DeviceMan.csproj imports HIDApiAdapterNugetCSharp for the whole program, as the code names
// its types both qualified and unqualified.
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace HIDApiAdapterNugetCSharp
{
  /// <summary>
  /// One HID device found on the machine: its device path (Connection), its display name and how it is attached.
  /// </summary>
  public class HIDDeviceInfo
  {
    public enum HIDConnType
    {
      USB_HID
    }

    public HIDDeviceInfo(string APath, string AName, HIDConnType AType) {
      Connection = APath;
      Name = AName;
      Type = AType;
    }

    public string Connection { get; }
    public string Name { get; }
    public HIDConnType Type { get; }

    public override string ToString() {
      return Name;
    }
  }

  public delegate void HIDAvailableDevices(HIDDeviceInfo[] devices);

  /// <summary>
  /// Base of an open HID device: subclasses open the device, send to it and report connection changes.
  /// </summary>
  public abstract class USBHIDDevice : IDisposable
  {
    private bool IsConnected;

    protected USBHIDDevice(HIDDeviceInfo ADevice) {
    }

    public virtual bool Connected => IsConnected;

    public abstract void Send(string ATxt);

    public abstract void Send(byte[] AData);

    public abstract void Dispose();

    protected void connection_change(bool AConnected) {
      IsConnected = AConnected;
    }
  }
}

namespace DeviceMan
{
  public class Hid
  {
    [StructLayout(LayoutKind.Sequential)]
    public struct HIDD_ATTRIBUTES
    {
      public int Size;
      public ushort VendorID;
      public ushort ProductID;
      public ushort VersionNumber;
    }

    public struct HIDP_CAPS
    {
      public short InputReportByteLength;
    }

    public HIDD_ATTRIBUTES DeviceAttributes;
    public HIDP_CAPS Capabilities;

    // The GUID of the HID device interface class, as Windows defines it.
    private static readonly Guid HidClassGuid = new Guid("4D1E55B2-F16F-11CF-88CB-001111000030");

    public static void HidD_GetHidGuid(ref Guid AHidGuid) {
      AHidGuid = HidClassGuid;
    }

    // Reads vendor and product ID of the device behind an open handle. FileIO.CreateFile opens no device here, so no
    // handle reaches one.
    public static bool HidD_GetAttributes(SafeFileHandle AHandle, ref HIDD_ATTRIBUTES AAttributes) {
      return false;
    }

    public HIDP_CAPS GetDeviceCapabilities(SafeFileHandle AHandle) {
      return new HIDP_CAPS();
    }
  }

  public static class FileIO
  {
    public const uint FILE_SHARE_READ = 0x00000001;
    public const uint FILE_SHARE_WRITE = 0x00000002;
    public const uint OPEN_EXISTING = 3;

    private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

    // Opens a device path. HID device paths name Windows device interfaces, which do not exist here, so the handle
    // given back is INVALID_HANDLE_VALUE, as for any path that cannot be opened.
    public static SafeFileHandle CreateFile(string AFileName, uint ADesiredAccess, uint AShareMode, IntPtr ASecurityAttributes, uint ACreationDisposition, uint AFlagsAndAttributes, int ATemplateFile) {
      return new SafeFileHandle(INVALID_HANDLE_VALUE, true);
    }
  }

  public class DeviceManagement
  {
    public const int DBT_DEVTYP_DEVICEINTERFACE = 5;

    [StructLayout(LayoutKind.Sequential)]
    public class DEV_BROADCAST_HDR
    {
      public int dbch_size;
      public int dbch_devicetype;
      public int dbch_reserved;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class DEV_BROADCAST_DEVICEINTERFACE_1
    {
      public int dbcc_size;
      public int dbcc_devicetype;
      public int dbcc_reserved;
      [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.U1, SizeConst = 16)]
      public byte[] dbcc_classguid;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
      public char[] dbcc_name;
    }

    // Fills ADevicePaths with the paths of the present devices of the interface class and tells whether any was
    // found. No device of any class is present here.
    public bool FindDeviceFromGuid(Guid AClassGuid, ref string[] ADevicePaths) {
      ADevicePaths = new string[0];
      return false;
    }

    // Device arrival and removal messages come from the Windows device manager, which is not here, so no
    // notification can be registered and AHandle stays zero.
    public bool RegisterForDeviceNotifications(IntPtr AWindowHandle, Guid AClassGuid, ref IntPtr AHandle) {
      AHandle = IntPtr.Zero;
      return false;
    }

    public static bool UnregisterDeviceNotification(IntPtr AHandle) {
      return false;
    }
  }
}
