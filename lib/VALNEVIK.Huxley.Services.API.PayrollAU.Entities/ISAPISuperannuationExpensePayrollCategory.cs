using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums.Payroll;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    /// <summary>
    /// The service side of a superannuation expense payroll category.
    /// </summary>
    public interface ISAPISuperannuationExpensePayrollCategory : ISuperannuationExpensePayrollCategory, ICloneable<ISAPISuperannuationExpensePayrollCategory>, ISAPISuperannuationPayrollCategory
    {
        /// <summary>
        /// The calculation basis that the super rate change compares with Salary.
        /// </summary>
        new SuperannuationCalculationBasis ContributionBasis { get; }
    }
}
