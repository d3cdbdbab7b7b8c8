/*
 * Repository for time sheet entry transactions that also makes new transaction lines.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// TimeSheetEntryTransaction
    /// </summary>
    public class TimeSheetEntryTransactionRepository : RepositoryBase<TimeSheetEntryTransaction, ISAPITimeSheetEntryTransaction>, ITimeSheetEntryTransactionRepository
    {
        /// <summary>
        /// Returns a newly constructed line; nothing here adds it to a transaction or saves it.
        /// </summary>
        public ITimeSheetEntryTransactionLine GetNewTimeSheetEntryTransactionLine()
        {
            return new TimeSheetEntryTransactionLine();
        }
    }
}
