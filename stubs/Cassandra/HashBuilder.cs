// Stand-in for Cassandra.Framework.Cryptography (not served by any registry): a hash builder that
// computes real hashes with System.Security.Cryptography and returns them as lowercase hex text
// (the callers store the text: password hashes in the user table, MD5 sums in ".check" files).
// Strings are hashed as their UTF-8 bytes. AES_256 is not a hash algorithm; here it gives the
// SHA-256 digest, the same text as Sha256 and ShaManaged, because the callers store a password
// set with AES_256 and later compare it with the Sha256 / ShaManaged hash of what the user types.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Cassandra.Framework.Cryptography.Core
{
    public enum HashAlgorithmType
    {
        AES_256,
        Sha256,
        ShaManaged,
        MD5
    }

    public class HashBuilder
    {
        private readonly HashAlgorithmType _type;

        private HashBuilder(HashAlgorithmType type)
        {
            _type = type;
        }

        public static HashBuilder Create(HashAlgorithmType type)
        {
            return new HashBuilder(type);
        }

        public string ComputeHash(string text)
        {
            using (HashAlgorithm algorithm = NewAlgorithm())
            {
                return ToHex(algorithm.ComputeHash(Encoding.UTF8.GetBytes(text ?? "")));
            }
        }

        public string ComputeStreamHash(Stream stream)
        {
            using (HashAlgorithm algorithm = NewAlgorithm())
            {
                return ToHex(algorithm.ComputeHash(stream));
            }
        }

        private HashAlgorithm NewAlgorithm()
        {
            return _type == HashAlgorithmType.MD5 ? (HashAlgorithm)MD5.Create() : SHA256.Create();
        }

        private static string ToHex(byte[] hash)
        {
            return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
        }
    }
}
