/*
 * Defines the APS operating modes and leak-check outcomes; a mode travels as its byte value in
 * Arg1 of ApsMode messages.
 */
using ExoidLogger;

namespace SolvaNex.APS
{

    public enum ApsMode
    {
        CalibratingPlunger,
        LeakDetected,
        Moving,
        Normal,
        Standby,
        Reset,
        Paused,
        Unknown = 100,
    }


    public enum LeakResult
    {
        NoLeak,
        TransitionPressureDrop,
        PressureDropMajor,
        PressureDeviation,
        Drift,
        LeakdPdSteps1,
        LeakdPdSteps2
    }
}
