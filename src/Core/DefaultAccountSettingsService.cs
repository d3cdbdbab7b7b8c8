/*
 * Reads, updates, initializes and validates a company file's default account settings, each
 * pairing a DefaultAccountSettingType with an optional account id. Reads and writes go through a
 * lazily created repository inside a unit of work from the company file, and the parameterless
 * read keeps its list in the current service operation context. Updates run every business rule
 * first and reject the batch on any Error-severity result. They then save each setting, and when
 * the undeposited funds or electronic payments account differs from its stored value, they repoint
 * the matching cash receipt or payment templates before one SubmitChanges. The constructor fills
 * the rule list once, and every public Validate overload ends in the private Validate that runs
 * those rules against a data session.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Repositories;

using VALNEVIK.Huxley.DataAccessLayer.Data;
using EntitiesAPI = VALNEVIK.Huxley.API.Entities;
using ServicesAPI = VALNEVIK.Huxley.Services.API;
using BusinessLayer = VALNEVIK.Huxley.BusinessLayer.Core;
using YodleyAPI = VALNEVIK.Huxley.Services.API.Yodley;
using YodleyOAuthAPI = VALNEVIK.Huxley.Services.API.YodleyOAuth;
using VALNEVIK.Huxley.Collaboration.Interfaces;
using VALNEVIK.Huxley.Collaboration.Interfaces.Extensions;
using VALNEVIK.Huxley.Collaboration.Interfaces.Grants;
using VALNEVIK.Huxley.Collaboration.Interfaces.Filters;
using VALNEVIK.Huxley.Collaboration.Interfaces.CreateInstances;
using Di = VALNEVIK.Huxley.Collaboration.Interfaces.DataImport;
using Dv = VALNEVIK.Huxley.Collaboration.Interfaces.DataValidation;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Collaboration;
using VALNEVIK.Huxley.API.DataImport;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Collaboration;
using VALNEVIK.Huxley.Services.Core.OperationsCache;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.Huxley.Utilities.Utility;
using HuxleyConstants = VALNEVIK.Huxley.Utilities.Utility.Constants;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.ValidationFramework;
using Constants = VALNEVIK.Huxley.API.Constants;

namespace VALNEVIK.Huxley.Services.Core 
{
[RegisterProfiledType(typeof(IDefaultAccountSettingsService))]
[EndpointContract(typeof(VALNEVIK.Huxley.API.Services.Core.IDefaultAccountSettingsService))]
public partial class DefaultAccountSettingsService : Service, ISAPIDefaultAccountSettingsService
{
    #region Private properties

    /// <summary>
    /// Created on first use by the DefaultAccountSettingsRepository property; code in this class
    /// reads that property rather than this field, so it never sees null.
    /// </summary>
    private IDefaultAccountSettingsRepository _defaultAccountSettingsRepository;
    /// <summary>
    /// Every rule in this class is registered under this property name, so GetRulesByProperty only
    /// finds rules when asked for exactly this name.
    /// </summary>
    private const string PROPERTY_ACCOUNT_ID = "AccountId";
    
    /// <summary>
    /// Setting types whose account may not change; TestAccountIdNonEditable and
    /// TestAccountTypeNonEditable fail for these when the repository reports a change. A new array
    /// is built on each read.
    /// </summary>
    private DefaultAccountSettingType[] NonEditableTypes
    {
        get
        {
            return new[]
                {
                    DefaultAccountSettingType.MagicCashPurchaseAccount,
                    DefaultAccountSettingType.MagicCashSaleAccount
                };
        }
    }

    /// <summary>
    /// Setting types whose chosen account must have the DrawingsOrDividends sub type, checked by
    /// TestMustBeEquity.
    /// </summary>
    private DefaultAccountSettingType[] MustBeEquityTypes
    {
        get
        {
            return new[]
                {
                    DefaultAccountSettingType.PaymentsToAccount,
                    DefaultAccountSettingType.ReceiptsFromAccount
                };
        }
    }

    /// <summary>
    /// Extra setting types that TestMustBeBankOrCreditCard checks only for Australian files at or
    /// above the product code threshold it compares against.
    /// </summary>
    private DefaultAccountSettingType[] AuMustBeBankOrCreditCardTypes
    {
        get
        {
            return new[]
                {
                    DefaultAccountSettingType.PreferedBankAccount,
                    DefaultAccountSettingType.PreferedCreditCardAccount
                };
        }
    }
    #endregion

    /// <summary>
    /// Key for the per-operation copy of GetDefaultAccounts' result in ServiceOperationContext.
    /// </summary>
    private const string DefaultAccountSettingsServiceContextCacheKey = "DefaultAccountSettingsService_CP";

    /// <summary>
    /// Filled once by AddBusinessRules from the constructor; Validate runs the rules in this list
    /// order, and GetValidationRules describes them in the same order.
    /// </summary>
    private readonly IList<IBusinessRule> _rules = new List<IBusinessRule>();

    /// <summary>
    /// Rules are registered here, so every instance validates with the full list before any public
    /// method is called.
    /// </summary>
    public DefaultAccountSettingsService(ICompanyFile companyFile) : base(companyFile)
    {
        AddBusinessRules();
    }

    /// <summary>
    /// Builds a DefaultAccountSettingsRepository on the first read and keeps it; every query and
    /// save in this class goes through this property.
    /// </summary>
    public IDefaultAccountSettingsRepository DefaultAccountSettingsRepository
    {
        get
        {
            return _defaultAccountSettingsRepository 
                ?? (_defaultAccountSettingsRepository = new DefaultAccountSettingsRepository());
        }
    }

    /// <summary>
    /// Inside a service operation, the first call reads the settings and stores the list in the
    /// operation context, and later calls in the same operation return that stored list without
    /// reading again. Without an operation context the settings are read on every call and nothing
    /// is stored.
    /// </summary>
    public IEnumerable<IDefaultAccountSetting> GetDefaultAccounts()
    {
        IEnumerable<IDefaultAccountSetting> defaultAccountSettings;
        if (ServiceOperationContext.Current != null && ServiceOperationContext.Current.TryGetContextData(DefaultAccountSettingsServiceContextCacheKey, out defaultAccountSettings))
        {
            return defaultAccountSettings;
        }

        IEnumerable<IDefaultAccountSetting> result;
        // GetNewUnitOfWork(true) is used only by the reads here and in GetDefaultAccount; the
        // updating and validating paths pass false.
        using (var dataSession = CompanyFile.GetNewUnitOfWork(true))
        {
            result = GetDefaultAccounts(dataSession);
        }

        if (ServiceOperationContext.Current != null)
        {
            ServiceOperationContext.Current.SetContextData(DefaultAccountSettingsServiceContextCacheKey, result);
        }

        return result;
    }

    /// <summary>
    /// Reads within the caller's session and skips the operation-context cache; the session must be
    /// a BusinessLayer unit of work, or the cast throws InvalidCastException.
    /// </summary>
    public IEnumerable<IDefaultAccountSetting> GetDefaultAccounts(IDataSession ds)
    {
        return DefaultAccountSettingsRepository.GetDefaultAccounts((BusinessLayer.Core.IUnitOfWork)ds);
    }

    /// <summary>
    /// Opens and disposes its own session on each call and ignores the operation-context cache, so
    /// each call queries the repository afresh.
    /// </summary>
    public IDefaultAccountSetting GetDefaultAccount(DefaultAccountSettingType defaultAccountSettingType)
    {
        using (var dataSession = CompanyFile.GetNewUnitOfWork(true))
        {
            return DefaultAccountSettingsRepository.GetDefaultAccount(dataSession, defaultAccountSettingType);
        }
    }

    /// <summary>
    /// Answers from the caller's session, which must be a BusinessLayer unit of work for the cast
    /// to succeed.
    /// </summary>
    public bool IsDefaultAccount(IDataSession ds, int accountId)
    {
        return DefaultAccountSettingsRepository.IsDefaultAccount((BusinessLayer.Core.IUnitOfWork)ds, accountId);
    }

    /// <summary>
    /// Every setting is checked before anything is written, and one Error result throws
    /// HuxleyValidationException; Important results alone do not block. The setting writes and any
    /// template edits share one session and are committed together by the final SubmitChanges.
    /// </summary>
    public void UpdateDefaultAccounts(IEnumerable<IDefaultAccountSetting> defaultAccounts)
    {
        using (var dataSession = CompanyFile.GetNewUnitOfWork(false))
        {
            // validate the items first
            var errors = from v in GetValidationResults(dataSession, defaultAccounts)
                         where (v.Severity == Severity.Error)
                         select v;
		
            // GetValidationResults returns a full list, so this filter is cheap to run again for
            // Any and again when the exception enumerates the errors.
            if (errors.Any())
            {
                throw new HuxleyValidationException(errors);
            }

            // get the default accounts status before the update
            var undepFundsAccountBefore = GetDefaultAccount(DefaultAccountSettingType.UndepositedFundsAccount);
            // Both earlier values are read through GetDefaultAccount's own sessions before
            // UpdateItemsWithNoValidation writes anything, so they hold the stored ids that the
            // new values are compared against.
            var electronicPaymentsAccountBefore = GetDefaultAccount(DefaultAccountSettingType.ElectronicPaymentsAccount);

            // Saves each setting into this session without rules; the elements must be
            // BusinessLayer DefaultAccountSetting instances, or the foreach cast throws.
            UpdateItemsWithNoValidation(dataSession, defaultAccounts);

            // Only the first setting of this type in the list is compared. Example: stored account
            // 40 and incoming 52 count as a change, so every template from
            // GetGroupWithElectronicPaymentTemplates is pointed at 52; incoming 40, or no setting
            // of this type, leaves the templates alone.
            var electronicPayments = defaultAccounts.FirstOrDefault(t => t.SettingType == DefaultAccountSettingType.ElectronicPaymentsAccount);
            if (electronicPayments != null && electronicPayments.AccountId != electronicPaymentsAccountBefore.AccountId)
            {
                // Cast to the SAPI interface to reach the methods that take a session, so the
                // template updates join this session and commit with the setting change.
                var electronicPaymentTemplateService = (ISAPICashPaymentEventTemplateService)CompanyFile.Application.CreateService<ICashPaymentEventTemplateService>(CompanyFile);
                var epTemplates = electronicPaymentTemplateService.GetGroupWithElectronicPaymentTemplates(dataSession);
                foreach (var epTemplate in epTemplates)
                {
                    epTemplate.AccountId = electronicPayments.AccountId;
                    // Each template is saved through the template service in this same session, so
                    // the final SubmitChanges covers it.
                    electronicPaymentTemplateService.UpdateItem(dataSession, epTemplate, false);
                }
            }

            // Same pattern for undeposited funds: when the incoming id differs from the stored
            // one, every template from GetGroupWithUndepositedFundsTemplates gets the new account.
            var undepFundsAccount = defaultAccounts.FirstOrDefault(t => t.SettingType == DefaultAccountSettingType.UndepositedFundsAccount);
            if (undepFundsAccount != null && undepFundsAccount.AccountId != undepFundsAccountBefore.AccountId)
            {
                var cashReceiptEventTemplateService = (ISAPICashReceiptEventTemplateService)CompanyFile.Application.CreateService<ICashReceiptEventTemplateService>(CompanyFile);
                var udTemplates = cashReceiptEventTemplateService.GetGroupWithUndepositedFundsTemplates(dataSession);
                foreach (var udTemplate in udTemplates)
                {
                    udTemplate.AccountId = undepFundsAccount.AccountId;
                    cashReceiptEventTemplateService.UpdateItem(dataSession, udTemplate, false);
                }
            }

            // Commits the setting updates and the template edits in one step.
            dataSession.SubmitChanges();
        }
    }

    /// <summary>
    /// An existing setting goes through UpdateDefaultAccounts, so it gets the full rule check and
    /// template repointing. A missing one is checked against the rules on its own and written with
    /// UpdateOrInsertItem in a fresh session. A null accointId is stored as blank only if the rules
    /// accept it.
    /// </summary>
    public void UpdateOrInsertDefaultAccount(DefaultAccountSettingType defaultAccountSettingType, int? accointId)
    {
        // try the update first, otherwise insert
        var item = GetDefaultAccount(defaultAccountSettingType);
        if (item != null)
        {
            item.AccountId = accointId;
            UpdateDefaultAccounts(new[] { item });
            return;
        }

        // just an insert then
        using (var dataSession = CompanyFile.GetNewUnitOfWork(false))
        {
            // Built as the concrete BusinessLayer type, which the update paths in this class also
            // cast their items to.
            var defaultAccountSetting = new VALNEVIK.Huxley.BusinessLayer.Core.DefaultAccountSetting
            {
                SettingType = defaultAccountSettingType,
                AccountId = accointId
            };

            // validate the item
            var errors = from v in Validate(dataSession, defaultAccountSetting, string.Empty)
                         where (v.Severity == Severity.Error)
                         select v;

            // As in UpdateDefaultAccounts, only Error results stop the write; Important results
            // are dropped.
            if (errors.Any())
            {
                throw new HuxleyValidationException(errors);
            }

            DefaultAccountSettingsRepository.UpdateOrInsertItem(dataSession, defaultAccountSetting);

            dataSession.SubmitChanges();
        }
    }

    /// <summary>
    /// Writes without running any rules, so callers must validate first; the foreach cast requires
    /// each element to be a BusinessLayer DefaultAccountSetting.
    /// </summary>
    private void UpdateItemsWithNoValidation(BusinessLayer.Core.IUnitOfWork uow, IEnumerable<IDefaultAccountSetting> defaultAccounts)
    {
        foreach (BusinessLayer.Core.DefaultAccountSetting defaultAccountSetting in defaultAccounts)
        {
            UpdateItemWithNoValidation(uow, defaultAccountSetting);
        }
    }

    /// <summary>
    /// The single place where a setting is saved without rules, shared by the update and
    /// initialization paths.
    /// </summary>
    private void UpdateItemWithNoValidation(BusinessLayer.Core.IUnitOfWork uow, IDefaultAccountSetting defaultAccountSetting)
    {
        DefaultAccountSettingsRepository.UpdateItem(uow, defaultAccountSetting);
    }

    /// <summary>
    /// Each setting is checked through Validate(object), which opens its own session, and is then
    /// saved and committed in another new session before the next setting is handled. A throw
    /// partway through leaves the earlier settings already saved.
    /// </summary>
    public void InitializeDefaultAccounts(IEnumerable<IDefaultAccountSetting> defaultAccounts)
    {
        // init all default accounts as if it were new
        foreach (BusinessLayer.Core.DefaultAccountSetting defaultAccountSetting in defaultAccounts)
        {
            // Important results are ignored here; only Error results are considered.
            var singleValidationResults = Validate(defaultAccountSetting).Where(v => v.Severity == Severity.Error);
            // Blank-account failures and both non-editable failures are dropped, while any other
            // Error code, such as a wrong bank or equity type, still throws. Example: a
            // non-editable setting that differs from the stored one fails with
            // NonEditableAccountSetting and NonEditableAccountSettingType, both filtered out, so
            // it is saved anyway.
            if (singleValidationResults.Any())
            {
                // blank accounts and non-editable settings are accepted while initializing
                var errors = singleValidationResults.ToList().Where(error => error.Code != ValidationCodes.NonEditableAccountSetting
                    && error.Code != ValidationCodes.DefaultAccountSetting_AccountIdCollectionContainsNullOrEmptyValue
                    && error.Code != ValidationCodes.NonEditableAccountSettingType).ToList();
                if (errors.Any())
                {
                    throw new HuxleyValidationException(errors);
                }
            }

            // One session per setting, so each setting is committed on its own.
            using (var dataSession = CompanyFile.GetNewUnitOfWork(false))
            {
                UpdateItemWithNoValidation(dataSession, defaultAccountSetting);

                dataSession.SubmitChanges();
            }
        }
    }

    #region Validation

    /// <summary>
    /// Registers each rule with its test method, severity, the AccountId property name and a
    /// message. Error rules block writes in UpdateDefaultAccounts and UpdateOrInsertDefaultAccount,
    /// while Important rules only report. Every rule is registered with RuleType.Always.
    /// </summary>
    private void AddBusinessRules()
    {
        // Uses a shared test from CommonBusinessRules instead of a method of this class.
        var accountIdDoesNotExistRule = new BusinessRule(
            CommonBusinessRules.AccountIdExists,
            Severity.Error,
            PROPERTY_ACCOUNT_ID,
            "Account must exist",
            RuleType.Always);
        _rules.Add(accountIdDoesNotExistRule);

        var accountIdNonEditable = new BusinessRule(
            TestAccountIdNonEditable,
            Severity.Error,
            PROPERTY_ACCOUNT_ID,
            "The account id is non editable",
            RuleType.Always);
        _rules.Add(accountIdNonEditable);

        var accountTypeNonEditable = new BusinessRule(
            TestAccountTypeNonEditable,
            Severity.Error,
            PROPERTY_ACCOUNT_ID,
            "The account type is non editable",
            RuleType.Always);
        _rules.Add(accountTypeNonEditable);

        var accountNotBlank = new BusinessRule(
            TestAccountNotBlank,
            Severity.Error,
            PROPERTY_ACCOUNT_ID,
            "Account id cannot be blank",
            RuleType.Always);
        _rules.Add(accountNotBlank);

        var bankOrCreditCard = new BusinessRule(
            TestMustBeBankOrCreditCard,
            Severity.Error,
            PROPERTY_ACCOUNT_ID,
            "Must be bank or credit card type",
            RuleType.Always);
        _rules.Add(bankOrCreditCard);

        var equity = new BusinessRule(
            TestMustBeEquity,
            Severity.Error,
            PROPERTY_ACCOUNT_ID,
            "Must be equity type",
            RuleType.Always);
        _rules.Add(equity);

        var undepositedFundsNotSameAsElectronicPayments = new BusinessRule(
            TestUndepositedFundsSameAsElectronicPayments,
            Severity.Error,
            PROPERTY_ACCOUNT_ID,
            "Undeposited Funds Account cannot be same as Electronic Payment account",
            RuleType.Always);
        _rules.Add(undepositedFundsNotSameAsElectronicPayments);

        var electronicPaymentsNotSameAsUndepositedFunds = new BusinessRule(
            TestLiabilityAccountCustomerDepositsHasOrderPayments,
            Severity.Error,
            PROPERTY_ACCOUNT_ID,
            "Liability Account Customer Deposits cannot be changed if there are Order Payments",
            RuleType.Always);
        _rules.Add(electronicPaymentsNotSameAsUndepositedFunds);

        // Error: a profit-and-loss account is rejected for the historical setting.
        var historicalAccountBalanceSheet = new BusinessRule(
            TestHistoricalAccountBalanceSheet,
            Severity.Error,
            PROPERTY_ACCOUNT_ID,
            "The Historical Balancing Account must be a balance sheet account",
            RuleType.Always);
        _rules.Add(historicalAccountBalanceSheet);

        // Important companion to the rule above: an asset or liability account that passes the
        // balance sheet check is still flagged.
        var historicalAccountAssetLiability = new BusinessRule(
            TestHistoricalAccountAssetLiability,
            Severity.Important,
            PROPERTY_ACCOUNT_ID,
            "The Historical Balancing Account is usually an equity account",
            RuleType.Always);
        _rules.Add(historicalAccountAssetLiability);

        var usuallyAsset = new BusinessRule(
            TestUsuallyAsset,
            Severity.Important,
            PROPERTY_ACCOUNT_ID,
            "Usually an asset account",
            RuleType.Always);
        _rules.Add(usuallyAsset);

        var usuallyIncome = new BusinessRule(
            TestUsuallyIncome,
            Severity.Important,
            PROPERTY_ACCOUNT_ID,
            "Usually an income account",
            RuleType.Always);
        _rules.Add(usuallyIncome);

        var usuallyLiability = new BusinessRule(
            TestUsuallyLiability,
            Severity.Important,
            PROPERTY_ACCOUNT_ID,
            "Usually an liability account",
            RuleType.Always);
        _rules.Add(usuallyLiability);

        var usuallyExpense = new BusinessRule(
            TestUsuallyExpense,
            Severity.Important,
            PROPERTY_ACCOUNT_ID,
            "Usually an expense account",
            RuleType.Always);
        _rules.Add(usuallyExpense);

        var usuallyExpenseOrCostOfSales = new BusinessRule(
            TestUsuallyExpenseOrCostOfSales,
            Severity.Important,
            PROPERTY_ACCOUNT_ID,
            "Usually an expense or cost of sales account",
            RuleType.Always);
        _rules.Add(usuallyExpenseOrCostOfSales);

        // Important result raised whenever the repository reports the undeposited funds setting as
        // changed, alongside the template repointing in UpdateDefaultAccounts.
        var undepositedFundsChanged = new BusinessRule(
            TestUndepositedFundsChanged,
            Severity.Important,
            PROPERTY_ACCOUNT_ID,
            "Existing Deposits will not be included in bank deposits",
            RuleType.Always);
        _rules.Add(undepositedFundsChanged);

        var electronicPaymentChanged = new BusinessRule(
            TestElectronicPaymentChanged,
            Severity.Important,
            PROPERTY_ACCOUNT_ID,
            "Existing Disbursements are not remittable electronically",
            RuleType.Always);
        _rules.Add(electronicPaymentChanged);

        var itemReceiptsSameAsTrackingPayables = new BusinessRule(
            TestItemReceiptsSameAsTrackingPayables,
            Severity.Important,
            PROPERTY_ACCOUNT_ID,
            "Liability Account for Item Receipts should not be same as Tracking Payables",
            RuleType.Always);
        _rules.Add(itemReceiptsSameAsTrackingPayables);
    }

    /// <summary>
    /// Fails only for a NonEditableTypes setting that the repository's HasChanged reports as
    /// changed in this session. TestAccountTypeNonEditable makes the same check under another code,
    /// so such an edit yields two errors.
    /// </summary>
    private bool TestAccountIdNonEditable(
        object businessObject,
        BusinessRuleArgs e)
    {
        var accountSetting = (IDefaultAccountSetting)businessObject;
        var uow = (BusinessLayer.Core.IUnitOfWork)e.DataSession;

        if (NonEditableTypes.Contains(accountSetting.SettingType) &&
            DefaultAccountSettingsRepository.HasChanged(uow, accountSetting))
        {
            // InitializeDefaultAccounts ignores this code.
            e.Result.Code = ValidationCodes.NonEditableAccountSetting;
            return false;
        }

        return true;
    }

    /// <summary>
    /// Same condition as TestAccountIdNonEditable; only the result code differs, and
    /// InitializeDefaultAccounts ignores this code too.
    /// </summary>
    private bool TestAccountTypeNonEditable(
        object businessObject,
        BusinessRuleArgs e)
    {
        var accountSetting = (IDefaultAccountSetting)businessObject;
        var uow = (BusinessLayer.Core.IUnitOfWork)e.DataSession;

        if (NonEditableTypes.Contains(accountSetting.SettingType) &&
            DefaultAccountSettingsRepository.HasChanged(uow, accountSetting))
        {
            e.Result.Code = ValidationCodes.NonEditableAccountSettingType;
            return false;
        }

        return true;
    }

    private bool TestAccountNotBlank(
        object businessObject,
        BusinessRuleArgs e)
    {
        var accountSetting = (IDefaultAccountSetting)businessObject;
        var uow = (BusinessLayer.Core.IUnitOfWork)e.DataSession;

        // A set account id always passes. Only a null id can fail, and only for the listed setting
        // types, plus the Australian-only types on the VALNEVIKEssentialsSmallBusiness product
        // code or higher.
        if (accountSetting.AccountId == null)
        {
            // Example: on an Australian file at or above the threshold, a null id for a type in
            // AuAccountIdNotBlankTypes fails. The same setting in another region passes unless its
            // type is also in AccountIdNotBlankTypes.
            if (AccountIdNotBlankTypes.Contains(accountSetting.SettingType) ||
                (CompanyFile.ProductProfile.ComplianceRegion == ComplianceRegion.Australia &&
                CompanyFile.ProductProfile.ProductCode >= ProductCode.VALNEVIKEssentialsSmallBusiness &&
                AuAccountIdNotBlankTypes.Contains(accountSetting.SettingType)))
            {
                // without multi-currency the transfer bank account may be blank
                if (accountSetting.SettingType == DefaultAccountSettingType.TransferBankAccount)
                {
                        // Preferences are read through the rule's own session, so they reflect the
                        // data that session sees.
                        var companyPreferencesRepository = CompanyFile.RepositoryFactory.GetRepository<ServicesAPI.Entities.ISAPICompanyPreferences>() as ICompanyPreferencesRepository;
                        var preferences = companyPreferencesRepository.GetPreferences(uow);                        
                        // Example: TransferBankAccount left null passes when multi-currency is off
                        // and fails with the blank code when it is on.
                        if (!preferences.UseMultiCurrency)
                        {
                            return true;
                        }
                }

                // This blank-account code is one of those InitializeDefaultAccounts lets through.
                e.Result.Code = ValidationCodes.DefaultAccountSetting_AccountIdCollectionContainsNullOrEmptyValue;
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// A null id passes here because blank ids are TestAccountNotBlank's concern. For
    /// MustBeBankOrCreditCardTypes, and for the Australian extra types at or above the threshold,
    /// the account's sub type must be BankAccount or Credit.
    /// </summary>
    private bool TestMustBeBankOrCreditCard(object businessObject, BusinessRuleArgs e)
    {
        var accountSetting = (IDefaultAccountSetting)businessObject;
        var uow = (BusinessLayer.Core.IUnitOfWork)e.DataSession;

        if (accountSetting.AccountId != null)
        {
            if (MustBeBankOrCreditCardTypes.Contains(accountSetting.SettingType) ||
                (CompanyFile.ProductProfile.ComplianceRegion == ComplianceRegion.Australia &&
                CompanyFile.ProductProfile.ProductCode >= ProductCode.VALNEVIKEssentialsSmallBusiness &&
                AuMustBeBankOrCreditCardTypes.Contains(accountSetting.SettingType)))
            {
                // An id for which the repository returns no account passes this rule.
                var account = DefaultAccountSettingsRepository.GetAccount(uow, accountSetting.AccountId.Value);

                //if it is bank or credit card account, then the sub type is either bank account or credit account
                if (account != null && account.SubType != SubAccountType.BankAccount && account.SubType != SubAccountType.Credit)
                {
                    e.Result.Code = ValidationCodes.DefaultAccountSetting_MustBeBankOrCreditCard;
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Example: a PaymentsToAccount setting that points at an account whose sub type is not
    /// DrawingsOrDividends fails with the MustBeEquity code; a null id or an account the repository
    /// does not return passes.
    /// </summary>
    private bool TestMustBeEquity(object businessObject, BusinessRuleArgs e)
    {
        var accountSetting = (IDefaultAccountSetting)businessObject;
        var uow = (BusinessLayer.Core.IUnitOfWork)e.DataSession;

        if (accountSetting.AccountId != null && MustBeEquityTypes.Contains(accountSetting.SettingType))
        {
            var account = DefaultAccountSettingsRepository.GetAccount(uow, accountSetting.AccountId.Value);

            //if it is equity account, then the subtype must be DrawingsOrDividends
            if (account != null && account.SubType != SubAccountType.DrawingsOrDividends)
            {
                e.Result.Code = ValidationCodes.DefaultAccountSetting_MustBeEquity;
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Important rule: for UsuallyAssetTypes, an account whose type is not Asset is flagged.
    /// SalesOfInventoryTaxableAccount gets the inventory-sales code and the other types get the
    /// general asset code.
    /// </summary>
    private bool TestUsuallyAsset(object businessObject, BusinessRuleArgs e)
    {
        var accountSetting = (IDefaultAccountSetting)businessObject;

        if (UsuallyAssetTypes.Contains(accountSetting.SettingType))
        {
            var code = ValidationCodes.DefaultAccountSetting_UsuallyAsset;
            if (accountSetting.SettingType == DefaultAccountSettingType.SalesOfInventoryTaxableAccount)
            {
                code = ValidationCodes.DefaultAccountSetting_InventorySalesUsuallyAsset;
            }

            // The setting's own type is passed, so TestIsAccountType's type check always matches
            // and only the id and the account type decide.
            return TestIsAccountType(businessObject, e, accountSetting.SettingType, AccountType.Asset, code);
        }
        return true;
    }

    /// <summary>
    /// Important rule: flags a non-Income account for any setting in UsuallyIncomeTypes.
    /// </summary>
    private bool TestUsuallyIncome(object businessObject, BusinessRuleArgs e)
    {
        var accountSetting = (IDefaultAccountSetting)businessObject;

        if (UsuallyIncomeTypes.Contains(accountSetting.SettingType))
        {
            return TestIsAccountType(businessObject, e, accountSetting.SettingType, AccountType.Income,
                ValidationCodes.DefaultAccountSetting_UsuallyIncome);
        }
        return true;
    }

    private bool TestUsuallyLiability(object businessObject, BusinessRuleArgs e)
    {
        var accountSetting = (IDefaultAccountSetting)businessObject;

        // The sales-tax setting is added to the liability warning only for Australian files on the
        // VALNEVIKEssentialsSmallBusiness product code or higher.
        if (UsuallyLiabilityTypes.Contains(accountSetting.SettingType) ||
            (CompanyFile.ProductProfile.ComplianceRegion == ComplianceRegion.Australia &&
            CompanyFile.ProductProfile.ProductCode >= ProductCode.VALNEVIKEssentialsSmallBusiness &&
            accountSetting.SettingType == DefaultAccountSettingType.SalesTaxAccount))
        {
            // Example: a TrackingPayablesAccount pointing at an Expense account returns false with
            // the EtpPayrollTax liability code. Any matched type without its own branch, including
            // the Australian sales-tax setting, gets the general liability code.
            var code = ValidationCodes.DefaultAccountSetting_UsuallyLiability;
            if (accountSetting.SettingType == DefaultAccountSettingType.ItemReceiptsAccount)
            {
                code = ValidationCodes.DefaultAccountSetting_InventoryPurchasesUsuallyLiability;
            }
            else if (accountSetting.SettingType == DefaultAccountSettingType.TrackingPayablesAccount)
            {
                code = ValidationCodes.DefaultAccountSetting_EtpPayrollTaxUsuallyLiability;
            }
            else if (accountSetting.SettingType == DefaultAccountSettingType.CustomerDepositsLiabilityAccount)
            {
                code = ValidationCodes.DefaultAccountSetting_EtpPayeTaxUsuallyLiability;
            }

            return TestIsAccountType(businessObject, e, accountSetting.SettingType, AccountType.Liability, code);
        }
        return true;
    }

    private bool TestUsuallyExpense(object businessObject, BusinessRuleArgs e)
    {
        var accountSetting = (IDefaultAccountSetting)businessObject;

        // Transaction cost and the staple-stamp setting are checked everywhere. The
        // provision-for-testing setting is checked only for Australian files on the
        // VALNEVIKEssentialsSmallBusiness product code or higher.
        if (accountSetting.SettingType == DefaultAccountSettingType.TransactionCostAccount ||
            (CompanyFile.ProductProfile.ComplianceRegion == ComplianceRegion.Australia &&
            CompanyFile.ProductProfile.ProductCode >= ProductCode.VALNEVIKEssentialsSmallBusiness &&
            accountSetting.SettingType == DefaultAccountSettingType.ProvisionForTestingAccount) ||
            accountSetting.SettingType == DefaultAccountSettingType.StapleStampAccount)
        {
            // Only the transaction cost setting gets its own code; the other two matched types use
            // the general expense code.
            var code = ValidationCodes.DefaultAccountSetting_UsuallyExpense;
            if (accountSetting.SettingType == DefaultAccountSettingType.TransactionCostAccount)
            {
                code = ValidationCodes.DefaultAccountSetting_TransactionCostAccountsUsuallyExpense;
            }

            return TestIsAccountType(businessObject, e, accountSetting.SettingType, AccountType.Expense, code);
        }
        return true;
    }

    /// <summary>
    /// Important rule that accepts either Expense or CostOfSales accounts for
    /// UsuallyExpenseOrCostOfSalesTypes. Example: PurchasesAccount set to an Income account fails
    /// with the purchases-specific code, and a matched type without its own branch gets the general
    /// code.
    /// </summary>
    private bool TestUsuallyExpenseOrCostOfSales(object businessObject, BusinessRuleArgs e)
    {
        var accountSetting = (IDefaultAccountSetting)businessObject;

        if (UsuallyExpenseOrCostOfSalesTypes.Contains(accountSetting.SettingType))
        {
            var code = ValidationCodes.DefaultAccountSetting_UsuallyExpenseOrCostOfSales;
            if (accountSetting.SettingType == DefaultAccountSettingType.PurchasesOfInventoryTaxableAccount)
            {
                code = ValidationCodes.DefaultAccountSetting_InventoryPurchasesUsuallyExpenseOrCostOfSales;
            }
            else if (accountSetting.SettingType == DefaultAccountSettingType.PurchasesAccount)
            {
                code = ValidationCodes.DefaultAccountSetting_PurchasesAccountUsuallyExpenseOrCostOfSales;
            }
            else if (accountSetting.SettingType == DefaultAccountSettingType.FreightAccount)
            {
                code = ValidationCodes.DefaultAccountSetting_FreightAccountUsuallyExpenseOrCostOfSales;
            }

            return TestIsExpenseCostOfSales(businessObject, e, accountSetting.SettingType, code);
        }
        return true;
    }

    /// <summary>
    /// A null id or an account the repository does not return passes; only a returned
    /// profit-and-loss account fails.
    /// </summary>
    private bool TestHistoricalAccountBalanceSheet(object businessObject, BusinessRuleArgs e)
    {
        var uow = (BusinessLayer.Core.IUnitOfWork)e.DataSession;
        var accountSetting = (IDefaultAccountSetting)businessObject;

        if (accountSetting.SettingType == DefaultAccountSettingType.HistoricalAccount)
        {
            if (accountSetting.AccountId != null)
            {
                var account = DefaultAccountSettingsRepository.GetAccount(uow, accountSetting.AccountId.Value);

                if (account != null && account.IsProfitAndLossAccount)
                {
                    e.Result.Code = ValidationCodes.DefaultAccountSetting_HistoricalAccountNotProfitAndLossAccount;
                    return false;
                }
            }
        }

        return true;
    }

    private bool TestHistoricalAccountAssetLiability(object businessObject, BusinessRuleArgs e)
    {
        var uow = (BusinessLayer.Core.IUnitOfWork)e.DataSession;
        var accountSetting = (IDefaultAccountSetting)businessObject;

        if (accountSetting.SettingType == DefaultAccountSettingType.HistoricalAccount)
        {
            if (accountSetting.AccountId != null)
            {
                var account = DefaultAccountSettingsRepository.GetAccount(uow, accountSetting.AccountId.Value);

                if (account != null)
                {
                    if (account.AccountType == AccountType.Asset || account.AccountType == AccountType.Liability)
                    {
                        e.Result.Code = ValidationCodes.DefaultAccountSetting_HistoricalAccountAssetLiability;
                        return false;
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Does not compare ids itself; any change the repository's HasChanged reports for the
    /// undeposited funds setting raises this Important result.
    /// </summary>
    private bool TestUndepositedFundsChanged(object businessObject, BusinessRuleArgs e)
    {
        var accountSetting = (IDefaultAccountSetting)businessObject;
        var uow = (BusinessLayer.Core.IUnitOfWork)e.DataSession;

        if (accountSetting.SettingType == DefaultAccountSettingType.UndepositedFundsAccount &&
            DefaultAccountSettingsRepository.HasChanged(uow, accountSetting))
        {
            e.Result.Code = ValidationCodes.DefaultAccountSetting_UndepositedFundsChanged;
            return false;
        }

        return true;
    }

    /// <summary>
    /// Same as TestUndepositedFundsChanged, but for the electronic payments setting and its own
    /// code.
    /// </summary>
    private bool TestElectronicPaymentChanged(object businessObject, BusinessRuleArgs e)
    {
        var accountSetting = (IDefaultAccountSetting)businessObject;
        var uow = (BusinessLayer.Core.IUnitOfWork)e.DataSession;

        if (accountSetting.SettingType == DefaultAccountSettingType.ElectronicPaymentsAccount &&
            DefaultAccountSettingsRepository.HasChanged(uow, accountSetting))
        {
            e.Result.Code = ValidationCodes.DefaultAccountSetting_ElectronicPaymentChanged;
            return false;
        }

        return true;
    }
    
    /// <summary>
    /// Checks in both directions, so whichever of the two settings is being edited is compared with
    /// the other's value.
    /// </summary>
    private bool TestUndepositedFundsSameAsElectronicPayments(object businessObject, BusinessRuleArgs e)
    {
        var accountSetting = (IDefaultAccountSetting)businessObject;

        if (accountSetting.SettingType == DefaultAccountSettingType.UndepositedFundsAccount)
        {
            // undeposited must not be same as electronic payments
            if (!AccountIdsCannotBeSame(
                accountSetting,
                DefaultAccountSettingType.ElectronicPaymentsAccount,
                e,
                ValidationCodes.DefaultAccountSetting_InvalidUndepositedSameAsElectronicPayment))
            {
                return false;
            }
        }
        else if (accountSetting.SettingType == DefaultAccountSettingType.ElectronicPaymentsAccount)
        {
            // electronic payments must not be same as undeposited
            if (!AccountIdsCannotBeSame(
                accountSetting,
                DefaultAccountSettingType.UndepositedFundsAccount,
                e,
                ValidationCodes.DefaultAccountSetting_InvalidElectronicPaymentSameAsUndeposited))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// The partner setting is read through the repository in the rule's session. In
    /// UpdateDefaultAccounts validation runs before any item is written, so a partner changed in
    /// the same batch is compared at its earlier value. Two null ids also compare equal and fail.
    /// </summary>
    private bool AccountIdsCannotBeSame(IDefaultAccountSetting accountSettingA, DefaultAccountSettingType accountSettingBType, BusinessRuleArgs e, ValidationCodes code)
    {
        var uow = (BusinessLayer.Core.IUnitOfWork)e.DataSession;

        var accountSettingB = DefaultAccountSettingsRepository.GetDefaultAccount(uow, accountSettingBType);
        if (accountSettingA.AccountId == accountSettingB.AccountId)
        {
            e.Result.Code = code;
            return false;
        }

        return true;
    }

    /// <summary>
    /// Fails only when the customer deposits setting has changed to a null id and the order
    /// repository reports unfilled sale orders with payments. Pointing it at another account, or
    /// clearing it when there are no such orders, passes.
    /// </summary>
    private bool TestLiabilityAccountCustomerDepositsHasOrderPayments(object businessObject, BusinessRuleArgs e)
    {
        var accountSetting = (IDefaultAccountSetting)businessObject;
        var uow = (BusinessLayer.Core.IUnitOfWork)e.DataSession;

        if (accountSetting.SettingType == DefaultAccountSettingType.CustomerDepositsLiabilityAccount &&
            DefaultAccountSettingsRepository.HasChanged(uow, accountSetting) &&
            accountSetting.AccountId == null)
        {
            // Get the order repository
            var orderRepository = (ISaleOrderRepository)CompanyFile.RepositoryFactory.GetRepository<ServicesAPI.OrderQuotes.ISAPISaleOrder>();

            if (orderRepository.HasOrdersWithPayments(uow, SaleOrderStatus.Unfilled))
            {
                e.Result.Code = ValidationCodes.DefaultAccountSetting_LiabilityAccountCustomerDepositsHasOrderPayments;
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Only the tracking payables setting is compared with the item receipts setting, not the
    /// reverse; the rule is Important, so a match is reported without blocking the write.
    /// </summary>
    private bool TestItemReceiptsSameAsTrackingPayables(object businessObject, BusinessRuleArgs e)
    {
        var accountSetting = (IDefaultAccountSetting)businessObject;

        // TrackingPayables must not be same as ItemReceipts
        if (accountSetting.SettingType == DefaultAccountSettingType.TrackingPayablesAccount &&
            !AccountIdsCannotBeSame(
            accountSetting,
            DefaultAccountSettingType.ItemReceiptsAccount,
            e,
            ValidationCodes.DefaultAccountSetting_InvalidItemReceiptsSameAsTrackingPayables))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Shared by the usually-type rules: it passes when the setting type differs, the id is null or
    /// the account is not returned. Otherwise it fails with the given code unless the account type
    /// equals accountType.
    /// </summary>
    private bool TestIsAccountType(
        object businessObject,
        BusinessRuleArgs e,
        DefaultAccountSettingType settingType,
        AccountType accountType,
        ValidationCodes code)
    {
        var uow = (BusinessLayer.Core.IUnitOfWork)e.DataSession;
        var accountSetting = (IDefaultAccountSetting)businessObject;

        if (accountSetting.SettingType == settingType)
        {
            if (accountSetting.AccountId != null)
            {
                var account = DefaultAccountSettingsRepository.GetAccount(uow, accountSetting.AccountId.Value);

                if (account != null)
                {
                    if (account.AccountType != accountType)
                    {
                        e.Result.Code = code;
                        return false;
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Works like TestIsAccountType but accepts two account types, Expense and CostOfSales.
    /// </summary>
    private bool TestIsExpenseCostOfSales(
        object businessObject,
        BusinessRuleArgs e,
        DefaultAccountSettingType settingType,
        ValidationCodes code)
    {
        var uow = (BusinessLayer.Core.IUnitOfWork)e.DataSession;
        var accountSetting = (IDefaultAccountSetting)businessObject;

        if (accountSetting.SettingType == settingType)
        {
            if (accountSetting.AccountId != null)
            {
                var account = DefaultAccountSettingsRepository.GetAccount(uow, accountSetting.AccountId.Value);

                if (account != null)
                {
                    if (account.AccountType != AccountType.Expense && account.AccountType != AccountType.CostOfSales)
                    {
                        e.Result.Code = code;
                        return false;
                    }
                }
            }
        }

        return true;
    }

    // entry point for non-transactional validation
    public IEnumerable<IValidationResult> Validate(object entity)
    {
        // The entity must be an IDefaultAccountSetting or the cast throws. The private Validate
        // fills its list eagerly, so every rule has run before the session is disposed.
        var defaultAccountSetting = (IDefaultAccountSetting)entity;

        using (var uow = CompanyFile.GetNewUnitOfWork(false))
        {
            return Validate(uow, defaultAccountSetting, string.Empty);
        }
    }

    // entry point for non-transactional validation
    public IEnumerable<IValidationResult> Validate(object entity, string propertyName)
    {
        // With a property name, only rules registered under it run; every rule here uses
        // AccountId, so any other non-empty name gives an empty result, and an empty name runs
        // every rule.
        var defaultAccountSetting = (IDefaultAccountSetting)entity;

        using (var uow = CompanyFile.GetNewUnitOfWork(false))
        {
            return Validate(uow, defaultAccountSetting, propertyName);
        }
    }

    /// <summary>
    /// Wraps each registered rule in a descriptor for the given type, in registration order; no
    /// rule is run.
    /// </summary>
    public IEnumerable<IBusinessRuleDescriptor> GetValidationRules(Type t)
    {
        var descriptors = new List<IBusinessRuleDescriptor>();

        foreach (var rule in _rules)
        {
            var descriptor = new BusinessRuleDescriptor(t, rule);
            descriptors.Add(descriptor);
        }

        return descriptors;
    }

    /// <summary>
    /// Opens one session per property name. A repeated name runs its rules again and repeats the
    /// results, and an empty list of names gives no results.
    /// </summary>
    public IEnumerable<IValidationResult> Validate(object entity, IEnumerable<string> propertyNames)
    {
        var results = new List<IValidationResult>();

        foreach (var propertyName in propertyNames)
        {
            results.AddRange(Validate(entity, propertyName));
        }

        return results;
    }

    // entry point for transactional validation
    private IEnumerable<IValidationResult> Validate(IDataSession ds, IDefaultAccountSetting defaultAccountSetting, string propertyName)
    {
        // Every rule in the chosen set runs, so one setting can yield several results; results of
        // both severities are returned, and callers filter for Error themselves.
        var results = new List<IValidationResult>();

        // get the rule subset if a property has been specified
        // or get the all rules otherwise
        var rules = string.IsNullOrEmpty(propertyName)
            ? _rules
            : GetRulesByProperty(propertyName);

        foreach (var rule in rules)
        {
            var output = from r in rule.ValidateRule(defaultAccountSetting, CompanyFile, ds)
                         where r.Code != ValidationCodes.Undefined // filter out validation all clear results
                         select r;

            results.AddRange(output);
        }

        return results;
    }
        
    /// <summary>
    /// The Where is deferred, so the filter runs when Validate enumerates the rules.
    /// </summary>
    protected IEnumerable<IBusinessRule> GetRulesByProperty(string property)
    {
        return _rules.Where(r => r.PropertyName == property);
    }

    #endregion

    #region Validation helper methods

    /// <summary>
    /// Gathers results of every severity for each item within one shared session; the foreach cast
    /// requires BusinessLayer DefaultAccountSetting elements. UpdateDefaultAccounts keeps only the
    /// Error results.
    /// </summary>
    private IEnumerable<IValidationResult> GetValidationResults(
        BusinessLayer.Core.IUnitOfWork uow,
        IEnumerable<IDefaultAccountSetting> defaultAccounts)
    {
        var errors = new List<IValidationResult>();

        foreach (BusinessLayer.Core.DefaultAccountSetting item in defaultAccounts)
        {
            errors.AddRange(Validate(uow, item, string.Empty));
        }

        return errors;
    }

    #endregion
}
}
