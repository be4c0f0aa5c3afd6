/*
 * The BLE ASR650 FDX-B signal level window. MainForm starts SettingsManager_ASR650's signal reader
 * and shows this window modally. Before each capture the reader asks GetSignalParams which antenna,
 * zoom and offset to capture with, so a change here applies to the next capture; each capture of
 * 512 samples arrives through UpdateSignal and is drawn as a trace. Closing the window only asks
 * the reader to stop (OnCancel); it closes once MainForm sets CanClose and closes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DeviceMan
{
    public partial class FSignalASR650 : Form
    {
        /// <summary>
        /// Called when the user closes the window, to stop the signal reader.
        /// </summary>
        public Action OnCancel { get; set; }

        /// <summary>
        /// Set by the owner once the reader has ended; until then a close only stops the reader.
        /// </summary>
        public bool CanClose { get; set; }

        /// <summary>
        /// The antenna mask the antenna list was last built from; the list is rebuilt only when
        /// the reader reports another one.
        /// </summary>
        private int ListedAntennas = -1;
        private byte[] SignalValues;

        #region Constructor
        public FSignalASR650()
        {
            InitializeComponent();
            CanClose = false;
            labelStatus.Text = "Reading FDX-B signal...";
        }
        #endregion

        /// <summary>
        /// Returns the antenna (zero-based), zoom and offset of the next capture. The antenna list
        /// offers the antennas set in AActiveAntennas, one-based as the user knows them. With no
        /// antenna to choose, null is returned and the reader skips the capture.
        /// </summary>
        public SettingsManager_ASR650.tReaderSignalParams GetSignalParams(ushort AActiveAntennas)
        {
            if (AActiveAntennas != ListedAntennas)
            {
                ListedAntennas = AActiveAntennas;
                object APrevious = comboBoxAntenna.SelectedItem;
                comboBoxAntenna.Items.Clear();
                for (int i = 0; i < 16; i++)
                {
                    if ((AActiveAntennas & (1 << i)) != 0) comboBoxAntenna.Items.Add(i + 1);
                }
                if (APrevious != null && comboBoxAntenna.Items.Contains(APrevious)) comboBoxAntenna.SelectedItem = APrevious;
                else if (comboBoxAntenna.Items.Count > 0) comboBoxAntenna.SelectedIndex = 0;
            }
            if (comboBoxAntenna.SelectedItem == null) return null;

            return new SettingsManager_ASR650.tReaderSignalParams()
            {
                AntennaID = (byte)((int)comboBoxAntenna.SelectedItem - 1),
                Zoom = (byte)numericUpDownZoom.Value,
                Offset = (UInt16)numericUpDownOffset.Value
            };
        }

        /// <summary>
        /// Shows one capture and the settings it was taken with.
        /// </summary>
        public void UpdateSignal(SettingsManager_ASR650.tReaderSignal ASignal)
        {
            SignalValues = ASignal.Values;
            labelSerialNumber.Text = "S/N: " + ASignal.SerialNumber;
            labelStatus.Text = String.Format("Zoom {0}, offset {1}, updated {2}", ASignal.Zoom, ASignal.Offset, DateTime.Now.ToLongTimeString());
            pictureBoxSignal.Invalidate();
        }

        /// <summary>
        /// Draws the samples from left to right over the whole width, 0 at the bottom and 255 at
        /// the top.
        /// </summary>
        private void pictureBoxSignal_Paint(object sender, PaintEventArgs e)
        {
            if (SignalValues == null || SignalValues.Length < 2) return;
            int AWidth = pictureBoxSignal.ClientSize.Width - 1;
            int AHeight = pictureBoxSignal.ClientSize.Height - 1;
            PointF[] APoints = new PointF[SignalValues.Length];
            for (int i = 0; i < SignalValues.Length; i++)
            {
                APoints[i] = new PointF((float)i * AWidth / (SignalValues.Length - 1), AHeight - (float)SignalValues[i] * AHeight / 255);
            }
            e.Graphics.DrawLines(Pens.Blue, APoints);
        }

        /// <summary>
        /// The trace is scaled to the box, so it is drawn again whole at a new size.
        /// </summary>
        private void pictureBoxSignal_Resize(object sender, EventArgs e)
        {
            pictureBoxSignal.Invalidate();
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void FSignalASR650_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!CanClose)
            {
                e.Cancel = true;
                labelStatus.Text = "Stopping...";
                buttonClose.Enabled = false;
                OnCancel?.Invoke();
            }
        }
    }
}
