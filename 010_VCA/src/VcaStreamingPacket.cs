using System;
using System.Text;

namespace VCA
{
    /// <summary>
    /// Encapsulates a serial command to a Vivace Carrier PCB and its a response.
    /// This class performs serialization, checking and checks of a serial command
    /// with a response.
    /// Implementation of IVcaTask.
    /// Concrete implementation.
    /// </summary>
    class VcaStreamingPacket : VcaTask
    {
        //
        // Constants.
        //
        private const uint COMMAND_BYTES_TO_READ = 5; // Command + 4 result code bytes.
        private const uint SIZE_BYTES_TO_READ = 4;
        //
        // Constant enumerations.
        //
        public enum VcaCommand : int // = 140
        {
            IZ_START_OF_DATA_STREAM_PACKET = 0x8C,
            IZ_END_OF_DATA_STREAM_PACKET = 0x8E,
            IZ_GET_SAMPLE = 0x98,
            IZ_ERROR = 0x0,
        }

        //
        // Transmit parameters.
        //

        private VcaCommand mCommand_TX; /*!< What command to send. */
        private int mValue_TX; /*!< What extra value to send with the command. */

        private byte[] bytes_TX;

        //
        // Receive parameters.
        //
        private VcaCommand mCommand_RX; /*!< What result code was returned. */

        private byte[] bytes_RX;
        private byte[] partialBytes_RX;
        uint _bytesRead = 0;
        /// <summary>
        /// The constructor overwrites this.
        /// </summary>
        private uint _bytesToRead = 5;
        public enum PacketStatus
        {
            Ok,
            LengthError,
            StartHeaderError,
            EndPacketError,
            DataLengthError
        }
        bool _valid = false;
        public PacketStatus m_packetStatus;

        public VcaStreamingPacket(uint bytesToRead) : base()
        {
            mCommand_TX = VcaCommand.IZ_GET_SAMPLE;
            mValue_TX = 0x0;
            _bytesToRead = bytesToRead;

            // The TX frame is 5 bytes: command 0x98, then the 4-byte value least significant byte
            // first on any host.
            byte[] bytes_value_TX = BitConverter.GetBytes(mValue_TX);
            if (!BitConverter.IsLittleEndian)
            { Array.Reverse(bytes_value_TX); }

            bytes_TX = new byte[bytes_value_TX.Length + 1];
            bytes_TX[0] = (byte)mCommand_TX;

            for (int n = 0; n < bytes_value_TX.Length; n++)
            {
                bytes_TX[n + 1] = bytes_value_TX[n];
            }
        }

        /// <summary>
        /// Describe the packet.
        /// </summary>
        /// <returns></returns>
        public override string Description()
        {
            return $"VcaStreamingPacket : BytesToRead = {mValue_TX}";
        }

        public PacketStatus CheckPacket()
        {
            return CheckPacket(bytes_RX);
        }

        /// <summary>
        /// Expected frame: 0x8C, two zero bytes, a 16-bit big-endian payload length, the payload,
        /// then 0x8E and four more bytes. The trailer indexing needs _bytesToRead of at least 10.
        /// </summary>
        private PacketStatus CheckPacket(byte[] rxBytes)
        {
            uint byteCount = (uint)rxBytes.Length;
            if (byteCount != _bytesToRead) { return PacketStatus.LengthError; } //No point performing any other checks if the length is wrong!
            if (rxBytes[0] != 0x8C || rxBytes[1] != 0 || rxBytes[2] != 0) { return PacketStatus.StartHeaderError; } //Incorrect start packet or definition

            // Payload length. Example: a 256-byte frame gives 246, so the trailer starts at index
            // 251.
            uint x = byteCount - 5 - 5; //256-5-5 = 246
            byte Wv = rxBytes[5 + (int)x];
            byte I = rxBytes[5 + (int)x + 1];
            byte V = rxBytes[5 + (int)x + 2];
            byte T = rxBytes[5 + (int)x + 3];
            byte S = rxBytes[5 + (int)x + 4];


            byte checksum = 0x00;


            if (Wv != 0x8E || checksum != 0x00) { return PacketStatus.EndPacketError; } //Wrong end of packet token or bad checksum

            byte byteCount1 = rxBytes[3];
            byte byteCount0 = rxBytes[4];
            // Bytes 3 and 4 are read big-endian. For a 256-byte frame they must read 0x00 0xF6
            // (246).
            int L = (byteCount1 << 8) | byteCount0;

            if (L != (int)(byteCount - 10)) //10 = start + checksum + end + byteCountL (2bytes)
            {
                return PacketStatus.DataLengthError;
            }

            return PacketStatus.Ok;
        }

