using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class AccountRepository : RepositoryBase<Account, ISAPIAccount>, IAccountRepository
    {
        private static readonly AccountType[] ProfitAndLossTypes =
        {
            AccountType.Income, AccountType.Revenue, AccountType.Cost, AccountType.CostOfGoodsSold, AccountType.CostOfSale,
            AccountType.CostOfSales, AccountType.DirectCost, AccountType.Expense, AccountType.OtherIncome,
            AccountType.OtherRevenue, AccountType.OtherExpense
        };

        /// <summary>
        /// The ids of the income, cost of sales and expense accounts (those that close to earnings).
        /// </summary>
        public IEnumerable<int> GetProfitAndLossAccountIds(IUnitOfWork uow)
        {
            var types = ProfitAndLossTypes.Select(t => (short)t).ToList();
            return Table(uow).Where(a => types.Contains(a.AcctType)).Select(a => a.RecordID).ToList();
        }

        public IEnumerable<IAccountTreeNodeSummary> GetAccountTreeSummary(IUnitOfWork uow)
        {
            return Table(uow).ToList();
        }
    }
}
