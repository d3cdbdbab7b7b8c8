namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>
    /// The same details for a reporting provider that lodges the payment summaries for the payer.
    /// </summary>
    public interface IPaymentSummaryProviderDetails : IPaymentSummaryCompanyDetails
    {
    }
}
