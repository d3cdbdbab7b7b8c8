/*
 * Answers questions about tax codes: lookups, sale and purchase compatibility, and whether a code
 * is still referenced anywhere. Repository reads run inside either a caller's data session, which
 * each such method casts straight to IUnitOfWork, or a unit of work the method opens and disposes
 * itself. The usage checks call card, item, account, activity, preference and template services
 * created from CompanyFile.Application. The card, item and preferences services are cached in
 * fields on first use; the others are created on every call. PerformDeleteValidation runs all of
 * these checks and collects one validation result per objection.
 */
namespace VALNEVIK.Huxley.Services.Entities {
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.TimeBilling;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Helpers;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Utilities.Attributes;
using VALNEVIK.Huxley.VersionIndependent.Utilities;
using VALNEVIK.Huxley.API.Enums.Localization;
#endregion

/// <summary>
/// Tax Code Service VALNEVIK.Huxley.Services.Entities
/// </summary>
[RegisterProfiledType(typeof(ITaxCodeService))]
[EndpointContract(typeof(IIntTaxCodeService))]
public class TaxCodeService : BusinessObjectService<ITaxCode, ISAPITaxCode>, ISAPITaxCodeService, ITaxCodeService
{
    /// <summary>
    /// Filled lazily by the CardService property; stays null until a card lookup is first needed.
    /// </summary>
    private ISAPICardService _cardService;
    /// <summary>
    /// Filled lazily by the ItemService property and reused by every item-based usage check.
    /// </summary>
    private ISAPIItemService _itemService;
    /// <summary>
    /// Filled on first access of CompanyPreferencesService and then reused by the four default-term
    /// checks.
    /// </summary>
    private ICompanyPreferencesService _companyPreferencesService;

    /// <summary>
    /// The service fields are not set here; they start null and are created on first use.
    /// </summary>
    public TaxCodeService(ICompanyFile cf)
        : base(cf)
    {
    }

    public ITaxCode GetDefaultTaxCode()
    {
        // The repository call completes inside the using block, so the unit of work is disposed
        // only after the default code has been fetched.
        using (var unitOfWork = CompanyFile.GetNewUnitOfWork(true))
        {
            return ((ITaxCodeRepository)Repository).GetDefaultTaxCode(unitOfWork);
        }
    }

    private ITaxCode GetTaxCodeByCode(IDataSession ds, string taxCode)
    {
        Authorize();
        // Only the argument is trimmed, so " GST " matches a stored "GST", but a stored code with
        // surrounding spaces never matches. SingleOrDefault returns null when nothing matches and
        // throws if two codes match. A null taxCode throws inside the lambda as soon as there is
        // at least one item to compare.
        return Repository.GetAllItemsE((IUnitOfWork)ds).SingleOrDefault(tc => tc.Code == taxCode.Trim());
    }
    public ITaxCode GetTaxCodeByCode(string taxCode)
    {
        Authorize();
        // The private overload runs inside this unit of work, which is disposed once the single
        // tax code has been returned.
        using (var unitOfWork = CompanyFile.GetNewUnitOfWork(true))
        {
            return GetTaxCodeByCode(unitOfWork, taxCode);
        }
    }

    public TaxCodeType GetTaxCodeTypeByTaxCodeId(IDataSession ds, int taxCodeId)
    {
        // The caller owns the session and its lifetime; it must really be an IUnitOfWork or the
        // cast throws.
        return ((ITaxCodeRepository)Repository).GetTaxCodeTypeByTaxCodeId((IUnitOfWork)ds, taxCodeId);
    }

    public IEnumerable<ITaxCode> GetTaxCodesByCard(IDataSession ds, int cardId)
    {
        return ((ITaxCodeRepository)Repository).GetTaxCodesByCard((IUnitOfWork)ds, cardId);
    }

    public IEnumerable<ITaxCode> GetTaxCodesByCard(int cardId)
    {
        Authorize();
        using (var unitOfWork = CompanyFile.GetNewUnitOfWork(true))
        {
            // ToList materialises the result before the unit of work is disposed, so callers never
            // enumerate a query over a closed session.
            return GetTaxCodesByCard(unitOfWork, cardId).ToList();
        }
    }

