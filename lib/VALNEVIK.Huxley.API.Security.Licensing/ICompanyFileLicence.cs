using System;
using VALNEVIK.Huxley.API.Configuration;

namespace VALNEVIK.Huxley.API.Security.Licensing
{
    /// <summary>
    /// The licence a company file runs under, as built from its stored licence and its loken.
    /// </summary>
    public interface ICompanyFileLicence
    {
        string SerialNumber { get; }

        IProductProfile ProductProfile { get; }

        Version ProductVersion { get; }

        Guid? DataFileGuid { get; }

        int DataFileId { get; }

        int MaxConcurrentUsers { get; }

        DateTime NextCheckDate { get; }

        bool IsActivated { get; }

        bool IsSampleFile { get; }

        bool IsTutorialFile { get; }

        ReadOnlyStatus ReadOnlyStatus { get; }

        string ConfirmationCode { get; }

        string LastResponseId { get; }
    }
}
