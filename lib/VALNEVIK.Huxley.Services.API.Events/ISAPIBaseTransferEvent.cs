using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Events
{
    public interface ISAPIBaseTransferEvent : IBaseTransferEvent, ISAPIBusinessEvent
    {
    }
}