        /// <summary>
        /// Use a set of bytes to set the response of this packet.
        /// </summary>
        /// <param name="rxBytes"></param>
        public void setResponseBytes(byte[] rxBytes)
        {
            // Takes the reassembling path. CheckPacket does not run here, so m_packetStatus is
            // left unchanged.
            setResponseBytesOld(rxBytes);
        }

        public void setResponseBytesNew(byte[] rxBytes)
        {
            // If the check fails, bytes_RX keeps its previous content and ErrorMsg reports the
            // failure.
            m_packetStatus = CheckPacket(rxBytes);
           _valid = m_packetStatus == PacketStatus.Ok;

            if (_valid)
            {
                bytes_RX = rxBytes;
            }
        }

        public void setResponseBytesOld(byte[] rxBytes)
        {
            //
            // Copy response.
            //
            bytes_RX = rxBytes;
            //
            // Check if we are we expecting more bytes?
            //
            if (bytes_RX.Length != 0)
            {
                // A nonzero _bytesRead means an earlier call left bytes in partialBytes_RX.
                if (_bytesRead > 0) //We have some data from the previous function call
                {
                    //Do we have some of a pervious command? Example of a real example command and what is passed in as rxBytes
                    if (mCommand_RX == VcaCommand.IZ_START_OF_DATA_STREAM_PACKET)
                    {//Reassemble the two packets, skipping the start of packet token
                        // Old packet                      New rxBytes packet
                        //[8c][8c][00][00][2a][14][25]      [8c][26][02][28][31][80] ...
                        //+-------Begin Packet-----+        +--------Skip Begin Packet---------+
                        //bytes_RX = partialBytes_RX + rxBytes
                        // Must look like:::::::::::::::::::::::::::::::::::::::::::::::::::::::::
                        //[8c][8c][00][00][2a][14][25][26][02][28][31][80] ...

                        bytes_RX = new byte[partialBytes_RX.Length + rxBytes.Length + SIZE_BYTES_TO_READ + 1]; //Create a new buffer
                        // Layout: 5 header bytes, then the partial, then rxBytes. The header holds
                        // 0x8C and the combined length minus 5, most significant byte first.
                        // Example: partial 8 and rxBytes 248 give a 261-byte buffer with length
                        // field 251.
                        bytes_RX[0] = (byte)VcaCommand.IZ_START_OF_DATA_STREAM_PACKET;

                        byte[] newLength = BitConverter.GetBytes(partialBytes_RX.Length + rxBytes.Length - 5);
                        if (BitConverter.IsLittleEndian) { Array.Reverse(newLength); }

                        Array.Copy(newLength, 0, bytes_RX, 1, SIZE_BYTES_TO_READ);
                        Array.Copy(partialBytes_RX, 0, bytes_RX, COMMAND_BYTES_TO_READ, partialBytes_RX.Length);
                        Array.Copy(rxBytes, 0, bytes_RX, COMMAND_BYTES_TO_READ + partialBytes_RX.Length, rxBytes.Length);
                    }
                    else
                    {//Continue looking for start of packet token
                        // The earlier call kept a short start (10 bytes or fewer from the token).
                        // The buffers are joined as they are and the packet is marked as started.
                        mCommand_RX = VcaCommand.IZ_START_OF_DATA_STREAM_PACKET;
                        bytes_RX = new byte[partialBytes_RX.Length + rxBytes.Length];
                        Array.Copy(partialBytes_RX, 0, bytes_RX, 0, partialBytes_RX.Length);
                        Array.Copy(rxBytes, 0, bytes_RX, partialBytes_RX.Length, rxBytes.Length);
                    }

                    // _bytesRead only grows; nothing in this class resets it.
                    _bytesRead = (uint)(_bytesRead + rxBytes.Length);
                }
                else
                {
                    //
                    // Search for start of packet token.
                    //
                    for (int n = 0; n < bytes_RX.Length; n++)
                    {
                        if (Enum.IsDefined(typeof(VcaCommand), (int)bytes_RX[n]) && bytes_RX[n] == (byte)(VcaCommand.IZ_START_OF_DATA_STREAM_PACKET))
                        {//we've found a valid "Start of packet" token, let's keep it if it's not at bytes[0]
                            if (n > 0)
                            {
                                // Bytes from the token to the expected frame end. Example:
                                // _bytesToRead 256 with the token at n = 3 gives 253.
                                _bytesRead = (uint)(_bytesToRead - n);
                                if (_bytesRead > 10) //Partial start of packet, but has length, for adding a new data to it.
                                {
                                    mCommand_RX = (VcaCommand)bytes_RX[n];

                                    uint length = (_bytesRead - 5 - 5); //Remove start and end byte, amend actual length by 10 bytes
                                    // Only a multiple of 4 payload bytes stays in this buffer. The
                                    // leftover bytes plus the 5 trailer bytes move to
                                    // partialBytes_RX. Example: 253 gives length 243, remainder 3,
                                    // an 8-byte partial and header length 240.
                                    uint remainder = length % 4;

                                    this.partialBytes_RX = new byte[remainder + 5];
                                    Array.Copy(bytes_RX, bytes_RX.Length - partialBytes_RX.Length, partialBytes_RX, 0, partialBytes_RX.Length);


                                    //Flip the bytes back to little endian
                                    byte[] partialLen = BitConverter.GetBytes(length - remainder);
                                    // On little-endian hosts the reverse writes the length most
                                    // significant byte first, into the four bytes after the token.
                                    if (BitConverter.IsLittleEndian) { Array.Reverse(partialLen); }

                                    Array.Copy(partialLen, 0, bytes_RX, n + 1, SIZE_BYTES_TO_READ);

                                    //Change the last 5 bytes to reflect it being a partial
                                    bytes_RX[bytes_RX.Length - partialBytes_RX.Length] = (byte)VcaCommand.IZ_END_OF_DATA_STREAM_PACKET;

                                    // Together with the line above, the buffer ends in 0x8E
                                    // followed by zeros. In the example, index 248 becomes 0x8E
                                    // and 249..255 are cleared.
                                    for (int i = 0; i < partialBytes_RX.Length - 1; i++) //Start with most significant byte and set them too 0
                                    {
                                        bytes_RX[bytes_RX.Length - 1 - i] = 0x0; //This overwrite the start of the partial, now that's in partial
                                    }
                                }
                                else
                                {//Partial start of packet only, no length data, discard this, not enough information to be useful
                                    // The bytes from the token on are kept and _bytesRead keeps the value set
                                    // above, so the next call joins onto it.
                                    this.partialBytes_RX = new byte[bytes_RX.Length - n];
                                    Array.Copy(bytes_RX, n, partialBytes_RX, 0, partialBytes_RX.Length);
                                }
                            }
                            else
                            {   //Write data over current packet
                                // With the token at index 0 the buffer is taken as a complete
                                // frame, so GetBytesToRead drops to zero.
                                mCommand_RX = (VcaCommand)bytes_RX[n];
                                _bytesRead = _bytesToRead;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Do the stored result bytes indicate the device responded OK?
        /// </summary>
        /// <returns></returns>
        public override bool isValid()
        {
            // mCommand_RX is set only by the token search in setResponseBytesOld, not by
            // CheckPacket.
            return mCommand_RX == VcaCommand.IZ_START_OF_DATA_STREAM_PACKET;
        }


        public override byte[] GetBytes()
        {
            return bytes_TX;
        }

        public byte[] GetRxBytes()
        {
            return bytes_RX;
        }

        public override uint GetBytesToRead()
        {
            // This is uint subtraction, so once _bytesRead exceeds _bytesToRead the result wraps
            // to a large value.
            return _bytesToRead - _bytesRead;
        }

        public uint GetBytesRead()
        {
            return _bytesRead;
        }

        public string ErrorMsg
        {
            // Reflects only the last setResponseBytesNew call, and reads Ok before any check has
            // run.
            get { return m_packetStatus.ToString(); }
        }
    }
}
