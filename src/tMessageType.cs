using System;

namespace DeviceMan
    {
    /// <summary>
    /// Wording of the "set reader date/time" prompt (MainForm.DeviceManager.cs
    /// DeviceManager_AskUserSetDateTime). MTShort is the plain question asked from a panel button;
    /// MTLong is passed after a settings read found the reader clock off by more than a minute, and
    /// is the warning that the present date/time appears to be incorrect.
    /// </summary>
    public enum tMessageType
        {
        MTShort,
        MTLong,
        Warning = MTLong
        }
    }
