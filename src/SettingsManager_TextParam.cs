namespace DeviceMan
{
    public abstract class SettingsManager_TextParam : SettingsManager_BaseParam
    {
        private bool paramValid = false;
        private bool paramDetected = false;
        // MainForm reads the text directly.
        internal string paramValue = string.Empty;

        // Constructors
        public SettingsManager_TextParam() : base() { }

        // Common Constant Properties
        // A text has no numeric range; these only satisfy the numeric controls.
        public override decimal MinimumValue { get { return 0.0M; } }
        public override decimal MaximumValue { get { return 0.0M; } }
        public override decimal DefaultValue { get { return 0.0M; } }
        public override decimal IncrementValue { get { return 0.0M; } }

        // Common Mutable Properties
        public override bool ParamValid { get { return paramValid; } }
        public override bool ParamDetected { get { return paramDetected; } }
        public string ParamValue
        {
            get { return paramValue; }
            // Setting the value directly marks it both valid and detected.
            set
            {
                paramValue = value;
                paramValid = true;
                paramDetected = true;
            }
        }

        // Common Functions
        // The text command itself is left to each setting; an empty command means it is only read.
        public abstract override string Command(string AValue);

        public override void ParseValue(string AString)
        {
            // Exceptions from the overridden lists are swallowed, so the text is left as it was.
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
                            // The whole rest of the line after the label is the text, trimmed.
                            string AValueStr = AString.Substring(AString.IndexOf(ParsingStringTemp) + ParsingStringTemp.Length).Trim();
                            // An "N/A" reply is treated as detected but not valid, and the text is
                            // cleared.
                            if (AValueStr.Equals("N/A"))
                            {
                                paramValue = string.Empty;
                                paramValid = false;
                                paramDetected = true;
                            }
                            else ParamValue = AValueStr;
                            break;
                        }
                    }
                }
            }
            catch { }
        }
    }
}
