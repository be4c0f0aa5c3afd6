using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DeviceMan;
using Xunit;

namespace DeviceMan.Tests
{
  // The device jobs against the reader stand-in (stubs/ReaderSim) started as a process on 127.0.0.1:
  // the program's own settings classes driven over TCPPortClass, with the received bytes cut into
  // lines (and ASR650 frames) as MainForm.25.cs DoRecBytes does. One test per reader family.
  public class ReaderSimTests
  {
    sealed class tSimLink : IDisposable
    {
      readonly Process Sim;
      readonly TCPPortClass Port = new TCPPortClass(new Control());
      readonly Thread Pump;
      volatile bool F_Stop;
      readonly tCommProtocolClass Protocol = new tCommProtocolClass();
      // Whom the received lines and low-level frames go to, as MainForm hands them to the running
      // operation; whether ASR650 frames are decoded (the BLE logger's direct channel is open) or
      // Velnoria low-level frames (F_EnableVelnoriaLowLevelProtocol).
      public volatile MainForm.DeviceManager_DataReceivedEventHandler Receiver;
      public volatile MainForm.DeviceManager_LowLevelDataReceivedEventHandler LowLevelReceiver;
      public volatile bool F_Frames, F_LowLevel;

      public tSimLink(string AModel) {
        Sim = StartSim("--model " + AModel + " --port 0");
        int APortNumber = int.Parse(Sim.StandardOutput.ReadLine().Split(':').Last());
        Port.DoStart(new tTCPPortParameters { AAddress = "127.0.0.1", APort = APortNumber });
        Assert.True(Wait(() => Port.IsConnected), "no connection to the stand-in");
        var ALine = new StringBuilder();
        bool F_LastCR = false;
        Pump = new Thread(() => {
          while (!F_Stop) {
            byte[] ABytes = Port.GetReceived();
            if (ABytes.Length == 0) { Thread.Sleep(20); continue; }
            foreach (byte b in ABytes) {
              if (F_LowLevel && Protocol.VelnoriaLowLevelProtocol(b, p => LowLevelReceiver?.Invoke(p))) continue;
              if (F_Frames && Protocol.AgridentProtocol(b, (AData, ARaw) => Receiver?.Invoke(Convert.ToBase64String(AData)))) continue;
              if ((b == 13) || ((b == 10) && !F_LastCR)) {
                if (ALine.Length > 0) Receiver?.Invoke(ALine.ToString());
                ALine.Clear();
              }
              else if ((b >= 32) && (b < 127)) ALine.Append((char)b);
              F_LastCR = (b == 13);
            }
          }
        }) { IsBackground = true };
        Pump.Start();
      }

      public void Send(string AString) => Port.SendString(AString);
      public void Send(byte AByte) => Port.SendByte(AByte);
      public void Send(byte[] ABytes) => Port.SendBuffer(ABytes);

      // Runs one operation to its end: AStart gets the callback that signals completion and
      // returns the handler the received lines go to.
      public void Run(Func<Action, MainForm.DeviceManager_DataReceivedEventHandler> AStart) {
        var ADone = new ManualResetEventSlim();
        Receiver = AStart(() => ADone.Set());
        Assert.True(ADone.Wait(20000), "the operation did not complete");
        Receiver = null;
      }

      // Sends the commands 100 ms apart, as MainForm's download does, and gives the lines that
      // come until the one AIsLast takes.
      public List<string> Collect(Func<string, bool> AIsLast, params string[] ACommands) {
        var ALines = new List<string>();
        var ADone = new ManualResetEventSlim();
        Receiver = ALine => { lock (ALines) ALines.Add(ALine); if (AIsLast(ALine)) ADone.Set(); };
        foreach (string ACommand in ACommands) { Send(ACommand); Thread.Sleep(100); }
        Assert.True(ADone.Wait(10000), "the reader did not end its reply");
        Receiver = null;
        return ALines;
      }

      public void Dispose() {
        F_Stop = true;
        Port.DoStop();
        try { Sim.Kill(); } catch { }
      }
    }

    static Process StartSim(string AArguments) {
      string ADir = AppDomain.CurrentDomain.BaseDirectory;
      while (!Directory.Exists(Path.Combine(ADir, "stubs", "ReaderSim"))) ADir = Path.GetDirectoryName(ADir);
      string AExe = Directory.GetFiles(Path.Combine(ADir, "stubs", "ReaderSim", "bin"), "ReaderSim.exe", SearchOption.AllDirectories).OrderBy(File.GetLastWriteTime).Last();
      return Process.Start(new ProcessStartInfo("mono", "\"" + AExe + "\" " + AArguments) { UseShellExecute = false, RedirectStandardOutput = true });
    }

