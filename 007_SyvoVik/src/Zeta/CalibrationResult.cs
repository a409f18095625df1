namespace SyvoVik.Zeta
{
    /// <summary>
    /// The outcome of the charge analysis for one sample file: how many of its particles got a
    /// zeta potential, how many were left out for a poor duration fit, and a line for the user.
    /// </summary>
    public class CalibrationResult
    {
        public int ParticleCount { get; set; }

        public int Success { get; set; }

        /// <summary>
        /// Particles whose durations scatter too widely about the transit model to give a charge.
        /// </summary>
        public int HighVar { get; set; }

        public string Result { get; set; }
    }
}
