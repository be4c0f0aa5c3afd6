using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DeviceMan;
using Xunit;

namespace DeviceMan.Tests
{
  // The BLE Data Logger's and its attached RM310's settings jobs, run as
  // MainForm.BLEIS1001Firmware.BLERM310.cs and MainForm.BLERM310.cs run them: the job's
  // receive handler is attached, and a fake logger answers what the job sends. While its
  // direct channel is open the fake logger passes everything to the fake RM310, as the real
  // one does.
  public class BLELoggerSettingsTests
  {
    class tFakeLogger
    {
      public List<string> Sent = new List<string>();
      public MainForm.DeviceManager_DataReceivedEventHandler Receive;
      public string[] Report = new string[0];
      public Dictionary<string, string> Reader = new Dictionary<string, string>();
      public bool DirectOpened;
      List<byte> LastBytes = new List<byte>();

      public void Send(string AString) {
        lock (Sent) Sent.Add(AString);
        if (DirectOpened) { if (Reader.TryGetValue(AString, out var AReply)) Receive(AReply); }
        else if (AString == "\rcdc\r") DirectOpened = true;
        else if (AString == "\rRFS\r") foreach (var ALine in Report) Receive(ALine);
      }

      // The QUIT bytes close the direct channel, and the logger says so.
      public void SendByte(byte AByte) {
        LastBytes.Add(AByte);
        if (LastBytes.Count > 4) LastBytes.RemoveAt(0);
        if (DirectOpened && LastBytes.SequenceEqual(new byte[] { 0x11, 0x15, 0x09, 0x14 })) {
          DirectOpened = false;
          Receive("Direct Communication Channel To Reader Closed");
        }
      }
    }

    static T Wait<T>(Action<Action<T>> AStart) {
      T AResult = default(T);
      var ADone = new ManualResetEventSlim();
      AStart(x => { AResult = x; ADone.Set(); });
      Assert.True(ADone.Wait(40000), "the job did not complete");
      return AResult;
    }

    static readonly CancellationToken None = CancellationToken.None;

    static readonly string[] LoggerReport = {
      "LOGGER: Full Status Report", "  Logger Firmware Version: 2.4.17", "  Date: 2024-03-05", "  Time: 14:05:09",
      "  Tag ID Display Format: HEX", "  Tag Output Format: Short", "  Tag Comm. To Serial Port: Enabled", "  Unique Mode: Delayed",
      "  Unique Delay: 15 Sec", "  Reader Idling Time: 5 Min", "  Status Reports Delay: 600 Sec", "  Attached Reader: RM310",
      "  Tags In Memory: 1234", "LOGGER: End Of Full Status Report" };

    static readonly Dictionary<string, string> RM310Replies = new Dictionary<string, string> { { "n", "*N12" }, { "u", "*U2" }, { "w", "*W30" } };

    static SettingsManager_BLE.tSettings ReadLogger(tFakeLogger ALogger, tReader.ReaderType AReaderType) =>
      Wait<SettingsManager_BLE.tSettings>(Done => {
        var AEvents = SettingsManager_BLE.StartReadingSettingsAsync(None, AReaderType, ALogger.SendByte, ALogger.Send, null, Done);
        ALogger.Receive = AEvents.DataReceivedEvent;
      });

    static SettingsManager_RM310.tSettings ReadRM310(tFakeLogger ALogger) =>
      Wait<SettingsManager_RM310.tSettings>(Done => ALogger.Receive = SettingsManager_RM310.StartReadingSettingsAsync(None, ALogger.SendByte, ALogger.Send, null, Done));

