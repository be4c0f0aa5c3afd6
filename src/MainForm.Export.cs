/*
 * Exports the rows of a DataGridView in one of three formats: a padded plain-text report, a table
 * in a Jet/Access database, or an EPPlus Excel workbook with one worksheet per group of rows. Each
 * export takes either the rows the user selected in the grid, read as their displayed formatted
 * values, or all rows of the data. In the text and Access exports, all-rows mode reads ADataTable
 * and formats each value through tCellFormatting.FormatCell_Download, keeping only
 * DataSetTags.DataTableDownloadRow rows. The three export methods report their outcome as a bool
 * plus a message for the user. Long loops report progress through DoProgressShow or an OnProgress
 * callback. The Excel export loads and writes on thread-pool tasks while a modal FProcess dialog
 * keeps the UI thread pumping messages until each task closes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.Data;
using ADODB;
using ADOX;
using System.Threading.Tasks;
using System.Data.OleDb;
using System.Management;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using OfficeOpenXml.Table;

namespace DeviceMan
{
    public partial class MainForm : Form
    {
        #region export to text file

        /// <summary>
        /// Writes the visible columns as fixed-width text in two passes. The first pass finds each
        /// column's widest value, starting from the header text length. The second pass pads every
        /// value to that width and joins columns with two spaces. Rows come from the grid's
        /// selected rows when F_SelectedRowsOnly is set, otherwise from ADataTable. The method
        /// returns false with a message when there are no visible columns, no output lines, or an
        /// exception escapes a stage.
        /// </summary>
        private bool Text_DoWriteToFile(DataGridView AGridView, DataTable ADataTable, bool F_SelectedRowsOnly, string FilePath, out string AResultMessage)
        {
            DataGridViewColumn[] AGridColumns;
            try
            {
                // Only visible columns are exported, in the grid's column collection order; their
                // array positions are the column positions used by MaxWidth and by both passes
                // below.
                AGridColumns = AGridView.Columns.Cast<DataGridViewColumn>().Where(x => x.Visible == true).ToArray();
                if (AGridColumns.Length == 0)
                {
                    AResultMessage = "No visible columns to export";
                    return false;
                }
            }
            catch (Exception ex)
            {
                AResultMessage = "Error creating columns:\r\n" + ex.Message;
                return false;
            }

            // calculate maximum length for each column before writing the file
            int[] MaxWidth = new int[AGridColumns.Length];
            // Widths start at the header length, so a column is never narrower than its title; for
            // example, the header "Antenna" gives a minimum width of 7.
            for (int i = 0; i < AGridColumns.Length; i++) MaxWidth[i] = AGridColumns[i].HeaderText.Length;

            List<DataGridViewRow> AViewRows = null;
            int RowsCounter = 0;
            try
            {
                if (F_SelectedRowsOnly)
                {
                    // The selected rows are captured before ClearSelection, since clearing first
                    // would leave nothing selected; the same list is reused by the second pass so
                    // the rows measured are the rows written.
                    AViewRows = AGridView.Rows.Cast<DataGridViewRow>().Where(x => x.Selected == true).ToList();
                    AGridView.ClearSelection();
                    if (AViewRows.Count > 0)
                    {
                        for (int i = 0; i < AViewRows.Count; i++)
                        {
                            // The mask keeps the low nine bits, so the test is true at counts 0,
                            // 512, 1024 and so on, which limits how often the progress form is
                            // updated on large exports.
                            if ((RowsCounter & 0x1FF) == 0) // update progress form every 512 records
                                DoProgressShow(RowsCounter, AViewRows.Count, "Formatting columns...");
                            RowsCounter++;
                            try
                            {
                                // Null formatted values are kept as blanks, so each value stays
                                // in its own column and is measured against that column's width.
                                string[] CellsResult = AViewRows[i].Cells.Cast<DataGridViewCell>().Where(x => x.Visible == true)
                                    .Select(x => x.FormattedValue).Select(x => x == null ? string.Empty : x.ToString()).ToArray();
                                // CellsResult holds visible cells only, so index j lines up with
                                // AGridColumns[j]; the bounds check ignores any column for which
                                // the row yields no value.
                                for (int j = 0; j < AGridColumns.Length; j++)
                                {
                                    if (j < CellsResult.Length)
                                    {
                                        int TestLength = CellsResult[j].Length;
                                        if (MaxWidth[j] < TestLength) MaxWidth[j] = TestLength;
                                    }
                                }
                            }
                            catch { }
                        }
                    }
                }
                else // all records
                {
                    AGridView.ClearSelection();
                    if (ADataTable.Rows.Count > 0)
                    {
                        for (int i = 0; i < ADataTable.Rows.Count; i++)
                        {
                            if ((RowsCounter & 0x1FF) == 0) // update progress form every 512 records
                                DoProgressShow(RowsCounter, ADataTable.Rows.Count, "Formatting columns...");
                            RowsCounter++;
                            try
                            {
                                DataRow ADataRow = ADataTable.Rows[i];
                                // In all-records mode, only DataTableDownloadRow rows are
                                // measured; any other row type is ignored here and is also left
                                // out of the second pass.
                                if (ADataRow is DataSetTags.DataTableDownloadRow)
                                {
                                    DataSetTags.DataTableDownloadRow row = ADataRow as DataSetTags.DataTableDownloadRow;
                                    for (int k = 0; k < AGridColumns.Length; k++)
                                    {
                                        try
                                        {
                                            int TestRowsIndex = AGridColumns[k].Index;
                                            // The raw value is read by the column's
                                            // DataPropertyName and passed through the grid's cell
                                            // formatter with a fresh style and row index 0, so the
                                            // measured text matches what the grid would display
                                            // for that column.
                                            object TestValue = (row[AGridColumns[k].DataPropertyName]);
                                            DataGridViewCellFormattingEventArgs FormatEvent = new DataGridViewCellFormattingEventArgs(TestRowsIndex, 0, TestValue, null, new DataGridViewCellStyle());
                                            // The antenna value is formatted as decimal for the
                                            // BLEASR650 reader and as hexadecimal for every other
                                            // reader type; the writing pass and the Access export
                                            // make the same choice.
                                            if (CurrentReader == tReader.ReaderType.BLEASR650)
                                            {
                                                tCellFormatting.FormatCell_Download(AGridView, FormatEvent, AppSettings.DateFormat, tTagClass.tAntennaDisplayFormat.DEC);
                                            }
                                            else
                                            {
                                                tCellFormatting.FormatCell_Download(AGridView, FormatEvent, AppSettings.DateFormat, tTagClass.tAntennaDisplayFormat.HEX);
                                            }
                                            // The formatter is expected to leave a string in
                                            // Value; if it does not, the cast throws, this cell is
                                            // passed over by the catch below, and the column width
                                            // stays as it was.
                                            int TestLength = ((string) FormatEvent.Value).Length;
                                            if (MaxWidth[k] < TestLength) MaxWidth[k] = TestLength;
                                        }
                                        catch { }
                                    }
                                }
                            }
                            catch { }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AResultMessage = "Error creating columns:\r\n" + ex.Message;
                return false;
            }

            // Create Headers Lines
            string RowHeader1 = string.Empty;
            string RowHeader2 = string.Empty;
            string Delimiter = "  ";
            for(int i = 0; i < AGridColumns.Length; i++)
            {
                if(MaxWidth[i] > 0)
                {
                    // Header example: title "Tag" with MaxWidth 8 becomes "Tag" plus five spaces,
                    // RowHeader2 gets eight dashes, and each then gets the two-space delimiter, so
                    // the dash line underlines exactly the padded title.
                    string Title = AGridColumns[i].HeaderText;
                    while (Title.Length < MaxWidth[i]) Title += " ";
                    for (int j = 0; j < Title.Length; j++) RowHeader2 += "-";
                    RowHeader1 += (Title + Delimiter);
                    RowHeader2 += (Delimiter);
                }
            }

            // Create List of Output record data
            List<string> OutputRecords = new List<string>();
            // The counter is reset so the writing pass reports its progress from zero again.
            RowsCounter = 0;
            try
            {
                if(F_SelectedRowsOnly)
                {
                    // AViewRows was filled by the measuring pass, so the same rows in the same
                    // order are written as were measured.
                    if(AViewRows.Count > 0)
                    {
                        for(int AViewRowsCounter = 0; AViewRowsCounter < AViewRows.Count; AViewRowsCounter++)
                        {
                            if ((RowsCounter & 0x1FF) == 0) // update progress form every 512 records
                                DoProgressShow(RowsCounter, AViewRows.Count, "Formatting records...");
                            RowsCounter++;
                            try
                            {
                                string[] CellsResult = AViewRows[AViewRowsCounter].Cells.Cast<DataGridViewCell>().Where(x => x.Visible == true)
                                    .Select(x => x.FormattedValue).Select(x => x == null ? string.Empty : x.ToString()).ToArray();
                                StringBuilder ARow = new StringBuilder();
                                for (int j = 0; j < AGridColumns.Length; j++)
                                {
                                    if (j < CellsResult.Length)
                                    {
                                        StringBuilder DisplayValue = new StringBuilder(CellsResult[j]);
                                        while (DisplayValue.Length < MaxWidth[j]) DisplayValue.Append(' ');
                                        DisplayValue.Append(Delimiter);
                                        ARow.Append(DisplayValue);
                                    }
                                }
                                OutputRecords.Add(ARow.ToString());
                            }
                            catch { }
                        }
                    }
                }
                else // all records
                {
                    // This pass reads ADataTable rather than the selection, so clearing the
                    // selection again does not change which rows are written.
                    AGridView.ClearSelection();
                    if (ADataTable.Rows.Count > 0)
                    {
                        for (int i = 0; i < ADataTable.Rows.Count; i++)
                        {
                            if ((RowsCounter & 0x1FF) == 0) // update progress form every 512 records
                                DoProgressShow(RowsCounter, ADataTable.Rows.Count, "Formatting records...");
                            RowsCounter++;
                            try
                            {
                                DataRow ADataRow = ADataTable.Rows[i];
                                if (ADataRow is DataSetTags.DataTableDownloadRow)
                                {
                                    DataSetTags.DataTableDownloadRow row = ADataRow as DataSetTags.DataTableDownloadRow;
                                    StringBuilder ARow = new StringBuilder();
                                    for (int k = 0; k < AGridColumns.Length; k++)
                                    {
                                        try
                                        {
                                            int TestRowsIndex = AGridColumns[k].Index;
                                            object TestValue = (row[AGridColumns[k].DataPropertyName]);
                                            DataGridViewCellFormattingEventArgs FormatEvent = new DataGridViewCellFormattingEventArgs(TestRowsIndex, 0, TestValue, null, new DataGridViewCellStyle());
                                            if(CurrentReader == tReader.ReaderType.BLEASR650)
                                            {
                                                tCellFormatting.FormatCell_Download(AGridView, FormatEvent, AppSettings.DateFormat, tTagClass.tAntennaDisplayFormat.DEC);
                                            }
                                            else
                                            {
                                                tCellFormatting.FormatCell_Download(AGridView, FormatEvent, AppSettings.DateFormat, tTagClass.tAntennaDisplayFormat.HEX);
                                            }
                                            // Same formatting call as the measuring pass, so each
                                            // padded value fits the width computed for column k.
                                            StringBuilder DisplayValue = new StringBuilder((string)FormatEvent.Value);
                                            while (DisplayValue.Length < MaxWidth[k]) DisplayValue.Append(' ');
                                            DisplayValue.Append(Delimiter);
                                            ARow.Append(DisplayValue);
                                        }
                                        catch { }
                                    }
                                    OutputRecords.Add(ARow.ToString());
                                }
                            }
                            catch { }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AResultMessage = "Error creating columns:\r\n" + ex.Message;
                return false;
            }

            if (OutputRecords.Count > 0)
            {
                // The second StreamWriter argument opens FilePath in append mode, so exporting to
                // an existing file adds a new banner and table after its current contents rather
                // than replacing them.
                using (TextWriter tw = new StreamWriter(FilePath, true))
                {
                    try
                    {
                        // Banner: product description and version, the export kind, the local date
                        // and time, then a blank line before the two header lines.
                        tw.WriteLine(string.Format("{0} Version {1}", tAssemblyAttributes.AssemblyDescription, tAssemblyAttributes.AssemblyVersion));
                        if(F_SelectedRowsOnly)
                        {
                            tw.WriteLine("Export Selected Records To File");
                        }
                        else
                        {
                            tw.WriteLine("Export All Records To File");
                        }
                        tw.WriteLine("Export Date/Time: " + DateTime.Now.ToString());
                        tw.WriteLine("");
                        tw.WriteLine(RowHeader1);
                        tw.WriteLine(RowHeader2);
                        for (int i = 0; i < OutputRecords.Count; i++) tw.WriteLine(OutputRecords[i]);
                        // The reported count is the number of formatted record lines, which equals
                        // the lines written below the header.
                        AResultMessage = "Export to text file completed successfully.\r\n" +
                            "File: " + FilePath + "\r\n" +
                            "Rows exported: " + OutputRecords.Count().ToString();
                        return true;
                    }
                    catch(Exception ex)
                    {
                        AResultMessage = "Error writing file:\r\n" + ex.Message;
                        return false;
                    }
                    finally
                    {
                        tw.Close();
                    }
                }
            }
            else // no rows to export
            {
                // Reached when the writing pass produced no lines, for example an empty selection,
                // an empty table, or a table with no download rows; the file is not opened in that
                // case.
                AResultMessage = "No data to export";
                return false;
            }

        }

        #endregion

        #region export to MS Access

        /// <summary>
        /// Exports the visible columns to a new table TableNm inside the Jet database at DBPath,
        /// creating the database file when it does not exist. ADOX first defines the table with one
        /// text column per visible column, named by header text. The rows are then gathered as
        /// string arrays and inserted one at a time with a parameterised OLE DB INSERT over a
        /// separate connection. The result message reports both the rows gathered and the rows the
        /// database accepted.
        /// </summary>
        private bool Access_DoWriteAccessDB(DataGridView AGridView, DataTable ADataTable, bool F_SelectedRowsOnly, string DBPath, string TableNm, out string AResultMessage)
        {
            Catalog ADatabase;
            Table NewTable;
            try
            {
                // Creating the ADOX Catalog is the first COM call into the database components, so
                // a failure here is reported as missing Access support rather than as a file
                // error.
                ADatabase = new Catalog();
                NewTable = new Table();
                NewTable.Name = TableNm;
            }
            catch
            {
                AResultMessage = "Unable to create a MS Access database.\r\n" +
                    "MS Access export function requires a copy of MS Access installed on this computer.";
                return false;
            }

            DataGridViewColumn[] DataViewColumns;
            try
            {
                DataViewColumns = AGridView.Columns.Cast<DataGridViewColumn>().Where(x => x.Visible == true).ToArray();
                if (DataViewColumns.Length > 0)
                {
                    for(int i = 0; i < DataViewColumns.Length; i++)
                    {
                        // Every column is a variable-length Unicode text column, so values are
                        // stored as their displayed strings, and the column names are the grid
                        // header texts.
                        NewTable.Columns.Append(DataViewColumns[i].HeaderText, DataTypeEnum.adVarWChar, 0);
                    }
                }
                else
                {
                    AResultMessage = "No visible columns to export";
                    return false;
                }
            }
            catch(Exception ex)
            {
                AResultMessage = "Error creating columns:\r\n" + ex.Message;
                return false;
            }

            // Engine Type=5 selects the Jet 4.0 file format when the Catalog creates a new file;
            // the same string is reused later for the OleDb insert connection.
            string ConnectionString = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + DBPath + "; Jet OLEDB:Engine Type=5";
            try
            {
                if (File.Exists(DBPath))
                {
                    ADODB.Connection AConnection = new ADODB.Connection();
                    try
                    {
                        AConnection.Open(ConnectionString);
                        ADatabase.ActiveConnection = AConnection;
                        // An existing table with exactly this name (ordinal, case-sensitive
                        // Equals) stops the export before Append is called, so no rows are added
                        // to an existing table.
                        foreach (_Table t in ADatabase.Tables)
                        {
                            if (t.Name.Equals(TableNm))
                            {
                                AResultMessage = "Error exporting data to MS Access:\r\n" +
                                                 "Selected database already contains table \"" + TableNm + "\"";
                                return false;
                            }
                        }
                        ADatabase.Tables.Append(NewTable);
                    }
                    catch (Exception ex)
                    {
                        AResultMessage = "Error checking existing database:\r\n" + ex.Message;
                        return false;
                    }
                    finally
                    {
                        // The finally closes the ADODB connection on every exit from this block,
                        // including the early return for a duplicate table, and drops the catalog
                        // reference; a successful Append has already stored the table definition
                        // by then.
                        if(AConnection != null) AConnection.Close();
                        ADatabase = null;
                    }
                }
                else  // create database file
                {
                    try
                    {
                        // Create makes the new database file and leaves the catalog connected to
                        // it, which is why the finally reads ActiveConnection to close that
                        // connection.
                        ADatabase.Create(ConnectionString);
                        ADatabase.Tables.Append(NewTable);
                    }
                    catch (Exception ex)
                    {
                        AResultMessage = "Error creating new database:\r\n" + ex.Message;
                        return false;
                    }
                    finally
                    {
                        ADODB.Connection AConnection = ADatabase.ActiveConnection as ADODB.Connection;
                        if (AConnection != null) AConnection.Close();
                        ADatabase = null;
                    }
                }
            }
            catch (Exception ex)
            {
                AResultMessage = "File IO operations error:\r\n" + ex.Message;
                return false;
            }

            // add rows
            List<string[]> ADataRecordsList = new List<string[]>();
            try
            {

                int RecordsCounter = 0;
                if(F_SelectedRowsOnly)
                {
                    // Selected rows are taken from the grid before the selection is cleared, using
                    // each visible cell's formatted value as shown on screen.
                    List<DataGridViewRow> ARowsList = AGridView.Rows.Cast<DataGridViewRow>().Where(x => x.Selected == true).ToList();
                    AGridView.ClearSelection();
                    if (ARowsList.Count > 0)
                    {
                        for (int i = 0; i < ARowsList.Count; i++)
                        {
                            if ((RecordsCounter & 0x1FF) == 0) // update progress form every 512 records
                                DoProgressShow(RecordsCounter, ARowsList.Count, "Formatting records...");
                            RecordsCounter++;
                            try
                            {
                                string[] CellsResult = ARowsList[i].Cells.Cast<DataGridViewCell>().Where(x => x.Visible == true)
                                    .Select(x => x.FormattedValue).Where(x=> x != null).Select(x=> x.ToString()).ToArray();
                                // A row that yields no values is not added, so it is neither
                                // counted as found nor inserted.
                                if(CellsResult.Length > 0)
                                {
                                    ADataRecordsList.Add(CellsResult);
                                }
                            }
                            catch { }
                        }
                    }
                }
                else // all records
                {
                    AGridView.ClearSelection();
                    if (ADataTable.Rows.Count > 0)
                    {
                        for (int i = 0; i < ADataTable.Rows.Count; i++)
                        {
                            if ((RecordsCounter & 0x1FF) == 0) // update progress form every 512 records
                                DoProgressShow(RecordsCounter, ADataTable.Rows.Count, "Formatting records...");
                            RecordsCounter++;
                            try
                            {
                                DataRow ADataRow = ADataTable.Rows[i];
                                if (ADataRow is DataSetTags.DataTableDownloadRow)
                                {
                                    DataSetTags.DataTableDownloadRow row = ADataRow as DataSetTags.DataTableDownloadRow;
                                    // One slot per visible column keeps positions aligned with the
                                    // table's columns; a cell that fails to format becomes an
                                    // empty string in the catch below instead of being dropped.
                                    string[] ADataRecord = new string[DataViewColumns.Length];
                                    for (int j = 0; j < DataViewColumns.Length; j++)
                                    {
                                        try
                                        {
                                            int TestRowsIndex = DataViewColumns[j].Index;
                                            object TestValue = (row[DataViewColumns[j].DataPropertyName]);
                                            DataGridViewCellFormattingEventArgs FormatEvent = new DataGridViewCellFormattingEventArgs
                                                (TestRowsIndex, 0, TestValue, null, new DataGridViewCellStyle());
                                            if(CurrentReader == tReader.ReaderType.BLEASR650)
                                            {
                                                tCellFormatting.FormatCell_Download(AGridView, FormatEvent, AppSettings.DateFormat, tTagClass.tAntennaDisplayFormat.DEC);
                                            }
                                            else
                                            {
                                                tCellFormatting.FormatCell_Download(AGridView, FormatEvent, AppSettings.DateFormat, tTagClass.tAntennaDisplayFormat.HEX);
                                            }
                                            ADataRecord[j] = (string)FormatEvent.Value;
                                        }
                                        catch { ADataRecord[j] = string.Empty; }
                                    }
                                    ADataRecordsList.Add(ADataRecord);
                                }
                            }
                            catch { }
                        }
                    }
                }

                // Returning here leaves the table already created in the database but without
                // rows.
                if (ADataRecordsList.Count <= 0)
                {
                    AResultMessage = "No data to export";
                    return false;
                }

            }
            catch(Exception ex)
            {
                AResultMessage = "Error collecting data to export to MS Access:\r\n" + ex.Message;
                return false;
            }

            // write data
            int CountRowsAdded = 0;
            if (ADataRecordsList.Count > 0)
            {
                try
                {
                    using (OleDbCommand AComm = new OleDbCommand())
                    {
                        using (OleDbConnection AConn = new OleDbConnection(ConnectionString))
                        {
                            // One command and one open connection are reused for every row; the
                            // parameter list is cleared per row and rebuilt so the placeholders
                            // match that row's value count.
                            AComm.CommandType = System.Data.CommandType.Text;
                            AComm.Connection = AConn;
                            AConn.Open();
                            for (int i = 0; i < ADataRecordsList.Count; i++)
                            {
                                try
                                {
                                    string ADatabaseValues = "";
                                    AComm.Parameters.Clear();
                                    if (ADataRecordsList[i].Length > 0)
                                    {
                                        for (int j = 0; j < ADataRecordsList[i].Length; j++)
                                        {
                                            if (j > 0) ADatabaseValues += ",";
                                            // OLE DB binds ? placeholders by position, so the @p
                                            // names are only labels and the order in which
                                            // parameters are added decides the target column. For
                                            // example, a three-value row gives VALUES (?,?,?).
                                            // Each value has single and double quotes replaced by
                                            // spaces and backslashes by forward slashes before it
                                            // is bound.
                                            ADatabaseValues += "?";
                                            AComm.Parameters.AddWithValue("@p" + j.ToString(), ADataRecordsList[i][j].Replace('\'', ' ').Replace('"', ' ').Replace('\\', '/'));
                                        }
                                    }
                                    // The INSERT has no column list, so values fill the table's
                                    // columns in definition order, which is the visible column
                                    // order used to build the table. Brackets quote the name, and
                                    // any closing bracket is removed from it so it cannot end the
                                    // quoting early.
                                    AComm.CommandText = "INSERT INTO [" + TableNm.Replace("]", "") + "] VALUES (" + ADatabaseValues + ")";
                                    // ExecuteNonQuery returns the rows affected, 1 for each
                                    // successful insert; a row that throws is passed over by the
                                    // catch and adds nothing. For example, 100 rows found with 2
                                    // rejected reports 98 exported.
                                    CountRowsAdded += AComm.ExecuteNonQuery();
                                }
                                catch { }
                            }
                            AConn.Close();
                        }
                    }
                }
                catch(Exception ex)
                {
                    AResultMessage = "Error writing data to MS Access file:\r\n" + ex.Message;
                    return false;
                }
            }

            AResultMessage = "MS Access export completed successfully.\r\n" +
                "Database: " + DBPath + "\r\n" +
                "Table: " + TableNm + "\r\n" +
                "Rows found: " + ADataRecordsList.Count.ToString() + "\r\n" +
                "Rows exported: " + CountRowsAdded.ToString();
            return true;
        }

        #endregion

        #region export to MS Excel

		/// <summary>
		/// Builds an .xlsx file at fileName with EPPlus from the visible grid columns. Rows can be
		/// split into one worksheet per distinct value of the column whose header equals
		/// SheetNameColumnHeader; rows with an empty value go to DefaultSheetName. Work runs in two
		/// background phases, each behind a modal FProcess dialog. DoLoadRows_SelectedRows first
		/// fills tablesList with string DataTables, then a second task writes those tables to
		/// worksheets. Selected-row mode works with any grid, while all-rows mode handles only
		/// dataGridViewDownload; any other grid ends with "Export resulted in no rows".
		/// </summary>
		private bool ExportToExcelFile(DataGridView AGridView, DataTable ADataTable, string fileName, bool F_SelectedRowsOnly, bool F_SheetNameFromFileName, string SheetNameColumnHeader, string DefaultSheetName, double FrozenRows, out string errorStr, Action<string> OnProgress)
		{
            List<DataTable> tablesList;
            List<DataGridViewColumn> columnsListAll;
            List<DataGridViewColumn> columnsListVisible;
            string[] headersListVisible;
            int SheetNameColumnIndex;

            OnProgress?.Invoke("Loading records...");
            try
            {
                columnsListAll = AGridView.Columns.Cast<DataGridViewColumn>().ToList();
                columnsListVisible = AGridView.Columns.Cast<DataGridViewColumn>().Where(x => x.Visible == true).ToList();
                if (columnsListAll.Count > 0 && columnsListVisible.Count > 0) // create table from selected and visible records
                {
                    string[] headersListAll = columnsListAll.Select(x => x.HeaderText).ToArray();
                    headersListVisible = columnsListVisible.Select(x => x.HeaderText).ToArray();
                    // A value of -1 means no sheet-name column; it stays -1 unless the header
                    // search below finds a match.
                    SheetNameColumnIndex = -1;
                    if (F_SheetNameFromFileName)
                    {
                        // The search covers all columns, hidden ones included, so a hidden column
                        // can name the sheets without being exported itself; the first matching
                        // header wins.
                        for (int i = 0; i < headersListAll.Length; i++)
                        {
                            if (headersListAll[i].Equals(SheetNameColumnHeader))
                            {
                                SheetNameColumnIndex = i;
                                break;
                            }
                        }
                        if (SheetNameColumnIndex < 0)
                        {
                            errorStr = "There is no column for the sheet name requested";
                            return false;
                        }
                    }
                    tablesList = new List<DataTable>();
                }
                else
                {
                    errorStr = "No visible columns to export";
                    return false;
                }
            }
            catch(Exception ex)
            {
                errorStr = ex.Message;
                return false;
            }

            // Copy selected records to excel file
            try
            {
                string title = "MS Excel Data Export";
                // Shown only when the export has more rows than DownloadListPageSize and
                // tAssemblyAttributes reports a 32-bit system; No is the default button, and any
                // answer other than Yes cancels the export.
                string Message64Bit = tAssemblyAttributes.AssemblyDescription + " is running in a 32-bit mode.\r\n" +
                    "Generating large Excel files on a 32-bit operation system might cause an \"Out Of Memory\" error. " +
                    "Would you like to continue to try exporting to Excel?.\r\n\r\n" + 
                    "Velnoria recommends using a 64-bit version of " + tAssemblyAttributes.AssemblyDescription + " running on a 64-bit machine.";

                if(F_SelectedRowsOnly) // get records only from selected rows in the view
                {
                    List<DataGridViewRow> ARowsList = AGridView.Rows.Cast<DataGridViewRow>().Where(x => x.Selected == true).ToList();
                    if (ARowsList.Count > DownloadListPageSize)
                    {
                        if (!tAssemblyAttributes.Is64bitSystem)
                        {
                            DialogResult result = MessageBox.Show(Message64Bit, title,
                                MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                            if (result != DialogResult.Yes)
                            {
                                errorStr = "Operation cancelled";
                                return false;
                            }
                        }
                    }

                    AGridView.ClearSelection();
                    // The task does the loading while ShowDialog blocks this method but keeps
                    // pumping messages, so the task's Invoke calls that read cells can run on the
                    // UI thread. OnComplete then closes the dialog through Invoke, which lets
                    // ShowDialog return and this method go on to read tablesList.
                    AProcessForm = new FProcess(title);
                    Task.Factory.StartNew(async() => 
                    {
                        await DoLoadRows_SelectedRows(ARowsList: ARowsList, ADataTable: ADataTable, 
                            F_SheetNameFromFileName: F_SheetNameFromFileName, SheetNameColumnIndex: SheetNameColumnIndex,
                            DefaultSheetName: DefaultSheetName, headersListVisible: headersListVisible, tablesList: tablesList,
                            OnProgress: OnProgress, OnComplete: () => { this.Invoke(new MethodInvoker(() => { AProcessForm?.Close(); AProcessForm = null; })); } );
                    });
                    AProcessForm?.ShowDialog();
                }
                else // get all rows in the view
                {
                    AGridView.ClearSelection();
                    // All-rows mode reads every row of the download grid itself, not ADataTable,
                    // so the worksheets hold the grid's displayed formatted values in the grid's
                    // current row order.
                    if(AGridView == dataGridViewDownload)
                    {
                        if (dataSetTags.DataTableDownload.Rows.Count > DownloadListPageSize)
                        {
                            if (!tAssemblyAttributes.Is64bitSystem)
                            {
                                DialogResult result = MessageBox.Show(Message64Bit, title,
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                                if (result != DialogResult.Yes)
                                {
                                    errorStr = "Operation cancelled";
                                    return false;
                                }
                            }
                        }

                        List<DataGridViewRow> AllRowsList = dataGridViewDownload.Rows.Cast<DataGridViewRow>().ToList();
                        AProcessForm = new FProcess(title);
                        Task.Factory.StartNew(async () =>
                        {
                            await DoLoadRows_SelectedRows(ARowsList: AllRowsList, ADataTable: ADataTable,
                                F_SheetNameFromFileName: F_SheetNameFromFileName, SheetNameColumnIndex: SheetNameColumnIndex,
                                DefaultSheetName: DefaultSheetName, headersListVisible: headersListVisible, tablesList: tablesList,
                                OnProgress: OnProgress, OnComplete: () => { this.Invoke(new MethodInvoker(() => { AProcessForm?.Close(); AProcessForm = null; })); });
                        });
                        AProcessForm?.ShowDialog();
                    }
                }

				DataSet ResultSet = new DataSet();
                // Tables that received no rows are left out; if none remain, no file is written
                // and the method reports that no rows resulted.
                ResultSet.Tables.AddRange(tablesList.Where(x => x.Rows.Count > 0).ToArray());
				if (ResultSet.Tables.Count > 0)
				{
					// success and result are set by the writing task and read below only after
					// ShowDialog returns, which happens once the task's finally has closed the
					// dialog.
					bool success = false;
					string result = "Unknown error";

                    AProcessForm = new FProcess(title);
                    Task.Factory.StartNew(async () =>
					{
						await Task.Delay(10);

						try
						{
							FileInfo newFile = new FileInfo(fileName);
							if (newFile.Exists)
							{
								// Deleting an existing file first makes EPPlus start an empty
								// workbook instead of opening the old one and adding sheets beside
								// its existing sheets; the FileInfo is recreated so its Exists
								// state is current.
								newFile.Delete();  // ensures we create a new workbook
								newFile = new FileInfo(fileName);
							}

							using (ExcelPackage excelPackage = new ExcelPackage(newFile))
							{
								int Counter = 0; // number of sheets added

								for (int i = 0; i < ResultSet.Tables.Count; i++)
								{
									// add a new worksheet
									ExcelWorksheet worksheet = excelPackage.Workbook.Worksheets.Add(tablesList[i].TableName);

									// Sheet layout: row 1 holds the file name merged across the
									// visible column count, and the DataTable is loaded starting
									// at A2.
									worksheet.Cells["A2"].LoadFromDataTable(tablesList[i], new TableStyles());
									worksheet.Cells[1, 1, 1, columnsListVisible.Count].Merge = true;
									worksheet.Cells[1, 1, 1, columnsListVisible.Count].Value = fileName;

                                    // FreezePanes(row, column) freezes the rows above row.
                                    // FrozenRows 0 keeps only the title row fixed, and FrozenRows
                                    // 3 gives FreezePanes(5, 1), keeping rows 1 to 4 in view. The
                                    // double is truncated by the cast, so 2.9 acts as 2.
                                    worksheet.View.FreezePanes((int)FrozenRows + 2, 1); // freeze title row and first x number of rows
									worksheet.DefaultRowHeight = 16;

									// Auto-fit is applied only to the merged title range in row 1;
									// the font and alignment settings below apply to all cells of
									// the sheet.
									worksheet.Cells[1, 1, 1, columnsListVisible.Count].AutoFitColumns();
									worksheet.Cells.Style.Font.Name = "Times New Roman";
									worksheet.Cells.Style.Font.Size = 12;
									worksheet.Cells.Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
									worksheet.Cells.Style.VerticalAlignment = ExcelVerticalAlignment.Center;

									Counter++;
								}

                                if(Counter > 0)
                                {
                                    // Save writes the package to the FileInfo passed to the
                                    // constructor, and it runs only when at least one worksheet
                                    // was added.
                                    excelPackage.Save();
                                    success = true;
                                    result = "File successfully created:\r\n" + fileName;
                                }
                                else
                                {
                                    success = false;
                                    result = "No worksheets created";
                                }
							}
						}
						catch (Exception ex)
						{
							result = ex.Message;
						}
                        finally
                        {
                            // The finally closes the dialog on every outcome of the try, including
                            // an exception, so the ShowDialog call below returns.
                            this.Invoke(new MethodInvoker(() => { 
                                AProcessForm?.Close(); 
                                AProcessForm = null; 
                            }));
                        }
                    });
                    AProcessForm?.ShowDialog();

					if (success)
					{
                        // On success the caller's progress text is cleared.
                        OnProgress?.Invoke("");
						errorStr = "File successfully created:\r\n" + fileName;
					}
					else
					{
						errorStr = result;
					}
					return success;
				}
				else
				{
					errorStr = "Export resulted in no rows";
					return false;
				}
			}
			catch (Exception ex)
			{
				errorStr = ex.Message;
				return false;
			}
		}

        /// <summary>
        /// This runs on a thread-pool thread and reads grid cells through Invoke on the UI thread, and it adds to
        /// tablesList, which the caller reads only after the dialog closes. OnComplete must always
        /// run, or the modal dialog stays open.
        /// </summary>
        private async Task DoLoadRows_SelectedRows(List<DataGridViewRow> ARowsList, DataTable ADataTable, bool F_SheetNameFromFileName, int SheetNameColumnIndex,
            string DefaultSheetName, string[] headersListVisible, List<DataTable> tablesList, Action<string> OnProgress, Action OnComplete)
        {
            // The existing summary covers threading; this method fills tablesList in place and
            // calls OnComplete at the end whether or not any rows were loaded.
            await Task.Delay(10);
            int lastProgress = -1;

            if (ARowsList.Count > 0)
			{
				for (int i = 0; i < ARowsList.Count; i++)
				{
                    // Integer percentage: for 250 rows, i = 2 gives 0 and i = 3 gives 1, so
                    // OnProgress is called at i = 0 and afterwards only when the percentage
                    // changes, at most about a hundred times.
                    int progress = (i * 100) / ARowsList.Count;
                    if ((i == 0) || (lastProgress != progress))
                    {
                        lastProgress = progress;
                        OnProgress?.Invoke("Loading records... " + lastProgress.ToString() + "%");
                    }
                    try
                    {
                        string ASheetName = DefaultSheetName;


                        DataGridViewRow ARow = ARowsList[i];
                        // Cells are read through Invoke because the DataGridView belongs to the UI
                        // thread; only visible cells are taken, in column order, matching
                        // headersListVisible.
                        List<string> row = (List<string>)this.Invoke(new Func<List<string>>(() => ARow.Cells.Cast<DataGridViewCell>().Where(x => x.Visible == true).Select(x => x.FormattedValue.ToString()).ToList()));
                        if (F_SheetNameFromFileName)
                        {
                            if (SheetNameColumnIndex >= 0)
                            {
                                // A second read takes every cell, hidden ones included, because
                                // SheetNameColumnIndex was found among all columns rather than
                                // visible ones.
                                List<string> rowsAll = (List<string>)this.Invoke(new Func<List<string>>(() => ARow.Cells.Cast<DataGridViewCell>().Select(x => x.FormattedValue.ToString()).ToList()));
                                if (rowsAll.Count > 0 && rowsAll.Count > SheetNameColumnIndex)
                                {
                                    string sheetName = rowsAll[SheetNameColumnIndex];
                                    if((sheetName != null) && (sheetName.Length > 0))
                                    {
                                        ASheetName = sheetName;
                                    }
                                }
                            }
                        }

                        // Rows are grouped by sheet name: the first row with a new name creates
                        // its table, so tables, and later worksheets, appear in order of first
                        // occurrence.
                        DataTable workTable = tablesList.FirstOrDefault(x => x.TableName.Equals(ASheetName));
                        if (workTable == null)
                        {
                            workTable = new DataTable();
                            workTable.TableName = ASheetName;
                            tablesList.Add(workTable);
                            // The first row of each sheet defines its columns: one string column
                            // per value, named and captioned with the visible header at that
                            // position and defaulting to an empty string.
                            for (int j = 0; j < row.Count; j++)
                            {
                                var columnItem = new DataColumn(headersListVisible[j]);
                                columnItem.DataType = System.Type.GetType("System.String");
                                columnItem.Caption = headersListVisible[j];
                                columnItem.DefaultValue = "";
                                workTable.Columns.Add(columnItem);
                            }
                        }

                        DataRow dataRow = workTable.NewRow();
                        // Values are assigned by position, so each lands under the visible header
                        // at the same index.
                        for (int j = 0; j < row.Count; j++) dataRow[j] = row[j];
                        workTable.Rows.Add(dataRow);
                    }
                    catch { }
				}
			}

            OnComplete?.Invoke();
        }

        #endregion
    }
}
