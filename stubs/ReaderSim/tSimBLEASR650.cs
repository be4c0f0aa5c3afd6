// ReaderSim: stand-in of a BLE Data Logger with an ASR650 reader attached (not the maker's
// firmware). The logger is tSimBLELogger; behind its direct channel the reader takes the
// STX/DLE/ETX CRC-8 frames of SettingsManager_ASR650.cs (CreateASR650Frame) and answers each with a
// frame computed from its state, in the forms its ParseValue methods read.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DeviceMan;

namespace ReaderSim
{
    public class tSimBLEASR650 : tSimBLELogger
    {
        private const byte STX = 0x02, ETX = 0x03, DLE = 0x10, ACK = 0x06, NAK = 0x15;

        private readonly List<byte> RawFrame = new List<byte>();
        private bool F_InFrame = false, F_Escaped = false;

        // The ASR650's state. The "0x28 <param> <value>" settings are kept by their parameter
        // byte: 0x36 reader ID, 0x33 tag detection, 0x39 scan time, 0x45 RF power, 0x54 startup
        // delay, 0x3F background tuning, 0x47 RSSI, 0x51/0x52 FDX/HDX sensitivity, 0x42 sync
        // mode, 0x3A wireless sync level, 0x43 wired sync phase.
        private readonly ulong SerialNumber = 65000123;
        private const string FirmwareVersion = "ASR650 V2.15";
        private bool F_Scanning = true;
        private byte ScanSpeed = 1;
        private ushort ActiveAntennas = 0x000F;
        private const byte MUXType = 0x08, ModuleType = 0x21;
        private readonly Dictionary<byte, byte> Params = new Dictionary<byte, byte> {
            { 0x36, 1 }, { 0x33, 0x06 }, { 0x39, 0x03 }, { 0x45, 0x46 }, { 0x54, 0 }, { 0x3F, 1 }, { 0x47, 0 },
            { 0x51, 100 }, { 0x52, 100 }, { 0x42, 0 }, { 0x3A, 255 }, { 0x43, 0 } };
        // Custom timing parameters (0x2B/0x2C), in ms: 0x48 FDX-B, 0x49 HDX.
        private readonly Dictionary<byte, uint> Timing = new Dictionary<byte, uint> { { 0x48, 100 }, { 0x49, 20 } };

        /// <summary>
        /// Antennas 1 to 4 are connected to the MUX; the others report "No Antenna".
        /// </summary>
        private bool AntennaConnected(int AIndex) => AIndex < 4;

        public tSimBLEASR650() : base(3) { }

        protected override byte AttachedReaderID => Params[0x36];

        protected override void OnDirectChannelOpened()
        {
            F_InFrame = false;
            F_Escaped = false;
        }

        /// <summary>
        /// Frames: STX starts, DLE makes the next byte data, ETX ends; bytes between frames (the
        /// carriage returns around QUIT) are dropped.
        /// </summary>
        protected override void OnDirectByte(byte AByte)
        {
            if (F_Escaped) { RawFrame.Add(AByte); F_Escaped = false; return; }
            if (AByte == STX) { RawFrame.Clear(); RawFrame.Add(AByte); F_InFrame = true; return; }
            if (!F_InFrame) return;
            RawFrame.Add(AByte);
            if (AByte == DLE) F_Escaped = true;
            else if (AByte == ETX)
            {
                F_InFrame = false;
                DoFrame(RawFrame.Take(RawFrame.Count - 1).ToList());
            }
        }

        /// <summary>
        /// ARaw runs from STX to the CRC byte, escapes included. The CRC-8 from 0 over all of it
        /// leaves 0 when the frame is whole; the data are the unescaped bytes after the two
        /// addresses, without the CRC.
        /// </summary>
        private void DoFrame(List<byte> ARaw)
        {
            byte ACheck = 0;
            foreach (byte b in ARaw) ACheck = tCRC8.DoCRC8_CCITT(ACheck, b);
            if (ACheck != 0) return;
            var AData = new List<byte>();
            for (int i = 1; i < ARaw.Count; i++)
            {
                if (ARaw[i] == DLE) i++;
                if (i < ARaw.Count) AData.Add(ARaw[i]);
            }
            // destination, source, opcode ... CRC
            if (AData.Count < 4) return;
            byte[] ACommand = AData.Skip(2).Take(AData.Count - 3).ToArray();
            byte[] AReply = DoCommand(ACommand);
            SendFrame(AReply ?? new byte[] { NAK, ACommand[0] });
        }

