/*
 * Writes the records of an ArrayDataStream to a file or stream as CSV text or binary. Start opens
 * a writer for the current format, sets Recording and writes the headers. After that, each
 * DataStream.Process call reaches Write, which emits the stream's most recent records while
 * Recording is set. Pause and Resume only toggle Recording, and Stop flushes and closes the
 * writer. The format can change only while no writer is open, so Start, Write and Stop always
 * agree on it.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace SyvoVik.aData.Streams
{
    public class ArrayDataStreamRecorder : DataStreamRecorder<DynamicArrayElement<double>>
    {
        private BinaryWriter _br;
        private StreamWriter _output;
        private OutPutFormat _outputFormat;
        /// <summary>
        /// Field separator for CSV output, chosen when CSV recording starts.
        /// </summary>
        private char _token;

        /// <summary>
        /// The base constructor registers this recorder as the stream's Recorder; CSV is the
        /// default format.
        /// </summary>
        public ArrayDataStreamRecorder(ArrayDataStream Stream)
            : base(Stream)
        {
            OutputFormat = OutPutFormat.CSV;
        }

        /// <summary>
        /// Setting the format while either writer is open is ignored.
        /// </summary>
        public OutPutFormat OutputFormat
        {
            get
            {
                return _outputFormat;
            }

            set
            {
                if (_br == null && _output == null)
                {
                    _outputFormat = value;
                }
            }
        }

        public override void Pause()
        {
            Recording = false;
        }

        /// <summary>
        /// Resume sets Recording again only when the writer for the current format is still open,
        /// so after Stop it does nothing until Start is called again.
        /// </summary>
        public override void Resume()
        {
            switch (OutputFormat)
            {
                case OutPutFormat.Binary:
                    ResumeBinary();
                    break;

                case OutPutFormat.CSV:
                    ResumeCSV();
                    break;
            }
        }

        public void ResumeBinary()
        {
            if (!Recording && _br != null)
            {
                Recording = true;
            }
        }

        public void ResumeCSV()
        {
            if (!Recording && _output != null)
            {
                Recording = true;
            }
        }

        /// <summary>
        /// An unrecognized format opens nothing and returns false.
        /// </summary>
        public override bool Start(string _file)
        {
            switch (OutputFormat)
            {
                case OutPutFormat.Binary:
                    return StartBinary(_file);

                case OutPutFormat.CSV:
                    return StartCSV(_file);

                default:
                    return false;
            }
        }

        /// <summary>
        /// The given stream is wrapped rather than copied, so closing the writer in Stop also
        /// closes the caller's stream.
        /// </summary>
        public override bool Start(Stream stream)
        {
            switch (OutputFormat)
            {
                case OutPutFormat.Binary:
                    return StartBinary(stream);

                case OutPutFormat.CSV:
                    return StartCSV(stream);

                default:
                    return false;
            }
        }

        public override void Stop()
        {
            switch (OutputFormat)
            {
                case OutPutFormat.Binary:
                    StopBinary();
                    break;

                case OutPutFormat.CSV:
                    StopCSV();
                    break;
            }
        }

        /// <summary>
        /// Flush or close failures are swallowed. The finally block always drops the writer and
        /// clears Recording, and with no writer open the null dereference is caught the same way.
        /// </summary>
        public void StopBinary()
        {
            try
            {
                _br.Flush();
                _br.Close();
                _br = null;
            }
            catch
            {
            }
            finally
            {
                _br = null;
                Recording = false;
            }
        }

        /// <summary>
        /// MostRecent yields the records added since the stream last cleared its recent count.
        /// DataStream.Process clears that count right after this call, so each record is written
        /// once. _data must be an ArrayDataStream for the cast to hold.
        /// </summary>
        public override void Write()
        {
            if (Recording)
            {
                foreach (DynamicArrayElement<double> data in ((ArrayDataStream)_data).MostRecent)
                {
                    WriteDataPoint(data);
                }
            }
        }

        private bool StartBinary(string file)
        {
            try
            {
                // A missing parent directory is created first; a bare file name has no directory
                // part and skips this step.
                string Path = System.IO.Path.GetDirectoryName(file);
                if (!string.IsNullOrEmpty(Path) && !Directory.Exists(Path))
                {
                    Directory.CreateDirectory(Path);
                }
                // Recording is set before the header is written; if the header throws, the writer
                // is closed and recording ends before the method returns false.
                _br = new BinaryWriter(new BufferedStream(File.Create(file)));
                Recording = true;
                try
                {
                    WriteBinaryHeader();
                }
                catch
                {
                    StopBinary();
                    throw;
                }
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                // Access errors are reported in a message box; any other failure returns false
                // without a message.
                MessageBoxEx.Show("The application cannot save to the current file location (" + System.IO.Path.GetDirectoryName(file) + ") please check that this is not a read only location (e.g. DVD-ROM) and/or that you have access rights to this location", "Cannot save files", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private bool StartBinary(Stream stream)
        {
            try
            {
                _br = new BinaryWriter(new BufferedStream(stream));
                Recording = true;
                WriteBinaryHeader();
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                MessageBoxEx.Show("The application cannot save to the current file location please check that this is not a read only location (e.g. DVD-ROM) and/or that you have access rights to this location", "Cannot save files", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private bool StartCSV(string file)
        {
            try
            {
                string Path = System.IO.Path.GetDirectoryName(file);
                if (!string.IsNullOrEmpty(Path) && !Directory.Exists(Path))
                {
                    Directory.CreateDirectory(Path);
                }
                _output = new StreamWriter(new BufferedStream(File.Create(file)));
                Recording = true;

                // The separator follows the current culture. If 11.245 formats with a decimal
                // comma, as "11,245", the values themselves contain commas, so ';' is used;
                // otherwise ',' is used.
                string operator_ = Convert.ToString(11.245);
                if (operator_.Contains(","))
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
            catch (UnauthorizedAccessException)
            {
                MessageBoxEx.Show("The application cannot save to the current file location (" + System.IO.Path.GetDirectoryName(file) + ") please check that this is not a read only location (e.g. DVD-ROM) and/or that you have access rights to this location", "Cannot save files", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private bool StartCSV(Stream stream)
        {
            try
            {
                _output = new StreamWriter(new BufferedStream(stream));
                Recording = true;

                string operator_ = Convert.ToString(11.245);
                if (operator_.Contains(","))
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
            catch (UnauthorizedAccessException)
            {
                MessageBoxEx.Show("The application cannot save to the current file location please check that this is not a read only location (e.g. DVD-ROM) and/or that you have access rights to this location", "Cannot save files", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Works like StopBinary for the text writer: errors are swallowed, and the finally block
        /// always drops the writer and clears Recording.
        /// </summary>
        private void StopCSV()
        {
            try
            {
                _output.Flush();
                _output.Close();
                _output = null;
            }
            catch
            {
            }
            finally
            {
                _output = null;
                Recording = false;
            }
        }

        /// <summary>
        /// Each double goes out as 8 raw bytes with no per-record count, so a reader has to take
        /// the record length from the header count.
        /// </summary>
        private void WriteBinaryDataPoint(DynamicArrayElement<double> val)
        {
            for (int i = 0; i < val.Size; i++)
            {
                _br.Write(val[i]);
            }
        }
        private void WriteBinaryDataPoint(DynamicArrayElement<string> val)
        {
            for (int i = 0; i < val.Size; i++)
            {
                _br.Write(val[i]);
            }
        }

        /// <summary>
        /// The binary header is the header count as a 32-bit integer, followed by each header
        /// string in BinaryWriter's length-prefixed form.
        /// </summary>
        private void WriteBinaryHeader()
        {
            DynamicArrayElement<string> head = ((ArrayDataStream)_data).Headers;
            _br.Write(head.Size);
            WriteBinaryDataPoint(head);
        }

        /// <summary>
        /// Every value but the last is followed by the separator, and the last by a line break.
        /// Values are formatted with the current culture, which is why the separator was chosen
        /// from it.
        /// </summary>
        private void WriteCsvDataPoint(DynamicArrayElement<double> val)
        {
            int tok;
            for (tok = 0; tok < val.Size - 1; tok++)
            {
                _output.Write(string.Format("{0}" + _token.ToString(), val[tok]));
            }
            _output.WriteLine(string.Format("{0}", val[tok]));
        }
        private void WriteCsvDataPoint(DynamicArrayElement<string> val)
        {
            int tok;
            for (tok = 0; tok < val.Size - 1; tok++)
            {
                _output.Write(string.Format("{0}" + _token.ToString(), val[tok]));
            }
            _output.WriteLine(string.Format("{0}", val[tok]));
        }

        private void WriteCsvHeader()
        {
            WriteCsvDataPoint(((ArrayDataStream)_data).Headers);
        }

        /// <summary>
        /// Formats other than Binary and CSV write nothing.
        /// </summary>
        private void WriteDataPoint(DynamicArrayElement<double> val)
        {
            switch (OutputFormat)
            {
                case OutPutFormat.Binary:
                    WriteBinaryDataPoint(val);
                    break;

                case OutPutFormat.CSV:
                    WriteCsvDataPoint(val);
                    break;
            }
        }
    }
}
