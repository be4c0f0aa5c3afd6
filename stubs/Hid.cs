// Stand-in for the USB HID layer: the HIDApiAdapterNugetCSharp library (HIDDeviceInfo, USBHIDDevice,
// HIDAvailableDevices) and the Windows hid.dll / setupapi.dll / kernel32.dll wrappers Hid, FileIO and
// DeviceManagement that USBDevice.cs calls as DeviceMan.*. No package serves them and the Windows calls do not exist
// here. No HID device is listed on this machine unless the setting DEVICEMAN_HID_DEVICE (an environment variable,
// <path>:<vendor id>:<product id> in hex, e.g. /dev/hidraw77:0525:A4AC) names one: a path (a pseudo-terminal bridged to
// the reader stand-in by stubs/ReaderSim/start.sh <model> <port> <n> hid) that carries the device's reports whole, one
// a read and one a write. Mono does not end a read waiting on a handle when the handle is closed, as Windows does, so
// the path's reads must end on their own now and then (the pty's after 0.2 s without data) for a close to finish.
// src/DeviceMan.csproj imports HIDApiAdapterNugetCSharp for the whole program, as the code names its types both
// qualified and unqualified.
using System;
using System.Globalization;
using System.IO;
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

    // Both readers' input reports are 61 bytes: the report id, the data length and the data.
    private const short InputReportLength = 61;

    // The device named by DEVICEMAN_HID_DEVICE (<path>:<vendor id>:<product id>, hex), or null without one.
    internal static HIDD_ATTRIBUTES? Device(out string APath) {
      string[] AParts = (Environment.GetEnvironmentVariable("DEVICEMAN_HID_DEVICE") ?? "").Split(':');
      APath = string.Join(":", AParts, 0, Math.Max(AParts.Length - 2, 0));
      if ((AParts.Length < 3) || !ushort.TryParse(AParts[AParts.Length - 2], NumberStyles.HexNumber, null, out ushort AVendor) ||
          !ushort.TryParse(AParts[AParts.Length - 1], NumberStyles.HexNumber, null, out ushort AProduct)) return null;
      return new HIDD_ATTRIBUTES { VendorID = AVendor, ProductID = AProduct };
    }

    // Whether the handle is an open one of the named device: FileIO.CreateFile opens no other path.
    private static bool IsDevice(SafeFileHandle AHandle) => (AHandle != null) && !AHandle.IsInvalid && !AHandle.IsClosed && Device(out _).HasValue;

    // The GUID of the HID device interface class, as Windows defines it.
    private static readonly Guid HidClassGuid = new Guid("4D1E55B2-F16F-11CF-88CB-001111000030");

    public static void HidD_GetHidGuid(ref Guid AHidGuid) {
      AHidGuid = HidClassGuid;
    }

    // Reads vendor and product ID of the device behind an open handle.
    public static bool HidD_GetAttributes(SafeFileHandle AHandle, ref HIDD_ATTRIBUTES AAttributes) {
      if (!IsDevice(AHandle)) return false;
      HIDD_ATTRIBUTES ADevice = Device(out _).Value;
      AAttributes.VendorID = ADevice.VendorID;
      AAttributes.ProductID = ADevice.ProductID;
      return true;
    }

    public HIDP_CAPS GetDeviceCapabilities(SafeFileHandle AHandle) {
      return new HIDP_CAPS { InputReportByteLength = IsDevice(AHandle) ? InputReportLength : (short)0 };
    }
  }

  public static class FileIO
  {
    public const uint FILE_SHARE_READ = 0x00000001;
    public const uint FILE_SHARE_WRITE = 0x00000002;
    public const uint OPEN_EXISTING = 3;

    private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

    private const uint GENERIC_WRITE = 0x40000000;

    // Opens a device path. HID device paths name Windows device interfaces, which do not exist here: only the path of
    // the device named by DEVICEMAN_HID_DEVICE opens; for any other, as for a path that cannot be opened, the handle
    // given back is INVALID_HANDLE_VALUE. Mono's FileStream reads and writes only a handle of its own file layer, so
    // the path is opened through a FileStream whose handle is handed on: the stream is let go without closing it, the
    // handle is closed by its new owner.
    public static SafeFileHandle CreateFile(string AFileName, uint ADesiredAccess, uint AShareMode, IntPtr ASecurityAttributes, uint ACreationDisposition, uint AFlagsAndAttributes, int ATemplateFile) {
      try {
        if ((Hid.Device(out string APath) == null) || (AFileName != APath)) throw new FileNotFoundException();
        var AStream = new FileStream(AFileName, FileMode.Open, ((ADesiredAccess & GENERIC_WRITE) != 0) ? FileAccess.ReadWrite : FileAccess.Read, FileShare.ReadWrite, 1);
        GC.SuppressFinalize(AStream);
        return AStream.SafeFileHandle;
      }
      catch {
        return new SafeFileHandle(INVALID_HANDLE_VALUE, true);
      }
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
    // found. The one device present here is the one DEVICEMAN_HID_DEVICE names, of the HID class, while its path exists.
    public bool FindDeviceFromGuid(Guid AClassGuid, ref string[] ADevicePaths) {
      Guid AHidGuid = Guid.Empty;
      Hid.HidD_GetHidGuid(ref AHidGuid);
      bool F_Found = Hid.Device(out string APath).HasValue && (AClassGuid == AHidGuid) && File.Exists(APath);
      ADevicePaths = F_Found ? new[] { APath } : new string[0];
      return F_Found;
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
