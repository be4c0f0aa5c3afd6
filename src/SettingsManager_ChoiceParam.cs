namespace DeviceMan
{
    public abstract class SettingsManager_ChoiceParam : SettingsManager_BaseParam
    {
        private bool paramValid = false;
        private bool paramDetected = false;
        // The index of the chosen value and the highest index; MainForm reads both directly.
        internal decimal paramValue;
        internal decimal paramValueMax { get { return (Values != null) ? Values.Length - 1 : 0; } }

        // Constructors
        public SettingsManager_ChoiceParam() : base() { paramValue = DefaultValue; }

        // Common Constant Properties
        /// <summary>
        /// The display texts, in the order of the indexes the reader uses.
        /// </summary>
        public abstract string[] Values { get; }
        public override decimal MinimumValue { get { return 0.0M; } }
        public override decimal MaximumValue { get { return paramValueMax; } }
        public override decimal DefaultValue { get { return 0.0M; } }

        // Common Mutable Properties
        public override bool ParamValid { get { return paramValid; } }
        public override bool ParamDetected { get { return paramDetected; } }
        public decimal ParamValue
        {
            get { return paramValue; }
            // Setting the value directly marks it detected, but valid only when it is the index of
            // one of the values.
            set
            {
                paramValue = value;
                paramValid = (value >= MinimumValue) && (value <= MaximumValue);
                paramDetected = true;
            }
        }

        // Common Functions
        // The choice command itself is left to each setting.
        public abstract override string Command(decimal AValue);

        public override void ParseValue(string AString)
        {
            // Exceptions from the overridden lists are swallowed, so the choice is left as it was.
            try
            {
                if ((AString != null) && (AString.Length > 0))
                {
                    // With no label list, the title is used as the only label.
                    string[] ParsingStringsTemp = ((ParsingStrings == null) || (ParsingStrings.Length == 0)) ? new string[] { Title } : ParsingStrings;
                    // With no parsing values, the display values are used for matching, so the
                    // index found is the index of the display value.
                    string[] ParsingValuesTemp = ((ParsingValues == null) || (ParsingValues.Length == 0)) ? Values : ParsingValues;
                    for (int i = 0; i < ParsingStringsTemp.Length; i++)
                    {
                        string ParsingStringTemp = ParsingStringsTemp[i];
                        if ((ParsingStringTemp != null) && (ParsingStringTemp.Length > 0) && (AString.Contains(ParsingStringTemp)))
                        {
                            // Only the text after the label holds the value, for example " Full".
                            string AValueStr = AString.Substring(AString.IndexOf(ParsingStringTemp) + ParsingStringTemp.Length).Trim();
                            int AIndex = -1;
                            if ((ParsingValuesTemp != null) && (ParsingValuesTemp.Length > 0))
                            {
                                // A value equal to the reply wins; otherwise the first value the
                                // reply contains counts, so "FDX + HDX" is not taken for "FDX".
                                AIndex = System.Array.IndexOf(ParsingValuesTemp, AValueStr);
                                if (AIndex < 0)
                                    for (int j = 0; j < ParsingValuesTemp.Length; j++)
                                    {
                                        string ParsingValueTemp = ParsingValuesTemp[j];
                                        if ((ParsingValueTemp != null) && (ParsingValueTemp.Length > 0) && (AValueStr.Contains(ParsingValueTemp)))
                                        {
                                            AIndex = j;
                                            break;
                                        }
                                    }
                            }
                            if (AIndex >= 0)
                            {
                                ParamValue = AIndex;
                                break;
                            }
                            // An "N/A" reply is treated as detected but not valid. The value goes
                            // back to the default.
                            if (AValueStr.Contains("N/A"))
                            {
                                paramValue = DefaultValue;
                                paramValid = false;
                                paramDetected = true;
                                break;
                            }
                            // A value it does not know leaves the choice as it was, and the next
                            // label is tried.
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// The display text of the chosen value, or "N/A" when the index is not one of the values.
        /// </summary>
        public string ParamValueStr { get { return ((Values != null) && (paramValue >= 0) && (paramValue < Values.Length)) ? Values[(int)paramValue] : "N/A"; } }
    }
}
