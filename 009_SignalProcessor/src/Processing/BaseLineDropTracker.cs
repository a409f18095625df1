namespace SignalProcessor.Processing
{
    /// <summary>
    /// Tracks the RMS gradient to detect when the baseline has recovered after a spike
    /// </summary>
    class BaseLineDropTracker
    {
        /// <summary>
        /// Goes true at the first falling RMS value and stays set for the life of the tracker.
        /// </summary>
        bool RmsSpikeLocalMaxReached;
        double rmsGradient;
        double SamplePeriod;
        double LastRmsVal;

        public BaseLineDropTracker( double currentRms, double samplePeriod)
        {
            rmsGradient = 0;
            SamplePeriod = samplePeriod;
            LastRmsVal = currentRms;
            RmsSpikeLocalMaxReached = false;
        }
        public void Update( double currentRms)
        {
            // Divides by the sample period, so samplePeriod must not be zero.
            rmsGradient = (currentRms - LastRmsVal) / SamplePeriod; //unit here is (A/s)/s = A/s/s!!
            LastRmsVal = currentRms;
            if(RmsSpikeLocalMaxReached == false && rmsGradient < 0)
            {
                RmsSpikeLocalMaxReached = true;
            }
        }
        /// <summary>
        /// True once the RMS has peaked (started falling) and is rising again.
        /// </summary>
        public bool CheckBaselineRecovered()
        {
            if( RmsSpikeLocalMaxReached && (rmsGradient > 0) )
            {
                return true;
            }
            return false;
        }
    }
}
