/*
 * Answers questions about the chart of accounts: lookups by id, identifier, type or sub-type,
 * checks on one account, and the account tree. Enum values are cast to short before a query
 * because the type columns are stored as shorts. The fixed ProfitAndLossTypes list divides
 * profit-and-loss accounts from balance-sheet accounts, which are all the others. Most lists are
 * ordered by identifier, and GetAccountTreeSummary and UpdateOpeningBalances work on an account
 * hierarchy or the whole chart.
 */
using VALNEVIK.Huxley.API.ValueObjects;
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
        public bool IsAccountReferencedByProfitSplit(IUnitOfWork uow, int accountId)
        {
            // An account is in use when some profit split names it as either its current or its
            // retained earnings account.
            return ((HuxleyDataContext)uow).Set<ProfitSplitAllocation>().Any(a => a.CurrentEarningsAccountRecordId == accountId || a.RetainedEarningsAccountRecordId == accountId);
        }

        public bool IsAccountReferencedByBankFeedAccounts(IUnitOfWork uow, int accountId)
        {
            // The bank feed accounts are kept by the online bank feed service; the company file holds none.
        return false;
        }

        public bool IsAccountReferencedByBankFeedRules(IUnitOfWork uow, int accountId)
        {
            // The bank feed rules are kept by the online bank feed service; the company file holds none.
            return false;
        }

        public IEnumerable<ISAPIAccount> GetDetailAccounts(IUnitOfWork uow)
        {
            // Header accounts are left out, since only detail accounts take postings.
            return Table(uow).Where(a => !a.IsHeader).OrderBy(a => a.Identifier).ToList();
        }

        public IEnumerable<IAccount> GetAccountsByAccountTypes(IUnitOfWork uow, IEnumerable<AccountType> types)
        {
            // The enums become shorts first, so Contains can be turned into a SQL IN on the
            // AcctType column.
            var values = types.Select(t => (short)t).ToList();
            return Table(uow).Where(a => values.Contains(a.AcctType)).OrderBy(a => a.Identifier).ToList();
        }

        public IEnumerable<ISAPIAccount> GetAccountsByAccountType(IUnitOfWork uow, AccountType type)
        {
            var value = (short)type;
            return Table(uow).Where(a => a.AcctType == value).OrderBy(a => a.Identifier).ToList();
        }

        public IEnumerable<ISAPIAccount> GetAccountsBySubAccountTypes(IUnitOfWork uow, IEnumerable<SubAccountType> types)
        {
            var values = types.Select(t => (short)t).ToList();
            return Table(uow).Where(a => values.Contains(a.SubAcctType)).OrderBy(a => a.Identifier).ToList();
        }

        public IEnumerable<IAccount> GetForeignCurrencyAccounts(IUnitOfWork uow)
        {
            return Table(uow).Where(a => a.ForeignCurrencyId != null).OrderBy(a => a.Identifier).ToList();
        }

        public IEnumerable<IAccount> GetProfitAndLossAccounts(IUnitOfWork uow)
        {
            // Uses the same fixed list as IsProfitAndLossType.
            var types = ProfitAndLossTypes.Select(t => (short)t).ToList();
            return Table(uow).Where(a => types.Contains(a.AcctType)).OrderBy(a => a.Identifier).ToList();
        }

        public IEnumerable<IAccount> GetBalanceSheetAccounts(IUnitOfWork uow)
        {
            var types = ProfitAndLossTypes.Select(t => (short)t).ToList();
            // A balance-sheet account is any account whose type is not in the profit-and-loss
            // list, so a type that is in neither group also lands here.
            return Table(uow).Where(a => !types.Contains(a.AcctType)).OrderBy(a => a.Identifier).ToList();
        }

        public IEnumerable<int> GetBalanceSheetAccountIds(IUnitOfWork uow)
        {
            var types = ProfitAndLossTypes.Select(t => (short)t).ToList();
            return Table(uow).Where(a => !types.Contains(a.AcctType)).Select(a => a.RecordID).ToList();
        }

        public IEnumerable<IAccount> GetChildren(IUnitOfWork uow, int accountId)
        {
            return Table(uow).Where(a => a.ParentPtr == accountId).OrderBy(a => a.Identifier).ToList();
        }

        public IAccount GetPreviousHeaderAccount(IUnitOfWork uow, AccountType type, string identifier)
        {
            // The header that comes last before the identifier in the chart's order, within the same account type.
            var value = (short)type;
            // The identifiers are compared ordinally in memory, so "1-1000" comes before "1-2000"
            // and before "1-a". The nearest lower identifier wins; the result is null when none is
            // lower.
            return Table(uow).Where(a => a.AcctType == value && a.IsHeader).AsEnumerable()
                .Where(a => string.CompareOrdinal(a.Identifier, identifier) < 0)
                .OrderByDescending(a => a.Identifier, System.StringComparer.Ordinal).FirstOrDefault();
        }

        public IAccount GetPreviousAccount(IUnitOfWork uow, AccountType type, string identifier)
        {
            var value = (short)type;
            // Works like the header lookup above but takes detail accounts as well.
            return Table(uow).Where(a => a.AcctType == value).AsEnumerable()
                .Where(a => string.CompareOrdinal(a.Identifier, identifier) < 0)
                .OrderByDescending(a => a.Identifier, System.StringComparer.Ordinal).FirstOrDefault();
        }

        public IAccountBankDetail GetNewAccountBankDetail()
        {
            return new AccountBankDetail();
        }

        public IEnumerable<ISAPIAccount> GetItemsById(IUnitOfWork uow, IEnumerable<int> ids)
        {
            var list = ids.ToList();
            return Table(uow).Where(a => list.Contains(a.RecordID)).ToList();
        }

        public IEnumerable<ISAPIAccount> GetAllItems(IUnitOfWork uow, bool attachToContext)
        {
            // Without attachment the accounts are read untracked, so changes made to them are not
            // saved by this unit of work.
            return (attachToContext ? Table(uow) : Table(uow).AsNoTracking()).OrderBy(a => a.Identifier).ToList();
        }

        public IEnumerable<IAccount> GetAllVisibleItemsWithCreditOrPaymentAccount(IUnitOfWork uow)
        {
            var bank = (short)SubAccountType.Bank;
            var credit = (short)SubAccountType.CreditCard;
            // Visible detail accounts with a bank or credit card sub-type, ordered by identifier;
            // the method below returns the first of the same list.
            return Table(uow).Where(a => a.IsVisible && !a.IsHeader && (a.SubAcctType == bank || a.SubAcctType == credit)).OrderBy(a => a.Identifier).ToList();
        }

        public IAccount GetVisibleItemWithBankOrCredit(IUnitOfWork uow)
        {
            var bank = (short)SubAccountType.Bank;
            var credit = (short)SubAccountType.CreditCard;
            return Table(uow).Where(a => a.IsVisible && !a.IsHeader && (a.SubAcctType == bank || a.SubAcctType == credit)).OrderBy(a => a.Identifier).FirstOrDefault();
        }

        /// <summary>Whether the account takes postings: not a header, posting not disabled; null when there is no such account.</summary>
        public bool? IsPostableAccount(IUnitOfWork uow, int accountId)
        {
            // Only the two flags are read, not the whole row.
            var account = Table(uow).Where(a => a.RecordID == accountId).Select(a => new { a.IsHeader, a.PostingDisabled }).FirstOrDefault();
            return account == null ? (bool?)null : !account.IsHeader && !account.PostingDisabled;
        }

        public bool IsAccountType(IUnitOfWork uow, int accountId, IEnumerable<AccountType> types)
        {
            var values = types.Select(t => (short)t).ToList();
            // False both when the account does not exist and when its type is not one of those
            // asked for.
            return Table(uow).Any(a => a.RecordID == accountId && values.Contains(a.AcctType));
        }

        public bool IsHeaderAccount(IUnitOfWork uow, int accountId)
        {
            return Table(uow).Any(a => a.RecordID == accountId && a.IsHeader);
        }

        public IEnumerable<ISAPIAccount> GetAccountsByIdentifier(IUnitOfWork uow, string identifier)
        {
            // More than one account can share an identifier here; the method below returns only
            // the first match.
            return Table(uow).Where(a => a.Identifier == identifier).ToList();
        }

        public IAccount GetAccountByIdentifier(IUnitOfWork uow, string identifier)
        {
            return Table(uow).FirstOrDefault(a => a.Identifier == identifier);
        }

        public IInventoryItemDefaultAccountIds GetInventoryItemDefaultAccountIds(IUnitOfWork uow)
        {
            // The first detail accounts of the chart's inventory sections: an asset, an income and a cost of sales account.
            var details = Table(uow).Where(a => !a.IsHeader).OrderBy(a => a.Identifier).AsEnumerable().ToList();
            // Each id is null when the chart has no such detail account. Bank accounts are skipped
            // for the asset, and either cost-of-sales type counts for the third id.
            return new InventoryItemDefaultAccountIds
            {
                AssetAccountId = details.FirstOrDefault(a => a.AccountType == AccountType.Asset && a.SubType != SubAccountType.Bank)?.RecordID,
                IncomeAccountId = details.FirstOrDefault(a => a.AccountType == AccountType.Income)?.RecordID,
                CostOfSalesAccountId = details.FirstOrDefault(a => a.AccountType == AccountType.CostOfSales || a.AccountType == AccountType.CostOfSale)?.RecordID
            };
        }
        /// <summary>
        /// Every type that closes to earnings; it is used by both the profit-and-loss and the
        /// balance-sheet queries.
        /// </summary>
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
            // Every node shares the one defaults dictionary, which is filled only after all the
            // nodes exist, so a node can name any default account.
            var nodes = accounts.ToDictionary(a => a.RecordID, a => new AccountTreeNodeSummary(a.RecordID, a.IsCredit,
                a.IsProfitAndLossAccount, a.ForeignCurrencyId != null, defaults) { IsHeader = a.IsHeader, AccountType = a.AccountType });
            // A parent that is not among the accounts read leaves ParentAccount null.
            foreach (var account in accounts.Where(a => a.ParentPtr != null && nodes.ContainsKey(a.ParentPtr.Value)))
            {
                nodes[account.RecordID].ParentAccount = nodes[account.ParentPtr.Value];
            }
            foreach (var setting in ((HuxleyDataContext)uow).Set<DefaultAccountSetting>().AsNoTracking().ToList())
            {
                // Settings with no account, or with an account that is not in the tree, are
                // skipped; a later setting of the same type replaces an earlier one.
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
            // Each account of the hierarchy that exists gets the amount added once; the change is
            // left for the caller to submit.
            foreach (var account in Table(uow).Where(a => ids.Contains(a.RecordID)).ToList())
            {
                account.OpeningBalanceValue += amount;
            }
        }
    }
}
