/*
 * Opaque structs for native data, each with static helpers that pass raw pointers to Module1
 * routines. Callers provide the destination and source storage, and the Module1 routines do all
 * the work. The structs declare no managed fields, so managed code never reads their contents
 * directly.
 */
using System.Runtime.InteropServices;

namespace NativeInterop
{
    /// <summary>
    /// The explicit size reserves 24 bytes for the native object, because the struct declares no
    /// fields of its own.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct NativeBuffer
    {
        public static unsafe void CopyFrom(NativeBuffer* dest, NativeBuffer* source)
        {
            Module1.CopyNativeBuffer(dest, source);
        }

        /// <summary>
        /// Of the structs here, only NativeBuffer has a Release helper; the others offer copying
        /// alone.
        /// </summary>
        public static unsafe void Release(NativeBuffer* buffer)
        {
            Module1.DestroyNativeBuffer(buffer);
        }
    }

    internal struct NativeHandle
    {
        public static unsafe void CopyFrom(NativeHandle* dest, NativeHandle* source)
        {
            Module1.CopyNativeHandle(dest, source);
        }
    }

    internal struct NativeRange
    {
        public static unsafe void CopyFrom(NativeRange* dest, NativeRange* source)
        {
            Module1.CopyNativeRange(dest, source);
        }
    }

    internal struct NativeVector
    {
        public static unsafe void CopyFrom(NativeVector* dest, NativeVector* source)
        {
            Module1.CopyNativeVector(dest, source);
        }
    }

    internal struct NativeGuard
    {
        public static unsafe void CopyFrom(NativeGuard* dest, NativeGuard* source)
        {
            Module1.CopyNativeGuard(dest, source);
        }
    }
}
