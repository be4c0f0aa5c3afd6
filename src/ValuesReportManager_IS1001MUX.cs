/*
 * Decodes single fields from a 113-byte values report whose first byte is 0x63, one static method
 * per field, each returning a tValuesReportParam with a numeric ParamValue and a display
 * ParamValueStr. Every method repeats the length and header check itself, so any other buffer
 * yields the freshly constructed, unfilled object. A null buffer throws at the Length check. Bytes
 * 1 to 28 hold reader-wide values, and from offset 29 six 14-byte antenna blocks follow (29 + 6 *
 * 14 = 113). The methods share no state and can be called in any order; AntennaRelativePhase is
 * built from two of the others.
 */
using System;
using System.Windows.Forms;
using System.Timers;


namespace DeviceMan
{
    public static class ValuesReportManager_IS1001MUX
    {
        /// <summary>
        /// Reads byte 1 and formats it as two uppercase hex digits, so 0x0A gives "0A" while
        /// ParamValue is 10.
        /// </summary>
        public static tValuesReportParam ReaderID(byte[] ABuffer)
        {
           tValuesReportParam lparam = new tValuesReportParam();

           if ((ABuffer.Length == 113) && (ABuffer[0] == 0x63))
           {
                lparam.ParamValue = (double)ABuffer[1];
                lparam.ParamValueStr = ABuffer[1].ToString("X2");
           }
           return lparam;
        }

        /// <summary>
        /// Reads the mode code in byte 2. Codes 0x02 and 0x03 both map to "Tuning". Any unlisted
        /// code still sets ParamValue to the raw byte but shows "N/A".
        /// </summary>
        public static tValuesReportParam OperationMode(byte[] ABuffer)
        {
            tValuesReportParam lparam = new tValuesReportParam();

            if ((ABuffer.Length == 113) && (ABuffer[0] == 0x63))
            {
                lparam.ParamValue = (double)ABuffer[2];
                switch (ABuffer[2])
                {
                    case 0x01:
                        lparam.ParamValueStr = "Standby";
                        break;
                    case 0x02:
                    case 0x03:
                        lparam.ParamValueStr = "Tuning";
                        break;
                    case 0x10:
                        lparam.ParamValueStr = "Scan";
                        break;
                    default:
                        lparam.ParamValueStr = "N/A";
                        break;
                }
            }
            return lparam;
        }


        public static tValuesReportParam InputVoltage(byte[] ABuffer)
        {
            tValuesReportParam lparam = new tValuesReportParam();
            double temp;

            if ((ABuffer.Length == 113) && (ABuffer[0] == 0x63))
            {
                // Bytes 3 and 4 form a big-endian unsigned count of tenths, for example 0x00 0xF5
                // is 245, which gives 24.5. ToString follows the current culture's decimal
                // separator.
                temp = (ushort)((ushort)(ABuffer[3] << 8) + ABuffer[4])/10.0;
                lparam.ParamValue = temp;
                lparam.ParamValueStr = temp.ToString();
            }
            return lparam;
        }

        /// <summary>
        /// Byte 8 is returned unscaled.
        /// </summary>
        public static tValuesReportParam MemoryUsage(byte[] ABuffer)
        {
            tValuesReportParam lparam = new tValuesReportParam();

            if ((ABuffer.Length == 113) && (ABuffer[0] == 0x63))
            {
                lparam.ParamValue = (double)ABuffer[8];
                lparam.ParamValueStr = ABuffer[8].ToString();
            }
            return lparam;
        }

        /// <summary>
        /// Bytes 13 and 14 hold a big-endian sign-magnitude value in tenths, not two's complement.
        /// </summary>
        public static tValuesReportParam Temperature(byte[] ABuffer)
        {
            tValuesReportParam lparam = new tValuesReportParam();
            ushort word;
            double temp;

            if ((ABuffer.Length == 113) && (ABuffer[0] == 0x63))
            {
                word = ABuffer[13];
                word = (ushort)(word << 8);
                word += ABuffer[14];
                // 0xFFFF marks a missing reading, and the result is then left unfilled. Otherwise
                // bit 15 is the sign and the low 15 bits the magnitude, so 0x800F gives -15 and
                // then -1.5, and 0x00FA gives 25.0.
                if (word != 0xFFFF)
                {
                    if ((word & 0x8000) != 0)
                    {
                        temp = (word & 0x7FFF);
                        temp = -temp;
                    }
                    else
                    {
                        temp = (ushort)word;
                    }
                    temp /= 10.0;
                    lparam.ParamValue = temp;
                    lparam.ParamValueStr = temp.ToString();
                }
            }
            return lparam;
        }


