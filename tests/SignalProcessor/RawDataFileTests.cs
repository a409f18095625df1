/*
 * Writes a .vcax file with DataWriter in two blocks, then checks what DataReader returns: the
 * samples in order, the settings header, and per-sample readings built from those settings.
 */
using System;
using System.IO;
using System.Linq;
using global::SignalProcessor.IO;
using global::SignalProcessor.Settings;
using SolvaNex.APS;
using SolvaNex.Delta;
using SyvoVik;
using VCA;
using Xunit;

namespace Tests.SignalProcessor
{
    public class RawDataFileTests
    {
        [Fact]
        public void VcaxWrittenByDataWriterReadsBackWithItsSettings()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".vcax");
            var settings = new ExoidSettings
            {
                VcaSettings = new VcaSettings(50, 120, 0, 0, 100),
                ApsSettings = new ApsSettings { AppliedPressure = 15 },
                DeltaSettings = new DeltaSettings { AppliedStretch = 45.5f },
                VcaSerialNumber = "VCA0042"
            };
            float[] first = { 10.5f, 11.25f, -3f }, second = { 7.75f, 0f };
            try
            {
                var writer = new DataWriter(file, new SaveRecord(), settings, null, true);
                writer.Write(first);
                writer.Write(second);
                writer.Close(false);

                using (var reader = new DataReader(file))
                {
                    Assert.Equal(DataFormatVersion.CurrentVersion, reader.DataVersion);
                    Assert.Equal("VCA0042", reader.Settings.VcaSerialNumber);
                    // The two blocks come back joined as five samples: 10.5, 11.25, -3, 7.75, 0.
                    Assert.Equal(first.Concat(second), reader.Data);

                    EnigmaDataRecord record = reader.NextReading();
                    // The sample rate is in kHz and the clamp voltage in mV.
                    Assert.Equal(1 / 50000.0, record.EdrTime, 12);
                    // 120 mV becomes 0.12 V, and 50 kHz gives the first reading a time of 1 /
                    // 50000 s.
                    Assert.Equal(0.12, record.EdrBias, 12);
                    // This is the DeltaSettings stretch of 45.5, compared to 5 places because it
                    // is stored as a float.
                    Assert.Equal(45.5, record.EdrDeltaX, 5);
                    Assert.Equal(15, record.EdrPressure);
                    // Four more readings are non-null and the fifth call returns null, so there is
                    // exactly one reading per sample.
                    Assert.Equal(4, Enumerable.Range(0, 5).Count(_ => reader.NextReading() != null));
                }
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
