using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DeviceMan
{
    /// <summary>
    /// AES-256 encryption of short strings, such as the TCP password kept in the settings file.
    /// The key is the SHA-256 hash of the key text. Each encryption draws a new random IV, which
    /// is stored in front of the cipher text, so the same text encrypts differently every time.
    /// The result is Base64 text.
    /// </summary>
    public static class tEncryptionServices
    {
        private const int AESBlockSize = 16;

        private static byte[] DoMakeAESKey(string AKey)
        {
            using (SHA256 AHash = SHA256.Create())
            {
                return AHash.ComputeHash(Encoding.UTF8.GetBytes(AKey));
            }
        }

        public static string DoAESEncryptString(string APlainText, string AKey)
        {
            using (Aes AAes = Aes.Create())
            {
                AAes.Key = DoMakeAESKey(AKey);
                AAes.GenerateIV();
                using (MemoryStream AStream = new MemoryStream())
                {
                    AStream.Write(AAes.IV, 0, AAes.IV.Length);
                    using (CryptoStream ACryptoStream = new CryptoStream(AStream, AAes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] APlainBytes = Encoding.UTF8.GetBytes(APlainText);
                        ACryptoStream.Write(APlainBytes, 0, APlainBytes.Length);
                    }
                    return Convert.ToBase64String(AStream.ToArray());
                }
            }
        }

        /// <summary>
        /// Throws if the text is not Base64, and as a rule if it was encrypted with another key
        /// (the padding check then fails).
        /// </summary>
        public static string DoAESDecryptString(string ACipherText, string AKey)
        {
            byte[] ACipherBytes = Convert.FromBase64String(ACipherText);
            using (Aes AAes = Aes.Create())
            {
                AAes.Key = DoMakeAESKey(AKey);
                byte[] AIV = new byte[AESBlockSize];
                Array.Copy(ACipherBytes, AIV, AESBlockSize);
                AAes.IV = AIV;
                using (MemoryStream AStream = new MemoryStream(ACipherBytes, AESBlockSize, ACipherBytes.Length - AESBlockSize))
                using (CryptoStream ACryptoStream = new CryptoStream(AStream, AAes.CreateDecryptor(), CryptoStreamMode.Read))
                using (StreamReader AReader = new StreamReader(ACryptoStream, Encoding.UTF8))
                {
                    return AReader.ReadToEnd();
                }
            }
        }
    }
}
