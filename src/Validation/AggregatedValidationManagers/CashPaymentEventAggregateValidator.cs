/*
 * Validates a cash payment event in three passes. It runs the aggregate-level check on the root,
 * then validates each line, and then validates each line's tax transaction when one exists. All
 * results are gathered into one list in that order. For each line, the line's own results come
 * before its tax results.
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
    /// The attribute registers this class as the aggregate validator for ISAPICashPaymentEvent
    /// roots.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPICashPaymentEvent))]
    public class CashPaymentEventAggregateValidator : ISAPIAggregateValidator
    {
        private ICompanyFile _companyFile;

        public CashPaymentEventAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            var results = new List<IValidationResult>();

            var validationService = (ISAPIValidationService)_companyFile.Application.CreateService<IValidationService>(_companyFile);
            // The root-level results are added first, before any line results.
            IEnumerable<IValidationResult> baseResults = validationService.ValidateAggregate(aggregateRoot, false, _companyFile, dataSession);
            results.AddRange(baseResults);

            // This cast throws InvalidCastException if the root is not an ISAPICashPaymentEvent.
            ISAPICashPaymentEvent cashPaymentEvent = (ISAPICashPaymentEvent)aggregateRoot;

            // Every line is read through ICashPaymentEventLineBase. An event with no lines yields
            // only the root-level results.
            foreach (ICashPaymentEventLineBase line in cashPaymentEvent.Lines)
            {
                IEnumerable<IValidationResult> lineResults = validationService.Validate(line, _companyFile, dataSession);
                results.AddRange(lineResults);

                // Tax transactions are optional. A line without one adds no tax results, and no
                // null is passed to the service.
                if (line.TaxTransaction != null)
                {
                    IEnumerable<IValidationResult> taxResults =  validationService.Validate(line.TaxTransaction, _companyFile, dataSession);
                    results.AddRange(taxResults);
                }
            }

            return results;
        }
    }
}
