/*
 * Validates a business event lifetime event aggregate by running the validation service's
 * aggregate-level check on the root. The results are collected into a new list before being
 * returned. No other parts of the aggregate are checked here.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.API;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    /// <summary>
    /// The attribute registers this class as the aggregate validator for
    /// ISAPIBusinessEventLifeTimeEvent roots.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPIBusinessEventLifeTimeEvent))]
    public class BusinessEventLifeTimeEventAggregateValidator : ISAPIAggregateValidator
    {
        private ICompanyFile _companyFile;

        public BusinessEventLifeTimeEventAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            // The list is built here so that the caller receives a materialised copy rather than
            // the service's own sequence.
            var results = new List<IValidationResult>();

            var validationService = (ISAPIValidationService)_companyFile.Application.CreateService<IValidationService>(_companyFile);

            // The service sequence is enumerated once, during AddRange, and the flag argument is
            // false, as in the other aggregate validators.
            results.AddRange(validationService.ValidateAggregate(aggregateRoot, false, _companyFile, dataSession));

            return results;
        }
    }
}
