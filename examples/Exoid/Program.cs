using System;
using System.IO;
using System.Threading;
using ExoidDevice.Simulator;
using ExoidLogger;
using SyvoVik;
using VCA.ZMQ;

namespace Exoid
{
    /// <summary>
    /// Does the part of the instrument's host program (not in the tree): runs ExoidDevice.Exoid on
    /// its simulators, or, with the argument "zmq", VCA.ZMQ.VcaZmq against a VCA server.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "zmq")
            {
                return RunVcaZmq();
            }

            return RunInstrument(Path.GetFullPath(args.Length > 0 ? args[0] : "Exoid.idfs"));
        }

        /// <summary>
        /// Sets a pressure and a stretch, samples, records a few seconds into the archive and
        /// prints what the live detector counted.
        /// </summary>
        private static int RunInstrument(string archive)
        {
            Directory.CreateDirectory(VcaSimulator.DataFolder);
            foreach (var file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sim")))
            {
                File.Copy(file, Path.Combine(VcaSimulator.DataFolder, Path.GetFileName(file)), true);
            }

            var exoid = new ExoidDevice.Exoid(new Logger(LoggerAppEnum.AlvoTo, false), true);
            exoid.SimulateVca(true, PoreTypes.NP1000);
            Console.WriteLine($"APS, Delta and VCA connected: {exoid.AllDevicesConnected}");

            exoid.SetPressure(20);
            exoid.MoveTo(45);
            exoid.VcaClampVoltage = 500;
            for (var i = 0; i < 100 && (Math.Abs(exoid.DeltaPosition - 45) > 0.01 || Math.Abs(exoid.CurrentPressure - 20) > 5); i++)
            {
                Thread.Sleep(100);
            }
            Console.WriteLine($"pressure {exoid.CurrentPressure:F1} mbar (target {exoid.TargetPressure}), stretch {exoid.DeltaPosition:F2} mm");

            ((VcaSimulator)exoid.Vca).StartBlockades();
            exoid.StartVcaSampling();
            exoid.ResetBlockades(true);
            // Recorded as the NPS unit records, so that AlvoTo opens the archive.
            var record = new SaveRecord
            {
                RawFile = $"exoid-{DateTime.Now:yyyyMMdd-HHmmss}.vcax",
                SrSampleID = "Simulated",
                SrGuid = Guid.NewGuid(),
                SrRecordTime = DateTime.Now,
                DeviceType = DeviceType.NPS
            };
            exoid.StartRecording(archive, record);
            Thread.Sleep(5000);
            exoid.StopRecording();
            exoid.StopVcaSampling();

            Console.WriteLine($"baseline {exoid.Baseline:F2} nA, RMS {exoid.Rms:F3} nA at {exoid.DataSampleRate} samples/s");
            Console.WriteLine($"blockades {exoid.BlockadeCount} in {exoid.BlockadeAnalysisDuration:F1} s, rate {exoid.BlockadeRate:F4} s between blockades");
            Console.WriteLine($"recorded {record.RawFile} in {archive}");
            exoid.Close();
            return 0;
        }

        /// <summary>
        /// Connects to the VCA server, writes a setting and reads it back, and samples one second.
        /// </summary>
        private static int RunVcaZmq()
        {
            var vca = new VcaZmq();
            vca.Message += message => Console.WriteLine($"server: {message}");
            Console.WriteLine($"connected to the VCA server at {VcaZmq.CommandUrl}: {vca.Connect()}");
            vca.ClampVoltage = 250;
            Console.WriteLine($"clamp voltage written 250 mV, read back {vca.ClampVoltage} mV");

            long samples = 0;
            double sum = 0;
            vca.NewData += data =>
            {
                lock (vca)
                {
                    samples += data[0].Length;
                    foreach (var sample in data[0])
                    {
                        sum += sample;
                    }
                }
            };
            vca.StartSampling(1, false);
            Thread.Sleep(1000);
            vca.StopSampling();
            var sampleRate = vca.SampleRate;
            lock (vca)
            {
                Console.WriteLine($"sampled {samples} samples in 1 s at {sampleRate} kHz, mean current {sum / samples:F2} nA");
            }
            vca.Disconnect();
            vca.Close();
            return 0;
        }
    }
}
