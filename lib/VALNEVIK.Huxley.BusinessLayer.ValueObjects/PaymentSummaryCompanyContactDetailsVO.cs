using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.BusinessLayer.ValueObjects
{
    /// <summary>
    /// Who to contact at the payer about the payment summaries.
    /// </summary>
    public class PaymentSummaryCompanyContactDetailsVO : IPaymentSummaryCompanyContactDetails
    {
        public string Name { get; set; }

        public string Phone { get; set; }

        public string AbnOrWpn { get; set; }
    }
}
