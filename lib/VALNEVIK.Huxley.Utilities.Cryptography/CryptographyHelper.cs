using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace VALNEVIK.Huxley.Utilities.Cryptography
{
    public static class CryptographyHelper
    {
        public const int MD5_Hash_Size = 16;

        public const int SHA256_Hash_Size = 32;

        /// <summary>
        /// The SHA-256 hash of the text's UTF-16 bytes.
        /// </summary>
        public static byte[] GetSHA256(string text)
        {
            return SHA256.HashData(Encoding.Unicode.GetBytes(text ?? string.Empty));
        }

        /// <summary>
        /// True when the MD5 hash of the text's ASCII bytes equals hash.
        /// </summary>
        public static bool VerifyMd5Hash(string text, byte[] hash)
        {
            var computed = MD5.HashData(Encoding.ASCII.GetBytes(text ?? string.Empty));
            return hash != null && CryptographicOperations.FixedTimeEquals(computed, hash);
        }

        /// <summary>
        /// True when the SHA-256 hash of the salt followed by the password's UTF-16 bytes equals hash.
        /// </summary>
        public static bool VerifySHA256Hash(string password, byte[] hash, byte[] salt)
        {
            var computed = GetSaltedSHA256(password, salt);
            return hash != null && CryptographicOperations.FixedTimeEquals(computed, hash);
        }

        public static byte[] GetSaltedSHA256(string password, byte[] salt)
        {
            var input = (salt ?? new byte[0]).Concat(Encoding.Unicode.GetBytes(password ?? string.Empty)).ToArray();
            return SHA256.HashData(input);
        }

        /// <summary>
        /// Encrypts text with AES under a key derived from keyMaterial; the result is Base64 of IV and cipher text.
        /// </summary>
        public static string EncodeText(byte[] keyMaterial, string text)
        {
            if (text == null)
            {
                return null;
            }
            using (var aes = Aes.Create())
            {
                aes.Key = SHA256.HashData(keyMaterial);
                aes.GenerateIV();
                var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV);
                return Convert.ToBase64String(aes.IV.Concat(cipher).ToArray());
            }
        }

        /// <summary>
        /// Reverses EncodeText; throws CryptographicException when the key does not fit.
        /// </summary>
        public static string DecodeText(byte[] keyMaterial, string encoded)
        {
            if (string.IsNullOrEmpty(encoded))
            {
                return encoded;
            }
            var data = Convert.FromBase64String(encoded);
            using (var aes = Aes.Create())
            {
                aes.Key = SHA256.HashData(keyMaterial);
                var iv = data.Take(16).ToArray();
                var plain = aes.DecryptCbc(data.Skip(16).ToArray(), iv);
                return Encoding.UTF8.GetString(plain);
            }
        }
    }
}
