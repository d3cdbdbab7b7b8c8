using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// The exempt reportable fringe benefit field.
    /// </summary>
    public class ExemptFringeBenefitPaymentSummaryField : PaymentSummaryField, ISAPIExemptFringeBenefitPaymentSummaryField
    {
    }
}
