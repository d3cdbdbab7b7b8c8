/*
 * Adds two year-end calls that take the last month and return a bool along with validation
 * results; only the first takes an audit trail option.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Services.System;

namespace VALNEVIK.Huxley.Services.API.System
{
    public interface ISAPIStartNewFinancialYearService : IStartNewFinancialYearService
    {
        bool StartNewFinancialYear(int lastMonth, bool removeAuditTrailEntries, out IEnumerable<IValidationResult> results, bool haltOnWarnings);

        /// <summary>
        /// The haltOnWarnings flag comes last in both members, after the out parameter.
        /// </summary>
        bool StartNewFinancialYearInNewStack(int lastMonth, out IEnumerable<IValidationResult> results, bool haltOnWarnings);
    }
}
