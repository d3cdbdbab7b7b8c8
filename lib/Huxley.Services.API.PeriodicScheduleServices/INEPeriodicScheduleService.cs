using System;
using System.Collections.Generic;
using System.Threading;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace Huxley.Services.API.PeriodicScheduleServices
{
    /// <summary>
    /// Runs the due recurring transactions in batches, each batch in one transaction, and reports each one.
    /// </summary>
    public interface INEPeriodicScheduleService : IService
    {
        IEnumerable<IRecurringTransactionDescription> PerformScheduleActions(DateTime dueDate, int? batchWidth = null, CancellationToken? token = null);

        IEnumerable<IRecurringTransactionDescription> PerformScheduleActions(DateTime dueDate, IList<int> actionTypes, int? batchWidth = null, CancellationToken? token = null);

        IEnumerable<IPeriodicSchedule> GetDueRecurringTransactions(DateTime dueDate);

        IEnumerable<IPeriodicSchedule> GetDueRecurringTransactions(DateTime dueDate, IList<int> actionTypes);
    }
}
