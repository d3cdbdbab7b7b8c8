/*
 * Declares an employer expense payroll category: a calculation basis with its percentage, amount,
 * period and basis category; a limit with its own percentage, amount, period and limit category; a
 * threshold; the wages categories exempt from it; and the expense account it posts to.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// An expense payroll category of the company file.
    /// </summary>
    public interface IExpensePayrollCategory : IPayrollCategory
    {
        int Id { get; }

        ExpenseCalculationBasis CalculationBasis { get; set; }

        decimal CalculationBasisPercentage { get; set; }

        decimal CalculationBasisAmount { get; set; }

        ExpenseCalculationBasisPeriod CalculationBasisPeriod { get; set; }

        PayrollCategoryLimit LimitType { get; set; }

        decimal LimitPercentage { get; set; }

        decimal LimitAmount { get; set; }

        PayrollLimitBasisPeriod LimitBasisPeriod { get; set; }

        decimal Threshold { get; set; }

        IExpenseCalculationBasisPayrollCategoryRef CalculationBasisPayrollCategory { get; set; }

        IExpenseLimitPayrollCategoryRef LimitPayrollCategory { get; set; }

        IList<IExpenseExemptPayrollCategoryRef> ExemptWagesPayrollCategories { get; }

        /// <summary>
        /// Nullable, so the category may have no expense account set; the inherited AccountId is
        /// separate.
        /// </summary>
        int? ExpenseAccountId { get; set; }
    }
}
