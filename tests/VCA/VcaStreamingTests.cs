/*
 * Checks two VCA streaming paths: a hand-built frame passes VcaStreamingPacket's validity and
 * status checks and, through VcaStream, comes out as currents scaled per count, and a VcaStream
 * whose text output cannot be created throws IOException from its constructor.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using ExoidLogger;
using VCA;
using Xunit;

namespace Tests.Vca
{
    public class VcaStreamingTests
    {
        [Fact]
        public void StreamingFrameDecodesIntoCurrents()
        {
            // These span the signed 24-bit range: -8388608 is its lowest value, encoded 0x80 0x00
            // 0x00.
            int[] counts = { 1, -1, 100000, -8388608 };
            // Start token, 32-bit big-endian payload length, per sample 24-bit big-endian count and a
            // status byte, then the end token and four tail bytes.
            var frame = new List<byte> { 0x8C, 0, 0, 0, (byte)(counts.Length * 4) };
            foreach (int count in counts)
            {
                // Casting to byte keeps the low eight bits of each shift, so -1 becomes FF FF FF,
                // two's complement.
                frame.AddRange(new[] { (byte)(count >> 16), (byte)(count >> 8), (byte)count, (byte)0x01 });
            }
            frame.AddRange(new byte[] { 0x8E, 0, 0, 0, 0 });

            // Sized to the whole frame: 5 header bytes, 16 sample bytes and 5 tail bytes, 26 in
            // all.
            var packet = new VcaStreamingPacket((uint)frame.Count);
            packet.setResponseBytes(frame.ToArray());
            Assert.True(packet.isValid());
            Assert.Equal(VcaStreamingPacket.PacketStatus.Ok, packet.CheckPacket());

            var settings = new VcaSettings(64, 0, 0, 0, 1000);
            var stream = new VcaStream(Path.GetTempPath(), "", VcaCalibration.DefaultCalibration("VCA0042"), settings, 1.0f / 64000, false, true,
                new Logger(LoggerAppEnum.AlvoTo, false));
            var currents = new List<float>();
            stream.NewData += data => { lock (currents) { currents.AddRange(data[0]); } };
            stream.AddData(packet.GetRxBytes());
            // The currents may arrive after AddData returns, so the test waits up to 5 s for all
            // four before halting.
            SpinWait.SpinUntil(() => { lock (currents) { return currents.Count >= counts.Length; } }, 5000);
            stream.Halt();

            // 16 uA range with gain 1: -1000 * 2.1287376e-06 * 1.01 nA per count.
            float perCount = -1000 * 1.0F * 2.1287376e-06F * 1.0100F;
            lock (currents)
            {
                Assert.Equal(counts.Length, currents.Count);
                for (int i = 0; i < counts.Length; i++)
                {
                    // perCount is negative, so -perCount / 2 is a positive tolerance of half a
                    // count.
                    Assert.Equal(counts[i] * perCount, currents[i], -perCount / 2);
                }
            }
        }

        [Fact]
        public void TextOutputThatCannotBeCreatedFailsTheStart()
        {
            // GetTempFileName creates a real file, so any path under it has a file as its parent.
            string file = Path.GetTempFileName();
            try
            {
                // The output folder would be under a file, so neither it nor the text file can be made.
                Assert.Throws<IOException>(() => new VcaStream(Path.Combine(file, "out"), "", VcaCalibration.DefaultCalibration("VCA0042"),
                    new VcaSettings(64, 0, 0, 0, 1000), 1.0f / 64000, true, true, new Logger(LoggerAppEnum.AlvoTo, false)));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
