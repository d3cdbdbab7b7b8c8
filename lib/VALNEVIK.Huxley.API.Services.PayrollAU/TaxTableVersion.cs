using System;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// Which tax tables a document holds: the date they take effect and their version on that date.
    /// </summary>
    public struct TaxTableVersion
    {
        public TaxTableVersion(DateTime revisionDate, int version)
        {
            RevisionDate = revisionDate;
            Version = version;
        }

        public DateTime RevisionDate { get; }

        public int Version { get; }
    }
}
