/*
 * Carries the settings one TCP session reads: the endpoint, the AES key, IV and random-IV choice,
 * and an optional password sent in answer to a prompt.
 */
using System.IO.Ports;

namespace DeviceMan
{
    public class tTCPPortParameters
    {
        public int APort;
        public string AAddress;

        public bool F_Encrypted;
        public byte[] AES_Key;
        public byte[] AES_IV;
        public bool F_RandomIV;
        
        public bool F_Password;
        public byte[] Password;
        
        public tTCPPortParameters()
        {
            this.APort = 0;
            this.AAddress = "";

            this.F_Encrypted = false;
            this.AES_Key = new byte[32];
            this.AES_IV = new byte[16];
            // Defaults to true, so AES_IV is used only after this is cleared.
            this.F_RandomIV = true;

            this.F_Password = false;
            this.Password = new byte[16];
        }
    }
}
