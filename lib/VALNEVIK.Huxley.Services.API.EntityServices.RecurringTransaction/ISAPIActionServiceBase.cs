using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction
{
    /// <summary>
    /// The service side of an action service: validating an action for a date, and the schedules that run the
    /// actions of a template.
    /// </summary>
    public interface ISAPIActionServiceBase<T> : ISAPIBusinessObjectService<T>
        where T : class, IAction
    {
        T GetNewItem(T action);

        bool ValidateAction(IDataSession ds, T action, DateTime dateOccurred, out IEnumerable<IValidationResult> results);

        IEnumerable<int> GetSchedulesByTemplateId(IDataSession ds, int templateId);
    }
}
