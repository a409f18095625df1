/*
 * Adds each blockade's duration, keyed by its start time, to the base histogram. A blockade is
 * skipped when its resistive flag differs from UsesResistiveBlockades.
 */
using ProtoBuf;

namespace SyvoVik
{
    [ProtoContractAttribute]
    public class DurationHistogram : aData.Histogram
    {
        public DurationHistogram()
        {
            // Sets the base histogram to a minimum bin size and precision of 0.01, with precision
            // limiting on and at most 10000 bins.
            MinimumBinSize = 0.01;
            Precision = 0.01;
            LimitPrecision = true;
            MaxBinCount = 10000;
        }

        [ProtoMember(10)]
        public bool UsesResistiveBlockades { get; set; }

        public void Add(Blockade val)
        {
            if ((!UsesResistiveBlockades && val.BlockadeIsResistive
                || UsesResistiveBlockades && !val.BlockadeIsResistive))
            {
                return;
            }
            Add(val.BlockadeDuration, val.BlockadeStartTime);
        }
    }
}
