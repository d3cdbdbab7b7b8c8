using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Events
{
    public interface ISAPISaleEvent : ISaleEvent, ISAPIBaseTransferEvent, ICloneable<ISAPISaleEvent>
    {
    }
}
