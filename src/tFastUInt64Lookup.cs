using System;
using System.Collections.Generic;

namespace DeviceMan
    {
    /// <summary>
    /// Set of 64-bit values looked up in constant time; the download list keeps the IDs of the tags
    /// already in the list here to mark duplicates (MainForm.Download.cs).
    /// </summary>
    public class tFastUInt64Lookup
        {
        private HashSet<UInt64> Values = new HashSet<UInt64>();

        /// <summary>
        /// True if AValue was in the set before the call. F_Add puts a value that was not there
        /// into the set; false only looks.
        /// </summary>
        public bool LookupValue(UInt64 AValue, bool F_Add)
            {
            if (Values.Contains(AValue))
                {
                return true;
                }
            if (F_Add)
                {
                Values.Add(AValue);
                }
            return false;
            }

        /// <summary>
        /// Empties the set.
        /// </summary>
        public void ResetLookup()
            {
            Values.Clear();
            }
        }
    }
