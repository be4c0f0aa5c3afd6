// Stand-in for the Windows Runtime Bluetooth LE API (Windows.Devices.Bluetooth, .GenericAttributeProfile,
// Windows.Devices.Enumeration, Windows.Storage.Streams, Windows.Foundation.TypedEventHandler and the IBuffer.CopyTo
// extension of System.Runtime.InteropServices.WindowsRuntime), used by CommClass_BLE.cs and FormBluetooth.cs. No
// package serves it for .NET Framework and it cannot run on Mono. The radio and the devices in its range are those of
// BluetoothRange.cs (the setting DEVICEMAN_BLUETOOTH); without the setting a device watcher starts, finds no device
// and completes its enumeration, and opening a device by id finds none. A Bluetooth LE device in range offers one GATT
// service, the serial terminal service CommClass_BLE.cs looks for first, with a write characteristic and a report
// characteristic (Notify): its GATT connection is a TCP connection to the reader stand-in behind it, what is written
// goes to that connection and what comes back is notified in pieces of at most 20 bytes (the default ATT MTU of 23
// less the notification header).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Stubs;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace Windows.Foundation
{
  public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);
}

namespace Windows.Storage.Streams
{
  public interface IBuffer
  {
    uint Length { get; }
  }

  /// <summary>
  /// A buffer holding its bytes in managed memory.
  /// </summary>
  internal class ByteBuffer : IBuffer
  {
    internal readonly byte[] Data;

    internal ByteBuffer(byte[] AData) {
      Data = AData;
    }

    public uint Length => (uint)Data.Length;
  }

  public class DataReader
  {
    private readonly byte[] Data;
    private int Position;

    private DataReader(byte[] AData) {
      Data = AData;
    }

    public static DataReader FromBuffer(IBuffer ABuffer) {
      return new DataReader(((ByteBuffer)ABuffer).Data);
    }

    public IBuffer ReadBuffer(uint ALength) {
      if (ALength > Data.Length - Position) {
        throw new ArgumentOutOfRangeException(nameof(ALength), "The buffer holds fewer unread bytes than requested.");
      }
      var ARead = new byte[ALength];
      Array.Copy(Data, Position, ARead, 0, ALength);
      Position += (int)ALength;
      return new ByteBuffer(ARead);
    }
  }

  public class DataWriter
  {
    private List<byte> Data = new List<byte>();

    public void WriteBytes(byte[] AValue) {
      Data.AddRange(AValue);
    }

    public IBuffer DetachBuffer() {
      var ABuffer = new ByteBuffer(Data.ToArray());
      Data = new List<byte>();
      return ABuffer;
    }
  }
}

namespace System.Runtime.InteropServices.WindowsRuntime
{
  public static class WindowsRuntimeBufferExtensions
  {
    public static void CopyTo(this IBuffer ASource, byte[] ADestination) {
      var AData = ((ByteBuffer)ASource).Data;
      Array.Copy(AData, ADestination, AData.Length);
    }
  }
}

namespace Windows.Devices.Enumeration
{
  public enum DeviceInformationKind
  {
    Unknown,
    AssociationEndpoint
  }

  public enum DeviceWatcherStatus
  {
    Created,
    Started,
    EnumerationCompleted,
    Stopping,
    Stopped,
    Aborted
  }

  public class DeviceInformation
  {
    internal DeviceInformation(string AId, string AName) {
      Id = AId;
      Name = AName;
    }

    public string Id { get; }
    public string Name { get; }

    public static DeviceWatcher CreateWatcher(string AAqsFilter, IEnumerable<string> AAdditionalProperties, DeviceInformationKind AKind) {
      return new DeviceWatcher();
    }
  }

  public class DeviceInformationUpdate
  {
    private DeviceInformationUpdate() {
    }
  }

  /// <summary>
  /// Enumerates the devices in range on a worker thread: each Bluetooth LE device in range is reported through Added,
  /// then EnumerationCompleted is raised. With no radio none is found. Stop ends the watch and raises Stopped.
  /// </summary>
  public class DeviceWatcher
  {
    private readonly object Lock = new object();

    internal DeviceWatcher() {
      Status = DeviceWatcherStatus.Created;
    }

    public DeviceWatcherStatus Status { get; private set; }

    public event TypedEventHandler<DeviceWatcher, DeviceInformation> Added;
    public event TypedEventHandler<DeviceWatcher, DeviceInformationUpdate> Updated;
    public event TypedEventHandler<DeviceWatcher, object> EnumerationCompleted;
    public event TypedEventHandler<DeviceWatcher, object> Stopped;

