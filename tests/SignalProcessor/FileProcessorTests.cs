/*
 * Processes archives made by DataWriter or converted from an .irbd recording, then checks the
 * blockades found, the statistics, and what is written back into the archive. xUnit makes a new
 * instance for each test, so each test gets its own random temporary folder, which Dispose removes
 * with everything in it. Every archive holds the same synthetic two-second 50 kHz trace with 2 nA
 * dips at DipCentres. Settings supplies the detection options, with a threshold that can be
 * raised. ReadGroup opens the archive's SolFS storage and reads back the AnalysisGroup that
 * processing saved.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Archive;
using global::SignalProcessor;
using global::SignalProcessor.IO;
using global::SignalProcessor.Settings;
using ProtoBuf;
using SolFS;
using SyvoVik;
using VCA;
using Xunit;

namespace Tests.SignalProcessor
{
    public class FileProcessorTests : IDisposable
    {
        /// <summary>
        /// These are sample indices; at 50 kHz they fall at 0.6, 0.9, 1.2, 1.5 and 1.8 s. All lie
        /// inside the 100000-sample trace, and they are 15000 samples apart, so no two
        /// 10-sample-wide dips overlap.
        /// </summary>
        private static readonly int[] DipCentres = { 30000, 45000, 60000, 75000, 90000 };

        private readonly string _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public FileProcessorTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void RecordingInAnArchiveIsProcessedIntoItsBlockades()
        {
            string archive = RecordArchive("run1");
            var processor = new FileProcessor(false, false);

            // No raw file is named, so the whole archive is processed, unlike the single raw file
            // handled in the calibration run below.
            processor.ProcessDataFile(archive, null, Settings(), false, false, true);

            Assert.True(processor.LastRunSucessful);
            BlockadeViewerRecord record = Assert.Single(processor.GroupRecord.Data);
            Assert.Equal(archive, record.ArchiveFile);
            Assert.Equal(DipCentres.Length, record.EventRecord.DeData.Count);
            // Zip pairs blockades with centres by position, so the blockades must come out in time
            // order.
            foreach (var (blockade, centre) in record.EventRecord.DeData.Zip(DipCentres, (b, c) => (b, c)))
            {
                // 2 nA dips, 0.2 ms wide (sigma) at 50 kHz; durations are in ms.
                Assert.Equal(2.0, blockade.BlockadeMagnitude, 0.2);
                Assert.InRange(blockade.BlockadeDuration, 0.2, 2.0);
                // The FWHM of a Gaussian 10 samples wide is about 23.5 samples, or 0.47 ms, which
                // lies inside 0.35 to 0.6.
                Assert.InRange(blockade.BlockadeFwhmDuration, 0.35, 0.6);
                // Worked case: centre 30000 is 0.6 s, and the 0.0002 s tolerance allows 10 samples
                // either side.
                Assert.Equal(centre / 50000.0, blockade.BlockadeTimeOfMaximum, 0.0002);
            }
            Assert.Equal(DipCentres.Length, record.EventRecord.DeStatistics.BsBlockadeCount);
            // The dips cover a tiny share of the 100000 samples and the noise is centred on zero,
            // so the mean stays within 0.1 of the 100 nA baseline.
            Assert.Equal(100.0, record.EventRecord.DeStatistics.BsAverageTraceValue, 0.1);

            // The group is saved into the archive for the viewer to open.
            Assert.Equal(DipCentres.Length, Assert.Single(ReadGroup(archive).Data).EventRecord.DeData.Count);
        }

        [Fact]
        public void IrbdRecordingIsProcessedWithItsTraceSummary()
        {
            string archive = RecordIrbdArchive("run3");
            var processor = new FileProcessor(false, false);
            SettingsModel settings = Settings();
            // IncludeTrace is set here, and this test alone checks blockade samples and the
            // summary trace in the archive.
            settings.IncludeTrace = true;

            processor.ProcessDataFile(archive, null, settings, false, false, true);

            Assert.True(processor.LastRunSucessful);
            Assert.Equal("run3", processor.EventRecord.DeSampleRecord.SrSampleID);
            Assert.Equal(DipCentres.Length, processor.EventRecord.DeData.Count);
            // Each blockade's fitted samples keep the residual as the signal less the baseline.
            Assert.All(processor.EventRecord.DeData.SelectMany(b => b.BlockadeData).Where(r => r.EdrFitted != 0), r => Assert.Equal(r.EdrSignal - r.EdrFitted, r.EdrResidual, 6));
            // 45 is the stretch passed with every sample in RecordIrbdArchive.
            Assert.Equal(45, processor.EventRecord.DeStatistics.BsMaxDeltaX, 3);
            using (var storage = new SolFSStorage { FileName = archive })
            {
                storage.Open(StorageOpenMode.omOpenExisting);
                using (var stream = new SolFSStream(storage, Path.Combine(FileProcessor.TraceSummaryDirectory, "run3.summaryTrace"), false, true))
                {
                    // One summary point for every 50 of the 100000 samples.
                    Assert.Equal(2000, Serializer.Deserialize<TraceSummaryStream>(stream).Data.Count);
                }
            }
        }

        [Fact]
        public void CalibrationRunLeavesTheArchiveGroupAlone()
        {
            string archive = RecordArchive("run2");
            var processor = new FileProcessor(false, true);
            processor.ProcessDataFile(archive, null, Settings(), false, false, true);
            // This is the ID of the group saved by the first run; the archive is compared against
            // it after the second run.
            Guid groupId = processor.GroupRecord.ID;

            // ChargeCalibration processes one raw file of a record and only reads EventRecord.
            processor.ProcessDataFile(archive, "RawData\\run2.vcax", Settings(threshold: 100), false, false, false);

            Assert.True(processor.LastRunSucessful);
            // With threshold 100 no dips are detected, so DeData is empty. The archive's saved
            // group must still be the first run's, with its five blockades.
            Assert.Null(processor.GroupRecord);
            Assert.Empty(processor.EventRecord.DeData);
            AnalysisGroup saved = ReadGroup(archive);
            Assert.Equal(groupId, saved.ID);
            Assert.Equal(DipCentres.Length, saved.Data[0].EventRecord.DeData.Count);
        }

        [Fact]
        public void MissingArchiveThrowsFileNotFound()
        {
            var processor = new FileProcessor(false, false);

            Assert.Throws<FileNotFoundException>(() =>
                processor.ProcessDataFile(Path.Combine(_folder, "none.idfs"), null, Settings(), false, false, true));
            Assert.False(processor.LastRunSucessful);
            Assert.Null(processor.GroupRecord);
        }

        private static SettingsModel Settings(int threshold = 8)
        {
            // The threshold defaults to 8. Only the calibration run raises it, to 100.
            return new SettingsModel
            {
                ModelType = ModelType.EmaAuto,
                AnalysisWindowSize = 10,
                RmsThreshold = threshold,
                ExtractBlockades = true,
                DetectResistiveBlockades = true,
                MaximumResistiveDuration = 0.05,
                MaximumResistiveMagnitude = 50,
                MinimumResistiveMagnitude = 0.005,
                OutputVelocityData = true
            };
        }

        /// <summary>
        /// Records two seconds at 50 kHz into a new archive the way the instrument does.
        /// </summary>
        private string RecordArchive(string name)
        {
            string archive = Path.Combine(_folder, name + FileProcessor.ArchiveExtension);
            var record = new SaveRecord
            {
                SrSampleID = name,
                SrGuid = Guid.NewGuid(),
                SrType = SaveRecordType.Sample,
                RawFile = Path.Combine(_folder, name + ".vcax")
            };
            // These are 50 kHz and 100 mV; RawDataFileTests reads VcaSettings' first two values
            // back in those units.
            var settings = new ExoidSettings { VcaSettings = new VcaSettings(50, 100, 0, 0, 100) };
            var writer = new DataWriter(archive, record, settings, null);
            // The arguments match RecordIrbdArchive's: 100000 samples, a 100 nA baseline, dips 2
            // nA deep and 10 samples wide.
            writer.Write(SyntheticTrace.WithDips(100000, 100, 2, 10, DipCentres));
            writer.Close(false);
            return archive;
        }

        /// <summary>
        /// Records the same trace as an .irbd through a live engine, with its details file, and
        /// converts it into an archive as the main window does.
        /// </summary>
        private string RecordIrbdArchive(string name)
        {
            string irbd = Path.Combine(_folder, name + ".irbd");
            var stream = new EnigmaDataStream();
            var engine = new EMAEngine(stream, null);
            var recorder = new EnigmaDataStreamRecorder(stream);
            recorder.Start(irbd);
            engine.Start();
            float[] trace = SyntheticTrace.WithDips(100000, 100, 2, 10, DipCentres);
            for (int i = 0; i < trace.Length; i++)
            {
                // The first sample is flagged as the start, and a packet ends every 1000 samples
                // (i = 999, 1999, …), so the 100000 samples form 100 packets. Time is i / 50000 s,
                // bias is 0.1 and stretch is 45.
                stream.Add(i == 0, 0.1, 45, i / 50000.0, trace[i], 0, 0, 0, (i + 1) % 1000 == 0 ? PacketState.End : PacketState.Middle);
            }
            // The recorder is stopped only after every sample has been added to the stream.
            recorder.Stop();
            using (var details = File.Create(Path.Combine(_folder, name + "_details.xml")))
            {
                // The details file sits beside the .irbd as name_details.xml. It holds the
                // SaveRecord, serialized as XML, with the sample ID the test checks.
                new XmlSerializer(typeof(SaveRecord)).Serialize(details, new SaveRecord { SrSampleID = name, SrGuid = Guid.NewGuid() });
            }
            return IdfsFormatConverter.CreateIdfsFromIrbd(irbd);
        }

        private static AnalysisGroup ReadGroup(string archive)
        {
            using (var storage = new SolFSStorage { FileName = archive })
            {
                storage.Open(StorageOpenMode.omOpenExisting);
                // Returning from inside the using blocks disposes the stream and storage only
                // after Deserialize has read the group.
                using (var stream = new SolFSStream(storage, FileProcessor.GroupItem, false, true))
                {
                    return Serializer.Deserialize<AnalysisGroup>(stream);
                }
            }
        }
    }
}
