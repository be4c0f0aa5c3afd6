// Stand-in for ZipStorer, the single-file zip library that the database backup
// (MainForm.PortLookup.AppSettings.Database.cs) and the firmware cache (tFirmwareUpdatesDownloader.cs) use. No
// registry serves it; this keeps the members those callers use and hands the work on to System.IO.Compression.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace DeviceMan
{
  /// <summary>
  /// The archive comment is ignored in this stub, unlike ZipStorer, which writes it into the file;
  /// names are always written as UTF-8, whatever EncodeUTF8 holds.
  /// </summary>
  public class ZipStorer : IDisposable
  {
    public enum Compression : ushort { Store = 0, Deflate = 8 }

    public struct ZipFileEntry
    {
      public string FilenameInZip;
      public string Comment;
    }

    public bool EncodeUTF8 = false;
    private ZipArchive Archive;

    private ZipStorer(ZipArchive AArchive) {
      Archive = AArchive;
    }

    public static ZipStorer Create(string AFileName, string AComment) {
      return new ZipStorer(new ZipArchive(new FileStream(AFileName, FileMode.Create, FileAccess.ReadWrite), ZipArchiveMode.Create, false, Encoding.UTF8));
    }

    public static ZipStorer Open(string AFileName, FileAccess AAccess) {
      return new ZipStorer(new ZipArchive(new FileStream(AFileName, FileMode.Open, AAccess), AAccess == FileAccess.Read ? ZipArchiveMode.Read : ZipArchiveMode.Update));
    }

    public void AddFile(Compression AMethod, string APathname, string AFilenameInZip, string AComment) {
      var AEntry = Archive.CreateEntry(AFilenameInZip, AMethod == Compression.Store ? CompressionLevel.NoCompression : CompressionLevel.Optimal);
      using (var AInput = new FileStream(APathname, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
      using (var AOutput = AEntry.Open()) {
        AInput.CopyTo(AOutput);
      }
    }

    public List<ZipFileEntry> ReadCentralDir() {
      var AList = new List<ZipFileEntry>();
      foreach (var AEntry in Archive.Entries) {
        // Entry comments are always empty here, unlike ZipStorer, which reads each one from the
        // central directory.
        AList.Add(new ZipFileEntry { FilenameInZip = AEntry.FullName, Comment = "" });
      }
      return AList;
    }

    public bool ExtractFile(ZipFileEntry AEntry, string AFileName) {
      var AZipEntry = Archive.GetEntry(AEntry.FilenameInZip);
      if (AZipEntry == null) {
        return false;
      }
      AZipEntry.ExtractToFile(AFileName, true);
      return true;
    }

    public void Close() {
      Archive?.Dispose();
      Archive = null;
    }

    public void Dispose() {
      Close();
    }
  }
}
