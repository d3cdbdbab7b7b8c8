using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Events
{
    /// <summary>The service side of SettleSaleReturnEvent.</summary>
    public interface ISAPISettleSaleReturnEvent : ISettleSaleReturnEvent, ISAPIBaseTransferEvent, ICloneable<ISAPISettleSaleReturnEvent>
    {
        int? CategoryId { get; set; }

        /// <summary>The settlement this one reverses.</summary>
        int? ReversedSettleSaleReturnEventId { get; set; }
    }
}
