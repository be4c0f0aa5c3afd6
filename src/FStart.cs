/*
 * The splash window shown while the program starts. MainForm shows it before the blocking
 * start-up work (settings, records, duplicates) and closes it when that work is done; each step
 * is named through DoStatus. The UI thread is busy for the whole start-up, so the window is
 * repainted at once on each change instead of waiting for the message loop.
 */
using System;
using System.Windows.Forms;

namespace DeviceMan
{
    public partial class FStart : Form
    {
        #region Constructor
        public FStart()
        {
            InitializeComponent();
            labelTitle.Text = tAssemblyAttributes.AssemblyTitle;
            labelVersion.Text = "Version " + tAssemblyAttributes.AssemblyVersion;
            labelStatus.Text = "";
        }
        #endregion

        /// <summary>
        /// Shows the current start-up step. The label is redrawn here because no paint message is
        /// handled until the start-up work returns to the message loop.
        /// </summary>
        public void DoStatus(string AStatus)
        {
            labelStatus.Text = AStatus;
            labelStatus.Refresh();
        }
    }
}
