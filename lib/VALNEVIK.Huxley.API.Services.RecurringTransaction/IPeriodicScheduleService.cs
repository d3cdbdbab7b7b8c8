/*
 * Adds to the shared schedule contract, for one user and one due date, a count of due recurring
 * transactions, a validation pass and two ways of running them.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.API.Services.RecurringTransaction
{
    /// <summary>
    /// The periodicSchedules of a company file, and running them when they fall due.
    /// </summary>
    public interface IPeriodicScheduleService : IScheduleServiceBase<IPeriodicSchedule>
    {
        int GetDueRecurringTransactionsCount(DateTime dueDate, int userId, IList<int> actionTypes);

        /// <summary>
        /// Returns a bool and hands the validation results back through an out parameter.
        /// </summary>
        bool ValidateScheduleActions(DateTime dueDate, out IList<IValidationResult> results, int userId);

        IList<IEventCreatedFromTemplate> PerformScheduleActions(DateTime dueDate, out int recordedCount, out int failCount, int userId);

        /// <summary>
        /// Adds a batch count and a filter of action types to the shorter overload.
        /// </summary>
        IList<IEventCreatedFromTemplate> PerformScheduleActions(DateTime dueDate, out int recordedCount, out int failCount, int userId, int batchCount, IList<int> actionTypes);
    }
}
