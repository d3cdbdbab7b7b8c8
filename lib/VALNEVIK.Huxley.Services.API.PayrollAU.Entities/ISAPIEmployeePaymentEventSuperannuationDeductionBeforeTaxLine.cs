/*
 * Pay event before-tax superannuation deduction line on the service side: the financial line
 * contract plus a settable liability-paid flag.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    /// <summary>The service side of IEmployeePaymentEventSuperannuationDeductionBeforeTaxLine.</summary>
    public interface ISAPIEmployeePaymentEventSuperannuationDeductionBeforeTaxLine : IEmployeePaymentEventSuperannuationDeductionBeforeTaxLine, ISAPIEmployeePaymentEventFinancialLine
    {
        bool IsLiabilityPaid { get; set; }
    }
}
