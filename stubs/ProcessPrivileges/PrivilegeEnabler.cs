// Stand-in for the ProcessPrivileges library (not served by any registry): there are no Windows
// process privileges here, so enabling one for a scope does nothing and the scope simply ends.
using System;
using System.Diagnostics;

namespace ProcessPrivileges
{
    public enum Privilege
    {
        TakeOwnership
    }

    public sealed class PrivilegeEnabler : IDisposable
    {
        public PrivilegeEnabler(Process process, Privilege privilege)
        {
        }

        public void Dispose()
        {
        }
    }
}
