namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>
    /// Who to contact at the payer about the payment summaries.
    /// </summary>
    public interface IPaymentSummaryCompanyContactDetails
    {
        string Name { get; set; }

        string Phone { get; set; }

        string AbnOrWpn { get; set; }
    }
}
