/*
 * Reads settlements of sale returns, whose lines point at sale events or sale orders.
 * Event-returning methods go through WithLines to load the lines eagerly. Counts and existence
 * checks test the lines inside the query and load nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class SettleSaleReturnEventRepository : BusinessEventRepositoryBase<SettleSaleReturnEvent, ISAPISettleSaleReturnEvent>, ISettleSaleReturnEventRepository
    {
        private static IQueryable<SettleSaleReturnEvent> WithLines(IDataSession ds)
        {
            // Include brings each event's lines in the same query as the event.
            return Table(ds).Include(e => e.SettleSaleReturnEventLines);
        }

        public override ISAPISettleSaleReturnEvent GetItemById(IUnitOfWork uow, int id)
        {
            var item = WithLines(uow).FirstOrDefault(e => e.RecordID == id);
            // A found event is marked loaded. A missing id returns null.
            item?.MarkLoaded();
            return item;
        }

        public bool HasAnyReturnsAllocatedForSaleOrder(IUnitOfWork uow, int saleOrderId)
        {
            // Only sale-order lines are checked. The event's own SaleEventId is not involved.
            return Table(uow).Any(e => e.SettleSaleReturnEventLines.OfType<SettleSaleReturnToSaleOrderLine>().Any(l => l.SaleOrderId == saleOrderId));
        }

        public bool HasAnyReturnsAllocatedForSale(IUnitOfWork uow, int saleEventId)
        {
            // True when the sale is named on the event itself or on any of its sale-event lines.
            return Table(uow).Any(e => e.SaleEventId == saleEventId
                                       || e.SettleSaleReturnEventLines.OfType<SettleSaleReturnToSaleEventLine>().Any(l => l.SaleEventId == saleEventId));
        }

        public IEnumerable<ISAPISettleSaleReturnEvent> GetReturnsAllocatedForSaleOrder(IUnitOfWork uow, int saleOrderId)
        {
            return WithLines(uow)
                .Where(e => e.SettleSaleReturnEventLines.OfType<SettleSaleReturnToSaleOrderLine>().Any(l => l.SaleOrderId == saleOrderId))
                .ToList();
        }

        public IEnumerable<ISAPISettleSaleReturnEvent> GetSettleSaleReturnByReversalParent(IUnitOfWork uow, int eventId)
        {
            // Matches on ReversedSettleSaleReturnEventId. No lines are loaded.
            return Table(uow).Where(e => e.ReversedSettleSaleReturnEventId == eventId).ToList();
        }

        public int GetSettleSaleReturnByJobIdCount(IUnitOfWork uow, int jobId)
        {
            // Lines of every kind are tested for the job.
            return Table(uow).Count(e => e.SettleSaleReturnEventLines.Any(l => l.JobId == jobId));
        }

        public int GetSettleSaleReturnByCategoryIdCount(IUnitOfWork uow, int categoryId)
        {
            return Table(uow).Count(e => e.CategoryId == categoryId);
        }

        public IEnumerable<ISAPISettleSaleReturnEvent> GetSettleSaleReturnByCategoryId(IUnitOfWork uow, int categoryId)
        {
            // These are the events counted by GetSettleSaleReturnByCategoryIdCount, returned here
            // with their lines.
            return WithLines(uow).Where(e => e.CategoryId == categoryId).ToList();
        }

        public ISettleSaleReturnToSaleEventLine GetNewSaleEventLine()
        {
            return new SettleSaleReturnToSaleEventLine();
        }

        public ISettleSaleReturnToSaleOrderLine GetNewSaleOrderLine()
        {
            return new SettleSaleReturnToSaleOrderLine();
        }
    }
}
