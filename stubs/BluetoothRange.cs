// The Bluetooth radio behind the 32feet (InTheHand.cs) and Windows Runtime (WinRT.cs) stand-ins, and the devices in
// its range. A reader is a device: each one in range is the reader stand-in (stubs/ReaderSim) at the other end of a TCP
// connection. The setting DEVICEMAN_BLUETOOTH names them, one entry per device, separated by ';':
//   <classic|ble>,<name>,<host>:<port>   e.g.  classic,HPR Plus,127.0.0.1:10001;ble,BLE_ASR650,127.0.0.1:10002
// Without the setting there is no radio.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;

namespace Stubs
{
  internal class BluetoothRangeDevice
  {
    public bool IsBle;
    public string Name;
    public string Host;
    public int Port;
    // The 48-bit device address: the entry's place in the setting, counted from 1, under a fixed prefix.
    public ulong Address;

    // The Windows device id of a Bluetooth LE device, with its address as the last part.
    public string Id => "BluetoothLE#BluetoothLE-" + Address.ToString("x12");

    // Opens the TCP connection to the reader stand-in.
    public Socket Open() {
      var ASocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
      try {
        ASocket.Connect(Host, Port);
      }
      catch {
        ASocket.Close();
        throw;
      }
      return ASocket;
    }
  }

  internal static class BluetoothRange
  {
    public const string Setting = "DEVICEMAN_BLUETOOTH";

    // The addresses of the classic devices paired with this radio.
    private static readonly HashSet<ulong> Paired = new HashSet<ulong>();

    public static bool RadioPresent => !string.IsNullOrEmpty(Environment.GetEnvironmentVariable(Setting));

    // The devices in range, read from the setting at each call.
    public static List<BluetoothRangeDevice> Devices {
      get {
        var ADevices = new List<BluetoothRangeDevice>();
        var AEntries = (Environment.GetEnvironmentVariable(Setting) ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < AEntries.Length; i++) {
          var AFields = AEntries[i].Split(',');
          int AColon = (AFields.Length == 3) ? AFields[2].LastIndexOf(':') : -1;
          if ((AColon < 0) || !int.TryParse(AFields[2].Substring(AColon + 1), out int APort)) {
            throw new FormatException(Setting + ": \"" + AEntries[i] + "\" is not <classic|ble>,<name>,<host>:<port>");
          }
          ADevices.Add(new BluetoothRangeDevice {
            IsBle = AFields[0].Trim().Equals("ble", StringComparison.OrdinalIgnoreCase), Name = AFields[1],
            Host = AFields[2].Substring(0, AColon).Trim(), Port = APort, Address = 0x00A0C6000000UL + (ulong)(i + 1) });
        }
        return ADevices;
      }
    }

    public static BluetoothRangeDevice Find(bool F_Ble, Func<BluetoothRangeDevice, bool> AMatch) {
      return Devices.FirstOrDefault(d => (d.IsBle == F_Ble) && AMatch(d));
    }

    public static bool IsPaired(ulong AAddress) {
      lock (Paired) {
        return Paired.Contains(AAddress);
      }
    }

    public static void Pair(ulong AAddress) {
      lock (Paired) {
        Paired.Add(AAddress);
      }
    }
  }
}
