/*
 * Binds downloaded rows to the grid, paging them through a navigator whose items are row offsets
 * once the row count exceeds DownloadListPageSize. DoUpdateDownloadDataSource picks a page from
 * the navigator's current offset, rebuilds the grid source only when the page or sort changed, and
 * updates the sort menu checks. The navigator's CurrentChanged handler calls back into it, and the
 * suspend flag stops that loop while the navigator is being rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.Win32;

namespace DeviceMan
{
    public partial class MainForm : Form
    {
        void DoUpdateDownloadDataSource()
        {
            // Reassigning the navigator's data source below raises CurrentChanged, which would
            // re-enter this method without this flag.
            F_SuspendDownloadNavigatorEvents = true;
            try
            {
                if (!F_DownloadActive)
                {
                    int Count = dataSetTags.DataTableDownload.Count;
                    if (Count > DownloadListPageSize)
                    {
                        // One entry per page start, e.g. 25,000 rows with a page size of 10,000
                        // gives offsets 0, 10,000 and 20,000.
                        List<int> offsetList = new List<int>();
                        for (int x = 0; x < Count; x += DownloadListPageSize)
                            offsetList.Add(x);
                        int position = bindingSourceDownloadNavigator.Position;
                        bindingSourceDownloadNavigator.DataSource = offsetList;
                        if (position > 0 && position < offsetList.Count)
                            bindingSourceDownloadNavigator.Position = position;

                        int offset = (int)bindingSourceDownloadNavigator.Current;
                        int last = offset + DownloadListPageSize;
                        // The last page is clamped, so offset 20,000 gives last 25,000, not
                        // 30,000.
                        if (last > Count)
                            last = Count;

                        // The sorted list is rebuilt only when the page bounds or sort order
                        // differ from the cached values, or when nothing is bound yet.
                        if (dataTableDownloadBindingSource.DataSource == null ||
                            DoUpdateDownloadDataSource_LastOffset != offset ||
                            DoUpdateDownloadDataSource_LastLast != last ||
                            DoUpdateDownloadDataSource_LastSort != DownloadListSortItem)
                        {
                            dataTableDownloadBindingSource.DataSource = DoGetSortedDownloadRows().Skip(offset).Take(DownloadListPageSize).ToList();
                            DoUpdateDownloadDataSource_PageNumber = offset / DownloadListPageSize;
                            DoUpdateDownloadDataSource_LastOffset = offset;
                            DoUpdateDownloadDataSource_LastLast = last;
                            DoUpdateDownloadDataSource_LastSort = DownloadListSortItem;
                        }
                        // The range is shown one-based, e.g. offset 20,000 shows "20,001 to
                        // 25,000".
                        bindingDownloadNavigatorDisplayedItem.Text = "Displayed Records: " + (offset + 1).ToString("#,#") + " to " + last.ToString("#,#");
                        panelDownloadNavigator.Visible = true;
                    }
                    else
                    {
                        bindingSourceDownloadNavigator.DataSource = null;
                        dataTableDownloadBindingSource.DataSource = DoGetSortedDownloadRows().ToList();
                        // The -1 values differ from any real offset, so the next paged call always
                        // rebuilds.
                        DoUpdateDownloadDataSource_PageNumber = -1;
                        DoUpdateDownloadDataSource_LastOffset = -1;
                        DoUpdateDownloadDataSource_LastLast = -1;
                        panelDownloadNavigator.Visible = false;
                    }
                    // Exactly one sort item ends up checked, the one matching
                    // DownloadListSortItem.
                    toolStripMenuItemDownloadSortID.Checked = DownloadListSortItem == tDownloadSortItem.SortItem.SI_ID;
                    toolStripMenuItemDownloadSortScanTime.Checked = DownloadListSortItem == tDownloadSortItem.SortItem.SI_ScanDateTime;
                    toolStripMenuItemDownloadSortDownloadTime.Checked = DownloadListSortItem == tDownloadSortItem.SortItem.SI_DownloadDateTime;
                    toolStripMenuItemDownloadSortIsDuplicate.Checked = DownloadListSortItem == tDownloadSortItem.SortItem.SI_IsDuplicate;
                    toolStripMenuItemDownloadSortFileName.Checked = DownloadListSortItem == tDownloadSortItem.SortItem.SI_FileName;
                    toolStripMenuItemDownloadSortNone.Checked = DownloadListSortItem == tDownloadSortItem.SortItem.SI_NONE;
                    return;
                }
                else
                {
                    // While a download is active the grid is unbound and the navigator is hidden.
                    dataTableDownloadBindingSource.DataSource = null;
                    panelDownloadNavigator.Visible = false;
                }
            }
            catch { }
            finally
            {
                // Cleared in finally so navigator events resume even when an exception is thrown.
                F_SuspendDownloadNavigatorEvents = false;
            }
        }

        private void bindingSourceDownloadNavigator_CurrentChanged(object sender, EventArgs e)
        {
            if (!F_SuspendDownloadNavigatorEvents)
                DoUpdateDownloadDataSource();
        }

        /// <summary>
        /// Handling DataError keeps the grid from showing its default error dialog.
        /// </summary>
        private void dataGridViewDownload_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            // Frees designer-created components only on explicit disposal, not from a finalizer.
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }
    }
}
