/*
 * Extends only the base business event, not the transfer-event base.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Events
{
    /// <summary>
    /// As a result, it has no AllocatedAmount.
    /// </summary>
    public interface ISAPITransferMoneyEvent : ITransferMoneyEvent, ISAPIBusinessEvent, ICloneable<ISAPITransferMoneyEvent>
    {
    }
}
