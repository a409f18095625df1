/*
 * Runs the VcaServer Server on its own thread and connects a VcaZmq client. The test writes sample
 * rate and clamp voltage and reads them back, then samples for about a second and checks the
 * sample count against the measured time. The client is closed and the server stopped and joined
 * whatever the outcome.
 */
using System.Threading;
using VCA.ZMQ;
using VcaServer;
using Xunit;

namespace Tests.VCA
{
    public class VcaZmqTests
    {
        [Fact]
        public void SettingWrittenIsReadBackAndSamplingDeliversData()
        {
            var server = new Server();
            var serverThread = new Thread(server.Run);
            serverThread.Start();
            var vca = new VcaZmq();
            try
            {
                Assert.True(vca.Connect());
                vca.SampleRate = 16;
                vca.ClampVoltage = 250;
                Assert.Equal(16, vca.SampleRate);
                // Clamp voltage is read through DeviceSettings, while sample rate is read through
                // its own property.
                Assert.Equal(250, vca.DeviceSettings.ClampVoltage);

                long samples = 0;
                // NewData may arrive on another thread, so the count is added and read with
                // Interlocked. Only the first array's length is counted.
                vca.NewData += data => Interlocked.Add(ref samples, data[0].Length);
                var clock = System.Diagnostics.Stopwatch.StartNew();
                vca.StartSampling(1, false);
                Assert.True(vca.IsSampling);
                Thread.Sleep(1000);
                vca.StopSampling();
                clock.Stop();

                Assert.False(vca.IsSampling);
                // 16 kHz for the time sampled (about a second).
                Assert.InRange(Interlocked.Read(ref samples), 8 * clock.ElapsedMilliseconds, 24 * clock.ElapsedMilliseconds);
            }
            finally
            {
                vca.Close();
                server.Stop();
                // Joining the thread ensures the server has stopped before the test ends.
                serverThread.Join();
            }
        }
    }
}
