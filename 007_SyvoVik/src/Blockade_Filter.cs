/*
 * Holds a serializable set of optional limit tests on blockade measurements (duration, FWHM,
 * magnitude, size or volume, start time, zeta potential) and applies them to single blockades,
 * renders them as text, compares them, and derives run spans from lists of them. FilterBlockade
 * runs each set test in a fixed order and skips all later tests once one rejects the blockade,
 * with the calibration flags choosing between the magnitude, size and volume tests. The static
 * GetRunTime, GetStartTime and GetEndTime read only the time tests of a filter list to narrow a
 * run's span. Clone relies on protobuf-net round-tripping the members tagged with ProtoMember.
 * BlockadeFraction pairs one filter with a label and a lazily created statistics object that
 * Update feeds one record at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Collections;
using System.IO;
using System.Data.SqlServerCe;
using ProtoBuf;

namespace SyvoVik
{
    /// <summary>
    /// class used to hold information about a filter that will be used to filter out blockades that don't match the filter setup for size, duration, or time
    /// </summary>
    [ProtoContract]
    public class BlockadeFilter
    {
        /// <summary>
        /// ctor for the filter class
        /// </summary>
        public BlockadeFilter()
        {
            // All tests start null, which means not applied: FilterBlockade skips null tests and
            // BfToString leaves them out.
            BfSize = BfZetapotential = BfDuration = BfTime = BfFwhm = null;
            // With both flags false, FilterBlockade applies BfMagnitude and ignores BfSize and
            // BfVolume.
            BfCalibratedValues = BfUsesVolumeForSize = false;
        }

        /// <summary>
        /// The ProtoMember numbers identify each property in serialized data and in Clone's round
        /// trip, so changing or reusing a number breaks reading filters written with the old
        /// numbering.
        /// </summary>
        [ProtoMember(5)]
        public bool BfCalibratedValues { get; set; }

        [ProtoMember(2)]
        public aData.LimitTest BfDuration { get; set; }

        [ProtoMember(4)]
        public aData.LimitTest BfFwhm { get; set; }

        /// <summary>
        /// Computed and not serialized; true when any of the size, time, duration, FWHM or
        /// zeta-potential tests is present, and compared between filters by CompareTo.
        /// </summary>
        public bool BfIsSet
        {
            get
            {
                if (BfSize == null && BfTime == null && BfDuration == null && BfFwhm == null && BfZetapotential == null)
                    return false;

                return true;
            }
        }

        [ProtoMember(1)]
        public aData.LimitTest BfSize { get; set; }

        [ProtoMember(3)]
        public aData.LimitTest BfTime { get; set; }

        [ProtoMember(7)]
        public aData.LimitTest BfZetapotential { get; set; }

        [ProtoMember(8)]
        public aData.LimitTest BfZetapotentialR2 { get; set; }

        [ProtoMember(6)]
        public bool BfUsesVolumeForSize { get; set; }

        [ProtoMember(10)]
        public aData.LimitTest BfMagnitude { get; set; }
        
        [ProtoMember(20)]
        public aData.LimitTest BfVolume { get; set; }

        /// <summary>
        /// When true, FilterBlockade negates its result after all tests: it then returns true for a
        /// blockade that meets every set test rather than for one that fails a test.
        /// </summary>
        [ProtoMember(21)]
        public bool Inverted { get; set; }

        public string BfToString()
        {
            // Builds a readable expression from the set size, duration, FWHM, time and
            // zeta-potential tests, each in parentheses and in that order; the result stays empty
            // when none of these five is set, and magnitude, volume and Inverted do not appear in
            // it.
            string ret = "";

            if (BfSize != null)
            {
                ret += "(";
                // Size precision depends on the flags: four decimals for calibrated volume-based
                // size, two for calibrated size, three for uncalibrated; the # digits drop
                // trailing zeros, so 2.50 prints as 2.5.
                if (BfCalibratedValues)
                {
                    if (BfUsesVolumeForSize)
                    {
                        switch (BfSize.LtType)
                        {
                            case aData.ComparisonType.CtEquals:
                                ret += string.Format("Size={0:0.####}", BfSize.LtEqual);
                                break;
                            case aData.ComparisonType.CtGreaterThan:
                                ret += string.Format("Size > {0:0.####}", BfSize.LtGreaterThan);
                                break;
                            case aData.ComparisonType.CtLessThan:
                                ret += string.Format("Size < {0:0.####}", BfSize.LtLessThan);
                                break;
                            case aData.ComparisonType.CtLimits:
                                // A range prints its upper bound first: LtLessThan 5 and
                                // LtGreaterThan 1 give 5  > Size > 1, matching FilterBlockade's
                                // rule that the value must lie strictly between them.
                                ret += string.Format("{0:0.####}  > Size > {1:0.####}", BfSize.LtLessThan, BfSize.LtGreaterThan);
                                break;
                        }
                    }
                    else
                    {
                        switch (BfSize.LtType)
                        {
                            case aData.ComparisonType.CtEquals:
                                ret += string.Format("Size={0:0.##}", BfSize.LtEqual);
                                break;
                            case aData.ComparisonType.CtGreaterThan:
                                ret += string.Format("Size > {0:0.##}", BfSize.LtGreaterThan);
                                break;
                            case aData.ComparisonType.CtLessThan:
                                ret += string.Format("Size < {0:0.##}", BfSize.LtLessThan);
                                break;
                            case aData.ComparisonType.CtLimits:
                                ret += string.Format("{0:0.##}  > Size > {1:0.##}", BfSize.LtLessThan, BfSize.LtGreaterThan);
                                break;
                        }
                    }
                }
                else
                {
                    switch (BfSize.LtType)
                    {
                        case aData.ComparisonType.CtEquals:
                            ret += string.Format("Size={0:0.###}", BfSize.LtEqual);
                            break;
                        case aData.ComparisonType.CtGreaterThan:
                            ret += string.Format("Size > {0:0.###}", BfSize.LtGreaterThan);
                            break;
                        case aData.ComparisonType.CtLessThan:
                            ret += string.Format("Size < {0:0.###}", BfSize.LtLessThan);
                            break;
                        case aData.ComparisonType.CtLimits:
                            ret += string.Format("{0:0.###}  > Size > {1:0.###}", BfSize.LtLessThan, BfSize.LtGreaterThan);
                            break;
                    }
                }

                ret += ")";
            }

            if (BfDuration != null)
            {
                // Every clause after the first is prefixed with AND, so an uncalibrated Size
                // greater than 1 and a Duration less than 0.5 render as (Size > 1) AND (Duration
                // <0.5).
                if (ret != "")
                    ret += " AND (";
                else
                    ret += "(";

                switch (BfDuration.LtType)
                {
                    case aData.ComparisonType.CtEquals:
                        ret += string.Format("Duration={0:0.####}", BfDuration.LtEqual);
                        break;
                    case aData.ComparisonType.CtGreaterThan:
                        ret += string.Format("Duration >{0:0.####}", BfDuration.LtGreaterThan);
                        break;
                    case aData.ComparisonType.CtLessThan:
                        ret += string.Format("Duration <{0:0.####}", BfDuration.LtLessThan);
                        break;
                    case aData.ComparisonType.CtLimits:
                        ret += string.Format("{0:0.####}  > Duration > {1:0.####}", BfDuration.LtLessThan, BfDuration.LtGreaterThan);
                        break;
                }
                ret += ")";
            }

            if (BfFwhm != null)
            {
                if (ret != "")
                    ret += " AND (";
                else
                    ret += "(";

                switch (BfFwhm.LtType)
                {
                    case aData.ComparisonType.CtEquals:
                        ret += string.Format("FWHM={0:0.####}", BfFwhm.LtEqual);
                        break;
                    case aData.ComparisonType.CtGreaterThan:
                        ret += string.Format("FWHM >{0:0.####}", BfFwhm.LtGreaterThan);
                        break;
                    case aData.ComparisonType.CtLessThan:
                        ret += string.Format("FWHM <{0:0.####}", BfFwhm.LtLessThan);
                        break;
                    case aData.ComparisonType.CtLimits:
                        ret += string.Format("{0:0.####}  > FWHM > {1:0.####}", BfFwhm.LtLessThan, BfFwhm.LtGreaterThan);
                        break;
                }
                ret += ")";
            }

            if (BfTime != null)
            {
                if (ret != "")
                    ret += " AND (";
                else
                    ret += "(";

                switch (BfTime.LtType)
                {
                    case aData.ComparisonType.CtEquals:
                        ret += string.Format("Time={0:0.####}", BfTime.LtEqual);
                        break;
                    case aData.ComparisonType.CtGreaterThan:
                        ret += string.Format("Time>{0:0.####}", BfTime.LtGreaterThan);
                        break;
                    case aData.ComparisonType.CtLessThan:
                        ret += string.Format("Time<{0:0.####}", BfTime.LtLessThan);
                        break;
                    case aData.ComparisonType.CtLimits:
                        ret += string.Format("{0:0.####}  > Time > {1:0.####}", BfTime.LtLessThan, BfTime.LtGreaterThan);
                        break;
                }
                ret += ")";
            }

            if (BfZetapotential != null)
            {
                if (ret != "")
                    ret += " AND (";
                else
                    ret += "(";

                switch (BfZetapotential.LtType)
                {
                    case aData.ComparisonType.CtEquals:
                        ret += string.Format("Zeta Potential={0:0.####}", BfZetapotential.LtEqual);
                        break;
                    case aData.ComparisonType.CtGreaterThan:
                        ret += string.Format("Zeta Potential>{0:0.####}", BfZetapotential.LtGreaterThan);
                        break;
                    case aData.ComparisonType.CtLessThan:
                        ret += string.Format("Zeta Potential<{0:0.####}", BfZetapotential.LtLessThan);
                        break;
                    case aData.ComparisonType.CtLimits:
                        ret += string.Format("{0:0.####}  > Zeta Potential > {1:0.####}", BfZetapotential.LtLessThan, BfZetapotential.LtGreaterThan);
                        break;
                }
                ret += ")";
            }

            return ret;
        }

        /// <summary>
        /// Determines if two lists of filters are the same filters in the same order
        /// </summary>
        /// <param name="one"></param>
        /// <param name="two"></param>
        /// <returns></returns>
        public static bool TheseFilterListsTheSame(List<BlockadeFilter> one, List<BlockadeFilter> two)
        {
            if (one == null || two == null)
            {
                return false;
            }

            // Lists of different lengths differ, and two empty lists are also reported as
            // different.
            if (one.Count != two.Count || one.Count < 1)
                return false;

            for (int i = 0; i < one.Count; i++)
            {
                BlockadeFilter bf1 = one[i];
                BlockadeFilter bf2 = two[i];

                // A null entry on either side makes the lists differ, even when both entries at
                // that position are null.
                if (bf1 == null || bf2 == null)
                    return false;

                if (!bf1.CompareTo(bf2))
                    return false;
            }

            return true;
        }
        
        /// <summary>
        /// Determines if two filters are the same
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public bool CompareTo(BlockadeFilter filter)
        {
            if (filter == null)
                return false;

            // Equality rests only on the two calibration flags, BfIsSet and the duration, FWHM,
            // size and time tests, checked in that order, with the first mismatch returning false.
            if (BfCalibratedValues != filter.BfCalibratedValues
                || BfIsSet != filter.BfIsSet
                || BfUsesVolumeForSize != filter.BfUsesVolumeForSize)
                return false;

            if (!TheseLimitTestsTheSame(BfDuration, filter.BfDuration))
                return false;

            if (!TheseLimitTestsTheSame(BfFwhm, filter.BfFwhm))
                return false;

            if (!TheseLimitTestsTheSame(BfSize, filter.BfSize))
                return false;

            if (!TheseLimitTestsTheSame(BfTime, filter.BfTime))
                return false;

            return true;
        }

        /// <summary>
        /// Determines if two limits tests are the same
        /// </summary>
        /// <param name="lt1"></param>
        /// <param name="lt2"></param>
        /// <returns></returns>
        private static bool TheseLimitTestsTheSame(aData.LimitTest lt1, aData.LimitTest lt2)
        {
            // Exactly one null test means different; two null tests count as equal.
            if (lt1 == null && lt2 != null || lt1 != null && lt2 == null)
                return false;

            if (lt1 == null)
                return true;

            // All three bounds are compared with exact double equality, including those the
            // comparison type does not use.
            if (lt1.LtType != lt2.LtType)
                return false;

            if (lt1.LtEqual != lt2.LtEqual)
                return false;

            if (lt1.LtGreaterThan != lt2.LtGreaterThan)
                return false;

            if (lt1.LtLessThan != lt2.LtLessThan)
                return false;

            return true;
        }

        /// <summary>
        /// tests to see if a blockade passes the filter
        /// </summary>
        /// <param name="blockade"></param>
        /// <returns></returns>
        public bool FilterBlockade(Blockade blockade)
        {
            // cullBlockade stays true while every applied test has passed; a failing test sets it
            // false and each later block is skipped by its cullBlockade guard. The method returns
            // the negation, so before inversion a false result means the blockade met every set
            // test.
            bool cullBlockade = true;

            // filter duration
            if (BfDuration != null)
            {
                switch (BfDuration.LtType)
                {
                    case aData.ComparisonType.CtEquals:
                        // Exact double comparison: only a duration identical to LtEqual passes.
                        if (blockade.BlockadeDuration != BfDuration.LtEqual)
                            cullBlockade = false;
                        break;
                    case aData.ComparisonType.CtGreaterThan:
                        if (blockade.BlockadeDuration <= BfDuration.LtGreaterThan)
                            cullBlockade = false;
                        break;
                    case aData.ComparisonType.CtLessThan:
                        if (blockade.BlockadeDuration >= BfDuration.LtLessThan)
                            cullBlockade = false;
                        break;
                    case aData.ComparisonType.CtLimits:
                        // CtLimits keeps values strictly between LtGreaterThan as lower bound and
                        // LtLessThan as upper bound: with bounds 1 and 5, a duration of 3 passes
                        // while 1 or 5 fail.
                        if (blockade.BlockadeDuration >= BfDuration.LtLessThan || blockade.BlockadeDuration <= BfDuration.LtGreaterThan)
                            cullBlockade = false;
                        break;
                }
            }

            // filter Fwhm
            if (BfFwhm != null & cullBlockade)
            {
                switch (BfFwhm.LtType)
                {
                    case aData.ComparisonType.CtEquals:
                        if (blockade.BlockadeFwhmDuration != BfFwhm.LtEqual)
                            cullBlockade = false;
                        break;
                    case aData.ComparisonType.CtGreaterThan:
                        if (blockade.BlockadeFwhmDuration <= BfFwhm.LtGreaterThan)
                            cullBlockade = false;
                        break;
                    case aData.ComparisonType.CtLessThan:
                        if (blockade.BlockadeFwhmDuration >= BfFwhm.LtLessThan)
                            cullBlockade = false;
                        break;
                    case aData.ComparisonType.CtLimits:
                        if (blockade.BlockadeFwhmDuration >= BfFwhm.LtLessThan || blockade.BlockadeFwhmDuration <= BfFwhm.LtGreaterThan)
                            cullBlockade = false;
                        break;
                }
            }

            // filter magnitude
            if (BfMagnitude != null && !BfCalibratedValues && cullBlockade)
            {
                switch (BfMagnitude.LtType)
                {
                    case aData.ComparisonType.CtEquals:
                        if (blockade.BlockadeMagnitude != BfMagnitude.LtEqual)
                            cullBlockade = false;
                        break;
                    case aData.ComparisonType.CtGreaterThan:
                        if (blockade.BlockadeMagnitude <= BfMagnitude.LtGreaterThan)
                            cullBlockade = false;
                        break;
                    case aData.ComparisonType.CtLessThan:
                        if (blockade.BlockadeMagnitude >= BfMagnitude.LtLessThan)
                            cullBlockade = false;
                        break;
                    case aData.ComparisonType.CtLimits:
                        if (blockade.BlockadeMagnitude >= BfMagnitude.LtLessThan || blockade.BlockadeMagnitude <= BfMagnitude.LtGreaterThan)
                            cullBlockade = false;
                        break;
                }
            }

            // Filter size
            if (BfSize != null && BfCalibratedValues && !BfUsesVolumeForSize && cullBlockade)
            {
                switch (BfSize.LtType)
                {
                    case aData.ComparisonType.CtEquals:
                        if (blockade.BlockadeSize != BfSize.LtEqual)
                            cullBlockade = false;
                        break;
                    case aData.ComparisonType.CtGreaterThan:
                        if (blockade.BlockadeSize <= BfSize.LtGreaterThan)
                            cullBlockade = false;
                        break;
                    case aData.ComparisonType.CtLessThan:
                        if (blockade.BlockadeSize >= BfSize.LtLessThan)
                            cullBlockade = false;
                        break;
                    case aData.ComparisonType.CtLimits:
                        if (blockade.BlockadeSize >= BfSize.LtLessThan || blockade.BlockadeSize <= BfSize.LtGreaterThan)
                            cullBlockade = false;
                        break;
                }
            }

            // Filter size using volume
            if (BfVolume != null && BfCalibratedValues && BfUsesVolumeForSize && cullBlockade)
            {
                switch (BfVolume.LtType)
                {
                    case aData.ComparisonType.CtEquals:
                        if (blockade.BlockadeVolume != BfVolume.LtEqual)
                            cullBlockade = false;
                        break;
                    case aData.ComparisonType.CtGreaterThan:
                        if (blockade.BlockadeVolume <= BfVolume.LtGreaterThan)
                            cullBlockade = false;
                        break;
                    case aData.ComparisonType.CtLessThan:
                        if (blockade.BlockadeVolume >= BfVolume.LtLessThan)
                            cullBlockade = false;
                        break;
                    case aData.ComparisonType.CtLimits:
                        if (blockade.BlockadeVolume >= BfVolume.LtLessThan || blockade.BlockadeVolume <= BfVolume.LtGreaterThan)
                            cullBlockade = false;
                        break;
                }
            }

            // filter based on time
            if (BfTime != null && cullBlockade)
            {
                switch (BfTime.LtType)
                {
                    case aData.ComparisonType.CtEquals:
                        if (blockade.BlockadeStartTime != BfTime.LtEqual)
                            cullBlockade = false;
                        break;
                    case aData.ComparisonType.CtGreaterThan:
                        if (blockade.BlockadeStartTime <= BfTime.LtGreaterThan)
                            cullBlockade = false;
                        break;
                    case aData.ComparisonType.CtLessThan:
                        if (blockade.BlockadeStartTime >= BfTime.LtLessThan)
                            cullBlockade = false;
                        break;
                    case aData.ComparisonType.CtLimits:
                        if (blockade.BlockadeStartTime <= BfTime.LtGreaterThan || blockade.BlockadeStartTime >= BfTime.LtLessThan)
                            cullBlockade = false;
                        break;
                }
            }

            // filter based on zeta potential
            if (BfZetapotential != null && cullBlockade)
            {
                switch (BfZetapotential.LtType)
                {
                    case aData.ComparisonType.CtEquals:
                        // A NaN zeta potential fails every comparison type; without the IsNaN
                        // check, the <= and >= comparisons with NaN are false, so NaN would pass
                        // greater-than, less-than and range tests.
                        if ((double.IsNaN(blockade.BlockadeZetaPotential)) || blockade.BlockadeZetaPotential != BfZetapotential.LtEqual)
                            cullBlockade = false;
                        break;
                    case aData.ComparisonType.CtGreaterThan:
                        if ((double.IsNaN(blockade.BlockadeZetaPotential)) || blockade.BlockadeZetaPotential <= BfZetapotential.LtGreaterThan)
                            cullBlockade = false;
                        break;
                    case aData.ComparisonType.CtLessThan:
                        if ((double.IsNaN(blockade.BlockadeZetaPotential)) || blockade.BlockadeZetaPotential >= BfZetapotential.LtLessThan)
                            cullBlockade = false;
                        break;
                    case aData.ComparisonType.CtLimits:
                        if ((double.IsNaN(blockade.BlockadeZetaPotential))
                            || blockade.BlockadeZetaPotential <= BfZetapotential.LtGreaterThan
                            || blockade.BlockadeZetaPotential >= BfZetapotential.LtLessThan)
                            cullBlockade = false;
                        break;
                }
            }

            // Inversion is applied once to the combined verdict, not to each test separately.
            if (Inverted)
                cullBlockade = !cullBlockade;

            return !cullBlockade;
        }

        /// <summary>
        /// Gets the run time based on the filters
        /// </summary>
        /// <param name="list"></param>
        /// <param name="applied"></param>
        /// <param name="inverted"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public static double GetRunTime(List<BlockadeFilter> list, bool applied, bool inverted, double startTime, double endTime)
        {
            // Returns the run time covered by the time windows of the list's time tests. It falls
            // back to the whole span endTime - startTime when filtering is off, when the list is
            // null or empty, or when no filter has a range, greater-than or less-than time test.
            if (!applied || list == null)
                return (endTime - startTime);

            if (list.Count < 1)
                return (endTime - startTime);

            bool doRunTime = false;
            // Windows are stored as LimitTests, with LtGreaterThan as the lower bound and
            // LtLessThan as the upper bound.
            List<aData.LimitTest> useRanges = new List<aData.LimitTest>();

            // An equality time test describes no window, so only range, greater-than and less-than
            // time tests are used.
            IEnumerable<BlockadeFilter> query =
                from blockadeFilter in list
                where blockadeFilter.BfTime != null && blockadeFilter.BfTime.LtType != aData.ComparisonType.CtEquals
                select blockadeFilter;

            foreach (BlockadeFilter blockadeTimeFilter in query)
            {
                aData.LimitTest ltRange = new aData.LimitTest();
                doRunTime = true;

                // Each test becomes a window [LtGreaterThan, LtLessThan], and an open-ended test
                // is closed with the run's own start or end, so Time>20 over a run from 0 to 100
                // gives [20, 100].
                switch (blockadeTimeFilter.BfTime.LtType)
                {
                    case aData.ComparisonType.CtLimits:
                        ltRange.LtLessThan = blockadeTimeFilter.BfTime.LtLessThan;
                        ltRange.LtGreaterThan = blockadeTimeFilter.BfTime.LtGreaterThan;
                        break;

                    case aData.ComparisonType.CtGreaterThan:
                        ltRange.LtLessThan = endTime;
                        ltRange.LtGreaterThan = blockadeTimeFilter.BfTime.LtGreaterThan;
                        break;

                    case aData.ComparisonType.CtLessThan:
                        ltRange.LtGreaterThan = startTime;
                        ltRange.LtLessThan = blockadeTimeFilter.BfTime.LtLessThan;
                        break;
                }

                if (useRanges.Count <= 0)
                {
                    useRanges.Add(ltRange);
                }
                else
                {
                    bool merged = false;
                    // Each stored window that overlaps the new one is replaced by their union, so
                    // overlapping filters are not counted twice: a stored [0, 10] and a new [5,
                    // 20] become one [0, 20] of length 20.
                    for (int i = useRanges.Count - 1; i >= 0; i--)
                    {
                        aData.LimitTest lt = useRanges[i];
                        // Windows lying wholly apart are left unmerged; windows whose endpoints
                        // touch still count as overlapping.
                        if (lt.LtGreaterThan > ltRange.LtLessThan || lt.LtLessThan < ltRange.LtGreaterThan)
                            continue;

                        // After the overlap test, this holds only when the stored lower bound
                        // equals the new upper bound and the new lower bound is not below it; such
                        // a stored window is left as it is.
                        if (lt.LtGreaterThan <= ltRange.LtGreaterThan && lt.LtGreaterThan >= ltRange.LtLessThan)
                            continue;

                        if (lt.LtGreaterThan < ltRange.LtGreaterThan)
                            ltRange.LtGreaterThan = lt.LtGreaterThan;

                        if (lt.LtLessThan > ltRange.LtLessThan)
                            ltRange.LtLessThan = lt.LtLessThan;

                        // The same widened window object is stored at this index, and any further
                        // overlapping entries widen it again.
                        useRanges[i] = ltRange;
                        merged = true;
                    }

                    // A window that overlaps nothing stored is kept as its own entry, so Time<10
                    // and Time>90 over a run from 0 to 100 give [0, 10] and [90, 100].
                    if (!merged)
                        useRanges.Add(ltRange);
                }
            }

            // doRunTime turns true once any usable time test was found; without one, the full span
            // is returned.
            if (!doRunTime || useRanges.Count <= 0)
                return (endTime - startTime);

            // Totals the window lengths; in the example above this is 10 + 10 = 20, and with
            // inverted set it becomes 100 - 20 = 80, the time outside the windows.
            double retRun = useRanges.Sum(limitTest => limitTest.LtLessThan - limitTest.LtGreaterThan);

            if (inverted)
                retRun = (endTime - startTime) - retRun;

            double maxRun = (endTime - startTime);
            // A non-positive or oversized total falls back to the full span, so for a positive
            // span the result always lies above 0 and at most endTime - startTime.
            if (retRun <= 0 || retRun > maxRun)
                retRun = maxRun;

            return retRun;
        }

        /// <summary>
        /// Gets the start time based on the filters
        /// </summary>
        /// <param name="list"></param>
        /// <param name="applied"></param>
        /// <param name="inverted"></param>
        /// <param name="startTime"></param>
        /// <returns></returns>
        public static double GetStartTime(List<BlockadeFilter> list, bool applied, bool inverted, double startTime)
        {
            // Only the first filter in the list is consulted; its greater-than or range time test
            // supplies the start, and every other case keeps startTime.
            if (!applied || list == null)
                return startTime;

            if (list.Count <= 0)
                return startTime;

            if (list[0].BfTime == null)
                return startTime;

            // With a range time test between 20 and 80 this returns 20; a less-than or equality
            // time test leaves startTime unchanged.
            switch (list[0].BfTime.LtType)
            {
                case aData.ComparisonType.CtGreaterThan:
                case aData.ComparisonType.CtLimits:
                    return list[0].BfTime.LtGreaterThan;
            }

            return startTime;
        }

        /// <summary>
        /// Gets the end time based on the filters
        /// </summary>
        /// <param name="list"></param>
        /// <param name="applied"></param>
        /// <param name="inverted"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public static double GetEndTime(List<BlockadeFilter> list, bool applied, bool inverted, double endTime)
        {
            // Mirrors GetStartTime: only the first filter's less-than or range time test replaces
            // endTime, so a range between 20 and 80 returns 80.
            if (!applied || list == null)
                return endTime;

            if (list.Count <= 0)
                return endTime;

            if (list[0].BfTime == null)
                return endTime;

            switch (list[0].BfTime.LtType)
            {
                case aData.ComparisonType.CtLessThan:
                case aData.ComparisonType.CtLimits:
                    return list[0].BfTime.LtLessThan;
            }

            return endTime;
        }

        /// <summary>
        /// Makes an exact copy of the filter
        /// </summary>
        /// <returns></returns>
        public BlockadeFilter Clone()
        {
            // serialize/deserialize this object to "clone" it to a new object
            BlockadeFilter newBlockadeFilter;

            // Round-tripping through protobuf-net yields a new object with new nested LimitTest
            // instances built from the ProtoMember-tagged properties; BfIsSet is recomputed from
            // them.
            using (MemoryStream ms = new MemoryStream())
            {
                Serializer.Serialize(ms, this);
                ms.Position = 0;
                newBlockadeFilter = Serializer.Deserialize<BlockadeFilter>(ms);
            }

            // clone instances
            if (newBlockadeFilter.BfDuration != null && BfDuration != null)
            {
                // Overwrites the copied duration test's fields with the source's, so its type and
                // bounds match the source; this runs only when both sides have the test and never
                // creates a test that the copy lacks.
                newBlockadeFilter.BfDuration.LtType = BfDuration.LtType;
                newBlockadeFilter.BfDuration.LtEqual = BfDuration.LtEqual;
                newBlockadeFilter.BfDuration.LtGreaterThan = BfDuration.LtGreaterThan;
                newBlockadeFilter.BfDuration.LtLessThan = BfDuration.LtLessThan;
            }

            if (newBlockadeFilter.BfFwhm != null && BfFwhm != null)
            {
                newBlockadeFilter.BfFwhm.LtType = BfFwhm.LtType;
                newBlockadeFilter.BfFwhm.LtEqual = BfFwhm.LtEqual;
                newBlockadeFilter.BfFwhm.LtGreaterThan = BfFwhm.LtGreaterThan;
                newBlockadeFilter.BfFwhm.LtLessThan = BfFwhm.LtLessThan;
            }

            // The same field copy is made for size and time, while the zeta-potential, magnitude
            // and volume tests keep what the round trip produced.
            if (newBlockadeFilter.BfSize != null && BfSize != null)
            {
                newBlockadeFilter.BfSize.LtType = BfSize.LtType;
                newBlockadeFilter.BfSize.LtEqual = BfSize.LtEqual;
                newBlockadeFilter.BfSize.LtGreaterThan = BfSize.LtGreaterThan;
                newBlockadeFilter.BfSize.LtLessThan = BfSize.LtLessThan;
            }

            if (newBlockadeFilter.BfTime != null && BfTime != null)
            {
                newBlockadeFilter.BfTime.LtType = BfTime.LtType;
                newBlockadeFilter.BfTime.LtEqual = BfTime.LtEqual;
                newBlockadeFilter.BfTime.LtGreaterThan = BfTime.LtGreaterThan;
                newBlockadeFilter.BfTime.LtLessThan = BfTime.LtLessThan;
            }
            
            return newBlockadeFilter;
        }
    }

    /// <summary>
    /// class that was used to keep track of counts and stats based on BlockadeFilters
    /// </summary>
    [ProtoContract]
    public class BlockadeFraction
    {
        /// <summary>
        /// Stays null until the first Update call or until assigned through Stats.
        /// </summary>
        private BlockadeStats _fractionStats;
        private string _label;

        /// <summary>
        /// ctor for the blockade fraction
        /// </summary>
        public BlockadeFraction()
        {
            // Label starts empty rather than null.
            _label = "";
            _fractionStats = null;
        }

        /// <summary>
        /// ctor for the blockade fraction
        /// </summary>
        public BlockadeFraction(string label)
        {
            _label = label;
            _fractionStats = null;
        }

        /// <summary>
        /// Neither constructor sets the filter, so it is null until assigned or deserialized.
        /// </summary>
        [ProtoMember(5)]
        public BlockadeFilter FractionFilter { get; set; }

        [ProtoMember(10)]
        public string Label
        {
            get { return _label; }
            set { _label = value; }
        }

        /// <summary>
        /// Serialized with the fraction, so statistics gathered through Update are stored with it;
        /// setting it to null makes the next Update start a new BlockadeStats.
        /// </summary>
        [ProtoMember(15)]
        public BlockadeStats Stats
        {
            get { return _fractionStats; }
            set { _fractionStats = value; }
        }

        [ProtoMember(20)]
        public BlockadeFractionType FractionType { get; set; }

        [ProtoMember(30)]
        public Guid ID { get; set; }

        [ProtoMember(40)]
        public double CalibrationMode { get; set; }

        [ProtoMember(50)]
        public double CalibrationDilution { get; set; }

        [ProtoMember(60)]
        public double CalibrationConcentration { get; set; }

        /// <summary>
        /// Creates the statistics object on first use, then passes the record, this fraction, the
        /// calibration choice and true to UpdateStats on that same object on every call, until
        /// Stats is replaced.
        /// </summary>
        public void Update(BlockadeViewerRecord eventRecord, bool useCalibratedValues)
        {
            if (_fractionStats == null)
                _fractionStats = new BlockadeStats();
            
            _fractionStats.UpdateStats(eventRecord, this, useCalibratedValues, true);
        }
    }
}
