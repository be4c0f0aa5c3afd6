namespace DeviceMan
{
    partial class Form3WireSerial
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // labelSerialNumber
            // 
            this.labelSerialNumber.Size = new System.Drawing.Size(143, 13);
            this.labelSerialNumber.Text = "Bridge Board Serial Number:";
            // 
            // textBoxSerialNumber
            // 
            this.textBoxSerialNumber.Location = new System.Drawing.Point(164, 61);
            this.textBoxSerialNumber.MaxLength = 11;
            this.textBoxSerialNumber.Size = new System.Drawing.Size(156, 20);
            // 
            // Form3WireSerial
            // 
            this.Name = "Form3WireSerial";
            this.Text = "Application Update - 3-Wire Bridge Board Serial Number";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
