/*
 * Service contract for the action that creates a cash receipt from its template for a given date
 * and returns it as an IBaseTransferEvent. Validation and the schedule lookup come from
 * ISAPIActionServiceBase.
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
    /// The service side of the create-CashReceiptEvent action service: creating the transaction for a date.
    /// </summary>
    public interface ISAPICreateCashReceiptEventFromTemplateActionService : ICreateCashReceiptEventFromTemplateActionService, ISAPIActionServiceBase<ICreateCashReceiptEventFromTemplateAction>
    {
        IBaseTransferEvent PerformAction(IDataSession ds, ICreateCashReceiptEventFromTemplateAction action, DateTime dateOccurred);

        /// <summary>
        /// This overload also returns the validation results through its out parameter.
        /// </summary>
        IBaseTransferEvent PerformAction(IDataSession ds, ICreateCashReceiptEventFromTemplateAction action, DateTime dateOccurred, out IEnumerable<IValidationResult> validationResults);
    }
}
