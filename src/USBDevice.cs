/*
 * Finds, watches and talks to USB HID readers of one selected reader type. GetDevices sets the
 * vendor ID, product ID, name prefix and expected report layout for the chosen type, then lists
 * every HID interface whose attributes match. DeviceChange keeps that same static list current
 * from arrival and removal notifications, and both methods raise AvailableDevices with a snapshot
 * array. An instance opens one listed device for overlapped I/O and keeps a read armed through
 * hidReadReady, which pushes the payload bytes of accepted reports into the static HIDRecQueue;
 * Send splits outgoing data into fixed-size reports. Instance state is guarded by hidLock, and
 * GetDevices must run before DeviceChange so that the ID filter is set.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using static DeviceMan.tReader;
using static DeviceMan.Hid;

namespace DeviceMan
{
  public class USBDevice : USBHIDDevice {
    public static event HIDAvailableDevices AvailableDevices;

    public const int DM_DEVICECHANGE = 0x0219;
    /// <summary>
    /// Both values are compared in DeviceChange against the message code; any other code is ignored
    /// there.
    /// </summary>
    public const int DM_DEVICEARRIVAL = 0x8000;
    public const int DM_DEVICEREMOVECOMPLETE = 0x8004;

    private SafeFileHandle hidHandle;
    /// <summary>
    /// The stream wraps hidHandle; disconnect nulls both fields, and that null is what Connected,
    /// Send and the read chain check.
    /// </summary>
    private System.IO.FileStream hidDataStream;
    
    // HID
    private static int vid = 0;
    /// <summary>
    /// Together with vid, set by GetDevices for the chosen reader type and matched by
    /// checkHidDevice; both stay 0 until GetDevices has run.
    /// </summary>
    private static int pid = 0;

    /// <summary>
    /// Forms the start of every listed device name; an unknown reader type empties it.
    /// </summary>
    public static string HID_Prefix = "";

    // Contains the HID-specific descriptor information.
    private static int descriptor_id = 0;
    /// <summary>
    /// hidReadReady accepts only reads that return exactly this many bytes and whose first byte
    /// equals descriptor_id.
    /// </summary>
    private static int descriptor_data_len = 0;

    /// <summary>
    /// One shared instance holds the attributes read by checkHidDevice and the capabilities read by
    /// the constructor.
    /// </summary>
    private static Hid myHID = new Hid();
    private static Guid hidGuid = Guid.Empty; // Holds a System-defined GUID for the HID class.

    /// <summary>
    /// Guid.Empty marks the GUID as not yet fetched, so the HID API is asked once and later calls
    /// reuse the cached value.
    /// </summary>
    private static void initHidGuid() {
      if (hidGuid == Guid.Empty) {
        HidD_GetHidGuid(ref hidGuid);
      }
    }

    // Used to obtain information about the devices.
    private static DeviceManagement devMan = new DeviceManagement();

    // Array of devices that attempted connection.
    private static List<HIDDeviceInfo> readers = new List<HIDDeviceInfo>();

    // HID buffer
    // Outside queue: receive data
    public static ConcurrentQueue<byte> HIDRecQueue = new ConcurrentQueue<byte>();

    // hid FileStream read result
    private volatile IAsyncResult hidReadResult = null;

    // hid rxbuf
    private volatile byte[] rxbuf = null;



    // Creates an instance of HIDDeviceInfo, which contains the device path and serial number.
    private static HIDDeviceInfo createHIDConn(string hidPath) {
      // The number comes from the current list size: with two readers already listed, the new one
      // gets the prefix followed by 3.
      return new HIDDeviceInfo(hidPath, HID_Prefix + (readers.Count + 1), HIDDeviceInfo.HIDConnType.USB_HID);
    }

    // Get all devices regardless of dev that haven't been opened.
    public static void GetDevices(ReaderType reader_type) {
      // Clearing first makes each call replace earlier results rather than extend them.
      readers.Clear();

      switch (reader_type) {
      case ReaderType.HPR: {
        vid = 0x0525;
        pid = 0xA4AC;
        HID_Prefix = "HPR USB #";
        descriptor_id = 2;
        descriptor_data_len = 61;
        break;
      }
      case ReaderType.IS1001: {
        vid = 0x25E5;
        pid = 0x0164;
        HID_Prefix = "IS1001 USB #";
        descriptor_id = 0;
        descriptor_data_len = 61;
        break;
      }
      // An unknown type leaves the list empty and returns without raising AvailableDevices.
      default: {
        HID_Prefix = "";
        return;
      }
      }

      // FindDeviceFromGuid fills this array by ref; a false return ends the scan with an empty
      // list and no event.
      string[] devices = new string[128];
      initHidGuid();
      if (!devMan.FindDeviceFromGuid(hidGuid, ref devices)) {
        return;
      }

      // Each path is opened briefly to compare IDs, and matches are added in enumeration order, so
      // the name numbering follows that order.
      foreach (string d in devices) {
        if (checkHidDevice(d)) {
          readers.Add(createHIDConn(d));
        }
      }

      // Listeners receive a copy, so later changes to the list do not alter the array they hold.
      AvailableDevices.Invoke(readers.ToArray());
    }

    // Checks to see if the HID device is our HID device.
    private static bool checkHidDevice(string hidPath) {
      SafeFileHandle handle;
      bool isvalid = false;

      // Access mode 0 requests no read or write rights; this handle is used only for
      // HidD_GetAttributes.
      handle = FileIO.CreateFile(hidPath,
                    0,
                    FileIO.FILE_SHARE_READ | FileIO.FILE_SHARE_WRITE,
                    IntPtr.Zero,
                    FileIO.OPEN_EXISTING,
                    0,
                    0);

      if (!handle.IsInvalid) {
        // The HID API requires Size to hold the structure size before HidD_GetAttributes is
        // called.
        myHID.DeviceAttributes.Size = Marshal.SizeOf(myHID.DeviceAttributes);

        if (HidD_GetAttributes(handle, ref myHID.DeviceAttributes)) {
          if ((myHID.DeviceAttributes.VendorID == vid) && (myHID.DeviceAttributes.ProductID == pid)) {
            isvalid = true;
          }
        }
      }

      // The handle is closed on every path, and false is returned when opening or reading the
      // attributes fails.
      handle.Close();
      return isvalid;
    }


    /// <summary>
    /// Registers the window for HID interface notifications; the returned handle, IntPtr.Zero if
    /// registration did not set it, is what UnregisterDeviceNotification expects.
    /// </summary>
    public static IntPtr RegisterDeviceNotification(IntPtr hWin) {
      initHidGuid();
      IntPtr hNotify = IntPtr.Zero;
      devMan.RegisterForDeviceNotifications(hWin, hidGuid, ref hNotify);

      return hNotify;
    }

    public static void UnregisterDeviceNotification(IntPtr hNotify) {
      DeviceManagement.UnregisterDeviceNotification(hNotify);
    }

    /// <summary>
    /// DevData points to the broadcast structure and DevMessage carries the event code; a null
    /// pointer or any other code changes nothing and raises no event.
    /// </summary>
    public static void DeviceChange(IntPtr DevData, IntPtr DevMessage) {
      string aDevType = string.Empty;

      if (DevData == IntPtr.Zero) {
        return;
      }

      switch (DevMessage.ToInt32()) {
      case DM_DEVICEARRIVAL: {
        bool NewDevice = true;
        aDevType = getDeviceMessagePath(DevData);
        // A matching device is added only if no entry already has the same path, compared
        // case-insensitively; a non-matching path is removed from the list instead.
        if (checkHidDevice(aDevType)) {
          for (int j = readers.Count - 1; j >= 0; j--) {
            if (readers[j].Connection.Equals(aDevType, StringComparison.OrdinalIgnoreCase)) {
              NewDevice = false;
              break;
            }
          }
          if (NewDevice) {
            readers.Add(createHIDConn(aDevType));
          }
        }
        else { // Removing device if already in the list. This happens when there is more than one reader connect.
          for (int j = readers.Count - 1; j >= 0; j--) {
            if (readers[j].Connection.Equals(aDevType, StringComparison.OrdinalIgnoreCase)) {
              readers.RemoveAt(j);
            }
          }
        }
        AvailableDevices.Invoke(readers.ToArray());
        break;
      }
      case DM_DEVICEREMOVECOMPLETE: {
        aDevType = getDeviceMessagePath(DevData);

        // Walking backward lets RemoveAt drop every matching entry without skipping the entry that
        // follows a removed one.
        for (int j = readers.Count - 1; j >= 0; j--) {
          if (readers[j].Connection.Equals(aDevType, StringComparison.OrdinalIgnoreCase)) {
            readers.RemoveAt(j);
          }
        }

        AvailableDevices.Invoke(readers.ToArray());
        break;
      }
      }
    }

    // Retrieve the device message and parse the device path.
    private static string getDeviceMessagePath(IntPtr DevData) {
      DeviceManagement.DEV_BROADCAST_DEVICEINTERFACE_1 DevInterface = new DeviceManagement.DEV_BROADCAST_DEVICEINTERFACE_1();
      DeviceManagement.DEV_BROADCAST_HDR DevBroadcastHeader = new DeviceManagement.DEV_BROADCAST_HDR();

      string DBCC_NAME;
      // The header is read first to learn the broadcast type and total size; only interface
      // broadcasts carry a path, and any other type yields an empty string, which matches no
      // listed entry.
      Marshal.PtrToStructure(DevData, DevBroadcastHeader);
      if (DevBroadcastHeader.dbch_devicetype == DeviceManagement.DBT_DEVTYP_DEVICEINTERFACE) {
        // The remaining byte count is halved into a count of two-byte characters; one extra
        // character of room is allocated, but the string is built from exactly stringSize
        // characters.
        int stringSize = Convert.ToInt32((DevBroadcastHeader.dbch_size - 32) / 2);
        DevInterface.dbcc_name = new char[stringSize + 1];
        Marshal.PtrToStructure(DevData, DevInterface);
        DBCC_NAME = new string(DevInterface.dbcc_name, 0, stringSize);
        return DBCC_NAME;
      }
      return string.Empty;
    }

    
    // Device object functions
    private object hidLock = new object();

    /// <summary>
    /// Opens the device for read and write, sizes the buffers from its input report, arms the first
    /// read and reports the connection. It throws if the handle cannot be opened or if the device
    /// has no input report.
    /// </summary>
    public USBDevice(HIDDeviceInfo device) : base(device) {
      HidD_GetHidGuid(ref hidGuid);

      // Lock done in here because it accesses hidDataStream
      lock (hidLock) {
        hidHandle = FileIO.CreateFile(device.Connection,
          0xC0000000 /* GENERIC_READ/GENERIC_WRITE */,
          FileIO.FILE_SHARE_READ | FileIO.FILE_SHARE_WRITE, //might have shared mode issues
          IntPtr.Zero,
          FileIO.OPEN_EXISTING,
          0x40000000, // FILE_FLAG_OVERLAPPED: allow overlapped asynchronous reading
          0);

        // USB-HID I/O may be exclusive
        if (hidHandle.IsInvalid) {
          throw (new Exception("Cannot use HID device, it may be in use"));
        }

        // Get the HID device, its capabilities and allocate buffers
        myHID.Capabilities = myHID.GetDeviceCapabilities(hidHandle);

        if (myHID.Capabilities.InputReportByteLength > 0) {
          // The input report length sets both the read size and the size of every outgoing report
          // in Send; the stream is opened asynchronously to match the overlapped handle.
          rxbuf = new Byte[myHID.Capabilities.InputReportByteLength];

          // Open the hid file stream to write and read.
          hidDataStream = new System.IO.FileStream(this.hidHandle, System.IO.FileAccess.ReadWrite,
            (int)myHID.Capabilities.InputReportByteLength, true);
        }
        else {
          throw (new Exception("HID Device has no input report"));
        }

        // Begin asynchronous read
        hidReadReady(null);

        connection_change(true);
      }
    }

    public override void Dispose() {
      disconnect();
    }

    /// <summary>
    /// True while the stream exists and is writable; false once disconnect has nulled it.
    /// </summary>
    public override bool Connected {
      get => (hidDataStream == null) ? false : hidDataStream.CanWrite;
    }

    /// <summary>
    /// Closes the stream and then the handle under hidLock, waits for any pending read, then
    /// reports the lost connection. A second call finds both fields null and skips the closing.
    /// </summary>
    private void disconnect() {
      lock (hidLock) {
        if (hidDataStream != null) {
          hidDataStream.Close();
          hidDataStream.Dispose();
          hidDataStream = null;
        }

        if (hidHandle != null) {
          hidHandle.Close();
          hidHandle.Dispose();
          hidHandle = null;
        }
      }

      // Wait for read to complete
      if (hidReadResult != null) {
        if (!hidReadResult.IsCompleted) {
          hidReadResult.AsyncWaitHandle.WaitOne(); // Should not take long
        }

        hidReadResult = null;
      }

      connection_change(false);
    }


    /// <summary>
    /// Each report is laid out as byte 0 set by sendReport, byte 1 the chunk length, and the data
    /// from byte 2. With a 65-byte report, "ABC" goes as one report of length 4 (the three
    /// characters plus CR), while 100 characters plus CR go as chunks of 63 and 38. A character
    /// above 255 makes Convert.ToByte throw.
    /// </summary>
    public override void Send(string txt) {
        if (txt.Length == 0) {
          return;
        }
        lock (hidLock) {
          if (hidDataStream == null) {
            return;
          }
          if (hidDataStream.CanWrite == false) {
            return;
          }
        }

        // The CR is appended after the empty check, so an empty string sends nothing rather than a
        // lone CR.
        txt += '\r';

        // A report of two bytes or fewer leaves no room for payload after the header bytes.
        int rbuf_size = rxbuf.Length;
        if (rbuf_size <= 2) {
          return; // no buffer
        }
         
        while (txt.Length > 0) {
          // Taking the lock per chunk lets the read callback run between reports; a failed write
          // disconnects and drops the rest of the text.
          lock (hidLock) {
            int blen = (txt.Length > (rbuf_size - 2)) ? rbuf_size - 2 : txt.Length;
            byte[] buf = new byte[rbuf_size];
            buf[1] = Convert.ToByte(blen);
            for (int i = 0; i < blen; i++) {
              buf[i + 2] = Convert.ToByte(txt[i]);
            }
            if (sendReport(buf) == false) {
              disconnect();
              break;
            }
            txt = txt.Substring(blen);
            System.Threading.Thread.Sleep(2); // reduce workload for the device
          }
        }
    }

    /// <summary>
    /// Uses the same report layout with no CR and no delay; the bytes are copied into a list so
    /// consumed chunks can be removed from its front while the caller's array stays untouched.
    /// </summary>
    public override void Send(Byte[] data) {
        if (data.Length == 0) {
          return;
        }
        
        lock (hidLock) {
          if (hidDataStream == null) {
            return;
          }
          if (hidDataStream.CanWrite == false) {
            return;
          }
        }
        
        var data_list = new List<Byte>(data);
        int rbuf_size = rxbuf.Length;
        if (rbuf_size <= 2) {
          return; // no buffer
        }
        while (data_list.Count > 0) {
          lock (hidLock) {
            
            int blen = (data_list.Count > (rbuf_size - 2)) ? rbuf_size - 2 : data_list.Count;
            var buf = new byte[rbuf_size];
            buf[1] = Convert.ToByte(blen);

            data_list.CopyTo(0, buf, 2, blen);
            if (sendReport(buf) == false) {
              disconnect();
              break;
            }
            data_list.RemoveRange(0, blen);
          }
        }
    }

    // Internal
    private bool sendReport(Byte[] data) {
      if (data.Length == rxbuf.Length) {
        data[0] = 0x01; // force from report
        try {
          hidDataStream.Write(data, 0, data.Length);
          return true;
        }
        catch { }
      }
      return false;
    }
    
    // I/O functions
    private void hidReadReady(IAsyncResult readResult) {
      bool failed = false;
      if (readResult != null) {
        lock (hidLock) {
          try {
            if (hidDataStream != null) {
              int count = hidDataStream.EndRead(readResult);

              if (count == descriptor_data_len) {
                int dLen = rxbuf[1]; // data length

                // The correct report will start with the descriptor id and data can't have a length of zero.
                if ((rxbuf[0] == descriptor_id) && (dLen > 0) && (dLen + 2 <= rxbuf.Length)) {
                  for (int i = 0; i < dLen; i++) {
                    HIDRecQueue.Enqueue(rxbuf[2 + i]);
                  }
                }
              }
            }
          }
          catch { failed = true; }
        }
      }

      if (failed) {
        disconnect();
        return;
      }

      // The read is re-armed after each report, including reports that are dropped.
      lock (hidLock) {
        try {
          // The read is re-armed only while the stream is open, so the chain ends after
          // disconnect.
          if (hidDataStream != null) {
            hidReadResult = hidDataStream.BeginRead(rxbuf, 0, rxbuf.Length, new AsyncCallback(hidReadReady), null);
          }
        }
        catch { }
      }
    }
  }
}
