/*
 * Runs each reader type's settings, clock, reset, erase, file-list and download jobs against
 * scripted fake readers, then checks what each job sent and what it reported. Each job is started
 * through Wait, which passes the job a completion callback and stores the receive handler the job
 * returns in the fake. The fake then answers each send at once by feeding its reply lines into
 * that handler. A command the fake has no answer for gets silence, which is how the not-responding
 * and timeout paths are reached. The binary download test instead answers through the low-level
 * byte handler and decodes the request frames the job writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DeviceMan;
using Xunit;

namespace DeviceMan.Tests
{
  // The settings jobs of the BPR 3001, RS601, Pocket and BioProbe panels, run as MainForm runs
  // them: the job's receive handler is attached, and a fake reader answers what the job sends.
  public class ReaderSettingsTests
  {
    // Answers each string (or byte, as a one-character string) the job sends with the lines a
    // reader would send back, through the handler the job returned.
    class tFakeReader
    {
      /// <summary>
      /// Every string the job sent, in order. The lock guards it against sends from more than one
      /// thread at once.
      /// </summary>
      public List<string> Sent = new List<string>();
      /// <summary>
      /// The handler the job returned; Send calls it for each reply line, so it must be set before
      /// the job's first send gets an answer.
      /// </summary>
      public MainForm.DeviceManager_DataReceivedEventHandler Receive;
      /// <summary>
      /// The default returns null for everything, so a bare fake is a reader that never answers.
      /// </summary>
      public Func<string, string[]> Answer = s => null;
      /// <summary>
      /// Replies are delivered synchronously inside Send, so the job's handler runs before its own
      /// send call returns.
      /// </summary>
      public void Send(string AString) { lock (Sent) Sent.Add(AString); foreach (var ALine in Answer(AString) ?? new string[0]) Receive(ALine); }
      /// <summary>
      /// A single byte travels as a one-character string, so one Answer table serves both byte and
      /// string sends.
      /// </summary>
      public void SendByte(byte AByte) => Send(((char)AByte).ToString());
    }

    /// <summary>
    /// AStart must start the job, passing it the completion action, and attach its handler. The
    /// test fails if the job has not completed within 15 seconds. A job that times out on a silent
    /// reader must therefore give up sooner than that.
    /// </summary>
    static T Wait<T>(Action<Action<T>> AStart) {
      T AResult = default(T);
      var ADone = new ManualResetEventSlim();
      AStart(x => { AResult = x; ADone.Set(); });
      // Set happens before Wait returns, so AResult holds the value the job passed to its
      // completion action.
      Assert.True(ADone.Wait(15000), "the job did not complete");
      return AResult;
    }

    /// <summary>
    /// No test cancels a job.
    /// </summary>
    static readonly CancellationToken None = CancellationToken.None;

    // ---- BPR 3001 ----

    static readonly string[] BPR3001Report = {
      "INF: Full Status Report", "  Application Firmware Version: 3.1.12", "  Hardware Revision: 4",
      "  Date: 2024-03-05", "  Time: 2:05:09 PM", "  Time Format: 12 Hour",
      "  Operation Mode: Continuous", "  Reader ID: 1F", "  Time Zone: -5 Hrs", "  Tag Display Format: DEC", "  Tag Record Format: Short",
      "  Temperature Unit: Fahrenheit", "  Beeper Volume: 7", "  Display Brightness: 8", "  Auto Dim Time: 30 Sec", "  Auto Sleep Time: 5 Min",
      "  Auto Shutdown Time: 60 Min", "  Battery Voltage Low Alarm: 3500 mV", "  Antenna Impedance Low Alarm: 12 Ohm",
      "  Tuning Capacitance High Alarm: 90", "  Tuning Capacitance Low Alarm: 8", "  FDX-B Noise High Alarm: 400 mV", "  HDX Noise High Alarm: 450 mV",
      "  Background Noise High Alarm: 300 mV", "  Alarms Unique Delay: 120 Sec", "  Exciter Output Level: 80 %", "  Detection Mode: Multiple Read",
      "  Unique Mode: Delayed", "  Unique Delay: 15 Sec", "  Geotagging: Enabled", "  HDX Tag Detection: Disabled", "  Fastag Detection: Enabled",
      "  BioTherm Tag Temperature Detection: Enabled", "  Tags Communication: Enabled", "  Alarms Communication: Disabled",
      "  Messages Communication: Enabled", "  Bluetooth Communication: Enabled", "  Present File Number: 3", "  Store Tags To Memory: Enabled",
      "  Store VTT To Memory: Disabled" };

    /// <summary>
    /// Only the exact full-status request, with a CR before and after, gets the report; every other
    /// command gets silence.
    /// </summary>
    static (bool, SettingsManager_BPR3001.tSettings) ReadBPR3001(params string[] AReport) {
      var AReader = new tFakeReader { Answer = s => s == "\rRFS\r" ? AReport : null };
      // The read job returns an object rather than a bare handler, and its DataReceivedEvent is
      // what the fake calls.
      return Wait<(bool, SettingsManager_BPR3001.tSettings)>(Done => AReader.Receive = SettingsManager_BPR3001.StartReadingSettingsAsync(None, AReader.Send, null, (ok, s) => Done((ok, s))).DataReceivedEvent);
    }

    [Fact]
    public void BPR3001_settings_are_read_from_its_full_status_report() {
      // The end-of-report line is added here so that other tests can change the report body first.
      var (IsSuccess, ASettings) = ReadBPR3001(BPR3001Report.Concat(new[] { "INF: End Of Full Status Report" }).ToArray());
      Assert.True(IsSuccess);
      Assert.True(ASettings.AllValid && ASettings.SettingsChecked);
      // The ID is reported as "1F" and read as hex, giving 31.
      Assert.Equal(0x1F, ASettings.ReaderID.ParamValue);
      Assert.Equal(-5, ASettings.TimeZone.ParamValue);
      Assert.Equal("12 Hour", ASettings.TimeFormat.ParamValueStr);
      Assert.Equal(3500, ASettings.BatteryVoltageLowAlarm.ParamValue);
      Assert.Equal(120, ASettings.AlarmsUniqueDelay.ParamValue);
      Assert.Equal(15, ASettings.UniqueDelay.ParamValue);
      Assert.Equal("Delayed", ASettings.UniqueMode.ParamValueStr);
      Assert.True(ASettings.Geotagging.ParamValue);
      Assert.False(ASettings.HDXTagDetection.ParamValue);
      Assert.Equal(3, ASettings.PresentFileNumber.ParamValue);
      // "2:05:09 PM" together with the 12-hour time format is read as 14:05:09.
      Assert.Equal(new DateTime(2024, 3, 5, 14, 5, 9), ASettings.ReaderInformation.PresentDateTime);
      // Version "3.1.12" yields 12 as the build number.
      Assert.Equal(12, ASettings.ReaderInformation.FirmwareVersionBuild);
    }

    [Fact]
    public void BPR3001_settings_give_the_commands_the_tag_download_sends() {
      var ASettings = new SettingsManager_BPR3001.tSettings();
      // No reader is involved: each setting builds its own command text from a value. For example,
      // ReaderID with 31 gives "1F", and false gives "0".
      Assert.Equal("RTF1\r", ASettings.TimeFormat.Command(1));
      Assert.Equal("RRFF\r", ASettings.TagRecordFormat.Command(0));
      Assert.Equal("RID1F\r", ASettings.ReaderID.Command(31));
      Assert.Equal("EGT0\r", ASettings.Geotagging.Command(false));
    }

    [Fact]
    public void BPR3001_report_with_a_bad_value_is_read_but_not_valid() {
      // Only the beeper volume line is changed to a word the parser cannot read.
      var (IsSuccess, ASettings) = ReadBPR3001(BPR3001Report.Select(x => x.Replace("Beeper Volume: 7", "Beeper Volume: loud")).Concat(new[] { "INF: End Of Full Status Report" }).ToArray());
      // The read still succeeds. The unreadable field is left undetected, and the fields around it
      // are still parsed, as the ReaderID check shows.
      Assert.True(IsSuccess);
      Assert.False(ASettings.AllValid);
      Assert.False(ASettings.BeeperVolume.ParamDetected);
      Assert.Equal(0x1F, ASettings.ReaderID.ParamValue);
      Assert.Contains("outdated or not supported", ASettings.ErrorMessage);
    }

    [Fact]
    public void BPR3001_date_time_is_set_and_checked_against_the_reader_clock() {
      var AClock = DateTime.Now;
      // The fake reports its clock as the given time in 24-hour form, whatever time was set.
      var AReader = new tFakeReader { Answer = s => s == "RDT\r" ? new[] { "  Date: " + AClock.ToString("yyyy-MM-dd"), "  Time: " + AClock.ToString("HH:mm:ss"), "  Time Format: 24 Hour" } : null };
      var (IsSuccess, AMessage) = Wait<(bool, string)>(Done => AReader.Receive = SettingsManager_BPR3001.StartSettingDateTimeAsync(None, AClock, AReader.Send, null, (ok, m) => Done((ok, m))));
      Assert.True(IsSuccess, AMessage);
      // The job sends the set-time command with the date and time, then reads the clock back to
      // verify it.
      Assert.Equal(new[] { "SDT" + AClock.ToString("yyyy-MM-dd,HH:mm:ss") + "\r", "RDT\r" }, AReader.Sent);

      // A reader whose clock stays an hour off has not taken the time.
      (IsSuccess, AMessage) = Wait<(bool, string)>(Done => AReader.Receive = SettingsManager_BPR3001.StartSettingDateTimeAsync(None, AClock.AddHours(1), AReader.Send, null, (ok, m) => Done((ok, m))));
      Assert.False(IsSuccess);
    }

    [Fact]
    public void BPR3001_reset_answers_and_memory_erase_is_confirmed() {
      // The reset succeeds once the fake answers the defaults command with its confirmation line.
      var AReader = new tFakeReader { Answer = s => s == "FDP\r" ? new[] { "Factory Default Parameters Restored" } : null };
      var AResult = Wait<(bool, string)>(Done => AReader.Receive = SettingsManager_BPR3001.StartResettingParametersToDefaultAsync(None, AReader.Send, null, null, (ok, m) => Done((ok, m))));
      Assert.True(AResult.Item1);

      // Erasing is a dialogue: the erase command is answered with a yes/no question, and the bare
      // "y" then gets the erase lines.
      AReader = new tFakeReader { Answer = s => s == "MEE\r" ? new[] { "Erase these files? (y/n)" } : s == "y" ? new[] { "Erasing...", "Entire Memory erased" } : null };
      AResult = Wait<(bool, string)>(Done => AReader.Receive = SettingsManager_BPR3001.StartErasingEntireMemoryAsync(None, AReader.Send, null, (ok, m) => Done((ok, m))));
      Assert.True(AResult.Item1);
      // The "y" is sent without a trailing CR.
      Assert.Equal(new[] { "MEE\r", "y" }, AReader.Sent);
    }

    [Fact]
    public void BPR3001_files_list_is_read_and_a_silent_reader_times_out() {
      // The heading and total lines surround two file entries.
      var AReader = new tFakeReader { Answer = s => s == "MFL\r" ? new[] { "Memory Files:", "  1: 20240301.tag", "  3: 20240305.TAG", "Total Files: 2" } : null };
      var AResult = Wait<(bool, string, List<string>)>(Done => AReader.Receive = SettingsManager_BPR3001.StartReadingFilesListAsync(None, AReader.Send, null, (ok, m, l) => Done((ok, m, l))));
      Assert.True(AResult.Item1);
      // Only the entry lines come back, with their leading spaces removed.
      Assert.Equal(new[] { "1: 20240301.tag", "3: 20240305.TAG" }, AResult.Item3);

      // With no answer, the job ends on its own timeout with the message below.
      AReader = new tFakeReader();
      AResult = Wait<(bool, string, List<string>)>(Done => AReader.Receive = SettingsManager_BPR3001.StartReadingFilesListAsync(None, AReader.Send, null, (ok, m, l) => Done((ok, m, l))));
      Assert.False(AResult.Item1);
      Assert.Equal("BPR 3001 reader not responding.", AResult.Item2);
    }

    // ---- RS601 ----

    static SettingsManager_RS601.tSettings ReadRS601(tFakeReader AReader) =>
      Wait<SettingsManager_RS601.tSettings>(Done => AReader.Receive = SettingsManager_RS601.StartReadingSettingsAsync(None, AReader.SendByte, AReader.Send, null, Done));

    /// <summary>
    /// Maps each one-letter query to the word the fake sends back: a star, the same letter in upper
    /// case, and a hex value.
    /// </summary>
    static readonly Dictionary<string, string> RS601Words = new Dictionary<string, string> {
      { "a", "*A5" }, { "z", "*Z10" }, { "o", "*O1E" }, { "i", "*I0115" }, { "y", "*Y25" }, { "s", "*S03" }, { "b", "*B8D02CC" } };

    [Fact]
    public void RS601_settings_are_read_from_its_words_and_sent_back_packed() {
      // Every query in the table is answered with its word, and any other send gets silence.
      var AReader = new tFakeReader { Answer = s => RS601Words.TryGetValue(s, out var w) ? new[] { w } : null };
      var ASettings = ReadRS601(AReader);
      // The job sends the queries one at a time, in this order, as single bytes.
      Assert.Equal(new[] { "a", "z", "o", "i", "y", "s", "b" }, AReader.Sent);
      Assert.True(ASettings.AllValid);
      Assert.Equal(5, ASettings.ReadTime.ParamValue);
      // "*O1E" gives 0x1E, which is 30.
      Assert.Equal(30, ASettings.PowerOffTime.ParamValue);
      Assert.Equal("DD/MM/YY", ASettings.DateFormat.ParamValueStr);
      Assert.Equal("Continuous", ASettings.ReadMode.ParamValueStr);
      Assert.Equal("12 Hour", ASettings.DateTimeFormat.ParamValueStr);
      Assert.True(ASettings.PowerSerialMessage.ParamValue);
      Assert.Equal("9600", ASettings.BitRate.ParamValueStr);
      Assert.Equal("CR LF", ASettings.RecordDelimiter.ParamValueStr);
      Assert.Equal("Numeric", ASettings.SendCountryCode.ParamValueStr);
      // The words read are sent back unchanged, and a changed field changes only its own bit.
      Assert.Equal(new[] { 0x10, 0x0115, 0x25, 0x03, 0x8D02CC }, new[] { ASettings.GetDateTimeParamValue(), ASettings.GetIParamValue(), ASettings.GetYParamValue(), ASettings.GetSParamValue(), ASettings.GetBParamValue() });
      // Clearing SendDuplicates drops the word from 0x8D02CC to 0x8D02C8, which changes only the
      // bit worth 4.
      ASettings.SendDuplicates.ParamValue = false;
      Assert.Equal("B8D02C8\r", string.Format("B{0:X6}\r", ASettings.GetBParamValue()));
    }

    [Fact]
    public void RS601_bad_word_is_not_valid_and_a_silent_reader_is_not_asked_further() {
      // Only the answer to "b" is replaced, with "*BZZ", which is not hex; the other queries get
      // their usual words.
      var AReader = new tFakeReader { Answer = s => s == "b" ? new[] { "*BZZ" } : RS601Words.TryGetValue(s, out var w) ? new[] { w } : null };
      var ASettings = ReadRS601(AReader);
      Assert.False(ASettings.TransmitFormat.ParamDetected);
      // TransmitFormat is left undetected, while BitRate is still valid.
      Assert.True(ASettings.BitRate.ParamValid);
      Assert.Contains("outdated or not supported", ASettings.ErrorMessage);

      AReader = new tFakeReader();
      ASettings = ReadRS601(AReader);
      // When "a" gets no answer, the job stops without sending the remaining queries.
      Assert.Equal(new[] { "a" }, AReader.Sent);
      Assert.Equal("Attached RS601 reader not responding.", ASettings.ErrorMessage);
    }

    [Fact]
    public void RS601_date_time_is_set_step_by_step() {
      // The fake echoes each command back behind a star, with the CR removed, which the job
      // accepts as the reader's acknowledgement.
      var AReader = new tFakeReader { Answer = s => new[] { "*" + s.TrimEnd('\r') } };
      var ATime = new DateTime(2024, 3, 5, 14, 5, 9);
      var AResult = Wait<(bool, string)>(Done => AReader.Receive = SettingsManager_RS601.StartSettingDateTimeAsync(None, ATime, AReader.Send, null, null, (ok, m) => Done((ok, m))));
      Assert.True(AResult.Item1, AResult.Item2);
      // The date goes out after "Z10" as day, month and two-digit year, each written as two
      // digits.
      Assert.Equal(new[] { "Z10\r", "D050324\r" }, AReader.Sent.Take(2));
      // The time command starts with the hour in 24-hour form and the minutes.
      Assert.StartsWith("T1405", AReader.Sent[2]);
    }

    // ---- Pocket ----

    // The Pocket reader's menu, listed when it opens (CR after ESC); a toggle key answers with its
    // setting's line, 'd' with the memory off too. This one never stores temperatures.
    class tFakePocket : tFakeReader
    {
      /// <summary>
      /// The toggle states, flipped by their keys and shown in the menu listing.
      /// </summary>
      public bool Memory, BioTherm;
      static string OnOff(bool AOn) => AOn ? "enabled" : "disabled";
      string[] Menu() => new[] { "MENU", "  Memory:   " + OnOff(Memory), "  BioTherm: " + OnOff(BioTherm), "  Store Temperature: disabled" };
      public tFakePocket() {
        Answer = s => {
          switch (s) {
            // The CR sent after ESC lists the whole menu with the current states.
            case "\r": return Menu();
            // Each toggle key flips its state and answers with only its own line.
            case "m": Memory = !Memory; return new[] { "  Memory: " + OnOff(Memory) };
            case "b": BioTherm = !BioTherm; return new[] { "  BioTherm: " + OnOff(BioTherm) };
            // This key is answered but changes nothing, so storing temperatures stays disabled.
            case "t": return new[] { "  Store Temperature: disabled" };
            // With memory enabled, 'd' gives one record followed by "Done"; with it off, 'd' gives
            // only the memory-disabled line.
            case "d": return Memory ? new[] { "0001 05/03/2024 14:05:09 999 000000012345", "Done" } : new[] { "  Memory: disabled" };
            case "y": return new[] { "DELETING... Done" };
            default: return null;
          }
        };
      }
    }

    [Fact]
    public void Pocket_settings_are_read_from_its_menu() {
      var AReader = new tFakePocket { BioTherm = true };
      // The BioTherm toggle starts enabled and memory starts off, so the read must report exactly
      // those two states.
      var ASettings = Wait<SettingsManager_Pocket.tSettings>(Done => AReader.Receive = SettingsManager_Pocket.StartReadingSettingsAsync(None, AReader.SendByte, AReader.Send, null, Done));
      Assert.True(ASettings.AllValid);
      Assert.True(ASettings.BioThermDetection.ParamValue);
      Assert.False(ASettings.MemoryEnabled.ParamValue);
      // Reading only opens and lists the menu, then sends 'x' last.
      Assert.Equal(new[] { "\u001b", "\r", "x" }, AReader.Sent);
    }

    [Fact]
    public void Pocket_setting_is_toggled_once_and_a_key_without_effect_fails() {
      var AReader = new tFakePocket();
      // Memory starts off, so setting it to on needs exactly one 'm'.
      var AResult = Wait<(bool, string)>(Done => AReader.Receive = SettingsManager_Pocket.StartSetingMemoryParamAsync(None, true, AReader.SendByte, AReader.Send, null, (ok, m) => Done((ok, m))));
      Assert.True(AResult.Item1);
      Assert.True(AReader.Memory);
      // The job sends the toggle key only once before 'x', and the fake's state confirms the
      // change.
      Assert.Equal(new[] { "\u001b", "\r", "m", "x" }, AReader.Sent);

      // This reader answers 't' but keeps storing temperatures off.
      AResult = Wait<(bool, string)>(Done => AReader.Receive = SettingsManager_Pocket.StartSetingStoreTemperatureInMemoryParamAsync(None, true, AReader.SendByte, AReader.Send, null, (ok, m) => Done((ok, m))));
      Assert.False(AResult.Item1);
      Assert.Equal("Pocket reader did not change storing temperature to memory setting.", AResult.Item2);
    }

    [Fact]
    public void Pocket_memory_is_downloaded_and_erased_through_the_menu() {
      var AReader = new tFakePocket();
      // This is a fresh fake, so memory starts off.
      var AResult = Wait<(bool, string)>(Done => AReader.Receive = SettingsManager_Pocket.StartDownloadingMemoryAsync(None, AReader.SendByte, AReader.Send, null, (ok, m) => Done((ok, m))));
      Assert.True(AResult.Item1);
      // The first 'd' is answered with memory disabled. The job then sends 'm' to enable memory,
      // and the second 'd' returns the record and "Done" before 'x'.
      Assert.Equal(new[] { "\u001b", "\r", "d", "m", "d", "x" }, AReader.Sent);

      // The same fake is reused, so its memory toggle is still on from the download.
      AReader.Sent.Clear();
      AResult = Wait<(bool, string)>(Done => AReader.Receive = SettingsManager_Pocket.StartErasingEntireMemoryAsync(None, AReader.SendByte, AReader.Send, null, (ok, m) => Done((ok, m))));
      Assert.True(AResult.Item1);
      // The erase key, the confirming "y" and two 'x' keys are sent; only "y" is answered by this
      // fake.
      Assert.Equal(new[] { "\u001b", "\r", "e", "y", "x", "x" }, AReader.Sent);
    }

    // ---- BioProbe ----

    static SettingsManager_BioProbe.tSettings ReadBioProbe(params string[] AReport) {
      // Uses the same full-status request as the other report-based reader, with silence for any
      // other command.
      var AReader = new tFakeReader { Answer = s => s == "\rRFS\r" ? AReport : null };
      return Wait<SettingsManager_BioProbe.tSettings>(Done => AReader.Receive = SettingsManager_BioProbe.StartReadingSettingsAsync(None, AReader.SendByte, AReader.Send, null, Done).DataReceivedEvent);
    }

    [Fact]
    public void BioProbe_settings_are_read_from_its_full_status_report() {
      // Version "1.3.5" yields minor version 3.
      var ASettings = ReadBioProbe("INF: Full Status Report", "  Application Version: 1.3.5", "  Date: 2024-03-05", "  Time: 14:05:09", "  Reader ID: 16",
        "  Tag Display Format: HEX", "  Status Reports Delay: 60 Sec", "  Tags In Memory: 1234", "INF: End Of Full Status Report");
      Assert.True(ASettings.AllValid);
      Assert.Equal(16, ASettings.ReaderID.ParamValue);
      Assert.Equal(1234, ASettings.TagsMemoryCount.ParamValue);
      // The AppCode that ReaderInformation gives this reader.
      Assert.Equal(6232, ASettings.ReaderInformation.AppCode);
      Assert.Equal(3, ASettings.ReaderInformation.FirmwareVersionMinor);
      Assert.Equal(new DateTime(2024, 3, 5, 14, 5, 9), ASettings.ReaderInformation.PresentDateTime);
      // The delay command is the command text followed by the value in decimal and a CR.
      Assert.Equal("SRD60\r", ASettings.StatusReportsDelay.Command(60));

      // An ID out of range is an answer, but not a valid one.
      ASettings = ReadBioProbe("  Reader ID: 300", "  Tag Display Format: DEC", "  Status Reports Delay: 0 Sec", "  Tags In Memory: 0", "INF: End Of Full Status Report");
      Assert.False(ASettings.AllValid);
      Assert.Equal("Some BioProbe board settings were reported not available.", ASettings.ErrorMessage);
    }

    /// <summary>
    /// Builds one downloaded-tag record: a 0x71 marker and the serial in big-endian order, then the
    /// six low tag-ID bytes in little-endian order.
    /// </summary>
    static byte[] Record(uint ASerial, ulong ATagID, DateTime ATime, short ATemperature) {
      var AList = new List<byte> { 0x71, (byte)(ASerial >> 24), (byte)(ASerial >> 16), (byte)(ASerial >> 8), (byte)ASerial };
      for (int i = 0; i < 6; i++) AList.Add((byte)(ATagID >> (8 * i)));
      // These are the year minus 2000, then month, day, hour, minute and second, then the
      // temperature in tenths in big-endian order, then two fixed trailing bytes.
      AList.AddRange(new[] { (byte)(ATime.Year - 2000), (byte)ATime.Month, (byte)ATime.Day, (byte)ATime.Hour, (byte)ATime.Minute, (byte)ATime.Second, (byte)(ATemperature >> 8), (byte)ATemperature, (byte)7, (byte)2 });
      return AList.ToArray();
    }

    [Fact]
    public void BioProbe_tags_are_downloaded_in_framed_batches_and_a_broken_batch_is_asked_again() {
      var ATime = new DateTime(2024, 3, 5, 14, 5, 9);
      // Three records with serials 1 to 3, one minute apart, and temperatures of 385, 384 and 383
      // tenths. The tag ID puts 999 above bit 38 and adds 12345 plus the index below it.
      var AMemory = Enumerable.Range(0, 3).Select(i => Record((uint)i + 1, (999UL << 38) + 12345UL + (ulong)i, ATime.AddMinutes(i), (short)(385 - i))).ToList();
      var ARequests = new List<(int, int)>();
      var AFrame = new List<byte>();
      var ATags = new List<tDecodedTag>();
      MainForm.tCombinedDataReceivedEvent AEvents = null;
      // The batch size is 2. The byte handler collects each request frame the job writes and
      // answers it as a reader would.
      var AResult = Wait<(bool, string)>(Done => AEvents = SettingsManager_BioProbe.StartDownloadingTagsAsync(None, 2, 0, b => {
        AFrame.Add(b);
        // Byte 1 of a frame holds its length, so the handler waits until that many bytes have
        // arrived.
        if (AFrame.Count < 2 || AFrame.Count < AFrame[1]) return;
        // 0x0B means each request frame is 11 bytes long.
        Assert.Equal(new byte[] { 0xA5, 0x0B, 0xA4, 0x71 }, AFrame.Take(4));
        // Bytes 4 to 7 give the first record's index in big-endian order, and bytes 8 and 9 give
        // the record count.
        int AStart = (AFrame[4] << 24) | (AFrame[5] << 16) | (AFrame[6] << 8) | AFrame[7], ACount = (AFrame[8] << 8) | AFrame[9];
        AFrame.Clear();
        ARequests.Add((AStart, ACount));
        // A request past the end gets only what is left; at index 2 with a count of 2, that is one
        // record.
        var ABatch = AMemory.Skip(AStart).Take(ACount).ToList();
        // The job may send before it has handed back its handlers.
        System.Threading.SpinWait.SpinUntil(() => AEvents != null, 5000);
        // The first answer loses a record on the way.
        foreach (var ARecord in ARequests.Count == 1 ? ABatch.Take(1) : ABatch) AEvents.LowLevelDataReceivedEvent(ARecord);
        // Ends each answer with a 0x72 marker and the count the batch should have held, which lets
        // the job see that records are missing.
        AEvents.LowLevelDataReceivedEvent(new byte[] { 0x72, 0, (byte)ABatch.Count });
      }, null, l => ATags.AddRange(l), (ok, m) => Done((ok, m))));
      Assert.True(AResult.Item1, AResult.Item2);
      // The short first answer holds 1 of the 2 records, so the job asks for index 0 again, then
      // moves on to index 2.
      Assert.Equal(new[] { (0, 2), (0, 2), (2, 2) }, ARequests);
      Assert.Equal(3, ATags.Count);
      // The third tag, 12345 + 2, is shown as the 999 group and the low part padded to 12 digits.
      Assert.Equal("999 000000012347", tTagClass.DoTagIDToStr(ATags[2].TagID, tTagClass.tTagDisplayFormat.DEC));
      Assert.Equal(ATime.AddMinutes(1), ATags[1].ScanDateTime);
      // 385 tenths is 38.5 degrees.
      Assert.Equal(38.5, ATags[0].Temperature);
      Assert.Equal(3u, ATags[2].SerialNum);
    }
  }
}