        /// <summary>
        /// Uses the same sign-magnitude tenths encoding and 0xFFFF no-reading rule as Temperature,
        /// read from bytes 15 and 16.
        /// </summary>
        public static tValuesReportParam ASBTemperature(byte[] ABuffer)
        {
            tValuesReportParam lparam = new tValuesReportParam();
            ushort word;
            double temp;

            if ((ABuffer.Length == 113) && (ABuffer[0] == 0x63))
            {
                word = ABuffer[15];
                word = (ushort)(word << 8);
                word += ABuffer[16];
                if (word != 0xFFFF)
                {
                    if ((word & 0x8000) != 0)
                    {
                        temp = (word & 0x7FFF);
                        temp = -temp;
                    }
                    else
                    {
                        temp = (ushort)word;
                    }
                    temp /= 10.0;
                    lparam.ParamValue = temp;
                    lparam.ParamValueStr = temp.ToString();
                }

            }
            return lparam;
        }

        public static tValuesReportParam FDXBDetections(byte[] ABuffer)
        {
            tValuesReportParam lparam = new tValuesReportParam();
            double temp;

            if ((ABuffer.Length == 113) && (ABuffer[0] == 0x63))
            {
                // Bytes 17 to 20 are a big-endian 32-bit count, so 00 00 01 02 gives 258. The
                // shifts run in int. In the default unchecked context, the uint cast reinterprets
                // the bits, so a top byte of 0x80 or more still yields a positive count.
                temp = (uint)((((((ABuffer[17] << 8) + ABuffer[18]) << 8) + ABuffer[19]) << 8) + ABuffer[20]);

                lparam.ParamValue = temp;
                lparam.ParamValueStr = temp.ToString();
            }
            return lparam;
        }

        /// <summary>
        /// Same 32-bit big-endian decoding as FDXBDetections, read from bytes 21 to 24.
        /// </summary>
        public static tValuesReportParam HDXDetections(byte[] ABuffer)
        {
            tValuesReportParam lparam = new tValuesReportParam();
            double temp;

            if ((ABuffer.Length == 113) && (ABuffer[0] == 0x63))
            {
                temp = (uint)((((((ABuffer[21] << 8) + ABuffer[22]) << 8) + ABuffer[23]) << 8) + ABuffer[24]);
                
                lparam.ParamValue = temp;
                lparam.ParamValueStr= temp.ToString();
            }
            return lparam;
        }

        /// <summary>
        /// Same 32-bit big-endian decoding, read from bytes 25 to 28.
        /// </summary>
        public static tValuesReportParam DetectionsTimeOver(byte[] ABuffer)
        {
            tValuesReportParam lparam = new tValuesReportParam();
            double temp;

            if ((ABuffer.Length == 113) && (ABuffer[0] == 0x63))
            {
                temp = (uint)((((((ABuffer[25] << 8) + ABuffer[26]) << 8) + ABuffer[27]) << 8) + ABuffer[28]);
                lparam.ParamValue = temp;
                lparam.ParamValueStr = temp.ToString();
            }
            return lparam;
        }


        /// <summary>
        /// Every per-antenna method starts at 29 + AntennaIndex * 14. Only indexes 0 to 5 stay
        /// inside the buffer. Index 6 gives offset 113, and it and negative indexes throw
        /// IndexOutOfRangeException.
        /// </summary>
        public static tValuesReportParam AntennaInSequence(byte[] ABuffer, int AntennaIndex)
        {
            tValuesReportParam lparam = new tValuesReportParam();
            int pos;

            if ((ABuffer.Length == 113) && (ABuffer[0] == 0x63))
            {
                pos = 29 + AntennaIndex * 14;
                // Any nonzero value in the block's first byte counts as in sequence and gives 1
                // and "Yes".
                lparam.ParamValue = (ABuffer[pos] != 0) ? 1 : 0;
                lparam.ParamValueStr = (ABuffer[pos] != 0) ? "Yes" : "No";
            }
            return lparam;
        }

