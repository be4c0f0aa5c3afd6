/*
 * Holds a two-state setting whose value is either set directly or read from a line of text. A line
 * counts only if it contains the title (or a parsing string), and then the first entry of Values
 * found in it decides the state by its index. A direct set or a successful parse marks the setting
 * valid and detected. An "N/A" line marks it detected but not valid and restores the default.
 * ParamValueStr turns the state back into Values text.
 */
namespace DeviceMan
{
    public abstract class SettingsManager_ToggleSwitchParam : SettingsManager_BaseParam
    {
        /// <summary>
        /// Both flags start false and are raised only by the ParamValue setter or by ParseValue.
        /// </summary>
        private bool paramValid = false;
        private bool paramDetected = false;
        private bool paramValue;

        // Constructors
        public SettingsManager_ToggleSwitchParam() : base() { paramValue = (DefaultValue != 0.0M); }

        // Common Constant Properties
        public abstract string[] Values { get; }
        /// <summary>
        /// The constant range is 0 to 1 in steps of 1 with no decimals, so the numeric view is
        /// always 0 (off) or 1 (on).
        /// </summary>
        public override bool IsHex { get { return false; } }
        public override decimal MinimumValue { get { return 0.0M; } }
        public override decimal MaximumValue { get { return 1.0M; } }
        public override decimal DefaultValue { get { return 0.0M; } }
        public override decimal IncrementValue { get { return 1.0M; } }
        public override int DecimalPlaces { get { return 0; } }

        // Common Mutable Properties
        public override bool ParamValid { get { return paramValid; } }
        public override bool ParamDetected { get { return paramDetected; } }
        public bool ParamValue
        {
            get { return paramValue; }
            set
            {
                paramValue = value;
                paramValid = true;
                paramDetected = true;
            }
        }

        // Common Functions
        public override string Command(decimal AValue) { return string.Empty; }
        public override string Command(string AValue) { return string.Empty; }

        public override string[] ParsingValues { get { return null; } }
        public override string[] ParsingStrings { get { return null; } }
        public override string[] ParsingUnits { get { return null; } }

        public override void ParseValue(string AString)
        {
            try
            {
                if ((AString != null) && (AString.Length > 0))
                {
                    // With no parsing strings, which is the case here unless a subclass overrides
                    // them, the title alone is the key that must appear in the line.
                    string[] ParsingStringsTemp = ((ParsingStrings == null) || (ParsingStrings.Length == 0)) ? new string[] { Title } : ParsingStrings;
                    // Index 0 of this array means off and any later index means on.
                    string[] ParsingValuesTemp = ((ParsingValues == null) || (ParsingValues.Length == 0)) ? Values : ParsingValues;
                    for (int i = 0; i < ParsingStringsTemp.Length; i++)
                    {
                        string ParsingStringTemp = ParsingStringsTemp[i];
                        if ((ParsingStringTemp != null) && (ParsingStringTemp.Length > 0) && (AString.Contains(ParsingStringTemp)))
                        {
                            if ((ParsingValuesTemp != null) && (ParsingValuesTemp.Length > 0))
                                for (int j = 0; j < ParsingValuesTemp.Length; j++)
                                {
                                    string ParsingValueTemp = ParsingValuesTemp[j];
                                    // Matching is a case-sensitive substring test, and the first
                                    // hit in array order wins. For example, Values {"Off","On"}
                                    // with "Power: On" gives j=1, so the value is true.
                                    if ((ParsingValueTemp != null) && (ParsingValueTemp.Length > 0) && (AString.Contains(ParsingValueTemp)))
                                    {
                                        paramValue = (j != 0);
                                        paramValid = true;
                                        paramDetected = true;
                                        break;
                                    }
                                }
                            // This runs only if nothing matched here and no earlier call or setter
                            // has already set paramDetected.
                            if (!paramDetected && (AString.Contains("N/A")))
                            {
                                paramValue = (DefaultValue != 0.0M);
                                paramValid = false;
                                paramDetected = true;
                            }
                            // Stops at the first key that produced a result; otherwise the next
                            // parsing string is tried.
                            if (paramDetected)
                                break;
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// With fewer than two Values this returns "N/A" whatever the state.
        /// </summary>
        public string ParamValueStr { get { return (Values.Length >= 2) ? (paramValue ? Values[1] : Values[0]) : "N/A"; } }
    }
}
