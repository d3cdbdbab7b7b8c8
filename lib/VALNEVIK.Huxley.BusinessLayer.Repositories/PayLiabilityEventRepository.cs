/*
 * Serves payroll liability payments: both single reads and the full queryable go through
 * WithLines, which loads each event with its lines and each line's details. Each GetNew method
 * passes NewLine a liability line class together with the matching pay-line class. The
 * superannuation methods first narrow the pays to one employee card. The remaining methods check
 * whether a pay is referenced by a stored detail row, and clear reversal links on tracked events.
 */
using System.Collections.Generic;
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
    /// The payments of payroll liabilities, read with their lines and the pay lines each line pays. A new line
    /// takes the unpaid liabilities of the category on the pays given: their total, and the pay lines it pays.
    /// </summary>
    public class PayLiabilityEventRepository : BusinessEventRepositoryBase<PayLiabilityEvent, ISAPIPayLiabilityEvent>, IPayLiabilityEventRepository
    {
        private static IQueryable<PayLiabilityEvent> WithLines(IUnitOfWork uow)
        {
            // ThenInclude loads each line's Details, the rows that tie a line to the pays and pay
            // lines it covers.
            return Table(uow).Include(e => e.EventLines).ThenInclude(l => l.Details);
        }

        public override ISAPIPayLiabilityEvent GetItemById(IUnitOfWork uow, int id)
        {
            // An unknown id returns null.
            var item = WithLines(uow).FirstOrDefault(e => e.RecordID == id);
            // MarkLoaded runs only when an event was found.
            item?.MarkLoaded();
            return item;
        }

        public override IQueryable<ISAPIPayLiabilityEvent> GetAllItemsE(IUnitOfWork uow)
        {
            // Returned unexecuted, so callers can add filters before it runs. Every event still
            // comes with its lines and details.
            return WithLines(uow);
        }

        /// <summary>Fills the line with the unpaid pay lines of the kind and category, of the pays chosen.</summary>
        private static TLine NewLine<TLine, TPayLine>(IEnumerable<IEmployeePaymentEvent> employeePaymentEvents, int payrollCategoryId)
            where TLine : PayLiabilityEventLineBase, new()
            where TPayLine : EmployeePaymentEventFinancialLine
        {
            // Each unpaid pay line found adds its amount to the line. Pay lines of 120 and 80 in
            // the category add 200 and give two detail rows.
            var line = new TLine { PayrollCategoryId = payrollCategoryId };
            foreach (var evt in employeePaymentEvents)
            {
                // OfType keeps only pay lines of the TPayLine kind. Lines already paid or in
                // another category are skipped, and a pay with none of them adds nothing.
                foreach (var payLine in evt.Lines.OfType<TPayLine>().Where(l => l.PayrollCategoryId == payrollCategoryId && !l.IsLiabilityPaid))
                {
                    line.AmountValue += payLine.AmountValue;
                    // Each detail names both the pay and its pay line.
                    // HasEventsReferenceEmployeePaymentEventId searches the stored detail rows by
                    // that pay id.
                    line.Details.Add(new PayLiabilityDetails { EmployeePaymentEventId = evt.Id, EmployeePaymentEventLineId = payLine.Id });
                }
            }
            // With no matching pay lines, the line still comes back with its category set and no
            // details.
            return line;
        }

        public ISAPIPayLiabilityEventDeductionLine GetNewDeductionLine(IEnumerable<IEmployeePaymentEvent> employeePaymentEvents, int deductionPayrollCategoryId)
        {
            return NewLine<PayLiabilityEventDeductionLine, EmployeePaymentEventDeductionLine>(employeePaymentEvents, deductionPayrollCategoryId);
        }

        public ISAPIPayLiabilityEventExpenseLine GetNewExpenseLine(IEnumerable<IEmployeePaymentEvent> employeePaymentEvents, int expensePayrollCategoryId)
        {
            return NewLine<PayLiabilityEventExpenseLine, EmployeePaymentEventExpenseLine>(employeePaymentEvents, expensePayrollCategoryId);
        }

        /// <summary>Superannuation is paid per employee: only the pays of the employee's card count.</summary>
        public ISAPIPayLiabilityEventSuperannuationDeductionAfterTaxLine GetNewSuperannuationDeductionAfterTaxLine(IEnumerable<IEmployeePaymentEvent> employeePaymentEvents, int superannuationPayrollCategoryId, int cardId)
        {
            // Pays of other cards are filtered out before NewLine, so they add nothing even when
            // they are in the same category.
            return NewLine<PayLiabilityEventSuperannuationDeductionAfterTaxLine, EmployeePaymentEventSuperannuationDeductionAfterTaxLine>(employeePaymentEvents.Where(e => e.CardId == cardId), superannuationPayrollCategoryId);
        }

        public ISAPIPayLiabilityEventSuperannuationDeductionBeforeTaxLine GetNewSuperannuationDeductionBeforeTaxLine(IEnumerable<IEmployeePaymentEvent> employeePaymentEvents, int superannuationPayrollCategoryId, int cardId)
        {
            return NewLine<PayLiabilityEventSuperannuationDeductionBeforeTaxLine, EmployeePaymentEventSuperannuationDeductionBeforeTaxLine>(employeePaymentEvents.Where(e => e.CardId == cardId), superannuationPayrollCategoryId);
        }

        public ISAPIPayLiabilityEventSuperannuationExpenseLine GetNewSuperannuationExpenseLine(IEnumerable<IEmployeePaymentEvent> employeePaymentEvents, int superannuationPayrollCategoryId, int cardId)
        {
            return NewLine<PayLiabilityEventSuperannuationExpenseLine, EmployeePaymentEventSuperannuationExpenseLine>(employeePaymentEvents.Where(e => e.CardId == cardId), superannuationPayrollCategoryId);
        }

        public ISAPIPayLiabilityEventTaxLine GetNewTaxLine(IEnumerable<IEmployeePaymentEvent> employeePaymentEvents, int taxPayrollCategoryId)
        {
            return NewLine<PayLiabilityEventTaxLine, EmployeePaymentEventTaxLine>(employeePaymentEvents, taxPayrollCategoryId);
        }

        public bool HasEventsReferenceEmployeePaymentEventId(IUnitOfWork uow, int employeePaymentEventId)
        {
            // Looks only at detail rows, so a pay counts as referenced once any stored detail
            // names it.
            return ((HuxleyDataContext)uow).GetTable<PayLiabilityDetails>().Any(d => d.EmployeePaymentEventId == employeePaymentEventId);
        }

        public void RemoveReversalReferenceToEvent(IUnitOfWork uow, int eventId)
        {
            // Each tracked event that reverses the given one loses its link. The given event is
            // not changed.
            foreach (var evt in Table(uow).Where(e => e.ReversedPayLiabilityEventId == eventId).ToList())
            {
                evt.ReversedPayLiabilityEventId = null;
            }
        }
    }
}
