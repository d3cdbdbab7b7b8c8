using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.BusinessLayer.ValueObjects
{
    /// <summary>
    /// The name and street address of the one who sends the annual report for the payer (a provider).
    /// </summary>
    public class PaymentSummaryProviderDetailsVO : IPaymentSummaryProviderDetails
    {
        public string CompanyName { get; set; }

        public string StreetAddress1 { get; set; }

        public string StreetAddress2 { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string Postcode { get; set; }

        public string Country { get; set; }
    }
}
