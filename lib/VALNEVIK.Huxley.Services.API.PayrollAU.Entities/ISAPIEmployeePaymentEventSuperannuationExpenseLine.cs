/*
 * Pay event superannuation expense line on the service side: the financial line contract plus a
 * settable liability-paid flag.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    /// <summary>The service side of IEmployeePaymentEventSuperannuationExpenseLine.</summary>
    public interface ISAPIEmployeePaymentEventSuperannuationExpenseLine : IEmployeePaymentEventSuperannuationExpenseLine, ISAPIEmployeePaymentEventFinancialLine
    {
        bool IsLiabilityPaid { get; set; }
    }
}
