/*
 * Validation rules for a sale quote template. Each rule takes the template as an untyped object
 * plus BusinessRuleArgs, and returns false after setting args.Result.Code when its check fails.
 * The rules read preferences from args.Context, and the card rule also loads the card through the
 * card service with args.DataSession. The rules share no state, so they can run in any order. Only
 * the layout rule uses the nested comparer, which cuts the financial lines down to one per runtime
 * type before it tests which layouts are present.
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
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.API.Util;
using VALNEVIK.Huxley.Services.Validation;
using IDbContext = VALNEVIK.Huxley.BusinessLayer.API.Core.IDbContext;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class SaleQuoteTemplateValidation
{
        /// <summary>
        /// Fails only when categories are tracked, the preference marks them as Required and the
        /// template has no CategoryId. Under any other preference combination a missing category
        /// passes.
        /// </summary>
        public static bool ValidateCategoryRequired(object businessObject, BusinessRuleArgs args)
        {
            var template = (ISaleQuoteTemplate)businessObject;

            var preferences = args.Context.Preferences;
            if (preferences.TrackCategories && preferences.RequireCategory == PreferencesUseCategoryTrackingAction.Required)
            {
                if (!template.CategoryId.HasValue)
                {
                    args.Result.Code = ValidationCodes.CategoryRequired;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A template with no card passes, and so does a CardId whose lookup returns null.
        /// Employees pass, and customers pass unless they are on hold. An on-hold customer fails
        /// with CustomerOnHoldCannotBeUsed, and any other card type fails with
        /// CardTypeIsNotValidForTransaction.
        /// </summary>
        public static bool ValidateCard(object businessObject, BusinessRuleArgs args)
        {
          
            var template = (ISaleQuoteTemplate)businessObject;
            if (!template.CardId.HasValue)
            {
                return true;
            }
            
            var card = args.Context.GetObjectById<ISAPICardService, ICard>(args.DataSession, template.CardId.Value);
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
                if(card.Type == CardType.Employee)
                {
                    return true;
                }

                args.Result.Code = ValidationCodes.CardTypeIsNotValidForTransaction;
                return false;
                
            }
          
            return true;
        }

        /// <summary>
        /// Counts the lines that are freight line templates. Zero or one passes; two or more fail.
        /// </summary>
        public static bool ValidationSingleFreightLine(object businessObject, BusinessRuleArgs args)
        {
            var businessDoc = (ISaleQuoteTemplate)businessObject;

            IEnumerable<ISaleQuoteFreightLineTemplate> voucherLines = businessDoc.Lines.OfType<ISaleQuoteFreightLineTemplate>();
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
        /// Builds a list with one boolean per layout group, each true when the template has a line
        /// in that group, and fails when two or more are true. Miscellaneous and professional lines
        /// always form groups of their own. How time billing, item and general lines are grouped
        /// depends on the user's IncludeItemsonTimeBillingInvoices setting, on IsNew and on the
        /// hybrid layout preference.
        /// </summary>
        public static bool ValidationLayoutTypes(object businessObject, BusinessRuleArgs args)
        {
            var businessDoc = (ISaleQuoteTemplate)businessObject;
            var isEstimateAndIsNew = businessDoc.IsNew;

            // Keeps lines whose runtime type implements an interface with exactly this name (the
            // match is case-sensitive). The comparer then leaves one line per concrete type, which
            // is enough because only the presence of each type is tested below.
            var visibleLines = businessDoc.Lines.Where(t => t.GetType().GetInterface("ISaleQuoteFinancialLineTemplate", false) != null).Cast<SaleQuoteFinancialLineTemplate>().Distinct(new SaleQuoteFinanceLineTemplateComparer()).ToList();
            // distinct by type: general, or tax rate, etc
            var hasTimeBillingLines = visibleLines.OfType<SaleQuoteTimeBillingLineTemplate>().Any();
            var hasMiscellaneousLines = visibleLines.OfType<SaleQuoteMiscellaneousLineTemplate>().Any();
            var hasProfessionalLines = visibleLines.OfType<SaleQuoteProfessionalLineTemplate>().Any();
            var hasGeneralLines = visibleLines.OfType<SaleQuoteLineTemplate>().Any();
            var hasItemLines = visibleLines.OfType<SaleQuoteItemLineTemplate>().Any();


            var includeTimeBilling = args.Context.UserPreferences.IncludeItemsonTimeBillingInvoices;
            var useHybridLayout = args.Context.Preferences.UseHybridLayout;

            var layoutTypes = new List<bool>
            {
                // this is fixed: we check all layout types for hybrid layout but since hybrid layout is default (and the only) layout for most types of txn, this check will not fail
                hasMiscellaneousLines, 
                hasProfessionalLines
            };

            // Example: take a new template with the time billing setting off and hybrid off,
            // holding one item line and one general line. The list becomes misc=false, prof=false,
            // timeBilling=false, item=true, general=true. That is two trues, so it fails. With
            // hybrid on, item and general share one entry and the template passes.
            if (!includeTimeBilling && isEstimateAndIsNew)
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
                // Example: an existing template with hybrid on and both item and time billing
                // lines gives one true entry and passes. Adding a miscellaneous line makes two
                // trues and fails. With hybrid off, time billing and item lines still share an
                // entry, but general lines get their own.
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
        /// Treats two financial line templates as equal when their runtime types match, and hashes
        /// that type to agree with Equals, so Distinct yields one line per line type.
        /// </summary>
        private class SaleQuoteFinanceLineTemplateComparer : IEqualityComparer<SaleQuoteFinancialLineTemplate>
        {
            public bool Equals(SaleQuoteFinancialLineTemplate x, SaleQuoteFinancialLineTemplate y)
            {
                return x.GetType().Equals(y.GetType());
            }

            public int GetHashCode(SaleQuoteFinancialLineTemplate obj)
            {
                return obj.GetType().GetHashCode();
            }
        }


    }
}
