using VALNEVIK.Huxley.Services.API.TimeBilling;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// ActivityTransaction
    /// </summary>
    public interface IActivityTransactionRepository : IRepository<ISAPIActivityTransaction>
    {
    }
}
