/*
 * Runs the instrument object against simulated pressure, position and VCA hardware, and checks
 * that set points are reached and that a recording made while sampling can be read back.
 * ExoidOnSimulators is an xUnit class fixture. It is built once before the first test of
 * ExoidTests, and all three tests share its Exoid. It is disposed after the last test, so a
 * pressure or position set by one test is still set for the tests after it. The fixture copies the
 * VCA recordings into the simulator's data folder before it creates the instrument, and deletes
 * them after closing it. WaitFor polls a condition until it holds or a time limit runs out.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ExoidDevice.Simulator;
using ExoidLogger;
using global::SignalProcessor.IO;
using SolFS;
using SyvoVik;
using Xunit;

namespace Tests.ExoidDevice
{
    /// <summary>
    /// The instrument as its host makes it: APS and Delta simulators, the VCA simulator swapped in,
    /// playing the example's recordings (put where the simulator looks, removed afterwards).
    /// </summary>
    public sealed class ExoidOnSimulators : IDisposable
    {
        /// <summary>
        /// Both files must be in the build output under an ExoidDevice folder. If either is
        /// missing, File.Copy in the constructor throws and every test of the class fails.
        /// </summary>
        private static readonly string[] Recordings = { "baseline1.vcax", "blockade1.vcax" };

        public global::ExoidDevice.Exoid Exoid { get; }

        public ExoidOnSimulators()
        {
            Directory.CreateDirectory(VcaSimulator.DataFolder);
            foreach (var name in Recordings)
            {
                // Overwrite is on, so a copy left by an earlier run does not make File.Copy throw.
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExoidDevice", name), Path.Combine(VcaSimulator.DataFolder, name), true);
            }
            Exoid = new global::ExoidDevice.Exoid(new Logger(LoggerAppEnum.AlvoTo, false), true);
            Exoid.SimulateVca(true, PoreTypes.NP1000);
        }

        public void Dispose()
        {
            Exoid.Close();
            foreach (var name in Recordings)
            {
                File.Delete(Path.Combine(VcaSimulator.DataFolder, name));
            }
        }
    }

    public class ExoidTests : IClassFixture<ExoidOnSimulators>
    {
        private readonly global::ExoidDevice.Exoid _exoid;

        public ExoidTests(ExoidOnSimulators instrument)
        {
            _exoid = instrument.Exoid;
        }

        [Fact]
        public void PressureSetIsReadBackFromTheApsNearTheTarget()
        {
            _exoid.SetPressure(20);

            // The simulator reports the target with a spread of 1.5 mbar every 500 ms.
            Assert.True(WaitFor(() => Math.Abs(_exoid.CurrentPressure - 20) < 5, 5000), $"pressure {_exoid.CurrentPressure}");
            Assert.True(_exoid.IsApsConnected);
        }

        [Fact]
        public void DeltaPositionSetIsReached()
        {
            _exoid.MoveTo(43.5f);

            // The 0.01 tolerance requires the position to settle on the target. The 10 s limit is
            // twice the pressure wait.
            Assert.True(WaitFor(() => Math.Abs(_exoid.DeltaPosition - 43.5f) < 0.01, 10000), $"position {_exoid.DeltaPosition}");
        }

        [Fact]
        public void RecordingWhileSamplingReadsBackAndTheLiveDetectorCountsTheDips()
        {
            string archive = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".idfs");
            string copy = Path.ChangeExtension(archive, ".vcax");
            try
            {
                _exoid.VcaClampVoltage = 500;
                ((VcaSimulator)_exoid.Vca).StartBlockades();
                _exoid.StartVcaSampling();
                // The reset comes after sampling starts and before recording, so the counts
                // asserted below belong to the 2.5 s window that follows.
                _exoid.ResetBlockades(true);
                Assert.True(_exoid.StartRecording(archive, new SaveRecord { RawFile = "run.vcax" }));
                Thread.Sleep(2500);
                _exoid.StopRecording();
                _exoid.StopVcaSampling();

                // The dip recording has 20 dips a second, each counted once.
                Assert.InRange(_exoid.BlockadeCount, 20, 100);
                Assert.Equal(0.05, _exoid.BlockadeRate, 0.005);
                using (var storage = new SolFSStorage { FileName = archive })
                {
                    storage.Open(StorageOpenMode.omOpenExisting);
                    // The raw recording is stored inside the archive under RawData. It is copied
                    // out to a plain .vcax file so DataReader can open it by path.
                    using (var source = new SolFSStream(storage, Path.Combine("RawData", "run.vcax"), false, true))
                    using (var target = File.Create(copy))
                    {
                        source.CopyTo(target);
                    }
                }
                using (var reader = new DataReader(copy))
                {
                    // At 16 kHz, 2.5 s gives 40000 samples. The range allows for the time taken to
                    // start and stop recording.
                    Assert.InRange(reader.Data.Length, 16000, 48000);
                    Assert.Equal(16, reader.Settings.VcaSettings.SampleRate);
                    Assert.Equal(500, reader.Settings.VcaSettings.ClampVoltage);
                }
            }
            finally
            {
                File.Delete(archive);
                File.Delete(copy);
            }
        }

        private static bool WaitFor(Func<bool> condition, int milliseconds)
        {
            // The condition is checked before the clock, so a condition that already holds returns
            // at once. Otherwise it is polled every 50 ms, and false is returned only after more
            // than the limit has passed; 5000 ms allows about 100 polls.
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.ElapsedMilliseconds > milliseconds)
                {
                    return false;
                }
                Thread.Sleep(50);
            }
            return true;
        }
    }
}
