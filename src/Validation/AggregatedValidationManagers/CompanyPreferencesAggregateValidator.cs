/*
 * Validates company preferences by casting the aggregate root to ICompanyPreferences and calling
 * the validation service's Validate method instead of ValidateAggregate, so no boolean flag is
 * passed. The service is created from the company file on each call.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.API;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    [RegisterAggregateValidator(typeof(ISAPICompanyPreferences))]
    public class CompanyPreferencesAggregateValidator : ISAPIAggregateValidator
    {

        private VALNEVIK.Huxley.API.Core.ICompanyFile _companyFile;

        public CompanyPreferencesAggregateValidator(VALNEVIK.Huxley.API.Core.ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<VALNEVIK.Huxley.API.Core.Validation.IValidationResult> ValidateAggregate(VALNEVIK.Huxley.API.Core.IAggregateRoot aggregateRoot, VALNEVIK.Huxley.API.Core.IDataSession dataSession)
        {
            // A root that does not implement ICompanyPreferences throws InvalidCastException here,
            // before the service is created.
            var sapiCompanyPrefs = (ICompanyPreferences)aggregateRoot;
            
            // Validate takes the typed preferences, the company file and the data session, and its
            // results are returned unchanged.
            return _companyFile.Application.CreateService<VALNEVIK.Huxley.API.Services.Validation.IValidationService>(_companyFile).Validate(sapiCompanyPrefs, _companyFile, dataSession);
        }
    }
}
