namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>
    /// The contact of the one who sends the annual report for the payer (a provider), with its postal address.
    /// </summary>
    public interface IPaymentSummaryProviderContactDetails : VALNEVIK.Huxley.API.Core.IDomainObject
    {
        string Name { get; set; }

        string Phone { get; set; }

        string Fax { get; set; }

        string Email { get; set; }

        string AbnOrWpn { get; set; }

        string FileReference { get; set; }

        string Address1 { get; set; }

        string Address2 { get; set; }

        string City { get; set; }

        string State { get; set; }

        string PostCode { get; set; }

        string Country { get; set; }
    }
}
