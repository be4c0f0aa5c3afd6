/*
 * Decodes individual readings from a 162-byte report whose first byte is 3, one static method per
 * reading. Each method checks the length and that first byte itself, so the methods can be called
 * in any order and share no state. Controller-wide values sit at fixed offsets 1 to 21. From
 * offset 22 onward the report holds 11-byte antenna records, and the methods that take an antenna
 * index read only that record. Multi-byte fields are read high byte first. When the check fails,
 * the result is returned as constructed, with neither ParamValue nor ParamValueStr assigned.
 */
namespace DeviceMan
{
    public static class ValuesReportManager_IS1001MC
    {

        public static tValuesReportParam ControllerID(byte[] ABuffer)
        {
            tValuesReportParam r = new tValuesReportParam();
            // Any other length or first byte skips decoding, so callers cannot tell a rejected
            // buffer from a record whose fields were left unset.
            if (ABuffer.Length == 162 && ABuffer[0] == 3)
            {
                r.ParamValue = ABuffer[1];
                // Formats the byte as two uppercase hex digits, so a value of 10 becomes "0A",
                // while ParamValue keeps the number.
                r.ParamValueStr = ABuffer[1].ToString("X2");
            }
            return r;
        }

        public static tValuesReportParam OperationMode(byte[] ABuffer)
        {
            tValuesReportParam r = new tValuesReportParam();
            if (ABuffer.Length == 162 && ABuffer[0] == 3)
            {
                r.ParamValue = ABuffer[2];
                // Values above 5 keep ParamValue but leave ParamValueStr unassigned.
                switch (ABuffer[2])
                {
                    case 0: r.ParamValueStr = "Init."; break;
                    case 1: r.ParamValueStr = "Discovery"; break;
                    case 2: r.ParamValueStr = "Scan"; break;
                    case 3: r.ParamValueStr = "Standby"; break;
                    case 4: r.ParamValueStr = "Tuning"; break;
                    case 5: r.ParamValueStr = "VTT Test"; break;
                }
            }
            return r;
        }

        public static tValuesReportParam SyncMode(byte[] ABuffer)
        {
            tValuesReportParam r = new tValuesReportParam();
            if (ABuffer.Length == 162 && ABuffer[0] == 3)
            {
                r.ParamValue = ABuffer[3];
                // Values above 3 keep ParamValue but leave ParamValueStr unassigned.
                switch (ABuffer[3])
                {
                    case 0: r.ParamValueStr = "Standalone"; break;
                    case 1: r.ParamValueStr = "Master"; break;
                    case 2: r.ParamValueStr = "Sec. Master"; break;
                    case 3: r.ParamValueStr = "Slave"; break;
                }
            }
            return r;
        }

        public static tValuesReportParam SyncInput(byte[] ABuffer)
        {
            tValuesReportParam r = new tValuesReportParam();
            if (ABuffer.Length == 162 && ABuffer[0] == 3)
            {
                r.ParamValue = ABuffer[4];
                // Byte 4 gets a label only when the sync-mode byte is 2 or 3. In the other modes,
                // or when byte 4 is above 1, only ParamValue is set.
                if (ABuffer[3] == 2 || ABuffer[3] == 3)
                {
                    if (ABuffer[4] == 0) r.ParamValueStr = "Absent";
                    else if (ABuffer[4] == 1) r.ParamValueStr = "Present";
                }
            }
            return r;
        }

        public static tValuesReportParam InputVoltage(byte[] ABuffer)
        {
            tValuesReportParam r = new tValuesReportParam();
            if (ABuffer.Length == 162 && ABuffer[0] == 3)
            {
                // Treats bytes 5 and 6 as a 16-bit value in tenths, so 0x00 0xE6 (230) gives 23.
                double InputVoltage = (ushort)((ABuffer[5] << 8) + ABuffer[6]) / 10.0;
                r.ParamValue = InputVoltage;
                r.ParamValueStr = InputVoltage.ToString();
            }
            return r;
        }

        public static tValuesReportParam MemoryUsage(byte[] ABuffer)
        {
            tValuesReportParam r = new tValuesReportParam();
            if (ABuffer.Length == 162 && ABuffer[0] == 3)
            {
                r.ParamValue = ABuffer[7];
                r.ParamValueStr = ABuffer[7].ToString();
            }
            return r;
        }

