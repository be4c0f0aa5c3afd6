// Stand-in for the one form of EPPlus's LoadFromDataTable that MainForm.Export.cs calls and EPPlus 4.5.3.3 (the
// served package, see Stubs.csproj) lacks: LoadFromDataTable(DataTable, TableStyles). It loads the rows with the
// column headers printed, as the caller's comment says ("column headers in row 2"), and makes them an Excel table
// in the style asked for. EPPlus names that table after the DataTable and refuses a name with spaces or other
// characters that Excel does not take ("Downloaded Tag IDs", a file name), so the table's name is the DataTable's
// with each such character made '_', and '_' put first where it does not start with a letter.
using System.Data;
using System.Text.RegularExpressions;
using OfficeOpenXml.Table;

namespace OfficeOpenXml
{
  public static class ExcelRangeBaseExtensions
  {
    public static ExcelRangeBase LoadFromDataTable(this ExcelRangeBase ARange, DataTable ATable, TableStyles AStyle) {
      ExcelRangeBase ALoaded = ARange.LoadFromDataTable(ATable, true);
      string AName = Regex.Replace(ATable.TableName, @"[^\w.]", "_");
      if (!char.IsLetter(AName, 0) && AName[0] != '_') AName = "_" + AName;
      ARange.Worksheet.Tables.Add(ALoaded, AName).TableStyle = AStyle;
      return ALoaded;
    }
  }
}
