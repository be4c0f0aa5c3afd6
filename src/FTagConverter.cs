/*
 * Tools > Tag ID Converter: the user types a tag ID in one of the display formats the program
 * knows (tTagClass.tTagDisplayFormat) and sees it in every one of them, as tTagClass.DoTagIDToStr
 * writes it. An ID is written as its country code and national ID, with or without the space
 * between them and with or without leading zeros; input that is not such an ID is refused and the
 * user is told so.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace DeviceMan
{
    public partial class FTagConverter : Form
    {
        #region Constructor
        public FTagConverter()
        {
            InitializeComponent();
            this.Text = String.Format("{0} - Tag ID Converter", tAssemblyAttributes.AssemblyTitle);
            foreach (tTagClass.tTagDisplayFormat AFormat in Enum.GetValues(typeof(tTagClass.tTagDisplayFormat)))
            {
                comboBoxFormat.Items.Add(AFormat);
            }
            comboBoxFormat.SelectedItem = tTagClass.tTagDisplayFormat.DEC;
            labelResult.Text = "";
        }
        #endregion

        private void buttonConvert_Click(object sender, EventArgs e)
        {
            listViewResult.Items.Clear();
            UInt64 ATagID;
            if (!DoTagIDFromStr(textBoxTagID.Text, (tTagClass.tTagDisplayFormat)comboBoxFormat.SelectedItem, out ATagID))
            {
                labelResult.Text = "\"" + textBoxTagID.Text.Trim() + "\" is not a valid " + comboBoxFormat.SelectedItem.ToString() + " tag ID.";
                return;
            }
            labelResult.Text = "";
            foreach (tTagClass.tTagDisplayFormat AFormat in comboBoxFormat.Items)
            {
                listViewResult.Items.Add(new ListViewItem(new string[] { AFormat.ToString(), tTagClass.DoTagIDToStr(ATagID, AFormat) }));
            }
        }

        /// <summary>
        /// Reads a tag ID written in AFormat: three digits of country code, then the national ID of
        /// up to 12 decimal (DEC) or 10 hex (HEX) digits. The ID is built in the ISO 11784 layout
        /// (national ID in the low 38 bits, country code in the 10 bits above) and taken only when
        /// DoTagIDToStr writes it back as typed, so the converter agrees with how the program
        /// shows tag IDs everywhere else.
        /// </summary>
        private static bool DoTagIDFromStr(string AText, tTagClass.tTagDisplayFormat AFormat, out UInt64 ATagID)
        {
            ATagID = 0;
            string[] AParts = AText.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string ACountryStr, ANationalStr;
            if (AParts.Length == 2)
            {
                ACountryStr = AParts[0];
                ANationalStr = AParts[1];
            }
            else if ((AParts.Length == 1) && (AParts[0].Length > 3))
            {
                ACountryStr = AParts[0].Substring(0, 3);
                ANationalStr = AParts[0].Substring(3);
            }
            else
            {
                return false;
            }

            NumberStyles AStyle = (AFormat == tTagClass.tTagDisplayFormat.HEX) ? NumberStyles.AllowHexSpecifier : NumberStyles.None;
            int ANationalDigits = (AFormat == tTagClass.tTagDisplayFormat.HEX) ? 10 : 12;
            UInt64 ACountry, ANational;
            if ((ACountryStr.Length > 3) || (ANationalStr.Length > ANationalDigits) ||
                !UInt64.TryParse(ACountryStr, AStyle, CultureInfo.InvariantCulture, out ACountry) ||
                !UInt64.TryParse(ANationalStr, AStyle, CultureInfo.InvariantCulture, out ANational))
            {
                return false;
            }
            if ((ACountry > 0x3FF) || (ANational > 0x3FFFFFFFFFUL) || ((ACountry == 0) && (ANational == 0)))
            {
                return false;
            }
            ATagID = (ACountry << 38) | ANational;

            string ATyped = ACountryStr.PadLeft(3, '0') + " " + ANationalStr.PadLeft(ANationalDigits, '0');
            return String.Equals(tTagClass.DoTagIDToStr(ATagID, AFormat), ATyped, StringComparison.OrdinalIgnoreCase);
        }
    }
}
