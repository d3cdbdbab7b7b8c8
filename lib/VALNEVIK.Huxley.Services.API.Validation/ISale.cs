namespace VALNEVIK.Huxley.Services.API.Validation
{
    /// <summary>
    /// A sale document (sale, sale order, sale quote) validated for its salesperson and referral source.
    /// </summary>
    public interface ISale
    {
        int? SalesPersonId { get; }

        int? ReferralSourceId { get; }
    }
}
