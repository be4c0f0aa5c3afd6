namespace DeviceMan
{
    partial class FormBluetooth
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        public string BLE_FullName = "";

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormBluetooth));
            this.panelMain = new System.Windows.Forms.Panel();
            this.panelCentral = new System.Windows.Forms.Panel();
            this.splitContainerDevices = new System.Windows.Forms.SplitContainer();
            this.panelDevices = new System.Windows.Forms.Panel();
            this.dataGridView = new System.Windows.Forms.DataGridView();
            this.contextMenuStripDevices = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.connectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.propertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panelStatus = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.checkBoxClassic = new System.Windows.Forms.CheckBox();
            this.checkBoxBLE = new System.Windows.Forms.CheckBox();
            this.pictureBoxSearching = new System.Windows.Forms.PictureBox();
            this.labelStatus = new System.Windows.Forms.Label();
            this.panelMessages = new System.Windows.Forms.Panel();
            this.listBoxMessages = new System.Windows.Forms.ListBox();
            this.timerSystem = new System.Windows.Forms.Timer(this.components);
            this.panelMain.SuspendLayout();
            this.panelCentral.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerDevices)).BeginInit();
            this.splitContainerDevices.Panel1.SuspendLayout();
            this.splitContainerDevices.Panel2.SuspendLayout();
            this.splitContainerDevices.SuspendLayout();
            this.panelDevices.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.contextMenuStripDevices.SuspendLayout();
            this.panelStatus.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSearching)).BeginInit();
            this.panelMessages.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelMain
            // 
            this.panelMain.Controls.Add(this.panelCentral);
            this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMain.Location = new System.Drawing.Point(0, 0);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new System.Drawing.Size(620, 517);
            this.panelMain.TabIndex = 0;
            // 
            // panelCentral
            // 
            this.panelCentral.Controls.Add(this.splitContainerDevices);
            this.panelCentral.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelCentral.Location = new System.Drawing.Point(0, 0);
            this.panelCentral.Name = "panelCentral";
            this.panelCentral.Size = new System.Drawing.Size(620, 517);
            this.panelCentral.TabIndex = 1;
            // 
            // splitContainerDevices
            // 
            this.splitContainerDevices.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerDevices.Location = new System.Drawing.Point(0, 0);
            this.splitContainerDevices.Name = "splitContainerDevices";
            this.splitContainerDevices.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainerDevices.Panel1
            // 
            this.splitContainerDevices.Panel1.Controls.Add(this.panelDevices);
            // 
            // splitContainerDevices.Panel2
            // 
            this.splitContainerDevices.Panel2.Controls.Add(this.panelMessages);
            this.splitContainerDevices.Size = new System.Drawing.Size(620, 517);
            this.splitContainerDevices.SplitterDistance = 375;
            this.splitContainerDevices.TabIndex = 0;
            // 
            // panelDevices
            // 
            this.panelDevices.Controls.Add(this.dataGridView);
            this.panelDevices.Controls.Add(this.panelStatus);
            this.panelDevices.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDevices.Location = new System.Drawing.Point(0, 0);
            this.panelDevices.Name = "panelDevices";
            this.panelDevices.Padding = new System.Windows.Forms.Padding(8, 8, 8, 2);
            this.panelDevices.Size = new System.Drawing.Size(620, 375);
            this.panelDevices.TabIndex = 0;
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AllowUserToResizeRows = false;
            this.dataGridView.BackgroundColor = System.Drawing.Color.White;
            this.dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dataGridView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView.ColumnHeadersVisible = false;
            this.dataGridView.ContextMenuStrip = this.contextMenuStripDevices;
            this.dataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dataGridView.Location = new System.Drawing.Point(8, 29);
            this.dataGridView.MultiSelect = false;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.ReadOnly = true;
            this.dataGridView.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dataGridView.RowHeadersVisible = false;
            this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.Size = new System.Drawing.Size(604, 344);
            this.dataGridView.TabIndex = 2;
            this.dataGridView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.dataGridView_MouseDoubleClick);
            // 
            // contextMenuStripDevices
            // 
            this.contextMenuStripDevices.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.connectToolStripMenuItem,
            this.toolStripSeparator1,
            this.propertiesToolStripMenuItem});
            this.contextMenuStripDevices.Name = "contextMenuStripDevices";
            this.contextMenuStripDevices.Size = new System.Drawing.Size(137, 54);
            // 
            // connectToolStripMenuItem
            // 
            this.connectToolStripMenuItem.Name = "connectToolStripMenuItem";
            this.connectToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.connectToolStripMenuItem.Text = "Connect";
            this.connectToolStripMenuItem.Click += new System.EventHandler(this.connectToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(133, 6);
            // 
            // propertiesToolStripMenuItem
            // 
            this.propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
            this.propertiesToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.propertiesToolStripMenuItem.Text = "Properties";
            this.propertiesToolStripMenuItem.Click += new System.EventHandler(this.propertiesToolStripMenuItem_Click);
            // 
            // panelStatus
            // 
            this.panelStatus.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.panelStatus.Controls.Add(this.panel1);
            this.panelStatus.Controls.Add(this.pictureBoxSearching);
            this.panelStatus.Controls.Add(this.labelStatus);
            this.panelStatus.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelStatus.Location = new System.Drawing.Point(8, 8);
            this.panelStatus.Name = "panelStatus";
            this.panelStatus.Size = new System.Drawing.Size(604, 21);
            this.panelStatus.TabIndex = 1;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.checkBoxClassic);
            this.panel1.Controls.Add(this.checkBoxBLE);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel1.Location = new System.Drawing.Point(448, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(156, 21);
            this.panel1.TabIndex = 3;
            // 
            // checkBoxClassic
            // 
            this.checkBoxClassic.AutoSize = true;
            this.checkBoxClassic.Checked = true;
            this.checkBoxClassic.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxClassic.Dock = System.Windows.Forms.DockStyle.Right;
            this.checkBoxClassic.Location = new System.Drawing.Point(51, 0);
            this.checkBoxClassic.Name = "checkBoxClassic";
            this.checkBoxClassic.Size = new System.Drawing.Size(59, 21);
            this.checkBoxClassic.TabIndex = 0;
            this.checkBoxClassic.Text = "Classic";
            this.checkBoxClassic.UseVisualStyleBackColor = true;
            this.checkBoxClassic.CheckedChanged += new System.EventHandler(this.checkBoxClassic_CheckedChanged);
            // 
            // checkBoxBLE
            // 
            this.checkBoxBLE.AutoSize = true;
            this.checkBoxBLE.Dock = System.Windows.Forms.DockStyle.Right;
            this.checkBoxBLE.Location = new System.Drawing.Point(110, 0);
            this.checkBoxBLE.Name = "checkBoxBLE";
            this.checkBoxBLE.Size = new System.Drawing.Size(46, 21);
            this.checkBoxBLE.TabIndex = 1;
            this.checkBoxBLE.Text = "BLE";
            this.checkBoxBLE.UseVisualStyleBackColor = true;
            this.checkBoxBLE.CheckedChanged += new System.EventHandler(this.checkBoxBLE_CheckedChanged);
            // 
            // pictureBoxSearching
            // 
            this.pictureBoxSearching.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxSearching.Dock = System.Windows.Forms.DockStyle.Left;
            this.pictureBoxSearching.Location = new System.Drawing.Point(232, 0);
            this.pictureBoxSearching.Name = "pictureBoxSearching";
            this.pictureBoxSearching.Size = new System.Drawing.Size(204, 21);
            this.pictureBoxSearching.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxSearching.TabIndex = 2;
            this.pictureBoxSearching.TabStop = false;
            // 
            // labelStatus
            // 
            this.labelStatus.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelStatus.Location = new System.Drawing.Point(0, 0);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(232, 21);
            this.labelStatus.TabIndex = 0;
            this.labelStatus.Text = "Connection Status";
            this.labelStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelMessages
            // 
            this.panelMessages.Controls.Add(this.listBoxMessages);
            this.panelMessages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMessages.Location = new System.Drawing.Point(0, 0);
            this.panelMessages.Name = "panelMessages";
            this.panelMessages.Padding = new System.Windows.Forms.Padding(8, 2, 8, 8);
            this.panelMessages.Size = new System.Drawing.Size(620, 138);
            this.panelMessages.TabIndex = 0;
            // 
            // listBoxMessages
            // 
            this.listBoxMessages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBoxMessages.FormattingEnabled = true;
            this.listBoxMessages.Location = new System.Drawing.Point(8, 2);
            this.listBoxMessages.Name = "listBoxMessages";
            this.listBoxMessages.Size = new System.Drawing.Size(604, 128);
            this.listBoxMessages.TabIndex = 0;
            // 
            // timerSystem
            // 
            this.timerSystem.Tick += new System.EventHandler(this.timerSystem_Tick);
            // 
            // FormBluetooth
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(620, 517);
            this.Controls.Add(this.panelMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormBluetooth";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Velnoria Device Manager - Bluetooth";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormBluetooth_FormClosing);
            this.Load += new System.EventHandler(this.FormBluetooth_Load);
            this.panelMain.ResumeLayout(false);
            this.panelCentral.ResumeLayout(false);
            this.splitContainerDevices.Panel1.ResumeLayout(false);
            this.splitContainerDevices.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerDevices)).EndInit();
            this.splitContainerDevices.ResumeLayout(false);
            this.panelDevices.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.contextMenuStripDevices.ResumeLayout(false);
            this.panelStatus.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSearching)).EndInit();
            this.panelMessages.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.Panel panelCentral;
        private System.Windows.Forms.Timer timerSystem;
        private System.Windows.Forms.SplitContainer splitContainerDevices;
        private System.Windows.Forms.Panel panelDevices;
        private System.Windows.Forms.Panel panelMessages;
        private System.Windows.Forms.ListBox listBoxMessages;
        private System.Windows.Forms.Panel panelStatus;
        private System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripDevices;
        private System.Windows.Forms.ToolStripMenuItem connectToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem propertiesToolStripMenuItem;
        private System.Windows.Forms.PictureBox pictureBoxSearching;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckBox checkBoxClassic;
        private System.Windows.Forms.DataGridView dataGridView;
        private System.Windows.Forms.CheckBox checkBoxBLE;
    }
}
