/*
 * Holds Interval items through BaseList and adds no members of its own.
 */
namespace SyvoVik.aData
{
    public class HPD : BaseList<Interval>
    {
    }
}
