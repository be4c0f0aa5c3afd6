/*
 * Splits incoming serial bytes into frames with two byte-by-byte parsers. Each is called once per
 * received byte and returns true when it took the byte as part of a frame.
 * VelnoriaLowLevelProtocol recognises two frame kinds by their first byte and passes later bytes
 * to LowLevelProtocol_Standard or LowLevelProtocol_Auth. Those two share static index, length,
 * buffer and CRC16 fields, and deliver a checked payload to ProcessMessage. AgridentProtocol
 * handles STX/ETX frames with DLE escaping and a CRC8 check, passing the unescaped data and the
 * raw frame to ProcessFrame. Its state is static too, except FrameTimer, which TimerTick counts
 * down.
 */
using System;
using System.Windows.Forms;
using static DeviceMan.tVelnoriaControl;

namespace DeviceMan
{
	class tCommProtocolClass
    {
        #region Agrident protocol

        /// <summary>
        /// Position in the current low-level frame: 0 means no frame is open, and 1 means a start
        /// byte was just seen. Being static, it is shared by every instance.
        /// </summary>
        private static ushort LowLevelMessageIndex = 0;
        private static ushort LowLevelMessageLength = 0;
        /// <summary>
        /// Holds the payload of the frame being received; its 65536 bytes cover every value of a
        /// 16-bit length.
        /// </summary>
        private static byte[] LowLevelMessage = new byte[65536];
        private static ushort LowLevelMessageCRC = 0;
        private static ushort LowLevelMessageReceivedCRC = 0;

        /// <summary>
        /// Each call takes one from FrameTimer until it reaches zero. This lets AgridentProtocol
        /// drop a frame that has not finished within 20 ticks of its STX.
        /// </summary>
        public void TimerTick()
        {
            if (FrameTimer > 0) FrameTimer--;
        }

        /// <summary>
        /// Standard frame: start byte 0xA4, a length byte L of at least 3, L-2 payload bytes, a
        /// big-endian CRC16 over the start byte, L and the payload, then a carriage return (13).
        /// For L = 5 the frame is A4 05 p0 p1 p2 crcH crcL 0D. Returns false, after resetting the
        /// index, when L is below 3 or the terminator is not 13.
        /// </summary>
        private bool LowLevelProtocol_Standard(byte AByte, Action<byte[]> ProcessMessage)
        {
            if (LowLevelMessageIndex == 1)
            {
                if (AByte >= 3)
                {
                    LowLevelMessageCRC = tCRC16.CalcByte(0, 0xA4);
                    LowLevelMessageCRC = tCRC16.CalcByte(LowLevelMessageCRC, AByte);
                    LowLevelMessageLength = AByte;
                    LowLevelMessageIndex++;
                    return true;
                }
                else LowLevelMessageIndex = 0;
            }
            else if (LowLevelMessageIndex == 2)
            {
                LowLevelMessageCRC = tCRC16.CalcByte(LowLevelMessageCRC, AByte);
                LowLevelMessage[LowLevelMessageIndex - 2] = AByte;
                LowLevelMessageIndex++;
                return true;
            }
            else if (LowLevelMessageIndex < LowLevelMessageLength)
            {
                LowLevelMessageCRC = tCRC16.CalcByte(LowLevelMessageCRC, AByte);
                LowLevelMessage[LowLevelMessageIndex - 2] = AByte;
                LowLevelMessageIndex++;
                return true;
            }
            else if (LowLevelMessageIndex < LowLevelMessageLength + 2)
            {
                // The UInt16 cast drops bits shifted past 16, so after both CRC bytes this holds
                // exactly high byte then low byte, whatever it held before.
                LowLevelMessageReceivedCRC = (UInt16)((LowLevelMessageReceivedCRC << 8) + AByte);
                LowLevelMessageIndex++;
                return true;
            }
            else if (AByte == 13)
            {
                // A CRC mismatch still consumes the terminator and closes the frame; only the
                // callback is skipped.
                if (LowLevelMessageReceivedCRC == LowLevelMessageCRC)
                {
                    if (ProcessMessage != null) ProcessMessage(tUtils.SubArray<byte>(LowLevelMessage, 0, LowLevelMessageLength - 2));
                }
                LowLevelMessageIndex = 0;
                return true;
            }
            else LowLevelMessageIndex = 0;
            return false;
        }

