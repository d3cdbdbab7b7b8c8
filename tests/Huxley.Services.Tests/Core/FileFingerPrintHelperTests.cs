/*
 * Checks that a journal fingerprint keeps its record id through encoding and decoding, and that
 * the encoded form changes with the company file's key string. KeyData is a small settable
 * ISAPIFileKeyData that the test assigns to the shared company file before each encode, so the
 * helper reads whichever key is set at that moment.
 */
using System;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.Core.DatabaseKey;
using Xunit;

namespace Huxley.Services.Tests.Core
{
    public class FileFingerPrintHelperTests : IClassFixture<TestCompanyFile>
    {
        private sealed class KeyData : ISAPIFileKeyData
        {
            public int FileKeyId { get; set; }
            public string FileKeyStr { get; set; }
            public DateTime FileCreationDate { get; set; }
        }

        private readonly TestCompanyFile _file;

        public FileFingerPrintHelperTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void JournalFingerPrint_KeepsTheRecordIdAndDependsOnTheFileKey()
        {
            // JournalData and LongForm are combined as flags into one algorithm id.
            var data = new FingerPrintData { AlgorithmId = FpAlgorithmId.JournalData | FpAlgorithmId.LongForm, RecordId = 258, RecordData = new byte[] { 1, 2, 3 } };
            _file.CompanyFile.FileKeyData = new KeyData { FileKeyId = 1, FileKeyStr = "A", FileCreationDate = new DateTime(2020, 1, 1) };
            var helper = new FileFingerPrintHelper(_file.CompanyFile);
            var first = helper.EncodeFingerPrint(data);

            // Decoding gives back record id 258 unchanged, while the 3 input bytes come back as 32
            // bytes of record data.
            var decoded = helper.DecodeFingerPrint(first);
            // Only FileKeyStr differs from the first key, so the different encoding shows that the
            // output depends on that string.
            _file.CompanyFile.FileKeyData = new KeyData { FileKeyId = 1, FileKeyStr = "B", FileCreationDate = new DateTime(2020, 1, 1) };
            var second = helper.EncodeFingerPrint(data);

            Assert.Equal(258, decoded.RecordId);
            Assert.Equal(32, decoded.RecordData.Length);
            Assert.NotEqual(first, second);
        }
    }
}
