using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
namespace VALNEVIK.Huxley.Services.API.Events
{
    /// <summary>
    /// SAPICashReceiptEvent.
    /// </summary>
    public interface ISAPICashReceiptEvent : ICashReceiptEvent, ISAPIBaseTransferEvent, ICloneable<ISAPICashReceiptEvent>
    {
    }
}
