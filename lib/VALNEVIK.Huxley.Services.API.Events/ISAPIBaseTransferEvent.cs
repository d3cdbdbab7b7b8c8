using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Events
{
    public interface ISAPIBaseTransferEvent : IBaseTransferEvent, ISAPIBusinessEvent
    {
        /// <summary>How much of the event payments, returns or other events have taken up.</summary>
        VALNEVIK.Huxley.API.Core.IMutableAmount AllocatedAmount { get; }
    }
}
