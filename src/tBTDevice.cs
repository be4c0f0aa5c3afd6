/*
 * Wraps one Bluetooth device, either a BLE device described by the plain name and address fields
 * or a classic device held as a BluetoothDeviceInfo, behind a common name, address and fixed ID.
 */
using InTheHand.Net.Sockets;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DeviceMan
{
    public class tBTDevice
    {
        private readonly string _id;
        public bool IsBle;
        public string BLEName;
        public string BLEAddress;
        public BluetoothDeviceInfo ClassicDevice;

        public string DeviceName => this.IsBle ? this.BLEName : this.ClassicDevice.DeviceName;
        public string DeviceAddress
        {
            get
            {
                if (this.IsBle)
                    return this.BLEAddress;
                // Classic addresses are formatted from big-endian bytes, each as two uppercase hex
                // digits joined by colons, so bytes 0x00 and 0x1A give "00:1A".
                byte[] byteArrayBigEndian = this.ClassicDevice.DeviceAddress.ToByteArrayBigEndian();
                return string.Join(":", ((IEnumerable<byte>)byteArrayBigEndian).Select<byte, string>((Func<byte, string>)(x => x.ToString("X2"))).ToArray<string>());
            }
        }
        public string DeviceID => _id;

        public tBTDevice(string id)
        {
            _id = id;
        }
    }
}
