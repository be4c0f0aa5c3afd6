/*
 * Discovers classic and low-energy Bluetooth devices, lists them in one filtered grid, and
 * connects to the one the user picks. Classic discovery and connection run in the
 * tBTDiscovererClass instance. BLE devices arrive from a DeviceWatcher thread into a queue. A
 * WinForms timer on the UI thread drains that queue one device at a time, refreshes the search
 * icon and filter, and closes the dialog once both searches have stopped. KnownDevices and the
 * DataTable are only changed on the UI thread, so they need no lock. The dialog result is OK only
 * when a classic link was opened or the BLE connection is up.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using System.Windows.Forms;
using Windows.Devices.Bluetooth;
using Windows.Devices.Enumeration;
using InTheHand.Net.Sockets;

namespace DeviceMan
{
    public partial class FormBluetooth : Form
    {
        /// <summary>
        /// Values stored in the BLE column. The row filter compares against them, so changing one
        /// also changes which rows the filter shows.
        /// </summary>
        private static readonly String strBLE = "BLE";
        private static readonly String strClassic = "BT Classic";

        /// <summary>
        /// DataTable column names. The grid binds to them through DataPropertyName, so they must
        /// match the names used when the columns are created in Load.
        /// </summary>
        private static readonly String colImage = "Image";
        private static readonly String colBLE = "BLE";
        private static readonly String colName = "Name";
        private static readonly String colAddress = "Address";
        private static readonly String colID = "ID";

        private DataTable dt;
        /// <summary>
        /// Static, so it is shared by every instance of the form. It makes the check-then-add on
        /// AddedBLEDevicesBag atomic across the watcher's worker tasks.
        /// </summary>
        static object LockingObject = new object();
        private tBTDiscovererClass BTDiscoverer;
        /// <summary>
        /// One entry per device that has a grid row. It is matched by DeviceID when connecting, and
        /// by classic address for classic updates.
        /// </summary>
        private List<tBTDevice> KnownDevices;
        private BindingSource bindingSource;
        /// <summary>
        /// Dirty flag that can be set from any handler and is consumed only by the timer. Grid
        /// refreshes are batched to at most one per tick.
        /// </summary>
        private bool DataTableChanged;
        /// <summary>
        /// Last icon state shown: 0 hides the icon, 1 shows the search animation and 2 the connect
        /// animation. It is compared each tick so the image is only swapped on a change.
        /// </summary>
        private int BTMode;
        /// <summary>
        /// Gate that lets only one BLEDeviceUI lookup run at a time. The timer sets it before
        /// starting a lookup, and BLEDeviceUI clears it in its finally block.
        /// </summary>
        private SemaphoreClass BLEDeviceAccessLocked;
        /// <summary>
        /// Every BLE device Id ever queued. It is never cleared, so each Id is queued at most once
        /// for the life of the form.
        /// </summary>
        private ConcurrentBag<DeviceInformation> AddedBLEDevicesBag;
        private ConcurrentQueue<DeviceInformation> DiscoveredBLEDevicesQueue; // Devices found using BLEWatcher now tested for being known/added or added now

        public DeviceWatcher BLEWatcher = null; // BLE device watcher
        public CommClass_BLE commClass_BLE = null; // the BLE communication class, opened if BLE paired device is selected and connected succesfully
        public bool F_BT_Opened = false; // Classic BT opened

        public BluetoothClient BT_Client = null; // The selected Bluetooth device client as obtained from the encapsulating tBTDiscovererClass
        public BluetoothDeviceInfo BT_Device = null; // The selected Bluetooth device as obtained from the encapsulating tBTDiscovererClass

        #region Constructor
        public FormBluetooth()
        {
            InitializeComponent();
            this.dt = new DataTable("Bluetooth Devices");

            KnownDevices = new List<tBTDevice>();

            // The discoverer gets this form so it can report devices and messages back through
            // ClassicDeviceUI, StatusUI and MessageUI.
            BTDiscoverer = new tBTDiscovererClass(this);

            bindingSource = new BindingSource();
            
            commClass_BLE = new CommClass_BLE();

            BLEDeviceAccessLocked = new SemaphoreClass();
            AddedBLEDevicesBag = new ConcurrentBag<DeviceInformation>();
            DiscoveredBLEDevicesQueue = new ConcurrentQueue<DeviceInformation>();
        }
        #endregion

        #region Form and BT Events

        private void FormBluetooth_Load(object sender, EventArgs e)
        {
            this.Text = String.Format("{0} - Bluetooth Connection Utilities", tAssemblyAttributes.AssemblyTitle);
            dt.Columns.Clear();
            // Table column order differs from grid column order. The grid shows Address before
            // Name because each grid column binds by DataPropertyName, not by position.
            dt.Columns.AddRange(new DataColumn[]
            {
                new DataColumn(colImage, System.Type.GetType ("System.Byte[]")),
                new DataColumn(colBLE,  System.Type.GetType ("System.String")),
                new DataColumn(colName, System.Type.GetType ("System.String")),
                new DataColumn(colAddress, System.Type.GetType ("System.String")),
                new DataColumn(colID, System.Type.GetType ("System.String"))
            });

            dt.Rows.Clear();

            // Starts with only classic rows visible, which matches the checkbox states set at the
            // end of Load. With the constants this gives the filter BLE = 'BT Classic'.
            dt.DefaultView.RowFilter = String.Format("{0} = '{1}'", colBLE, strClassic);

            dataGridView.AutoGenerateColumns = false;
            dataGridView.RowTemplate.Height = 32;

            DataGridViewImageColumn columnImage = new DataGridViewImageColumn();
            columnImage.Name = "";
            columnImage.DataPropertyName = colImage;
            columnImage.Width = 32;
            dataGridView.Columns.Add(columnImage);
            // The image column already exists, so setting the count to 4 appends three text
            // columns at indexes 1 to 3, which are configured below.
            dataGridView.ColumnCount = 4;

            dataGridView.Columns[1].Name = "";
            dataGridView.Columns[1].DataPropertyName = colBLE;
            dataGridView.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;

            dataGridView.Columns[2].Name = "";
            dataGridView.Columns[2].DataPropertyName = colAddress;
            dataGridView.Columns[2].CellTemplate.Style.Alignment =     DataGridViewContentAlignment.MiddleCenter;
            dataGridView.Columns[2].Width = 180;

            dataGridView.Columns[3].Name = "";
            dataGridView.Columns[3].DataPropertyName = colName;
            dataGridView.Columns[3].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            // The grid is bound through a BindingSource so the timer can call ResetBindings after
            // changing the filter.
            bindingSource.DataSource = dt;
            dataGridView.DataSource = bindingSource;

            try
            {
                // A failure to create the watcher is treated the same as no BLE support: the null
                // branch below offers a classic-only search.
                BLEWatcher = CommClass_BLE.GetWatcher();
            }
            catch
            {
                BLEWatcher = null;
            }

            if (BLEWatcher != null)
            {
                BLEWatcher.Added += BLEDeviceAdded;
                BLEWatcher.Updated += BLEDeviceUpdated;
                BLEWatcher.EnumerationCompleted += BLEDeviceEnumerationCompleted;
                BLEWatcher.Stopped += BLEDeviceStopped;
                // The watcher is started 100 ms later and back on the UI thread through Invoke.
                // Load returns first, and DoStartBLEWatcher then runs on the thread that owns the
                // form.
                Task.Factory.StartNew(async () =>
                {
                    await Task.Delay(TimeSpan.FromMilliseconds(100));
                    this.Invoke((MethodInvoker)
                        delegate 
                        {
                            DoStartBLEWatcher();
                        });
                });

                BTDiscoverer.DoStart(); // Find bluetooth devices
            }
            else
            {
                // Choosing Cancel starts no search. The first timer tick then finds nothing
                // running and closes the dialog with Cancel.
                if (System.Windows.Forms.MessageBox.Show("Bluetooth LE is not supported on this machine.\r\nContinue with BT Classic only?", "Bluetooth",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1) == DialogResult.OK)
                {
                    BTDiscoverer.DoStart(); // Find bluetooth devices
                }
            }

            // Without a watcher there are only classic rows, so the filter boxes are locked.
            checkBoxClassic.Enabled = BLEWatcher != null;
            checkBoxBLE.Enabled = BLEWatcher != null;

            checkBoxClassic.Checked = true;
            checkBoxBLE.Checked = false;

            // Clears the gate before the timer starts, so the first queued BLE device can be
            // looked up.
            BLEDeviceAccessLocked.State = false;
            timerSystem.Start();
        }

        /// <summary>
        /// Closing is cancelled while either search is still running, and the search is asked to
        /// stop. The timer then sets DialogResult once both have stopped, and that closes the form
        /// for good.
        /// </summary>
        private void FormBluetooth_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.IsBLEWatcherStarted)
            {
                this.DoStopBLEWatcher();
                e.Cancel = true;
            }

            if (BTDiscoverer.IsAlive())
            {
                BTDiscoverer.DoStop();
                e.Cancel = true;
            }
        }
        #endregion

        #region Form controls
        private void timerSystem_Tick(object sender, EventArgs e)
        {
            // A successful connection on either side stops all searching. Once both searches
            // report stopped, the check below ends the dialog.
            if (BTDiscoverer.F_BT_Opened || commClass_BLE.IsConnected) // Stop BLE if BTClassic have become connected
            {
                this.DoStopBLEWatcher();
                BTDiscoverer.DoStop();
            }

            // Both the watcher and the discoverer must be idle before the dialog ends. The
            // discoverer's results are copied to the public fields first, so the caller can read
            // them after ShowDialog returns.
            if (!this.IsBLEWatcherStarted && !BTDiscoverer.IsAlive())
            {
                timerSystem.Stop();

                this.BT_Device = BTDiscoverer.BT_Device;
                this.BT_Client = BTDiscoverer.BT_Client;
                this.F_BT_Opened = BTDiscoverer.F_BT_Opened;

                // Setting DialogResult on a modal form closes it. FormClosing does not cancel this
                // close, because both searches are already stopped.
                if (this.F_BT_Opened || commClass_BLE.IsConnected) DialogResult = DialogResult.OK; else DialogResult = DialogResult.Cancel;

                return;
            }

            // At most one BLE device is handled per tick, and only when no lookup is in progress.
            // Ids that already have a KnownDevices entry are skipped without taking the gate.
            if (!this.BLEDeviceAccessLocked.State && this.DiscoveredBLEDevicesQueue.TryDequeue(out DeviceInformation deviceInfo))
            {
                String deviceID = deviceInfo.Id;
                if (!KnownDevices.Any(x => x.DeviceID.Equals(deviceID)))
                {
                    this.BLEDeviceAccessLocked.State = true;
                    this.BLEDeviceUI(deviceID);
                }
            }

            // Image of antenna waves spinning on BT search
            int new_BTMode = 0;
            // Connecting outranks searching. For example, if the discoverer reports 1 while the
            // BLE class is connecting, the mode becomes 2 and the arrows image is shown.
            if (BTDiscoverer.BTMode == 2 || commClass_BLE.IsConnecting)
            {
                new_BTMode = 2;
            }
            else if (BTDiscoverer.BTMode == 1 || this.IsBLEWatcherStarted)
            {
                new_BTMode = 1;
            }

            if (BTMode != new_BTMode)
            {
                this.BTMode = new_BTMode;
                switch (this.BTMode)
                {
                    case 1:
                        pictureBoxSearching.Image = Properties.Resources.FountainBlueTransparrent;
                        pictureBoxSearching.Visible = true;
                        break;
                    case 2:
                        pictureBoxSearching.Image = Properties.Resources.ArrowsBlueTransparrent;
                        pictureBoxSearching.Visible = true;
                        break;
                    default:
                        pictureBoxSearching.Visible = false;
                        break;
                }
            }

            if (DataTableChanged)
            {
                DataTableChanged = false;
                // The checkbox handlers keep at least one box checked. So Classic unchecked means
                // BLE only, BLE unchecked means classic only, and both checked clears the filter
                // to show all rows.
                if (!checkBoxClassic.Checked)
                {
                    dt.DefaultView.RowFilter = String.Format("{0} = '{1}'", colBLE, strBLE);
                }
                else if (!checkBoxBLE.Checked)
                {
                    dt.DefaultView.RowFilter = String.Format("{0} = '{1}'", colBLE, strClassic);
                }
                else
                {
                    dt.DefaultView.RowFilter = "";
                }
                // Passing false tells the grid the data changed but the column layout did not, so
                // it re-reads the filtered view without rebuilding its columns.
                bindingSource.ResetBindings(false);
            }
        }

        private void DoUpdateDevice(DataRow row, tBTDevice btDevice)
        {
            String btName = btDevice.DeviceName;
            String btAddress = btDevice.DeviceAddress;

            // Rows are told apart by this text, so it must be exactly one of the two constants or
            // the filter will hide the row.
            row[colBLE] = btDevice.IsBle ? strBLE : strClassic;
            row[colName] = btName;
            row[colAddress] = btAddress;
            row[colID] = btDevice.DeviceID;

            // Only raises the flag. The visible grid refreshes on the next timer tick.
            this.DataTableChanged = true;
        }

        public byte[] imageToByteArray(System.Drawing.Image imageIn)
        {
            // Encodes the image as GIF bytes to fit the byte[] Image column. The grid's image
            // column turns those bytes back into a picture for display.
            MemoryStream ms = new MemoryStream();
            imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Gif);
            return ms.ToArray();
        }

        /// <summary>
        /// The row is added before its fields are filled. Because of this the caller must be on the
        /// UI thread, as the table is bound to the grid.
        /// </summary>
        private void DoAddDevice(tBTDevice btDevice)
        {
            DataRow row2 = dt.NewRow();
            row2[colImage] = imageToByteArray(Properties.Resources.BT_32_Flat);
            dt.Rows.Add(row2);

            DoUpdateDevice(row2, btDevice);
        }

        private void DoConnect()
        {
            try
            {
                // Resolves the selected grid row through the binding context. It returns null
                // unless exactly one row is selected, so the method then does nothing.
                DataRow row = GetSelectedTableRow();

                if (row != null)
                {
                    foreach (tBTDevice device in KnownDevices)
                    {
                        // Matches on the hidden ID column. The ID is unique per device, unlike the
                        // name.
                        if (device.DeviceID.Equals(row[colID].ToString()))
                        {
                            if (device.IsBle)
                            {
                                this.TryConnectBLE(device.DeviceID);
                            }
                            else
                            {
                                // Devices whose name contains this marker get a fixed pin and are
                                // queued without a prompt. All other classic devices ask the user,
                                // starting from a default pin.
                                if (device.DeviceName.Contains("MicroLogger."))
                                {
                                    BTDiscoverer.BT_PinCode = "7254";
                                    this.BTDiscoverer.DevicesConnectQueue.Enqueue(device.ClassicDevice);
                                }
                                else
                                {
                                    String pinCode = "1234";
                                    // If the user cancels the prompt, nothing is queued. The pin
                                    // is stored on the discoverer before the device is enqueued,
                                    // so the discoverer has it when it picks the device up.
                                    if (tCustomDialogs.InputBox("Bluetooth Pin Code", "Pin Code:", "Ok", ref pinCode) == DialogResult.OK)
                                    {
                                        BTDiscoverer.BT_PinCode = pinCode;
                                        this.BTDiscoverer.DevicesConnectQueue.Enqueue(device.ClassicDevice);
                                    }
                                }
                            }
                            break;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// A new attempt is ignored while an active attempt is under 10 seconds old. For example, a
        /// double-click 4 s after starting is dropped, while one at 12 s disconnects and replaces
        /// the BLE class.
        /// </summary>
        private void TryConnectBLE(String devi_id)
        {
            if (commClass_BLE.IsActive)
            {
                var dif = DateTime.Now - commClass_BLE.ConnectingStartTime;
                if (dif < TimeSpan.FromSeconds(10))
                {
                    return;
                }
                // A fresh instance replaces the old one, and the timer reads this field each tick.
                // IsConnected and IsConnecting therefore always come from the latest attempt.
                commClass_BLE.DoDisconnect();
                commClass_BLE = new CommClass_BLE();
            }

            // Four callbacks are passed in order: connected, connection failed, message and
            // disconnected.
            this.commClass_BLE.Connect(this, devi_id,
                //action_OnConnected
                (String conn_name, String conn_address) =>
                {
                    this.Invoke((MethodInvoker)
                    delegate
                    {
                        // For example, name "Sensor" with address "X" gives "Sensor [X]". The
                        // field is written through Invoke, so it is set on the UI thread.
                        this.BLE_FullName = conn_name + " [" + conn_address + "]";
                    });
                },
                //action_OnConnectionFailed
                (String error_message) =>
                {
                    // StatusUI and MessageUI marshal with BeginInvoke themselves, so these
                    // callbacks can run on any thread.
                    StatusUI("Connection failed");
                    if (!String.IsNullOrEmpty(error_message))
                    {
                        MessageUI(error_message);
                    }
                },
                //action_OnMessage
                (String str) =>
                {
                    StatusUI(str);
                    MessageUI(str);
                },
                //action_OnDisconected
                () =>
                {
                }
            );
        }

        private void dataGridView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.DoConnect();
        }
        #endregion

        #region FromBluetooth UI Events
        /// <summary>
        /// Queues the update onto the UI thread without waiting. Exceptions from the list box are
        /// swallowed there, so a failed update is silently dropped.
        /// </summary>
        public void MessageUI(String AMessage)
        {
            this.BeginInvoke((MethodInvoker)
                delegate 
                {
                    try
                    {
                        listBoxMessages.Items.Add(AMessage + System.Environment.NewLine);
                    }
                    catch
                    {
                    }
                });
        }

        public void StatusUI(String AMessage)
        {
            this.BeginInvoke((MethodInvoker)
                delegate
                {
                    try
                    {
                        labelStatus.Text = AMessage;
                    }
                    catch
                    {
                    }
                });
        }
        /// <summary>
        /// Runs on the UI thread through BeginInvoke, so KnownDevices and the table are only
        /// changed on that thread. A repeat report for a classic address replaces the stored
        /// ClassicDevice but leaves its grid row as it was.
        /// </summary>
        public void ClassicDeviceUI(tBTDevice ReceivedDevice)
        {
            this.BeginInvoke((MethodInvoker)
                delegate
                {
                    bool found = false;
                    foreach (tBTDevice d in KnownDevices)
                    {
                        if (!d.IsBle && d.ClassicDevice.DeviceAddress.Equals(ReceivedDevice.ClassicDevice.DeviceAddress))
                        {
                            d.ClassicDevice = ReceivedDevice.ClassicDevice;
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        KnownDevices.Add(ReceivedDevice);
                        DoAddDevice(ReceivedDevice);
                    }
                });
        }
        /// <summary>
        /// Started from the timer on the UI thread, so the code after the await resumes on that
        /// thread and can touch KnownDevices and the table. The finally block releases the gate
        /// even when the lookup throws or returns null. That device is not queued again, because
        /// its Id stays in AddedBLEDevicesBag.
        /// </summary>
        public async void BLEDeviceUI(String dev_id)
        {
            try
            {
                BluetoothLEDevice d = await BluetoothLEDevice.FromIdAsync(dev_id);
                if (d != null)
                {
                    // The ":" separator controls how the address text is formatted in the grid.
                    String bleAddress = CommClass_BLE.GetDeviceAddress(d, ":");
                    tBTDevice ReceivedDevice = new tBTDevice(dev_id);
                    ReceivedDevice.IsBle = true;
                    ReceivedDevice.BLEName = d.Name;
                    ReceivedDevice.BLEAddress = bleAddress;

                    this.KnownDevices.Add(ReceivedDevice);
                    this.DoAddDevice(ReceivedDevice);

                    // Only name and address are kept, so the device object is disposed right after
                    // reading them.
                    d.Dispose();
                    d = null;
                }
            }
            catch
            {
            }
            finally
            {
                this.BLEDeviceAccessLocked.State = false;
            }
        }
        private void connectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.DoConnect();
        }

        private void propertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                DataRow row = GetSelectedTableRow();

                if (row != null)
                {
                    foreach (tBTDevice device in KnownDevices)
                    {
                        if (device.DeviceName.ToString().Equals(row[colName].ToString()))
                        {
                            break;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        private DataRow GetSelectedTableRow()
        {
            try
            {
                // A single selected row is required. The row is read from the binding manager's
                // Current item, which maps the grid position through the filtered view back to the
                // DataRow.
                if (this.dataGridView.SelectedRows.Count == 1 && !this.dataGridView.SelectedRows[0].IsNewRow)
                {
                    return (((DataRowView)this.dataGridView.BindingContext[dataGridView.DataSource, dataGridView.DataMember].Current).Row);
                }
            }
            catch
            {
            }
            return null;
        }
        /// <summary>
        /// Unchecking the last box re-checks the other one. That fires its own handler, which sees
        /// one box checked and only sets the flag.
        /// </summary>
        private void checkBoxClassic_CheckedChanged(object sender, EventArgs e)
        {
            if (!checkBoxBLE.Checked && !checkBoxClassic.Checked)
            {
                checkBoxBLE.Checked = true;
            }
            this.DataTableChanged = true;

        }

        private void checkBoxBLE_CheckedChanged(object sender, EventArgs e)
        {
            if (!checkBoxBLE.Checked && !checkBoxClassic.Checked)
            {
                checkBoxClassic.Checked = true;
            }
            this.DataTableChanged = true;
        }
        #endregion

        #region BLE control methods - scanning for and adding devices

        /// <summary>
        /// Called on a watcher thread. Entries without a name are ignored and never reach the grid.
        /// </summary>
        private void BLEDeviceAdded(DeviceWatcher sender, DeviceInformation deviceInfo)
        {
            if (String.IsNullOrEmpty(deviceInfo.Name))
            {
                return;
            }

            // The lock makes the check-and-add atomic, so repeated Added events for one Id queue
            // it only once.
            Task.Factory.StartNew(async () =>
            {
                await Task.Delay(TimeSpan.FromMilliseconds(100));
                lock (LockingObject)
                {
                    if (!this.AddedBLEDevicesBag.Any(x => x.Id.Equals(deviceInfo.Id)))
                    {
                        this.AddedBLEDevicesBag.Add(deviceInfo);
                        this.DiscoveredBLEDevicesQueue.Enqueue(deviceInfo);
                    }
                }
            });
        }

        private void BLEDeviceUpdated(DeviceWatcher sender, DeviceInformationUpdate deviceInfoUpdate) // * Perhaps not used*
        {
        }

        /// <summary>
        /// Invoke blocks the watcher thread until the UI thread has run the completion handler.
        /// </summary>
        private void BLEDeviceEnumerationCompleted(DeviceWatcher sender, object arg)
        {
            if (this.BLEWatcher != null)
            {
                this.Invoke((MethodInvoker)BLEEnumerationCompletedUI);
            }
        }

        /// <summary>
        /// Every BLE device in range has been reported once; the watcher goes on reporting
        /// changes until it is stopped.
        /// </summary>
        private void BLEEnumerationCompletedUI()
        {
            MessageUI("Bluetooth LE devices in range listed");
        }

        /// <summary>
        /// Called on a watcher thread once a stop has completed, or when the watcher was aborted.
        /// The form may already be closed by then, and the message is then dropped.
        /// </summary>
        private void BLEDeviceStopped(DeviceWatcher sender, object arg)
        {
            try
            {
                MessageUI("Bluetooth LE search stopped");
            }
            catch
            {
            }
        }
        #endregion

        #region BLE control methods - starting and stopping the BLE watcher
        /// <summary>
        /// Only the Started status counts. Created, Stopping, Stopped and the other statuses all
        /// read as not started, which is what the timer and FormClosing test.
        /// </summary>
        private bool IsBLEWatcherStarted
        {
            get
            {
                if (this.BLEWatcher == null)
                {
                    return false;
                }
                return this.BLEWatcher.Status == DeviceWatcherStatus.Started;
            }
        }

        private async Task StartBLEWatcherDelayed()
        {
            await Task.Delay(TimeSpan.FromMilliseconds(100));
            this.Invoke((MethodInvoker)
                delegate
                {
                    DoStartBLEWatcher();
                });

        }
        /// <summary>
        /// Starts only from Created. Later calls, and calls after a stop, leave the watcher
        /// unchanged.
        /// </summary>
        private void DoStartBLEWatcher()
        {
            if (BLEWatcher != null)
            {
                if (BLEWatcher.Status == DeviceWatcherStatus.Created)
                {
                    BLEWatcher.Start();
                }
            }
        }

        /// <summary>
        /// Stopping is only requested from the Started status, so this is a no-op when the watcher
        /// is idle or already stopping. The timer and FormClosing therefore call it every time.
        /// </summary>
        private void DoStopBLEWatcher()
        {
            if (BLEWatcher != null)
            {
                if (BLEWatcher.Status == DeviceWatcherStatus.Started)
                {
                    BLEWatcher.Stop();
                }
            }
        }
        #endregion

    }
}
