using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.API.TimeBilling
{
    /// <summary>
    /// The service side of an activity slip: its hourly wages category with the one it was read with.
    /// </summary>
    public interface ISAPIActivitySlip : IActivitySlip, ICloneable<ISAPIActivitySlip>
    {
        TrackedValue<int?> TrackHourlySalaryPayrollCategoryId { get; }
    }
}
