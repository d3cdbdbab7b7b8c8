/*
 * Business rules that validate tax code entities and their edits. Each public rule takes the
 * entity as an object plus BusinessRuleArgs. It returns true to pass, or sets e.Result.Code (and
 * sometimes e.Result.Parameters) and returns false. Rules for edits compare current values with
 * tracked old values (code, type, rate, accounts) and skip records whose id counts as new. Usage
 * questions go to an ISAPITaxCodeService built from e.CompanyFile on each call, and related
 * records are loaded through e.Context for e.DataSession. Private helpers decide which fields a
 * tax code type or transaction behaviour may carry, and one of them checks sub codes for
 * TestConsolidatedSubTaxcodeType.
 */
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.ValidationFramework;
using System;
using System.Linq;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    #region Usage Logic
    // References to this class are as follows:
    // Service -  \Services\Services\API\EntityServices\SAPITaxCodeService.cs
    /// <summary>
    /// Validates the Underlying Business Object TaxCode
    /// </summary>
    /// <overview>
    ///  Validations[1001-1899]
    ///   1501-1599 Tax Code Level 1001
    ///   1600-1699 Tax Code History Level 1002
    ///   1700-1799 Tax Code - SAP Context Level 1003
    ///   1900-1999 Tax Code - Consolidation Level 1009
    ///      
    /// </overview>

    public static class TaxCodeValidation
    {
        #region Delegate Declarations

        /// <summary>
        /// Checks one child of a consolidated tax code against the places where the consolidated
        /// parent (consolidatedTaxCodeId) is already used. A child that is not a valid sale code
        /// fails if the parent is used on any sales-side record. A child that is not a valid
        /// purchase code fails if the parent is used on any purchase-side record. Checks run in a
        /// fixed order and the first hit sets e.Result.Code and returns, so one code is reported
        /// per call.
        /// </summary>
        private static bool TestSubTaxcodeType(IDataSession ds, int consolidatedTaxCodeId, int subTaxcodeId, BusinessRuleArgs e)
        {
            // we don't repeat any checks if the tax code was not created
            if (subTaxcodeId.IsNew())
                return true;

            // A fresh service is created from the company file on each call; it answers the
            // validity and usage questions below.
            var service = e.CompanyFile.Application.CreateService<ISAPITaxCodeService>(e.CompanyFile);
            // The child is loaded by id through the context for the same data session the caller
            // is validating in.
            var taxcode = e.Context.GetObjectById<ISAPITaxCodeService, ITaxCode>(ds, subTaxcodeId);
            // A child that does not load passes here; TestConsolidatedSubTaxCodeExists is the rule
            // that reports ids that fail to load.
            if (taxcode == null)
                return true;
            // Sale branch. Validity is judged on the child, but every usage lookup below takes the
            // parent's id. An invalid sale child only matters once the parent sits on a sales-side
            // record.
            if (!service.IsValidSaleTaxCode(ds, taxcode))
            {
                // First sale-side check, the item sell code. Example: a child is not valid for
                // sale and the parent is an item's sell code, so InvalidSale is set and the
                // customer checks never run.
                if (service.IsTaxCodeUsedOnItemSellCode(ds, consolidatedTaxCodeId))
                {
                    e.Result.Code = ValidationCodes.TaxCodeConsolidatedSubTaxCodeInvalidSale;
                    return false;
                }

                // The default customer term lookups take only the id, with no data session, unlike
                // the item and customer lookups.
                if (service.IsTaxCodeUsedOnDefaultCustomerTerm(consolidatedTaxCodeId))
                {
                    e.Result.Code = ValidationCodes.TaxCodeConsolidatedSubTaxCodeInvalidSaleUsedOnDefaultCustomer;
                    return false;
                }

                if (service.IsTaxCodeUsedOnDefaultCustomerTermFreight(consolidatedTaxCodeId))
                {
                    e.Result.Code = ValidationCodes.TaxCodeConsolidatedSubTaxCodeInvalidSaleUsedOnDefaultCustomerFreight;
                    return false;
                }

                // Customer lookups come after both default-term lookups, so a parent used in both
                // places reports the default-term code.
                if (service.IsTaxCodeUsedOnCustomer(ds, consolidatedTaxCodeId))
                {
                    e.Result.Code = ValidationCodes.TaxCodeConsolidatedSubTaxCodeInvalidSaleUsedOnCustomer;
                    return false;
                }

                if (service.IsTaxCodeUsedOnCustomerFrieght(ds, consolidatedTaxCodeId))
                {
                    e.Result.Code = ValidationCodes.TaxCodeConsolidatedSubTaxCodeInvalidSaleUsedOnCustomerFreight;
                    return false;
                }

            }

            // The purchase branch also runs when the sale branch found nothing. A child that is
            // valid for sale but not for purchase is caught only here. It mirrors the sale branch
            // with the item buy code, default vendor terms and vendors, in that order.
            if (!service.IsValidPurchaseTaxCode(ds, taxcode))
            {
                if (service.IsTaxCodeUsedOnItemBuyCode(ds, consolidatedTaxCodeId))
                {
                    e.Result.Code = ValidationCodes.TaxCodeConsolidatedSubTaxCodeInvalidPurchase;
                    return false;
                }

                if (service.IsTaxCodeUsedOnDefaultVendorTerm(consolidatedTaxCodeId))
                {
                    e.Result.Code = ValidationCodes.TaxCodeConsolidatedSubTaxCodeInvalidPurchaseUsedOnDefaultVendor;
                    return false;
                }

                if (service.IsTaxCodeUsedOnDefaultVendorTermFreight(consolidatedTaxCodeId))
                {
                    e.Result.Code = ValidationCodes.TaxCodeConsolidatedSubTaxCodeInvalidPurchaseUsedOnDefaultVendorFreight;
                    return false;
                }

                if (service.IsTaxCodeUsedOnVendor(ds, consolidatedTaxCodeId))
                {
                    e.Result.Code = ValidationCodes.TaxCodeConsolidatedSubTaxCodeInvalidPurchaseUsedOnVendor;
                    return false;
                }

                if (service.IsTaxCodeUsedOnVendorFreight(ds, consolidatedTaxCodeId))
                {
                    e.Result.Code = ValidationCodes.TaxCodeConsolidatedSubTaxCodeInvalidPurchaseUsedOnVendorFreight;
                    return false;
                }

            }

            // Reached when the child is valid for both sale and purchase, or when the parent is
            // not used anywhere the invalid side matters.
            return true;
        }

        /// <summary>
        /// Any type except Withholding may carry a linked card; TestTaxCodeLinkedCardNotAllowed
        /// relies on this.
        /// </summary>
        private static bool IsLinkCardAllowed(TaxCodeType type)
        {
            return !(type == TaxCodeType.Withholding);
        }

        /// <summary>
        /// Only LuxuryCarTax may hold a non-zero threshold; TaxCodeThresholdNotAllowed relies on
        /// this.
        /// </summary>
        private static bool IsThresholdAllowed(TaxCodeType type)
        {
            return type == TaxCodeType.LuxuryCarTax;
        }

        /// <summary>
        /// A paid account is allowed for any behaviour except NotUsed and None. For example,
        /// AccruedDutyPayable or WithholdingPayable both allow one. TestTaxPaidAccountNotAllowed
        /// relies on this.
        /// </summary>
        private static bool IsTaxPaidAccountAllowed(TransactionType payedBehaviour)
        {
            return payedBehaviour != TransactionType.NotUsed && payedBehaviour != TransactionType.None;
        }

        /// <summary>
        /// Same rule as the paid side, applied to the collected behaviour and used by
        /// TestTaxCollectedAccountNotAllowed.
        /// </summary>
        private static bool IsTaxCollectedAccountAllowed(TransactionType collectedBehaviour)
        {
            return collectedBehaviour != TransactionType.NotUsed && collectedBehaviour != TransactionType.None;
        }

        #endregion

        #region TaxCode Type Rule

        /// <summary>
        /// Check that a threshold is only set for tax code types that allow one
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool TaxCodeThresholdNotAllowed(object businessObject, BusinessRuleArgs e)
        {
            // A null object casts to null and passes; an object that is not an ITaxCode throws an
            // InvalidCastException here.
            var taxCode = (ITaxCode)businessObject;
            // Example: a Normal code with threshold 500 fails, a LuxuryCarTax code with 500
            // passes, and a threshold of 0 passes for every type.
            if (taxCode != null && taxCode.Threshold != 0 && !IsThresholdAllowed(taxCode.CodeType))
            {
                e.Result.Code = ValidationCodes.TaxCodeThresholdNotAllowed;
                return false;
            }
            return true;
        }

        #endregion

        #region TaxCode Level 1001 Rules

        /// <summary>
        /// 1717 - You cannot change the tax code of a system tax code
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool TestChangeSystemTaxCode(object businessObject, BusinessRuleArgs e)
        {
            var taxCode = (ISAPITaxCode)businessObject;
            // New records are skipped because they have no previous code to compare with; only
            // edits of stored records are checked.
            if (taxCode == null || taxCode.IsNew)
            {
                return true;
            }
            if (taxCode.IsSystem)
            {
                // Any difference from the tracked old code fails for a system code, whether or not
                // it is used. Non-system renames are left to TestCodeUsedOnTransactions.
                if (taxCode.Code != taxCode.TrackedTaxCode.OldValue)
                {
                    e.Result.Code = ValidationCodes.TaxCodeIsSystemCannotBeChanged;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 1701, 1713
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool TestTaxCodeChangeType(object businessObject, BusinessRuleArgs e)
        {
            // Runs only for stored records whose CodeType differs from the tracked old type. The
            // order is: indirect use through consolidated codes on transactions, then the two
            // usage blocks gated by compliance region, then the system flag. A used system code
            // therefore reports its usage code, not the system code.
            var taxCode = (ISAPITaxCode)businessObject;
            if (taxCode == null || taxCode.IsNew)
            {
                return true;
            }
            // Kept in a local so the usage lookups below share the caller's data session.
            var ds = e.DataSession;
            if (taxCode.CodeType != taxCode.TrackedTaxCodeType.OldValue)
            {
                // This check applies in every compliance region: it fails if any consolidated code
                // containing this one appears on a transaction.
                var service = e.CompanyFile.Application.CreateService<ISAPITaxCodeService>(e.CompanyFile);
                //taxCodes used on consolidated tax codes that are used on transactions
                if (service.IsTaxCodeUsedOnConsolidatedAndConsolidatedUsedOnTransaction(ds, taxCode.Id))
                {
                    e.Result.Code = ValidationCodes.TaxCodeTypeUsedOnConsolidatedUsedOnTransaction;
                    return false;
                }
                // With ComplianceRegion.NotApplicable both usage blocks are skipped, so only the
                // consolidated check and the system check apply.
                var companyFileCountry = e.CompanyFile.ProductProfile.ComplianceRegion;
                // First block: entered when the code is a valid purchase code and its new type is
                // Normal or Withholding. Any sales-side use then fails, in order: default customer
                // term, its freight, customer, customer freight, item sell code.
                if (companyFileCountry != ComplianceRegion.NotApplicable)
                {
                    //taxcodes that are valid for purchase, not allowed to changed the type
                    if (service.IsValidPurchaseTaxCode(ds, taxCode) && (taxCode.CodeType == TaxCodeType.Normal || taxCode.CodeType == TaxCodeType.Withholding))
                    {
                        // taxcode used on default customer 
                        if (service.IsTaxCodeUsedOnDefaultCustomerTerm(taxCode.Id))
                        {
                            e.Result.Code = ValidationCodes.TaxCodeTypeUsedOnDefaultCustomerError;
                            return false;
                        }
                        // taxcode used on default customer freight
                        if (service.IsTaxCodeUsedOnDefaultCustomerTermFreight(taxCode.Id))
                        {
                            e.Result.Code = ValidationCodes.TaxCodeTypeUsedOnDefaultCustomerFreightError;
                            return false;
                        }
                        // taxcode used on Customer
                        if (service.IsTaxCodeUsedOnCustomer(ds, taxCode.Id))
                        {
                            e.Result.Code = ValidationCodes.TaxCodeTypeUsedOnCustomerError;
                            return false;
                        }
                        // taxcode used on Customer Frieght
                        if (service.IsTaxCodeUsedOnCustomerFrieght(ds, taxCode.Id))
                        {
                            e.Result.Code = ValidationCodes.TaxCodeTypeUsedOnCustomerFreightError;
                            return false;
                        }
                        // taxcode used on Item
                        if (service.IsTaxCodeUsedOnItemSellCode(ds, taxCode.Id))
                        {
                            e.Result.Code = ValidationCodes.TaxCodeTypeUsedOnItemSellError;
                            return false;
                        }
                    }
                }

                // Second block: entered when the code is a valid sale code and its new type is
                // LuxuryCarTax. Any purchase-side use then fails, in order: default vendor term,
                // its freight, vendor, vendor freight, item buy code.
                if (companyFileCountry != ComplianceRegion.NotApplicable)
                {
                    //taxcodes that are valid for sales, not allowed to changed type if used
                    if (service.IsValidSaleTaxCode(ds, taxCode) && taxCode.CodeType == TaxCodeType.LuxuryCarTax)
                    {
                        // taxcode used on default cardTerm
                        if (service.IsTaxCodeUsedOnDefaultVendorTerm(taxCode.Id))
                        {
                            e.Result.Code = ValidationCodes.TaxCodeTypeUsedOnDefaultVendorError;
                            return false;
                        }
                        // taxcode used on default card freight term
                        if (service.IsTaxCodeUsedOnDefaultVendorTermFreight(taxCode.Id))
                        {
                            e.Result.Code = ValidationCodes.TaxCodeTypeUsedOnDefaultVendorFreightError;
                            return false;
                        }
                        // taxcode used on Vendor
                        if (service.IsTaxCodeUsedOnVendor(ds, taxCode.Id))
                        {
                            e.Result.Code = ValidationCodes.TaxCodeTypeUsedOnVendorError;
                            return false;
                        }
                        // taxcode used on Vendor Freight
                        if (service.IsTaxCodeUsedOnVendorFreight(ds, taxCode.Id))
                        {
                            e.Result.Code = ValidationCodes.TaxCodeTypeUsedOnVendorFreightError;
                            return false;
                        }
                        // taxcode used on Item
                        if (service.IsTaxCodeUsedOnItemBuyCode(ds, taxCode.Id))
                        {
                            e.Result.Code = ValidationCodes.TaxCodeTypeUsedOnItemBuyError;
                            return false;
                        }
                    }
                }

                //system taxcodes cannot change codeType changed
                if (taxCode.IsSystem)
                {
                    e.Result.Code = ValidationCodes.SystemTaxCodeCannotUpdateValuesAndFromRC;
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Test that the tax code does not exist in any transaction if changing the code
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool TestCodeUsedOnTransactions(object businessObject, BusinessRuleArgs e)
        {
            var taxCode = (ISAPITaxCode)businessObject;
            // Runs only for a stored record whose Code differs from the tracked old value. Any use
            // on a transaction blocks the rename, while an unused code may be renamed freely.
            if (!taxCode.Id.IsNew() && taxCode.Code != taxCode.TrackedTaxCode.OldValue)
            {
                var service = e.CompanyFile.Application.CreateService<ISAPITaxCodeService>(e.CompanyFile);
                if (service.IsTaxCodeUsedOnTransaction(e.DataSession, taxCode.Id))
                {
                    e.Result.Code = ValidationCodes.TaxCodeCantChangeCode;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Test that the tax code does not exist in any transaction if changing the type
        /// 1712
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool TestTaxCodeTypeUsedOnTransactions(object businessObject, BusinessRuleArgs e)
        {
            // A type change on a stored record fails once the code itself is on any transaction.
            // TestTaxCodeChangeType covers use through consolidated codes and other records.
            var taxCode = (ISAPITaxCode)businessObject;
            if (!taxCode.Id.IsNew() && taxCode.CodeType != taxCode.TrackedTaxCodeType.OldValue)
            {
                var service = e.CompanyFile.Application.CreateService<ISAPITaxCodeService>(e.CompanyFile);
                if (service.IsTaxCodeUsedOnTransaction(e.DataSession, taxCode.Id))
                {
                    e.Result.Code = ValidationCodes.TaxCodeTypeUsedOnTransaction;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Validate that the tax code being created is  unique
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool TestTaxCodeUnique(object businessObject, BusinessRuleArgs e)
        {
            var taxCode = (ITaxCode)businessObject;
            if (taxCode != null)
            {
                // Looks the code up by its Code value, not by id.
                var existing = e.CompanyFile.Application.CreateService<ISAPITaxCodeService>(e.CompanyFile).GetTaxCodeByCode(taxCode.Code);
                //if exists and belongs to another tax code
                if (existing != null && existing.Id != taxCode.Id)
                {
                    e.Result.Code = ValidationCodes.TaxCodeCodeAlreadyExists;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Validate that the tax code type is not Unknown
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool TestTaxCodeTypeUnknown(object businessObject, BusinessRuleArgs e)
        {
            var taxCode = (ITaxCode)businessObject;
            // Unknown is rejected for new and stored records alike, since there is no IsNew check.
            if (taxCode != null && taxCode.CodeType == TaxCodeType.Unknown)
            {
                e.Result.Code = ValidationCodes.TaxCodeTypeUnknown;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Validate that if an code type is linked card, the card chosen is of the correct type
        /// 1507
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool TestTaxCodeLinkedCardType(object businessObject, BusinessRuleArgs e)
        {
            var taxCode = (ITaxCode)businessObject;
            if (taxCode != null)
            {
                // With no linked card id this rule has nothing to check and passes.
                if (taxCode.LinkedCardId.HasValue)
                {
                    // The card is loaded through the card service. A card that does not load
                    // passes this rule.
                    var rc = e.Context.GetObjectById<ISAPICardService,ICard>(e.DataSession,taxCode.LinkedCardId.Value);
                    // Only a card whose type is not TaxOffice can fail, and only for the six types
                    // listed. Example: an Input code linked to a non-TaxOffice card fails. A
                    // Withholding code passes here whatever the card, but
                    // TestTaxCodeLinkedCardNotAllowed then rejects any card on it.
                    if (rc != null && rc.Type != CardType.TaxOffice)
                    {
                        if (taxCode.CodeType == TaxCodeType.ImportDuty ||
                            taxCode.CodeType == TaxCodeType.Normal ||
                            taxCode.CodeType == TaxCodeType.LuxuryCarTax ||
                            taxCode.CodeType == TaxCodeType.BranchVAT ||
                            taxCode.CodeType == TaxCodeType.Input ||
                            taxCode.CodeType == TaxCodeType.Part_31_305_312)
                        {
                            e.Result.Code = ValidationCodes.TaxCodeLinkedCardNotTaxOffice;
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Validate that for all tax codetypes that are not linked to card that no card is connected
        /// 1512
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool TestTaxCodeLinkedCardNotAllowed(object businessObject, BusinessRuleArgs e)
        {
            var taxCode = (ITaxCode)businessObject;
            if (taxCode != null)
            {
                // A Withholding code with any linked card id fails. Every other type passes
                // whatever card id it holds.
                if (taxCode.LinkedCardId.HasValue && !IsLinkCardAllowed(taxCode.CodeType))
                {
                    e.Result.Code = ValidationCodes.TaxCodeLinkedCardNotAllowed;
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region TaxCode Level 1002 Rules

        /// <summary>
        /// Test that the tax rate has not been changed if the tax code has been used on some transactions
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool TestRateUsedOnTransactions(object businessObject, BusinessRuleArgs e)
        {
            var taxCode = (ISAPITaxCode)businessObject;
            // The service is created before the check, so it is built even for new records or
            // unchanged rates.
            var service = e.CompanyFile.Application.CreateService<ISAPITaxCodeService>(e.CompanyFile);
            // Only a stored record whose Rate differs from the tracked old rate is checked.
            // Changing the rate of an unused code passes.
            if (!taxCode.Id.IsNew() && taxCode.Rate != taxCode.TrackedRate.OldValue)
            {
                if (service.IsTaxCodeUsedOnTransaction(e.DataSession, taxCode.Id))
                {
                    e.Result.Code = ValidationCodes.TaxCodeRateCantBeChanged;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Test that the tax rate is not changed on a system tax code
        /// 1714
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool TestTaxRateChangeSystemTaxCode(object businessObject, BusinessRuleArgs e)
        {
            var taxCode = (ISAPITaxCode)businessObject;
            // New records skip the rule because there is no old rate to compare with.
            if (taxCode == null || taxCode.IsNew)
            {
                return true;
            }
            if (taxCode.IsSystem)
            {
                // For system codes any rate difference fails, even if the code was never used on a
                // transaction.
                if (taxCode.Rate != taxCode.TrackedRate.OldValue)
                {
                    e.Result.Code = ValidationCodes.TaxCodeIsSystemRateCannotBeChanged;
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region TaxCode Level 1009 Rules

        /// <summary>
        /// I cnsolidated at least one Sub tax code is required
        /// 1506
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool TestTaxCodeConsolidatedRequired(object businessObject, BusinessRuleArgs e)
        {
            var taxCode = (ITaxCode)businessObject;
            // Applies only to Consolidated codes; other types pass whatever children they list.
            if (taxCode != null && taxCode.CodeType == TaxCodeType.Consolidated)
            {
                // There should be some child only when it is consolidated taxcode
                if (taxCode.Children.Where(i => i != 0).Count() == 0)
                {
                    e.Result.Code = ValidationCodes.TaxCodeConsolidatedEmpty;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Luxury Car should not be included twice
        /// 1517
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool TestConsolidatedLuxuryCarTaxIncludedTwice(object businessObject, BusinessRuleArgs e)
        {
            var taxCode = (ITaxCode)businessObject;
            if (taxCode != null && taxCode.CodeType == TaxCodeType.Consolidated)
            {
                // Counts LuxuryCarTax children as they load, and returns as soon as a second one
                // appears.
                int count = 0;
                foreach (int child in taxCode.Children)
                {
                    // Each child is loaded by id. Children that do not load are skipped rather
                    // than counted.
                    var subTaxCode = e.Context.GetObjectById<ISAPITaxCodeService,ITaxCode>(e.DataSession, child);
                    if (subTaxCode != null && subTaxCode.CodeType == TaxCodeType.LuxuryCarTax)
                    {
                        count++;
                        // Can have only one sub-taxCodes, that is LuxuryCar Tax and shouldn't be included twice
                        if (count > 1)
                        {
                            // Example: children A (LuxuryCarTax), B (Normal), C (LuxuryCarTax)
                            // fail on C. The same LuxuryCarTax id listed twice also counts as two.
                            e.Result.Code = ValidationCodes.TaxCodeConsolidatedIncludesLuxuryCarTaxTwice;
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Check that  all the consolidated tax code Ids are valid old taxcode Ids
        /// 1912
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool TestConsolidatedSubTaxCodeExists(object businessObject, BusinessRuleArgs e)
        {
            var taxCode = (ITaxCode)businessObject;
            if (taxCode != null && taxCode.CodeType == TaxCodeType.Consolidated)
            {
                // Every listed id is loaded, zeros included, and the first one that fails to load
                // stops the loop with a failure.
                foreach (int child in taxCode.Children)
                {
                    var subTaxCode = e.Context.GetObjectById<ISAPITaxCodeService, ITaxCode>(e.DataSession, child);
                    if (subTaxCode == null)
                    {
                        e.Result.Code = ValidationCodes.TaxCodeConsolidatedSubTaxcodeNotExists;
                        return false;
                    }
                    
                }
            }
            return true;
        }
        
        /// <summary>
        /// Consolidated tax code contains duplicated sub tax codes.
        /// 1509
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool TestConsolidatedSubTaxCodeDuplicated(object businessObject,  BusinessRuleArgs e)
        {
            var taxCode = (ITaxCode)businessObject;
            if (taxCode != null && taxCode.CodeType == TaxCodeType.Consolidated)
            {
                // Compares the count of distinct ids with the full count. Example: {5, 7, 5} gives
                // 2 distinct against 3 and fails. Repeated zeros also count as duplicates.
                if (taxCode.Children.Distinct().Count() != taxCode.Children.Count())
                {
                    e.Result.Code = ValidationCodes.TaxCodeConsolidatedContainsDuplicateTaxCodes;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// sub tax code is valid depending company country
        /// 19xx range
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool TestConsolidatedSubTaxcodeType(object businessObject, BusinessRuleArgs e)
        {
            var taxCode = (ITaxCode)businessObject;
            // The service created here is not used by this method; the helper creates its own for
            // each child.
            var service = e.CompanyFile.Application.CreateService<ISAPITaxCodeService>(e.CompanyFile);
            if (taxCode != null && taxCode.CodeType == TaxCodeType.Consolidated)
            {
                // Children are checked one at a time, and the first child that fails stops the
                // loop. The code set by TestSubTaxcodeType is left in e.Result for the caller.
                foreach (int child in taxCode.Children)
                {
                    // The consolidated code's own Id is passed as the parent whose usage decides
                    // whether an invalid child matters.
                    if (!TestSubTaxcodeType(e.DataSession, taxCode.Id, child, e))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Consolidated tax code should not include itself, and tax code is valid depending company country
        /// 1518 - 1515
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool TestConsolidatedSubTaxcode(object businessObject, BusinessRuleArgs e)
        {
            var taxCode = (ITaxCode)businessObject;

            // Children that do not load are skipped; only loaded children are tested against the
            // two rules below.
            if (taxCode != null && taxCode.CodeType == TaxCodeType.Consolidated)
            {
                foreach (int child in taxCode.Children)
                {
                    var subTaxCode = e.Context.GetObjectById<ISAPITaxCodeService,ITaxCode>(e.DataSession, child);
                    if (subTaxCode != null)
                    {
                        // Self-inclusion is detected by comparing Code, not Id, so a loaded child
                        // with the same code string as the parent fails.
                        if (subTaxCode.Code == taxCode.Code)
                        {
                            e.Result.Code = ValidationCodes.TaxCodeConsolidatedIncludesItself;
                            return false;
                        }
                        // A child that is itself Consolidated fails, so consolidated codes cannot
                        // nest.
                        if (subTaxCode.CodeType == TaxCodeType.Consolidated)
                        {
                            e.Result.Code = ValidationCodes.TaxCodeConsolidatedAlreadyConsolidated;
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        
        /// <summary>
        /// If the sub taxCodes are different to the previous set then raise warning
        /// 1720
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool TestConsolidatedSubTaxcodeTransactionWarning(object businessObject, BusinessRuleArgs e)
        {
            var taxCode = (ISAPITaxCode)businessObject;

            var service = e.CompanyFile.Application.CreateService<ISAPITaxCodeService>(e.CompanyFile);
            if (taxCode != null && taxCode.CodeType == TaxCodeType.Consolidated)
            {
                // The stored version is fetched by id and its children are compared with the ones
                // being saved. When nothing comes back, the rule passes.
                var previous = service.GetItemById(taxCode.Id);
                // SequenceEqual is order-sensitive. Example: stored {3, 4} and saved {4, 3} count
                // as different and return false with the impact code. Adding or removing a child
                // also counts as different.
                if (previous != null && !taxCode.Children.SequenceEqual(previous.Children))
                {
                    e.Result.Code = ValidationCodes.TaxCodeConsolidatedSubTaxCodeChangesWillImpactTransaction;
                    return false;
                }
            }
            return true;
        }

        #endregion 

        #region Collected Account Rules

        /// <summary>
        /// Validate that a Collected account can be updated if is not being used on transactions
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool TestCollectedAccountUsedOnTransactions(object businessObject, BusinessRuleArgs e)
        {
            var taxCode = (ISAPITaxCode)businessObject;

            var service = e.CompanyFile.Application.CreateService<ISAPITaxCodeService>(e.CompanyFile);
            // Only stored records are checked, because a new record has no transactions to
            // protect.
            if (!taxCode.Id.IsNew())
            {
                // Both sides fall back to their default through GetValueOrDefault, so a null id
                // and the default value compare as equal and count as no change.
                if (taxCode.CollectedAccountId.GetValueOrDefault() != taxCode.TrackedCollectedAccount.Value.GetValueOrDefault())
                {
                    // A changed collected account fails only once the code is used on a
                    // transaction.
                    if (service.IsTaxCodeUsedOnTransaction(e.DataSession, taxCode.Id))
                    {
                        e.Result.Code = ValidationCodes.TaxCodeCantChangeCollectedAccount;
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Validate allowable account types
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool TestTaxCollectedAccountType(object businessObject, BusinessRuleArgs e)
        {
            var taxCode = (ISAPITaxCode)businessObject;
            if (taxCode != null)
            {
                // An account id that is absent or counts as new is skipped;
                // TestTaxCollectedAccountRequired covers the missing case.
                if (taxCode.CollectedAccountId.HasValue && !taxCode.CollectedAccountId.IsNew())
                {

                    var account = e.Context.GetObjectById<ISAPIAccountService, IAccount>(e.DataSession, taxCode.CollectedAccountId.Value);
                    // An account id that does not load passes this rule.
                    if (account == null)
                    {
                        return true;
                    }

                    // TaxPayedOrReceived needs a Liability collected account. Example: an Asset
                    // account with that behaviour fails here, and two string parameters go along
                    // with the code.
                    if ((account.AccountType != AccountType.Liability) && (taxCode.CollectedBehaviour == TransactionType.TaxPayedOrReceived))
                    {
                        e.Result.Code = ValidationCodes.TaxCollectedAccountMustBeLiability;
                        e.Result.Parameters = new object[] { "TaxCode_TaxCollected", "TaxCode_Liability" };
                        return false;
                    }

                    // WithholdingPayable needs an Asset collected account. Example: a Liability
                    // account with that behaviour fails. Other behaviours accept any account type.
                    if ((account.AccountType != AccountType.Asset) && (taxCode.CollectedBehaviour == TransactionType.WithholdingPayable))
                    {
                        e.Result.Code = ValidationCodes.TaxCollectedAccountAssetOrLiability;
                        e.Result.Parameters = new object[] { "TaxCode_WithholdingCredits", "TaxCode_Asset" };
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Validate that a collected account is required for tax codes types that manage withholding accounts
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool TestTaxCollectedAccountRequired(object businessObject, BusinessRuleArgs e)
        {
            var taxCode = (ISAPITaxCode)businessObject;
            if (taxCode != null)
            {
                // An absent account id, or one that counts as new, is treated as missing.
                if (!taxCode.CollectedAccountId.HasValue || taxCode.CollectedAccountId.IsNew())
                {
                    // A missing collected account fails only for TaxPayedOrReceived or
                    // WithholdingPayable. Each failure uses the same code with a different
                    // parameter; all other behaviours pass with no account.
                    if (taxCode.CollectedBehaviour == TransactionType.TaxPayedOrReceived)
                    {
                        e.Result.Code = ValidationCodes.TaxCollectedRequired;
                        e.Result.Parameters = new object[] { "TaxCode_TaxCollected" };
                        return false;
                    }
                    if (taxCode.CollectedBehaviour == TransactionType.WithholdingPayable)
                    {
                        e.Result.Code = ValidationCodes.TaxCollectedRequired;
                        e.Result.Parameters = new object[] { "TaxCode_WithholdingCredits" };
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Validate that an collected account is not used if tax code type doesn't need one
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool TestTaxCollectedAccountNotAllowed(object businessObject, BusinessRuleArgs e)
        {
            var taxCode = (ISAPITaxCode)businessObject;
            if (taxCode != null)
            {
                // Fails when a set account id exists and the collected behaviour is NotUsed or
                // None, per IsTaxCollectedAccountAllowed.
                if (taxCode.CollectedAccountId.HasValue && !taxCode.CollectedAccountId.IsNew() && !IsTaxCollectedAccountAllowed(taxCode.CollectedBehaviour))
                {
                    e.Result.Code = ValidationCodes.TaxCollectedNotAllowed;
                    e.Result.Parameters = new object[] { "TaxCode_TaxCollected" };
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region Paid Account Rules

        /// <summary>
        /// Validate that a paid account can be updated if is not being used on transactions
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool TestPaidAccountUsedOnTransactions(object businessObject, BusinessRuleArgs e)
        {
            var taxCode = (ISAPITaxCode)businessObject;

            var service = e.CompanyFile.Application.CreateService<ISAPITaxCodeService>(e.CompanyFile);
            // Only stored records are checked; new records have no transactions.
            if (!taxCode.Id.IsNew())
            {
                // Null and the default value compare equal, as on the collected side, so clearing
                // an unset account is not seen as a change.
                if (taxCode.PaidAccountId.GetValueOrDefault() != taxCode.TrackedPaidAccount.Value.GetValueOrDefault())
                {
                    // A changed paid account fails only once the code appears on a transaction.
                    if (service.IsTaxCodeUsedOnTransaction(e.DataSession, taxCode.Id))
                    {
                        e.Result.Code = ValidationCodes.TaxCodeCantChangePaidAccount;
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Validate allowable account types
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool TestTaxPaidAccountType(object businessObject, BusinessRuleArgs e)
        {
            var taxCode = (ISAPITaxCode)businessObject;
            if (taxCode != null)
            {
                // An absent account id, or one that counts as new, is skipped here; the required
                // rule reports it.
                if (taxCode.PaidAccountId.HasValue && !taxCode.PaidAccountId.IsNew())
                {
                    var account = e.Context.GetObjectById<ISAPIAccountService, IAccount>(e.DataSession, taxCode.PaidAccountId.Value);
                    // An account that does not load passes this rule.
                    if (account == null)
                    {
                        return true;
                    }
                    // For TaxPayedOrReceived, Asset or Liability is accepted and any other account
                    // type fails. Behaviours not listed here accept any account type.
                    if (taxCode.PayedBehaviour == TransactionType.TaxPayedOrReceived
                        && account.AccountType != AccountType.Asset
                        && account.AccountType != AccountType.Liability)
                    {
                        e.Result.Code = ValidationCodes.TaxPaidAccountMustBeAssetOrLiability;
                        e.Result.Parameters = new object[] { "TaxCode_TaxPaid", "TaxCode_AnAssetOrLiability" };
                        return false;
                    }
                    // AccruedDuty and WithHoldingPayable accounts must be liabilities
                    if (account.AccountType != AccountType.Liability)
                    {
                        // For AccruedDutyPayable and WithholdingPayable the account must be a
                        // Liability. Example: an Asset account with AccruedDutyPayable fails with
                        // the AccruedDuty parameter.
                        if (taxCode.PayedBehaviour == TransactionType.AccruedDutyPayable)
                        {
                            e.Result.Code = ValidationCodes.TaxAccountMustBeLiability;
                            e.Result.Parameters = new object[] { "TaxCode_AccruedDuty", "TaxCode_ALiability" };
                            return false;
                        }
                        if (taxCode.PayedBehaviour == TransactionType.WithholdingPayable)
                        {
                            e.Result.Code = ValidationCodes.TaxAccountMustBeLiability;
                            e.Result.Parameters = new object[] { "TaxCode_WithHoldingPayable", "TaxCode_ALiability" };
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Validate that a paid account is required for tax codes types that manage withholding accounts
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool TestTaxPaidAccountRequired(object businessObject, BusinessRuleArgs e)
        {
            var taxCode = (ITaxCode)businessObject;
            if (taxCode != null)
            {
                // An absent id, or one that counts as new, counts as no paid account.
                if (!taxCode.PaidAccountId.HasValue || taxCode.PaidAccountId.IsNew())
                {
                    // Three behaviours need a paid account: TaxPayedOrReceived, AccruedDutyPayable
                    // and WithholdingPayable. Each failure uses the same code with its own
                    // parameter, and other behaviours pass without one.
                    if (taxCode.PayedBehaviour == TransactionType.TaxPayedOrReceived)
                    {
                        e.Result.Code = ValidationCodes.TaxPaidRequired;
                        e.Result.Parameters = new object[] { "TaxCode_TaxPaid" };
                        return false;
                    }
                    if (taxCode.PayedBehaviour == TransactionType.AccruedDutyPayable)
                    {
                        e.Result.Code = ValidationCodes.TaxPaidRequired;
                        e.Result.Parameters = new object[] { "TaxCode_AccruedDuty" };
                        return false;
                    }
                    if (taxCode.PayedBehaviour == TransactionType.WithholdingPayable)
                    {
                        e.Result.Code = ValidationCodes.TaxPaidRequired;
                        e.Result.Parameters = new object[] { "TaxCode_WithHoldingPayable" };
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Validate that an paid account is not used if tax code type doesn't need one
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool TestTaxPaidAccountNotAllowed(object businessObject, BusinessRuleArgs e)
        {
            var taxCode = (ITaxCode)businessObject;
            if (taxCode != null)
            {
                // Fails when a set account id exists and the paid behaviour is NotUsed or None,
                // per IsTaxPaidAccountAllowed.
                if (taxCode.PaidAccountId.HasValue && !taxCode.PaidAccountId.IsNew() && !IsTaxPaidAccountAllowed(taxCode.PayedBehaviour))
                {
                    e.Result.Code = ValidationCodes.TaxPaidNotAllowed;
                    e.Result.Parameters = new object[] { "TaxCode_TaxPaid" };
                    return false;
                }
            }
            return true;
        }

        #endregion
    }
}
#endregion
