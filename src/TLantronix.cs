/*
 * Discovers networked devices over UDP broadcast and decodes what they report. For every IPv4
 * address of the local host, Search starts two background tasks. DoSearchLantronixDevices sends a
 * fixed four-byte probe and turns each 30-byte reply into a TLantronixDevice. DoSearchPicDevices
 * builds CRC-checked packets through DoSendPicUDPPacket and turns long matching replies into
 * TVelnoriaDevice records. Results reach the caller through two concurrent queues, and
 * PicTasksCount and LantronixTasksCount, changed under a static lock, drop as tasks end; the
 * LantronixPIB table that DoInitializePIB fills backs the GetDevice* lookups, and ReadLantronixPIB
 * generates source text for that table from an XML file.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace DeviceMan
{
    /// <summary>
    /// Holds discovery results and task counters as public fields. The caller reads the queues and
    /// counters while the tasks that Search started may still be writing them.
    /// </summary>
    public class TLantronix
    {
        public string Version = "3.0";

        public string InfoMessage = string.Empty;
        /// <summary>
        /// Cleared at the start of Search. A discovery task that cannot open or use its socket
        /// outside the receive loop overwrites it with one fixed message, so several failing
        /// interfaces still leave a single message.
        /// </summary>
        public string ErrorMessage = string.Empty;

        /// <summary>
        /// Number of DoSearchPicDevices tasks not yet finished. Search adds one before starting
        /// each task, and the task's finally block subtracts one under LockingObject, so a caller
        /// can poll for zero to learn that those tasks have ended.
        /// </summary>
        public int PicTasksCount;
        /// <summary>
        /// Same bookkeeping as PicTasksCount, for the DoSearchLantronixDevices tasks.
        /// </summary>
        public int LantronixTasksCount;
        /// <summary>
        /// Number of valid rows in LantronixPIB. It stays zero until DoInitializePIB runs, and
        /// every GetDevice* lookup skips the table while it is zero.
        /// </summary>
        public int LantronixPIBCount;

        /// <summary>
        /// Sent unchanged to the broadcast address on port 30718. DoSearchLantronixDevices accepts
        /// only 30-byte replies whose first three bytes are zero and whose fourth byte is 0xF7.
        /// </summary>
        private byte[] MessageDiscoveryLantronix = new byte[] { 0x00, 0x00, 0x00, 0xF6 };

        /// <summary>
        /// Filled by DoSearchLantronixDevices tasks with one entry per accepted reply, and drained
        /// by the caller. ConcurrentQueue lets several interface tasks enqueue at the same time
        /// while the caller dequeues.
        /// </summary>
        public ConcurrentQueue<TLantronixDevice> LantronixDevicesQueue = new ConcurrentQueue<TLantronixDevice>();
        /// <summary>
        /// Filled by DoSearchPicDevices with at most one entry per sender address per task, because
        /// each task keeps its own list of addresses it has already seen. If two interfaces both
        /// hear one device, that device can still be added twice.
        /// </summary>
        public ConcurrentQueue<TVelnoriaDevice> VelnoriaDevicesQueue = new ConcurrentQueue<TVelnoriaDevice>();

        /// <summary>
        /// One row of the device table. It holds a short ID that is compared with two firmware
        /// characters, four descriptive strings, and a port count that is 0 for some rows.
        /// </summary>
        public struct TLantronixPIB
        {
            public string ID;
            public string Name;
            public string Type;
            public string Family;
            public string Class;
            public int Ports;
            
            /// <summary>
            /// Fills every field in one call. DoInitializePIB does not use this constructor; it
            /// assigns fields one by one on the array elements.
            /// </summary>
            public TLantronixPIB(string DeviceID, string DeviceName, string DeviceType, string DeviceFamily, string DeviceClass, int DevicePorts)
            {
                ID = DeviceID;
                Name = DeviceName;
                Type = DeviceType;
                Family = DeviceFamily;
                Class = DeviceClass;
                Ports = DevicePorts;
            }
        }

        /// <summary>
        /// Decoded reply to the four-byte probe. The three arrays have fixed lengths of 4, 16 and 6
        /// bytes, and the copy constructor and the string properties depend on those lengths.
        /// </summary>
        public class TLantronixDevice
        {
            public byte[] Serial;
            public byte[] FirmWare;
            public byte[] MacAddress;
            public IPAddress ipAddress;
            
            /// <summary>
            /// Allocates zeroed arrays of the fixed sizes. DoSearchLantronixDevices then fills them
            /// in place from the reply.
            /// </summary>
            public TLantronixDevice(IPAddress AAddress)
            {
                this.Serial = new byte[4];
                this.FirmWare = new byte[16];
                this.MacAddress = new byte[6];
                this.ipAddress = AAddress;
            }

            /// <summary>
            /// Copies each array element by element, so the new object owns separate buffers; the
            /// IPAddress reference is shared, not copied. ADevice's arrays must hold at least 4, 16
            /// and 6 bytes, or indexing throws.
            /// </summary>
            public TLantronixDevice(TLantronixDevice ADevice)
            {
                this.Serial = new byte[4];
                for (int i = 0; i < 4; i++)
                {
                    this.Serial[i] = ADevice.Serial[i];
                }

                this.FirmWare = new byte[16];
                for (int i = 0; i < 16; i++)
                {
                    this.FirmWare[i] = ADevice.FirmWare[i];
                }

                this.MacAddress = new byte[6];
                for (int i = 0; i < 6; i++)
                {
                    this.MacAddress[i] = ADevice.MacAddress[i];
                }

                this.ipAddress = ADevice.ipAddress;
            }
            
            /// <summary>
            /// Formats each byte as two uppercase hex digits and joins them with dots. For example,
            /// Serial {0x00, 0x1A, 0x2B, 0x3C} gives 00.1A.2B.3C.
            /// </summary>
            public string SerialStr
            {
                get
                {
                    string _result = string.Empty;
                    for (int i = 0; i < 4; i++)
                    {
                        _result += Serial[i].ToString("X2");
                        if (i < 3)
                        {
                            _result += ".";
                        }
                    }
                    return _result;
                }
            }

            /// <summary>
            /// Same scheme over six bytes, joined with dashes. For example, {0x0A, 0x0B, 0x0C,
            /// 0x01, 0x02, 0x03} gives 0A-0B-0C-01-02-03.
            /// </summary>
            public string MacAddressStr
            {
                get
                {
                    string _result = string.Empty;
                    for (int i = 0; i < 6; i++)
                    {
                        _result += MacAddress[i].ToString("X2");
                        if (i < 5)
                        {
                            _result += "-";
                        }
                    }
                    return _result;
                }
            }

            /// <summary>
            /// Uses IPAddress.ToString, so an IPv4 sender appears in dotted-decimal form.
            /// </summary>
            public string ipAddressStr
            {
                get
                {
                    return ipAddress.ToString();
                }
            }
        }

        /// <summary>
        /// Raw payload of a long discovery reply. Each property decodes a fixed offset on demand
        /// through the _Read helpers, which return 0 instead of throwing when the offset lies past
        /// the end of Data.
        /// </summary>
        public class TVelnoriaDevice
        {
            public IPAddress ipAddress;
            public byte[] Data;

            /// <summary>
            /// Copies AData into a private array, so later changes to the caller's buffer do not
            /// show here. When AData is null, Data stays null.
            /// </summary>
            public TVelnoriaDevice(IPAddress AIPAddress, byte[] AData)
            {
                this.ipAddress = AIPAddress;
                if (AData != null)
                {
                    this.Data = new byte[AData.Length];
                    AData.CopyTo(this.Data, 0);
                }
            }

            /// <summary>
            /// Deep-copies Data, and keeps it null when the source's Data is null. The ipAddress
            /// reference is shared.
            /// </summary>
            public TVelnoriaDevice(TVelnoriaDevice ADevice)
            {
                this.ipAddress = ADevice.ipAddress;
                if (ADevice.Data != null)
                {
                    this.Data = new byte[ADevice.Data.Length];
                    ADevice.Data.CopyTo(this.Data, 0);
                }
            }

            /// <summary>
            /// Reads a name of up to 32 characters starting at payload byte 2. It stops at the
            /// first byte below 20 or at or above 0x7F. A payload shorter than 34 bytes gives an
            /// empty string, never a partial name.
            /// </summary>
            public string DeviceName
            {
                get
                {
                    StringBuilder _result = new StringBuilder();
                    if (Data.Length >= 34)
                    {
                        for (int i = 0; i < 32; i++)
                        {
                            byte _byte = Data[2 + i];
                            if ((_byte < 20) || (_byte >= 0x7F))
                            {
                                break;
                            }
                            else
                            {
                                _result.Append((char)_byte);
                            }
                        }
                    }

                    return _result.ToString();
                }
            }

            /// <summary>
            /// Versions are big-endian 16-bit words: major at offset 38, minor at 40 and build at
            /// 42.
            /// </summary>
            public UInt16 VersionMajor
            {
                get
                {
                    return this._ReadWord(38);
                }
            }

            public UInt16 VersionMinor
            {
                get
                {
                    return this._ReadWord(40);
                }
            }

            public UInt16 VersionBuild
            {
                get
                {
                    return this._ReadWord(42);
                }
            }

            /// <summary>
            /// Joins the three words with dots. For example, bytes 00 02 00 05 00 11 at offsets 38
            /// to 43 give 2.5.17.
            /// </summary>
            public string VersionStr
            {
                get
                {
                    return this.VersionMajor.ToString() + "." + this.VersionMinor.ToString() + "." + this.VersionBuild.ToString();
                }
            }

            /// <summary>
            /// AppCode sits at offset 34, right after the 32-byte name area that starts at offset
            /// 2.
            /// </summary>
            public UInt16 AppCode
            {
                get
                {
                    return this._ReadWord(34);
                }
            }

            /// <summary>
            /// Big-endian word at offset 46. It forms the first half of SerialNumberStr.
            /// </summary>
            public UInt16 DateCode
            {
                get
                {
                    return this._ReadWord(46);
                }
            }

            /// <summary>
            /// Big-endian 32-bit value read from offsets 48 to 51.
            /// </summary>
            public UInt32 SerialNumber
            {
                get
                {
                    return this._ReadDWord(48);
                }
            }

            /// <summary>
            /// D4 pads each number to at least four digits but never truncates. DateCode 312 with
            /// SerialNumber 45 gives 0312.0045; SerialNumber 123456 gives 0312.123456.
            /// </summary>
            public string SerialNumberStr
            {
                get
                {
                    return this.DateCode.ToString("D4") + "." + this.SerialNumber.ToString("D4");
                }
            }

            /// <summary>
            /// Selects how the bytes from offset 57 onward are read; only value 1 is understood. A
            /// minimal 72-byte reply carries 56 payload bytes (offsets 0 to 55), so offset 56 is
            /// absent and _ReadByte returns 0. Every network property then falls back to its zero
            /// or default form.
            /// </summary>
            public byte NetReportFormatCode
            {
                get
                {
                    return this._ReadByte(56);
                }
            }

            /// <summary>
            /// Reads offset 57 only under format 1; otherwise it returns 0, which NetworkModeStr
            /// shows as not ready.
            /// </summary>
            public byte NetworkMode
            {
                get
                {
                    if (this.NetReportFormatCode == 1)
                    {
                        return this._ReadByte(57);
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
            
            /// <summary>
            /// True only for format 1 with mode 1 or 2, the two named modes in NetworkModeStr. Any
            /// other mode, including 0, counts as not ready.
            /// </summary>
            public bool NetworkReady
            {
                get
                {
                    return ((this.NetReportFormatCode == 1) && ((this.NetworkMode == 1) || (this.NetworkMode == 2)));
                }
            }

            /// <summary>
            /// Maps mode values 0, 1 and 2 to fixed labels, and every other byte value to an
            /// unknown label.
            /// </summary>
            public string NetworkModeStr
            {
                get
                {
                    switch (this.NetworkMode)
                    {
                        case 0:
                            return "Not Ready";

                        case 1:
                            return "DHCP";

                        case 2:
                            return "Static IP";

                        default:
                            return "Unknown";
                    }
                }
            }

            /// <summary>
            /// Reads six bytes at offsets 74 to 79 as uppercase hex joined by dots, unlike the dash
            /// form in TLantronixDevice.MacAddressStr. Without format 1 it returns six zeros.
            /// </summary>
            public string MacAddressStr
            {
                get
                {
                    if (this.NetReportFormatCode == 1)
                    {
                        return this._ReadByte(74).ToString("X2") + "." + this._ReadByte(75).ToString("X2") + "." + this._ReadByte(76).ToString("X2") + "." + this._ReadByte(77).ToString("X2") + "." + this._ReadByte(78).ToString("X2") + "." + this._ReadByte(79).ToString("X2");
                    }
                    else
                    {
                        return "0.0.0.0.0.0";
                    }
                }
            }

            /// <summary>
            /// Four bytes at offsets 80 to 83, in decimal and dotted. The subnet, gateway and two
            /// DNS properties below use the same form at offsets 84, 88, 92 and 96, each four bytes
            /// long.
            /// </summary>
            public string IPAddressStr
            {
                get
                {
                    if (this.NetReportFormatCode == 1)
                    {
                        return this._ReadByte(80).ToString() + "." + this._ReadByte(81).ToString() + "." + this._ReadByte(82).ToString() + "." + this._ReadByte(83).ToString();
                    }
                    else
                    {
                        return "0.0.0.0";
                    }
                }
            }

            public string SubnetStr
            {
                get
                {
                    if (this.NetReportFormatCode == 1)
                    {
                        return this._ReadByte(84).ToString() + "." + this._ReadByte(85).ToString() + "." + this._ReadByte(86).ToString() + "." + this._ReadByte(87).ToString();
                    }
                    else
                    {
                        return "0.0.0.0";
                    }
                }
            }

            public string GatewayStr
            {
                get
                {
                    if (this.NetReportFormatCode == 1)
                    {
                        return this._ReadByte(88).ToString() + "." + this._ReadByte(89).ToString() + "." + this._ReadByte(90).ToString() + "." + this._ReadByte(91).ToString();
                    }
                    else
                    {
                        return "0.0.0.0";
                    }
                }
            }

            public string PrimaryDNSStr
            {
                get
                {
                    if (this.NetReportFormatCode == 1)
                    {
                        return this._ReadByte(92).ToString() + "." + this._ReadByte(93).ToString() + "." + this._ReadByte(94).ToString() + "." + this._ReadByte(95).ToString();
                    }
                    else
                    {
                        return "0.0.0.0";
                    }
                }
            }

            public string SecondaryDNSStr
            {
                get
                {
                    if (this.NetReportFormatCode == 1)
                    {
                        return this._ReadByte(96).ToString() + "." + this._ReadByte(97).ToString() + "." + this._ReadByte(98).ToString() + "." + this._ReadByte(99).ToString();
                    }
                    else
                    {
                        return "0.0.0.0";
                    }
                }
            }

            /// <summary>
            /// Count byte at offset 100. The two tunnel ports follow at 101–102 and 103–104, and
            /// the tunnel names start at 105.
            /// </summary>
            public int TunnelsNumber
            {
                get
                {
                    if (this.NetReportFormatCode == 1)
                    {
                        return this._ReadByte(100);
                    }
                    else
                    {
                        return 0;
                    }
                }
            }

            /// <summary>
            /// Big-endian port word. It is 0 both when the format is not 1 and when the payload is
            /// too short to hold it.
            /// </summary>
            public UInt16 Tunnel1Port
            {
                get
                {
                    if (this.NetReportFormatCode == 1)
                    {
                        return this._ReadWord(101);
                    }
                    else
                    {
                        return 0;
                    }
                }
            }

            public UInt16 Tunnel2Port
            {
                get
                {
                    if (this.NetReportFormatCode == 1)
                    {
                        return this._ReadWord(103);
                    }
                    else
                    {
                        return 0;
                    }
                }
            }

            /// <summary>
            /// Reads up to 32 bytes from offset 105. It appends printable bytes, skips other
            /// non-zero bytes without stopping, and stops at the first zero. Unlike the other
            /// network fields, it does not check NetReportFormatCode.
            /// </summary>
            public string Tunnel1Name
            {
                get
                {
                    int _ReadOffset = 105;
                    StringBuilder _result = new StringBuilder();
                    for (int i = 0; i < 32; i++)
                    {
                        // Bytes past the end of Data are skipped rather than read, so a short
                        // payload ends the name early without an exception.
                        if (this.Data.Length >= _ReadOffset + 1)
                        {
                            byte _ReadValue = this.Data[_ReadOffset++];
                            if (_ReadValue >= 20 && _ReadValue < 0x7F)
                            {
                                _result.Append((char)_ReadValue);
                            }
                            else if (_ReadValue == 0)
                            {
                                break;
                            }
                        }
                    }
                    return _result.ToString();
                }
            }

            /// <summary>
            /// The second name follows the first name's terminating zero. The first loop moves
            /// _ReadOffset past the first zero within 32 bytes of offset 105, then the second loop
            /// reads the way Tunnel1Name does. For example, payload bytes 'A','B',0,'C',0 at 105
            /// give Tunnel1Name AB and Tunnel2Name C.
            /// </summary>
            public string Tunnel2Name
            {
                get
                {
                    int _ReadOffset = 105;
                    StringBuilder _result = new StringBuilder();
                    for (int i = 0; i < 32; i++)
                    {
                        if (this.Data.Length >= _ReadOffset + 1)
                        {
                            if (this.Data[_ReadOffset++] == 0)
                            {
                                break;
                            }
                        }
                    }
                    // If no zero appeared in the first 32 bytes, this loop starts at offset 137,
                    // just past the first name's area.
                    for (int i = 0; i < 32; i++)
                    {
                        if (this.Data.Length >= _ReadOffset + 1)
                        {
                            byte _ReadValue = this.Data[_ReadOffset++];
                            if (_ReadValue >= 20 && _ReadValue < 0x7F)
                            {
                                _result.Append((char)_ReadValue);
                            }
                            else if (_ReadValue == 0)
                            {
                                break;
                            }
                        }
                    }
                    return _result.ToString();
                }
            }
            
            /// <summary>
            /// Returns 0 for any offset outside Data instead of throwing. Data must be non-null.
            /// </summary>
            private byte _ReadByte(int AOffset)
            {
                byte _Result = 0;
                if (this.Data.Length >= AOffset + 1)
                {
                    _Result = this.Data[AOffset];
                }
                return _Result;
            }
            
            /// <summary>
            /// Big-endian: the first byte is shifted into the high half, so bytes 0x12 0x34 give
            /// 0x1234 (4660). Both bytes must be present, otherwise the result is 0.
            /// </summary>
            private UInt16 _ReadWord(int AOffset)
            {
                UInt16 _Result = 0;
                if (this.Data.Length >= AOffset + 2)
                {
                    _Result = this.Data[AOffset];
                    _Result <<= 8;
                    _Result += this.Data[AOffset + 1];
                }
                return _Result;
            }
            
            /// <summary>
            /// Same big-endian build-up over four bytes; for example, bytes 0x00 0x01 0x00 0x02
            /// give 65538.
            /// </summary>
            private UInt32 _ReadDWord(int AOffset)
            {
                UInt32 _Result = 0;
                if (this.Data.Length >= AOffset + 4)
                {
                    _Result = this.Data[AOffset];
                    _Result <<= 8;
                    _Result += this.Data[AOffset + 1];
                    _Result <<= 8;
                    _Result += this.Data[AOffset + 2];
                    _Result <<= 8;
                    _Result += this.Data[AOffset + 3];
                }
                return _Result;
            }
        }

        /// <summary>
        /// Fills LantronixPIB with 125 fixed rows and sets LantronixPIBCount. The GetDevice*
        /// lookups find nothing until this has run, and calling it again replaces the array.
        /// </summary>
        public void DoInitializePIB()
        {
            // Array elements of a struct type are variables, so each field assignment below writes
            // directly into the stored row.
            LantronixPIB = new TLantronixPIB [125];

            // IDs are compared with plain string equality, which is case-sensitive, so a lowercase
            // ID matches only lowercase firmware characters.
            LantronixPIB[0].ID = "3Q"; LantronixPIB[0].Name = "UDS-10/Cobox 4.x"; LantronixPIB[0].Type = "Device Server"; LantronixPIB[0].Family = "UDS"; LantronixPIB[0].Class = "CobOS.Device"; LantronixPIB[0].Ports = 1; 
            LantronixPIB[1].ID = "X1"; LantronixPIB[1].Name = "xPort-01"; LantronixPIB[1].Type = "Embedded Device Server"; LantronixPIB[1].Family = "xPort"; LantronixPIB[1].Class = "CobOS.XPort.XPortDevice"; LantronixPIB[1].Ports = 1; 
            LantronixPIB[2].ID = "A1"; LantronixPIB[2].Name = "xPort AR"; LantronixPIB[2].Type = "Embedded Device Server"; LantronixPIB[2].Family = "xPort"; LantronixPIB[2].Class = "Evolution.XPort.XPortARDevice"; LantronixPIB[2].Ports = 2; 
            LantronixPIB[3].ID = "3L"; LantronixPIB[3].Name = "UDS-10/Cobox 5.x"; LantronixPIB[3].Type = "Device Server"; LantronixPIB[3].Family = "UDS"; LantronixPIB[3].Class = "CobOS.Device"; LantronixPIB[3].Ports = 1; 
            LantronixPIB[4].ID = "AD"; LantronixPIB[4].Name = "UDS-10/Cobox-FL IAP DF1 Multi-Master"; LantronixPIB[4].Type = "Device Server"; LantronixPIB[4].Family = "UDS"; LantronixPIB[4].Class = "CobOS.Device"; LantronixPIB[4].Ports = 2; 
            LantronixPIB[5].ID = "AM"; LantronixPIB[5].Name = "UDS-10/Cobox-FL IAP Modbus Bridge"; LantronixPIB[5].Type = "Device Server"; LantronixPIB[5].Family = "UDS"; LantronixPIB[5].Class = "CobOS.Device"; LantronixPIB[5].Ports = 1; 
            LantronixPIB[6].ID = "AQ"; LantronixPIB[6].Name = "UDS-10/Cobox-FL IAP Standard Tunnel"; LantronixPIB[6].Type = "Device Server"; LantronixPIB[6].Family = "UDS"; LantronixPIB[6].Class = "CobOS.Device"; LantronixPIB[6].Ports = 2; 
            LantronixPIB[7].ID = "2M"; LantronixPIB[7].Name = "Micro"; LantronixPIB[7].Type = "Device Server"; LantronixPIB[7].Family = "Micro"; LantronixPIB[7].Class = "CobOS.Device"; LantronixPIB[7].Ports = 2; 
            LantronixPIB[8].ID = "3M"; LantronixPIB[8].Name = "Micro-100"; LantronixPIB[8].Type = "Device Server"; LantronixPIB[8].Family = "Micro"; LantronixPIB[8].Class = "CobOS.Device"; LantronixPIB[8].Ports = 1; 
            LantronixPIB[9].ID = "IA"; LantronixPIB[9].Name = "xPress DR+ Wireless"; LantronixPIB[9].Type = "Device Server"; LantronixPIB[9].Family = "xPress"; LantronixPIB[9].Class = "CobOS.Device"; LantronixPIB[9].Ports = 2; 
            LantronixPIB[10].ID = "rA"; LantronixPIB[10].Name = "xPress DR+"; LantronixPIB[10].Type = "Device Server"; LantronixPIB[10].Family = "xPress"; LantronixPIB[10].Class = "CobOS.Device"; LantronixPIB[10].Ports = 2; 
            LantronixPIB[11].ID = "DA"; LantronixPIB[11].Name = "UDS100/xPress DR IAP"; LantronixPIB[11].Type = "Device Server"; LantronixPIB[11].Family = "UDS"; LantronixPIB[11].Class = "CobOS.Device"; LantronixPIB[11].Ports = 1; 
            LantronixPIB[12].ID = "3D"; LantronixPIB[12].Name = "UDS100/xPress DR"; LantronixPIB[12].Type = "Device Server"; LantronixPIB[12].Family = "UDS"; LantronixPIB[12].Class = "CobOS.Device"; LantronixPIB[12].Ports = 1; 
            LantronixPIB[13].ID = "U2"; LantronixPIB[13].Name = "UDS200"; LantronixPIB[13].Type = "Device Server"; LantronixPIB[13].Family = "UDS"; LantronixPIB[13].Class = "CobOS.Device"; LantronixPIB[13].Ports = 2; 
            LantronixPIB[14].ID = "U3"; LantronixPIB[14].Name = "UDS1100"; LantronixPIB[14].Type = "Device Server"; LantronixPIB[14].Family = "UDS"; LantronixPIB[14].Class = "CobOS.Device"; LantronixPIB[14].Ports = 1; 
            LantronixPIB[15].ID = "U4"; LantronixPIB[15].Name = "UDS2100"; LantronixPIB[15].Type = "Device Server"; LantronixPIB[15].Family = "UDS"; LantronixPIB[15].Class = "CobOS.Device"; LantronixPIB[15].Ports = 2; 
            LantronixPIB[16].ID = "U5"; LantronixPIB[16].Name = "xDirect"; LantronixPIB[16].Type = "Device Server"; LantronixPIB[16].Family = "xDirect"; LantronixPIB[16].Class = "CobOS.XPort.XPortExDevice"; LantronixPIB[16].Ports = 1; 
            LantronixPIB[17].ID = "U6"; LantronixPIB[17].Name = "NetPort"; LantronixPIB[17].Type = "Device Server"; LantronixPIB[17].Family = "NetPort"; LantronixPIB[17].Class = "CobOS.XPort.XPortExDevice"; LantronixPIB[17].Ports = 1; 
            LantronixPIB[18].ID = "TA"; LantronixPIB[18].Name = "xDirect-IAP"; LantronixPIB[18].Type = "Device Server"; LantronixPIB[18].Family = "xDirect"; LantronixPIB[18].Class = "CobOS.XPort.XPortExDevice"; LantronixPIB[18].Ports = 1; 
            LantronixPIB[19].ID = "UA"; LantronixPIB[19].Name = "UDS1100-IAP"; LantronixPIB[19].Type = "Device Server"; LantronixPIB[19].Family = "UDS"; LantronixPIB[19].Class = "CobOS.Device"; LantronixPIB[19].Ports = 1; 
            LantronixPIB[20].ID = "4M"; LantronixPIB[20].Name = "Micro-100"; LantronixPIB[20].Type = "Device Server"; LantronixPIB[20].Family = "Micro"; LantronixPIB[20].Class = "CobOS.Device"; LantronixPIB[20].Ports = 1; 
            LantronixPIB[21].ID = "X2"; LantronixPIB[21].Name = "xPort-03/04"; LantronixPIB[21].Type = "Embedded Device Server"; LantronixPIB[21].Family = "xPort"; LantronixPIB[21].Class = "CobOS.XPort.XPortExDevice"; LantronixPIB[21].Ports = 1; 
            LantronixPIB[22].ID = "X3"; LantronixPIB[22].Name = "xPort485"; LantronixPIB[22].Type = "Embedded Device Server"; LantronixPIB[22].Family = "xPort"; LantronixPIB[22].Class = "CobOS.XPort.XPort485Device"; LantronixPIB[22].Ports = 1; 
            LantronixPIB[23].ID = "X4"; LantronixPIB[23].Name = "xPort-01"; LantronixPIB[23].Type = "Embedded Device Server"; LantronixPIB[23].Family = "xPort"; LantronixPIB[23].Class = "CobOS.XPort.XPortDevice"; LantronixPIB[23].Ports = 1; 
            LantronixPIB[24].ID = "X5"; LantronixPIB[24].Name = "xPort-03/04"; LantronixPIB[24].Type = "Embedded Device Server"; LantronixPIB[24].Family = "xPort"; LantronixPIB[24].Class = "CobOS.XPort.XPortExDevice"; LantronixPIB[24].Ports = 1; 
            LantronixPIB[25].ID = "X6"; LantronixPIB[25].Name = "xPico"; LantronixPIB[25].Type = "Embedded Device Server"; LantronixPIB[25].Family = "xPico"; LantronixPIB[25].Class = "CobOS.XPort.XPortExDevice"; LantronixPIB[25].Ports = 1; 
            LantronixPIB[26].ID = "PA"; LantronixPIB[26].Name = "xPico-IAP"; LantronixPIB[26].Type = "Embedded Device Server"; LantronixPIB[26].Family = "xPico"; LantronixPIB[26].Class = "CobOS.XPort.XPortExDevice"; LantronixPIB[26].Ports = 1; 
            LantronixPIB[27].ID = "XA"; LantronixPIB[27].Name = "xPort-IAP"; LantronixPIB[27].Type = "Embedded Device Server"; LantronixPIB[27].Family = "xPort"; LantronixPIB[27].Class = "CobOS.XPort.XPortExIAPDevice"; LantronixPIB[27].Ports = 1; 
            LantronixPIB[28].ID = "YM"; LantronixPIB[28].Name = "xPort-IAP-05"; LantronixPIB[28].Type = "Embedded Device Server"; LantronixPIB[28].Family = "xPort"; LantronixPIB[28].Class = "CobOS.XPort.XPortExIAPDevice"; LantronixPIB[28].Ports = 1; 
            LantronixPIB[29].ID = "V2"; LantronixPIB[29].Name = "LTX110"; LantronixPIB[29].Type = "Device Server"; LantronixPIB[29].Family = "LTX"; LantronixPIB[29].Class = "CobOS.XPort.XPortDevice"; LantronixPIB[29].Ports = 1; 
            LantronixPIB[30].ID = "SC"; LantronixPIB[30].Name = "SecureLinx Console Manager"; LantronixPIB[30].Type = "Console Manager"; LantronixPIB[30].Family = "SecureLinx"; LantronixPIB[30].Class = "SecureLinx.SecureLinxDevice"; LantronixPIB[30].Ports = 0; 
            LantronixPIB[31].ID = "S1"; LantronixPIB[31].Name = "SLC01"; LantronixPIB[31].Type = "Console Server"; LantronixPIB[31].Family = "SecureLinx"; LantronixPIB[31].Class = "SecureLinx.SecureLinxDevice"; LantronixPIB[31].Ports = 1; 
            LantronixPIB[32].ID = "S2"; LantronixPIB[32].Name = "SLC02"; LantronixPIB[32].Type = "Console Server"; LantronixPIB[32].Family = "SecureLinx"; LantronixPIB[32].Class = "SecureLinx.SecureLinxDevice"; LantronixPIB[32].Ports = 2; 
            LantronixPIB[33].ID = "S3"; LantronixPIB[33].Name = "SLC04"; LantronixPIB[33].Type = "Console Server"; LantronixPIB[33].Family = "SecureLinx"; LantronixPIB[33].Class = "SecureLinx.SecureLinxDevice"; LantronixPIB[33].Ports = 4; 
            LantronixPIB[34].ID = "S4"; LantronixPIB[34].Name = "SLC08"; LantronixPIB[34].Type = "Console Server"; LantronixPIB[34].Family = "SecureLinx"; LantronixPIB[34].Class = "SecureLinx.SecureLinxDevice"; LantronixPIB[34].Ports = 8; 
            LantronixPIB[35].ID = "S5"; LantronixPIB[35].Name = "SLC16"; LantronixPIB[35].Type = "Console Server"; LantronixPIB[35].Family = "SecureLinx"; LantronixPIB[35].Class = "SecureLinx.SecureLinxDevice"; LantronixPIB[35].Ports = 16; 
            LantronixPIB[36].ID = "S6"; LantronixPIB[36].Name = "SLC32"; LantronixPIB[36].Type = "Console Server"; LantronixPIB[36].Family = "SecureLinx"; LantronixPIB[36].Class = "SecureLinx.SecureLinxDevice"; LantronixPIB[36].Ports = 32; 
            LantronixPIB[37].ID = "S7"; LantronixPIB[37].Name = "SLC48"; LantronixPIB[37].Type = "Console Server"; LantronixPIB[37].Family = "SecureLinx"; LantronixPIB[37].Class = "SecureLinx.SecureLinxDevice"; LantronixPIB[37].Ports = 48; 
            LantronixPIB[38].ID = "M1"; LantronixPIB[38].Name = "SLM"; LantronixPIB[38].Type = "Console Manager"; LantronixPIB[38].Family = "SecureLinx"; LantronixPIB[38].Class = "SecureLinx.SecureLinxDevice"; LantronixPIB[38].Ports = 0; 
            LantronixPIB[39].ID = "W1"; LantronixPIB[39].Name = "WiPort"; LantronixPIB[39].Type = "Embedded Device Server"; LantronixPIB[39].Family = "Wireless"; LantronixPIB[39].Class = "CobOS.XPort.WiPortDevice"; LantronixPIB[39].Ports = 2; 
            LantronixPIB[40].ID = "W2"; LantronixPIB[40].Name = "WiBox"; LantronixPIB[40].Type = "Device Server"; LantronixPIB[40].Family = "Wireless"; LantronixPIB[40].Class = "CobOS.XPort.WiPortDevice"; LantronixPIB[40].Ports = 2; 
            LantronixPIB[41].ID = "W3"; LantronixPIB[41].Name = "WiPort 485"; LantronixPIB[41].Type = "Embedded Device Server"; LantronixPIB[41].Family = "Wireless"; LantronixPIB[41].Class = "CobOS.XPort.WiPortDevice"; LantronixPIB[41].Ports = 2; 
            LantronixPIB[42].ID = "W4"; LantronixPIB[42].Name = "WiPort"; LantronixPIB[42].Type = "Embedded Device Server"; LantronixPIB[42].Family = "Wireless"; LantronixPIB[42].Class = "CobOS.XPort.WiPortDevice"; LantronixPIB[42].Ports = 2; 
            LantronixPIB[43].ID = "W6"; LantronixPIB[43].Name = "WiPort b/g"; LantronixPIB[43].Type = "Embedded Device Server"; LantronixPIB[43].Family = "Wireless"; LantronixPIB[43].Class = "CobOS.XPort.WiPortDevice"; LantronixPIB[43].Ports = 2; 
            LantronixPIB[44].ID = "W5"; LantronixPIB[44].Name = "WiBox"; LantronixPIB[44].Type = "Device Server"; LantronixPIB[44].Family = "Wireless"; LantronixPIB[44].Class = "CobOS.XPort.WiPortDevice"; LantronixPIB[44].Ports = 2; 
            LantronixPIB[45].ID = "W7"; LantronixPIB[45].Name = "WiBox b/g"; LantronixPIB[45].Type = "Device Server"; LantronixPIB[45].Family = "Wireless"; LantronixPIB[45].Class = "CobOS.XPort.WiPortDevice"; LantronixPIB[45].Ports = 2; 
            LantronixPIB[46].ID = "WA"; LantronixPIB[46].Name = "WiPort-IAP"; LantronixPIB[46].Type = "Embedded Device Server"; LantronixPIB[46].Family = "Wireless"; LantronixPIB[46].Class = "CobOS.XPort.WiPortIAPDevice"; LantronixPIB[46].Ports = 2; 
            LantronixPIB[47].ID = "FX"; LantronixPIB[47].Name = "WiPort NR"; LantronixPIB[47].Type = "Embedded Device Server"; LantronixPIB[47].Family = "Wireless"; LantronixPIB[47].Class = "CobOS.XPort.WiPortDevice"; LantronixPIB[47].Ports = 2; 
            LantronixPIB[48].ID = "D1"; LantronixPIB[48].Name = "SDS1100"; LantronixPIB[48].Type = "Device Server"; LantronixPIB[48].Family = "SDS"; LantronixPIB[48].Class = "CobOS.Device"; LantronixPIB[48].Ports = 1; 
            LantronixPIB[49].ID = "D2"; LantronixPIB[49].Name = "SDS2100"; LantronixPIB[49].Type = "Device Server"; LantronixPIB[49].Family = "SDS"; LantronixPIB[49].Class = "CobOS.Device"; LantronixPIB[49].Ports = 2; 
            LantronixPIB[50].ID = "D3"; LantronixPIB[50].Name = "SDS1101"; LantronixPIB[50].Type = "Device Server"; LantronixPIB[50].Family = "SDS"; LantronixPIB[50].Class = "CobOS.Device"; LantronixPIB[50].Ports = 1; 
            LantronixPIB[51].ID = "D4"; LantronixPIB[51].Name = "SDS2101"; LantronixPIB[51].Type = "Device Server"; LantronixPIB[51].Family = "SDS"; LantronixPIB[51].Class = "CobOS.Device"; LantronixPIB[51].Ports = 2; 
            LantronixPIB[52].ID = "V1"; LantronixPIB[52].Name = "VDS100"; LantronixPIB[52].Type = "Device Server"; LantronixPIB[52].Family = "VDS"; LantronixPIB[52].Class = "CobOS.Device"; LantronixPIB[52].Ports = 1; 
            LantronixPIB[53].ID = "A2"; LantronixPIB[53].Name = "EDS4100"; LantronixPIB[53].Type = "Device Server"; LantronixPIB[53].Family = "EDS"; LantronixPIB[53].Class = "Evolution.XPort.XPortARDevice"; LantronixPIB[53].Ports = 4; 
            LantronixPIB[54].ID = "A3"; LantronixPIB[54].Name = "EDS32PR"; LantronixPIB[54].Type = "Device Server"; LantronixPIB[54].Family = "EDS"; LantronixPIB[54].Class = "Evolution.XPort.XPortARDevice"; LantronixPIB[54].Ports = 32; 
            LantronixPIB[55].ID = "A4"; LantronixPIB[55].Name = "EDS16PR"; LantronixPIB[55].Type = "Device Server"; LantronixPIB[55].Family = "EDS"; LantronixPIB[55].Class = "Evolution.XPort.XPortARDevice"; LantronixPIB[55].Ports = 16; 
            LantronixPIB[56].ID = "A5"; LantronixPIB[56].Name = "xPress I/O"; LantronixPIB[56].Type = "Device Server"; LantronixPIB[56].Family = "xPress"; LantronixPIB[56].Class = "Evolution.XPort.XPortARDevice"; LantronixPIB[56].Ports = 2; 
            LantronixPIB[57].ID = "A6"; LantronixPIB[57].Name = "WiPort NR+ SDK"; LantronixPIB[57].Type = "Embedded Device Server"; LantronixPIB[57].Family = "WiPort-NR+"; LantronixPIB[57].Class = "Evolution.XPort.XPortARDevice"; LantronixPIB[57].Ports = 2; 
            LantronixPIB[58].ID = "A7"; LantronixPIB[58].Name = "EDS8PR"; LantronixPIB[58].Type = "Device Server"; LantronixPIB[58].Family = "EDS"; LantronixPIB[58].Class = "Evolution.XPort.XPortARDevice"; LantronixPIB[58].Ports = 8; 
            LantronixPIB[59].ID = "L1"; LantronixPIB[59].Name = "OneTouch"; LantronixPIB[59].Type = "Device Server"; LantronixPIB[59].Family = "Wireless"; LantronixPIB[59].Class = "CobOS.XPort.WiPortDevice"; LantronixPIB[59].Ports = 1; 
            LantronixPIB[60].ID = "L2"; LantronixPIB[60].Name = "OneTouch b/g"; LantronixPIB[60].Type = "Device Server"; LantronixPIB[60].Family = "Wireless"; LantronixPIB[60].Class = "CobOS.XPort.WiPortDevice"; LantronixPIB[60].Ports = 1; 
            LantronixPIB[61].ID = "W8"; LantronixPIB[61].Name = "MatchPort b/g"; LantronixPIB[61].Type = "Embedded Device Server"; LantronixPIB[61].Family = "MatchPort"; LantronixPIB[61].Class = "CobOS.XPort.WiPortDevice"; LantronixPIB[61].Ports = 2; 
            LantronixPIB[62].ID = "FY"; LantronixPIB[62].Name = "MatchPort NR"; LantronixPIB[62].Type = "Embedded Device Server"; LantronixPIB[62].Family = "MatchPort"; LantronixPIB[62].Class = "CobOS.XPort.WiPortDevice"; LantronixPIB[62].Ports = 2; 
            LantronixPIB[63].ID = "X7"; LantronixPIB[63].Name = "xPort Direct"; LantronixPIB[63].Type = "Embedded Device Server"; LantronixPIB[63].Family = "xPort"; LantronixPIB[63].Class = "CobOS.XPort.XPortExDevice"; LantronixPIB[63].Ports = 1; 
            LantronixPIB[64].ID = "A8"; LantronixPIB[64].Name = "MatchPort AR"; LantronixPIB[64].Type = "Embedded Device Server"; LantronixPIB[64].Family = "MatchPort"; LantronixPIB[64].Class = "Evolution.XPort.XPortARDevice"; LantronixPIB[64].Ports = 2; 
            LantronixPIB[65].ID = "A9"; LantronixPIB[65].Name = "MatchPort b/g Pro"; LantronixPIB[65].Type = "Embedded Device Server"; LantronixPIB[65].Family = "MatchPort"; LantronixPIB[65].Class = "Evolution.XPort.XPortARDevice"; LantronixPIB[65].Ports = 2; 
            LantronixPIB[66].ID = "W9"; LantronixPIB[66].Name = "WiSpan"; LantronixPIB[66].Type = "Device Server"; LantronixPIB[66].Family = "Wireless"; LantronixPIB[66].Class = "CobOS.XPort.WiPortDevice"; LantronixPIB[66].Ports = 1; 
            LantronixPIB[67].ID = "K1"; LantronixPIB[67].Name = "Spider"; LantronixPIB[67].Type = "KVM"; LantronixPIB[67].Family = "SecureLinx"; LantronixPIB[67].Class = "SecureLinx.SecureLinxDevice"; LantronixPIB[67].Ports = 0; 
            LantronixPIB[68].ID = "K2"; LantronixPIB[68].Name = "Spider Duo"; LantronixPIB[68].Type = "KVM"; LantronixPIB[68].Family = "SecureLinx"; LantronixPIB[68].Class = "SecureLinx.SecureLinxDevice"; LantronixPIB[68].Ports = 0; 
            LantronixPIB[69].ID = "I1"; LantronixPIB[69].Name = "IntelliBox I/O 2100"; LantronixPIB[69].Type = "Device Server"; LantronixPIB[69].Family = "IntelliBox"; LantronixPIB[69].Class = "Evolution.XPort.XPortARDevice"; LantronixPIB[69].Ports = 2; 
            LantronixPIB[70].ID = "X8"; LantronixPIB[70].Name = "xPort Direct+"; LantronixPIB[70].Type = "Embedded Device Server"; LantronixPIB[70].Family = "xPort"; LantronixPIB[70].Class = "CobOS.XPort.XPortExDevice"; LantronixPIB[70].Ports = 1; 
            LantronixPIB[71].ID = "X9"; LantronixPIB[71].Name = "xPort-05"; LantronixPIB[71].Type = "Embedded Device Server"; LantronixPIB[71].Family = "xPort"; LantronixPIB[71].Class = "CobOS.XPort.XPortExDevice"; LantronixPIB[71].Ports = 1; 
            LantronixPIB[72].ID = "XC"; LantronixPIB[72].Name = "xChip"; LantronixPIB[72].Type = "Embedded Device Server"; LantronixPIB[72].Family = "xPort"; LantronixPIB[72].Class = "CobOS.XPort.XPortExDevice"; LantronixPIB[72].Ports = 1; 
            LantronixPIB[73].ID = "XD"; LantronixPIB[73].Name = "xChip Direct"; LantronixPIB[73].Type = "Embedded Device Server"; LantronixPIB[73].Family = "xPort"; LantronixPIB[73].Class = "CobOS.XPort.XPortExDevice"; LantronixPIB[73].Ports = 1; 
            LantronixPIB[74].ID = "B1"; LantronixPIB[74].Name = "SLB0884 (Branch Office Manager)"; LantronixPIB[74].Type = "Console Manager"; LantronixPIB[74].Family = "SecureLinx"; LantronixPIB[74].Class = "SecureLinx.SecureLinxDevice"; LantronixPIB[74].Ports = 8; 
            LantronixPIB[75].ID = "B3"; LantronixPIB[75].Name = "SLB0888 (Branch Office Manager)"; LantronixPIB[75].Type = "Console Manager"; LantronixPIB[75].Family = "SecureLinx"; LantronixPIB[75].Class = "SecureLinx.SecureLinxDevice"; LantronixPIB[75].Ports = 8; 
            LantronixPIB[76].ID = "E1"; LantronixPIB[76].Name = "EDS8PS"; LantronixPIB[76].Type = "Device Server"; LantronixPIB[76].Family = "EDS"; LantronixPIB[76].Class = "Evolution.XPort.XPortARDevice"; LantronixPIB[76].Ports = 8; 
            LantronixPIB[77].ID = "E2"; LantronixPIB[77].Name = "EDS16PS"; LantronixPIB[77].Type = "Device Server"; LantronixPIB[77].Family = "EDS"; LantronixPIB[77].Class = "Evolution.XPort.XPortARDevice"; LantronixPIB[77].Ports = 16; 
            LantronixPIB[78].ID = "E3"; LantronixPIB[78].Name = "EDS2100"; LantronixPIB[78].Type = "Device Server"; LantronixPIB[78].Family = "EDS"; LantronixPIB[78].Class = "Evolution.XPort.XPortARDevice"; LantronixPIB[78].Ports = 2; 
            LantronixPIB[79].ID = "E4"; LantronixPIB[79].Name = "EDS1100"; LantronixPIB[79].Type = "Device Server"; LantronixPIB[79].Family = "EDS"; LantronixPIB[79].Class = "Evolution.XPort.XPortARDevice"; LantronixPIB[79].Ports = 1; 
            LantronixPIB[80].ID = "E5"; LantronixPIB[80].Name = "xPort Pro"; LantronixPIB[80].Type = "Embedded Device Server"; LantronixPIB[80].Family = "xPort"; LantronixPIB[80].Class = "Evolution.XPort.XPortARDevice"; LantronixPIB[80].Ports = 1; 
            LantronixPIB[81].ID = "R1"; LantronixPIB[81].Name = "DRIG"; LantronixPIB[81].Type = "Device Server"; LantronixPIB[81].Family = "xPress"; LantronixPIB[81].Class = "CobOS.Device"; LantronixPIB[81].Ports = 2; 
            LantronixPIB[82].ID = "GA"; LantronixPIB[82].Name = "WiPort b/g IAP"; LantronixPIB[82].Type = "Embedded Device Server"; LantronixPIB[82].Family = "Wireless"; LantronixPIB[82].Class = "CobOS.XPort.WiPortDevice"; LantronixPIB[82].Ports = 2; 
            LantronixPIB[83].ID = "L3"; LantronixPIB[83].Name = "WiBatt"; LantronixPIB[83].Type = "Device Server"; LantronixPIB[83].Family = "Wireless"; LantronixPIB[83].Class = "CobOS.XPort.WiPortDevice"; LantronixPIB[83].Ports = 1; 
            LantronixPIB[84].ID = "M2"; LantronixPIB[84].Name = "SLM"; LantronixPIB[84].Type = "Console Manager"; LantronixPIB[84].Family = "SecureLinx"; LantronixPIB[84].Class = "SecureLinx.SecureLinxDevice"; LantronixPIB[84].Ports = 0; 
            LantronixPIB[85].ID = "B2"; LantronixPIB[85].Name = "SLB1684 (Branch Office Manager)"; LantronixPIB[85].Type = "Console Manager"; LantronixPIB[85].Family = "SecureLinx"; LantronixPIB[85].Class = "SecureLinx.SecureLinxDevice"; LantronixPIB[85].Ports = 16; 
            LantronixPIB[86].ID = "3e"; LantronixPIB[86].Name = "EPS2-100"; LantronixPIB[86].Type = "Print Server"; LantronixPIB[86].Family = "EPS"; LantronixPIB[86].Class = "Gordian.Device"; LantronixPIB[86].Ports = 2; 
            LantronixPIB[87].ID = "3f"; LantronixPIB[87].Name = "EPS4-100"; LantronixPIB[87].Type = "Print Server"; LantronixPIB[87].Family = "EPS"; LantronixPIB[87].Class = "Gordian.Device"; LantronixPIB[87].Ports = 4; 
            LantronixPIB[88].ID = "5c"; LantronixPIB[88].Name = "LPS1-T"; LantronixPIB[88].Type = "Print Server"; LantronixPIB[88].Family = "LPS"; LantronixPIB[88].Class = "Gordian.Device"; LantronixPIB[88].Ports = 1; 
            LantronixPIB[89].ID = "2c"; LantronixPIB[89].Name = "ETS4PS"; LantronixPIB[89].Type = "Terminal Server"; LantronixPIB[89].Family = "ETS"; LantronixPIB[89].Class = "Gordian.Device"; LantronixPIB[89].Ports = 4; 
            LantronixPIB[90].ID = "1c"; LantronixPIB[90].Name = "ETS8PS"; LantronixPIB[90].Type = "Terminal Server"; LantronixPIB[90].Family = "ETS"; LantronixPIB[90].Class = "Gordian.Device"; LantronixPIB[90].Ports = 8; 
            LantronixPIB[91].ID = "1d"; LantronixPIB[91].Name = "ETS16PS"; LantronixPIB[91].Type = "Terminal Server"; LantronixPIB[91].Family = "ETS"; LantronixPIB[91].Class = "Gordian.Device"; LantronixPIB[91].Ports = 16; 
            LantronixPIB[92].ID = "9d"; LantronixPIB[92].Name = "ETS16PR"; LantronixPIB[92].Type = "Terminal Server"; LantronixPIB[92].Family = "ETS"; LantronixPIB[92].Class = "Gordian.Device"; LantronixPIB[92].Ports = 16; 
            LantronixPIB[93].ID = "9c"; LantronixPIB[93].Name = "ETS32PR"; LantronixPIB[93].Type = "Terminal Server"; LantronixPIB[93].Family = "ETS"; LantronixPIB[93].Class = "Gordian.Device"; LantronixPIB[93].Ports = 32; 
            LantronixPIB[94].ID = "9e"; LantronixPIB[94].Name = "ETS422PR"; LantronixPIB[94].Type = "Device Server"; LantronixPIB[94].Family = "ETS"; LantronixPIB[94].Class = "Gordian.Device"; LantronixPIB[94].Ports = 16; 
            LantronixPIB[95].ID = "8a"; LantronixPIB[95].Name = "LRS1"; LantronixPIB[95].Type = "Remote Access Server"; LantronixPIB[95].Family = "LRS"; LantronixPIB[95].Class = "Gordian.Device"; LantronixPIB[95].Ports = 1; 
            LantronixPIB[96].ID = "6a"; LantronixPIB[96].Name = "LRS2"; LantronixPIB[96].Type = "Remote Access Server"; LantronixPIB[96].Family = "LRS"; LantronixPIB[96].Class = "Gordian.Device"; LantronixPIB[96].Ports = 2; 
            LantronixPIB[97].ID = "7a"; LantronixPIB[97].Name = "LRS16"; LantronixPIB[97].Type = "Remote Access Server"; LantronixPIB[97].Family = "LRS"; LantronixPIB[97].Class = "Gordian.Device"; LantronixPIB[97].Ports = 16; 
            LantronixPIB[98].ID = "9b"; LantronixPIB[98].Name = "LRS16F"; LantronixPIB[98].Type = "Remote Access Server"; LantronixPIB[98].Family = "LRS"; LantronixPIB[98].Class = "Gordian.Device"; LantronixPIB[98].Ports = 16; 
            LantronixPIB[99].ID = "9a"; LantronixPIB[99].Name = "LRS32F"; LantronixPIB[99].Type = "Remote Access Server"; LantronixPIB[99].Family = "LRS"; LantronixPIB[99].Class = "Gordian.Device"; LantronixPIB[99].Ports = 32; 
            LantronixPIB[100].ID = "5e"; LantronixPIB[100].Name = "MPS100"; LantronixPIB[100].Type = "Print Server"; LantronixPIB[100].Family = "MPS"; LantronixPIB[100].Class = "Gordian.Device"; LantronixPIB[100].Ports = 1; 
            LantronixPIB[101].ID = "5b"; LantronixPIB[101].Name = "MSS1"; LantronixPIB[101].Type = "Device Server"; LantronixPIB[101].Family = "MSS"; LantronixPIB[101].Class = "Gordian.Device"; LantronixPIB[101].Ports = 1; 
            LantronixPIB[102].ID = "5f"; LantronixPIB[102].Name = "MSS100"; LantronixPIB[102].Type = "Device Server"; LantronixPIB[102].Family = "MSS"; LantronixPIB[102].Class = "Gordian.Device"; LantronixPIB[102].Ports = 1; 
            LantronixPIB[103].ID = "10d"; LantronixPIB[103].Name = "MSS4"; LantronixPIB[103].Type = "Device Server"; LantronixPIB[103].Family = "MSS"; LantronixPIB[103].Class = "Gordian.Device"; LantronixPIB[103].Ports = 4; 
            LantronixPIB[104].ID = "5d"; LantronixPIB[104].Name = "MSS485-T"; LantronixPIB[104].Type = "Device Server"; LantronixPIB[104].Family = "MSS"; LantronixPIB[104].Class = "Gordian.Device"; LantronixPIB[104].Ports = 2; 
            LantronixPIB[105].ID = "5g"; LantronixPIB[105].Name = "MSSlite"; LantronixPIB[105].Type = "Device Server"; LantronixPIB[105].Family = "MSS"; LantronixPIB[105].Class = "Gordian.Device"; LantronixPIB[105].Ports = 1; 
            LantronixPIB[106].ID = "5i"; LantronixPIB[106].Name = "MSSlitex"; LantronixPIB[106].Type = "Device Server"; LantronixPIB[106].Family = "MSS"; LantronixPIB[106].Class = "Gordian.Device"; LantronixPIB[106].Ports = 1; 
            LantronixPIB[107].ID = "5h"; LantronixPIB[107].Name = "MSS-VIA"; LantronixPIB[107].Type = "Device Server"; LantronixPIB[107].Family = "MSS"; LantronixPIB[107].Class = "Gordian.Device"; LantronixPIB[107].Ports = 2; 
            LantronixPIB[108].ID = "11e"; LantronixPIB[108].Name = "SCS100"; LantronixPIB[108].Type = "Console Server"; LantronixPIB[108].Family = "SCS"; LantronixPIB[108].Class = "Gordian.Device"; LantronixPIB[108].Ports = 1; 
            LantronixPIB[109].ID = "11a"; LantronixPIB[109].Name = "SCS200"; LantronixPIB[109].Type = "Console Server"; LantronixPIB[109].Family = "SCS"; LantronixPIB[109].Class = "Gordian.Device"; LantronixPIB[109].Ports = 2; 
            LantronixPIB[110].ID = "11b"; LantronixPIB[110].Name = "SCS400"; LantronixPIB[110].Type = "Console Server"; LantronixPIB[110].Family = "SCS"; LantronixPIB[110].Class = "Gordian.Device"; LantronixPIB[110].Ports = 4; 
            LantronixPIB[111].ID = "11c"; LantronixPIB[111].Name = "SCS1600"; LantronixPIB[111].Type = "Console Server"; LantronixPIB[111].Family = "SCS"; LantronixPIB[111].Class = "Gordian.Device"; LantronixPIB[111].Ports = 16; 
            LantronixPIB[112].ID = "11d"; LantronixPIB[112].Name = "SCS3200"; LantronixPIB[112].Type = "Console Server"; LantronixPIB[112].Family = "SCS"; LantronixPIB[112].Class = "Gordian.Device"; LantronixPIB[112].Ports = 32; 
            LantronixPIB[113].ID = "P0"; LantronixPIB[113].Name = "PremierWave NR"; LantronixPIB[113].Type = "Device Server"; LantronixPIB[113].Family = "PremierWave"; LantronixPIB[113].Class = "Linux.PremierWave"; LantronixPIB[113].Ports = 2; 
            LantronixPIB[114].ID = "P1"; LantronixPIB[114].Name = "PremierWave EN"; LantronixPIB[114].Type = "Device Server"; LantronixPIB[114].Family = "PremierWave"; LantronixPIB[114].Class = "Linux.PremierWave"; LantronixPIB[114].Ports = 2; 
            LantronixPIB[115].ID = "P2"; LantronixPIB[115].Name = "PremierWave XN"; LantronixPIB[115].Type = "Device Server"; LantronixPIB[115].Family = "PremierWave"; LantronixPIB[115].Class = "Linux.PremierWave"; LantronixPIB[115].Ports = 2;
            LantronixPIB[116].ID = "P3"; LantronixPIB[116].Name = "PremierWave XC"; LantronixPIB[116].Type = "Device Server"; LantronixPIB[116].Family = "PremierWave"; LantronixPIB[116].Class = "Linux.PremierWave"; LantronixPIB[116].Ports = 2;
            LantronixPIB[117].ID = "P5"; LantronixPIB[117].Name = "xPrintServer"; LantronixPIB[117].Type = "Device Server"; LantronixPIB[117].Family = "xPrintServer"; LantronixPIB[117].Class = "Linux.PremierWave"; LantronixPIB[117].Ports = 2;
            LantronixPIB[118].ID = "P6"; LantronixPIB[118].Name = "PremierWave XC HSPA+"; LantronixPIB[118].Type = "Device Server"; LantronixPIB[118].Family = "PremierWave"; LantronixPIB[118].Class = "Linux.PremierWave"; LantronixPIB[118].Ports = 2;
            LantronixPIB[119].ID = "E6"; LantronixPIB[119].Name = "EDS-MD"; LantronixPIB[119].Type = "Device Server"; LantronixPIB[119].Family = "EDS-MD"; LantronixPIB[119].Class = "Linux.PremierWave"; LantronixPIB[119].Ports = 4;
            LantronixPIB[120].ID = "E7"; LantronixPIB[120].Name = "xSenso 21xx Series"; LantronixPIB[120].Type = "Device Server"; LantronixPIB[120].Family = "xSenso"; LantronixPIB[120].Class = "Linux.PremierWave"; LantronixPIB[120].Ports = 0;
            LantronixPIB[121].ID = "E8"; LantronixPIB[121].Name = "xPort Pro Lx6"; LantronixPIB[121].Type = "Device Server"; LantronixPIB[121].Family = "xPort"; LantronixPIB[121].Class = "Linux.PremierWave"; LantronixPIB[121].Ports = 1;
            LantronixPIB[122].ID = "E9"; LantronixPIB[122].Name = "EDS2100-02"; LantronixPIB[122].Type = "Device Server"; LantronixPIB[122].Family = "EDS"; LantronixPIB[122].Class = "Linux.PremierWave"; LantronixPIB[122].Ports = 0;
            LantronixPIB[123].ID = "5M"; LantronixPIB[123].Name = "Micro125"; LantronixPIB[123].Type = "Embedded Device Server"; LantronixPIB[123].Family = "Micro"; LantronixPIB[123].Class = "CobOS.XPort.XPortExDevice"; LantronixPIB[123].Ports = 2; 
            LantronixPIB[124].ID = "CA"; LantronixPIB[124].Name = "Micro125-IAP"; LantronixPIB[124].Type = "Embedded Device Server"; LantronixPIB[124].Family = "Micro"; LantronixPIB[124].Class = "CobOS.XPort.XPortExDevice"; LantronixPIB[124].Ports = 2; 

            // Must equal the number of rows filled above. The lookups loop up to this count and
            // depend on it to stay inside the array.
            LantronixPIBCount = 125;
        }

        /// <summary>
        /// Null until DoInitializePIB runs. ReadLantronixPIB writes source text in the same shape
        /// as that method's body.
        /// </summary>
        public TLantronixPIB[] LantronixPIB;
        /// <summary>
        /// Incremented before every packet that DoSendPicUDPPacket builds, and shared by all tasks
        /// of the instance. In the default unchecked context it wraps from 65535 to 0.
        /// </summary>
        private UInt16 VelnoriaDevicePacketID;

        /// <summary>
        /// Builds one packet and broadcasts it on port 48724. Layout: bytes 0–2 a fixed marker, 3
        /// DestHardware, 4–5 DestSerial, 6 zero, 7–8 terminal ID, 9–10 packet counter, 11
        /// MessageType, 12–13 PessageParams, then AData, then a CRC-16 over all earlier bytes.
        /// Every multi-byte field is big-endian.
        /// </summary>
        private void DoSendPicUDPPacket(UdpClient client, UInt16 VelnoriaDeviceTerminalID, byte DestHardware, UInt16 DestSerial, byte MessageType, UInt16 PessageParams, byte[] AData)
        {
            // 16 is 14 header bytes plus 2 CRC bytes. With null AData the packet is exactly 16
            // bytes and the CRC sits at offsets 14 and 15.
            int _msgLength = 16;
            if (AData != null)
            {
                _msgLength += AData.Length;
            }
            byte[] _msg = new byte[_msgLength];
            _msg[0] = 0xA7;
            _msg[1] = 0xEC;
            _msg[2] = 0x9F;
            _msg[3] = DestHardware;
            // High byte first. DestSerial 0xFFFF, which the first discovery packet uses, gives
            // 0xFF 0xFF.
            _msg[4] = (byte)(DestSerial >> 8);
            _msg[5] = (byte)(DestSerial);
            _msg[6] = 0;
            _msg[7] = (byte)(VelnoriaDeviceTerminalID >> 8);
            _msg[8] = (byte)(VelnoriaDeviceTerminalID);
            // Advanced before use, so the first packet of a new instance carries counter 1.
            VelnoriaDevicePacketID += 1;
            _msg[9] = (byte)(VelnoriaDevicePacketID >> 8);
            _msg[10] = (byte)(VelnoriaDevicePacketID);
            _msg[11] = MessageType;
            _msg[12] = (byte)(PessageParams >> 8);
            _msg[13] = (byte)(PessageParams);
            // AData starts at offset 14, right after the params, and ends two bytes before the end
            // of the packet, leaving room for the CRC.
            if ((AData != null) && (AData.Length > 0))
            {
                for (int i = 0; i < AData.Length; i++)
                {
                    _msg[i + 14] = AData[i];
                }
            }
            // The CRC covers bytes 0 to Length-3 and is stored high byte first. DoSearchPicDevices
            // recomputes it the same way to check replies.
            UInt16 _CRC16 = tCRC16.CalcArray(_msg, 0, _msg.Length - 2);
            _msg[_msg.Length - 2] = (byte)(_CRC16 >> 8);
            _msg[_msg.Length - 1] = (byte)(_CRC16);

            // Every packet goes to the broadcast address, including those aimed at one serial.
            // Inside the packet, only DestHardware and DestSerial carry addressing.
            client.Send(_msg, _msg.Length, new IPEndPoint(IPAddress.Broadcast, 48724));
        }

        /// <summary>
        /// Runs on a background task for one local IPv4 address. It broadcasts a type-3 packet to
        /// serial 0xFFFF carrying PicDiscoveryIdentifier, then reads replies until the deadline
        /// passes or a receive fails. It answers each matching reply with a type-15 packet and
        /// queues a TVelnoriaDevice for each new sender of a long reply.
        /// </summary>
        private void DoSearchPicDevices(IPAddress ipAddress, UInt16 VelnoriaDeviceTerminalID, UInt16 PicDiscoveryIdentifier)
        {
            UdpClient client = null;
            try
            {
                // Binds to the local address on the same port 48724 that is used for sending. If
                // the bind fails, for example because the port is in use, the outer catch sets
                // ErrorMessage.
                client = new UdpClient(new IPEndPoint(ipAddress, 48724));
                // With a 2000 ms receive timeout, Receive throws after two quiet seconds. The
                // inner catch then ends the loop, often before the 5-second deadline.
                client.Client.SendTimeout = 2000;
                client.Client.ReceiveTimeout = 2000;
                DoSendPicUDPPacket(client, VelnoriaDeviceTerminalID, 1, 0xFFFF, 3, PicDiscoveryIdentifier, null);
                // Deadline in seconds. It is pushed forward only in the 16-byte reply branch, and
                // only for senders not yet listed.
                int ReceiveTimeout = 5;
                DateTime ReceiveDateTime = DateTime.Now.AddSeconds(ReceiveTimeout);
                // Senders already turned into TVelnoriaDevice entries. The list is local to this
                // call, so de-duplication happens per interface task.
                List<IPAddress> DeviceAddress = new List<IPAddress>();
                IPEndPoint ipep = new IPEndPoint(IPAddress.Broadcast, 48724);
                while (ReceiveDateTime.CompareTo(DateTime.Now) > 0)
                {
                    try
                    {
                        // Receive overwrites ipep with the sender's endpoint, so ipep.Address
                        // identifies the device that replied.
                        byte[] _ReceivedMessage = client.Receive(ref ipep);
                        // A frame must start with the same three marker bytes as outgoing packets
                        // and be at least 16 bytes long, the size of a packet with no data.
                        if ((_ReceivedMessage != null) && (_ReceivedMessage.Length >= 16) && (_ReceivedMessage[0] == 0xA7) && (_ReceivedMessage[1] == 0xEC) && (_ReceivedMessage[2] == 0x9F))
                        {
                            // Compares the last two bytes with a CRC over everything before them.
                            // A frame that fails the check is dropped without notice.
                            UInt16 _CalcCRC16 = tCRC16.CalcArray(_ReceivedMessage, 0, _ReceivedMessage.Length - 2);
                            if ((_ReceivedMessage[_ReceivedMessage.Length - 2] == (byte)(_CalcCRC16 >> 8)) && (_ReceivedMessage[_ReceivedMessage.Length - 1] == (byte)(_CalcCRC16)))
                            {
                                // Rebuilds bytes 12–13 big-endian as the echoed parameter, which
                                // is compared with this task's PicDiscoveryIdentifier.
                                UInt16 _Param = _ReceivedMessage[12]; _Param <<= 8; _Param += _ReceivedMessage[13];
                                // A bare 16-byte reply counts only if byte 3 is 0, bytes 4–5 equal
                                // this terminal ID, byte 6 is 1, type byte 11 is 4 and the
                                // parameter matches. For example, with terminal ID 0x1234, bytes
                                // 4–5 must be 0x12 0x34. Replies meant for other terminals or
                                // other searches fail here.
                                if ((_ReceivedMessage.Length == 16) && (_ReceivedMessage[3] == 0x00) && (_ReceivedMessage[4] == (byte)(VelnoriaDeviceTerminalID >> 8)) && (_ReceivedMessage[5] == (byte)(VelnoriaDeviceTerminalID)) && (_ReceivedMessage[6] == 0x01) && (_ReceivedMessage[11] == 0x04) && (_Param == PicDiscoveryIdentifier))
                                {
                                    // Bytes 7–8 give the sender's serial, which becomes the
                                    // destination of the packets sent below.
                                    UInt16 _DestSerial = _ReceivedMessage[7]; _DestSerial <<= 8; _DestSerial += _ReceivedMessage[8];
                                    UInt16 _NotificationIdentifier = _ReceivedMessage[9]; _NotificationIdentifier <<= 8; _NotificationIdentifier += _ReceivedMessage[10];
                                    // Sends a type-15 packet to that serial, with the reply's
                                    // bytes 9–10 as the parameter. This happens for every matching
                                    // reply, whether or not the sender is new.
                                    DoSendPicUDPPacket(client, VelnoriaDeviceTerminalID, 1, _DestSerial, 15, _NotificationIdentifier, null);
                                    if (!DeviceAddress.Contains(ipep.Address))
                                    {
                                        // For a sender not yet listed, repeats the type-3 request
                                        // to its serial and extends the deadline, so the loop
                                        // keeps waiting for a long reply. Short replies never add
                                        // to DeviceAddress, so each one from that sender triggers
                                        // another request.
                                        DoSendPicUDPPacket(client, VelnoriaDeviceTerminalID, 1, _DestSerial, 3, PicDiscoveryIdentifier, null);
                                        ReceiveDateTime = DateTime.Now.AddSeconds(ReceiveTimeout);
                                    }
                                }
                                else if ((_ReceivedMessage.Length >= 72) && (_ReceivedMessage[3] == 0x00) && (_ReceivedMessage[4] == (byte)(VelnoriaDeviceTerminalID >> 8)) && (_ReceivedMessage[5] == (byte)(VelnoriaDeviceTerminalID)) && (_ReceivedMessage[6] == 0x01) && (_ReceivedMessage[11] == 0x04) && (_Param == PicDiscoveryIdentifier))
                                {
                                    // Frames of 72 bytes or more that pass the same header checks
                                    // arrive here. Each gets the type-15 answer, but the device is
                                    // recorded only once per task.
                                    UInt16 _DestSerial = _ReceivedMessage[7]; _DestSerial <<= 8; _DestSerial += _ReceivedMessage[8];
                                    UInt16 _NotificationIdentifier = _ReceivedMessage[9]; _NotificationIdentifier <<= 8; _NotificationIdentifier += _ReceivedMessage[10];
                                    DoSendPicUDPPacket(client, VelnoriaDeviceTerminalID, 1, _DestSerial, 15, _NotificationIdentifier, null);
                                    if (!DeviceAddress.Contains(ipep.Address))
                                    {
                                        // The address is recorded first, so later long replies
                                        // from the same sender produce only the type-15 answer.
                                        DeviceAddress.Add(ipep.Address);
                                        // The device payload is everything between the 14-byte
                                        // header and the 2-byte CRC, so its length is Length - 16.
                                        // A 72-byte reply gives 56 payload bytes, and payload
                                        // offset 0 is reply byte 14. Every offset used by
                                        // TVelnoriaDevice is counted from that point.
                                        byte[] _VelnoriaDeviceData = new byte[_ReceivedMessage.Length - 16];
                                        for (int i = 0; i < (_ReceivedMessage.Length - 16); i++)
                                        {
                                            _VelnoriaDeviceData[i] = _ReceivedMessage[14 + i];
                                        }
                                        // The constructor copies the payload, so the buffer built
                                        // here is not shared with the queued object.
                                        TVelnoriaDevice _VelnoriaDevice = new TVelnoriaDevice(ipep.Address, _VelnoriaDeviceData);
                                        this.VelnoriaDevicesQueue.Enqueue(_VelnoriaDevice);
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                        // Any exception from Receive, including the timeout, ends only the receive
                        // loop. The socket is then closed, and the task still counts down in
                        // finally.
                        break;
                    }
                }
                client.Close();
            }
            catch
            {
                // Reached when the socket cannot be created or the first send fails. The message
                // field is shared by all tasks, so the last failing task sets it.
                this.ErrorMessage = "Error accessing local network.\r\nVerify your computer network settings.";
            }
            finally
            {
                if (client != null)
                {
                    client.Close();
                }
                // The decrement sits in finally, so the counter drops even after an error. The > 0
                // guard keeps it from going below zero if Search reset it while this task was
                // still running.
                lock (LockingObject)
                {
                    if (this.PicTasksCount > 0)
                    {
                        this.PicTasksCount -= 1;
                    }
                }
            }
        }

        /// <summary>
        /// Static, so every TLantronix instance takes the same lock for its counter updates.
        /// </summary>
        private static object LockingObject = new object();

        /// <summary>
        /// Runs on a background task for each local IPv4 address. It broadcasts the four-byte probe
        /// on port 30718 from a socket bound to that address and port. It then decodes every valid
        /// 30-byte reply into a TLantronixDevice until the deadline passes or a receive fails.
        /// </summary>
        private void DoSearchLantronixDevices(IPAddress ipAddress)
        {
            UdpClient client = null;
            try
            {
                client = new UdpClient(new IPEndPoint(ipAddress, 30718));
                client.Client.SendTimeout = 2000;
                client.Client.ReceiveTimeout = 2000;
                // Sends one probe per task. Unlike the other search, it never repeats a request
                // for a single device.
                client.Send(MessageDiscoveryLantronix, MessageDiscoveryLantronix.Length, new IPEndPoint(IPAddress.Broadcast, 30718));
                int ReceiveTimeout = 5;
                DateTime ReceiveDateTime = DateTime.Now.AddSeconds(ReceiveTimeout);
                List<IPAddress> DeviceAddress = new List<IPAddress>();
                // The initial value serves only as the ref argument; Receive replaces it with each
                // sender's endpoint.
                IPEndPoint ipep = new IPEndPoint(IPAddress.Broadcast, 30718);
                while (ReceiveDateTime.CompareTo(DateTime.Now) > 0)
                {
                    try
                    {
                        byte[] _ReceivedMessage = client.Receive(ref ipep);
                        // Accepts only replies of exactly 30 bytes whose fourth byte is 0xF7 after
                        // three zero bytes. Any other traffic on the port fails this check,
                        // including a copy of the 4-byte probe.
                        if ((_ReceivedMessage != null) && (_ReceivedMessage.Length == 30) && (_ReceivedMessage[3] == 0xF7) && (_ReceivedMessage[2] == 0x00) && (_ReceivedMessage[1] == 0x00) && (_ReceivedMessage[0] == 0x00))
                        {
                            // Reply layout used here: bytes 4–19 are the firmware, 20–23 the
                            // serial and 24–29 the MAC. Bytes 0–3 are the header checked above.
                            TLantronixDevice _LantronixDevice = new TLantronixDevice(ipep.Address);
                            for (int i = 0; i < 4; i++)
                            {
                                _LantronixDevice.Serial[i] = _ReceivedMessage[i + 20];
                            }

                            // FirmWare bytes 4 and 5 (reply bytes 8 and 9) later form the
                            // two-character key that the GetDevice* methods look up.
                            for (int i = 0; i < 16; i++)
                            {
                                _LantronixDevice.FirmWare[i] = _ReceivedMessage[i + 4];
                            }

                            for (int i = 0; i < 6; i++)
                            {
                                _LantronixDevice.MacAddress[i] = _ReceivedMessage[i + 24];
                            }

                            // Every valid reply is queued, so a device that answers twice, or on
                            // two interfaces, appears more than once.
                            this.LantronixDevicesQueue.Enqueue(_LantronixDevice);

                            // Each accepted reply pushes the 5-second deadline forward, so the
                            // loop keeps waiting while replies arrive.
                            ReceiveDateTime = DateTime.Now.AddSeconds(ReceiveTimeout);
                        }
                    }
                    catch
                    {
                        // A receive timeout after two quiet seconds throws and ends the loop here.
                        break;
                    }
                }
                client.Close();
            }
            catch
            {
                this.ErrorMessage = "Error accessing local network.\r\nVerify your computer network settings.";
            }
            finally
            {
                if (client != null)
                {
                    client.Close();
                }
                // Decrements under the shared lock, guarded so the counter never goes below zero.
                lock (LockingObject)
                {
                    if (this.LantronixTasksCount > 0)
                    {
                        this.LantronixTasksCount -= 1;
                    }
                }
            }
        }

        /// <summary>
        /// Resets the messages and counters, then starts two tasks for each IPv4 address of the
        /// local host and returns at once without waiting. Results appear later in the two queues,
        /// and both task counters reaching zero shows the searches have ended. A host with no IPv4
        /// address starts no tasks and leaves both counters at zero.
        /// </summary>
        public void Search()
        {
            this.InfoMessage = string.Empty;
            this.ErrorMessage = string.Empty;

            // Velnoria Device
            Random rand = new Random();

            this.PicTasksCount = 0;
            this.LantronixTasksCount = 0;

            // Resolving the machine's own host name gives its local addresses; IPv6 entries are
            // skipped below.
            IPHostEntry _HostEntry = Dns.GetHostEntry(Dns.GetHostName());

            IPAddress[] _IPAddresses = _HostEntry.AddressList;
            for (int i = 0; i < _IPAddresses.Length; i++)
            {
                IPAddress ip = _IPAddresses[i];
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    // Counted before the task starts, so the counter cannot reach zero while this
                    // task is still pending.
                    lock (LockingObject)
                    {
                        this.PicTasksCount += 1;
                    }
                    UInt16 VelnoriaDeviceTerminalID;
                    do
                    {
                        // The cast to UInt16 keeps the low 16 bits of the random int, and 0 is
                        // drawn again. Each interface therefore gets a terminal ID from 1 to
                        // 65535, which replies must echo in bytes 4–5.
                        VelnoriaDeviceTerminalID = (UInt16)rand.Next();
                    }
                    while (VelnoriaDeviceTerminalID == 0);
                    UInt16 PicDiscoveryIdentifier;
                    do
                    {
                        // Also drawn per interface and never 0. Replies must echo it in bytes
                        // 12–13, which keeps this search's replies apart from those of other
                        // searches on the same network.
                        PicDiscoveryIdentifier = (UInt16)rand.Next();
                    }
                    while (PicDiscoveryIdentifier == 0);
                    // ip and the two IDs are declared inside the loop body, so each lambda
                    // captures its own values rather than those of the last iteration.
                    Task.Factory.StartNew(() => this.DoSearchPicDevices(ip, VelnoriaDeviceTerminalID, PicDiscoveryIdentifier));

                    lock (LockingObject)
                    {
                        this.LantronixTasksCount += 1;
                    }
                    // Runs the probe search for the same address in parallel with the packet
                    // search above.
                    Task.Factory.StartNew(() => this.DoSearchLantronixDevices(ip));
                }
            }
        }
        
        /// <summary>
        /// Builds the key from FirmWare[4] and FirmWare[5] as characters. It returns the key only
        /// when some table row has that ID, and none otherwise. For example, firmware bytes 0x58
        /// 0x31 give key X1, which matches row 1.
        /// </summary>
        public string GetDeviceID(TLantronixDevice ADevice)
        {
            string _Result = string.Empty;
            _Result += ((char)ADevice.FirmWare[4]).ToString();
            _Result += ((char)ADevice.FirmWare[5]).ToString();

            // Zero before DoInitializePIB runs, so the loop is skipped and the result is none.
            if (this.LantronixPIBCount > 0)
            {
                for (int i = 0; i < this.LantronixPIBCount; i++)
                {
                    if (this.LantronixPIB[i].ID == _Result)
                    {
                        return _Result;
                    }
                }
            }

            return "none";
        }

        /// <summary>
        /// Returns the Name of the first row whose ID equals the key. When nothing matches or the
        /// table is empty, it returns a fixed fallback string.
        /// </summary>
        public string GetDeviceName(TLantronixDevice ADevice)
        {
            string _ID = string.Empty;
            string _Result = "Lantronix Devices";
            _ID += ((char)ADevice.FirmWare[4]).ToString();
            _ID += ((char)ADevice.FirmWare[5]).ToString();
            
            if (this.LantronixPIBCount > 0)
            {
                for (int i = 0; i < this.LantronixPIBCount; i++)
                {
                    // On duplicate IDs the first row wins, because the loop stops at the first
                    // match.
                    if (this.LantronixPIB[i].ID == _ID)
                    {
                        _Result = this.LantronixPIB[i].Name;
                        break;
                    }
                }
            }

            return _Result;
        }

        /// <summary>
        /// Same key and first-match lookup as GetDeviceName, but returns Type, or an empty string
        /// when nothing matches.
        /// </summary>
        public string GetDeviceType(TLantronixDevice ADevice)
        {
            string _ID = string.Empty;
            string _Result = string.Empty;
            _ID += ((char)ADevice.FirmWare[4]).ToString();
            _ID += ((char)ADevice.FirmWare[5]).ToString();

            if (this.LantronixPIBCount > 0)
            {
                for (int i = 0; i < this.LantronixPIBCount; i++)
                {
                    if (this.LantronixPIB[i].ID == _ID)
                    {
                        _Result = this.LantronixPIB[i].Type;
                        break;
                    }
                }
            }

            return _Result;
        }

        /// <summary>
        /// Same lookup returning Family, or an empty string when there is no match or the table is
        /// empty.
        /// </summary>
        public string GetDeviceFamily(TLantronixDevice ADevice)
        {
            string _ID = string.Empty;
            string _Result = string.Empty;
            _ID += ((char)ADevice.FirmWare[4]).ToString();
            _ID += ((char)ADevice.FirmWare[5]).ToString();

            if (this.LantronixPIBCount > 0)
            {
                for (int i = 0; i < this.LantronixPIBCount; i++)
                {
                    if (this.LantronixPIB[i].ID == _ID)
                    {
                        _Result = this.LantronixPIB[i].Family;
                        break;
                    }
                }
            }

            return _Result;
        }

        /// <summary>
        /// Same lookup returning Class, or an empty string when nothing matches.
        /// </summary>
        public string GetDeviceClass(TLantronixDevice ADevice)
        {
            string _ID = string.Empty;
            string _Result = string.Empty;
            _ID += ((char)ADevice.FirmWare[4]).ToString();
            _ID += ((char)ADevice.FirmWare[5]).ToString();

            if (this.LantronixPIBCount > 0)
            {
                for (int i = 0; i < this.LantronixPIBCount; i++)
                {
                    if (this.LantronixPIB[i].ID == _ID)
                    {
                        _Result = this.LantronixPIB[i].Class;
                        break;
                    }
                }
            }

            return _Result;
        }

        /// <summary>
        /// Returns Ports of the first matching row. The result is 0 both when nothing matches and
        /// for rows whose count is 0, so the value alone cannot tell the two cases apart.
        /// </summary>
        public int GetDevicePorts(TLantronixDevice ADevice)
        {
            int _Result = 0;
            string _ID = string.Empty;
            _ID += ((char)ADevice.FirmWare[4]).ToString();
            _ID += ((char)ADevice.FirmWare[5]).ToString();

            if (this.LantronixPIBCount > 0)
            {
                for (int i = 0; i < this.LantronixPIBCount; i++)
                {
                    if (this.LantronixPIB[i].ID == _ID)
                    {
                        _Result = this.LantronixPIB[i].Ports;
                        break;
                    }
                }
            }

            return _Result;
        }

        /// <summary>
        /// Reads an XML device file and writes C# statements shaped like DoInitializePIB's body to
        /// AOutputFileName, returning the number of rows written. _ReadStep tracks depth: 0 outside
        /// any device, 1 inside configdevice, 2 inside the configgroup named Base PIB, and 3 inside
        /// one of its configitem elements. Item text is stored according to the item's attribute
        /// value.
        /// </summary>
        public int ReadLantronixPIB(string AInputFileName, string AOutputFileName)
        {
            int _ReadStep = 0;
            int _PibCount = 0;
            string _AttributeName = string.Empty;
            string _DeviceID = string.Empty;
            string _DeviceName = string.Empty;
            string _DeviceType = string.Empty;
            string _DeviceFamily = string.Empty;
            string _DeviceClass = string.Empty;
            string _DevicePorts = string.Empty;
            // Collects one generated line per device. The array size is known only after the whole
            // file is read, so the allocation line is written last, in front of these lines.
            StringBuilder _Builder = new StringBuilder();

            System.Xml.XmlTextReader PIBReader = new System.Xml.XmlTextReader(AInputFileName);
            // With no resolver set, the reader does not fetch external DTDs or entities that the
            // file refers to.
            PIBReader.XmlResolver = null;
            _Builder.Clear();

            try
            {

            while (PIBReader.Read())
            {
                if (PIBReader.NodeType == System.Xml.XmlNodeType.EndElement)
                {
                    if (_ReadStep > 0)
                    {
                        // At the end of a device, emits its row if it has an ID, then clears all
                        // fields so no value carries over into the next device.
                        if (PIBReader.Name.ToString().Equals("configdevice"))
                        {
                            // Devices with an empty ID attribute are dropped and do not advance
                            // _PibCount, so row indexes stay contiguous.
                            if (_DeviceID != "")
                            {
                                _Builder.Append("            ");
                                _Builder.Append("LantronixPIB[" + _PibCount.ToString() + "].ID = \"" + _DeviceID);
                                _Builder.Append("\"; LantronixPIB[" + _PibCount.ToString() + "].Name = \"" + _DeviceName);
                                _Builder.Append("\"; LantronixPIB[" + _PibCount.ToString() + "].Type = \"" + _DeviceType);
                                _Builder.Append("\"; LantronixPIB[" + _PibCount.ToString() + "].Family = \"" + _DeviceFamily);
                                _Builder.Append("\"; LantronixPIB[" + _PibCount.ToString() + "].Class = \"" + _DeviceClass);
                                // Ports is written without quotes, so the generated line assigns
                                // an int. The other values go inside string literals exactly as
                                // read.
                                _Builder.Append("\"; LantronixPIB[" + _PibCount.ToString() + "].Ports = " + _DevicePorts.ToString() + ";\r\n");
                                _PibCount += 1;
                            }

                            _ReadStep = 0;
                            _AttributeName = string.Empty;
                            _DeviceID = string.Empty;
                            _DeviceName = string.Empty;
                            _DeviceType = string.Empty;
                            _DeviceFamily = string.Empty;
                            _DeviceClass = string.Empty;
                            _DevicePorts = string.Empty;
                        }
                        else if ((_ReadStep > 1) && PIBReader.Name.ToString().Equals("configgroup"))
                        {
                            // Leaving any configgroup drops back to step 1. Items in other groups
                            // are never captured, because step 2 is entered only for Base PIB.
                            _ReadStep = 1;
                        }
                        else if ((_ReadStep > 2) && PIBReader.Name.ToString().Equals("configitem"))
                        {
                            // Ending an item returns to step 2 and forgets the item's name, so
                            // text outside items is ignored.
                            _ReadStep = 2;
                            _AttributeName = string.Empty;
                        }
                    }
                }
                else if (PIBReader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    // A configdevice with exactly one attribute starts a device, and that
                    // attribute's value, whatever its name, becomes the ID.
                    if (PIBReader.Name.ToString().Equals("configdevice") && (PIBReader.AttributeCount == 1))
                    {
                        _ReadStep = 1;
                        _DeviceID = PIBReader.GetAttribute(0).ToString();
                    }
                    else if ((_ReadStep == 1) && PIBReader.Name.ToString().Equals("configgroup") && (PIBReader.AttributeCount == 1) && (PIBReader.GetAttribute(0).ToString().Equals("Base PIB")))
                    {
                        // Item capture is enabled only by a group whose single attribute value is
                        // Base PIB, found while in step 1.
                        _ReadStep = 2;
                    }
                    else if ((_ReadStep == 2) && PIBReader.Name.ToString().Equals("configitem") && (PIBReader.AttributeCount == 1))
                    {
                        // The value of the item's only attribute decides which field the item's
                        // text fills.
                        _ReadStep = 3;
                        _AttributeName = PIBReader.GetAttribute(0).ToString();
                    }
                }
                else if ((PIBReader.NodeType == System.Xml.XmlNodeType.Text) && (_ReadStep == 3))
                {
                    // Names are matched exactly and case-sensitively; items with any other name
                    // are read but discarded.
                    switch (_AttributeName) {
                        case "Device Name": 
                            _DeviceName = PIBReader.Value.ToString();
                            break;
                        case "Device Type": 
                            _DeviceType = PIBReader.Value.ToString();
                            break;
                        case "Device Family": 
                            _DeviceFamily = PIBReader.Value.ToString();
                            break;
                        case "Device Class": 
                            _DeviceClass = PIBReader.Value.ToString();
                            break;
                        case "Number of Ports":
                            _DevicePorts = PIBReader.Value.ToString();
                            break;
                            default: 
                                break;
                    }
                }
                // Sleep(0) gives the rest of the time slice to other ready threads after each
                // node.
                System.Threading.Thread.Sleep(0);
            }
            }
            finally
            {
                // Closes the file even if parsing throws; the exception still propagates, and no
                // output file is written.
                PIBReader.Close();
            }

            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(AOutputFileName))
            {
                // Writes the allocation line, the collected rows and the count line. StreamWriter
                // overwrites any existing output file.
                sw.Write("            LantronixPIB = new TLantronixPIB[" + _PibCount.ToString() + "];\r\n" + _Builder.ToString() + "            LantronixPIBCount = " + _PibCount.ToString() + ";");
            }

            // Matches the count written in the last generated line.
            return _PibCount;
        }
    }
}
