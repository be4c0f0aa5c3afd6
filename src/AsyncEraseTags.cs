using System;
using System.Threading;
using System.Windows.Forms;

namespace DeviceMan
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Waits for a memory erase to end while the "Memory Erasing" dialog is shown. The erase
        /// ends when the reader reports it finished, when it is cancelled, when F_EraseActive is
        /// cleared or when EraseTimer runs out. The dialog is then closed, the erase state is reset
        /// and the outcome is shown, all on the UI thread.
        /// </summary>
        private class AsyncEraseTags
        {
            private readonly CancellationTokenSource cts;
            private readonly MainForm Form;

            public AsyncEraseTags(CancellationTokenSource Acts, MainForm AForm)
            {
                cts = Acts;
                Form = AForm;
            }

            public void CreateTask()
            {
                try
                {
                    while (Form.F_EraseActive && !Form.F_EraseFinished && !cts.IsCancellationRequested && (Form.EraseTimer != 0))
                    {
                        Thread.Sleep(100);
                    }
                }
                catch
                {
                }
                finally
                {
                    Form.Invoke(new MethodInvoker(delegate { Form.DoCloseProcessForm(); }));
                    Form.Invoke(new MethodInvoker(delegate { Form.DoFinishEraseDownload(); }));
                    Form.Invoke(new MethodInvoker(delegate
                    {
                        if (Form.F_EraseCanceled || cts.IsCancellationRequested) MessageBox.Show("Memory erase cancelled.", "Erase Memory", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        else if (Form.F_EraseFinished) MessageBox.Show("Memory erased.", "Erase Memory", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        else MessageBox.Show("Device not responding.\r\nPlease restart your device and repeat the process.", "Erase Memory", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }));
                }
            }
        }
    }
}