        private static byte[] Big(uint AValue, int ACount) => Enumerable.Range(0, ACount).Select(i => (byte)(AValue >> (8 * (ACount - 1 - i)))).ToArray();

        private byte[] DoCommand(byte[] C)
        {
            var R = new List<byte> { ACK, C[0] };
            switch (C[0])
            {
                case 0x08: R.AddRange(Big((uint)(SerialNumber >> 32), 4)); R.AddRange(Big((uint)SerialNumber, 4)); return R.ToArray();
                case 0x09: R.AddRange(Encoding.ASCII.GetBytes(FirmwareVersion)); return R.ToArray();
                case 0x96: if (C.Length < 2) return null; F_Scanning = (C[1] == 0x01); return R.ToArray();
                case 0x97: R.Add((byte)(F_Scanning ? 0x01 : 0x00)); return R.ToArray();
                case 0x28: if ((C.Length < 3) || !Params.ContainsKey(C[1])) return null; Params[C[1]] = C[2]; return R.ToArray();
                case 0x29: if ((C.Length < 2) || !Params.ContainsKey(C[1])) return null; R.Add(Params[C[1]]); return R.ToArray();
                case 0x2B:
                    // (06 <param> <32-bit value>) pairs, then the memory flag.
                    for (int i = 1; i + 5 < C.Length; i += 6)
                        if ((C[i] == ACK) && Timing.ContainsKey(C[i + 1])) Timing[C[i + 1]] = (uint)((C[i + 2] << 24) | (C[i + 3] << 16) | (C[i + 4] << 8) | C[i + 5]);
                    return R.ToArray();
                case 0x2C:
                    foreach (byte AParam in C.Skip(1).Where(x => Timing.ContainsKey(x))) { R.Add(ACK); R.Add(AParam); R.AddRange(Big(Timing[AParam], 4)); }
                    R.Add(0x00);
                    return R.ToArray();
                case 0xC1: if (C.Length < 3) return null; ActiveAntennas = (ushort)(C[1] | (C[2] << 8)); return R.ToArray();
                case 0xC2: R.Add((byte)ActiveAntennas); R.Add((byte)(ActiveAntennas >> 8)); return R.ToArray();
                case 0xC3: if ((C.Length < 2) || (C[1] < 1) || (C[1] > 10)) return null; ScanSpeed = C[1]; return R.ToArray();
                case 0xC4: R.Add(ScanSpeed); return R.ToArray();
                case 0xC5: R.Add(MUXType); return R.ToArray();
                case 0x70: R.Add(ModuleType); return R.ToArray();
                case 0x51:
                    // Input voltage and current in mV and mA, then the board temperature in °C and
                    // two reserved bytes; the current grows with the RF power.
                    R.AddRange(Big(12150, 2)); R.AddRange(Big((uint)(80 + 2 * Params[0x45]), 2)); R.Add(31); R.Add(0); R.Add(0);
                    return R.ToArray();
                case 0x8F: return (C.Length < 2) ? null : DoAntennaDiags(C[1] - 1);
                case 0xA8:
                    if ((C.Length >= 2) && (C[1] == 0x73))
                    {
                        // Sync status: off without sync, master when wireless, slave when wired.
                        byte AMode = Params[0x42];
                        R.Add(ACK); R.Add(0x73); R.AddRange(Big((uint)((AMode == 0) ? 0 : (AMode == 1) ? 2 : 1), 4));
                        return R.ToArray();
                    }
                    if ((C.Length >= 3) && (C[1] >= 0xC0) && (C[1] < 0xD0) && ((C[2] == 0x61) || (C[2] == 0x52)))
                    {
                        R.Add(ACK); R.Add(C[2]); R.AddRange(Big(SignalLevel(C[1] - 0xC0, C[2] == 0x61), 4)); R.Add((byte)(C[1] - 0xC0));
                        return R.ToArray();
                    }
                    return null;
                case 0xA0:
                    if (C.Length < 5) return null;
                    R.AddRange(DoSignalCapture((ushort)((C[1] << 8) | C[2]), C[3], C[4] - 1));
                    return R.ToArray();
            }
            return null;
        }

