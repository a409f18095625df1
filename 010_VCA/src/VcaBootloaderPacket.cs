/*
 * Models one bootloader exchange as a VcaTask whose outgoing bytes and expected read length depend
 * on the State property, which the caller moves through BootTaskState. A packet is built either
 * from a BootCommand, which gives a three-byte frame plus a zeroed data buffer sized from
 * BootResponseByte, or from a single raw BootByte. In Command state GetBytes yields the frame, in
 * the acknowledge states a single ACK byte, and in the data states the data buffer; in the wait,
 * Done, Error and MaxStates states it yields a single zero byte. Received bytes come in through
 * setResponseBytes, which also sets the flag that isValid reports.
 */
using System.Collections.Generic;

namespace VCA
{
    public class VcaBootloaderPacket : VcaTask
    {
        public enum BootTaskState
        {
            Command,
            WaitForCommandAck,
            AcknowledgeCommand,
            Data,
            WaitForDataAck,
            AcknowledgeData,
            Done,
            Error,
            Nack,
            Data2,
            WaitForDataAck2,
            AcknowledgeData2,
            Data3,
            MaxStates
        }

        public enum BootByte
        {
            BOOT_DUMMY_BYTE = 0x00,
            BOOT_SYNC_BYTE = 0x5A,
            BOOT_SYNC_RESPONSE_BYTE = 0xA5,
            BOOT_ACK_BYTE = 0x79,
            BOOT_NACK_BYTE = 0x1F
        }

        public enum BootCommand
        {
            BOOT_GET = 0x00,
            BOOT_GET_VERSION = 0x01,
            BOOT_GET_ID = 0x02,
            BOOT_READ_MEMORY = 0x11,
            BOOT_GO = 0x21,
            BOOT_WRITE_MEMORY = 0x31,
            BOOT_ERASE = 0x44,
            BOOT_WRITE_PROTECT = 0x63,
            BOOT_WRITE_UNPROTECT = 0x73,
            BOOT_READOUT_PROTECT = 0x82,
            BOOT_READOUT_UNPROTRECT = 0x92,
            BOOT_GET_CHECKSUM = 0xA1,
            BOOT_RESPONSE = 0xFD,
            BOOT_BYTE = 0xFE,

            BOOT_NOP = 0xFF
        }

        // Header & Ack Bytes Count
        private const int HEADER_BYTES = 3;
        private const int ACK_BYTES = 3;

        // Response Dictionary
        public Dictionary<BootCommand, uint> BootResponseByte = new Dictionary<BootCommand, uint>()
        {
            {BootCommand.BOOT_NOP, 1 },
            {BootCommand.BOOT_GET, 14 },
            {BootCommand.BOOT_GET_VERSION, 2 },
            {BootCommand.BOOT_GET_ID, 4 },
            {BootCommand.BOOT_GO, 1 },
            {BootCommand.BOOT_ERASE, 1 },
            {BootCommand.BOOT_WRITE_MEMORY, 1 },
            {BootCommand.BOOT_READ_MEMORY, 1 },
            {BootCommand.BOOT_READOUT_PROTECT, 1 },
            {BootCommand.BOOT_READOUT_UNPROTRECT, 1 },
        };

        private byte[] commandBytes;
        /// <summary>
        /// Starts as one byte so GetLastResponseByte has an element to return before any response
        /// is stored.
        /// </summary>
        private byte[] responseBytes = new byte[1];
        /// <summary>
        /// Replaced by a buffer sized from BootResponseByte in the command constructor, or by
        /// SetDataBytes; the other two constructors keep this one-byte buffer.
        /// </summary>
        private byte[] dataBytes = new byte[1];
        private BootCommand mCommand = BootCommand.BOOT_NOP;
        /// <summary>
        /// False until setResponseBytes runs.
        /// </summary>
        private bool valid;

        // State
        public BootTaskState State { get; set; }

        /// <summary>
        /// Sends the NOP frame; dataBytes keeps its one-byte default instead of going through the
        /// response table.
        /// </summary>
        public VcaBootloaderPacket()
        {
            mCommand = BootCommand.BOOT_NOP;
            commandBytes = getByteCommand(mCommand);
        }

