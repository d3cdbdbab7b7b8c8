/*
 * Describes a deduction payroll category in two parallel groups of fields, one for the calculation
 * basis and one for the limit, plus the payroll categories exempt from it.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A deduction payroll category of the company file.
    /// </summary>
    public interface IDeductionPayrollCategory : IPayrollCategory
    {
        int Id { get; }

        /// <summary>
        /// CalculationBasis and the percentage, amount, period and category reference after it form
        /// one group; LimitType and its fields below have the same shape.
        /// </summary>
        DeductionCalculationBasis CalculationBasis { get; set; }

        decimal CalculationBasisPercentage { get; set; }

        decimal CalculationBasisAmount { get; set; }

        DeductionCalculationBasisPeriod CalculationBasisPeriod { get; set; }

        IDeductionCalculationBasisPayrollCategoryRef CalculationBasisPayrollCategory { get; set; }

        PayrollCategoryLimit LimitType { get; set; }

        decimal LimitPercentage { get; set; }

        decimal LimitAmount { get; set; }

        PayrollLimitBasisPeriod LimitBasisPeriod { get; set; }

        IDeductionLimitPayrollCategoryRef LimitPayrollCategory { get; set; }

        /// <summary>
        /// This is get-only, so exemptions are changed through the returned list rather than by
        /// replacing it.
        /// </summary>
        IList<IDeductionExemptPayrollCategoryRef> ExemptTaxpayrollCategories { get; }
    }
}
