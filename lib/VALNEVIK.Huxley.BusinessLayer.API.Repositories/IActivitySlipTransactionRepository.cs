using VALNEVIK.Huxley.Services.API.TimeBilling;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// ActivitySlipTransaction
    /// </summary>
    public interface IActivitySlipTransactionRepository : IRepository<ISAPIActivitySlipTransaction>
    {
    }
}
