/*
 * Pay event expense line on the service side: the financial line contract plus a settable
 * liability-paid flag.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    /// <summary>The service side of IEmployeePaymentEventExpenseLine.</summary>
    public interface ISAPIEmployeePaymentEventExpenseLine : IEmployeePaymentEventExpenseLine, ISAPIEmployeePaymentEventFinancialLine
    {
        bool IsLiabilityPaid { get; set; }
    }
}
