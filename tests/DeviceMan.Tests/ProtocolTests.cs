/*
 * Feeds frames byte by byte into tCommProtocolClass decoders: an intact frame must yield one
 * message, and the same frame with one flipped bit none.
 */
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
    /// <summary>
    /// A fresh decoder per call keeps earlier partial state out; the data of each completed frame
    /// is collected.
    /// </summary>
    static List<byte[]> FeedAgrident(byte[] AFrame) {
      var AProtocol = new tCommProtocolClass();
      var AFrames = new List<byte[]>();
      foreach (byte b in AFrame) AProtocol.AgridentProtocol(b, (AData, ARaw) => AFrames.Add(AData));
      return AFrames;
    }

    [Fact]
    public void Agrident_decoder_drops_an_ASR650_frame_with_a_corrupted_byte() {
      var AFrame = Convert.FromBase64String(new SettingsManager_ASR650.tReaderID().Command(0x28));
      Assert.Single(FeedAgrident(AFrame));

      AFrame[4] ^= 0x01;
      Assert.Empty(FeedAgrident(AFrame));
    }

    [Fact]
    public void Velnoria_decoder_checks_the_CRC16_of_standard_frames() {
      var AProtocol = new tCommProtocolClass();
      var AMessages = new List<byte[]>();
      // The payload contains 0xA4 and 0x0D yet must come back whole, so these bytes inside a frame
      // neither start nor end one.
      byte[] APayload = { 0x31, 0x00, 0x7F, 0xA4, 0x0D };
      var AFrame = new List<byte> { 0xA4, (byte)(APayload.Length + 2) };
      AFrame.AddRange(APayload);
      ushort ACRC = tCRC16.CalcArray(AFrame.ToArray(), 0, AFrame.Count);
      // The CRC covers the start byte, length and payload, and goes out high byte first before the
      // 0x0D end byte.
      AFrame.AddRange(new byte[] { (byte)(ACRC >> 8), (byte)ACRC, 0x0D });

      foreach (byte b in AFrame) Assert.True(AProtocol.VelnoriaLowLevelProtocol(b, m => AMessages.Add(m)));
      Assert.Single(AMessages);
      Assert.Equal(APayload, AMessages[0]);

      // The decoder is reused, so it must have reset after the first frame; the flipped payload
      // bit breaks the CRC and no second message is added.
      AFrame[3] ^= 0x40;
      foreach (byte b in AFrame) AProtocol.VelnoriaLowLevelProtocol(b, m => AMessages.Add(m));
      Assert.Single(AMessages);
    }
  }
}
