// ReaderSim: stand-in of the Pocket reader (not the maker's firmware). It has no command line but a
// menu, as SettingsManager_Pocket.cs and MainForm.SendReceive.Export.cs, MainForm.Download.cs,
// MainForm.Erase.DownloadColumns.Bluetooth.cs drive it: ESC wakes it, CR lists the menu with
// the settings' values in one column ("  Memory:            enabled" ...), 'm', 'b' and 't'
// toggle a setting and answer with its line ("  Memory: enabled"), 'd' downloads the memory
// ending with "Done", 'e' then 'y' erases it ("DELETING... Done"), both answered
// "  Memory: disabled" with the memory off, and 'x' leaves the download or erase, or the menu.
using System;
using System.Globalization;

namespace ReaderSim
{
    public class tSimPocket : tSimReader
    {
        private enum tState { Asleep, Awake, Menu, EraseQuestion, Finished }

        private tState State = tState.Asleep;
        private bool F_Memory = true, F_BioTherm = true, F_StoreTemperature = false;

        public tSimPocket() { DoSeedTags(); }

        public override void OnConnected()
        {
            base.OnConnected();
            State = tState.Asleep;
        }

        private void DoListMenu()
        {
            SendLine("Pocket Reader Menu");
            // The values stand in one column: "  Memory: enabled" comes only as the answer to 'm'.
            SendLine("  Memory:            " + OnOff(F_Memory));
            SendLine("  BioTherm:          " + OnOff(F_BioTherm));
            SendLine("  Store Temperature: " + OnOff(F_StoreTemperature));
            SendLine("d-Download e-Erase m/b/t-Toggle x-Exit");
            State = tState.Menu;
        }

        private static string OnOff(bool AValue) => AValue ? "enabled" : "disabled";

        public override void OnByte(byte AByte)
        {
            char AKey = (char)AByte;
            if (AByte == 27) { if (State == tState.Asleep) State = tState.Awake; return; }
            switch (State)
            {
                case tState.Awake:
                    if (AByte == 13) DoListMenu();
                    return;
                case tState.Menu:
                    switch (AKey)
                    {
                        case '\r': DoListMenu(); return;
                        case 'm': F_Memory = !F_Memory; SendLine("  Memory: " + OnOff(F_Memory)); return;
                        case 'b': F_BioTherm = !F_BioTherm; SendLine("  BioTherm: " + OnOff(F_BioTherm)); return;
                        case 't': F_StoreTemperature = !F_StoreTemperature; SendLine("  Store Temperature: " + OnOff(F_StoreTemperature)); return;
                        case 'x': SendLine("Bye"); State = tState.Asleep; return;
                        case 'd':
                            // With the memory off it says so.
                            if (!F_Memory) { SendLine("  Memory: disabled"); return; }
                            DoDownload();
                            State = tState.Finished;
                            return;
                        case 'e':
                            if (!F_Memory) { SendLine("  Memory: disabled"); return; }
                            SendLine("Erase memory? y/n");
                            State = tState.EraseQuestion;
                            return;
                    }
                    return;
                case tState.EraseQuestion:
                    if (AKey == 'y')
                    {
                        Tags.Clear();
                        SendLine("DELETING... Done");
                        State = tState.Finished;
                    }
                    else if (AKey == 'n') DoListMenu();
                    return;
                case tState.Finished:
                    // Only 'x' leaves a finished download or erase, back to the menu.
                    if (AKey == 'x') State = tState.Menu;
                    return;
            }
        }

        /// <summary>
        /// One line a tag: record number, date (MM/DD/YYYY), time, decimal tag ID, and the
        /// temperature when the reader stores it and the tag has one.
        /// </summary>
        private void DoDownload()
        {
            int ARecordNumber = 0;
            foreach (tSimTag ATag in Tags)
            {
                ARecordNumber++;
                SendLine(ARecordNumber.ToString("D4") + " " + DateStr(ATag.ScanDateTime, 0) + " " + TimeStr(ATag.ScanDateTime) + " " + ATag.TagIDStr(false) +
                    ((F_StoreTemperature && !double.IsNaN(ATag.Temperature)) ? " " + F1(ATag.Temperature) + " C" : ""));
            }
            SendLine("Done");
        }
    }
}
