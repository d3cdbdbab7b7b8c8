/*
 * Holds a superannuation expense category's own contribution basis and expense account, and Clone
 * copies it through CloneAs.
 */
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A superannuation expense payroll category of the company file.
    /// </summary>
    public class SuperannuationExpensePayrollCategory : SuperannuationPayrollCategoryBase, ISAPISuperannuationExpensePayrollCategory
    {
        public ISAPISuperannuationExpensePayrollCategory Clone()
        {
            return CloneAs<ISAPISuperannuationExpensePayrollCategory>();
        }

        public ExpensePayrollCategoryContributionBasis ContributionBasis { get; set; }

        public int? ExpenseAccountId { get; set; }

        /// <summary>
        /// Callers through this interface get the base class's CalculationBasis, while callers of
        /// the class get the ContributionBasis property above.
        /// </summary>
        SuperannuationCalculationBasis ISAPISuperannuationExpensePayrollCategory.ContributionBasis => CalculationBasis;
    }
}
