/*
 * Static business-rule checks for purchase orders. Each rule takes the order as an untyped object
 * plus BusinessRuleArgs and returns true to pass. On failure it sets args.Result.Code, sometimes
 * with Parameters, and returns false. Most rules first read company preferences from args.Context
 * to decide whether to run at all. They look up related records (cards, tax codes, balances,
 * earlier purchase events or supplier invoices) through args.Context, args.DataSession or
 * repositories from the company file. The rules keep no shared state; the nested comparer serves
 * only the layout check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Entities.Query;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.API.Configuration;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class PurchaseOrderValidation
    {
        /// <summary>
        /// Rejects an order whose event id matches an existing purchase event. It runs only when
        /// WarnDuplicatePO is on and the warning type is EventIdOnly or EventIdandSupplierInvoice;
        /// any other setting passes without querying.
        /// </summary>
        public static bool ValidationDuplicatePurchaseEventId(object businessObject, BusinessRuleArgs args)
        {
            ISAPICompanyFile companyfile = (ISAPICompanyFile)args.CompanyFile;
            ISAPIPurchaseOrder item = (ISAPIPurchaseOrder)businessObject;
            var uow = (BusinessLayer.Core.IUnitOfWork)args.DataSession;
            IIntCompanyPreferences preferences = args.Context.Preferences;
            bool bAllowDuplicates = preferences.WarnDuplicatePO;
            PreferencesWarnForDuplicateOnPurchasesAction bType = preferences.DuplicatePurchaseWarningType;
            bool bdoTest = bType == PreferencesWarnForDuplicateOnPurchasesAction.EventIdOnly 
                        || bType == PreferencesWarnForDuplicateOnPurchasesAction.EventIdandSupplierInvoice;

            if (bAllowDuplicates && bdoTest)
            {
                // The repository is cast to the purchase-event interface to reach
                // IsDuplicatePurchaseEvent, which receives the order's event id and its own Id.
                var repo = (BusinessLayer.API.Repositories.IPurchaseEventRepository)companyfile.RepositoryFactory.GetRepository<ISAPIPurchaseEvent>();
                // The originating quote goes into the duplicate query only when LinkQuoteToPO is
                // on; otherwise null is passed.
                int? originatingQuoteId = preferences.LinkQuoteToPO ? item.OriginatingQuoteId : (int?)null;
                if (repo.IsDuplicatePurchaseEvent((BusinessLayer.Core.IUnitOfWork)uow, item.EventId, null, (int?)item.Id, originatingQuoteId))
                {
                    args.Result.Code = ValidationCodes.ERR_BUSINESSTRANS_EQUALEVENTSOURCE;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Passes when no card is set. Otherwise the card must be found and be a supplier, so a
        /// missing card and a non-supplier card both fail with the same mismatch code.
        /// </summary>
        public static bool ValidationPurchaseIsAppliedToCardVendorType(object businessObject, BusinessRuleArgs args)
        {
            IPurchaseOrder item = (IPurchaseOrder)businessObject;

            if (!item.CardId.HasValue)
                return true;

            ICard card = args.Context.GetObjectById<IIntCardService, ICard>(args.DataSession, item.CardId.Value);

            if (card != null)
            {
                if (card.Type == CardType.Supplier)
                    return true;
            }

            args.Result.Code = ValidationCodes.ERR_CARDTYPE_CARDTYPEMISMATCH;
            return false;
        }

        /// <summary>
        /// Rejects a supplier invoice reference that the repository reports as already used for the
        /// same card. It runs when WarnDuplicatePO is on and the warning type is
        /// SupplierInvoiceOnly or EventIdandSupplierInvoice.
        /// </summary>
        public static bool ValidationDuplicateSupplierInvoiceIdentifier(object businessObject, BusinessRuleArgs args)
        {
            ISAPICompanyFile companyFile = (ISAPICompanyFile)args.CompanyFile;
            IPurchaseOrder item = (IPurchaseOrder)businessObject;
            BusinessLayer.Core.IUnitOfWork uow = (BusinessLayer.Core.IUnitOfWork)args.DataSession;
            IIntCompanyPreferences preferences = args.Context.Preferences;
            bool bAllowDuplicates = preferences.WarnDuplicatePO;
            PreferencesWarnForDuplicateOnPurchasesAction bType = preferences.DuplicatePurchaseWarningType;
            bool bdoTest = bType == PreferencesWarnForDuplicateOnPurchasesAction.SupplierInvoiceOnly 
                        || bType == PreferencesWarnForDuplicateOnPurchasesAction.EventIdandSupplierInvoice;

            if (bAllowDuplicates && bdoTest)
            {

                // Orders without a card or with an empty reference are never checked, since the
                // lookup is keyed on both.
                if (item.CardId.HasValue && !string.IsNullOrEmpty(item.ReferenceForCard))
                {
                    
                    BusinessLayer.API.Repositories.IPurchaseQuoteRepository _quoteRepository = companyFile.RepositoryFactory.GetRepository<ISAPIPurchaseQuote>() as BusinessLayer.API.Repositories.IPurchaseQuoteRepository;
                    string poNumberOut = string.Empty;
                    // The repository returns the matching purchase number through poNumberOut,
                    // which becomes the second error parameter after the reference.
                    if (_quoteRepository.IsDuplicateSupplierInvoice(uow, item.CardId.Value, item.ReferenceForCard, item.Id, out poNumberOut))
                    {
                        args.Result.Code = ValidationCodes.ERR_BUSINESSTRANS_EQUALREF;
                        args.Result.Parameters = new object[] { item.ReferenceForCard, poNumberOut};
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Runs only when WarnVendorHasNoABN is on. It fails an order from a supplier without an
        /// ABN when the amount exceeds a threshold and a line's tax code requires a tax authority
        /// identifier at a rate other than a configured one.
        /// </summary>
        public static bool ValidationSupplierHasABNNumber(object businessObject, BusinessRuleArgs args)
        {
            if (!args.Context.Preferences.WarnVendorHasNoABN) return true;

            IPurchaseOrder item = (IPurchaseOrder)businessObject;

            var complianceRegion = args.CompanyFile.ProductProfile.ComplianceRegion;
            // The rule applies only to the AU compliance region, so running it elsewhere throws
            // instead of passing.
            if (complianceRegion != ComplianceRegion.AU)
                throw new InvalidOperationException("Checking ABN, but not in compliance region AU: region is: " 
                                                     + Enum.GetName(typeof(ComplianceRegion), complianceRegion));
            // Parameter 0 holds the amount threshold and parameter 1 the tax rate compared
            // against; fewer than two parameters throws.
            if (args.Rule.Parameters.Count() < 2)
            {
                throw new InvalidOperationException("Trying to run ValidationSupplierHasABNNumber. Need two parameters, but only: " + args.Rule.Parameters.Count() + " supplied. rule Name:" + args.Rule.Name);
            }
            double taxCodeMinRate;
            // A value that fails to parse leaves 0, so an unparsable threshold lets any positive
            // amount exceed it.
            double.TryParse(args.Rule.Parameters.ElementAt(1).Value, out taxCodeMinRate);
            decimal threshold;
            decimal.TryParse(args.Rule.Parameters.ElementAt(0).Value, out threshold);
            if (item.CardId.HasValue)
            {
                decimal totalAmount = item.Amount.Value;
                ISupplier supplier = args.Context.GetObjectById<IIntCardService, ICard>(args.DataSession, item.CardId.Value) as ISupplier;
                if (supplier != null)
                {
                    if (supplier.Type.Equals(CardType.Supplier))
                    {
                        bool hasAbn = false;
                        if (supplier.BuyingDetails != null)
                        {
                            hasAbn = !string.IsNullOrEmpty(supplier.BuyingDetails.ABN.Number);
                        }
                        if (!hasAbn)
                        {
                            // The comparison is strict: with a threshold of 75, an amount of
                            // exactly 75 passes and 75.01 goes on to the line check.
                            if (totalAmount > threshold)
                            {
                                // The first financial line whose tax code requires an identifier
                                // and whose rate differs from parameter 1 fails the order. Lines
                                // without a tax transaction or with an unknown tax code are
                                // skipped. With parameter 1 at 0, such a line at rate 10 fails,
                                // and one at rate 0 does not.
                                foreach (var line in item.Lines.OfType<IPurchaseOrderFinancialLine>())
                                {

                                    if (line.TaxTransaction != null)
                                    {
                                        ITaxCode taxCode = args.Context.GetObjectById<IIntTaxCodeService, ITaxCode>(args.DataSession, line.TaxTransaction.TaxCodeId);
                                        if (taxCode != null)
                                        {
                                            if (taxCode.IsTaxAuthorityIdentifierRequired)
                                            {
                                                if (taxCode.Rate != taxCodeMinRate)
                                                {
                                                    args.Result.Code = ValidationCodes.ERR_BUSINESSTRANS_TAXESAUTHORITYIDENTIFICATIONNUMBERREQUIRED;
                                                    return false;
                                                }
                                            }

                                        }

                                    }
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// This method validates that there always is only 0 or 1 FreightLine when 
        /// validation rule is used
        /// </summary>
        public static bool ValidationSingleFreightLine(object businessObject, BusinessRuleArgs args)
        {
            IEnumerable<IPurchaseOrderFreightLine> freightLines = ((IPurchaseOrder)businessObject).Lines.OfType<IPurchaseOrderFreightLine>();
            if (freightLines != null)
            {
                if (freightLines.Count() > 1)
                {
                    args.Result.Code = ValidationCodes.ERR_PURCHASEORDER_FREIGHT_MORE_THAN_ONE_LINE;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Fails when the current balance plus this order's amount and effective tax would exceed a
        /// positive buying credit limit. Cards that are not ISupplier, suppliers without
        /// BuyingDetails, and limits of zero or less all pass.
        /// </summary>
        public static bool ValidationCreditLimit(object businessObject, BusinessRuleArgs args)
        {
            ISAPICompanyFile companyFile = (ISAPICompanyFile)args.CompanyFile;
            IPurchaseOrder item = (IPurchaseOrder)businessObject;

            if (item.CardId.HasValue)
            {
                ISAPICardBalanceAndHistoryService cardBalanceService = companyFile.Application.CreateService<ISAPICardBalanceAndHistoryService>(companyFile);
                ISupplier supplier = args.Context.GetObjectById<IIntCardService, ICard>(args.DataSession, item.CardId.Value) as ISupplier;
                ISAPICardBalanceAndHistory balance = (ISAPICardBalanceAndHistory)cardBalanceService.GetItemByCardId(item.CardId.Value);
                if (supplier != null
                    && supplier.BuyingDetails != null
                    && supplier.BuyingDetails.CreditLimit.Value > 0)
                {
                    // A missing balance record counts as 0. With limit 1000, balance 800, amount
                    // 150 and tax 15, the total is 965 and passes; with amount 200 it is 1015 and
                    // fails. A total equal to the limit passes.
                    if (supplier.BuyingDetails.CreditLimit.Value < (balance != null ? balance.CurrentBalance : 0) + item.Amount.Value + item.EffectiveTaxAmount.Value)
                    {
                        args.Result.Code = ValidationCodes.ERR_BUSINESSTRANS_TOTALEXCEEDSCREDITLIMIT;
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Rejects an order that mixes line layouts: miscellaneous, professional, item and plain
        /// PurchaseOrderLine lines each count as one layout.
        /// </summary>
        public static bool ValidationLayoutTypes(object businessObject, BusinessRuleArgs args)
        {
            // The comparer matches lines of the same concrete type, but its hash is per instance, so
            // Distinct may keep more than one of each. Only the presence of each type matters below.
            var purchaseOrderFinancialLine = ((IPurchaseOrder)businessObject).Lines.Where(t => t.GetType().GetInterface("IPurchaseOrderFinancialLine", false) != null).Cast<PurchaseOrderFinancialLine>().Distinct(new PurchaseOrderFinanceLineComparer());
            bool hasMiscLines = purchaseOrderFinancialLine.OfType<PurchaseOrderMiscellaneousLine>().Any();
            bool hasProfLines = purchaseOrderFinancialLine.OfType<PurchaseOrderProfessionalLine>().Any();
            bool hasFinanceLines = purchaseOrderFinancialLine.OfType<PurchaseOrderLine>().Any();
            bool hasItemLines = purchaseOrderFinancialLine.OfType<PurchaseOrderItemLine>().Any();

            var hybridPref = args.Context.Preferences.UseHybridLayout;
            List<bool> layoutTypes = new List<bool>();
            layoutTypes.Add(hasMiscLines);
            layoutTypes.Add(hasProfLines);

            // Hybrid layout puts item and PurchaseOrderLine lines in one slot, so mixing those two
            // is allowed.
            if (hybridPref)
            {
                layoutTypes.Add(hasItemLines || hasFinanceLines);
            }
            else
            {
                layoutTypes.AddRange(new bool[] { hasItemLines, hasFinanceLines });
            }

            // More than one true flag fails. Item plus PurchaseOrderLine lines give two flags
            // without hybrid layout and one with it, while miscellaneous plus professional fails
            // either way. An order with no financial lines passes.
            if (layoutTypes.Where(t => t).Count() > 1)
            {
                args.Result.Code = ValidationCodes.ERR_PURCHASEORDER_MIXING_LAYOUT_TYPES;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Requires a category only when TrackCategories is on and RequireCategory is
        /// RequireForTransactions; any other setting passes.
        /// </summary>
        public static bool ValidateCategoryRequired(object businessObject, BusinessRuleArgs args)
        {
            IPurchaseOrder item = (IPurchaseOrder)businessObject;
            IIntCompanyPreferences preferences = args.Context.Preferences;
            if (preferences.TrackCategories && preferences.RequireCategory == PreferencesUseCategoryTrackingAction.RequireForTransactions)
            {
                if (!item.CategoryId.HasValue)
                {
                    args.Result.Code = ValidationCodes.ERR_BUSTRANS_CATEGORY_REQIRED;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// When taxable payments reporting is on, the order must have a card that exists and is a
        /// supplier; a null flag counts as off.
        /// </summary>
        public static bool ValidationTaxReportableValid(object businessObject, BusinessRuleArgs args)
        {
            IPurchaseOrder po = (IPurchaseOrder)businessObject;
            var isEnabled = po.TaxablePaymentsReporting.GetValueOrDefault();

            // If reporting is disabled validation should pass
            if (!isEnabled)
            {
                return true;
            }

            if (po.CardId.HasValue)
            {
                BusinessLayer.Core.IUnitOfWork uow = args.DataSession as BusinessLayer.Core.IUnitOfWork;
                var cardId = po.CardId.Value;
                // This lookup goes through ISAPICardService with the session cast by as, unlike
                // the IIntCardService lookups elsewhere in this class.
                ICard card = args.Context.GetObjectById<ISAPICardService, ICard>(uow, cardId);
                if (card != null)
                {
                    if (card.Type == CardType.Supplier)
                    {
                        return true;
                    }
                    else
                    {
                        args.Result.Code = ValidationCodes.ERR_TAX_CODE_ABN_REQUIRED;
                        args.Result.Parameters = new object[] { card.Type };
                        return false;
                    }
                }
            }

            // Reached when the order has no card or its card is not found.
            args.Result.Code = ValidationCodes.ERR_TAX_REPORTABLE_CARD_REQUIRED;
            return false;
        }
        
        /// <summary>
        /// Treats two financial lines as equal when they have the same concrete type; used only by
        /// ValidationLayoutTypes.
        /// </summary>
        private class PurchaseOrderFinanceLineComparer : IEqualityComparer<PurchaseOrderFinancialLine>
        {
            #region IEqualityComparer<PurchaseOrderFinancialLine> Members

            public bool Equals(PurchaseOrderFinancialLine x, PurchaseOrderFinancialLine y)
            {
                return x.GetType().Equals(y.GetType());
            }

            public int GetHashCode(PurchaseOrderFinancialLine obj)
            {
                return obj.GetHashCode();
            }

            #endregion
        }
    }
}
