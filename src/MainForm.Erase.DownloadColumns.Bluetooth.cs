/*
 * Handles the erase, download-finish and column-visibility steps for tag data read from attached
 * readers, plus Bluetooth connection setup and a fixed XML export. An erase starts in
 * DoEraseReaderMemory, which confirms with the user, sends a reader-specific command and shows a
 * modal progress form while AsyncEraseTags runs. Reader replies arrive in DoProcessEraseReceived,
 * which answers prompts and sets F_EraseFinished or F_EraseCanceled. Download-column choices flow
 * in a loop: settings to the checked list, then to grid columns, then back to settings. That loop
 * uses DoLoadDownloadColumnsAndFilters, DoUpdateDownloadColumnVisible and
 * DoWriteDownloadFiltersToSettings. The file shares many static flags and queues with the rest of
 * the partial MainForm class.
 */
using InTheHand.Net.Sockets;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml.XPath;

namespace DeviceMan
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Sequential layout keeps the fields in declaration order when marshaled to native code;
        /// as a class it is passed by reference, and cbSize starts at zero here, so callers must
        /// set it to the marshaled size before a SetupAPI call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class SP_DEVINFO_DATA
        {
            public int cbSize;
            public Guid ClassGuid = Guid.Empty;
            public int DevInst = 0;
            public ulong Reserved = 0;
        }

        /// <summary>
        /// Static flags shared by every part of the partial form class; they start cleared so no
        /// diagnostics or traffic filtering is active until a user turns it on.
        /// </summary>
        private static bool F_LiveDiagsActive = false;
        private static bool F_TrafBoxHideTransmitted = false;
        private static bool F_TrafBoxHideReceived = false;
        private static bool F_DisplayRawCommunication = false;

        /// <summary>
        /// Fixed user-facing texts for firmware checks; they are plain static fields, so any code
        /// in the class can change them at run time.
        /// </summary>
        private static string DeviceManager_InvalidFirmwareMessage = "Selected file is not a valid reader firmware file.";
        private static string DeviceManager_IncompatibleFileMessage = "Selected firmware file is not compatible with this reader hardware. Please select the appropriate file.";
        private static string DeviceManager_MissingPartNumberMessage = "Connected reader does not have correct PCBA part number information.";
        private static string DeviceManager_MissingFirmvareVersionMessage = "Connected reader does not have correct firmware version information.";

        /// <summary>
        /// MinValue precedes every real timestamp, so any elapsed-time comparison against it sees
        /// the longest possible gap.
        /// </summary>
        private static DateTime DeviceManager_LastTimeUpdatesCheck = DateTime.MinValue;

        private static tFirmwareUpdatesDownloader DeviceManager_UpdatesDownloader = new tFirmwareUpdatesDownloader();

        /// <summary>
        /// Twelve separate instances, one per slot, so editing one node's values never changes
        /// another; every slot starts from the same constructor defaults.
        /// </summary>
        private static tNodeSettings[] NodeSettings = new tNodeSettings[12]
        {
            new tNodeSettings(), 
            new tNodeSettings(), 
            new tNodeSettings(), 
            new tNodeSettings(), 
            new tNodeSettings(),
            new tNodeSettings(),
            new tNodeSettings(),
            new tNodeSettings(),
            new tNodeSettings(),
            new tNodeSettings(), 
            new tNodeSettings(),
            new tNodeSettings()
        };

        /// <summary>
        /// Mutable per-node settings holder with public fields and no validation; the constructor
        /// supplies the starting values.
        /// </summary>
        public class tNodeSettings
        {
            public int ExciterVoltage;
            public int TargetPhase;
            public int Deviation;
            public int VTTLevel;
            public int UniqueDelay;
            public tNodeSettings()
            {
                ExciterVoltage = 1;
                TargetPhase = 390;
                Deviation = 10;
                VTTLevel = 128;
                UniqueDelay = 60;
            }
        }

        /// <summary>
        /// Six antenna slots, each a separate instance built by its own constructor.
        /// </summary>
        private static tAntennaSettings[] AntennaSettings = new tAntennaSettings[6]
        {
                new tAntennaSettings(), 
                new tAntennaSettings(), 
                new tAntennaSettings(), 
                new tAntennaSettings(), 
                new tAntennaSettings(), 
                new tAntennaSettings()
        };

        /// <summary>
        /// Cast to int and used as the index into the tReader lookup arrays (type names,
        /// column-visibility flags), so its value must stay within those arrays' bounds.
        /// </summary>
        public static tReader.ReaderType CurrentReader = tReader.ReaderType.HPR;

        private static tDownloadSortItem.SortItem DownloadListSortItem = tDownloadSortItem.SortItem.SI_NONE;

        /// <summary>
        /// Standard local serial port.
        /// </summary>
        public static SerialPort ASerialPort = new SerialPort();
        /// <summary>
        /// Tracks whether ASerialPort has been opened by this program; it is set independently of
        /// the port's own state.
        /// </summary>
        public static bool F_SerialOpened = false;
        private static bool F_ComPortsStopping = false;

        /// <summary>
        /// TCP communication port.
        /// </summary>
        public static tTCPPortParameters TCPParameters = new tTCPPortParameters();
        /// <summary>
        /// Single shared instance, created once when the class is first used.
        /// </summary>
        private static TLantronix Lantronix = new TLantronix();

        public static bool F_CommToAppProg = false;
        public static bool F_EnableVelnoriaLowLevelProtocol = false;
        public static bool F_EnableAgridentBytesProtocol = false;

        /// <summary>
        /// Carries a flag across receive calls, so it must persist between calls rather than being
        /// local.
        /// </summary>
        private static bool LastByteCR = false;
        /// <summary>
        /// Fixed 256-byte scratch buffer shared by every caller of the class.
        /// </summary>
        private static byte[] SendKeyBuf = new byte[256];

        public static USBHIDDevice HIDDevice = null;
        public static bool F_HIDConnected = false;
        private static StringBuilder hid_sb = new StringBuilder();

        /// <summary>
        /// RecBuilder accumulates text in progress; RecCollection is a thread-safe FIFO, so receive
        /// threads can enqueue complete strings while the UI thread dequeues them in arrival order.
        /// </summary>
        public static StringBuilder RecBuilder = new StringBuilder();
        public static ConcurrentQueue<string> RecCollection = new ConcurrentQueue<string>();

        /// <summary>
        /// Thread-safe FIFO for raw byte frames, kept apart from the text queue so low-level
        /// protocol data is never mixed with line-based text.
        /// </summary>
        public static ConcurrentQueue<byte[]> LowLevelRecCollection = new ConcurrentQueue<byte[]>();
        private static tCommProtocolClass CommProtocolClass = new tCommProtocolClass();

        /// <summary>
        /// Set only after a classic or BLE connection completes in DoStartBluetooth; while true, a
        /// second connection attempt is refused.
        /// </summary>
        public static bool F_BT_Opened = false;
        private static String BT_Name = String.Empty;
        private static String BT_FullName = String.Empty;
        /// <summary>
        /// Hold the classic Bluetooth client and device handed over from FormBluetooth; they stay
        /// null until a classic connection succeeds.
        /// </summary>
        public static BluetoothClient BT_Client = null;
        public static BluetoothDeviceInfo BT_Device = null;
        private static ConcurrentQueue<string> BT_Messages = new ConcurrentQueue<string>();
        private static List<BluetoothDeviceInfo> BT_DevicesList = new List<BluetoothDeviceInfo>();

        /// <summary>
        /// Replaced by the dialog's BLE object when a BLE connection succeeds; before each new
        /// dialog the current one is disconnected.
        /// </summary>
        private static CommClass_BLE commClass_BLE = new CommClass_BLE();

        public static tFastUInt64Lookup InternalDownloadList = new tFastUInt64Lookup();

        /// <summary>
        /// Adds each decoded tag in list order through DoAddNewDownloadTag; an empty list adds
        /// nothing.
        /// </summary>
        private void DoProcessTags_NewProtocol(List<tDecodedTag> ATagsList)
        {
            if (ATagsList.Count > 0)
            {
                for (int i = 0; i < ATagsList.Count; i++)
                {
                    DoAddNewDownloadTag(ATagsList[i]);
                }
            }
        }

        /// <summary>
        /// The order matters: stopping clears the active flags first, and duplicates are recounted
        /// before the grid data source is refreshed a second time so the shown rows carry the
        /// updated duplicate marks.
        /// </summary>
        private void DoCompleteDownload_NewProtocol()
        {
            DoStopEraseDownload();
            DoUpdateDownloadDuplicates();
            DoUpdateDownloadDataSource();
            CommStatus = String.Empty;
            DoUpdateStatusBar();
            DoConnectionControl();
        }

        /// <summary>
        /// Columns are reset to the reader type's defaults before any message appears. A cancel
        /// outcome wins over a failure, so a cancelled run never shows ErrorMessage. The database
        /// is saved after the dialog closes in all three outcomes.
        /// </summary>
        private void DoShowResultsDownload_NewProtocol(String ATitle, bool IsCancelled, bool IsSuccess, String ErrorMessage)
        {
            DoUpdateColumnsVisibleByReaderType();
            if (IsCancelled)
            {
                MessageBox.Show("Download cancelled.", ATitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else
            if (!IsSuccess)
            {
                MessageBox.Show(ErrorMessage, ATitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else
            {
                // The counts come from the Downloaded* counters that the download code fills in;
                // "Added to the list" counts only tags that actually entered the list.
                MessageBox.Show("Download complete.                                " + Environment.NewLine + Environment.NewLine +
                    "Downloaded tag IDs:" + Environment.NewLine +
                    "    Total: " + DownloadedTagsCount.ToString() + Environment.NewLine +
                    "    Test Tags: " + DownloadedTestTagsCount.ToString() + Environment.NewLine +
                    "    Duplicates: " + DownloadedDuplicatesCount.ToString() + Environment.NewLine + Environment.NewLine +
                    "Added to the list:" + Environment.NewLine +
                    "    Total: " + DownloadedAddedToListTagsCount.ToString() + Environment.NewLine +
                    "    Test Tags: " + DownloadedAddedToListTestTagsCount.ToString() + Environment.NewLine +
                    "    Duplicates: " + DownloadedAddedToListDuplicatesCount.ToString(), ATitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            DataBaseManager_DoSaveDatabase(true);
        }

        /// <summary>
        /// Clears both the erase and download flags together, so stopping one activity also ends
        /// the other; the grid, status bar and connection controls are then refreshed to match.
        /// </summary>
        private void DoStopEraseDownload()
        {
            F_EraseActive = false;
            F_DownloadActive = false;
            DoUpdateDownloadDataSource();
            CommStatus = String.Empty;
            DoUpdateStatusBar();
            DoConnectionControl();
        }

        /// <summary>
        /// Each reader type has its own reply texts. Prompt lines get an answer byte and completion
        /// lines set F_EraseFinished. Any exception is swallowed, so an unexpected reply leaves the
        /// flags unchanged.
        /// </summary>
        private void DoProcessEraseReceived(String AString)
        {
            try
            {
                switch (CurrentReader)
                {
                    case tReader.ReaderType.HPR:
                        // Contains matching lets the prompt or result appear anywhere in the
                        // received line.
                        if (AString.Contains("Erase these files"))
                        {
                            DoSendByte(Convert.ToByte('y')); // yes
                        }
                        else
                        if (AString.Contains("Erased"))
                        {
                            F_EraseFinished = true;
                        }
                        break;
                    case tReader.ReaderType.HPRLite:
                    case tReader.ReaderType.GPRPlus:
                        // Equals needs an exact match, so the line must arrive without surrounding
                        // whitespace or extra text.
                        if (AString.Equals("Erase entire memory? y/n"))
                        {
                            DoSendByte(Convert.ToByte('y')); // yes
                        }
                        else
                        if (AString.Equals("Entire memory file erased"))
                        {
                            F_EraseFinished = true;
                        }
                        break;
                    case tReader.ReaderType.BPR3001:
                        if (AString.Contains("Erase these files?"))
                        {
                            DoSendByte(Convert.ToByte('y')); // yes
                        }
                        else
                        if (AString.Contains("Entire Memory erased"))
                        {
                            F_EraseFinished = true;
                        }
                        break;
                    case tReader.ReaderType.RS601:
                        // Any line longer than one character that starts with '*' counts as
                        // completion; a lone "*" does not.
                        if ((AString.Length > 1) && (AString[0] == '*'))
                        {
                            F_EraseFinished = true;
                        }
                        break;
                    case tReader.ReaderType.IS1001:
                    case tReader.ReaderType.IS1001MC:
                    case tReader.ReaderType.IS1001MUX:
                    case tReader.ReaderType.BLERM310:
                    case tReader.ReaderType.BLEIS1001:
                    case tReader.ReaderType.BLEASR650:
                    case tReader.ReaderType.BLEALEIS:
                    case tReader.ReaderType.BioProbe:
                        // Completion is tested first, so a line holding "eras", "complete" and a
                        // "%" counts as finished rather than as progress.
                        if (AString.ToLower().Contains("eras") && AString.ToLower().Contains("complete"))
                        {
                            F_EraseFinished = true;
                        }
                        else
                        if (AString.ToLower().Contains("%"))
                        {
                            // A progress line is shown as the status and resets EraseTimer to 200
                            // tenths (20 s), so each progress report extends the erase deadline.
                            CommStatus = AString;
                            DoUpdateStatusBar();
                            DoConnectionControl();
                            EraseTimer = 200;
                        }
                        else
                        if (AString.ToLower().Contains("cancel"))
                        {
                            // Cancel sets both flags, so waiting code sees the erase as over and
                            // can tell it apart from a normal finish.
                            F_EraseFinished = true;
                            F_EraseCanceled = true;
                        }
                        break;
                    case tReader.ReaderType.PocketReader:
                        // Both texts must appear in the same line; the two 'x' bytes are sent 100
                        // ms apart before the erase is marked finished.
                        if (AString.Contains("DELETING...") && AString.Contains("Done"))
                        {
                            // Thread.Sleep blocks whichever thread delivers this reply for the
                            // length of the pause.
                            Thread.Sleep(100);
                            DoSendByte(Convert.ToByte('x')); // x
                            Thread.Sleep(100);
                            DoSendByte(Convert.ToByte('x')); // x                            
                            F_EraseFinished = true;
                        }
                        else
                        if (AString.Contains("Memory: disabled"))
                        {
                            // The disabled and enabled states get different key sequences, so the
                            // reply that comes back decides the next byte sent.
                            DoSendByte(Convert.ToByte('m')); // m
                        }
                        else
                        if (AString.Contains("Memory: enabled"))
                        {
                            DoSendByte(Convert.ToByte('e')); // e
                            Thread.Sleep(100);
                            DoSendByte(Convert.ToByte('y')); // y
                        }
                        break;
                }
            }
            catch
            {
                ;
            }
        }

        /// <summary>
        /// Threads are stopped and the finish flags reset before anything is sent, so replies from
        /// an earlier run cannot mark this erase done. The erase proceeds only if F_EraseActive is
        /// true after the confirmation switch. The reader types handled by DeviceManager_* helpers
        /// rely on those helpers for that flag.
        /// </summary>
        private void DoEraseReaderMemory() //  CurrentReader
        {
            DoStopThreads();

            F_EraseFinished = false;
            F_EraseCanceled = false;

            switch (CurrentReader)
            {
                case tReader.ReaderType.HPR:
                    DeviceManager_HPRPlus_EraseEntireMemory();
                    break;
                case tReader.ReaderType.PocketReader:
                    DeviceManager_PocketReader_EraseEntireMemory();
                    break;
                case tReader.ReaderType.HPRLite:
                case tReader.ReaderType.GPRPlus:
                case tReader.ReaderType.RS601:
                    // Button2 makes "No" the default, so pressing Enter does not erase memory.
                    if (MessageBox.Show("All records in " + tReader.ReaderTypeStr[(int)CurrentReader] + " reader memory will be lost.\r\n" +
                                        "Do you want to erase reader memory?",
                                        "Erase Reader Memory", MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
                                        MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {
                        F_EraseActive = true;
                    }
                    break;
                case tReader.ReaderType.IS1001:
                    DeviceManager_IS1001Reader_EraseEntireMemory();
                    break;
                case tReader.ReaderType.IS1001MUX:
                    DeviceManager_IS1001MUX_EraseEntireMemory();
                    break;
                case tReader.ReaderType.BPR3001:
                    DeviceManager_BPR3001Reader_EraseEntireMemory();
                    break;
                case tReader.ReaderType.IS1001MC:
                    DeviceManager_IS1001MC_EraseEntireMemory();
                    break;
                case tReader.ReaderType.BLERM310:
                case tReader.ReaderType.BLEIS1001:
                case tReader.ReaderType.BLEASR650:
                case tReader.ReaderType.BLEALEIS:
                    if (MessageBox.Show("All records in BLE Data Logger memory will be lost.\r\n" +
                                        "Do you want to erase BLE Data Logger memory?",
                                        "Erase Logger Memory", MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
                                        MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {
                        F_EraseActive = true;
                    }
                    break;
                case tReader.ReaderType.BioProbe:
                    if (MessageBox.Show("All records in Bio Probe Board memory will be lost.\r\n" +
                                        "Do you want to erase Bio Probe Board memory?",
                                        "Erase Bio Probe Board Memory", MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
                                        MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {
                        F_EraseActive = true;
                    }
                    break;
                // Unsupported reader types only get a message; F_EraseActive is not set here.
                default:
                    MessageBox.Show("Selected device does not support memory operations", "Erase Reader Memory", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    break;
            }

            if (F_EraseActive)
            {
                CancellationTokenSource cts = new CancellationTokenSource();
                switch (CurrentReader)
                {
                    case tReader.ReaderType.HPR:
                        F_EraseActive = true;
                        DoSendString("FEA\r\n"); // y = primary files, FEA = both primary and secondary
                        // 200 tenths of a second gives a 20 s deadline.
                        EraseTimer = 200; // timer in 1/10 s
                        break;
                    case tReader.ReaderType.HPRLite:
                    case tReader.ReaderType.GPRPlus:
                        F_EraseActive = true;
                        DoSendString("\r\nfea\r\n"); // empty memory and tag list files
                        EraseTimer = 200; // timer in 1/10 s
                        break;
                    case tReader.ReaderType.RS601:
                        F_EraseActive = true;
                        DoSendString("C\r\n\r\n"); // empty memory and tag list files
                        EraseTimer = 200; // timer in 1/10 s
                        break;
                    case tReader.ReaderType.BPR3001:
                        DoSendString("MEE\r\n"); // empty memory and tag list files
                        EraseTimer = 200; // timer in 1/10 s
                        break;
                    case tReader.ReaderType.IS1001:
                    case tReader.ReaderType.IS1001MC:
                    case tReader.ReaderType.IS1001MUX:
                    case tReader.ReaderType.BLERM310:
                    case tReader.ReaderType.BLEIS1001:
                    case tReader.ReaderType.BLEASR650:
                    case tReader.ReaderType.BLEALEIS:
                    case tReader.ReaderType.BioProbe:
                        F_EraseActive = true;
                        // Two commands are sent 100 ms apart, each followed by a "Y" confirmation
                        // line.
                        DoSendString("MFE\r\nY\r\n"); // erase flash memory on receiver 1
                        Thread.Sleep(100);
                        DoSendString("MEE\r\nY\r\n"); // erase flash memory on receiver 2
                        EraseTimer = 200; // timer in 1/10 s
                        break;
                    case tReader.ReaderType.PocketReader:
                        F_EraseActive = true;
                        // The Pocket reader sequence runs on its own thread, so the UI thread can
                        // go on to show the progress dialog.
                        threadStartErasePocket = new Thread(Thread_StartErasePocket);
                        threadStartErasePocket.Start();
                        // 70 tenths gives the Pocket reader a 7 s deadline instead of 20 s.
                        EraseTimer = 70; // timer in 1/10 s
                        break;
                }

                // The task gets the token source and this form; it is only started after the
                // progress form exists.
                var task = new AsyncEraseTags(cts, this);
                // Used as is only for reader types missing from the switch below; every listed
                // type overwrites it.
                String ProcessMessage = "Erasing Memory";
                DoUpdateStatusBar();
                DoConnectionControl();

                switch (CurrentReader)
                {
                    case tReader.ReaderType.HPR:
                    case tReader.ReaderType.HPRLite:
                    case tReader.ReaderType.GPRPlus:
                    case tReader.ReaderType.BPR3001:
                    case tReader.ReaderType.RS601:
                    case tReader.ReaderType.IS1001:
                    case tReader.ReaderType.IS1001MC:
                    case tReader.ReaderType.IS1001MUX:
                    case tReader.ReaderType.PocketReader:
                        // The display name comes from tReader.ReaderTypeStr indexed by the reader
                        // type, e.g. "Erasing " + name + " memory".
                        ProcessMessage = ("Erasing " + tReader.ReaderTypeStr[(int)CurrentReader] + " memory"); 
                        break;
                    case tReader.ReaderType.BLERM310:
                    case tReader.ReaderType.BLEIS1001:
                    case tReader.ReaderType.BLEASR650:
                    case tReader.ReaderType.BLEALEIS:
                        ProcessMessage = "Erasing BLE Data Logger memory";
                        break;
                    case tReader.ReaderType.BioProbe:
                        ProcessMessage = "Erasing Bio Probe Board memory";
                        break;
                }
                CommStatus = ProcessMessage;
                // Stored in the shared AProcessForm field so DoCloseProcessForm can close it from
                // elsewhere.
                AProcessForm = new FProcess("Memory Erasing")
                {
                    Message = ProcessMessage
                };

                // The task is started before ShowDialog because ShowDialog blocks this method
                // until the progress form closes.
                Task.Factory.StartNew(task.CreateTask);

                AProcessForm.ShowDialog();
            }
        }


        /// <summary>
        /// The null-conditional call does nothing when no progress form has been created.
        /// </summary>
        private void DoCloseProcessForm()
        {
            AProcessForm?.Close();
        }

        /// <summary>
        /// Kept as a separate entry point that delegates to DoStopEraseDownload.
        /// </summary>
        private void DoFinishEraseDownload()
        {
            DoStopEraseDownload();
        }

        /// <summary>
        /// Open Google Maps tab in web browser for specified GPS coordinates
        /// </summary>
        /// <param name="GPS_Longitude"></param>
        /// <param name="GPS_Latitude"></param>
        private void DoOpenGPSOnMap(decimal GPS_Longitude, decimal GPS_Latitude)
        {
            // Both values must lie in -360..360; anything outside gets an error box. Any
            // exception, such as a failure to start the browser, is swallowed.
            try
            {
                if ((GPS_Latitude >= -360) && (GPS_Latitude <= 360) && (GPS_Longitude >= -360) && (GPS_Longitude <= 360))
                {
                    // The en-US culture forces '.' as the decimal point, so 45.5 never becomes
                    // "45,5", which would break the comma-separated latitude,longitude pair. Note
                    // that latitude is written first even though the parameter list puts longitude
                    // first.
                    String GoogleMapsURL = "https://www.google.com/maps/place//@" + GPS_Latitude.ToString(CultureInfo.CreateSpecificCulture("en-US")) + "," + GPS_Longitude.ToString(CultureInfo.CreateSpecificCulture("en-US")) + ",1000m/data=!3m1!1e3!4m2!3m1!1s0x0:0x0";

                    Process.Start("IExplore.exe", GoogleMapsURL);
                }
                else
                {
                    MessageBox.Show("Missing or invalid GPS coordinates", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            catch
            {
                ;
            }
        }

        /// <summary>
        /// Rebuilds the columns and filter list from the defaults, then unchecks each item whose
        /// text is in the saved '¡'-separated setting. Any exception is swallowed, which leaves
        /// whatever state was reached.
        /// </summary>
        private void DoLoadDownloadColumnsAndFilters()
        {
            try
            {
                DoDownloadInitColumns();
                checkedListBoxDownloadColumnsFilter.Items.Clear();
                checkedListBoxDownloadColumnsFilter.Items.AddRange(tDownloadColumnFilter.DefaultFilters);
                if (checkedListBoxDownloadColumnsFilter.Items.Count > 0)
                {
                    String[] filter_items = null;
                    // A null setting makes Split throw; filter_items then stays null and every
                    // item is left checked.
                    try
                    {
                        filter_items = AppSettings.DownloadColumnsFilter.Split('¡');
                    }
                    catch
                    {
                        filter_items = null;
                    }

                    for (int i = 0; i < checkedListBoxDownloadColumnsFilter.Items.Count; i++)
                    {
                        // Items start checked and are unchecked only on an exact text match. With
                        // an empty setting, Split gives a single empty entry, so every item with
                        // non-empty text stays checked.
                        bool flag_checked = true;
                        if (filter_items != null)
                        {
                            foreach (String filter_item in filter_items)
                            {
                                if (checkedListBoxDownloadColumnsFilter.Items[i].ToString().Equals(filter_item))
                                {
                                    flag_checked = false;
                                    break;
                                }
                            }
                        }
                        checkedListBoxDownloadColumnsFilter.SetItemChecked(i, flag_checked);
                    }

                    // Forces the HEX ID column on whenever the DEC column is off, so at least one
                    // tag-ID column is always shown. This relies on the DefaultFilters order
                    // putting HEX at 5 and DEC at 6.
                    if (!checkedListBoxDownloadColumnsFilter.GetItemChecked(6)) // Filter "DEC"
                    {
                        checkedListBoxDownloadColumnsFilter.SetItemChecked(5, true); // check "HEX"
                    }
                }
                try
                {
                    checkBoxDownloadExportExcelSeparateFiles.Checked = AppSettings.DownloadExportExcelSeparateFiles;
                }
                catch
                {
                    checkBoxDownloadExportExcelSeparateFiles.Checked = false;
                }
            }
            catch
            {
                ;
            }
        }

        /// <summary>
        /// Applies every item's check state to the grid through DoUpdateDownloadColumnVisible, one
        /// index at a time.
        /// </summary>
        private void DoUpdateDownloadAllColumnsVisible()
        {
            if (checkedListBoxDownloadColumnsFilter.Items.Count > 0)
            {
                for (int i = 0; i < checkedListBoxDownloadColumnsFilter.Items.Count; i++)
                {
                    DoUpdateDownloadColumnVisible(i, checkedListBoxDownloadColumnsFilter.GetItemCheckState(i));
                }
            }
        }

        /// <summary>
        /// Overrides the user's choice for reader-dependent columns with per-type flags from
        /// tReader, setting both the checkbox and the grid column so they stay in step. The indexes
        /// must match the DefaultFilters order.
        /// </summary>
        private void DoUpdateColumnsVisibleByReaderType()
        {
            int column_index = 4; // "AntennaID"
            CheckState column_state = tReader.ColumnVisible_AntennaID[(int)CurrentReader] ? CheckState.Checked : CheckState.Unchecked;
            checkedListBoxDownloadColumnsFilter.SetItemCheckState(column_index, column_state);
            DoUpdateDownloadColumnVisible(column_index, column_state);

            column_index = 2; // "SerialNum"
            column_state = tReader.ColumnVisible_SN[(int)CurrentReader] ? CheckState.Checked : CheckState.Unchecked;
            checkedListBoxDownloadColumnsFilter.SetItemCheckState(column_index, column_state);
            DoUpdateDownloadColumnVisible(column_index, column_state);

            column_index = 7; // "Temperature"
            column_state = tReader.ColumnVisible_TemperatureSignal[(int)CurrentReader] ? CheckState.Checked : CheckState.Unchecked;
            checkedListBoxDownloadColumnsFilter.SetItemCheckState(column_index, column_state);
            DoUpdateDownloadColumnVisible(column_index, column_state);

            column_index = 8; // "SignalLevel"
            // Reuses the temperature flag, so Temperature and SignalLevel are always shown or
            // hidden together.
            checkedListBoxDownloadColumnsFilter.SetItemCheckState(column_index, column_state);
            DoUpdateDownloadColumnVisible(column_index, column_state);

            column_index = 10; // "GPS"
            column_state = tReader.ColumnVisible_GPS_FileName[(int)CurrentReader] ? CheckState.Checked : CheckState.Unchecked;
            checkedListBoxDownloadColumnsFilter.SetItemCheckState(column_index, column_state);
            DoUpdateDownloadColumnVisible(column_index, column_state);

            column_index = 11; // "FileName"
            // Reuses the GPS flag, so GPS and FileName always share one visibility state.
            checkedListBoxDownloadColumnsFilter.SetItemCheckState(column_index, column_state);
            DoUpdateDownloadColumnVisible(column_index, column_state);
        }

        /// <summary>
        /// Maps a filter index to grid column names: index 0 controls both scan date and time, and
        /// 1 controls both download date and time. An index outside 0..11 matches nothing and
        /// changes no column.
        /// </summary>
        private void DoUpdateDownloadColumnVisible(int AIndex, CheckState ANewState)
        {
            foreach (DataGridViewColumn column in dataGridViewDownload.Columns)
            {
                if (AIndex == 0)
                {
                    if (column.Name.Equals("ScanDate") || column.Name.Equals("ScanTime"))
                    {
                        column.Visible = (ANewState == CheckState.Checked);
                    }
                }
                if (AIndex == 1)
                {
                    if (column.Name.Equals("DownloadDate") || column.Name.Equals("DownloadTime"))
                    {
                        column.Visible = (ANewState == CheckState.Checked);
                    }
                }
                if (AIndex == 2)
                {
                    if (column.Name.Equals("SerialNum"))
                    {
                        column.Visible = (ANewState == CheckState.Checked);
                    }
                }
                if (AIndex == 3)
                {
                    if (column.Name.Equals("ReaderID"))
                    {
                        column.Visible = (ANewState == CheckState.Checked);
                    }
                }
                if (AIndex == 4)
                {
                    if (column.Name.Equals("AntennaID"))
                    {
                        column.Visible = (ANewState == CheckState.Checked);
                    }
                }
                if (AIndex == 5)
                {
                    if (column.Name.Equals("HEXTagID"))
                    {
                        column.Visible = (ANewState == CheckState.Checked);
                    }
                }
                if (AIndex == 6)
                {
                    if (column.Name.Equals("DECTagID"))
                    {
                        column.Visible = (ANewState == CheckState.Checked);
                    }
                }
                if (AIndex == 7)
                {
                    if (column.Name.Equals("Temperature"))
                    {
                        column.Visible = (ANewState == CheckState.Checked);
                    }
                }
                if (AIndex == 8)
                {
                    if (column.Name.Equals("SignalLevel"))
                    {
                        column.Visible = (ANewState == CheckState.Checked);
                    }
                }
                if (AIndex == 9)
                {
                    if (column.Name.Equals("IsDuplicate"))
                    {
                        column.Visible = (ANewState == CheckState.Checked);
                    }
                }
                if (AIndex == 10)
                {
                    // Contains rather than Equals, so every column whose name holds "GPS" follows
                    // this one checkbox.
                    if (column.Name.Contains("GPS"))
                    {
                        column.Visible = (ANewState == CheckState.Checked);
                    }
                }
                if (AIndex == 11)
                {
                    if (column.Name.Equals("FileName"))
                    {
                        column.Visible = (ANewState == CheckState.Checked);
                    }
                }
            }
        }

        /// <summary>
        /// Saves the texts of the unchecked items joined by '¡', with no leading or trailing
        /// separator; unchecked items "A" and "B" become "A¡B". DoLoadDownloadColumnsAndFilters
        /// reads that same format back.
        /// </summary>
        private void DoWriteDownloadFiltersToSettings()
        {
            string filter_items = String.Empty;
            try
            {
                if (checkedListBoxDownloadColumnsFilter.Items.Count > 0)
                {
                    for (int i = 0; i < checkedListBoxDownloadColumnsFilter.Items.Count; i++)
                    {
                        if (!checkedListBoxDownloadColumnsFilter.GetItemChecked(i))
                        {
                            if (filter_items.Length > 0)
                                filter_items += '¡';

                            filter_items += checkedListBoxDownloadColumnsFilter.Items[i].ToString();
                        }
                    }
                }
            }
            catch
            {
                // On an exception an empty setting is saved, so every column starts checked on the
                // next load.
                filter_items = String.Empty;
            }

            AppSettings.DownloadColumnsFilter = filter_items;
        }

        #region ===================================================================== Bluetooth ===

        private void DoStartBluetooth()
        {
            /*
            The behaviour is undefined if no (Bluetooth radio is OFF) radio is available. 
            Currently it is possible that it will report 0 radios on a PC which does have 
            a functioning radio. Likely for that 0-radio behaviour it will return null, 
            thus that code-snippet above should work how you expect.
            */
            try
            {
                // Creating and disposing a client serves only as a probe: if construction throws,
                // the radio is treated as off and nothing else runs.
                var btClient = new BluetoothClient();
                btClient.Dispose();
            }
            catch
            {
                MessageBox.Show("Bluetooth radio is turned off or not available", "Bluetooth", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            if (F_BT_Opened)
            {
                MessageBox.Show("Another Bluetooth connection is currently open", "Bluetooth", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            // Any existing BLE link is dropped before the selection dialog opens, so only one
            // connection can be live afterwards.
            if (commClass_BLE != null)
            {
                commClass_BLE.DoDisconnect();
            }

            FormBluetooth FBT = new FormBluetooth();
            DialogResult BTResult = FBT.ShowDialog();
            if (BTResult == DialogResult.OK)
            {
                try
                {
                    // A classic client is checked first; BLE is used only when there is no classic
                    // connection.
                    if (FBT.F_BT_Opened && FBT.BT_Client != null)
                    {
                        // The current connection is stopped and given 200 ms before the new client
                        // is adopted.
                        DoStop();
                        Thread.Sleep(200);

                        BT_Device = FBT.BT_Device;
                        BT_Client = FBT.BT_Client;
                        BT_Name = FBT.BT_Device.DeviceName;
                        string AAddressStr = FBT.BT_Device.DeviceAddress.ToString();
                        // Each big-endian address byte becomes two hex digits joined by dots, e.g.
                        // 00 1A 7D DA 71 13 gives "[00.1A.7D.DA.71.13]".
                        String[] AAddressByte = FBT.BT_Device.DeviceAddress.ToByteArrayBigEndian().Select(x => x.ToString("X2")).ToArray();
                        String AAddressStrFmt = "[" + String.Join(".", AAddressByte) + "]";
                        String BTFullName = BT_Name + " " + AAddressStrFmt;

                        // The port lookup runs as a callback, and the form's state is updated only
                        // inside it, so F_BT_Opened stays false until the callback runs.
                        DoGetCommPortManagementObjects((List<ManagementBaseObject> ports) =>
                        {
                            try
                            {
                                String btID = "Standard Serial over Bluetooth link";
                                // A port matches when its DeviceID holds the plain address string
                                // and its description is the standard Bluetooth serial text.
                                // Removing that text and the parentheses from a caption like
                                // "Standard Serial over Bluetooth link (COM5)" leaves "COM5".
                                var coms = ports.Where(x => x["DeviceID"].ToString().Contains(AAddressStr) && x["Description"].ToString().Equals(btID) && x["Caption"].ToString().Contains(btID))
                                    .Select(x => x["Caption"].ToString().Replace(btID, "").Replace("(", "").Replace(")", "").Trim()).ToList();

                                // The COM name is added only when exactly one port matches; with
                                // zero or several matches the name stays as device name plus
                                // address.
                                if ((coms != null) && (coms.Count == 1))
                                {
                                    var com = coms[0];
                                    if (com.Contains("COM"))
                                    {
                                        BTFullName = com + " " + BT_Name + " " + AAddressStrFmt;
                                    }
                                }
                            }
                            catch
                            {
                                // Lookup errors are ignored, so the connection is still marked
                                // open under the name built so far.
                                ;
                            }

                            // Invoke runs the updates on the UI thread whatever thread the
                            // callback uses. The open flag and controls are updated in a separate
                            // call before DeviceManager_DoUponConnection runs.
                            this.Invoke((MethodInvoker)delegate
                            {
                                BT_FullName = BTFullName;
                                F_BT_Opened = true;
                                DoConnectionControl();
                            });
                            this.Invoke((MethodInvoker)delegate
                            {
                                DeviceManager_DoUponConnection();
                            });
                        });
                    }
                    else if (FBT.commClass_BLE != null && FBT.commClass_BLE.IsConnected)
                    {
                        // The BLE path adopts the dialog's already-connected object and updates
                        // state directly on the UI thread, with no port lookup.
                        commClass_BLE = FBT.commClass_BLE;
                        BT_FullName = FBT.BLE_FullName;
                        F_BT_Opened = true;
                        DoConnectionControl();
                        DeviceManager_DoUponConnection();
                    }
                }
                catch
                {
                    // Any exception while adopting the connection ends in this message; the flags
                    // set before the exception are not rolled back.
                    MessageBox.Show("Unable to open communication port to selected Bluetooth device", "Connection To Bluetooth Device", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        #endregion ================================================================== Bluetooth ===

        /// <summary>
        /// Start at -1, a value no non-negative page index or offset can equal, and at SI_NONE for
        /// the sort, marking that no page has been shown yet.
        /// </summary>
        private static int DoUpdateDownloadDataSource_PageNumber = -1;
        private static int DoUpdateDownloadDataSource_LastOffset = -1;
        private static int DoUpdateDownloadDataSource_LastLast = -1;
        private static tDownloadSortItem.SortItem DoUpdateDownloadDataSource_LastSort = tDownloadSortItem.SortItem.SI_NONE;
        private static bool F_SuspendDownloadNavigatorEvents = false;

        /// <summary>
        /// A Mutex is owned by the thread that acquires it, so the same thread must release it.
        /// </summary>
        private static Mutex mutexComRefresh = new Mutex();
        public static bool IsComRefreshAllowed = false;

        /// <summary>
        /// Builds a fixed set of sample users, locations, animals and events in memory and
        /// serializes it to XML. Errors of any kind, such as a missing drive, are shown in a
        /// message box.
        /// </summary>
        private void DoExportXML()
        {
            try
            {
                tPigSenseDatabase PigSenseDatabase = new tPigSenseDatabase();
                PigSenseDatabase.Users = new tUser[1];
                PigSenseDatabase.Users[0] = new tUser()
                {
                    Name = "John Smith",
                    Title = "Farm Manager",
                    Login = "jsmith",
                    PassHash = "KJIYIuy78ijk7tyIUYT*&T8uiYGIu7t^R"
                };

                PigSenseDatabase.Locations = new tLocation[2];
                PigSenseDatabase.Locations[0] = new tLocation()
                {
                    Barn = "Main Barn",
                    Room = "Entry Point",
                    EID = "952.00347F4A92",
                    VID = "Pan 1",
                    Name = "Pan 1 On West Side"
                };
                PigSenseDatabase.Locations[1] = new tLocation()
                {
                    Barn = "Main Barn",
                    Room = "Entry Point",
                    EID = "952.00347F4845",
                    VID = "Pan 2",
                    Name = "Pan 2 On East Side"
                };

                PigSenseDatabase.Animals = new tAnimal[2];
                PigSenseDatabase.Animals[0] = new tAnimal()
                {
                    EID = "952.000447DF53",
                    VID = "SP002650"
                };
                PigSenseDatabase.Animals[1] = new tAnimal()
                {
                    EID = "952.000447D632",
                    VID = "SP002647"
                };

                // Events refer to other records by the GUID values read from objects built above,
                // so those objects must exist before the events are created.
                PigSenseDatabase.Events = new tEvent[3];
                PigSenseDatabase.Events[0] = new tEvent()
                {
                    UserGUID = PigSenseDatabase.Users[0].GUID,
                    AnimalGUID = PigSenseDatabase.Animals[0].GUID,
                    LocationGUID = PigSenseDatabase.Locations[0].GUID,
                    EventCode = 0,
                    EventDetails = "Entering New Animal To Pan 1",
                };
                PigSenseDatabase.Events[1] = new tEvent()
                {
                    UserGUID = PigSenseDatabase.Users[0].GUID,
                    AnimalGUID = PigSenseDatabase.Animals[0].GUID,
                    LocationGUID = PigSenseDatabase.Locations[1].GUID,
                    EventCode = 0,
                    EventDetails = "Moving To Pan 2",
                };
                PigSenseDatabase.Events[2] = new tEvent()
                {
                    UserGUID = PigSenseDatabase.Users[0].GUID,
                    AnimalGUID = PigSenseDatabase.Animals[1].GUID,
                    LocationGUID = PigSenseDatabase.Locations[0].GUID,
                    EventCode = 0,
                    EventDetails = "Entering New Animal To Pan 1",
                };

                DirectoryInfo FolderInfo;
                XmlSerializerNamespaces XmlNameSpaces;
                XmlSerializer XMLSer;

                // The folder is a fixed path on drive D and is created if missing.
                String FolderName = "D:" + Path.DirectorySeparatorChar + "ExportXML";

                FolderInfo = new DirectoryInfo(FolderName);
                if (!FolderInfo.Exists)
                {
                    FolderInfo.Create();
                }

                String FileName = FolderName + Path.DirectorySeparatorChar + "PigSense.xml";

                XmlNameSpaces = new XmlSerializerNamespaces();
                XMLSer = new XmlSerializer(typeof(tPigSenseDatabase));
                // Adds a namespace prefix so the serializer writes that prefix and URI on the root
                // element.
                XmlNameSpaces.Add("Merck", "Merck.PigSense");
                // Passing false overwrites any existing file instead of appending to it.
                using (StreamWriter XMLWriter = new StreamWriter(FileName, false))
                {
                    XMLSer.Serialize(XMLWriter, PigSenseDatabase, XmlNameSpaces);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Error serializing:\r\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
    }
}