    public void Start() {
      lock (Lock) {
        if ((Status != DeviceWatcherStatus.Created) && (Status != DeviceWatcherStatus.Stopped) && (Status != DeviceWatcherStatus.Aborted)) {
          throw new InvalidOperationException("The watcher is already started.");
        }
        Status = DeviceWatcherStatus.Started;
      }
      Task.Run(() =>
      {
        foreach (var ADevice in BluetoothRange.Devices.Where(d => d.IsBle)) {
          if (Status != DeviceWatcherStatus.Started) {
            return;
          }
          Added?.Invoke(this, new DeviceInformation(ADevice.Id, ADevice.Name));
        }
        lock (Lock) {
          if (Status != DeviceWatcherStatus.Started) {
            return;
          }
          Status = DeviceWatcherStatus.EnumerationCompleted;
        }
        EnumerationCompleted?.Invoke(this, null);
      });
    }

    public void Stop() {
      lock (Lock) {
        if ((Status != DeviceWatcherStatus.Started) && (Status != DeviceWatcherStatus.EnumerationCompleted)) {
          throw new InvalidOperationException("The watcher is not started.");
        }
        Status = DeviceWatcherStatus.Stopping;
      }
      Task.Run(() =>
      {
        lock (Lock) {
          Status = DeviceWatcherStatus.Stopped;
        }
        Stopped?.Invoke(this, null);
      });
    }
  }
}

namespace Windows.Devices.Bluetooth
{
  public enum BluetoothConnectionStatus
  {
    Disconnected,
    Connected
  }

  public enum BluetoothCacheMode
  {
    Cached,
    Uncached
  }

  public class BluetoothLEDevice : IDisposable
  {
    private readonly BluetoothRangeDevice Device;
    private Socket Link;
    private GattDeviceService Service;

    private BluetoothLEDevice(BluetoothRangeDevice ADevice) {
      Device = ADevice;
      Name = ADevice.Name;
      BluetoothAddress = ADevice.Address;
    }

    public string Name { get; private set; }
    public ulong BluetoothAddress { get; private set; }
    public BluetoothConnectionStatus ConnectionStatus { get; private set; } = BluetoothConnectionStatus.Disconnected;

    // The filter for Bluetooth LE devices with the given pairing state, for DeviceInformation.CreateWatcher.
    public static string GetDeviceSelectorFromPairingState(bool APairingState) {
      return "System.Devices.Aep.ProtocolId:=\"{bb7bb05e-5972-42b5-94fc-76eaa7084d49}\" AND System.Devices.Aep.IsPaired:=System.StructuredQueryType.Boolean#"
        + (APairingState ? "True" : "False");
    }

    // Opens the device with the given id, or gives null when no such device is in range; with no radio none is.
    public static Task<BluetoothLEDevice> FromIdAsync(string ADeviceId) {
      var ADevice = BluetoothRange.Find(true, d => d.Id == ADeviceId);
      return Task.FromResult((ADevice == null) ? null : new BluetoothLEDevice(ADevice));
    }

    // Reading the services connects to the device; a device that cannot be reached gives Unreachable and no service.
    public Task<GattDeviceServicesResult> GetGattServicesAsync(BluetoothCacheMode ACacheMode) {
      lock (Device) {
        if (ConnectionStatus != BluetoothConnectionStatus.Connected) {
          try {
            Link = Device.Open();
          }
          catch (SocketException) {
            return Task.FromResult(new GattDeviceServicesResult(GattCommunicationStatus.Unreachable, new GattDeviceService[0]));
          }
          Service = new GattDeviceService(this);
          ConnectionStatus = BluetoothConnectionStatus.Connected;
          var AThread = new Thread(DoReceive) { IsBackground = true };
          AThread.Start(Link);
        }
      }
      return Task.FromResult(new GattDeviceServicesResult(GattCommunicationStatus.Success, new[] { Service }));
    }

    // What the device sends is notified on the report characteristic until the connection ends.
    private void DoReceive(object ALink) {
      var ABuffer = new byte[4096];
      int ARead;
      try {
        while ((ARead = ((Socket)ALink).Receive(ABuffer)) > 0) {
          Service.Report.Notify(ABuffer.Take(ARead).ToArray());
        }
      }
      catch (Exception) {
      }
      Disconnect((Socket)ALink);
    }

    internal bool Write(byte[] AData) {
      try {
        return (ConnectionStatus == BluetoothConnectionStatus.Connected) && (Link.Send(AData) == AData.Length);
      }
      catch (Exception) {
        return false;
      }
    }

    private void Disconnect(Socket ALink) {
      lock (Device) {
        ALink.Close();
        if (Link == ALink) {
          ConnectionStatus = BluetoothConnectionStatus.Disconnected;
          Service.Session.SessionStatus = GattSessionStatus.Closed;
        }
      }
    }

    public void Dispose() {
      if (Link != null) {
        Disconnect(Link);
      }
      ConnectionStatus = BluetoothConnectionStatus.Disconnected;
    }
  }
}

namespace Windows.Devices.Bluetooth.GenericAttributeProfile
{
  public enum GattCommunicationStatus
  {
    Success,
    Unreachable,
    ProtocolError,
    AccessDenied
  }

  public enum GattSessionStatus
  {
    Closed,
    Active
  }

  [Flags]
  public enum GattCharacteristicProperties : uint
  {
    None = 0,
    WriteWithoutResponse = 0x04,
    Write = 0x08,
    Notify = 0x10
  }

