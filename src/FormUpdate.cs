/*
 * Help > Check For Updates when the program was not installed over the network and so can't
 * update itself: tells the version running and where the installer of the latest version is. The
 * address opens in the browser when clicked.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace DeviceMan
{
    public partial class FormUpdate : Form
    {
        #region Constructor
        public FormUpdate()
        {
            InitializeComponent();
            this.Text = String.Format("{0} - Check For Updates", tAssemblyAttributes.AssemblyTitle);
            labelVersion.Text = String.Format("You are running {0} version {1}.", tAssemblyAttributes.AssemblyTitle, tAssemblyAttributes.AssemblyVersion);
            labelInstaller.Text = "This copy was not installed from the network and can't update itself. To update it, download and run the installer of the latest version from:";
            linkLabelInstallation.Text = tAssemblyAttributes.InstallationURL;
        }
        #endregion

        private void linkLabelInstallation_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                Process.Start(tAssemblyAttributes.InstallationURL);
                linkLabelInstallation.LinkVisited = true;
            }
            catch (Exception AException)
            {
                MessageBox.Show(AException.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
