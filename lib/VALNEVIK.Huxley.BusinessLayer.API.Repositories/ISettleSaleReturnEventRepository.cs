using System.Collections.Generic;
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

        /// <summary>Whether a settlement has a line applied to the sale.</summary>
        bool HasAnyReturnsAllocatedForSale(IUnitOfWork uow, int saleEventId);

        /// <summary>The settlements with a line applied to the sale order.</summary>
        IEnumerable<ISAPISettleSaleReturnEvent> GetReturnsAllocatedForSaleOrder(IUnitOfWork uow, int saleOrderId);
    }
}
