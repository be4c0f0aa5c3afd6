/*
 * Routes the main form's device work to per-reader code chosen by CurrentReader, so each reader
 * type has its own control panel, timer tick, connection and disconnection steps, tab handling,
 * receive parsing, accordion handling and settings refresh. DeviceManager_Initialize builds one
 * hidden panel per reader string and adds the terminal panel; DeviceManager_SetCurrentReader later
 * shows the panel whose Tag matches CurrentReader and hides the others. On each system timer tick
 * the outgoing queue is sent, captured bytes are buffered and appended to the capture file on
 * every eighth tick, incoming traffic is processed, the reader's own tick runs, and a firmware
 * update download is started when an hour has passed since the last start. Most dispatchers
 * swallow exceptions; connection and accordion errors are shown in a message box.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Text;

using System.IO.Ports;


namespace DeviceMan
{   
    public partial class MainForm : Form
    {
        //*************************************************************************************
        private void DeviceManager_Initialize()
        {
              // Each reader type has its own control panel, only one visible at any moment
            this.groupBoxDeviceControl.Controls.Clear();
            
            // The index i does two jobs: it picks the string from tReader.ReaderTypeStr that
            // becomes the panel's Tag, and it picks the GUI builder in the switch below. The panel
            // tagged with a reader's name gets that reader's controls only if the array order
            // follows these case numbers. DeviceManager_SetCurrentReader also indexes the same
            // array with (int)CurrentReader, so the enum order has to line up with it as well.
            for (int i = 0; i < 17; i++)
            {
                // Each index has its own try. An exception in one reader's builder, or an index
                // past the end of ReaderTypeStr, only affects that reader. Panels already added
                // for earlier indexes stay in place, and the loop goes on with the next index.
                try
                {
                    // This string is the only key DeviceManager_SetCurrentReader uses to decide
                    // which panel to show, so it must equal the string it later looks up for the
                    // same reader.
                    string ReaderStr = tReader.ReaderTypeStr[i];

                    // Each reader gets a fresh Panel of its own, and its builder uses it as the
                    // container for that reader's controls.
                    Panel ReaderPanel = new Panel();
                    ReaderPanel.Tag = ReaderStr;
                    // With DockStyle.Fill the panel takes up the whole client area of the group
                    // box, so the Location and Size set next only hold until the docking layout
                    // runs.
                    ReaderPanel.Dock = System.Windows.Forms.DockStyle.Fill;
                    ReaderPanel.Location = new System.Drawing.Point(3, 3);
                    ReaderPanel.Size = new System.Drawing.Size(234, 435);
                    ReaderPanel.TabIndex = 0;
                    // Every panel starts hidden. Later, only the panel whose Tag equals the
                    // current reader's string is made visible.
                    ReaderPanel.Visible = false;

                    // The panel is added to the group box before its builder runs. A builder that
                    // throws therefore leaves its partly filled panel in the group box, still
                    // hidden.
                    this.groupBoxDeviceControl.Controls.Add(ReaderPanel);

                    // Every index from 0 to 16 has exactly one case. Listing 15 before 13 and 14
                    // does not change which builder runs for an index.
                    switch (i)
                    {
                        case 0: { DeviceManager_HPRPlus_InitializeGUI(ReaderPanel); break; }
                        case 1: { DeviceManager_HPRLite_InitializeGUI(ReaderPanel); break; }
                        case 2: { DeviceManager_GPRPlus_InitializeGUI(ReaderPanel); break; }
                        case 3: { DeviceManager_BPR3001_InitializeGUI(ReaderPanel); break; }
                        case 4: { DeviceManager_RS601_InitializeGUI(ReaderPanel); break; }
                        case 5: { DeviceManager_IS1001_InitializeGUI(ReaderPanel); break; }
                        case 6: { DeviceManager_IS1001MC_InitializeGUI(ReaderPanel); break; }
                        case 7: { DeviceManager_IS1001MUX_InitializeGUI(ReaderPanel); break; }
                        case 8: { DeviceManager_Pocket_InitializeGUI(ReaderPanel); break; }
                        case 9: { DeviceManager_BLERM310_InitializeGUI(ReaderPanel); break; }
                        case 10: { DeviceManager_BLEIS1001_InitializeGUI(ReaderPanel); break; }
                        case 11: { DeviceManager_BLEASR650_InitializeGUI(ReaderPanel); break; }
                        case 12: { DeviceManager_BLEALEIS_InitializeGUI(ReaderPanel); break; }
                        case 15: { DeviceManager_BioProbe_InitializeGUI(ReaderPanel); break; }
                        case 13: { DeviceManager_USBLoggerIS1001_InitializeGUI(ReaderPanel); break; }
                        case 14: { DeviceManager_MeasuringBoard_InitializeGUI(ReaderPanel); break; }
                        case 16: { DeviceManager_Generic_InitializeGUI(ReaderPanel); break; }
                    }   
                } 
                catch {}
            }


            // Add Traffic Box control
            try
            {
            
                // The flags are bool values copied from AppSettings at this moment, so TrafBox
                // keeps these values until something assigns them again.
                TrafBox.F_SendLE = AppSettings.F_SendLE;
	            TrafBox.F_LocalEcho = AppSettings.F_EchoLocal;
                // The terminal font is built from six stored font fields. If SetFont throws, the
                // catch below also skips adding the terminal panel, which leaves the terminal
                // group box empty.
                TrafBox.SetFont(AppSettings.TerminalFontName, AppSettings.TerminalFontSize, AppSettings.TerminalFontStyle,
                                AppSettings.TerminalFongGraphUnit, AppSettings.TerminalFontGdiSet,  AppSettings.TerminalFontGdiVertical);
                // Only TrafBox.panelMain goes into the terminal group box; the device control
                // group box was filled by the loop above.
                this.groupBoxDeviceTerminal.Controls.Add(TrafBox.panelMain);
               
            }
            catch {}
        }

        //*************************************************************************************
        private void DeviceManager_SystemTimerTick()
        {
            // process low level SendQueue: if there is any data, send it
            try
            {
                // The whole SendQueue is drained on each tick. Every byte queued since the last
                // tick is sent in queue order, one byte per DoSendByte call.
                byte SendByte;
                // If DoSendByte throws, the rest of this try block is skipped for this tick. Bytes
                // still queued wait for the next tick, and capture buffering and traffic
                // processing wait with them.
                while (TrafBox.SendQueue.TryDequeue(out SendByte)) { DoSendByte(SendByte); }

                //*****************************************************************************
                // process low level CaptureQueue: write incoming character into the CaptureQueue
                byte CaptureByte;
                // Captured bytes only go into DiskWriterCapture's buffer here. Writing them to
                // disk happens on the divided schedule below, which keeps file appends off most
                // ticks.
                while (TrafBox.CaptureQueue.TryDequeue(out CaptureByte)) { DiskWriterCapture.DoBufferByte(CaptureByte); }

                // The counter counts ticks so that the buffered capture reaches the file once
                // every eight ticks instead of on each tick.
                CaptureWriteDivider++;
                // The low three bits are zero on every eighth count. For example, counts 1 to 7
                // skip, 8 writes, 9 to 15 skip and 16 writes. The target is CaptureFilePath joined
                // to CaptureFileName with the platform's directory separator, and any error
                // message the writer hands to the callback is passed to DoSystemError.
                if ((CaptureWriteDivider & 0x7) == 0) { DiskWriterCapture.DoAppendBuffered(AppSettings.CaptureFilePath + System.IO.Path.DirectorySeparatorChar + CaptureFileName, (string str) => {DoSystemError(str);}); }

                // process incoming data
                TrafBox.DoProcessTraf();
            }
            catch 
            {
            }
          
            //*****************************************************************************
            // device specific system tick
            try
            {
                // The reader's own tick has a separate try. An exception thrown there therefore
                // does not keep the firmware update check below from running on the same tick. A
                // CurrentReader value with no case runs no reader tick.
                switch (CurrentReader)
                {
                    // Each case calls the tick for one reader type; only the reader in
                    // CurrentReader gets a tick, and the other readers' tick code stays idle.
                    case tReader.ReaderType.HPR: {DeviceManager_HPRPlus_SystemTimerTick(); break; }
                    case tReader.ReaderType.HPRLite: {DeviceManager_HPRLite_SystemTimerTick(); break; }
                    case tReader.ReaderType.GPRPlus: {DeviceManager_GPRPlus_SystemTimerTick(); break; }
                    case tReader.ReaderType.BPR3001: {DeviceManager_BPR3001_SystemTimerTick(); break; }
                    case tReader.ReaderType.RS601: {DeviceManager_RS601_SystemTimerTick(); break; }
                    case tReader.ReaderType.IS1001: {DeviceManager_IS1001_SystemTimerTick(); break; }
                    case tReader.ReaderType.IS1001MC: {DeviceManager_IS1001MC_SystemTimerTick(); break; }
                    case tReader.ReaderType.IS1001MUX: {DeviceManager_IS1001MUX_SystemTimerTick(); break; }
                    case tReader.ReaderType.PocketReader: {DeviceManager_Pocket_SystemTimerTick(); break; }
                    case tReader.ReaderType.BLERM310: {DeviceManager_BLERM310_SystemTimerTick(); break; }
                    case tReader.ReaderType.BLEIS1001: {DeviceManager_BLEIS1001_SystemTimerTick(); break; }
                    case tReader.ReaderType.BLEASR650: {DeviceManager_BLEASR650_SystemTimerTick(); break; }
                    case tReader.ReaderType.BLEALEIS: {DeviceManager_BLEALEIS_SystemTimerTick(); break; }
                    case tReader.ReaderType.BioProbe: {DeviceManager_BioProbe_SystemTimerTick(); break; }
                    case tReader.ReaderType.USBLoggerIS1001: {DeviceManager_USBLoggerIS1001_SystemTimerTick(); break; }
                    case tReader.ReaderType.MeasuringBoard: {DeviceManager_MeasuringBoard_SystemTimerTick(); break; }
                    case tReader.ReaderType.Generic: {DeviceManager_Generic_SystemTimerTick(); break; }
                }
            }
            catch 
            {
            }

            //*****************************************************************************
            // check for firmware updates maximum every hour 
            try
            {
                // A download starts only when the last check time plus one hour is strictly
                // earlier than now. For example, with the last check at 10:00:00, a tick at
                // 10:59:59 or exactly 11:00:00 does nothing, and the first tick after 11:00:00
                // starts one.
                if (DeviceManager_LastTimeUpdatesCheck.AddHours(1).CompareTo(DateTime.Now) < 0)
                {
                    // The timestamp moves forward before the download is requested. A download
                    // that throws or never calls back is therefore not retried on each following
                    // tick; the next attempt waits another hour.
                    DeviceManager_LastTimeUpdatesCheck = DateTime.Now;
                    // The downloader passes its result to the callback.
                    // DeviceManager_FirmwareAutoUpdates changes only when that callback runs, not
                    // when this line returns.
                    DeviceManager_UpdatesDownloader.DownloadFirmwareUpdates((Velnoria_FirmwareAutoUpdates AFirmwareAutoUpdates) => 
                    {
                        // Control.Invoke runs the assignment on the thread that owns the form, so
                        // the field is written there whichever thread calls the callback. The
                        // calling thread blocks until the assignment has run.
                        this.Invoke(new MethodInvoker(() => { DeviceManager_FirmwareAutoUpdates = AFirmwareAutoUpdates; })); 
                    });

                }
            }
            catch 
            {
            }
        }

        //*************************************************************************************

        private void DeviceManager_DoUponConnection()
        {
            // Unlike most dispatchers here, this one reports a failure in the reader's
            // post-connection setup to the user instead of ignoring it.
            try
            { 
                // Dispatches on CurrentReader. A value with no case runs no reader code but still
                // moves focus to the terminal below.
                switch (CurrentReader)
                {
                    case tReader.ReaderType.HPR: {DeviceManager_HPRPlus_DoUponConnection(); break; }
                    case tReader.ReaderType.HPRLite: {DeviceManager_HPRLite_DoUponConnection(); break; }
                    case tReader.ReaderType.GPRPlus: {DeviceManager_GPRPlus_DoUponConnection(); break; }
                    case tReader.ReaderType.BPR3001: {DeviceManager_BPR3001_DoUponConnection(); break; }
                    case tReader.ReaderType.RS601: {DeviceManager_RS601_DoUponConnection(); break; }
                    case tReader.ReaderType.IS1001: {DeviceManager_IS1001_DoUponConnection(); break; }
                    case tReader.ReaderType.IS1001MC: {DeviceManager_IS1001MC_DoUponConnection(); break; }
                    case tReader.ReaderType.IS1001MUX: {DeviceManager_IS1001MUX_DoUponConnection(); break; }
                    case tReader.ReaderType.PocketReader: {DeviceManager_Pocket_DoUponConnection(); break; }
                    case tReader.ReaderType.BLERM310: {DeviceManager_BLERM310_DoUponConnection(); break; }
                    case tReader.ReaderType.BLEIS1001: {DeviceManager_BLEIS1001_DoUponConnection(); break; }
                    case tReader.ReaderType.BLEASR650: {DeviceManager_BLEASR650_DoUponConnection(); break; }
                    case tReader.ReaderType.BLEALEIS: {DeviceManager_BLEALEIS_DoUponConnection(); break; }
                    case tReader.ReaderType.BioProbe: {DeviceManager_BioProbe_DoUponConnection(); break; }
                    case tReader.ReaderType.USBLoggerIS1001: {DeviceManager_USBLoggerIS1001_DoUponConnection(); break; }
                    case tReader.ReaderType.MeasuringBoard: {DeviceManager_MeasuringBoard_DoUponConnection(); break; }
                    case tReader.ReaderType.Generic: {DeviceManager_Generic_DoUponConnection(); break; }
                }

                // Focus moves to the terminal only when the reader's handler returns without
                // throwing; on an exception the error dialog is shown instead.
                TrafBox.SetFocus();
            }
            catch (Exception E)
            {
                // The exception text is appended after a line break. MessageBox.Show is modal, so
                // this method returns only after the user closes the dialog.
                MessageBox.Show("General error opening connection to device:\r\n" + E.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        //*************************************************************************************

        private void DeviceManager_DoUponDisconnection()
        {
            // Reader errors during disconnection are ignored, so the method never throws from the
            // reader code, and the finally block runs in every case.
            try
            {
                // This uses the same dispatch on CurrentReader as connection.
                // DeviceManager_SetCurrentReader also calls this method before it switches panels.
                switch (CurrentReader)
                {
                    case tReader.ReaderType.HPR: {DeviceManager_HPRPlus_DoUponDisconnection(); break; }
                    case tReader.ReaderType.HPRLite: {DeviceManager_HPRLite_DoUponDisconnection(); break; }
                    case tReader.ReaderType.GPRPlus: {DeviceManager_GPRPlus_DoUponDisconnection(); break; }
                    case tReader.ReaderType.BPR3001: {DeviceManager_BPR3001_DoUponDisconnection(); break; }
                    case tReader.ReaderType.RS601: {DeviceManager_RS601_DoUponDisconnection(); break; }
                    case tReader.ReaderType.IS1001: {DeviceManager_IS1001_DoUponDisconnection(); break; }
                    case tReader.ReaderType.IS1001MC: {DeviceManager_IS1001MC_DoUponDisconnection(); break; }
                    case tReader.ReaderType.IS1001MUX: {DeviceManager_IS1001MUX_DoUponDisconnection(); break; }
                    case tReader.ReaderType.PocketReader: {DeviceManager_Pocket_DoUponDisconnection(); break; }
                    case tReader.ReaderType.BLERM310: {DeviceManager_BLERM310_DoUponDisconnection(); break; }
                    case tReader.ReaderType.BLEIS1001: {DeviceManager_BLEIS1001_DoUponDisconnection(); break; }
                    case tReader.ReaderType.BLEASR650: {DeviceManager_BLEASR650_DoUponDisconnection(); break; }
                    case tReader.ReaderType.BLEALEIS: {DeviceManager_BLEALEIS_DoUponDisconnection(); break; }
                    case tReader.ReaderType.BioProbe: {DeviceManager_BioProbe_DoUponDisconnection(); break; }
                    case tReader.ReaderType.USBLoggerIS1001: {DeviceManager_USBLoggerIS1001_DoUponDisconnection(); break; }
                    case tReader.ReaderType.MeasuringBoard: {DeviceManager_MeasuringBoard_DoUponDisconnection(); break; }
                    case tReader.ReaderType.Generic: {DeviceManager_Generic_DoUponDisconnection(); break; }
                }
            }
            catch {}
            finally
            {
                // let Bluetooth stack to clear its mess up ;-)
                System.Threading.Thread.Sleep(100);
                // After the fixed 100 ms pause of the calling thread, DoEvents processes pending
                // window messages. Other queued events, such as timer ticks or clicks, can
                // therefore run inside this call before it returns.
                System.Windows.Forms.Application.DoEvents();
            }
        }

        //*************************************************************************************

        private void DeviceManager_DoUponEnteringDMTab()
        {
            // Errors are ignored. An exception in the reader's handler also skips the focus call
            // below.
            try
            {
                // Runs the entering-tab step for the reader in CurrentReader only.
                switch (CurrentReader)
                {
                    case tReader.ReaderType.HPR: {DeviceManager_HPRPlus_DoUponEnteringDMTab(); break; }
                    case tReader.ReaderType.HPRLite: {DeviceManager_HPRLite_DoUponEnteringDMTab(); break; }
                    case tReader.ReaderType.GPRPlus: {DeviceManager_GPRPlus_DoUponEnteringDMTab(); break; }
                    case tReader.ReaderType.BPR3001: {DeviceManager_BPR3001_DoUponEnteringDMTab(); break; }
                    case tReader.ReaderType.RS601: {DeviceManager_RS601_DoUponEnteringDMTab(); break; }
                    case tReader.ReaderType.IS1001: {DeviceManager_IS1001_DoUponEnteringDMTab(); break; }
                    case tReader.ReaderType.IS1001MC: {DeviceManager_IS1001MC_DoUponEnteringDMTab(); break; }
                    case tReader.ReaderType.IS1001MUX: {DeviceManager_IS1001MUX_DoUponEnteringDMTab(); break; }
                    case tReader.ReaderType.PocketReader: {DeviceManager_Pocket_DoUponEnteringDMTab(); break; }
                    case tReader.ReaderType.BLERM310: {DeviceManager_BLERM310_DoUponEnteringDMTab(); break; }
                    case tReader.ReaderType.BLEIS1001: {DeviceManager_BLEIS1001_DoUponEnteringDMTab(); break; }
                    case tReader.ReaderType.BLEASR650: {DeviceManager_BLEASR650_DoUponEnteringDMTab(); break; }
                    case tReader.ReaderType.BLEALEIS: {DeviceManager_BLEALEIS_DoUponEnteringDMTab(); break; }
                    case tReader.ReaderType.BioProbe: {DeviceManager_BioProbe_DoUponEnteringDMTab(); break; }
                    case tReader.ReaderType.USBLoggerIS1001: {DeviceManager_USBLoggerIS1001_DoUponEnteringDMTab(); break; }
                    case tReader.ReaderType.MeasuringBoard: {DeviceManager_MeasuringBoard_DoUponEnteringDMTab(); break; }
                    case tReader.ReaderType.Generic: {DeviceManager_Generic_DoUponEnteringDMTab(); break; }
                }

                // As after connecting, focus goes to the terminal once the reader's handler has
                // finished.
                TrafBox.SetFocus();
            }
            catch {}
        }

        //*************************************************************************************

        private void DeviceManager_DoUponLeavingDMTab()
        {
            // Errors are ignored, and nothing runs after the reader's handler, so leaving the tab
            // has no shared step beyond the dispatch.
            try
            {
                switch (CurrentReader)
                {
                    case tReader.ReaderType.HPR: {DeviceManager_HPRPlus_DoUponLeavingDMTab(); break; }
                    case tReader.ReaderType.HPRLite: {DeviceManager_HPRLite_DoUponLeavingDMTab(); break; }
                    case tReader.ReaderType.GPRPlus: {DeviceManager_GPRPlus_DoUponLeavingDMTab(); break; }
                    case tReader.ReaderType.BPR3001: {DeviceManager_BPR3001_DoUponLeavingDMTab(); break; }
                    case tReader.ReaderType.RS601: {DeviceManager_RS601_DoUponLeavingDMTab(); break; }
                    case tReader.ReaderType.IS1001: {DeviceManager_IS1001_DoUponLeavingDMTab(); break; }
                    case tReader.ReaderType.IS1001MC: {DeviceManager_IS1001MC_DoUponLeavingDMTab(); break; }
                    case tReader.ReaderType.IS1001MUX: {DeviceManager_IS1001MUX_DoUponLeavingDMTab(); break; }
                    case tReader.ReaderType.PocketReader: {DeviceManager_Pocket_DoUponLeavingDMTab(); break; }
                    case tReader.ReaderType.BLERM310: {DeviceManager_BLERM310_DoUponLeavingDMTab(); break; }
                    case tReader.ReaderType.BLEIS1001: {DeviceManager_BLEIS1001_DoUponLeavingDMTab(); break; }
                    case tReader.ReaderType.BLEASR650: {DeviceManager_BLEASR650_DoUponLeavingDMTab(); break; }
                    case tReader.ReaderType.BLEALEIS: {DeviceManager_BLEALEIS_DoUponLeavingDMTab(); break; }
                    case tReader.ReaderType.BioProbe: {DeviceManager_BioProbe_DoUponLeavingDMTab(); break; }
                    case tReader.ReaderType.USBLoggerIS1001: {DeviceManager_USBLoggerIS1001_DoUponLeavingDMTab(); break; }
                    case tReader.ReaderType.MeasuringBoard: {DeviceManager_MeasuringBoard_DoUponLeavingDMTab(); break; }
                    case tReader.ReaderType.Generic: {DeviceManager_Generic_DoUponLeavingDMTab(); break; }
                }
            }
            catch {}
        }

        //*************************************************************************************

        private void DeviceManager_ProcessReceived(string AString)
        {
            // The string is handed unchanged to the current reader's parser. An exception there is
            // swallowed, so the caller sees no error and the string is not passed on anywhere
            // else.
            try
            {
                // A CurrentReader value with no case drops the string without any effect.
                switch (CurrentReader)
                {
                    case tReader.ReaderType.HPR: {DeviceManager_HPRPlus_ProcessReceived(AString); break; }
                    case tReader.ReaderType.HPRLite: {DeviceManager_HPRLite_ProcessReceived(AString); break; }
                    case tReader.ReaderType.GPRPlus: {DeviceManager_GPRPlus_ProcessReceived(AString); break; }
                    case tReader.ReaderType.BPR3001: {DeviceManager_BPR3001_ProcessReceived(AString); break; }
                    case tReader.ReaderType.RS601: {DeviceManager_RS601_ProcessReceived(AString); break; }
                    case tReader.ReaderType.IS1001: {DeviceManager_IS1001_ProcessReceived(AString); break; }
                    case tReader.ReaderType.IS1001MC: {DeviceManager_IS1001MC_ProcessReceived(AString); break; }
                    case tReader.ReaderType.IS1001MUX: {DeviceManager_IS1001MUX_ProcessReceived(AString); break; }
                    case tReader.ReaderType.PocketReader: {DeviceManager_Pocket_ProcessReceived(AString); break; }
                    case tReader.ReaderType.BLERM310: {DeviceManager_BLERM310_ProcessReceived(AString); break; }
                    case tReader.ReaderType.BLEIS1001: {DeviceManager_BLEIS1001_ProcessReceived(AString); break; }
                    case tReader.ReaderType.BLEASR650: {DeviceManager_BLEASR650_ProcessReceived(AString); break; }
                    case tReader.ReaderType.BLEALEIS: {DeviceManager_BLEALEIS_ProcessReceived(AString); break; }
                    case tReader.ReaderType.BioProbe: {DeviceManager_BioProbe_ProcessReceived(AString); break; }
                    case tReader.ReaderType.USBLoggerIS1001: {DeviceManager_USBLoggerIS1001_ProcessReceived(AString); break; }
                    case tReader.ReaderType.MeasuringBoard: {DeviceManager_MeasuringBoard_ProcessReceived(AString); break; }
                    case tReader.ReaderType.Generic: {DeviceManager_Generic_ProcessReceived(AString); break; }
                }
            }
            catch {}
        }

        //*************************************************************************************

        private void DeviceManager_ProcessByteReceived(byte AByte)
        {
            // Byte-at-a-time counterpart of DeviceManager_ProcessReceived. Each call carries
            // exactly one byte, and errors are swallowed the same way.
            try
            {
                switch (CurrentReader)
                {
                    case tReader.ReaderType.HPR: {DeviceManager_HPRPlus_ProcessByteReceived(AByte); break; }
                    case tReader.ReaderType.HPRLite: {DeviceManager_HPRLite_ProcessByteReceived(AByte); break; }
                    case tReader.ReaderType.GPRPlus: {DeviceManager_GPRPlus_ProcessByteReceived(AByte); break; }
                    case tReader.ReaderType.BPR3001: {DeviceManager_BPR3001_ProcessByteReceived(AByte); break; }
                    case tReader.ReaderType.RS601: {DeviceManager_RS601_ProcessByteReceived(AByte); break; }
                    case tReader.ReaderType.IS1001: {DeviceManager_IS1001_ProcessByteReceived(AByte); break; }
                    case tReader.ReaderType.IS1001MC: {DeviceManager_IS1001MC_ProcessByteReceived(AByte); break; }
                    case tReader.ReaderType.IS1001MUX: {DeviceManager_IS1001MUX_ProcessByteReceived(AByte); break; }
                    case tReader.ReaderType.PocketReader: {DeviceManager_Pocket_ProcessByteReceived(AByte); break; }
                    case tReader.ReaderType.BLERM310: {DeviceManager_BLERM310_ProcessByteReceived(AByte); break; }
                    case tReader.ReaderType.BLEIS1001: {DeviceManager_BLEIS1001_ProcessByteReceived(AByte); break; }
                    case tReader.ReaderType.BLEASR650: {DeviceManager_BLEASR650_ProcessByteReceived(AByte); break; }
                    case tReader.ReaderType.BLEALEIS: {DeviceManager_BLEALEIS_ProcessByteReceived(AByte); break; }
                    case tReader.ReaderType.BioProbe: {DeviceManager_BioProbe_ProcessByteReceived(AByte); break; }
                    case tReader.ReaderType.USBLoggerIS1001: {DeviceManager_USBLoggerIS1001_ProcessByteReceived(AByte); break; }
                    case tReader.ReaderType.MeasuringBoard: {DeviceManager_MeasuringBoard_ProcessByteReceived(AByte); break; }
                    case tReader.ReaderType.Generic: {DeviceManager_Generic_ProcessByteReceived(AByte); break; }
                }
            }
            catch {}
        }

        //*************************************************************************************

        private void DeviceManager_ProcessLowLevelReceived(byte[] ABuffer)
        {
            // Counterpart for raw buffers. ABuffer is an array reference, so the reader's handler
            // gets the same array object the caller passed, not a copy.
            try
            {
                switch (CurrentReader)
                {
                    case tReader.ReaderType.HPR: {DeviceManager_HPRPlus_ProcessLowLevelReceived(ABuffer); break; }
                    case tReader.ReaderType.HPRLite: {DeviceManager_HPRLite_ProcessLowLevelReceived(ABuffer); break; }
                    case tReader.ReaderType.GPRPlus: {DeviceManager_GPRPlus_ProcessLowLevelReceived(ABuffer); break; }
                    case tReader.ReaderType.BPR3001: {DeviceManager_BPR3001_ProcessLowLevelReceived(ABuffer); break; }
                    case tReader.ReaderType.RS601: {DeviceManager_RS601_ProcessLowLevelReceived(ABuffer); break; }
                    case tReader.ReaderType.IS1001: {DeviceManager_IS1001_ProcessLowLevelReceived(ABuffer); break; }
                    case tReader.ReaderType.IS1001MC: {DeviceManager_IS1001MC_ProcessLowLevelReceived(ABuffer); break; }
                    case tReader.ReaderType.IS1001MUX: {DeviceManager_IS1001MUX_ProcessLowLevelReceived(ABuffer); break; }
                    case tReader.ReaderType.PocketReader: {DeviceManager_Pocket_ProcessLowLevelReceived(ABuffer); break; }
                    case tReader.ReaderType.BLERM310: {DeviceManager_BLERM310_ProcessLowLevelReceived(ABuffer); break; }
                    case tReader.ReaderType.BLEIS1001: {DeviceManager_BLEIS1001_ProcessLowLevelReceived(ABuffer); break; }
                    case tReader.ReaderType.BLEASR650: {DeviceManager_BLEASR650_ProcessLowLevelReceived(ABuffer); break; }
                    case tReader.ReaderType.BLEALEIS: {DeviceManager_BLEALEIS_ProcessLowLevelReceived(ABuffer); break; }
                    case tReader.ReaderType.BioProbe: {DeviceManager_BioProbe_ProcessLowLevelReceived(ABuffer); break; }
                    case tReader.ReaderType.USBLoggerIS1001: {DeviceManager_USBLoggerIS1001_ProcessLowLevelReceived(ABuffer); break; }
                    case tReader.ReaderType.MeasuringBoard: {DeviceManager_MeasuringBoard_ProcessLowLevelReceived(ABuffer); break; }
                    case tReader.ReaderType.Generic: {DeviceManager_Generic_ProcessLowLevelReceived(ABuffer); break; }
                }
            }
            catch {}
        }

        /// <summary>
        /// Has the standard event handler signature. The sender and event arguments go unchanged to
        /// the current reader's own accordion handler, which can tell from sender which box
        /// changed.
        /// </summary>
        private void DeviceManager_AccordionCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Only the reader in CurrentReader handles the change; panels of other readers
                // ignore it here.
                switch (CurrentReader)
                {
                    case tReader.ReaderType.HPR: {DeviceManager_HPRPlus_AccordionCheckBoxCheckedChanged(sender, e); break; }
                    case tReader.ReaderType.HPRLite: {DeviceManager_HPRLite_AccordionCheckBoxCheckedChanged(sender, e); break; }
                    case tReader.ReaderType.GPRPlus: {DeviceManager_GPRPlus_AccordionCheckBoxCheckedChanged(sender, e); break; }
                    case tReader.ReaderType.BPR3001: {DeviceManager_BPR3001_AccordionCheckBoxCheckedChanged(sender, e); break; }
                    case tReader.ReaderType.RS601: {DeviceManager_RS601_AccordionCheckBoxCheckedChanged(sender, e); break; }
                    case tReader.ReaderType.IS1001: {DeviceManager_IS1001_AccordionCheckBoxCheckedChanged(sender, e); break; }
                    case tReader.ReaderType.IS1001MC: {DeviceManager_IS1001MC_AccordionCheckBoxCheckedChanged(sender, e); break; }
                    case tReader.ReaderType.IS1001MUX: {DeviceManager_IS1001MUX_AccordionCheckBoxCheckedChanged(sender, e); break; }
                    case tReader.ReaderType.PocketReader: {DeviceManager_Pocket_AccordionCheckBoxCheckedChanged(sender, e); break; }
                    case tReader.ReaderType.BLERM310: {DeviceManager_BLERM310_AccordionCheckBoxCheckedChanged(sender, e); break; }
                    case tReader.ReaderType.BLEIS1001: {DeviceManager_BLEIS1001_AccordionCheckBoxCheckedChanged(sender, e); break; }
                    case tReader.ReaderType.BLEASR650: {DeviceManager_BLEASR650_AccordionCheckBoxCheckedChanged(sender, e); break; }
                    case tReader.ReaderType.BLEALEIS: {DeviceManager_BLEALEIS_AccordionCheckBoxCheckedChanged(sender, e); break; }
                    case tReader.ReaderType.BioProbe: {DeviceManager_BioProbe_AccordionCheckBoxCheckedChanged(sender, e); break; }
                    case tReader.ReaderType.USBLoggerIS1001: {DeviceManager_USBLoggerIS1001_AccordionCheckBoxCheckedChanged(sender, e); break; }
                    case tReader.ReaderType.MeasuringBoard: {DeviceManager_MeasuringBoard_AccordionCheckBoxCheckedChanged(sender, e); break; }
                    case tReader.ReaderType.Generic: {DeviceManager_Generic_AccordionCheckBoxCheckedChanged(sender, e); break; }
                }

                // After the reader has handled the change, focus goes back to the terminal so that
                // typing keeps reaching it.
                TrafBox.SetFocus();
            }
            catch (Exception E)
            {
                // As with connection, a failure here is shown in a modal error dialog, and focus
                // is not moved.
                MessageBox.Show("General error handling accordion control change event:\r\n" + E.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        //*************************************************************************************

        private void DeviceManager_RefreshSettings()
        {
            // Errors while the current reader refreshes its settings are ignored, and a
            // CurrentReader value with no case does nothing.
            try
            {
                switch (CurrentReader)
                {
                    case tReader.ReaderType.HPR: {DeviceManager_HPRPlus_RefreshSettings(); break; }
                    case tReader.ReaderType.HPRLite: {DeviceManager_HPRLite_RefreshSettings(); break; }
                    case tReader.ReaderType.GPRPlus: {DeviceManager_GPRPlus_RefreshSettings(); break; }
                    case tReader.ReaderType.BPR3001: {DeviceManager_BPR3001_RefreshSettings(); break; }
                    case tReader.ReaderType.RS601: {DeviceManager_RS601_RefreshSettings(); break; }
                    case tReader.ReaderType.IS1001: {DeviceManager_IS1001_RefreshSettings(); break; }
                    case tReader.ReaderType.IS1001MC: {DeviceManager_IS1001MC_RefreshSettings(); break; }
                    case tReader.ReaderType.IS1001MUX: {DeviceManager_IS1001MUX_RefreshSettings(); break; }
                    case tReader.ReaderType.PocketReader: {DeviceManager_Pocket_RefreshSettings(); break; }
                    case tReader.ReaderType.BLERM310: {DeviceManager_BLERM310_RefreshSettings(); break; }
                    case tReader.ReaderType.BLEIS1001: {DeviceManager_BLEIS1001_RefreshSettings(); break; }
                    case tReader.ReaderType.BLEASR650: {DeviceManager_BLEASR650_RefreshSettings(); break; }
                    case tReader.ReaderType.BLEALEIS: {DeviceManager_BLEALEIS_RefreshSettings(); break; }
                    case tReader.ReaderType.BioProbe: {DeviceManager_BioProbe_RefreshSettings(); break; }
                    case tReader.ReaderType.USBLoggerIS1001: {DeviceManager_USBLoggerIS1001_RefreshSettings(); break; }
                    case tReader.ReaderType.MeasuringBoard: {DeviceManager_MeasuringBoard_RefreshSettings(); break; }
                    case tReader.ReaderType.Generic: {DeviceManager_Generic_RefreshSettings(); break; }
                }
            }
            catch {}
        }

        //*************************************************************************************

        private bool DeviceManager_AskUserSetDateTime(string AReaderType, tMessageType AMessageType)
        {  
            // Only tMessageType.Warning gets the wording that the reader's clock looks wrong;
            // every other message type gets the plain question. Both dialogs use the warning icon,
            // Yes and No buttons, and Yes as the default button.
            if (AMessageType == tMessageType.Warning)
            {
                // Returns true only when the user answers Yes; any other result gives false.
                return MessageBox.Show($"Present {AReaderType} date/time appears to be incorrect.\r\nDo you want to set {AReaderType} RTC date/time from computer clock?", $"{AReaderType} Date/Time Incorrect", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes; 
            }
            else
            {
                // For example, AReaderType "IS1001" with any non-warning type asks "Do you want to
                // set IS1001 RTC date/time from computer clock?" under the title "Set IS1001
                // Date/Time".
                return MessageBox.Show($"Do you want to set {AReaderType} RTC date/time from computer clock?", $"Set {AReaderType} Date/Time", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes; 
            }
        }


        //*************************************************************************************

        private void DeviceManager_SetCurrentReader()
        {
            // leave any actions in progress
            DeviceManager_DoUponDisconnection();

            // make control panel matching connected device
            string ReaderStr = tReader.ReaderTypeStr[(int)CurrentReader];

            // The disconnection step has already run for the value now in CurrentReader, including
            // its pause and DoEvents. The ReaderStr lookup above sits outside any try, so a
            // CurrentReader value past the end of ReaderTypeStr throws to the caller before any
            // panel changes. This loop shows or hides every Panel that has a string Tag, so the
            // previously shown panel is hidden in the same pass, and controls that are not panels
            // are left alone.
            foreach (Control C in groupBoxDeviceControl.Controls) 
            {
                // A failure on one control is ignored, so the remaining panels are still updated.
                try
                {
                    // The is string check already rules out a null Tag. The match uses exact,
                    // case-sensitive string equality, so a panel becomes visible only when its Tag
                    // is character-for-character the same as ReaderStr.
                    if (C is Panel && C.Tag != null && C.Tag is string) { C.Visible = ((string)C.Tag).Equals(ReaderStr); }
                }
                catch {}
            }
            
        }

    }

}
