/*
 * Registers the validator for draft entity aggregates, which returns an empty result list for
 * every root without calling the validation service.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.Validation.API;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    [RegisterAggregateValidator(typeof(ISAPIDraftEntity))]
    public class DraftEntityAggregateValidator : ISAPIAggregateValidator
    {
        private ICompanyFile _companyFile;

        public DraftEntityAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            // A new empty list is returned rather than null, so callers can enumerate the result
            // without a null check.
            return new List<IValidationResult>();
        }
    }
}
