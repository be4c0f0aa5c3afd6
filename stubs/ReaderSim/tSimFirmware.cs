// ReaderSim: writes a stand-in of the maker's firmware update server folder (not the maker's
// files): the catalogue autoupdate.xml in the form tVelnoria_FirmwareAutoUpdates.cs is read with
// (XmlSerializer), and one zip holding a small .s19 image that TS19.LoadFromFile accepts: an
// IS1001 application (code 0x1830) with its bootloader and application headers and the CRC-16 of
// the image, laid out as tests/DeviceMan.Tests/S19Tests.cs writes it.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using DeviceMan;

namespace ReaderSim
{
    public static class tSimFirmware
    {
        public const string ZipFileName = "is1001_1_9_0.zip";
        public const string FirmwareFileName = "is1001_1_9_0.s19";
        public const byte AppCodeHigh = 0x18, AppCodeLow = 0x30, VersionMajor = 1, VersionMinor = 9, VersionBuild = 0;

        public static void DoWriteFolder(string AFolder)
        {
            Directory.CreateDirectory(AFolder);
            File.WriteAllText(Path.Combine(AFolder, "autoupdate.xml"),
                "<?xml version=\"1.0\"?>\n" +
                "<Velnoria_FirmwareAutoUpdates>\n" +
                "  <Reader_IS1001>\n" +
                "    <Velnoria_FirmwareAutoUpdateFile>\n" +
                "      <ZipFileName>" + ZipFileName + "</ZipFileName>\n" +
                "      <FirmwareFileName>" + FirmwareFileName + "</FirmwareFileName>\n" +
                "      <FirmwareAppCode>" + ((AppCodeHigh << 8) | AppCodeLow) + "</FirmwareAppCode>\n" +
                "      <FirmwareAppSubCode>0</FirmwareAppSubCode>\n" +
                "      <FirmwareVersionMajor>" + VersionMajor + "</FirmwareVersionMajor>\n" +
                "      <FirmwareVersionMinor>" + VersionMinor + "</FirmwareVersionMinor>\n" +
                "      <FirmwareVersionBuild>" + VersionBuild + "</FirmwareVersionBuild>\n" +
                "    </Velnoria_FirmwareAutoUpdateFile>\n" +
                "  </Reader_IS1001>\n" +
                "</Velnoria_FirmwareAutoUpdates>\n");
            string AZipPath = Path.Combine(AFolder, ZipFileName);
            File.Delete(AZipPath);
            using (var AZip = ZipFile.Open(AZipPath, ZipArchiveMode.Create))
            using (var AWriter = new StreamWriter(AZip.CreateEntry(FirmwareFileName).Open()))
                AWriter.Write(S19Text(Image()));
        }

        /// <summary>
        /// 0x3100 bytes from address 0: the bootloader header at 0xFC0 (marker, name, code,
        /// subcode, version, CRC, size), the application header at 0x1000 (marker, the same name,
        /// boot version, code, lowest application version), and the CRC-16 over 0..0xFBF and
        /// 0x3000..0x30FF.
        /// </summary>
        private static byte[] Image()
        {
            var AImage = new byte[0x3100];
            for (int i = 0; i < AImage.Length; i++) AImage[i] = (byte)(i * 7 + 3);
            void Put(int AAddress, params byte[] ABytes) => Array.Copy(ABytes, 0, AImage, AAddress, ABytes.Length);
            byte[] AName = Encoding.ASCII.GetBytes("IS1001 READERSIM".PadRight(32, ' '));
            Encoding ALatin1 = Encoding.GetEncoding(28591);
            Put(0xFC0, ALatin1.GetBytes("\u00A9VELNORIA,Inc. ^A"));
            Put(0xFD0, AName);
            Put(0xFF0, AppCodeHigh, AppCodeLow, 0, 0, 0, VersionMajor, 0, VersionMinor, 0, VersionBuild);   // code, subcode, version
            Put(0xFFC, 0x00, 0x00, 0x31, 0x00);
            Put(0x1000, ALatin1.GetBytes("\u00A9VELNORIA,Inc. ^B"));
            Put(0x1010, AName);
            Put(0x1030, 0x00, 0x01, 0x00, 0x00, AppCodeHigh, AppCodeLow, 0x00, 0x01, 0x00, 0x00);   // boot 1.0, code, lowest application 1.0
            var ACovered = AImage.Take(0xFC0).Concat(AImage.Skip(0x3000)).ToArray();
            ushort ACRC = tCRC16.CalcArray(ACovered, 0, ACovered.Length);
            Put(0xFFA, (byte)(ACRC >> 8), (byte)ACRC);
            return AImage;
        }

        /// <summary>
        /// S0 header, S1 records of 32 bytes with 16-bit addresses and their checksums, S9 end.
        /// </summary>
        private static string S19Text(byte[] AImage)
        {
            var AText = new StringBuilder("S00600004844521B\r\n");
            for (int AAddress = 0; AAddress < AImage.Length; AAddress += 32)
            {
                var ARecord = new[] { (byte)35, (byte)(AAddress >> 8), (byte)AAddress }.Concat(AImage.Skip(AAddress).Take(32)).ToArray();
                byte ASum = (byte)~ARecord.Aggregate(0, (a, b) => a + b);
                AText.Append("S1" + string.Concat(ARecord.Select(b => b.ToString("X2"))) + ASum.ToString("X2") + "\r\n");
            }
            AText.Append("S9030000FC\r\n");
            return AText.ToString();
        }
    }
}
