// tSimNetModule: a plain stand-in of the reader's network module set up for AES-256 or for a password
// (ReaderSim's --aes-key and --password), so that DeviceMan's encrypted TCP/IP link and its password
// handshake (TCPPortClass) run here; not the module's firmware. Without either option the link stays plain.
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

namespace ReaderSim
{
    public class tSimNetModule
    {
        // The 256-bit key, or null: AES-256 off.
        public static byte[] AESKey;
        // The password, or null: no password asked.
        public static string Password;

        private readonly NetworkStream FStream;
        private ICryptoTransform FDecryptor;
        private ICryptoTransform FEncryptor;
        private readonly byte[] FBlock = new byte[16];
        // Deciphered bytes not yet read.
        private byte[] FPlain = new byte[0];

        public tSimNetModule(NetworkStream AStream)
        {
            FStream = AStream;
        }

        /// <summary>
        /// The key from its four 64-bit lines as the program's Settings window shows them
        /// ("01-23-45-67-89-AB-CD-EF ..."), each most significant byte first.
        /// </summary>
        public static byte[] DoParseKey(string ALines)
        {
            string AHex = new string(ALines.Where(Uri.IsHexDigit).ToArray());
            if (AHex.Length != 64) throw new FormatException("the AES-256 key takes four lines of 16 hex digits");
            return Enumerable.Range(0, 32).Select(i => Convert.ToByte(AHex.Substring(i * 2, 2), 16)).ToArray();
        }

        /// <summary>
        /// Opens the link as the module does: with the key it takes the 16-byte IV sent in clear and
        /// builds the AES-256 CFB cipher both ways; with a password it asks "Password ? " until the
        /// right one and CR come. False when the link ends first.
        /// </summary>
        public bool DoOpen()
        {
            try
            {
                if (AESKey != null)
                {
                    byte[] AIV = new byte[16];
                    if (!DoReadBlock(AIV)) return false;
                    var AAes = new RijndaelManaged { KeySize = 256, Key = AESKey, IV = AIV, Mode = CipherMode.CFB, Padding = PaddingMode.None };
                    FDecryptor = AAes.CreateDecryptor();
                    FEncryptor = AAes.CreateEncryptor();
                }
                while (Password != null)
                {
                    Write(Encoding.ASCII.GetBytes("Password ? "));
                    var ALine = new StringBuilder();
                    byte[] ABuffer = new byte[1];
                    while (true)
                    {
                        if (Read(ABuffer) == 0) return false;
                        if (ABuffer[0] == 13) break;
                        ALine.Append((char)ABuffer[0]);
                    }
                    if (ALine.ToString() == Password) break;
                }
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        private bool DoReadBlock(byte[] ABlock)
        {
            for (int ARead = 0, n; ARead < ABlock.Length; ARead += n)
                if ((n = FStream.Read(ABlock, ARead, ABlock.Length - ARead)) == 0) return false;
            return true;
        }

        /// <summary>
        /// What the program sent, at most ABuffer's length; 0 when the link has ended. Encrypted, each
        /// 16-byte block is deciphered, and the blocks of zeros the program sends while idle dropped
        /// (the zeros that fill a command's last block go to the reader, which takes none outside a frame).
        /// </summary>
        public int Read(byte[] ABuffer)
        {
            if (FDecryptor == null) return FStream.Read(ABuffer, 0, ABuffer.Length);
            while (FPlain.Length == 0)
            {
                if (!DoReadBlock(FBlock)) return 0;
                byte[] APlain = new byte[16];
                FDecryptor.TransformBlock(FBlock, 0, 16, APlain, 0);
                FPlain = APlain.Any(b => b != 0) ? APlain : new byte[0];
            }
            int ACount = Math.Min(ABuffer.Length, FPlain.Length);
            Array.Copy(FPlain, ABuffer, ACount);
            FPlain = FPlain.Skip(ACount).ToArray();
            return ACount;
        }

        /// <summary>
        /// Sends the reader's reply; encrypted, in whole 16-byte blocks, the last one filled with zeros.
        /// </summary>
        public void Write(byte[] ABytes)
        {
            if (FEncryptor != null)
            {
                byte[] APlain = ABytes;
                Array.Resize(ref APlain, (ABytes.Length + 15) / 16 * 16);
                ABytes = new byte[APlain.Length];
                FEncryptor.TransformBlock(APlain, 0, APlain.Length, ABytes, 0);
            }
            FStream.Write(ABytes, 0, ABytes.Length);
        }
    }
}
