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
                Assert.Equal(250, vca.DeviceSettings.ClampVoltage);

                long samples = 0;
                vca.NewData += data => Interlocked.Add(ref samples, data[0].Length);
                vca.StartSampling(1, false);
                Assert.True(vca.IsSampling);
                Thread.Sleep(1000);
                vca.StopSampling();

                Assert.False(vca.IsSampling);
                // About one second at 16 kHz.
                Assert.InRange(Interlocked.Read(ref samples), 8000, 20000);
            }
            finally
            {
                vca.Close();
                server.Stop();
                serverThread.Join();
            }
        }
    }
}
