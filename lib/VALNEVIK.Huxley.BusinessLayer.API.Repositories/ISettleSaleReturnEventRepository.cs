using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of SettleSaleReturnEvent records.
    /// </summary>
    public interface ISettleSaleReturnEventRepository : IRepository<ISAPISettleSaleReturnEvent>
    {
        bool HasAnyReturnsAllocatedForSaleOrder(IUnitOfWork uow, int saleOrderId);
    }
}
