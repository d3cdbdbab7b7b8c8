using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.TimeBilling;

namespace VALNEVIK.Huxley.Services.API.TimeBilling
{
    /// <summary>
    /// The service side of an activity transaction.
    /// </summary>
    public interface ISAPIActivityTransaction : IActivityTransaction, ICloneable<ISAPIActivityTransaction>
    {
    }
}
