/*
 * Holds the version string written at the start of every binary data header.
 */
namespace SignalProcessor.IO
{
    public class DataFormatVersion
    {
        public static string CurrentVersion = "Belvonia_RawDataFileVer_000620190612"; 
    }
}
