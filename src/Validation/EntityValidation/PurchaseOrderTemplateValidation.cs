/*
 * Validates a purchase order template in three ways. It requires a category when preferences
 * demand one, allows at most one freight line, and requires all financial lines to be of a single
 * layout kind. The layout rule flags each kind present as a boolean and fails when more than one
 * is true; the hybrid-layout preference merges items and services into one flag. Each rule returns
 * false after setting a code on args.Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class PurchaseOrderTemplateValidation
    {
        public static bool ValidateCategoryRequired(object businessObject, BusinessRuleArgs args)
        {
            var passedEntity = (IPurchaseOrderTemplate)businessObject;
            var preferences = args.Context.Preferences;

            // A category is required only when tracking is on and RequireCategory is Yes.
            // Otherwise a missing CategoryId passes.
            if (preferences.TrackCategories && preferences.RequireCategory == PreferencesUseCategoryTrackingAction.Yes)
            {
                if (!passedEntity.CategoryId.HasValue)
                {
                    args.Result.Code = ValidationCodes.CategoryIsRequired;
                    return false;
                }
            }
            return true;
        }
        public static bool ValidationSingleFreightLine(object businessObject, BusinessRuleArgs args)
        {
            var freightLines =
                ((IPurchaseOrderTemplate)businessObject).Lines.OfType<IPurchaseOrderFreightLineTemplate>();

            // The rule fails at two or more freight lines; zero or one passes.
            if (freightLines != null && freightLines.Count() > 1)
            {
                args.Result.Code = ValidationCodes.SingleFrightLineAllowesPerTemplate;
                return false;
            }

            return true;
        }
        public static bool ValidationLayoutTypes(object businessObject, BusinessRuleArgs args)
        {
            // Lines are selected by the interface name, matched case-sensitively, and then cast to
            // the concrete financial base class.
            var financialTypes = ((IPurchaseOrderTemplate)businessObject).Lines.Where(t => t.GetType().GetInterface("IPurchaseOrderFinancialLineTemplate", false) != null).Cast<PurchaseOrderFinancialLineTemplate>().Distinct(new PurchaseOrderFinanceLineTemplateComparer());

            var miscellaneous = financialTypes.OfType<PurchaseOrderMiscellaneousLineTemplate>().Any();
            var professional = financialTypes.OfType<PurchaseOrderProfessionalLineTemplate>().Any();
            var services = financialTypes.OfType<PurchaseOrderLineTemplate>().Any();
            var items = financialTypes.OfType<PurchaseOrderItemLineTemplate>().Any();

            var hybridSetting = args.Context.Preferences.UseHybridLayout;

            // Miscellaneous and professional always count as separate kinds.
            List<bool> typesUsed = new List<bool> { miscellaneous, professional };

            if (hybridSetting)
            {
                typesUsed.Add(items || services);
            }
            else
            {
                typesUsed.AddRange(new[] { items, services });
            }

            // Take an item line plus a service line. With the hybrid layout the flags are {false,
            // false, true}, one true, so it passes. Without it they are {false, false, true,
            // true}, two trues, so it fails.
            if (typesUsed.Count(t => t) > 1)
            {
                args.Result.Code = ValidationCodes.SingleLayoutAllowedPerTemplate;
                return false;
            }

            return true;
        }

        private class PurchaseOrderFinanceLineTemplateComparer : IEqualityComparer<PurchaseOrderFinancialLineTemplate>
        {
            public bool Equals(PurchaseOrderFinancialLineTemplate x, PurchaseOrderFinancialLineTemplate y)
            {
                // Lines compare equal when their runtime types match.
                return x.GetType().Equals(y.GetType());
            }

            public int GetHashCode(PurchaseOrderFinancialLineTemplate obj)
            {
                return obj.GetHashCode();
            }
        }
    }
}
