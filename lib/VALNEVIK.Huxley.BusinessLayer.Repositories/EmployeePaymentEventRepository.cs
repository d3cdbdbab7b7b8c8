/*
 * Stores employee pays, each read together with its lines, the lines' job allocations, its
 * allocations and its time allocation data. A pay can be built from a payment template, whose
 * lines are copied into event lines of the matching kind. Inserting a pay numbers its lines and
 * submits the unit of work at once. The other methods clear links to a pay, mark job expense
 * allocations as reimbursed, and answer whether any pay or pay line refers to an employee, a
 * payroll category, a timesheet entry, a job, a category or a cheque number.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The employee pays: a pay is read with its lines (and their job allocations), its allocations and its time
    /// allocation data.
    /// </summary>
    public class EmployeePaymentEventRepository : BusinessEventRepositoryBase<EmployeePaymentEvent, ISAPIEmployeePaymentEvent>, IEmployeePaymentEventRepository
    {
        /// <summary>
        /// Each read of whole pays goes through here, so the parts arrive with the pay. The job
        /// allocations under the lines are reached by a string path rather than a lambda.
        /// </summary>
        private static IQueryable<EmployeePaymentEvent> WithParts(IDataSession ds)
        {
            return Table(ds)
                .Include(e => e.EventLines).Include("EventLines.JobAllocations")
                .Include(e => e.Allocations)
                .Include(e => e.TimeAllocations);
        }

        public override ISAPIEmployeePaymentEvent GetItemById(IUnitOfWork uow, int id)
        {
            // Returns null when no pay has the id. Only a found pay is marked loaded, which the
            // null-conditional call ensures.
            var item = WithParts(uow).FirstOrDefault(e => e.RecordID == id);
            item?.MarkLoaded();
            return item;
        }

        /// <summary>
        /// Numbers the lines in their order and saves the pay at once: what follows its insert (the pay event of a
        /// reversal) names it by its id.
        /// </summary>
        public override void Insert(IUnitOfWork uow, ISAPIEmployeePaymentEvent item)
        {
            // The cast needs the concrete EmployeePaymentEvent, such as one made by GetNewItem;
            // any other implementation throws InvalidCastException.
            var pay = (EmployeePaymentEvent)item;
            for (var i = 0; i < pay.EventLines.Count; i++)
            {
                pay.EventLines[i].LineNumber = i;
            }
            base.Insert(uow, item);
            uow.SubmitChanges();
        }

        public override IQueryable<ISAPIEmployeePaymentEvent> GetAllItemsE(IUnitOfWork uow)
        {
            // Returns a query with the parts included, which callers can still filter before it
            // runs.
            return WithParts(uow);
        }

        /// <summary>A new pay with the template's employee, memo, lines and time allocation data.</summary>
        public ISAPIEmployeePaymentEvent GetNewItem(IEmployeePaymentTemplate employeePaymentTemplate)
        {
            // Casts to the concrete template to reach its lines and time allocations; any other
            // implementation throws.
            var template = (EmployeePaymentTemplate)employeePaymentTemplate;
            var item = new EmployeePaymentEvent { CardId = template.EmployeeId, Memo = template.Memo };
            // Template lines are taken in their own LineNumber order but renumbered from 0 by
            // position in the pay. Template numbers 3, 7 and 9 become 0, 1 and 2.
            foreach (var templateLine in template.TemplateLines.OrderBy(l => l.LineNumber))
            {
                // NewLineLike picks the event line class that matches the template line's class.
                // The fields copied below then depend on what both lines are.
                var line = NewLineLike(templateLine);
                line.PayrollCategoryId = templateLine.PayrollCategoryId;
                line.LineNumber = item.EventLines.Count;
                // Runs only when both the template line and the new line are financial. Each job
                // allocation is copied as a new record holding only the job and the amount.
                if (templateLine is EmployeePaymentTemplateFinancialLine templateFinancial && line is EmployeePaymentEventFinancialLine financial)
                {
                    financial.AccountId = templateFinancial.AccountId;
                    financial.AmountValue = templateFinancial.AmountValue;
                    financial.JobAllocations = templateFinancial.JobAllocations
                        .Select(a => new EmployeePaymentEventFinancialLineJobAllocation { JobId = a.JobId, AmountValue = a.AmountValue }).ToList();
                }
                // Hours and the start and end dates are copied only when both lines are
                // financial-and-hourly kinds.
                if (templateLine is EmployeePaymentTemplateFinancialAndHourlyLine templateHourly && line is EmployeePaymentEventFinancialAndHourlyLine hourly)
                {
                    hourly.Hours = templateHourly.Hours;
                    hourly.StartDate = templateHourly.StartDate;
                    hourly.EndDate = templateHourly.EndDate;
                }
                // Four line kinds each have one more field to copy; other kinds need nothing more.
                // The casts rely on NewLineLike having created the matching event class.
                switch (templateLine)
                {
                    case EmployeePaymentTemplateHourlyWagesLine wages:
                        ((EmployeePaymentEventHourlyWagesLine)line).EntitlementPayrollCategoryId = wages.EntitlementPayrollCategoryId;
                        break;
                    case EmployeePaymentTemplateEntitlementLine entitlement:
                        ((EmployeePaymentEventEntitlementLine)line).Hours = entitlement.Hours;
                        break;
                    case EmployeePaymentTemplateExpenseLine expense:
                        ((EmployeePaymentEventExpenseLine)line).ExpenseAccountId = expense.ExpenseAccountId;
                        break;
                    case EmployeePaymentTemplateSuperannuationExpenseLine super:
                        ((EmployeePaymentEventSuperannuationExpenseLine)line).ExpenseAccountId = super.ExpenseAccountId;
                        break;
                }
                item.EventLines.Add(line);
            }
            // Time allocations are copied as new records with the timesheet, the activity slip and
            // the hours paid; the template's own records are not reused.
            item.TimeAllocations = template.TimeAllocations
                .Select(a => new PayRunTimeAllocationData { TimeSheetId = a.TimeSheetId, ActivitySlipId = a.ActivitySlipId, HoursPaid = a.HoursPaid }).ToList();
            return item;
        }

        /// <summary>
        /// The switch arms are tested from top to bottom and the first matching type wins, so a
        /// derived class listed below its base class would never be reached.
        /// </summary>
        private static EmployeePaymentEventLineBase NewLineLike(EmployeePaymentTemplateLineBase templateLine)
        {
            switch (templateLine)
            {
                case EmployeePaymentTemplateHourlyWagesLine _: return new EmployeePaymentEventHourlyWagesLine();
                case EmployeePaymentTemplateLine _: return new EmployeePaymentEventLine();
                case EmployeePaymentTemplateEntitlementLine _: return new EmployeePaymentEventEntitlementLine();
                case EmployeePaymentTemplateTaxLine _: return new EmployeePaymentEventTaxLine();
                case EmployeePaymentTemplateDeductionLine _: return new EmployeePaymentEventDeductionLine();
                case EmployeePaymentTemplateExpenseLine _: return new EmployeePaymentEventExpenseLine();
                case EmployeePaymentTemplateSuperannuationDeductionAfterTaxLine _: return new EmployeePaymentEventSuperannuationDeductionAfterTaxLine();
                case EmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine _: return new EmployeePaymentEventSuperannuationDeductionBeforeTaxLine();
                case EmployeePaymentTemplateSuperannuationExpenseLine _: return new EmployeePaymentEventSuperannuationExpenseLine();
                // A template line of any other class stops the build with an ArgumentException
                // that names the class.
                default: throw new System.ArgumentException("Unknown template line " + templateLine.GetType().Name);
            }
        }

        /// <summary>
        /// Each of these factories returns a new, empty line of one kind; the caller fills it in
        /// and adds it to a pay.
        /// </summary>
        public IEmployeePaymentEventLine GetNewLine() => new EmployeePaymentEventLine();

        public IEmployeePaymentEventTaxLine GetNewTaxLine() => new EmployeePaymentEventTaxLine();

        public IEmployeePaymentEventEntitlementLine GetNewEntitlementLine() => new EmployeePaymentEventEntitlementLine();

        public IEmployeePaymentEventDeductionLine GetNewDeductionLine() => new EmployeePaymentEventDeductionLine();

        public IEmployeePaymentEventExpenseLine GetNewExpenseLine() => new EmployeePaymentEventExpenseLine();

        public IEmployeePaymentEventHourlyWagesLine GetNewHourlyWagesLine() => new EmployeePaymentEventHourlyWagesLine();

        public IEmployeePaymentEventSuperannuationDeductionAfterTaxLine GetNewSuperannuationDeductionAfterTaxLine() => new EmployeePaymentEventSuperannuationDeductionAfterTaxLine();

        public IEmployeePaymentEventSuperannuationDeductionBeforeTaxLine GetNewSuperannuationDeductionBeforeTaxLine() => new EmployeePaymentEventSuperannuationDeductionBeforeTaxLine();

        public IEmployeePaymentEventSuperannuationExpenseLine GetNewSuperannuationExpenseLine() => new EmployeePaymentEventSuperannuationExpenseLine();

        /// <summary>
        /// Builds an allocation holding only the job and the amount; its reimbursed flag is left
        /// unset.
        /// </summary>
        public IEmployeePaymentEventFinancialLineJobAllocation GetNewEmployeePaymentEventLineJobAllocation(int jobId, decimal amount)
        {
            return new EmployeePaymentEventFinancialLineJobAllocation { JobId = jobId, AmountValue = amount };
        }

        /// <summary>
        /// Either id may be null, and the hours paid are stored as given.
        /// </summary>
        public IPayRunTimeAllocationData GetNewPayRunTimeAllocationData(int? timesheetId, int? activitySlipId, decimal hoursPaid)
        {
            return new PayRunTimeAllocationData { TimeSheetId = timesheetId, ActivitySlipId = activitySlipId, HoursPaid = hoursPaid };
        }

        public ISAPIEmployeePaymentEventAllocation GetNewEmployeePaymentEventAllocation()
        {
            return new EmployeePaymentEventAllocation();
        }

        /// <summary>
        /// The banking details are passed through BankingDetails.From and not stored as the object
        /// that was passed in.
        /// </summary>
        public ISAPIEmployeePaymentEventAllocation GetNewEmployeePaymentEventAllocation(decimal amount, AllocationType allocationType, IBankingDetails bankingDetails)
        {
            return new EmployeePaymentEventAllocation
            {
                AllocationAmount = amount,
                AllocationType = allocationType,
                BankingDetailsItem = BankingDetails.From(bankingDetails)
            };
        }

        public void RemoveAssociatedPayEvent(IUnitOfWork uow, int eventId)
        {
            // Marks every pay event row that points at the pay for deletion when the unit of work
            // submits.
            var payEvents = ((HuxleyDataContext)uow).GetTable<EmployeePayEvent>();
            // ToList reads all the rows before any deletion is queued, so the query is not being
            // enumerated while rows are marked.
            foreach (var payEvent in payEvents.Where(p => p.EmployeePaymentEventId == eventId).ToList())
            {
                payEvents.DeleteOnSubmit(payEvent);
            }
        }

        public void RemoveReversalReferenceToEvent(IUnitOfWork uow, int eventId)
        {
            // Each pay that records this pay as the one it reversed loses that link; the pay
            // itself is not touched.
            foreach (var evt in Table(uow).Where(e => e.ReversedEmployeePaymentEventId == eventId).ToList())
            {
                evt.ReversedEmployeePaymentEventId = null;
            }
        }

        public void RemoveTimeSheetEntryTransactionReferenceToEvent(IUnitOfWork uow, int eventId)
        {
            // A missing id is ignored rather than treated as an error.
            var evt = Table(uow).FirstOrDefault(e => e.RecordID == eventId);
            if (evt != null)
            {
                evt.TimeSheetEntryTransactionId = null;
            }
        }

        public void RemoveActivitySlipTransactionReferenceToEvent(IUnitOfWork uow, int eventId)
        {
            // Same pattern as above, for the activity slip transaction link.
            var evt = Table(uow).FirstOrDefault(e => e.RecordID == eventId);
            if (evt != null)
            {
                evt.ActivitySlipTransactionId = null;
            }
        }

        public void RemoveEmployeePaymentEventTimeAllocationForReversal(IUnitOfWork uow, int eventId)
        {
            // Queues deletion of every time allocation row of the pay. After submit,
            // HasReferenceToTimeSheetEntry no longer counts those rows.
            var allocations = ((HuxleyDataContext)uow).GetTable<PayRunTimeAllocationData>();
            foreach (var allocation in allocations.Where(a => a.EmployeePaymentEventID == eventId).ToList())
            {
                allocations.DeleteOnSubmit(allocation);
            }
        }

        /// <summary>
        /// Asks whether any line of the one class TLine uses the payroll category, by querying that
        /// class's table directly rather than through pays.
        /// </summary>
        private static bool HasLine<TLine>(IDataSession session, int payrollCategoryId) where TLine : EmployeePaymentEventLineBase
        {
            return ((HuxleyDataContext)session).GetTable<TLine>().Any(l => l.PayrollCategoryId == payrollCategoryId);
        }

        public bool HasReferenceToEmployee(IDataSession session, int cardId) => Table(session).Any(e => e.CardId == cardId);

        public bool HasReferenceToDeductionPayrollCategory(IDataSession session, int deductionPayrollCategoryId) => HasLine<EmployeePaymentEventDeductionLine>(session, deductionPayrollCategoryId);

        public bool HasReferenceToEntitlementPayrollCategory(IDataSession session, int entitlementPayrollCategoryId)
        {
            // An entitlement category is in use when an entitlement line has it as its category,
            // or when an hourly wages line names it as its entitlement category.
            return HasLine<EmployeePaymentEventEntitlementLine>(session, entitlementPayrollCategoryId)
                || ((HuxleyDataContext)session).GetTable<EmployeePaymentEventHourlyWagesLine>().Any(l => l.EntitlementPayrollCategoryId == entitlementPayrollCategoryId);
        }

        public bool HasReferenceToExpensePayrollCategory(IDataSession session, int expensePayrollCategoryId) => HasLine<EmployeePaymentEventExpenseLine>(session, expensePayrollCategoryId);

        public bool HasReferenceToHourlyPayrollCategory(IDataSession session, int hourlyPayrollCategoryId) => HasLine<EmployeePaymentEventHourlyWagesLine>(session, hourlyPayrollCategoryId);

        /// <summary>
        /// Salary categories are matched only against the plain EmployeePaymentEventLine table.
        /// </summary>
        public bool HasReferenceToSalaryPayrollCategory(IDataSession session, int salaryPayrollCategoryId) => HasLine<EmployeePaymentEventLine>(session, salaryPayrollCategoryId);

        public bool HasReferenceToSuperannuationPayrollCategory(IDataSession session, int superannuationPayrollCategoryId)
        {
            // Any of the three superannuation line kinds counts, and the checks stop at the first
            // match.
            return HasLine<EmployeePaymentEventSuperannuationExpenseLine>(session, superannuationPayrollCategoryId)
                || HasLine<EmployeePaymentEventSuperannuationDeductionBeforeTaxLine>(session, superannuationPayrollCategoryId)
                || HasLine<EmployeePaymentEventSuperannuationDeductionAfterTaxLine>(session, superannuationPayrollCategoryId);
        }

        public bool HasReferenceToTimeSheetEntry(IDataSession session, int timeSheetEntryId)
        {
            // Allocation rows without a pay id are ignored, so only rows tied to a pay count.
            return ((HuxleyDataContext)session).GetTable<PayRunTimeAllocationData>().Any(a => a.EmployeePaymentEventID != null && a.TimeSheetId == timeSheetEntryId);
        }

        public bool HasReferenceToCategoryId(IUnitOfWork uow, int categoryId) => Table(uow).Any(e => e.CategoryId == categoryId);

        public bool HasReferenceToJob(IDataSession session, int jobId)
        {
            // Any job allocation that names the job counts.
            return ((HuxleyDataContext)session).GetTable<EmployeePaymentEventFinancialLineJobAllocation>().Any(a => a.JobId == jobId);
        }

        /// <summary>Whether another pay from the account already has the cheque number.</summary>
        public bool HasReferenceToChequeNumber(IUnitOfWork uow, string chequeNumber, int eventId, int accountId)
        {
            // The pay with eventId is excluded, so a pay saved again under its own number passes.
            // The number is compared with EventId and only among pays from the same account.
            return Table(uow).Any(e => e.EventId == chequeNumber && e.AccountId == accountId && e.RecordID != eventId);
        }

        public void UpdateDocumentActionPerformed(IUnitOfWork uow, IEnumerable<int> eventIds, DocumentAction documentActionPerformed)
        {
            // Copies the ids once so the query's Contains checks a fixed list. Ids with no pay are
            // skipped.
            var ids = eventIds.ToList();
            foreach (var evt in Table(uow).Where(e => ids.Contains(e.RecordID)).ToList())
            {
                evt.DocumentActionPerformed = documentActionPerformed;
            }
        }

        public void ReimburseExpenses(IUnitOfWork uow, int eventId, int lineId, int jobId)
        {
            SetReimbursed(uow, eventId, lineId, jobId, true);
        }

        public void UnReimburseExpenses(IUnitOfWork uow, int eventId, int lineId, int jobId)
        {
            SetReimbursed(uow, eventId, lineId, jobId, false);
        }

        /// <summary>Marks the job's part of the pay's expense line as charged to the job (or not).</summary>
        private static void SetReimbursed(IUnitOfWork uow, int eventId, int lineId, int jobId, bool isReimbursed)
        {
            var context = (HuxleyDataContext)uow;
            // The line must have the id and also belong to the given pay. Its job allocations are
            // loaded with it.
            var line = context.GetTable<EmployeePaymentEventFinancialLine>().Include(l => l.JobAllocations)
                .FirstOrDefault(l => l.RecordID == lineId && l.EmployeePaymentEventID == eventId);
            if (line == null)
            {
                // When no line matches, there is nothing to mark and no error is raised.
                return;
            }
            // Every allocation of the job on that line is set, if there are several. When none
            // match, nothing changes.
            foreach (var allocation in line.JobAllocations.Where(a => a.JobId == jobId))
            {
                allocation.IsReimbursed = isReimbursed;
            }
        }

        public bool HasEvents(IUnitOfWork uow) => Table(uow).Any();

        public IEnumerable<ISAPIEmployeePaymentEvent> GetEmployeePaymentByJobId(IDataSession session, int jobId)
        {
            // Works in two steps: it first collects the ids of financial lines that have an
            // allocation to the job.
            var lineIds = ((HuxleyDataContext)session).GetTable<EmployeePaymentEventFinancialLineJobAllocation>()
                .Where(a => a.JobId == jobId).Select(a => a.FinancialLineId).ToList();
            // It then reads, with their parts, the pays that hold any of those lines.
            return WithParts(session).Where(e => e.EventLines.Any(l => lineIds.Contains(l.RecordID))).ToList();
        }
    }
}
