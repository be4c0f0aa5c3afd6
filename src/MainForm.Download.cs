/*
 * Runs reader memory downloads and manages the in-memory Download tag table behind the download
 * grid. DoStartDownload resets the per-download counters and shows the options dialog.
 * Text-protocol readers then get their commands through DoStartDownload_ASCII; the other readers
 * go to asynchronous downloaders whose batch and completion callbacks are passed back onto the UI
 * thread with Invoke. Lines from text-protocol readers go through DoProcessDownloadReceived, which
 * either adds a parsed tag via DoAddNewDownloadTag or watches for the reader's end-of-download
 * reply and sets F_DownloadFinished. Duplicates are tracked through InternalDownloadList on a
 * masked tag ID, and each list edit ends by recomputing duplicates, re-binding the grid, saving
 * the database and refreshing the status bar.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Data;
using DeviceMan.Properties;
using System.Reflection;
using System.Threading.Tasks;

namespace DeviceMan
{
    public partial class MainForm : Form
    {
        #region Thread Managemet
        /// <summary>
        /// Stop all threads
        /// </summary>
        private void DoStopThreads()
        {
            // A thread is joined only once it has been started, because Thread.Join on an
            // unstarted thread throws; a thread that has already ended returns from Join at once.
            // Each join blocks the calling thread until that worker finishes, so all five threads
            // below have ended before a new operation reuses these fields.
            if ((threadStartDownloadMUX != null) &&
                (threadStartDownloadMUX.ThreadState != System.Threading.ThreadState.Unstarted))
            {
                threadStartDownloadMUX.Join();
            }
            if ((threadStartEraseMUX != null) &&
                (threadStartEraseMUX.ThreadState != System.Threading.ThreadState.Unstarted))
            {
                threadStartEraseMUX.Join();
            }
            if ((threadStartDownloadPocket != null) &&
                (threadStartDownloadPocket.ThreadState != System.Threading.ThreadState.Unstarted))
            {
                threadStartDownloadPocket.Join();
            }
            if ((threadStartErasePocket != null) &&
                (threadStartErasePocket.ThreadState != System.Threading.ThreadState.Unstarted))
            {
                threadStartErasePocket.Join();
            }
            if ((threadSetReaderDateTime != null) &&
                (threadSetReaderDateTime.ThreadState != System.Threading.ThreadState.Unstarted))
            {
                threadSetReaderDateTime.Join();
            }
        }
        #endregion
        #region Download Operations
        #region Tag List Update
        /// <summary>
        ///  Update duplicates in the list according to the downloaded data
        /// </summary>
        private void DoUpdateDownloadDuplicates()
        {
            // The count is built locally and stored in DownloadDuplicates only at the end, so a
            // pass stopped by an exception still stores the rows counted before the failure.
            int Duplicates = 0;
            // The lookup is emptied first so the walk rebuilds it from the rows as they stand now.
            // Rows sharing a masked ID are judged in table order, so which of them gets marked
            // depends on which rows came earlier.
            InternalDownloadList.ResetLookup();
            // Detaching the grid keeps it from reacting while IsDuplicate is rewritten row by row;
            // each caller in this file runs DoUpdateDownloadDataSource right afterwards, which
            // binds it again.
            dataTableDownloadBindingSource.DataSource = null;
            try
            {
                int Idx = 0;
                foreach (DataSetTags.DataTableDownloadRow ARow in dataSetTags.DataTableDownload.Rows)
                {
                    // The progress display is refreshed once every 4096 rows: Idx values 0, 4096,
                    // 8192 and so on pass the mask test, and all others skip it.
                    if ((Idx & 0xFFF) == 0)
                    {
                        DoProgressShow(Idx, dataSetTags.DataTableDownload.Rows.Count, "Updating Downloads list...");
                    }
                    Idx++;

                    // Rows removed with Delete() stay in Rows until changes are accepted, and
                    // reading a field of such a row throws, so they are skipped here.
                    if (ARow.RowState == DataRowState.Deleted)
                    {
                        continue;
                    }

                    ulong ATagID = ARow.TagID;
                    // The mask clears bits 52 to 59 of the ID and keeps the rest, so IDs that
                    // differ only in those bits count as the same tag. For example,
                    // 0x1230000000000001 and 0x1000000000000001 both become 0x1000000000000001.
                    // This call passes true, the same form DoAddNewDownloadTag uses only after it
                    // has added a row.
                    bool F_Duplicate = InternalDownloadList.LookupValue(ATagID & 0xF00FFFFFFFFFFFFFUL, true);
                    ARow.IsDuplicate = F_Duplicate;
                    if (F_Duplicate)
                    {
                        Duplicates++;
                    }
                }
                // Clears the progress text that DoProgressShow left in the status label.
                toolStripStatusLabelCommStatus.Text = "";
                statusStrip.Update();
            }
            catch { }
            DownloadDuplicates = Duplicates;
        }
        #endregion
        #region Download List Operations
        /// <summary>
        /// Erase Download data
        /// </summary>
        private void DoEraseDownload()
        {
            try
            {
                // DataTable.Clear removes every row outright instead of marking rows deleted, so
                // no deleted rows are left for the later walks to skip.
                dataSetTags.DataTableDownload.Clear();
            }
            catch { }
            finally
            {
                // The finally block runs the same refresh whether or not Clear threw. It rebuilds
                // the duplicate flags and the lookup (empty after a full clear), re-binds the
                // grid, saves and refreshes the status bar.
                DoUpdateDownloadDuplicates();
                DoUpdateDownloadDataSource();
                DataBaseManager_DoSaveDatabase(true);
                DoUpdateStatusBar();                
            }
        }
        /// <summary>
        /// Erase Selected Download Items
        /// </summary>
        private void DoEraseDownloadSelected()
        {
            // c counts only rows that were actually deleted, and it decides which message is shown
            // after the refresh.
            int c = 0;
            try
            {
                // Index_Tag keys are gathered before any delete, so SelectedRows is never walked
                // while the bound table is changing underneath it.
                List<int> idxList = new List<int>();
                foreach (DataGridViewRow row in this.dataGridViewDownload.SelectedRows)
                {
                    DataSetTags.DataTableDownloadRow ARow = null;

                    // A grid row may expose either the typed row itself or a DataRowView wrapping
                    // it, depending on how the grid is bound. Both branches end with the same
                    // DataTableDownloadRow.
                    if (row.DataBoundItem is DataSetTags.DataTableDownloadRow)
                    {
                        ARow = (DataSetTags.DataTableDownloadRow)row.DataBoundItem;
                    }
                    else
                    {
                        ARow = (DataSetTags.DataTableDownloadRow)((DataRowView)row.DataBoundItem).Row;
                    }

                    if (ARow != null)
                    {
                        idxList.Add(ARow.Index_Tag);
                    }
                }

                // The grid is detached before deleting so it does not react to each Delete; the
                // finally block binds it again.
                dataTableDownloadBindingSource.DataSource = null;

                foreach (int AIdx in idxList)
                {
                    // Each row is found by its Index_Tag key and marked deleted. If any step
                    // throws, the empty catch ends the loop and c keeps the number deleted so far.
                    dataSetTags.DataTableDownload.FindByIndex_Tag(AIdx).Delete();
                    c++;
                }
            }
            catch { }
            finally
            {
                // Runs even after a failure, so duplicate flags are recomputed without the removed
                // rows, the grid is re-bound and the database is saved.
                DoUpdateDownloadDuplicates();
                DoUpdateDownloadDataSource();
                DataBaseManager_DoSaveDatabase(true);
                DoUpdateStatusBar();                
            }
            // The count is reported only after the refresh, so the message appears over a grid
            // that already reflects the removal.
            if (c > 0)
            {
                MessageBox.Show("Removed " + c.ToString() + " tag ID.", "Remove Selected Tag ID", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show("No tag ID removed.", "Remove Selected Tag ID", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        /// <summary>
        /// Remove Tag ID duplicates from the Download list
        /// </summary>
        private void DoRemoveDownloadDuplicates()
        {
            int c = 0;
            try
            {
                // Only rows with IsDuplicate set are chosen, so the row that the last duplicate
                // pass left unflagged for each masked ID survives. For example, three rows sharing
                // an ID, with the later two flagged, leave one row. Rows with a null IsDuplicate
                // are filtered out first because reading the typed property on a null value
                // throws.
                List<int> idxList = (from x in dataSetTags.DataTableDownload where !x.IsIsDuplicateNull() && x.IsDuplicate select x.Index_Tag).ToList();

                dataTableDownloadBindingSource.DataSource = null;

                foreach (int AIdx in idxList)
                {
                    // Each row is looked up again by key and skipped if missing, so c counts only
                    // rows really deleted.
                    DataSetTags.DataTableDownloadRow ARow = dataSetTags.DataTableDownload.FindByIndex_Tag(AIdx);
                    if (ARow != null)
                    {
                        ARow.Delete();
                        c++;
                    }
                }
            }
            catch { }
            finally
            {
                DoUpdateDownloadDuplicates();
                DoUpdateDownloadDataSource();
                DataBaseManager_DoSaveDatabase(true);
                // this datasource update has been moved to the finally block in purpose - to be executed even if PREVIOUS exception has occured
                DoUpdateStatusBar();
                // the same intention
            }
            if (c > 0)
            {
                string A = "";
                // The wording follows the count: c = 1 gives "Removed 1 duplicate tag ID.", while
                // c = 3 gives "Removed 3 duplicate tag IDs."
                if (c > 1)
                {
                    A = " duplicate tag IDs.";
                }
                else
                {
                    A = " duplicate tag ID.";
                }
                MessageBox.Show("Removed " + c.ToString() + A, "Remove Duplicates", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                MessageBox.Show("No duplicate tag ID found.","Remove Duplicates",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
            }
        }
        /// <summary>
        /// Remove Test Tags from Download list
        /// </summary>
        private void DoRemoveDownloadTestTags()
        {
            int c = 0;
            try
            {
                // Rows with a null or zero TagID are left out before IsTagTestTag is consulted, so
                // only real IDs are judged as test tags.
                List<int> idxList = (from x in dataSetTags.DataTableDownload where !x.IsTagIDNull() && (x.TagID != 0) && tTagClass.IsTagTestTag(x.TagID) select x.Index_Tag).ToList();

                dataTableDownloadBindingSource.DataSource = null;
                foreach (int AIdx in idxList)
                {
                    DataSetTags.DataTableDownloadRow ARow = dataSetTags.DataTableDownload.FindByIndex_Tag(AIdx);
                    if (ARow != null)
                    {
                        ARow.Delete();
                        c++;

                    }
                }
            }
            catch { }
            finally
            {
                DoUpdateDownloadDuplicates();
                DoUpdateDownloadDataSource();
                // this datasource update has been moved to the finally block in purpose - to be executed even if PREVIOUS exception has occured
                DoUpdateStatusBar();
                // the same intention
            }
            if (c > 0)
            {
                string A = "";
                if (c > 1)
                {
                    A = " test tags.";        
                }
                else
                {
                    A = " test tag.";
                }
                MessageBox.Show("Removed " + c.ToString() + A, "Remove Test Tags", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                MessageBox.Show("No test tags found.", "Remove Test Tags", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            // Here the save runs only after the user has dismissed the result message, outside the
            // finally block.
            DataBaseManager_DoSaveDatabase(true);
        }
        /// <summary>
        /// Add New Tag to the Download database
        /// </summary>
        /// <param name="ATag">Tag {tDecodedTag}</param>
        /// <returns>True if the Tag was added</returns>
        private bool DoAddNewDownloadTag(tDecodedTag ATag)
        {
            bool result = false;

            try
            {
                // Every tag handed in is counted here even if it is filtered out later. The
                // Downloaded totals describe what the reader sent, and the DownloadedAddedToList
                // totals describe what reached the table.
                DownloadedTagsCount++;
                // The check passes false. The call with true comes only after the row has been
                // added, so tags that are filtered out never reach that call.
                bool F_Duplicate = InternalDownloadList.LookupValue(ATag.TagID & 0xF00FFFFFFFFFFFFFUL, false);
                if (F_Duplicate)
                {
                    DownloadedDuplicatesCount++;
                }
                // Test-tag status is decided on the full unmasked ID, unlike the duplicate check
                // above.
                bool F_TestTag = tTagClass.IsTagTestTag(ATag.TagID);
                if (F_TestTag)
                {
                    DownloadedTestTagsCount++;
                }
                // A tag is kept only if it passes both filters: a duplicate needs
                // F_DownloadDuplicates and a test tag needs F_DownloadTestTags. For example, a
                // duplicate test tag with only F_DownloadTestTags set is counted in both
                // Downloaded totals but not added, and the method returns false.
                if ((!F_Duplicate) || (F_DownloadDuplicates))
                {
                    if ((!F_TestTag) || (F_DownloadTestTags))
                    {
                        DataSetTags.DataTableDownloadRow ARow = dataSetTags.DataTableDownload.NewDataTableDownloadRow();
                        ARow.ScanDateTime = ATag.ScanDateTime;
                        // DownloadDateTime is the local time of adding, while ScanDateTime is the
                        // timestamp carried in the reader's record.
                        ARow.DownloadDateTime = DateTime.Now;
                        ARow.SerialNum = ATag.SerialNum;
                        ARow.TagID = ATag.TagID;
                        ARow.IsDuplicate = F_Duplicate;
                        ARow.ReaderID = ATag.ReaderID;
                        ARow.AntennaID = ATag.AntennaID;
                        ARow.NewTemperature = ATag.Temperature;
                        ARow.SignalLevel = ATag.SignalLevel;
                        // Without GPS data both coordinates are filled with MAX_DEV_LEN instead of
                        // being left null, so the columns always hold a value.
                        if (ATag.F_GPSPresent)
                        {
                            ARow.GPS_Latitude = ATag.GPS_Latitude;
                            ARow.GPS_Longitude = ATag.GPS_Longitude;
                        }
                        else
                        {
                            ARow.GPS_Latitude = MAX_DEV_LEN;
                            ARow.GPS_Longitude = MAX_DEV_LEN;
                        }
                        // DownloadFileName holds whatever the current download last set: a
                        // file-name line from the reader, the "Node" label for IS1001-MC/MUX
                        // records, or the empty string DoStartDownload starts with.
                        ARow.FileName = DownloadFileName;
                        dataSetTags.DataTableDownload.AddDataTableDownloadRow(ARow);

                        if (F_Duplicate)
                        {
                            // Bumping DownloadDuplicates here keeps it in step with the count a
                            // full DoUpdateDownloadDuplicates pass would store, without rescanning
                            // the table.
                            DownloadDuplicates++;
                        }

                        InternalDownloadList.LookupValue(ATag.TagID & 0xF00FFFFFFFFFFFFFUL, true);
                        // The grid binding is refreshed after each added tag rather than once at
                        // the end of the download.
                        DoUpdateDownloadDataSource();

                        if (F_Duplicate)
                        {
                            DownloadedAddedToListDuplicatesCount++;
                        }
                        if (F_TestTag)
                        {
                            DownloadedAddedToListTestTagsCount++; 
                        }
                        DownloadedAddedToListTagsCount++;                        

                        result = true;
                    }
                }
            }
            catch
            {
                // Any exception reports the tag as not added, while the counters already
                // incremented before the failure keep their values.
                result = false;
            }
            return result;
        }
        #endregion
        /// <summary>
        /// Process downloaded raw string
        /// </summary>
        /// <param name="AString">String {string}</param>
        private void DoProcessDownloadReceived(string AString)
        {
            try
            {
                // The records carry the reader's own date order: the BPR 3001 dates them year first,
                // and the RS601 download sets its reader to DD/MM/YY ("Z10") before "GV"; the HPR,
                // HPR Lite and GPR Plus downloads set their readers to the application's format.
                tDecodedTag ATag = tTagClass.DoParseDownloadRecord(AString, CurrentReader,
                    (CurrentReader == tReader.ReaderType.BPR3001) ? (int)tAppSettings.tDateFormat.ISO :
                    (CurrentReader == tReader.ReaderType.RS601) ? (int)tAppSettings.tDateFormat.DMY : AppSettings.DateFormat);
                // A TagID above zero marks a parsed tag record. Every other line, including one
                // the parser could not read, is handled below as a reader message.
                if (ATag.TagID > 0)
                {                                            
                    if ((MainForm.CurrentReader == tReader.ReaderType.IS1001MC) ||
                        (MainForm.CurrentReader == tReader.ReaderType.IS1001MUX))
                    {
                        // Multi-node readers label each record with its node, taken from AntennaID
                        // as two upper-case hex digits: AntennaID 10 gives "Node 0A".
                        DownloadFileName = "Node " + ATag.AntennaID.ToString("X2");
                    }
                    DoAddNewDownloadTag(ATag);
                }
                else
                {
                    // The date-format warning is shown at most once per download, because
                    // DoStartDownload clears F_ErrorDateFormatDetectedMessageShown before each
                    // start.
                    if (ATag.F_ErrorDateFormatDetected && !F_ErrorDateFormatDetectedMessageShown)
                    {
                        F_ErrorDateFormatDetectedMessageShown = true;
                        MessageBox.Show("Incorrect reader Date/Time format detected.\r\nEnsure Date/Time format in application settings matches Date/Time format configured in reader.", "Error Processing Reader Data", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                   
                    //it's a message
                    switch (CurrentReader)
                    {
                        case tReader.ReaderType.HPR:
                            // For HPR, a line longer than 4 characters containing ":FdA" or
                            // "Download Complete" (case-sensitive) ends the download, and the
                            // break leaves the switch so that line is never taken as a file name.
                            if (AString.Length > 4)
                            {
                                if ((AString.Contains(":FdA")) ||
                                    (AString.Contains("Download Complete")))
                                {
                                    F_DownloadFinished = true;
                                    break;
                                }
                            }
                            // Other HPR lines of at least 13 characters containing ".tag" in any
                            // case become the file name stored with the tags that follow.
                            if ((AString.Length >= 13) && (AString.ToLower().Contains(".tag")))
                            {
                                DownloadFileName = AString;
                            }
                            break;
                        case tReader.ReaderType.HPRLite:
                            // Both of these reader types finish only when the whole line equals
                            // this text exactly, compared case-sensitively.
                            if (AString.Equals("Entire memory file downloaded"))
                            {
                                F_DownloadFinished = true;
                            }
                            break;
                        case tReader.ReaderType.GPRPlus:
                            if (AString.Equals("Entire memory file downloaded"))
                            {
                                F_DownloadFinished = true;
                            }
                            break;
                        case tReader.ReaderType.BPR3001:
                            // For BPR 3001, "download complete" matches in any case. Otherwise a
                            // line of at least 5 characters containing ".tag" becomes the file
                            // name.
                            if (AString.ToLower().Contains("download complete"))
                            {
                                F_DownloadFinished = true;
                                break;
                            }
                            if ((AString.Length >= 5) && (AString.ToLower().Contains(".tag")))
                            {
                                DownloadFileName = AString; 
                            }
                            break;
                        case tReader.ReaderType.RS601:
                            // The line must be longer than three characters and start with "*PR",
                            // so a line that is exactly "*PR" does not end the download.
                            if (AString.Length > 3)
                            {
                                if (AString.Substring(0, 3).Equals("*PR"))
                                {
                                    F_DownloadFinished = true;
                                }
                            }
                            break;
                        case tReader.ReaderType.IS1001:
                            // The reader's text is kept in DownloadErrorString so it can be
                            // reported as an error instead of a success summary.
                            if (AString.Contains("Memory Functions Disabled"))
                            {
                                DownloadErrorString = AString;
                                F_DownloadFinished = true;
                            }
                            // The two words may appear anywhere in the line and in any case, so
                            // "Download is complete" also matches.
                            if (AString.ToLower().Contains("download") && AString.ToLower().Contains("complete"))
                            {
                                F_DownloadFinished = true;
                            }
                            break;
                        case tReader.ReaderType.IS1001MC:
                        case tReader.ReaderType.IS1001MUX:
                        case tReader.ReaderType.BLERM310:
                        case tReader.ReaderType.BLEIS1001:
                        case tReader.ReaderType.BLEASR650:
                        case tReader.ReaderType.BLEALEIS:
                        case tReader.ReaderType.BioProbe:
                            // The newer reader types listed above share this same loose two-word
                            // end check.
                            if (AString.ToLower().Contains("download") && AString.ToLower().Contains("complete"))
                            {
                                F_DownloadFinished = true;
                            }
                            break;
                        case tReader.ReaderType.PocketReader:
                            // The Pocket Reader exchange is driven from here. Each reply is
                            // compared exactly, including the two leading spaces of the memory
                            // lines, and answered with a single byte through DoSendByte; only
                            // "Done" also ends the download.
                            string AReply = "Done";
                            if ((AString.Length == AReply.Length) && (AString.Equals(AReply)))
                            {
                                F_DownloadFinished = true;
                                DoSendByte(120);
                            }
                            else
                            {
                                AReply = "  Memory: disabled";
                                if ((AString.Length == AReply.Length) && (AString.Equals(AReply)))
                                {
                                    DoSendByte(109);
                                }
                                else
                                {
                                    AReply = "  Memory: enabled";
                                    if ((AString.Length == AReply.Length) && (AString.Equals(AReply)))
                                    {
                                        DoSendByte(100);
                                    }
                                }
                            }
                            break;
                        default:
                            // no default handling
                            break;
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Stops earlier worker threads, resets every per-download counter and flag, asks the user
        /// for options, then starts the reader-specific download. The options dialog is disposed at
        /// the end whether or not the user confirmed.
        /// </summary>
        private void DoStartDownload()
        {
            // Joining leftover threads first ensures an earlier Pocket Reader, erase or
            // clock-setting thread is no longer running when the flags below are reset.
            DoStopThreads();
            // The download starts with no file name, so tags that arrive before the reader sends a
            // file-name line are stored with an empty FileName.
            DownloadFileName = "";

            DownloadedTagsCount = 0;
            DownloadedTestTagsCount = 0;
            DownloadedDuplicatesCount = 0;

            DownloadedAddedToListTagsCount = 0;
            DownloadedAddedToListTestTagsCount = 0;
            DownloadedAddedToListDuplicatesCount = 0;

            // These must be cleared before any command is sent, because the polling task in
            // DoStartDownload_ASCII reads them to decide when and how the download ended.
            F_DownloadFinished = false;
            DownloadErrorString = string.Empty;
            F_ErrorDateFormatDetectedMessageShown = false;

            FStartDownload StartDownload = new FStartDownload(true);

            StartDownload.F_DownloadDuplicates = F_DownloadDuplicates;

            StartDownload.F_DownloadTestTags = F_DownloadTestTags;

            // With Bluetooth open, or a reader type that cannot use a modem, the dialog receives
            // null for the modem option. If it is still null on return, GetValueOrDefault below
            // turns it into false.
            if ((F_BT_Opened) || (!tReader.ModemConnectionPossible[(int)CurrentReader]))
            {
                StartDownload.F_ModemConnection = null;
            }
            else
            {
                StartDownload.F_ModemConnection = F_ModemConnection;
            }
            if (StartDownload.ShowDialog() == DialogResult.OK)
            {
                //save and assign user selected values
                F_DownloadDuplicates = StartDownload.F_DownloadDuplicates;
                F_DownloadTestTags = StartDownload.F_DownloadTestTags;
                F_ModemConnection = StartDownload.F_ModemConnection.GetValueOrDefault();
                //start selected type of the download
                string ATitle = "";
                string AProcessName = "";
                // This is the batch size, in records, handed to the asynchronous downloaders. A
                // modem connection always uses 16, and direct links use a per-reader value.
                ushort AMaxRecordsPerDownload = 100; //default larege value (split long downloads)
                switch (CurrentReader)
                {
                    case tReader.ReaderType.HPR:
                    case tReader.ReaderType.HPRLite:
                    case tReader.ReaderType.GPRPlus:
                    case tReader.ReaderType.BPR3001: // BPR3001
                    case tReader.ReaderType.RS601:
                    case tReader.ReaderType.PocketReader:
                        // All text-protocol readers share DoStartDownload_ASCII, with title and
                        // process text built from the reader's display name in ReaderTypeStr.
                        DoStartDownload_ASCII(tReader.ReaderTypeStr[(int)CurrentReader] + " Memory Download", "Downloading tags from " + tReader.ReaderTypeStr[(int)CurrentReader] + " memory");
                        break;
                    case tReader.ReaderType.IS1001:
                        ATitle = "IS1001 Reader Memory Download";
                        AProcessName = "Downloading tags from IS1001 reader memory";
                        if (F_ModemConnection)
                        {
                            AMaxRecordsPerDownload = 16;
                        }
                        else
                        {
                            AMaxRecordsPerDownload = MAX_DEV_LEN;
                        }

                        // The active flag, status bar and connection controls are updated before
                        // the download is started, so the UI already shows it when the first batch
                        // arrives.
                        F_DownloadActive = true;
                        DoUpdateStatusBar();
                        DoConnectionControl();

                        CommStatus = AProcessName;

                        // The callbacks go through this.Invoke so the table and grid are touched
                        // only on the UI thread. Invoke waits for each delegate to finish, so
                        // batches are added one after another, and DoCompleteDownload_NewProtocol
                        // runs before the result message.
                        DeviceManager_IS1001Reader_DownloadTagsASync(ATitle, AProcessName, AMaxRecordsPerDownload,
                            (List<tDecodedTag> ATagsList) =>  // each next batch arrived
                            {
                                this.Invoke((MethodInvoker)delegate { DoProcessTags_NewProtocol(ATagsList); });
                            },
                            (bool IsCancelled, bool IsSuccess, string ErrorMessage) => // complete or cancel
                            {
                                this.Invoke((MethodInvoker)delegate { DoCompleteDownload_NewProtocol(); });
                                this.Invoke((MethodInvoker)delegate { DoShowResultsDownload_NewProtocol(ATitle, IsCancelled, IsSuccess, ErrorMessage); });
                            });

                        break;
                    case tReader.ReaderType.IS1001MC:
                        ATitle = "Master Controller Memory Download";
                        AProcessName = "Downloading tags from IS1001-MC memory";
                        if (F_ModemConnection)
                        {
                            AMaxRecordsPerDownload = 16;
                        }
                        else
                        {
                            AMaxRecordsPerDownload = 64;
                        }

                        F_DownloadActive = true;
                        DoUpdateStatusBar();
                        DoConnectionControl();

                        CommStatus = AProcessName;                        

                        DeviceManager_IS1001MC_DownloadTagsASync(ATitle, AProcessName, AMaxRecordsPerDownload,
                            (List<tDecodedTag> ATagsList) =>  // each next batch arrived
                            {
                                this.Invoke((MethodInvoker)delegate { DoProcessTags_NewProtocol(ATagsList); });
                            },
                            (bool IsCancelled, bool IsSuccess, string ErrorMessage) => // complete or cancel
                            {
                                this.Invoke((MethodInvoker)delegate { DoCompleteDownload_NewProtocol(); });
                                this.Invoke((MethodInvoker)delegate { DoShowResultsDownload_NewProtocol(ATitle, IsCancelled, IsSuccess, ErrorMessage); });                                
                            });

                        break;
                    case tReader.ReaderType.IS1001MUX:
                        ATitle = "Reader Memory Download";
                        AProcessName = "Downloading tags from IS1001-MUX memory";
                        if (F_ModemConnection)
                        {
                            AMaxRecordsPerDownload = 16;
                        }
                        else
                        {
                            AMaxRecordsPerDownload = 64;
                        }

                        F_DownloadActive = true;
                        DoUpdateStatusBar();
                        DoConnectionControl();
                        
                        CommStatus = AProcessName;

                        DeviceManager_IS1001MUX_DownloadTagsASync(ATitle, AProcessName, AMaxRecordsPerDownload,
                            (List<tDecodedTag> ATagsList) =>
                            {
                                this.Invoke((MethodInvoker)delegate { DoProcessTags_NewProtocol(ATagsList); });
                            },
                            (bool IsCancelled, bool IsSuccess, string ErrorMessage) => // complete or cancel
                            {
                                this.Invoke((MethodInvoker)delegate { DoCompleteDownload_NewProtocol(); });
                                this.Invoke((MethodInvoker)delegate { DoShowResultsDownload_NewProtocol(ATitle, IsCancelled, IsSuccess, ErrorMessage); });
                            });

                        break;
                    case tReader.ReaderType.BLERM310:
                    case tReader.ReaderType.BLEALEIS:
                        ATitle = "BLE Data Logger Memory Download";
                        AProcessName = "Downloading tags from BLE Data Logger memory";
                        if (F_ModemConnection)
                        {
                            AMaxRecordsPerDownload = 16;
                        }
                        else
                        {
                            AMaxRecordsPerDownload = DownloadListPageSize;
                        }

                        // BLE RM310 and BLE ALEIS share this path, and the conditional below picks
                        // which downloader runs. One branch is cast to the Action type because two
                        // method groups have no common type for the ?: operator.
                        F_DownloadActive = true;
                        DoUpdateStatusBar();
                        DoConnectionControl();

                        CommStatus = AProcessName;
                        
                        // Each reader's download listens on the events its received data are handed to.
                        ((CurrentReader == tReader.ReaderType.BLEALEIS) ? DeviceManager_BLEALEIS_BLELogger_DownloadTagsASync : (Action<string, string, ushort, Action<List<tDecodedTag>>, Action<bool, bool, string>>)DeviceManager_BLERM310_BLELogger_DownloadTagsASync)(ATitle, AProcessName, AMaxRecordsPerDownload,
                            (List<tDecodedTag> ATagsList) =>
                            {
                                this.Invoke((MethodInvoker)delegate { DoProcessTags_NewProtocol(ATagsList); });
                            },
                            (bool IsCancelled, bool IsSuccess, string ErrorMessage) => // complete or cancel
                            {
                                this.Invoke((MethodInvoker)delegate { DoCompleteDownload_NewProtocol(); });
                                this.Invoke((MethodInvoker)delegate { DoShowResultsDownload_NewProtocol(ATitle, IsCancelled, IsSuccess, ErrorMessage); });
                            });

                        break;
                    case tReader.ReaderType.BLEIS1001:
                        ATitle = "BLE Data Logger Memory Download";
                        AProcessName = "Downloading tags from BLE Data Logger memory";
                        if (F_ModemConnection)
                        {
                            AMaxRecordsPerDownload = 16;
                        }
                        else
                        {
                            AMaxRecordsPerDownload = DownloadListPageSize;
                        }

                        F_DownloadActive = true;
                        DoUpdateStatusBar();
                        DoConnectionControl();

                        CommStatus = AProcessName;

                        DeviceManager_BLEIS1001_BLELogger_DownloadTagsASync(ATitle, AProcessName, AMaxRecordsPerDownload,
                            (List<tDecodedTag> ATagsList) =>  // each next batch arrived
                            {
                                this.Invoke((MethodInvoker)delegate { DoProcessTags_NewProtocol(ATagsList); });
                            },
                            (bool IsCancelled, bool IsSuccess, string ErrorMessage) => // complete or cancel
                            {
                                this.Invoke((MethodInvoker)delegate { DoCompleteDownload_NewProtocol(); });
                                this.Invoke((MethodInvoker)delegate { DoShowResultsDownload_NewProtocol(ATitle, IsCancelled, IsSuccess, ErrorMessage); });
                            });

                        break;
                    case tReader.ReaderType.BLEASR650:
                        ATitle = "BLE Data Logger Memory Download";
                        AProcessName = "Downloading tags from BLE Data Logger memory";
                        if (F_ModemConnection)
                        {
                            AMaxRecordsPerDownload = 16;
                        }
                        else
                        {
                            AMaxRecordsPerDownload = DownloadListPageSize;
                        }

                        F_DownloadActive = true;
                        DoUpdateStatusBar();
                        DoConnectionControl();

                        CommStatus = AProcessName;

                        DeviceManager_BLEASR650_BLELogger_DownloadTagsASync(ATitle, AProcessName, AMaxRecordsPerDownload,
                            (List<tDecodedTag> ATagsList) =>  // each next batch arrived
                            {
                                this.Invoke((MethodInvoker)delegate { DoProcessTags_NewProtocol(ATagsList); });
                            },
                            (bool IsCancelled, bool IsSuccess, string ErrorMessage) => // complete or cancel
                            {
                                this.Invoke((MethodInvoker)delegate { DoCompleteDownload_NewProtocol(); });
                                this.Invoke((MethodInvoker)delegate { DoShowResultsDownload_NewProtocol(ATitle, IsCancelled, IsSuccess, ErrorMessage); });
                            });

                        break;
                    case tReader.ReaderType.BioProbe:
                        ATitle = "Bio Probe Board Memory Download";
                        AProcessName = "Downloading tags from Bio Probe Board memory";
                        if (F_ModemConnection)
                        {
                            AMaxRecordsPerDownload = 16;
                        }
                        else
                        {
                            AMaxRecordsPerDownload = MAX_DEV_LEN;
                        }

                        F_DownloadActive = true;
                        DoUpdateStatusBar();
                        DoConnectionControl();

                        CommStatus = AProcessName;

                        DeviceManager_BioProbeReader_DownloadTagsASync(ATitle, AProcessName, AMaxRecordsPerDownload,
                            (List<tDecodedTag> ATagsList) =>  // each next batch arrived
                            {
                                this.Invoke((MethodInvoker)delegate { DoProcessTags_NewProtocol(ATagsList); });
                            },
                            (bool IsCancelled, bool IsSuccess, string ErrorMessage) => // complete or cancel
                            {
                                this.Invoke((MethodInvoker)delegate { DoCompleteDownload_NewProtocol(); });
                                this.Invoke((MethodInvoker)delegate { DoShowResultsDownload_NewProtocol(ATitle, IsCancelled, IsSuccess, ErrorMessage); });
                            });

                        break;
                    default:
                        // Unsupported reader types still go through DoStopEraseDownload before the
                        // error message is shown.
                        DoStopEraseDownload();
                        MessageBox.Show("Selected device does not support memory operations", "Tag Memory Download", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                }
            }
            // ShowDialog does not dispose the form when it closes, so it is disposed here on every
            // path, whether confirmed or cancelled.
            StartDownload.Dispose();
        }
        /// <summary>
        /// Starts a download for line-based text readers: it sends the reader's command sequence,
        /// then shows a modal progress form while a background task polls the flags that
        /// DoProcessDownloadReceived sets. The progress form stays open until that task ends.
        /// </summary>
        private void DoStartDownload_ASCII(string ATitle, string AProcessName)
        {
            F_DownloadActive = true;
            DoUpdateStatusBar();
            DoConnectionControl();
            
            CommStatus = AProcessName;

            switch (CurrentReader)
            {
                case tReader.ReaderType.HPR: // HPR 
                    // If AppSettings.DateFormat holds none of the three listed values, no format
                    // command is sent and the reader keeps its own setting.
                    switch (AppSettings.DateFormat)
                    {
                        case (int)tAppSettings.tDateFormat.MDY:
                            DoSendString("s 7 0\r\n");
                            break;
                        case (int)tAppSettings.tDateFormat.DMY:
                            DoSendString("s 7 1\r\n");
                            break;
                        case (int)tAppSettings.tDateFormat.ISO:
                            DoSendString("s 7 2\r\n");
                            break;
                        default:
                            break;
                    }
                    Thread.Sleep(100); // Add Sleep for IS1001 Driver compatibility
                    DoSendString("s 43 0\r\n");
                    Thread.Sleep(100); // Add Sleep for IS1001 Driver compatibility
                    DoSendString("FdA\r\n");
                    break;
                case tReader.ReaderType.HPRLite: // HPR Lite
                case tReader.ReaderType.GPRPlus: // GPR Plus
                    switch (AppSettings.DateFormat)
                    {
                        case (int)tAppSettings.tDateFormat.MDY:
                            DoSendString("s 4 1\r\n");
                            break;
                        case (int)tAppSettings.tDateFormat.DMY:
                            DoSendString("s 4 2\r\n");
                            break;
                        case (int)tAppSettings.tDateFormat.ISO:
                            DoSendString("s 4 3\r\n");
                            break;
                        default:
                            break;
                    }
                    Thread.Sleep(100); // Add Sleep for IS1001 Driver compatibility
                    DoSendString("fda\r\n");
                    break;
                case tReader.ReaderType.BPR3001: // BPR 3001
                    DoSendString("RTF1\r\n");
                    Thread.Sleep(100); // Add Sleep for IS1001 Driver compatibility
                    DoSendString("RRFF\r\n");
                    Thread.Sleep(100); // Add Sleep for IS1001 Driver compatibility
                    DoSendString("MED\r");
                    break;
                case tReader.ReaderType.RS601:
                    DoSendString("B8D02CC\r");
                    Thread.Sleep(100); // Add Sleep for IS1001 Driver compatibility
                    DoSendString("Z10\r");
                    Thread.Sleep(100); // Add Sleep for IS1001 Driver compatibility
                    DoSendString("GV");
                    break;
                case tReader.ReaderType.PocketReader:
                    // The Pocket Reader exchange runs on its own thread, which DoStopThreads joins
                    // before the next download or erase.
                    threadStartDownloadPocket = new Thread(new ThreadStart(Thread_StartDownloadPocket));
                    threadStartDownloadPocket.Start();
                    break;
                default:
                    // no default handling
                    break;
            }

            // The token is set only by the progress form's cancel handler and is read by the
            // polling task and its result message.
            var cts = new CancellationTokenSource();
            AProcessForm = new FProcess(ATitle)
            {
                Message = AProcessName,
                OnCancel = () =>
                {
                    // The handler only changes the message and sets the token. Closing the form is
                    // left to the polling task's finally block, which sees the token within about
                    // one 100 ms poll.
                    AProcessForm.SetMessage("Cancelling...");
                    cts.Cancel();
                    return false;
                }
            };

            // StartNew schedules the async lambda on the thread pool and returns at once. Its task
            // is not awaited, so this method goes straight on to ShowDialog.
            Task.Factory.StartNew(async () =>
            {
                try
                {
                    // The loop ends when F_DownloadActive is cleared, the cancel token is set, or
                    // DoProcessDownloadReceived sets F_DownloadFinished.
                    while (F_DownloadActive)
                    {
                        if (cts.IsCancellationRequested)
                        {
                            // On cancel, DoStopEraseDownload runs here and then again in the
                            // finally block.
                            this.Invoke((MethodInvoker)delegate { DoStopEraseDownload(); });
                            break;
                        }

                        if (F_DownloadFinished)
                        {
                            break;
                        }

                        // With a 100 ms poll, a reader's end line is noticed at most about 100 ms
                        // after it has been processed.
                        await Task.Delay(100);
                    }
                }
                catch
                {
                    // rare situation - do nothing - this task is an endless cycle since the beginning of the download
                    // and is to be dispatched with cancellation and/or download finished marker
                }
                finally
                {

                    // Invoke runs these on the UI thread, which is pumping messages inside
                    // AProcessForm.ShowDialog, so they complete while the modal form is open.
                    // Closing the form lets ShowDialog below return.
                    this.Invoke((MethodInvoker)delegate { AProcessForm?.Close(); });
                    this.Invoke((MethodInvoker)delegate { DoStopEraseDownload(); });
                    this.Invoke((MethodInvoker)delegate
                    {
                        // Outcomes are checked in order: a stored reader error wins over
                        // cancellation, and cancellation wins over a finished download. If the
                        // loop ended with none of these, the device is reported as not responding.
                        if (DownloadErrorString.Length > 0)
                        {
                            MessageBox.Show("Download error.\r\n" + DownloadErrorString, ATitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else if (cts.IsCancellationRequested)
                        {
                            MessageBox.Show("Download cancelled.", ATitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else if (F_DownloadFinished)
                        {
                            // The summary sets what the reader sent against what passed the
                            // duplicate and test-tag filters, using the counters
                            // DoAddNewDownloadTag kept.
                            MessageBox.Show("Download complete." +
                            "                                \r\n\r\nDownloaded tag IDs:" + 
                            "\r\n    Total: " + DownloadedTagsCount.ToString() +
                            "\r\n    Test Tags: " + DownloadedTestTagsCount.ToString() +
                            "\r\n    Duplicates: " + DownloadedDuplicatesCount.ToString() +
                            "\r\n\r\nAdded to the list:" +
                            "\r\n    Total: " + DownloadedAddedToListTagsCount.ToString() +
                            "\r\n    Test Tags: " + DownloadedAddedToListTestTagsCount.ToString() +
                            "\r\n    Duplicates: " + DownloadedAddedToListDuplicatesCount.ToString(), ATitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);                            
                        }
                        else
                        {
                            MessageBox.Show("Device not responding.\r\nPlease restart your device and repeat the process.", ATitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }

                        // The database is saved on every outcome, so tags added before a cancel or
                        // an error are kept.
                        DataBaseManager_DoSaveDatabase(true);
                    });
                }
            });

            // Execution blocks here until the polling task closes the form, which is then disposed
            // because ShowDialog does not do it.
            AProcessForm.ShowDialog();
            AProcessForm.Dispose();
        }
        #endregion
    }
}
