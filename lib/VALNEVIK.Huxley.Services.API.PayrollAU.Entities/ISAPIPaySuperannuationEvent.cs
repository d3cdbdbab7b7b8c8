using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    /// <summary>
    /// The service side of a pay superannuation event.
    /// </summary>
    public interface ISAPIPaySuperannuationEvent : IPaySuperannuationEvent, ISAPIBaseTransferEvent, ICloneable<ISAPIPaySuperannuationEvent>
    {
    }
}
