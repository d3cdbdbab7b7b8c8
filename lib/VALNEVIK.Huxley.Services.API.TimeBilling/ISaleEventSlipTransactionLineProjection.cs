namespace VALNEVIK.Huxley.Services.API.TimeBilling
{
    /// <summary>
    /// An activity slip as a sale bills it: the slip and the sale line that bills it.
    /// </summary>
    public interface ISaleEventSlipTransactionLineProjection
    {
        int ActivitySlipId { get; }

        int SaleEventId { get; }
    }
}