        public static tValuesReportParam Temperature(byte[] ABuffer)
        {
            tValuesReportParam r = new tValuesReportParam();
            if (ABuffer.Length == 162 && ABuffer[0] == 3)
            {
                // Bytes 8 and 9 form a sign-and-magnitude value in tenths, not two's complement.
                ushort WS = ABuffer[8];
                WS = (ushort)(WS << 8);
                WS = (ushort)(WS + ABuffer[9]);
                // 0xFFFF marks the reading as absent, and the result stays unassigned.
                if (WS != 65535)
                {
                    double TEMP;
                    // The top bit carries the sign and the low 15 bits the magnitude, so 0x80FA
                    // gives 250, then -250, then -25.
                    if ((WS & 0x8000) != 0)
                    {
                        TEMP = (int)(WS & 0x7FFF);
                        TEMP = 0 - TEMP;
                    }
                    else
                    {
                        TEMP = WS;
                    }
                    TEMP = TEMP / 10.0;
                    r.ParamValue = TEMP;
                    r.ParamValueStr = TEMP.ToString();
                }
            }
            return r;
        }


        public static tValuesReportParam FDXBDetections(byte[] ABuffer)
        {
            tValuesReportParam r = new tValuesReportParam();
            if (ABuffer.Length == 162 && ABuffer[0] == 3)
            {
                // Shift binds looser than +, so each step is ((previous << 8) + next), giving a
                // big-endian 32-bit count from bytes 10 to 13. A first byte of 128 or more makes
                // the int negative, but the cast to uint restores the full count up to 4294967295.
                // A double holds that count exactly.
                double count = (uint)((((ABuffer[10] << 8) + ABuffer[11] << 8) + ABuffer[12] << 8) + ABuffer[13]);
                r.ParamValue = count;
                r.ParamValueStr = count.ToString();
            }
            return r;
        }

        public static tValuesReportParam HDXDetections(byte[] ABuffer)
        {
            tValuesReportParam r = new tValuesReportParam();
            if (ABuffer.Length == 162 && ABuffer[0] == 3)
            {
                // Uses the same big-endian 32-bit read as the FDX-B count, here on bytes 14 to 17.
                double count = (uint)((((ABuffer[14] << 8) + ABuffer[15] << 8) + ABuffer[16] << 8) + ABuffer[17]);
                r.ParamValue = count;
                r.ParamValueStr = count.ToString();
            }
            return r;
        }

        public static tValuesReportParam DetectionsTimeOver(byte[] ABuffer)
        {
            tValuesReportParam r = new tValuesReportParam();
            if (ABuffer.Length == 162 && ABuffer[0] == 3)
            {
                // Uses the same 32-bit read, here on bytes 18 to 21.
                double count = (uint)((((ABuffer[18] << 8) + ABuffer[19] << 8) + ABuffer[20] << 8) + ABuffer[21]);
                r.ParamValue = count;
                r.ParamValueStr = count.ToString();
            }
            return r;
        }

        public static tValuesReportParam AntennaNodePhase(byte[] ABuffer, int AntennaIndex)
        {
            tValuesReportParam r = new tValuesReportParam();
            if (ABuffer.Length == 162 && ABuffer[0] == 3)
            {
                // Antenna records are 11 bytes from offset 22, so indexes 0 to 11 keep every field
                // inside the buffer. Each index++ is evaluated left to right, reading the record's
                // first four bytes as one big-endian word.
                int index = 22 + AntennaIndex * 11;
                // The cast applies to the word, so >> is a logical shift. The top 10 bits (31 to
                // 22) are kept, and a word of 0xFFC00000 gives 1023.
                double ph = (uint)((uint)((((ABuffer[index++] << 8) + ABuffer[index++] << 8) + ABuffer[index++] << 8) + ABuffer[index++]) >> 22 & 1023);
                r.ParamValue = ph;
                r.ParamValueStr = ph.ToString();
            }
            return r;
        }

        public static tValuesReportParam AntennaNodeTargetPhase(byte[] ABuffer, int AntennaIndex)
        {
            tValuesReportParam r = new tValuesReportParam();
            if (ABuffer.Length == 162 && ABuffer[0] == 3)
            {
                int index = 22 + AntennaIndex * 11;
                // Bits 21 to 13 of the same word, 9 bits wide, so this is 0 to 511 while the phase
                // above reaches 1023.
                double rph = (uint)((uint)((((ABuffer[index++] << 8) + ABuffer[index++] << 8) + ABuffer[index++] << 8) + ABuffer[index++]) >> 13 & 511);
                r.ParamValue = rph;
                r.ParamValueStr = rph.ToString();
            }
            return r;
        }

