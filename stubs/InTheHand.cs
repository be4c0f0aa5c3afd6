// Stand-in for 32feet.NET Bluetooth classic (InTheHand.Net, .Sockets, .Bluetooth), used by tBTDiscovererClass.cs,
// tBTDevice.cs, FormBluetooth.cs and MainForm.25/27.cs. The served package (InTheHand.Net.Bluetooth 4.2.5) lacks
// members the code calls and needs the Windows socket stack. This machine has no Bluetooth radio: creating a
// BluetoothClient throws as it does when no radio is present, which MainForm.27.cs DoStartBluetooth takes as "radio
// turned off or not available"; discovery finds no device and pairing fails.
using System;
using System.Linq;
using System.Net.Sockets;
using InTheHand.Net;
using InTheHand.Net.Sockets;

namespace InTheHand.Net
{
  /// <summary>
  /// A 48-bit Bluetooth device address.
  /// </summary>
  public class BluetoothAddress
  {
    private readonly ulong Address;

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
      throw new PlatformNotSupportedException("No supported Bluetooth protocol stack found: no Bluetooth radio is available.");
    }

    public bool Connected => (ClientSocket != null) && ClientSocket.Connected;

    public int Available => (ClientSocket == null) ? 0 : ClientSocket.Available;

    public void SetPin(string APin) {
      Pin = APin;
    }

    public void Connect(BluetoothAddress AAddress, Guid AService) {
      throw new SocketException((int)SocketError.NetworkDown);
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

    // Re-reads name and pairing state from the radio; with no radio there is nothing newer to read.
    public void Refresh() {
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

    // Starts an inquiry that reports each batch of devices found through DiscoverDevicesProgress. Without a radio
    // the inquiry finds none, so no batch is reported.
    public void DiscoverDevicesAsync(int AMaxDevices, bool AAuthenticated, bool ARemembered, bool AUnknown, bool ADiscoverableOnly, object AState) {
    }
  }

  public static class BluetoothSecurity
  {
    // Pairing needs the radio to reach the device; without one it fails.
    public static bool PairRequest(BluetoothAddress ADevice, string APin) {
      return false;
    }
  }

  public static class BluetoothService
  {
    // The Serial Port Profile service class UUID assigned by the Bluetooth SIG.
    public static readonly Guid SerialPort = new Guid("00001101-0000-1000-8000-00805F9B34FB");
  }
}
