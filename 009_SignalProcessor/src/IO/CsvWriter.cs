/*
 * Writes VcaDataRecord values as comma-separated text lines to a new file, using a background
 * thread that drains a shared queue. Callers on any thread use the Write overloads, which only
 * enqueue under _queueLock; the constructor creates the file, writes the header row and starts the
 * thread. Close(cancel) clears the recording flag and joins the thread. Without cancel, any
 * records still queued are written before the file is closed. With cancel, the queued records are
 * abandoned and the file is deleted.
 */
using System.IO;
using System.Collections.Generic;
using System.Threading;
using VCA.Streams;

namespace SignalProcessor.IO
{
    public class CsvWriter
    {
        private readonly StreamWriter _bw;
        private bool _cancel;
        /// <summary>
        /// Filled by the Write overloads and emptied by Process, always under _queueLock; Process
        /// sets it to null after it finishes.
        /// </summary>
        private Queue<VcaDataRecord> _dataQueue;
        private bool _keepRecording;
        private readonly Thread _recordThread;
        private readonly object _queueLock = new object();

        public string DataFile { get; }

        public CsvWriter(string fname)
        {
            DataFile = fname;
            // FileMode.CreateNew makes the constructor throw if the file already exists, so no
            // thread is started and nothing is written.
            var fs = new FileStream(fname, FileMode.CreateNew);
            // The initial capacity of 256000 reserves room up front, so large bursts do not regrow
            // the queue while the lock is held.
            _dataQueue = new Queue<VcaDataRecord>(256000);
            _bw = new StreamWriter(fs);
            WriteHeader();
            _keepRecording = true;
            _recordThread = new Thread(Process) { IsBackground = true };
            _recordThread.Start();
        }

        public void Close(bool cancel)
        {
            _cancel = cancel;
            _keepRecording = false;
            _recordThread.Join();
        }

        public void Write(VcaDataRecord value)
        {
            lock (_queueLock)
            {
                _dataQueue.Enqueue(value);
            }
        }

        public void Write(VcaDataRecord[] records)
        {
            foreach (var record in records)
            {
                Write(record);
            }
        }

        /// <summary>
        /// Each float becomes a record with only VcaSignal set, so the other five CSV columns carry
        /// the record's default values.
        /// </summary>
        public void Write(float[] data)
        {
            foreach (var item in data)
            {
                Write(new VcaDataRecord() { VcaSignal = item });
            }
        }

        private void Process()
        {
            while (true)
            {
                // The flag is read once, before the queue check. The loop only breaks when a pass
                // finds the queue empty after seeing the flag false, so records enqueued before
                // Close are still written.
                var running = _keepRecording;
                VcaDataRecord item = null;
                var hasItem = false;
                lock (_queueLock)
                {
                    // After Close(true), running is false and _cancel is true, so no more items
                    // are taken. The next pass then breaks with records left in the queue.
                    if (_dataQueue.Count > 0 && (running || !_cancel))
                    {
                        item = _dataQueue.Dequeue();
                        hasItem = true;
                    }
                }
                if (hasItem)
                {
                    // A null record is dequeued and dropped without writing a line.
                    if (item != null)
                    {
                        // The column order matches the header row from WriteHeader: Point, Signal,
                        // Baseline, Lower, Fitted, Metric.
                        var s = $"{item.Point},{item.VcaSignal},{item.Baseline},{item.Lower},{item.Fitted},{item.DetectionMetric}";
                        _bw.WriteLine(s);
                    }

                }
                else if (!running)
                {
                    break;
                }
                else
                {
                    // Sleeps only while the queue is empty.
                    Thread.Sleep(10);
                }
            }

            // Unless cancelled, items still queued when Close is called are written first.
            _bw.Flush();
            _bw.Close();
            _bw.Dispose();
            _dataQueue.Clear();
            _dataQueue = null;

            // The file is deleted only after the writer is closed; a failed delete is ignored.
            if (_cancel)
            {
                try
                {
                    File.Delete(DataFile);
                } catch { }
            }
        }

        private void WriteHeader()
        {
            _bw.WriteLine("Point,Signal,Baseline,Lower,Fitted,Metric");
        }
    }
}
