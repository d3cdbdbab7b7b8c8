using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    /// <summary>The service side of IEmployeePaymentEventFinancialLine.</summary>
    public interface ISAPIEmployeePaymentEventFinancialLine : IEmployeePaymentEventFinancialLine, ISAPIEmployeePaymentEventLineBase
    {
    }
}
