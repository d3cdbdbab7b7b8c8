/*
 * Service contract for the action that creates a purchase quote from its template for a given date
 * and returns it as an IPurchaseQuote. Validation and the schedule lookup are inherited.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;

namespace VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction
{
    /// <summary>
    /// The service side of the create-PurchaseQuote action service: creating the transaction for a date.
    /// </summary>
    public interface ISAPICreatePurchaseQuoteFromTemplateActionService : ICreatePurchaseQuoteFromTemplateActionService, ISAPIActionServiceBase<ICreatePurchaseQuoteFromTemplateAction>
    {
        IPurchaseQuote PerformAction(IDataSession ds, ICreatePurchaseQuoteFromTemplateAction action, DateTime dateOccurred);

        /// <summary>
        /// This overload also returns the validation results through its out parameter.
        /// </summary>
        IPurchaseQuote PerformAction(IDataSession ds, ICreatePurchaseQuoteFromTemplateAction action, DateTime dateOccurred, out IEnumerable<IValidationResult> validationResults);
    }
}
