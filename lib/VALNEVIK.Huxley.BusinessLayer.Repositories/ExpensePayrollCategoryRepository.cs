/*
 * Serves expense payroll categories: lookups by name, the wages categories an expense may exempt,
 * the expenses that exempt a given category, and a check on exemption ids. Each public method
 * hands its work to the shared account payroll category base.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The expense payroll categories of a company file.
    /// </summary>
    public class ExpensePayrollCategoryRepository : AccountPayrollCategoryRepositoryBase<ExpensePayrollCategory, ISAPIExpensePayrollCategory>, IExpensePayrollCategoryRepository
    {
        /// <summary>
        /// Gathers every category an expense points to into one sequence: the calculation basis,
        /// then the limit, then each exempt wages category.
        /// </summary>
        protected override IEnumerable<IPayrollCategoryRef> References(ExpensePayrollCategory c)
        {
            return new IPayrollCategoryRef[] { c.CalculationBasisPayrollCategory, c.LimitPayrollCategory }.Concat(c.ExemptWagesPayrollCategories);
        }

        /// <summary>
        /// An employer expense may leave out wages categories.
        /// </summary>
        public IEnumerable<IExpenseExemptPayrollCategorySummary> GetAllAllowableExemptions(IDataSession ds)
        {
            // Every wages category of the file is offered as an allowable exemption, each mapped
            // to a summary marked with the Wage exemption type.
            return Summaries<WagesPayrollCategory, IExpenseExemptPayrollCategorySummary>(ds, c => new ExpenseExemptPayrollCategorySummaryVO { PayrollCategoryId = c.RecordID, PayrollCategoryTypeEnum = ExpenseExemptPayrollCategoryType.Wage, Description = c.Description });
        }

        /// <summary>
        /// The expenses that refer to the given exemption, as found by the base's Referring over
        /// the references listed above.
        /// </summary>
        public IEnumerable<ISAPIExpensePayrollCategory> GetExpenseByExemptionWages(IDataSession ds, IExpenseExemptPayrollCategoryRef exemption)
        {
            return Referring(ds, exemption);
        }

        /// <summary>
        /// The expense category whose description is the name, ignoring case; null when there is none.
        /// </summary>
        public ISAPIExpensePayrollCategory GetExpensePayrollCategoryByName(IDataSession ds, string name)
        {
            // Name matching is left to the base's ByName.
            return ByName(ds, name);
        }

        /// <summary>
        /// Checks the ids against the wages category table through the base's AllAre.
        /// </summary>
        public bool ExemptionsAreWagesCategoryType(IDataSession ds, IList<int> payrollCategoryIds)
        {
            return AllAre<WagesPayrollCategory>(ds, payrollCategoryIds);
        }
    }
}
