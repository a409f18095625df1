using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;

using SyvoVik;
using SyvoVik.aData.Dialogs;


namespace SignalProcessor
{
    public class TraceDetailView : IEnumerable<TraceBlockData>
    {
        #region Fields
        /// <summary>
        /// Samples per second; GetTimeIndex adds this many indices per whole second, so it has to
        /// agree with TimeStep (1 / 50000 = 2e-5 s).
        /// </summary>
        private const int	SampleRate = 50000;
        /// <summary>
        /// Two times 10E-06 is 2e-5 s, one sample period at 50 kHz, the same step the
        /// fifth-generation decoder multiplies time indices by.
        /// </summary>
        private const double TimeStep  = 2 * 10E-06;

        /// <summary>
        /// Indexed by sample number, so it holds as many entries as the view will show, or null
        /// before SetData has loaded anything.
        /// </summary>
        private TraceBlockData[] _data;

        private double _end;
        private int _endPoint;
        private string _idfsArchive;
        private int _maxIndex;
        private double _maxTime;
        private readonly IWin32Window _parent;
        private string _rawFile;
        private double _start;
        private int _startPoint;
        #endregion

        #region Properties
        public bool DataUpdated { get; set; }

        /// <summary>
        /// Setting End snaps it to the nearest sample, so reading End back can return a slightly
        /// different value than was set.
        /// </summary>
        public double End
        {
            get
            {
                return _end;
            }
            set
            {
                _end       = value;
                EndPoint = GetTimeIndex(value);
            }
        }

        public MouseEventArgs FirstMouseEvent { get; set; }

        /// <summary>
        /// Setting Start snaps it to the nearest sample through StartPoint, so Start always equals
        /// StartPoint times TimeStep.
        /// </summary>
        public double Start
        {
            get
            {
                return _start;
            }
            set
            {
                _start       = value;
                StartPoint = GetTimeIndex(value);
            }
        }

        /// <summary>
        /// Writing the index also rewrites _end, keeping the time and the sample index in step.
        /// </summary>
        private int EndPoint
        {
            get
            {
                return _endPoint;
            }
            set
            {
                _endPoint = value;
                _end       = GetTime(_endPoint);
            }
        }

        private int StartPoint
        {
            get
            {
                return _startPoint;
            }
            set
            {
                _startPoint = value;
                _start   = GetTime(_startPoint);
            }
        }
        #endregion

        public TraceDetailView(IWin32Window parent)
        {
            _parent = parent;
        }

        #region Public methods
        /// <summary>
        /// Reads back the data points from start to end
        /// this function interrogates the raw data to reproduce the
        /// time stamped data series
        /// </summary>
        public IEnumerator<TraceBlockData> GetEnumerator()
        {
            // The range is half-open, so the sample at EndPoint is never yielded, and points past
            // the loaded data come back as null.
            for(var i=StartPoint; i < EndPoint; i++)
            {
                yield return GetPoint(i);
            }
        }
        /// <summary>
        /// Centers the view on a specific time.  Do not change the number of points displayed
        /// </summary>
        /// <param name="timePoint">The time point to center the view on</param>
        public void CenterOn(double timePoint)
        {
            // Negative times and times past the end of the trace leave the view unchanged instead
            // of being clamped.
            if(timePoint < 0)
            {
                return;
            }

            var index = GetTimeIndex(timePoint);

            if(index > _maxIndex)
            {
                return;
            }

            // Integer division, so an odd-width window loses one point when it is recentred, e.g.
            // width 1001 becomes 500 each side, so 1000.
            var diffPoints = (EndPoint - StartPoint)/2;

            var startPoint = index - diffPoints;

            // Clamping only one side makes the window narrower near the start or end of the trace
            // rather than shifting it.
            if (startPoint < 0)
            {
                startPoint = 0;
            }

            StartPoint = startPoint;

            var endPoint = index + diffPoints;

            if (endPoint > _maxIndex)
            {
                endPoint = _maxIndex;
            }

            EndPoint = endPoint;
        }

        /// <summary>
        /// Gets the data points from timePoint start to end
        /// </summary>
        public IEnumerator<TraceBlockData> DataRange(double start, double end)
        {
            // Start has to be set before End, and the enumerator reads StartPoint and EndPoint
            // lazily, so later moves change what an unfinished enumeration yields.
            Start = start;
            End = end;
            return GetEnumerator();
        }

        /// <summary>
        /// moves the view along the time step
        /// </summary>
        /// <param name="steps">positive to move the view later in time,
        /// negative to move the view earlier in time</param>
        public void Move(int steps)
        {
            // One step moves by one whole window width, e.g. a 1000-point window with steps = -2
            // moves 2000 points earlier.
            var stepSize = (EndPoint - StartPoint)*steps;

            var startPoint = StartPoint + stepSize;

            if (startPoint < 0)
            {
                startPoint = 0;
            }

            // Keeps at least 100 points between the start and _maxIndex so the view never closes
            // up at the end of the trace.
            if(startPoint > (_maxIndex - 100))
            {
                startPoint = Math.Max(0, _maxIndex - 100);
            }

            StartPoint = startPoint;
            // This is required because StartPoint might not change
            _start     = GetTime(StartPoint);

            var endPoint = EndPoint + stepSize;

            // Mirrors the 100-point floor at the start, so moving earlier still leaves a window at
            // least 100 points wide.
            if (endPoint < 100)
            {
                endPoint = 100;
            }

            if (endPoint > _maxIndex)
            {
                endPoint = _maxIndex;
            }

            EndPoint = endPoint;
            // EndPoint might not change
            _end     = GetTime(EndPoint);
        }
		
