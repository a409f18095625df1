using System;
using System.Timers;
using System.IO;
using System.Runtime.InteropServices;

namespace EnigmaNET {
	public partial class SamplerImpl : IDisposable {
		/// <summary>
		/// Shared by all instances. Changing it also changes how far ForceRefresh backdates each
		/// cache.
		/// </summary>
		public static UInt32 msuCacheRefreshInterval = 300;  // number of ms after which cached content should be refreshed
		public static UInt32 msuCacheInvalidateCnt = 0;
		public static bool msbVerbose = false;

		/// <summary>
		/// Each pointer is nulled after delete, so a second Dispose or the finalizer path never
		/// frees the same buffer twice.
		/// </summary>
		private unsafe void FreeUnmanagedBuffers() {
			// Clean up unmanaged resources
			if (mpSysStatus != null) {
				// free buffer memory allocated in unmanaged code
				Module1.delete(mpSysStatus);
				mpSysStatus = null;
			}
			if (mpADCValues != null) {
				// free buffer memory allocated in unmanaged code
				Module1.delete(mpADCValues);
				mpADCValues = null;
			}
			if (mpBiquadCoeffs != null) {
				// free buffer memory allocated in unmanaged code
				Module1.delete(mpBiquadCoeffs);
				mpBiquadCoeffs = null;
			}
		}
		// finalizer in case client doesn't release this class when done
		private void FinalizeImpl() {
			// Goes through Dispose(), then Dispose(true), so the native buffers are freed on the
			// finalizer path as well.
			Dispose();
		}

		public unsafe EnigmaParameter* GetDiscoveryParam(int iObjectId, int iParamId) {
			// Returns null when no device is attached.
			if (mDev != null)
				return Module1.GetDiscoveryParam(mDev, (UInt32)iObjectId, (UInt32)iParamId);
			return null;
		}

		/// <summary>
		/// Marshals the result as a one-byte bool for native callers.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool IsConnected() {
			// Reports false when no device pointer is set, without calling into native code.
			bool bConnected = mDev != null ? Module1.HasAcquisitionSystem(mDev) : false;
			return bConnected;
		}

		public unsafe void UpdateSystemStatus() {
			if (mSysStatusCacheCache.RefreshNeeded()) {	// if caches invalidated then repopulate caches
				if (mDev != null && Module1.GetSystemStatus(mDev, mpSysStatus))
					mSysStatusCacheCache.RefreshDone();
				else {
					// On failure, or with no device, the buffer is zeroed (32 bytes) rather than
					// left stale. ForceRefresh makes the next call try the device again.
					Module1.memset(mpSysStatus, 0, 32);
					mSysStatusCacheCache.ForceRefresh();
				}
			}
		}

		public unsafe void UpdateADCValues() {
			if (mADCValuesCache.RefreshNeeded()) {	// if caches invalidated then repopulate caches
				if (mDev != null && Module1.GetADCValues(mDev, mpADCValues))
					mADCValuesCache.RefreshDone();
				else {
					// Zeroes 4 * 4 = 16 bytes, then forces a retry on the next call.
					Module1.memset(mpADCValues, 0, 4 * 4);
					mADCValuesCache.ForceRefresh();
				}
			}
		}

		public unsafe void UpdateBiquadCoeffs() {
			if (mBiquadCoeffsCache.RefreshNeeded()) {	// if caches invalidated then repopulate caches
				if (mDev != null && Module1.GetBiquadCoeffs(mDev, mpBiquadCoeffs))
					mBiquadCoeffsCache.RefreshDone();
				else {
					// Zeroes 4 * 2 * 3 = 24 bytes, then forces a retry on the next call.
					Module1.memset(mpBiquadCoeffs, 0, 4 * 2 * 3);
					mBiquadCoeffsCache.ForceRefresh();
				}
			}
		}

		public void InvalidateCaches() {
			// The counter is static, so one call reaches every cache of every SamplerImpl
			// instance, not just this one.
			++msuCacheInvalidateCnt;
		}

		public partial class ShortCache {
			private Int16  mVal;
			private UInt32 muLastRefresh;
			private UInt32 muInvalidateCnt;

			public ShortCache() {
				ForceRefresh();
			}
			public void RefreshDone() {
				muLastRefresh = Module1.GetTickCount();
				// Records the global invalidation count at refresh time. A later InvalidateCaches
				// call leaves this stored value behind the static counter.
				muInvalidateCnt = SamplerImpl.msuCacheInvalidateCnt;
			}
			public void ForceRefresh() {
				// Backdates the last refresh by one full interval, so the cache looks as old as
				// the interval. This is unsigned arithmetic: in an unchecked context it wraps if
				// the tick count is below the interval.
				muLastRefresh = Module1.GetTickCount() - SamplerImpl.msuCacheRefreshInterval;
			}
			public Int16 Value {
				get { return mVal; }
				// Setting a value counts as a refresh, so a locally written value is served until
				// the cache expires or is invalidated.
				set { mVal = value;  RefreshDone(); }
			}
		}

