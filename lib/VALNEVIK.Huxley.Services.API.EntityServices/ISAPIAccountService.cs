/*
 * Declares the account service used inside the caller's IDataSession. It has a set of bool checks
 * for links to an account id, and lookups by account type, sub-type, tax code, identifier and id
 * list. It also has operations that recalculate balances or delete registers. Some members return
 * IAccount and others return the service-side ISAPIAccount, so callers must match the return type.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    public interface ISAPIAccountService : IIntAccountService, ISAPIBusinessObjectService<IAccount>
    {
        /// <summary>
        /// Each of these checks takes only an account id and returns a bool. Taken together, they
        /// let a caller test a range of link kinds before changing an account.
        /// </summary>
        bool IsDefaultAccount(IDataSession ds, int accountId);

        bool HasLinkedTaxCode(IDataSession ds, int accountId);

        bool HasLinkedTransaction(IDataSession ds, int accountId);

        bool HasLinkedCashTemplate(IDataSession ds, int accountId);

        bool HasLinkedTemplate(IDataSession ds, int accountId);

        bool HasLinkedInventory(IDataSession ds, int accountId);

        bool HasLinkedCard(IDataSession ds, int accountId);

        bool HasLinkedPayrollCategory(IDataSession ds, int accountId);

        bool HasLinkedJobBalance(IDataSession ds, int accountId);

        bool HasLinkedJobBudget(IDataSession ds, int accountId);

        bool HasLinkedJobRegister(IDataSession ds, int accountId);

        bool HasLinkedSaleOrPurchase(IDataSession ds, int accountId);

        bool HasLinkedOrdersQuotes(IDataSession ds, int accountId);

        bool HasLinkedTimeBillingActivity(IDataSession ds, int accountId);

        /// <summary>
        /// Declared void and keyed only by the account id, so the caller learns nothing about how
        /// many registers went.
        /// </summary>
        void DeleteAllReferencedAccountsRegisters(IDataSession ds, int accountId);

        IEnumerable<ISAPIAccount> GetAccountsByTaxcodeId(IDataSession ds, int taxcodeId);

        IEnumerable<IAccount> GetAccountsByAccountType(IDataSession ds, AccountType accType);

        IEnumerable<IAccount> GetAccountsByAccountTypes(IDataSession ds, IEnumerable<AccountType> types);

        IEnumerable<IAccount> GetAccountsBySubAccountType(IDataSession ds, SubAccountType subAccType);

        IEnumerable<IAccount> GetDetailAccounts(IDataSession ds);

        IEnumerable<ISAPIAccount> GetAccountsBySubAccountTypes(IDataSession ds, IEnumerable<SubAccountType> types);

        IEnumerable<IAccount> GetDetailAccountsBySubAccountTypes(IDataSession ds, IEnumerable<SubAccountType> types);

        IEnumerable<IAccount> GetPostableAccounts(IDataSession ds);

        IEnumerable<IAccount> GetForeignCurrencyAccounts(IDataSession ds);

        IEnumerable<IAccount> GetProfitAndLossAccounts(IDataSession ds);

        IEnumerable<int> GetProfitAndLossAccountIds(IDataSession ds);

        IEnumerable<IAccount> GetBalanceSheetAccounts(IDataSession ds);

        IEnumerable<int> GetBalanceSheetAccountIds(IDataSession ds);

        /// <summary>
        /// The result depends on the asAt date and the is13Period flag together.
        /// </summary>
        decimal GetBeginningBalance(IDataSession ds, int accountId, DateTime asAt, bool is13Period);

        decimal CalculateAccountRegisterTotal(IDataSession ds, IAccount account);

        /// <summary>
        /// The parameter is named reconcileAccountIds, but the signature accepts any int sequence
        /// and returns ISAPIAccount items.
        /// </summary>
        IEnumerable<ISAPIAccount> GetItemsById(IDataSession ds, IEnumerable<int> reconcileAccountIds);

        void RecalculateHistoricalOpeningBalance(IDataSession ds, IEnumerable<IAccount> editedAccounts);

        void SetChildrenOnAccount(IDataSession ds, int accountId);

        /// <summary>
        /// These return bool? rather than bool, so callers must handle a null result as well as
        /// true and false.
        /// </summary>
        bool? IsPostableAccount(IDataSession ds, int accountId);

        bool? IsHeaderAccount(IDataSession ds, int accountId);

        /// <summary>
        /// This plural form returns a sequence of ISAPIAccount for an identifier. The singular form
        /// below returns one IAccount.
        /// </summary>
        IEnumerable<ISAPIAccount> GetAccountsByIdentifier(IDataSession ds, string identifier);

        IAccount GetAccountByIdentifier(IDataSession ds, string identifier);
    }
}
