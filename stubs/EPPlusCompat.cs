// Stand-in for the one form of EPPlus's LoadFromDataTable that MainForm.23.cs calls and EPPlus 4.5.3.3 (the served
// package, see Stubs.csproj) lacks: LoadFromDataTable(DataTable, TableStyles). It hands on to the 4.5.3.3 form with
// the column headers printed, as the caller's comment says ("column headers in row 2").
using System.Data;
using OfficeOpenXml.Table;

namespace OfficeOpenXml
{
  public static class ExcelRangeBaseExtensions
  {
    public static ExcelRangeBase LoadFromDataTable(this ExcelRangeBase ARange, DataTable ATable, TableStyles AStyle) {
      return ARange.LoadFromDataTable(ATable, true, AStyle);
    }
  }
}
