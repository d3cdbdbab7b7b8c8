/*
 * Declares fingerprint algorithm flags and a helper that encodes FingerPrintData as a string and
 * decodes it back.
 */
using System;

namespace VALNEVIK.Huxley.Services.Core.DatabaseKey
{
    /// <summary>
    /// One is an alias of JournalData, so both equal 1. As flags, JournalData | LongForm gives 3.
    /// </summary>
    [Flags]
    public enum FpAlgorithmId : byte
    {
        Default = 0,
        JournalData = 1,
        One = JournalData,
        LongForm = 2
    }

    public interface IFileFingerPrintHelper
    {
        string EncodeFingerPrint(FingerPrintData fpData);
        FingerPrintData DecodeFingerPrint(string fingerprint);
    }
}
