using System.Windows.Forms;

namespace DeviceMan
{
  partial class FLiveDiagsSettings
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
      this.labelUpdatePeriod = new System.Windows.Forms.Label();
      this.numericUpDownUpdatePeriod = new System.Windows.Forms.NumericUpDown();
      this.labelBufferLength = new System.Windows.Forms.Label();
      this.numericUpDownBufferLength = new System.Windows.Forms.NumericUpDown();
      this.buttonOK = new System.Windows.Forms.Button();
      this.buttonCancel = new System.Windows.Forms.Button();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownUpdatePeriod)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBufferLength)).BeginInit();
      this.SuspendLayout();
      // 
      // labelUpdatePeriod
      // 
      this.labelUpdatePeriod.Location = new System.Drawing.Point(12, 14);
      this.labelUpdatePeriod.Name = "labelUpdatePeriod";
      this.labelUpdatePeriod.Size = new System.Drawing.Size(160, 20);
      this.labelUpdatePeriod.TabIndex = 0;
      this.labelUpdatePeriod.Text = "Update period (ms):";
      this.labelUpdatePeriod.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // numericUpDownUpdatePeriod
      // 
      this.numericUpDownUpdatePeriod.Increment = new decimal(new int[] { 100, 0, 0, 0 });
      this.numericUpDownUpdatePeriod.Location = new System.Drawing.Point(178, 14);
      this.numericUpDownUpdatePeriod.Maximum = new decimal(new int[] { 60000, 0, 0, 0 });
      this.numericUpDownUpdatePeriod.Minimum = new decimal(new int[] { 100, 0, 0, 0 });
      this.numericUpDownUpdatePeriod.Name = "numericUpDownUpdatePeriod";
      this.numericUpDownUpdatePeriod.Size = new System.Drawing.Size(90, 20);
      this.numericUpDownUpdatePeriod.TabIndex = 1;
      this.numericUpDownUpdatePeriod.Value = new decimal(new int[] { 500, 0, 0, 0 });
      // 
      // labelBufferLength
      // 
      this.labelBufferLength.Location = new System.Drawing.Point(12, 42);
      this.labelBufferLength.Name = "labelBufferLength";
      this.labelBufferLength.Size = new System.Drawing.Size(160, 20);
      this.labelBufferLength.TabIndex = 2;
      this.labelBufferLength.Text = "Chart buffer length (minutes):";
      this.labelBufferLength.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // numericUpDownBufferLength
      // 
      this.numericUpDownBufferLength.Location = new System.Drawing.Point(178, 42);
      this.numericUpDownBufferLength.Maximum = new decimal(new int[] { 1440, 0, 0, 0 });
      this.numericUpDownBufferLength.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
      this.numericUpDownBufferLength.Name = "numericUpDownBufferLength";
      this.numericUpDownBufferLength.Size = new System.Drawing.Size(90, 20);
      this.numericUpDownBufferLength.TabIndex = 3;
      this.numericUpDownBufferLength.Value = new decimal(new int[] { 10, 0, 0, 0 });
      // 
      // buttonOK
      // 
      this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.buttonOK.Location = new System.Drawing.Point(112, 78);
      this.buttonOK.Name = "buttonOK";
      this.buttonOK.Size = new System.Drawing.Size(75, 23);
      this.buttonOK.TabIndex = 4;
      this.buttonOK.Text = "OK";
      this.buttonOK.UseVisualStyleBackColor = true;
      // 
      // buttonCancel
      // 
      this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonCancel.Location = new System.Drawing.Point(193, 78);
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.Size = new System.Drawing.Size(75, 23);
      this.buttonCancel.TabIndex = 5;
      this.buttonCancel.Text = "Cancel";
      this.buttonCancel.UseVisualStyleBackColor = true;
      // 
      // FLiveDiagsSettings
      // 
      this.AcceptButton = this.buttonOK;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.buttonCancel;
      this.ClientSize = new System.Drawing.Size(280, 113);
      this.Controls.Add(this.buttonCancel);
      this.Controls.Add(this.buttonOK);
      this.Controls.Add(this.numericUpDownBufferLength);
      this.Controls.Add(this.labelBufferLength);
      this.Controls.Add(this.numericUpDownUpdatePeriod);
      this.Controls.Add(this.labelUpdatePeriod);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FLiveDiagsSettings";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "FLiveDiagsSettings";
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownUpdatePeriod)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBufferLength)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion
    private Label labelUpdatePeriod;
    private NumericUpDown numericUpDownUpdatePeriod;
    private Label labelBufferLength;
    private NumericUpDown numericUpDownBufferLength;
    private Button buttonOK;
    private Button buttonCancel;
  }
}
