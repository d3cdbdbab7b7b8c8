using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.TimeBilling;

namespace VALNEVIK.Huxley.Services.API.TimeBilling
{
    /// <summary>
    /// The service side of a time billing task registers.
    /// </summary>
    public interface ISAPITimeBillingTaskRegisters : ITimeBillingTaskRegisters, ICloneable<ISAPITimeBillingTaskRegisters>
    {
    }
}
