using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of SettleSaleReturnEvent records (credit settlements).
    /// </summary>
    public interface ISettleSaleReturnEventRepository : IRepository<ISAPISettleSaleReturnEvent>
    {
        bool HasAnyReturnsAllocatedForSaleOrder(IUnitOfWork uow, int saleOrderId);

        /// <summary>Whether a settlement has a line applied to the sale, or settles the credit.</summary>
        bool HasAnyReturnsAllocatedForSale(IUnitOfWork uow, int saleEventId);

        IEnumerable<ISAPISettleSaleReturnEvent> GetReturnsAllocatedForSaleOrder(IUnitOfWork uow, int saleOrderId);

        /// <summary>The settlements that reverse the settlement.</summary>
        IEnumerable<ISAPISettleSaleReturnEvent> GetSettleSaleReturnByReversalParent(IUnitOfWork uow, int eventId);

        int GetSettleSaleReturnByJobIdCount(IUnitOfWork uow, int jobId);

        int GetSettleSaleReturnByCategoryIdCount(IUnitOfWork uow, int categoryId);

        IEnumerable<ISAPISettleSaleReturnEvent> GetSettleSaleReturnByCategoryId(IUnitOfWork uow, int categoryId);

        ISettleSaleReturnToSaleEventLine GetNewSaleEventLine();

        ISettleSaleReturnToSaleOrderLine GetNewSaleOrderLine();
    }
}
