// ReaderSim: a plain stand-in of the two network modules a reader can sit behind, as the program's
// Tools > Network Devices Discovery (TLantronix.Search) finds them; not the maker's firmware. With
// --discovery, ReaderSim answers both of its UDP broadcast searches: the device server's on port
// 30718 and the Velnoria unit's on port 48724, each reply computed from the request the program
// sent. Both modules lead to the stand-in's own TCP/IP port on 127.0.0.1: the replies leave from
// 127.0.0.1 (the device server's address, to which the program connects on the port typed in its
// Terminal Port box), and the Velnoria unit's report names 127.0.0.1 and the port as its address and
// tunnel 1. The searches are taken on sockets bound to the broadcast address, as the program holds
// the two ports on the host's own address.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DeviceMan;

namespace ReaderSim
{
    public class tSimDiscovery
    {
        private const int LantronixPort = 30718, VelnoriaPort = 48724;
        private const byte UnitHardware = 1, TerminalHardware = 0, MessageDiscovery = 3, MessageReport = 4;

        private readonly string Name;
        private readonly int TcpPort;
        /// <summary>
        /// The modules' serials and MAC addresses come from the TCP port, so that two stand-ins
        /// differ.
        /// </summary>
        private readonly ushort Serial;
        private readonly byte[] LantronixMac, VelnoriaMac;
        private ushort NotificationID = 0;
        private readonly UdpClient Replier = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));

        public tSimDiscovery(string AName, int ATcpPort)
        {
            Name = AName;
            TcpPort = ATcpPort;
            Serial = (ushort)ATcpPort;
            LantronixMac = new byte[] { 0x00, 0x20, 0x4A, 0x00, (byte)(Serial >> 8), (byte)Serial };
            VelnoriaMac = new byte[] { 0x02, 0x00, 0x00, 0x01, (byte)(Serial >> 8), (byte)Serial };
        }

        public void DoStart()
        {
            foreach (int APort in new[] { LantronixPort, VelnoriaPort })
            {
                var AListener = new UdpClient(new IPEndPoint(IPAddress.Broadcast, APort));
                new Thread(() => DoListen(AListener, APort)) { IsBackground = true }.Start();
            }
            Console.WriteLine("ReaderSim answers the network devices search (UDP ports " + LantronixPort + " and " + VelnoriaPort + ")");
        }

        private void DoListen(UdpClient AListener, int APort)
        {
            while (true)
            {
                IPEndPoint ASender = null;
                byte[] ARequest = AListener.Receive(ref ASender);
                byte[] AReply = (APort == LantronixPort) ? LantronixReply(ARequest) : VelnoriaReply(ARequest);
                if (AReply != null)
                    lock (Replier) Replier.Send(AReply, AReply.Length, ASender);
            }
        }

        /// <summary>
        /// The device server answers its four-byte query (ending in 0xF6) with the same leading
        /// bytes and 0xF7, then its firmware (bytes 4-5 of it the product ID, "X5" an xPort of one
        /// port), its serial and its MAC address.
        /// </summary>
        private byte[] LantronixReply(byte[] ARequest)
        {
            if ((ARequest.Length != 4) || (ARequest[3] != 0xF6)) return null;
            byte[] AReply = new byte[30];
            Array.Copy(ARequest, AReply, 3);
            AReply[3] = 0xF7;
            AReply[4 + 4] = (byte)'X';
            AReply[4 + 5] = (byte)'5';
            AReply[22] = (byte)(Serial >> 8);
            AReply[23] = (byte)Serial;
            LantronixMac.CopyTo(AReply, 24);
            return AReply;
        }

        /// <summary>
        /// A Velnoria frame: A7 EC 9F, the receiver's hardware and serial, the sender's hardware and
        /// serial, a packet ID, the message type, a parameter, the data and a CRC-16, high bytes
        /// first. The unit takes a discovery sent to all units (serial FFFF), answers it with a
        /// short report and, when the terminal then asks it by its serial, with its full report;
        /// each carries the terminal's ID and the discovery identifier of the request. Other
        /// messages (the terminal's acknowledgements) need no answer.
        /// </summary>
        private byte[] VelnoriaReply(byte[] ARequest)
        {
            if ((ARequest.Length < 16) || (ARequest[0] != 0xA7) || (ARequest[1] != 0xEC) || (ARequest[2] != 0x9F)) return null;
            ushort ACRC = tCRC16.CalcArray(ARequest, 0, ARequest.Length - 2);
            if ((ARequest[ARequest.Length - 2] != (byte)(ACRC >> 8)) || (ARequest[ARequest.Length - 1] != (byte)ACRC)) return null;
            ushort ADestSerial = (ushort)((ARequest[4] << 8) | ARequest[5]);
            if ((ARequest[3] != UnitHardware) || (ARequest[6] != TerminalHardware) || (ARequest[11] != MessageDiscovery)) return null;
            if ((ADestSerial != 0xFFFF) && (ADestSerial != Serial)) return null;

            byte[] AData = (ADestSerial == 0xFFFF) ? new byte[0] : Report();
            byte[] AReply = new byte[16 + AData.Length];
            AReply[0] = 0xA7; AReply[1] = 0xEC; AReply[2] = 0x9F;
            AReply[3] = TerminalHardware;
            AReply[4] = ARequest[7]; AReply[5] = ARequest[8];
            AReply[6] = UnitHardware;
            AReply[7] = (byte)(Serial >> 8); AReply[8] = (byte)Serial;
            NotificationID++;
            AReply[9] = (byte)(NotificationID >> 8); AReply[10] = (byte)NotificationID;
            AReply[11] = MessageReport;
            AReply[12] = ARequest[12]; AReply[13] = ARequest[13];
            AData.CopyTo(AReply, 14);
            ACRC = tCRC16.CalcArray(AReply, 0, AReply.Length - 2);
            AReply[AReply.Length - 2] = (byte)(ACRC >> 8);
            AReply[AReply.Length - 1] = (byte)ACRC;
            return AReply;
        }

        /// <summary>
        /// The unit's full report: its name at 2, application code at 34, version at 38/40/42,
        /// date code at 46, serial at 48, network report format 1 at 56 with the network mode
        /// (static IP) at 57, MAC address at 74, IP address, subnet, gateway and DNS servers from
        /// 80, the tunnel count at 100, the tunnels' ports at 101 and 103 and their names from 105.
        /// </summary>
        private byte[] Report()
        {
            const string ATunnelName = "Reader";
            byte[] AReport = new byte[105 + ATunnelName.Length + 2];
            byte[] AName = Encoding.ASCII.GetBytes(Name);
            Array.Copy(AName, 0, AReport, 2, Math.Min(AName.Length, 32));
            PutWord(AReport, 34, 1);
            PutWord(AReport, 38, 1);
            PutWord(AReport, 40, 0);
            PutWord(AReport, 42, 3);
            PutWord(AReport, 46, 1);
            PutWord(AReport, 48, 0);
            PutWord(AReport, 50, Serial);
            AReport[56] = 1;
            AReport[57] = 2;
            VelnoriaMac.CopyTo(AReport, 74);
            IPAddress.Loopback.GetAddressBytes().CopyTo(AReport, 80);
            AReport[84] = 255;
            AReport[100] = 1;
            PutWord(AReport, 101, TcpPort);
            Encoding.ASCII.GetBytes(ATunnelName).CopyTo(AReport, 105);
            return AReport;
        }

        private static void PutWord(byte[] AArray, int AOffset, int AValue)
        {
            AArray[AOffset] = (byte)(AValue >> 8);
            AArray[AOffset + 1] = (byte)AValue;
        }
    }
}