        /// <summary>
        /// Reads the same first block byte as AntennaInSequence but returns it raw rather than as a
        /// yes/no flag.
        /// </summary>
        public static tValuesReportParam AntennaVELevel(byte[] ABuffer, int AntennaIndex)
        {
            tValuesReportParam lparam = new tValuesReportParam();
            int pos;

            if ((ABuffer.Length == 113) && (ABuffer[0] == 0x63))
            {
                pos = 29 + AntennaIndex * 14;
                lparam.ParamValue = ABuffer[pos];
                lparam.ParamValueStr = ABuffer[pos].ToString();
            }
            return lparam;
        }


        public static tValuesReportParam AntennaTuningStatus(byte[] ABuffer, int AntennaIndex)
        {
            tValuesReportParam lparam = new tValuesReportParam();
            int pos;

            if ((ABuffer.Length == 113) && (ABuffer[0] == 0x63))
            {
                pos = 29 + AntennaIndex * 14;
                // The tuning status is the second byte of the antenna block.
                pos++;
                int tuning_status = ABuffer[pos];
                lparam.ParamValue = tuning_status;
                // If bit 0x40 is set, the result is "Full Tuning" whatever the other bits are. The
                // else belongs to this if, because the switch is its whole body. Without bit 0x40,
                // codes with and without bit 0x80 mostly share a label, except 0x01 and 0x02,
                // whose 0x80 forms show "Tuning...".
                if ((tuning_status & 0x40) == 0)
                    switch (tuning_status)
                    {
                        case 0x01:
                            lparam.ParamValueStr = "OFF-"; break;
                        case 0x02:
                            lparam.ParamValueStr = "OFF+"; break;
                        case 0x81:
                        case 0x82:
                            lparam.ParamValueStr = "Tuning..."; break;
                        case 0x04:
                        case 0x84:
                            lparam.ParamValueStr = "Tuned"; break;
                        case 0x11:
                        case 0x91:
                            // 0x11 and 0x91 share this text with 0x22 and 0xA2 below, so
                            // ParamValue is the only way to tell the two ranges apart.
                            lparam.ParamValueStr = "Out Of Range"; break;
                        case 0x22:
                        case 0xA2:
                            lparam.ParamValueStr = "Out Of Range"; break;
                        default:
                            lparam.ParamValueStr = "N/A"; break;
                    }
                else
                    lparam.ParamValueStr = "Full Tuning";
            }
            return lparam;

        }

        public static tValuesReportParam AntennaPhase(byte[] ABuffer, int AntennaIndex)
        {
            tValuesReportParam lparam = new tValuesReportParam();
            ushort word;
            int pos;

            if ((ABuffer.Length == 113) && (ABuffer[0] == 0x63))
            {
                pos = 29 + AntennaIndex * 14;
                // The phase sits at block offsets 2 and 3, big-endian unsigned, returned unscaled.
                pos += 2;

                word = ABuffer[pos++];
                word = (ushort)(word << 8);
                word += ABuffer[pos++];
                lparam.ParamValue = word;
                lparam.ParamValueStr = word.ToString(); //Phase
            }
            return lparam;
        }

        public static tValuesReportParam AntennaTargetPhase(byte[] ABuffer, int AntennaIndex)
        {
            tValuesReportParam lparam = new tValuesReportParam();
            ushort word;
            int pos;

            if ((ABuffer.Length == 113) && (ABuffer[0] == 0x63))
            {
                pos = 29 + AntennaIndex * 14;
                // The target phase sits at block offsets 4 and 5, with the same encoding as the
                // phase.
                pos += 4;

                word = ABuffer[pos++];
                word = (ushort)(word << 8);
                word += ABuffer[pos++];
                lparam.ParamValue = word;
                lparam.ParamValueStr = word.ToString(); //Target phase
            }
            return lparam;
        }

