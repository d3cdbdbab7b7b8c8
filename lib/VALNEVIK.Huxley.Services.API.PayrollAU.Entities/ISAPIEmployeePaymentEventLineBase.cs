using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    /// <summary>The service side of IEmployeePaymentEventLineBase.</summary>
    public interface ISAPIEmployeePaymentEventLineBase : IEmployeePaymentEventLineBase
    {
    }
}
