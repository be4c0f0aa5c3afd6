// ReaderSim: writes a stand-in of the maker's firmware update server folder (not the maker's
// files): the catalogue autoupdate.xml in the form tVelnoria_FirmwareAutoUpdates.cs is read with
// (XmlSerializer), and firmware zips each holding a small .s19 image that TS19.LoadFromFile
// accepts: an IS1001 application (code 0x1830, laid out as tests/DeviceMan.Tests/S19Tests.cs
// writes it), a USB Data Logger application (code 0x1841, a version above the one
// tSimUSBLogger leaves the factory with), a Measuring board application (code 0x1859) and a
// BioProbe board application (code 0x1858, above tSimBioProbe's version).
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
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        public static void DoWriteFolder(string AFolder)
        {
            Directory.CreateDirectory(AFolder);
            File.WriteAllText(Path.Combine(AFolder, "autoupdate.xml"),
                "<?xml version=\"1.0\"?>\n" +
                "<Velnoria_FirmwareAutoUpdates>\n" +
                "  <Reader_IS1001>\n" + DoWriteZip(AFolder, "is1001_1_9_0", 0x1830, 1, 9, 0, IS1001Image(1, 9, 0)) + "  </Reader_IS1001>\n" +
                "  <Logger_USB>\n" + DoWriteZip(AFolder, "usblogger_1_3_0", 0x1841, 1, 3, 0, USBLoggerImage(1, 3, 0)) + "  </Logger_USB>\n" +
                "  <Board_Measuring>\n" + DoWriteZip(AFolder, "measuringboard_1_5_0", 0x1859, 1, 5, 0, BoardImage(0x59, "MEASURING BOARD", 1, 5, 0)) + "  </Board_Measuring>\n" +
                "  <Board_BioProbe>\n" + DoWriteZip(AFolder, "bioprobe_1_4_0", 0x1858, 1, 4, 0, BoardImage(0x58, "BIOPROBE BOARD", 1, 4, 0)) + "  </Board_BioProbe>\n" +
                "</Velnoria_FirmwareAutoUpdates>\n");
        }

        /// <summary>
        /// Writes AName.zip holding AName.s19 and gives its catalogue entry.
        /// </summary>
        private static string DoWriteZip(string AFolder, string AName, int AAppCode, int AMajor, int AMinor, int ABuild, byte[] AImage)
        {
            string AZipPath = Path.Combine(AFolder, AName + ".zip");
            File.Delete(AZipPath);
            using (var AZip = ZipFile.Open(AZipPath, ZipArchiveMode.Create))
            using (var AWriter = new StreamWriter(AZip.CreateEntry(AName + ".s19").Open()))
                AWriter.Write(S19Text(AImage));
            return "    <Velnoria_FirmwareAutoUpdateFile>\n" +
                "      <ZipFileName>" + AName + ".zip</ZipFileName>\n" +
                "      <FirmwareFileName>" + AName + ".s19</FirmwareFileName>\n" +
                "      <FirmwareAppCode>" + AAppCode + "</FirmwareAppCode>\n" +
                "      <FirmwareAppSubCode>0</FirmwareAppSubCode>\n" +
                "      <FirmwareVersionMajor>" + AMajor + "</FirmwareVersionMajor>\n" +
                "      <FirmwareVersionMinor>" + AMinor + "</FirmwareVersionMinor>\n" +
                "      <FirmwareVersionBuild>" + ABuild + "</FirmwareVersionBuild>\n" +
                "    </Velnoria_FirmwareAutoUpdateFile>\n";
        }

        private static byte[] Filled(int ASize)
        {
            var AImage = new byte[ASize];
            for (int i = 0; i < AImage.Length; i++) AImage[i] = (byte)(i * 7 + 3);
            return AImage;
        }

        private static void Put(byte[] AImage, int AAddress, params byte[] ABytes) => Array.Copy(ABytes, 0, AImage, AAddress, ABytes.Length);

        private static void PutText(byte[] AImage, int AAddress, string AText) => Put(AImage, AAddress, Latin1.GetBytes(AText));

        /// <summary>
        /// 0x3100 bytes: the bootloader header at 0xFC0 (marker, name, code, subcode, version, CRC,
        /// size), the application header at 0x1000 (marker, the same name, boot version 1.0, code,
        /// lowest application version 1.0), and the CRC-16 over 0..0xFBF and 0x3000..0x30FF.
        /// </summary>
        private static byte[] IS1001Image(byte AMajor, byte AMinor, byte ABuild)
        {
            var AImage = Filled(0x3100);
            PutText(AImage, 0xFC0, "\u00A9VELNORIA,Inc. ^A");
            PutText(AImage, 0xFD0, "IS1001 READERSIM".PadRight(32, ' '));
            Put(AImage, 0xFF0, 0x18, 0x30, 0, 0, 0, AMajor, 0, AMinor, 0, ABuild);
            Put(AImage, 0xFFC, 0x00, 0x00, 0x31, 0x00);
            PutText(AImage, 0x1000, "\u00A9VELNORIA,Inc. ^B");
            PutText(AImage, 0x1010, "IS1001 READERSIM".PadRight(32, ' '));
            Put(AImage, 0x1030, 0x00, 0x01, 0x00, 0x00, 0x18, 0x30, 0x00, 0x01, 0x00, 0x00);
            var ACovered = AImage.Take(0xFC0).Concat(AImage.Skip(0x3000)).ToArray();
            ushort ACRC = tCRC16.CalcArray(ACovered, 0, ACovered.Length);
            Put(AImage, 0xFFA, (byte)(ACRC >> 8), (byte)ACRC);
            return AImage;
        }

        /// <summary>
        /// 0x2100 bytes: the bootloader's 0x2000 with its header at 0x10 (marker, name, boot
        /// version 1.0, code, lowest application version 1.0), then the application header at
        /// 0x2000 (marker, the same name, code, subcode, version, CRC, size) and the application,
        /// whose CRC-16 runs from 0x2040.
        /// </summary>
        private static byte[] USBLoggerImage(byte AMajor, byte AMinor, byte ABuild)
        {
            var AImage = Filled(0x2100);
            PutText(AImage, 0x10, "\u00A9VELNORIA,Inc. ^B");
            PutText(AImage, 0x20, "USB LOGGER READERSIM".PadRight(32, ' '));
            Put(AImage, 0x40, 0x00, 0x01, 0x00, 0x00, 0x18, 0x41, 0x00, 0x01, 0x00, 0x00);
            PutText(AImage, 0x2000, "\u00A9VELNORIA,Inc. ^A");
            PutText(AImage, 0x2010, "USB LOGGER READERSIM".PadRight(32, ' '));
            Put(AImage, 0x2030, 0x18, 0x41, 0, 0, 0, AMajor, 0, AMinor, 0, ABuild);
            Put(AImage, 0x203C, 0x00, 0x00, 0x21, 0x00);
            ushort ACRC = tCRC16.CalcArray(AImage, 0x2040, AImage.Length - 0x2040);
            Put(AImage, 0x203A, (byte)(ACRC >> 8), (byte)ACRC);
            return AImage;
        }

        /// <summary>
        /// 0x5100 bytes of a Measuring (code 0x1859) or BioProbe (0x1858) board application: the
        /// bootloader's header at 0x3FC0 (marker, name, boot version 1.0, code, lowest application
        /// version 1.0) and the application header at 0x4FC0 (marker, the same name, code,
        /// subcode, version, CRC, size), each field least significant byte first.
        /// </summary>
        private static byte[] BoardImage(byte ACode, string AName, byte AMajor, byte AMinor, byte ABuild)
        {
            var AImage = Filled(0x5100);
            PutText(AImage, 0x3FC0, "\u00A9VELNORIA,Inc. ^B");
            PutText(AImage, 0x3FD0, (AName + " READERSIM").PadRight(32, ' '));
            Put(AImage, 0x3FF0, 0x01, 0x00, 0x00, 0x00, ACode, 0x18, 0x01, 0x00, 0x00, 0x00);
            PutText(AImage, 0x4FC0, "\u00A9VELNORIA,Inc. ^A");
            PutText(AImage, 0x4FD0, (AName + " READERSIM").PadRight(32, ' '));
            Put(AImage, 0x4FF0, ACode, 0x18, 0, 0, AMajor, 0, AMinor, 0, ABuild, 0, 0, 0, 0x00, 0x51, 0x00, 0x00);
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
