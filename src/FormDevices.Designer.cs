namespace DeviceMan {
    partial class FormDevices {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.TreeNode treeNodeNetwork = new System.Windows.Forms.TreeNode("Network");
            this.timerSearch = new System.Windows.Forms.Timer(this.components);
            this.buttonSearch = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.buttonReadPIB = new System.Windows.Forms.Button();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.panelControl = new System.Windows.Forms.Panel();
            this.groupBoxDevices = new System.Windows.Forms.GroupBox();
            this.panelControlList = new System.Windows.Forms.Panel();
            this.treeViewDevices = new System.Windows.Forms.TreeView();
            this.panelControlDevices = new System.Windows.Forms.Panel();
            this.tabControlDevices = new System.Windows.Forms.TabControl();
            this.tabPageDeviceClass = new System.Windows.Forms.TabPage();
            this.panelDeviceClass = new System.Windows.Forms.Panel();
            this.labelDeviceClassTitle = new System.Windows.Forms.Label();
            this.tabPageLantronixDevice = new System.Windows.Forms.TabPage();
            this.panelLantronixDevice = new System.Windows.Forms.Panel();
            this.textBoxSerialPort = new System.Windows.Forms.TextBox();
            this.labelConnectPort = new System.Windows.Forms.Label();
            this.labelDevicePortsValue = new System.Windows.Forms.Label();
            this.labelDevicePorts = new System.Windows.Forms.Label();
            this.labelDeviceClassValue = new System.Windows.Forms.Label();
            this.labelDeviceClass = new System.Windows.Forms.Label();
            this.labelDeviceFamilyValue = new System.Windows.Forms.Label();
            this.labelDeviceFamily = new System.Windows.Forms.Label();
            this.labelDeviceTypeValue = new System.Windows.Forms.Label();
            this.labelDeviceType = new System.Windows.Forms.Label();
            this.buttonDeviceConnect = new System.Windows.Forms.Button();
            this.labelDeviceSerialValue = new System.Windows.Forms.Label();
            this.labelDeviceSerial = new System.Windows.Forms.Label();
            this.labelDeviceIPAddressValue = new System.Windows.Forms.Label();
            this.labelDeviceIPAddress = new System.Windows.Forms.Label();
            this.labelDeviceMACValue = new System.Windows.Forms.Label();
            this.labelDeviceMAC = new System.Windows.Forms.Label();
            this.labelDeviceNameValue = new System.Windows.Forms.Label();
            this.labelDeviceName = new System.Windows.Forms.Label();
            this.labelDeviceTitle = new System.Windows.Forms.Label();
            this.tabPageSearch = new System.Windows.Forms.TabPage();
            this.panelControlSearch = new System.Windows.Forms.Panel();
            this.labelLantronixUtils = new System.Windows.Forms.Label();
            this.labelSearch = new System.Windows.Forms.Label();
            this.progressBarProgress = new System.Windows.Forms.ProgressBar();
            this.tabPageVelnoria = new System.Windows.Forms.TabPage();
            this.panelVelnoriaDevice = new System.Windows.Forms.Panel();
            this.labelVelnoriaNetModeValue = new System.Windows.Forms.Label();
            this.labelVelnoriaNetMode = new System.Windows.Forms.Label();
            this.labelVelnoriaTunnel1 = new System.Windows.Forms.Label();
            this.buttonVelnoriaTunnel1 = new System.Windows.Forms.Button();
            this.labelVelnoriaTunnel2 = new System.Windows.Forms.Label();
            this.labelVelnoriaTunnelsValue = new System.Windows.Forms.Label();
            this.labelVelnoriaTunnels = new System.Windows.Forms.Label();
            this.labelVelnoriaVersionValue = new System.Windows.Forms.Label();
            this.labelVelnoriaVersion = new System.Windows.Forms.Label();
            this.buttonVelnoriaTunnel2 = new System.Windows.Forms.Button();
            this.labelVelnoriaSerialValue = new System.Windows.Forms.Label();
            this.labelVelnoriaSerial = new System.Windows.Forms.Label();
            this.labelVelnoriaIPAddressValue = new System.Windows.Forms.Label();
            this.labelVelnoriaIPAddress = new System.Windows.Forms.Label();
            this.labelVelnoriaMacAddressValue = new System.Windows.Forms.Label();
            this.labelVelnoriaMacAddress = new System.Windows.Forms.Label();
            this.labelVelnoriaSubnetValue = new System.Windows.Forms.Label();
            this.labelVelnoriaSubnet = new System.Windows.Forms.Label();
            this.labelVelnoriaDeviceNameValue = new System.Windows.Forms.Label();
            this.labelVelnoriaDeviceName = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.panelButtons.SuspendLayout();
            this.panelControl.SuspendLayout();
            this.groupBoxDevices.SuspendLayout();
            this.panelControlList.SuspendLayout();
            this.panelControlDevices.SuspendLayout();
            this.tabControlDevices.SuspendLayout();
            this.tabPageDeviceClass.SuspendLayout();
            this.panelDeviceClass.SuspendLayout();
            this.tabPageLantronixDevice.SuspendLayout();
            this.panelLantronixDevice.SuspendLayout();
            this.tabPageSearch.SuspendLayout();
            this.panelControlSearch.SuspendLayout();
            this.tabPageVelnoria.SuspendLayout();
            this.panelVelnoriaDevice.SuspendLayout();
            this.SuspendLayout();
            // 
            // timerSearch
            // 
            this.timerSearch.Tick += new System.EventHandler(this.timerSearch_Tick);
            // 
            // buttonSearch
            // 
            this.buttonSearch.Location = new System.Drawing.Point(6, 6);
            this.buttonSearch.Name = "buttonSearch";
            this.buttonSearch.Size = new System.Drawing.Size(75, 23);
            this.buttonSearch.TabIndex = 4;
            this.buttonSearch.Text = "Search";
            this.buttonSearch.UseVisualStyleBackColor = true;
            this.buttonSearch.Click += new System.EventHandler(this.buttonSearch_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Location = new System.Drawing.Point(533, 6);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.TabIndex = 6;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            // 
            // buttonReadPIB
            // 
            this.buttonReadPIB.Location = new System.Drawing.Point(87, 6);
            this.buttonReadPIB.Name = "buttonReadPIB";
            this.buttonReadPIB.Size = new System.Drawing.Size(75, 23);
            this.buttonReadPIB.TabIndex = 5;
            this.buttonReadPIB.Text = "Read PIB";
            this.buttonReadPIB.UseVisualStyleBackColor = true;
            this.buttonReadPIB.Visible = false;
            this.buttonReadPIB.Click += new System.EventHandler(this.buttonReadPIB_Click);
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.buttonSearch);
            this.panelButtons.Controls.Add(this.buttonClose);
            this.panelButtons.Controls.Add(this.buttonReadPIB);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.Location = new System.Drawing.Point(6, 354);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(615, 34);
            this.panelButtons.TabIndex = 1;
            // 
            // panelControl
            // 
            this.panelControl.Controls.Add(this.groupBoxDevices);
            this.panelControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl.Location = new System.Drawing.Point(6, 3);
            this.panelControl.Name = "panelControl";
            this.panelControl.Size = new System.Drawing.Size(615, 351);
            this.panelControl.TabIndex = 0;
            // 
            // groupBoxDevices
            // 
            this.groupBoxDevices.Controls.Add(this.panelControlList);
            this.groupBoxDevices.Controls.Add(this.panelControlDevices);
            this.groupBoxDevices.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxDevices.Location = new System.Drawing.Point(0, 0);
            this.groupBoxDevices.Name = "groupBoxDevices";
            this.groupBoxDevices.Padding = new System.Windows.Forms.Padding(6, 3, 3, 6);
            this.groupBoxDevices.Size = new System.Drawing.Size(615, 351);
            this.groupBoxDevices.TabIndex = 6;
            this.groupBoxDevices.TabStop = false;
            this.groupBoxDevices.Text = "  Network Devices:  ";
            // 
            // panelControlList
            // 
            this.panelControlList.Controls.Add(this.treeViewDevices);
            this.panelControlList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControlList.Location = new System.Drawing.Point(6, 16);
            this.panelControlList.Name = "panelControlList";
            this.panelControlList.Size = new System.Drawing.Size(284, 329);
            this.panelControlList.TabIndex = 0;
            // 
            // treeViewDevices
            // 
            this.treeViewDevices.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewDevices.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.treeViewDevices.HideSelection = false;
            this.treeViewDevices.HotTracking = true;
            this.treeViewDevices.Location = new System.Drawing.Point(0, 0);
            this.treeViewDevices.Name = "treeViewDevices";
            treeNodeNetwork.Name = "NodeNetwork";
            treeNodeNetwork.Tag = "Settings";
            treeNodeNetwork.Text = "Network";
            this.treeViewDevices.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNodeNetwork});
            this.treeViewDevices.Size = new System.Drawing.Size(284, 329);
            this.treeViewDevices.TabIndex = 0;
            this.treeViewDevices.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewDevices_AfterSelect);
            this.treeViewDevices.DoubleClick += new System.EventHandler(this.treeViewDevices_DoubleClick);
            this.treeViewDevices.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeViewDevices_KeyDown);
            // 
            // panelControlDevices
            // 
            this.panelControlDevices.Controls.Add(this.tabControlDevices);
            this.panelControlDevices.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelControlDevices.Location = new System.Drawing.Point(290, 16);
            this.panelControlDevices.Name = "panelControlDevices";
            this.panelControlDevices.Size = new System.Drawing.Size(322, 329);
            this.panelControlDevices.TabIndex = 1;
            // 
            // tabControlDevices
            // 
            this.tabControlDevices.Controls.Add(this.tabPageDeviceClass);
            this.tabControlDevices.Controls.Add(this.tabPageLantronixDevice);
            this.tabControlDevices.Controls.Add(this.tabPageSearch);
            this.tabControlDevices.Controls.Add(this.tabPageVelnoria);
            this.tabControlDevices.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlDevices.Location = new System.Drawing.Point(0, 0);
            this.tabControlDevices.Name = "tabControlDevices";
            this.tabControlDevices.SelectedIndex = 0;
            this.tabControlDevices.Size = new System.Drawing.Size(322, 329);
            this.tabControlDevices.TabIndex = 1;
            // 
            // tabPageDeviceClass
            // 
            this.tabPageDeviceClass.Controls.Add(this.panelDeviceClass);
            this.tabPageDeviceClass.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceClass.Name = "tabPageDeviceClass";
            this.tabPageDeviceClass.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceClass.Size = new System.Drawing.Size(314, 303);
            this.tabPageDeviceClass.TabIndex = 0;
            this.tabPageDeviceClass.Text = "DeviceClass";
            this.tabPageDeviceClass.UseVisualStyleBackColor = true;
            // 
            // panelDeviceClass
            // 
            this.panelDeviceClass.Controls.Add(this.labelDeviceClassTitle);
            this.panelDeviceClass.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceClass.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceClass.Name = "panelDeviceClass";
            this.panelDeviceClass.Size = new System.Drawing.Size(308, 297);
            this.panelDeviceClass.TabIndex = 0;
            // 
            // labelDeviceClassTitle
            // 
            this.labelDeviceClassTitle.AutoSize = true;
            this.labelDeviceClassTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDeviceClassTitle.Location = new System.Drawing.Point(3, 0);
            this.labelDeviceClassTitle.Name = "labelDeviceClassTitle";
            this.labelDeviceClassTitle.Size = new System.Drawing.Size(101, 17);
            this.labelDeviceClassTitle.TabIndex = 0;
            this.labelDeviceClassTitle.Text = "Device Class";
            // 
            // tabPageLantronixDevice
            // 
            this.tabPageLantronixDevice.Controls.Add(this.panelLantronixDevice);
            this.tabPageLantronixDevice.Location = new System.Drawing.Point(4, 22);
            this.tabPageLantronixDevice.Name = "tabPageLantronixDevice";
            this.tabPageLantronixDevice.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageLantronixDevice.Size = new System.Drawing.Size(314, 303);
            this.tabPageLantronixDevice.TabIndex = 1;
            this.tabPageLantronixDevice.Text = "Lantronix Device";
            this.tabPageLantronixDevice.UseVisualStyleBackColor = true;
            // 
            // panelLantronixDevice
            // 
            this.panelLantronixDevice.Controls.Add(this.textBoxSerialPort);
            this.panelLantronixDevice.Controls.Add(this.labelConnectPort);
            this.panelLantronixDevice.Controls.Add(this.labelDevicePortsValue);
            this.panelLantronixDevice.Controls.Add(this.labelDevicePorts);
            this.panelLantronixDevice.Controls.Add(this.labelDeviceClassValue);
            this.panelLantronixDevice.Controls.Add(this.labelDeviceClass);
            this.panelLantronixDevice.Controls.Add(this.labelDeviceFamilyValue);
            this.panelLantronixDevice.Controls.Add(this.labelDeviceFamily);
            this.panelLantronixDevice.Controls.Add(this.labelDeviceTypeValue);
            this.panelLantronixDevice.Controls.Add(this.labelDeviceType);
            this.panelLantronixDevice.Controls.Add(this.buttonDeviceConnect);
            this.panelLantronixDevice.Controls.Add(this.labelDeviceSerialValue);
            this.panelLantronixDevice.Controls.Add(this.labelDeviceSerial);
            this.panelLantronixDevice.Controls.Add(this.labelDeviceIPAddressValue);
            this.panelLantronixDevice.Controls.Add(this.labelDeviceIPAddress);
            this.panelLantronixDevice.Controls.Add(this.labelDeviceMACValue);
            this.panelLantronixDevice.Controls.Add(this.labelDeviceMAC);
            this.panelLantronixDevice.Controls.Add(this.labelDeviceNameValue);
            this.panelLantronixDevice.Controls.Add(this.labelDeviceName);
            this.panelLantronixDevice.Controls.Add(this.labelDeviceTitle);
            this.panelLantronixDevice.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelLantronixDevice.Location = new System.Drawing.Point(3, 3);
            this.panelLantronixDevice.Name = "panelLantronixDevice";
            this.panelLantronixDevice.Size = new System.Drawing.Size(308, 297);
            this.panelLantronixDevice.TabIndex = 0;
            // 
            // textBoxSerialPort
            // 
            this.textBoxSerialPort.Location = new System.Drawing.Point(110, 207);
            this.textBoxSerialPort.Name = "textBoxSerialPort";
            this.textBoxSerialPort.Size = new System.Drawing.Size(61, 20);
            this.textBoxSerialPort.TabIndex = 2;
            this.textBoxSerialPort.Text = "10001";
            // 
            // labelConnectPort
            // 
            this.labelConnectPort.AutoSize = true;
            this.labelConnectPort.Location = new System.Drawing.Point(15, 210);
            this.labelConnectPort.Name = "labelConnectPort";
            this.labelConnectPort.Size = new System.Drawing.Size(72, 13);
            this.labelConnectPort.TabIndex = 22;
            this.labelConnectPort.Text = "Terminal Port:";
            // 
            // labelDevicePortsValue
            // 
            this.labelDevicePortsValue.AutoSize = true;
            this.labelDevicePortsValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDevicePortsValue.Location = new System.Drawing.Point(107, 110);
            this.labelDevicePortsValue.Name = "labelDevicePortsValue";
            this.labelDevicePortsValue.Size = new System.Drawing.Size(98, 13);
            this.labelDevicePortsValue.TabIndex = 21;
            this.labelDevicePortsValue.Text = "Number of Ports";
            // 
            // labelDevicePorts
            // 
            this.labelDevicePorts.AutoSize = true;
            this.labelDevicePorts.Location = new System.Drawing.Point(15, 110);
            this.labelDevicePorts.Name = "labelDevicePorts";
            this.labelDevicePorts.Size = new System.Drawing.Size(48, 13);
            this.labelDevicePorts.TabIndex = 20;
            this.labelDevicePorts.Text = "Tunnels:";
            // 
            // labelDeviceClassValue
            // 
            this.labelDeviceClassValue.AutoSize = true;
            this.labelDeviceClassValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDeviceClassValue.Location = new System.Drawing.Point(107, 90);
            this.labelDeviceClassValue.Name = "labelDeviceClassValue";
            this.labelDeviceClassValue.Size = new System.Drawing.Size(81, 13);
            this.labelDeviceClassValue.TabIndex = 19;
            this.labelDeviceClassValue.Text = "Device Class";
            // 
            // labelDeviceClass
            // 
            this.labelDeviceClass.AutoSize = true;
            this.labelDeviceClass.Location = new System.Drawing.Point(15, 90);
            this.labelDeviceClass.Name = "labelDeviceClass";
            this.labelDeviceClass.Size = new System.Drawing.Size(72, 13);
            this.labelDeviceClass.TabIndex = 18;
            this.labelDeviceClass.Text = "Device Class:";
            // 
            // labelDeviceFamilyValue
            // 
            this.labelDeviceFamilyValue.AutoSize = true;
            this.labelDeviceFamilyValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDeviceFamilyValue.Location = new System.Drawing.Point(107, 50);
            this.labelDeviceFamilyValue.Name = "labelDeviceFamilyValue";
            this.labelDeviceFamilyValue.Size = new System.Drawing.Size(86, 13);
            this.labelDeviceFamilyValue.TabIndex = 17;
            this.labelDeviceFamilyValue.Text = "Device Family";
            // 
            // labelDeviceFamily
            // 
            this.labelDeviceFamily.AutoSize = true;
            this.labelDeviceFamily.Location = new System.Drawing.Point(15, 50);
            this.labelDeviceFamily.Name = "labelDeviceFamily";
            this.labelDeviceFamily.Size = new System.Drawing.Size(76, 13);
            this.labelDeviceFamily.TabIndex = 16;
            this.labelDeviceFamily.Text = "Device Family:";
            // 
            // labelDeviceTypeValue
            // 
            this.labelDeviceTypeValue.AutoSize = true;
            this.labelDeviceTypeValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDeviceTypeValue.Location = new System.Drawing.Point(107, 70);
            this.labelDeviceTypeValue.Name = "labelDeviceTypeValue";
            this.labelDeviceTypeValue.Size = new System.Drawing.Size(79, 13);
            this.labelDeviceTypeValue.TabIndex = 15;
            this.labelDeviceTypeValue.Text = "Device Type";
            // 
            // labelDeviceType
            // 
            this.labelDeviceType.AutoSize = true;
            this.labelDeviceType.Location = new System.Drawing.Point(15, 70);
            this.labelDeviceType.Name = "labelDeviceType";
            this.labelDeviceType.Size = new System.Drawing.Size(71, 13);
            this.labelDeviceType.TabIndex = 14;
            this.labelDeviceType.Text = "Device Type:";
            // 
            // buttonDeviceConnect
            // 
            this.buttonDeviceConnect.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonDeviceConnect.Location = new System.Drawing.Point(177, 205);
            this.buttonDeviceConnect.Name = "buttonDeviceConnect";
            this.buttonDeviceConnect.Size = new System.Drawing.Size(75, 23);
            this.buttonDeviceConnect.TabIndex = 3;
            this.buttonDeviceConnect.Text = "Connect";
            this.buttonDeviceConnect.UseVisualStyleBackColor = true;
            this.buttonDeviceConnect.Click += new System.EventHandler(this.buttonDeviceConnect_Click);
            // 
            // labelDeviceSerialValue
            // 
            this.labelDeviceSerialValue.AutoSize = true;
            this.labelDeviceSerialValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDeviceSerialValue.Location = new System.Drawing.Point(107, 180);
            this.labelDeviceSerialValue.Name = "labelDeviceSerialValue";
            this.labelDeviceSerialValue.Size = new System.Drawing.Size(86, 13);
            this.labelDeviceSerialValue.TabIndex = 10;
            this.labelDeviceSerialValue.Text = "Serial Number";
            // 
            // labelDeviceSerial
            // 
            this.labelDeviceSerial.AutoSize = true;
            this.labelDeviceSerial.Location = new System.Drawing.Point(15, 180);
            this.labelDeviceSerial.Name = "labelDeviceSerial";
            this.labelDeviceSerial.Size = new System.Drawing.Size(76, 13);
            this.labelDeviceSerial.TabIndex = 9;
            this.labelDeviceSerial.Text = "Serial Number:";
            // 
            // labelDeviceIPAddressValue
            // 
            this.labelDeviceIPAddressValue.AutoSize = true;
            this.labelDeviceIPAddressValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDeviceIPAddressValue.Location = new System.Drawing.Point(107, 160);
            this.labelDeviceIPAddressValue.Name = "labelDeviceIPAddressValue";
            this.labelDeviceIPAddressValue.Size = new System.Drawing.Size(68, 13);
            this.labelDeviceIPAddressValue.TabIndex = 8;
            this.labelDeviceIPAddressValue.Text = "IP Address";
            // 
            // labelDeviceIPAddress
            // 
            this.labelDeviceIPAddress.AutoSize = true;
            this.labelDeviceIPAddress.Location = new System.Drawing.Point(15, 160);
            this.labelDeviceIPAddress.Name = "labelDeviceIPAddress";
            this.labelDeviceIPAddress.Size = new System.Drawing.Size(61, 13);
            this.labelDeviceIPAddress.TabIndex = 7;
            this.labelDeviceIPAddress.Text = "IP Address:";
            // 
            // labelDeviceMACValue
            // 
            this.labelDeviceMACValue.AutoSize = true;
            this.labelDeviceMACValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDeviceMACValue.Location = new System.Drawing.Point(107, 140);
            this.labelDeviceMACValue.Name = "labelDeviceMACValue";
            this.labelDeviceMACValue.Size = new System.Drawing.Size(82, 13);
            this.labelDeviceMACValue.TabIndex = 6;
            this.labelDeviceMACValue.Text = "MAC Address";
            // 
            // labelDeviceMAC
            // 
            this.labelDeviceMAC.AutoSize = true;
            this.labelDeviceMAC.Location = new System.Drawing.Point(15, 140);
            this.labelDeviceMAC.Name = "labelDeviceMAC";
            this.labelDeviceMAC.Size = new System.Drawing.Size(74, 13);
            this.labelDeviceMAC.TabIndex = 5;
            this.labelDeviceMAC.Text = "MAC Address:";
            // 
            // labelDeviceNameValue
            // 
            this.labelDeviceNameValue.AutoSize = true;
            this.labelDeviceNameValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDeviceNameValue.Location = new System.Drawing.Point(107, 30);
            this.labelDeviceNameValue.Name = "labelDeviceNameValue";
            this.labelDeviceNameValue.Size = new System.Drawing.Size(83, 13);
            this.labelDeviceNameValue.TabIndex = 2;
            this.labelDeviceNameValue.Text = "Device Name";
            // 
            // labelDeviceName
            // 
            this.labelDeviceName.AutoSize = true;
            this.labelDeviceName.Location = new System.Drawing.Point(15, 30);
            this.labelDeviceName.Name = "labelDeviceName";
            this.labelDeviceName.Size = new System.Drawing.Size(44, 13);
            this.labelDeviceName.TabIndex = 1;
            this.labelDeviceName.Text = "Device:";
            // 
            // labelDeviceTitle
            // 
            this.labelDeviceTitle.AutoSize = true;
            this.labelDeviceTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDeviceTitle.Location = new System.Drawing.Point(3, 0);
            this.labelDeviceTitle.Name = "labelDeviceTitle";
            this.labelDeviceTitle.Size = new System.Drawing.Size(57, 17);
            this.labelDeviceTitle.TabIndex = 0;
            this.labelDeviceTitle.Text = "Device";
            // 
            // tabPageSearch
            // 
            this.tabPageSearch.Controls.Add(this.panelControlSearch);
            this.tabPageSearch.Location = new System.Drawing.Point(4, 22);
            this.tabPageSearch.Name = "tabPageSearch";
            this.tabPageSearch.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageSearch.Size = new System.Drawing.Size(314, 303);
            this.tabPageSearch.TabIndex = 2;
            this.tabPageSearch.Text = "Search";
            this.tabPageSearch.UseVisualStyleBackColor = true;
            // 
            // panelControlSearch
            // 
            this.panelControlSearch.Controls.Add(this.labelLantronixUtils);
            this.panelControlSearch.Controls.Add(this.labelSearch);
            this.panelControlSearch.Controls.Add(this.progressBarProgress);
            this.panelControlSearch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControlSearch.Location = new System.Drawing.Point(3, 3);
            this.panelControlSearch.Name = "panelControlSearch";
            this.panelControlSearch.Size = new System.Drawing.Size(308, 297);
            this.panelControlSearch.TabIndex = 0;
            // 
            // labelLantronixUtils
            // 
            this.labelLantronixUtils.AutoSize = true;
            this.labelLantronixUtils.Location = new System.Drawing.Point(14, 278);
            this.labelLantronixUtils.Name = "labelLantronixUtils";
            this.labelLantronixUtils.Size = new System.Drawing.Size(123, 13);
            this.labelLantronixUtils.TabIndex = 9;
            this.labelLantronixUtils.Text = "Lantronix Device Utilities";
            // 
            // labelSearch
            // 
            this.labelSearch.AutoSize = true;
            this.labelSearch.Location = new System.Drawing.Point(14, 14);
            this.labelSearch.Name = "labelSearch";
            this.labelSearch.Size = new System.Drawing.Size(164, 13);
            this.labelSearch.TabIndex = 8;
            this.labelSearch.Text = "Searching For Lantronix Devices:";
            // 
            // progressBarProgress
            // 
            this.progressBarProgress.Location = new System.Drawing.Point(17, 30);
            this.progressBarProgress.Name = "progressBarProgress";
            this.progressBarProgress.Size = new System.Drawing.Size(264, 14);
            this.progressBarProgress.TabIndex = 7;
            // 
            // tabPageVelnoria
            // 
            this.tabPageVelnoria.Controls.Add(this.panelVelnoriaDevice);
            this.tabPageVelnoria.Location = new System.Drawing.Point(4, 22);
            this.tabPageVelnoria.Name = "tabPageVelnoria";
            this.tabPageVelnoria.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageVelnoria.Size = new System.Drawing.Size(314, 303);
            this.tabPageVelnoria.TabIndex = 3;
            this.tabPageVelnoria.Text = "Velnoria Device";
            this.tabPageVelnoria.UseVisualStyleBackColor = true;
            // 
            // panelVelnoriaDevice
            // 
            this.panelVelnoriaDevice.Controls.Add(this.labelVelnoriaNetModeValue);
            this.panelVelnoriaDevice.Controls.Add(this.labelVelnoriaNetMode);
            this.panelVelnoriaDevice.Controls.Add(this.labelVelnoriaTunnel1);
            this.panelVelnoriaDevice.Controls.Add(this.buttonVelnoriaTunnel1);
            this.panelVelnoriaDevice.Controls.Add(this.labelVelnoriaTunnel2);
            this.panelVelnoriaDevice.Controls.Add(this.labelVelnoriaTunnelsValue);
            this.panelVelnoriaDevice.Controls.Add(this.labelVelnoriaTunnels);
            this.panelVelnoriaDevice.Controls.Add(this.labelVelnoriaVersionValue);
            this.panelVelnoriaDevice.Controls.Add(this.labelVelnoriaVersion);
            this.panelVelnoriaDevice.Controls.Add(this.buttonVelnoriaTunnel2);
            this.panelVelnoriaDevice.Controls.Add(this.labelVelnoriaSerialValue);
            this.panelVelnoriaDevice.Controls.Add(this.labelVelnoriaSerial);
            this.panelVelnoriaDevice.Controls.Add(this.labelVelnoriaIPAddressValue);
            this.panelVelnoriaDevice.Controls.Add(this.labelVelnoriaIPAddress);
            this.panelVelnoriaDevice.Controls.Add(this.labelVelnoriaMacAddressValue);
            this.panelVelnoriaDevice.Controls.Add(this.labelVelnoriaMacAddress);
            this.panelVelnoriaDevice.Controls.Add(this.labelVelnoriaSubnetValue);
            this.panelVelnoriaDevice.Controls.Add(this.labelVelnoriaSubnet);
            this.panelVelnoriaDevice.Controls.Add(this.labelVelnoriaDeviceNameValue);
            this.panelVelnoriaDevice.Controls.Add(this.labelVelnoriaDeviceName);
            this.panelVelnoriaDevice.Controls.Add(this.label20);
            this.panelVelnoriaDevice.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelVelnoriaDevice.Location = new System.Drawing.Point(3, 3);
            this.panelVelnoriaDevice.Name = "panelVelnoriaDevice";
            this.panelVelnoriaDevice.Size = new System.Drawing.Size(308, 297);
            this.panelVelnoriaDevice.TabIndex = 1;
            // 
            // labelVelnoriaNetModeValue
            // 
            this.labelVelnoriaNetModeValue.AutoSize = true;
            this.labelVelnoriaNetModeValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelVelnoriaNetModeValue.Location = new System.Drawing.Point(107, 100);
            this.labelVelnoriaNetModeValue.Name = "labelVelnoriaNetModeValue";
            this.labelVelnoriaNetModeValue.Size = new System.Drawing.Size(60, 13);
            this.labelVelnoriaNetModeValue.TabIndex = 27;
            this.labelVelnoriaNetModeValue.Text = "Unknown";
            // 
            // labelVelnoriaNetMode
            // 
            this.labelVelnoriaNetMode.AutoSize = true;
            this.labelVelnoriaNetMode.Location = new System.Drawing.Point(15, 100);
            this.labelVelnoriaNetMode.Name = "labelVelnoriaNetMode";
            this.labelVelnoriaNetMode.Size = new System.Drawing.Size(80, 13);
            this.labelVelnoriaNetMode.TabIndex = 26;
            this.labelVelnoriaNetMode.Text = "Network Mode:";
            // 
            // labelVelnoriaTunnel1
            // 
            this.labelVelnoriaTunnel1.AutoSize = true;
            this.labelVelnoriaTunnel1.Location = new System.Drawing.Point(15, 210);
            this.labelVelnoriaTunnel1.Name = "labelVelnoriaTunnel1";
            this.labelVelnoriaTunnel1.Size = new System.Drawing.Size(52, 13);
            this.labelVelnoriaTunnel1.TabIndex = 25;
            this.labelVelnoriaTunnel1.Text = "Tunnel 1:";
            // 
            // buttonVelnoriaTunnel1
            // 
            this.buttonVelnoriaTunnel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonVelnoriaTunnel1.Location = new System.Drawing.Point(230, 205);
            this.buttonVelnoriaTunnel1.Name = "buttonVelnoriaTunnel1";
            this.buttonVelnoriaTunnel1.Size = new System.Drawing.Size(75, 23);
            this.buttonVelnoriaTunnel1.TabIndex = 24;
            this.buttonVelnoriaTunnel1.Text = "Connect";
            this.buttonVelnoriaTunnel1.UseVisualStyleBackColor = true;
            this.buttonVelnoriaTunnel1.Click += new System.EventHandler(this.buttonVelnoriaTunnel1_Click);
            // 
            // labelVelnoriaTunnel2
            // 
            this.labelVelnoriaTunnel2.AutoSize = true;
            this.labelVelnoriaTunnel2.Location = new System.Drawing.Point(15, 239);
            this.labelVelnoriaTunnel2.Name = "labelVelnoriaTunnel2";
            this.labelVelnoriaTunnel2.Size = new System.Drawing.Size(52, 13);
            this.labelVelnoriaTunnel2.TabIndex = 22;
            this.labelVelnoriaTunnel2.Text = "Tunnel 2:";
            // 
            // labelVelnoriaTunnelsValue
            // 
            this.labelVelnoriaTunnelsValue.AutoSize = true;
            this.labelVelnoriaTunnelsValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelVelnoriaTunnelsValue.Location = new System.Drawing.Point(107, 180);
            this.labelVelnoriaTunnelsValue.Name = "labelVelnoriaTunnelsValue";
            this.labelVelnoriaTunnelsValue.Size = new System.Drawing.Size(14, 13);
            this.labelVelnoriaTunnelsValue.TabIndex = 21;
            this.labelVelnoriaTunnelsValue.Text = "0";
            // 
            // labelVelnoriaTunnels
            // 
            this.labelVelnoriaTunnels.AutoSize = true;
            this.labelVelnoriaTunnels.Location = new System.Drawing.Point(15, 180);
            this.labelVelnoriaTunnels.Name = "labelVelnoriaTunnels";
            this.labelVelnoriaTunnels.Size = new System.Drawing.Size(88, 13);
            this.labelVelnoriaTunnels.TabIndex = 20;
            this.labelVelnoriaTunnels.Text = "Number Of Ports:";
            // 
            // labelVelnoriaVersionValue
            // 
            this.labelVelnoriaVersionValue.AutoSize = true;
            this.labelVelnoriaVersionValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelVelnoriaVersionValue.Location = new System.Drawing.Point(107, 70);
            this.labelVelnoriaVersionValue.Name = "labelVelnoriaVersionValue";
            this.labelVelnoriaVersionValue.Size = new System.Drawing.Size(36, 13);
            this.labelVelnoriaVersionValue.TabIndex = 17;
            this.labelVelnoriaVersionValue.Text = "0.0.0";
            // 
            // labelVelnoriaVersion
            // 
            this.labelVelnoriaVersion.AutoSize = true;
            this.labelVelnoriaVersion.Location = new System.Drawing.Point(15, 70);
            this.labelVelnoriaVersion.Name = "labelVelnoriaVersion";
            this.labelVelnoriaVersion.Size = new System.Drawing.Size(90, 13);
            this.labelVelnoriaVersion.TabIndex = 16;
            this.labelVelnoriaVersion.Text = "Firmware Version:";
            // 
            // buttonVelnoriaTunnel2
            // 
            this.buttonVelnoriaTunnel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonVelnoriaTunnel2.Location = new System.Drawing.Point(230, 234);
            this.buttonVelnoriaTunnel2.Name = "buttonVelnoriaTunnel2";
            this.buttonVelnoriaTunnel2.Size = new System.Drawing.Size(75, 23);
            this.buttonVelnoriaTunnel2.TabIndex = 3;
            this.buttonVelnoriaTunnel2.Text = "Connect";
            this.buttonVelnoriaTunnel2.UseVisualStyleBackColor = true;
            this.buttonVelnoriaTunnel2.Click += new System.EventHandler(this.buttonVelnoriaTunnel2_Click);
            // 
            // labelVelnoriaSerialValue
            // 
            this.labelVelnoriaSerialValue.AutoSize = true;
            this.labelVelnoriaSerialValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelVelnoriaSerialValue.Location = new System.Drawing.Point(107, 50);
            this.labelVelnoriaSerialValue.Name = "labelVelnoriaSerialValue";
            this.labelVelnoriaSerialValue.Size = new System.Drawing.Size(67, 13);
            this.labelVelnoriaSerialValue.TabIndex = 10;
            this.labelVelnoriaSerialValue.Text = "0000.0000";
            // 
            // labelVelnoriaSerial
            // 
            this.labelVelnoriaSerial.AutoSize = true;
            this.labelVelnoriaSerial.Location = new System.Drawing.Point(15, 50);
            this.labelVelnoriaSerial.Name = "labelVelnoriaSerial";
            this.labelVelnoriaSerial.Size = new System.Drawing.Size(76, 13);
            this.labelVelnoriaSerial.TabIndex = 9;
            this.labelVelnoriaSerial.Text = "Serial Number:";
            // 
            // labelVelnoriaIPAddressValue
            // 
            this.labelVelnoriaIPAddressValue.AutoSize = true;
            this.labelVelnoriaIPAddressValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelVelnoriaIPAddressValue.Location = new System.Drawing.Point(107, 120);
            this.labelVelnoriaIPAddressValue.Name = "labelVelnoriaIPAddressValue";
            this.labelVelnoriaIPAddressValue.Size = new System.Drawing.Size(47, 13);
            this.labelVelnoriaIPAddressValue.TabIndex = 8;
            this.labelVelnoriaIPAddressValue.Text = "0.0.0.0";
            // 
            // labelVelnoriaIPAddress
            // 
            this.labelVelnoriaIPAddress.AutoSize = true;
            this.labelVelnoriaIPAddress.Location = new System.Drawing.Point(15, 120);
            this.labelVelnoriaIPAddress.Name = "labelVelnoriaIPAddress";
            this.labelVelnoriaIPAddress.Size = new System.Drawing.Size(61, 13);
            this.labelVelnoriaIPAddress.TabIndex = 7;
            this.labelVelnoriaIPAddress.Text = "IP Address:";
            // 
            // labelVelnoriaMacAddressValue
            // 
            this.labelVelnoriaMacAddressValue.AutoSize = true;
            this.labelVelnoriaMacAddressValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelVelnoriaMacAddressValue.Location = new System.Drawing.Point(107, 160);
            this.labelVelnoriaMacAddressValue.Name = "labelVelnoriaMacAddressValue";
            this.labelVelnoriaMacAddressValue.Size = new System.Drawing.Size(69, 13);
            this.labelVelnoriaMacAddressValue.TabIndex = 6;
            this.labelVelnoriaMacAddressValue.Text = "0.0.0.0.0.0";
            // 
            // labelVelnoriaMacAddress
            // 
            this.labelVelnoriaMacAddress.AutoSize = true;
            this.labelVelnoriaMacAddress.Location = new System.Drawing.Point(15, 160);
            this.labelVelnoriaMacAddress.Name = "labelVelnoriaMacAddress";
            this.labelVelnoriaMacAddress.Size = new System.Drawing.Size(74, 13);
            this.labelVelnoriaMacAddress.TabIndex = 5;
            this.labelVelnoriaMacAddress.Text = "MAC Address:";
            // 
            // labelVelnoriaSubnetValue
            // 
            this.labelVelnoriaSubnetValue.AutoSize = true;
            this.labelVelnoriaSubnetValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelVelnoriaSubnetValue.Location = new System.Drawing.Point(107, 140);
            this.labelVelnoriaSubnetValue.Name = "labelVelnoriaSubnetValue";
            this.labelVelnoriaSubnetValue.Size = new System.Drawing.Size(47, 13);
            this.labelVelnoriaSubnetValue.TabIndex = 4;
            this.labelVelnoriaSubnetValue.Text = "0.0.0.0";
            // 
            // labelVelnoriaSubnet
            // 
            this.labelVelnoriaSubnet.AutoSize = true;
            this.labelVelnoriaSubnet.Location = new System.Drawing.Point(15, 140);
            this.labelVelnoriaSubnet.Name = "labelVelnoriaSubnet";
            this.labelVelnoriaSubnet.Size = new System.Drawing.Size(73, 13);
            this.labelVelnoriaSubnet.TabIndex = 3;
            this.labelVelnoriaSubnet.Text = "Subnet Mask:";
            // 
            // labelVelnoriaDeviceNameValue
            // 
            this.labelVelnoriaDeviceNameValue.AutoSize = true;
            this.labelVelnoriaDeviceNameValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelVelnoriaDeviceNameValue.Location = new System.Drawing.Point(107, 30);
            this.labelVelnoriaDeviceNameValue.Name = "labelVelnoriaDeviceNameValue";
            this.labelVelnoriaDeviceNameValue.Size = new System.Drawing.Size(104, 13);
            this.labelVelnoriaDeviceNameValue.TabIndex = 2;
            this.labelVelnoriaDeviceNameValue.Text = "Unknown Device";
            // 
            // labelVelnoriaDeviceName
            // 
            this.labelVelnoriaDeviceName.AutoSize = true;
            this.labelVelnoriaDeviceName.Location = new System.Drawing.Point(15, 30);
            this.labelVelnoriaDeviceName.Name = "labelVelnoriaDeviceName";
            this.labelVelnoriaDeviceName.Size = new System.Drawing.Size(44, 13);
            this.labelVelnoriaDeviceName.TabIndex = 1;
            this.labelVelnoriaDeviceName.Text = "Device:";
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label20.Location = new System.Drawing.Point(3, 0);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(57, 17);
            this.label20.TabIndex = 0;
            this.label20.Text = "Device";
            // 
            // FormDevices
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(624, 391);
            this.Controls.Add(this.panelControl);
            this.Controls.Add(this.panelButtons);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(640, 430);
            this.Name = "FormDevices";
            this.Padding = new System.Windows.Forms.Padding(6, 3, 3, 3);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Velnoria Device Manager - Network Devices";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormDevices_FormClosing);
            this.Load += new System.EventHandler(this.FormDevices_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormDevices_KeyDown);
            this.panelButtons.ResumeLayout(false);
            this.panelControl.ResumeLayout(false);
            this.groupBoxDevices.ResumeLayout(false);
            this.panelControlList.ResumeLayout(false);
            this.panelControlDevices.ResumeLayout(false);
            this.tabControlDevices.ResumeLayout(false);
            this.tabPageDeviceClass.ResumeLayout(false);
            this.panelDeviceClass.ResumeLayout(false);
            this.panelDeviceClass.PerformLayout();
            this.tabPageLantronixDevice.ResumeLayout(false);
            this.panelLantronixDevice.ResumeLayout(false);
            this.panelLantronixDevice.PerformLayout();
            this.tabPageSearch.ResumeLayout(false);
            this.panelControlSearch.ResumeLayout(false);
            this.panelControlSearch.PerformLayout();
            this.tabPageVelnoria.ResumeLayout(false);
            this.panelVelnoriaDevice.ResumeLayout(false);
            this.panelVelnoriaDevice.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Timer timerSearch;
        private System.Windows.Forms.Button buttonSearch;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Button buttonReadPIB;
        private System.Windows.Forms.Panel panelButtons;
        private System.Windows.Forms.Panel panelControl;
        private System.Windows.Forms.GroupBox groupBoxDevices;
        private System.Windows.Forms.Panel panelControlList;
        private System.Windows.Forms.TreeView treeViewDevices;
        private System.Windows.Forms.Panel panelControlDevices;
        private System.Windows.Forms.TabControl tabControlDevices;
        private System.Windows.Forms.TabPage tabPageDeviceClass;
        private System.Windows.Forms.Panel panelDeviceClass;
        private System.Windows.Forms.Label labelDeviceClassTitle;
        private System.Windows.Forms.TabPage tabPageLantronixDevice;
        private System.Windows.Forms.Panel panelLantronixDevice;
        private System.Windows.Forms.TextBox textBoxSerialPort;
        private System.Windows.Forms.Label labelConnectPort;
        private System.Windows.Forms.Label labelDeviceClassValue;
        private System.Windows.Forms.Label labelDeviceClass;
        private System.Windows.Forms.Label labelDeviceFamilyValue;
        private System.Windows.Forms.Label labelDeviceFamily;
        private System.Windows.Forms.Label labelDeviceTypeValue;
        private System.Windows.Forms.Label labelDeviceType;
        private System.Windows.Forms.Button buttonDeviceConnect;
        private System.Windows.Forms.Label labelDeviceSerialValue;
        private System.Windows.Forms.Label labelDeviceSerial;
        private System.Windows.Forms.Label labelDeviceIPAddressValue;
        private System.Windows.Forms.Label labelDeviceIPAddress;
        private System.Windows.Forms.Label labelDeviceMACValue;
        private System.Windows.Forms.Label labelDeviceMAC;
        private System.Windows.Forms.Label labelDeviceNameValue;
        private System.Windows.Forms.Label labelDeviceName;
        private System.Windows.Forms.Label labelDeviceTitle;
        private System.Windows.Forms.TabPage tabPageSearch;
        private System.Windows.Forms.Panel panelControlSearch;
        private System.Windows.Forms.Label labelLantronixUtils;
        private System.Windows.Forms.Label labelSearch;
        private System.Windows.Forms.ProgressBar progressBarProgress;
        private System.Windows.Forms.TabPage tabPageVelnoria;
        private System.Windows.Forms.Panel panelVelnoriaDevice;
        private System.Windows.Forms.Label labelVelnoriaTunnel2;
        private System.Windows.Forms.Label labelVelnoriaTunnelsValue;
        private System.Windows.Forms.Label labelVelnoriaTunnels;
        private System.Windows.Forms.Label labelVelnoriaVersionValue;
        private System.Windows.Forms.Label labelVelnoriaVersion;
        private System.Windows.Forms.Button buttonVelnoriaTunnel2;
        private System.Windows.Forms.Label labelVelnoriaSerialValue;
        private System.Windows.Forms.Label labelVelnoriaSerial;
        private System.Windows.Forms.Label labelVelnoriaIPAddressValue;
        private System.Windows.Forms.Label labelVelnoriaIPAddress;
        private System.Windows.Forms.Label labelVelnoriaMacAddressValue;
        private System.Windows.Forms.Label labelVelnoriaMacAddress;
        private System.Windows.Forms.Label labelVelnoriaSubnetValue;
        private System.Windows.Forms.Label labelVelnoriaSubnet;
        private System.Windows.Forms.Label labelVelnoriaDeviceNameValue;
        private System.Windows.Forms.Label labelVelnoriaDeviceName;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label labelDevicePortsValue;
        private System.Windows.Forms.Label labelDevicePorts;
        private System.Windows.Forms.Label labelVelnoriaTunnel1;
        private System.Windows.Forms.Button buttonVelnoriaTunnel1;
        private System.Windows.Forms.Label labelVelnoriaNetModeValue;
        private System.Windows.Forms.Label labelVelnoriaNetMode;
    }
}
