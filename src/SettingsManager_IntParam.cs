using System.Globalization;

namespace DeviceMan
{
    public abstract class SettingsManager_IntParam : SettingsManager_BaseParam
    {
        private bool paramValid = false;
        private bool paramDetected = false;
        private decimal paramValue;

        // Constructors
        public SettingsManager_IntParam() : base() { paramValue = DefaultValue; }

        // Common Constant Properties
        // The range and the default are left to each setting.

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

        /// <summary>
        /// Sets the value without the range check and marks it both valid and detected. Used where
        /// the caller has already checked the value, or for a value that is only shown.
        /// </summary>
        public decimal ParamValueOverride
        {
            set
            {
                paramValue = value;
                paramValid = true;
                paramDetected = true;
            }
        }

        // Common Functions
        // A setting with no command of its own (sent together with another one) keeps the empty
        // command of SettingsManager_BaseParam.

        public override void ParseValue(string AString)
        {
            // The first word left must be the number.
            DoParseNumber(AString, (AWord) =>
            {
                if (!decimal.TryParse(AWord, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal AValue))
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
