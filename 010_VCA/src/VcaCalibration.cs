/*
 * Holds per-range calibration for one device, one entry for each of four current ranges, with
 * protobuf member tags for serialization. The main constructor fills each range by looking it up
 * in a VcaConfig with GetConfig. DefaultCalibration writes the four default tables out as sixteen
 * strings in a fixed order. CalibrationFromFileContents parses those strings back by position into
 * range configs, wraps them in a VcaConfig and passes that through the same constructor, so
 * defaults and file contents share one path.
 */
using ExoidLogger;
using System.Collections.Generic;

namespace VCA
{
    [ProtoBuf.ProtoContract]
    public class VcaCalibration
    {
        [ProtoBuf.ProtoMember(5)]
        public string DeviceName
        {
            get;
        }
        [ProtoBuf.ProtoMember(10)]
        public VcaCurrentRangeConfig Na1Config
        {
            get;set;
        }
        [ProtoBuf.ProtoMember(15)]
        public VcaCurrentRangeConfig Na10Config
        {
            get;set;
        }
        [ProtoBuf.ProtoMember(20)]
        public VcaCurrentRangeConfig Na100Config
        {
            get;set;
        }
        [ProtoBuf.ProtoMember(25)]
        public VcaCurrentRangeConfig Na1000Config
        {
            get;set;
        }
        /// <summary>
        /// All four tables hold the same values and are read by exact key in DefaultCalibration, so
        /// renaming a key here makes that method throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<string, float> Na1Defaults = new Dictionary<string, float>
        {
            { "Signal gain",  1.0f },
            { "Signal offset", 0.0f },
            { "Background gain", 1.0f },
            { "Background offset", 0.0f }
        };
        private static readonly Dictionary<string, float> Na10Defaults = new Dictionary<string, float>
        {
            { "Signal gain",  1.0f },
            { "Signal offset", 0.0f },
            { "Background gain", 1.0f },
            { "Background offset", 0.0f }
        };
        private static readonly Dictionary<string, float> Na100Defaults = new Dictionary<string, float>
        {
            { "Signal gain",  1.0f },
            { "Signal offset", 0.0f },
            { "Background gain", 1.0f },
            { "Background offset", 0.0f }
        };
        private static readonly Dictionary<string, float> Na1000Defaults = new Dictionary<string, float>
        {
            { "Signal gain",  1.0f },
            { "Signal offset", 0.0f },
            { "Background gain", 1.0f },
            { "Background offset", 0.0f }
        };

        /// <summary>
        /// A range missing from config leaves its property null because GetConfig returns null for
        /// it; a null config throws NullReferenceException on the first line.
        /// </summary>
        public VcaCalibration(VcaConfig config)
        {
            DeviceName = config.DeviceName;

            Na1Config = config.GetConfig(VcaCurrentRangeConfig.ConfigCurrentRange.NA1);
            Na10Config = config.GetConfig(VcaCurrentRangeConfig.ConfigCurrentRange.NA10);
            Na100Config = config.GetConfig(VcaCurrentRangeConfig.ConfigCurrentRange.NA100);
            Na1000Config = config.GetConfig(VcaCurrentRangeConfig.ConfigCurrentRange.NA1000);

        }

        /// <summary>
        /// Leaves DeviceName and all four range configs null.
        /// </summary>
        public VcaCalibration() { }

        public static VcaCalibration DefaultCalibration(string deviceName)
        {
            // The order matters: four values per range, NA1 then NA10, NA100, NA1000, each as
            // signal gain, signal offset, background gain, background offset, matching the indexes
            // CalibrationFromFileContents reads. Example: 1.0f becomes "1" and parses back to
            // 1.0f, both steps using the current culture.
            List<string> values = new List<string>
            {
                Na1Defaults["Signal gain"].ToString(),
                Na1Defaults["Signal offset"].ToString(),
                Na1Defaults["Background gain"].ToString(),
                Na1Defaults["Background offset"].ToString(),
                Na10Defaults["Signal gain"].ToString(),
                Na10Defaults["Signal offset"].ToString(),
                Na10Defaults["Background gain"].ToString(),
                Na10Defaults["Background offset"].ToString(),
                Na100Defaults["Signal gain"].ToString(),
                Na100Defaults["Signal offset"].ToString(),
                Na100Defaults["Background gain"].ToString(),
                Na100Defaults["Background offset"].ToString(),
                Na1000Defaults["Signal gain"].ToString(),
                Na1000Defaults["Signal offset"].ToString(),
                Na1000Defaults["Background gain"].ToString(),
                Na1000Defaults["Background offset"].ToString()
            };
            return CalibrationFromFileContents(deviceName, values);
        }

        private static VcaCalibration CalibrationFromFileContents(string deviceName, List<string> lines)
        {
            List<VcaCurrentRangeConfig> rangeConfigs = new List<VcaCurrentRangeConfig>
            {
                new VcaCurrentRangeConfig(
                    VcaCurrentRangeConfig.ConfigCurrentRange.NA1, float.Parse(lines[0]), float.Parse(lines[1]), float.Parse(lines[2]), float.Parse(lines[3])),
                new VcaCurrentRangeConfig(
                    VcaCurrentRangeConfig.ConfigCurrentRange.NA10, float.Parse(lines[4]), float.Parse(lines[5]), float.Parse(lines[6]), float.Parse(lines[7])),
                new VcaCurrentRangeConfig(
                    VcaCurrentRangeConfig.ConfigCurrentRange.NA100, float.Parse(lines[8]), float.Parse(lines[9]), float.Parse(lines[10]), float.Parse(lines[11])),
                new VcaCurrentRangeConfig(
                    VcaCurrentRangeConfig.ConfigCurrentRange.NA1000, float.Parse(lines[12]), float.Parse(lines[13]), float.Parse(lines[14]), float.Parse(lines[15]))
            };

            // This config only feeds the constructor, which pulls each range back out by its enum
            // value.
            VcaConfig calibrationFile = new VcaConfig(deviceName, rangeConfigs);
            return new VcaCalibration(calibrationFile);
        }
    }
}
