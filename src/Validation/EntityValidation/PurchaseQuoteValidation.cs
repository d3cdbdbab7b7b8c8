/*
 * Static business rules for purchase quotes. Each rule takes the quote as an untyped object plus
 * BusinessRuleArgs, casts it to IPurchaseQuote, and returns true to pass. To fail, it sets
 * args.Result.Code (and sometimes Parameters) and returns false. Rules read company preferences
 * from args.Context, load cards and tax codes by id through args.Context.GetObjectById with
 * args.DataSession, and query repositories from the company file's RepositoryFactory. The rules
 * share no state and can run in any order. The ABN rule throws instead of returning false when the
 * region or its rule parameters are wrong.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Calculation.Entities;

using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;

using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Useful;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class PurchaseQuoteValidation
    {
        /// <summary>
        /// Counts only lines whose runtime type is exactly PurchaseQuoteFreightLine, because the
        /// Type comparison with == does not match subclasses; ValidationSingleFreightLine matches
        /// by interface instead. Zero or one freight line passes and two or more fail.
        /// </summary>
        public static bool ValidationPurchaseQuoteOneFreightLine(object businessObject, BusinessRuleArgs args)
        {
            IPurchaseQuote purchaseQuote = (IPurchaseQuote)businessObject;
            int cnt = 0;            
            foreach (var pql in purchaseQuote.Lines)
            {
                Type type = pql.GetType();
                if (type == typeof(PurchaseQuoteFreightLine))
                {
                    ++cnt;
                }
            }
            if (cnt > 1)
            {
                args.Result.Code = ValidationCodes.PurchaseQuote_OnlyOneFreightLine;
                return false;
            }
            return true;
        }

        public static bool ValidationPurchaseIsAppliedToCardVendorType(object businessObject, BusinessRuleArgs args)
        {
            IPurchaseQuote purchaseQuote = (IPurchaseQuote)businessObject;
            // A quote with no card passes; with a card, the card must load and be of Vendor type,
            // so an id that loads nothing fails with SupplierRequired.
            if (!purchaseQuote.CardId.HasValue)
            {
                return true;
            }
            ICard card = args.Context.GetObjectById<ISAPICardService, ICard>(args.DataSession, purchaseQuote.CardId.Value);
            if ((card != null) && (card.Type == CardType.Vendor))
            {
                return true;
            }
            args.Result.Code = ValidationCodes.PurchaseQuote_SupplierRequired;
            return false;
        }


        public static bool ValidationDuplicatePurchaseQuoteId(object businessObject, BusinessRuleArgs args)
        {
            ISAPICompanyFile companyFile = (ISAPICompanyFile)args.CompanyFile;
            IPurchaseQuote purchaseQuote = (IPurchaseQuote)businessObject;
            IUnitOfWork dataSource = (IUnitOfWork)args.DataSession;
            IIntCompanyPreferences companyPreferences = args.Context.Preferences;

            bool isWarnDuplicatePO = companyPreferences.WarnDuplicatePO;
            PreferencesWarnForDuplicateOnPurchasesAction warningType = companyPreferences.DuplicatePurchaseWarningType;
            
            // The check runs only when WarnDuplicatePO is on and the warning type covers purchase
            // orders (WarnForPurchaseOrders or WarnForDuplicates); WarnForPurchaseBills alone
            // skips it.
            bool isOrdersWarningType = (warningType == PreferencesWarnForDuplicateOnPurchasesAction.WarnForPurchaseOrders || warningType == PreferencesWarnForDuplicateOnPurchasesAction.WarnForDuplicates);

            if (isWarnDuplicatePO && isOrdersWarningType)
            {
                IPurchaseEventRepository purchaseEventRepository = (IPurchaseEventRepository)companyFile.RepositoryFactory.GetRepository<ISAPIPurchaseEvent>();
                // Asks the purchase event repository whether EventId is a duplicate, passing the
                // quote's own Id as the last argument and null for the two arguments before it.
                if (purchaseEventRepository.IsDuplicatePurchaseEvent(dataSource, purchaseQuote.EventId, null, null, purchaseQuote.Id))
                {
                    args.Result.Code = ValidationCodes.PurchaseQuote_Purchase_DuplicatePurchaseNumber;
                    return false;
                }
            }
            return true;
        }

        public static bool ValidationDuplicateSupplierInvoiceIdentifier(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            IPurchaseQuote purchaseQuote = (IPurchaseQuote)businessObject;
            IUnitOfWork dataSource = (IUnitOfWork)args.DataSession;
            var companyPreferences = args.Context.Preferences;

            // Gated by the same WarnDuplicatePO flag as the purchase-number rule, but needs
            // WarnForPurchaseBills or WarnForDuplicates, so WarnForDuplicates turns on both
            // duplicate checks.
            var isWarnDuplicateSupplierInvoice = companyPreferences.WarnDuplicatePO;
            var warningType = companyPreferences.DuplicatePurchaseWarningType;

            var isBillsWarningType = (warningType == PreferencesWarnForDuplicateOnPurchasesAction.WarnForPurchaseBills || warningType == PreferencesWarnForDuplicateOnPurchasesAction.WarnForDuplicates);
           
            if (isWarnDuplicateSupplierInvoice && isBillsWarningType)
            {
                // Both a card and a non-empty ReferenceForCard are required; otherwise the rule
                // passes without touching the repository.
                if (purchaseQuote.CardId.HasValue && !string.IsNullOrEmpty(purchaseQuote.ReferenceForCard))
                {
                    IPurchaseQuoteRepository purchaseEventRepository = companyFile.RepositoryFactory.GetRepository<ISAPIPurchaseQuote>() as IPurchaseQuoteRepository;
                    var foundId = string.Empty;
                    // On a match the repository fills foundId, and it becomes the second message
                    // parameter after the reference that was found to clash.
                    if (purchaseEventRepository.IsDuplicateSupplierInvoice(dataSource, purchaseQuote.CardId.Value, purchaseQuote.ReferenceForCard, purchaseQuote.Id, out foundId))
                    {
                        args.Result.Code = ValidationCodes.PurchaseQuote_Purchase_DuplicateBillNumber;
                        args.Result.Parameters = new object[] { purchaseQuote.ReferenceForCard, foundId };
                        return false;
                    }
                }
            }
            return true;
        }

        public static bool ValidationSupplierHasABNNumber(object businessObject, BusinessRuleArgs args)
        {
            var warnSupplierHasNoABN = args.Context.Preferences.WarnVendorHasNoABN;
            // When the preference is off the rule returns before the region and parameter checks,
            // so a misconfiguration throws only while the warning is enabled.
            if (!warnSupplierHasNoABN) return true;      

            double expectedExemptTaxRate;
            decimal minimumAmountToCheck;

            ComplianceRegion region = args.CompanyFile.ProductProfile.ComplianceRegion;

            /* This rule only applies in compliance region AU */
            if (region != ComplianceRegion.Australia)
            {
                throw new InvalidOperationException("Checking ABN, but not in compliance region AU: region is: " + Enum.GetName(typeof(ComplianceRegion), region));
            }

            // Rule parameter 0 is the amount limit and parameter 1 is the expected exempt rate;
            // the values are strings parsed below.
            if (args.Rule.Parameters.Count() < 2)
            {
                throw new InvalidOperationException("Trying to run ValidationSupplierHasABNNumber. Need two parameters, but only: " + args.Rule.Parameters.Count() + " supplied. rule Name:" + args.Rule.Name);
            }

            /** read all paramaters values and assign to variables */

            //minimum amount to apply rule on
            decimal.TryParse((args.Rule.Parameters.ElementAt(0)).Value, out minimumAmountToCheck);
            //expected exempt tax rate
            double.TryParse(((args.Rule.Parameters.ElementAt(1)).Value), out expectedExemptTaxRate);

            // If either TryParse above fails, its variable is left at zero, so an unparsable limit
            // makes any positive amount eligible and an unparsable rate expects 0.
            IPurchaseQuote purchaseQuote = (IPurchaseQuote)businessObject;

            if (purchaseQuote.CardId.HasValue)
            {
                var amount = purchaseQuote.Amount;
                // The card is taken with an as-cast to ISupplier, so a card that loads but is not
                // an ISupplier gives null and the rule passes.
                ISupplier cardVendor = args.Context.GetObjectById<ISAPICardService, ICard>(args.DataSession, purchaseQuote.CardId.Value) as ISupplier;

                if (cardVendor != null)
                {
                    if (cardVendor.Type.Equals(CardType.Vendor))
                    {
                        bool hasAbn = false;
                        if (cardVendor.BuyingDetails != null)
                        {
                            // BuyingDetails being null counts as having no ABN, and so does an
                            // empty ABN number.
                            hasAbn = !string.IsNullOrEmpty(cardVendor.BuyingDetails.ABN.Number);
                        }
                        // The tax-code check runs only when hasAbn is false and the quote amount is
                        // strictly greater than the first rule parameter. An amount equal to the
                        // limit passes.
                        if (!hasAbn && amount.Value > minimumAmountToCheck)
                        {
                            // Only financial lines are checked; a line fails the quote when its
                            // tax code requires a tax authority identifier and its rate is not the
                            // expected exempt rate. Example: limit 1000, amount 1000.01, no ABN, a
                            // line whose identifier-required code has rate 10 against expected 0
                            // gives SupplierHasNoABNAndExceedsMaxAmount.
                            foreach (var line in purchaseQuote.Lines.OfType<IPurchaseQuoteFinancialLine>())
                            {
                                if (line.TaxTransaction != null)
                                {
                                    ITaxCode taxCode = args.Context.GetObjectById<ISAPITaxCodeService, ITaxCode>(args.DataSession, line.TaxTransaction.TaxCodeId);
         
                                    if (taxCode != null && taxCode.IsTaxAuthorityIdentifierRequired == true)
                                    {
                                        // The rates are compared as doubles for exact equality,
                                        // and the first mismatching line ends the loop.
                                        if (taxCode.Rate != expectedExemptTaxRate)
                                        {
                                            args.Result.Code = ValidationCodes.PurchaseQuote_Purchase_SupplierHasNoABNAndExceedsMaxAmount;
                                            return false;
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

        public static bool ValidationSingleFreightLine(object businessObject, BusinessRuleArgs args)
        {
            IPurchaseQuote purchaseQuote = (IPurchaseQuote)businessObject;  
            // OfType never returns null, so only the count matters; it matches any line
            // implementing IPurchaseQuoteFreightLine, including subclasses.
            IEnumerable<IPurchaseQuoteFreightLine> freightLines = purchaseQuote.Lines.OfType<IPurchaseQuoteFreightLine>();   

            if (freightLines != null && freightLines.Count() > 1)
            {
                args.Result.Code = ValidationCodes.PurchaseQuote_OnlyOneFreightLine;
                return false;
            }
            return true;
        }

        public static bool ValidationCreditLimit(object businessObject, BusinessRuleArgs args)
        {
            ISAPICompanyFile companyFile = (ISAPICompanyFile)args.CompanyFile;           
            IPurchaseQuote purchaseQuote = (IPurchaseQuote)businessObject;
        
            if (purchaseQuote.CardId.HasValue)
            {
                // The explicit cast throws InvalidCastException for a loaded card that is not an
                // ISupplier; a null card passes through the cast and the rule is skipped.
                ISupplier vendor = (ISupplier)args.Context.GetObjectById<ISAPICardService, ICard>(args.DataSession, purchaseQuote.CardId.Value);
                // A credit limit of zero or below disables the check.
                if (vendor != null && vendor.BuyingDetails != null && vendor.BuyingDetails.CreditLimit.Value > decimal.Zero)
                {
                    var balanceService = (ICardBalanceAndHistoryService)companyFile.Application.CreateService<ISAPICardBalanceAndHistoryService>(companyFile);
                    var balanceHistory = (ISAPICardBalanceAndHistory)balanceService.GetItemByCardId(purchaseQuote.CardId.Value);
   
                    // A card with no balance history starts from a zero balance.
                    decimal newBalance = (balanceHistory != null) ? balanceHistory.CurrentBalance : decimal.Zero;
                    // The projected balance adds the quote's amount and its effective tax to the
                    // current balance. Example: balance 800, amount 150, tax 15 gives 965, so a
                    // limit of 950 fails and a limit of 965 passes, because the comparison is
                    // strictly less-than.
                    newBalance += purchaseQuote.Amount.Value + purchaseQuote.EffectiveTaxAmount.Value;
                    if (vendor.BuyingDetails.CreditLimit.Value < newBalance)
                    {
                        args.Result.Code = ValidationCodes.PurchaseQuote_CreditLimitExceeded;
                        return false;
                    }
                }
            }

            return true;
        }

        public static bool ValidationLayoutTypes(object businessObject, BusinessRuleArgs args)
        {
            IPurchaseQuote purchaseQuote = (IPurchaseQuote)businessObject;                       

            IEnumerable<PurchaseQuoteFinancialLine> lines = 
                    purchaseQuote.Lines
                    .Where(t => t.GetType().GetInterface("IPurchaseQuoteFinancialLine", false) != null)
                    .Cast<PurchaseQuoteFinancialLine>().Distinct<PurchaseQuoteFinancialLine>(new PurchaseQuoteFinanceLineComparer());

            bool containsMiscLines = lines.OfType<PurchaseQuoteMiscellaneousLine>().Any();
            bool containsProLines = lines.OfType<PurchaseQuoteProfessionalLine>().Any();
            bool containsServiceLines = lines.OfType<PurchaseQuoteLine>().Any();
            bool containsItemLines = lines.OfType<PurchaseQuoteItemLine>().Any();
            bool useHybridLayout = args.Context.Preferences.UseHybridLayout;

            // Each entry stands for one layout. Miscellaneous and professional lines always count
            // separately. Hybrid layout merges item and service lines into one entry; otherwise
            // they are two. Example: item plus service lines give [false,false,true] under hybrid
            // and pass, but [false,false,true,true] without it and fail. Miscellaneous plus item
            // lines fail in both modes.
            var filteredLinesType = new List<bool>() { containsMiscLines, containsProLines };
            if (useHybridLayout)
            {
                filteredLinesType.Add(containsItemLines || containsServiceLines);
            }
            else
            {
                filteredLinesType.AddRange(new bool[] { containsItemLines, containsServiceLines });
            }

            if (filteredLinesType.Count(t => t == true) > 1)
            {
                args.Result.Code = ValidationCodes.PurchaseQuote_MultipleLayoutTypes;
                return false;
            }

            return true;
        }

        private class PurchaseQuoteFinanceLineComparer : IEqualityComparer<PurchaseQuoteFinancialLine>
        {
            /// <summary>
            /// Two lines are equal when they have the same runtime type, regardless of their
            /// contents.
            /// </summary>
            public bool Equals(PurchaseQuoteFinancialLine x, PurchaseQuoteFinancialLine y)
            {
                return x.GetType().Equals(y.GetType());
            }

            public int GetHashCode(PurchaseQuoteFinancialLine obj)
            {
                return obj.GetHashCode();
            }
        }

        private static IPurchaseQuoteRepository GetPurchaseQuoteRepository(ISAPICompanyFile cf)
        {            
            // A hard cast, so a repository that is not an IPurchaseQuoteRepository throws instead
            // of returning null.
            return (IPurchaseQuoteRepository)cf.RepositoryFactory.GetRepository<ISAPIPurchaseQuote>();
        }

        public static bool ValidateCategoryRequired(object businessObject, BusinessRuleArgs args)
        {
            IPurchaseQuote purchaseQuote = (IPurchaseQuote)businessObject;
            IIntCompanyPreferences companyPreferences = args.Context.Preferences;
         
            // A category is demanded only when category tracking is on and RequireCategory is Yes;
            // otherwise a quote without a category passes.
            if (companyPreferences.TrackCategories && companyPreferences.RequireCategory == PreferencesUseCategoryTrackingAction.Yes)
            {
                if (!purchaseQuote.CategoryId.HasValue)
                {
                    args.Result.Code = ValidationCodes.BusinessDocument_CategoryRequired;
                    return false;
                }
            }

            return true;
        }

        public static bool ValidationTaxRateForForeignCurrency(object businessObject, BusinessRuleArgs args)
        {
            IPurchaseQuote purchaseQuote = (IPurchaseQuote)businessObject;
            // Quotes without a foreign currency pass at once.
            if (!purchaseQuote.ForeignCurrencyId.HasValue)
                return true;
            // The first financial line whose tax code's calculation method is not allowed for
            // foreign transactions fails the quote. Lines without a tax transaction are skipped,
            // and so are codes that don't load.
            foreach (IPurchaseQuoteFinancialLine line in purchaseQuote.Lines.OfType<IPurchaseQuoteFinancialLine>())
            {
                ITaxTransaction transaction = line.TaxTransaction;
                if (transaction != null)
                {
                    ITaxCode taxCode = args.Context.GetObjectById<IIntTaxCodeService, ITaxCode>((IDataSession)(IUnitOfWork)args.DataSession, transaction.TaxCodeId);
                    if (taxCode != null && !TaxCodeCalculationMethod.AllowedForForeignTransaction(taxCode.CalculationMethod))
                    {
                        args.Result.Code = ValidationCodes.BusinessDocument_TaxRate_Forbidden_For_Domestic_Transactions;
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
