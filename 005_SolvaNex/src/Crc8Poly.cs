/*
 * Lists CRC-8 generator polynomials by variant name, each as a byte value.
 */
using System.Runtime.CompilerServices;

namespace SolvaNex
{
    public enum Crc8Poly
    {
        Crc8 = 0xD5,
        Crc8Ccitt = 0x07,
        Crc8DallasMaxim = 0x31,
        Crc8SaeJ1850 = 0x1D,
        Crc8Wcdma = 0x9B,
    }
}
