/*
 * Builds a synthetic firmware image with headers and a CRC-16, writes it as a Motorola S-record
 * text file in the temp folder, and loads it with TS19. One test checks the name, version, code
 * and size that TS19 reads from the headers. The other flips one bit inside the CRC-covered range
 * and expects the load to fail with error code 303.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using DeviceMan;
using Xunit;

namespace DeviceMan.Tests
{
  // The firmware update job starts by loading the chosen .s19 file into TS19.
  public class S19Tests
  {
    // An IS1001 (0x1830) image of 0x3100 bytes from address 0: bootloader header at 0xFC0, application
    // header at 0x1000, and the CRC-16 over 0..0xFBF and 0x3000..0x30FF stored in the bootloader header.
    static byte[] IS1001Image() {
      var AImage = new byte[0x3100];
      // A varying fill pattern makes the CRC depend on every covered byte.
      for (int i = 0; i < AImage.Length; i++) AImage[i] = (byte)(i * 7 + 3);
      void Put(int AAddress, params byte[] ABytes) => Array.Copy(ABytes, 0, AImage, AAddress, ABytes.Length);
      byte[] AName = Encoding.ASCII.GetBytes("IS1001 TEST".PadRight(32, ' '));
      // Code page 28591 is ISO-8859-1, so the © sign is written as a single byte.
      Put(0xFC0, Encoding.GetEncoding(28591).GetBytes("©VELNORIA,Inc. ^A"));
      Put(0xFD0, AName);
      Put(0xFF0, 0x18, 0x30, 0x00, 0x00, 0x00, 0x01, 0x00, 0x02, 0x00, 0x03);   // code, subcode, 1.2.3
      // The size 0x00003100 is stored big-endian and must match the image length, as AppCodeSize
      // shows.
      Put(0xFFC, 0x00, 0x00, 0x31, 0x00);                                        // size
      Put(0x1000, Encoding.GetEncoding(28591).GetBytes("©VELNORIA,Inc. ^B"));
      Put(0x1010, AName);
      Put(0x1030, 0x00, 0x01, 0x00, 0x00, 0x18, 0x30, 0x00, 0x01, 0x00, 0x00);   // boot 1.0, code, min app 1.0
      var ACovered = AImage.Take(0xFC0).Concat(AImage.Skip(0x3000)).ToArray();
      ushort ACRC = tCRC16.CalcArray(ACovered, 0, ACovered.Length);
      // The CRC is stored at 0xFFA, which lies outside both covered ranges, so writing it leaves
      // the CRC unchanged.
      Put(0xFFA, (byte)(ACRC >> 8), (byte)ACRC);
      return AImage;
    }

    static string WriteS19(byte[] AImage) {
      var AText = new StringBuilder("S00600004844521B\r\n");
      // 0x3100 is 392 whole 32-byte rows, and every address fits the 16-bit S1 address field.
      for (int AAddress = 0; AAddress < AImage.Length; AAddress += 32) {
        // The count byte, 35, covers 2 address bytes, 32 data bytes and the checksum byte.
        var ARecord = new[] { (byte)35, (byte)(AAddress >> 8), (byte)AAddress }.Concat(AImage.Skip(AAddress).Take(32)).ToArray();
        // The checksum is the ones' complement of the low byte of the sum of the count, address
        // and data bytes.
        byte ASum = (byte)~ARecord.Aggregate(0, (a, b) => a + b);
        AText.Append("S1" + string.Concat(ARecord.Select(b => b.ToString("X2"))) + ASum.ToString("X2") + "\r\n");
      }
      AText.Append("S9030000FC\r\n");
      // A new GUID in the name gives each call its own file.
      string AFile = Path.Combine(Path.GetTempPath(), "devman-" + Guid.NewGuid().ToString("N") + ".s19");
      File.WriteAllText(AFile, AText.ToString());
      return AFile;
    }

    [Fact]
    public void Loads_an_IS1001_application_file() {
      var S19 = new TS19();
      // An empty string from LoadFromFile means the load succeeded.
      Assert.Equal("", S19.LoadFromFile(WriteS19(IS1001Image())));
      Assert.Equal("IS1001 TEST", S19.Application.ApplicationName.TrimEnd());
      Assert.Equal("IS1001 Application v.1.2.3", S19.Application.VersionStr);
      Assert.Equal((ushort)TS19.TApplication.TAppCode.IS1001_Reader, S19.Application.AppCode);
      Assert.Equal(0x3100u, S19.Application.AppCodeSize);
    }

    [Fact]
    public void Refuses_a_file_whose_image_CRC_is_wrong() {
      var AImage = IS1001Image();
      AImage[0x3050] ^= 0x01;
      // 0x3050 lies in the covered range from 0x3000, so the stored CRC no longer matches.
      Assert.EndsWith("Error code: 303", new TS19().LoadFromFile(WriteS19(AImage)));
    }
  }
}
