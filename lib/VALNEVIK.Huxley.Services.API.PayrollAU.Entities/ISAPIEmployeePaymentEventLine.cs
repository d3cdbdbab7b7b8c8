using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    /// <summary>The service side of IEmployeePaymentEventLine.</summary>
    public interface ISAPIEmployeePaymentEventLine : IEmployeePaymentEventLine, ISAPIEmployeePaymentEventFinancialAndHourlyLine
    {
    }
}
