namespace DeviceMan
{
    partial class FSignalASR650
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
            this.panelParams = new System.Windows.Forms.Panel();
            this.labelSerialNumber = new System.Windows.Forms.Label();
            this.numericUpDownOffset = new System.Windows.Forms.NumericUpDown();
            this.labelOffset = new System.Windows.Forms.Label();
            this.numericUpDownZoom = new System.Windows.Forms.NumericUpDown();
            this.labelZoom = new System.Windows.Forms.Label();
            this.comboBoxAntenna = new System.Windows.Forms.ComboBox();
            this.labelAntenna = new System.Windows.Forms.Label();
            this.pictureBoxSignal = new System.Windows.Forms.PictureBox();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.labelStatus = new System.Windows.Forms.Label();
            this.buttonClose = new System.Windows.Forms.Button();
            this.panelParams.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOffset)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownZoom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSignal)).BeginInit();
            this.panelBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelParams
            // 
            this.panelParams.Controls.Add(this.labelSerialNumber);
            this.panelParams.Controls.Add(this.numericUpDownOffset);
            this.panelParams.Controls.Add(this.labelOffset);
            this.panelParams.Controls.Add(this.numericUpDownZoom);
            this.panelParams.Controls.Add(this.labelZoom);
            this.panelParams.Controls.Add(this.comboBoxAntenna);
            this.panelParams.Controls.Add(this.labelAntenna);
            this.panelParams.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelParams.Location = new System.Drawing.Point(0, 0);
            this.panelParams.Name = "panelParams";
            this.panelParams.Size = new System.Drawing.Size(684, 36);
            this.panelParams.TabIndex = 0;
            // 
            // labelSerialNumber
            // 
            this.labelSerialNumber.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelSerialNumber.Location = new System.Drawing.Point(476, 11);
            this.labelSerialNumber.Name = "labelSerialNumber";
            this.labelSerialNumber.Size = new System.Drawing.Size(200, 16);
            this.labelSerialNumber.TabIndex = 6;
            this.labelSerialNumber.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // numericUpDownOffset
            // 
            this.numericUpDownOffset.Location = new System.Drawing.Point(318, 8);
            this.numericUpDownOffset.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.numericUpDownOffset.Name = "numericUpDownOffset";
            this.numericUpDownOffset.Size = new System.Drawing.Size(70, 20);
            this.numericUpDownOffset.TabIndex = 5;
            // 
            // labelOffset
            // 
            this.labelOffset.Location = new System.Drawing.Point(268, 11);
            this.labelOffset.Name = "labelOffset";
            this.labelOffset.Size = new System.Drawing.Size(48, 16);
            this.labelOffset.TabIndex = 4;
            this.labelOffset.Text = "Offset:";
            // 
            // numericUpDownZoom
            // 
            this.numericUpDownZoom.Location = new System.Drawing.Point(198, 8);
            this.numericUpDownZoom.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.numericUpDownZoom.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownZoom.Name = "numericUpDownZoom";
            this.numericUpDownZoom.Size = new System.Drawing.Size(56, 20);
            this.numericUpDownZoom.TabIndex = 3;
            this.numericUpDownZoom.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // labelZoom
            // 
            this.labelZoom.Location = new System.Drawing.Point(154, 11);
            this.labelZoom.Name = "labelZoom";
            this.labelZoom.Size = new System.Drawing.Size(42, 16);
            this.labelZoom.TabIndex = 2;
            this.labelZoom.Text = "Zoom:";
            // 
            // comboBoxAntenna
            // 
            this.comboBoxAntenna.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAntenna.Location = new System.Drawing.Point(66, 8);
            this.comboBoxAntenna.Name = "comboBoxAntenna";
            this.comboBoxAntenna.Size = new System.Drawing.Size(72, 21);
            this.comboBoxAntenna.TabIndex = 1;
            // 
            // labelAntenna
            // 
            this.labelAntenna.Location = new System.Drawing.Point(8, 11);
            this.labelAntenna.Name = "labelAntenna";
            this.labelAntenna.Size = new System.Drawing.Size(56, 16);
            this.labelAntenna.TabIndex = 0;
            this.labelAntenna.Text = "Antenna:";
            // 
            // pictureBoxSignal
            // 
            this.pictureBoxSignal.BackColor = System.Drawing.Color.White;
            this.pictureBoxSignal.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pictureBoxSignal.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBoxSignal.Location = new System.Drawing.Point(0, 36);
            this.pictureBoxSignal.Name = "pictureBoxSignal";
            this.pictureBoxSignal.Size = new System.Drawing.Size(684, 285);
            this.pictureBoxSignal.TabIndex = 1;
            this.pictureBoxSignal.TabStop = false;
            this.pictureBoxSignal.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxSignal_Paint);
            this.pictureBoxSignal.Resize += new System.EventHandler(this.pictureBoxSignal_Resize);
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
            // FSignalASR650
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(684, 361);
            this.Controls.Add(this.pictureBoxSignal);
            this.Controls.Add(this.panelBottom);
            this.Controls.Add(this.panelParams);
            this.MinimumSize = new System.Drawing.Size(480, 240);
            this.Name = "FSignalASR650";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ASR650 FDX-B Signal Level";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FSignalASR650_FormClosing);
            this.panelParams.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOffset)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownZoom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSignal)).EndInit();
            this.panelBottom.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelParams;
        private System.Windows.Forms.Label labelAntenna;
        private System.Windows.Forms.ComboBox comboBoxAntenna;
        private System.Windows.Forms.Label labelZoom;
        private System.Windows.Forms.NumericUpDown numericUpDownZoom;
        private System.Windows.Forms.Label labelOffset;
        private System.Windows.Forms.NumericUpDown numericUpDownOffset;
        private System.Windows.Forms.Label labelSerialNumber;
        private System.Windows.Forms.PictureBox pictureBoxSignal;
        private System.Windows.Forms.Panel panelBottom;
        private System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.Button buttonClose;
    }
}
