/*
 * Enumerates three data stream states, Header, Packet and Tail, numbered 0 to 2.
 */
using System.Collections.Concurrent;

namespace SolvaNex
{
    public enum DataStreamStates
    {
        Header,
        Packet,
        Tail
    }
}
