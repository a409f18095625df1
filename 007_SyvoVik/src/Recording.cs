/*
 * Describes one recording run's parameters (bias, pressure, rate, stretch, run-time limits,
 * particle cap) as a protobuf-net contract. Every property setter, ID included, stores the value
 * and then raises OnValueChanged. Measurement subscribes to that event so changes propagate
 * upward. Clone produces a separate copy with a new ID.
 */
using System;
using ProtoBuf;

namespace SyvoVik
{
	[ProtoContract]
	public class Recording
	{
		private double _bias;
		private bool _completed;
		private Guid _id;
		private int _maxParticleCount;
		private double _maxRunTime;
		private string _name;
		private double _pressure;
		private double _rate;
		private double _stretch;
		private double _minRunTime;

		/// <summary>
		/// The delegate takes no arguments, so listeners learn only that something changed, not
		/// which property or value.
		/// </summary>
		public delegate void ValueChanged();
		public event ValueChanged OnValueChanged;

		[ProtoMember(5)]
		public double Bias
		{
			get
			{
				return _bias;
			}
			set
			{
				_bias = value;
				if(OnValueChanged!=null)
				{
					OnValueChanged();
				}
			}
		}

		[ProtoMember(10)]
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

		[ProtoMember(15)]
		public Guid ID
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
				if (OnValueChanged != null)
				{
					OnValueChanged();
				}
			}
		}

		[ProtoMember(20)]
		public int MaxParticleCount
		{
			get
			{
				return _maxParticleCount;
			}
			set
			{
				_maxParticleCount = value;
				if(OnValueChanged!=null)
				{
					OnValueChanged();
				}
			}
		}

		[ProtoMember(24)]
		public double MinRunTime
		{
			get
			{
				return _minRunTime;
			}
			set
			{
				_minRunTime = value;
				if(OnValueChanged!=null)
				{
					OnValueChanged();
				}
			}
		}

		[ProtoMember(25)]
		public double MaxRunTime
		{
			get
			{
				return _maxRunTime;
			}
			set
			{
				_maxRunTime = value;
				if(OnValueChanged!=null)
				{
					OnValueChanged();
				}
			}
		}

		[ProtoMember(30)]
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
				if(OnValueChanged!=null)
				{
					OnValueChanged();
				}
			}
		}

		[ProtoMember(35)]
		public double Pressure
		{
			get
			{
				return _pressure;
			}
			set
			{
				_pressure = value;
				if(OnValueChanged!=null)
				{
					OnValueChanged();
				}
			}
		}

		[ProtoMember(40)]
		public double Rate
		{
			get
			{
				return _rate;
			}
			set
			{
				_rate = value;
				if(OnValueChanged!=null)
				{
					OnValueChanged();
				}
			}
		}

		[ProtoMember(45)]
		public double Stretch
		{
			get
			{
				return _stretch;
			}
			set
			{
				_stretch = value;
				if(OnValueChanged!=null)
				{
					OnValueChanged();
				}
			}
		}

		/// <summary>
		/// Copies every field except ID, which gets a new Guid, so the copy has its own identity.
		/// Subscribers to this instance are not copied, which leaves Measurement.Clone to attach
		/// its own handler.
		/// </summary>
		public Recording Clone()
		{
			Recording rec = new Recording()
			{
				Bias = this.Bias,
				Completed = this.Completed,
				ID = Guid.NewGuid(), 
				MaxParticleCount = this.MaxParticleCount,
				MinRunTime = this.MinRunTime,
				MaxRunTime = this.MaxRunTime,
				Name = this.Name,
				Pressure = this.Pressure,
				Rate = this.Rate,
				Stretch = this.Stretch
			};

			return rec;
		}
	}
}
