/*
 * Two plain holders whose constructors copy their arguments into public fields without checks: one
 * ties two match strings to a command text, the other ties a control to an action.
 */
using System;
using System.Management;
using System.Windows.Forms;

namespace DeviceMan;

public class tDeviceManagerAutoSendCommand
{
  public string ContainsStr;
  public string EqualsStr;
  public string SendCommand;

  /// <summary>
  /// Parameters come in the order equals, contains, command, which is not the order the fields are
  /// declared in.
  /// </summary>
  public tDeviceManagerAutoSendCommand(string AEqualsStr, string AContainsStr, string ASendCommand)
  {
    EqualsStr = AEqualsStr;
    ContainsStr = AContainsStr;
    SendCommand = ASendCommand;
  }
}

public class tDeviceControlCommand
{
  public Action Action;
  public Control Control;

  public tDeviceControlCommand(Control AControl, Action AAction)
  {
    Control = AControl;
    Action = AAction;
  }
}
