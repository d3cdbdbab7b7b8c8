/*
 * Builds activity transactions from lines, finds transactions by event, and tells whether an
 * activity is referenced.
 */
using System.Collections.Generic;
using System.Security.Permissions;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Utilities.Context;

namespace VALNEVIK.Huxley.API.Services.TimeBilling
{
    /// <summary>
    /// ActivityTransaction
    /// </summary>
    public interface IActivityTransactionService : IBusinessObjectService<IActivityTransaction>
    {
        IEnumerable<IActivityTransaction> GetTransactionsByEventId(int eventId);

        /// <summary>
        /// Pair this with GetNewLine to assemble a transaction.
        /// </summary>
        IActivityTransaction GetNewItem(IEnumerable<IActivityTransactionLine> lines);

        /// <summary>
        /// Each line carries units plus separate sales and cost-of-sales amounts for one activity.
        /// </summary>
        IActivityTransactionLine GetNewLine(int activityId, decimal units, decimal sales, decimal costOfSales);

        bool IsActivityReferenced(int activityId);
    }
}