    // The tag records among the lines of a download, as MainForm.26.cs DoProcessDownloadReceived
    // takes them.
    static List<tDecodedTag> Records(List<string> ALines, tReader.ReaderType AReader, tAppSettings.tDateFormat ADateFormat) =>
      ALines.Select(x => tTagClass.DoParseDownloadRecord(x, AReader, (int)ADateFormat)).Where(x => x.TagID > 0).ToList();

    static bool Wait(Func<bool> ACondition, int AMilliseconds = 10000) {
      var ADeadline = DateTime.Now.AddMilliseconds(AMilliseconds);
      while (DateTime.Now < ADeadline) {
        if (ACondition()) return true;
        Thread.Sleep(20);
      }
      return ACondition();
    }

    [Fact]
    public void HPR_Plus_settings_read_set_and_memory_erased() {
      using (var L = new tSimLink("hprplus")) {
        SettingsManager_HPRPlus.tSettings S = null;
        L.Run(Done => SettingsManager_HPRPlus.StartReadingSettingsAsync(CancellationToken.None, L.Send, L.Send, null, (ok, s) => { S = s; Done(); }));
        Assert.True(S.AllValid, S.ErrorMessage);
        Assert.Equal("2.05.03", S.ReaderInformation.VersionStr);
        Assert.Equal("MM/DD/YYYY", S.DateFormat.ParamValueStr);

        L.Send(S.DateFormat.Command(2));
        L.Run(Done => SettingsManager_HPRPlus.StartReadingSettingsAsync(CancellationToken.None, L.Send, L.Send, null, (ok, s) => { S = s; Done(); }));
        Assert.Equal("ISO 8601", S.DateFormat.ParamValueStr);

        // MainForm's download, in the date format it sets first.
        var ATags = Records(L.Collect(x => x.Contains("Download Complete"), "s 7 2\r\n", "s 43 0\r\n", "FdA\r\n"), tReader.ReaderType.HPR, tAppSettings.tDateFormat.ISO);
        Assert.Equal(5, ATags.Count);
        Assert.Single(ATags, x => tTagClass.IsTagTestTag(x.TagID));
        Assert.Single(ATags, x => x.Temperature == 38.5);

        bool IsErased = false;
        L.Run(Done => SettingsManager_HPRPlus.StartErasingEntireMemoryAsync(CancellationToken.None, L.Send, null, (ok, msg) => { IsErased = ok; Done(); }));
        Assert.True(IsErased);
      }
    }
    [Fact]
    public void HPR_Lite_clock_set_from_the_computer_clock() {
      using (var L = new tSimLink("hprlite")) {
        SettingsManager_HPRLite.tSettings S = null;
        Action ARead = () => L.Run(Done => SettingsManager_HPRLite.StartReadingSettingsAsync(CancellationToken.None, L.Send, L.Send, null, null, (ok, supported, compatible, s) => { S = s; Done(); }));
        ARead();
        Assert.True(S.AllValid, S.ErrorMessage);
        Assert.True(Math.Abs((S.ReaderInformation.PresentDateTime - DateTime.Now).TotalSeconds) > 60);

        bool IsSet = false;
        L.Run(Done => SettingsManager_HPRLite.StartSettingDateTimeAsync(CancellationToken.None, DateTime.Now, L.Send, null, (ok, msg) => { IsSet = ok; Done(); }));
        Assert.True(IsSet);
        ARead();
        Assert.True(Math.Abs((S.ReaderInformation.PresentDateTime - DateTime.Now).TotalSeconds) < 5);
      }
    }

    [Fact]
    public void Measuring_board_status_report_read_and_output_format_set() {
      using (var L = new tSimLink("measuringboard")) {
        SettingsManager_MeasuringBoard.tSettings S = null;
        Action ARead = () => L.Run(Done => SettingsManager_MeasuringBoard.StartReadingSettingsAsync(CancellationToken.None, L.Send, L.Send, null, s => { S = s; Done(); }).DataReceivedEvent);
        ARead();
        Assert.True(S.AllValid, S.ErrorMessage);
        Assert.Equal("Full", S.OutputFormat.ParamValueStr);
        L.Send(S.OutputFormat.Command(1));
        ARead();
        Assert.Equal("Short", S.OutputFormat.ParamValueStr);
      }
    }

