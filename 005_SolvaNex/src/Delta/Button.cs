/*
 * Identifies the left, middle and right buttons, numbered 0 to 2.
 */
using System.Runtime.CompilerServices;

namespace SolvaNex.Delta
{
    public enum Button
    {
        Left,
        Middle,
        Right
    }
}
