/*
 * Passes incoming sample blocks through a background FilterThread. ProcessData enqueues each
 * block. The thread writes the block to an active DataWriter, feeds every sample into the EMA_VDF
 * filter, and then either hands the block to the decimator or raises DataAvailable; both paths
 * surface as NewData. Start must run before ProcessData, which otherwise drops data, and before
 * the StartRecording methods, which use ft directly. Blockades reported by the filter are added to
 * the shared BlockadeAnalyser.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using ExoidLogger;
using SyvoVik;
using SignalProcessor.IO;
using SignalProcessor.Settings;
using VCA;

namespace SignalProcessor.Processing
{
    public class SignalProcessor
    {

        internal ExoidLogger.Logger _logger;
        private FilterThread ft;
        private const string groupName = "Signal Processor";

        public event VcaDevice.NewDataEvent NewData;
        public event NewBlockade OnNewBlockade;

        public SignalProcessor(LoggerAppEnum loggerAppEnum)
        {
            _logger = new Logger(loggerAppEnum, false);
            _logger.Log("Startup", groupName);

        }

        public double Baseline
        {
            // Returns 0 until Start has created a FilterThread.
            get => ft?._filter.Baseline ?? 0;
        }

        public int DecimationCutoff
        {
            // Usable only after a Start with decimation on, because Decimator is null otherwise.
            get => ft.Decimator.CutOff;
            set => ft.Decimator.CutOff = value;
        }

        public bool IsDecimating
        {
            get => ft?.Decimator != null && ft.Decimator.IsDecimating;
            set
            {
                if (ft?.Decimator != null) ft.Decimator.IsDecimating = value;
            }
        }

        public double RMS
        {
            get => ft?._filter.RMS ?? 0;
        }

        public BlockadeAnalyser Blockades = new BlockadeAnalyser();

        public void AnalyseBlockades(bool ab, bool resetBlockadeTime)
        {
            ft?._filter?.AnalyseBlockades(ab, resetBlockadeTime);
        }

        public void CancelRecording()
        {
            ft.CancelRecording();
        }

        public void PauseRecording(bool pause)
        {
            ft?.PauseRecording(pause);
        }

        public void ProcessData(float[] data)
        {
            try
            {
                // Before Start, ft is null and the block is dropped.
                ft?._dataQueue?.Enqueue(data);

            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        public void Reset(bool resetBlockadeTime)
        {
            ft?._filter?.Reset(resetBlockadeTime);
        }

        /// <summary>
        /// Uses a cutoff of 4 with decimation off; the cutoff is still passed to the EMA_VDF
        /// filter.
        /// </summary>
        public void Start(int sampleRate)
        {
            const int curoff = 4;
            const bool decimate = false;
            Start(sampleRate, curoff, decimate);
        }

        /// <summary>
        /// The decimation filter is a comb filter. It requires a factor value that determines where the cutoff point is.
        /// A factor of 4 (and it must be a power of  starting at 2) gives around 20kHz cutoff for 40Khz sample rate. 
        /// A factor of 8 gives 10Khz, etc
        /// A factor of 16 gives around 5Khz.
        /// The resulting data sample rate from this decimation filter will be:
        /// base sample rate / decimation factor.
        /// The data received by the decimation filter queue is expected to a be a light load.
        /// </summary>
        /// <param name="sampleRate"></param>
        /// <param name="cutoff"></param>
        /// <param name="decimate"></param>
        public void Start(int sampleRate, int cutoff, bool decimate)
        {
            // Stop only clears the previous thread's flag. That thread leaves its loop on the next
            // check, leaves its remaining queued blocks, disposes its own filter and stops its
            // recording.
            Stop();
            Blockades ??= new BlockadeAnalyser();

            ft = new FilterThread(sampleRate, cutoff, decimate);
            if (ft.Decimator != null)
                ft.Decimator.NewData += Decimator_NewData;

            // Any blockade reported by the new filter goes to the shared analyser.
            ft._filter.OnNewBlockade += Blockades.Add;
            ft.DataAvailable += Ft_DataAvailable;

            // The thread starts only after the handlers are attached, so the first processed block
            // reaches the subscribers.
            ft._processThread.Start();
            Blockades.Start();
        }

        public bool StartRecording(SaveRecord record, ExoidSettings settings)
        {
            _logger.Log($"Start Recording {record.RawFile} in SP", groupName);
            return ft.StartRecording(record, settings, _logger);
        }

        public bool StartRecording(string archiveFileName, SaveRecord record, ExoidSettings settings)
        {
            _logger.Log($"Start Recording {record.RawFile} in SP", groupName);
            return ft.StartRecording(archiveFileName, record, settings, _logger);
        }
        public bool StartRecordingVcax(string datafile, SaveRecord record, ExoidSettings settings)
        {
            return ft.StartRecordingVcax(datafile, record, settings, _logger);
        }

        /// <summary>
        /// Stop does not wait for the thread to exit.
        /// </summary>
        public void Stop()
        {
            if (ft == null) return;
            ft._keepProcessing = false;
        }

        public void StopRecording()
        {
            ft?.StopRecording(false);
        }

        protected virtual void OnNewData(float[][] data)
        {
            NewData?.Invoke(data);
        }

        protected virtual void OnOnNewBlockade(Blockade blockade)
        {
            OnNewBlockade?.Invoke(blockade);
        }

        private void Decimator_NewData(float[][] data)
        {
            OnNewData(data);
        }

        private void Ft_DataAvailable(float[][] data)
        {
            OnNewData(data);
        }

        private void HandleError(Exception crap)
        {
        }

        public delegate void NewBlockade(Blockade blockade);

        /// <summary>
        /// Owns the processing queue, filter, optional decimator and recording writer for one Start
        /// call. Its Process loop runs until _keepProcessing is cleared.
        /// </summary>
        internal class FilterThread
        {
            internal ConcurrentQueue<float[]> _dataQueue;
            internal EMA_VDF _filter;
            internal bool _keepProcessing;
            internal Thread _processThread;
            internal bool _recording;
            internal DataWriter _writer;

            public DecimationComb Decimator { get; }

            /// <summary>
            /// This overload uses a cutoff of 16000 with decimation on.
            /// </summary>
            internal FilterThread(int sampleRate) : this(sampleRate, 16000, true) { }

            internal FilterThread(int sampleRate, int cutOff, bool decimate)
            {
                _filter = new EMA_VDF(sampleRate, cutOff, -6);
                if (decimate) Decimator = new DecimationComb(sampleRate, cutOff, decimate);
                _processThread = new Thread(Process) { IsBackground = true };
                _dataQueue = new ConcurrentQueue<float[]>();
                _keepProcessing = true;

            }

            internal event VcaDevice.NewDataEvent DataAvailable;

            public void CancelRecording()
            {
                StopRecording(true);
            }

            public void PauseRecording(bool pause)
            {
                // Pausing only stops blocks from reaching the writer; the writer stays open.
                _recording = !pause;
            }

            public bool StartRecording(SaveRecord record, ExoidSettings settings, ExoidLogger.Logger log)
            {
                try
                {
                    _writer = new DataWriter(record, settings, log);
                    _recording = true;
                    return true;
                } catch (Exception e)
                {
                    log.LogError(e, groupName);
                    return false;
                }
            }

            public bool StartRecording(string archiveFileName, SaveRecord record, ExoidSettings settings, ExoidLogger.Logger log)
            {
                try
                {
                    _writer = new DataWriter(archiveFileName, record, settings, log);
                    _recording = true;
                    return true;
                } catch (Exception e)
                {
                    log.LogError(e, groupName);
                    return false;
                }
            }

            public bool StartRecordingVcax(string datafile, SaveRecord record, ExoidSettings exoid, ExoidLogger.Logger log)
            {
                try
                {
                    // Failures here are printed to the console rather than logged.
                    _writer = new DataWriter(datafile, record, exoid, log, true) ;
                    _recording = true;
                    return true;
                } catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    return false;
                }
            }

            public void StopRecording(bool cancel)
            {
                // Clearing the flag first stops Process from queueing new blocks while the writer
                // drains and closes.
                _recording = false;
                _writer?.Close(cancel);
            }

            internal void Process()
            {
                while (_keepProcessing)
                {
                    if ((_dataQueue.Count > 0) && _dataQueue.TryDequeue(out float[] data))
                    {
                        // Null blocks are skipped before they reach the writer or the filter.
                        if (data == null) continue;
                        if (_recording)
                        {
                            _writer?.Write(data);
                        }
                        // The block is wrapped as a single-channel jagged array to match the
                        // NewDataEvent signature.
                        var data2 = new float[1][];
                        data2[0] = data;
                        foreach (float i in data)
                            _filter.Add(i);

                        // With decimation on, the decimator raises the (thinned) data instead.
                        if (Decimator != null)
                            Decimator.Add(data);
                        else
                            DataAvailable?.Invoke(data2);
                    }
                };

                // On exit, recording is stopped without cancel, so the writer still flushes its
                // queued blocks to the file.
                _filter.Dispose();
                Decimator?.ShutDown();
                StopRecording(false);
            }
        }
    }
}