    [Fact]
    public void USB_logger_status_report_read_and_time_sync_delay_set() {
      using (var L = new tSimLink("usblogger")) {
        SettingsManager_USBLogger.tSettings S = null;
        Action ARead = () => L.Run(Done => SettingsManager_USBLogger.StartReadingSettingsAsync(CancellationToken.None, tReader.ReaderType.USBLoggerIS1001, L.Send, L.Send, null, s => { S = s; Done(); }).DataReceivedEvent);
        ARead();
        Assert.True(S.AllValid, S.ErrorMessage);
        Assert.Equal(0x1841, S.LoggerInformation.AppCode);
        L.Send(S.DualReaderTimeSyncDelay.Command(5));
        ARead();
        Assert.Equal(5, S.DualReaderTimeSyncDelay.ParamValue);
      }
    }

    [Fact]
    public void ASR650_settings_read_and_set_through_the_BLE_logger_direct_channel() {
      using (var L = new tSimLink("bleasr650")) {
        // Opened with "cdc" and closed with CR, QUIT, CR, as MainForm-BLEASR650.cs does.
        L.Send("\rcdc\r");
        Thread.Sleep(300);
        L.F_Frames = true;
        SettingsManager_ASR650.tSettings S = null;
        Action ARead = () => L.Run(Done => SettingsManager_ASR650.StartReadingSettingsAsync(CancellationToken.None, L.Send, L.Send, null, s => { S = s; Done(); }));
        ARead();
        Assert.True(S.AllDetected, S.ErrorMessage);
        Assert.Equal("2.15", S.FirmwareVersion.VersionStr);
        Assert.Equal("1-2-3-4", S.ActiveAntennas.ParamValueStr);

        // Antenna diagnostics (FDiagsASR650), one pass over the active antennas.
        SettingsManager_ASR650.tReaderDiags ADiags = null;
        var cts = new CancellationTokenSource();
        L.Run(Done => SettingsManager_ASR650.StartReadingDiagsAsync(cts.Token, L.Send, L.Send, d => { ADiags = d; cts.Cancel(); }, msg => Done()));
        Assert.Equal(new[] { "Tuned", "Tuned", "Tuned", "Tuned" }, ADiags.AntennaDiags.Take(4).Select(x => x.StatusStr));
        Assert.True(ADiags.AntennaDiags[0].Amplitude > 0 && ADiags.AntennaDiags[0].FDXSignalLevel > 0);

        L.Send(Convert.FromBase64String(S.RFPower.Command(4)));
        L.Send(Convert.FromBase64String(S.ActiveAntennas.Command(0x0210)));
        ARead();
        Assert.Equal(4, S.RFPower.ParamValue);
        Assert.Equal("5-10", S.ActiveAntennas.ParamValueStr);

        L.F_Frames = false;
        string AClosed = null;
        L.Receiver = ALine => AClosed = ALine;
        L.Send(13); L.Send(new byte[] { 0x11, 0x15, 0x09, 0x14 }); L.Send(13);
        Assert.True(Wait(() => AClosed == "Direct Communication Channel To Reader Closed"));
      }
    }
    [Fact]
    public void BLE_logger_settings_clock_tags_and_erase_and_the_RM310_behind_its_direct_channel() {
      using (var L = new tSimLink("blerm310")) {
        // The RM310 section: the direct channel opened, as MainForm.5.cs does, a setting, the
        // erase button, and the channel closed with CR, QUIT, CR.
        L.Send("\rcdc\r");
        Thread.Sleep(300);
        SettingsManager_RM310.tSettings R = null;
        Action AReadRM310 = () => L.Run(Done => SettingsManager_RM310.StartReadingSettingsAsync(CancellationToken.None, L.Send, L.Send, null, r => { R = r; Done(); }));
        AReadRM310();
        Assert.True(R.AllValid, R.ErrorMessage);
        L.Send(R.ReaderID.Command(12));
        AReadRM310();
        Assert.Equal(12, R.ReaderID.ParamValue);
        Assert.Equal("*L0000", L.Collect(x => x.StartsWith("*L"), "C\r", "l").Last());
        L.Send(13); L.Send(new byte[] { 0x11, 0x15, 0x09, 0x14 }); L.Send(13);

        // The logger section, with the low-level protocol back on.
        L.F_LowLevel = true;
        SettingsManager_BLE.tSettings S = null;
        Action ARead = () => L.Run(Done => SettingsManager_BLE.StartReadingSettingsAsync(CancellationToken.None, tReader.ReaderType.BLERM310, L.Send, L.Send, null, s => { S = s; Done(); }).DataReceivedEvent);
        ARead();
        Assert.True(S.AllValid, S.ErrorMessage);
        Assert.Equal("RM310", S.AttachedReader.ParamValueStr);
        Assert.True(Math.Abs((S.LoggerInformation.PresentDateTime - DateTime.Now).TotalSeconds) > 60);
        L.Send(S.UniqueDelay.Command(15));
        bool IsSet = false;
        L.Run(Done => SettingsManager_BLE.StartSettingDateTimeAsync(CancellationToken.None, DateTime.Now, L.Send, null, (ok, msg) => { IsSet = ok; Done(); }));
        Assert.True(IsSet);
        ARead();
        Assert.Equal(15, S.UniqueDelay.ParamValue);

        // MainForm.26.cs's download in batches (of 2 here) up to the tags in memory; the request
        // may go out before the job's handlers are handed back.
        var ATags = new List<tDecodedTag>();
        MainForm.tCombinedDataReceivedEvent E = null;
        L.LowLevelReceiver = p => { SpinWait.SpinUntil(() => E != null, 5000); E.LowLevelDataReceivedEvent(p); };
        L.Run(Done => (E = SettingsManager_BLE.StartDownloadingTagsAsync(CancellationToken.None, 2, (int)S.TagsMemoryCount.ParamValue, L.Send, null, ATags.AddRange, (ok, msg) => Done())).DataReceivedEvent);
        Assert.Equal(5, ATags.Count);
        Assert.Single(ATags, x => x.Temperature == 38.5);
        Assert.All(ATags, x => Assert.Equal(12, x.ReaderID));

        // MainForm.27.cs's erase, done at the first "... complete".
        L.Collect(x => x.ToLower().Contains("eras") && x.ToLower().Contains("complete"), "MFE\r\nY\r\n", "MEE\r\nY\r\n");
        ARead();
        Assert.Equal(0, S.TagsMemoryCount.ParamValue);
      }
    }

