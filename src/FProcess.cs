/*
 * The modal progress window of every long device operation. The caller creates it with a title,
 * sets Message and OnCancel, starts its worker and then blocks in ShowDialog; the worker's
 * completion callback closes the window through Invoke. The animation shows whether the device is
 * busy, and the progress bar, shown once SetProgress is called, fills over the range it was given.
 * Cancel asks OnCancel; the window closes itself only when OnCancel returns true, otherwise it
 * stays until the cancelled operation has stopped and its callback closes it.
 */
using System;
using System.Windows.Forms;

namespace DeviceMan
{
    public partial class FProcess : Form
    {
        /// <summary>
        /// Called when the user presses Cancel. Returns true when the window may close at once,
        /// false when the caller closes it itself once the operation has stopped.
        /// </summary>
        public delegate bool OnCancelDelegate();

        /// <summary>
        /// With no handler the operation can't be stopped, so Cancel is not offered.
        /// </summary>
        public OnCancelDelegate OnCancel { get; set; }

        /// <summary>
        /// The progress bar is moved on by the timer from this value, taken at the last
        /// SetProgress, by the milliseconds that have passed since ProgressStartTime.
        /// </summary>
        private long ProgressStartValue;
        private DateTime ProgressStartTime;

        #region Constructor
        public FProcess(string ATitle)
        {
            InitializeComponent();
            this.Text = ATitle;
        }
        #endregion

        public string Message
        {
            get { return labelMessage.Text; }
            set { labelMessage.Text = value; }
        }

        public void SetMessage(string AMessage)
        {
            Message = AMessage;
        }

        /// <summary>
        /// Shows or hides the busy animation; the callers pass whether the device is being talked
        /// to at the moment.
        /// </summary>
        public void AnimationVisible(bool AVisible)
        {
            progressBarAnimation.Visible = AVisible;
        }

        /// <summary>
        /// Shows the progress bar at AValue of ARange. A caller passes 0 and the timeout of the
        /// step it waits for, so from then on the bar fills with the time passed, in milliseconds,
        /// until the range is reached or the next call starts it again. It may be called from a
        /// worker thread, so it hands itself over to the UI thread.
        /// </summary>
        public void SetProgress(long AValue, long ARange)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(delegate () { SetProgress(AValue, ARange); }));
                return;
            }
            if (ARange <= 0) ARange = 1;
            if (AValue > ARange) AValue = ARange;
            if (AValue < 0) AValue = 0;
            ProgressStartValue = AValue;
            ProgressStartTime = DateTime.Now;
            // The bar works in int; a longer range is cut to int.MaxValue.
            progressBarProgress.Maximum = (int)Math.Min(ARange, int.MaxValue);
            progressBarProgress.Value = (int)Math.Min(AValue, progressBarProgress.Maximum);
            progressBarProgress.Visible = true;
            timerProgress.Enabled = true;
        }

        private void timerProgress_Tick(object sender, EventArgs e)
        {
            long AValue = ProgressStartValue + (long)(DateTime.Now - ProgressStartTime).TotalMilliseconds;
            if (AValue >= progressBarProgress.Maximum)
            {
                AValue = progressBarProgress.Maximum;
                timerProgress.Enabled = false;
            }
            progressBarProgress.Value = (int)AValue;
        }

        private void FProcess_Load(object sender, EventArgs e)
        {
            buttonCancel.Enabled = OnCancel != null;
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            if (OnCancel != null && OnCancel())
            {
                Close();
            }
        }

        private void FProcess_FormClosed(object sender, FormClosedEventArgs e)
        {
            timerProgress.Enabled = false;
        }
    }
}
