// Stand-in for the Enigma native SDK (the Module1 functions and native structs that 002_EnigmaNET's
// Sampler calls), a device SDK that can't be had. It is a simulated amplifier: it connects, keeps
// the parameters it is given, and while started hands int32 counts at 50 kHz (a baseline set by
// the bias, with noise) to its observers. Short names (aik, aij, ...) are those 002 calls, with the
// meaning 002 gives them; the plainly named functions below them are the ones 002's own wrapper
// code needs and that no first-commit line names.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;

namespace Enigma
{
    /// <summary>
    /// The managed side of a device observer: the calls the device makes.
    /// </summary>
    public unsafe interface IDeviceObserver
    {
        void OnNewData(int sampleNumber, int* start, int* end);

        void OnConnectChanged();
    }

    public struct IPositionObserver
    {
        internal int Id;
    }
}

public struct EnigmaDevice
{
    internal int Id;
}

public struct EnigmaDeviceObserver
{
    internal int Id;
}

/// <summary>
/// The data observer at offset 0, the position observer 4 bytes in.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct DocumentObserver
{
    internal EnigmaDeviceObserver Device;
    internal Enigma.IPositionObserver Position;
}

public struct DataTransferObject
{
}

public struct EnigmaParameter
{
    internal uint ObjectId;
    internal uint ParamId;
    internal float Min;
    internal float Value;
    internal float Max;
    internal uint Index;
}

[StructLayout(LayoutKind.Sequential, Size = 32)]
public struct Enigma3SysStatus_t
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
public struct ADCValues_t
{
}

[StructLayout(LayoutKind.Sequential, Size = 24)]
public struct FPGADataBiquadCoeffs_t
{
}

public static unsafe class Module1
{
    private const int SampleRate = 50000;

    private sealed class SimulatedAmplifier
    {
        public readonly Stopwatch Clock = Stopwatch.StartNew();
        public readonly List<int> Observers = new List<int>();
        public readonly Dictionary<int, short> Parameters = new Dictionary<int, short>();
        public readonly short[] Calibration = new short[6];
        public readonly byte[] BiquadCoeffs = new byte[24];
        public EnigmaParameter* Discovery;
        public int DiscoveryCount;
        public bool Connected, Sampling, FilterEnabled, PositionCalibrated;
        public int Generation, TestMode, UploadProgress;
        public long SamplesSent;
        public float CalibrationPosition, CountDebounceTime, HardwareTone, FirmwareTone, Position;
    }

    private static readonly List<object> Objects = new List<object> { null };

    private static int Register(object o)
    {
        lock (Objects)
        {
            Objects.Add(o);
            return Objects.Count - 1;
        }
    }

    private static T Find<T>(int id) where T : class
    {
        lock (Objects)
        {
            return Objects[id] as T;
        }
    }

    private static void Unregister(int id)
    {
        lock (Objects)
        {
            Objects[id] = null;
        }
    }

    private static int[] ObserversOf(SimulatedAmplifier amp)
    {
        lock (amp.Observers)
        {
            return amp.Observers.ToArray();
        }
    }

    private static SimulatedAmplifier Amp(EnigmaDevice* dev)
    {
        return Find<SimulatedAmplifier>(dev->Id);
    }

    private static void NotifyConnectChanged(SimulatedAmplifier amp)
    {
        foreach (var id in ObserversOf(amp))
        {
            Find<Enigma.IDeviceObserver>(id)?.OnConnectChanged();
        }
    }

