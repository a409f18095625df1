/*
 * Drives EnigmaDevice's file replay and checks the records it streams from three sources: a binary
 * file of 32-bit counts, a CSV column, and variables of a level 5 MAT-file. Each replay subscribes
 * to OnstreamData, sets the file and options, enables replay, waits until ReplaySize records have
 * arrived, then disables replay. The handler and the waiting code share the record list under its
 * lock. MatMatrix builds the MAT-file's matrix elements byte by byte.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using LanleLix;
using SyvoVik;
using Xunit;

namespace Tests.LanleLix
{
    public class EnigmaDeviceTests
    {
        [Fact]
        public void BlockOfCountsBecomesRecordsScaledByTheResistor()
        {
            // These are 600 counts from -300000000 to 299000000 in steps of 1000000, all within
            // int range. BitConverter writes each as 4 bytes, so the file is 2400 bytes.
            var counts = Enumerable.Range(0, 600).Select(i => (i - 300) * 1000000).ToArray();
            var file = Path.Combine(Path.GetTempPath(), "enigma-counts-" + Path.GetRandomFileName() + ".bin");
            File.WriteAllBytes(file, counts.SelectMany(BitConverter.GetBytes).ToArray());
            try
            {
                // global:: since the native SDK's EnigmaDevice struct sits in the global namespace.
                var device = new global::LanleLix.EnigmaDevice();
                // High gain, the amplifier's default, converts through channel 1: 50 / 100 ohm
                // halves the base conversion.
                device.Channel1Resistor = 100;
                var records = new List<EnigmaDataRecord>();
                device.OnstreamData += data => { lock (records) records.AddRange(data); };
                device.ReplayFile = file;
                // ReplaySize counts samples rather than bytes: the 2400-byte file gives 600.
                Assert.Equal(counts.Length, device.ReplaySize);
                device.ReplayEnabled = true;
                // Waits up to 10 s for all 600 records. SpinUntil returns false on timeout, which
                // fails the test.
                Assert.True(SpinWait.SpinUntil(() => { lock (records) return records.Count >= counts.Length; }, 10000));
                device.ReplayEnabled = false;

                lock (records)
                {
                    for (var i = 0; i < counts.Length; i++)
                    {
                        // Worked case: for i = 0 the signal is -300000000 × 0.5 × the base
                        // conversion. Indices start at 1, and each record is 2e-5 s after the one
                        // before, so record 0 has time 2e-5.
                        Assert.Equal(counts[i] * 0.5 * 0.00000009313225746, records[i].EdrSignal, 9);
                        Assert.Equal(i + 1, records[i].EdrIndex);
                        Assert.Equal((i + 1) * 2e-5, records[i].EdrTime, 9);
                    }
                    // Replay comes in blocks of 250; each block's first record is marked.
                    Assert.Equal(new[] { 0, 250, 500 }, Enumerable.Range(0, counts.Length).Where(i => records[i].EdrStartOfDataBlock));
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ReplayReadsACsvColumnAndTheNamedVariableOfAMatFile()
        {
            var folder = Path.Combine(Path.GetTempPath(), "enigma-replay-" + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                var device = new global::LanleLix.EnigmaDevice();
                device.Channel1Resistor = 50;
                var records = new List<EnigmaDataRecord>();
                device.OnstreamData += data => { lock (records) records.AddRange(data); };
                Func<string, double[]> replay = file =>
                {
                    lock (records) records.Clear();
                    device.ReplayFile = file;
                    device.ReplayEnabled = true;
                    Assert.True(SpinWait.SpinUntil(() => { lock (records) return records.Count >= device.ReplaySize; }, 10000));
                    device.ReplayEnabled = false;
                    // Only the base conversion is divided out. With Channel1Resistor at 50, the 50
                    // / 50 ohm factor is 1, so signals come back as counts before rounding.
                    // Take(ReplaySize) drops any records beyond the file's length.
                    lock (records) return records.Take(device.ReplaySize).Select(r => Math.Round(r.EdrSignal / 0.00000009313225746)).ToArray();
                };

                // Column 1 (time is column 0); the header is skipped; high gain currents in mA are
                // 17078 counts each.
                var csv = Path.Combine(folder, "trace.csv");
                File.WriteAllText(csv, "time,current\n0,0.001\n0.00002,-0.002\n");
                device.ReplayCsvContent = EnigmaNET.Sampler.ReplayContentType.kHighGainCurrent;
                // 0.001 mA × 17078 = 17.078 and -0.002 mA × 17078 = -34.156, which round to 17 and
                // -34.
                Assert.Equal(new[] { 17.0, -34.0 }, replay(csv));

                // Level 5 MAT-file: a plain matrix "first", then "trace" compressed.
                var mat = Path.Combine(folder, "trace.mat");
                var trace = MatMatrix("trace", 5, -6, 7);
                using (var zipped = new MemoryStream())
                {
                    // These two bytes are a zlib stream header placed ahead of the raw deflate
                    // data, since DeflateStream writes no header.
                    zipped.Write(new byte[] { 0x78, 0x9C }, 0, 2);
                    // With leaveOpen set to true, the MemoryStream stays usable after the
                    // DeflateStream is disposed, which also writes its final block.
                    using (var deflate = new DeflateStream(zipped, CompressionMode.Compress, true))
                        deflate.Write(trace, 0, trace.Length);
                    // The file holds 128 header bytes, then the uncompressed "first" matrix, then
                    // a type 15 (miCOMPRESSED) element whose length field is the zlib stream's
                    // byte count.
                    File.WriteAllBytes(mat, new byte[128].Concat(MatMatrix("first", 1, 2)).Concat(BitConverter.GetBytes(15))
                        .Concat(BitConverter.GetBytes((int)zipped.Length)).Concat(zipped.ToArray()).ToArray());
                }
                device.ReplayCsvContent = EnigmaNET.Sampler.ReplayContentType.kRawInt32;
                // Naming the variable selects the compressed "trace" matrix over the one stored
                // first in the file.
                device.ReplayVariableName = "trace";
                Assert.Equal(new[] { 5.0, -6.0, 7.0 }, replay(mat));
                device.ReplayVariableName = "";
                Assert.Equal(new[] { 1.0, 2.0 }, replay(mat));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// A miMATRIX element of a double row vector: array flags, dimensions, name, real part.
        /// </summary>
        private static byte[] MatMatrix(string name, params double[] values)
        {
            // Each element is a 4-byte type, a 4-byte length of the unpadded data, the data
            // itself, then zeros up to a multiple of 8. For example, the 5-byte name "trace" gets
            // 3 pad bytes and keeps length 5.
            Func<int, byte[], byte[]> element = (type, data) => BitConverter.GetBytes(type).Concat(BitConverter.GetBytes(data.Length))
                .Concat(data).Concat(new byte[(8 - data.Length % 8) % 8]).ToArray();
            // The outer type 14 (miMATRIX) element wraps four subelements: type 6 array flags
            // whose first byte 6 marks a double array, type 5 dimensions 1 × n, type 1 name bytes,
            // and type 9 doubles. For three values these take 16 + 16 + 16 + 32 = 80 bytes.
            return element(14, element(6, new byte[] { 6, 0, 0, 0, 0, 0, 0, 0 })
                .Concat(element(5, BitConverter.GetBytes(1).Concat(BitConverter.GetBytes(values.Length)).ToArray()))
                .Concat(element(1, Encoding.ASCII.GetBytes(name)))
                .Concat(element(9, values.SelectMany(BitConverter.GetBytes).ToArray())).ToArray());
        }
    }
}
