using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IJobBalanceRepository : IPeriodicValueRepository<ISAPIJobBalance, JobBalanceKey>
    {
    }
}
