using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DeviceMan;
using OfficeOpenXml;
using Xunit;

namespace DeviceMan.Tests
{
  // The Tag Memory Manager's tag list as the user works it once tags are downloaded: its Sort List menu and its
  // export to Excel, through MainForm's handlers and export code.
  public class TagMemoryManagerTests : IDisposable
  {
    readonly string AHome = Path.Combine(Path.GetTempPath(), "devman-tmm-" + Guid.NewGuid().ToString("N"));
    readonly MainForm AForm;
    readonly DataGridView AGrid;
    static readonly ulong[] ATagIDs = { 0x8000F5B1D2E3A403UL, 0x8000F5B1D2E3A401UL, 0x8000F5B1D2E3A402UL };

    public TagMemoryManagerTests() {
      Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(AHome, "data"));
      Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(AHome, "config"));
      AForm = new MainForm();
      AForm.Show();
      Pump(1500);
      AGrid = Get<DataGridView>("dataGridViewDownload");
      // Scanned in the reverse order of their IDs, so that each sort gives another order.
      for (int i = 0; i < ATagIDs.Length; i++)
        Call("DoAddNewDownloadTag", new tDecodedTag { TagID = ATagIDs[i], ScanDateTime = new DateTime(2024, 5, 6, 7, 8, 9).AddMinutes(-i) });
      Call("DoUpdateDownloadDataSource");
    }

    public void Dispose() {
      StartupTests.DoClose(AForm);
      try { Directory.Delete(AHome, true); } catch { }
    }

    T Get<T>(string AName) => (T)typeof(MainForm).GetField(AName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(AForm);
    object Call(string AName, params object[] AArgs) => typeof(MainForm).GetMethod(AName, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(AForm, AArgs);

    static void Pump(int AMilliseconds) {
      var AEnd = DateTime.Now.AddMilliseconds(AMilliseconds);
      while (DateTime.Now < AEnd) { Application.DoEvents(); Thread.Sleep(10); }
    }

    ulong[] Listed() => AGrid.Rows.Cast<DataGridViewRow>().Select(r => ((DataSetTags.DataTableDownloadRow)r.DataBoundItem).TagID).ToArray();

    void Sort(string AItem) {
      Get<ToolStripMenuItem>("toolStripMenuItemDownloadSort" + AItem).PerformClick();
      Pump(200);
      Assert.True(Get<ToolStripMenuItem>("toolStripMenuItemDownloadSort" + AItem).Checked);
    }

    [Fact]
    public void Sort_list_orders_the_grid_by_the_item_chosen_and_pages_a_long_list() {
      Sort("ID");
      Assert.Equal(ATagIDs.OrderBy(x => x), Listed());
      Sort("ScanTime");
      Assert.Equal(ATagIDs.Reverse(), Listed());
      Sort("None");
      Assert.Equal(ATagIDs, Listed());

      // Over a page (10,000 rows) the grid shows the first page of the sorted list.
      var ATable = Get<DataSetTags>("dataSetTags").DataTableDownload;
      for (ulong i = 0; i < 10000; i++) {
        var ARow = ATable.NewDataTableDownloadRow();
        ARow.TagID = 0x8000F5B1D2E40000UL + i;
        ATable.AddDataTableDownloadRow(ARow);
      }
      Sort("ID");
      Assert.Equal(10000, AGrid.Rows.Count);
      Assert.Equal(ATagIDs.OrderBy(x => x), Listed().Take(3));
    }

    [Fact]
    public void Export_to_Excel_writes_the_header_and_one_row_a_tag_for_all_or_the_selected_rows() {
      foreach (bool F_Selected in new[] { false, true }) {
        if (F_Selected) { AGrid.ClearSelection(); AGrid.Rows[1].Selected = true; }
        string AFile = Path.Combine(AHome, "export" + F_Selected + ".xlsx");
        var AArgs = new object[] { AGrid, Get<DataSetTags>("dataSetTags").DataTableDownload, AFile, F_Selected, false, "File Name", "Downloaded Tag IDs", 1d, null, null };
        Assert.True((bool)typeof(MainForm).GetMethod("ExportToExcelFile", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(AForm, AArgs), (string)AArgs[8]);

        using (var APackage = new ExcelPackage(new FileInfo(AFile))) {
          var ASheet = APackage.Workbook.Worksheets["Downloaded Tag IDs"];
          var AHeaders = AGrid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Select(c => c.HeaderText);
          Assert.Equal(AHeaders, Enumerable.Range(1, AHeaders.Count()).Select(c => ASheet.Cells[2, c].Text));
          int ARows = F_Selected ? 1 : ATagIDs.Length;
          Assert.Equal(2 + ARows, ASheet.Dimension.End.Row);
          Assert.Equal(ARows, ASheet.Tables.Single().Address.Rows - 1);
        }
      }
    }
  }
}