    [Fact]
    public void Logger_settings_are_read_from_its_full_status_report_for_the_selected_reader() {
      var ALogger = new tFakeLogger { Report = LoggerReport };
      var ASettings = ReadLogger(ALogger, tReader.ReaderType.BLERM310);
      Assert.Equal(new[] { "\rRFS\r" }, ALogger.Sent);
      Assert.True(ASettings.AllValid && ASettings.SettingsChecked);
      Assert.Equal("HEX", ASettings.TagDisplayFormat.ParamValueStr);
      Assert.Equal("Short", ASettings.TagOutputFormat.ParamValueStr);
      Assert.True(ASettings.TagsToLocalPort.ParamValue);
      Assert.Equal("Delayed", ASettings.UniqueMode.ParamValueStr);
      Assert.Equal(15, ASettings.UniqueDelay.ParamValue);
      Assert.Equal(5, ASettings.ReaderIdlingTime.ParamValue);
      Assert.Equal(1, ASettings.AttachedReader.ParamValue);
      Assert.Equal(1234, ASettings.TagsMemoryCount.ParamValue);
      Assert.Equal(6230, ASettings.LoggerInformation.AppCode);
      Assert.Equal(17, ASettings.LoggerInformation.FirmwareVersionBuild);
      Assert.Equal(new DateTime(2024, 3, 5, 14, 5, 9), ASettings.LoggerInformation.PresentDateTime);

      // The reader type picks the settings that must be there: the BLE ALEIS panel has no idling
      // time, the BLE RM310 panel does; the ASR650 panel reads the attached reader to warn of a
      // conflict (MainForm-BLEASR650.cs checks for 3).
      ALogger.Report = LoggerReport.Where(x => !x.Contains("Idling")).Select(x => x.Replace("RM310", "ASR650")).ToArray();
      Assert.True(ReadLogger(ALogger, tReader.ReaderType.BLEALEIS).AllValid);
      Assert.False(ReadLogger(ALogger, tReader.ReaderType.BLERM310).AllValid);
      Assert.Equal(3, ReadLogger(ALogger, tReader.ReaderType.BLEASR650).AttachedReader.ParamValue);

      // A change is sent as the panel sends it and the logger's answer is read back as the BLE
      // ASR650 panel reads it (MainForm-BLEASR650.cs).
      Assert.Equal("RTD1\r", ASettings.TagDisplayFormat.Command(1));
      ASettings.TagDisplayFormat.ParseValue("Tag ID Display Format Set To DEC");
      Assert.Equal(1, ASettings.TagDisplayFormat.ParamValue);
    }

    [Fact]
    public void Direct_channel_opened_reaches_the_RM310_and_closed_gives_the_logger_back() {
      var ALogger = new tFakeLogger { Report = LoggerReport, Reader = RM310Replies };
      // Before the channel is opened the logger does not know the RM310's queries.
      var AReader = ReadRM310(ALogger);
      Assert.Equal("Attached RM310 reader not responding.", AReader.ErrorMessage);

      // DeviceManager_BLERM310_BLELogger_OpenDirectConnection, then the RM310 section's read.
      ALogger.Send("\rcdc\r");
      AReader = ReadRM310(ALogger);
      Assert.True(AReader.AllValid);
      Assert.Equal(12, AReader.ReaderID.ParamValue);

      // DeviceManager_BLERM310_BLELogger_CloseDirectConnection: CR, QUIT, CR; the logger's notice
      // is what MainForm.BLEIS1001Firmware.BLERM310.cs ProcessReceived waits for, then the logger
      // section's read.
      var ALines = new List<string>();
      ALogger.Receive = ALines.Add;
      foreach (byte AByte in new byte[] { 13, 0x11, 0x15, 0x09, 0x14, 13 }) ALogger.SendByte(AByte);
      Assert.Equal(new[] { "Direct Communication Channel To Reader Closed" }, ALines);
      var ASettings = ReadLogger(ALogger, tReader.ReaderType.BLERM310);
      Assert.True(ASettings.AllValid);
      Assert.Equal(new[] { "n", "\rcdc\r", "n", "u", "w", "\rRFS\r" }, ALogger.Sent);
    }

    [Fact]
    public void RM310_settings_are_read_one_query_at_a_time() {
      var ALogger = new tFakeLogger { Reader = RM310Replies, DirectOpened = true };
      var ASettings = ReadRM310(ALogger);
      Assert.True(ASettings.AllValid && ASettings.SettingsChecked);
      Assert.Equal(12, ASettings.ReaderID.ParamValue);
      Assert.Equal("Delayed", ASettings.UniqueMode.ParamValueStr);
      Assert.Equal(30, ASettings.UniqueDelay.ParamValue);
      Assert.Equal("N12\r", ASettings.ReaderID.Command(12));
      Assert.Equal("U0\r", ASettings.UniqueMode.Command(0));
      Assert.Equal("W45\r", ASettings.UniqueDelay.Command(45));
    }

    [Fact]
    public void Malformed_replies_leave_the_settings_not_valid_with_the_message_the_panels_show() {
      // An "N/A" is an answer but not a valid one; a count that is no number is no answer, so the
      // download is then not bounded by it (MainForm.BLERM310.cs passes 0).
      var ALogger = new tFakeLogger { Report = LoggerReport.Select(x => x.Replace("15 Sec", "N/A").Replace("1234", "lots")).ToArray() };
      var ASettings = ReadLogger(ALogger, tReader.ReaderType.BLERM310);
      Assert.False(ASettings.AllValid);
      Assert.True(ASettings.UniqueDelay.ParamDetected && !ASettings.UniqueDelay.ParamValid);
      Assert.False(ASettings.TagsMemoryCount.ParamDetected);
      Assert.Equal("Connected BLE Data Logger firmware version is outdated or not supported by Velnoria Device Manager.", ASettings.ErrorMessage);

      ALogger = new tFakeLogger { Reader = new Dictionary<string, string> { { "n", "*N300" }, { "u", "*UX" }, { "w", "*W30" } }, DirectOpened = true };
      var AReader = ReadRM310(ALogger);
      Assert.True(AReader.ReaderID.ParamDetected && !AReader.ReaderID.ParamValid);
      Assert.False(AReader.UniqueMode.ParamDetected);
      Assert.False(AReader.AllValid);
      Assert.Contains("outdated or not supported", AReader.ErrorMessage);
    }

