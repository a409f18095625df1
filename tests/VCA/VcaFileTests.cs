/*
 * Serializes a VcaSettings and a VcaCalibration to temporary files with protobuf-net and reads
 * them back. It then compares every settings field and the AsString form of each of the four range
 * configs.
 */
using System.IO;
using ProtoBuf;
using VCA;
using Xunit;

namespace Tests.Vca
{
    public class VcaFileTests
    {
        [Fact]
        public void SettingsAndCalibrationRoundTripThroughTheirFiles()
        {
            // The constructor arguments match the asserted order: sample rate, clamp voltage,
            // background current range and value, and signal current range.
            var settings = new VcaSettings(128, -50, 1, 2000, 100) { InputFilter = 10 };
            VcaCalibration calibration = VcaCalibration.DefaultCalibration("VCA0042");
            // Two configs are changed from their defaults, so the round trip is not passed by
            // defaults alone.
            calibration.Na100Config.SignalGain = 1.25f;
            calibration.Na1000Config.BackgroundOffset = -3.5f;

            VcaSettings loadedSettings = SaveAndLoad(settings, "SettingsV2.bin");
            VcaCalibration loadedCalibration = SaveAndLoad(calibration, "Calibration.bin");

            // An int? array lets BackgroundSampleRate, which is never set, be checked as still
            // null.
            Assert.Equal(new int?[] { 128, -50, 1, 2000, 100, 10, null },
                new[] { loadedSettings.SampleRate, loadedSettings.ClampVoltage, loadedSettings.BackgroundCurrRange, loadedSettings.BackgroundCurrValue,
                        loadedSettings.SignalCurrRange, loadedSettings.InputFilter, loadedSettings.BackgroundSampleRate });
            Assert.Equal("VCA0042", loadedCalibration.DeviceName);
            Assert.Equal(calibration.Na1Config.AsString(), loadedCalibration.Na1Config.AsString());
            Assert.Equal(calibration.Na10Config.AsString(), loadedCalibration.Na10Config.AsString());
            Assert.Equal(calibration.Na100Config.AsString(), loadedCalibration.Na100Config.AsString());
            Assert.Equal(calibration.Na1000Config.AsString(), loadedCalibration.Na1000Config.AsString());
        }

        /// <summary>
        /// Saves and loads the way VcaControl does with its device files.
        /// </summary>
        private static T SaveAndLoad<T>(T value, string name)
        {
            // The random prefix keeps runs apart, and the name suffix keeps the file recognisable.
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + name);
            // The write stream is closed before reading so that all the bytes are in the file.
            using (var stream = File.Create(file))
            {
                Serializer.Serialize(stream, value);
            }
            try
            {
                using (var stream = File.OpenRead(file))
                {
                    return Serializer.Deserialize<T>(stream);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
