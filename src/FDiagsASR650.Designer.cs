namespace DeviceMan
{
    partial class FDiagsASR650
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.panelReader = new System.Windows.Forms.Panel();
            this.labelActiveAntennas = new System.Windows.Forms.Label();
            this.labelModuleType = new System.Windows.Forms.Label();
            this.labelMUXType = new System.Windows.Forms.Label();
            this.labelSerialNumber = new System.Windows.Forms.Label();
            this.dataGridViewDiags = new System.Windows.Forms.DataGridView();
            this.columnAntenna = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnStatus = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnAmplitude = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnPhase = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnCP = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnImpedance = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnHDXLevel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnFDXLevel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.labelStatus = new System.Windows.Forms.Label();
            this.buttonClose = new System.Windows.Forms.Button();
            this.panelReader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewDiags)).BeginInit();
            this.panelBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelReader
            // 
            this.panelReader.Controls.Add(this.labelActiveAntennas);
            this.panelReader.Controls.Add(this.labelModuleType);
            this.panelReader.Controls.Add(this.labelMUXType);
            this.panelReader.Controls.Add(this.labelSerialNumber);
            this.panelReader.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelReader.Location = new System.Drawing.Point(0, 0);
            this.panelReader.Name = "panelReader";
            this.panelReader.Size = new System.Drawing.Size(684, 30);
            this.panelReader.TabIndex = 0;
            // 
            // labelActiveAntennas
            // 
            this.labelActiveAntennas.Location = new System.Drawing.Point(468, 8);
            this.labelActiveAntennas.Name = "labelActiveAntennas";
            this.labelActiveAntennas.Size = new System.Drawing.Size(208, 16);
            this.labelActiveAntennas.TabIndex = 3;
            // 
            // labelModuleType
            // 
            this.labelModuleType.Location = new System.Drawing.Point(320, 8);
            this.labelModuleType.Name = "labelModuleType";
            this.labelModuleType.Size = new System.Drawing.Size(140, 16);
            this.labelModuleType.TabIndex = 2;
            // 
            // labelMUXType
            // 
            this.labelMUXType.Location = new System.Drawing.Point(172, 8);
            this.labelMUXType.Name = "labelMUXType";
            this.labelMUXType.Size = new System.Drawing.Size(140, 16);
            this.labelMUXType.TabIndex = 1;
            // 
            // labelSerialNumber
            // 
            this.labelSerialNumber.Location = new System.Drawing.Point(8, 8);
            this.labelSerialNumber.Name = "labelSerialNumber";
            this.labelSerialNumber.Size = new System.Drawing.Size(156, 16);
            this.labelSerialNumber.TabIndex = 0;
            // 
            // dataGridViewDiags
            // 
            this.dataGridViewDiags.AllowUserToAddRows = false;
            this.dataGridViewDiags.AllowUserToDeleteRows = false;
            this.dataGridViewDiags.AllowUserToResizeRows = false;
            this.dataGridViewDiags.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewDiags.BackgroundColor = System.Drawing.Color.White;
            this.dataGridViewDiags.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewDiags.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.columnAntenna,
            this.columnStatus,
            this.columnAmplitude,
            this.columnPhase,
            this.columnCP,
            this.columnImpedance,
            this.columnHDXLevel,
            this.columnFDXLevel});
            this.dataGridViewDiags.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewDiags.Location = new System.Drawing.Point(0, 30);
            this.dataGridViewDiags.Name = "dataGridViewDiags";
            this.dataGridViewDiags.ReadOnly = true;
            this.dataGridViewDiags.RowHeadersVisible = false;
            this.dataGridViewDiags.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewDiags.Size = new System.Drawing.Size(684, 291);
            this.dataGridViewDiags.TabIndex = 1;
            // 
            // columnAntenna
            // 
            this.columnAntenna.HeaderText = "Antenna";
            this.columnAntenna.Name = "columnAntenna";
            this.columnAntenna.ReadOnly = true;
            // 
            // columnStatus
            // 
            this.columnStatus.HeaderText = "Status";
            this.columnStatus.Name = "columnStatus";
            this.columnStatus.ReadOnly = true;
            // 
            // columnAmplitude
            // 
            this.columnAmplitude.HeaderText = "Amplitude";
            this.columnAmplitude.Name = "columnAmplitude";
            this.columnAmplitude.ReadOnly = true;
            // 
            // columnPhase
            // 
            this.columnPhase.HeaderText = "Phase";
            this.columnPhase.Name = "columnPhase";
            this.columnPhase.ReadOnly = true;
            // 
            // columnCP
            // 
            this.columnCP.HeaderText = "CP";
            this.columnCP.Name = "columnCP";
            this.columnCP.ReadOnly = true;
            // 
            // columnImpedance
            // 
            this.columnImpedance.HeaderText = "Impedance";
            this.columnImpedance.Name = "columnImpedance";
            this.columnImpedance.ReadOnly = true;
            // 
            // columnHDXLevel
            // 
            this.columnHDXLevel.HeaderText = "HDX Level";
            this.columnHDXLevel.Name = "columnHDXLevel";
            this.columnHDXLevel.ReadOnly = true;
            // 
            // columnFDXLevel
            // 
            this.columnFDXLevel.HeaderText = "FDX-B Level";
            this.columnFDXLevel.Name = "columnFDXLevel";
            this.columnFDXLevel.ReadOnly = true;
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.labelStatus);
            this.panelBottom.Controls.Add(this.buttonClose);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(0, 321);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(684, 40);
            this.panelBottom.TabIndex = 2;
            // 
            // labelStatus
            // 
            this.labelStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelStatus.Location = new System.Drawing.Point(8, 12);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(580, 16);
            this.labelStatus.TabIndex = 0;
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.Location = new System.Drawing.Point(597, 8);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.TabIndex = 1;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // FDiagsASR650
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(684, 361);
            this.Controls.Add(this.dataGridViewDiags);
            this.Controls.Add(this.panelBottom);
            this.Controls.Add(this.panelReader);
            this.MinimumSize = new System.Drawing.Size(480, 240);
            this.Name = "FDiagsASR650";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ASR650 Antenna Diagnostics";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FDiagsASR650_FormClosing);
            this.panelReader.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewDiags)).EndInit();
            this.panelBottom.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelReader;
        private System.Windows.Forms.Label labelSerialNumber;
        private System.Windows.Forms.Label labelMUXType;
        private System.Windows.Forms.Label labelModuleType;
        private System.Windows.Forms.Label labelActiveAntennas;
        private System.Windows.Forms.DataGridView dataGridViewDiags;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnAntenna;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnStatus;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnAmplitude;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnPhase;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnCP;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnImpedance;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnHDXLevel;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnFDXLevel;
        private System.Windows.Forms.Panel panelBottom;
        private System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.Button buttonClose;
    }
}
