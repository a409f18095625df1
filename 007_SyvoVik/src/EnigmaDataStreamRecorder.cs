/*
 * Records measurement records to a compact binary raw-data format, plays such data back, and
 * converts it to CSV or re-encoded binary. Writing begins with Start, which writes a 40-byte
 * header. Write then drains the attached stream's pending records through WriteDataPoint, which
 * stores only the bias, delta X, pressure and time index values that changed, and Stop ends the
 * recording. Reading begins with PlayBack, which detects the format version from the header and
 * positions at the first record; NextReading then decodes one record per call. The Output methods
 * read with this instance and write through a second instance.
 */
using System;
using System.Text;
using System.IO;
using System.Threading;
using SyvoVik.aData.Streams;
using System.Security.Cryptography;
using ProtoBuf;

namespace SyvoVik
{
    /// <summary>
    /// An instance holds a reading state (PlayBack, NextReading, MoveReaderTo) and a writing state
    /// (Start or StartCSV, then Write or WriteDataPoint, then Stop); the conversion methods use
    /// this instance only for reading and a freshly built one for writing.
    /// </summary>
    public class EnigmaDataStreamRecorder : DataStreamRecorder<EnigmaDataRecord>
    {
        #region fields
        #region constants
        /// <summary>
        /// Readers treat this as a 24-character prefix, a 4-digit version at offset 24 and an
        /// 8-character field at offset 28, and that field must equal the value ReadBinaryHeader
        /// expects for the version.
        /// </summary>
        private const string DataFormatVersion = "Belvonia_RawDataFileVer_00052015101200000000";
        #endregion

        #region runtime fields
        /// <summary>
        /// Selects the record layout when reading. Version 1 means no recognised header and 32-byte
        /// records from offset 0; versions 2 to 4 use fixed-size double records; version 5 is the
        /// variable-length float encoding that WriteDataPoint produces.
        /// </summary>
        private int _binaryDataVersion = 1;
        private StreamReader _input;
        private Boolean _rawDataInput = false;  //true when playing back binary raw data, false when reading csv text lines

        /// <summary>
        /// Shared by PlayBack, NextReading, MoveReaderTo and Length; Length refuses to run while it
        /// is non-null, and a binary read error in NextReading closes it and sets it to null.
        /// </summary>
        private BinaryReader _reader;
        private char _token;                    //character used in csv file as the variable delimiter

        private SaveRecord _headerMessage;      //used when binary reading v2 onwards is in place. this is a message class contains the header of the rawdata binary file
        private Int32 _headerMessageLength;     //used when binary reading v2 onwards is in place. the length of the message so it can be properly deserialized

        /// <summary>
        /// Created by Start and cleared by Stop; Resume only restarts recording while it is
        /// non-null.
        /// </summary>
        private BinaryWriter _br;
        private StreamWriter _output;            //output stream used in csv export
        /// <summary>
        /// Set by Start(Stream) so that Stop neither flushes nor closes the writer over a stream
        /// the caller supplied.
        /// </summary>
        private Boolean _usingExternalStream;
        /// <summary>
        /// Created signaled; Write sets it while draining pending records and resets it once the
        /// loop ends.
        /// </summary>
        private ManualResetEvent _writeHandle;

        /// <summary>
        /// Last bias, delta X, pressure and time index decoded from a version 5 stream. A record
        /// whose flag byte omits a value reuses the one stored here, and an omitted time index is
        /// advanced by one.
        /// </summary>
        private Double _currentReadBias;
        private Double _currentReadDeltaX;
        private Double _currentReadPressure;
        private UInt32 _currentReadTimeIndex;

        /// <summary>
        /// Last values written by WriteDataPoint. Start seeds them with double.MinValue and
        /// uint.MaxValue, so the first record stores bias, delta X and pressure, and a first
        /// relative time index of 0 matches the wrapped counter without being stored.
        /// </summary>
        private Double _currentWriteBias;
        private Double _currentWriteDeltaX;
        private Double _currentWritePressure;
        private UInt32 _currentWriteTimeIndex;

        //read and write values used to determine if a value has changed and so needs recording in the binary.
        //these variables are used across multiple records so that bias, delta x, pressure and time index
        //are only stored when they change, giving a compact rawdata file that still allows
        //seeking to specific points in the file without unzipping.

        private UInt32 StartTimeIndex;                 //used in zeroTime such that the index in Irbd is always offset by this value

        /// <summary>
        /// A single flag object reused by every WriteDataPoint call and cleared before each record.
        /// </summary>
        private PointCode _pcode;
        #endregion

        #region public fields
        /// <summary>
        /// When true, the constructors' default, Start writes the 40-byte header and resets the
        /// write-state values; when false the output begins directly with records.
        /// </summary>
        public Boolean SecondGenRawData { get; set; }
        public Boolean ZeroTime { get; set; }              //setting this to true changes the recording method to offset timestamp on all data by the value on StartTime
        #endregion

        #region private fields
        private Boolean Resuming { get; set; }       //state to determine if resuming or not, used to calcuating a start time for the recording
        private Double StartTime { get; set; }       //determines starting time where logging is continuing from a previous set
        private bool ZeroTimeSet { get; set; }       //controls setting of the zeroTimeIndex in Record() controlled method
        #endregion
        #endregion

