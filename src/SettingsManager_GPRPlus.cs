using System;
using System.Threading;
using static DeviceMan.MainForm;

namespace DeviceMan
{
    /// <summary>
    /// Reads and sets a GPR Plus reader's settings. The GPR Plus speaks the HPR Lite's protocol
    /// ("s 4 2\r" sets setting 4 to 2, "sla\r" lists them all, "rfv\r", "rhv\r" and "rdt\r" give
    /// the reader information), so its settings and jobs are those of SettingsManager_HPRLite.
    /// It has no vibration or power saving setting, and its memory is only switched on or off.
    /// </summary>
    public class SettingsManager_GPRPlus
    {
        #region UI and code separator

        /// <summary>
        /// Reader Beeper
        /// </summary>
        public class tReaderBeeper : SettingsManager_HPRLite.tBeeper
        {
            public override string Title => "Reader Beeper:";
        }

        /// <summary>
        /// Memory, the tags read are stored
        /// </summary>
        public class tMemoryEnabled : SettingsManager_ToggleSwitchParam
        {
            public override string Title => "Memory:";
            public override string[] Values => new string[] { "Disabled", "Enabled" };
            public override string Command(bool AValue) => "s 30 " + (AValue ? "1" : "0") + "\r";
            public override string[] ParsingValues => new string[] { "s 30 0", "s 30 1" };
            public override string[] ParsingStrings => new string[] { "s 30 " };
        }

        public class tSettings : SettingsManager_HPRLite.tCommonSettings
        {
            // params
            public tReaderBeeper ReaderBeeper = new tReaderBeeper();
            public tMemoryEnabled MemoryEnabled = new tMemoryEnabled();

            public tSettings() : base("GPR Plus")
            {
                ParamsList.AddRange(new SettingsManager_BaseParam[] { ReaderBeeper, MemoryEnabled });
            }
        }

        /// <summary>
        /// SettingsManager_HPRLite.StartReadingSettingsAsync, into the GPR Plus settings.
        /// </summary>
        public static DeviceManager_DataReceivedEventHandler StartReadingSettingsAsync(CancellationToken ct, Action<byte> OnSendByte, Action<string> OnSendString, Action<bool> OnActiveChanged, Action OnReadDone, Action<bool, bool, bool, tSettings> OnComplete)
        {
            return SettingsManager_HPRLite.DoStartReadingSettingsAsync(new tSettings(), ct, OnSendByte, OnSendString, OnActiveChanged, OnReadDone, OnComplete);
        }

        /// <summary>
        /// SettingsManager_HPRLite.StartSettingDateTimeAsync, naming the GPR Plus.
        /// </summary>
        public static DeviceManager_DataReceivedEventHandler StartSettingDateTimeAsync(CancellationToken ct, DateTime ADateTime, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<bool, string> OnComplete)
        {
            return SettingsManager_HPRLite.DoStartSettingDateTimeAsync("GPR Plus", ct, ADateTime, OnSendString, OnActiveChanged, OnComplete);
        }

        /// <summary>
        /// SettingsManager_HPRLite.StartResettingParametersToDefaultAsync, into the GPR Plus
        /// settings.
        /// </summary>
        public static DeviceManager_DataReceivedEventHandler StartResettingParametersToDefaultAsync(CancellationToken ct, Action<string> OnSendString, Action<bool> OnActiveChanged, Action<string> OnStatus, Action<bool, string> OnComplete)
        {
            return SettingsManager_HPRLite.DoStartResettingParametersToDefaultAsync(new tSettings(), ct, OnSendString, OnActiveChanged, OnStatus, OnComplete);
        }
        #endregion
    }
}
