using System.Collections.Generic;

namespace DeviceMan
{
    public partial class MainForm
    {
        #region tDeviceControl_HPRPlus elements

        private DeviceManager_ConnectionEventHandler DeviceManager_HPRPlus_ConnectionEvent;
        private DeviceManager_DataReceivedEventHandler DeviceManager_HPRPlus_DataReceivedEvent;
        private DeviceManager_UpdateParamsEventHandler DeviceManager_HPRPlus_UpdateParamsEvent;

        #endregion

        #region Device Control elements

        private System.Windows.Forms.TabControl tabControlDeviceControlHPRPlus;
        private System.Windows.Forms.Panel panelDeviceControlHPRPlusReader;
        private System.Windows.Forms.Panel panelDeviceControlHPRPlusAntenna;
        private System.Windows.Forms.Panel panelDeviceControlHPRPlusComm;
        private System.Windows.Forms.Panel panelDeviceControlHPRPlusMemory;
        private System.Windows.Forms.Panel panelDeviceControlHPRPlusReports;
        #endregion

        #region DeviceManager elements
        private List<System.Windows.Forms.CheckBox> DeviceControlAccordionControls_HPRPlus;
		private tDeviceControlAccordion DeviceControlAccordion_HPRPlus;
		private SettingsManager_HPRPlus.tSettings Settings_HPRPlus;

        private bool IsConnected => (Settings_HPRPlus != null) && (Settings_HPRPlus.IsConnected);
        #endregion
    }
}
