/*
 * Business-rule checks for purchase quote templates that mirror the purchase order rules: a
 * required category when preferences demand it, at most one freight line, and no mixing of line
 * layouts. Each rule takes the template as an object and returns true to pass. On failure it sets
 * args.Result.Code, reusing the purchase order error codes for freight and layout.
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
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.BusinessLayer.Entities;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class PurchaseQuoteTemplateValidation
    {
        public static bool ValidateCategoryRequired(object businessObject, BusinessRuleArgs args)
        {
            ISAPICompanyFile companyfile = (ISAPICompanyFile)args.CompanyFile;
            IPurchaseQuoteTemplate item = (IPurchaseQuoteTemplate)businessObject;
            IIntCompanyPreferences preferences = args.Context.Preferences;
            // Only TrackCategories with RequireForTransactions enforces a category; every other
            // setting passes.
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
        /// This method validates that there always is only 0 or 1 FreightLine when 
        /// validation rule is used
        /// </summary>
        public static bool ValidationSingleFreightLine(object businessObject, BusinessRuleArgs args)
        {
            IEnumerable<IPurchaseQuoteFreightLineTemplate> freightLines = ((IPurchaseQuoteTemplate)businessObject).Lines.OfType<IPurchaseQuoteFreightLineTemplate>();
            if (freightLines != null)
            {
                // Two or more freight template lines fail with the purchase order freight error
                // code.
                if (freightLines.Count() > 1)
                {
                    args.Result.Code = ValidationCodes.ERR_PURCHASEORDER_FREIGHT_MORE_THAN_ONE_LINE;
                    return false;
                }
            }

            return true;
        }

        public static bool ValidationLayoutTypes(object businessObject, BusinessRuleArgs args)
        {
            
            // Lines are picked by the IPurchaseQuoteFinancialLineTemplate interface name through
            // reflection. The comparer matches by concrete type but hashes per instance, so
            // Distinct may keep duplicates. Because the query is deferred, each Any below re-runs
            // it, and only whether each type is present matters.
            var purchaseOrderFinancialLine = ((IPurchaseQuoteTemplate)businessObject).Lines.Where(t => t.GetType().GetInterface("IPurchaseQuoteFinancialLineTemplate", false) != null).Cast<PurchaseQuoteFinancialLineTemplate>().Distinct(new PurchaseQuoteFinanceLineTemplateComparer());
            bool hasMiscLines = purchaseOrderFinancialLine.OfType<PurchaseQuoteMiscellaneousLineTemplate>().Any();
            bool hasProfLines = purchaseOrderFinancialLine.OfType<PurchaseQuoteProfessionalLineTemplate>().Any();
            bool hasFinanceLines = purchaseOrderFinancialLine.OfType<PurchaseQuoteLineTemplate>().Any();
            bool hasItemLines = purchaseOrderFinancialLine.OfType<PurchaseQuoteItemLineTemplate>().Any();

            var hybridPref = args.Context.Preferences.UseHybridLayout;
            List<bool> layoutTypes = new List<bool>();
            layoutTypes.Add(hasMiscLines);
            layoutTypes.Add(hasProfLines);

            // Hybrid layout merges item and plain PurchaseQuoteLineTemplate lines into one slot,
            // so those two may be mixed.
            if (hybridPref)
            {
                layoutTypes.Add(hasItemLines || hasFinanceLines);
            }
            else
            {
                layoutTypes.AddRange(new bool[] { hasItemLines, hasFinanceLines});
            }

            // More than one true flag fails. Miscellaneous with professional lines fails in both
            // modes, and item with plain lines fails only without hybrid layout; a template with
            // no financial lines passes.
            if (layoutTypes.Where(t => t).Count() > 1)
            {
                args.Result.Code = ValidationCodes.ERR_PURCHASEORDER_MIXING_LAYOUT_TYPES;
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Equates financial line templates by concrete type; used only by ValidationLayoutTypes.
        /// </summary>
        private class PurchaseQuoteFinanceLineTemplateComparer : IEqualityComparer<PurchaseQuoteFinancialLineTemplate>
        {
            #region IEqualityComparer<PurchaseOrderFinancialLine> Members

            public bool Equals(PurchaseQuoteFinancialLineTemplate x, PurchaseQuoteFinancialLineTemplate y)
            {
                return x.GetType().Equals(y.GetType());
            }

            public int GetHashCode(PurchaseQuoteFinancialLineTemplate obj)
            {
                return obj.GetHashCode();
            }

            #endregion
        }

    }
}
