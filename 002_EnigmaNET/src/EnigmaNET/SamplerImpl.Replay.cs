using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Timers;

namespace EnigmaNET {
	public partial class SamplerImpl : Enigma.IDeviceObserver {
		/// <summary>
		/// Index into the device's connection names of the connection in use.
		/// </summary>
		public int miConnection = 0;

		/// <summary>
		/// Creates the device with its observer and the status buffers; replay delivers 250 samples
		/// every 5 ms (50000 samples per second) until ReplayRate changes it.
		/// </summary>
		public unsafe SamplerImpl() {
			mDev = Module1.NewEnigmaDevice();
			mObserver = Module1.NewDocumentObserver(this);
			Module1.AddObserver(mDev, (EnigmaDeviceObserver*)mObserver);
			mpSysStatus = (Enigma3SysStatus_t*)Module1.@new(32);
			mpADCValues = (ADCValues_t*)Module1.@new(4 * 4);
			mpBiquadCoeffs = (FPGADataBiquadCoeffs_t*)Module1.@new(4 * 2 * 3);
			mrReplayTimer = new Timer(5);
			mrReplayTimer.Elapsed += OnReplayTimer;
		}

		public unsafe void OnNewData(int sampleNumber, int* start, int* end) {
			Sampler rSampler = mrSampler;
			if (rSampler == null)
				return;
			rSampler.OnNewData?.Invoke(sampleNumber, start, end);
			rSampler.OnNewDataIntPtr?.Invoke(sampleNumber, (IntPtr)start, (IntPtr)end);
		}

		public void OnConnectChanged() {
			mrSampler?.OnConnectChanged?.Invoke();
		}

		/// <summary>
		/// Stops replay, detaches the observer from the device and disconnects it, so that the
		/// device calls nothing back while this object goes away.
		/// </summary>
		public unsafe void DoDisconnectConnectLogic() {
			mrReplayTimer.Enabled = false;
			if (mDev == null)
				return;
			if (mObserver != null)
				Module1.aim(mDev, (EnigmaDeviceObserver*)mObserver);
			if (Module1.HasAcquisitionSystem(mDev))
				Module1.Disconnect(mDev);
		}

		private static bool CacheExpired(UInt32 uLastRefresh, UInt32 uInvalidateCnt) {
			return Module1.GetTickCount() - uLastRefresh >= msuCacheRefreshInterval || uInvalidateCnt != msuCacheInvalidateCnt;
		}

		public partial class ShortCache { public bool RefreshNeeded() { return CacheExpired(muLastRefresh, muInvalidateCnt); } }
		public partial class AmplifierGainCache { public bool RefreshNeeded() { return CacheExpired(muLastRefresh, muInvalidateCnt); } }
		public partial class TestModeCache { public bool RefreshNeeded() { return CacheExpired(muLastRefresh, muInvalidateCnt); } }
		public partial class FloatCache { public bool RefreshNeeded() { return CacheExpired(muLastRefresh, muInvalidateCnt); } }
		public partial class UShortCache { public bool RefreshNeeded() { return CacheExpired(muLastRefresh, muInvalidateCnt); } }
		public partial class BoolCache { public bool RefreshNeeded() { return CacheExpired(muLastRefresh, muInvalidateCnt); } }

		public unsafe Int16 GetDeviceParameter(ShortCache rCache, int iParamId) {
			if (mDev != null && rCache.RefreshNeeded())
				rCache.Value = Module1.GetDeviceParameter(mDev, iParamId);
			return rCache.Value;
		}

		public unsafe Int16 GetCalibrationValue(ShortCache rCache, int iIndex) {
			if (mDev != null && rCache.RefreshNeeded())
				rCache.Value = Module1.GetCalibrationValue(mDev, iIndex);
			return rCache.Value;
		}

		public unsafe void SetToneFrequency(FloatCache rCache, bool bHardware, float fFrequency) {
			if (mDev != null)
				Module1.SetToneFrequency(mDev, bHardware, fFrequency);
			rCache.ForceRefresh();
		}

		public unsafe float GetToneFrequency(FloatCache rCache, bool bHardware) {
			if (mDev != null && rCache.RefreshNeeded())
				rCache.Value = Module1.GetToneFrequency(mDev, bHardware);
			return rCache.Value;
		}

		public unsafe UInt16 PositionLimits() {
			if (mDev != null && mPositionLimitsCache.RefreshNeeded())
				mPositionLimitsCache.Value = Module1.GetPositionLimits(mDev);
			return mPositionLimitsCache.Value;
		}

		/// <summary>
		/// Hands the next chunk of at most 250 replay samples to the sampler's data callbacks;
		/// at the end replay starts again when looping, else it stops.
		/// </summary>
		private unsafe void OnReplayTimer(object sender, ElapsedEventArgs e) {
			lock (mrReplayTimer) {
				if (mrReplayData == null || !mrReplayTimer.Enabled)
					return;
				if (miReplayPosition >= miReplaySize) {
					if (!mbReplayLoop) {
						mrReplayTimer.Enabled = false;
						return;
					}
					miReplayPosition = 0;
				}
				int iCount = Math.Min(250, miReplaySize - miReplayPosition);
				fixed (byte* pData = mrReplayData) {
					int* pStart = (int*)pData + miReplayPosition;
					OnNewData(miReplayPosition, pStart, pStart + iCount);
				}
				miReplayPosition += iCount;
			}
		}

