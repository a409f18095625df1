/*
 * Extension that tells whether a boxed value is one of the built-in numeric types.
 */
namespace SyvoVik
{
    public static class Helper
    {
        /// <summary>
        /// Null, bool, char and numeric strings all give false.
        /// </summary>
        public static bool IsNumber(this object value)
        {
            return value is sbyte
                   || value is byte
                   || value is short
                   || value is ushort
                   || value is int
                   || value is uint
                   || value is long
                   || value is ulong
                   || value is float
                   || value is double
                   || value is decimal;
        }
    }
}
