/*
 * Adds each blockade's zeta potential, keyed by its start time, to the base histogram. A blockade
 * is skipped when its resistive flag differs from UsesResistiveBlockades.
 */
using ProtoBuf;

namespace SyvoVik
{
    [ProtoContract]
    public class ChargeHistogram : aData.Histogram
    {
        public ChargeHistogram()
        {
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
            Add(val.BlockadeZetaPotential, val.BlockadeStartTime);
        }
    }
}