		public partial class AmplifierGainCache {
			private Sampler.AmplifierGainType mVal;
			private UInt32 muLastRefresh;
			private UInt32 muInvalidateCnt;

			public AmplifierGainCache() {
				ForceRefresh();
			}
			public void RefreshDone() {
				muLastRefresh = Module1.GetTickCount();
				muInvalidateCnt = SamplerImpl.msuCacheInvalidateCnt;
			}
			public void ForceRefresh() {
				muLastRefresh = Module1.GetTickCount() - SamplerImpl.msuCacheRefreshInterval;
			}
			public Sampler.AmplifierGainType Value {
				get { return mVal; }
				set { mVal = value;  RefreshDone(); }
			}
		}
		public partial class TestModeCache {
			private Sampler.TestModeType mVal;
			private UInt32 muLastRefresh;
			private UInt32 muInvalidateCnt;

			public TestModeCache() {
				ForceRefresh();
			}
			public void RefreshDone() {
				muLastRefresh = Module1.GetTickCount();
				muInvalidateCnt = SamplerImpl.msuCacheInvalidateCnt;
			}
			public void ForceRefresh() {
				muLastRefresh = Module1.GetTickCount() - SamplerImpl.msuCacheRefreshInterval;
			}
			public Sampler.TestModeType Value {
				get { return mVal; }
				set { mVal = value;  RefreshDone(); }
			}
		}
		public partial class FloatCache  {
			private float  mVal;
			private UInt32 muLastRefresh;
			private UInt32 muInvalidateCnt;

			public FloatCache() {
				ForceRefresh();
			}
			public void RefreshDone() {
				muLastRefresh = Module1.GetTickCount();
				muInvalidateCnt = SamplerImpl.msuCacheInvalidateCnt;
			}
			public void ForceRefresh() {
				muLastRefresh = Module1.GetTickCount() - SamplerImpl.msuCacheRefreshInterval;
			}
			public float Value {
				get { return mVal; }
				set { mVal = value;  RefreshDone(); }
			}
		}
		public partial class UShortCache {
			private UInt16 mVal;
			private UInt32 muLastRefresh;
			private UInt32 muInvalidateCnt;

			public UShortCache() {
				ForceRefresh();
			}
			public void RefreshDone() {
				muLastRefresh = Module1.GetTickCount();
				muInvalidateCnt = SamplerImpl.msuCacheInvalidateCnt;
			}
			public void ForceRefresh() {
				muLastRefresh = Module1.GetTickCount() - SamplerImpl.msuCacheRefreshInterval;
			}
			public UInt16 Value {
				get { return mVal; }
				set { mVal = value;  RefreshDone(); }
			}
		}
		public partial class BoolCache {
			private bool mVal;
			private UInt32 muLastRefresh;
			private UInt32 muInvalidateCnt;

			public BoolCache() {
				ForceRefresh();
			}
			public void RefreshDone() {
				muLastRefresh = Module1.GetTickCount();
				muInvalidateCnt = SamplerImpl.msuCacheInvalidateCnt;
			}
			public void ForceRefresh() {
				muLastRefresh = Module1.GetTickCount() - SamplerImpl.msuCacheRefreshInterval;
			}
			public bool Value {
				[return: MarshalAs(UnmanagedType.U1)]
				get { return mVal; }
				[param: MarshalAs(UnmanagedType.U1)]
				set { mVal = value;  RefreshDone(); }
			}
		}

		public unsafe EnigmaDevice* mDev = null;
		public unsafe DocumentObserver* mObserver = null;
		public unsafe DataTransferObject* mDataTransferObject;

		/// Static parameter values that are set when loading the file
		public RangeParameter mrHighCurrentRange = null;
		public RangeParameter mrLowCurrentRange = null;
		public RangeParameter mrSatHighCurrentRange = null;
		public RangeParameter mrSatLowCurrentRange = null;
		public RangeParameter mrBiasVoltageRange = null;
		public RangeParameter mrPositionRange = null;
		public ScalarParameter mrSampleRate = null;
		public UnsignedScalarParameter mrDeviceID = null;

