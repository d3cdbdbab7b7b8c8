/*
 * Validates a purchase quote: the root passes through the validation service's aggregate check,
 * then every line is validated, and a line that is an ITaxableLine with a non-null TaxTransaction
 * also has that transaction validated. Everything lands in one list in visit order, so a single
 * taxable line with a transaction gives the aggregate results, the line's results, then the
 * transaction's.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.API;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    /// <summary>
    /// Validation class for Purchase Quote aggregate. Invokes aggregate validation and validation on all Lines in the aggregate.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPIPurchaseQuote))]
    public class PurchaseQuoteAggregateValidator : ISAPIAggregateValidator
    {
        ICompanyFile _companyFile;

        public PurchaseQuoteAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            var results = new List<IValidationResult>();
            var validationService = _companyFile.Application.CreateService<IValidationService>(_companyFile) as ISAPIValidationService;

            var aggregateResult = validationService.ValidateAggregate(aggregateRoot, false, _companyFile, dataSession);
            results.AddRange(aggregateResult);
            // The root must implement ISAPIPurchaseQuote; the as-cast returns null for any other
            // root and reading Lines then throws.
            foreach (var line in (aggregateRoot as ISAPIPurchaseQuote).Lines)
            {
                var result = validationService.Validate(line, _companyFile, dataSession);
                results.AddRange(result);

                if (line is ITaxableLine taxableItem && taxableItem.TaxTransaction != null)
                {
                    var taxTransactionResult = validationService.Validate(taxableItem.TaxTransaction, _companyFile, dataSession);
                    results.AddRange(taxTransactionResult);
                }
            }
            return results;
        }
    }
}
