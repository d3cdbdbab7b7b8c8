using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.TimeBilling
{
    /// <summary>
    /// The activities of time billing, and the rate an activity slip starts with.
    /// </summary>
    public interface IActivityService : IBusinessObjectService<IActivity>
    {
        IActivity GetActivityByIdentifier(string identifier);

        decimal GetDefaultRate(int activityId, int? employeeId, int? customerId);
    }
}
