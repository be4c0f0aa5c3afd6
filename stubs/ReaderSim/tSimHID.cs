// ReaderSim: the USB HID link of the readers that have one (the HPR Plus and the IS1001), as the
// program's USBDevice.cs uses it; not the maker's firmware. With --link hid the reader takes the
// program's output reports (61 bytes: 0x01, the data length, the data) and answers in input reports
// of the same length (the reader's descriptor id, the data length, the data), each written whole so
// that one read of the program's HID handle (stubs/Hid.cs) gets one report.
using System;
using System.Collections.Generic;

namespace ReaderSim
{
    public class tSimHID : tSimReader
    {
        /// <summary>
        /// Input and output reports are of one length, the input report length USBDevice expects.
        /// </summary>
        public const int ReportLength = 61;

        private const byte OutputReportID = 0x01;

        private readonly tSimReader Reader;
        private readonly byte DescriptorID;
        private readonly List<byte> Report = new List<byte>();

        /// <summary>
        /// The reader's USB HID link: the HPR's input reports carry descriptor id 2, the IS1001's
        /// 0; null for a model without one.
        /// </summary>
        public static tSimReader Create(string AModel, tSimReader AReader)
        {
            switch (AModel.ToLowerInvariant())
            {
                case "hprplus": return new tSimHID(AReader, 2);
                case "is1001": return new tSimHID(AReader, 0);
                default: return null;
            }
        }

        private tSimHID(tSimReader AReader, byte ADescriptorID)
        {
            Reader = AReader;
            DescriptorID = ADescriptorID;
            Reader.Output = DoSendReports;
        }

        /// <summary>
        /// What the reader sends goes out in input reports of at most ReportLength - 2 bytes.
        /// </summary>
        private void DoSendReports(byte[] ABytes)
        {
            for (int AAt = 0; AAt < ABytes.Length; AAt += ReportLength - 2)
            {
                int ALength = Math.Min(ReportLength - 2, ABytes.Length - AAt);
                byte[] AReport = new byte[ReportLength];
                AReport[0] = DescriptorID;
                AReport[1] = (byte)ALength;
                Array.Copy(ABytes, AAt, AReport, 2, ALength);
                Send(AReport);
            }
        }

        /// <summary>
        /// The link's bytes make output reports; the data of each goes to the reader.
        /// </summary>
        public override void OnByte(byte AByte)
        {
            Report.Add(AByte);
            if (Report.Count < ReportLength) return;
            byte[] AReport = Report.ToArray();
            Report.Clear();
            if ((AReport[0] != OutputReportID) || (AReport[1] > ReportLength - 2)) return;
            for (int i = 0; i < AReport[1]; i++) Reader.OnByte(AReport[2 + i]);
        }

        public override void OnConnected()
        {
            base.OnConnected();
            Report.Clear();
            Reader.OnConnected();
        }

        public override void OnTick() => Reader.OnTick();
    }
}
