using System.Collections.Generic;

namespace SyvoVik.aData
{
    /// <summary>
    /// Base of the typed collections (HPD holds intervals).
    /// </summary>
    public class BaseList<T> : List<T>
    {
    }
}
