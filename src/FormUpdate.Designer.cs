namespace DeviceMan
{
    partial class FormUpdate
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
            this.labelVersion = new System.Windows.Forms.Label();
            this.labelInstaller = new System.Windows.Forms.Label();
            this.linkLabelInstallation = new System.Windows.Forms.LinkLabel();
            this.buttonClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelVersion
            // 
            this.labelVersion.Location = new System.Drawing.Point(12, 12);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(456, 20);
            this.labelVersion.TabIndex = 0;
            this.labelVersion.Text = "Version";
            // 
            // labelInstaller
            // 
            this.labelInstaller.Location = new System.Drawing.Point(12, 38);
            this.labelInstaller.Name = "labelInstaller";
            this.labelInstaller.Size = new System.Drawing.Size(456, 32);
            this.labelInstaller.TabIndex = 1;
            this.labelInstaller.Text = "Installer";
            // 
            // linkLabelInstallation
            // 
            this.linkLabelInstallation.Location = new System.Drawing.Point(12, 74);
            this.linkLabelInstallation.Name = "linkLabelInstallation";
            this.linkLabelInstallation.Size = new System.Drawing.Size(456, 20);
            this.linkLabelInstallation.TabIndex = 2;
            this.linkLabelInstallation.TabStop = true;
            this.linkLabelInstallation.Text = "Installation";
            this.linkLabelInstallation.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelInstallation_LinkClicked);
            // 
            // buttonClose
            // 
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonClose.Location = new System.Drawing.Point(393, 106);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.TabIndex = 3;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            // 
            // FormUpdate
            // 
            this.AcceptButton = this.buttonClose;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(480, 141);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.linkLabelInstallation);
            this.Controls.Add(this.labelInstaller);
            this.Controls.Add(this.labelVersion);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormUpdate";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "FormUpdate";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.Label labelInstaller;
        private System.Windows.Forms.LinkLabel linkLabelInstallation;
        private System.Windows.Forms.Button buttonClose;
    }
}
