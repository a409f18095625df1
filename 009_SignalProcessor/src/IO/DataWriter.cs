/*
 * Records blocks of float samples to a binary file, either as an entry in a SolFS archive under
 * FileProcessor.RawDataDirectory or as a standalone file. Each constructor runs an initialiser
 * that writes the binary header and starts Process on a background thread, which drains a
 * ConcurrentQueue and appends each block's raw bytes. The header is a one-byte version length, the
 * ASCII version, a ushort settings length and the protobuf-encoded ExoidSettings, which is the
 * layout DataReader parses. Close(cancel) clears the flag and waits until Process has cleared
 * Open. On cancel, Process deletes the archive entries it created and, when the raw directory is
 * left empty, the archive file too.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using SyvoVik;
using SolFS;
using ExoidLogger;
using System.Text;
using SignalProcessor.Settings;
using System.Xml.Serialization;

namespace SignalProcessor.IO
{
    public class DataWriter
    {
        private SolFSStorage _archive;
        private SolFSStream _archiveStream;
        private BinaryWriter _bw;
        private bool _cancel;
        private ConcurrentQueue<float[]> _dataQueue;
        private bool _keepRecording;
        private readonly Logger _logger;
        private string _rawFileName;
        private SaveRecord _record;
        private readonly string groupName = "Data writer";
        private Thread _recordThread;

        public string DataFile { get; private set; }
        public bool Open { get; private set; }

        public DataWriter(SaveRecord record, ExoidSettings settings, Logger log)
        {
            _logger = log;
            // The archive sits beside RawFile with its extension swapped; for example, "run1.dat"
            // gives "run1.idfs". No GUID entry is written for this constructor.
            var archiveFileName = Path.ChangeExtension(record.RawFile, "idfs");
            Initialise(archiveFileName, record, settings, false);
        }

        /// <summary>
        /// The caller chooses the archive. A GUID entry is added only when this call creates the
        /// archive.
        /// </summary>
        public DataWriter(string archiveFileName, SaveRecord record, ExoidSettings settings, Logger log)
        {
            groupName = "Data writer";
            _logger = log;
            _logger?.Log("DW:-Startup", groupName);
            Initialise(archiveFileName, record, settings, true);
        }

        /// <summary>
        /// Writes the header and samples straight to filename, with no archive, marker, GUID or XML
        /// details.
        /// </summary>
        public DataWriter(string filename, SaveRecord record, ExoidSettings settings, Logger log, bool raw)
        {
            groupName = "Data writer";
            _logger = log;
            _logger?.Log("DW:-Startup - Raw VCAX", groupName);
            InitialiseVcax(filename, record, settings);
        }

        public void Close(bool cancel)
        {
            _cancel = cancel;
            _keepRecording = false;
            // Polls every 50 ms until Process sets Open to false as its last step. If
            // initialisation failed before Open was set, Open is already false and this returns at
            // once.
            while (Open)
            {
                Thread.Sleep(50);
            }
            _logger?.Log("Closing", groupName);
        }

        public void Write(float[] data)
        {
            // Before initialisation creates the queue, or after Process has set it to null, blocks
            // are silently dropped.
            _dataQueue?.Enqueue(data);
        }

        private void DeleteProcessedFiles()
        {
            try
            {
                // Any FileProcessor.GroupItem entry already in the archive is removed each time
                // recording starts; errors are ignored.
                if (_archive.FileExists(FileProcessor.GroupItem)) _archive.DeleteFile(FileProcessor.GroupItem);
            } catch {
            }
        }

        private void HandleError(Exception crap)
        {
            _logger?.LogError(crap, groupName);
        }

        private void Initialise(string archiveFileName, SaveRecord record, ExoidSettings settings, bool tryguid)
        {
            try
            {
                _logger?.Log("DW:- Initialisation Start", groupName);
                DataFile = record.RawFile;
                _record = record;

                _logger?.Log("DW:- Just before SOLFS", groupName);

                SolFSStorage.SetRegistrationKey(FileProcessor.SolKey);

                _archive = new SolFSStorage()
                {
                    FileName = archiveFileName,
                    PageSize = 65536
                };
                // newguid is true only when the archive is created here and tryguid was requested.
                bool newguid = false;
                if (File.Exists(archiveFileName))
                    _archive.Open(StorageOpenMode.OpenForReadWrite);
                else
                {
                    _archive.Open(StorageOpenMode.CreateNew);
                    if (tryguid) newguid = true;
                }

                // The raw directory must exist before the raw stream and the details XML are
                // created inside it.
                _archive.ForceCreateDirectories(FileProcessor.RawDataDirectory);
                DeleteProcessedFiles();
                _logger?.Log("DW:- SOLFS created", groupName);

                // The path inside the archive is the raw directory plus the file name of
                // record.RawFile.
                _rawFileName = Path.Combine(FileProcessor.RawDataDirectory, Path.GetFileName(DataFile));

                _archiveStream = new SolFSStream(_archive, _rawFileName, true, false, true, true, true);
                // This must follow the assignment of _rawFileName, because WriteSettings stores
                // that path into the record.
                WriteSettings(record, newguid); // this is the xml file              
                _dataQueue = new ConcurrentQueue<float[]>();

                // BufferedStream collects the many per-block writes before they reach the archive
                // stream.
                var bs = new BufferedStream(_archiveStream);

                _bw = new BinaryWriter(bs);
                // The header is written before the thread starts, so samples always follow it in
                // the file.
                WriteBinaryHeader(settings); // this is the binary data header.
                _keepRecording = true;

                _recordThread = new Thread(Process) { IsBackground = true };
                _recordThread.Start();
                // Open is set last, so it stays false if any earlier step threw.
                Open = true;
                _logger?.Log("DW:- Initialisation Completed", groupName);

            } catch (Exception crap)
            {
                // Errors are logged, not rethrown, so the constructor still returns a writer whose
                // Open may be false.
                HandleError(crap);
            }
        }

        private void InitialiseVcax(string filename, SaveRecord record, ExoidSettings settings)
        {
            _logger?.Log("DW:- Initialising", groupName);
            _record = record;
            _dataQueue = new ConcurrentQueue<float[]>();

            // File.Create replaces an existing file. Exceptions here are not caught and pass to
            // the constructor's caller.
            var fs = File.Create(filename);
            var bs = new BufferedStream(fs);
            _bw = new BinaryWriter(bs);
            WriteBinaryHeader(settings);
            _keepRecording = true;
            _recordThread = new Thread(Process) { IsBackground = true };
            _recordThread.Start();
            Open = true;
            _logger?.Log("DW:- Initialisation Completed", groupName);
        }

        private void Process()
        {
            // Blocks still queued when Close clears the flag are written first, unless the
            // recording is cancelled.
            while (_keepRecording || (!_cancel && !_dataQueue.IsEmpty))
            {
                // Each block is written as its raw in-memory float bytes; for example, 1000 floats
                // become 4000 bytes. When the queue is empty, the thread sleeps for 10 ms.
                if (_dataQueue.TryDequeue(out float[] data))
                {
                    var bytedata = new byte[data.Length * sizeof(float)];
                    System.Buffer.BlockCopy(data, 0, bytedata, 0, bytedata.Length);
                    _bw.Write(bytedata);

                } else
                {
                    Thread.Sleep(10);
                }
            };

            try
            {
                // Closing the writer flushes the BufferedStream into the underlying stream before
                // the archive is closed.
                if (_bw != null)
                {
                    _bw?.Flush();
                    _bw?.Close();
                    _bw?.Dispose();
                }
            } catch (Exception e)
            {
                HandleError(e);
            }

            // deletefiles becomes true only when, after a cancel, the raw directory holds no other
            // entries.
            bool deletefiles = false;
            if (_cancel)
            {
                try
                {
                    if (_archive != null)
                    {
                        if (_archive.FileExists(_rawFileName))
                            _archive.DeleteFile(_rawFileName);
                        // This is the same details-file name that WriteSettings built.
                        var rawXml = Path.Combine(FileProcessor.RawDataDirectory, Path.GetFileNameWithoutExtension(DataFile)) + "_details.xml";
                        if (_archive.FileExists(rawXml))
                            _archive.DeleteFile(rawXml);
                        if (_archive.IsDirectoryEmpty(FileProcessor.RawDataDirectory))
                            deletefiles = true;
                    }
                } catch (Exception e)
                {
                    HandleError(e);
                }
            }
            // The archive is closed before its host file is deleted from disk.
            _archive?.Close();
            try
            {
                // Clearing the queue makes later Write calls no-ops.
                _dataQueue = null;
                if (deletefiles)
                {
                    try
                    {
                        if (_archive != null)
                            File.Delete(_archive.FileName);
                    } catch (Exception e)
                    {
                        HandleError(e);
                    }
                }
            } catch (Exception e)
            {
                HandleError(e);
            }

            // Clearing Open is what releases a caller that is waiting in Close.
            Open = false;
            _logger?.Log("shutdown", groupName);
        }

        /// <summary>
        /// Returns the protobuf bytes of the settings, or null when no settings are given.
        /// </summary>
        private byte[] SettingsToByteArray(ExoidSettings obj)
        {
            if (obj == null) return null;
            using var ms = new MemoryStream();
            ProtoBuf.Serializer.Serialize(ms, obj);
            return ms.ToArray();
        }

        private void WriteBinaryHeader(ExoidSettings exoidSettings)
        {
            // This method writes a string length indicator + string into the first part of the file.
            // It also writes the length of the serialised ExoidSetttings data, followed by the actual
            // setting values. Deserialise this class using SignalProcessor.IO.DataReader.
            if (_bw == null) return;
            var protobufSettings = SettingsToByteArray(exoidSettings);

            var version = Encoding.ASCII.GetBytes(DataFormatVersion.CurrentVersion);
            // The version length is stored in a single byte, so the version string must stay
            // within 255 ASCII bytes.
            var len = (byte)version.Length;
            _bw.Write(len);
            _bw.Write(version);

            // The settings length is stored as a ushort, which limits it to 65535 bytes;
            // BinaryWriter writes it little-endian.
            var len2 = (ushort)protobufSettings.Length;
            _bw.Write(len2);
            _bw.Write(protobufSettings);
        }

        /// <summary>
        /// Writes a "VCA" marker entry and, when asked, a GUID entry, each only if it is absent. It
        /// then writes the record as XML to "&lt;raw name&gt;_details.xml" in the raw directory.
        /// Errors in the marker part are logged. Errors in the XML part pass up to Initialise's
        /// catch.
        /// </summary>
        private void WriteSettings(SaveRecord record, bool addGuid)
        {
            try
            {
                if (!_archive.FileExists("VCA"))
                {
                    using (var aa = new SolFSStream(_archive, "VCA", true, false, true, true, true))
                    {
                        using (TextWriter tw = new StreamWriter(aa))
                            tw.Write("VCA");
                    }
                }

                if (addGuid && !_archive.FileExists("GUID"))
                {
                    using (var aa = new SolFSStream(_archive, "GUID", true, false, true, true, true))
                    {
                        using (TextWriter tw = new StreamWriter(aa))
                            tw.Write(Guid.NewGuid().ToString());
                    }
                }
            } catch (Exception e)
            {
                HandleError(e);
            }

            if (_record != null)
            {
                var xs = new XmlSerializer(_record.GetType());
                var recname = Path.Combine(FileProcessor.RawDataDirectory, Path.GetFileNameWithoutExtension(DataFile)) + "_details.xml";

                using (var tw = new SolFSStream(_archive, recname, true, false, true, true, true))
                {
                    TextWriter ts = new StreamWriter(tw);
                    // This changes the caller's record, replacing SrFileName with the archive's
                    // file name and RawFile with the path inside the archive.
                    _record.SrFileName = Path.GetFileName(_archive.FileName);
                    _record.RawFile = _rawFileName;
                    xs.Serialize(ts, _record);
                    ts.Close();
                }
            }
        }
    }
}
