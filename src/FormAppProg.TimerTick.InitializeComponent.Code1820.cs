/*
 * Runs the programming dialog's 10 ms timer loop: each tick drains received byte blocks from
 * RecQueue, passes them to a reply parser chosen by S19.Application.AppCode, then calls that
 * code's programming step. Parsers and programming steps share state only through the
 * ConnectionControl flags: parsers set acknowledgement and error flags, and a step reads them and
 * prepares the next frame in ConnectionControl.SendCommand. The tick sends that frame and keeps
 * the timer running while the step returns true. The dialog closes when the step returns false or
 * the link is lost.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace DeviceMan
{
    public partial class FormAppProg : Form
    {
        private void timerProg_Tick(object sender, EventArgs e)
        {
            // The timer is stopped first so no further tick fires while the message box or this
            // tick's work is still running; every path that continues must re-enable it.
            timerProg.Enabled = false;
            // A missing IsConnectedEvent handler counts as a lost connection, so the dialog
            // closes.
            if (!(IsConnectedEvent?.Invoke() ?? false))
            {
                MessageBox.Show("Current connection has failed or was closed.\r\n"
                + "Please, reopen current connection or use another type of connection.",
                tAssemblyAttributes.AssemblyTitle + " - " + ApdateFirmwareTitle + " - Connection Failed",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
                MainForm.F_CommToAppProg = false;
                Close();
                return;
            }
            // Drains every queued block in one tick, so replies that arrived between ticks are all
            // parsed before the next step runs.
            while (RecQueue.TryDequeue(out CommRecBuf))
            {
                if (CommRecBuf == null)
                    continue;
                int len = CommRecBuf.Length;
                if (len > 0)
                {
                    // Records the time of the most recent non-empty reply.
                    ProgrammingEndTime = DateTime.Now;
                    // An AppCode not listed here leaves the data unparsed, and the second switch
                    // below then leaves Res false, which closes the dialog on this same tick.
                    switch (S19.Application.AppCode)
                    {
                        case 0x1820:
                        case 0x1821:
                            Code1820ParseReply(len);
                            break;
                        case 0x1830:
                        case 0x1831:
                        case 0x1832:
                        case 0x1833:
                            Code1830ParseReply(len);
                            break;
                        case 0x1840:
                            Code1840ParseReply(len);
                            break;
                        case 0x1841:
                            Code1841ParseReply(len);
                            break;
                        case 0x1856:
                            Code1856ParseReply(len);
                            break;
                        case 0x1857:
                            Code1857ParseReply(len);
                            break;
                        case 0x1858:
                            Code1858ParseReply(len);
                            break;
                        case 0x1859:
                            Code1859ParseReply(len);
                            break;
                        case 0x1860:
                            Code186xParseReply(len, 0xAB);      // E2CAN Adapter
                            break;
                        case 0x1861:
                            Code186xParseReply(len, 0xAC);      // Test Board
                            break;
                        case 0x1864:
                            Code186xParseReply(len, 0xAF);      // IS1001-MUX ASB Board
                            break;
                    }
                }
            }
            // Res is true while the chosen programming step wants the loop to continue.
            bool Res = false;
            switch (S19.Application.AppCode)
            {
                case 0x1820:
                case 0x1821:
                    Res = Code1820Prog();
                    break;
                case 0x1830:
                case 0x1831:
                case 0x1832:
                case 0x1833:
                    Res = Code1830Prog();
                    break;
                case 0x1840:
                    Res = Code1840Prog();
                    break;
                case 0x1841:
                    Res = Code1841Prog();
                    break;
                case 0x1856:
                    Res = Code1856Prog();
                    break;
                case 0x1857:
                    Res = Code1857Prog();
                    break;
                case 0x1858:
                    Res = Code1858Prog();
                    break;
                case 0x1859:
                    Res = Code1859Prog();
                    break;
                case 0x1860:
                    Res = Code186xProg(0xAB, "E2CAN Adapter board", 0x8000);  // E2CAN Adapter
                    break;
                case 0x1861:
                    Res = Code186xProg(0xAC, "Test Board", 0x8000);           // Test Board
                    break;
                case 0x1864:
                    Res = Code186xProg(0xAF, "IS1001-MUX ASB Board", 0x8000); // IS1001-MUX ASB Board
                    break;
            }
            if (Res)
            {
                // The frame is sent only while the link is up and MainForm.F_CommToAppProg is
                // still set; otherwise F_SendCommandReady stays set and the frame waits for a
                // later tick.
                if ((IsConnectedEvent?.Invoke() ?? false) && MainForm.F_CommToAppProg)
                {
                    if (ConnectionControl.F_SendCommandReady)
                    {
                        DataSendEvent?.Invoke(ConnectionControl.SendCommand, ConnectionControl.F_SendCommandLen);
                        // Clearing the ready flag after sending stops the same frame from being
                        // sent again on the next tick.
                        ConnectionControl.F_SendCommandReady = false;
                    }
                }
                timerProg.Enabled = true;
            }
            else
            {
                // Blocks the UI thread for 100 ms, then clears the link flag and closes the dialog
                // with an OK result.
                Thread.Sleep(100);
                MainForm.F_CommToAppProg = false;
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Builds the controls, sets the timer to a 10 ms interval and wires the Tick, Click, Load
        /// and FormClosing handlers to the methods of this class.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources
                = new System.ComponentModel.ComponentResourceManager(typeof(FormAppProg));
            this.groupBoxApplication = new System.Windows.Forms.GroupBox();
            this.labelAppMinVerValue = new System.Windows.Forms.Label();
            this.labelAppBootVerValue = new System.Windows.Forms.Label();
            this.labelAppBootValue = new System.Windows.Forms.Label();
            this.labelAppVerValue = new System.Windows.Forms.Label();
            this.labelAppNameValue = new System.Windows.Forms.Label();
            this.labelAppCRCValue = new System.Windows.Forms.Label();
            this.labelAppSizeValue = new System.Windows.Forms.Label();
            this.labelAppCodeValue = new System.Windows.Forms.Label();
            this.labelAppCRC = new System.Windows.Forms.Label();
            this.labelAppMinVer = new System.Windows.Forms.Label();
            this.labelAppBootVer = new System.Windows.Forms.Label();
            this.labelAppBoot = new System.Windows.Forms.Label();
            this.labelAppVer = new System.Windows.Forms.Label();
            this.labelAppSize = new System.Windows.Forms.Label();
            this.labelAppName = new System.Windows.Forms.Label();
            this.labelAppCode = new System.Windows.Forms.Label();
            this.groupBoxProgress = new System.Windows.Forms.GroupBox();
            this.labelPercent = new System.Windows.Forms.Label();
            this.richTextBoxProgress = new System.Windows.Forms.RichTextBox();
            this.progressBarProgress = new System.Windows.Forms.ProgressBar();
            this.buttonProg = new System.Windows.Forms.Button();
            this.panelControls = new System.Windows.Forms.Panel();
            this.buttonClose = new System.Windows.Forms.Button();
            this.groupBoxProtocol = new System.Windows.Forms.GroupBox();
            this.labelComSpeedValue = new System.Windows.Forms.Label();
            this.labelComPortValue = new System.Windows.Forms.Label();
            this.labelComSpeed = new System.Windows.Forms.Label();
            this.labelComPort = new System.Windows.Forms.Label();
            this.labelFlashMaxSizeValue = new System.Windows.Forms.Label();
            this.labelFlashMaxSize = new System.Windows.Forms.Label();
            this.labelCPUValue = new System.Windows.Forms.Label();
            this.labelCPU = new System.Windows.Forms.Label();
            this.timerProg = new System.Windows.Forms.Timer(this.components);
            this.groupBoxApplication.SuspendLayout();
            this.groupBoxProgress.SuspendLayout();
            this.panelControls.SuspendLayout();
            this.groupBoxProtocol.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxApplication
            // 
            this.groupBoxApplication.Controls.Add(this.labelAppMinVerValue);
            this.groupBoxApplication.Controls.Add(this.labelAppBootVerValue);
            this.groupBoxApplication.Controls.Add(this.labelAppBootValue);
            this.groupBoxApplication.Controls.Add(this.labelAppVerValue);
            this.groupBoxApplication.Controls.Add(this.labelAppNameValue);
            this.groupBoxApplication.Controls.Add(this.labelAppCRCValue);
            this.groupBoxApplication.Controls.Add(this.labelAppSizeValue);
            this.groupBoxApplication.Controls.Add(this.labelAppCodeValue);
            this.groupBoxApplication.Controls.Add(this.labelAppCRC);
            this.groupBoxApplication.Controls.Add(this.labelAppMinVer);
            this.groupBoxApplication.Controls.Add(this.labelAppBootVer);
            this.groupBoxApplication.Controls.Add(this.labelAppBoot);
            this.groupBoxApplication.Controls.Add(this.labelAppVer);
            this.groupBoxApplication.Controls.Add(this.labelAppSize);
            this.groupBoxApplication.Controls.Add(this.labelAppName);
            this.groupBoxApplication.Controls.Add(this.labelAppCode);
            this.groupBoxApplication.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxApplication.Location = new System.Drawing.Point(9, 56);
            this.groupBoxApplication.Name = "groupBoxApplication";
            this.groupBoxApplication.Padding = new System.Windows.Forms.Padding(9, 5, 3, 6);
            this.groupBoxApplication.Size = new System.Drawing.Size(612, 90);
            this.groupBoxApplication.TabIndex = 7;
            this.groupBoxApplication.TabStop = false;
            this.groupBoxApplication.Text = "  Application Firmware:  ";
            // 
            // labelAppMinVerValue
            // 
            this.labelAppMinVerValue.AutoSize = true;
            this.labelAppMinVerValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelAppMinVerValue.Location = new System.Drawing.Point(501, 44);
            this.labelAppMinVerValue.Name = "labelAppMinVerValue";
            this.labelAppMinVerValue.Size = new System.Drawing.Size(11, 13);
            this.labelAppMinVerValue.TabIndex = 17;
            this.labelAppMinVerValue.Text = "-";
            // 
            // labelAppBootVerValue
            // 
            this.labelAppBootVerValue.AutoSize = true;
            this.labelAppBootVerValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelAppBootVerValue.Location = new System.Drawing.Point(501, 31);
            this.labelAppBootVerValue.Name = "labelAppBootVerValue";
            this.labelAppBootVerValue.Size = new System.Drawing.Size(11, 13);
            this.labelAppBootVerValue.TabIndex = 16;
            this.labelAppBootVerValue.Text = "-";
            // 
            // labelAppBootValue
            // 
            this.labelAppBootValue.AutoSize = true;
            this.labelAppBootValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelAppBootValue.Location = new System.Drawing.Point(501, 18);
            this.labelAppBootValue.Name = "labelAppBootValue";
            this.labelAppBootValue.Size = new System.Drawing.Size(11, 13);
            this.labelAppBootValue.TabIndex = 15;
            this.labelAppBootValue.Text = "-";
            // 
            // labelAppVerValue
            // 
            this.labelAppVerValue.AutoSize = true;
            this.labelAppVerValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelAppVerValue.Location = new System.Drawing.Point(122, 31);
            this.labelAppVerValue.Name = "labelAppVerValue";
            this.labelAppVerValue.Size = new System.Drawing.Size(11, 13);
            this.labelAppVerValue.TabIndex = 14;
            this.labelAppVerValue.Text = "-";
            // 
            // labelAppNameValue
            // 
            this.labelAppNameValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelAppNameValue.Location = new System.Drawing.Point(122, 18);
            this.labelAppNameValue.Name = "labelAppNameValue";
            this.labelAppNameValue.Size = new System.Drawing.Size(246, 13);
            this.labelAppNameValue.TabIndex = 13;
            this.labelAppNameValue.Text = "-";
            // 
            // labelAppCRCValue
            // 
            this.labelAppCRCValue.AutoSize = true;
            this.labelAppCRCValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelAppCRCValue.Location = new System.Drawing.Point(122, 70);
            this.labelAppCRCValue.Name = "labelAppCRCValue";
            this.labelAppCRCValue.Size = new System.Drawing.Size(11, 13);
            this.labelAppCRCValue.TabIndex = 12;
            this.labelAppCRCValue.Text = "-";
            // 
            // labelAppSizeValue
            // 
            this.labelAppSizeValue.AutoSize = true;
            this.labelAppSizeValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelAppSizeValue.Location = new System.Drawing.Point(122, 57);
            this.labelAppSizeValue.Name = "labelAppSizeValue";
            this.labelAppSizeValue.Size = new System.Drawing.Size(11, 13);
            this.labelAppSizeValue.TabIndex = 11;
            this.labelAppSizeValue.Text = "-";
            // 
            // labelAppCodeValue
            // 
            this.labelAppCodeValue.AutoSize = true;
            this.labelAppCodeValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelAppCodeValue.Location = new System.Drawing.Point(122, 44);
            this.labelAppCodeValue.Name = "labelAppCodeValue";
            this.labelAppCodeValue.Size = new System.Drawing.Size(11, 13);
            this.labelAppCodeValue.TabIndex = 10;
            this.labelAppCodeValue.Text = "-";
            // 
            // labelAppCRC
            // 
            this.labelAppCRC.AutoSize = true;
            this.labelAppCRC.Location = new System.Drawing.Point(12, 70);
            this.labelAppCRC.Name = "labelAppCRC";
            this.labelAppCRC.Size = new System.Drawing.Size(87, 13);
            this.labelAppCRC.TabIndex = 8;
            this.labelAppCRC.Text = "Application CRC:";
            // 
            // labelAppMinVer
            // 
            this.labelAppMinVer.AutoSize = true;
            this.labelAppMinVer.Location = new System.Drawing.Point(373, 44);
            this.labelAppMinVer.Name = "labelAppMinVer";
            this.labelAppMinVer.Size = new System.Drawing.Size(114, 13);
            this.labelAppMinVer.TabIndex = 7;
            this.labelAppMinVer.Text = "Minimum App. Version:";
            // 
            // labelAppBootVer
            // 
            this.labelAppBootVer.AutoSize = true;
            this.labelAppBootVer.Location = new System.Drawing.Point(373, 31);
            this.labelAppBootVer.Name = "labelAppBootVer";
            this.labelAppBootVer.Size = new System.Drawing.Size(99, 13);
            this.labelAppBootVer.TabIndex = 6;
            this.labelAppBootVer.Text = "Bootloader Version:";
            // 
            // labelAppBoot
            // 
            this.labelAppBoot.AutoSize = true;
            this.labelAppBoot.Location = new System.Drawing.Point(373, 18);
            this.labelAppBoot.Name = "labelAppBoot";
            this.labelAppBoot.Size = new System.Drawing.Size(61, 13);
            this.labelAppBoot.TabIndex = 5;
            this.labelAppBoot.Text = "Bootloader:";
            // 
            // labelAppVer
            // 
            this.labelAppVer.AutoSize = true;
            this.labelAppVer.Location = new System.Drawing.Point(12, 31);
            this.labelAppVer.Name = "labelAppVer";
            this.labelAppVer.Size = new System.Drawing.Size(100, 13);
            this.labelAppVer.TabIndex = 4;
            this.labelAppVer.Text = "Application Version:";
            // 
            // labelAppSize
            // 
            this.labelAppSize.AutoSize = true;
            this.labelAppSize.Location = new System.Drawing.Point(12, 57);
            this.labelAppSize.Name = "labelAppSize";
            this.labelAppSize.Size = new System.Drawing.Size(82, 13);
            this.labelAppSize.TabIndex = 3;
            this.labelAppSize.Text = "Application Size";
            // 
            // labelAppName
            // 
            this.labelAppName.AutoSize = true;
            this.labelAppName.Location = new System.Drawing.Point(12, 18);
            this.labelAppName.Name = "labelAppName";
            this.labelAppName.Size = new System.Drawing.Size(93, 13);
            this.labelAppName.TabIndex = 2;
            this.labelAppName.Text = "Application Name:";
            // 
            // labelAppCode
            // 
            this.labelAppCode.AutoSize = true;
            this.labelAppCode.Location = new System.Drawing.Point(12, 44);
            this.labelAppCode.Name = "labelAppCode";
            this.labelAppCode.Size = new System.Drawing.Size(90, 13);
            this.labelAppCode.TabIndex = 1;
            this.labelAppCode.Text = "Application Code:";
            // 
            // groupBoxProgress
            // 
            this.groupBoxProgress.Controls.Add(this.labelPercent);
            this.groupBoxProgress.Controls.Add(this.richTextBoxProgress);
            this.groupBoxProgress.Controls.Add(this.progressBarProgress);
            this.groupBoxProgress.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.groupBoxProgress.Location = new System.Drawing.Point(9, 210);
            this.groupBoxProgress.Name = "groupBoxProgress";
            this.groupBoxProgress.Padding = new System.Windows.Forms.Padding(9, 5, 9, 9);
            this.groupBoxProgress.Size = new System.Drawing.Size(612, 146);
            this.groupBoxProgress.TabIndex = 8;
            this.groupBoxProgress.TabStop = false;
            this.groupBoxProgress.Text = "  Progress:  ";
            // 
            // labelPercent
            // 
            this.labelPercent.AutoSize = true;
            this.labelPercent.ForeColor = System.Drawing.Color.Black;
            this.labelPercent.Location = new System.Drawing.Point(557, 118);
            this.labelPercent.Name = "labelPercent";
            this.labelPercent.Size = new System.Drawing.Size(21, 13);
            this.labelPercent.TabIndex = 8;
            this.labelPercent.Text = "0%";
            // 
            // richTextBoxProgress
            // 
            this.richTextBoxProgress.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.richTextBoxProgress.Dock = System.Windows.Forms.DockStyle.Top;
            this.richTextBoxProgress.Location = new System.Drawing.Point(9, 18);
            this.richTextBoxProgress.Name = "richTextBoxProgress";
            this.richTextBoxProgress.ReadOnly = true;
            this.richTextBoxProgress.Size = new System.Drawing.Size(594, 88);
            this.richTextBoxProgress.TabIndex = 7;
            this.richTextBoxProgress.Text = "";
            // 
            // progressBarProgress
            // 
            this.progressBarProgress.Location = new System.Drawing.Point(9, 112);
            this.progressBarProgress.Name = "progressBarProgress";
            this.progressBarProgress.Size = new System.Drawing.Size(542, 23);
            this.progressBarProgress.TabIndex = 6;
            // 
            // buttonProg
            // 
            this.buttonProg.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonProg.ForeColor = System.Drawing.Color.DarkGreen;
            this.buttonProg.Location = new System.Drawing.Point(9, 152);
            this.buttonProg.Name = "buttonProg";
            this.buttonProg.Size = new System.Drawing.Size(612, 52);
            this.buttonProg.TabIndex = 4;
            this.buttonProg.Text = "Start Programming";
            this.buttonProg.UseVisualStyleBackColor = true;
            this.buttonProg.Click += new System.EventHandler(this.buttonProg_Click);
            // 
            // panelControls
            // 
            this.panelControls.Controls.Add(this.buttonClose);
            this.panelControls.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControls.Location = new System.Drawing.Point(9, 356);
            this.panelControls.Name = "panelControls";
            this.panelControls.Padding = new System.Windows.Forms.Padding(0, 9, 0, 9);
            this.panelControls.Size = new System.Drawing.Size(612, 36);
            this.panelControls.TabIndex = 9;
            // 
            // buttonClose
            // 
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonClose.ForeColor = System.Drawing.Color.Maroon;
            this.buttonClose.Location = new System.Drawing.Point(268, 9);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.TabIndex = 0;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            // 
            // groupBoxProtocol
            // 
            this.groupBoxProtocol.Controls.Add(this.labelComSpeedValue);
            this.groupBoxProtocol.Controls.Add(this.labelComPortValue);
            this.groupBoxProtocol.Controls.Add(this.labelComSpeed);
            this.groupBoxProtocol.Controls.Add(this.labelComPort);
            this.groupBoxProtocol.Controls.Add(this.labelFlashMaxSizeValue);
            this.groupBoxProtocol.Controls.Add(this.labelFlashMaxSize);
            this.groupBoxProtocol.Controls.Add(this.labelCPUValue);
            this.groupBoxProtocol.Controls.Add(this.labelCPU);
            this.groupBoxProtocol.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxProtocol.Location = new System.Drawing.Point(9, 3);
            this.groupBoxProtocol.Name = "groupBoxProtocol";
            this.groupBoxProtocol.Padding = new System.Windows.Forms.Padding(9, 5, 3, 3);
            this.groupBoxProtocol.Size = new System.Drawing.Size(612, 53);
            this.groupBoxProtocol.TabIndex = 10;
            this.groupBoxProtocol.TabStop = false;
            this.groupBoxProtocol.Text = "  Protocol:  ";
            // 
            // labelComSpeedValue
            // 
            this.labelComSpeedValue.AutoSize = true;
            this.labelComSpeedValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelComSpeedValue.Location = new System.Drawing.Point(122, 31);
            this.labelComSpeedValue.Name = "labelComSpeedValue";
            this.labelComSpeedValue.Size = new System.Drawing.Size(11, 13);
            this.labelComSpeedValue.TabIndex = 7;
            this.labelComSpeedValue.Text = "-";
            // 
            // labelComPortValue
            // 
            this.labelComPortValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelComPortValue.Location = new System.Drawing.Point(122, 18);
            this.labelComPortValue.Name = "labelComPortValue";
            this.labelComPortValue.Size = new System.Drawing.Size(246, 13);
            this.labelComPortValue.TabIndex = 6;
            this.labelComPortValue.Text = "-";
            // 
            // labelComSpeed
            // 
            this.labelComSpeed.AutoSize = true;
            this.labelComSpeed.Location = new System.Drawing.Point(12, 31);
            this.labelComSpeed.Name = "labelComSpeed";
            this.labelComSpeed.Size = new System.Drawing.Size(41, 13);
            this.labelComSpeed.TabIndex = 5;
            this.labelComSpeed.Text = "Speed:";
            // 
            // labelComPort
            // 
            this.labelComPort.AutoSize = true;
            this.labelComPort.Location = new System.Drawing.Point(12, 18);
            this.labelComPort.Name = "labelComPort";
            this.labelComPort.Size = new System.Drawing.Size(60, 13);
            this.labelComPort.TabIndex = 4;
            this.labelComPort.Text = "Comm port:";
            // 
            // labelFlashMaxSizeValue
            // 
            this.labelFlashMaxSizeValue.AutoSize = true;
            this.labelFlashMaxSizeValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelFlashMaxSizeValue.Location = new System.Drawing.Point(501, 31);
            this.labelFlashMaxSizeValue.Name = "labelFlashMaxSizeValue";
            this.labelFlashMaxSizeValue.Size = new System.Drawing.Size(11, 13);
            this.labelFlashMaxSizeValue.TabIndex = 3;
            this.labelFlashMaxSizeValue.Text = "-";
            // 
            // labelFlashMaxSize
            // 
            this.labelFlashMaxSize.AutoSize = true;
            this.labelFlashMaxSize.Location = new System.Drawing.Point(373, 31);
            this.labelFlashMaxSize.Name = "labelFlashMaxSize";
            this.labelFlashMaxSize.Size = new System.Drawing.Size(111, 13);
            this.labelFlashMaxSize.TabIndex = 2;
            this.labelFlashMaxSize.Text = "Max. Application Size:";
            // 
            // labelCPUValue
            // 
            this.labelCPUValue.AutoSize = true;
            this.labelCPUValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelCPUValue.Location = new System.Drawing.Point(501, 18);
            this.labelCPUValue.Name = "labelCPUValue";
            this.labelCPUValue.Size = new System.Drawing.Size(11, 13);
            this.labelCPUValue.TabIndex = 1;
            this.labelCPUValue.Text = "-";
            // 
            // labelCPU
            // 
            this.labelCPU.AutoSize = true;
            this.labelCPU.Location = new System.Drawing.Point(373, 18);
            this.labelCPU.Name = "labelCPU";
            this.labelCPU.Size = new System.Drawing.Size(82, 13);
            this.labelCPU.TabIndex = 0;
            this.labelCPU.Text = "CPU / Protocol:";
            // 
            // timerProg
            // 
            this.timerProg.Interval = 10;
            this.timerProg.Tick += new System.EventHandler(this.timerProg_Tick);
            // 
            // FormAppProg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(630, 398);
            this.Controls.Add(this.groupBoxProgress);
            this.Controls.Add(this.groupBoxApplication);
            this.Controls.Add(this.groupBoxProtocol);
            this.Controls.Add(this.buttonProg);
            this.Controls.Add(this.panelControls);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(640, 430);
            this.Name = "FormAppProg";
            this.Padding = new System.Windows.Forms.Padding(9, 3, 9, 6);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Application Programmer";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormAppProg_FormClosing);
            this.Load += new System.EventHandler(this.FormAppProg_Load);
            this.groupBoxApplication.ResumeLayout(false);
            this.groupBoxApplication.PerformLayout();
            this.groupBoxProgress.ResumeLayout(false);
            this.groupBoxProgress.PerformLayout();
            this.panelControls.ResumeLayout(false);
            this.groupBoxProtocol.ResumeLayout(false);
            this.groupBoxProtocol.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Rebuilds reply frames byte by byte in AppProgLineBuffer; AppProgLineLen persists between
        /// calls, so a frame split across two received blocks is still matched. The buffer never
        /// holds more than 9 bytes, because the length is reset no later than the ninth byte.
        /// </summary>
        private void Code1820ParseReply(int ALen)
        {
            if (ALen <= 0)
                return;
            for (int i = 0; i < ALen; i++)
            {
                AppProgLineBuffer[AppProgLineLen++] = CommRecBuf[i];
                // Until the first byte matches, each byte is dropped on its own, which keeps the
                // parser in step with the start of a frame.
                if (AppProgLineBuffer[0] != 0x5A)
                {
                    AppProgLineLen = 0;
                    continue;
                }
                if (AppProgLineLen < 2)
                    continue;
                // Only two second-byte values are accepted. With 0x05 the frame is settled after 5
                // bytes; with 0x09 it runs to 9 bytes.
                if (AppProgLineBuffer[1] != 0x05 && AppProgLineBuffer[1] != 0x09)
                {
                    AppProgLineLen = 0;
                    continue;
                }
                if (AppProgLineLen < 5)
                    continue;
                // Each fixed 5-byte pattern sets exactly one ConnectionControl.Connection flag and
                // starts a new frame.
                if (AppProgLineBuffer[2] == 0x15 && AppProgLineBuffer[3] == 0xF4 && AppProgLineBuffer[4] == 0x0D)
                {
                    ConnectionControl.Connection.F_ConnAck = true;
                    AppProgLineLen = 0;
                    continue;
                }
                if (AppProgLineBuffer[2] == 0x51 && AppProgLineBuffer[3] == 0xAC && AppProgLineBuffer[4] == 0x0D)
                {
                    ConnectionControl.Connection.F_AccessAck = true;
                    AppProgLineLen = 0;
                    continue;
                }
                if (AppProgLineBuffer[2] == 0x12 && AppProgLineBuffer[3] == 0x93 && AppProgLineBuffer[4] == 0x0D)
                {
                    ConnectionControl.Connection.F_StartProgAck = true;
                    AppProgLineLen = 0;
                    continue;
                }
                if (AppProgLineBuffer[2] == 0x3B && AppProgLineBuffer[3] == 0x08 && AppProgLineBuffer[4] == 0x0D)
                {
                    ConnectionControl.Connection.F_ProgComplete = true;
                    AppProgLineLen = 0;
                    continue;
                }
                if (AppProgLineBuffer[2] == 0x3B && AppProgLineBuffer[3] == 0x18 && AppProgLineBuffer[4] == 0x0D)
                {
                    ConnectionControl.Connection.F_ProgCancelledHeaderFail = true;
                    AppProgLineLen = 0;
                    continue;
                }
                if (AppProgLineBuffer[2] == 0x3B && AppProgLineBuffer[3] == 0x28 && AppProgLineBuffer[4] == 0x0D)
                {
                    ConnectionControl.Connection.F_ProgCancelledNameFail = true;
                    AppProgLineLen = 0;
                    continue;
                }
                if (AppProgLineBuffer[2] == 0x3B && AppProgLineBuffer[3] == 0x38 && AppProgLineBuffer[4] == 0x0D)
                {
                    ConnectionControl.Connection.F_ProgCancelledCodeFail = true;
                    AppProgLineLen = 0;
                    continue;
                }
                if (AppProgLineBuffer[2] == 0x3B && AppProgLineBuffer[3] == 0x48 && AppProgLineBuffer[4] == 0x0D)
                {
                    ConnectionControl.Connection.F_ProgCancelledEepromFail = true;
                    AppProgLineLen = 0;
                    continue;
                }
                // A 5-byte frame that matched none of the patterns above is discarded here.
                if (AppProgLineBuffer[1] != 0x09)
                {
                    AppProgLineLen = 0;
                    continue;
                }
                if (AppProgLineLen < 9)
                    continue;
                // The fixed bytes and the final byte are checked, but the address bytes in between
                // are not. The board's echoed address is then stored next to the acknowledgement
                // flag.
                if (AppProgLineBuffer[2] == 0x24 && AppProgLineBuffer[3] == 0x12 && AppProgLineBuffer[8] == 0x0D)
                {
                    ConnectionControl.Connection.F_WriteDataAck = true;
                    uint WriteDataAddress = 0;
                    // The four address bytes are read big-endian; bytes 00 01 80 00 give
                    // 0x00018000.
                    WriteDataAddress = AppProgLineBuffer[4];
                    WriteDataAddress <<= 8;
                    WriteDataAddress += AppProgLineBuffer[5];
                    WriteDataAddress <<= 8;
                    WriteDataAddress += AppProgLineBuffer[6];
                    WriteDataAddress <<= 8;
                    WriteDataAddress += AppProgLineBuffer[7];
                    ConnectionControl.Connection.WriteDataAddress = WriteDataAddress;
                }
                // Any 9-byte frame, matched or not, ends here, so the next byte starts a new
                // frame.
                AppProgLineLen = 0;
            }
        }

        /// <summary>
        /// Fills ConnectionControl.SendCommand with a 139-byte data frame and marks it ready, for
        /// the timer tick to send: 4 fixed bytes, a 4-byte big-endian address, 128 data bytes, a
        /// 2-byte CRC and a closing byte (4+4+128+2+1 = 139).
        /// </summary>
        private void Send1820DataLine(uint AAddress)
        {
            ushort crc = 0;
            ConnectionControl.SendCommand[0] = 0xA5;
            ConnectionControl.SendCommand[1] = 0x8B;
            ConnectionControl.SendCommand[2] = 0x63;
            ConnectionControl.SendCommand[3] = 0x1E;
            ConnectionControl.SendCommand[4] = (byte)(AAddress >> 24);
            ConnectionControl.SendCommand[5] = (byte)(AAddress >> 16);
            ConnectionControl.SendCommand[6] = (byte)(AAddress >> 8);
            ConnectionControl.SendCommand[7] = (byte)AAddress;
            // S19.Data is indexed by the absolute address, so AAddress through AAddress+127 must
            // lie inside the array.
            for (int i = 0; i < 128; i++)
            {
                byte b = S19.Data[AAddress + i];
                ConnectionControl.SendCommand[i + 8] = b;
            }
            // The CRC covers the address and the data, bytes 4 to 135 (132 bytes), and not the 4
            // fixed bytes in front.
            for (int i = 4; i < 136; i++)
                crc = tCRC16.CalcByte(crc, ConnectionControl.SendCommand[i]);
            // The CRC is stored high byte first, in the same byte order as the address.
            ConnectionControl.SendCommand[136] = (byte)(crc >> 8);
            ConnectionControl.SendCommand[137] = (byte)crc;
            ConnectionControl.SendCommand[138] = 0x0D;
            ConnectionControl.F_SendCommandLen = 139;
            ConnectionControl.F_SendCommandReady = true;
        }

        #region Auto-generated-code
        /// <summary>
        /// Disposes the designer's component container, which holds timerProg, before the base form
        /// is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
