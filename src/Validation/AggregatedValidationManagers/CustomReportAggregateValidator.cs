/*
 * Validates a custom report by casting the aggregate root to the ICustomReport alias from
 * API.Entities. It then calls the validation service's ValidateAggregate with false, the company
 * file and the data session.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.Validation.API;
using ICustomReport = VALNEVIK.Huxley.API.Entities.ICustomReport;
using VALNEVIK.Huxley.Services.API.Validation;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    /// <summary>
    /// Registered for ISAPICustomReport; the root must also implement ICustomReport for the cast
    /// below to succeed.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPICustomReport))]
    public class CustomReportAggregateValidator : ISAPIAggregateValidator
    {
        private readonly VALNEVIK.Huxley.API.Core.ICompanyFile _companyFile;

        public CustomReportAggregateValidator(VALNEVIK.Huxley.API.Core.ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<VALNEVIK.Huxley.API.Core.Validation.IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            // This is an explicit cast, so a root of another type throws InvalidCastException
            // before the service is asked for.
            var sapiCustomReport = (ICustomReport)aggregateRoot;
            return _companyFile.Application.CreateService<VALNEVIK.Huxley.API.Services.Validation.IValidationService>(_companyFile)
                .ValidateAggregate(sapiCustomReport, false, _companyFile, dataSession);
        }
    }
}
