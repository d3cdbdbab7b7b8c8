using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.RecurringTransaction
{
    /// <summary>
    /// What every schedule service does: run the actions of its due schedules, run one schedule, and move a
    /// periodic schedule on to its next due date.
    /// </summary>
    public interface IScheduleServiceBase<T> : IBusinessObjectService<T>
        where T : class, ISchedule
    {
        IEnumerable<IEventCreatedFromTemplate> PerformScheduleActions(DateTime dueDate, WarningsConfirmationDelegate warningCallback, int userId);

        IEventCreatedFromTemplate PerformScheduleAction(int scheduleId, DateTime dateOccurred);

        IEventCreatedFromTemplate PerformScheduleAction(int scheduleId, DateTime dateOccurred, out IEnumerable<IValidationResult> validationResults);

        T GetNewItem(T schedule);

        void Reschedule(IPeriodicSchedule schedule);
    }
}
