/*
 * Keeps a local cache of firmware packages current from a remote catalog. DownloadFirmwareUpdates
 * fetches the catalog under a random temporary name and copies it over the cached copy only if it
 * deserializes; it then works from the cached catalog, so a failed fetch falls back to the last
 * good one. Packages already present with a non-zero size are used as they are, while missing or
 * empty ones are downloaded concurrently. A counter guarded by LockingObject lets the last
 * download callback extract firmware from every available package and call OnComplete with the
 * catalog. Errors are swallowed throughout, and OnComplete is not called when no catalog can be
 * read.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO.Compression;

namespace DeviceMan
{
  public class tFirmwareUpdatesDownloader {
    public static String UpdateCatalogFileName = "autoupdate.xml";
    public static Uri UpdateCatalogURL = new Uri("https://downloads.example/firmware/autoupdate/");
    public static Uri UpdatesURL       = new Uri("https://downloads.example/firmware/autoupdate/");

    /// <summary>
    /// Lives under the per-user local application data folder; the catalog, the zip packages and
    /// the extracted firmware are all stored here.
    /// </summary>
    public static string AutoUpdateLocalDir {
      get {
        return
          Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) +
          Path.DirectorySeparatorChar +
          "Velnoria" + Path.DirectorySeparatorChar +
          "DeviceMan" + Path.DirectorySeparatorChar +
          "Autoupdate";
      }
    }

    /// <summary>
    /// Returns null when the file is missing or does not deserialize; the caller uses that null to
    /// reject a downloaded catalog.
    /// </summary>
    private static Velnoria_FirmwareAutoUpdates ReadCatalogFile(string AFilePath) {
      try {
        if (File.Exists(AFilePath)) {
          var Helper = new XmlSerializer(typeof(Velnoria_FirmwareAutoUpdates));
          using (var fs = new StreamReader(AFilePath)) {
            return (Velnoria_FirmwareAutoUpdates)Helper.Deserialize(fs);
          }
        }
      }
      catch {
      }
      return null;
    }

    /// <summary>
    /// Resolves both paths before comparing them, so "../x.zip" resolves to the parent folder and
    /// fails. The trailing separator on the base keeps a sibling folder whose name merely starts
    /// the same, such as "AutoupdateOld", from matching.
    /// </summary>
    private static bool IsInsideLocalDir(string AFileName) {
      string ABaseDir = Path.GetFullPath(AutoUpdateLocalDir + Path.DirectorySeparatorChar);
      string AFullPath = Path.GetFullPath(AutoUpdateLocalDir + Path.DirectorySeparatorChar + AFileName);
      return AFullPath.StartsWith(ABaseDir, StringComparison.OrdinalIgnoreCase);
    }

    
    private readonly object LockingObject = new object();
    /// <summary>
    /// Counts the package downloads still outstanding; it is set once before they start and
    /// decremented by each callback.
    /// </summary>
    private int            AutoUpdateDownloadCounter;

    public tFirmwareUpdatesDownloader() {
      AutoUpdateDownloadCounter = 0;
    }

    // OnComplete Action<Velnoria_FirmwareAutoUpdates> 
    public void DownloadFirmwareUpdates(Action<Velnoria_FirmwareAutoUpdates> OnComplete) {
      try {
        DirectoryInfo fDir = new DirectoryInfo(AutoUpdateLocalDir);
        if (!fDir.Exists) {
          fDir.Create();
        }

        // The random name keeps a partial or invalid download from replacing the cached catalog.
        string APendingFileName = Path.GetRandomFileName() + ".tmp";

        tWebFileDownloader.DownloadFile(
          UpdateCatalogURL,
          UpdateCatalogFileName,
          AutoUpdateLocalDir,
          APendingFileName,
          null,
          (IsSuccess_Catalog, ErrorStr_Catalog, DownloadedFilePath_Catalog) => {
            try {
              string AFilePath = AutoUpdateLocalDir + Path.DirectorySeparatorChar + UpdateCatalogFileName;
              if (IsSuccess_Catalog) {
                if (ReadCatalogFile(DownloadedFilePath_Catalog) != null) {
                  try {
                    File.Copy(DownloadedFilePath_Catalog, AFilePath, true);
                  }
                  catch {
                    // A failed copy keeps the last good cached catalog in use.
                  }
                }
              }

              // The cached catalog is read whether or not the fresh download succeeded.
              var ACatalog = ReadCatalogFile(AFilePath);
              if (ACatalog != null) {
                List<Velnoria_FirmwareAutoUpdateFile> AFileList = ACatalog.GetAllFilesList();

                List<Velnoria_FirmwareAutoUpdateFile> AvailableFilesList   = new List<Velnoria_FirmwareAutoUpdateFile>();
                List<Velnoria_FirmwareAutoUpdateFile> ToDownloadFilesList = new List<Velnoria_FirmwareAutoUpdateFile>();
                foreach (Velnoria_FirmwareAutoUpdateFile Ffile in AFileList) {
                  try {
                    // An entry must name a .zip file, checked case-insensitively, and both of its
                    // file names must stay inside the local folder; entries that fail the checks
                    // or throw are skipped silently.
                    FileInfo fFile = new FileInfo(Ffile.ZipFileName);
                    if (fFile != null && fFile.Extension.ToLower().Equals(".zip") &&
                        IsInsideLocalDir(Ffile.ZipFileName) && IsInsideLocalDir(Ffile.FirmwareFileName)) {
                      string AZipPath = AutoUpdateLocalDir + Path.DirectorySeparatorChar + Ffile.ZipFileName;
                      if (File.Exists(AZipPath)) {
                        using (FileStream AStream = File.OpenRead(AZipPath)) {
                          // A zero-length package is treated as missing and downloaded again.
                          if (AStream.Length > 0) {
                            AvailableFilesList.Add(Ffile);
                          }
                          else {
                            ToDownloadFilesList.Add(Ffile);
                          }
                        }
                      }
                      else {
                        ToDownloadFilesList.Add(Ffile);
                      }
                    }
                  }
                  catch {
                  }
                }

                if (ToDownloadFilesList.Count > 0) {
                  // The counter is set before the first download starts, so a callback that fires
                  // early cannot bring it to zero too soon.
                  AutoUpdateDownloadCounter = ToDownloadFilesList.Count;
                  foreach (Velnoria_FirmwareAutoUpdateFile fFile in ToDownloadFilesList) {
                    tWebFileDownloader.DownloadFile(
                      UpdatesURL, 
                      fFile.ZipFileName, 
                      AutoUpdateLocalDir, 
                      fFile.ZipFileName, 
                      null,
                      (IsSuccess_File, ErrorStr_File, DownloadedFilePath_File) => {
                        try {
                          bool AProceed = false;

                          lock (LockingObject) {
                            if (IsSuccess_File) {
                              // The entry is matched by the saved file name. Failed downloads are
                              // not added but still decrement the counter, so extraction runs
                              // once, after the last callback, whatever the outcome.
                              var files = ToDownloadFilesList.FirstOrDefault(x => x.ZipFileName.Equals(Path.GetFileName(DownloadedFilePath_File)));
                              if (files != null) {
                                AvailableFilesList.Add(files);
                              }
                            }

                            if (AutoUpdateDownloadCounter > 0) {
                              AutoUpdateDownloadCounter--;
                            }

                            if (AutoUpdateDownloadCounter == 0) {
                              AProceed = true;
                            }
                          }

                          if (AProceed) {
                            // Extraction and OnComplete run outside the lock, on the thread of the
                            // last callback.
                            ExtractFirmwareUpdates(AvailableFilesList, ToDownloadFilesList);

                            OnComplete?.Invoke(ACatalog);
                          }
                        }
                        catch {
                        }
                      });
                  }
                }
                else {
                  // With nothing to download, an empty list is passed, so only missing or empty
                  // firmware files are extracted.
                  ExtractFirmwareUpdates(AvailableFilesList, new List<Velnoria_FirmwareAutoUpdateFile>());

                  OnComplete?.Invoke(ACatalog);
                }
              }
            }
            catch {
            }
            finally {
              try {
                // The temporary catalog is deleted whether or not it was adopted.
                File.Delete(DownloadedFilePath_Catalog);
              }
              catch {
              }
            }
          });
      }
      catch {
      }
    }
      
    private void ExtractFirmwareUpdates(List<Velnoria_FirmwareAutoUpdateFile> AvailableFiles, List<Velnoria_FirmwareAutoUpdateFile> NewlyDownloadedFiles) {
      foreach (Velnoria_FirmwareAutoUpdateFile files in AvailableFiles) {
        try {
          var zipFile = ZipStorer.Open(AutoUpdateLocalDir + Path.DirectorySeparatorChar + files.ZipFileName, FileAccess.Read);
          try {

          foreach (var zipEntry in zipFile.ReadCentralDir()) {
            if (zipEntry.FilenameInZip.Equals(files.FirmwareFileName) && IsInsideLocalDir(files.FirmwareFileName)) {
              string AFirmwareFilePath = AutoUpdateLocalDir + Path.DirectorySeparatorChar + files.FirmwareFileName;

              if (NewlyDownloadedFiles.Contains(files) ||
                  !File.Exists(AFirmwareFilePath) ||
                  new FileInfo(AFirmwareFilePath).Length == 0) {
                zipFile.ExtractFile(zipEntry, AFirmwareFilePath);
              }
            }
          }

          }
          finally {
            zipFile.Close();
          }
        }
        catch {
        }
      }
    }
  }
}
