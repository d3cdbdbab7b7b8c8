/*
 * Reads state payroll tax records and lists the payroll categories that can count as taxable for
 * them. The lookups by category load every tax record and test TaxablePayrollCategories in memory.
 * GetAllAllowableTaxablePayrollCategories reads five category tables and tags each summary with
 * the kind of table it came from.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The state payroll tax records and the payroll categories that each counts as taxable. The taxable
    /// categories are a text column, so the lookups read the rows and compare the references in C#.
    /// </summary>
    public class StatePayrollTaxRepository : RepositoryBase<StatePayrollTax, ISAPIStatePayrollTax>, IStatePayrollTaxRepository
    {
        public IEnumerable<ISAPIStatePayrollTax> GetStatePayrollTaxByWages(IDataSession ds, IStatePayrollTaxPayrollCategoryRef payrollCategoryRef)
        {
            // The wages, deduction and superannuation lookups all call Listing with the same
            // reference, so their results depend only on that reference.
            return Listing(ds, payrollCategoryRef);
        }

        public IEnumerable<ISAPIStatePayrollTax> GetStatePayrollTaxByDeduction(IDataSession ds, IStatePayrollTaxPayrollCategoryRef payrollCategoryRef)
        {
            return Listing(ds, payrollCategoryRef);
        }

        public IEnumerable<ISAPIStatePayrollTax> GetStatePayrollTaxBySuperannuation(IDataSession ds, IStatePayrollTaxPayrollCategoryRef payrollCategoryRef)
        {
            return Listing(ds, payrollCategoryRef);
        }

        /// <summary>
        /// Wages, deductions and the three kinds of superannuation category may count as taxable.
        /// </summary>
        public IEnumerable<IStatePayrollTaxPayrollCategorySummary> GetAllAllowableTaxablePayrollCategories(IUnitOfWork uow)
        {
            var context = (HuxleyDataContext)uow;
            var result = new List<IStatePayrollTaxPayrollCategorySummary>();
            // Summaries come in a fixed order: wages, deductions, before-tax superannuation,
            // after-tax superannuation, then superannuation expense.
            result.AddRange(Summaries(context.GetTable<WagesPayrollCategory>(), StatePayrollTaxPayrollCategoryType.Wage));
            result.AddRange(Summaries(context.GetTable<DeductionPayrollCategory>(), StatePayrollTaxPayrollCategoryType.Deduction));
            result.AddRange(Summaries(context.GetTable<SuperannuationDeductionBeforeTaxPayrollCategory>(), StatePayrollTaxPayrollCategoryType.SuperannuationDeductionBeforeTax));
            result.AddRange(Summaries(context.GetTable<SuperannuationDeductionAfterTaxPayrollCategory>(), StatePayrollTaxPayrollCategoryType.SuperannuationDeductionAfterTax));
            result.AddRange(Summaries(context.GetTable<SuperannuationExpensePayrollCategory>(), StatePayrollTaxPayrollCategoryType.SuperannuationExpense));
            return result;
        }

        private static IEnumerable<IStatePayrollTaxPayrollCategorySummary> Summaries<T>(IQueryable<T> table, StatePayrollTaxPayrollCategoryType type)
            where T : PayrollCategory
        {
            // Only RecordID and Description are read from the store. The summary objects are built
            // in memory after ToList, each carrying the given type.
            return table.Select(c => new { c.RecordID, c.Description }).ToList()
                .Select(c => new StatePayrollTaxPayrollCategorySummaryVO { PayrollCategoryId = c.RecordID, PayrollCategoryTypeEnum = type, Description = c.Description });
        }

        private static IEnumerable<ISAPIStatePayrollTax> Listing(IDataSession ds, IStatePayrollTaxPayrollCategoryRef payrollCategoryRef)
        {
            // AsEnumerable loads every tax record before filtering. A match then depends on how
            // Contains compares payrollCategoryRef with the stored references.
            return Table(ds).AsEnumerable().Where(t => t.TaxablePayrollCategories.Contains(payrollCategoryRef)).ToList();
        }
    }
}
