/*
 * Chooses the Settings Manager builder for a device's family and writes the selected parameter
 * definitions to a semicolon-separated file. It also provides the panel factory and sizing that
 * the builders use. CreateSettingsManagerPanel makes a panel with a header and an advanced toggle.
 * Builders then call SetSettingsManagerPanelSize, which recomputes the shared GlobalScaleAdjust
 * and resizes the panel.
 */
using DeviceMan.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.XPath;

namespace DeviceMan
{
    public partial class MainForm : Form
    {
        #region Settings
        #region Settings: Prepare Params for UI
        /// <summary>
        /// Families without a case build nothing. An MCReader whose Bluetooth address is a key of
        /// IS1001MCNodeReceivers gets the multi-node panels; a null or unregistered address gets
        /// the MCReader panels.
        /// </summary>
        private void DoPrepareSettings(int ADeviceNumber, bool F_ResetList)
        {
            switch (DM_DeviceFamilyArray[ADeviceNumber].Family)
            {
                case tDeviceFamily.ASR650:
                    DoPrepareASR650Settings(ADeviceNumber, F_ResetList);
                    break;
                case tDeviceFamily.MCReader:
                    BluetoothAddress? addr = ((tDMDeviceID)DM_DeviceFamilyArray[ADeviceNumber].ID).GetBluetoothAddress();
                    if (addr != null && IS1001MCNodeReceivers.ContainsKey(addr.Value))
                        DoPrepareIS1001MCNodeSettings(ADeviceNumber, F_ResetList);
                    else
                        DoPrepareMCReaderSettings(ADeviceNumber, F_ResetList);
                    break;
                case tDeviceFamily.IS1001:
                    DoPrepareIS1001Settings(ADeviceNumber, F_ResetList);
                    break;
                case tDeviceFamily.ARC308:
                    DoPrepareARC308Settings(ADeviceNumber, F_ResetList);
                    break;
                case tDeviceFamily.RDRDI1:
                    DoPrepareIDI1Settings(ADeviceNumber, F_ResetList);
                    break;
                case tDeviceFamily.ARC3Plus:
                    DoPrepareARC3PlusSettings(ADeviceNumber, F_ResetList);
                    break;
                case tDeviceFamily.RCRDRRCHR:
                    DoPrepareRCRDRRCHRSettings(ADeviceNumber, F_ResetList);
                    break;
                case tDeviceFamily.ARC540:
                    DoPrepareARC540Settings(ADeviceNumber, F_ResetList);
                    break;
            }
        }

