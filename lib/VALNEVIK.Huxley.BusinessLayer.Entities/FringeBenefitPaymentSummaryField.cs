using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// The reportable fringe benefit field.
    /// </summary>
    public class FringeBenefitPaymentSummaryField : PaymentSummaryField, ISAPIFringeBenefitPaymentSummaryField
    {
    }
}
