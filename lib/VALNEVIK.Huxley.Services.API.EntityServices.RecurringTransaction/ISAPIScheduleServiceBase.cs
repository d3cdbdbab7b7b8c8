using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction
{
    /// <summary>
    /// The service side of a schedule service: rescheduling inside the caller's data session.
    /// </summary>
    public interface ISAPIScheduleServiceBase<T> : IScheduleServiceBase<T>, ISAPIBusinessObjectService<T>
        where T : class, ISchedule
    {
        void Reschedule(IDataSession ds, IEnumerable<int> scheduleIds, DateTime? dateOccurred);
    }
}