        /// <summary>
        /// Overwrites AFilename as Unicode text with an 18-column header, then one row for each
        /// entry of Settings_ArdicParams whose fourth field is exactly "Yes".
        /// </summary>
        private void Settings_ExportAllFeaturesToFile(string AFilename)
        {
            // Open File    
            TextWriter tw = new StreamWriter(AFilename, false, Encoding.Unicode);

            tw.WriteLine("Device Type;Device Version;Parameter Category;Parameter Title;Parameter Description;Parameter Note;Parameter min;Parameter max;Parameter default;Parameter error class;Command (Base64);Command (Hex);Parameter View;PC;UP PreG4.1;UP G4.1 with FM;UP G4.1 all patches;UP G4.1 all patches_10M");

            // Merge both lists agregating selected families and versions and remove duplicates
            List<string[]> CompleteList = new List<string[]>();
            foreach (string[] Infos in Settings_ArdicParams)
            {
                // Fields 0, 1 and 2 index the family, its match and its firmware, and field 4
                // indexes Settings_XMLParams. A non-numeric index makes int.Parse throw and ends
                // the export.
                if (Infos[3] == "Yes")
                {
                    // Each row has 2 device columns, 11 columns from the XML entry and 5 fixed "X"
                    // marks, matching the 18 header columns. The Base64 column encodes the ASCII
                    // bytes of entry 9, so the text "A5" becomes "QTU="; the Hex column repeats
                    // the text as stored.
                    CompleteList.Add(new string[]
                                       {
                                       DM_DeviceFamilyArray[int.Parse(Infos[0])].FamilyDescription + " " + DM_DeviceFamilyArray[int.Parse(Infos[0])].Matches[int.Parse(Infos[1])],
                                       DM_DeviceFamilyArray[int.Parse(Infos[0])].Firmwares[int.Parse(Infos[2])].SDKName,
                                       Settings_XMLParams[int.Parse(Infos[4])][1],
                                       Settings_XMLParams[int.Parse(Infos[4])][2],
                                       Settings_XMLParams[int.Parse(Infos[4])][3],
                                       Settings_XMLParams[int.Parse(Infos[4])][4],
                                       Settings_XMLParams[int.Parse(Infos[4])][5],
                                       Settings_XMLParams[int.Parse(Infos[4])][6],
                                       Settings_XMLParams[int.Parse(Infos[4])][7],
                                       Settings_XMLParams[int.Parse(Infos[4])][8],
                                       Convert.ToBase64String(ASCIIEncoding.ASCII.GetBytes(Settings_XMLParams[int.Parse(Infos[4])][9])),
                                       Settings_XMLParams[int.Parse(Infos[4])][9],
                                       Settings_XMLParams[int.Parse(Infos[4])][10],
                                       "X",
                                       "X",
                                       "X",
                                       "X",
                                       "X"
                                       });
                }
            }

            // Create csv List with features grouped by Device
            var GroupedSettingsArdicParams = CompleteList.GroupBy(d => new { FamilyAndMatch = (d[0]) });
            // GroupBy keeps the first-appearance order of each device type and of the rows inside
            // it, so flattening puts the rows of one device together. Fields are joined unescaped,
            // so a semicolon inside a field adds a column.
            var csvList = GroupedSettingsArdicParams.SelectMany(feature => feature.Select(d => String.Join(";", d)));

            foreach (string line in csvList)
            {
                tw.WriteLine(line);
            }

            // Close File
            tw.Close();
        }
        #endregion

        #region Settings: Viewers
        /// <summary>
        /// Panel and toggle widths use GlobalScaleAdjust as it stands before the caller runs
        /// SetSettingsManagerPanelSize. ALblSectionHeader and AGptSectionHeader are fields
        /// overwritten on each call, so they refer only to the newest header.
        /// </summary>
        private Panel CreateSettingsManagerPanel(string AName, string ATitle, int APanelSpace, out SettingsManager_Layouts.AppParamAdvancedButton AAdvancedToggle)
        {
            // Create panel
            Panel Panel = new Panel() { Anchor = AnchorStyles.Top | AnchorStyles.Left, AutoSize = false, AutoSizeMode = AutoSizeMode.GrowAndShrink, Width = 397 + GlobalScaleAdjust, Height = 32 };
            Panel.Name = AName;

            // Create Label
            ALblSectionHeader = new Label() { AutoSize = true, ForeColor = Color.FromArgb(254, 85, 38), TextAlign = ContentAlignment.MiddleLeft, Left = 2, Top = 3, Text = ATitle, UseMnemonic = false };
            // Header height is the label's preferred height plus its vertical margin.
            AGptSectionHeader = new GlobalPanelTimer() { Name = "AGptSectionHeader", Font = ALblSectionHeader.Font, Height = ALblSectionHeader.PreferredSize.Height + ALblSectionHeader.Margin.Vertical };
            AGptSectionHeader.Controls.Add(ALblSectionHeader);

            // Create Toggle
            AAdvancedToggle = new SettingsManager_Layouts.AppParamAdvancedButton() { Width = 198 + GlobalScaleAdjust, TextAlign = ContentAlignment.MiddleRight };

            Panel.Controls.Add(AGptSectionHeader);
            Panel.Controls.Add(AAdvancedToggle);

            return Panel;
        }

