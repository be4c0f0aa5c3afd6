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
        public abstract override string Command(decimal AValue);

        public override void ParseValue(string AString)
        {
            // The first word left must be the hex number, with or without "0x", for example "1F".
            DoParseNumber(AString, (AWord) =>
            {
                if (!long.TryParse(AWord.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? AWord.Substring(2) : AWord, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out long AValue))
                    return false;
                ParamValue = AValue;
                return true;
            }, () =>
            {
                // The value goes back to the default.
                paramValue = DefaultValue;
                paramValid = false;
                paramDetected = true;
            });
        }
    }
}
