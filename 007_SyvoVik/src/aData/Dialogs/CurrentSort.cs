/*
 * Pairs each sort key with its reversed form, and Name is zero.
 */
namespace SyvoVik.aData.Dialogs
{
    public enum CurrentSort
    {
        Name,
        NameReverse,
        Date,
        DateReverse,
        Size,
        SizeReverse
    }
}
