/*
 * Reads superannuation payment events and builds new lines for them. It also answers whether any
 * stored line points at a given employee payment or superannuation fund. Both reads load
 * EventLines through Include in the same query, so callers get each event with its lines. The two
 * reference checks cast the unit of work to HuxleyDataContext and query the line table directly,
 * not the events.
 */
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// PaySuperannuationEvent: a payment is read with its lines.
    /// </summary>
    public class PaySuperannuationEventRepository : BusinessEventRepositoryBase<PaySuperannuationEvent, ISAPIPaySuperannuationEvent>, IPaySuperannuationEventRepository
    {
        public override ISAPIPaySuperannuationEvent GetItemById(IUnitOfWork uow, int id)
        {
            // FirstOrDefault gives null for an unknown id, and the null-conditional call below
            // then skips MarkLoaded.
            var item = Table(uow).Include(e => e.EventLines).FirstOrDefault(e => e.RecordID == id);
            item?.MarkLoaded();
            return item;
        }

        public override IQueryable<ISAPIPaySuperannuationEvent> GetAllItemsE(IUnitOfWork uow)
        {
            return Table(uow).Include(e => e.EventLines);
        }

        /// <summary>A line paying the pay line's superannuation to the fund, off the account the pay line credited.</summary>
        public IPaySuperannuationEventLine GetNewLine(IEmployeePaymentEvent employeePaymentEvent, ISAPIEmployeePaymentEventFinancialLine employeePaymentEventFinancialLine, int superannuationFundId)
        {
            // The account and amount come straight from the employee payment's financial line, so
            // the new line pays exactly what that line holds. The line is only built here: nothing
            // adds it to an event or a context.
            return new PaySuperannuationEventLine
            {
                EmployeePaymentEventId = employeePaymentEvent.Id,
                EmployeePaymentEventLineId = employeePaymentEventFinancialLine.Id,
                SuperannuationFundId = superannuationFundId,
                AccountId = employeePaymentEventFinancialLine.AccountId,
                Amount = employeePaymentEventFinancialLine.Amount.Value
            };
        }

        public bool HasEventsReferenceEmployeePaymentEventId(IUnitOfWork uow, int employeePaymentEventId)
        {
            // Any stops at the first matching line, so this tests whether a reference exists; it
            // does not count the lines.
            return ((HuxleyDataContext)uow).GetTable<PaySuperannuationEventLine>().Any(l => l.EmployeePaymentEventId == employeePaymentEventId);
        }

        public bool HasReferenceToSuperFund(IUnitOfWork uow, int superannuationFundId)
        {
            return ((HuxleyDataContext)uow).GetTable<PaySuperannuationEventLine>().Any(l => l.SuperannuationFundId == superannuationFundId);
        }
    }
}
