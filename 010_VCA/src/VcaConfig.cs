/*
 * Pairs a device name with a list of per-range configs and finds the config for a given current
 * range.
 */
using ExoidLogger;
using System;
using System.Collections.Generic;

namespace VCA
{
    [ProtoBuf.ProtoContract]
    public class VcaConfig
    {
        [ProtoBuf.ProtoMember(5)]
        public string DeviceName
        {
            get;private set; 
        }
        [ProtoBuf.ProtoMember(10)]
        public List<VcaCurrentRangeConfig> Ranges
        {
            get { return _ranges; }
            set { _ranges = value; }
        }
        private List<VcaCurrentRangeConfig> _ranges = null;
        /// <summary>
        /// Keeps the list reference as given, so later changes to that list show through Ranges and
        /// GetConfig.
        /// </summary>
        public VcaConfig(string deviceName, List<VcaCurrentRangeConfig> ranges)
        {
            DeviceName = deviceName;
            _ranges = ranges;
        }
  
        /// <summary>
        /// Linear scan that returns the first matching entry, so later duplicates are never seen; a
        /// null list or no match gives null.
        /// </summary>
        public VcaCurrentRangeConfig GetConfig(VcaCurrentRangeConfig.ConfigCurrentRange range)
        {
            if (_ranges != null)
            {
                foreach (VcaCurrentRangeConfig rangeConfig in _ranges)
                {
                    if (rangeConfig.CurrentRange.Equals(range))
                    {
                        return rangeConfig;
                    }
                }
            }
            return null;
        }
    }
}
