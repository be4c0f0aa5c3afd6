using System.Windows.Forms;

namespace DeviceMan
{
}
