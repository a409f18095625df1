using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using LanleLix;
using SyvoVik;
using Xunit;

namespace Tests.LanleLix
{
    // The server's tray icon is a window: with the other window tests, one at a time.
    [Collection("Windows")]
    public class EnigmaZmqTests
    {
        [Fact]
        public void ClientSetsBiasAndGainAndSamplesThroughTheServerAndReportsItsLoss()
        {
            using (var trayIcon = new NotifyIcon())
            {
                var server = new Server(trayIcon);
                server.Run();
                var client = new EnigmaZmq();

                // 0.25 V is 512 steps of 1000 mV / 2047.
                client.Bias = 0.25;
                Assert.Equal(512 / 2047.0, client.Bias, 6);
                client.Gain = GainSettings.Low;
                Assert.Equal(GainSettings.Low, client.Gain);

                var records = new List<EnigmaDataRecord>();
                client.OnstreamData += data => { lock (records) records.AddRange(data); };
                Assert.True(client.StartSampling());
                Assert.True(SpinWait.SpinUntil(() => { lock (records) return records.Count >= 300; }, 10000));
                Assert.True(client.StopSampling());
                EnigmaDataRecord[] first;
                lock (records) first = records.Take(300).ToArray();
                for (var i = 1; i < first.Length; i++)
                {
                    Assert.Equal(first[i - 1].EdrIndex + 1, first[i].EdrIndex);
                    Assert.Equal(2e-5, first[i].EdrTime - first[i - 1].EdrTime, 9);
                }

                // The server ends after the request it is waiting for, if one comes; then requests
                // go unanswered: strings read null and values throw.
                server.Halt();
                if (client.DeviceID != null)
                {
                    Assert.Null(client.DeviceID);
                }
                Assert.Throws<NullReferenceException>(() => client.Ping());
            }
        }
    }
}