    public IEnumerable<ITaxCode> GetTaxCodesByIds(int[] taxCodeIds)
    {
        using (var unitOfWork = CompanyFile.GetNewUnitOfWork(true))
        {
            // The list is built here for the same reason: the repository result must be read
            // before the using block ends.
            return ((ITaxCodeRepository)Repository).GetTaxCodesByIds(unitOfWork, taxCodeIds).ToList();
        }
    }

    public bool HasTaxCodeCollectedAccountReferencedByAccountId(IDataSession ds, int accountId)
    {
        // Reports whether any collected-tax account link points at accountId, through the caller's
        // session.
        return ((ITaxCodeRepository)Repository).HasTaxCodeCollectedAccountsReferencedByAccountId((IUnitOfWork)ds, accountId);
    }

    public bool HasTaxCodePaidAccountReferencedByAccountId(IDataSession ds, int accountId)
    {
        return ((ITaxCodeRepository)Repository).HasTaxCodePaidAccountsReferencedByAccountId((IUnitOfWork)ds, accountId);
    }

    public IEnumerable<ISAPITaxCodeCollectedAccount> GetTaxCodeCollectedAccountsByAccountId(IDataSession ds, int accountId)
    {
        return ((ITaxCodeRepository)Repository).GetTaxCodeCollectedAccountsByAccount((IUnitOfWork)ds, accountId);
    }

    public IEnumerable<ISAPITaxCodeCollectedAccount> GetTaxCodeCollectedAccountsByTaxCodeId(IDataSession ds, int taxCodeId)
    {
        return ((ITaxCodeRepository)Repository).GetTaxCodeCollectedAccountsByTaxCode((IUnitOfWork)ds, taxCodeId);
    }

    public IEnumerable<ISAPITaxCodePaidAccount> GetTaxCodePaidAccountsByAccountId(IDataSession ds, int accountId)
    {
        return ((ITaxCodeRepository)Repository).GetTaxCodePaidAccountsByAccount((IUnitOfWork)ds, accountId);
    }

    public IEnumerable<ISAPITaxCodePaidAccount> GetTaxCodePaidAccountsByTaxCodeId(IDataSession ds, int taxCodeId)
    {
        return ((ITaxCodeRepository)Repository).GetTaxCodePaidAccountsByTaxCode((IUnitOfWork)ds, taxCodeId);
    }

