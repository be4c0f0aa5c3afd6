using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DeviceMan;
using Xunit;

namespace DeviceMan.Tests
{
  // Network device discovery: TLantronix.Search binds the discovery port on each IPv4 address of
  // this host, broadcasts the request and takes the replies sent to that port. Here a unit answers
  // from 127.0.0.1. The receive path is only reached after the broadcast has been sent: where the
  // machine refuses the broadcast, the search reports a network error instead.
  public class NetworkDiscoveryTests
  {
    static bool WaitFor(Func<bool> ACondition, int AMilliseconds) {
      var ADeadline = DateTime.Now.AddMilliseconds(AMilliseconds);
      while (DateTime.Now < ADeadline) {
        if (ACondition()) return true;
        Thread.Sleep(20);
      }
      return ACondition();
    }

    static List<IPAddress> HostAddresses() {
      return Dns.GetHostEntry(Dns.GetHostName()).AddressList.Where(x => x.AddressFamily == AddressFamily.InterNetwork).ToList();
    }

    // A Lantronix unit's 30-byte reply: firmware at 4 (its bytes 4-5 are the model ID, "X1" is an
    // xPort-01), serial at 20, MAC address at 24.
    static byte[] LantronixReply() {
      byte[] AReply = new byte[30];
      AReply[3] = 0xF7;
      Encoding.ASCII.GetBytes("V6.1X1").CopyTo(AReply, 4);
      new byte[] { 0x00, 0x1A, 0x2B, 0x3C }.CopyTo(AReply, 20);
      new byte[] { 0x00, 0x20, 0x4A, 0x12, 0x34, 0x56 }.CopyTo(AReply, 24);
      return AReply;
    }

    // The search starts listening a moment after Search returns, so the datagrams are sent again
    // until it has taken a reply on every address.
    static bool AnswerUntilFound(TLantronix ALantronix, params byte[][] ADatagrams) {
      var AHostAddresses = HostAddresses();
      using (var APeer = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0))) {
        return WaitFor(() => {
          foreach (IPAddress a in AHostAddresses)
            foreach (byte[] d in ADatagrams) APeer.Send(d, d.Length, new IPEndPoint(a, 30718));
          Thread.Sleep(200);
          return ALantronix.LantronixDevicesQueue.Count >= AHostAddresses.Count;
        }, 5000);
      }
    }

    [Fact]
    public void Search_takes_only_well_formed_replies() {
      var ALantronix = new TLantronix();
      ALantronix.DoInitializePIB();
      ALantronix.Search();
      byte[] AReply = LantronixReply();
      Assert.True(AnswerUntilFound(ALantronix, new byte[] { 0x00, 0x00, 0x00, 0xF6 }, AReply.Take(29).ToArray(), AReply));
      // Both searches end 2 s after the last datagram.
      Assert.True(WaitFor(() => ALantronix.LantronixTasksCount == 0 && ALantronix.PicTasksCount == 0, 15000));
      Assert.Equal("", ALantronix.ErrorMessage);
      foreach (TLantronix.TLantronixDevice ADevice in ALantronix.LantronixDevicesQueue) {
        Assert.Equal("127.0.0.1", ADevice.ipAddressStr);
        Assert.Equal("00-20-4A-12-34-56", ADevice.MacAddressStr);
        Assert.Equal("00.1A.2B.3C", ADevice.SerialStr);
        Assert.Equal("xPort-01", ALantronix.GetDeviceName(ADevice));
      }
      Assert.Empty(ALantronix.VelnoriaDevicesQueue);
    }

    // Tools > Network Devices Discovery: the window searches on Load, lists the unit and its
    // Connect button hands back the unit's address and the port typed beside it.
    [Fact]
    public void Devices_window_lists_the_unit_and_connects_to_it() {
      var ALantronix = new TLantronix();
      ALantronix.DoInitializePIB();
      using (var AForm = new FormDevices { Lantronix = ALantronix }) {
        var ATree = (TreeView)AForm.Controls.Find("treeViewDevices", true).Single();
        var APeer = new Thread(() => AnswerUntilFound(ALantronix, LantronixReply()));
        var APoll = new System.Windows.Forms.Timer { Interval = 100 };
        DateTime ADeadline = DateTime.Now.AddSeconds(30);
        APoll.Tick += (s, e) => {
          if (ATree.SelectedNode != null && ATree.SelectedNode.Text == "xPort-01  00-20-4A-12-34-56") {
            APoll.Stop();
            ((Button)AForm.Controls.Find("buttonDeviceConnect", true).Single()).PerformClick();
          }
          else if (DateTime.Now > ADeadline) {
            // Also closes a message box the window may have opened, so the test ends.
            APoll.Stop();
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Close();
          }
        };
        AForm.Shown += (s, e) => { APeer.Start(); APoll.Start(); };
        Assert.Equal(DialogResult.OK, AForm.ShowDialog());
        Assert.Equal("127.0.0.1", AForm.ConnectToAddress);
        Assert.Equal("10001", AForm.ConnectToPort);
      }
    }
  }
}
