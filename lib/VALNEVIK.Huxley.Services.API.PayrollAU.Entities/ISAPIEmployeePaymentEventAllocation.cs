using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    /// <summary>The service side of IEmployeePaymentEventAllocation.</summary>
    public interface ISAPIEmployeePaymentEventAllocation : IEmployeePaymentEventAllocation
    {
    }
}
