/*
 * Holds one measurement's settings and its list of recordings as a protobuf-net contract, and
 * raises OnValueChanged whenever an event-backed property is set. The Recordings setter and Clone
 * subscribe each Recording's own OnValueChanged to a private forwarder, so a change inside any
 * attached recording also fires the measurement's event. CurrentRecordingIndex selects the active
 * recording, and CurrentRecording resolves it with bounds checks. CompletedRecordingCount tallies
 * the finished recordings. Clone copies the settings into a new measurement with fresh identifiers
 * and a copy of each recording.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace SyvoVik
{
	[ProtoContract]
	public class Measurement
	{
		private string _batch;
		private string _aperture;
		private string _apertureType;
		private string _sampleID;
		private List<CalibrationSet> _calibrationSets;
		private bool _completed;
		private int _currentRecordingIndex;
		private double _dilution;
		private string _electrolyteID;
		private string _label;
		private List<Recording> _recordings;
		private int _replicate;
		private string _measurementType;
		private AnalyteRecord _record;
		private Guid _id;
		private Guid _replicateId;
		private Guid _analyteId;

		[ProtoMember(1)]
		public string MeasurementType
		{
			get
			{
				return _measurementType;
			}
			set
			{
				_measurementType = value;
				if(OnValueChanged!=null)
				{
					OnValueChanged();
				}
			}
		}

		[ProtoMember(2)]
		public AnalyteRecord Record
		{
			get
			{
				return _record;
			}
			set
			{
				_record = value;
				if (OnValueChanged != null)
				{
					OnValueChanged();
				}
			}
		}

		[ProtoMember(5)]
		public string Batch
		{
			get
			{
				return _batch;
			}
			set
			{
				_batch = value;
				if(OnValueChanged!=null)
				{
					OnValueChanged();
				}
			}
		}

		[ProtoMember(10)]
		public string Aperture
		{
			get
			{
				return _aperture;
			}
			set
			{
				_aperture = value;
				if(OnValueChanged!=null)
				{
					OnValueChanged();
				}
			}
		}

		[ProtoMember(15)]
		public string ApertureType
		{
			get
			{
				return _apertureType;
			}
			set
			{
				_apertureType = value;
				if(OnValueChanged!=null)
				{
					OnValueChanged();
				}
			}
		}

		[ProtoMember(20)]
		public string SampleID
		{
			get
			{
				return _sampleID;
			}
			set
			{
				_sampleID = value;
				if(OnValueChanged!=null)
				{
					OnValueChanged();
				}
			}
		}

		[ProtoMember(22)]
		public int Replicate
		{
			get
			{
				return _replicate;
			}
			set
			{
				_replicate = value;
				if(OnValueChanged!=null)
				{
					OnValueChanged();
				}
			}
		}

		[ProtoMember(25)]
		public List<CalibrationSet> CalibrationSets
		{
			get
			{
				return _calibrationSets;
			}
			set
			{
				_calibrationSets = value;
				if(OnValueChanged!=null)
				{
					OnValueChanged();
				}
			}
		}

		[ProtoMember(30)]
		public bool Completed
		{
			get
			{
				return _completed;
			}
			set
			{
				_completed = value;
				if(OnValueChanged!=null)
				{
					OnValueChanged();
				}
			}
		}

		/// <summary>
		/// Returns null instead of throwing when the list is missing or empty or the index is
		/// outside 0..Count-1; with three recordings, an index of 3 or -1 gives null.
		/// </summary>
		[ProtoMember(35)]
		public Recording CurrentRecording
		{
			get
			{
				if(Recordings==null || Recordings.Count<1 || CurrentRecordingIndex<0 || CurrentRecordingIndex>=Recordings.Count)
				{
					return null;
				}
				else
				{
					return Recordings[CurrentRecordingIndex];
				}
			}
		}

		[ProtoMember(40)]
		public int CurrentRecordingIndex
		{
			get
			{
				return _currentRecordingIndex;
			}
			set
			{
				_currentRecordingIndex = value;
				if(OnValueChanged!=null)
				{
					OnValueChanged();
				}
			}
		}

		[ProtoMember(45)]
		public double Dilution
		{
			get
			{
				return _dilution;
			}
			set
			{
				_dilution = value;
				if(OnValueChanged!=null)
				{
					OnValueChanged();
				}
			}
		}

		[ProtoMember(50)]
		public string ElectrolyteID
		{
			get
			{
				return _electrolyteID;
			}
			set
			{
				_electrolyteID = value;
				if(OnValueChanged!=null)
				{
					OnValueChanged();
				}
			}
		}

		[ProtoMember(55)]
		public string Label
		{
			get
			{
				return _label;
			}
			set
			{
				_label = value;
				if(OnValueChanged!=null)
				{
					OnValueChanged();
				}
			}
		}

		[ProtoMember(60)]
		public List<Recording> Recordings
		{
			get
			{
				return _recordings;
			}
			set
			{
				_recordings = value;
				// Each recording in the assigned list gets the forwarder attached, so edits made
				// inside it reach this measurement's subscribers.
				foreach(Recording recording in _recordings)
				{
					recording.OnValueChanged += new Recording.ValueChanged(recording_OnValueChanged);
				}
				if(OnValueChanged!=null)
				{
					OnValueChanged();
				}
			}
		}

		/// <summary>
		/// ID, ReplicateGroup and AnalyteID, like Notes and the range properties below, change
		/// without raising OnValueChanged.
		/// </summary>
		[ProtoMember(70)]
		public Guid ID
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}

		[ProtoMember(80)]
		public Guid ReplicateGroup
		{
			get
			{
				return _replicateId;
			}
			set
			{
				_replicateId = value;
			}
		}
	
		[ProtoMember(90)]
		public Guid AnalyteID
		{
			get
			{
				return _analyteId;
			}
			set
			{
				_analyteId = value;
			}
		}

		[ProtoMember(100)]
		public string Notes { get; set; }

		/// <summary>
		/// Range used for the resolution graph
		/// </summary>
		[ProtoMember(115)]
		public int RangeMin { get; set; }

		[ProtoMember(125)]
		public int RangeMax { get; set; }

		/// <summary>
		/// Forwards a change in any subscribed Recording to this measurement's own listeners.
		/// </summary>
		private void recording_OnValueChanged()
		{
			if(OnValueChanged!=null)
			{
				OnValueChanged();
			}
		}


		public delegate void ValueChanged();
		public event ValueChanged OnValueChanged;

		/// <summary>
		/// Counts recordings whose Completed flag is set and gives 0 when the list is null; with
		/// four recordings of which two are completed, it returns 2.
		/// </summary>
		public int CompletedRecordingCount
		{
			get
			{
				int ret = 0;
				if (_recordings != null)
				{
					ret += _recordings.Count(rec => rec.Completed);
				}
				return ret;
			}
		}
		#region Constructor
		/// <summary>
		/// Every new instance, including each one made by Clone, starts with freshly generated ID
		/// and ReplicateGroup values.
		/// </summary>
		public Measurement()
		{
			_id = Guid.NewGuid();
			_replicateId = Guid.NewGuid();
		}
		#endregion

		/// <summary>
		/// Copies the settings, resets Replicate to 1, keeps the same Record value and AnalyteID,
		/// and leaves CalibrationSets, Notes and the range at their defaults. Handlers on this
		/// instance are not carried over, so the clone's own property sets during initialisation
		/// notify no one.
		/// </summary>
		public Measurement Clone()
		{
			Measurement clone = new Measurement()
			{
				Aperture = this.Aperture,
				AnalyteID = this.AnalyteID,
				ApertureType = this.ApertureType,
				Batch = this.Batch,
				Completed = this.Completed,
				CurrentRecordingIndex = this.CurrentRecordingIndex,
				Dilution = this.Dilution,
				ElectrolyteID = this.ElectrolyteID,
				Label = this.Label,
				MeasurementType = this.MeasurementType,
				Record = this.Record,
				Recordings = new List<Recording>(),
				Replicate = 1,
				SampleID = this.SampleID,
			};

			// The empty list assigned above went through the Recordings setter with nothing to
			// hook, so each cloned recording is attached to the clone's forwarder here as it is
			// added.
			foreach (Recording rec in Recordings)
			{
				Recording recClone = rec.Clone();
				recClone.OnValueChanged += new Recording.ValueChanged(clone.recording_OnValueChanged);
				clone.Recordings.Add(recClone);
			}

			return clone;
		}

		/// <summary>
		/// Treats any measurement whose type string does not contain "calibrationV1" as a sample.
		/// </summary>
		public bool IsSample()
		{
			return !MeasurementType.Contains("calibrationV1");
		}


	}
}
