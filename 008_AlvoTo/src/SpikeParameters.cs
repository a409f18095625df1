namespace AlvoTo
{
    /// <summary>
    /// The spike settings the main window keeps (_spikeParameters) and saves at shutdown as
    /// Settings.SpikeVoltage, SpikeCount, SpikeDuration and DCSpike.
    /// </summary>
    public class SpikeParameters
    {
        public double Voltage { get; set; }

        public int Count { get; set; }

        public double Duration { get; set; }

        public bool DC { get; set; }
    }
}
