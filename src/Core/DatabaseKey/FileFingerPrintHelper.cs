/*
 * Turns a FingerPrintData into a text code and parses the framing back. EncodeFingerPrint derives
 * a fingerprint value from the record bytes through a DatabaseKeyProvider built from the company
 * file's FileKeyData. With the JournalData flag set, it prefixes a little-endian record id.
 * Without LongForm, it cuts the result to 15 bytes. It then Base32-encodes the bytes after a
 * one-character algorithm id. DecodeFingerPrint reads the algorithm id and splits off any record
 * id, returning the fingerprint value bytes rather than the original record data.
 */
using System;
using VALNEVIK.Huxley.BusinessLayer.Helpers.Legacy;
using VALNEVIK.Huxley.BusinessLayer.Services;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.Codecs;
using VALNEVIK.Huxley.Utilities.Cryptography;

namespace VALNEVIK.Huxley.Services.Core.DatabaseKey
{
    using FpData = Byte[];

    /// <summary>
    /// Because this is a struct, EncodeFingerPrint receives a copy, so its zero-filled RecordData
    /// substitution does not reach the caller's instance.
    /// </summary>
    public struct FingerPrintData
    {
        public FpAlgorithmId AlgorithmId { get; set; }
        public int RecordId { get; set; }
        public FpData RecordData { get; set; }
    }

    public class FileFingerPrintHelper : IFileFingerPrintHelper
    {
        /// <summary>
        /// Short form keeps the first 15 framed bytes: with JournalData, that is 4 record-id bytes
        /// plus 11 value bytes. Buffer.BlockCopy throws if fewer than 15 bytes are available.
        /// </summary>
        const int ShortFormDataLength = 15;

        private readonly ISAPICompanyFile _companyFile;

        public FileFingerPrintHelper(ISAPICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public string EncodeFingerPrint(FingerPrintData fpData)
        {
            var algIdString = Base32Encoder.EncodeCharPerByte((byte)fpData.AlgorithmId);
            if (fpData.RecordData == null)
            {
                fpData.RecordData = new byte[32];
            }

            var databaseKeyProvider = new DatabaseKeyProvider(_companyFile.FileKeyData);
            var fpValue = databaseKeyProvider.GetFingerPrintValue(fpData.RecordData);

            FpData dataBytes;

            if ((fpData.AlgorithmId & FpAlgorithmId.JournalData) == FpAlgorithmId.JournalData)
            {
                dataBytes = EncodeJournalData(fpData.RecordId, fpValue);
            }
            else
            {
                dataBytes = fpValue;
            }

            string dataString;

            if ((fpData.AlgorithmId & FpAlgorithmId.LongForm) != FpAlgorithmId.LongForm)
            {
                var shortFormData = new Byte[ShortFormDataLength];
                Buffer.BlockCopy(dataBytes, 0, shortFormData, 0, ShortFormDataLength);
                dataBytes = shortFormData;
            }

            dataString = Base32Encoder.Encode(dataBytes);

            var fp = algIdString + dataString;

            return fp;
        }

        public FingerPrintData DecodeFingerPrint(string fingerprint)
        {
            if (string.IsNullOrWhiteSpace(fingerprint))
            {
                throw new ArgumentException(@"Fingerprint cannot be empty.", "fingerprint");
            }

            var result = new FingerPrintData();
            // Assumes the algorithm id is exactly the first character, as EncodeFingerPrint
            // prepends it. Short and long form are not told apart, so RecordData is as long as
            // whatever was encoded.
            var fpAlgBytes = Base32Encoder.DecodeCharToBytes(fingerprint.Substring(0, 1));
            result.AlgorithmId = (FpAlgorithmId)fpAlgBytes[0];
            result.RecordId = 0;

            var encodedData = Base32Encoder.Decode(fingerprint.Substring(1));

            if ((result.AlgorithmId & FpAlgorithmId.JournalData) == FpAlgorithmId.JournalData)
            {
                byte[] fpValue;
                result.RecordId = DecodeJournalData(encodedData, out fpValue);
                result.RecordData = fpValue;
            }
            else
            {
                result.RecordData = encodedData;
            }

            return result;
        }
        /// <summary>
        /// Example: recordId 0x01020304 with a 3-byte value gives 04 03 02 01 followed by the 3
        /// value bytes. Negative ids work because each byte is masked after the shift.
        /// </summary>
        private static FpData EncodeJournalData(int recordId, FpData recordData)
        {
            var encodedData = new byte[recordData.Length + 4];
            // encode recordId LSB first into the first 4 bytes
            for (var i = 0; i < 4; i++)
            {
                encodedData[i] = (byte)((recordId >> (i * 8)) & 0xff);
            }
            Buffer.BlockCopy(recordData, 0, encodedData, 4, recordData.Length);
            return encodedData;
        }

        private static int DecodeJournalData(FpData encodedData, out FpData decodedData)
        {
            var recordIdBytes = new byte[4];
            Buffer.BlockCopy(encodedData, 0, recordIdBytes, 0, 4);
            // Reassembles the little-endian id: bytes FF FF FF FF give -1, so any int round-trips.
            // Input shorter than 4 bytes makes BlockCopy throw.
            var recordId = ((int)recordIdBytes[3] << 24) | ((int)recordIdBytes[2] << 16) | ((int)recordIdBytes[1] << 8) | recordIdBytes[0];

            var recordData = new byte[encodedData.Length - 4];
            Buffer.BlockCopy(encodedData, 4, recordData, 0, recordData.Length);

            decodedData = recordData;
            return recordId;
        }
    }
}
