/*
 * Validates a purchase event in three layers: the root through the validation service's aggregate
 * check, then each line, then the tax transaction of each line that is an ITaxableLine with a
 * non-null TaxTransaction. Results go into one list in that order, so a root with two lines where
 * only the first carries a tax transaction yields aggregate results, line one, its tax
 * transaction, then line two.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.API;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    /// <summary>
    /// Validation class for Purchase Event aggregate. Invokes aggregate validation and validation on all Lines in the aggregate.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPIPurchaseEvent))]
    public class PurchaseEventAggregateValidator : ISAPIAggregateValidator
    {
        ICompanyFile _companyFile;

        public PurchaseEventAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            var results = new List<IValidationResult>();
            var validationService = _companyFile.Application.CreateService<IValidationService>(_companyFile) as ISAPIValidationService;

            var aggregateResult = validationService.ValidateAggregate(aggregateRoot, false, _companyFile, dataSession);
            results.AddRange(aggregateResult);
            // The root must implement ISAPIPurchaseEvent; the as-cast yields null otherwise and
            // reading Lines throws.
            foreach (var line in (aggregateRoot as ISAPIPurchaseEvent).Lines)
            {
                var result = validationService.Validate(line, _companyFile, dataSession);
                results.AddRange(result);

                var taxableItem = line as ITaxableLine;
                // Lines that are not taxable, and taxable lines without a tax transaction, get
                // only their own line validation.
                if (taxableItem != null && taxableItem.TaxTransaction != null)
                {
                    var taxTransactionResult = validationService.Validate(taxableItem.TaxTransaction, _companyFile, dataSession);
                    results.AddRange(taxTransactionResult);
                }
            }
            return results;
        }
    }
}
