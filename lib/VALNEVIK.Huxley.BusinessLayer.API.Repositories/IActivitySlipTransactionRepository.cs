/*
 * Declares the repository of activity slip transactions: a factory for a new line, and a lookup of
 * a slip's stored lines by slip id within a unit of work.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Entities;
using System.Collections.Generic;
using VALNEVIK.Huxley.Services.API.TimeBilling;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// ActivitySlipTransaction
    /// </summary>
    public interface IActivitySlipTransactionRepository : IRepository<ISAPIActivitySlipTransaction>
    {
        /// <summary>
        /// Builds a line from a slip id, amount and units, and takes no unit of work.
        /// </summary>
        IActivitySlipTransactionLine GetNewLine(int activitySlipId, decimal amount, decimal units);

        IEnumerable<ISAPIActivitySlipTransactionLine> GetSlipTransactionLinesByActivitySlipId(IUnitOfWork uow, int activitySlipId);
    }
}
