/*
 * Runs a network search through the shared TLantronix object, then lists the units found in a tree
 * and shows the chosen one's details beside it. Load and the Search button start the search. On
 * the UI thread, timerSearch polls the object's task counts; once both are zero it drains the two
 * result queues into DiscoveredDevicesList and rebuilds the tree. Tree nodes carry either a group
 * heading string or an int index into that list, and every selection, double-click, Enter key or
 * Connect click goes back to the list through that index. AActivePanel records which detail panel
 * sits in panelControlDevices, so the panel is swapped only when it changes. Choosing a unit fills
 * ConnectToAddress and ConnectToPort and ends the dialog with OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Threading;

namespace DeviceMan {
    public partial class FormDevices : Form {
        /// <summary>
        /// Address and port of the chosen unit, written by the connect handlers just before
        /// DialogResult becomes OK; no other path in this class sets them.
        /// </summary>
        public string                   ConnectToAddress;
        public string                   ConnectToPort;
        /// <summary>
        /// Owns the search. DoStartSearch starts it, the timer tick reads its task counts, messages
        /// and queues, and its Get... helpers format Lantronix entries for display.
        /// </summary>
        public TLantronix               Lantronix = new TLantronix();
        /// <summary>
        /// Code of the panel now in panelControlDevices: -1 none, 0 empty, 1 search, 2 group
        /// heading, 3 Lantronix unit, 4 Velnoria unit. Because it is static, every instance shares
        /// it.
        /// </summary>
        private static int              AActivePanel = -1;
        /// <summary>
        /// One search result. The tick handler sets exactly one of the two fields, and
        /// DoPopulateList skips an entry with neither.
        /// </summary>
        private class tDiscoveredDevice {
            public TLantronix.TVelnoriaDevice VelnoriaDevice;
            public TLantronix.TLantronixDevice LantronixDevice;
            public tDiscoveredDevice() {
                VelnoriaDevice = null;
                LantronixDevice = null;
            }
        }
        /// <summary>
        /// Results of the latest search. Tree node tags are indexes into this list, so
        /// DoStartSearch clears it only together with the tree.
        /// </summary>
        private List<tDiscoveredDevice> DiscoveredDevicesList = new List<tDiscoveredDevice>();

        public FormDevices() {
            InitializeComponent();
        }

        private void FormDevices_Load(object sender, EventArgs e) {
            this.Text = String.Format("{0} - Network Devices Utility", tAssemblyAttributes.AssemblyTitle);

            // Reset so the DoShowSearch call below always rebuilds the panel, even when the shared
            // static value was left at 1.
            AActivePanel = -1;

            DoStartSearch();
        }

        /// <summary>
        /// Stops polling so no tick touches the controls once the form is closing.
        /// </summary>
        private void FormDevices_FormClosing(object sender, FormClosingEventArgs e) {
            timerSearch.Enabled = false;
        }

        /// <summary>
        /// KeyPreview is on in the designer, so Escape reaches this handler even while the tree has
        /// focus; setting Cancel closes the dialog.
        /// </summary>
        private void FormDevices_KeyDown(object sender, KeyEventArgs e) {
            if(e.KeyCode == Keys.Escape) {
                this.DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Polls the search on each timer tick. While tasks run it only advances the progress bar.
        /// Once both counts are zero it stops itself, reports any messages, moves every queued
        /// result into DiscoveredDevicesList and rebuilds the view.
        /// </summary>
        private void timerSearch_Tick(object sender, EventArgs e) {
            if(Lantronix.PicTasksCount != 0 || Lantronix.LantronixTasksCount != 0) {
                if(progressBarProgress.Value < progressBarProgress.Maximum) {
                    // Fast, then slow. With a Maximum of 100 the bar goes 0, 10 … 50, 60 in steps
                    // of 10, since 50 is not above half. It then goes 61, 62 … 100 and stays there
                    // while tasks still run.
                    if(progressBarProgress.Value > (progressBarProgress.Maximum / 2)) {
                        progressBarProgress.Increment(1);
                    } else {
                        progressBarProgress.Increment(10);
                    }
                }
                return;
            }

            // Stopped before the modal message boxes below, whose message loop would otherwise let
            // more ticks run this drain again.
            timerSearch.Enabled = false;
            if(Lantronix.ErrorMessage != "") {
                MessageBox.Show(Lantronix.ErrorMessage, "Network Devices", MessageBoxButtons.OK,
                                                        MessageBoxIcon.Error);
            }
            if(Lantronix.InfoMessage != "") {
                MessageBox.Show(Lantronix.InfoMessage, "Network Devices", MessageBoxButtons.OK,
                                                        MessageBoxIcon.Information);
            }
            TLantronix.TVelnoriaDevice pc;
            // Velnoria results are drained before Lantronix ones, so they take the lower list
            // indexes and their groups come first in the tree.
            while(Lantronix.VelnoriaDevicesQueue.TryDequeue(out pc)) {
                tDiscoveredDevice pd = new tDiscoveredDevice();
                pd.VelnoriaDevice = new TLantronix.TVelnoriaDevice(pc);
                DiscoveredDevicesList.Add(pd);
            }
            TLantronix.TLantronixDevice ld;
            while(Lantronix.LantronixDevicesQueue.TryDequeue(out ld)) {
                tDiscoveredDevice pd = new tDiscoveredDevice();
                pd.LantronixDevice = new TLantronix.TLantronixDevice(ld);
                DiscoveredDevicesList.Add(pd);
            }
            // The rebuild must follow both drains, because tree tags are the list indexes assigned
            // just above.
            DoFinishSearch();
            // Checked after the rebuild, so the tree already shows its placeholder node when this
            // message appears.
            if(DiscoveredDevicesList.Count <= 0) {
                MessageBox.Show("No devices found", "Network Devices",
                                                    MessageBoxButtons.OK,
                                                    MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Clears the list, tree and progress bar, shows the search panel, starts Lantronix.Search
        /// and then enables the polling timer. The tree and Search button stay disabled until
        /// DoFinishSearch runs.
        /// </summary>
        private void DoStartSearch() {
            Thread.Sleep(200);
            DiscoveredDevicesList.Clear();
            buttonSearch.Enabled = false;
            treeViewDevices.Nodes.Clear();
            treeViewDevices.Enabled = false;
            labelLantronixUtils.Text = "Network Devices Utility v." + Lantronix.Version;
            progressBarProgress.Visible = true;
            progressBarProgress.Value = 0;
            DoShowSearch();
            Lantronix.Search();
            timerSearch.Enabled = true;
        }

        /// <summary>
        /// Re-enables the tree and Search button, rebuilds the tree, then shows the panel for
        /// whichever node ended up selected.
        /// </summary>
        private void DoFinishSearch() {
            progressBarProgress.Visible = false;
            treeViewDevices.Enabled = true;
            buttonSearch.Enabled = true;
            DoPopulateList();
            DoShowSelected();
        }

        /// <summary>
        /// Clears the detail area and moves focus to Close. Like the other show methods, it touches
        /// panelControlDevices only when AActivePanel changes.
        /// </summary>
        private void DoShowEmpty() {
            if(AActivePanel != 0) {
                AActivePanel = 0;
                panelControlDevices.Controls.Clear();
            }
            if(buttonClose.CanFocus) {
                buttonClose.Focus();
            }
        }

        private void DoShowSearch() {
            if(AActivePanel != 1) {
                AActivePanel = 1;
                panelControlDevices.Controls.Clear();
                panelControlDevices.Controls.Add(panelControlSearch);
            }
            if(buttonClose.CanFocus) {
                buttonClose.Focus();
            }
        }

        /// <summary>
        /// Shows the heading panel titled with the group name from the node tag. Layout is
        /// suspended while the label and panel change and resumed once afterwards.
        /// </summary>
        private void DoShowDeviceClass(string ADeviceClass) {
            this.SuspendLayout();
            labelDeviceClassTitle.Text = ADeviceClass;
            if(AActivePanel != 2) {
                AActivePanel = 2;
                panelControlDevices.Controls.Clear();
                panelControlDevices.Controls.Add(panelDeviceClass);
            }
            this.ResumeLayout();
            if(treeViewDevices.CanFocus) {
                treeViewDevices.Focus();
            }
        }

        /// <summary>
        /// Fills one of two detail panels, chosen by which field of the entry is set. An entry with
        /// neither field set changes nothing on screen.
        /// </summary>
        private void DoShowDevice(tDiscoveredDevice ADevice) {
            this.SuspendLayout();
            if(ADevice.VelnoriaDevice != null) {
                TLantronix.TVelnoriaDevice pd = ADevice.VelnoriaDevice;
                labelVelnoriaDeviceNameValue.Text = pd.DeviceName;
                labelVelnoriaVersionValue.Text = pd.VersionStr;
                labelVelnoriaSerialValue.Text = pd.SerialNumberStr;
                // Network rows appear only when NetworkReady is true. Their value texts are still
                // written so they are current whenever the rows are shown.
                labelVelnoriaNetMode.Visible = pd.NetworkReady;
                labelVelnoriaNetModeValue.Visible = pd.NetworkReady;
                labelVelnoriaNetModeValue.Text = pd.NetworkModeStr;
                labelVelnoriaIPAddress.Visible = pd.NetworkReady;
                labelVelnoriaIPAddressValue.Visible = pd.NetworkReady;
                labelVelnoriaIPAddressValue.Text = pd.IPAddressStr;
                labelVelnoriaSubnet.Visible = pd.NetworkReady;
                labelVelnoriaSubnetValue.Visible = pd.NetworkReady;
                labelVelnoriaSubnetValue.Text = pd.SubnetStr;
                labelVelnoriaMacAddress.Visible = pd.NetworkReady;
                labelVelnoriaMacAddressValue.Visible = pd.NetworkReady;
                labelVelnoriaMacAddressValue.Text = pd.MacAddressStr;
                labelVelnoriaTunnels.Visible = pd.NetworkReady;
                labelVelnoriaTunnelsValue.Visible = pd.NetworkReady;
                labelVelnoriaTunnelsValue.Text = pd.TunnelsNumber.ToString();
                // Tunnel rows follow the tunnel count. TunnelsNumber 1 shows only tunnel 1, 2 or
                // more shows both, and 0 or no network shows neither. Each Connect button copies
                // its label's visibility.
                labelVelnoriaTunnel1.Visible = (pd.NetworkReady && (pd.TunnelsNumber > 0));
                labelVelnoriaTunnel1.Text = pd.Tunnel1Name + ": " + pd.Tunnel1Port.ToString();
                buttonVelnoriaTunnel1.Visible = labelVelnoriaTunnel1.Visible;
                labelVelnoriaTunnel2.Visible = (pd.NetworkReady && (pd.TunnelsNumber > 1));
                labelVelnoriaTunnel2.Text = pd.Tunnel2Name + ": " + pd.Tunnel2Port.ToString();
                buttonVelnoriaTunnel2.Visible = labelVelnoriaTunnel2.Visible;
                if(AActivePanel != 4) {
                    AActivePanel = 4;
                    panelControlDevices.Controls.Clear();
                    panelControlDevices.Controls.Add(panelVelnoriaDevice);
                }
                if(treeViewDevices.CanFocus) {
                    treeViewDevices.Focus();
                }
            } else if(ADevice.LantronixDevice != null) {
                TLantronix.TLantronixDevice pd = ADevice.LantronixDevice;
                // Name, type, family and class come from the TLantronix helpers rather than from
                // fields of the entry.
                labelDeviceTitle.Text = "Device: " + Lantronix.GetDeviceName(pd);
                labelDeviceNameValue.Text = Lantronix.GetDeviceName(pd);
                labelDeviceTypeValue.Text = Lantronix.GetDeviceType(pd);
                labelDeviceFamilyValue.Text = Lantronix.GetDeviceFamily(pd);
                labelDeviceClassValue.Text = Lantronix.GetDeviceClass(pd);
                int n = Lantronix.GetDevicePorts(pd);
                labelDevicePortsValue.Text = n.ToString();
                labelDeviceMACValue.Text = pd.MacAddressStr;
                labelDeviceIPAddressValue.Text = pd.ipAddressStr;
                labelDeviceSerialValue.Text = pd.SerialStr;
                // When GetDevicePorts returns zero, the Connect button, the port box and its label
                // are disabled. The Enter key and double-click handlers also check this button's
                // Enabled state while a Lantronix unit is shown.
                buttonDeviceConnect.Enabled = (n > 0);
                textBoxSerialPort.Enabled = (n > 0);
                labelConnectPort.Enabled = (n > 0);
                if(AActivePanel != 3) {
                    AActivePanel = 3;
                    panelControlDevices.Controls.Clear();
                    panelControlDevices.Controls.Add(panelLantronixDevice);
                }
                if(treeViewDevices.CanFocus) {
                    treeViewDevices.Focus();
                }
            }
            this.ResumeLayout();
        }

        /// <summary>
        /// Maps the selected node's tag to a panel. A string tag shows the group heading and an int
        /// within range shows that list entry. Anything else shows the empty panel: no selection,
        /// the bool-tagged placeholder, an index out of range, or an exception while reading the
        /// tag.
        /// </summary>
        private void DoShowSelected() {
            if(treeViewDevices.SelectedNode != null) {
                if(treeViewDevices.SelectedNode.Tag is string) {
                    try {
                        string ss = (string)treeViewDevices.SelectedNode.Tag;
                        DoShowDeviceClass(ss);
                    } catch {
                        DoShowEmpty();
                    }
                } else if(treeViewDevices.SelectedNode.Tag is int) {
                    try {
                        int n = (int)treeViewDevices.SelectedNode.Tag;
                        if(n >= 0 && n < DiscoveredDevicesList.Count) {
                            DoShowDevice(DiscoveredDevicesList[n]);
                        } else {
                            DoShowEmpty();
                        }
                    } catch {
                        DoShowEmpty();
                    }
                } else {
                    DoShowEmpty();
                }
            } else {
                DoShowEmpty();
            }
        }

        /// <summary>
        /// Rebuilds the tree from DiscoveredDevicesList. Each heading string gets one top node
        /// tagged with that string, and each device gets one child node tagged with its list index.
        /// </summary>
        private void DoPopulateList() {
            TreeNode selectedNode = null;
            treeViewDevices.Nodes.Clear();
            panelControlDevices.Controls.Clear();
            if(DiscoveredDevicesList.Count > 0) {
                for(int i = 0; i < DiscoveredDevicesList.Count; i++) {
                    string sTitle, sOut;
                    tDiscoveredDevice dp = DiscoveredDevicesList[i];
                    if(dp.VelnoriaDevice != null) {
                        TLantronix.TVelnoriaDevice pd = dp.VelnoriaDevice;
                        sTitle = pd.SerialNumberStr + "  " + pd.DeviceName;
                        // Velnoria entries with AppCode 6240 go under the adapters heading; all
                        // others go under the devices heading.
                        if(pd.AppCode == 6240) {
                            sOut = "Velnoria Adapters";
                        } else {
                            sOut = "Velnoria Devices";
                        }
                    } else if(dp.LantronixDevice != null) {
                        TLantronix.TLantronixDevice pd = dp.LantronixDevice;
                        sTitle = Lantronix.GetDeviceName(pd) + "  " + pd.MacAddressStr;
                        sOut = "Lantronix Devices";
                    } else {
                        continue;
                    }
                    // Searches the top nodes in order for this heading and creates a new heading
                    // node only if none matches. Example: indexes 0 (AppCode 6240), 1 (another
                    // AppCode) and 2 (AppCode 6240) give an adapters group holding 0 and 2 and a
                    // devices group holding 1.
                    bool isFound = false;
                    foreach(TreeNode sn in treeViewDevices.Nodes) {
                        if(sn.Tag is String) {
                            try {
                                if((String)sn.Tag == sOut) {
                                    sn.Nodes.Add(sTitle).Tag = i;
                                    isFound = true;
                                    break;
                                }
                            } catch {
                                return;
                            }
                        }
                    }
                    if(isFound == false) {
                        TreeNode nss = treeViewDevices.Nodes.Add(sOut);
                        nss.Tag = sOut;
                        TreeNode ns = nss.Nodes.Add(sTitle);
                        ns.Tag = i;
                        nss.Expand();
                        // Only a newly created group can set this, and the first device always
                        // creates one, so the initial selection is list index 0.
                        if(selectedNode == null) {
                            selectedNode = ns;
                        }
                    }
                }
                // Setting SelectedNode raises AfterSelect, which shows that device at once;
                // DoFinishSearch then calls DoShowSelected again.
                if(selectedNode != null) {
                    treeViewDevices.SelectedNode = selectedNode;
                }
            } else {
                // Placeholder node tagged with a bool, so DoShowSelected treats it as neither a
                // group nor a device.
                TreeNode ss = treeViewDevices.Nodes.Add("No Devices Found");
                ss.Tag = false;
            }
        }

        /// <summary>
        /// Every selection change, whether by the user or by code, refreshes the detail panel.
        /// </summary>
        private void treeViewDevices_AfterSelect(object sender, TreeViewEventArgs e) {
            DoShowSelected();
        }

        /// <summary>
        /// A double-click connects to the selected device node. Velnoria units use their tunnel 1
        /// port and Lantronix units use the text in textBoxSerialPort. Setting DialogResult closes
        /// the modal dialog; an exception leaves it open.
        /// </summary>
        private void treeViewDevices_DoubleClick(object sender, EventArgs e) {
            if(treeViewDevices.SelectedNode != null) {
                if(treeViewDevices.SelectedNode.Tag is int) {
                    if(buttonDeviceConnect.Enabled || AActivePanel == 4) {
                        try {
                            int n = (int)treeViewDevices.SelectedNode.Tag;
                            if(n < DiscoveredDevicesList.Count) {
                                if(DiscoveredDevicesList[n].VelnoriaDevice != null) {
                                    TLantronix.TVelnoriaDevice ss = DiscoveredDevicesList[n].VelnoriaDevice;
                                    this.ConnectToAddress = ss.IPAddressStr;
                                    this.ConnectToPort = ss.Tunnel1Port.ToString();
                                    this.DialogResult = DialogResult.OK;
                                } else if(DiscoveredDevicesList[n].LantronixDevice != null) {
                                    TLantronix.TLantronixDevice pd = DiscoveredDevicesList[n].LantronixDevice;
                                    this.ConnectToAddress = pd.ipAddressStr;
                                    this.ConnectToPort = textBoxSerialPort.Text;
                                    this.DialogResult = DialogResult.OK;
                                }
                            }
                        } catch {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The Enter key on the tree does the same as a double-click.
        /// </summary>
        private void treeViewDevices_KeyDown(object sender, KeyEventArgs e) {
            if(e.KeyCode == Keys.Return) {
                if(treeViewDevices.SelectedNode != null) {
                    if(treeViewDevices.SelectedNode.Tag is int) {
                        if(buttonDeviceConnect.Enabled || AActivePanel == 4) {
                            try {
                                int n = (int)treeViewDevices.SelectedNode.Tag;
                                if(n < DiscoveredDevicesList.Count) {
                                    if(DiscoveredDevicesList[n].VelnoriaDevice != null) {
                                        TLantronix.TVelnoriaDevice ss = DiscoveredDevicesList[n].VelnoriaDevice;
                                        this.ConnectToAddress = ss.IPAddressStr;
                                        this.ConnectToPort = ss.Tunnel1Port.ToString();
                                        this.DialogResult = DialogResult.OK;
                                    } else if(DiscoveredDevicesList[n].LantronixDevice != null) {
                                        TLantronix.TLantronixDevice pd = DiscoveredDevicesList[n].LantronixDevice;
                                        this.ConnectToAddress = pd.ipAddressStr;
                                        this.ConnectToPort = textBoxSerialPort.Text;
                                        this.DialogResult = DialogResult.OK;
                                    }
                                }
                            } catch {
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts a new search; earlier results and tree nodes are discarded.
        /// </summary>
        private void buttonSearch_Click(object sender, EventArgs e) {
            DoStartSearch();
        }

        /// <summary>
        /// Connect on the Lantronix panel. It acts only when the selected entry is a Lantronix unit
        /// and passes the port text exactly as typed (the designer default is 10001).
        /// </summary>
        private void buttonDeviceConnect_Click(object sender, EventArgs e) {
            if(treeViewDevices.SelectedNode != null) {
                if(treeViewDevices.SelectedNode.Tag is int) {
                    try {
                        int n = (int)treeViewDevices.SelectedNode.Tag;
                        if(n < DiscoveredDevicesList.Count) {
                            if(DiscoveredDevicesList[n].LantronixDevice != null) {
                                TLantronix.TLantronixDevice pd = DiscoveredDevicesList[n].LantronixDevice;
                                this.ConnectToAddress = pd.ipAddressStr;
                                this.ConnectToPort = textBoxSerialPort.Text;
                                this.DialogResult = DialogResult.OK;
                            }
                        }
                    } catch {
                    }
                }
            }
        }

        /// <summary>
        /// Connects to the selected Velnoria unit's IP address on its tunnel 1 port.
        /// </summary>
        private void buttonVelnoriaTunnel1_Click(object sender, EventArgs e) {
            if(treeViewDevices.SelectedNode != null) {
                if(treeViewDevices.SelectedNode.Tag is int) {
                    try {
                        int n = (int)treeViewDevices.SelectedNode.Tag;
                        if(n < DiscoveredDevicesList.Count) {
                            if(DiscoveredDevicesList[n].VelnoriaDevice != null) {
                                TLantronix.TVelnoriaDevice ss = DiscoveredDevicesList[n].VelnoriaDevice;
                                this.ConnectToAddress = ss.IPAddressStr;
                                this.ConnectToPort = ss.Tunnel1Port.ToString();
                                this.DialogResult = DialogResult.OK;
                            }
                        }
                    } catch {
                    }
                }
            }
        }

        /// <summary>
        /// Same as tunnel 1 but uses Tunnel2Port. This button is visible only when TunnelsNumber is
        /// above 1.
        /// </summary>
        private void buttonVelnoriaTunnel2_Click(object sender, EventArgs e) {
            if(treeViewDevices.SelectedNode != null) {
                if(treeViewDevices.SelectedNode.Tag is int) {
                    try {
                        int n = (int)treeViewDevices.SelectedNode.Tag;
                        if(n < DiscoveredDevicesList.Count) {
                            if(DiscoveredDevicesList[n].VelnoriaDevice != null) {
                                TLantronix.TVelnoriaDevice ss = DiscoveredDevicesList[n].VelnoriaDevice;
                                this.ConnectToAddress = ss.IPAddressStr;
                                this.ConnectToPort = ss.Tunnel2Port.ToString();
                                this.DialogResult = DialogResult.OK;
                            }
                        }
                    } catch {
                    }
                }
            }
        }

        /// <summary>
        /// The designer hides this button. It shows the count that ReadLantronixPIB returns for the
        /// given file name and a text file path in the startup folder.
        /// </summary>
        private void buttonReadPIB_Click(object sender, EventArgs e) {
            MessageBox.Show(Lantronix.ReadLantronixPIB("Lantronix.pibx", Application.StartupPath + @"\LantronixPIBX.txt").ToString() + " Devices found.", "Lantronix PIB reader",
                                                                                            MessageBoxButtons.OK,
                                                                                            MessageBoxIcon.Information);
        }
    }
}
