/*
 * Keeps a company file's chart of accounts consistent as accounts are inserted, updated, moved
 * between levels and deleted. It also keeps related data in step: parent header balances, account
 * levels, bank and credit card identifier sequences, and per-account balance rows. Behaviour
 * splits on the company preference for alpha identifiers. With numeric identifiers, an account's
 * parent is worked out from where its identifier sorts; with alpha identifiers, the parent set on
 * the account decides its level. The base service drives insert, update and delete and calls the
 * OnInsertItem, OnUpdateItem, OnBeforeItemDelete and validation overrides here, and the
 * after-hooks emit account events. Most queries come in pairs: a public overload that opens its
 * own session and one that takes the caller's IDataSession.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.OrderQuote;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.Services.TimeBilling;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.API.Framework.Data;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityFinancial;
using VALNEVIK.Huxley.Services.API.EntityOrderQuote;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.EntityTimeBilling;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Journal;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.API.ValueObjects;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Services.Events;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.ARLive.Account;
using VALNEVIK.Huxley.Utilities.General;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;

namespace VALNEVIK.Huxley.Services.Entities
{
    /// <summary>
    /// Provides typical data services for collections of <see cref="IAccount">Accounts</see>.
    /// </summary>
    [RegisterProfiledType(typeof(IAccountService))]
    [EndpointContract(typeof(IIntAccountService))]
    public class AccountService : BusinessObjectService<IAccount, ISAPIAccount>, ISAPIAccountService
    {
        /// <summary>
        /// Shared by all instances; the public constructor hands it to the default account event
        /// service it builds.
        /// </summary>
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Backing fields for the lazily created services below. Each stays null until its property
        /// is first read, and the created service is then reused for the lifetime of this instance.
        /// </summary>
        private ISAPIAccountFinancialService _accountFinancialService;
        private ISAPIAccountBudgetService _accountBudgetService;
        private ISAPIAccountRegisterService _accountRegisterService;
        private ISAPIAccountBalanceService _accountBalanceService;
        /// <summary>
        /// Set once by the constructor; used only by the after-insert, after-update and
        /// after-delete hooks to emit Create, Update and Delete events.
        /// </summary>
        private readonly IAccountEventService _accountEventService;
        /// <summary>Initializes a new instance of the <see cref="AccountService" /> class.</summary>
        /// <param name="companyFile">The company file.</param>
        public AccountService(ICompanyFile companyFile) : this(companyFile, new AccountEventService(_logger, companyFile, new AccountEventFactory())) { }

        /// <summary>
        /// Takes the event service directly instead of building the default one from the shared
        /// logger and a new event factory; the base constructor receives the company file either
        /// way.
        /// </summary>
        internal AccountService(ICompanyFile companyFile, IAccountEventService accountEventService) : base(companyFile) { _accountEventService = accountEventService; }

        /// <summary>
        /// Casts the base Repository on every read, so the repository supplied for accounts must
        /// implement IAccountRepository, or the first use throws InvalidCastException.
        /// </summary>
        private IAccountRepository AccountRepository { get { return (IAccountRepository) Repository; } }

        private ISAPIAccountFinancialService AccountFinancialService
        {
            get
            {
                return _accountFinancialService ??
                    (_accountFinancialService = CompanyFile.Application.CreateService<ISAPIAccountFinancialService>(CompanyFile));
            }
        }
        private ISAPIAccountBudgetService AccountBudgetService
        {
            get
            {
                // The application is asked for the IAccountBudgetService contract, and the result
                // is cast to the ISAPI interface because the budget lookups and deletes used here
                // live on that interface.
                return _accountBudgetService ??
                    (_accountBudgetService = (ISAPIAccountBudgetService)CompanyFile.Application.CreateService<IAccountBudgetService>(CompanyFile));
            }
        }
        private ISAPIAccountRegisterService AccountRegisterService
        {
            get
            {
                return _accountRegisterService ??
                    (_accountRegisterService = (ISAPIAccountRegisterService)CompanyFile.Application.CreateService<IAccountRegisterService>(CompanyFile));
            }
        }

        /// <summary>
        /// Cached preferences service; the preferences themselves are fetched again on each read of
        /// UseAlphaAccountIdentifier.
        /// </summary>
        private ICompanyPreferencesService _companyPreferencesService;

        private ICompanyPreferencesService CompanyPreferencesService
        {
            get
            {
                return _companyPreferencesService ??
                    (_companyPreferencesService = CompanyFile.Application.CreateService<ICompanyPreferencesService>(CompanyFile));
            }
        }

        /// <summary>
        /// Calls GetPreferences on every read, so one insert or update may query the preferences
        /// several times. The value decides which identifier scheme (numeric or alpha) the insert,
        /// update and level logic follows.
        /// </summary>
        private bool UseAlphaAccountIdentifier { get { return ((IIntCompanyPreferences)CompanyPreferencesService.GetPreferences()).UseAlphaAccountIdentifier; } }

        /// <summary>
        /// Same lazy pattern as the private service properties, but protected so derived services
        /// can reach the balance rows.
        /// </summary>
        protected ISAPIAccountBalanceService AccountBalanceService
        {
            get
            {
                if (_accountBalanceService == null)
                {
                    ISAPICompanyFile companyFile = CompanyFile;
                    _accountBalanceService = companyFile.Application.CreateService<ISAPIAccountBalanceService>(companyFile);
                }
                return _accountBalanceService;
            }
        }

        /// <summary>
        /// Reads the local-currency current balance from the account's balance row, not from the
        /// account entity; the foreign variant below reads CurrentBalanceForeign from the same row.
        /// </summary>
        private decimal GetAccountCurrentBalance(IDataSession ds, IAccount account)
        {
            return AccountBalanceService.GetItemByAccountId(ds, account.Id).CurrentBalance;
        }

        private decimal GetAccountCurrentBalanceForeign(IDataSession ds, IAccount account)
        {
            return AccountBalanceService.GetItemByAccountId(ds, account.Id).CurrentBalanceForeign;
        }

        private bool IsAccountCurrentBalanceZero(IDataSession ds, int id)
        {
            return AccountBalanceService.IsAccountCurrentBalanceZero(ds, id);
        }
        private bool IsAccountRegisterTotalZero(IDataSession ds, int id)
        {
            return AccountRegisterService.IsAccountRegisterTotalZero(ds, id);
        }

        /// <summary>
        /// Creates the default-account settings service on each call; true when the account is
        /// currently assigned to any default account setting.
        /// </summary>
        public bool IsDefaultAccount(IDataSession ds, int accountId)
        {
            return ((ISAPIDefaultAccountSettingsService)CompanyFile.Application.CreateService<IDefaultAccountSettingsService>(CompanyFile)).IsDefaultAccount(ds, accountId);
        }

        /// <summary>
        /// Opens a summary data session for the single check and disposes it when the result is
        /// returned.
        /// </summary>
        public bool IsDefaultAccount(int accountId)
        {
            using (IUnitOfWork uow = CompanyFile.GetSummaryDataSession())
                return IsDefaultAccount(uow, accountId);
        }

        /// <summary>
        /// True when any tax code uses the account as its collected account or its paid account.
        /// The paid-account query runs only when the collected-account query finds nothing.
        /// </summary>
        public bool HasLinkedTaxCode(IDataSession ds, int accountId)
        {
            ISAPITaxCodeService taxCodeService = (ISAPITaxCodeService)CompanyFile.Application.CreateService<ITaxCodeService>(CompanyFile);
            if (taxCodeService.HasTaxCodeCollectedAccountReferencedByAccountId(ds, accountId))
                return true;
            if (taxCodeService.HasTaxCodePaidAccountReferencedByAccountId(ds, accountId))
                return true;

            return false;
        }

        public bool HasLinkedTaxCode(int accountId)
        {
            using (IUnitOfWork uow = CompanyFile.GetSummaryDataSession())
                return HasLinkedTaxCode(uow, accountId);
        }

        /// <summary>
        /// Journal transactions are checked first. Orders and quotes count as linked transactions
        /// too, so this overlaps with HasLinkedSaleOrPurchase, and delete validation runs the order
        /// and quote queries through both.
        /// </summary>
        public bool HasLinkedTransaction(IDataSession ds, int accountId)
        {
            if (((ISAPIJournalService)CompanyFile.Application.CreateService<IJournalService>(CompanyFile)).HasJournalTransactionsReferenceAccountId(ds, accountId))
                return true;

            return HasLinkedOrdersQuotes(ds, accountId);
        }

        public bool HasLinkedTransaction(int accountId)
        {
            using (IUnitOfWork uow = CompanyFile.GetSummaryDataSession())
                return HasLinkedTransaction(uow, accountId);
        }

        /// <summary>
        /// True when a cash payment or cash receipt template references the account; the second
        /// query is skipped once the first matches.
        /// </summary>
        public bool HasLinkedCashTemplate(IDataSession ds, int accountId)
        {
            if (CompanyFile.Application.CreateService<ISAPICashPaymentEventTemplateService>(CompanyFile).HasReferenceAccountId(ds, accountId))
                return true;
            if (CompanyFile.Application.CreateService<ISAPICashReceiptEventTemplateService>(CompanyFile).HasReferenceAccountId(ds, accountId))
                return true;
            return false;
        }

        public bool HasLinkedCashTemplate(int accountId)
        {
            using (IUnitOfWork uow = CompanyFile.GetSummaryDataSession())
                return HasLinkedCashTemplate(uow, accountId);
        }

        public bool HasLinkedTemplate(int accountId)
        {
            using (IUnitOfWork uow = CompanyFile.GetSummaryDataSession())
                return HasLinkedTemplate(uow, accountId);
        }

        /// <summary>
        /// Checks eight template kinds in turn (general, purchase, purchase order, purchase quote,
        /// sale, sale order, sale quote and transfer money) and returns at the first one that
        /// references the account.
        /// </summary>
        public bool HasLinkedTemplate(IDataSession ds, int accountId)
        {
            if (CompanyFile.Application.CreateService<ISAPIGeneralAccountingEventTemplateService>(CompanyFile).HasReferenceAccountId(ds, accountId))
                return true;
            if (CompanyFile.Application.CreateService<ISAPIPurchaseEventTemplateService>(CompanyFile).HasReferenceAccountId(ds, accountId))
                return true;
            if (CompanyFile.Application.CreateService<ISAPIPurchaseOrderTemplateService>(CompanyFile).HasReferenceAccountId(ds, accountId))
                return true;
            if (CompanyFile.Application.CreateService<ISAPIPurchaseQuoteTemplateService>(CompanyFile).HasReferenceAccountId(ds, accountId))
                return true;
            if (CompanyFile.Application.CreateService<ISAPISaleEventTemplateService>(CompanyFile).HasReferenceAccountId(ds, accountId))
                return true;
            if (CompanyFile.Application.CreateService<ISAPISaleOrderTemplateService>(CompanyFile).HasReferenceAccountId(ds, accountId))
                return true;
            if (CompanyFile.Application.CreateService<ISAPISaleQuoteTemplateService>(CompanyFile).HasReferenceAccountId(ds, accountId))
                return true;
            if (CompanyFile.Application.CreateService<ISAPITransferMoneyTemplateService>(CompanyFile).HasReferenceAccountId(ds, accountId))
                return true;
            return false;
        }

        public bool HasLinkedInventory(IDataSession ds, int accountId)
        {
            if (CompanyFile.Application.CreateService<ISAPIItemService>(CompanyFile).HasItemByAccountId(ds, accountId))
                return true;
            return false;
        }

        public bool HasLinkedInventory(int accountId)
        {
            using (IUnitOfWork uow = CompanyFile.GetSummaryDataSession())
                return HasLinkedInventory(uow, accountId);
        }

        /// <summary>
        /// A card linked to the account is enough; otherwise employee payroll wage details are
        /// checked, and that check is limited to the AU compliance region.
        /// </summary>
        public bool HasLinkedCard(IDataSession ds, int accountId)
        {
            return ((ISAPICardService)CompanyFile.Application.CreateService<ICardService>(CompanyFile)).HasCardsLinkedToAccount(ds, accountId) || HasLinkedEmployeeWages(ds, accountId);
        }

        public bool HasLinkedCard(int accountId)
        {
            using (IUnitOfWork uow = CompanyFile.GetSummaryDataSession())
                return HasLinkedCard(uow, accountId);
        }

        private bool HasLinkedEmployeeWages(IDataSession ds, int accountId)
        {
            // Outside the AU compliance region this returns false without querying payroll
            // details, because the && short-circuits.
            return CompanyFile.ProductProfile.ComplianceRegion == ComplianceRegion.AU && ((ISAPIEmployeePayrollDetailsService)CompanyFile.Application.CreateService<IEmployeePayrollDetailsService>(CompanyFile)).HasReferenceToAccount(ds, accountId);
        }

        /// <summary>
        /// Checks each payroll category kind that can reference an account: wages, entitlement,
        /// deduction, expense, tax and the three superannuation kinds. It returns true at the first
        /// match.
        /// </summary>
        public bool HasLinkedPayrollCategory(IDataSession ds, int accountId)
        {
            if (((ISAPIWagesPayrollCategoryService)CompanyFile.Application.CreateService<IWagesPayrollCategoryService>(CompanyFile)).IsAccountReferenced(ds, accountId))
                return true;
            if (((ISAPIEntitlementPayrollCategoryService)CompanyFile.Application.CreateService<IEntitlementPayrollCategoryService>(CompanyFile)).IsAccountReferenced(ds, accountId))
                return true;
            if (((ISAPIDeductionPayrollCategoryService)CompanyFile.Application.CreateService<IDeductionPayrollCategoryService>(CompanyFile)).IsAccountReferenced(ds, accountId))
                return true;
            if (((ISAPIExpensePayrollCategoryService)CompanyFile.Application.CreateService<IExpensePayrollCategoryService>(CompanyFile)).IsAccountReferenced(ds, accountId))
                return true;
            if (((ISAPITaxPayrollCategoryService)CompanyFile.Application.CreateService<ITaxPayrollCategoryService>(CompanyFile)).IsAccountReferenced(ds, accountId))
                return true;
            if (((ISAPISuperannuationPayrollCategoryService<ISuperannuationDeductionBeforeTaxPayrollCategory>)CompanyFile.Application.CreateService<ISuperannuationDeductionBeforeTaxPayrollCategoryService>(CompanyFile)).IsAccountReferenced(ds, accountId))
                return true;
            if (((ISAPISuperannuationPayrollCategoryService<ISuperannuationDeductionAfterTaxPayrollCategory>)CompanyFile.Application.CreateService<ISuperannuationDeductionAfterTaxPayrollCategoryService>(CompanyFile)).IsAccountReferenced(ds, accountId))
                return true;
            if (((ISAPISuperannuationPayrollCategoryService<ISuperannuationExpensePayrollCategory>)CompanyFile.Application.CreateService<ISuperannuationExpensePayrollCategoryService>(CompanyFile)).IsAccountReferenced(ds, accountId))
                return true;

            return false;
        }

        public bool HasLinkedJobBalance(IDataSession ds, int accountId)
        {
            return ((ISAPIJobBalanceService)CompanyFile.Application.CreateService<IJobBalanceService>(CompanyFile)).HasJobBalanceByAccountId(ds, accountId);
        }

        public bool HasLinkedJobBudget(IDataSession ds, int accountId)
        {
            return ((ISAPIJobBudgetService)CompanyFile.Application.CreateService<IJobBudgetService>(CompanyFile)).HasJobBudgetByAccountId(ds, accountId);
        }

        /// <summary>
        /// Reads the account's identifier sequence in a short-lived unit of work that is disposed
        /// before the update, then saves the change through the sequence service's own UpdateItem.
        /// Accounts without a sequence, which are created here only for Bank and CreditCard
        /// subtypes, are left untouched.
        /// </summary>
        public void InsertChequeSequenceNumber(long lastChequeNumber, int accountId)
        {
            ISAPIAccountIdentifierSequenceService aiSeqService = CompanyFile.Application.CreateService<ISAPIAccountIdentifierSequenceService>(CompanyFile);
            ISAPIAccountIdentifierSequence aiSeq;
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork())
                aiSeq = aiSeqService.GetItemByAccountId(uow, accountId);

            if (aiSeq != null)
            {
                aiSeq.SequenceNumber.LastNumber = lastChequeNumber;
                aiSeqService.UpdateItem(aiSeq);
            }
        }


        public bool HasLinkedJobRegister(IDataSession ds, int accountId)
        {
            return ((ISAPIJobRegisterService)CompanyFile.Application.CreateService<IJobRegisterService>(CompanyFile)).HasItemsByAccount(ds, accountId);
        }

        /// <summary>
        /// Purchase events, then sale events, then open orders and quotes; the first reference
        /// found returns true.
        /// </summary>
        public bool HasLinkedSaleOrPurchase(IDataSession ds, int accountId)
        {
            if (((ISAPIPurchaseEventService)CompanyFile.Application.CreateService<IPurchaseEventService>(CompanyFile)).HasEventsReferenceAccountId(ds, accountId))
                return true;
            if (((ISAPISaleEventService)CompanyFile.Application.CreateService<ISaleEventService>(CompanyFile)).HasEventsReferenceAccountId(ds, accountId))
                return true;

            return HasLinkedOrdersQuotes(ds, accountId);
        }

        public bool HasLinkedSaleOrPurchase(int accountId)
        {
            using (IUnitOfWork uow = CompanyFile.GetSummaryDataSession())
                return HasLinkedSaleOrPurchase(uow, accountId);
        }

        /// <summary>
        /// Looks for references from purchase orders, purchase quotes, sale orders and sale quotes,
        /// in that order; false only when none of the four has one.
        /// </summary>
        public bool HasLinkedOrdersQuotes(IDataSession ds, int accountId)
        {
            if (((ISAPIPurchaseOrderService)CompanyFile.Application.CreateService<IPurchaseOrderService>(CompanyFile)).HasOrdersReferenceAccountId(ds, accountId))
                return true;
            if (((ISAPIPurchaseQuoteService)CompanyFile.Application.CreateService<IPurchaseQuoteService>(CompanyFile)).HasQuotesReferenceAccountId(ds, accountId))
                return true;

            if (((ISAPISaleOrderService)CompanyFile.Application.CreateService<ISaleOrderService>(CompanyFile)).HasOrdersReferenceAccountId(ds, accountId))
                return true;

            if (((ISAPISaleQuoteService)CompanyFile.Application.CreateService<ISaleQuoteService>(CompanyFile)).HasQuotesReferenceAccountId(ds, accountId))
                return true;
            return false;
        }

        public bool HasLinkedTimeBillingActivity(IDataSession ds, int accountId)
        {
            return ((ISAPIActivityService)CompanyFile.Application.CreateService<IActivityService>(CompanyFile)).IsAccountReferenced(ds, accountId);
        }

        /// <summary>
        /// Builds the account with the defaults below and inserts it through the single-argument
        /// InsertItem, so the normal insert hooks (parent placement, opening balance, balance row)
        /// run on it.
        /// </summary>
        public IAccount InsertCurrencyGainLossAccount()
        {
            IAccount account = CreateCurrencyGainLossAccount();
            return InsertItem(account);
        }

        /// <summary>
        /// Produces an unsaved, visible account of the CurrencyGainOrLoss subtype named "Currency
        /// Gain/Loss". Its identifier is the highest free Income slot, found by
        /// GetCurrencyGainLossAccountIdentifier.
        /// </summary>
        protected IAccount CreateCurrencyGainLossAccount()
        {
            ISAPIAccount account = (ISAPIAccount)GetNewItem();

            account.AccountName = "Currency Gain/Loss";
            account.Identifier = GetCurrencyGainLossAccountIdentifier();
            account.SubType = SubAccountType.CurrencyGainOrLoss;
            account.IsVisible = true;

            // The default tax code is optional; when the tax code service returns null, TaxCodeId
            // keeps whatever GetNewItem gave it.
            var defaultCode = GetDefaultTaxCode();
            if (defaultCode != null)
            {
                account.TaxCodeId = defaultCode.Id;
            }

            // With alpha identifiers there is no identifier-based parent search, so the account is
            // put one level below the single system level-1 header of the CurrencyGainOrLoss
            // subtype. With numeric identifiers the parent is chosen later by OnInsertItem.
            if (UseAlphaAccountIdentifier)
            {
                var parentAccount = GetTopAccountBySubAccountType(SubAccountType.CurrencyGainOrLoss);
                if (parentAccount != null)
                {
                    account.ParentAccountId = parentAccount.Id;
                    account.Level = parentAccount.Level + 1;
                }
            }
            return account;
        }

        /// <summary>
        /// Inserts the item.
        /// </summary>
        /// <param name="item">The item.</param>
        public override IAccount InsertItem(IAccount item, out IEnumerable<IValidationResult> validationResults)
        {
            // The public single-item insert does not ignore warnings, so any Error result makes
            // the call return null without completing the transaction.
            return InsertItem(item, out validationResults, false);
        }

        /// <summary>Inserts the new Account</summary>
        /// <param name="item">The Account to insert.</param>
        /// <param name="validationResults">Issues found while inserting the item.</param>
        /// <param name="ignoreWarnings">if set to <c>true</c> then insert.</param>
        /// <returns>Inserted Account if insertion successful. Else <c>null</c>.</returns>
        protected internal override IAccount InsertItem(IAccount item, out IEnumerable<IValidationResult> validationResults, bool ignoreWarnings)
        {
            // Insert and follow-up rows share one transaction scope; Complete is reached only when
            // no Error result came back, so the early return leaves the scope uncompleted.
            using (HuxleyTransactionScope transaction = new HuxleyTransactionScope(CompanyFile.Connection as ISAPIConnection))
            {
                var result = PerformInsert(item, out validationResults, ignoreWarnings);
                if (!ignoreWarnings) // if ignoreWarnings, errors should still halt
                {
                    if (validationResults.Any(x => x.Severity == Severity.Error))
                        return null; // validation failed
                }

                transaction.Complete();
                return result;
            }
        }

        /// <summary>
        /// Does the insert in its own unit of work in a fixed order: compute the account number,
        /// insert and validate, submit, then create the identifier sequence and balance row, and
        /// submit again. The second batch is keyed by newItem.Id, which is why the account is
        /// submitted first.
        /// </summary>
        private IAccount PerformInsert(IAccount item, out IEnumerable<IValidationResult> validationResults,
            bool ignoreWarnings)
        {
            IAccount newItem;
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork())
            {
                // AccountNumber is set before the insert so validation and storage see it: -1
                // under alpha identifiers, otherwise the integer parsed from Identifier.
                UpdateAccountNumber(item);

                if (ignoreWarnings)
                {
                    // When warnings are ignored no validation results are produced at all; the
                    // caller receives an empty sequence, so its later error check finds nothing.
                    validationResults = Enumerable.Empty<IValidationResult>();
                    newItem = InsertItem(uow, item, true);
                }
                else
                {
                    // Returning before SubmitChanges leaves the unit of work unsubmitted, so
                    // nothing from this attempt is written.
                    newItem = InsertItem(uow, item, true, out validationResults);
                    // if the validation failed, don't commit anything...
                    if (validationResults.Any(x => x.Severity == Severity.Error))
                        return null;
                }

                uow.SubmitChanges();

                ISAPIAccountIdentifierSequenceService accSeqService = CompanyFile.Application.CreateService<ISAPIAccountIdentifierSequenceService>(this.CompanyFile);
                // Only Bank and CreditCard accounts get an identifier sequence; a null from
                // GetNewItemByAccountId means no sequence is inserted.
                if (newItem.SubType == SubAccountType.Bank || newItem.SubType == SubAccountType.CreditCard)
                {
                    ISAPIAccountIdentifierSequence accIdSeq = accSeqService.GetNewItemByAccountId(uow, newItem.Id);
                    if (accIdSeq != null)
                        accSeqService.InsertItem(uow, accIdSeq, true);
                }

                // Every account that gets this far gets a balance row seeded from its opening
                // balance (see InsertAccountBalance).
                InsertAccountBalance(uow, newItem);

                uow.SubmitChanges();
            }
            return newItem;
        }

        /// <summary>Inserts the new Accounts</summary>
        /// <param name="items">The Accounts to insert.</param>
        /// <returns>Inserted Accounts.</returns>
        public override IEnumerable<IAccount> InsertItems(IEnumerable<IAccount> items)
        {
            IEnumerable<IValidationResult> validationResults;
            // Unlike the single-item InsertItem, this overload passes ignoreWarnings as true and
            // throws the results away, so warnings never stop the batch.
            return InsertItems(items, out validationResults, true);
        }

        /// <summary>Inserts the new Accounts</summary>
        /// <param name="items">The Accounts to insert.</param>
        /// <param name="validationResults">The validation results.</param>
        /// <returns>Inserted Accounts if insertion successful. Else an empty collection.</returns>
        public override IEnumerable<IAccount> InsertItems(IEnumerable<IAccount> items, out IEnumerable<IValidationResult> validationResults)
        {
            // Passes ignoreWarnings as false, so an Error result anywhere in the batch makes the
            // call return an empty collection.
            return InsertItems(items, out validationResults, false);
        }

        /// <summary>
        /// Inserts multiple items in the same transaction.
        /// </summary>
        protected internal override IEnumerable<IAccount> InsertItems(IEnumerable<IAccount> items, out IEnumerable<IValidationResult> validationResults, bool ignoreWarnings)
        {
            // Same pattern as the single-item insert: an Error result skips Complete and returns
            // an empty collection instead of null.
            using (HuxleyTransactionScope transaction = new HuxleyTransactionScope(CompanyFile.Connection as ISAPIConnection))
            {
                var result = PerformInsertItems(items, out validationResults, ignoreWarnings);
                if (!ignoreWarnings) // if ignoreWarnings, errors should still halt
                {
                    if (validationResults.Any(x => x.Severity == Severity.Error))
                        return Enumerable.Empty<IAccount>(); // validation failed
                }

                transaction.Complete();
                return result;
            }
        }

        /// <summary>
        /// Unlike PerformInsert, the accounts themselves are inserted by the base InsertItems; this
        /// method then adds the identifier sequences and balance rows for the returned accounts in
        /// one extra unit of work.
        /// </summary>
        private IEnumerable<IAccount> PerformInsertItems(IEnumerable<IAccount> items,
            out IEnumerable<IValidationResult> validationResults, bool ignoreWarnings)
        {
            // Every account number is computed before the base insert, mirroring PerformInsert, so
            // validation sees the final number.
            items.ForEach(p => UpdateAccountNumber(p));

            IEnumerable<IAccount> inserted;
            if (ignoreWarnings)
            {
                inserted = base.InsertItems(items, out validationResults, true);
            }
            else
            {
                inserted = base.InsertItems(items, out validationResults, false);
                // if the validation failed, don't commit anything...
                if (validationResults.Any(x => x.Severity == Severity.Error))
                    return Enumerable.Empty<IAccount>();
            }

            // One unit of work and one SubmitChanges cover the follow-up rows for the whole batch:
            // a sequence for each Bank or CreditCard account and a balance row for every account.
            ISAPIAccountIdentifierSequenceService accSeqService = CompanyFile.Application.CreateService<ISAPIAccountIdentifierSequenceService>(this.CompanyFile);
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork())
            {
                foreach (IAccount newItem in inserted)
                {
                    if (newItem.SubType == SubAccountType.Bank || newItem.SubType == SubAccountType.CreditCard)
                    {
                        ISAPIAccountIdentifierSequence accIdSeq = accSeqService.GetNewItemByAccountId(uow, newItem.Id);
                        if (accIdSeq != null)
                            accSeqService.InsertItem(uow, accIdSeq, true);
                    }
                    InsertAccountBalance(uow, newItem);
                }

                uow.SubmitChanges();
            }
            return inserted;
        }

        /// <summary>
        /// Called by InsertItem before inserting.
        /// </summary>
        /// <remarks>
        /// The account is placed under its parent account.
        /// </remarks>
        protected override void OnInsertItem(IDataSession ds, IAccount item)
        {
            // Runs inside the base insert, before the item is stored. It places the account in the
            // hierarchy, pushes its opening balance up to its parents, then lets the base hook
            // run.
            ISAPIAccount account = (ISAPIAccount)item;

            // Numeric identifiers: the parent comes from where the identifier sorts
            // (GetCorrectParent), and with no preceding header the account keeps the parent and
            // level it arrived with.
            if (!UseAlphaAccountIdentifier)
            {
                IAccount parent = GetCorrectParent(ds, account);

                if (parent != null)
                    MoveAccountToParent(account, parent);
            }
            else if (account.ParentAccountId != null)
            {
                // Alpha identifiers: the caller's ParentAccountId is kept and only the level is
                // derived. The parent is read through GetItemById, which uses its own session, and
                // a missing parent or a level above 4 throws.
                IAccount parent = GetItemById(account.ParentAccountId.Value);
                account.Level = GetIncrementedLevelFromParentAccount(parent);
            }

            // On insert the whole opening balance is the change against the tracked value, and
            // CheckOpeningBalance passes that change to the financial service.
            CheckOpeningBalance(ds, account);

            base.OnInsertItem(ds, account);
        }

        /// <summary>
        /// Called by UpdateItem before updating.
        /// </summary>
        protected override void OnUpdateItem(IDataSession ds, IAccount item)
        {
            // Alpha identifiers recompute balances from parent and opening-balance changes and
            // then relevel the subtree. Numeric identifiers instead re-place the account when its
            // identifier moved, apply opening-balance changes and handle a header turning into a
            // detail account.
            if (UseAlphaAccountIdentifier)
            {
                UpdateAlphaIdentifierAccountBalances(ds, item);
                AssignLevel(ds, item);
            }
            else
            {
                UpdateAccountBalances(ds, item);
                CheckOpeningBalance(ds, item);
                CheckIsHeader(ds, item);
            }

            // Recomputed on every update because the identifier may have changed.
            UpdateAccountNumber(item);
            // Must compare SubType against TrackedSubType, so it runs before the base hook.
            CheckBankCreditSubType(ds, item);

            base.OnUpdateItem(ds, item);
        }

        /// <summary>
        /// Alpha identifiers carry no numeric account number, so -1 is stored; otherwise the number
        /// is parsed from Identifier by AccountUtility.
        /// </summary>
        private void UpdateAccountNumber(IAccount item)
        {
            if (UseAlphaAccountIdentifier)
                item.AccountNumber = -1;
            else
                item.AccountNumber = AccountUtility.GetIntAccountNumberFromIdentifier(item.Identifier);
        }

        protected override void OnAfterItemUpdated(IDataSession ds, IAccount item)
        {
            _accountEventService.TryEmitAccountEvent(item, AccountEventAction.Update);
        }

        /// <summary>Deletes the system account for the currency gain/loss.</summary>
        public void DeleteCurrencyGainLossAccount(int accountId)
        {
            // Clears the CurrencyExchange default-account setting and reinitialises the settings,
            // so the account no longer counts as a default account. It then deletes the account in
            // a new unit of work. First throws InvalidOperationException when no CurrencyExchange
            // setting exists.
            Authorize();
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork())
            {
                IEnumerable<IDefaultAccountSetting> daSettings = CompanyFile.DefaultAccountSettingsService.GetDefaultAccounts();
                var cgSetting = daSettings.Where(a => a.SettingType == DefaultAccountSettingType.CurrencyExchange).First();
                cgSetting.AccountId = null;

                CompanyFile.DefaultAccountSettingsService.InitializeDefaultAccounts(daSettings);

                // A validation exception from the delete is caught and discarded, so SubmitChanges
                // still runs and the call returns normally even when the account was not deleted.
                try
                {
                    var account = GetItemById(uow, accountId);
                    DeleteItem(uow, account);
                }
                catch (HuxleyValidationException) { }

                uow.SubmitChanges();
            }
        }

        protected override IEnumerable<IValidationResult> PerformUpdateValidation(IDataSession ds, IAccount entity)
        {

            // Keeps every base update result; the currency check can only add to them.
            ISAPIAccount account = (ISAPIAccount)entity;
            List<IValidationResult> results = base.PerformUpdateValidation(ds, account).ToList();
            // An unchanged currency keeps the base results. A changed currency adds this warning
            // to them.
            if (account.ForeignCurrencyId == account.TrackedCurrencyId) // Currency change not allowed.
            {
                return results;
            }

            // Added as a Warning, not an Error, with the account as its business object.
            var currencyResult = new ValidationResult
            {
                BusinessObject = account,
                Severity = Severity.Warning,
                Code = ValidationCodes.AccountCurrencyCannotChange
            };

            results.Add(currencyResult);
            return results;
        }

        protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, IAccount itemToDelete)
        {
            // Every rule is checked and its result added, rather than stopping at the first
            // failure, so the caller sees every reason the delete is blocked. Only the last three
            // results set Severity (Warning); the rest keep ValidationResult's default.
            List<IValidationResult> results = base.PerformDeleteValidation(ds, itemToDelete).ToList();
            ISAPIAccount account = (ISAPIAccount)itemToDelete;


            // Level 0 and level 1 accounts are the roots of the tree and cannot be deleted.
            if (account.Level <= 1)
                results.Add(new ValidationResult { BusinessObject = account, Code = ValidationCodes.RootAccountCannotBeDeleted });
            if (HasLinkedSaleOrPurchase(ds, account.Id))
                results.Add(new ValidationResult { BusinessObject = account, Code = ValidationCodes.CannotDeleteAccountsLinkedToSalesOrPurchase });
            if (HasLinkedTransaction(ds, account.Id))
                results.Add(new ValidationResult { BusinessObject = account, Code = ValidationCodes.AccountHasTransaction });
            // Cash templates and the other template kinds report the same
            // AccountHasTransactionTemplate code, so both can appear for one account.
            if (HasLinkedCashTemplate(ds, account.Id))
                results.Add(new ValidationResult { BusinessObject = account, Code = ValidationCodes.AccountHasTransactionTemplate });
            if (HasLinkedTemplate(ds, account.Id))
                results.Add(new ValidationResult { BusinessObject = account, Code = ValidationCodes.AccountHasTransactionTemplate });

            if (HasLinkedTaxCode(ds, account.Id))
                results.Add(new ValidationResult { BusinessObject = account, Code = ValidationCodes.AccountHasTaxCodeAssignment });

            if (IsDefaultAccount(ds, account.Id))
                results.Add(new ValidationResult { BusinessObject = account, Code = ValidationCodes.CannotDeleteDefaultAccounts });

            if (HasLinkedCard(ds, account.Id))
                results.Add(new ValidationResult { BusinessObject = account, Code = ValidationCodes.CannotDeleteAccountsLinkedToBankingDetails });
            if (HasLinkedJobBalance(ds, account.Id))
                results.Add(new ValidationResult { BusinessObject = account, Code = ValidationCodes.AccountHasJobBalance });

            if (HasLinkedJobBudget(ds, account.Id))
                results.Add(new ValidationResult { BusinessObject = account, Code = ValidationCodes.AccountHasJobBudget });

            if (HasLinkedJobRegister(ds, account.Id))
                results.Add(new ValidationResult { BusinessObject = account, Code = ValidationCodes.AccountHasJobRegister });
            if (HasNonZeroAccountBudgets(ds, account.Id))
                results.Add(new ValidationResult { BusinessObject = account, Code = ValidationCodes.AccountHasNonZeroBudget });

            if (HasLinkedInventory(ds, account.Id))
                results.Add(new ValidationResult { BusinessObject = account, Code = ValidationCodes.AccountHasInventory });

            if (HasLinkedPayrollCategory(ds, account.Id))
                results.Add(new ValidationResult { BusinessObject = account, Code = ValidationCodes.CannotDeleteAccountLinkedToPayrollSetups });

            // The balance row and the account registers are checked separately; a non-zero value
            // in either adds its own result.
            if (!IsAccountCurrentBalanceZero(ds, account.Id))
                results.Add(new ValidationResult { BusinessObject = account, Code = ValidationCodes.AccountCurrentBalanceNotZero });
            if (!IsAccountRegisterTotalZero(ds, account.Id))
                results.Add(new ValidationResult { BusinessObject = account, Code = ValidationCodes.AccountRegisterTotalNotZero });

            if (HasLinkedTimeBillingActivity(ds, account.Id))
                results.Add(new ValidationResult { BusinessObject = account, Code = ValidationCodes.AccountIsReferencedByTimeBillingActivity });

            // Bank feed accounts, bank feed rules and profit splits only warn: the delete can go
            // ahead while they still point at the account.
            if (IsAccountReferencedByBankFeedAccounts(ds, account.Id))
                results.Add(new ValidationResult { BusinessObject = itemToDelete, Code = ValidationCodes.AccountIsReferencedByBankFeedAccountsDelWarning, Severity = Severity.Warning });

            if (IsAccountReferencedByBankFeedRules(ds, account.Id))
                results.Add(new ValidationResult { BusinessObject = itemToDelete, Code = ValidationCodes.AccountIsReferencedByBankFeedRulesDelWarning, Severity = Severity.Warning });

            if (IsAccountReferencedByProfitSplit(ds, account.Id))
                results.Add(new ValidationResult { BusinessObject = itemToDelete, Code = ValidationCodes.AccountIsReferencedByProfitSplitDelWarning, Severity = Severity.Warning });

            return results;
        }

        /// <summary>
        /// These three repository checks cast the session to IUnitOfWork, so callers must pass a
        /// unit of work or the cast throws.
        /// </summary>
        private bool IsAccountReferencedByProfitSplit(IDataSession ds, int accountId)
        {
            return AccountRepository.IsAccountReferencedByProfitSplit((IUnitOfWork)ds, accountId);
        }

        private bool IsAccountReferencedByBankFeedAccounts(IDataSession ds, int accountId)
        {
            return AccountRepository.IsAccountReferencedByBankFeedAccounts((IUnitOfWork)ds, accountId);
        }

        private bool IsAccountReferencedByBankFeedRules(IDataSession ds, int accountId)
        {
            return AccountRepository.IsAccountReferencedByBankFeedRules((IUnitOfWork)ds, accountId);
        }

        /// <summary>
        /// Runs before the account row is removed. Child accounts move up to the deleted account's
        /// parent, with every descendant level lowered by one and balances left as they are. The
        /// account's own dependent rows (sequence, registers, budgets and balance row) are deleted
        /// in the same session.
        /// </summary>
        protected override void OnBeforeItemDelete(IDataSession ds, IAccount itemToDelete)
        {
            DecrementChildren(ds, itemToDelete, true);

            // Only Bank and CreditCard accounts get an identifier sequence on insert, so only they
            // are checked for one to remove.
            if (itemToDelete.SubType == SubAccountType.Bank || itemToDelete.SubType == SubAccountType.CreditCard)
            {
                ISAPIAccountIdentifierSequenceService accIdSeqService = CompanyFile.Application.CreateService<ISAPIAccountIdentifierSequenceService>(this.CompanyFile);
                ISAPIAccountIdentifierSequence accIdSeq = accIdSeqService.GetItemByAccountId(ds, itemToDelete.Id);
                if (accIdSeq != null)
                    accIdSeqService.DeleteItem(ds, accIdSeq);
            }

            DeleteAllReferencedAccountsRegisters(ds, itemToDelete.Id);

            // Budgets are deleted one by one through the budget service, in the same session as
            // the account.
            foreach (var accountBudget in this.AccountBudgetService.GetItemsByAccountId(ds, itemToDelete.Id))
                this.AccountBudgetService.DeleteItem(ds, accountBudget);

            // The balance row goes last, after the registers and budgets that belong to the
            // account.
            DeleteAccountBalance(ds, itemToDelete.Id);
        }

        protected override void OnAfterItemDelete(IDataSession ds, IAccount itemToDelete)
        {
            _accountEventService.TryEmitAccountEvent(itemToDelete, AccountEventAction.Delete);
        }

        /// <summary>
        /// Creates a fresh register service rather than using the cached AccountRegisterService,
        /// then deletes each register row for the account in the caller's session.
        /// </summary>
        public void DeleteAllReferencedAccountsRegisters(IDataSession ds, int accountId)
        {
            ISAPIAccountRegisterService accRegServ = (ISAPIAccountRegisterService)CompanyFile.Application.CreateService<IAccountRegisterService>(CompanyFile);
            IEnumerable<IAccountRegister> regs = accRegServ.GetItemsByAccountId(ds, accountId);
            foreach (IAccountRegister reg in regs)
            {
                accRegServ.DeleteItem(ds, reg);
            }
        }

        /// <summary>
        /// Retrieves the account object based on the supplied id.
        /// </summary>
        /// <remarks>
        /// This version of GetItemById disables caching as much of the existing POS code depends
        /// on the caching behaviour of older Huxley classes.
        /// </remarks>
        public override IAccount GetItemById(int id)
        {
            Authorize();
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(true))
            {
                // Caching is switched off on this session only, so each call reads the account
                // from the store instead of a cached copy.
                uow.CachingEnabled = false;
                return AccountRepository.GetItemById(uow, id);
            }
        }

        public IEnumerable<ISAPIAccount> GetAccountsByTaxcodeId(IDataSession ds, int taxcodeId)
        {
            // Filters detail accounts by tax code; header accounts are not considered.
            return AccountRepository.GetDetailAccounts((IUnitOfWork)ds).Where(a => a.TaxCodeId == taxcodeId);
        }

        public IList<IAccount> GetAccountsByAccountType(AccountType accType)
        {
            Authorize();
            using (IDataSession uow = CompanyFile.GetNewUnitOfWork(true))
            {
                // ToList materialises the accounts before the session is disposed.
                return GetAccountsByAccountType(uow, accType).ToList();
            }
        }

        public IEnumerable<IAccount> GetAccountsByAccountType(IDataSession ds, AccountType accType)
        {
            // Wraps the single type in a one-element array so the plural repository query serves
            // both overloads.
            AccountType[] types = { accType };
            return GetAccountsByAccountTypes(ds, types);
        }

        public IList<IAccount> GetAccountsByAccountTypes(IList<AccountType> types)
        {
            Authorize();
            using (IDataSession uow = CompanyFile.GetNewUnitOfWork(true))
            {
                return GetAccountsByAccountTypes(uow, types).ToList();
            }
        }

        public IEnumerable<IAccount> GetAccountsByAccountTypes(IDataSession ds, IEnumerable<AccountType> types)
        {
          return AccountRepository.GetAccountsByAccountTypes((IUnitOfWork)ds, types);
        }


        public IList<IAccount> GetAccountsBySubAccountType(SubAccountType subAcctType)
        {
            Authorize();
            using (IDataSession uow = CompanyFile.GetNewUnitOfWork(true))
            {
                return GetAccountsBySubAccountType(uow, subAcctType).ToList();
            }
        }

        public IEnumerable<IAccount> GetAccountsBySubAccountType(IDataSession ds, SubAccountType subAccType)
        {
            SubAccountType[] types = { subAccType };
            return GetAccountsBySubAccountTypes(ds, types);
        }

        public IList<IAccount> GetDetailAccounts()
        {
            Authorize();
            using (IDataSession uow = CompanyFile.GetNewUnitOfWork(true))
            {
                return GetDetailAccounts(uow).ToList();
            }
        }
        public IEnumerable<IAccount> GetDetailAccounts(IDataSession ds)
        {
            return AccountRepository.GetDetailAccounts((IUnitOfWork)ds);
        }

        public IEnumerable<IAccount> GetAccountsBySubAccountTypes(IEnumerable<SubAccountType> types)
        {
            Authorize();
            using (IDataSession ds = CompanyFile.GetNewUnitOfWork(true))
            {
                return GetAccountsBySubAccountTypes(ds, types);
            }
        }

        /// <summary>Get all the accounts by sub type.</summary>
        /// <remarks>Note that this method will retrieve all account objects within the given subaccount types.
        /// User beware - this may not be a big set at all.</remarks>
        public IEnumerable<ISAPIAccount> GetAccountsBySubAccountTypes(IDataSession ds, IEnumerable<SubAccountType> types)
        {
            return AccountRepository.GetAccountsBySubAccountTypes((IUnitOfWork)ds, types);
        }

        public IList<IAccount> GetDetailAccountsBySubAccountTypes(IList<SubAccountType> types)
        {
            Authorize();
            using (IDataSession ds = CompanyFile.GetNewUnitOfWork(true))
            {
                return GetDetailAccountsBySubAccountTypes(ds, types).ToList();
            }
        }

        public IEnumerable<IAccount> GetDetailAccountsBySubAccountTypes(IDataSession ds, IEnumerable<SubAccountType> types)
        {
            // Header accounts are dropped from the subtype query, leaving only detail accounts.
            return GetAccountsBySubAccountTypes(ds, types).Where(a => a.IsHeader == false);
        }

        /// <summary>
        /// Retrieves all accounts that are postable (ie. the actual detail account objects).
        /// </summary>
        public IList<IAccount> GetPostableAccounts()
        {
            Authorize();
            using (IDataSession uow = CompanyFile.GetNewUnitOfWork(true))
            {
                return GetPostableAccounts(uow).ToList();
            }
        }

        /// <summary>Finds all detail accounts that support a foreign currency.</summary>
        public IList<IAccount> GetForeignCurrencyAccounts()
        {
            Authorize();
          using (IDataSession uow = CompanyFile.GetNewUnitOfWork(true))
          {
            return GetForeignCurrencyAccounts(uow).ToList();
          }
        }

        public IList<IAccount> GetProfitAndLossAccounts()
        {
            Authorize();
            using (IDataSession uow = CompanyFile.GetNewUnitOfWork(true))
                return GetProfitAndLossAccounts(uow).ToList();
        }

        public IList<IAccount> GetBalanceSheetAccounts()
        {
            Authorize();
            using (IDataSession uow = CompanyFile.GetNewUnitOfWork(true))
                return GetBalanceSheetAccounts(uow).ToList();
        }

        public IEnumerable<IAccount> GetPostableAccounts(IDataSession ds)
        {
            // Starts from detail accounts and keeps those whose IsPostable flag is set.
            return AccountRepository.GetDetailAccounts((IUnitOfWork)ds).Where(a => a.IsPostable);
        }

        public IEnumerable<IAccount> GetForeignCurrencyAccounts(IDataSession ds)
        {
          return AccountRepository.GetForeignCurrencyAccounts((IUnitOfWork)ds);
        }

        public IEnumerable<IAccount> GetProfitAndLossAccounts(IDataSession ds)
        {
            return AccountRepository.GetProfitAndLossAccounts((IUnitOfWork)ds);
        }

        public IEnumerable<int> GetProfitAndLossAccountIds(IDataSession ds)
        {
            return AccountRepository.GetProfitAndLossAccountIds((IUnitOfWork)ds);
        }

        public IEnumerable<IAccount> GetBalanceSheetAccounts(IDataSession ds)
        {
            return AccountRepository.GetBalanceSheetAccounts((IUnitOfWork)ds);
        }

        public IEnumerable<int> GetBalanceSheetAccountIds(IDataSession ds)
        {
            return AccountRepository.GetBalanceSheetAccountIds((IUnitOfWork)ds);
        }

        public IEnumerable<IAccountTreeNodeSummary> GetAccountTreeSummary()
        {
            Authorize();
            using (IDataSession uow = CompanyFile.GetNewUnitOfWork(true))
            {
                return AccountRepository.GetAccountTreeSummary((IUnitOfWork)uow);
            }
        }

        private IEnumerable<IAccount> GetChildren(IDataSession ds, int accountId)
        {
            return AccountRepository.GetChildren((IUnitOfWork)ds, accountId);
        }

        /// <summary>
        /// Finds the nearest header above a given level. Among header accounts of the same account
        /// type whose identifier sorts before this one and whose level is below newLevel, the last
        /// in identifier order wins. Example: for newLevel 3 with headers 1-0000 (level 1), 1-1000
        /// (level 2) and 1-1200 (level 3) before it, 1-1000 is chosen. Last throws when nothing
        /// matches. The query goes through the public overload, which opens its own session.
        /// </summary>
        private int GetParentIdByLevel(IAccount account, int newLevel)
        {
            return GetAccountsByAccountType(account.AccountType)
                .Where(a => a.IsHeader && String.Compare(a.Identifier, account.Identifier) < 0 && a.Level < newLevel)
                .OrderBy(a => a.Identifier)
                .Last()
                .Id;
        }

        /// <summary>
        /// Starts from the nearest preceding header account of the same type and walks up its
        /// parents while the account number does not share a suitable prefix. The loop runs
        /// newParent.Level - 1 times, fixed at the start, taking prefixes of length i down to 1.
        /// The account number must therefore be at least that long for Substring to succeed.
        /// </summary>
        private IAccount GetCorrectParent(IDataSession ds, IAccount account)
        {
            var newParent = AccountRepository.GetPreviousHeaderAccount((IUnitOfWork)ds, account.AccountType, account.Identifier);

            if (newParent == null)
                return null;

            // Walk up from the previous header account, one level at a time, towards the ideal parent
            string accountNumber = AccountUtility.GetAccountNumberFromIdentifier(account.Identifier);
            for (int i = newParent.Level - 1; i > 0; i--)
            {
                string formattedAccountNumber = accountNumber.Substring(0, i);
                // Example with number strings 1300 for the account and 1200 for a level-3 header:
                // at i = 2, prefix 13 does not match 1200, so the walk steps to that header's
                // parent. At i = 1, prefix 1 matches, and the walk stops there for a detail
                // account.
                if (AccountUtility.GetAccountNumberFromIdentifier(newParent.Identifier).StartsWith(formattedAccountNumber))
                {
                    // A detail account stays under the first ancestor whose number shares the
                    // prefix.
                    if (!account.IsHeader)
                        continue;
                    // For a header account, a shared prefix keeps the current ancestor only when
                    // that ancestor is at level 3 or the prefix parses to 0; otherwise the walk
                    // climbs further. Convert.ToInt32 throws FormatException if the prefix is not
                    // numeric.
                    if (newParent.Level != 3 && Convert.ToInt32(formattedAccountNumber).CompareTo(0) != 0)
                        continue;
                }
                if (newParent.ParentAccountId != null)
                    newParent = Repository.GetItemById((IUnitOfWork)ds, (int)newParent.ParentAccountId);
            }

            return newParent;
        }
        /// <summary>
        /// Keeps the current parent when an identifier change does not move the account past any
        /// other account of its type. It counts accounts sorting before the tracked identifier and
        /// before the new one; equal counts mean the same position. Example: with A1, A3 and A5,
        /// renaming A2 to A2.5 keeps the count at 1, while renaming it to A4 raises it to 2 and
        /// triggers GetCorrectParent.
        /// </summary>
        private IAccount GetParent(IDataSession ds, ISAPIAccount account)
        {
            IEnumerable<ISAPIAccount> accs = AccountRepository.GetAccountsByAccountType((IUnitOfWork)ds, account.AccountType);
            int count =
                accs.Count(a => account.TrackedIdentifier.Value.CompareTo(
                                    a.TrackedIdentifier.Value) > 0);
            if (accs.Count(
                a =>
                    account.Identifier.
                        CompareTo(a.Identifier) > 0) == count)
            {
                if (account.ParentAccountId == null)
                    return null;
                return Repository.GetItemById((IUnitOfWork)ds, (int)account.ParentAccountId);
            }

            return GetCorrectParent(ds, account);
        }

        /// <summary>
        /// Gets the opening balance of the account as at a particular date.
        /// </summary>
        /// <remarks>
        /// This version allows beginning of year balance to be calculated on previous Fiscal Year
        /// </remarks>
        public decimal GetBeginningBalance(int accountId, DateTime asAt, bool is13Period)
        {
            using (IDataSession ds = CompanyFile.GetNewUnitOfWork(true))
            {
                return GetBeginningBalance(ds, accountId, asAt, is13Period);
            }
        }

        /// <summary>
        /// Returns 0 when the account is missing or asAt is earlier than the day before the
        /// conversion date. Otherwise it sums a starting amount, whole months of register activity
        /// up to the end of the previous month, and journal transactions from the first of asAt's
        /// month up to just before asAt.
        /// </summary>
        public decimal GetBeginningBalance(IDataSession ds, int accountId, DateTime asAt, bool is13Period)
        {
            decimal amount = 0;
            IAccount account = AccountRepository.GetItemById((IUnitOfWork)ds, accountId);
            IAccountingProperties accProps = CompanyFile.AccountingProperties;
            if (account != null && asAt >= accProps.ConvertDate.AddDays(-1)) // We don't know the Account's value for the day before the conversion date.
            {
                DateTime activityStart;
                // One second before the first day of asAt's month, i.e. the last instant of the
                // previous month; for asAt on the 15th, the register months end with the month
                // before.
                DateTime activityEnd = DateUtility.GetFirstDayOfThisMonth(asAt).AddSeconds(-1);

                // Balance sheet accounts start from their opening balance, negated for credit
                // accounts, so the result is on a debit-positive basis.
                if (account.IsBalanceSheetAccount)
                {
                    amount = account.OpeningBalance.Value;
                    if (account.IsCredit)
                        amount = -amount;
                }

                // Profit and loss accounts restart each financial year, so on the exact first day
                // of the current year the balance is 0 with no activity added.
                if (account.IsProfitAndLossAccount && asAt.Date == accProps.StartOfFinancialYear)
                {
                    amount = 0;
                }
                else if (account.IsProfitAndLossAccount)
                {
                    // When the previous month end falls in the current financial year, activity
                    // runs from the start of that year.
                    if (activityEnd >= accProps.StartOfFinancialYear)
                        activityStart = accProps.StartOfFinancialYear;
                    else
                    {
                        // The fiscal year that contains activityEnd: months up to LastFiscalMonth
                        // belong to the calendar year, later months to the next one. Example:
                        // LastFiscalMonth 6 and activityEnd in month 3 of year Y give Y, and month
                        // 9 gives Y+1. With CurrentFiscalYear Y+2, the current year's start is
                        // moved back two years.
                        int startingFiscalYear = activityEnd.Month <= accProps.LastFiscalMonth ?
                            activityEnd.Year : activityEnd.Year + 1;
                        activityStart = accProps.StartOfFinancialYear.AddYears(startingFiscalYear - accProps.CurrentFiscalYear);
                    }

                    amount += GetActivityTotal(ds, account, activityStart, activityEnd);
                }
                else
                {
                    // Accounts that are not profit and loss accumulate all register activity since
                    // the conversion date.
                    amount += GetActivityTotal(ds, account, accProps.ConvertDate, activityEnd);
                }

                // Register totals cover whole months only, so the days of asAt's own month before
                // asAt come from journal transactions, up to one second before asAt.
                DateTime currentPeriod = DateUtility.GetFirstDayOfThisMonth(asAt);
                if (asAt > currentPeriod)
                    amount += GetAccountTransactionTotal((IUnitOfWork)ds, account, currentPeriod, asAt.AddSeconds(-1));
            }

            return amount;
        }

        /// <summary>
        /// Gets the current balance of the current account.
        /// </summary>
        /// <param name="accountId">Account Id</param>
        public decimal GetCurrentBalance(int accountId)
        {
            // Reads the stored current balance from the balance row in a summary session; no
            // register or journal totals are involved.
            using (IDataSession uow = CompanyFile.GetSummaryDataSession(true))
                return AccountBalanceService.GetItemByAccountId(uow, accountId).CurrentBalance;
        }

        /// <summary>
        /// Gets the reconciled balance of the passed-in account.
        /// </summary>
        /// <param name="ds">Repository data session</param>
        /// <param name="account">Bank account to retrieve reconciled balance for</param>
        /// <returns>The bank account's reconciled balance.</returns>
        private decimal GetReconciledTotal(IDataSession ds, IAccount account)
        {
            // Foreign-currency accounts are reconciled in their foreign balance, others in the
            // local balance. The unreconciled journal total is negated for credit accounts and
            // added. Example: balance 1000 and unreconciled total 200 on a credit account give
            // 800.
            decimal currentBalance = account.ForeignCurrencyId.HasValue ? GetAccountCurrentBalanceForeign(ds, account) : GetAccountCurrentBalance(ds, account);
            decimal unReconciledTotal = ((ISAPIJournalService)CompanyFile.Application.CreateService<IJournalService>(CompanyFile)).GetUnReconciledTotal(ds, account.Id);
            if (account.IsCredit)
                unReconciledTotal = -unReconciledTotal;
            return currentBalance + unReconciledTotal;
        }

        public decimal GetReconciledTotal(int accountId)
        {
            using (IDataSession uow = CompanyFile.GetNewUnitOfWork(true))
            {
                IAccount account = AccountRepository.GetItemById((IUnitOfWork)uow, accountId);
                return GetReconciledTotal(uow, account);
            }
        }

        /// <summary>
        /// Provides the total for all activity on the account within the given date ranges, inclusive.
        /// Returns 0 if the conversion date is greater than the end date.
        /// </summary>
        private decimal GetActivityTotal(IDataSession ds, IAccount account, DateTime startDate, DateTime endDate)
        {
            // Register totals are requested by year and month, so only the year and month of
            // startDate and endDate matter, and the day and time are ignored. Credit accounts are
            // negated to the same debit-positive basis as GetBeginningBalance.
            decimal amount = 0;
            IAccountingProperties accProps = CompanyFile.AccountingProperties;
            if (startDate < accProps.ConvertDate)
                startDate = accProps.ConvertDate;
            if (endDate >= startDate)
            {
                amount = ((ISAPIAccountRegisterService)CompanyFile.Application.CreateService<IAccountRegisterService>(CompanyFile)).
                    GetLocalCurrencyActivityTotalByDateRange(
                    ds, account.Id, startDate.Year, startDate.Month, endDate.Year, endDate.Month);
                if (account.IsCredit)
                    amount = -amount;
            }
            return amount;
        }

        private decimal GetAccountTransactionTotal(IUnitOfWork uow, IAccount account, DateTime fromDate, DateTime toDate)
        {
            // Sums journal transactions for the account between the two instants through the
            // journal transaction repository; the repository returned by the factory must
            // implement IJournalTransactionRepository.
            return ((IJournalTransactionRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIJournalTransaction>()).GetAccountTransactionTotal(uow, account.Id, fromDate, toDate);
        }

        /// <summary>
        /// Gets the first account identifier to be used that is unique and available for Currency Gain/Loss
        /// </summary>
        public string GetCurrencyGainLossAccountIdentifier()
        {
            // Scans Income account identifiers downward from 9999 (level starts at 10000 and is
            // decremented before use) until the formatted identifier is not already taken.
            // Example: if the identifiers for 9999 and 9998 exist, the one for 9997 is returned.
            string searchIdentifier;
            int level = 10000;
            AccountType accType = AccountType.Income;
            IList<IAccount> accounts = GetAccountsByAccountType(accType);
            do
            {
                level = level - 1;
                searchIdentifier = AccountUtility.FormatAccountNumber((int)accType, level);
            }
            while (accounts.Any(a => a.Identifier == searchIdentifier));

            return AccountUtility.FormatAccountNumber((int)accType, level);
        }

        private ITaxCode GetDefaultTaxCode()
        {
            // May return null; CreateCurrencyGainLossAccount then leaves the tax code unset.
            return Application.CreateService<ITaxCodeService>(this.CompanyFile).GetDefaultTaxCode();
        }

        public IAccountBankDetail GetNewAccountBankDetail()
        {
            Authorize();
            return AccountRepository.GetNewAccountBankDetail();
        }

        #region Levels
        /// <summary>
        /// Nearest account of the same type whose identifier sorts before this one, header or
        /// detail; the level rules compare against it.
        /// </summary>
        private IAccount GetPreviousAccount(IDataSession ds, IAccount account)
        {
            return AccountRepository.GetPreviousAccount((IUnitOfWork)ds, account.AccountType, account.Identifier);
        }

        /// <summary>
        /// Increments the level of the provided account.
        /// </summary>
        /// <param name="accountId">Account id to be incremented.</param>
        public void IncrementLevel(int accountId)
        {
            // Validation failure surfaces as a validation exception from the private overload,
            // which happens before SubmitChanges, so nothing is saved.
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork())
            {
                IncrementLevel(uow, accountId);
                uow.SubmitChanges();
            }
        }

        /// <summary>
        /// Increments the level of the provided account.
        /// </summary>
        /// <param name="uow">Unit of work to increment the level on.</param>
        /// <param name="accountId">Account id to be incremented.</param>
        private void IncrementLevel(IUnitOfWork uow, int accountId)
        {
            // Order matters. The level is raised first, and then the parent is the nearest
            // preceding header at a lower level, which GetParentIdByLevel finds from the new
            // level. Children are rearranged against that new parent, and only then are the
            // account's current and opening balances added to the new parent.
            IValidationResult validationResult = ValidateForIncrement(uow, accountId);
            if (validationResult.Code != ValidationCodes.Success)
                throw new HuxleyValidationException(validationResult);

            ISAPIAccount account = Repository.GetItemById(uow, accountId);

            account.Level++;
            account.ParentAccountId = GetParentIdByLevel(account, account.Level);

            IncrementChildren(uow, account);

            AddToParentCurrentBalance(uow, account, false, true);
            AddToParentOpenBalance(uow, account, account.OpeningBalance.Value, account.IsCredit, false, true);
        }

        /// <summary>
        /// Works through the children in the order GetChildren returns them. Leading detail
        /// children go one level deeper and stay under the account. From the first header child on,
        /// that child and every later child are reparented to the account's new parent, and their
        /// current balances are moved from the account to that parent.
        /// </summary>
        private void IncrementChildren(IUnitOfWork uow, IAccount account)
        {
            bool hasChangedParent = false;
            var children = GetChildren(uow, account.Id).ToList();
            var cBals = AccountBalanceService.GetItemsByAccountIds(uow, children.Select(x => x.Id)).ToList();

            foreach (ISAPIAccount child in children)
            {
                if (child.IsHeader == false && !hasChangedParent)
                {
                    child.Level++;
                }
                else
                {
                    // A child with no balance row counts as zero, so the reparenting still happens
                    // without changing balances.
                    var cBal = cBals.SingleOrDefault(x => x.AccountId == child.Id);
                    AddToCurrentBalance(uow, account, cBal != null ? cBal.CurrentBalance : decimal.Zero, child.IsCredit, false, false);
                    child.ParentAccountId = account.ParentAccountId;
                    AddToParentCurrentBalance(uow, child, false, true);
                    hasChangedParent = true;
                }
            }
        }

        /// <summary>
        /// Validates whether the account is able to be increased in level.
        /// </summary>
        /// <param name="accountId">Account id to validate.</param>
        /// <returns>Validation result.</returns>
        public IValidationResult ValidateForIncrement(int accountId)
        {
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(true))
            {
                return ValidateForIncrement(uow, accountId);
            }
        }

        /// <summary>
        /// Every result carries Severity.Warning, so callers decide by Code. Only accounts at level
        /// 2 or deeper can be incremented, and headers only at exactly level 2. The previous
        /// account must exist and be either deeper or a header at the same level. Example: a
        /// level-2 detail account after a level-2 header passes; after a level-2 detail account it
        /// fails.
        /// </summary>
        private IValidationResult ValidateForIncrement(IUnitOfWork uow, int accountId)
        {
            ISAPIAccount account = Repository.GetItemById(uow, accountId);
            if (account == null)
                return new ValidationResult(ValidationCodes.AccountDoesNotExist, Severity.Warning);

            if (account.Level < 2 || (account.IsHeader && account.Level != 2))
                return new ValidationResult(ValidationCodes.AccountCannotBeIncrementedLevel, Severity.Warning);

            IAccount previousAccount = GetPreviousAccount(uow, account);
            if (previousAccount != null)
            {
                if (account.Level < previousAccount.Level || (previousAccount.Level == account.Level && previousAccount.IsHeader))
                    return new ValidationResult(ValidationCodes.Success, Severity.Warning);
            }

            return new ValidationResult(ValidationCodes.AccountCannotBeIncrementedLevel, Severity.Warning);
        }

        /// <summary>
        /// Decrements the account's level
        /// </summary>
        /// <param name="accountId">Id of the account to decrement.</param>
        public void DecrementLevel(int accountId)
        {
            // Validation failure throws before SubmitChanges, so nothing is saved.
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork())
            {
                DecrementLevel(uow, accountId);
                uow.SubmitChanges();
            }
        }

        /// <summary>
        /// Decrements the account's level
        /// </summary>
        /// <param name="uow">Uow to decrement on.</param>
        /// <param name="accountId">Id of the account to decrement.</param>
        private void DecrementLevel(IUnitOfWork uow, int accountId)
        {
            // Order matters. The subtree levels drop first, and the account's balances leave its
            // old parent. Following siblings are then adopted while ParentAccountId and Level
            // still hold their old values. Only after that do the level and parent change, and
            // later siblings under the old parent follow a detail account up.
            IValidationResult validationResult = ValidateForDecrement(uow, accountId);
            if (validationResult.Code != ValidationCodes.Success)
                throw new HuxleyValidationException(validationResult);

            ISAPIAccount account = Repository.GetItemById(uow, accountId);
            int? oldParentId = account.ParentAccountId;

            // Every descendant drops one level; with changeParent false the children stay attached
            // to this account.
            DecrementChildren(uow, account);

            // Subtracts the account's current and opening balances from the old parent while
            // ParentAccountId still points at it.
            AddToParentCurrentBalance(uow, account);
            AddToParentOpenBalance(uow, account, account.OpeningBalance.Value, account.IsCredit, false);

            DecrementNewChildren(uow, account);

            account.Level--;
            account.ParentAccountId = GetParentIdByLevel(account, account.Level);

            // A top-level account had no old parent, so there are no siblings to move.
            if (oldParentId != null)
                DecrementSiblingsBelow(uow, account, (int)oldParentId);
        }

        /// <summary>
        /// For a detail account moving up a level, the siblings under the old parent that sort
        /// after it move up with it. Each has its current balance removed from the old parent and
        /// takes the account's new level and parent. The loop stops after moving the first header
        /// sibling it meets.
        /// </summary>
        private void DecrementSiblingsBelow(IDataSession ds, IAccount account, int oldParentId)
        {
            if (account.IsHeader)
                return;

            foreach (ISAPIAccount sibling in GetChildren(ds, oldParentId).Where(s => s.Identifier.CompareTo(account.Identifier) > 0).Cast<ISAPIAccount>())
            {
                AddToParentCurrentBalance(ds, sibling);
                sibling.Level = account.Level;
                sibling.ParentAccountId = account.ParentAccountId;
                if (sibling.IsHeader)
                    break;
            }
        }

        /// <summary>
        /// Lowers the level of every descendant of the account. With changeParent, only the direct
        /// children are reparented to the account's own parent, because the recursive call passes
        /// false. With recalculateParent as well, each reparented child's current and opening
        /// balances are then subtracted from that new parent, pushing the change upward.
        /// </summary>
        private void DecrementChildren(IDataSession ds, IAccount account, bool changeParent = false, bool recalculateParent = false)
        {
            foreach (ISAPIAccount child in GetChildren(ds, account.Id))
            {
                DecrementChildren(ds, child, false);

                child.Level--;

                if (changeParent)
                {
                    child.ParentAccountId = account.ParentAccountId;

                    if (recalculateParent)
                    {
                        AddToParentCurrentBalance(ds, child, true);
                        AddToParentOpenBalance(ds, child, child.OpeningBalance.Value, child.IsCredit, true);
                    }
                }
            }
        }

        /// <summary>
        /// For a header being decremented: siblings under its current parent that sort after it and
        /// share its pre-decrement level become its children. Their current balances move from the
        /// parent to this header. After the level drops, they sit one level below it.
        /// </summary>
        private void DecrementNewChildren(IDataSession ds, ISAPIAccount account)
        {
            if (!account.IsHeader)
                return;

            if (!account.ParentAccountId.HasValue)
                return;

            foreach (ISAPIAccount child in GetChildren(ds, account.ParentAccountId.Value).Where(a => a.Identifier.CompareTo(account.Identifier) > 0 && a.Level == account.Level).Cast<ISAPIAccount>())
            {
                AddToParentCurrentBalance(ds, child);
                child.ParentAccountId = account.Id;

                var currentBalance = GetAccountCurrentBalance(ds, child);
                AddToCurrentBalance(ds, account, currentBalance, child.IsCredit, false, true);
            }
        }

        /// <summary>
        /// Validates whether the account can be decremented.
        /// </summary>
        /// <param name="accountId">Id of the account to decrement.</param>
        /// <returns>Validation result </returns>
        public IValidationResult ValidateForDecrement(int accountId)
        {
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(true))
            {
                return ValidateForDecrement(uow, accountId);
            }
        }

        /// <summary>
        /// Any existing account at level 3 or deeper may be decremented. Levels 1 and 2 are
        /// refused, and all results carry Severity.Warning.
        /// </summary>
        private IValidationResult ValidateForDecrement(IUnitOfWork uow, int accountId)
        {
            ISAPIAccount account = Repository.GetItemById(uow, accountId);
            if (account == null)
                return new ValidationResult(ValidationCodes.AccountDoesNotExist, Severity.Warning);

            if (account.Level < 3)
                return new ValidationResult(ValidationCodes.AccountCannotBeDecrementedLevel, Severity.Warning);

            return new ValidationResult(ValidationCodes.Success, Severity.Warning);
        }
        #endregion

        #region Account Budget

        private bool HasNonZeroAccountBudgets(IDataSession ds, int accountId)
        {
            return AccountBudgetService.HasNonZeroBudget(ds, accountId);
        }

        public bool HasNonZeroAccountBudgets(int accountId)
        {
            using (IUnitOfWork uow = CompanyFile.GetSummaryDataSession())
                return HasNonZeroAccountBudgets(uow, accountId);
        }

        /// <summary>
        /// Same check as HasNonZeroAccountBudgets(int), exposed under a second name.
        /// </summary>
        public bool HasNonZeroBudget(int accountId)
        {
            using (IUnitOfWork uow = CompanyFile.GetSummaryDataSession())
                return HasNonZeroAccountBudgets(uow, accountId);
        }
        #endregion
        #region Helper
        /// <summary>
        /// Authorises first, then asks a freshly created register service for the total of the
        /// account's register values.
        /// </summary>
        public decimal CalculateAccountRegisterTotal(IDataSession ds, IAccount account)
        {
            Authorize();
            return ((ISAPIAccountRegisterService)CompanyFile.Application.
                CreateService<IAccountRegisterService>(CompanyFile)).GetValueTotal(ds, account.Id);
        }


        public IEnumerable<ISAPIAccount> GetItemsById(IDataSession ds, IEnumerable<int> reconcileAccountIds)
        {
            return AccountRepository.GetItemsById((IUnitOfWork)ds, reconcileAccountIds);
        }

        /// <summary>Recalculates the equity historical balance from the opening balances of the accounts.</summary>
        public void RecalculateHistoricalOpeningBalance(IDataSession ds, IEnumerable<IAccount> editedAccounts)
        {
            // Default retained-earnings and income-tax-expense accounts are excluded, along with
            // the edited accounts, whose stored copies may be stale. An unset default account maps
            // to id 0.
            var excludeAccts = ((ISAPIDefaultAccountSettingsService)CompanyFile.DefaultAccountSettingsService).
              GetDefaultAccounts(ds).Where(a => a.SettingType == DefaultAccountSettingType.RetainedEarnings || a.SettingType == DefaultAccountSettingType.IncomeTaxExpense).Select(a => a.AccountId.GetValueOrDefault())
              .Union(editedAccounts.Select(a => a.Id));

            // The edited accounts are unioned back in so their in-memory opening balances are
            // used, headers included. Asset, expense, cost-of-sales and other-expense balances
            // count positive, everything else negative. Example: asset 100, liability 40 and an
            // edited expense 10 give 100 - 40 + 10 = 70, which is passed to
            // UpdateEquityHistoricalBalance.
            decimal opAdjustment = Repository.GetAllItemsE((IUnitOfWork)ds).Where(x => !x.IsHeader && !excludeAccts.Contains(x.Id)).Union(editedAccounts).
                Sum(x => (x.AccountType == AccountType.Asset || x.AccountType == AccountType.Expense || x.AccountType == AccountType.CostOfSales || x.AccountType == AccountType.OtherExpense)
                             ? x.OpeningBalance.Value
                             : -x.OpeningBalance.Value);
            AccountFinancialService.UpdateEquityHistoricalBalance(ds, opAdjustment);
        }

        /// <summary>
        /// The new balance row starts with the current balance equal to the opening balance, in
        /// local and foreign terms, with the account's currency.
        /// </summary>
        private void InsertAccountBalance(IDataSession ds, IAccount account)
        {
            ISAPIAccountBalance accBalance = (ISAPIAccountBalance)this.AccountBalanceService.GetNewItem();
            accBalance.AccountId = account.Id;
            accBalance.CurrentBalance = account.OpeningBalance.Value;
            accBalance.CurrentBalanceForeign = account.OpeningBalanceForeign;
            accBalance.ForeignCurrencyId = account.ForeignCurrencyId;

            this.AccountBalanceService.InsertItem(ds, accBalance, false);
        }

        private void DeleteAccountBalance(IDataSession ds, int accountId)
        {
            ISAPIAccountBalance accBalance = this.AccountBalanceService.GetItemByAccountId(ds, accountId);
            this.AccountBalanceService.DeleteItem(ds, accBalance);
        }

        /// <summary>
        /// Converts the add/subtract choice into a signed local amount and passes zero as the
        /// foreign amount. The financial service receives the credit side and whether the change
        /// should propagate up to the top account.
        /// </summary>
        private void AddToCurrentBalance(IDataSession ds, IAccount account, decimal amount, bool isCredit, bool pushChangeToTop, bool isAdd)
        {
            decimal amountLocal = isAdd ? amount : (-amount);
            AccountFinancialService.AddToAccountCurrentBalance(ds, account, amountLocal, 0, isCredit, pushChangeToTop);
        }

        /// <summary>
        /// isAdd defaults to false, so callers that omit it subtract the opening balance from the
        /// parent.
        /// </summary>
        private void AddToParentOpenBalance(IDataSession ds, IAccount account, decimal amount, bool isCredit, bool pushChangeToTop, bool isAdd = false)
        {
            decimal amountLocal = isAdd ? amount : -amount;
            AccountFinancialService.AddToParentOpeningBalance(ds, account, amountLocal, isCredit, pushChangeToTop);
        }

        /// <summary>
        /// Moves the account's stored current balance into or out of its parent, subtracting by
        /// default. Example: a child balance of 300 with isAdd false takes 300 off the parent.
        /// Nothing happens when the account has no parent or the parent cannot be loaded.
        /// </summary>
        private void AddToParentCurrentBalance(IDataSession ds, IAccount account, bool pushChangeToTop = false, bool isAdd = false)
        {
            if (account.ParentAccountId != null)
            {
                var parent = Repository.GetItemById((IUnitOfWork)ds, (int)account.ParentAccountId);
                if (parent != null)
                {
                    decimal toChange = GetAccountCurrentBalance(ds, account);
                    AddToCurrentBalance(ds, parent, toChange, account.IsCredit, pushChangeToTop, isAdd);
                }
            }
        }
        /// <summary>
        /// Keeps identifier sequences in step with subtype changes. Leaving the Bank/CreditCard
        /// group deletes the account's sequence, and entering it creates one. Switching between
        /// Bank and CreditCard keeps the existing sequence.
        /// </summary>
        private void CheckBankCreditSubType(IDataSession ds, IAccount item)
        {
            var account = (ISAPIAccount)item;
            if (account.SubType == account.TrackedSubType)
                return;

            if (account.TrackedSubType == SubAccountType.Bank || account.TrackedSubType == SubAccountType.CreditCard)
            {
                if (account.SubType != SubAccountType.Bank && account.SubType != SubAccountType.CreditCard)
                {
                    ISAPIAccountIdentifierSequenceService accIdSeqService = CompanyFile.Application.CreateService<ISAPIAccountIdentifierSequenceService>(CompanyFile);
                    ISAPIAccountIdentifierSequence accIdSeq = accIdSeqService.GetItemByAccountId(ds, item.Id);
                    if (accIdSeq != null)
                        accIdSeqService.DeleteItem(ds, accIdSeq);
                }
            }

            if (account.SubType == SubAccountType.Bank || account.SubType == SubAccountType.CreditCard)
            {
                if (account.TrackedSubType != SubAccountType.Bank && account.TrackedSubType != SubAccountType.CreditCard)
                {
                    ISAPIAccountIdentifierSequenceService accIdSeqService = CompanyFile.Application.CreateService<ISAPIAccountIdentifierSequenceService>(CompanyFile);
                    ISAPIAccountIdentifierSequence accIdSeq = accIdSeqService.GetNewItemByAccountId(ds, item.Id);
                    if (accIdSeq != null)
                        accIdSeqService.InsertItem(ds, accIdSeq, false);
                }
            }
        }

        /// <summary>
        /// A header that became a detail account has its old opening balance backed out and the new
        /// one applied in full. Otherwise only the difference is applied, and only when the local
        /// or foreign amount changed. Example: local opening 100 changed to 150 applies +50.
        /// </summary>
        private void CheckOpeningBalance(IDataSession ds, IAccount item)
        {
            var account = (ISAPIAccount)item;
            decimal newBalanceLocal = account.OpeningBalance.Value;
            decimal oldBalanceLocal = account.TrackedOpeningBalance.Value;
            decimal newBalanceForeign = account.OpeningBalanceForeign;
            TrackingReference<decimal> oldBalanceForeign = account.TrackedOpeningBalanceForeign;

            if (account.IsSwitchedFromHeaderAccount)
            {
                AccountFinancialService.OnOpeningBalanceUpdate(ds, account, -oldBalanceLocal, -oldBalanceForeign, false);
                AccountFinancialService.OnOpeningBalanceUpdate(ds, account, newBalanceLocal, newBalanceForeign, true);
            }
            else if ((newBalanceLocal != oldBalanceLocal) || (newBalanceForeign != oldBalanceForeign))
            {
                decimal changeToAddLocal = newBalanceLocal - oldBalanceLocal;
                decimal changeToAddForeign = newBalanceForeign - oldBalanceForeign;
                AccountFinancialService.OnOpeningBalanceUpdate(ds, account, changeToAddLocal, changeToAddForeign, true);
            }
        }

        /// <summary>
        /// Numeric identifiers only. When a header becomes a detail account, its current balance
        /// resets to its opening balance, its register activity is zeroed, and its children move up
        /// to its parent.
        /// </summary>
        private void CheckIsHeader(IDataSession ds, IAccount item)
        {
            if (UseAlphaAccountIdentifier) return;
            var account = (ISAPIAccount)item;

            if (account.IsSwitchedFromHeaderAccount)
            {
                ResetCurrentBalanceToOpeningBalance(ds, account);
                ResetRegisters(ds, account);
                DecrementChildren(ds, account, true);
            }
        }

        /// <summary>
        /// Alpha identifiers only; level-1 accounts keep their level. The parent is loaded through
        /// GetItemById, which opens its own session. Without a parent a not-found exception is
        /// thrown, and the new level then cascades to every descendant.
        /// </summary>
        private void AssignLevel(IDataSession ds, IAccount item)
        {
            if (!UseAlphaAccountIdentifier || item.Level == 1) return;
            var account = (ISAPIAccount)item;

            IAccount parent = account.ParentAccountId.HasValue ? GetItemById(account.ParentAccountId.Value) : null;

            if (parent != null)
            {
                account.Level = GetIncrementedLevelFromParentAccount(parent);
            }
            else
            {
                // the parent account could not be found
                throw new HuxleyDataNotFoundException("Null Parent Account");
            }

            AssignChildrenLevel(ds, account);
        }

        /// <summary>
        /// Recurses only through header accounts. Each child's level is its parent's plus one, so a
        /// chain deeper than level 4 throws from GetIncrementedLevelFromParentAccount.
        /// </summary>
        private void AssignChildrenLevel(IDataSession ds, IAccount parentAcct)
        {
            if (!UseAlphaAccountIdentifier || !parentAcct.IsHeader) return;

            ((IEnumerable<ISAPIAccount>)GetChildren(ds, parentAcct.Id)).ForEach(acct =>
            {
                acct.Level = GetIncrementedLevelFromParentAccount(parentAcct);
                AssignChildrenLevel(ds, acct);
            });
        }

        /// <summary>
        /// Adds the negative of each activity value to itself, leaving both the regular and the
        /// 13-period register activity at zero. All the rows are then saved in one Update call.
        /// </summary>
        private void ResetRegisters(IDataSession ds, ISAPIAccount account)
        {
            var accountRegisters = AccountRegisterService.GetItemsByAccountId(ds, account.Id);
            foreach (var accReg in accountRegisters)
            {
                ((ISAPIDecimalRegister)accReg.Register).Activity.Value += -accReg.Register.Activity.Value;
                ((ISAPIDecimalRegister)accReg.Register13Period).Activity.Value += -accReg.Register13Period.Activity.Value;
            }
            AccountRegisterService.Update(ds, accountRegisters, false);
        }

        /// <summary>
        /// Subtracts the gap between current and opening balance. Example: current 500 and opening
        /// 200 subtracts 300, leaving 200.
        /// </summary>
        private void ResetCurrentBalanceToOpeningBalance(IDataSession ds, ISAPIAccount account)
        {
            decimal currentBalance = GetAccountCurrentBalance(ds, account);
            decimal amount = currentBalance - account.OpeningBalance.Value;
            AddToCurrentBalance(ds, account, amount, account.IsCredit, false, false);
        }

        /// <summary>
        /// Numeric identifiers only, and only when the identifier changed, because that is what can
        /// move the account in the tree.
        /// </summary>
        private void UpdateAccountBalances(IDataSession ds, IAccount item)
        {
            if (UseAlphaAccountIdentifier)  return;

            var account = (ISAPIAccount)item;
            if (account.Identifier == account.TrackedIdentifier.Value)
                return;

            var tempBankAccountDetails = account.BankingDetails;
            IAccount parent = GetParent(ds, account);
            account.BankingDetails = tempBankAccountDetails;

            if (parent != null)
            {
                // The account counts as moved when the identifier-based parent differs from its
                // current parent and is not the account itself. For a moved account, the current
                // and opening balances are removed from the old parent first.
                bool isMoved = parent.Id != account.ParentAccountId && parent.Id != account.Id;
                if (isMoved)
                {
                    // Remove the balances from the old parent
                    AddToParentCurrentBalance(ds, account, true);
                    AddToParentOpenBalance(ds, account, account.OpeningBalance.Value, account.IsCredit, true);
                }
                else
                    isMoved = HasAccountMovedPositionWithinSiblings(ds, account);

                // Neither a new parent nor a new position among its children: balances stay as
                // they are.
                if (!isMoved) return;

                // The account is being moved
                if (account.IsHeader)
                {
                    // A header being moved first sheds its children's contribution by resetting to
                    // its opening balance. Its children then move up to its old parent, because
                    // ParentAccountId has not been changed yet.
                    ResetCurrentBalanceToOpeningBalance(ds, account);
                    DecrementChildren(ds, account, true, (parent.Id != account.Id));
                }

                // GetParent can return the account itself; in that case its parent and level are
                // left as they are.
                if (account.Id != parent.Id)
                    MoveAccountToParent(account, parent);

                // Adds the account's current and opening balances to whichever parent it now has,
                // pushing the change to the top.
                AddToParentCurrentBalance(ds, account, true, true);
                AddToParentOpenBalance(ds, account, account.OpeningBalance.Value, account.IsCredit, true, true);
            }
        }
        /// <summary>
        /// Alpha identifiers only; nothing happens unless the parent or the opening balance (local
        /// or foreign) changed. The tracked opening balance is moved from the previous parent to
        /// the current one. On a parent change the current-balance contribution moves too, and
        /// finally the opening-balance difference is applied. Example: opening 100 changed to 130
        /// applies +30.
        /// </summary>
        private void UpdateAlphaIdentifierAccountBalances(IDataSession ds, IAccount item)
        {
            if (!UseAlphaAccountIdentifier) return;
            var account = (ISAPIAccount) item;

            bool hasParentChanged = ParentHasChanged(account);
            bool hasOpeningBalanceChanged = OpeningBalanceHasChanged(account);

            if (!(hasParentChanged || hasOpeningBalanceChanged))
                return;

            ReducePreviousParentOpeningBalance(ds, account);
            AddToParentOpenBalance(ds, account, account.TrackedOpeningBalance.Value, account.IsCredit, true, true);
            if (hasParentChanged)
            {
                ReducePreviousParentCurrentBalanceFromOpeningBalance(ds, account);
                if (hasOpeningBalanceChanged)
                    AddToParentCurrentBalanceFromOpeningBalance(ds, account);
                else
                    AddToParentCurrentBalance(ds, account, true, true);
            }

            decimal changeToAddLocal  = account.OpeningBalance.Value - account.TrackedOpeningBalance.Value;
            decimal changeToAddForeign = account.OpeningBalanceForeign - account.TrackedOpeningBalanceForeign.Value;
            AccountFinancialService.OnOpeningBalanceUpdate(ds, account, changeToAddLocal, changeToAddForeign, true);
        }

        /// <summary>
        /// Points the account at its tracked parent just long enough to subtract the tracked
        /// opening balance, then restores the current parent. When the parent is unchanged, the add
        /// that follows hits the same parent with the same amount and cancels this out.
        /// </summary>
        private void ReducePreviousParentOpeningBalance(IDataSession ds, ISAPIAccount account)
        {
            if (!UseAlphaAccountIdentifier) return;

            var currentParentId = account.ParentAccountId;
            account.ParentAccountId = account.TrackedParentId;
            AddToParentOpenBalance(ds, account, account.TrackedOpeningBalance.Value, account.IsCredit, true);
            account.ParentAccountId = currentParentId;

        }

        /// <summary>
        /// Temporarily sets the tracked parent (when it differs) and the tracked opening balance as
        /// ConversionOpeningBalance. It subtracts the account's current balance from that parent,
        /// then restores both values.
        /// </summary>
        private void ReducePreviousParentCurrentBalanceFromOpeningBalance(IDataSession ds, ISAPIAccount account)
        {
            var currentParentId = account.ParentAccountId;
            decimal currentOpeningBalance = account.OpeningBalance.Value;

            if (ParentHasChanged(account))
                account.ParentAccountId = account.TrackedParentId;
            ((Account)account).ConversionOpeningBalance = account.TrackedOpeningBalance.Value;
            AddToParentCurrentBalance(ds, account, true);
            account.ParentAccountId = currentParentId;
            ((Account)account).ConversionOpeningBalance = currentOpeningBalance;
        }

        /// <summary>
        /// Used when the parent and the opening balance both changed: the new parent gains the new
        /// opening balance instead of the stored current balance.
        /// </summary>
        private void AddToParentCurrentBalanceFromOpeningBalance(IDataSession ds, IAccount account)
        {
            if (account.ParentAccountId != null)
            {
                ISAPIAccount parent = Repository.GetItemById((IUnitOfWork)ds, (int)account.ParentAccountId);
                if (parent != null)
                    AddToCurrentBalance(ds, parent, account.OpeningBalance.Value, account.IsCredit, true, true);
            }
        }

        /// <summary>
        /// Sets the parent and derives the level from it, so the same null and depth checks apply.
        /// </summary>
        private void MoveAccountToParent(ISAPIAccount account, IAccount parentAccount)
        {
            account.ParentAccountId = parentAccount.Id;
            account.Level = GetIncrementedLevelFromParentAccount(parentAccount);
        }

        /// <summary>
        /// Level is the parent's level plus one, capped at 4. Example: a level-3 parent gives 4,
        /// and a level-4 parent would give 5 and throws. A null parent throws a not-found
        /// exception.
        /// </summary>
        public int GetIncrementedLevelFromParentAccount(IAccount parentAccount)
        {
            var level = 0;

            if (parentAccount != null)
            {
                level = parentAccount.Level + 1;
            }
            else
            {
                // the parent account could not be found
                throw new HuxleyDataNotFoundException("Null Parent Account");
            }

            if (level > 4)
                throw new HuxleyDataException(ExceptionCodes.BusinessObjectMaximumLevelExceeded, "Cannot set Account Level greater than " + 4, new object[0]);

            return level;
        }

        /// <summary>
        /// Detail accounts return false. For a header, it counts its children whose identifier
        /// sorts before its tracked identifier and before its new one. Example: with children
        /// 1-1100 and 1-1200, changing 1-1000 to 1-1150 changes the count from 0 to 1, so it has
        /// moved.
        /// </summary>
        private bool HasAccountMovedPositionWithinSiblings(IDataSession ds, ISAPIAccount account)
        {
            if (!account.IsHeader) return false;
            var siblings = (IEnumerable<ISAPIAccount>)GetChildren(ds, account.Id);
            var countGtTrackedIdentifier =
                siblings.Count(a => account.TrackedIdentifier.Value.CompareTo(a.TrackedIdentifier.Value) > 0);
            var countGtCurrentIdentifier = siblings.Count(a => account.Identifier.CompareTo(a.Identifier) > 0);
            return countGtCurrentIdentifier != countGtTrackedIdentifier;
        }

        public bool IsAccountExists(int accountId)
        {
            using (IUnitOfWork uow = CompanyFile.GetSummaryDataSession(true))
                return ItemExists(uow, accountId);
        }

        /// <summary>
        /// Adopts the children of the preceding header account at the same level as children of the given header account.
        /// </summary>
        /// <param name="accountId">accountId</param>
        public void SetChildrenOnAccount(IDataSession ds, int accountId)
        {
            // Only a header whose previous account is a header at the same level with children
            // takes effect. That header's children are reparented to this account, and their
            // current and opening balances are added here and taken from the previous header.
            // Flipping the credit flag reverses the sign.
            ISAPIAccount account = Repository.GetItemById((IUnitOfWork)ds, accountId);

            if (account.IsHeader)
            {
                var previousAccountItem = GetPreviousAccount(ds, account);
                if (previousAccountItem != null)
                {
                    IEnumerable<IAccount> childrenAccounts = GetChildren(ds, previousAccountItem.Id);
                    if (previousAccountItem.IsHeader && previousAccountItem.Level == account.Level && childrenAccounts.Any())
                    {
                        foreach (var childAccountItem in childrenAccounts)
                        {
                            ((ISAPIAccount)childAccountItem).ParentAccountId = account.Id;

                            decimal childAccountCurrentBallance = GetAccountCurrentBalance(ds, childAccountItem);
                            AddToAccountCurrentBalance(ds, account, childAccountCurrentBallance, childAccountItem.IsCredit);
                            account.AddToOpenBalance(childAccountItem.OpeningBalance.Value, childAccountItem.IsCredit);

                            AddToAccountCurrentBalance(ds, (ISAPIAccount)previousAccountItem, childAccountCurrentBallance, !childAccountItem.IsCredit);
                            ((ISAPIAccount)previousAccountItem).AddToOpenBalance(childAccountItem.OpeningBalance.Value, !childAccountItem.IsCredit);
                        }
                        ((IUnitOfWork)ds).SubmitChanges();
                    }
                }
            }
        }

        /// <summary>
        /// This method is used whenever any account gets a child account under it, the current account balance that has been added in parent account is again recalculated.
        /// </summary>
        /// <param name="account"></param>
        /// <param name="amount"></param>
        /// <param name="isCreditAmount"></param>
        private void AddToAccountCurrentBalance(IDataSession ds, ISAPIAccount account, decimal amount, bool isCreditAmount)
        {
            // Adds the amount when the account and the amount are on the same side (both credit or
            // both debit), otherwise subtracts it. Example: 50 on the debit side against a credit
            // account lowers CurrentBalance by 50. The fetched balance row is changed in place and
            // not saved here, so it relies on the session being submitted.
            ISAPIAccountBalance accBalance = AccountBalanceService.GetItemByAccountId(ds, account.Id);
            bool isCRI = account.IsCredit && isCreditAmount;
            bool isDRI = !account.IsCredit && !isCreditAmount;

            //  Check if account is CreditAccount and isCreditAmount is true then add amount in accountCurrentBalance
            //Check if account is not a Credit Account and isCreditAmount is not true then also add amount in accountCurrentBallance
           
            if (isCRI || isDRI) 
                accBalance.CurrentBalance += amount;
            else
                accBalance.CurrentBalance -= amount; 
        }

        public IEnumerable<ISAPIAccount> GetAllItems(bool attachToContext)
        {
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork())
                return AccountRepository.GetAllItems(uow, attachToContext);
        }

        public IEnumerable<IAccount> GetAllVisibleItemsWithCreditOrPaymentAccount()
        {
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork())
                return AccountRepository.GetAllVisibleItemsWithCreditOrPaymentAccount(uow);
        }

        public IAccount GetVisibleItemWithBankOrCredit()
        {
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork())
                return AccountRepository.GetVisibleItemWithBankOrCredit(uow);
        }

        /// <summary>Gets the calculated reconciled balance of the passed-in account at the provided date.</summary>
        /// <param name="accountId">Id of the bank account to retrieve the calculated reconciled balance for</param>
        /// <param name="statementDate">The date for which to retrieve the calculated reconciled balance.</param>
        /// <returns>The bank account's calculated reconciled balance for the provided date.</returns>
        public decimal GetReconcileCalculatedBalance(int accountId, DateTime statementDate)
        {
            // Extends the statement date to the end of that day so transactions on the day itself
            // count.
            DateTime maxStatementDate = DateUtility.GetEndOfDay(statementDate.Date);

            // Among posted, unreconciled transactions up to the statement date, takes this
            // account's lines that are cleared but carry no reconciled date. Credit lines are
            // summed as deposits and debit lines as withdrawals. Grouping by one account id yields
            // at most one group, and null when there are no lines.
            var uclDeposit = GetJournalService().FindUnreconciledTransactions(accountId, maxStatementDate)
              .Where(t => t.IsPostedToAccounts)
              .SelectMany(jt => jt.JournalLines)
              .Where(jl => jl.ReconciledDate == null && jl.AccountId == accountId && jl.Cleared)
              .GroupBy(l => l.AccountId)
              .Select(l => new { Deposit = l.Sum(j => j.IsCredit ? j.Amount.Value : 0), Withdrawal = l.Sum(j => j.IsCredit ? 0 : j.Amount.Value) })
              .FirstOrDefault();

            using (IDataSession ds = CompanyFile.GetNewUnitOfWork(true))
            {
                IAccount account = AccountRepository.GetItemById((IUnitOfWork)ds, accountId);

                decimal reconciledTotal = GetReconciledTotal(ds, account);
                if (uclDeposit != null)
                {
                    // For liability, equity, income and other-income accounts, deposits lower the
                    // balance and withdrawals raise it; other types do the reverse. Example:
                    // reconciled 1000, deposits 200 and withdrawals 50 give 850 for a liability
                    // and 1150 for an asset.
                    if (account.AccountType == AccountType.Liability
                        || account.AccountType == AccountType.OtherIncome
                        || account.AccountType == AccountType.Equity
                        || account.AccountType == AccountType.Income)
                        return reconciledTotal - uclDeposit.Deposit + uclDeposit.Withdrawal;
                    return reconciledTotal + uclDeposit.Deposit - uclDeposit.Withdrawal;
                }
                return reconciledTotal;
            }
        }

        private IJournalService GetJournalService()
        {
            return CompanyFile.Application.CreateService<IJournalService>(CompanyFile);
        }

        ///  <inheritdoc />
        protected override void OnAfterItemInserted(IDataSession ds, IAccount item)
        {
            _accountEventService.TryEmitAccountEvent(item, AccountEventAction.Create);
        }

        public bool? IsPostableAccount(int accountId)
        {
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(true))
                return AccountRepository.IsPostableAccount(uow, accountId);
        }
        public bool? IsPostableAccount(IDataSession ds, int accountId)
        {
            return AccountRepository.IsPostableAccount((IUnitOfWork)ds, accountId);
        }
        public bool? IsHeaderAccount(IDataSession ds, int accountId)
        {
            return AccountRepository.IsHeaderAccount((IUnitOfWork)ds, accountId);
        }

        public bool? IsHeaderAccount(int accountId)
        {
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(true))
                return AccountRepository.IsHeaderAccount(uow, accountId);
        }
        
        public IEnumerable<ISAPIAccount> GetAccountsByIdentifier(string identifier)
        {
            Authorize();
            using (IDataSession uow = CompanyFile.GetNewUnitOfWork(true))
            {
                return GetAccountsByIdentifier(uow, identifier);
            } 
        }

        public IEnumerable<ISAPIAccount> GetAccountsByIdentifier(IDataSession ds, string identifier)
        {
            return AccountRepository.GetAccountsByIdentifier((IUnitOfWork)ds, identifier);
        }

        public IAccount GetAccountByIdentifier(string identifier)
        {
            Authorize();
            using (IDataSession uow = CompanyFile.GetNewUnitOfWork(true))
            {
                return GetAccountByIdentifier(uow, identifier);
            }
        }

        public IAccount GetAccountByIdentifier(IDataSession ds, string identifier)
        {
            return AccountRepository.GetAccountByIdentifier((IUnitOfWork)ds, identifier);
        }

        private bool ParentHasChanged(ISAPIAccount account)
        {
            // Compares the current parent with the tracked value, a nullable id; moving to or from
            // no parent counts as a change.
            return account.ParentAccountId != account.TrackedParentId.Value;
        }

        private bool OpeningBalanceHasChanged(ISAPIAccount account)
        {
            // Either the local or the foreign opening balance differing from its tracked value
            // counts as a change.
            return account.OpeningBalance.Value != account.TrackedOpeningBalance.Value ||
                   account.OpeningBalanceForeign != account.TrackedOpeningBalanceForeign.Value;
        }

        public IAccount GetTopAccountBySubAccountType(SubAccountType subAccountType)
        {
            // Looks for the system level-1 header of the subtype. Null when there is none;
            // SingleOrDefault throws when more than one matches.
            return GetAccountsBySubAccountType(subAccountType)
              .Where(a => a.IsHeader && a.IsSystem && a.Level == 1)
              .SingleOrDefault();
        }

        public IInventoryItemDefaultAccountIds GetInventoryItemDefaultAccountIds()
        {
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(true))
                return AccountRepository.GetInventoryItemDefaultAccountIds(uow);
        }
        #endregion
    }
}
