/*
 * Writes ten readings to a temporary file with a recorder in SecondGenRawData mode. A second
 * recorder then plays the file back. The test checks that MoveReaderTo seeks by reading index and
 * that signal, bias, step and time values survive the round trip.
 */
using System.Collections.Generic;
using System.IO;
using SyvoVik;
using Xunit;

namespace Tests.SyvoVik
{
    public class RawTraceTests
    {
        [Fact]
        public void RecorderWritesAVersion5TraceAndPlaysItBack()
        {
            var stream = new EnigmaDataStream();
            for (int i = 0; i < 10; i++)
            {
                // Signals run 100 to 109. Bias steps from 0.5 to 0.75 at the sixth reading, and
                // readings are 2e-5 s apart.
                stream.Add(new EnigmaDataRecord { EdrSignal = 100 + i, EdrBias = i < 5 ? 0.5 : 0.75, EdrDeltaX = 45, EdrTime = i * 2e-5 });
            }
            stream.SetDataToRecordToEnd();
            // A random name keeps parallel runs apart, and the file is deleted after playback.
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".irbd");
            var recorder = new EnigmaDataStreamRecorder(stream) { SecondGenRawData = true };
            Assert.True(recorder.Start(file));
            recorder.Write();
            recorder.Stop();

            var player = new EnigmaDataStreamRecorder();
            var read = new List<EnigmaDataRecord>();
            player.PlayBack(file);
            // A seek counts the readings again from the first, whose index is 0.
            var first = player.NextReading();
            player.MoveReaderTo(3);
            var fourth = player.NextReading();
            // Seeking back to index 0 lets the loop read all ten readings.
            player.MoveReaderTo(0);
            // NextReading returns null past the last reading, which ends the loop.
            for (var edr = player.NextReading(); edr != null; edr = player.NextReading())
                read.Add(edr);
            player.CloseReader();
            File.Delete(file);

            Assert.Equal(10, read.Count);
            // Reading 7 has signal 100 + 7 = 107. Readings 4 and 5 sit on either side of the bias
            // step.
            Assert.Equal(107, read[7].EdrSignal, 3);
            Assert.Equal(0.5, read[4].EdrBias, 3);
            Assert.Equal(0.75, read[5].EdrBias, 3);
            Assert.Equal(45, read[9].EdrDeltaX, 3);
            // Comparing the span rather than absolute times allows playback to shift the time
            // origin: 9 × 2e-5 = 1.8e-4 s.
            Assert.Equal(9 * 2e-5, read[9].EdrTime - read[0].EdrTime, 9);
            Assert.Equal(new[] { 0, 3, 0, 9 }, new[] { first.EdrIndex, fourth.EdrIndex, read[0].EdrIndex, read[9].EdrIndex });
        }
    }
}
