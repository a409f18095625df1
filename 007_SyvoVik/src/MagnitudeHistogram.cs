/*
 * Adds each blockade's size, volume or magnitude, keyed by its start time, to the base histogram.
 * The value is chosen by UseSize and UseVolume, and when both are off it is the raw magnitude or,
 * if Normalized is set, magnitude over baseline. Setting either flag to true clears the other and
 * resets bin size and precision for that mode, with QMicro choosing finer size bins. Every UseSize
 * or UseVolume assignment sets Calculated to false. Blockades whose resistive flag differs from
 * UsesResistiveBlockades are ignored.
 */
using ProtoBuf;

namespace SyvoVik
{
    [ProtoContractAttribute]
    public class MagnitudeHistogram : aData.Histogram
    {
        /// <summary>
        /// The setters write each other's backing field directly, so turning one flag on clears the
        /// other without running its setter.
        /// </summary>
        private bool _useSize, _useVolume, _qMicro;


        /// <summary>
        /// Normalized starts false, so plain magnitudes are added until it is set.
        /// </summary>
        public MagnitudeHistogram()
        {
            MaxBinCount = 10000;
            Normalized = false;
        }

        [ProtoMember(10)]
        public bool UseSize
        {
            get
            {
                return _useSize;
            }
            set
            {
                _useSize = value;
                if (value)
                {
                    // Turning size on forces volume off, so at most one mode is active.
                    _useVolume = !value;
                    if (QMicro)
                    {
                        MinimumBinSize = 0.01;
                        Precision = 0.01;
                        LimitPrecision = true;
                    }
                    else
                    {
                        MinimumBinSize = 1;
                        Precision = 0.1;
                        LimitPrecision = true;
                    }
                }
                else
                {
                    // When both flags end up off, the bins go back to the magnitude settings of
                    // 0.001.
                    if (!_useVolume)
                    {
                        MinimumBinSize = 0.001;
                        Precision = 0.001;
                        LimitPrecision = true;
                    }
                }
                // Marks the base histogram as not calculated after any mode assignment.
                Calculated = false;
            }
        }

        [ProtoMember(11)]
        public bool UseVolume
        {
            get
            {
                return _useVolume;
            }
            set
            {
                _useVolume = value;
                if (value)
                {
                    // Turning volume on forces size off and uses the finest bins, 0.00001.
                    _useSize = !value;
                    LimitPrecision = true;
                    MinimumBinSize = 0.00001;
                    Precision = 0.00001;
                }
                else
                {
                    if (!_useSize)
                    {
                        MinimumBinSize = 0.001;
                        Precision = 0.001;
                        LimitPrecision = true;
                    }
                }
                Calculated = false;
            }
        }

        [ProtoMember(20)]
        public bool UsesResistiveBlockades { get; set; }

        /// <summary>
        /// Changes the bins only while size mode is on, and does not touch Calculated. It is not a
        /// ProtoMember, so the UseSize setter runs on load with QMicro still false and applies the
        /// coarse size bins until QMicro is set.
        /// </summary>
        public bool QMicro
        {
            get
            {
                return _qMicro;
            }
            set
            {
                if (value)
                {
                    _qMicro = true;
                    if (UseSize)
                    {
                        MinimumBinSize = 0.01;
                        Precision = 0.01;
                        LimitPrecision = true;
                    }
                }
                else
                {
                    if (UseSize)
                    {
                        MinimumBinSize = 1;
                        Precision = 0.1;
                        LimitPrecision = true;
                    }
                    _qMicro = false;
                }
            }
        }

        public bool Normalized { get; set; }

        public void Add(Blockade val)
        {
            if ((!UsesResistiveBlockades && val.BlockadeIsResistive)
                || (UsesResistiveBlockades && !val.BlockadeIsResistive))
            {
                return;
            }
            // UseSize is checked first. The setters never leave both flags true.
            if (UseSize)
            {
                Add(val.BlockadeSize, val.BlockadeStartTime);
            }
            else if (UseVolume)
            {
                Add(val.BlockadeVolume, val.BlockadeStartTime);
            }
            else
            {
                if (Normalized)
                {
                    // A zero baseline skips the blockade in normalized mode rather than dividing
                    // by it. For example, a magnitude of 0.5 over a baseline of 10 adds 0.05.
                    if (val.BlockadeBaseline != 0)
                    {
                        Add(val.BlockadeMagnitude / val.BlockadeBaseline, val.BlockadeStartTime);
                    }
                }
                else
                {
                    Add(val.BlockadeMagnitude, val.BlockadeStartTime);
                }
            }
        }
    }
}
