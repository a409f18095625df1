/*
 * Checks that the packet protocol rebuilds a serialized message frame that arrives after noise
 * bytes and split over two DataReceived calls. It also checks that a copy of the frame with one
 * bit flipped raises no NewMessage event.
 */
using System.Collections.Generic;
using System.Linq;
using global::SolvaNex;
using Xunit;

namespace Tests.SolvaNex
{
    public class ExoidPacketProtocolTests
    {
        [Fact]
        public void FrameSplitOverChunksIsReadBackAndACorruptOneDropped()
        {
            // Arg3 is never set, so the round trip expects 0 for it. Arg4 at short.MinValue tests
            // the most negative value.
            var sent = new ExoidMessage { Target = (byte)TargetType.DeltaCommand, Message = (byte)DeltaCommand.GoTo, CorrelationId = 7, Arg1 = 4250, Arg2 = -2, Arg4 = short.MinValue };
            byte[] frame = new ExoidMessageFrame(sent, null).Serialize();
            var protocol = new ExoidPacketProtocol(null);
            var received = new List<ExoidMessage>();
            protocol.NewMessage += messageFrame => received.Add(messageFrame.Message);

            // Noise before the frame, and the frame cut in two as a serial port delivers it.
            protocol.DataReceived(new byte[] { 0x55, 0x00 }.Concat(frame.Take(5)).ToArray());
            protocol.DataReceived(frame.Skip(5).ToArray());
            byte[] corrupt = (byte[])frame.Clone();
            // Flips the lowest bit of byte 4. This copy must not produce a second message.
            corrupt[4] ^= 0x01;
            protocol.DataReceived(corrupt);

            // Assert.Single proves that the noise and the corrupt copy raised no event and the
            // intact frame raised exactly one.
            ExoidMessage message = Assert.Single(received);
            Assert.Equal(new[] { sent.Target, sent.Message, sent.CorrelationId }, new[] { message.Target, message.Message, message.CorrelationId });
            Assert.Equal(new short[] { 4250, -2, 0, short.MinValue }, new[] { message.Arg1, message.Arg2, message.Arg3, message.Arg4 });
        }
    }
}
