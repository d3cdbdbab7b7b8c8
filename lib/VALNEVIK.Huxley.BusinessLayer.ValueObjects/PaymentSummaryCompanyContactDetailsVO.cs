using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.BusinessLayer.ValueObjects
{
    /// <summary>
    /// The payer's contact person and numbers on the payment summaries.
    /// </summary>
    public class PaymentSummaryCompanyContactDetailsVO : IPaymentSummaryCompanyContactDetails
    {
        public string Name { get; set; }

        public string Phone { get; set; }

        public string Fax { get; set; }

        public string Email { get; set; }

        public string AbnOrWpn { get; set; }

        public int AbnBranch { get; set; }

        public string AuthorizedSignatory { get; set; }
    }
}
