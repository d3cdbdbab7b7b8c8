/*
 * Validates company settings by casting the aggregate root to ICompanySettings and handing it to
 * the validation service's Validate method, together with the company file and the data session.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.API;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    /// <summary>
    /// Registered for ISAPICompanySettings, while the cast below targets ICompanySettings; the root
    /// must implement the latter.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPICompanySettings))]
    public class CompanySettingsAggregateValidator : ISAPIAggregateValidator
    {
        private VALNEVIK.Huxley.API.Core.ICompanyFile _companyFile;

        public CompanySettingsAggregateValidator(VALNEVIK.Huxley.API.Core.ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<VALNEVIK.Huxley.API.Core.Validation.IValidationResult> ValidateAggregate(VALNEVIK.Huxley.API.Core.IAggregateRoot aggregateRoot, VALNEVIK.Huxley.API.Core.IDataSession dataSession)
        {
            // This is an explicit cast, so a mismatched root fails with InvalidCastException
            // instead of yielding null.
            var sapiCompanySettings = (ICompanySettings)aggregateRoot;

            return _companyFile.Application.CreateService<VALNEVIK.Huxley.API.Services.Validation.IValidationService>(_companyFile).Validate(sapiCompanySettings, _companyFile, dataSession);
        }
    }
}
