/*
 * Counts, lists and creates transfer-money events: the count and the list filter Table(uow) by the
 * same category id, and GetNewItem builds a transfer from a template without touching any table.
 */
using VALNEVIK.Huxley.API.Entities;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class TransferMoneyEventRepository : BusinessEventRepositoryBase<TransferMoneyEvent, ISAPITransferMoneyEvent>, ITransferMoneyEventRepository
    {
        public int ItemCountReferencedByCategory(IUnitOfWork uow, int categoryId)
        {
            // This runs as a count over the table instead of loading rows, so a category that no
            // transfer uses gives 0.
            return Table(uow).Count(e => e.CategoryId == categoryId);
        }

        public IEnumerable<ISAPITransferMoneyEvent> GetItemsByCategoryId(IUnitOfWork uow, int categoryId)
        {
            // ToList runs the query now, so the caller gets a fixed list rather than a query that
            // runs again each time it is enumerated.
            return Table(uow).Where(e => e.CategoryId == categoryId).ToList();
        }

        /// <summary>
        /// A new transfer with the template's accounts, amount, category and memo, not saved yet; it remembers
        /// its template.
        /// </summary>
        public ITransferMoneyEvent GetNewItem(ITransferMoneyEventTemplate template)
        {
            // Only these six values are set; the template's Id goes into SourceTemplateId, and
            // every other field keeps its default.
            return new TransferMoneyEvent
            {
                FromAccountId = template.FromAccountId,
                ToAccountId = template.ToAccountId,
                Amount = template.Amount,
                CategoryId = template.CategoryId,
                Memo = template.Memo,
                SourceTemplateId = template.Id
            };
        }
    }
}
