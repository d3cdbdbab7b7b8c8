using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Events
{
    public interface ISAPISaleEvent : ISaleEvent, ISAPIBaseTransferEvent, ICloneable<ISAPISaleEvent>
    {
        bool IsForeignSale { get; }

        /// <summary>The rate the sale was booked at (local amount = foreign amount / rate).</summary>
        decimal? CurrencyExchangeRate { get; }
    }
}
