using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.System
{
    /// <summary>Closes the financial year: the registers roll into the new year and the year-end process runs.</summary>
    public interface IStartNewFinancialYearService : IService
    {
        bool StartNewFinancialYear(int lastMonth, bool removeAuditTrailEntries);

        bool StartNewFinancialYear(int lastMonth, bool removeAuditTrailEntries, out IEnumerable<IValidationResult> results);
    }
}