    [Fact]
    public void IS1001_MUX_settings_clock_tags_live_diagnostics_and_erase() {
      using (var L = new tSimLink("is1001mux")) {
        L.F_LowLevel = true;
        SettingsManager_IS1001MUX.tSettings S = null;
        Action ARead = () => L.Run(Done => SettingsManager_IS1001MUX.StartReadingSettingsAsync(CancellationToken.None, L.Send, L.Send, null, (ok, s) => { S = s; Done(); }).DataReceivedEvent);
        ARead();
        Assert.True(S.AllValid, S.ErrorMessage);
        Assert.Equal(0x1864, S.ASBBoardInformation.AppCode);
        Assert.True(Math.Abs((S.ReaderInformation.PresentDateTime - DateTime.Now).TotalSeconds) > 60);
        L.Send(S.Sequence.Command("135"));
        L.Send(S.AntennaSettings[2].AntennaDynamicTuning.Command(false));
        bool IsSet = false;
        L.Run(Done => SettingsManager_IS1001MUX.StartSettingDateTimeAsync(CancellationToken.None, DateTime.Now, L.Send, null, (ok, msg) => { IsSet = ok; Done(); }));
        Assert.True(IsSet);
        ARead();
        Assert.Equal(new[] { "Yes", "No", "Yes" }, S.AntennaSettings.Take(3).Select(x => x.AntennaInSequence.ParamValue));
        Assert.False(S.AntennaSettings[2].AntennaDynamicTuning.ParamValue);

        // MainForm.26.cs's framed download, in batches (of 2 here) until a short one.
        var ATags = new List<tDecodedTag>();
        MainForm.tCombinedDataReceivedEvent E = null;
        L.LowLevelReceiver = p => { SpinWait.SpinUntil(() => E != null, 5000); E.LowLevelDataReceivedEvent(p); };
        L.Run(Done => (E = SettingsManager_IS1001MUX.StartDownloadingTagsAsync(CancellationToken.None, 2, 0, L.Send, null, ATags.AddRange, (ok, msg) => Done())).DataReceivedEvent);
        Assert.Equal(5, ATags.Count);
        Assert.Single(ATags, x => x.Temperature == 38.5);

        // Live diagnostics, asked for every period: antenna 1 tuned by its dynamic tuning, 2 out
        // of the sequence.
        tLiveDiagsData D = null;
        var cts = new CancellationTokenSource();
        MainForm.tLiveDiagsCombinedEvent AEvents = null;
        L.LowLevelReceiver = p => { SpinWait.SpinUntil(() => AEvents != null, 5000); AEvents.LowLevelDataReceivedEvent(p); };
        L.Run(Done => { AEvents = SettingsManager_IS1001MUX.StartLiveDiagsAsync(cts.Token, new tLiveDiagsSettings(), L.Send, null, d => { D = d; cts.Cancel(); Done(); }, null); return null; });
        var AAntennas = D.Groups.Single(g => g.GroupName == "Antennas").Params;
        Assert.Equal("Tuned", AAntennas.Single(p => p.ParamName == "Tuning Status").ParamValues[0].ParamValueStr);
        Assert.Equal(new[] { "Yes", "No", "Yes" }, AAntennas.Single(p => p.ParamName == "In Sequence").ParamValues.Take(3).Select(v => v.ParamValueStr));

        bool IsErased = false;
        L.Run(Done => SettingsManager_IS1001MUX.StartErasingEntireMemoryAsync(CancellationToken.None, L.Send, null, (ok, msg) => { IsErased = ok; Done(); }));
        Assert.True(IsErased);
      }
    }

