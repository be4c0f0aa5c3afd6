/*
 * Wires the Help menu and the BLE_ALEIS logger settings tab, sets the window's size, icon and
 * lifecycle handlers, then resumes layout on every panel and tab and ends batched initialization
 * of the download grid, binding sources and tag data set.
 */
using System;
using _System = System;
using System.ComponentModel;
using System.Drawing;
using System.IO.Ports;
using System.Management;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Resources;
using System.Security.Cryptography;
using System.Windows.Forms;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.TrackBar;
using DeviceMan.Properties;
using ERR_CODES = System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<ushort, string>>;
using System.Security.Policy;

namespace DeviceMan
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		#region Form controls

        /// <summary>
        /// Resume and EndInit calls come last so each container lays out once, after all its
        /// children and properties are in place.
        /// </summary>
        private void InitializeComponentPart5() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.toolStripMenuItemSettings.Click += new System.EventHandler(this.toolStripMenuItemSettings_Click);
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemCheckUpdates,
            this.toolStripSeparator5,
            this.toolStripMenuItemAbout});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(47, 22);
            this.helpToolStripMenuItem.Text = "Help";
            // toolStripMenuItemCheckUpdates
            this.toolStripMenuItemCheckUpdates.Enabled = false;
            this.toolStripMenuItemCheckUpdates.Name = "toolStripMenuItemCheckUpdates";
            this.toolStripMenuItemCheckUpdates.Size = new System.Drawing.Size(186, 22);
            this.toolStripMenuItemCheckUpdates.Text = "Check For Updates";
            this.toolStripMenuItemCheckUpdates.Click += new System.EventHandler(this.toolStripMenuItemCheckUpdates_Click);
            // toolStripSeparator5
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(183, 6);
            // toolStripMenuItemAbout
            this.toolStripMenuItemAbout.Name = "toolStripMenuItemAbout";
            this.toolStripMenuItemAbout.Size = new System.Drawing.Size(186, 22);
            this.toolStripMenuItemAbout.Text = "About";
            this.toolStripMenuItemAbout.Click += new System.EventHandler(this.toolStripMenuItemAbout_Click);
            // tabPageDeviceControlBLEALEIS
            this.tabPageDeviceControlBLEALEIS.Controls.Add(this.tabControlDeviceControlBLEALEIS);
            this.tabPageDeviceControlBLEALEIS.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlBLEALEIS.Name = "tabPageDeviceControlBLEALEIS";
            this.tabPageDeviceControlBLEALEIS.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlBLEALEIS.Size = new System.Drawing.Size(332, 571);
            this.tabPageDeviceControlBLEALEIS.TabIndex = 19;
            this.tabPageDeviceControlBLEALEIS.Text = "BLE_ALEIS";
            this.tabPageDeviceControlBLEALEIS.UseVisualStyleBackColor = true;
            // tabControlDeviceControlBLEALEIS
            this.tabControlDeviceControlBLEALEIS.Controls.Add(this.tabPageDeviceControlBLEALEISBLELogger);
            this.tabControlDeviceControlBLEALEIS.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlDeviceControlBLEALEIS.Location = new System.Drawing.Point(3, 3);
            this.tabControlDeviceControlBLEALEIS.Name = "tabControlDeviceControlBLEALEIS";
            this.tabControlDeviceControlBLEALEIS.SelectedIndex = 0;
            this.tabControlDeviceControlBLEALEIS.Size = new System.Drawing.Size(326, 565);
            this.tabControlDeviceControlBLEALEIS.TabIndex = 3;
            // tabPageDeviceControlBLEALEISBLELogger
            this.tabPageDeviceControlBLEALEISBLELogger.Controls.Add(this.panelDeviceControlBLEALEISBLELogger);
            this.tabPageDeviceControlBLEALEISBLELogger.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlBLEALEISBLELogger.Name = "tabPageDeviceControlBLEALEISBLELogger";
            this.tabPageDeviceControlBLEALEISBLELogger.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlBLEALEISBLELogger.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlBLEALEISBLELogger.TabIndex = 0;
            this.tabPageDeviceControlBLEALEISBLELogger.Text = "BLE Data Logger Settings";
            this.tabPageDeviceControlBLEALEISBLELogger.UseVisualStyleBackColor = true;
            // panelDeviceControlBLEALEISBLELogger
            this.panelDeviceControlBLEALEISBLELogger.AutoScroll = true;
            this.panelDeviceControlBLEALEISBLELogger.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlBLEALEISBLELogger.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlBLEALEISBLELogger.Name = "panelDeviceControlBLEALEISBLELogger";
            this.panelDeviceControlBLEALEISBLELogger.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlBLEALEISBLELogger.TabIndex = 1;
            // MainForm
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1184, 821);
            this.Controls.Add(this.panelMain);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.panelCommunication);
            this.Controls.Add(this.menuStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MainMenuStrip = this.menuStrip;
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Form1";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.panelMain.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tabPageDevice.ResumeLayout(false);
            this.panelDeviceTerminal.ResumeLayout(false);
            this.panelRedBarMessage.ResumeLayout(false);
            this.panelDeviceControl.ResumeLayout(false);
            this.groupBoxDeviceControl.ResumeLayout(false);
            this.tabControlDeviceControl.ResumeLayout(false);
            this.tabPageDeviceControlHPRPlus.ResumeLayout(false);
            this.tabControlDeviceControlHPRPlus.ResumeLayout(false);
            this.tabPageDeviceControlHPRPlusReader.ResumeLayout(false);
            this.tabPageDeviceControlHPRPlusReader.PerformLayout();
            this.tabPageDeviceControlHPRPlusAntenna.ResumeLayout(false);
            this.tabPageDeviceControlHPRPlusComm.ResumeLayout(false);
            this.tabPageDeviceControlHPRPlusMemory.ResumeLayout(false);
            this.tabPageDeviceControlHPRPlusReports.ResumeLayout(false);
            this.tabPageDeviceControlHPRLite.ResumeLayout(false);
            this.tabControlDeviceControlHPRLite.ResumeLayout(false);
            this.tabPageDeviceControlHPRLiteReader.ResumeLayout(false);
            this.tabPageDeviceControlHPRLiteComm.ResumeLayout(false);
            this.tabPageDeviceControlHPRLiteMemory.ResumeLayout(false);
            this.tabPageDeviceControlHPRLiteReports.ResumeLayout(false);
            this.tabPageDeviceControlGPRPlus.ResumeLayout(false);
            this.tabControlDeviceControlGPRPlus.ResumeLayout(false);
            this.tabPageDeviceControlGPRPlusReader.ResumeLayout(false);
            this.tabPageDeviceControlGPRPlusComm.ResumeLayout(false);
            this.tabPageDeviceControlGPRPlusMemory.ResumeLayout(false);
            this.tabPageDeviceControlGPRPlusReports.ResumeLayout(false);
            this.tabPageDeviceControlBPR3001.ResumeLayout(false);
            this.tabControlDeviceControlBPR3001.ResumeLayout(false);
            this.tabPageDeviceControlBPR3001Reader.ResumeLayout(false);
            this.tabPageDeviceControlBPR3001Alarms.ResumeLayout(false);
            this.tabPageDeviceControlBPR3001Antenna.ResumeLayout(false);
            this.tabPageDeviceControlBPR3001Comm.ResumeLayout(false);
            this.tabPageControlBPR3001Memory.ResumeLayout(false);
            this.tabPageDeviceControlBPR3001Reports.ResumeLayout(false);
            this.tabPageDeviceControlRS601.ResumeLayout(false);
            this.tabControlDeviceControlRS601.ResumeLayout(false);
            this.tabPageDeviceControlRS601Reader.ResumeLayout(false);
            this.tabPageDeviceControlRS601Display.ResumeLayout(false);
            this.tabPageDeviceControlRS601Comm.ResumeLayout(false);
            this.tabPageDeviceControlRS601Memory.ResumeLayout(false);
            this.tabPageDeviceControlIS1001.ResumeLayout(false);
            this.tabControlDeviceControlIS1001.ResumeLayout(false);
            this.tabPageDeviceControlIS1001Reader.ResumeLayout(false);
            this.tabPageDeviceControlIS1001Antenna.ResumeLayout(false);
            this.tabPageDeviceControlIS1001Comm.ResumeLayout(false);
            this.tabPageDeviceControlIS1001Memory.ResumeLayout(false);
            this.tabPageDeviceControlIS1001Reports.ResumeLayout(false);
            this.tabPageDeviceControlIS1001Diags.ResumeLayout(false);
            this.tabPageDeviceControlIS1001MC.ResumeLayout(false);
            this.tabControlDeviceControlIS1001MC.ResumeLayout(false);
            this.tabPageDeviceControlIS1001MCMC.ResumeLayout(false);
            this.tabPageDeviceControlIS1001MCAllNodes.ResumeLayout(false);
            this.tabPageDeviceControlIS1001MCNodes.ResumeLayout(false);
            this.panelDeviceControlIS1001MCNodes.ResumeLayout(false);
            this.panelDeviceControlIS1001MCNodesParamsParent.ResumeLayout(false);
            this.panelDeviceControlIS1001MCNodesConnectedParent.ResumeLayout(false);
            this.panelDeviceControlIS1001MCNodesNavigatorParent.ResumeLayout(false);
            this.tabPageDeviceControlIS1001MCComm.ResumeLayout(false);
            this.tabPageDeviceControlIS1001MCMemory.ResumeLayout(false);
            this.tabPageDeviceControlIS1001MCReports.ResumeLayout(false);
            this.tabPageDeviceControlIS1001MCDiags.ResumeLayout(false);
            this.tabPageDeviceControlIS1001MUX.ResumeLayout(false);
            this.tabControlDeviceControlIS1001MUX.ResumeLayout(false);
            this.tabPageDeviceControlIS1001MUXMUX.ResumeLayout(false);
            this.tabPageDeviceControlIS1001MUXDetectionTuning.ResumeLayout(false);
            this.tabPageDeviceControlIS1001MUXAntennas.ResumeLayout(false);
            this.panelDeviceControlIS1001MUXAntennas.ResumeLayout(false);
            this.panelDeviceControlIS1001MUXAntennasParamsParent.ResumeLayout(false);
            this.panelDeviceControlIS1001MUXAntennasInSequenceParent.ResumeLayout(false);
            this.panelDeviceControlIS1001MUXAntennasNavigatorParent.ResumeLayout(false);
            this.tabPageDeviceControlIS1001MUXComm.ResumeLayout(false);
            this.tabPageDeviceControlIS1001MUXMemory.ResumeLayout(false);
            this.tabPageDeviceControlIS1001MUXReports.ResumeLayout(false);
            this.tabPageDeviceControlIS1001MUXDiags.ResumeLayout(false);
            this.tabPageDeviceControlPocket.ResumeLayout(false);
            this.tabControlDeviceControlPocket.ResumeLayout(false);
            this.tabPageDeviceControlPocketReader.ResumeLayout(false);
            this.tabPageDeviceControlPocketMemory.ResumeLayout(false);
            this.tabPageDeviceControlBLEASR650.ResumeLayout(false);
            this.tabControlDeviceControlBLEASR650.ResumeLayout(false);
            this.tabPageDeviceControlBLEASR650BLELogger.ResumeLayout(false);
            this.tabPageDeviceControlBLEASR650ASR650Reader.ResumeLayout(false);
            this.tabPageDeviceControlBLEASR650ASR650Antennas.ResumeLayout(false);
            this.tabPageDeviceControlBLEASR650ASR650Sync.ResumeLayout(false);
            this.tabPageDeviceControlBLEASR650ASR650Diags.ResumeLayout(false);
            this.tabPageDeviceControlBLEASR650ASR650Reports.ResumeLayout(false);
            this.tabPageDeviceControlBLERM310.ResumeLayout(false);
            this.tabControlDeviceControlBLERM310.ResumeLayout(false);
            this.tabPageDeviceControlBLERM310BLELogger.ResumeLayout(false);
            this.tabPageDeviceControlBLERM310RM310Reader.ResumeLayout(false);
            this.tabPageDeviceControlBLEIS1001.ResumeLayout(false);
            this.tabControlDeviceControlBLEIS1001.ResumeLayout(false);
            this.tabPageDeviceControlBLEIS1001BLELogger.ResumeLayout(false);
            this.tabPageDeviceControlBLEIS1001IS1001Reader.ResumeLayout(false);
            this.tabPageDeviceControlBLEIS1001IS1001Antenna.ResumeLayout(false);
            this.tabPageDeviceControlBLEIS1001IS1001Communication.ResumeLayout(false);
            this.tabPageDeviceControlBLEIS1001IS1001Memory.ResumeLayout(false);
            this.tabPageDeviceControlBLEIS1001IS1001Reports.ResumeLayout(false);
            this.tabPageDeviceControlBLEIS1001IS1001Diags.ResumeLayout(false);
            this.tabPageDeviceControlBioProbe.ResumeLayout(false);
            this.tabControlDeviceControlBioProbe.ResumeLayout(false);
            this.tabPageDeviceControlBioProbeReader.ResumeLayout(false);
            this.tabPageDeviceControlBioProbeReports.ResumeLayout(false);
            this.tabPageDeviceControlUSBLoggerIS1001.ResumeLayout(false);
            this.tabControlDeviceControlUSBLoggerIS1001.ResumeLayout(false);
            this.tabPageDeviceControlUSBLoggerLogger.ResumeLayout(false);
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Reader.ResumeLayout(false);
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Antenna.ResumeLayout(false);
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Communication.ResumeLayout(false);
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Memory.ResumeLayout(false);
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Reports.ResumeLayout(false);
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Diags.ResumeLayout(false);
            this.tabPageDeviceControlMeasuringBoard.ResumeLayout(false);
            this.tabControlDeviceControlMeasuringBoard.ResumeLayout(false);
            this.tabPageDeviceControlMeasuringBoardReader.ResumeLayout(false);
            this.tabPageDeviceControlGeneric.ResumeLayout(false);
            this.tabPageDownload.ResumeLayout(false);
            this.panelDownload.ResumeLayout(false);
            this.panelDownloadList.ResumeLayout(false);
            this.panelDownloadList.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewDownload)).EndInit();
            this.contextMenuStripDownload.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataTableDownloadBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetTags)).EndInit();
            this.statusStripDownload.ResumeLayout(false);
            this.statusStripDownload.PerformLayout();
            this.panelDownloadNavigator.ResumeLayout(false);
            this.panelDownloadNavigator.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingNavigatorDownloadDisplayed)).EndInit();
            this.bindingNavigatorDownloadDisplayed.ResumeLayout(false);
            this.bindingNavigatorDownloadDisplayed.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceDownloadNavigator)).EndInit();
            this.panelDownloadListControl.ResumeLayout(false);
            this.panelDownloadListControlCenter.ResumeLayout(false);
            this.groupBoxDownloadColumnsFilter.ResumeLayout(false);
            this.panelDownloadListControlBottom.ResumeLayout(false);
            this.panelDownloadExportExcel.ResumeLayout(false);
            this.panelDownloadExportExcel.PerformLayout();
            this.panelDownloadListControlTop.ResumeLayout(false);
            this.panelDownloadControl.ResumeLayout(false);
            this.panelDownloadRem.ResumeLayout(false);
            this.panelDownloadTitle.ResumeLayout(false);
            this.panelDownloadErase.ResumeLayout(false);
            this.panelDownloadDownload.ResumeLayout(false);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.panelCommunication.ResumeLayout(false);
            this.panelLogo.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
            this.groupBoxCommunication.ResumeLayout(false);
            this.groupBoxCommunication.PerformLayout();
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.tabPageDeviceControlBLEALEIS.ResumeLayout(false);
            this.tabControlDeviceControlBLEALEIS.ResumeLayout(false);
            this.tabPageDeviceControlBLEALEISBLELogger.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