        /// <summary>
        /// Returns target phase minus phase. The subtraction is done on the double ParamValue
        /// fields, so it can go negative without unsigned wraparound: a target of 500 and a phase
        /// of 520 give -20. The inner calls repeat the buffer check, which has already passed at
        /// this point.
        /// </summary>
        public static tValuesReportParam AntennaRelativePhase(byte[] ABuffer, int AntennaIndex)
        {
            tValuesReportParam lparam = new tValuesReportParam();
            tValuesReportParam lTargetPhase, lPhase;

            if ((ABuffer.Length == 113) && (ABuffer[0] == 0x63))
            {
                lPhase = AntennaPhase(ABuffer, AntennaIndex);
                lTargetPhase = AntennaTargetPhase(ABuffer, AntennaIndex);
                lparam.ParamValue = lTargetPhase.ParamValue - lPhase.ParamValue;
                lparam.ParamValueStr = (lTargetPhase.ParamValue - lPhase.ParamValue).ToString();
            }
            return lparam;
        }


        public static tValuesReportParam AntennaCaps(byte[] ABuffer, int AntennaIndex)
        {
            tValuesReportParam lparam = new tValuesReportParam();
            ushort word;
            int pos;

            if ((ABuffer.Length == 113) && (ABuffer[0] == 0x63))
            {
                pos = 29 + AntennaIndex * 14;
                // The caps value sits at block offsets 6 and 7, big-endian unsigned, unscaled.
                pos += 6;

                word = ABuffer[pos++];
                word = (ushort)(word << 8);
                word += ABuffer[pos++];
                lparam.ParamValue = word;
                lparam.ParamValueStr = word.ToString(); //Caps
            }
            return lparam;
        }

        public static tValuesReportParam AntennaExciterVoltage(byte[] ABuffer, int AntennaIndex)
        {
            tValuesReportParam lparam = new tValuesReportParam();
            double temp;
            int pos;

            if ((ABuffer.Length == 113) && (ABuffer[0] == 0x63))
            {
                pos = 29 + AntennaIndex * 14;
                pos += 8;

                // C# evaluates operands left to right, so the first pos++ fetches the high byte at
                // offset 8 and the second the low byte at offset 9. The result is in tenths, so
                // 0x01 0x2C, which is 300, gives 30.0.
                temp = (ushort)((ushort)(ABuffer[pos++] << 8) + ABuffer[pos++]) / 10.0;
                lparam.ParamValue = temp;
                lparam.ParamValueStr = temp.ToString(); //Exciter voltage
            }
            return lparam;
        }

        public static tValuesReportParam AntennaAntennaCurrent(byte[] ABuffer, int AntennaIndex)
        {
            tValuesReportParam lparam = new tValuesReportParam();
            double temp;
            int pos;

            if ((ABuffer.Length == 113) && (ABuffer[0] == 0x63))
            {
                pos = 29 + AntennaIndex * 14;
                // The current sits at block offsets 10 and 11 in tenths, decoded the same way as
                // the exciter voltage.
                pos += 10;

                temp = (ushort)((ushort)(ABuffer[pos++] << 8) + ABuffer[pos++]) / 10.0;
                lparam.ParamValue = temp;
                lparam.ParamValueStr = temp.ToString();//Antenna current
            }
            return lparam;
        }

        public static tValuesReportParam AntennaSignalLevelPercent(byte[] ABuffer, int AntennaIndex)
        {
            tValuesReportParam lparam = new tValuesReportParam();
            double temp;
            int pos;

            if ((ABuffer.Length == 113) && (ABuffer[0] == 0x63))
            {
                pos = 29 + AntennaIndex * 14;
                pos += 12;

                // Block offsets 12 and 13, the last two bytes of the 14-byte block, are divided by
                // 9 and truncated, then capped at 100. A raw 450 gives 50, and a raw 950 gives
                // 105.55, which truncates to 105 and is capped to 100.
                temp = Math.Truncate((ushort)((ushort)(ABuffer[pos++] << 8) + ABuffer[pos++]) / 9.0);
                if (temp > 100) temp = 100;
                lparam.ParamValue = temp;
                lparam.ParamValueStr = temp.ToString(); //Signal level %
            }
            return lparam;
        }

    }

}
