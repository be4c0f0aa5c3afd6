using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace DeviceMan
{
    /// <summary>
    /// Writes terminal capture to a file: bytes are gathered in memory by DoBufferByte and
    /// appended to the file, as they came, by the next DoAppendBuffered. Also holds the file
    /// helpers for chart images and the capture folder check.
    /// </summary>
    public class tDiskWriter
    {
        private readonly object LockObject = new object();
        private List<byte> Buffer;

        public tDiskWriter()
        {
            Buffer = new List<byte>();
        }

        public void DoBufferByte(byte AByte)
        {
            lock (LockObject)
            {
                Buffer.Add(AByte);
            }
        }

        /// <summary>
        /// Appends the buffered bytes to AFileName, creating the file if needed, and empties the
        /// buffer. With nothing buffered the file is not touched. If the write fails, the buffered
        /// bytes are dropped and the error text goes to OnError, so a bad path does not make the
        /// buffer grow without end.
        /// </summary>
        public void DoAppendBuffered(string AFileName, Action<string> OnError = null)
        {
            byte[] AData;
            lock (LockObject)
            {
                if (Buffer.Count == 0) return;
                AData = Buffer.ToArray();
                Buffer.Clear();
            }
            try
            {
                using (FileStream AStream = new FileStream(AFileName, FileMode.Append, FileAccess.Write, FileShare.Read))
                {
                    AStream.Write(AData, 0, AData.Length);
                }
            }
            catch (Exception AException)
            {
                OnError?.Invoke("Capture file error: " + AException.Message);
            }
        }

        public static void DoWriteImageFile(Image AImage, string AFileName, ImageFormat AFormat)
        {
            AImage.Save(AFileName, AFormat);
        }

        /// <summary>
        /// True when a file can be created in, written to and deleted from the folder APath.
        /// </summary>
        public static bool HasWritePermission(string APath)
        {
            string ATestFileName = Path.Combine(APath, Path.GetRandomFileName());
            try
            {
                using (FileStream AStream = new FileStream(ATestFileName, FileMode.CreateNew, FileAccess.Write))
                {
                    AStream.WriteByte(0);
                }
                File.Delete(ATestFileName);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
