/*
 * Wraps the FTD2XX native library to drive an FT232H in MPSSE mode as an SPI-style link, keeping
 * one open device handle in m_hPort. A caller lists matching devices, connects by index, or
 * delegates to Connect(string) for a serial number; it then runs Init and, on failure, closes the
 * handle again. Data goes out through writePacket, which frames each payload between two
 * pin-setting commands. Replies are read with Fetch, CJFetch or Flush, and pin state is checked by
 * writing readIdle before calling isIdle or isInitiated. Every native status passes through
 * LogFtdiError, so failures are logged while the code still returns the status.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using ExoidLogger;

namespace VCA
{
    internal partial class FtdiDriver
    {
        /// <summary>
        /// Members take the implicit values 0 to 17, so their order must match the status codes
        /// that FTD2XX returns.
        /// </summary>
        public enum FT_STATUS
        {
            FT_OK,
            FT_INVALID_HANDLE,
            FT_DEVICE_NOT_FOUND,
            FT_DEVICE_NOT_OPENED,
            FT_IO_ERROR,
            FT_INSUFFICIENT_RESOURCES,
            FT_INVALID_PARAMETER,
            FT_INVALID_BAUD_RATE,
            FT_DEVICE_NOT_OPENED_FOR_ERASE,
            FT_DEVICE_NOT_OPENED_FOR_WRITE,
            FT_FAILED_TO_WRITE_DEVICE,
            FT_EEPROM_READ_FAILED,
            FT_EEPROM_WRITE_FAILED,
            FT_EEPROM_ERASE_FAILED,
            FT_EEPROM_NOT_PRESENT,
            FT_EEPROM_NOT_PROGRAMMED,
            FT_INVALID_ARGS,
            FT_OTHER_ERROR
        }

        /// <summary>
        /// Filled by FT_GetDeviceInfoList, so field order and sizes must match the native node
        /// layout; the private handle field is there to keep the struct the right size.
        /// </summary>
        public struct FtdiListInfoNode
        {
            public uint Flags;

            public uint Type;

            public uint ID;

            public uint LocId;

            /// <summary>
            /// Fixed 16-character inline buffer, which is marshalled as text.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string SerialNumber;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string Description;

            private IntPtr FtHandle;
        }

        /// <summary>
        /// Groups 128 nodes inline, the same count that ListUnopenDevicesBySerial allocates.
        /// </summary>
        public struct FtdiListInfoNodeArray
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public FtdiListInfoNode[] Nodes;
        }

        /// <summary>
        /// ListUnopenDevicesBySerial casts FtdiListInfoNode.Type straight to this enum, so the
        /// order of the members sets which native type code each one stands for.
        /// </summary>
        public enum FT_DEVICE
        {
            FT_DEVICE_232BM,
            FT_DEVICE_232AM,
            FT_DEVICE_100AX,
            FT_DEVICE_UNKNOWN,
            FT_DEVICE_2232C,
            FT_DEVICE_232R,
            FT_DEVICE_2232H,
            FT_DEVICE_4232H,
            FT_DEVICE_232H,
            FT_DEVICE_X_SERIES
        }

        /// <summary>
        /// MPSSE opcodes that are written as raw bytes; readIdle and writePacket write 129, 135 and
        /// 128 as literals, and these must stay equal to the members here.
        /// </summary>
        public enum FT232H_COMMAND
        {
            FT_RESET = 0,
            FT_MPSSE = 2,
            FT_WRITE_OUT = 16,
            FT_READ_INTO = 36,
            FT_READ_WRITE = 49,
            FT_SET_DATA_BITS_LOW_BYTE = 128,
            FT_GET_DATA_BITS_LOW_BYTE = 129,
            FT_SET_CLOCK_DIVISOR = 134,
            FT_SEND_IMMEDIATE = 135,
            FT_DISABLE_DIV_5 = 138,
            FT_DISABLE_3PHASE_CLOCKING = 141,
            FT_DISABLE_ADAPTIVE_CLOCKING = 151
        }

        public const uint FT_BAUD_300 = 300u;
        public const uint FT_BAUD_600 = 600u;
        public const uint FT_BAUD_1200 = 1200u;
        public const uint FT_BAUD_2400 = 2400u;
        public const uint FT_BAUD_4800 = 4800u;
        public const uint FT_BAUD_9600 = 9600u;
        public const uint FT_BAUD_14400 = 14400u;
        public const uint FT_BAUD_19200 = 19200u;
        public const uint FT_BAUD_38400 = 38400u;
        public const uint FT_BAUD_57600 = 57600u;
        public const uint FT_BAUD_115200 = 115200u;
        public const uint FT_BAUD_230400 = 230400u;
        public const uint FT_BAUD_460800 = 460800u;
        public const uint FT_BAUD_921600 = 921600u;
        /// <summary>
        /// These three list flags are bits 31, 30 and 29; ListUnopenDevices and Connect(flag, ...)
        /// test against FT_LIST_ALL.
        /// </summary>
        public const uint FT_LIST_NUMBER_ONLY = 2147483648u;
        public const uint FT_LIST_BY_INDEX = 1073741824u;
        public const uint FT_LIST_ALL = 536870912u;
        public const uint FT_OPEN_BY_SERIAL_NUMBER = 1u;
        public const uint FT_OPEN_BY_DESCRIPTION = 2u;
        public const byte FT_PARITY_NONE = 0;
        public const byte FT_PARITY_ODD = 1;
        public const byte FT_PARITY_EVEN = 2;
        public const byte FT_PARITY_MARK = 3;
        public const byte FT_PARITY_SPACE = 4;
        public const byte FT_STOP_BITS_1 = 0;
        public const byte FT_STOP_BITS_1_5 = 1;
        public const byte FT_STOP_BITS_2 = 2;
        public const byte FT_BITS_5 = 5;
        public const byte FT_BITS_6 = 6;
        public const byte FT_BITS_7 = 7;
        public const byte FT_BITS_8 = 8;
        public const ushort FT_FLOW_NONE = 0;
        public const ushort FT_FLOW_RTS_CTS = 256;
        public const ushort FT_FLOW_DTR_DSR = 512;
        public const ushort FT_FLOW_XON_XOFF = 1024;
        public const byte FT_PURGE_RX = 1;
        public const byte FT_PURGE_TX = 2;
        public const uint FT_EVENT_RXCHAR = 1u;
        public const uint FT_EVENT_MODEM_STATUS = 2u;
        /// <summary>
        /// The names follow 60 MHz / ((1 + n) * 2); for example, 2 gives 60 / 6 = 10 MHz and 29
        /// gives 60 / 60 = 1 MHz.
        /// </summary>
        public const uint FT_MPSSE_CLKDIV_30MHz = 0u;
        public const uint FT_MPSSE_CLKDIV_15MHz = 1u;
        public const uint FT_MPSSE_CLKDIV_10MHz = 2u;
        public const uint FT_MPSSE_CLKDIV_7M5Hz = 3u;
        public const uint FT_MPSSE_CLKDIV_6MHz = 4u;
        public const uint FT_MPSSE_CLKDIV_5MHz = 5u;
        public const uint FT_MPSSE_CLKDIV_4M3Hz = 6u;
        public const uint FT_MPSSE_CLKDIV_3M8Hz = 7u;
        public const uint FT_MPSSE_CLKDIV_3M3Hz = 8u;
        public const uint FT_MPSSE_CLKDIV_3MHz = 9u;
        public const uint FT_MPSSE_CLKDIV_1MHz = 29u;
        public const uint BOOTLOADER_CLKDIV_MHz = 29u;
        public const uint APPLICATION_CLKDIV_MHz = 2u;

        /// <summary>
        /// Native handle of the open device; 0 means not connected, and most methods test for 0
        /// before they call the library.
        /// </summary>
        protected uint m_hPort;

        /// <summary>
        /// Pin value that writePacket sets after each transfer and that isIdle expects to read
        /// back.
        /// </summary>
        protected byte IoInitialState;

        /// <summary>
        /// Pin value that writePacket sets before each transfer and that isInitiated expects to
        /// read back.
        /// </summary>
        protected byte IoInitialState_CsLow;

        /// <summary>
        /// Direction mask that writePacket sends with both pin values and that isState applies to
        /// the byte it reads back.
        /// </summary>
        protected byte IoDirection;

        private const int len = 4194304;

        private ExoidLogger.Logger _log = null;

        private const string groupName = "FtdiDriver";

        [DllImport("FTD2XX.dll", EntryPoint = "FT_CreateDeviceInfoList")]
        private static extern FT_STATUS FT_CreateDeviceInfoList(ref uint numDevs);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_GetDeviceInfoList")]
        private static extern FT_STATUS FT_GetDeviceInfoList([In] [Out] [MarshalAs(UnmanagedType.LPArray)] FtdiListInfoNode[] p, ref uint numDevs);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_Close")]
        private static extern FT_STATUS FT_Close(uint ftHandle);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_ClrDtr")]
        private static extern FT_STATUS FT_ClrDtr(uint ftHandle);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_ClrRts")]
        private static extern FT_STATUS FT_ClrRts(uint ftHandle);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_GetBitMode")]
        private static extern FT_STATUS FT_GetBitMode(uint ftHandle, ref byte pucMode);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_GetComPortNumber")]
        private static extern FT_STATUS FT_GetComPortNumber(uint ftHandle, ref long cpn);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_GetLatencyTimer")]
        private static extern FT_STATUS FT_GetLatencyTimer(uint ftHandle, ref byte pucTimer);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_GetModemStatus")]
        private static extern FT_STATUS FT_GetModemStatus(uint ftHandle, ref uint lpdwModemStatus);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_GetQueueStatus")]
        private static extern FT_STATUS FT_GetQueueStatus(uint ftHandle, ref uint lpdwAmountInRxQueue);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_GetStatus")]
        private static extern FT_STATUS FT_GetStatus(uint ftHandle, ref uint lpdwAmountInRxQueue, ref uint lpdwAmountInTxQueue, ref uint lpdwEventStatus);

        /// <summary>
        /// This overload passes pointers for both arguments; the next one passes the first argument
        /// by value, for example a device index.
        /// </summary>
        [DllImport("FTD2XX.dll", EntryPoint = "FT_ListDevices")]
        private unsafe static extern FT_STATUS FT_ListDevices(void* pvArg1, void* pvArg2, uint dwFlags);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_ListDevices")]
        private unsafe static extern FT_STATUS FT_ListDevices(uint pvArg1, void* pvArg2, uint dwFlags);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_Open")]
        private static extern FT_STATUS FT_Open(uint uiPort, ref uint ftHandle);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_OpenEx")]
        private unsafe static extern FT_STATUS FT_OpenEx(void* pvArg1, uint dwFlags, ref uint ftHandle);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_Purge")]
        private static extern FT_STATUS FT_Purge(uint ftHandle, uint dwMask);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_Read")]
        private unsafe static extern FT_STATUS FT_Read(uint ftHandle, void* lpBuffer, uint dwBytesToRead, ref uint lpdwBytesReturned);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_ResetDevice")]
        private static extern FT_STATUS FT_ResetDevice(uint ftHandle);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetBaudRate")]
        private static extern FT_STATUS FT_SetBaudRate(uint ftHandle, uint dwBaudRate);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetBitMode")]
        private static extern FT_STATUS FT_SetBitMode(uint ftHandle, byte ucMask, byte ucEnable);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetBreakOff")]
        private static extern FT_STATUS FT_SetBreakOff(uint ftHandle);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetBreakOn")]
        private static extern FT_STATUS FT_SetBreakOn(uint ftHandle);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetChars")]
        private static extern FT_STATUS FT_SetChars(uint ftHandle, byte uEventCh, byte uEventChEn, byte uErrorCh, byte uErrorChEn);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetDataCharacteristics")]
        private static extern FT_STATUS FT_SetDataCharacteristics(uint ftHandle, byte uWordLength, byte uStopBits, byte uParity);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetDivisor")]
        private static extern FT_STATUS FT_SetDivisor(uint ftHandle, char usDivisor);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetDtr")]
        private static extern FT_STATUS FT_SetDtr(uint ftHandle);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetEventNotification")]
        private unsafe static extern FT_STATUS FT_SetEventNotification(uint ftHandle, uint dwEventMask, void* pvArg);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetFlowControl")]
        private static extern FT_STATUS FT_SetFlowControl(uint ftHandle, char usFlowControl, byte uXon, byte uXoff);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetLatencyTimer")]
        private static extern FT_STATUS FT_SetLatencyTimer(uint ftHandle, byte ucTimer);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetRts")]
        private static extern FT_STATUS FT_SetRts(uint ftHandle);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetTimeouts")]
        private static extern FT_STATUS FT_SetTimeouts(uint ftHandle, uint dwReadTimeout, uint dwWriteTimeout);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_SetUSBParameters")]
        private static extern FT_STATUS FT_SetUSBParameters(uint ftHandle, uint dwInTransferSize, uint dwOutTransferSize);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_Write")]
        private unsafe static extern FT_STATUS FT_Write(uint ftHandle, void* lpBuffer, uint dwBytesToRead, ref uint lpdwBytesWritten);

        [DllImport("FTD2XX.dll", EntryPoint = "FT_Reload")]
        public static extern FT_STATUS FT_Reload(ushort wVID, ushort wPID);

        /// <summary>
        /// Compared with the upper 16 bits of a node ID when a matching device is picked.
        /// </summary>
        private readonly uint _vid = 0x403u;
        /// <summary>
        /// Compared with the lower 16 bits of a node ID.
        /// </summary>
        private readonly uint _pid = 0x6014u;

        /// <summary>
        /// Bit rate that toSeconds assumes; 1e7 equals the 10 MHz divisor.
        /// </summary>
        protected double spiFrequency_Hz = 1e7;

        /// <summary>
        /// Staging buffer of 4 MiB for CJFetch; each FT_Read may fill all of it.
        /// </summary>
        private byte[] m_data = new byte[4194304];

        /// <summary>
        /// Holds received bytes across CJFetch calls until a full block can be handed out.
        /// </summary>
        private Queue<byte> queue = new Queue<byte>();

        public FtdiDriver(Logger log)
        {
            _log = log;
        }

        /// <summary>
        /// Clears m_hPort even if FT_Close fails, so a later Connect can still open a device.
        /// Returns true when no device was open.
        /// </summary>
        public bool Close()
        {
            _log.Log("FtdiDriver.Close", "FtdiDriver");
            if (m_hPort != 0)
            {
                _log.Log("FtdiDriver.Close: m_hPort != 0 ", "FtdiDriver");
                FT_STATUS fT_STATUS = LogFtdiError(FT_Close(m_hPort));
                m_hPort = 0u;
                return fT_STATUS == FT_STATUS.FT_OK;
            }
            return true;
        }

        /// <summary>
        /// Refuses to open a second device while a handle is held. After FT_Open succeeds, Init
        /// must also return FT_OK; if it does not, the handle is closed and cleared, and Init's
        /// status is returned.
        /// </summary>
        public FT_STATUS Connect(uint DeviceIndex)
        {
            _log.Log("FtdiDriver.Connect (uint DeviceIndex)", "FtdiDriver");
            if (m_hPort != 0)
            {
                _log.LogError("FtdiDriver.Connect (uint) m_hPort != 0", "FtdiDriver");
                return FT_STATUS.FT_OTHER_ERROR;
            }
            FT_STATUS fT_STATUS = FT_STATUS.FT_OTHER_ERROR;
            uint uiPort = DeviceIndex;
            fT_STATUS = LogFtdiError(FT_Open(uiPort, ref m_hPort));
            if (fT_STATUS != 0)
            {
                _log.Log("FtdiDriver.Connect (uint) returned status: " + Convert.ToString(fT_STATUS), "FtdiDriver");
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
        /// Opens by index only when flag is 0 or FT_LIST_ALL, because the mask removes bit 29 only;
        /// any other flag bits hand off to Connect(DeviceName).
        /// </summary>
        public FT_STATUS Connect(uint flag, uint DeviceIndex, string DeviceName)
        {
            uint num = 0u;
            FT_STATUS fT_STATUS = FT_STATUS.FT_OTHER_ERROR;
            if (m_hPort == 0)
            {
                if ((flag & 0xDFFFFFFFu) == 0)
                {
                    num = DeviceIndex;
                    fT_STATUS = LogFtdiError(FT_Open(num, ref m_hPort));
                    if (fT_STATUS == FT_STATUS.FT_OK)
                    {
                        fT_STATUS = LogFtdiError(Init());
                        if (fT_STATUS != 0)
                        {
                            FT_Close(m_hPort);
                            m_hPort = 0u;
                        }
                    }
                }
                else
                {
                    return Connect(DeviceName);
                }
            }
            // If a handle was already set, the status is still FT_OTHER_ERROR at this point, and
            // m_hPort is cleared without calling FT_Close.
            if (fT_STATUS != 0)
            {
                m_hPort = 0u;
            }
            return fT_STATUS;
        }

        public string ComPort { get; set; }

        /// <summary>
        /// Same as Close, but the FT_Close result is only logged.
        /// </summary>
        public void Disconnect()
        {
            _log.Log("FtdiDriver.Disconnect)", "FtdiDriver");
            if (m_hPort != 0)
            {
                _log.Log("FtdiDriver calling FT_Close", "FtdiDriver");
                LogFtdiError(FT_Close(m_hPort));
                m_hPort = 0u;
            }
        }

        /// <summary>
        /// Passes 29, the value of BOOTLOADER_CLKDIV_MHz, to setSPI.
        /// </summary>
        public bool setSPI_bootloader()
        {
            return setSPI(29u, 0);
        }

        /// <summary>
        /// Passes 2, the value of APPLICATION_CLKDIV_MHz, to setSPI.
        /// </summary>
        public bool setSPI_Application()
        {
            return setSPI(2u, 1);
        }

        /// <summary>
        /// The flags argument is only logged. The native call always uses FT_LIST_BY_INDEX |
        /// FT_OPEN_BY_SERIAL_NUMBER (0x40000001), so it returns the serial number of the device at
        /// the given index. Throws FtdiDriverError on any failure.
        /// </summary>
        public unsafe string GetDeviceName(uint index, uint flags)
        {
            _log.Log($"GetDeviceName: index = {index}, flags = {flags}", "FtdiDriver");
            byte[] array = new byte[64];
            fixed (byte* array2 = array)
            {
                uint dwFlags = 1073741825u;
                if (LogFtdiError(FT_ListDevices(index, array2, dwFlags)) == FT_STATUS.FT_OK)
                {
                    ASCIIEncoding aSCIIEncoding = new ASCIIEncoding();
                    // Decodes the whole 64-byte buffer and then trims trailing NUL padding from
                    // the string.
                    return aSCIIEncoding.GetString(array, 0, array.Length).Trim('\0');
                }
            }
            throw new FtdiDriverError();
        }

        /// <summary>
        /// With exactly FT_LIST_ALL, returns boxed indices 0 to n-1 for all attached devices, with
        /// no filter; any other value returns matching serial numbers. The status of
        /// FT_CreateDeviceInfoList is not checked here, so if numDevs stays 0 the list is empty.
        /// </summary>
        public List<object> ListUnopenDevices(uint flags)
        {
            _log.Log($"ListUnopenDevices (uint flags) flags = {flags}", "FtdiDriver");
            if (flags == 536870912)
            {
                List<object> list = new List<object>();
                uint numDevs = 0u;
                FT_CreateDeviceInfoList(ref numDevs);
                for (int i = 0; i < numDevs; i++)
                {
                    list.Add(i);
                }
                return list;
            }
            return ListUnopenDevicesBySerial();
        }

        /// <summary>
        /// Builds the native device table, then keeps only FT232H devices whose ID holds this
        /// class's VID and PID. Returns an empty list if either native call fails or no devices are
        /// attached.
        /// </summary>
        public List<object> ListUnopenDevicesBySerial()
        {
            _log.Log("ListUnopenDevicesBySerial", "FtdiDriver");
            List<object> list = new List<object>();
            uint numDevs = 0u;
            FT_STATUS fT_STATUS = FT_CreateDeviceInfoList(ref numDevs);
            _log.Log($"ListUnopenDevicesBySerial: FT_CreateDeviceInfoList returned result: {numDevs}", "FtdiDriver");
            if (fT_STATUS != 0)
            {
                _log.Log("ListUnopenDevicesBySerial: FT_CreateDeviceInfoList failed with result: " + Convert.ToString(fT_STATUS), "FtdiDriver");
                return list;
            }
            if (numDevs == 0)
            {
                return list;
            }
            // The node array is sized at 128; numDevs comes from FT_CreateDeviceInfoList and is
            // passed back by reference.
            FtdiListInfoNode[] array = new FtdiListInfoNode[128];
            fT_STATUS = FT_GetDeviceInfoList(array, ref numDevs);
            if (fT_STATUS != 0)
            {
                _log.Log("ListUnopenDevicesBySerial: FT_GetDeviceInfoList failed with result: " + Convert.ToString(fT_STATUS), "FtdiDriver");
                return list;
            }
            for (int i = 0; i < numDevs; i++)
            {
                FtdiListInfoNode ftdiListInfoNode = array[i];
                FT_DEVICE fT_DEVICE = (FT_DEVICE)ftdiListInfoNode.Type;
                // ID packs the VID in its upper half; for example, 0x04036014 splits into VID
                // 0x0403 and PID 0x6014.
                uint num = (ftdiListInfoNode.ID >> 16) & 0xFFFF;
                uint num2 = ftdiListInfoNode.ID & 0xFFFF;
                bool flag = num == _vid && num2 == _pid && fT_DEVICE == FT_DEVICE.FT_DEVICE_232H;
                _log.Log($"Detected: device ID: 0x{ftdiListInfoNode.ID:X8}, vid: 0x{num:X4}, pid: 0x{num2:X4}, type: {fT_DEVICE}, serial: '{ftdiListInfoNode.SerialNumber}', description: '{ftdiListInfoNode.Description}', is VCA: {flag}", "FtdiDriver");
                if (flag)
                {
                    list.Add(ftdiListInfoNode.SerialNumber);
                }
            }
            return list;
        }

        /// <summary>
        /// Mask 3 is FT_PURGE_RX | FT_PURGE_TX, so both driver buffers are cleared.
        /// </summary>
        public void Purge()
        {
            _log.Log("Purge ()", "FtdiDriver");
            if (m_hPort > 0)
            {
                LogFtdiError(FT_Purge(m_hPort, 3u));
            }
        }

        /// <summary>
        /// Bits divided by the assumed clock; for example, 1000 bytes gives 8000 / 1e7 = 0.0008 s.
        /// </summary>
        public double toSeconds(uint bytes)
        {
            return bytes * 8u / spiFrequency_Hz;
        }

        /// <summary>
        /// Queues a low-byte pin read (129) followed by send-immediate (135), so the chip returns
        /// one pin byte without waiting. Call this before isIdle or isInitiated.
        /// </summary>
        public unsafe FT_STATUS readIdle()
        {
            uint lpdwBytesWritten = 0u;
            byte[] array = new byte[2];
            uint num = 0u;
            if (m_hPort == 0)
            {
                return FT_STATUS.FT_OTHER_ERROR;
            }
            array[num++] = 129;
            array[num++] = 135;
            FT_STATUS result;
            fixed (byte* ptr = array)
            {
                result = LogFtdiError(FT_Write(m_hPort, ptr, num, ref lpdwBytesWritten));
            }
            return result;
        }

        public bool isInitiated()
        {
            return isState(IoInitialState_CsLow);
        }

        public bool isIdle()
        {
            return isState(IoInitialState);
        }

        /// <summary>
        /// Needs a settled link: the receive queue must hold 1 to 10 bytes and the transmit queue
        /// must be empty, or it returns false. It reads the whole queue and compares only the first
        /// byte, masked by IoDirection, with state. For example, with a pin byte of 0xF3 and
        /// IoDirection 0x0B, the masked value is 0x03.
        /// </summary>
        public unsafe bool isState(byte state)
        {
            uint num = 0u;
            uint lpdwAmountInRxQueue = 0u;
            uint lpdwEventStatus = 0u;
            uint num2 = 0u;
            byte[] array = new byte[10];
            if (m_hPort == 0)
            {
                return false;
            }
            if (LogFtdiError(FT_GetStatus(m_hPort, ref lpdwAmountInRxQueue, ref num, ref lpdwEventStatus)) != 0)
            {
                return false;
            }
            if (lpdwAmountInRxQueue == 0 || lpdwAmountInRxQueue > 10) return false;
            if (num > 0)
            {
                return false;
            }
            FT_STATUS fT_STATUS;
            fixed (byte* ptr = array)
            {
                fT_STATUS = LogFtdiError(FT_Read(m_hPort, ptr, lpdwAmountInRxQueue, ref num2));
            }
            if (fT_STATUS != 0)
            {
                return false;
            }
            // A short read counts as a mismatch.
            if (num2 < lpdwAmountInRxQueue) return false;
            if ((byte)(array[0] & IoDirection) != state) return false;
            return true;
        }

        /// <summary>
        /// Sends data with the write-only opcode (16), framed by writePacket.
        /// </summary>
        public FT_STATUS Write(byte[] data, uint length)
        {
            return LogFtdiError(writePacket(data, length, FT232H_COMMAND.FT_WRITE_OUT));
        }

        /// <summary>
        /// Sends with the read-write opcode (49), so the device also queues as many input bytes for
        /// a later Fetch.
        /// </summary>
        public FT_STATUS ReadWrite(byte[] data, uint length)
        {
            return LogFtdiError(writePacket(data, length, FT232H_COMMAND.FT_READ_WRITE));
        }

        public FT_STATUS GetStatus(ref uint RxBytes, ref uint TxBytes, ref uint EventDWord)
        {
            return LogFtdiError(FT_GetStatus(m_hPort, ref RxBytes, ref TxBytes, ref EventDWord));
        }

        /// <summary>
        /// Drains the receive queue in chunks of up to 1024 bytes until FT_GetStatus reports it
        /// empty. For example, 2500 queued bytes take reads of 1024, 1024 and 452. The TX count
        /// that FT_GetStatus writes lands in lpdwBytesReturned and is not used.
        /// </summary>
        public unsafe FT_STATUS Flush()
        {
            _log.Log("FtdiDriver.Flush Enter", "FtdiDriver");
            FT_STATUS fT_STATUS = FT_STATUS.FT_OTHER_ERROR;
            uint num = 0u;
            uint lpdwAmountInRxQueue = 0u;
            uint lpdwEventStatus = 0u;
            uint lpdwBytesReturned = 0u;
            if (m_hPort == 0)
            {
                return FT_STATUS.FT_INVALID_HANDLE;
            }
            byte[] array = new byte[1024];
            while (true)
            {
                fT_STATUS = LogFtdiError(FT_GetStatus(m_hPort, ref lpdwAmountInRxQueue, ref lpdwBytesReturned, ref lpdwEventStatus));
                if (fT_STATUS != 0)
                {
                    _log.Log($"FtdiDriver.Flush Exit - (FT_GetStatus Fail) Bytes flushed {num}", "FtdiDriver");
                    return fT_STATUS;
                }
                if (lpdwAmountInRxQueue == 0) break;
                uint num2 = 1024u;
                if (lpdwAmountInRxQueue < num2)
                {
                    num2 = lpdwAmountInRxQueue;
                }
                uint lpdwBytesReturned2 = 0u;
                fixed (byte* ptr = array)
                {
                    fT_STATUS = LogFtdiError(FT_Read(m_hPort, ptr, num2, ref lpdwBytesReturned2));
                    if (fT_STATUS != 0)
                    {
                        _log.Log($"FtdiDriver.Flush Exit - (FT_Read Fail) Bytes flushed {num}", "FtdiDriver");
                        return fT_STATUS;
                    }
                    num += lpdwBytesReturned2;
                }
            }
            _log.Log($"FtdiDriver.Flush Exit - Ok Bytes flushed {num}", "FtdiDriver");
            return FT_STATUS.FT_OK;
        }

        /// <summary>
        /// Reads whatever has arrived, up to 4 MiB, and appends it to the queue. It then hands out
        /// exactly length bytes only once that many have built up. With 3 bytes queued and length 5
        /// it copies nothing, leaves nbytes_return as it was, and still returns FT_OK. m_hPort is
        /// not checked first.
        /// </summary>
        public unsafe FT_STATUS CJFetch(byte[] data, uint length, ref uint nbytes_return)
        {
            fixed (byte* ptr = m_data)
            {
                uint lpdwBytesReturned = 0u;
                FT_STATUS fT_STATUS = LogFtdiError(FT_Read(m_hPort, ptr, 4194304u, ref lpdwBytesReturned));
                if (fT_STATUS != 0)
                {
                    return fT_STATUS;
                }
                if (lpdwBytesReturned > 0)
                {
                    _log.Log($"CJFetch got {lpdwBytesReturned} from FT_Read", "FtdiDriver");
                    for (uint num = 0u; num < lpdwBytesReturned; num++)
                    {
                        queue.Enqueue(m_data[num]);
                    }
                }
            }
            if (queue.Count >= length)
            {
                for (uint num2 = 0u; num2 < length; num2++)
                {
                    byte b = queue.Dequeue();
                    data[num2] = b;
                }
                nbytes_return = length;
                _log.Log($"CJFetch returned {length}", "FtdiDriver");
            }
            return FT_STATUS.FT_OK;
        }

        /// <summary>
        /// Fails with FT_OTHER_ERROR until at least length bytes are queued. It then reads the
        /// whole queue, capped at data.Length, not just length bytes: with length 4, 10 bytes
        /// queued and a 16-byte buffer, dwRet becomes 10.
        /// </summary>
        public unsafe FT_STATUS Fetch(byte[] data, uint length, ref uint dwRet)
        {
            FT_STATUS fT_STATUS = FT_STATUS.FT_OTHER_ERROR;
            byte[] array = new byte[3];
            uint lpdwAmountInRxQueue = 0u;
            uint lpdwAmountInTxQueue = 0u;
            uint lpdwEventStatus = 0u;
            dwRet = 0u;
            if (m_hPort == 0)
            {
                return FT_STATUS.FT_INVALID_HANDLE;
            }
            fT_STATUS = LogFtdiError(FT_GetStatus(m_hPort, ref lpdwAmountInRxQueue, ref lpdwAmountInTxQueue, ref lpdwEventStatus));
            if (fT_STATUS != 0)
            {
                return fT_STATUS;
            }
            if (lpdwAmountInRxQueue < length)
            {
                return FT_STATUS.FT_OTHER_ERROR;
            }
            uint bytesToRead = lpdwAmountInRxQueue;
            if (data != null && bytesToRead > (uint)data.Length)
            {
                bytesToRead = (uint)data.Length;
            }
            fixed (byte* ptr = data)
            {
                fT_STATUS = LogFtdiError(FT_Read(m_hPort, ptr, bytesToRead, ref dwRet));
                return fT_STATUS;
            }
        }

        /// <summary>
        /// Frames one transfer as: set pins to IoInitialState_CsLow, opcode, 16-bit count, payload,
        /// then set pins back to IoInitialState. This adds 3 + 3 + 3 bytes around the payload,
        /// hence length + 9.
        /// </summary>
        private unsafe FT_STATUS writePacket(byte[] data, uint length, FT232H_COMMAND writeCommand)
        {
            uint lpdwBytesWritten = 0u;
            if (m_hPort == 0)
            {
                return FT_STATUS.FT_INVALID_HANDLE;
            }
            byte[] array = new byte[(int)length + 9];
            uint num = 0u;
            array[num++] = 128;
            array[num++] = IoInitialState_CsLow;
            array[num++] = IoDirection;
            // MPSSE counts are length minus one, little-endian, so lengths from 1 to 65536 encode
            // exactly. For example, length 4 gives bytes 0x03, 0x00.
            uint num2 = length - 1;
            array[num++] = (byte)writeCommand;
            array[num++] = (byte)(num2 & 0xFF);
            array[num++] = (byte)((num2 >> 8) & 0xFF);
            for (int i = 0; i < length; i++)
            {
                array[num++] = data[i];
            }
            // Restoring the pins after the payload returns the lines to the state that isIdle
            // checks for.
            array[num++] = 128;
            array[num++] = IoInitialState;
            array[num++] = IoDirection;
            FT_STATUS result;
            fixed (byte* ptr = array)
            {
                result = LogFtdiError(FT_Write(m_hPort, ptr, num, ref lpdwBytesWritten));
            }
            return result;
        }

        /// <summary>
        /// Returns the status unchanged, so native calls can be wrapped inline. Only a status other
        /// than FT_OK writes an error entry.
        /// </summary>
        private FT_STATUS LogFtdiError(FT_STATUS ftdi_status, [CallerLineNumber] int lineNumber = 0, [CallerMemberName] string caller = "")
        {
            if (ftdi_status != 0)
            {
                _log.LogError("LogFtdiError failed: " + Convert.ToString(ftdi_status), "FtdiDriver");
            }
            return ftdi_status;
        }
    }
}