    [Fact]
    public void IS1001_MC_controller_and_node_settings_live_diagnostics_and_backup_erase() {
      using (var L = new tSimLink("is1001mc")) {
        L.F_LowLevel = true;
        SettingsManager_IS1001MC.tSettings S = null;
        Action ARead = () => L.Run(Done => SettingsManager_IS1001MC.StartReadingSettingsAsync(CancellationToken.None, L.Send, L.Send, null, (ok, s) => { S = s; Done(); }).DataReceivedEvent);
        ARead();
        Assert.True(S.AllValid, S.ErrorMessage);
        Assert.True(S.NodeReaderInformation[2].FirmwareVersionAvailable);
        Assert.Equal("No", S.NodeSettings[3].NodeConnected.ParamValue);
        // The node panel packs the node number above the value (MainForm.Init.IS1001MC.cs).
        L.Send(S.NodeSettings[1].NodeExciterLevel.Command(2 << 8 | 7));
        L.Send(S.ControllerID.Command(0x1F));
        ARead();
        Assert.Equal(7, S.NodeSettings[1].NodeExciterLevel.ParamValue);
        Assert.Equal(0x1F, S.ControllerID.ParamValue);

        tLiveDiagsData D = null;
        var cts = new CancellationTokenSource();
        MainForm.tLiveDiagsCombinedEvent AEvents = null;
        L.LowLevelReceiver = p => { SpinWait.SpinUntil(() => AEvents != null, 5000); AEvents.LowLevelDataReceivedEvent(p); };
        L.Run(Done => { AEvents = SettingsManager_IS1001MC.StartLiveDiagsAsync(cts.Token, new tLiveDiagsSettings(), L.Send, null, d => { D = d; cts.Cancel(); Done(); }, null); return null; });
        var ANodes = D.Groups.Single(g => g.GroupName == "Nodes").Params;
        Assert.Equal(new[] { "5", "7", "5", "0" }, ANodes.Single(p => p.ParamName == "Exciter Level").ParamValues.Take(4).Select(v => v.ParamValueStr));
        Assert.Equal("Tuned", ANodes.Single(p => p.ParamName == "Tuning Status").ParamValues[0].ParamValueStr);

        bool IsErased = false;
        L.Run(Done => SettingsManager_IS1001MC.StartErasingBackupTagMemoryAsync(CancellationToken.None, L.Send, null, (ok, msg) => { IsErased = ok; Done(); }));
        Assert.True(IsErased);
      }
    }

