using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of ReceivePaymentEvent records.
    /// </summary>
    public interface IReceivePaymentEventRepository : IRepository<ISAPIReceivePaymentEvent>
    {
        bool HasAnyPaymentsForOrder(IUnitOfWork uow, int saleOrderId);
    }
}
