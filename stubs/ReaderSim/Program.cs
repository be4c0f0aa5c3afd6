// ReaderSim: a plain stand-in of a reader at the other end of DeviceMan's link, so that the device
// jobs can run here without the device; not the maker's firmware. It keeps one reader's state and
// answers on 127.0.0.1:<port> (the program's TCP/IP connect; start.sh also bridges a /dev/ttyUSB<N>
// pseudo-terminal to it with socat for the serial connect; with --link hid it speaks in USB HID
// reports, tSimHID.cs). With --firmware it writes the folder that firmware-server.sh serves. With
// --discovery it also answers the network devices search (tSimDiscovery). With --aes-key or --password
// its links are those of a network module set up for AES-256 or a password (tSimNetModule).
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ReaderSim
{
    public static class Program
    {
        private static void Usage()
        {
            Console.Error.WriteLine("usage: ReaderSim.exe --model <" + string.Join("|", tSimReader.Models) + "> [--port <n>] [--clock-offset <seconds>] [--link hid] [--discovery] [--aes-key \"<key line 1> <2> <3> <4>\"] [--password <password>]");
            Console.Error.WriteLine("       ReaderSim.exe --firmware <folder>");
        }

        public static int Main(string[] args)
        {
            string AModel = null;
            string AFirmwareFolder = null;
            int APort = 0;
            double? AClockOffset = null;
            bool F_HID = false;
            bool F_Discovery = Array.IndexOf(args, "--discovery") >= 0;
            args = Array.FindAll(args, (AArg) => AArg != "--discovery");
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--model": AModel = args[i + 1]; break;
                    case "--port": APort = int.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
                    case "--clock-offset": AClockOffset = double.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
                    case "--firmware": AFirmwareFolder = args[i + 1]; break;
                    case "--link": F_HID = args[i + 1] == "hid"; break;
                    case "--aes-key": tSimNetModule.AESKey = tSimNetModule.DoParseKey(args[i + 1]); break;
                    case "--password": tSimNetModule.Password = args[i + 1]; break;
                }
            }
            if (AFirmwareFolder != null)
            {
                tSimFirmware.DoWriteFolder(AFirmwareFolder);
                Console.WriteLine("ReaderSim wrote " + Path.GetFullPath(AFirmwareFolder));
                return 0;
            }
            tSimReader AReader = (AModel != null) ? tSimReader.Create(AModel) : null;
            if (AReader == null)
            {
                Usage();
                return 2;
            }
            if (AClockOffset.HasValue) AReader.ClockOffset = TimeSpan.FromSeconds(AClockOffset.Value);
            if (F_HID && ((AReader = tSimHID.Create(AModel, AReader)) == null))
            {
                Usage();
                return 2;
            }

            var AListener = new TcpListener(IPAddress.Loopback, APort);
            AListener.Start();
            Console.WriteLine("ReaderSim " + AModel + " listening on 127.0.0.1:" + ((IPEndPoint)AListener.LocalEndpoint).Port.ToString(CultureInfo.InvariantCulture));
            if (F_Discovery) new tSimDiscovery(AModel.ToUpperInvariant(), ((IPEndPoint)AListener.LocalEndpoint).Port).DoStart();
            Console.Out.Flush();

            // What the reader does on its own runs every 100 ms.
            new Thread(() => { while (true) { Thread.Sleep(100); lock (AReader) AReader.OnTick(); } }) { IsBackground = true }.Start();

            while (true)
            {
                TcpClient AClient = AListener.AcceptTcpClient();
                new Thread(() => DoServe(AReader, AClient)) { IsBackground = true }.Start();
            }
        }

        /// <summary>
        /// One link: every byte goes to the reader, and its replies go back on the link the byte
        /// came from. The reader keeps its state when the link closes.
        /// </summary>
        private static void DoServe(tSimReader AReader, TcpClient AClient)
        {
            using (AClient)
            {
                var AModule = new tSimNetModule(AClient.GetStream());
                Action<byte[]> AOutput = (ABytes) => { try { AModule.Write(ABytes); } catch { } };
                if (!AModule.DoOpen()) return;
                lock (AReader)
                {
                    AReader.Output = AOutput;
                    AReader.OnConnected();
                }
                byte[] ABuffer = new byte[4096];
                try
                {
                    int ARead;
                    while ((ARead = AModule.Read(ABuffer)) > 0)
                        lock (AReader)
                        {
                            AReader.Output = AOutput;
                            for (int i = 0; i < ARead; i++) AReader.OnByte(ABuffer[i]);
                        }
                }
                catch (IOException) { }
            }
        }
    }
}