        private void SetSettingsManagerPanelSize(Panel AParentPanel)
        {
            // With x = (int)(PreferredScreenFontSize / MMPixelSizex100 * 10), the value is max((x
            // - 389) / 2, x - 337). Example: x = 400 gives max(5, 63) = 63, so the panel width
            // becomes 375 + 126 = 501. For x of 287 or more the second term is the larger one.
            GlobalScaleAdjust = (int)Math.Max(((int)(AF.PreferredScreenFontSize / AF.MMPixelSizex100 * 10) - 389) / 2, ((int)(AF.PreferredScreenFontSize / AF.MMPixelSizex100 * 10) - 337));

            AParentPanel.Margin = new Padding(4, 12, 4, 0);
            AParentPanel.Padding = new Padding(0);

            AParentPanel.Width = 375 + (2 * GlobalScaleAdjust);
            // Height is reset to 52 whatever the panel holds.
            AParentPanel.Height = 52;
        }

        /// <summary>
        /// Adds a title-only panel to the Settings Manager tab and stores it in the tab's Tag as
        /// the viewer panel. This method leaves the tab hidden.
        /// </summary>
        private void CreateSettingsManagerPanel_Title(string ATitle)
        {
            Panel ParentPanel = CreateSettingsManagerPanel("PanelTitle", ATitle, 1, out var AdvancedToggle);

            SetSettingsManagerPanelSize(ParentPanel);
            AdvancedToggle.Visible = false;

            TabPage_DeviceControl_SettingsManager.Visible = false;
            TabPage_DeviceControl_SettingsManager.Controls.Add(ParentPanel);

            TabPage_DeviceControl_SettingsManager.Tag = new SettingsManager_Layouts.AppTabPageData(TabPage_DeviceControl_SettingsManager) { tabPageParamViewerPanel = ParentPanel };
        }

        /// <summary>
        /// Does the same for the MCReader Exciter tab, with the panel named PanelTitle1.
        /// </summary>
        private void CreateSettingsManagerPanel_Title2(string ATitle)
        {
            Panel ParentPanel = CreateSettingsManagerPanel("PanelTitle1", ATitle, 1, out var AdvancedToggle);

            SetSettingsManagerPanelSize(ParentPanel);
            AdvancedToggle.Visible = false;

            TabPage_DeviceControl_MCReaderExciter.Visible = false;
            TabPage_DeviceControl_MCReaderExciter.Controls.Add(ParentPanel);

            TabPage_DeviceControl_MCReaderExciter.Tag = new SettingsManager_Layouts.AppTabPageData(TabPage_DeviceControl_MCReaderExciter) { tabPageParamViewerPanel = ParentPanel };
        }

        /// <summary>
        /// Adds a status panel with "-" placeholders to the Settings Manager tab. Unlike the title
        /// methods, it sets no Tag. For ASR650 the serial number control gets VisibleDisable set to
        /// false.
        /// </summary>
        private void CreateEmptyFirmwareVersion(tDeviceFamily ADeviceFamily)
        {
            var ParentPanel = CreateSettingsManagerPanel("paramPanelFirmwareVersion", Settings_UI_FirmwareVersionTitle, 1, out var AdvancedToggle);

            #region Device Status
            var SerialNumberParam = new SettingsManager_Layouts.StatusParameter("Serial Number", "-");
            var FirmwareVersionParam = new SettingsManager_Layouts.StatusParameter(Settings_UI_FirmwareVersionTitle, "-");
            #endregion

            switch (ADeviceFamily)
            {
                case tDeviceFamily.ASR650:
                    SerialNumberParam.VisibleDisable = false;
                    break;
                
                default:
                    break;
            }

            SetSettingsManagerPanelSize(ParentPanel);
            AdvancedToggle.Visible = false;

            ParentPanel.Controls.Add(SerialNumberParam);
            ParentPanel.Controls.Add(FirmwareVersionParam);

            TabPage_DeviceControl_SettingsManager.Visible = false;
            TabPage_DeviceControl_SettingsManager.Controls.Add(ParentPanel);
        }
        #endregion
        #endregion
    }
}
