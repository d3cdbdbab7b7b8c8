/*
 * Declares the transfer money event repository: a count and a list of events by category, and a
 * factory that builds a new event from a template.
 */
using VALNEVIK.Huxley.API.Entities;
using System.Collections.Generic;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface ITransferMoneyEventRepository : IRepository<ISAPITransferMoneyEvent>
    {
        /// <summary>
        /// Returns a count, so a caller can test usage without loading the events that
        /// GetItemsByCategoryId returns.
        /// </summary>
        int ItemCountReferencedByCategory(IUnitOfWork uow, int categoryId);

        IEnumerable<ISAPITransferMoneyEvent> GetItemsByCategoryId(IUnitOfWork uow, int categoryId);

        ITransferMoneyEvent GetNewItem(ITransferMoneyEventTemplate template);
    }
}
