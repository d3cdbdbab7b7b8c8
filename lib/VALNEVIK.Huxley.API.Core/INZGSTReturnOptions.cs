using System;

namespace VALNEVIK.Huxley.API.Core
{
    /// <summary>
    /// The options a company file keeps for its GST returns (New Zealand).
    /// </summary>
    public interface INZGSTReturnOptions : IDomainObject
    {
        DateTime? LastReportingDate { get; set; }
    }
}
