/*
 * The chart settings of FLiveDiags: how often the reader is polled (UpdatePeriod, milliseconds)
 * and how far back the charts keep their points (BufferLength, minutes). The caller fills both
 * with the present values and reads them back after OK.
 */
using System;
using System.Windows.Forms;

namespace DeviceMan
{
  public partial class FLiveDiagsSettings : Form
  {
    /// <summary>
    /// ATitle is the title of the live diagnostics window these settings belong to.
    /// </summary>
    public FLiveDiagsSettings(string ATitle)
    {
      InitializeComponent();
      Text = ATitle + " - Settings";
    }

    public int UpdatePeriod
    {
      get { return (int)numericUpDownUpdatePeriod.Value; }
      set { numericUpDownUpdatePeriod.Value = DoLimit(numericUpDownUpdatePeriod, value); }
    }

    public int BufferLength
    {
      get { return (int)numericUpDownBufferLength.Value; }
      set { numericUpDownBufferLength.Value = DoLimit(numericUpDownBufferLength, value); }
    }

    /// <summary>
    /// A stored value outside the box's range is shown at the nearest end of it, since the box
    /// throws on a value it can't show.
    /// </summary>
    private static decimal DoLimit(NumericUpDown ABox, int AValue)
    {
      return Math.Max(ABox.Minimum, Math.Min(ABox.Maximum, AValue));
    }
  }
}
