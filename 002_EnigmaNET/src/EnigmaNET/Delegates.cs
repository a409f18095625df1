/*
 * Callback signatures for connection changes, device errors, sample blocks, position updates and
 * reached position limits.
 */
using System;

namespace EnigmaNET
{
    public delegate void ConnectChanged();

    public delegate void DeviceError(Int32 objectId, Int32 errorNum, Int32 shortErrorParam, Int32 longErrorParam, String errorString);

    /// <summary>
    /// Sample data arrives as raw start and end pointers; NewDataIntPtr has the same shape using
    /// IntPtr instead.
    /// </summary>
    public unsafe delegate void NewData(Int32 sampleNumber, Int32* start, Int32* end);

    public delegate void NewDataIntPtr(Int32 sampleNumber, IntPtr start, IntPtr end);

    public delegate void NewPosition(Single fPosition);

    public delegate void PositionLimitReached(UInt16 uLimits);
}
