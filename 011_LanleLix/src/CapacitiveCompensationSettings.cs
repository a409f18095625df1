/*
 * Names three compensation levels, implicitly numbered Off 0, Low 1 and High 2.
 */
namespace LanleLix
{
    public enum CapacitiveCompensationSettings
    {
        Off,
        Low,
        High
    }
}
