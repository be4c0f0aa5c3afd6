using System.Globalization;

namespace DeviceMan
{
    /// <summary>
    /// Asks for the 32-bit serial number of the 3-Wire Bridge Board through which an IS1001 board is
    /// reprogrammed. The number is shown and entered as four dot-separated hex bytes, most significant
    /// first, the way the programming progress prints it (e.g. "01.02.A0.FF"). OK closes the dialog
    /// only when the entry is such a number; anything else is refused and the dialog stays open.
    /// </summary>
    public partial class Form3WireSerial : FormSerial
    {
        private uint FSerialNumber;

        public Form3WireSerial()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting it fills the entry box; after OK it holds the number entered.
        /// </summary>
        public new uint SerialNumber
        {
            get { return FSerialNumber; }
            set
            {
                FSerialNumber = value;
                textBoxSerialNumber.Text =
                    ((value >> 24) & 0xFF).ToString("X2") + "." +
                    ((value >> 16) & 0xFF).ToString("X2") + "." +
                    ((value >> 8) & 0xFF).ToString("X2") + "." +
                    ((value >> 0) & 0xFF).ToString("X2");
            }
        }

        /// <summary>
        /// Reads "XX.XX.XX.XX": exactly four hex bytes of one or two digits each.
        /// </summary>
        private static bool TryParseSerial(string AString, out uint ASerialNumber)
        {
            ASerialNumber = 0;
            string[] AParts = AString.Trim().Split('.');
            if (AParts.Length != 4)
                return false;
            foreach (string APart in AParts)
            {
                if (APart.Length == 0 || APart.Length > 2)
                    return false;
                if (!byte.TryParse(APart, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out byte AByte))
                    return false;
                ASerialNumber = (ASerialNumber << 8) + AByte;
            }
            return true;
        }

        protected override bool TakeEntry(string AText)
        {
            if (!TryParseSerial(AText, out uint ASerialNumber))
                return false;
            FSerialNumber = ASerialNumber;
            return true;
        }

        protected override string EntryHint => "Enter the serial number as four hex bytes, e.g. 01.02.A0.FF.";
    }
}
