using System.Collections.Generic;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IAccountRepository : IRepository<ISAPIAccount>
    {
        IEnumerable<int> GetProfitAndLossAccountIds(IUnitOfWork uow);

        IEnumerable<IAccountTreeNodeSummary> GetAccountTreeSummary(IUnitOfWork uow);

        /// <summary>Adds the amount to the opening balance of each account of the hierarchy.</summary>
        void UpdateOpeningBalances(IUnitOfWork uow, IAccountHierarchy hierarchy, decimal amount);
    }
}
