using VALNEVIK.Huxley.Services.API.TimeBilling;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// A row of the activity slips that sales bill: the slip and the sale whose slip transaction names it.
    /// </summary>
    public class SaleEventSlipTransactionLineProjection : ISaleEventSlipTransactionLineProjection
    {
        public int ActivitySlipId { get; set; }

        public int SaleEventId { get; set; }
    }
}