  public enum GattClientCharacteristicConfigurationDescriptorValue
  {
    None = 0,
    Notify = 1,
    Indicate = 2
  }

  public enum GattWriteOption
  {
    WriteWithResponse,
    WriteWithoutResponse
  }

  public class GattDeviceServicesResult
  {
    internal GattDeviceServicesResult(GattCommunicationStatus AStatus, IReadOnlyList<GattDeviceService> AServices) {
      Status = AStatus;
      Services = AServices;
    }

    public GattCommunicationStatus Status { get; }
    public IReadOnlyList<GattDeviceService> Services { get; }
  }

  public class GattSession
  {
    public GattSessionStatus SessionStatus { get; internal set; } = GattSessionStatus.Closed;
  }

  /// <summary>
  /// The serial terminal service of a connected device: its write and report characteristics.
  /// </summary>
  public class GattDeviceService : IDisposable
  {
    internal readonly GattCharacteristic Write;
    internal readonly GattCharacteristic Report;

    internal GattDeviceService(BluetoothLEDevice ADevice) {
      Uuid = new Guid("b6498fa6-9f9c-4225-953d-2935f2518140");
      Write = new GattCharacteristic(this, ADevice, new Guid("b6498fa6-9f9c-4225-953d-2935f2518141"), GattCharacteristicProperties.Write | GattCharacteristicProperties.WriteWithoutResponse);
      Report = new GattCharacteristic(this, ADevice, new Guid("b6498fa6-9f9c-4225-953d-2935f2518142"), GattCharacteristicProperties.Notify);
      Session.SessionStatus = GattSessionStatus.Active;
    }

    public Guid Uuid { get; private set; }
    public GattSession Session { get; } = new GattSession();

    public Task<GattCharacteristicsResult> GetCharacteristicsAsync(BluetoothCacheMode ACacheMode) {
      return Task.FromResult(new GattCharacteristicsResult(new[] { Write, Report }));
    }

    // Releasing the service ends its session; the device's connection ends when the device is released.
    public void Dispose() {
      Session.SessionStatus = GattSessionStatus.Closed;
    }
  }

  public class GattCharacteristicsResult
  {
    internal GattCharacteristicsResult(IReadOnlyList<GattCharacteristic> ACharacteristics) {
      Characteristics = ACharacteristics;
    }

    public IReadOnlyList<GattCharacteristic> Characteristics { get; }
  }

  public class GattValueChangedEventArgs
  {
    internal GattValueChangedEventArgs(IBuffer AValue) {
      CharacteristicValue = AValue;
    }

    public IBuffer CharacteristicValue { get; }
  }

  public class GattWriteResult
  {
    internal GattWriteResult(GattCommunicationStatus AStatus) {
      Status = AStatus;
    }

    public GattCommunicationStatus Status { get; }
  }

  public class GattCharacteristic
  {
    // The most a notification carries: the default ATT MTU (23) less its 3-byte header.
    private const int NotificationSize = 20;
    private readonly BluetoothLEDevice Device;
    private GattClientCharacteristicConfigurationDescriptorValue Configuration;

    internal GattCharacteristic(GattDeviceService AService, BluetoothLEDevice ADevice, Guid AUuid, GattCharacteristicProperties AProperties) {
      Service = AService;
      Device = ADevice;
      Uuid = AUuid;
      CharacteristicProperties = AProperties;
    }

    public GattDeviceService Service { get; }
    public Guid Uuid { get; private set; }
    public GattCharacteristicProperties CharacteristicProperties { get; private set; }

    public event TypedEventHandler<GattCharacteristic, GattValueChangedEventArgs> ValueChanged;

    // The client configuration (CCCD) turns the characteristic's notifications on or off.
    public Task<GattWriteResult> WriteClientCharacteristicConfigurationDescriptorWithResultAsync(GattClientCharacteristicConfigurationDescriptorValue AValue) {
      if (Device.ConnectionStatus != BluetoothConnectionStatus.Connected) {
        return Task.FromResult(new GattWriteResult(GattCommunicationStatus.Unreachable));
      }
      Configuration = AValue;
      return Task.FromResult(new GattWriteResult(GattCommunicationStatus.Success));
    }

    public Task<GattWriteResult> WriteValueWithResultAsync(IBuffer AValue, GattWriteOption AOption) {
      return Task.FromResult(new GattWriteResult(Device.Write(((ByteBuffer)AValue).Data) ? GattCommunicationStatus.Success : GattCommunicationStatus.Unreachable));
    }

    // The device's data, in notification-sized pieces while notifications are on; dropped while they are off.
    internal void Notify(byte[] AData) {
      for (int i = 0; (i < AData.Length) && (Configuration == GattClientCharacteristicConfigurationDescriptorValue.Notify); i += NotificationSize) {
        var APiece = AData.Skip(i).Take(NotificationSize).ToArray();
        ValueChanged?.Invoke(this, new GattValueChangedEventArgs(new ByteBuffer(APiece)));
      }
    }
  }
}
