/*
 * Abstract base for recorders that save a DataStream's output. Passing a stream to the constructor
 * links the two both ways by setting the stream's Recorder, so DataStream.Process reaches Write.
 * Recording is the on/off flag that subclasses set in Start, Pause, Resume and Stop.
 */
using System.IO;

namespace SyvoVik.aData.Streams
{
    public abstract class DataStreamRecorder<T>
        where T : new()
    {
        #region Protected Fields

        protected DataStream<T> _data;

        #endregion Protected Fields

        #region Public Constructors

        public DataStreamRecorder(DataStream<T> Stream)
        {
            if (Stream != null)
            {
                _data = Stream;
                _data.Recorder = this;
            }
        }
        public DataStreamRecorder()
        {
        }
        #endregion Public Constructors
        #region Protected Properties

        protected bool Recording { get; set; }

        #endregion Protected Properties
        #region Public Methods

        public abstract void Pause();

        public abstract void Resume();

        public abstract bool Start(string _file);

        public abstract bool Start(Stream stream);

        public abstract void Stop();

        public abstract void Write();

        #endregion Public Methods
    }
}
