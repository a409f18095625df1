using System;

namespace SyvoVik.Zeta
{
    /// <summary>
    /// Raised when a charge analysis cannot run; the message is one of the message constants of
    /// ZetaAnalysis or ZetaSampleFile, which callers compare against.
    /// </summary>
    public class ZetaError : Exception
    {
        public ZetaError(string message) : base(message)
        {
        }
    }
}
