using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.TimeBilling;

namespace VALNEVIK.Huxley.Services.API.TimeBilling
{
    /// <summary>
    /// The service side of activitySlipTransaction
    /// </summary>
    public interface ISAPIActivitySlipTransaction : IActivitySlipTransaction, ICloneable<ISAPIActivitySlipTransaction>
    {
    }
}
