/*
 * Service contract for accounts, built on IBusinessObjectService. It adds per-account checks that
 * return bool, balance queries that return decimal, lookups by type, sub-type or identifier, and
 * level changes that each have a matching validation method returning IValidationResult.
 */
using VALNEVIK.Huxley.API.ValueObjects;
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.API.Services.Entities
{
    public interface IAccountService : IBusinessObjectService<IAccount>
    {
        bool IsDefaultAccount(int accountId);

        bool HasLinkedTaxCode(int accountId);

        bool HasLinkedTransaction(int accountId);

        bool HasLinkedCashTemplate(int accountId);

        bool HasLinkedTemplate(int accountId);

        bool HasLinkedInventory(int accountId);

        bool HasLinkedCard(int accountId);

        /// <summary>
        /// The cheque number comes first as a long, and the account id second as an int.
        /// </summary>
        void InsertChequeSequenceNumber(long lastChequeNumber, int accountId);

        bool HasLinkedSaleOrPurchase(int accountId);

        IAccount InsertCurrencyGainLossAccount();

        void DeleteCurrencyGainLossAccount(int accountId);

        IList<IAccount> GetAccountsByAccountType(AccountType accType);

        IList<IAccount> GetAccountsByAccountTypes(IList<AccountType> types);

        IList<IAccount> GetAccountsBySubAccountType(SubAccountType subAcctType);

        IList<IAccount> GetDetailAccounts();

        /// <summary>
        /// Unlike its IList neighbours, this takes and returns IEnumerable, so callers that need
        /// indexing or a count must materialise the result first.
        /// </summary>
        IEnumerable<IAccount> GetAccountsBySubAccountTypes(IEnumerable<SubAccountType> types);

        IList<IAccount> GetDetailAccountsBySubAccountTypes(IList<SubAccountType> types);

        IList<IAccount> GetPostableAccounts();

        IList<IAccount> GetForeignCurrencyAccounts();

        IList<IAccount> GetProfitAndLossAccounts();

        IList<IAccount> GetBalanceSheetAccounts();

        IEnumerable<IAccountTreeNodeSummary> GetAccountTreeSummary();

        /// <summary>
        /// Along with the account id, callers must supply an as-at date and the is13Period flag.
        /// </summary>
        decimal GetBeginningBalance(int accountId, DateTime asAt, bool is13Period);

        decimal GetCurrentBalance(int accountId);

        decimal GetReconciledTotal(int accountId);

        string GetCurrencyGainLossAccountIdentifier();

        IAccountBankDetail GetNewAccountBankDetail();

        /// <summary>
        /// IncrementLevel and DecrementLevel each have a matching Validate method, so a caller can
        /// check a level change before making it.
        /// </summary>
        void IncrementLevel(int accountId);

        IValidationResult ValidateForIncrement(int accountId);

        void DecrementLevel(int accountId);

        IValidationResult ValidateForDecrement(int accountId);

        bool HasNonZeroAccountBudgets(int accountId);

        bool HasNonZeroBudget(int accountId);

        int GetIncrementedLevelFromParentAccount(IAccount parentAccount);

        bool IsAccountExists(int accountId);

        /// <summary>
        /// This returns ISAPIAccount rather than IAccount and takes an attachToContext flag.
        /// </summary>
        IEnumerable<ISAPIAccount> GetAllItems(bool attachToContext);

        IEnumerable<IAccount> GetAllVisibleItemsWithCreditOrPaymentAccount();

        IAccount GetVisibleItemWithBankOrCredit();

        decimal GetReconcileCalculatedBalance(int accountId, DateTime statementDate);

        /// <summary>
        /// IsPostableAccount and IsHeaderAccount return bool?, so callers must handle null as well
        /// as true and false.
        /// </summary>
        bool? IsPostableAccount(int accountId);

        bool? IsHeaderAccount(int accountId);

        /// <summary>
        /// This identifier lookup returns a sequence of ISAPIAccount, while the next one returns a
        /// single IAccount.
        /// </summary>
        IEnumerable<ISAPIAccount> GetAccountsByIdentifier(string identifier);

        IAccount GetAccountByIdentifier(string identifier);

        IAccount GetTopAccountBySubAccountType(SubAccountType subAccountType);

        IInventoryItemDefaultAccountIds GetInventoryItemDefaultAccountIds();
    }
}