    /// <summary>
    /// Business rule for a tax code's paid account. A null business object passes. A code fails
    /// only when all three conditions below hold, and the failure is reported through e.Result
    /// rather than by throwing.
    /// </summary>
    public bool WTestTaxPaidAccountNotAllowed(object businessObject, BusinessRuleArgs e)
    {
        var taxCode = (ISAPITaxCode)businessObject;
        if (taxCode != null)
        {
            // The rule fails when a paid account id is present, IsNew() reports false for it, and
            // the repository says the code's PayedBehaviour does not permit a tax-paid account.
            if (taxCode.PaidAccountId.HasValue && !taxCode.PaidAccountId.IsNew() && !TaxCodeRepository.IsTaxPaidAccountAllowed(taxCode.PayedBehaviour))
            {
                e.Result.Code = ValidationCodes.ValueOutOfRange;
                e.Result.Parameters = new object[] { "TaxCode_TaxPaid" };
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// The code's own type is checked first; &amp;&amp; skips the child lookups when it already
    /// fails. For example, a Sale code with one child of type Purchase returns false, while a Sale
    /// code with no children passes on its type alone.
    /// </summary>
    public bool IsValidSaleTaxCode(IDataSession ds, ITaxCode taxCode)
    {
        return IsValidSaleTaxCodeType(taxCode.CodeType)
            && IsValidSaleTaxCodeChildren(ds, taxCode.Children);
    }

    /// <summary>
    /// The check excludes only the two purchase types, so any other type, including ones outside
    /// the sale group, is accepted here.
    /// </summary>
    private static bool IsValidSaleTaxCodeType(TaxCodeType taxCodeType)
    {
        return taxCodeType != TaxCodeType.Purchase
            && taxCodeType != TaxCodeType.PurchaseExempt;
    }

    /// <summary>
    /// Each child id is resolved through GetItemById. Ids that resolve to null are skipped rather
    /// than failing the check. The first child with a purchase type ends the loop with false.
    /// </summary>
    private bool IsValidSaleTaxCodeChildren(IDataSession ds, IEnumerable<int> children)
    {
        foreach (var childId in children)
        {
            var item = GetItemById(ds, childId);
            if (item != null && !IsValidSaleTaxCodeType(item.CodeType))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Mirror of IsValidSaleTaxCode: the code's own type first, then each child, with the two sale
    /// types rejected.
    /// </summary>
    public bool IsValidPurchaseTaxCode(IDataSession ds, ITaxCode taxCode)
    {
        return IsValidPurchaseTaxCodeType(taxCode.CodeType)
            && IsValidPurchaseTaxCodeChildren(ds, taxCode.Children);
    }

    private static bool IsValidPurchaseTaxCodeType(TaxCodeType taxCodeType)
    {
        return taxCodeType != TaxCodeType.Sale
            && taxCodeType != TaxCodeType.SaleExempt;
    }

    /// <summary>
    /// Same loop as the sale variant: unresolved child ids are ignored and the first sale-typed
    /// child returns false.
    /// </summary>
    private bool IsValidPurchaseTaxCodeChildren(IDataSession ds, IEnumerable<int> children)
    {
        foreach (var childId in children)
        {
            var item = GetItemById(ds, childId);
            if (item != null && !IsValidPurchaseTaxCodeType(item.CodeType))
            {
                return false;
            }
        }

        return true;
    }

    public bool IsTaxCodeUsedOnConsolidatedAndConsolidatedUsedOnTransaction(IDataSession ds, int taxCodeId)
    {
        return ((ITaxCodeRepository)Repository).IsTaxCodeUsedOnConsolidatedAndConsolidatedUsedOnTransaction((IUnitOfWork)ds, taxCodeId);
    }

    /// <summary>
    /// Each of these four checks loads the preferences again on every call and compares one default
    /// tax code id with taxCodeId.
    /// </summary>
    public bool IsTaxCodeUsedOnDefaultCustomerTerm(int taxCodeId)
    {
        IIntCompanyPreferences companyPreferences = (IIntCompanyPreferences)CompanyPreferencesService.GetPreferences();
        return companyPreferences.DefaultCustomerTaxStatusTaxCodeId == taxCodeId;
    }

    public bool IsTaxCodeUsedOnDefaultCustomerTermFreight(int taxCodeId)
    {
        IIntCompanyPreferences companyPreferences = (IIntCompanyPreferences)CompanyPreferencesService.GetPreferences();
        return companyPreferences.DefaultCustomerFreightTaxCodeId == taxCodeId;
    }

    public bool IsTaxCodeUsedOnDefaultVendorTermFreight(int taxCodeId)
    {
        IIntCompanyPreferences companyPreferences = (IIntCompanyPreferences)CompanyPreferencesService.GetPreferences();
        return companyPreferences.DefaultSupplierFreightTaxCodeId == taxCodeId;
    }

    public bool IsTaxCodeUsedOnDefaultVendorTerm(int taxCodeId)
    {
        IIntCompanyPreferences companyPreferences = (IIntCompanyPreferences)CompanyPreferencesService.GetPreferences();
        return companyPreferences.DefaultSupplierTaxStatusTaxCodeId == taxCodeId;
    }

    public bool IsTaxCodeUsedOnCustomer(IDataSession ds, int taxCodeId)
    {
        // The card lookup returns cards tied to the tax code. Only customers whose
        // SellingDetails.TaxCodeId equals it count here, which keeps a freight-only reference from
        // being reported as a selling reference. A customer with null SellingDetails is skipped.
        return CardService.GetCardByTaxCodeId(ds, taxCodeId).OfType<ICustomer>().FirstOrDefault(c => (c.SellingDetails != null) && (c.SellingDetails.TaxCodeId == taxCodeId)) != null;
    }

    public bool IsTaxCodeUsedOnCustomerFrieght(IDataSession ds, int taxCodeId)
    {
        // Same card query as above, but only a match on SellingDetails.FreightTaxCodeId counts.
        return CardService.GetCardByTaxCodeId(ds, taxCodeId).OfType<ICustomer>().FirstOrDefault(c => (c.SellingDetails != null) && (c.SellingDetails.FreightTaxCodeId == taxCodeId)) != null;
    }

    public bool IsTaxCodeUsedOnVendor(IDataSession ds, int taxCodeId)
    {
        // Supplier counterpart: only BuyingDetails.TaxCodeId is compared, and suppliers without
        // BuyingDetails are skipped.
        return CardService.GetCardByTaxCodeId(ds, taxCodeId).OfType<ISupplier>().FirstOrDefault(c => (c.BuyingDetails != null) && (c.BuyingDetails.TaxCodeId == taxCodeId)) != null;
    }

    public bool IsTaxCodeUsedOnVendorFreight(IDataSession ds, int taxCodeId)
    {
        // Supplier freight counterpart, comparing BuyingDetails.FreightTaxCodeId.
        return CardService.GetCardByTaxCodeId(ds, taxCodeId).OfType<ISupplier>().FirstOrDefault(c => (c.BuyingDetails != null) && (c.BuyingDetails.FreightTaxCodeId == taxCodeId)) != null;
    }

    public IEnumerable<ISAPIItem> GetItemsByTaxCodeId(IDataSession ds, int taxCodeId)
    {
        return ItemService.GetItemByTaxCodeId(ds, taxCodeId);
    }

    public bool IsTaxCodeUsedOnItemSellCode(IDataSession ds, int taxCodeId)
    {
        // An item that is both sold and purchased counts for both this check and the buy-code
        // check.
        return GetItemsByTaxCodeId(ds, taxCodeId).Count(i => i.IsSold) > 0;
    }

    public bool IsTaxCodeUsedOnItemBuyCode(IDataSession ds, int taxCodeId)
    {
        return GetItemsByTaxCodeId(ds, taxCodeId).Count(i => i.IsPurchased) > 0;
    }

    public bool IsTaxCodeUsedOnTransaction(IDataSession ds, int taxCodeId)
    {
        return TaxCodeRepository.IsTaxCodeUsedOnTransaction((IUnitOfWork)ds, taxCodeId);
    }

    public bool IsTaxCodeUsedOnTransaction(int taxCodeId)
    {
        // A summary data session is opened here and passed to the overload, which casts it to
        // IUnitOfWork; the session is disposed when the check returns.
        using (var ds = CompanyFile.GetSummaryDataSession())
        {
            return IsTaxCodeUsedOnTransaction(ds, taxCodeId);
        }
    }
    private bool IsTaxCodeUsedOnAccounts(IDataSession ds, int taxCodeId)
    {
        // A new account service is created on each call. Any account whose tax code is taxCodeId
        // makes this true.
        return ((ISAPIAccountService)CompanyFile.Application.CreateService<IAccountService>(CompanyFile)).GetAccountsByTaxcodeId(ds, taxCodeId).Count() > 0;
    }
    private bool IsTaxCodeUsedOnActivities(IDataSession ds, int taxCodeId)
    {
        return ((ISAPIActivityService)CompanyFile.Application.CreateService<IActivityService>(CompanyFile)).IsTaxCodeReferenced(ds, taxCodeId);
    }

    /// <summary>
    /// Nine template services are queried in order and the first reference found returns true, so
    /// services later in the list are not created once a match is found.
    /// </summary>
    public bool HasLinkedTemplate(IDataSession ds, int taxCodeId)
    {
        // Does any CashPaymentTemplate use this taxcodeid
        if (CompanyFile.Application.CreateService<ISAPICashPaymentEventTemplateService>(CompanyFile).HasReferenceTaxCodeId(ds, taxCodeId))
        {
            return true;
        }

        // Does any CashReceiptTemplate use this taxcodeid
        if (CompanyFile.Application.CreateService<ISAPICashReceiptEventTemplateService>(CompanyFile).HasReferenceTaxCodeId(ds, taxCodeId))
        {
            return true;
        }

        // Does any GeneralAccountingTemplate use this taxcodeid
        if (CompanyFile.Application.CreateService<ISAPIGeneralAccountingEventTemplateService>(CompanyFile).HasReferenceTaxCodeId(ds, taxCodeId))
        {
            return true;
        }

        // Does any PurchaseTemplate use this taxcodeid
        if (CompanyFile.Application.CreateService<ISAPIPurchaseEventTemplateService>(CompanyFile).HasReferenceTaxCodeId(ds, taxCodeId))
        {
            return true;
        }

        // Does any PurchaseOrderTemplate use this taxcodeid
        if (CompanyFile.Application.CreateService<ISAPIPurchaseOrderTemplateService>(CompanyFile).HasReferenceTaxCodeId(ds, taxCodeId))
        {
            return true;
        }

        // Does any PurchaseQuoteTemplate use this taxcodeid
        if (CompanyFile.Application.CreateService<ISAPIPurchaseQuoteTemplateService>(CompanyFile).HasReferenceTaxCodeId(ds, taxCodeId))
        {
            return true;
        }

        // Does any SaleEventTemplate use this taxcodeid
        if (CompanyFile.Application.CreateService<ISAPISaleEventTemplateService>(CompanyFile).HasReferenceTaxCodeId(ds, taxCodeId))
        {
            return true;
        }

        // Does any SaleOrderTemplate use this taxcodeid
        if (CompanyFile.Application.CreateService<ISAPISaleOrderTemplateService>(CompanyFile).HasReferenceTaxCodeId(ds, taxCodeId))
        {
            return true;
        }

        // Does any SaleQuoteTemplate use this taxcodeid
        if (CompanyFile.Application.CreateService<ISAPISaleQuoteTemplateService>(CompanyFile).HasReferenceTaxCodeId(ds, taxCodeId))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Every check runs without stopping early, so one delete can report several objections. An
    /// empty list means none of the checks objected.
    /// </summary>
    protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, ITaxCode itemToDelete)
    {
        var result = new List<IValidationResult>();

        // This cast assumes the concrete TaxCode type, which is needed for RecordID, IsSystem and
        // ConsolidatedTaxCode; any other ITaxCode implementation throws InvalidCastException.
        var realTaxCode = (TaxCode)itemToDelete;

        var currentRegion = CompanyFile.ProductProfile.ComplianceRegion;

        // Record 1 is protected only when the compliance region is AU. A system record 1 in AU
        // gets two identical DeleteRestricted results, one from this check and one from the
        // IsSystem check below.
        if (realTaxCode.RecordID == 1 && currentRegion == ComplianceRegion.AU)
        {
            result.Add(new ValidationResult { BusinessObject = itemToDelete, Code = ValidationCodes.DeleteRestricted });
        }

        if (realTaxCode.IsSystem)
        {
            result.Add(new ValidationResult { BusinessObject = itemToDelete, Code = ValidationCodes.DeleteRestricted });
        }

        if (IsTaxCodeUsedOnTransaction(ds, itemToDelete.Id))
        {
            result.Add(new ValidationResult { BusinessObject = itemToDelete, Code = ValidationCodes.DeleteRestrictedTransactionsUseTaxCode });
        }

        // The code cannot be removed while any consolidated tax code still lists it as a member.
        if (realTaxCode.ConsolidatedTaxCode.Count() > 0)
        {
            result.Add(new ValidationResult { BusinessObject = itemToDelete, Code = ValidationCodes.DeleteRestrictedTaxCodesUsedOnConsolidatedTaxCode });
        }

        if (GetItemsByTaxCodeId(ds, itemToDelete.Id).Count() > 0)
        {
            result.Add(new ValidationResult { BusinessObject = itemToDelete, Code = ValidationCodes.DeleteRestrictedTaxCodeUsedOnItems });
        }

        // Customer and supplier references share one result code, so at most one card objection is
        // added here.
        if (IsTaxCodeUsedOnCustomer(ds, itemToDelete.Id) || IsTaxCodeUsedOnVendor(ds, itemToDelete.Id))
        {
            result.Add(new ValidationResult { BusinessObject = itemToDelete, Code = ValidationCodes.DeleteRestrictedTaxCodeUsedOnACard });
        }

        if (IsTaxCodeUsedOnCustomerFrieght(ds, itemToDelete.Id) || IsTaxCodeUsedOnVendorFreight(ds, itemToDelete.Id))
        {
            result.Add(new ValidationResult { BusinessObject = itemToDelete, Code = ValidationCodes.DeleteRestrictedTaxCodeUsedOnACardFreight });
        }

        if (IsTaxCodeUsedOnAccounts(ds, itemToDelete.Id))
        {
            result.Add(new ValidationResult { BusinessObject = itemToDelete, Code = ValidationCodes.DeleteRestrictedTaxCodeUsedOnAccounts });
        }

        if (IsTaxCodeUsedOnActivities(ds, itemToDelete.Id))
        {
            result.Add(new ValidationResult { BusinessObject = itemToDelete, Code = ValidationCodes.DeleteRestrictedTaxCodeUsedOnActivities });
        }

        // Both default tax-status preferences are checked; a match on either adds one result.
        if (IsTaxCodeUsedOnDefaultCustomerTerm(itemToDelete.Id) || IsTaxCodeUsedOnDefaultVendorTerm(itemToDelete.Id))
        {
            result.Add(new ValidationResult { BusinessObject = itemToDelete, Code = ValidationCodes.DeleteRestrictedTaxCodeUsedOnATaxStatuse });
        }

        if (IsTaxCodeUsedOnDefaultCustomerTermFreight(itemToDelete.Id) || IsTaxCodeUsedOnDefaultVendorTermFreight(itemToDelete.Id))
        {
            result.Add(new ValidationResult { BusinessObject = itemToDelete, Code = ValidationCodes.DeleteRestrictedTaxCodeUsedOnATaxFrightStatus });
        }

        // Template references reuse the transaction result code, so this list can hold
        // DeleteRestrictedTransactionsUseTaxCode twice.
        if (HasLinkedTemplate(ds, itemToDelete.Id))
        {
            result.Add(new ValidationResult { BusinessObject = itemToDelete, Code = ValidationCodes.DeleteRestrictedTransactionsUseTaxCode });
        }

        return result;
    }

    private ITaxCodeRepository TaxCodeRepository
    {
        // The cast is repeated on each access; the base Repository must implement
        // ITaxCodeRepository.
        get { return (ITaxCodeRepository)Repository; }
    }

    private ISAPICardService CardService
    {
        // The as-cast gives null when the created service is not an ISAPICardService. That null is
        // not cached, so creation is attempted again on the next access.
        get { return _cardService ?? (_cardService = CompanyFile.Application.CreateService<ICardService>(CompanyFile) as ISAPICardService); }
    }

    private ISAPIItemService ItemService
    {
        // Same lazy pattern as CardService: the first successful ISAPIItemService is kept for
        // later calls.
        get { return _itemService ?? (_itemService = CompanyFile.Application.CreateService<IItemService>(CompanyFile) as ISAPIItemService); }
    }

    private ICompanyPreferencesService CompanyPreferencesService
    {
        get
        {
            // Created on first use only; later preference checks reuse the same service instance.
            if (_companyPreferencesService == null)
            {
                _companyPreferencesService = CompanyFile.Application.CreateService<ICompanyPreferencesService>(CompanyFile);
            }

            return _companyPreferencesService;
        }
    }

    /// <summary>
    /// Return a list of validation rules
    /// </summary>
    public override IEnumerable<IBusinessRuleDescriptor> GetValidationRules(Type t)
    {
        // A new validation service is created on every call, and it returns the interface rules
        // registered for type t.
        return ((ISAPIValidationService)CompanyFile.Application.CreateService<IValidationService>(CompanyFile)).GetInterfaceValidationRules(t);
    }

    public IEnumerable<ISAPITaxCode> GetAllItems(bool attachToContext)
    {
        using (var unitOfWork = CompanyFile.GetNewUnitOfWork())
        {
            // attachToContext is passed unchanged to the repository. GetNewUnitOfWork is called
            // here without the true argument used by the read paths above.
            return TaxCodeRepository.GetAllItems(unitOfWork, attachToContext);
        }
    }
}
}
