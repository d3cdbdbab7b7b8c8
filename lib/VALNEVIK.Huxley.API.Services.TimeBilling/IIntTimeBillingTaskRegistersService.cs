using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.TimeBilling
{
    /// <summary>
    /// The published side of the time billing registers service.
    /// </summary>
    public interface IIntTimeBillingTaskRegistersService : ITimeBillingTaskRegistersService, IIntBusinessObjectService<ITimeBillingTaskRegisters>
    {
    }
}
