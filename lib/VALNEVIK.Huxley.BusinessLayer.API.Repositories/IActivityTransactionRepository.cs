/*
 * Declares the repository of activity transactions, with a factory for a new line and a check of
 * whether an activity is referenced.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.TimeBilling;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// ActivityTransaction
    /// </summary>
    public interface IActivityTransactionRepository : IRepository<ISAPIActivityTransaction>
    {
        IActivityTransactionLine GetNewLine(int activityId, decimal units, decimal sales, decimal costOfSales);

        /// <summary>
        /// Reads through a data session, where the factory needs none.
        /// </summary>
        bool IsActivityReferenced(IDataSession ds, int activityId);
    }
}
