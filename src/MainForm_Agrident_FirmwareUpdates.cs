/*
 * Finds Agrident-MUX firmware files whose application code matches the connected reader, and
 * offers to install the newest one above the reader's version. GetCompatibleUpdates loads each
 * auto-update file and keeps the matching ones. CheckNewerFirmware narrows that list to higher
 * versions, records FirmwareUpToDate on the reader information, and asks the user before starting
 * the update.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DeviceMan
{
    public partial class MainForm
    {
        //--------------------------------------------------------------------------
        List<TS19> DeviceManager_Agrident_GetCompatibleUpdates()
        {
            // Any exception, from loading a file or from reading reader data, makes the method
            // return an empty list.
            try
            {
                List<TS19> TS19List = new List<TS19>();
                if (Settings_Agrident != null)
                {
                    if (DeviceManager_FirmwareAutoUpdates != null)
                    {
                        foreach (Velnoria_FirmwareAutoUpdateFile UpdateFile in DeviceManager_FirmwareAutoUpdates.Reader_Agrident)
                        {
                            TS19 Ts19 = new TS19();
                            // LoadFromFile reports a problem by returning a non-empty result, so
                            // only files that load with an empty result are considered.
                            if (Ts19.LoadFromFile(UpdateFile.LocalFilePath).Length == 0)
                            {
                                // While the reader AppCode is 0, no file is accepted and the list
                                // stays empty.
                                if (Settings_Agrident.ReaderInformation.AppCode != 0)
                                {
                                    if (Ts19.Application.AppCode == Settings_Agrident.ReaderInformation.AppCode)
                                    {
                                        TS19List.Add(Ts19);
                                    }
                                }
                            }
                        }
                    }
                    return TS19List;
                }
            }
            catch
            {

            }
            // Reached when Settings_Agrident is null or an exception was caught.
            return new List<TS19>();
        }

        bool DeviceManager_Agrident_CheckNewerFirmware()
        {
            try
            {
                if (Settings_Agrident != null)
                {
                    List<TS19> TS19List = DeviceManager_Agrident_GetCompatibleUpdates();
                    if (TS19List.Count > 0)
                    {
                        if (Settings_Agrident.ReaderInformation.AppCode != 0)
                        {
                            // Example: with reader JoinedVersion 6 and files at 5, 7 and 7, the
                            // two 7s remain. MaxVersion is 7, and the first file with that version
                            // is offered.
                            List<TS19> OnlyNewer = TS19List.Where(x => x.Application.AppCode == Settings_Agrident.ReaderInformation.AppCode).Where(x => x.Application.JoinedVersion > Settings_Agrident.ReaderInformation.JoinedVersion).ToList();
                            if (OnlyNewer.Count > 0)
                            {
                                Settings_Agrident.ReaderInformation.FirmwareUpToDate = false;
                                ulong MaxVersion = OnlyNewer.Max(x => x.Application.JoinedVersion);
                                TS19 UpdateTs19 = OnlyNewer.FirstOrDefault(x => x.Application.JoinedVersion == MaxVersion);
                                if (MessageBox.Show("Newer Agrident-MUX Reader firmware version is available:\r\n" + "   " + UpdateTs19.Application.VersionStr + "\r\n\r\nDo you want to update firmware now?", "Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                                {
                                    // Returning true tells the caller that an update was started.
                                    // If the user declines, control falls through to return false.
                                    DeviceManager_Agrident_StartReaderUpdate(UpdateTs19);
                                    return true;
                                }
                            }
                            else
                            {
                                // This is set only when at least one compatible file exists; with
                                // no files, FirmwareUpToDate keeps its previous value.
                                Settings_Agrident.ReaderInformation.FirmwareUpToDate = true;
                            }
                        }
                    }
                }
            }
            catch
            {

            }
            return false;
        }
    }
}
