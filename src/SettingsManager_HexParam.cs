using System;
using System.Globalization;

namespace DeviceMan
{
    public abstract class SettingsManager_HexParam : SettingsManager_BaseParam
    {
        private bool paramValid = false;
        private bool paramDetected = false;
        private decimal paramValue;

        // Constructors
        public SettingsManager_HexParam() : base() { paramValue = DefaultValue; }

        // Common Constant Properties
        // The range and the default are left to each setting.
        public override bool IsHex { get { return true; } }
        public override decimal IncrementValue { get { return 1.0M; } }
        public override int DecimalPlaces { get { return 0; } }

        // Common Mutable Properties
        public override bool ParamValid { get { return paramValid; } }
        public override bool ParamDetected { get { return paramDetected; } }
        public decimal ParamValue
        {
            get { return paramValue; }
            // Setting the value directly marks it detected, but valid only inside the range, so a
            // value the controls would have to clamp shows the warning.
            set
            {
                paramValue = value;
                paramValid = (value >= MinimumValue) && (value <= MaximumValue);
                paramDetected = true;
            }
        }

        // Common Functions
        // The hex command itself is left to each setting.
        public override string Command(string AValue) { return string.Empty; }
        public override string Command(bool AValue) { return string.Empty; }

        public override string[] ParsingValues { get { return null; } }
        public override string[] ParsingStrings { get { return null; } }
        public override string[] ParsingUnits { get { return null; } }

        public override void ParseValue(string AString)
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
                            // Only the text after the label holds the value, for example " 1F".
                            string AValueStr = AString.Substring(AString.IndexOf(ParsingStringTemp) + ParsingStringTemp.Length);
                            // An "N/A" reply is treated as detected but not valid, and the value
                            // goes back to the default.
                            if (AValueStr.Contains("N/A"))
                            {
                                paramValue = DefaultValue;
                                paramValid = false;
                                paramDetected = true;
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
                            // The first word left must be the hex number, with or without "0x";
                            // otherwise the value is left as it was and the next label is tried.
                            string[] AWords = AValueStr.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                            long AValue;
                            if ((AWords.Length > 0) && long.TryParse(AWords[0].StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? AWords[0].Substring(2) : AWords[0], NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out AValue))
                            {
                                ParamValue = AValue;
                                break;
                            }
                        }
                    }
                }
            }
            catch { }
        }
    }
}
