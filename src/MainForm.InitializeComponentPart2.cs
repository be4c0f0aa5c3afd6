/*
 * Lays out per-model settings tabs holding docked, auto-scrolling panels.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DeviceMan
{
    public partial class MainForm : Form
    {
        private void InitializeComponentPart2()
        {
            // 
            // tabPageDeviceControlGPRPlusComm
            // 
            this.tabPageDeviceControlGPRPlusComm.Name = "tabPageDeviceControlGPRPlusComm";
            this.tabPageDeviceControlGPRPlusComm.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlGPRPlusComm.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlGPRPlusComm.TabIndex = 3;
            this.tabPageDeviceControlGPRPlusComm.Text = "Communication Settings";
            this.tabPageDeviceControlGPRPlusComm.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlGPRPlusComm
            // 
            this.panelDeviceControlGPRPlusComm.AutoScroll = true;
            this.panelDeviceControlGPRPlusComm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlGPRPlusComm.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlGPRPlusComm.Name = "panelDeviceControlGPRPlusComm";
            this.panelDeviceControlGPRPlusComm.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlGPRPlusComm.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlGPRPlusComm.TabIndex = 19;
            this.panelDeviceControlGPRPlusComm.Tag = "";
            // 
            // tabPageDeviceControlGPRPlusMemory
            // 
            this.tabPageDeviceControlGPRPlusMemory.Controls.Add(this.panelDeviceControlGPRPlusMemory);
            this.tabPageDeviceControlGPRPlusMemory.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlGPRPlusMemory.Name = "tabPageDeviceControlGPRPlusMemory";
            this.tabPageDeviceControlGPRPlusMemory.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlGPRPlusMemory.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlGPRPlusMemory.TabIndex = 4;
            this.tabPageDeviceControlGPRPlusMemory.Text = "Memory Settings";
            this.tabPageDeviceControlGPRPlusMemory.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlGPRPlusMemory
            // 
            this.panelDeviceControlGPRPlusMemory.AutoScroll = true;
            this.panelDeviceControlGPRPlusMemory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlGPRPlusMemory.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlGPRPlusMemory.Name = "panelDeviceControlGPRPlusMemory";
            this.panelDeviceControlGPRPlusMemory.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlGPRPlusMemory.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlGPRPlusMemory.TabIndex = 19;
            this.panelDeviceControlGPRPlusMemory.Tag = "";
            // 
            // tabPageDeviceControlGPRPlusReports
            // 
            this.tabPageDeviceControlGPRPlusReports.Controls.Add(this.panelDeviceControlGPRPlusReports);
            this.tabPageDeviceControlGPRPlusReports.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlGPRPlusReports.Name = "tabPageDeviceControlGPRPlusReports";
            this.tabPageDeviceControlGPRPlusReports.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlGPRPlusReports.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlGPRPlusReports.TabIndex = 5;
            this.tabPageDeviceControlGPRPlusReports.Text = "Reports";
            this.tabPageDeviceControlGPRPlusReports.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlGPRPlusReports
            // 
            this.panelDeviceControlGPRPlusReports.AutoScroll = true;
            this.panelDeviceControlGPRPlusReports.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlGPRPlusReports.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlGPRPlusReports.Name = "panelDeviceControlGPRPlusReports";
            this.panelDeviceControlGPRPlusReports.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlGPRPlusReports.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlGPRPlusReports.TabIndex = 20;
            this.panelDeviceControlGPRPlusReports.Tag = "";
            // 
            // tabPageDeviceControlBPR3001
            // 
            this.tabPageDeviceControlBPR3001.Controls.Add(this.tabControlDeviceControlBPR3001);
            this.tabPageDeviceControlBPR3001.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlBPR3001.Name = "tabPageDeviceControlBPR3001";
            this.tabPageDeviceControlBPR3001.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlBPR3001.Size = new System.Drawing.Size(332, 571);
            this.tabPageDeviceControlBPR3001.TabIndex = 18;
            this.tabPageDeviceControlBPR3001.Text = "BPR 3001";
            this.tabPageDeviceControlBPR3001.UseVisualStyleBackColor = true;
            // 
            // tabControlDeviceControlBPR3001
            // 
            this.tabControlDeviceControlBPR3001.Controls.Add(this.tabPageDeviceControlBPR3001Reader);
            this.tabControlDeviceControlBPR3001.Controls.Add(this.tabPageDeviceControlBPR3001Alarms);
            this.tabControlDeviceControlBPR3001.Controls.Add(this.tabPageDeviceControlBPR3001Antenna);
            this.tabControlDeviceControlBPR3001.Controls.Add(this.tabPageDeviceControlBPR3001Comm);
            this.tabControlDeviceControlBPR3001.Controls.Add(this.tabPageControlBPR3001Memory);
            this.tabControlDeviceControlBPR3001.Controls.Add(this.tabPageDeviceControlBPR3001Reports);
            this.tabControlDeviceControlBPR3001.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlDeviceControlBPR3001.Location = new System.Drawing.Point(3, 3);
            this.tabControlDeviceControlBPR3001.Name = "tabControlDeviceControlBPR3001";
            this.tabControlDeviceControlBPR3001.SelectedIndex = 0;
            this.tabControlDeviceControlBPR3001.Size = new System.Drawing.Size(326, 565);
            this.tabControlDeviceControlBPR3001.TabIndex = 2;
            // 
            // tabPageDeviceControlBPR3001Reader
            // 
            this.tabPageDeviceControlBPR3001Reader.Controls.Add(this.panelDeviceControlBPR3001Reader);
            this.tabPageDeviceControlBPR3001Reader.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlBPR3001Reader.Name = "tabPageDeviceControlBPR3001Reader";
            this.tabPageDeviceControlBPR3001Reader.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlBPR3001Reader.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlBPR3001Reader.TabIndex = 0;
            this.tabPageDeviceControlBPR3001Reader.Text = "Reader Settings";
            this.tabPageDeviceControlBPR3001Reader.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlBPR3001Reader
            // 
            this.panelDeviceControlBPR3001Reader.AutoScroll = true;
            this.panelDeviceControlBPR3001Reader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlBPR3001Reader.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlBPR3001Reader.Name = "panelDeviceControlBPR3001Reader";
            this.panelDeviceControlBPR3001Reader.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlBPR3001Reader.TabIndex = 1;
            // 
            // tabPageDeviceControlBPR3001Alarms
            // 
            this.tabPageDeviceControlBPR3001Alarms.Controls.Add(this.panelDeviceControlBPR3001Alarms);
            this.tabPageDeviceControlBPR3001Alarms.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlBPR3001Alarms.Name = "tabPageDeviceControlBPR3001Alarms";
            this.tabPageDeviceControlBPR3001Alarms.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlBPR3001Alarms.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlBPR3001Alarms.TabIndex = 6;
            this.tabPageDeviceControlBPR3001Alarms.Text = "Alarms";
            this.tabPageDeviceControlBPR3001Alarms.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlBPR3001Alarms
            // 
            this.panelDeviceControlBPR3001Alarms.AutoScroll = true;
            this.panelDeviceControlBPR3001Alarms.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlBPR3001Alarms.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlBPR3001Alarms.Name = "panelDeviceControlBPR3001Alarms";
            this.panelDeviceControlBPR3001Alarms.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlBPR3001Alarms.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlBPR3001Alarms.TabIndex = 17;
            this.panelDeviceControlBPR3001Alarms.Tag = "";
            // 
            // tabPageDeviceControlBPR3001Antenna
            // 
            this.tabPageDeviceControlBPR3001Antenna.Controls.Add(this.panelDeviceControlBPR3001Antenna);
            this.tabPageDeviceControlBPR3001Antenna.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlBPR3001Antenna.Name = "tabPageDeviceControlBPR3001Antenna";
            this.tabPageDeviceControlBPR3001Antenna.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlBPR3001Antenna.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlBPR3001Antenna.TabIndex = 1;
            this.tabPageDeviceControlBPR3001Antenna.Text = "Antenna/Detection Settings";
            this.tabPageDeviceControlBPR3001Antenna.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlBPR3001Antenna
            // 
            this.panelDeviceControlBPR3001Antenna.AutoScroll = true;
            this.panelDeviceControlBPR3001Antenna.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlBPR3001Antenna.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlBPR3001Antenna.Name = "panelDeviceControlBPR3001Antenna";
            this.panelDeviceControlBPR3001Antenna.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlBPR3001Antenna.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlBPR3001Antenna.TabIndex = 14;
            this.panelDeviceControlBPR3001Antenna.Tag = "";
            // 
            // tabPageDeviceControlBPR3001Comm
            // 
            this.tabPageDeviceControlBPR3001Comm.Controls.Add(this.panelDeviceControlBPR3001Comm);
            this.tabPageDeviceControlBPR3001Comm.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlBPR3001Comm.Name = "tabPageDeviceControlBPR3001Comm";
            this.tabPageDeviceControlBPR3001Comm.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlBPR3001Comm.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlBPR3001Comm.TabIndex = 4;
            this.tabPageDeviceControlBPR3001Comm.Text = "Communication Settings";
            this.tabPageDeviceControlBPR3001Comm.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlBPR3001Comm
            // 
            this.panelDeviceControlBPR3001Comm.AutoScroll = true;
            this.panelDeviceControlBPR3001Comm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlBPR3001Comm.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlBPR3001Comm.Name = "panelDeviceControlBPR3001Comm";
            this.panelDeviceControlBPR3001Comm.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlBPR3001Comm.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlBPR3001Comm.TabIndex = 16;
            this.panelDeviceControlBPR3001Comm.Tag = "";
            // 
            // tabPageControlBPR3001Memory
            // 
            this.tabPageControlBPR3001Memory.Controls.Add(this.panelDeviceControlBPR3001Memory);
            this.tabPageControlBPR3001Memory.Location = new System.Drawing.Point(4, 22);
            this.tabPageControlBPR3001Memory.Name = "tabPageControlBPR3001Memory";
            this.tabPageControlBPR3001Memory.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageControlBPR3001Memory.Size = new System.Drawing.Size(318, 539);
            this.tabPageControlBPR3001Memory.TabIndex = 5;
            this.tabPageControlBPR3001Memory.Text = "Memory Settings";
            this.tabPageControlBPR3001Memory.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlBPR3001Memory
            // 
            this.panelDeviceControlBPR3001Memory.AutoScroll = true;
            this.panelDeviceControlBPR3001Memory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlBPR3001Memory.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlBPR3001Memory.Name = "panelDeviceControlBPR3001Memory";
            this.panelDeviceControlBPR3001Memory.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlBPR3001Memory.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlBPR3001Memory.TabIndex = 16;
            this.panelDeviceControlBPR3001Memory.Tag = "";
            // 
            // tabPageDeviceControlBPR3001Reports
            // 
            this.tabPageDeviceControlBPR3001Reports.Controls.Add(this.panelDeviceControlBPR3001Reports);
            this.tabPageDeviceControlBPR3001Reports.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlBPR3001Reports.Name = "tabPageDeviceControlBPR3001Reports";
            this.tabPageDeviceControlBPR3001Reports.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlBPR3001Reports.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlBPR3001Reports.TabIndex = 3;
            this.tabPageDeviceControlBPR3001Reports.Text = "Reports";
            this.tabPageDeviceControlBPR3001Reports.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlBPR3001Reports
            // 
            this.panelDeviceControlBPR3001Reports.AutoScroll = true;
            this.panelDeviceControlBPR3001Reports.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlBPR3001Reports.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlBPR3001Reports.Name = "panelDeviceControlBPR3001Reports";
            this.panelDeviceControlBPR3001Reports.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlBPR3001Reports.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlBPR3001Reports.TabIndex = 16;
            this.panelDeviceControlBPR3001Reports.Tag = "";
            // 
            // tabPageDeviceControlRS601
            // 
            this.tabPageDeviceControlRS601.Controls.Add(this.tabControlDeviceControlRS601);
            this.tabPageDeviceControlRS601.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlRS601.Name = "tabPageDeviceControlRS601";
            this.tabPageDeviceControlRS601.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlRS601.Size = new System.Drawing.Size(332, 571);
            this.tabPageDeviceControlRS601.TabIndex = 3;
            this.tabPageDeviceControlRS601.Text = "RS601";
            this.tabPageDeviceControlRS601.UseVisualStyleBackColor = true;
            // 
            // tabControlDeviceControlRS601
            // 
            this.tabControlDeviceControlRS601.Controls.Add(this.tabPageDeviceControlRS601Reader);
            this.tabControlDeviceControlRS601.Controls.Add(this.tabPageDeviceControlRS601Display);
            this.tabControlDeviceControlRS601.Controls.Add(this.tabPageDeviceControlRS601Comm);
            this.tabControlDeviceControlRS601.Controls.Add(this.tabPageDeviceControlRS601Memory);
            this.tabControlDeviceControlRS601.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlDeviceControlRS601.Location = new System.Drawing.Point(3, 3);
            this.tabControlDeviceControlRS601.Name = "tabControlDeviceControlRS601";
            this.tabControlDeviceControlRS601.SelectedIndex = 0;
            this.tabControlDeviceControlRS601.Size = new System.Drawing.Size(326, 565);
            this.tabControlDeviceControlRS601.TabIndex = 4;
            // 
            // tabPageDeviceControlRS601Reader
            // 
            this.tabPageDeviceControlRS601Reader.Controls.Add(this.panelDeviceControlRS601Reader);
            this.tabPageDeviceControlRS601Reader.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlRS601Reader.Name = "tabPageDeviceControlRS601Reader";
            this.tabPageDeviceControlRS601Reader.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlRS601Reader.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlRS601Reader.TabIndex = 7;
            this.tabPageDeviceControlRS601Reader.Text = "Reader Settings";
            this.tabPageDeviceControlRS601Reader.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlRS601Reader
            // 
            this.panelDeviceControlRS601Reader.AutoScroll = true;
            this.panelDeviceControlRS601Reader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlRS601Reader.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlRS601Reader.Name = "panelDeviceControlRS601Reader";
            this.panelDeviceControlRS601Reader.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlRS601Reader.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlRS601Reader.TabIndex = 18;
            this.panelDeviceControlRS601Reader.Tag = "";
            // 
            // tabPageDeviceControlRS601Display
            // 
            this.tabPageDeviceControlRS601Display.Controls.Add(this.panelDeviceControlRS601Display);
            this.tabPageDeviceControlRS601Display.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlRS601Display.Name = "tabPageDeviceControlRS601Display";
            this.tabPageDeviceControlRS601Display.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlRS601Display.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlRS601Display.TabIndex = 1;
            this.tabPageDeviceControlRS601Display.Text = "Display Settings";
            this.tabPageDeviceControlRS601Display.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlRS601Display
            // 
            this.panelDeviceControlRS601Display.AutoScroll = true;
            this.panelDeviceControlRS601Display.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlRS601Display.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlRS601Display.Name = "panelDeviceControlRS601Display";
            this.panelDeviceControlRS601Display.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlRS601Display.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlRS601Display.TabIndex = 18;
            this.panelDeviceControlRS601Display.Tag = "";
            // 
            // tabPageDeviceControlRS601Comm
            // 
            this.tabPageDeviceControlRS601Comm.Controls.Add(this.panelDeviceControlRS601Comm);
            this.tabPageDeviceControlRS601Comm.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlRS601Comm.Name = "tabPageDeviceControlRS601Comm";
            this.tabPageDeviceControlRS601Comm.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlRS601Comm.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlRS601Comm.TabIndex = 4;
            this.tabPageDeviceControlRS601Comm.Text = "Communication Settings";
            this.tabPageDeviceControlRS601Comm.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlRS601Comm
            // 
            this.panelDeviceControlRS601Comm.AutoScroll = true;
            this.panelDeviceControlRS601Comm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlRS601Comm.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlRS601Comm.Name = "panelDeviceControlRS601Comm";
            this.panelDeviceControlRS601Comm.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlRS601Comm.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlRS601Comm.TabIndex = 17;
            this.panelDeviceControlRS601Comm.Tag = "";
            // 
            // tabPageDeviceControlRS601Memory
            // 
            this.tabPageDeviceControlRS601Memory.Controls.Add(this.panelDeviceControlRS601Memory);
            this.tabPageDeviceControlRS601Memory.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlRS601Memory.Name = "tabPageDeviceControlRS601Memory";
            this.tabPageDeviceControlRS601Memory.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlRS601Memory.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlRS601Memory.TabIndex = 6;
            this.tabPageDeviceControlRS601Memory.Text = "Memory Settings";
            this.tabPageDeviceControlRS601Memory.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlRS601Memory
            // 
            this.panelDeviceControlRS601Memory.AutoScroll = true;
            this.panelDeviceControlRS601Memory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlRS601Memory.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlRS601Memory.Name = "panelDeviceControlRS601Memory";
            this.panelDeviceControlRS601Memory.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlRS601Memory.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlRS601Memory.TabIndex = 19;
            this.panelDeviceControlRS601Memory.Tag = "";
            // 
            // tabPageDeviceControlIS1001
            // 
            this.tabPageDeviceControlIS1001.Controls.Add(this.tabControlDeviceControlIS1001);
            this.tabPageDeviceControlIS1001.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlIS1001.Name = "tabPageDeviceControlIS1001";
            this.tabPageDeviceControlIS1001.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlIS1001.Size = new System.Drawing.Size(332, 571);
            this.tabPageDeviceControlIS1001.TabIndex = 0;
            this.tabPageDeviceControlIS1001.Text = "IS1001";
            this.tabPageDeviceControlIS1001.UseVisualStyleBackColor = true;
            // 
            // tabControlDeviceControlIS1001
            // 
            this.tabControlDeviceControlIS1001.Controls.Add(this.tabPageDeviceControlIS1001Reader);
            this.tabControlDeviceControlIS1001.Controls.Add(this.tabPageDeviceControlIS1001Antenna);
            this.tabControlDeviceControlIS1001.Controls.Add(this.tabPageDeviceControlIS1001Comm);
            this.tabControlDeviceControlIS1001.Controls.Add(this.tabPageDeviceControlIS1001Memory);
            this.tabControlDeviceControlIS1001.Controls.Add(this.tabPageDeviceControlIS1001Reports);
            this.tabControlDeviceControlIS1001.Controls.Add(this.tabPageDeviceControlIS1001Diags);
            this.tabControlDeviceControlIS1001.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlDeviceControlIS1001.Location = new System.Drawing.Point(3, 3);
            this.tabControlDeviceControlIS1001.Name = "tabControlDeviceControlIS1001";
            this.tabControlDeviceControlIS1001.SelectedIndex = 0;
            this.tabControlDeviceControlIS1001.Size = new System.Drawing.Size(326, 565);
            this.tabControlDeviceControlIS1001.TabIndex = 1;
            // 
            // tabPageDeviceControlIS1001Reader
            // 
            this.tabPageDeviceControlIS1001Reader.Controls.Add(this.panelDeviceControlIS1001Reader);
            this.tabPageDeviceControlIS1001Reader.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlIS1001Reader.Name = "tabPageDeviceControlIS1001Reader";
            this.tabPageDeviceControlIS1001Reader.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlIS1001Reader.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlIS1001Reader.TabIndex = 0;
            this.tabPageDeviceControlIS1001Reader.Text = "Reader Settings";
            this.tabPageDeviceControlIS1001Reader.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlIS1001Reader
            // 
            this.panelDeviceControlIS1001Reader.AutoScroll = true;
            this.panelDeviceControlIS1001Reader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlIS1001Reader.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlIS1001Reader.Name = "panelDeviceControlIS1001Reader";
            this.panelDeviceControlIS1001Reader.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlIS1001Reader.TabIndex = 1;
            // 
            // tabPageDeviceControlIS1001Antenna
            // 
            this.tabPageDeviceControlIS1001Antenna.Controls.Add(this.panelDeviceControlIS1001Antenna);
            this.tabPageDeviceControlIS1001Antenna.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlIS1001Antenna.Name = "tabPageDeviceControlIS1001Antenna";
            this.tabPageDeviceControlIS1001Antenna.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlIS1001Antenna.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlIS1001Antenna.TabIndex = 1;
            this.tabPageDeviceControlIS1001Antenna.Text = "Antenna/Detection Settings";
            this.tabPageDeviceControlIS1001Antenna.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlIS1001Antenna
            // 
            this.panelDeviceControlIS1001Antenna.AutoScroll = true;
            this.panelDeviceControlIS1001Antenna.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlIS1001Antenna.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlIS1001Antenna.Name = "panelDeviceControlIS1001Antenna";
            this.panelDeviceControlIS1001Antenna.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlIS1001Antenna.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlIS1001Antenna.TabIndex = 14;
            this.panelDeviceControlIS1001Antenna.Tag = "";
            // 
            // tabPageDeviceControlIS1001Comm
            // 
            this.tabPageDeviceControlIS1001Comm.Controls.Add(this.panelDeviceControlIS1001Comm);
            this.tabPageDeviceControlIS1001Comm.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlIS1001Comm.Name = "tabPageDeviceControlIS1001Comm";
            this.tabPageDeviceControlIS1001Comm.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlIS1001Comm.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlIS1001Comm.TabIndex = 4;
            this.tabPageDeviceControlIS1001Comm.Text = "Communication Settings";
            this.tabPageDeviceControlIS1001Comm.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlIS1001Comm
            // 
            this.panelDeviceControlIS1001Comm.AutoScroll = true;
            this.panelDeviceControlIS1001Comm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlIS1001Comm.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlIS1001Comm.Name = "panelDeviceControlIS1001Comm";
            this.panelDeviceControlIS1001Comm.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlIS1001Comm.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlIS1001Comm.TabIndex = 16;
            this.panelDeviceControlIS1001Comm.Tag = "";
            // 
            // tabPageDeviceControlIS1001Memory
            // 
            this.tabPageDeviceControlIS1001Memory.Controls.Add(this.panelDeviceControlIS1001Memory);
            this.tabPageDeviceControlIS1001Memory.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlIS1001Memory.Name = "tabPageDeviceControlIS1001Memory";
            this.tabPageDeviceControlIS1001Memory.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlIS1001Memory.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlIS1001Memory.TabIndex = 5;
            this.tabPageDeviceControlIS1001Memory.Text = "Memory Settings";
            this.tabPageDeviceControlIS1001Memory.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlIS1001Memory
            // 
            this.panelDeviceControlIS1001Memory.AutoScroll = true;
            this.panelDeviceControlIS1001Memory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlIS1001Memory.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlIS1001Memory.Name = "panelDeviceControlIS1001Memory";
            this.panelDeviceControlIS1001Memory.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlIS1001Memory.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlIS1001Memory.TabIndex = 16;
            this.panelDeviceControlIS1001Memory.Tag = "";
            // 
            // tabPageDeviceControlIS1001Reports
            // 
            this.tabPageDeviceControlIS1001Reports.Controls.Add(this.panelDeviceControlIS1001Reports);
            this.tabPageDeviceControlIS1001Reports.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlIS1001Reports.Name = "tabPageDeviceControlIS1001Reports";
            this.tabPageDeviceControlIS1001Reports.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlIS1001Reports.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlIS1001Reports.TabIndex = 3;
            this.tabPageDeviceControlIS1001Reports.Text = "Reports";
            this.tabPageDeviceControlIS1001Reports.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlIS1001Reports
            // 
            this.panelDeviceControlIS1001Reports.AutoScroll = true;
            this.panelDeviceControlIS1001Reports.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlIS1001Reports.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlIS1001Reports.Name = "panelDeviceControlIS1001Reports";
            this.panelDeviceControlIS1001Reports.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlIS1001Reports.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlIS1001Reports.TabIndex = 16;
            this.panelDeviceControlIS1001Reports.Tag = "";
            // 
            // tabPageDeviceControlIS1001Diags
            // 
            this.tabPageDeviceControlIS1001Diags.Controls.Add(this.panelDeviceControlIS1001Diags);
            this.tabPageDeviceControlIS1001Diags.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlIS1001Diags.Name = "tabPageDeviceControlIS1001Diags";
            this.tabPageDeviceControlIS1001Diags.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlIS1001Diags.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlIS1001Diags.TabIndex = 6;
            this.tabPageDeviceControlIS1001Diags.Text = "Diagnostics";
            this.tabPageDeviceControlIS1001Diags.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlIS1001Diags
            // 
            this.panelDeviceControlIS1001Diags.AutoScroll = true;
            this.panelDeviceControlIS1001Diags.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlIS1001Diags.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlIS1001Diags.Name = "panelDeviceControlIS1001Diags";
            this.panelDeviceControlIS1001Diags.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlIS1001Diags.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlIS1001Diags.TabIndex = 17;
            this.panelDeviceControlIS1001Diags.Tag = "";
            // 
            // tabPageDeviceControlIS1001MC
            // 
            this.tabPageDeviceControlIS1001MC.Controls.Add(this.tabControlDeviceControlIS1001MC);
            this.tabPageDeviceControlIS1001MC.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlIS1001MC.Name = "tabPageDeviceControlIS1001MC";
            this.tabPageDeviceControlIS1001MC.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlIS1001MC.Size = new System.Drawing.Size(332, 571);
            this.tabPageDeviceControlIS1001MC.TabIndex = 1;
            this.tabPageDeviceControlIS1001MC.Text = "IS1001-MC";
            this.tabPageDeviceControlIS1001MC.UseVisualStyleBackColor = true;
            // 
            // tabControlDeviceControlIS1001MC
            // 
            this.tabControlDeviceControlIS1001MC.Controls.Add(this.tabPageDeviceControlIS1001MCMC);
            this.tabControlDeviceControlIS1001MC.Controls.Add(this.tabPageDeviceControlIS1001MCAllNodes);
            this.tabControlDeviceControlIS1001MC.Controls.Add(this.tabPageDeviceControlIS1001MCNodes);
            this.tabControlDeviceControlIS1001MC.Controls.Add(this.tabPageDeviceControlIS1001MCComm);
            this.tabControlDeviceControlIS1001MC.Controls.Add(this.tabPageDeviceControlIS1001MCMemory);
            this.tabControlDeviceControlIS1001MC.Controls.Add(this.tabPageDeviceControlIS1001MCReports);
            this.tabControlDeviceControlIS1001MC.Controls.Add(this.tabPageDeviceControlIS1001MCDiags);
            this.tabControlDeviceControlIS1001MC.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlDeviceControlIS1001MC.Location = new System.Drawing.Point(3, 3);
            this.tabControlDeviceControlIS1001MC.Name = "tabControlDeviceControlIS1001MC";
            this.tabControlDeviceControlIS1001MC.SelectedIndex = 0;
            this.tabControlDeviceControlIS1001MC.Size = new System.Drawing.Size(326, 565);
            this.tabControlDeviceControlIS1001MC.TabIndex = 0;
            // 
            // tabPageDeviceControlIS1001MCMC
            // 
            this.tabPageDeviceControlIS1001MCMC.Controls.Add(this.panelDeviceControlIS1001MCMC);
            this.tabPageDeviceControlIS1001MCMC.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlIS1001MCMC.Name = "tabPageDeviceControlIS1001MCMC";
            this.tabPageDeviceControlIS1001MCMC.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlIS1001MCMC.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlIS1001MCMC.TabIndex = 0;
            this.tabPageDeviceControlIS1001MCMC.Text = "Master Controller Settings";
            this.tabPageDeviceControlIS1001MCMC.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlIS1001MCMC
            // 
            this.panelDeviceControlIS1001MCMC.AutoScroll = true;
            this.panelDeviceControlIS1001MCMC.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlIS1001MCMC.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlIS1001MCMC.Name = "panelDeviceControlIS1001MCMC";
            this.panelDeviceControlIS1001MCMC.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlIS1001MCMC.TabIndex = 1;
            // 
            // tabPageDeviceControlIS1001MCAllNodes
            // 
            this.tabPageDeviceControlIS1001MCAllNodes.Controls.Add(this.panelDeviceControlIS1001MCAllNodes);
            this.tabPageDeviceControlIS1001MCAllNodes.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlIS1001MCAllNodes.Name = "tabPageDeviceControlIS1001MCAllNodes";
            this.tabPageDeviceControlIS1001MCAllNodes.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlIS1001MCAllNodes.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlIS1001MCAllNodes.TabIndex = 2;
            this.tabPageDeviceControlIS1001MCAllNodes.Text = "All Nodes Settings";
            this.tabPageDeviceControlIS1001MCAllNodes.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlIS1001MCAllNodes
            // 
            this.panelDeviceControlIS1001MCAllNodes.AutoScroll = true;
            this.panelDeviceControlIS1001MCAllNodes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlIS1001MCAllNodes.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlIS1001MCAllNodes.Name = "panelDeviceControlIS1001MCAllNodes";
            this.panelDeviceControlIS1001MCAllNodes.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlIS1001MCAllNodes.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlIS1001MCAllNodes.TabIndex = 15;
            this.panelDeviceControlIS1001MCAllNodes.Tag = "";
            // 
            // tabPageDeviceControlIS1001MCNodes
            // 
            this.tabPageDeviceControlIS1001MCNodes.Controls.Add(this.panelDeviceControlIS1001MCNodes);
            this.tabPageDeviceControlIS1001MCNodes.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlIS1001MCNodes.Name = "tabPageDeviceControlIS1001MCNodes";
            this.tabPageDeviceControlIS1001MCNodes.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlIS1001MCNodes.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlIS1001MCNodes.TabIndex = 1;
            this.tabPageDeviceControlIS1001MCNodes.Text = "Individual Node Settings";
            this.tabPageDeviceControlIS1001MCNodes.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlIS1001MCNodes
            // 
            this.panelDeviceControlIS1001MCNodes.AutoScroll = true;
            this.panelDeviceControlIS1001MCNodes.Controls.Add(this.panelDeviceControlIS1001MCNodesParamsParent);
            this.panelDeviceControlIS1001MCNodes.Controls.Add(this.panelDeviceControlIS1001MCNodesConnectedParent);
            this.panelDeviceControlIS1001MCNodes.Controls.Add(this.panelDeviceControlIS1001MCNodesNavigatorParent);
            this.panelDeviceControlIS1001MCNodes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlIS1001MCNodes.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlIS1001MCNodes.Name = "panelDeviceControlIS1001MCNodes";
            this.panelDeviceControlIS1001MCNodes.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlIS1001MCNodes.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlIS1001MCNodes.TabIndex = 14;
            this.panelDeviceControlIS1001MCNodes.Tag = "";
            // 
            // panelDeviceControlIS1001MCNodesParamsParent
            // 
            this.panelDeviceControlIS1001MCNodesParamsParent.Controls.Add(this.panelDeviceControlIS1001MCNodesParamsChild);
            this.panelDeviceControlIS1001MCNodesParamsParent.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelDeviceControlIS1001MCNodesParamsParent.Location = new System.Drawing.Point(2, 66);
            this.panelDeviceControlIS1001MCNodesParamsParent.Name = "panelDeviceControlIS1001MCNodesParamsParent";
            this.panelDeviceControlIS1001MCNodesParamsParent.Size = new System.Drawing.Size(308, 32);
            this.panelDeviceControlIS1001MCNodesParamsParent.TabIndex = 5;
            // 
            // panelDeviceControlIS1001MCNodesParamsChild
            // 
            this.panelDeviceControlIS1001MCNodesParamsChild.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlIS1001MCNodesParamsChild.Location = new System.Drawing.Point(0, 0);
            this.panelDeviceControlIS1001MCNodesParamsChild.Name = "panelDeviceControlIS1001MCNodesParamsChild";
            this.panelDeviceControlIS1001MCNodesParamsChild.Size = new System.Drawing.Size(308, 32);
            this.panelDeviceControlIS1001MCNodesParamsChild.TabIndex = 0;
            // 
            // panelDeviceControlIS1001MCNodesConnectedParent
            // 
            this.panelDeviceControlIS1001MCNodesConnectedParent.Controls.Add(this.panelDeviceControlIS1001MCNodesConnectedChild);
            this.panelDeviceControlIS1001MCNodesConnectedParent.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelDeviceControlIS1001MCNodesConnectedParent.Location = new System.Drawing.Point(2, 34);
            this.panelDeviceControlIS1001MCNodesConnectedParent.Name = "panelDeviceControlIS1001MCNodesConnectedParent";
            this.panelDeviceControlIS1001MCNodesConnectedParent.Size = new System.Drawing.Size(308, 32);
            this.panelDeviceControlIS1001MCNodesConnectedParent.TabIndex = 4;
            // 
            // panelDeviceControlIS1001MCNodesConnectedChild
            // 
            this.panelDeviceControlIS1001MCNodesConnectedChild.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlIS1001MCNodesConnectedChild.Location = new System.Drawing.Point(0, 0);
            this.panelDeviceControlIS1001MCNodesConnectedChild.Name = "panelDeviceControlIS1001MCNodesConnectedChild";
            this.panelDeviceControlIS1001MCNodesConnectedChild.Size = new System.Drawing.Size(308, 32);
            this.panelDeviceControlIS1001MCNodesConnectedChild.TabIndex = 0;
            // 
            // panelDeviceControlIS1001MCNodesNavigatorParent
            // 
            this.panelDeviceControlIS1001MCNodesNavigatorParent.Controls.Add(this.panelDeviceControlIS1001MCNodesNavigatorChild);
            this.panelDeviceControlIS1001MCNodesNavigatorParent.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelDeviceControlIS1001MCNodesNavigatorParent.Location = new System.Drawing.Point(2, 2);
            this.panelDeviceControlIS1001MCNodesNavigatorParent.Name = "panelDeviceControlIS1001MCNodesNavigatorParent";
            this.panelDeviceControlIS1001MCNodesNavigatorParent.Size = new System.Drawing.Size(308, 32);
            this.panelDeviceControlIS1001MCNodesNavigatorParent.TabIndex = 3;
            // 
            // panelDeviceControlIS1001MCNodesNavigatorChild
            // 
            this.panelDeviceControlIS1001MCNodesNavigatorChild.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlIS1001MCNodesNavigatorChild.Location = new System.Drawing.Point(0, 0);
            this.panelDeviceControlIS1001MCNodesNavigatorChild.Name = "panelDeviceControlIS1001MCNodesNavigatorChild";
            this.panelDeviceControlIS1001MCNodesNavigatorChild.Size = new System.Drawing.Size(308, 32);
            this.panelDeviceControlIS1001MCNodesNavigatorChild.TabIndex = 0;
            // 
            // tabPageDeviceControlIS1001MCComm
            // 
            this.tabPageDeviceControlIS1001MCComm.Controls.Add(this.panelDeviceControlIS1001MCComm);
            this.tabPageDeviceControlIS1001MCComm.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlIS1001MCComm.Name = "tabPageDeviceControlIS1001MCComm";
            this.tabPageDeviceControlIS1001MCComm.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlIS1001MCComm.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlIS1001MCComm.TabIndex = 4;
            this.tabPageDeviceControlIS1001MCComm.Text = "Communication Settings";
            this.tabPageDeviceControlIS1001MCComm.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlIS1001MCComm
            // 
            this.panelDeviceControlIS1001MCComm.AutoScroll = true;
            this.panelDeviceControlIS1001MCComm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlIS1001MCComm.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlIS1001MCComm.Name = "panelDeviceControlIS1001MCComm";
            this.panelDeviceControlIS1001MCComm.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlIS1001MCComm.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlIS1001MCComm.TabIndex = 16;
            this.panelDeviceControlIS1001MCComm.Tag = "";
            // 
            // tabPageDeviceControlIS1001MCMemory
            // 
            this.tabPageDeviceControlIS1001MCMemory.Controls.Add(this.panelDeviceControlIS1001MCMemory);
            this.tabPageDeviceControlIS1001MCMemory.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlIS1001MCMemory.Name = "tabPageDeviceControlIS1001MCMemory";
            this.tabPageDeviceControlIS1001MCMemory.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlIS1001MCMemory.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlIS1001MCMemory.TabIndex = 5;
            this.tabPageDeviceControlIS1001MCMemory.Text = "Memory Settings";
            this.tabPageDeviceControlIS1001MCMemory.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlIS1001MCMemory
            // 
            this.panelDeviceControlIS1001MCMemory.AutoScroll = true;
            this.panelDeviceControlIS1001MCMemory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlIS1001MCMemory.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlIS1001MCMemory.Name = "panelDeviceControlIS1001MCMemory";
            this.panelDeviceControlIS1001MCMemory.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlIS1001MCMemory.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlIS1001MCMemory.TabIndex = 16;
            this.panelDeviceControlIS1001MCMemory.Tag = "";
            // 
            // tabPageDeviceControlIS1001MCReports
            // 
            this.tabPageDeviceControlIS1001MCReports.Controls.Add(this.panelDeviceControlIS1001MCReports);
            this.tabPageDeviceControlIS1001MCReports.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlIS1001MCReports.Name = "tabPageDeviceControlIS1001MCReports";
            this.tabPageDeviceControlIS1001MCReports.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlIS1001MCReports.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlIS1001MCReports.TabIndex = 3;
            this.tabPageDeviceControlIS1001MCReports.Text = "Reports";
            this.tabPageDeviceControlIS1001MCReports.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlIS1001MCReports
            // 
            this.panelDeviceControlIS1001MCReports.AutoScroll = true;
            this.panelDeviceControlIS1001MCReports.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlIS1001MCReports.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlIS1001MCReports.Name = "panelDeviceControlIS1001MCReports";
            this.panelDeviceControlIS1001MCReports.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlIS1001MCReports.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlIS1001MCReports.TabIndex = 16;
            this.panelDeviceControlIS1001MCReports.Tag = "";
            // 
            // tabPageDeviceControlIS1001MCDiags
            // 
            this.tabPageDeviceControlIS1001MCDiags.Controls.Add(this.panelDeviceControlIS1001MCDiags);
            this.tabPageDeviceControlIS1001MCDiags.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlIS1001MCDiags.Name = "tabPageDeviceControlIS1001MCDiags";
            this.tabPageDeviceControlIS1001MCDiags.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlIS1001MCDiags.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlIS1001MCDiags.TabIndex = 6;
            this.tabPageDeviceControlIS1001MCDiags.Text = "Diagnostics";
            this.tabPageDeviceControlIS1001MCDiags.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlIS1001MCDiags
            // 
            this.panelDeviceControlIS1001MCDiags.AutoScroll = true;
            this.panelDeviceControlIS1001MCDiags.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlIS1001MCDiags.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlIS1001MCDiags.Name = "panelDeviceControlIS1001MCDiags";
            this.panelDeviceControlIS1001MCDiags.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlIS1001MCDiags.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlIS1001MCDiags.TabIndex = 17;
            this.panelDeviceControlIS1001MCDiags.Tag = "";
            // 
            // tabPageDeviceControlIS1001MUX
            // 
            this.tabPageDeviceControlIS1001MUX.Controls.Add(this.tabControlDeviceControlIS1001MUX);
            this.tabPageDeviceControlIS1001MUX.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlIS1001MUX.Name = "tabPageDeviceControlIS1001MUX";
            this.tabPageDeviceControlIS1001MUX.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlIS1001MUX.Size = new System.Drawing.Size(332, 571);
            this.tabPageDeviceControlIS1001MUX.TabIndex = 17;
            this.tabPageDeviceControlIS1001MUX.Text = "IS1001-MUX";
            this.tabPageDeviceControlIS1001MUX.UseVisualStyleBackColor = true;
            // 
            // tabControlDeviceControlIS1001MUX
            // 
            this.tabControlDeviceControlIS1001MUX.Controls.Add(this.tabPageDeviceControlIS1001MUXMUX);
            this.tabControlDeviceControlIS1001MUX.Controls.Add(this.tabPageDeviceControlIS1001MUXDetectionTuning);
            this.tabControlDeviceControlIS1001MUX.Controls.Add(this.tabPageDeviceControlIS1001MUXAntennas);
            this.tabControlDeviceControlIS1001MUX.Controls.Add(this.tabPageDeviceControlIS1001MUXComm);
            this.tabControlDeviceControlIS1001MUX.Controls.Add(this.tabPageDeviceControlIS1001MUXMemory);
            this.tabControlDeviceControlIS1001MUX.Controls.Add(this.tabPageDeviceControlIS1001MUXReports);
            this.tabControlDeviceControlIS1001MUX.Controls.Add(this.tabPageDeviceControlIS1001MUXDiags);
            this.tabControlDeviceControlIS1001MUX.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlDeviceControlIS1001MUX.Location = new System.Drawing.Point(3, 3);
            this.tabControlDeviceControlIS1001MUX.Name = "tabControlDeviceControlIS1001MUX";
            this.tabControlDeviceControlIS1001MUX.SelectedIndex = 0;
            this.tabControlDeviceControlIS1001MUX.Size = new System.Drawing.Size(326, 565);
            this.tabControlDeviceControlIS1001MUX.TabIndex = 1;
            // 
            // tabPageDeviceControlIS1001MUXMUX
            // 
            this.tabPageDeviceControlIS1001MUXMUX.Controls.Add(this.panelDeviceControlIS1001MUXMUX);
            this.tabPageDeviceControlIS1001MUXMUX.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlIS1001MUXMUX.Name = "tabPageDeviceControlIS1001MUXMUX";
            this.tabPageDeviceControlIS1001MUXMUX.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlIS1001MUXMUX.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlIS1001MUXMUX.TabIndex = 0;
            this.tabPageDeviceControlIS1001MUXMUX.Text = "Reader Settings";
            this.tabPageDeviceControlIS1001MUXMUX.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlIS1001MUXMUX
            // 
            this.panelDeviceControlIS1001MUXMUX.AutoScroll = true;
            this.panelDeviceControlIS1001MUXMUX.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlIS1001MUXMUX.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlIS1001MUXMUX.Name = "panelDeviceControlIS1001MUXMUX";
            this.panelDeviceControlIS1001MUXMUX.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlIS1001MUXMUX.TabIndex = 1;
            // 
            // tabPageDeviceControlIS1001MUXDetectionTuning
            // 
            this.tabPageDeviceControlIS1001MUXDetectionTuning.Controls.Add(this.panelDeviceControlIS1001MUXDetectionTuning);
            this.tabPageDeviceControlIS1001MUXDetectionTuning.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlIS1001MUXDetectionTuning.Name = "tabPageDeviceControlIS1001MUXDetectionTuning";
            this.tabPageDeviceControlIS1001MUXDetectionTuning.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlIS1001MUXDetectionTuning.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlIS1001MUXDetectionTuning.TabIndex = 2;
            this.tabPageDeviceControlIS1001MUXDetectionTuning.Text = "Detection/Tuning Settings";
            this.tabPageDeviceControlIS1001MUXDetectionTuning.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlIS1001MUXDetectionTuning
            // 
            this.panelDeviceControlIS1001MUXDetectionTuning.AutoScroll = true;
            this.panelDeviceControlIS1001MUXDetectionTuning.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlIS1001MUXDetectionTuning.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlIS1001MUXDetectionTuning.Name = "panelDeviceControlIS1001MUXDetectionTuning";
            this.panelDeviceControlIS1001MUXDetectionTuning.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlIS1001MUXDetectionTuning.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlIS1001MUXDetectionTuning.TabIndex = 15;
            this.panelDeviceControlIS1001MUXDetectionTuning.Tag = "";
            // 
            // tabPageDeviceControlIS1001MUXAntennas
            // 
            this.tabPageDeviceControlIS1001MUXAntennas.Controls.Add(this.panelDeviceControlIS1001MUXAntennas);
            this.tabPageDeviceControlIS1001MUXAntennas.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlIS1001MUXAntennas.Name = "tabPageDeviceControlIS1001MUXAntennas";
            this.tabPageDeviceControlIS1001MUXAntennas.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlIS1001MUXAntennas.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlIS1001MUXAntennas.TabIndex = 1;
            this.tabPageDeviceControlIS1001MUXAntennas.Text = "Individual Antenna Settings";
            this.tabPageDeviceControlIS1001MUXAntennas.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlIS1001MUXAntennas
            // 
            this.panelDeviceControlIS1001MUXAntennas.AutoScroll = true;
            this.panelDeviceControlIS1001MUXAntennas.Controls.Add(this.panelDeviceControlIS1001MUXAntennasParamsParent);
            this.panelDeviceControlIS1001MUXAntennas.Controls.Add(this.panelDeviceControlIS1001MUXAntennasInSequenceParent);
            this.panelDeviceControlIS1001MUXAntennas.Controls.Add(this.panelDeviceControlIS1001MUXAntennasNavigatorParent);
            this.panelDeviceControlIS1001MUXAntennas.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlIS1001MUXAntennas.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlIS1001MUXAntennas.Name = "panelDeviceControlIS1001MUXAntennas";
            this.panelDeviceControlIS1001MUXAntennas.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlIS1001MUXAntennas.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlIS1001MUXAntennas.TabIndex = 14;
            this.panelDeviceControlIS1001MUXAntennas.Tag = "";
            // 
            // panelDeviceControlIS1001MUXAntennasParamsParent
            // 
            this.panelDeviceControlIS1001MUXAntennasParamsParent.Controls.Add(this.panelDeviceControlIS1001MUXAntennasParamsChild);
            this.panelDeviceControlIS1001MUXAntennasParamsParent.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelDeviceControlIS1001MUXAntennasParamsParent.Location = new System.Drawing.Point(2, 66);
            this.panelDeviceControlIS1001MUXAntennasParamsParent.Name = "panelDeviceControlIS1001MUXAntennasParamsParent";
            this.panelDeviceControlIS1001MUXAntennasParamsParent.Size = new System.Drawing.Size(308, 32);
            this.panelDeviceControlIS1001MUXAntennasParamsParent.TabIndex = 5;
            // 
            // panelDeviceControlIS1001MUXAntennasParamsChild
            // 
            this.panelDeviceControlIS1001MUXAntennasParamsChild.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlIS1001MUXAntennasParamsChild.Location = new System.Drawing.Point(0, 0);
            this.panelDeviceControlIS1001MUXAntennasParamsChild.Name = "panelDeviceControlIS1001MUXAntennasParamsChild";
            this.panelDeviceControlIS1001MUXAntennasParamsChild.Size = new System.Drawing.Size(308, 32);
            this.panelDeviceControlIS1001MUXAntennasParamsChild.TabIndex = 0;
            // 
            // panelDeviceControlIS1001MUXAntennasInSequenceParent
            // 
            this.panelDeviceControlIS1001MUXAntennasInSequenceParent.Controls.Add(this.panelDeviceControlIS1001MUXAntennasInSequenceChild);
            this.panelDeviceControlIS1001MUXAntennasInSequenceParent.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelDeviceControlIS1001MUXAntennasInSequenceParent.Location = new System.Drawing.Point(2, 34);
            this.panelDeviceControlIS1001MUXAntennasInSequenceParent.Name = "panelDeviceControlIS1001MUXAntennasInSequenceParent";
            this.panelDeviceControlIS1001MUXAntennasInSequenceParent.Size = new System.Drawing.Size(308, 32);
            this.panelDeviceControlIS1001MUXAntennasInSequenceParent.TabIndex = 4;
            // 
            // panelDeviceControlIS1001MUXAntennasInSequenceChild
            // 
            this.panelDeviceControlIS1001MUXAntennasInSequenceChild.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlIS1001MUXAntennasInSequenceChild.Location = new System.Drawing.Point(0, 0);
            this.panelDeviceControlIS1001MUXAntennasInSequenceChild.Name = "panelDeviceControlIS1001MUXAntennasInSequenceChild";
            this.panelDeviceControlIS1001MUXAntennasInSequenceChild.Size = new System.Drawing.Size(308, 32);
            this.panelDeviceControlIS1001MUXAntennasInSequenceChild.TabIndex = 0;
            // 
            // panelDeviceControlIS1001MUXAntennasNavigatorParent
            // 
            this.panelDeviceControlIS1001MUXAntennasNavigatorParent.Controls.Add(this.panelDeviceControlIS1001MUXAntennasNavigatorChild);
            this.panelDeviceControlIS1001MUXAntennasNavigatorParent.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelDeviceControlIS1001MUXAntennasNavigatorParent.Location = new System.Drawing.Point(2, 2);
            this.panelDeviceControlIS1001MUXAntennasNavigatorParent.Name = "panelDeviceControlIS1001MUXAntennasNavigatorParent";
            this.panelDeviceControlIS1001MUXAntennasNavigatorParent.Size = new System.Drawing.Size(308, 32);
            this.panelDeviceControlIS1001MUXAntennasNavigatorParent.TabIndex = 3;
            // 
            // panelDeviceControlIS1001MUXAntennasNavigatorChild
            // 
            this.panelDeviceControlIS1001MUXAntennasNavigatorChild.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlIS1001MUXAntennasNavigatorChild.Location = new System.Drawing.Point(0, 0);
            this.panelDeviceControlIS1001MUXAntennasNavigatorChild.Name = "panelDeviceControlIS1001MUXAntennasNavigatorChild";
            this.panelDeviceControlIS1001MUXAntennasNavigatorChild.Size = new System.Drawing.Size(308, 32);
            this.panelDeviceControlIS1001MUXAntennasNavigatorChild.TabIndex = 0;
            // 
            // tabPageDeviceControlIS1001MUXComm
            // 
            this.tabPageDeviceControlIS1001MUXComm.Controls.Add(this.panelDeviceControlIS1001MUXComm);
            this.tabPageDeviceControlIS1001MUXComm.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlIS1001MUXComm.Name = "tabPageDeviceControlIS1001MUXComm";
            this.tabPageDeviceControlIS1001MUXComm.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlIS1001MUXComm.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlIS1001MUXComm.TabIndex = 4;
            this.tabPageDeviceControlIS1001MUXComm.Text = "Communication Settings";
            this.tabPageDeviceControlIS1001MUXComm.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlIS1001MUXComm
            // 
            this.panelDeviceControlIS1001MUXComm.AutoScroll = true;
            this.panelDeviceControlIS1001MUXComm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlIS1001MUXComm.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlIS1001MUXComm.Name = "panelDeviceControlIS1001MUXComm";
            this.panelDeviceControlIS1001MUXComm.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlIS1001MUXComm.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlIS1001MUXComm.TabIndex = 16;
            this.panelDeviceControlIS1001MUXComm.Tag = "";
            // 
            // tabPageDeviceControlIS1001MUXMemory
            // 
            this.tabPageDeviceControlIS1001MUXMemory.Controls.Add(this.panelDeviceControlIS1001MUXMemory);
            this.tabPageDeviceControlIS1001MUXMemory.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlIS1001MUXMemory.Name = "tabPageDeviceControlIS1001MUXMemory";
            this.tabPageDeviceControlIS1001MUXMemory.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlIS1001MUXMemory.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlIS1001MUXMemory.TabIndex = 5;
            this.tabPageDeviceControlIS1001MUXMemory.Text = "Memory Settings";
            this.tabPageDeviceControlIS1001MUXMemory.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlIS1001MUXMemory
            // 
            this.panelDeviceControlIS1001MUXMemory.AutoScroll = true;
            this.panelDeviceControlIS1001MUXMemory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlIS1001MUXMemory.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlIS1001MUXMemory.Name = "panelDeviceControlIS1001MUXMemory";
            this.panelDeviceControlIS1001MUXMemory.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlIS1001MUXMemory.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlIS1001MUXMemory.TabIndex = 16;
            this.panelDeviceControlIS1001MUXMemory.Tag = "";
            // 
            // tabPageDeviceControlIS1001MUXReports
            // 
            this.tabPageDeviceControlIS1001MUXReports.Controls.Add(this.panelDeviceControlIS1001MUXReports);
            this.tabPageDeviceControlIS1001MUXReports.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlIS1001MUXReports.Name = "tabPageDeviceControlIS1001MUXReports";
            this.tabPageDeviceControlIS1001MUXReports.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlIS1001MUXReports.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlIS1001MUXReports.TabIndex = 3;
            this.tabPageDeviceControlIS1001MUXReports.Text = "Reports";
            this.tabPageDeviceControlIS1001MUXReports.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlIS1001MUXReports
            // 
            this.panelDeviceControlIS1001MUXReports.AutoScroll = true;
            this.panelDeviceControlIS1001MUXReports.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlIS1001MUXReports.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlIS1001MUXReports.Name = "panelDeviceControlIS1001MUXReports";
            this.panelDeviceControlIS1001MUXReports.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlIS1001MUXReports.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlIS1001MUXReports.TabIndex = 16;
            this.panelDeviceControlIS1001MUXReports.Tag = "";
            // 
            // tabPageDeviceControlIS1001MUXDiags
            // 
            this.tabPageDeviceControlIS1001MUXDiags.Controls.Add(this.panelDeviceControlIS1001MUXDiags);
            this.tabPageDeviceControlIS1001MUXDiags.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlIS1001MUXDiags.Name = "tabPageDeviceControlIS1001MUXDiags";
            this.tabPageDeviceControlIS1001MUXDiags.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlIS1001MUXDiags.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlIS1001MUXDiags.TabIndex = 6;
            this.tabPageDeviceControlIS1001MUXDiags.Text = "Diagnostics";
            this.tabPageDeviceControlIS1001MUXDiags.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlIS1001MUXDiags
            // 
            this.panelDeviceControlIS1001MUXDiags.AutoScroll = true;
            this.panelDeviceControlIS1001MUXDiags.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlIS1001MUXDiags.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlIS1001MUXDiags.Name = "panelDeviceControlIS1001MUXDiags";
            this.panelDeviceControlIS1001MUXDiags.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlIS1001MUXDiags.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlIS1001MUXDiags.TabIndex = 17;
            this.panelDeviceControlIS1001MUXDiags.Tag = "";
            // 
            // tabPageDeviceControlPocket
            // 
            this.tabPageDeviceControlPocket.Controls.Add(this.tabControlDeviceControlPocket);
            this.tabPageDeviceControlPocket.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlPocket.Name = "tabPageDeviceControlPocket";
            this.tabPageDeviceControlPocket.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlPocket.Size = new System.Drawing.Size(332, 571);
            this.tabPageDeviceControlPocket.TabIndex = 6;
            this.tabPageDeviceControlPocket.Text = "Pocket";
            this.tabPageDeviceControlPocket.UseVisualStyleBackColor = true;
            // 
            // tabControlDeviceControlPocket
            // 
            this.tabControlDeviceControlPocket.Controls.Add(this.tabPageDeviceControlPocketReader);
            this.tabControlDeviceControlPocket.Controls.Add(this.tabPageDeviceControlPocketMemory);
            this.tabControlDeviceControlPocket.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlDeviceControlPocket.Location = new System.Drawing.Point(3, 3);
            this.tabControlDeviceControlPocket.Name = "tabControlDeviceControlPocket";
            this.tabControlDeviceControlPocket.SelectedIndex = 0;
            this.tabControlDeviceControlPocket.Size = new System.Drawing.Size(326, 565);
            this.tabControlDeviceControlPocket.TabIndex = 3;
            // 
            // tabPageDeviceControlPocketReader
            // 
            this.tabPageDeviceControlPocketReader.Controls.Add(this.panelDeviceControlPocketReader);
            this.tabPageDeviceControlPocketReader.Location = new System.Drawing.Point(4, 22);
        }
    }
}
