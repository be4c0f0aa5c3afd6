using System;

namespace DeviceMan
    {
    /// <summary>
    /// One line of the "present firmware" list handed to FFirmwareUpdate: the firmware the
    /// connected device reports, and whether it matches the newest known update (null when that is
    /// not known).
    /// </summary>
    public class tPresentFirmwareListItem
        {
        public string Firmware = string.Empty;
        public bool? UpToDate = null;
        }
    }
