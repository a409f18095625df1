// Stand-in for Cassandra.Framework.Cryptography (not served by any registry): a hash builder that
// computes real values with System.Security.Cryptography and returns them as lowercase hex text
// (the callers store the text: password hashes in the user table, MD5 sums in ".check" files).
// Strings are taken as their UTF-8 bytes. Sha256 and ShaManaged give the SHA-256 digest, MD5 the
// MD5 digest. AES_256 is a cipher, not a hash: it gives the AES-256 encryption (CBC, zero IV,
// PKCS7 padding) of the bytes under the key SHA-256(bytes) - repeatable for the same text, and a
// different text from the Sha256 one, so a value set with AES_256 never matches a Sha256 check.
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
            var data = Encoding.UTF8.GetBytes(text ?? "");
            if (_type == HashAlgorithmType.AES_256)
                return ToHex(Encrypt(data));
            using (HashAlgorithm algorithm = NewHash())
                return ToHex(algorithm.ComputeHash(data));
        }

        public string ComputeStreamHash(Stream stream)
        {
            if (_type == HashAlgorithmType.AES_256)
            {
                using (var data = new MemoryStream())
                {
                    stream.CopyTo(data);
                    return ToHex(Encrypt(data.ToArray()));
                }
            }
            using (HashAlgorithm algorithm = NewHash())
                return ToHex(algorithm.ComputeHash(stream));
        }

        private HashAlgorithm NewHash()
        {
            return _type == HashAlgorithmType.MD5 ? (HashAlgorithm)MD5.Create() : SHA256.Create();
        }

        private static byte[] Encrypt(byte[] data)
        {
            using (var sha = SHA256.Create())
            using (var aes = Aes.Create())
            {
                aes.KeySize = 256;
                aes.Key = sha.ComputeHash(data);
                aes.IV = new byte[16];
                using (var encryptor = aes.CreateEncryptor())
                    return encryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }

        private static string ToHex(byte[] hash)
        {
            return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
        }
    }
}
