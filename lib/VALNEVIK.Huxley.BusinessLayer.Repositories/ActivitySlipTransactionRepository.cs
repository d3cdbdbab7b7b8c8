using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.TimeBilling;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// ActivitySlipTransaction
    /// </summary>
    public class ActivitySlipTransactionRepository : RepositoryBase<ActivitySlipTransaction, ISAPIActivitySlipTransaction>, IActivitySlipTransactionRepository
    {
    }
}
