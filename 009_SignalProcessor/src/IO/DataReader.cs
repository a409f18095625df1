using System;
using System.IO;
using SyvoVik;
using SolvaNex.Delta;
using SolvaNex.APS;
using SignalProcessor.Settings;
using ProtoBuf;
using System.Text;

namespace SignalProcessor.IO
{
    /// <summary>
    /// Reads a whole raw file into memory in the constructor; the stream is closed once that
    /// returns.
    /// </summary>
    public class DataReader : IDisposable
    {
        /// <summary>
        /// This is the custom reader for the AmpData files created by the SignalProcessor.DataWriter.
        /// The LoadData will read the file into the internal data structures:
        /// _data[0][],_data[1][] etc arrays, where the number of channels is 1 to n.
        /// Once read the next channel is located in each. 
        /// Use the Data property to obtain the current array of amps so far processed.
        /// Call 'NextReading' to force the transfer of the record to the Data property.
        /// If the incoming data was raw i.e. not normalised to a  zero baseline (from an Amperometry or CA experiment),
        /// and the ampidsf file has two channels, then try:
        /// Data[0] - Data[1] to give the baseline corrected reading.
        /// </summary>
        private int _channels;

        private float[][] _data;
        private long _fileLength;
        private string _fileName;
        private uint _filePosition;
        private readonly BinaryReader _reader;
        private byte headerLength;
        private ushort messageLength;

        /// <summary>
        /// Get the current set of data read from the DataFile
        /// </summary>
        public float[] Data => _data[0];

        public string DataVersion { get; private set; }

        public ExoidSettings Settings { get; private set; }

        public DataReader(string fileName)
        {
            _fileName = fileName;
            // Opening with FileMode.Open throws if the file is missing.
            using (var fs = new FileStream(fileName, FileMode.Open))
            {
                using (var reader = _reader = new BinaryReader(fs))
                {
                    ProcessFile();
                    reader.Close();
                    fs.Close();
                }
            }

            _filePosition = 0;
        }

        public void Dispose()
        {
            _reader?.Dispose();
        }

        /// <summary>
        /// This is a 'pseudo' method to read the next entry. It is really an artefact designed around the DataWorker.
        /// This routine is not taxing as all the data is read in when the class is instantiated and stored in a top level array.
        /// </summary>
        /// <returns></returns>
        public EnigmaDataRecord NextReading()
        {
            // With one channel this stops after the last sample and returns null.
            if (_filePosition >= Data.Length / _channels) return null;

            var edr = new EnigmaDataRecord { EdrSignal = _data[0][_filePosition++] };
            if (Settings?.DeltaSettings?.AppliedStretch != null)
                edr.EdrDeltaX = Settings.DeltaSettings.AppliedStretch;
            else
                edr.EdrDeltaX = 38;

            if (Settings?.ApsSettings?.AppliedPressure != null)
                edr.EdrPressure = Settings.ApsSettings.AppliedPressure;

            // The index is one-based because the position was already advanced.
            edr.EdrIndex = (int)_filePosition;

            if (Settings?.VcaSettingsV1 != null)
            {
                edr.EdrBias = Settings.VcaSettingsV1.ClampVoltage / 1000.0;
                // SampleRate is taken as kHz; for example at 40 kHz, sample 40000 gives 40000 /
                // 40000.0 = 1 second.
                edr.EdrTime = _filePosition / (Settings.VcaSettingsV1.SampleRate * 1000.0);
            } else if (Settings?.VcaSettings != null)
            {
                edr.EdrBias = Settings.VcaSettings.ClampVoltage.Value / 1000.0;
                edr.EdrTime = _filePosition / (Settings.VcaSettings.SampleRate.Value * 1000.0);
            }

            return edr;
        }

        /// <summary>
        /// Read the binary data where the data file could contain any number of channels.
        /// 
        /// </summary>
        private void LoadData()
        {
            //This can free-up quite a lot memory and seems to help with the large memory allocation problem.
            GC.Collect();
            // Any trailing bytes that do not make up a whole sample are ignored.
            var recSize = _fileLength / (_channels * sizeof(float));
            _data = new float[_channels][];
            for (int chan = 0; chan < _channels; chan++) _data[chan] = new float[recSize];

            float tmp = 0;
            long num2 = 0;
            long jIndex = 0, col = 0;
            var dataPointLength = _channels * sizeof(float);
            var bytesRead = sizeof(float);
            // Reads in blocks of 10000 samples; for one channel each block is 40000 bytes.
            var buf = new byte[10000 * dataPointLength];

            try
            {
                while (col < recSize)
                {
                    long n = 10000;
                    if (recSize - col < 10000) n = recSize - col;

                    // A short read is floored to whole samples; if Read returns 0 before recSize
                    // is reached, col stops growing and the loop never ends.
                    num2 = _reader.Read(buf, 0, (int)(n * dataPointLength)) / dataPointLength;

                    unsafe
                    {
                        for (jIndex = 0; jIndex < num2; jIndex++)
                        {
                            for (int chan = 0; chan < _channels; chan++)
                            {
                                var idx = jIndex * dataPointLength + chan * bytesRead;
                                *(byte*)&tmp = buf[idx];
                                *((byte*)&tmp + 1) = buf[idx + 1];
                                *((byte*)&tmp + 2) = buf[idx + 2];
                                *((byte*)&tmp + 3) = buf[idx + 3];
                                // Bytes are copied in file order, so this matches the
                                // little-endian floats written by DataWriter on the same platform.
                                _data[chan][col + jIndex] = tmp;
                            }
                        }
                    }

                    col += num2;
                }
            }
            catch (Exception ex)
            {
                // Using "throw ex" resets the stack trace of the original exception.
                throw ex;
            }
        }

        private void ProcessFile()
        {
            ReadBinaryHeader();
            LoadData();
        }

        private void ReadBinaryHeader()
        {
            if (_reader != null)
            {
                // a byte holding the version string length, followed by the version string
                // a ushort value for the number of bytes required for the ProtoBuf message i.e. deserialising the ExoidSettings model.
                _reader.BaseStream.Seek(0, SeekOrigin.Begin);
                headerLength = _reader.ReadByte();
                var data = _reader.ReadBytes(headerLength);
                DataVersion = Encoding.ASCII.GetString(data);
                var lengthB = _reader.ReadBytes(2);
                messageLength = BitConverter.ToUInt16(lengthB, 0);
                var data2 = _reader.ReadBytes(messageLength);
                using (var stream = new MemoryStream())
                {
                    stream.Write(data2, 0, data2.Length);
                    stream.Seek(0, SeekOrigin.Begin);
                    Settings = Serializer.Deserialize<ExoidSettings>(stream);
                }

                // Always one channel; the file header does not store a channel count.
                _channels = 1;
                // The header takes 1 length byte, 2 message-length bytes, the version and the
                // settings; for example a 36-byte version with 120 settings bytes gives a data
                // offset of 159.
                _fileLength = _reader.BaseStream.Length - (headerLength + messageLength + 3);
            }
        }
    }
}
