using System.Management;
using System.Security;

namespace DeviceMan
{
}
