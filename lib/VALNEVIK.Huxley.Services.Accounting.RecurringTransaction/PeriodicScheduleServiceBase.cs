using VALNEVIK.Huxley.BusinessLayer.Queries.RecurringTransaction;
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;

namespace VALNEVIK.Huxley.Services.Accounting.RecurringTransaction
{
    /// <summary>
    /// The other half of PeriodicScheduleServiceBase: reading the due schedules.
    /// </summary>
    public abstract partial class PeriodicScheduleServiceBase
    {
        /// <summary>
        /// The periodic schedules due on or before the date (one-time schedules left out), limited to the
        /// given action types when there are any; schedules that only prompt the user are left to their prompts.
        /// </summary>
        protected IEnumerable<IPeriodicSchedule> GetDueSchedules(IDataSession ds, DateTime dueDate, IList<int> actionTypes)
        {
            var query = PrepareDueSchedulesQuery(dueDate, actionTypes);
            query.Add(new ScheduleRecordsTransactionsCriterion());
            return ((IPeriodicScheduleRepository)Repository).GetItems((IUnitOfWork)ds, query);
        }
    }
}