        /// <summary>
        /// Throws if the command has no entry in BootResponseByte, for example BOOT_WRITE_PROTECT
        /// or BOOT_GET_CHECKSUM.
        /// </summary>
        public VcaBootloaderPacket(BootCommand newCommand)
        {
            mCommand = newCommand;
            commandBytes = getByteCommand(mCommand);
            dataBytes = getByteResponse(mCommand);
        }

        /// <summary>
        /// commandBytes holds only the given byte, so in Command state a single unframed byte is
        /// sent, for example BOOT_SYNC_BYTE.
        /// </summary>
        public VcaBootloaderPacket(BootByte newCommandByte)
        {
            mCommand = BootCommand.BOOT_BYTE;
            commandBytes = new byte[1];
            commandBytes[0] = (byte)newCommandByte;
        }

        public override string Description()
        {
            return "VcaBootloaderPacket: cmd " + mCommand.ToString();
        }

        /// <summary>
        /// State defaults to Command, its first enum value, so a new packet sends its command bytes
        /// until the caller advances it. The acknowledge states and Nack each return a fresh
        /// one-byte array holding the ACK byte.
        /// </summary>
        public override byte[] GetBytes()
        {
            switch (State)
            {
                case BootTaskState.Command:
                    {
                        return commandBytes;
                    }
                case BootTaskState.AcknowledgeCommand:
                    {
                        byte[] b = new byte[1];
                        b[0] = (byte)BootByte.BOOT_ACK_BYTE;
                        return b;
                    }
                case BootTaskState.AcknowledgeData:
                    {
                        byte[] b = new byte[1];
                        b[0] = (byte)BootByte.BOOT_ACK_BYTE;
                        return b;
                    }
                case BootTaskState.AcknowledgeData2:
                    {
                        byte[] b = new byte[1];
                        b[0] = (byte)BootByte.BOOT_ACK_BYTE;
                        return b;
                    }
                case BootTaskState.Nack:
                    {
                        byte[] b = new byte[1];
                        b[0] = (byte)BootByte.BOOT_ACK_BYTE;
                        return b;
                    }
                case BootTaskState.Data:
                    {
                        return dataBytes;
                    }
                case BootTaskState.Data2:
                    {
                        return dataBytes;
                    }
                case BootTaskState.Data3:
                    {
                        return dataBytes;
                    }
                // Reached by the wait states, Done, Error and MaxStates.
                default:
                    {
                        return new byte[1];
                    }
            }
        }

        public byte[] GetDataBytes() { return dataBytes; }
        public void SetDataBytes(byte[] newDataBytes) { dataBytes = newDataBytes; }
        public byte[] GetResponseBytes() { return responseBytes; }
        /// <summary>
        /// GetUpperBound(0) is the last index; an empty array gives -1 here and the access throws.
        /// </summary>
        public byte GetLastResponseByte() { return responseBytes[responseBytes.GetUpperBound(0)]; }

        public void setResponseBytes(byte[] data)
        {
            // Only the final byte decides validity, so a multi-byte reply counts as valid when it
            // ends in ACK; an empty array throws here before responseBytes is replaced.
            valid = (data[data.Length - 1] == (int)BootByte.BOOT_ACK_BYTE);
            responseBytes = data;
        }

        /// <summary>
        /// The read length follows the current state's outgoing buffer, e.g. a BOOT_GET packet
        /// reads 3 bytes in Command state and 14 in Data state.
        /// </summary>
        public override uint GetBytesToRead()
        {

            return (uint)GetBytes().Length;
        }

        public override bool isValid()
        {
            return valid;
        }

        public BootCommand GetBootCommand() { return mCommand; }

        private byte[] getByteCommand(BootCommand command)
        {
            // The frame is the sync byte, the command, then the command's bitwise complement cut
            // to eight bits, e.g. BOOT_ERASE 0x44 gives 5A 44 BB.
            return new byte[3] { (byte)BootByte.BOOT_SYNC_BYTE, (byte)command, (byte)~command };
        }

        /// <summary>
        /// Looks up the expected reply length and returns a zeroed buffer of that size, e.g.
        /// BOOT_GET_ID gives four bytes; the first one-byte allocation is discarded.
        /// </summary>
        private byte[] getByteResponse(BootCommand command)
        {
            byte[] b = new byte[1];
            uint c = 0;
            
            if (!BootResponseByte.TryGetValue(command,out c))
                throw new System.Exception($"Invalid command: {command.ToString()}");

            b = new byte[c];
            return b;
        }
    }
}
