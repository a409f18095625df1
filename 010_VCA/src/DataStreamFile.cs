/*
 * Declares two enums whose members name successive fields or stages of a data packet, with no
 * behaviour attached.
 */
namespace VCA
{
    public enum dataStreamStates
    {
        START_OF_PACKET,
        SIZE_OF_PACKET,
        COUNT,
        CURRENT,
        STATUS,
        END_OF_PACKET,
        TAIL
    }
}

namespace VCA.Streams
{
    public enum PacketState
    {
        Start,
        Middle,
        End
    }
}
