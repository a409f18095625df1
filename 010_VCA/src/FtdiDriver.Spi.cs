using System;
using System.Text;

namespace VCA
{
    internal partial class FtdiDriver
    {
        // Low byte pins in MPSSE mode: bit 0 clock, bit 1 data out, bit 2 data in, bit 3 chip
        // select (active low).
        private const byte PIN_CLOCK = 0x01;
        private const byte PIN_DATA_OUT = 0x02;
        private const byte PIN_CHIP_SELECT = 0x08;

        /// <summary>
        /// Opens the device with this serial number and sets it up for SPI. With no FTDI driver on
        /// the machine there is no device to open, so FT_DEVICE_NOT_FOUND is returned.
        /// </summary>
        public unsafe FT_STATUS Connect(string serial)
        {
            _log.Log("FtdiDriver.Connect (string serial) " + serial, groupName);
            if (m_hPort != 0)
            {
                _log.LogError("FtdiDriver.Connect (string) m_hPort != 0", groupName);
                return FT_STATUS.FT_OTHER_ERROR;
            }
            FT_STATUS fT_STATUS;
            byte[] name = Encoding.ASCII.GetBytes(serial + "\0");
            try
            {
                fixed (byte* ptr = name)
                {
                    fT_STATUS = LogFtdiError(FT_OpenEx(ptr, FT_OPEN_BY_SERIAL_NUMBER, ref m_hPort));
                }
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                _log.LogError("FtdiDriver.Connect: no FTDI driver", ex, groupName);
                return FT_STATUS.FT_DEVICE_NOT_FOUND;
            }
            if (fT_STATUS == FT_STATUS.FT_OK)
            {
                fT_STATUS = Init();
                if (fT_STATUS != 0)
                {
                    LogFtdiError(FT_Close(m_hPort));
                    m_hPort = 0u;
                }
            }
            return fT_STATUS;
        }

        /// <summary>
        /// Resets the freshly opened device, puts it in MPSSE mode, empties its buffers and sets
        /// the application SPI clock.
        /// </summary>
        private FT_STATUS Init()
        {
            _log.Log("FtdiDriver.Init", groupName);
            FT_STATUS fT_STATUS = LogFtdiError(FT_ResetDevice(m_hPort));
            if (fT_STATUS == FT_STATUS.FT_OK)
            {
                fT_STATUS = LogFtdiError(FT_SetBitMode(m_hPort, 0, (byte)FT232H_COMMAND.FT_RESET));
            }
            if (fT_STATUS == FT_STATUS.FT_OK)
            {
                fT_STATUS = LogFtdiError(FT_SetBitMode(m_hPort, 0, (byte)FT232H_COMMAND.FT_MPSSE));
            }
            if (fT_STATUS == FT_STATUS.FT_OK)
            {
                Purge();
                if (!setSPI_Application())
                {
                    fT_STATUS = FT_STATUS.FT_OTHER_ERROR;
                }
            }
            return fT_STATUS;
        }

        /// <summary>
        /// Sets the SPI clock and the pin states. The clock is 60 MHz / ((1 + clkdiv) * 2), so 2
        /// gives 10 MHz and 29 gives 1 MHz. In SPI modes 2 and 3 the clock idles high.
        /// </summary>
        public bool setSPI(uint clkdiv, int mode)
        {
            _log.Log($"FtdiDriver.setSPI (clkdiv = {clkdiv}, mode = {mode})", groupName);
            IoDirection = PIN_CLOCK | PIN_DATA_OUT | PIN_CHIP_SELECT;
            IoInitialState = (byte)(PIN_CHIP_SELECT | ((mode & 2) != 0 ? PIN_CLOCK : 0));
            IoInitialState_CsLow = (byte)(IoInitialState & ~PIN_CHIP_SELECT);
            spiFrequency_Hz = 60e6 / ((1 + clkdiv) * 2);
            byte[] array = new byte[]
            {
                (byte)FT232H_COMMAND.FT_DISABLE_DIV_5,
                (byte)FT232H_COMMAND.FT_DISABLE_ADAPTIVE_CLOCKING,
                (byte)FT232H_COMMAND.FT_DISABLE_3PHASE_CLOCKING,
                (byte)FT232H_COMMAND.FT_SET_CLOCK_DIVISOR, (byte)(clkdiv & 0xFF), (byte)((clkdiv >> 8) & 0xFF),
                (byte)FT232H_COMMAND.FT_SET_DATA_BITS_LOW_BYTE, IoInitialState, IoDirection
            };
            return writeCommands(array) == FT_STATUS.FT_OK;
        }

        /// <summary>
        /// Pulls chip select low to start a transfer.
        /// </summary>
        public FT_STATUS Initiate()
        {
            return writeCommands(new byte[] { (byte)FT232H_COMMAND.FT_SET_DATA_BITS_LOW_BYTE, IoInitialState_CsLow, IoDirection });
        }

        /// <summary>
        /// Clocks length bytes in (at least 1, at most 65536) with chip select low and asks for them
        /// at once; Fetch collects them.
        /// </summary>
        public FT_STATUS Read(uint length)
        {
            uint num = length - 1;
            return writeCommands(new byte[]
            {
                (byte)FT232H_COMMAND.FT_SET_DATA_BITS_LOW_BYTE, IoInitialState_CsLow, IoDirection,
                (byte)FT232H_COMMAND.FT_READ_INTO, (byte)(num & 0xFF), (byte)((num >> 8) & 0xFF),
                (byte)FT232H_COMMAND.FT_SET_DATA_BITS_LOW_BYTE, IoInitialState, IoDirection,
                (byte)FT232H_COMMAND.FT_SEND_IMMEDIATE
            });
        }

        private unsafe FT_STATUS writeCommands(byte[] array)
        {
            uint lpdwBytesWritten = 0u;
            if (m_hPort == 0)
            {
                return FT_STATUS.FT_INVALID_HANDLE;
            }
            fixed (byte* ptr = array)
            {
                return LogFtdiError(FT_Write(m_hPort, ptr, (uint)array.Length, ref lpdwBytesWritten));
            }
        }
    }
}
