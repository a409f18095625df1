/*
 * Declares an empty class with only a parameterless constructor.
 */
namespace SyvoVik
{
    public class FractionStats
    {
        public FractionStats()
        {            
        }

    }
}
