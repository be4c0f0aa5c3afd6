/*
 * Checks TCPPortClass against a TcpListener on the loopback address, bound to port 0 so the system
 * picks a free port. The first test connects and sends a command that the peer reads. The peer
 * then writes a reply, which is collected through GetReceivedASCIIString, and finally the peer
 * closes and the port is stopped. The second test has the peer send a password prompt and expects
 * the configured password followed by a carriage return before the port reports connected. Every
 * wait polls through PumpUntil with a limit of 5000.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using DeviceMan;
using Xunit;
using static DeviceMan.Tests.tJobsRig;

namespace DeviceMan.Tests
{
  // The TCP/IP connect job: TCPPortClass against a listener on this machine.
  public class TcpLinkTests
  {
    /// <summary>
    /// The loop reads until ACount bytes arrive or the peer closes, when Read returns 0. A short
    /// string therefore means the link ended early, and a silent peer throws once the timeout
    /// passes.
    /// </summary>
    static string ReadFromPeer(NetworkStream AStream, int ACount) {
      var ABuffer = new byte[ACount];
      int ARead = 0;
      AStream.ReadTimeout = 5000;
      while (ARead < ACount) {
        int n = AStream.Read(ABuffer, ARead, ACount - ARead);
        if (n == 0) break;
        ARead += n;
      }
      return Encoding.ASCII.GetString(ABuffer, 0, ARead);
    }

    [Fact]
    public void Connects_and_passes_bytes_both_ways() {
      var AListener = new TcpListener(IPAddress.Loopback, 0);
      AListener.Start();
      var APort = new TCPPortClass(new Control());
      try {
        // After Start, LocalEndpoint holds the port the system chose for port 0.
        APort.DoStart(new tTCPPortParameters { AAddress = "127.0.0.1", APort = ((IPEndPoint)AListener.LocalEndpoint).Port });
        using (var APeer = AListener.AcceptTcpClient()) {
          Assert.True(PumpUntil(() => APort.IsConnected, 5000));
          Assert.StartsWith("Connected 127.0.0.1:", APort.Status);

          APort.SendString("RFS\r");
          Assert.Equal("RFS\r", ReadFromPeer(APeer.GetStream(), 4));

          var AReply = Encoding.ASCII.GetBytes("INF: OK\r\n");
          APeer.GetStream().Write(AReply, 0, AReply.Length);
          var sb = new StringBuilder();
          // Received text can arrive in pieces, so each poll appends what came and compares the
          // whole.
          Assert.True(PumpUntil(() => { sb.Append(APort.GetReceivedASCIIString()); return sb.ToString() == "INF: OK\r\n"; }, 5000));
        }
        // The peer closed the link: the port sees it.
        Assert.True(PumpUntil(() => !APort.IsConnected, 5000));
      }
      finally {
        APort.DoStop();
        AListener.Stop();
      }
      // After DoStop, the port must also report that it is not connected.
      Assert.True(PumpUntil(() => !APort.IsConnected, 5000));
    }

    [Fact]
    public void Answers_the_password_prompt_before_it_reports_connected() {
      var AListener = new TcpListener(IPAddress.Loopback, 0);
      AListener.Start();
      var APort = new TCPPortClass(new Control());
      try {
        var AParams = new tTCPPortParameters { AAddress = "127.0.0.1", APort = ((IPEndPoint)AListener.LocalEndpoint).Port, F_Password = true, Password = Encoding.ASCII.GetBytes("secret") };
        APort.DoStart(AParams);
        using (var APeer = AListener.AcceptTcpClient()) {
          var APrompt = Encoding.ASCII.GetBytes("Password ? ");
          APeer.GetStream().Write(APrompt, 0, APrompt.Length);
          // The 7 bytes are the six password bytes plus the carriage return.
          Assert.Equal("secret\r", ReadFromPeer(APeer.GetStream(), 7));
          Assert.True(PumpUntil(() => APort.IsConnected, 5000));
        }
      }
      finally {
        APort.DoStop();
        AListener.Stop();
      }
    }
  }
}
