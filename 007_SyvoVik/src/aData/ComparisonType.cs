/*
 * Names four comparison kinds, and CtGreaterThan, being zero, is the default.
 */
namespace SyvoVik.aData
{
    
    public enum ComparisonType
    {
        CtGreaterThan,
        CtLessThan,
        CtEquals,
        CtLimits
    }

}
