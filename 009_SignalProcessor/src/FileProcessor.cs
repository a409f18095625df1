using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using ProtoBuf;
using SignalProcessor.IO;
using SolFS;
using SyvoVik;

namespace SignalProcessor
{
    /// <summary>
    /// Turns the raw recordings stored in an archive (.idfs) into blockade records: each raw file
    /// is played through the detection engine that the settings select, its blockades and run
    /// statistics become a record, and the records are saved as the archive's analysis group.
    /// </summary>
    public class FileProcessor
    {
        public delegate void ProcessMessage(int progress, string mssg);

        public event ProcessMessage OnProcessMessage;

        #region Archive layout
        // The archive layout is the one Archive.IDFS names; these hand on to it.
        public static string SolKey => Archive.IDFS.SolKey;

        public static string RawDataDirectory => Archive.IDFS.RawDataDirectory;

        public static string TraceSummaryDirectory => Archive.IDFS.TraceSummaryDirectory;

        public static string GroupItem => Archive.IDFS.GroupItem;

        // The extension the viewer saves analysis groups under: it updates a group's archive in
        // place only under this name and gives new archives ".idf2".
        public static string ArchiveExtension => ".idf2";
        #endregion

        /// <summary>
        /// Records pushed into the stream between two engine passes; a blockade may span passes.
        /// </summary>
        private const int PacketSize = 1000;

        /// <summary>
        /// Samples per trace summary point, the step the engines use for their own summaries.
        /// </summary>
        private const int SummaryStep = 50;

        private readonly bool _part11;
        private readonly bool _lsRate;

        /// <summary>
        /// part11: raw data is kept in the archive whatever RemoveRawDataAfterProcessing says.
        /// lsRate: the blockade rate is fitted (least squares) rather than counted over the run.
        /// </summary>
        public FileProcessor(bool part11, bool lsRate)
        {
            _part11 = part11;
            _lsRate = lsRate;
        }

        /// <summary>
        /// The record of the last raw file processed.
        /// </summary>
        public DetectedEventRecord EventRecord { get; private set; }

        /// <summary>
        /// The archive's analysis group after the last run, or null when no group was made.
        /// </summary>
        public AnalysisGroup GroupRecord { get; private set; }

        public bool LastRunSucessful { get; private set; }

        /// <summary>
        /// Processes rawFile, or every raw file in the archive when rawFile is null. calibrated and
        /// useVolumeForSize are handed to the records' statistics. With saveGroup the results go
        /// into the archive: the records replace their earlier versions in the archive's group (or
        /// make a new group), which is saved and given as GroupRecord, and the trace summaries are
        /// stored (an .irbd's only with IncludeTrace). Without it only EventRecord is set and the
        /// archive is left as it was. A missing archive throws FileNotFoundException; any other
        /// failure is reported through OnProcessMessage and leaves LastRunSucessful false.
        /// </summary>
        public void ProcessDataFile(string archive, string rawFile, SettingsModel settings, bool calibrated, bool useVolumeForSize, bool saveGroup)
        {
            LastRunSucessful = false;
            EventRecord = null;
            GroupRecord = null;

            if (string.IsNullOrEmpty(archive) || !File.Exists(archive))
            {
                throw new FileNotFoundException("The archive could not be found", archive);
            }

            var rawFiles = new List<RawFile>();
            try
            {
                Report(0, "Reading " + Path.GetFileName(archive));
                // A CSV trace goes into an archive beside it, named after it, as the main window
                // puts an .irbd into one, and is processed from there.
                if (string.Equals(Path.GetExtension(archive), ".csv", StringComparison.OrdinalIgnoreCase))
                {
                    archive = Archive.IdfsFormatConverter.CreateIdfsFromIrbd(archive);
                }
                ExtractRawFiles(archive, rawFile, rawFiles);
                if (rawFiles.Count == 0)
                {
                    Report(100, "No raw data found in " + Path.GetFileName(archive));
                    return;
                }

                var records = new List<BlockadeViewerRecord>();
                for (int i = 0; i < rawFiles.Count; i++)
                {
                    // Each file takes an equal share of the progress range.
                    var record = ProcessRawFile(archive, rawFiles[i], settings, calibrated, useVolumeForSize, 100 * i / rawFiles.Count, 100 * (i + 1) / rawFiles.Count);
                    records.Add(record);
                    EventRecord = record.EventRecord;
                }

                if (saveGroup)
                {
                    // A .vcax or CSV summary is kept whatever IncludeTrace says (the viewer
                    // summarises only an .irbd itself).
                    SaveTraceSummaries(archive, rawFiles.Where(raw => settings.IncludeTrace || raw.Summary != null).ToList());
                    GroupRecord = SaveGroup(archive, records, calibrated);
                    if (settings.RemoveRawDataAfterProcessing && !_part11)
                    {
                        RemoveRawData(archive, rawFiles);
                    }
                }

                LastRunSucessful = true;
                Report(100, "Processing complete");
            }
            catch (Exception e)
            {
                Report(100, "Processing failed: " + e.Message);
            }
            finally
            {
                foreach (var raw in rawFiles.Where(raw => File.Exists(raw.TempFile)))
                {
                    File.Delete(raw.TempFile);
                }
            }
        }

