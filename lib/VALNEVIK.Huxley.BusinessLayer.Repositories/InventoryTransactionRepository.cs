/*
 * Reads and writes inventory transactions through the shared repository base. Insert and Update
 * accept a data session and pass it to the base as a unit of work, so the session they get must
 * also be one. Both queries eagerly load each transaction's InventoryPool, sort by RecordID so
 * rows come back in id order, and build the list before returning.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// Inventory transactions, read with the pool each moved units of, in the order they were made.
    /// </summary>
    public class InventoryTransactionRepository : RepositoryBase<InventoryTransaction, ISAPIInventoryTransaction>, IInventoryTransactionRepository
    {
        public void Insert(IDataSession ds, ISAPIInventoryTransaction transaction)
        {
            // The cast throws InvalidCastException when the session is not also an IUnitOfWork;
            // Update below has the same requirement.
            base.Insert((IUnitOfWork)ds, transaction);
        }

        public void Update(IDataSession ds, ISAPIInventoryTransaction transaction)
        {
            base.Update((IUnitOfWork)ds, transaction);
        }

        public IEnumerable<ISAPIInventoryTransaction> GetTransactionsByEventId(IDataSession ds, int eventId)
        {
            // ToList runs the query at once, so later changes to the table are not seen in the
            // result; an event with no transactions gives an empty list.
            return Table(ds).Include(t => t.InventoryPool).Where(t => t.BusinessEventId == eventId).OrderBy(t => t.RecordID).ToList();
        }

        public IEnumerable<ISAPIInventoryTransaction> GetTransactionsByEventReversedTransactionId(IDataSession ds, int reversedTransactionId)
        {
            // Finds the transactions whose ReversedTransactionId is the given id, that is, those
            // recorded as reversing it.
            return Table(ds).Include(t => t.InventoryPool).Where(t => t.ReversedTransactionId == reversedTransactionId).OrderBy(t => t.RecordID).ToList();
        }
    }
}
