using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums.Payroll;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    /// <summary>
    /// The service side of a deduction payroll category.
    /// </summary>
    public interface ISAPIDeductionPayrollCategory : IDeductionPayrollCategory, ICloneable<ISAPIDeductionPayrollCategory>
    {
        DeductionCalculationBasis OriginalCalculationBasis { get; }
    }
}