        /// <summary>
        /// Tuning of one antenna: amplitude, phase, tuning capacitor, status, index, impedance. An
        /// antenna left out of the active mask is disabled, one not connected reports none.
        /// </summary>
        private byte[] DoAntennaDiags(int AIndex)
        {
            if ((AIndex < 0) || (AIndex > 15)) return null;
            bool F_Active = (ActiveAntennas & (1 << AIndex)) != 0;
            bool F_Connected = AntennaConnected(AIndex);
            // The excitation follows the RF power byte (0x14 .. 0x64 for 3.75 .. 12 V).
            ushort AAmplitude = (ushort)(F_Connected && F_Active ? Params[0x45] * 20 + AIndex * 7 : 0);
            sbyte APhase = (sbyte)(F_Connected ? 3 - 2 * AIndex : 0);
            byte ACP = (byte)(F_Connected ? 40 + 5 * AIndex : 0);
            byte AStatus = !F_Active ? (byte)0xD0 : !F_Connected ? (byte)0xE0 : (byte)0x00;
            ushort AImpedance = (ushort)(F_Connected ? 50 + AIndex : 0);
            return new byte[] { ACK, 0x8F, (byte)(AAmplitude >> 8), (byte)AAmplitude, (byte)APhase, ACP, 0, AStatus, (byte)AIndex, (byte)(AImpedance >> 8), (byte)AImpedance };
        }

        /// <summary>
        /// The signal level an antenna hears, in mV: the noise floor, raised by the sensitivity and
        /// wandering slowly with time; 0 without an antenna.
        /// </summary>
        private uint SignalLevel(int AIndex, bool F_HDX)
        {
            if (!AntennaConnected(AIndex)) return 0;
            double ASensitivity = Params[F_HDX ? (byte)0x52 : (byte)0x51] / 100.0;
            double AWander = Math.Sin((DateTime.Now - PoweredOn).TotalSeconds / 5 + AIndex);
            return (uint)((F_HDX ? 180 : 240) * ASensitivity + 30 * AWander + 10 * AIndex);
        }

        /// <summary>
        /// 512 samples of the antenna signal from AOffset on, scaled by AZoom: a sine whose height
        /// follows the RF power, centred on 128.
        /// </summary>
        private byte[] DoSignalCapture(ushort AOffset, byte AZoom, int AIndex)
        {
            double AHeight = AntennaConnected(AIndex) ? Params[0x45] * 1.2 : 0;
            double AScale = Math.Max(1, (int)AZoom);
            return Enumerable.Range(0, 512).Select(i => (byte)Math.Max(0, Math.Min(255, 128 + AHeight * Math.Sin((AOffset + i / AScale) * 2 * Math.PI / 32)))).ToArray();
        }

        /// <summary>
        /// STX, to F0 from FF, the payload with 0x02, 0x03 and 0x10 escaped by DLE, the CRC-8 from 0
        /// over all of that (escaped too when it is one of them), ETX.
        /// </summary>
        private void SendFrame(byte[] APayload)
        {
            var AFrame = new List<byte> { STX, 0xF0, 0xFF };
            foreach (byte b in APayload)
            {
                if ((b == STX) || (b == ETX) || (b == DLE)) AFrame.Add(DLE);
                AFrame.Add(b);
            }
            byte ACheck = 0;
            foreach (byte b in AFrame) ACheck = tCRC8.DoCRC8_CCITT(ACheck, b);
            if ((ACheck == STX) || (ACheck == ETX) || (ACheck == DLE))
            {
                AFrame.Add(DLE);
                ACheck = tCRC8.DoCRC8_CCITT(ACheck, DLE);
            }
            AFrame.Add(ACheck);
            AFrame.Add(ETX);
            Send(AFrame.ToArray());
        }
    }
}
