/*
 * Derives a separate key for each purpose from one file's key data and uses it to compute
 * HMAC-SHA256 values. GenerateKey hashes the key id, the key string, a discriminator and the
 * creation date into a SHA-256 key, so each discriminator gives a different key for the same file.
 * The public methods then HMAC their input with that key.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Utilities.Cryptography;

namespace VALNEVIK.Huxley.Services.Core
{
    public class DatabaseKeyProvider : IDatabaseKeyProvider
    {
        private readonly ISAPIFileKeyData _fileKeyData;

        public DatabaseKeyProvider(ISAPIFileKeyData fileKeyData)
        {
            if (fileKeyData == null)
                throw new ArgumentNullException("fileKeyData");

            _fileKeyData = fileKeyData;
        }

        private byte[] GenerateKey(KeyDiscrimnator discrimnator)
        {
            // The creation date uses the round-trip "o" format, so any difference in the stored
            // date, down to fractions of a second, changes the key.
            return
                CryptographyHelper.GetSHA256(string.Format("{0}{1}{2}{3}", _fileKeyData.FileKeyId,
                    _fileKeyData.FileKeyStr,
                    discrimnator,
                    _fileKeyData.FileCreationDate.ToString("o")));
        }

        private byte[] GetHMAC(byte[] key, byte[] data)
        {
            using (var hmac = new HMACSHA256(key))
            {
                return hmac.ComputeHash(data);
            }
        }

        #region Implementation of IDatabaseKeyProvider

        public byte[] GetFingerPrintValue(byte[] rowHash)
        {
            byte[] fingerPrintkey = GenerateKey(KeyDiscrimnator.FingerprintKey);
            return GetHMAC(fingerPrintkey, rowHash);
        }

        public byte[] GetTamperValue(byte[] hash)
        {
            throw new NotImplementedException();
        }

        public byte[] GetEmailValue(string salt)
        {
            byte[] emailKey = GenerateKey(KeyDiscrimnator.EmailKey);
            // The salt is encoded as UTF-16 (Encoding.Unicode), so the same text in another
            // encoding gives a different HMAC.
            return GetHMAC(emailKey, Encoding.Unicode.GetBytes(salt));
        }

        #endregion Implementation of IDatabaseKeyProvider
    }
}