        #region Static helpers
        /// <summary>
        /// Deletes every file and folder inside dir; dir itself stays.
        /// </summary>
        public static void DeleteContents(string dir)
        {
            if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
            {
                return;
            }

            foreach (var file in Directory.GetFiles(dir))
            {
                File.SetAttributes(file, FileAttributes.Normal);
                File.Delete(file);
            }

            foreach (var folder in Directory.GetDirectories(dir))
            {
                DeleteContents(folder);
                Directory.Delete(folder);
            }
        }

        /// <summary>
        /// The program's temporary folder, "belvonia" under the system temp path; the viewer
        /// deletes it when it closes.
        /// </summary>
        public static string GetTempDirectory()
        {
            var path = Path.Combine(Path.GetTempPath(), "belvonia");
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Writes the record's blockades that are in the analysis, one row each, with the columns
        /// of the blockade stream's CSV output. A ".tab" file is tab separated; otherwise the
        /// separator is ';' where the culture writes decimal commas and ',' elsewhere.
        /// </summary>
        public static void OuputBlockadeFileData(BlockadeViewerRecord record, string path)
        {
            var token = Token(path);
            using (var output = new StreamWriter(path))
            {
                output.WriteLine(string.Join(token, "StartTime", "Duration", "FWHM Start Time", "Duration FWHM", "FWQM Start Time", "FWQM Duration",
                    "Time of Maximum", "Magnitude", "Baseline", "Bias", "DeltaX", "SignalRMS", "Forced Resets", "Blockade Orientation"));
                foreach (var data in IncludedBlockades(record))
                {
                    var orientation = data.BlockadeIsResistive ? "Resistive" : "Conductive";
                    output.WriteLine(string.Format(
                        "{0}" + token + "{1:0.00000}" + token + "{2:0.00000}" + token + "{3:0.00000}" + token + "{4:0.00000}" +
                        token + "{5:0.00000}" + token + "{6:0.00000}" + token + "{7:0.00000}" + token + "{8:0.00000}" + token +
                        "{9:0.00000}" + token + "{10:0.00000}" + token + "{11:0.00000}" + token + "{12:0.00000}" + token +
                        orientation, data.BlockadeStartTime, data.BlockadeDuration, data.BlockadeFwhmStartTime,
                        data.BlockadeFwhmDuration, data.BlockadeFwqmStartTime, data.BlockadeFwqmDuration,
                        data.BlockadeTimeOfMaximum, data.BlockadeMagnitude, data.BlockadeBaseline, data.BlockadeBias,
                        data.BlockadeDeltaX, data.BlockadeSignalRms, data.BlockadeForcedResets));
                }
            }
        }

        /// <summary>
        /// Writes, for each blockade in the analysis, its start time and magnitude followed by its
        /// durations (ms) at the fractions of the peak that processing measured (5% to 90%). A
        /// blockade processed without duration data has only its first two columns.
        /// </summary>
        public static void OutputBlockadeDurationData(BlockadeViewerRecord record, string path)
        {
            var token = Token(path);
            var blockades = IncludedBlockades(record).ToList();
            var levels = blockades.Where(b => b.Durations != null).Select(b => b.Durations).FirstOrDefault() ?? new List<SyvoVik.aData.DataPair>();
            using (var output = new StreamWriter(path))
            {
                output.WriteLine(string.Join(token, new[] { "StartTime", "Magnitude" }
                    .Concat(levels.Select(level => string.Format("Duration at {0:0}%", level.X * 100)))));
                foreach (var data in blockades)
                {
                    var columns = new[] { data.BlockadeStartTime.ToString(), string.Format("{0:0.00000}", data.BlockadeMagnitude) }
                        .Concat((data.Durations ?? new List<SyvoVik.aData.DataPair>()).Select(duration => string.Format("{0:0.00000}", duration.Y)));
                    output.WriteLine(string.Join(token, columns));
                }
            }
        }

        private static IEnumerable<Blockade> IncludedBlockades(BlockadeViewerRecord record)
        {
            return (record?.EventRecord?.DeData ?? new List<Blockade>()).Where(blockade => blockade.BlockadeIncludeInAnalysis);
        }

        private static string Token(string path)
        {
            if (string.Equals(Path.GetExtension(path), ".tab", StringComparison.OrdinalIgnoreCase))
            {
                return "\t";
            }
            return Convert.ToString(11.245).Contains(",") ? ";" : ",";
        }
        #endregion

        #region Processing
        /// <summary>
        /// Copies the raw files out of the archive into the temp folder, each with its details
        /// record, adding them to rawFiles as they are copied. A raw file without a details file
        /// gets a record named after it.
        /// </summary>
        private void ExtractRawFiles(string archive, string rawFile, List<RawFile> rawFiles)
        {
            SolFSStorage.SetRegistrationKey(SolKey);
            using (var storage = new SolFSStorage { FileName = archive, PageSize = 65536 })
            {
                storage.Open(StorageOpenMode.omOpenExisting);

                var names = new List<string>();
                if (!string.IsNullOrEmpty(rawFile))
                {
                    // The caller may give the bare name or the path stored in the record, written
                    // with either separator.
                    names.Add(rawFile.Substring(rawFile.LastIndexOfAny(new[] { '\\', '/' }) + 1));
                }
                else
                {
                    var search = new StorageSearch();
                    foreach (var pattern in new[] { "*.irbd", "*.vcax", "*.csv" })
                    {
                        if (storage.FindFirstEx(Path.Combine(RawDataDirectory, pattern), 1, ref search, 1))
                        {
                            do
                            {
                                names.Add(search.FileName);
                            }
                            while (storage.FindNext(ref search));
                        }
                        storage.FindClose(ref search);
                    }
                }

                foreach (var name in names)
                {
                    var entry = Path.Combine(RawDataDirectory, name);
                    if (!storage.FileExists(entry))
                    {
                        throw new FileNotFoundException("The raw file is not in the archive", name);
                    }

                    var raw = new RawFile
                    {
                        Entry = entry,
                        TempFile = Path.Combine(GetTempDirectory(), Guid.NewGuid() + Path.GetExtension(name)),
                        Record = ReadDetails(storage, name)
                    };
                    raw.Record.SrFileName = archive;
                    raw.Record.RawFile = entry;
                    rawFiles.Add(raw);

                    using (var source = new SolFSStream(storage, entry, false, true))
                    using (var target = File.Create(raw.TempFile))
                    {
                        source.CopyTo(target);
                    }
                }
            }
        }

        private static SaveRecord ReadDetails(SolFSStorage storage, string name)
        {
            var details = Path.Combine(RawDataDirectory, Path.GetFileNameWithoutExtension(name) + "_details.xml");
            if (storage.FileExists(details))
            {
                using (var stream = new SolFSStream(storage, details, false, true))
                {
                    return (SaveRecord)new XmlSerializer(typeof(SaveRecord)).Deserialize(stream);
                }
            }

            var record = new SaveRecord
            {
                SrNotes = "processed from raw data :- " + Path.GetFileNameWithoutExtension(name),
                SrGuid = Guid.NewGuid()
            };
            record.SrExperiment = record.SrSampleID = Path.GetFileNameWithoutExtension(name);
            return record;
        }

        /// <summary>
        /// Plays one raw file through a detection engine and builds its record with the blockades
        /// found and the statistics of the run.
        /// </summary>
        private BlockadeViewerRecord ProcessRawFile(string archive, RawFile raw, SettingsModel settings, bool calibrated, bool useVolumeForSize, int progressFrom, int progressTo)
        {
            var name = Path.GetFileName(raw.Entry);
            Report(progressFrom, "Processing " + name);

            var stream = new EnigmaDataStream();
            var engine = CreateEngine(stream, settings);
            // The engines' Reset fixes the detection switches; the settings decide them here.
            engine.ExtractBlockades = settings.ExtractBlockades;
            engine.DetectResistiveBlockades = settings.DetectResistiveBlockades;
            engine.DetectConductiveBlockades = settings.DetectConductiveBlockades;
            // The check that rejects square artefacts reads the widths at 10%, 50% and 80% of the
            // peak, which the engine measures only with QuickAndDirty off and OutputVelocityData on.
            engine.QuickAndDirty = false;
            engine.OutputVelocityData = true;
            var vcax = raw.Entry.EndsWith(".vcax", StringComparison.OrdinalIgnoreCase);
            var csv = raw.Entry.EndsWith(".csv", StringComparison.OrdinalIgnoreCase);
            if (vcax || csv)
            {
                // TraceProcessor summarises only the .irbd formats, so a .vcax or CSV summary is
                // kept by the engine while it runs.
                raw.Summary = engine.TraceSummary = new TraceSummaryStream { SummaryStep = SummaryStep };
            }

            var blockades = new List<Blockade>();
            engine.OnBlockadeEvent += blockades.Add;
            double rmsSum = 0;
            engine.OnProcessedData += data =>
            {
                foreach (var record in data)
                {
                    rmsSum += record.EdrRMS;
                }
            };
            engine.Start();

            var stats = new BlockadeStats
            {
                BsMinBias = double.MaxValue,
                BsMaxBias = double.MinValue,
                BsMinDeltaX = double.MaxValue,
                BsMaxDeltaX = double.MinValue
            };
            int count = 0;
            double signalSum = 0;

            var recorder = vcax || csv ? null : new EnigmaDataStreamRecorder();
            var reader = vcax ? new DataReader(raw.TempFile) : null;
            var rows = csv ? ReadCsv(raw.TempFile).GetEnumerator() : null;
            try
            {
                // An .irbd length is an upper bound for the newest format, which is enough for
                // progress.
                int total = vcax ? reader.Data.Length : recorder?.Length(raw.TempFile) ?? 0;
                recorder?.PlayBack(raw.TempFile);

                EnigmaDataRecord edr;
                while ((edr = vcax ? reader.NextReading() : csv ? (rows.MoveNext() ? rows.Current : null) : recorder.NextReading()) != null)
                {
                    if (count == 0)
                    {
                        stats.BsStartTime = edr.EdrTime;
                    }
                    stats.BsEndTime = edr.EdrTime;
                    stats.BsMinBias = Math.Min(stats.BsMinBias, edr.EdrBias);
                    stats.BsMaxBias = Math.Max(stats.BsMaxBias, edr.EdrBias);
                    stats.BsMinDeltaX = Math.Min(stats.BsMinDeltaX, edr.EdrDeltaX);
                    stats.BsMaxDeltaX = Math.Max(stats.BsMaxDeltaX, edr.EdrDeltaX);
                    signalSum += edr.EdrSignal;

                    count++;
                    var packet = count % PacketSize == 0 ? PacketState.End : PacketState.Middle;
                    stream.Add(count == 1, edr.EdrBias, edr.EdrDeltaX, edr.EdrTime, edr.EdrSignal, edr.EdrPressure, 0, 0, packet);

                    if (total > 0 && count % (PacketSize * 100) == 0)
                    {
                        Report(progressFrom + (progressTo - progressFrom) * Math.Min(count, total) / total, "Processing " + name);
                    }
                }

                // The last packet was not full, so it has not been through the engine yet.
                if (count % PacketSize != 0)
                {
                    engine.Process();
                }
            }
            finally
            {
                recorder?.CloseReader();
                reader?.Dispose();
            }

            if (count == 0)
            {
                throw new InvalidDataException("The raw file " + name + " holds no samples");
            }

            if (!settings.OutputVelocityData)
            {
                foreach (var blockade in blockades)
                {
                    blockade.Durations = null;
                }
            }

            stats.BsAverageTraceValue = signalSum / count;
            stats.BsAverageRMSValue = rmsSum / count;
            stats.BsMaxTraceValue = engine.MaxTraceValue;
            stats.BsMinTraceValue = engine.MinTraceValue;
            stats.BsMaxFittedValue = engine.MaxFittedValue;
            stats.BsMinFittedValue = engine.MinFittedValue;
            stats.BsMaxResidualValue = engine.MaxResidual;
            stats.BsMinResidualValue = engine.MinResidual;
            stats.BsMaxRMSValue = engine.MaxRMS;
            stats.BsMinRMSValue = engine.MinRMS;

            var sample = raw.Record;
            if (sample.SrGuid == Guid.Empty)
            {
                sample.SrGuid = Guid.NewGuid();
            }
            var label = string.IsNullOrEmpty(sample.SrSampleID) ? Path.GetFileNameWithoutExtension(name) : TextCoverter.MakeSafe(sample.SrSampleID);
            var eventRecord = new DetectedEventRecord
            {
                DeSampleRecord = sample,
                // Records are known by their sample's GUID, as when archives are converted.
                DeID = sample.SrGuid,
                DeData = blockades,
                DeFileName = archive,
                DeLabel = label,
                DeName = label,
                DeDescription = sample.SrNotes,
                DeStatistics = stats,
                DeUseVolumeForSize = useVolumeForSize,
                DeConcentration = double.NaN,
                DeConcentrationCalibrationFactor = double.NaN,
                DeSizeCalibrationFactor = double.NaN,
                // -1 asks the histograms for automatic bins.
                DeSizeHistogramBinSize = -1,
                DeDurationHistogramBinSize = -1,
                DeFwhmHistogramBinSize = -1,
                DeChargeHistogramBinSize = -1
            };

            var viewerRecord = new BlockadeViewerRecord
            {
                EventRecord = eventRecord,
                ArchiveFile = archive,
                OldArchiveFile = archive,
                // No histograms: the viewer builds them for a record that has none, as for a
                // record read from an archive.
                AnalysisModel = Serializer.DeepClone(settings)
            };
            viewerRecord.UpdateStats(calibrated, useVolumeForSize, _lsRate);

            Report(progressTo, string.Format("{0}: {1} blockades", name, blockades.Count));
            return viewerRecord;
        }

        /// <summary>
        /// The readings of a CSV trace: time, signal, bias and stretch from the columns its header
        /// names Time, Signal, Bias and DeltaX (as the main window's Open Raw checks it), numbers in
        /// the current culture.
        /// </summary>
        internal static IEnumerable<EnigmaDataRecord> ReadCsv(string file)
        {
            var rows = File.ReadAllLines(file).Select(line => line.Split(Token(file)[0])).ToList();
            var columns = new[] { "Time", "Signal", "Bias", "DeltaX" }.Select(name => Array.IndexOf(rows[0], name)).ToArray();
            return rows.Skip(1).Select(fields => new EnigmaDataRecord
            {
                EdrTime = Convert.ToDouble(fields[columns[0]]),
                EdrSignal = Convert.ToDouble(fields[columns[1]]),
                EdrBias = Convert.ToDouble(fields[columns[2]]),
                EdrDeltaX = Convert.ToDouble(fields[columns[3]])
            });
        }

        /// <summary>
        /// EmaAuto runs the EMA engine with the settings' window and RMS multiple, EmaThreshold the
        /// engine with a fixed multiple of six, and Experimental the engine comparing the positive
        /// and negative noise.
        /// </summary>
        private static AbstractBlockadeEngine CreateEngine(EnigmaDataStream stream, SettingsModel settings)
        {
            switch (settings.ModelType)
            {
                case ModelType.EmaThreshold:
                    return new EMAEngine4(stream, settings);
                case ModelType.Experimental:
                    return new EMAEngine3(stream, settings);
                default:
                    return new EMAEngine(stream, settings);
            }
        }

        /// <summary>
        /// Stores a summary of each trace beside the raw data for the trace plots: TraceProcessor
        /// summarises an .irbd from the archive, a .vcax or CSV summary was kept while it was
        /// processed.
        /// </summary>
        private static void SaveTraceSummaries(string archive, List<RawFile> rawFiles)
        {
            foreach (var raw in rawFiles.Where(raw => raw.Summary == null))
            {
                new TraceProcessor().GenerateTraceSummary(archive, raw.Entry, SummaryStep);
            }

            if (rawFiles.All(raw => raw.Summary == null))
            {
                return;
            }

            using (var storage = new SolFSStorage { FileName = archive, PageSize = 65536 })
            {
                storage.Open(StorageOpenMode.omOpenExisting);
                storage.ForceCreateDirectories(TraceSummaryDirectory);
                foreach (var raw in rawFiles.Where(raw => raw.Summary != null))
                {
                    var summary = Path.Combine(TraceSummaryDirectory, Path.GetFileNameWithoutExtension(raw.Entry) + ".summaryTrace");
                    using (var stream = new SolFSStream(storage, summary, true, true, true))
                    {
                        Serializer.Serialize(stream, raw.Summary);
                    }
                }
            }
        }

        /// <summary>
        /// Puts the records into the archive's group, each in place of the record of the same raw
        /// file (keeping its style and fractions) or added at the end, and saves the group.
        /// </summary>
        private static AnalysisGroup SaveGroup(string archive, List<BlockadeViewerRecord> records, bool calibrated)
        {
            using (var storage = new SolFSStorage { FileName = archive, PageSize = 65536 })
            {
                storage.Open(StorageOpenMode.omOpenExisting);

                AnalysisGroup group = null;
                if (storage.FileExists(GroupItem))
                {
                    using (var stream = new SolFSStream(storage, GroupItem, false, true))
                    {
                        group = Serializer.Deserialize<AnalysisGroup>(stream);
                    }
                }
                if (group == null)
                {
                    var name = Path.GetFileNameWithoutExtension(archive);
                    group = new AnalysisGroup { Label = name, Name = name, ID = Guid.NewGuid() };
                }
                if (group.Data == null)
                {
                    group.Data = new List<BlockadeViewerRecord>();
                }

                foreach (var record in records)
                {
                    var index = group.Data.FindIndex(old => SameRawFile(old, record));
                    if (index < 0)
                    {
                        group.Data.Add(record);
                        continue;
                    }

                    record.DataStyle = group.Data[index].DataStyle;
                    record.Fractions = group.Data[index].Fractions;
                    if (record.Fractions != null)
                    {
                        foreach (var fraction in record.Fractions)
                        {
                            fraction.Update(record, calibrated);
                        }
                    }
                    group.Data[index] = record;
                }

                group.FileName = group.OldGroup = archive;
                foreach (var record in group.Data)
                {
                    record.ArchiveFile = record.OldArchiveFile = archive;
                }

                if (storage.FileExists(GroupItem))
                {
                    storage.DeleteFile(GroupItem);
                }
                storage.ForceCreateDirectories(Path.GetDirectoryName(GroupItem));
                using (var stream = new SolFSStream(storage, GroupItem, true, false, true))
                {
                    Serializer.Serialize(stream, group);
                }
                return group;
            }
        }

        private static bool SameRawFile(BlockadeViewerRecord one, BlockadeViewerRecord two)
        {
            var rawOne = one?.EventRecord?.DeSampleRecord?.RawFile;
            var rawTwo = two.EventRecord.DeSampleRecord.RawFile;
            return rawOne != null && string.Equals(rawOne.Replace('\\', '/').Split('/').Last(), rawTwo.Replace('\\', '/').Split('/').Last(), StringComparison.OrdinalIgnoreCase);
        }

        private static void RemoveRawData(string archive, List<RawFile> rawFiles)
        {
            using (var storage = new SolFSStorage { FileName = archive, PageSize = 65536 })
            {
                storage.Open(StorageOpenMode.omOpenExisting);
                foreach (var raw in rawFiles.Where(raw => storage.FileExists(raw.Entry)))
                {
                    storage.DeleteFile(raw.Entry);
                }
            }
        }

        private void Report(int progress, string mssg)
        {
            OnProcessMessage?.Invoke(progress, mssg);
        }

        /// <summary>
        /// A raw file of the archive being processed: its entry, the temp copy it is read from,
        /// its details and, for a .vcax or CSV, the summary kept while it ran.
        /// </summary>
        private class RawFile
        {
            internal string Entry;
            internal string TempFile;
            internal SaveRecord Record;
            internal TraceSummaryStream Summary;
        }
        #endregion
    }
}
