/*
 * Declares the settings of an entitlement payroll category: how it accrues (a basis with a
 * percentage, hours, a period or another category), whether unused balance carries into the next
 * year, how it shows on pay advice, and which categories are exempt or linked.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// An entitlement payroll category of the company file.
    /// </summary>
    public interface IEntitlementPayrollCategory : IPayrollCategory
    {
        int Id { get; }

        EntitlementCalculationBasis CalculationBasis { get; set; }

        decimal CalculationBasisPercentage { get; set; }

        decimal CalculationBasisHours { get; set; }

        PayrollLimitBasisPeriod CalculationBasisPeriod { get; set; }

        IEntitlementCalculationBasisPayrollCategoryRef CalculationBasisPayrollCategory { get; set; }

        bool EndYearCarryOverEntitlement { get; set; }

        bool PrintOnPayAdvice { get; set; }

        string PayslipName { get; set; }

        IList<IEntitlementExemptPayrollCategoryRef> ExemptPayrollCategories { get; }

        /// <summary>
        /// Linked wages categories are held as plain ids, not as category refs.
        /// </summary>
        IList<int> LinkedWagesCategoryIds { get; }
    }
}
