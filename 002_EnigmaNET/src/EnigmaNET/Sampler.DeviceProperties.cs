/*
 * Exposes the device held by mrImpl as Sampler properties and methods. Most members first check
 * mrImpl.mDev and fall back to 0, false, an empty string or the last cached value when there is no
 * device. Readings such as test mode and position come from the device only when their cache says
 * a refresh is needed. Setters and commands call ForceRefresh on the matching cache, so the next
 * read goes to the device again. Connections are chosen by name or index from
 * AvaliableConnections, and a firmware upload can block or run on a background task.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Threading.Tasks;

namespace EnigmaNET
{
	public partial class Sampler
	{
		/// <summary>
		/// With bConnect false the sampler waits for Connect().
		/// </summary>
		public Sampler(bool bConnect) : this()
		{
			if (bConnect)
			{
				Connect();
			}
		}

		#region System Analog Inputs

		/// <summary>
		/// Inputs 1 to 6 map straight onto the sampler's indexer positions 1 to 6.
		/// </summary>
		public ushort AnalogInput1 => this[1];
		public ushort AnalogInput2 => this[2];
		public ushort AnalogInput3 => this[3];
		public ushort AnalogInput4 => this[4];
		public ushort AnalogInput5 => this[5];
		public ushort AnalogInput6 => this[6];

		#endregion System Analog Inputs

		#region Connection

		[System.ComponentModel.Category("Connection"),
		System.ComponentModel.Description("Names of the connections to choose from")]
		public unsafe ArrayList AvaliableConnections
		{
			get
			{
				// Without a device this gives an empty list rather than null, so the IndexOf and
				// Count calls in CurrentConnection's setter still work.
				return (mrImpl.mDev != null) ? new ArrayList(Module1.GetConnectionNames(mrImpl.mDev)) : new ArrayList();
			}
		}

		/// <summary>
		/// Setting a name (or the index of one) from AvaliableConnections disconnects and connects
		/// to it; any other value throws ArgumentException.
		/// </summary>
		[System.ComponentModel.Category("Connection"),
		System.ComponentModel.Description("Name of the connection in use"),
		TypeConverter(typeof(ConnectionNameConverter))]
		public unsafe string CurrentConnection
		{
			get
			{
				// The list is looked up only while connected; when disconnected the getter returns
				// an empty string without indexing it.
				return Connected ? (string)AvaliableConnections[mrImpl.miConnection] : "";
			}
			set
			{
				ArrayList rNames = AvaliableConnections;
				// A name match wins; otherwise the value must parse as an index in 0..Count-1.
				// With names {"USB","LAN"}, "LAN" and "1" both give index 1, while "2" throws.
				int iIndex = rNames.IndexOf(value);
				if (iIndex < 0 && (!int.TryParse(value, out iIndex) || iIndex < 0 || iIndex >= rNames.Count))
				{
					throw new ArgumentException("No such connection: " + value);
				}
				// Any open connection is dropped before the new index is stored and used.
				if (Connected)
				{
					Module1.Disconnect(mrImpl.mDev);
				}
				mrImpl.miConnection = iIndex;
				Module1.aik(mrImpl.mDev, iIndex);
			}
		}

		#endregion Connection

		#region Version Information

		[System.ComponentModel.Category("Version Information")]
		public unsafe string BootLoaderVersionString => (mrImpl.mDev != null) ? Module1.GetVersionString(mrImpl.mDev) : "";

		[System.ComponentModel.Category("Version Information")]
		public unsafe string FirmwareVersionString => (mrImpl.mDev != null) ? Module1.GetVersionString(mrImpl.mDev) : "";

		[System.ComponentModel.Category("Version Information")]
		public unsafe string FPGAVersionString => (mrImpl.mDev != null) ? Module1.GetVersionString(mrImpl.mDev) : "";

		[System.ComponentModel.Category("Version Information")]
		public unsafe string HardwareVersionString => (mrImpl.mDev != null) ? Module1.GetVersionString(mrImpl.mDev) : "";

		[System.ComponentModel.Category("Version Information")]
		public unsafe string SafeImageVersionString => (mrImpl.mDev != null) ? Module1.GetVersionString(mrImpl.mDev) : "";

		#endregion Version Information

		#region Test tones

		[Category("Replay and testability"), Description("Test mode")]
		public unsafe TestModeType TestMode
		{
			set
			{
				if (mrImpl.mDev != null)
				{
					Module1.SetTestMode(mrImpl.mDev, (int)value);
				}
				// Refresh is forced even when there is no device, so the next get does not return
				// a mode cached before the set.
				mrImpl.mTestModeCache.ForceRefresh();
			}
			get
			{
				// The device is queried only once the cache has expired, through its refresh
				// interval or its invalidation count. Otherwise, and always when there is no
				// device, the cached value is returned.
				if (mrImpl.mDev != null && mrImpl.mTestModeCache.RefreshNeeded())
				{
					mrImpl.mTestModeCache.Value = (TestModeType)Module1.GetTestMode(mrImpl.mDev);
				}
				return mrImpl.mTestModeCache.Value;
			}
		}

		[Category("Replay and testability"), Description("Frequency of the hardware test tone [Hz]")]
		public float HardwareToneFrequency
		{
			// The flag passed to mrImpl selects the hardware tone (true) or the firmware tone
			// (false), and each tone has its own cache.
			set { mrImpl.SetToneFrequency(mrImpl.mHwNcoFreq, true, value); }
			get { return mrImpl.GetToneFrequency(mrImpl.mHwNcoFreq, true); }
		}

		[Category("Replay and testability"), Description("Frequency of the firmware test tone [Hz]")]
		public float FirmwareToneFrequency
		{
			set { mrImpl.SetToneFrequency(mrImpl.mSwNcoFreq, false, value); }
			get { return mrImpl.GetToneFrequency(mrImpl.mSwNcoFreq, false); }
		}

		#endregion Test tones

		#region Position and Motor Control

		[Category("Position and Motor Control"), Description("Extension across fingers [mm]")]
		public unsafe float Position
		{
			get
			{
				if (mrImpl.mDev != null && mrImpl.mPositionCache.RefreshNeeded())
				{
					mrImpl.mPositionCache.Value = Module1.GetPosition(mrImpl.mDev);
				}
				return mrImpl.mPositionCache.Value;
			}
		}

		/// <summary>
		/// Bit 0 of the limit flags is the lower limit, bit 1 the upper.
		/// </summary>
		[Category("Position and Motor Control")]
		public bool LowerPositionLimitReached => (mrImpl.PositionLimits() & 1) != 0;

		/// <summary>
		/// Flags value 3 sets both limits. Both properties share one cached read through
		/// PositionLimits.
		/// </summary>
		[Category("Position and Motor Control")]
		public bool UpperPositionLimitReached => (mrImpl.PositionLimits() & 2) != 0;

		public unsafe bool MoveToPosition(double position)
		{
			// The cache is cleared first, so the next Position read asks the device. The method
			// returns false when there is no device.
			mrImpl.mPositionCache.ForceRefresh();
			return mrImpl.mDev != null && Module1.SetPosition(mrImpl.mDev, (float)position);
		}

		/// <summary>
		/// Takes the present position to be the given one, without moving.
		/// </summary>
		public unsafe bool SetCurrentPositionTo(double position)
		{
			mrImpl.mPositionCache.ForceRefresh();
			return mrImpl.mDev != null && Module1.SetPosition(mrImpl.mDev, (float)position);
		}

		public bool SetZeroPosition()
		{
			return SetCurrentPositionTo(0);
		}

		public unsafe bool PerformCalibration()
		{
			mrImpl.mSysStatusCacheCache.ForceRefresh();
			return mrImpl.mDev != null && Module1.PerformCalibration(mrImpl.mDev);
		}

		#endregion Position and Motor Control

		#region Firmware upload

		/// <summary>
		/// Progress of the last UploadImage in percent.
		/// </summary>
		public unsafe int GetUploadProgress()
		{
			// Reports 0 when there is no device.
			return (mrImpl.mDev != null) ? Module1.GetUploadProgress(mrImpl.mDev) : 0;
		}

		/// <summary>
		/// Without blocking the upload runs in the background and returns true at once.
		/// </summary>
		public unsafe bool UploadImage(string filename, bool blocking)
		{
			if (mrImpl.mDev == null)
			{
				return false;
			}
			if (blocking)
			{
				return Module1.UploadImage(mrImpl.mDev, filename);
			}
			// The task calls this method again with blocking set to true. The true returned here
			// only means the task was started; progress is read with GetUploadProgress.
			Task.Run(() => UploadImage(filename, true));
			return true;
		}

		#endregion Firmware upload
	}
}