        public static tValuesReportParam AntennaNodeRelativePhase(byte[] ABuffer, int AntennaIndex)
        {
            tValuesReportParam r = new tValuesReportParam();
            if (ABuffer.Length == 162 && ABuffer[0] == 3)
            {
                // Both values are decoded again from the buffer through the two methods above, not
                // passed in.
                tValuesReportParam ph = AntennaNodePhase(ABuffer, AntennaIndex);
                tValuesReportParam rph = AntennaNodeTargetPhase(ABuffer, AntennaIndex);
                // The result is target minus phase and can be negative. A target of 300 and a
                // phase of 250 give 50, and a target of 100 with a phase of 400 gives -300.
                r.ParamValue = rph.ParamValue - ph.ParamValue;
                r.ParamValueStr = (rph.ParamValue - ph.ParamValue).ToString();
            }
            return r;
        }

        public static tValuesReportParam AntennaNodeVELevel(byte[] ABuffer, int AntennaIndex)
        {
            tValuesReportParam r = new tValuesReportParam();
            if (ABuffer.Length == 162 && ABuffer[0] == 3)
            {
                int index = 22 + AntennaIndex * 11;
                // Bits 12 to 10 of the word, giving 0 to 7.
                double vel = (uint)((uint)((((ABuffer[index++] << 8) + ABuffer[index++] << 8) + ABuffer[index++] << 8) + ABuffer[index++]) >> 10 & 7);
                r.ParamValue = vel;
                r.ParamValueStr = vel.ToString();
            }
            return r;
        }

        public static tValuesReportParam AntennaNodeCaps(byte[] ABuffer, int AntennaIndex)
        {
            tValuesReportParam r = new tValuesReportParam();
            if (ABuffer.Length == 162 && ABuffer[0] == 3)
            {
                int index = 22 + AntennaIndex * 11;
                // & binds looser than +, so the mask applies to the whole assembled word, keeping
                // its low 10 bits (0 to 1023).
                double caps = (uint)((((ABuffer[index++] << 8) + ABuffer[index++] << 8) + ABuffer[index++] << 8) + ABuffer[index++] & 1023);
                r.ParamValue = caps;
                r.ParamValueStr = caps.ToString();
            }
            return r;
        }

        public static tValuesReportParam AntennaNodeAntennaCurrent(byte[] ABuffer, int AntennaIndex)
        {
            tValuesReportParam r = new tValuesReportParam();
            if (ABuffer.Length == 162 && ABuffer[0] == 3)
            {
                // Bytes 4 and 5 of the record form a 16-bit word shared with the input voltage
                // below.
                int index = 26 + AntennaIndex * 11;
                // The top 7 bits of that word, in tenths. Bytes 0x15 0x00 give 0x1500 >> 9 = 10,
                // reported as 1.
                double current = (uint)((ushort)((ushort)(ABuffer[index++] << 8) + ABuffer[index++]) >> 9 & 127);
                r.ParamValue = current / 10;
                r.ParamValueStr = (current / 10).ToString();
            }
            return r;
        }

        public static tValuesReportParam AntennaNodeInputVoltage(byte[] ABuffer, int AntennaIndex)
        {
            tValuesReportParam r = new tValuesReportParam();
            if (ABuffer.Length == 162 && ABuffer[0] == 3)
            {
                int index = 26 + AntennaIndex * 11;
                // The low 9 bits of the same word, in tenths, so 0x01 0xF4 gives 500 and then 50.
                double voltage = (uint)((ushort)((ushort)(ABuffer[index++] << 8) + ABuffer[index++]) & 511);
                r.ParamValue = voltage / 10;
                r.ParamValueStr = (voltage / 10).ToString();
            }
            return r;
        }

        public static tValuesReportParam AntennaNodeExciterVoltage(byte[] ABuffer, int AntennaIndex)
        {
            tValuesReportParam r = new tValuesReportParam();
            if (ABuffer.Length == 162 && ABuffer[0] == 3)
            {
                // Byte 6 of the record, in tenths, so 0 to 25.5.
                int index = 28 + AntennaIndex * 11;
                double voltage = ABuffer[index];
                r.ParamValue = voltage / 10;
                r.ParamValueStr = (voltage / 10).ToString();
            }
            return r;
        }

