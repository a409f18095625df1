/*
 * Writes Intel HEX lines to a temporary file and drives BootLoaderStateMachine packet by packet
 * against a simulated device that acknowledges everything. It then compares the bytes of each
 * command and data phase with the expected sync, erase, two writes and go. A line with a wrong
 * checksum must end the upgrade in Error before anything is sent.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ExoidLogger;
using VCA;
using Xunit;
using static VCA.VcaBootloaderPacket;

namespace Tests.Vca
{
    public class BootLoaderStateMachineTests
    {
        [Fact]
        public void HexFileIsSentAsSyncEraseWritesAndGo()
        {
            // 300 bytes split into two writes: 256 bytes and then 44.
            byte[] firmware = Enumerable.Range(0, 300).Select(i => (byte)i).ToArray();
            // A type 4 record with 0x0800 makes the expected write and go addresses start with
            // 0x08.
            var lines = new List<string> { Record(0, 4, 0x08, 0x00) };
            for (int i = 0; i < firmware.Length; i += 16)
            {
                lines.Add(Record((ushort)i, 0, firmware.Skip(i).Take(16).ToArray()));
            }
            // Type 1 is the end-of-file record.
            lines.Add(Record(0, 1));

            var boot = Upgrade(lines, out List<byte[]> sent, out BootLoaderStateMachine.BootState last);

            // Each command sends 0x5A, then the command byte and its complement (0x31 ^ 0xFF =
            // 0xCE). Address and data blocks carry a trailing XOR byte. The length bytes are count
            // minus one: 255 for 256 and 43 for 44. The second write is at offset 0x100.
            var expected = new List<byte[]>
            {
                new byte[] { 0x5A },
                new byte[] { 0x5A, 0x44, 0xBB, 0xFF, 0xFF, 0x00 },
                Concat(new byte[] { 0x5A, 0x31, 0xCE }, WithXor(0x08, 0, 0, 0), WithXor(new byte[] { 255 }.Concat(firmware.Take(256)).ToArray())),
                Concat(new byte[] { 0x5A, 0x31, 0xCE }, WithXor(0x08, 0, 1, 0), WithXor(new byte[] { 43 }.Concat(firmware.Skip(256)).ToArray())),
                Concat(new byte[] { 0x5A, 0x21, 0xDE }, WithXor(0x08, 0, 0, 0)),
            };
            Assert.Equal(expected, sent);
            Assert.Equal(BootLoaderStateMachine.BootState.Done, last);
            Assert.False(boot.IsRunning());
        }

        [Fact]
        public void MalformedLineEndsInError()
        {
            // The middle line is the first record again with checksum 99 instead of F7, since 3 +
            // 1 + 2 + 3 = 9 and -9 is F7.
            var lines = new List<string> { Record(0, 0, 1, 2, 3), ":0300000001020399", Record(0, 1) };

            var boot = Upgrade(lines, out List<byte[]> sent, out BootLoaderStateMachine.BootState last);

            // Not even the sync byte goes out.
            Assert.Empty(sent);
            Assert.Equal(BootLoaderStateMachine.BootState.Error, last);
        }

        /// <summary>
        /// Runs the upgrade against a device that acknowledges every command and data phase, and
        /// collects, per packet, the bytes sent in its command and data phases.
        /// </summary>
        private static BootLoaderStateMachine Upgrade(List<string> lines, out List<byte[]> sent, out BootLoaderStateMachine.BootState last)
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".hex");
            File.WriteAllLines(file, lines);
            var boot = new BootLoaderStateMachine(new Logger(LoggerAppEnum.AlvoTo, false)) { FirmwareFile = file };
            var state = BootLoaderStateMachine.BootState.Idle;
            boot.UpgradeState += s => state = s;
            sent = new List<byte[]>();

            boot.Begin();
            while (boot.IsRunning())
            {
                VcaBootloaderPacket packet = boot.GetCommandTask();
                var bytes = new List<byte>();
                // Each packet is stepped until it reaches Done or Error. A NOP packet has no
                // phases.
                while (packet.GetBootCommand() != BootCommand.BOOT_NOP && packet.State != BootTaskState.Done && packet.State != BootTaskState.Error)
                {
                    byte[] tx = packet.GetBytes();
                    // Acknowledge phases get the ACK byte in the last position. The others get the
                    // sync response byte, which the sync packet waits for.
                    bool waiting = packet.State == BootTaskState.WaitForCommandAck || packet.State == BootTaskState.WaitForDataAck || packet.State == BootTaskState.WaitForDataAck2;
                    // Only the bytes the host sends are recorded. The bytes read during
                    // acknowledge phases are not.
                    if (packet.State == BootTaskState.Command || packet.State == BootTaskState.Data || packet.State == BootTaskState.Data2)
                    {
                        bytes.AddRange(tx);
                    }
                    byte[] rx = new byte[tx.Length];
                    rx[rx.Length - 1] = waiting ? (byte)BootByte.BOOT_ACK_BYTE : (byte)BootByte.BOOT_SYNC_RESPONSE_BYTE;
                    packet.setResponseBytes(rx);
                    boot.Execute(packet);
                }
                // Packets with no sent bytes, such as NOP, add no entry.
                if (bytes.Count > 0)
                {
                    sent.Add(bytes.ToArray());
                }
            }
            File.Delete(file);
            last = state;
            return boot;
        }

        private static string Record(ushort address, byte type, params byte[] data)
        {
            // The record layout is byte count, address high then low, type, then data.
            var bytes = new List<byte> { (byte)data.Length, (byte)(address >> 8), (byte)address, type };
            bytes.AddRange(data);
            // Negating the byte sum makes the whole record sum to 0 modulo 256.
            bytes.Add((byte)-bytes.Sum(b => b));
            return ":" + string.Concat(bytes.Select(b => b.ToString("X2")));
        }

        private static byte[] WithXor(params byte[] bytes)
        {
            // Appends the XOR of all bytes. For example, 08 00 00 00 gets 08.
            return bytes.Concat(new[] { bytes.Aggregate((byte)0, (x, b) => (byte)(x ^ b)) }).ToArray();
        }

        private static byte[] Concat(params byte[][] parts)
        {
            return parts.SelectMany(p => p).ToArray();
        }
    }
}
