/*
 * Checks the three handheld settings managers by calling their static Start…Async operations
 * against scripted readers instead of a port. Talk hands each operation a send callback and keeps
 * the receive handler the operation returns. It answers every string sent by feeding the scripted
 * reply lines into that handler, from inside the same send call. Reader scripts a settings list,
 * answered to "sla\r", and fixed replies to the report commands, and the Read helpers collect what
 * the completion callback reports. The tests then compare the exact sequence of strings sent, the
 * parsed values, the validity flags and the success flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DeviceMan;
using Xunit;

namespace DeviceMan.Tests
{
  // The settings of the handheld readers (HPR Plus, HPR Lite, GPR Plus): read from the reader's
  // replies, turned into its commands, and the date/time, reset and erase exchanges.
  public class HandheldSettingsTests
  {
    // Runs an operation as MainForm does, against a reader that answers each command it is sent
    // with AReader's lines, fed one by one through the receive handler the operation returned.
    // Gives the strings sent; the operation must call ADone.Set() when it completes.
    static List<string> Talk(Func<Action<string>, MainForm.DeviceManager_DataReceivedEventHandler> AStart, Func<string, IEnumerable<string>> AReader, ManualResetEventSlim ADone) {
      // Every string sent is kept in order, so byte sends turned into one-character strings and
      // string sends land in one ordered list.
      var ASent = new List<string>();
      var AReady = new ManualResetEventSlim();
      // Declared before it is assigned so that the send lambda can call the handler that AStart
      // itself returns.
      MainForm.DeviceManager_DataReceivedEventHandler AHandler = null;
      AHandler = AStart(AString => {
        // Holds each send until AStart has returned and AHandler is stored, so no reply line is
        // fed into a null handler.
        AReady.Wait();
        ASent.Add(AString);
        // Replies are delivered one line at a time and before the send call returns; a command
        // with no scripted reply gets no lines.
        foreach (var ALine in AReader(AString)) AHandler(ALine);
      });
      AReady.Set();
      // The operation has 20 seconds to call its completion callback; an operation that waits on a
      // silent reader must give up inside this window for its test to pass.
      Assert.True(ADone.Wait(20000), "the operation did not complete");
      return ASent;
    }

    // A reader that lists ASettings after "sla" and gives AReports after the report commands.
    static Func<string, IEnumerable<string>> Reader(string ASettings, Dictionary<string, string> AReports) =>
      ACommand => ACommand == "sla\r" ? ASettings.Split(',') : AReports.TryGetValue(ACommand, out var AReply) ? AReply.Split(',') : new string[0];

    /// <summary>
    /// Settings in the reader's "s &lt;number&gt; &lt;value&gt;" form, split on commas into lines;
    /// for example "s 2 -5" becomes TimeZone -5, and "s 30 90" is the Power entry that the
    /// malformed-reply test replaces.
    /// </summary>
    const string HPRPlusList = "s 1 12,s 2 -5,s 3 80,s 4 50,s 5 1,s 6 1,s 7 1,s 8 3,s 9 2,s 10 30,s 11 5,s 12 30,s 13 0," +
      "s 23 1,s 24 37,s 25 2,s 26 0,s 27 1,s 28 2,s 29 0,s 30 90,s 31 1,s 39 1,s 40 1234,s 41 3,s 42 1,s 43 0," +
      "s 50 1,s 51 4,s 52 0,s 53 2,s 54 1,s 55 0,s 60 60,s 61 0";

    /// <summary>
    /// Runs an HPR Plus settings read with the firmware and part number reports scripted for
    /// "rfv\r" and "rhv\r", and returns the strings sent together with what the completion callback
    /// gave.
    /// </summary>
    static List<string> ReadHPRPlus(string AList, out bool IsSuccess, out SettingsManager_HPRPlus.tSettings ASettings) {
      var ADone = new ManualResetEventSlim();
      bool AResult = false;
      SettingsManager_HPRPlus.tSettings S = null;
      // The byte callback sends each byte as a one-character string, so byte and string sends are
      // recorded through the same path.
      var ASent = Talk(Send => SettingsManager_HPRPlus.StartReadingSettingsAsync(CancellationToken.None, b => Send(((char)b).ToString()), Send, null, (ok, s) => { AResult = ok; S = s; ADone.Set(); }),
        Reader(AList, new Dictionary<string, string> { { "rfv\r", "Firmware Version: 2.05.3" }, { "rhv\r", "Part Number: 31001-0A1" } }), ADone);
      IsSuccess = AResult;
      ASettings = S;
      return ASent;
    }

    [Fact]
    public void HPR_Plus_settings_are_read_from_its_settings_list_and_reports() {
      var ASent = ReadHPRPlus(HPRPlusList, out bool IsSuccess, out var ASettings);
      // The order is fixed: a lone carriage return, the settings listing, then the firmware report
      // and the hardware report.
      Assert.Equal(new[] { "\r", "sla\r", "rfv\r", "rhv\r" }, ASent);
      Assert.True(IsSuccess && ASettings.AllValid && ASettings.SettingsChecked && ASettings.IsConnected);
      Assert.Equal(-5, ASettings.TimeZone.ParamValue);
      // "s 7 1" is read as index 1, which this model names DD/MM/YYYY.
      Assert.Equal("DD/MM/YYYY", ASettings.DateFormat.ParamValueStr);
      Assert.True(ASettings.Geotag.ParamValue);
      Assert.False(ASettings.FastagDetection.ParamValue);
      // Taken from "s 24 37".
      Assert.Equal(37, ASettings.Tuning.ParamValue);
      // The pin is kept as text, "1234" from "s 40 1234", not as a number.
      Assert.Equal("1234", ASettings.BluetoothPinCode.ParamValue);
      Assert.Equal("USB", ASettings.SendCommsTo.ParamValueStr);
      // From "s 60 60".
      Assert.Equal(60, ASettings.StatusReportInterval.ParamValue);
      // Firmware "2.05.3" is shown with its last part padded to two digits, giving "2.05.03".
      Assert.Equal("2.05.03", ASettings.ReaderInformation.VersionStr);
      // The part number is the text after "Part Number: ".
      Assert.Equal("31001-0A1", ASettings.ReaderInformation.PartNumber);
    }

    /// <summary>
    /// HPR Plus sends the date format index unchanged: index 2 goes out as "s 7 2", matching the
    /// read where "s 7 1" was index 1.
    /// </summary>
    [Fact]
    public void HPR_Plus_date_format_command_is_the_one_the_download_sends() {
      // ISO 8601, "s 7 2" as MainForm's download sends it.
      Assert.Equal("s 7 2\r", new SettingsManager_HPRPlus.tSettings().DateFormat.Command(2));
    }

    [Fact]
    public void HPR_Plus_malformed_power_reply_leaves_only_that_setting_not_valid() {
      // Only the Power entry is made non-numeric ("s 30 full"), yet the read as a whole still
      // reports success.
      ReadHPRPlus(HPRPlusList.Replace("s 30 90", "s 30 full"), out bool IsSuccess, out var ASettings);
      Assert.True(IsSuccess);
      Assert.False(ASettings.Power.ParamValid);
      // The neighbouring settings parse as before, so one bad value does not spoil the rest.
      Assert.True(ASettings.Tuning.ParamValid && ASettings.ReadErrorRejection.ParamValid);
      // One invalid setting is enough to clear AllValid, and the error message then points at
      // outdated or unsupported firmware.
      Assert.False(ASettings.AllValid);
      Assert.Contains("outdated or not supported", ASettings.ErrorMessage);
    }

    [Fact]
    public void HPR_Plus_memory_erase_answers_the_prompt_and_ends_on_erased() {
      var ADone = new ManualResetEventSlim();
      bool IsSuccess = false;
      // The erase starts with "FEA\r\n", ending in CR LF unlike the settings commands; the
      // reader's y/n prompt is answered with a bare "y" with no terminator, and the "Erased" line
      // ends the job.
      var ASent = Talk(Send => SettingsManager_HPRPlus.StartErasingEntireMemoryAsync(CancellationToken.None, Send, null, (ok, msg) => { IsSuccess = ok; ADone.Set(); }),
        ACommand => ACommand == "FEA\r\n" ? new[] { "Erase these files? y/n" } : ACommand == "y" ? new[] { "Erased" } : new string[0], ADone);
      Assert.Equal(new[] { "FEA\r\n", "y" }, ASent);
      Assert.True(IsSuccess);
    }

    /// <summary>
    /// In the HPR Lite list, "s 2 Barn 3" shows that a value may contain spaces and is kept whole
    /// as the unit name, and "s 4 2" is the date format that this model counts from one.
    /// </summary>
    const string HPRLiteList = "s 1 7,s 2 Barn 3,s 3 1,s 4 2,s 5 0,s 6 1,s 7 0,s 8 1,s 9 20,s 10 15,s 20 1,s 21 0,s 22 1,s 23 0000,s 30 2";

    /// <summary>
    /// After the comma split, the "rfv\r" reply is two lines: the main firmware, then the Bluetooth
    /// firmware with the version given. "rdt\r" answers with the clock in DD/MM/YYYY.
    /// </summary>
    static Dictionary<string, string> LiteReports(string ABTVersion) => new Dictionary<string, string> {
      { "rfv\r", "Firmware Version: 1.3.2,Bluetooth Firmware Version: " + ABTVersion }, { "rhv\r", "Part Number: 30012-0A2" }, { "rdt\r", "Date/Time: 31/05/2024 14:05:09" } };

    /// <summary>
    /// The HPR Lite completion gives three flags, packed here in callback order as ok, supported
    /// and compatible.
    /// </summary>
    static List<string> ReadHPRLite(string AList, out bool[] AFlags, out SettingsManager_HPRLite.tSettings ASettings) {
      var ADone = new ManualResetEventSlim();
      bool[] AResult = null;
      SettingsManager_HPRLite.tSettings S = null;
      var ASent = Talk(Send => SettingsManager_HPRLite.StartReadingSettingsAsync(CancellationToken.None, b => Send(((char)b).ToString()), Send, null, null, (ok, supported, compatible, s) => { AResult = new[] { ok, supported, compatible }; S = s; ADone.Set(); }),
        Reader(AList, LiteReports("2.1.0")), ADone);
      AFlags = AResult;
      ASettings = S;
      return ASent;
    }

    [Fact]
    public void HPR_Lite_settings_are_read_from_its_settings_list_and_reports() {
      var ASent = ReadHPRLite(HPRLiteList, out var AFlags, out var ASettings);
      // Lite also reads the clock with "rdt\r" after the two reports.
      Assert.Equal(new[] { "\r", "sla\r", "rfv\r", "rhv\r", "rdt\r" }, ASent);
      // Bluetooth version "2.1.0" leaves all three flags true.
      Assert.Equal(new[] { true, true, true }, AFlags);
      Assert.True(ASettings.AllValid);
      Assert.Equal("Barn 3", ASettings.UnitName.ParamValue);
      Assert.Equal("DD/MM/YYYY", ASettings.DateFormat.ParamValueStr);
      Assert.False(ASettings.Vibration.ParamValue);
      Assert.Equal("Unique Tags", ASettings.MemoryEnabled.ParamValueStr);
      // The reader's clock is read in the date format it reported.
      Assert.Equal(new DateTime(2024, 5, 31, 14, 5, 9), ASettings.ReaderInformation.PresentDateTime);
      Assert.Equal("30012-0A2", ASettings.ReaderInformation.PartNumber);
      // BTFirmware comes from the second line of the "rfv" reply.
      Assert.Equal("2.1.0", ASettings.ReaderInformation.BTFirmware);
    }

    [Fact]
    public void HPR_Lite_date_format_command_counts_from_one_as_the_download_sends() {
      // Lite adds one when sending, so index 2 goes out as "s 4 3", just as the reply "s 4 2" was
      // read as index 1, DD/MM/YYYY.
      Assert.Equal("s 4 3\r", new SettingsManager_HPRLite.tSettings().DateFormat.Command(2));
    }

    [Fact]
    public void HPR_Lite_malformed_date_format_reply_leaves_it_and_the_clock_unread() {
      // "s 4 9" is outside the date format's choices, so the format is not valid. The clock is
      // read through that format, so it stays at DateTime.MinValue, although the read itself
      // succeeds.
      ReadHPRLite(HPRLiteList.Replace("s 4 2", "s 4 9"), out var AFlags, out var ASettings);
      Assert.True(AFlags[0]);
      Assert.False(ASettings.DateFormat.ParamValid);
      Assert.False(ASettings.AllValid);
      Assert.Equal(DateTime.MinValue, ASettings.ReaderInformation.PresentDateTime);
    }

    // A reader clock set by "sdt yyyy-MM-dd HH:mm:ss" (unless AIgnores) and told in DD/MM/YYYY by "rdt".
    static bool SetClock(Func<Action<string>, Action<bool, string>, MainForm.DeviceManager_DataReceivedEventHandler> AStart, DateTime ATime, bool AIgnores, out List<string> ASent) {
      var ADone = new ManualResetEventSlim();
      bool IsSuccess = false;
      // The clock starts at 2020-01-01, so a reader that ignores "sdt" reports a time that differs
      // from the one set.
      DateTime AClock = new DateTime(2020, 1, 1);
      ASent = Talk(Send => AStart(Send, (ok, msg) => { IsSuccess = ok; ADone.Set(); }), ACommand => {
        // The payload after "sdt " is trimmed of its carriage return and must match yyyy-MM-dd
        // HH:mm:ss exactly to be parsed.
        if (ACommand.StartsWith("sdt ") && !AIgnores) AClock = DateTime.ParseExact(ACommand.Substring(4).Trim(), "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        // "rdt\r" always answers in dd/MM/yyyy, whatever format was used to set the clock; other
        // commands get no reply.
        return ACommand == "rdt\r" ? new[] { "Date/Time: " + AClock.ToString("dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) } : new string[0];
      }, ADone);
      return IsSuccess;
    }

    [Fact]
    public void HPR_Lite_date_time_is_set_and_checked_by_reading_it_back() {
      var ATime = new DateTime(2024, 5, 31, 14, 5, 9);
      // When the clock takes the time, the operation sends "sdt" and then "rdt", and it succeeds
      // because the read-back matches.
      Assert.True(SetClock((Send, Done) => SettingsManager_HPRLite.StartSettingDateTimeAsync(CancellationToken.None, ATime, Send, null, Done), ATime, false, out var ASent));
      Assert.Equal(new[] { "sdt 2024-05-31 14:05:09\r", "rdt\r" }, ASent);
      // When "sdt" is ignored, the read-back shows 2020-01-01 00:00:00 and the operation reports
      // failure.
      Assert.False(SetClock((Send, Done) => SettingsManager_HPRLite.StartSettingDateTimeAsync(CancellationToken.None, ATime, Send, null, Done), ATime, true, out ASent));
    }

    [Fact]
    public void HPR_Lite_reset_to_defaults_succeeds_when_the_reader_lists_its_settings_again() {
      var ADone = new ManualResetEventSlim();
      bool IsSuccess = false;
      string AStatus = null;
      // The reset sends "sda\r" and then asks for the settings list again; the list coming back is
      // what lets it succeed, and the status callback is called at least once.
      var ASent = Talk(Send => SettingsManager_HPRLite.StartResettingParametersToDefaultAsync(CancellationToken.None, Send, null, s => AStatus = s, (ok, msg) => { IsSuccess = ok; ADone.Set(); }),
        Reader(HPRLiteList, new Dictionary<string, string>()), ADone);
      Assert.Equal(new[] { "sda\r", "sla\r" }, ASent);
      Assert.True(IsSuccess);
      Assert.NotNull(AStatus);
    }

    /// <summary>
    /// In the GPR Plus list, "s 2 Pen 12" is another unit name containing a space, "s 23 4321" is
    /// the pin, and "s 30 1" is the memory switch that the command test turns off.
    /// </summary>
    const string GPRPlusList = "s 1 3,s 2 Pen 12,s 3 0,s 4 3,s 5 1,s 6 1,s 9 20,s 10 15,s 20 1,s 21 1,s 22 0,s 23 4321,s 30 1";

    static List<string> ReadGPRPlus(string AList, out bool[] AFlags, out SettingsManager_GPRPlus.tSettings ASettings) {
      var ADone = new ManualResetEventSlim();
      bool[] AResult = null;
      SettingsManager_GPRPlus.tSettings S = null;
      // Uses the same scripted reports as Lite, but with Bluetooth version "0.0.0"; the flags are
      // packed as ok, Bluetooth correct and Bluetooth up to date.
      var ASent = Talk(Send => SettingsManager_GPRPlus.StartReadingSettingsAsync(CancellationToken.None, b => Send(((char)b).ToString()), Send, null, null, (ok, btcorrect, btuptodate, s) => { AResult = new[] { ok, btcorrect, btuptodate }; S = s; ADone.Set(); }),
        Reader(AList, LiteReports("0.0.0")), ADone);
      AFlags = AResult;
      ASettings = S;
      return ASent;
    }

    [Fact]
    public void GPR_Plus_settings_are_read_and_an_unprogrammed_Bluetooth_module_is_not_up_to_date() {
      var ASent = ReadGPRPlus(GPRPlusList, out var AFlags, out var ASettings);
      // GPR Plus sends the same sequence as HPR Lite, including the clock read.
      Assert.Equal(new[] { "\r", "sla\r", "rfv\r", "rhv\r", "rdt\r" }, ASent);
      // Module named, but with version 0.0.0.
      Assert.Equal(new[] { true, true, false }, AFlags);
      Assert.True(ASettings.AllValid);
      Assert.Equal("Pen 12", ASettings.UnitName.ParamValue);
      Assert.Equal("Fahrenheit", ASettings.TemperatureFormat.ParamValueStr);
      Assert.True(ASettings.ReaderBeeper.ParamValue && ASettings.MemoryEnabled.ParamValue);
      Assert.Equal("4321", ASettings.BluetoothPinCode.ParamValue);
      // The firmware "1.3.2" from the reports is shown as "1.03.02".
      Assert.Equal("1.03.02", ASettings.ReaderInformation.VersionStr);
      Assert.Equal(DateTime.MinValue, ASettings.ReaderInformation.PresentDateTime); // "31/05/2024" is no ISO date
    }

    [Fact]
    public void GPR_Plus_memory_command_switches_it_off() {
      // A false memory switch is sent as value 0 under setting 30.
      Assert.Equal("s 30 0\r", new SettingsManager_GPRPlus.tSettings().MemoryEnabled.Command(false));
    }

    [Fact]
    public void GPR_Plus_malformed_shutdown_time_reply_leaves_it_not_valid() {
      // "s 9 soon" spoils only the auto shutdown time, and the read still succeeds.
      ReadGPRPlus(GPRPlusList.Replace("s 9 20", "s 9 soon"), out var AFlags, out var ASettings);
      Assert.True(AFlags[0]);
      Assert.False(ASettings.AutoShutdownTime.ParamValid);
      Assert.True(ASettings.BacklightTime.ParamValid);
      Assert.Contains("outdated or not supported", ASettings.ErrorMessage);
    }

    [Fact]
    public void GPR_Plus_date_time_is_set_and_checked_by_reading_it_back() {
      var ATime = new DateTime(2024, 12, 1, 8, 0, 0);
      Assert.True(SetClock((Send, Done) => SettingsManager_GPRPlus.StartSettingDateTimeAsync(CancellationToken.None, ATime, Send, null, Done), ATime, false, out var ASent));
      // A single-digit month, day and hour are zero-padded in the command: "2024-12-01 08:00:00".
      Assert.Equal(new[] { "sdt 2024-12-01 08:00:00\r", "rdt\r" }, ASent);
    }

    [Fact]
    public void GPR_Plus_reset_to_defaults_fails_when_the_reader_stays_silent() {
      var ADone = new ManualResetEventSlim();
      // Starts as true, so the assertion sees the value the completion callback set rather than
      // the initial one.
      bool IsSuccess = true;
      Talk(Send => SettingsManager_GPRPlus.StartResettingParametersToDefaultAsync(CancellationToken.None, Send, null, null, (ok, msg) => { IsSuccess = ok; ADone.Set(); }),
        ACommand => new string[0], ADone);
      Assert.False(IsSuccess);
    }
  }
}
