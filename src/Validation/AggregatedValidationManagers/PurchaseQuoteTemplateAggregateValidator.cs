/*
 * Validates a purchase quote template in the same order as the purchase quote validator: aggregate
 * check on the root, then each line, then each line's tax transaction when the line is taxable and
 * has one. The aggregate results are materialized into the list that the line and tax transaction
 * results are appended to, and that list is returned.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.Services.API.Templates;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.API;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    /// <summary>
    /// Validation class for Purchase Quote Template aggregate. Invokes aggregate validation and validation on all Lines in the aggregate.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPIPurchaseQuoteTemplate))]
    public class PurchaseQuoteTemplateAggregateValidator : ISAPIAggregateValidator
    {
        ICompanyFile _companyFile;

        public PurchaseQuoteTemplateAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            var validationService = _companyFile.Application.CreateService<IValidationService>(_companyFile) as ISAPIValidationService;
            var results = validationService.ValidateAggregate(aggregateRoot, false, _companyFile, dataSession).ToList();

            // A root not implementing ISAPIPurchaseQuoteTemplate makes the as-cast null, so this
            // loop throws.
            foreach (var line in (aggregateRoot as ISAPIPurchaseQuoteTemplate).Lines)
            {
                var result = validationService.Validate(line, _companyFile, dataSession);
                results.AddRange(result);

                // Lines that are not ITaxableLine, or whose TaxTransaction is null, contribute
                // only their own line results.
                if (line is VALNEVIK.Huxley.BusinessLayer.API.ITaxableLine taxableItem && taxableItem.TaxTransaction != null)
                {
                    var taxTransactionResult = validationService.Validate(taxableItem.TaxTransaction, _companyFile, dataSession);
                    results.AddRange(taxTransactionResult);
                }
            }
            return results;
        }
    }
}
