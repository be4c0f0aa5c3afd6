using System;
using System.Windows.Forms;

namespace DeviceMan
{
    /// <summary>
    /// Asks for the date code (year and week as YYWW, e.g. 2415) and the serial number given to a
    /// board that still has factory firmware, before they are programmed into it. OK closes the
    /// dialog only when both entries are whole numbers (date code 0 to 65535, serial number 0 to
    /// 4294967295); an entry that is not is refused and the dialog stays open.
    /// </summary>
    public partial class FMicroLoggerSerial : Form
    {
        private ushort FDateCode;
        private uint FSerialNumber;

        public FMicroLoggerSerial()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting it fills the entry box; after OK it holds the date code entered.
        /// </summary>
        public ushort DateCode
        {
            get { return FDateCode; }
            set
            {
                FDateCode = value;
                textBoxDateCode.Text = value.ToString("D4");
            }
        }

        /// <summary>
        /// Setting it fills the entry box; after OK it holds the serial number entered.
        /// </summary>
        public uint SerialNumber
        {
            get { return FSerialNumber; }
            set
            {
                FSerialNumber = value;
                textBoxSerialNumber.Text = value.ToString();
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            bool F_DateCodeValid = ushort.TryParse(textBoxDateCode.Text.Trim(), out ushort ADateCode);
            bool F_SerialNumberValid = uint.TryParse(textBoxSerialNumber.Text.Trim(), out uint ASerialNumber);

            errorProvider.SetError(textBoxDateCode, F_DateCodeValid ? "" : "Enter the date code as a number, year and week as YYWW.");
            errorProvider.SetError(textBoxSerialNumber, F_SerialNumberValid ? "" : "Enter the serial number as a number.");

            if (F_DateCodeValid && F_SerialNumberValid)
            {
                FDateCode = ADateCode;
                FSerialNumber = ASerialNumber;
                DialogResult = DialogResult.OK;
            }
            else
            {
                TextBox AWrongBox = F_DateCodeValid ? textBoxSerialNumber : textBoxDateCode;
                AWrongBox.Focus();
                AWrongBox.SelectAll();
            }
        }
    }
}
