// ReaderSim: what the readers that report their settings as labelled lines have in common (not the
// maker's firmware): each setting has a command prefix followed by its value ("RBV5", "RRFS",
// "EGT1") and a line "  <Label>: <value> [unit]" in the full status report, which the program's
// settings classes read by label (SettingsManager_*Param.ParseValue).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ReaderSim
{
    public abstract class tSimStatusReader : tSimReader
    {
        /// <summary>
        /// One setting: a number in a range (with the unit the report shows, decimal or hex), or
        /// one of Choices (the command takes its index, or Codes[index] when the choices have
        /// letters of their own).
        /// </summary>
        protected class tItem
        {
            public string Prefix;
            public string Label;
            public string[] Choices;
            public string[] Codes;
            public int Min, Max;
            public string Unit;
            public bool F_Hex;
            public int Default;
            public int Value;

            public string ValueStr => (Choices != null) ? Choices[Value] :
                (F_Hex ? Value.ToString("X2") : Value.ToString(CultureInfo.InvariantCulture)) + ((Unit != null) ? " " + Unit : "");

            public bool TrySet(string AArgument)
            {
                int AValue;
                if (Choices != null)
                {
                    AValue = (Codes != null) ? Array.IndexOf(Codes, AArgument) :
                        (int.TryParse(AArgument, NumberStyles.None, CultureInfo.InvariantCulture, out int i) && (i < Choices.Length)) ? i : -1;
                    if (AValue < 0) return false;
                }
                else if (!int.TryParse(AArgument, F_Hex ? NumberStyles.AllowHexSpecifier : NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out AValue) ||
                         (AValue < Min) || (AValue > Max)) return false;
                Value = AValue;
                return true;
            }
        }

        protected static tItem Number(string APrefix, string ALabel, int AMin, int AMax, int ADefault, string AUnit = null) =>
            new tItem { Prefix = APrefix, Label = ALabel, Min = AMin, Max = AMax, Default = ADefault, Unit = AUnit };
        protected static tItem Hex(string APrefix, string ALabel, int AMin, int AMax, int ADefault) =>
            new tItem { Prefix = APrefix, Label = ALabel, Min = AMin, Max = AMax, Default = ADefault, F_Hex = true };
        protected static tItem Choice(string APrefix, string ALabel, int ADefault, params string[] AChoices) =>
            new tItem { Prefix = APrefix, Label = ALabel, Default = ADefault, Choices = AChoices };
        protected static tItem Coded(string APrefix, string ALabel, int ADefault, string[] ACodes, params string[] AChoices) =>
            new tItem { Prefix = APrefix, Label = ALabel, Default = ADefault, Codes = ACodes, Choices = AChoices };
        protected static tItem Toggle(string APrefix, string ALabel, bool ADefault) => Choice(APrefix, ALabel, ADefault ? 1 : 0, "Disabled", "Enabled");

        protected List<tItem> Items = new List<tItem>();

        /// <summary>
        /// The prefix of the reader's own messages ("INF: ").
        /// </summary>
        protected virtual string MessagePrefix => "INF: ";

        /// <summary>
        /// The answer to a setting's command: its label and new value, as the report lists it.
        /// </summary>
        protected virtual string SetReply(tItem AItem) => MessagePrefix + AItem.Label + " " + AItem.ValueStr;

        protected void DoResetItems() { foreach (tItem AItem in Items) AItem.Value = AItem.Default; }

        protected tItem Item(string APrefix) => Items.First(x => x.Prefix.Equals(APrefix));

        protected void DoReportItems() { foreach (tItem AItem in Items) SendLine("  " + AItem.Label + " " + AItem.ValueStr); }

        /// <summary>
        /// A setting's command: sets it and answers with its new value, or with an error when the
        /// value is not one it takes. False when no setting has that prefix.
        /// </summary>
        protected bool DoSetItem(string ALine)
        {
            tItem AItem = Items.Where(x => ALine.StartsWith(x.Prefix, StringComparison.Ordinal)).OrderByDescending(x => x.Prefix.Length).FirstOrDefault();
            if (AItem == null) return false;
            if (AItem.TrySet(ALine.Substring(AItem.Prefix.Length).Trim())) SendLine(SetReply(AItem));
            else SendLine(MessagePrefix + "Invalid Value " + ALine);
            return true;
        }

        /// <summary>
        /// The erase asked for and waiting for "Y", and the erases running, a quarter a tick.
        /// </summary>
        private string ErasePending = null;
        private readonly Queue<string> Erases = new Queue<string>();
        private int EraseProgress = 0;

        /// <summary>
        /// The memory an erase command erases, as the reader names it ("Tag Memory").
        /// </summary>
        protected virtual string EraseMemoryName(string ACommand) => "Memory";

        /// <summary>
        /// Empties the memory an erase command names, once its progress has run to the end.
        /// </summary>
        protected virtual void DoErase(string ACommand) { Tags.Clear(); }

        /// <summary>
        /// An erase command asks "Erase ...? (Y/N)" and waits for the answer.
        /// </summary>
        protected void DoAskErase(string ACommand)
        {
            ErasePending = ACommand;
            SendLine(MessagePrefix + "Erase " + EraseMemoryName(ACommand) + "? (Y/N)");
        }

        /// <summary>
        /// The "Y" or "N" line after an erase command: "Y" starts the erase, "N" cancels it. False
        /// when no erase waits for an answer.
        /// </summary>
        protected bool DoConfirmErase(string ALine)
        {
            if ((ErasePending == null) || ((ALine != "Y") && (ALine != "N"))) return false;
            if (ALine == "Y") Erases.Enqueue(ErasePending);
            else SendLine(MessagePrefix + "Erase Cancelled");
            ErasePending = null;
            return true;
        }

        /// <summary>
        /// The "Y" or "N" line after an erase command, or "SDT<yyyy-MM-dd,HH:mm:ss>", which sets
        /// the clock. False when the line is neither.
        /// </summary>
        protected bool DoSetClockOrConfirmErase(string ALine)
        {
            if (DoConfirmErase(ALine)) return true;
            if (!ALine.StartsWith("SDT")) return false;
            if (DateTime.TryParseExact(ALine.Substring(3), "yyyy-MM-dd,HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime ADateTime))
            {
                ClockOffset = ADateTime - DateTime.Now;
                SendLine(MessagePrefix + "Date/Time Set");
            }
            else SendLine(MessagePrefix + "Invalid Value " + ALine);
            return true;
        }

        /// <summary>
        /// Called every tick: the running erase goes on by a quarter, reporting its progress in
        /// percent, and ends with "... Erase Complete".
        /// </summary>
        protected void DoEraseTick()
        {
            if (Erases.Count == 0) return;
            string AMemory = EraseMemoryName(Erases.Peek());
            EraseProgress += 25;
            if (EraseProgress < 100)
            {
                SendLine(MessagePrefix + "Erasing " + AMemory + " " + EraseProgress.ToString(CultureInfo.InvariantCulture) + "%");
                return;
            }
            DoErase(Erases.Dequeue());
            EraseProgress = 0;
            SendLine(MessagePrefix + AMemory + " Erase Complete");
        }
    }
}
