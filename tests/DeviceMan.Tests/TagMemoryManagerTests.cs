using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DeviceMan;
using OfficeOpenXml;
using Xunit;
using static DeviceMan.Tests.tJobsRig;

namespace DeviceMan.Tests
{
  // The Tag Memory Manager's tag list as the user works it once tags are downloaded: its Sort List menu, its
  // export to Excel and Open GPS Coordinates, through MainForm's handlers and export code.
  public class TagMemoryManagerTests : IDisposable
  {
    readonly tJobsRig Rig = new tJobsRig();
    readonly DataGridView AGrid;
    static readonly ulong[] ATagIDs = { 0x8000F5B1D2E3A403UL, 0x8000F5B1D2E3A401UL, 0x8000F5B1D2E3A402UL };

    public TagMemoryManagerTests() {
      Rig.Form = new MainForm();
      Rig.Form.Show();
      Pump(1500);
      AGrid = Rig.Get<DataGridView>("dataGridViewDownload");
      // Scanned in the reverse order of their IDs, so that each sort gives another order.
      for (int i = 0; i < ATagIDs.Length; i++)
        Rig.Call("DoAddNewDownloadTag", new tDecodedTag { TagID = ATagIDs[i], ScanDateTime = new DateTime(2024, 5, 6, 7, 8, 9).AddMinutes(-i) });
      Rig.Call("DoUpdateDownloadDataSource");
    }

    public void Dispose() => Rig.Dispose();

    ulong[] Listed() => AGrid.Rows.Cast<DataGridViewRow>().Select(r => ((DataSetTags.DataTableDownloadRow)r.DataBoundItem).TagID).ToArray();

    void Sort(string AItem) {
      Rig.Get<ToolStripMenuItem>("toolStripMenuItemDownloadSort" + AItem).PerformClick();
      Pump(200);
      Assert.True(Rig.Get<ToolStripMenuItem>("toolStripMenuItemDownloadSort" + AItem).Checked);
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
      var ATable = Rig.Get<DataSetTags>("dataSetTags").DataTableDownload;
      for (ulong i = 0; i < 10000; i++) {
        var ARow = ATable.NewDataTableDownloadRow();
        ARow.TagID = 0x8000F5B1D2E40000UL + i;
        ATable.AddDataTableDownloadRow(ARow);
      }
      Sort("ID");
      Assert.Equal(10000, AGrid.Rows.Count);
      Assert.Equal(ATagIDs.OrderBy(x => x), Listed().Take(3));
    }

    // Remove Selected Tag ID on a saved list: the tag leaves the list, and the tag left of a pair is no longer a duplicate.
    [Fact]
    public void Remove_selected_tag_leaves_the_list_and_the_duplicates_of_the_tags_left() {
      var ATable = Rig.Get<DataSetTags>("dataSetTags").DataTableDownload;
      var ACopy = ATable.NewDataTableDownloadRow();
      ACopy.TagID = ATagIDs[1];
      ATable.AddDataTableDownloadRow(ACopy);
      ATable.AcceptChanges();
      Rig.Call("DoUpdateDownloadDuplicates");
      Sort("None");
      Assert.Equal(1, Rig.Get<int>("DownloadDuplicates"));
      AGrid.ClearSelection();
      AGrid.Rows[1].Selected = true;
      Rig.Run(() => Rig.Get<ToolStripMenuItem>("toolStripMenuItemDownloadDeleteSelected").PerformClick());
      Assert.Equal(new[] { ATagIDs[0], ATagIDs[2], ATagIDs[1] }, Listed());
      Assert.Equal(0, Rig.Get<int>("DownloadDuplicates"));
      Assert.DoesNotContain(AGrid.Rows.Cast<DataGridViewRow>(), r => ((DataSetTags.DataTableDownloadRow)r.DataBoundItem).IsDuplicate);
      Assert.Contains("Remove Selected Tag ID: Removed 1 tag ID.", Rig.Messages);
    }

    // The browser stand-in (stubs/outside/IExplore.exe, on PATH) gets the map of the one tag selected; a tag
    // without a position gets the program's message instead.
    [Fact]
    public void Open_GPS_Coordinates_hands_the_map_of_the_tag_position_to_the_browser() {
      Rig.DoPutOutsideOnPath();
      Rig.Call("DoAddNewDownloadTag", new tDecodedTag { TagID = 0x8000F5B1D2E3A404UL, ScanDateTime = DateTime.Now, F_GPSPresent = true, GPS_Latitude = 45.123456m, GPS_Longitude = -75.654321m });
      Rig.Call("DoUpdateDownloadDataSource");
      foreach (int ARow in new[] { 0, 3 }) {
        AGrid.ClearSelection();
        AGrid.Rows[ARow].Selected = true;
        Rig.Get<ToolStripMenuItem>("toolStripMenuItemDownloadOpenMap").PerformClick();
      }
      Assert.Equal(new[] { "Error: Missing or invalid GPS coordinates" }, Rig.Messages);
      Assert.True(PumpUntil(() => File.Exists(Rig.Trace) && File.ReadAllText(Rig.Trace).EndsWith("\n")), "no browser");
      Assert.Equal("IExplore: https://www.google.com/maps/place//@45.123456,-75.654321,1000m/data=!3m1!1e3!4m2!3m1!1s0x0:0x0", File.ReadAllText(Rig.Trace).Trim());
    }

    [Fact]
    public void Export_to_Excel_writes_the_header_and_one_row_a_tag_for_all_or_the_selected_rows() {
      foreach (bool F_Selected in new[] { false, true }) {
        if (F_Selected) { AGrid.ClearSelection(); AGrid.Rows[1].Selected = true; }
        string AFile = Path.Combine(Rig.AHome, "export" + F_Selected + ".xlsx");
        var AArgs = new object[] { AGrid, Rig.Get<DataSetTags>("dataSetTags").DataTableDownload, AFile, F_Selected, false, "File Name", "Downloaded Tag IDs", 1d, null, null };
        Assert.True((bool)typeof(MainForm).GetMethod("ExportToExcelFile", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Rig.Form, AArgs), (string)AArgs[8]);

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
