/*
 * Shared by the expense and both deduction super categories, which add their contribution basis
 * and, for expense, an expense account. Fields come in pairs: a basis kind with its percentage or
 * amount, period and optional category, and a limit kind with its own percentage, amount, period
 * and category.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A superannuation payroll category: how its amount is calculated, its limit, threshold and the payroll
    /// categories that it leaves out.
    /// </summary>
    public interface ISuperannuationPayrollCategory : IPayrollCategory
    {
        bool PrintOnPayAdvice { get; set; }

        SuperannuationCalculationBasis CalculationBasis { get; set; }

        decimal CalculationBasisPercentage { get; set; }

        decimal CalculationBasisAmount { get; set; }

        SuperannuationCalculationBasisPeriod CalculationBasisPeriod { get; set; }

        ISuperannuationCalculationBasisPayrollCategoryRef CalculationBasisPayrollCategory { get; set; }

        PayrollCategoryLimit LimitType { get; set; }

        decimal LimitPercentage { get; set; }

        decimal LimitAmount { get; set; }

        SuperLimitBasisPeriod LimitBasisPeriod { get; set; }

        ISuperannuationLimitPayrollCategoryRef LimitPayrollCategory { get; set; }

        decimal Threshold { get; set; }

        decimal Exclusion { get; set; }

        /// <summary>
        /// Categories left out of the calculation; the list has only a getter, so it is edited in
        /// place.
        /// </summary>
        IList<ISuperannuationExemptPayrollCategoryRef> ExemptPayrollCategories { get; }
    }
}
