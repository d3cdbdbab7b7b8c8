/*
 * Declares the timesheet entry transaction repository, adding a factory for new transaction lines.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// TimeSheetEntryTransaction
    /// </summary>
    public interface ITimeSheetEntryTransactionRepository : IRepository<ISAPITimeSheetEntryTransaction>
    {
        /// <summary>
        /// Takes no session and returns the API-layer line type.
        /// </summary>
        ITimeSheetEntryTransactionLine GetNewTimeSheetEntryTransactionLine();
    }
}
