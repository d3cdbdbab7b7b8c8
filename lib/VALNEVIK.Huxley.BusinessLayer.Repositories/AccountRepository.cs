using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.DataAccessLayer;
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

        /// <summary>
        /// The account tree: one node per account, linked to its parent, each able to name the company's
        /// default accounts.
        /// </summary>
        public IEnumerable<IAccountTreeNodeSummary> GetAccountTreeSummary(IUnitOfWork uow)
        {
            var accounts = Table(uow).AsNoTracking().ToList();
            var defaults = new Dictionary<DefaultAccountSettingType, IAccountTreeNodeSummary>();
            var nodes = accounts.ToDictionary(a => a.RecordID, a => new AccountTreeNodeSummary(a.RecordID, a.IsCredit,
                a.IsProfitAndLossAccount, a.ForeignCurrencyId != null, defaults));
            foreach (var account in accounts.Where(a => a.ParentPtr != null && nodes.ContainsKey(a.ParentPtr.Value)))
            {
                nodes[account.RecordID].ParentAccount = nodes[account.ParentPtr.Value];
            }
            foreach (var setting in ((HuxleyDataContext)uow).Set<DefaultAccountSetting>().AsNoTracking().ToList())
            {
                if (setting.AccountId != null && nodes.ContainsKey(setting.AccountId.Value))
                {
                    defaults[setting.SettingType] = nodes[setting.AccountId.Value];
                }
            }
            return nodes.Values.Cast<IAccountTreeNodeSummary>().ToList();
        }

        /// <summary>Whether accounts of this type close to earnings at the end of the year.</summary>
        public static bool IsProfitAndLossType(AccountType type)
        {
            return ProfitAndLossTypes.Contains(type);
        }

        public void UpdateOpeningBalances(IUnitOfWork uow, IAccountHierarchy hierarchy, decimal amount)
        {
            var ids = hierarchy.ToList();
            foreach (var account in Table(uow).Where(a => ids.Contains(a.RecordID)).ToList())
            {
                account.OpeningBalanceValue += amount;
            }
        }
    }
}
