/*
 * Declares the callback signatures MainForm uses, mostly void methods taking a single byte,
 * string, buffer, flag or object, plus two classes that each hold several such callbacks as fields
 * in one object.
 */
using System;
using System.Diagnostics.Eventing.Reader;
using System.IO.Ports;
using System.Timers;
using System.Windows.Forms;
using System.Xml.Schema;
using System.Xml.Serialization;
using Timer = System.Timers.Timer;

namespace DeviceMan;

public partial class MainForm : Form
{
  /// <summary>
  /// The length is passed separately from the array, so a handler should not assume it equals
  /// RecBytes.Length.
  /// </summary>
  public delegate void ApplicationProgrammingDataReceivedDelegate(byte[] RecBytes, int ALength);

  public delegate void DeviceManager_ByteReceivedEventHandler(byte AByte);

  public delegate void DeviceManager_ConnectionEventHandler(bool IsConnected);

  public delegate void DeviceManager_DataReceivedEventHandler(string AString);

  public delegate void DeviceManager_DateTimeCorrectEventHandler(bool IsCorrect);

  public delegate void DeviceManager_LowLevelDataReceivedEventHandler(byte[] ABuffer);

  public delegate void DeviceManager_SystemTimerEventHandler();

  public delegate void DeviceManager_UpdateDiagsEventHandler(object AObject);

  public delegate void DeviceManager_UpdateParamsEventHandler(bool F_ShowWarnings);

  /// <summary>
  /// Both arguments are raw IntPtr values, and nothing here says what they point to.
  /// </summary>
  public delegate void MainFormDeviceConnectionDelegate(IntPtr DevData, IntPtr DevMessage);

  /// <summary>
  /// The delegate fields start as null, so each must be checked before it is invoked.
  /// </summary>
  public class tCombinedDataReceivedEvent
  {
    public DeviceManager_DataReceivedEventHandler DataReceivedEvent;
    public DeviceManager_LowLevelDataReceivedEventHandler LowLevelDataReceivedEvent;
  }

  public class tLiveDiagsCombinedEvent
  {
    public Action<tLiveDiagsSettings> SettingsChangedEvent;
    public DeviceManager_ByteReceivedEventHandler ByteReceivedEvent;
    public DeviceManager_DataReceivedEventHandler DataReceivedEvent;
    public DeviceManager_LowLevelDataReceivedEventHandler LowLevelDataReceivedEvent;
  }
}
