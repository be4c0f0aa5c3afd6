using System;

namespace DeviceMan
    {
    /// <summary>
    /// Device families the settings builders in MainForm_Settings.cs are chosen by.
    /// </summary>
    public enum tDeviceFamily
        {
        ASR650,
        MCReader,
        IS1001,
        ARC308,
        RDRDI1,
        ARC3Plus,
        RCRDRRCHR,
        ARC540
        }
    }
