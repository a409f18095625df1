using System;
using ExoidLogger;

namespace VCA
{
    public class IntelHexStructure
    {
        public UInt16 address;
        public int dataLen;
        public int type;
        public byte checksum;
        public byte[] data = new byte[0];
    }

    public class IntelHexBinaryStructure
    {
        public uint write_address //Calculate the write address from the base address, truncate at 32 bits for now
        {
            // Address of the next unsent byte. Example: base_address 0x1000, 256 data bytes and
            // remaining_bytes 56 give 0x1000 + 200 = 0x10C8. The uint sum wraps at 32 bits.
            get { return base_address + (uint)(data.Length - remaining_bytes); }
        }

        public byte[] data
        {
            get { return _data; }
            // Assigning data marks every byte as unsent.
            set { _data = value; remaining_bytes = _data.Length; }
        }

        byte[] _data = new byte[0];

        public void Reset()
        {
            remaining_bytes = _data.Length; //allows resending of bytes, if it fails to write, for some reason. Software retry
        }

        public uint base_address { get; set; } = 0xFFFFFFFF;

        public int write_retry = 5;
        public int remaining_bytes = 0; //When <=0, move on to next packet
    }
}
