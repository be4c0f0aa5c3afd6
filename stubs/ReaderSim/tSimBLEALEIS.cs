// ReaderSim: stand-in of a BLE Data Logger with an ALEIS reader attached (not the maker's
// firmware). The logger is tSimBLELogger; the program's BLE_ALEIS part has only the logger's
// settings and opens no direct channel to the ALEIS, so nothing answers behind it here.
namespace ReaderSim
{
    public class tSimBLEALEIS : tSimBLELogger
    {
        public tSimBLEALEIS() : base(6) { }

        /// <summary>
        /// The ALEIS's reader ID; the program has no command that sets it.
        /// </summary>
        protected override byte AttachedReaderID => 1;
    }
}
