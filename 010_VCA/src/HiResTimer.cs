/*
 * Measures elapsed time by reading the Windows high-resolution performance counter through
 * P/Invoke. The static constructor reads the counter frequency once, and each instance stores the
 * counter value at construction or Reset. Elapsed counts are divided by that frequency to give
 * seconds, then scaled to 100-nanosecond TimeSpan ticks. Equality, hashing and ordering all
 * compare StartTime.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

// This is a simple C# class that taps the Windows performance counter.

namespace VCA {
    public class HiResTimer : IComparable<HiResTimer>, IEquatable<HiResTimer> {
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool QueryPerformanceCounter(out long count);
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool QueryPerformanceFrequency(out long frequency);

        /// <summary>
        /// TimeSpan ticks are 100 ns, so one second is 10,000,000 ticks.
        /// </summary>
        const double SECONDS_TO_TICKS = 1e+7;

        /// <summary>
        /// Runs once before first use; if the frequency query fails, the Win32Exception reaches
        /// callers wrapped in a TypeInitializationException.
        /// </summary>
        static HiResTimer() {
            long freq;
            if (QueryPerformanceFrequency(out freq))
                Frequency = freq;
            else
                throw new Win32Exception();
        }

        public static long Frequency { get; private set; }
        public static TimeSpan SinceBoot => ToTimeSpan(GetSeconds(Current));
        public static long Current {
            get {
                long timestamp;
                if (QueryPerformanceCounter(out timestamp))
                    return timestamp;
                else
                    throw new Win32Exception();
            }
        }

        /// <summary>
        /// For example, 30,000,000 counts at a frequency of 10,000,000 give 3.0 seconds.
        /// </summary>
        static double GetSeconds(long elapsed) => (double)elapsed / Frequency;
        /// <summary>
        /// The cast truncates, so 1.23456789 s becomes 12,345,678 ticks.
        /// </summary>
        static long SecondsToTicks(double seconds) => (long)(seconds * SECONDS_TO_TICKS);
        static TimeSpan ToTimeSpan(double seconds) {
            long ticks = SecondsToTicks(seconds);
            return new TimeSpan(ticks);
        }

        public long StartTime { get; private set; } = Current;
        
        public long CounterElapsed => (Current - StartTime);
        public double Elapsed => GetSeconds(CounterElapsed);
        public void Reset() => StartTime = Current;

        public TimeSpan ToTimeSpan() => ToTimeSpan(Elapsed);

        public HiResTimer() {}

        /// <summary>
        /// Spins on the counter without yielding, and leaves the timer measuring from the start of
        /// the wait.
        /// </summary>
        public void Sleep_Seconds(double sleepPeriod_seconds) {
            Reset();
            while (Elapsed < sleepPeriod_seconds);
        }

        public override string ToString() => this.ToTimeSpan().ToString();

        public override bool Equals(object obj) => Equals(obj as HiResTimer);
        public override int GetHashCode() => StartTime.GetHashCode();

        public int CompareTo(HiResTimer other) => StartTime.CompareTo(other.StartTime);
        /// <summary>
        /// A null argument gives false, because a long never equals a null long?.
        /// </summary>
        public bool Equals(HiResTimer other) => StartTime == other?.StartTime;

        /// <summary>
        /// ReferenceEquals checks for null without calling this operator again.
        /// </summary>
        public static bool operator ==(HiResTimer lhs, HiResTimer rhs) => ReferenceEquals(lhs, null) ? ReferenceEquals(rhs, null) : lhs.Equals(rhs);
        public static bool operator !=(HiResTimer lhs, HiResTimer rhs) => !(lhs == rhs);
        public static implicit operator double(HiResTimer hrt) => hrt.Elapsed;
        public static implicit operator TimeSpan(HiResTimer hrt) => hrt.ToTimeSpan();
    }
}
