/*
 * Plain data record for one blockade, with no logic of its own; DataPoints starts at 1 and the
 * other numeric fields at 0.
 */
using System.Collections.Generic;

namespace SignalProcessor.Processing
{
    public class Blockade
    {
        public List<float> Magnitudes { get; set; }
        public double time = 0;
        public double Magnitude = 0;
        public double FWHM { get; set; }
        public double Duration = 0;
        public uint DataPoints = 1;
        public double Baseline { get; set; }
    }
}
