/*
 * The firmware-update chooser every reader's "Firmware Update" starts. It lists the firmware the
 * connected device has now and the compatible update files found in the local update cache, each
 * with the description the caller's FormatUpdateDescription gives it, and lets the user take one
 * of them or browse to another file. Every file chosen is checked with the caller's
 * ValidateFirmwareFile; a file it refuses can't be taken, and the reason is shown. OK returns the
 * checked file in SelectedFilePath. The callers show the same dialog again after a declined
 * warning, so the choice is kept between showings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace DeviceMan
{
    public partial class FFirmwareUpdate : Form
    {
        /// <summary>
        /// Returns the text that describes an update file (its version and the like), or null when
        /// the file can't be read.
        /// </summary>
        public delegate string FormatUpdateDescriptionDelegate(string AFileName);

        /// <summary>
        /// Returns an empty string when the file may be programmed, otherwise the reason why not.
        /// </summary>
        public delegate string ValidateFirmwareFileDelegate(string AFileName);

        public event FormatUpdateDescriptionDelegate FormatUpdateDescription;
        public event ValidateFirmwareFileDelegate ValidateFirmwareFile;

        /// <summary>
        /// The chosen file once it has passed ValidateFirmwareFile; empty while no file has.
        /// </summary>
        public string SelectedFilePath { get; private set; }

        private List<tPresentFirmwareListItem> PresentFirmwareList;
        private List<string> LocalFirmwareList;
        private string PreselectedFilePath;
        private string FileFilter;

        #region Constructor
        /// <summary>
        /// APresentFirmwareList is what the device runs now, ALocalFirmwareList the paths of the
        /// compatible files in the local update cache, APreselectedFilePath the file offered first
        /// (empty for none) and AFileFilter the filter of the browse dialog, such as
        /// ".s19 files (*.s19)|*.s19".
        /// </summary>
        public FFirmwareUpdate(List<tPresentFirmwareListItem> APresentFirmwareList, List<string> ALocalFirmwareList, string APreselectedFilePath, string AFileFilter)
        {
            InitializeComponent();
            this.Text = String.Format("{0} - Firmware Update", tAssemblyAttributes.AssemblyTitle);
            PresentFirmwareList = APresentFirmwareList ?? new List<tPresentFirmwareListItem>();
            LocalFirmwareList = ALocalFirmwareList ?? new List<string>();
            PreselectedFilePath = APreselectedFilePath ?? "";
            FileFilter = AFileFilter;
            SelectedFilePath = "";
        }
        #endregion

        /// <summary>
        /// The lists are filled when the dialog is first shown, because the callers add their
        /// handlers after constructing it.
        /// </summary>
        private void FFirmwareUpdate_Load(object sender, EventArgs e)
        {
            listViewPresent.Items.Clear();
            foreach (tPresentFirmwareListItem AItem in PresentFirmwareList)
            {
                string AStatus;
                if (AItem.UpToDate == null) AStatus = "Unknown";
                else if (AItem.UpToDate == true) AStatus = "Up to date";
                else AStatus = "Update available";
                listViewPresent.Items.Add(new ListViewItem(new string[] { AItem.Firmware, AStatus }));
            }

            listViewUpdates.Items.Clear();
            foreach (string APath in LocalFirmwareList)
            {
                // A file with no description is still listed by its name.
                string ADescription = FormatUpdateDescription?.Invoke(APath) ?? "";
                listViewUpdates.Items.Add(new ListViewItem(new string[] { ADescription, Path.GetFileName(APath) }) { Tag = APath });
            }

            // The file offered first is taken from the list when it is there, else on its own.
            string AFirstPath = SelectedFilePath.Length > 0 ? SelectedFilePath : PreselectedFilePath;
            if (AFirstPath.Length > 0)
            {
                int AIndex = LocalFirmwareList.IndexOf(AFirstPath);
                if (AIndex >= 0)
                {
                    listViewUpdates.Items[AIndex].Selected = true;
                }
                DoSelectFile(AFirstPath);
            }
            else
            {
                DoSelectFile("");
            }
        }

        /// <summary>
        /// Takes AFileName as the chosen file when ValidateFirmwareFile accepts it; otherwise shows
        /// why not and leaves no file chosen, so OK can't be pressed.
        /// </summary>
        private void DoSelectFile(string AFileName)
        {
            textBoxFile.Text = AFileName;
            string AError = "";
            if (AFileName.Length == 0)
            {
                AError = "No firmware file selected.";
            }
            else
            {
                AError = ValidateFirmwareFile?.Invoke(AFileName) ?? "";
            }
            if (AError.Length > 0)
            {
                SelectedFilePath = "";
                labelFileStatus.Text = AError;
                buttonOK.Enabled = false;
            }
            else
            {
                SelectedFilePath = AFileName;
                labelFileStatus.Text = FormatUpdateDescription?.Invoke(AFileName) ?? "";
                buttonOK.Enabled = true;
            }
        }

        private void listViewUpdates_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listViewUpdates.SelectedItems.Count > 0)
            {
                DoSelectFile((string)listViewUpdates.SelectedItems[0].Tag);
            }
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog AOpenFileDialog = new OpenFileDialog())
            {
                AOpenFileDialog.Filter = FileFilter;
                AOpenFileDialog.Title = "Select Firmware File";
                string AStartPath = textBoxFile.Text.Length > 0 ? textBoxFile.Text : PreselectedFilePath;
                if (AStartPath.Length > 0)
                {
                    AOpenFileDialog.InitialDirectory = Path.GetDirectoryName(AStartPath);
                    AOpenFileDialog.FileName = Path.GetFileName(AStartPath);
                }
                if (AOpenFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    listViewUpdates.SelectedItems.Clear();
                    DoSelectFile(AOpenFileDialog.FileName);
                }
            }
        }
    }
}
