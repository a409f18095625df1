/*
 * Defines the protobuf notification the server publishes on the message channel: a type tag plus
 * text held as ASCII bytes, which the string constructor builds.
 */
using System.Text;
using ProtoBuf;

namespace VCA.ZMQ
{
    [ProtoContract]
    public class VcaServerMessage
    {
        [ProtoMember(5)]
        public MessageType Type { get; set; }
        [ProtoMember(10)]
        public byte[] Message { get; set; }

        /// <summary>
        /// Lets protobuf-net create an instance before filling it during deserialization.
        /// </summary>
        public VcaServerMessage() { }

        public VcaServerMessage(MessageType type, string message)
        {
            Type = type;
            // Encoding.ASCII replaces any character outside ASCII with '?'.
            Message = Encoding.ASCII.GetBytes(message);
        }

        public enum MessageType
        {
            VcaFirmware,
            VcaConnected,
            VcaDisconnected,
            VcaMessage
        }
    }
}
