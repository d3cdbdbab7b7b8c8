using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.TimeBilling
{
    /// <summary>
    /// ActivitySlip
    /// </summary>
    public interface IActivitySlipService : IBusinessObjectService<IActivitySlip>
    {
    }
}
