/*
 * Manages one Bluetooth LE serial-style link. A static watcher lists unpaired LE devices. Connect
 * opens a device, finds a terminal service with a write and a notify characteristic from the UUID
 * tables, and then runs a pump on a background task. Callers push outgoing bytes into SendQueue;
 * the pump drains it in chunks and writes them without response, while each incoming notification
 * is copied into RecQueue as one array. The IsActive, IsConnecting and IsConnected flags are
 * shared by the task and callers, and DoDisconnect only raises a request flag that the task checks
 * in its loops. Every callback is marshalled onto the UI thread through the given control's
 * Invoke.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using Windows.Devices.Bluetooth;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Windows.Devices.Enumeration;
using Windows.Storage.Streams;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DeviceMan
{
    public class CommClass_BLE
    {
        public bool IsActive { get { return isActive.State; } }
        public bool IsConnected { get { return isConnected.State; } }
        public bool IsConnecting { get { return isConnecting.State; } }
        public DateTime ConnectingStartTime { get { return connectingStartTime; } }

        /// <summary>
        /// Does not close the link itself; the connect task sees the flag in its wait and pump
        /// loops, leaves them, disposes the device and clears the state flags.
        /// </summary>
        public void DoDisconnect() { DisconnectReq.State = true; }

#pragma warning disable CA1416 // 此呼叫站台不支援 'DeviceWatcher'
        /// <summary>
        /// Builds a watcher for association endpoints matching unpaired LE devices, asking for each
        /// device's address and connectable flag; if creation throws, null is returned, so callers
        /// must check before starting it.
        /// </summary>
        public static DeviceWatcher GetWatcher()
        {
            string[] requestedProperties = new string[] { "System.Devices.Aep.DeviceAddress", "System.Devices.Aep.Bluetooth.Le.IsConnectable" };
            try
            {
                return DeviceInformation.CreateWatcher(BluetoothLEDevice.GetDeviceSelectorFromPairingState(false), requestedProperties, DeviceInformationKind.AssociationEndpoint);
            } 
            catch { }
            return null;
        }
#pragma warning restore CA1416 // 此呼叫站台不支援 'DeviceWatcher'

        /// <summary>
        /// Returns at once and the whole session runs on a background task; errors reach the caller
        /// only as text through OnStatusUpdate.
        /// </summary>
        public void Connect(Control parentControl, string DeviceId, Action<string, string> OnConnectionOpen, Action<string> OnConnectionClose, Action<string> OnStatusUpdate, Action OnComplete)
        {
            Task.Factory.StartNew(async () =>
            {
                // The lock makes the check and the setting of isConnecting one step, so two
                // concurrent calls cannot both start a session; the losing call returns without
                // invoking any callback.
                lock (connectLock)
                {
                    if (IsConnected || IsConnecting) { return; }
                    isConnecting.State = true;
                }
                // A session that is still tearing down is asked to stop and given 100 ms before
                // this one resets the request flag below.
                if (isActive.State) { DoDisconnect(); await Task.Delay(100); }

                GattDeviceService TerminalService = null;
                BluetoothLEDevice device = null;
                Windows.Devices.Bluetooth.GenericAttributeProfile.GattDeviceServicesResult servicesList = null;

                // True only while a terminal service was found, the device reports Connected and
                // the GATT session is Active; the pump loop stops as soon as any of these fails.
                bool IsLinkActive()
                {
                    return (TerminalService != null) && (device.ConnectionStatus == BluetoothConnectionStatus.Connected) && (TerminalService.Session.SessionStatus == GattSessionStatus.Active);
                }

                // Drains at most one chunk from SendQueue: 16 bytes by default, or 240 for a
                // device whose name contains the marker checked below. With 40 bytes queued and
                // the default size, successive calls give 16, 16 and 8 bytes, then false. Any
                // exception also gives false.
                bool GetSendData(out byte[] data)
                {
                    data = null;
                    try
                    {
                        byte byData;
                        var writeChars = new List<byte>();
                        int Bluetooth_Write_Chunk = BLUETOOTH_WRITE_MAX_SIZE;
                        if (device.Name.Contains("MicroLogger"))
                        {
                            Bluetooth_Write_Chunk = 240;    // MicroLogger 可支援240 bytes
                        }
                        while ((writeChars.Count < Bluetooth_Write_Chunk) && (SendQueue.TryDequeue(out byData)))
                        {
                            writeChars.Add(byData);
                        }
                        if (writeChars.Count > 0)
                        {
                            data = writeChars.ToArray();
                            return true;
                        }
                    }
                    catch { }
                    return false;
                }

                try
                {
                    DisconnectReq.State = false;
                    isActive.State = true;
                    isConnecting.State = true;
                    connectingStartTime = DateTime.Now;
                    parentControl.Invoke(new Action(() => OnStatusUpdate("")));

                    // Set by InitDevice only when the device was opened and its services were read
                    // successfully with an uncached query.
                    SemaphoreClass isComplete = new SemaphoreClass();

                    // init 1st device
                    async void InitDevice()
                    {
                        try
                        {
                            device = await BluetoothLEDevice.FromIdAsync(DeviceId);
                            if (device == null) { return; }
                            servicesList = await device.GetGattServicesAsync(BluetoothCacheMode.Uncached);
                            if (servicesList != null && servicesList.Status == GattCommunicationStatus.Success && servicesList.Services != null)
                            {
                                isComplete.State = true;
                            }
                        }
                        catch { }
                    }

                    // InitDevice is async void and is not awaited, so the loop below polls every
                    // 100 ms for its result; if the device cannot be opened, polling continues
                    // until DoDisconnect raises the request flag.
                    InitDevice();
                    while (!isComplete.State && !DisconnectReq.State) { await Task.Delay(100); }

                    if (isComplete.State == true)
                    {
                        // Picks the first service whose UUID appears in UUID_TerminalService; the
                        // write and report characteristics are then looked up separately in their
                        // own tables.
                        TerminalService = servicesList.Services.Where(x => UUID_TerminalService.Contains(x.Uuid)).FirstOrDefault();
                        //  BLE Telnet Uart Service ?
                        if (TerminalService != null)
                        {
                            GattCharacteristicsResult characteristicsResult = await TerminalService.GetCharacteristicsAsync(BluetoothCacheMode.Uncached);
                            GattCharacteristic writeCharacteristic = characteristicsResult.Characteristics.FirstOrDefault(x => UUID_TerminalWriteCharacteristic.Contains(x.Uuid));
                            GattCharacteristic reportCharacteristic = characteristicsResult.Characteristics.FirstOrDefault(x => UUID_TerminalReportCharacteristic.Contains(x.Uuid));
                            // Both characteristics must exist and the report one must support
                            // Notify; otherwise the session never opens and falls through to the
                            // cleanup below.
                            if (writeCharacteristic != null && reportCharacteristic != null && reportCharacteristic.CharacteristicProperties.HasFlag(GattCharacteristicProperties.Notify))
                            {
                                Windows.Foundation.TypedEventHandler<GattCharacteristic, GattValueChangedEventArgs> onValueChanged = (characteristic, args) =>
                                {
                                    // Each notification is read into a fresh array and queued
                                    // whole, so one RecQueue entry holds exactly one
                                    // notification's payload; empty notifications are dropped.
                                    IBuffer buffer = DataReader.FromBuffer(args.CharacteristicValue).ReadBuffer(args.CharacteristicValue.Length);
                                    if (buffer != null && buffer.Length > 0)
                                    {
                                        byte[] readBuffer = new byte[buffer.Length];
                                        buffer.CopyTo(readBuffer);
                                        RecQueue.Enqueue(readBuffer);
                                    }
                                };
                                reportCharacteristic.ValueChanged += onValueChanged;

                                // BT_Code: Must write the CCCD in order for server to send notifications.
                                // We receive them in the ValueChanged event handler.
                                GattWriteResult result = await reportCharacteristic.WriteClientCharacteristicConfigurationDescriptorWithResultAsync(GattClientCharacteristicConfigurationDescriptorValue.Notify);
                                // Only after notifications are enabled does the session count as
                                // connected; OnConnectionOpen receives the device name followed by
                                // its colon-separated address.
                                if (result.Status == GattCommunicationStatus.Success)
                                {
                                    isConnecting.State = false;
                                    isConnected.State = true;
                                    parentControl.Invoke(new Action(() => OnConnectionOpen(DeviceId, device.Name + " @ " + CommClass_BLE.GetDeviceAddress(device, ":"))));
                                    // Pump loop: writes one chunk at a time without response,
                                    // sleeping 10 ms whenever the send queue is empty.
                                    while (!DisconnectReq.State && IsLinkActive())
                                    {
                                        byte[] data;
                                        if (GetSendData(out data))
                                        {
                                            await SendData(writeCharacteristic, data, false);
                                        }
                                        else
                                        {
                                            await Task.Delay(10);
                                        }
                                    }
                                }
                                else
                                {
                                    Trace.WriteLineIf(true, "Error registering for value changes: " + result.Status);
                                }
                                // Detaches the handler once the pump or the failed descriptor
                                // write has ended, so later notifications no longer reach
                                // RecQueue.
                                reportCharacteristic.ValueChanged -= onValueChanged;
                            }
                        }
                    }
                    // OnConnectionClose is raised only when the device was never opened or the
                    // link is no longer connected; a stop requested by DoDisconnect while still
                    // connected skips it, leaving OnComplete as the only signal.
                    if ((device == null) || (device.ConnectionStatus != BluetoothConnectionStatus.Connected)) // Device not found or link lost
                    {
                        isConnecting.State = false;
                        parentControl.Invoke(new Action(() => OnConnectionClose("")));
                    }
                }
                catch (Exception ex) { parentControl.Invoke(new Action(() => OnStatusUpdate("[DoConnect]" + ex.Message))); }
                // Disposes every service from the uncached query and then the device, also after
                // an exception above, ignoring failures while doing so.
                try
                {
                    if (servicesList != null && servicesList.Services != null)
                    {
                        foreach (var service in servicesList.Services) { service.Dispose(); }
                    }
                    device?.Dispose();
                }
                catch { }
                // OnComplete runs before the state flags are cleared, so flags read from inside it
                // still describe the ending session.
                parentControl.Invoke(new Action(() => OnComplete()));
                isConnected.State = false;
                isConnecting.State = false;
                isActive.State = false;
            });
        }
        /// <summary>
        /// BluetoothAddress holds a 48-bit address in a 64-bit value; on a little-endian machine
        /// the bytes are reversed to most significant first and the two top bytes, which a 48-bit
        /// address leaves zero, are skipped. For 0x0000A1B2C3D4E5F6 with ":" this gives
        /// A1:B2:C3:D4:E5:F6.
        /// </summary>
        public static string GetDeviceAddress(BluetoothLEDevice device, string separator)
        {
            // Formats byte array (MAC address) to string
            // The format in each byte is "X2", which means that
            // the byte is formatted as a hexadecimal string (X) with
            // at least two characters (2).
            return string.Join(
                separator,
                ((BitConverter.GetBytes(device.BluetoothAddress))
                    .Reverse()
                    .Skip(2)
                    .Select(x => x.ToString("X2")))
                    .ToArray());
        }
        /// <summary>
        /// Sends a single byte as a request. 
        /// </summary>
        private static async Task SendData(GattCharacteristic characteristic, byte value, bool response)
        {
            // Wraps the value in a one-byte array and uses the array overload, inheriting its
            // retry and silent error handling.
            var data = new byte[] { value };
            await SendData(characteristic, data, response);
        }

        /// <summary>
        /// Sends a string as a request.
        /// </summary>
        private static async Task SendData(GattCharacteristic characteristic, string str, bool response)
        {
            // Encodes as UTF-8 and sends the result as one write, without splitting it into
            // chunks.
            var data = Encoding.UTF8.GetBytes(str);
            await SendData(characteristic, data, response);
        }

        /// <summary>
        /// Sends a byte array as a request.
        /// </summary>
        private static async Task SendData(GattCharacteristic characteristic, byte[] buf, bool response)
        {
            // A write that finds the device unreachable is retried at once while the GATT session
            // stays active; other failures end the send, and any exception is swallowed.
            try
            {
                var writeOption = GattWriteOption.WriteWithResponse;
                if (!response)
                {
                    writeOption = GattWriteOption.WriteWithoutResponse;
                }
                GattWriteResult result;
                do
                {
                    // A fresh DataWriter is made per attempt, since DetachBuffer hands its buffer
                    // over and leaves the writer empty.
                    var writer = new DataWriter();
                    writer.WriteBytes(buf);
                    result = await characteristic.WriteValueWithResultAsync(writer.DetachBuffer(), writeOption);
                } while (result.Status == GattCommunicationStatus.Unreachable && characteristic.Service.Session.SessionStatus == GattSessionStatus.Active);
            }
            catch { }
        }

        /// <summary>
        /// Each table is searched with Contains, so adding a UUID to a table makes devices exposing
        /// it acceptable without other changes.
        /// </summary>
        private readonly Guid[] UUID_TerminalService = new Guid[]
        {
            new Guid("b6498fa6-9f9c-4225-953d-2935f2518140"),
            new Guid("f6ec37db-bda1-46ec-a43a-6d86de88561d"),
            new Guid("49535343-fe7d-4ae5-8fa9-9fafd205e455")
        };
        private readonly Guid[] UUID_TerminalWriteCharacteristic = new Guid[]
        {
            new Guid("b6498fa6-9f9c-4225-953d-2935f2518141"),
            new Guid("b9c0f71f-c7e0-4a30-8121-a7ee8a76079b"),
            new Guid("49535343-8841-43f4-a8d4-ecbe34729bb3")
        };
        private readonly Guid[] UUID_TerminalReportCharacteristic = new Guid[]
        {
            new Guid("b6498fa6-9f9c-4225-953d-2935f2518142"),
            new Guid("f223c3b8-6407-487a-8f57-596594c57ed5"),
            new Guid("49535343-1e4d-4bd9-ba61-23c647249616")
        };

        /// <summary>
        /// Default write chunk in bytes for the send pump.
        /// </summary>
        private const int BLUETOOTH_WRITE_MAX_SIZE = 16;
        private SemaphoreClass isActive = new SemaphoreClass();
        private SemaphoreClass isConnected = new SemaphoreClass();
        private SemaphoreClass isConnecting = new SemaphoreClass();
        /// <summary>
        /// Raised by DoDisconnect and reset by each new session before it starts.
        /// </summary>
        private SemaphoreClass DisconnectReq = new SemaphoreClass();
        private DateTime connectingStartTime = DateTime.MinValue;
        private readonly object connectLock = new object();

        /// <summary>
        /// Bytes queued here are sent in order by the running session; bytes queued while no
        /// session runs stay queued and go out with the next one.
        /// </summary>
        public ConcurrentQueue<byte> SendQueue = new ConcurrentQueue<byte>();
        /// <summary>
        /// One entry per received notification, filled by the notification handler and never
        /// cleared by this class.
        /// </summary>
        public ConcurrentQueue<Byte[]> RecQueue = new ConcurrentQueue<byte[]>();

        /// <summary>
        /// Disposes the device only when it is not connected; a connected device is left open.
        /// </summary>
        internal static void DisposeDevice(BluetoothLEDevice dev, object obj)
        {
            if (dev != null && dev.ConnectionStatus != BluetoothConnectionStatus.Connected)
            {
                dev.Dispose();
            }
        }

    }
}
