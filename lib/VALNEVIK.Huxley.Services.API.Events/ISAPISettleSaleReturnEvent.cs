using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Events
{
    /// <summary>
    /// The service side of SettleSaleReturnEvent.
    /// </summary>
    public interface ISAPISettleSaleReturnEvent : ISettleSaleReturnEvent, ISAPIBusinessEvent, ICloneable<ISAPISettleSaleReturnEvent>
    {
    }
}
