/*
 * Runs tFirmwareUpdatesDownloader against an HttpListener on loopback that serves a one-entry
 * catalogue and a zip holding one firmware file from a temp folder. The downloader's static URLs
 * point at that server for the test and are restored afterwards. The result is checked through the
 * completion callback, the catalogue entry and the file extracted into the local cache.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DeviceMan;
using Xunit;

namespace DeviceMan.Tests
{
  // The firmware auto-update job: the catalogue and a firmware zip fetched from a local HTTP server into the cache.
  public class FirmwareCatalogTests
  {
    /// <summary>
    /// There is one entry under Reader_IS1001. Its ZipFileName and FirmwareFileName match the zip
    /// and the entry created below, and 6145 is the app code the test expects back.
    /// </summary>
    const string Catalog =
      "<?xml version=\"1.0\"?>\n" +
      "<Velnoria_FirmwareAutoUpdates>\n" +
      "  <Reader_IS1001>\n" +
      "    <Velnoria_FirmwareAutoUpdateFile>\n" +
      "      <ZipFileName>is1001_test.zip</ZipFileName>\n" +
      "      <FirmwareFileName>is1001_test.s19</FirmwareFileName>\n" +
      "      <FirmwareAppCode>6145</FirmwareAppCode>\n" +
      "      <FirmwareVersionMajor>2</FirmwareVersionMajor>\n" +
      "      <FirmwareVersionMinor>7</FirmwareVersionMinor>\n" +
      "    </Velnoria_FirmwareAutoUpdateFile>\n" +
      "  </Reader_IS1001>\n" +
      "</Velnoria_FirmwareAutoUpdates>\n";

    [Fact]
    public void Downloads_the_catalogue_and_extracts_the_firmware_it_names() {
      string AServed = Path.Combine(Path.GetTempPath(), "devman-fw-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(AServed);
      File.WriteAllText(Path.Combine(AServed, "autoupdate.xml"), Catalog);
      using (var AZip = ZipFile.Open(Path.Combine(AServed, "is1001_test.zip"), ZipArchiveMode.Create)) {
        using (var w = new StreamWriter(AZip.CreateEntry("is1001_test.s19").Open())) w.Write("S00600004844521B\r\n");
      }
      // Cached copies from an earlier run are removed, so the check on the extracted file can pass
      // only after a fresh download.
      foreach (var AOld in new[] { "is1001_test.zip", "is1001_test.s19" }) {
        File.Delete(Path.Combine(tFirmwareUpdatesDownloader.AutoUpdateLocalDir, AOld));
      }

      // Binding to port 0 lets the system pick a free port, which is then released and given to
      // the HTTP server.
      var l = new TcpListener(IPAddress.Loopback, 0); l.Start();
      int APortNumber = ((IPEndPoint)l.LocalEndpoint).Port; l.Stop();
      var AServer = new HttpListener();
      AServer.Prefixes.Add($"http://127.0.0.1:{APortNumber}/fw/");
      AServer.Start();
      var AServing = new Thread(() => {
        try {
          // GetContext throws once Stop is called, and the empty catch ends the loop. The thread
          // runs in the background, so it never keeps the process alive.
          while (AServer.IsListening) {
            var ctx = AServer.GetContext();
            // Only the last path segment is used, so any request under /fw/ maps to a file of that
            // name in the folder. Anything else gets a 404.
            string f = Path.Combine(AServed, Path.GetFileName(ctx.Request.Url.AbsolutePath));
            if (File.Exists(f)) { var b = File.ReadAllBytes(f); ctx.Response.OutputStream.Write(b, 0, b.Length); }
            else ctx.Response.StatusCode = 404;
            ctx.Response.Close();
          }
        } catch { }
      }) { IsBackground = true };
      AServing.Start();

      // The URLs are static, so their earlier values are saved here and put back in finally for
      // other tests.
      var ASavedCatalogURL = tFirmwareUpdatesDownloader.UpdateCatalogURL;
      var ASavedUpdatesURL = tFirmwareUpdatesDownloader.UpdatesURL;
      try {
        tFirmwareUpdatesDownloader.UpdateCatalogURL = new Uri($"http://127.0.0.1:{APortNumber}/fw/");
        tFirmwareUpdatesDownloader.UpdatesURL = new Uri($"http://127.0.0.1:{APortNumber}/fw/");
        var ADone = new ManualResetEventSlim();
        Velnoria_FirmwareAutoUpdates AResult = null;
        // The callback runs when the job ends. The event lets the test wait up to 20 s for it.
        new tFirmwareUpdatesDownloader().DownloadFirmwareUpdates(c => { AResult = c; ADone.Set(); });

        Assert.True(ADone.Wait(20000));
        var AFile = Assert.Single(AResult.GetAllFilesList());
        Assert.Equal(6145, AFile.FirmwareAppCode);
        Assert.True(AFile.FirmwareVersionAvailable);
        Assert.Equal("S00600004844521B\r\n", File.ReadAllText(AFile.LocalFilePath));
      }
      finally {
        tFirmwareUpdatesDownloader.UpdateCatalogURL = ASavedCatalogURL;
        tFirmwareUpdatesDownloader.UpdatesURL = ASavedUpdatesURL;
        AServer.Stop();
        Directory.Delete(AServed, true);
      }
    }
  }
}
