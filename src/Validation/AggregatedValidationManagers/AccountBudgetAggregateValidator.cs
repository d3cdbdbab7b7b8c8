/*
 * Delegates validation of an account budget aggregate to the validation service created from the
 * stored company file, and returns that service's results as they are.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.API;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    [RegisterAggregateValidator(typeof(ISAPIAccountBudget))]
    public class AccountBudgetAggregateValidator : ISAPIAggregateValidator
    {

        /// <summary>
        /// Set once in the constructor; every validation call reaches the application and the
        /// service through it.
        /// </summary>
        private readonly VALNEVIK.Huxley.API.Core.ICompanyFile _companyFile;

        public AccountBudgetAggregateValidator(VALNEVIK.Huxley.API.Core.ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<VALNEVIK.Huxley.API.Core.Validation.IValidationResult> ValidateAggregate(VALNEVIK.Huxley.API.Core.IAggregateRoot aggregateRoot, VALNEVIK.Huxley.API.Core.IDataSession dataSession)
        {
            // Asks for the service on each call rather than caching it, then passes the root,
            // false, the company file and the data session.
            return _companyFile.Application.CreateService<VALNEVIK.Huxley.API.Services.Validation.IValidationService>(_companyFile).ValidateAggregate(aggregateRoot, false, _companyFile,
                dataSession);
        }
    }
}
