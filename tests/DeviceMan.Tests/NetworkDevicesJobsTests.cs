using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DeviceMan;
using Xunit;
using static DeviceMan.Tests.tJobsRig;

namespace DeviceMan.Tests
{
  // Tools > Network Devices Discovery through MainForm and FormDevices, against the reader stand-in
  // started with --discovery: the search lists its Velnoria unit and its Lantronix device server with
  // their details, and each one's Connect connects MainForm over TCP/IP to the stand-in, whose
  // settings are then read.
  public class NetworkDevicesJobsTests : IDisposable
  {
    readonly tJobsRig Rig = new tJobsRig();
    public void Dispose() => Rig.Dispose();

    [Fact]
    public void IS1001_MUX_found_by_the_network_search_and_connected_through_each_device_found() {
      int APort = Rig.StartSim("is1001mux", false, "--discovery");
      Rig.DoStart(tReader.ReaderType.IS1001MUX);
      var ADetails = new List<string>();
      foreach (var (AGroup, AButton) in new[] { ("Velnoria Devices", "buttonVelnoriaTunnel1"), ("Lantronix Devices", "buttonDeviceConnect") }) {
        // Once the search has ended: the group's device picked, its details kept, its Connect clicked
        // (the device server's with the stand-in's port typed in Terminal Port); with no such group,
        // the window closed.
        Rig.OnForm["FormDevices"] = F => {
          var ATree = All(F).OfType<TreeView>().Single();
          if (!ATree.Enabled || (ATree.Nodes.Count == 0)) return false;
          var ANode = ATree.Nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == AGroup);
          if (ANode == null) { F.Close(); return true; }
          ATree.SelectedNode = ANode.Nodes[0];
          ADetails.AddRange(All(F).OfType<Label>().Where(l => l.Visible).Select(l => l.Text));
          foreach (var ABox in All(F).OfType<TextBox>().Where(t => t.Name == "textBoxSerialPort")) ABox.Text = APort.ToString();
          return ClickButton(F, AButton);
        };
        var AMenu = Rig.Get<ToolStripMenuItem>("toolStripMenuItemLantronix");
        Assert.True(PumpUntil(() => AMenu.Enabled), "Tools > Network Devices Discovery not enabled");
        Rig.Run(() => AMenu.PerformClick());
        Assert.True(PumpUntil(() => Rig.IsConnected && Rig.Get<SettingsManager_IS1001MUX.tSettings>("Settings_IS1001MUX").AllValid), AGroup + "\n" + Rig.Seen);
        Assert.Equal("127.0.0.1:" + APort, Rig.Get<TextBox>("textBoxIPAddress").Text + ":" + Rig.Get<TextBox>("textBoxPortNumber").Text);
        Rig.DoDisconnectTCP();
      }
      string AMac = (APort >> 8).ToString("X2") + "." + (APort & 0xFF).ToString("X2");
      foreach (string ADetail in new[] { "IS1001MUX", "0001." + APort, "02.00.00.01." + AMac, "Reader: " + APort, "xPort-03/04", "00-20-4A-00-" + AMac.Replace('.', '-'), "00.00." + AMac })
        Assert.Contains(ADetail, ADetails);
    }
  }
}
