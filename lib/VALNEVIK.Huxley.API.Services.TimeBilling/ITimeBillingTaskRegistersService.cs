/*
 * Reads a time billing task's registers, either in full or across a range of history years, and
 * deletes them by task.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.TimeBilling
{
    /// <summary>
    /// The running totals of the time billing activities.
    /// </summary>
    public interface ITimeBillingTaskRegistersService : IBusinessObjectService<ITimeBillingTaskRegisters>
    {
        IEnumerable<ITimeBillingTaskRegisters> GetRegistersByTimeBillingTask(int timeBillingTaskId);

        /// <summary>
        /// Narrows GetRegistersByTimeBillingTask to the years from fromHistoryYear to
        /// toHistoryYear.
        /// </summary>
        IEnumerable<ITimeBillingTaskRegisters> GetRegistersByTimeBillingTaskandYear(int timeBillingTaskId, int fromHistoryYear, int toHistoryYear);

        void DeleteRegistersByTimeBillingTask(int timeBillingTaskId);
    }
}
