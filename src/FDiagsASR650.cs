/*
 * The BLE ASR650 antenna diagnostics window. MainForm starts SettingsManager_ASR650's diagnostics
 * reader and shows this window modally; each full pass over the active antennas arrives through
 * UpdateDiags and is shown as one row per antenna. Closing the window only asks the reader to stop
 * (OnCancel); the window closes once the reader has ended and MainForm sets CanClose and closes it.
 */
using System;
using System.Windows.Forms;

namespace DeviceMan
{
    public partial class FDiagsASR650 : Form
    {
        /// <summary>
        /// Called when the user closes the window, to stop the diagnostics reader.
        /// </summary>
        public Action OnCancel { get; set; }

        /// <summary>
        /// Set by the owner once the reader has ended; until then a close only stops the reader.
        /// </summary>
        public bool CanClose { get; set; }

        #region Constructor
        public FDiagsASR650()
        {
            InitializeComponent();
            CanClose = false;
            labelStatus.Text = "Reading antenna diagnostics...";
        }
        #endregion

        /// <summary>
        /// Shows one pass of diagnostics: the reader's identity and a row for each active antenna.
        /// </summary>
        public void UpdateDiags(SettingsManager_ASR650.tReaderDiags ADiags)
        {
            labelSerialNumber.Text = ADiags.SerialNumber.Title + " " + ADiags.SerialNumber.ParamValue;
            labelMUXType.Text = ADiags.MUXType.Title + " " + ADiags.MUXType.ParamValue;
            labelModuleType.Text = ADiags.ModuleType.Title + " " + ADiags.ModuleType.ParamValue;
            labelActiveAntennas.Text = ADiags.ActiveAntennas.Title + " " + ADiags.ActiveAntennas.ParamValueStr;

            dataGridViewDiags.Rows.Clear();
            for (int i = 0; i < ADiags.AntennaDiags.Length; i++)
            {
                if (((int)ADiags.ActiveAntennas.ParamValue & (1 << i)) != 0)
                {
                    SettingsManager_ASR650.tAntennaDiags AAntenna = ADiags.AntennaDiags[i];
                    dataGridViewDiags.Rows.Add((i + 1).ToString(), AAntenna.StatusStr,
                        AAntenna.Amplitude.ToString(), AAntenna.Phase.ToString(), AAntenna.CP.ToString(), AAntenna.Impedance.ToString(),
                        AAntenna.HDXSignalLevel.ToString(), AAntenna.FDXSignalLevel.ToString());
                }
            }
            labelStatus.Text = "Updated " + DateTime.Now.ToLongTimeString();
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void FDiagsASR650_FormClosing(object sender, FormClosingEventArgs e)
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
