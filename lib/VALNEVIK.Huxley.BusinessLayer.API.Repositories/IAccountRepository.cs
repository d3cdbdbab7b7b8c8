/*
 * Repository contract for the chart of accounts; every method declared here except
 * GetNewAccountBankDetail takes the unit of work it runs in. It answers reference checks against
 * profit splits and bank feed accounts and rules, gives lists filtered by type, subtype, foreign
 * currency and profit-and-loss or balance-sheet side, walks the tree through children and the
 * previous account or header by identifier, and tests whether an account is postable or a header.
 * UpdateOpeningBalances works with IAccountHierarchy to change an account and its parents by one
 * amount.
 */
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using System.Collections.Generic;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IAccountRepository : IRepository<ISAPIAccount>
    {
        bool IsAccountReferencedByProfitSplit(IUnitOfWork uow, int accountId);

        bool IsAccountReferencedByBankFeedAccounts(IUnitOfWork uow, int accountId);

        bool IsAccountReferencedByBankFeedRules(IUnitOfWork uow, int accountId);

        IEnumerable<ISAPIAccount> GetDetailAccounts(IUnitOfWork uow);

        /// <summary>
        /// The plural form takes several types and returns IAccount, while the single-type form
        /// below returns ISAPIAccount.
        /// </summary>
        IEnumerable<IAccount> GetAccountsByAccountTypes(IUnitOfWork uow, IEnumerable<AccountType> types);

        IEnumerable<ISAPIAccount> GetAccountsByAccountType(IUnitOfWork uow, AccountType type);

        IEnumerable<ISAPIAccount> GetAccountsBySubAccountTypes(IUnitOfWork uow, IEnumerable<SubAccountType> types);

        IEnumerable<IAccount> GetForeignCurrencyAccounts(IUnitOfWork uow);

        IEnumerable<IAccount> GetProfitAndLossAccounts(IUnitOfWork uow);

        IEnumerable<IAccount> GetBalanceSheetAccounts(IUnitOfWork uow);

        /// <summary>
        /// Gives only the ids of the balance-sheet accounts, not the accounts.
        /// </summary>
        IEnumerable<int> GetBalanceSheetAccountIds(IUnitOfWork uow);

        IEnumerable<IAccount> GetChildren(IUnitOfWork uow, int accountId);

        IAccount GetPreviousHeaderAccount(IUnitOfWork uow, AccountType type, string identifier);

        IAccount GetPreviousAccount(IUnitOfWork uow, AccountType type, string identifier);

        /// <summary>
        /// Needs no unit of work, unlike every other call declared here.
        /// </summary>
        IAccountBankDetail GetNewAccountBankDetail();

        IEnumerable<ISAPIAccount> GetItemsById(IUnitOfWork uow, IEnumerable<int> ids);

        IEnumerable<ISAPIAccount> GetAllItems(IUnitOfWork uow, bool attachToContext);

        IEnumerable<IAccount> GetAllVisibleItemsWithCreditOrPaymentAccount(IUnitOfWork uow);

        IAccount GetVisibleItemWithBankOrCredit(IUnitOfWork uow);

        /// <summary>
        /// Returns bool?, so callers must handle null as well as true and false.
        /// </summary>
        bool? IsPostableAccount(IUnitOfWork uow, int accountId);

        bool IsHeaderAccount(IUnitOfWork uow, int accountId);

        /// <summary>Whether the account is of one of the types.</summary>
        bool IsAccountType(IUnitOfWork uow, int accountId, IEnumerable<AccountType> types);

        /// <summary>
        /// Gives a sequence for an identifier, while GetAccountByIdentifier below gives a single
        /// account.
        /// </summary>
        IEnumerable<ISAPIAccount> GetAccountsByIdentifier(IUnitOfWork uow, string identifier);

        IAccount GetAccountByIdentifier(IUnitOfWork uow, string identifier);

        IInventoryItemDefaultAccountIds GetInventoryItemDefaultAccountIds(IUnitOfWork uow);

        /// <summary>
        /// Gives only the ids of the profit-and-loss accounts, not the accounts.
        /// </summary>
        IEnumerable<int> GetProfitAndLossAccountIds(IUnitOfWork uow);

        IEnumerable<IAccountTreeNodeSummary> GetAccountTreeSummary(IUnitOfWork uow);

        /// <summary>Adds the amount to the opening balance of each account of the hierarchy.</summary>
        void UpdateOpeningBalances(IUnitOfWork uow, IAccountHierarchy hierarchy, decimal amount);
    }
}
