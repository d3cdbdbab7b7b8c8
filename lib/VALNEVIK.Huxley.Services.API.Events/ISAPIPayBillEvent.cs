using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.Services.API.Events
{
    /// <summary>The service side of a bill payment.</summary>
    public interface ISAPIPayBillEvent : IPayBillEvent, ISAPIBusinessEvent, ICloneable<ISAPIPayBillEvent>
    {
        bool? IsElectronicallyProcessed { get; set; }
    }
}
