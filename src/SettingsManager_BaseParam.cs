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
        public abstract bool IsHex { get; }
        public abstract decimal MinimumValue { get; }
        public abstract decimal MaximumValue { get; }
        public abstract decimal DefaultValue { get; }
        public abstract decimal IncrementValue { get; }
        public abstract int DecimalPlaces { get; }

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
        /// return an empty string, which means there is nothing to send.
        /// </summary>
        public abstract string Command(decimal AValue);
        public abstract string Command(string AValue);
        public abstract string Command(bool AValue);

        /// <summary>
        /// The labels that mark this setting's line in a reply, the value texts and the unit texts
        /// that may follow the value. Null means none: the title is then used as the only label
        /// and the display values as the value texts.
        /// </summary>
        public abstract string[] ParsingValues { get; }
        public abstract string[] ParsingStrings { get; }
        public abstract string[] ParsingUnits { get; }

        /// <summary>
        /// Reads the setting from one reply line; a line that is not about this setting leaves it
        /// unchanged.
        /// </summary>
        public abstract void ParseValue(string AString);
    }
}
