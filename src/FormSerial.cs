using System;
using System.Windows.Forms;

namespace DeviceMan
{
    /// <summary>
    /// Asks for the serial number that addresses the IS1001 board to be reprogrammed over the local
    /// bus. The two text lines tell the user what the number is for. OK closes the dialog only when
    /// the entry is a whole number from 0 to 65535; anything else is refused and the dialog stays open.
    /// The caller checks the range it accepts. Form3WireSerial is this dialog with its own number
    /// form, TakeEntry and EntryHint.
    /// </summary>
    public partial class FormSerial : Form
    {
        private ushort FSerialNumber;

        public FormSerial()
        {
            InitializeComponent();
        }

        public string SerialText1
        {
            get { return labelSerialText1.Text; }
            set { labelSerialText1.Text = value; }
        }

        public string SerialText2
        {
            get { return labelSerialText2.Text; }
            set { labelSerialText2.Text = value; }
        }

        /// <summary>
        /// Setting it fills the entry box; after OK it holds the number entered.
        /// </summary>
        public ushort SerialNumber
        {
            get { return FSerialNumber; }
            set
            {
                FSerialNumber = value;
                textBoxSerialNumber.Text = value.ToString();
            }
        }

        /// <summary>
        /// Takes the entry as the serial number; false when it is not one.
        /// </summary>
        protected virtual bool TakeEntry(string AText)
        {
            if (!ushort.TryParse(AText.Trim(), out ushort ASerialNumber))
                return false;
            FSerialNumber = ASerialNumber;
            return true;
        }

        /// <summary>
        /// Shown at the entry box when TakeEntry refuses it.
        /// </summary>
        protected virtual string EntryHint => "Enter the serial number as a number from 0 to 65535.";

        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (TakeEntry(textBoxSerialNumber.Text))
            {
                errorProvider.SetError(textBoxSerialNumber, "");
                DialogResult = DialogResult.OK;
            }
            else
            {
                errorProvider.SetError(textBoxSerialNumber, EntryHint);
                textBoxSerialNumber.Focus();
                textBoxSerialNumber.SelectAll();
            }
        }
    }
}
