/*
 * Checks for firmware updates for both the IS1001-MUX reader and its ASB board.
 * GetCompatibleUpdates gathers files from two auto-update lists into one, keeping each file only
 * when its application code matches the corresponding unit. CheckNewerFirmware splits that list
 * again by application code, sets each unit's FirmwareUpToDate flag and offers the newest higher
 * version, reader first. Both methods swallow exceptions and fall back to an empty list or false.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DeviceMan
{
    public partial class MainForm
    {
        //--------------------------------------------------------------------------
        List<TS19> DeviceManager_IS1001MUX_GetCompatibleUpdates()
        {
            try
            {
                List<TS19> TS19List = new List<TS19>();
                if (Settings_IS1001MUX != null)
                {
                    if (DeviceManager_FirmwareAutoUpdates != null)
                    {
                        foreach (Velnoria_FirmwareAutoUpdateFile UpdateFile in DeviceManager_FirmwareAutoUpdates.Reader_IS1001_MUX)
                        {
                            TS19 Ts19 = new TS19();
                            // Files that fail to load, meaning a non-empty result, are dropped.
                            // While the reader AppCode is 0, every reader file is dropped.
                            if (Ts19.LoadFromFile(UpdateFile.LocalFilePath).Length == 0)
                            {
                                if (Settings_IS1001MUX.ReaderInformation.AppCode != 0)
                                {
                                    if (Ts19.Application.AppCode == Settings_IS1001MUX.ReaderInformation.AppCode)
                                    {
                                        TS19List.Add(Ts19);
                                    }
                                }
                            }
                        }
                        // ASB board files are matched against the board's own AppCode and appended
                        // to the same list.
                        foreach (Velnoria_FirmwareAutoUpdateFile UpdateFile in DeviceManager_FirmwareAutoUpdates.Board_IS1001_MUX_ASB)
                        {
                            TS19 Ts19 = new TS19();
                            if (Ts19.LoadFromFile(UpdateFile.LocalFilePath).Length == 0)
                            {
                                if (Settings_IS1001MUX.ASBBoardInformation.AppCode != 0)
                                {
                                    if (Ts19.Application.AppCode == Settings_IS1001MUX.ASBBoardInformation.AppCode)
                                    {
                                        TS19List.Add(Ts19);
                                    }
                                }
                            }
                        }
                    }
                    // A list that is empty here leaves both FirmwareUpToDate flags unchanged in
                    // CheckNewerFirmware.
                    return TS19List;
                }
            }
            catch
            {

            }
            // Reached when Settings_IS1001MUX is null or an exception is caught.
            return new List<TS19>();
        }

        bool DeviceManager_IS1001MUX_CheckNewerFirmware()
        {
            try
            {
                if (Settings_IS1001MUX != null)
                {
                    List<TS19> TS19List = DeviceManager_IS1001MUX_GetCompatibleUpdates();
                    if (TS19List.Count > 0)
                    {
                        if (Settings_IS1001MUX.ReaderInformation.AppCode != 0)
                        {
                            // When FirmwareVersionAvailable is false, the reader is not compared
                            // and its FirmwareUpToDate keeps its previous value.
                            if (Settings_IS1001MUX.ReaderInformation.FirmwareVersionAvailable)
                            {
                                // The AppCode filter separates reader files from board files in
                                // the combined list. Example: with reader JoinedVersion 10 and
                                // reader files at 9, 11 and 12, files 11 and 12 remain, and
                                // version 12 is offered.
                                List<TS19> OnlyNewer = TS19List.Where(x => x.Application.AppCode == Settings_IS1001MUX.ReaderInformation.AppCode).Where(x => x.Application.JoinedVersion > Settings_IS1001MUX.ReaderInformation.JoinedVersion).ToList();
                                if (OnlyNewer.Count > 0)
                                {
                                    Settings_IS1001MUX.ReaderInformation.FirmwareUpToDate = false;
                                    ulong MaxVersion = OnlyNewer.Max(x => x.Application.JoinedVersion);
                                    TS19 UpdateTs19 = OnlyNewer.FirstOrDefault(x => x.Application.JoinedVersion == MaxVersion);
                                    if (MessageBox.Show("Newer IS1001-MUX Reader firmware version is available:\r\n" + "   " + UpdateTs19.Application.VersionStr + "\r\n\r\nDo you want to update firmware now?", "Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                                    {
                                        // Returning here skips the board check. If the user
                                        // declines, control falls through to the board check
                                        // below.
                                        DeviceManager_IS1001MUX_StartReaderUpdate(UpdateTs19);
                                        return true;
                                    }
                                }
                                else
                                {
                                    Settings_IS1001MUX.ReaderInformation.FirmwareUpToDate = true;
                                }
                            }
                        }
                        // Do it again for the ASB Board
                        if (Settings_IS1001MUX.ASBBoardInformation.AppCode != 0)
                        {
                            // The board is checked even when the reader AppCode is 0 or the reader
                            // was already up to date, as long as the combined list is not empty.
                            if (Settings_IS1001MUX.ASBBoardInformation.FirmwareVersionAvailable)
                            {
                                // The same newest-higher-version choice as for the reader,
                                // compared against the board's JoinedVersion.
                                List<TS19> OnlyNewer = TS19List.Where(x => x.Application.AppCode == Settings_IS1001MUX.ASBBoardInformation.AppCode).Where(x => x.Application.JoinedVersion > Settings_IS1001MUX.ASBBoardInformation.JoinedVersion).ToList();
                                if (OnlyNewer.Count > 0)
                                {
                                    Settings_IS1001MUX.ASBBoardInformation.FirmwareUpToDate = false;
                                    ulong MaxVersion = OnlyNewer.Max(x => x.Application.JoinedVersion);
                                    TS19 UpdateTs19 = OnlyNewer.FirstOrDefault(x => x.Application.JoinedVersion == MaxVersion);
                                    if (MessageBox.Show("Newer IS1001-MUX ASB Board firmware version is available:\r\n" + "   " + UpdateTs19.Application.VersionStr + "\r\n\r\nDo you want to update firmware now?", "Firmware Update", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                                    {
                                        // The board image goes to the same
                                        // DeviceManager_IS1001MUX_StartReaderUpdate call as the
                                        // reader image.
                                        DeviceManager_IS1001MUX_StartReaderUpdate(UpdateTs19);
                                        return true;
                                    }
                                }
                                else
                                {
                                    Settings_IS1001MUX.ASBBoardInformation.FirmwareUpToDate = true;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {

            }
            // Returns false when no update was started: nothing was newer, the user declined, data
            // was missing or an exception was caught.
            return false;
        }

    }
}
