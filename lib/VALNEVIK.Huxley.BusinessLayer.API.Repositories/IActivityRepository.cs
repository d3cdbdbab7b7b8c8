using VALNEVIK.Huxley.Services.API.TimeBilling;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// Activity
    /// </summary>
    public interface IActivityRepository : IRepository<ISAPIActivity>
    {
    }
}
