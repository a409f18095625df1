/*
 * Checks the archive converter on both older inputs: a protobuf group file and a zip batch holding
 * one serialized data set. Each test writes its input into a fresh temp directory and converts it.
 * It then reads the group back from the archive's group entry and deletes the directory before
 * asserting, so a failing assertion leaves no files behind.
 */
using System.IO;
using System.Linq;
using ProtoBuf;
using SolFS;
using SyvoVik;
using Xunit;

namespace Tests.Archive
{
    public class IdfsFormatConverterTests
    {
        [Fact]
        public void OldGroupFileBecomesAnArchiveWhoseGroupKeepsItsBlockades()
        {
            string directory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            string source = Path.Combine(directory, "run.igfx");
            var sample = Tests.SyvoVik.StatisticsTests.Record(1, 2, 3).EventRecord;
            var calibration = Tests.SyvoVik.StatisticsTests.Record(5, 6).EventRecord;
            // Only the type changes here, so the converted group should still hold the calibration
            // second, with its two blockades.
            calibration.DeSampleRecord.SrType = SaveRecordType.Calibration;
            using (var file = File.Create(source))
            {
                Serializer.Serialize(file, new AnalysisGroup1_2 { Name = "run", Data = new[] { sample, calibration }.ToList() });
            }

            string archive = global::Archive.IdfsFormatConverter.CreateIdfsFromIgfx(source);

            Assert.Equal(Path.Combine(directory, "run.idfs"), archive);
            Assert.False(File.Exists(source));
            AnalysisGroup group;
            using (var storage = new SolFSStorage { FileName = archive, PageSize = 65536 })
            {
                // The archive is opened as a SolFS storage with the same page size the helpers
                // use, and the group is read whole before the directory goes.
                storage.Open(StorageOpenMode.omOpenExisting);
                using (var stream = new SolFSStream(storage, global::Archive.IDFS.GroupItem, false, true))
                {
                    group = Serializer.Deserialize<AnalysisGroup>(stream);
                }
            }
            Directory.Delete(directory, true);

            Assert.Equal("run", group.Name);
            // The counts follow the input order: three blockades for the sample, then two for the
            // calibration. Magnitudes 5 and 6 show that blockade values survive the conversion.
            Assert.Equal(new[] { 3, 2 }, group.Data.Select(r => r.EventRecord.DeData.Count));
            Assert.Equal(new[] { 5, 6.0 }, group.Data[1].EventRecord.DeData.Select(b => b.BlockadeMagnitude));
        }

        [Fact]
        public void BatchFileHoldingOneDataSetBecomesAGroupNamedAfterTheArchive()
        {
            string directory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            string source = Path.Combine(directory, "batch.idax");
            using (var zip = new Ionic.Zip.ZipFile())
            using (var record = new MemoryStream())
            {
                Serializer.Serialize(record, Tests.SyvoVik.StatisticsTests.Record(1, 2).EventRecord);
                // The entry's name is expected back as the record's DeFileName, while the group
                // takes the zip's own name without its extension.
                zip.AddEntry("run.ibfx", record.ToArray());
                zip.Save(source);
            }

            string archive = global::Archive.IdfsFormatConverter.CreateIdfsFromIdax(source);
            AnalysisGroup group = Tests.AlvoTo.ViewerHost.ReadGroup(archive);
            Directory.Delete(directory, true);

            Assert.Equal("batch", group.Name);
            Assert.Equal("run.ibfx", group.Data.Single().EventRecord.DeFileName);
            Assert.Equal(2, group.Data[0].EventRecord.DeData.Count);
        }
    }
}
