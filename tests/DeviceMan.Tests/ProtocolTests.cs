using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DeviceMan;
using Xunit;

namespace DeviceMan.Tests
{
  // The frame CRCs as the decoders in tCommProtocolClass check them.
  public class ProtocolTests
  {
    // A reader reply laid out as CreateASR650Frame lays out its frames: STX, two address bytes, the
    // escaped payload, the CRC-8 from 0 over all of that (escaped with DLE when it is a control byte), ETX.
    static byte[] ASR650Frame(params byte[] APayload) {
      var AFrame = new List<byte> { 0x02, 0xF0, 0xFF };
      AFrame.AddRange(APayload);
      byte ACheck = 0;
      foreach (byte b in AFrame) ACheck = tCRC8.DoCRC8_CCITT(ACheck, b);
      if (ACheck == 0x02 || ACheck == 0x03 || ACheck == 0x10) { AFrame.Add(0x10); ACheck = tCRC8.DoCRC8_CCITT(ACheck, 0x10); }
      AFrame.Add(ACheck);
      AFrame.Add(0x03);
      return AFrame.ToArray();
    }

    static List<byte[]> FeedAgrident(byte[] AFrame) {
      var AProtocol = new tCommProtocolClass();
      var AFrames = new List<byte[]>();
      foreach (byte b in AFrame) AProtocol.AgridentProtocol(b, (AData, ARaw) => AFrames.Add(AData));
      return AFrames;
    }

    [Fact]
    public void Agrident_decoder_accepts_an_ASR650_frame_and_drops_a_corrupted_one() {
      // 0x28 0x33 0x10 0x02: an opcode pair and an escaped control byte, as the ASR650 commands send.
      var AFrame = ASR650Frame(0x28, 0x33, 0x10, 0x02);
      var AFrames = FeedAgrident(AFrame);
      Assert.Single(AFrames);
      Assert.Equal(new byte[] { 0xFF, 0x28, 0x33, 0x02 }, AFrames[0]);

      AFrame[4] ^= 0x01;
      Assert.Empty(FeedAgrident(AFrame));
    }

    [Fact]
    public void Agrident_decoder_accepts_a_frame_whose_CRC_had_to_be_escaped() {
      // Search the one-byte payloads (other than the control bytes) for frames whose checksum is a
      // control byte and needs the DLE.
      var AEscaped = Enumerable.Range(0, 256).Where(i => i != 0x02 && i != 0x03 && i != 0x10)
        .Select(i => ASR650Frame((byte)i)).Where(f => f.Length == 7).ToList();
      Assert.NotEmpty(AEscaped);
      foreach (var AFrame in AEscaped) Assert.Single(FeedAgrident(AFrame));
    }

    [Fact]
    public void Velnoria_decoder_checks_the_CRC16_of_standard_frames() {
      var AProtocol = new tCommProtocolClass();
      var AMessages = new List<byte[]>();
      byte[] APayload = { 0x31, 0x00, 0x7F, 0xA4, 0x0D };
      var AFrame = new List<byte> { 0xA4, (byte)(APayload.Length + 2) };
      AFrame.AddRange(APayload);
      ushort ACRC = tCRC16.CalcArray(AFrame.ToArray(), 0, AFrame.Count);
      AFrame.AddRange(new byte[] { (byte)(ACRC >> 8), (byte)ACRC, 0x0D });

      foreach (byte b in AFrame) Assert.True(AProtocol.VelnoriaLowLevelProtocol(b, m => AMessages.Add(m)));
      Assert.Single(AMessages);
      Assert.Equal(APayload, AMessages[0]);

      AFrame[3] ^= 0x40;
      foreach (byte b in AFrame) AProtocol.VelnoriaLowLevelProtocol(b, m => AMessages.Add(m));
      Assert.Single(AMessages);
    }
  }
}
