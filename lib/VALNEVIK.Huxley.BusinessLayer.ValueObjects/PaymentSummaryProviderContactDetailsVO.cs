using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.BusinessLayer.ValueObjects
{
    /// <summary>
    /// The same details for a reporting provider that lodges the payment summaries for the payer.
    /// </summary>
    public class PaymentSummaryProviderContactDetailsVO : PaymentSummaryCompanyContactDetailsVO, IPaymentSummaryProviderContactDetails
    {
    }
}
