using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    /// <summary>The service side of IEmployeePaymentEventEntitlementLine.</summary>
    public interface ISAPIEmployeePaymentEventEntitlementLine : IEmployeePaymentEventEntitlementLine, ISAPIEmployeePaymentEventLineBase
    {
    }
}
