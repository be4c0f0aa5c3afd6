/*
 * Declares the shared state of the main window class: native Windows entry points for listing
 * device classes through the SetupAPI, reading the Windows directory and bringing another
 * top-level window forward; property and flag constants for those calls; one group of
 * event-handler delegate fields per supported reader or logger model; flags and counters for
 * download, erase, export and save work; and the form's control fields. No method bodies appear
 * here, so every field is state that the other parts of this partial class set and read. The
 * SetupAPI declarations imply a fixed order of calls: resolve a class name to a GUID, open a
 * device information set for it, enumerate its members and read their registry properties, then
 * destroy the set.
 */
using System;
using System.IO.Ports;
using System.Management;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace DeviceMan
{
    public partial class MainForm : Form
    {

        #region External DLLs Usage

        /// <summary>
        /// ANSI variant, so ClassN is marshalled as a single-byte string, which is the C# default
        /// for DllImport. The output buffer is one Guid passed by reference, so ClassNameSize is a
        /// count of Guid slots and 1 matches it. ReqSize reports how many GUIDs the name maps to,
        /// and this can be more than the one slot given.
        /// </summary>
        [DllImport("setupapi.dll")]
        public static extern bool SetupDiClassGuidsFromNameA(string ClassN, ref Guid guids, uint ClassNameSize, ref uint ReqSize);

        /// <summary>
        /// Returns a handle to a device information set. On failure the value is
        /// INVALID_HANDLE_VALUE (-1), not zero, so a check against 0 does not detect failure.
        /// Enumerator is declared as a plain number, so passing 0 sends a null pointer and applies
        /// no enumerator filter. Flags combine DIGCF_* bits, and with DIGCF_PRESENT the set holds
        /// only devices of that class that are attached now. Each handle this returns has to be
        /// released with SetupDiDestroyDeviceInfoList.
        /// </summary>
        [DllImport("setupapi.dll")]
        public static extern nint SetupDiGetClassDevsA(ref Guid ClassGuid, uint Enumerator, nint hwndParent, uint Flags);

        /// <summary>
        /// MemberIndex is zero-based. Callers walk it upward from 0 until the function returns
        /// false, and ERROR_NO_MORE_ITEMS marks the normal end of the list. Before the call, the
        /// cbSize member of SP_DEVINFO_DATA has to hold that structure's size, or the call fails.
        /// For example, a class with three present devices succeeds for indexes 0, 1 and 2 and
        /// fails at 3.
        /// </summary>
        [DllImport("setupapi.dll")]
        public static extern bool SetupDiEnumDeviceInfo(nint DeviceInfoSet, uint MemberIndex, SP_DEVINFO_DATA DeviceInfoData);

        /// <summary>
        /// Frees the set that SetupDiGetClassDevsA returned. After this call the handle and any
        /// SP_DEVINFO_DATA taken from it are no longer valid. Call it once for each handle,
        /// including on early exits from an enumeration loop.
        /// </summary>
        [DllImport("setupapi.dll")]
        public static extern bool SetupDiDestroyDeviceInfoList(nint DeviceInfoSet);

        /// <summary>
        /// Reads one SPDRP_* property of one device from the set. PropertyRegDataType and
        /// RequiredSize are declared as plain numbers, so passing 0 sends null pointers, and
        /// neither the value's registry type nor the needed size is returned. PropertyBufferSize
        /// counts bytes, and in this ANSI variant that is one byte per character. The call returns
        /// false when a device lacks the property or when the buffer is too small, so a false
        /// result is not a reason to end the enumeration.
        /// </summary>
        [DllImport("setupapi.dll")]
        public static extern bool SetupDiGetDeviceRegistryPropertyA(nint DeviceInfoSet, SP_DEVINFO_DATA DeviceInfoData, uint Property, uint PropertyRegDataType, StringBuilder PropertyBuffer, uint PropertyBufferSize, nint RequiredSize);

        /// <summary>
        /// With CharSet.Auto this binds to the wide variant on current Windows, so uSize counts
        /// characters. The return value is the number of characters copied, excluding the
        /// terminator. If the buffer is too small, it is the size needed including the terminator
        /// instead. For example, a 10-character directory path gives 10 with uSize 260, but 11 with
        /// uSize 5. A return of 0 means failure, and because SetLastError is true,
        /// Marshal.GetLastWin32Error holds the cause.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern uint GetWindowsDirectory(StringBuilder lpBuffer, uint uSize);


        /// <summary>
        /// Matches a top-level window by class name, title or both. Passing null for either
        /// argument matches any value, and the title has to match the whole window text. A return
        /// of 0 means no window matched, and that should be checked before the value is passed to
        /// the window calls below.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern int FindWindow(String lpClassName, String lpWindowName);

        /// <summary>
        /// Activates the given window. _altTab set to true switches to it as an Alt+Tab switch
        /// would. The call returns nothing, so there is no way to tell from here whether activation
        /// took place.
        /// </summary>
        [DllImport("User32.dll")]
        static extern void SwitchToThisWindow(int _hwnd, bool _altTab);

        /// <summary>
        /// The return value tells whether the window was visible before the call, not whether the
        /// call succeeded. For example, restoring a window that is minimized but still shown
        /// returns true. nCmdShow takes the SW_* show-state codes.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool ShowWindow(int hWnd, int nCmdShow);
        #endregion External DLLs Usage

        #region Constants

        /// <summary>
        /// Property indexes for SetupDiGetDeviceRegistryPropertyA. Code 0 selects the device
        /// description. That property is separate from the friendly name, which a device may not
        /// have.
        /// </summary>
        public const int SPDRP_DEVICEDESC = 0x00000000;
        // used to get the device's friendly name
        public const int SPDRP_FRIENDLYNAME = 0x0000000C;
        // flags to control what is included in the device information set built by SetupDiGetClassDevs
        public const int DIGCF_PRESENT = 0x00000002;

        public const int MAX_DEV_LEN = 1000;

        #endregion Constants

        /// <summary>
        /// This field is unsigned, so a decrement at 0 wraps around to 4294967295 instead of going
        /// negative.
        /// </summary>
        uint CaptureWriteDivider = 0;


        #region "TCP/IP Port"

        /// <summary>
        /// Static, so one instance is shared by every MainForm in the process and is reachable from
        /// other classes as MainForm.TCPPort. It is null until something assigns it.
        /// </summary>
        public static TCPPortClass TCPPort;

        #endregion "TCP/IP Port"


        #region "BLEALEIS Device"
        bool Settings_BLEALEIS_DirectConnectionOpened = false;

        /// <summary>
        /// Each device region keeps its handlers in fields so that the same delegate passed to +=
        /// can later be passed to -=. Removal only takes out a delegate equal to one that was
        /// added. A delegate newly built over the same method and target compares equal, but two
        /// lambdas written separately do not.
        /// </summary>
        private DeviceManager_ConnectionEventHandler DeviceManager_BLEALEIS_ConnectionEvent;

        private DeviceManager_DataReceivedEventHandler DeviceManager_BLEALEIS_DataReceivedEvent;

        private DeviceManager_LowLevelDataReceivedEventHandler DeviceManager_BLEALEIS_LowLevelDataReceivedEvent;

        private DeviceManager_UpdateParamsEventHandler DeviceManager_BLEALEIS_BLE_UpdateParamsEvent;

        private DeviceManager_DateTimeCorrectEventHandler DeviceManager_BLEALEIS_BLE_DateTimeCorrectEvent;

        #endregion "BLEALEIS Device"


        #region "BLEASR650 Device"
        /// <summary>
        /// Fields declared without an initializer, such as the two after this one, also start as
        /// false, so the explicit "= false" changes nothing at start-up.
        /// </summary>
        bool Settings_BLEASR650_DirectConnectionOpened = false;
        bool Settings_BLEASR650_KeepDirectConnectionOpen;
        bool Settings_BLEASR650_ExitAndKeepDirectConnectionOpen;

        private DeviceManager_ConnectionEventHandler DeviceManager_BLEASR650_ConnectionEvent;

        private DeviceManager_DataReceivedEventHandler DeviceManager_BLEASR650_DataReceivedEvent;

        private DeviceManager_LowLevelDataReceivedEventHandler DeviceManager_BLEASR650_LowLevelDataReceivedEvent;

        private DeviceManager_UpdateParamsEventHandler DeviceManager_BLEASR650_BLE_UpdateParamsEvent;

        private DeviceManager_DateTimeCorrectEventHandler DeviceManager_BLEASR650_BLE_DateTimeCorrectEvent;

        /// <summary>
        /// This field has the same delegate type as the BLE_ update field above, so the compiler
        /// will not catch the two being swapped. Only the ASR650_ or BLE_ part of the name tells
        /// them apart.
        /// </summary>
        private DeviceManager_UpdateParamsEventHandler DeviceManager_BLEASR650_ASR650_UpdateParamsEvent;

        #endregion "BLEASR650 Device"


        #region "BLEIS1001 Device"
        bool Settings_BLEIS1001_DirectConnectionOpened = false;
        bool Settings_BLEIS1001_AntennaTuningInitiated;
        bool Settings_BLEIS1001_KeepDirectConnectionOpen;

        private DeviceManager_ConnectionEventHandler DeviceManager_BLEIS1001_ConnectionEvent;

        /// <summary>
        /// Of the sixteen device regions, eight have system-timer and byte-received handler fields:
        /// BLEIS1001, BPR3001, IS1001, IS1001MC, IS1001MUX, BioProbe, MeasuringBoard and
        /// USBLoggerIS1001. Code that loops over every device has to allow for the others having no
        /// such fields.
        /// </summary>
        private DeviceManager_SystemTimerEventHandler DeviceManager_BLEIS1001_SystemTimerEvent;

        private DeviceManager_ByteReceivedEventHandler DeviceManager_BLEIS1001_ByteReceivedEvent;

        private DeviceManager_DataReceivedEventHandler DeviceManager_BLEIS1001_DataReceivedEvent;

        private DeviceManager_LowLevelDataReceivedEventHandler DeviceManager_BLEIS1001_LowLevelDataReceivedEvent;

        private DeviceManager_UpdateParamsEventHandler DeviceManager_BLEIS1001_BLE_UpdateParamsEvent;

        private DeviceManager_DateTimeCorrectEventHandler DeviceManager_BLEIS1001_BLE_DateTimeCorrectEvent;

        /// <summary>
        /// Like the BLEASR650 and BLERM310 regions, this region keeps two update handlers of one
        /// delegate type, one for the BLE part and one for the reader part. It also keeps a
        /// matching pair of date-time handlers.
        /// </summary>
        private DeviceManager_UpdateParamsEventHandler DeviceManager_BLEIS1001_IS1001_UpdateParamsEvent;

        private DeviceManager_DateTimeCorrectEventHandler DeviceManager_BLEIS1001_IS1001_DateTimeCorrectEvent;

        #endregion "BLEIS1001 Device"


        #region "BLERM310 Device"
        bool Settings_BLERM310_DirectConnectionOpened = false;

        private DeviceManager_ConnectionEventHandler DeviceManager_BLERM310_ConnectionEvent;

        private DeviceManager_DataReceivedEventHandler DeviceManager_BLERM310_DataReceivedEvent;

        private DeviceManager_LowLevelDataReceivedEventHandler DeviceManager_BLERM310_LowLevelDataReceivedEvent;

        private DeviceManager_UpdateParamsEventHandler DeviceManager_BLERM310_BLE_UpdateParamsEvent;

        private DeviceManager_DateTimeCorrectEventHandler DeviceManager_BLERM310_BLE_DateTimeCorrectEvent;

        private DeviceManager_UpdateParamsEventHandler DeviceManager_BLERM310_RM310_UpdateParamsEvent;

        #endregion "BLERM310 Device"


        #region "BPR3001 Device"

        private DeviceManager_ConnectionEventHandler DeviceManager_BPR3001_ConnectionEvent;

        private DeviceManager_SystemTimerEventHandler DeviceManager_BPR3001_SystemTimerEvent;

        private DeviceManager_ByteReceivedEventHandler DeviceManager_BPR3001_ByteReceivedEvent;

        private DeviceManager_DataReceivedEventHandler DeviceManager_BPR3001_DataReceivedEvent;

        private DeviceManager_LowLevelDataReceivedEventHandler DeviceManager_BPR3001_LowLevelDataReceivedEvent;

        private DeviceManager_UpdateParamsEventHandler DeviceManager_BPR3001_UpdateParamsEvent;

        private DeviceManager_DateTimeCorrectEventHandler DeviceManager_BPR3001_DateTimeCorrectEvent;

        #endregion "BPR3001 Device"


        #region "GPRPlus Device"

        /// <summary>
        /// GPRPlus has no low-level-data, byte-received or system-timer handler fields. The same
        /// holds for HPRLite, HPRPlus, Pocket and RS601.
        /// </summary>
        private DeviceManager_ConnectionEventHandler DeviceManager_GPRPlus_ConnectionEvent;

        private DeviceManager_DataReceivedEventHandler DeviceManager_GPRPlus_DataReceivedEvent;

        private DeviceManager_UpdateParamsEventHandler DeviceManager_GPRPlus_UpdateParamsEvent;

        private DeviceManager_DateTimeCorrectEventHandler DeviceManager_GPRPlus_DateTimeCorrectEvent;

        #endregion "GPRPlus Device"


        #region "HPRLite Device"

        private DeviceManager_ConnectionEventHandler DeviceManager_HPRLite_ConnectionEvent;

        private DeviceManager_DataReceivedEventHandler DeviceManager_HPRLite_DataReceivedEvent;

        private DeviceManager_UpdateParamsEventHandler DeviceManager_HPRLite_UpdateParamsEvent;

        private DeviceManager_DateTimeCorrectEventHandler DeviceManager_HPRLite_DateTimeCorrectEvent;

        private SettingsManager_Layouts.SingleButtonParameter CopyEntireMemoryCommand;

        #endregion "HPRLite Device"


        #region "HPRPlus Device"

        /// <summary>
        /// HPRPlus, Pocket and MeasuringBoard have no date-time correction handler field, unlike
        /// the other device regions.
        /// </summary>
        private DeviceManager_ConnectionEventHandler DeviceManager_HPRPlus_ConnectionEvent;

        private DeviceManager_DataReceivedEventHandler DeviceManager_HPRPlus_DataReceivedEvent;

        private DeviceManager_UpdateParamsEventHandler DeviceManager_HPRPlus_UpdateParamsEvent;

        #endregion "HPRPlus Device"


        #region "IS1001 Device"

        private DeviceManager_ConnectionEventHandler DeviceManager_IS1001_ConnectionEvent;

        private DeviceManager_SystemTimerEventHandler DeviceManager_IS1001_SystemTimerEvent;

        private DeviceManager_ByteReceivedEventHandler DeviceManager_IS1001_ByteReceivedEvent;

        private DeviceManager_DataReceivedEventHandler DeviceManager_IS1001_DataReceivedEvent;

        private DeviceManager_LowLevelDataReceivedEventHandler DeviceManager_IS1001_LowLevelDataReceivedEvent;

        private DeviceManager_UpdateParamsEventHandler DeviceManager_IS1001_UpdateParamsEvent;

        private DeviceManager_DateTimeCorrectEventHandler DeviceManager_IS1001_DateTimeCorrectEvent;

        #endregion "IS1001 Device"


        #region "IS1001MC Device"
        private DeviceManager_ConnectionEventHandler DeviceManager_IS1001MC_ConnectionEvent;

        private DeviceManager_SystemTimerEventHandler DeviceManager_IS1001MC_SystemTimerEvent;

        private DeviceManager_ByteReceivedEventHandler DeviceManager_IS1001MC_ByteReceivedEvent;

        private DeviceManager_DataReceivedEventHandler DeviceManager_IS1001MC_DataReceivedEvent;

        private DeviceManager_LowLevelDataReceivedEventHandler DeviceManager_IS1001MC_LowLevelDataReceivedEvent;

        private DeviceManager_UpdateParamsEventHandler DeviceManager_IS1001MC_UpdateParamsEvent;

        private DeviceManager_DateTimeCorrectEventHandler DeviceManager_IS1001MC_DateTimeCorrectEvent;

        /// <summary>
        /// Starts at 0, which is also the default for an int.
        /// </summary>
        int Settings_IS1001MC_CurrentNodeIndex = 0;
        #endregion "IS1001MC Device"


        #region "IS1001MUX Device"

        private DeviceManager_ConnectionEventHandler DeviceManager_IS1001MUX_ConnectionEvent;

        private DeviceManager_SystemTimerEventHandler DeviceManager_IS1001MUX_SystemTimerEvent;

        private DeviceManager_ByteReceivedEventHandler DeviceManager_IS1001MUX_ByteReceivedEvent;

        private DeviceManager_DataReceivedEventHandler DeviceManager_IS1001MUX_DataReceivedEvent;

        private DeviceManager_LowLevelDataReceivedEventHandler DeviceManager_IS1001MUX_LowLevelDataReceivedEvent;

        private DeviceManager_UpdateParamsEventHandler DeviceManager_IS1001MUX_UpdateParamsEvent;

        private DeviceManager_DateTimeCorrectEventHandler DeviceManager_IS1001MUX_DateTimeCorrectEvent;

        int Settings_IS1001MUX_CurrentAntennaIndex = 0;

        #endregion "IS1001MUX Device"


        #region "Pocket Device"

        private DeviceManager_ConnectionEventHandler DeviceManager_Pocket_ConnectionEvent;

        private DeviceManager_DataReceivedEventHandler DeviceManager_Pocket_DataReceivedEvent;

        private DeviceManager_UpdateParamsEventHandler DeviceManager_Pocket_UpdateParamsEvent;

        #endregion "Pocket Device"


        #region "RS601 Device"

        private DeviceManager_ConnectionEventHandler DeviceManager_RS601_ConnectionEvent;

        private DeviceManager_DataReceivedEventHandler DeviceManager_RS601_DataReceivedEvent;

        private DeviceManager_UpdateParamsEventHandler DeviceManager_RS601_UpdateParamsEvent;

        private DeviceManager_DateTimeCorrectEventHandler DeviceManager_RS601_DateTimeCorrectEvent;

        #endregion "RS601 Device"


        #region "BioProbe Device"

        private DeviceManager_ConnectionEventHandler DeviceManager_BioProbe_ConnectionEvent;
        private DeviceManager_SystemTimerEventHandler DeviceManager_BioProbe_SystemTimerEvent;
        private DeviceManager_ByteReceivedEventHandler DeviceManager_BioProbe_ByteReceivedEvent;

        private DeviceManager_DataReceivedEventHandler DeviceManager_BioProbe_DataReceivedEvent;

        private DeviceManager_LowLevelDataReceivedEventHandler DeviceManager_BioProbe_LowLevelDataReceivedEvent;

        private DeviceManager_UpdateParamsEventHandler DeviceManager_BioProbe_UpdateParamsEvent;

        private DeviceManager_DateTimeCorrectEventHandler DeviceManager_BioProbe_DateTimeCorrectEvent;

        #endregion "BioProbe Device"


        #region "MeasuringBoard Device"

        private DeviceManager_ConnectionEventHandler DeviceManager_MeasuringBoard_ConnectionEvent;

        private DeviceManager_SystemTimerEventHandler DeviceManager_MeasuringBoard_SystemTimerEvent;

        private DeviceManager_ByteReceivedEventHandler DeviceManager_MeasuringBoard_ByteReceivedEvent;

        private DeviceManager_DataReceivedEventHandler DeviceManager_MeasuringBoard_DataReceivedEvent;

        private DeviceManager_LowLevelDataReceivedEventHandler DeviceManager_MeasuringBoard_LowLevelDataReceivedEvent;

        private DeviceManager_UpdateParamsEventHandler DeviceManager_MeasuringBoard_UpdateParamsEvent;

        #endregion "MeasuringBoard Device"


        #region "USBLoggerIS1001 Device"
        /// <summary>
        /// Unlike the other direct-connection regions, this one has four independent flags. Nothing
        /// in these declarations keeps them consistent with one another.
        /// </summary>
        bool Settings_USBLoggerIS1001_DirectConnectionOpened = false;
        bool Settings_USBLoggerIS1001_AntennaTuningInitiated;
        bool Settings_USBLoggerIS1001_KeepDirectConnectionOpen;
        bool Settings_USBLoggerIS1001_ExitAndKeepDualDataCollectionOpen;

        private DeviceManager_ConnectionEventHandler DeviceManager_USBLoggerIS1001_ConnectionEvent;

        private DeviceManager_SystemTimerEventHandler DeviceManager_USBLoggerIS1001_SystemTimerEvent;

        private DeviceManager_ByteReceivedEventHandler DeviceManager_USBLoggerIS1001_ByteReceivedEvent;

        private DeviceManager_DataReceivedEventHandler DeviceManager_USBLoggerIS1001_DataReceivedEvent;

        private DeviceManager_LowLevelDataReceivedEventHandler DeviceManager_USBLoggerIS1001_LowLevelDataReceivedEvent;

        /// <summary>
        /// This region has two update handlers of one delegate type, one for the USB logger part
        /// and one for the IS1001 part, with only a date-time handler for the IS1001 part.
        /// </summary>
        private DeviceManager_UpdateParamsEventHandler DeviceManager_USBLoggerIS1001_USBLogger_UpdateParamsEvent;

        private DeviceManager_UpdateParamsEventHandler DeviceManager_USBLoggerIS1001_IS1001_UpdateParamsEvent;

        private DeviceManager_DateTimeCorrectEventHandler DeviceManager_USBLoggerIS1001_IS1001_DateTimeCorrectEvent;

        #endregion "USBLoggerIS1001 Device"

        /// <summary>
        /// A compile-time constant, so its value is written into each place that uses it and cannot
        /// change while the program runs.
        /// </summary>
        const int DownloadListPageSize = 10000;

        int CommBufferUsed = 0;
        bool InitialAutosaveSkipped = false;

        int EraseTimer;

        /// <summary>
        /// These are three separate booleans rather than one state value. Nothing here stops them
        /// from being true at the same time, so the code that sets one has to clear the others
        /// itself.
        /// </summary>
        bool F_EraseActive = false;
        bool F_EraseCanceled = false;
        bool F_EraseFinished = false;

        /// <summary>
        /// These are separate from the erase flags, so a download and an erase can both be marked
        /// active at once unless the code that sets them prevents it.
        /// </summary>
        bool F_DownloadActive = false;
        bool F_DownloadFinished = false;

        bool F_ExportingToExcel = false;

        bool F_SavingDatabase = false;

        /// <summary>
        /// These are separate ints for tags, test tags and duplicates, both for downloaded totals
        /// and for those added to the list. Nothing links them, so each one has to be reset on its
        /// own before a new run.
        /// </summary>
        int DownloadDuplicates = 0;
        int DownloadedTagsCount = 0, DownloadedTestTagsCount = 0, DownloadedDuplicatesCount = 0;

        int DownloadedAddedToListTagsCount = 0;
        int DownloadedAddedToListTestTagsCount = 0, DownloadedAddedToListDuplicatesCount = 0;

        bool F_DownloadDuplicates = false;
        /// <summary>
        /// These are static, so they are shared by every MainForm instance. A Thread object can be
        /// started only once; a second Start throws ThreadStateException. Each run therefore needs
        /// a new Thread stored here. IsAlive on the stored reference shows whether the last run is
        /// still going. Each field is null until its first assignment.
        /// </summary>
        public static Thread threadStartDownloadMUX;
        public static Thread threadStartEraseMUX;
        public static Thread threadStartDownloadPocket;
        public static Thread threadStartErasePocket;
        public static Thread threadSetReaderDateTime;

        bool F_ModemConnection = false;

        /// <summary>
        /// Null until something assigns a tab page to it.
        /// </summary>
        TabPage CurrentlySelectedTabPage;

        bool F_ErrorDateFormatDetectedMessageShown = false;

        int DoSystemErrorTimer;
        bool F_SkipFormClosing = false;

        /// <summary>
        /// Null until a form instance is assigned to it.
        /// </summary>
        FProcess AProcessForm;

        #region Form Controls

        /// <summary>
        /// Container for non-visual components. Disposing it disposes every component that was
        /// added to it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.Panel panelCommunication;
        private System.Windows.Forms.GroupBox groupBoxCommunication;
        private System.Windows.Forms.Label labelSerial;
        private System.Windows.Forms.ComboBox comboBoxComSpeed;
        private System.Windows.Forms.Button buttonComOpen;
        private System.Windows.Forms.Button buttonComRefresh;
        private System.Windows.Forms.ComboBox comboBoxSerial;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelStatus;
        private System.Windows.Forms.ComboBox comboBoxReader;
        private System.Windows.Forms.Label labelReader;
        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread through the message loop. Its handler
        /// can therefore touch controls directly without Invoke, but a slow handler freezes the
        /// window, and ticks are delayed while the UI thread is busy.
        /// </summary>
        private System.Windows.Forms.Timer timerSystem;
        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPageDownload;
        private System.Windows.Forms.Panel panelDownload;
        private System.Windows.Forms.Panel panelDownloadList;
        private DataSetTags dataSetTags;
        private System.Windows.Forms.Panel panelDownloadControl;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemExit;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemAbout;
        private System.Windows.Forms.DataGridView dataGridViewDownload;
        /// <summary>
        /// Sits between the data and the grid, so sorting, filtering and current-row changes made
        /// through it show up in every control bound to it.
        /// </summary>
        private System.Windows.Forms.BindingSource dataTableDownloadBindingSource;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripDownload;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDownloadSelectAll;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDownloadExportSelectedExcel;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDownloadExportSelectedText;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDownloadDeleteSelected;
        private System.Windows.Forms.Panel panelDownloadListControl;
        private System.Windows.Forms.Panel panelDownloadListControlCenter;
        private System.Windows.Forms.Panel panelDownloadListControlBottom;
        private System.Windows.Forms.Button buttonDownloadClear;
        private System.Windows.Forms.Button buttonDownloadExportText;
        private System.Windows.Forms.Panel panelDownloadListControlTop;
        private System.Windows.Forms.Button buttonDownloadRemoveDuplicates;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemCheckUpdates;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.StatusStrip statusStripDownload;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelDownloadSpring;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelDownloadListStatus;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelComBuffer;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelActivity;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelCommStatus;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelSpring;
        private System.Windows.Forms.Panel panelLogo;
        private System.Windows.Forms.PictureBox pictureBoxLogo;
        private System.Windows.Forms.Panel panelDownloadRem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDownloadOpenMap;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private System.Windows.Forms.GroupBox groupBoxDownloadColumnsFilter;
        /// <summary>
        /// CheckedItems holds the ticked entries, which is a different set from the selected
        /// entries. The ItemCheck event fires before the tick state changes, so within it the new
        /// state is available only from the event arguments.
        /// </summary>
        private System.Windows.Forms.CheckedListBox checkedListBoxDownloadColumnsFilter;
        private System.Windows.Forms.Panel panelDownloadExportExcel;
        private System.Windows.Forms.CheckBox checkBoxDownloadExportExcelSeparateFiles;
        private System.Windows.Forms.Button buttonDownloadExportExcel;
        private System.Windows.Forms.Button buttonBluetooth;
        private System.Windows.Forms.Panel panelDownloadNavigator;
        /// <summary>
        /// The position box shows the binding source's zero-based Position plus one. For example,
        /// Position 0 is shown as 1, and typing 5 moves to Position 4.
        /// </summary>
        private System.Windows.Forms.BindingNavigator bindingNavigatorDownloadDisplayed;
        private System.Windows.Forms.ToolStripLabel bindingDownloadNavigatorCountItem;
        private System.Windows.Forms.ToolStripButton bindingDownloadNavigatorMoveFirstItem;
        private System.Windows.Forms.ToolStripButton bindingDownloadNavigatorMovePreviousItem;
        private System.Windows.Forms.ToolStripSeparator bindingNavigatorSeparator;
        private System.Windows.Forms.ToolStripTextBox bindingDownloadNavigatorPositionItem;
        private System.Windows.Forms.ToolStripSeparator bindingNavigatorSeparator1;
        private System.Windows.Forms.ToolStripButton bindingDownloadNavigatorMoveNextItem;
        private System.Windows.Forms.ToolStripButton bindingDownloadNavigatorMoveLastItem;
        private System.Windows.Forms.ToolStripSeparator bindingNavigatorSeparator2;
        private System.Windows.Forms.ToolStripLabel bindingDownloadNavigatorDisplayedItem;
        /// <summary>
        /// This is a second binding source, separate from the one the grid uses. Each keeps its own
        /// Position and current item, so moving one does not move the other.
        /// </summary>
        private System.Windows.Forms.BindingSource bindingSourceDownloadNavigator;
        private System.Windows.Forms.ToolStripLabel bindingDownloadNavigatorPagesItem;
        private System.Windows.Forms.Button buttonDownloadExportAccess;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDownloadExportSelectedAccess;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator22;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDownloadSort;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDownloadSortID;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDownloadSortScanTime;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDownloadSortDownloadTime;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDownloadSortFileName;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDownloadSortIsDuplicate;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDownloadSortNone;
        private System.Windows.Forms.TabPage tabPageDevice;
        private System.Windows.Forms.Panel panelDeviceTerminal;
        private System.Windows.Forms.GroupBox groupBoxDeviceTerminal;
        private System.Windows.Forms.Panel panelDeviceControl;
        private System.Windows.Forms.GroupBox groupBoxDeviceControl;
        /// <summary>
        /// Each device has its own tab page with a nested tab control. Setting Visible to false on
        /// a TabPage does not hide its tab header. Pages have to be added to or removed from
        /// TabPages to show only the current device's page.
        /// </summary>
        private System.Windows.Forms.TabControl tabControlDeviceControl;
        private System.Windows.Forms.TabPage tabPageDeviceControlHPRPlus;
        private System.Windows.Forms.TabPage tabPageDeviceControlRS601;
        private System.Windows.Forms.TabPage tabPageDeviceControlIS1001;
        private System.Windows.Forms.TabPage tabPageDeviceControlIS1001MC;
        private System.Windows.Forms.TabControl tabControlDeviceControlIS1001MC;
        private System.Windows.Forms.TabPage tabPageDeviceControlIS1001MCMC;
        private System.Windows.Forms.Panel panelDeviceControlIS1001MCMC;
        private System.Windows.Forms.TabPage tabPageDeviceControlIS1001MCAllNodes;
        private System.Windows.Forms.Panel panelDeviceControlIS1001MCAllNodes;
        private System.Windows.Forms.TabPage tabPageDeviceControlIS1001MCNodes;
        private System.Windows.Forms.Panel panelDeviceControlIS1001MCNodes;
        private System.Windows.Forms.TabPage tabPageDeviceControlPocket;
        private System.Windows.Forms.TabPage tabPageDeviceControlBLERM310;
        private System.Windows.Forms.TabPage tabPageDeviceControlUSBLoggerIS1001;
        private System.Windows.Forms.TabPage tabPageDeviceControlMeasuringBoard;
        private System.Windows.Forms.TabPage tabPageDeviceControlGeneric;
        private System.Windows.Forms.Panel panelDeviceControlGeneric;
        private System.Windows.Forms.TabPage tabPageDeviceControlIS1001MCReports;
        private System.Windows.Forms.Panel panelDeviceControlIS1001MCReports;
        private System.Windows.Forms.TabPage tabPageDeviceControlIS1001MCComm;
        private System.Windows.Forms.Panel panelDeviceControlIS1001MCComm;
        private System.Windows.Forms.TabPage tabPageDeviceControlIS1001MCMemory;
        private System.Windows.Forms.Panel panelDeviceControlIS1001MCMemory;
        private System.Windows.Forms.TabControl tabControlDeviceControlIS1001;
        private System.Windows.Forms.TabPage tabPageDeviceControlIS1001Reader;
        private System.Windows.Forms.Panel panelDeviceControlIS1001Reader;
        private System.Windows.Forms.TabPage tabPageDeviceControlIS1001Antenna;
        private System.Windows.Forms.Panel panelDeviceControlIS1001Antenna;
        private System.Windows.Forms.TabPage tabPageDeviceControlIS1001Comm;
        private System.Windows.Forms.Panel panelDeviceControlIS1001Comm;
        private System.Windows.Forms.TabPage tabPageDeviceControlIS1001Memory;
        private System.Windows.Forms.Panel panelDeviceControlIS1001Memory;
        private System.Windows.Forms.TabPage tabPageDeviceControlIS1001Reports;
        private System.Windows.Forms.Panel panelDeviceControlIS1001Reports;
        private System.Windows.Forms.TabControl tabControlDeviceControlBLERM310;
        private System.Windows.Forms.TabPage tabPageDeviceControlBLERM310BLELogger;
        private System.Windows.Forms.Panel panelDeviceControlBLERM310BLELogger;
        private System.Windows.Forms.TabPage tabPageDeviceControlBLERM310RM310Reader;
        private System.Windows.Forms.Panel panelDeviceControlBLERM310RM310Reader;
        private System.Windows.Forms.TabControl tabControlDeviceControlPocket;
        private System.Windows.Forms.TabPage tabPageDeviceControlPocketReader;
        private System.Windows.Forms.Panel panelDeviceControlPocketReader;
        private System.Windows.Forms.TabControl tabControlDeviceControlHPRPlus;
        private System.Windows.Forms.TabPage tabPageDeviceControlHPRPlusReader;
        private System.Windows.Forms.Panel panelDeviceControlHPRPlusReader;
        private System.Windows.Forms.TabPage tabPageDeviceControlHPRPlusAntenna;
        private System.Windows.Forms.Panel panelDeviceControlHPRPlusAntenna;
        private System.Windows.Forms.TabPage tabPageDeviceControlHPRPlusComm;
        private System.Windows.Forms.Panel panelDeviceControlHPRPlusComm;
        private System.Windows.Forms.TabPage tabPageDeviceControlHPRPlusMemory;
        private System.Windows.Forms.Panel panelDeviceControlHPRPlusMemory;
        private System.Windows.Forms.TabPage tabPageDeviceControlHPRPlusReports;
        private System.Windows.Forms.Panel panelDeviceControlHPRPlusReports;
        private System.Windows.Forms.TabPage tabPageDeviceControlBioProbe;
        private System.Windows.Forms.TabControl tabControlDeviceControlRS601;
        private System.Windows.Forms.TabPage tabPageDeviceControlRS601Display;
        private System.Windows.Forms.TabPage tabPageDeviceControlRS601Comm;
        private System.Windows.Forms.Panel panelDeviceControlRS601Comm;
        private System.Windows.Forms.Panel panelDeviceControlRS601Display;
        private System.Windows.Forms.TabPage tabPageDeviceControlRS601Reader;
        private System.Windows.Forms.Panel panelDeviceControlRS601Reader;
        private System.Windows.Forms.TabPage tabPageDeviceControlRS601Memory;
        private System.Windows.Forms.Panel panelDeviceControlRS601Memory;
        private System.Windows.Forms.Panel panelDownloadDownload;
        private System.Windows.Forms.Button buttonDownloadDownload;
        /// <summary>
        /// Bound grid columns take their values from the field named in DataPropertyName. A renamed
        /// data column shows up empty rather than raising a compile error.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn indexTagDataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn scanDateTimeDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn downloadDateTimeDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn tagIDDataGridViewTextBoxColumn1;
        /// <summary>
        /// A check-box column shows a boolean value as a tick. Editing the tick in the grid writes
        /// the value back through the binding source.
        /// </summary>
        private System.Windows.Forms.DataGridViewCheckBoxColumn isDuplicateDataGridViewCheckBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn gPSLongitudeDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn gPSLatitudeDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn fileNameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn antennaIDDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn temperatureDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn signalLevelDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn readerIDDataGridViewTextBoxColumn;
        private System.Windows.Forms.TabPage tabPageDeviceControlHPRLite;
        private System.Windows.Forms.TabControl tabControlDeviceControlHPRLite;
        private System.Windows.Forms.TabPage tabPageDeviceControlHPRLiteReader;
        private System.Windows.Forms.Panel panelDeviceControlHPRLiteReader;
        private System.Windows.Forms.TabPage tabPageDeviceControlHPRLiteComm;
        private System.Windows.Forms.Panel panelDeviceControlHPRLiteComm;
        private System.Windows.Forms.TabPage tabPageDeviceControlHPRLiteMemory;
        private System.Windows.Forms.Panel panelDeviceControlHPRLiteMemory;
        private System.Windows.Forms.TabPage tabPageDeviceControlHPRLiteReports;
        private System.Windows.Forms.Panel panelDeviceControlHPRLiteReports;
        private System.Windows.Forms.TabPage tabPageDeviceControlGPRPlus;
        private System.Windows.Forms.TabControl tabControlDeviceControlGPRPlus;
        private System.Windows.Forms.TabPage tabPageDeviceControlGPRPlusReader;
        private System.Windows.Forms.Panel panelDeviceControlGPRPlusReader;
        private System.Windows.Forms.TabPage tabPageDeviceControlPocketMemory;
        private System.Windows.Forms.TabPage tabPageDeviceControlGPRPlusComm;
        private System.Windows.Forms.Panel panelDeviceControlPocketMemory;
        private System.Windows.Forms.TabPage tabPageDeviceControlGPRPlusMemory;
        private System.Windows.Forms.Panel panelDeviceControlGPRPlusComm;
        private System.Windows.Forms.Panel panelDeviceControlGPRPlusMemory;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemSettings;
        private System.Windows.Forms.Button buttonDownloadRemoveTestTags;
        private System.Windows.Forms.TabPage tabPageDeviceControlBLEIS1001;
        private System.Windows.Forms.TabControl tabControlDeviceControlBLEIS1001;
        private System.Windows.Forms.TabPage tabPageDeviceControlBLEIS1001BLELogger;
        private System.Windows.Forms.Panel panelDeviceControlBLEIS1001BLELogger;
        private System.Windows.Forms.TabPage tabPageDeviceControlBLEIS1001IS1001Reader;
        private System.Windows.Forms.Panel panelDeviceControlBLEIS1001IS1001Reader;
        private System.Windows.Forms.TabPage tabPageDeviceControlBLEIS1001IS1001Antenna;
        private System.Windows.Forms.TabPage tabPageDeviceControlBLEIS1001IS1001Communication;
        private System.Windows.Forms.TabPage tabPageDeviceControlBLEIS1001IS1001Memory;
        private System.Windows.Forms.TabPage tabPageDeviceControlBLEIS1001IS1001Reports;
        private System.Windows.Forms.Panel panelDeviceControlBLEIS1001IS1001Antenna;
        private System.Windows.Forms.Panel panelDeviceControlBLEIS1001IS1001Comm;
        private System.Windows.Forms.Panel panelDeviceControlBLEIS1001IS1001Memory;
        private System.Windows.Forms.Panel panelDeviceControlBLEIS1001IS1001Reports;
        private System.Windows.Forms.Panel panelDeviceControlIS1001MCNodesParamsParent;
        private System.Windows.Forms.Panel panelDeviceControlIS1001MCNodesParamsChild;
        private System.Windows.Forms.Panel panelDeviceControlIS1001MCNodesConnectedParent;
        private System.Windows.Forms.Panel panelDeviceControlIS1001MCNodesConnectedChild;
        private System.Windows.Forms.Panel panelDeviceControlIS1001MCNodesNavigatorParent;
        private System.Windows.Forms.Panel panelDeviceControlIS1001MCNodesNavigatorChild;
        private System.Windows.Forms.TabPage tabPageDeviceControlGPRPlusReports;
        private System.Windows.Forms.Panel panelDeviceControlGPRPlusReports;
        private System.Windows.Forms.TabPage tabPageDeviceControlBLEASR650;
        private System.Windows.Forms.TabControl tabControlDeviceControlBLEASR650;
        private System.Windows.Forms.TabPage tabPageDeviceControlBLEASR650BLELogger;
        private System.Windows.Forms.Panel panelDeviceControlBLEASR650BLELogger;
        private System.Windows.Forms.TabPage tabPageDeviceControlBLEASR650ASR650Reader;
        private System.Windows.Forms.Panel panelDeviceControlBLEASR650ASR650Reader;
        private System.Windows.Forms.TabPage tabPageDeviceControlBLEASR650ASR650Antennas;
        private System.Windows.Forms.Panel panelDeviceControlBLEASR650ASR650Antennas;
        /// <summary>
        /// The port arrives as text and has to be parsed into a number. System.Net.Sockets
        /// endpoints accept only ports from 0 to 65535 and throw ArgumentOutOfRangeException for
        /// other values.
        /// </summary>
        private System.Windows.Forms.TextBox textBoxPortNumber;
        private System.Windows.Forms.TextBox textBoxIPAddress;
        private System.Windows.Forms.Button buttonConnect;
        private System.Windows.Forms.Label labelPort;
        private System.Windows.Forms.Label labelTCPIP;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemLantronix;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.TabPage tabPageDeviceControlBLEASR650ASR650Reports;
        private System.Windows.Forms.Panel panelDeviceControlBLEASR650ASR650Reports;
        private System.Windows.Forms.TabPage tabPageDeviceControlBLEASR650ASR650Diags;
        private System.Windows.Forms.Panel panelDeviceControlBLEASR650ASR650Diags;
        private System.Windows.Forms.TabPage tabPageDeviceControlIS1001Diags;
        private System.Windows.Forms.Panel panelDeviceControlIS1001Diags;
        private System.Windows.Forms.TabPage tabPageDeviceControlIS1001MCDiags;
        private System.Windows.Forms.Panel panelDeviceControlIS1001MCDiags;
        private System.Windows.Forms.TabPage tabPageDeviceControlBLEIS1001IS1001Diags;
        private System.Windows.Forms.Panel panelDeviceControlBLEIS1001IS1001Diags;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemTagConverter;
        private System.Windows.Forms.TabPage tabPageDeviceControlBLEASR650ASR650Sync;
        private System.Windows.Forms.Panel panelDeviceControlBLEASR650ASR650Sync;
        private System.Windows.Forms.Panel panelRedBarMessage;
        private System.Windows.Forms.Label labelRedBarMessage;
        private System.Windows.Forms.TabControl tabControlDeviceControlBioProbe;
        private System.Windows.Forms.TabPage tabPageDeviceControlBioProbeReader;
        private System.Windows.Forms.Panel panelDeviceControlBioProbeReader;
        private System.Windows.Forms.TabControl tabControlDeviceControlUSBLoggerIS1001;
        private System.Windows.Forms.TabPage tabPageDeviceControlUSBLoggerLogger;
        private System.Windows.Forms.Panel panelDeviceControlUSBLoggerIS1001USBLogger;
        private System.Windows.Forms.TabPage tabPageDeviceControlUSBLoggerIS1001IS1001Reader;
        private System.Windows.Forms.TabPage tabPageDeviceControlUSBLoggerIS1001IS1001Antenna;
        private System.Windows.Forms.TabPage tabPageDeviceControlUSBLoggerIS1001IS1001Communication;
        private System.Windows.Forms.Panel panelDeviceControlUSBLoggerIS1001IS1001Reader;
        private System.Windows.Forms.Panel panelDeviceControlUSBLoggerIS1001IS1001Antenna;
        private System.Windows.Forms.Panel panelDeviceControlUSBLoggerIS1001IS1001Comm;
        private System.Windows.Forms.TabPage tabPageDeviceControlUSBLoggerIS1001IS1001Memory;
        private System.Windows.Forms.Panel panelDeviceControlUSBLoggerIS1001IS1001Memory;
        private System.Windows.Forms.TabPage tabPageDeviceControlUSBLoggerIS1001IS1001Reports;
        private System.Windows.Forms.Panel panelDeviceControlUSBLoggerIS1001IS1001Reports;
        private System.Windows.Forms.TabPage tabPageDeviceControlUSBLoggerIS1001IS1001Diags;
        private System.Windows.Forms.Panel panelDeviceControlUSBLoggerIS1001IS1001Diags;
        private System.Windows.Forms.TabControl tabControlDeviceControlMeasuringBoard;
        private System.Windows.Forms.TabPage tabPageDeviceControlMeasuringBoardReader;
        private System.Windows.Forms.Panel panelDeviceControlMeasuringBoardReader;
        /// <summary>
        /// A status-strip label for error text, separate from the general status label declared
        /// with the other status-strip fields.
        /// </summary>
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelErrorMessage;
        private System.Windows.Forms.Panel panelDownloadTitle;
        private System.Windows.Forms.Label labelDownloadDeviceType;
        private System.Windows.Forms.Panel panelDownloadErase;
        private System.Windows.Forms.Button buttonDownloadErase;
        private System.Windows.Forms.TabPage tabPageDeviceControlBioProbeReports;
        private System.Windows.Forms.Panel panelDeviceControlBioProbeReports;
        private System.Windows.Forms.TabPage tabPageDeviceControlIS1001MUX;
        private System.Windows.Forms.TabControl tabControlDeviceControlIS1001MUX;
        private System.Windows.Forms.TabPage tabPageDeviceControlIS1001MUXMUX;
        private System.Windows.Forms.Panel panelDeviceControlIS1001MUXMUX;
        private System.Windows.Forms.TabPage tabPageDeviceControlIS1001MUXDetectionTuning;
        private System.Windows.Forms.Panel panelDeviceControlIS1001MUXDetectionTuning;
        private System.Windows.Forms.TabPage tabPageDeviceControlIS1001MUXAntennas;
        private System.Windows.Forms.Panel panelDeviceControlIS1001MUXAntennas;
        private System.Windows.Forms.Panel panelDeviceControlIS1001MUXAntennasParamsParent;
        private System.Windows.Forms.Panel panelDeviceControlIS1001MUXAntennasParamsChild;
        private System.Windows.Forms.Panel panelDeviceControlIS1001MUXAntennasInSequenceParent;
        private System.Windows.Forms.Panel panelDeviceControlIS1001MUXAntennasInSequenceChild;
        private System.Windows.Forms.Panel panelDeviceControlIS1001MUXAntennasNavigatorParent;
        private System.Windows.Forms.Panel panelDeviceControlIS1001MUXAntennasNavigatorChild;
        private System.Windows.Forms.TabPage tabPageDeviceControlIS1001MUXComm;
        private System.Windows.Forms.Panel panelDeviceControlIS1001MUXComm;
        private System.Windows.Forms.TabPage tabPageDeviceControlIS1001MUXMemory;
        private System.Windows.Forms.Panel panelDeviceControlIS1001MUXMemory;
        private System.Windows.Forms.TabPage tabPageDeviceControlIS1001MUXReports;
        private System.Windows.Forms.Panel panelDeviceControlIS1001MUXReports;
        private System.Windows.Forms.TabPage tabPageDeviceControlIS1001MUXDiags;
        private System.Windows.Forms.Panel panelDeviceControlIS1001MUXDiags;
        private System.Windows.Forms.TabPage tabPageDeviceControlBPR3001;
        private System.Windows.Forms.TabControl tabControlDeviceControlBPR3001;
        private System.Windows.Forms.TabPage tabPageDeviceControlBPR3001Reader;
        private System.Windows.Forms.Panel panelDeviceControlBPR3001Reader;
        private System.Windows.Forms.TabPage tabPageDeviceControlBPR3001Antenna;
        private System.Windows.Forms.Panel panelDeviceControlBPR3001Antenna;
        private System.Windows.Forms.TabPage tabPageDeviceControlBPR3001Comm;
        private System.Windows.Forms.Panel panelDeviceControlBPR3001Comm;
        private System.Windows.Forms.TabPage tabPageControlBPR3001Memory;
        private System.Windows.Forms.Panel panelDeviceControlBPR3001Memory;
        private System.Windows.Forms.TabPage tabPageDeviceControlBPR3001Reports;
        private System.Windows.Forms.Panel panelDeviceControlBPR3001Reports;
        private System.Windows.Forms.TabPage tabPageDeviceControlBPR3001Alarms;
        private System.Windows.Forms.Panel panelDeviceControlBPR3001Alarms;
        private System.Windows.Forms.TabPage tabPageDeviceControlBLEALEIS;
        private System.Windows.Forms.TabControl tabControlDeviceControlBLEALEIS;
        private System.Windows.Forms.TabPage tabPageDeviceControlBLEALEISBLELogger;
        private System.Windows.Forms.Panel panelDeviceControlBLEALEISBLELogger;

        #endregion Form Controls
    }
}
