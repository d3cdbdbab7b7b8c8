/*
 * Validates a cash receipt event. It runs the aggregate-level check on the root, then validates
 * each line along with that line's tax transaction when one is present. Last, it validates the
 * payment banking details when they are present and their PaymentMethodId does not report IsNew.
 * All results are returned in one list in that order.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.API;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Utilities.Context;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    /// <summary>
    /// The attribute registers this class as the aggregate validator for ISAPICashReceiptEvent
    /// roots.
    /// </summary>
    [RegisterAggregateValidator(typeof(ISAPICashReceiptEvent))]
    public class CashReceiptEventAggregateValidator : ISAPIAggregateValidator
    {
        private ICompanyFile _companyFile;

        public CashReceiptEventAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            var results = new List<IValidationResult>();

            var validationService = (ISAPIValidationService)_companyFile.Application.CreateService<IValidationService>(_companyFile);
            IEnumerable<IValidationResult> baseResults = validationService.ValidateAggregate(aggregateRoot, false, _companyFile, dataSession);
            results.AddRange(baseResults);

            // This cast throws InvalidCastException if the root is not an ISAPICashReceiptEvent.
            ISAPICashReceiptEvent cashReceiptEvent = (ISAPICashReceiptEvent)aggregateRoot;

            // An event with no lines skips straight to the payment banking check.
            foreach (ICashReceiptEventLineBase line in cashReceiptEvent.Lines)
            {
                IEnumerable<IValidationResult> lineResults = validationService.Validate(line, _companyFile, dataSession);
                results.AddRange(lineResults);

                // A line without a tax transaction contributes only its own results.
                if (line.TaxTransaction != null)
                {
                    IEnumerable<IValidationResult> taxResults = validationService.Validate(line.TaxTransaction, _companyFile, dataSession);
                    results.AddRange(taxResults);
                }

            }

            // The null test must come first. Because && short-circuits, a missing
            // PaymentBankingDetails is never dereferenced to read PaymentMethodId. For example,
            // null details, or details whose PaymentMethodId reports IsNew, add no payment
            // results.
            if (cashReceiptEvent.PaymentBankingDetails != null && !cashReceiptEvent.PaymentBankingDetails.PaymentMethodId.IsNew())
            {
                IPaymentDetails paymentBankingDetail = cashReceiptEvent.PaymentBankingDetails;
                // These results are added after all the line and tax results.
                IEnumerable<IValidationResult> allPaymentBankingResult = validationService.Validate(paymentBankingDetail, _companyFile, dataSession);
                results.AddRange(allPaymentBankingResult);
            }

            return results;
        }
    }
}
