/*
 * Reads activity slip transactions together with their lines, builds new lines, and lists the
 * stored lines of one slip. Header reads go through the repository's table. The line lookup casts
 * the unit of work to the data context to reach the line table directly.
 */
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Entities;
using Microsoft.EntityFrameworkCore;
using System.Linq;
using System.Collections.Generic;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.TimeBilling;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// ActivitySlipTransaction
    /// </summary>
    public class ActivitySlipTransactionRepository : RepositoryBase<ActivitySlipTransaction, ISAPIActivitySlipTransaction>, IActivitySlipTransactionRepository
    {
        public override ISAPIActivitySlipTransaction GetItemById(IUnitOfWork uow, int id)
        {
            // Include eager-loads TransactionLines so the header comes back with its lines;
            // FirstOrDefault gives null when no record has the id.
            return Table(uow).Include(t => t.TransactionLines).FirstOrDefault(t => t.RecordID == id);
        }

        public IActivitySlipTransactionLine GetNewLine(int activitySlipId, decimal amount, decimal units)
        {
            // The line is only constructed; it is not added to any table or transaction here.
            return new ActivitySlipTransactionLine { ActivitySlipId = activitySlipId, Amount = amount, Units = units };
        }

        public IEnumerable<ISAPIActivitySlipTransactionLine> GetSlipTransactionLinesByActivitySlipId(IUnitOfWork uow, int activitySlipId)
        {
            // The cast throws unless the unit of work is a HuxleyDataContext; ToList runs the
            // query at once, so an unknown slip id gives an empty list.
            return ((HuxleyDataContext)uow).GetTable<ActivitySlipTransactionLine>().Where(l => l.ActivitySlipId == activitySlipId).ToList();
        }
    }
}
