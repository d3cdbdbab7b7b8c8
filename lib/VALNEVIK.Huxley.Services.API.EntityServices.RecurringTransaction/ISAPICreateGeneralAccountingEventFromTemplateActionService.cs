/*
 * Service contract for the action that creates a general accounting event from its template for a
 * given date and returns it typed as an IGeneralAccountingEvent. Validation and the schedule
 * lookup come from ISAPIActionServiceBase.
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
    /// The service side of the create-GeneralAccountingEvent action service: creating the transaction for a date.
    /// </summary>
    public interface ISAPICreateGeneralAccountingEventFromTemplateActionService : ICreateGeneralAccountingEventFromTemplateActionService, ISAPIActionServiceBase<ICreateGeneralAccountingEventFromTemplateAction>
    {
        IGeneralAccountingEvent PerformAction(IDataSession ds, ICreateGeneralAccountingEventFromTemplateAction action, DateTime dateOccurred);

        /// <summary>
        /// This overload also hands the validation results back through its out parameter.
        /// </summary>
        IGeneralAccountingEvent PerformAction(IDataSession ds, ICreateGeneralAccountingEventFromTemplateAction action, DateTime dateOccurred, out IEnumerable<IValidationResult> validationResults);
    }
}
