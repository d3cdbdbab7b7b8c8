using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Events
{
    public interface ISAPIPurchaseEvent : IPurchaseEvent, ISAPIBaseTransferEvent, ICloneable<ISAPIPurchaseEvent>
    {
        /// <summary>The rate the purchase was booked at (local amount = foreign amount / rate).</summary>
        decimal? CurrencyExchangeRate { get; }
    }
}
