/*
 * Declares the inventory transaction repository contract, with explicit insert and update through
 * a data session and lookups of transactions by event id or by the id of the transaction they
 * reverse.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IInventoryTransactionRepository : IRepository<ISAPIInventoryTransaction>
    {
        void Insert(IDataSession ds, ISAPIInventoryTransaction transaction);

        void Update(IDataSession ds, ISAPIInventoryTransaction transaction);

        IEnumerable<ISAPIInventoryTransaction> GetTransactionsByEventId(IDataSession ds, int eventId);

        IEnumerable<ISAPIInventoryTransaction> GetTransactionsByEventReversedTransactionId(IDataSession ds, int reversedTransactionId);
    }
}
