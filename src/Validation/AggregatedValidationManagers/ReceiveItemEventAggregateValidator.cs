/*
 * Validates a receive item event: the validation service first checks the root as an aggregate,
 * then each line in its Lines collection is validated separately, and all results are returned in
 * one list with the aggregate results first. No tax transactions are visited.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.API;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    /// <summary>
    /// Validation class for Receive Item Event aggregate. Invokes aggregate validation and validation on all Lines in the aggregate.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPIReceiveItemEvent))]
    public class ReceiveItemEventAggregateValidator : ISAPIAggregateValidator
    {
        /// <summary>
        /// Set only in the constructor; readonly keeps the company file fixed for the validator's
        /// lifetime.
        /// </summary>
        readonly ICompanyFile _companyFile;

        public ReceiveItemEventAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            var results = new List<IValidationResult>();
            var validationService = _companyFile.Application.CreateService<IValidationService>(_companyFile) as ISAPIValidationService;

            var aggregateResult = validationService.ValidateAggregate(aggregateRoot, false, _companyFile, dataSession);
            results.AddRange(aggregateResult);
            // The direct cast to IReceiveItemEvent, not the ISAPIReceiveItemEvent named in the
            // attribute, throws InvalidCastException for a root that does not implement it,
            // instead of yielding null.
            foreach (var line in ((IReceiveItemEvent)aggregateRoot).Lines)
            {
                var result = validationService.Validate(line, _companyFile, dataSession);
                results.AddRange(result);
            }
            return results;
        }
    }
}
