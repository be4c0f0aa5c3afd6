/*
 * Turns downloaded records into per-sheet tables and writes them to a spreadsheet workbook. It
 * also keeps the connection controls and status bar in step with the active link (HID, serial,
 * Bluetooth or TCP/IP) and runs startup, shutdown and the periodic system timer. Startup loads
 * settings and the database, removes incomplete download rows, registers for USB device
 * notifications and builds the port list; DoFormClosing writes the same settings back. Each timer
 * tick drains the HID byte queue and the serial line queue into DoProcessReceived for up to about
 * 100 ms, then autosaves and restarts the timer. Port refresh rebuilds the parallel AComPorts and
 * AComPortNames lists, which the serial and connection code index by the port combo box's selected
 * index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using System.Management;
using Microsoft.Win32;

namespace DeviceMan
{
    /// <summary>
    /// Main form implementing the functionality of the device management software.
    /// </summary>
    public partial class MainForm : Form
    {
        #region Download file handlers
        /// <summary>
        /// Asynchronously load downloaded records
        /// </summary>
        private async Task DoLoadRows_AllRows(List<DataGridViewColumn> columnsListAll, List<DataGridViewColumn> columnsListVisible, bool F_SheetNameFromFileName, int SheetNameColumnIndex, string DefaultSheetName, string[] headersListVisible, List<DataTable> tablesList, Action<string> OnProgress, Action OnComplete)
        {
            // Awaiting the short delay returns control to the caller before the row loop starts,
            // so the caller is not held until the first await finishes.
            await Task.Delay(10);
            // The -1 start and the j == 0 test make the first report always fire. After that a
            // message is sent only when the integer percent changes. For 250 rows, j = 0..2 all
            // give 0% and j = 3 gives 1%, so there are at most about 100 progress calls.
            int APreviousPercent = -1, APercent;

            if (dataSetTags.DataTableDownload.Rows.Count > 0)
            {
                for (int j = 0; j < dataSetTags.DataTableDownload.Rows.Count; j++)
                {
                    APercent = (j * 100) / dataSetTags.DataTableDownload.Rows.Count;
                    if (j == 0 || APreviousPercent != APercent)
                    {
                        APreviousPercent = APercent;
                        OnProgress?.Invoke("Loading records... " + APreviousPercent.ToString() + "%");
                    }
                    // An exception anywhere in one row's processing is swallowed by the outer
                    // empty catch, so that row is left out of every table and the loop continues.
                    try
                    {
                        string ASheetName = DefaultSheetName;
                        DataTable dt;
                        List<string> rowList = new List<string>();
                        DataSetTags.DataTableDownloadRow dr = dataSetTags.DataTableDownload[j];
                        // rowList holds the formatted text of the visible columns, in the order of
                        // columnsListVisible. Each value is read from the download row by the
                        // column's DataPropertyName, and the grid column index is passed for
                        // formatting.
                        for (int i = 0; i < columnsListVisible.Count; i++)
                        {
                            try
                            {
                                int ColumnIndex = columnsListVisible[i].Index;
                                object value = dr[columnsListVisible[i].DataPropertyName];

                                string scol;
                                // Only the BLEASR650 reader formats antenna values as decimal;
                                // every other reader type, including any new one, falls to the
                                // hexadecimal default.
                                switch (CurrentReader)
                                {
                                    default:
                                        scol = tCellFormatting.FormatDatabaseValue_Download(dataGridViewDownload, value, ColumnIndex, AppSettings.DateFormat, tTagClass.tAntennaDisplayFormat.HEX);
                                        break;
                                    case tReader.ReaderType.BLEASR650:
                                        scol = tCellFormatting.FormatDatabaseValue_Download(dataGridViewDownload, value, ColumnIndex, AppSettings.DateFormat, tTagClass.tAntennaDisplayFormat.DEC);
                                        break;
                                }
                                rowList.Add(scol); // append a single column text to a list
                            }
                            catch
                            {
                                // A column whose lookup or formatting fails still adds an empty
                                // string, so rowList always has one entry per visible column and
                                // cells stay aligned with headersListVisible.
                                rowList.Add("");
                            }
                        }

                        // To pick a sheet per row, every column, hidden ones included, is
                        // formatted again. SheetNameColumnIndex therefore indexes the
                        // columnsListAll order, not the visible order.
                        if (F_SheetNameFromFileName && SheetNameColumnIndex >= 0)
                        {
                            List<string> rowListAll = new List<string>();
                            for (int i = 0; i < columnsListAll.Count; i++)
                            {
                                try
                                {
                                    int ColumnIndex = columnsListAll[i].Index;
                                    object value = dr[columnsListAll[i].DataPropertyName];

                                    string scol;
                                    switch (CurrentReader)
                                    {
                                        default:
                                            scol = tCellFormatting.FormatDatabaseValue_Download(dataGridViewDownload, value, ColumnIndex, AppSettings.DateFormat, tTagClass.tAntennaDisplayFormat.HEX);
                                            break;
                                        case tReader.ReaderType.BLEASR650:
                                            scol = tCellFormatting.FormatDatabaseValue_Download(dataGridViewDownload, value, ColumnIndex, AppSettings.DateFormat, tTagClass.tAntennaDisplayFormat.DEC);
                                            break;
                                    }
                                    rowListAll.Add(scol); // append a single column text to a list
                                }
                                catch
                                {
                                    rowListAll.Add("");
                                }
                            }

                            // Only a non-empty value replaces the sheet name. If the chosen column
                            // formats to "" (or failed and was filled with ""), the row goes to
                            // DefaultSheetName.
                            if (rowListAll.Count > 0 && rowListAll.Count > SheetNameColumnIndex)
                            {
                                string s = rowListAll[SheetNameColumnIndex];
                                if (s != null && s.Length > 0)
                                {
                                    ASheetName = s;
                                }
                            }
                        }

                        // Sheets are matched by exact, case-sensitive table name. The first row
                        // that carries a new name creates its table, and later rows with that name
                        // append to it.
                        dt = tablesList.FirstOrDefault(x => x.TableName.Equals(ASheetName));
                        if (dt == null)
                        {
                            dt = new DataTable();
                            dt.TableName = ASheetName;
                            tablesList.Add(dt);

                            // The column count comes from rowList, which equals
                            // columnsListVisible.Count, so headersListVisible must have at least
                            // that many entries. Every column is a string column that defaults to
                            // "".
                            for (int i = 0; i < rowList.Count; i++)
                            {
                                DataColumn c = new DataColumn(headersListVisible[i]);
                                c.DataType = Type.GetType("System.String");
                                c.Caption = headersListVisible[i];
                                c.DefaultValue = "";
                                dt.Columns.Add(c);
                            }
                        }

                        // add a single row to a table
                        DataRow drow = dt.NewRow();
                        // Cells are set by position, matching the column order created above from
                        // the same visible list.
                        for (int i = 0; i < rowList.Count; i++)
                        {
                            drow[i] = rowList[i];
                        }
                        dt.Rows.Add(drow);
                    }
                    catch
                    {
                    }
                }
            }

            // OnComplete is raised even when the download table is empty, in which case tablesList
            // is returned unchanged.
            OnComplete?.Invoke();
        }

        /// <summary>
        /// Asynchronously export rows
        /// </summary>
        private async Task DoExportRows(DataSet dataSet, string fileName, double FrozenRows, Action<string> OnProgress, Action<bool, string> OnComplete)
        {
            // The delay returns control to the caller before the synchronous workbook write
            // begins.
            await Task.Delay(10);
            // The initial text is replaced by the out argument whenever WriteSpreadsheetWorkbook
            // returns normally. An exception from the writer propagates to the awaiting caller,
            // and OnComplete is not raised.
            string AStatus = "Unknown error";

            // Each progress message from the writer is forwarded unchanged to OnProgress.
            // FrozenRows and the file name are passed straight through.
            bool ret = OfficeManOpenXML.WriteSpreadsheetWorkbook(dataSet, fileName, FrozenRows, out AStatus,
                delegate (string AMessage)
                {
                    OnProgress?.Invoke(AMessage);
                }
            );

            // The caller gets the writer's success flag together with its status text, both for
            // success and for failure.
            OnComplete?.Invoke(ret, AStatus);
        }
        #endregion

        #region Communication Port

        /// <summary>
        /// The link is identified in a fixed order (HID, serial, Bluetooth, then TCP), and the
        /// first open link wins. For TCP it shows the port's Status text rather than the combo box.
        /// </summary>
        private string CurrentCommunicationPortStr
        {
            get
            {
                if (F_HIDConnected)
                {
                    return "HID Device: " + comboBoxSerial.Text;
                }
                else if (F_SerialOpened)
                {
                    return "Serial Port: " + comboBoxSerial.Text;
                }
                else if (F_BT_Opened)
                {
                    return "Bluetooth: " + comboBoxSerial.Text;
                }
                else if (TCPPort.IsConnected)
                {
                    return "TCP/IP: " + TCPPort.Status;
                }
                else
                {
                    return "Connection Closed";
                }
            }
        }

        /// <summary>
        /// A speed exists only for a serial link; other open links show "N/A", and no link gives an
        /// empty string.
        /// </summary>
        private string CurrentCommunicationSpeedStr
        {
            get
            {
                if (F_HIDConnected)
                {
                    return "N/A";
                }
                else if (F_SerialOpened)
                {
                    return "Serial Port: " + comboBoxComSpeed.Text;
                }
                else if (F_BT_Opened)
                {
                    return "N/A";
                }
                else if (TCPPort.IsConnected)
                {
                    return "N/A";
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// The same priority as the port text, with the serial speed appended. For example, a
        /// serial link shows "Serial Port: " followed by the port text, ", " and the speed text.
        /// </summary>
        private string CurrentCommunicationCombinedStr
        {
            get
            {
                if (F_HIDConnected)
                {
                    return "HID Device: " + comboBoxSerial.Text;
                }
                else if (F_SerialOpened)
                {
                    return "Serial Port: " + comboBoxSerial.Text + ", " + comboBoxComSpeed.Text;
                }
                else if (F_BT_Opened)
                {
                    return "Bluetooth: " + comboBoxSerial.Text;
                }
                else if (TCPPort.IsConnected)
                {
                    return "TCP/IP: " + TCPPort.Status;
                }
                else
                {
                    return "Connection Closed";
                }
            }
        }

        /// <summary>
        /// Recomputes the enabled, visible and text state of every connection control from the link
        /// flags and the selected reader. Call it after any connection change or reader change.
        /// Busy means any link is open or the TCP port is mid-operation.
        /// </summary>
        private void DoConnectionControl()
        {
            bool Busy = IsConnected || TCPPort.IsBusy;

            comboBoxReader.Enabled = !Busy;
            comboBoxSerial.Enabled = !Busy;
            // The Bluetooth button is gated both by Busy and by the per-reader BluetoothEnabled
            // table, indexed by the reader enum value.
            buttonBluetooth.Enabled = !Busy && tReader.BluetoothEnabled[(int)CurrentReader];
            buttonComRefresh.Enabled = !Busy;
            // Settings are locked only while a link is open, not while TCP is merely busy.
            toolStripMenuItemSettings.Enabled = !IsConnected;

            if (F_HIDConnected || F_SerialOpened || F_BT_Opened)
            {
                buttonComOpen.Text = "Close";
            }
            else
            {
                buttonComOpen.Text = "Open";
            }
            // Open/Close stays enabled while a local link is open so the user can close it; it is
            // disabled only during a TCP operation.
            buttonComOpen.Enabled = !TCPPort.IsBusy;

            labelTCPIP.Visible = tReader.EthernetAllowed[(int)CurrentReader];
            labelPort.Visible = tReader.EthernetAllowed[(int)CurrentReader];
            buttonConnect.Visible = tReader.EthernetAllowed[(int)CurrentReader];
            textBoxIPAddress.Visible = tReader.EthernetAllowed[(int)CurrentReader];
            textBoxPortNumber.Visible = tReader.EthernetAllowed[(int)CurrentReader];

            // The panel grows from 85 to 111 pixels to make room for the TCP/IP row when the
            // reader allows Ethernet.
            panelCommunication.Height = tReader.EthernetAllowed[(int)CurrentReader] ? 111 : 85;

            textBoxIPAddress.Enabled = !Busy && tReader.EthernetAllowed[(int)CurrentReader];
            textBoxPortNumber.Enabled = !Busy && tReader.EthernetAllowed[(int)CurrentReader];
            toolStripMenuItemLantronix.Enabled = !Busy && tReader.EthernetAllowed[(int)CurrentReader];

            if (TCPPort.IsConnected)
            {
                buttonConnect.Text = "Disconnect";
            }
            else
            {
                buttonConnect.Text = "Connect";
            }
            // While TCP is connected the button stays usable despite Busy, so it can act as
            // Disconnect.
            buttonConnect.Enabled = (!Busy || TCPPort.IsConnected) && tReader.EthernetAllowed[(int)CurrentReader];

            // With no link open, the download and erase flags are cleared, so the status bar stops
            // showing those activities.
            if (!IsConnected)
            {
                F_DownloadActive = false;
                F_EraseActive = false;
            }

            // While Bluetooth is open, the port lists are replaced by the single BT_FullName entry
            // and the combo box is disabled, so the selection cannot change under the open link.
            if (F_BT_Opened)
            {
                AComPorts.Clear();
                AComPortNames.Clear();
                comboBoxSerial.Items.Clear();
                comboBoxSerial.Enabled = false;
                AComPorts.Add(BT_FullName);
                AComPortNames.Add(BT_FullName);
                comboBoxSerial.Items.Add(BT_FullName);
                if (comboBoxSerial.Items.Count > 0)
                {
                    comboBoxSerial.SelectedIndex = 0;
                }
            }

            // Chooses the memory-operation panel text per reader family; readers not listed get a
            // disabled panel.
            switch (CurrentReader)
            {
                case tReader.ReaderType.HPR:
                case tReader.ReaderType.HPRLite:
                case tReader.ReaderType.GPRPlus:
                case tReader.ReaderType.BPR3001:
                case tReader.ReaderType.RS601:
                case tReader.ReaderType.IS1001:
                case tReader.ReaderType.IS1001MC:
                case tReader.ReaderType.IS1001MUX:
                case tReader.ReaderType.PocketReader:
                    panelDownloadControl.Enabled = true;
                    labelDownloadDeviceType.Text = tReader.ReaderTypeStr[(int)CurrentReader] + " Reader Memory Operations";
                    buttonDownloadErase.Text = "    Erase Reader Memory";
                    break;

                case tReader.ReaderType.BLERM310:
                case tReader.ReaderType.BLEIS1001:
                case tReader.ReaderType.BLEASR650:
                case tReader.ReaderType.BLEALEIS:
                    panelDownloadControl.Enabled = true;
                    labelDownloadDeviceType.Text = "BLE Data Logger Memory Operations";
                    buttonDownloadErase.Text = "    Erase BLE Data Logger Memory";
                    break;

                case tReader.ReaderType.BioProbe:
                    panelDownloadControl.Enabled = true;
                    labelDownloadDeviceType.Text = "Bio Probe Board Memory Operations";
                    buttonDownloadErase.Text = "    Erase Bio Probe Board Memory";
                    break;

                default:
                    panelDownloadControl.Enabled = false;
                    labelDownloadDeviceType.Text = "Selected Device Does Not Support Memory Operations";
                    buttonDownloadErase.Text = "    Erase Reader Memory";
                    break;

            }

            // The speed box can be edited only when no link is busy and a port is selected,
            // because SelectedIndex indexes AComPorts.
            if (!Busy && comboBoxSerial.SelectedIndex >= 0)
            {
                // HID entries store devHIDListName as their port key (see DoComRefresh), so they
                // have no selectable speed.
                if (AComPorts[comboBoxSerial.SelectedIndex].Equals(devHIDListName)) // USB is always fixed-speed
                {
                    comboBoxComSpeed.Enabled = false;
                    comboBoxComSpeed.SelectedIndex = -1;
                }
                else if ((int)CurrentReader >= 0)
                {
                    if (tReader.SerialSpeedEnabled[(int)CurrentReader])
                    {
                        // The current speed is kept if its enum value is a valid list index;
                        // otherwise the reader's default speed index is used.
                        if ((int)CurrentSerialSpeed < comboBoxComSpeed.Items.Count)
                        {
                            comboBoxComSpeed.SelectedIndex = (int)CurrentSerialSpeed;
                        }
                        else
                        {
                            comboBoxComSpeed.SelectedIndex = (int)tReader.DefaultSerialSpeed[(int)CurrentReader];
                        }
                        comboBoxComSpeed.Enabled = true;
                    }
                    else
                    {
                        comboBoxComSpeed.Enabled = false;
                        // Readers without speed selection are forced to their default speed, with
                        // the box disabled.
                        comboBoxComSpeed.SelectedIndex = (int)tReader.DefaultSerialSpeed[(int)CurrentReader];
                    }
                }
                else
                {
                    comboBoxComSpeed.Enabled = false;
                }
            }
            else
            {
                comboBoxComSpeed.Enabled = false;
            }

            // The status text is refreshed after every control update, so it always matches the
            // link flags just read.
            toolStripStatusLabelStatus.Text = CurrentCommunicationPortStr;
            DoUpdateStatusBar();
        }
        #endregion

        #region Status bar
        /// <summary>
        /// Rebuilds the status-bar texts from current counts and flags. Any exception leaves the
        /// labels as they were.
        /// </summary>
        private void DoUpdateStatusBar()
        {
            try
            {
                if (tabControl.SelectedTab == tabPageDownload)
                {
                    try
                    {
                        // The format "#,#" turns zero into an empty string, so zero is written as
                        // "0" explicitly. 1234 becomes "1,234", with the group separator taken
                        // from the current culture.
                        string ATotalStr      = (dataSetTags.DataTableDownload.Count == 0) ? "0" : dataSetTags.DataTableDownload.Count.ToString("#,#");
                        string ADuplicatesStr = (DownloadDuplicates          == 0)     ? "0" : DownloadDuplicates.ToString("#,#");
                        // Listed is the grid row count after filtering, while Total counts every
                        // row in the download table.
                        string AListedStr     = (dataGridViewDownload.RowCount      == 0) ? "0" : dataGridViewDownload.RowCount.ToString("#,#");
                        string ASelectedStr   = (dataGridViewDownload.SelectedRows.Count == 0) ? "0" : dataGridViewDownload.SelectedRows.Count.ToString("#,#");
                        toolStripStatusLabelDownloadListStatus.Text = "Total: " + ATotalStr + "  Duplicates: " + ADuplicatesStr + "  Listed: " + AListedStr + "  Selected: " + ASelectedStr;
                    }
                    catch
                    {
                        toolStripStatusLabelDownloadListStatus.Text = "";
                    }
                }

                // CommBufferUsed is the receive backlog measured at the end of each timer tick.
                if (CommBufferUsed > 0)
                {
                    toolStripStatusLabelComBuffer.Text = "[Buffer: " + CommBufferUsed.ToString() + " records]";
                }
                else
                {
                    toolStripStatusLabelComBuffer.Text = string.Empty;
                }

                // The activity label priority is download, then erase. The label is cleared only
                // when neither an Excel export nor a database save is running, so their own text
                // survives these refreshes.
                if (F_DownloadActive)
                {
                    toolStripStatusLabelActivity.Text = "DOWNLOAD";
                }
                else if (F_EraseActive)
                {
                    toolStripStatusLabelActivity.Text = "MEMORY ERASE";
                }
                else if (!F_ExportingToExcel && !F_SavingDatabase)
                {
                    CommStatus = string.Empty;
                    toolStripStatusLabelActivity.Text = string.Empty;
                }

                // The colour is reset to black each time, undoing any colour set elsewhere for
                // CommStatus.
                toolStripStatusLabelCommStatus.ForeColor = Color.Black;
                toolStripStatusLabelCommStatus.Text = CommStatus;
            }
            catch
            {
            }
        }
        #endregion

        #region Startup, Launching UI
        /// <summary>
        /// Shows a modal process dialog until AEndTime passes or the user cancels. A background
        /// task polls every 100 ms and then closes the dialog on the UI thread. ShowDialog blocks
        /// the caller until that close.
        /// </summary>
        private void DoWaitWithProcessForm(string ATitle, string AMessage, DateTime AEndTime)
        {
            var cts = new CancellationTokenSource();

            AProcessForm = new FProcess(ATitle);
            AProcessForm.Message = AMessage;

            // Cancelling only signals the token; the dialog closes when the polling task next
            // checks it, within about 100 ms.
            AProcessForm.OnCancel = delegate ()
            {
                AProcessForm.SetMessage("Cancelling...");
                cts.Cancel();
                return false;
            };

            // The task sleeps before its first check, so the dialog stays up at least about 100 ms
            // even when AEndTime has already passed.
            Task task = Task.Factory.StartNew(new Action(() =>
            {
                do
                {
                    Thread.Sleep(100);
                    if (cts.IsCancellationRequested) break;

                }
                while (DateTime.Now.CompareTo(AEndTime) < 0);

                // Close is marshalled through Invoke because the dialog is a UI object and this
                // code runs on a worker task.
                this.Invoke(new MethodInvoker(delegate ()
                {
                    if (AProcessForm != null)
                    {
                        AProcessForm.Close();
                    }
                }));
            }));

            AProcessForm.ShowDialog();
        }

        /// <summary>
        /// Runs the startup sequence behind a splash form. It loads settings, then the database,
        /// removes incomplete rows, sets up USB notification and device lists, restores the reader
        /// and speed choices, marks duplicates, binds the grid and finally refreshes ports and
        /// enables the system timer.
        /// </summary>
        private void DoStartupBeforeLicense()
        {
            FStart fStart = new FStart();
            fStart.Show();
            fStart.Update();
            // Update paints the splash at once, since the message loop is busy during startup; the
            // short sleep lets it show before the heavy work.
            Thread.Sleep(100);

            comboBoxReader.Enabled = false;
            comboBoxComSpeed.Enabled = false;
            // The lists come from the enum string tables, so a combo index cast to the enum gives
            // the matching reader or speed.
            comboBoxReader.Items.AddRange(tReader.ReaderTypeStr);
            comboBoxComSpeed.Items.AddRange(tCommSpeed.CommSpeedStr);

            try
            {
                try
                {
                    fStart.DoStatus("Loading settings...");
                    // A failure while loading settings is ignored, and startup continues with
                    // whatever AppSettings holds.
                    AppSettings_Load();
                }
                catch
                {
                }

                F_DisplayRawCommunication = AppSettings.DisplayRawCommunication;

                try
                {
                    // The binding source is detached while the columns, filters and database are
                    // loaded; DoUpdateDownloadDataSource later rebinds it.
                    dataTableDownloadBindingSource.DataSource = null;
                    DoLoadDownloadColumnsAndFilters();
                    fStart.DoStatus("Loading records...");

                    DataBaseManager_DoLoadDatabase();

                    fStart.DoStatus("Loading downloaded records...");

                    // Rows without a scan time or without a download time are deleted, so later
                    // formatting and duplicate checks only see rows that have both.
                    foreach (DataSetTags.DataTableDownloadRow dr in dataSetTags.DataTableDownload.Rows)
                    {
                        if (dr.IsScanDateTimeNull())
                        {
                            dr.Delete();
                        }
                        else if (dr.IsDownloadDateTimeNull())
                        {
                            dr.Delete();
                        }
                    }
                }
                catch
                {
                    // Any failure while loading or cleaning the records clears the whole dataset,
                    // so startup continues with no records.
                    dataSetTags.Clear();
                }

                // The window handle is registered for USB device notifications, and the
                // AvailableDevices handler is attached before GetDevices, so the initial device
                // list for the current reader reaches it.
                devNotifyHandle = USBDevice.RegisterDeviceNotification(this.Handle);
                USBDevice.AvailableDevices += new HIDAvailableDevices(USBDevice_AvailableDevices);
                USBDevice.GetDevices(CurrentReader);

                Lantronix.DoInitializePIB();

                DeviceManager_Initialize();

                int AIndex;

                AIndex = AppSettings.Reader_Index;
                // The saved reader index is applied only if it is a valid list index; otherwise
                // CurrentReader keeps its value, and the combo box is synced to it either way.
                if (AIndex >= 0 && comboBoxReader.Items.Count > 0 && comboBoxReader.Items.Count > AIndex)
                {
                    CurrentReader = (tReader.ReaderType)AIndex;
                }
                comboBoxReader.SelectedIndex = (int)CurrentReader;

                AIndex = AppSettings.ComSpeed_Index;
                // The same bounds rule applies to the saved speed index.
                if (AIndex >= 0 && comboBoxComSpeed.Items.Count > 0 && comboBoxComSpeed.Items.Count > AIndex)
                {
                    CurrentSerialSpeed = (tCommSpeed.CommSpeed)AIndex;
                }
                comboBoxComSpeed.SelectedIndex = (int)CurrentSerialSpeed;

                textBoxIPAddress.Text = AppSettings.IPAddress;
                textBoxPortNumber.Text = AppSettings.PortNumber.ToString();

                fStart.DoStatus("Checking for duplicates...");
                // Duplicates are counted before the grid is rebound, so the first status bar shows
                // a correct Duplicates figure.
                DoUpdateDownloadDuplicates();

                DoUpdateDownloadDataSource();

                // All links are stopped before the refresh is allowed, so the first port list is
                // built with no link open.
                DoStop();
                IsComRefreshAllowed = true;
                DoComRefresh();
                DoStartupAfterLicense();
            }
            finally
            {
                // The splash closes even if startup throws, unless it was already disposed; the
                // exception still propagates.
                if (!fStart.IsDisposed)
                {
                    fStart.Close();
                }
            }
        }

        private void DoStartupAfterLicense()
        {
            toolStripStatusLabelStatus.Text = "Ready";
            timerSystem.Enabled = true;
        }

        /// <summary>
        /// Shutdown order matters: the receive loop's token is cancelled, refreshes are blocked,
        /// links are stopped and the grid is unbound before the database is saved and the control
        /// values are stored in settings.
        /// </summary>
        private void DoFormClosing()
        {
            cts_rec_q.Cancel();

            IsComRefreshAllowed = false;

            DoStop();

            dataGridViewDownload.DataSource = null;

            DataBaseManager_DoSaveDatabase(false);

            AppSettings.Reader_Index = comboBoxReader.SelectedIndex;
            AppSettings.ComPort_Name = comboBoxSerial.Text;
            AppSettings.ComSpeed_Index = comboBoxComSpeed.SelectedIndex;
            AppSettings.IPAddress = textBoxIPAddress.Text;
            try
            {
                // Port text that is not a valid integer is stored as 0.
                AppSettings.PortNumber = int.Parse(textBoxPortNumber.Text);
            }
            catch
            {
                AppSettings.PortNumber = 0;
            }

            DoWriteDownloadFiltersToSettings();

            AppSettings.DownloadExportExcelSeparateFiles = checkBoxDownloadExportExcelSeparateFiles.Checked;
            AppSettings.MainFormSize = Size;
            AppSettings.IsMaximized = (WindowState == FormWindowState.Maximized);
            AppSettings_Store();
        }

        /// <summary>
        /// The timer is stopped for the whole handler and restarted at the end, so a long tick
        /// cannot overlap the next one.
        /// </summary>
        private void DoSystemTimerTick()
        {
            timerSystem.Stop();
            // DoSystemErrorTimer counts the ticks the error label stays visible; it drops by one
            // per tick and the label hides at zero.
            if (DoSystemErrorTimer != 0)
            {
                DoSystemErrorTimer--;
                toolStripStatusLabelErrorMessage.Visible = true;
            }
            else
            {
                toolStripStatusLabelErrorMessage.Visible = false;
            }

            try
            {
                // plan the start of next round
                long customDateTimeTicks = DateTime.Now.Ticks + TimeSpan.FromMilliseconds(100).Ticks;

                // loop while time is up
                while (DateTime.Now.Ticks < customDateTimeTicks)
                {
                    // Data from HID comes in bytes.
                    // measure how much data found in HID queue
                    int receivedByteHID = 0;
                    byte rec;
                    // Up to MAX_DEV_LEN HID bytes are taken per pass. In low-level protocol mode
                    // each byte goes to DoRecBytes and skips line assembly. Otherwise carriage
                    // return (13) ends a line and printable ASCII 32..126 is appended, while any
                    // other byte, such as line feed, is dropped. The bytes 'O','K',13,10 deliver
                    // "OK" once.
                    while (receivedByteHID < MAX_DEV_LEN && USBDevice.HIDRecQueue.TryDequeue(out rec))
                    {
                        receivedByteHID++;
                        // While the low-level protocol is on, its frames are decoded as on the other links.
                        if (F_EnableVelnoriaLowLevelProtocol) { DoRecBytes(new[] { rec }, 1); continue; }
                        DoProcessByteReceived(rec);
                        if (!F_TrafBoxHideReceived)
                        {
                            TrafBox.TrafQueue.Enqueue(rec);
                        }
                        if (rec == 13)
                        {
                            DoProcessReceived(hid_sb.ToString());
                            hid_sb.Clear();
                        }
                        else if (rec>=32 && rec<127)
                        {
                            hid_sb.Append((char)rec);
                        }
                    }

                    // Data from serial fast comes as bytes converted to lines.
                    // Measure how much data found in serial port receive queue
                    int rxByteCommand = 0;
                    string s;
                    // At most 20 serial lines are processed per pass, so HID and serial data take
                    // turns within the 100 ms window.
                    while (rxByteCommand < 20 && RecCollection.TryDequeue(out s))
                    {
                        rxByteCommand++;
                        DoProcessReceived(s);
                    }

                    // When both queues are empty, DoProcessReceived is called once with an empty
                    // string and the loop ends. Under steady traffic the loop instead ends at the
                    // 100 ms deadline.
                    if (receivedByteHID <= 0 && rxByteCommand <= 0)
                    {
                        DoProcessReceived(string.Empty);
                        break;
                    }
                }

                // The backlog left after the tick is the serial line count plus, only for an open
                // HID device, the queued HID bytes.
                CommBufferUsed = RecCollection.Count;
                if (F_HIDConnected && HIDDevice != null)
                {
                    CommBufferUsed += USBDevice.HIDRecQueue.Count;
                }
            }
            catch
            {
                // catch any possible exception
            }

            try
            {
                // Autosave is skipped during download and erase.
                if (F_DownloadActive || F_EraseActive)
                {
                    // Do not do any auto-save work during single tag download/erase as data add UI updates to DGV
                }
                else
                {
                    // The first eligible tick only accepts changes, making the state after startup
                    // the unchanged baseline. Later ticks save once 10 minutes have passed since
                    // LastAutosaveTime.
                    if (!InitialAutosaveSkipped)
                    {
                        dataSetTags.AcceptChanges();
                        InitialAutosaveSkipped = true;
                    }
                    else if (LastAutosaveTime.AddMinutes(10) < DateTime.Now)
                    {
                        DataBaseManager_DoSaveDatabase(false);
                        LastAutosaveTime = DateTime.Now;
                    }
                }
            }
            catch
            {
            }

            DoUpdateStatusBar();
            // EraseTimer counts ticks down by one until it reaches zero.
            if (EraseTimer != 0)
            {
                EraseTimer--;
            }

            DeviceManager_SystemTimerTick();

            // The protocol timer runs after the received data of this tick has been processed.
            CommProtocolClass.TimerTick();

            timerSystem.Start();
        }

        /// <summary>
        /// Queries serial-port management objects and, in the callback, splits them into regular
        /// port captions and Bluetooth port names before rebuilding the list on the UI thread.
        /// </summary>
        private void DoComRefresh()
        {
            DoGetCommPortManagementObjects(delegate (List<ManagementBaseObject> ports)
            {
                List<string> Ports = new List<string>();
                List<string> BTLinks = new List<string>();

                try
                {
                    string BluetoothID = "Standard Serial over Bluetooth link";

                    // Regular captions keep their "(COMn)" suffix, which the list rebuild uses to
                    // match a port name.
                    Ports.AddRange(ports
                        .Where(x => !x["Description"].ToString().Equals(BluetoothID))    // exclude Bluetooth
                        .Select(x => x["Caption"].ToString())                            // select port name
                        .ToList<string>()
                        );

                    // The Bluetooth prefix is removed from the caption. For example, "Standard
                    // Serial over Bluetooth link (COM7)" becomes "(COM7)".
                    BTLinks.AddRange(ports
                        .Where(x => !x["DeviceID"].ToString().Contains("&000000000000_")) // exclude NULL port link
                        .Where(x => x["Description"].ToString().Equals(BluetoothID))      // Bluetooth
                        .Where(x => x["Caption"].ToString().Contains(BluetoothID))        // Bluetooth (needed because the above filter gives bidirectional as well)
                        .Select(x => x["Caption"].ToString().Replace(BluetoothID, "").Trim())   // preserve port name only
                        .ToList<string>()
                        );
                }
                catch
                {
                }
                finally
                {
                    // The rebuild runs in finally, so the list is rebuilt even if parsing failed
                    // partway. Invoke puts it on the UI thread because it changes controls.
                    this.Invoke(new MethodInvoker(
                        delegate ()
                        {
                            DoComRefresh(Ports, BTLinks);
                        }
                    ));
                }
            }
            );
        }


        /// <summary>
        /// Rebuilds the parallel lists, where AComPorts[i] is the port key (devHIDListName for HID)
        /// and AComPortNames[i] is the display text, then refills the combo box in the same order
        /// so its index maps to both lists.
        /// </summary>
        private void DoComRefresh(List<String> RegularPortNames, List<String> BTPortNames)
        {
            // The old display text is remembered so the same entry can be reselected after the
            // rebuild.
            string CurrentName = comboBoxSerial.Text;

            AComPorts.Clear();
            AComPortNames.Clear();
            comboBoxSerial.Items.Clear();

            try
            {
                // HID devices come first, each keyed by devHIDListName and shown by its ToString
                // text, and only when the reader allows HID.
                if (tReader.HIDPortsAllowed[(int)CurrentReader])
                {
                    if (usbs.Count > 0)
                    {
                        foreach (HIDDeviceInfo port in usbs)
                        {
                            object p = port;

                            AComPorts.Add(devHIDListName);
                            AComPortNames.Add(p.ToString());
                        }
                    }
                }
            }
            catch
            {
            }

            /// detect HPR Lite
            List<string> ports_HPRLite;
            try
            {
                // These are ports matched by a fixed VID/PID pair. Only names longer than three
                // characters that are "COM" plus digits or a /dev/ path are kept, so "COM12" stays
                // and "COMX" is dropped. Any failure gives an empty list.
                ports_HPRLite = ComPortNamesByVIDPID("25E5", "0139")
                    .Where(x => x != null)                           // exclude all null strings
                    .Where(x => x.Length > 3)                        // long names only
                    .Where(x => x.StartsWith("/dev/") || x.Substring(0, 3).Equals("COM"))     // that begin with "COM", or a device path as Mono lists it
                    .Where(x => x.StartsWith("/dev/") || int.TryParse(x.Substring(3, x.Length - 3),   // and end with numbers
                                out int APortNum))
                    .ToList();
            }
            catch
            {
                ports_HPRLite = new List<string>();
            }

            /// regular, plus Bluetooth
            List<string> Available_COM_Ports;
            try
            {
                // OrderBy uses the culture-aware string comparer, so "COM10" sorts before "COM2".
                Available_COM_Ports = SerialPort.GetPortNames().OrderBy(x => x).ToList();
            }
            catch
            {
                Available_COM_Ports = null;
            }

            if (Available_COM_Ports != null && Available_COM_Ports.Count > 0)
            {
                // Three passes fix the list order: VID/PID-matched ports, then regular ports, then
                // Bluetooth ports. The AComPorts.Contains check keeps a port from being added
                // twice across passes.
                for (int z = 0; z < 3; z++)
                {
                    for (int i = 0; i < Available_COM_Ports.Count; i++)
                    {
                        string APort = Available_COM_Ports[i];
                        try
                        {
                            Match match = Regex.Match(APort, @"\bCOM\d+\b|^/dev/\S+$"); // like "COM105 blah foo bar...", "\bCOM\d+\b" pattern, or a device path as Mono lists it
                            if (!match.Success) continue;
                            APort = match.Value.Trim();
                            if (APort.Length == 0) continue;
                            if (AComPorts.Contains(APort)) continue;

                            // A regular port is found by its "(COMn)" caption suffix. With caption
                            // "USB Serial Device (COM5)" the entry reads "COM5  USB Serial Device
                            // " once the suffix is removed.
                            string RegularPortName = RegularPortNames.FirstOrDefault(x => x.Contains("(" + APort + ")"));
                            // Mono lists device paths and has no WMI captions: such a port is a regular one.
                            if (APort.StartsWith("/dev/")) RegularPortName = "Serial Port";
                            string BTPortName = BTPortNames.FirstOrDefault(x => x.Contains(APort));

                            switch (z)
                            {
                                case 0:
                                    // The VID/PID pass also needs a regular caption for the port,
                                    // so a matched port without one is left out of every pass.
                                    if (tReader.HPRLiteAllowed[(int)CurrentReader] && RegularPortName != null && RegularPortName.Length > 0 && ports_HPRLite.Contains(APort))
                                    {
                                        AComPorts.Add(APort);
                                        AComPortNames.Add(APort + "  Velnoria HPR Lite Reader");
                                    }
                                    break;

                                case 1:  // regular com ports first, as vast majority of users do not need any extra controls, including BT controls
                                    if (tReader.RegularSerialPortAllowed[(int)CurrentReader] && RegularPortName != null && RegularPortName.Length > 0 && !ports_HPRLite.Contains(APort))
                                    {
                                        AComPorts.Add(APort);
                                        AComPortNames.Add(APort + "  " + RegularPortName.Replace("(" + APort + ")", ""));
                                    }
                                    break;

                                case 2: // last, the few BT ports to avoid the need for extra step to eliminate non-connected BT links
                                    // A port appears as Bluetooth only if it has no regular
                                    // caption or was skipped in the earlier passes, since listed
                                    // ports are skipped.
                                    if (tReader.RegularSerialPortAllowed[(int)CurrentReader] && BTPortName != null && BTPortName.Length > 0 && !ports_HPRLite.Contains(APort))
                                    {
                                        AComPorts.Add(APort);
                                        AComPortNames.Add(APort + "  Bluetooth Connection");
                                    }
                                    break;
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }

            /// Add all detected items
            try
            {
                if (AComPortNames.Count > 0)
                {
                    bool firstfound = false;
                    // The first entry whose text equals the old selection is reselected; if none
                    // matches, the first item is selected.
                    foreach (string port in AComPortNames)
                    {
                        comboBoxSerial.Items.Add(port);
                        if (!firstfound && port == CurrentName && comboBoxSerial.Items.Count > 0)
                        {
                            comboBoxSerial.SelectedIndex = comboBoxSerial.Items.Count - 1;
                            firstfound = true;
                        }
                    }

                    if (!firstfound && comboBoxSerial.Items.Count > 0)
                    {
                        comboBoxSerial.SelectedIndex = 0;
                    }
                }
            }
            catch
            {
            }

            /// finally, a the very end of computer launch procedure, check if saved port name can be found in the ports and select it
            if (F_NeedsComPortNameFromSettings && comboBoxSerial.Items.Count > 0)
            {
                // The flag is cleared as soon as any ports exist, so the saved name is tried only
                // once, even when it is not found.
                F_NeedsComPortNameFromSettings = false;
                string AName = AppSettings.ComPort_Name;

                foreach (string p in comboBoxSerial.Items)
                {
                    if (p.Equals(AName))
                    {
                        comboBoxSerial.Text = AName;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only if the serial port's configured name appears among the system's
        /// current port names, by exact, case-sensitive match. If enumeration fails, the list is
        /// empty and the result is false.
        /// </summary>
        private bool DoCheckComm()
        {
            List<string> Available_COM_Ports;
            try
            {
                Available_COM_Ports = SerialPort.GetPortNames().ToList();
            }
            catch
            {
                Available_COM_Ports = new List<string>();
            }

            if (Available_COM_Ports.Count > 0)
            {
                foreach (string p in Available_COM_Ports)
                {
                    if (p.Equals(ASerialPort.PortName))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private void DoHIDConnect(HIDDeviceInfo ADeviceInfo)
        {
            // Any open link is stopped first. Device info of a type other than USB_HID leaves
            // nothing connected and shows no message.
            DoStop();

            try
            {
                if (ADeviceInfo.Type == HIDDeviceInfo.HIDConnType.USB_HID)
                {
                    HIDDevice = new USBDevice(ADeviceInfo);
                    if (HIDDevice.Connected)
                    {
                        // The HID flag is set only once the device reports connected, and only
                        // then does the shared connection handler run.
                        F_HIDConnected = true;
                        DeviceManager_DoUponConnection();
                    }
                    else
                    {
                        DoStop();
                        MessageBox.Show("Unable to open HID port.\r\nUse REFRESH button to update the list of available ports.", "HID Port", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            catch
            {
                DoStop();
                MessageBox.Show("Unable to open HID port", "HID Port", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Opens the selected serial port with settings from AppSettings and the chosen speed,
        /// after stopping any open link.
        /// </summary>
        private void DoSerialStart()
        {
            DoStop();
            int ComSpeed;
            string PortName, PortNameFull;

            try
            {
                // Each invalid case throws to reach the single "not selected" message. An
                // unselected speed box (index -1) also fails the table lookup and ends there.
                if (comboBoxSerial.SelectedIndex < 0) throw new Exception();
                if (AComPorts.Count <= comboBoxSerial.SelectedIndex) throw new Exception();
                if (AComPortNames.Count <= comboBoxSerial.SelectedIndex) throw new Exception();

                // The speed value comes from the speed table by the combo index; the port key and
                // display text come from the parallel lists at the same index.
                ComSpeed = tCommSpeed.CommSpeedValue[comboBoxComSpeed.SelectedIndex];
                PortNameFull = AComPortNames[comboBoxSerial.SelectedIndex];
                PortName = AComPorts[comboBoxSerial.SelectedIndex];
            }
            catch
            {
                MessageBox.Show("Serial port not selected", "Serial Port", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            try
            {
                ASerialPort.PortName = PortName;
                ASerialPort.BaudRate = ComSpeed;
                ASerialPort.Parity = AppSettings.ComPortParity;
                ASerialPort.DataBits = AppSettings.ComPortDataBits;
                ASerialPort.StopBits = AppSettings.ComPortStopBits;
                ASerialPort.Handshake = AppSettings.ComPortHandshake;
                ASerialPort.DtrEnable = AppSettings.F_DTREnabled;
                ASerialPort.RtsEnable = AppSettings.F_RTSEnabled;
                // Reads and writes time out after 500 ms. The read buffer is 4 MiB (4 × 1024 ×
                // 1024) and the write buffer 64 KiB.
                ASerialPort.ReadTimeout = 500;
                ASerialPort.WriteTimeout = 500;
                ASerialPort.ReadBufferSize = 4194304;
                ASerialPort.WriteBufferSize = 65536;

                ASerialPort.Open();
                if (!ASerialPort.IsOpen) throw new Exception();
                // Bytes already waiting when the port opens are discarded so stale data is not
                // parsed.
                // Mono's ReadExisting throws TimeoutException on an empty port where .NET returns "".
                if (ASerialPort.BytesToRead > 0) ASerialPort.ReadExisting();

                // The serial flag is set only after the port has opened, so the shared connection
                // handler sees a usable port.
                F_SerialOpened = true;
                DeviceManager_DoUponConnection();
            }
            catch (Exception e)
            {
                // On any failure the link is stopped again and the message shows the port's
                // display text with the exception text.
                DoStop();
                MessageBox.Show("Unable to open serial port:" + "\r\n" + PortNameFull + "\r\n" + e.Message, "Serial Port", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        #region Other, helper functions

        // Connection shortcut functions
        private bool IsConnected => (F_HIDConnected || F_SerialOpened || F_BT_Opened || TCPPort.IsConnected) ? true : false;
        /// <summary>
        /// True only for an open serial link; HID, Bluetooth and TCP links do not count.
        /// </summary>
        private bool IsSerialConnected() => F_SerialOpened ? true : false;

        #endregion

    }
}
