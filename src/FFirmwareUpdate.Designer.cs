namespace DeviceMan
{
    partial class FFirmwareUpdate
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
            this.groupBoxPresent = new System.Windows.Forms.GroupBox();
            this.listViewPresent = new System.Windows.Forms.ListView();
            this.columnHeaderPresentFirmware = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeaderPresentStatus = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.groupBoxUpdates = new System.Windows.Forms.GroupBox();
            this.listViewUpdates = new System.Windows.Forms.ListView();
            this.columnHeaderUpdateDescription = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeaderUpdateFile = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.groupBoxFile = new System.Windows.Forms.GroupBox();
            this.labelFileStatus = new System.Windows.Forms.Label();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.textBoxFile = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.groupBoxPresent.SuspendLayout();
            this.groupBoxUpdates.SuspendLayout();
            this.groupBoxFile.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxPresent
            // 
            this.groupBoxPresent.Controls.Add(this.listViewPresent);
            this.groupBoxPresent.Location = new System.Drawing.Point(12, 12);
            this.groupBoxPresent.Name = "groupBoxPresent";
            this.groupBoxPresent.Padding = new System.Windows.Forms.Padding(8);
            this.groupBoxPresent.Size = new System.Drawing.Size(520, 110);
            this.groupBoxPresent.TabIndex = 0;
            this.groupBoxPresent.TabStop = false;
            this.groupBoxPresent.Text = "Present Firmware";
            // 
            // listViewPresent
            // 
            this.listViewPresent.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderPresentFirmware,
            this.columnHeaderPresentStatus});
            this.listViewPresent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewPresent.FullRowSelect = true;
            this.listViewPresent.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewPresent.HideSelection = false;
            this.listViewPresent.Location = new System.Drawing.Point(8, 21);
            this.listViewPresent.MultiSelect = false;
            this.listViewPresent.Name = "listViewPresent";
            this.listViewPresent.Size = new System.Drawing.Size(504, 81);
            this.listViewPresent.TabIndex = 0;
            this.listViewPresent.UseCompatibleStateImageBehavior = false;
            this.listViewPresent.View = System.Windows.Forms.View.Details;
            // 
            // columnHeaderPresentFirmware
            // 
            this.columnHeaderPresentFirmware.Text = "Firmware";
            this.columnHeaderPresentFirmware.Width = 360;
            // 
            // columnHeaderPresentStatus
            // 
            this.columnHeaderPresentStatus.Text = "Status";
            this.columnHeaderPresentStatus.Width = 120;
            // 
            // groupBoxUpdates
            // 
            this.groupBoxUpdates.Controls.Add(this.listViewUpdates);
            this.groupBoxUpdates.Location = new System.Drawing.Point(12, 128);
            this.groupBoxUpdates.Name = "groupBoxUpdates";
            this.groupBoxUpdates.Padding = new System.Windows.Forms.Padding(8);
            this.groupBoxUpdates.Size = new System.Drawing.Size(520, 140);
            this.groupBoxUpdates.TabIndex = 1;
            this.groupBoxUpdates.TabStop = false;
            this.groupBoxUpdates.Text = "Available Updates";
            // 
            // listViewUpdates
            // 
            this.listViewUpdates.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderUpdateDescription,
            this.columnHeaderUpdateFile});
            this.listViewUpdates.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewUpdates.FullRowSelect = true;
            this.listViewUpdates.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewUpdates.HideSelection = false;
            this.listViewUpdates.Location = new System.Drawing.Point(8, 21);
            this.listViewUpdates.MultiSelect = false;
            this.listViewUpdates.Name = "listViewUpdates";
            this.listViewUpdates.Size = new System.Drawing.Size(504, 111);
            this.listViewUpdates.TabIndex = 0;
            this.listViewUpdates.UseCompatibleStateImageBehavior = false;
            this.listViewUpdates.View = System.Windows.Forms.View.Details;
            this.listViewUpdates.SelectedIndexChanged += new System.EventHandler(this.listViewUpdates_SelectedIndexChanged);
            // 
            // columnHeaderUpdateDescription
            // 
            this.columnHeaderUpdateDescription.Text = "Update";
            this.columnHeaderUpdateDescription.Width = 300;
            // 
            // columnHeaderUpdateFile
            // 
            this.columnHeaderUpdateFile.Text = "File";
            this.columnHeaderUpdateFile.Width = 180;
            // 
            // groupBoxFile
            // 
            this.groupBoxFile.Controls.Add(this.labelFileStatus);
            this.groupBoxFile.Controls.Add(this.buttonBrowse);
            this.groupBoxFile.Controls.Add(this.textBoxFile);
            this.groupBoxFile.Location = new System.Drawing.Point(12, 274);
            this.groupBoxFile.Name = "groupBoxFile";
            this.groupBoxFile.Size = new System.Drawing.Size(520, 76);
            this.groupBoxFile.TabIndex = 2;
            this.groupBoxFile.TabStop = false;
            this.groupBoxFile.Text = "Selected Firmware File";
            // 
            // labelFileStatus
            // 
            this.labelFileStatus.Location = new System.Drawing.Point(8, 48);
            this.labelFileStatus.Name = "labelFileStatus";
            this.labelFileStatus.Size = new System.Drawing.Size(504, 20);
            this.labelFileStatus.TabIndex = 2;
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Location = new System.Drawing.Point(437, 20);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size(75, 23);
            this.buttonBrowse.TabIndex = 1;
            this.buttonBrowse.Text = "Browse...";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // textBoxFile
            // 
            this.textBoxFile.Location = new System.Drawing.Point(8, 22);
            this.textBoxFile.Name = "textBoxFile";
            this.textBoxFile.ReadOnly = true;
            this.textBoxFile.Size = new System.Drawing.Size(423, 20);
            this.textBoxFile.TabIndex = 0;
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(376, 360);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Text = "Update";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(457, 360);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // FFirmwareUpdate
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(544, 395);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.groupBoxFile);
            this.Controls.Add(this.groupBoxUpdates);
            this.Controls.Add(this.groupBoxPresent);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FFirmwareUpdate";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "FFirmwareUpdate";
            this.Load += new System.EventHandler(this.FFirmwareUpdate_Load);
            this.groupBoxPresent.ResumeLayout(false);
            this.groupBoxUpdates.ResumeLayout(false);
            this.groupBoxFile.ResumeLayout(false);
            this.groupBoxFile.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxPresent;
        private System.Windows.Forms.ListView listViewPresent;
        private System.Windows.Forms.ColumnHeader columnHeaderPresentFirmware;
        private System.Windows.Forms.ColumnHeader columnHeaderPresentStatus;
        private System.Windows.Forms.GroupBox groupBoxUpdates;
        private System.Windows.Forms.ListView listViewUpdates;
        private System.Windows.Forms.ColumnHeader columnHeaderUpdateDescription;
        private System.Windows.Forms.ColumnHeader columnHeaderUpdateFile;
        private System.Windows.Forms.GroupBox groupBoxFile;
        private System.Windows.Forms.TextBox textBoxFile;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.Label labelFileStatus;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
    }
}
