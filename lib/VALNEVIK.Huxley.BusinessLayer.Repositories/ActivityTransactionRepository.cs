/*
 * Reads activity transactions with their lines, builds new lines, and checks whether any stored
 * line uses an activity. The reference check reads the line table through the data context rather
 * than the transaction table.
 */
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using Microsoft.EntityFrameworkCore;
using System.Linq;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.TimeBilling;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// ActivityTransaction
    /// </summary>
    public class ActivityTransactionRepository : RepositoryBase<ActivityTransaction, ISAPIActivityTransaction>, IActivityTransactionRepository
    {
        public override ISAPIActivityTransaction GetItemById(IUnitOfWork uow, int id)
        {
            // Eager-loads TransactionLines with the header; null when no record has the id.
            return Table(uow).Include(t => t.TransactionLines).FirstOrDefault(t => t.RecordID == id);
        }

        public IActivityTransactionLine GetNewLine(int activityId, decimal units, decimal sales, decimal costOfSales)
        {
            // The units argument is stored as BillUnits; the line is built but not inserted.
            return new ActivityTransactionLine { ActivityId = activityId, BillUnits = units, SalesAmount = sales, CostOfSaleAmount = costOfSales };
        }

        public bool IsActivityReferenced(IDataSession ds, int activityId)
        {
            // Any only asks whether a matching line exists, so no line is loaded; the session must
            // be a HuxleyDataContext.
            return ((HuxleyDataContext)ds).GetTable<ActivityTransactionLine>().Any(l => l.ActivityId == activityId);
        }
    }
}
