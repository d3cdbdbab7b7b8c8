/*
 * Validates a receive-payment event by merging several calls to one validation service into a
 * single list. The aggregate itself is checked first, then each of its lines, then its payment
 * banking details when they qualify. The service is requested from the company file's application
 * on each call and is not kept in a field.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.API;
using VALNEVIK.Huxley.Utilities.Context;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.Services.Validation.AggregatedValidationManagers
{
    [RegisterAggregateValidator(typeof(ISAPIReceivePaymentEvent))]
    public class ReceivePaymentEventAggregateValidator : ISAPIAggregateValidator
    {
        /// <summary>
        /// Set once in the constructor. It supplies the application that creates the validation
        /// service, and it is passed as context to every validation call.
        /// </summary>
        private ICompanyFile _companyFile;

        public ReceivePaymentEventAggregateValidator(ICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        public IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot aggregateRoot, IDataSession dataSession)
        {
            var validationResults = new List<IValidationResult>();
            // The cast runs before any validation, so a root of any other type throws
            // InvalidCastException and yields no results.
            var receivePaymentEvent = (ISAPIReceivePaymentEvent)aggregateRoot;
            var sapiValidationService = (ISAPIValidationService)_companyFile.Application.CreateService<VALNEVIK.Huxley.API.Services.Validation.IValidationService>(_companyFile);

            var baseValidationResults = sapiValidationService.ValidateAggregate(aggregateRoot, false, _companyFile, dataSession);
            validationResults.AddRange(baseValidationResults);

            foreach (var line in receivePaymentEvent.Lines)
            {
                var lineResults = sapiValidationService.Validate(line, _companyFile, dataSession);
                validationResults.AddRange(lineResults);
            }

            // Banking details add results only when they are non-null and their PaymentMethodId
            // does not report IsNew(). Otherwise the list ends with the line results.
            if (receivePaymentEvent.PaymentBankingDetails != null && !receivePaymentEvent.PaymentBankingDetails.PaymentMethodId.IsNew())
            {
                var paymentBankingDetailResults = sapiValidationService.Validate(receivePaymentEvent.PaymentBankingDetails, _companyFile, dataSession);
                validationResults.AddRange(paymentBankingDetailResults);
            }

            return validationResults;
        }
    }
}
