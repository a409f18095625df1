/*
 * Runs one SPI write-then-read exchange through an FtdiDriver as a polled state machine inside
 * SpiTransaction. Each call starts at TrnasmitInitiate. It initiates the bus and waits for
 * readIdle and isInitiated, then writes write_buf. It then initiates and waits the same way again
 * before reading nread bytes in Fetch chunks. Each state sets the next one and the while loop
 * dispatches again, so a polling state repeats by leaving the state unchanged.
 */
using System;
using ExoidLogger;


namespace VCA
{
    class FT2232
    {
        /// <summary>
        /// Every bus operation goes through this driver: Initiate, readIdle, isInitiated, Write,
        /// Read, Fetch and toSeconds.
        /// </summary>
        readonly FtdiDriver _deviceDriver;

        private Logger _log;
        /// <summary>
        /// Passed as the group tag with every message from LogInfo and LogError so this class's log
        /// lines can be told apart.
        /// </summary>
        const string groupName = "FT2232";

        /// <summary>
        /// Only some of these states are assigned inside SpiTransaction; Idle, CloseWait, Closed,
        /// ReconfigureSpi and Close are never set there.
        /// </summary>
        enum DeviceComms_State_t
        {
            Idle, TrnasmitInitiate, TransmitReadStatus, TransmitCheckStatus, TransmitWait, Trnasmit, ReceiveInitiate,
            ReceiveReadStatus, ReceiveCheckStatus, ReceiveWait, Receive, Receiving, Process,
            ReconfigureSpi, Error, Close, CloseWait, Closed
        }

        /// <summary>
        /// Both fields persist between calls; the previous state is compared at the top of each
        /// loop pass to detect a state change and reset the idle counter.
        /// </summary>
        DeviceComms_State_t _DeviceComms_State = DeviceComms_State_t.Closed, _DeviceComms_PreviousState = DeviceComms_State_t.Closed;

        public FT2232(FtdiDriver driver, Logger log)
        {
            _deviceDriver = driver;
            _log = log;
        }

        /// <summary>
        /// Thin pass-through used by the Receiving state; dwRet comes back holding the number of
        /// bytes actually placed in data.
        /// </summary>
        FtdiDriver.FT_STATUS Fetch(byte[] data, uint length, ref uint dwRet)
        {
            return _deviceDriver.Fetch(data, length, ref dwRet);
        }

