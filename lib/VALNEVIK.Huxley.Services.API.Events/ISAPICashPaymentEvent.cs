using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
namespace VALNEVIK.Huxley.Services.API.Events
{
    /// <summary>
    /// SAPICashPaymentEvent.
    /// </summary>
    public interface ISAPICashPaymentEvent : ICashPaymentEvent, ISAPIBaseTransferEvent, ICloneable<ISAPICashPaymentEvent>
    {
    }
}
