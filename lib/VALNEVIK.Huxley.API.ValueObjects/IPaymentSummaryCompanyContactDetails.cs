namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>
    /// The payer's contact person and numbers on the payment summaries.
    /// </summary>
    public interface IPaymentSummaryCompanyContactDetails : VALNEVIK.Huxley.API.Core.IDomainObject
    {
        string Name { get; set; }

        string Phone { get; set; }

        string Fax { get; set; }

        string Email { get; set; }

        string AbnOrWpn { get; set; }

        int AbnBranch { get; set; }

        string AuthorizedSignatory { get; set; }
    }
}