    /// <summary>
    /// Delivers the counts due since sampling started, every 10 ms, until sampling stops.
    /// </summary>
    private static void Deliver(SimulatedAmplifier amp, int generation)
    {
        var random = new Random();
        var started = Stopwatch.StartNew();
        long sent = 0;
        while (amp.Sampling && amp.Generation == generation)
        {
            Thread.Sleep(10);
            var due = (int)Math.Min(started.Elapsed.TotalSeconds * SampleRate - sent, SampleRate);
            if (due <= 0) continue;
            var bias = GetDeviceParameter(amp, 97);
            var counts = new int[due];
            for (var i = 0; i < due; i++)
            {
                // One bias step drives 2^20 counts; the noise is Gaussian with 2^23 counts rms.
                var noise = Math.Sqrt(-2 * Math.Log(1 - random.NextDouble())) * Math.Cos(2 * Math.PI * random.NextDouble());
                counts[i] = (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, bias * 1048576.0 + noise * 8388608.0));
            }
            fixed (int* start = counts)
            {
                foreach (var id in ObserversOf(amp))
                {
                    Find<Enigma.IDeviceObserver>(id)?.OnNewData((int)sent, start, start + due);
                }
            }
            sent += due;
            amp.SamplesSent += due;
        }
    }

    // Connect to the connection of the given index.
    public static void aik(EnigmaDevice* dev, int connection)
    {
        var amp = Amp(dev);
        amp.Connected = true;
        NotifyConnectChanged(amp);
    }

    // Start sampling.
    public static void aij(EnigmaDevice* dev, bool unused)
    {
        var amp = Amp(dev);
        if (!amp.Connected || amp.Sampling) return;
        amp.Sampling = true;
        var generation = ++amp.Generation;
        new Thread(() => Deliver(amp, generation)) { IsBackground = true }.Start();
    }

    // Stop sampling.
    public static void aii(EnigmaDevice* dev)
    {
        Amp(dev).Sampling = false;
    }

    // Toggle sampling.
    public static void aih(EnigmaDevice* dev, bool unused)
    {
        if (Amp(dev).Sampling) aii(dev);
        else aij(dev, unused);
    }

    // Dropped packets: the simulation drops none.
    public static int aig(EnigmaDevice* dev)
    {
        return 0;
    }

    // Ping.
    public static bool aif(EnigmaDevice* dev)
    {
        return Amp(dev).Connected;
    }

    // Reset (reboot of the embedded system): sampling stops.
    public static void aie(EnigmaDevice* dev)
    {
        aii(dev);
    }

    // USB speed test.
    public static bool aia(EnigmaDevice* dev, uint count)
    {
        return Amp(dev).Connected;
    }

    // Status request.
    public static bool ahz(EnigmaDevice* dev, int unused)
    {
        return Amp(dev).Connected;
    }

    // Set a device parameter (96 amplifier gain, 97 bias in steps).
    public static void ahs(EnigmaDevice* dev, int parameter, short value)
    {
        var amp = Amp(dev);
        lock (amp.Parameters)
        {
            amp.Parameters[parameter] = value;
        }
    }

    // Set a calibration slope or offset (0..5: high gain slope, offset, low gain slope, offset,
    // bias slope, offset).
    public static void ahp(EnigmaDevice* dev, int index, short value)
    {
        Amp(dev).Calibration[index] = value;
    }

    // Filter enable.
    public static void ahh(EnigmaDevice* dev, bool enabled)
    {
        Amp(dev).FilterEnabled = enabled;
    }

    // Filter bandwidth, kept at offset 20 of the coefficient block.
    public static void ahg(EnigmaDevice* dev, uint bandwidth)
    {
        BitConverter.GetBytes(bandwidth).CopyTo(Amp(dev).BiquadCoeffs, 20);
    }

    // Biquad coefficients.
    public static bool ahf(EnigmaDevice* dev, FPGADataBiquadCoeffs_t* coeffs)
    {
        Marshal.Copy((IntPtr)coeffs, Amp(dev).BiquadCoeffs, 0, 24);
        return true;
    }

    // Calibration position.
    public static bool aha(EnigmaDevice* dev, float position)
    {
        Amp(dev).CalibrationPosition = position;
        return true;
    }

    // Count debounce time.
    public static bool ahd(EnigmaDevice* dev, float time)
    {
        Amp(dev).CountDebounceTime = time;
        return true;
    }

    // Remove an observer.
    public static void aim(EnigmaDevice* dev, EnigmaDeviceObserver* observer)
    {
        var amp = Amp(dev);
        lock (amp.Observers)
        {
            amp.Observers.Remove(observer->Id);
        }
    }

    // The simulation reports no positions, so no position observer is ever added.
    public static void aim(EnigmaDevice* dev, Enigma.IPositionObserver* observer)
    {
    }

    // Poll for device changes: the simulated amplifier never changes.
    public static void zt(EnigmaDevice* dev)
    {
    }

    public static EnigmaParameter* GetDiscoveryParam(EnigmaDevice* dev, uint objectId, uint paramId)
    {
        var amp = Amp(dev);
        for (var i = 0; i < amp.DiscoveryCount; i++)
        {
            if (amp.Discovery[i].ObjectId == objectId && amp.Discovery[i].ParamId == paramId)
                return amp.Discovery + i;
        }
        return null;
    }

    public static bool IsParameterEnabled(EnigmaParameter* param) => true;

    public static bool IsParameterLocked(EnigmaParameter* param) => false;

    public static float GetRangeMin(EnigmaParameter* param) => param->Min;

    public static float GetRangeMax(EnigmaParameter* param) => param->Max;

    public static float GetParameterValue(EnigmaParameter* param) => param->Value;

    public static float GetScalarValue(EnigmaParameter* param) => param->Value;

    public static uint GetParameterIndex(EnigmaParameter* param) => param->Index;

    public static bool HasAcquisitionSystem(EnigmaDevice* dev) => Amp(dev).Connected;

    public static bool IsDeviceEnabled(EnigmaDevice* dev) => Amp(dev).Sampling;

    /// <summary>
    /// System time in ms at offset 0, transmitted bytes at 12, the calibrated flag (bit 2) at 22.
    /// </summary>
    public static bool GetSystemStatus(EnigmaDevice* dev, Enigma3SysStatus_t* status)
    {
        var amp = Amp(dev);
        if (!amp.Connected) return false;
        memset(status, 0, 32);
        *(uint*)status = (uint)amp.Clock.ElapsedMilliseconds;
        *(int*)((byte*)status + 12) = (int)(amp.SamplesSent * 4);
        *(ushort*)((byte*)status + 22) = (ushort)(amp.PositionCalibrated ? 4 : 0);
        return true;
    }

    /// <summary>
    /// The simulation has nothing on its analog inputs.
    /// </summary>
    public static bool GetADCValues(EnigmaDevice* dev, ADCValues_t* values)
    {
        memset(values, 0, 16);
        return Amp(dev).Connected;
    }

    public static bool GetBiquadCoeffs(EnigmaDevice* dev, FPGADataBiquadCoeffs_t* coeffs)
    {
        Marshal.Copy(Amp(dev).BiquadCoeffs, 0, (IntPtr)coeffs, 24);
        return true;
    }

    public static void* DeleteEnigmaDevice(EnigmaDevice* dev, uint flags)
    {
        var amp = Amp(dev);
        amp.Sampling = false;
        Marshal.FreeHGlobal((IntPtr)amp.Discovery);
        Unregister(dev->Id);
        Marshal.FreeHGlobal((IntPtr)dev);
        return dev;
    }

    public static void* DeleteDocumentObserver(DocumentObserver* observer, uint flags)
    {
        Unregister(observer->Device.Id);
        Marshal.FreeHGlobal((IntPtr)observer);
        return observer;
    }

    public static void* @new(int size)
    {
        return (void*)Marshal.AllocHGlobal(size);
    }

    public static void delete(void* memory)
    {
        Marshal.FreeHGlobal((IntPtr)memory);
    }

    public static void memset(void* memory, int value, int count)
    {
        for (var i = 0; i < count; i++) ((byte*)memory)[i] = (byte)value;
    }

    public static uint GetTickCount()
    {
        return (uint)Environment.TickCount;
    }

    public static void CopyNativeBuffer<T>(T* dest, T* source) where T : unmanaged => *dest = *source;

    public static void CopyNativeHandle<T>(T* dest, T* source) where T : unmanaged => *dest = *source;

    public static void CopyNativeRange<T>(T* dest, T* source) where T : unmanaged => *dest = *source;

    public static void CopyNativeVector<T>(T* dest, T* source) where T : unmanaged => *dest = *source;

    public static void CopyNativeGuard<T>(T* dest, T* source) where T : unmanaged => *dest = *source;

    public static void CopyUniString<T>(T* dest, T* source) where T : unmanaged => *dest = *source;

    public static void DestroyNativeBuffer<T>(T* buffer) where T : unmanaged => memset(buffer, 0, sizeof(T));

    public static void DestroyUniString<T>(T* str) where T : unmanaged => memset(str, 0, sizeof(T));

    // Functions the wrapper's own code needs beyond those above.

    /// <summary>
    /// A simulated amplifier, with its discovery parameters: the bias range in volts (steps of
    /// 1000 mV / 2047), the high and low gain current ranges in amperes, and its device ID.
    /// </summary>
    public static EnigmaDevice* NewEnigmaDevice()
    {
        var amp = new SimulatedAmplifier();
        var discovery = new[]
        {
            new EnigmaParameter { ObjectId = 136, ParamId = 32, Min = -2048f / 2047f, Value = 1f / 2047f, Max = 1f },
            new EnigmaParameter { ObjectId = 136, ParamId = 64, Min = 112.1e-9f, Value = 58.5964e-9f, Max = 2.047e-3f },
            new EnigmaParameter { ObjectId = 136, ParamId = 65, Min = 111.91e-6f, Value = 58.4e-6f, Max = 2.044e-3f },
            new EnigmaParameter { ObjectId = 128, ParamId = 0, Index = 1 }
        };
        amp.DiscoveryCount = discovery.Length;
        amp.Discovery = (EnigmaParameter*)Marshal.AllocHGlobal(sizeof(EnigmaParameter) * discovery.Length);
        for (var i = 0; i < discovery.Length; i++) amp.Discovery[i] = discovery[i];
        var dev = (EnigmaDevice*)Marshal.AllocHGlobal(sizeof(EnigmaDevice));
        dev->Id = Register(amp);
        return dev;
    }

    public static DocumentObserver* NewDocumentObserver(Enigma.IDeviceObserver target)
    {
        var observer = (DocumentObserver*)Marshal.AllocHGlobal(sizeof(DocumentObserver));
        observer->Device.Id = Register(target);
        return observer;
    }

    public static void AddObserver(EnigmaDevice* dev, EnigmaDeviceObserver* observer)
    {
        var amp = Amp(dev);
        lock (amp.Observers)
        {
            amp.Observers.Add(observer->Id);
        }
    }

    public static void Disconnect(EnigmaDevice* dev)
    {
        var amp = Amp(dev);
        amp.Sampling = false;
        amp.Connected = false;
        NotifyConnectChanged(amp);
    }

    public static string[] GetConnectionNames(EnigmaDevice* dev) => new[] { "Simulated amplifier" };

    public static string GetVersionString(EnigmaDevice* dev) => "simulated";

    public static short GetDeviceParameter(EnigmaDevice* dev, int parameter) => GetDeviceParameter(Amp(dev), parameter);

    private static short GetDeviceParameter(SimulatedAmplifier amp, int parameter)
    {
        short value;
        lock (amp.Parameters)
        {
            amp.Parameters.TryGetValue(parameter, out value);
        }
        return value;
    }

    public static short GetCalibrationValue(EnigmaDevice* dev, int index) => Amp(dev).Calibration[index];

    public static bool GetFilterEnabled(EnigmaDevice* dev) => Amp(dev).FilterEnabled;

    public static float GetCalibrationPosition(EnigmaDevice* dev) => Amp(dev).CalibrationPosition;

    public static float GetCountDebounceTime(EnigmaDevice* dev) => Amp(dev).CountDebounceTime;

    public static void SetToneFrequency(EnigmaDevice* dev, bool hardware, float frequency)
    {
        if (hardware) Amp(dev).HardwareTone = frequency;
        else Amp(dev).FirmwareTone = frequency;
    }

    public static float GetToneFrequency(EnigmaDevice* dev, bool hardware) => hardware ? Amp(dev).HardwareTone : Amp(dev).FirmwareTone;

    public static void SetTestMode(EnigmaDevice* dev, int mode) => Amp(dev).TestMode = mode;

    public static int GetTestMode(EnigmaDevice* dev) => Amp(dev).TestMode;

    /// <summary>
    /// The simulation has no stage: it is at once where it is sent, and no limit is ever reached.
    /// </summary>
    public static bool SetPosition(EnigmaDevice* dev, float position)
    {
        Amp(dev).Position = position;
        return true;
    }

    public static float GetPosition(EnigmaDevice* dev) => Amp(dev).Position;

    public static ushort GetPositionLimits(EnigmaDevice* dev) => 0;

    public static bool PerformCalibration(EnigmaDevice* dev)
    {
        return Amp(dev).PositionCalibrated = true;
    }

    /// <summary>
    /// Reads the image; the simulation has nothing to write it to.
    /// </summary>
    public static bool UploadImage(EnigmaDevice* dev, string fileName)
    {
        var amp = Amp(dev);
        amp.UploadProgress = 0;
        if (!System.IO.File.Exists(fileName)) return false;
        System.IO.File.ReadAllBytes(fileName);
        amp.UploadProgress = 100;
        return true;
    }

    public static int GetUploadProgress(EnigmaDevice* dev) => Amp(dev).UploadProgress;
}