    [Fact]
    public void Logger_date_time_is_set_and_checked_against_its_reported_clock() {
      var ATime = new DateTime(2024, 3, 5, 14, 5, 9);
      (bool, string) SetDateTime(Func<string, DateTime?> AClock) {
        var ALines = new List<string>();
        var AResult = Wait<(bool, string)>(Done => {
          MainForm.DeviceManager_DataReceivedEventHandler AReceive = null;
          AReceive = SettingsManager_BLE.StartSettingDateTimeAsync(None, ATime, s => {
            ALines.Add(s);
            var AClockTime = AClock(s);
            if (AClockTime.HasValue) { AReceive("  Date: " + AClockTime.Value.ToString("yyyy-MM-dd")); AReceive("  Time: " + AClockTime.Value.ToString("HH:mm:ss")); }
          }, null, (ok, m) => Done((ok, m)));
        });
        Assert.Equal(new[] { "\rSDT2024-03-05,14:05:09\r", "\rRDT\r" }, ALines);
        return AResult;
      }
      Assert.Equal((true, "BLE Data Logger date/time set."), SetDateTime(s => s == "\rRDT\r" ? ATime : (DateTime?)null));
      var (IsSuccess, AMessage) = SetDateTime(s => s == "\rRDT\r" ? new DateTime(2020, 1, 1) : (DateTime?)null);
      Assert.False(IsSuccess);
      Assert.Contains("2020-01-01 00:00:00", AMessage);
    }

    static byte[] Record(uint ASerial, ulong ATagID, DateTime ATime, byte AReaderID, byte AAntennaID) {
      var AList = new List<byte> { 0x71, (byte)(ASerial >> 24), (byte)(ASerial >> 16), (byte)(ASerial >> 8), (byte)ASerial };
      for (int i = 0; i < 6; i++) AList.Add((byte)(ATagID >> (8 * i)));
      AList.AddRange(new byte[] { (byte)(ATime.Year - 2000), (byte)ATime.Month, (byte)ATime.Day, (byte)ATime.Hour, (byte)ATime.Minute, (byte)ATime.Second, 0, 0, AReaderID, AAntennaID });
      return AList.ToArray();
    }

    [Fact]
    public void Logger_tags_are_downloaded_up_to_the_count_its_report_gave() {
      var ATime = new DateTime(2024, 3, 5, 14, 5, 9);
      var ARequests = new List<byte[]>();
      var AFrame = new List<byte>();
      var ATags = new List<tDecodedTag>();
      MainForm.tCombinedDataReceivedEvent AEvents = null;
      var AResult = Wait<(bool, string)>(Done => AEvents = SettingsManager_BLE.StartDownloadingTagsAsync(None, 16, 2, b => {
        AFrame.Add(b);
        if (AFrame.Count < 2 || AFrame.Count < AFrame[1]) return;
        ARequests.Add(AFrame.ToArray());
        AFrame.Clear();
        // The request can go out before the job's handlers are handed back.
        SpinWait.SpinUntil(() => AEvents != null, 5000);
        AEvents.LowLevelDataReceivedEvent(Record(1, (999UL << 38) + 12345UL, ATime, 12, 1));
        AEvents.LowLevelDataReceivedEvent(Record(2, (999UL << 38) + 12346UL, ATime.AddMinutes(1), 12, 2));
        AEvents.LowLevelDataReceivedEvent(new byte[] { 0x72, 0, 2 });
      }, null, l => ATags.AddRange(l), (ok, m) => Done((ok, m))));
      Assert.True(AResult.Item1, AResult.Item2);
      // One request for the two tags in memory, none for more.
      Assert.Equal(new[] { new byte[] { 0xA5, 0x0B, 0xA4, 0x71, 0, 0, 0, 0, 0, 2, 0x0D } }, ARequests);
      Assert.Equal("999 000000012346", tTagClass.DoTagIDToStr(ATags[1].TagID, tTagClass.tTagDisplayFormat.DEC));
      Assert.Equal(ATime.AddMinutes(1), ATags[1].ScanDateTime);
      Assert.Equal(2, ATags[1].AntennaID);
      Assert.Equal(12, ATags[0].ReaderID);
    }
  }
}
