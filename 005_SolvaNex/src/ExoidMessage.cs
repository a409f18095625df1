using ExoidLogger;

using System;
using System.Collections.Generic;

namespace SolvaNex
{
    /// <summary>
    /// One command or report on the serial link: the target selects which enum Message is read
    /// against, CorrelationId pairs a reply with its command (0 for unsolicited reports), and the
    /// four arguments carry the values.
    /// </summary>
    public class ExoidMessage
    {
        public byte Target { get; set; }

        public byte Message { get; set; }

        public byte CorrelationId { get; set; }

        public short Arg1 { get; set; }

        public short Arg2 { get; set; }

        public short Arg3 { get; set; }

        public short Arg4 { get; set; }
    }

    /// <summary>
    /// A message as it travels on the wire: a start byte, the packet (target, message, correlation
    /// id, then the four arguments little-endian), a CRC-8 over the packet and an end byte.
    /// </summary>
    public class ExoidMessageFrame
    {
        internal const byte StartByte = 0x02;
        internal const byte EndByte = 0x03;
        internal const int PacketLength = 11;
        internal const Crc8Poly Polynomial = Crc8Poly.Crc8Ccitt;

        public ExoidMessage Message { get; }

        public ExoidMessageFrame(ExoidMessage message, Logger log)
        {
            Message = message;
        }

        public byte[] Serialize()
        {
            var packet = Packet(Message);
            var frame = new byte[PacketLength + 3];
            frame[0] = StartByte;
            Array.Copy(packet, 0, frame, 1, PacketLength);
            frame[PacketLength + 1] = Crc8(packet);
            frame[PacketLength + 2] = EndByte;
            return frame;
        }

        internal static byte Crc8(IList<byte> packet)
        {
            byte crc = 0;
            foreach (var b in packet)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                {
                    crc = (crc & 0x80) != 0 ? (byte)((crc << 1) ^ (byte)Polynomial) : (byte)(crc << 1);
                }
            }
            return crc;
        }

        internal static ExoidMessage FromPacket(IList<byte> packet)
        {
            return new ExoidMessage
            {
                Target = packet[0],
                Message = packet[1],
                CorrelationId = packet[2],
                Arg1 = (short)(packet[3] | (packet[4] << 8)),
                Arg2 = (short)(packet[5] | (packet[6] << 8)),
                Arg3 = (short)(packet[7] | (packet[8] << 8)),
                Arg4 = (short)(packet[9] | (packet[10] << 8))
            };
        }

        private static byte[] Packet(ExoidMessage message)
        {
            var packet = new byte[PacketLength];
            packet[0] = message.Target;
            packet[1] = message.Message;
            packet[2] = message.CorrelationId;
            var args = new[] { message.Arg1, message.Arg2, message.Arg3, message.Arg4 };
            for (int i = 0; i < args.Length; i++)
            {
                packet[3 + 2 * i] = (byte)(args[i] & 0xFF);
                packet[4 + 2 * i] = (byte)((args[i] >> 8) & 0xFF);
            }
            return packet;
        }
    }

    /// <summary>
    /// Turns the received byte chunks back into frames. A frame may arrive split over several
    /// chunks; bytes before a start byte are skipped, and a frame whose CRC or end byte is wrong is
    /// logged and dropped.
    /// </summary>
    public class ExoidPacketProtocol
    {
        public delegate void MessageFrame(ExoidMessageFrame frame);

        public event MessageFrame NewMessage;

        private readonly Logger _logger;
        private readonly List<byte> _packet = new List<byte>();
        private DataStreamStates _state = DataStreamStates.Header;

        public ExoidPacketProtocol(Logger log)
        {
            _logger = log;
        }

        public void DataReceived(byte[] data)
        {
            foreach (var b in data)
            {
                switch (_state)
                {
                    case DataStreamStates.Header:
                        if (b == ExoidMessageFrame.StartByte)
                        {
                            _packet.Clear();
                            _state = DataStreamStates.Packet;
                        }
                        break;

                    case DataStreamStates.Packet:
                        // The packet is followed by its CRC, which is kept with it until the tail.
                        _packet.Add(b);
                        if (_packet.Count == ExoidMessageFrame.PacketLength + 1)
                        {
                            _state = DataStreamStates.Tail;
                        }
                        break;

                    case DataStreamStates.Tail:
                        _state = DataStreamStates.Header;
                        var crc = _packet[ExoidMessageFrame.PacketLength];
                        _packet.RemoveAt(ExoidMessageFrame.PacketLength);
                        if (b != ExoidMessageFrame.EndByte || crc != ExoidMessageFrame.Crc8(_packet))
                        {
                            _logger?.Log("Dropped a corrupt frame", "ExoidPacketProtocol");
                            break;
                        }
                        NewMessage?.Invoke(new ExoidMessageFrame(ExoidMessageFrame.FromPacket(_packet), _logger));
                        break;
                }
            }
        }
    }
}