    [Fact]
    public void IS1001_settings_and_live_diagnostics_through_the_USB_logger_direct_channel() {
      using (var L = new tSimLink("usblogger")) {
        // MainForm.USBLoggerIS1001.Dispatch.cs: "cdc", with the low-level protocol left on.
        L.F_LowLevel = true;
        L.Send("\rcdc\r");
        Thread.Sleep(300);
        SettingsManager_IS1001.tSettings S = null;
        Action ARead = () => L.Run(Done => SettingsManager_IS1001.StartReadingSettingsAsync(CancellationToken.None, L.Send, L.Send, null, (ok, s) => { S = s; Done(); }).DataReceivedEvent);
        ARead();
        Assert.True(S.AllValid, S.ErrorMessage);
        Assert.Equal("IS1001", S.ReaderModel.ParamValue);
        L.Send(S.TagDisplayFormat.Command(0));
        L.Send(S.ExciterLevel.Command(8));
        ARead();
        Assert.Equal("HEX", S.TagDisplayFormat.ParamValueStr);
        Assert.Equal(8, S.ExciterLevel.ParamValue);

        // The IS1001 sends its diagnostics report by itself while the channel is open.
        tLiveDiagsData D = null;
        var cts = new CancellationTokenSource();
        MainForm.tLiveDiagsCombinedEvent AEvents = null;
        L.LowLevelReceiver = p => { SpinWait.SpinUntil(() => AEvents != null, 5000); AEvents.LowLevelDataReceivedEvent(p); };
        L.Run(Done => { AEvents = SettingsManager_IS1001.StartLiveDiagsAsync(cts.Token, new tLiveDiagsSettings(), null, null, d => { D = d; cts.Cancel(); Done(); }, null); return null; });
        Assert.Equal("8", D.Groups.Single(g => g.GroupName == "Antennas").Params.Single(p => p.ParamName == "Exciter Level").ParamValues[0].ParamValueStr);
      }
    }

    [Fact]
    public void Firmware_catalogue_fetched_from_the_server_the_settings_file_names() {
      string AServed = Path.Combine(Path.GetTempPath(), "devman-fw-" + Guid.NewGuid().ToString("N"));
      using (var AWriter = StartSim("--firmware \"" + AServed + "\"")) Assert.True(AWriter.WaitForExit(20000));
      foreach (var AOld in new[] { "is1001_1_9_0", "usblogger_1_3_0" }) foreach (var AExtension in new[] { ".zip", ".s19" }) File.Delete(Path.Combine(tFirmwareUpdatesDownloader.AutoUpdateLocalDir, AOld + AExtension));
      var l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0); l.Start();
      int APortNumber = ((System.Net.IPEndPoint)l.LocalEndpoint).Port; l.Stop();
      var AServer = Process.Start(new ProcessStartInfo("python3", "-m http.server " + APortNumber + " --bind 127.0.0.1 --directory \"" + AServed + "\"") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
      var ASavedURL = tFirmwareUpdatesDownloader.UpdatesURL;
      try {
        Assert.True(Wait(() => { try { new System.Net.Sockets.TcpClient("127.0.0.1", APortNumber).Close(); return true; } catch { return false; } }));
        // The settings file is read as AppSettings_Load reads it.
        var AXml = "<?xml version=\"1.0\"?><tAppSettings><FirmwareUpdatesURL>http://127.0.0.1:" + APortNumber + "/</FirmwareUpdatesURL></tAppSettings>";
        new System.Xml.Serialization.XmlSerializer(typeof(tAppSettings)).Deserialize(new StringReader(AXml));
        Assert.Equal("http://127.0.0.1:" + APortNumber + "/", tFirmwareUpdatesDownloader.UpdateCatalogURL.ToString());

        Velnoria_FirmwareAutoUpdates ACatalog = null;
        var ADone = new ManualResetEventSlim();
        new tFirmwareUpdatesDownloader().DownloadFirmwareUpdates(c => { ACatalog = c; ADone.Set(); });
        Assert.True(ADone.Wait(20000));
        var AS19 = new TS19();
        Assert.Equal("", AS19.LoadFromFile(ACatalog.Reader_IS1001.Single().LocalFilePath));
        Assert.Equal("IS1001 Application v.1.9.0", AS19.Application.VersionStr);
        Assert.Equal("", AS19.LoadFromFile(ACatalog.Logger_USB.Single().LocalFilePath));
        Assert.Equal("USB Logger Firmware v.1.3.0", AS19.Application.VersionStr);
      }
      finally {
        tFirmwareUpdatesDownloader.UpdateCatalogURL = tFirmwareUpdatesDownloader.UpdatesURL = ASavedURL;
        try { AServer.Kill(); } catch { }
      }
    }
    [Fact]
    public void BPR3001_settings_read_set_tags_downloaded_and_memory_erased() {
      using (var L = new tSimLink("bpr3001")) {
        SettingsManager_BPR3001.tSettings S = null;
        Action ARead = () => L.Run(Done => SettingsManager_BPR3001.StartReadingSettingsAsync(CancellationToken.None, L.Send, null, (ok, s) => { S = s; Done(); }).DataReceivedEvent);
        ARead();
        Assert.True(S.AllValid, S.ErrorMessage);
        Assert.True(Math.Abs((S.ReaderInformation.PresentDateTime - DateTime.Now).TotalSeconds) > 60);
        L.Send(S.BeeperVolume.Command(7));
        ARead();
        Assert.Equal(7, S.BeeperVolume.ParamValue);

        var ATags = Records(L.Collect(x => x.ToLower().Contains("download complete"), "RTF1\r\n", "RRFF\r\n", "MED\r"), tReader.ReaderType.BPR3001, tAppSettings.tDateFormat.ISO);
        Assert.Equal(5, ATags.Count);
        bool IsErased = false;
        L.Run(Done => SettingsManager_BPR3001.StartErasingEntireMemoryAsync(CancellationToken.None, L.Send, null, (ok, msg) => { IsErased = ok; Done(); }));
        Assert.True(IsErased);
        List<string> AFiles = null;
        L.Run(Done => SettingsManager_BPR3001.StartReadingFilesListAsync(CancellationToken.None, L.Send, null, (ok, msg, files) => { AFiles = files; Done(); }));
        Assert.Empty(AFiles);
      }
    }

