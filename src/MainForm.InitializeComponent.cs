using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DeviceMan
{
    public partial class MainForm : Form
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelMain = new System.Windows.Forms.Panel();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageDevice = new System.Windows.Forms.TabPage();
            this.panelDeviceTerminal = new System.Windows.Forms.Panel();
            this.groupBoxDeviceTerminal = new System.Windows.Forms.GroupBox();
            this.panelRedBarMessage = new System.Windows.Forms.Panel();
            this.labelRedBarMessage = new System.Windows.Forms.Label();
            this.panelDeviceControl = new System.Windows.Forms.Panel();
            this.groupBoxDeviceControl = new System.Windows.Forms.GroupBox();
            this.tabControlDeviceControl = new System.Windows.Forms.TabControl();
            this.tabPageDeviceControlHPRPlus = new System.Windows.Forms.TabPage();
            this.tabControlDeviceControlHPRPlus = new System.Windows.Forms.TabControl();
            this.tabPageDeviceControlHPRPlusReader = new System.Windows.Forms.TabPage();
            this.panelDeviceControlHPRPlusReader = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlHPRPlusAntenna = new System.Windows.Forms.TabPage();
            this.panelDeviceControlHPRPlusAntenna = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlHPRPlusComm = new System.Windows.Forms.TabPage();
            this.panelDeviceControlHPRPlusComm = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlHPRPlusMemory = new System.Windows.Forms.TabPage();
            this.panelDeviceControlHPRPlusMemory = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlHPRPlusReports = new System.Windows.Forms.TabPage();
            this.panelDeviceControlHPRPlusReports = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlHPRLite = new System.Windows.Forms.TabPage();
            this.tabControlDeviceControlHPRLite = new System.Windows.Forms.TabControl();
            this.tabPageDeviceControlHPRLiteReader = new System.Windows.Forms.TabPage();
            this.panelDeviceControlHPRLiteReader = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlHPRLiteComm = new System.Windows.Forms.TabPage();
            this.panelDeviceControlHPRLiteComm = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlHPRLiteMemory = new System.Windows.Forms.TabPage();
            this.panelDeviceControlHPRLiteMemory = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlHPRLiteReports = new System.Windows.Forms.TabPage();
            this.panelDeviceControlHPRLiteReports = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlGPRPlus = new System.Windows.Forms.TabPage();
            this.tabControlDeviceControlGPRPlus = new System.Windows.Forms.TabControl();
            this.tabPageDeviceControlGPRPlusReader = new System.Windows.Forms.TabPage();
            this.panelDeviceControlGPRPlusReader = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlGPRPlusComm = new System.Windows.Forms.TabPage();
            this.panelDeviceControlGPRPlusComm = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlGPRPlusMemory = new System.Windows.Forms.TabPage();
            this.panelDeviceControlGPRPlusMemory = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlGPRPlusReports = new System.Windows.Forms.TabPage();
            this.panelDeviceControlGPRPlusReports = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlBPR3001 = new System.Windows.Forms.TabPage();
            this.tabControlDeviceControlBPR3001 = new System.Windows.Forms.TabControl();
            this.tabPageDeviceControlBPR3001Reader = new System.Windows.Forms.TabPage();
            this.panelDeviceControlBPR3001Reader = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlBPR3001Alarms = new System.Windows.Forms.TabPage();
            this.panelDeviceControlBPR3001Alarms = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlBPR3001Antenna = new System.Windows.Forms.TabPage();
            this.panelDeviceControlBPR3001Antenna = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlBPR3001Comm = new System.Windows.Forms.TabPage();
            this.panelDeviceControlBPR3001Comm = new System.Windows.Forms.Panel();
            this.tabPageControlBPR3001Memory = new System.Windows.Forms.TabPage();
            this.panelDeviceControlBPR3001Memory = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlBPR3001Reports = new System.Windows.Forms.TabPage();
            this.panelDeviceControlBPR3001Reports = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlRS601 = new System.Windows.Forms.TabPage();
            this.tabControlDeviceControlRS601 = new System.Windows.Forms.TabControl();
            this.tabPageDeviceControlRS601Reader = new System.Windows.Forms.TabPage();
            this.panelDeviceControlRS601Reader = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlRS601Display = new System.Windows.Forms.TabPage();
            this.panelDeviceControlRS601Display = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlRS601Comm = new System.Windows.Forms.TabPage();
            this.panelDeviceControlRS601Comm = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlRS601Memory = new System.Windows.Forms.TabPage();
            this.panelDeviceControlRS601Memory = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlIS1001 = new System.Windows.Forms.TabPage();
            this.tabControlDeviceControlIS1001 = new System.Windows.Forms.TabControl();
            this.tabPageDeviceControlIS1001Reader = new System.Windows.Forms.TabPage();
            this.panelDeviceControlIS1001Reader = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlIS1001Antenna = new System.Windows.Forms.TabPage();
            this.panelDeviceControlIS1001Antenna = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlIS1001Comm = new System.Windows.Forms.TabPage();
            this.panelDeviceControlIS1001Comm = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlIS1001Memory = new System.Windows.Forms.TabPage();
            this.panelDeviceControlIS1001Memory = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlIS1001Reports = new System.Windows.Forms.TabPage();
            this.panelDeviceControlIS1001Reports = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlIS1001Diags = new System.Windows.Forms.TabPage();
            this.panelDeviceControlIS1001Diags = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlIS1001MC = new System.Windows.Forms.TabPage();
            this.tabControlDeviceControlIS1001MC = new System.Windows.Forms.TabControl();
            this.tabPageDeviceControlIS1001MCMC = new System.Windows.Forms.TabPage();
            this.panelDeviceControlIS1001MCMC = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlIS1001MCAllNodes = new System.Windows.Forms.TabPage();
            this.panelDeviceControlIS1001MCAllNodes = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlIS1001MCNodes = new System.Windows.Forms.TabPage();
            this.panelDeviceControlIS1001MCNodes = new System.Windows.Forms.Panel();
            this.panelDeviceControlIS1001MCNodesParamsParent = new System.Windows.Forms.Panel();
            this.panelDeviceControlIS1001MCNodesParamsChild = new System.Windows.Forms.Panel();
            this.panelDeviceControlIS1001MCNodesConnectedParent = new System.Windows.Forms.Panel();
            this.panelDeviceControlIS1001MCNodesConnectedChild = new System.Windows.Forms.Panel();
            this.panelDeviceControlIS1001MCNodesNavigatorParent = new System.Windows.Forms.Panel();
            this.panelDeviceControlIS1001MCNodesNavigatorChild = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlIS1001MCComm = new System.Windows.Forms.TabPage();
            this.panelDeviceControlIS1001MCComm = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlIS1001MCMemory = new System.Windows.Forms.TabPage();
            this.panelDeviceControlIS1001MCMemory = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlIS1001MCReports = new System.Windows.Forms.TabPage();
            this.panelDeviceControlIS1001MCReports = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlIS1001MCDiags = new System.Windows.Forms.TabPage();
            this.panelDeviceControlIS1001MCDiags = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlIS1001MUX = new System.Windows.Forms.TabPage();
            this.tabControlDeviceControlIS1001MUX = new System.Windows.Forms.TabControl();
            this.tabPageDeviceControlIS1001MUXMUX = new System.Windows.Forms.TabPage();
            this.panelDeviceControlIS1001MUXMUX = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlIS1001MUXDetectionTuning = new System.Windows.Forms.TabPage();
            this.panelDeviceControlIS1001MUXDetectionTuning = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlIS1001MUXAntennas = new System.Windows.Forms.TabPage();
            this.panelDeviceControlIS1001MUXAntennas = new System.Windows.Forms.Panel();
            this.panelDeviceControlIS1001MUXAntennasParamsParent = new System.Windows.Forms.Panel();
            this.panelDeviceControlIS1001MUXAntennasParamsChild = new System.Windows.Forms.Panel();
            this.panelDeviceControlIS1001MUXAntennasInSequenceParent = new System.Windows.Forms.Panel();
            this.panelDeviceControlIS1001MUXAntennasInSequenceChild = new System.Windows.Forms.Panel();
            this.panelDeviceControlIS1001MUXAntennasNavigatorParent = new System.Windows.Forms.Panel();
            this.panelDeviceControlIS1001MUXAntennasNavigatorChild = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlIS1001MUXComm = new System.Windows.Forms.TabPage();
            this.panelDeviceControlIS1001MUXComm = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlIS1001MUXMemory = new System.Windows.Forms.TabPage();
            this.panelDeviceControlIS1001MUXMemory = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlIS1001MUXReports = new System.Windows.Forms.TabPage();
            this.panelDeviceControlIS1001MUXReports = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlIS1001MUXDiags = new System.Windows.Forms.TabPage();
            this.panelDeviceControlIS1001MUXDiags = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlPocket = new System.Windows.Forms.TabPage();
            this.tabControlDeviceControlPocket = new System.Windows.Forms.TabControl();
            this.tabPageDeviceControlPocketReader = new System.Windows.Forms.TabPage();
            this.panelDeviceControlPocketReader = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlPocketMemory = new System.Windows.Forms.TabPage();
            this.panelDeviceControlPocketMemory = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlBLEASR650 = new System.Windows.Forms.TabPage();
            this.tabControlDeviceControlBLEASR650 = new System.Windows.Forms.TabControl();
            this.tabPageDeviceControlBLEASR650BLELogger = new System.Windows.Forms.TabPage();
            this.panelDeviceControlBLEASR650BLELogger = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlBLEASR650ASR650Reader = new System.Windows.Forms.TabPage();
            this.panelDeviceControlBLEASR650ASR650Reader = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlBLEASR650ASR650Antennas = new System.Windows.Forms.TabPage();
            this.panelDeviceControlBLEASR650ASR650Antennas = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlBLEASR650ASR650Sync = new System.Windows.Forms.TabPage();
            this.panelDeviceControlBLEASR650ASR650Sync = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlBLEASR650ASR650Diags = new System.Windows.Forms.TabPage();
            this.panelDeviceControlBLEASR650ASR650Diags = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlBLEASR650ASR650Reports = new System.Windows.Forms.TabPage();
            this.panelDeviceControlBLEASR650ASR650Reports = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlBLERM310 = new System.Windows.Forms.TabPage();
            this.tabControlDeviceControlBLERM310 = new System.Windows.Forms.TabControl();
            this.tabPageDeviceControlBLERM310BLELogger = new System.Windows.Forms.TabPage();
            this.panelDeviceControlBLERM310BLELogger = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlBLERM310RM310Reader = new System.Windows.Forms.TabPage();
            this.panelDeviceControlBLERM310RM310Reader = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlBLEIS1001 = new System.Windows.Forms.TabPage();
            this.tabControlDeviceControlBLEIS1001 = new System.Windows.Forms.TabControl();
            this.tabPageDeviceControlBLEIS1001BLELogger = new System.Windows.Forms.TabPage();
            this.panelDeviceControlBLEIS1001BLELogger = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlBLEIS1001IS1001Reader = new System.Windows.Forms.TabPage();
            this.panelDeviceControlBLEIS1001IS1001Reader = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlBLEIS1001IS1001Antenna = new System.Windows.Forms.TabPage();
            this.panelDeviceControlBLEIS1001IS1001Antenna = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlBLEIS1001IS1001Communication = new System.Windows.Forms.TabPage();
            this.panelDeviceControlBLEIS1001IS1001Comm = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlBLEIS1001IS1001Memory = new System.Windows.Forms.TabPage();
            this.panelDeviceControlBLEIS1001IS1001Memory = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlBLEIS1001IS1001Reports = new System.Windows.Forms.TabPage();
            this.panelDeviceControlBLEIS1001IS1001Reports = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlBLEIS1001IS1001Diags = new System.Windows.Forms.TabPage();
            this.panelDeviceControlBLEIS1001IS1001Diags = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlBioProbe = new System.Windows.Forms.TabPage();
            this.tabControlDeviceControlBioProbe = new System.Windows.Forms.TabControl();
            this.tabPageDeviceControlBioProbeReader = new System.Windows.Forms.TabPage();
            this.panelDeviceControlBioProbeReader = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlBioProbeReports = new System.Windows.Forms.TabPage();
            this.panelDeviceControlBioProbeReports = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlUSBLoggerIS1001 = new System.Windows.Forms.TabPage();
            this.tabControlDeviceControlUSBLoggerIS1001 = new System.Windows.Forms.TabControl();
            this.tabPageDeviceControlUSBLoggerLogger = new System.Windows.Forms.TabPage();
            this.panelDeviceControlUSBLoggerIS1001USBLogger = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Reader = new System.Windows.Forms.TabPage();
            this.panelDeviceControlUSBLoggerIS1001IS1001Reader = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Antenna = new System.Windows.Forms.TabPage();
            this.panelDeviceControlUSBLoggerIS1001IS1001Antenna = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Communication = new System.Windows.Forms.TabPage();
            this.panelDeviceControlUSBLoggerIS1001IS1001Comm = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Memory = new System.Windows.Forms.TabPage();
            this.panelDeviceControlUSBLoggerIS1001IS1001Memory = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Reports = new System.Windows.Forms.TabPage();
            this.panelDeviceControlUSBLoggerIS1001IS1001Reports = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Diags = new System.Windows.Forms.TabPage();
            this.panelDeviceControlUSBLoggerIS1001IS1001Diags = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlMeasuringBoard = new System.Windows.Forms.TabPage();
            this.tabControlDeviceControlMeasuringBoard = new System.Windows.Forms.TabControl();
            this.tabPageDeviceControlMeasuringBoardReader = new System.Windows.Forms.TabPage();
            this.panelDeviceControlMeasuringBoardReader = new System.Windows.Forms.Panel();
            this.tabPageDeviceControlGeneric = new System.Windows.Forms.TabPage();
            this.panelDeviceControlGeneric = new System.Windows.Forms.Panel();
            this.tabPageDownload = new System.Windows.Forms.TabPage();
            this.panelDownload = new System.Windows.Forms.Panel();
            this.panelDownloadList = new System.Windows.Forms.Panel();
            this.dataGridViewDownload = new System.Windows.Forms.DataGridView();
            this.indexTagDataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.scanDateTimeDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.downloadDateTimeDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tagIDDataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.isDuplicateDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.gPSLongitudeDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.gPSLatitudeDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.fileNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.antennaIDDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.temperatureDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.signalLevelDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.readerIDDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.contextMenuStripDownload = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemDownloadSelectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator22 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemDownloadSort = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemDownloadSortNone = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemDownloadSortID = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemDownloadSortScanTime = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemDownloadSortDownloadTime = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemDownloadSortIsDuplicate = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemDownloadSortFileName = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemDownloadOpenMap = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemDownloadExportSelectedExcel = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemDownloadExportSelectedAccess = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemDownloadExportSelectedText = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemDownloadDeleteSelected = new System.Windows.Forms.ToolStripMenuItem();
            this.dataTableDownloadBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dataSetTags = new DataSetTags();
            this.statusStripDownload = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabelDownloadSpring = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelDownloadListStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.panelDownloadNavigator = new System.Windows.Forms.Panel();
            this.bindingNavigatorDownloadDisplayed = new System.Windows.Forms.BindingNavigator(this.components);
            this.bindingSourceDownloadNavigator = new System.Windows.Forms.BindingSource(this.components);
            this.bindingDownloadNavigatorCountItem = new System.Windows.Forms.ToolStripLabel();
            this.bindingDownloadNavigatorPagesItem = new System.Windows.Forms.ToolStripLabel();
            this.bindingDownloadNavigatorMoveFirstItem = new System.Windows.Forms.ToolStripButton();
            this.bindingDownloadNavigatorMovePreviousItem = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.bindingDownloadNavigatorPositionItem = new System.Windows.Forms.ToolStripTextBox();
            this.bindingNavigatorSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.bindingDownloadNavigatorMoveNextItem = new System.Windows.Forms.ToolStripButton();
            this.bindingDownloadNavigatorMoveLastItem = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.bindingDownloadNavigatorDisplayedItem = new System.Windows.Forms.ToolStripLabel();
            this.panelDownloadListControl = new System.Windows.Forms.Panel();
            this.panelDownloadListControlCenter = new System.Windows.Forms.Panel();
            this.groupBoxDownloadColumnsFilter = new System.Windows.Forms.GroupBox();
            this.checkedListBoxDownloadColumnsFilter = new System.Windows.Forms.CheckedListBox();
            this.panelDownloadListControlBottom = new System.Windows.Forms.Panel();
            this.buttonDownloadExportAccess = new System.Windows.Forms.Button();
            this.panelDownloadExportExcel = new System.Windows.Forms.Panel();
            this.checkBoxDownloadExportExcelSeparateFiles = new System.Windows.Forms.CheckBox();
            this.buttonDownloadExportExcel = new System.Windows.Forms.Button();
            this.buttonDownloadClear = new System.Windows.Forms.Button();
            this.buttonDownloadExportText = new System.Windows.Forms.Button();
            this.panelDownloadListControlTop = new System.Windows.Forms.Panel();
            this.buttonDownloadRemoveTestTags = new System.Windows.Forms.Button();
            this.buttonDownloadRemoveDuplicates = new System.Windows.Forms.Button();
            this.panelDownloadControl = new System.Windows.Forms.Panel();
            this.panelDownloadRem = new System.Windows.Forms.Panel();
            this.panelDownloadTitle = new System.Windows.Forms.Panel();
            this.labelDownloadDeviceType = new System.Windows.Forms.Label();
            this.panelDownloadErase = new System.Windows.Forms.Panel();
            this.buttonDownloadErase = new System.Windows.Forms.Button();
            this.panelDownloadDownload = new System.Windows.Forms.Panel();
            this.buttonDownloadDownload = new System.Windows.Forms.Button();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabelStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelComBuffer = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelActivity = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelCommStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelSpring = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelErrorMessage = new System.Windows.Forms.ToolStripStatusLabel();
            this.panelCommunication = new System.Windows.Forms.Panel();
            this.panelLogo = new System.Windows.Forms.Panel();
            this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
            this.groupBoxCommunication = new System.Windows.Forms.GroupBox();
            this.textBoxPortNumber = new System.Windows.Forms.TextBox();
            this.textBoxIPAddress = new System.Windows.Forms.TextBox();
            this.buttonConnect = new System.Windows.Forms.Button();
            this.labelPort = new System.Windows.Forms.Label();
            this.labelTCPIP = new System.Windows.Forms.Label();
            this.buttonBluetooth = new System.Windows.Forms.Button();
            this.comboBoxReader = new System.Windows.Forms.ComboBox();
            this.labelReader = new System.Windows.Forms.Label();
            this.labelSerial = new System.Windows.Forms.Label();
            this.comboBoxComSpeed = new System.Windows.Forms.ComboBox();
            this.buttonComOpen = new System.Windows.Forms.Button();
            this.buttonComRefresh = new System.Windows.Forms.Button();
            this.comboBoxSerial = new System.Windows.Forms.ComboBox();
            this.timerSystem = new System.Windows.Forms.Timer(this.components);
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemExit = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemTagConverter = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemLantronix = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemCheckUpdates = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.tabPageDeviceControlBLEALEIS = new System.Windows.Forms.TabPage();
            this.tabControlDeviceControlBLEALEIS = new System.Windows.Forms.TabControl();
            this.tabPageDeviceControlBLEALEISBLELogger = new System.Windows.Forms.TabPage();
            this.panelDeviceControlBLEALEISBLELogger = new System.Windows.Forms.Panel();
            this.panelMain.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabPageDevice.SuspendLayout();
            this.panelDeviceTerminal.SuspendLayout();
            this.panelRedBarMessage.SuspendLayout();
            this.panelDeviceControl.SuspendLayout();
            this.groupBoxDeviceControl.SuspendLayout();
            this.tabControlDeviceControl.SuspendLayout();
            this.tabPageDeviceControlHPRPlus.SuspendLayout();
            this.tabControlDeviceControlHPRPlus.SuspendLayout();
            this.tabPageDeviceControlHPRPlusReader.SuspendLayout();
            this.tabPageDeviceControlHPRPlusAntenna.SuspendLayout();
            this.tabPageDeviceControlHPRPlusComm.SuspendLayout();
            this.tabPageDeviceControlHPRPlusMemory.SuspendLayout();
            this.tabPageDeviceControlHPRPlusReports.SuspendLayout();
            this.tabPageDeviceControlHPRLite.SuspendLayout();
            this.tabControlDeviceControlHPRLite.SuspendLayout();
            this.tabPageDeviceControlHPRLiteReader.SuspendLayout();
            this.tabPageDeviceControlHPRLiteComm.SuspendLayout();
            this.tabPageDeviceControlHPRLiteMemory.SuspendLayout();
            this.tabPageDeviceControlHPRLiteReports.SuspendLayout();
            this.tabPageDeviceControlGPRPlus.SuspendLayout();
            this.tabControlDeviceControlGPRPlus.SuspendLayout();
            this.tabPageDeviceControlGPRPlusReader.SuspendLayout();
            this.tabPageDeviceControlGPRPlusComm.SuspendLayout();
            this.tabPageDeviceControlGPRPlusMemory.SuspendLayout();
            this.tabPageDeviceControlGPRPlusReports.SuspendLayout();
            this.tabPageDeviceControlBPR3001.SuspendLayout();
            this.tabControlDeviceControlBPR3001.SuspendLayout();
            this.tabPageDeviceControlBPR3001Reader.SuspendLayout();
            this.tabPageDeviceControlBPR3001Alarms.SuspendLayout();
            this.tabPageDeviceControlBPR3001Antenna.SuspendLayout();
            this.tabPageDeviceControlBPR3001Comm.SuspendLayout();
            this.tabPageControlBPR3001Memory.SuspendLayout();
            this.tabPageDeviceControlBPR3001Reports.SuspendLayout();
            this.tabPageDeviceControlRS601.SuspendLayout();
            this.tabControlDeviceControlRS601.SuspendLayout();
            this.tabPageDeviceControlRS601Reader.SuspendLayout();
            this.tabPageDeviceControlRS601Display.SuspendLayout();
            this.tabPageDeviceControlRS601Comm.SuspendLayout();
            this.tabPageDeviceControlRS601Memory.SuspendLayout();
            this.tabPageDeviceControlIS1001.SuspendLayout();
            this.tabControlDeviceControlIS1001.SuspendLayout();
            this.tabPageDeviceControlIS1001Reader.SuspendLayout();
            this.tabPageDeviceControlIS1001Antenna.SuspendLayout();
            this.tabPageDeviceControlIS1001Comm.SuspendLayout();
            this.tabPageDeviceControlIS1001Memory.SuspendLayout();
            this.tabPageDeviceControlIS1001Reports.SuspendLayout();
            this.tabPageDeviceControlIS1001Diags.SuspendLayout();
            this.tabPageDeviceControlIS1001MC.SuspendLayout();
            this.tabControlDeviceControlIS1001MC.SuspendLayout();
            this.tabPageDeviceControlIS1001MCMC.SuspendLayout();
            this.tabPageDeviceControlIS1001MCAllNodes.SuspendLayout();
            this.tabPageDeviceControlIS1001MCNodes.SuspendLayout();
            this.panelDeviceControlIS1001MCNodes.SuspendLayout();
            this.panelDeviceControlIS1001MCNodesParamsParent.SuspendLayout();
            this.panelDeviceControlIS1001MCNodesConnectedParent.SuspendLayout();
            this.panelDeviceControlIS1001MCNodesNavigatorParent.SuspendLayout();
            this.tabPageDeviceControlIS1001MCComm.SuspendLayout();
            this.tabPageDeviceControlIS1001MCMemory.SuspendLayout();
            this.tabPageDeviceControlIS1001MCReports.SuspendLayout();
            this.tabPageDeviceControlIS1001MCDiags.SuspendLayout();
            this.tabPageDeviceControlIS1001MUX.SuspendLayout();
            this.tabControlDeviceControlIS1001MUX.SuspendLayout();
            this.tabPageDeviceControlIS1001MUXMUX.SuspendLayout();
            this.tabPageDeviceControlIS1001MUXDetectionTuning.SuspendLayout();
            this.tabPageDeviceControlIS1001MUXAntennas.SuspendLayout();
            this.panelDeviceControlIS1001MUXAntennas.SuspendLayout();
            this.panelDeviceControlIS1001MUXAntennasParamsParent.SuspendLayout();
            this.panelDeviceControlIS1001MUXAntennasInSequenceParent.SuspendLayout();
            this.panelDeviceControlIS1001MUXAntennasNavigatorParent.SuspendLayout();
            this.tabPageDeviceControlIS1001MUXComm.SuspendLayout();
            this.tabPageDeviceControlIS1001MUXMemory.SuspendLayout();
            this.tabPageDeviceControlIS1001MUXReports.SuspendLayout();
            this.tabPageDeviceControlIS1001MUXDiags.SuspendLayout();
            this.tabPageDeviceControlPocket.SuspendLayout();
            this.tabControlDeviceControlPocket.SuspendLayout();
            this.tabPageDeviceControlPocketReader.SuspendLayout();
            this.tabPageDeviceControlPocketMemory.SuspendLayout();
            this.tabPageDeviceControlBLEASR650.SuspendLayout();
            this.tabControlDeviceControlBLEASR650.SuspendLayout();
            this.tabPageDeviceControlBLEASR650BLELogger.SuspendLayout();
            this.tabPageDeviceControlBLEASR650ASR650Reader.SuspendLayout();
            this.tabPageDeviceControlBLEASR650ASR650Antennas.SuspendLayout();
            this.tabPageDeviceControlBLEASR650ASR650Sync.SuspendLayout();
            this.tabPageDeviceControlBLEASR650ASR650Diags.SuspendLayout();
            this.tabPageDeviceControlBLEASR650ASR650Reports.SuspendLayout();
            this.tabPageDeviceControlBLERM310.SuspendLayout();
            this.tabControlDeviceControlBLERM310.SuspendLayout();
            this.tabPageDeviceControlBLERM310BLELogger.SuspendLayout();
            this.tabPageDeviceControlBLERM310RM310Reader.SuspendLayout();
            this.tabPageDeviceControlBLEIS1001.SuspendLayout();
            this.tabControlDeviceControlBLEIS1001.SuspendLayout();
            this.tabPageDeviceControlBLEIS1001BLELogger.SuspendLayout();
            this.tabPageDeviceControlBLEIS1001IS1001Reader.SuspendLayout();
            this.tabPageDeviceControlBLEIS1001IS1001Antenna.SuspendLayout();
            this.tabPageDeviceControlBLEIS1001IS1001Communication.SuspendLayout();
            this.tabPageDeviceControlBLEIS1001IS1001Memory.SuspendLayout();
            this.tabPageDeviceControlBLEIS1001IS1001Reports.SuspendLayout();
            this.tabPageDeviceControlBLEIS1001IS1001Diags.SuspendLayout();
            this.tabPageDeviceControlBioProbe.SuspendLayout();
            this.tabControlDeviceControlBioProbe.SuspendLayout();
            this.tabPageDeviceControlBioProbeReader.SuspendLayout();
            this.tabPageDeviceControlBioProbeReports.SuspendLayout();
            this.tabPageDeviceControlUSBLoggerIS1001.SuspendLayout();
            this.tabControlDeviceControlUSBLoggerIS1001.SuspendLayout();
            this.tabPageDeviceControlUSBLoggerLogger.SuspendLayout();
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Reader.SuspendLayout();
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Antenna.SuspendLayout();
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Communication.SuspendLayout();
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Memory.SuspendLayout();
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Reports.SuspendLayout();
            this.tabPageDeviceControlUSBLoggerIS1001IS1001Diags.SuspendLayout();
            this.tabPageDeviceControlMeasuringBoard.SuspendLayout();
            this.tabControlDeviceControlMeasuringBoard.SuspendLayout();
            this.tabPageDeviceControlMeasuringBoardReader.SuspendLayout();
            this.tabPageDeviceControlGeneric.SuspendLayout();
            this.tabPageDownload.SuspendLayout();
            this.panelDownload.SuspendLayout();
            this.panelDownloadList.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewDownload)).BeginInit();
            this.contextMenuStripDownload.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataTableDownloadBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetTags)).BeginInit();
            this.statusStripDownload.SuspendLayout();
            this.panelDownloadNavigator.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingNavigatorDownloadDisplayed)).BeginInit();
            this.bindingNavigatorDownloadDisplayed.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceDownloadNavigator)).BeginInit();
            this.panelDownloadListControl.SuspendLayout();
            this.panelDownloadListControlCenter.SuspendLayout();
            this.groupBoxDownloadColumnsFilter.SuspendLayout();
            this.panelDownloadListControlBottom.SuspendLayout();
            this.panelDownloadExportExcel.SuspendLayout();
            this.panelDownloadListControlTop.SuspendLayout();
            this.panelDownloadControl.SuspendLayout();
            this.panelDownloadRem.SuspendLayout();
            this.panelDownloadTitle.SuspendLayout();
            this.panelDownloadErase.SuspendLayout();
            this.panelDownloadDownload.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.panelCommunication.SuspendLayout();
            this.panelLogo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
            this.groupBoxCommunication.SuspendLayout();
            this.menuStrip.SuspendLayout();
            this.tabPageDeviceControlBLEALEIS.SuspendLayout();
            this.tabControlDeviceControlBLEALEIS.SuspendLayout();
            this.tabPageDeviceControlBLEALEISBLELogger.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelMain
            // 
            this.panelMain.Controls.Add(this.tabControl);
            this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMain.Location = new System.Drawing.Point(0, 135);
            this.panelMain.Name = "panelMain";
            this.panelMain.Padding = new System.Windows.Forms.Padding(6, 0, 6, 6);
            this.panelMain.Size = new System.Drawing.Size(1184, 664);
            this.panelMain.TabIndex = 2;
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPageDevice);
            this.tabControl.Controls.Add(this.tabPageDownload);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            this.tabControl.ItemSize = new System.Drawing.Size(72, 24);
            this.tabControl.Location = new System.Drawing.Point(6, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(1172, 658);
            this.tabControl.TabIndex = 0;
            this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
            // 
            // tabPageDevice
            // 
            this.tabPageDevice.Controls.Add(this.panelDeviceTerminal);
            this.tabPageDevice.Controls.Add(this.panelDeviceControl);
            this.tabPageDevice.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.tabPageDevice.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(103)))), ((int)(((byte)(127)))));
            this.tabPageDevice.Location = new System.Drawing.Point(4, 28);
            this.tabPageDevice.Name = "tabPageDevice";
            this.tabPageDevice.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDevice.Size = new System.Drawing.Size(1164, 626);
            this.tabPageDevice.TabIndex = 3;
            this.tabPageDevice.Text = "  Device Manager  ";
            this.tabPageDevice.UseVisualStyleBackColor = true;
            // 
            // panelDeviceTerminal
            // 
            this.panelDeviceTerminal.Controls.Add(this.groupBoxDeviceTerminal);
            this.panelDeviceTerminal.Controls.Add(this.panelRedBarMessage);
            this.panelDeviceTerminal.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceTerminal.Location = new System.Drawing.Point(353, 3);
            this.panelDeviceTerminal.Name = "panelDeviceTerminal";
            this.panelDeviceTerminal.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceTerminal.Size = new System.Drawing.Size(808, 620);
            this.panelDeviceTerminal.TabIndex = 1;
            // 
            // groupBoxDeviceTerminal
            // 
            this.groupBoxDeviceTerminal.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxDeviceTerminal.Location = new System.Drawing.Point(2, 22);
            this.groupBoxDeviceTerminal.Name = "groupBoxDeviceTerminal";
            this.groupBoxDeviceTerminal.Size = new System.Drawing.Size(804, 596);
            this.groupBoxDeviceTerminal.TabIndex = 0;
            this.groupBoxDeviceTerminal.TabStop = false;
            this.groupBoxDeviceTerminal.Text = "  Terminal:  ";
            // 
            // panelRedBarMessage
            // 
            this.panelRedBarMessage.Controls.Add(this.labelRedBarMessage);
            this.panelRedBarMessage.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelRedBarMessage.Location = new System.Drawing.Point(2, 2);
            this.panelRedBarMessage.Name = "panelRedBarMessage";
            this.panelRedBarMessage.Padding = new System.Windows.Forms.Padding(4, 0, 4, 2);
            this.panelRedBarMessage.Size = new System.Drawing.Size(804, 20);
            this.panelRedBarMessage.TabIndex = 7;
            this.panelRedBarMessage.Visible = false;
            // 
            // labelRedBarMessage
            // 
            this.labelRedBarMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelRedBarMessage.ForeColor = System.Drawing.Color.Black;
            this.labelRedBarMessage.Location = new System.Drawing.Point(4, 0);
            this.labelRedBarMessage.Name = "labelRedBarMessage";
            this.labelRedBarMessage.Size = new System.Drawing.Size(796, 18);
            this.labelRedBarMessage.TabIndex = 0;
            this.labelRedBarMessage.Text = "LabelRedBarMessage";
            this.labelRedBarMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelDeviceControl
            // 
            this.panelDeviceControl.Controls.Add(this.groupBoxDeviceControl);
            this.panelDeviceControl.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelDeviceControl.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControl.Name = "panelDeviceControl";
            this.panelDeviceControl.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControl.Size = new System.Drawing.Size(350, 620);
            this.panelDeviceControl.TabIndex = 0;
            // 
            // groupBoxDeviceControl
            // 
            this.groupBoxDeviceControl.Controls.Add(this.tabControlDeviceControl);
            this.groupBoxDeviceControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxDeviceControl.Location = new System.Drawing.Point(2, 2);
            this.groupBoxDeviceControl.Name = "groupBoxDeviceControl";
            this.groupBoxDeviceControl.Size = new System.Drawing.Size(346, 616);
            this.groupBoxDeviceControl.TabIndex = 0;
            this.groupBoxDeviceControl.TabStop = false;
            this.groupBoxDeviceControl.Text = "  Controls:  ";
            // 
            // tabControlDeviceControl
            // 
            this.tabControlDeviceControl.Controls.Add(this.tabPageDeviceControlHPRPlus);
            this.tabControlDeviceControl.Controls.Add(this.tabPageDeviceControlHPRLite);
            this.tabControlDeviceControl.Controls.Add(this.tabPageDeviceControlGPRPlus);
            this.tabControlDeviceControl.Controls.Add(this.tabPageDeviceControlBPR3001);
            this.tabControlDeviceControl.Controls.Add(this.tabPageDeviceControlRS601);
            this.tabControlDeviceControl.Controls.Add(this.tabPageDeviceControlIS1001);
            this.tabControlDeviceControl.Controls.Add(this.tabPageDeviceControlIS1001MC);
            this.tabControlDeviceControl.Controls.Add(this.tabPageDeviceControlIS1001MUX);
            this.tabControlDeviceControl.Controls.Add(this.tabPageDeviceControlPocket);
            this.tabControlDeviceControl.Controls.Add(this.tabPageDeviceControlBLEIS1001);
            this.tabControlDeviceControl.Controls.Add(this.tabPageDeviceControlBLERM310);
            this.tabControlDeviceControl.Controls.Add(this.tabPageDeviceControlBLEASR650);
            this.tabControlDeviceControl.Controls.Add(this.tabPageDeviceControlBLEALEIS);
            this.tabControlDeviceControl.Controls.Add(this.tabPageDeviceControlUSBLoggerIS1001);
            this.tabControlDeviceControl.Controls.Add(this.tabPageDeviceControlBioProbe);
            this.tabControlDeviceControl.Controls.Add(this.tabPageDeviceControlMeasuringBoard);
            this.tabControlDeviceControl.Controls.Add(this.tabPageDeviceControlGeneric);
            this.tabControlDeviceControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlDeviceControl.Location = new System.Drawing.Point(3, 16);
            this.tabControlDeviceControl.Name = "tabControlDeviceControl";
            this.tabControlDeviceControl.SelectedIndex = 0;
            this.tabControlDeviceControl.Size = new System.Drawing.Size(340, 597);
            this.tabControlDeviceControl.TabIndex = 0;
            // 
            // tabPageDeviceControlHPRPlus
            // 
            this.tabPageDeviceControlHPRPlus.Controls.Add(this.tabControlDeviceControlHPRPlus);
            this.tabPageDeviceControlHPRPlus.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlHPRPlus.Name = "tabPageDeviceControlHPRPlus";
            this.tabPageDeviceControlHPRPlus.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlHPRPlus.Size = new System.Drawing.Size(332, 571);
            this.tabPageDeviceControlHPRPlus.TabIndex = 5;
            this.tabPageDeviceControlHPRPlus.Text = "HPR";
            this.tabPageDeviceControlHPRPlus.UseVisualStyleBackColor = true;
            // 
            // tabControlDeviceControlHPRPlus
            // 
            this.tabControlDeviceControlHPRPlus.Controls.Add(this.tabPageDeviceControlHPRPlusReader);
            this.tabControlDeviceControlHPRPlus.Controls.Add(this.tabPageDeviceControlHPRPlusAntenna);
            this.tabControlDeviceControlHPRPlus.Controls.Add(this.tabPageDeviceControlHPRPlusComm);
            this.tabControlDeviceControlHPRPlus.Controls.Add(this.tabPageDeviceControlHPRPlusMemory);
            this.tabControlDeviceControlHPRPlus.Controls.Add(this.tabPageDeviceControlHPRPlusReports);
            this.tabControlDeviceControlHPRPlus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlDeviceControlHPRPlus.Location = new System.Drawing.Point(3, 3);
            this.tabControlDeviceControlHPRPlus.Name = "tabControlDeviceControlHPRPlus";
            this.tabControlDeviceControlHPRPlus.SelectedIndex = 0;
            this.tabControlDeviceControlHPRPlus.Size = new System.Drawing.Size(326, 565);
            this.tabControlDeviceControlHPRPlus.TabIndex = 2;
            // 
            // tabPageDeviceControlHPRPlusReader
            // 
            this.tabPageDeviceControlHPRPlusReader.Controls.Add(this.panelDeviceControlHPRPlusReader);
            this.tabPageDeviceControlHPRPlusReader.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlHPRPlusReader.Name = "tabPageDeviceControlHPRPlusReader";
            this.tabPageDeviceControlHPRPlusReader.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlHPRPlusReader.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlHPRPlusReader.TabIndex = 0;
            this.tabPageDeviceControlHPRPlusReader.Text = "Reader Settings";
            this.tabPageDeviceControlHPRPlusReader.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlHPRPlusReader
            // 
            this.panelDeviceControlHPRPlusReader.AutoScroll = true;
            this.panelDeviceControlHPRPlusReader.AutoSize = true;
            this.panelDeviceControlHPRPlusReader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlHPRPlusReader.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlHPRPlusReader.Name = "panelDeviceControlHPRPlusReader";
            this.panelDeviceControlHPRPlusReader.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlHPRPlusReader.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlHPRPlusReader.TabIndex = 1;
            // 
            // tabPageDeviceControlHPRPlusAntenna
            // 
            this.tabPageDeviceControlHPRPlusAntenna.Controls.Add(this.panelDeviceControlHPRPlusAntenna);
            this.tabPageDeviceControlHPRPlusAntenna.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlHPRPlusAntenna.Name = "tabPageDeviceControlHPRPlusAntenna";
            this.tabPageDeviceControlHPRPlusAntenna.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlHPRPlusAntenna.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlHPRPlusAntenna.TabIndex = 1;
            this.tabPageDeviceControlHPRPlusAntenna.Text = "Antenna/Detection Settings";
            this.tabPageDeviceControlHPRPlusAntenna.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlHPRPlusAntenna
            // 
            this.panelDeviceControlHPRPlusAntenna.AutoScroll = true;
            this.panelDeviceControlHPRPlusAntenna.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlHPRPlusAntenna.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlHPRPlusAntenna.Name = "panelDeviceControlHPRPlusAntenna";
            this.panelDeviceControlHPRPlusAntenna.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlHPRPlusAntenna.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlHPRPlusAntenna.TabIndex = 14;
            this.panelDeviceControlHPRPlusAntenna.Tag = "";
            // 
            // tabPageDeviceControlHPRPlusComm
            // 
            this.tabPageDeviceControlHPRPlusComm.Controls.Add(this.panelDeviceControlHPRPlusComm);
            this.tabPageDeviceControlHPRPlusComm.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlHPRPlusComm.Name = "tabPageDeviceControlHPRPlusComm";
            this.tabPageDeviceControlHPRPlusComm.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlHPRPlusComm.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlHPRPlusComm.TabIndex = 4;
            this.tabPageDeviceControlHPRPlusComm.Text = "Communication Settings";
            this.tabPageDeviceControlHPRPlusComm.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlHPRPlusComm
            // 
            this.panelDeviceControlHPRPlusComm.AutoScroll = true;
            this.panelDeviceControlHPRPlusComm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlHPRPlusComm.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlHPRPlusComm.Name = "panelDeviceControlHPRPlusComm";
            this.panelDeviceControlHPRPlusComm.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlHPRPlusComm.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlHPRPlusComm.TabIndex = 16;
            this.panelDeviceControlHPRPlusComm.Tag = "";
            // 
            // tabPageDeviceControlHPRPlusMemory
            // 
            this.tabPageDeviceControlHPRPlusMemory.Controls.Add(this.panelDeviceControlHPRPlusMemory);
            this.tabPageDeviceControlHPRPlusMemory.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlHPRPlusMemory.Name = "tabPageDeviceControlHPRPlusMemory";
            this.tabPageDeviceControlHPRPlusMemory.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlHPRPlusMemory.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlHPRPlusMemory.TabIndex = 5;
            this.tabPageDeviceControlHPRPlusMemory.Text = "Memory Settings";
            this.tabPageDeviceControlHPRPlusMemory.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlHPRPlusMemory
            // 
            this.panelDeviceControlHPRPlusMemory.AutoScroll = true;
            this.panelDeviceControlHPRPlusMemory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlHPRPlusMemory.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlHPRPlusMemory.Name = "panelDeviceControlHPRPlusMemory";
            this.panelDeviceControlHPRPlusMemory.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlHPRPlusMemory.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlHPRPlusMemory.TabIndex = 16;
            this.panelDeviceControlHPRPlusMemory.Tag = "";
            // 
            // tabPageDeviceControlHPRPlusReports
            // 
            this.tabPageDeviceControlHPRPlusReports.Controls.Add(this.panelDeviceControlHPRPlusReports);
            this.tabPageDeviceControlHPRPlusReports.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlHPRPlusReports.Name = "tabPageDeviceControlHPRPlusReports";
            this.tabPageDeviceControlHPRPlusReports.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlHPRPlusReports.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlHPRPlusReports.TabIndex = 3;
            this.tabPageDeviceControlHPRPlusReports.Text = "Reports";
            this.tabPageDeviceControlHPRPlusReports.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlHPRPlusReports
            // 
            this.panelDeviceControlHPRPlusReports.AutoScroll = true;
            this.panelDeviceControlHPRPlusReports.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlHPRPlusReports.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlHPRPlusReports.Name = "panelDeviceControlHPRPlusReports";
            this.panelDeviceControlHPRPlusReports.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlHPRPlusReports.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlHPRPlusReports.TabIndex = 16;
            this.panelDeviceControlHPRPlusReports.Tag = "";
            // 
            // tabPageDeviceControlHPRLite
            // 
            this.tabPageDeviceControlHPRLite.Controls.Add(this.tabControlDeviceControlHPRLite);
            this.tabPageDeviceControlHPRLite.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlHPRLite.Name = "tabPageDeviceControlHPRLite";
            this.tabPageDeviceControlHPRLite.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlHPRLite.Size = new System.Drawing.Size(332, 571);
            this.tabPageDeviceControlHPRLite.TabIndex = 13;
            this.tabPageDeviceControlHPRLite.Text = "HPR Lite";
            this.tabPageDeviceControlHPRLite.UseVisualStyleBackColor = true;
            // 
            // tabControlDeviceControlHPRLite
            // 
            this.tabControlDeviceControlHPRLite.Controls.Add(this.tabPageDeviceControlHPRLiteReader);
            this.tabControlDeviceControlHPRLite.Controls.Add(this.tabPageDeviceControlHPRLiteComm);
            this.tabControlDeviceControlHPRLite.Controls.Add(this.tabPageDeviceControlHPRLiteMemory);
            this.tabControlDeviceControlHPRLite.Controls.Add(this.tabPageDeviceControlHPRLiteReports);
            this.tabControlDeviceControlHPRLite.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlDeviceControlHPRLite.Location = new System.Drawing.Point(3, 3);
            this.tabControlDeviceControlHPRLite.Name = "tabControlDeviceControlHPRLite";
            this.tabControlDeviceControlHPRLite.SelectedIndex = 0;
            this.tabControlDeviceControlHPRLite.Size = new System.Drawing.Size(326, 565);
            this.tabControlDeviceControlHPRLite.TabIndex = 3;
            // 
            // tabPageDeviceControlHPRLiteReader
            // 
            this.tabPageDeviceControlHPRLiteReader.Controls.Add(this.panelDeviceControlHPRLiteReader);
            this.tabPageDeviceControlHPRLiteReader.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlHPRLiteReader.Name = "tabPageDeviceControlHPRLiteReader";
            this.tabPageDeviceControlHPRLiteReader.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlHPRLiteReader.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlHPRLiteReader.TabIndex = 0;
            this.tabPageDeviceControlHPRLiteReader.Text = "Reader Settings";
            this.tabPageDeviceControlHPRLiteReader.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlHPRLiteReader
            // 
            this.panelDeviceControlHPRLiteReader.AutoScroll = true;
            this.panelDeviceControlHPRLiteReader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlHPRLiteReader.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlHPRLiteReader.Name = "panelDeviceControlHPRLiteReader";
            this.panelDeviceControlHPRLiteReader.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlHPRLiteReader.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlHPRLiteReader.TabIndex = 1;
            // 
            // tabPageDeviceControlHPRLiteComm
            // 
            this.tabPageDeviceControlHPRLiteComm.Controls.Add(this.panelDeviceControlHPRLiteComm);
            this.tabPageDeviceControlHPRLiteComm.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlHPRLiteComm.Name = "tabPageDeviceControlHPRLiteComm";
            this.tabPageDeviceControlHPRLiteComm.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlHPRLiteComm.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlHPRLiteComm.TabIndex = 4;
            this.tabPageDeviceControlHPRLiteComm.Text = "Communication Settings";
            this.tabPageDeviceControlHPRLiteComm.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlHPRLiteComm
            // 
            this.panelDeviceControlHPRLiteComm.AutoScroll = true;
            this.panelDeviceControlHPRLiteComm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlHPRLiteComm.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlHPRLiteComm.Name = "panelDeviceControlHPRLiteComm";
            this.panelDeviceControlHPRLiteComm.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlHPRLiteComm.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlHPRLiteComm.TabIndex = 16;
            this.panelDeviceControlHPRLiteComm.Tag = "";
            // 
            // tabPageDeviceControlHPRLiteMemory
            // 
            this.tabPageDeviceControlHPRLiteMemory.Controls.Add(this.panelDeviceControlHPRLiteMemory);
            this.tabPageDeviceControlHPRLiteMemory.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlHPRLiteMemory.Name = "tabPageDeviceControlHPRLiteMemory";
            this.tabPageDeviceControlHPRLiteMemory.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlHPRLiteMemory.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlHPRLiteMemory.TabIndex = 5;
            this.tabPageDeviceControlHPRLiteMemory.Text = "Memory Settings";
            this.tabPageDeviceControlHPRLiteMemory.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlHPRLiteMemory
            // 
            this.panelDeviceControlHPRLiteMemory.AutoScroll = true;
            this.panelDeviceControlHPRLiteMemory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlHPRLiteMemory.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlHPRLiteMemory.Name = "panelDeviceControlHPRLiteMemory";
            this.panelDeviceControlHPRLiteMemory.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlHPRLiteMemory.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlHPRLiteMemory.TabIndex = 16;
            this.panelDeviceControlHPRLiteMemory.Tag = "";
            // 
            // tabPageDeviceControlHPRLiteReports
            // 
            this.tabPageDeviceControlHPRLiteReports.Controls.Add(this.panelDeviceControlHPRLiteReports);
            this.tabPageDeviceControlHPRLiteReports.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlHPRLiteReports.Name = "tabPageDeviceControlHPRLiteReports";
            this.tabPageDeviceControlHPRLiteReports.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlHPRLiteReports.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlHPRLiteReports.TabIndex = 3;
            this.tabPageDeviceControlHPRLiteReports.Text = "Reports";
            this.tabPageDeviceControlHPRLiteReports.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlHPRLiteReports
            // 
            this.panelDeviceControlHPRLiteReports.AutoScroll = true;
            this.panelDeviceControlHPRLiteReports.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlHPRLiteReports.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlHPRLiteReports.Name = "panelDeviceControlHPRLiteReports";
            this.panelDeviceControlHPRLiteReports.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlHPRLiteReports.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlHPRLiteReports.TabIndex = 16;
            this.panelDeviceControlHPRLiteReports.Tag = "";
            // 
            // tabPageDeviceControlGPRPlus
            // 
            this.tabPageDeviceControlGPRPlus.Controls.Add(this.tabControlDeviceControlGPRPlus);
            this.tabPageDeviceControlGPRPlus.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlGPRPlus.Name = "tabPageDeviceControlGPRPlus";
            this.tabPageDeviceControlGPRPlus.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlGPRPlus.Size = new System.Drawing.Size(332, 571);
            this.tabPageDeviceControlGPRPlus.TabIndex = 14;
            this.tabPageDeviceControlGPRPlus.Text = "GPR Plus";
            this.tabPageDeviceControlGPRPlus.UseVisualStyleBackColor = true;
            // 
            // tabControlDeviceControlGPRPlus
            // 
            this.tabControlDeviceControlGPRPlus.Controls.Add(this.tabPageDeviceControlGPRPlusReader);
            this.tabControlDeviceControlGPRPlus.Controls.Add(this.tabPageDeviceControlGPRPlusComm);
            this.tabControlDeviceControlGPRPlus.Controls.Add(this.tabPageDeviceControlGPRPlusMemory);
            this.tabControlDeviceControlGPRPlus.Controls.Add(this.tabPageDeviceControlGPRPlusReports);
            this.tabControlDeviceControlGPRPlus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlDeviceControlGPRPlus.Location = new System.Drawing.Point(3, 3);
            this.tabControlDeviceControlGPRPlus.Name = "tabControlDeviceControlGPRPlus";
            this.tabControlDeviceControlGPRPlus.SelectedIndex = 0;
            this.tabControlDeviceControlGPRPlus.Size = new System.Drawing.Size(326, 565);
            this.tabControlDeviceControlGPRPlus.TabIndex = 4;
            // 
            // tabPageDeviceControlGPRPlusReader
            // 
            this.tabPageDeviceControlGPRPlusReader.Controls.Add(this.panelDeviceControlGPRPlusReader);
            this.tabPageDeviceControlGPRPlusReader.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceControlGPRPlusReader.Name = "tabPageDeviceControlGPRPlusReader";
            this.tabPageDeviceControlGPRPlusReader.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDeviceControlGPRPlusReader.Size = new System.Drawing.Size(318, 539);
            this.tabPageDeviceControlGPRPlusReader.TabIndex = 2;
            this.tabPageDeviceControlGPRPlusReader.Text = "Reader Settings";
            this.tabPageDeviceControlGPRPlusReader.UseVisualStyleBackColor = true;
            // 
            // panelDeviceControlGPRPlusReader
            // 
            this.panelDeviceControlGPRPlusReader.AutoScroll = true;
            this.panelDeviceControlGPRPlusReader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDeviceControlGPRPlusReader.Location = new System.Drawing.Point(3, 3);
            this.panelDeviceControlGPRPlusReader.Name = "panelDeviceControlGPRPlusReader";
            this.panelDeviceControlGPRPlusReader.Padding = new System.Windows.Forms.Padding(2);
            this.panelDeviceControlGPRPlusReader.Size = new System.Drawing.Size(312, 533);
            this.panelDeviceControlGPRPlusReader.TabIndex = 18;
            this.panelDeviceControlGPRPlusReader.Tag = "";
            // 
            // tabPageDeviceControlGPRPlusComm
            // 
            this.tabPageDeviceControlGPRPlusComm.Controls.Add(this.panelDeviceControlGPRPlusComm);
            this.tabPageDeviceControlGPRPlusComm.Location = new System.Drawing.Point(4, 22);
            this.InitializeComponentPart2();
            this.InitializeComponentPart3();
            this.InitializeComponentPart4();
            this.InitializeComponentPart5();
        }
    }
}
