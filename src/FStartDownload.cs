/*
 * Asks for the options of a tag download before it starts: whether duplicate tags and test tags
 * are kept, and whether the reader is reached through a modem. The caller fills the properties
 * with its present choices and reads them back after OK. A null modem choice means the connection
 * can't go through a modem, so the option is not offered and stays null.
 */
using System;
using System.Windows.Forms;

namespace DeviceMan
{
    public partial class FStartDownload : Form
    {
        #region Constructor
        /// <summary>
        /// F_ShowTagOptions offers the duplicate and test-tag choices; without it only the modem
        /// choice is asked.
        /// </summary>
        public FStartDownload(bool F_ShowTagOptions)
        {
            InitializeComponent();
            this.Text = String.Format("{0} - Start Download", tAssemblyAttributes.AssemblyTitle);
            checkBoxDownloadDuplicates.Visible = F_ShowTagOptions;
            checkBoxDownloadTestTags.Visible = F_ShowTagOptions;
        }
        #endregion

        public bool F_DownloadDuplicates
        {
            get { return checkBoxDownloadDuplicates.Checked; }
            set { checkBoxDownloadDuplicates.Checked = value; }
        }

        public bool F_DownloadTestTags
        {
            get { return checkBoxDownloadTestTags.Checked; }
            set { checkBoxDownloadTestTags.Checked = value; }
        }

        /// <summary>
        /// Kept apart from the check box, since a hidden check box still holds a value.
        /// </summary>
        private bool F_ModemConnectionPossible = true;

        public bool? F_ModemConnection
        {
            get
            {
                if (!F_ModemConnectionPossible) return null;
                return checkBoxModemConnection.Checked;
            }
            set
            {
                F_ModemConnectionPossible = value.HasValue;
                checkBoxModemConnection.Visible = value.HasValue;
                checkBoxModemConnection.Checked = value.GetValueOrDefault();
            }
        }
    }
}
