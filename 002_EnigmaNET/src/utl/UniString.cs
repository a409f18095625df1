/*
 * Opaque 28-byte string struct whose copy and release go through Module1 routines that take raw
 * pointers.
 */
using System.Runtime.InteropServices;

namespace utl
{
    [StructLayout(LayoutKind.Sequential, Size = 28)]
    internal struct UniString
    {
        public static unsafe void CopyFrom(UniString* dest, UniString* source)
        {
            Module1.CopyUniString(dest, source);
        }

        /// <summary>
        /// Release goes through DestroyUniString, just as CopyFrom delegates with the destination
        /// first and the source second.
        /// </summary>
        public static unsafe void Release(UniString* str)
        {
            Module1.DestroyUniString(str);
        }
    }
}
