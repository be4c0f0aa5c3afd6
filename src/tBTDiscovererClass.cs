/*
 * Runs Bluetooth discovery, then pairing, authentication and a serial-port service connection, as
 * a state machine on one long-running task that reports progress to a FormBluetooth. The
 * constructor wires the discovery component's events and builds the task without starting it.
 * DoStart runs the task, DoStop cancels it and DoWait waits until it ends. Found devices flow from
 * the progress event to the form, while a device put into DevicesConnectQueue moves the loop from
 * discovery into pairing. The loop stops once a connection is open.
 */
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DeviceMan
{
    public class tBTDiscovererClass
    {
        private Task task;
        private bool isStarted;
        private object LockingObject;
        private FormBluetooth CallerForm;
        /// <summary>
        /// Number of discovery requests in flight; raised in Disc2 and lowered in the completion
        /// handler, both under LockingObject.
        /// </summary>
        private int ActiveDiscoveryThreadsInRange;

        /// <summary>
        /// Passed both to the pair request and to the client's SetPin, so a change must happen
        /// before the loop reaches Pair3.
        /// </summary>
        public string BT_PinCode = "1234";

        private CancellationTokenSource cts;
        private tBTDiscovererClass.tBT_ThreadState Thread_State;

        private BluetoothComponent DiscoverComponentInRange;
        /// <summary>
        /// Set to 1 on entering discovery and 2 when a queued device is seen; nothing in this class
        /// reads it.
        /// </summary>
        public int BTMode;
        /// <summary>
        /// Becomes true only after Conn2 sees the client connected, and that ends the MainThread
        /// loop.
        /// </summary>
        public bool F_BT_Opened;
        public BluetoothClient BT_Client;
        public BluetoothDeviceInfo BT_Device;
        /// <summary>
        /// Devices waiting to be paired; Disc2, Pair and Pair3 check it, and only the Pair state
        /// dequeues.
        /// </summary>
        public ConcurrentQueue<BluetoothDeviceInfo> DevicesConnectQueue;

        public tBTDiscovererClass(FormBluetooth ACallerForm)
        {
            this.isStarted = false;
            this.CallerForm = ACallerForm;
            this.cts = new CancellationTokenSource();
            this.Thread_State = tBTDiscovererClass.tBT_ThreadState.Disc;
            this.ActiveDiscoveryThreadsInRange = 0;
            this.LockingObject = new object();
            this.BT_Client = new BluetoothClient();
            this.DiscoverComponentInRange = new BluetoothComponent(this.BT_Client);
            this.DevicesConnectQueue = new ConcurrentQueue<BluetoothDeviceInfo>();
            this.DiscoverComponentInRange.DiscoverDevicesProgress += new EventHandler<DiscoverDevicesEventArgs>(this.DiscoverDevicesProgressInRange);
            this.DiscoverComponentInRange.DiscoverDevicesComplete += new EventHandler<DiscoverDevicesEventArgs>(this.DiscoverDevicesCompleteInRange);
            // The task name is passed as the task's state object, which MainThread does not use.
            Action<object> action = (Action<object>)(obj => this.MainThread());
            string taskName = typeof(Program).Assembly.GetName().Name + ".BTDiscoverer";
            CancellationToken cancellationToken = this.cts.Token;
            TaskCreationOptions creationOptions = TaskCreationOptions.LongRunning;
            // Created unstarted; DoStart must be called exactly once, since Task.Start throws on a
            // task that has already been started.
            this.task = new Task(action, (object)taskName, cancellationToken, creationOptions);
        }

        public void DoStart()
        {
            this.task.Start();
            this.isStarted = true;
        }

        /// <summary>
        /// Only requests cancellation; MainThread sees it at the top of its next pass, after the
        /// current step and a 100 ms sleep at most.
        /// </summary>
        public void DoStop()
        {
            this.cts.Cancel();
        }

        /// <summary>
        /// Returns false before DoStart and after the task has finished for any reason.
        /// </summary>
        public bool IsAlive()
        {
            if (this.task == null)
                return false;
            return this.isStarted && !this.task.IsCompleted;
        }

        /// <summary>
        /// Pumps Windows Forms messages while polling, so waiting on the UI thread keeps the form
        /// responsive; returns at once if the task never started.
        /// </summary>
        public void DoWait()
        {
            while (this.IsAlive())
                Application.DoEvents();
        }

        /// <summary>
        /// Each pass sleeps 100 ms and runs one step, so the counters below count ticks. Steps
        /// ending in +1 move to the next declared enum member. Disc3, Auth3 and Conn3 have no case
        /// and fall to default, which resets to Disc. An exception from a step is swallowed and the
        /// same state runs again next tick.
        /// </summary>
        private void MainThread()
        {
            int counter = 0;
            while (!this.cts.IsCancellationRequested)
            {
                Thread.Sleep(100);
                try
                {
                    switch (this.Thread_State)
                    {
                        case tBTDiscovererClass.tBT_ThreadState.Disc:
                            this.CallerForm.MessageUI("Searching for Bluetooth devices...");
                            this.CallerForm.StatusUI("Searching for Bluetooth devices");
                            this.BTMode = 1;
                            this.Thread_State = (tBTDiscovererClass.tBT_ThreadState)((int)this.Thread_State + 1);
                            break;
                        case tBTDiscovererClass.tBT_ThreadState.Disc2:
                            if (!this.DevicesConnectQueue.IsEmpty)
                            {
                                this.BTMode = 2;
                                this.Thread_State = tBTDiscovererClass.tBT_ThreadState.Pair;
                                break;
                            }
                            // At most three discovery requests run at once through this counter.
                            // While three are running, Disc2 only watches the queue.
                            lock (this.LockingObject)
                            {
                                if (this.ActiveDiscoveryThreadsInRange < 3)
                                {
                                    ++this.ActiveDiscoveryThreadsInRange;
                                    this.DiscoverComponentInRange.DiscoverDevicesAsync(byte.MaxValue, false, false, false, true, (object)null);
                                }
                            }
                            break;
                        case tBTDiscovererClass.tBT_ThreadState.Pair:
                            // If several devices are queued, the state stays Pair and each tick
                            // drops one, so only the last queued device goes on to Pair2.
                            if (!this.DevicesConnectQueue.TryDequeue(out this.BT_Device))
                            {
                                this.Thread_State = tBTDiscovererClass.tBT_ThreadState.Disc;
                                break;
                            }
                            if (!this.DevicesConnectQueue.IsEmpty || this.BT_Device == null)
                                break;
                            this.Thread_State = (tBTDiscovererClass.tBT_ThreadState)((int)this.Thread_State + 1);
                            break;
                        case tBTDiscovererClass.tBT_ThreadState.Pair2:
                            this.BT_Device.Refresh();
                            this.CallerForm.MessageUI("   Device Name: " + this.BT_Device.DeviceName);
                            this.CallerForm.MessageUI("   Device Address: " + this.BT_Device.DeviceAddress?.ToString());
                            this.CallerForm.MessageUI("Pairing with Bluetooth device...");
                            this.CallerForm.StatusUI("Pairing with Bluetooth device...");
                            // Starting at 50, Pair3 calls PairRequest up to 51 times, one per
                            // tick, before giving up and returning to Disc.
                            counter = 50;
                            this.Thread_State = (tBTDiscovererClass.tBT_ThreadState)((int)this.Thread_State + 1);
                            break;
                        case tBTDiscovererClass.tBT_ThreadState.Pair3:
                            // A device queued during pairing abandons this one: Disc3 has no case,
                            // so default logs a reset and returns to Disc, and Disc2 then sends
                            // the loop back to Pair.
                            if (!this.DevicesConnectQueue.IsEmpty)
                            {
                                this.Thread_State = tBTDiscovererClass.tBT_ThreadState.Disc3;
                                break;
                            }
                            if (BluetoothSecurity.PairRequest(this.BT_Device.DeviceAddress, this.BT_PinCode))
                            {
                                this.BT_Client.SetPin(this.BT_PinCode);
                                this.CallerForm.MessageUI("   " + this.BT_Device.DeviceName + " is paired");
                                this.Thread_State = tBTDiscovererClass.tBT_ThreadState.Auth;
                                counter = 80;
                                break;
                            }
                            if (counter != 0)
                            {
                                --counter;
                                break;
                            }
                            this.CallerForm.MessageUI("   Unable to pair with " + this.BT_Device.DeviceName);
                            this.Thread_State = tBTDiscovererClass.tBT_ThreadState.Disc;
                            break;
                        case tBTDiscovererClass.tBT_ThreadState.Auth:
                            this.CallerForm.MessageUI("Authenticating Bluetooth device...");
                            this.CallerForm.StatusUI("Authenticating Bluetooth device");
                            this.Thread_State = (tBTDiscovererClass.tBT_ThreadState)((int)this.Thread_State + 1);
                            break;
                        case tBTDiscovererClass.tBT_ThreadState.Auth2:
                            this.BT_Device.Refresh();
                            // Re-reads the device each tick and stays in Auth2 until it reports
                            // authenticated.
                            if (this.BT_Device.Authenticated)
                            {
                                this.CallerForm.MessageUI("   " + this.BT_Device.DeviceName + " is authenticated");
                                this.Thread_State = tBTDiscovererClass.tBT_ThreadState.Conn;
                                break;
                            }
                            this.CallerForm.StatusUI("Authenticating Bluetooth device");
                            break;
                        case tBTDiscovererClass.tBT_ThreadState.Conn:
                            this.CallerForm.StatusUI("Connecting to Bluetooth device...");
                            this.CallerForm.MessageUI("Connecting to Bluetooth device...");
                            // Conn2 gives up when counter - 1 < 1, so starting at 10 the connect
                            // is tried 10 times as counter goes from 10 down to 1; exceptions and
                            // plain failures share this countdown.
                            counter = 10;
                            this.Thread_State = (tBTDiscovererClass.tBT_ThreadState)((int)this.Thread_State + 1);
                            break;
                        case tBTDiscovererClass.tBT_ThreadState.Conn2:
                            try
                            {
                                this.BT_Device.Refresh();
                                if (!this.BT_Client.Connected)
                                    this.BT_Client.Connect(this.BT_Device.DeviceAddress, BluetoothService.SerialPort);
                                if (this.BT_Client.Connected)
                                {
                                    this.CallerForm.MessageUI("   Connected to " + this.BT_Device.DeviceName);
                                    this.F_BT_Opened = true;
                                    this.Thread_State = tBTDiscovererClass.tBT_ThreadState.Idling;
                                }
                                else if (counter - 1 < 1)
                                {
                                    this.CallerForm.MessageUI("   Unable to connect to " + this.BT_Device.DeviceName);
                                    this.Thread_State = tBTDiscovererClass.tBT_ThreadState.Disc;
                                }
                                else
                                {
                                    --counter;
                                }
                            }
                            catch
                            {
                                if (counter - 1 < 1)
                                {
                                    this.CallerForm.MessageUI("   Unable to connect to " + this.BT_Device.DeviceName);
                                    this.Thread_State = tBTDiscovererClass.tBT_ThreadState.Disc;
                                }
                                else
                                {
                                    --counter;
                                }
                            }
                            break;
                        case tBTDiscovererClass.tBT_ThreadState.Idling:
                            break;
                        default:
                            this.CallerForm.MessageUI("Bluetooth state reset");
                            this.Thread_State = tBTDiscovererClass.tBT_ThreadState.Disc;
                            break;
                    }
                    // F_BT_Opened is set together with Idling, so the loop exits at once and the
                    // task completes, which IsAlive then reports.
                    if (this.F_BT_Opened)
                        break;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Handles each batch on a separate task, so the event returns without waiting for Refresh
        /// or the form. Each device is wrapped as a classic tBTDevice whose ID is "CLASS" followed
        /// by its name and address.
        /// </summary>
        private void DiscoverDevicesProgressInRange(object sender, DiscoverDevicesEventArgs e)
        {
            Task.Factory.StartNew((System.Action)(() =>
            {
                foreach (BluetoothDeviceInfo device in e.Devices)
                {
                    try
                    {
                        device.Refresh();
                        tBTDevice atDevice = new tBTDevice("CLASS" + device.DeviceName + device.DeviceAddress?.ToString())
                        {
                            ClassicDevice = device,
                            IsBle = false
                        };
                        // Devices whose name equals the colon-separated address are skipped; a
                        // failure on one device is swallowed and the rest of the batch still goes
                        // through.
                        if (!atDevice.DeviceName.Equals(atDevice.DeviceAddress))
                            this.CallerForm.ClassicDeviceUI(atDevice);
                    }
                    catch
                    {
                    }
                }
            }));
        }

        /// <summary>
        /// Frees a discovery slot so Disc2 may issue another request.
        /// </summary>
        private void DiscoverDevicesCompleteInRange(object sender, DiscoverDevicesEventArgs e)
        {
            lock (this.LockingObject)
                --this.ActiveDiscoveryThreadsInRange;
        }

        /// <summary>
        /// Several steps advance with +1, so inserting or reordering members changes where those
        /// steps lead.
        /// </summary>
        private enum tBT_ThreadState
        {
            Disc,
            Disc2,
            Disc3,
            Pair,
            Pair2,
            Pair3,
            Auth,
            Auth2,
            Auth3,
            Conn,
            Conn2,
            Conn3,
            Idling,
        }
    }
}
