/*
 * Converts the raw values bound to a download grid into display strings, choosing a rule from the
 * column's Name. FormatCell_Download writes each result back into the formatting event and marks
 * it applied, so the grid shows that text as it is. FormatDatabaseValue_Download runs a single
 * value through the same rules by building its own event, so exported text matches what the grid
 * shows. The date style and reader/antenna number base come in as arguments on every call.
 * tDownloadColumnFilter holds the column labels alongside an enum listing the same twelve entries
 * in the same order.
 */
using System;
using System.Windows.Forms;

namespace DeviceMan
    {
    public class tCellFormatting
        {
        /// <summary>
        /// Handles one cell per call. The boxed value must be exactly the expected type, or the
        /// cell shows blank; an int in SerialNum fails the uint test and gives "".
        /// </summary>
        public static void FormatCell_Download(DataGridView AGridView, DataGridViewCellFormattingEventArgs e, int DateTimeFormat, tTagClass.tAntennaDisplayFormat ReaderIDFormat)
            {
            try
                {
                // DateTime.MinValue shows blank. DateTimeFormat is compared with the tDateFormat
                // values, so any other number also leaves the cell blank. The "/" in these custom
                // formats is the culture's date separator, not a literal slash.
                if(AGridView.Columns[e.ColumnIndex].Name.Equals("ScanDate"))
                    {
                    string AString = string.Empty;
                    if(e.Value != null && (e.Value is DateTime))
                        {
                        DateTime ValueAsDateTime = (DateTime) e.Value;
                        
                        if(!ValueAsDateTime.Equals(DateTime.MinValue))
                            {
                            switch (DateTimeFormat)
                                {
                                case (int) tAppSettings.tDateFormat.DMY: AString = ValueAsDateTime.ToString("dd/MM/yyyy"); break;
                                case (int) tAppSettings.tDateFormat.MDY: AString = ValueAsDateTime.ToString("MM/dd/yyyy"); break;
                                case (int) tAppSettings.tDateFormat.ISO: AString = ValueAsDateTime.ToString("yyyy/MM/dd"); break;
                                }
                            }
                        }
                    // The empty string is assigned even when the value was null, DBNull or another
                    // type, so the cell never shows the raw object.
                    e.Value = AString;
                    e.FormattingApplied = true;  
                    } 
                else if(AGridView.Columns[e.ColumnIndex].Name.Equals("ScanTime"))
                    {
                    // Shown as a 24-hour time with milliseconds, for example 14:05:09.250;
                    // MinValue shows blank.
                    string AString = string.Empty;
                    if(e.Value != null && (e.Value is DateTime))
                        {
                        DateTime ValueAsDateTime = (DateTime)e.Value;
                        if(!ValueAsDateTime.Equals(DateTime.MinValue))
                            {
                            AString = ValueAsDateTime.ToString("HH:mm:ss.fff");
                            }
                        }
                    e.Value = AString;
                    e.FormattingApplied = true;    
                    } 
                else if(AGridView.Columns[e.ColumnIndex].Name.Equals("DownloadDate"))
                    {
                    // Uses the same MinValue and date-style rules as ScanDate.
                    string AString = string.Empty;
                    if(e.Value != null && (e.Value is DateTime))
                        {
						DateTime ValueAsDateTime = (DateTime)e.Value;
						if (!ValueAsDateTime.Equals(DateTime.MinValue))
                            {
                            switch (DateTimeFormat)
                                {
                                case (int) tAppSettings.tDateFormat.DMY: AString = ValueAsDateTime.ToString("dd/MM/yyyy"); break;
                                case (int) tAppSettings.tDateFormat.MDY: AString = ValueAsDateTime.ToString("MM/dd/yyyy"); break;
                                case (int) tAppSettings.tDateFormat.ISO: AString = ValueAsDateTime.ToString("yyyy/MM/dd"); break;
                                }
                            }
                        }
                    e.Value = AString;
                    e.FormattingApplied = true;  
                    } 
                else if(AGridView.Columns[e.ColumnIndex].Name.Equals("DownloadTime"))
                    {
                    string AString = string.Empty;
                    if(e.Value != null && (e.Value is DateTime))
                        {
                        DateTime ValueAsDateTime = (DateTime)e.Value;
                        if(!ValueAsDateTime.Equals(DateTime.MinValue))
                            {
                            // Unlike ScanTime, no milliseconds are shown, for example 14:05:09.
                            AString = ValueAsDateTime.ToString("HH:mm:ss");
                            }
                        }
                    e.Value = AString;
                    e.FormattingApplied = true;    
                    } 
                else if(AGridView.Columns[e.ColumnIndex].Name.Equals("SerialNum"))
                    {
                    string AString = string.Empty;
                    if(e.Value != null && (e.Value is uint))
                        {
                        uint ValueAsUint = (uint)e.Value;
                        if(ValueAsUint > 0)
                            {
                            // Pads to at least four digits: 42 gives "0042" and 12345 stays
                            // "12345". A zero serial shows blank.
                            AString = ValueAsUint.ToString("D4");
                            }
                        }
                    e.Value = AString;
                    e.FormattingApplied = true;    
                    } 
                else if(AGridView.Columns[e.ColumnIndex].Name.Equals("ReaderID") || 
                    AGridView.Columns[e.ColumnIndex].Name.Equals("AntennaID"))
                    {
                    string AString = string.Empty;
                    if(e.Value != null && (e.Value is byte))
                        {
                        byte ValueAsByte = (byte)e.Value;
                        if(ValueAsByte != 0)
                            {
                            // DEC pads the number to three digits, so 7 gives "007". Any other
                            // format gives two-digit upper-case hex, so 26 gives "1A". A zero byte
                            // shows blank in both cases.
                            if(ReaderIDFormat == tTagClass.tAntennaDisplayFormat.DEC)
                                AString = ValueAsByte.ToString("D3");
                            else
                                AString = ValueAsByte.ToString("X2");
                            }
                        }
                    e.Value = AString;
                    e.FormattingApplied = true;    
                    } 
                else if (AGridView.Columns[e.ColumnIndex].Name.Equals("HEXTagID"))
                    {
                    string AString = string.Empty;
                    if(e.Value != null && (e.Value is UInt64))
                        {
                        // Both tag ID columns take the same UInt64 value and differ only in the
                        // display format passed to tTagClass.DoTagIDToStr.
                        AString = tTagClass.DoTagIDToStr((UInt64)e.Value, tTagClass.tTagDisplayFormat.HEX);
                        }
                    e.Value = AString;
                    e.FormattingApplied = true;    
                    } 
                else if (AGridView.Columns[e.ColumnIndex].Name.Equals("DECTagID"))
                    {
                    string AString = string.Empty;
                    if(e.Value != null && (e.Value is UInt64))
                        {
                        AString = tTagClass.DoTagIDToStr((UInt64)e.Value, tTagClass.tTagDisplayFormat.DEC);
                        }
                    e.Value = AString;
                    e.FormattingApplied = true;    
                    } 
                else if(AGridView.Columns[e.ColumnIndex].Name.Equals("Temperature"))
                    {
                    string AString = string.Empty;
                    if(e.Value != null && (e.Value is double))
                        {
                        double ValueAsDouble = (double)e.Value;
                        // Above 50 shows "HH.H". Above 1 and up to 50 shows one decimal, so 23.46
                        // gives "23.5". Exactly 0 shows blank. Anything else, including exactly 1
                        // and negative values, shows "LL.L".
                        if(ValueAsDouble > 50)                      // Over +50C this is an error
                            AString = "HH.H";
                        else if(ValueAsDouble > 1)                  // Valid temperature
                            AString = ValueAsDouble.ToString("0.0");
						else if(ValueAsDouble != 0.0)             // Too low (but not zero)
							AString = "LL.L";
                        }
                    e.Value = AString;
                    e.FormattingApplied = true;    
                    } 

                else if(AGridView.Columns[e.ColumnIndex].Name.Equals("SignalLevel"))
                    {
                    string AString = string.Empty;
                    if(e.Value != null && (e.Value is UInt16))
                        {
                        UInt16 ValueAsUint = (UInt16)e.Value;
                        // 65535, the largest UInt16 value, shows blank; every other value is shown
                        // in plain decimal.
                        if(ValueAsUint != 65535)
                            {
                            AString = ValueAsUint.ToString();
                            }
                        }
                    e.Value = AString;
                    e.FormattingApplied = true;    
                    } 
                else if(AGridView.Columns[e.ColumnIndex].Name.Equals("IsDuplicate"))
                    {
                    string AString = string.Empty;
                    if(e.Value != null && (e.Value is bool))
                        {
                        bool ValueAsBool = (bool)e.Value;
                        // false shows blank rather than "No".
                        if(ValueAsBool)
                            {
                            AString = "Yes";
                            }
                        }
                    e.Value = AString;
                    e.FormattingApplied = true;    
                    } 
                else if(AGridView.Columns[e.ColumnIndex].Name.Equals("GPSLongitude"))
                    {
                    string AString = string.Empty;
                    if(e.Value != null && (e.Value is Decimal))
                        {
                        decimal ValueAsDecimal = (decimal)e.Value;
                        // Zero is shown without a sign. Positive values up to 360 get a "+", so
                        // 12.5 gives "+12.5", and negative values down to -360 are shown as they
                        // are. Anything beyond ±360 shows blank. The decimal separator follows the
                        // current culture.
                        if(ValueAsDecimal == 0)
                            {
                            AString = ValueAsDecimal.ToString();
                            }
                        else if(ValueAsDecimal > 0 && ValueAsDecimal <= 360)
                            {
                            AString = "+" + ValueAsDecimal.ToString();
                            }
                        else if(ValueAsDecimal < 0 && ValueAsDecimal >= -360)
                            {
                            AString = ValueAsDecimal.ToString();
                            }
                        }
                    e.Value = AString;
                    e.FormattingApplied = true;    
                    } 
                else if(AGridView.Columns[e.ColumnIndex].Name.Equals("GPSLatitude"))
                    {
                    string AString = string.Empty;
                    if(e.Value != null && (e.Value is Decimal))
                        {
                        decimal ValueAsDecimal = (decimal)e.Value;
                        // Uses the same rules and the same ±360 bound as GPSLongitude.
                        if(ValueAsDecimal == 0)
                            {
                            AString = ValueAsDecimal.ToString();
                            }
                        else if(ValueAsDecimal > 0 && ValueAsDecimal <= 360)
                            {
                            AString = "+" + ValueAsDecimal.ToString();
                            }
                        else if(ValueAsDecimal < 0 && ValueAsDecimal >= -360)
                            {
                            AString = ValueAsDecimal.ToString();
                            }
                        }
                    e.Value = AString;
                    e.FormattingApplied = true;    
                    } 
                else
                    {
                    // For any other column, false leaves the value unchanged and lets the grid
                    // apply its own default formatting.
                    e.FormattingApplied = false;
                    }
                }
            catch 
                { 
                // Any exception, such as an out-of-range ColumnIndex in the Columns indexer, is
                // swallowed and the cell falls back to default formatting.
                e.FormattingApplied = false; 
                }
            }

        /// <summary>
        /// Gives the grid's display text for a value that is not being drawn in a cell, which keeps
        /// any text built from it consistent with the screen.
        /// </summary>
        public static string FormatDatabaseValue_Download(DataGridView AGridView, object ADataBaseValue, 
            int AColumnIndex, int ADateTimeFormat, tTagClass.tAntennaDisplayFormat ReaderIDFormat)
            {
            try
                {
                // Row 0 is only a placeholder that FormatCell_Download never reads. The column
                // index alone selects the rule, and a fresh style is supplied to satisfy the
                // constructor.
                DataGridViewCellFormattingEventArgs AEvent = new DataGridViewCellFormattingEventArgs(AColumnIndex, 0, ADataBaseValue, null, new DataGridViewCellStyle());
                FormatCell_Download(AGridView, AEvent, ADateTimeFormat, ReaderIDFormat);
                // For an unmatched column, Value is still the original object. A string passes
                // through and null returns null, but any other type throws InvalidCastException,
                // which the catch turns into an empty string.
                return (string)AEvent.Value;
                }
            catch
                {
                return string.Empty;
                }
            }
        }

    /// <summary>
    /// Names the columns that the download grid's visibility filter covers.
    /// </summary>
    public static class tDownloadColumnFilter
        {
        public static string[] DefaultFilters =
            {
            "Scan Date/Time", "Download Date/Time", "S/N",
            "Reader ID", "Antenna ID", "HEX Tag ID", 
            "DEC Tag ID", "Temperature", "Signal Level", 
            "Is Duplicate", "GPS Coordinates", "File Name"
            };

        /// <summary>
        /// The members line up with the DefaultFilters entries index by index, and Count equals
        /// that array's length of 12.
        /// </summary>
        public enum ColumnID
            {
            ScanDateTime,
            DownloadDateTime,
            SN,
            ReaderID,
            AntennaID,
            HEXTagID,
            DECTagID,
            Temperature,
            SignalLevel,
            IsDuplicate,
            GPSCoordinates,
            FileName,
            Count
            }
        }
    }
