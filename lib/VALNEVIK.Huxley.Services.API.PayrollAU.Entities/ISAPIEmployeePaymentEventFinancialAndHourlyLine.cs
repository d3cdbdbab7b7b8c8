using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    /// <summary>The service side of IEmployeePaymentEventFinancialAndHourlyLine.</summary>
    public interface ISAPIEmployeePaymentEventFinancialAndHourlyLine : IEmployeePaymentEventFinancialAndHourlyLine, ISAPIEmployeePaymentEventFinancialLine
    {
    }
}
