using System;

namespace DeviceMan
    {
    /// <summary>
    /// One tag record read from a reader's memory, as tTagClass.DoParseDownloadRecord or a framed
    /// download gives it to MainForm.Download.cs DoAddNewDownloadTag, which copies it into a
    /// DataTableDownload row. A TagID of 0 means the line was no tag record.
    /// </summary>
    public class tDecodedTag
        {
        /// <summary>
        /// Bits 0-37 national ID, bits 38-47 country code (see tTagClass).
        /// </summary>
        public UInt64 TagID;
        public DateTime ScanDateTime;
        /// <summary>
        /// Record number in the reader memory; 0 when the record has none.
        /// </summary>
        public uint SerialNum;
        public byte ReaderID;
        public byte AntennaID;
        /// <summary>
        /// Degrees Celsius; 0 when the tag reported no temperature.
        /// </summary>
        public double Temperature;
        /// <summary>
        /// 65535 when the record carries no signal level, as in the tag database.
        /// </summary>
        public UInt16 SignalLevel;
        public bool F_GPSPresent;
        public decimal GPS_Latitude;
        public decimal GPS_Longitude;
        /// <summary>
        /// Set when a line shaped like a tag record had a date that does not fit the date format
        /// of the application settings.
        /// </summary>
        public bool F_ErrorDateFormatDetected;

        public tDecodedTag()
            {
            TagID = 0;
            ScanDateTime = DateTime.MinValue;
            SerialNum = 0;
            ReaderID = 0;
            AntennaID = 0;
            Temperature = 0.0;
            SignalLevel = 65535;
            F_GPSPresent = false;
            GPS_Latitude = 0;
            GPS_Longitude = 0;
            F_ErrorDateFormatDetected = false;
            }
        }
    }