		public readonly ShortCache mBiasCacheCache = new ShortCache();
		public readonly ShortCache mSysStatusCacheCache = new ShortCache();
		public unsafe Enigma3SysStatus_t* mpSysStatus = null;
		public readonly ShortCache mADCValuesCache = new ShortCache();
		public unsafe ADCValues_t* mpADCValues = null;
		public readonly ShortCache mBiquadCoeffsCache = new ShortCache();
		public unsafe FPGADataBiquadCoeffs_t* mpBiquadCoeffs = null;
		public readonly AmplifierGainCache mGainCache = new AmplifierGainCache();
		public readonly TestModeCache mTestModeCache = new TestModeCache();
		public readonly FloatCache mHwNcoFreq = new FloatCache();
		public readonly FloatCache mSwNcoFreq = new FloatCache();
		public readonly FloatCache mPositionCache = new FloatCache();
		public readonly FloatCache mCalibPositionCache = new FloatCache();
		public readonly UShortCache mPositionLimitsCache = new UShortCache();
		public readonly FloatCache mDebounceCache = new FloatCache();
		public readonly ShortCache mHighGainSlopeCache = new ShortCache();
		public readonly ShortCache mHighGainOffsetCache = new ShortCache();
		public readonly ShortCache mLowGainSlopeCache = new ShortCache();
		public readonly ShortCache mLowGainOffsetCache = new ShortCache();
		public readonly ShortCache mBiasSlopeCache = new ShortCache();
		public readonly ShortCache mBiasOffsetCache = new ShortCache();
		public readonly BoolCache mFilterEnabledCache = new BoolCache();
		public readonly FloatCache mSampleRateCache = new FloatCache();

		public Sampler mrSampler = null;  // reference to managed object that owns this module, exists alongside unmanaged version
		public Timer mrReplayTimer = null;
		public string mrReplayFile = "";
		public string mrReplayVariableName = "";
		public int miReplayPosition = 0;
		public int miReplaySize = 0;
		public bool mbReplayLoop = false;
		public Sampler.ReplayContentType mReplayContent = Sampler.ReplayContentType.kRawInt32;
		public int miReplayColumn = 1;
		public byte[] mrReplayData = null;
        
		[return: MarshalAs(UnmanagedType.U1)]
		public bool LoadReplayData(string rFileName) {
			bool bSuccess = false;
			// The extension match is case sensitive, so a name ending in ".CSV" or ".MAT" falls
			// through to the binary loader.
			if (rFileName.EndsWith(".csv"))
				bSuccess = LoadReplayDataCsv(rFileName);
			else if (rFileName.EndsWith(".mat"))
				bSuccess = LoadReplayDataMat(rFileName);
			else
				bSuccess = LoadReplayDataBinary(rFileName);
			// The replay position is reset only on success, so a failed load keeps the current
			// position.
			if (bSuccess)
				miReplayPosition = 0;
			return bSuccess;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool LoadReplayDataBinary(string rFileName) {
			int iLength;
			FileStream rFile = null;

			// A missing or unreadable file throws here rather than returning false.
			rFile = new FileStream(rFileName, FileMode.Open, FileAccess.Read);
			try {
				if (rFile != null) {
					iLength = (int)rFile.Length;
					// An empty file returns false and keeps the previously loaded data and size.
					if (iLength != 0) {
						miReplaySize = 0;
						mrReplayData = new byte[iLength + 1];
						if (mrReplayData != null) {
							rFile.Read(mrReplayData, 0, iLength);
							// The size counts 4-byte units. For example, a 1030-byte file gives
							// 257, and the trailing 2 bytes are not counted.
							miReplaySize = iLength / 4;
							return true;
						}
						else 
							throw new OutOfMemoryException("Failed allocating memory for buffering replay file");
					}
				}
			}
			finally {
				// Closes the file on both the return path and the exception path.
				rFile.Close();
			}
			return false;
		}

		// Implement IDisposable.
		// Do not make this method virtual.
		// A derived class should not be able to override this method.
		public void Dispose() {
			Dispose(true);
			// This object will be cleaned up by the Dispose method.
			// Therefore, you should call GC.SupressFinalize to
			// take this object off the finalization queue
			// and prevent finalization code for this object
			// from executing a second time.
			GC.SuppressFinalize(this);
		}

		// Dispose(bool disposing) executes in two distinct scenarios.
		// If disposing equals true, the method has been called directly
		// or indirectly by a user's code. Managed and unmanaged resources
		// can be disposed.
		// If disposing equals false, the method has been called by the
		// runtime from inside the finalizer and you should not reference
		// other objects. Only unmanaged resources can be disposed.
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
			// If disposing equals true, dispose all managed
			// and unmanaged resources.
			if (disposing)
				FreeUnmanagedBuffers();
			else
				// Call the appropriate methods to clean up
				// unmanaged resources here.
				// If disposing is false,
				// only the following code is executed.
				FinalizeImpl();  // call finalizer
		}
	}
}
