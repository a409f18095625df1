// Example host for 011_LanleLix: does the part of the device server's missing tray program and of
// a client program. It starts Server with the Enigma device on the simulated amplifier, connects an
// EnigmaZmq client to it on this machine, sets bias and gain, samples, prints the mean current of
// the samples and stops. Arguments: bias in volts (default 0.5), number of samples (default 500).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using LanleLix;
using SyvoVik;

namespace EnigmaExample
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            var bias = args.Length > 0 ? double.Parse(args[0], CultureInfo.InvariantCulture) : 0.5;
            var count = args.Length > 1 ? int.Parse(args[1]) : 500;

            using (var trayIcon = new NotifyIcon())
            {
                var server = new Server(trayIcon);
                server.Run();

                var client = new EnigmaZmq();
                Console.WriteLine("Device connected: {0}, ID {1}", client.Connected, client.DeviceID);
                // The host fits 50 ohm resistors on both channels, which keeps the base conversion.
                client.Channel1Resistor = 50;
                client.Channel2Resistor = 50;
                client.Bias = bias;
                client.Gain = GainSettings.High;
                Console.WriteLine("Bias {0:F4} V, gain {1}", client.Bias, client.Gain);

                var records = new List<EnigmaDataRecord>();
                var enough = new ManualResetEventSlim();
                client.OnstreamData += data =>
                {
                    lock (records)
                    {
                        records.AddRange(data);
                        if (records.Count >= count) enough.Set();
                    }
                };
                client.StartSampling();
                var received = enough.Wait(TimeSpan.FromSeconds(10));
                client.StopSampling();
                server.Halt();
                if (!received)
                {
                    Console.WriteLine("No data arrived.");
                    return 1;
                }

                EnigmaDataRecord[] samples;
                lock (records) samples = records.Take(count).ToArray();
                Console.WriteLine("{0} samples, {1:F6} s to {2:F6} s: mean current {3:F2} nA",
                    samples.Length, samples.First().EdrTime, samples.Last().EdrTime, samples.Average(r => r.EdrSignal));
            }
            return 0;
        }
    }
}
