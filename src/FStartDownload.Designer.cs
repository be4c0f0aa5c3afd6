namespace DeviceMan
{
    partial class FStartDownload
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
            this.groupBoxOptions = new System.Windows.Forms.GroupBox();
            this.checkBoxModemConnection = new System.Windows.Forms.CheckBox();
            this.checkBoxDownloadTestTags = new System.Windows.Forms.CheckBox();
            this.checkBoxDownloadDuplicates = new System.Windows.Forms.CheckBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.groupBoxOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxOptions
            // 
            this.groupBoxOptions.Controls.Add(this.checkBoxModemConnection);
            this.groupBoxOptions.Controls.Add(this.checkBoxDownloadTestTags);
            this.groupBoxOptions.Controls.Add(this.checkBoxDownloadDuplicates);
            this.groupBoxOptions.Location = new System.Drawing.Point(12, 12);
            this.groupBoxOptions.Name = "groupBoxOptions";
            this.groupBoxOptions.Size = new System.Drawing.Size(280, 100);
            this.groupBoxOptions.TabIndex = 0;
            this.groupBoxOptions.TabStop = false;
            this.groupBoxOptions.Text = "Download Options";
            // 
            // checkBoxModemConnection
            // 
            this.checkBoxModemConnection.AutoSize = true;
            this.checkBoxModemConnection.Location = new System.Drawing.Point(12, 70);
            this.checkBoxModemConnection.Name = "checkBoxModemConnection";
            this.checkBoxModemConnection.Size = new System.Drawing.Size(116, 17);
            this.checkBoxModemConnection.TabIndex = 2;
            this.checkBoxModemConnection.Text = "Modem connection";
            this.checkBoxModemConnection.UseVisualStyleBackColor = true;
            // 
            // checkBoxDownloadTestTags
            // 
            this.checkBoxDownloadTestTags.AutoSize = true;
            this.checkBoxDownloadTestTags.Location = new System.Drawing.Point(12, 46);
            this.checkBoxDownloadTestTags.Name = "checkBoxDownloadTestTags";
            this.checkBoxDownloadTestTags.Size = new System.Drawing.Size(118, 17);
            this.checkBoxDownloadTestTags.TabIndex = 1;
            this.checkBoxDownloadTestTags.Text = "Download test tags";
            this.checkBoxDownloadTestTags.UseVisualStyleBackColor = true;
            // 
            // checkBoxDownloadDuplicates
            // 
            this.checkBoxDownloadDuplicates.AutoSize = true;
            this.checkBoxDownloadDuplicates.Location = new System.Drawing.Point(12, 22);
            this.checkBoxDownloadDuplicates.Name = "checkBoxDownloadDuplicates";
            this.checkBoxDownloadDuplicates.Size = new System.Drawing.Size(124, 17);
            this.checkBoxDownloadDuplicates.TabIndex = 0;
            this.checkBoxDownloadDuplicates.Text = "Download duplicates";
            this.checkBoxDownloadDuplicates.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(136, 124);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "Start";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(217, 124);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // FStartDownload
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(304, 159);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.groupBoxOptions);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FStartDownload";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "FStartDownload";
            this.groupBoxOptions.ResumeLayout(false);
            this.groupBoxOptions.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxOptions;
        private System.Windows.Forms.CheckBox checkBoxDownloadDuplicates;
        private System.Windows.Forms.CheckBox checkBoxDownloadTestTags;
        private System.Windows.Forms.CheckBox checkBoxModemConnection;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
    }
}
