/*
 * Sends and receives bytes over whichever link is open (serial port, HID device, classic or
 * low-energy Bluetooth, or TCP/IP), and also holds the export, update and settings actions of the
 * main form. The send helpers pick the first open channel in a fixed order: serial, then HID, then
 * Bluetooth, then TCP. A background task started by DoStartDataReceiver polls the same channels
 * and gathers the bytes in rec_q. It then passes them to DoRecBytes, which feeds the protocol
 * decoders or builds text lines in RecCollection. DoStop is the shared shutdown path, and a failed
 * UI-side send also calls it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DeviceMan
{

	public partial class MainForm : System.Windows.Forms.Form
            {
		// General Stuff
		//===========================================================================================================================
       
        private void DoTCPIPStart()
        {
            // Closes any open channel first, so only the TCP link is active once it starts.
            DoStop();
            int APort = 0;

            // Convert port number
            try
            {
                // Convert.ToInt32 throws on empty, non-numeric or out-of-range text. The catch
                // below reports the problem and returns before TCPParameters is touched.
                APort = Convert.ToInt32(textBoxPortNumber.Text);
            }
            catch (Exception e)
            {
                MessageBox.Show("Incorrect Port number\r\n"+e.Message, "TCP/IP: Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (textBoxPortNumber.CanFocus) { textBoxPortNumber.Focus(); }
                return;
            }

  
            // TCPParameters is one shared object. Every field must be filled in before
            // TCPPort.DoStart reads it.
            TCPParameters.APort = APort;
            TCPParameters.AAddress = textBoxIPAddress.Text;
            TCPParameters.F_Encrypted = AppSettings.TCPPortAES256Enabled;
       
            // Create the AES key from 4 unsigned 64 bit integers
            TCPParameters.AES_Key = new byte[32];
            // The four 64-bit settings are packed big-endian into the 32-byte key: key word i
            // fills bytes i*8 to i*8+7, with its most significant byte first.
            ulong[] AESkey = new ulong[4];
            AESkey[0] = AppSettings.AES256Key1; AESkey[1] = AppSettings.AES256Key2; AESkey[2] = AppSettings.AES256Key3; AESkey[3] = AppSettings.AES256Key4;
            for (int i = 0; i < 4; i++) {
                for (int j = 0; j < 8; j++)
                {
                    // With j = 0 the shift is 56 bits, so the top byte lands first. For example, a
                    // key word of 0x0102030405060708 fills its eight slots with 01, 02, 03, 04,
                    // 05, 06, 07, 08.
                    TCPParameters.AES_Key[i * 8 + j] = (byte)(AESkey[i] >> (7 - j) * 8);
                }
            }
            // Always use a random initialization vector, the first 128 bits of the data stream will be exchanged as the "IV"
            TCPParameters.F_RandomIV = true;

            // use additional password protection in the AES stream
            TCPParameters.F_Password = AppSettings.TCPPasswordEnabled;
            // The password is stored as UTF-8 bytes. It is converted even when F_Password is
            // false, so TCPParameters.Password is always set.
            TCPParameters.Password = System.Text.Encoding.UTF8.GetBytes(AppSettings.TCPPassword);

            // Now start the connection
            TCPPort.DoStart(TCPParameters);
        }

        /// <summary>
        /// Reacts to a TCP connect or disconnect by running the matching device-manager handler. It
        /// then refreshes the connection controls in both cases.
        /// </summary>
        private void DoUponTCPIPCStatusChanged()
        {
            // update stuff
            if (TCPPort.IsConnected)
            {
                // Runs only when the link reports it is up after the status change.
                DeviceManager_DoUponConnection();
            }
            else
            {
                DeviceManager_DoUponDisconnection();
            }
            // Called on both branches so the buttons always match the new link state.
            DoConnectionControl();

        }

        /// <summary>
        /// Closes every channel that is flagged as open, then resets the status text, the status
        /// bar and the port list.
        /// </summary>
        private void DoStop()
        {
            // Re-entry guard: _doSendArray calls DoStop when a write fails, and DoStop can also be
            // reached while a stop is already in progress. The second call returns at once.
            if (F_ComPortsStopping) { return; }
            // The finally block below always clears this flag, even if a step throws.
            F_ComPortsStopping = true;
            // Each channel is closed inside its own try block, so one failing close does not keep
            // the other channels open.
            try
            {
                // do a final device manager disconnection worker
                try
                {
                    // Runs before the channels close, so the handler still sees the connection it
                    // is tearing down.
                    DeviceManager_DoUponDisconnection();

                    // A failure here is swallowed so the channel shutdown below still happens.
                    DoStopThreads();
                }
                catch { }

                // Clears the status text before DoUpdateStatusBar redraws the bar.
                CommStatus = string.Empty;
                // The flags are cleared before each device is closed, so the send helpers stop
                // choosing that channel.
                if (F_HIDConnected)
                {
                    // disconnect and stop the HID communication channel
                    try
                    {
                        // Cleared before Dispose, so even if Dispose throws the channel counts as
                        // closed.
                        F_HIDConnected = false;
                        // Setting the field to null is what the send paths check with HIDDevice !=
                        // null.
                        if (HIDDevice != null) { HIDDevice.Dispose(); HIDDevice = null; }
                    }
                    catch { }
                }
                // Serial close follows the same pattern: clear the flag first, then close, and
                // ignore any error.
                if (F_SerialOpened)
                {
                    try
                    {
                        // Cleared before Close, so the port counts as closed even if Close throws.
                        F_SerialOpened = false;
                        // Close releases the port handle.
                        ASerialPort.Close();
                    
                    }
                    catch { }
                } 
                // Both Bluetooth kinds share F_BT_Opened, so both the BLE object and the classic
                // client are closed here.
                if (F_BT_Opened)
                {
                    // try to shut down all BT communication

                    // close the "low energy" bluetooth device
                    try
                    {
                        // The BLE object is disconnected but not set to null here.
                        if (commClass_BLE != null) { commClass_BLE.DoDisconnect(); }
                    }
                    catch { }

                    // The stream is closed first and the client after it, each in its own try
                    // block, so a failure closing the stream does not leave the client open.
                    try
                    {
                        // A null client means only a BLE link was open, so there is no stream to
                        // close.
                        if (BT_Client != null)
                        {
                            // GetStream throws if the client is no longer connected. The empty
                            // catch absorbs that.
                            BT_Client.GetStream().Close();
                        }
                    }
                    catch { }
                    // Closes the client itself even if closing its stream failed.
                    try
                    {
                        // Checked again because the step above may have thrown before reaching
                        // this point.
                        if (BT_Client != null)
                        {
            
                            // Close releases the socket.
                            BT_Client.Close();
                        }
                    }
                    catch { }
                    // These three fields are reset whether or not the closes above succeeded.
                    F_BT_Opened = false;
                    // Null here is what the send and receive paths check before using the classic
                    // client.
                    BT_Client = null;
                    // Drops the device reference along with the client.
                    BT_Device = null;
 
                    
                }

                // close the TCPIP Port
                TCPPort.DoStop();

                // Update form
                DoConnectionControl();
                // Runs after all flags are cleared, so the bar shows the disconnected state.
                DoUpdateStatusBar();

                // trigger a comm port refresh
                DoComRefresh();
            }
            catch { }
            finally
            {
                // Runs even when a step above throws, so the next DoStop call is not skipped by
                // the guard.
                F_ComPortsStopping = false;
            } 
        }
        //Reading and writing on COM port
        private void _doSendArray(byte[] AByteArray)
        {
            // exception aware
            try
            {
                // Channel priority: serial, HID, Bluetooth, then TCP. Only the first open channel
                // gets the data, even if several flags are set.
                if (F_SerialOpened)
                {
                    // When the stream is not writable, the bytes are dropped without an error.
                    if (ASerialPort.BaseStream.CanWrite)
                    {
                        // Writes to BaseStream directly, which bypasses the SerialPort encoding
                        // layer.
                        ASerialPort.BaseStream.Write(AByteArray, 0, AByteArray.Length); 
                    }
                }
                else if (F_HIDConnected && HIDDevice != null)
                {
                    // The whole array goes to the HID device in a single call.
                    HIDDevice.Send(AByteArray);
                }
                else if (F_BT_Opened)
                {
                    // A connected classic Bluetooth client wins over the BLE object when both
                    // exist.
                    if ((BT_Client != null) && BT_Client.Connected)
                    {
                        // The network stream of the classic client carries the bytes.
                        NetworkStream stream = BT_Client.GetStream();
                        // A stream that cannot write drops the bytes without an error.
                        if (stream.CanWrite)
                        {
                            // Writes the whole array in one call.
                            stream.Write(AByteArray,0, AByteArray.Length);
                        }
                    }
                    else if (commClass_BLE != null && commClass_BLE.IsConnected && AByteArray.Length > 0)
                    {
                        // use with BLE COMM class, just enqueue the bytes
                        for (int i = 0; i < AByteArray.Length; i++)
                        {
                            // BLE bytes are only queued one by one here. When they actually go out
                            // depends on the BLE class, and a failed write will not reach the
                            // catch below.
                            commClass_BLE.SendQueue.Enqueue(AByteArray[i]);
                        }
                    }
                }
                else if (TCPPort.IsConnected)
                {
                    // TCP is tried last, so it is used only when no serial, HID or Bluetooth flag
                    // is set.
                    TCPPort.Send(AByteArray, 0, AByteArray.Length);
                }
            }
            catch 
            {
                // Any exception from the channel tears down every channel through DoStop. The
                // caller is not told that the send failed.
                DoStop();          
            }
        }


        /// <summary>
        /// Same routing as the overload above, but only the first ALength bytes are sent. ALength
        /// must not be more than AByteArray.Length.
        /// </summary>
        private void _doSendArray(byte[] AByteArray, int ALength)
        {
            // exception aware
            try
            {
                // Checks channels in the same order as the full-array overload.
                if (F_SerialOpened)
                {

                    // Serial writes are skipped when the stream is not writable.
                    if (ASerialPort.BaseStream.CanWrite)
                    {
                        // The serial stream takes the offset and length directly.
                        ASerialPort.BaseStream.Write(AByteArray, 0, ALength);
                    }
                }
                else if (F_HIDConnected && HIDDevice != null)
                {
                    // HID gets a copied sub-array of the first ALength bytes, because Send takes a
                    // whole array.
                    HIDDevice.Send(tUtils.SubArray<byte>(AByteArray, 0, ALength));
                }
                else if (F_BT_Opened)
                {

                    // Classic client first, then BLE, the same as the full-array overload.
                    if ((BT_Client != null) && BT_Client.Connected)
                    {
                        // The classic client's network stream carries the bytes.
                        NetworkStream stream = BT_Client.GetStream();
                        // A stream that cannot write drops the bytes without an error.
                        if (stream.CanWrite)
                        {
                            // Only the first ALength bytes are written.
                            stream.Write(AByteArray, 0, ALength);
                        }
                    }
                    else if (commClass_BLE != null && commClass_BLE.IsConnected && ALength > 0)
                    {
                        // use with BLE COMM class, just enqueue the bytes
                        for (int i = 0; i < ALength; i++)
                        {
                            // Only indices 0 to ALength-1 are queued for BLE.
                            commClass_BLE.SendQueue.Enqueue(AByteArray[i]);
                        }
                    }
                }
                else if (TCPPort.IsConnected)
                {
                    // Uses TCP only when no other channel flag is set.
                    TCPPort.Send(AByteArray, 0, ALength);
                }
            }
            catch
            {
                // Any failure stops all channels, the same as the full-array overload.
                DoStop();
            }
        }
        /// <summary>
        /// Wraps one byte in an array for _doSendArray. Unlike DoSendArray, nothing is echoed to
        /// the traffic box.
        /// </summary>
        private void DoSendByte(byte AByte)
        {
            // Makes a one-byte array for _doSendArray.
            byte[] ByteArray = new byte[1];
            // Fills the single slot.
            ByteArray[0] = AByte; 
            // Goes through the same channel priority and error handling as any other send.
            _doSendArray(ByteArray);
        }
        /// <summary>
        /// Sends the UTF-8 bytes of the string. Null or empty input sends nothing, and nothing is
        /// echoed to the traffic box.
        /// </summary>
        private void DoSendString(string AString)
        {

            // Guards against null and empty input before encoding.
            if (AString != null && AString.Length > 0)
            {
                // Non-ASCII characters become several bytes each, so the byte count can be larger
                // than AString.Length.
                byte[] ByteArray = System.Text.Encoding.UTF8.GetBytes(AString); 
                // Checked again after encoding, so nothing is sent for an empty result.
                if (ByteArray != null && ByteArray.Length > 0)
                {
                    // Goes through the same channel priority and error handling as other sends.
                    _doSendArray(ByteArray);
                }
            }


        }

        /// <summary>
        /// Sends the array, then, if enabled, adds a hex dump to the traffic box. Null or empty
        /// arrays are ignored.
        /// </summary>
        private void DoSendArray(byte[] AArray)
        {
            // Null or empty arrays are ignored, so no empty write and no empty dump line.
            if (AArray != null && AArray.Length > 0)
            {
                // The bytes are sent before the echo is queued.
                _doSendArray(AArray);


                // The dump needs both the show-transmitted setting and the raw display option.
                if (!F_TrafBoxHideTransmitted && F_DisplayRawCommunication)
                {
                    // Builds one line: a '>' marker, then a space and two uppercase hex digits per
                    // byte. For example, {0x1A, 0x05} becomes "> 1A 05" followed by CR LF.
                    for (int i = 0; i < AArray.Length; ++i)
                    {
                        // The '>' marker is written only before the first byte.
                        if (i == 0) {
                            // The '>' marker tells sent lines apart from received lines, which
                            // DoProcessAgridentFrame marks with '<'.
                            TrafBox.TrafQueue.Enqueue((byte)('>'));
                        }
                        // Each byte gets a leading space before its two hex digits.
                        TrafBox.TrafQueue.Enqueue((byte)(' '));
                        // "X2" always gives exactly two characters, so b[0] and b[1] are always
                        // valid.
                        string b = AArray[i].ToString("X2");
                        // The first hex digit, queued as its ASCII byte.
                        TrafBox.TrafQueue.Enqueue((byte)(b[0]));
                        // The second hex digit.
                        TrafBox.TrafQueue.Enqueue((byte)(b[1]));
                    }
                    // CR and LF end the dump line in the traffic box.
                    TrafBox.TrafQueue.Enqueue((byte)('\r'));
                    // Line feed, the second half of the line ending.
                    TrafBox.TrafQueue.Enqueue((byte)('\n'));
                }
            }
        }

        /// <summary>
        /// Sends four fixed bytes one at a time. Each byte goes through _doSendArray, so a failure
        /// on any of them stops all channels and the remaining bytes go to whatever is still open,
        /// if anything.
        /// </summary>
        private void DoSendQUIT()
        {
            // The first of four bytes.
            DoSendByte(0x11);
            // The second byte.
            DoSendByte(0x15);
            // The third byte.
            DoSendByte(0x9);
            // The fourth and last byte.
            DoSendByte(0x14);
        }


        /// <summary>
        /// Static single-byte sender for worker threads. It has no traffic echo, and a failure does
        /// not call DoStop.
        /// </summary>
        public static void DoThreadSendByte(byte AByte)
        {
            // Wraps the byte in a new one-element array.
            _doThreadSendArray(new byte[1] { AByte });

        }

        /// <summary>
        /// Static twin of _doSendArray for use off the UI thread. It uses the same channel
        /// priority, but errors are swallowed and the channels stay flagged open.
        /// </summary>
        private static void _doThreadSendArray(byte[] AArray)
        {
            // exception aware
            try
            {
                // The serial branch writes through SerialPort.Write instead of BaseStream, and it
                // does not check CanWrite.
                if (F_SerialOpened)
                {
                    // Writes the whole array through the SerialPort.
                    ASerialPort.Write(AArray, 0, AArray.Length);
                }
                else if (F_HIDConnected && HIDDevice != null)
                {
                    // The whole array goes to HID in a single call.
                    HIDDevice.Send(AArray);
                }
                else if (F_BT_Opened)
                {
                    // Classic client first, then BLE, the same as the UI-side senders.
                    if ((BT_Client != null) && BT_Client.Connected)
                    {
                        // The classic client's network stream carries the bytes.
                        NetworkStream stream = BT_Client.GetStream();
                        // A stream that cannot write drops the bytes without an error.
                        if (stream.CanWrite)
                        {
                            // Writes the whole array.
                            stream.Write(AArray, 0, AArray.Length);
                        }
                    }
                    else if (commClass_BLE != null && commClass_BLE.IsConnected && AArray.Length > 0)
                    {
                        // use with BLE COMM class, just enqueue the bytes
                        for (int i = 0; i < AArray.Length; i++)
                        {
                            // BLE bytes are queued one by one for the BLE class to send.
                            commClass_BLE.SendQueue.Enqueue(AArray[i]);
                        }
                    }
                }
                else if (TCPPort.IsConnected)
                {
                    // TCP is the last choice.
                    TCPPort.Send(AArray, 0, AArray.Length);
                }
            }
            catch
            {
               
            }
        }

        /// <summary>
        /// Instance wrapper around the static sender that adds the same '&gt;' hex echo as
        /// DoSendArray. Failures still do not stop the channels.
        /// </summary>
        public void DoThreadSendArray(byte[] AArray)
        {
            // Null or empty arrays are ignored.
            if (AArray != null && AArray.Length > 0)
            { 
                // Sends first; the echo below is queued whether or not the send failed, because
                // errors are swallowed.
                _doThreadSendArray(AArray);

                // The echo needs the same two settings as DoSendArray.
                if (!F_TrafBoxHideTransmitted && F_DisplayRawCommunication)
                {
                    // Same line format as DoSendArray: '>' and then " XX" per byte.
                    for (int i = 0; i < AArray.Length; ++i)
                    {
                        // The '>' marker goes only before the first byte.
                        if (i == 0)
                        {
                            // Marks the line as sent.
                            TrafBox.TrafQueue.Enqueue((byte)('>'));
                        }
                        // Space before each hex pair.
                        TrafBox.TrafQueue.Enqueue((byte)(' '));
                        // Always two hex characters.
                        string b = AArray[i].ToString("X2");
                        // First hex digit.
                        TrafBox.TrafQueue.Enqueue((byte)(b[0]));
                        // Second hex digit.
                        TrafBox.TrafQueue.Enqueue((byte)(b[1]));
                    }
                    // CR and LF end the line.
                    TrafBox.TrafQueue.Enqueue((byte)('\r'));
                    // Line feed.
                    TrafBox.TrafQueue.Enqueue((byte)('\n'));
                }

            }
        }

        /// <summary>
        /// Encodes the string as UTF-8 and sends it from a worker thread. There is no null check,
        /// so a null string makes GetBytes throw to the caller.
        /// </summary>
        public static void DoThreadSendString(string AString)
        {
            // A null string throws here, outside the swallowing try in _doThreadSendArray.
            byte[] ByteArray = System.Text.Encoding.UTF8.GetBytes(AString); 
          
            // An empty string produces an empty array, which still goes through the channel
            // routing.
            _doThreadSendArray(ByteArray);
        }

        /// <summary>
        /// Same four bytes as DoSendQUIT, but sent through the static, error-swallowing path.
        /// </summary>
        public static void DoThreadSendQUIT()
        {
            // First byte.
            DoThreadSendByte(0x11);
            // Second byte.
            DoThreadSendByte(0x15);
            // Third byte.
            DoThreadSendByte(0x9);
            // Fourth byte.
            DoThreadSendByte(0x14);
        }


        /// <summary>
        /// Starts a long-running polling task that reads from all open channels into rec_q. It
        /// hands queued chunks to DoRecBytes only when no channel produced data on that pass, and
        /// it runs until cts_rec_q is cancelled.
        /// </summary>
        private void DoStartDataReceiver()
        {
            // The token is read once here, so cancelling cts_rec_q stops this loop. Replacing
            // cts_rec_q later does not affect a running receiver.
            System.Threading.CancellationToken ct_rec_q = cts_rec_q.Token;
            System.Threading.Tasks.Task.Factory.StartNew(async () =>
            {
                
                // use this byte array a temp storage, to loop bytes from a stream until it's empty
                // akin to how the serial interface worked before.
                byte[] ARecBytes = new byte[DownloadListPageSize];

                // Each pass checks the channels in order. A successful read skips to the next
                // pass, so reading is favoured over processing while data keeps arriving.
                while (!ct_rec_q.IsCancellationRequested)
                {
                    // if serial port, service it first to see if bytes are available
                    if (F_SerialOpened)
                    {
                        // Each channel's read is in its own try block, so a failing channel does
                        // not stop the others being polled.
                        try
                        {
                            // BytesToRead is checked first so Read is only called when data is
                            // waiting.
                            if (ASerialPort.BytesToRead > 0)
                            {
                                // Reads at most DownloadListPageSize bytes into the shared scratch
                                // buffer.
                                int ALength = ASerialPort.Read(ARecBytes, 0, ARecBytes.Length);
                                // Only a non-empty read is queued.
                                if (ALength > 0)
                                {
                                    // Take(...).ToArray() copies the bytes out, so the scratch
                                    // buffer can be reused on the next read without overwriting
                                    // queued data.
                                    rec_q.Enqueue(ARecBytes.Take(ALength).ToArray());
                                    // Goes straight back to polling, so more waiting data is read
                                    // before any processing.
                                    continue;
                                }
                            }
                        }
                        catch {}
                    }   

                    // else attempt to service the classic bluetooth device
                    if (F_BT_Opened && BT_Client != null)
                    {
                        // Errors from the classic client are swallowed, and the loop moves on to
                        // BLE and TCP.
                        try
                        {  
                            // Available > 0 keeps the following Read from blocking this loop while
                            // no data is waiting.
                            if (BT_Client.Connected && BT_Client.Available > 0)
                            {   // read bytes in ARec array and enqueue them
                                // Reads at most the buffer size from the client's stream.
                                int ALength = BT_Client.GetStream().Read(ARecBytes, 0, ARecBytes.Length);
                                // Only a non-empty read is queued.
                                if (ALength > 0)
                                {
                                    // Copies the read bytes out of the scratch buffer.
                                    rec_q.Enqueue(ARecBytes.Take(ALength).ToArray());
                                    // Back to polling while data is arriving.
                                    continue;
                                }
                            }
                        }
                        catch{}
                    }

                    // BLE delivers whole chunks through RecQueue, so no scratch buffer is needed.
                    if (F_BT_Opened && commClass_BLE != null)

                    {
                        // BLE COMM class interface
                        try
                        {
                            // At most one BLE chunk is moved per pass.
                            if (commClass_BLE.IsConnected && commClass_BLE.RecQueue.TryDequeue(out byte[] AData))
                            {
                                // Empty chunks are dropped and not queued.
                                if (AData.Length > 0)
                                {
                                    // The chunk array is queued as is, without a copy.
                                    rec_q.Enqueue(AData);
                                    // Back to polling.
                                    continue;
                                }
                            }
                        }
                        catch { }
                    }

                    // else attempt to service the TCPIP stream
                    if (TCPPort.IsConnected)
                    {
                        // TCP read errors are swallowed, and processing of rec_q continues.
                        try
                        {   // read bytes in ARec array and enqueue them
                            // Reads at most the buffer size. A read of 0 falls through to
                            // processing.
                            int AReadLength = TCPPort.Read(ARecBytes, 0, ARecBytes.Length);
                            // Only a non-empty read is queued.
                            if (AReadLength > 0)
                            {
                                // Copies the read bytes out of the scratch buffer.
                                rec_q.Enqueue(ARecBytes.Take(AReadLength).ToArray());
                                // Back to polling.
                                continue;
                            }
                        }
                        catch { }
                    }

                    // Reached only when no channel gave data this pass. One queued chunk is
                    // processed on this background task, not on the UI thread.
                    if (rec_q.TryDequeue(out byte[] AData2) )
                    {
                        // Chunks are processed in the order they were read.
                        DoRecBytes(AData2 ,AData2.Length);
                    }
                    else
                    {   // wait for 50ms 
                        // find the sweet spot between having the main processes bog down with await/async/Task/Delay commands,
                        // while preventing the receiver process from eating up too much cpu
                        await System.Threading.Tasks.Task.Delay(50);


                    }
                }
            });

        }


        // Receiving
        private void DoRecBytes(byte[] ABuffer, int ACount)
        {
            // A count of zero or less is ignored.
            if (ACount < 1) { return; } // nothing to do!


            // When application programming mode is on and a handler is attached, the whole chunk
            // goes to that handler. None of the decoding or line building below runs.
            if (F_CommToAppProg && ApplicationProgrammingDataReceivedEvent != null)
            {
                // The handler receives the buffer and the count.
                ApplicationProgrammingDataReceivedEvent(ABuffer, ACount);
                // Skips all byte-by-byte handling for this chunk.
                return;
            }

            // Handles the chunk one byte at a time, because the decoders and the line builder keep
            // their state between bytes and between chunks.
            for (int i = 0; i < ACount; ++i)
            {
                // The current byte.
                byte AByte = ABuffer[i];

                // The Velnoria and Agrident decoders are mutually exclusive: Agrident is only
                // tried when Velnoria is off.
                if (F_EnableVelnoriaLowLevelProtocol)
                {
                    // The decoder is given every byte and returns true when it takes the byte. The
                    // lambda runs when it has a complete frame. That callback can run on the
                    // receiver task, so the work is moved to the UI thread through Invoke.
                    if (CommProtocolClass.VelnoriaLowLevelProtocol(AByte, (byte [] byteArr)  => {

                        // push on the collection and kick the worker to process!
                        LowLevelRecCollection.Enqueue(byteArr);

                        // A new task calls the blocking Invoke, so the receiver loop does not wait
                        // for the UI thread.
                        System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {

                            // Invoke runs the drain on the form's UI thread.
                            return this.Invoke(new System.Windows.Forms.MethodInvoker(() =>
                            {
                               
                                // Drains every queued frame, so one invocation can also handle
                                // frames queued by earlier callbacks.
                                while (LowLevelRecCollection.TryDequeue(out byte[] AArr))
                                {
                                    // Frames are handled in the order they were queued.
                                    DeviceManager_ProcessLowLevelReceived(AArr);
                                }

                            }));
                        });
                       
                        
                    }))
                    {
                        // A byte taken by the decoder skips the device-manager byte hook and the
                        // line building below.
                        continue;

                    }
                }
                else
                {
                    // Agrident decoding runs only when the low-level protocol is off and the
                    // Agrident flag is on. A true result means the decoder took the byte.
                    if (F_EnableAgridentBytesProtocol && CommProtocolClass.AgridentProtocol(AByte, (byte[] byteArr, byte[] rawArr) => {

                        // The callback receives both the decoded bytes and the raw frame.
                        DoProcessAgridentFrame(byteArr, rawArr);

                    })) 
                    {
                        // A taken byte skips the rest of the loop body.
                        continue; 
                    }
                }

                //now send the byte received to the device manager
                DoProcessByteReceived(AByte);

                // A line ends at CR, or at LF when the byte before was not CR. So CR LF ends one
                // line, and "AB" CR LF queues just "AB". The LF after a CR falls to the last
                // branch and only goes to the traffic box.
                if (AByte == 13 || ((AByte == 10) && (!LastByteCR))) {

                    // Builds the line string before RecBuilder is cleared below.
                    string ARecStr = RecBuilder.ToString();
                    // The line-ending byte is shown in the traffic box, but it is not part of the
                    // line.
                    if (!F_TrafBoxHideReceived) { TrafBox.TrafQueue.Enqueue(AByte); }

                    // push on a collection
                    RecCollection.Enqueue(ARecStr);

                    // Starts the next line empty. Two endings in a row, such as LF LF, queue an
                    // empty string.
                    RecBuilder.Clear(); ;
                }
                else if ((AByte >= 32) && (AByte < 127)) {

                    // Printable ASCII (32 to 126) is shown in the traffic box and also added to
                    // the line.
                    if (!F_TrafBoxHideReceived) { TrafBox.TrafQueue.Enqueue(AByte); }

                    // Each printable byte is added to the current line.
                    RecBuilder.Append((char)AByte);
                }
                else
                {
                    // Other control bytes and bytes 127 to 255 are only shown in the traffic box
                    // and never appear in line text.
                    if (!F_TrafBoxHideReceived) { TrafBox.TrafQueue.Enqueue(AByte); }
                }

                // Remembered so that an LF right after a CR does not end a second, empty line.
                LastByteCR = (AByte == 13);
            }
        }
       
        /// <summary>
        /// Takes a frame from the Agrident decoder. If the raw frame passes the check below, the
        /// decoded bytes go onto RecCollection as one Base64 string, and the raw frame can be
        /// dumped in hex to the traffic box.
        /// </summary>
        private void DoProcessAgridentFrame(byte[] ABuffer, byte[] ARawBuffer)
        {
            // stay extra safe
            try
            {
                // Null buffers are ignored.
                if (ABuffer != null && ARawBuffer != null )
                {
                    // Length of the decoded bytes.
                    int ALengthBuffer = ABuffer.Length;
                    // Length of the raw frame.
                    int ALengthRawBuffer = ARawBuffer.Length;

                    // The raw frame must be more than 4 bytes long, start with 0x02 0xF0 and end
                    // with 0x03, and the decoded buffer must not be empty. Frames that fail this
                    // are dropped.
                    if ((ALengthBuffer > 0) && (ALengthRawBuffer > 4) && (ARawBuffer[0] == 0x2) &&
                        (ARawBuffer[1] == 0xF0) && (ARawBuffer[ALengthRawBuffer - 1] == 0x3))
                    {
                        // this is a valid Agrident packet - push the decoded packet arrray onto the receive collection
                        RecCollection.Enqueue(System.Convert.ToBase64String(ABuffer, 0, ALengthBuffer));

                        // if enabled, push on the raw frame array for display on the traffic box!
                        if (!F_TrafBoxHideReceived && F_DisplayRawCommunication)
                        {
                            // Same dump format as the sent echo, but with a '<' marker. For
                            // example, a raw frame 02 F0 … 03 shows as "< 02 F0 … 03" followed by
                            // CR LF.
                            for (int i = 0; i < ALengthRawBuffer; ++i)
                            {
                                // The '<' marker goes only before the first byte.
                                if (i == 0)
                                {
                                    // Marks the line as received.
                                    TrafBox.TrafQueue.Enqueue((byte)'<');
                                }
                                // Space before each hex pair.
                                TrafBox.TrafQueue.Enqueue((byte)(' '));
                                // "X2" always gives two characters, so both indexes are valid.
                                string b = ARawBuffer[i].ToString("X2");
                                // First hex digit.
                                TrafBox.TrafQueue.Enqueue((byte)(b[0]));
                                // Second hex digit.
                                TrafBox.TrafQueue.Enqueue((byte)(b[1]));
                            }
                            // CR and LF end the dump line.
                            TrafBox.TrafQueue.Enqueue((byte)('\r'));
                            // Line feed.
                            TrafBox.TrafQueue.Enqueue((byte)('\n'));
                        }



                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Sends one received line to the download or erase handler when that mode is active. It
        /// then always passes the line to the device manager. AString must not be null, because its
        /// Length is read.
        /// </summary>
        private void DoProcessReceived(string AString)
        {
            // Empty lines, such as those made by LF LF, are skipped.
            if (AString.Length > 0)
            {
                // Download takes precedence over erase if both flags are set.
                if (F_DownloadActive)
                {
                    // The download handler runs before the counters are read, so the status text
                    // shows counts that include this line.
                    DoProcessDownloadReceived(AString);
                    // The status text lists downloaded tags, duplicates and test tags.
                    CommStatus = "Downloaded Tags: " + DownloadedTagsCount.ToString() +
                        ", Duplicates: " + DownloadedDuplicatesCount.ToString() +
                        ", Test Tags: " + DownloadedTestTagsCount.ToString();
                }
                else if (F_EraseActive)
                {
                    // Only runs when no download is active.
                    DoProcessEraseReceived(AString);
                }
                // The device manager sees every non-empty line, whatever the mode.
                DeviceManager_ProcessReceived(AString);
            }
         }

        /// <summary>
        /// Passes each received byte that no protocol decoder took on to the device manager.
        /// </summary>
        private void DoProcessByteReceived(byte AByte)
        {
            // Passes the byte on unchanged.
            DeviceManager_ProcessByteReceived(AByte);
        }

        /// <summary>
        /// Shows the message in the error label and sets DoSystemErrorTimer to
        /// DownloadListPageSize.
        /// </summary>
        private void DoSystemError(string AErrorMes)
        {

           // The error label shows the message text.
           toolStripStatusLabelErrorMessage.Text = AErrorMes;

            // The timer value is taken from DownloadListPageSize.
            DoSystemErrorTimer = DownloadListPageSize;


        }

        /// <summary>
        /// Lists COM ports from the management query and sorts each into regular or Bluetooth by
        /// its description. Bluetooth ports are filtered by the allow and block lists. The lists
        /// passed to OnComplete have one entry per index: the port name and a display name.
        /// </summary>
        private static void DoGetCommNames(bool includeRegularPorts, bool includeBTPorts, string[] btFilterWhile, string[] btFilterBlack,
            Action<System.Collections.Generic.List<string>, System.Collections.Generic.List<string>> OnComplete)
        {
   
            // try and fetch both regular serial and bluetooth serial ports from windows management 
            // update the display lists!
            DoGetCommPortManagementObjects((List<System.Management.ManagementBaseObject> managementObjects)=> { 
             
                // Port names, in the same order as the display names below.
                System.Collections.Generic.List<string> RecPortnames = new System.Collections.Generic.List<string>();
                // Display names, paired with RecPortnames by index.
                System.Collections.Generic.List<string> RecPortfriendlyNames = new System.Collections.Generic.List<string>();

                // Each management object gives at most one entry.
                for (int index = 0; index < managementObjects.Count; ++index)
                {
                    // Name, Description and PNPDeviceID are cast to string. A missing Description
                    // would give null and make the ToLower calls below throw.
                    string AName = (System.String)(managementObjects[index].GetPropertyValue("Name"));
                    // The description is used both for display and to tell Bluetooth ports apart.
                    string ADescription = (System.String)(managementObjects[index].GetPropertyValue("Description"));

                    // assign default value for deviceprotocol
                    object ADeviceProtocol = DEFAULT_Protocol;

                    // check if the instance name has the Regex profile matching
                    string AInstanceName = (System.String)(managementObjects[index].GetPropertyValue("PNPDeviceID"));
                    // The PNP instance ID is matched first. If it fails, the first CompatibleID is
                    // tried instead.
                    var match = System.Text.RegularExpressions.Regex.Match(AInstanceName, regexpPattern, RegexOptions.IgnoreCase);

                    // On a match, the device's registry parameters may override the default
                    // protocol.
                    if (match.Success)
                    {
                        // The registry path is built from the instance ID and
                        // REG_DEVICE_PARAMETERS under the Enum branch of HKEY_LOCAL_MACHINE.
                        string AParameterPath = "HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Enum\\" + AInstanceName + "\\" + REG_DEVICE_PARAMETERS;

                        // Registry.GetValue returns null when the value is missing, which keeps
                        // DEFAULT_Protocol.
                        var DeviceProtocol = Microsoft.Win32.Registry.GetValue(AParameterPath, "DeviceProtocol", null);

                        // Only a value that exists replaces the default.
                        if (DeviceProtocol != null)
                        {
                            // Stored as object and later unboxed to int to index
                            // DeviceManProtocolStrings.
                            ADeviceProtocol = DeviceProtocol;
                        }

                    }
                    else
                    {
                        // Regexp didn't match, try to query the CompatibleIDs from registry
                        string[] ACompatibleIDs = (string[])(managementObjects[index].GetPropertyValue("CompatibleIDs"));
                        // Ports without CompatibleIDs keep the default protocol.
                        if (ACompatibleIDs != null && ACompatibleIDs.Length > 0)
                        {
                            // for now just check the first compatible ID
                            string CompatID = ACompatibleIDs[0];

                            // match it against production profile 
                            match = System.Text.RegularExpressions.Regex.Match(CompatID, regexpPattern, RegexOptions.IgnoreCase);
                            // A match on the compatible ID still reads parameters from the
                            // instance's own registry key.
                            if (match.Success)
                            {
                                // The same path as the instance-ID match.
                                string AParameterPath = "HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Enum\\" + AInstanceName + "\\" + REG_DEVICE_PARAMETERS;

                                // Null when the value is absent.
                                var DeviceProtocol = Microsoft.Win32.Registry.GetValue(AParameterPath, "DeviceProtocol", null);

                                // Only a value that exists replaces the default.
                                if (DeviceProtocol != null)
                                {
                                    // The registry value overrides the default.
                                    ADeviceProtocol = DeviceProtocol;
                                }
                            }
                        }
                    }

                    // Splits the name at '(', '-' and ')'. For example, "X (Y)" gives "X ", "Y"
                    // and "", so words[2] is "" and the last element is "" as well. The
                    // regular-port branch needs at least three pieces.
                    string[] words = AName.Split(new char[] { '(', '-', ')' }, StringSplitOptions.None);

                    // A port counts as regular when neither Bluetooth identifier is found in its
                    // lower-cased description.
                    if ( includeRegularPorts && !ADescription.ToLower().Contains(BT_CommPortIdentifier) && !ADescription.ToLower().Contains(BT_CommPortIdentifier2))
                    {
                        // The third piece of the split name goes in parentheses.
                        string sExtra = "(" + words[2] + ")";

                        // When the protocol display option is on, the protocol name is added.
                        if (tManagementCommPortsDisplayProtocol)
                        {
                            // The protocol value must be a valid index into
                            // DeviceManProtocolStrings.
                            sExtra = sExtra + "-" + cDevices.DeviceManProtocolStrings[(int)ADeviceProtocol];
                        }

                        // Adds the port name and its display name at the same index.
                        RecPortnames.Add(AName);
                        // Display format: name, " - ", description, a space, then the extra text.
                        RecPortfriendlyNames.Add(AName + " - " + ADescription + " " + sExtra);
                    }
                    else if (includeBTPorts && ( ADescription.ToLower().Contains(BT_CommPortIdentifier) || ADescription.ToLower().Contains(BT_CommPortIdentifier2)))
                    {

                        // ok, this is a bluetooth port, we need to check to see if we should add it or not into the list box!
                        if (
                                (btFilterWhile?.Length > 0 && btFilterWhile.Contains(ADescription.Trim().ToLower(), StringComparer.CurrentCultureIgnoreCase))|| 
                                (btFilterWhile?.Length > 0 && btFilterWhile.Contains(AInstanceName.Trim().ToLower(), StringComparer.CurrentCultureIgnoreCase))||
                                (btFilterWhile?.Length > 0 && btFilterWhile.Contains(words[words.Length - 1].Trim().ToLower(), StringComparer.CurrentCultureIgnoreCase))||
                                (btFilterWhile == null || btFilterWhile.Length == 0)
                            ) {   

                            // now check the black list!
                            if (
                                (btFilterBlack?.Length > 0 && btFilterBlack.Contains(AInstanceName.Trim().ToLower(), StringComparer.CurrentCultureIgnoreCase)) ||
                                (btFilterBlack?.Length > 0 && btFilterBlack.Contains(words[words.Length - 1].Trim().ToLower(), StringComparer.CurrentCultureIgnoreCase)) 
                                ) {
                                    // do nothing
                                }
                            else
                            {
                                // Bluetooth ports show the last piece of the split name.
                                string sExtra = "(" + words[words.Length - 1] + ")";

                                // The same protocol suffix option as for regular ports.
                                if (tManagementCommPortsDisplayProtocol)
                                {
                                    // Needs a valid protocol index.
                                    sExtra = sExtra + "-" +  cDevices.DeviceManProtocolStrings[(int)ADeviceProtocol];
                                }

                                // Adds a Bluetooth port with the same pairing by index.
                                RecPortnames.Add(AName);
                                // Same display format as regular ports.
                                RecPortfriendlyNames.Add(AName + " - " + ADescription  + " " + sExtra);
                            }
                        }
                    }
                }

                // fetching comm ports from windows management has concluded - call the completion lambda with the lists
                OnComplete?.Invoke(RecPortnames, RecPortfriendlyNames);

            });

        }


        /// <summary>
        /// Shows progress in the comm status label in red. It works out the percentage with integer
        /// division and repaints at once. ATotal must not be zero.
        /// </summary>
        private void DoProgressShow(int AComplete, int ATotal, string AMessage)
        {
            // Integer division rounds down. For example, 3 of 8 gives 300 / 8 = 37.
            int APercent = AComplete * 100 / ATotal;
            // Caps the value at 100 when AComplete is more than ATotal.
            if (APercent > 100) { APercent = 100; }
            // A result of 0% is left off, so the message shows alone at the start.
            if (APercent != 0) { AMessage = AMessage + " " + APercent + "%"; }
            // Sets the label colour to red.
            toolStripStatusLabelCommStatus.ForeColor = System.Drawing.Color.Red;
            // Sets the label text.
            toolStripStatusLabelCommStatus.Text = AMessage;
            // Update repaints the strip at once, which matters when the caller keeps the UI thread
            // busy.
            statusStrip.Update();

            // Sleep(0) gives up the rest of the time slice to other ready threads.
            System.Threading.Thread.Sleep(0);
        }




        /// <summary>
        /// Asks for a target .xlsx file and runs ExportToExcelFile with a progress callback. It
        /// reports the result in a message box and always clears the export state afterwards.
        /// </summary>
        private void DoExportExcel(System.Windows.Forms.DataGridView AGridView, System.Data.DataTable ADataTable, bool F_Selected,
            bool F_SheetNameFromFileName, string SheetNameColumnHeader, string DefaultSheetName,
            double FrozenRows)
        {
            // The caption depends on whether only selected records are exported.
            string ACaption;
            if (F_Selected)
            { ACaption = "Export Selected Records To MS Excel"; }
            else
            { ACaption = "Export All Records To MS Excel"; }

            // The save dialog starts in the common Documents folder.
            SaveFileDialog saveFileDialog = new SaveFileDialog();

            // Sets the starting folder.
            saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
            // Excel files are listed first, and FilterIndex 1 selects them.
            saveFileDialog.Filter = "MS Excel files (*.xlsx)|*.xlsx|All files (*.*)|*.*";
            // Selects the first filter.
            saveFileDialog.FilterIndex = 1;
            // RestoreDirectory puts back the working directory after the dialog closes.
            saveFileDialog.RestoreDirectory = true;
            // The file may be new.
            saveFileDialog.CheckFileExists = false;
            // Adds the default extension when the user types none.
            saveFileDialog.AddExtension = true;
            // The extension added is xlsx.
            saveFileDialog.DefaultExt = "xlsx";
            // The dialog asks before overwriting an existing workbook.
            saveFileDialog.OverwritePrompt = true;
            // The dialog title matches the message box caption.
            saveFileDialog.Title = ACaption;

            // Cancel leaves everything untouched.
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Set before the export starts and cleared in finally, so it is true only while
                // the export runs.
                F_ExportingToExcel = true;

                // Exceptions from the export are shown to the user.
                try
                {

                    // Filled by ExportToExcelFile on both success and failure.
                    string AMessage;

                    // The callback runs during the export on the UI thread.
                    if (ExportToExcelFile(AGridView, ADataTable, saveFileDialog.FileName, F_Selected,
                        F_SheetNameFromFileName, SheetNameColumnHeader, DefaultSheetName, FrozenRows,
                        out AMessage, (AProgressMessage) => { 
                            // Shows the current progress message.
                            toolStripStatusLabelActivity.Text = AProgressMessage;
                            // Repaints the strip at once.
                            statusStrip.Update();

                            // DoEvents lets pending window messages run, so the form keeps
                            // painting during the export.
                            System.Windows.Forms.Application.DoEvents();
                        }))
                        {
                            // On success the message uses the Information icon.
                            MessageBox.Show(AMessage, ACaption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                        }
                        else
                        {
                            // On failure the same message box uses the Hand icon.
                            MessageBox.Show(AMessage, ACaption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        }
                }
                catch (Exception e)
                {
                    // An exception shows its message after a fixed heading.
                    MessageBox.Show("Error exporting records to MS Excel:\r\n" + e.Message, ACaption, System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Hand);
                }
                finally
                {
                    // Runs on success, failure or exception, so the activity label and the flag
                    // are always reset.
                    toolStripStatusLabelActivity.Text = "";
                    // Cleared along with the label.
                    F_ExportingToExcel = false;
                    // Repaints the strip.
                    statusStrip.Update();

                    // Redraws the status bar with the export flag now cleared.
                    DoUpdateStatusBar();

                }

            }
        }



        /// <summary>
        /// Asks for an .mdb file and a table name. It keeps asking for the name until a non-empty
        /// one is given or the box is cancelled, then runs Access_DoWriteAccessDB once.
        /// </summary>
        private void DoExportMSAccess(System.Windows.Forms.DataGridView AGridView, System.Data.DataTable ADataTable, string ATableName, bool F_Selected)
        {

            // The caption depends on the selection mode.
            string ACaption;
            if (F_Selected)
            { ACaption = "Export Selected Records To MS Access Database"; }
            else
            { ACaption = "Export All Records To MS Access Database"; }

            // The save dialog for the database file.
            SaveFileDialog saveFileDialog = new SaveFileDialog();

            // Starts in the common Documents folder.
            saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
            // Access databases are the first filter.
            saveFileDialog.Filter = "MS Access database (*.mdb)|*.mdb|All files (*.*)|*.*";
            // Selects the first filter.
            saveFileDialog.FilterIndex = 1;
            // Puts back the working directory afterwards.
            saveFileDialog.RestoreDirectory = true;
            // The file may be new.
            saveFileDialog.CheckFileExists = false;
            // Adds the default extension when none is typed.
            saveFileDialog.AddExtension = true;
            // The extension added is mdb.
            saveFileDialog.DefaultExt = "mdb";
            // The dialog does not ask about overwriting an existing .mdb.
            saveFileDialog.OverwritePrompt = false;
            // Title matches the caption.
            saveFileDialog.Title = ACaption;

            // Cancel leaves everything untouched.
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Any exception shows a fixed error message.
                try
                {
                    {
                        // ask for the table name
                        string DefaultTableName = ATableName;
                 
                        // The name box starts with ATableName. Cancelling it ends the loop without
                        // writing anything.
                        while (tCustomDialogs.InputBox("MS Access Database Table Name", "Table Name:", "Write", ref DefaultTableName) == System.Windows.Forms.DialogResult.OK)
                        {
                            // An empty name shows an error and the name box opens again.
                            if (DefaultTableName.Length > 0)
                            {
                                // Filled by the writer on success and on failure.
                                string AMessage;
                                // The writer is called with the chosen file and table name.
                                if (Access_DoWriteAccessDB(AGridView, ADataTable, F_Selected, saveFileDialog.FileName, DefaultTableName, out AMessage))
                                {
                                    // Success message.
                                    MessageBox.Show(AMessage, saveFileDialog.Title, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                                }
                                else
                                {
                                    // Failure message.
                                    MessageBox.Show(AMessage, saveFileDialog.Title, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                                }
                                // Leaves the loop after a single write attempt, whether it
                                // succeeded or not.
                                break;
                            }
                            else
                            {
                                // The loop then asks again.
                                MessageBox.Show("Incorrect Table Name", ACaption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                            }
                        }

                    }
                }
                catch
                {
                    // The exception details are not shown.
                    System.Windows.Forms.MessageBox.Show("Error exporting records to MS Access", ACaption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);

                }
                finally 
                {
                    // Always redraws the status bar.
                    DoUpdateStatusBar();

                }

            }
        }

        /// <summary>
        /// Asks for a .txt file, lets the user overwrite, append or cancel if it already exists,
        /// then runs Text_DoWriteToFile.
        /// </summary>
        private void DoExportText(System.Windows.Forms.DataGridView AGridView, System.Data.DataTable ADataTable, bool F_Selected)
        {

            // The caption depends on the selection mode.
            string ACaption;
            if (F_Selected)
            { ACaption = "Export Selected Records To File"; }
            else
            { ACaption = "Export All Records To File"; }

            // The save dialog for the text file.
            SaveFileDialog saveFileDialog = new SaveFileDialog();

            // Starts in the common Documents folder.
            saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
            // Text files are the first filter.
            saveFileDialog.Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
            // Selects the first filter.
            saveFileDialog.FilterIndex = 1;
            // Puts back the working directory.
            saveFileDialog.RestoreDirectory = true;
            // The file may be new.
            saveFileDialog.CheckFileExists = false;
            // Adds the default extension.
            saveFileDialog.AddExtension = true;
            // The extension added is txt.
            saveFileDialog.DefaultExt = "txt";
            // The dialog's own overwrite prompt is off, because the three-way question below
            // replaces it.
            saveFileDialog.OverwritePrompt = false;
            // Title matches the caption.
            saveFileDialog.Title = ACaption;

            // Cancel leaves everything untouched.
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Errors from deleting or writing are shown with their message.
                try
                {
                    // The question is only asked for a file that already exists.
                    if (System.IO.File.Exists(saveFileDialog.FileName))
                    {
                        // No is the default button, so pressing Enter keeps the existing file, the
                        // choice the message calls appending.
                        System.Windows.Forms.DialogResult r= MessageBox.Show("This file already exists.\r\nDo you want to overwrite the existing file?\r\n\r\n     \"Yes\" - overwrite file,\r\n     \"No\" - append new records to the end of the file,\r\n     \"Cancel\" - cancel operation.",
                            ACaption, System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);

                        // Yes deletes the file before writing.
                        if (r == System.Windows.Forms.DialogResult.Yes)
                        {
                            // Removes the old file.
                            System.IO.File.Delete(saveFileDialog.FileName);
                        }    
                        else if (r == System.Windows.Forms.DialogResult.Cancel)
                        {
                            // Cancel returns before anything is written.
                            return;
                        }
                    }


                    {
                        // Filled by the writer.
                        string AMessage;
                        // Writes to the chosen path. When the user chose No, the old file is still
                        // there.
                        if (Text_DoWriteToFile(AGridView, ADataTable, F_Selected, saveFileDialog.FileName, out AMessage))
                        {
                            // Success message.
                            MessageBox.Show(AMessage, saveFileDialog.Title, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                        }
                        else
                        {
                            // Failure message.
                            MessageBox.Show(AMessage, saveFileDialog.Title, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        }
                    }
                }
                catch(Exception e)
                {
                    // The exception message is shown after a fixed heading.
                    System.Windows.Forms.MessageBox.Show("Error exporting records to text file:\r\n" + e.Message, ACaption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);

                }

            }
        }

        /// <summary>
        /// Returns the download rows that are not deleted, in the order chosen by
        /// DownloadListSortItem. The query is lazy and runs each time the result is enumerated.
        /// </summary>
        private System.Collections.Generic.IEnumerable<DataSetTags.DataTableDownloadRow> DoGetSortedDownloadRows()
        {
            // Rows removed since the last save stay in the table, marked deleted, until the save
            // accepts the changes; they are not listed.
            var ARows = dataSetTags.DataTableDownload.Where(x => x.RowState != System.Data.DataRowState.Deleted);
            // Ascending order for every sort key. Any other value keeps the table order.
            switch (DownloadListSortItem)
            {
                // Sort by tag ID.
                case tDownloadSortItem.SortItem.SI_ID:
                    // The mask clears bits 52 to 59 of TagID before comparing. Rows that differ
                    // only in those bits sort as equal, and OrderBy keeps their table order.
                    return ARows.OrderBy(x => x.TagID & 0xF00FFFFFFFFFFFFF);
                // Sort by scan time.
                case tDownloadSortItem.SortItem.SI_ScanDateTime:
                    // Ascending scan time.
                    return ARows.OrderBy(x => x.ScanDateTime);
                // Sort by download time.
                case tDownloadSortItem.SortItem.SI_DownloadDateTime:
                    // Ascending download time.
                    return ARows.OrderBy(x => x.DownloadDateTime);
                // Sort by the duplicate flag.
                case tDownloadSortItem.SortItem.SI_IsDuplicate:
                    // False sorts before true.
                    return ARows.OrderBy(x => x.IsDuplicate);
                // Sort by file name.
                case tDownloadSortItem.SortItem.SI_FileName:
                    // Ordinal order of file names.
                    return ARows.OrderBy(x => x.FileName);
                // Any other sort item.
                default:
                    // Returned unsorted.
                    return ARows;
            }
        }

        /// <summary>
        /// For a ClickOnce install, checks for an update and installs it if the user agrees or the
        /// update is required, then restarts. Other installs open FormUpdate instead.
        /// </summary>
        private void DoCheckUpdates()
        {
            // Stays null unless the check below succeeds. Each failure branch returns before
            // CheckInfo is read.
            System.Deployment.Application.UpdateCheckInfo CheckInfo = null;
            // The update check only applies to a ClickOnce network deployment.
            if (System.Deployment.Application.ApplicationDeployment.IsNetworkDeployed)
            {
                // The current deployment object.
                System.Deployment.Application.ApplicationDeployment AD = System.Deployment.Application.ApplicationDeployment.CurrentDeployment;
                // Asks the deployment for update details.
                try { CheckInfo = AD.CheckForDetailedUpdate(); }
                catch (System.Deployment.Application.DeploymentDownloadException)
                {
                    // Shows the network error message.
                    System.Windows.Forms.MessageBox.Show("The new version of " + tAssemblyAttributes.AssemblyDescription + " cannot be downloaded at this time.\n\n" +
                    "Please check your network connection, or try again later.", "Update Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                    // Ends the method.
                    return;
                }
                catch (System.Deployment.Application.InvalidDeploymentException)
                {
                    // Shows that update information is not available.
                    System.Windows.Forms.MessageBox.Show("Cannot check for a new version of " + tAssemblyAttributes.AssemblyDescription + ".\n\n" +
                    "Application update information not available.", "Update Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                    // Ends the method.
                    return;
                }
                catch (InvalidOperationException)
                {
                    // Tells the user to reinstall.
                    System.Windows.Forms.MessageBox.Show(tAssemblyAttributes.AssemblyDescription + " cannot be updated.\n\n" +
                    "Please reinstall the application.", "Update Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                    // Ends the method.
                    return;
                }


                // No update means only the up-to-date message is shown.
                if (CheckInfo.UpdateAvailable)
                {
                    // Installing is the default, and only the optional path can turn it off.
                    bool doUpdate = true;
                    // An optional update asks first. Anything but OK skips it.
                    if (!CheckInfo.IsUpdateRequired)
                    {
                        // OK installs, Cancel skips.
                        System.Windows.Forms.DialogResult dr = System.Windows.Forms.MessageBox.Show("A newer version of " + tAssemblyAttributes.AssemblyDescription + " is available.\r\nWould you like to update it now?", "Update Available", MessageBoxButtons.OKCancel);
                        // Any result other than OK skips the update.
                        if (System.Windows.Forms.DialogResult.OK != dr)
                        {
                            // The update is skipped.
                            doUpdate = false;
                        }
                    }
                    else
                    {
                        // Display a message that the app MUST reboot. Display the minimum required version.
                        System.Windows.Forms.MessageBox.Show("This application has detected a mandatory update from your current " +
                            "version to version " + CheckInfo.MinimumRequiredVersion.ToString() +
                            " or later.\r\n" + tAssemblyAttributes.AssemblyDescription + " will now install the update and restart.",
                            "Mandatory Update Available", MessageBoxButtons.OK,MessageBoxIcon.Information);
                    }

                    // Runs for a required update, or for an optional update the user accepted.
                    if (doUpdate)
                    {
                        // Catches download errors during the install.
                        try
                        {
                            // Update downloads and installs the new version. The restart below
                            // starts it.
                            AD.Update();
                            // Tells the user the app will restart.
                            System.Windows.Forms.MessageBox.Show(tAssemblyAttributes.AssemblyDescription + " has been updated, and will now restart.");

                            // Set before DoFormClosing runs, so the closing logic can see that
                            // this is an update restart.
                            F_SkipFormClosing = true;
                            // Runs the closing steps before the restart.
                            DoFormClosing();
                            // Restart closes this instance and starts a new one.
                            System.Windows.Forms.Application.Restart();
                        }
                        catch (System.Deployment.Application.DeploymentDownloadException)
                        {
                            // A failed install keeps the current version running.
                            System.Windows.Forms.MessageBox.Show("Cannot install the latest version of " + tAssemblyAttributes.AssemblyDescription + ".\n\n" +
                            "Please check your network connection, or try again later.", "Update Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }               
                }
                else
                {
                    // Reached only when the deployment reports no update.
                    System.Windows.Forms.MessageBox.Show("You are currently up-to-date.","Update not required",MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            else
            {
                // Non-ClickOnce installs use the separate update form.
                FormUpdate AFormUpdate = new FormUpdate();
                // Shows the update form as a modal dialog.
                AFormUpdate.ShowDialog();
            }

        }

        /// <summary>
        /// Opens the settings dialog on a chosen page. On OK it copies and stores the settings,
        /// then applies the ones used by the traffic box and the raw display.
        /// </summary>
        private void DoOpenSettings(FormSettings.tSettingsPages DefaultPage)
        {
            // The dialog gets the current settings and edits them in its own Settings object, so
            // Cancel leaves AppSettings as it was.
            FormSettings AFormSettings = new FormSettings(AppSettings, DefaultPage);
            // Only OK applies anything.
            if (AFormSettings.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                // Copies the edited values into the shared settings object.
                AppSettings.CopyFrom(AFormSettings.Settings); // copy settings

                // Stores the settings after they are copied, so the new values are saved.
                AppSettings_Store();

                // do updates
                TrafBox.F_SendLE = AppSettings.F_SendLE;
                // Applies the local echo setting.
                TrafBox.F_LocalEcho = AppSettings.F_EchoLocal;
                // Applies all the terminal font settings in one call.
                TrafBox.SetFont(AppSettings.TerminalFontName, AppSettings.TerminalFontSize, AppSettings.TerminalFontStyle,
                           AppSettings.TerminalFongGraphUnit, AppSettings.TerminalFontGdiSet, AppSettings.TerminalFontGdiVertical);

                // This flag controls the hex dumps in the send helpers and in
                // DoProcessAgridentFrame.
                F_DisplayRawCommunication = AppSettings.DisplayRawCommunication;


                // re-merge data in memory
                dataTableDownloadBindingSource.ResetBindings(false);

            }
        }


        /// <summary>
        /// Sends a fixed series of four bytes to start a download through the multiplexer, with a
        /// 500 ms pause between bytes. It blocks the calling thread for about 1.5 seconds.
        /// </summary>
        public static void Thread_StartDownloadMUX()     //Connected to the MUX start downloading
        {
            // Sends CR first.
            DoThreadSendByte(13); // '{\r}'		//Wake up Velnoria reader
            // 500 ms pause before the next byte.
            System.Threading.Thread.Sleep(500);
            // Sends 'B'.
            DoThreadSendByte((byte)'B'); // {'B'}
            // 500 ms pause.
            System.Threading.Thread.Sleep(500);
            // Sends 'D'.
            DoThreadSendByte((byte)'D'); // {'D'}
            // 500 ms pause.
            System.Threading.Thread.Sleep(500);
            // Sends CR.
            DoThreadSendByte(13); // '{\r}'
            // Sleep(0) gives up the time slice.
            System.Threading.Thread.Sleep(0);

        }


        /// <summary>
        /// Same start as the download sequence but with 'E', followed by a final 'Y', with 500 ms
        /// pauses. It blocks for about 2 seconds.
        /// </summary>
        public static void Thread_StartEraseMUX()     //Connected to the MUX start erasing
        {
            // Sends CR first.
            DoThreadSendByte(13); // '{\r}'		//Wake up Velnoria reader
            // 500 ms pause.
            System.Threading.Thread.Sleep(500);
            // Sends 'B'.
            DoThreadSendByte((byte)'B'); // {'B'}
            // 500 ms pause.
            System.Threading.Thread.Sleep(500);
            // 'E' here where the download sequence sends 'D'.
            DoThreadSendByte((byte)'E'); // {'E'}
            // 500 ms pause.
            System.Threading.Thread.Sleep(500);
            // Sends CR.
            DoThreadSendByte(13); // '{\r}'
            // Waits before sending the final byte.
            System.Threading.Thread.Sleep(500);

            // The final 'Y' is sent after the pause.
            DoThreadSendByte((byte)'Y'); // {'Y'}
            // Sleep(0) gives up the time slice.
            System.Threading.Thread.Sleep(0);

        }

        /// <summary>
        /// Starts a download on a directly connected reader with ESC, CR and 'd', using 200 ms
        /// pauses. It blocks for about 400 ms.
        /// </summary>
        public static void Thread_StartDownloadPocket()     //Connected directly to pocket reader
        {
            // Sends ESC first.
            DoThreadSendByte(27); // '{ESC}'
            // 200 ms pause.
            System.Threading.Thread.Sleep(200);

            // Sends CR.
            DoThreadSendByte(13); // '{\r}'
            // 200 ms pause.
            System.Threading.Thread.Sleep(200);
            // A lower-case 'd', not the 'D' of the multiplexer sequence.
            DoThreadSendByte((byte)'d'); // {'d'}
            // Sleep(0) gives up the time slice.
            System.Threading.Thread.Sleep(0);
        }

        /// <summary>
        /// Starts an erase on a directly connected reader with ESC, CR, 'e' and a final 'y', using
        /// 200 ms pauses. It blocks for about 600 ms.
        /// </summary>
        public static void Thread_StartErasePocket()     //Connected directly to pocket reader start erasing
        {
            // Sends ESC first.
            DoThreadSendByte(27); // '{ESC}'
            // 200 ms pause.
            System.Threading.Thread.Sleep(200);
            // Sends CR.
            DoThreadSendByte(13); // '{\r}'		//Wake up Velnoria reader
            // 200 ms pause.
            System.Threading.Thread.Sleep(200);
            // Sends 'e'.
            DoThreadSendByte((byte)'e'); // {'e'}
            // Pause before the final byte.
            System.Threading.Thread.Sleep(200);

            // Sends the final 'y'.
            DoThreadSendByte((byte)'y'); // {'y'}
            // Sleep(0) gives up the time slice.
            System.Threading.Thread.Sleep(0);

        }


    }
}