        /// <summary>
        /// Extended frame: 0x7F, the fixed bytes F2 A4 E1, a big-endian 16-bit payload length N, N
        /// payload bytes, then a big-endian CRC16 over everything before it, starting at 0x7F.
        /// There is no terminator. With N = 2 the frame is ten bytes: 7F F2 A4 E1 00 02 p0 p1 crcH
        /// crcL. A wrong fixed byte or a CRC mismatch resets the index and returns false.
        /// </summary>
        private bool LowLevelProtocol_Auth(byte AByte, Action<byte[]> ProcessMessage)
        {
            if (LowLevelMessageIndex == 1)
            {
                if (AByte == 0xF2)
                {
                    LowLevelMessageCRC = tCRC16.CalcByte(0, 0x7F);
                    LowLevelMessageCRC = tCRC16.CalcByte(LowLevelMessageCRC, AByte);
                    LowLevelMessageIndex++;
                    return true;
                }
            }
            else if (LowLevelMessageIndex == 2)
            {
                if (AByte == 0xA4)
                {
                    LowLevelMessageCRC = tCRC16.CalcByte(LowLevelMessageCRC, AByte);
                    LowLevelMessageIndex++;
                    return true;
                }
            }
            else if (LowLevelMessageIndex == 3)
            {
                if (AByte == 0xE1)
                {
                    LowLevelMessageCRC = tCRC16.CalcByte(LowLevelMessageCRC, AByte);
                    // Cleared here because the next two bytes are shifted into it to form the
                    // length.
                    LowLevelMessageLength = 0;
                    LowLevelMessageIndex++;
                    return true;
                }
            }
            else if (LowLevelMessageIndex < 0x06)
            {
                LowLevelMessageCRC = tCRC16.CalcByte(LowLevelMessageCRC, AByte);
                LowLevelMessageLength <<= 8;
                LowLevelMessageLength += AByte;
                LowLevelMessageIndex++;
                return true;
            }
            else if (LowLevelMessageIndex < LowLevelMessageLength + 6)
            {
                LowLevelMessageCRC = tCRC16.CalcByte(LowLevelMessageCRC, AByte);
                LowLevelMessage[LowLevelMessageIndex - 6] = AByte;
                LowLevelMessageIndex++;
                return true;
            }
            else if (LowLevelMessageIndex < LowLevelMessageLength + 7)
            {
                LowLevelMessageReceivedCRC = AByte;
                LowLevelMessageIndex++;
                return true;
            }
            else if (LowLevelMessageIndex < LowLevelMessageLength + 8)
            {
                LowLevelMessageReceivedCRC <<= 8;
                LowLevelMessageReceivedCRC += AByte;
                if (LowLevelMessageReceivedCRC == LowLevelMessageCRC)
                {
                    if (ProcessMessage != null) ProcessMessage(tUtils.SubArray<byte>(LowLevelMessage, 0, LowLevelMessageLength));
                    LowLevelMessageIndex = 0;
                    return true;
                }
            }

            LowLevelMessageIndex = 0;
            return false;
        }

        enum tLowLevelProtocolType { Standard, Extended }

        tLowLevelProtocolType LowLevelProtocolType;

        /// <summary>
        /// An open frame's parser sees the byte first. If it rejects the byte, the same byte is
        /// then tested as a start byte, so a broken frame can be followed at once by a new one.
        /// 0x7F selects the extended parser and 0xA4 the standard one, and any other byte outside a
        /// frame returns false.
        /// </summary>
        public bool VelnoriaLowLevelProtocol(byte AByte, Action<byte[]> ProcessMessage)
        {
            if (LowLevelMessageIndex > 0)
            {
                switch (LowLevelProtocolType)
                {
                    case tLowLevelProtocolType.Standard:
                        if (LowLevelProtocol_Standard(AByte, ProcessMessage)) return true;
                        break;
                    case tLowLevelProtocolType.Extended:
                        if (LowLevelProtocol_Auth(AByte, ProcessMessage)) return true;
                        break;
                }
            }

            if (AByte == (byte)0x7F)
            {
                LowLevelProtocolType = tLowLevelProtocolType.Extended;
                LowLevelMessageIndex = 1;
                return true;
            }
            else if (AByte == (byte)0xA4)
            {
                LowLevelProtocolType = tLowLevelProtocolType.Standard;
                LowLevelMessageIndex = 1;
                return true;
            }
            return false;
        }

        const int AgridentProtocolBufferSize = 2048;

