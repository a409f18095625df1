using System.Collections.Generic;

namespace AnalyticFX
{
    /// <summary>
    /// Text for the Windows system error codes a file can fail with, given as the code itself or
    /// as the HRESULT that carries it (0x8007xxxx, as Marshal.GetHRForException gives for an
    /// IOException).
    /// </summary>
    public static class SystemErrorCodes
    {
        private static readonly Dictionary<int, string> Texts = new Dictionary<int, string>
        {
            { 2, "The system cannot find the file specified." },
            { 3, "The system cannot find the path specified." },
            { 4, "The system cannot open the file." },
            { 5, "Access is denied." },
            { 15, "The system cannot find the drive specified." },
            { 19, "The media is write protected." },
            { 21, "The device is not ready." },
            { 23, "Data error (cyclic redundancy check)." },
            { 29, "The system cannot write to the specified device." },
            { 30, "The system cannot read from the specified device." },
            { 32, "The process cannot access the file because it is being used by another process." },
            { 33, "The process cannot access the file because another process has locked a portion of the file." },
            { 38, "Reached the end of the file." },
            { 39, "The disk is full." },
            { 80, "The file exists." },
            { 112, "There is not enough space on the disk." },
            { 123, "The filename, directory name, or volume label syntax is incorrect." },
            { 206, "The filename or extension is too long." },
            { 1392, "The file or directory is corrupted and unreadable." }
        };

        /// <summary>
        /// The code's text, or "unknown." for a code not listed.
        /// </summary>
        public static string ToString(int code)
        {
            if ((code & 0xFFFF0000) == 0x80070000)
                code &= 0xFFFF;
            string text;
            return Texts.TryGetValue(code, out text) ? text : "unknown.";
        }
    }
}
