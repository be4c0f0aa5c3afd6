using System;

namespace DeviceMan
    {
    /// <summary>
    /// Serial port speeds offered in the speed combo box. The combo index is the CommSpeed value
    /// (MainForm.Fields.EventHandlers.cs), and CommSpeedStr and CommSpeedValue are indexed by it, so
    /// the three stay in the same order. tAppSettings.ComSpeed_Index defaults to 9, the CS_115200
    /// entry.
    /// </summary>
    public static class tCommSpeed
        {
        public enum CommSpeed
            {
            CS_300,
            CS_600,
            CS_1200,
            CS_2400,
            CS_4800,
            CS_9600,
            CS_19200,
            CS_38400,
            CS_57600,
            CS_115200
            }

        public static string[] CommSpeedStr =
            {
            "300",
            "600",
            "1200",
            "2400",
            "4800",
            "9600",
            "19200",
            "38400",
            "57600",
            "115200"
            };

        /// <summary>
        /// Baud rates handed to SerialPort.BaudRate.
        /// </summary>
        public static int[] CommSpeedValue =
            {
            300,
            600,
            1200,
            2400,
            4800,
            9600,
            19200,
            38400,
            57600,
            115200
            };
        }
    }
