/*
 * Tests the three IS1001 settings managers by calling their static Start…Async operations
 * directly, with lambdas in place of a port. Text reads and jobs are answered from inside the send
 * callback. DoRead feeds a full status report in reply to "\rRFS\r", and DoExchange scripts
 * replies per command and records what was sent. Binary replies are built by Frame and LongFrame
 * with their CRC and passed byte by byte through tCommProtocolClass in Decode, so the download and
 * live diagnostics handlers receive payloads as MainForm hands them on. The tests assert parsed
 * values, validity flags, exact commands, retries and the values offered to the diagnostics
 * tables.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DeviceMan;
using Xunit;

namespace DeviceMan.Tests
{
  // The IS1001 family (IS1001, IS1001-MUX, IS1001-MC): settings read from the full status report,
  // setting commands, the text exchanges, the framed tag download and live diagnostics.
  public class IS1001SettingsTests
  {
    // Runs a settings read as MainForm does: the device answers "\rRFS\r" with AReport, line by line.
    static T DoRead<T>(Func<Action<string>, Action<bool, T>, MainForm.tCombinedDataReceivedEvent> AStart, IEnumerable<string> AReport, out bool IsSuccess) {
      var ADone = new ManualResetEventSlim();
      // The send lambda reaches the handlers through this variable, which holds what AStart
      // returns.
      MainForm.tCombinedDataReceivedEvent AEvents = null;
      T AResult = default(T);
      bool ASuccess = false;
      // Only "\rRFS\r" is answered, with every report line in order, and other strings get
      // nothing; the completion stores the result and the settings before setting ADone.
      AEvents = AStart(s => { if (s == "\rRFS\r") foreach (var l in AReport) AEvents.DataReceivedEvent(l); }, (ok, S) => { ASuccess = ok; AResult = S; ADone.Set(); });
      // The read has 10 seconds to complete, so a read waiting on a silent reader must end within
      // that time.
      Assert.True(ADone.Wait(10000), "the settings read did not complete");
      IsSuccess = ASuccess;
      return AResult;
    }

    // Runs a text job; ARepliesTo gives the device's lines for each string sent.
    static List<string> DoExchange(Func<Action<string>, Action<bool, string>, MainForm.DeviceManager_DataReceivedEventHandler> AStart, Func<string, string[]> ARepliesTo, out bool IsSuccess, out string AMessage) {
      // Every string sent is kept in order for the tests to compare.
      var ASent = new List<string>();
      var ADone = new ManualResetEventSlim();
      MainForm.DeviceManager_DataReceivedEventHandler AHandler = null;
      bool ASuccess = false; string AMsg = null;
      // Replies reach the handler before the send call returns, one line at a time.
      AHandler = AStart(s => { ASent.Add(s); foreach (var l in ARepliesTo(s)) AHandler(l); }, (ok, m) => { ASuccess = ok; AMsg = m; ADone.Set(); });
      Assert.True(ADone.Wait(10000), "the job did not complete");
      IsSuccess = ASuccess; AMessage = AMsg;
      return ASent;
    }

    // Reply frames as the reader sends them: A4, length, payload, CRC-16 high byte first, CR; and
    // the long form 7F F2 A4 E1, 16-bit length, payload, CRC-16.
    static byte[] Frame(byte[] APayload) {
      // The length byte counts the payload plus the two CRC bytes, so a 3-byte payload gives 5.
      var f = new List<byte> { 0xA4, (byte)(APayload.Length + 2) }; f.AddRange(APayload);
      // The CRC-16 covers A4, the length and the payload; it is appended high byte then low, and
      // the frame ends with a CR.
      ushort c = tCRC16.CalcArray(f.ToArray(), 0, f.Count); f.Add((byte)(c >> 8)); f.Add((byte)c); f.Add(0x0D);
      return f.ToArray();
    }
    static byte[] LongFrame(byte[] APayload) {
      // In the long form, the length is the payload length alone, big endian: 300 bytes gives 0x01
      // 0x2C.
      var f = new List<byte> { 0x7F, 0xF2, 0xA4, 0xE1, (byte)(APayload.Length >> 8), (byte)APayload.Length }; f.AddRange(APayload);
      // Its CRC covers the header, the length and the payload, and no CR follows.
      ushort c = tCRC16.CalcArray(f.ToArray(), 0, f.Count); f.Add((byte)(c >> 8)); f.Add((byte)c);
      return f.ToArray();
    }
    // Through the receive decoder, as MainForm hands frames on to the low-level handlers.
    static byte[] Decode(byte[] AFrame) {
      byte[] APayload = null;
      var ADecoder = new tCommProtocolClass();
      // The decoder must accept every byte, and the payload callback keeps the last payload handed
      // on.
      foreach (byte b in AFrame) Assert.True(ADecoder.VelnoriaLowLevelProtocol(b, p => APayload = p));
      // A frame that never completes leaves the payload null and fails here.
      Assert.NotNull(APayload);
      return APayload;
    }

    /// <summary>
    /// The MUX report without its end line, so tests can edit lines before DoReadMUX appends it.
    /// </summary>
    static readonly string[] MUXReport = new[] {
      "READER: Full Status Report", "  Reader Firmware Version: 1.4.2", "  ASB Board Firmware Version: 2.0.7", "  Date: 2024-03-05", "  Time: 14:05:09",
      "  Reader ID: 12", "  Reader Beeper: Enabled", "  Tag Display Format: DEC", "  Operation Mode: Scan", "  Reader Initiation Delay: Disabled",
      "  Auto Standby Activation Voltage: 18 V", "  Auto Standby Deactivation Voltage: 22 V", "  Standby Start Time: 07:00", "  Standby Duration: 03:00",
      "  Idling Time: 10 Min", "  Antennas Sequence: 135", "  Detection Counter: 2", "  HDX Detection: Enabled", "  Fastag Detection: Disabled",
      "  BioTherm Detection: Enabled", "  Tag Signal Detection: Disabled", "  FDX-B Scan Time: 60 ms", "  FDX-B Min. Scan Time: 20 ms", "  VTT Delay: 5 Sec",
      "  VTT: Automatic", "  Tag Comm. To Local Port: Enabled", "  Alarm Comm. To Local Port: Disabled", "  Message Comm. To Local Port: Enabled",
      "  Transfer Rate: 115200", "  Store Tags To Memory: Enabled", "  Store VTT Results To Memory: Disabled", "  Store Status Reports To Memory: Enabled",
      "  Noise Reports Delay: 15 Min", "  Status Reports Delay: 30 Min" };
    /// <summary>
    /// Nine lines for each of six antennas. Odd antennas are in the sequence, and antenna n gets
    /// tuning capacitors n × 3 and target phase 380 + n. So antenna 3 has phase 383 and antenna 6
    /// has 18 capacitors.
    /// </summary>
    static IEnumerable<string> MUXAntennas() => Enumerable.Range(1, 6).SelectMany(n => new[] {
      $"  Antenna {n} In Sequence: {(n % 2 == 1 ? "Yes" : "No")}", $"  Antenna {n} Exciter Level: 5", $"  Antenna {n} Dynamic Tuning: Enabled",
      $"  Antenna {n} Tuning Capacitors: {n * 3}", $"  Antenna {n} Target Phase: {380 + n}", $"  Antenna {n} Deviation: 10", $"  Antenna {n} Unique Mode: Unique",
      $"  Antenna {n} Unique Delay: 60 Sec", $"  Antenna {n} VTT Level: 128" });
    /// <summary>
    /// Appends the end line, without which the read does not complete successfully.
    /// </summary>
    static SettingsManager_IS1001MUX.tSettings DoReadMUX(IEnumerable<string> ALines, out bool IsSuccess) =>
      DoRead<SettingsManager_IS1001MUX.tSettings>((Send, Done) => SettingsManager_IS1001MUX.StartReadingSettingsAsync(CancellationToken.None, null, Send, null, Done),
        ALines.Concat(new[] { "READER: End Of Full Status Report" }), out IsSuccess);

    [Fact]
    public void MUX_full_status_report_is_read_into_the_reader_and_antenna_settings() {
      var S = DoReadMUX(MUXReport.Concat(MUXAntennas()), out bool ok);
      Assert.True(ok);
      Assert.True(S.AllDetected && S.AllValid);
      // The MUX reader's application code; the ASB board below gets 0x1864.
      Assert.Equal(0x1833, S.ReaderInformation.AppCode);
      // The version text names the model and the firmware reported.
      Assert.Equal("IS1001-MUX Application v.1.4.2", S.ReaderInformation.VersionStr);
      Assert.Equal(0x1864, S.ASBBoardInformation.AppCode);
      // The Date and Time lines are combined into one value.
      Assert.Equal(new DateTime(2024, 3, 5, 14, 5, 9), S.ReaderInformation.PresentDateTime);
      Assert.Equal(12, S.ReaderID.ParamValue);
      Assert.Equal("DEC", S.TagDisplayFormat.ParamValueStr);
      // "18 V" is read as 18.
      Assert.Equal(18, S.AutoStandbyVoltageLow.ParamValue);
      // "07:00" gives hour 7.
      Assert.Equal(7, S.StandbyStartTime.ParamValue);
      // The sequence is kept as the text "135".
      Assert.Equal("135", S.Sequence.ParamValue);
      Assert.Equal("115200", S.TransferRate.ParamValueStr);
      // Alternates with the odd antennas being in the sequence.
      Assert.Equal(new[] { "Yes", "No", "Yes", "No", "Yes", "No" }, S.AntennaSettings.Select(a => a.AntennaInSequence.ParamValue));
      Assert.Equal(383, S.AntennaSettings[2].AntennaTargetPhase.ParamValue);
      Assert.Equal(18, S.AntennaSettings[5].AntennaTuningCapacitors.ParamValue);
      // The rows of the antenna panel are rebound by position: the dynamic tuning row is the 7th.
      Assert.Same(S.AntennaSettings[3].AntennaDynamicTuning, S.AntennaSettings[3].Settings[6]);
    }

    [Fact]
    public void IS1001_full_status_report_is_read_into_its_settings() {
      // The IS1001 report names its model, "IS1001-12V", which leads the version text.
      var S = DoRead<SettingsManager_IS1001.tSettings>((Send, Done) => SettingsManager_IS1001.StartReadingSettingsAsync(CancellationToken.None, null, Send, null, Done), new[] {
        "READER: Full Status Report", "  Reader Model: IS1001-12V", "  Reader Firmware Version: 2.1.5", "  Date: 2024-03-05", "  Time: 14:05:09", "  Network Mode: MTS Node",
        "  Reader ID: 3", "  Reader Beeper: Disabled", "  Tag Display Format: HEX", "  Operation Mode: Standby", "  Sync Mode: Sec. Master",
        "  Auto Standby Activation Voltage: 10 V", "  Auto Standby Deactivation Voltage: 11 V", "  Standby Start Time: 22:00", "  Standby Duration: 08:00",
        "  Idling Time: 0 Min", "  Noise Reports Delay: 5 Min", "  Status Reports Delay: 60 Min", "  Store Tags To Memory: Enabled",
        "  Store VTT Results To Memory: Enabled", "  Store Status Reports To Memory: Disabled", "  Exciter Level: 7", "  Dynamic Tuning: Enabled",
        "  Tuning Capacitors: 14", "  Target Phase: 395", "  Deviation: 12", "  Unique Mode: Unique With Delay", "  Unique Delay: 30 Sec",
        "  Detection Counter: 3", "  HDX Detection: Enabled", "  Fastag Detection: Disabled", "  BioTherm Detection: Disabled", "  Tag Signal Detection: Enabled",
        "  FDX-B Scan Time: 40 ms", "  FDX-B Min. Scan Time: 20 ms", "  VTT Delay: 10 Sec", "  VTT: Disabled", "  Tag Comm. To Local Port: Enabled",
        "  Alarm Comm. To Local Port: Enabled", "  Message Comm. To Local Port: Enabled", "  Transfer Rate: 9600", "READER: End Of Full Status Report" }, out bool ok);
      Assert.True(ok);
      Assert.True(S.AllDetected && S.AllValid);
      // The IS1001's application code is 0x1830.
      Assert.Equal(0x1830, S.ReaderInformation.AppCode);
      Assert.Equal("IS1001-12V Application v.2.1.5", S.ReaderInformation.VersionStr);
      // MainForm offers to switch a reader found as an MTS node to standalone.
      Assert.True(S.NetworkMode.ParamValid && S.NetworkMode.ParamValue == 0);
      Assert.Contains("12V", S.ReaderModel.ParamValue);
      Assert.Equal("Sec. Master", S.SyncMode.ParamValueStr);
      // "22:00" gives hour 22.
      Assert.Equal(22, S.StandbyStartTime.ParamValue);
      // "11 V" is read as 11.
      Assert.Equal(11, S.AutoStandbyVoltageHigh.ParamValue);
      Assert.Equal(395, S.TargetPhase.ParamValue);
      Assert.Equal("Unique With Delay", S.UniqueMode.ParamValueStr);
      Assert.Equal("9600", S.TransferRate.ParamValueStr);
    }

    [Fact]
    public void MC_full_status_report_is_read_into_the_controller_gateway_and_node_settings() {
      // The MC report has node lines only for nodes 01 and 03.
      var S = DoRead<SettingsManager_IS1001MC.tSettings>((Send, Done) => SettingsManager_IS1001MC.StartReadingSettingsAsync(CancellationToken.None, null, Send, null, Done), new[] {
        "CONTROLLER: Full Status Report", "  Controller Firmware Version: 1.4.2", "  Gateway Firmware Version: 3.0.1", "  Serial Number: MC-000123",
        "  Date: 2024-03-05", "  Time: 14:05:09", "  Input Power Mode: 12V", "  Controller ID: 1F", "  Controller Beeper: Enabled", "  Tag Display Format: HEX",
        "  Operation Mode: Scan", "  Detection Counter: 1", "  HDX Detection: Enabled", "  Fastag Detection: Enabled", "  BioTherm Detection: Disabled",
        "  Tag Signal Detection: Enabled", "  FDX-B Scan Time: 50 ms", "  VTT Delay: 0 Sec", "  Primary Nodes Sequence: 123", "  Secondary Nodes Sequence: 3",
        "  VTT: Manual", "  Tag Comm. To Local Port: Enabled", "  Alarm Comm. To Local Port: Enabled", "  Message Comm. To Local Port: Disabled",
        "  Store VTT Results To Memory: Enabled", "  External File Duration: 12 Hrs", "  External File Number: 4", "  Noise Reports Delay: 0 Min",
        "  Status Reports Delay: 60 Min", "  Node 01 Firmware Version: 2.3.4", "  Node 01 Serial Number: 40021", "  Node 01 Connected: Yes",
        "  Node 01 Exciter Level: 4", "  Node 03 Connected: No", "  Node 03 Unique Delay: 45 Sec", "CONTROLLER: End Of Full Status Report" }, out bool ok);
      Assert.True(ok);
      Assert.True(S.AllDetected && S.AllValid);
      // The controller's application code is 0x1820, and the gateway's is 0x1840.
      Assert.Equal(0x1820, S.ControllerInformation.AppCode);
      Assert.Equal(0x1840, S.GatewayInformation.AppCode);
      Assert.Equal("IS1001-12V Application v.2.3.4", S.NodeReaderInformation[0].VersionStr);
      // Node 03 reports no firmware, so its reader information keeps application code 0.
      Assert.Equal(0, S.NodeReaderInformation[2].AppCode);
      // The firmware is kept as text.
      Assert.Equal("1.4.2", S.DeviceFirmware.ParamValue);
      // "1F" is read as hex, 31.
      Assert.Equal(0x1F, S.ControllerID.ParamValue);
      // "12V" input power gives value 1.
      Assert.Equal(1, S.PowerMode.ParamValue);
      // Nodes 01 and 03 are reported and node 02 is not.
      Assert.Equal(new[] { true, false, true }, S.NodeSettings.Take(3).Select(n => n.NodeReported));
      Assert.Equal("Yes", S.NodeSettings[0].NodeConnected.ParamValue);
      Assert.Equal("40021", S.NodeSettings[0].NodeSerialNumber.ParamValue);
      Assert.Equal(4, S.NodeSettings[0].NodeExciterLevel.ParamValue);
      // "45 Sec" gives 45 under NodeSettings[2], which is node 03.
      Assert.Equal(45, S.NodeSettings[2].NodeUniqueDelay.ParamValue);
    }

    [Fact]
    public void Unknown_or_not_available_replies_leave_the_setting_not_valid_and_a_silent_reader_fails() {
      // "Turbo" is not a known operation mode, and "N/A" stands where a transfer rate is expected.
      var S = DoReadMUX(MUXReport.Select(l => l.Replace("Operation Mode: Scan", "Operation Mode: Turbo").Replace("Transfer Rate: 115200", "Transfer Rate: N/A")).Concat(MUXAntennas()), out bool ok);
      // Bad values do not fail the read itself.
      Assert.True(ok);
      // An unknown value is neither detected nor valid.
      Assert.False(S.OperationMode.ParamDetected || S.OperationMode.ParamValid);
      Assert.True(S.TransferRate.ParamDetected);
      // "N/A" counts as detected but not valid.
      Assert.False(S.TransferRate.ParamValid);
      Assert.False(S.AllValid);
      Assert.Contains("outdated or not supported", S.ErrorMessage);

      // No end of report: the read fails and nothing counts as detected.
      S = DoRead<SettingsManager_IS1001MUX.tSettings>((Send, Done) => SettingsManager_IS1001MUX.StartReadingSettingsAsync(CancellationToken.None, null, Send, null, Done), new string[0], out ok);
      Assert.False(ok);
      // Nothing was read, so the application code stays at 0.
      Assert.Equal(0, S.ReaderInformation.AppCode);
      Assert.Equal("IS1001-MUX reader not responding.", S.ErrorMessage);
    }

    [Fact]
    public void Changed_settings_give_their_commands() {
      var S = new SettingsManager_IS1001MUX.tSettings();
      // Index 3 is antenna 4, so dynamic tuning on goes out as "S4A1".
      Assert.Equal("S4A1\r", S.AntennaSettings[3].AntennaDynamicTuning.Command(true));
      // The exciter level is zero-padded to two digits.
      Assert.Equal("SAL05\r", S.ExciterLevel.Command(5));
      // The unique delay is zero-padded to three digits.
      Assert.Equal("SAU060\r", S.UniqueDelay.Command(60));
      Assert.Equal("ASQ1236\r", S.Sequence.Command("1236"));
      // false is sent as 0.
      Assert.Equal("CTL0\r", S.TagsToLocalPort.Command(false));
      Assert.Equal("TDF1\r", S.TagDisplayFormat.Command(1));
      // A node value comes packed under its one-based node number; unpacked it goes to its own node.
      var M = new SettingsManager_IS1001MC.tSettings();
      // 3 << 8 | 45 = 813: the high byte selects node 3 and the low byte carries 45, giving
      // "N03L45".
      Assert.Equal("N03L45\r", M.NodeSettings[2].NodeExciterLevel.Command(3 << 8 | 45));
      // 10 << 8 | 1 selects node 10, written as two hex digits "0A".
      Assert.Equal("N0AB1\r", M.NodeSettings[9].NodeBeeper.Command(10 << 8 | 1));
      // An unpacked value goes under the row's own node: index 1 gives "N02".
      Assert.Equal("N02T128\r", M.NodeSettings[1].NodeVTTLevel.Command(128));
      // 31 is written as hex "1F".
      Assert.Equal("CID1F\r", M.ControllerID.Command(31));
      Assert.Equal("SP395\r", new SettingsManager_IS1001.tSettings().TargetPhase.Command(395));
      // The switch to standalone MainForm sends as "rnms".
      Assert.Equal("RNMS\r", new SettingsManager_IS1001.tSettings().NetworkMode.Command(1));
    }

    [Fact]
    public void Date_time_reset_and_erase_are_confirmed_by_the_reader() {
      var ATime = new DateTime(2024, 3, 5, 14, 5, 9);
      var ASent = DoExchange((Send, Done) => SettingsManager_IS1001.StartSettingDateTimeAsync(CancellationToken.None, ATime, Send, null, Done),
        s => s == "RDT\r" ? new[] { "  Date: 2024-03-05", "  Time: 14:05:10" } : new string[0], out bool ok, out string AMessage);
      // The date and time go out together as yyyy-MM-dd,HH:mm:ss, followed by a read-back with
      // "RDT".
      Assert.Equal(new[] { "SDT2024-03-05,14:05:09\r", "RDT\r" }, ASent);
      // A read-back of 14:05:10, one second after the time set, still counts as success.
      Assert.True(ok, AMessage);
      // A clock that did not take the time is reported.
      DoExchange((Send, Done) => SettingsManager_IS1001.StartSettingDateTimeAsync(CancellationToken.None, ATime, Send, null, Done),
        s => s == "RDT\r" ? new[] { "  Date: 2000-01-01", "  Time: 00:00:05" } : new string[0], out ok, out AMessage);
      // A read-back far from the time set fails, and the message quotes the time the reader gave.
      Assert.False(ok);
      Assert.Contains("2000-01-01 00:00:05", AMessage);

      ASent = DoExchange((Send, Done) => SettingsManager_IS1001MUX.StartResettingParametersToDefaultAsync(CancellationToken.None, Send, null, null, Done),
        s => new[] { "Factory Default Parameters Restored" }, out ok, out AMessage);
      // The reset is a single "FDP", confirmed by the restored line.
      Assert.Equal(new[] { "FDP\r" }, ASent);
      Assert.True(ok);

      ASent = DoExchange((Send, Done) => SettingsManager_IS1001MUX.StartErasingEntireMemoryAsync(CancellationToken.None, Send, null, Done),
        s => s == "Y\r" ? new[] { "Erasing 50%", "Erasing Complete" } : new string[0], out ok, out AMessage);
      // The erase confirms its prompt with "Y\r", and a progress line may come before "Erasing
      // Complete".
      Assert.Equal(new[] { "MEE\r", "Y\r" }, ASent);
      Assert.True(ok);
      DoExchange((Send, Done) => SettingsManager_IS1001.StartErasingEntireMemoryAsync(CancellationToken.None, Send, null, Done),
        s => s == "Y\r" ? new[] { "Erase Cancelled" } : new string[0], out ok, out AMessage);
      // "Erase Cancelled" ends the job as a failure with its own message.
      Assert.False(ok);
      Assert.Equal("IS1001 reader memory erase was cancelled.", AMessage);
      ASent = DoExchange((Send, Done) => SettingsManager_IS1001MC.StartErasingBackupTagMemoryAsync(CancellationToken.None, Send, null, Done),
        s => s == "Y\r" ? new[] { "Backup Memory Erase Complete" } : new string[0], out ok, out AMessage);
      // The backup memory erase uses "MBE" and the same "Y\r" confirmation.
      Assert.Equal(new[] { "MBE\r", "Y\r" }, ASent);
      Assert.Equal("IS1001-MC Master Controller backup tag memory erased.", AMessage);
    }

    // A record frame's payload as the reader answers the 0x71 request: 0x71, record number, tag ID
    // least significant byte first, date and time, temperature in tenths, reader ID, antenna.
    static byte[] TagRecord(int ANumber) {
      // The record number goes big endian after the 0x71 request code.
      var b = new List<byte> { 0x71, (byte)(ANumber >> 24), (byte)(ANumber >> 16), (byte)(ANumber >> 8), (byte)ANumber };
      // Country 999 at bit 38, with the record number as national number; for record 66 this shows
      // as "999 000000000066".
      ulong AID = (999UL << 38) | (uint)ANumber;
      for (int k = 0; k < 6; k++) b.Add((byte)(AID >> (8 * k)));
      // For record 66: seconds 66 % 60 = 6, temperature 0x017B = 379 tenths = 37.9, reader 12,
      // antenna 1 + 66 % 6 = 1.
      b.AddRange(new byte[] { 24, 3, 5, 14, 5, (byte)(ANumber % 60), 0x01, 0x7B, 12, (byte)(1 + ANumber % 6) });
      return b.ToArray();
    }

    [Fact]
    public void Framed_tag_batches_are_decoded_into_tags_and_a_damaged_batch_is_asked_again() {
      var ARequests = new List<byte[]>();
      var ARequest = new List<byte>();
      var ATags = new List<tDecodedTag>();
      var ADone = new ManualResetEventSlim();
      bool ok = false;
      MainForm.tCombinedDataReceivedEvent AEvents = null;
      // Download in batches of 64, starting from position 0.
      AEvents = SettingsManager_IS1001MUX.StartDownloadingTagsAsync(CancellationToken.None, 64, 0, b => {
        ARequest.Add(b);
        // Request bytes are gathered until the CR that ends each request.
        if (b != 0x0D) return;
        ARequests.Add(ARequest.ToArray()); ARequest.Clear();
        var R = ARequests.Last();
        // The batch position sits big endian in bytes 4 to 7 of the request.
        int APosition = R[4] << 24 | R[5] << 16 | R[6] << 8 | R[7];
        // 64 records, then the last 3; the first answer for the last batch counts 4 and loses one.
        int ACount = APosition == 0 ? 64 : 3;
        // Each record is framed, decoded and handed on as MainForm hands on low-level payloads.
        for (int i = 0; i < ACount; i++) AEvents.LowLevelDataReceivedEvent(Decode(Frame(TagRecord(APosition + i + 1))));
        // The 0x72 frame closes a batch with its count; the answer to the second request claims 4
        // while only 3 records came.
        AEvents.LowLevelDataReceivedEvent(Decode(Frame(new byte[] { 0x72, 0, (byte)(ARequests.Count == 2 ? 4 : ACount) })));
      }, null, l => ATags.AddRange(l), (s, m) => { ok = s; ADone.Set(); });
      Assert.True(ADone.Wait(10000));
      Assert.True(ok);
      // The first request asks for 64 records from position 0.
      Assert.Equal(new byte[] { 0xA5, 0x0B, 0xA4, 0x71, 0, 0, 0, 0, 0, 64, 0x0D }, ARequests[0]);
      Assert.Equal(new byte[] { 0xA5, 0x0B, 0xA4, 0x71, 0, 0, 0, 64, 0, 64, 0x0D }, ARequests[1]);
      Assert.Equal(ARequests[1], ARequests[2]);
      // The damaged batch is asked again once, and the repeat answer counts 3.
      Assert.Equal(3, ARequests.Count);
      // 64 + 3 = 67: the records from the damaged answer are not kept alongside the repeat.
      Assert.Equal(67, ATags.Count);
      // Index 65 is record 66.
      var ATag = ATags[65];
      Assert.Equal("999 000000000066", tTagClass.DoTagIDToStr(ATag.TagID, tTagClass.tTagDisplayFormat.DEC));
      Assert.Equal(new DateTime(2024, 3, 5, 14, 5, 6), ATag.ScanDateTime);
      Assert.Equal(66u, ATag.SerialNum);
      Assert.Equal(1, ATag.AntennaID);
      Assert.Equal(12, ATag.ReaderID);
      Assert.Equal(37.9, ATag.Temperature, 3);
    }

    [Fact]
    public void Frames_longer_than_255_bytes_pass_the_receive_decoder() {
      // The long form carries a 16-bit length; a 300-byte payload comes through whole.
      var APayload = Enumerable.Range(0, 300).Select(i => (byte)i).ToArray();
      Assert.Equal(APayload, Decode(LongFrame(APayload)));
    }

    [Fact]
    public void Live_diagnostics_report_becomes_the_tables_and_charts_values() {
      // The 113-byte report: 0x63, reader ID, mode, input voltage, ..., then 14 bytes per antenna.
      var R = new byte[113]; R[0] = 0x63; R[1] = 0x0C; R[2] = 0x10; R[3] = 0x00; R[4] = 0xF0; R[13] = 0x80; R[14] = 0x19;
      // Antenna 2's block starts 14 bytes after antenna 1's at 29; it is marked in sequence, with
      // 0x0190 = 400 and 0x0186 = 390 in its two phase fields.
      int A2 = 29 + 14; R[A2] = 1; R[A2 + 2] = 0x01; R[A2 + 3] = 0x90; R[A2 + 4] = 0x01; R[A2 + 5] = 0x86;
      var ASent = new List<byte>();
      var AData = new BlockingCollection<tLiveDiagsData>();
      var AStatus = new BlockingCollection<tLiveDiagsStatus>();
      var cts = new CancellationTokenSource();
      // A short update period keeps the polls frequent during the test.
      var ASettings = new tLiveDiagsSettings() { UpdatePeriod = 50 };
      MainForm.tLiveDiagsCombinedEvent AEvents = null;
      // Each CR that ends a poll is answered with the whole report, framed with Frame, so the CRC
      // and the CR match.
      AEvents = SettingsManager_IS1001MUX.StartLiveDiagsAsync(cts.Token, ASettings, b => {
        ASent.Add(b);
        // Answered as raw bytes, as they come while MainForm's frame decoder is off.
        // A poll sent before the handlers are attached goes unanswered, as on the port.
        if ((b == 0x0D) && (AEvents != null)) foreach (byte f in Frame(R)) AEvents.ByteReceivedEvent(f);
      }, s => AStatus.Add(s), d => AData.Add(d), null);
      try {
        Assert.True(AData.TryTake(out var D, 5000));
        // The poll sent is A5 05 A4 70 CR.
        Assert.Equal(new byte[] { 0xA5, 0x05, 0xA4, 0x70, 0x0D }, ASent.Take(5).ToArray());
        Assert.Equal(0x1833, D.AppCode);
        var AReader = D.Groups.Single(g => g.GroupName == "Reader");
        Assert.Equal("24", AReader.Params.Single(p => p.ParamName == "Input Voltage").ParamValues[0].ParamValueStr);
        Assert.Equal("Scan", AReader.Params.Single(p => p.ParamName == "Operation Mode").ParamValues[0].ParamValueStr);
        // The sign and magnitude of 0x8019 give -2.5.
        Assert.Equal("-2.5", AReader.Params.Single(p => p.ParamName == "Temperature").ParamValues[0].ParamValueStr);
        var AAntennas = D.Groups.Single(g => g.GroupName == "Antennas");
        var APhase = AAntennas.Params.Single(p => p.ParamName == "Relative Phase");
        // The relative phase is drawn as a chart.
        Assert.True(APhase.F_DrawChart);
        Assert.Equal("Antenna 2", APhase.ParamValues[1].ValueName);
        // 390 - 400 = -10 for antenna 2.
        Assert.Equal(-10, APhase.ParamValues[1].ParamValue);
        // Only antenna 2 was marked in sequence.
        Assert.Equal(new[] { "No", "Yes", "No" }, AAntennas.Params.Single(p => p.ParamName == "In Sequence").ParamValues.Take(3).Select(v => v.ParamValueStr));
        Assert.True(AStatus.TryTake(out var S, 1000));
        Assert.Equal("Receiving", S.StatusStr);
        // Pause is shown as stopped by the user.
        AEvents.SettingsChangedEvent(new tLiveDiagsSettings() { F_Running = false });
        Assert.True(AStatus.TryTake(out S, 2000));
        // A pause sent through SettingsChangedEvent is reported as stopped by the user.
        Assert.Same(tLiveDiagsStatus.LDSUser, S);
      } finally { cts.Cancel(); }
    }

    [Fact]
    public void MC_live_diagnostics_report_gives_a_column_per_node() {
      // The 162-byte report from 3: 11 bytes per node from 22; node 2's phase in the top 10 bits.
      var R = new byte[162]; R[0] = 3; R[2] = 2; R[3] = 3; R[4] = 1; int N2 = 22 + 11; R[N2] = 0x64; R[N2 + 10] = 3;
      var AData = new BlockingCollection<tLiveDiagsData>();
      var cts = new CancellationTokenSource();
      MainForm.tLiveDiagsCombinedEvent AEvents = null;
      // Unlike the MUX test, the reply is decoded first and handed on as a payload through
      // LowLevelDataReceivedEvent.
      AEvents = SettingsManager_IS1001MC.StartLiveDiagsAsync(cts.Token, new tLiveDiagsSettings(), b => { if ((b == 0x0D) && (AEvents != null)) AEvents.LowLevelDataReceivedEvent(Decode(Frame(R))); }, null, d => AData.Add(d), null);
      try {
        Assert.True(AData.TryTake(out var D, 5000));
        var AController = D.Groups.Single(g => g.GroupName == "Controller");
        Assert.Equal("Scan", AController.Params.Single(p => p.ParamName == "Operation Mode").ParamValues[0].ParamValueStr);
        Assert.Equal("Present", AController.Params.Single(p => p.ParamName == "Sync Input").ParamValues[0].ParamValueStr);
        var ANodes = D.Groups.Single(g => g.GroupName == "Nodes");
        // Each node parameter has twelve values, one per node.
        Assert.Equal(12, ANodes.Params[0].ParamValues.Count);
        Assert.Equal("Node 02", ANodes.Params[0].ParamValues[1].ValueName);
        Assert.Equal("400", ANodes.Params.Single(p => p.ParamName == "Phase").ParamValues[1].ParamValueStr);
        Assert.Equal("Yes", ANodes.Params.Single(p => p.ParamName == "Connected").ParamValues[1].ParamValueStr);
        Assert.Equal("No", ANodes.Params.Single(p => p.ParamName == "Connected").ParamValues[0].ParamValueStr);
      } finally { cts.Cancel(); }
    }
  }
}
