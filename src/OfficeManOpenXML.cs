using System;
using System.Data;
using System.IO;
using OfficeOpenXml;

namespace DeviceMan
{
    /// <summary>
    /// Writes a data set to an Office Open XML (.xlsx) workbook, one worksheet per table, as
    /// MainForm.DoExportRows asks for it.
    /// </summary>
    public static class OfficeManOpenXML
    {
        /// <summary>
        /// Each table becomes a worksheet named after it, with the column headers in row 1 and the
        /// header plus the first FrozenRows data rows frozen. Returns false with the reason in
        /// AStatus when there is nothing to write or the file cannot be written; OnProgress gets a
        /// line per worksheet.
        /// </summary>
        public static bool WriteSpreadsheetWorkbook(DataSet ADataSet, string AFileName, double FrozenRows, out string AStatus, Action<string> OnProgress)
        {
            try
            {
                if (ADataSet == null || ADataSet.Tables.Count == 0)
                {
                    AStatus = "No worksheets created";
                    return false;
                }

                // The old file is deleted first so that a new workbook is written instead of
                // sheets being added to the existing one.
                FileInfo AFile = new FileInfo(AFileName);
                if (AFile.Exists)
                {
                    AFile.Delete();
                    AFile = new FileInfo(AFileName);
                }

                using (ExcelPackage APackage = new ExcelPackage(AFile))
                {
                    foreach (DataTable ATable in ADataSet.Tables)
                    {
                        OnProgress?.Invoke("Writing worksheet " + ATable.TableName + "...");

                        ExcelWorksheet AWorksheet = APackage.Workbook.Worksheets.Add(ATable.TableName);
                        AWorksheet.Cells["A1"].LoadFromDataTable(ATable, true);
                        // One is added for the header row, so FrozenRows = 3 keeps rows 1 to 4 in
                        // view while scrolling.
                        AWorksheet.View.FreezePanes((int)FrozenRows + 2, 1);
                        if (ATable.Columns.Count > 0)
                        {
                            AWorksheet.Cells[1, 1, 1, ATable.Columns.Count].AutoFitColumns();
                        }
                    }
                    APackage.Save();
                }

                AStatus = "File successfully created:\r\n" + AFileName;
                return true;
            }
            catch (Exception ex)
            {
                AStatus = ex.Message;
                return false;
            }
        }
    }
}
