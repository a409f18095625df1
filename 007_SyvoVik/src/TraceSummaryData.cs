/*
 * Downsamples a trace into summary points for protobuf-net storage. TraceSummaryStream.Add feeds
 * each sample into a private accumulating SummaryTraceData, which tracks the minimum and maximum
 * of the signal, fitted and RMS values plus the time of its first sample. After SummaryStep
 * samples, that point is appended to Data and a fresh accumulator starts. TraceSummaryElement
 * separately holds a bias with its RMS and mean.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace SyvoVik
{
	[ProtoContract]
	public class TraceSummaryElement
	{
		[ProtoMember(5)]
		public double Bias {get;set;}
		[ProtoMember(10)]
		public double RMS {get;set;}
		[ProtoMember(15)]
		public double Mean {get;set;}
	}

	[ProtoContract]
	public class SummaryTraceData
	{
		/// <summary>
		/// The extremes start at opposite sentinels so that the first sample replaces both bounds,
		/// and Time stays NaN until a sample arrives.
		/// </summary>
		public SummaryTraceData()
		{
			Time = double.NaN;
			RMSMax = SignalMax = FittedMax = double.MinValue;
			RMSMin = SignalMin = FittedMin = double.MaxValue;
		}

		[ProtoMember(5)]
		public double FittedMax { get; set; }
		[ProtoMember(10)]
		public double FittedMin { get; set; }
		[ProtoMember(15)]
		public double SignalMax { get; set; }
		[ProtoMember(20)]
		public double SignalMin { get; set; }
		[ProtoMember(25, IsRequired = true)]
		public double Time { get; set; }
		[ProtoMember(30)]
		public double RMSMax { get; set; }
		[ProtoMember(35)]
		public double RMSMin { get; set; }
	}

	[ProtoContract]
	public class TraceSummaryStream
	{
		[ProtoMember(5)]
		public int SummaryStep { get; set; }
		[ProtoMember(10)]
		public List<SummaryTraceData> Data { get; set; }

		private SummaryTraceData _currentSummaryPoint;
		private int _summaryCount;

		public void Add(double time, double signal, double fitted, double rms)
		{
			if (_currentSummaryPoint == null)
			{
				_currentSummaryPoint = new SummaryTraceData();
			}

			if (Data == null)
			{
				Data = new List<SummaryTraceData>();
			}

			// The post-increment compares the count from before this sample, so only the first
			// sample of each bucket sets Time.
			if (_summaryCount++ <= 0)
			{
				_currentSummaryPoint.Time = time;
			}

			if (signal > _currentSummaryPoint.SignalMax)
			{
				_currentSummaryPoint.SignalMax = signal;
			}

			if (signal < _currentSummaryPoint.SignalMin)
			{
				_currentSummaryPoint.SignalMin = signal;
			}

			if (fitted > _currentSummaryPoint.FittedMax)
			{
				_currentSummaryPoint.FittedMax = fitted;
			}

			if (fitted < _currentSummaryPoint.FittedMin)
			{
				_currentSummaryPoint.FittedMin = fitted;
			}

			if (rms < _currentSummaryPoint.RMSMin)
			{
				_currentSummaryPoint.RMSMin = rms;
			}

			if (rms > _currentSummaryPoint.RMSMax)
			{
				_currentSummaryPoint.RMSMax = rms;
			}

			// With SummaryStep 3, calls one to three fill a point that is appended on the third
			// call; a SummaryStep of 0 or 1 appends on every call. Samples after the last full
			// bucket stay in the accumulator and are not in Data.
			if (_summaryCount >= SummaryStep)
			{
				Data.Add(_currentSummaryPoint);
				_summaryCount = 0;
				_currentSummaryPoint = new SummaryTraceData();
			}
		}


	}
}
