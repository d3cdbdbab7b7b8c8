namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>
    /// The payer's name and address on the payment summaries.
    /// </summary>
    public interface IPaymentSummaryCompanyDetails : VALNEVIK.Huxley.API.Core.IDomainObject
    {
        string CompanyName { get; set; }

        string TradingName { get; set; }

        string StreetAddress1 { get; set; }

        string StreetAddress2 { get; set; }

        string City { get; set; }

        string State { get; set; }

        string Postcode { get; set; }

        string Country { get; set; }
    }
}
