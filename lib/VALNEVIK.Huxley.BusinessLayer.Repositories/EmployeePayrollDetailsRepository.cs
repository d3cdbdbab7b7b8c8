/*
 * Reads and saves employees' payroll details, always with their standard pay lines and entitlement
 * accruals loaded through Details. It answers which details or employees use a given payroll
 * category, classification, fund, category, account, job or tax table. Update first deletes stored
 * lines and accruals that are missing from the in-memory collections, then updates the details and
 * saves both collections. Line kinds are told apart by subtype: HasLine and WithLine filter by
 * category id in the database, then test the subtype in memory with a delegate, and the per-kind
 * lookups are thin wrappers over them. The remaining methods build new lines and accruals, read
 * pay history from the register table and check flags on wages categories.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums.Payroll;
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
    /// The payroll details of the employees, read with their standard pay lines and entitlement accruals. An
    /// update saves the lines and accruals as they now are: those taken off are deleted, the others saved.
    /// </summary>
    public class EmployeePayrollDetailsRepository : RepositoryBase<EmployeePayrollDetails, ISAPIEmployeePayrollDetails>, IEmployeePayrollDetailsRepository
    {
        /// <summary>
        /// Returns the query without running it, with lines and accruals included.
        /// </summary>
        public override IQueryable<ISAPIEmployeePayrollDetails> GetAllItemsE(IUnitOfWork uow)
        {
            return Details(uow);
        }

        public override IEnumerable<ISAPIEmployeePayrollDetails> GetMultipleItemsById(IUnitOfWork uow, IEnumerable<int> ids)
        {
            // The ids are materialized once so the query gets a fixed list; an empty list returns
            // no details.
            var list = ids.ToList();
            return Details(uow).Where(e => list.Contains(e.RecordID)).ToList();
        }

        public ISAPIEmployeePayrollDetails FetchRecordGivenUid(IDataSession ds, Guid uid)
        {
            return Details((IUnitOfWork)ds).FirstOrDefault(e => e.UID == uid);
        }

        public override ISAPIEmployeePayrollDetails GetItemById(IUnitOfWork uow, int id)
        {
            return Details(uow).FirstOrDefault(e => e.RecordID == id);
        }

        /// <summary>
        /// When attachToContext is false, the record is read with AsNoTracking. The context does
        /// not track it, so changes made to it are not picked up on save unless it is attached
        /// later.
        /// </summary>
        public override ISAPIEmployeePayrollDetails GetItemById(IUnitOfWork uow, bool attachToContext, int id)
        {
            return attachToContext ? GetItemById(uow, id) : Details(uow).AsNoTracking().FirstOrDefault(e => e.RecordID == id);
        }

        public override void Update(IUnitOfWork uow, ISAPIEmployeePayrollDetails item)
        {
            // RecordID 0 marks a line that has not been saved yet, so kept holds only the ids of
            // stored lines still in the collection.
            var details = (EmployeePayrollDetails)item;
            var kept = details.Lines.Select(l => l.RecordID).Where(id => id != 0).ToList();
            var context = (HuxleyDataContext)uow;
            foreach (var removed in context.GetTable<EmployeePayrollDetailsLineBase>().Where(l => l.EmployeePayrollDetailsId == details.RecordID && !kept.Contains(l.RecordID)).ToList())
            {
                context.Remove(removed);
            }
            // Accruals follow the same rule against their own table.
            var keptAccruals = details.Accruals.Select(a => a.RecordID).Where(id => id != 0).ToList();
            foreach (var removed in context.GetTable<EmployeePayrollDetailsEntitlementAccrual>().Where(a => a.EmployeePayrollDetailsId == details.RecordID && !keptAccruals.Contains(a.RecordID)).ToList())
            {
                context.Remove(removed);
            }
            // The deletions are marked before the details and their children are saved, and the
            // queries above saw only rows already stored.
            base.Update(uow, item);
            SaveLines(uow, details.Lines);
            SaveLines(uow, details.Accruals);
        }

        /// <summary>
        /// Each GetNew factory returns a new, unsaved line of the matching subtype with default
        /// values.
        /// </summary>
        public IEmployeePayrollDetailsLine GetNewSalaryLine() => new EmployeePayrollDetailsLine();

        public IEmployeePayrollDetailsHourlyWagesLine GetNewHourlyLine() => new EmployeePayrollDetailsHourlyWagesLine();

        public IEmployeePayrollDetailsTaxLine GetNewTaxLine() => new EmployeePayrollDetailsTaxLine();

        public IEmployeePayrollDetailsDeductionLine GetNewDeductionLine() => new EmployeePayrollDetailsDeductionLine();

        public IEmployeePayrollDetailsEntitlementLine GetNewEntitlementLine() => new EmployeePayrollDetailsEntitlementLine();

        public IEmployeePayrollDetailsExpenseLine GetNewExpenseLine() => new EmployeePayrollDetailsExpensesLine();

        public IEmployeePayrollDetailsUserDefinedDeductionLine GetNewUserDefinedDeductionLine() => new EmployeePayrollDetailsUserDefinedDeductionLine();

        public IEmployeePayrollDetailsUserDefinedEntitlementLine GetNewUserDefinedEntitlementLine() => new EmployeePayrollDetailsUserDefinedEntitlementLine();

        public IEmployeePayrollDetailsSuperannuationDeductionAfterTaxLine GetNewSuperannuationDeductionAfterTaxLine() => new EmployeePayrollDetailsSuperannuationDeductionAfterTaxLine();

        public IEmployeePayrollDetailsSuperannuationDeductionBeforeTaxLine GetNewSuperannuationDeductionBeforeTaxLine() => new EmployeePayrollDetailsSuperannuationDeductionBeforeTaxLine();

        public IEmployeePayrollDetailsSuperannuationExpenseLine GetNewSuperannuationExpenseLine() => new EmployeePayrollDetailsSuperannuationExpenseLine();

        public IEmployeePayrollDetailsUserDefinedSuperannuationDeductionAfterTaxLine GetNewUserDefinedSuperannuationDeductionAfterTaxLine() => new EmployeePayrollDetailsUserDefinedSuperannuationDeductionAfterTaxLine();

        public IEmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxLine GetNewUserDefinedSuperannuationDeductionBeforeTaxLine() => new EmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxLine();

        public IEmployeePayrollDetailsUserDefinedSuperannuationExpenseLine GetNewUserDefinedSuperannuationExpenseLine() => new EmployeePayrollDetailsUserDefinedSuperannuationExpenseLine();

        public IEmployeePayrollDetailsEntitlementAccrual GetNewEntitlementAccrual(int entitlementPayrollCategoryId, int payrollYear)
        {
            return new EmployeePayrollDetailsEntitlementAccrual { EntitlementPayrollCategoryId = entitlementPayrollCategoryId, PayrollYear = payrollYear };
        }

        /// <summary>
        /// Returns the first details record of the employee, or null when the employee has none.
        /// </summary>
        public ISAPIEmployeePayrollDetails GetEmployeePayrollDetailsByEmployee(IDataSession ds, int employeeId)
        {
            return Details(ds).FirstOrDefault(e => e.EmployeeId == employeeId);
        }

        /// <summary>
        /// A wages category is referenced by salary lines and hourly wages lines.
        /// </summary>
        public bool HasReferenceToWagesPayrollCategory(IDataSession ds, int wagesPayrollCategoryId)
        {
            return HasLine(ds, wagesPayrollCategoryId, l => l is EmployeePayrollDetailsLine || l is EmployeePayrollDetailsHourlyWagesLine);
        }

        public bool HasReferenceToDeductionPayrollCategory(IDataSession ds, int deductionPayrollCategoryId)
        {
            return HasLine(ds, deductionPayrollCategoryId, l => l is EmployeePayrollDetailsDeductionLine || l is EmployeePayrollDetailsUserDefinedDeductionLine);
        }

        public bool HasReferenceToEntitlementPayrollCategory(IDataSession ds, int entitlementPayrollCategoryId)
        {
            return HasLine(ds, entitlementPayrollCategoryId, l => l is EmployeePayrollDetailsEntitlementLine || l is EmployeePayrollDetailsUserDefinedEntitlementLine);
        }

        public bool HasReferenceToExpensePayrollCategory(IDataSession ds, int expensePayrollCategoryId)
        {
            return HasLine(ds, expensePayrollCategoryId, l => l is EmployeePayrollDetailsExpensesLine);
        }

        /// <summary>
        /// Superannuation covers the six line subtypes matched by IsSuperannuationLine.
        /// </summary>
        public bool HasReferenceToSuperannuationPayrollCategory(IDataSession ds, int superannuationPayrollCategoryId)
        {
            return HasLine(ds, superannuationPayrollCategoryId, IsSuperannuationLine);
        }

        /// <summary>
        /// Only the column on the details record is checked, not the lines.
        /// </summary>
        public bool HasReferencedToEmploymentClassification(IDataSession ds, int employmentClassificationId)
        {
            return Table(ds).Any(e => e.EmploymentClassificationId == employmentClassificationId);
        }

        public bool HasReferencedToSuperannuationFund(IDataSession ds, int superannuationFundId)
        {
            return Table(ds).Any(e => e.SuperannuationFundId == superannuationFundId);
        }

        public bool HasReferencedToCategory(IDataSession ds, int categoryId)
        {
            return Table(ds).Any(e => e.CategoryId == categoryId);
        }

        /// <summary>
        /// Only WagesExpenseAccountId is compared.
        /// </summary>
        public bool HasReferenceToAccount(IDataSession ds, int accountId)
        {
            return Table(ds).Any(e => e.WagesExpenseAccountId == accountId);
        }

        public IEnumerable<ISAPIEmployeePayrollDetails> GetByEmploymentClassification(IDataSession ds, int employmentClassificationId)
        {
            return Details(ds).Where(e => e.EmploymentClassificationId == employmentClassificationId).ToList();
        }

        public IEnumerable<ISAPIEmployeePayrollDetails> GetBySuperannuationFund(IDataSession ds, int superannuationFundId)
        {
            return Details(ds).Where(e => e.SuperannuationFundId == superannuationFundId).ToList();
        }

        public IEnumerable<ISAPIEmployeePayrollDetails> GetByEmployeeCategory(IDataSession ds, int categoryId)
        {
            return Details(ds).Where(e => e.CategoryId == categoryId).ToList();
        }

        public IEnumerable<ISAPIEmployeePayrollDetails> GetByEmployeeIds(IDataSession ds, IEnumerable<int> employeeIds)
        {
            var ids = employeeIds.ToList();
            return Details(ds).Where(e => ids.Contains(e.EmployeeId)).ToList();
        }

        /// <summary>
        /// JobId belongs to the financial line subtype, so every details record is loaded with its
        /// lines and the filter runs in memory.
        /// </summary>
        public IEnumerable<ISAPIEmployeePayrollDetails> GetEmployeePayrollDetailsWithJobId(IDataSession ds, int jobId)
        {
            return Details(ds).AsEnumerable().Where(e => e.Lines.OfType<EmployeePayrollDetailsFinancialLine>().Any(l => l.JobId == jobId)).ToList();
        }

        /// <summary>
        /// This filter runs in the database because it uses only the accrual's own column.
        /// </summary>
        public IEnumerable<ISAPIEmployeePayrollDetails> GetEmployeePayrollDetailsByReferencedEntitlementAccrualsPayrollCategory(IDataSession ds, int entitlementPayrollCategoryId)
        {
            return Details(ds).Where(e => e.Accruals.Any(a => a.EntitlementPayrollCategoryId == entitlementPayrollCategoryId)).ToList();
        }

        public IEnumerable<ISAPIEmployeePayrollDetails> GetEmployeePayrollDetailsWithDeductionLine(IDataSession ds, int deductionPayrollCategoryId)
        {
            return WithLine(ds, deductionPayrollCategoryId, l => l is EmployeePayrollDetailsDeductionLine || l is EmployeePayrollDetailsUserDefinedDeductionLine);
        }

        public IEnumerable<ISAPIEmployeePayrollDetails> GetEmployeePayrollDetailsWithEntitlementLine(IDataSession ds, int entitlementPayrollCategoryId)
        {
            return WithLine(ds, entitlementPayrollCategoryId, l => l is EmployeePayrollDetailsEntitlementLine || l is EmployeePayrollDetailsUserDefinedEntitlementLine);
        }

        public IEnumerable<ISAPIEmployeePayrollDetails> GetEmployeePayrollDetailsWithSuperannuationLine(IDataSession ds, int superannuationPayrollCategoryId)
        {
            return WithLine(ds, superannuationPayrollCategoryId, IsSuperannuationLine);
        }

        /// <summary>
        /// Returns one EmployeeId per matching details record, with no duplicates removed.
        /// </summary>
        public IEnumerable<int> GetEmployeesWithWagesDetailLine(IDataSession ds, IBasicPayrollCategoryRef payrollCategoryRef)
        {
            return Employees(ds, payrollCategoryRef, l => l is EmployeePayrollDetailsLine || l is EmployeePayrollDetailsHourlyWagesLine);
        }

        public IEnumerable<int> GetEmployeesWithTaxDetailLine(IDataSession ds, IBasicPayrollCategoryRef payrollCategoryRef)
        {
            return Employees(ds, payrollCategoryRef, l => l is EmployeePayrollDetailsTaxLine);
        }

        public IEnumerable<int> GetEmployeesWithExpenseDetailLine(IDataSession ds, IBasicPayrollCategoryRef payrollCategoryRef)
        {
            return Employees(ds, payrollCategoryRef, l => l is EmployeePayrollDetailsExpensesLine);
        }

        public IEnumerable<int> GetEmployeesWithEntitlementDetailLine(IDataSession ds, IBasicPayrollCategoryRef payrollCategoryRef)
        {
            return Employees(ds, payrollCategoryRef, l => l is EmployeePayrollDetailsEntitlementLine || l is EmployeePayrollDetailsUserDefinedEntitlementLine);
        }

        public IEnumerable<int> GetEmployeesWithDeductionDetailLine(IDataSession ds, IBasicPayrollCategoryRef payrollCategoryRef)
        {
            return Employees(ds, payrollCategoryRef, l => l is EmployeePayrollDetailsDeductionLine || l is EmployeePayrollDetailsUserDefinedDeductionLine);
        }

        public IEnumerable<int> GetEmployeesWithSuperExpenseDetailLine(IDataSession ds, IBasicPayrollCategoryRef payrollCategoryRef)
        {
            return Employees(ds, payrollCategoryRef, l => l is EmployeePayrollDetailsSuperannuationExpenseLine || l is EmployeePayrollDetailsUserDefinedSuperannuationExpenseLine);
        }

        public IEnumerable<int> GetEmployeesWithSuperDeductionAfterTaxDetailLine(IDataSession ds, IBasicPayrollCategoryRef payrollCategoryRef)
        {
            return Employees(ds, payrollCategoryRef, l => l is EmployeePayrollDetailsSuperannuationDeductionAfterTaxLine || l is EmployeePayrollDetailsUserDefinedSuperannuationDeductionAfterTaxLine);
        }

        public IEnumerable<int> GetEmployeesWithSuperDeductionBeforeTaxDetailLine(IDataSession ds, IBasicPayrollCategoryRef payrollCategoryRef)
        {
            return Employees(ds, payrollCategoryRef, l => l is EmployeePayrollDetailsSuperannuationDeductionBeforeTaxLine || l is EmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxLine);
        }

        /// <summary>
        /// The result holds employee ids, not payroll details ids.
        /// </summary>
        public IEnumerable<int> GetEmployeesOnHourlyBasisPayroll(IDataSession ds)
        {
            return Table(ds).Where(e => e.PayBasis == EmployeePayBasis.Hourly).Select(e => e.EmployeeId).ToList();
        }

        public IEnumerable<int> GetEmployeesOnSalaryBasisPayroll(IDataSession ds)
        {
            return Table(ds).Where(e => e.PayBasis == EmployeePayBasis.Salaried).Select(e => e.EmployeeId).ToList();
        }

        public IEnumerable<IEmployeePayrollDetails> GetItemsByIds(IDataSession ds, int[] ids)
        {
            return Details(ds).Where(e => ids.Contains(e.RecordID)).ToList();
        }

        public IEnumerable<IEmployeePayrollDetails> GetItemsByTaxTable(IDataSession ds, int taxTableId)
        {
            return Details(ds).Where(e => e.TaxTableId == taxTableId).ToList();
        }

        /// <summary>
        /// The registers of the employee's payroll details for the payroll year (which starts on the given date).
        /// </summary>
        public IEnumerable<IEmployeePayrollCategoryRegisters> CalculatePayHistory(IDataSession ds, int employeeId, int payrollYear, DateTime payrollYearStart)
        {
            // Every details record of the employee is collected first, then the registers of those
            // records for the year are read. An employee with no details gets an empty list.
            var context = (HuxleyDataContext)ds;
            var detailsIds = Table(ds).Where(e => e.EmployeeId == employeeId).Select(e => e.RecordID).ToList();
            return context.GetTable<EmployeePayrollCategoryRegisters>().Where(r => detailsIds.Contains(r.EmployeePayrollDetailsId) && r.Year == payrollYear).ToList();
        }

        /// <summary>
        /// Whether a salary line of the standard pay is paid from a salary wages category that the company file made.
        /// </summary>
        public bool ContainsSalaryWagesSystemCategoryLine(IUnitOfWork uow, IList<IEmployeePayrollDetailsLineBase> lines)
        {
            // Only salary lines are taken; their category ids go to AnySystemWages together with
            // the salary wage type.
            return AnySystemWages(uow, lines.OfType<IEmployeePayrollDetailsLine>().Select(l => l.SalaryWagesPayrollCategoryId), WagePayrollCategoryType.Salary);
        }

        /// <summary>
        /// Whether an hourly line of the standard pay is paid from an hourly wages category that the company file made.
        /// </summary>
        public bool ContainsHourlyWagesSystemCategoryLine(IUnitOfWork uow, IList<IEmployeePayrollDetailsLineBase> lines)
        {
            // Only hourly lines are taken, and they are checked against the hourly wage type.
            return AnySystemWages(uow, lines.OfType<IEmployeePayrollDetailsHourlyWagesLine>().Select(l => l.HourlyWagesPayrollCategoryId), WagePayrollCategoryType.Hourly);
        }

        /// <summary>
        /// Whether a wages line of the standard pay is paid from a category still reported as the first phase's
        /// lump sum E (back payments), not moved to a second phase category.
        /// </summary>
        public bool ContainsNotTransitinedLumpSumE(IUnitOfWork uow, IList<IEmployeePayrollDetailsLineBase> lines)
        {
            // Salary and hourly category ids are joined and deduplicated. The result is true when
            // any of those categories has Stp2Category equal to
            // NonIndividualNonBusinessPaymentsAndBackPaymentOfSalaryOrWages, and false when there
            // are no wages lines.
            var ids = lines.OfType<IEmployeePayrollDetailsLine>().Select(l => l.SalaryWagesPayrollCategoryId)
                .Concat(lines.OfType<IEmployeePayrollDetailsHourlyWagesLine>().Select(l => l.HourlyWagesPayrollCategoryId)).Distinct().ToList();
            return ((HuxleyDataContext)uow).GetTable<WagesPayrollCategory>().Any(w => ids.Contains(w.RecordID)
                && w.Stp2Category == STPCategory.NonIndividualNonBusinessPaymentsAndBackPaymentOfSalaryOrWages);
        }

        /// <summary>Whether one of the wages categories is one the company file made, of the wage type.</summary>
        private static bool AnySystemWages(IUnitOfWork uow, IEnumerable<int> categoryIds, WagePayrollCategoryType wageType)
        {
            // A category must be listed, have IsSystem set and be of the given wage type; an empty
            // id list gives false.
            var ids = categoryIds.Distinct().ToList();
            return ((HuxleyDataContext)uow).GetTable<WagesPayrollCategory>().Any(w => ids.Contains(w.RecordID) && w.IsSystem && w.WageType == wageType);
        }

        /// <summary>
        /// Every method here that returns details records goes through this, so they carry Lines
        /// and Accruals; leaving an include out would return those collections unloaded.
        /// </summary>
        private static IQueryable<EmployeePayrollDetails> Details(IDataSession ds)
        {
            return Table(ds).Include(e => e.Lines).Include(e => e.Accruals);
        }

        /// <summary>
        /// Matches the standard and user-defined forms of the superannuation expense, before-tax
        /// deduction and after-tax deduction lines.
        /// </summary>
        private static bool IsSuperannuationLine(EmployeePayrollDetailsLineBase l)
        {
            return l is EmployeePayrollDetailsSuperannuationExpenseLine || l is EmployeePayrollDetailsUserDefinedSuperannuationExpenseLine
                || l is EmployeePayrollDetailsSuperannuationDeductionBeforeTaxLine || l is EmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxLine
                || l is EmployeePayrollDetailsSuperannuationDeductionAfterTaxLine || l is EmployeePayrollDetailsUserDefinedSuperannuationDeductionAfterTaxLine;
        }

        /// <summary>
        /// The category filter runs in the database. The delegate cannot be translated, so after
        /// AsEnumerable the subtype test runs on the fetched lines. Example: if category 7 is on a
        /// single tax line, a deduction check fetches that line and returns false.
        /// </summary>
        private static bool HasLine(IDataSession ds, int payrollCategoryId, Func<EmployeePayrollDetailsLineBase, bool> kind)
        {
            return ((HuxleyDataContext)ds).GetTable<EmployeePayrollDetailsLineBase>().Where(l => l.PayrollCategoryId == payrollCategoryId).AsEnumerable().Any(kind);
        }

        /// <summary>
        /// The first Where keeps, in the database, the details with any line of the category. The
        /// second, in memory, requires one line that has both the category and the wanted kind.
        /// Example: details whose only line of category 7 is a tax line pass the first step and are
        /// dropped by the second when deduction lines are asked for.
        /// </summary>
        private static List<ISAPIEmployeePayrollDetails> WithLine(IDataSession ds, int payrollCategoryId, Func<EmployeePayrollDetailsLineBase, bool> kind)
        {
            return Details(ds).Where(e => e.Lines.Any(l => l.PayrollCategoryId == payrollCategoryId)).AsEnumerable()
                .Where(e => e.Lines.Any(l => l.PayrollCategoryId == payrollCategoryId && kind(l)))
                .Cast<ISAPIEmployeePayrollDetails>().ToList();
        }

        /// <summary>
        /// Takes the category id from the reference and returns the employee ids of the details
        /// that WithLine finds.
        /// </summary>
        private static List<int> Employees(IDataSession ds, IPayrollCategoryRef payrollCategoryRef, Func<EmployeePayrollDetailsLineBase, bool> kind)
        {
            return WithLine(ds, payrollCategoryRef.PayrollCategoryId, kind).Select(e => e.EmployeeId).ToList();
        }
    }
}
