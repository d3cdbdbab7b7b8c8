using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    /// <summary>
    /// The service side of a exemptFringeBenefit payment summary field.
    /// </summary>
    public interface ISAPIExemptFringeBenefitPaymentSummaryField : IExemptFringeBenefitPaymentSummaryField
    {
    }
}
