/*
 * Selects binary or CSV output, and Binary is zero, so it is the default.
 */
namespace SyvoVik.aData.Streams
{
    public enum OutPutFormat
    {
        Binary,
        CSV
    }

}
