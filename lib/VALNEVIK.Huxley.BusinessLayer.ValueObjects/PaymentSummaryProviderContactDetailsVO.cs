using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.BusinessLayer.ValueObjects
{
    /// <summary>
    /// The contact of the one who sends the annual report for the payer (a provider), with its postal address.
    /// </summary>
    public class PaymentSummaryProviderContactDetailsVO : IPaymentSummaryProviderContactDetails
    {
        public string Name { get; set; }

        public string Phone { get; set; }

        public string Fax { get; set; }

        public string Email { get; set; }

        public string AbnOrWpn { get; set; }

        public string FileReference { get; set; }

        public string Address1 { get; set; }

        public string Address2 { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string PostCode { get; set; }

        public string Country { get; set; }
    }
}