    [Fact]
    public void RS601_settings_read_clock_set_and_tags_downloaded() {
      using (var L = new tSimLink("rs601")) {
        SettingsManager_RS601.tSettings S = null;
        L.Run(Done => SettingsManager_RS601.StartReadingSettingsAsync(CancellationToken.None, L.Send, L.Send, null, s => { S = s; Done(); }));
        Assert.True(S.AllValid, S.ErrorMessage);
        Assert.Equal("115200", S.BitRate.ParamValueStr);
        bool IsSet = false;
        L.Run(Done => SettingsManager_RS601.StartSettingDateTimeAsync(CancellationToken.None, DateTime.Now, L.Send, null, null, (ok, msg) => { IsSet = ok; Done(); }));
        Assert.True(IsSet);

        // MainForm's download sets DD/MM/YY dates first.
        var ATags = Records(L.Collect(x => x.StartsWith("*PR"), "B8D02CC\r", "Z10\r", "GV"), tReader.ReaderType.RS601, tAppSettings.tDateFormat.DMY);
        Assert.Equal(5, ATags.Count);
      }
    }

    [Fact]
    public void Pocket_settings_read_through_its_menu_memory_downloaded_and_erased() {
      using (var L = new tSimLink("pocket")) {
        SettingsManager_Pocket.tSettings S = null;
        L.Run(Done => SettingsManager_Pocket.StartReadingSettingsAsync(CancellationToken.None, L.Send, L.Send, null, s => { S = s; Done(); }));
        Assert.True(S.AllValid, S.ErrorMessage);
        Assert.True(S.MemoryEnabled.ParamValue);
        bool IsSet = false;
        L.Run(Done => SettingsManager_Pocket.StartSetingStoreTemperatureInMemoryParamAsync(CancellationToken.None, true, L.Send, L.Send, null, (ok, msg) => { IsSet = ok; Done(); }));
        Assert.True(IsSet);

        var ALines = new List<string>();
        bool IsDone = false;
        L.Run(Done => {
          var AHandler = SettingsManager_Pocket.StartDownloadingMemoryAsync(CancellationToken.None, L.Send, L.Send, null, (ok, msg) => { IsDone = ok; Done(); });
          return ALine => { lock (ALines) ALines.Add(ALine); AHandler(ALine); };
        });
        Assert.True(IsDone);
        var ATags = Records(ALines, tReader.ReaderType.PocketReader, tAppSettings.tDateFormat.MDY);
        Assert.Equal(5, ATags.Count);
        Assert.Single(ATags, x => x.Temperature == 38.5);

        bool IsErased = false;
        L.Run(Done => SettingsManager_Pocket.StartErasingEntireMemoryAsync(CancellationToken.None, L.Send, L.Send, null, (ok, msg) => { IsErased = ok; Done(); }));
        Assert.True(IsErased);
      }
    }
  }
}
