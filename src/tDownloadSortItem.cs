using System;

namespace DeviceMan
    {
    /// <summary>
    /// Sort order of the tag list, picked in the grid's context menu
    /// (MainForm.Fields.EventHandlers.cs) and applied in MainForm.SendReceive.Export.cs
    /// DoGetSortedDownloadRows.
    /// </summary>
    public class tDownloadSortItem
        {
        public enum SortItem
            {
            SI_NONE,
            SI_ID,
            SI_ScanDateTime,
            SI_DownloadDateTime,
            SI_IsDuplicate,
            SI_FileName
            }
        }
    }
