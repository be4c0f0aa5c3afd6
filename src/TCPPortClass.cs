/*
 * Runs one TCP session per DoStart on a background worker, either plain or AES-CFB encrypted, and
 * moves bytes between the socket and two byte queues. Callers fill the transmit queue through the
 * Send methods, and a send task drains it onto the stream. Chained async read callbacks push
 * received bytes into the receive queue, which Read and GetReceived drain. One cancellation token
 * source, shared by the worker, the send task and the read callbacks, ends the session: DoStop
 * cancels it, and so does a zero-byte or failed read. Status, IsBusy and IsConnected expose flags
 * the worker sets, and StatusDelegate fires from the worker thread whenever they change.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;

namespace DeviceMan
{
    public class TCPPortClass
    {
        protected BackgroundWorker TCPPortWorker;
        /// <summary>
        /// Used only to marshal error message boxes onto its UI thread with BeginInvoke, since the
        /// worker reports from a thread-pool thread.
        /// </summary>
        private Control _mainForm;

        /// <summary>
        /// _f_Busy covers the whole DoWork run. _f_Ready turns true only after the streams, the
        /// send task and any password exchange are set up. _f_Connected is also cleared by the read
        /// callbacks when the peer closes.
        /// </summary>
        private bool _f_Busy;
        private bool _f_Ready;
        private string _astatus;
        private bool _f_Connected;

        /// <summary>
        /// A session uses either the plain pair or the crypto pair, never both. The finally block
        /// in DoWork closes whichever ones are non-null, because DoWork nulls all four at the
        /// start.
        /// </summary>
        private NetworkStream _readStream;
        private NetworkStream _writeStream;
        private CryptoStream  _readCryptoStream;
        private CryptoStream  _writeCryptoStream;

        /// <summary>
        /// Replaced on every DoStart because a cancelled source can't be reset. Once it is
        /// cancelled, the send loop exits and the read callbacks stop chaining new reads.
        /// </summary>
        private CancellationTokenSource _cts;
        /// <summary>
        /// The receive queue is filled by the read callbacks and drained by Read, GetReceived and
        /// the password wait. The transmit queue is filled by the Send methods and drained by the
        /// send task. DoWork empties both at the start of each session.
        /// </summary>
        private ConcurrentQueue<byte> _TCPPortRec;
        private ConcurrentQueue<byte> _TCPPortTrmt;

        private tTCPPortParameters _TCPPortParameters;

        /// <summary>
        /// The plain reads use 1024 bytes and the decrypting reads use one 16-byte AES block. Both
        /// send loops share _send_buffer, and the encrypted loop only ever uses its first 16 bytes.
        /// </summary>
        private byte[] _rec_buffer = new byte[1024];
        private byte[] _cryptorec_buffer = new byte[16];
        private byte[] _send_buffer = new byte[1024];

        public delegate void tStatusDelegate();
        /// <summary>
        /// Invoked on the worker thread, so a handler that touches controls has to marshal the call
        /// to the UI thread itself.
        /// </summary>
        public tStatusDelegate StatusDelegate;

        /// <summary>
        /// Only prepares state; nothing connects until DoStart runs the worker. Worker cancellation
        /// and progress reporting are off because stopping goes through _cts.
        /// </summary>
        public TCPPortClass(Control ParentControl)
        {
            _mainForm = ParentControl;
            _f_Busy = false;
            _astatus = "Closed";
            _f_Connected = false;

            _cts = new CancellationTokenSource();
            _TCPPortRec = new ConcurrentQueue<byte>();
            _TCPPortTrmt = new ConcurrentQueue<byte>();
            _TCPPortParameters = new tTCPPortParameters();

            this.TCPPortWorker = new BackgroundWorker();
            this.TCPPortWorker.WorkerReportsProgress = false;
            this.TCPPortWorker.WorkerSupportsCancellation = false;
            this.TCPPortWorker.DoWork += new DoWorkEventHandler(TCPPortWorker_DoWork);
        }

        /// <summary>
        /// Lives as long as the session. It resolves and connects, starts the reader and a send
        /// task, reports ready, then blocks on sendTask.Wait. After that, finally closes everything
        /// and clears the flags. An exception anywhere before that point ends the session through
        /// the catch.
        /// </summary>
        private void TCPPortWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            _f_Busy = true;
            _f_Ready = false;

            _readStream = null;
            _writeStream = null;
            _readCryptoStream = null;
            _writeCryptoStream = null;

            byte b;
            TcpClient client = null;
            System.Security.Cryptography.RijndaelManaged aes = null;
            
            try
            {
                // Drops bytes left from a previous session, including bytes queued for sending
                // while no session was running.
                while (_TCPPortRec.TryDequeue(out b)) { }
                while (_TCPPortTrmt.TryDequeue(out b)) { }

                IPAddress ipAddress;
                string str_ipAddress = _TCPPortParameters.AAddress;
                // A string that isn't a literal IP address is resolved through DNS, and the first
                // returned address is used. An unresolvable name throws into the outer catch.
                if (!IPAddress.TryParse(str_ipAddress, out ipAddress))
                {
                    ipAddress = Dns.GetHostEntry(str_ipAddress).AddressList[0];
                }
                int nport = _TCPPortParameters.APort;
                IPEndPoint ipendPoint = new IPEndPoint(ipAddress, nport);
                _astatus = "Connecting " + _TCPPortParameters.AAddress + ":" + _TCPPortParameters.APort.ToString();
                StatusDelegate?.Invoke();

                // The client is created for the resolved address family, so IPv6 endpoints connect
                // as well as IPv4 ones.
                client = new TcpClient(ipAddress.AddressFamily);
                client.Connect(ipendPoint);

                // Returning here still runs finally, which resets the flags and closes the client.
                if (!client.Connected)
                return;

                // A DoStop issued while Connect was blocking takes effect here, before any stream
                // or task starts.
                if (_cts.IsCancellationRequested)
                return;

                // Linger on with a zero timeout makes Close reset the connection at once instead
                // of waiting to flush unsent data.
                client.LingerState = new LingerOption(true, 0);

                if (_TCPPortParameters.F_Encrypted)
                {
                    // With RijndaelManaged's default 128-bit block, the key must be 32 bytes and
                    // the IV 16 bytes.
                    aes = new RijndaelManaged();
                    aes.KeySize = 256;
                    aes.Key = _TCPPortParameters.AES_Key;

                    if (_TCPPortParameters.F_RandomIV)
                    {
                        aes.GenerateIV();
                    }
                    else
                    {
                        aes.IV = _TCPPortParameters.AES_IV;
                    }

                    // There is no padding, so the send loop hands the encryptor only full 16-byte
                    // blocks.
                    aes.Mode = CipherMode.CFB;
                    aes.Padding = PaddingMode.None;

                    // The IV goes out in clear as the very first bytes on the connection, before
                    // any ciphertext. The encryptor and the decryptor are both built from this
                    // same aes object and so share this IV.
                    byte[] aes_IV = aes.IV;
                    client.GetStream().Write(aes_IV, 0, aes_IV.Length);
                    try
                    {
                        var cryptoTransform = aes.CreateDecryptor();
                        _readCryptoStream = new CryptoStream(client.GetStream(), cryptoTransform, CryptoStreamMode.Read);
                        // Each read decrypts up to 16 bytes, and ReadCryptoCallback queues them
                        // and starts the next read.
                        _readCryptoStream.BeginRead(_cryptorec_buffer, 0, _cryptorec_buffer.Length, ReadCryptoCallback, _readCryptoStream); //async read start
                    }
                    catch
                    {
                    }

                    var cryptoTransform1 = aes.CreateEncryptor();
                    _writeCryptoStream = new CryptoStream(client.GetStream(), cryptoTransform1, CryptoStreamMode.Write);

                    // Sends exactly 16 bytes per write. When the queue is empty it waits 50 ms
                    // once. If the queue is still empty, it zero-fills the rest of the block and
                    // sends it. For example, 5 queued bytes go out as those 5 followed by 11
                    // zeros. With nothing queued at all, the whole block is zeros, so a zero block
                    // is written after each 50 ms idle wait.
                    var sendTask = new Task((obj) =>
                    {
                        try
                        {
                            while (!_cts.IsCancellationRequested)
                            {
                                int i = 0;
                                while (i < 16)
                                {
                                    if (_TCPPortTrmt.TryDequeue(out _send_buffer[i])) //peek on frist byte of command
                                    {
                                        i++;
                                    }
                                    else
                                    {
                                        Thread.Sleep(50); //wait for 50 mS
                                        if (_cts.IsCancellationRequested)
                                        break;
                                        if (_TCPPortTrmt.TryDequeue(out _send_buffer[i]))
                                        {
                                            i++;
                                        }
                                        else
                                        {
                                            while (i < 16)
                                            {
                                                _send_buffer[i] = 0;
                                                i++;
                                            }
                                            break;
                                        }
                                    }
                                }

                                // A block is short only when cancellation broke out mid-block, and
                                // then it is not written.
                                if (i == 16)
                                _writeCryptoStream.Write(_send_buffer, 0, i);
                            }
                        }
                        catch
                        {
                        }
                    }, tAssemblyAttributes.AssemblyProduct + ".TCPCryptoSendThread", _cts.Token);

                    sendTask.Start();

                    Thread.Sleep(100);

                    // IsConnected becomes true only from this point on.
                    _f_Ready = true;
                    _astatus = "Connected " + _TCPPortParameters.AAddress + ":" + _TCPPortParameters.APort.ToString();
                    _f_Connected = client.Connected;
                    StatusDelegate?.Invoke();

                    // Blocks until the send loop ends on cancellation or on a write exception.
                    // Only after that does finally tear down the session.
                    sendTask.Wait();
                }
                else
                {
                    try
                    {
                        _readStream = client.GetStream();
                        // ReadCallback queues each chunk of up to 1024 bytes and starts the next
                        // read.
                        _readStream.BeginRead(_rec_buffer, 0, _rec_buffer.Length, ReadCallback, _readStream); //async read start
                    }
                    catch
                    {
                    }

                    _writeStream = client.GetStream();

                    // Batches up to 1024 queued bytes per write. It keeps dequeuing while bytes
                    // are available and writes as soon as the queue runs dry with something
                    // collected. When nothing is queued it polls every 50 ms. For example, 1500
                    // queued bytes go out as writes of 1024 and 476.
                    var sendTask = new Task((obj) =>
                    {
                        try
                        {
                            while (!_cts.IsCancellationRequested)
                            {
                                int i = 0;
                                while (i < 1024)
                                {
                                    if (_TCPPortTrmt.TryDequeue(out _send_buffer[i])) //peek on frist byte of command
                                    {
                                        i++;
                                    }
                                    else
                                    {
                                        if (i > 0)
                                        break; //free slot for annother data
                                        Thread.Sleep(50); //wait for 50 mS
                                        if (_cts.IsCancellationRequested)
                                        break;
                                    }
                                }

                                if (i > 0)
                                _writeStream.Write(_send_buffer, 0, i);
                            }
                        }
                        catch
                        {
                        }
                    }, tAssemblyAttributes.AssemblyProduct + ".TCPSendThread", _cts.Token);

                    sendTask.Start();


                    // Polls up to 100 times at 100 ms intervals, reading the prompt straight from
                    // the receive queue, so those bytes never reach Read or GetReceived. The text
                    // builds up across polls, so a prompt split between reads still matches. The
                    // password and a CR are written directly to the socket, bypassing the send
                    // queue.
                    if (_TCPPortParameters.F_Password)
                    {
                        int l_count = 100; //10 s waiting for Password?
                        StringBuilder sb = new StringBuilder();

                        while (l_count > 0)
                        {
                            if (sendTask.IsCompleted)
                            break;

                            Thread.Sleep(100);

                            while (_TCPPortRec.TryDequeue(out b))
                            {
                                sb.Append((char)b);
                            }

                            string str = sb.ToString();
                            if (str.Contains("Password ? ") || str.Contains("Password  :"))
                            {
                                byte[] end = new byte[] { 13 };

                                client.GetStream().Write(_TCPPortParameters.Password, 0, _TCPPortParameters.Password.Length);
                                client.GetStream().Write(end, 0, end.Length);

                                Thread.Sleep(500);
                                break;
                            }

                            l_count--;
                        }

                        // l_count is zero only after all 100 polls passed with no prompt while the
                        // send task was still running. The error box is shown, but the session
                        // still goes on to report ready.
                        if (l_count == 0 && !sendTask.IsCompleted)
                        {
                            _mainForm.BeginInvoke(new MethodInvoker(delegate
                            {
                                MessageBox.Show("Authorization with password has failed",
                                "TCP Connection Error",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                            }));
                        }
                    }

                    Thread.Sleep(100);

                    _f_Ready = true;
                    _astatus = "Connected " + _TCPPortParameters.AAddress + ":" + _TCPPortParameters.APort.ToString();
                    _f_Connected = client.Connected;
                    StatusDelegate?.Invoke();

                    sendTask.Wait();
                }
            }
            catch (Exception exc)
            {
                // Any failure in resolving, connecting or setting up is shown as a message box on
                // the UI thread; finally still runs afterwards.
                _mainForm.BeginInvoke(new MethodInvoker(delegate
                {
                    MessageBox.Show(exc.Message,
                    "TCP Connection Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                }));
            }
            finally
            {
                // Flags are cleared before the streams close. Each close has its own try block, so
                // one failure doesn't skip the rest.
                _f_Ready = false;
                _f_Connected = false;
                _astatus = "Closed";

                try
                {
                    if (_writeCryptoStream != null)
                    _writeCryptoStream.Close();
                }
                catch
                {
                }

                try
                {
                    if (_readCryptoStream != null)
                    _readCryptoStream.Close();
                }
                catch
                {
                }

                try
                {
                    if (_writeStream != null)
                    _writeStream.Close();
                }
                catch
                {
                }

                try
                {
                    if (_readStream != null)
                    _readStream.Close();
                }
                catch
                {
                }

                try
                {
                    if (aes != null)
                    aes.Clear();
                }
                catch
                {
                }

                try
                {
                    // The client is closed last, after the streams wrapped around its socket.
                    if (client != null)
                    client.Close();
                }
                catch
                {
                }

                // IsBusy drops only after everything is closed. This last StatusDelegate call lets
                // listeners see Closed.
                _f_Busy = false;
                StatusDelegate?.Invoke();
            }
        }

        /// <summary>
        /// Completes one async read, queues its bytes and starts the next read until cancellation;
        /// a read error counts as zero bytes, and a zero-byte read ends the session.
        /// </summary>
        private void ReadCallback(IAsyncResult ar)
        {
            // After teardown the stream is closed and CanRead is false, so a callback that
            // completes then does nothing and the chain stops.
            if (ar != null && _readStream != null && _readStream.CanRead)
            {
                int read = 0;
                try
                {
                    read = _readStream.EndRead(ar);
                }
                catch
                {
                    read = 0;
                }

                if (read > 0)
                {
                    for (int i = 0; i < read; i++)
                    {
                        _TCPPortRec.Enqueue(_rec_buffer[i]);
                    }
                }
                else
                {
                    _f_Connected = false;
                    // Cancelling stops the send loop, which releases DoWork from sendTask.Wait so
                    // that teardown runs.
                    _cts.Cancel();
                }

                if (!_cts.IsCancellationRequested)
                {
                    try
                    {
                        _readStream.BeginRead(_rec_buffer, 0, _rec_buffer.Length, ReadCallback, _readStream); //async read continue
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors ReadCallback on the decrypting stream, reading one 16-byte block at a time. If a
        /// read returns fewer bytes, only that many are queued.
        /// </summary>
        private void ReadCryptoCallback(IAsyncResult ar)
        {
            if (ar != null && _readCryptoStream != null && _readCryptoStream.CanRead)
            {
                int read = 0;
                try
                {
                    read = _readCryptoStream.EndRead(ar);
                }
                catch
                {
                    read = 0;
                }

                if (read > 0)
                {
                    for (int i = 0; i < read; i++)
                    {
                        _TCPPortRec.Enqueue(_cryptorec_buffer[i]);
                    }
                }
                else
                {
                    _f_Connected = false;
                    _cts.Cancel();
                }

                if (!_cts.IsCancellationRequested)
                {
                    try
                    {
                        _readCryptoStream.BeginRead(_cryptorec_buffer, 0, _cryptorec_buffer.Length, ReadCryptoCallback, _readCryptoStream); //async crypto read continue
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Ignored while the worker is running. The parameters object is kept by reference, and the
        /// worker reads its fields while it sets up.
        /// </summary>
        public void DoStart(tTCPPortParameters AParams)
        {
            if (!TCPPortWorker.IsBusy)
            {
                _TCPPortParameters = AParams;
                _cts = new CancellationTokenSource();
                TCPPortWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Only requests the stop; teardown happens on the worker. The send loop notices within
        /// about 50 ms, and IsBusy stays true until finally completes.
        /// </summary>
        public void DoStop()
        {
            _cts.Cancel();
        }

        public bool IsBusy
        {
            get
            {
                return _f_Busy;
            }
        }

        public bool IsConnected
        {
            get
            {
                return (_f_Connected && _f_Ready);
            }
        }

        public string Status
        {
            get
            {
                return _astatus;
            }
        }

        /// <summary>
        /// Copies up to count bytes starting at offset, stopping early at the end of buffer or when
        /// the queue is empty, and returns the number copied. For example, a 10-byte buffer with
        /// offset 8 and count 5 gets at most 2 bytes.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            byte b;

            int index = offset;
            int bytes_read = 0;

            for (int i = 0; i < count; i++)
            {
                if (index >= buffer.Length)
                break;

                if (_TCPPortRec.TryDequeue(out b))
                {
                    buffer[index] = b;
                    index++;
                    bytes_read++;
                }
                else
                {
                    break;
                }
            }

            return bytes_read;
        }

        /// <summary>
        /// Returns an empty array while not ready and leaves the queued bytes in place. The next
        /// session start discards them.
        /// </summary>
        public byte[] GetReceived()
        {
            byte b;
            List<byte> l_list = new List<byte>();

            if (_f_Ready)
            {
                while (_TCPPortRec.TryDequeue(out b))
                {
                    l_list.Add(b);
                }
            }

            return l_list.ToArray();
        }

        /// <summary>
        /// Turns CR into CRLF, keeps printable ASCII 32 to 126, and drops everything else,
        /// including LF. For example, the bytes 'O', 'K', 13, 10 give "OK\r\n".
        /// </summary>
        public string GetReceivedASCIIString()
        {
            StringBuilder strbld = new StringBuilder();

            byte[] bufrx = GetReceived();
            if (bufrx.Length > 0)
            {
                for (int i = 0; i < bufrx.Length; i++)
                {
                    byte chrx = bufrx[i];
                    if (chrx == 13)
                    {
                        strbld.Append("\r\n");
                    }
                    else if (chrx >= 32 && chrx < 127)
                    {
                        strbld.Append((char)chrx);
                    } //else ignore this char
                }
            }

            return strbld.ToString();
        }

        /// <summary>
        /// Queuing works without a connection, but bytes queued while closed are discarded when the
        /// next session starts.
        /// </summary>
        public void SendByte(byte AByte)
        {
            _TCPPortTrmt.Enqueue(AByte);
        }

        /// <summary>
        /// Queues up to ALength bytes from AIndex and stops quietly at the end of the array.
        /// </summary>
        public void Send(byte[] ABuffer, int AIndex, int ALength)
        {
            if (ALength > 0)
            {
                for (int i = 0; i < ALength; i++)
                {
                    if (AIndex + i >= ABuffer.Length)
                    break;

                    _TCPPortTrmt.Enqueue(ABuffer[AIndex + i]);
                }
            }
        }

        public void SendBuffer(byte[] ABuffer)
        {
            if (ABuffer.Length > 0)
            {
                for (int i = 0; i < ABuffer.Length; i++)
                {
                    _TCPPortTrmt.Enqueue(ABuffer[i]);
                }
            }
        }

        /// <summary>
        /// Characters outside ASCII become several UTF-8 bytes each.
        /// </summary>
        public void SendString(string AString)
        {
            byte[] bufout = Encoding.UTF8.GetBytes(AString);
            if (bufout.Length > 0)
            {
                for (int i = 0; i < bufout.Length; i++)
                {
                    _TCPPortTrmt.Enqueue(bufout[i]);
                }
            }
        }
    }
}
