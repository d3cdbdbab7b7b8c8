/*
 * Validates a pay refund event by handing the whole root to the validation service's aggregate
 * check and returning those results unchanged; no child lines are visited. The stored company file
 * supplies the application that creates the service and is passed through to the check.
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
    /// Validation class for Pay Refund aggregate. Invokes aggregate validation. Does not validate Lines, as this does not currently hold children.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPIPayRefundEvent))]
    public class PayRefundEventAggregateValidator : ISAPIAggregateValidator
    {
        ICompanyFile _companyFile;

        public PayRefundEventAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            // The created service must implement ISAPIValidationService; the as-cast yields null
            // otherwise and the next call throws.
            var validationService = _companyFile.Application.CreateService<IValidationService>(_companyFile) as ISAPIValidationService;

            return validationService.ValidateAggregate(aggregateRoot, false, _companyFile, dataSession);
        }
    }
}