        #region constructors

        /// <summary>
        /// construct a new EnigmaDataStreamRecorder
        /// </summary>
        /// <param name="Stream">EnigmaDataStream that has a DataHarvester refilling the DataToRecord list</param>
        public EnigmaDataStreamRecorder(EnigmaDataStream Stream)
            : base(Stream)
        {
            ZeroTime = false;
            ZeroTimeSet = false;
            StartTime = 0;
            Resuming = false;
            SecondGenRawData = true;

            // Starts signaled, so it is set until the first Write completes.
            _writeHandle = new ManualResetEvent(true);
        }

        public EnigmaDataStreamRecorder()
        {
            ZeroTime = false;
            ZeroTimeSet = false;
            StartTime = 0;
            Resuming = false;
            SecondGenRawData = true;

            _writeHandle = new ManualResetEvent(true);
        }
        #endregion

        #region static methods
        /// <summary>
        /// Copies the bytes into a memory stream and deserializes a SaveRecord with protobuf-net.
        /// Any failure, including a null array, prints the stack trace to the console and returns
        /// null.
        /// </summary>
        public static SaveRecord ByteArrayToMessage(byte[] arrBytes)
        {
            try
            {
                using (var memStream = new MemoryStream())
                {
                    memStream.Write(arrBytes, 0, arrBytes.Length);
                    memStream.Seek(0, SeekOrigin.Begin);
                    return Serializer.Deserialize<SaveRecord>(memStream);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Returns the eight characters at offsets 28 to 35, which ReadBinaryHeader compares with
        /// the value each version expects. The header must be at least 36 characters long, or
        /// Substring throws.
        /// </summary>
        public static string GetHeaderDate(string header)
        {
            return header.Substring(28, 8);
        }

        /// <summary>
        /// Reads the protobuf header message stored right after the 40-byte header, using the
        /// length ReadBinaryHeader found. Version 1 or a zero length sets the message to null
        /// instead. The reader is left just past the message.
        /// </summary>
        private void GetHeaderMessageObject()
        {
            if (_binaryDataVersion > 1 && _headerMessageLength > 0)
            {
                _reader.BaseStream.Seek(40, SeekOrigin.Begin);
                var tmp = _reader.ReadBytes(_headerMessageLength);
                _headerMessage = ByteArrayToMessage(tmp);
            }
            else
            {
                _headerMessage = null;
            }
        }

        /// <summary>
        /// Parses the four characters at offset 24 as an integer; a non-numeric field or a value
        /// below 1 yields 1. Substring sits outside the try, so a header shorter than 28 characters
        /// throws. Example: a field of "0003" yields 3.
        /// </summary>
        public static int GetHeaderVersion(string header)
        {
            string ver = header.Substring(24, 4);
            int ret;
            try
            {
                ret = Convert.ToInt32(ver);
                if (ret < 1)
                    ret = 1;
            }
            catch
            {
                ret = 1;
            }
            return ret;
        }
        #endregion

        #region methods
        /// <summary>
        /// Estimates the record count by opening its own reader, reading the header, then closing
        /// and clearing that reader. It returns -1 if a reader is already open, on any error, or
        /// for an unknown version. Example: a version 3 file of 100000 bytes gives (100000 − 40) /
        /// 56 = 1785. Version 5 records vary in size, so dividing by the 13-byte minimum gives an
        /// upper bound.
        /// </summary>
        public int Length(string file)
        {
            try
            {
                if (_reader != null) return -1;
                if (_reader == null) _reader = new BinaryReader(File.OpenRead(file));
                var l = (int)_reader.BaseStream.Length;
                ReadBinaryHeader();
                _reader.Close();
                _reader = null;
                int tblock;
                if (_binaryDataVersion == 1)
                {
                    tblock = 32;
                    return l / tblock;
                }
                else if (_binaryDataVersion == 2)
                {
                    tblock = 40;
                    return (l - (40 + _headerMessageLength)) / tblock;
                }
                else if (_binaryDataVersion == 3)
                {
                    tblock = 56;
                    return (l - (40 + _headerMessageLength)) / tblock;
                }
                else if (_binaryDataVersion == 4)
                {
                    tblock = 64;
                    return (l - (40 + _headerMessageLength)) / tblock;
                }
                else if (_binaryDataVersion == 5)
                {
                    tblock = 13;    //minimum size is 4+4+4+1
                    return (l - (40 + _headerMessageLength)) / tblock;
                }
                else
                {
                    return -1;
                }
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Does the same computation over a SolFS stream, but handles only versions 1 to 4 and
        /// leaves the reader open afterwards, so another Length call returns -1 until CloseReader
        /// runs.
        /// </summary>
        public int Length(SolFS.SolFSStream stream)
        {
            try
            {
                if (_reader != null) return -1;
                if (_reader == null) _reader = new BinaryReader(stream);
                var l = (int)_reader.BaseStream.Length;
                ReadBinaryHeader();
                int tblock;
                if (_binaryDataVersion == 1)
                {
                    tblock = 32;
                    return l / tblock;
                }
                else if (_binaryDataVersion == 2)
                {
                    tblock = 40;
                    return (l - (40 + _headerMessageLength)) / tblock;
                }
                else if (_binaryDataVersion == 3)
                {
                    tblock = 56;
                    return (l - (40 + _headerMessageLength)) / tblock;
                }
                else if (_binaryDataVersion == 4)
                {
                    tblock = 64;
                    return (l - (40 + _headerMessageLength)) / tblock;
                }
                else
                {
                    return -1;
                }
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Serializes the record with protobuf-net into a new array; a null record returns null.
        /// </summary>
        public byte[] MessageToByteArray(SaveRecord obj)
        {
            if (obj == null)
                return null;
            using (var memStream = new MemoryStream())
            {
                Serializer.Serialize<SaveRecord>(memStream, obj);
                return memStream.ToArray();
            }
        }

        /// <summary>
        /// read the next line in the file and convert it to an EnigmaDataRecord
        /// </summary>
        /// <returns></returns>
        public EnigmaDataRecord NextReading()
        {
            // Returns one record per call, or null at end of input, on a read error, or when no
            // reader or input is open. A binary read error also closes and clears the reader, so
            // every later call returns null.
            if (_rawDataInput)
            {
                if (_reader != null)
                {
                    try
                    {
                        EnigmaDataRecord edr;
                        // This version 5 layout mirrors WriteDataPoint: three floats (signal,
                        // fitted, RMS), the flag byte, then only the flagged bias, delta X and
                        // pressure floats and the uint time index, in that order.
                        if (_binaryDataVersion == 5)
                        {
                            edr = new EnigmaDataRecord()
                            {
                                EdrSignal = _reader.ReadSingle(),
                                EdrFitted = _reader.ReadSingle(),
                                EdrRMS = _reader.ReadSingle()
                            };
                            var pc = new PointCode() { Value = _reader.ReadByte() };
                            if (pc.BiasChange)
                                edr.EdrBias = _currentReadBias = (double)_reader.ReadSingle();
                            else
                                edr.EdrBias = _currentReadBias;
                            if (pc.DeltaXChange)
                                edr.EdrDeltaX = _currentReadDeltaX = (double)_reader.ReadSingle();
                            else
                                edr.EdrDeltaX = _currentReadDeltaX;
                            if (pc.PressureChange)
                                edr.EdrPressure = _currentReadPressure = (double)_reader.ReadSingle();
                            else
                                edr.EdrPressure = _currentReadPressure;
                            // An unflagged time index is the previous one plus one, and PlayBack
                            // starts it at uint.MaxValue so that the first unflagged record wraps
                            // to 0. Example: a stored 100 followed by two unflagged records gives
                            // 101 and 102.
                            if (pc.TimeChange)
                                _currentReadTimeIndex = _reader.ReadUInt32();
                            else _currentReadTimeIndex++;
                            edr.EdrIndex = (int)_currentReadTimeIndex;
                            // Time is derived from the index at 2e-05 per step; for example, index
                            // 50000 gives 1.0.
                            edr.EdrTime = edr.EdrIndex * 2e-05;
                        }
                        else
                        {
                            // Versions 1 to 4 store doubles: time, signal, bias and delta X, then
                            // pressure from version 2, fitted and RMS from version 3, and
                            // comparison RMS from version 4. That gives 32, 40, 56 and 64 bytes
                            // per record. EdrIndex is not set on this path.
                            edr = new EnigmaDataRecord()
                            {
                                EdrTime = _reader.ReadDouble(),
                                EdrSignal = _reader.ReadDouble(),
                                EdrBias = _reader.ReadDouble(),
                                EdrDeltaX = _reader.ReadDouble()
                            };
                            if (_binaryDataVersion > 1)
                            {
                                edr.EdrPressure = _reader.ReadDouble();
                            }
                            if (_binaryDataVersion > 2)
                            {
                                edr.EdrFitted = _reader.ReadDouble();
                                edr.EdrRMS = _reader.ReadDouble();
                            }
                            if (_binaryDataVersion > 3)
                            {
                                edr.EdrComparisonRMS = _reader.ReadDouble();
                            }
                        }

                        return edr;
                    }
                    catch (Exception)
                    {
                        _reader.Close();
                        _reader = null;
                        return null;
                    }
                }
                return null;
            }
            else
            {
                if (_input != null)
                {
                    try
                    {
                        var x = _input.ReadLine();
                        if (x != null)
                        {
                            var ss = x.Split(new char[] { _token });
                            if (ss.Length != 5)
                                return null;

                            var val = new EnigmaDataRecord();

                            try { val.EdrTime = Convert.ToDouble(ss[0]); }
                            catch { val.EdrTime = Double.NaN; }

                            try { val.EdrSignal = Convert.ToDouble(ss[1]); }
                            catch { val.EdrSignal = Double.NaN; }

                            try { val.EdrBias = Convert.ToDouble(ss[2]); }
                            catch { val.EdrBias = Double.NaN; }

                            try { val.EdrDeltaX = Convert.ToDouble(ss[3]); }
                            catch { val.EdrDeltaX = Double.NaN; }

                            try { val.EdrPressure = Convert.ToDouble(ss[4]); }
                            catch { val.EdrPressure = Double.NaN; }

                            return val;
                        }
                        return null;
                    }
                    catch (Exception)
                    {
                        _input.Close();
                        _input = null;
                        return null;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Positions the reader at a record number after PlayBack. Fixed-size versions seek
        /// directly: for example, version 2 with a 100-byte header message and index 10 goes to 40
        /// + 100 + 10 × 40 = 540. An unknown version leaves the position unchanged.
        /// </summary>
        public void MoveReaderTo(int index)
        {
            int tblock;
            int offset;
            if (_binaryDataVersion == 1)
            {
                tblock = 32;
                offset = 0;
            }
            else if (_binaryDataVersion == 2)
            {
                tblock = 40;
                offset = 40 + _headerMessageLength;
            }
            else if (_binaryDataVersion == 3)
            {
                tblock = 56;
                offset = 40 + _headerMessageLength;
            }
            else if (_binaryDataVersion == 4)
            {
                tblock = 64;
                offset = 40 + _headerMessageLength;
            }
            else if (_binaryDataVersion == 5)
            {
                // Version 5 records have no fixed size, so this branch rereads the header message,
                // rewinds to the first record, resets the time index and decodes index records one
                // by one. The carried time index and values then follow from the records before
                // the target, at a cost that grows with index.
                GetHeaderMessageObject();
                _reader.BaseStream.Seek(40 + _headerMessageLength, SeekOrigin.Begin);
                _currentReadTimeIndex = uint.MaxValue;
                for (int i = 0; i < index; i++)
                    NextReading();
                return;
            }
            else
            {
                return;
            }
            var seekpos = offset + (index * tblock);
            _reader.BaseStream.Seek(seekpos, SeekOrigin.Begin);
        }

        /// <summary>
        /// Converts binary input to a single CSV, named by inserting "1" before the extension; for
        /// example, an outFile of C:\data\run.csv writes C:\data\run1.csv. Records come from this
        /// instance's reader and go to a second recorder built with a null stream, until
        /// NextReading returns null.
        /// </summary>
        public void OutputToCSV(string inFile, string outFile)
        {
            PlayBack(inFile);
            var outFileName = Path.GetFileNameWithoutExtension(outFile);
            var outFileExt = Path.GetExtension(outFile);
            var outFilePath = Path.GetDirectoryName(outFile) + Path.DirectorySeparatorChar;
            var stream = new EnigmaDataStreamRecorder(null);
            if (stream.StartCSV(outFilePath + outFileName + "1" + outFileExt))
            {
                EnigmaDataRecord val;
                while ((val = NextReading()) != null)
                    stream.WriteCsvDataPoint(val);
                stream.StopCSV();
            }
        }

        /// <summary>
        /// Works like the file-name overload, but takes its input from an already open stream.
        /// </summary>
        public void OutputToCSV(Stream inFile, string outFile)
        {
            PlayBack(inFile);
            var outFileName = Path.GetFileNameWithoutExtension(outFile);
            var outFileExt = Path.GetExtension(outFile);
            var outFilePath = Path.GetDirectoryName(outFile) + Path.DirectorySeparatorChar;
            var stream = new EnigmaDataStreamRecorder(null);
            if (stream.StartCSV(outFilePath + outFileName + "1" + outFileExt))
            {
                EnigmaDataRecord val;
                while ((val = NextReading()) != null)
                    stream.WriteCsvDataPoint(val);
                stream.StopCSV();
            }
        }

        /// <summary>
        /// Splits a binary file into numbered CSV files 1 to parts. Length runs before PlayBack
        /// because it needs the reader slot to be empty. Example: 1000 records in 3 parts gives an
        /// inc of 333, so files 1 and 2 take 333 records each and file 3 takes the remaining 334. A
        /// file that cannot be created stops the loop.
        /// </summary>
        public void OutputToCSV(string inFile, string outFile, int parts)
        {
            int inc = Length(inFile) / parts;
            PlayBack(inFile);
            var outFileName = Path.GetFileNameWithoutExtension(outFile);
            var outFileExt = Path.GetExtension(outFile);
            var outFilePath = Path.GetDirectoryName(outFile) + Path.DirectorySeparatorChar;
            for (int i = 1; i <= parts; i++)
            {
                var stream = new EnigmaDataStreamRecorder(null);
                if (!stream.StartCSV(outFilePath + outFileName + i + outFileExt))
                    break;
                EnigmaDataRecord val;
                int counter = 0;
                if (i < parts)
                {
                    while (counter++ < inc)
                    {
                        val = NextReading();
                        if (val == null)
                            break;
                        stream.WriteCsvDataPoint(val);
                    }
                }
                else
                {
                    while ((val = NextReading()) != null)
                        stream.WriteCsvDataPoint(val);
                }
                stream.StopCSV();
            }
        }

        /// <summary>
        /// Re-encodes a binary stream into a new binary file in the layout that Start and
        /// WriteDataPoint write, named with "1" before the extension; the directory separator is a
        /// literal backslash.
        /// </summary>
        public void OutputToIRBD(Stream inFile, string outFile)
        {
            var outFileName = Path.GetFileNameWithoutExtension(outFile);
            var outFileExt = Path.GetExtension(outFile);
            PlayBack(inFile);
            var outFilePath = Path.GetDirectoryName(outFile) + @"\";
            var stream = new EnigmaDataStreamRecorder(null);

            if (stream.Start(outFilePath + outFileName + "1" + outFileExt))
            {
                EnigmaDataRecord val;
                while ((val = NextReading()) != null)
                    stream.WriteDataPoint(val);
                stream.Stop();
            }
        }

        /// <summary>
        /// Accepts only an input whose extension is exactly ".irbd"; any other input returns
        /// without writing anything.
        /// </summary>
        public void OutputToIRBD(string inFile, string outFile)
        {
            var outFileName = Path.GetFileNameWithoutExtension(outFile);
            var outFileExt = Path.GetExtension(outFile);
            if (Path.GetExtension(inFile) == ".irbd")
            {
                PlayBack(inFile);
            }
            else
            {
                return;
            }
            var outFilePath = Path.GetDirectoryName(outFile) + @"\";
            var stream = new EnigmaDataStreamRecorder(null);

            if (stream.Start(outFilePath + outFileName + "1" + outFileExt))
            {
                EnigmaDataRecord val;
                while ((val = NextReading()) != null)
                    stream.WriteDataPoint(val);
                stream.Stop();
            }
        }

        /// <summary>
        /// Uses the same split as the CSV parts overload, but earlier parts pass each NextReading
        /// result straight to WriteDataPoint. A null record throws on its first property read
        /// inside that method's try, before any byte is written, so it adds nothing.
        /// </summary>
        public void OutputToIRBD(string inFile, string outFile, int parts)
        {
            int inc = Length(inFile) / parts;
            PlayBack(inFile);
            var outFileName = Path.GetFileNameWithoutExtension(outFile);
            var outFileExt = Path.GetExtension(outFile);
            var outFilePath = Path.GetDirectoryName(outFile) + @"\";
            for (int i = 1; i <= parts; i++)
            {
                var stream = new EnigmaDataStreamRecorder(null);
                if (!stream.Start(outFilePath + outFileName + i + outFileExt))
                    break;
                EnigmaDataRecord val;
                int counter = 0;
                if (i < parts)
                {
                    while (counter++ < inc)
                    {
                        val = NextReading();
                        stream.WriteDataPoint(val);
                    }
                }
                else
                {
                    while ((val = NextReading()) != null)
                        stream.WriteDataPoint(val);
                }
                stream.Stop();
            }
        }

        /// <summary>
        /// Behaves like OutputToIRBD(Stream, string); the second PlayBack call rereads the header
        /// and returns to the first record.
        /// </summary>
        public void OutputToIRBDfromIRBD(Stream inFile, string outFile)
        {
            PlayBack(inFile);
            var outFileName = Path.GetFileNameWithoutExtension(outFile);
            var outFileExt = Path.GetExtension(outFile);
            PlayBack(inFile);
            var outFilePath = Path.GetDirectoryName(outFile) + @"\";
            var stream = new EnigmaDataStreamRecorder(null);

            if (stream.Start(outFilePath + outFileName + "1" + outFileExt))
            {
                EnigmaDataRecord val;
                while ((val = NextReading()) != null)
                    stream.WriteDataPoint(val);
                stream.Stop();
            }
        }

        /// <summary>
        /// Writes to a caller-supplied stream, so Stop on the second recorder leaves that stream
        /// open. EdrIndex is recomputed from time before each write because WriteDataPoint encodes
        /// the time index, not the time; for example, an EdrTime of 0.001 gives index 50.
        /// </summary>
        public void OutputToIRBDfromIRBD(Stream inFile, Stream outFile)
        {
            PlayBack(inFile);
            var stream = new EnigmaDataStreamRecorder(null);
            if (stream.Start(outFile))
            {
                EnigmaDataRecord val;
                while ((val = NextReading()) != null)
                {
                    val.EdrIndex = (int)Math.Round(val.EdrTime / 2e-05);
                    stream.WriteDataPoint(val);
                }
                stream.Stop();
            }
        }

        /// <summary>
        /// Only stops Write from draining records; the writer stays open, so Resume can continue
        /// into the same output.
        /// </summary>
        public override void Pause()
        {
            this.Recording = false;
        }
        
        /// <summary>
        /// Opens the file read-only and hands it to PlayBack(Stream); exceptions propagate to the
        /// caller.
        /// </summary>
        public void PlayBack(string file)
        {
            try
            {
                PlayBack(File.OpenRead(file));
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Wraps the stream, switches NextReading to binary input and detects the version. It then
        /// resets the read time index to uint.MaxValue so that an unflagged first version 5 record
        /// gets index 0, and seeks past the 40-byte header and any header message. Version 1 starts
        /// at byte 0.
        /// </summary>
        public void PlayBack(Stream stream)
        {
            try
            {
                _reader = new BinaryReader(stream);
                _rawDataInput = true;
                ReadBinaryHeader();
                _currentReadTimeIndex = uint.MaxValue;

                if (_binaryDataVersion > 1)
                {
                    GetHeaderMessageObject();
                    _reader.BaseStream.Seek(40 + _headerMessageLength, SeekOrigin.Begin);
                }
                else
                {
                    _reader.BaseStream.Seek(0, SeekOrigin.Begin);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Closes and clears the reader, and does nothing when no reader is open.
        /// </summary>
        public void CloseReader()
        {
            if (_reader != null)
            {
                _reader.Close();
                _reader = null;
            }
        }

        /// <summary>
        /// Reads the first 40 bytes: 32 bytes of identification text and 8 bytes in which, as
        /// SaveRecordTo writes them, odd positions hold the header message length and even
        /// positions hold random filler. Without the expected prefix the data is treated as version
        /// 1 and the stream is rewound. A version is accepted only when its number and date field
        /// both match; otherwise the version and length fields keep their earlier values. Returns
        /// the header text, or an empty string.
        /// </summary>
        private string ReadBinaryHeader()
        {
            if (_reader != null)
            {
                _reader.BaseStream.Seek(0, SeekOrigin.Begin);
                var b1 = _reader.ReadBytes(32);
                var b2 = _reader.ReadBytes(8);
                var b21 = new byte[4];
                var b22 = new byte[4];
                int ii = 0;
                for (int i = 0; i < b2.Length; i++)
                {
                    // Example: b2 = r0 L0 r1 L1 r2 L2 r3 L3 puts L0 to L3 into b21, which is read
                    // as the Int32 length, and r0 to r3 into b22.
                    if (i % 2 == 0)
                        b22[ii] = b2[i];
                    else
                        b21[ii++] = b2[i];
                }

                var s = Encoding.ASCII.GetString(b1) + Encoding.ASCII.GetString(b2);

                if (!s.StartsWith("Belvonia_RawDataFileVer_"))
                {
                    _binaryDataVersion = 1;
                    _reader.BaseStream.Seek(0, SeekOrigin.Begin);
                    return "";
                }

                var ver = GetHeaderVersion(s);
                var cdate = GetHeaderDate(s);
                // Only version 2 carries a header message length; versions 3 to 5 set it to 0, so
                // their records start right at byte 40.
                if (ver == 2 && cdate == "20120110")
                {
                    _binaryDataVersion = 2;
                    _headerMessageLength = BitConverter.ToInt32(b21, 0);
                }
                else if (ver == 3 && cdate == "20150504")
                {
                    _binaryDataVersion = 3;
                    _headerMessageLength = 0;
                }
                else if (ver == 4 && cdate == "20150512")
                {
                    _binaryDataVersion = 4;
                    _headerMessageLength = 0;
                }
                else if (ver == 5 && cdate == "20151012")
                {
                    _binaryDataVersion = 5;
                    _headerMessageLength = 0;
                }
                return s;
            }
            return "";
        }

        /// <summary>
        /// resume recording to the output stream
        /// </summary>
        public override void Resume()
        {
            // Restarts only a paused recording that still has an open writer. Setting Resuming
            // makes the next Write rebase StartTimeIndex when ZeroTime is on.
            if (!this.Recording)
            {
                if (_br != null)
                {
                    Resuming = true;
                    this.Recording = true;
                }
            }
        }

        /// <summary>
        /// save the current Irbd file into a new Irbd file with the message embedded
        /// </summary>
        /// <param name="from">source file for reading</param>
        /// <param name="to">destination file for saving</param>
        /// <param name="message">the message used as the header in the save file</param>
        /// <returns>true if successful</returns>
        public bool SaveRecordTo(string from, string to, SaveRecord message)        //message version, saves the irbd to a file
        {
            // Builds the destination from the first 32 bytes of the source header, then 8 bytes
            // interleaving a random byte with each byte of the message length, then the protobuf
            // message, then everything in the source after its 40-byte header. A null message
            // writes nothing but still returns true, and any exception returns false.
            try
            {
                if (message != null)
                {
                    using (FileStream fs1 = new FileStream(from, FileMode.Open, FileAccess.Read))   //opens the current filestream for readonly access
                    {
                        byte[] b1 = new byte[40];
                        fs1.Read(b1, 0, 40);    //read the current V2 header details

                        var mess = MessageToByteArray(message);
                        var len = BitConverter.GetBytes(mess.Length);

                        using (FileStream fs2 = new FileStream(to, FileMode.Create, FileAccess.Write))
                        {
                            //version
                            for (int i = 0; i < 32; i++)
                                fs2.WriteByte(b1[i]);

                            RNGCryptoServiceProvider rngCsp = new RNGCryptoServiceProvider();
                            byte[] rndm = new byte[4];      //random byte array

                            rngCsp.GetBytes(rndm);

                            int j = 0;
                            // The random byte goes first and the length byte second, so the length
                            // lands on the odd offsets that ReadBinaryHeader collects into b21.
                            foreach (var temp in len)
                            {
                                fs2.WriteByte(rndm[j++]);
                                fs2.WriteByte(temp);
                            }
                            foreach (var temp in mess)
                            {
                                fs2.WriteByte(temp);
                            }
                            var buffer = new byte[32768];
                            int readBytes;
                            while ((readBytes = fs1.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                fs2.Write(buffer, 0, readBytes);
                            }
                        }
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// create an output Irbd file to write out EDRs to
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public override bool Start(string file)
        {
            // A path with no directory part, such as a bare file name, returns false, and a
            // missing directory is created. Any failure is passed to HandleError and returns
            // false.
            try
            {
                var path = Path.GetDirectoryName(file);
                if (String.IsNullOrEmpty(path))
                    return false;

                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);

                _br = new BinaryWriter(new BufferedStream(File.Create(file)));

                Recording = true;
                if (SecondGenRawData)
                {
                    _currentWriteBias = double.MinValue;
                    _currentWriteDeltaX = double.MinValue;
                    _currentWritePressure = double.MinValue;
                    _currentWriteTimeIndex = uint.MaxValue;
                    WriteBinaryHeader();
                 }
                return true;
            }
            catch (UnauthorizedAccessException ex)
            {
                HandleError(ex);
                return false;
            }
            catch (Exception ex)
            {
                HandleError(ex);
                return false;
            }
        }

        /// <summary>
        /// Wraps the caller's stream and marks it as external so that Stop will not close it.
        /// </summary>
        public override bool Start(Stream stream)
        {
            try
            {
                _usingExternalStream = true;
                _br = new BinaryWriter(new BufferedStream(stream));
                Recording = true;
                if (SecondGenRawData)
                {
                    _currentWriteBias = double.MinValue;
                    _currentWriteDeltaX = double.MinValue;
                    _currentWritePressure = double.MinValue;
                    _currentWriteTimeIndex = uint.MaxValue;
                    WriteBinaryHeader();
                }

                return true;
            }
            catch (UnauthorizedAccessException ex)
            {
                HandleError(ex);
                return false;
            }
            catch (Exception ex)
            {
                HandleError(ex);
                return false;
            }
        }
                
        /// <summary>
        /// Opens a CSV file, picks the delimiter from the current culture and writes the header
        /// row.
        /// </summary>
        public bool StartCSV(string _file)
        {
            try
            {
                var path = Path.GetDirectoryName(_file);
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);

                _output = new StreamWriter(new BufferedStream(File.Create(_file)));

                Recording = true;
                // If the culture formats 11.245 with a decimal comma, fields are separated by
                // semicolons so that values are not split in two.
                if (Convert.ToString(11.245).Contains(","))
                {
                    _token = ';';
                }
                else
                {
                    _token = ',';
                }
                WriteCsvHeader();
                return true;
            }
            catch (UnauthorizedAccessException ex)
            {
                HandleError(ex);
                return false;
            }
            catch (Exception ex)
            {
                HandleError(ex);
                return false;
            }
        }
        

        /// <summary>
        /// Receives the exceptions caught by the Start methods; its body is empty, so callers see
        /// only the false return.
        /// </summary>
        private void HandleError(Exception exception)
        {
        }
        
        /// <summary>
        /// Ends recording. For an external stream the writer is dropped without a flush or close;
        /// otherwise it is flushed and closed. Errors are ignored, and _br is cleared in every
        /// case.
        /// </summary>
        public override void Stop()
        {
            try
            {
                Recording = false;
                if (_usingExternalStream)
                {
                    _usingExternalStream = false;
                    return;
                }

                _br.Flush();
                _br.Close();
                return;
            }
            catch
            {
                return;
            }
            finally
            {
                _br = null;
            }
        }

        /// <summary>
        /// Flushes and closes the CSV writer while ignoring errors, then always clears it and stops
        /// recording; it is private, so only this class's conversion methods call it.
        /// </summary>
        private void StopCSV()
        {
            try
            {
                _output.Flush();
                _output.Close();
                return;
            }
            catch
            {
                return;
            }
            finally
            {
                _output = null;
                Recording = false;
            }
        }

        /// <summary>
        /// write all waiting datapoints the stream recorders recording buffer
        /// (that's designed to be emptied by the current thread AFTER the write operation)
        /// </summary>
        public override void Write()
        {
            // Drains the attached EnigmaDataStream's DataToRecord list in order and writes nothing
            // while paused. With ZeroTime on, the first record fixes StartTimeIndex so that
            // relative indices start at 0.
            if (Recording)    //Recording == false, data will be piling up in the buffer which isn't ready to be saved.
            {
                _writeHandle.Set();

                foreach (var edr in ((EnigmaDataStream)_data).DataToRecord)
                {
                    //determines where part two can start recording where part one finished for seamless time recording
                    if (ZeroTime && !ZeroTimeSet)
                    {
                        StartTimeIndex = (UInt32)edr.EdrIndex;
                        ZeroTimeSet = true;
                    }
                    else if (ZeroTime && Resuming)
                    {
                        // After Resume, this offset makes the first new record continue one past
                        // the last written index. Example: with a last relative index of 999 and a
                        // resume at absolute index 5000, StartTimeIndex = 5000 − 1000 = 4000,
                        // which gives 1000.
                        StartTimeIndex = (UInt32)edr.EdrIndex - (_currentWriteTimeIndex + 1);
                        Resuming = false;
                    }

                    WriteDataPoint(edr);
                    _currentWriteTimeIndex = (UInt32)edr.EdrIndex - StartTimeIndex;
                }
                _writeHandle.Reset();
            }
        }

        /// <summary>
        /// Writes exactly 40 header bytes from the format string, truncating or zero-padding it to
        /// fit; PlayBack and Length skip these 40 bytes before the records.
        /// </summary>
        private void WriteBinaryHeader()
        {
            if (_br == null)
                return;
            var byteArray = Encoding.ASCII.GetBytes(DataFormatVersion);

            for (int i = 0; i < 40; i++)
            {
                _br.Write(i < byteArray.Length ? byteArray[i] : (byte)0);
            }
        }

        /// <summary>
        /// Writes one CSV row of time, signal, bias, delta X and pressure; fitted and RMS values
        /// are not exported. Numbers are formatted in the current culture, which is why the
        /// delimiter depends on it.
        /// </summary>
        private void WriteCsvDataPoint(EnigmaDataRecord val)
        {
            _output.WriteLine(string.Format("{1}{0}{2}{0}{3}{0}{4}{0}{5}", _token, val.EdrTime,
                val.EdrSignal, val.EdrBias, val.EdrDeltaX, val.EdrPressure));
        }

        /// <summary>
        /// Writes a header row with the same five columns and delimiter as WriteCsvDataPoint.
        /// </summary>
        private void WriteCsvHeader()
        {
            _output.WriteLine(string.Format("{1}{0}{2}{0}{3}{0}{4}{0}{5}", _token, "Time",
                "Current (nA)", "Voltage (V)", "Stretch (mm)", "Pressure"));
        }

        /// <summary>
        /// Appends one version 5 record. The base is 12 bytes of floats plus the flag byte, so an
        /// unchanged record takes 13 bytes, and each flagged value adds 4 more. Values are narrowed
        /// to float, and any exception is discarded.
        /// </summary>
        private void WriteDataPoint(EnigmaDataRecord val)
        {
            try
            {
                _br.Write((float)val.EdrSignal);
                _br.Write((float)val.EdrFitted);
                _br.Write((float)val.EdrRMS);
                if (_pcode == null)
                    _pcode = new PointCode();
                _pcode.Clear();

                //controls writing of bias delta X and pressure, only writing these values when they are different from
                //the last record, setting the relevant flags in the pcode. if they remain the same only the pcode and 
                //the values for current, fitted and rms are written, when all flags are false, the pcode is all zeros
                if (Math.Abs(val.EdrBias - _currentWriteBias) > 0.001)
                {
                    // A change of 0.001 or less is not stored, so playback repeats the last stored
                    // value; for example, a stored 1.000 followed by 1.0008 stays 1.000, while
                    // 1.002 is written. A non-finite value that passes the test is stored as 0.
                    _pcode.BiasChange = true;
                    if (Double.IsInfinity(val.EdrBias) || Double.IsNaN(val.EdrBias))
                        _currentWriteBias = 0;
                    else
                        _currentWriteBias = val.EdrBias;
                }
                if (Math.Abs(val.EdrDeltaX - _currentWriteDeltaX) > 0.001)
                {
                    _pcode.DeltaXChange = true;
                    if (Double.IsInfinity(val.EdrDeltaX) || Double.IsNaN(val.EdrDeltaX))
                        _currentWriteDeltaX = 0;
                    else
                        _currentWriteDeltaX = val.EdrDeltaX;
                }
                // Pressure uses the same threshold, but is stored without the finite check.
                if (Math.Abs(val.EdrPressure - _currentWritePressure) > 0.001)
                {
                    _pcode.PressureChange = true;
                    _currentWritePressure = val.EdrPressure;
                }

                // The expected index is advanced before the comparison, so consecutive indices
                // need no time field. Example with a StartTimeIndex of 0 just after Start: indices
                // 100, 101 and 105 store 100, nothing, then 105, because 101 matches the
                // incremented 100 and 105 does not match 102.
                if ((val.EdrIndex - StartTimeIndex) != ++_currentWriteTimeIndex)
                {
                    _pcode.TimeChange = true;
                    _currentWriteTimeIndex = (UInt32)val.EdrIndex - StartTimeIndex;
                }

                // The order of writes after the flag byte must match NextReading's version 5
                // decoding.
                _br.Write(_pcode.Value);
                if (_pcode.BiasChange)
                    _br.Write((float)_currentWriteBias);
                if (_pcode.DeltaXChange)
                    _br.Write((float)_currentWriteDeltaX);
                if (_pcode.PressureChange)
                    _br.Write((float)_currentWritePressure);
                if (_pcode.TimeChange)
                    _br.Write(_currentWriteTimeIndex);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Packs four change flags into the record's flag byte: bit 0 for bias, bit 1 for delta X,
        /// bit 2 for pressure and bit 3 for the time index. Example: a change in bias and time
        /// gives 0x09. Value reads or sets the whole byte, as NextReading does when decoding.
        /// </summary>
        public class PointCode
        {
            byte _biasmask = 0x01;
            byte _deltaxmask = 0x02;
            byte _pressuremask = 0x04;
            byte _timemask = 0x08;
            byte _value = 0x00;

            public bool BiasChange { get { return (_value & _biasmask) != 0; } set { _value = value ? (byte)(_value | _biasmask) : (byte)(_value & ~_biasmask); } }
            public bool DeltaXChange { get { return (_value & _deltaxmask) != 0; } set { _value = value ? (byte)(_value | _deltaxmask) : (byte)(_value & ~_deltaxmask); } }
            public bool PressureChange { get { return (_value & _pressuremask) != 0; } set { _value = value ? (byte)(_value | _pressuremask) : (byte)(_value & ~_pressuremask); } }
            public bool TimeChange { get { return (_value & _timemask) != 0; } set { _value = value ? (byte)(_value | _timemask) : (byte)(_value & ~_timemask); } }
            public byte Value { get { return _value; } set { _value = value; } }
            public void Clear() { _value = 0x00; }
        }
        #endregion
    }
}
