/*
 * Help > About: the program's title, description and version as the assembly states them, and
 * the manufacturer's web address, which opens in the browser when clicked.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace DeviceMan
{
    public partial class FAbout : Form
    {
        #region Constructor
        public FAbout()
        {
            InitializeComponent();
            this.Text = String.Format("About {0}", tAssemblyAttributes.AssemblyTitle);
            labelTitle.Text = tAssemblyAttributes.AssemblyTitle;
            labelDescription.Text = tAssemblyAttributes.AssemblyDescription;
            labelVersion.Text = String.Format("Version {0}", tAssemblyAttributes.AssemblyVersion);
            linkLabelManufacturer.Text = tAssemblyAttributes.ManufacturerURL;
        }
        #endregion

        private void linkLabelManufacturer_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                Process.Start(tAssemblyAttributes.ManufacturerURL);
                linkLabelManufacturer.LinkVisited = true;
            }
            catch (Exception AException)
            {
                MessageBox.Show(AException.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