        public static tValuesReportParam AntennaNodeTuningStatus(byte[] ABuffer, int AntennaIndex)
        {
            tValuesReportParam r = new tValuesReportParam();
            if (ABuffer.Length == 162 && ABuffer[0] == 3)
            {
                // Byte 7 of the record.
                int index = 29 + AntennaIndex * 11;
                byte ts = ABuffer[index];
                r.ParamValue = ts;
                // Bit 0x40 overrides every other bit, giving "Full Tuning" regardless of the rest
                // of the byte.
                if ((ts & 0x40) == 0)
                {
                    switch (ts)
                    {
                        case 0x01: r.ParamValueStr = "OFF-"; break;
                        case 0x02: r.ParamValueStr = "OFF+"; break;
                        case 0x81:
                        case 0x82: r.ParamValueStr = "Tuning..."; break;
                        case 0x04:
                        case 0x84: r.ParamValueStr = "Tuned"; break;
                        case 0x11:
                        case 0x91: r.ParamValueStr = "Out Of Range"; break;
                        case 0x22:
                        case 0xa2: r.ParamValueStr = "Out Of Range"; break;
                        // Any value not listed, including combinations of listed bits, is labelled
                        // "N/A".
                        default: r.ParamValueStr = "N/A"; break;
                    }
                }
                else
                    r.ParamValueStr = "Full Tuning";
            }
            return r;
        }

        public static tValuesReportParam AntennaNodeSignalLevelPercent(byte[] ABuffer, int AntennaIndex)
        {
            tValuesReportParam r = new tValuesReportParam();
            if (ABuffer.Length == 162 && ABuffer[0] == 3)
            {
                int index = 30 + AntennaIndex * 11;
                // A 10-bit value: byte 8 of the record shifted up by 2, plus the top 2 bits of
                // byte 9. Bytes 0x64 0x80 give 400 + 2 = 402. Byte 9's low 6 bits belong to the
                // temperature.
                double slp = (uint)((ABuffer[index++] << 2) +
                                    (ABuffer[index++] >> 6));
                r.ParamValue = slp;
                r.ParamValueStr = slp.ToString();
            }
            return r;
        }

        public static tValuesReportParam AntennaNodeTemperature(byte[] ABuffer, int AntennaIndex)
        {
            tValuesReportParam r = new tValuesReportParam();
            if (ABuffer.Length == 162 && ABuffer[0] == 3)
            {
                int index = 31 + AntennaIndex * 11;
                // The low 6 bits of record byte 9 followed by the top 4 bits of byte 10 form 10
                // bits, offset by -200 and read in tenths. Bytes 0x0F 0x30 give 240 + 3 - 200 =
                // 43, reported as 4.3. The range is -20.0 to 82.3.
                double TEMP = (int)((((ABuffer[index++] & 0x3f) << 4) + (ABuffer[index++] >> 4)) - 200);
                r.ParamValue = TEMP / 10;
                r.ParamValueStr = (TEMP / 10).ToString();
            }
            return r;
        }

        public static tValuesReportParam AntennaNodeAssigned(byte[] ABuffer, int AntennaIndex)
        {
            tValuesReportParam r = new tValuesReportParam();
            if (ABuffer.Length == 162 && ABuffer[0] == 3)
            {
                int index = 32 + AntennaIndex * 11;
                // Bit 0 of record byte 10. The top nibble of that byte belongs to the temperature.
                double ok = (uint)((ABuffer[index++] & 0x1));
                r.ParamValue = ok;
                r.ParamValueStr = ok != 0 ? "Yes" : "No";
            }
            return r;
        }

        public static tValuesReportParam AntennaNodeConnected(byte[] ABuffer, int AntennaIndex)
        {
            tValuesReportParam r = new tValuesReportParam();
            if (ABuffer.Length == 162 && ABuffer[0] == 3)
            {
                int index = 32 + AntennaIndex * 11;
                // Bit 1 of the same byte that holds the assigned flag.
                double ok = (uint)((ABuffer[index++] >> 1) & 0x1);
                r.ParamValue = ok;
                r.ParamValueStr = ok != 0 ? "Yes" : "No";
            }
            return r;
        }
    }
}
