using System.Windows.Forms;

namespace DeviceMan
{
    /// <summary>
    /// Header strip of a settings section panel: the caller sets its name, font and height and
    /// places the section title label in it.
    /// </summary>
    public class GlobalPanelTimer : Panel
    {
    }
}
