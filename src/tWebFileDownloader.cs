/*
 * Downloads one file asynchronously into a local folder and reports the outcome through a single
 * callback carrying success, error text and the local path. The folder is created when missing,
 * and setup failures are reported through the same callback rather than thrown.
 */
using System;
using System.IO;
using System.Net;

namespace DeviceMan
{
  public static class tWebFileDownloader
  {
    ///<param name="OnComplete">Action<bool IsSuccess, string ErrorStr, string DownloadedFilePath>/param>
    public static void DownloadFile(Uri HostUri, string WebFileName, 
      string LocalDir, string LocalFileName,
      Action<int, string> OnProgressChange, Action<bool, string, string> OnComplete) {
      // The path is built before the try block, so a setup failure can still report it.
      string ALocalFilePath = LocalDir + Path.DirectorySeparatorChar + LocalFileName;

      try {
        DirectoryInfo fDir = new DirectoryInfo(LocalDir);
        if (!fDir.Exists) {
          fDir.Create();
        }
        if (fDir.Exists) {
          // Relative resolution: if HostUri has no trailing slash, its last segment is replaced by
          // WebFileName.
          Uri AWebFileURI = new Uri(HostUri, WebFileName);
          WebClient AWebClient = new WebClient();

          // The client is disposed on completion; success requires no cancellation, no error and
          // the file existing on disk.
          AWebClient.DownloadFileCompleted += (sender, e) => {
            AWebClient.Dispose();
            if (e.Cancelled) {
              OnComplete?.Invoke(false, "Operation cancelled", ALocalFilePath);
              return;
            }
            if (e.Error != null) {
              OnComplete?.Invoke(false, e.Error.ToString(), ALocalFilePath);
              return;
            }
            if (!File.Exists(ALocalFilePath)) {
              OnComplete?.Invoke(false, "Unable to save file", ALocalFilePath);
              return;
            }
            OnComplete?.Invoke(true, String.Empty, ALocalFilePath);
          };
          
          AWebClient.DownloadProgressChanged += (sender, e) => {
            // The progress callback receives the percentage and the local path.
            OnProgressChange?.Invoke(e.ProgressPercentage, ALocalFilePath);
          };

          AWebClient.DownloadFileAsync(AWebFileURI, ALocalFilePath);
        }
      }
      catch (Exception E) {
        OnComplete?.Invoke(false, E.Message, ALocalFilePath);
      }
    }
  }
}
