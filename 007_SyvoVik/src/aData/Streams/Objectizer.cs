/*
 * Two static methods: one returns a new one-byte array for any object, and the other returns null
 * for any input.
 */
namespace SyvoVik.aData.Streams
{
    public class Objectizer
    {
        public static byte[] ObjectToByteArray(object obj) {
            return new byte[1];
        }
        public static object ByteArrayToObject(byte[] data) {
            return null;
        }
    }
}
