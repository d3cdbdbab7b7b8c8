/*
 * Validates a purchase event template's lines: it allows at most one freight line, and all
 * financial lines must be of one layout kind. The layout check sorts lines into miscellaneous,
 * professional, service and item kinds. It fails when more than one kind is present, and the
 * hybrid-layout preference lets items and services count as one kind. Each rule sets a code on
 * args.Result before returning false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class PurchaseEventTemplateValidation
    {
        public static bool ValidationSingleFreightLine(object businessObject, BusinessRuleArgs args)
        {
            // OfType keeps lines whose runtime type implements the freight template interface, and
            // two or more of them fail.
            var freightLines =
                ((IPurchaseEventTemplate)businessObject).Lines.OfType<IPurchaseEventFreightLineTemplate>();

            if (freightLines != null && freightLines.Count() > 1)
            {
                args.Result.Code = ValidationCodes.SingleFrightLineAllowesPerTemplate;
                return false;
            }

            return true;
        }
        public static bool ValidationLayoutTypes(object businessObject, BusinessRuleArgs args)
        {
            // Lines are picked by the interface name, matched case-sensitively, and then cast to
            // the concrete financial base class.
            var financialTypes = ((IPurchaseEventTemplate)businessObject).Lines.Where(t => t.GetType().GetInterface("IPurchaseEventFinancialLineTemplate", false) != null).Cast<PurchaseEventFinancialLineTemplate>().Distinct(new PurchaseEventFinanceLineTemplateComparer());

            var miscellaneous = financialTypes.OfType<PurchaseEventMiscellaneousLineTemplate>().Any();
            var professional = financialTypes.OfType<PurchaseEventProfessionalLineTemplate>().Any();
            var services = financialTypes.OfType<PurchaseEventLineTemplate>().Any();
            var items = financialTypes.OfType<PurchaseEventItemLineTemplate>().Any();

            var hybridSetting = args.Context.Preferences.UseHybridLayout;

            List<bool> typesUsed = new List<bool> { miscellaneous, professional };

            if (hybridSetting)
            {
                // Under the hybrid layout, items and services count as one kind, so a template
                // that mixes only those two passes.
                typesUsed.Add(items || services);
            }
            else
            {
                // Otherwise items and services are separate kinds, and having both fails the count
                // below.
                typesUsed.AddRange(new[] { items, services });
            }

            if (typesUsed.Count(t => t) > 1)
            {
                args.Result.Code = ValidationCodes.SingleLayoutAllowedPerTemplate;
                return false;
            }

            return true;
        }
        
        private class PurchaseEventFinanceLineTemplateComparer : IEqualityComparer<PurchaseEventFinancialLineTemplate>
        {
            public bool Equals(PurchaseEventFinancialLineTemplate x, PurchaseEventFinancialLineTemplate y)
            {
                // Two lines are equal here when they have the same runtime type.
                return x.GetType().Equals(y.GetType());
            }

            public int GetHashCode(PurchaseEventFinancialLineTemplate obj)
            {
                return obj.GetHashCode();
            }
        }
    }
}
