/*
 * An internal, non-generic name for DynamicArrayElement<double> that adds no members.
 */
namespace SyvoVik.aData.Streams
{
    class DynamicDoubleArrayElement : DynamicArrayElement<double>
    {
    }
}
