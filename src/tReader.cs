using System;

namespace DeviceMan
    {
    /// <summary>
    /// The reader models the user can pick, and what each of them supports. Every array here is
    /// indexed by the ReaderType value, which is also the reader combo box index and the index of
    /// the reader's Device Control panel (MainForm.DeviceManager.cs), so all arrays hold one entry
    /// per model in enum order.
    /// </summary>
    public static class tReader
        {
        public enum ReaderType
            {
            HPR,
            HPRLite,
            GPRPlus,
            BPR3001,
            RS601,
            IS1001,
            IS1001MC,
            IS1001MUX,
            PocketReader,
            BLERM310,
            BLEIS1001,
            BLEASR650,
            BLEALEIS,
            USBLoggerIS1001,
            MeasuringBoard,
            BioProbe,
            Generic
            }

        /// <summary>
        /// Combo box items, panel Tags and panel titles; the captions of the designer's Device
        /// Control tab pages.
        /// </summary>
        public static string[] ReaderTypeStr =
            {
            "HPR",
            "HPR Lite",
            "GPR Plus",
            "BPR 3001",
            "RS601",
            "IS1001",
            "IS1001-MC",
            "IS1001-MUX",
            "Pocket",
            "BLE_RM310",
            "BLE_IS1001",
            "BLE_ASR650",
            "BLE_ALEIS",
            "USB Data Logger",
            "Fish Measuring Board",
            "BioProbe",
            "Generic"
            };

        /// <summary>
        /// Speed selected when the reader is picked, and the fixed speed of the readers whose speed
        /// cannot be changed.
        /// </summary>
        public static tCommSpeed.CommSpeed[] DefaultSerialSpeed =
            {
            tCommSpeed.CommSpeed.CS_115200,     // HPR
            tCommSpeed.CommSpeed.CS_115200,     // HPRLite
            tCommSpeed.CommSpeed.CS_115200,     // GPRPlus
            tCommSpeed.CommSpeed.CS_115200,     // BPR3001
            tCommSpeed.CommSpeed.CS_115200,     // RS601
            tCommSpeed.CommSpeed.CS_115200,     // IS1001
            tCommSpeed.CommSpeed.CS_115200,     // IS1001MC
            tCommSpeed.CommSpeed.CS_115200,     // IS1001MUX
            tCommSpeed.CommSpeed.CS_115200,     // PocketReader
            tCommSpeed.CommSpeed.CS_115200,     // BLERM310
            tCommSpeed.CommSpeed.CS_115200,     // BLEIS1001
            tCommSpeed.CommSpeed.CS_115200,     // BLEASR650
            tCommSpeed.CommSpeed.CS_115200,     // BLEALEIS
            tCommSpeed.CommSpeed.CS_115200,     // USBLoggerIS1001
            tCommSpeed.CommSpeed.CS_115200,     // MeasuringBoard
            tCommSpeed.CommSpeed.CS_115200,     // BioProbe
            tCommSpeed.CommSpeed.CS_115200      // Generic
            };

        /// <summary>
        /// The user may pick another speed only for readers whose line speed is a reader setting
        /// (RS601 bit rate, IS1001 family transfer rate) and for a generic device.
        /// </summary>
        public static bool[] SerialSpeedEnabled =
            {
            false,      // HPR
            false,      // HPRLite
            false,      // GPRPlus
            false,      // BPR3001
            true,       // RS601
            true,       // IS1001
            true,       // IS1001MC
            true,       // IS1001MUX
            false,      // PocketReader
            false,      // BLERM310
            false,      // BLEIS1001
            false,      // BLEASR650
            false,      // BLEALEIS
            false,      // USBLoggerIS1001
            false,      // MeasuringBoard
            false,      // BioProbe
            true        // Generic
            };

        /// <summary>
        /// TCP/IP connection fields shown: the IS1001 family sits behind serial-to-Ethernet servers
        /// (network mode, gateway, local and network ports).
        /// </summary>
        public static bool[] EthernetAllowed =
            {
            false,      // HPR
            false,      // HPRLite
            false,      // GPRPlus
            false,      // BPR3001
            false,      // RS601
            true,       // IS1001
            true,       // IS1001MC
            true,       // IS1001MUX
            false,      // PocketReader
            false,      // BLERM310
            false,      // BLEIS1001
            false,      // BLEASR650
            false,      // BLEALEIS
            false,      // USBLoggerIS1001
            false,      // MeasuringBoard
            false,      // BioProbe
            true        // Generic
            };

        /// <summary>
        /// Bluetooth button enabled: readers with Bluetooth settings and the BLE data loggers.
        /// </summary>
        public static bool[] BluetoothEnabled =
            {
            true,       // HPR
            true,       // HPRLite
            true,       // GPRPlus
            true,       // BPR3001
            false,      // RS601
            false,      // IS1001
            false,      // IS1001MC
            false,      // IS1001MUX
            false,      // PocketReader
            true,       // BLERM310
            true,       // BLEIS1001
            true,       // BLEASR650
            true,       // BLEALEIS
            false,      // USBLoggerIS1001
            false,      // MeasuringBoard
            false,      // BioProbe
            true        // Generic
            };

        /// <summary>
        /// USB HID devices listed (USBDevice.GetDevices knows the HPR and IS1001 HID readers only).
        /// </summary>
        public static bool[] HIDPortsAllowed =
            {
            true,       // HPR
            false,      // HPRLite
            false,      // GPRPlus
            false,      // BPR3001
            false,      // RS601
            true,       // IS1001
            false,      // IS1001MC
            false,      // IS1001MUX
            false,      // PocketReader
            false,      // BLERM310
            false,      // BLEIS1001
            false,      // BLEASR650
            false,      // BLEALEIS
            false,      // USBLoggerIS1001
            false,      // MeasuringBoard
            false,      // BioProbe
            false       // Generic
            };

        /// <summary>
        /// COM ports of the VID_25E5&amp;PID_0139 USB device listed. They are kept out of the regular
        /// list for every other reader. HPR Lite and GPR Plus share the boot loader and commands;
        /// the USB Data Logger has the same VID and PID
        /// (MainForm.USBLoggerIS1001.Firmware.USBEvents.cs) and no other port.
        /// </summary>
        public static bool[] HPRLiteAllowed =
            {
            false,      // HPR
            true,       // HPRLite
            true,       // GPRPlus
            false,      // BPR3001
            false,      // RS601
            false,      // IS1001
            false,      // IS1001MC
            false,      // IS1001MUX
            false,      // PocketReader
            false,      // BLERM310
            false,      // BLEIS1001
            false,      // BLEASR650
            false,      // BLEALEIS
            true,       // USBLoggerIS1001
            false,      // MeasuringBoard
            false,      // BioProbe
            true        // Generic
            };

        /// <summary>
        /// Regular and Bluetooth (serial port profile) COM ports listed.
        /// </summary>
        public static bool[] RegularSerialPortAllowed =
            {
            true,       // HPR
            true,       // HPRLite
            true,       // GPRPlus
            true,       // BPR3001
            true,       // RS601
            true,       // IS1001
            true,       // IS1001MC
            true,       // IS1001MUX
            true,       // PocketReader
            true,       // BLERM310
            true,       // BLEIS1001
            true,       // BLEASR650
            true,       // BLEALEIS
            false,      // USBLoggerIS1001
            true,       // MeasuringBoard
            true,       // BioProbe
            true        // Generic
            };

        /// <summary>
        /// Modem link offered in the download dialog: the readers downloaded in framed batches,
        /// whose batch size drops to 16 records over a modem (MainForm.Download.cs
        /// DoStartDownload).
        /// </summary>
        public static bool[] ModemConnectionPossible =
            {
            false,      // HPR
            false,      // HPRLite
            false,      // GPRPlus
            false,      // BPR3001
            false,      // RS601
            true,       // IS1001
            true,       // IS1001MC
            true,       // IS1001MUX
            false,      // PocketReader
            true,       // BLERM310
            true,       // BLEIS1001
            true,       // BLEASR650
            true,       // BLEALEIS
            false,      // USBLoggerIS1001
            false,      // MeasuringBoard
            true,       // BioProbe
            false       // Generic
            };

        /// <summary>
        /// Antenna ID column shown after a download: readers with several antennas or nodes.
        /// </summary>
        public static bool[] ColumnVisible_AntennaID =
            {
            false,      // HPR
            false,      // HPRLite
            false,      // GPRPlus
            false,      // BPR3001
            false,      // RS601
            false,      // IS1001
            true,       // IS1001MC
            true,       // IS1001MUX
            false,      // PocketReader
            false,      // BLERM310
            false,      // BLEIS1001
            true,       // BLEASR650
            false,      // BLEALEIS
            false,      // USBLoggerIS1001
            false,      // MeasuringBoard
            false,      // BioProbe
            false       // Generic
            };

        /// <summary>
        /// S/N column shown: readers whose memory records start with a record number (see
        /// tTagClass.DoParseDownloadRecord).
        /// </summary>
        public static bool[] ColumnVisible_SN =
            {
            true,       // HPR
            true,       // HPRLite
            true,       // GPRPlus
            true,       // BPR3001
            true,       // RS601
            false,      // IS1001
            false,      // IS1001MC
            false,      // IS1001MUX
            true,       // PocketReader
            false,      // BLERM310
            false,      // BLEIS1001
            false,      // BLEASR650
            false,      // BLEALEIS
            false,      // USBLoggerIS1001
            false,      // MeasuringBoard
            false,      // BioProbe
            false       // Generic
            };

        /// <summary>
        /// Temperature and Signal Level columns shown: readers with temperature tag settings and
        /// the BLE data loggers, whose tag lines carry temperature and level.
        /// </summary>
        public static bool[] ColumnVisible_TemperatureSignal =
            {
            true,       // HPR
            true,       // HPRLite
            true,       // GPRPlus
            true,       // BPR3001
            false,      // RS601
            false,      // IS1001
            true,       // IS1001MC
            true,       // IS1001MUX
            true,       // PocketReader
            true,       // BLERM310
            true,       // BLEIS1001
            true,       // BLEASR650
            true,       // BLEALEIS
            false,      // USBLoggerIS1001
            false,      // MeasuringBoard
            false,      // BioProbe
            false       // Generic
            };

        /// <summary>
        /// GPS and File Name columns shown: readers with geotagging and memory files, and the
        /// IS1001-MC and IS1001-MUX, whose records are filed per node ("Node 0A").
        /// </summary>
        public static bool[] ColumnVisible_GPS_FileName =
            {
            true,       // HPR
            false,      // HPRLite
            false,      // GPRPlus
            true,       // BPR3001
            false,      // RS601
            false,      // IS1001
            true,       // IS1001MC
            true,       // IS1001MUX
            false,      // PocketReader
            false,      // BLERM310
            false,      // BLEIS1001
            false,      // BLEASR650
            false,      // BLEALEIS
            false,      // USBLoggerIS1001
            false,      // MeasuringBoard
            false,      // BioProbe
            false       // Generic
            };
        }
    }
