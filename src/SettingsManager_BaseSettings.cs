using System.Collections.Generic;
using System.Linq;

namespace DeviceMan
{
    /// <summary>
    /// What a device's settings share: the parameters its report lines are matched against,
    /// which decide the Detected and Valid results, and the error message derived from them.
    /// ADeviceName names the device in the messages; a device reached as an attached one is
    /// "Attached ..." when it does not answer.
    /// </summary>
    public abstract class SettingsManager_BaseSettings
    {
        private readonly string DeviceName;
        private readonly bool IsAttached;
        protected List<SettingsManager_BaseParam> ParamsList;

        protected SettingsManager_BaseSettings(string ADeviceName, bool IsAttached)
        {
            DeviceName = ADeviceName;
            this.IsAttached = IsAttached;
        }

        /// <summary>
        /// This is set as soon as a read starts, whatever its outcome.
        /// </summary>
        public bool SettingsChecked = false;
        public bool AllDetected => ParamsList.All(x => x.ParamDetected);
        public bool AnyDetected => ParamsList.Any(x => x.ParamDetected);
        public bool AllValid => ParamsList.All(x => x.ParamValid);
        public virtual void ParseValue(string AString) { foreach (SettingsManager_BaseParam x in ParamsList) x.ParseValue(AString); }
        private string errorMessage = string.Empty;
        public string ErrorMessage
        {
            get
            {
                // An explicit error message, such as an exception or a cancellation, wins;
                // otherwise the checks run from no parameter detected, to some missing, to some
                // reported not available.
                if (errorMessage.Length > 0) return errorMessage;
                if (!AnyDetected) return (IsAttached ? "Attached " : "") + DeviceName + " not responding.";
                if (!AllDetected) return "Connected " + DeviceName + " firmware version is outdated or not supported by Velnoria Device Manager.";
                if (!AllValid) return "Some " + DeviceName + " settings were reported not available.";
                return "Unknown error.";
            }
            set { errorMessage = value; }
        }
    }
}
