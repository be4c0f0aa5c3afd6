/*
 * Checks the model layer without any reader or form loop. It covers the per-reader and speed
 * tables against their enums, the parsing of memory-download lines into tag records, and the hex
 * and decimal display of a tag ID from a ulong and from a six-byte frame. It also covers the
 * duplicate lookup and a tag DataSet round trip through an XML file. Each test builds its own
 * objects, so none relies on another's state.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DeviceMan;
using Xunit;

namespace DeviceMan.Tests
{
  // Reader models, tag records of a memory download, tag ID display and the tag database file.
  public class ModelTests
  {
    [Fact]
    public void Every_per_reader_array_has_one_entry_per_reader_and_the_speed_lists_agree() {
      // Every public array field of tReader must have one entry per reader type, so adding an enum
      // member without extending each array fails here with that field's name as the message.
      int AReaders = Enum.GetValues(typeof(tReader.ReaderType)).Length;
      Assert.Equal(17, AReaders);
      foreach (var f in typeof(tReader).GetFields().Where(x => x.FieldType.IsArray)) {
        Assert.True(((Array)f.GetValue(null)).Length == AReaders, f.Name);
      }
      // The speed enum, its label list and its baud list are parallel: entry i of each describes
      // the same speed.
      int ASpeeds = Enum.GetValues(typeof(tCommSpeed.CommSpeed)).Length;
      Assert.Equal(ASpeeds, tCommSpeed.CommSpeedStr.Length);
      Assert.Equal(ASpeeds, tCommSpeed.CommSpeedValue.Length);
      // the stored default speed index and MainForm's default speed are the same entry
      Assert.Equal(115200, tCommSpeed.CommSpeedValue[new tAppSettings().ComSpeed_Index]);
      Assert.Equal("115200", tCommSpeed.CommSpeedStr[(int)tCommSpeed.CommSpeed.CS_115200]);
    }

    [Fact]
    public void HPR_memory_record_with_temperature_and_GPS() {
      var ATag = tTagClass.DoParseDownloadRecord("0012 03/05/24 14:05:09 999 000000012345 38.5 C +45.123456 -75.654321",
                                                 tReader.ReaderType.HPR, (int)tAppSettings.tDateFormat.MDY);
      // A tag ID keeps the country code above bit 38 and the national ID in the low 38 bits, so
      // country 999 with national ID 12345 gives (999 << 38) | 12345.
      Assert.Equal((999UL << 38) | 12345UL, ATag.TagID);
      Assert.Equal(12u, ATag.SerialNum);
      // Under MDY the two-digit date 03/05/24 reads as 5 March 2024.
      Assert.Equal(new DateTime(2024, 3, 5, 14, 5, 9), ATag.ScanDateTime);
      Assert.Equal(38.5, ATag.Temperature);
      Assert.True(ATag.F_GPSPresent);
      Assert.Equal(45.123456m, ATag.GPS_Latitude);
      Assert.Equal(-75.654321m, ATag.GPS_Longitude);
      // The HPR line has no level column, and the record is expected to hold 65535 then.
      Assert.Equal(65535, ATag.SignalLevel);
      // Country 999 is expected to count as a test tag, while the IS1001MUX test below expects
      // country 982 not to.
      Assert.True(tTagClass.IsTagTestTag(ATag.TagID));
    }

    [Fact]
    public void IS1001MUX_tag_line_in_hex_with_level_and_temperature() {
      // "3D6 00075BCD15" is country 982, national ID 123456789, as the HEX column shows it
      var ATag = tTagClass.DoParseDownloadRecord("TAG: 010 016 25/12/2023 23:59:58.250 3D6 00075BCD15 3200 mV 24.5 C",
                                                 tReader.ReaderType.IS1001MUX, (int)tAppSettings.tDateFormat.DMY);
      Assert.Equal((982UL << 38) | 123456789UL, ATag.TagID);
      // The "010" and "016" columns parse as antenna 10 and reader 16; under DMY the date is 25
      // December, with the ".250" kept as 250 ms.
      Assert.Equal(10, ATag.AntennaID);
      Assert.Equal(16, ATag.ReaderID);
      Assert.Equal(new DateTime(2023, 12, 25, 23, 59, 58, 250), ATag.ScanDateTime);
      Assert.Equal(3200, ATag.SignalLevel);
      Assert.Equal(24.5, ATag.Temperature);
      Assert.False(ATag.F_GPSPresent);
      Assert.False(tTagClass.IsTagTestTag(ATag.TagID));
    }

    [Fact]
    public void Lines_that_are_no_record_give_tag_ID_0_and_a_wrong_date_order_is_reported() {
      int MDY = (int)tAppSettings.tDateFormat.MDY;
      // a DMY date read as MDY: month 25
      var AWrongDate = tTagClass.DoParseDownloadRecord("0001 25/03/2024 10:00:00 999 000000012345", tReader.ReaderType.BPR3001, MDY);
      Assert.Equal(0UL, AWrongDate.TagID);
      Assert.True(AWrongDate.F_ErrorDateFormatDetected);
      foreach (var ALine in new[] {
          "download complete",                                                  // reader message
          "0001 03/25/2024 10:00:00 999 00000001234",                           // national ID one digit short
          "0001 03/25/2024 10:00:00 999 000000012345 junk",                     // unknown field
          "TAG: 001 016 03/25/2024 10:00:00 999 000000012345",                  // tag line from a reader that sends records
          "0001 03/25/2024 25:00:00 999 000000012345" }) {                      // no such hour
        // Every other malformed line also yields tag ID 0 but leaves the flag clear, so the flag
        // is raised only for a day/month mismatch.
        var ATag = tTagClass.DoParseDownloadRecord(ALine, tReader.ReaderType.RS601, MDY);
        Assert.True(ATag.TagID == 0, ALine);
        Assert.False(ATag.F_ErrorDateFormatDetected, ALine);
      }
    }

    [Fact]
    public void Download_grid_shows_the_tag_ID_in_hex_and_decimal_as_the_records_write_it() {
      using (var AGrid = new DataGridView()) {
        AGrid.Columns.Add("HEXTagID", "HEX Tag ID");
        AGrid.Columns.Add("DECTagID", "DEC Tag ID");
        ulong ATagID = (982UL << 38) | 123456789UL;
        // The column index, 0 here and 1 below, picks hex or decimal; the antenna format argument
        // stays HEX in both calls.
        string AHex = tCellFormatting.FormatDatabaseValue_Download(AGrid, ATagID, 0, 0, tTagClass.tAntennaDisplayFormat.HEX);
        string ADec = tCellFormatting.FormatDatabaseValue_Download(AGrid, ATagID, 1, 0, tTagClass.tAntennaDisplayFormat.HEX);
        Assert.Equal("3D6 00075BCD15", AHex);
        Assert.Equal("982 000123456789", ADec);
        // the frame form: six bytes, least significant first
        byte[] ABytes = BitConverter.GetBytes(ATagID).Take(6).ToArray();
        // TagDisplayFormat(1) and (0) are expected to give the decimal and hex forms, so the frame
        // path prints the same text as the grid columns.
        Assert.Equal(ADec, tTagClass.DoIsoTagIDToStr(ABytes, tTagClass.TagDisplayFormat(1)));
        Assert.Equal(AHex, tTagClass.DoIsoTagIDToStr(ABytes, tTagClass.TagDisplayFormat(0)));
      }
    }

    [Fact]
    public void Duplicate_lookup_reports_a_value_only_once_it_was_added() {
      var ALookup = new tFastUInt64Lookup();
      // A true second argument adds the value. A lookup reports true only for a value added by an
      // earlier call, so the adding call itself still returns false.
      Assert.False(ALookup.LookupValue(5, false));
      Assert.False(ALookup.LookupValue(5, true));
      Assert.True(ALookup.LookupValue(5, false));
      // ResetLookup forgets every added value.
      ALookup.ResetLookup();
      Assert.False(ALookup.LookupValue(5, false));
    }

    [Fact]
    public void Tag_database_is_written_and_read_back_and_new_rows_get_fresh_keys() {
      // A fresh GUID in the name keeps concurrent runs from sharing the file; the finally block
      // deletes it even when an assertion fails.
      string AFile = Path.Combine(Path.GetTempPath(), "devman-tags-" + Guid.NewGuid().ToString("N") + ".records");
      try {
        var ASaved = new DataSetTags();
        var ARow = ASaved.DataTableDownload.NewDataTableDownloadRow();
        ARow.ScanDateTime = new DateTime(2024, 3, 5, 14, 5, 9, 250);
        ARow.DownloadDateTime = new DateTime(2024, 3, 6, 8, 0, 0);
        ARow.SerialNum = 12;
        ARow.TagID = (999UL << 38) | 12345UL;
        ARow.IsDuplicate = true;
        ARow.ReaderID = 16;
        ARow.AntennaID = 2;
        ARow.NewTemperature = 38.5;
        ARow.SignalLevel = 65535;
        ARow.GPS_Latitude = 45.123456m;
        ARow.GPS_Longitude = -75.654321m;
        ARow.FileName = "FILE0001.TAG";
        ASaved.DataTableDownload.AddDataTableDownloadRow(ARow);
        var AOld = ASaved.DataTableDownload.NewDataTableDownloadRow();  // a record of an older database: byte temperature only
        AOld.TagID = 1;
        AOld.Temperature = 50;
        ASaved.DataTableDownload.AddDataTableDownloadRow(AOld);
        // Added rows stay pending changes until AcceptChanges.
        Assert.True(ASaved.HasChanges());
        ASaved.WriteXml(AFile);

        var ALoaded = new DataSetTags();
        ALoaded.ReadXml(AFile);
        Assert.Equal(2, ALoaded.DataTableDownload.Count);
        // Index_Tag is the key each row gets on add; it survives WriteXml and ReadXml, so it finds
        // the same records in the loaded set.
        var r = ALoaded.DataTableDownload.FindByIndex_Tag(ARow.Index_Tag);
        Assert.Equal(ARow.ScanDateTime, r.ScanDateTime);
        Assert.Equal(ARow.TagID, r.TagID);
        Assert.Equal(12u, r.SerialNum);
        Assert.Equal(38.5, r.NewTemperature);
        Assert.Equal(-75.654321m, r.GPS_Longitude);
        Assert.Equal("FILE0001.TAG", r.FileName);
        Assert.True(r.IsDuplicate);
        // Only NewTemperature was set on this row, so the byte Temperature column stays null after
        // the round trip.
        Assert.True(r.IsTemperatureNull());
        var o = ALoaded.DataTableDownload.FindByIndex_Tag(AOld.Index_Tag);
        // Columns never set on the older row come back null, not with default values.
        Assert.True(o.IsNewTemperatureNull() && o.IsScanDateTimeNull() && o.IsGPS_LatitudeNull());
        Assert.Equal(50, o.Temperature);
        o.SetTemperatureNull();
        Assert.True(o.IsTemperatureNull());
        // Ordering by the masked ID and then reversing puts the larger ID first. The mask clears
        // only bits 52 to 59, and (999 << 38) | 12345 lies below them, so it outranks 1, giving r
        // then o.
        Assert.Equal(new[] { r, o }, ALoaded.DataTableDownload.OrderBy(x => x.TagID & 0xF00FFFFFFFFFFFFF).Reverse().ToArray());

        // After AcceptChanges the loaded rows no longer count as changes, so HasChanges below can
        // only come from the new row.
        ALoaded.AcceptChanges();
        var ANew = ALoaded.DataTableDownload.NewDataTableDownloadRow();
        ANew.TagID = 2;
        ALoaded.DataTableDownload.AddDataTableDownloadRow(ANew);
        // The key given to a row added after loading is expected to differ from both keys read
        // from the file.
        Assert.DoesNotContain(ANew.Index_Tag, new[] { ARow.Index_Tag, AOld.Index_Tag });
        Assert.True(ALoaded.HasChanges());
      }
      finally {
        File.Delete(AFile);
      }
    }
  }
}
