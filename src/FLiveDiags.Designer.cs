using System;
using System.Collections.Concurrent;
using System.Windows.Forms;

namespace DeviceMan
{
  partial class FLiveDiags
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FLiveDiags));
      this.panelMain = new System.Windows.Forms.Panel();
      this.splitContainerMain = new System.Windows.Forms.SplitContainer();
      this.splitContainerDiags = new System.Windows.Forms.SplitContainer();
      this.panelValues = new System.Windows.Forms.Panel();
      this.panelTables = new System.Windows.Forms.Panel();
      this.panelStatus = new System.Windows.Forms.Panel();
      this.buttonPause = new System.Windows.Forms.Button();
      this.buttonPlay = new System.Windows.Forms.Button();
      this.labelStatus = new System.Windows.Forms.Label();
      this.panelChartsWithBorder = new System.Windows.Forms.Panel();
      this.panelCharts = new System.Windows.Forms.Panel();
      this.panelTraf = new System.Windows.Forms.Panel();
      this.groupBoxTerminal = new System.Windows.Forms.GroupBox();
      this.panelTop = new System.Windows.Forms.Panel();
      this.labelTopMessage = new System.Windows.Forms.Label();
      this.panelMain.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.splitContainerMain)).BeginInit();
      this.splitContainerMain.Panel1.SuspendLayout();
      this.splitContainerMain.Panel2.SuspendLayout();
      this.splitContainerMain.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.splitContainerDiags)).BeginInit();
      this.splitContainerDiags.Panel1.SuspendLayout();
      this.splitContainerDiags.Panel2.SuspendLayout();
      this.splitContainerDiags.SuspendLayout();
      this.panelValues.SuspendLayout();
      this.panelStatus.SuspendLayout();
      this.panelChartsWithBorder.SuspendLayout();
      this.panelTraf.SuspendLayout();
      this.panelTop.SuspendLayout();
      this.SuspendLayout();
      // 
      // panelMain
      // 
      this.panelMain.Controls.Add(this.splitContainerMain);
      this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panelMain.Location = new System.Drawing.Point(0, 20);
      this.panelMain.Name = "panelMain";
      this.panelMain.Padding = new System.Windows.Forms.Padding(4, 0, 4, 4);
      this.panelMain.Size = new System.Drawing.Size(1184, 801);
      this.panelMain.TabIndex = 5;
      // 
      // splitContainerMain
      // 
      this.splitContainerMain.Dock = System.Windows.Forms.DockStyle.Fill;
      this.splitContainerMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
      this.splitContainerMain.Location = new System.Drawing.Point(4, 0);
      this.splitContainerMain.Name = "splitContainerMain";
      this.splitContainerMain.Orientation = System.Windows.Forms.Orientation.Horizontal;
      // 
      // splitContainerMain.Panel1
      // 
      this.splitContainerMain.Panel1.Controls.Add(this.splitContainerDiags);
      this.splitContainerMain.Panel1MinSize = 200;
      // 
      // splitContainerMain.Panel2
      // 
      this.splitContainerMain.Panel2.Controls.Add(this.panelTraf);
      this.splitContainerMain.Panel2MinSize = 100;
      this.splitContainerMain.Size = new System.Drawing.Size(1176, 797);
      this.splitContainerMain.SplitterDistance = 579;
      this.splitContainerMain.TabIndex = 1;
      // 
      // splitContainerDiags
      // 
      this.splitContainerDiags.Dock = System.Windows.Forms.DockStyle.Fill;
      this.splitContainerDiags.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
      this.splitContainerDiags.Location = new System.Drawing.Point(0, 0);
      this.splitContainerDiags.Name = "splitContainerDiags";
      // 
      // splitContainerDiags.Panel1
      // 
      this.splitContainerDiags.Panel1.Controls.Add(this.panelValues);
      this.splitContainerDiags.Panel1MinSize = 150;
      // 
      // splitContainerDiags.Panel2
      // 
      this.splitContainerDiags.Panel2.Controls.Add(this.panelChartsWithBorder);
      this.splitContainerDiags.Size = new System.Drawing.Size(1176, 579);
      this.splitContainerDiags.SplitterDistance = 270;
      this.splitContainerDiags.TabIndex = 0;
      // 
      // panelValues
      // 
      this.panelValues.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.panelValues.Controls.Add(this.panelTables);
      this.panelValues.Controls.Add(this.panelStatus);
      this.panelValues.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panelValues.Location = new System.Drawing.Point(0, 0);
      this.panelValues.Name = "panelValues";
      this.panelValues.Size = new System.Drawing.Size(270, 579);
      this.panelValues.TabIndex = 1;
      // 
      // panelTables
      // 
      this.panelTables.AutoScroll = true;
      this.panelTables.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panelTables.Location = new System.Drawing.Point(0, 25);
      this.panelTables.Name = "panelTables";
      this.panelTables.Padding = new System.Windows.Forms.Padding(4);
      this.panelTables.Size = new System.Drawing.Size(266, 550);
      this.panelTables.TabIndex = 1;
      // 
      // panelStatus
      // 
      this.panelStatus.BackColor = System.Drawing.Color.White;
      this.panelStatus.Controls.Add(this.labelStatus);
      this.panelStatus.Controls.Add(this.buttonPause);
      this.panelStatus.Controls.Add(this.buttonPlay);
      this.panelStatus.Dock = System.Windows.Forms.DockStyle.Top;
      this.panelStatus.Location = new System.Drawing.Point(0, 0);
      this.panelStatus.Name = "panelStatus";
      this.panelStatus.Size = new System.Drawing.Size(266, 25);
      this.panelStatus.TabIndex = 0;
      // 
      // buttonPause
      // 
      this.buttonPause.BackColor = System.Drawing.Color.Transparent;
      this.buttonPause.Dock = System.Windows.Forms.DockStyle.Left;
      this.buttonPause.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
      this.buttonPause.FlatAppearance.BorderSize = 0;
      this.buttonPause.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.buttonPause.Image = global::DeviceMan.Properties.Resources.pause_16;
      this.buttonPause.Location = new System.Drawing.Point(30, 0);
      this.buttonPause.Name = "buttonPause";
      this.buttonPause.Size = new System.Drawing.Size(30, 25);
      this.buttonPause.TabIndex = 1;
      this.buttonPause.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.buttonPause.UseVisualStyleBackColor = false;
      this.buttonPause.Click += new System.EventHandler(this.buttonPause_Click);
      // 
      // buttonPlay
      // 
      this.buttonPlay.BackColor = System.Drawing.Color.Transparent;
      this.buttonPlay.Dock = System.Windows.Forms.DockStyle.Left;
      this.buttonPlay.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
      this.buttonPlay.FlatAppearance.BorderSize = 0;
      this.buttonPlay.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.buttonPlay.Image = global::DeviceMan.Properties.Resources.play_16;
      this.buttonPlay.Location = new System.Drawing.Point(0, 0);
      this.buttonPlay.Name = "buttonPlay";
      this.buttonPlay.Size = new System.Drawing.Size(30, 25);
      this.buttonPlay.TabIndex = 0;
      this.buttonPlay.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.buttonPlay.UseVisualStyleBackColor = false;
      this.buttonPlay.Click += new System.EventHandler(this.buttonPlay_Click);
      // 
      // labelStatus
      // 
      this.labelStatus.BackColor = System.Drawing.Color.Transparent;
      this.labelStatus.Dock = System.Windows.Forms.DockStyle.Fill;
      this.labelStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.labelStatus.Location = new System.Drawing.Point(60, 0);
      this.labelStatus.Name = "labelStatus";
      this.labelStatus.Padding = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.labelStatus.Size = new System.Drawing.Size(206, 25);
      this.labelStatus.TabIndex = 2;
      this.labelStatus.Text = "labelStatus";
      this.labelStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // panelChartsWithBorder
      // 
      this.panelChartsWithBorder.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.panelChartsWithBorder.Controls.Add(this.panelCharts);
      this.panelChartsWithBorder.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panelChartsWithBorder.Location = new System.Drawing.Point(0, 0);
      this.panelChartsWithBorder.Name = "panelChartsWithBorder";
      this.panelChartsWithBorder.Size = new System.Drawing.Size(902, 579);
      this.panelChartsWithBorder.TabIndex = 0;
      // 
      // panelCharts
      // 
      this.panelCharts.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panelCharts.Location = new System.Drawing.Point(0, 0);
      this.panelCharts.Name = "panelCharts";
      this.panelCharts.Size = new System.Drawing.Size(898, 575);
      this.panelCharts.TabIndex = 0;
      // 
      // panelTraf
      // 
      this.panelTraf.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.panelTraf.Controls.Add(this.groupBoxTerminal);
      this.panelTraf.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panelTraf.Location = new System.Drawing.Point(0, 0);
      this.panelTraf.Name = "panelTraf";
      this.panelTraf.Padding = new System.Windows.Forms.Padding(2);
      this.panelTraf.Size = new System.Drawing.Size(1176, 214);
      this.panelTraf.TabIndex = 0;
      // 
      // groupBoxTerminal
      // 
      this.groupBoxTerminal.Dock = System.Windows.Forms.DockStyle.Fill;
      this.groupBoxTerminal.Location = new System.Drawing.Point(2, 2);
      this.groupBoxTerminal.Name = "groupBoxTerminal";
      this.groupBoxTerminal.Size = new System.Drawing.Size(1168, 206);
      this.groupBoxTerminal.TabIndex = 1;
      this.groupBoxTerminal.TabStop = false;
      this.groupBoxTerminal.Text = "  Terminal:  ";
      // 
      // panelTop
      // 
      this.panelTop.Controls.Add(this.labelTopMessage);
      this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
      this.panelTop.Location = new System.Drawing.Point(0, 0);
      this.panelTop.Name = "panelTop";
      this.panelTop.Padding = new System.Windows.Forms.Padding(4, 0, 4, 2);
      this.panelTop.Size = new System.Drawing.Size(1184, 20);
      this.panelTop.TabIndex = 6;
      // 
      // labelTopMessage
      // 
      this.labelTopMessage.Dock = System.Windows.Forms.DockStyle.Fill;
      this.labelTopMessage.Location = new System.Drawing.Point(4, 0);
      this.labelTopMessage.Name = "labelTopMessage";
      this.labelTopMessage.Size = new System.Drawing.Size(1176, 18);
      this.labelTopMessage.TabIndex = 0;
      this.labelTopMessage.Text = "LabelTopMessage";
      this.labelTopMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // FLiveDiags
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(1184, 821);
      this.Controls.Add(this.panelMain);
      this.Controls.Add(this.panelTop);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MinimumSize = new System.Drawing.Size(640, 440);
      this.Name = "FLiveDiags";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "FLiveDiags";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FLiveDiags_FormClosing);
      this.Load += new System.EventHandler(this.FLiveDiags_Load);
      this.panelMain.ResumeLayout(false);
      this.splitContainerMain.Panel1.ResumeLayout(false);
      this.splitContainerMain.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.splitContainerMain)).EndInit();
      this.splitContainerMain.ResumeLayout(false);
      this.splitContainerDiags.Panel1.ResumeLayout(false);
      this.splitContainerDiags.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.splitContainerDiags)).EndInit();
      this.splitContainerDiags.ResumeLayout(false);
      this.panelValues.ResumeLayout(false);
      this.panelStatus.ResumeLayout(false);
      this.panelChartsWithBorder.ResumeLayout(false);
      this.panelTraf.ResumeLayout(false);
      this.panelTop.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion
    private Panel panelMain;
    private SplitContainer splitContainerMain;
    private SplitContainer splitContainerDiags;
    private Panel panelChartsWithBorder;
    private Panel panelTraf;
    private GroupBox groupBoxTerminal;
    private Panel panelCharts;
    private Panel panelValues;
    private Panel panelTables;
    private Panel panelStatus;
    private Label labelStatus;
    private Panel panelTop;
    private Label labelTopMessage;
    private Button buttonPause;
    private Button buttonPlay;
  }
}
