using System;

namespace DeviceMan
{
    /// <summary>
    /// One reader setting. It knows its title, the range the settings controls offer, how to
    /// build the command string that sets it and how to read it back from a reply line. Each
    /// family (int, hex, choice, text, toggle switch) keeps its own typed ParamValue.
    /// </summary>
    public abstract class SettingsManager_BaseParam
    {
        // Common Constant Properties
        public abstract string Title { get; }
        public virtual bool IsHex { get { return false; } }
        public abstract decimal MinimumValue { get; }
        public abstract decimal MaximumValue { get; }
        public abstract decimal DefaultValue { get; }
        public virtual decimal IncrementValue { get { return 1.0M; } }
        public virtual int DecimalPlaces { get { return 0; } }

        // Common Mutable Properties
        /// <summary>
        /// True when the value held represents the device's actual setting.
        /// </summary>
        public abstract bool ParamValid { get; }
        /// <summary>
        /// True once the reader has answered for this setting, even with a value that is not
        /// valid (for example "N/A").
        /// </summary>
        public abstract bool ParamDetected { get; }

        // Common Functions
        /// <summary>
        /// Each family builds its command from its own value type; the other two overloads
        /// return this empty string, which means there is nothing to send.
        /// </summary>
        public virtual string Command(decimal AValue) { return string.Empty; }
        public virtual string Command(string AValue) { return string.Empty; }
        public virtual string Command(bool AValue) { return string.Empty; }

        /// <summary>
        /// The labels that mark this setting's line in a reply, the value texts and the unit texts
        /// that may follow the value. Null means none: the title is then used as the only label
        /// and the display values as the value texts.
        /// </summary>
        public virtual string[] ParsingValues { get { return null; } }
        public virtual string[] ParsingStrings { get { return null; } }
        public virtual string[] ParsingUnits { get { return null; } }

        /// <summary>
        /// Reads the setting from one reply line; a line that is not about this setting leaves it
        /// unchanged.
        /// </summary>
        public abstract void ParseValue(string AString);

        /// <summary>
        /// Reads a number setting (int, hex) from one reply line. After the first label found, an
        /// "N/A" reply calls OnNotAvailable; otherwise the first word left once a unit is cut off
        /// goes to TryTakeWord, and a word it does not take leaves the value as it was and the
        /// next label is tried.
        /// </summary>
        protected void DoParseNumber(string AString, Func<string, bool> TryTakeWord, Action OnNotAvailable)
        {
            // Exceptions from the overridden lists are swallowed, so the value is left as it was.
            try
            {
                if ((AString != null) && (AString.Length > 0))
                {
                    // With no label list, the title is used as the only label.
                    string[] ParsingStringsTemp = ((ParsingStrings == null) || (ParsingStrings.Length == 0)) ? new string[] { Title } : ParsingStrings;
                    for (int i = 0; i < ParsingStringsTemp.Length; i++)
                    {
                        string ParsingStringTemp = ParsingStringsTemp[i];
                        if ((ParsingStringTemp != null) && (ParsingStringTemp.Length > 0) && (AString.Contains(ParsingStringTemp)))
                        {
                            // Only the text after the label holds the value, for example " 24 Hrs".
                            string AValueStr = AString.Substring(AString.IndexOf(ParsingStringTemp) + ParsingStringTemp.Length);
                            // An "N/A" reply is treated as detected but not valid.
                            if (AValueStr.Contains("N/A"))
                            {
                                OnNotAvailable();
                                break;
                            }
                            // Only the first unit found is cut off, so a unit must be listed
                            // before a shorter one it starts with ("Hrs" before "Hr").
                            if (ParsingUnits != null)
                                foreach (string AUnit in ParsingUnits)
                                    if ((AUnit != null) && (AUnit.Length > 0) && (AValueStr.Contains(AUnit)))
                                    {
                                        AValueStr = AValueStr.Replace(AUnit, " ");
                                        break;
                                    }
                            string[] AWords = AValueStr.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                            if ((AWords.Length > 0) && TryTakeWord(AWords[0]))
                                break;
                        }
                    }
                }
            }
            catch { }
        }
    }
}
