namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>
    /// The name and street address of the one who sends the annual report for the payer (a provider).
    /// </summary>
    public interface IPaymentSummaryProviderDetails : VALNEVIK.Huxley.API.Core.IDomainObject
    {
        string CompanyName { get; set; }

        string StreetAddress1 { get; set; }

        string StreetAddress2 { get; set; }

        string City { get; set; }

        string State { get; set; }

        string Postcode { get; set; }

        string Country { get; set; }
    }
}
