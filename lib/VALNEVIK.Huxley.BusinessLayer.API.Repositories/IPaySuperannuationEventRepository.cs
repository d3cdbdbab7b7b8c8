using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// PaySuperannuationEvent
    /// </summary>
    public interface IPaySuperannuationEventRepository : IRepository<ISAPIPaySuperannuationEvent>
    {
    }
}
