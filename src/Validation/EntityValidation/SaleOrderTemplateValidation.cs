/*
 * Validates sale order templates as a whole: category requirement, the customer or joint card, the
 * number of freight lines, the number of financial lines with one tax code type, and whether line
 * layouts are mixed. Each rule casts the business object, reads preferences or services from
 * args.Context, and on failure sets args.Result.Code and returns false. The layout rule turns the
 * set of line types present into a list of flags, each standing for one layout, and rejects the
 * template when more than one flag is true. Preferences decide which line types count as the same
 * layout.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Extensions;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Event;
using VALNEVIK.Huxley.API.Services.Request;
using VALNEVIK.Huxley.API.Utilities;
using VALNEVIK.Huxley.BusinessLayer;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.ReportModel;
using VALNEVIK.Huxley.Utilities.Extensions;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class SaleOrderTemplateValidation
    {
        public static bool ValidateCategoryRequired(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var voucher = (ISaleOrderTemplate)businessObject;
            var prefs = args.Context.Preferences;

            // A category is required only when category tracking is on and the requirement action
            // is Prompt; with any other setting a template without a category passes.
            if (prefs.TrackCategories && prefs.RequireCategory == PreferencesUseCategoryTrackingAction.Prompt)
            {
                if (!voucher.CategoryId.HasValue)
                {
                    args.Result.Code = ValidationCodes.CategoryIsRequiredCanNotBeEmpty;
                    return false;
                }
            }

            return true;
        }

        public static bool ValidationOnlyOneLCTAllowed(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = args.CompanyFile;
            var voucher = (ISaleOrder)businessObject;

            var numberOfallowCharges = 0;
            foreach (var item in voucher.Lines)
            {
                // The exact-type comparison counts only lines whose runtime type is
                // SaleOrderFinancialLine itself, not subclasses of it.
                if (item.GetType() == typeof(SaleOrderFinancialLine))
                {
                    // Each such line costs one tax code lookup by the id of its tax transaction.
                    var taxCode = args.Context.GetObjectById<ISAPITaxCodeService, ITaxCode>(args.DataSession, ((SaleOrderFinancialLine)item).TaxTransaction.Id);
                    if (taxCode.CodeType == TaxCodeType.AllowablePercentageCharge)
                        numberOfallowCharges++;

                    // The loop stops at the second line whose tax code is an allowable percentage
                    // charge, so one such line passes and two fail.
                    if (numberOfallowCharges >= 2)
                    {
                        args.Result.Code = ValidationCodes.OnlyCanHaveOneLocalCharityTaxInOrder;
                        return false;
                    }
                }
            }

            return true;    
        }

        public static bool ValidateCard(object businessObject, BusinessRuleArgs args)
        {
            var voucher = (ISaleOrderTemplate)businessObject;
            if (!voucher.CardId.HasValue)
            {
                return true;
            }

            var card = args.Context.GetObjectById<ISAPICardService, ICard>(args.DataSession, voucher.CardId.Value);
            // A CardId that matches no card passes this rule.
            if (card != null)
            {
                // Customer cards pass unless their selling details are on hold; joint cards always
                // pass; every other card type fails.
                if (card.Type == CardType.Customer)
                {
                    if (((ICustomer)card).SellingDetails.IsOnHold)
                    {
                        args.Result.Code = ValidationCodes.CustomerOnHoldIsInvalidForSpecifiedCard;
                        return false;
                    }

                    return true;
                }

                if (card.Type == CardType.Joint)
                {
                    return true;
                }

                args.Result.Code = ValidationCodes.InvalidForSpecifiedCard;
                return false;
            }

            return true;
        }

        public static bool ValidationSingleFreightLine(object businessObject, BusinessRuleArgs args)
        {
            var lines = ((ISaleOrderTemplate)businessObject).Lines.OfType<ISaleOrderFreightLineTemplate>();
            // Zero or one freight line passes; a second one fails the template.
            if (lines != null && lines.Count() > 1)
            {
                args.Result.Code = ValidationCodes.ThereCanOnlyBeASingleFreightLine;
                return false;
            }

            return true;
        }

        public static bool ValidationLayoutTypes(object businessObject, BusinessRuleArgs args)
        {
            // Distinct with the comparer below is meant to leave one entry per concrete type; the
            // flags then only record which layouts are present.
            var typesFound = ((ISaleOrderTemplate)businessObject).Lines
                .Where(t => t.GetType().GetInterface(nameof(ISaleOrderFinancialLineTemplate), false) != null)
                .Cast<SaleOrderFinancialLineTemplate>()
                .Distinct(new SaleOrderFinanceLineTemplateComparer())
                .ToList();

            var timeBilling = typesFound.OfType<SaleOrderTimeBillingLineTemplate>().Any();
            var miscellaneous = typesFound.OfType<SaleOrderMiscellaneousLineTemplate>().Any();
            var servicetemplate = typesFound.OfType<SaleOrderProfessionalLineTemplate>().Any();
            var sline = typesFound.OfType<SaleOrderLineTemplate>().Any();
            var item = typesFound.OfType<SaleOrderItemLineTemplate>().Any();
            var includeTimeBilling = args.Context.UserPreferences.IncludeItemsonTimeBillingInvoices;
            var hybridLayoutEnabled = args.Context.Preferences.UseHybridLayout;
            // Miscellaneous and professional lines always count as separate layouts, whatever the
            // preferences.
            var results = new List<bool> { 
                miscellaneous, 
                servicetemplate 
            };

            // For a new template with time-billing items off, time billing is its own layout.
            // Example with hybrid off and one item line plus one professional line: the flags are
            // [false, true, false, true, false], two are true, so the template fails.
            if (!includeTimeBilling && ((ISaleOrderTemplate)businessObject).IsNew)
            {
                results.Add(
                        timeBilling
                );
                // Hybrid layout merges item lines and plain sale order lines into one flag, so
                // those two may appear together.
                if (hybridLayoutEnabled)
                {
                    results.Add(
                        item || sline
                    );
                }
                else
                {
                    results.Add(
                        item
                    );
                    results.Add(
                        sline
                    );
                }
            }
            else
            {
                // For existing templates, or when items are allowed on time billing invoices, time
                // billing shares a flag with item lines, and under hybrid layout with plain lines
                // as well.
                if (hybridLayoutEnabled)
                {
                    results.Add(
                        timeBilling || item || sline
                    );
                }
                else
                {
                    results.Add(
                        timeBilling || item
                    );
                    results.Add(
                        sline
                    );
                }
            }

            // Any two true flags mean two layouts on one template; a single layout or no financial
            // lines pass.
            if (results.Count(t => t) > 1)
            {

                args.Result.Code = ValidationCodes.CanNotMixLayoutsOfDifferentTypesOnOrder;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Used with Distinct above: Equals treats two lines as equal when their runtime types
        /// match, and GetHashCode returns the line's own hash code.
        /// </summary>
        private class SaleOrderFinanceLineTemplateComparer : IEqualityComparer<SaleOrderFinancialLineTemplate>
        {
            public SaleOrderFinanceLineTemplateComparer() { }

            public bool Equals(SaleOrderFinancialLineTemplate x, SaleOrderFinancialLineTemplate y)
            {
                return x.GetType().Equals(y.GetType());
            }

            public int GetHashCode(SaleOrderFinancialLineTemplate obj)
            {
                return obj.GetHashCode();
            }
        }
    }
}