        /// <summary>
        /// To execute an SPI transaction the device must have already been opened and configured. This function will write an
        /// array of bytes to a device over SPI, and then read a given number of bytes back in if requested.
        /// </summary>
        /// <param name="write_buf">An array of bytes that will be written to the device</param>
        /// <param name="nread">The number of bytes that will be read back (set to zero for write only messages)</param>
        /// <returns>true if successfull else false</returns>
        public bool SpiTransaction(byte[] write_buf, uint nread) //Everything will end up in this loop, becuase that's where the SPI transaction state machine is
        {
            LogInfo("SpiTransaction");
            LogInfo(string.Format("Starting transmit: write bytes = {0} read bytes = {1}", write_buf.Length, nread));

            // Always restart at the first transmit step, whatever state the previous call ended
            // in.
            _DeviceComms_State = DeviceComms_State_t.TrnasmitInitiate;

            // Shared limit for every polling state; with busIdleCnt++ > 100 comparing the old
            // value, a state gives up on its 102nd consecutive failed poll.
            uint busIdleTimeOut = 100;
            uint busIdleCnt = 0;
            uint toRead = 0;
            uint ret = 0;
            uint readLength = 0;
            UInt32 totalReadBytes = 0;
            FtdiDriver.FT_STATUS status = FtdiDriver.FT_STATUS.FT_OTHER_ERROR;

            // Same array as write_buf, not a copy; the whole array is sent in one Write call.
            byte[] transmitByteBuffer = write_buf;
            HiResTimer timer = new HiResTimer();
            // Scratch buffer for Fetch; it is replaced with a larger one in Receiving if nread
            // exceeds its length.
            byte[] readByteBuffer = new byte[8192];
            byte[] returnReadArray = new byte[5];

            while (true)
            {
                // The counter resets only on a state change, so repeated passes through one
                // polling state accumulate toward the timeout.
                if (_DeviceComms_PreviousState != _DeviceComms_State)
                {
                    _DeviceComms_PreviousState = _DeviceComms_State;
                    busIdleCnt = 0;
                }

                switch (_DeviceComms_State)
                {
                    case DeviceComms_State_t.TrnasmitInitiate:
                        status = _deviceDriver.Initiate();

                        if (status != FtdiDriver.FT_STATUS.FT_OK)
                        {
                            string errMsg = "Failed To Write " + Convert.ToString(status);
                            LogError(errMsg);
                            _DeviceComms_State = DeviceComms_State_t.Error;
                            break;
                        }

                        _DeviceComms_State = DeviceComms_State_t.TransmitReadStatus;
                        break;

                    case DeviceComms_State_t.TransmitReadStatus:
                        // A nonzero readIdle result means the bus is not yet idle, so this state
                        // polls again after a 0.1 ms sleep.
                        if (_deviceDriver.readIdle() != 0)
                        {
                            if (busIdleCnt++ > busIdleTimeOut)
                            {
                                LogError("Transmit Read Status: Bus Idle Timeout");
                                _DeviceComms_State = DeviceComms_State_t.Error;
                                break;
                            }

                            timer.Sleep_Seconds(0.0001);
                            _DeviceComms_State = DeviceComms_State_t.TransmitReadStatus;
                            break;
                        }

                        _DeviceComms_State = DeviceComms_State_t.TransmitCheckStatus;
                        break;

                    case DeviceComms_State_t.TransmitCheckStatus:
                        // Waits for the driver to report initiation before moving on, with the
                        // same counter and 0.1 ms poll as the idle check.
                        if (_deviceDriver.isInitiated() != true)
                        {
                            if (busIdleCnt++ > busIdleTimeOut)
                            {
                                LogError("Transmit Check Status: Bus Idle Timeout ");
                                _DeviceComms_State = DeviceComms_State_t.Error;
                                break;
                            }

                            timer.Sleep_Seconds(0.0001);
                            _DeviceComms_State = DeviceComms_State_t.TransmitCheckStatus;
                            break;
                        }

                        _DeviceComms_State = DeviceComms_State_t.TransmitWait;
                        break;

                    case DeviceComms_State_t.TransmitWait:
                        // Fixed 0.3 ms pause between the status checks and the write; the receive
                        // side uses the same pause.
                        timer.Sleep_Seconds(0.0003);
                        _DeviceComms_State = DeviceComms_State_t.Trnasmit;
                        break;

                    case DeviceComms_State_t.Trnasmit:
                        // Any non-OK write status ends the transaction with false; no retry is
                        // attempted here.
                        status = _deviceDriver.Write(transmitByteBuffer, (uint)transmitByteBuffer.Length);

                        if (status != FtdiDriver.FT_STATUS.FT_OK)
                        {
                            _DeviceComms_State = DeviceComms_State_t.Error;
                            break;
                        }

                        _DeviceComms_State = DeviceComms_State_t.ReceiveInitiate;
                        break;

                    case DeviceComms_State_t.ReceiveInitiate:
                        // The receive phase repeats the initiate, idle and initiated checks even
                        // though the transmit phase just did them.
                        status = _deviceDriver.Initiate();

                        if (status != FtdiDriver.FT_STATUS.FT_OK)
                        {
                            string errMsg = "Failed To Write " + Convert.ToString(status);
                            LogError(errMsg);
                            _DeviceComms_State = DeviceComms_State_t.Error;
                            break;
                        }

                        _DeviceComms_State = DeviceComms_State_t.ReceiveReadStatus;
                        break;

                    case DeviceComms_State_t.ReceiveReadStatus:
                        if (_deviceDriver.readIdle() != 0)
                        {
                            if (busIdleCnt++ > busIdleTimeOut)
                            {
                                LogError("Receive Read Status: Bus Idle Timeout");
                                _DeviceComms_State = DeviceComms_State_t.Error;
                                break;
                            }

                            timer.Sleep_Seconds(0.0001);
                            _DeviceComms_State = DeviceComms_State_t.ReceiveReadStatus;
                            break;
                        }

                        _DeviceComms_State = DeviceComms_State_t.ReceiveCheckStatus;
                        break;

                    case DeviceComms_State_t.ReceiveCheckStatus:
                        if (_deviceDriver.isInitiated() != true)
                        {
                            if (busIdleCnt++ > busIdleTimeOut)
                            {
                                _DeviceComms_State = DeviceComms_State_t.Error;
                                break;
                            }

                            timer.Sleep_Seconds(0.0001);
                            _DeviceComms_State = DeviceComms_State_t.ReceiveCheckStatus;
                            break;
                        }
                        _DeviceComms_State = DeviceComms_State_t.ReceiveWait;
                        break;

                    case DeviceComms_State_t.ReceiveWait:
                        timer.Sleep_Seconds(0.0003);
                        _DeviceComms_State = DeviceComms_State_t.Receive;
                        break;

                    case DeviceComms_State_t.Receive:
                    {
                        LogInfo("DeviceComms_State_t.Receive"); 
                        // Write-only transactions still pass through the whole receive initiate
                        // and polling sequence and only return here, after it, with true.
                        if (nread == 0)
                        {
                            return true;
                        }

                        // Read only requests nread bytes; the data itself is collected afterwards
                        // by Fetch calls in Receiving.
                        status = _deviceDriver.Read(nread);

                        if (status != FtdiDriver.FT_STATUS.FT_OK)
                        {
                            string errMsg = "Failed To Read " + Convert.ToString(status);
                            LogError(errMsg);
                            _DeviceComms_State = DeviceComms_State_t.Error;
                            break;
                        }

                        // readLength counts the bytes still missing and shrinks with each Fetch,
                        // while toRead keeps the full request for sleep timing and buffer sizing.
                        readLength = toRead = nread;

                        LogInfo(string.Format("toRead {0}", toRead));

                        totalReadBytes = 0;
                        // Sized exactly to nread; each Fetch chunk is appended at offset
                        // totalReadBytes.
                        returnReadArray = new byte[readLength];
                        _DeviceComms_State = DeviceComms_State_t.Receiving;
                        break;
                    }

                    case DeviceComms_State_t.Receiving:
                    {
                        if (busIdleCnt == 0)
                        { 
                            LogInfo("DeviceComms_State_t.Receiving"); 
                        }
                        // Guard against entering Receiving with nothing to read; it fails the call
                        // rather than reading.
                        if (readLength == 0 || nread == 0)
                        {
                            LogError("Unexpected state, code logic error!");
                            _DeviceComms_State = DeviceComms_State_t.Error;
                            break;
                        }

                        // Waits the time the driver computes for toRead bytes, recomputed on every
                        // pass from the full request rather than the remainder.
                        timer.Sleep_Seconds(_deviceDriver.toSeconds(toRead)); 
                        
                        ret = 0; //Reset ret value (actual bytes read) 

                        if (readByteBuffer.Length < toRead)
                        {//Sianity check need to Fetch data, Buffer is too small, too small clients will use one of the other methods.
                            // Doubling the request keeps the buffer at least readLength long,
                            // which Fetch is asked to fill, e.g. nread 10000 gives a 20000-byte
                            // buffer.
                            readByteBuffer = new byte[toRead * 2];
                        }

                        status = Fetch(readByteBuffer, readLength, ref ret);

                        if (status == FtdiDriver.FT_STATUS.FT_OK)
                        {
                            if (ret > readLength)
                            {
                                //We asked to read this many bytes, "ret" gives us how many bytes were actually read.
                                //We've received more than we asked for.
                                //Abort.
                                LogError("Bytes received is greater than requested, code does not currently handle this");
                                _DeviceComms_State = DeviceComms_State_t.Error;
                                break;
                            }

                            // Example with nread 256: a first Fetch returning 200 leaves
                            // readLength 56 and totalReadBytes 200, then a Fetch of 56 brings
                            // readLength to 0 and moves to Process.
                            Array.Copy(readByteBuffer, 0, returnReadArray, totalReadBytes, ret);
                            readLength -= ret;
                            totalReadBytes += ret;

                            if (readLength == 0)
                            {
                                _DeviceComms_State = DeviceComms_State_t.Process;
                            }
                            else if (ret == 0 && busIdleCnt++ > busIdleTimeOut)
                            {
                                LogError("Bus Idle Timeout");
                                _DeviceComms_State = DeviceComms_State_t.Error;
                            }
                        }
                        else
                        {
                            // Non-OK fetch statuses are treated as not ready yet and retried after
                            // 0.1 ms until the shared timeout runs out.
                            if (busIdleCnt++ > busIdleTimeOut)
                            {
                                LogError("Bus Idle Timeout");
                                _DeviceComms_State = DeviceComms_State_t.Error;
                                break;
                            }

                            timer.Sleep_Seconds(0.0001);
                            _DeviceComms_State = DeviceComms_State_t.Receiving;
                        }
                        break;
                    }
                    // Reached only once readLength hits zero, so all nread bytes have been copied.
                    case DeviceComms_State_t.Process: { return true; }

                    // These cases end the call with false and leave the state as it was, to be
                    // overwritten at the next call's start.
                    case DeviceComms_State_t.ReconfigureSpi:
                    case DeviceComms_State_t.Error:
                    case DeviceComms_State_t.Close:
                        {
                            LogError("SpiTransaction returning false");
                            return false;
                        }

                    // No assignment in this method sets the states handled here.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Routes informational messages to the logger under the FT2232 group.
        /// </summary>
        void LogInfo(string message)
        {
            _log.Log(message, groupName);
        }
        /// <summary>
        /// Routes error messages to the logger's error channel under the same group.
        /// </summary>
        void LogError(string message)
        {
            _log.LogError(message, groupName);
        }
    }
}
