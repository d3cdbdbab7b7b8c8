using VALNEVIK.Huxley.Services.API.TimeBilling;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// ActivitySlip
    /// </summary>
    public interface IActivitySlipRepository : IRepository<ISAPIActivitySlip>
    {
    }
}
