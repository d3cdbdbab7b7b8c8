using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums.Payroll;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    /// <summary>
    /// The service side of an entitlement payroll category.
    /// </summary>
    public interface ISAPIEntitlementPayrollCategory : IEntitlementPayrollCategory, ICloneable<ISAPIEntitlementPayrollCategory>
    {
        EntitlementCalculationBasis OriginalCalculationBasis { get; }
    }
}
