/*
 * Holds the main window's per-device state and connects its controls to the methods that do the
 * work. Each supported reader type gets a list of accordion check boxes, an accordion object and
 * one or more settings objects, all created together with the form so they exist before any
 * handler runs. The constructor hooks the TCP status callback, builds the two download-panel
 * buttons in code and forces creation of the window handle. Load then runs the startup steps,
 * starts the data receiver and restores the window size. Most handlers check a precondition or ask
 * the user to confirm, then hand off to a Do… method, where the shared flags such as
 * F_DownloadActive and F_EraseActive are kept.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace DeviceMan
{
    public partial class MainForm : Form
    {
        // device specific

        private List<CheckBox> DeviceControlAccordionControls_BLEALEIS = new List<CheckBox>();
        /// <summary>
        /// Each device type follows the same pattern: a list of accordion check boxes, the
        /// accordion object that goes with it, and that device's settings object. Combined BLE or
        /// USB devices carry one settings object per layer, for example the logger and the attached
        /// reader.
        /// </summary>
        private tDeviceControlAccordion DeviceControlAccordion_BLEALEIS = new tDeviceControlAccordion();
        private List<CheckBox> DeviceControlAccordionControls_BLEASR650 = new List<CheckBox>();
        private tDeviceControlAccordion DeviceControlAccordion_BLEASR650 = new tDeviceControlAccordion();
        private SettingsManager_ASR650.tSettings Settings_BLEASR650_ASR650Reader = new SettingsManager_ASR650.tSettings();
        /// <summary>
        /// A plain string kept beside the ASR650 settings object rather than inside it; it starts
        /// empty.
        /// </summary>
        private string Settings_BLEASR650_ASR650Reader_InstalledMUXType = "";
        private List<CheckBox> DeviceControlAccordionControls_BLEIS1001 = new List<CheckBox>();
        private tDeviceControlAccordion DeviceControlAccordion_BLEIS1001 = new tDeviceControlAccordion();
        /// <summary>
        /// Unlike most settings objects, the BLE logger settings are built for a specific reader
        /// type, here BLEIS1001; the USB logger below is built the same way for USBLoggerIS1001.
        /// </summary>
        private SettingsManager_BLE.tSettings Settings_BLELogger = new SettingsManager_BLE.tSettings(tReader.ReaderType.BLEIS1001);
        private SettingsManager_IS1001.tSettings Settings_BLEIS1001_IS1001 = new SettingsManager_IS1001.tSettings();
        private List<CheckBox> DeviceControlAccordionControls_BLERM310 = new List<CheckBox>();
        private tDeviceControlAccordion DeviceControlAccordion_BLERM310 = new tDeviceControlAccordion();
        private SettingsManager_RM310.tSettings Settings_BLERM310_RM310Reader = new SettingsManager_RM310.tSettings();
        private List<CheckBox> DeviceControlAccordionControls_BPR3001 = new List<CheckBox>();
        private tDeviceControlAccordion DeviceControlAccordion_BPR3001 = new tDeviceControlAccordion();
        private SettingsManager_BPR3001.tSettings Settings_BPR3001 = new SettingsManager_BPR3001.tSettings();
        /// <summary>
        /// Holds commands rather than check boxes and starts empty.
        /// </summary>
        private List<tDeviceControlCommand> DeviceControlCommandsList_GenericButtons = new List<tDeviceControlCommand>();
        private List<CheckBox> DeviceControlAccordionControls_GPRPlus = new List<CheckBox>();
        private tDeviceControlAccordion DeviceControlAccordion_GPRPlus = new tDeviceControlAccordion();
        private SettingsManager_GPRPlus.tSettings Settings_GPRPlus = new SettingsManager_GPRPlus.tSettings();
        private List<CheckBox> DeviceControlAccordionControls_HPRLite = new List<CheckBox>();
        private tDeviceControlAccordion DeviceControlAccordion_HPRLite = new tDeviceControlAccordion();
        private SettingsManager_HPRLite.tSettings Settings_HPRLite = new SettingsManager_HPRLite.tSettings();
        private List<CheckBox> DeviceControlAccordionControls_HPRPlus = new List<CheckBox>();
        private tDeviceControlAccordion DeviceControlAccordion_HPRPlus = new tDeviceControlAccordion();
        private SettingsManager_HPRPlus.tSettings Settings_HPRPlus = new SettingsManager_HPRPlus.tSettings();
        private List<CheckBox> DeviceControlAccordionControls_IS1001 = new List<CheckBox>();
        private tDeviceControlAccordion DeviceControlAccordion_IS1001 = new tDeviceControlAccordion();
        private SettingsManager_IS1001.tSettings Settings_IS1001 = new SettingsManager_IS1001.tSettings();
        private tDeviceControlAccordion DeviceControlAccordion_IS1001MC = new tDeviceControlAccordion();
        private List<CheckBox> DeviceControlAccordionControls_IS1001MC = new List<CheckBox>();
        private SettingsManager_IS1001MC.tSettings Settings_IS1001MC = new SettingsManager_IS1001MC.tSettings();
        private tDeviceControlAccordion DeviceControlAccordion_IS1001MUX = new tDeviceControlAccordion();
        private List<CheckBox> DeviceControlAccordionControls_IS1001MUX = new List<CheckBox>();
        private SettingsManager_IS1001MUX.tSettings Settings_IS1001MUX = new SettingsManager_IS1001MUX.tSettings();
        private List<CheckBox> DeviceControlAccordionControls_Pocket = new List<CheckBox>();
        private tDeviceControlAccordion DeviceControlAccordion_Pocket = new tDeviceControlAccordion();
        private SettingsManager_Pocket.tSettings Settings_Pocket = new SettingsManager_Pocket.tSettings();
        private List<CheckBox> DeviceControlAccordionControls_RS601 = new List<CheckBox>();
        private tDeviceControlAccordion DeviceControlAccordion_RS601 = new tDeviceControlAccordion();
        private SettingsManager_RS601.tSettings Settings_RS601 = new SettingsManager_RS601.tSettings();
        private List<CheckBox> DeviceControlAccordionControls_BioProbe = new List<CheckBox>();
        private tDeviceControlAccordion DeviceControlAccordion_BioProbe = new tDeviceControlAccordion();
        private SettingsManager_BioProbe.tSettings Settings_BioProbe = new SettingsManager_BioProbe.tSettings();
        private List<CheckBox> DeviceControlAccordionControls_MeasuringBoard = new List<CheckBox>();
        private tDeviceControlAccordion DeviceControlAccordion_MeasuringBoard = new tDeviceControlAccordion();
        private SettingsManager_MeasuringBoard.tSettings Settings_MeasuringBoard = new SettingsManager_MeasuringBoard.tSettings();
        private List<CheckBox> DeviceControlAccordionControls_USBLoggerIS1001 = new List<CheckBox>();
        private tDeviceControlAccordion DeviceControlAccordion_USBLoggerIS1001 = new tDeviceControlAccordion();
        private SettingsManager_USBLogger.tSettings Settings_USBLoggerIS1001_Logger = new SettingsManager_USBLogger.tSettings(tReader.ReaderType.USBLoggerIS1001);
        private SettingsManager_IS1001.tSettings Settings_USBLoggerIS1001_IS1001 = new SettingsManager_IS1001.tSettings();

        // I/O
        private readonly object LockingObject = new object();

        /// <summary>
        /// Starts at 115200. It is overwritten from the reader's default-speed table when the
        /// reader changes, and from the speed combo's index when the user picks a speed.
        /// </summary>
        private tCommSpeed.CommSpeed CurrentSerialSpeed = tCommSpeed.CommSpeed.CS_115200;
        /// <summary>
        /// AComPorts is indexed with comboBoxSerial.SelectedIndex in buttonComOpen_Click, so its
        /// order must match the items in the port combo exactly.
        /// </summary>
        private List<string> AComPorts = new List<string>();
        private List<string> AComPortNames = new List<string>();

        // comm routines
        private CancellationTokenSource cts_rec_q = new CancellationTokenSource();

        /// <summary>
        /// A concurrent queue of raw byte blocks, so one thread can enqueue received data while
        /// another dequeues it without taking LockingObject; cts_rec_q is the token source for
        /// stopping that receive loop.
        /// </summary>
        private ConcurrentQueue<byte[]> rec_q = new ConcurrentQueue<byte[]>();

        // HID
        private string devHIDListName = "*USB_HID_PORT";
        private IntPtr devNotifyHandle = IntPtr.Zero;
        /// <summary>
        /// Indexed with the same combo index as AComPorts when an entry equals devHIDListName, so
        /// for HID entries this list must stay aligned with the port combo items.
        /// </summary>
        private List<HIDApiAdapterNugetCSharp.HIDDeviceInfo> usbs = new List<HIDApiAdapterNugetCSharp.HIDDeviceInfo>();

        private string CommStatus = string.Empty;
        /// <summary>
        /// The product name with its spaces removed, plus ".txt"; a product called "Device Man"
        /// would give "DeviceMan.txt".
        /// </summary>
        private string CaptureFileName = tAssemblyAttributes.AssemblyProduct.Replace(" ", "") + ".txt";
        private tDiskWriter DiskWriterCapture = new tDiskWriter();
        private DateTime LastAutosaveTime = DateTime.MinValue;
        private TrafficBoxClass TrafBox = new TrafficBoxClass();
        private tAppSettings AppSettings = new tAppSettings();

        private string DownloadErrorString = string.Empty;
        private bool F_DownloadTestTags = true;
        private string DownloadFileName = "";
        private bool F_NeedsComPortNameFromSettings = true;

        /// <summary>
        /// The TCP port object is created before InitializeComponent. Its status callback is
        /// marshalled to the UI thread with BeginInvoke, which queues DoUponTCPIPCStatusChanged
        /// without blocking the caller's thread. BeginInvoke throws if no window handle exists yet,
        /// which is one reason the handle is created at the end of the constructor.
        /// </summary>
        public MainForm()
        {
            TCPPort = new TCPPortClass(this);
            TCPPort.StatusDelegate += () =>
            {
                this.BeginInvoke(new MethodInvoker(delegate
                {
                    DoUponTCPIPCStatusChanged();
                }));
            };

            // Creates the designer controls; every line below that touches menu items or panels
            // needs them to exist.
            InitializeComponent();

            // The white text is readable only because of the custom colour table the renderer gets
            // below; a default renderer draws a light menu bar.
            menuStrip.ForeColor = Color.White;
            toolStripMenuItemExit.ForeColor = Color.White;
            toolStripMenuItemTagConverter.ForeColor = Color.White;
            toolStripMenuItemLantronix.ForeColor = Color.White;
            toolStripMenuItemSettings.ForeColor = Color.White;
            toolStripMenuItemCheckUpdates.ForeColor = Color.White;
            toolStripMenuItemAbout.ForeColor = Color.White;
            menuStrip.Renderer = new ToolStripProfessionalRenderer(new ProfessionalColorTable_MenuBar());
            // Mono paints a drop-down in its BackColor, not the renderer's drop-down colour, and the
            // white items would not show on it.
            foreach (ToolStripMenuItem AItem in menuStrip.Items.OfType<ToolStripMenuItem>()) AItem.DropDown.BackColor = VelnoriaColorTable.Pantone533C(255);

            // Whatever the designer put in this panel is removed and replaced by a VelnoriaButton
            // built here. Because the button is created in code, its Click handler must be
            // attached here too, or the button would do nothing.
            panelDownloadDownload.Controls.Clear();
            buttonDownloadDownload = new VelnoriaButton(Color.White, VelnoriaColorTable.Pantone533C(255), Properties.Resources.download);
            buttonDownloadDownload.Click += buttonDownloadDownload_Click;
            buttonDownloadDownload.Text = "    Download Tags";
            buttonDownloadDownload.Dock = DockStyle.Fill;
            buttonDownloadDownload.ForeColor = Color.White;
            buttonDownloadDownload.BackColor = VelnoriaColorTable.Pantone533C(255);
            buttonDownloadDownload.UseCompatibleTextRendering = true;
            panelDownloadDownload.Controls.Add(buttonDownloadDownload);

            // The erase button is built the same way as the download button, with the other brand
            // colour and its own icon and handler.
            panelDownloadErase.Controls.Clear();
            buttonDownloadErase = new VelnoriaButton(Color.White, VelnoriaColorTable.Pantone158C(255), Properties.Resources.erase);
            buttonDownloadErase.Text = "    Erase Device Memory";
            buttonDownloadErase.Click += buttonDownloadErase_Click;
            buttonDownloadErase.Dock = DockStyle.Fill;
            buttonDownloadErase.ForeColor = Color.White;
            buttonDownloadErase.BackColor = VelnoriaColorTable.Pantone158C(255);
            buttonDownloadErase.UseCompatibleTextRendering = true;
            panelDownloadErase.Controls.Add(buttonDownloadErase);

            // Seeds the previous-tab field so tabControl_SelectedIndexChanged can detect entering
            // or leaving the device tab from the very first change.
            CurrentlySelectedTabPage = tabControl.SelectedTab;

            // Mono raises Load before it ties the window to the UI thread, and until then Invoke
            // from the pool threads started in Load runs on them; making the handle here ties it.
            IntPtr AHandle = Handle;
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // The title is the description, an optional " [x64]", and " v." plus the version. For
            // example, description D and version 1.2 on a 64-bit system give "D [x64] v.1.2". The
            // standalone suffix is added only when the update-check menu item is disabled.
            var s = tAssemblyAttributes.Is64bitSystem ? " [x64]" : "";
            if (this.toolStripMenuItemCheckUpdates.Enabled)
            {
                this.Text = tAssemblyAttributes.AssemblyDescription + s + " v." + tAssemblyAttributes.AssemblyVersion;
            }
            else
            {
                this.Text = tAssemblyAttributes.AssemblyDescription + s + " v." + tAssemblyAttributes.AssemblyVersion + " - Standalone Version";
            }

            toolStripStatusLabelErrorMessage.Text = "";

            // Startup runs first, so the selection handler, the receiver and the AppSettings read
            // below all come after it.
            this.DoStartupBeforeLicense();

            // Calls the grid's selection handler directly so the context-menu items start with the
            // right enabled state before the user selects anything.
            dataGridViewDownload_SelectionChanged(sender, e);
            // Starts the background data receiver from Load; the constructor's handle creation is
            // what makes Invoke from its threads reach the UI thread.
            this.DoStartDataReceiver();

            // A maximized window ignores the saved size; otherwise the saved MainFormSize is
            // applied.
            if (AppSettings.IsMaximized)
            {
                this.WindowState = FormWindowState.Maximized;
            }
            else
            {
                this.Size = AppSettings.MainFormSize;
            }
        }

        private void MainForm_Shown(object sender, EventArgs e)
        {
            // Column visibility is applied on Shown, after the form has first been displayed, not
            // in Load.
            this.DoUpdateDownloadAllColumnsVisible();
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // When F_SkipFormClosing is set, the window closes without running the DoFormClosing
            // shutdown routine.
            if (!F_SkipFormClosing) this.DoFormClosing();
        }

        private void timerSystem_Tick(object sender, EventArgs e)
        {
            this.DoSystemTimerTick();
        }

        /// <summary>
        /// The reader combo index is cast straight to ReaderType and used to index
        /// DefaultSerialSpeed, so the combo items, the enum and that table must all share one
        /// order. After the ports are refreshed and the USB devices for the new reader are listed,
        /// the first port item whose text contains HID_Prefix is selected. For example, with items
        /// "COM3" and "&lt;prefix&gt; reader", index 1 is chosen. DoConnectionControl and
        /// DeviceManager_SetCurrentReader then run last, on that selection.
        /// </summary>
        private void comboBoxReader_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                CurrentReader = (tReader.ReaderType)comboBoxReader.SelectedIndex;
                CurrentSerialSpeed = tReader.DefaultSerialSpeed[(int)CurrentReader];
                this.DoComRefresh();
                USBDevice.GetDevices(CurrentReader);
                if (!string.IsNullOrEmpty(USBDevice.HID_Prefix) && comboBoxSerial.Items.Count > 0)
                {
                    for (var i = 0; i < comboBoxSerial.Items.Count; i++)
                    {
                        if (comboBoxSerial.Items[i].ToString().Contains(USBDevice.HID_Prefix))
                        {
                            comboBoxSerial.SelectedIndex = i;
                            break;
                        }
                    }
                }
                this.DoConnectionControl();
                DeviceManager_SetCurrentReader();
            }
            catch (Exception)
            {
            }
        }

        private void comboBoxComPort_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changes made while the port list is disabled are ignored here, so the connection
            // controls are refreshed only on a selection the user can make.
            if (this.comboBoxSerial.Enabled)
                this.DoConnectionControl();
        }

        private void buttonComRefresh_Click(object sender, EventArgs e)
        {
            this.DoComRefresh();
        }

        private void comboBoxComSpeed_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The speed combo index is cast straight to CommSpeed, so its items must follow the
            // enum order. Changes while the combo is disabled leave CurrentSerialSpeed untouched.
            if (comboBoxComSpeed.Enabled)
            {
                CurrentSerialSpeed = (tCommSpeed.CommSpeed)comboBoxComSpeed.SelectedIndex;
            }
        }

        private void buttonBluetooth_Click(object sender, EventArgs e)
        {
            this.DoStartBluetooth();
        }

        private void buttonComOpen_Click(object sender, EventArgs e)
        {
            // The button caption doubles as the connection state: "Open" means closed, and any
            // other caption makes this click call DoStop.
            if (buttonComOpen.Text.Equals("Open"))
            {
                if (comboBoxSerial.SelectedIndex >= 0)
                {
                    // An entry equal to devHIDListName marks a HID device, which is opened from
                    // usbs at the same index. Any other entry is treated as a serial port and also
                    // needs a speed selected.
                    if (AComPorts[comboBoxSerial.SelectedIndex].Equals(this.devHIDListName))
                    {
                        this.DoHIDConnect(this.usbs[comboBoxSerial.SelectedIndex]);
                        this.DoConnectionControl();
                    }
                    else
                    {
                        if (comboBoxComSpeed.SelectedIndex >= 0)
                        {
                            this.DoSerialStart();
                            this.DoConnectionControl();
                        }
                        else
                            MessageBox.Show("Serial port speed not selected", "Open Serial Port", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                    MessageBox.Show("Serial port not selected", "Open Serial Port", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                this.DoStop();
            }
        }

        private void textBoxIPAddress_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the address box acts like clicking Connect; the KeyPress handler
            // below swallows the matching carriage return so the character never reaches the text
            // box.
            if (e.KeyCode == Keys.Return)
            {
                buttonConnect_Click(sender, e);
                e.Handled = true;
            }
        }

        private void textBoxIPAddress_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)13)
                e.Handled = true;
        }

        private void textBoxPortNumber_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the port box behaves the same as in the address box.
            if (e.KeyCode == Keys.Return)
            {
                buttonConnect_Click(sender, e);
                e.Handled = true;
            }
        }

        private void textBoxPortNumber_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)13)
                e.Handled = true;
        }

        private void buttonConnect_Click(object sender, EventArgs e)
        {
            // As with the serial button, the caption is the state: "Connect" starts TCP/IP, and
            // anything else stops the current connection.
            if (this.buttonConnect.Text.Equals("Connect"))
            {
                this.DoTCPIPStart();
            }
            else
            {
                this.DoStop();
            }
        }

        private void toolStripMenuItemTagConverter_Click(object sender, EventArgs e)
        {
            FTagConverter ft = new FTagConverter();
            ft.ShowDialog();
        }

        private void toolStripMenuItemLantronix_Click(object sender, EventArgs e)
        {
            // The shared Lantronix value is handed to the dialog and copied back whatever the
            // result, so edits are kept even on Cancel. On OK the current link is stopped, the
            // chosen address and port are written into the text boxes, and the Connect handler is
            // called. That handler starts TCP only when the caption reads "Connect", so it depends
            // on DoStop leaving the caption in that state.
            FormDevices TLantronixEmulation = new FormDevices();
            TLantronixEmulation.Lantronix = MainForm.Lantronix;
            var dr = TLantronixEmulation.ShowDialog(this);
            MainForm.Lantronix = TLantronixEmulation.Lantronix;

            if (dr == DialogResult.OK)
            {
                this.DoStop();
                var IPAddress = TLantronixEmulation.ConnectToAddress;
                var Port = TLantronixEmulation.ConnectToPort;
                this.textBoxIPAddress.Text = IPAddress;
                this.textBoxPortNumber.Text = Port;
                this.buttonConnect_Click(sender, e);
            }
        }

        private void toolStripMenuItemSettings_Click(object sender, EventArgs e)
        {
            DoOpenSettings(FormSettings.tSettingsPages.App);
        }

        private void toolStripMenuItemAbout_Click(object sender, EventArgs e)
        {
            FAbout F = new FAbout();
            F.ShowDialog(this);
        }

        private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both checks compare against the tab that was selected before this change, so
            // CurrentlySelectedTabPage must be updated only after them. Updating it first would
            // make entering and leaving the device tab undetectable.
            if (CurrentlySelectedTabPage != tabPageDevice && tabControl.SelectedTab == tabPageDevice) DeviceManager_DoUponEnteringDMTab();
            if (CurrentlySelectedTabPage == tabPageDevice && tabControl.SelectedTab != tabPageDevice) DeviceManager_DoUponLeavingDMTab();

            CurrentlySelectedTabPage = tabControl.SelectedTab;
            DoUpdateStatusBar();
        }

        private void toolStripMenuItemCheckUpdates_Click(object sender, EventArgs e)
        {
            this.DoCheckUpdates();
        }

        private void toolStripMenuItemExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void dataTableDownloadBindingSource_ListChanged(object sender, ListChangedEventArgs e)
        {
            this.DoUpdateStatusBar();
        }

        private void buttonDownloadDownload_Click(object sender, EventArgs e)
        {
            // The checks run in a fixed order: connected, then no download running, then no erase
            // running. Download and erase therefore never start while the other is active.
            if (!this.IsConnected)
            {
                MessageBox.Show("Device not connected", "Memory Download", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (this.F_DownloadActive)
            {
                MessageBox.Show("Memory download is already active", "Memory Download", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (this.F_EraseActive)
            {
                MessageBox.Show("Memory erasing is active", "Memory Download", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            this.DoStartDownload();
        }

        private void buttonDownloadErase_Click(object sender, EventArgs e)
        {
            // Uses the same three guards as the download button, so an erase cannot overlap a
            // download and a second erase cannot start.
            if (!this.IsConnected)
            {
                MessageBox.Show("Device not connected", "Memory Download", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (this.F_DownloadActive)
            {
                MessageBox.Show("Memory download is active", "Memory Download", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (this.F_EraseActive)
            {
                MessageBox.Show("Memory erasing is already active", "Memory Download", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            this.DoEraseReaderMemory();
        }

        private void buttonDownloadRemoveDuplicates_Click(object sender, EventArgs e)
        {
            // When the table holds more rows than one page, the prompt warns that every page is
            // affected. For example, a page size of 1000 with 1500 rows gives the longer message.
            // "No" is the default button.
            if (dataSetTags.DataTableDownload.Count > DownloadListPageSize)
            {
                if (MessageBox.Show("Do you want to remove all duplicate tag IDs in the Download list?" + "\r\n" + "This will remove all duplicate tag IDs in all pages in the Download database table.", "Remove Duplicates", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            }
            else
            {
                if (MessageBox.Show("Do you want to remove all duplicate tag IDs in the Download list?", "Remove Duplicates", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            }
            this.DoRemoveDownloadDuplicates();
        }

        private void buttonDownloadRemoveTestTags_Click(object sender, EventArgs e)
        {
            // Same paging rule and default "No" as the duplicate removal above.
            if (dataSetTags.DataTableDownload.Count > DownloadListPageSize)
            {
                if (MessageBox.Show("Do you want to remove all test tags in the Download list?" + "\r\n" + "This will remove all test tags in all pages in the Download database table.", "Remove Test Tags", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            }
            else
            {
                if (MessageBox.Show("Do you want to remove all test tags in the Download list?", "Remove Test Tags", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            }
            this.DoRemoveDownloadTestTags();
        }

        private void buttonDownloadExportExcel_Click(object sender, EventArgs e)
        {
            // The toolbar button and its context-menu counterpart pass the same arguments except
            // the third one, false here and true there.
            this.DoExportExcel(this.dataGridViewDownload, this.dataSetTags.DataTableDownload, false, this.checkBoxDownloadExportExcelSeparateFiles.Checked, "File Name", "Downloaded Tag IDs", 1d);
        }

        private void buttonDownloadExportAccess_Click(object sender, EventArgs e)
        {
            // The menu counterpart differs in its table name, "TagMemory_Selected", and in passing
            // true instead of false.
            this.DoExportMSAccess(this.dataGridViewDownload, this.dataSetTags.DataTableDownload, "TagMemory", false);
        }

        private void buttonDownloadExportText_Click(object sender, EventArgs e)
        {
            this.DoExportText(this.dataGridViewDownload, this.dataSetTags.DataTableDownload, false);
        }

        private void buttonDownloadClear_Click(object sender, EventArgs e)
        {
            // Clearing follows the same paging rule: a longer warning once the table spans more
            // than one page, with "No" as the default.
            if (dataSetTags.DataTableDownload.Count > DownloadListPageSize)
            {
                if (MessageBox.Show("Do you want to erase all tag IDs in the Download list?" + "\r\n" + "This will erase all tag IDs in all pages in the Download database table.", "Erase Table", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            }
            else
            {
                if (MessageBox.Show("Do you want to erase all tag IDs in the Download list?", "Erase Table", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            }
            this.DoEraseDownload();
        }

        private void toolStripMenuItemDownloadSelectAll_Click(object sender, EventArgs e)
        {
            this.dataGridViewDownload.SelectAll();
        }

        private void toolStripMenuItemDownloadSortNone_Click(object sender, EventArgs e)
        {
            // Each sort item only sets DownloadListSortItem and rebuilds the grid's data source,
            // which applies the new order.
            DownloadListSortItem = tDownloadSortItem.SortItem.SI_NONE;
            this.DoUpdateDownloadDataSource();
        }

        private void toolStripMenuItemDownloadSortID_Click(object sender, EventArgs e)
        {
            DownloadListSortItem = tDownloadSortItem.SortItem.SI_ID;
            this.DoUpdateDownloadDataSource();
        }

        private void toolStripMenuItemDownloadSortScanTime_Click(object sender, EventArgs e)
        {
            DownloadListSortItem = tDownloadSortItem.SortItem.SI_ScanDateTime;
            this.DoUpdateDownloadDataSource();
        }

        private void toolStripMenuItemDownloadSortDownloadTime_Click(object sender, EventArgs e)
        {
            DownloadListSortItem = tDownloadSortItem.SortItem.SI_DownloadDateTime;
            this.DoUpdateDownloadDataSource();
        }

        private void toolStripMenuItemDownloadSortIsDuplicate_Click(object sender, EventArgs e)
        {
            DownloadListSortItem = tDownloadSortItem.SortItem.SI_IsDuplicate;
            this.DoUpdateDownloadDataSource();
        }

        private void toolStripMenuItemDownloadSortFileName_Click(object sender, EventArgs e)
        {
            DownloadListSortItem = tDownloadSortItem.SortItem.SI_FileName;
            this.DoUpdateDownloadDataSource();
        }

        private void toolStripMenuItemDownloadExportExcel_Click(object sender, EventArgs e)
        {
            this.DoExportExcel(this.dataGridViewDownload, this.dataSetTags.DataTableDownload, true, this.checkBoxDownloadExportExcelSeparateFiles.Checked, "File Name", "Downloaded Tag IDs", 1d);
        }

        private void toolStripMenuItemDownloadExportAccess_Click(object sender, EventArgs e)
        {
            this.DoExportMSAccess(this.dataGridViewDownload, this.dataSetTags.DataTableDownload, "TagMemory_Selected", true);
        }

        private void toolStripMenuItemDownloadExportText_Click(object sender, EventArgs e)
        {
            this.DoExportText(this.dataGridViewDownload, this.dataSetTags.DataTableDownload, true);
        }

        private void toolStripMenuItemDownloadDeleteSelected_Click(object sender, EventArgs e)
        {
            // Deletes nothing unless the user answers Yes; "No" is the default button.
            if (MessageBox.Show("Do you want to remove selected tag ID?", "Remove Selected ID", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                this.DoEraseDownloadSelected();
            }
        }

        private void dataGridViewDownload_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Antenna values are shown in decimal only for the BLEASR650 reader and in hexadecimal
            // for every other reader. This runs for every formatted cell, so it only picks the
            // format and leaves the work to FormatCell_Download.
            if (CurrentReader == tReader.ReaderType.BLEASR650)
                tCellFormatting.FormatCell_Download(this.dataGridViewDownload, e, AppSettings.DateFormat, tTagClass.tAntennaDisplayFormat.DEC);
            else
                tCellFormatting.FormatCell_Download(this.dataGridViewDownload, e, AppSettings.DateFormat, tTagClass.tAntennaDisplayFormat.HEX);
        }

        private void dataGridViewDownload_SelectionChanged(object sender, EventArgs e)
        {
            // Each count is read in its own try block, so a failure leaves that count at 0 and the
            // items that depend on it disabled. Select All and Sort need any rows at all, Open Map
            // needs exactly one selected row, and the export and delete items need at least one
            // selected row.
            var RowsCount = 0;
            try
            {
                RowsCount = this.dataGridViewDownload.Rows.Count;
            }
            catch
            { }
            var SelectedRowsCount = 0;
            try
            {
                SelectedRowsCount = this.dataGridViewDownload.SelectedRows.Count;
            }
            catch
            { }

            this.toolStripMenuItemDownloadSelectAll.Enabled = RowsCount > 0;
            this.toolStripMenuItemDownloadSort.Enabled = RowsCount > 0;
            this.toolStripMenuItemDownloadOpenMap.Enabled = SelectedRowsCount == 1;
            this.toolStripMenuItemDownloadExportSelectedExcel.Enabled = SelectedRowsCount > 0;
            this.toolStripMenuItemDownloadExportSelectedAccess.Enabled = SelectedRowsCount > 0;
            this.toolStripMenuItemDownloadExportSelectedText.Enabled = SelectedRowsCount > 0;
            this.toolStripMenuItemDownloadDeleteSelected.Enabled = SelectedRowsCount > 0;
        }

        private void toolStripMenuItemDownloadOpenMap_Click(object sender, EventArgs e)
        {
            try
            {
                // A bound item is either the typed row itself or a DataRowView that wraps it, so
                // both shapes are handled. Every path through the loop ends in break, so only the
                // first selected row is ever looked at. A map opens only when both latitude and
                // longitude are present, and longitude is passed first.
                foreach (DataGridViewRow r in this.dataGridViewDownload.SelectedRows)
                {
                    DataSetTags.DataTableDownloadRow row;
                    if (r.DataBoundItem is DataSetTags.DataTableDownloadRow)
                    {
                        row = (DataSetTags.DataTableDownloadRow)r.DataBoundItem;
                    }
                    else
                    {
                        var aRow = (DataRowView)r.DataBoundItem;
                        row = (DataSetTags.DataTableDownloadRow)aRow.Row;
                    }
                    if (row == null) break;
                    if (!row.IsGPS_LatitudeNull() && !row.IsGPS_LongitudeNull())
                    {
                        DoOpenGPSOnMap(row.GPS_Longitude, row.GPS_Latitude);
                        break;
                    }
                    else
                        MessageBox.Show("Missing GPS coordinates", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;

                }
            }
            catch
            { }
            return;
        }

        private void checkedListBoxDownloadColumnsFilter_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Unchecking item 5 forces item 6 on, and unchecking 6 forces 5 on, so those two
            // columns can never be hidden together. SetItemCheckState raises ItemCheck again when
            // it changes a state. So unchecking 5 while 6 is off first runs this handler for 6
            // with Checked, then updates column 5.
            if (e.Index == 5 && e.NewValue != CheckState.Checked)
                this.checkedListBoxDownloadColumnsFilter.SetItemCheckState(6, CheckState.Checked);
            if (e.Index == 6 && e.NewValue != CheckState.Checked)
                this.checkedListBoxDownloadColumnsFilter.SetItemCheckState(5, CheckState.Checked);
            this.DoUpdateDownloadColumnVisible(e.Index, e.NewValue);
        }
    }
}
