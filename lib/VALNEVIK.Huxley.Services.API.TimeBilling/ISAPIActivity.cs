using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.API.TimeBilling
{
    /// <summary>
    /// The service side of an activity: its chargeable flag and unit as they were read.
    /// </summary>
    public interface ISAPIActivity : IActivity, ICloneable<ISAPIActivity>
    {
        TrackingReference<bool> TrackedIsChargeable { get; }

        TrackingReference<ActivityUnit> TrackedIsHourly { get; }
    }
}
