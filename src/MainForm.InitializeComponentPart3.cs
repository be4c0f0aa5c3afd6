/*
 * Lays out nested device settings tabs, each filled by a scrolling panel, and the download grid's
 * bound read-only columns.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace DeviceMan
{
    public partial class MainForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Column DataPropertyName values must match the bound table's field names, or those
        /// columns show nothing.
        /// </summary>
        private void InitializeComponentPart3()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            // 
            // tabPageDeviceControlPocketReader
            // 
            this.tabPageDeviceControlPocketReader.Name = "tabPageDeviceControlPocketReader";
            this.tabPageDeviceControlPocketReader.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlPocketReader.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlPocketReader.TabIndex = 0;
            this.tabPageDeviceControlPocketReader.Text = "Reader Settings";
            this.tabPageDeviceControlPocketReader.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlPocketReader
            // 
            this.panelDeviceControlPocketReader.AutoScroll = true;
            this.panelDeviceControlPocketReader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlPocketReader.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlPocketReader.Name = "panelDeviceControlPocketReader";
            this.panelDeviceControlPocketReader.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlPocketReader.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlPocketReader.TabIndex = 17;
            this.panelDeviceControlPocketReader.Tag = "";
            // 
            // tabPageDeviceControlPocketMemory
            // 
            this.tabPageDeviceControlPocketMemory.Controls.Add(this.panelDeviceControlPocketMemory);
            this.tabPageDeviceControlPocketMemory.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlPocketMemory.Name = "tabPageDeviceControlPocketMemory";
            this.tabPageDeviceControlPocketMemory.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlPocketMemory.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlPocketMemory.TabIndex = 1;
            this.tabPageDeviceControlPocketMemory.Text = "Memory Settings";
            this.tabPageDeviceControlPocketMemory.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlPocketMemory
            // 
            this.panelDeviceControlPocketMemory.AutoScroll = true;
            this.panelDeviceControlPocketMemory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlPocketMemory.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlPocketMemory.Name = "panelDeviceControlPocketMemory";
            this.panelDeviceControlPocketMemory.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlPocketMemory.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlPocketMemory.TabIndex = 18;
            this.panelDeviceControlPocketMemory.Tag = "";
            // 
            // tabPageDeviceControlBLEASR650
            // 
            this.tabPageDeviceControlBLEASR650.Controls.Add(this.tabControlDeviceControlBLEASR650);
            this.tabPageDeviceControlBLEASR650.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlBLEASR650.Name = "tabPageDeviceControlBLEASR650";
            this.tabPageDeviceControlBLEASR650.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlBLEASR650.Size = new System.Drawing.Size(332, 571);
            this.tabPageDeviceControlBLEASR650.TabIndex = 16;
            this.tabPageDeviceControlBLEASR650.Text = "BLE_ASR650";
            this.tabPageDeviceControlBLEASR650.UseVisualStyleBackColor = true;
            // 
            // tabControlDeviceControlBLEASR650
            // 
            this.tabControlDeviceControlBLEASR650.Controls.Add(this.tabPageDeviceControlBLEASR650BLELogger);
            this.tabControlDeviceControlBLEASR650.Controls.Add(this.tabPageDeviceControlBLEASR650ASR650Reader);
            this.tabControlDeviceControlBLEASR650.Controls.Add(this.tabPageDeviceControlBLEASR650ASR650Antennas);
            this.tabControlDeviceControlBLEASR650.Controls.Add(this.tabPageDeviceControlBLEASR650ASR650Sync);
            this.tabControlDeviceControlBLEASR650.Controls.Add(this.tabPageDeviceControlBLEASR650ASR650Diags);
            this.tabControlDeviceControlBLEASR650.Controls.Add(this.tabPageDeviceControlBLEASR650ASR650Reports);
            this.tabControlDeviceControlBLEASR650.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlDeviceControlBLEASR650.Location = new System.Drawing.Point(3, 3);
            this.tabControlDeviceControlBLEASR650.Name = "tabControlDeviceControlBLEASR650";
            this.tabControlDeviceControlBLEASR650.SelectedIndex = 0;
            this.tabControlDeviceControlBLEASR650.Size = new System.Drawing.Size(326, 565);
            this.tabControlDeviceControlBLEASR650.TabIndex = 3;
            // 
            // tabPageDeviceControlBLEASR650BLELogger
            // 
            this.tabPageDeviceControlBLEASR650BLELogger.Controls.Add(this.panelDeviceControlBLEASR650BLELogger);
            this.tabPageDeviceControlBLEASR650BLELogger.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlBLEASR650BLELogger.Name = "tabPageDeviceControlBLEASR650BLELogger";
            this.tabPageDeviceControlBLEASR650BLELogger.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlBLEASR650BLELogger.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlBLEASR650BLELogger.TabIndex = 0;
            this.tabPageDeviceControlBLEASR650BLELogger.Text = "BLE Data Logger Settings";
            this.tabPageDeviceControlBLEASR650BLELogger.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlBLEASR650BLELogger
            // 
            this.panelDeviceControlBLEASR650BLELogger.AutoScroll = true;
            this.panelDeviceControlBLEASR650BLELogger.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlBLEASR650BLELogger.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlBLEASR650BLELogger.Name = "panelDeviceControlBLEASR650BLELogger";
            this.panelDeviceControlBLEASR650BLELogger.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlBLEASR650BLELogger.TabIndex = 1;
            // 
            // tabPageDeviceControlBLEASR650ASR650Reader
            // 
            this.tabPageDeviceControlBLEASR650ASR650Reader.Controls.Add(this.panelDeviceControlBLEASR650ASR650Reader);
            this.tabPageDeviceControlBLEASR650ASR650Reader.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlBLEASR650ASR650Reader.Name = "tabPageDeviceControlBLEASR650ASR650Reader";
            this.tabPageDeviceControlBLEASR650ASR650Reader.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlBLEASR650ASR650Reader.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlBLEASR650ASR650Reader.TabIndex = 2;
            this.tabPageDeviceControlBLEASR650ASR650Reader.Text = "Attached ASR650 Settings";
            this.tabPageDeviceControlBLEASR650ASR650Reader.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlBLEASR650ASR650Reader
            // 
            this.panelDeviceControlBLEASR650ASR650Reader.AutoScroll = true;
            this.panelDeviceControlBLEASR650ASR650Reader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlBLEASR650ASR650Reader.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlBLEASR650ASR650Reader.Name = "panelDeviceControlBLEASR650ASR650Reader";
            this.panelDeviceControlBLEASR650ASR650Reader.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlBLEASR650ASR650Reader.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlBLEASR650ASR650Reader.TabIndex = 15;
            this.panelDeviceControlBLEASR650ASR650Reader.Tag = "";
            // 
            // tabPageDeviceControlBLEASR650ASR650Antennas
            // 
            this.tabPageDeviceControlBLEASR650ASR650Antennas.Controls.Add(this.panelDeviceControlBLEASR650ASR650Antennas);
            this.tabPageDeviceControlBLEASR650ASR650Antennas.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlBLEASR650ASR650Antennas.Name = "tabPageDeviceControlBLEASR650ASR650Antennas";
            this.tabPageDeviceControlBLEASR650ASR650Antennas.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlBLEASR650ASR650Antennas.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlBLEASR650ASR650Antennas.TabIndex = 3;
            this.tabPageDeviceControlBLEASR650ASR650Antennas.Text = "Attached ASR650 Active Antennas";
            this.tabPageDeviceControlBLEASR650ASR650Antennas.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlBLEASR650ASR650Antennas
            // 
            this.panelDeviceControlBLEASR650ASR650Antennas.AutoScroll = true;
            this.panelDeviceControlBLEASR650ASR650Antennas.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlBLEASR650ASR650Antennas.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlBLEASR650ASR650Antennas.Name = "panelDeviceControlBLEASR650ASR650Antennas";
            this.panelDeviceControlBLEASR650ASR650Antennas.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlBLEASR650ASR650Antennas.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlBLEASR650ASR650Antennas.TabIndex = 16;
            this.panelDeviceControlBLEASR650ASR650Antennas.Tag = "";
            // 
            // tabPageDeviceControlBLEASR650ASR650Sync
            // 
            this.tabPageDeviceControlBLEASR650ASR650Sync.Controls.Add(this.panelDeviceControlBLEASR650ASR650Sync);
            this.tabPageDeviceControlBLEASR650ASR650Sync.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlBLEASR650ASR650Sync.Name = "tabPageDeviceControlBLEASR650ASR650Sync";
            this.tabPageDeviceControlBLEASR650ASR650Sync.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlBLEASR650ASR650Sync.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlBLEASR650ASR650Sync.TabIndex = 7;
            this.tabPageDeviceControlBLEASR650ASR650Sync.Text = "Attached ASR650 Synchronization";
            this.tabPageDeviceControlBLEASR650ASR650Sync.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlBLEASR650ASR650Sync
            // 
            this.panelDeviceControlBLEASR650ASR650Sync.AutoScroll = true;
            this.panelDeviceControlBLEASR650ASR650Sync.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlBLEASR650ASR650Sync.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlBLEASR650ASR650Sync.Name = "panelDeviceControlBLEASR650ASR650Sync";
            this.panelDeviceControlBLEASR650ASR650Sync.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlBLEASR650ASR650Sync.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlBLEASR650ASR650Sync.TabIndex = 17;
            this.panelDeviceControlBLEASR650ASR650Sync.Tag = "";
            // 
            // tabPageDeviceControlBLEASR650ASR650Diags
            // 
            this.tabPageDeviceControlBLEASR650ASR650Diags.Controls.Add(this.panelDeviceControlBLEASR650ASR650Diags);
            this.tabPageDeviceControlBLEASR650ASR650Diags.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlBLEASR650ASR650Diags.Name = "tabPageDeviceControlBLEASR650ASR650Diags";
            this.tabPageDeviceControlBLEASR650ASR650Diags.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlBLEASR650ASR650Diags.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlBLEASR650ASR650Diags.TabIndex = 6;
            this.tabPageDeviceControlBLEASR650ASR650Diags.Text = "Attached ASR650 Diagnostics";
            this.tabPageDeviceControlBLEASR650ASR650Diags.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlBLEASR650ASR650Diags
            // 
            this.panelDeviceControlBLEASR650ASR650Diags.AutoScroll = true;
            this.panelDeviceControlBLEASR650ASR650Diags.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlBLEASR650ASR650Diags.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlBLEASR650ASR650Diags.Name = "panelDeviceControlBLEASR650ASR650Diags";
            this.panelDeviceControlBLEASR650ASR650Diags.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlBLEASR650ASR650Diags.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlBLEASR650ASR650Diags.TabIndex = 17;
            this.panelDeviceControlBLEASR650ASR650Diags.Tag = "";
            // 
            // tabPageDeviceControlBLEASR650ASR650Reports
            // 
            this.tabPageDeviceControlBLEASR650ASR650Reports.Controls.Add(this.panelDeviceControlBLEASR650ASR650Reports);
            this.tabPageDeviceControlBLEASR650ASR650Reports.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlBLEASR650ASR650Reports.Name = "tabPageDeviceControlBLEASR650ASR650Reports";
            this.tabPageDeviceControlBLEASR650ASR650Reports.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlBLEASR650ASR650Reports.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlBLEASR650ASR650Reports.TabIndex = 5;
            this.tabPageDeviceControlBLEASR650ASR650Reports.Text = "Attached ASR650 Reports";
            this.tabPageDeviceControlBLEASR650ASR650Reports.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlBLEASR650ASR650Reports
            // 
            this.panelDeviceControlBLEASR650ASR650Reports.AutoScroll = true;
            this.panelDeviceControlBLEASR650ASR650Reports.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlBLEASR650ASR650Reports.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlBLEASR650ASR650Reports.Name = "panelDeviceControlBLEASR650ASR650Reports";
            this.panelDeviceControlBLEASR650ASR650Reports.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlBLEASR650ASR650Reports.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlBLEASR650ASR650Reports.TabIndex = 17;
            this.panelDeviceControlBLEASR650ASR650Reports.Tag = "";
            // 
            // tabPageDeviceControlBLERM310
            // 
            this.tabPageDeviceControlBLERM310.Controls.Add(this.tabControlDeviceControlBLERM310);
            this.tabPageDeviceControlBLERM310.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlBLERM310.Name = "tabPageDeviceControlBLERM310";
            this.tabPageDeviceControlBLERM310.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlBLERM310.Size = new System.Drawing.Size(332, 571);
            this.tabPageDeviceControlBLERM310.TabIndex = 2;
            this.tabPageDeviceControlBLERM310.Text = "BLE_RM310";
            this.tabPageDeviceControlBLERM310.UseVisualStyleBackColor = true;
            // 
            // tabControlDeviceControlBLERM310
            // 
            this.tabControlDeviceControlBLERM310.Controls.Add(this.tabPageDeviceControlBLERM310BLELogger);
            this.tabControlDeviceControlBLERM310.Controls.Add(this.tabPageDeviceControlBLERM310RM310Reader);
            this.tabControlDeviceControlBLERM310.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlDeviceControlBLERM310.Location = new System.Drawing.Point(3, 3);
            this.tabControlDeviceControlBLERM310.Name = "tabControlDeviceControlBLERM310";
            this.tabControlDeviceControlBLERM310.SelectedIndex = 0;
            this.tabControlDeviceControlBLERM310.Size = new System.Drawing.Size(326, 565);
            this.tabControlDeviceControlBLERM310.TabIndex = 2;
            // 
            // tabPageDeviceControlBLERM310BLELogger
            // 
            this.tabPageDeviceControlBLERM310BLELogger.Controls.Add(this.panelDeviceControlBLERM310BLELogger);
            this.tabPageDeviceControlBLERM310BLELogger.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlBLERM310BLELogger.Name = "tabPageDeviceControlBLERM310BLELogger";
            this.tabPageDeviceControlBLERM310BLELogger.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlBLERM310BLELogger.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlBLERM310BLELogger.TabIndex = 0;
            this.tabPageDeviceControlBLERM310BLELogger.Text = "BLE Data Logger Settings";
            this.tabPageDeviceControlBLERM310BLELogger.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlBLERM310BLELogger
            // 
            this.panelDeviceControlBLERM310BLELogger.AutoScroll = true;
            this.panelDeviceControlBLERM310BLELogger.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlBLERM310BLELogger.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlBLERM310BLELogger.Name = "panelDeviceControlBLERM310BLELogger";
            this.panelDeviceControlBLERM310BLELogger.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlBLERM310BLELogger.TabIndex = 1;
            // 
            // tabPageDeviceControlBLERM310RM310Reader
            // 
            this.tabPageDeviceControlBLERM310RM310Reader.Controls.Add(this.panelDeviceControlBLERM310RM310Reader);
            this.tabPageDeviceControlBLERM310RM310Reader.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlBLERM310RM310Reader.Name = "tabPageDeviceControlBLERM310RM310Reader";
            this.tabPageDeviceControlBLERM310RM310Reader.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlBLERM310RM310Reader.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlBLERM310RM310Reader.TabIndex = 2;
            this.tabPageDeviceControlBLERM310RM310Reader.Text = "Attached RM310 Settings";
            this.tabPageDeviceControlBLERM310RM310Reader.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlBLERM310RM310Reader
            // 
            this.panelDeviceControlBLERM310RM310Reader.AutoScroll = true;
            this.panelDeviceControlBLERM310RM310Reader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlBLERM310RM310Reader.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlBLERM310RM310Reader.Name = "panelDeviceControlBLERM310RM310Reader";
            this.panelDeviceControlBLERM310RM310Reader.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlBLERM310RM310Reader.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlBLERM310RM310Reader.TabIndex = 15;
            this.panelDeviceControlBLERM310RM310Reader.Tag = "";
            // 
            // tabPageDeviceControlBLEIS1001
            // 
            this.tabPageDeviceControlBLEIS1001.Controls.Add(this.tabControlDeviceControlBLEIS1001);
            this.tabPageDeviceControlBLEIS1001.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlBLEIS1001.Name = "tabPageDeviceControlBLEIS1001";
            this.tabPageDeviceControlBLEIS1001.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlBLEIS1001.Size = new System.Drawing.Size(332, 571);
            this.tabPageDeviceControlBLEIS1001.TabIndex = 15;
            this.tabPageDeviceControlBLEIS1001.Text = "BLE_IS1001";
            this.tabPageDeviceControlBLEIS1001.UseVisualStyleBackColor = true;
            // 
            // tabControlDeviceControlBLEIS1001
            // 
            this.tabControlDeviceControlBLEIS1001.Controls.Add(this.tabPageDeviceControlBLEIS1001BLELogger);
            this.tabControlDeviceControlBLEIS1001.Controls.Add(this.tabPageDeviceControlBLEIS1001IS1001Reader);
            this.tabControlDeviceControlBLEIS1001.Controls.Add(this.tabPageDeviceControlBLEIS1001IS1001Antenna);
            this.tabControlDeviceControlBLEIS1001.Controls.Add(this.tabPageDeviceControlBLEIS1001IS1001Communication);
            this.tabControlDeviceControlBLEIS1001.Controls.Add(this.tabPageDeviceControlBLEIS1001IS1001Memory);
            this.tabControlDeviceControlBLEIS1001.Controls.Add(this.tabPageDeviceControlBLEIS1001IS1001Reports);
            this.tabControlDeviceControlBLEIS1001.Controls.Add(this.tabPageDeviceControlBLEIS1001IS1001Diags);
            this.tabControlDeviceControlBLEIS1001.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlDeviceControlBLEIS1001.Location = new System.Drawing.Point(3, 3);
            this.tabControlDeviceControlBLEIS1001.Name = "tabControlDeviceControlBLEIS1001";
            this.tabControlDeviceControlBLEIS1001.SelectedIndex = 0;
            this.tabControlDeviceControlBLEIS1001.Size = new System.Drawing.Size(326, 565);
            this.tabControlDeviceControlBLEIS1001.TabIndex = 3;
            // 
            // tabPageDeviceControlBLEIS1001BLELogger
            // 
            this.tabPageDeviceControlBLEIS1001BLELogger.Controls.Add(this.panelDeviceControlBLEIS1001BLELogger);
            this.tabPageDeviceControlBLEIS1001BLELogger.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlBLEIS1001BLELogger.Name = "tabPageDeviceControlBLEIS1001BLELogger";
            this.tabPageDeviceControlBLEIS1001BLELogger.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlBLEIS1001BLELogger.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlBLEIS1001BLELogger.TabIndex = 0;
            this.tabPageDeviceControlBLEIS1001BLELogger.Text = "BLE Data Logger Settings";
            this.tabPageDeviceControlBLEIS1001BLELogger.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlBLEIS1001BLELogger
            // 
            this.panelDeviceControlBLEIS1001BLELogger.AutoScroll = true;
            this.panelDeviceControlBLEIS1001BLELogger.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlBLEIS1001BLELogger.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlBLEIS1001BLELogger.Name = "panelDeviceControlBLEIS1001BLELogger";
            this.panelDeviceControlBLEIS1001BLELogger.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlBLEIS1001BLELogger.TabIndex = 1;
            // 
            // tabPageDeviceControlBLEIS1001IS1001Reader
            // 
            this.tabPageDeviceControlBLEIS1001IS1001Reader.Controls.Add(this.panelDeviceControlBLEIS1001IS1001Reader);
            this.tabPageDeviceControlBLEIS1001IS1001Reader.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlBLEIS1001IS1001Reader.Name = "tabPageDeviceControlBLEIS1001IS1001Reader";
            this.tabPageDeviceControlBLEIS1001IS1001Reader.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlBLEIS1001IS1001Reader.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlBLEIS1001IS1001Reader.TabIndex = 2;
            this.tabPageDeviceControlBLEIS1001IS1001Reader.Text = "IS1001 Reader Settings";
            this.tabPageDeviceControlBLEIS1001IS1001Reader.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlBLEIS1001IS1001Reader
            // 
            this.panelDeviceControlBLEIS1001IS1001Reader.AutoScroll = true;
            this.panelDeviceControlBLEIS1001IS1001Reader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlBLEIS1001IS1001Reader.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlBLEIS1001IS1001Reader.Name = "panelDeviceControlBLEIS1001IS1001Reader";
            this.panelDeviceControlBLEIS1001IS1001Reader.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlBLEIS1001IS1001Reader.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlBLEIS1001IS1001Reader.TabIndex = 15;
            this.panelDeviceControlBLEIS1001IS1001Reader.Tag = "";
            // 
            // tabPageDeviceControlBLEIS1001IS1001Antenna
            // 
            this.tabPageDeviceControlBLEIS1001IS1001Antenna.Controls.Add(this.panelDeviceControlBLEIS1001IS1001Antenna);
            this.tabPageDeviceControlBLEIS1001IS1001Antenna.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlBLEIS1001IS1001Antenna.Name = "tabPageDeviceControlBLEIS1001IS1001Antenna";
            this.tabPageDeviceControlBLEIS1001IS1001Antenna.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlBLEIS1001IS1001Antenna.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlBLEIS1001IS1001Antenna.TabIndex = 3;
            this.tabPageDeviceControlBLEIS1001IS1001Antenna.Text = "IS1001 Antenna/Detection Settings";
            this.tabPageDeviceControlBLEIS1001IS1001Antenna.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlBLEIS1001IS1001Antenna
            // 
            this.panelDeviceControlBLEIS1001IS1001Antenna.AutoScroll = true;
            this.panelDeviceControlBLEIS1001IS1001Antenna.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlBLEIS1001IS1001Antenna.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlBLEIS1001IS1001Antenna.Name = "panelDeviceControlBLEIS1001IS1001Antenna";
            this.panelDeviceControlBLEIS1001IS1001Antenna.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlBLEIS1001IS1001Antenna.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlBLEIS1001IS1001Antenna.TabIndex = 16;
            this.panelDeviceControlBLEIS1001IS1001Antenna.Tag = "";
            // 
            // tabPageDeviceControlBLEIS1001IS1001Communication
            // 
            this.tabPageDeviceControlBLEIS1001IS1001Communication.Controls.Add(this.panelDeviceControlBLEIS1001IS1001Comm);
            this.tabPageDeviceControlBLEIS1001IS1001Communication.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlBLEIS1001IS1001Communication.Name = "tabPageDeviceControlBLEIS1001IS1001Communication";
            this.tabPageDeviceControlBLEIS1001IS1001Communication.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlBLEIS1001IS1001Communication.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlBLEIS1001IS1001Communication.TabIndex = 4;
            this.tabPageDeviceControlBLEIS1001IS1001Communication.Text = "IS1001 Communication Settings";
            this.tabPageDeviceControlBLEIS1001IS1001Communication.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlBLEIS1001IS1001Comm
            // 
            this.panelDeviceControlBLEIS1001IS1001Comm.AutoScroll = true;
            this.panelDeviceControlBLEIS1001IS1001Comm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlBLEIS1001IS1001Comm.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlBLEIS1001IS1001Comm.Name = "panelDeviceControlBLEIS1001IS1001Comm";
            this.panelDeviceControlBLEIS1001IS1001Comm.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlBLEIS1001IS1001Comm.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlBLEIS1001IS1001Comm.TabIndex = 16;
            this.panelDeviceControlBLEIS1001IS1001Comm.Tag = "";
            // 
            // tabPageDeviceControlBLEIS1001IS1001Memory
            // 
            this.tabPageDeviceControlBLEIS1001IS1001Memory.Controls.Add(this.panelDeviceControlBLEIS1001IS1001Memory);
            this.tabPageDeviceControlBLEIS1001IS1001Memory.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlBLEIS1001IS1001Memory.Name = "tabPageDeviceControlBLEIS1001IS1001Memory";
            this.tabPageDeviceControlBLEIS1001IS1001Memory.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlBLEIS1001IS1001Memory.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlBLEIS1001IS1001Memory.TabIndex = 5;
            this.tabPageDeviceControlBLEIS1001IS1001Memory.Text = "IS1001 Memory Settings";
            this.tabPageDeviceControlBLEIS1001IS1001Memory.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlBLEIS1001IS1001Memory
            // 
            this.panelDeviceControlBLEIS1001IS1001Memory.AutoScroll = true;
            this.panelDeviceControlBLEIS1001IS1001Memory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlBLEIS1001IS1001Memory.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlBLEIS1001IS1001Memory.Name = "panelDeviceControlBLEIS1001IS1001Memory";
            this.panelDeviceControlBLEIS1001IS1001Memory.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlBLEIS1001IS1001Memory.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlBLEIS1001IS1001Memory.TabIndex = 16;
            this.panelDeviceControlBLEIS1001IS1001Memory.Tag = "";
            // 
            // tabPageDeviceControlBLEIS1001IS1001Reports
            // 
            this.tabPageDeviceControlBLEIS1001IS1001Reports.Controls.Add(this.panelDeviceControlBLEIS1001IS1001Reports);
            this.tabPageDeviceControlBLEIS1001IS1001Reports.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlBLEIS1001IS1001Reports.Name = "tabPageDeviceControlBLEIS1001IS1001Reports";
            this.tabPageDeviceControlBLEIS1001IS1001Reports.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlBLEIS1001IS1001Reports.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlBLEIS1001IS1001Reports.TabIndex = 6;
            this.tabPageDeviceControlBLEIS1001IS1001Reports.Text = "IS1001 Reports";
            this.tabPageDeviceControlBLEIS1001IS1001Reports.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlBLEIS1001IS1001Reports
            // 
            this.panelDeviceControlBLEIS1001IS1001Reports.AutoScroll = true;
            this.panelDeviceControlBLEIS1001IS1001Reports.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlBLEIS1001IS1001Reports.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlBLEIS1001IS1001Reports.Name = "panelDeviceControlBLEIS1001IS1001Reports";
            this.panelDeviceControlBLEIS1001IS1001Reports.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlBLEIS1001IS1001Reports.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlBLEIS1001IS1001Reports.TabIndex = 16;
            this.panelDeviceControlBLEIS1001IS1001Reports.Tag = "";
            // 
            // tabPageDeviceControlBLEIS1001IS1001Diags
            // 
            this.tabPageDeviceControlBLEIS1001IS1001Diags.Controls.Add(this.panelDeviceControlBLEIS1001IS1001Diags);
            this.tabPageDeviceControlBLEIS1001IS1001Diags.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlBLEIS1001IS1001Diags.Name = "tabPageDeviceControlBLEIS1001IS1001Diags";
            this.tabPageDeviceControlBLEIS1001IS1001Diags.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlBLEIS1001IS1001Diags.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlBLEIS1001IS1001Diags.TabIndex = 7;
            this.tabPageDeviceControlBLEIS1001IS1001Diags.Text = "IS1001 Diagnostics";
            this.tabPageDeviceControlBLEIS1001IS1001Diags.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlBLEIS1001IS1001Diags
            // 
            this.panelDeviceControlBLEIS1001IS1001Diags.AutoScroll = true;
            this.panelDeviceControlBLEIS1001IS1001Diags.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlBLEIS1001IS1001Diags.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlBLEIS1001IS1001Diags.Name = "panelDeviceControlBLEIS1001IS1001Diags";
            this.panelDeviceControlBLEIS1001IS1001Diags.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlBLEIS1001IS1001Diags.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlBLEIS1001IS1001Diags.TabIndex = 18;
            this.panelDeviceControlBLEIS1001IS1001Diags.Tag = "";
            // 
            // tabPageDeviceControlBioProbe
            // 
            this.tabPageDeviceControlBioProbe.Controls.Add(this.tabControlDeviceControlBioProbe);
            this.tabPageDeviceControlBioProbe.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlBioProbe.Name = "tabPageDeviceControlBioProbe";
            this.tabPageDeviceControlBioProbe.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlBioProbe.Size = new System.Drawing.Size(332, 571);
            this.tabPageDeviceControlBioProbe.TabIndex = SPDRP_FRIENDLYNAME;
            this.tabPageDeviceControlBioProbe.Text = "BioProbe";
            this.tabPageDeviceControlBioProbe.UseVisualStyleBackColor = true;
            // 
            // tabControlDeviceControlBioProbe
            // 
            this.tabControlDeviceControlBioProbe.Controls.Add(this.tabPageDeviceControlBioProbeReader);
            this.tabControlDeviceControlBioProbe.Controls.Add(this.tabPageDeviceControlBioProbeReports);
            this.tabControlDeviceControlBioProbe.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlDeviceControlBioProbe.Location = new System.Drawing.Point(3, 3);
            this.tabControlDeviceControlBioProbe.Name = "tabControlDeviceControlBioProbe";
            this.tabControlDeviceControlBioProbe.SelectedIndex = 0;
            this.tabControlDeviceControlBioProbe.Size = new System.Drawing.Size(326, 565);
            this.tabControlDeviceControlBioProbe.TabIndex = 2;
            // 
            // tabPageDeviceControlBioProbeReader
            // 
            this.tabPageDeviceControlBioProbeReader.Controls.Add(this.panelDeviceControlBioProbeReader);
            this.tabPageDeviceControlBioProbeReader.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlBioProbeReader.Name = "tabPageDeviceControlBioProbeReader";
            this.tabPageDeviceControlBioProbeReader.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlBioProbeReader.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlBioProbeReader.TabIndex = 0;
            this.tabPageDeviceControlBioProbeReader.Text = "BioProbe Board Settings";
            this.tabPageDeviceControlBioProbeReader.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlBioProbeReader
            // 
            this.panelDeviceControlBioProbeReader.AutoScroll = true;
            this.panelDeviceControlBioProbeReader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlBioProbeReader.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlBioProbeReader.Name = "panelDeviceControlBioProbeReader";
            this.panelDeviceControlBioProbeReader.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlBioProbeReader.TabIndex = 1;
            // 
            // tabPageDeviceControlBioProbeReports
            // 
            this.tabPageDeviceControlBioProbeReports.Controls.Add(this.panelDeviceControlBioProbeReports);
            this.tabPageDeviceControlBioProbeReports.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlBioProbeReports.Name = "tabPageDeviceControlBioProbeReports";
            this.tabPageDeviceControlBioProbeReports.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlBioProbeReports.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlBioProbeReports.TabIndex = 2;
            this.tabPageDeviceControlBioProbeReports.Text = "BioProbe Board Reports";
            this.tabPageDeviceControlBioProbeReports.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlBioProbeReports
            // 
            this.panelDeviceControlBioProbeReports.AutoScroll = true;
            this.panelDeviceControlBioProbeReports.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlBioProbeReports.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlBioProbeReports.Name = "panelDeviceControlBioProbeReports";
            this.panelDeviceControlBioProbeReports.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlBioProbeReports.TabIndex = 2;
            // 
            // tabPageDeviceControlUSBLoggerIS1001
            // 
            this.tabPageDeviceControlUSBLoggerIS1001.Controls.Add(this.tabControlDeviceControlUSBLoggerIS1001);
            this.tabPageDeviceControlUSBLoggerIS1001.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlUSBLoggerIS1001.Name = "tabPageDeviceControlUSBLoggerIS1001";
            this.tabPageDeviceControlUSBLoggerIS1001.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlUSBLoggerIS1001.Size = new System.Drawing.Size(332, 571);
            this.tabPageDeviceControlUSBLoggerIS1001.TabIndex = 8;
            this.tabPageDeviceControlUSBLoggerIS1001.Text = "USB Data Logger";
            this.tabPageDeviceControlUSBLoggerIS1001.UseVisualStyleBackColor = true;
            // 
            // tabControlDeviceControlUSBLoggerIS1001
            // 
            this.tabControlDeviceControlUSBLoggerIS1001.Controls.Add(this.tabPageDeviceControlUSBLoggerLogger);
            this.tabControlDeviceControlUSBLoggerIS1001.Controls.Add(this.tabPageDeviceControlUSBLoggerIS1001IS1001Reader);
            this.tabControlDeviceControlUSBLoggerIS1001.Controls.Add(this.tabPageDeviceControlUSBLoggerIS1001IS1001Antenna);
            this.tabControlDeviceControlUSBLoggerIS1001.Controls.Add(this.tabPageDeviceControlUSBLoggerIS1001IS1001Communication);
            this.tabControlDeviceControlUSBLoggerIS1001.Controls.Add(this.tabPageDeviceControlUSBLoggerIS1001IS1001Memory);
            this.tabControlDeviceControlUSBLoggerIS1001.Controls.Add(this.tabPageDeviceControlUSBLoggerIS1001IS1001Reports);
            this.tabControlDeviceControlUSBLoggerIS1001.Controls.Add(this.tabPageDeviceControlUSBLoggerIS1001IS1001Diags);
            this.tabControlDeviceControlUSBLoggerIS1001.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlDeviceControlUSBLoggerIS1001.Location = new System.Drawing.Point(3, 3);
            this.tabControlDeviceControlUSBLoggerIS1001.Name = "tabControlDeviceControlUSBLoggerIS1001";
            this.tabControlDeviceControlUSBLoggerIS1001.SelectedIndex = 0;
            this.tabControlDeviceControlUSBLoggerIS1001.Size = new System.Drawing.Size(326, 565);
            this.tabControlDeviceControlUSBLoggerIS1001.TabIndex = 3;
            // 
            // tabPageDeviceControlUSBLoggerLogger
            // 
            this.tabPageDeviceControlUSBLoggerLogger.Controls.Add(this.panelDeviceControlUSBLoggerIS1001USBLogger);
            this.tabPageDeviceControlUSBLoggerLogger.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlUSBLoggerLogger.Name = "tabPageDeviceControlUSBLoggerLogger";
            this.tabPageDeviceControlUSBLoggerLogger.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlUSBLoggerLogger.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlUSBLoggerLogger.TabIndex = 0;
            this.tabPageDeviceControlUSBLoggerLogger.Text = "USB Data Logger Settings";
            this.tabPageDeviceControlUSBLoggerLogger.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlUSBLoggerIS1001USBLogger
            // 
            this.panelDeviceControlUSBLoggerIS1001USBLogger.AutoScroll = true;
            this.panelDeviceControlUSBLoggerIS1001USBLogger.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlUSBLoggerIS1001USBLogger.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlUSBLoggerIS1001USBLogger.Name = "panelDeviceControlUSBLoggerIS1001USBLogger";
            this.panelDeviceControlUSBLoggerIS1001USBLogger.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlUSBLoggerIS1001USBLogger.TabIndex = 1;
            // 
            // tabPageDeviceControlUSBLoggerIS1001IS1001Reader
            // 
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Reader.Controls.Add(this.panelDeviceControlUSBLoggerIS1001IS1001Reader);
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Reader.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Reader.Name = "tabPageDeviceControlUSBLoggerIS1001IS1001Reader";
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Reader.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Reader.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Reader.TabIndex = 1;
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Reader.Text = "IS1001 Reader Settings";
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Reader.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlUSBLoggerIS1001IS1001Reader
            // 
            this.panelDeviceControlUSBLoggerIS1001IS1001Reader.AutoScroll = true;
            this.panelDeviceControlUSBLoggerIS1001IS1001Reader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlUSBLoggerIS1001IS1001Reader.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlUSBLoggerIS1001IS1001Reader.Name = "panelDeviceControlUSBLoggerIS1001IS1001Reader";
            this.panelDeviceControlUSBLoggerIS1001IS1001Reader.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlUSBLoggerIS1001IS1001Reader.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlUSBLoggerIS1001IS1001Reader.TabIndex = 16;
            this.panelDeviceControlUSBLoggerIS1001IS1001Reader.Tag = "";
            // 
            // tabPageDeviceControlUSBLoggerIS1001IS1001Antenna
            // 
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Antenna.Controls.Add(this.panelDeviceControlUSBLoggerIS1001IS1001Antenna);
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Antenna.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Antenna.Name = "tabPageDeviceControlUSBLoggerIS1001IS1001Antenna";
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Antenna.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Antenna.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Antenna.TabIndex = 2;
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Antenna.Text = "IS1001 Antenna/Detection Settings";
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Antenna.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlUSBLoggerIS1001IS1001Antenna
            // 
            this.panelDeviceControlUSBLoggerIS1001IS1001Antenna.AutoScroll = true;
            this.panelDeviceControlUSBLoggerIS1001IS1001Antenna.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlUSBLoggerIS1001IS1001Antenna.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlUSBLoggerIS1001IS1001Antenna.Name = "panelDeviceControlUSBLoggerIS1001IS1001Antenna";
            this.panelDeviceControlUSBLoggerIS1001IS1001Antenna.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlUSBLoggerIS1001IS1001Antenna.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlUSBLoggerIS1001IS1001Antenna.TabIndex = 17;
            this.panelDeviceControlUSBLoggerIS1001IS1001Antenna.Tag = "";
            // 
            // tabPageDeviceControlUSBLoggerIS1001IS1001Communication
            // 
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Communication.Controls.Add(this.panelDeviceControlUSBLoggerIS1001IS1001Comm);
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Communication.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Communication.Name = "tabPageDeviceControlUSBLoggerIS1001IS1001Communication";
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Communication.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Communication.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Communication.TabIndex = 3;
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Communication.Text = "IS1001 Communication Settings";
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Communication.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlUSBLoggerIS1001IS1001Comm
            // 
            this.panelDeviceControlUSBLoggerIS1001IS1001Comm.AutoScroll = true;
            this.panelDeviceControlUSBLoggerIS1001IS1001Comm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlUSBLoggerIS1001IS1001Comm.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlUSBLoggerIS1001IS1001Comm.Name = "panelDeviceControlUSBLoggerIS1001IS1001Comm";
            this.panelDeviceControlUSBLoggerIS1001IS1001Comm.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlUSBLoggerIS1001IS1001Comm.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlUSBLoggerIS1001IS1001Comm.TabIndex = 17;
            this.panelDeviceControlUSBLoggerIS1001IS1001Comm.Tag = "";
            // 
            // tabPageDeviceControlUSBLoggerIS1001IS1001Memory
            // 
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Memory.Controls.Add(this.panelDeviceControlUSBLoggerIS1001IS1001Memory);
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Memory.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Memory.Name = "tabPageDeviceControlUSBLoggerIS1001IS1001Memory";
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Memory.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Memory.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Memory.TabIndex = 4;
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Memory.Text = "IS1001 Memory Settings";
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Memory.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlUSBLoggerIS1001IS1001Memory
            // 
            this.panelDeviceControlUSBLoggerIS1001IS1001Memory.AutoScroll = true;
            this.panelDeviceControlUSBLoggerIS1001IS1001Memory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlUSBLoggerIS1001IS1001Memory.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlUSBLoggerIS1001IS1001Memory.Name = "panelDeviceControlUSBLoggerIS1001IS1001Memory";
            this.panelDeviceControlUSBLoggerIS1001IS1001Memory.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlUSBLoggerIS1001IS1001Memory.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlUSBLoggerIS1001IS1001Memory.TabIndex = 17;
            this.panelDeviceControlUSBLoggerIS1001IS1001Memory.Tag = "";
            // 
            // tabPageDeviceControlUSBLoggerIS1001IS1001Reports
            // 
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Reports.Controls.Add(this.panelDeviceControlUSBLoggerIS1001IS1001Reports);
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Reports.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Reports.Name = "tabPageDeviceControlUSBLoggerIS1001IS1001Reports";
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Reports.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Reports.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Reports.TabIndex = 5;
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Reports.Text = "IS1001 Reports";
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Reports.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlUSBLoggerIS1001IS1001Reports
            // 
            this.panelDeviceControlUSBLoggerIS1001IS1001Reports.AutoScroll = true;
            this.panelDeviceControlUSBLoggerIS1001IS1001Reports.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlUSBLoggerIS1001IS1001Reports.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlUSBLoggerIS1001IS1001Reports.Name = "panelDeviceControlUSBLoggerIS1001IS1001Reports";
            this.panelDeviceControlUSBLoggerIS1001IS1001Reports.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlUSBLoggerIS1001IS1001Reports.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlUSBLoggerIS1001IS1001Reports.TabIndex = 17;
            this.panelDeviceControlUSBLoggerIS1001IS1001Reports.Tag = "";
            // 
            // tabPageDeviceControlUSBLoggerIS1001IS1001Diags
            // 
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Diags.Controls.Add(this.panelDeviceControlUSBLoggerIS1001IS1001Diags);
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Diags.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Diags.Name = "tabPageDeviceControlUSBLoggerIS1001IS1001Diags";
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Diags.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Diags.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Diags.TabIndex = 6;
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Diags.Text = "IS1001 Diagnostics";
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Diags.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlUSBLoggerIS1001IS1001Diags
            // 
            this.panelDeviceControlUSBLoggerIS1001IS1001Diags.AutoScroll = true;
            this.panelDeviceControlUSBLoggerIS1001IS1001Diags.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlUSBLoggerIS1001IS1001Diags.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlUSBLoggerIS1001IS1001Diags.Name = "panelDeviceControlUSBLoggerIS1001IS1001Diags";
            this.panelDeviceControlUSBLoggerIS1001IS1001Diags.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlUSBLoggerIS1001IS1001Diags.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlUSBLoggerIS1001IS1001Diags.TabIndex = 19;
            this.panelDeviceControlUSBLoggerIS1001IS1001Diags.Tag = "";
            // 
            // tabPageDeviceControlMeasuringBoard
            // 
            this.tabPageDeviceControlMeasuringBoard.Controls.Add(this.tabControlDeviceControlMeasuringBoard);
            this.tabPageDeviceControlMeasuringBoard.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlMeasuringBoard.Name = "tabPageDeviceControlMeasuringBoard";
            this.tabPageDeviceControlMeasuringBoard.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlMeasuringBoard.Size = new System.Drawing.Size(332, 571);
            this.tabPageDeviceControlMeasuringBoard.TabIndex = 4;
            this.tabPageDeviceControlMeasuringBoard.Text = "Fish Measuring Board";
            this.tabPageDeviceControlMeasuringBoard.UseVisualStyleBackColor = true;
            // 
            // tabControlDeviceControlMeasuringBoard
            // 
            this.tabControlDeviceControlMeasuringBoard.Controls.Add(this.tabPageDeviceControlMeasuringBoardReader);
            this.tabControlDeviceControlMeasuringBoard.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlDeviceControlMeasuringBoard.Location = new System.Drawing.Point(3, 3);
            this.tabControlDeviceControlMeasuringBoard.Name = "tabControlDeviceControlMeasuringBoard";
            this.tabControlDeviceControlMeasuringBoard.SelectedIndex = 0;
            this.tabControlDeviceControlMeasuringBoard.Size = new System.Drawing.Size(326, 565);
            this.tabControlDeviceControlMeasuringBoard.TabIndex = 3;
            // 
            // tabPageDeviceControlMeasuringBoardReader
            // 
            this.tabPageDeviceControlMeasuringBoardReader.Controls.Add(this.panelDeviceControlMeasuringBoardReader);
            this.tabPageDeviceControlMeasuringBoardReader.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlMeasuringBoardReader.Name = "tabPageDeviceControlMeasuringBoardReader";
            this.tabPageDeviceControlMeasuringBoardReader.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlMeasuringBoardReader.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlMeasuringBoardReader.TabIndex = 0;
            this.tabPageDeviceControlMeasuringBoardReader.Text = "Measuring Board Settings";
            this.tabPageDeviceControlMeasuringBoardReader.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlMeasuringBoardReader
            // 
            this.panelDeviceControlMeasuringBoardReader.AutoScroll = true;
            this.panelDeviceControlMeasuringBoardReader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlMeasuringBoardReader.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlMeasuringBoardReader.Name = "panelDeviceControlMeasuringBoardReader";
            this.panelDeviceControlMeasuringBoardReader.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlMeasuringBoardReader.TabIndex = 1;
            // 
            // tabPageDeviceControlGeneric
            // 
            this.tabPageDeviceControlGeneric.Controls.Add(this.panelDeviceControlGeneric);
            this.tabPageDeviceControlGeneric.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlGeneric.Name = "tabPageDeviceControlGeneric";
            this.tabPageDeviceControlGeneric.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlGeneric.Size = new System.Drawing.Size(332, 571);
            this.tabPageDeviceControlGeneric.TabIndex = 11;
            this.tabPageDeviceControlGeneric.Text = "Generic";
            this.tabPageDeviceControlGeneric.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlGeneric
            // 
            this.panelDeviceControlGeneric.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlGeneric.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlGeneric.Name = "panelDeviceControlGeneric";
            this.panelDeviceControlGeneric.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlGeneric.Size = new System.Drawing.Size(326, 565);
            this.panelDeviceControlGeneric.TabIndex = 0;
            // 
            // tabPageDownload
            // 
            this.tabPageDownload.Controls.Add(this.panelDownload);
            this.tabPageDownload.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(103)))), ((int)(((byte)(127)))));
            this.tabPageDownload.Location = new System.Drawing.Point(4, 28);
            this.tabPageDownload.Name = "tabPageDownload";
            this.tabPageDownload.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDownload.Size = new System.Drawing.Size(1164, 626);
            this.tabPageDownload.TabIndex = 0;
            this.tabPageDownload.Text = "  Tag Memory Manager  ";
            this.tabPageDownload.UseVisualStyleBackColor = true;
            // 
            // panelDownload
            // 
            this.panelDownload.Controls.Add(this.panelDownloadList);
            this.panelDownload.Controls.Add(this.panelDownloadListControl);
            this.panelDownload.Controls.Add(this.panelDownloadControl);
            this.panelDownload.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDownload.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.panelDownload.Location = new System.Drawing.Point(3, 3);
            this.panelDownload.Name = "panelDownload";
            this.panelDownload.Size = new System.Drawing.Size(1158, 620);
            this.panelDownload.TabIndex = 1;
            // 
            // panelDownloadList
            // 
            this.panelDownloadList.Controls.Add(this.dataGridViewDownload);
            this.panelDownloadList.Controls.Add(this.statusStripDownload);
            this.panelDownloadList.Controls.Add(this.panelDownloadNavigator);
            this.panelDownloadList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDownloadList.Location = new System.Drawing.Point(0, 54);
            this.panelDownloadList.Name = "panelDownloadList";
            this.panelDownloadList.Padding = new System.Windows.Forms.Padding(1, 2, 0, 1);
            this.panelDownloadList.Size = new System.Drawing.Size(968, 566);
            this.panelDownloadList.TabIndex = 1;
            // 
            // dataGridViewDownload
            // 
            this.dataGridViewDownload.AllowUserToAddRows = false;
            this.dataGridViewDownload.AllowUserToDeleteRows = false;
            this.dataGridViewDownload.AllowUserToResizeRows = false;
            this.dataGridViewDownload.AutoGenerateColumns = false;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle1.Padding = new System.Windows.Forms.Padding(1);
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewDownload.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewDownload.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewDownload.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.indexTagDataGridViewTextBoxColumn1,
            this.scanDateTimeDataGridViewTextBoxColumn,
            this.downloadDateTimeDataGridViewTextBoxColumn,
            this.tagIDDataGridViewTextBoxColumn1,
            this.isDuplicateDataGridViewCheckBoxColumn,
            this.gPSLongitudeDataGridViewTextBoxColumn,
            this.gPSLatitudeDataGridViewTextBoxColumn,
            this.fileNameDataGridViewTextBoxColumn,
            this.antennaIDDataGridViewTextBoxColumn,
            this.temperatureDataGridViewTextBoxColumn,
            this.signalLevelDataGridViewTextBoxColumn,
            this.readerIDDataGridViewTextBoxColumn});
            this.dataGridViewDownload.ContextMenuStrip = this.contextMenuStripDownload;
            this.dataGridViewDownload.DataSource = this.dataTableDownloadBindingSource;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(103)))), ((int)(((byte)(127)))));
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(103)))), ((int)(((byte)(127)))));
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewDownload.DefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridViewDownload.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewDownload.EnableHeadersVisualStyles = false;
            this.dataGridViewDownload.Location = new System.Drawing.Point(1, 28);
            this.dataGridViewDownload.Name = "dataGridViewDownload";
            this.dataGridViewDownload.ReadOnly = true;
            this.dataGridViewDownload.RowHeadersVisible = false;
            this.dataGridViewDownload.RowHeadersWidth = 62;
            this.dataGridViewDownload.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.dataGridViewDownload.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewDownload.ShowCellErrors = false;
            this.dataGridViewDownload.ShowCellToolTips = false;
            this.dataGridViewDownload.ShowEditingIcon = false;
            this.dataGridViewDownload.ShowRowErrors = false;
            this.dataGridViewDownload.Size = new System.Drawing.Size(967, 515);
            this.dataGridViewDownload.TabIndex = 3;
            this.dataGridViewDownload.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dataGridViewDownload_CellFormatting);
            this.dataGridViewDownload.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridViewDownload_DataError);
            this.dataGridViewDownload.SelectionChanged += new System.EventHandler(this.dataGridViewDownload_SelectionChanged);
            // 
            // indexTagDataGridViewTextBoxColumn1
            // 
            this.indexTagDataGridViewTextBoxColumn1.DataPropertyName = "Index_Tag";
            this.indexTagDataGridViewTextBoxColumn1.HeaderText = "Index_Tag";
            this.indexTagDataGridViewTextBoxColumn1.MinimumWidth = 8;
            this.indexTagDataGridViewTextBoxColumn1.Name = "indexTagDataGridViewTextBoxColumn1";
            this.indexTagDataGridViewTextBoxColumn1.ReadOnly = true;
            this.indexTagDataGridViewTextBoxColumn1.Width = 150;
            // 
            // scanDateTimeDataGridViewTextBoxColumn
            // 
            this.scanDateTimeDataGridViewTextBoxColumn.DataPropertyName = "ScanDateTime";
            this.scanDateTimeDataGridViewTextBoxColumn.HeaderText = "ScanDateTime";
            this.scanDateTimeDataGridViewTextBoxColumn.MinimumWidth = 8;
            this.scanDateTimeDataGridViewTextBoxColumn.Name = "scanDateTimeDataGridViewTextBoxColumn";
            this.scanDateTimeDataGridViewTextBoxColumn.ReadOnly = true;
            this.scanDateTimeDataGridViewTextBoxColumn.Width = 150;
            // 
            // downloadDateTimeDataGridViewTextBoxColumn
            // 
            this.downloadDateTimeDataGridViewTextBoxColumn.DataPropertyName = "DownloadDateTime";
            this.downloadDateTimeDataGridViewTextBoxColumn.HeaderText = "DownloadDateTime";
            this.downloadDateTimeDataGridViewTextBoxColumn.MinimumWidth = 8;
            this.downloadDateTimeDataGridViewTextBoxColumn.Name = "downloadDateTimeDataGridViewTextBoxColumn";
            this.downloadDateTimeDataGridViewTextBoxColumn.ReadOnly = true;
            this.downloadDateTimeDataGridViewTextBoxColumn.Width = 150;
            // 
            // tagIDDataGridViewTextBoxColumn1
            // 
            this.tagIDDataGridViewTextBoxColumn1.DataPropertyName = "TagID";
            this.tagIDDataGridViewTextBoxColumn1.HeaderText = "TagID";
            this.tagIDDataGridViewTextBoxColumn1.MinimumWidth = 8;
            this.tagIDDataGridViewTextBoxColumn1.Name = "tagIDDataGridViewTextBoxColumn1";
            this.tagIDDataGridViewTextBoxColumn1.ReadOnly = true;
            this.tagIDDataGridViewTextBoxColumn1.Width = 150;
            // 
            // isDuplicateDataGridViewCheckBoxColumn
            // 
            this.isDuplicateDataGridViewCheckBoxColumn.DataPropertyName = "IsDuplicate";
            this.isDuplicateDataGridViewCheckBoxColumn.HeaderText = "IsDuplicate";
            this.isDuplicateDataGridViewCheckBoxColumn.MinimumWidth = 8;
            this.isDuplicateDataGridViewCheckBoxColumn.Name = "isDuplicateDataGridViewCheckBoxColumn";
            this.isDuplicateDataGridViewCheckBoxColumn.ReadOnly = true;
            this.isDuplicateDataGridViewCheckBoxColumn.Width = 150;
            // 
            // gPSLongitudeDataGridViewTextBoxColumn
            // 
            this.gPSLongitudeDataGridViewTextBoxColumn.DataPropertyName = "GPS_Longitude";
            this.gPSLongitudeDataGridViewTextBoxColumn.HeaderText = "GPS_Longitude";
            this.gPSLongitudeDataGridViewTextBoxColumn.MinimumWidth = 8;
            this.gPSLongitudeDataGridViewTextBoxColumn.Name = "gPSLongitudeDataGridViewTextBoxColumn";
            this.gPSLongitudeDataGridViewTextBoxColumn.ReadOnly = true;
            this.gPSLongitudeDataGridViewTextBoxColumn.Width = 150;
            // 
            // gPSLatitudeDataGridViewTextBoxColumn
            // 
            this.gPSLatitudeDataGridViewTextBoxColumn.DataPropertyName = "GPS_Latitude";
            this.gPSLatitudeDataGridViewTextBoxColumn.HeaderText = "GPS_Latitude";
            this.gPSLatitudeDataGridViewTextBoxColumn.MinimumWidth = 8;
            this.gPSLatitudeDataGridViewTextBoxColumn.Name = "gPSLatitudeDataGridViewTextBoxColumn";
            this.gPSLatitudeDataGridViewTextBoxColumn.ReadOnly = true;
            this.gPSLatitudeDataGridViewTextBoxColumn.Width = 150;
            // 
            // fileNameDataGridViewTextBoxColumn
            // 
            this.fileNameDataGridViewTextBoxColumn.DataPropertyName = "FileName";
            this.fileNameDataGridViewTextBoxColumn.HeaderText = "FileName";
            this.fileNameDataGridViewTextBoxColumn.MinimumWidth = 8;
            this.fileNameDataGridViewTextBoxColumn.Name = "fileNameDataGridViewTextBoxColumn";
            this.fileNameDataGridViewTextBoxColumn.ReadOnly = true;
            this.fileNameDataGridViewTextBoxColumn.Width = 150;
            // 
            // antennaIDDataGridViewTextBoxColumn
            // 
            this.antennaIDDataGridViewTextBoxColumn.DataPropertyName = "AntennaID";
            this.antennaIDDataGridViewTextBoxColumn.HeaderText = "AntennaID";
            this.antennaIDDataGridViewTextBoxColumn.MinimumWidth = 8;
            this.antennaIDDataGridViewTextBoxColumn.Name = "antennaIDDataGridViewTextBoxColumn";
            this.antennaIDDataGridViewTextBoxColumn.ReadOnly = true;
            this.antennaIDDataGridViewTextBoxColumn.Width = 150;
            // 
            // temperatureDataGridViewTextBoxColumn
            // 
            this.temperatureDataGridViewTextBoxColumn.DataPropertyName = "Temperature";
            this.temperatureDataGridViewTextBoxColumn.HeaderText = "Temperature";
            this.temperatureDataGridViewTextBoxColumn.MinimumWidth = 8;
            this.temperatureDataGridViewTextBoxColumn.Name = "temperatureDataGridViewTextBoxColumn";
            this.temperatureDataGridViewTextBoxColumn.ReadOnly = true;
            this.temperatureDataGridViewTextBoxColumn.Width = 150;
            // 
            // signalLevelDataGridViewTextBoxColumn
            // 
            this.signalLevelDataGridViewTextBoxColumn.DataPropertyName = "SignalLevel";
            this.signalLevelDataGridViewTextBoxColumn.HeaderText = "Signal Level";
            this.signalLevelDataGridViewTextBoxColumn.MinimumWidth = 8;
            this.signalLevelDataGridViewTextBoxColumn.Name = "signalLevelDataGridViewTextBoxColumn";
            this.signalLevelDataGridViewTextBoxColumn.ReadOnly = true;
            this.signalLevelDataGridViewTextBoxColumn.Width = 150;
            // 
            // readerIDDataGridViewTextBoxColumn
            // 
            this.readerIDDataGridViewTextBoxColumn.DataPropertyName = "ReaderID";
            this.readerIDDataGridViewTextBoxColumn.HeaderText = "ReaderID";
            this.readerIDDataGridViewTextBoxColumn.MinimumWidth = 8;
            this.readerIDDataGridViewTextBoxColumn.Name = "readerIDDataGridViewTextBoxColumn";
            this.readerIDDataGridViewTextBoxColumn.ReadOnly = true;
            this.readerIDDataGridViewTextBoxColumn.Width = 150;
        }
    }
}
