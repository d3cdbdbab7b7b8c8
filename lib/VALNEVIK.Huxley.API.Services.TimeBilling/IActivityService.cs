using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.TimeBilling
{
    /// <summary>
    /// The activities that time is billed for.
    /// </summary>
    public interface IActivityService : IService
    {
    }
}
