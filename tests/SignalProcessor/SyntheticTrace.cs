using System;
using System.Linq;

namespace Tests.SignalProcessor
{
    /// <summary>
    /// A current trace for the detectors: a flat baseline with a little noise and Gaussian dips.
    /// </summary>
    internal static class SyntheticTrace
    {
        public static float[] WithDips(int samples, double baseline, double depth, double widthSamples, params int[] centres)
        {
            var random = new Random(7);
            var trace = new float[samples];
            for (int i = 0; i < samples; i++)
            {
                // Uniform noise of standard deviation 0.05 nA, the same every run.
                double noise = (random.NextDouble() - 0.5) * 0.05 * Math.Sqrt(12);
                double dip = centres.Sum(centre => depth * Math.Exp(-Math.Pow(i - centre, 2) / (2 * widthSamples * widthSamples)));
                trace[i] = (float)(baseline - dip + noise);
            }
            return trace;
        }

        /// <summary>
        /// Particles crossing the pore at the given rate (per ms, at 50 kHz): each dip is as deep as
        /// given and as wide at level f of its depth as a transit takes, (f^(-3/4) - 1) / rate ms.
        /// </summary>
        public static float[] WithTransits(int samples, double baseline, double depth, double rate, params int[] centres)
        {
            float[] trace = WithDips(samples, baseline, 0, 1);
            for (int i = 0; i < samples; i++)
            {
                trace[i] -= (float)centres.Sum(centre => depth * Math.Pow(1 + 2 * rate * Math.Abs(i - centre) / 50.0, -4 / 3.0));
            }
            return trace;
        }
    }
}