        /// <summary>
        /// Holds the frame as received, with STX, DLE and ETX included; the buffer below holds only
        /// data bytes, with the escapes removed.
        /// </summary>
        private static byte[] AgridentProtocolRawBuffer = new byte[AgridentProtocolBufferSize];
        private static byte[] AgridentProtocolBuffer = new byte[AgridentProtocolBufferSize];
        /// <summary>
        /// Set after an unescaped DLE, so the next byte is stored as data even if it equals STX,
        /// ETX or DLE.
        /// </summary>
        private static bool ControlToDataDesignator = false;
        private static int AgridentProtocolRawPointer = 0;
        private static int AgridentProtocolPointer = 0;
        private static byte AgridentProtocolCRC = 0;
        /// <summary>
        /// Ticks left before an open frame is abandoned; unlike the buffers, it belongs to each
        /// instance.
        /// </summary>
        int FrameTimer = 0;

        /// <summary>
        /// The CRC8 starts at 200 and runs over every byte after STX up to the one before ETX. A
        /// frame is passed on only if that result is zero, and its last data byte is left out of
        /// the processed array. Returns false only for a byte that arrives outside any frame and is
        /// not STX.
        /// </summary>
        public bool AgridentProtocol(byte AByte, Action<byte[], byte[]> ProcessFrame)
        {
            // The timer is set only at STX, so the whole frame must arrive within 20 ticks. Once
            // it runs out, or the frame has just closed, partial state is dropped before this byte
            // is handled.
            if (FrameTimer <= 0)
            {
                AgridentProtocolPointer = 0;
                AgridentProtocolRawPointer = 0;
                ControlToDataDesignator = false;
            }

            // An unescaped STX always starts over, even in the middle of a frame, and discards
            // what was collected.
            if ((AByte == tSerialPortData.STX) && (!ControlToDataDesignator))
            {
                FrameTimer = 20;
                AgridentProtocolCRC = 200;
                AgridentProtocolPointer = 0;
                AgridentProtocolRawPointer = 0;
                AgridentProtocolRawBuffer[AgridentProtocolRawPointer++] = AByte;
                return true;
            }

            if (AgridentProtocolRawPointer == 0) return false;

            if ((AByte == tSerialPortData.ETX) && (!ControlToDataDesignator))
            {
                // At least two data bytes are needed, so that one byte is left after the check
                // byte is cut off. Shorter or overfull frames are dropped without a callback.
                if (AgridentProtocolPointer >= 2 && AgridentProtocolPointer < AgridentProtocolBufferSize &&
                    AgridentProtocolRawPointer < AgridentProtocolBufferSize)
                {
                    AgridentProtocolRawBuffer[AgridentProtocolRawPointer++] = AByte;

                    if (AgridentProtocolCRC == 0)
                    {
                        var ARawData = tUtils.SubArray<byte>(AgridentProtocolRawBuffer, 0, AgridentProtocolRawPointer);
                        var AProcessedData = tUtils.SubArray<byte>(AgridentProtocolBuffer, 0, AgridentProtocolPointer -1);
                        ProcessFrame?.Invoke(AProcessedData, ARawData);
                    }
                }
                // The frame is closed whether or not it passed, and FrameTimer is zeroed so the
                // next byte also clears any leftover state.
                AgridentProtocolRawPointer = 0;
                AgridentProtocolPointer = 0;
                FrameTimer = 0;
            }
            else if ((AByte == tSerialPortData.DLE) && (!ControlToDataDesignator))
            {
                ControlToDataDesignator = true;
                if (AgridentProtocolRawPointer < AgridentProtocolBufferSize) AgridentProtocolRawBuffer[AgridentProtocolRawPointer++] = AByte;
            }
            else
            {
                ControlToDataDesignator = false;

                // The raw pointer is 1 only for the byte right after STX, so that byte reaches the
                // raw buffer but not the data buffer, unless a DLE precedes it. For STX 01 41 42 c
                // ETX, the data buffer holds 41 42 c and 41 42 is delivered.
                if (AgridentProtocolRawPointer >= 2 && AgridentProtocolPointer < AgridentProtocolBufferSize)
                {
                    AgridentProtocolBuffer[AgridentProtocolPointer++] = AByte;
                }

                if (AgridentProtocolRawPointer < AgridentProtocolBufferSize)
                {
                    AgridentProtocolRawBuffer[AgridentProtocolRawPointer++] = AByte;
                }
            }
            // Covers every byte after STX, DLEs included. ETX is folded in only after the check
            // above, so it never affects a frame's result.
            AgridentProtocolCRC = tCRC8.DoCRC8_CCITT(AgridentProtocolCRC, AByte);
            return true;
        }

        #endregion
    }
}
