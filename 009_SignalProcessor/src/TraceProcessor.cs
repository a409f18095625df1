/*
 * Turns raw trace files stored in a SolFS archive into TraceBlockData readings, either as an array
 * for display or as a TraceSummaryStream saved back into the archive. A binary file may open with
 * a 40-byte header whose text sets _binaryDataVersion; NextReading then parses one reading at a
 * time from _rawData at _readIndex in that version's layout. Large files are read in
 * 39,000,000-byte chunks, carrying a reading cut off at a chunk end over to the next chunk. Files
 * ending in .vcax or .csv go through ReadVcax instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ProtoBuf;

using SyvoVik;

namespace SignalProcessor
{
    /// <summary>
    /// One parsed reading; the ProtoMember tags identify its fields when protobuf-net serializes
    /// it, so they have to stay stable for data already saved.
    /// </summary>
    [ProtoContract]
    public class TraceBlockData
    {
        [ProtoMember(5)]
        public float Fitted { get; set; }

        [ProtoMember(15)]
        public float Signal { get; set; }

        /// <summary>
        /// Time in seconds; for version 5 files it is the sample counter times 2e-05.
        /// </summary>
        [ProtoMember(25)]
        public float Time { get; set; }
    }

    public class TraceProcessor
    {
        /// <summary>
        /// Attribute and flag values passed to SolFS FindFirstEx when locating the raw-data
        /// directory and a file inside it.
        /// </summary>
        private const int  SearchDirectory = 2;
        private const int  SearchFile      = 1;
        private const uint SearchFlags     = 1;

        /// <summary>
        /// Sample counter for version 5 readings; it is reset to uint.MaxValue before parsing so
        /// the first reading without a time stamp wraps it to 0 under C#'s default unchecked
        /// arithmetic.
        /// </summary>
        private uint _currentReadTimeIndex;
        /// <summary>
        /// Next free slot in _traceData while ProcessRawData stores readings.
        /// </summary>
        private int _dataIndex;
        /// <summary>
        /// Decoded header message, set by GetHeaderMessageObject when a message length is recorded
        /// and null otherwise.
        /// </summary>
        private SaveRecord       _headerMessage;
        /// <summary>
        /// Byte length of that message; ReadBinaryHeader takes it from the header for version 2 and
        /// sets 0 for versions 3 to 5, and readings start at byte 40 plus this length.
        /// </summary>
        private int              _headerMessageLength;

        /// <summary>
        /// Layout selector used by NextReading: 1 for files without a recognised header, otherwise
        /// 2 to 5 from the header text.
        /// </summary>
        private int _binaryDataVersion = 1;
        /// <summary>
        /// Bytes currently being parsed: a whole file, one full chunk, or the shorter last chunk.
        /// </summary>
        private byte[]           _rawData;
        /// <summary>
        /// Position in _rawData of the next unread byte; every Read helper advances it.
        /// </summary>
        private int              _readIndex;

        /// <summary>
        /// Result of ProcessRawData, sized by FileSize as an upper bound, so slots after the last
        /// stored reading stay null.
        /// </summary>
        private TraceBlockData[] _traceData;

        /// <summary>
        /// The SolFS registration key is set before any storage object is created by this instance.
        /// </summary>
        public TraceProcessor()
        {
            // set the registration key for SolFS
            SolFS.SolFSStorage.SetRegistrationKey(Archive.IDFS.SolKey);
        }

        /// <summary>
        /// Loads the trace summary data to disk for rendering
        /// </summary>
        /// <param name="archive"></param>
        /// <param name="rawFile"></param>
        public TraceSummaryStream GenerateTraceSummary(string archive, string rawFile, int summaryStep)
        {
            // Builds the summary by streaming the raw file through NextReading, then writes it to
            // the summary directory; returns null when the archive cannot be opened or anything
            // throws, and also null, without writing, when the raw-data directory or the file is
            // not found.
            try
            {
                TraceSummaryStream tss = null;

                SolFS.SolFSStorage.SetRegistrationKey(Archive.IDFS.SolKey);

                using(var storage = new SolFS.SolFSStorage())
                {
                    storage.FileName = archive;
                    // Every storage open in this class uses the same 65536-byte page size.
                    storage.PageSize = 65536;

                    try
                    {
                        storage.Open(SolFS.StorageOpenMode.somOpenExisting);
                    }
                    catch(SolFS.ESolFSError eCrap)
                    {
                        HandleError(eCrap);
                        return null;
                    }

                    var          rawDataPath = Archive.IDFS.RawDataDirectory;
                    var          srch        = new SolFS.StorageSearch();
                    // One StorageSearch is reused: first for the raw-data directory, then for the
                    // file, whose full path is then taken from srch.FullName.
                    if(storage.FindFirstEx(rawDataPath, SearchDirectory, ref srch, SearchFlags))
                    {
                        var fileName = rawFile;
                        if(storage.FindFirstEx(fileName, SearchFile, ref srch, SearchFlags))
                        {
                            tss = new TraceSummaryStream
                                      {SummaryStep = summaryStep};

                            // A .vcax or CSV record is summarised from its readings as the zoom
                            // trace reads them; with no fitted baseline, the summary shows none.
                            if (IsVcaxOrCsv(rawFile))
                            {
                                foreach (var tbd in ReadVcax(archive, rawFile))
                                {
                                    tss.Add(tbd.Time, tbd.Signal, tbd.Fitted, 0.0);
                                }
                                tss.Data?.ForEach(point => point.FittedMax = point.FittedMin = double.NaN);
                            }
                            else
                            using (var stream = new SolFS.SolFSStream(storage, srch.FullName, false, true, false, true, true, "", SolFS.SolFSEncryption.ecNoEncryption, 0))
                            {
                                // Parsing state is reset for this file before the first chunk: the
                                // stored-reading count and the time counter.
                                _dataIndex = 0;
                                var chunkSize = 39000000;
                                _rawData  = new byte[chunkSize];
                                var blockCount          = 0;
                                int dataRead            = 0;
                                _currentReadTimeIndex = uint.MaxValue;

                                // Bytes of an unfinished reading carried from the previous chunk;
                                // they sit at the front of _rawData and the next read fills the
                                // buffer after them.
                                var dataAvailable = 0;

                                while(dataRead < stream.Length)
                                {
                                    // When the remaining file bytes plus the carried bytes would
                                    // not fill a whole chunk, the buffer is remade at exactly that
                                    // size so parsing stops at the file end. Example: a
                                    // 100,000,000-byte file with 77,999,995 bytes read and 3
                                    // carried gives a last chunk of 22,000,008 bytes, of which
                                    // 22,000,005 are read.
                                    if(dataRead + chunkSize - dataAvailable > stream.Length)
                                    {
                                        chunkSize = (int) stream.Length - dataRead + dataAvailable;

                                        byte[] incompleteData = null;

                                        if(dataAvailable > 0)
                                        {
                                            incompleteData = new byte[dataAvailable];
                                            Array.Copy(_rawData, _readIndex, incompleteData, 0, dataAvailable);
                                        }

                                        _rawData = new byte[chunkSize];

                                        if((dataAvailable > 0) && (incompleteData != null) && (incompleteData.Length > 0))
                                        {
                                            Array.Copy(incompleteData, 0, _rawData, 0, dataAvailable);
                                        }
                                    }

                                    // dataRead advances by the count requested, and the loop ends
                                    // once it reaches the stream length.
                                    stream.Read(_rawData, dataAvailable, chunkSize - dataAvailable);
                                    dataRead += chunkSize - dataAvailable;
                                    // Parsing of each chunk starts at its first byte, which is the
                                    // carried tail when there is one.
                                    _readIndex = 0;

                                    // Only the first chunk holds the file header.
                                    if(blockCount == 0)
                                    {
                                        ReadBinaryHeader();
                                        // there is a binary header if this is a third gen trace set
                                        if(_binaryDataVersion > 1)
                                        {
                                            GetHeaderMessageObject();
                                            // Readings follow the 32-byte text and 8-byte version
                                            // field, plus the header message when there is one.
                                            _readIndex = 40 + _headerMessageLength;
                                        }
                                        else
                                        {
                                            _readIndex = 0;
                                        }
                                    }

                                    // NextReading returns null when fewer than 13 bytes remain or
                                    // a reading is cut off, leaving _readIndex at the first byte
                                    // of that reading.
                                    var tbd = NextReading();
                                    while(tbd != null)
                                    {
                                        tss.Add(tbd.Time, tbd.Signal, tbd.Fitted, 0.0);

                                        tbd = NextReading();
                                    }

                                    // Bytes from _readIndex on are moved to the front to be
                                    // completed by the next chunk; for example 5 unparsed bytes at
                                    // the end of a 39,000,000-byte chunk give dataAvailable 5, and
                                    // the next read of 38,999,995 bytes lands after them.
                                    if(_readIndex < _rawData.Length)
                                    {
                                        dataAvailable = _rawData.Length - _readIndex;
                                        Array.Copy(_rawData, _readIndex, _rawData, 0, dataAvailable);
                                    }
                                    else
                                    {
                                        // The chunk ended exactly on a reading boundary, so
                                        // nothing is carried.
                                        dataAvailable = 0;
                                    }
                                    blockCount++;
                                }
                            }

                            // save our trace summary to disk
                            var summaryDirectory = Archive.IDFS.TraceSummaryDirectory;

                            // The summary directory is created on first use.
                            if(!storage.FindFirstEx(summaryDirectory, SearchDirectory, ref srch, SearchFlags))
                            {
                                storage.CreateDirectory(summaryDirectory);
                            }

                            fileName = Path.GetFileName(rawFile);
                            // The summary keeps the raw file's name with the extension changed to
                            // summaryTrace and is placed in the summary directory.
                            fileName = Path.ChangeExtension(fileName, "summaryTrace");
                            fileName = Path.Combine(summaryDirectory, fileName);

                            // An older summary of the same trace is deleted so the new file is
                            // created empty.
                            if(storage.FindFirstEx(fileName, SearchFile, ref srch, SearchFlags))
                            {
                                storage.DeleteFile(fileName);
                            }

                            using (var stream = new SolFS.SolFSStream(storage, fileName, true, true, true, true, true, "", SolFS.SolFSEncryption.ecNoEncryption, 0)) // create the new file
                            {
                                // The whole TraceSummaryStream is written in one protobuf-net
                                // call.
                                Serializer.Serialize(stream, tss);
                            }
                        }
                    }

                    // Releases the search handle whether or not the directory and file were found.
                    storage.FindClose(ref srch);
                }

                return tss;
            }
            catch(Exception eCrap)
            {
                // Any other failure also yields null, the same result as a missing file.
                HandleError(eCrap);
                return null;
            }
        }

        /// <summary>
        /// Synchronous load: reads the whole raw file into one buffer, then parses it in one pass;
        /// Process returns null when _rawData is null or empty.
        /// </summary>
        public TraceBlockData[] Load(string archive, string rawFile)
        {
            ReadRawData(archive, rawFile);
            return Process(_rawData);
        }

        /// <summary>
        /// Runs ProcessRawData on a pool thread while a modal progress window with its button
        /// hidden is shown over parent; ShowDialog blocks this thread, and the array returned is
        /// whatever the worker stored in _traceData.
        /// </summary>
        public TraceBlockData[] LoadData(System.Windows.Forms.IWin32Window parent, string archive, string rawFile)
        {
            var progress = new SyvoVik.aData.Dialogs.ProgressWindow();

            progress.ButtonVisible(false);
            progress.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;

            var args = new ProcessArgs
                           {ProgressDialog = progress, Archive = archive, RawFile = rawFile};

            System.Threading.ThreadPool.QueueUserWorkItem(ProcessRawData, args);

            progress.ShowDialog(parent);

            return _traceData;
        }

        /// <summary>
        /// Parses a buffer that holds a whole file: header first, then readings until NextReading
        /// returns null, so the bytes of a cut-off last reading are dropped.
        /// </summary>
        public TraceBlockData[] Process(byte[] rawData)
        {
            if((rawData == null) || (rawData.Length == 0))
            {
                return null;
            }

            // Resets the shared parsing state so each call starts at the buffer's first byte with
            // a fresh time counter.
            _currentReadTimeIndex = uint.MaxValue;
            _readIndex            = 0;
            _rawData              = rawData;
            ReadBinaryHeader();

            // there is a binary header if this is a third gen trace set
            if (_binaryDataVersion > 1)
            {
                GetHeaderMessageObject();
                _readIndex = 40 + _headerMessageLength;
            }
            else
            {
                _readIndex = 0;
            }

            var reading  = NextReading();
            var readings = new List<TraceBlockData>();
            while(reading != null)
            {
                readings.Add(reading);
                reading = NextReading();
            }

            return readings.ToArray();
        }

        /// <summary>
        /// Calculates the number of trace events from the byte stream
        /// </summary>
        /// <param name="archive"></param>
        /// <param name="rawFile"></param>
        /// <returns></returns>
        private int FileSize(string archive, string rawFile)
        {
            var traceEventCount = -1;

            using(var storage = new SolFS.SolFSStorage())
            {
                storage.FileName = archive;
                storage.PageSize = 65536;

                try
                {
                    storage.Open(SolFS.StorageOpenMode.somOpenExisting);
                }
                catch(Exception e)
                {
                    HandleError(e);
                    return traceEventCount;
                }

                var          rawDataPath = Archive.IDFS.RawDataDirectory;
                var          srch        = new SolFS.StorageSearch();
                if(storage.FindFirstEx(rawDataPath, SearchDirectory, ref srch, SearchFlags))
                {
                    var fileName = rawFile;
                    storage.FindFirst(fileName, SearchFile, ref srch);
                    if(!string.IsNullOrEmpty(fileName))
                    {
                        if(storage.FindFirstEx(fileName, SearchFile, ref srch, SearchFlags))
                        {
                            using (var stream = new SolFS.SolFSStream(storage, srch.FullName, false, true, false, true, true, "", SolFS.SolFSEncryption.ecNoEncryption, 0))
                            {
                                // there are 13 bytes to a reading and one to a timeout
                                // it is likely that there will be more timeouts than timeouts
                                // but it does not matter, as the array is only sparsely filled
                                traceEventCount = (int) Math.Floor(stream.Length/13.0);
                            }
                        }
                    }
                }

                storage.FindClose(ref srch);
            }

            return traceEventCount;
        }

        /// <summary>
        /// Create an object from a protobuf message object
        /// </summary>
        private void GetHeaderMessageObject()
        {
            // The message is read only for a version above 1 with a recorded length; it starts at
            // byte 40, and ReadBytes leaves _readIndex at 40 plus the length, the same position
            // the callers then assign.
            if((_binaryDataVersion > 1) && (_headerMessageLength > 0))
            {
                _readIndex = 40;
                var messageBytes = ReadBytes(_headerMessageLength);

                _headerMessage = EnigmaDataStreamRecorder.ByteArrayToMessage(messageBytes);
            }
            else
            {
                _headerMessage = null;
            }
        }

        /// <summary>
        /// stub for handline ultimate exceptions (that should not happen
        /// </summary>
        /// <param name="eCrap"></param>
        private void HandleError(SolFS.ESolFSError eCrap)
        {
        }

        /// <summary>
        /// stub for handling ultimate exceptions (that should not happen)
        /// </summary>
        /// <param name="eCrap"></param>
        private void HandleError(Exception eCrap)
        {
        }

        /// <summary>
        /// Parses one reading at _readIndex in the layout chosen by _binaryDataVersion and returns
        /// it, or returns null with _readIndex back at the reading's first byte when the bytes run
        /// out, so the caller can carry them into the next chunk.
        /// </summary>
        private TraceBlockData NextReading()
        {
            var startIndex = _readIndex;
            try
            {
                // At least 13 bytes are needed, the smallest reading size: with 100 bytes in the
                // buffer, a read index of 88 gives 88 > 87 and null.
                if (_readIndex > _rawData.Length - 13)
                {
                    return null;
                }

                TraceBlockData tbd;

                // check to see if this is fifth generation data
                if(_binaryDataVersion == 5)
                {
                    // Version 5 base record, 13 bytes: signal and fitted as 4-byte floats, a
                    // 4-byte float that is skipped, and a 1-byte point code whose flags say which
                    // optional 4-byte fields follow.
                    tbd = new TraceBlockData
                              {
                                  Signal = ReadSingle(),
                                  Fitted = ReadSingle()
                              };
                    ReadSingle();// bias current no longer exported because
                    // of the time stamps implementation

                    var pc = new EnigmaDataStreamRecorder.PointCode
                                 {
                                     Value = ReadByte()
                                 };

                    // if we have a PointCode.Local greater than 15, set this to zero (error)
                    if(pc.Value > 15)
                    {
                        pc.Value = 0;
                    }

                    // offset counts the bytes consumed so far for this reading, so a cut-off
                    // optional field can rewind to its start. Example: with the bias and time
                    // flags set, 17 bytes have been read when the time field is checked, and a
                    // shortfall rewinds 17.
                    var offset = 13;

                    if(pc.BiasChange)
                    {
                        // check to make sure we have enough bytes to read a full item for pressure
                        if(_readIndex > _rawData.Length - 4)
                        {
                            // if not, increment the readIndex back the number of bytes read
                            // from this iteration of the convertToTbd (so, it should read these
                            // in on the next time through
                            _readIndex -= offset;
                            return null;
                        }

                        // The bias, delta X and pressure values are read only to step past them;
                        // none is kept.
                        ReadSingle();
                        offset += 4;
                    }

                    if(pc.DeltaXChange)
                    {
                        if(_readIndex > _rawData.Length - 4)
                        {
                            _readIndex -= offset;
                            return null;
                        }
                        ReadSingle();
                        offset += 4;
                    }

                    if(pc.PressureChange)
                    {
                        if(_readIndex > _rawData.Length - 4)
                        {
                            _readIndex -= offset;
                            return null;
                        }
                        ReadSingle();
                        offset += 4;
                    }

                    if(pc.TimeChange)
                    {
                        if(_readIndex > _rawData.Length - 4)
                        {
                            _readIndex -= offset;
                            return null;
                        }

                        // An explicit time stamp replaces the running sample counter.
                        var tmpTime = ReadUInt32();

                        _currentReadTimeIndex = tmpTime;
                    }
                    else
                    {
                        // Without a time stamp the counter moves on by one sample; from
                        // uint.MaxValue the first step gives 0.
                        _currentReadTimeIndex++;
                    }

                    // Each counter step is 2e-05 s, so a counter of 50,000 gives a time of 1.0 s.
                    tbd.Time = _currentReadTimeIndex*2e-05f;

                    if(tbd.Time < 0) tbd.Time = 0;
                }
                else
                {
                    // Versions 1 to 4 store 8-byte doubles: time and signal, two skipped values,
                    // one more skipped value from version 2, fitted plus one skipped from version
                    // 3, and one more skipped from version 4, so records are 32, 40, 56 and 64
                    // bytes.
                    tbd = new TraceBlockData
                              {
                                  Time   = (float)ReadDouble(),
                                  Signal = (float)ReadDouble()
                              };
                    ReadDouble();
                    ReadDouble();

                    if(_binaryDataVersion > 1)
                    {
                        ReadDouble(); // this is the 2.0xx belvoNia_APS software - is bias change, and not fitted baseline
                    }

                    if(_binaryDataVersion > 2)
                    {
                        // Fitted stays at the float default of 0 for versions 1 and 2.
                        tbd.Fitted = (float)ReadDouble();
                        ReadDouble();
                    }

                    if(_binaryDataVersion > 3)
                    {
                        ReadDouble();
                    }
                }

                return tbd;
            }
            catch(Exception ex)
            {
                // A read past the end of _rawData throws in ReadBytes; rewinding to startIndex
                // leaves the partial reading to be carried over, just as the explicit length
                // checks do.
                Console.WriteLine(ex.Message);
                _readIndex = startIndex;
                return null;
            }
        }

        /// <summary>
        /// Thread-pool entry for LoadData: unpacks ProcessArgs, sets up the progress window in
        /// marquee mode, then runs the load; errors are swallowed, and End is called on the
        /// progress window whenever one was taken from the arguments.
        /// </summary>
        private void ProcessRawData(object args)
        {
            string archive;
            string rawFile;

            SyvoVik.aData.Dialogs.ProgressWindow progress = null;

            try
            {
                if(args is ProcessArgs processArgs)
                {
                    progress = processArgs.ProgressDialog;
                    archive     = processArgs.Archive;
                    rawFile     = processArgs.RawFile;
                }
                else
                {
                    // Wrong argument type: progress is still null, so the finally block does
                    // nothing.
                    return;
                }

                if((string.IsNullOrEmpty(archive)) || (!File.Exists(archive)))
                {
                    // A missing archive ends the work with _traceData left as it was.
                    return;
                }

                progress.Begin();
                progress.SetText("Loading Data");
                progress.SetTitle("Trace Plot");
                progress.SetMarquee(true);

                ProcessRawData(archive, rawFile);
            }
            catch(Exception eCrap)
            {
                HandleError(eCrap);
                // The exception is not thrown again, as nothing on this pool thread would catch
                // it.
            }
            finally
            {
                progress?.End();
            }
        }

        /// <summary>
        /// Fills _traceData from the raw file chunk by chunk, the same way GenerateTraceSummary
        /// builds its summary, except that readings go into the array; errors are passed to
        /// HandleError and rethrown.
        /// </summary>
        private void ProcessRawData(string archive, string rawFile)
        {
            try
            {
                // ensure max memory situation here
                GC.Collect();

                if(string.IsNullOrEmpty(archive) || !File.Exists(archive))
                {
                    return;
                }

                // CSV and .vcax files are loaded whole by ReadVcax, so no array is sized by
                // FileSize for them.
                if (IsVcaxOrCsv(rawFile))
                {
                    _traceData = ReadVcax(archive, rawFile);
                    return;
                }

                // in the 5th generation trace, a trace point object takes at least 13 bytes, so the
                // number of points is at most the file length divided by 13.  The raw file is
                // processed in blocks of 39MB.
                _traceData = new TraceBlockData[FileSize(archive, rawFile)];

                using(var storage = new SolFS.SolFSStorage())
                {
                    storage.FileName = archive;
                    storage.PageSize = 65536;

                    try
                    {
                        storage.Open(SolFS.StorageOpenMode.somOpenExisting);
                    }
                    catch(Exception e)
                    {
                        HandleError(e);
                        return;
                    }

                    var          rawDataPath = Archive.IDFS.RawDataDirectory;
                    var          srch        = new SolFS.StorageSearch();
                    if(storage.FindFirstEx(rawDataPath, SearchDirectory, ref srch, SearchFlags))
                    {
                        var fileName = rawFile;
                        storage.FindFirst(fileName, SearchFile, ref srch);
                        if(!string.IsNullOrEmpty(fileName))
                        {
                            if(storage.FindFirstEx(fileName, SearchFile, ref srch, SearchFlags))
                            {
                                using (var stream = new SolFS.SolFSStream(storage, srch.FullName, false, true, false, true, true, "", SolFS.SolFSEncryption.ecNoEncryption, 0))
                                {
                                    _dataIndex = 0;
                                    int chunkSize = 39000000;
                                    _rawData                  = new byte[chunkSize];
                                    var blockCount   = 0;
                                    var dataRead     = 0;
                                    _currentReadTimeIndex = uint.MaxValue;

                                    var dataAvailable = 0;

                                    while(dataRead < stream.Length)
                                    {
                                        // The leftover tail was already moved to the front of
                                        // _rawData; it is copied into the buffer made anew here
                                        // for the last chunk.
                                        if(dataRead + chunkSize - dataAvailable > stream.Length)
                                        {
                                            chunkSize = (int) stream.Length - dataRead + dataAvailable;
                                            var carried = new byte[dataAvailable];
                                            Array.Copy(_rawData, 0, carried, 0, dataAvailable);
                                            _rawData  = new byte[chunkSize];
                                            Array.Copy(carried, 0, _rawData, 0, dataAvailable);
                                        }

                                        stream.Read(_rawData, dataAvailable, chunkSize - dataAvailable);
                                        dataRead += chunkSize - dataAvailable;
                                        _readIndex = 0;

                                        if(blockCount == 0)
                                        {
                                            ReadBinaryHeader();
                                            if(_binaryDataVersion > 1)
                                            {
                                                GetHeaderMessageObject();
                                                _readIndex = 40 + _headerMessageLength;
                                            }
                                            else
                                            {
                                                _readIndex = 0;
                                            }
                                        }

                                        var tbd = NextReading();
                                        while(tbd != null)
                                        {
                                            // Readings fill the array in order; since every
                                            // reading and the header consume at least 13 bytes,
                                            // _dataIndex stays within the FileSize bound.
                                            _traceData[_dataIndex++] = tbd;

                                            tbd = NextReading();
                                        }

                                        if(_readIndex < _rawData.Length)
                                        {
                                            dataAvailable = _rawData.Length - _readIndex;
                                            Array.Copy(_rawData, _readIndex, _rawData, 0, dataAvailable);
                                        }
                                        else
                                        {
                                            dataAvailable = 0;
                                        }
                                        blockCount++;
                                    }
                                }
                            }
                        }
                    }

                    storage.FindClose(ref srch);
                }
            }
            catch(Exception excpt)
            {
                HandleError(excpt);
                // Rethrown to the object overload, which catches it.
                throw;
            }
        }

        private static bool IsVcaxOrCsv(string rawFile)
        {
            // The extension test ignores case; a null name matches neither.
            return rawFile != null && (rawFile.EndsWith(".vcax", StringComparison.OrdinalIgnoreCase) || rawFile.EndsWith(".csv", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// A .vcax recording (VCA amplifier) is read through DataReader from a temporary copy, a
        /// CSV trace as FileProcessor reads it; they hold the signal only, so no fitted baseline is
        /// given (NaN).
        /// </summary>
        private static TraceBlockData[] ReadVcax(string archive, string rawFile)
        {
            // The temporary copy keeps the source extension so the CSV test below still works on
            // it, and the GUID keeps copies apart.
            var copy = Path.Combine(FileProcessor.GetTempDirectory(), Guid.NewGuid() + Path.GetExtension(rawFile));
            try
            {
                using (var storage = new SolFS.SolFSStorage { FileName = archive, PageSize = 65536 })
                {
                    storage.Open(SolFS.StorageOpenMode.somOpenExisting);
                    // The file is opened by rawFile as given, not through a search of the raw-data
                    // directory as in the binary readers.
                    using (var source = new SolFS.SolFSStream(storage, rawFile, false, true))
                    using (var target = File.Create(copy))
                    {
                        source.CopyTo(target);
                    }
                }
                var readings = new List<TraceBlockData>();
                var csv = copy.EndsWith(".csv", StringComparison.OrdinalIgnoreCase);
                // For CSV the reader is null, which using allows; rows then supplies the records
                // instead.
                using (var reader = csv ? null : new IO.DataReader(copy))
                {
                    var rows = csv ? FileProcessor.ReadCsv(copy).GetEnumerator() : null;
                    EnigmaDataRecord edr;
                    // Each pass takes the next record from the CSV rows or from DataReader,
                    // stopping at the first null.
                    while ((edr = csv ? (rows.MoveNext() ? rows.Current : null) : reader.NextReading()) != null)
                    {
                        readings.Add(new TraceBlockData { Time = (float)edr.EdrTime, Signal = (float)edr.EdrSignal, Fitted = float.NaN });
                    }
                }
                return readings.ToArray();
            }
            finally
            {
                // The temporary copy is removed whether reading succeeded or threw; exceptions are
                // not caught here.
                File.Delete(copy);
            }
        }

        #region Support Read Functions

        /// <summary>
        /// Reads 40 bytes from _readIndex, 32 of text and 8 of version data, and sets
        /// _binaryDataVersion and _headerMessageLength from them; returns the header text, or an
        /// empty string when there is no data or no recognised header.
        /// </summary>
        private string ReadBinaryHeader()
        {
            if (_rawData != null)
            {
                var hdrBuf     = ReadBytes(32);
                var versionBuf = ReadBytes(8); // container for both header versions

                var msgLengthBuf = new byte[4];
                var dateBuf      = new byte[4];

                var i = 0;

                // The 8 version bytes are split alternately: even positions b0, b2, b4, b6 go to
                // dateBuf and odd positions b1, b3, b5, b7 to msgLengthBuf, whose four bytes
                // become the message length.
                for(var j = 0; j < versionBuf.Length; j++)
                {
                    // this is a poor man's solution to a very complicated way of
                    // converting int8's to int4's a cutom convert to 32 bit integers
                    // function was used in the original code.  Why this can't just
                    // be a simple type cast, I don't know.  Maybe it's an image alignment
                    // thing.  Anyway, this works (not sure if it works on all Intel image
                    // alignments)
                    if(j%2 == 0)
                        dateBuf[i] = versionBuf[j];

                    else
                        msgLengthBuf[i++] = versionBuf[j];
                }

                // All 40 bytes are decoded as ASCII for the prefix, version and date checks.
                var hdrStr = Encoding.ASCII.GetString(hdrBuf) + Encoding.ASCII.GetString(versionBuf);

                var isRawTraceHeader = hdrStr.StartsWith("Belvonia_RawDataFileVer_");

                if(!isRawTraceHeader)
                {
                    // Without the prefix the file is treated as headerless version 1 and parsed
                    // from byte 0.
                    _binaryDataVersion = 1;
                    _readIndex            = 0;
                    return "";
                }

                var version = EnigmaDataStreamRecorder.GetHeaderVersion(hdrStr);
                var date    = EnigmaDataStreamRecorder.GetHeaderDate(hdrStr);

                // check for second generation trace
                if((version == 2) && (date == "20120110"))
                {
                    // Only these version and date pairs are accepted; version 2 takes its message
                    // length from the odd version bytes in BitConverter's machine byte order,
                    // while the others have no message.
                    _binaryDataVersion   = 2;
                    _headerMessageLength = BitConverter.ToInt32(msgLengthBuf, 0);

                }
                // third generation trace
                else if((version == 3) && (date == "20150504"))
                {
                    _binaryDataVersion   = 3;
                    _headerMessageLength = 0;

                }
                // fourth generation trace
                else if((version == 4) && (date == "20150512"))
                {
                    _binaryDataVersion   = 4;
                    _headerMessageLength = 0;

                }
                // this is the 5 and 6th generation trace files
                else if((version == 5) && (date == "20151012"))
                {
                    _binaryDataVersion   = 5;
                    _headerMessageLength = 0;
                }
                return hdrStr;
            }
            return "";
        }

        private byte ReadByte()
        {
            return ReadBytes(1)[0];
        }

        /// <summary>
        /// Copies count bytes and only then advances _readIndex, so when Array.Copy throws past the
        /// end the index is unchanged, which NextReading relies on.
        /// </summary>
        private byte[] ReadBytes(int count)
        {
            var result = new byte[count];

            Array.Copy(_rawData, _readIndex, result, 0, count);

            _readIndex += count;

            return result;
        }

        private double ReadDouble()
        {
            // BitConverter uses the machine's byte order.
            return BitConverter.ToDouble(ReadBytes(8), 0);
        }

        /// <summary>
        /// Reads the whole raw file into a single array sized to the stream length; an open failure
        /// leaves _rawData as it was, and other errors are rethrown.
        /// </summary>
        private void ReadRawData(string archive, string rawFile)
        {
            try
            {
                if((string.IsNullOrEmpty(archive)) || (!File.Exists(archive)))
                {
                    return;
                }

                using(var storage = new SolFS.SolFSStorage())
                {
                    storage.FileName = archive;
                    storage.PageSize = 65536;

                    try
                    {
                        storage.Open(SolFS.StorageOpenMode.somOpenExisting);
                    }
                    catch(Exception e)
                    {
                        HandleError(e);
                        return;
                    }

                    var          rawDataPath = Archive.IDFS.RawDataDirectory;
                    var          srch        = new SolFS.StorageSearch();
                    if(storage.FindFirstEx(rawDataPath, SearchDirectory, ref srch, SearchFlags))
                    {
                        var fileName = rawFile;
                        storage.FindFirst(fileName, SearchFile, ref srch);
                        if(!string.IsNullOrEmpty(fileName))
                        {
                            if(storage.FindFirstEx(fileName, SearchFile, ref srch, SearchFlags))
                            {
                                using (var stream = new SolFS.SolFSStream(storage, srch.FullName, false, true, false, true, true, "", SolFS.SolFSEncryption.ecNoEncryption, 0))
                                {
                                    _rawData = new byte[stream.Length];
                                    stream.Read(_rawData, 0, (int) stream.Length);
                                }
                            }
                        }
                    }

                    storage.FindClose(ref srch);
                }
            }
            catch(Exception eCrap)
            {
                HandleError(eCrap);
                throw;
            }
        }

        private float ReadSingle()
        {
            return BitConverter.ToSingle(ReadBytes(4), 0);
        }

        private uint ReadUInt32()
        {
            var b = ReadBytes(4);
            // Assembles a little-endian value whatever the machine order: bytes 0x10, 0x27, 0, 0
            // give 10000.
            return (uint) (b[0] | (b[1] << 8) | (b[2] << 16) | (b[3] << 24));
        }
        #endregion

        #region Needed classes for storage management
        /// <summary>
        /// Carries the archive, the file name and the progress window from LoadData to the pool
        /// thread.
        /// </summary>
        private class ProcessArgs
        {
            internal string Archive { get; set; }
            internal SyvoVik.aData.Dialogs.ProgressWindow ProgressDialog { get; set; }
            internal string RawFile { get; set; }
        }
        #endregion
    }
}
