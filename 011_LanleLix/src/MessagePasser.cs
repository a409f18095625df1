/*
 * Defines three protobuf-net contracts: a typed data envelope carrying an index, a command request
 * with an identifier and argument blobs, and a response carrying a command, correlation
 * identifier, payload and result code. The types do not reference one another; each is serialized
 * on its own.
 */
using System.Collections.Concurrent;
using ProtoBuf;
using ProtoBuf.Meta;

namespace LanleLix
{ 
    [ProtoContract]
    public class Message
    {
        /// <summary>
        /// protobuf-net calls this parameterless constructor when it creates an instance during
        /// deserialization, then fills the properties from the wire.
        /// </summary>
        public Message() { }
        public Message (int index, EnigmaMessage messageType, byte[] data)
        {
            MessageIndex = index;
            MessageType = messageType;
            Data = data;
        }

        /// <summary>
        /// Only the tag numbers are written to the wire, so renumbering a member breaks reading of
        /// already serialized messages.
        /// </summary>
        [ProtoMember(5)]
        public EnigmaMessage MessageType { get; set; }
        
        [ProtoMember(10)]
        public byte[] Data { get; set; }

        [ProtoMember(15)]
        public int MessageIndex { get; set; }
    }

    [ProtoContract]
    public class RequestMessage
    {
        public RequestMessage() { }
        public RequestMessage(EnigmaCommand command, string commandID, byte[][] args)
        {
            Command = command;
            CommandID = commandID;
            Args = args;
        }

        [ProtoMember(5)]
        public EnigmaCommand Command { get; set; }

        [ProtoMember(10)]
        public string CommandID { get; set; }

        [ProtoMember(15)]
        public byte[][] Args { get; set; }
    }

    [ProtoContract]
    public class ResponseMessage
    {
        public ResponseMessage() { }
        public ResponseMessage(EnigmaCommand command, string correlationID, byte[] data, EnigmaRequestResponse responseCode)
        {
            Command = command;
            CorrelationID = correlationID;
            Data = data;
            ResponseCode = responseCode;
        }

        [ProtoMember(5)]
        public EnigmaCommand Command { get; set; }

        [ProtoMember(10)]
        public string CorrelationID { get; set; }

        [ProtoMember(15)]
        public byte[] Data { get; set; }

        /// <summary>
        /// Tag 20 continues the spacing of five used across all three contracts.
        /// </summary>
        [ProtoMember(20)]
        public EnigmaRequestResponse ResponseCode { get; set; }
    }
}
