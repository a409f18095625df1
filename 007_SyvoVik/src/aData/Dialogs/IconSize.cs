/*
 * Has two icon sizes, and Large is zero, so it is the default.
 */
namespace SyvoVik.aData.Dialogs
{
    public enum IconSize
    {
        Large,
        Small
    }
}