        public void MoveTo(double timePoint)
        {
            if(timePoint < 0)
            {
                return;
            }

            var index = GetTimeIndex(timePoint);

            // Rejects targets within 100 points of the end, the same margin Move keeps.
            if (index > (_maxIndex - 100))
            {
                return;
            }

            // The width is taken before StartPoint changes, so the view keeps its size unless the
            // end is clamped.
            var diffPoints = EndPoint - StartPoint;

            StartPoint = index;

            var endPoint = StartPoint + diffPoints;

            if (endPoint > _maxIndex)
            {
                endPoint = _maxIndex;
            }

            EndPoint = endPoint;
        }

        /// <summary>
        /// Sets the archive and raw trace file to display and loads its data
        /// </summary>
        /// <param name="archive">The archive holding the raw trace</param>
        /// <param name="rf">The raw trace file</param>
        /// <param name="maxTime">The length of the trace in seconds</param>
        public void SetData(string archive, string rf, double maxTime)
        {
            _idfsArchive = archive;
            _rawFile     = rf;
            // GetTimeIndex clamps to _maxIndex, so it is lifted first to let the real limit be
            // computed from maxTime without an old clamp interfering.
            _maxIndex    = int.MaxValue;

            // A NaN or negative length falls back to one second, and lengths are capped at 11
            // minutes (660 s, index 33,000,000).
            if (double.IsNaN(maxTime) || maxTime < 0)
            {
                maxTime = 1;
            }
            if (maxTime > 11 * 60)
            {
                maxTime = 11 * 60;
            }
            _maxIndex = GetTimeIndex(maxTime);
            _maxTime = maxTime;


            var tp = new TraceProcessor();

            // Blocks behind a modal progress dialog until the background load finishes, and may
            // return null if the load fails.
            _data = tp.LoadData(_parent, archive, rf);

            Start = 0;
            // The initial view is the first 20 ms, which is 1000 samples at 2e-5 s.
            End   = 20 * 0.001;
        }

        /// <summary>
        /// zooms in or out of the center of the view by the
        /// specified amount.  If zoomVal is greater than 1, the zoom
        /// is positive (making the data points more diffuse) and
        /// conversely if zoomVal is less than one the zoom is negative (making
        /// the data points more granular)
        /// </summary>
        /// <param name="zoomVal">Positive number greater than one for positive
        /// zoom, positive number less than one for negative zoom</param>
        public void Zoom(double zoomVal)
        {
            // this function was modified to preserve the center of 
            // the zoom view
            // first calculate the distance between the start item and
            // the midpoint
            var diffPoints	= (EndPoint - StartPoint)/2; 

            // prevent zooming out beyond 25000 points each side of the
            // center point, and zooming in below 50 points each side
            if( (zoomVal < 1) && (diffPoints >= 25000))
            {
                // A zoom value below 1 widens the window, so this stops it at 50000 points in all.
                return;
            }

            // A zoom value above 1 narrows the window, so this stops it near 100 points.
            if ((zoomVal > 1) && (diffPoints <= 50))
            {
                return;
            }

            // calculat the midpoint of the current data view 
            var midPoint = StartPoint + diffPoints;

            // apply the zoom value to the diffection between the start and
            // mid or midpoint and end (geometric zoom inward or outwards from
            // their midpoints
            diffPoints = Convert.ToInt32(Math.Round(diffPoints/zoomVal));

            // calculate the new start value.  If this will make start point
            // negative (concave to the lower series), chop it off at zero
            var newStart = midPoint - diffPoints;

            if (newStart < 0) 
            {
                newStart = 0;
            }

            StartPoint = newStart;

            // calculate the new end value.  If this will make end point
            // greater than the maximum number of points, chop off the end 
            // (concave to the higher series).
            var newEnd = midPoint + diffPoints;

            if(newEnd > _maxIndex)
            {
                newEnd = _maxIndex;
            }

            EndPoint   = newEnd;
        }
        #endregion

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #region Private methods

        private TraceBlockData GetPoint(int index)
        {
            // Indices past the loaded data give null; callers iterating the view must expect null
            // entries.
            if (_data != null && index < _data.Length)
            {
                return _data[index];
            }

            return null;
        }

        /// <summary>
        /// Gets the nearest calculated time point by way of abstraction
        /// (to avoid precision errors introduced by double assignment)
        /// </summary>
        private double GetTime(int timePoint)
        {
            // Times come from multiplying the index, not from adding steps, so rounding error does
            // not build up across a trace.
            return timePoint*TimeStep;
        }

        /// <summary>
        /// Finds the timestep index, rounded to the nearest timestep
        /// the index is equivalent to the number of time steps from 0
        /// to the time point, so a convenient collection reference
        /// </summary>
        private int GetTimeIndex(double time)
        {
            if (double.IsNaN(time))
            {
                return 0;
            }
            // Whole seconds and the fraction are converted apart, e.g. 1.5 s gives 50000 +
            // round(0.5 / 2e-5) = 75000.
            var baseTime = Convert.ToInt32(Math.Floor(time));

            // Convert.ToInt32 throws OverflowException for very large times, because the clamp
            // below only runs after the conversion.
            var offset   = Convert.ToInt32(Math.Round( (time - baseTime)/TimeStep)) +
                            baseTime * SampleRate;

            if (offset < 0)
            {
                offset = 0;
            }

            if (offset > _maxIndex)
            {
                offset = _maxIndex;
            }
            return offset;
        }


        /// <summary>
        /// stub for handling ultimate exceptions (that should not happen)
        /// </summary>
        /// <param name="eCrap"></param>
        private void HandleError(Exception eCrap)
        {
        }
        #endregion
        private class LoadBlockargs
        {
            internal int Block { get; set; }
            internal ProgressWindow ProgressDialog { get; set; }
        }
    }
}
