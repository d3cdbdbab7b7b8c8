using System;

namespace VALNEVIK.Huxley.API.Security.Licensing
{
    /// <summary>
    /// Why a company file is read only; None when it is writable.
    /// </summary>
    [Flags]
    public enum ReadOnlyStatus
    {
        None = 0,
        UserActivated = 1,
        ExceededTransactionLimit = 2,
        Version2File = 4,
        Upgraded2To3File = 8,
        CheckedInOut = 16,
        LokenInactive = 32,
        OutOfDate = 64,
        FileDisabled = 128
    }
}
