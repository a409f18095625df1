/*
 * Has two folder states, Closed and Open, and Closed, being zero, is the default.
 */
namespace SyvoVik.aData.Dialogs
{
    
    public enum FolderType
    {
        Closed,
        Open
    }

}
