/*
 * Extends the generic business object service for timesheet entry transactions with a factory for
 * a new transaction line.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// TimeSheetEntryTransaction
    /// </summary>
    public interface ITimeSheetEntryTransactionService : IBusinessObjectService<ITimeSheetEntryTransaction>
    {
        /// <summary>
        /// Fully qualified, so it names the Entities.PayrollAU type whichever other namespaces are
        /// imported.
        /// </summary>
        VALNEVIK.Huxley.API.Entities.PayrollAU.ITimeSheetEntryTransactionLine GetNewTimeSheetEntryTransactionLine();
    }
}
