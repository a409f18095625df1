using System.Drawing;

namespace SyvoVik.Properties
{
    /// <summary>
    /// Images of the library's dialogs. The toggle images are blank placeholders.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap Toggle_On_24 => new Bitmap(24, 24);

        internal static Bitmap Toggle_Off_24 => new Bitmap(24, 24);
    }
}
