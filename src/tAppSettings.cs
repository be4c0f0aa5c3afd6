/*
 * Holds the application's user settings: date style, capture folder, serial and TCP connection
 * options, terminal font, live diagnostics options, download grid options and window geometry. The
 * constructor fills in defaults, and CopyFrom copies every instance field from another object.
 * FirmwareUpdatesURL stores nothing on the instance and instead reads and writes static state in
 * tFirmwareUpdatesDownloader, so every tAppSettings object sees the same value.
 */
using System;
using System.Windows.Forms;
using System.IO.Ports;
using System.Drawing;

namespace DeviceMan
    {
    public class tAppSettings
        {
        public enum tDateFormat
            {
            MDY,        // Month/Day/Year
            DMY,        // Day/Month/Year
            ISO,        // ISO 8601
            COUNT
            }
        /// <summary>
        /// The array has three entries because COUNT, whose value is 3, only marks the number of
        /// real styles and has no label.
        /// </summary>
        public static string[] DateFormatStr = { "MM/DD/YYYY", "DD/MM/YYYY", "ISO 8601" };  //tDateFormat must match that order

        public int Reader_Index;
        /// <summary>
        /// Kept as an int rather than the enum. FormatCell_Download compares it with cast
        /// tDateFormat values, so a number outside 0–2 makes dates show blank.
        /// </summary>
        public int DateFormat;
        public string CaptureFilePath;
        public bool DisplayRawCommunication;

        public string ComPort_Name;
        public int ComSpeed_Index;
        public Parity ComPortParity;
        public int ComPortDataBits;
        public StopBits ComPortStopBits;
        public Handshake ComPortHandshake;
        public bool F_DTREnabled;
        public bool F_RTSEnabled;
        public bool F_SendLE;		        // Send Line Ending after pressing Enter
        public bool F_EchoLocal;	        // Echo chars locally

        public string IPAddress;
        public int PortNumber;
        public bool TCPPasswordEnabled;
        public string TCPPassword;
        public bool TCPPortAES256Enabled;
        /// <summary>
        /// The four 64-bit fields together hold 256 bits, copied one by one in CopyFrom.
        /// </summary>
        public ulong AES256Key1;
        public ulong AES256Key2;
        public ulong AES256Key3;
        public ulong AES256Key4;

        public String TerminalFontName;
        public float TerminalFontSize;
        public FontStyle TerminalFontStyle;
        public GraphicsUnit TerminalFongGraphUnit;
        public Byte TerminalFontGdiSet;
        public Boolean TerminalFontGdiVertical;

        public tLiveDiagsSettings LiveDiagsSettings;

        // Download
        public String DownloadColumnsFilter;				// Download Grid Colums Filter (Visible/Not Visible)
        public bool DownloadExportExcelSeparateFiles;		// Export Excel Separate Files checkbox

        // Main Form size/position
        public Size MainFormSize;
        public Boolean IsMaximized;

        // Diag Form size/position
        public Size DiagsFormSize;
        public Boolean DiagsMaximized;

        public bool SyncReaderDateTimeUponConnection;

        /// <summary>
        /// Where the firmware catalogue and its update zips are fetched from; the maker's server
        /// unless the settings file names another, such as a local HTTP server. Loading the
        /// settings points tFirmwareUpdatesDownloader at it.
        /// </summary>
        public string FirmwareUpdatesURL
            {
            // Reads the static Uri, so the text is Uri.ToString's form of the address and not
            // necessarily the exact string that was set.
            get { return tFirmwareUpdatesDownloader.UpdatesURL.ToString(); }
            // new Uri throws on null or on a string that is not an absolute URI. The same Uri
            // object is assigned to both UpdateCatalogURL and UpdatesURL, so setting this property
            // always keeps the two equal.
            set { tFirmwareUpdatesDownloader.UpdateCatalogURL = tFirmwareUpdatesDownloader.UpdatesURL = new Uri(value); }
            }

        /// <summary>
        /// Defaults used when no saved settings replace them; a new instance also creates its own
        /// tLiveDiagsSettings.
        /// </summary>
        public tAppSettings()
            {
            Reader_Index = 0;
            DateFormat = (int)tDateFormat.MDY;
            // Resolved for the current user at construction time, so the default follows whoever
            // runs the program.
            CaptureFilePath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);

            DisplayRawCommunication = false;
            ComPort_Name = string.Empty;
            // ComSpeed_Index is a position in a speed list, not a speed, so 9 only has meaning
            // against that list.
            ComSpeed_Index = 9;
            ComPortParity = Parity.None;
            ComPortDataBits = 8;
            ComPortStopBits = StopBits.One;
            ComPortHandshake = Handshake.None;
			F_DTREnabled = false;
			F_RTSEnabled = false;
			F_SendLE = false;		    
			F_EchoLocal = false;	        

            IPAddress = string.Empty;
            PortNumber = 10001;
            TCPPasswordEnabled = false;
            TCPPassword = "";
            TCPPortAES256Enabled = false;
            AES256Key1 = 0;
            AES256Key2 = 0;
            AES256Key3 = 0;
            AES256Key4 = 0;

            TerminalFontName = "Courier New";					// Terminal Font Name
            TerminalFontSize = 10;								// Terminal Font Size
            TerminalFontStyle = FontStyle.Regular;              // Terminal Font Style
            TerminalFongGraphUnit = GraphicsUnit.Point;         // Terminal Units
            TerminalFontGdiSet = 0;                             // Terminal GdiSet
            TerminalFontGdiVertical = false;					// Terminal GdiVertical

            LiveDiagsSettings = new tLiveDiagsSettings();

            DownloadColumnsFilter = string.Empty;
            DownloadExportExcelSeparateFiles = false;

            MainFormSize = new Size(1200, 860);
            IsMaximized = false;

            DiagsFormSize = new Size(1200, 860);
            DiagsMaximized = false;

            SyncReaderDateTimeUponConnection = true;
            }

        /// <summary>
        /// A null SourceSettings throws on the first read. FirmwareUpdatesURL is not copied,
        /// because it has no per-instance storage.
        /// </summary>
        public void CopyFrom(tAppSettings SourceSettings)
            {
            Reader_Index = SourceSettings.Reader_Index;;
            DateFormat = SourceSettings.DateFormat;
            CaptureFilePath = SourceSettings.CaptureFilePath;
            DisplayRawCommunication = SourceSettings.DisplayRawCommunication;

            ComPort_Name = SourceSettings.ComPort_Name;
            ComSpeed_Index = SourceSettings.ComSpeed_Index;
            ComPortParity = SourceSettings.ComPortParity;
            ComPortDataBits = SourceSettings.ComPortDataBits;
            ComPortStopBits = SourceSettings.ComPortStopBits;
            ComPortHandshake = SourceSettings.ComPortHandshake;
            F_DTREnabled = SourceSettings.F_DTREnabled;
            F_RTSEnabled = SourceSettings.F_RTSEnabled;
            F_SendLE = SourceSettings.F_SendLE;
            F_EchoLocal = SourceSettings.F_EchoLocal;

            IPAddress = SourceSettings.IPAddress;
            PortNumber = SourceSettings.PortNumber;
            TCPPasswordEnabled = SourceSettings.TCPPasswordEnabled;
            TCPPassword = SourceSettings.TCPPassword;
            TCPPortAES256Enabled = SourceSettings.TCPPortAES256Enabled;
            AES256Key1 = SourceSettings.AES256Key1;
            AES256Key2 = SourceSettings.AES256Key2;
            AES256Key3 = SourceSettings.AES256Key3;
            AES256Key4 = SourceSettings.AES256Key4;

            TerminalFontName = SourceSettings.TerminalFontName;
            TerminalFontSize = SourceSettings.TerminalFontSize;
            TerminalFontStyle = SourceSettings.TerminalFontStyle;
            TerminalFongGraphUnit = SourceSettings.TerminalFongGraphUnit;
            TerminalFontGdiSet = SourceSettings.TerminalFontGdiSet;
            TerminalFontGdiVertical = SourceSettings.TerminalFontGdiVertical;

            // Only the reference is assigned, so no new tLiveDiagsSettings is created here.
            LiveDiagsSettings = SourceSettings.LiveDiagsSettings;

            DownloadColumnsFilter = SourceSettings.DownloadColumnsFilter;
            DownloadExportExcelSeparateFiles = SourceSettings.DownloadExportExcelSeparateFiles;
            MainFormSize = SourceSettings.MainFormSize;
            IsMaximized = SourceSettings.IsMaximized;
            DiagsFormSize = SourceSettings.DiagsFormSize;
            DiagsMaximized = SourceSettings.DiagsMaximized;
            SyncReaderDateTimeUponConnection = SourceSettings.SyncReaderDateTimeUponConnection;
            }
        }
    }
