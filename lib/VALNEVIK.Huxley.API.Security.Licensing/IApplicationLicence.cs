using System;

namespace VALNEVIK.Huxley.API.Security.Licensing
{
    /// <summary>
    /// What the application's own licence allows a company file it opens.
    /// </summary>
    public interface IApplicationLicence
    {
        Version ProductVersion { get; }

        int TrialPeriodDays { get; }

        int TransactionCountThreshold { get; }

        int MaxConcurrentUsers { get; }

        string ToXml();
    }
}
