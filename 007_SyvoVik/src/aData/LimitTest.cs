/*
 * A serializable limit test whose comparison type decides which of two stored numbers its three
 * limit properties expose. LtEqual and LtGreaterThan share the first number, and LtLessThan uses
 * the second. Each getter returns NaN when the current type does not use that property, and each
 * setter ignores values the type does not accept. Assigning LtType zeroes both numbers, so the
 * type has to be set before the limits or they are lost.
 */
using ProtoBuf;

namespace SyvoVik.aData
{
    [ProtoContract]
    public class LimitTest
    {
        private double _arg1;
        private double _arg2;
        private ComparisonType _ltType;

        /// <summary>
        /// A new test starts as CtLimits with both numbers at zero.
        /// </summary>
        public LimitTest()
        {
            _ltType = ComparisonType.CtLimits;
        }
        [ProtoMember(4)]
        public double LtEqual
        {
            get
            {
                if (LtType == ComparisonType.CtEquals)
                {
                    return _arg1;
                }
                return double.NaN;
            }
            set
            {
                if (LtType == ComparisonType.CtEquals)
                {
                    _arg1 = value;
                }
            }
        }
        /// <summary>
        /// Under CtLimits the range is held as _arg1 (this property) and _arg2 (LtLessThan):
        /// setting LtGreaterThan = 2 and then LtLessThan = 5 stores 2 and 5, while LtEqual reads
        /// NaN.
        /// </summary>
        [ProtoMember(2)]
        public double LtGreaterThan
        {
            get
            {
                if (LtType == ComparisonType.CtEquals ||
                    LtType == ComparisonType.CtLessThan)
                {
                    return double.NaN;
                }
                return _arg1;
            }
            set
            {
                if (LtType == ComparisonType.CtLimits ||
                    LtType == ComparisonType.CtGreaterThan)
                {
                    _arg1 = value;
                }
            }
        }
        [ProtoMember(3)]
        public double LtLessThan
        {
            get
            {
                if (LtType == ComparisonType.CtGreaterThan ||
                    LtType == ComparisonType.CtEquals)
                {
                    return double.NaN;
                }
                return _arg2;
            }
            set
            {
                if (LtType == ComparisonType.CtLessThan ||
                    LtType == ComparisonType.CtLimits)
                {
                    _arg2 = value;
                }
            }
        }
        /// <summary>
        /// Reassigning the type, even to its current value, runs LtResetArguments and wipes both
        /// limits.
        /// </summary>
        [ProtoMember(1)]
        public ComparisonType LtType
        {
            get
            {
                return _ltType;
            }
            set
            {
                _ltType = value;
                LtResetArguments();
            }
        }

        private void LtResetArguments()
        {
            _arg1 = _arg2 = 0.0;
        }
    }
}
