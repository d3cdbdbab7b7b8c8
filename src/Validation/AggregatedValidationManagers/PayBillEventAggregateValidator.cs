/*
 * Validates a pay bill event: the root goes through the validation service's aggregate check, then
 * every entry in its Lines collection is validated on its own, and all results come back as one
 * flat list with the aggregate results first. The company file given to the constructor is kept
 * and used both to obtain the service and as an argument to each validation call.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.API;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    /// <summary>
    /// Validation class for Pay Bill aggregate. Invokes aggregate validation and validation on all Lines in the aggregate.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPIPayBillEvent))]
    public class PayBillEventAggregateValidator : ISAPIAggregateValidator
    {
        ICompanyFile _companyFile;

        public PayBillEventAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            var results = new List<IValidationResult>();
            var validationService = _companyFile.Application.CreateService<IValidationService>(_companyFile) as ISAPIValidationService;

            var aggregateResult = validationService.ValidateAggregate(aggregateRoot, false, _companyFile, dataSession);
            results.AddRange(aggregateResult);
            // The root must implement ISAPIPayBillEvent; otherwise the as-cast yields null and
            // reading Lines throws.
            foreach (var line in (aggregateRoot as ISAPIPayBillEvent).Lines)
            {
                   var result = validationService.Validate(line, _companyFile, dataSession);
                results.AddRange(result);
            }
            return results;
        }
    }
}
