using System;
using System.Globalization;

namespace DeviceMan
    {
    /// <summary>
    /// ISO 11784 tag IDs and the tag records readers send from their memory.
    /// A tag ID is kept in a UInt64: bits 0-37 hold the national ID, bits 38-47 the country code.
    /// Framed readers may set flag bits above bit 47; bits 52-59 are left out when duplicates are
    /// looked for (MainForm.Download.cs).
    /// </summary>
    public static class tTagClass
        {
        public enum tTagDisplayFormat
            {
            HEX,
            DEC
            }

        public enum tAntennaDisplayFormat
            {
            DEC,
            HEX
            }

        private const UInt64 NationalIDMask = 0x3FFFFFFFFFUL;  // 38 bits
        private const int CountryCodeShift = 38;
        private const UInt64 CountryCodeMask = 0x3FFUL;        // 10 bits

        /// <summary>
        /// ISO 11784 reserves country code 999 for test transponders.
        /// </summary>
        private const UInt64 TestTagCountryCode = 999;

        /// <summary>
        /// Country code and national ID, DEC as "999 000000012345" (3 and 12 digits), HEX as
        /// "3E7 0000003039" (3 and 10 hex digits).
        /// </summary>
        public static string DoTagIDToStr(UInt64 ATagID, tTagDisplayFormat AFormat)
            {
            UInt64 ACountry = (ATagID >> CountryCodeShift) & CountryCodeMask;
            UInt64 ANational = ATagID & NationalIDMask;
            if (AFormat == tTagDisplayFormat.HEX)
                {
                return ACountry.ToString("X3") + " " + ANational.ToString("X10");
                }
            return ACountry.ToString("D3") + " " + ANational.ToString("D12");
            }

        /// <summary>
        /// Six ID bytes as a frame carries them, least significant byte first: the national ID in
        /// the low 38 bits, then the country code.
        /// </summary>
        public static string DoIsoTagIDToStr(byte[] AIDBytes, tTagDisplayFormat AFormat)
            {
            UInt64 ATagID = 0;
            for (int i = AIDBytes.Length - 1; i >= 0; i--)
                {
                ATagID = (ATagID << 8) | AIDBytes[i];
                }
            return DoTagIDToStr(ATagID, AFormat);
            }

        /// <summary>
        /// Display format from a reader's tag display format setting: 0 is HEX, any other value
        /// DEC.
        /// </summary>
        public static tTagDisplayFormat TagDisplayFormat(int AValue)
            {
            return (AValue == 0) ? tTagDisplayFormat.HEX : tTagDisplayFormat.DEC;
            }

        /// <summary>
        /// Temperature of a temperature tag in tenths of a degree Celsius, sent high byte first; 0
        /// when the tag sent none.
        /// </summary>
        public static ushort DoTemperatureFromISOTag(byte AHighByte, byte ALowByte)
            {
            return (ushort)((AHighByte << 8) | ALowByte);
            }

        public static bool IsTagTestTag(UInt64 ATagID)
            {
            return ((ATagID >> CountryCodeShift) & CountryCodeMask) == TestTagCountryCode;
            }

        /// <summary>
        /// Date and time of a BPR 3001 status report: the date year first ("2024-03-05" or
        /// "2024/03/05"), the time as the reader's "Time Format" line says: 12 hour
        /// ("2:05:09 PM") or 24 hour ("14:05:09").
        /// </summary>
        public static bool DoBPR3001DateTimeFromStr(string ADateTimeStr, string ATimeFormat, out DateTime ADateTime)
            {
            ADateTime = DateTime.MinValue;
            string[] AParts = ADateTimeStr.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (AParts.Length < 2)
                {
                return false;
                }
            DateTime ADate;
            if (!DoDateFromStr(AParts[0], (int)tAppSettings.tDateFormat.ISO, out ADate))
                {
                return false;
                }
            string ATimeStr = AParts[1];
            string[] ATimeFormats;
            if (ATimeFormat.Contains("12"))
                {
                if (AParts.Length < 3)
                    {
                    return false;
                    }
                ATimeStr = AParts[1] + " " + AParts[2];
                ATimeFormats = new string[] { "h:mm:ss tt", "hh:mm:ss tt" };
                }
            else
                {
                ATimeFormats = new string[] { "H:mm:ss", "HH:mm:ss" };
                }
            DateTime ATime;
            if (!DateTime.TryParseExact(ATimeStr, ATimeFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out ATime))
                {
                return false;
                }
            ADateTime = ADate.Add(ATime.TimeOfDay);
            return true;
            }

        /// <summary>
        /// Reads one line a reader sends while its memory is downloaded
        /// (MainForm.Download.cs DoProcessDownloadReceived). Any line that is not a tag
        /// record gives a tag with TagID 0.
        ///
        /// HPR, HPR Lite, GPR Plus, BPR 3001, RS601 and Pocket reader memory records:
        ///     &lt;record number&gt; &lt;date&gt; &lt;time&gt; &lt;tag ID&gt; [&lt;temperature&gt; C] [&lt;latitude&gt; &lt;longitude&gt;]
        ///     0012 03/05/2024 14:05:09 999 000000012345 38.5 C +45.123456 -75.654321
        /// IS1001, IS1001-MC, IS1001-MUX, the BLE data loggers and the other readers send tag lines
        /// in the form MainForm.BLEASR650.ASR650Reader.cs writes for the ASR650 (antenna or node,
        /// then reader ID):
        ///     TAG: &lt;antenna&gt; &lt;reader ID&gt; &lt;date&gt; &lt;time&gt; &lt;tag ID&gt; [&lt;level&gt; mV] [&lt;temperature&gt; C]
        ///     TAG: 002 016 03/05/2024 14:05:09 982 000123456789 3200 mV 24.5 C
        /// The date is in the order of ADateFormat (tAppSettings.tDateFormat; the HPR, HPR Lite and
        /// GPR Plus downloads set the reader to it first), year of two or four digits, separated by
        /// '/', '-' or '.'; the time is 24-hour with optional milliseconds. The tag ID is DEC or HEX
        /// as DoTagIDToStr writes it.
        /// </summary>
        public static tDecodedTag DoParseDownloadRecord(string ARecord, tReader.ReaderType AReaderType, int ADateFormat)
            {
            tDecodedTag ATag = new tDecodedTag();
            try
                {
                string[] AFields = ARecord.Split(new char[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries);
                int AIdx = 0;

                switch (AReaderType)
                    {
                    case tReader.ReaderType.HPR:
                    case tReader.ReaderType.HPRLite:
                    case tReader.ReaderType.GPRPlus:
                    case tReader.ReaderType.BPR3001:
                    case tReader.ReaderType.RS601:
                    case tReader.ReaderType.PocketReader:
                        {
                        uint ASerialNum;
                        if (AFields.Length < 5 || !uint.TryParse(AFields[0], NumberStyles.None, CultureInfo.InvariantCulture, out ASerialNum))
                            {
                            return ATag;
                            }
                        ATag.SerialNum = ASerialNum;
                        AIdx = 1;
                        break;
                        }
                    default:
                        {
                        byte AAntennaID, AReaderID;
                        if (AFields.Length < 7 || !AFields[0].Equals("TAG:") ||
                            !byte.TryParse(AFields[1], NumberStyles.None, CultureInfo.InvariantCulture, out AAntennaID) ||
                            !byte.TryParse(AFields[2], NumberStyles.None, CultureInfo.InvariantCulture, out AReaderID))
                            {
                            return ATag;
                            }
                        ATag.AntennaID = AAntennaID;
                        ATag.ReaderID = AReaderID;
                        AIdx = 3;
                        break;
                        }
                    }

                // tag ID and time first, so that only a line shaped like a record can report a
                // wrong date format
                UInt64 ATagID;
                if (!DoTagIDFromStr(AFields[AIdx + 2], AFields[AIdx + 3], out ATagID))
                    {
                    return ATag;
                    }
                DateTime ATime;
                if (!DateTime.TryParseExact(AFields[AIdx + 1], new string[] { "H:mm:ss", "HH:mm:ss", "HH:mm:ss.fff" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out ATime))
                    {
                    return ATag;
                    }
                DateTime ADate;
                if (!DoDateFromStr(AFields[AIdx], ADateFormat, out ADate))
                    {
                    ATag.F_ErrorDateFormatDetected = true;
                    return ATag;
                    }

                ATag.ScanDateTime = ADate.Add(ATime.TimeOfDay);

                // optional fields after the tag ID
                for (AIdx += 4; AIdx < AFields.Length; AIdx++)
                    {
                    string AField = AFields[AIdx];
                    string ANext = (AIdx + 1 < AFields.Length) ? AFields[AIdx + 1] : "";
                    double ATemperature;
                    UInt16 ALevel;
                    decimal ALatitude, ALongitude;

                    if (AField.EndsWith("C") && double.TryParse(AField.Substring(0, AField.Length - 1), NumberStyles.Float, CultureInfo.InvariantCulture, out ATemperature))
                        {
                        ATag.Temperature = ATemperature;
                        }
                    else if (ANext.Equals("C") && double.TryParse(AField, NumberStyles.Float, CultureInfo.InvariantCulture, out ATemperature))
                        {
                        ATag.Temperature = ATemperature;
                        AIdx++;
                        }
                    else if (ANext.Equals("mV") && UInt16.TryParse(AField, NumberStyles.None, CultureInfo.InvariantCulture, out ALevel))
                        {
                        ATag.SignalLevel = ALevel;
                        AIdx++;
                        }
                    else if (decimal.TryParse(AField, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out ALatitude) &&
                             decimal.TryParse(ANext, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out ALongitude) &&
                             Math.Abs(ALatitude) <= 90 && Math.Abs(ALongitude) <= 180)
                        {
                        ATag.F_GPSPresent = true;
                        ATag.GPS_Latitude = ALatitude;
                        ATag.GPS_Longitude = ALongitude;
                        AIdx++;
                        }
                    else
                        {
                        // unknown trailing field: the line is not taken as a record
                        return new tDecodedTag();
                        }
                    }

                ATag.TagID = ATagID;
                }
            catch
                {
                ATag = new tDecodedTag();
                }
            return ATag;
            }

        /// <summary>
        /// Country code and national ID fields: DEC (3 and 12 digits) or HEX (3 and 10 hex digits).
        /// </summary>
        private static bool DoTagIDFromStr(string ACountryStr, string ANationalStr, out UInt64 ATagID)
            {
            ATagID = 0;
            UInt64 ACountry, ANational;
            if (ACountryStr.Length != 3)
                {
                return false;
                }
            if (ANationalStr.Length == 12)
                {
                if (!UInt64.TryParse(ACountryStr, NumberStyles.None, CultureInfo.InvariantCulture, out ACountry) ||
                    !UInt64.TryParse(ANationalStr, NumberStyles.None, CultureInfo.InvariantCulture, out ANational))
                    {
                    return false;
                    }
                }
            else if (ANationalStr.Length == 10)
                {
                if (!UInt64.TryParse(ACountryStr, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out ACountry) ||
                    !UInt64.TryParse(ANationalStr, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out ANational))
                    {
                    return false;
                    }
                }
            else
                {
                return false;
                }
            if (ACountry > CountryCodeMask || ANational > NationalIDMask)
                {
                return false;
                }
            ATagID = (ACountry << CountryCodeShift) | ANational;
            return ATagID != 0;
            }

        /// <summary>
        /// Date of three numbers in the order of ADateFormat; a two-digit year is taken as 20yy.
        /// </summary>
        private static bool DoDateFromStr(string ADateStr, int ADateFormat, out DateTime ADate)
            {
            ADate = DateTime.MinValue;
            string[] AParts = ADateStr.Split('/', '-', '.');
            if (AParts.Length != 3)
                {
                return false;
                }
            int[] ANumbers = new int[3];
            for (int i = 0; i < 3; i++)
                {
                if (AParts[i].Length == 0 || AParts[i].Length > 4 || !int.TryParse(AParts[i], NumberStyles.None, CultureInfo.InvariantCulture, out ANumbers[i]))
                    {
                    return false;
                    }
                }
            int AYear, AMonth, ADay;
            string AYearStr;
            switch (ADateFormat)
                {
                case (int)tAppSettings.tDateFormat.MDY: AMonth = ANumbers[0]; ADay = ANumbers[1]; AYear = ANumbers[2]; AYearStr = AParts[2]; break;
                case (int)tAppSettings.tDateFormat.DMY: ADay = ANumbers[0]; AMonth = ANumbers[1]; AYear = ANumbers[2]; AYearStr = AParts[2]; break;
                case (int)tAppSettings.tDateFormat.ISO: AYear = ANumbers[0]; AMonth = ANumbers[1]; ADay = ANumbers[2]; AYearStr = AParts[0]; break;
                default: return false;
                }
            if (AYearStr.Length == 2)
                {
                AYear += 2000;
                }
            else if (AYearStr.Length != 4)
                {
                return false;
                }
            if (AYear < 1 || AMonth < 1 || AMonth > 12 || ADay < 1 || ADay > DateTime.DaysInMonth(AYear, AMonth))
                {
                return false;
                }
            ADate = new DateTime(AYear, AMonth, ADay);
            return true;
            }
        }
    }