		/// <summary>
		/// Turns a replayed value into a raw count: currents (in mA) by the gain stage's scale
		/// factor, 17124 / 1000 for low gain and 17078 for high gain.
		/// </summary>
		private Int32 ToReplayCount(double dValue) {
			switch (mReplayContent) {
				case Sampler.ReplayContentType.kLowGainCurrent: dValue *= 17.124; break;
				case Sampler.ReplayContentType.kHighGainCurrent: dValue *= 17078.0; break;
			}
			return (Int32)Math.Max(Int32.MinValue, Math.Min(Int32.MaxValue, Math.Round(dValue)));
		}

		private bool SetReplayData(IList<double> rValues) {
			if (rValues == null || rValues.Count == 0)
				return false;
			mrReplayData = new byte[rValues.Count * 4];
			for (int i = 0; i < rValues.Count; i++)
				BitConverter.GetBytes(ToReplayCount(rValues[i])).CopyTo(mrReplayData, i * 4);
			miReplaySize = rValues.Count;
			return true;
		}

		/// <summary>
		/// Reads column miReplayColumn (0-based) of each line; lines where it is not a number, such
		/// as a header, are skipped.
		/// </summary>
		public bool LoadReplayDataCsv(string rFileName) {
			List<double> rValues = new List<double>();
			foreach (string rLine in File.ReadLines(rFileName)) {
				string[] rFields = rLine.Split(',', ';', '\t');
				double dValue;
				if (miReplayColumn < rFields.Length
					&& double.TryParse(rFields[miReplayColumn].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out dValue))
					rValues.Add(dValue);
			}
			return SetReplayData(rValues);
		}

		/// <summary>
		/// Reads a numeric variable of a level 5 MAT-file (little-endian, compressed or not): the
		/// one named mrReplayVariableName, else the first.
		/// </summary>
		public bool LoadReplayDataMat(string rFileName) {
			byte[] rFile = File.ReadAllBytes(rFileName);
			double[] rFirst = null;
			int iPos = 128;
			while (iPos + 8 <= rFile.Length) {
				int iType = BitConverter.ToInt32(rFile, iPos);
				int iSize = BitConverter.ToInt32(rFile, iPos + 4);
				byte[] rElement = new byte[iSize];
				Array.Copy(rFile, iPos + 8, rElement, 0, iSize);
				iPos += 8 + (iType == 15 ? iSize : (iSize + 7) & ~7);
				if (iType == 15) {	// miCOMPRESSED: a zlib stream holding one element
					using (MemoryStream rOut = new MemoryStream()) {
						using (DeflateStream rInflater = new DeflateStream(new MemoryStream(rElement, 2, iSize - 2), CompressionMode.Decompress))
							rInflater.CopyTo(rOut);
						rElement = rOut.ToArray();
					}
					rElement = MatElement(rElement, 0, out iType, out _);
				}
				if (iType != 14)	// miMATRIX
					continue;
				string rName;
				double[] rValues = MatMatrix(rElement, out rName);
				if (rValues != null && rName == mrReplayVariableName)
					return SetReplayData(rValues);
				if (rFirst == null)
					rFirst = rValues;
			}
			return SetReplayData(rFirst);
		}

		/// <summary>
		/// The data of the element at iPos, in the normal or the small (4-byte) form.
		/// </summary>
		private static byte[] MatElement(byte[] rData, int iPos, out int iType, out int iNext) {
			iType = BitConverter.ToInt32(rData, iPos);
			int iSize;
			if ((iType >> 16) != 0) {
				iSize = iType >> 16;
				iType &= 0xFFFF;
				iNext = iPos + 8;
				iPos += 4;
			}
			else {
				iSize = BitConverter.ToInt32(rData, iPos + 4);
				iNext = iPos + 8 + ((iSize + 7) & ~7);
				iPos += 8;
			}
			byte[] rElement = new byte[iSize];
			Array.Copy(rData, iPos, rElement, 0, iSize);
			return rElement;
		}

		/// <summary>
		/// The real part of a numeric matrix as doubles, null for other classes.
		/// </summary>
		private static double[] MatMatrix(byte[] rMatrix, out string rName) {
			int iType, iPos;
			byte[] rFlags = MatElement(rMatrix, 0, out iType, out iPos);
			MatElement(rMatrix, iPos, out iType, out iPos);	// dimensions
			rName = Encoding.ASCII.GetString(MatElement(rMatrix, iPos, out iType, out iPos));
			int iClass = rFlags[0];
			if (iClass < 6 || iClass > 15)	// mxDOUBLE_CLASS .. mxUINT64_CLASS
				return null;
			byte[] rReal = MatElement(rMatrix, iPos, out iType, out iPos);
			int iWidth = (iType <= 2) ? 1 : (iType <= 4) ? 2 : (iType <= 7) ? 4 : 8;
			double[] rValues = new double[rReal.Length / iWidth];
			for (int i = 0; i < rValues.Length; i++) {
				int iAt = i * iWidth;
				switch (iType) {
					case 1: rValues[i] = (sbyte)rReal[iAt]; break;
					case 2: rValues[i] = rReal[iAt]; break;
					case 3: rValues[i] = BitConverter.ToInt16(rReal, iAt); break;
					case 4: rValues[i] = BitConverter.ToUInt16(rReal, iAt); break;
					case 5: rValues[i] = BitConverter.ToInt32(rReal, iAt); break;
					case 6: rValues[i] = BitConverter.ToUInt32(rReal, iAt); break;
					case 7: rValues[i] = BitConverter.ToSingle(rReal, iAt); break;
					case 9: rValues[i] = BitConverter.ToDouble(rReal, iAt); break;
					case 12: rValues[i] = BitConverter.ToInt64(rReal, iAt); break;
					default: rValues[i] = BitConverter.ToUInt64(rReal, iAt); break;
				}
			}
			return rValues;
		}
	}
}
