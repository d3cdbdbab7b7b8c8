/*
 * Validates a purchase event template: the validation service's aggregate check runs on the root
 * first, then each entry in Lines is validated separately, and every result is appended to one
 * list in that order. No tax transactions on the lines are validated here.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.API;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    /// <summary>
    /// Validation class for Purchase Event Template aggregate. Invokes aggregate validation and validation on all Lines in the aggregate.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPIPurchaseEventTemplate))]
    public class PurchaseEventTemplateAggregateValidator : ISAPIAggregateValidator
    {
        ICompanyFile _companyFile;

        public PurchaseEventTemplateAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            var results = new List<IValidationResult>();
            // A fresh service is requested from the application on every call.
            var validationService = _companyFile.Application.CreateService<IValidationService>(_companyFile) as ISAPIValidationService;

            var aggregateResult = validationService.ValidateAggregate(aggregateRoot, false, _companyFile, dataSession);
            results.AddRange(aggregateResult);
            // Requires the root to implement ISAPIPurchaseEventTemplate; a root of another type
            // makes the as-cast null and this loop throws.
            foreach (var line in (aggregateRoot as ISAPIPurchaseEventTemplate).Lines)
            {
                var result = validationService.Validate(line, _companyFile, dataSession);
                results.AddRange(result);
            }
            return results;
        }
    }
}
