using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Events
{
    /// <summary>The service side of a supplier debit's settlement.</summary>
    public interface ISAPISettlePurchaseReturnEvent : ISettlePurchaseReturnEvent, ISAPIBusinessEvent, ICloneable<ISAPISettlePurchaseReturnEvent>
    {
    }
}
