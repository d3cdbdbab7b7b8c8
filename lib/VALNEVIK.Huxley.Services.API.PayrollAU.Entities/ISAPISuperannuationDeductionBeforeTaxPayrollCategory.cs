using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    /// <summary>
    /// The service side of a superannuation deduction before tax payroll category.
    /// </summary>
    public interface ISAPISuperannuationDeductionBeforeTaxPayrollCategory : ISuperannuationDeductionBeforeTaxPayrollCategory, ICloneable<ISAPISuperannuationDeductionBeforeTaxPayrollCategory>, ISAPISuperannuationPayrollCategory
    {
    }
}
