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
            return Table(uow).Count(e => e.CategoryId == categoryId);
        }

        public IEnumerable<ISAPITransferMoneyEvent> GetItemsByCategoryId(IUnitOfWork uow, int categoryId)
        {
            return Table(uow).Where(e => e.CategoryId == categoryId).ToList();
        }
    }
}
