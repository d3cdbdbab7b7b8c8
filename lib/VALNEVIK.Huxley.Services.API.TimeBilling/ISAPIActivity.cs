using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.TimeBilling;

namespace VALNEVIK.Huxley.Services.API.TimeBilling
{
    /// <summary>
    /// The service side of an activity.
    /// </summary>
    public interface ISAPIActivity : IActivity, ICloneable<ISAPIActivity>
    {
    }
}
