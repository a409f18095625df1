using System;
using System.ComponentModel;
using System.Globalization; // CultureInfo

namespace EnigmaNET
{
	/// <summary>
	/// Sampler wrapper class that exposes a subset of the functionality provided by the unmanaged Sampler class.
	/// </summary>
	public partial class Sampler : IDisposable
	{
		#region Events

		// Event delegates, which will contain *concrete* delegates.
		public NewData OnNewData;
        public NewDataIntPtr OnNewDataIntPtr;
		public ConnectChanged OnConnectChanged;
		public DeviceError OnDeviceError;
		// These events are not actually implemented in the Enigma driver.
		public NewPosition OnNewPosition;
		public PositionLimitReached OnPositionLimitReached;

		#endregion Events

		private SamplerImpl mrImpl;

		#region Constructors, destructors and disposers

		public Sampler()
		{
            // Create an instance of the unmanaged implementation object.
            mrImpl = new SamplerImpl();
            mrImpl.mrSampler = this;
        }

        protected virtual void Dispose(bool bDisposing)
		{
			if (bDisposing)
			{
				// No managed resources here that we own.
			}

            // Clean up resources not controlled by the GC.
            DoDispose();
        }

		public void Dispose()
		{
			Dispose(true);
			// Without this the finalizer would run DoDispose a second time after an explicit
			// Dispose.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Disposes of unmanaged memory using a recipe from Stanley Lippman's C++ Primer.
		/// </summary>
		private unsafe void DoDispose()
		{
            // Disconnect to ensure the underlying unmanaged Sampler object is dead
            // before releasing our callback object. This will detach any outstanding
            // observer from the sampler instance.
            mrImpl.DoDisconnectConnectLogic();

			// Destroy the underlying sampler instance in the unmanaged DLL.
			if (mrImpl.mDev != null)
			{
				if (mrImpl.mObserver != null)
				{
					unsafe
					{
						// Finally remove observers.
						Module1.aim(mrImpl.mDev,
							(EnigmaDeviceObserver*)mrImpl.mObserver);

                        // Clean up position observer, too.
                        DocumentObserver* pDO = mrImpl.mObserver;
                        // The position-observer interface sits 4 bytes into the same observer
                        // object, so both removals use one allocation. The null test keeps a null
                        // observer from becoming the non-null address 4.
                        Enigma.IPositionObserver* pPositionObserver = (Enigma.IPositionObserver*)(pDO != null ? ((byte*)pDO + 4) : null);
                        Module1.aim(mrImpl.mDev, pPositionObserver);
                    }
				}

				// The device is deleted after its observers are removed and before the observer
				// object is deleted, so the device never holds a pointer to freed observer memory.
				unsafe
				{
					// Made symmetric to allocation w/ deletion routine instead of delete expression.
					void* pDelDevice = Module1.DeleteEnigmaDevice(mrImpl.mDev, (uint)1);
				}
				// Clearing the handle turns every later call on this wrapper into a no-op, since
				// each one tests mDev first. It also keeps a second DoDispose from deleting the
				// device again.
				mrImpl.mDev = null;
			}

			// Clear notification registration table.
			if (mrImpl.mObserver != null)
			{
				unsafe
				{
					void* pDelObserver = Module1.DeleteDocumentObserver(mrImpl.mObserver, (uint)1);
				}
				// Cleared for the same reason as mDev: a repeated DoDispose skips this block.
				mrImpl.mObserver = null;
			}

			// Release the implementation object last.
			SamplerImpl mpImpl = mrImpl;
			if (mpImpl != null)
			{
				mpImpl.Dispose();
			}
		}

		/// <summary>
		/// If the appDomain closes before all objects are disposed,
		/// which might happen if this object is in the immediate window,
		/// comes the disposer, which calls DoDispose here.
		/// </summary>
		~Sampler( )
		{
			// Calls DoDispose directly; this matches Dispose(false) because the bDisposing branch
			// does nothing.
			DoDispose();
        }

		#endregion Constructors, destructors and disposers

		#region Methods

		/// <summary>
		/// Connects the sampler to the enigma base station and opens up for data transfer.
		/// <para>This enables subsequent calls StartSampling for starting data transmission.</para>
		/// </summary>
		public unsafe void Connect()
		{
			// Important: mDev handle must exist. Otherwise NO data transfer happens!
			if (mrImpl.mDev != null)
			{
				Module1.aik(mrImpl.mDev, 0);
			}
		}

        /// <summary>
        /// Alias for StartSampling()
        /// See Documentation of Ssp_StartSampling.
        /// </summary>
        public unsafe void StartSampling()
		{
			if (mrImpl.mDev != null)
			{
				Module1.aij(mrImpl.mDev, (bool)false);
			}
        }
        /// <summary>
        /// Alias for StopSampling()
        /// See Documentation of Ssp_StopSampling.
        /// </summary>
        public unsafe void StopSampling()
		{
			if (mrImpl.mDev != null)
			{
				Module1.aii(mrImpl.mDev);
			}
		}

		/// <summary>
		/// See Documentation of Ssp_ToggleSampling.
		/// </summary>
		public unsafe void ToggleSampling()
		{
			if (mrImpl.mDev != null)
			{
				Module1.aih(mrImpl.mDev, false);
			}
		}
		
		/// <summary>
		/// See Documentation of Ssp_GetDroppedPackets.
		/// </summary>
		public unsafe int GetDroppedPackets()
		{
			// Reports 0 when there is no device handle.
			int iResult = 0;

			if (mrImpl.mDev != null)
			{
				iResult = Module1.aig(mrImpl.mDev);
			}
			return(iResult);
		}
	
		/// <summary>
		/// See Documentation of Ssp_Ping.
		/// </summary>
		/// <returns>Bool, whether ping was acknowledged</returns>
		public unsafe bool Ping()
		{
			// Reports false when there is no device handle.
			bool bResult = false;

			if (mrImpl.mDev != null)
			{
				bResult = Module1.aif(mrImpl.mDev);
			}
			return(bResult);
		}

		/// <summary>
		/// Reset sampler, i.e. perform a reboot of the embedded system
		/// </summary>
		public unsafe void Reset()
		{
			if (mrImpl.mDev != null)
			{
				Module1.aie(mrImpl.mDev);
			}
		}

		#endregion Methods

		#region Propertys and enums

		public enum OnOffType
		{
			kOff = 0,
			kOn  = 1
		}

		/// <summary>
		/// Sets current or voltage ranges available in a device.
		/// </summary>
		public enum AmplifierGainType
		{
			kHighGain  = 0,
			kLowGain   = 1,
		}

        /// <summary>
        /// Selects test mode.
        /// </summary>
        public enum TestModeType
        {
            kNormalMode          = 0,
            kSoftwareTestMode    = 1,
            kHardwareTestMode    = 2,
        }

        /// <summary>
        /// Perform simple speed test back and forth with the base station. Look
        /// at the speed of the device state messages that pop up.
        /// </summary>
        /// <returns></returns>
        public unsafe bool USBSpeedTest()
        {
            // The && short-circuit means false is returned without a native call when there is no
            // device.
            return (mrImpl.mDev != null && Module1.aia(mrImpl.mDev, (uint)300));
        }

        /// <summary>
        /// See Documentation of Ssp_GetStatus. This call is a caching call and sends
        /// back the last known state of the device, rather than the current state.
        /// Use Sampler::Ping() for determining updated connectivity information.
        /// </summary>
        /// <returns>Bool, argument whether ping was acknowledged</returns>
        public unsafe bool GetStatus()
        {
            // The && short-circuit means false is returned without a native call when there is no
            // device.
            return (mrImpl.mDev != null && Module1.ahz(mrImpl.mDev, 0));
        }

        [
        Category("Device Settings"),
        Description("Sampling state, decides whether device is sampling or not")
        ]
		public unsafe OnOffType Sampling
		{
			set
			{
				if (mrImpl.mDev != null)
				{
					if (value == OnOffType.kOn)
					{
						Module1.aij(mrImpl.mDev, false);
					}
					else
					{
						Module1.aii(mrImpl.mDev);
                    }
				}
			}

			get
			{
				// Reports kOff when there is no device handle.
				OnOffType bResult = OnOffType.kOff;
				if (mrImpl.mDev != null)
				{
					if (Module1.IsDeviceEnabled(mrImpl.mDev))
					{
						bResult = OnOffType.kOn;
					}
				}
				return bResult;
			}
		}


		/// <summary>
		/// Set the gain (low or high) of the transimpedance amplifier circuitry.
		/// <para>ScaleFactor=0: This is the high-gain stage; min 112.1 nA, max 2.047 mA; 58.5964 nA/step; scale factor 17078.</para>
		/// <para>ScaleFactor=1: This is the low-gain stage; min 111.91 uA, max 2.044 mA; 58.4 uA/step;scale factor 17.124. </para>
		/// </summary>
		[
		Category("Device Settings"),
		Description("Amplifier Gain Setting")
		]
		public unsafe AmplifierGainType AmplifierGain
		{
			set
			{
				if (mrImpl.mDev != null)
				{
					// The enum's numeric value is sent as the setting: 0 for high gain, 1 for low
					// gain.
					Module1.ahs(mrImpl.mDev, 96, (short)value);
                }
                // The cache is refreshed even when there is no device, so the next read does not
                // return a stale value.
                mrImpl.mGainCache.ForceRefresh();
            }
			get
			{
				if (mrImpl.mDev != null && mrImpl.mGainCache.RefreshNeeded())
				{
					mrImpl.mGainCache.Value = (AmplifierGainType)Module1.GetDeviceParameter(mrImpl.mDev, 96);
				}
				return mrImpl.mGainCache.Value;
			}
		}

		/// <summary>
		/// Set the bias voltage in steps from -2048 to 2047. A step corresponds to: 1000 mV / 2047 steps ~ 488 uV.
		/// </summary>
		[
		Category("Device Settings"),
		Description("Bias Voltage")
		]
		public unsafe short Bias
		{
			set
			{
				if (mrImpl.mDev != null)
				{
					// The valid range is -2048 to 2047 steps at about 488 uV each. For example
					// 1024 steps is about 500 mV.
					Module1.ahs(mrImpl.mDev, 97, value);
                }
                mrImpl.mBiasCacheCache.ForceRefresh();
            }
			get { return mrImpl.GetDeviceParameter(mrImpl.mBiasCacheCache, 97); }
		}

		/// <summary>
		/// See also Enigma::VersionString in Document.h, and SamplerImpl.
		/// </summary>
		[System.ComponentModel.Category("Version Information")]
		[System.ComponentModel.Description ("Open Interface version as a number") ]
		public uint OpenInterfaceVersionNumber
		{
			get
			{
				System.Version version = null;
				System.Reflection.Assembly executingAssembly = null;
				executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();

				version = executingAssembly.GetName().Version;
				// required bits: major: 8,minor: 8,version: 2,rev: 12
				
				// Version format 2.3d13.
				// System version only offers 8 bits for major and minor parts,
				// for build and revision and is:
				// 255.255.255.255. We'll use the build version to store the true patch level.
				uint versionBits = (uint)((((version.Major & 0XFF) << 24) |
					                      ((version.Minor & 0XFF) << 16) |
					                      ((version.Build & 0X03) << 14) |
					                      ((version.Revision & 0XFFF) << 2)));
				return versionBits;
			}
		}

		[System.ComponentModel.Category("Version Information")]
		[System.ComponentModel.Description ("OpenInterface version as a string") ]
		public string OpenInterfaceVersionString
		{
			get
			{
				uint v = OpenInterfaceVersionNumber;
				
				string prefix;

				if ((v & 0x3) == 1)
					prefix = "d";
				else if ((v & 0x3) == 2)
					prefix = "s";
				else if ((v & 0x3) == 3)
					prefix = "ds";
				else
					prefix = " ";

				string suffix;
				// Bits 15-14 hold the build's low two bits: 1 gives "a", 2 gives "b", 0 or 3 give
				// "r".
				if ((v >> 14 & 0x3) == 1)
					suffix = "a";			
				else if ((v >> 14 & 0x3) == 2)
					suffix = "b";
				else
					suffix = "r";

				string version;
				// Example: 33767476 formats as "2.3a13" followed by the prefix character.
				version = 	(v>>24).ToString() + "." +
							((v >> 16) & 0xff).ToString() +
							suffix+((v >> 2) & 0xfff).ToString()+prefix;

				return version;
			}
		}

		/// <summary>
		/// See SamplerImpl::CopyCalibData
		/// </summary>
		[System.ComponentModel.Category("Calibration Settings")]
		[System.ComponentModel.Description ("Slope of the high gain stage") ]
		public unsafe short HighGainSlope
		{
			set
			{
				if (mrImpl.mDev != null)
				{
					Module1.ahp(mrImpl.mDev, 0, value);
                }
                mrImpl.mHighGainSlopeCache.ForceRefresh();
            }
			get { return mrImpl.GetCalibrationValue(mrImpl.mHighGainSlopeCache, 0); }
		}

		/// <summary>
		/// See SamplerImpl::CopyCalibData
		/// </summary>
		[System.ComponentModel.Category("Calibration Settings")]
		[System.ComponentModel.Description ("Offset of the high gain stage") ]
		public unsafe short HighGainOffset
		{
			set
			{
				if (mrImpl.mDev != null)
				{
					Module1.ahp(mrImpl.mDev, 1, value);
                }
                mrImpl.mHighGainOffsetCache.ForceRefresh();
            }
			get { return mrImpl.GetCalibrationValue(mrImpl.mHighGainOffsetCache, 1); }
		}

		[System.ComponentModel.Category("Calibration Settings")]
		[System.ComponentModel.Description ("Slope of the low gain stage") ]
		public unsafe short LowGainSlope
		{
			set
			{
				if (mrImpl.mDev != null)
				{
					// Enigma::CalibSlopeIndexId::kLowGainSlope
					Module1.ahp(mrImpl.mDev, 2, value);
                }
                mrImpl.mLowGainSlopeCache.ForceRefresh();
            }
			get { return mrImpl.GetCalibrationValue(mrImpl.mLowGainSlopeCache, 2); }
		}

		[System.ComponentModel.Category("Calibration Settings")]
		[System.ComponentModel.Description ("Offset of the low gain stage") ]
		public unsafe short LowGainOffset
		{
			set
			{
				if (mrImpl.mDev != null)
				{
					// Enigma::CalibOffsetIndexId::kLowGainOffset
					Module1.ahp(mrImpl.mDev, 3, value);
                }
                mrImpl.mLowGainOffsetCache.ForceRefresh();
            }
			get { return mrImpl.GetCalibrationValue(mrImpl.mLowGainOffsetCache, 3); }
		}

		[System.ComponentModel.Category("Calibration Settings")]
		[System.ComponentModel.Description ("Slope of bias") ]
		public unsafe short BiasSlope
		{
			set
			{
				if (mrImpl.mDev != null)
				{
					// Enigma::CalibSlopeIndexId::kBias
					Module1.ahp(mrImpl.mDev, 4, value);
                }
                mrImpl.mBiasSlopeCache.ForceRefresh();
            }
			get { return mrImpl.GetCalibrationValue(mrImpl.mBiasSlopeCache, 4); }
		}

		[System.ComponentModel.Category("Calibration Settings")]
		[System.ComponentModel.Description ("Offset of bias") ]
		public unsafe short BiasOffset
		{
			set
			{
				if (mrImpl.mDev != null)
				{
					Module1.ahp(mrImpl.mDev, 5, value);
                }
                mrImpl.mBiasOffsetCache.ForceRefresh();
            }
			get { return mrImpl.GetCalibrationValue(mrImpl.mBiasOffsetCache, 5); }
		}
		
		#region Discovery

		/// <summary>
		/// This method forwards to the Sampler's high current range.
		/// </summary>
		[
		Category("Device Discovery"),
		Description("Current range for high gain stage")
		]
		public RangeParameter HighCurrentRange
		{
			get
			{
				// The parameter object is rebuilt whenever it is missing or reports itself no
				// longer valid.
				if ((mrImpl.mrHighCurrentRange == null) || !mrImpl.mrHighCurrentRange.Valid())
				{
					mrImpl.mrHighCurrentRange = new RangeParameter(mrImpl, 136, 64);
				}
				return mrImpl.mrHighCurrentRange;
			}
		}

		/// <summary>
		/// This method forwards to the Sampler's low current range.
		/// </summary>
		[
		Category("Device Discovery"),
		Description("Current range for low gain stage")
		]
		public RangeParameter LowCurrentRange
		{
			get
			{
				if ((mrImpl.mrLowCurrentRange == null) || !mrImpl.mrLowCurrentRange.Valid())
				{
					mrImpl.mrLowCurrentRange = new RangeParameter(mrImpl, 136, 65);
				}
				return mrImpl.mrLowCurrentRange;
			}
		}

		/// <summary>
		/// This method forwards to the Sampler's high-gain saturation current range.
		/// </summary>
		[
		Category("Device Discovery"),
		Description("Saturation current range for high gain stage")
		]
		public RangeParameter SatHighCurrentRange
		{
			get
			{
				if ((mrImpl.mrSatHighCurrentRange == null) || !mrImpl.mrSatHighCurrentRange.Valid())
				{
					mrImpl.mrSatHighCurrentRange = new RangeParameter(mrImpl, 136, 66);
				}
				return mrImpl.mrSatHighCurrentRange;
			}
		}

		/// <summary>
		/// This method forwards to the Sampler's low-gain saturation current range.
		/// </summary>
		[
		Category("Device Discovery"),
		Description("Saturation current range for low gain stage")
		]
		public RangeParameter SatLowCurrentRange
		{
			get
			{
				if ((mrImpl.mrSatLowCurrentRange == null) || !mrImpl.mrSatLowCurrentRange.Valid())
				{
					mrImpl.mrSatLowCurrentRange = new RangeParameter(mrImpl, 136, 67);
				}
				return mrImpl.mrSatLowCurrentRange;
			}
		}

		/// <summary>
		/// This method forwards to the Sampler's bias voltage range.
		/// </summary>
		[
		Category("Device Discovery"),
		Description("Bias voltage range")
		]
		public RangeParameter BiasVoltageRange
		{
			get
			{
				if ((mrImpl.mrBiasVoltageRange == null) || !mrImpl.mrBiasVoltageRange.Valid())
				{
					mrImpl.mrBiasVoltageRange = new RangeParameter(mrImpl, 136, 32);
				}
				return mrImpl.mrBiasVoltageRange;
			}
		}

		/// <summary>
		/// This method forwards to the Sampler's position range.
		/// </summary>
		[
		Category("Device Discovery"),
		Description("Applicable range for extension across fingers, in mm")
		]
		public RangeParameter PositionRange
		{
			get
			{
				if ((mrImpl.mrPositionRange == null) || !mrImpl.mrPositionRange.Valid())
				{
					mrImpl.mrPositionRange = new RangeParameter(mrImpl, 138, 7);
				}
				return mrImpl.mrPositionRange;
			}
		}

		/// <summary>
		/// This method forwards to the Sampler's device id.
		/// <para>Read-only. See SamplerImpl.cs</para>
		/// </summary>
		[
		Category("Device Settings"),
		Description("Device ID/serial number")
		]
		public uint DeviceID
		{
			get
			{
				// Created on first access only and reused afterwards; unlike the range parameters,
				// it has no validity check.
				if (mrImpl.mrDeviceID == null)
				{
					mrImpl.mrDeviceID = new UnsignedScalarParameter(mrImpl, 128, 0);
				}
				return mrImpl.mrDeviceID.Value;
			}
		}

		#endregion
		
		#region System Status

		/// <summary>
		/// See SamplerImpl::UpdateSystemStatus()
		/// </summary>
		[
		Category("System Status"),
		Description("Number of seconds elapsed since system start")
		]
		public unsafe float SystemTime
		{
			get
			{
				// Retrieve a status block...
				mrImpl.UpdateSystemStatus();

				// Offset 0 holds a uint millisecond count. For example 12345 ms reads as 12.345 s.
				float fTime = (float)((float)(*((uint*)((byte*)mrImpl.mpSysStatus + 0))) / 1000.0); // Number of milliseconds elapsed since system start, where 0 is 0 seconds elapsed.

				return fTime;
			}
		}

		/// <summary>
		/// See SamplerImpl::UpdateSystemStatus()
		/// </summary>
		[
		Category("System Status"),
		Description("Rough estimate of the CPU load in percent. 100% is maximum load, 0% is minimum load"),
		]
		public unsafe float CPULoad
		{
			get
			{
				// Retrieve a status block...
				mrImpl.UpdateSystemStatus();

				// Offset 26 holds a ushort where 0xFFFF means full load. 65535 / 655.35 = 100 and
				// 32768 gives about 50.0.
				float fCpuLoad = (float)((float)(*((ushort*)((byte*)mrImpl.mpSysStatus + 26))) / (double)655.35f); // [0 0xFFFF] = [0 100%]

				return fCpuLoad;
			}
		}

		/// <summary>
		/// See SamplerImpl::UpdateSystemStatus()
		/// </summary>
		[
		System.ComponentModel.Category("System Status"),
		System.ComponentModel.Description("Number of transmitted bytes") ]
		public unsafe uint TransmittedBytes
		{
			get
			{
				// Retrieve a status block...
				mrImpl.UpdateSystemStatus();

				// Offset 12 is read as int and reinterpreted as uint, so the count wraps from
				// 4294967295 back to 0.
				uint uiTXBytes = (uint)(*((int*)((byte*)mrImpl.mpSysStatus + 12))); // Number of bytes transmitted, but not acknowledged (at LinkLayer level). Valid (mod 2^32).

				return uiTXBytes;
			}
		}

		/// <summary>
		/// See SamplerImpl::UpdateSystemStatus()
		/// </summary>
		[
		System.ComponentModel.Category("System Status"),
		System.ComponentModel.Description("Number of received bytes")
		]
		public unsafe uint ReceivedBytes
		{
			get
			{
				// Retrieve a status block...
				mrImpl.UpdateSystemStatus();

				// Offset 8 is read the same way as TransmittedBytes and wraps at 2^32.
				uint uiRXBytes = (uint)(*((int*)((byte*)mrImpl.mpSysStatus + 8))); // Number of bytes received from host. Valid (mod 2^32).

				return uiRXBytes;
			}
		}

		/// <summary>
		/// See SamplerImpl::UpdateSystemStatus()
		/// </summary>
		[
		Category("System Status"),
		Description("Number of FPGA data interrupts per second")
		]
		public unsafe uint InterruptRate
		{
			get
			{
				// Retrieve a status block...
				mrImpl.UpdateSystemStatus();

				// Offset 24 is a ushort, so the rate wraps at 65536 even though the property type
				// is uint.
				uint uiIntRate = (ushort)(*((ushort*)((byte*)mrImpl.mpSysStatus + 24))); // Number of data interrupts per second. Valid (mod 2^16).

				return uiIntRate;
			}
		}

		#endregion

		#region SDK parameters

		/// <summary>
		/// Use to enable/disable caching of the DevParameters.
		/// See static fields in SamplerImpl.cs
		/// </summary>
		[
		Description("Number of ms after which a cached variable expires")
		]
		public uint CacheExpiry
		{
			set
			{
				SamplerImpl.msuCacheRefreshInterval = value;
			}
			get
			{
				return SamplerImpl.msuCacheRefreshInterval;
			}
		}
		
		/// <summary>
		/// See SamplerImpl.cs::msbVerbose
		/// </summary>
		[
		Description("Set this to true to make trace output even more verbose")
		]
		public bool VerboseTrace
		{
			set
			{
				SamplerImpl.msbVerbose = value;
			}
			get
			{
				return SamplerImpl.msbVerbose;
			}
		}

		#endregion
		#region Connection

		/// <summary>
		/// Automatic tracking of the connection state of the sampler for yes or no questions sake.
		/// </summary>
		[System.ComponentModel.Category("Connection"),
	   System.ComponentModel.Description("Reads true if device is connected, false otherwise") ]
		public bool Connected
		{
			get
			{
				return mrImpl.IsConnected();
			}
		}

		#endregion Connection

		#region System Analog Inputs

		/// <summary>
		/// Input voltage monitor (in ADC steps, range = 0:4095)
		/// </summary>
		[System.ComponentModel.Category("DAC Inputs")]
		public unsafe ushort InputVoltageMonitor
		{
			get
			{
				// Retrieve ADC block... (lazy-evaluated)
				mrImpl.UpdateADCValues();

				// The ADC block is a run of ushorts: offset 0 is input voltage, 2 is temperature,
				// and 4 through 14 are analog inputs 1 through 6.
				return *((ushort*)((byte*)mrImpl.mpADCValues + 0));
			}
		}
		[System.ComponentModel.Category("DAC Inputs")]
		public unsafe ushort TemperatureSensor
		{
			get
			{
				// Retrieve ADC block... (lazy-evaluated)
				mrImpl.UpdateADCValues();

				return *((ushort*)((byte*)mrImpl.mpADCValues + 2));
			}
		}
		[System.Runtime.CompilerServices.IndexerName("AnalogInput")]
		[System.ComponentModel.Category("DAC Inputs")]
		public unsafe ushort this [int iInputIndex]
		{
			get
			{
				// An out-of-range index returns 0 without touching the device. Because 0 is also a
				// valid ADC reading, callers cannot tell the two apart.
				if (iInputIndex < 1 || iInputIndex > 6)
				{
					return 0;
				}

				// Retrieve ADC block... (lazy-evaluated)
				mrImpl.UpdateADCValues();

				switch (iInputIndex)
				{
					// Input n sits at offset 2 + 2n. For example input 3 is at offset 8.
					case 1: return *((ushort*)((byte*)mrImpl.mpADCValues + 4));
					case 2: return *((ushort*)((byte*)mrImpl.mpADCValues + 6));
					case 3: return *((ushort*)((byte*)mrImpl.mpADCValues + 8));
					case 4: return *((ushort*)((byte*)mrImpl.mpADCValues + 10));
					case 5: return *((ushort*)((byte*)mrImpl.mpADCValues + 12));
				}
				// Only index 6 reaches this line, since 1 to 5 return above and everything else
				// was rejected.
				return *((ushort*)((byte*)mrImpl.mpADCValues + 14));
			}
		}

		#endregion System Analog Inputs

        #region Filter on PIC

		[
		Category("Filter on PIC"),
		Description ("Enable or disable the filter on the PIC")
		]
		public unsafe OnOffType FilterEnabled
		{
			set
			{
				if (mrImpl.mDev != null)
				{
					Module1.ahh(mrImpl.mDev, (value == OnOffType.kOn) ? true : false);
				}
                mrImpl.mFilterEnabledCache.ForceRefresh();
            }
			get
			{
				if (mrImpl.mDev != null && mrImpl.mFilterEnabledCache.RefreshNeeded())
				{
					mrImpl.mFilterEnabledCache.Value = Module1.GetFilterEnabled(mrImpl.mDev);
				}
				return mrImpl.mFilterEnabledCache.Value ? OnOffType.kOn : OnOffType.kOff;
			}
		}

		/// <summary>
		/// See documentation of Ssp_FilterBandwidth.
		/// </summary>
		[
		Category("Filter on PIC"),
		Description("Configure filter on the PIC as a low-pass filter with the given bandwidth")
		]
		public unsafe uint Bandwidth
		{
			set
			{
				if (mrImpl.mDev != null)
				{
					Module1.ahg(mrImpl.mDev, value);
                }
                mrImpl.mBiquadCoeffsCache.ForceRefresh();
            }
			get
			{
				mrImpl.UpdateBiquadCoeffs();

				// The bandwidth is read from offset 20 of the same block the biquad coefficients
				// live in.
				return (uint)(*((int*)((byte*)mrImpl.mpBiquadCoeffs + 20)));
			}
		}

		/// <summary>
		/// See documentation of Ssp_SetBiquadCoeffs.
		/// The coefficients are expressed in the range [-2:+2], hence the conversion to Q32.30.
		/// </summary>
        [
        Category("Filter on PIC"),
        Description ("Biquad filter coefficient a1, interval [-2:2)")
        ]
        public unsafe float BiquadCoefficientA1
		{
			set
			{
				if (mrImpl.mDev != null)
				{
					*((uint*)((byte*)mrImpl.mpBiquadCoeffs + 20)) = 0;
					*((Int32*)mrImpl.mpBiquadCoeffs) = (Int32)(value * 1073741824.0);  // => (2^31) / 2 = 2^30

					// Coefficients are Q2.30: value times 2^30. For example 1.5 becomes 1610612736
					// and -0.25 becomes -268435456. Inputs must stay within [-2, 2), because 2.0
					// scales to 2^31, which does not fit an Int32.
					if (Module1.ahf(mrImpl.mDev, mrImpl.mpBiquadCoeffs))
					{
						// The cache is marked for refresh only when the call reports success.
						mrImpl.mBiquadCoeffsCache.ForceRefresh();
					}
				}
			}
			get
			{
                mrImpl.UpdateBiquadCoeffs();

				// Inverse of the setter scaling: 1610612736 / 2^30 = 1.5.
				float fA1 = (float)(*((Int32*)mrImpl.mpBiquadCoeffs) / 1073741824.0f);

				return fA1;
			}
		}
		[
		Category("Filter on PIC"),
		Description("Biquad filter coefficient a2, interval [-2:2)")
		]
		public unsafe float BiquadCoefficientA2
		{
			set
			{
				if (mrImpl.mDev != null)
				{
					*((uint*)((byte*)mrImpl.mpBiquadCoeffs + 20)) = 0;
					*((Int32*)((byte*)mrImpl.mpBiquadCoeffs + 4)) = (Int32)(value * 1073741824.0); // => (2^31) / 2 = 2^30

					if (Module1.ahf(mrImpl.mDev, mrImpl.mpBiquadCoeffs))
					{
						mrImpl.mBiquadCoeffsCache.ForceRefresh();
					}
				}

			}
			get
			{
                mrImpl.UpdateBiquadCoeffs();

				float fA2 = (float)(*((Int32*)((byte*)mrImpl.mpBiquadCoeffs + 4)) / 1073741824.0f);

				return fA2;
            }
        }
		[
		Category("Filter on PIC"),
		Description("Biquad filter coefficient b0, interval [-2:2)")
		]
		public unsafe float BiquadCoefficientB0
		{
			get
			{
				mrImpl.UpdateBiquadCoeffs();

				float fB0 = (float)(*((Int32*)((byte*)mrImpl.mpBiquadCoeffs + 8)) / 1073741824.0f);

				return fB0;
			}
			set
			{
				if (mrImpl.mDev != null)
				{
					*((uint*)((byte*)mrImpl.mpBiquadCoeffs + 20)) = 0;
					*((Int32*)((byte*)mrImpl.mpBiquadCoeffs + 8)) = (Int32)(value * 1073741824.0); // => (2^31) / 2 = 2^30

					if (Module1.ahf(mrImpl.mDev, mrImpl.mpBiquadCoeffs))
					{	mrImpl.mBiquadCoeffsCache.ForceRefresh();
					}
				}
			}
		}
		[
		Category("Filter on PIC"),
		Description("Biquad filter coefficient b1, interval [-2:2)")
		]
		public unsafe float BiquadCoefficientB1
		{
			get
			{
				mrImpl.UpdateBiquadCoeffs();

				float fB1 = (float)(*((Int32*)((byte*)mrImpl.mpBiquadCoeffs + 12)) / 1073741824.0f);

				return fB1;
			}
			set
			{
				if (mrImpl.mDev != null)
				{
					*((uint*)((byte*)mrImpl.mpBiquadCoeffs + 20)) = 0;
					*((Int32*)((byte*)mrImpl.mpBiquadCoeffs + 12)) = (Int32)(value * 1073741824.0); // => (2^31) / 2 = 2^30

					if (Module1.ahf(mrImpl.mDev, mrImpl.mpBiquadCoeffs))
					{
						mrImpl.mBiquadCoeffsCache.ForceRefresh();
					}
				}
			}
		}
		[
		Category("Filter on PIC"),
		Description("Biquad filter coefficient b2, interval [-2:2)")
		]
		public unsafe float BiquadCoefficientB2
		{
			get
			{
				mrImpl.UpdateBiquadCoeffs();

				float fB2 = (float)(*((Int32*)((byte*)mrImpl.mpBiquadCoeffs + 16)) / 1073741824.0f);

				return fB2;
			}
			set
			{
				if (mrImpl.mDev != null)
				{
					*((uint*)((byte*)mrImpl.mpBiquadCoeffs + 20)) = 0;
					*((Int32*)((byte*)mrImpl.mpBiquadCoeffs + 16)) = (Int32)(value * 1073741824.0); // => (2^31) / 2 = 2^30

					if (Module1.ahf(mrImpl.mDev, mrImpl.mpBiquadCoeffs))
					{
						mrImpl.mBiquadCoeffsCache.ForceRefresh();
					}
				}
			}
		}

		#endregion Filter on PIC

		#region Position and Motor Control

		[
		Category("Position and Motor Control"),
		Description("Calibration position, i.e extension across fingers at calibration time [mm]") ]
		public unsafe float CalibrationPosition
		{
			set
			{ 
                // Client-side range checking
                if (value < PositionRange.Min || value > PositionRange.Max)
                {
                    // If not successful, retrieve of the hardware value's state
                    // to prevent an erroneous future caching state.
                    mrImpl.mCalibPositionCache.ForceRefresh();

                    // The cache is refreshed before throwing so the next read comes from the
                    // device, not from a value that was never applied.
                    throw new ParameterOutOfRangeException(PositionRange);
                }

                // The && order ensures the native call never receives a null device.
                if (   mrImpl.mDev != null
                    && Module1.aha(mrImpl.mDev, value))
                {
					mrImpl.mCalibPositionCache.ForceRefresh();
                }
            }
			get
			{
				if (mrImpl.mDev != null && mrImpl.mCalibPositionCache.RefreshNeeded())
				{
					mrImpl.mCalibPositionCache.Value = Module1.GetCalibrationPosition(mrImpl.mDev);
				}
				return mrImpl.mCalibPositionCache.Value;
			}
		}

		/// <summary>
		/// Returns true if state machine has been calibrated
		/// </summary>
		[
		Category("Position and Motor Control"),
		Description("Returns whether position has been calibrated")
		]
		public unsafe bool PositionCalibrated
		{
			get
			{
				// Retrieve a status block...
				mrImpl.UpdateSystemStatus();
				// Bit 2 (0x0004) of the ushort at offset 22 is the calibration flag. For example
				// 0x0006 reads true and 0x0003 reads false.
				bool bHardwareCalibrated = (int)((*((ushort*)((byte*)mrImpl.mpSysStatus + 22))) & (uint)0x0004) > 0 ? true : false;

				return bHardwareCalibrated;
			}
		}

		[
		Category("Position and Motor Control"),
		Description("Encoder count debounce time in ms")
		]
		public unsafe float CountDebounceTime
		{
			set
			{
				// The debounce cache is refreshed only when a device exists and the call reports
				// success.
				if (mrImpl.mDev != null 
					&& Module1.ahd(mrImpl.mDev, value))
				{
					mrImpl.mDebounceCache.ForceRefresh();
                }
            }
			get
			{
				if (mrImpl.mDev != null && mrImpl.mDebounceCache.RefreshNeeded())
				{
					mrImpl.mDebounceCache.Value = Module1.GetCountDebounceTime(mrImpl.mDev);
				}
				return mrImpl.mDebounceCache.Value;
			}
		}

		#endregion Position and Motor Control

		#region Replay and testability

		/// <summary>
		/// String file name. Editor attribute used by the Visual Studio GUI for the assembly to run a FileNameEditor.
		/// </summary>
		[Editor(typeof(System.Windows.Forms.Design.FileNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[
		Category("File Replay"),
		Description ("The file being replayed must be either in binary format (int32) or *.csv format" )
		]
		public string ReplayFile
		{
			get
			{
				return mrImpl.mrReplayFile;
			}
			set
			{
				// The file name is stored only when loading succeeds. On failure the previous name
				// and data stay in place.
				if (mrImpl.LoadReplayData(value))
				{
					mrImpl.mrReplayFile = value;
				}
			}
		}

		/// <summary>
		/// true to enable sending of packets to the SamplerObserver when replaying a file.
		/// false to disable sending of packets to the SamplerObserver
		/// </summary>
		[
		Category("File Replay"),
		Description ("Enable or disable file replay")
		]
		public bool ReplayEnabled
		{
			// Replay runs only while the timer is enabled, so toggling this pauses or resumes at
			// the current position.
			set { mrImpl.mrReplayTimer.Enabled = value; }
			get {return mrImpl.mrReplayTimer.Enabled; }
		}

		/// <summary>
		/// Set or retrieve the current position in replayed data.
		/// </summary>
		[
		Category("File Replay"),
		Description ("Sample position within replay data" )
		]
		public int ReplayPosition
		{
			set { mrImpl.miReplayPosition = value; }
			get { return mrImpl.miReplayPosition; }
		}

		/// <summary>
		/// Retrieve the total size of the replay data.
		/// </summary>
		[
		Category("File Replay"),
		Description ("Number of samples in replay data" )
		]
		public int ReplaySize
		{
			get { return mrImpl.miReplaySize; }
		}

		/// <summary>
		/// Set or reset the looping of replayed data (auto-restart on end of replay)
		/// </summary>
		[
		Category("File Replay"),
		Description ("Enable or disable looping of reply data" )
		]
		public bool ReplayLoop
		{
			set { mrImpl.mbReplayLoop = value; }
			get { return mrImpl.mbReplayLoop; }
		}

		/// <summary>
		/// Set or get the sample rate at which the current replay data is replayed
		/// </summary>
		[
		Category("File Replay"),
		Description ("Number of replay samples per second (delivered in chunks of 250 samples or smaller)" )
		]
		public int ReplayRate
		{
			set { mrImpl.mrReplayTimer.Interval = (1000.0 / (float)value) * ((double)250); }
			// Each timer tick delivers up to 250 samples, so the interval is 250 / rate seconds. A
			// rate of 1000 gives 250 ms.
			get { return (int)Math.Round(1000.0 / mrImpl.mrReplayTimer.Interval * 250); }
		}

		public enum ReplayContentType
		{
			kRawInt32          = 0,
			kLowGainCurrent    = 1,
			kHighGainCurrent   = 2,
		}

		/// <summary>
		/// Assumed content type of the fields in the replay file
		/// </summary>
		[
		Category("File Replay"),
		Description ("Number format of the fields in the replay file" )
		]
		public ReplayContentType ReplayContent
		{
			set { mrImpl.mReplayContent = value; }
			get { return mrImpl.mReplayContent; }
		}

		/// <summary>
		/// CSV column number from which to read data. Ignored for binary data or Matlab files.
		/// </summary>
		[
		Category("File Replay"),
		Description ("0-based column in CSV file" )
		]
		public int ReplayCsvColumn
		{
			set { mrImpl.miReplayColumn = value; }
			get { return mrImpl.miReplayColumn; }
		}

		/// <summary>
		/// If an empty string is passed, the variable being read is the first of an MAT-file.
		/// If provided, then the file is read for a variable of the given name. If the file
		/// does not contain a variable of the given name, then the first variable is used
		/// instead.
		/// </summary>
		[
		Category("File Replay"),
		Description("This is the name of the variable in the MAT file to be used for replay. If left empty, the first variable found is used.")
		]
		public string ReplayVariableName
		{
			get
			{
				// A null name is reported as an empty string, which selects the first variable in
				// the file.
				return (mrImpl.mrReplayVariableName != null) ? mrImpl.mrReplayVariableName : "";
			}
			set
			{
				mrImpl.mrReplayVariableName = value;
			}
		}

		/// <summary>
		/// Avoids lengthy reloading of data.
		/// </summary>
		public void RestartReplay()
		{
			// Rewinds before enabling the timer so the first tick starts at sample 0, reusing the
			// data already loaded.
			mrImpl.miReplayPosition = 0;
			mrImpl.mrReplayTimer.Enabled = true;
		}

		#endregion Replay and testability

		#region Methods to poll for device changes

		/// <summary>
		/// See Documentation of Ssp_PollDeviceChange.
		/// </summary>
		public unsafe void PollDeviceChange()
		{
			if (mrImpl.mDev != null)
			{
				Module1.zt(mrImpl.mDev);
			}
		}

		/// <summary>
		/// Retrieve native Enigma pointer.
		/// </summary>
		public unsafe System.IntPtr GetEnigmaDevice()
		{
			// Returns a zero pointer when there is no device, so callers compare against
			// IntPtr.Zero.
			return (mrImpl.mDev != null)
				? (System.IntPtr)(void*)mrImpl.mDev
				: (System.IntPtr)0;
		}

		#endregion

		/// <summary>
		/// Converter for attributes of type string to produce a drop-down list state.
		/// </summary>
		public class ConnectionNameConverter : TypeConverter
		{
			public ConnectionNameConverter()
			{
			}

			public override bool GetStandardValuesSupported(ITypeDescriptorContext rContext)
			{
				return (true);
			}

			public override System.ComponentModel.TypeConverter.StandardValuesCollection
				GetStandardValues(ITypeDescriptorContext rContext)
			{
                // Of what kind (class type)?
                if (rContext.Instance.GetType().Equals(typeof(EnigmaNET.Sampler)))
				{
                    // Then it's ours, hopefully ;)

					EnigmaNET.Sampler rSampler = (EnigmaNET.Sampler)rContext.Instance;

					// Must not return null, otherwise an exception is being raised.
					return new TypeConverter.StandardValuesCollection(
						(System.Collections.ICollection)rSampler.AvaliableConnections);
				}
				// else
				return (null);
			}

			public override bool CanConvertFrom(ITypeDescriptorContext rContext, Type rSourceType)
			{
				return (   rSourceType.Equals(typeof(System.String))
					    ? true
						: base.CanConvertFrom(rContext, rSourceType));
			}

			/// <summary>
			/// Strings pass through unchanged; every other type goes to the base converter.
			/// </summary>
			public override System.Object ConvertFrom(ITypeDescriptorContext rContext, CultureInfo rCulture, object rValue)
			{
				// Our values are all strings
				return(rValue.GetType().Equals(typeof(System.String))
					? rValue
					: base.ConvertFrom(rContext, rCulture, rValue));
			}
		}

		#endregion Propertys and enums
	}
}
