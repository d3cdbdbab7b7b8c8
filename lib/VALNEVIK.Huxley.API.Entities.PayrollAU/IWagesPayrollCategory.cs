/*
 * Declares a wages payroll category: its wage type, how the hourly rate is set (a multiplier or a
 * fixed rate), whether it is excluded from super guarantee, its payslip name and the categories
 * exempt from it.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A wages payroll category of the company file.
    /// </summary>
    public interface IWagesPayrollCategory : IPayrollCategory
    {
        int Id { get; }

        WagePayrollCategoryType WageType { get; set; }

        HourlyWagesPayRate PayRate { get; set; }

        decimal PayRateMultiplier { get; set; }

        decimal FixedHourlyPayRate { get; set; }

        bool IsExcludedFromSuperGuarantee { get; set; }

        string PayslipName { get; set; }

        int? BackFillYear { get; set; }

        IList<IWagesExemptPayrollCategoryRef> ExemptPayrollCategories { get; }
    }
}
