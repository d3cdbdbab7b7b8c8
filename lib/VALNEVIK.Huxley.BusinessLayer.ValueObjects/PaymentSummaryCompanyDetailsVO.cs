/*
 * Holds the payer's name and address as plain settable strings for payment summaries, with no
 * validation or formatting.
 */
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.BusinessLayer.ValueObjects
{
    /// <summary>
    /// The payer's name and address on the payment summaries.
    /// </summary>
    public class PaymentSummaryCompanyDetailsVO : IPaymentSummaryCompanyDetails
    {
        public string CompanyName { get; set; }

        /// <summary>
        /// Separate from CompanyName; either may be null, as no property checks its value.
        /// </summary>
        public string TradingName { get; set; }

        public string StreetAddress1 { get; set; }

        public string StreetAddress2 { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string Postcode { get; set; }

        public string Country { get; set; }
    }
}
