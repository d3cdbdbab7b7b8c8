using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.TimeBilling;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// ActivityTransaction
    /// </summary>
    public class ActivityTransactionRepository : RepositoryBase<ActivityTransaction, ISAPIActivityTransaction>, IActivityTransactionRepository
    {
    }
}
