/*
 * The BLE ASR650 status report window. MainForm hands it the report page SettingsManager_ASR650
 * filled in and a file name made of the reader's serial number; the window shows the page and
 * saves it as an HTML file where the user chooses.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace DeviceMan
{
    public partial class FReportASR650 : Form
    {
        /// <summary>
        /// The name the save dialog offers, without the extension.
        /// </summary>
        public string DefaultFileName { get; set; }

        public string HTMLPage { get; set; }

        #region Constructor
        public FReportASR650()
        {
            InitializeComponent();
            DefaultFileName = "";
            HTMLPage = "";
        }
        #endregion

        private void FReportASR650_Load(object sender, EventArgs e)
        {
            webBrowserReport.DocumentText = HTMLPage;
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog ASaveFileDialog = new SaveFileDialog())
            {
                ASaveFileDialog.Title = "Save ASR650 Status Report";
                ASaveFileDialog.Filter = "HTML files (*.html)|*.html";
                ASaveFileDialog.DefaultExt = "html";
                ASaveFileDialog.FileName = DefaultFileName;
                if (ASaveFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    DoSaveReport(ASaveFileDialog.FileName);
                }
            }
        }

        /// <summary>
        /// Writes the report page to AFileName; a failure is told to the user.
        /// </summary>
        private void DoSaveReport(string AFileName)
        {
            try
            {
                File.WriteAllText(AFileName, HTMLPage, Encoding.UTF8);
            }
            catch (Exception AException)
            {
                MessageBox.Show(AException.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
