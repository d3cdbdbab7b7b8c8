/*
 * Validation rules for a sale quote. Each rule casts the business object to ISaleQuote and reads
 * preferences and services from BusinessRuleArgs. On failure it fills args.Result.Code, and
 * sometimes Parameters, before returning false. The duplicate checks query the sale, quote and
 * order repositories from the company file's RepositoryFactory with the same data session,
 * stopping at the first match. The card, category, freight and layout rules mirror the template
 * ones, except that the layout rule also reads SourceTemplateId. No rule depends on another having
 * run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using VALNEVIK.Huxley.BusinessLayer.API.Repositories;

using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.ErrorHandling;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.ValidationFramework;


using VALNEVIK.Huxley.BusinessLayer.API.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.API.Util;
using VALNEVIK.Huxley.Services.Validation;
using IDbContext = VALNEVIK.Huxley.BusinessLayer.API.Core.IDbContext;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class SaleQuoteValidation
    {
        /// <summary>
        /// Runs only when duplicate warnings are on and the warning type includes searching
        /// invoices. The EventId, together with the quote's own Id, is checked against sales, then
        /// quotes, then orders. The first repository that reports a duplicate ends the rule with
        /// DuplicateEventId.
        /// </summary>
        public static bool ValidationDuplicateSaleInvoice(object businessObject, BusinessRuleArgs args)
{
    var companyFile = (ISAPICompanyFile)args.CompanyFile;
    var saleQuote = (ISaleQuote)businessObject;
    var dataSession = (IUnitOfWork)args.DataSession;

    // check for duplicates event id
    var preferences = args.Context.Preferences;
    var isEnabled =  preferences.WarnDuplicateInvoice;

    var warningType = preferences.DuplicateSaleWarningType;
    // Either of these two warning types turns on the event id search; SearchForDuplicatePurchases
    // alone does not.
    var isSearchForDuplicatesType = warningType == PreferencesWarnForDuplicateOnSaleAction.SearchForDuplicateInvoices || warningType == PreferencesWarnForDuplicateOnSaleAction.SearchForInvoicesThenPurchases;

    if (isEnabled && isSearchForDuplicatesType)
    {
        // used to only check invoice/sales, now we check orders & quotes
        var duplicateInSales = ((ISaleEventRepository)companyFile.RepositoryFactory.GetRepository<ISAPISaleEvent>()).IsDuplicateEventId(dataSession, saleQuote.EventId, saleQuote.Id);
        if (duplicateInSales)
        {
            args.Result.Code = ValidationCodes.DuplicateEventId;
            return false;
        }
        var duplicateQuote = (companyFile.RepositoryFactory.GetRepository<ISAPISaleQuote>() as ISaleQuoteRepository).IsDuplicateEventId(dataSession, saleQuote.EventId, saleQuote.Id);
        if (duplicateQuote)
        {
            args.Result.Code = ValidationCodes.DuplicateEventId;
            return false;
        }

        var duplicateOrder = ((ISaleOrderRepository)companyFile.RepositoryFactory.GetRepository<ISAPISaleOrder>()).IsDuplicateEventId(dataSession, saleQuote.EventId, saleQuote.Id);
        if (duplicateOrder)
        {
            args.Result.Code = ValidationCodes.DuplicateEventId;
            return false;
        }

       
    }

    return true;


}
        /// <summary>
        /// Runs when duplicate warnings are on and the warning type is SearchForDuplicatePurchases
        /// or SearchForInvoicesThenPurchases. It also needs a quote with both a card and a
        /// non-empty ReferenceForCard. Sales, quotes and orders for that card are searched in turn.
        /// A non-empty string from any of them fails the rule with
        /// DuplicateCustomerPoReferenceWarning.
        /// </summary>
        public static bool ValidationDuplicateCustomerPO(object businessObject, BusinessRuleArgs args)
{
    var companyFile = (ISAPICompanyFile)args.CompanyFile;
    var saleQuote = (ISaleQuote)businessObject;
    var dataSession = (IUnitOfWork)args.DataSession;

   

    var preferences = args.Context.Preferences;
    var isEnabled =  preferences.WarnDuplicateInvoice;

    var warningType = preferences.DuplicateSaleWarningType;
    var isSearchForDuplicatesType = warningType == PreferencesWarnForDuplicateOnSaleAction.SearchForDuplicatePurchases || warningType == PreferencesWarnForDuplicateOnSaleAction.SearchForInvoicesThenPurchases;
    if (isEnabled && isSearchForDuplicatesType)
    {
        // check for duplicates customer po
        if (saleQuote.CardId.HasValue && !string.IsNullOrEmpty(saleQuote.ReferenceForCard))
        {
            var duplicatedCustomerPoInvoice = ((ISaleEventRepository)companyFile.RepositoryFactory.GetRepository<ISAPISaleEvent>()).IsDuplicateCustomerPo(dataSession, saleQuote.CardId.Value, saleQuote.ReferenceForCard, 0);
            if (!string.IsNullOrEmpty(duplicatedCustomerPoInvoice))
            {
                args.Result.Code = ValidationCodes.DuplicateCustomerPoReferenceWarning;
                // The message parameters are the quote's reference followed by the string returned
                // by the search that matched.
                args.Result.Parameters = new object[] { saleQuote.ReferenceForCard, duplicatedCustomerPoInvoice };
                return false;
            }
            var duplicatedCustomerPo = ((ISaleQuoteRepository)companyFile.RepositoryFactory.GetRepository<ISAPISaleQuote>()).GetDuplicateItemByCustomerPO(dataSession, saleQuote.CardId.Value, saleQuote.ReferenceForCard, saleQuote.Id);
            if (!string.IsNullOrEmpty(duplicatedCustomerPo))
            {
                args.Result.Code = ValidationCodes.DuplicateCustomerPoReferenceWarning;
                args.Result.Parameters = new object[] { saleQuote.ReferenceForCard, duplicatedCustomerPo };
                return false;
        }
            var duplicatedCustomerPoSale = ((ISaleOrderRepository)companyFile.RepositoryFactory.GetRepository<ISAPISaleOrder>()).GetDuplicateItemByCustomerPO(dataSession, saleQuote.CardId.Value, saleQuote.ReferenceForCard);
            if (!string.IsNullOrEmpty(duplicatedCustomerPoSale))
            {
                args.Result.Code = ValidationCodes.DuplicateCustomerPoReferenceWarning;
                args.Result.Parameters = new object[] { saleQuote.ReferenceForCard, duplicatedCustomerPoSale };
                return false;
            }
        }
    }

    return true;
}
        /// <summary>
        /// Open, Printed and Emailed always pass. Converted passes only when at least one sale
        /// names this quote as its originating quote. A converted quote with no such sale fails
        /// with InvalidStatusForTransaction and its status as the parameter, and so does every
        /// other status.
        /// </summary>
        public static bool ValidateStatus(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            ISaleQuote saleQuote = (ISaleQuote)businessObject;
            IUnitOfWork dataSession = (IUnitOfWork)args.DataSession;
            if (saleQuote.Status == SaleQuoteStatus.Open || saleQuote.Status == SaleQuoteStatus.Printed || saleQuote.Status == SaleQuoteStatus.Emailed)
            {
                return true;
            }
            if (saleQuote.Status == SaleQuoteStatus.Converted)
            {
                var repository = companyFile.RepositoryFactory.GetRepository<ISAPISaleEvent>();
                var sales = ((ISaleEventRepository)repository).GetSalesByOriginatingQuoteId(dataSession, saleQuote.Id);
                // A null result and an empty result both fall through to the failure below.
                if (sales != null && sales.Any())
                {
                    return true;
                }
            }


            
            args.Result.Code = ValidationCodes.InvalidStatusForTransaction;
            args.Result.Parameters = new object[]{saleQuote.Status};
            return false;
        }

        /// <summary>
        /// Same outcomes as the template card rule. A quote with no card passes, and so does a card
        /// that isn't found. Employees and customers not on hold pass. On-hold customers and any
        /// other card type fail with their own codes.
        /// </summary>
        public static bool ValidateCard(object businessObject, BusinessRuleArgs args)
        {
            var saleQuote = (ISaleQuote)businessObject;
            if (!saleQuote.CardId.HasValue)
            {
                return true;
            }

            var card = args.Context.GetObjectById<ISAPICardService, ICard>(args.DataSession, saleQuote.CardId.Value);
            if (card != null)
            {
                if (card.Type == CardType.Customer)
                {
                    var cardCustomer = (ICustomer)card;
                    if (cardCustomer.SellingDetails.IsOnHold)
                    {
                        args.Result.Code = ValidationCodes.CustomerOnHoldCannotBeUsed;
                        return false;
                    }
                    return true;
                }
                if (card.Type == CardType.Employee)
                {
                    return true;
                }

                args.Result.Code = ValidationCodes.CardTypeIsNotValidForTransaction;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Zero or one freight line passes; two or more fail with CannotBeMoreThanOneFreight.
        /// </summary>
        public static bool ValidationSingleFreightLine(object businessObject, BusinessRuleArgs args)
        {
            var businessDoc = (ISaleQuote)businessObject;

            IEnumerable<ISaleQuoteFreightLine> voucherLines = businessDoc.Lines.OfType<ISaleQuoteFreightLine>();
            int lineCount = 0;

            if (voucherLines != null)
            {
                lineCount = voucherLines.Count();
            }

            if (lineCount > 1)
            {
                
                args.Result.Code = ValidationCodes.CannotBeMoreThanOneFreight;
                return false;
            }

            return true;
        }

        
        /// <summary>
        /// Uses the same grouping as the template layout rule: one boolean per layout group,
        /// failing when two or more are true. One condition is added: a quote with SourceTemplateId
        /// set always takes the second branch, where time billing lines share a group with item
        /// lines.
        /// </summary>
        public static bool ValidationLayoutTypes(object businessObject, BusinessRuleArgs args)
        {
            var businessDoc = (ISaleQuote)businessObject;
            var isEstimateAndIsNew = businessDoc.IsNew;

            var visibleLines = businessDoc.Lines.Where(t => t.GetType().GetInterface("ISaleQuoteFinancialLine", false) != null).Cast<SaleQuoteFinancialLine>().Distinct(new SaleQuoteFinanceLineComparer()).ToList();
            // distinct by type: general, or tax rate, etc
            var hasTimeBillingLines = visibleLines.OfType<SaleQuoteTimeBillingLine>().Any();
            var hasMiscellaneousLines = visibleLines.OfType<SaleQuoteMiscellaneousLine>().Any();
            var hasProfessionalLines = visibleLines.OfType<SaleQuoteProfessionalLine>().Any();
            var hasGeneralLines = visibleLines.OfType<SaleQuoteLine>().Any();
            var hasItemLines = visibleLines.OfType<SaleQuoteItemLine>().Any();


            var includeTimeBilling = args.Context.UserPreferences.IncludeItemsonTimeBillingInvoices;
            var useHybridLayout = args.Context.Preferences.UseHybridLayout;

            var layoutTypes = new List<bool>
            {
                // this is fixed: we check all layout types for hybrid layout but since hybrid layout is default (and the only) layout for most types of txn, this check will not fail
                hasMiscellaneousLines, 
                hasProfessionalLines
            };

            // Example: take a new quote with the time billing setting off and hybrid off, holding
            // one time billing line and one item line. That gives timeBilling=true and item=true,
            // so it fails. The same lines on a quote with SourceTemplateId set take the else
            // branch, share one entry and pass.
            if (!includeTimeBilling && isEstimateAndIsNew && !businessDoc.SourceTemplateId.HasValue)
            {
                layoutTypes.Add(hasTimeBillingLines);

                if (useHybridLayout)
                {
                    // hybrid / extended layout: layout is either/or
                    layoutTypes.Add(hasItemLines || hasGeneralLines);
                }
                else
                {
                    layoutTypes.Add(hasItemLines);
                    layoutTypes.Add(hasGeneralLines);
                }
            }
            else
            {
                if (useHybridLayout)
                {
                    // hybrid / extended layout: layout is either/or
                    layoutTypes.Add(hasTimeBillingLines || hasItemLines || hasGeneralLines);
                }
                else
                {
                    layoutTypes.Add(hasTimeBillingLines || hasItemLines);
                    layoutTypes.Add(hasGeneralLines);
                }
            }

            // this isn't obvious:
            // the goal is to ensure that there are no lines from different layouts
            // but if all lines are for the same layout, the code won't issue an error
            // hence t is a bool and we look for at least 2 of such. 
            if (layoutTypes.Count(t => t) > 1)
            {
                args.Result.Code = ValidationCodes.CannotMixDifferentLayoutTypesOnQuote;
                return false;
            }

            return true;
        }
        /// <summary>
        /// Equality and hash both come from the runtime type, so Distinct keeps one financial line
        /// per concrete line type.
        /// </summary>
        private class SaleQuoteFinanceLineComparer : IEqualityComparer<SaleQuoteFinancialLine>
        {
            public bool Equals(SaleQuoteFinancialLine x, SaleQuoteFinancialLine y)
            {
                return x.GetType().Equals(y.GetType());
            }

            public int GetHashCode(SaleQuoteFinancialLine obj)
            {
                return obj.GetType().GetHashCode();
            }
        }
        /// <summary>
        /// Fails only when category tracking is on, categories are Required and the quote has no
        /// CategoryId.
        /// </summary>
        public static bool ValidateCategoryRequired(object businessObject, BusinessRuleArgs args)
        {
            var businessDoc = (ISaleQuote)businessObject;
            var preferences = args.Context.Preferences;
            if (preferences.TrackCategories && preferences.RequireCategory == PreferencesUseCategoryTrackingAction.Required)
            {
                if (!businessDoc.CategoryId.HasValue)
                {
                    args.Result.Code = ValidationCodes.CategoryRequired;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs only when the credit limit warning preference is on, a card is set, and the
        /// customer has a limit above zero. A card that is not a customer is skipped.
        /// </summary>
        public static bool ValidationCreditLimit(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var saleQuote = (ISaleQuote)businessObject;

            // check credit limit
            var useCreditLimitWarningPref = args.Context.Preferences.UseCreditLimitWarning;
            if (useCreditLimitWarningPref)
            {
                if (saleQuote.CardId.HasValue)
                {
                    var customer = args.Context.GetObjectById<ISAPICardService, ICard>(args.DataSession, saleQuote.CardId.Value) as ICustomer;
                    // The check is skipped for a card that cannot be read as ICustomer, for
                    // missing selling details, and for a limit of zero or below.
                    if (customer != null && customer.SellingDetails != null && customer.SellingDetails.CreditLimit.Value > 0) // there is a credit limit
                    {
                        var cardBalanceAndHistoryService = companyFile.Application.CreateService<ISAPICardBalanceAndHistoryService>(companyFile);
                        ISAPICardBalanceAndHistory cardBalanceAndHistoryItem = (ISAPICardBalanceAndHistory)(cardBalanceAndHistoryService.GetItemByCardId(saleQuote.CardId.Value));
                        // A customer with no balance record counts as having a balance of 0.
                        var currentBalance = cardBalanceAndHistoryItem != null ? cardBalanceAndHistoryItem.CurrentBalance : 0;
                        // Example: a balance of 800, a quote amount of 150 and effective tax of 15
                        // give 965. A limit of 900 fails with CreditLimitReached. A limit of
                        // exactly 965 passes because the comparison is strict.
                        var invoiceBalance = currentBalance + saleQuote.Amount.Value + saleQuote.EffectiveTaxAmount.Value;
                        if (customer.SellingDetails.CreditLimit.Value < invoiceBalance)
                        {
                            args.Result.Code = ValidationCodes.CreditLimitReached;
                            return false;
                        }
                    }
                }
                
            }
            return true;
        }

        /// <summary>
        /// Applies only to quotes in a foreign currency. For each financial line with a tax
        /// transaction, its tax code is loaded; codes that aren't found are skipped. The first code
        /// whose calculation method is not allowed for foreign transactions fails the quote with
        /// AccountCannotBePostedAsForeign. Lines of other kinds are not checked.
        /// </summary>
        public static bool ValidationTaxRateForForeignCurrency(object businessObject, BusinessRuleArgs args)
        {
            var saleQuote = (ISaleQuote)businessObject;
            if (!saleQuote.ForeignCurrencyId.HasValue)
            {
                return true;
            }

            foreach (ISaleQuoteFinancialLine line in saleQuote.Lines.OfType<ISaleQuoteFinancialLine>())
            {
                var taxTransaction = line.TaxTransaction;
                if (taxTransaction != null)
                {
                    var taxCode = args.Context.GetObjectById<IIntTaxCodeService, ITaxCode>(args.DataSession, taxTransaction.TaxCodeId);
                    if (taxCode != null)
                    {
                        if (!TaxCodeCalculationMethod.AllowedForForeignTransaction(taxCode.CalculationMethod))
                        {
                            args.Result.Code = ValidationCodes.AccountCannotBePostedAsForeign;
                            return false;
                        }
                    }
                }
            }

            return true;
        }
    }
}
