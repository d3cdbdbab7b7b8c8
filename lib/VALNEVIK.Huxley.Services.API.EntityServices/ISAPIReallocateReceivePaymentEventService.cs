namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>The service that moves a customer payment from one sale to another (a reallocation).</summary>
    public interface ISAPIReallocateReceivePaymentEventService : ISAPIReceivePaymentEventService
    {
        /// <summary>Saves the payment with the discount (and its foreign amount) given on the sale it pays.</summary>
        VALNEVIK.Huxley.API.Entities.IReceivePaymentEvent InsertItem(VALNEVIK.Huxley.API.Entities.IReceivePaymentEvent receivePaymentEvent, decimal discount, decimal? discountForeign);
    }
}
