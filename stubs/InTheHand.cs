// Stand-in for 32feet.NET Bluetooth classic (InTheHand.Net, .Sockets, .Bluetooth), used by tBTDiscovererClass.cs,
// tBTDevice.cs, FormBluetooth.cs and MainForm.SendReceive.Export.cs,
// MainForm.Erase.DownloadColumns.Bluetooth.cs. The served package (InTheHand.Net.Bluetooth 4.2.5) lacks members
// the code calls and needs the Windows socket stack. The radio and the devices in its range are those of
// BluetoothRange.cs (the setting DEVICEMAN_BLUETOOTH). Without the setting there is no radio: creating a
// BluetoothClient throws as it does when no radio is present, which MainForm.Erase.DownloadColumns.Bluetooth.cs
// DoStartBluetooth takes as "radio turned off or not available". With it, discovery reports the classic devices
// in range, pairing pairs one, and connecting to its Serial Port service opens a TCP connection to the reader
// stand-in behind it.
using System;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using InTheHand.Net;
using InTheHand.Net.Sockets;
using Stubs;

namespace InTheHand.Net
{
  /// <summary>
  /// A 48-bit Bluetooth device address.
  /// </summary>
  public class BluetoothAddress
  {
    internal readonly ulong Address;

    internal BluetoothAddress(ulong AAddress) {
      Address = AAddress & 0xFFFFFFFFFFFFUL;
    }

    // Most significant byte first, e.g. 00:1A:7D:12:34:56 gives 00 1A 7D 12 34 56.
    public byte[] ToByteArrayBigEndian() {
      return BitConverter.GetBytes(Address).Take(6).Reverse().ToArray();
    }

    // Twelve upper-case hex digits with no separator, as the address appears in Windows device IDs.
    public override string ToString() {
      return Address.ToString("X12");
    }

    public bool Equals(BluetoothAddress AOther) {
      return (AOther != null) && (AOther.Address == Address);
    }

    public override bool Equals(object AOther) {
      return Equals(AOther as BluetoothAddress);
    }

    public override int GetHashCode() {
      return Address.GetHashCode();
    }
  }
}

namespace InTheHand.Net.Sockets
{
  public class BluetoothClient : IDisposable
  {
    private Socket ClientSocket;
    private string Pin;

    public BluetoothClient() {
      if (!BluetoothRange.RadioPresent) {
        throw new PlatformNotSupportedException("No supported Bluetooth protocol stack found: no Bluetooth radio is available.");
      }
    }

    public bool Connected => (ClientSocket != null) && ClientSocket.Connected;

    public int Available => (ClientSocket == null) ? 0 : ClientSocket.Available;

    public void SetPin(string APin) {
      Pin = APin;
    }

    // Opens an RFCOMM link to the service of the device; the reader behind a classic device in range offers only the
    // Serial Port service.
    public void Connect(BluetoothAddress AAddress, Guid AService) {
      var ADevice = BluetoothRange.Find(false, d => d.Address == AAddress.Address);
      if (ADevice == null) {
        throw new SocketException((int)SocketError.HostUnreachable);
      }
      if (AService != InTheHand.Net.Bluetooth.BluetoothService.SerialPort) {
        throw new SocketException((int)SocketError.ConnectionRefused);
      }
      ClientSocket = ADevice.Open();
    }

    public NetworkStream GetStream() {
      if (!Connected) {
        throw new InvalidOperationException("The operation is not allowed on non-connected sockets.");
      }
      return new NetworkStream(ClientSocket, false);
    }

    public void Close() {
      ClientSocket?.Close();
      ClientSocket = null;
    }

    public void Dispose() {
      Close();
    }
  }

  public class BluetoothDeviceInfo
  {
    internal BluetoothDeviceInfo(BluetoothAddress AAddress, string AName) {
      DeviceAddress = AAddress;
      DeviceName = AName;
    }

    public BluetoothAddress DeviceAddress { get; }
    public string DeviceName { get; private set; }
    public bool Authenticated { get; private set; }

    // Re-reads name and pairing state from the radio; a device gone out of range keeps what was read last.
    public void Refresh() {
      var ADevice = BluetoothRange.Find(false, d => d.Address == DeviceAddress.Address);
      if (ADevice != null) {
        DeviceName = ADevice.Name;
      }
      Authenticated = BluetoothRange.IsPaired(DeviceAddress.Address);
    }
  }
}

namespace InTheHand.Net.Bluetooth
{
  public class DiscoverDevicesEventArgs : EventArgs
  {
    internal DiscoverDevicesEventArgs(BluetoothDeviceInfo[] ADevices) {
      Devices = ADevices;
    }

    public BluetoothDeviceInfo[] Devices { get; }
  }

  public class BluetoothComponent
  {
    public BluetoothComponent(BluetoothClient AClient) {
      if (AClient == null) {
        throw new ArgumentNullException(nameof(AClient));
      }
    }

    public event EventHandler<DiscoverDevicesEventArgs> DiscoverDevicesProgress;
    public event EventHandler<DiscoverDevicesEventArgs> DiscoverDevicesComplete;

    // Starts an inquiry that reports each batch of devices found through DiscoverDevicesProgress: the inquiry takes a
    // second and finds the classic devices in range, which come as one batch; when it finds none, no batch is reported.
    // DiscoverDevicesComplete then ends the inquiry with all it found.
    public void DiscoverDevicesAsync(int AMaxDevices, bool AAuthenticated, bool ARemembered, bool AUnknown, bool ADiscoverableOnly, object AState) {
      Task.Run(async () =>
      {
        await Task.Delay(1000);
        var AFound = BluetoothRange.Devices.Where(d => !d.IsBle).Take(AMaxDevices)
          .Select(d => new BluetoothDeviceInfo(new BluetoothAddress(d.Address), d.Name)).ToArray();
        if (AFound.Length > 0) {
          DiscoverDevicesProgress?.Invoke(this, new DiscoverDevicesEventArgs(AFound));
        }
        DiscoverDevicesComplete?.Invoke(this, new DiscoverDevicesEventArgs(AFound));
      });
    }
  }

  public static class BluetoothSecurity
  {
    // Pairing needs the radio to reach the device: a classic device in range is paired with the PIN given.
    public static bool PairRequest(BluetoothAddress ADevice, string APin) {
      if (BluetoothRange.Find(false, d => d.Address == ADevice.Address) == null) {
        return false;
      }
      BluetoothRange.Pair(ADevice.Address);
      return true;
    }
  }

  public static class BluetoothService
  {
    // The Serial Port Profile service class UUID assigned by the Bluetooth SIG.
    public static readonly Guid SerialPort = new Guid("00001101-0000-1000-8000-00805F9B34FB");
  }
}
