/*
 * Gives the gain levels explicit numbers: Low 0, High 1 and Invalid -1.
 */
namespace LanleLix
{
    public enum GainSettings { High = 1, Low = 0, Invalid = -1 };
}
