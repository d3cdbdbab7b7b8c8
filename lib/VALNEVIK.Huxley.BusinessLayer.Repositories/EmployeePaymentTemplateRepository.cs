/*
 * Reads and saves pay templates together with their lines, each line's job allocations, their
 * allocations and their time allocations. It also answers whether any template still refers to a
 * given employee, payroll category, job, timesheet or activity slip. Every method that returns
 * templates builds on WithParts, so callers get templates with those parts loaded. Inserting
 * numbers the lines first. Switching the active templates reads whole pay runs, sets IsActive on
 * each of their templates and submits the change itself. The GetNew methods only construct objects
 * that are not yet attached to any context.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// EmployeePaymentTemplate: a template is read with its lines (and their job allocations), its allocations
    /// and its time allocation data.
    /// </summary>
    public class EmployeePaymentTemplateRepository : RepositoryBase<EmployeePaymentTemplate, ISAPIEmployeePaymentTemplate>, IEmployeePaymentTemplateRepository
    {
        /// <summary>
        /// The string path also loads each line's JobAllocations on top of the lines themselves;
        /// without an include, that collection would not be loaded with the query.
        /// </summary>
        private static IQueryable<EmployeePaymentTemplate> WithParts(IDataSession ds)
        {
            return Table(ds)
                .Include(t => t.TemplateLines).Include("TemplateLines.JobAllocations")
                .Include(t => t.Allocations)
                .Include(t => t.TimeAllocations);
        }

        /// <summary>
        /// Returns null when no template has the id; otherwise the template comes back with all the
        /// parts from WithParts.
        /// </summary>
        public override ISAPIEmployeePaymentTemplate GetItemById(IUnitOfWork uow, int id)
        {
            return WithParts(uow).FirstOrDefault(t => t.RecordID == id);
        }

        /// <summary>Numbers the lines in their order.</summary>
        public override void Insert(IUnitOfWork uow, ISAPIEmployeePaymentTemplate item)
        {
            var template = (EmployeePaymentTemplate)item;
            // Each line gets its zero-based list position as LineNumber, overwriting any number
            // already set: three lines come out as 0, 1 and 2, in list order.
            for (var i = 0; i < template.TemplateLines.Count; i++)
            {
                template.TemplateLines[i].LineNumber = i;
            }
            // Numbering is done before the base insert so that the numbers are written with the
            // template.
            base.Insert(uow, item);
        }

        /// <summary>
        /// The query is returned without running, so callers can filter or page it and the includes
        /// still apply when it executes.
        /// </summary>
        public override IQueryable<ISAPIEmployeePaymentTemplate> GetAllItemsE(IUnitOfWork uow)
        {
            return WithParts(uow);
        }

        public IEnumerable<IEmployeePaymentTemplate> GetEmployeePaymentTemplatesByPayRun(IUnitOfWork uow, int payRunId)
        {
            return WithParts(uow).Where(t => t.PayRunId == payRunId).ToList();
        }

        /// <summary>
        /// The templates given become the active ones of their pay runs; the other templates of those pay runs
        /// become inactive.
        /// </summary>
        public void UpdateActiveEmployeePaymentTemplates(IUnitOfWork uow, int[] activeTemplateIds)
        {
            // Finds the pay runs of the given templates; ids that match no template add no pay
            // run, and an empty array leaves every template as it was. Example: if template 5
            // belongs to pay run 2, which also holds templates 6 and 7, passing {5} sets 5 active
            // and 6 and 7 inactive, while templates of other pay runs are not touched.
            var payRunIds = Table(uow).Where(t => activeTemplateIds.Contains(t.RecordID)).Select(t => t.PayRunId).Distinct().ToList();
            foreach (var template in Table(uow).Where(t => payRunIds.Contains(t.PayRunId)).ToList())
            {
                // A listed template is set active and every other template of those pay runs
                // inactive, so passing two templates of one pay run makes both active.
                template.IsActive = activeTemplateIds.Contains(template.RecordID);
            }
            // The flags are saved here through SubmitChanges, so the caller does not have to
            // submit them.
            uow.SubmitChanges();
        }

        /// <summary>
        /// Each GetNew factory returns a fresh, unsaved object of the matching line type with
        /// default values.
        /// </summary>
        public IEmployeePaymentTemplateLine GetNewLine() => new EmployeePaymentTemplateLine();

        public IEmployeePaymentTemplateTaxLine GetNewTaxLine() => new EmployeePaymentTemplateTaxLine();

        public IEmployeePaymentTemplateEntitlementLine GetNewEntitlementLine() => new EmployeePaymentTemplateEntitlementLine();

        public IEmployeePaymentTemplateDeductionLine GetNewDeductionLine() => new EmployeePaymentTemplateDeductionLine();

        public IEmployeePaymentTemplateExpenseLine GetNewExpenseLine() => new EmployeePaymentTemplateExpenseLine();

        public IEmployeePaymentTemplateHourlyWagesLine GetNewHourlyWagesLine() => new EmployeePaymentTemplateHourlyWagesLine();

        public IEmployeePaymentTemplateSuperannuationDeductionAfterTaxLine GetNewSuperannuationDeductionAfterTaxLine() => new EmployeePaymentTemplateSuperannuationDeductionAfterTaxLine();

        public IEmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine GetNewSuperannuationDeductionBeforeTaxLine() => new EmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine();

        public IEmployeePaymentTemplateSuperannuationExpenseLine GetNewSuperannuationExpenseLine() => new EmployeePaymentTemplateSuperannuationExpenseLine();

        public IEmployeePaymentTemplateFinancialLineJobAllocation GetNewEmployeePaymentTemplateLineJobAllocation(int jobId, decimal amount)
        {
            return new EmployeePaymentTemplateFinancialLineJobAllocation { JobId = jobId, AmountValue = amount };
        }

        /// <summary>
        /// Both source ids are nullable, so an allocation can name a timesheet, an activity slip,
        /// both or neither, together with the hours paid.
        /// </summary>
        public IPayRunTimeAllocationData GetNewPayRunTimeAllocationData(int? timesheetId, int? activitySlipId, decimal hoursPaid)
        {
            return new PayRunTimeAllocationData { TimeSheetId = timesheetId, ActivitySlipId = activitySlipId, HoursPaid = hoursPaid };
        }

        public IEmployeePaymentTemplateAllocation GetNewEmployeePaymentTemplateAllocation()
        {
            return new EmployeePaymentTemplateAllocation();
        }

        /// <summary>
        /// The given banking details are turned into the entity's own type through
        /// BankingDetails.From before being stored on the allocation.
        /// </summary>
        public IEmployeePaymentTemplateAllocation GetNewEmployeePaymentTemplateAllocation(decimal amount, AllocationType allocationType, IBankingDetails bankingDetails)
        {
            return new EmployeePaymentTemplateAllocation
            {
                AllocationAmount = amount,
                AllocationType = allocationType,
                BankingDetailsItem = BankingDetails.From(bankingDetails)
            };
        }

        public IEnumerable<IEmployeePaymentTemplate> GetEmployeePaymentTemplatesByTimesheetIds(IUnitOfWork uow, IEnumerable<int> timesheetIds)
        {
            // TimeSheetId is nullable, so the ids are lifted to int? for the Contains in the
            // query. Allocations with no timesheet never match, and an empty list returns no
            // templates.
            var ids = timesheetIds.Cast<int?>().ToList();
            return WithParts(uow).Where(t => t.TimeAllocations.Any(a => ids.Contains(a.TimeSheetId))).ToList();
        }

        public IEnumerable<IEmployeePaymentTemplate> GetEmployeePaymentTemplatesByActivitySlipIds(IUnitOfWork uow, IEnumerable<int> activitySlipIds)
        {
            var ids = activitySlipIds.Cast<int?>().ToList();
            return WithParts(uow).Where(t => t.TimeAllocations.Any(a => ids.Contains(a.ActivitySlipId))).ToList();
        }

        /// <summary>
        /// Queries only the table of the one line type TLine, so each kind of line needs its own
        /// call.
        /// </summary>
        private static bool HasLine<TLine>(IDataSession session, int payrollCategoryId) where TLine : EmployeePaymentTemplateLineBase
        {
            return ((VALNEVIK.Huxley.DataAccessLayer.HuxleyDataContext)session).GetTable<TLine>().Any(l => l.PayrollCategoryId == payrollCategoryId);
        }

        /// <summary>
        /// The card id is compared with the template's EmployeeId.
        /// </summary>
        public bool HasReferenceToEmployee(IDataSession session, int cardId) => Table(session).Any(t => t.EmployeeId == cardId);

        public bool HasReferenceToDeductionPayrollCategory(IDataSession session, int deductionPayrollCategoryId) => HasLine<EmployeePaymentTemplateDeductionLine>(session, deductionPayrollCategoryId);

        public bool HasReferenceToEntitlementPayrollCategory(IDataSession session, int entitlementPayrollCategoryId)
        {
            // An entitlement category counts as used when an entitlement line names it, or when an
            // hourly wages line carries it as its EntitlementPayrollCategoryId.
            return HasLine<EmployeePaymentTemplateEntitlementLine>(session, entitlementPayrollCategoryId)
                || ((VALNEVIK.Huxley.DataAccessLayer.HuxleyDataContext)session).GetTable<EmployeePaymentTemplateHourlyWagesLine>().Any(l => l.EntitlementPayrollCategoryId == entitlementPayrollCategoryId);
        }

        public bool HasReferenceToExpensePayrollCategory(IDataSession session, int expensePayrollCategoryId) => HasLine<EmployeePaymentTemplateExpenseLine>(session, expensePayrollCategoryId);

        public bool HasReferenceToHourlyPayrollCategory(IDataSession session, int hourlyPayrollCategoryId) => HasLine<EmployeePaymentTemplateHourlyWagesLine>(session, hourlyPayrollCategoryId);

        public bool HasReferenceToSalaryPayrollCategory(IDataSession session, int salaryPayrollCategoryId) => HasLine<EmployeePaymentTemplateLine>(session, salaryPayrollCategoryId);

        public bool HasReferenceToSuperannuationPayrollCategory(IDataSession session, int superannuationPayrollCategoryId)
        {
            // A reference from any of the three superannuation line types is enough; the checks
            // stop at the first one that finds a line.
            return HasLine<EmployeePaymentTemplateSuperannuationExpenseLine>(session, superannuationPayrollCategoryId)
                || HasLine<EmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine>(session, superannuationPayrollCategoryId)
                || HasLine<EmployeePaymentTemplateSuperannuationDeductionAfterTaxLine>(session, superannuationPayrollCategoryId);
        }

        public bool HasReferenceToTaxPayrollCategory(IDataSession session, int taxPayrollCategoryId) => HasLine<EmployeePaymentTemplateTaxLine>(session, taxPayrollCategoryId);

        public bool HasReferenceToTimeSheetEntry(IDataSession session, int timeSheetEntryId) => Table(session).Any(t => t.TimeAllocations.Any(a => a.TimeSheetId == timeSheetEntryId));

        public bool HasReferenceToJob(IDataSession session, int jobId)
        {
            // Jobs are referred to only through the job allocations of financial lines, so that
            // table is queried directly.
            return ((VALNEVIK.Huxley.DataAccessLayer.HuxleyDataContext)session).GetTable<EmployeePaymentTemplateFinancialLineJobAllocation>().Any(a => a.JobId == jobId);
        }

        /// <summary>Templates carry no category: the employee's category goes to the pay when it is recorded.</summary>
        public bool HasReferenceToCategoryId(IUnitOfWork uow, int categoryId) => false;

        public bool HasReferenceToActivitySlip(IDataSession session, int activitySlipId) => Table(session).Any(t => t.TimeAllocations.Any(a => a.ActivitySlipId == activitySlipId));
    }
}
