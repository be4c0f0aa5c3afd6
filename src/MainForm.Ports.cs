using System;
using System.Windows.Forms;

namespace DeviceMan
{
    public partial class MainForm : Form
    {
        #region COM Port Names

        /// <summary>
        /// Index into cDevices.DeviceManProtocolStrings that a port keeps when its driver left no
        /// DeviceProtocol value in the registry.
        /// </summary>
        private const int DEFAULT_Protocol = 0;

        /// <summary>
        /// The key under a device's HKLM\SYSTEM\CurrentControlSet\Enum\&lt;PNPDeviceID&gt; entry
        /// where its driver keeps per-device values such as PortName and DeviceProtocol.
        /// </summary>
        private const string REG_DEVICE_PARAMETERS = "Device Parameters";

        /// <summary>
        /// Matches the PNP device IDs of Velnoria's own USB devices (vendor ID 25E5, e.g. the USB
        /// Data Logger VID_25E5&amp;PID_0139 and the IS1001 reader VID_25E5&amp;PID_0110), whose
        /// drivers write the DeviceProtocol value.
        /// </summary>
        private const string regexpPattern = @"VID_25E5&PID_[0-9A-F]{4}";

        /// <summary>
        /// Lower-case parts of a port description that mark a Bluetooth serial port: the Windows
        /// stack's own description (as DoComRefresh names it), and any other stack's port that names
        /// Bluetooth.
        /// </summary>
        private const string BT_CommPortIdentifier = "standard serial over bluetooth link";
        private const string BT_CommPortIdentifier2 = "bluetooth";

        /// <summary>
        /// When set, DoGetCommNames adds each port's protocol after its name in the display list.
        /// </summary>
        private static bool tManagementCommPortsDisplayProtocol = false;

        #endregion COM Port Names
    }
}
